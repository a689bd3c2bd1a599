namespace BRADEZO.Utility
{
    /// <summary>
    /// Fixed names, paths and values shared by the control panel. Paths are relative to the stack
    /// folder (Settings.GetBaseBridatiaPath) and folders end with a backslash.
    /// </summary>
    public static class Constants
    {
        /// <summary>
        /// Log file of the free edition, relative to the stack folder.
        /// </summary>
        public const string bridatiaFreeLogFile = "logs\\bridatia.log";

        /// <summary>
        /// Display names of the apps, as the port checks report them.
        /// </summary>
        public const string APP_MYSQL = "MySQL";
        public const string nginx_app = "Nginx";

        /// <summary>
        /// Host that is pinged to see if the internet connection is on.
        /// </summary>
        public const string mampdownloadsite = "download.bridatia.com";

        /// <summary>
        /// Process names as Process.ProcessName gives them, without ".exe".
        /// </summary>
        public const string PROC_NGINX = "nginx";
        public const string PROC_PHP_CGI = "php-cgi";
        public const string PROC_APACHE = "httpd";
        public const string PROC_MYSQL = "mysqld";

        public const string mainconfPath = "conf\\";
        public const string mainlogsPath = "logs\\";

        /// <summary>
        /// Pid files, relative to the stack folder. nginx is started in bin\nginx\ and writes its
        /// pid to logs\nginx.pid there.
        /// </summary>
        public const string apacheprocesspidpath = "bin\\apache\\logs\\httpd.pid";
        public const string NginxProcessPidPath = "bin\\nginx\\logs\\nginx.pid";

        /// <summary>
        /// Folder that holds MySQL's *.pid file; file names are appended to it.
        /// </summary>
        public const string mysqlprocesspidpath = "db\\mysql\\";

        /// <summary>
        /// The FastCGI port of php-cgi that the stack's nginx.conf passes PHP requests to.
        /// </summary>
        public const int phpCGIPort = 9000;

        /// <summary>
        /// ServiceControllerStatus names, compared with the status text of a service.
        /// </summary>
        public const string serviceStatusRunning = "Running";
        public const string serviceStatusStopped = "Stopped";

        /// <summary>
        /// Seconds to wait for a service to reach Running.
        /// </summary>
        public const int serviceruntimeout = 30;

        /// <summary>
        /// A file of this name in the stack folder, or the command line switch, turns on the debug
        /// log.
        /// </summary>
        public const string fileUseDirectLog = "usedirectlog";
        public const string commandLineDebug = "-debug";
    }
}
