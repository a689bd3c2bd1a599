using System.Collections.Generic;
using System.IO;
using System.Linq;
using BRADEZO.Model;

namespace BRADEZO.Utility
{
    /// <summary>
    /// The stack's PHP versions: the folders under bin\php\ whose names start with "php", in name
    /// order. A version ID indexes this list, a cache ID the caches present for that version.
    /// </summary>
    public class PHPEngine
    {
        private List<PHPVersion> versions = new List<PHPVersion>();
        private PHPHelper phpHelper = new PHPHelper();

        public PHPEngine()
        {
            var phpFolder = Settings.GetBaseBridatiaPath() + "bin\\php\\";
            if (Directory.Exists(phpFolder))
            {
                versions = Directory.GetDirectories(phpFolder)
                    .Select(Path.GetFileName)
                    .Where(name => name.StartsWith("php"))
                    .OrderBy(name => name, System.StringComparer.Ordinal)
                    .Select(name => new PHPVersion { name = name })
                    .ToList();
            }
        }

        /// <summary>
        /// The version's folder name; the cache does not change it.
        /// </summary>
        public string GetVersionName(int versionID, int cacheID)
        {
            return versions[versionID].name;
        }

        /// <summary>
        /// The cacheID-th cache present for the version, or "" when there is none.
        /// </summary>
        public string GetCacheName(int versionID, int cacheID)
        {
            var caches = phpHelper.GetCacheNamesForPHPVersion(GetVersionName(versionID, cacheID));
            return cacheID >= 0 && cacheID < caches.Count ? caches[cacheID] : "";
        }
    }
}
