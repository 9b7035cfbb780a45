// Stands for a phone: a stand-in Android or iOS device whose data is a folder (device.json, storage/ and JSON files).
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using ZALRELIN.Device.IOS;
using ZALRELIN.Device.IOS.Protocols;

namespace ZALRELIN.Device.Stubs
{
    /// <summary>A device folder as a phone: every manager reads and writes the folder.</summary>
    public class FolderMobileDevice : IMobileDevice, IMobileRestoreMode
    {
        private readonly FolderStore store;
        private readonly FolderDeviceConnection connection;
        private readonly FolderDeviceInfo info;
        private readonly FolderMediaLibManager mediaManager;
        private readonly FolderVideoManager videoManager;
        private readonly FolderPhotoManager photoManager;
        private readonly FolderContactManager contactManager;
        private readonly FolderSmsManager smsManager;
        private readonly FolderFileManager fileManager;
        private readonly FolderAppManager appManager;
        private readonly FolderStorageSpaceInfos storageInfos;
        private readonly FolderDeviceSettings settings;
        private readonly FolderStatistics statistics;
        private readonly FolderDaemonManager daemonManager = new FolderDaemonManager();

        public FolderMobileDevice(string folder)
        {
            store = new FolderStore(folder);
            DeviceJson json = store.Info;
            DeviceBaseInfo baseInfo = new DeviceBaseInfo(json.Id, json.Name, json.Model, json.Brand, json.Manufacturer, json.Psn,
                store.IsPod ? MobilePlatformID.iPod : store.IsPodTouch ? MobilePlatformID.iPodTouch : store.IsIOS ? MobilePlatformID.iOS : MobilePlatformID.Android, json.OsVersion, json.Serial, true);
            connection = new FolderDeviceConnection(store, baseInfo);
            info = new FolderDeviceInfo(store, baseInfo);
            FolderMediaLibrary library = new FolderMediaLibrary(store);
            mediaManager = new FolderMediaLibManager(library);
            videoManager = new FolderVideoManager(library);
            photoManager = new FolderPhotoManager(store);
            contactManager = new FolderContactManager(store);
            smsManager = new FolderSmsManager(store);
            fileManager = new FolderFileManager(store);
            appManager = new FolderAppManager(store);
            storageInfos = new FolderStorageSpaceInfos(store);
            settings = new FolderDeviceSettings(store);
            statistics = new FolderStatistics(this);
        }

        /// <summary>The device of a folder; an iOS (iPod) device comes as an IOSDevice (PodDevice) whose Apple link works on storage/.</summary>
        public static IMobileDevice Create(string folder)
        {
            FolderMobileDevice device = new FolderMobileDevice(folder);
            FolderStore store = device.store;
            if (!store.IsIOS)
                return device;
            DeviceJson json = store.Info;
            AMDevice link = new AMDevice(store.StorageDir, json.Id, json.ProductType, device.info.OSVersionCode, json.Name, json.BrokenServices);
            if (store.IsPod)
                return new PodDevice(device, link);
            return new IOSDevice(device, link);
        }

        public FolderStore Store { get { return store; } }

        public IDeviceConnection Connection { get { return connection; } }

        public IDeviceInfo DeviceInfo { get { return info; } }

        /// <summary>From device.json "capabilities", else contacts, SMS, files, apps, photo, music, video, screenshot, contacts restore mode and (iOS only) ringtone.</summary>
        public DeviceCapacitabilities Capacitabilities
        {
            get
            {
                if (store.Info.Capabilities.HasValue)
                    return store.Info.Capabilities.Value;
                return DeviceCapacitabilities.ContactManager | DeviceCapacitabilities.SmsManager | DeviceCapacitabilities.FileManager
                    | DeviceCapacitabilities.Apps | DeviceCapacitabilities.Photo | DeviceCapacitabilities.Music | DeviceCapacitabilities.Video
                    | (store.IsIOS ? DeviceCapacitabilities.Ringtone : DeviceCapacitabilities.None) | DeviceCapacitabilities.ScreenShot | DeviceCapacitabilities.ContactsDatabaseRestoreMode;
            }
        }

