/*
 * Pairs a PHP cache name with whether it is enabled.
 */
namespace BRADEZO.Model
{
    public class PHPCaches
    {
        public string name { get; set; }
        public bool IsEnabled { get; set; }
    }
}
