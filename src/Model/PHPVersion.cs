namespace BRADEZO.Model
{
    /// <summary>
    /// One PHP version of the stack: its folder name under bin\php\.
    /// </summary>
    public class PHPVersion
    {
        private string _name;
        public string name
        {
            get { return _name; }
            set { _name = value; }
        }
    }

    /// <summary>
    /// A PHP version as the panel's settings list it.
    /// </summary>
    public class PHPVersionBRIDATIA : PHPVersion
    {
    }
}
