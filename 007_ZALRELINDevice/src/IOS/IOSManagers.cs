using System;

namespace ZALRELIN.Device.IOS
{
    /// <summary>The managers of an iPhone that are not part of IMobileDevice.</summary>
    public class IOSManagers
    {
        public IOSManagers(IMobileDevice device)
        {
            ITunesManager = new ITunesManager(device);
        }

        public ITunesManager ITunesManager { get; private set; }
    }

    /// <summary>What iTunes keeps for the iPhone: its backups.</summary>
    public class ITunesManager
    {
        private readonly IMobileDevice device;

        public ITunesManager(IMobileDevice device)
        {
            this.device = device;
        }

        /// <summary>
        /// Reads, before a backup, whether the device encrypts its backups (device info "WillEncrypt", kept in
        /// WillEncrypt); the task fails when the device is not online.
        /// </summary>
        public IAsyncTask CheckEncryBeforeBackup(SyncCompletedHandler completed, object userState)
        {
            AsyncTask task = new AsyncTask((AsyncTaskWorkCallback)delegate (AsyncTask t, object state)
            {
                if (!device.Connection.IsOnline || !t.ExecuteTask(device.DeviceInfo.Load(null, null)))
                    return false;
                IDeviceInfoDictionary info = device.DeviceInfo.DeviceInfoDict;
                WillEncrypt = info != null && info.ContainsKey("WillEncrypt") && Convert.ToBoolean(info["WillEncrypt"]);
                return true;
            }, null, completed, userState);
            task.Start();
            return task;
        }

        /// <summary>Whether the device's backups are encrypted, as the last check read it.</summary>
        public bool WillEncrypt { get; private set; }
    }
}
