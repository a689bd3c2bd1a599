/*
 * Holds the application's configuration in one bindable object: PHP, SMTP, dynamic DNS
 * credentials, server ports and paths, startup preferences and Apache modules. Some properties
 * store into private backing fields and call OnPropertyChanged, which raises PropertyChanged for
 * data binding and also sets ModelChanged. The remaining auto-properties do neither. The
 * constructor clears ModelChanged, so afterwards the flag records whether any notifying setter has
 * run since creation.
 */
using BRADEZO.Utility;
using System.ComponentModel;
using System.Windows;
using System.Xml.Serialization;
using System.Collections.ObjectModel;

namespace BRADEZO.Model
{
    public class AppSettings : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Dirty flag. Every notifying setter sets it to true, even when the new value equals the
        /// old one. Nothing in this class sets it back to false after construction, so it stays
        /// true until outside code assigns false.
        /// </summary>
        public bool ModelChanged { get; set; }

        public AppSettings()
        {
            // This runs before any property is assigned. An object initializer such as new
            // AppSettings { apacheport = 80 } therefore still ends with ModelChanged true, because
            // the apacheport setter runs after the constructor.
            ModelChanged = false;
        }

        public long id { get; set; }


        #region General Properties and Methods

        public bool IsFCGIModeEnabled { get; set; }
        public bool EnableFCGIMode { get; set; }


        #region PHP Properties

        // PHP Specific Properties
        private int _PHPCacheID;
        /// <summary>
        /// These int IDs are separate from the string-valued phpcache and phpversion properties
        /// further down; setting one pair does not update the other.
        /// </summary>
        public int PHPCacheID { get { return this._PHPCacheID; } set { this._PHPCacheID = value; OnPropertyChanged("PHPCacheID"); } }
        private int _PHPVersionID;
        public int PHPVersionID { get { return this._PHPVersionID; } set { this._PHPVersionID = value; OnPropertyChanged("PHPVersionID"); } }

        #endregion

        // SMTP Data
        public string smtpdomain { get; set; }
        /// <summary>
        /// smtpport is a string, unlike the int ports under server settings, so no numeric check
        /// applies to it here. None of the SMTP, DynDNS or PHP log properties raise PropertyChanged
        /// or touch ModelChanged.
        /// </summary>
        public string smtpport { get; set; }
        public bool smtpauthentication { get; set; }
        public string smtpusername { get; set; }
        public string smtppassword { get; set; }
        public bool smtpssl { get; set; }
        public string smtplogfile { get; set; }

        // PHP Log Settings
        public bool PhpErrorLog_startuperrors { get; set; }
        /// <summary>
        /// The log switches are independent booleans, and nothing here enforces combinations
        /// between PHPAllErrorsAndWarnings and the individual display flags. PHPEnterOther is free
        /// text.
        /// </summary>
        public bool PHPAllErrorsAndWarnings { get; set; }
        public bool PHPDispalyErrors { get; set; }
        public bool PHPDispalyWarnings { get; set; }
        public bool PHPDispalyNoticies { get; set; }
        public bool PHPDispalyOther { get; set; }
        public string PHPEnterOther { get; set; }
        public bool PHPDisplayTo { get; set; }
        public bool PHPLogTo { get; set; }
        public string logfilesPHP { get; set; }

        // DynDNS Username and Password
        public string DynDNSUserName { get; set; }
        public string DynDnsPassword { get; set; }
        public string EasyDynDnsUsername { get; set; }
        public string EasyDynDnsPassword { get; set; }
        public string NoIpUsername { get; set; }
        public string NoIpPassword { get; set; }
        public string DnsOMaticUsername { get; set; }
        public string DnsOMaticPassword { get; set; }


        // Server Settings         
        private string _serveradmin;
        public string serveradmin { get { return this._serveradmin; } set { this._serveradmin = value; OnPropertyChanged("serveradmin"); } }
        private string _servername;
        public string servername { get { return this._servername; } set { this._servername = value; OnPropertyChanged("servername"); } }
        private int _apacheport;
        /// <summary>
        /// Ports are plain ints with no range check, so any value, including 0 or a negative
        /// number, is stored and announced.
        /// </summary>
        public int apacheport { get { return this._apacheport; } set { this._apacheport = value; OnPropertyChanged("apacheport"); } }
        private int _mysqlport;
        public int mysqlport { get { return this._mysqlport; } set { this._mysqlport = value; OnPropertyChanged("mysqlport"); } }
        private int _sslport;
        public int sslport { get { return this._sslport; } set { this._sslport = value; OnPropertyChanged("sslport"); } }
        private int _smtpRelayPort;
        public int smtpRelayPort { get { return this._smtpRelayPort; } set { this._smtpRelayPort = value; OnPropertyChanged("smtpRelayPort"); } }

        private string _mysqlpassword;
        public string mysqlpassword { get { return this._mysqlpassword; } set { this._mysqlpassword = value; OnPropertyChanged("mysqlpassword"); } }
        private string _DocumentRoot;
        public string DocumentRoot { get { return this._DocumentRoot; } set { this._DocumentRoot = value; OnPropertyChanged("DocumentRoot"); } }

