using System;

namespace ZALRELIN.DumpReport
{
    /// <summary>
    /// How much a dump holds: nothing, the stacks and what they point to, or the data segments too.
    /// </summary>
    public enum MiniDumpType
    {
        None,
        Tiny,
        Normal,
    }

    /// <summary>
    /// The dump-content flags of dbghelp's MiniDumpWriteDump.
    /// </summary>
    [Flags]
    public enum DumpType : uint
    {
        WithDataSegs = 0x00000001,
        WithHandleData = 0x00000004,
        ScanMemory = 0x00000010,
        WithUnloadedModules = 0x00000020,
        WithIndirectlyReferencedMemory = 0x00000040,
        WithPrivateReadWriteMemory = 0x00000200,
    }
}
