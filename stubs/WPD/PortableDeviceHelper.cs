// Stands for the maker's Windows Portable Devices (MTP) wrapper: there is no MTP service on this machine, so no device opens and nothing is deleted.
using System.Collections.Generic;

namespace System.Windows.WPD
{
    /// <summary>A phone reached over MTP, named by its device id and serial.</summary>
    public class PortableDevice
    {
        public PortableDevice(string id, string serial)
        {
            Id = id;
            Serial = serial;
        }

        public string Id { get; private set; }

        public string Serial { get; private set; }
    }

    public static class PortableDeviceHelper
    {
        public static PortableDevice CreateDevice(string id, string serial)
        {
            return new PortableDevice(id, serial);
        }

        /// <summary>Deletes the items (paths relative to the storage) of the device; false, as no MTP service answers here.</summary>
        public static bool DeleteItem(PortableDevice device, List<string> paths)
        {
            return false;
        }
    }
}
