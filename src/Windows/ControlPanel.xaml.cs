using System;
using System.Windows;
using BRADEZO.Interfaces;
using BRADEZO.Model;
using BRADEZO.Utility;

namespace BRADEZO.Windows
{
    /// <summary>
    /// Interaction logic for ControlPanel.xaml: starts and stops the web server after a port check
    /// and opens the MySQL tools.
    /// </summary>
    public partial class ControlPanel : WindowBase
    {
        private BRIDATIASettings dataContext;
        private PHPEngine phpEngine = new PHPEngine();

        /// <summary>
        /// The settings come from the app settings, so their change flags are cleared after
        /// loading.
        /// </summary>
        public ControlPanel()
        {
            InitializeComponent();
            dataContext = new BRIDATIASettings
            {
                StartWhenBRIDATIAStart = Convert.ToBoolean(Settings.ReadAppSetting("StartWhenBRIDATIAStart")),
                StopWhenBRIDATIAStop = Convert.ToBoolean(Settings.ReadAppSetting("StopWhenBRIDATIAStop")),
                OpenStartPageOnBRIDATIAStart = Convert.ToBoolean(Settings.ReadAppSetting("OpenStartPageOnBRIDATIAStart")),
                CheckForBRIDATIAPro = Convert.ToBoolean(Settings.ReadAppSetting("CheckForBRIDATIAPro")),
                StartPageForBRIDATIA = Settings.ReadAppSetting("StartPageForBRIDATIA"),
                WebServer = Settings.ReadAppSetting("WebServer"),
                apacheport = Convert.ToInt32(Settings.ReadAppSetting("apacheport")),
                nginxport = Convert.ToInt32(Settings.ReadAppSetting("nginxport")),
                mysqlport = Convert.ToInt32(Settings.ReadAppSetting("mysqlport")),
                DocumentRoot = FileManager.CheckAndCreateRootedPath(Settings.ReadAppSetting("DocumentRoot"), Settings.GetBaseBridatiaPath()),
                PHPVersionID = Convert.ToInt32(Settings.ReadAppSetting("PHPVersionID")),
                PHPCacheID = Convert.ToInt32(Settings.ReadAppSetting("PHPCacheID"))
            };
            dataContext.ModelChanged = false;
            dataContext.BasicSettingsChanged = false;
        }

        /// <summary>
        /// The web server is made from the current settings each time, so new ports apply.
        /// </summary>
        private IWebServer CreateWebServer()
        {
            var phpVersion = phpEngine.GetVersionName(dataContext.PHPVersionID, dataContext.PHPCacheID);
            return new NginxWebServer("127.0.0.1", dataContext.nginxport, Constants.phpCGIPort, phpVersion,
                Settings.GetBaseBridatiaPath() + Constants.mainconfPath + phpVersion + "\\php.ini");
        }

        /// <summary>
        /// Starts the web server; when it was running, it is stopped and started again as the queued
        /// next operation, which runs once.
        /// </summary>
        private void StartApps(bool isServersRunning)
        {
            var webServer = CreateWebServer();
            if (isServersRunning)
            {
                webServer.SetNextProgramEntity(() =>
                {
                    webServer.SetNextProgramEntity(null);
                    webServer.StartProcesses();
                });
                webServer.StopProcesses();
            }
            else
            {
                webServer.StartProcesses();
            }
        }

        /// <summary>
        /// A port in use opens the warning, which can find free ports and restart through StartApps.
        /// </summary>
        private void PortUsed(string app, int port)
        {
            var message = app + " cannot start: port " + port + " is already in use.";
            new PortsUsedWarning(dataContext, message, StartApps, phpEngine, CreateWebServer().IsRunning()).Show();
        }

        private void Start_Click(object sender, RoutedEventArgs e)
        {
            new CheckAllPorts(() => StartApps(false), PortUsed, dataContext.nginxport, dataContext.mysqlport, Constants.nginx_app).StartBasicCheckingPorts();
        }

        private void Stop_Click(object sender, RoutedEventArgs e)
        {
            CreateWebServer().StopProcesses();
        }

        private void CheckMySQL_Click(object sender, RoutedEventArgs e)
        {
            new MySQLCheckCommandWindow(MySQLToolsCommandEnum.verify) { Owner = this }.Show();
        }

        private void RepairMySQL_Click(object sender, RoutedEventArgs e)
        {
            new MySQLCheckCommandWindow(MySQLToolsCommandEnum.repair) { Owner = this }.Show();
        }

        private void UpgradeMySQL_Click(object sender, RoutedEventArgs e)
        {
            new MySQLCheckCommandWindow(MySQLToolsCommandEnum.update) { Owner = this }.Show();
        }
    }
}
