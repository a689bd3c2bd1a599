/*
 * Lays out a bin\php tree with two version folders, a sessions folder and empty extension files,
 * reads it back through PHPEngine and PHPHelper, then deletes bin.
 */
using System.Linq;
using BRADEZO.Utility;
using Xunit;

namespace BRIDATIA.Tests
{
    public class PHPEngineTests
    {
        /// <summary>
        /// Versions are the php* folders under bin\php\ in name order; caches are the ones whose
        /// extension file is present, and a cache ID past them gives "".
        /// </summary>
        [Fact]
        public void VersionsAndCachesComeFromTheBinPhpTree()
        {
            StackFolder.Write("bin\\php\\php8.1.0\\ext\\php_apcu.dll", "");
            StackFolder.Write("bin\\php\\php8.1.0\\ext\\php_opcache.dll", "");
            StackFolder.Write("bin\\php\\php7.4.1\\ext\\php_mbstring.dll", "");
            // Not a php* folder, so it is expected to be left out of the versions.
            StackFolder.Write("bin\\php\\sessions\\sess_1", "");
            try
            {
                var engine = new PHPEngine();
                Assert.Equal("php7.4.1", engine.GetVersionName(0, 0));
                Assert.Equal("php8.1.0", engine.GetVersionName(1, 0));
                // Cache indexes count only caches whose file is present, in the helper's order:
                // for php8.1.0, 0 is apcu and 1 is OPcache; php7.4.1 has none.
                Assert.Equal("apcu", engine.GetCacheName(1, 0));
                Assert.Equal("OPcache", engine.GetCacheName(1, 1));
                Assert.Equal("", engine.GetCacheName(1, 2));
                Assert.Equal("", engine.GetCacheName(0, 0));

                // All five known caches are listed whether present or not, with IsEnabled set only
                // where the extension file exists.
                var caches = new PHPHelper().GetCacheNamesForPHPVersionEx("php8.1.0");
                Assert.Equal(new[] { "apc", "apcu", "eAccelerator", "xCache", "OPcache" }, caches.Select(c => c.name));
                Assert.Equal(new[] { false, true, false, false, true }, caches.Select(c => c.IsEnabled));
            }
            finally
            {
                StackFolder.Delete("bin");
            }
        }
    }
}
