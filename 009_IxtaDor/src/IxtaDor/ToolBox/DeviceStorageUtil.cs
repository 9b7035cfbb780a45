/*
 * Tracks the free space on a device's card and external card, and picks which one a file of a
 * given size should be copied to. ReGetDeviceStorage must run first: it stores the device and
 * loads both free-space figures. GetRootPath then chooses by those cached figures, the
 * sync-to-card setting and a 50 MiB reserve. It deducts each chosen file from the cached figure,
 * so successive picks take earlier ones into account without reloading.
 */
using ZALRELIN.Device;

namespace IxtaDor.ToolBox
{
    public class DeviceStorageUtil
    {

        /// <summary>
        /// Cached free bytes. They start at 0, are refreshed only by ReGetDeviceStorage and are
        /// decremented by GetRootPath.
        /// </summary>
        private long exCardAvailableSpace = 0;
        private long cardAvailableSpace = 0;

        public DeviceStorageUtil()
        {
        }

        public long ExCardAvailableSpace
        {
            get { return exCardAvailableSpace; }
            set { exCardAvailableSpace = value; }
        }

        public long CardAvailableSpace
        {
            get { return cardAvailableSpace; }
            set { cardAvailableSpace = value; }
        }

        private IMobileDevice device;

        #region StorageInfo

        public void ReGetDeviceStorage(IMobileDevice device)
        {
            this.device = device;
            // Waits on the load, with 20000 passed to WaitDone, before reading the Card and
            // ExternalCard values.
            device.StorageInfos.Load(null, null).WaitDone(20000);

            // When a storage is missing, its cached value keeps its previous figure and is not
            // reset to 0.
            if (device.StorageInfos.Card != null)
            {
                cardAvailableSpace = device.StorageInfos.Card.Available;
            }
            if (device.StorageInfos.ExternalCard != null)
            {
                exCardAvailableSpace = device.StorageInfos.ExternalCard.Available;
            }
        }

        /// <summary>
        /// path on phone
        /// </summary>
        /// <param name="filesize"></param>
        /// <returns></returns>
        public string GetRootPath(long filesize, out string cardType)
        {
            cardType = "Internal";
            if (device == null)
            {
                return string.Empty;
            }
            string card_path = string.Empty;
            // The card qualifies only if more than 50 MiB (52,428,800 bytes) would remain after
            // the file. For example, 100 MiB free and a 40 MiB file leaves 60 MiB, so the card
            // qualifies.
            if (device.StorageInfos.Card != null && (cardAvailableSpace - filesize > 50 * 1024 * 1024))
            {
                card_path = device.StorageInfos.Card.RootPath;
            }
            // The external card is tried when card sync is off, or when it is on but the card
            // didn't qualify.
            if (!TGConfig.AppConfig.DeviceMediaPath.SyncToDeviceCard ||
                (TGConfig.AppConfig.DeviceMediaPath.SyncToDeviceCard && string.IsNullOrEmpty(card_path)))
            {
                if (device.StorageInfos.ExternalCard != null &&
                    !string.IsNullOrEmpty(device.StorageInfos.ExternalCard.RootPath) &&
                    (exCardAvailableSpace - filesize) > 50*1024*1024)
                {
                    card_path = device.StorageInfos.ExternalCard.RootPath;
                    // Deducts the file plus 1 MiB so that the next call sees the reduced space.
                    exCardAvailableSpace -= filesize + 1 * 1024 * 1024;
                    cardType = "External";
                    return card_path;
                }
            }
            // This line is also reached when card_path is empty, and the card figure is still
            // reduced. Continuing the example, 100 − 41 leaves 59 MiB, so a second 40 MiB file
            // would leave 19 MiB and the card no longer qualifies.
            cardAvailableSpace -= filesize + 1 * 1024 * 1024;
            cardType = "CardType";
            return card_path;
        }

        #endregion
    }
}
