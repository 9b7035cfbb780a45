/*
 * Static registry for socket devices and their stored data. It creates and tracks the current
 * SocketDevice, and passes history, notice, app and device-name lookups to DBHelper. Some of these
 * lookups load once and keep the result; HistoryRecords reloads on every read. A timer handler
 * compares the removable-drive volumes reported by WMI with the last known list and raises
 * SocketDeviceInserted or SocketDeviceRemoved for the differences.
 */
using System.Collections.Generic;
using System.Drawing;

namespace ZALRELIN.Device.SocketDevice
{
    public static class SocketDeviceManager
    {
        private static List<string> socketDeviceIDList;
        private static System.Timers.Timer tmrCheck;

        private static SocketDevice curSocketDevice;

        private static List<int> portList;
        private static List<IMobileDevice> socketDevices = new List<IMobileDevice>();
        private static Dictionary<string, List<IFileItem>> historyRecords;
        private static Dictionary<string, List<IAppInfo>> appList;
        private static Dictionary<string, SocketDeviceInfo> historyDevices;
        private static WebSocket4Net.WebSocket deviceMonitorWebSocket;
        private static Dictionary<string, SocketDeviceInfo> OnServerDevices;

        static SocketDeviceManager()
        {
        }

        private static void CreateDeviceMonitor()
        {
        }

        [System.Reflection.Obfuscation(Exclude = true, Feature = "renaming")]
        private static void deviceMonitorWebSocket_MessageReceived(object sender, WebSocket4Net.MessageReceivedEventArgs e)
        {
        }

        public static event SocketDeviceListChangedEventHandler SocketDeviceInserted;

        public static event SocketDeviceListChangedEventHandler SocketDeviceRemoved;

        public static Bitmap icon;

        /// <summary>
        /// Null until NewSocketDevice has run; after that it is the most recently created device.
        /// </summary>
        public static IMobileDevice CurrentSocketDevice => curSocketDevice;

        private static void UpdateRecords()
        {
            historyRecords = DBHelper.LoadHistory(string.Empty);
            historyDevices = DBHelper.LoadDevice();
        }

