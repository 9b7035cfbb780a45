namespace Syromex.DraveBex.Common.SensorsTracker
{
    /// <summary>
    /// Property names are snake_case because they are serialized as analytics field names.
    /// </summary>
    public class DeviceInfoValues
    {
        public string device_brand { get; set; }
        public string device_model { get; set; }
        public string device_system_type { get; set; }
        // phone/tablet
        public string device_type { get; set; }
        public string device_version { get; set; }
        // iPhone serial number; IOS UDID; Android device serial number; Windows TabletPC MachineGuid
        public string unique_deviceid { get; set; }//same deviceid
        // e.g. 15.13 GB
        public string device_capacity { get; set; }
        // e.g. 44,739,244 8Byte
        public long device_used_capacity { get; set; }
        public string device_resolution { get; set; }
        // e.g. MX; Samsung; UX49 HD - AU Torchlight 32G(Build/MXB48T)
        public string device_os { get; set; }
        // other information of connection
        public string connect_prop { get; set; }
    }
}
