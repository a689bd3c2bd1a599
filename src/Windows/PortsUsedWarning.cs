/*
 * Shows a warning text passed in by the caller and offers to find free ports. Yes opens a
 * FindFreePorts window with the same settings, start callback, PHP engine and running flag, then
 * closes this one. Each of the three no handlers only closes the window, so the ports stay as they
 * are and the start callback is not invoked.
 */
using System.Windows;
using System.Windows.Controls;

using BRADEZO.Model;
using BRADEZO.Properties;
using BRADEZO.Utility;
using System.Windows.Threading;
using System.Runtime;
using System.Windows.Interop;
using System.Management;
namespace BRADEZO.Windows
{
    /// <summary>
    /// Interaction logic for PortsUsedWarning.xaml
    /// </summary>
    public partial class PortsUsedWarning : WindowBase
    {
        /// <summary>
        /// These values are not used here apart from being passed straight to FindFreePorts when
        /// Yes is clicked.
        /// </summary>
        private BRIDATIASettings dataContext;
        private Utility.NetworkHelper.HandleRequestInBoolOutVoid startAppsReq;
        private bool isServersRunning;
        private PHPEngine phpEngine;
        private string message;

        #region constructor
        public PortsUsedWarning(BRIDATIASettings dataContext, string message, Utility.NetworkHelper.HandleRequestInBoolOutVoid startAppsReq, PHPEngine phpEngine, bool isServersRunning)
        {
            InitializeComponent();
            this.dataContext = dataContext;
            this.startAppsReq = startAppsReq;
            this.isServersRunning = isServersRunning;
            this.message = message;
            this.phpEngine = phpEngine;
            this.txtMessage.Text = this.message;
        }
        #endregion

        #region yes btn
        private void yesbtn_Click_1(object sender, RoutedEventArgs e)
        {
            // The new window is shown modeless before this one closes, so it stays open on its own
            // and begins its port check once rendered.
            FindFreePorts fpf = new FindFreePorts(dataContext, startAppsReq, phpEngine, isServersRunning);
            fpf.Show();
            this.Close();
        }
        #endregion

        #region no btn
        private void nobtn_Click_2(object sender, RoutedEventArgs e)
        {
            Close();
        }
        #endregion

        #region no 2 btn
        private void nobtn_Click_3(object sender, RoutedEventArgs e)
        {
            Close();
        }
        #endregion

        #region no 3 btn
        private void nobtn_Click_4(object sender, RoutedEventArgs e)
        {
            Close();
        }
        #endregion
    }
}
