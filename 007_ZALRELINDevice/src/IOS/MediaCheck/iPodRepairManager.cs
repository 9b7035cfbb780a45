/*
 * Provides the iPod counterpart of media database checking and repair. Each call creates a check
 * or repair task for the PodDevice, starts it and returns it while it runs. The class also holds
 * the iPod database locations as static paths.
 */
using ZALRELIN.Device.IOS.Medias;
using ZALRELIN.Device.IOS;


namespace ZALRELIN.Device.IOS.MediaCheck
{
    class iPodRepairManager : IMediaDBRepairManager
    {
        PodDevice device;

        public iPodRepairManager(PodDevice device)
        {
            this.device = device;
        }

        #region IMediaDBRepairManager 成员

        public IAsyncTask Check(SyncCompletedHandler completed, object userState)
        {
            iPodMediaDBCheckTask task = new iPodMediaDBCheckTask(device, completed, userState);
            task.Start();
            return task;
        }

        /// <summary>
        /// As on iOS, repairtype is the MediaDBCheckResult flag set that selects what the repair
        /// task does.
        /// </summary>
        public IAsyncTask Repair(MediaDBCheckResult repairtype, SyncCompletedHandler completed, object userState)
        {
            iPodMediaDBRepairTask task = new iPodMediaDBRepairTask(device, repairtype, completed, userState);
            task.Start();
            return task;
        }

        #endregion

        /// <summary>
        /// These paths are relative to the iPod's disk, unlike the absolute device paths on iOS.
        /// </summary>
        public static string IPOD_CDBPATH = "iPod_Control/iTunes/iTunesCDB";
        public static string IPOD_DBPATH = "iPod_Control/iTunes/iTunesDB";
        public static string IPOD_SDPATH = "iPod_Control/iTunes/iTunesSD";
        public static string IPOD_DBDIR = "iPod_Control/iTunes/iTunes Library.itlp";
        /// <summary>
        /// The readonly modifier stops the array reference from being replaced, although its
        /// elements can still be changed.
        /// </summary>
        public static readonly string[] DBNameArray = new string[] { "Dynamic.itdb", "Extras.itdb", "Genius.itdb",
                                        "Library.itdb", "Locations.itdb", "Locations.itdb.cbk" };
    }
}
