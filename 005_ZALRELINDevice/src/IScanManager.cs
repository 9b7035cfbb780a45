using System.Collections.Generic;
using System.Windows.Forms;
using System.Collections;

namespace ZALRELIN.Device
{
    /// <summary>
    /// Backs up and scans device data. Each operation runs asynchronously and reports its end only
    /// through the callback passed in.
    /// </summary>
    public interface IScanManager
    {
        /// <summary>
        /// 备份设备上的数据，包括设置信息，App,Wallpaper,Photo 等数据。
        /// </summary>
        IAsyncTask BackupData( SyncCompletedHandler callback);

        /// <summary>
        /// 扫描隐私数据
        /// </summary>
        /// <param name="dataTypeList">被选中的数据</param>
		/// <param name="typeCountDict">映射</param>
        /// <param name="scanList">文件目录或文件</param>
        /// <param name="scanPath">扫描路径</param>
        /// <param name="callback">扫描结束后回调</param>
        IAsyncTask ScanPrivacyData(IList dataTypeList,Dictionary<RecoverDataType,int> typeCountDict, IList scanList, string scanPath, SyncCompletedHandler callback);

        /// <summary>
        /// 扫描应用程序
        /// </summary>
        /// <param name="callback">扫描结束后回调</param>
        IAsyncTask ScanAppsData(SyncCompletedHandler callback);

        string DeviceBackupPath
        {
            get;
        }
        
        /// <summary>
        /// 当前扫描类型
        /// </summary>
        RecoverDataType CurrDataType
        {
            get;
        }


        /// <summary>
        /// Populates Apps, and AppsCount reports how many apps were found. Read both only after the
        /// callback has fired.
        /// </summary>
        IAsyncTask GetApps(SyncCompletedHandler callback);

        IList<IAppItem> Apps { get; }

        /// <summary>
        /// 返回扫描到的App总数
        /// </summary>
        int AppsCount { get; }
    }
}
