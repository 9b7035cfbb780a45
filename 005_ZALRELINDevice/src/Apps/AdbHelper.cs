using System.ComponentModel;
using System.Diagnostics;

namespace ZALRELIN.Device.Android
{
    /// <summary>Runs the Android debug bridge (adb) against one phone.</summary>
    public static class AdbHelper
    {
        /// <summary>Runs adb with the arguments for the phone of the serial; adbPath null means the adb found on the PATH.</summary>
        public static bool Execute(string arguments, string serial, string adbPath)
        {
            string error;
            return Execute(adbPath, arguments, serial, out error);
        }

        /// <summary>Runs adb and gives what it wrote to its error stream; false when it cannot run or exits with an error.</summary>
        public static bool Execute(string adbPath, string arguments, string serial, out string error)
        {
            ProcessStartInfo info = new ProcessStartInfo(string.IsNullOrEmpty(adbPath) ? "adb" : adbPath, "-s \"" + serial + "\" " + arguments);
            info.UseShellExecute = false;
            info.CreateNoWindow = true;
            info.RedirectStandardOutput = true;
            info.RedirectStandardError = true;
            try
            {
                using (Process process = Process.Start(info))
                {
                    process.OutputDataReceived += delegate { };
                    process.BeginOutputReadLine();
                    error = process.StandardError.ReadToEnd();
                    process.WaitForExit();
                    return process.ExitCode == 0;
                }
            }
            catch (Win32Exception e)
            {
                error = e.Message;
                return false;
            }
        }
    }
}
