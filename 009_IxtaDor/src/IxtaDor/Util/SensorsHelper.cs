/*
 * Wraps the SensorsEvent tracker. InitSensors configures and starts the tracker and sends a
 * profile event. TrackerEvent sends named events tagged with the current device's serial number,
 * or with the Start event type when no device is connected. UpdateUserValues, AddDevicesInfo and
 * FlushSensorn forward to the matching SensorsEvent calls.
 */
using System;
using System.Collections.Generic;
using Syromex.DraveBex.Common.SensorsTracker;

namespace IxtaDor.Util
{
    /// <summary>
    ///     Sensors debug tracker.
    /// </summary>
    public class SensorsHelper
    {
        #region Sensors API

        public static void InitSensors(string appName, string filepath, string clientSign,
            string psource, string url,
            string tid, string uid, string pid, string pver, string pbrand, string plang,
            bool is_login, DateTime firstVisitTimeUtc, bool is_first_use, string user_type)
        {
            SensorsEvent.InitSensors(appName, filepath, clientSign, psource, url, tid, uid, pid, pver, pbrand, plang,
                is_login, firstVisitTimeUtc, is_first_use, user_type);
            // Starts the tracker with arguments 1 and 1000 once it is configured, then immediately
            // sends a Profile event with an empty name and no data.
            SensorsEvent.StartSensors(1, 1000);
            SensorsEvent.TrackerEvent(EventType.Profile, "", null);
        }

        /// <summary>
        /// Tracker events.
        /// </summary>
        /// <param name="sensorsEvent">SensorsEvent name.</param>
        /// <param name="key">Key of the single event value; when empty no event data is sent.</param>
        /// <param name="value">Event value for the key.</param>
        public static void TrackerEvent(string sensorsEvent, string key, object value)
        {
            // A null or empty key sends the event with no data, rather than a dictionary with an
            // empty key.
            if (string.IsNullOrEmpty(key))
            {
                TrackerEvent(sensorsEvent, null);
                return;
            }
            // Wraps the single pair in a one-entry dictionary and passes it to the overload below.
            TrackerEvent(sensorsEvent, new Dictionary<string, object> {{key, value}});
        }

        public static void TrackerEvent(string sensorsEvent, Dictionary<string, object> extractData = null)
        {
            // Any exception from tracking is caught and discarded, including one from a device
            // whose DeviceInfo is null. Tracking therefore never interrupts the caller.
            try
            {
                // Events are attributed to the connected device's serial number when a device
                // exists; otherwise EventType.Start is passed in its place.
                if (MainForm.CurrentDevice != null)
                {
                    SensorsEvent.TrackerEvent(MainForm.CurrentDevice.DeviceInfo.SerialNumber, sensorsEvent, extractData);
                }
                else
                {
                    SensorsEvent.TrackerEvent(EventType.Start, sensorsEvent, extractData);
                }
            }
            catch (Exception)
            {

            }
        }

        public static void UpdateUserValues(Dictionary<string, object> updatesValues)
        {
            // The same dictionary updates both the dynamic values and the user properties, and
            // then a Profile event follows, as in InitSensors.
            SensorsEvent.UpdateDynamicValues(updatesValues);
            SensorsEvent.UpdateUserProperties(updatesValues);
            SensorsEvent.TrackerEvent(EventType.Profile, "", null);
        }

        public static void AddDevicesInfo(string deviceSerialno, SensorsEvent.DeviceInfoValues deviceInfoValues)
        {
            SensorsEvent.AddDeviceInfo(deviceSerialno, deviceInfoValues);
        }
        
        public static void FlushSensorn()
        {
            SensorsEvent.Flush();
        }
        #endregion
    }
}
