
/*
 * Groups a device with its info, connection, wipe manager and scan manager; only Device has a
 * setter.
 */
namespace ZALRELIN.Device
{
    public interface IWipeDevice
    {
        IMobileDevice Device
        {
            get;set;
        }

        IDeviceInfo DeviceInfo
        {
            get;
        }

        IDeviceConnection Connection
        {
            get;
        }

        IWipeManager WipeManager
        {
            get;
        }

        IScanManager ScanManager { get; }
    }
}
