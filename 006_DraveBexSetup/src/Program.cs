/*
 * Depending on its first argument, the program either tells the Windows shell that file
 * associations changed, or stops a fixed local service and kills running processes whose names are
 * in a fixed list. Every failure is swallowed, so the program always exits quietly.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.ServiceProcess;
using System.Threading;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace DraveBex.Setup
{
    static class Program
    {
           /// <summary>
           /// With SHCNE_ASSOCCHANGED, zero flags and null items, this asks the shell to refresh
           /// views that depend on file associations.
           /// </summary>
           [DllImport("shell32.dll", CharSet = CharSet.Auto, SetLastError = false)]
        public static extern void SHChangeNotify(uint wEventId, uint uFlags, IntPtr dwItem1, IntPtr dwItem2);

        private const uint SHCNE_ASSOCCHANGED = 0x8000000;


        [STAThread]
        static void Main(string[] args)
        {
            // This is a case-sensitive substring test, so "--link" also selects this branch. Null
            // or empty args fall through to the other branch.
            if (args != null && args.Length > 0 && args[0].Contains("link"))
            {
                Trace.WriteLine("Plan A, 2s");
                Thread.Sleep(2000);
                Trace.WriteLine("Plan A, start...");
                SHChangeNotify(SHCNE_ASSOCCHANGED, 0, IntPtr.Zero, IntPtr.Zero);
            }
            else
            {
                Trace.WriteLine("Plan B");
                try
                {
                    // Reading Status throws if the service is absent. The empty catch lets process
                    // killing still run.
                    ServiceController serviceController = new ServiceController();
                    serviceController.ServiceName = "WsDrvInst";
                    serviceController.MachineName = ".";
                    if (serviceController.Status == ServiceControllerStatus.Running)
                    {
                        // Stop only requests a stop and does not wait, so the service may still be
                        // shutting down while processes are killed.
                        serviceController.Stop();
                    }
                }
                catch
                {
                }
                // Entries are lowercase and have no ".exe", to match a lowered ProcessName. For
                // example, "ADB.exe" gives ProcessName "ADB", which becomes "adb" and matches.
                List<string> processList = new List<string>
                {
                    "drfoneclone",
                    "adb",
                    "applemobileservice",
                    "test_whatsappand2ios",
                    "drfonebackup",
                    "drfoneeraser",
                    "drfonerecovery",
                    "drfonerepair",
                    "drfonesocialapp",
                    "drfonetransfer",
                    "drfoneunlock",
                    "drfonevirtuallocation",
                    "drfonetoolkit",
                    "wsconverter",
                    "wsmediainfo",
                    "driverinstall",
                    "drfonepasswordmanager"
                };
                try
                {
                    Process[] processes = Process.GetProcesses();
                    foreach (Process process in processes)
                    {
                        string processName = process.ProcessName;
                        if (!string.IsNullOrEmpty(processName) && processList.Contains(processName.ToLower()))
                        {
                            // The catch is per process, so one exited or access-denied process
                            // does not end the loop.
                            try
                            {
                                process.Kill();
                            }
                            catch
                            {
                            }
                        }
                    }
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Kills the first process whose main module path contains path, ignoring case, and skips
        /// names containing "elevationservice". A MainModule exception ends the whole search,
        /// because the try wraps the loop.
        /// </summary>
        private static void KillProcessByPath(string path)
        {
            try
            {
                Process[] processes = Process.GetProcesses();
                foreach (Process process in processes)
                {
                    string processName = process.ProcessName;
                    if (!string.IsNullOrEmpty(processName) && (!processName.ToLower().Contains("elevationservice") && process.MainModule.FileName.ToLower().Contains(path.ToLower())))
                    {
                        process.Kill();
                        break;
                    }
                }
            }
            catch
            {
            }
        }
    }
}
