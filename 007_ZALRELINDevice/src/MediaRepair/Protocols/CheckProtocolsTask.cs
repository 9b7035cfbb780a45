/*
 * Probes whether sync-related services on the device can be started, in a fixed order:
 * com.apple.afc, com.apple.atc and com.apple.mobilebackup2, then installation_proxy and
 * springboardservices. The probes form an else-if chain, so checking stops at the first service
 * that fails, and only its flag and ErrorText are recorded. OnWork returns false whenever
 * ErrorCode ends up non-zero.
 */
using ZALRELIN.Device;
using ZALRELIN.Device.IOS.Protocols;
using ZALRELIN.Common;
using ZALRELIN.Device.IOS.Utilities;

namespace ZALRELIN.Device.MediaRepair.Protocols
{
    class CheckProtocolsTask : AsyncTask
    {
        private AMDevice Device;
        SyncProtocolsError CheckResult;

        public CheckProtocolsTask(AMDevice device, SyncCompletedHandler completed, object userstate)
            : base(completed, userstate)
        {
            Device = device;
        }

        protected override bool OnWork(object userstate)
        {
            CheckResult = SyncProtocolsError.Success;

            // For example, if com.apple.atc fails, CheckResult gets MediaProtocolError, ErrorText
            // becomes "MediaProtocolError", and the backup and app services are not probed.
            if (!CheckProtocol("com.apple.afc"))
            {
                CheckResult |= SyncProtocolsError.FileProtocolError;
                ErrorText = "FileProtocolError";
            }
            else if (!CheckProtocol("com.apple.atc"))
            {
                CheckResult |= SyncProtocolsError.MediaProtocolError;
                ErrorText = "MediaProtocolError";
            }
            else if (!CheckProtocol("com.apple.mobilebackup2"))
            {
                CheckResult |= SyncProtocolsError.BackupProtocolError;
                ErrorText = "BackupProtocolError";
            }
            else if (!CheckProtocol("com.apple.mobile.installation_proxy") || !CheckProtocol("com.apple.springboardservices"))
            {
                CheckResult |= SyncProtocolsError.AppProtocolError;
                ErrorText = "AppProtocolError";
            }

            ErrorCode = (int)CheckResult;
            if (ErrorCode != 0)
            {
                return false;
            }
            return true;
        }

        private bool CheckProtocol(string protocolname)
        {
            bool res;
            if (!string.IsNullOrEmpty(protocolname))
            {
                // Each probe waits one second first, so a pass in which every service starts takes
                // at least five seconds.
                Sleep(1000);

                using (Service service = new Service(Device, protocolname))
                {
                    res = service.Start();
                }
            }
            else
            {
                Loger.WriteLine("CheckProtocol failed: " + protocolname, LogLevel.Error);
                return false;
            }
            return res;
        }
    }
}
