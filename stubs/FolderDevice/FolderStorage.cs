// Stands for a phone: the memory and card sizes of the stand-in device (device.json "capacity"; used = size of storage/ and sdcard/) and its ringtone settings (settings.json).
using System;
using System.IO;

namespace ZALRELIN.Device.Stubs
{
    public class FolderStorageSpaceInfo : IStorageSpaceInfo
    {
        public string Name { get; set; }
        public long Total { get; set; }
        public long Used { get; set; }
        public StoreMedium StoreMedium { get; set; }
        public string RootPath { get; set; }
        public StorageMountState MountState { get { return StorageMountState.Mounted; } }
        public bool CanWrite { get { return true; } }

        /// <summary>The free room of the store this storage lies in.</summary>
        public long Available { get; set; }
    }

    /// <summary>
    /// Each storage as device.json "capacity" says: Memory is the phone's store ("total"), holding storage/. Card is the
    /// shared storage in that store: on Android of the store's size (009 takes equal sizes as one store) and without a
    /// root of its own (009 would list storage/ again as an SD card), on an iPhone, whose Memory and Card 009 adds up,
    /// of no size of its own, holding storage/ (009 lists a phone that is not Android from its Card); both have the
    /// store's free room. ExternalCard is the memory card "card" gives, the folder sdcard/; none without "card".
    /// </summary>
    public class FolderStorageSpaceInfos : ReadSync, IStorageSpaceInfos
    {
        private readonly FolderStore store;
        private FolderStorageSpaceInfo memory;
        private FolderStorageSpaceInfo card;
        private FolderStorageSpaceInfo externalCard;

        public FolderStorageSpaceInfos(FolderStore store)
        {
            this.store = store;
            Measure();
        }

        public event EventHandler MountedChanged;

        public IStorageSpaceInfo Memory { get { return memory; } }

        public IStorageSpaceInfo Card { get { return card; } }

        public IStorageSpaceInfo ExternalCard { get { return externalCard; } }

        protected override bool OnLoad(AsyncTask task, object userState)
        {
            Measure();
            return true;
        }

        private void Measure()
        {
            CapacityJson capacity = store.Info.Capacity ?? new CapacityJson();
            long used = FolderStore.DirectorySize(store.StorageDir);
            long free = Math.Max(capacity.Total - used, 0);
            string root = store.DeviceRoot;
            memory = new FolderStorageSpaceInfo { Name = "Memory", Total = capacity.Total, Used = used, Available = free, StoreMedium = StoreMedium.Memory, RootPath = store.IsIOS ? string.Empty : root };
            card = new FolderStorageSpaceInfo { Name = "Card", Total = store.IsIOS ? 0 : capacity.Total, Used = store.IsIOS ? 0 : used, Available = free, StoreMedium = StoreMedium.SDCard, RootPath = store.IsIOS ? root : string.Empty };
            if (capacity.Card > 0 && Directory.Exists(store.Root))
                Directory.CreateDirectory(store.CardDir);
            long cardUsed = FolderStore.DirectorySize(store.CardDir);
            externalCard = new FolderStorageSpaceInfo { Name = "ExternalCard", Total = capacity.Card, Used = cardUsed, Available = Math.Max(capacity.Card - cardUsed, 0), StoreMedium = StoreMedium.ExternalSDCard, RootPath = capacity.Card > 0 ? FolderStore.CardRoot : string.Empty };
        }
    }

    public class SettingsJson
    {
        public string Ringtone { get; set; }
        public string Notification { get; set; }
        public string Alarm { get; set; }
    }

    /// <summary>The ringtone choices of settings.json.</summary>
    public class FolderSoundSetting : ISoundSetting
    {
        private const string FileName = "settings.json";
        private readonly FolderStore store;
        private readonly SettingsJson json;

        public FolderSoundSetting(FolderStore store)
        {
            this.store = store;
            json = store.Read<SettingsJson>(FileName);
        }

        public string CallRingtone
        {
            get { return json.Ringtone; }
            set { json.Ringtone = value; }
        }

        public string ReminderAlertRingtone
        {
            get { return json.Notification; }
            set { json.Notification = value; }
        }

        public string CalendarAlartRingtone
        {
            get { return json.Alarm; }
            set { json.Alarm = value; }
        }

        public IAsyncTask Save(SyncCompletedHandler completed, object userState)
        {
            return FolderStore.Run(delegate (AsyncTask task)
            {
                store.Write(FileName, json);
                return true;
            }, completed, userState);
        }
    }

    public class FolderDeviceSettings : IDeviceSettings
    {
        private readonly FolderSoundSetting soundSetting;

        public FolderDeviceSettings(FolderStore store)
        {
            soundSetting = new FolderSoundSetting(store);
        }

        public ISoundSetting SoundSetting { get { return soundSetting; } }
    }
}
