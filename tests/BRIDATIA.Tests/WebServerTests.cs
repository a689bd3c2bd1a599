/*
 * Starts and stops NginxWebServer on a stack laid out in the base folder and checks its answers
 * over HTTP. Each instance picks two free ports. MakeStack writes an nginx.conf that uses them,
 * and the server is built with the same ports and the php.ini path. WaitFor polls because the
 * processes start and stop on their own time. Dispose ends php-cgi and the nginx named in its pid
 * file, then deletes the folders. The space-in-path test reruns the main test in a second
 * application domain.
 */
using System;
using System.IO;
using System.Net;
using System.Threading;
using BRADEZO.Utility;
using Xunit;

namespace BRIDATIA.Tests
{
    /// <summary>
    /// NginxWebServer on a stack of Debian's nginx and php-cgi.
    /// </summary>
    public class WebServerTests : IDisposable
    {
        private const string PhpVersion = "php8.2.0";
        /// <summary>
        /// Picked per instance, so the instance built in the second domain gets its own pair.
        /// </summary>
        private int nginxPort = StackFolder.FreePort();
        private int phpPort = StackFolder.FreePort();

        /// <summary>
        /// Lays out the stack: nginx.exe and php-cgi.exe copies of Debian's programs, their
        /// configs with absolute paths, quoted, a page that adds two numbers and one that names the
        /// php.ini in use.
        /// </summary>
        private NginxWebServer MakeStack(bool withNginx)
        {
            var basePath = Settings.GetBaseBridatiaPath();
            Directory.CreateDirectory(StackFolder.PathOf("bin\\nginx\\logs"));
            Directory.CreateDirectory(StackFolder.PathOf("logs"));
            if (withNginx)
            {
                // Without this copy the start must fail; php-cgi is still copied, so nginx is the
                // only thing missing.
                File.Copy("/usr/sbin/nginx", StackFolder.PathOf("bin\\nginx\\nginx.exe"), true);
            }
            Directory.CreateDirectory(StackFolder.PathOf("bin\\php\\" + PhpVersion));
            File.Copy("/usr/bin/php-cgi", StackFolder.PathOf("bin\\php\\" + PhpVersion + "\\php-cgi.exe"), true);
            // cgi.force_redirect = 0 lets php-cgi serve requests that arrive straight from nginx.
            var phpIni = StackFolder.Write("conf\\" + PhpVersion + "\\php.ini", "cgi.force_redirect = 0\n");
            // The pid path is the one ProccessHelper reads, which is how IsRunning and Dispose
            // find nginx; paths are quoted so a base folder with a space still works.
            StackFolder.Write("conf\\nginx\\nginx.conf",
                "pid \"" + StackFolder.PathOf(Constants.NginxProcessPidPath) + "\";\n" +
                "error_log \"" + basePath + "logs/nginx_error.log\";\n" +
                "events { }\n" +
                "http {\n" +
                "    access_log off;\n" +
                "    server {\n" +
                "        listen 127.0.0.1:" + nginxPort + ";\n" +
                "        root \"" + basePath + "www\";\n" +
                "        location ~ \\.php$ {\n" +
                "            fastcgi_pass 127.0.0.1:" + phpPort + ";\n" +
                "            fastcgi_param SCRIPT_FILENAME $document_root$fastcgi_script_name;\n" +
                "            fastcgi_param QUERY_STRING $query_string;\n" +
                "            fastcgi_param REQUEST_METHOD $request_method;\n" +
                "        }\n" +
                "    }\n" +
                "}\n");
            StackFolder.Write("www\\sum.php", "<?php echo $_GET['a'] + $_GET['b'];");
            StackFolder.Write("www\\ini.php", "<?php echo php_ini_loaded_file();");
            return new NginxWebServer("127.0.0.1", nginxPort, phpPort, PhpVersion, phpIni);
        }

        /// <summary>
        /// Checks up to 100 times with 100 ms pauses, then once more, so it gives up after about
        /// ten seconds and returns the final result.
        /// </summary>
        private static bool WaitFor(Func<bool> condition)
        {
            for (int i = 0; i < 100 && !condition(); i++)
            {
                Thread.Sleep(100);
            }
            return condition();
        }

