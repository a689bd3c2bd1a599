using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace BRADEZO.Utility
{
    /// <summary>
    /// File and path helpers for the stack folder.
    /// </summary>
    public static class FileManager
    {
        /// <summary>
        /// The PRO edition counts as installed when its program, the one LaunchWindow opens, is in
        /// the stack folder.
        /// </summary>
        public static bool CheckIfProIsInstalled()
        {
            return FileExistsInBridatiaFolder("MAMPPRO.exe");
        }

        public static string ChangeBackSlashToSlash(string path)
        {
            return path.Replace('\\', '/');
        }

        public static string ChangeSlashToBackSlash(string path)
        {
            return path.Replace('/', '\\');
        }

        /// <summary>
        /// Turns every run of backslashes into one.
        /// </summary>
        public static string ClearExcessBackSlashes(string path)
        {
            return Regex.Replace(path, @"\\{2,}", "\\");
        }

        public static bool FileExists(string path)
        {
            return File.Exists(path);
        }

        public static bool FileExistsInBridatiaFolder(string name)
        {
            return FileExists(Settings.GetBaseBridatiaPath() + name);
        }

        /// <summary>
        /// Reads a number file such as a pid file; surrounding white space and newlines are ignored.
        /// </summary>
        public static bool ReadFileAndConvertToInt(string path, out int number)
        {
            return Conversions.IntgerFromString(File.ReadAllText(path).Trim(), out number);
        }

        /// <summary>
        /// The names, without folder, of the files that fit the mask; none when the folder is
        /// missing.
        /// </summary>
        public static List<string> GetAllFileNamesFromDirectoryWithFileMask(string directory, string mask)
        {
            if (!Directory.Exists(directory))
            {
                return new List<string>();
            }
            return Directory.GetFiles(directory, mask).Select(Path.GetFileName).ToList();
        }

        /// <summary>
        /// The messages of the exception and of its inner exceptions, outermost first.
        /// </summary>
        public static List<string> GetAllMessagesFromExceptionAndInnerException(Exception exception)
        {
            var messages = new List<string>();
            for (var current = exception; current != null; current = current.InnerException)
            {
                messages.Add(current.Message);
            }
            return messages;
        }

        /// <summary>
        /// Appends the text as it is, creating the file and its folder when missing.
        /// </summary>
        public static void AppendTextToFile(string path, string text)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.AppendAllText(path, text);
        }

        /// <summary>
        /// A relative name is placed under basePath, which ends with a separator; a rooted path is
        /// kept.
        /// </summary>
        public static string CheckAndCreateRootedPath(string path, string basePath)
        {
            return Path.IsPathRooted(path) ? path : basePath + path;
        }
    }
}
