/*
 * Runs mysqlcheck or mysql_upgrade for the command chosen at construction and streams the tool's
 * output lines into a list box. SendChunckOfData is a custom event whose handlers are stored in
 * EmmitEvent. The constructor subscribes a handler that moves each message onto the UI thread.
 * DoCommand_Click builds the arguments from an app setting. It then hands ProcessStartHelper the
 * current EmmitEvent delegate together with a result callback and an exception callback. Either
 * callback hides the progress indicator once the tool finishes.
 */
using System;
using System.Diagnostics;
using System.Threading;
using System.Windows;
using System.Windows.Threading;
using BRADEZO.Model;
using BRADEZO.Utility;

namespace BRADEZO.Windows
{
    public partial class MySQLCheckCommandWindow
    {
        /// <summary>
        /// Holds the combined handlers and stays null until the first subscription.
        /// </summary>
        private EventHandler<ProcessEventArgs> EmmitEvent;
        public event EventHandler<ProcessEventArgs> SendChunckOfData
        {
            add
            {
                // Lock-free add: a snapshot is combined with the new handler. CompareExchange
                // stores the result only if the field still equals the snapshot. Otherwise the
                // value it returns becomes the next snapshot and the loop retries.
                var currentData = EmmitEvent;
                EventHandler<ProcessEventArgs> sendData;
                do
                {
                    sendData = currentData;
                    var newSendData = (EventHandler<ProcessEventArgs>)Delegate.Combine(sendData, value);
                    currentData = Interlocked.CompareExchange(ref EmmitEvent, newSendData, sendData);
                } while (sendData != currentData);
            }
            remove
            {
                var currentData = EmmitEvent;
                EventHandler<ProcessEventArgs> sendData;
                do
                {
                    sendData = currentData;
                    // Removing the last handler makes Delegate.Remove return null, so the field
                    // goes back to null.
                    var newSendData = (EventHandler<ProcessEventArgs>)Delegate.Remove(sendData, value);
                    currentData = Interlocked.CompareExchange(ref EmmitEvent, newSendData, sendData);
                } while (sendData != currentData);
            }
        }

        /// <summary>
        /// The kind of command that should be executed (check, upgrate, repair)
        /// </summary>
        public MySQLToolsCommandEnum commandType { get; set; }

        public MySQLCheckCommandWindow(MySQLToolsCommandEnum command)
        {
            InitializeComponent();
            commandType = command;

            // Added before any command runs, so the delegate passed in DoCommand_Click already
            // contains it. Dispatcher.Invoke is synchronous, so the thread raising the event waits
            // until the line is added.
            SendChunckOfData += (source, args) =>
                    {
                        Debug.WriteLine(args.message);
                        Dispatcher.Invoke(DispatcherPriority.Normal, new Action(delegate
                        {
                            lstCommandLines.Items.Add(args.message);
                            ScrollToLatestItem();
                        }));                        
                    };

            // set title and content of action
            if (commandType == MySQLToolsCommandEnum.repair)
            {
                Title = Properties.Resources.MySQLTools_RepairCaption;
                lblCommandActionHeader.Content = Properties.Resources.MySQLTools_RepairText;
                DoCommand.Content = Properties.Resources.MySQLTools_RepairCommand;
            }

            else if (commandType == MySQLToolsCommandEnum.update)
            {
                Title = Properties.Resources.MySQLTools_UpgradeCaption;
                lblCommandActionHeader.Content = Properties.Resources.MySQLTools_UpgradeText;
                DoCommand.Content = Properties.Resources.MySQLTools_UpgradeCommand;
            }

            else
            {
                // Covers verify and any enum value other than repair and update.
                Title = Properties.Resources.MySQLTools_CheckCaption;
                lblCommandActionHeader.Content = Properties.Resources.MySQLTools_CheckText;
                DoCommand.Content = Properties.Resources.MySQLTools_CheckCommand;
            }                
        }

