/*
 * One junk file found by a scan, giving its location, size, junk type and whether it is ignored or
 * protected.
 */
using System;

namespace ZALRELIN.Device
{
    /// <summary>
    /// 清理项。
    /// 不参与具体的排序、数据的记载
    /// </summary>
    public interface IRubbishFileInfo
    {
        String FileName { get; }

        Int64 FileSize { get; }

        String FilePath { get; }

        RubbishFileType FileType { get; }

        AppIgnoreType IgnoreType { get; }
    }
}
