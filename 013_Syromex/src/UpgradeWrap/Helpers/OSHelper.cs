using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Security.Principal;

namespace Syromex.UpgradeWrap.Helpers
{
    internal static class OSHelper
    {
        /// <summary>
        /// Free bytes on the drive of the path.
        /// </summary>
        public static long GetDiskFreeSpace(string path)
        {
            return new DriveInfo(Path.GetPathRoot(Path.GetFullPath(path))).AvailableFreeSpace;
        }

        public static bool IsAdministrator()
        {
            return new WindowsPrincipal(WindowsIdentity.GetCurrent()).IsInRole(WindowsBuiltInRole.Administrator);
        }

        [DllImport("user32.dll", EntryPoint = "SetForegroundWindow")]
        static extern bool NativeSetForegroundWindow(IntPtr hWnd);

        /// <summary>
        /// A process without a window (handle 0, always so on Unix) is left alone.
        /// </summary>
        public static bool SetForegroundWindow(IntPtr hWnd)
        {
            if (hWnd == IntPtr.Zero)
                return false;
            return NativeSetForegroundWindow(hWnd);
        }
    }
}
