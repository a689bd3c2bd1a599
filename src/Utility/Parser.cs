using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;

namespace BRADEZO.Utility
{
    /// <summary>
    /// Edits the stack's config files: httpd.conf, my.ini and php.ini as given, and the stack's
    /// conf\nginx\nginx.conf and bin\phpMyAdmin\config.inc.php. Each write replaces the value of
    /// the directive lines already in a file and leaves every other line as it is. Nothing touches
    /// disk until SaveChanges; a file the stack lacks is skipped. Apache and nginx get paths with
    /// forward slashes.
    /// </summary>
    public class Parser
    {
        /// <summary>
        /// PHPHelper's cache names; the extension file of each is php_&lt;lower-case name&gt;.dll.
        /// </summary>
        private static readonly string[] cacheNames = { "apc", "apcu", "eAccelerator", "xCache", "OPcache" };

        private string basePath;
        private Dictionary<string, List<string>> files = new Dictionary<string, List<string>>();
        private List<string> httpdConf;
        private List<string> myIni;
        private List<string> phpIni;
        private List<string> nginxConf;
        private List<string> phpMyAdminConf;

        public Parser(string httpdConfPath, string myIniPath, string phpIniPath)
        {
            basePath = Settings.GetBaseBridatiaPath();
            httpdConf = Load(httpdConfPath);
            myIni = Load(myIniPath);
            phpIni = Load(phpIniPath);
            nginxConf = Load(basePath + Constants.mainconfPath + "nginx\\nginx.conf");
            phpMyAdminConf = Load(basePath + "bin\\phpMyAdmin\\config.inc.php");
        }

        public void writeDocumentRootToConf(string documentRoot)
        {
            if (httpdConf == null)
            {
                return;
            }
            var newRoot = FileManager.ChangeBackSlashToSlash(documentRoot);
            var documentRootLine = new Regex(Directive("DocumentRoot", @"\s+"), RegexOptions.IgnoreCase);
            foreach (var line in httpdConf)
            {
                var match = documentRootLine.Match(line);
                if (match.Success)
                {
                    var oldRoot = match.Groups["value"].Value.Trim('"');
                    SetValue(httpdConf, "^\\s*<Directory\\s+(?<value>\"?" + Regex.Escape(oldRoot) + "\"?)\\s*>", Quote(newRoot));
                    break;
                }
            }
            SetValue(httpdConf, Directive("DocumentRoot", @"\s+"), Quote(newRoot));
        }

        public void writeApachePortToConf(int port)
        {
            SetValue(httpdConf, @"^\s*Listen\s+(?:\S+:)?(?<value>\d+)", port.ToString());
            SetValue(httpdConf, @"^\s*ServerName\s+[^\s:]+:(?<value>\d+)", port.ToString());
        }

        public void writeMySQLPortToConf(int port)
        {
            SetValue(myIni, @"^\s*port\s*=\s*(?<value>\d+)", port.ToString());
        }

        public void writeNginxPortToConf(int port)
        {
            SetValue(nginxConf, @"^\s*listen\s+(?:\S+:)?(?<value>\d+)", port.ToString());
        }

        /// <summary>
        /// Points PHP's LoadModule line at the version's folder under bin\php\.
        /// </summary>
        public void writePHPVersion(string version)
        {
            SetValue(httpdConf, @"^\s*LoadModule\s+php\w*_module\s+.*?[/\\]php[/\\](?<value>[^/\\""]+)[/\\]", version);
        }

        public void writePHPIniDir(string version)
        {
            SetValue(httpdConf, Directive("PHPIniDir", @"\s+"), Quote(FileManager.ChangeBackSlashToSlash(basePath) + "conf/" + version));
        }

        /// <summary>
        /// Points the LoadFile lines of PHP's libraries at the version's folder under bin\php\.
        /// </summary>
        public void writeAdditionalLibrariesToPHP(string version)
        {
            SetValue(httpdConf, @"^\s*LoadFile\s+.*?[/\\]php[/\\](?<value>[^/\\""]+)[/\\]", version);
        }

        /// <summary>
        /// Switches the named cache's extension line on and the other caches' lines off; "" switches
        /// all off.
        /// </summary>
        public void writeCacheToPHPIni(string name)
        {
            foreach (var cacheName in cacheNames)
            {
                var dll = Regex.Escape("php_" + cacheName.ToLowerInvariant() + ".dll");
                SetValue(phpIni, @"^\s*(?<value>;*)\s*(?:zend_)?extension\s*=.*" + dll, cacheName == name ? "" : ";");
            }
        }

        public void WritePHPErrorLogToConf(string path)
        {
            SetValue(phpIni, Directive("error_log", @"\s*=\s*"), Quote(path));
        }

        public void WritePHPExtensionDirToConf(string path)
        {
            SetValue(phpIni, Directive("extension_dir", @"\s*=\s*"), Quote(path));
        }

        public void WritePHPSessionSavePathToConf(string path)
        {
            SetValue(phpIni, Directive(@"session\.save_path", @"\s*=\s*"), Quote(path));
        }

        public void WritemySQLPortToPhpMyAdminConf(string port)
        {
            SetValue(phpMyAdminConf, @"^\s*\$cfg\['Servers'\]\[\$i\]\['port'\]\s*=\s*(?<value>[^;]*?)\s*;", "'" + port + "'");
        }

        public void writePythonHomePath()
        {
            SetValue(httpdConf, Directive("WSGIPythonHome", @"\s+"), Quote(FileManager.ChangeBackSlashToSlash(basePath) + "bin/python"));
        }

        public void writePythonLibPath()
        {
            SetValue(httpdConf, Directive("WSGIPythonPath", @"\s+"), Quote(FileManager.ChangeBackSlashToSlash(basePath) + "bin/python/Lib"));
        }

        /// <summary>
        /// Writes every file that was read back to disk.
        /// </summary>
        public void SaveChanges()
        {
            foreach (var file in files)
            {
                File.WriteAllLines(file.Key, file.Value);
            }
        }

        private List<string> Load(string path)
        {
            if (!File.Exists(path))
            {
                return null;
            }
            files[path] = new List<string>(File.ReadAllLines(path));
            return files[path];
        }

        /// <summary>
        /// A pattern whose value group is the whole value of the directive's line.
        /// </summary>
        private static string Directive(string name, string separator)
        {
            return @"^\s*" + name + separator + @"(?<value>.*?)\s*$";
        }

        private static string Quote(string value)
        {
            return "\"" + value + "\"";
        }

        /// <summary>
        /// In every line the pattern matches, the text of its value group becomes value.
        /// </summary>
        private static void SetValue(List<string> lines, string pattern, string value)
        {
            if (lines == null)
            {
                return;
            }
            var regex = new Regex(pattern, RegexOptions.IgnoreCase);
            for (int i = 0; i < lines.Count; i++)
            {
                var match = regex.Match(lines[i]);
                if (match.Success)
                {
                    var group = match.Groups["value"];
                    lines[i] = lines[i].Substring(0, group.Index) + value + lines[i].Substring(group.Index + group.Length);
                }
            }
        }
    }
}
