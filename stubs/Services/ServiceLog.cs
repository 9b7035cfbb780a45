// Local recorder shared by the service stand-ins in stubs/Services; nothing goes on the network.
// What they would have sent is appended to <LocalApplicationData>/stand-ins/<service>.log (~/.local/share on Linux).
using System;
using System.IO;

namespace StandIns
{
    internal static class ServiceLog
    {
        static readonly object sync = new object();

        public static string PathOf(string service)
        {
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "stand-ins", service + ".log");
        }

        public static void Write(string service, string format, params object[] args)
        {
            lock (sync)
            {
                string path = PathOf(service);
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                File.AppendAllText(path, DateTime.Now.ToString("s") + " " + string.Format(format, args) + Environment.NewLine);
            }
        }
    }
}
