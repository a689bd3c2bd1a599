/*
 * Carries stored application settings and runtime state, and records which kind of change has
 * happened since its two flags were last cleared. Notifying setters route through
 * OnPropertyChanged. For the four startup options it sets BasicSettingsChanged, for IsRunning it
 * sets neither flag, and for every other notifying property it sets ModelChanged, before raising
 * PropertyChanged. Properties with plain setters neither notify nor set a flag. Equals compares
 * twelve selected settings against another instance and ignores the rest, such as the MySQL
 * command strings and the banner data.
 */
using System;
using System.ComponentModel;
using System.Collections.ObjectModel;

namespace BRADEZO.Model
{
    public class BRIDATIASettings : INotifyPropertyChanged, IEquatable<BRIDATIASettings>
    {
        public event PropertyChangedEventHandler PropertyChanged;

        private bool _ModelChanged;
        /// <summary>
        /// The setter is plain, so setting or clearing this flag raises no notification and does
        /// not affect the other flag. Nothing in this class resets it, so callers assign false
        /// after they act on a change.
        /// </summary>
        public bool ModelChanged
        {
            get { return _ModelChanged; }
            set { _ModelChanged = value; }
        }

        private bool _BasicSettingsChanged;
        /// <summary>
        /// Set only by changes to StartWhenBRIDATIAStart, StopWhenBRIDATIAStop,
        /// OpenStartPageOnBRIDATIAStart and CheckForBRIDATIAPro, and those four never set
        /// ModelChanged.
        /// </summary>
        public bool BasicSettingsChanged
        {
            get { return _BasicSettingsChanged; }
            set { _BasicSettingsChanged = value; }
        }
  
        /// <summary>
        /// Both flags already default to false. Assigning them here through the properties has no
        /// side effect, because their setters do not notify.
        /// </summary>
        public BRIDATIASettings() 
        {
            ModelChanged = false;
            BasicSettingsChanged = false; 
        }

        private long _id;
        /// <summary>
        /// Not part of Equals and raises nothing, so two instances with different ids can still
        /// compare equal.
        /// </summary>
        public long id
        {
            get { return _id; }
            set { _id = value; }
        }

        private int _PHPCacheID;
        public int PHPCacheID
        {
            get
            {
                return _PHPCacheID;
            }
            set
            {
                _PHPCacheID = value;
                OnPropertyChanged("PHPCacheID");
            }
        }

        private int _PHPVersionID;
        public int PHPVersionID
        {
            get
            {
                return _PHPVersionID;
            }
            set
            {
                _PHPVersionID = value;
                OnPropertyChanged("PHPVersionID");
            }
        }

        private string _serveradmin;
        /// <summary>
        /// serveradmin and servername use plain setters, so changing them marks neither flag and
        /// Equals does not look at them.
        /// </summary>
        public string serveradmin
        {
            get { return _serveradmin; }
            set { _serveradmin = value; }
        }

        private string _servername;
        public string servername
        {
            get { return _servername; }
            set { _servername = value; }
        }

        private int _apacheport;
        public int apacheport
        {
            get
            {
                return _apacheport;
            }
            set
            {
                // Every assignment sets ModelChanged, even when the value is unchanged, because no
                // setter compares the old and new values.
                _apacheport = value;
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
                OnPropertyChanged("mysqlport");
            }
        }

        private int _nginxport;
        /// <summary>
        /// Compared in Equals together with apacheport and mysqlport. Nothing stops two of these
        /// ports from holding the same number.
        /// </summary>
        public int nginxport
        {
            get
            {
                return _nginxport;
            }
            set
            {
                _nginxport = value;                
                OnPropertyChanged("nginxport");
            }
        }

        private string _DocumentRoot;
        public string DocumentRoot
        {
            get
            {
                return _DocumentRoot;
            }
            set
            {
                _DocumentRoot = value;
                OnPropertyChanged("DocumentRoot");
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
                OnPropertyChanged("OpenStartPageOnBRIDATIAStart");
            }
        }

        private bool _CheckForBRIDATIAPro;
        public bool CheckForBRIDATIAPro
        {
            get
            {
                return _CheckForBRIDATIAPro;
            }
            set
            {
                
                _CheckForBRIDATIAPro = value;
                OnPropertyChanged("CheckForBRIDATIAPro");
            }
        }

