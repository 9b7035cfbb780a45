/*
 * Device connection over a socket client. The constructor wires the client's connect, disconnect
 * and device-info events, and GetBeginConnectTask runs a SocketConnectTask whose device info and
 * completion flow back through the same handlers. Device info from either source replaces
 * SocketInfo and copies name and UUID into DeviceInfo. The stored completion callback is called on
 * task completion and on CancelConnect. Permission properties read the cached SocketInfo, while
 * CheckNotifyPermission refreshes it over HTTP.
 */
namespace ZALRELIN.Device.SocketDevice
{
    using System;
    using System.Diagnostics;
    using System.Windows.Forms;
    using ZALRELIN.Device.Connection;
    using ZALRELIN.Tasks;
    using Newtonsoft.Json;

    public class SocketConnection : DeviceConnection, IDeviceConnection, IDisposable, IServiceProvider, System.ComponentModel.Design.IServiceContainer, IDeviceConnectionEvents, IDeviceConnectionEventsPreventing, IDeviceConnectionRebootPreventing
    {
        private SocketDeviceInfo socketInfo;
        private AsynchronousClient client;

        public SocketConnection(DeviceBaseInfo baseInfo) : base(baseInfo, DeviceConnectionMode.Socket)
        {
            client = new AsynchronousClient(this);
            client.DisConnected += OnDisConnected;
            client.Connected += OnConnected;

            client.ReceiveInfo += Task_ReceiveInfo;
        }

        public override DeviceConnectPrepareStatus ConnectPrepareCheck()
        {
            // Reports a fixed ready combination without checking the device.
            return DeviceConnectPrepareStatus.Available | DeviceConnectPrepareStatus.InApplicationMode | DeviceConnectPrepareStatus.MobileDeviceRunning;
        }

        /// <summary>
        /// No waiting step: readiness is reported at once.
        /// </summary>
        protected override bool DoWaitReady(ZALRELIN.Tasks.IAsyncTaskExecution task, WaitReadyState expectState, IntPtr wndOwner, ConnectionOptions options)
        {
            return true;
        }

        /// <summary>
        /// Kept from the last GetBeginConnectTask call and reused by Task_Completed and
        /// CancelConnect.
        /// </summary>
        private SyncCompletedHandler connectCompleted;

        public override AsyncTask GetBeginConnectTask(DeviceConnectionToStatus toStatus, IntPtr wndOwner, ConnectionOptions options, SyncCompletedHandler completed, object userState)
        {
            Trace.WriteLine("SocketConnection_GetBeginConnectTask.");
            connectCompleted = completed;
            // userState is expected to be the SocketDevice; any other value passes null to the
            // task.
            SocketDevice device = userState as SocketDevice;
            SocketConnectTask task = new SocketConnectTask(device, options, this);
            task.ReceiveInfo += Task_ReceiveInfo;
            task.Completed += Task_Completed;
            task.Start();
            return task;
        }

        /// <summary>
        /// The caller's callback runs first, then the base connection's completion handling.
        /// </summary>
        private void Task_Completed(object sender, SyncCompletedEventArgs e)
        {
            if (connectCompleted != null)
            {
                connectCompleted(sender, e);
            }
            //通知D层完成处理
            OnConnectCompleted(e);
        }

        /// <summary>
        /// The SocketInfo setter raises DeviceInfoUpdate before FriendlyName and PSN are copied, so
        /// handlers still see the old DeviceInfo values.
        /// </summary>
        private void Task_ReceiveInfo(object sender, SocketDeviceInfo info)
        {
            SocketInfo = info;
            this.DeviceInfo.FriendlyName = info.Name;
            this.DeviceInfo.PSN = info.UUID;
        }

        /// <summary>
        /// Marks the connection offline before telling the client, then raises the disconnected
        /// event; always reports success.
        /// </summary>
        protected override bool DoDisConnect(IAsyncTaskExecution task, object userState)
        {
            Status = DeviceConnectionStatus.Offline;
            if (client != null)
            {
                client.DoDisConnect();
            }
            OnDisConnected(EventArgs.Empty);
            return true;
        }

