/*
 * Bit values naming which sync protocols failed, with Success as zero, plus an interface pairing
 * asynchronous check and repair tasks.
 */
using System.Reflection;

namespace ZALRELIN.Device.MediaRepair
{
    [Obfuscation]
    public enum SyncProtocolsError
    {
		Success = 0,
		FileProtocolError = 0x0002,
		MediaProtocolError = 0x0004,
        BackupProtocolError = 0x0008,
		AppProtocolError = 0x0010
    }

    public interface ISyncProtocolsRepairManager
    {
        IAsyncTask Check(SyncCompletedHandler completed, object userState);
        IAsyncTask Repair(SyncCompletedHandler completed, object userState);
    }
}
