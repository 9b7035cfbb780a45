/*
 * Detects the host operating system once, in OSUtils' static constructor, and exposes the results
 * as readonly static fields; a UTF-8 custom marshaler for native strings sits alongside. On
 * non-Windows hosts it calls uname, maps the kernel name to an OS value and takes bitness from the
 * process pointer size. On Windows it first reads the product type with GetVersionEx.
 * InitOSVersion then maps major and minor numbers, preferring those from ntdll's RtlGetVersion via
 * GetOSVersionEx, and GetNativeSystemInfo supplies the processor architecture from which OS
 * bitness and WoW64 are derived. The product type must be set before InitOSVersion runs.
 */
using Microsoft.Win32;

using Newtonsoft.Json;

using System;
using System.Collections.Generic;
using System.IO.Compression;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Timers;
using Syromex.DraveBex.Common.SensorsTracker;

namespace Syromex.DraveBex.Common.SensorsTracker
{
    /// <summary>
    /// UTF8 string to cstyle string require converter
    /// </summary>
    [System.Reflection.Obfuscation]
    public class UTF8Marshaler : ICustomMarshaler
    {
        //called just before DEstroyStructure
        public void CleanUpManagedData(object managedObj)
        {
        }

        //Called just after CreateNativeDAta
        public void CleanUpNativeData(IntPtr pNativeData)
        {
            // Frees the block that MarshalManagedToNative allocated with AllocHGlobal; the two
            // must stay paired.
            Marshal.FreeHGlobal(pNativeData);
        }

        //should return the same value as what you pass to CreateNativeData or -1
        public int GetNativeDataSize()
        {
            // -1 tells the runtime there is no fixed native size, since each string needs a
            // different size.
            return -1;
        }

        //Convert C# Type to native type
        public IntPtr MarshalManagedToNative(object managedObj)
        {
            // A null string is passed to native code as a null pointer.
            if (Object.ReferenceEquals(managedObj, null))
            {
                return IntPtr.Zero;
            }

            // Only strings are supported; any other managed type throws.
            if (!(managedObj is string))
            {
                throw new InvalidOperationException();
            }

            byte[] utf8bytes = Encoding.UTF8.GetBytes((managedObj as string));
            // One extra byte holds the null terminator; for example "é" encodes to 2 UTF-8 bytes,
            // so 3 bytes are allocated.
            IntPtr pNativeData = Marshal.AllocHGlobal(utf8bytes.Length + 1);

            Marshal.Copy(utf8bytes, 0, pNativeData, utf8bytes.Length);
            //write the terminating null
            Marshal.WriteByte(pNativeData, utf8bytes.Length, 0);
            return pNativeData;
        }

        //Convert native type to C# Type
        public object MarshalNativeToManaged(IntPtr pNativeData)
        {
            if (pNativeData == IntPtr.Zero)
            {
                return null;
            }

            var data = new List<byte>();
            int offset = 0;
            // Copies bytes up to the first zero byte, so the terminator is excluded and the
            // pointer must reference a null-terminated buffer.
            while (Marshal.ReadByte(pNativeData, offset) != 0)
            {
                data.Add(Marshal.ReadByte(pNativeData, offset));
                offset++;
            }

            // Decodes the collected bytes as UTF-8; an immediate zero byte gives an empty string.
            return System.Text.Encoding.UTF8.GetString(data.ToArray(), 0, data.Count);
        }

        //Load our marshaler
        private static UTF8Marshaler instance = new UTF8Marshaler();
        /// <summary>
        /// The cookie is ignored; every caller gets the same shared instance, which holds no state.
        /// </summary>
        public static ICustomMarshaler GetInstance(string cookie)
        {
            return instance;
        }
    }
}

namespace Syromex.DraveBex.Common.SensorsTracker
{
    /// <summary>
    /// static operating system helper class
    /// </summary>
    static class OSUtils
    {
        /// <summary>
        /// Get value -> OS version
        /// </summary>
        public static readonly FriendlyOSVersion OSVersion;

        /// <summary>
        /// Windows XP, 32/64 bits or upper, means not win95/win98/me/nt40/2k
        /// </summary>
        public static readonly bool IsWindowsXPOrUp;

