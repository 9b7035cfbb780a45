/*
 * Exposes protocol checking and repair for an iOS device. Each method builds a task on the
 * device's BaseDevice, starts it and returns it while it runs, and the outcome arrives through the
 * completion handler.
 */
using ZALRELIN.Common;
using ZALRELIN.Device;
using ZALRELIN.Device.IOS.Protocols;

namespace ZALRELIN.Device.MediaRepair.Protocols
{
    class SyncProtocolsRepairManager : ISyncProtocolsRepairManager
    {
        IOS.IOSDevice Device;

        public SyncProtocolsRepairManager(IOS.IOSDevice device)
        {
            Device = device;
        }
        #region ISyncProtocolsRepairManager 成员

        public IAsyncTask Check(SyncCompletedHandler completed, object userState)
        {
            CheckProtocolsTask task = new CheckProtocolsTask(Device.BaseDevice, completed, userState);
            task.Start();
            return task;
        }

        /// <summary>
        /// Repair takes no check result, so it issues the restart request regardless of what Check
        /// found.
        /// </summary>
        public IAsyncTask Repair(SyncCompletedHandler completed, object userState)
        {
            RepairProtocolsTask task = new RepairProtocolsTask(Device.BaseDevice, completed, userState);
            task.Start();
            return task;
        }

        #endregion
    }
}
