using System.Collections.Generic;

namespace ZALRELIN.Device.Management
{
    /// <summary>
    /// A source of devices (a bus, a network, a stand-in): it lists the devices present now and
    /// tells when one comes or goes.
    /// </summary>
    public interface IDeviceProvider
    {
        event DeviceListChangedEventHandler DeviceInserted;

        event DeviceListChangedEventHandler DeviceRemoved;

        IEnumerable<IMobileDevice> GetDevices();
    }
}
