/*
 * Tests for the settings models' change tracking: which property sets raise ModelChanged,
 * BasicSettingsChanged or DataContextChangedState, which fields Equals compares, and the display
 * names of app types.
 */
using BRADEZO.Model;
using Xunit;

namespace BRIDATIA.Tests
{
    public class ModelTests
    {
        [Fact]
        public void SettingsChangesSetTheirOwnFlag()
        {
            var settings = new BRIDATIASettings();
            // IsRunning counts as a change to neither flag.
            settings.IsRunning = true;
            Assert.False(settings.ModelChanged);
            Assert.False(settings.BasicSettingsChanged);

            // The Pro check is a basic setting, so it leaves ModelChanged false, while a port
            // change sets ModelChanged.
            settings.CheckForBRIDATIAPro = true;
            Assert.True(settings.BasicSettingsChanged);
            Assert.False(settings.ModelChanged);

            settings.nginxport = 8081;
            Assert.True(settings.ModelChanged);
        }

        [Fact]
        public void SettingsEqualsComparesTheSavedFields()
        {
            var settings = new BRIDATIASettings { nginxport = 80, mysqlport = 3306, WebServer = "Nginx", DocumentRoot = "htdocs" };
            // servername differs but Equals still holds, so it is not compared; PHPCacheID is.
            var same = new BRIDATIASettings { nginxport = 80, mysqlport = 3306, WebServer = "Nginx", DocumentRoot = "htdocs", servername = "other" };
            Assert.True(settings.Equals(same));
            same.PHPCacheID = 1;
            Assert.False(settings.Equals(same));
        }

        [Fact]
        public void FCGIModeIsCopiedOneWayOnly()
        {
            var model = new BRIDATIA.Model.Model();
            // Setting IsFCGIModeEnabled copies into EnableFCGIMode and marks the data context as
            // changed, but setting EnableFCGIMode back does not reach IsFCGIModeEnabled.
            model.IsFCGIModeEnabled = true;
            Assert.True(model.EnableFCGIMode);
            Assert.True(model.DataContextChangedState);

            model.EnableFCGIMode = false;
            Assert.True(model.IsFCGIModeEnabled);
        }

        [Fact]
        public void AppSettingsChangeOnlyThroughNotifyingProperties()
        {
            var settings = new AppSettings();
            // smtpport leaves ModelChanged false, while mysqlport sets it.
            settings.smtpport = "25";
            Assert.False(settings.ModelChanged);
            settings.mysqlport = 3307;
            Assert.True(settings.ModelChanged);
        }

        [Fact]
        public void AppTypesHaveDisplayNames()
        {
            Assert.Equal("Apache SSL", GetNameBasedOnAppType.GetName(AppType.ApacheSSL));
            Assert.Equal("MySQL", GetNameBasedOnAppType.GetName(AppType.MySQL));
            // An AppType with no defined name gives null.
            Assert.Null(GetNameBasedOnAppType.GetName((AppType)99));
        }
    }
}
