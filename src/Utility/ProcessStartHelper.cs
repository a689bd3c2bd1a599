using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading.Tasks;
using BRADEZO.Model;

namespace BRADEZO.Utility
{
    /// <summary>
    /// Starts the stack's programs. Paths are glued from the base path and a command relative to
    /// it; backslashes in the program's path and folder become the platform's separator.
    /// </summary>
    public static class ProcessStartHelper
    {
        /// <summary>
        /// Starts basePath+command without a window, in workingDirectory (basePath when null), and
        /// returns the new process's id at once; the process keeps running. A failed start throws.
        /// </summary>
        public static int DoShellExecuteCommandProcessIDBlockUI(string basePath, string command, string arguments, string workingDirectory)
        {
            using (var process = Process.Start(CreateStartInfo(basePath, command, arguments, workingDirectory)))
            {
                return process.Id;
            }
        }

        /// <summary>
        /// Runs the command in the background and returns at once. Every line it writes, output and
        /// errors alike, raises output; on exit result gets the whole text. A failure goes to error.
        /// </summary>
        public static void DoShellExecuteCommandErrorResultEventOutput(string basePath, string command, string parameters,
            ServiceHelper.HandleRequestWithResult result, ServiceHelper.HandleErrorRequest error, EventHandler<ProcessEventArgs> output)
        {
            Task.Run(() =>
            {
                try
                {
                    var startInfo = CreateStartInfo(basePath, command, parameters, null);
                    startInfo.RedirectStandardOutput = true;
                    startInfo.RedirectStandardError = true;
                    var text = new StringBuilder();
                    using (var process = new Process { StartInfo = startInfo })
                    {
                        DataReceivedEventHandler lineReceived = (sender, args) =>
                        {
                            if (args.Data == null)
                            {
                                return;
                            }
                            lock (text)
                            {
                                text.AppendLine(args.Data);
                            }
                            output?.Invoke(process, new ProcessEventArgs(args.Data));
                        };
                        process.OutputDataReceived += lineReceived;
                        process.ErrorDataReceived += lineReceived;
                        process.Start();
                        process.BeginOutputReadLine();
                        process.BeginErrorReadLine();
                        process.WaitForExit();
                    }
                    result?.Invoke(text.ToString());
                }
                catch (Exception e)
                {
                    error?.Invoke(e);
                }
            });
        }

        private static ProcessStartInfo CreateStartInfo(string basePath, string command, string arguments, string workingDirectory)
        {
            return new ProcessStartInfo(ToPlatformPath(basePath + command), arguments)
            {
                UseShellExecute = false,
                CreateNoWindow = true,
                WorkingDirectory = ToPlatformPath(workingDirectory ?? basePath)
            };
        }

        private static string ToPlatformPath(string path)
        {
            return path.Replace('\\', Path.DirectorySeparatorChar);
        }
    }
}
