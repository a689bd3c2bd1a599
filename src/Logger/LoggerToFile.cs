using System;
using BRADEZO.Utility;

namespace Logger
{
    /// <summary>
    /// Appends timestamped entries to one log file; a relative file name lands under the stack
    /// folder.
    /// </summary>
    public class LoggerToFile : ILogger
    {
        private string filename;

        public LoggerToFile(string filename)
        {
            this.filename = FileManager.CheckAndCreateRootedPath(filename, Settings.GetBaseBridatiaPath());
        }

        /// <summary>
        /// Writes one line: time, type and entry.
        /// </summary>
        public void Add2Log(string Type, string Entry)
        {
            FileManager.AppendTextToFile(filename, DateTime.Now.ToString() + " [" + Type + "] " + Entry + "\r\n");
        }
    }
}
