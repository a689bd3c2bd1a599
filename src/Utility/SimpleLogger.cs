/*
 * Appends text messages to log files through FileManager, gated by the static logmessages flag.
 * Instance methods write raw text to a given file. The static Add2LogDirectly overloads prefix
 * each line with the current time and ":::" and end it with CRLF. The one-argument overload writes
 * to debug.log in the general logs folder, first rotating it to debug.log.old once it grows past
 * MAX_LOG_SIZE. Add2LogDirectlyException splits an exception into several such lines.
 */
using System;
using System.IO;

namespace BRADEZO.Utility
{
    public class SimpleLogger
    {
        string filename;
        /// <summary>
        /// Starts true, and the static constructor only ever sets it to true, so in the shown code
        /// every gated method writes.
        /// </summary>
        static bool logmessages = true; 
        /// <summary>
        /// Compared in bytes with the file length: a debug.log of 10,000,001 bytes is rotated, and
        /// one of exactly 10,000,000 is not.
        /// </summary>
        static long MAX_LOG_SIZE = 10000000; //close to 10 MB

        static SimpleLogger()
        {
            if (FileManager.FileExistsInBridatiaFolder(Constants.fileUseDirectLog))
            {
                logmessages = true;
            }
            if (Settings.DoesCommandLineContains(Constants.commandLineDebug))
            {
                logmessages = true;
            }

        }
        public SimpleLogger(string filename)
        {
            this.filename = filename;
        }

        /// <summary>
        /// Writes the text unchanged, with no timestamp or line break, to the file given at
        /// construction.
        /// </summary>
        public void Add2Log(string text)
        {
            if (logmessages)
            {
                FileManager.AppendTextToFile(filename, text);
            }
        }

        /// <summary>
        /// Uses the filename argument, not the instance field.
        /// </summary>
        public void Add2Log(string filename, string text)
        {
            if (logmessages)
            {
                FileManager.AppendTextToFile(filename, text);
            }
        }

        public static void Add2LogDirectly(string filename, string text)
        {
            if (logmessages)
            {
                // Relative names are turned into paths under the base BRIDATIA folder before writing.
                filename = FileManager.CheckAndCreateRootedPath(filename, Settings.GetBaseBridatiaPath());
                FileManager.AppendTextToFile(filename, DateTime.Now.ToString() + ":::" + text + "\r\n");
            }
        }

        
        public static void Add2LogDirectly(string text)
        {
            if (logmessages)
            {

                string filename = Settings.GetGeneralBRIDATIALogsFolder() + "debug.log";

                try
                {
                    FileInfo fi = new FileInfo(filename);
                    if (fi.Exists)
                    {
                        long size = fi.Length;

                        if (size > MAX_LOG_SIZE)
                        {
                            //let's rename and delete old file
                            string oldfilename = filename + ".old";
                            File.Copy(filename, oldfilename, true);


                            FileInfo freshfile = new FileInfo(filename);
                            FileInfo oldfile = new FileInfo(oldfilename);
                            long lengthnew = freshfile.Length;
                            long lengthold = oldfile.Length;
                            // The original is deleted only when the copy has the same length. A
                            // partial copy therefore leaves debug.log in place, and it keeps
                            // growing until a later call rotates it.
                            if (lengthnew == lengthold)
                            {
                                File.Delete(filename);
                            }

                        }
                    }
                }
                catch (Exception e)
                {
                    // A failed copy or delete is logged into debug.log itself, and the message
                    // below is still appended.
                    FileManager.AppendTextToFile(filename, DateTime.Now.ToString() + ":::There was an error in renaming old debug file\r\n");
                    if (e.Message != null)
                        FileManager.AppendTextToFile(filename, DateTime.Now.ToString() + ":::Exception:" + e.Message.ToString() + "\r\n");
                }

                FileManager.AppendTextToFile(filename, DateTime.Now.ToString() + ":::" + text + "\r\n");
            }
        }

        public static void Add2LogDirectlyException(Exception exc)
        {
            if (logmessages)
            {

                // Each piece goes through Add2LogDirectly, so every line gets its own timestamp
                // (this first one shows the time twice), and each write may trigger rotation.
                // Section headers are written even when their part is null, and only the first
                // inner exception's message is logged.
                Add2LogDirectly(DateTime.Now.ToString());
                Add2LogDirectly("\n----Exception------\n");

                if (exc.Message != null)
                {
                    Add2LogDirectly(exc.Message.ToString());
                }

                Add2LogDirectly("\n----InnerException------\n");

                if (exc.InnerException != null)
                {
                    Add2LogDirectly(exc.InnerException.Message.ToString());
                }

                Add2LogDirectly("\n----StackTrace------\n");

                if (exc.StackTrace != null)
                {
                    Add2LogDirectly(exc.StackTrace.ToString());
                }
            }
        }

        /// <summary>
        /// Ignores logmessages: writes only when global is true and otherwise does nothing.
        /// </summary>
        public static void Add2LogDirectly(string filename, string text, bool global)
        {
            if (global)
            {
                filename = FileManager.CheckAndCreateRootedPath(filename, Settings.GetBaseBridatiaPath());
                FileManager.AppendTextToFile(filename, DateTime.Now.ToString() + ":::" + text + "\r\n");
            }
        }
    }
}
