/*
 * Tests for the debug log written by SimpleLogger and the per-file logs written by LoggerToFile,
 * all under the stack folder's logs folder, checked by reading the files back. Each test deletes
 * the logs folder in its finally block, so no test sees files left by another.
 */
using System.IO;
using BRADEZO.Utility;
using Logger;
using Xunit;

namespace BRIDATIA.Tests
{
    public class LoggerTests
    {
        [Fact]
        public void DebugLogIsRotatedPastItsSize()
        {
            var debugLog = Settings.GetGeneralBRIDATIALogsFolder() + "debug.log";
            try
            {
                // The asserts expect each debug entry to end with ":::", the text and CRLF.
                SimpleLogger.Add2LogDirectly("first entry");
                Assert.EndsWith(":::first entry\r\n", File.ReadAllText(debugLog));

                // A file of 10000001 bytes puts the log past its size limit; the .old file keeping
                // exactly that length shows the whole old log was moved aside.
                File.WriteAllText(debugLog, new string('x', 10000001));
                SimpleLogger.Add2LogDirectly("after rotation");
                Assert.Equal(10000001, new FileInfo(debugLog + ".old").Length);
                Assert.EndsWith(":::after rotation\r\n", File.ReadAllText(debugLog));
                // Under 100 bytes shows the new debug.log holds only the fresh entry.
                Assert.True(new FileInfo(debugLog).Length < 100);
            }
            finally
            {
                StackFolder.Delete("logs");
            }
        }

        [Fact]
        public void ExceptionDumpGoesToTheDebugLog()
        {
            try
            {
                // The outer and inner messages each get their own line, with a stack trace header
                // in the same log.
                SimpleLogger.Add2LogDirectlyException(new System.Exception("outer", new System.Exception("inner")));
                var text = StackFolder.Read("logs\\debug.log");
                Assert.Contains(":::outer\r\n", text);
                Assert.Contains(":::inner\r\n", text);
                Assert.Contains("----StackTrace------", text);
            }
            finally
            {
                StackFolder.Delete("logs");
            }
        }

        /// <summary>
        /// The three-argument overload writes only when global is true; relative names land under
        /// the base folder, for it and for LoggerToFile.
        /// </summary>
        [Fact]
        public void PerFileLogsLandUnderTheBaseFolder()
        {
            try
            {
                // With the flag false, nothing is written and the file is not even created.
                SimpleLogger.Add2LogDirectly("logs\\global.log", "skipped", false);
                Assert.False(File.Exists(StackFolder.PathOf("logs\\global.log")));
                SimpleLogger.Add2LogDirectly("logs\\global.log", "written", true);
                Assert.EndsWith(":::written\r\n", StackFolder.Read("logs\\global.log"));

                // The relative name is joined to the stack folder by CheckAndCreateRootedPath, so
                // the same relative name reads it back.
                var log = new LoggerToFile("logs\\panel.log");
                log.Add2Log("E", "port taken");
                log.Add2Log("I", "started");
                // Splitting on CRLF drops the empty piece after the last line's terminator, so two
                // entries give two lines; each ends with " [Type] Entry" because Add2Log puts the
                // time first.
                var lines = StackFolder.Read("logs\\panel.log").Split(new[] { "\r\n" }, System.StringSplitOptions.RemoveEmptyEntries);
                Assert.Equal(2, lines.Length);
                Assert.EndsWith(" [E] port taken", lines[0]);
                Assert.EndsWith(" [I] started", lines[1]);
            }
            finally
            {
                StackFolder.Delete("logs");
            }
        }
    }
}
