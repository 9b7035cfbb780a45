/*
 * Shows a phone's notification messages on the left and a Transfer page on the right, both
 * following one socket device kept in the static CollaboratMainForm.SocketDevice. Loading starts a
 * connection when needed. The connection task's steps drive a pairing dialog built from a QR
 * bitmap, and a successful Connected event runs the load path again. Loading picks the list, empty
 * or authorize message page and reads stored notices on background tasks, with UI work passed
 * through SafeInvoke. When notification permission is missing, a one-second timer polls for it
 * until it is granted or about 30 ticks pass.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Diagnostics;

using WUL;
using WUL.Ctrls;
using WUL.Localization;

using ZALRELIN.Device;
using ZALRELIN.Device.SocketDevice;
using IxtaDor.DeviceRes.Collaborat;
using IxtaDor.Util;
using System.Threading.Tasks;


namespace IxtaDor.DeviceRes
{
    /// <summary>
    /// Reads and replaces the static CollaboratMainForm.SocketDevice, so every instance of this
    /// control works on the same connection object.
    /// </summary>
    [ToolboxItem(true)]
    public class CollaboratFunctionMainForm : GUserControl
    {
        #region Fields
        /// <summary>
        /// Created on the first call to ChangeActivePage and then reused; the IsDeviceOnline setter
        /// updates it only once it exists.
        /// </summary>
        CTransferForm transferForm;
        CPairingBox pairingBox;
        /// <summary>
        /// Message pages hosted in pcMsg; each stays null until ChangeMsgActivePage first asks for
        /// it, and its events are wired only at creation.
        /// </summary>
        NNoMsgPage noMsgPage;
        NMsgListPage msgListPage;
        NLoadingPage msgLoadingPage;
        NFailPage msgFailPage;
        NAuthorizePage msgAuthorizePage;

        /// <summary>
        /// Set in InitUiData only when the shared device is online; Time_Tick reads it to poll
        /// notification permission.
        /// </summary>
        IMobileSocketDevice device;
        /// <summary>
        /// Created on the first authorize request and reused afterwards, so Tick is subscribed
        /// once.
        /// </summary>
        Timer authorizeTime;
        /// <summary>
        /// True when the last RecreateConnection used ConnectionOptions.Random.
        /// Connection_Connected reads it to choose between the auto-pair and the manual re-pair
        /// tracking events.
        /// </summary>
        bool autoPairFlg = false;
        /// <summary>
        /// Ticks counted in the current permission poll; both stop paths in Time_Tick put it back
        /// to 0.
        /// </summary>
        int timeCount = 0;
        bool isDeviceOnline = false;
        #endregion

        #region private enum

        /// <summary>
        /// Transfer is the only member; the menu button stores it in Tag, and btnMenuTab_Click
        /// casts it back.
        /// </summary>
        private enum FunctionPageType
        {
            Transfer = 0,
        }

        private enum FunctionMsgPageType
        {
            NoMsgPage = 0,
            MsgListPage = 1,
            MsgLoadingPage = 2,
            MsgFailPage = 3,
            MsgAuthorizePage = 4,
        }

        #endregion

        #region Init and UnInit
        public CollaboratFunctionMainForm()
        {
            // The button tags can be assigned only after InitializeComponent has created the
            // buttons.
            InitializeComponent();
            InitializesButtonTag();
        }

        /// <summary>
        /// Connection_Connected calls this again after every successful connect. It tolerates
        /// repeated calls because pages are reused and handlers are detached before they are
        /// attached.
        /// </summary>
        private void CollaboratFunctionMainForm_Load(object sender, EventArgs e)
        {
            pnlTips.Visible = false;
            ChangeActivePage(FunctionPageType.Transfer);

            InitUiData();
        }

        /// <summary>
        /// When the shared device is missing or offline, a Random connect is started first. If
        /// BeginConnect has not brought it online by the second check, the offline branch shows
        /// stored notices, and the Connected handler later runs this method again.
        /// </summary>
        private void InitUiData()
        {
            // Read before any reconnect; the offline loader may replace an empty id with a key
            // taken from the stored records.
            var deviceId = TGConfig.AppConfig.System.DeviceId;

            if (CollaboratMainForm.SocketDevice == null ||
                !CollaboratMainForm.SocketDevice.Connection.IsOnline)
            {
                RecreateConnection(ConnectionOptions.Random);
            }

            if (CollaboratMainForm.SocketDevice != null &&
                CollaboratMainForm.SocketDevice.Connection.IsOnline)
            {
                device = CollaboratMainForm.SocketDevice as IMobileSocketDevice;

                // With permission, the page depends on whether stored notices exist for this
                // device's PSN. Without it, the authorize page is shown, and its Next event starts
                // the permission poll.
                if (device.CheckNotifyPermission(false))
                {
                    if (SocketDeviceManager.IsExitsNoticeData(CollaboratMainForm.SocketDevice.Connection.DeviceInfo.PSN))
                    {
                        ChangeMsgActivePage(FunctionMsgPageType.MsgListPage);

                        // The list page is activated before the task starts, so msgListPage exists
                        // when the loader fills it.
                        AsyncTask.NewTask<string>("AsyncLoadNotice", AsyncLoadNotice, deviceId, null, null).Start();
                    }
                    else
                    {
                        ChangeMsgActivePage(FunctionMsgPageType.NoMsgPage);
                    }
                    Trace.WriteLine("Connected 1.");
                }
                else
                {
                    ChangeMsgActivePage(FunctionMsgPageType.MsgAuthorizePage);
                }

                if (device != null)
                {
                    // Detaching first keeps a single subscription however many times this method
                    // runs.
                    device.NoticeManager.ReceiveNotice -= new ReceiveNoticeEventHandler(NoticeManager_ReceiveNotice);
                    device.NoticeManager.ReceiveNotice += new ReceiveNoticeEventHandler(NoticeManager_ReceiveNotice);
                }

                CollaboratMainForm.SocketDevice.Connection.DisConnected -= new EventHandler(Connection_DisConnected);
                CollaboratMainForm.SocketDevice.Connection.DisConnected += new EventHandler(Connection_DisConnected);

                Trace.WriteLine("Connected 2.");
                // The property setter also updates the status icon, the banner and the child
                // pages.
                this.IsDeviceOnline = true;
                this.labDeviceName.Text = CollaboratMainForm.SocketDevice.DeviceInfo.CustomName;
            }
            else 
            {
                // Offline: shows notices saved for the configured device id, with the saved device
                // name.
                AsyncTask.NewTask<string>("AsyncLoadOfflineNotice", AsyncLoadOfflineNotice, deviceId, null, null).Start();
                this.labDeviceName.Text = TGConfig.AppConfig.System.DeviceName;

                this.IsDeviceOnline = false;
            }
        }

        /// <summary>
        /// Runs on a background task. It fetches the records, takes the list for the connected PSN,
        /// and builds and adds the items on the UI thread. The deviceId argument is not read.
        /// </summary>
        private bool AsyncLoadNotice(AsyncTask task, string deviceId)
        {
            var notices = SocketDeviceManager.GetNoticeRecords(CollaboratMainForm.SocketDevice.Connection.DeviceInfo.PSN);
            var msgData = notices[CollaboratMainForm.SocketDevice.Connection.DeviceInfo.PSN];

            List<MsgListItem> temps = new List<MsgListItem>();

            SafeInvoke(delegate
            {
                foreach (var item in msgData)
                {
                    MsgListItem temp = new MsgListItem();
                    temp.NoticeItem = item;

                    temps.Add(temp);
                }

                // Clearing before adding makes a reload replace the list instead of appending to
                // it.
                this.msgListPage.ClearAllMsgItem();
                foreach (var item in temps)
                {
                    this.msgListPage.AddMsgListItem(item);
                }
            });

            return true;
        }

        /// <summary>
        /// Background loader for the offline case. With an empty id and no records, it returns
        /// without changing the page. With records and an empty id, the first key is adopted and
        /// saved as both the configured device id and name, so later loads find it. With records,
        /// the list page shows the entries under that id; with none, the authorize page is shown.
        /// </summary>
        private bool AsyncLoadOfflineNotice(AsyncTask task, string deviceId)
        {
            var recordes = SocketDeviceManager.GetNoticeRecords(deviceId);

            if (string.IsNullOrEmpty(deviceId))
            {
                if (recordes == null || recordes.Count == 0)
                {
                    return true;
                }
            }

            if (recordes.Count > 0)
            {
                if (string.IsNullOrEmpty(deviceId))
                {
                    foreach (var item in recordes)
                    {
                        // Only the first enumerated key is taken; the break ends the loop after
                        // one item.
                        deviceId = TGConfig.AppConfig.System.DeviceId = item.Key;
                        deviceId = TGConfig.AppConfig.System.DeviceName = item.Key;
                        break;
                    }
                }

                SafeInvoke(delegate
                {
                    ChangeMsgActivePage(FunctionMsgPageType.MsgListPage);
                    var items = recordes[deviceId];

                    this.msgListPage.ClearAllMsgItem();
                    foreach (var item in items)
                    {
                        MsgListItem temp = new MsgListItem();
                        temp.NoticeItem = item;

                        this.msgListPage.AddMsgListItem(temp);
                    }
                });
            }
            else
            {
                SafeInvoke(delegate
                {
                    ChangeMsgActivePage(FunctionMsgPageType.MsgAuthorizePage);
                });
            }
            return true;
        }

        /// <summary>
        /// Raised by the device's notice manager. Each non-null notice switches to the list page
        /// and adds one item, so the list grows by one per notice; a null notice is ignored.
        /// </summary>
        private void NoticeManager_ReceiveNotice(INoticeItem notice)
        {
            if (notice != null)
            {
                SafeInvoke(delegate
                {
                    ChangeMsgActivePage(FunctionMsgPageType.MsgListPage);

                    var temp = new MsgListItem();
                    temp.NoticeItem = notice;

                    msgListPage.AddMsgListItem(temp);
                });
            }
        }

        /// <summary>
        /// Marks the device offline and shows the tips banner, whose Re-pair button starts a manual
        /// reconnect.
        /// </summary>
        private void Connection_DisConnected(object sender, EventArgs e)
        {
            SafeInvoke(delegate
            {
                this.IsDeviceOnline = false;
                this.pnlTips.Visible = true;
            });
        }
        #endregion

        #region Active Page
        private void ChangeActivePage(FunctionPageType pageType)
        {
            // Any value other than Transfer leaves this null, and the active page stays unchanged.
            GControl activatePage = null;
            switch (pageType)
            {
                case FunctionPageType.Transfer:
                    {
                        btnMenuTransfer.Checked = true;
                        if (transferForm == null)
                        {
                            transferForm = new CTransferForm();
                            pcFunction.GControls.Add(transferForm);
                        }
                        activatePage = transferForm;
                        break;
                    }
            }

            if (activatePage != null)
            {
                this.pcFunction.ActivePage = activatePage;
            }
        }

        private void btnMenuTab_Click(object sender, EventArgs e)
        {
            // The designer first sets Tag to an empty string; InitializesButtonTag replaces it
            // with the enum before any click can arrive.
            FunctionPageType pageType = (FunctionPageType)((sender as GButton).Tag);
            ChangeActivePage(pageType);
        }

        private void btnRepair_Click(object sender, EventArgs e)
        {
            // Stays disabled until Connection_Connected or the closing of the pairing dialog
            // enables it again, so a second click can't start another connect in the meantime.
            btnRepair.Enabled = false;
            SensorsHelper.TrackerEvent("FoneM_Collaborat_Click_RePair");
            RecreateConnection(ConnectionOptions.None);
        }

        /// <summary>
        /// Starts a new attempt on the shared device and creates the device if it is absent. Random
        /// marks an automatic pair and None a manual re-pair; Connection_Connected reads the flag
        /// later. Exceptions are written to the trace and swallowed, so a failed start leaves the
        /// UI as it was.
        /// </summary>
        private void RecreateConnection(ConnectionOptions options = ConnectionOptions.None)
        {
            try
            {
                if (options == ConnectionOptions.Random)
                {
                    //开始自动配对
                    SensorsHelper.TrackerEvent("FoneM_Start_AutoPair");
                    autoPairFlg = true;
                }
                else
                    autoPairFlg = false;

                if (CollaboratMainForm.SocketDevice == null)
                {
                    CollaboratMainForm.SocketDevice = SocketDeviceManager.NewSocketDevice();
                }
                else 
                {
                    // An existing device has any pending attempt cancelled before the new
                    // BeginConnect.
                    CollaboratMainForm.SocketDevice.Connection.CancelConnect();
                }

                if (CollaboratMainForm.SocketDevice.Connection.IsConnecting)
                {
                    CollaboratMainForm.SocketDevice.Connection.CancelConnect();
                }

                // Connects toward the online state. Progress arrives through StepChanged, the end
                // through Completed, and success also through the connection's Connected event.
                IAsyncTask task = CollaboratMainForm.SocketDevice.Connection.BeginConnect(DeviceConnectionToStatus.IsOnline, IntPtr.Zero, options, null, CollaboratMainForm.SocketDevice);

                // The task may be reused across reconnects, so each handler is detached before it
                // is attached to avoid double callbacks. The task is already running: the step
                // handler is attached first, before the QR code step can pass unseen.
                task.StepChanged -= new IAsyncTaskStepEventHandler(Task_StepChanged);
                task.StepChanged += new IAsyncTaskStepEventHandler(Task_StepChanged);
                // Shown at once; Task_Completed or the IsDeviceOnline setter replaces it.
                this.imgDeviceState.SkinName = "ImgDeviceState(connecting)";
                this.labDeviceState.Text = ML.GetText("INF_PhoneTransfer_Connecting_Hint", "Connecting");

                task.Completed -= new SyncCompletedHandler(Task_Completed);
                task.Completed += new SyncCompletedHandler(Task_Completed);
                
                CollaboratMainForm.SocketDevice.Connection.Connected -= new EventHandler(Connection_Connected);
                CollaboratMainForm.SocketDevice.Connection.Connected += new EventHandler(Connection_Connected);
            }
            catch (Exception exp) 
            {
                Trace.Write("RecreateConnection : " + exp);
            }
        }

        /// <summary>
        /// Completion is tracked even while hidden; UI work runs only when visible. It then closes
        /// an open pairing box, enables Re-pair again, and runs the load path so the pages and the
        /// online state follow the new connection.
        /// </summary>
        private void Connection_Connected(object sender, EventArgs e) 
        {
            if(autoPairFlg)
            {
                //自动配对完成
                Dictionary<string, object> itmes = new Dictionary<string, object>{
                    {"AutoPair_Result", "Success"},
                    { "FoneM_AutoPair_Failed_Reason","" }
                };

                SensorsHelper.TrackerEvent("FoneM_AutoPair_Completed",itmes);
            }
            else
            {
                //手动RePair完成
                SensorsHelper.TrackerEvent("FoneM_Collaborat_RePair_Complete","RePair_Completed_Source","Auto-detect_RePair_Completed");
            }
            if (!this.Visible)
                return;

            Trace.Write("[Connection_Connected] Socker Device Connnect Success! ");

            
            SafeInvoke(delegate 
            {
                // The pairingBox field is set to null here, so Task_StepChanged's code after its
                // ShowDialog returns skips its own close and cancel.
                if (pairingBox != null)
                {
                    this.pairingBox.DialogResult = DialogResult.OK;
                    this.pairingBox.Close();
                    this.pairingBox = null;
                }
                this.btnRepair.Enabled = true;
                CollaboratFunctionMainForm_Load(sender, e);
            });
        }

        /// <summary>
        /// Tracks a failed pair whenever the device is still offline after the attempt ends,
        /// whatever autoPairFlg holds. Then, if the control is visible, sets the status icon and
        /// text from the final online state.
        /// </summary>
        private void Task_Completed(object sender, SyncCompletedEventArgs e)
        {
            //如果连接结束后还是离线则配对失败
            if(!CollaboratMainForm.SocketDevice.Connection.IsOnline)
            {
                Dictionary<string, object> itmes = new Dictionary<string, object>{
                    {"AutoPair_Result", "Failed"},
                    { "FoneM_AutoPair_Failed_Reason",e.ErrorText }
                };

                SensorsHelper.TrackerEvent("FoneM_AutoPair_Completed", itmes);

            }

            if (!this.Visible)
                return;

            Trace.Write("[Task_Completed] Socker Device Connnect Task Completed! " + e);

            if (CollaboratMainForm.SocketDevice.Connection.IsOnline)
            {
                this.imgDeviceState.SkinName = "ImgDeviceState(online)";
                this.labDeviceState.Text = ML.GetText("INF_Connected", "Connected");
            }
            else 
            {
                this.imgDeviceState.SkinName = "ImgDeviceState(offline)";
                this.labDeviceState.Text = ML.GetText("INF_Offline", "Offline");
            }
        }

        /// <summary>
        /// Handles the progress of the connection task. PairingServerStarted carries a Bitmap in
        /// UserValue. The first one opens the modal pairing box; a later one, while the box is
        /// still open, only refreshes its image. The other handled steps only send tracking events.
        /// </summary>
        private void Task_StepChanged(object sender, IAsyncTaskStepEventArgs e)
        {
            if (!this.Visible)
                return;
            ConnectionStep step = (ConnectionStep)e.Value;
            Trace.Write("[Task_StepChanged] : " + step.ToString());

            SafeInvoke(delegate {
                switch (step)
                {
                        //等待配对
                    case ConnectionStep.PairingServerStarted:
                        {
                            Bitmap img = e.UserValue as Bitmap;
                            if (pairingBox != null)
                            {
                                pairingBox.UndateImage(img);
                                break;
                            }
                            pairingBox = new CPairingBox(img);
                            // ShowDialog blocks until the box closes. If the user closes it with
                            // OK or Cancel, the reference is cleared and a connect still in
                            // progress is cancelled. If Connection_Connected closed it, pairingBox
                            // is already null and nothing is cancelled.
                            switch (pairingBox.ShowDialog(Program.MainForm))
                            {
                                case DialogResult.OK:
                                    if (pairingBox != null)
                                    {
                                        this.pairingBox.DialogResult = DialogResult.OK;
                                        this.pairingBox.Close();
                                        this.pairingBox = null;
                                        if (CollaboratMainForm.SocketDevice.Connection.IsConnecting)
                                        {
                                            CollaboratMainForm.SocketDevice.Connection.CancelConnect();
                                        }
                                    }
                                    break;
                                case DialogResult.Cancel:
                                    if (pairingBox != null)
                                    {
                                        this.pairingBox.DialogResult = DialogResult.OK;
                                        this.pairingBox.Close();
                                        this.pairingBox = null;
                                        if (CollaboratMainForm.SocketDevice.Connection.IsConnecting)
                                        {
                                            CollaboratMainForm.SocketDevice.Connection.CancelConnect();
                                        }
                                    }
                                    break;
                                case DialogResult.None:
                                    break;
                            }
                            // Re-pair is enabled again once the dialog returns, whatever its
                            // result.
                            this.btnRepair.Enabled = true;
                            break;
                        }
                    case ConnectionStep.PCServerStarted:
                        {
                            SensorsHelper.TrackerEvent("PC_Server_Connected");
                            break;
                        }
                    case ConnectionStep.WebSocketRequestSended:
                        {
                            SensorsHelper.TrackerEvent("PC_Server_Info");
                            break;
                        }
                    case ConnectionStep.WebSocketConnectingStarted:
                        {
                            SensorsHelper.TrackerEvent("Create_WebSocket");
                            break;
                        }
                    case ConnectionStep.WebSocketCreated:
                        {
                            SensorsHelper.TrackerEvent("WebSocket_Connected");
                            break;
                        }
                }
            });
        }

        /// <summary>
        /// The fail page's retry and the authorize page's Next both lead to
        /// MsgAuthorizePage_EventNext. The page switch is passed through SafeInvoke and skipped
        /// when the page is already active.
        /// </summary>
        private void ChangeMsgActivePage(FunctionMsgPageType pageType)
        {
            GControl control = null;

            switch (pageType)
            {
                case FunctionMsgPageType.NoMsgPage:
                    if (noMsgPage == null)
                    {
                        noMsgPage = new NNoMsgPage();
                        this.pcMsg.GControls.Add(noMsgPage);
                    }
                    control = noMsgPage;
                    break;
                case FunctionMsgPageType.MsgListPage:
                    if (msgListPage == null)
                    {
                        msgListPage = new NMsgListPage();
                        msgListPage.EventClearAll += MsgListPage_EventClearAll;
                        this.pcMsg.GControls.Add(msgListPage);
                    }
                    control = msgListPage;
                    break;
                case FunctionMsgPageType.MsgLoadingPage:
                    if (msgLoadingPage == null)
                    {
                        msgLoadingPage = new NLoadingPage();
                        this.pcMsg.GControls.Add(msgLoadingPage);
                    }
                    control = msgLoadingPage;
                    break;
                case FunctionMsgPageType.MsgFailPage:
                    if (msgFailPage == null)
                    {
                        msgFailPage = new NFailPage();
                        msgFailPage.EventRetry += MsgAuthorizePage_EventNext;
                        this.pcMsg.GControls.Add(msgFailPage);
                    }
                    control = msgFailPage;
                    break;
                case FunctionMsgPageType.MsgAuthorizePage:
                    if (msgAuthorizePage == null)
                    {
                        msgAuthorizePage = new NAuthorizePage();
                        msgAuthorizePage.EventNext += MsgAuthorizePage_EventNext;
                        this.pcMsg.GControls.Add(msgAuthorizePage);
                    }
                    control = msgAuthorizePage;
                    break;
            }

            SafeInvoke(delegate 
            {
                if (control != null && this.pcMsg.ActivePage != control)
                {
                    this.pcMsg.ActivePage = control;
                }
            });
        }

        /// <summary>
        /// Shows the loading page and starts, or restarts, the one-second permission poll.
        /// </summary>
        private void MsgAuthorizePage_EventNext(object sender, EventArgs e)
        {
            ChangeMsgActivePage(FunctionMsgPageType.MsgLoadingPage);

            if (authorizeTime == null)
            {
                authorizeTime = new Timer();
                authorizeTime.Interval = 1000;
                authorizeTime.Tick += Time_Tick;
            }

            authorizeTime.Start();

        }

        private void MsgListPage_EventClearAll(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Each tick checks permission and passes true only when the count is 0, that is, on the
        /// first tick of a round. If permission is granted, it stops, tracks success and shows the
        /// list page. Otherwise, once the count exceeds 30, it stops, tracks failure and shows the
        /// fail page. Example: the count is 0 at the first check and rises after each running tick,
        /// so the failure branch first runs on tick 32, about 32 seconds in.
        /// </summary>
        private void Time_Tick(object sender, EventArgs e)
        {
            if (device.CheckNotifyPermission(timeCount == 0))
            {
                timeCount = 0;
                authorizeTime.Stop();

                SensorsHelper.TrackerEvent("PM_Notifi_Load_Done",
                                   "Result", "Success");
                ChangeMsgActivePage(FunctionMsgPageType.MsgListPage);
            }

            if (timeCount > 30)
            {
                timeCount = 0;
                authorizeTime.Stop();

                SensorsHelper.TrackerEvent("PM_Notifi_Load_Done",
                                   "Result", "Failed");
                ChangeMsgActivePage(FunctionMsgPageType.MsgFailPage);
            }
            // Only a round still running counts on, so the 0 that a stop path left starts the next
            // round with its first-tick check.
            if (authorizeTime.Enabled) timeCount++;

        }
        #endregion

        /// <summary>
        /// Keeps Re-pair 4 pixels to the right of the tips label whenever the label moves, at y 8
        /// inside the 40-pixel banner.
        /// </summary>
        private void labTips_LocationChanged(object sender, EventArgs e)
        {
            int left = this.labTips.Right + 4;
            this.btnRepair.Location = new Point(left, 8);
        }


        #region Button Tag
        /// <summary>
        /// Maps each menu button to the page it opens; btnMenuTab_Click relies on this mapping.
        /// </summary>
        private void InitializesButtonTag()
        {
            this.btnMenuTransfer.Tag = FunctionPageType.Transfer;
        }
        #endregion

        #region 设备状态相关
        /// <summary>
        /// The setter stores the value, then updates the UI on the UI thread. Online: online icon
        /// and text, banner hidden, existing child pages marked online. Offline: the connecting
        /// state if an attempt is running, otherwise offline, then banner shown and pages marked
        /// offline. Pages not yet created are skipped.
        /// </summary>
        public bool IsDeviceOnline
        {
            get
            {
                return isDeviceOnline;
            }
            set
            {
                isDeviceOnline = value;
                SafeInvoke(delegate {
                    if (value)
                    {
                        Trace.WriteLine("Connected 3.");
                        this.imgDeviceState.SkinName = "ImgDeviceState(online)";
                        this.labDeviceState.Text = ML.GetText("INF_Connected", "Connected");
                        this.pnlTips.Visible = false;

                        if (transferForm != null)
                        {
                            Trace.WriteLine("Connected 4.");
                            transferForm.IsOnline = true;
                        }

                        if (msgAuthorizePage != null)
                        {
                            msgAuthorizePage.IsOnline = true;
                        }

                        if (msgListPage != null)
                        {
                            msgListPage.IsOnline = true;
                        }
                    }
                    else
                    {
                        if (CollaboratMainForm.SocketDevice != null &&
                            CollaboratMainForm.SocketDevice.Connection.IsConnecting)
                        {
                            this.imgDeviceState.SkinName = "ImgDeviceState(connecting)";
                            this.labDeviceState.Text = ML.GetText("INF_PhoneTransfer_Connecting_Hint", "Connecting");
                        }
                        else
                        {
                            this.imgDeviceState.SkinName = "ImgDeviceState(offline)";
                            this.labDeviceState.Text = ML.GetText("INF_Offline", "Offline");
                        }

                        this.pnlTips.Visible = true;

                        if (transferForm != null)
                        {
                            transferForm.IsOnline = false;
                        }

                        if (msgAuthorizePage != null)
                        {
                            msgAuthorizePage.IsOnline = false;
                        }

                        if (msgListPage != null)
                        {
                            msgListPage.IsOnline = false;
                        }
                    }
                });
                
            }
        }
        #endregion

        /// <summary>
        /// On becoming visible with an existing device that is neither online nor connecting, an
        /// automatic pair starts. A missing device is left to InitUiData on load.
        /// </summary>
        private void CollaboratFunctionMainForm_VisibleChanged(object sender, EventArgs e)
        {
            if (this.Visible)
            {
                if (CollaboratMainForm.SocketDevice != null &&
                   !CollaboratMainForm.SocketDevice.Connection.IsOnline &&
                   !CollaboratMainForm.SocketDevice.Connection.IsConnecting)
                {
                    RecreateConnection(ConnectionOptions.Random);
                }
            }
        }

        #region Component Designer generated code

        /// <summary>
        /// Designer container for non-visual components; Dispose releases it.
        /// </summary>
        private IContainer components = null;

        private GPanel pnlLeft;
        private GLabel labLine;
        private GImage imgDevices;
        private GImage imgDeviceState;
        private GLabel labDeviceName;
        private GLabel labDeviceState;
        private GPanel pnlRight;
        private GPanel pnlMenu;
        private GPageControl pcFunction;
        private GLabel labLine2;
        private GButton btnMenuTransfer;
        private GPanel pnlTips;
        private GLabel labTips;
        private GButton btnRepair;
        private GButton btnChangeDevice;
        private GPageControl pcMsg;

        /// <summary>
        /// Disposes the designer components before the base control.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout. On the left is a fixed 280-pixel panel with the device image, name and
        /// state, and the message page control below y 160. On the right are a 48-pixel tab bar,
        /// the function page control, and the yellow tips banner over it at y 48, hidden at start.
        /// </summary>
        private void InitializeComponent()
        {
            this.pnlLeft = new GPanel();
            this.labLine = new GLabel();
            this.imgDevices = new GImage();
            this.imgDeviceState = new GImage();
            this.labDeviceName = new GLabel();
            this.labDeviceState = new GLabel();
            this.btnChangeDevice = new GButton();
            this.pcMsg = new GPageControl();
            this.pnlRight = new GPanel();
            this.pcFunction = new GPageControl();
            this.pnlMenu = new GPanel();
            this.labLine2 = new GLabel();
            this.btnMenuTransfer = new GButton();
            this.pnlTips = new GPanel();
            this.labTips = new GLabel();
            this.btnRepair = new GButton();
            this.pnlLeft.SuspendLayout();
            ((ISupportInitialize)(this.imgDevices)).BeginInit();
            ((ISupportInitialize)(this.imgDeviceState)).BeginInit();
            ((ISupportInitialize)(this.pcMsg)).BeginInit();
            this.pnlRight.SuspendLayout();
            ((ISupportInitialize)(this.pcFunction)).BeginInit();
            this.pnlMenu.SuspendLayout();
            this.pnlTips.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlLeft
            // 
            this.pnlLeft.BackColor = Color.FromArgb(249, 250, 253);
            this.pnlLeft.Dock = DockStyle.Left;
            this.pnlLeft.GControls.Add(this.labLine);
            this.pnlLeft.GControls.Add(this.imgDevices);
            this.pnlLeft.GControls.Add(this.imgDeviceState);
            this.pnlLeft.GControls.Add(this.labDeviceName);
            this.pnlLeft.GControls.Add(this.labDeviceState);
            this.pnlLeft.GControls.Add(this.btnChangeDevice);
            this.pnlLeft.GControls.Add(this.pcMsg);
            this.pnlLeft.Location = new Point(0, 0);
            this.pnlLeft.MaximumSize = new Size(280, 0);
            this.pnlLeft.MinimumSize = new Size(280, 0);
            this.pnlLeft.Name = "pnlLeft";
            this.pnlLeft.Size = new Size(280, 543);
            this.pnlLeft.TabIndex = 3;
            // 
            // labLine
            // 
            this.labLine.BackColor = Color.FromArgb(218, 220, 223);
            this.labLine.Location = new Point(16, 160);
            this.labLine.Name = "labLine";
            this.labLine.Size = new Size(248, 1);
            // 
            // imgDevices
            // 
            this.imgDevices.Location = new Point(32, 32);
            this.imgDevices.Name = "imgDevices";
            this.imgDevices.Size = new Size(49, 96);
            this.imgDevices.SkinName = "ImgMiniDeviceAndroid(online)";
            // 
            // imgDeviceState
            // 
            this.imgDeviceState.Location = new Point(97, 73);
            this.imgDeviceState.Name = "imgDeviceState";
            this.imgDeviceState.Size = new Size(16, 16);
            this.imgDeviceState.SkinName = "ImgDeviceState(connecting)";
            // 
            // labDeviceName
            // 
            this.labDeviceName.AutoSize = true;
            this.labDeviceName.Font = new Font("Tahoma", 10.5F, FontStyle.Bold);
            this.labDeviceName.Location = new Point(97, 32);
            this.labDeviceName.Name = "labDeviceName";
            this.labDeviceName.Size = new Size(96, 17);
            this.labDeviceName.Text = "Deivce Name";
            // 
            // labDeviceState
            // 
            this.labDeviceState.AutoSize = true;
            this.labDeviceState.Font = new Font("Tahoma", 10.5F);
            this.labDeviceState.Location = new Point(117, 72);
            this.labDeviceState.Name = "labDeviceState";
            this.labDeviceState.Size = new Size(75, 17);
            this.labDeviceState.TabIndex = 1;
            this.labDeviceState.Text = "Connected";
            // 
            // btnChangeDevice
            // 
            this.btnChangeDevice.BackgroundSkin = "btnChangeDevice";
            this.btnChangeDevice.Location = new Point(87, 27);
            this.btnChangeDevice.Name = "btnChangeDevice";
            this.btnChangeDevice.Size = new Size(130, 29);
            this.btnChangeDevice.TabIndex = 5;
            this.btnChangeDevice.UseSysBackground = false;
            this.btnChangeDevice.Visible = false;
            // 
            // pcMsg
            // 
            this.pcMsg.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
            this.pcMsg.Location = new Point(0, 160);
            this.pcMsg.Name = "pcMsg";
            this.pcMsg.Size = new Size(280, 383);
            this.pcMsg.TabStop = false;
            // 
            // pnlRight
            // 
            this.pnlRight.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.pnlRight.Dock = DockStyle.Fill;
            this.pnlRight.GControls.Add(this.pcFunction);
            this.pnlRight.GControls.Add(this.pnlMenu);
            this.pnlRight.GControls.Add(this.pnlTips);
            this.pnlRight.Location = new Point(280, 0);
            this.pnlRight.Name = "pnlRight";
            this.pnlRight.Size = new Size(850, 543);
            // 
            // pcFunction
            // 
            this.pcFunction.AllowDrop = true;
            this.pcFunction.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.pcFunction.Dock = DockStyle.Fill;
            this.pcFunction.Location = new Point(0, 48);
            this.pcFunction.Name = "pcFunction";
            this.pcFunction.Size = new Size(850, 495);
            this.pcFunction.TabIndex = 6;
            this.pcFunction.TabStop = false;
            // 
            // pnlMenu
            // 
            this.pnlMenu.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.pnlMenu.Dock = DockStyle.Top;
            this.pnlMenu.GControls.Add(this.labLine2);
            this.pnlMenu.GControls.Add(this.btnMenuTransfer);
            this.pnlMenu.Location = new Point(0, 0);
            this.pnlMenu.MaximumSize = new Size(0, 48);
            this.pnlMenu.MinimumSize = new Size(0, 48);
            this.pnlMenu.Name = "pnlMenu";
            this.pnlMenu.Padding = new Padding(32, 15, 0, 0);
            this.pnlMenu.Size = new Size(850, 48);
            this.pnlMenu.TabIndex = 5;
            // 
            // labLine2
            // 
            this.labLine2.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.labLine2.AutoSize = true;
            this.labLine2.BackColor = Color.FromArgb(218, 220, 223);
            this.labLine2.Dock = DockStyle.Bottom;
            this.labLine2.DockWithMargin = true;
            this.labLine2.Location = new Point(0, 47);
            this.labLine2.Margin = new Padding(-32, 0, 0, 0);
            this.labLine2.MaximumSize = new Size(0, 1);
            this.labLine2.MinimumSize = new Size(0, 1);
            this.labLine2.Name = "labLine2";
            this.labLine2.Size = new Size(850, 1);
            // 
            // btnMenuTransfer
            // 
            this.btnMenuTransfer.AutoSize = true;
            this.btnMenuTransfer.BackgroundSkin = "btnTab";
            this.btnMenuTransfer.ContentLayout = ContentAlignment.TopLeft;
            this.btnMenuTransfer.Cursor = Cursors.Hand;
            this.btnMenuTransfer.Dock = DockStyle.Left;
            this.btnMenuTransfer.Font = new Font("Tahoma", 10.5F);
            this.btnMenuTransfer.Location = new Point(32, 15);
            this.btnMenuTransfer.MaximumSize = new Size(0, 32);
            this.btnMenuTransfer.MinimumSize = new Size(79, 32);
            this.btnMenuTransfer.Name = "btnMenuTransfer";
            this.btnMenuTransfer.Padding = new Padding(24, 4, 0, 0);
            this.btnMenuTransfer.Size = new Size(88, 32);
            this.btnMenuTransfer.Tag = "";
            this.btnMenuTransfer.Text = "Transfer";
            this.btnMenuTransfer.Click += new EventHandler(this.btnMenuTab_Click);
            // 
            // pnlTips
            // 
            this.pnlTips.BackColor = Color.FromArgb(255, 204, 0);
            this.pnlTips.GControls.Add(this.labTips);
            this.pnlTips.GControls.Add(this.btnRepair);
            this.pnlTips.Location = new Point(0, 48);
            this.pnlTips.Name = "pnlTips";
            this.pnlTips.Opacity = 0.9D;
            this.pnlTips.Size = new Size(850, 40);
            this.pnlTips.Visible = false;
            // 
            // labTips
            // 
            this.labTips.AutoSize = true;
            this.labTips.ForeColor = Color.FromArgb(35, 35, 38);
            this.labTips.Location = new Point(170, 0);
            this.labTips.MaximumSize = new Size(0, 40);
            this.labTips.MinimumSize = new Size(0, 40);
            this.labTips.Name = "labTips";
            this.labTips.Size = new Size(460, 40);
            this.labTips.Text = "Device connection disconnected, Check if your device and PC are connected to a unified WiFi. ";
            this.labTips.TextAlign = ContentAlignment.MiddleCenter;
            this.labTips.LocationChanged += new EventHandler(this.labTips_LocationChanged);
            // 
            // btnRepair
            // 
            this.btnRepair.AutoSize = true;
            this.btnRepair.BackgroundSkin = "btnTips";
            this.btnRepair.Font = new Font("Tahoma", 10.5F);
            this.btnRepair.ForeColor = Color.White;
            this.btnRepair.Location = new Point(636, 8);
            this.btnRepair.MaximumSize = new Size(0, 24);
            this.btnRepair.MinimumSize = new Size(60, 24);
            this.btnRepair.Name = "btnRepair";
            this.btnRepair.Size = new Size(60, 24);
            this.btnRepair.Text = "Re-pair";
            this.btnRepair.Click += new EventHandler(this.btnRepair_Click);
            // 
            // CollaboratFunctionMainForm
            // 
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.BackColor = Color.White;
            this.GControls.Add(this.pnlLeft);
            this.GControls.Add(this.pnlRight);
            this.Name = "CollaboratFunctionMainForm";
            this.Size = new Size(1130, 543);
            this.Load += new EventHandler(this.CollaboratFunctionMainForm_Load);
            this.VisibleChanged += new EventHandler(this.CollaboratFunctionMainForm_VisibleChanged);
            this.pnlLeft.ResumeLayout(false);
            this.pnlLeft.PerformLayout();
            ((ISupportInitialize)(this.imgDevices)).EndInit();
            ((ISupportInitialize)(this.imgDeviceState)).EndInit();
            ((ISupportInitialize)(this.pcMsg)).EndInit();
            this.pnlRight.ResumeLayout(false);
            this.pnlRight.PerformLayout();
            ((ISupportInitialize)(this.pcFunction)).EndInit();
            this.pnlMenu.ResumeLayout(false);
            this.pnlMenu.PerformLayout();
            this.pnlTips.ResumeLayout(false);
            this.pnlTips.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
