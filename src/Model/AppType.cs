namespace BRADEZO.Model
{
    /// <summary>
    /// The app types that is available
    /// </summary>
    public enum AppType
    {
        /// <summary>
        /// Values are numbered from zero in declaration order, so append new members to keep
        /// existing numbers.
        /// </summary>
        Apache,
        Nginx,
        MySQL,
        Memcached,
        PHP,
        ApacheSSL,
        NginxSSL,
        VirtualHosts,
        SMTP
    }

    /// <summary>
    /// The app types that is available
    /// </summary>
    public enum FileAppType
    {
        PHP,
        CSS,
        HTML,
        Javascript,
        Perl,
        Python,
        Ruby,
        Text
    }
}
