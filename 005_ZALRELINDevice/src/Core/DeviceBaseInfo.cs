using System;

namespace ZALRELIN.Device
{
    /// <summary>
    /// What is known of a device before it connects.
    /// </summary>
    public interface IDeviceBaseInfo
    {
        string Id { get; }

        string DisplayName { get; }

        MobilePlatformID OSPlatform { get; }

        string LargeIcon { get; }
    }

    /// <summary>
    /// The bus node of a USB device.
    /// </summary>
    public interface IUSBDeviceBaseInfo
    {
        UsbDeviceNode DeviceNode { get; }
    }

    /// <summary>
    /// A device's node on the bus: its portable-device name and vendor id.
    /// </summary>
    public class UsbDeviceNode
    {
        public string WpdName { get; set; }

        public int VID { get; set; }

        public int PID { get; set; }
    }

    /// <summary>
    /// Base info of a device seen on a bus; it carries the bus node.
    /// </summary>
    public class USBDeviceBaseInfo : IUSBDeviceBaseInfo
    {
        private readonly UsbDeviceNode deviceNode = new UsbDeviceNode();

        public UsbDeviceNode DeviceNode
        {
            get { return deviceNode; }
        }
    }

    /// <summary>
    /// Identity of a device as its connection knows it. OSVersion is a <see cref="Version"/>
    /// here, unlike <see cref="IDeviceInfo.OSVersion"/>.
    /// </summary>
    public class DeviceBaseInfo : USBDeviceBaseInfo, IDeviceBaseInfo
    {
        private readonly string id;
        private readonly MobilePlatformID osPlatform;
        private readonly string osVersion;

        public DeviceBaseInfo(string id, string friendlyName, string model, string brand, string manufacturer, string psn, MobilePlatformID osPlatform, string osVersion, string serialNumber, bool isNormalMode)
        {
            this.id = id;
            FriendlyName = friendlyName;
            Model = model;
            Brand = brand;
            Manufacturer = manufacturer;
            PSN = psn;
            this.osPlatform = osPlatform;
            this.osVersion = osVersion;
            SerialNumber = serialNumber;
            WorkingMode = isNormalMode ? DeviceWorkingMode.Normal : DeviceWorkingMode.Recovery;
        }

        public string Id
        {
            get { return id; }
        }

        public string FriendlyName { get; set; }

        public string Model { get; set; }

        public string Brand { get; set; }

        public string Manufacturer { get; set; }

        /// <summary>
        /// The product serial number that names the device in caches.
        /// </summary>
        public string PSN { get; set; }

        public string SerialNumber { get; set; }

        public MobilePlatformID OSPlatform
        {
            get { return osPlatform; }
        }

        /// <summary>
        /// The OS version; 0.0 when the version string does not parse.
        /// </summary>
        public Version OSVersion
        {
            get
            {
                Version version;
                if (!string.IsNullOrEmpty(osVersion) && Version.TryParse(osVersion, out version))
                {
                    return version;
                }
                int major;
                if (int.TryParse(osVersion, out major))
                {
                    return new Version(major, 0);
                }
                return new Version(0, 0);
            }
        }

        public string OSVersionText
        {
            get { return osVersion; }
        }

        public DeviceWorkingMode WorkingMode { get; set; }

        public string LargeIcon { get; set; }

        /// <summary>
        /// The friendly name, else the model, else the id.
        /// </summary>
        public string DisplayName
        {
            get
            {
                if (!string.IsNullOrEmpty(FriendlyName))
                {
                    return FriendlyName;
                }
                if (!string.IsNullOrEmpty(Model))
                {
                    return Model;
                }
                return id;
            }
        }
    }
}