        /// <summary>
        /// Windows vista, 32/64 bits or upper, means not win95/win98/me/nt40/2k/xp/2003
        /// </summary>
        public static readonly bool IsVistaOrUp;

        /// <summary>
        /// Windows7, 32/64bits
        /// </summary>
        public static readonly bool IsWin7OrUp;

        /// <summary>
        /// 判断是否windows操作系统
        /// </summary>
        public static readonly bool IsWindows;

        /// <summary>
        /// 判断是否linux操作系统
        /// </summary>
        public static readonly bool IsLinux;

        /// <summary>
        /// update 2012-11-15  mac OS X Snow Leopard 10.6.x parse to 10.0.0
        /// mac OS X 10.6.x parse to 10.0.0
        /// mac OS X 10.7.x parse to 11.0.0
        /// mac OS X 10.8.x parse to 12.0.0
        /// </summary>
        public static readonly bool IsSnowLeopardOrUp;

        /// <summary>
        /// is mac osx lion.
        /// mac OS X 10.7.x
        /// </summary>
        public static readonly bool IsLionOrUp;

        /// <summary>
        /// is mac osx mountain lion.
        /// mac OS X 10.8.x
        /// </summary>
        public static readonly bool IsMountainLionOrUp;

        /// <summary>
        /// 判断是否mac osx操作系统
        /// PlatformID.MacOSX = 6 在干净的.NET 3.5环境会得到4，所以改为直接解析uname
        /// </summary>
        public static readonly bool IsMacOSX;

        /// <summary>
        /// the os bits.
        /// 操作系统是几位系统
        /// </summary>
        public static readonly OSBits OSBits;

        /// <summary>
        /// is 32bits application runs on 64bits os.
        /// 在64位系统上运行的32位程序返回true
        /// </summary>
        public static readonly bool IsWoW64;

        /// <summary>
        /// The platform is unicode.
        /// 判断是否是unicode系统
        /// </summary>
        public static readonly bool PlatformIsUnicode;

        /// <summary>
        /// The architecture of the processor
        /// sets at loadtime to the architecture of the current running windows instance
        /// </summary>
        public static readonly ProcessorArchitecture ProcessorArchitecture;

        /// <summary>
        /// Set from the GetVersionEx product type on Windows only; elsewhere it stays 0, which
        /// matches no named member.
        /// </summary>
        public static readonly WindowsProductType WindowsProductType;

        /// <summary>
        /// Declare structure.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        struct OSVERSIONINFOEX
        {
            // The OSVersionInfoSize field must be set to Marshal.SizeOf(typeof(OSVERSIONINFOEX))
            public uint dwOSVersionInfoSize;
            public uint dwMajorVersion;
            public uint dwMinorVersion;
            public uint dwBuildNumber;
            public uint dwPlatformId;
            [MarshalAsAttribute(UnmanagedType.ByValTStr, SizeConst = 128)]
            public string szCSDVersion;
            public UInt16 wServicePackMajor;
            public UInt16 wServicePackMinor;
            public UInt16 wSuiteMask;
            public Byte wProductType;
            public Byte wReserved;
        }

        /// <summary>
        /// Matches ntdll's RtlGetVersion so the pointer from GetProcAddress can be called as a
        /// delegate; a return of 0 means success.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        delegate int RtlGetVersion(out OSVERSIONINFOEX osInfo);

        /// <summary>
        /// Get SYSTEM_INFO structure.
        /// </summary>
        /// <param name="lpSystemInfo"></param>
        [DllImport("kernel32.dll")]
        public static extern void GetNativeSystemInfo(ref SYSTEM_INFO lpSystemInfo);

        // Obtains information about the current operating system.
        [DllImport("kernel32", SetLastError = true)]
        static extern bool GetVersionEx(ref OSVERSIONINFOEX osvi);

        // Obtains the DLL module instance.
        [DllImport("kernel32.dll", SetLastError = true)]
        public static extern IntPtr LoadLibrary(string dllToLoad);

        // Obtains the function instance.
        [DllImport("kernel32.dll", SetLastError = true)]
        public static extern IntPtr GetProcAddress(IntPtr hModule, string procedureName);

