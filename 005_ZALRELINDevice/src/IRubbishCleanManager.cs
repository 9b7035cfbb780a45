
/*
 * Contract for scanning and cleaning junk files on a device, grouped by RubbishFileType. Scan and
 * clean each return an IAsyncTask and report progress through callbacks. Load state and result
 * lists are kept per type, and app junk is held separately as an IAppRubbishList.
 */
namespace ZALRELIN.Device
{
    public interface IRubbishCleanManager
    {
        /// <summary>
        /// 扫描清理文件，扫描过程中主动调用LoadState和LoadProgress的设置，如果需要取消扫描可以使用CancelScan
        /// </summary>
        /// <param name="rubbishType">所扫描的类型，小于0时扫描全部垃圾，否则扫描特定的垃圾，(非应用垃圾RubbishFileType.AppRubbish)时返回RubbishFile,否则返回AppRubbish</param>
        /// <param name="cleaningChanged">清理的App变更后的委托,使用rubbishType扫描全部的时候有效</param>
        /// <param name="contentChanged">清理内容清理委托，使用rubbishType扫描不包括应用垃圾时有效</param>
        /// <param name="complete">完成后执行的委托</param>
        /// <returns>清理文件项列表</returns>
        IAsyncTask ScanRubbish(RubbishFileType rubbishType, CleaningItemChangedHandler cleaningChanged, CleanContentChangedHandler contentChanged, SyncCompletedHandler complete, object userState);
        /// <summary>
        /// 清理文件
        /// </summary>
        /// <param name="rubbishType">所清理的类型，小于0时清理全部垃圾，否则清理特定的垃圾</param>
        /// <param name="cleaningChanged">清理的App变更后的委托</param>
        /// <param name="contentChanged">清理内容清理委托</param>
        /// <param name="complete">完成后执行的委托</param>
        IAsyncTask CleanUp(RubbishFileType rubbishType, CleaningItemChangedHandler cleaningChanged, CleanContentChangedHandler contentChanged, SyncCompletedHandler complete, object userState);

        /// <summary>
        /// 加载状态
        /// 同时只允许一个加载，针对不同类型的清理使用后面的Type作为参数可以指定不同的扫描/清理文件清理类型
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        SyncState GetLoadState(RubbishFileType type);

        /// <summary>
        /// Counterpart of GetLoadState: the type argument selects which scan or clean state is
        /// written.
        /// </summary>
        void SetLoadState(RubbishFileType type, SyncState state);

        /// <summary>
        /// Returns the file list gathered for one junk type; the lists are keyed by the same type
        /// used for scanning.
        /// </summary>
        IRubbishFileList GetRubbishList(RubbishFileType type);

        /// <summary>
        /// Per-app junk entries, each of which splits its files into cache, cookie and temp lists.
        /// </summary>
        IAppRubbishList AppJunkList { get; }
    }
}
