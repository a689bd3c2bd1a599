/*
 * Holds editable server, PHP, logging, dynamic DNS and SMTP settings, and reports every change
 * through INotifyPropertyChanged so bound views stay current. Each scalar setter stores the value,
 * sets DataContextChangedState to true, and then announces its own property name, so a listener
 * gets two notifications per assignment and can already read the dirty flag when the second
 * arrives. The three collection properties are created empty on first read and are replaced
 * without any notification. No code here assigns false to the dirty flag, so a caller that
 * populates the values and wants a clean state has to assign false afterwards; otherwise values
 * written while loading already count as unsaved changes.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace BRIDATIA.Model
{
    public class Model : INotifyPropertyChanged
    { 
        /// <summary>
        /// Raised with the property name as a string, and subscribers read the new value from the
        /// sender. Replacing one of the three collection properties never raises it.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Dirty flag shared by all scalar setters below. Only the DataContextChangedState setter
        /// writes it, and within this class it only ever receives true, so resetting it is left to
        /// outside callers.
        /// </summary>
        private bool _dataContextChanged;
        /// <summary>
        /// The setter has no equality check, so assigning true while it is already true still
        /// raises a DataContextChangedState notification, and every scalar setter does exactly that
        /// on each assignment.
        /// </summary>
        public bool DataContextChangedState
        {
            get
            {
                return _dataContextChanged;
            }
            set
            {
                _dataContextChanged = value;
                OnPropertyChanged("DataContextChangedState");
            }
        }

        private ObservableCollection<string> _phpCacheVersions;
        /// <summary>
        /// The getter creates an empty collection whenever the field is null, so readers never see
        /// null, even right after the setter was given null. The setter raises no notification and
        /// leaves DataContextChangedState as it was, so a view bound to the old instance keeps
        /// showing it until it reads the property again.
        /// </summary>
        public ObservableCollection<string> PhpCacheVersions
        {
            get
            {
                if (_phpCacheVersions == null)
                {
                    _phpCacheVersions = new ObservableCollection<string>();
                }

                return _phpCacheVersions;
            }
            set
            {
                _phpCacheVersions = value;
            }
        }

        private ObservableCollection<string> _phpVersions;
        /// <summary>
        /// Same lazy creation as PhpCacheVersions. Adding or removing items raises only the
        /// collection's own change events and never sets DataContextChangedState.
        /// </summary>
        public ObservableCollection<string> PhpVersions
        {
            get
            {
                if (_phpVersions == null)
                {
                    _phpVersions = new ObservableCollection<string>();
                }

                return _phpVersions;
            }
            set
            {
                _phpVersions = value;
            }
        }

        /// <summary>
        /// Same lazy creation and silent setter; items are BRADEZO.Model.PHPVersion objects rather
        /// than strings.
        /// </summary>
        private ObservableCollection<BRADEZO.Model.PHPVersion> _phpVersionsList;
        public ObservableCollection<BRADEZO.Model.PHPVersion> phpVersionsList
        {
            get
            {
                if (_phpVersionsList == null)
                {
                    _phpVersionsList = new ObservableCollection<BRADEZO.Model.PHPVersion>();
                }

                return _phpVersionsList;
            }
            set
            {
                _phpVersionsList = value;
            }
        }
  
        private int _apacheport;
        /// <summary>
        /// Port numbers are stored exactly as given, with no range or conflict check: 0, negative
        /// values, or a value equal to mysqlport or sslport are all accepted.
        /// </summary>
        public int apacheport
        {
            get
            {
                return _apacheport;
            }
            set
            {
                _apacheport = value;
                // Marking dirty before raising apacheport means a handler for apacheport already
                // sees DataContextChangedState as true. Assigning the same port again, say 80 over
                // 80, still marks the model dirty because nothing compares the old and new values.
                DataContextChangedState = true;
                OnPropertyChanged("apacheport");
            }
        }

        private int _mysqlport;
        public int mysqlport
        {
            get
            {
                return _mysqlport;
            }
            set
            {
                _mysqlport = value;
                DataContextChangedState = true;
                OnPropertyChanged("mysqlport");
            }
        }

        private int _sslport;
        public int sslport
        {
            get
            {
                return _sslport;
            }
            set
            {
                _sslport = value;
                DataContextChangedState = true;
                OnPropertyChanged("sslport");
            }
        }

        private bool _SystemStartApacheMySQL;
        public bool SystemStartApacheMySQL
        {
            get
            {
                return _SystemStartApacheMySQL;
            }
            set
            {
                _SystemStartApacheMySQL = value;
                DataContextChangedState = true;
                OnPropertyChanged("SystemStartApacheMySQL");
            }
        }

        private bool _StartWhenBRIDATIAStart;
        public bool StartWhenBRIDATIAStart
        {
            get
            {
                return _StartWhenBRIDATIAStart;
            }
            set
            {
                _StartWhenBRIDATIAStart = value;
                DataContextChangedState = true;
                OnPropertyChanged("StartWhenBRIDATIAStart");
            }
        }

        private bool _StopWhenBRIDATIAStop;
        public bool StopWhenBRIDATIAStop
        {
            get
            {
                return _StopWhenBRIDATIAStop;
            }
            set
            {
                _StopWhenBRIDATIAStop = value;
                DataContextChangedState = true;
                OnPropertyChanged("StopWhenBRIDATIAStop");
            }
        }

        private bool _OpenStartPageOnBRIDATIAStart;
        public bool OpenStartPageOnBRIDATIAStart
        {
            get
            {
                return _OpenStartPageOnBRIDATIAStart;
            }
            set
            {
                _OpenStartPageOnBRIDATIAStart = value;
                DataContextChangedState = true;
                OnPropertyChanged("OpenStartPageOnBRIDATIAStart");
            }
        }

        private string _logfilesdir;
        /// <summary>
        /// The path is kept as plain text, and the setter neither checks that the directory exists
        /// nor normalizes it. Null and empty strings are accepted.
        /// </summary>
        public string logfilesdir
        {
            get
            {
                return _logfilesdir;
            }
            set
            {
                _logfilesdir = value;
                DataContextChangedState = true;
                OnPropertyChanged("logfilesdir");
            }
        }

        private string _dyndnsusername;
        /// <summary>
        /// Each username and password pair is made of independent strings, and setting one never
        /// touches its partner, so a pair can be left half filled.
        /// </summary>
        public string DynDNSUserName
        {
            get
            {
                return _dyndnsusername;
            }
            set
            {
                _dyndnsusername = value;
                DataContextChangedState = true;
                OnPropertyChanged("DynDNSUserName");
            }
        }

        private string _dyndnspassword;
        public string DynDnsPassword
        {
            get
            {
                return _dyndnspassword;
            }
            set
            {
                _dyndnspassword = value;
                DataContextChangedState = true;
                OnPropertyChanged("DynDnsPassword");
            }
        }

        private string _easydnsusername;
        public string EasyDynDnsUsername
        {
            get
            {
                return _easydnsusername;
            }
            set
            {
                _easydnsusername = value;
                DataContextChangedState = true;
                OnPropertyChanged("EasyDynDnsUsername");
            }
        }

        private string _easydyndnspassword;
        public string EasyDynDnsPassword
        {
            get
            {
                return _easydyndnspassword;
            }
            set
            {
                _easydyndnspassword = value;
                DataContextChangedState = true;
                OnPropertyChanged("EasyDynDnsPassword");
            }
        }

        private string _noipusername;
        public string NoIpUsername
        {
            get
            {
                return _noipusername;
            }
            set
            {
                _noipusername = value;
                DataContextChangedState = true;
                OnPropertyChanged("NoIpUsername");
            }
        }

        private string _noippassword;
        public string NoIpPassword
        {
            get
            {
                return _noippassword;
            }
            set
            {
                _noippassword = value;
                DataContextChangedState = true;
                OnPropertyChanged("NoIpPassword");
            }
        }

        private int _phpCacheSelected;
        /// <summary>
        /// Stored as a plain int with no check against the size or content of PhpCacheVersions. The
        /// setter accepts any int, including negative values.
        /// </summary>
        public int PhpCacheSelected
        {
            get
            {
                return _phpCacheSelected;
            }
            set
            {
                _phpCacheSelected = value;
                DataContextChangedState = true;
                OnPropertyChanged("PhpCacheSelected");
            }
        }

        private int _phpVersionSelected;
        /// <summary>
        /// Likewise unchecked against PhpVersions and phpVersionsList, and replacing or editing
        /// those collections does not update this value.
        /// </summary>
        public int PhpVersionSelected
        {
            get
            {
                return _phpVersionSelected;
            }
            set
            {
                _phpVersionSelected = value;
                DataContextChangedState = true;
                OnPropertyChanged("PhpVersionSelected");
            }
        }

        private bool _phpErrorLog_startuperrors;
        public bool PhpErrorLog_startuperrors
        {
            get
            {
                return _phpErrorLog_startuperrors;
            }
            set
            {
                _phpErrorLog_startuperrors = value;
                DataContextChangedState = true;
                OnPropertyChanged("PhpErrorLog_startuperrors");
            }
        }

        private bool _phpAllErrorsAndWarnings;
        /// <summary>
        /// The error-reporting flags below are independent booleans, and their setters enforce no
        /// combination. For example, PHPAllErrorsAndWarnings and PHPDispalyWarnings can both be
        /// true at once.
        /// </summary>
        public bool PHPAllErrorsAndWarnings
        {
            get
            {
                return _phpAllErrorsAndWarnings;
            }
            set
            {
                _phpAllErrorsAndWarnings = value;
                DataContextChangedState = true;
                OnPropertyChanged("PHPAllErrorsAndWarnings");
            }
        }

        private bool _PHPDispalyErrors;
        public bool PHPDispalyErrors
        {
            get
            {
                return _PHPDispalyErrors;
            }
            set
            {
                _PHPDispalyErrors = value;
                DataContextChangedState = true;
                OnPropertyChanged("PHPDispalyErrors");
            }
        }

        private bool _PHPDispalyWarnings;
        public bool PHPDispalyWarnings
        {
            get
            {
                return _PHPDispalyWarnings;
            }
            set
            {
                _PHPDispalyWarnings = value;
                DataContextChangedState = true;
                OnPropertyChanged("PHPDispalyWarnings");
            }
        }

        private bool _PHPDispalyNoticies;
        public bool PHPDispalyNoticies
        {
            get
            {
                return _PHPDispalyNoticies;
            }
            set
            {
                _PHPDispalyNoticies = value;
                DataContextChangedState = true;
                OnPropertyChanged("PHPDispalyNoticies");
            }
        }

        private bool _PHPDispalyOther;
        public bool PHPDispalyOther
        {
            get
            {
                return _PHPDispalyOther;
            }
            set
            {
                _PHPDispalyOther = value;
                DataContextChangedState = true;
                OnPropertyChanged("PHPDispalyOther");
            }
        }

        private string _PHPEnterOther;
        /// <summary>
        /// Free text kept regardless of PHPDispalyOther, so clearing that flag leaves this string
        /// in place.
        /// </summary>
        public string PHPEnterOther
        {
            get
            {
                return _PHPEnterOther;
            }
            set
            {
                _PHPEnterOther = value;
                DataContextChangedState = true;
                OnPropertyChanged("PHPEnterOther");
            }
        }

        private bool _PHPDisplayTo;
        public bool PHPDisplayTo
        {
            get
            {
                return _PHPDisplayTo;
            }
            set
            {
                _PHPDisplayTo = value;
                DataContextChangedState = true;
                OnPropertyChanged("PHPDisplayTo");
            }
        }

        private bool _PHPLogTo;
        public bool PHPLogTo
        {
            get
            {
                return _PHPLogTo;
            }
            set
            {
                _PHPLogTo = value;
                DataContextChangedState = true;
                OnPropertyChanged("PHPLogTo");
            }
        }

        private string _logfilesPHP;
        public string logfilesPHP
        {
            get
            {
                return _logfilesPHP;
            }
            set
            {
                _logfilesPHP = value;
                DataContextChangedState = true;
                OnPropertyChanged("logfilesPHP");
            }
        }

        /// <summary>
        /// Public backing field. Writing it directly skips the setter, so no notification fires,
        /// DataContextChangedState stays as it was, and EnableFCGIMode is not updated.
        /// </summary>
        public bool _isFCGIModeEnabled;
        /// <summary>
        /// The link to EnableFCGIMode runs one way only. Setting EnableFCGIMode directly leaves
        /// IsFCGIModeEnabled unchanged, so the two values can differ.
        /// </summary>
        public bool IsFCGIModeEnabled
        {
            get
            {
                return _isFCGIModeEnabled;
            }
            set
            {
                _isFCGIModeEnabled = value;
                // Because this assignment goes through the EnableFCGIMode setter, one call here
                // raises four notifications in order: DataContextChangedState, EnableFCGIMode,
                // DataContextChangedState again, then IsFCGIModeEnabled.
                this.EnableFCGIMode = _isFCGIModeEnabled;
                DataContextChangedState = true;
                OnPropertyChanged("IsFCGIModeEnabled");
            }
        }

        public bool _enableFCGIMode;
        public bool EnableFCGIMode
        {
            get
            {
                return _enableFCGIMode;
            }
            set
            {
                _enableFCGIMode = value;
                DataContextChangedState = true;
                OnPropertyChanged("EnableFCGIMode");
            }
        }

        /// <summary>
        /// Also a public field, so a direct write bypasses both the notification and the dirty
        /// flag.
        /// </summary>
        public bool _localmysqlonly;
        public bool localmysqlonly
        {
            get
            {
                return _localmysqlonly;
            }
            set
            {
                _localmysqlonly = value;
                DataContextChangedState = true;
                OnPropertyChanged("localmysqlonly");
            }
        }

        private string _mysqlerrorloglocation;
        public string mysqlerrorloglocation
        {
            get
            {
                return _mysqlerrorloglocation;
            }
            set
            {
                _mysqlerrorloglocation = value;
                DataContextChangedState = true;
                OnPropertyChanged("mysqlerrorloglocation");
            }
        }

        private string _dnsservicelogfile;
        public string dnsservicelogfile
        {
            get
            {
                return _dnsservicelogfile;
            }
            set
            {
                _dnsservicelogfile = value;
                DataContextChangedState = true;
                OnPropertyChanged("dnsservicelogfile");
            }
        }

        public int _DnsStartType;
        /// <summary>
        /// A raw int stored without validation, and this class attaches no meaning to particular
        /// values.
        /// </summary>
        public int DnsStartType
        {
            get
            {
                return _DnsStartType;
            }
            set
            {
                _DnsStartType = value;
                DataContextChangedState = true;
                OnPropertyChanged("DnsStartType");
            }
        }

        private string _smtpdomain;
        public string smtpdomain
        {
            get
            {
                return _smtpdomain;
            }
            set
            {
                _smtpdomain = value;
                DataContextChangedState = true;
                OnPropertyChanged("smtpdomain");
            }
        }

        private string _smtpport;
        /// <summary>
        /// Unlike the int ports above, this port is a string stored without parsing, so non-numeric
        /// text or an empty string is accepted.
        /// </summary>
        public string smtpport
        {
            get
            {
                return _smtpport;
            }
            set
            {
                _smtpport = value;
                DataContextChangedState = true;
                OnPropertyChanged("smtpport");
            }
        }

        private bool _authenticationsmtp;
        /// <summary>
        /// Independent of usernamesmtp and passwordsmtp, so turning it off keeps the stored
        /// credentials.
        /// </summary>
        public bool authenticationsmtp
        {
            get
            {
                return _authenticationsmtp;
            }
            set
            {
                _authenticationsmtp = value;
                DataContextChangedState = true;
                OnPropertyChanged("authenticationsmtp");
            }
        }

        private string _usernamesmtp;
        public string usernamesmtp
        {
            get
            {
                return _usernamesmtp;
            }
            set
            {
                _usernamesmtp = value;
                DataContextChangedState = true;
                OnPropertyChanged("usernamesmtp");
            }
        }

        private string _passwordsmtp;
        public string passwordsmtp
        {
            get
            {
                return _passwordsmtp;
            }
            set
            {
                _passwordsmtp = value;
                DataContextChangedState = true;
                OnPropertyChanged("passwordsmtp");
            }
        }

        private bool _sslsmtp;
        public bool sslsmtp
        {
            get
            {
                return _sslsmtp;
            }
            set
            {
                _sslsmtp = value;
                DataContextChangedState = true;
                OnPropertyChanged("sslsmtp");
            }
        }

        /// <summary>
        /// Copies the event delegate to a local before the null check, so a subscriber detaching
        /// between the check and the call cannot leave a null invocation. With no subscribers
        /// nothing is raised. Every call site passes a string literal, so renaming a property
        /// without updating its literal leaves bindings listening for the old name.
        /// </summary>
        protected void OnPropertyChanged(string name)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(name));
            }
        }
    }
   
}
