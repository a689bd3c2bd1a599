using System;
using System.Windows;
using System.Windows.Controls;
using BRADEZO.Utility;

namespace BRADEZO.Windows
{
    /// <summary>
    /// Interaction logic for LaunchWindow.xaml
    /// </summary>
    public partial class LaunchWindow
    {
        public LaunchWindow()
        {
            InitializeComponent();
            var checkBridatiaPro = Convert.ToBoolean(Settings.ReadAppSetting("CheckForBRIDATIAPro"));
            // Click fires only on user toggles, so this initial assignment does not write the
            // setting back.
            chkMAMPPRO.IsChecked = checkBridatiaPro;
            chkMAMPPRO.Click += chkMAMPPRO_Click;
        }

        /// <summary>
        /// Updates the app setting which reflects if BRIDATIA PRO should be checked
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void chkMAMPPRO_Click(object sender, RoutedEventArgs e)
        {
            // Stores "True" or "False", the form App.OnStartup reads back with Convert.ToBoolean.
            Settings.SaveAppSetting("CheckForBRIDATIAPro", Convert.ToString(chkMAMPPRO.IsChecked));
        }

        /// <summary>
        /// Function for onclick event when 'Launch BRIDATIA'-Button clicked
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            new ControlPanel().Show();
            Close();
        }

        /// <summary>
        /// Function for onclick event when 'Launch BRIDATIA PRO'-Button clicked
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            // Plain concatenation, so the base path must already end with a directory separator.
            var pathToBridatiaPro = Settings.GetBaseBridatiaPath() + "MAMPPRO.exe";
            OpenDocumentOnSystem(pathToBridatiaPro);
            Close();
        }
    }
}
