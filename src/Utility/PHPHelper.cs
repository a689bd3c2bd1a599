/*
 * Detects which PHP cache extensions are installed for a given PHP version by checking for their
 * DLL files in that version's ext folder. GetCachesAvailableForPHPVersion does the file checks and
 * logs each hit. The other two methods reshape its flags, either into the names found or into a
 * fixed list with a flag for each cache.
 */
using BRADEZO.Model;
using System.Collections.Generic;

namespace BRADEZO.Utility
{
    public class PHPHelper
    {
        public PHPHelper()
        {

        }

        /// <summary>
        /// Lists only the caches whose DLL exists, in the fixed order apc, apcu, eAccelerator,
        /// xCache, OPcache; an empty list means none were found.
        /// </summary>
        public List<string> GetCacheNamesForPHPVersion(string phpver)
        {
            List<string> result = new List<string>();
            AvailableCacheTypes types = this.GetCachesAvailableForPHPVersion(phpver);
            if(types.apc == true)
            {
                result.Add("apc");
            }
            if (types.apcu == true)
            {
                result.Add("apcu");
            }
            if (types.eAccelerator == true)
            {
                result.Add("eAccelerator");
            }
            if (types.xCache == true)
            {
                result.Add("xCache");
            }
            if (types.OPcache == true)
            {
                result.Add("OPcache");
            }
            return result;
        }

        /// <summary>
        /// Always returns five entries in that same order; IsEnabled reflects only whether the DLL
        /// file exists.
        /// </summary>
        public List<PHPCaches> GetCacheNamesForPHPVersionEx(string phpver)
        {
            List<PHPCaches> result = new List<PHPCaches>();
            AvailableCacheTypes types = this.GetCachesAvailableForPHPVersion(phpver);
            if (types.apc == true)
            {
                result.Add(new PHPCaches { name = "apc", IsEnabled = true });
            }else
            {
                result.Add(new PHPCaches { name = "apc", IsEnabled = false });
            }
            if (types.apcu == true)
            {
                result.Add(new PHPCaches { name = "apcu", IsEnabled = true });
            }
            else
            {
                result.Add(new PHPCaches { name = "apcu", IsEnabled = false });
            }
            if (types.eAccelerator == true)
            {
                result.Add(new PHPCaches { name = "eAccelerator", IsEnabled = true });
            }
            else
            {
                result.Add(new PHPCaches { name = "eAccelerator", IsEnabled = false });
            }
            if (types.xCache == true)
            {
                result.Add(new PHPCaches { name = "xCache", IsEnabled = true });
            }
            else
            {
                result.Add(new PHPCaches { name = "xCache", IsEnabled = false });
            }
            if (types.OPcache == true)
            {
                result.Add(new PHPCaches { name = "OPcache", IsEnabled = true });
            }
            else
            {
                result.Add(new PHPCaches { name = "OPcache", IsEnabled = false });
            }

            return result;
        }

        public AvailableCacheTypes GetCachesAvailableForPHPVersion(string phpver)
        {
            AvailableCacheTypes result = new AvailableCacheTypes();
            // phpver is inserted as a folder name between bin\php\ and \ext\, and each DLL file
            // name is appended directly to the result.
            string phpextdir = FileManager.ClearExcessBackSlashes(Settings.GetBaseBridatiaPath() + "bin\\php\\" + phpver + "\\ext\\");
            // Every flag starts false, so a missing file leaves its flag false.
            result.apc = false;
            result.apcu = false;
            result.eAccelerator = false;
            result.xCache = false;
            result.OPcache = false;

            SimpleLogger.Add2LogDirectly("Checking available caches for phpversion: " + phpver);
            // Each file is checked on its own, so several flags can be true at once.
            if(FileManager.FileExists(phpextdir+"php_apc.dll"))
            {
                SimpleLogger.Add2LogDirectly("php_apc.dll is present.");
                result.apc = true;
            }
            if (FileManager.FileExists(phpextdir + "php_apcu.dll"))
            {
                SimpleLogger.Add2LogDirectly("php_apcu.dll is present.");
                result.apcu = true;
            }
            if (FileManager.FileExists(phpextdir + "php_eaccelerator.dll"))
            {
                SimpleLogger.Add2LogDirectly("php_eaccelerator.dll is present.");
                result.eAccelerator = true;
            }
            if (FileManager.FileExists(phpextdir + "php_xcache.dll"))
            {
                SimpleLogger.Add2LogDirectly("php_xcache.dll is present.");
                result.xCache = true;
            }
            if (FileManager.FileExists(phpextdir + "php_opcache.dll"))
            {
                SimpleLogger.Add2LogDirectly("php_opcache.dll is present.");
                result.OPcache = true;
            }
            // Start and finish lines bracket the per-file log entries for one version.
            SimpleLogger.Add2LogDirectly("Finished Checking available caches.");

            return result;
        }
    }
}
