using static BRADEZO.Utility.ServiceHelper;

namespace BRADEZO.Model
{
    /// <summary>
    /// Shared PHP connection settings for the concrete web server types.
    /// </summary>
    public abstract class BaseWebServer
    {
        /**
	    * The Version of php
	    * @var string
	    */
        protected string PhpVersion { get; set; }

        /**
	    * The config file location of php
	    * @var string
	    */
        protected string PhpConf { get; set; }

        /**
	    * The host for the php cgi
	    * @var string
	    */
        protected string PhpHost { get; set; }

        /**
	    * The port for php cgi
	    * @var int
	    */
        protected int PhpCGIPort { get; set; }

        /// <summary>
        /// Request helper available to derived servers; it is never assigned here.
        /// </summary>
        protected HandleRequest request { get; set; }
    }
}
