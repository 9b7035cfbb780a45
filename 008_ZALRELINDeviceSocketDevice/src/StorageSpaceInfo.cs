
/*
 * Holds the name, medium, root path, sizes and mount state of one storage area. Name is set once
 * at construction from UnixPath.GetFileName of the root path, so a later change to RootPath does
 * not change it. Total, Available and Used are separate setters with no checks between them;
 * StorageSpaceInfos sets Used as Total minus Available. Mount state starts as Mounted and has no
 * setter.
 */
namespace ZALRELIN.Device.SocketDevice
{
    public class StorageSpaceInfo : IStorageSpaceInfo
    {
        string name;
        long total;
        long available;
        long used;
        StoreMedium storeMedium;
        StorageMountState mountState;
        string rootPath = string.Empty;

        public StorageSpaceInfo(StoreMedium storeMedium, string rootPath)
        {
            this.name = System.IO.UnixPath.GetFileName(rootPath);
            this.storeMedium = storeMedium;
            this.rootPath = rootPath;
            this.mountState = StorageMountState.Mounted;
        }

        #region IDeviceStorageInfo members

        public string Name
        {
            get { return this.name; }
        }

        public long Total
        {
            get
            {
                return this.total;
            }
            set
            {
                this.total = value;
            }
        }

        public long Available
        {
            get
            {
                return this.available;
            }
            set
            {
                this.available = value;
            }
        }

        public long Used
        {
            get
            {
                return this.used;
            }
            set
            {
                this.used = value;
            }
        }

        public StoreMedium StoreMedium
        {
            get { return this.storeMedium; }
        }

        public string RootPath
        {
            get
            {
                return rootPath;
            }
            set
            {
                rootPath = value;
            }
        }

        public StorageMountState MountState
        {
            get
            {
                return mountState;
            }
        }

        /// <summary>
        /// Always true; no check of the medium or mount state is made.
        /// </summary>
        public bool CanWrite
        {
            get
            {
                return true;
            }
        }
        #endregion
    }
}
