using System;
using System.Collections.Generic;

namespace ZALRELIN.Device
{
    /// <summary>
    /// 清理文件列表
    /// </summary>
    public interface IRubbishFileList : IList<IRubbishFileInfo>
    {
        /// <summary>
        /// 此列表中所有清理项的文件大小和
        /// </summary>
        Int64 TotalFileSize { get; }

        /// <summary>
        /// 此列表中所有项数
        /// </summary>
        Int32 TotalCounts { get; }

        /// <summary>
        /// Looks up an item by its FilePath. The result when nothing matches is left to the
        /// implementation.
        /// </summary>
        IRubbishFileInfo Find(String filePath);

        /// <summary>
        /// 文件清理状态
        /// </summary>
        AppIgnoreType IgnoreType {get;}
    }
}