        private bool _IsMenuVisibile;
        public bool IsMenuVisibile
        {
            get
            {
                return _IsMenuVisibile;
            }
            set
            {
                _IsMenuVisibile = value;
                OnPropertyChanged("IsMenuVisibile");
            }
        }

        private bool _IsMySQLActiveProcess;
        /// <summary>
        /// Runtime state that, unlike IsRunning, still sets ModelChanged when assigned.
        /// </summary>
        public bool IsMySQLActiveProcess
        {
            get
            {
                return _IsMySQLActiveProcess;
            }
            set
            {
                _IsMySQLActiveProcess = value;
                OnPropertyChanged("IsMySQLActiveProcess");
            }
        }
        
        private string _logfilesdir;
        /// <summary>
        /// logfilesdir and mysqlerrorloglocation have plain setters, so path changes neither notify
        /// nor set ModelChanged.
        /// </summary>
        public string logfilesdir
        {
            get { return _logfilesdir; }
            set { _logfilesdir = value; }
        }

        private string _mysqlerrorloglocation;
        public string mysqlerrorloglocation
        {
            get { return _mysqlerrorloglocation; }
            set { _mysqlerrorloglocation = value; }
        }

        private string _StartPageForBRIDATIA;
        public string StartPageForBRIDATIA
        {
            get
            {
                return _StartPageForBRIDATIA;
            }
            set
            {
                
                _StartPageForBRIDATIA = value;
                OnPropertyChanged("StartPageForBRIDATIA");
            }
        }

        private string _StopMysqlCommand;
        /// <summary>
        /// The four MySQL command strings notify and set ModelChanged, but Equals does not compare
        /// them.
        /// </summary>
        public string StopMysqlCommand
        {
            get
            {
                return _StopMysqlCommand;
            }
            set
            {
                
                _StopMysqlCommand = value;
                OnPropertyChanged("StopMysqlCommand");
            }
        }

        private string _CheckMysqlCommand;
        public string CheckMysqlCommand
        {
            get
            {
                return _CheckMysqlCommand;
            }
            set
            {
                
                _CheckMysqlCommand = value;
                OnPropertyChanged("CheckMysqlCommand");
            }
        }

        private string _RepairMysqlCommand;
        public string RepairMysqlCommand
        {
            get
            {
                return _RepairMysqlCommand;
            }
            set
            {
                
                _RepairMysqlCommand = value;
                OnPropertyChanged("RepairMysqlCommand");
            }
        }

        private string _UpgradeMysqlCommand;
        public string UpgradeMysqlCommand
        {
            get
            {
                return _UpgradeMysqlCommand;
            }
            set
            {
                
                _UpgradeMysqlCommand = value;
                OnPropertyChanged("UpgradeMysqlCommand");
            }
        }

        private string _PHPMin;
        public string PHPMin
        {
            get
            {
                return _PHPMin;
            }
            set
            {
                
                _PHPMin = value;
                OnPropertyChanged("PHPMin");
            }
        }

        private string _PHPMax;
        public string PHPMax
        {
            get
            {
                return _PHPMax;
            }
            set
            {
                
                _PHPMax = value;
                OnPropertyChanged("PHPMax");
            }
        }

        private string _appversion;
        public string appversion
        {
            get
            {
                return _appversion;
            }
            set
            {
                
                _appversion = value;
                OnPropertyChanged("appversion");
            }
        }

        private bool _IsRunning;
        /// <summary>
        /// OnPropertyChanged excludes this property from both flags, so toggling it does not make
        /// the settings look changed. It still raises PropertyChanged.
        /// </summary>
        public bool IsRunning
        {
            get
            {
                return _IsRunning;
            }
            set
            {
                
                _IsRunning = value;
                OnPropertyChanged("IsRunning");
            }
        }

        private string _WebServer;
        /// <summary>
        /// Equals compares this with string ==, which is ordinal and case-sensitive, so the same
        /// name in different casing counts as a difference.
        /// </summary>
        public string WebServer
        {
            get
            {
                return _WebServer;
            }
            set
            {                
                _WebServer = value;
                OnPropertyChanged("WebServer");
            }
        }

