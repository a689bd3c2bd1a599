using System;
using System.Configuration;
using System.IO;
using System.Linq;

namespace BRADEZO.Utility
{
    /// <summary>
    /// The stack folder and the app settings of the program's config file.
    /// </summary>
    public static class Settings
    {
        /// <summary>
        /// The program's own folder, which is the stack folder, ending with a separator.
        /// </summary>
        public static string GetBaseBridatiaPath()
        {
            var basePath = AppDomain.CurrentDomain.BaseDirectory;
            if (!basePath.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                basePath += Path.DirectorySeparatorChar;
            }
            return basePath;
        }

        public static string GetGeneralBRIDATIALogsFolder()
        {
            return GetBaseBridatiaPath() + Constants.mainlogsPath;
        }

        /// <summary>
        /// Returns null when the key is missing. The config file is opened on each read, so a value
        /// saved by SaveAppSetting is seen at once.
        /// </summary>
        public static string ReadAppSetting(string key)
        {
            var setting = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None).AppSettings.Settings[key];
            return setting == null ? null : setting.Value;
        }

        /// <summary>
        /// Sets the key, or adds it when missing, and writes the config file.
        /// </summary>
        public static void SaveAppSetting(string key, string value)
        {
            var config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
            var settings = config.AppSettings.Settings;
            if (settings[key] == null)
            {
                settings.Add(key, value);
            }
            else
            {
                settings[key].Value = value;
            }
            config.Save(ConfigurationSaveMode.Modified);
            ConfigurationManager.RefreshSection(config.AppSettings.SectionInformation.Name);
        }

        public static bool DoesCommandLineContains(string argument)
        {
            return Environment.GetCommandLineArgs().Contains(argument);
        }
    }
}
