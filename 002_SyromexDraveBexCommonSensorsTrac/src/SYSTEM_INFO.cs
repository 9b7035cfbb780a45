/*
 * Managed mirror of the Windows SYSTEM_INFO structure that GetNativeSystemInfo fills. Fields must
 * keep this order and width, since C# structs are laid out sequentially by default.
 */
using System;

namespace Syromex.DraveBex.Common.SensorsTracker
{
    public struct SYSTEM_INFO
    {
        public short wProcessorArchitecture;
        public short wReserved;
        public int dwPageSize;
        public IntPtr lpMinimumApplicationAddress;
        public IntPtr lpMaximumApplicationAddress;
        public IntPtr dwActiveProcessorMask;
        public int dwNumberOfProcessors;
        public int dwProcessorType;
        public int dwAllocationGranularity;
        public short wProcessorLevel;
        public short wProcessorRevision;
    }
}