        private bool _UpdateAccessRights;
        public bool UpdateAccessRights
        {
            get
            {
                return _UpdateAccessRights;
            }
            set
            {
                
                _UpdateAccessRights = value;
                OnPropertyChanged("UpdateAccessRights");
            }
        }

        private string _MySQLDbVersion;
        public string MySQLDbVersion
        {
            get
            {
                return _MySQLDbVersion;
            }
            set
            {
                
                _MySQLDbVersion = value;
                OnPropertyChanged("MySQLDbVersion");
            }
        }

        private string _MySQLDbPath;
        public string MySQLDbPath
        {
            get
            {
                return _MySQLDbPath;
            }
            set
            {
                
                _MySQLDbPath = value;
                OnPropertyChanged("MySQLDbPath");
            }
        }

        private BannerData _bannerData;
        public BannerData bannerData
        {
            get
            {
                return _bannerData;
            }
            set
            {
                
                _bannerData = value;
                OnPropertyChanged("bannerData");
            }
        }

        private byte[] _bannerByteArrayImage;
        /// <summary>
        /// Only assigning a new array notifies. Writing into the existing array changes the image
        /// bytes without any event or flag.
        /// </summary>
        public byte[] bannerByteArrayImage
        {
            get
            {
                return _bannerByteArrayImage;
            }
            set
            {
                
                _bannerByteArrayImage = value;
                OnPropertyChanged("bannerByteArrayImage");
            }
        }

        private ObservableCollection<PHPVersionBRIDATIA> _PHPData;
        /// <summary>
        /// A plain property. Replacing the collection raises nothing, sets no flag and is ignored
        /// by Equals, and it stays null until assigned because the constructor does not create it.
        /// </summary>
        public ObservableCollection<PHPVersionBRIDATIA> PHPData
        {
            get { return _PHPData; }
            set { _PHPData = value; }
        }

        /// <summary>
        /// The flag is updated before handlers run, so a handler already sees ModelChanged or
        /// BasicSettingsChanged set. Names are matched as exact literals, and any name outside the
        /// list, including a misspelled startup option, falls into the ModelChanged branch. For
        /// example, IsRunning sets nothing, CheckForBRIDATIAPro sets BasicSettingsChanged, and
        /// apacheport sets ModelChanged.
        /// </summary>
        protected void OnPropertyChanged(string name)
        {
            if (name == "StartWhenBRIDATIAStart" || name == "StopWhenBRIDATIAStop" || name == "OpenStartPageOnBRIDATIAStart" || name == "CheckForBRIDATIAPro")
                BasicSettingsChanged = true;
            else
                if(name != "IsRunning")
                   ModelChanged = true;

            // The local copy keeps the call valid if the last subscriber detaches between the null
            // check and the invocation.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(name));                                   
            }
        }

        /// <summary>
        /// Compare to individual fields to see if there is difference  
        /// between passed object model (which is new one) and current one
        /// </summary>
        /// <param name="modeldata"></param>
        /// <returns></returns>
        public bool Equals(BRIDATIASettings modeldata)
        {
            // All twelve compared values must match. Strings use ordinal comparison, and two nulls
            // count as equal. For example, instances that differ only in logfilesdir, PHPData or
            // IsRunning compare equal, while apacheport 80 against 8080 returns false. A null
            // argument throws NullReferenceException when modeldata.apacheport is read, and
            // neither change flag is consulted.
            if (apacheport == modeldata.apacheport && nginxport == modeldata.nginxport && mysqlport == modeldata.mysqlport && 
                StartWhenBRIDATIAStart == modeldata.StartWhenBRIDATIAStart && StopWhenBRIDATIAStop == modeldata.StopWhenBRIDATIAStop &&
                CheckForBRIDATIAPro == modeldata.CheckForBRIDATIAPro && OpenStartPageOnBRIDATIAStart == modeldata.OpenStartPageOnBRIDATIAStart &&
                StartPageForBRIDATIA == modeldata.StartPageForBRIDATIA && PHPVersionID == modeldata.PHPVersionID && PHPCacheID == modeldata.PHPCacheID
                && DocumentRoot == modeldata.DocumentRoot && WebServer == modeldata.WebServer)
                return true;
            else
                return false;
        }
    }
}
