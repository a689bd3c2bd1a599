/*
 * When the window has rendered, a background task checks the configured Apache, Nginx and MySQL
 * ports. For each port that CheckAllPorts.CheckSinglePort rejects, it scans upward to the first
 * port that the check accepts. Back on the UI thread, the proposed changes are listed in a Yes/No
 * message box, and No just closes the window. Yes writes the new ports into the settings, closes
 * the window, rewrites the configuration files through Parser, persists the app settings and
 * finally calls the start callback with the stored running flag.
 */
using BRADEZO.Model;
using BRADEZO.Utility;
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;

namespace BRADEZO.Windows
{
    /// <summary>
    /// Interaction logic for FindFreePorts.xaml
    /// </summary>
    public partial class FindFreePorts : WindowBase
    {
        /// <summary>
        /// Supplies the current ports, document root, PHP IDs and general options, and receives the
        /// new port numbers before everything is written out.
        /// </summary>
        private BRIDATIASettings dataContext;
        /// <summary>
        /// Invoked last in SavingAndRestarting with isServersRunning; when null, the save still
        /// happens but nothing is started.
        /// </summary>
        private Utility.NetworkHelper.HandleRequestInBoolOutVoid startAppsReq;
        /// <summary>
        /// Not used here except to be handed unchanged to startAppsReq.
        /// </summary>
        private bool isServersRunning;
        /// <summary>
        /// Turns the PHPVersionID/PHPCacheID pair from the settings into the version and cache
        /// names used for the PHP config paths and entries.
        /// </summary>
        private PHPEngine phpEngine;

        public FindFreePorts(BRADEZO.Model.BRIDATIASettings dataContext, Utility.NetworkHelper.HandleRequestInBoolOutVoid startAppsReq, PHPEngine phpEngine, bool isServersRunning)
        {
            InitializeComponent();
            this.dataContext = dataContext;
            this.startAppsReq = startAppsReq;
            this.isServersRunning = isServersRunning;
            this.phpEngine = phpEngine;
        }

        /// <summary>
        /// The check starts only after the content is rendered, so the window is already visible
        /// while the background scan runs.
        /// </summary>
        protected override void OnContentRendered(EventArgs e)
        {
            base.OnContentRendered(e);
            CheckProvideAndSetNewValues();
        }