        // BRIDATIA PREFERENCES 
        private bool _SystemStartApacheMySQL;
        public bool SystemStartApacheMySQL { get { return this._SystemStartApacheMySQL; } set { this._SystemStartApacheMySQL = value; OnPropertyChanged("SystemStartApacheMySQL"); } }

        private bool _StartWhenBRIDATIAStart;
        public bool StartWhenBRIDATIAStart { get { return this._StartWhenBRIDATIAStart; } set { this._StartWhenBRIDATIAStart = value; OnPropertyChanged("StartWhenBRIDATIAStart"); } }
        private bool _StopWhenBRIDATIAStop;
        public bool StopWhenBRIDATIAStop { get { return this._StopWhenBRIDATIAStop; } set { this._StopWhenBRIDATIAStop = value; OnPropertyChanged("StopWhenBRIDATIAStop"); } }
        private bool _OpenStartPageOnBRIDATIAStart;
        public bool OpenStartPageOnBRIDATIAStart { get { return this._OpenStartPageOnBRIDATIAStart; } set { this._OpenStartPageOnBRIDATIAStart = value; OnPropertyChanged("OpenStartPageOnBRIDATIAStart"); } }
        private bool _ClearLogsOnStartup;
        public bool ClearLogsOnStartup { get { return this._ClearLogsOnStartup; } set { this._ClearLogsOnStartup = value; OnPropertyChanged("ClearLogsOnStartup"); } }
        private bool _TrayStartOnSystemStart;
        public bool TrayStartOnSystemStart { get { return this._TrayStartOnSystemStart; } set { this._TrayStartOnSystemStart = value; OnPropertyChanged("TrayStartOnSystemStart"); } }
        private string _StartPageForBRIDATIA;
        public string StartPageForBRIDATIA { get { return this._StartPageForBRIDATIA; } set { this._StartPageForBRIDATIA = value; OnPropertyChanged("StartPageForBRIDATIA"); } }
        private bool _CheckForBRIDATIAPro;
        public bool CheckForBRIDATIAPro { get { return this._CheckForBRIDATIAPro; } set { this._CheckForBRIDATIAPro = value; OnPropertyChanged("CheckForBRIDATIAPro"); } }

        public string logfilesdir { get; set; }

        // Server Settings
        public bool localmysqlonly { get; set; }
        public string mysqlerrorloglocation { get; set; }
        public string dnsservicelogfile { get; set; }

        // dns settings
        public int DnsStartType { get; set; }
        private int _DnsUpdateInterval;
        public int DnsUpdateInterval { get { return this._DnsUpdateInterval; } set { this._DnsUpdateInterval = value; OnPropertyChanged("DnsUpdateInterval"); } }

        /// <summary>
        /// This backing field is public, so code that writes _AskToUpdate directly skips
        /// PropertyChanged and leaves ModelChanged as it was. The same holds for
        /// _InvalidDocumentRoot and _InvalidIPAddress.
        /// </summary>
        public bool _AskToUpdate;
        public bool AskToUpdate { get { return this._AskToUpdate; } set { this._AskToUpdate = value; OnPropertyChanged("AskToUpdate"); } }

        public bool _InvalidDocumentRoot;
        public bool InvalidDocumentRoot { get { return this._InvalidDocumentRoot; } set { this._InvalidDocumentRoot = value; OnPropertyChanged("InvalidDocumentRoot"); } }
        
        private bool _IsXDebugEnabled;
        public bool IsXDebugEnabled { get { return this._IsXDebugEnabled; } set { this._IsXDebugEnabled = value; OnPropertyChanged("IsXDebugEnabled"); } }

        public bool _InvalidIPAddress;
        public bool InvalidIPAddress { get { return this._InvalidIPAddress; } set { this._InvalidIPAddress = value; OnPropertyChanged("InvalidIPAddress"); } }

        private bool _IgnoreBRIDATIAServers;
        public bool IgnoreBRIDATIAServers { get { return this._IgnoreBRIDATIAServers; } set { this._IgnoreBRIDATIAServers = value; OnPropertyChanged("IgnoreBRIDATIAServers"); } }

        private string _phpversion;
        public string phpversion { get { return this._phpversion; } set { this._phpversion = value; OnPropertyChanged("phpversion"); } }

        private string _phpcache;
        public string phpcache { get { return this._phpcache; } set { this._phpcache = value; OnPropertyChanged("phpcache"); } }

        /// <summary>
        /// Replacing the list through this auto-property does not notify. Adding or removing
        /// modules raises the collection's own CollectionChanged event, not this class's
        /// PropertyChanged, and does not set ModelChanged.
        /// </summary>
        public virtual ObservableCollection<BRADEZO.Model.ApacheModule> ApacheModuleList { get; set; }

        protected void OnPropertyChanged(string name)
        {
            // Set before the null check, so the model is marked changed even when nothing is
            // subscribed.
            ModelChanged = true;
            // Copying the delegate to a local makes the null check and the call use the same
            // snapshot, so a handler removed on another thread in between cannot cause a null
            // invocation.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(name));
            }
        }
        #endregion
    } // End main class
} // End Namespace