        /// <summary>
        /// Returns null on a failed request, so WaitFor keeps polling while nginx is still
        /// starting.
        /// </summary>
        private static string Get(string url)
        {
            try
            {
                return new WebClient().DownloadString(url);
            }
            catch (WebException)
            {
                return null;
            }
        }

        [Fact]
        public void StartedServerAnswersPhpPagesUntilStopped()
        {
            var server = MakeStack(true);
            var nextRan = false;
            server.SetNextProgramEntity(() => nextRan = true);
            server.StartProcesses();

            // The next-program callback is expected to run once the start succeeds.
            Assert.True(nextRan);
            Assert.True(WaitFor(server.IsRunning));
            var url = "http://127.0.0.1:" + nginxPort + "/sum.php?a=19&b=23";
            // 19 + 23 = 42 shows nginx passed the request to php-cgi and PHP ran it.
            Assert.True(WaitFor(() => Get(url) == "42"));
            // php-cgi must load the php.ini path given to the server.
            Assert.Equal(StackFolder.PathOf("conf\\" + PhpVersion + "\\php.ini"), Get("http://127.0.0.1:" + nginxPort + "/ini.php"));

            server.StopProcesses();
            KillPhpCgi();
            Assert.True(WaitFor(() => !server.IsRunning()));
            Assert.True(WaitFor(() => !ProccessHelper.IsProcessActiveByNameInMemory(Constants.PROC_NGINX)));
        }

        [Fact]
        public void MissingNginxIsReportedAndRunsNoNextOperation()
        {
            var server = MakeStack(false);
            var nextRan = false;
            server.SetNextProgramEntity(() => nextRan = true);
            server.StartProcesses();

            Assert.False(nextRan);
            // The failure goes to logs\debug.log instead of being thrown.
            Assert.Contains("----Exception------", StackFolder.Read("logs\\debug.log"));
            Assert.False(server.IsRunning());
        }

        /// <summary>
        /// The same start and stop with the program in a folder whose path holds a space: a copy of
        /// the test's folder, loaded as the base folder of a second application domain.
        /// </summary>
        [Fact]
        public void ServerStartsFromAFolderWithASpace()
        {
            var folder = Path.Combine(Path.GetTempPath(), "bridatia stack") + Path.DirectorySeparatorChar;
            Directory.CreateDirectory(folder);
            // Only top-level files are copied, which include the test assembly and its config.
            foreach (var file in Directory.GetFiles(Settings.GetBaseBridatiaPath()))
            {
                File.Copy(file, folder + Path.GetFileName(file), true);
            }
            // With this config file, Settings in the new domain read the same values as here.
            var domain = AppDomain.CreateDomain("bridatia stack", null, new AppDomainSetup
            {
                ApplicationBase = folder,
                ConfigurationFile = folder + "BRIDATIA.Tests.dll.config"
            });
            try
            {
                domain.DoCallBack(StartAndStopInThisDomain);
            }
            finally
            {
                AppDomain.Unload(domain);
                Directory.Delete(folder, true);
            }
        }

        private static void StartAndStopInThisDomain()
        {
            // Settings in this domain resolve to the copied folder, so the whole stack is laid out
            // under the path with a space; using runs Dispose there too.
            using (var test = new WebServerTests())
            {
                try
                {
                    test.StartedServerAnswersPhpPagesUntilStopped();
                }
                catch (Exception e)
                {
                    // Assertion exceptions don't cross domains; their text does.
                    throw new Exception(e.ToString());
                }
            }
        }

        /// <summary>
        /// StopProcesses ends php-cgi through WMI, which Mono lacks, so the test ends it itself.
        /// </summary>
        private static void KillPhpCgi()
        {
            // Kills every php-cgi found by name, not only ones this test started.
            foreach (var id in ProccessHelper.GetProccessIDsByName(Constants.PROC_PHP_CGI))
            {
                ProccessHelper.KillProcess(Constants.PROC_PHP_CGI, id);
            }
        }

        public void Dispose()
        {
            KillPhpCgi();
            // -1 when no pid file was written, as when nginx never started.
            var nginxPid = ProccessHelper.GetLatestProcessID(Constants.PROC_NGINX);
            if (nginxPid > 0)
            {
                ProccessHelper.KillProcess(Constants.PROC_NGINX, nginxPid);
            }
            StackFolder.Delete("bin");
            StackFolder.Delete("conf");
            StackFolder.Delete("www");
            StackFolder.Delete("logs");
        }
    }
}
