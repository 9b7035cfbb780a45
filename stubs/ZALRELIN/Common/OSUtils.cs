// Stand-in for the maker's ZALRELIN.Common library (not in the repo): which OS the program runs on.
using System;
using System.IO;

namespace ZALRELIN.Common
{
    public static class OSUtils
    {
        public static bool IsWindows => Environment.OSVersion.Platform == PlatformID.Win32NT;

        public static bool IsMacOSX => Environment.OSVersion.Platform == PlatformID.MacOSX
            || (Environment.OSVersion.Platform == PlatformID.Unix && Directory.Exists("/System/Library/CoreServices"));

        public static bool IsLinux => Environment.OSVersion.Platform == PlatformID.Unix && !IsMacOSX;

        public static bool IsWoW64 => IsWindows && Environment.Is64BitOperatingSystem && !Environment.Is64BitProcess;

        public static bool IsVistaOrUp => IsWindows && Environment.OSVersion.Version.Major >= 6;

        public static Version OSVersion => Environment.OSVersion.Version;

        public static int OSBits => Environment.Is64BitOperatingSystem ? 64 : 32;
    }
}
