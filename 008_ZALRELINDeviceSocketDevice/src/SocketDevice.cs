/*
 * Represents one socket-connected Android device as both IMobileDevice and IMobileSocketDevice.
 * The constructor builds a SocketConnection, routes its Connected and DeviceInfoUpdate events back
 * into this object, and registers itself on that connection. It also registers lazy factories for
 * the file-transfer and notice managers. On each connect, the app list cached for the device's PSN
 * in SocketDeviceManager.AppList is copied into a dictionary keyed by package name. ScanSavePath
 * chooses and saves a local folder for scan data, and StorageSpaceInfos measures the drive under
 * that folder. Capacitabilities advertises file transfer, notices and PC scanning, and most other
 * manager properties return null.
 */
using System;
using System.Collections.Generic;
using System.IO;
using ZALRELIN.Common;
using ZALRELIN.Configuration;
using ZALRELIN.Device.Base;
using System.ComponentModel.Design;
using System.Drawing;

namespace ZALRELIN.Device.SocketDevice
{
    internal class SocketDevice : IMobileDevice, IMobileSocketDevice
    {
        DeviceInfo deviceInfo;
        SocketConnection connection;
        string driveName;
        ScanRecoverType scanType;
        FileTransferManager fileTransferManager;
        NoticeManager noticeManager;
        StorageSpaceInfos storageSpaceInfos;
        /// <summary>
        /// Maps package name to app info for the current device; it stays null until the first
        /// Connected event that carries a non-empty PSN.
        /// </summary>
        Dictionary<string, IAppInfo> appDic;
        /// <summary>
        /// A flag per package that lasts across reconnects: newly seen packages are added as false,
        /// and existing entries are never reset here.
        /// </summary>
        Dictionary<string, bool> appUpdateRecords;
        /// <summary>
        /// Caches the scan folder; while it is empty, ScanSavePath resolves the folder from the
        /// saved file or by picking a drive.
        /// </summary>
        string scanSavePath = string.Empty;
        object lockObj = new object();
        public SocketDevice(string driveName = "")
        {
            this.driveName = driveName;
            // The base info holds empty strings except for the drive name, on the Android
            // platform; the same object is used by both the connection and deviceInfo.
            DeviceBaseInfo debi = new DeviceBaseInfo(string.Empty, driveName, "", "", "", "", MobilePlatformID.Android, "", "", true);
            connection = new SocketConnection(debi);
            connection.Connected += Connection_Connected;
            connection.DeviceInfoUpdate += Connection_DeviceInfoUpdate;
            fileTransferManager = new FileTransferManager(this);
            noticeManager = new NoticeManager(this);
            // Any existing IMobileDevice registration is removed first, so this instance is the
            // one the connection resolves.
            connection.RemoveService(typeof(IMobileDevice));
            connection.AddService(typeof(IMobileDevice), this);
            // These are registered as factories that read the properties, so a lookup gets a
            // manager that is recreated if the field was ever null.
            IServiceContainerHelper.AddService<IFileTransferManager>(connection, () => { return FileTransferManager; });
            IServiceContainerHelper.AddService<INoticeManager>(connection, () => { return NoticeManager; });
            deviceInfo = new DeviceInfo(debi);
            appUpdateRecords = new Dictionary<string, bool>();
        }

        /// <summary>
        /// Passes the connection's update on with the connection as sender, unlike
        /// OnDeviceInfoUpdate, which passes this device.
        /// </summary>
        private void Connection_DeviceInfoUpdate(object sender, EventArgs e)
        {
            if (DeviceInfoUpdate != null)
            {
                DeviceInfoUpdate(sender, e);
            }
        }
        

        public event EventHandler DeviceInfoUpdate;

        /// <summary>
        /// Rebuilds appDic from the shared per-PSN app cache, and does nothing when the PSN is
        /// empty. If the cache holds a list, a later entry with the same package name overwrites an
        /// earlier one, and only unseen names get a false update record. If the cache has no list,
        /// an empty one is stored under the PSN so the cache then has an entry for this device.
        /// </summary>
        private void Connection_Connected(object sender, EventArgs e)
        {
            if (!string.IsNullOrEmpty(connection.DeviceInfo.PSN))
            {
                if (appDic != null)
                {
                    appDic.Clear();
                }
                else
                {
                    appDic = new Dictionary<string, IAppInfo>();
                }
                List<IAppInfo> appInfos;
                if (SocketDeviceManager.AppList.TryGetValue(connection.DeviceInfo.PSN, out appInfos))
                {
                    foreach (IAppInfo item in appInfos)
                    {
                        appDic[item.PackageName] = item;
                        if (!appUpdateRecords.ContainsKey(item.PackageName))
                        {
                            appUpdateRecords.Add(item.PackageName, false);
                        }
                    }
                }
                else
                {
                    SocketDeviceManager.AppList[connection.DeviceInfo.PSN] = new List<IAppInfo>();
                }
            }
        }


