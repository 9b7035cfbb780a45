using System;

namespace ZALRELIN.Device
{
    /// <summary>
    /// 清理列表项
    /// </summary>
    public interface IAppRubbish : IAppItem
    {
        Int64 TotalSize { get; }

        /// <summary>
        /// This is Int32 here, while IAppRubbishList.TotalCount is Int64, so the list total can
        /// exceed the range of a single app's count.
        /// </summary>
        Int32 TotalCount { get; }

        /// <summary>
        /// 清理缓存列表
        /// </summary>
        IRubbishFileList CacheList { get; }

        /// <summary>
        /// 清理Cookie列表
        /// </summary>
        IRubbishFileList CookieList { get; }

        /// <summary>
        /// 临时清理列表
        /// </summary>
        IRubbishFileList TempList { get; }

        /// <summary>
        /// 设置App的垃圾文件为忽略状态
        /// </summary>
        bool Ignore(AppRubbishType type);

        /// <summary>
        /// 设置App的垃圾文件为正常状态
        /// </summary>
        bool CancelIgnore(AppRubbishType type);
    }

}
