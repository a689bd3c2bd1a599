/*
 * Decides at startup which window opens and logs unhandled UI-thread exceptions. OnStartup logs
 * the process name and counts running processes that share it. If another copy is running, it
 * shuts down with exit code 1. Otherwise it reads the CheckForBRIDATIAPro setting. If that setting
 * is on and FileManager reports the PRO version installed, StartupUri points to the launch
 * chooser; otherwise it points to the control panel. The dispatcher handler appends the exception
 * message, the inner exception message and the stack trace to BridatiaAppErr.log.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Threading;
using Logger;
using BRADEZO.Utility;

namespace BRADEZO
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App
    {
        private LoggerToFile log = new LoggerToFile(Constants.bridatiaFreeLogFile);

        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);

            var thisprocessname = Process.GetCurrentProcess().ProcessName;
            log.Add2Log("I", "ProcessName: " + thisprocessname);

            // check if this program is already running and if so shut down
            bool allreadyRunning = false;
            // The list includes this process itself, so one other copy gives a count of 2.
            if ((from p in Process.GetProcesses() where p.ProcessName == thisprocessname select p).Count() > 1)
                allreadyRunning = true;

            if (allreadyRunning)
            {
                log.Add2Log("I", "Shutting down, multiple instances are not allowed.");
                // StartupUri is never set on this path, so no window opens before shutdown.
                Shutdown(1);
            }
            else
            {
                log.Add2Log("I", "Checking BRIDATIA PRO.");
                var checkBridatiaPro = Convert.ToBoolean(Settings.ReadAppSetting("CheckForBRIDATIAPro"));
                log.Add2Log("I", "Done reading app setting.");
                if (checkBridatiaPro)
                {
                    log.Add2Log("I", "Checking if PRO version is installed.");
                    var existsProVersion = FileManager.CheckIfProIsInstalled();

                    if (existsProVersion)
                    {
                        log.Add2Log("I", "Starting Launch BRIDATIA or BRIDATIA PRO dialog.");
                        StartupUri = new Uri("Windows\\LaunchWindow.xaml", UriKind.Relative);
                        // Returning here skips the control panel assignment below.
                        return;
                    }
                }

                log.Add2Log("I", "Opening BRIDATIA control panel.");
                StartupUri = new Uri("Windows\\ControlPanel.xaml", UriKind.Relative);
            }
        }

        private void DispatcherUnhandledExceptionEventHandler(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            // The file name is appended straight to the folder string, so that folder path must
            // end with a separator.
            var filename = Settings.GetGeneralBRIDATIALogsFolder() + "BridatiaAppErr.log";
            if (e.Exception != null)
            {
                SimpleLogger.Add2LogDirectly(filename, "\n----Exception------\n");
                SimpleLogger.Add2LogDirectly(filename, e.Exception.Message.ToString());
            }
            if (e.Exception.InnerException != null)
            {
                SimpleLogger.Add2LogDirectly(filename, "\n----InnerException------\n");
                SimpleLogger.Add2LogDirectly(filename, e.Exception.InnerException.Message.ToString());                
            }
            if (e.Exception.StackTrace!=null)
            {
                SimpleLogger.Add2LogDirectly(filename, "\n----Stack Trace------\n");
                SimpleLogger.Add2LogDirectly(filename, e.Exception.StackTrace.ToString());
            }
            // Leaving Handled false lets WPF's default unhandled-exception processing continue
            // after the details are written.
            e.Handled = false;
        }
    }
}