        public void Dispose()
        {
        }

        /// <summary>
        /// Tests write access by creating and then deleting a uniquely named subdirectory; any
        /// exception, such as access denied or a read-only drive, gives false.
        /// </summary>
        private bool IsCanWrite(string dirPath)
        {
            bool result = true;
            try
            {
                string guid = Path.Combine(dirPath, Guid.NewGuid().ToString());
                Directory.CreateDirectory(Path.Combine(dirPath, guid));
                Directory.Delete(guid);
            }
            catch
            {
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Picks the ready, fixed, writable drive with the most free space and makes sure a hidden
        /// ScanSDCard folder exists on it. Because the comparison is strict, a tie keeps the first
        /// drive; for example, C: with 50 GB free and D: with 200 GB free gives D:\ScanSDCard.
        /// Returns false when no drive qualified.
        /// </summary>
        private bool GetMaxDrive(out string maxDrivePath)
        {
            long freeSpace = 0;
            string freeDrive = string.Empty;
            bool flag = false;
            DriveInfo[] systemDrives = DriveInfo.GetDrives();
            foreach (DriveInfo drive in systemDrives)
            {
                if (drive.DriveType == DriveType.Fixed && drive.IsReady)
                {
                    if (IsCanWrite(drive.Name) && drive.TotalFreeSpace > freeSpace)
                    {
                        freeSpace = drive.TotalFreeSpace;
                        freeDrive = drive.Name;
                        flag = true;
                    }
                }
            }
            maxDrivePath = Path.Combine(freeDrive, "ScanSDCard");
            if (!Directory.Exists(maxDrivePath))
            {
                Directory.CreateDirectory(maxDrivePath);
                // Hidden is set only when the folder is created here; an existing folder keeps its
                // attributes.
                File.SetAttributes(maxDrivePath, FileAttributes.Hidden);
            }
            return flag;
        }

        /// <summary>
        /// Resolves the scan folder in this order: the cached field, then the path text saved in
        /// ScanSDCardPathInfo under app data, then the best drive from GetMaxDrive, then app
        /// data\ScanSDCard. A newly chosen path is written back to that file so later runs reuse
        /// it.
        /// </summary>
        internal string ScanSavePath
        {
            get
            {
                if (!string.IsNullOrEmpty(scanSavePath))
                {
                    return scanSavePath;
                }
                else
                {
                    string pathInfoPath = Path.Combine(BaseConfig.MyAppDataPath, "ScanSDCardPathInfo");
                    if (File.Exists(pathInfoPath))
                    {
                        scanSavePath = File.ReadAllText(pathInfoPath);
                    }
                    // Also reached when the saved file exists but is empty.
                    if (string.IsNullOrEmpty(scanSavePath))
                    {
                        string drivePath = string.Empty;
                        if (GetMaxDrive(out drivePath))
                        {
                            scanSavePath = drivePath;
                        }
                        else
                        {
                            scanSavePath = Path.Combine(BaseConfig.MyAppDataPath, "ScanSDCard");
                        }
                        string pathInfoFilePath = Path.Combine(BaseConfig.MyAppDataPath, "ScanSDCardPathInfo");
                        File.WriteAllText(pathInfoFilePath, scanSavePath);
                    }
                    return scanSavePath;
                }
            }
            // The setter saves the value to the path file at once so it survives restarts; the
            // directory itself is not created here.
            set
            {
                scanSavePath = value;
                string pathInfoFilePath = Path.Combine(BaseConfig.MyAppDataPath, "ScanSDCardPathInfo");
                File.WriteAllText(pathInfoFilePath, scanSavePath);
            }
        }

        internal string DriveName
        {
            get
            {
                return driveName;
            }
        }

        public ScanRecoverType ScanType
        {
            get
            {
                return scanType;
            }

            set
            {
                scanType = value;
            }
        }

        /// <summary>
        /// Returns the live dictionary, so changes made by callers are seen by
        /// Connection_Connected, which adds only missing keys.
        /// </summary>
        public Dictionary<string, bool> AppUpdateRecords
        {
            get
            {
                return appUpdateRecords;
            }
        }

        public void OnDeviceInfoUpdate(EventArgs e)
        {
            if (DeviceInfoUpdate != null)
            {
                DeviceInfoUpdate(this, e);
            }
        }
        #region 拷机相关

        /// <summary>
        /// Always the same three flags, whatever the connection state.
        /// </summary>
        public DeviceCapacitabilities Capacitabilities
        {
            get
            {
                return DeviceCapacitabilities.FileTransfer | DeviceCapacitabilities.Notice | DeviceCapacitabilities.PCScaned;
            }
        }

        /// <summary>
        /// Created in the constructor and recreated on demand if null, so this getter never returns
        /// null.
        /// </summary>
        public FileTransferManager FileTransferManager
        {
            get
            {
                if (fileTransferManager == null)
                {
                    fileTransferManager = new FileTransferManager(this);
                }
                return this.fileTransferManager;
            }
        }

        public NoticeManager NoticeManager
        {
            get
            {
                if (noticeManager == null)
                {
                    noticeManager = new NoticeManager(this);
                }
                return this.noticeManager;
            }
        }
        #endregion

        #region IMobileDevice members

        /// <summary>
        /// Managers this device does not provide return null, so callers must check for null before
        /// using them.
        /// </summary>
        public IDaemonManager DaemonManager
        {
            get { return null; }
        }

        public IDeviceSettings Settings
        {
            get { return null; }
        }

        public IDataStatistics Statistics
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Built on first access; its OnLoad measures the PC drive that holds ScanSavePath.
        /// </summary>
        public IStorageSpaceInfos StorageInfos
        {
            get
            {
                if (storageSpaceInfos == null)
                {
                    storageSpaceInfos = new StorageSpaceInfos(this);
                }
                return this.storageSpaceInfos;
            }
        }

        public IContactManager ContactManager
        {
            get { return null; }
        }

        IMusicManager IMobileDevice.MusicManager
        {
            get { return null; }
        }

        IVideoManager IMobileDevice.VideoManager
        {
            get { return null; }
        }

        public IAppManager AppManager
        {
            get { return null; }
        }

        public IMediaLibManager MediaManager
        {
            get { return null; }
        }

        public ICallManager CallManager
        {
            get { return null; }
        }

        public IBlockedListManager BlockedListManager
        {
            get { return null; }
        }

        public ICalendarManager CalendarManager
        {
            get { return null; }
        }

        public IAlarmClockManager AlarmManager
        {
            get { return null; }
        }

        public IBrowserMarkManager BrowserMarkManager
        {
            get { return null; }
        }

        public IBrowserHistoryManager BrowserHistoryManager
        {
            get { return null; }
        }

        public INotesManager NotesManager
        {
            get { return null; }
        }

        public IRingtoneManager RingtoneManager
        {
            get { return null; }
        }

        public IRecordingManager RecordingManager
        {
            get { return null; }
        }

        public IVoicemailManager VoicemailManager
        {
            get { return null; }
        }

        public IReminderManager ReminderManager
        {
            get { return null; }
        }

        IAppDocumentManager IMobileDevice.AppDocumentManager
        {
            get { return null; }
        }

        public IWhatsappManager WhatsappManager
        {
            get { return null; }
        }

        public IWeChatManager WeChatManager
        {
            get { return null; }
        }

        public IAppListManager AppListManager
        {
            get { return null; }
        }

        public Bitmap GetScreenshot()
        {
            return null;
        }

        /// <summary>
        /// Returns the same SocketConnection as the public Connection property, typed as
        /// IDeviceConnection.
        /// </summary>
        IDeviceConnection IMobileDevice.Connection
        {
            get
            {
                return this.connection;
            }
        }

        public SocketConnection Connection
        {
            get
            {
                return this.connection;
            }
        }
        /// <summary>
        /// Reported as present whatever the connection state.
        /// </summary>
        public bool IsStorageExists
        {
            get { return true; }
        }

        public IDeviceInfo DeviceInfo
        {
            get { return deviceInfo; }
        }

        public IFileManager FileManager
        {
            get { return null; }
        }

        public ISmsManager SmsManager
        {
            get { return null; }
        }

        public IPhotoManager PhotoManager
        {
            get { return null; }
        }
        #endregion

        IFileTransferManager IMobileSocketDevice.FileTransferManager
        {
            get { return this.FileTransferManager; }
        }

        INoticeManager IMobileSocketDevice.NoticeManager
        {
            get { return this.NoticeManager; }
        }

        /// <summary>
        /// False while there is no connection; otherwise uses the connection's own flag.
        /// </summary>
        bool IMobileSocketDevice.HasFilePermission
        {
            get { return connection != null && connection.HasFilePermission; }
        }

        bool IMobileSocketDevice.HasNotifyPermission
        {
            get { return connection != null && connection.HasNotifyPermission; }
        }

        /// <summary>
        /// openSetting is passed through to the connection; the result is false when there is no
        /// connection.
        /// </summary>
        bool IMobileSocketDevice.CheckNotifyPermission(bool openSetting)
        {
            return connection != null && connection.CheckNotifyPermission(openSetting);
        }

        /// <summary>
        /// Null until a Connected event with a PSN arrives; the explicit interface version below
        /// returns the same instance.
        /// </summary>
        public Dictionary<string, IAppInfo> AppDic
        {
            get
            {
                return appDic;
            }
        }

        Dictionary<string, IAppInfo> IMobileSocketDevice.AppDic
        {
            get
            {
                return this.appDic;
            }
        }
    }
}
