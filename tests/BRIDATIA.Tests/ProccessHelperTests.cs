/*
 * Checks ProccessHelper's process lookups with real processes. StartNamed runs a copy of the
 * system sleep program under a name the helper looks for, so tests can find it and kill it. Pid
 * files go to the paths in Constants. Each test deletes the folders it wrote in finally.
 */
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using BRADEZO.Utility;
using Xunit;

namespace BRIDATIA.Tests
{
    public class ProccessHelperTests
    {
        /// <summary>
        /// Starts a copy of sleep under the given process name.
        /// </summary>
        private static Process StartNamed(string name)
        {
            var program = StackFolder.PathOf("proc\\" + name);
            Directory.CreateDirectory(Path.GetDirectoryName(program));
            File.Copy("/bin/sleep", program, true);
            // Sleeping 60 seconds outlasts the test, and the process ends on its own if one is
            // left behind.
            return Process.Start(new ProcessStartInfo(program, "60") { UseShellExecute = false });
        }

        /// <summary>
        /// A process counts as running when a process of its name has the pid of its pid file;
        /// killed, it no longer does.
        /// </summary>
        [Fact]
        public void RunningCheckFollowsThePidFileUntilTheProcessIsKilled()
        {
            var nginx = StartNamed(Constants.PROC_NGINX);
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            try
            {
                // The pid file holds the id followed by a newline, which the reader is expected to
                // accept.
                StackFolder.Write(Constants.NginxProcessPidPath, nginx.Id + "\n");
                Assert.Equal(nginx.Id, ProccessHelper.GetLatestProcessID(Constants.PROC_NGINX));
                Assert.True(ProccessHelper.IsProcessActiveByName(Constants.PROC_NGINX));
                // True with a listener on the port, false once it stops, so this check needs both
                // the named process and the port in use.
                Assert.True(ProccessHelper.IsProcessActiveByNameAndPort(Constants.PROC_NGINX, ((IPEndPoint)listener.LocalEndpoint).Port, null));
                Assert.Contains(nginx.Id, ProccessHelper.GetProccessIDsByName(Constants.PROC_NGINX));
                Assert.True(ProccessHelper.IsProcessActive(nginx.Id));
                listener.Stop();
                Assert.False(ProccessHelper.IsProcessActiveByNameAndPort(Constants.PROC_NGINX, ((IPEndPoint)listener.LocalEndpoint).Port, null));

                // WaitForExit lets the killed process finish before the name checks expect it
                // gone.
                Assert.True(ProccessHelper.KillProcess(Constants.PROC_NGINX, nginx.Id));
                nginx.WaitForExit();
                Assert.False(ProccessHelper.IsProcessActiveByName(Constants.PROC_NGINX));
                Assert.False(ProccessHelper.IsProcessActive(nginx.Id));
            }
            finally
            {
                listener.Stop();
                // Ends the copy when an assertion failed before the kill.
                if (!nginx.HasExited)
                {
                    nginx.Kill();
                }
                StackFolder.Delete("proc");
                StackFolder.Delete("bin");
            }
        }

        [Fact]
        public void UnreadablePidFileMeansNotRunning()
        {
            try
            {
                // No pid file gives -1; an unparsable file with the second argument true also
                // gives -1, and the name then counts as not running.
                Assert.Equal(-1, ProccessHelper.GetLatestProcessID(Constants.PROC_APACHE));
                StackFolder.Write(Constants.apacheprocesspidpath, "not a pid\n");
                Assert.Equal(-1, ProccessHelper.GetLatestProcessID(Constants.PROC_APACHE, true));
                Assert.False(ProccessHelper.IsProcessActiveByName(Constants.PROC_APACHE));
            }
            finally
            {
                StackFolder.Delete("bin");
            }
        }

        /// <summary>
        /// MySQL's pid is the first *.pid file in its folder that parses; a given data folder
        /// replaces the default one.
        /// </summary>
        [Fact]
        public void MySQLPidComesFromThePidFolder()
        {
            try
            {
                // a.pid does not parse and is passed over for b.pid; the third argument points at
                // data/, whose other.pid then wins.
                StackFolder.Write(Constants.mysqlprocesspidpath + "a.pid", "x");
                StackFolder.Write(Constants.mysqlprocesspidpath + "b.pid", "4242\n");
                StackFolder.Write("data\\other.pid", "4343");
                Assert.Equal(4242, ProccessHelper.GetLatestProcessID(Constants.PROC_MYSQL));
                Assert.Equal(4343, ProccessHelper.GetLatestProcessID(Constants.PROC_MYSQL, false, Settings.GetBaseBridatiaPath() + "data/"));
            }
            finally
            {
                StackFolder.Delete("db");
                StackFolder.Delete("data");
            }
        }

        [Fact]
        public void PhpCgiPidIsThatOfARunningProcess()
        {
            // php-cgi has no pid file here, so its id comes from running processes, and is -1
            // while none runs.
            Assert.Equal(-1, ProccessHelper.GetLatestProcessID(Constants.PROC_PHP_CGI));
            var phpCgi = StartNamed(Constants.PROC_PHP_CGI);
            try
            {
                Assert.Equal(phpCgi.Id, ProccessHelper.GetLatestProcessID(Constants.PROC_PHP_CGI));
            }
            finally
            {
                phpCgi.Kill();
                phpCgi.WaitForExit();
                StackFolder.Delete("proc");
            }
        }
    }
}
