using System.IO;
using System.Net;
using System.Net.Sockets;
using BRADEZO.Utility;
using Xunit;

// The tests share the program's base folder as their stack folder, so they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BRIDATIA.Tests
{
    /// <summary>
    /// Lays out files of a stack folder under the program's base folder, as the code expects them.
    /// </summary>
    internal static class StackFolder
    {
        public static string PathOf(string relativePath)
        {
            return Settings.GetBaseBridatiaPath() + relativePath.Replace('\\', Path.DirectorySeparatorChar);
        }

        public static string Write(string relativePath, string text)
        {
            var path = PathOf(relativePath);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, text);
            return path;
        }

        public static string Read(string relativePath)
        {
            return File.ReadAllText(PathOf(relativePath));
        }

        /// <summary>
        /// A loopback port that was free a moment ago.
        /// </summary>
        public static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        public static void Delete(string relativeFolder)
        {
            if (Directory.Exists(PathOf(relativeFolder)))
            {
                Directory.Delete(PathOf(relativeFolder), true);
            }
        }
    }
}
