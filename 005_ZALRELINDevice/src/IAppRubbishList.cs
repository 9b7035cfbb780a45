using System;
using System.Collections.Generic;

namespace ZALRELIN.Device
{
    /// <summary>
    /// App垃圾清理列表
    /// </summary>
    public interface IAppRubbishList : IList<IAppRubbish>
    {
        /// <summary>
        /// 计算清理文件总大小
        /// </summary>
        Int64 TotalSize { get; }

        /// <summary>
        /// 清理项总个数
        /// </summary>
        Int64 TotalCount { get; }

        /// <summary>
        /// Looks up an app by its Indentifier, spelled as in IAppItem.
        /// </summary>
        IAppRubbish Find(string indentifier);
    }

}
