/*
 * Drives the on-screen flow while a mobile device connects, keeping one page of a GPageControl
 * active at a time: connecting, error, sleep, authorisation, USB debugging, daemon confirmation,
 * password or recovery. StartConnect records the device, subscribes to its connection events,
 * shows the connecting page and starts a task through DeviceConnectionHelper.BeginConnect. The
 * begin, step-changed and end events, the task's Completed event and its progress then choose
 * pages through ShowPage and update the connecting page's text and progress. Along the way they
 * send analytics records through GACollectHelper, SensorsHelper and SimpleDataCollectHelper. A
 * successful connection ends in DoConnectSuccess, which raises OnConnectSuccess.
 * ReleaseDeviceEvent detaches the handlers and cancels the connection.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows.Forms;

using WUL.Localization;
using WUL.Ctrls;

using ZALRELIN.Common;
using ZALRELIN.Device;
using ZALRELIN.Device.Management;

using Syromex.DraveBex.Common.SensorsTracker;
using IxtaDor.Util;
using ZALRELIN.UI;

using ZALRELIN.UI.DataCollectUtil;

namespace IxtaDor.Connection
{
    /// <summary>
    /// 连接界面
    /// </summary>
    public class ConnectPage : BasePage
    {
        #region Private fields
        /// <summary>
        /// 异步连接任务
        /// </summary>
        private  IAsyncTask connectTask;
        /// <summary>
        /// 正在连接页面
        /// </summary>
        private ConnectingPage connectingPage;
        /// <summary>
        /// 连接出错页面
        /// </summary>
        private ConnectErrorPage connectErrorPage;
        /// <summary>
        /// 设备休眠页面
        /// </summary>
        private SetupSleepPage sleepPage;
        /// <summary>
        /// 授权页面（安卓）
        /// </summary>
        private SetupAuthPage authPage;
        /// <summary>
        /// USB调试页面(安卓)
        /// </summary>
        private USBDebugPage usbDebugPage;
        /// <summary>
        /// 安卓驱动
        /// </summary>
        private DeamonConfirmPage deamonPage;
        /// <summary>
        /// 授权页面（iOS）
        /// </summary>
        private iOSSetupAuthPage iosAuthPage;
        /// <summary>
        /// 密码输入页面(iOS)
        /// </summary>
        private iOSNeedPasswordPage passwordPage;
        /// <summary>
        /// 恢复模式页面（iOS)
        /// </summary>
        private iOSRecoveryPage recoveryPage;

        /// <summary>
        /// Set on the first NeedDebugMode step of an Android device. It is cleared when a later
        /// step differs, which is logged as USB debugging turned on, and by each new StartConnect
        /// attempt. While it is set, repeated NeedDebugMode steps are not re-reported.
        /// </summary>
        private bool isEnteredUsbDebugPage;
        /// <summary>
        /// Set on the first Android NeedAuth step, so the NotTrusted record is sent once per
        /// attempt; only StartConnect clears it.
        /// </summary>
        private bool isEnteredAuthPage;

        /// <summary>
        /// Dispose releases this container only when it is non-null.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Holds every page; assigning ActivePage switches the visible one. The connecting and
        /// error pages are added at construction and the rest on first use.
        /// </summary>
        private GPageControl devicePages;
        #endregion Private fields

        #region Public events
        /// <summary>
        /// 连接成功事件
        /// </summary>
        public event MethodInvoker OnConnectSuccess;
        /// <summary>
        /// 取消连接事件
        /// </summary>
        public event MethodInvoker OnConnectCancel;
        #endregion Public events

        /// <summary>
        /// 构造函数
        /// </summary>
        public ConnectPage()
        {
            // Must come first, because LoadDevicePages adds pages to devicePages, which
            // InitializeComponent creates.
            InitializeComponent();

            LoadDevicePages();
        }

        /// <summary>
        /// 加载页面状态
        /// </summary>
        private  void LoadDevicePages()
        {
            // Adds are batched between BeginUpdate and EndUpdate; the finally block ends the
            // update even if a page constructor throws.
            this.devicePages.BeginUpdate();
            try
            {
                // Built with whatever this.device holds at construction time, which may be null;
                // OnSafeConnectStepChanged fills in its Device later if it is still null.
                this.connectingPage = new ConnectingPage(this.device);
                // Cancel from the connecting page stops connectTask and shows the error page;
                // OnConnected goes straight to DoConnectSuccess without the Android info load.
                this.connectingPage.CancelConnectEvent += new EventHandler(connectingPage_CancelConnect);
                this.connectingPage.OnConnected += new System.Windows.Forms.MethodInvoker(DoConnectSuccess);
                this.devicePages.Pages.Add(this.connectingPage);

                // Its Device is filled later by StartConnect or SafeShowPage; a retry from this
                // page disconnects and starts a forced reconnect.
                this.connectErrorPage = new ConnectErrorPage(this.device);
                this.connectErrorPage.RetryConnect += new EventHandler(connectErrorPage_RetryConnect);
                this.devicePages.Pages.Add(this.connectErrorPage);
            }
            finally
            {
                this.devicePages.EndUpdate();
            }
        }

        /// <summary>
        /// 绑定设备事件
        /// </summary>
        public  void RegisterEvent()
        {
            // Without a device there are no connection events to subscribe to.
            if (device == null)
            {
                return;
            }

            // Detaching before attaching keeps one subscription per handler, since StartConnect
            // calls this on every new attempt; stacked handlers would run each event more than
            // once.
            device.Connection.BeginConnected -= device_BeginConnect;
            device.Connection.EndConnected -= device_EndConnected;
            device.Connection.ConnectStepChanged -= device_ConnectStepChanged;

            device.Connection.BeginConnected += device_BeginConnect;
            device.Connection.EndConnected += device_EndConnected;
            device.Connection.ConnectStepChanged += device_ConnectStepChanged;
        }

        /// <summary>
        /// 此控件是否可用
        /// </summary>
        /// <returns></returns>
        private bool ThisIsAvailable()
        {
            // The control returned by FindControl must exist, have a window handle and be neither
            // disposing nor disposed; callers skip their UI work otherwise.
            Control control = this.FindControl();
            return control != null && control.IsHandleCreated && !control.Disposing && !control.IsDisposed;
        }

        /// <summary>
        /// 开始连接事件响应
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void device_BeginConnect(object sender, DeviceConnectingEventArgs e)
        {
            // Each connect attempt that raises BeginConnected also hooks its task's completion, so
            // OnConnectTaskCompleted reports the outcome of that attempt.
            e.Task.Completed += OnConnectTaskCompleted;
            base.SafeInvoke(new EventHandler(SafeDeviceBeginConnect), new object[] { sender, e });
        }

        /// <summary>
        /// 安全调用：更新页面
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private  void SafeDeviceBeginConnect(object sender, EventArgs e)
        {
            // ShowPage passes through SafeInvoke again, so this call is safe whichever path
            // reaches it.
            ShowPage(DevicePageType.Connecting);
        }

        /// <summary>
        /// 连接任务完成
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnConnectTaskCompleted(object sender, SyncCompletedEventArgs e)
        {
            // The task can finish after this page is gone; without a live handle nothing is
            // queued.
            if (!ThisIsAvailable())
            {
                return;
            }

            // The availability check is repeated in the target, because the control can be
            // disposed between queuing and running.
            SafeBeginInvoke(new SyncCompletedHandler(OnSafeConnectTaskCompleted), new object[] { sender, e });
        }

        /// <summary>
        /// 安全调用
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private  void OnSafeConnectTaskCompleted(object sender, SyncCompletedEventArgs e)
        {
            if (!ThisIsAvailable())
            {
                return;
            }

            // valueDictionary carries Connect_Behaviour keys and deviceDictionary carries
            // Device_Info keys. Both are sent below even when left empty, e.g. for a platform the
            // switches don't list.
            Dictionary<string, string> valueDictionary = new Dictionary<string, string>();
            Dictionary<string, string> deviceDictionary = new Dictionary<string, string>();

            string deviceCapacity = string.Empty;
            int usedCapacity = 0;
            if (device != null)
            {
                // Capacity is computed once and reused in the Device_Info iOS_Capacity key, the
                // sensors info and connectDictionary; with no device it stays an empty string and
                // 0.
                deviceCapacity = GetDeviceCapacity(device);
                usedCapacity = GetDeviceUsedCapacity(device);
            }

            // Online means a successful connect: record details and track success. Otherwise
            // record failure or cancellation.
            if (device != null && device.Connection.IsOnline)
            {

                // Only Android, iOS and IPodTouch add keys here; any other platform adds none.
                switch (device.Connection.DeviceInfo.OSPlatform)
                {
                    case MobilePlatformID.Android:
                        valueDictionary.Add("Connect_Android_Status", "Completed");
                        valueDictionary.Add("Connect_Android_Completed", "Success");
                        deviceDictionary.Add("Android_DeviceBrand", device.Connection.DeviceInfo.Brand);
                        deviceDictionary.Add("Android_DeviceModel", device.Connection.DeviceInfo.Model);
                        deviceDictionary.Add("Android_SystemVersion", device.Connection.DeviceInfo.OSVersion.ToString());
                        // Root status comes from device.DeviceInfo, while the other Android fields
                        // come from Connection.DeviceInfo.
                        deviceDictionary.Add("Android_IfHaveRoot", device.DeviceInfo.HasRoot ? "1" : "0");
                        break;
                    case MobilePlatformID.iOS:
                        valueDictionary.Add("Connect_iOS_Status", "Completed");
                        valueDictionary.Add("Connect_iOS_Completed", "Success");

                        string status = string.Empty;
                        // Recovery and Restoring are both reported as "Recovery"; any mode not
                        // listed leaves status as an empty string.
                        switch (device.Connection.DeviceInfo.WorkingMode)
                        {
                            case DeviceWorkingMode.Normal:
                                status = "Normal";
                                break;
                            case DeviceWorkingMode.Recovery:
                            case DeviceWorkingMode.Restoring:
                                status = "Recovery";
                                break;
                            case DeviceWorkingMode.DFU:
                                status = "DFU";
                                break;
                            default:
                                break;
                        }
                        deviceDictionary.Add("iOS_Status", status);
                        deviceDictionary.Add("iOS_Type", device.Connection.DeviceInfo.Model);
                        deviceDictionary.Add("iOS_SystemVersion", device.Connection.DeviceInfo.OSVersion.ToString());
                        deviceDictionary.Add("iOS_Capacity", deviceCapacity);
                        break;
                    case MobilePlatformID.IPodTouch:
                        valueDictionary.Add("Connect_iPod_Status", "Completed");
                        valueDictionary.Add("Connect_iPod_Completed", "Success");
                        break;
                }

                // Any exception while gathering or sending the sensors data is swallowed, so the
                // page logic after this block still runs.
                try
                {
                    IDeviceInfoDictionary extInfo = device.DeviceInfo.DeviceInfoDict;
                    // Brand and model prefer Connection.DeviceInfo and fall back to
                    // device.DeviceInfo when empty. The OS version below does the reverse.
                    string DeviceBrand = string.IsNullOrEmpty(device.Connection.DeviceInfo.Manufacturer) ? device.DeviceInfo.Manufacturer : device.Connection.DeviceInfo.Manufacturer;
                    string DeviceType = string.IsNullOrEmpty(device.Connection.DeviceInfo.Model) ? device.DeviceInfo.Model : device.Connection.DeviceInfo.Model;
                    string DeviceSystemType = device.Connection.DeviceInfo.OSPlatform.ToString();
                    // Keys missing from the extended info dictionary fall back to "other", or to
                    // the serial number for the device ID.
                    string DeviceType_phoneOrPad = extInfo.ContainsKey("ProductType") ? extInfo["ProductType"].ToString() : "other";
                    string DeviceVersion = string.IsNullOrEmpty(device.DeviceInfo.OSVersion) ? device.Connection.DeviceInfo.OSVersion.ToString() : device.DeviceInfo.OSVersion;
                    string DeviceID = extInfo.ContainsKey("UniqueDeviceId") ? extInfo["UniqueDeviceId"].ToString() : device.DeviceInfo.SerialNumber;
                    string DeviceResolution = extInfo.ContainsKey("ScreenSize") ? extInfo["ScreenSize"].ToString() : "other";

                    string device_capacity = device.DeviceInfo.SerialNumber;

                    // The event carries only Result=Success; the device details go separately
                    // through AddDevicesInfo, keyed by DeviceID.
                    Dictionary<string, object> Properties = new Dictionary<string, object>() { { "Result", "Success" } };
                    SensorsEvent.DeviceInfoValues info = new SensorsEvent.DeviceInfoValues
                    {
                        device_brand = DeviceBrand,
                        device_model = DeviceType,
                        device_system_type = DeviceSystemType,
                        device_type = DeviceType_phoneOrPad,
                        device_version = DeviceVersion,
                        unique_deviceid = DeviceID,
                        device_capacity = deviceCapacity,
                        device_used_capacity = usedCapacity,
                        device_resolution = DeviceResolution
                    };

                    SensorsHelper.AddDevicesInfo(DeviceID, info);
                    SensorsHelper.TrackerEvent("FoneM_Connect_Done", Properties);
                }
                catch (Exception)
                {
                }
            }
            else
            {
                // Failure keys use the same platform split as the success branch, but send no
                // Device_Info fields.
                switch (device.Connection.DeviceInfo.OSPlatform)
                {
                    case MobilePlatformID.Android:
                        valueDictionary.Add("Connect_Android_Status", "Completed");
                        valueDictionary.Add("Connect_Android_Completed", "Fail");
                        break;
                    case MobilePlatformID.iOS:
                        valueDictionary.Add("Connect_iOS_Status", "Completed");
                        valueDictionary.Add("Connect_iOS_Completed", "Fail");
                        break;
                    case MobilePlatformID.IPodTouch:
                        valueDictionary.Add("Connect_iPod_Status", "Completed");
                        valueDictionary.Add("Connect_iPod_Completed", "Fail");
                        break;
                }

                // A cancelled task sends one Done event with Result=Cancel. A failure sends Done
                // with the error text and code, then a separate Connect_Fail event with no
                // properties.
                if (e.Cancelled)
                {
                    SensorsHelper.TrackerEvent("FoneM_Connect_Done", "Result", "Cancel");
                }
                else
                {
                    Dictionary<string, object> Properties = new Dictionary<string, object>()
                     { { "Result", "Failed" }, { "Fail_Msg", e.ErrorText }, { "Fail_Code", e.ErrorCode } };

                    SensorsHelper.TrackerEvent("FoneM_Connect_Done", Properties);
                    SensorsHelper.TrackerEvent("FoneM_Connect_Fail", null);

                }
            }

            // Both GA records go out on every completion, online or not.
            GACollectHelper.CollectDataByThread("Connect_Behaviour", valueDictionary);
            GACollectHelper.CollectDataByThread("Device_Info", deviceDictionary);

            // Cancellation takes precedence: a cancelled task is reported as Cancel even if the
            // device is online; otherwise online gives Success and offline gives Fail.
            Dictionary<string, string> connectDictionary = new Dictionary<string, string>();
            if (e.Cancelled)
            {
                connectDictionary.Add("Status", "Cancel");
            }
            else
            {
                if (device != null && device.Connection.IsOnline)
                {
                    connectDictionary.Add("Status", "Success");
                }
                else
                {
                    connectDictionary.Add("Status", "Fail");
                }
                
            }

            if (device != null)
            {
                // The same two-source fallback as above is used for brand, model and version, so
                // these fields match the sensors record.
                connectDictionary.Add("DeviceBrand", string.IsNullOrEmpty(device.Connection.DeviceInfo.Brand) ? device.DeviceInfo.Brand : device.Connection.DeviceInfo.Brand);
                connectDictionary.Add("DeviceMode", string.IsNullOrEmpty(device.Connection.DeviceInfo.Model) ? device.DeviceInfo.Model : device.Connection.DeviceInfo.Model);
                connectDictionary.Add("SystemVersion", string.IsNullOrEmpty(device.DeviceInfo.OSVersion) ? device.Connection.DeviceInfo.OSVersion.ToString() : device.DeviceInfo.OSVersion);
                connectDictionary.Add("Capacity", deviceCapacity);
            }

            // Android devices stop here, so only the steps and end events drive their error page.
            if (device != null && device.DeviceInfo.OSPlatform == MobilePlatformID.Android)
            {
                //Android没有ConnectFailed的画面逻辑
                return;
            }

            // For other platforms, a failed task switches to the error page only when the device
            // is in DFU or Recovery mode; Restoring is not included here.
            if (device != null && e.Status == TaskCompletedStatus.Failed)
            {
                if (device.Connection.DeviceInfo.WorkingMode == DeviceWorkingMode.DFU 
                    || device.Connection.DeviceInfo.WorkingMode == DeviceWorkingMode.Recovery)
                {
                    ShowPage(DevicePageType.ConnectFailed);
                }
            }
        }

        /// <summary>
        /// 获取设备容量
        /// </summary>
        /// <param name="device">设备</param>
        /// <returns>容量的GB值</returns>
        private string GetDeviceCapacity(IMobileDevice device)
        {
            // Holds the total in whole GiB; it stays 0 if reading storage throws.
            long totalCapacity = 0L;
            try
            {
                // Equal memory and card totals are counted once; different totals are added
                // together.
                if (device.StorageInfos.Memory.Total == device.StorageInfos.Card.Total)
                {
                    // 1024*1024*1024 is 1073741824 and fits in an int; integer division truncates,
                    // e.g. 63.9 GiB of bytes gives 63.
                    totalCapacity = device.StorageInfos.Memory.Total / (1024 * 1024 * 1024);
                }
                else
                {
                    totalCapacity = (device.StorageInfos.Memory.Total + device.StorageInfos.Card.Total) / (1024 * 1024 * 1024);
                }
            }
            catch (Exception ex)
            {
                // After an exception totalCapacity is still 0, so the result becomes "0GB".
                Trace.WriteLine("GetDeviceCapacity error, " + ex?.ToString());
            }

            string capacity = string.Empty;
            // Rounds up to the next size in a doubling series: a value above N/2 and up to N gives
            // "NGB". For example 60 and 64 give "64GB", 65 gives "128GB", and anything above 256
            // gives "512GB". Values 1–4 give "4GB", and 0 or negative gives "0GB".
            if (totalCapacity > 256)
            {
                capacity = "512GB";
            }
            else if (totalCapacity > 128)
            {
                capacity = "256GB";
            }
            else if (totalCapacity > 64)
            {
                capacity = "128GB";
            }
            else if (totalCapacity > 32)
            {
                capacity = "64GB";
            }
            else if (totalCapacity > 16)
            {
                capacity = "32GB";
            }
            else if (totalCapacity > 8)
            {
                capacity = "16GB";
            }
            else if (totalCapacity > 4)
            {
                capacity = "8GB";
            }
            else if (totalCapacity > 0)
            {
                capacity = "4GB";
            }
            else
            {
                capacity = "0GB";
            }

            return capacity;
        }

        /// <summary>
        /// 获取设备已用容量
        /// </summary>
        /// <param name="device">设备</param>
        /// <returns></returns>
        private int GetDeviceUsedCapacity(IMobileDevice device)
        {
            // Uses the same rule as the total: equal used values count once, different ones are
            // added, then divided down to whole GiB.
            int usedCapacity = 0;
            try
            {
                if (device.StorageInfos.Memory.Used == device.StorageInfos.Card.Used)
                {
                    usedCapacity = Convert.ToInt32(device.StorageInfos.Memory.Used / (1024 * 1024 * 1024));
                }
                else
                {
                    usedCapacity = Convert.ToInt32((device.StorageInfos.Memory.Used + device.StorageInfos.Card.Used) / (1024 * 1024 * 1024));
                }
            }
            catch (Exception ex)
            {
                // Any exception, including Convert.ToInt32 failing on a quotient outside the int
                // range, leaves the result at 0.
                Trace.WriteLine("GetDeviceUsedCapacity error, " + ex?.ToString());
            }

            return usedCapacity;
        }

        /// <summary>
        /// 连接结束
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void device_EndConnected(object sender, DeviceConnectingEventArgs e)
        {
            // Skipped entirely when the control has no live handle.
            if (!ThisIsAvailable())
            {
                return;
            }
            // A connection that is already ready gets the connected UI at once, without the status
            // dispatch and data collection in OnSafeEndConnected.
            if (device != null && device.Connection.IsReady)
            {
                connectingPage.ShowConnectedUI();
                return;
            }
            // Otherwise the status is handled through SafeBeginInvoke.
            SafeBeginInvoke(new DeviceConnectingEventHandler(OnSafeEndConnected), new object[] { sender, e });
        }

        /// <summary>
        /// 安全调用结束连接结束
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private  void OnSafeEndConnected(object sender, DeviceConnectingEventArgs e)
        {
            // Nothing is shown or collected once DeviceManager reports that all devices are
            // closed.
            if (device == null || DeviceManager.IsClosedAlldevice)
            {
                return;
            }

            // Success shows the connected UI. The three Need statuses open their guidance pages,
            // and Failed, None and any unlisted status fall to the error page.
            switch (e.Status)
            {
                case DeviceConnectionStatus.Success:
                    Trace.WriteLine(string.Format("++++++device {0} connect success!", device.DeviceInfo.DisplayName));
                    connectingPage.ShowConnectedUI();
                    break;
                case DeviceConnectionStatus.Failed:
                    ShowPage(DevicePageType.ConnectFailed);
                    break;
                case DeviceConnectionStatus.NeedDebugMode:
                    ShowPage(DevicePageType.NeedDebugMode);
                    break;
                case DeviceConnectionStatus.NeedAuth:
                    ShowPage(DevicePageType.NeedAuth);
                    break;
                case DeviceConnectionStatus.NeedPassword:
                    ShowPage(DevicePageType.Password);
                    break;
                case DeviceConnectionStatus.None:
                    ShowPage(DevicePageType.ConnectFailed);
                    break;
                default:
                    ShowPage(DevicePageType.ConnectFailed);
                    break;
            }

            // Collection runs for every status, after the page has been chosen.
            DeviceConnectedDataCollection(e);
        }

        /// <summary>
        /// True when the connection's device node has a non-empty WpdName; reported as "1" or "0"
        /// in the IsMount fields.
        /// </summary>
        public bool isMount
        {
            get
            {
                return !string.IsNullOrEmpty(device.Connection.DeviceInfo.DeviceNode.WpdName);
            }
        }

        /// <summary>
        /// Sends two records per end event: a Connectd_Complete record through
        /// SimpleDataCollectHelper, and a GA record whose keys and category carry the platform
        /// prefix. Errors are logged and not rethrown.
        /// </summary>
        private void DeviceConnectedDataCollection(DeviceConnectingEventArgs e)
        {
            try
            {
                if (device != null && device.Connection.DeviceInfo != null)
                {
                    SimpleDataCollectHelper.CollectExpData("Connectd_Complete", new KeyValuePair<string, string>[]
                   {
                       SimpleDataCollectHelper.GetKeyValuePair("ConnectedState", e.Status.ToString()),
                       SimpleDataCollectHelper.GetKeyValuePair("DeviceBrand", string.IsNullOrEmpty(device.Connection.DeviceInfo.Brand) ? device.Connection.DeviceInfo.Manufacturer : device.Connection.DeviceInfo.Brand),
                       SimpleDataCollectHelper.GetKeyValuePair("DeviceType", device.Connection.DeviceInfo.OSPlatform.ToString()),
                       SimpleDataCollectHelper.GetKeyValuePair("DeviceSystemVersion", device.Connection.DeviceInfo.OSVersion.ToString()),
                       SimpleDataCollectHelper.GetKeyValuePair("IsMount", isMount ? "1" : "0")
                   });
                }
                else
                {
                    // Only this fallback branch adds the iTunesVersion field; the device fields
                    // are empty strings.
                    SimpleDataCollectHelper.CollectExpData("Connectd_Complete", new KeyValuePair<string, string>[]
                   {
                       SimpleDataCollectHelper.GetKeyValuePair("ConnectedState", e.Status.ToString()),
                       SimpleDataCollectHelper.GetKeyValuePair("DeviceBrand", string.Empty),
                       SimpleDataCollectHelper.GetKeyValuePair("DeviceType", string.Empty),
                       SimpleDataCollectHelper.GetKeyValuePair("DeviceSystemVersion", string.Empty),
                       SimpleDataCollectHelper.GetKeyValuePair("iTunesVersion", Global.ItunesVersion()),
                       SimpleDataCollectHelper.GetKeyValuePair("IsMount", isMount ? "1" : "0")
                   });
                }

                string DeviceBrand_key = "DeviceBrandType";
                string DeviceType_key = "DeviceType";
                string DeviceVer_key = "SystemVersion";
                string IsMount_key = "IsMount";
                string ConnectResult_key = "ConnectedState";
                string DeviceBrand_ext = "DeviceBrand";
                // The platform string from GetDevicePlatform is prepended to every key name and to
                // the category, so each platform's values land under separate keys.
                string devicePlatform = GACollectHelper.GetDevicePlatform(device);
                string ConnectSuccess_key = "ConnectSuccess";
                DeviceBrand_key = devicePlatform + DeviceBrand_key;
                DeviceType_key = devicePlatform + DeviceType_key;
                DeviceVer_key = devicePlatform + DeviceVer_key;
                IsMount_key = devicePlatform + IsMount_key;
                ConnectResult_key = devicePlatform + ConnectResult_key;
                DeviceBrand_ext = devicePlatform + DeviceBrand_ext;
                ConnectSuccess_key = devicePlatform + ConnectSuccess_key;

                // Holds the same status and device fields as the record above, under the prefixed
                // key names.
                Dictionary<string, string> dicKv = new Dictionary<string, string>();
                if (device != null && device.Connection.DeviceInfo != null)
                {
                    dicKv.Add(DeviceBrand_key, device.Connection.DeviceInfo.Model);
                    dicKv.Add(DeviceType_key, device.Connection.DeviceInfo.OSPlatform.ToString());
                    dicKv.Add(DeviceVer_key, device.Connection.DeviceInfo.OSVersion.ToString());
                    dicKv.Add(IsMount_key, isMount ? "1" : "0");
                    dicKv.Add(ConnectResult_key, e.Status.ToString());
                    dicKv.Add(DeviceBrand_ext, string.IsNullOrEmpty(device.Connection.DeviceInfo.Brand) ? device.Connection.DeviceInfo.Manufacturer : device.Connection.DeviceInfo.Brand);
                }
                else
                {
                    dicKv.Add(DeviceBrand_key, string.Empty);
                    dicKv.Add(DeviceType_key, string.Empty);
                    dicKv.Add(DeviceVer_key, string.Empty);
                    dicKv.Add(IsMount_key, isMount ? "1" : "0");
                    dicKv.Add(ConnectResult_key, e.Status.ToString());
                    dicKv.Add(DeviceBrand_ext, string.Empty);
                }

                // ConnectSuccess is added with an empty value only on Success, so its presence
                // alone marks a successful connect.
                if (e.Status == DeviceConnectionStatus.Success)
                {
                    dicKv.Add(ConnectSuccess_key, "");
                }

                GACollectHelper.CollectDataByThread(devicePlatform + "Device", dicKv);
            }
            catch (Exception ex)
            {
                // Exceptions from any collection call end here and are written to the log.
                Loger.Write(ex);
            }
        }

        /// <summary>
        /// 连接步骤改变事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private  void device_ConnectStepChanged(object sender, ConnectionStepChangedEventArgs e)
        {
            // The whole handler is guarded; an exception is traced by message and the step is
            // dropped.
            try
            {
                if (!ThisIsAvailable())
                {
                    return;
                }
                if (device != null)
                {

                    // Reads as "any step other than NeedDebugMode, or NeedDebugMode before the
                    // debug page was entered", so repeated debug-mode steps of one attempt don't
                    // send duplicate tracking events.
                    if (e.Step != ConnectionStep.NeedDebugMode ||
                            (e.Step == ConnectionStep.NeedDebugMode && !isEnteredUsbDebugPage))
                    {
                        SensorsHelper.TrackerEvent("Device_Connect", new Dictionary<string, object>()
                        {
                            {"Event_Type",     e.Step.ToString() },
                            {"Result",         "3_Connect_StepChanged" },
                            { "PhoneOS",       device.DeviceInfo.OSPlatform.ToString()},
                            { "Connect_Device_Brand",device.DeviceInfo.Manufacturer},
                            { "Connect_Device_Model",device.DeviceInfo.Model},
                            { "System_Version",device.Connection.DeviceInfo.OSVersion.ToString()},
                            {"Connect_Unique_DeviceID",device.Connection.DeviceInfo.PSN },
                        });
                    }

                }



                // Tracking happens in this handler; the page and text changes are passed on to
                // SafeBeginInvoke.
                SafeBeginInvoke(new ConnectionStepChangedEventHandler(OnSafeConnectStepChanged), new object[] { sender, e });
            }
            catch (Exception ex)
            {
                Trace.WriteLine("<ConnectStepChanged> Error: " + ex.Message);
            }
        }

        /// <summary>
        /// 显示指定的连接步骤内容
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private  void OnSafeConnectStepChanged(object sender, ConnectionStepChangedEventArgs e)
        {
            // Once the connection is online, step changes no longer alter the pages.
            if (device == null || device.Connection.IsOnline)
            {
                return;
            }
            // Fills in the device if the connecting page was built before one was known.
            if (this.connectingPage.Device == null)
            {
                this.connectingPage.Device = this.device;
            }
            var devicename = device.DeviceInfo.DisplayName;

            // The first step other than NeedDebugMode after the debug page was shown counts as USB
            // debugging switched on: the flag clears, and an event and a device commit are sent
            // once.
            if (isEnteredUsbDebugPage && e.Step != ConnectionStep.NeedDebugMode)
            {
                isEnteredUsbDebugPage = false;
                GACollectHelper.CollectData("AndroidConnect", "Android_USBDebug_Open2", "");
                GACollectHelper.CommitUsbDebugOpenedDevice(device);
            }

            // Most steps only change the connecting page's StepInfo text. NeedDebugMode, NeedAuth,
            // NeedPassword, the MTP steps, the connect-end steps and the daemon confirmation also
            // switch pages.
            switch (e.Step)
            {
                case ConnectionStep.Wait:
                    connectingPage.StepInfo = ML.GetText("TaskState.None", "Waiting");
                    break;
                case ConnectionStep.DriverInstall_Search:
                    // ML.GetText returns the localized text for the key, or the English default;
                    // {0} is filled with the device's display name.
                    connectingPage.StepInfo = string.Format(ML.GetText("DriverInstallStep.SearchDriver", "Searching {0} driver"), devicename);
                    break;
                case ConnectionStep.DriverInstall_DownloadDriver:
                    connectingPage.StepInfo = string.Format(ML.GetText("DriverInstallStep.DownloadDriver", "Downloading {0} driver"), devicename);
                    break;
                case ConnectionStep.DriverInstall_DocompressDriver:
                    connectingPage.StepInfo = string.Format(ML.GetText("DriverInstallStep.InstallDriver", "Installing {0} driver"), devicename);
                    break;
                case ConnectionStep.DriverInstall_InstallDriver:
                    connectingPage.StepInfo = string.Format(ML.GetText("DriverInstallStep.Decompress", "Decompressing driver files"), devicename);
                    break;
                // Daemon installation and the iOS agent installation show the same message.
                case ConnectionStep.DaemonInstall_Install:
                case ConnectionStep.InstalliOSAgent:
                    connectingPage.StepInfo = ML.GetText("DriverInstallStep.InstallDaemon", "Installing Android driver on your device");
                    break;
                case ConnectionStep.Android_Connect_MTPMode:
                case ConnectionStep.Android_Connect_MTPMode_End:
                    connectingPage.StepInfo = string.Format(ML.GetText("DriverInstallStep.InitializeDevice", "Initializing device"), devicename);
                    ShowPage(DevicePageType.Connecting);
                    break;
                case ConnectionStep.NeedDebugMode:
                    ShowPage(DevicePageType.NeedDebugMode);
                    // Only Android devices set the flag and send DebugClosed; the flag keeps this
                    // to one record per attempt.
                    if (device.Connection.DeviceInfo.OSPlatform == MobilePlatformID.Android && !isEnteredUsbDebugPage)
                    {
                        isEnteredUsbDebugPage = true;

                        Dictionary<string, string> dic = new Dictionary<string, string>();
                        dic.Add("Connect_AndroidProcess", "DebugClosed");
                        GACollectHelper.CollectDataByThread("Connect_Behaviour", dic);
                    }
                    break;
                case ConnectionStep.NeedAuth:
                    ShowPage(DevicePageType.NeedAuth);
                    // Same pattern as the debug step: one NotTrusted record per attempt, Android
                    // only.
                    if (device.Connection.DeviceInfo.OSPlatform == MobilePlatformID.Android && !isEnteredAuthPage)
                    {
                        isEnteredAuthPage = true;

                        Dictionary<string, string> dic = new Dictionary<string, string>();
                        dic.Add("Connect_AndroidProcess", "NotTrusted");
                        GACollectHelper.CollectDataByThread("Connect_Behaviour", dic);
                    }
                    break;
                case ConnectionStep.NeedPassword:
                    ShowPage(DevicePageType.Password);
                    break;
                // Both steps show the replug text. The connection and connectTask are cancelled
                // only when the connection's own status is NeedReplugDevice.
                case ConnectionStep.NeedReplugDevice:
                case ConnectionStep.iOS_Connect:
                    connectingPage.StepInfo = ML.GetText("DriverInstallStep.Replug", "Need replug");
                    if (device.Connection.Status == DeviceConnectionStatus.NeedReplugDevice)
                    {
                        device.Connection.CancelConnect();
                        connectTask.Cancel();
                    }
                    break;
                case ConnectionStep.ANDROID_MTP_CONNECT_SUCCESS:
                case ConnectionStep.iOS_Connect_End:
                    connectingPage.StepInfo = ML.GetText("INF_PhoneTransfer_Connecting_Hint", "Connecting...");
                    ShowPage(DevicePageType.Connecting);
                    break;
                // This step always goes to a freshly built daemon confirmation page, unless that
                // page is already active.
                case ConnectionStep.InstallDeamon_Confirm:
                    ShowPage(DevicePageType.ConfirmDeamonInstall);
                    break;
                // Shows a warning box and leaves the current page unchanged.
                case ConnectionStep.iOS_Affirm_Unkown_Access:
                    MsgBox.ShowWarn(ML.GetText("INF_IsAllowUnMarketInstal", "To install applications directly from local computer, please enable \"Unknown sources\" on the phone by Settings > Applications > Unknown sources."));
                    break;
                default:
                    // Unlisted steps fall back to a generic "Connecting your {0}" text with the
                    // display name.
                    connectingPage.StepInfo = string.Format(ML.GetText("INF_DeviceConnecting1", "Connecting your {0}"), devicename);
                    break;
            }
        }

        /// <summary>
        /// 取消连接
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private  void connectingPage_CancelConnect(object sender, EventArgs e)
        {
            // connectTask is null before the first StartConnect; the error page is shown either
            // way.
            if (connectTask != null)
            {
                connectTask.Cancel();
            }
            ShowPage(DevicePageType.ConnectFailed);
        }

        /// <summary>
        /// 设备连接结束
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public  void device_Connected(object sender, EventArgs e)
        {
            // Android devices first load device info asynchronously and report success from its
            // callback. Other platforms report success at once if online. Success analytics follow
            // for any online device.
            if (!ThisIsAvailable())
            {
                return;
            }

            if (device.DeviceInfo.OSPlatform == MobilePlatformID.Android)
            {
                // LoadDeviceInfoCompleted calls DoConnectSuccess without looking at the load
                // result.
                device.DeviceInfo.Load(new SyncCompletedHandler(LoadDeviceInfoCompleted), null);              
            }
            else if (device.Connection.IsOnline)
            {
                DoConnectSuccess();
            }

            if (device != null && device.Connection.IsOnline)
            {
                Dictionary<string, string> dic = new Dictionary<string, string>();
                switch (device.Connection.DeviceInfo.OSPlatform)
                {
                    case MobilePlatformID.Android:
                        dic.Add("Connect_Android_Success", "Transfer");
                        break;
                    case MobilePlatformID.iOS:
                        dic.Add("Connect_iOS_Success", "Transfer");
                        break;
                    case MobilePlatformID.IPodTouch:
                        dic.Add("Connect_iPod_Success", "Transfer");
                        break;
                    default:
                        break;
                }

                GACollectHelper.CollectDataByThread("Connect_Behaviour", dic);
            }
        }

        /// <summary>
        /// Shows the error page only when a device is set and its connection is no longer online.
        /// </summary>
        public void device_Disconnected(object sender, EventArgs e)
        {
            if (device == null || device.Connection.IsOnline)
            {
                return;
            }
            ShowPage(DevicePageType.ConnectFailed);
        }

        /// <summary>
        /// 异步加载设备信息完成
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void LoadDeviceInfoCompleted(object sender, SyncCompletedEventArgs e)
        {
            // The result in e is not checked, so success is reported even if the info load failed.
            this.DoConnectSuccess();
        }

        /// <summary>
        /// 连接设备成功
        /// </summary>
        private void DoConnectSuccess()
        {
            // The connected device is committed to GA before the trace and the success event.
            GACollectHelper.CommitConnectedDevice(device);
            if (device.Connection.DeviceInfo.OSPlatform == MobilePlatformID.Android)
            {
                GACollectHelper.CollectData("AndroidConnect", "AndroidConnect_Success2", "");
            }

            // 设备连接成功打印设备信息
            if (device != null && device.Connection.IsOnline && device.DeviceInfo != null)
            {
                IDeviceInfo info = device.DeviceInfo;
                string deviceInfo = string.Format("......device [{0}] connected. info is... platform: {1}; version: {2}; model: {3}; brand: {4}; manufacturer: {5}", info.DisplayName, info.OSPlatform, info.OSVersion, info.Model, info.Brand, info.Manufacturer);
                if (info.OSPlatform == MobilePlatformID.Android && device.DaemonManager != null)
                {
                    deviceInfo += "; daemonManager Version: " + device.DaemonManager.Version.ToString();
                }
                Trace.WriteLine(deviceInfo);
            }

            // Copying the event to a local before the null check means a handler removed between
            // the check and the call cannot cause a null invocation.
            MethodInvoker connectSuccess = OnConnectSuccess;
            if (connectSuccess != null)
            {
                connectSuccess();
            }
        }

        /// <summary>
        /// 重试连接
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void connectErrorPage_RetryConnect(object sender, EventArgs e)
        {
            // Retry waits for the disconnect to finish, then forces StartConnect so a new task
            // starts even for the same device.
            if (device != null)
            {
                device.Connection.DisConnect(null).WaitDone();
                StartConnect(device, true);
            }
            else
            {
                // Without a device, the retry simply keeps the error page active.
                devicePages.ActivePage = this.connectErrorPage;
            }
        }

        /// <summary>
        /// 开始连接手机
        /// </summary>
        /// <param name="device">设备对象</param>
        public  void StartConnect(IMobileDevice device, bool force = false)
        {
            // A null device shows the UsbConnect page, which SafeShowPage maps to the error page.
            if (device == null)
            {
                ShowPage(DevicePageType.UsbConnect);
                return;
            }
            // The error page gets a device only once; later calls leave it unchanged.
            if (this.connectErrorPage != null && this.connectErrorPage.Device == null)
            {
                this.connectErrorPage.Device = device;
            }
            // Resets the connecting page's display on every call, even when no new attempt starts.
            this.connectingPage.InitConnectUI();

            // A new attempt starts when no page is active yet, the device differs, force is set or
            // the current connection is offline. For example, calling again with the same online
            // device and force false only reaches the analytics below. When this.device is null,
            // the device != this.device test is true first, so this.device.Connection is not read.
            if (devicePages.ActivePage == null || device != this.device || force || !this.device.Connection.IsOnline)
            {
                GACollectHelper.AddDeviceToConnectingList(device);

                // Both once-per-attempt flags start clear for each new attempt.
                isEnteredUsbDebugPage = false;
                isEnteredAuthPage = false;

                if (device.Connection.DeviceInfo.OSPlatform == MobilePlatformID.Android
                    && !device.Connection.IsOnline)
                {
                    GACollectHelper.CollectData("AndroidConnect", "AndroidConnect2", "");
                }

                // this.device must be updated before RegisterEvent, which subscribes to
                // this.device.
                if (this.device != device)
                {
                    this.device = device;
                }
                // Subscribing and showing the connecting page before BeginConnect lets the
                // handlers receive the events raised once the attempt starts.
                RegisterEvent();
                ShowPage(DevicePageType.Connecting);
                // connectTask is replaced by the new attempt; progress is hooked only when a task
                // was returned.
                connectTask = DeviceConnectionHelper.BeginConnect(device.Connection, null);
                if (connectTask != null)
                {
                    connectTask.ProgressChanged += connectTask_ProgressChanged;
                }
            }

            // The "Transfer" Connect_Behaviour entry is sent on every call with a device, whether
            // or not a new attempt started.
            if (device != null)
            {
                Dictionary<string, string> dic = new Dictionary<string, string>();
                switch (device.Connection.DeviceInfo.OSPlatform)
                {
                    case MobilePlatformID.Android:
                        dic.Add("Connect_Android", "Transfer");
                        break;
                    case MobilePlatformID.iOS:
                        dic.Add("Connect_iOS", "Transfer");
                        break;
                    case MobilePlatformID.IPodTouch:
                        dic.Add("Connect_iPod", "Transfer");
                        break;
                    default:
                        break;
                }

                GACollectHelper.CollectDataByThread("Connect_Behaviour", dic);
            }
        }

        /// <summary>
        /// 解绑设备事件
        /// </summary>
        public void ReleaseDeviceEvent()
        {
            // Besides undoing RegisterEvent, this also detaches device_Connected and cancels any
            // running connection.
            if (device != null)
            {
                device.Connection.BeginConnected -= device_BeginConnect;
                device.Connection.EndConnected -= device_EndConnected;
                device.Connection.ConnectStepChanged -= device_ConnectStepChanged;
                device.Connection.Connected -= device_Connected;
                //断开连接
                device.Connection.CancelConnect();
            }
        }

        /// <summary>
        /// 进度修改事件响应
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void connectTask_ProgressChanged(object sender, System.ComponentModel.ProgressChangedEventArgs e)
        {
            // Progress is dropped once all devices are closed.
            if (DeviceManager.IsClosedAlldevice)
            {
                return;
            }

            SafeInvoke(new System.ComponentModel.ProgressChangedEventHandler(SafeConnectProgressChanged), new object[] { sender, e });
        }

        /// <summary>
        /// 调用修改进度
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private  void SafeConnectProgressChanged(object sender, System.ComponentModel.ProgressChangedEventArgs e)
        {
            if (this.connectingPage != null)
            {
                // The task's percentage goes straight to the connecting page's progress display.
                this.connectingPage.Progress = e.ProgressPercentage;
            }
        }

        /// <summary>
        /// 显示页面
        /// </summary>
        /// <param name="pageType">页面类型</param>
        public void ShowPage(DevicePageType pageType)
        {
            // Public entry point that runs SafeShowPage through SafeInvoke; every page switch in
            // this class goes through it.
            SafeInvoke(new Action<DevicePageType>(SafeShowPage), new object[] { pageType });
        }

        /// <summary>
        /// 安全调用：显示页面
        /// </summary>
        /// <param name="pageType"></param>
        private  void SafeShowPage(DevicePageType pageType)
        {
            // The connecting and error pages always exist. The sleep, auth, debug, password and
            // recovery pages are created on first request and reused; the daemon page is rebuilt
            // each time.
            switch (pageType)
            {
                case DevicePageType.Connecting:
                    {
                        this.devicePages.ActivePage = this.connectingPage;
                        break;
                    }
                case DevicePageType.Sleep:
                    {
                        if (this.sleepPage == null)
                        {
                            // The new sleep page is added with TabStop on and Visible off, and
                            // becomes visible only as the active page.
                            this.sleepPage = new SetupSleepPage(this.device);
                            this.sleepPage.TabStop = true;
                            this.sleepPage.Visible = false;
                            this.devicePages.Pages.Add(this.sleepPage);
                        }
                        this.devicePages.ActivePage = this.sleepPage;
                        break;
                    }
                case DevicePageType.NeedAuth:
                    {
                        // Android and iOS use different auth pages; other platforms get no page
                        // change for NeedAuth.
                        switch (device.DeviceInfo.OSPlatform)
                        {
                            case MobilePlatformID.Android:
                                if (authPage == null)
                                {
                                    authPage = new SetupAuthPage(device);
                                    devicePages.Pages.Add(authPage);
                                }

                                devicePages.ActivePage = authPage;
                                // The auth commit runs each time the Android auth page is
                                // activated.
                                GACollectHelper.CommitAuthDevice(device);
                                break;
                            case MobilePlatformID.iOS:
                                if (iosAuthPage == null)
                                {
                                    iosAuthPage = new iOSSetupAuthPage(device);
                                    // Leaving sleep on the iOS auth page, like the password page's
                                    // ExitSleepEvent, triggers a forced reconnect through
                                    // authPage_ExitSleep.
                                    iosAuthPage.ExitSleep += authPage_ExitSleep;
                                    devicePages.Pages.Add(iosAuthPage);
                                }
                                devicePages.ActivePage = iosAuthPage;
                                break;
                        }

                        break;
                    }
                case DevicePageType.NeedDebugMode:
                    {
                        // Returning when already active keeps CommitUsbDebugDevice from running
                        // again on repeated debug-mode steps.
                        if (this.devicePages.ActivePage == this.usbDebugPage)
                        {
                            return;
                        }
                        if (this.usbDebugPage == null)
                        {
                            this.usbDebugPage = new USBDebugPage(this.device);
                            this.devicePages.Pages.Add(this.usbDebugPage);
                        }
                        this.devicePages.ActivePage = this.usbDebugPage;
                        GACollectHelper.CommitUsbDebugDevice(this.device);
                        break;
                    }
                case DevicePageType.ConfirmDeamonInstall:
                    //为了写维护日志，多建立当前View
                    if (deamonPage != null && this.devicePages.ActivePage == deamonPage)
                    {
                        return;
                    }
                    // Any previous daemon page is removed before a new one is added, so at most
                    // one is in the page list.
                    if (deamonPage != null)
                    {
                        this.devicePages.Pages.Remove(deamonPage);
                    }
                    deamonPage = new DeamonConfirmPage(this.device);

                    this.devicePages.Pages.Add(this.deamonPage);
                    this.devicePages.ActivePage = deamonPage;
                    break;
                case DevicePageType.Password:
                    {
                        if (this.passwordPage == null)
                        {
                            this.passwordPage = new iOSNeedPasswordPage(device);
                            this.passwordPage.ExitSleepEvent += authPage_ExitSleep;
                            this.devicePages.Pages.Add(this.passwordPage);
                        }
                        this.devicePages.ActivePage = this.passwordPage;
                        break;
                    }
                case DevicePageType.Recovery:
                    {
                        if (this.recoveryPage == null)
                        {
                            this.recoveryPage = new iOSRecoveryPage(this.device);
                            this.devicePages.Pages.Add(this.recoveryPage);
                        }
                        this.devicePages.ActivePage = this.recoveryPage;
                        break;
                    }
                case DevicePageType.ConnectFailed:
                case DevicePageType.UsbConnect:
                    {

                        // ConnectFailed and UsbConnect share the error page, which gets the
                        // current device if it still has none.
                        if (this.connectErrorPage.Device == null)
                        {
                            this.connectErrorPage.Device = device;
                        }

                        this.devicePages.ActivePage = this.connectErrorPage;
                        break;
                    }
                default:
                    // Page types without a case here only write a trace line; the active page
                    // stays as it is.
                    System.Diagnostics.Trace.WriteLine("[ConnectForm] show page..." + pageType.ToString());
                    break;
            }
        }

        private void authPage_ExitSleep(object sender, EventArgs e)
        {
            // Restarts with force so a new connect task starts for the same device after it leaves
            // sleep.
            this.StartConnect(device, true);
        }

        /// <summary>
        /// 释放资源
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // components is disposed only on an explicit dispose and when it was created; the base
            // class then releases the rest.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// 初始化控件
        /// </summary>
        private void InitializeComponent()
        {
            this.devicePages = new GPageControl();
            ((System.ComponentModel.ISupportInitialize)(this.devicePages)).BeginInit();
            this.SuspendLayout();
            // 
            // devicePages
            // 
            this.devicePages.Dock = DockStyle.Fill;
            this.devicePages.Location = new System.Drawing.Point(0, 0);
            this.devicePages.Name = "devicePages";
            this.devicePages.Size = new System.Drawing.Size(1130, 543);
            this.devicePages.TabStop = false;
            // 
            // ConnectPage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.GControls.Add(this.devicePages);
            this.Name = "ConnectPage";
            this.Size = new System.Drawing.Size(1130, 543);
            ((System.ComponentModel.ISupportInitialize)(this.devicePages)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