        // Frees the instance of this module.
        [DllImport("kernel32.dll")]
        public static extern bool FreeLibrary(IntPtr hModule);

        /// <summary>
        /// uname writes a utsname structure whose first field is the null-terminated kernel name;
        /// marshaling as LPStr reads only up to that first null, so the builder receives just that
        /// name.
        /// </summary>
        [DllImport("libc.dylib", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
        static extern int uname([MarshalAs(UnmanagedType.LPStr)] StringBuilder buf);

        /// <summary>
        /// Runs once, before OSUtils is first used, and is the only place the readonly fields are
        /// assigned.
        /// </summary>
        static OSUtils()
        {
            PlatformIsUnicode = Marshal.SystemDefaultCharSize > 1;
            // PlatformID values below Unix are Win32S, Win32Windows, Win32NT and WinCE; Xbox and
            // MacOSX lie above it and count as not Windows.
            IsWindows = (PlatformID)Environment.OSVersion.Platform < PlatformID.Unix;
            // This is a starting value; on non-Windows hosts the uname result below can still set
            // it true.
            IsMacOSX = Environment.OSVersion.Platform == PlatformID.MacOSX;

            if (!IsWindows)
            {
                // The 8192-character buffer leaves room for the whole utsname structure that uname
                // fills.
                var sb = new StringBuilder(8192);
                uname(sb);

                // The kernel name is compared exactly. Any name other than these three gives Unix
                // and leaves IsLinux and IsMacOSX as they were.
                switch (sb.ToString())
                {
                    case "Darwin":
                        IsMacOSX = true;
                        OSVersion = FriendlyOSVersion.MaxOSX;

                        Version version = Environment.OSVersion.Version;
                        // Only the major number is compared, so major 11 sets SnowLeopard and Lion
                        // but not MountainLion.
                        IsSnowLeopardOrUp = version.Major >= 10;
                        IsLionOrUp = version.Major >= 11;
                        IsMountainLionOrUp = version.Major >= 12;
                        break;
                    case "Linux":
                        IsLinux = true;
                        OSVersion = FriendlyOSVersion.Linux;
                        break;
                    case "FreeBSD":
                        OSVersion = FriendlyOSVersion.FreeBSD;
                        break;
                    default:
                        OSVersion = FriendlyOSVersion.Unix;
                        break;
                }

                IsWoW64 = false;
                // Bitness here is the pointer size of the running process, so a 32-bit process on
                // a 64-bit system reports OS32Bits; ProcessorArchitecture is never set on this
                // path and stays X86.
                switch (IntPtr.Size)
                {
                    case 2:
                        OSBits = OSBits.OS16Bits;
                        break;
                    case 4:
                        OSBits = OSBits.OS32Bits;
                        break;
                    case 8:
                        OSBits = OSBits.OS64Bits;
                        break;
                    default:
                        OSBits = OSBits.Unknown;
                        break;
                }
                return;
            }

            OSVERSIONINFOEX osVersion = new OSVERSIONINFOEX();
            // The size field must be filled before the call, since the API uses it to tell which
            // structure it was given. The return value is not checked, so on failure the product
            // type stays 0.
            osVersion.dwOSVersionInfoSize = (UInt32)Marshal.SizeOf(osVersion);
            GetVersionEx(ref osVersion);
            // Must precede InitOSVersion, which reads WindowsProductType to tell workstation from
            // server releases that share version numbers.
            WindowsProductType = (WindowsProductType)(int)osVersion.wProductType;

            // Passed by ref because a readonly static field can only be written within the static
            // constructor, and InitOSVersion assigns it through this reference.
            InitOSVersion(ref OSVersion);

            // These flags rely on enum order: Win2003 counts as XP or up, Win2008R2 as Win7 or up,
            // and WinNewer as all three, while Win2008 is not Win7 or up.
            IsWindowsXPOrUp = OSVersion >= FriendlyOSVersion.XP;
            IsVistaOrUp = OSVersion >= FriendlyOSVersion.Vista;
            IsWin7OrUp = OSVersion >= FriendlyOSVersion.Win7;

            // Below XP, GetNativeSystemInfo is not called, so ProcessorArchitecture stays X86 and
            // OSBits is 32.
            if (IsWindowsXPOrUp)
            {
                SYSTEM_INFO info = new SYSTEM_INFO();
                GetNativeSystemInfo(ref info);
                // GetNativeSystemInfo reports the OS architecture even to a 32-bit process on
                // 64-bit Windows. That is why IsWoW64 below can be true when OSBits is 64 and the
                // process pointer is 4 bytes.
                ProcessorArchitecture = (ProcessorArchitecture)info.wProcessorArchitecture;

                switch (ProcessorArchitecture)
                {
                    case global::Syromex.DraveBex.Common.SensorsTracker.ProcessorArchitecture.IA64:
                    case global::Syromex.DraveBex.Common.SensorsTracker.ProcessorArchitecture.AMD64:
                        OSBits = OSBits.OS64Bits;
                        break;
                    default:
                        OSBits = OSBits.OS32Bits;
                        break;
                }
            }
            else
            {
                OSBits = OSBits.OS32Bits;
            }

            // please use register to check Wow6464Node if need
            IsWoW64 = OSBits == OSBits.OS64Bits && !(Marshal.SizeOf(typeof(IntPtr)) > 4);
        }

        /// <summary>
        /// Reports OS bitness, not process bitness, so it is true for a 32-bit process on 64-bit
        /// Windows.
        /// </summary>
        public static Boolean IsPlatformX64()
        {
            return OSBits == OSBits.OS64Bits;
        }

        /// <summary>
        /// Check whether the current User is administrator.
        /// </summary>
        public static Boolean IsAdminUser
        {
            // Not cached: the current Windows identity is read and checked for the Administrator
            // role on every access.
            get
            {
                System.Security.Principal.WindowsIdentity identity = System.Security.Principal.WindowsIdentity.GetCurrent();
                System.Security.Principal.WindowsPrincipal principal = new System.Security.Principal.WindowsPrincipal(identity);
                return principal.IsInRole(System.Security.Principal.WindowsBuiltInRole.Administrator);
            }
        }

        /// <summary>
        /// Init os version.
        /// </summary>
        /// <param name="osVersion"></param>
        private static void InitOSVersion(ref FriendlyOSVersion osVersion)
        {
            // Starts from the runtime's reported version and replaces it with the RtlGetVersion
            // result whenever that call succeeds.
            OperatingSystem os = Environment.OSVersion;
            OperatingSystem osEx;
            if (IsWindows && GetOSVersionEx(out osEx))
            {
                os = osEx;
            }
            switch (os.Platform)
            {
                case PlatformID.Win32Windows:
                    // The 9x family is told apart by minor number only: 0 gives Win95, 10 gives
                    // Win98 and 90 gives WinME; any other minor leaves Unknown.
                    switch (os.Version.Minor)
                    {
                        case 0:
                            osVersion = FriendlyOSVersion.Win95;
                            break;
                        case 10:
                            osVersion = FriendlyOSVersion.Win98;
                            break;
                        case 90:
                            osVersion = FriendlyOSVersion.WinME;
                            break;
                        default:
                            break;
                    }
                    break;
                case PlatformID.Win32NT:
                    switch (os.Version.Major)
                    {
                        case 3:
                            osVersion = FriendlyOSVersion.NT351;
                            break;
                        case 4:
                            osVersion = FriendlyOSVersion.NT40;
                            break;
                        case 5:
                            switch (os.Version.Minor)
                            {
                                case 0:
                                    osVersion = FriendlyOSVersion.Win2K;
                                    break;
                                case 1:
                                    osVersion = FriendlyOSVersion.XP;
                                    break;
                                default:
                                    {
                                        // Major 5 with minor 2 or more becomes XP for a
                                        // workstation product type and Win2003 for any other type.
                                        osVersion = (OSUtils.WindowsProductType == global::Syromex.DraveBex.Common.SensorsTracker.WindowsProductType.NTWorkStation) ? FriendlyOSVersion.XP : FriendlyOSVersion.Win2003;
                                    }
                                    break;
                            }
                            break;
                        case 6:
                            switch (os.Version.Minor)
                            {
                                case 0:
                                    // Client and server releases share 6.0 and 6.1, so the product
                                    // type decides: 6.1 on a workstation gives Win7, and 6.1 on a
                                    // server or domain controller gives Win2008R2.
                                    osVersion = WindowsProductType == global::Syromex.DraveBex.Common.SensorsTracker.WindowsProductType.NTWorkStation ? FriendlyOSVersion.Vista : FriendlyOSVersion.Win2008;
                                    break;
                                case 1:
                                    osVersion = WindowsProductType == global::Syromex.DraveBex.Common.SensorsTracker.WindowsProductType.NTWorkStation ? FriendlyOSVersion.Win7 : FriendlyOSVersion.Win2008R2;
                                    break;
                                    // windows 8.0 and 8.1, update 2013-7-15
                                case 2:
                                    // 6.2 and 6.3 are mapped without checking the product type, so
                                    // server releases with these numbers also report Win8 or
                                    // Win81.
                                    osVersion = FriendlyOSVersion.Win8;
                                    break;
                                case 3:
                                    osVersion = FriendlyOSVersion.Win81;
                                    break;
                                // 6.4 maps to Win10, and any higher 6.x minor becomes WinNewer.
                                case 4:
                                    osVersion = FriendlyOSVersion.Win10;
                                    break;
                                default:
                                    osVersion = FriendlyOSVersion.WinNewer;
                                    break;
                            }
                            break;
                        case 10:
                            osVersion = FriendlyOSVersion.Win10;
                            break;
                        // for new windows version.
                        default:
                            // Any other major, lower or higher, becomes WinNewer; for example,
                            // major 11 or 7.
                            osVersion = FriendlyOSVersion.WinNewer;
                            break;
                    }
                    break;
                default:
                    // osVersion keeps its default value: FriendlyOSVersion.Unknown
                    break;
            }
        }

        /// <summary>
        /// Maps ProcessorArchitecture to a code: AMD64 gives 1 and IA64 gives 2. Everything else
        /// gives 0, including X86, Unknown and non-Windows hosts where the field stays X86, so the
        /// initial -1 is always overwritten.
        /// </summary>
        public static int GetCloudDriverOSInfo()
        {
            int osinfo = -1;
            switch(OSUtils.ProcessorArchitecture)
            {
                case ProcessorArchitecture.AMD64:
                    osinfo = 1;
                    break;
                case ProcessorArchitecture.IA64:
                    osinfo = 2;
                    break;
                default:
                    osinfo = 0;
                    break;
            }
            return osinfo;
        }

        private static bool GetOSVersionEx(out OperatingSystem osVersion)
        {
            osVersion = null;
            // Once ntdll is loaded, the finally block frees this reference on every exit path,
            // including the catch.
            IntPtr ntdll = LoadLibrary("ntdll.dll");
            if (ntdll != IntPtr.Zero)
            {
                try
                {
                    IntPtr ptr = GetProcAddress(ntdll, "RtlGetVersion");
                    // If the export is missing, ptr is zero and GetDelegateForFunctionPointer
                    // throws; the catch turns that into false.
                    RtlGetVersion func = (RtlGetVersion)Marshal.GetDelegateForFunctionPointer(ptr, typeof(RtlGetVersion));
                    if (func != null)
                    {
                        OSVERSIONINFOEX v = new OSVERSIONINFOEX();
                        v.dwOSVersionInfoSize = (uint)Marshal.SizeOf(v);
                        int errorCode = func(out v);
                        // Zero is the success status; any other code falls through to return false
                        // with osVersion left null.
                        if (errorCode == 0)
                        {
                            // Builds an OperatingSystem from the platform id and the major, minor
                            // and build numbers so InitOSVersion can use it in place of
                            // Environment.OSVersion.
                            osVersion = new OperatingSystem((PlatformID)v.dwPlatformId, new Version((int)v.dwMajorVersion, (int)v.dwMinorVersion, (int)v.dwBuildNumber, v.wReserved));
                            return true;
                        }
                    }
                }
                catch (Exception)
                {
                    return false;
                }
                finally
                {
                    FreeLibrary(ntdll);
                }
            }

            return false;
        }
    }
}
