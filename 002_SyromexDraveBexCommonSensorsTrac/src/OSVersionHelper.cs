using System;
using System.Runtime.InteropServices;
using System.Security;

namespace Syromex.DraveBex.Common.SensorsTracker
{
    /// <summary>
    /// Reads the real OS version through RtlGetVersion, which does not depend on the application
    /// manifest the way Environment.OSVersion can on newer Windows.
    /// </summary>
    public class OSVersionHelper
    {
        const string NTDLL = "ntdll.dll";

        /// <summary>
        /// https://msdn.microsoft.com/en-us/library/windows/desktop/ms680591(v=vs.85).aspx
        /// </summary>
        public enum NTSTATUS: uint
        {
            /// <summary>
            /// Only success is checked; any other status falls back to Environment.OSVersion.
            /// </summary>
            STATUS_SUCCESS = 0x00000000,
        }

        /// <summary>
        /// Determines whether the current computer is a domain controller, a server, or a workstation.
        /// </summary>
        public enum ProductType : byte
        {
            /// <summary>
            /// The system is a domain controller and the operating system is Windows Server 2008 R2, Windows Server 2008, Windows Server 2003, or Windows 2000 Server.
            /// </summary>
            DomainController = 0x00000002,

            /// <summary>
            /// The system is a server and the operating system is Windows Server 2008 R2, Windows Server 2008, Windows Server 2003, or Windows 2000 Server.
            /// </summary>
            Server = 0x00000003,

            /// <summary>
            /// The operating system is Windows 7, Windows Vista, Windows XP Professional, Windows XP Home Edition, or Windows 2000 Professional.
            /// </summary>
            Workstation = 0x00000001,
        }

        /// <summary>
        /// The suite mask.
        /// </summary>
        [Flags]
        public enum SuiteMask : ushort
        {
            /// <summary>
            /// Microsoft BackOffice components are installed.
            /// </summary>
            VER_SUITE_BACKOFFICE = 0x00000004,

            /// <summary>
            /// Windows Server 2008 R2 Web Server or Windows Server 2008 Web Server.
            /// </summary>
            VER_SUITE_BLADE = 0x00000400,

            VER_SUITE_COMPUTE_SERVER = 0x00004000,

            /// <summary>
            /// Windows Server 2003, Datacenter Edition or Windows 2000 Datacenter Server
            /// </summary>
            VER_SUITE_DATACENTER = 0x00000080,

            VER_SUITE_ENTERPRISE = 0x00000002,

            VER_SUITE_EMBEDDEDNT = 0x00000040,

            /// <summary>
            /// Windows Vista Home Premium, Windows Vista Home Basic, or Windows XP Home Edition.
            /// </summary>
            VER_SUITE_PERSONAL = 0x00000200,

            VER_SUITE_SINGLEUSERTS = 0x00000100,

            VER_SUITE_SMALLBUSINESS = 0x00000001,

            /// <summary>
            /// Microsoft Small Business Server is installed with the restrictive client license in force.
            /// </summary>
            VER_SUITE_SMALLBUSINESS_RESTRICTED = 0x00000020,

            VER_SUITE_STORAGE_SERVER = 0x00002000,

            /// <summary>
            /// Remote Desktop is supported, but only one interactive session is supported.
            /// </summary>
            VER_SUITE_TERMINAL = 0x00000010,

            VER_SUITE_WH_SERVER = 0x00008000
        }
        /// <summary>
        /// Field order and sizes must match the native structure, because RtlGetVersion writes into
        /// it by layout.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct OSVERSIONINFOEX
        {
            /// <summary>
            /// Size of this structure
            /// </summary>
            public int OSVersionInfoSize;

            /// <summary>
            /// Major Version of the operating system
            /// </summary>
            public int MajorVersion;

            /// <summary>
            /// Minor Version of the operating system
            /// </summary>
            public int MinorVersion;

            /// <summary>
            /// Build Version of the operating system
            /// </summary>
            public int BuildNumber;

            /// <summary>
            /// Platform Id, always VER_PLATFORM_WIN32_NT
            /// </summary>
            public int PlatformId;

            /// <summary>
            /// The latest Service pack installed on the system. Like “Service Pack 3”
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
            public string CSDVersion;

            /// <summary>
            /// The Major Service Pack installed on the system
            /// </summary>
            public ushort ServicePackMajor;

            /// <summary>
            ///  The Minor Service Pack installed on the system
            /// </summary>
            public ushort ServicePackMinor;

            /// <summary>
            /// Mask identifying the available product suites
            /// </summary>
            public SuiteMask SuiteMask;

            /// <summary>
            /// Product type information.
            /// </summary>
            public ProductType ProductType;

            /// <summary>
            /// The fixed 128-character CSDVersion buffer and this trailing byte keep the managed
            /// size in step with the native structure.
            /// </summary>
            public byte Reserved;
        }
        #region public method
        /// <summary>
        /// PC操作系统版本号
        /// </summary>
        public static string PCOSVersion
        {
            // Always returns a string: "major.minor.build", the Environment fallback, or "Unknow"
            // if the P/Invoke throws.
            get
            {
                try
                {
                    OSVERSIONINFOEX osVersion = new OSVERSIONINFOEX();
                    // OSVersionInfoSize is left at zero here, so the native call gets no structure
                    // size from this code.
                    NTSTATUS result = ntdll_RtlGetVersion(ref osVersion);
                    if (result == NTSTATUS.STATUS_SUCCESS)
                    {
                        return $"{osVersion.MajorVersion}.{osVersion.MinorVersion}.{osVersion.BuildNumber}";
                    }
                    else
                    {
                        // ToString(3) keeps major, minor and build, for example "6.2.9200",
                        // matching the format of the success branch.
                        return Environment.OSVersion.Version.ToString(3);
                    }
                }
                catch (Exception)
                {
			    	return "Unknow";
                }
            }
        }

        [DllImport(NTDLL, EntryPoint = "RtlGetVersion", CharSet = CharSet.Unicode, SetLastError = true)]
        [SecurityCritical]
        internal static extern NTSTATUS ntdll_RtlGetVersion(ref OSVERSIONINFOEX versionInfo);
        #endregion
    }

}
