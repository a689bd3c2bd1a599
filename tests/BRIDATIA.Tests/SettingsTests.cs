/*
 * Reads and writes app settings and checks the PRO program lookup. The settings test saves the
 * current start page and writes it back in finally; the added TestOnlySetting stays behind.
 */
using System.IO;
using BRADEZO.Utility;
using Xunit;

namespace BRIDATIA.Tests
{
    public class SettingsTests
    {
        [Fact]
        public void SavedSettingIsReadBackAndMissingOneIsNull()
        {
            var startPage = Settings.ReadAppSetting("StartPageForBRIDATIA");
            try
            {
                Assert.Equal("Nginx", Settings.ReadAppSetting("WebServer"));
                // A missing key reads as null rather than throwing.
                Assert.Null(Settings.ReadAppSetting("NoSuchSetting"));
                Settings.SaveAppSetting("StartPageForBRIDATIA", "http://localhost:8080/");
                Assert.Equal("http://localhost:8080/", Settings.ReadAppSetting("StartPageForBRIDATIA"));
                Settings.SaveAppSetting("TestOnlySetting", "added");
                Assert.Equal("added", Settings.ReadAppSetting("TestOnlySetting"));
            }
            finally
            {
                Settings.SaveAppSetting("StartPageForBRIDATIA", startPage);
            }
        }

        /// <summary>
        /// The start opens the launch dialog only when the PRO program is in the stack folder.
        /// </summary>
        [Fact]
        public void ProIsInstalledWhenItsProgramIsInTheStackFolder()
        {
            Assert.False(FileManager.CheckIfProIsInstalled());
            // An empty file of that name is enough, since only its presence is checked; finally
            // deletes it.
            var pro = StackFolder.Write("MAMPPRO.exe", "");
            try
            {
                Assert.True(FileManager.CheckIfProIsInstalled());
            }
            finally
            {
                File.Delete(pro);
            }
        }
    }
}