        /// <summary>
        /// Compares only the number of volumes, so a swap that keeps the count the same raises no
        /// event; for example, a known {E:\} and a current {F:\} change nothing. When the count
        /// rises, only additions are processed in that tick, and any removals are not.
        /// </summary>
        private static void tmrCheck_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            List<string> curSocketDeviceList = GetSocketDeviceList();
            if (curSocketDeviceList.Count != socketDeviceIDList.Count)
            {
                if (curSocketDeviceList.Count > socketDeviceIDList.Count)
                {
                    foreach (string newId in curSocketDeviceList)
                    {
                        if (socketDeviceIDList.IndexOf(newId) == -1)
                        {
                            socketDeviceIDList.Add(newId);

                            SocketDeviceListChangedEventHandler handler = SocketDeviceInserted;
                            if (handler != null)
                            {
                                handler(newId);
                            }
                        }
                    }
                }
                else
                {
                    // Loops over a copy because removing items from the list while enumerating the
                    // list itself would throw InvalidOperationException.
                    foreach (string oldId in new List<string>(socketDeviceIDList))
                    {
                        if (!curSocketDeviceList.Contains(oldId))
                        {
                            socketDeviceIDList.Remove(oldId);

                            SocketDeviceListChangedEventHandler handler = SocketDeviceRemoved;
                            if (handler != null)
                            {
                                handler(oldId);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns volume roots such as "E:\" for every partition on drives whose WMI MediaType is
        /// "Removable Media". Any WMI failure is swallowed, and the names gathered before it are
        /// returned, possibly none.
        /// </summary>
        private static List<string> GetSocketDeviceList()
        {
            List<string> volumeList = new List<string>();
            try
            {
                //<2016-11-07>若禁⽤USB存储，则查询不到移动盘的上述属性，因而改为从逻辑磁盘查询
                var ManagementClassDiskDrive = new System.Management.ManagementClass("Win32_DiskDrive");
                var ManagementObjectCollectionDiskDrive = ManagementClassDiskDrive.GetInstances();

                //遍历磁盘驱动器 
                foreach (System.Management.ManagementObject each in ManagementObjectCollectionDiskDrive)
                {
                    if (each.Properties["MediaType"].Value == null || each.Properties["MediaType"].Value.ToString() != "Removable Media")
                    {
                        continue;
                    }

                    //根据关联⽬录获取逻辑磁盘，本磁盘驱动器包含的每个分区对应的逻辑磁盘  
                    foreach (System.Management.ManagementObject DiskPartition in each.GetRelated("Win32_DiskPartition"))
                    {
                        foreach (var LogicalDisk in DiskPartition.GetRelated("Win32_LogicalDisk"))
                        {
                            volumeList.Add(LogicalDisk.Properties["Name"].Value.ToString() + @"\");
                        }
                    }
                }
            }
            catch (System.Exception)
            {
            }
            return volumeList;
        }

        /// <summary>
        /// Each call adds another device with an empty id and makes it current; earlier devices
        /// stay in the list.
        /// </summary>
        public static IMobileDevice NewSocketDevice()
        {
            SocketDevice newDevice = new SocketDevice(string.Empty);
            socketDevices.Add(newDevice);
            curSocketDevice = (SocketDevice)newDevice;
            return newDevice;
        }

        public static bool IsExitsHistoryData(string deviceID)
        {
            return DBHelper.CheckData(deviceID, "history");
        }

        public static bool IsExitsNoticeData(string deviceID)
        {
            return DBHelper.CheckData(deviceID, "notice");
        }

        public static Dictionary<string, List<INoticeItem>> GetNoticeRecords(string deviceID = "")
        {
            System.Diagnostics.Trace.WriteLine("<DBHelper> GetNoticeRecords. ");
            return DBHelper.LoadNotice(deviceID);
        }

        /// <summary>
        /// Reloads the full history from the database on every read, so repeated reads each query
        /// the database.
        /// </summary>
        public static Dictionary<string, List<IFileItem>> HistoryRecords
        {
            get
            {
                System.Diagnostics.Trace.WriteLine("<DBHelper> UpdateRecords from HistoryRecords. ");
                historyRecords = DBHelper.LoadHistory(string.Empty);
                return historyRecords;
            }
        }

        public static Dictionary<string, List<INoticeItem>> GetHistoryRecords(string deviceID = "")
        {
            System.Diagnostics.Trace.WriteLine("<DBHelper> GetHistoryRecords. ");
            return DBHelper.LoadNotice(deviceID);
        }

        /// <summary>
        /// Loaded from the database on first read and never refreshed afterwards.
        /// </summary>
        public static Dictionary<string, List<IAppInfo>> AppList
        {
            get
            {
                if (appList == null)
                {
                    appList = DBHelper.LoadAppInfo();
                }
                return appList;
            }
        }

        /// <summary>
        /// Shares its cache with GetDeviceName and UpdateRecords, so a reload in either of those
        /// also changes what this returns.
        /// </summary>
        public static Dictionary<string, SocketDeviceInfo> DeciveInfoDic
        {
            get
            {
                if (historyDevices == null)
                {
                    historyDevices = DBHelper.LoadDevice();
                }
                return historyDevices;
            }
        }

        /// <summary>
        /// Created empty on first read; every caller gets the same list and may change it.
        /// </summary>
        public static List<int> PortList
        {
            get
            {
                if (portList == null)
                {
                    portList = new List<int>();
                }
                return portList;
            }
        }

        /// <summary>
        /// Checks the cache first. On a miss it reloads the whole device table and checks once
        /// more, so each lookup of an unknown id reloads the table and then returns an empty
        /// string. A null deviceID makes TryGetValue throw ArgumentNullException.
        /// </summary>
        public static string GetDeviceName(string deviceID)
        {
            SocketDeviceInfo info;
            if (historyDevices != null && historyDevices.TryGetValue(deviceID, out info))
            {
                return info.Name;
            }

            System.Diagnostics.Trace.WriteLine("<DBHelper> UpdateRecords from GetDeviceName. ");
            historyDevices = DBHelper.LoadDevice();
            if (historyDevices != null && historyDevices.TryGetValue(deviceID, out info))
            {
                return info.Name;
            }

            return string.Empty;
        }
    }
}
