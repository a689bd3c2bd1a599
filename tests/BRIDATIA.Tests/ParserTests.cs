/*
 * Drives Parser over small config files in the stack folder and compares each file's text
 * afterwards. The write calls only stage changes: httpd.conf is unchanged after all of them and is
 * written only by SaveChanges, so any write must come before it. Saved files are compared after
 * turning \r\n into \n.
 */
using System.IO;
using BRADEZO.Utility;
using Xunit;

namespace BRIDATIA.Tests
{
    public class ParserTests
    {
        /// <summary>
        /// Holds one line for each directive the parser rewrites, plus a second Directory line and
        /// a commented Listen, which must stay untouched.
        /// </summary>
        private const string HttpdConf =
            "Listen 80\n" +
            "ServerName localhost:80\n" +
            "LoadModule php7_module \"C:/stack/bin/php/php7.4.1/php7apache2_4.dll\"\n" +
            "LoadFile \"C:/stack/bin/php/php7.4.1/libpq.dll\"\n" +
            "PHPIniDir \"C:/stack/conf/php7.4.1\"\n" +
            "DocumentRoot \"C:/stack/htdocs\"\n" +
            "<Directory \"C:/stack/htdocs\">\n" +
            "<Directory \"C:/stack/other\">\n" +
            "WSGIPythonHome \"C:/old/python\"\n" +
            "WSGIPythonPath \"C:/old/python/Lib\"\n" +
            "# Listen 81 stays a comment\n";

        /// <summary>
        /// apcu is on and opcache is off, so choosing OPcache must flip both comment marks;
        /// mbstring is not a cache and stays as it is.
        /// </summary>
        private const string PhpIni =
            "extension=php_apcu.dll\n" +
            ";zend_extension=php_opcache.dll\n" +
            "extension=php_mbstring.dll\n" +
            "error_log = \"C:\\old\\php.log\"\n" +
            "extension_dir = \"C:\\old\\ext\"\n" +
            "session.save_path = \"C:\\old\\tmp\"\n";

