/*
 * Reports storage sizes for the socket device by measuring the local drive that holds the device's
 * scan folder. It creates three StorageSpaceInfo entries for phone memory, card and external card.
 * OnLoad, which overrides the ReadSync load step, finds the drive under SocketDevice.ScanSavePath
 * and copies that drive's figures into all three entries, so every entry describes the same PC
 * disk.
 */
using System;
using System.IO;
using ZALRELIN.Device.Base;

namespace ZALRELIN.Device.SocketDevice
{
    internal class StorageSpaceInfos :ReadSync, IStorageSpaceInfos, IMobileReadSync
    {
        SocketDevice device;
        StorageSpaceInfo memory;
        StorageSpaceInfo card;
        StorageSpaceInfo externalCard;

        public StorageSpaceInfos(SocketDevice device)
        {
            this.device = device;
            memory = new StorageSpaceInfo(StoreMedium.Memory, "Phone");
            card = new StorageSpaceInfo(StoreMedium.SDCard, "Card");
            externalCard = new StorageSpaceInfo(StoreMedium.ExternalSDCard, "ExternalCard");
        }

        public IStorageSpaceInfo Memory
        {
            get { return this.memory; }
        }

        public IStorageSpaceInfo Card
        {
            get { return this.card; }
        }

        public IStorageSpaceInfo ExternalCard
        {
            get { return this.externalCard; }
        }

        #region IDeviceStorageInfos members

        public event EventHandler MountedChanged;

        void OnMousetedChanged()
        {
            if (this.MountedChanged != null)
                this.MountedChanged(this, System.EventArgs.Empty);
        }

        /// <summary>
        /// Returns false and keeps the earlier figures when the drive is not ready. For example, a
        /// drive with 500 GB total and 200 GB available sets Available to 200 GB, Total to 500 GB
        /// and Used to 300 GB on each entry.
        /// </summary>
        protected override bool OnLoad(AsyncTask task, object userState)
        {
            bool result = false;
            // The folder path is wrapped in a FileInfo so that Directory gives its parent; for
            // example, D:\ScanSDCard gives D:\.
            FileInfo path = new FileInfo(device.ScanSavePath);
            DriveInfo info = FindBackupDrive(path.Directory);
            if (info.IsReady)
            {
                card.Available = info.AvailableFreeSpace;
                card.Total = info.TotalSize;
                card.Used = info.TotalSize - info.AvailableFreeSpace;


                memory.Available = info.AvailableFreeSpace;
                memory.Total = info.TotalSize;
                memory.Used = info.TotalSize - info.AvailableFreeSpace;


                externalCard.Available = info.AvailableFreeSpace;
                externalCard.Total = info.TotalSize;
                externalCard.Used = info.TotalSize - info.AvailableFreeSpace;
                result = true;
            }
            return result;
        }

        /// <summary>
        /// Maps every drive by name, then walks up from dirInfo through its parents until a full
        /// name equals a drive root such as C:\. If none matches, it builds a DriveInfo from the
        /// path's root name.
        /// </summary>
        static DriveInfo FindBackupDrive(DirectoryInfo dirInfo)
        {
            DriveInfo drive = null;
            System.Collections.Generic.Dictionary<string, DriveInfo> dirs = new System.Collections.Generic.Dictionary<string, DriveInfo>();

            foreach (DriveInfo d in DriveInfo.GetDrives())
            {
                dirs[d.Name] = d;
            }
            DirectoryInfo dir = dirInfo;
            while (dir != null)
            {
                if (dirs.TryGetValue(dir.FullName, out drive))
                    break;
                dir = dir.Parent;
            }
            if (drive == null)
            {
                drive = new DriveInfo(dirInfo.Root.Name);
            }
            return drive;
        }
        #endregion
    }
}