        public bool IsStorageExists { get { return Directory.Exists(store.StorageDir); } }

        public IStorageSpaceInfos StorageInfos { get { return storageInfos; } }

        public IContactManager ContactManager { get { return contactManager; } }

        public IMediaLibManager MediaManager { get { return mediaManager; } }

        public IMusicManager MusicManager { get { return mediaManager; } }

        public IVideoManager VideoManager { get { return videoManager; } }

        public IRingtoneManager RingtoneManager { get { return mediaManager; } }

        public IPhotoManager PhotoManager { get { return photoManager; } }

        public IFileManager FileManager { get { return fileManager; } }

        public ISmsManager SmsManager { get { return smsManager; } }

        public IAppManager AppManager { get { return appManager; } }

        public IAppDocumentManager AppDocumentManager { get { return null; } }

        public IDeviceSettings Settings { get { return settings; } }

        public IDataStatistics Statistics { get { return statistics; } }

        public IDaemonManager DaemonManager { get { return daemonManager; } }

        /// <summary>The picture in screenshot.png; null when there is none.</summary>
        public Bitmap GetScreenshot()
        {
            string path = store.LocalPath("screenshot.png");
            if (!File.Exists(path))
                return null;
            using (Image image = Image.FromFile(path))
                return new Bitmap(image);
        }

        /// <summary>Contacts are written item by item, so restore mode needs nothing more.</summary>
        public bool EnterRestoreMode()
        {
            return true;
        }

        public bool LeaveRestoreMode(bool commit)
        {
            return true;
        }

        public void Dispose()
        {
            connection.Dispose();
        }

        public override string ToString()
        {
            return info.DisplayName;
        }
    }

    /// <summary>The device info of device.json.</summary>
    public class FolderDeviceInfo : DeviceInfo, IIOSDeviceInfo
    {
        private readonly FolderStore store;

        public FolderDeviceInfo(FolderStore store, DeviceBaseInfo baseInfo)
            : base(baseInfo)
        {
            this.store = store;
            HasRoot = store.Info.HasRoot;
        }

        protected override void OnLoad(IDictionary<string, object> info)
        {
            info["PSN"] = store.Info.Psn;
            info["Platform"] = store.Info.Platform;
            if (!string.IsNullOrEmpty(store.Info.ProductType))
                info["ProductType"] = store.Info.ProductType;
            if (store.Info.Capacity != null)
                info["TotalCapacity"] = store.Info.Capacity.Total;
        }

        // Song details edited on the computer reach an iPhone's media library; an Android phone has none.
        public bool SupportsAirTraffic
        {
            get { return OSPlatform == MobilePlatformID.iOS; }
        }
    }

    /// <summary>The helper program "running" on the stand-in phone.</summary>
    public class FolderDaemonManager : IDaemonManager
    {
        public Version Version { get { return new Version(1, 0); } }
    }

    /// <summary>Counts of the device's data: loading them loads the managers.</summary>
    public class FolderStatistics : IDataStatistics
    {
        private readonly IMobileDevice device;

        public FolderStatistics(IMobileDevice device)
        {
            this.device = device;
        }

        public IAsyncTask Load(SyncCompletedHandler completed)
        {
            return Load(completed, null);
        }

        public IAsyncTask Load(SyncCompletedHandler completed, object userState)
        {
            return FolderStore.Run(delegate (AsyncTask task)
            {
                return task.ExecuteTask(device.MediaManager.Load(null, null)) && task.ExecuteTask(device.PhotoManager.Load(null, null))
                    && task.ExecuteTask(device.ContactManager.Load(null, null)) && task.ExecuteTask(device.SmsManager.Threads.Load(null, null));
            }, completed, userState);
        }
    }
}
