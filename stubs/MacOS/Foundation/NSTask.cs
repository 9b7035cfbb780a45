// Stands for Xamarin.Mac's Foundation.NSTask: starts a program as a real process.
using System;
using System.Diagnostics;
using System.Linq;

namespace Foundation
{
    public class NSTask : NSObject
    {
        public string LaunchPath { get; set; }

        public string[] Arguments { get; set; }

        // Starts the process and returns at once, without waiting for it.
        public void Launch()
        {
            string arguments = string.Join(" ", (Arguments ?? new string[0]).Select(a => "\"" + a.Replace("\"", "\\\"") + "\""));
            Process.Start(new ProcessStartInfo(LaunchPath, arguments) { UseShellExecute = false });
        }
    }
}
