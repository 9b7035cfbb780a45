/*
 * Clears the device's /iTunes_Control/iTunes directory when it exists and then runs the base
 * class's automatic database repair, returning its result; the task is built for the iTunes sync
 * data class.
 */
using ZALRELIN.Device.IOS.Protocols;

namespace ZALRELIN.Device.IOS.MediaCheck
{
    class RepairAirTraff : AirTraffSyncTask
    {
        public RepairAirTraff(AMDevice device, TransactionTask[] tasks,
            SyncCompletedHandler completed, object userState)
            : base(device, tasks, AirSyncDataClass.iTunes,
            completed, userState)
        {
        }

        protected override bool OnWork(object workUserState)
        {
            if (device.FileService.DirectoryExists("/iTunes_Control/iTunes"))
            {

                device.FileService.DeleteDirectory("/iTunes_Control/iTunes");
            }

            return base.AutoRepairDB();
        }
    }
}