        #region method to check and set new port values
        private void CheckProvideAndSetNewValues()
        {
            
            // The scan runs off the UI thread because FindNewPort keeps calling CheckSinglePort
            // until one succeeds, which can take many calls.
            var task = Task.Factory.StartNew(() =>
            {
                return CheckAndProvideNewPorts();
            });

            // The continuation runs on the synchronization context captured here, so MessageBox
            // and Close execute on the UI thread; this relies on the method being called from the
            // UI thread, as OnContentRendered does.
            task.ContinueWith((continuation) =>
            {
                // Result rethrows any exception from the scan as an AggregateException. If no port
                // was busy, the list is empty, so the message shows only its heading, and Yes
                // still saves and restarts with the unchanged ports.
                System.Collections.Generic.List<BRADEZO.Model.PortsUsed> list = continuation.Result;
                StringBuilder message = new StringBuilder();
                message.AppendLine("BRIDATIA PRO can help by setting following ports to new values:");
                foreach (BRADEZO.Model.PortsUsed portsUsed in list)
                {
                    message.AppendLine(BRADEZO.Model.GetNameBasedOnAppType.GetName(portsUsed.typeApp) + " Current port: " + portsUsed.port + " -> New port: " + portsUsed.portNew);
                }
                if (MessageBox.Show(message.ToString(), "Set ports", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
                {
                    SetAllNewPorts(list);
                }
                else
                {
                    Close();
                }

            }, TaskScheduler.FromCurrentSynchronizationContext());
        }
        #endregion

        #region method that is invoked when setting new port values
        /// <summary>
        /// Only Apache, MySQL and Nginx entries change a setting; any other typeApp is ignored.
        /// Close does not end this method, so saving and the start callback run after the window
        /// has closed.
        /// </summary>
        private void SetAllNewPorts(List<PortsUsed> usedports)
        {
            foreach (PortsUsed portsused in usedports)
            {
                if (portsused.typeApp == AppType.Apache)
                {
                    dataContext.apacheport = portsused.portNew;
                }
                else if (portsused.typeApp == AppType.MySQL)
                {
                    dataContext.mysqlport = portsused.portNew;
                }
                else if (portsused.typeApp == AppType.Nginx)
                {
                    dataContext.nginxport = portsused.portNew;
                }
            }
            Close();
            SavingAndRestarting();
           
        }
        #endregion

        #region method that is invoked when setting new port values saving and restarting
        /// <summary>
        /// The config files are written first from the updated settings, then the app settings are
        /// stored. The change flags are cleared only after both steps, so the settings count as
        /// saved before the callback starts the servers.
        /// </summary>
        private void SavingAndRestarting()
        {
            log.Add2Log("I", "Doing parsing and saving configurations.");
            DoParsingAndSaving();
            log.Add2Log("I", "Saving changes for general settings.");
            SaveAllChanges();
            dataContext.ModelChanged = false;
            dataContext.BasicSettingsChanged = false;
            if (startAppsReq != null)
                startAppsReq(isServersRunning);
        }
        #endregion

        #region method to save all changes
        private void SaveAllChanges()
        {
            BRADEZO.Utility.Settings.SaveAppSetting("StartWhenBRIDATIAStart", Convert.ToString(dataContext.StartWhenBRIDATIAStart));
            BRADEZO.Utility.Settings.SaveAppSetting("StopWhenBRIDATIAStop", Convert.ToString(dataContext.StopWhenBRIDATIAStop));
            BRADEZO.Utility.Settings.SaveAppSetting("OpenStartPageOnBRIDATIAStart", Convert.ToString(dataContext.OpenStartPageOnBRIDATIAStart));
            BRADEZO.Utility.Settings.SaveAppSetting("CheckForBRIDATIAPro", Convert.ToString(dataContext.CheckForBRIDATIAPro));
            BRADEZO.Utility.Settings.SaveAppSetting("StartPageForBRIDATIA", dataContext.StartPageForBRIDATIA);
            BRADEZO.Utility.Settings.SaveAppSetting("WebServer", dataContext.WebServer);
            BRADEZO.Utility.Settings.SaveAppSetting("apacheport", Convert.ToString(dataContext.apacheport));
            BRADEZO.Utility.Settings.SaveAppSetting("nginxport", Convert.ToString(dataContext.nginxport));
            BRADEZO.Utility.Settings.SaveAppSetting("mysqlport", Convert.ToString(dataContext.mysqlport));
        }
        #endregion

        #region method to do parsing and save
        /// <summary>
        /// Every path is built by appending to the base path, so that path must already end with a
        /// backslash; for example, a base of C:\x\ yields C:\x\conf\apache\httpd.conf.
        /// </summary>
        private void DoParsingAndSaving()
        {
            string bridatiaPath = BRADEZO.Utility.Settings.GetBaseBridatiaPath();
            Parser parser = new Parser(bridatiaPath + "conf\\apache\\httpd.conf",
                                       bridatiaPath + "conf\\mysql\\my.ini",
                                       bridatiaPath + "conf\\" + phpEngine.GetVersionName(dataContext.PHPVersionID, dataContext.PHPCacheID) + "\\php.ini");
            parser.writeDocumentRootToConf(dataContext.DocumentRoot);
            parser.writeApachePortToConf(dataContext.apacheport);
            parser.writeMySQLPortToConf(dataContext.mysqlport);
            parser.writePHPVersion(phpEngine.GetVersionName(dataContext.PHPVersionID, dataContext.PHPCacheID));
            parser.writePHPIniDir(phpEngine.GetVersionName(dataContext.PHPVersionID, dataContext.PHPCacheID));
            parser.writeAdditionalLibrariesToPHP(phpEngine.GetVersionName(dataContext.PHPVersionID, dataContext.PHPCacheID));
            parser.writeNginxPortToConf(dataContext.nginxport);
            parser.writeCacheToPHPIni(phpEngine.GetCacheName(dataContext.PHPVersionID, dataContext.PHPCacheID));
            parser.WritePHPErrorLogToConf(FileManager.ClearExcessBackSlashes(bridatiaPath + Constants.mainlogsPath + "phperror.log"));
            string currentVersion = phpEngine.GetVersionName(dataContext.PHPVersionID, dataContext.PHPCacheID);
            parser.WritePHPExtensionDirToConf(FileManager.ClearExcessBackSlashes(bridatiaPath + "bin\\php\\" + currentVersion + "\\ext\\"));
            parser.WritePHPSessionSavePathToConf(bridatiaPath + "bin\\php\\sessions\\");
            parser.WritemySQLPortToPhpMyAdminConf(dataContext.mysqlport.ToString());
            parser.writePythonHomePath();
            parser.writePythonLibPath();
            parser.SaveChanges();
        }
        #endregion

        #region method to check single fee port rec
        /// <summary>
        /// Returns only the ports found busy, each with portNew filled in by a separate upward scan
        /// from its own current value; the result is empty when all three are free.
        /// </summary>
        private List<BRADEZO.Model.PortsUsed> CheckAndProvideNewPorts()
        {
            List<BRADEZO.Model.PortsUsed> usedports = GetAllUsedPorts();
            foreach (BRADEZO.Model.PortsUsed portsused in usedports)
            {
                int newport = FindNewPort(portsused.port);
                portsused.portNew = newport;
            }
            return usedports;
        }
        /// <summary>
        /// Tries startport, startport + 1 and so on, and returns the first one CheckSinglePort
        /// accepts; for example, if 80 and 81 are busy and 82 is free, the result is 82. There is
        /// no upper limit; the loop continues until some port is accepted.
        /// </summary>
        private int FindNewPort(int startport)
        {
            while (true)
            {
                bool success = CheckAllPorts.CheckSinglePort(startport);
                if (success)
                {
                    return startport;
                }
                else
                {
                    startport++;
                }
            }
        }
        /// <summary>
        /// Checks Apache, then Nginx, then MySQL, adding an entry only when CheckSinglePort returns
        /// false, so the message box lists busy services in that order.
        /// </summary>
        private List<BRADEZO.Model.PortsUsed> GetAllUsedPorts()
        {
            List<BRADEZO.Model.PortsUsed> usedports = new List<PortsUsed>();
            BRADEZO.Model.PortsUsed port;
            if (!CheckAllPorts.CheckSinglePort(dataContext.apacheport))
            {
                port = new BRADEZO.Model.PortsUsed();
                port.port = dataContext.apacheport;
                port.typeApp = AppType.Apache;
                usedports.Add(port);
            }
            if (!CheckAllPorts.CheckSinglePort(dataContext.nginxport))
            {
                port = new BRADEZO.Model.PortsUsed();
                port.port = dataContext.nginxport;
                port.typeApp = AppType.Nginx;
                usedports.Add(port);
            }
            if (!CheckAllPorts.CheckSinglePort(dataContext.mysqlport))
            {
                port = new BRADEZO.Model.PortsUsed();
                port.port = dataContext.mysqlport;
                port.typeApp = AppType.MySQL;
                usedports.Add(port);
            }
            return usedports;
        }
        #endregion

        private void Findfreeports()
        {
        }
    }
}
