/*
 * Maps an AppType value to a display name through a chain of equality tests, returning null for
 * any value not listed.
 */
namespace BRADEZO.Model
{
    public static class GetNameBasedOnAppType 
    {
        /// <summary>
        /// Nine AppType values have names. For example, AppType.ApacheSSL yields "Apache SSL" with
        /// a space, while VirtualHosts stays one word. Any other value, including one added to the
        /// enum later, falls through to null, so callers must handle null.
        /// </summary>
        public static string GetName(AppType typeApp)
        {
            if (typeApp == AppType.Apache)
            {
                return "Apache";
            }
            else if (typeApp == AppType.Nginx)
            {
                return "Nginx";
            }
            else if (typeApp == AppType.MySQL)
            {
                return "MySQL";
            }
            else if (typeApp == AppType.Memcached)
            {
                return "Memcached";
            }
            else if (typeApp == AppType.PHP)
            {
                return "PHP";
            }
            else if (typeApp == AppType.ApacheSSL)
            {
                return "Apache SSL";
            }
            else if (typeApp == AppType.NginxSSL)
            {
                return "Nginx SSL";
            }
            else if (typeApp == AppType.VirtualHosts)
            {
                return "VirtualHosts";
            }
            else if (typeApp == AppType.SMTP)
            {
                return "SMTP";
            } 
            else return null;
        }
    }
}