        /// <summary>
        ///  Function for 'Cancel'-button
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CancelInstall_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Button to perform command
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DoCommand_Click(object sender, RoutedEventArgs e)
        {
            // if repeted command clear list box
            lstCommandLines.Items.Clear();
            ScrollToLatestItem();
            // Hidden again only by ResultWithString or ExceptionResult.
            ActionInProgress.Visibility = Visibility.Visible;

            var parameters = string.Empty;
            if (commandType == MySQLToolsCommandEnum.repair)
            {
                log.Add2Log("I", "Selected repair command.");
                // The leading space separates the arguments from the executable path.
                // String.Format is given no arguments, so a brace in the setting text would throw
                // a FormatException.
                parameters = " " + String.Format(Settings.ReadAppSetting("RepairMysqlCommand"));
            }

            else if (commandType == MySQLToolsCommandEnum.update)
            {
                log.Add2Log("I", "Selected upgrade command.");
                parameters = " " +
                             String.Format(Settings.ReadAppSetting("UpgradeMysqlCommand"));
            }

            else // check
            {
                log.Add2Log("I", "Selected check command.");
                parameters = " " + String.Format(Settings.ReadAppSetting("CheckMysqlCommand"));
            }

            log.Add2Log("I", "Starting mysql command:" + parameters);
            // Both tools are resolved under the base path; the upgrade path is given without an
            // extension.
            if (commandType == MySQLToolsCommandEnum.update)
            {
                // A delegate is passed by value, so handlers subscribed after this call do not
                // receive this run's output.
                ProcessStartHelper.DoShellExecuteCommandErrorResultEventOutput(Settings.GetBaseBridatiaPath(),
                    "bin\\mysql\\bin\\mysql_upgrade", parameters, ResultWithString, ExceptionResult, EmmitEvent);
            }
            else
            {
                ProcessStartHelper.DoShellExecuteCommandErrorResultEventOutput(Settings.GetBaseBridatiaPath(),
                    "bin\\mysql\\bin\\mysqlcheck.exe", parameters, ResultWithString, ExceptionResult, EmmitEvent);
            }
            
        }

        /// <summary>
        /// A function that handles the generalized EventArgs to show information about under operation 
        /// - is executed in main thread of calling program so GUI can be accessed
        /// </summary>
        private void UserProcessEventArgs(object source, ProcessEventArgs args)
        {
            Debug.WriteLine(args.message);
            // Invoke blocks the caller until the UI thread has added the line.
            Dispatcher.Invoke(DispatcherPriority.Normal, new Action( () => 
            {
                lstCommandLines.Items.Add(args.message);
                ScrollToLatestItem();
            }));            
        }

        /// <summary>
        /// Function for 'Close'-button
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Function for shell client command which returns output from command
        /// </summary>
        /// <param name="s"></param>
        private void ResultWithString(string s)
        {
            // The output lines arrive through the event, so this callback only ends the progress
            // display; the string itself goes only to the debug output.
            Debug.WriteLine(s);
            log.Add2Log("I", "Got string from mysql command.");
            // process result in GUI thread
            Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                ActionInProgress.Visibility = Visibility.Collapsed;
                ScrollToLatestItem();                
            }));
        }

        /// <summary>
        /// Function for shell client command which returns exception
        /// </summary>
        /// <param name="e"></param>
        private void ExceptionResult(Exception e)
        {
            // When a message is present it is included in the error log entry.
            if (e.Message != null)
            {
                Debug.WriteLine(e.Message.ToString());
                log.Add2Log("E", "Error ic executing mysql command:" + e.Message.ToString());
            }
            else
            {
                log.Add2Log("E", "Error ic executing mysql command");
            }
            // process result in GUI thread
            Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                ActionInProgress.Visibility = Visibility.Collapsed;
                ScrollToLatestItem();
            }));
        }

        /// <summary>
        /// Function for scrolling selected item in list box to bottom
        /// </summary>
        private void ScrollToLatestItem()
        {
            try
            {
                var itemCount = lstCommandLines.Items.Count;
                if (itemCount > 0)
                {
                    // For example, with 5 items the last index is 4, so item 4 is selected and
                    // scrolled into view. With no items nothing happens.
                    lstCommandLines.SelectedIndex = itemCount - 1;
                    lstCommandLines.ScrollIntoView(lstCommandLines.Items[lstCommandLines.Items.Count - 1]);
                }
            }
            catch (Exception e)
            {
                // Scrolling failures are logged with type "E" and are not rethrown, so a UI glitch
                // does not interrupt the command's callbacks.
                log.Add2Log("E", "Error in scrolling items: "+ (e.Message != null? e.Message.ToString(): null));
            }
        }
    }
}
