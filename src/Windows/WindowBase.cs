using System.Diagnostics;
using System.Windows;
using Logger;
using BRADEZO.Utility;

namespace BRADEZO.Windows
{
    /// <summary>
    /// Base of the program's windows: the free edition's log and opening files through the system.
    /// </summary>
    public class WindowBase : Window
    {
        protected LoggerToFile log = new LoggerToFile(Constants.bridatiaFreeLogFile);

        /// <summary>
        /// Opens a file or starts a program through the system's shell.
        /// </summary>
        protected void OpenDocumentOnSystem(string path)
        {
            Process.Start(path);
        }
    }
}
