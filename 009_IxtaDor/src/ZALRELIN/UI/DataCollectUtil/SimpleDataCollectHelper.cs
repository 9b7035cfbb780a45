/*
 * Gathers usage statistics: PC details from the current culture and screen, and named events made
 * of key/value pairs. The convenience overloads pack their arguments into pair arrays and forward
 * them to the node-plus-pairs or node-plus-data overloads. AsyncCollectExpData defers the work to
 * an AsyncTask, which continues only if the supplied data object's LoadData returns true. The
 * media and purchase helpers also build platform-prefixed keys for GACollectHelper, reading the
 * current device from the main form.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

using ZALRELIN.Device;

namespace ZALRELIN.UI.DataCollectUtil
{
    /// <summary>
    /// Base for the data objects passed to the collect calls. It stores only a node name, and its
    /// LoadData returns false, so asynchronous collection with a plain instance never goes on to
    /// CollectExpData.
    /// </summary>
    [Obfuscation]
    public class CollectDataBase
    {
        #region 构造函数
        public CollectDataBase(string nodeName)
        {
            this.nodeName = nodeName;
        }
        #endregion

        #region 数据

        //数据对应的根节点
        private string nodeName;
        private static System.Globalization.CultureInfo eucuture = System.Globalization.CultureInfo.CreateSpecificCulture("en-US");
        #endregion
        #region 数据收集方法

        /// <summary>
        /// Subclasses override this to gather their values; a true result lets
        /// AsyncCollectDataWorkCallback go on to CollectExpData.
        /// </summary>
        public virtual bool LoadData()
        {
            return false;
        }
        #endregion
        private const string general = "G";
    }

    /// <summary>
    /// 电脑相关的统计信息
    /// </summary>
    [Obfuscation]
    public class PCInfo : CollectDataBase
    {
        #region 数据
        //数据对应的根节点
        private string nodeName;

        //System Country setting
        private string sysCountry = string.Empty;

        //System Language
        private string sysLanguage = string.Empty;

        #endregion
        #region 构造函数
        /// <summary>
        /// Derives language and country from the English culture name. For "English (United
        /// States)", splitting on '(' gives "English " with its trailing space kept, and "United
        /// States" once ')' is trimmed. A name without exactly one '(' falls back to the whole
        /// culture name and the current region's English name.
        /// </summary>
        public PCInfo(string nodeName)
            : base(nodeName)
        {
            this.nodeName = nodeName;
            string lanAndCountry = System.Globalization.CultureInfo.CurrentCulture.EnglishName;
            string[] temp = lanAndCountry.Split('(');
            if (temp.Length == 2)
            {
                sysLanguage = temp[0];
                sysCountry = temp[1].Trim(new char[] { ')' });
            }
            else
            {
                sysLanguage = System.Globalization.CultureInfo.CurrentCulture.EnglishName;
                sysCountry = System.Globalization.RegionInfo.CurrentRegion.EnglishName;
            }
        }
        #endregion
        #region 操作

        public string SysScreenSize
        {
            get
            {
                // Primary screen bounds written as width*height, e.g. 1920*1080.
                return string.Format("{0}*{1}",
    System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width.ToString(), System.Windows.Forms.Screen.PrimaryScreen.Bounds.Height);
            }
        }

        public string SysCountry
        {
            get { return sysCountry; }
        }
        public string SysOS
        {
            // OS version and bitness joined by an underscore.
            get { return string.Format("{0}_{1}", ZALRELIN.Common.OSUtils.OSVersion.ToString(), ZALRELIN.Common.OSUtils.OSBits.ToString()); }

        }
        public string SysLanguage
        {
            get { return sysLanguage; }
        }
        #endregion
    }



    #region 异步请求统计
    public class SimpleDataCollectHelper
    {
        #region object[] 

        public static void ObjectArrayCollectExpDate(string messageNode, params CollectDataBase[] arrayDatas)
        {
        }
        #endregion

        #region KeyValuePair

        /// <summary>
        /// Sends one default pair, whose key and value are both null.
        /// </summary>
        public static void NullValueCollect(string nodeName)
        {
            SimpleDataCollectHelper.CollectExpData(nodeName, new KeyValuePair<string, string>[1]);
        }

        /// <summary>
        /// These overloads only wrap their strings in pairs and forward to the params overloads.
        /// </summary>
        public static void CollectExpData(string nodeName, string key, string value)
        {
            SimpleDataCollectHelper.CollectExpData(nodeName, new KeyValuePair<string, string>[] { GetKeyValuePair(key, value) });
        }
        public static void CollectExpData(string nodeName, string key0, string value0, string key1, string value1)
        {
            SimpleDataCollectHelper.CollectExpData(nodeName, new KeyValuePair<string, string>[] { GetKeyValuePair(key0, value0), GetKeyValuePair(key1, value1) });
        }
        public static void CollectExpData(string nodeName, CollectDataBase data, string key, string value)
        {
            SimpleDataCollectHelper.CollectExpData(nodeName, data, new KeyValuePair<string, string>[] { GetKeyValuePair(key, value) });
        }
        public static void CollectExpData(string messageNode, CollectDataBase data, params KeyValuePair<string, string>[] subNode)
        {
        }
        public static KeyValuePair<string, string> GetKeyValuePair(string key, string value)
        {
            return new KeyValuePair<string, string>(key, value);
        }
        public static void CollectExpData(string nodeName, params KeyValuePair<string, string>[] pairs)
        {
        }

        /// <summary>
        /// Records the action name synchronously, then hands the collection to an AsyncTask. Errors
        /// while creating or starting it are traced, not thrown.
        /// </summary>
        public static void AsyncCollectExpData(string messageNode, CollectDataBase data, params KeyValuePair<string, string>[] subNode)
        {
            // record last user's actions
            LastActionsName = messageNode;
            try
            {
                new AsyncTask(AsyncCollectDataWorkCallback, new AsyncObjWrappers(messageNode, data, subNode)).Start();
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine(ex);
            }
        }

        /// <summary>
        /// States that are not wrappers are ignored, and the result is true either way.
        /// </summary>
        private static bool AsyncCollectDataWorkCallback(AsyncTask sender, object userState)
        {
            if (userState is AsyncObjWrappers)
            {
                AsyncObjWrappers wrappers = userState as AsyncObjWrappers;
                if (wrappers.Data.LoadData())
                {
                    CollectExpData(wrappers.MessageNode, wrappers.Data, wrappers.SubNode);
                }
            }
            return true;
        }

        /// <summary>
        /// Last node name given to AsyncCollectExpData; every call overwrites it.
        /// </summary>
        public static string LastActionsName = "";        
        #endregion
        #region 暂时使用的重载函数

        /// <summary>
        /// Pass device to collect the media database had been load completly
        /// </summary>
        /// <param name="device"></param>
        public static void MediaDBLoadCompleteCollect(IMobileDevice device, bool loadSouccess = true)
        {
            // Delegates to a task object that receives the device and the success flag;
            // loadSouccess defaults to true.
            IxtaDor.MediaDBLoadCompleteCollect task = new IxtaDor.MediaDBLoadCompleteCollect(device, loadSouccess);
            task.Start();
        }


        /// <summary>
        /// Collect the result of a media transfer to iTunes
        /// </summary>
        /// <param name="fromType"></param>
        /// <param name="status"></param>
        /// <param name="failType"></param>
        public static void MediaToiTunes_CompleteCollect(string fromType, string status, TransferFailType failType = TransferFailType.None)
        {
            // Sends the result under MediaToiTunes_Complete, then again as a dictionary through
            // GACollectHelper. Those keys are the device platform plus fromType plus a suffix:
            // with platform "iOS" and fromType "PC", the state key is "iOSPCToiTunes_State" and
            // the category is "iOSMediaTo". failType defaults to None and is logged by its name.
            SimpleDataCollectHelper.CollectExpData("MediaToiTunes_Complete", new KeyValuePair<string, string>[] {
                                                   GetKeyValuePair("ToiTunes_FromType", fromType),
                                                   GetKeyValuePair("ToiTunes_State", status),
                                                   GetKeyValuePair("ToiTunes_FailType", failType.ToString()) });
            string osFolder = IxtaDor.GACollectHelper.GetDevicePlatform(IxtaDor.MainForm.CurrentDevice);
            Dictionary<string, string> dataDic = new Dictionary<string, string>();
            dataDic.Add(osFolder + fromType + "ToiTunes_State", status);
            dataDic.Add(osFolder + fromType + "ToiTunes_FailType", failType.ToString());

            IxtaDor.GACollectHelper.CollectDataByThread(osFolder + "MediaTo", dataDic);
        }

        /// <summary>
        /// ToDevicetype: ToDevice_ToType
        /// FromType: ToDevice_FromType
        /// State: ToDevice_State
        /// SDType: ToDevice_SDType
        /// FailType: ToDevice_FailType
        /// </summary>
        /// <param name="toDeviceType"></param>
        /// <param name="fromType"></param>
        /// <param name="status"></param>
        /// <param name="sdType"></param>
        /// <param name="failType"></param>
        public static void MediaToDevice_CompleteCollect(string toDeviceType, string fromType, string status, string sdType, string failType)
        {
            SimpleDataCollectHelper.CollectExpData("MediaToDevice_Complete", new KeyValuePair<string, string>[] {
                                                   GetKeyValuePair("ToDevice_ToType", toDeviceType),
                                                   GetKeyValuePair("ToDevice_FromType", fromType),
                                                   GetKeyValuePair("ToDevice_State", status),
                                                   GetKeyValuePair("ToDevice_SDType", sdType),
                                                   GetKeyValuePair("ToDevice_FailType", failType) });

            // When the media came from a device, the prefix is the current device's OS platform
            // name; otherwise it is fromType itself. So fromType "PC" gives keys like
            // "PCToDevice_State" and the category "PCMediaTo". fromType is not sent as a key of
            // its own in this dictionary.
            string platform = (fromType == TransferFromType.Device.ToString()) ? IxtaDor.MainForm.CurrentDevice.DeviceInfo.OSPlatform.ToString() : fromType;
            Dictionary<string, string> dataDic = new Dictionary<string, string>();
            dataDic.Add(platform + "ToDevice_ToType", toDeviceType);
            dataDic.Add(platform + "ToDevice_State", status);
            dataDic.Add(platform + "ToDevice_SDType", sdType);
            dataDic.Add(platform + "ToDevice_FailType", failType);

            IxtaDor.GACollectHelper.CollectDataByThread(platform + "MediaTo", dataDic);
        }       

        /// <summary>
        /// Collect PurchaseInfo:
        /// BuyFrom
        /// </summary>
        /// <param name="BuyFrom"></param>
        public static void PurchaseInfoCollect(string BuyFrom)
        {
            //why use the main form?
            string deviceSystem = string.Empty;
            string systemVersion = string.Empty;
            // The device fields stay empty when no device is current or its connection has no
            // DeviceInfo.
            if (IxtaDor.MainForm.CurrentDevice != null && IxtaDor.MainForm.CurrentDevice.Connection.DeviceInfo != null)
            {
                deviceSystem = IxtaDor.MainForm.CurrentDevice.Connection.DeviceInfo.OSPlatform.ToString();
                systemVersion = IxtaDor.MainForm.CurrentDevice.Connection.DeviceInfo.OSVersion.ToString();
            }
            SimpleDataCollectHelper.CollectExpData("PurchaseInfo", new KeyValuePair<string, string>[] {
                                                   GetKeyValuePair("DeviceSystem", deviceSystem),
                                                   GetKeyValuePair("SystemVersion", systemVersion),
                                                   GetKeyValuePair("BuyFrom", BuyFrom) });

            string BuyFromNode = BuyFrom;
            // Known sources are matched case-insensitively and renamed; for example,
            // "PhoneTransfer" becomes "Tool_PhoneTransfer". Any other value passes on unchanged,
            // keeping its original casing. A null BuyFrom throws here.
            switch (BuyFrom.ToLower())
            {
                case "rebuilditunes":
                    BuyFromNode = "Tool_RebuildiTunes";
                    break;
                case "mediatodevice":
                    BuyFromNode = "ImportMusic";
                    break;
                case "itunestodevice":
                    BuyFromNode = "Tool_iTunestoDevice";
                    break;
                case "fixiosipod":
                    BuyFromNode = "Tool_FixiOSiPod";
                    break;
                case "phonetransfer":
                    BuyFromNode = "Tool_PhoneTransfer";
                    break;
                case "ringtonemaker":
                    BuyFromNode = "Tool_Ringtone";
                    break;
                case "photostodevice":
                    BuyFromNode = "Tool_BackupPhoto";
                    break;
                case "gifmaker":
                    BuyFromNode = "Tool_GIFMaker";
                    break;
                case "root":
                    BuyFromNode = "Tool_Root";
                    break;
                case "backuprestore":
                    BuyFromNode = "Tool_Restore";
                    break;
                case "devicetopc":
                    BuyFromNode = "ExportMusic";
                    break;
                case "devicetodevice":
                    BuyFromNode = "ExportMusicToDevice";
                    break;
                case "devicetoitunes":
                    BuyFromNode = "ExportMusicToiTunes";
                    break;
                default:
                    break;
            }
            // Sent again by platform through GACollectHelper with the renamed node. The device
            // passed here may be null, since it is not checked on this path.
            IxtaDor.GACollectHelper.CollectDataByPlatfrom("PurchaseInfo", "BuyFrom", BuyFromNode, IxtaDor.MainForm.CurrentDevice);
        }
        #endregion

        #region 类

        /// <summary>
        /// Bundles the three arguments into the single userState object that the AsyncTask callback
        /// receives.
        /// </summary>
        private class AsyncObjWrappers
        {
            public AsyncObjWrappers(string messageNode, CollectDataBase data, params KeyValuePair<string, string>[] subNode)
            {
                this.messageNode = messageNode;
                this.data = data;
                this.subNode = subNode;
            }

            public string MessageNode
            {
                get { return messageNode; }
            }

            public CollectDataBase Data
            {
                get { return data; }
            }

            public KeyValuePair<string, string>[] SubNode
            {
                get { return subNode; }
            }

            private string messageNode;
            private CollectDataBase data;
            private KeyValuePair<string, string>[] subNode;
        }
        #endregion
    }
    #endregion
}