        private void OnDisConnected(object sender, EventArgs e)
        {
            this.Status = DeviceConnectionStatus.Offline;
            OnDisConnected(EventArgs.Empty);
        }

        private void OnConnected(object sender, EventArgs e)
        {
            this.Status = DeviceConnectionStatus.Online;
            OnConnected(EventArgs.Empty);
        }

        /// <summary>
        /// After the base cancel, reports cancellation to the stored callback with a Canceled
        /// status and a null sender.
        /// </summary>
        public void CancelConnect()
        {
            base.CancelConnect();
            if (connectCompleted != null)
            {
                SyncCompletedEventArgs completedArgs = new SyncCompletedEventArgs(new DummyAsyncTask(false, null), null, null, null, TaskCompletedStatus.Canceled, 0, "", null);
                connectCompleted(null, completedArgs);
            }
        }

        public override double ReadTransferRate
        {
            get { return 31457280; }
        }

        public override double WriteTransferRate
        {
            get { return 31457280; }
        }

        /// <summary>
        /// Shared HTTP and socket client, created once in the constructor; NoticeManager also calls
        /// it.
        /// </summary>
        public AsynchronousClient Client
        {
            get
            {
                return client;
            }
        }

        /// <summary>
        /// Setting raises DeviceInfoUpdate even for null or unchanged values.
        /// </summary>
        public SocketDeviceInfo SocketInfo
        {
            get
            {
                return socketInfo;
            }
            set
            {
                socketInfo = value;
                if (DeviceInfoUpdate != null)
                {
                    DeviceInfoUpdate(this, EventArgs.Empty);
                }
            }
        }

        public event EventHandler DeviceInfoUpdate;

        /// <summary>
        /// False when no info is cached, the map is missing, or the Storage entry is absent or
        /// false.
        /// </summary>
        public bool HasFilePermission
        {
            get
            {
                return socketInfo != null && socketInfo.Permission != null && socketInfo.Permission.ContainsKey(DevicePermission.Storage) && socketInfo.Permission[DevicePermission.Storage];
            }
        }

        public bool HasNotifyPermission
        {
            get
            {
                return socketInfo != null && socketInfo.Permission != null && socketInfo.Permission.ContainsKey(DevicePermission.Notify) && socketInfo.Permission[DevicePermission.Notify];
            }
        }

        /// <summary>
        /// Only when online: refetches DeviceInfo as JSON and replaces socketInfo directly, so
        /// DeviceInfoUpdate is not raised. When the notify permission is absent and openSetting is
        /// true, it asks the device to open its notification-listener settings. Any exception is
        /// logged and false is returned.
        /// </summary>
        public bool CheckNotifyPermission(bool openSetting)
        {
            Trace.WriteLine(string.Format("CheckNotifyPermission openflg : {0}.", openSetting.ToString()));
            string url = string.Empty;
            bool hasNoticePermission = false;
            try
            {
                if (IsOnline && client != null)
                {
                    url = client.HttpGetByParam("DeviceInfo");
                    Trace.WriteLine(string.Format("Get DeviceInfo result : {0}.", url));
                    socketInfo = JsonConvert.DeserializeObject<SocketDeviceInfo>(url);
                    if (socketInfo != null)
                    {
                        // A missing Notify key leaves the flag false.
                        socketInfo.Permission.TryGetValue(DevicePermission.Notify, out hasNoticePermission);
                    }
                    if (!hasNoticePermission && openSetting)
                    {
                        url = client.HttpGetByParam("Action?action=android.settings.ACTION_NOTIFICATION_LISTENER_SETTINGS");
                        Trace.WriteLine(string.Format("Open settings result : {0}.", url));
                    }
                }
            }
            catch (Exception e)
            {
                Trace.WriteLine(string.Format("content : {0}, Exception :{1}", url, e.ToString()));
            }
            return hasNoticePermission;
        }
    }
}
