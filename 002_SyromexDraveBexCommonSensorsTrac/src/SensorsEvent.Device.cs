using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Syromex.DraveBex.Common.SensorsTracker
{
    /// <summary>
    /// Per-device properties: AddDeviceInfo records a device's values under its serial number, and the
    /// serial-number TrackerEvent sends a Track event whose device fields are that device's.
    /// </summary>
    public partial class SensorsEvent
    {
        /// <summary>
        /// The newer callers name the device properties as a nested type; it is the top-level one.
        /// </summary>
        public class DeviceInfoValues : global::Syromex.DraveBex.Common.SensorsTracker.DeviceInfoValues
        {
        }

        static Dictionary<string, DeviceInfoValues> deviceInfos = new Dictionary<string, DeviceInfoValues>();

        /// <summary>
        /// A later call for the same serial number replaces the earlier values.
        /// </summary>
        public static void AddDeviceInfo(string deviceSerial, DeviceInfoValues deviceInfoValues)
        {
            lock (lockobj)
            {
                deviceInfos[deviceSerial] = deviceInfoValues;
            }
        }

        /// <summary>
        /// Like TrackerEvent(EventType.Track, ...), with the device fields of the base set replaced by the
        /// values recorded for the serial number, when there are any.
        /// </summary>
        public static void TrackerEvent(string deviceSerial, string sensorsEvent, Dictionary<string, object> extractData)
        {
            try
            {
                lock (lockobj)
                {
                    Dictionary<string, object> data = new Dictionary<string, object>(dynamicValues);
                    DeviceInfoValues info;
                    if (deviceSerial != null && deviceInfos.TryGetValue(deviceSerial, out info))
                    {
                        foreach (var property in typeof(DeviceInfoValues).GetProperties())
                            data[property.Name] = property.GetValue(info);
                    }
                    if (extractData != null)
                    {
                        foreach (var kvp in extractData)
                            data.Add(kvp.Key, kvp.Value);
                    }
                    string jsonText = JsonConvert.SerializeObject(data, new JsonSerializerSettings()
                    {
                        StringEscapeHandling = StringEscapeHandling.EscapeNonAscii
                    });
                    SensorsAPI.DataEvent(EventType.Track, sensorsEvent, jsonText);
                }
            }
            catch (System.Exception e)
            {
                System.Diagnostics.Trace.WriteLine("TrackerEvent failed " + e.Message);
            }
        }
    }
}
