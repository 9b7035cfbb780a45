/*
 * Writes a minidump of the current process through MiniDumpWriteDump in dbghelp.dll. The public
 * Write maps a coarse MiniDumpType to DumpType flags. The private overload then collects the
 * process handle, process id and current thread id. While an exception is being handled, it also
 * passes exception pointers so the dump records that exception. A failed write deletes the file it
 * created. UploadDumpFile starts an external command to send a dump and log, without waiting for
 * it to finish.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;

namespace ZALRELIN.DumpReport
{
    /// <summary>
    /// Easily create minidumps for your .NET Applications
    /// wraps dbghelp.dll
    /// </summary>
    internal static class DumpHelper
    {
        /// <summary>
        /// Two declarations of the same native entry point. One passes exception information by
        /// reference; the other lets a zero pointer stand in when no exception is active.
        /// </summary>
        [DllImport("dbghelp.dll", SetLastError = true, ExactSpelling = true, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
        private static extern bool MiniDumpWriteDump(IntPtr hProcess, uint processId, System.Runtime.InteropServices.SafeHandle hFile, uint dumpType, ref MiniDumpExceptionInformation expParam, IntPtr userStreamParam, IntPtr callbackParam);
        [DllImport("dbghelp.dll", SetLastError = true, ExactSpelling = true, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
        private static extern bool MiniDumpWriteDump(IntPtr hProcess, uint processId, System.Runtime.InteropServices.SafeHandle hFile, uint dumpType, IntPtr expParam, IntPtr userStreamParam, IntPtr callbackParam);
        [DllImport("kernel32.dll", SetLastError = true, ExactSpelling = true)]
        private static extern uint GetCurrentThreadId();
        /// <summary>
        /// Builds key=value arguments with the paths quoted so spaces survive, e.g. PID=42
        /// Version=1.0 "DumpFile=..." "LogFile=...". The return value is Process.Start's result;
        /// the command's own outcome is never checked.
        /// </summary>
        public static bool UploadDumpFile(int pid, string version, string cmd, string dumpFile, string logFile)
        {
			var process = new Process();
            process.StartInfo.FileName = cmd;
            var args = string.Format("PID={0} Version={1} \"DumpFile={2}\" \"LogFile={3}\"", pid, version, dumpFile, logFile);
            process.StartInfo.Arguments = args;
            process.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
            return process.Start();
        }
        public static bool Write(string filePath, MiniDumpType type)
        {
            // None is rejected before the FileStream is opened, so no empty file is created.
            if (type == MiniDumpType.None)
            {
                return false;
            }

            bool res = false;
            using (FileStream file = new FileStream(filePath, FileMode.Create, FileAccess.Write))
            {
                res = Write(file.SafeFileHandle, type);
            }
            // Runs after the using block has closed the stream, so the open handle doesn't block
            // the delete.
            if (!res)
            {
                File.Delete(filePath);
                return false;
            }
            return true;
        }
        // Write minidump

        private static bool Write(System.Runtime.InteropServices.SafeHandle fileHandle, MiniDumpType dumpType)
        {
            switch (dumpType)
            {
                case MiniDumpType.Tiny:
                    return Write(fileHandle, DumpType.ScanMemory | DumpType.WithIndirectlyReferencedMemory);
                case MiniDumpType.Normal:
                    // With a debugger attached, private read/write memory is left out of the
                    // Normal dump.
                    if (Debugger.IsAttached)
                    {
                        return Write(fileHandle, DumpType.WithDataSegs | DumpType.WithHandleData | DumpType.WithUnloadedModules);
                    }
                    else
                    {
                        return Write(fileHandle, DumpType.WithDataSegs | DumpType.WithHandleData | DumpType.WithUnloadedModules | DumpType.WithPrivateReadWriteMemory);
                    }
                // An undefined enum value throws. None also returns false here, matching the
                // public overload.
                default:
                    throw new ArgumentOutOfRangeException("dumpType");
                case MiniDumpType.None:
                    return false;
            }
        }

        private static bool Write(System.Runtime.InteropServices.SafeHandle fileHandle, DumpType dumpTypeFlag)
        {
            Process self = Process.GetCurrentProcess();
            IntPtr procHandle = self.Handle;
            uint procId = (UInt32)self.Id;

            MiniDumpExceptionInformation exp;
            exp.ThreadId = GetCurrentThreadId();
            exp.ClientPointers = false;
            exp.ExceptionPointers = IntPtr.Zero;
            // This is non-zero only while an exception is being handled. A zero value selects the
            // overload that sends no exception information.
            exp.ExceptionPointers = Marshal.GetExceptionPointers();

            bool bRet = false;
            try
            {
                if (exp.ExceptionPointers == IntPtr.Zero)
                {
                    bRet = MiniDumpWriteDump(procHandle, procId, fileHandle, (uint)dumpTypeFlag, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero);
                }
                else
                {

                    bRet = MiniDumpWriteDump(procHandle, procId, fileHandle, (uint)dumpTypeFlag, ref exp, IntPtr.Zero, IntPtr.Zero);
                }
            }
            catch (DllNotFoundException)
            {
                // A missing dbghelp.dll is reported as a failed write instead of propagating.
                return false;
            }
            if (!bRet)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Matches the native exception-information layout with 4-byte packing. ClientPointers is
        /// marshalled as a 4-byte BOOL. False means the pointers refer to the dumping process's own
        /// memory.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        struct MiniDumpExceptionInformation
        {
            public uint ThreadId;
            public IntPtr ExceptionPointers;
            [MarshalAs(UnmanagedType.Bool)]
            public bool ClientPointers;
        }
    }
}
