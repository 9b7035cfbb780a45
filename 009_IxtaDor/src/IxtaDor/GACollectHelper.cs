/*
 * Sends usage events through GATracker and remembers, for the life of the process, which devices
 * have already been counted. Device methods identify a device by its lowercased PSN and report
 * each event at most once per PSN. The connect funnel has two steps: AddDeviceToConnectingList
 * records attempts and CommitConnectedDevice reports successes, and CommitConnectingInfo then
 * reports the attempts that never succeeded. Errors while reading device info are swallowed, so
 * such a device is simply not counted.
 */
using Syromex.DataCollect;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace IxtaDor
{
    public class GACollectHelper
    {
        /// <summary>
        /// Each collection is created on first use and never cleared. There is no locking around
        /// them.
        /// </summary>
        private static Dictionary<string, ZALRELIN.Device.MobilePlatformID> ConnectingDeviceDic;
        private static List<string> CommitedDeviceList;
        private static List<string> UsbDebugDeviceList;
        private static List<string> AuthDeviceList;
        private static List<string> OpenedUsbDebugDeviceList;

        #region Main

        #region CollectDataByThread

        /// <summary>
        /// CollectDataByThread
        /// </summary>
        /// <param name="category"></param>
        /// <param name="collectDic"></param>
        public static void CollectDataByThread(string category, Dictionary<string, string> collectDic)
        {
            try
            {
                // Runs on the caller's thread and sends one event per entry. An exception is
                // logged and ends the loop, so later entries are not sent.
                if (string.IsNullOrEmpty(category) || collectDic == null || collectDic.Count == 0)
                {
                    return;
                }
                foreach (KeyValuePair<string, string> kv in collectDic)
                {
                    GATracker.Instance.TrackEvent(category, kv.Key, kv.Value);
                }
            }
            catch (Exception e)
            {
                ZALRELIN.Common.Loger.WriteLine("Start CollectData Thread Error:" + e.ToString(), ZALRELIN.Common.LogLevel.Error);
            }
        }
        #endregion

        public static void CollectData(string category, string key, string value)
        {
            // Category and key must be non-empty; the value is passed on as is, even when null or
            // empty.
            if (string.IsNullOrEmpty(category) || string.IsNullOrEmpty(key))
            {
                return;
            }
            GATracker.Instance.TrackEvent(category, key, value);
        }

        public static void CollectDataByPlatfrom(string category, string key, string value, ZALRELIN.Device.IMobileDevice device)
        {
            if (string.IsNullOrEmpty(category) || string.IsNullOrEmpty(key))
            {
                return;
            }
            // Example: an iPhone with category "Backup" and key "Start" sends category "iOSBackup"
            // and key "iOSStart".
            string platform = GetDevicePlatform(device);
            category = platform + category;
            key = platform + key;
            CollectData(category, key, value);
        }

        public static string GetDevicePlatform(ZALRELIN.Device.IMobileDevice device)
        {
            // "Unknown" is returned only when reading the platform throws. An unrecognized
            // platform gives an empty prefix from GetPlatform instead.
            string platform = "Unknown";
            try
            {
                platform = GetPlatform(device.Connection.DeviceInfo.OSPlatform);
            }
            catch
            {
            }
            return platform;
        }

        /// <summary>
        /// add connecting deviceinfo into ConnectingList
        /// </summary>
        /// <param name="device"></param>
        public static void AddDeviceToConnectingList(ZALRELIN.Device.IMobileDevice device)
        {
            // Records the platform seen first for each PSN; later calls for the same PSN change
            // nothing. A null PSN throws inside ToLower and is swallowed.
            try
            {
                if (device == null)
                {
                    return;
                }
                if (ConnectingDeviceDic == null)
                {
                    ConnectingDeviceDic = new Dictionary<string, ZALRELIN.Device.MobilePlatformID>();
                }
                string psn = device.Connection.DeviceInfo.PSN.ToLower();
                if (!string.IsNullOrEmpty(psn) && !ConnectingDeviceDic.ContainsKey(psn))
                {
                    ConnectingDeviceDic.Add(psn, device.Connection.DeviceInfo.OSPlatform);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// a device is really connected 
        /// </summary>
        /// <param name="device"></param>
        public static void CommitConnectedDevice(ZALRELIN.Device.IMobileDevice device)
        {
            // Sends both Connect1 and Connect_Success1 so a successful device counts in both
            // totals. Its PSN is also what makes CommitConnectingInfo skip it.
            try
            {
                if (device == null)
                {
                    return;
                }
                if (CommitedDeviceList == null)
                {
                    CommitedDeviceList = new List<string>();
                }

                string psn = device.Connection.DeviceInfo.PSN.ToLower();
                if (!string.IsNullOrEmpty(psn) && !CommitedDeviceList.Contains(psn))
                {
                    CommitedDeviceList.Add(psn);
                    string platform = GetPlatform(device.Connection.DeviceInfo.OSPlatform);
                    GATracker.Instance.TrackEvent("ConnectRate", platform + "Connect1", "");
                    GATracker.Instance.TrackEvent("ConnectRate", platform + "Connect_Success1", "");
                }
            }
            catch
            {

            }
        }
        /// <summary>
        /// screening unconnected device
        /// </summary>
        public static void CommitConnectingInfo()
        {
            // Each call sends Connect1 again for every recorded device that was never committed,
            // because neither collection is cleared.
            try
            {
                if (ConnectingDeviceDic != null)
                {
                    foreach (KeyValuePair<string, ZALRELIN.Device.MobilePlatformID> kv in ConnectingDeviceDic)
                    {
                        if (CommitedDeviceList == null || !CommitedDeviceList.Contains(kv.Key))
                        {
                            string platform = GetPlatform(kv.Value);
                            GATracker.Instance.TrackEvent("ConnectRate", platform + "Connect1", "");
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Trace.WriteLine("GA Error: " + e.Message);
            }
        }

        public static void CommitUsbDebugDevice(ZALRELIN.Device.IMobileDevice androidDevice)
        {
            // The list is created outside the try, so it exists even when reading the device
            // throws. Only Android devices are counted, once per PSN.
            if (UsbDebugDeviceList == null)
            {
                UsbDebugDeviceList = new List<string>();
            }
            try
            {
                if (androidDevice.Connection.DeviceInfo.OSPlatform == ZALRELIN.Device.MobilePlatformID.Android)
                {
                    string psn = androidDevice.Connection.DeviceInfo.PSN.ToLower();
                    if (!string.IsNullOrEmpty(psn) && !UsbDebugDeviceList.Contains(psn))
                    {
                        UsbDebugDeviceList.Add(psn);
                        GATracker.Instance.TrackEvent("ConnectRate", "Android_USBDebug", "");
                    }
                }
            }
            catch
            {

            }
        }

        public static void CommitUsbDebugOpenedDevice(ZALRELIN.Device.IMobileDevice androidDevice)
        {
            // Same once-per-PSN pattern as CommitUsbDebugDevice, for devices that have opened USB
            // debugging.
            if (OpenedUsbDebugDeviceList == null)
            {
                OpenedUsbDebugDeviceList = new List<string>();
            }
            try
            {
                if (androidDevice.Connection.DeviceInfo.OSPlatform == ZALRELIN.Device.MobilePlatformID.Android)
                {
                    string psn = androidDevice.Connection.DeviceInfo.PSN.ToLower();
                    if (!string.IsNullOrEmpty(psn) && !OpenedUsbDebugDeviceList.Contains(psn))
                    {
                        OpenedUsbDebugDeviceList.Add(psn);
                        GATracker.Instance.TrackEvent("ConnectRate", "Android_USBDebug_Open", "");
                    }
                }
            }
            catch
            {

            }
        }

        public static void CommitAuthDevice(ZALRELIN.Device.IMobileDevice androidDevice)
        {            
            // Same once-per-PSN pattern for Android devices that have granted trust.
            if (AuthDeviceList == null)
            {
                AuthDeviceList = new List<string>();
            }
            try
            {
                if (androidDevice.Connection.DeviceInfo.OSPlatform == ZALRELIN.Device.MobilePlatformID.Android)
                {
                    string psn = androidDevice.Connection.DeviceInfo.PSN.ToLower();
                    if (!string.IsNullOrEmpty(psn) && !AuthDeviceList.Contains(psn))
                    {
                        AuthDeviceList.Add(psn);
                        GATracker.Instance.TrackEvent("ConnectRate", "Android_Trust", "");                        
                    }
                }
            }
            catch
            {

            }
        }
        #endregion

        #region Private Method
        private static string GetPlatform(ZALRELIN.Device.MobilePlatformID platId)
        {
            string platForm = string.Empty;
            // iPhone maps to "iOS", iPod to "iPod" and Android to "Android". Any other platform
            // returns an empty string, which leaves callers' category and key unprefixed.
            switch (platId)
            {
                case ZALRELIN.Device.MobilePlatformID.iPhone:
                    platForm = "iOS";
                    break;
                case ZALRELIN.Device.MobilePlatformID.iPod:
                    platForm = "iPod";
                    break;
                case ZALRELIN.Device.MobilePlatformID.Android:
                    platForm = "Android";
                    break;
            }
            return platForm;
        }

        #endregion
    }
}
