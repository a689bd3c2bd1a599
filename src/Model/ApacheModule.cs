namespace BRADEZO.Model
{
    /// <summary>
    /// An Apache module in the settings' module list.
    /// </summary>
    public class ApacheModule
    {
    }
}
