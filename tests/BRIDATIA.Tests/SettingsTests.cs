using BRADEZO.Utility;
using Xunit;

namespace BRIDATIA.Tests
{
    public class SettingsTests
    {
        [Fact]
        public void SavedSettingIsReadBackAndMissingOneIsNull()
        {
            Assert.Equal("Nginx", Settings.ReadAppSetting("WebServer"));
            Assert.Null(Settings.ReadAppSetting("NoSuchSetting"));
            Settings.SaveAppSetting("StartPageForBRIDATIA", "http://localhost:8080/");
            Assert.Equal("http://localhost:8080/", Settings.ReadAppSetting("StartPageForBRIDATIA"));
            Settings.SaveAppSetting("TestOnlySetting", "added");
            Assert.Equal("added", Settings.ReadAppSetting("TestOnlySetting"));
            Assert.EndsWith(System.IO.Path.DirectorySeparatorChar.ToString(), Settings.GetBaseBridatiaPath());
        }
    }
}
