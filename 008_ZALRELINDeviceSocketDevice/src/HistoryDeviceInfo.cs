/*
 * Stored entry for a previously seen device; Fill copies its id, name and address list into a
 * SocketDeviceInfo.
 */
namespace ZALRELIN.Device.SocketDevice
{
    using System;
    using System.Collections.Generic;
    using System.Reflection;
    using Newtonsoft.Json;

    [Obfuscation(Exclude = true)]
    internal class HistoryDeviceInfo
    {
        public string DeviceID { get; set; }

        public string DeviceName { get; set; }

        public string ConnectInfo { get; set; }

        public DateTime CreateTime { get; set; }

        public DateTime ModifyTime { get; set; }

        public void Fill(SocketDeviceInfo deviceInfo)
        {
            deviceInfo.UUID = DeviceID;
            deviceInfo.Name = DeviceName;
            // ConnectInfo is a JSON list of int pairs; when it is null, the target's IPS is left
            // as it was.
            if (ConnectInfo != null)
            {
                deviceInfo.IPS = JsonConvert.DeserializeObject<List<KeyValuePair<int, int>>>(ConnectInfo);
            }
        }
    }
}