        /// <summary>
        /// Runs the writes in FindFreePorts' order over a small stack, then checks every file.
        /// </summary>
        [Fact]
        public void WritesNewPortsAndPathsIntoEveryConfigFile()
        {
            StackFolder.Write("conf\\apache\\httpd.conf", HttpdConf);
            StackFolder.Write("conf\\mysql\\my.ini", "[client]\nport=3306\n[mysqld]\nport = 3306\nbind-address=127.0.0.1\n");
            StackFolder.Write("conf\\php8.2.0\\php.ini", PhpIni);
            StackFolder.Write("conf\\nginx\\nginx.conf", "server {\n    listen 80;\n    server_name localhost;\n}\n");
            StackFolder.Write("bin\\phpMyAdmin\\config.inc.php", "<?php\n$cfg['Servers'][$i]['port'] = '3306';\n$cfg['Servers'][$i]['host'] = '127.0.0.1';\n");
            try
            {
                var basePath = Settings.GetBaseBridatiaPath();
                // Only the httpd.conf, my.ini and php.ini paths are given; nginx.conf and
                // phpMyAdmin's config.inc.php are expected under the base path.
                var parser = new Parser(basePath + "conf\\apache\\httpd.conf", basePath + "conf\\mysql\\my.ini", basePath + "conf\\php8.2.0\\php.ini");
                parser.writeDocumentRootToConf("D:\\sites\\www");
                parser.writeApachePortToConf(8080);
                parser.writeMySQLPortToConf(3310);
                // writePHPVersion swaps only the version folder in the LoadModule and LoadFile
                // paths, keeping their C:/stack prefix. writePHPIniDir writes a full path from the
                // base folder.
                parser.writePHPVersion("php8.2.0");
                parser.writePHPIniDir("php8.2.0");
                parser.writeAdditionalLibrariesToPHP("php8.2.0");
                parser.writeNginxPortToConf(8081);
                parser.writeCacheToPHPIni("OPcache");
                parser.WritePHPErrorLogToConf("D:\\stack\\logs\\phperror.log");
                parser.WritePHPExtensionDirToConf("D:\\stack\\bin\\php\\php8.2.0\\ext\\");
                parser.WritePHPSessionSavePathToConf("D:\\stack\\bin\\php\\sessions\\");
                parser.WritemySQLPortToPhpMyAdminConf("3310");
                parser.writePythonHomePath();
                parser.writePythonLibPath();
                Assert.Equal(HttpdConf, StackFolder.Read("conf\\apache\\httpd.conf"));
                parser.SaveChanges();

                // httpd.conf paths use forward slashes, so the expected text uses the base path
                // with backslashes turned to slashes.
                var slashedBase = FileManager.ChangeBackSlashToSlash(basePath);
                var httpd = StackFolder.Read("conf\\apache\\httpd.conf");
                // DocumentRoot and the Directory line matching the old root both move to
                // D:/sites/www; the other Directory line keeps its path.
                Assert.Equal(
                    "Listen 8080\n" +
                    "ServerName localhost:8080\n" +
                    "LoadModule php7_module \"C:/stack/bin/php/php8.2.0/php7apache2_4.dll\"\n" +
                    "LoadFile \"C:/stack/bin/php/php8.2.0/libpq.dll\"\n" +
                    "PHPIniDir \"" + slashedBase + "conf/php8.2.0\"\n" +
                    "DocumentRoot \"D:/sites/www\"\n" +
                    "<Directory \"D:/sites/www\">\n" +
                    "<Directory \"C:/stack/other\">\n" +
                    "WSGIPythonHome \"" + slashedBase + "bin/python\"\n" +
                    "WSGIPythonPath \"" + slashedBase + "bin/python/Lib\"\n" +
                    "# Listen 81 stays a comment\n", httpd.Replace("\r\n", "\n"));
                // Both port lines change, with or without spaces around the equals sign.
                Assert.Equal("[client]\nport=3310\n[mysqld]\nport = 3310\nbind-address=127.0.0.1\n",
                    StackFolder.Read("conf\\mysql\\my.ini").Replace("\r\n", "\n"));
                // php.ini paths keep their backslashes, and each folder's trailing backslash stays
                // inside the quotes.
                Assert.Equal(
                    ";extension=php_apcu.dll\n" +
                    "zend_extension=php_opcache.dll\n" +
                    "extension=php_mbstring.dll\n" +
                    "error_log = \"D:\\stack\\logs\\phperror.log\"\n" +
                    "extension_dir = \"D:\\stack\\bin\\php\\php8.2.0\\ext\\\"\n" +
                    "session.save_path = \"D:\\stack\\bin\\php\\sessions\\\"\n", StackFolder.Read("conf\\php8.2.0\\php.ini").Replace("\r\n", "\n"));
                Assert.Contains("    listen 8081;", StackFolder.Read("conf\\nginx\\nginx.conf"));
                Assert.Contains("$cfg['Servers'][$i]['port'] = '3310';", StackFolder.Read("bin\\phpMyAdmin\\config.inc.php"));
            }
            finally
            {
                StackFolder.Delete("conf");
                StackFolder.Delete("bin");
            }
        }

        /// <summary>
        /// An empty cache name switches every cache off; files the stack lacks are skipped.
        /// </summary>
        [Fact]
        public void EmptyCacheSwitchesAllOffAndMissingFilesAreSkipped()
        {
            StackFolder.Write("conf\\php7\\php.ini", "extension=php_apcu.dll\nzend_extension=php_opcache.dll\nextension=php_apc.dll\n");
            try
            {
                var basePath = Settings.GetBaseBridatiaPath();
                var parser = new Parser(basePath + "conf\\apache\\httpd.conf", basePath + "conf\\mysql\\my.ini", basePath + "conf\\php7\\php.ini");
                parser.writeApachePortToConf(8080);
                parser.writeNginxPortToConf(8081);
                // An empty name comments out every cache line, including apc, which was never
                // selected.
                parser.writeCacheToPHPIni("");
                parser.SaveChanges();

                Assert.Equal(";extension=php_apcu.dll\n;zend_extension=php_opcache.dll\n;extension=php_apc.dll\n",
                    StackFolder.Read("conf\\php7\\php.ini").Replace("\r\n", "\n"));
                // Writes aimed at missing files are dropped: SaveChanges neither creates them nor
                // throws.
                Assert.False(File.Exists(StackFolder.PathOf("conf\\apache\\httpd.conf")));
                Assert.False(File.Exists(StackFolder.PathOf("conf\\nginx\\nginx.conf")));
            }
            finally
            {
                StackFolder.Delete("conf");
            }
        }
    }
}
