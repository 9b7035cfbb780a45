using System.IO;
using System.Net.Sockets;
using Newtonsoft.Json;

namespace Syromex.UpgradeWrap.Helpers
{
    /// <summary>
    /// Client of the local install service, whose port number is written in the file portPath.
    /// </summary>
    internal static class ClientSocket
    {
        /// <summary>
        /// Asks the service to run the package with the arguments; returns the id of the process
        /// it started. Throws when there is no service.
        /// </summary>
        public static int RequestService(string packagePath, string arguments, string portPath)
        {
            int port = int.Parse(File.ReadAllText(portPath).Trim());
            using (var client = new TcpClient("127.0.0.1", port))
            using (var stream = client.GetStream())
            {
                var writer = new StreamWriter(stream);
                writer.WriteLine(JsonConvert.SerializeObject(new { path = packagePath, args = arguments }));
                writer.Flush();
                return int.Parse(new StreamReader(stream).ReadLine());
            }
        }
    }
}
