/*
 * Drives the messages screen for a connected phone. SMS threads are loaded from device.SmsManager
 * asynchronously with two-phase progress, and each thread becomes an SMSThreadListItem held in an
 * all-threads cache and an unread cache. The visible list is rebuilt from copies of one cache
 * whenever the All/Unread view changes. The selected thread is shown in the embedded SendSMSPage,
 * whose events update the list and caches. Search text starts a 500 ms timer that filters rows and
 * hands match-by-match navigation to a SearchManager. Export, import and delete pass a
 * registration limit, and writes may first make this app the default SMS app and later restore the
 * saved one.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.IO;
using System.Diagnostics;
using System.Xml;
using System.Timers;
using System.Threading;
using ZALRELIN.Device;
using ZALRELIN.Device.Android;
using WUL.Ctrls;
using WUL.Localization;
using WUL.Util;
using ZALRELIN.UI;
using IxtaDor.Controls;
using IxtaDor.Dialogs;
using IxtaDor.DeviceRes.Files;
using IxtaDor.Util;
using ZALRELIN.UI.DataCollectUtil;
using ZALRELIN.UI.Main;
using Syromex.Common.Register;
using Syromex.CBS;
using ZALRELIN.Common;

namespace IxtaDor.DeviceRes.Information.SMS {
    public partial class SMSPage : BasePage,IInfoPage, IResPage,ISearchUINavigate {
        /// <summary>
        /// Import limit shared by all pages. CanImport resets it to -1 on each call and sets it to
        /// the allowed count only when an unregistered TryOperation succeeds, so -1 also remains
        /// when RegisterHelper.Registered short-circuits the check.
        /// </summary>
        public static int MaxImportCount = -1;
        private InfoMainPage infoMainPage = null;
        private InfoNode smsNode = null;
        private ResNode resNode = null;
        /// <summary>
        /// Thread last loaded into the detail pane by RefreshRightDetail. The search code reads it
        /// to remember and later restore which conversation was open before a search started.
        /// </summary>
        private ISmsThread currentSmsThread = null;
        /// <summary>
        /// Replaced with a fresh list at the start of every delete.
        /// </summary>
        private List<SMSThreadListItem> delList = null;
        /// <summary>
        /// Filled by ParseSMSThread with every thread of the device list. currList is pointed at
        /// the same list once the device thread list has finished syncing.
        /// </summary>
        private List<ISmsThread> allList = null;
        private List<ISmsThread> currList = null;
        /// <summary>
        /// Thread that HotlightThread could not select because the list was still synchronizing.
        /// ParseSMSThread selects its row after the next fill and clears this field.
        /// </summary>
        private ISmsThread hotlightThread = null;
        /// <summary>
        /// Becomes true after the first InitLv pass. DoReadSms does nothing before that, and InitLv
        /// only tallies its local counters while it is still false.
        /// </summary>
        private bool isLoaded = false;
        private SMSShowType smsShowType = SMSShowType.AllSMS;
        /// <summary>
        /// After a view switch, LoadSMSData fills the visible list with fresh copies made by
        /// GetSMSThreads. Selection and check state flow back into this cache through the copies'
        /// CheckChanged handlers and through lvSmsThread_SelectedIndexChanged.
        /// </summary>
        private List<SMSThreadListItem> allThreadsItems= new List<SMSThreadListItem>();//All the sms thread of device load into smsThreadListview,For search sms with one condition .
        /// <summary>
        /// InitLv adds separate item objects here, while SafeOnSmsNotification reuses the cached
        /// all-threads item. Entries are removed when a thread is opened (RefreshRightDetail) or
        /// reported read (sendSMSPage_ReadSms).
        /// </summary>
        private List<SMSThreadListItem> allUnReadThreasItems = new List<SMSThreadListItem>();//All the unread sms thread, including those from Add System
        SearchManager searchMgr;
        bool isRereshed = false;
        /// <summary>
        /// Created on first use in searchBar_SearchTextChanged. Its Elapsed handler stops it and
        /// posts OnSearch to the UI thread.
        /// </summary>
        System.Timers.Timer searchTimer;//delay refresh list
        /// <summary>
        /// Ids of the rows that were checked when typing into an empty search box began, paired
        /// with the thread then open in the detail pane. OnSearch restores both once the search
        /// text is cleared, then empties them.
        /// </summary>
        List<int> selectedThreadIds = new List<int>();
        ISmsThread lastSeletedThreadBeforeSearch = null;
        /// <summary>
        /// Counts threads whose message items have finished loading during a full load. LoadSMS
        /// resets it to 0, and each OnLoadThreadSMSItems call adds one.
        /// </summary>
        private int threadIndex = 0;
        /// <summary>
        /// Percentage of the progress bar given to loading the thread list itself; the rest is
        /// shared by the per-thread item loads. It is 10 by default and is switched to 80 on iOS
        /// the first time progress is reported.
        /// </summary>
        private float progressRatio = 10f;

        /// <summary>
        /// Thread open in the detail pane when the view switched to Unread. It is reopened when the
        /// view switches back to All and then cleared.
        /// </summary>
        private ISmsThread lastShowThread = null;
        /// <summary>
        /// Each view keeps its own search text. When leaving a view, LoadSMSData stores the search
        /// bar text into that view's field, then puts the other view's saved text into the bar.
        /// </summary>
        string allSMSSearchText = string.Empty;
        string unReadSMSSearchText = string.Empty;
        /// <summary>
        /// True while the search box is empty. It makes searchBar_SearchTextChanged capture the
        /// pre-search selection only on the first typed character.
        /// </summary>
        private bool canAddSelected = true;

        /// <summary>
        /// Set by LoadSMSData when it reopens a thread while a saved All-view search exists. The
        /// next search then keeps that thread selected instead of clearing the selection and
        /// jumping to the first row, and OnSearch resets the flag.
        /// </summary>
        bool searchFromChangeShowType;

        /// <summary>
        /// Set by the refresh button so that the next CollectLoadSms call skips the tracking event
        /// once and clears the flag.
        /// </summary>
        public bool isRefresh;

        /// <summary>
        /// Static state shared by every SMSPage. saveDefaultSmsApp keeps the phone's default SMS
        /// app as it was before switching, isDefaultSmsAppChanged records that a switch happened,
        /// and donotAskSetDefaultSMS holds the restore dialog's checkbox choice.
        /// </summary>
        private static bool donotAskSetDefaultSMS = false;
        private static bool isDefaultSmsAppChanged = false;
        private static string saveDefaultSmsApp = string.Empty;
        /// <summary>
        /// Non-null only while the restore dialog is open. RestoreDefaultSmsApp checks it so a
        /// second restore dialog is not stacked on top of an open one.
        /// </summary>
        private static SetDefaultSMSForm restoreSMSForm = null;

        private System.ComponentModel.IContainer components;
        private ContextMenuStrip mainMenu;
        private ToolStripMenuItem miExportCsv;
        private ToolStripMenuItem miNewSMS;
        private ToolStripMenuItem miDelete;
        private ToolStripMenuItem miExportHtml;
        private GPanel pnlTop;
        private GCheckBox chkAll;
        private GSplitter splSend;
        private GPanel pnlBottom;
        private GPanel pnlEmpty;
        private GImage imgEmpty;
        private ToolStripSeparator separator1;
        private GLabel lblStatus;
        private ContextMenuStrip exportMenu;
        private ToolStripMenuItem miExportCSV1;
        private ToolStripMenuItem miExportHtml1;
        private GPanel pnlSendSms;
        private SendSMSPage sendSMSPage;
        private GPanel pnlSms;
        private GPhotoView smsThreadListView;
        private GHeader.GHeaderItem hdrCheck;
        private GHeader.GHeaderItem hdrSms;
        private GHeader.GHeaderItem hdrDate;
        private GButton btnNewSMS;
        private SearchControl searchBar;
        private GButton btnDelete;
        private GButton btnNew;
        private GButton btnImport;
        private GButton btnExport;
        private GButton btnRefresh;
        private EmptyControl emptyControl;
        private ToolStripMenuItem miContatcter;
        private ToolStripSeparator separator2;
        private ToolStripSeparator separator3;
        private GImage gImage1;
        private ToolStripMenuItem miExportText1;
        private ToolStripMenuItem miExportText;

        [System.Reflection.Obfuscation]
        private enum SMSExportType {
            XML,
            Text,
            Html,
            CSV
        }
        /// <summary>
        /// Hooks the page to SMS notifications from the device and to the detail pane's events
        /// before any data is loaded. The saved detail-panel width is applied only when it is
        /// positive, so a stored 0 keeps the designer width.
        /// </summary>
        public SMSPage(InfoMainPage infoMainPage, InfoNode smsNode)
            : base() {
            InitializeComponent();

            this.infoMainPage = infoMainPage;
            this.smsNode = smsNode;
            this.device.SmsManager.SmsNotification += new SmsNotificationEventHandler(SmsManager_SmsNotification);

            InitSendSMSPage();

            // ContactChanged is a static event, so this handler receives contact changes raised by
            // any SMSThreadListItem and forwards the contact to the detail pane.
            SMSThreadListItem.ContactChanged += new EventHandler<ContacterChangedEventArgs>(SMSThreadListItem_ContactChanged);
            if (TGConfig.AppConfig.SMS.PanelWidth > 0) {
                pnlSendSms.Width = TGConfig.AppConfig.SMS.PanelWidth;
            }
            emptyControl.Visible = false;

            // The manager is handed this page, which implements ISearchUINavigate through Next and
            // Preview further down.
            searchMgr = new SearchManager(this);
        }
        /// <summary>
        /// Uses the raw text, so a box holding only spaces still counts as searching, unlike
        /// InitialSearch, which trims the text.
        /// </summary>
        public bool InSearching {
            get {
                return !string.IsNullOrEmpty(searchBar.Text);
            }
        }

        /// <summary>
        /// Defaults to true when there is no device or the SMS manager does not implement
        /// IDefaultSMSAppManager. Only otherwise does it report the phone's actual default-app
        /// state.
        /// </summary>
        public bool IsMGDefaultSMS {
            get {
                bool b = true;
                if (device != null && device.SmsManager is IDefaultSMSAppManager) {
                    b = (device.SmsManager as IDefaultSMSAppManager).IsDefaultSmsApp;
                }

                return b;
            }
        }

        /// <summary>
        /// The setter ignores an unchanged value, and LoadSMSData itself stores the new value.
        /// Because the field starts at AllSMS, the first LoadData that asks for AllSMS does not
        /// rebuild the list.
        /// </summary>
        public SMSShowType SMSShowType {
            get {
                return smsShowType;
            }
            set {
                if (value == smsShowType)
                    return;

                this.LoadSMSData(value);
            }
        }

        /// <summary>
        /// Forces a full load, then lays the five toolbar buttons out left to right. The first
        /// starts 20 scaled units in, each of the others starts 10 scaled units after the previous
        /// one, and all share btnNew's top. InitUI runs last because on iOS it hides some of them
        /// and moves Export and Refresh.
        /// </summary>
        protected override void OnLoad(EventArgs e) {
            base.OnLoad(e);
            this.LoadSMS(true);

            int btnWidth = 48;
            Global.AdjustPositionAndWidth(btnNew, HorizontalAlignment.Left, btnWidth);
            Global.AdjustPositionAndWidth(btnImport, HorizontalAlignment.Left, btnWidth);
            Global.AdjustPositionAndWidth(btnExport, HorizontalAlignment.Left, btnWidth);
            Global.AdjustPositionAndWidth(btnDelete, HorizontalAlignment.Left, btnWidth);
            Global.AdjustPositionAndWidth(btnRefresh, HorizontalAlignment.Left, btnWidth);
            btnNew.Left = Global.Adjust(20);
            btnImport.Left = btnNew.Right + Global.Adjust(10);
            btnExport.Left = btnImport.Right + Global.Adjust(10);
            btnDelete.Left = btnExport.Right + Global.Adjust(10);
            btnRefresh.Left = btnDelete.Right + Global.Adjust(10);
            
            btnRefresh.Top = btnDelete.Top = btnExport.Top = btnImport.Top = btnNew.Top;
            InitUI();
        }

        /// <summary>
        /// Shows the shadow overlay, then either starts an asynchronous load or reuses the device's
        /// already synced thread list. On the async path EndLoadThreads hides the overlay; the
        /// synchronous branch hides it before returning.
        /// </summary>
        private void LoadSMS(bool forceLoad = false) {
            SetButtonStatus();
            infoMainPage.ShowShadowWindow(true, "");
            threadIndex = 0;
            // A load starts when forced, or when the thread list is neither completed nor
            // currently synchronizing. This keeps a second load from starting while one is
            // running.
            if (forceLoad || (device.SmsManager.Threads.SyncState != SyncState.Completed && device.SmsManager.Threads.SyncState != SyncState.Synchronizing)) {
                IAsyncTask t = device.SmsManager.Threads.Load(SmsManager_LoadCompleted, null);
                // Load may return no task, in which case no step or progress events are wired.
                if (t != null) {
                    t.StepChanged += new IAsyncTaskStepEventHandler(infoMainPage.task_StepChanged);
                    t.ProgressChanged += new ProgressChangedEventHandler(task_ProgressChanged);
                }
            } else {
                // An empty cache means the rows were never built, so they are parsed from the
                // device list. Otherwise only the node counts and panel visibility are refreshed.
                if (allThreadsItems.Count == 0) {
                    this.ParseSMSThread(device.SmsManager.Threads);
                } else {
                    FixGroupNodeCount();
                }
                infoMainPage.ShowShadowWindow(false, "");
            }
        }

        /// <summary>
        /// Completion callback for the thread-list load. UI work goes through SafeInvoke, and
        /// nothing runs once the page is disposing or disposed.
        /// </summary>
        void SmsManager_LoadCompleted(object sender, SyncCompletedEventArgs e) {
            if (this.Disposing || this.IsDisposed)
                return;

            var smsManager = device.SmsManager;
            // A completion whose SyncVersion matches the one recorded by an earlier call is
            // ignored. Otherwise the version is recorded, so the same load is not processed twice.
            if (gk == smsManager.Threads.SyncVersion)
                return;
            gk = smsManager.Threads.SyncVersion;
            // On success, the load is tracked and the message items of each thread are loaded
            // next. On failure the page goes straight to EndLoadThreads and shows whatever the
            // device list holds.
            if (e.Result == SyncResult.Completed) {

                this.CollectLoadSms(e);
                base.SafeInvoke(new MethodInvoker(OnSmsLoadCompleted));
            } else {
                base.SafeInvoke(new MethodInvoker(EndLoadThreads));
            }

            // Checked whatever the load result was. An Android device with zero threads gets a
            // warning dialog with a help target taken from CustomizeClient, or a formatted
            // fallback when none is configured.
            if (device.DeviceInfo.OSPlatform ==  MobilePlatformID.Android && smsManager.Threads.Count == 0) {
                base.SafeInvoke(new MethodInvoker(() => {
                    string msg = ML.GetText("INF_BackupAuthorizeRootMessage", "IxtaDor can't read your data, the possibility is that your phone system or security apps restricted permissions, please authorize IxtaDor to read your Messages or Contacts on your phone first.");
                    string url = CustomizeClient.StringInfo("AuthorTGPage");
                    if (string.IsNullOrEmpty(url))
                        url = string.Format("http://cbs.{0}.example/go.php?m=ck&pid={1}&num=43", Application.CompanyName, CustomizeClient.PID);
                    string bottomMessage = ML.GetText("INF_HowToSetRootPower", "How to authorize?");
                    using (Dialogs.PhoneSettingCheckForm dlg = new PhoneSettingCheckForm(ML.GetText("INF_Warning", "Warning"), msg, bottomMessage, url)) {
                        dlg.ShowDialog(this);
                    }
                }));
            }

            CollecSmsLoadCompleted(e);
        }

        /// <summary>
        /// Sums the message items of all threads and reports the load status and that count twice:
        /// once as plain keys, and once as keys prefixed with the device platform path under the
        /// platform's SMS category.
        /// </summary>
        private void CollecSmsLoadCompleted(SyncCompletedEventArgs e) {
            int count = 0;
            foreach (ISmsThread thread in device.SmsManager.Threads) {
                count += thread.Items.Count;
            }
            SimpleDataCollectHelper.CollectExpData("SMSLoad_Complete", SimpleDataCollectHelper.GetKeyValuePair("SMSLoad_State", e.Status.ToString()), SimpleDataCollectHelper.GetKeyValuePair("SMS_Count", count.ToString()));

            string platformPath = GACollectHelper.GetDevicePlatform(device);

            Dictionary<string, string> dic = new Dictionary<string, string>();
            dic.Add(platformPath + "SMSLoad_State", e.Status.ToString());
            dic.Add(platformPath + "SMS_Count", count.ToString());
            GACollectHelper.CollectDataByThread(platformPath + "SMS", dic);
        }

        /// <summary>
        /// Starts the second progress phase. Every thread in Normal state either loads its items
        /// or, if they are already synced or syncing, reports completion at once with a synthetic
        /// Completed result. Each report advances threadIndex, and the page moves on to
        /// EndLoadThreads when that counter reaches Threads.Count. An exception from one thread is
        /// traced and the loop continues.
        /// </summary>
        private void OnSmsLoadCompleted() {
            var smsManager = device.SmsManager;

            if (smsManager.Threads.Count > 0) {
                foreach (ISmsThread thread in smsManager.Threads) {
                    try {
                        if (thread.ItemState == DataItemState.Normal) {
                            if (thread.Items.SyncState != SyncState.Completed && thread.Items.SyncState != SyncState.Synchronizing) {
                                thread.Items.Load(OnLoadThreadSMSItems, thread);
                            } else {
                                OnLoadThreadSMSItems(null, new SyncCompletedEventArgs(null, SyncResult.Completed, 0, ""));
                            }
                        }
                    } catch (Exception ex) {
                        Trace.WriteLine("[InfoMainPage] - Load SMS Error: " + ex.Message);
                    }
                }
            } else {
                base.SafeInvoke(new MethodInvoker(EndLoadThreads));
            }
        }

        /// <summary>
        /// Scales the thread-list load into the first progressRatio percent of the shared bar.
        /// Example: at 50% with the default ratio 10, the bar shows (int)(50*10/100) = 5; on iOS,
        /// with ratio 80, it shows 40.
        /// </summary>
        public void task_ProgressChanged(object sender, ProgressChangedEventArgs e) {
            if (MainForm.CurrentIsIOS) {
                this.progressRatio = 80f;
            }
            int progressValue = (int)((float)e.ProgressPercentage * this.progressRatio / 100f);
            this.infoMainPage.task_ProgressChanged(this, new ProgressChangedEventArgs(progressValue, e.UserState));
        }

        /// <summary>
        /// Spreads the remaining 100 - progressRatio percent evenly over the threads. Example:
        /// ratio 10 and 5 of 20 threads done gives (int)(5*90/20) = 22, so the bar shows 10 + 22 =
        /// 32. The last report triggers EndLoadThreads.
        /// </summary>
        void OnLoadThreadSMSItems(object sender, SyncCompletedEventArgs e) {
            this.threadIndex++;
            if (this.threadIndex == device.SmsManager.Threads.Count) {
                base.SafeInvoke(new MethodInvoker(EndLoadThreads));
            }

            int threadProgressValue = (int)(this.threadIndex * (100 - this.progressRatio) / device.SmsManager.Threads.Count);
            int progressValue = (int)this.progressRatio + threadProgressValue;
            this.infoMainPage.task_ProgressChanged(this, new ProgressChangedEventArgs(progressValue, e.UserState));
        }

        /// <summary>
        /// Runs on the UI thread after both phases. It hides the overlay, builds the rows, sets the
        /// node counts and panel visibility, refreshes the buttons and clears select-all, in that
        /// order, so the counts and the status text reflect the new rows.
        /// </summary>
        private void EndLoadThreads() {
            this.infoMainPage.ShowShadowWindow(false, "");
            this.ParseSMSThread(device.SmsManager.Threads);
            this.FixGroupNodeCount();
            SetButtonStatus();
            chkAll.Checked = false;
        }

        /// <summary>
        /// Switches the visible list to the requested view. The parameter shadows the field, which
        /// is only updated after the rows are rebuilt, so code before that point compares against
        /// the new type while this.smsShowType still holds the old one.
        /// </summary>
        private void LoadSMSData(SMSShowType smsShowType) {
            RefreshNotItemVisible();

            // Before the All view is rebuilt from the cache, visible selections are copied back
            // into the cached items. This only happens when no search is active, and only true
            // selections are copied, so a cached IsSelected is not cleared here.
            if (smsShowType == SMSShowType.AllSMS) {
                foreach (SMSThreadListItem item in smsThreadListView.Items) {
                    SMSThreadListItem threadItem = this.allThreadsItems.Find(p => {
                        return p.Thread == item.Thread;
                    });
                    if(threadItem != null){
                        if(item.IsSelected){
                            if(string.IsNullOrEmpty(this.searchBar.Text))
                                threadItem.IsSelected = item.IsSelected;
                        }
                    }
                }
            }

            List<SMSThreadListItem> threadItems = new List<SMSThreadListItem>();
            switch (smsShowType) {
                case SMSShowType.AllSMS:
                    // The text in the bar belongs to the view being left: entering All means
                    // leaving Unread, so it is saved as the unread text, and the reverse for
                    // Unread.
                    this.unReadSMSSearchText = this.searchBar.Text;
                    threadItems = GetSMSThreads(allThreadsItems);
                    break;
                case SMSShowType.UnReadSMS:
                    this.allSMSSearchText = this.searchBar.Text;
                    threadItems = GetSMSThreads(this.allUnReadThreasItems, true);

                    // Remembers the open conversation so it can be reopened when the user returns
                    // to the All view.
                    this.lastShowThread = sendSMSPage.SmsThread;
                    break;
            }
            // The handler is detached while rows are cleared and re-added, so the rebuild does not
            // run the selection logic, which would load the detail pane and write check states
            // into the cache.
            smsThreadListView.SelectedIndexChanged -= new EventHandler(lvSmsThread_SelectedIndexChanged);
            smsThreadListView.BeginUpdate();
            smsThreadListView.Items.Clear();
            smsThreadListView.Items.AddRange(threadItems.ToArray());
            smsThreadListView.EndUpdate();

            this.smsShowType = smsShowType;
            // Tri-state select-all: none selected gives Unchecked, all selected gives Checked, and
            // anything in between gives Indeterminate. Example: 3 of 5 selected gives
            // Indeterminate; an empty list gives Unchecked.
            chkAll.CheckState = (smsThreadListView.SelectedItems.Count > 0 ? ((smsThreadListView.SelectedItems.Count == smsThreadListView.Items.Count) ? CheckState.Checked : CheckState.Indeterminate) : CheckState.Unchecked);

            smsThreadListView.SelectedIndexChanged += new EventHandler(lvSmsThread_SelectedIndexChanged);

            // The page node takes the count of its first child node.
            if (resNode.Nodes.Count > 0) {
                resNode.Count = (resNode.Nodes[0] as IResNode).Count;
            }
            // pnlEmpty shows when nothing is selected, and the detail pane shows otherwise; the
            // inner assignment sets one and its result drives the other.
            sendSMSPage.Visible = !(pnlEmpty.Visible = smsThreadListView.SelectedItems.Count == 0);

            SMSThreadListItem item1 = null;
            // Only the All view reopens the conversation remembered on the way to Unread. If the
            // All view also had a saved search, the flag makes the following search keep that
            // thread selected.
            if (smsShowType == SMSShowType.AllSMS)
            {
                item1 = threadItems.Find(p => {
                    return p.Thread == this.lastShowThread;
                });
            }
            if (item1 != null)
            {
                this.RefreshRightDetail(item1);
                if (!string.IsNullOrEmpty(this.allSMSSearchText)) {
                    searchFromChangeShowType = true;
                }
            }
            else
            {
                // Without a remembered thread, the detail pane is cleared and, when the All view
                // has no saved search, the first checked row is shown instead.
                sendSMSPage.ClearContent();

                if (string.IsNullOrEmpty(this.allSMSSearchText))
                {
                    foreach (SMSThreadListItem item2 in smsThreadListView.Items)
                    {
                        if (item2.Checked)
                        {
                            this.RefreshRightDetail(item2);
                            break;
                        }
                    }
                }
            }
            // Puts back the search text saved for the view now shown, so each view resumes its own
            // search.
            switch (this.smsShowType)
            {
                case SMSShowType.AllSMS:
                    this.searchBar.Text = this.allSMSSearchText;
                    break;
                case SMSShowType.UnReadSMS:
                    this.searchBar.Text = this.unReadSMSSearchText;
                    break;
            }

            // The remembered thread is used only once, on the first return to All.
            if (smsShowType == SMSShowType.AllSMS)
                lastShowThread = null;

            SetButtonStatus();
        }

        /// <summary>
        /// Wires the detail pane's read, delete, forward, send and contact events back to this
        /// page, which keeps the list rows and caches in step with changes made in the pane.
        /// </summary>
        private void InitSendSMSPage() {
            sendSMSPage.ReadSms += new EventHandler(sendSMSPage_ReadSms);
            sendSMSPage.DeleteSms += new EventHandler<DeleteSMSItemsEventArgs>(sendSMSPage_DeleteSms);
            sendSMSPage.ForwardSms += new EventHandler(sendSMSPage_ForwardSms);
            sendSMSPage.SendSmsItemEvent += new EventHandler(sendSMSPage_SendSmsItemEvent);
            sendSMSPage.ContacterChanged += new EventHandler<ContacterChangedEventArgs>(sendSMSPage_ContacterChanged);
            sendSMSPage.Owner = this;
        }

        /// <summary>
        /// On iOS the page is read-only here: creation, import and delete controls and their
        /// separators are hidden, and Export and Refresh move left into the freed space. On other
        /// platforms, two child nodes are added whose SMSShowType LoadData later reads through
        /// ISMSNode.
        /// </summary>
        private void InitUI() {
            if (MainForm.CurrentIsIOS) {
                btnNewSMS.Visible = false;
                btnImport.Visible = false;
                btnNew.Visible = false;
                btnDelete.Visible = false;
                this.separator2.Visible = false;
                miDelete.Visible = false;
                this.separator3.Visible = false;
                miNewSMS.Visible = false;
                btnExport.Left = btnNew.Left;
                btnRefresh.Left = btnExport.Right + Global.Adjust(10);
            } else {
                smsNode.Nodes.Add(new SMSNode(ML.GetText("INF_AllSMS", "All Messages"), SMSShowType.AllSMS));
                smsNode.Nodes.Add(new SMSNode(ML.GetText("INF_UnreadSMS", "Unread Messages"), SMSShowType.UnReadSMS));
            }
            // Centers the empty-state image and button horizontally within the detail pane.
            // Example: a pane 354 wide and an image 106 wide give x = (354 - 106) / 2 = 124.
            this.imgEmpty.Location = new Point((sendSMSPage.Width - this.imgEmpty.Width) / 2, this.imgEmpty.Location.Y);
            this.btnNewSMS.Location = new Point((sendSMSPage.Width - this.btnNewSMS.Width) / 2, this.btnNewSMS.Location.Y);

            smsThreadListView.HotlightBackColor = Global.HotlightBackColor;
            smsThreadListView.HighlightNoFocusBackColor = Global.HighlightNoFocusBackColor;
            smsThreadListView.HighlightBackColor = Global.HighlightBackColor;

            smsThreadListView.FrameSelectionBorderColor = Global.FrameSelectionBorderColor;
            smsThreadListView.FrameSelectionFillColor = Global.FrameSelectionFillColor;

            // Odd and even row colors used for the zebra striping.
            smsThreadListView.OddLineColor = Color.FromArgb(251, 251, 251);
            smsThreadListView.EvenLineColor = Color.FromArgb(240, 240, 240);

        }

        /// <summary>
        /// Refreshes the toolbar tooltips when the language changes.
        /// </summary>
        private void SMSPage_LanguageChanged(object sender, EventArgs e) {
            btnNew.ToolTip = ML.GetText("INF_New", "New");
            btnImport.ToolTip = ML.GetText("INF_Import", "Import");
            btnExport.ToolTip = ML.GetText("INF_Export", "Export");
            btnDelete.ToolTip = ML.GetText("INF_Delete", "Delete");
            btnRefresh.ToolTip = ML.GetText("INF_Refresh", "Refresh");
        }

        /// <summary>
        /// Stores the node as a ResNode, which is null for other IResNode types, then selects the
        /// view the node describes.
        /// </summary>
        public void LoadData(IResNode resNode) {
            this.resNode = resNode as ResNode;
            this.LoadData();
        }

        public void LoadData() {
            // Goes through the SMSShowType setter, so choosing the view that is already shown does
            // not rebuild the list.
            SMSShowType = this.resNode is ISMSNode ? (this.resNode as ISMSNode).SMSShowType : SMSShowType.AllSMS;
        }

        /// <summary>
        /// After a send from the detail pane, reloads the message items of the thread open there,
        /// but only if that thread is in the all-threads cache.
        /// </summary>
        void sendSMSPage_SendSmsItemEvent(object sender, EventArgs e) {
            var item = allThreadsItems.Find(p => {
                return p.Thread == sendSMSPage.SmsThread;
            });
            if (item != null) {
                item.Thread.Items.Load();
            }
        }

        void SMSThreadListItem_ContactChanged(object sender, ContacterChangedEventArgs e) {
            sendSMSPage.UpdateContactInfo(e.Contact);
        }

        /// <summary>
        /// For Android 4.4 or later, a successfully sent message on a thread with a positive id
        /// reloads the matching row's items, and NewSMSFailAndLoadThread re-initialises the row
        /// when the load completes. Every notification is then handed to SafeOnSmsNotification on
        /// the UI thread.
        /// </summary>
        void SmsManager_SmsNotification(object sender, SmsNotificationEventArgs e) {
            if (device.DeviceInfo.OSVersionCode >= new Version("4.4") && e.SmsItem.SendState == SmsSendState.SendSuccess && e.Thread.Id > 0) {
                foreach (SMSThreadListItem item in this.smsThreadListView.GControls) {
                    if (e.Thread.Id == item.Thread.Id) {
                        item.Thread.Items.Load(this.NewSMSFailAndLoadThread, item);
                        break;
                    }
                }
            }
            base.SafeInvoke(new SmsNotificationEventHandler(SafeOnSmsNotification), sender, e);
        }

        /// <summary>
        /// Handles notifications not covered by the reload path: every notification before OS 4.4,
        /// and non-successful sends from 4.4 on. A matching visible row is re-initialised.
        /// Otherwise, a Normal-state thread missing from the cache gets a new row at the top of the
        /// list and the cache.
        /// </summary>
        private void SafeOnSmsNotification(object sender, SmsNotificationEventArgs e) {
            if ((device.DeviceInfo.OSVersionCode >= new Version("4.4") && e.SmsItem.SendState != SmsSendState.SendSuccess) || device.DeviceInfo.OSVersionCode < new Version("4.4")) {
                bool find = false;

                foreach (SMSThreadListItem item in this.smsThreadListView.GControls) {
                    if (e.Thread.Id == item.Thread.Id) {
                        item.Init(device, e.Thread);
                        find = true;
                        break;
                    }
                }

                if (!find) {
                    SMSThreadListItem item = this.allThreadsItems.Find(p => {
                        return p.Thread.Id == e.Thread.Id;
                    });
                    if (item == null && e.Thread.ItemState == DataItemState.Normal) {
                        bool canEdit = AssetSMSWrite(device);
                        SMSThreadListItem threadListItem = CreateThreadListItem(device, e.Thread, canEdit);
                        // The new row stays hidden while a search is active, because it has not
                        // been matched against the search strings.
                        threadListItem.Visible = string.IsNullOrEmpty(this.searchBar.Text);

                        this.smsThreadListView.GControls.Insert(0, threadListItem);
                        this.allThreadsItems.Insert(0, threadListItem);
                        threadListItem.Thread.Items.Load();
                    }
                }

                // Only a thread that already had a visible row is added to the unread cache here,
                // and it reuses the cached all-threads item rather than a copy.
                if (find && e.Thread.UnReadCount > 0) {
                    var unReadItem = this.allUnReadThreasItems.Find(p => {
                        return p.Thread.Id == e.Thread.Id;
                    });
                    if (unReadItem == null) {
                        unReadItem = this.allThreadsItems.Find(p => {
                            return p.Thread == e.Thread;
                        });
                        this.allUnReadThreasItems.Insert(0, unReadItem);
                    }
                }

                //调整节点数量
                this.FixGroupNodeCount();
                this.RefreshNotItemVisible();
            }
        }

        /// <summary>
        /// UserState carries the row passed when the reload was started, so the row is rebuilt from
        /// its own thread once the items have loaded.
        /// </summary>
        private void NewSMSFailAndLoadThread(object sender, SyncCompletedEventArgs e) {
            if (e.Result == SyncResult.Completed) {
                (e.UserState as SMSThreadListItem).Init(device, (e.UserState as SMSThreadListItem).Thread);
            }
        }


        /// <summary>
        /// Counts messages for the node badges. On Android only received items count, so a thread
        /// with 3 received and 2 sent adds 3; on other platforms every item counts. The unread
        /// figure is the sum of each thread's UnReadCount.
        /// </summary>
        private void GetMsgCount(out int allCount, out int unReadCount) {
            allCount = 0;
            unReadCount = 0;
            foreach (ISmsThread thread in device.SmsManager.Threads) {
                foreach (ISmsItem item in thread.Items) {
                    if (device.DeviceInfo.OSPlatform == MobilePlatformID.Android) {
                        if (item.SmsType == SmsType.Receive) {
                            allCount++;
                        }
                    } else {
                        allCount += 1;
                    }
                }

                unReadCount += thread.UnReadCount;
            }
        }

        /// <summary>
        /// Copies the device list into allList and expands the node if it is selected. Rows are
        /// built only when the device list has finished syncing. A thread saved by HotlightThread
        /// during the sync is selected afterwards and then forgotten.
        /// </summary>
        private void ParseSMSThread(ISmsThreadList threadList) {
            allList = new List<ISmsThread>();
            foreach (ISmsThread thread in threadList) {
                allList.Add(thread);
            }

            if (resNode.IsSelected) {
                resNode.IsExpanded = true;
            }

            if (device.SmsManager.Threads.SyncState == SyncState.Completed) {
                InitLv(device.SmsManager.Threads);
                currList = allList;
            }

            if (hotlightThread != null) {
                var temp = hotlightThread;
                hotlightThread = null;
                smsThreadListView.ClearSelected();
                foreach (SMSThreadListItem item in smsThreadListView.Items) {
                    if (temp.Id == item.Thread.Id) {
                        item.Selected = true;
                    }
                }
            }
        }

        /// <summary>
        /// Sets the page node to the message total from GetMsgCount, and sets the All and Unread
        /// children only when at least two child nodes exist. Then it shows either the empty panel,
        /// clearing the detail pane, or the detail pane and list, depending on whether a row is
        /// selected.
        /// </summary>
        private void FixGroupNodeCount() {
            int allCount = 0;
            int unReadCount = 0;
            GetMsgCount(out allCount, out unReadCount);
            resNode.Count = allCount;
            if (resNode.Nodes.Count > 1) {
                (resNode.Nodes[0] as IResNode).Count = allCount;
                (resNode.Nodes[1] as IResNode).Count = unReadCount;
            }

            if (smsThreadListView.SelectedItems.Count == 0) {
                pnlEmpty.Visible = true;
                sendSMSPage.ClearContent();
                sendSMSPage.Visible = false;
            } else {
                pnlEmpty.Visible = false;
                sendSMSPage.Visible = true;
                smsThreadListView.Visible = true;
            }
        }
        /// <summary>
        /// Rebuilds the visible rows from the device threads and fills both caches with entries not
        /// already present, matched by thread reference. Because existing entries are kept, a full
        /// reload only rebuilds the caches after they have been cleared, as btnRefresh_Click does.
        /// </summary>
        private void InitLv(IEnumerable threadList) {
            int unreadSMSCount = 0;
            int allCount = 0;

            smsThreadListView.BeginUpdate();
            smsThreadListView.Items.Clear();

            try {
                if (threadList != null) {
                    bool canEdit = AssetSMSWrite(device);

                    foreach (ISmsThread thread in threadList) {
                        // Outside iOS, threads without a single received message get no row; for
                        // example, a thread holding only sent items is skipped entirely.
                        if (!MainForm.CurrentIsIOS) {
                            int count = 0;
                            foreach (var item in thread.Items) {
                                if (item.SmsType == SmsType.Receive)
                                    count++;
                            }
                            if (count < 1)
                                continue;
                        }

                        SMSThreadListItem listItem = CreateThreadListItem(device, thread, canEdit);
                        // Every built row is offered to the all-threads cache, but only rows
                        // matching the current view are shown; the Unread view shows threads with
                        // UnReadCount above zero.
                        if (this.smsShowType == SMSShowType.AllSMS) {
                            smsThreadListView.Items.Add(listItem);
                        } else {
                            if (thread.UnReadCount > 0) {
                                smsThreadListView.Items.Add(listItem);
                            }
                        }

                        if (this.allThreadsItems.Find(p => { return p.Thread == thread; }) == null)
                            this.allThreadsItems.Add(listItem);

                        // The unread cache gets its own item object rather than the row shown in
                        // the list.
                        if (thread.UnReadCount > 0)
                            if (this.allUnReadThreasItems.Find(p => { return p.Thread == thread; }) == null)
                                this.allUnReadThreasItems.Add(this.CreateThreadListItem(device, thread, canEdit));

                        if (!isLoaded) {
                            if (thread.Id == 0)
                                allCount += thread.MessageCount;
                            if (listItem.IsStrange)
                                unreadSMSCount++;
                        }
                    }

                    FixGroupNodeCount();
                }
            } finally {
                RefreshNotItemVisible();
                smsThreadListView.EndUpdate();
                sendSMSPage.Visible = !(pnlEmpty.Visible = smsThreadListView.SelectedItems.Count == 0);
            }
            isLoaded = true;
        }

        /// <summary>
        /// Every row is built here so its per-row Delete and Read events always reach this page.
        /// </summary>
        private SMSThreadListItem CreateThreadListItem(IMobileDevice device, ISmsThread thread, bool canEdit) {
            SMSThreadListItem listItem = new SMSThreadListItem(device, thread, canEdit);
            listItem.DeleteItem += new EventHandler(threadItem_DeleteItem);
            listItem.Read += new EventHandler(threadItem_Read);
            return listItem;
        }

        /// <summary>
        /// Handles a delete requested from a single row. It asks about one thread, clears the
        /// detail pane before and after, and runs DeleteForm without the caches, unlike
        /// DeleteConversationSMS, which passes both caches.
        /// </summary>
        void threadItem_DeleteItem(object sender, EventArgs e) {
            SMSThreadListItem item = sender as SMSThreadListItem;
            if (item != null) {
                var result = MsgBox.Show(
                    string.Format(ML.GetText("INF_DeleteDialogs",
                    "Are you sure you want to delete the selected {0} thread(s)?"), 1),
                    MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                if (result == DialogResult.Yes) {
                    delList = new List<SMSThreadListItem>();
                    if (!delList.Contains(item))
                        delList.Add(item);
                    sendSMSPage.ClearContent();
                    using (DeleteForm dlg = new DeleteForm(device, null, delList, ML.GetText("INF_DeletingDialogs", "Deleting Dialogs ..."), null, null)) {
                        dlg.ShowDialog(this);
                    }
                    sendSMSPage.ClearContent();
                    FixGroupNodeCount();
                }
            }
        }

        /// <summary>
        /// Row read events may arrive off the UI thread, so the button refresh and the default-app
        /// restore are marshalled there.
        /// </summary>
        void threadItem_Read(object sender, EventArgs e) {
            base.SafeInvoke(new MethodInvoker(() => {
                SetButtonStatus();

                RestoreDefaultSmsApp(device, this);
            }));
        }

        /// <summary>
        /// Selects or clears every row to match the checkbox and keeps focus on the list. The
        /// cached items mirror the choice only in the All view, because the Unread rows are copies
        /// of the unread cache.
        /// </summary>
        private void chkAll_Click(object sender, EventArgs e) {
            if (chkAll.Checked) {
                this.smsThreadListView.SelectAll();
            } else {
                this.smsThreadListView.ClearSelected();
            }
            this.smsThreadListView.Focus();

            UpdateAllCache(chkAll.Checked);
            SetButtonStatus();
        }

        private void UpdateAllCache(bool check) {
            if (this.smsShowType == SMSShowType.AllSMS) {
                for (int i = 0; i < allThreadsItems.Count; i++) {
                    allThreadsItems[i].IsSelected = check;
                }
            }
        }

        /// <summary>
        /// Column 0 holds the checkboxes and is never sorted, and an empty list is ignored.
        /// Clicking the currently sorted column flips its order; any other column starts ascending.
        /// Example: two clicks on Date sort ascending, then descending.
        /// </summary>
        private void lvSmsThread_ColumnClick(object sender, ColumnClickEventArgs e) {
            if (smsThreadListView.Items.Count < 1 || e.Column == 0) return;
            GHeader.GHeaderItem col = smsThreadListView.Columns[e.Column];
            SortOrder sOrder = SortOrder.Ascending;

            if (e.Column == GetCurrentSortClumIndex()) {
                if (GetCurrentSortClumOrder() == SortOrder.Ascending)
                    sOrder = SortOrder.Descending;
                else
                    sOrder = SortOrder.Ascending;
            } else {
                sOrder = SortOrder.Ascending;
            }

            // Only one header shows a sort arrow at a time, which GetCurrentSortClumIndex and
            // GetCurrentSortClumOrder rely on.
            for (int i = 0; i < smsThreadListView.Columns.Count; i++) {
                smsThreadListView.Columns[i].SortDirection = SortOrder.None;
            }

            smsThreadListView.Columns[e.Column].SortDirection = sOrder;

            // The cache is sorted with the same rules, so later rebuilds from it keep the chosen
            // order.
            this.smsThreadListView.Sort(new SmsListViewComparer(e.Column, sOrder));
            this.allThreadsItems.Sort(new SMSListComparee(e.Column, sOrder));

            smsThreadListView.ScrollToTop();
        }

        /// <summary>
        /// Loads the row's thread and contact image into the detail pane. The thread leaves the
        /// unread cache only when IsMGDefaultSMS holds, and node counts are refreshed only in the
        /// All view. Any exception is swallowed and reported as false.
        /// </summary>
        private bool RefreshRightDetail(SMSThreadListItem item) {
            bool read = false;
            try {
                currentSmsThread = item.Thread;
                this.sendSMSPage.InitSms(this.device, currentSmsThread);
                UpdateDetailContactImage(item);

                var temp = this.allUnReadThreasItems.Find(p => { return p.Thread == item.Thread; });
                if (temp != null && IsMGDefaultSMS) {
                    this.allUnReadThreasItems.Remove(temp);

                    if (this.smsShowType == SMSShowType.AllSMS)
                        FixGroupNodeCount();
                }

                read = true;
            } catch {
            }

            return read;
        }

        /// <summary>
        /// Prefers the contact's photo. Without one, the skin is set and the photo cleared, so no
        /// previous contact's photo lingers.
        /// </summary>
        private void UpdateDetailContactImage(SMSThreadListItem item) {
            if (item.ContactImage != null) {
                this.sendSMSPage.ContactImage = item.ContactImage;
            } else {
                this.sendSMSPage.ContactSkin = item.ContactSkin;
                this.sendSMSPage.ContactImage = null;
            }
        }

        /// <summary>
        /// Drags the thread list itself as user data. The drop callback receives the target folder
        /// path and exports the selected threads there as CSV.
        /// </summary>
        private void lvSmsThread_DragStart(object sender, GControlEventArgs e) {
            if (smsThreadListView.SelectedIndex >= 0) {
                DragData dragData = new DragData();
                dragData.UserData = smsThreadListView;
                dragData.DropCallBack = new DragDropCallBack(this.OnExportToPc);
                DragDropHelper.Instance.DoDragDrop(dragData);
            }
        }

        /// <summary>
        /// Export and delete need at least one selected row, and the contact item needs exactly
        /// one. A thread marked IsStrange offers Add Contact. A known thread offers View only when
        /// it has exactly one name, and a thread id of zero or below always disables the item.
        /// </summary>
        private void mainMenu_Opening(object sender, System.ComponentModel.CancelEventArgs e) {
            this.miDelete.Enabled = this.smsThreadListView.SelectedItems.Count != 0;
            this.miExportCsv.Enabled = this.smsThreadListView.SelectedItems.Count != 0;
            this.miExportHtml.Enabled = this.smsThreadListView.SelectedItems.Count != 0;
            this.miContatcter.Enabled = this.smsThreadListView.SelectedItems != null && this.smsThreadListView.SelectedItems.Count == 1;
            if (this.miContatcter.Enabled) {
                var item = this.smsThreadListView.SelectedItem as SMSThreadListItem;
                if (item != null) {
                    if (item.IsStrange) {
                        this.miContatcter.Enabled = true;
                        this.miContatcter.Text = ML.GetText("INF_AddContact", "Add Contact");
                    } else {
                        this.miContatcter.Text = ML.GetText("INF_ViewContacter", "View Contacter");
                        this.miContatcter.Enabled = item.Thread.Names != null && item.Thread.Names.Length == 1;//多通讯录被合并才能查看Contact信息
                    }

                    if (this.miContatcter.Enabled && item.Thread.Id <= 0) {
                        this.miContatcter.Enabled = false;
                    }
                }
            }
        }

        /// <summary>
        /// A known thread with at most one number opens its contact; a strange thread or one with
        /// several numbers offers to add a contact instead.
        /// </summary>
        void miContatcter_Click(object sender, EventArgs e) {
            if (this.smsThreadListView.SelectedItems.Count == 1) {
                var item = this.smsThreadListView.SelectedItem as SMSThreadListItem;
                if (item != null) {
                    if (!item.IsStrange && item.Thread.Numbers.Length <= 1) {
                        item.ViewContacter();
                    } else {
                        item.AddContacter();
                    }
                }
            }
        }

        /// <summary>
        /// Marshals the completion to the UI thread.
        /// </summary>
        void OnSaveContactCompleted(object sender, SyncCompletedEventArgs e) {
            base.SafeInvoke(new SyncCompletedHandler(OnSafeSaveContactCompleted), sender, e);
        }

        void OnSafeSaveContactCompleted(object sender, SyncCompletedEventArgs e) {
        }

        private void miDelete_Click(object sender, EventArgs e) {
            DeleteConversationSMS();
        }

        /// <summary>
        /// Deletes the selected threads after confirmation. Nothing happens without a selection, or
        /// when the user does not confirm making this app the default SMS app.
        /// </summary>
        private void DeleteConversationSMS() {
            if (this.smsThreadListView.SelectedItems.Count == 0)
                return;

            if (!SetMGAsDefaultSMS(device, this))
                return;

            GACollectHelper.CollectDataByPlatfrom("SMS1", "SMSDelete", "", device);

            string message = ML.GetText("INF_DeleteDialogs", "Are you sure you want to delete the selected {0} thread(s)?");
            int count = this.smsThreadListView.SelectedItems.Count;

            //选择上邻下邻的谈话
            int lastSelectedItemIndex = this.smsThreadListView.SelectedItems[this.smsThreadListView.SelectedItems.Count - 1].Index;
            SMSThreadListItem nextItem = null;

            if (lastSelectedItemIndex + 1 < smsThreadListView.Items.Count) {
                nextItem = smsThreadListView.Items[lastSelectedItemIndex + 1] as SMSThreadListItem;
            } else {
                if (smsThreadListView.Items.Count - this.smsThreadListView.SelectedItems.Count > 0)
                    nextItem = smsThreadListView.Items[0] as SMSThreadListItem;
            }

            bool flag = false;
            if (MsgBox.ShowQuestion(string.Format(message, count)) == DialogResult.Yes) {
                // The confirmation is modal, so the page may have been closed meanwhile; both
                // controls are checked before being touched.
                if (smsThreadListView.IsDisposed)
                    return;

                if (this.sendSMSPage.IsDisposed)
                    return;

                sendSMSPage.ClearContent();

                this.delList = new List<SMSThreadListItem>();
                // DeleteForm receives both caches together with the selection. When it reports OK,
                // the default SMS app saved earlier is offered back.
                using (DeleteForm dlg = new DeleteForm(device, null, this.smsThreadListView.SelectedItems, ML.GetText("INF_DeletingDialogs", "Deleting Dialogs ..."), this.allThreadsItems, this.allUnReadThreasItems)) {
                    if (dlg.ShowDialog(this) == DialogResult.OK) {
                        flag = true;
                        RestoreDefaultSmsApp(device, this);
                    }
                }

                if (chkAll.Checked)
                    chkAll.Checked = false;

                // Node counts are first taken from the caches; FixGroupNodeCount then sets them
                // again from the device's thread data.
                if (resNode.Nodes.Count > 1) {
                    (resNode.Nodes[0] as IResNode).Count = GetItemsCount(this.allThreadsItems);
                    resNode.Count = (resNode.Nodes[0] as IResNode).Count;
                    (resNode.Nodes[1] as IResNode).Count = GetItemsCount(this.allUnReadThreasItems, true);
                }

                sendSMSPage.ClearContent();
                this.FixGroupNodeCount();

                // The next row is reselected only after a successful delete while searching, which
                // keeps search navigation on a valid row.
                if (flag && !string.IsNullOrEmpty(searchBar.Text) && nextItem != null)
                    smsThreadListView.SelectedItem = nextItem;
            }
        }

        /// <summary>
        /// Sums each row's Count or, in unread mode, each thread's UnReadCount. In unread mode rows
        /// without a thread are skipped.
        /// </summary>
        private int GetItemsCount(List<SMSThreadListItem> items, bool unRead = false) {
            int count = 0;
            foreach (var item in items) {
                if (!unRead)
                    count += item.Count;
                else if (item.Thread != null)
                    count += item.Thread.UnReadCount;
            }
            return count;
        }

        private void OnDeleteDrafts(object sender, SyncCompletedEventArgs e) {
            base.SafeInvoke(new SyncCompletedHandler(SafeOnDeleteDrafts), sender, e);
        }

        /// <summary>
        /// On success, removes the first selected row whose thread id is 0, scanning the selection
        /// from the end, then refreshes the counts.
        /// </summary>
        private void SafeOnDeleteDrafts(object sender, SyncCompletedEventArgs e) {
            if (e.Result == SyncResult.Completed) {
                for (int i = smsThreadListView.SelectedItems.Count - 1; i >= 0; i--) {
                    SMSThreadListItem item = smsThreadListView.SelectedItems[i] as SMSThreadListItem;
                    if (item != null) {
                        if (item.Thread.Id == 0) {
                            item.Owner.Items.Remove(item);
                            break;
                        }
                    }
                }
                this.FixGroupNodeCount();
            }
        }

        /// <summary>
        /// Maps an export type to the tag passed to the registration check; XML and Text share one
        /// tag.
        /// </summary>
        private string GetSourceTag(SMSExportType exportType){
            string sourceTag = string.Empty;
            switch (exportType) {
                case SMSExportType.XML:
                case SMSExportType.Text:
                    sourceTag = "SMS_ExportText";
                    break;
                case SMSExportType.Html:
                    sourceTag = "SMS_ExportHTML";
                    break;
                case SMSExportType.CSV:
                    sourceTag = "SMS_ExportCSV";
                    break;
            }

            return sourceTag;
        }

        /// <summary>
        /// Takes the selected rows or every row, then lets RegisterHelper cap the count. Only the
        /// first maxCount threads are kept; for example, 12 selected with a limit of 5 exports the
        /// first 5. If the check fails, the list ends up empty and the method returns.
        /// </summary>
        private void SmsExport(SMSExportType exportType, bool isSelectItem = false) {
            Trace.WriteLine("<TG_SMS> export sms: " + exportType.ToString());

            List<ISmsThread> selectedThreadItems = new List<ISmsThread>();
            if (isSelectItem) {
                foreach (SMSThreadListItem item in smsThreadListView.SelectedItems) {
                    selectedThreadItems.Add(item.Thread);
                }
            } else {
                foreach (SMSThreadListItem item in smsThreadListView.Items) {
                    selectedThreadItems.Add(item.Thread);
                }
            }

            Trace.WriteLine("<TG_SMS> export listcount: " + selectedThreadItems.Count.ToString());

            int maxCount = 0;
            List<ISmsThread> exportList = new List<ISmsThread>();
            if (RegisterHelper.TryOperation(RegisterHelper.GetCurrentKey("Information"), selectedThreadItems.Count, out maxCount, this, device.Connection.DeviceInfo.OSPlatform, GetSourceTag(exportType), TransferLimitedType.Sms)) {
                for (int i = 0; i <= selectedThreadItems.Count - 1; i++) {
                    if (i >= maxCount)
                        break;

                    exportList.Add(selectedThreadItems[i]);
                }
            }
            selectedThreadItems.Clear();
            selectedThreadItems.AddRange(exportList);

            if (selectedThreadItems.Count == 0)
                return;

            Trace.WriteLine("<TG_SMS> real export listcount: " + selectedThreadItems.Count.ToString());

            // HTML export writes one folder per thread inside a folder the user picks, after
            // checking that the folder can be accessed and remembering it for next time.
            if (exportType == SMSExportType.Html) {
                using (FolderBrowserDialog folderDialog = new FolderBrowserDialog()) {
                    folderDialog.SelectedPath = TGConfig.AppConfig.WorkingDirectory.SMSExportDirectory;
                    if (folderDialog.ShowDialog(this) == DialogResult.OK) {
                        if (!Global.IsDicAccessControl(folderDialog.SelectedPath)) {
                            MsgBox.ShowInfo(ML.GetText("INF_NoAccessPermissions", "No access permissions"));
                            return;
                        }

                        TGConfig.AppConfig.WorkingDirectory.SMSExportDirectory = folderDialog.SelectedPath;
                        Trace.WriteLine("<TG_SMS> export sms Path: " + folderDialog.SelectedPath);

                        Dictionary<ISmsThread, string> folderNamesDirc = new Dictionary<ISmsThread, string>();//导出Html的标题名称不重复
                        Dictionary<ISmsThread, SmsExportHtmlFolerInfor> exportFolderDirc = new Dictionary<ISmsThread, SmsExportHtmlFolerInfor>();

                        //检查是否存在文件名相同的html,并提示替换
                        foreach (ISmsThread thread in selectedThreadItems) {
                            string folderName = string.Empty;
                            for (int i = 0; i < thread.Names.Length; i++) {
                                SmsContactName name = thread.Names[i];
                                if (i == 0) {
                                    if (string.IsNullOrEmpty(name.ContactName)) {
                                        folderName += name.Number;
                                    } else {
                                        folderName += name.ContactName;
                                    }
                                }

                                if (i == 1) {
                                    if (string.IsNullOrEmpty(name.ContactName)) {
                                        folderName += ("&" + name.Number);
                                        break;
                                    } else {
                                        folderName += ("&" + name.ContactName);
                                        break;
                                    }
                                }
                            }

                            if (thread.Names.Length > 2) {
                                folderName += "&more";
                            }

                            folderName = System.IO.PathUtils.ReplaceFileNameInvalidChars(folderName, '_');

                            //将名字确定，没有重复的则按照文件不存在处理
                            if (!folderNamesDirc.ContainsValue(folderName)) {
                                folderNamesDirc.Add(thread, folderName);
                            } else {
                                folderName = GetNewFolderName(folderNamesDirc, folderName, 1);
                                folderNamesDirc.Add(thread, folderName);
                            }

                            string fileFolderPath = Path.Combine(folderDialog.SelectedPath, folderName);
                            // A folder not on disk is written fresh. For an existing one, the user
                            // chooses to overwrite (Yes) or use a numbered new folder (No);
                            // closing the dialog leaves that thread out. If the dialog is
                            // suppressed, the remembered ShouldOverwrite choice applies.
                            if (!Directory.Exists(fileFolderPath)) {
                                exportFolderDirc.Add(thread, new SmsExportHtmlFolerInfor(fileFolderPath, false));
                            } else {
                                if (CopyFileConfirmForm.ShouldShow) {
                                    using (CopyFileConfirmForm dlg = new CopyFileConfirmForm(string.Format(ML.GetText("INF_DuplicatesReplace", "此位置已经包含文件夹 [{0}],您是否想要替换?"), fileFolderPath.GetFileName()), true)) {
                                        dlg.ShowCheckBox = selectedThreadItems.Count > 1;
                                        switch (dlg.ShowDialog(this)) {
                                            case DialogResult.Yes: {
                                                    fileFolderPath = Global.GetUsableFolderPath(folderDialog.SelectedPath, folderName);
                                                    exportFolderDirc.Add(thread, new SmsExportHtmlFolerInfor(fileFolderPath, true));
                                                    break;
                                                }
                                            case DialogResult.No: {
                                                    fileFolderPath = this.GetNewFolderName(Path.Combine(folderDialog.SelectedPath, folderName), 1);
                                                    exportFolderDirc.Add(thread, new SmsExportHtmlFolerInfor(fileFolderPath, false));
                                                    break;
                                                }
                                            default:
                                                break;//对话框被关闭，什么事都不做
                                        }
                                    }
                                } else {
                                    if (CopyFileConfirmForm.ShouldOverwrite) {
                                        exportFolderDirc.Add(thread, new SmsExportHtmlFolerInfor(fileFolderPath, true));
                                    } else {
                                        fileFolderPath = this.GetNewFolderName(Path.Combine(folderDialog.SelectedPath, folderName), 1);
                                        exportFolderDirc.Add(thread, new SmsExportHtmlFolerInfor(fileFolderPath, false));
                                    }
                                }
                            }
                        }

                        // Re-arms the overwrite prompt so the next export asks again, even if the
                        // user suppressed it during this one.
                        CopyFileConfirmForm.ShouldShow = true;

                        if (exportFolderDirc.Count > 0) {
                            ExpHtmlForm.ExportSmsToHtml(this, device, exportFolderDirc, folderDialog.SelectedPath);
                        }
                    }
                }
            } else {
                // Other formats write a single file. The suggested name is the custom device name
                // (or its display name), the localized SMS word and a _yyyyMMddHHmmss timestamp,
                // followed by the extension.
                using (SaveFileDialog saveFile = new SaveFileDialog()) {
                    string filter = string.Empty;
                    string ext = string.Empty;

                    switch (exportType) {
                        case SMSExportType.XML:
                            filter = string.Format("{0} (*.xml)|*.xml", ML.GetText("INF_XmlFiles", "Xml files"));
                            ext = ".xml";
                            break;
                        case SMSExportType.Text:
                            filter = string.Format("{0} (*.txt)|*.txt", ML.GetText("INF_TxtFiles", "Txt files"));
                            ext = ".txt";
                            break;
                        case SMSExportType.CSV:
                            filter = string.Format("{0} (*.csv)|*.csv", ML.GetText("INF_CSVFiles", "CSV files"));
                            ext = ".csv";
                            break;
                    }

                    saveFile.Filter = filter;

                    if (!string.IsNullOrEmpty(this.device.DeviceInfo.CustomName)) {
                        saveFile.FileName = this.device.DeviceInfo.CustomName + ML.GetText("INF_ExportSms", "SMS") + DateTime.Now.ToString("_yyyyMMddHHmmss");
                    } else {
                        saveFile.FileName = this.device.DeviceInfo.DisplayName + ML.GetText("INF_ExportSms", "SMS") + DateTime.Now.ToString("_yyyyMMddHHmmss");
                    }
                    saveFile.FileName += ext;
                    saveFile.InitialDirectory = TGConfig.AppConfig.WorkingDirectory.SMSExportDirectory;
                    if (saveFile.ShowDialog(this) == DialogResult.OK) {
                        string savePath = saveFile.FileName;
                        savePath = Global.urlToStringForMac(savePath);
                        
                        TGConfig.AppConfig.WorkingDirectory.SMSExportDirectory = saveFile.FileName.GetDirectoryName();
                        // The format follows the extension of the file actually chosen, so a
                        // renamed extension decides the output; any unknown extension falls back
                        // to TXT.
                        ExportSMSType smsType = ExportSMSType.TXT;
                        ext = saveFile.FileName.GetExtension().ToLower();
                        if (ext == ".xml") {
                            smsType = ExportSMSType.XML;
                        } else if (ext == ".txt") {
                            smsType = ExportSMSType.TXT;
                        } else if (ext == ".csv") {
                            smsType = ExportSMSType.CSV;
                        }
                        DoExportSMS(smsType, selectedThreadItems, savePath);
                    }
                }
            }
        }

        /// <summary>
        /// An empty list exports nothing; otherwise the export form takes over.
        /// </summary>
        private void DoExportSMS(ExportSMSType smsType, List<ISmsThread> smsThreadItems, string exportFileName) {
            if (smsThreadItems.Count == 0)
                return;

            ExpSmsForm.ShowExp(this, device, smsThreadItems, exportFileName, smsType);
        }

        /// <summary>
        /// Searches the names already assigned in this export and appends " (n)" from n = 2 upward
        /// until a free name appears. Example: with "Ann" and "Ann (2)" taken, it returns "Ann
        /// (3)".
        /// </summary>
        private string GetNewFolderName(Dictionary<ISmsThread, string> fileNamesDirct, string newFolerName, int number) {
            string newFolderFullName = newFolerName.GetFileName();

            if (number > 1) {
                newFolderFullName = newFolderFullName + " (" + number.ToString() + ")";
            }

            if (fileNamesDirct.ContainsValue(newFolderFullName)) {
                return GetNewFolderName(fileNamesDirct, newFolerName, (number = number + 1));
            } else {
                return newFolderFullName;
            }
        }

        /// <summary>
        /// Same numbering as the overload above, but checked against folders on disk, and it
        /// returns the full path of the first path that does not exist.
        /// </summary>
        private string GetNewFolderName(string folerPath, int number) {
            string newFolderFullName = folerPath.GetFileName();

            if (number > 1) {
                newFolderFullName = newFolderFullName + " (" + number.ToString() + ")";
            }

            string newFolderPath = Path.Combine(folerPath.GetDirectoryName(), newFolderFullName);
            if (Directory.Exists(newFolderPath)) {
                return GetNewFolderName(folerPath, (number = number + 1));
            } else {
                return newFolderPath;
            }
        }

        /// <summary>
        /// Drop callback; the export runs on the UI thread.
        /// </summary>
        private void OnExportToPc(string exportPath) {
            base.SafeInvoke(new DragDropCallBack(OnSafeExportToPc), exportPath);
        }

        /// <summary>
        /// Writes the selected threads as one CSV into the dropped folder under a generated,
        /// character-cleaned name. It applies the same registration cap as menu exports under its
        /// own tag, so a failed check exports nothing.
        /// </summary>
        private void OnSafeExportToPc(string exportPath) {
            if (smsThreadListView.SelectedItems.Count > 0) {
                string displayName = string.Empty;
                if (!string.IsNullOrEmpty(this.device.DeviceInfo.CustomName)) {
                    displayName = this.device.DeviceInfo.CustomName + ML.GetText("INF_ExportSms", "SMS") + DateTime.Now.ToString("_yyyyMMddHHmmss") + ".csv";
                } else {
                    displayName = this.device.DeviceInfo.DisplayName + ML.GetText("INF_ExportSms", "SMS") + DateTime.Now.ToString("_yyyyMMddHHmmss") + ".csv";
                }
                displayName = Global.ReplaceFileNameInvliadChars(displayName, '_');
                displayName = Path.Combine(exportPath, displayName);
                TGConfig.AppConfig.WorkingDirectory.SMSExportDirectory = exportPath;

                List<ISmsThread> selectedThreadItems = new List<ISmsThread>();
                foreach (SMSThreadListItem item in this.smsThreadListView.SelectedItems) {
                    selectedThreadItems.Add(item.Thread);
                }


                int maxCount = 0;
                List<ISmsThread> list = new List<ISmsThread>();
                if (RegisterHelper.TryOperation(RegisterHelper.GetCurrentKey("Information"), selectedThreadItems.Count, out maxCount, this, device.Connection.DeviceInfo.OSPlatform, "SMS_ExportDrop", TransferLimitedType.Sms)) {
                    for (int i = 0; i <= selectedThreadItems.Count - 1; i++) {
                        if (i >= maxCount)
                            break;

                        list.Add(selectedThreadItems[i]);
                    }
                }

                DoExportSMS(ExportSMSType.CSV, list, displayName);
            }
        }

        /// <summary>
        /// Does nothing while the list is disposed or the device thread list is not fully synced.
        /// Export and delete are enabled exactly when at least one row is selected.
        /// </summary>
        private void SetButtonStatus() {
            if (smsThreadListView.IsDisposed || device.SmsManager.Threads.SyncState != SyncState.Completed)
                return;

            this.lblStatus.Text = this.GetStatusText();
            btnExport.Enabled = smsThreadListView.SelectedItems.Count != 0;
            btnDelete.Enabled = btnExport.Enabled;

            RefreshNotItemVisible();
        }

        private void btnNew_Click(object sender, EventArgs e) {
            miNewSMS_Click(miNewSMS, e);
        }

        private void btnDelete_Click(object sender, EventArgs e) {
            DeleteConversationSMS();
        }

        private void miNewSMS_Click(object sender, EventArgs e) {
            GACollectHelper.CollectDataByPlatfrom("SMS1", "SMSNew", "", device);

            SendSms(null, string.Empty, string.Empty, string.Empty);
        }

        /// <summary>
        /// Clears the detail pane, both caches and both saved search texts before a forced reload.
        /// InitLv only adds missing cache entries, so stale ones would otherwise survive. isRefresh
        /// suppresses the load-tracking event for this reload.
        /// </summary>
        private void btnRefresh_Click(object sender, EventArgs e) {
            sendSMSPage.ClearContent();

            allThreadsItems.Clear();
            allUnReadThreasItems.Clear();

            searchBar.Text = string.Empty;

            allSMSSearchText = string.Empty;
            unReadSMSSearchText = string.Empty;

            this.isRefresh = true;

            LoadSMS(true);
        }

        /// <summary>
        /// Order matters: the import limit is checked, then this app is made the default SMS app,
        /// then a CSV is chosen and validated. After a successful import, the previous default app
        /// is offered back and the page refreshes.
        /// </summary>
        private void miImport_Click(object sender, EventArgs e) {
            GACollectHelper.CollectDataByPlatfrom("SMS1", "SMSImport", "", device);

            if (!CanImport("SMS_Import"))
                return;

            if (!SetMGAsDefaultSMS(device, this))
                return;

            using (var dlg = new System.Windows.Forms.OpenFileDialog()) {
                dlg.Filter = string.Format("{0} (*.csv)|*.csv", ML.GetText("INF_CsvFiles", "CSV files"));
                dlg.Multiselect = false;
                dlg.InitialDirectory = TGConfig.AppConfig.WorkingDirectory.SMSExportDirectory;
                dlg.ShowDialog(this);
                // A cancelled dialog leaves FileName empty, so File.Exists fails and the method
                // ends without a message.
                if (System.IO.File.Exists(dlg.FileName)) {
                    if (!CheckInvalidSms(dlg.FileName)) {
                        MsgBox.ShowWarn(ML.GetText("INF_NoValidSMSData", "文件中没有有效的短信数据，请重新选择"));
                        return;
                    }

                    TGConfig.AppConfig.WorkingDirectory.SMSExportDirectory = dlg.FileName.GetDirectoryName();
                    if (ImpSmsForm.ShowImp(this, device, dlg.FileName) == DialogResult.OK) {
                        RestoreDefaultSmsApp(device, this);

                        // The refresh is posted and waits 200 ms on the UI thread before
                        // reloading.
                        base.SafeBeginInvoke(new MethodInvoker(() => {
                            System.Threading.Thread.Sleep(200);
                            this.btnRefresh_Click(null, null);
                        }));
                    }
                }
            }
        }

        /// <summary>
        /// Registered copies are unlimited. Otherwise TryOperation is asked for int.MaxValue items,
        /// and import is allowed only when it grants more than zero, which is also stored in
        /// MaxImportCount.
        /// </summary>
        private bool CanImport(string sourceTag) {
            MaxImportCount = -1;

            if (RegisterHelper.Registered)
                return true;

            int allowedCounts = 0;
            if (RegisterHelper.TryOperation(RegisterHelper.GetCurrentKey("Information"),int.MaxValue, out allowedCounts, this, device.Connection.DeviceInfo.OSPlatform, sourceTag,TransferLimitedType.Sms)) {
                MaxImportCount = allowedCounts;
                return allowedCounts > 0;
            }

            return false;
        }

        /// <summary>
        /// Accepts the file as soon as one line splits on commas into at least
        /// ImpSmsForm.NeededFieldCount fields and does not start with "Number", so a header line
        /// alone does not count. Read errors are logged and treated as no data.
        /// </summary>
        private bool CheckInvalidSms(string csvPath) {
            if (!System.IO.File.Exists(csvPath))
                return false;

            try {
                StreamReader tr = new StreamReader(csvPath, Encoding.UTF8);
                string line;
                while ((line = tr.ReadLine()) != null) {
                    string[] column = line.Split(new char[] { ',' });
                    if (column.Length >= ImpSmsForm.NeededFieldCount && !column[0].Equals("Number")) {
                        return true;
                    }
                }
            } catch (Exception e) {
                Loger.WriteLine(e.ToString(), LogLevel.Error);
            }
            return false;
        }

        private void miExportHtml_Click(object sender, EventArgs e) {
            GACollectHelper.CollectDataByPlatfrom("SMS1", "SMSExport", "HTML", device);

            SmsExport(SMSExportType.Html, true);
        }

        private void miExportCsv_Click(object sender, EventArgs e) {
            GACollectHelper.CollectDataByPlatfrom("SMS1", "SMSExport", "CSV", device);

            SmsExport(SMSExportType.CSV, true);
        }

        private void miExportText_Click(object sender, EventArgs e) {
            GACollectHelper.CollectDataByPlatfrom("SMS1", "SMSExport", "TEXT", device);

            SmsExport(SMSExportType.Text, true);
        }

        /// <summary>
        /// When messages are deleted in the detail pane, the matching row's thread is reloaded on a
        /// pool thread and then handled on the UI thread. The row is removed if the thread's only
        /// remaining item is the first deleted one or if the thread has no items left.
        /// </summary>
        private void sendSMSPage_DeleteSms(object sender, DeleteSMSItemsEventArgs e) {
            var sendPage = sender as SendSMSPage;
            if (sendPage != null) {
                foreach (SMSThreadListItem threadItem in smsThreadListView.Items) {
                    if (threadItem.Thread == sendPage.SmsThread) {
                        ThreadPool.QueueUserWorkItem(delegate(object obj) {
                            (obj as SMSThreadListItem).ReLoadThread();
                            base.SafeInvoke(new MethodInvoker(delegate {
                                if (threadItem.Thread.Items.Count == 1 && threadItem.Thread.Items[0] == e.SMSItems[0]) {
                                    this.RemoveThreadListItem(threadItem, threadItem.Thread);
                                }

                                OnDeleteSMSItem(obj);
                            }));
                        }, threadItem);
                        break;
                    }
                }
            }

            // While searching, each deleted message's search hit is first used to move navigation
            // onward and then dropped, so the up/down arrows never land on a message that no
            // longer exists.
            if (!string.IsNullOrEmpty(searchBar.Text) && e.SMSItems.Count > 0) {//搜索模式下，删除唯一符合规则的条目，以便导航
                foreach (var sms in e.SMSItems) {
                    SearchListItem item = searchMgr.ListItems.Find(p => {
                        return (p.UINavigate as SMSThreadListItem).Thread.Id == sendPage.SmsThread.Id;
                    });
                    if (item != null) {
                        SearchItem si = item.Items.Find(p => {
                            return p.CompareObj as ISmsItem == sms;
                        });
                        if (si != null) {
                            si.Next(null, NavigateType.TunnelIn);//更新最后可以的搜索项
                            item.Items.Remove(si);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Drops the row when its thread has no messages left, then refreshes node counts and panel
        /// visibility.
        /// </summary>
        private void OnDeleteSMSItem(object threadItem) {
            SMSThreadListItem item = threadItem as SMSThreadListItem;

            var thread = item.Thread;
            if (thread.Items.Count == 0) {
                RemoveThreadListItem(item, thread);
            }

            FixGroupNodeCount();
        }

        /// <summary>
        /// Removes the row from the list and both caches and recomputes select-all. Each cache loop
        /// exits right after Remove, so a modified list is never enumerated further.
        /// </summary>
        private void RemoveThreadListItem(SMSThreadListItem threadListItem, ISmsThread thread) {
            smsThreadListView.Items.Remove(threadListItem);
            chkAll.CheckState = (smsThreadListView.SelectedItems.Count > 0 ? ((smsThreadListView.SelectedItems.Count == smsThreadListView.Items.Count) ? CheckState.Checked : CheckState.Indeterminate) : CheckState.Unchecked);
            foreach (var threadItem in this.allThreadsItems) {
                if (threadItem.Thread == thread) {
                    this.allThreadsItems.Remove(threadItem);
                    break;
                }
            }

            foreach (var threadItem in this.allUnReadThreasItems) {
                if (threadItem.Thread == thread) {
                    this.allUnReadThreasItems.Remove(threadItem);
                    return;
                }
            }
        }

        /// <summary>
        /// Pushes a contact change made in the detail pane to the row of the thread shown there.
        /// </summary>
        private void sendSMSPage_ContacterChanged(object sender, ContacterChangedEventArgs e) {
            SendSMSPage contextPage = sender as SendSMSPage;
            if (contextPage != null) {
                foreach (SMSThreadListItem item in smsThreadListView.Items) {
                    if (item.Thread == contextPage.SmsThread) {
                        item.LoadContact(e.Contact);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// The sender is the thread that was read. Every matching row is reloaded on a pool thread,
        /// then on the UI thread the thread leaves the unread cache, counts refresh in the All
        /// view, and the default SMS app is offered back.
        /// </summary>
        private void sendSMSPage_ReadSms(object sender, EventArgs e) {
            ISmsThread thread = sender as ISmsThread;
            if (thread == null)
                return;

            foreach (SMSThreadListItem item in smsThreadListView.GControls) {
                if (item.Thread == thread) {
                    ThreadPool.QueueUserWorkItem(delegate(Object obj) {
                        (obj as SMSThreadListItem).ReLoadThread();
                        base.SafeInvoke(new MethodInvoker(delegate {
                            var unReadItem = allUnReadThreasItems.Find(p => { return p.Thread == thread; });
                            if (unReadItem != null) {
                                this.allUnReadThreasItems.Remove(unReadItem);
                            }

                            if (this.smsShowType == SMSShowType.AllSMS)
                                this.FixGroupNodeCount();

                            SetButtonStatus();

                            RestoreDefaultSmsApp(device, this);
                        }));
                    }, item);
                }
            }
        }

        /// <summary>
        /// A forwarded message may belong to any thread, so the whole page reloads.
        /// </summary>
        private void sendSMSPage_ForwardSms(object sender, EventArgs e) {
            this.btnRefresh_Click(null, null);
        }

        /// <summary>
        /// Opens the composer with the given content. After a send, any invalid recipients are
        /// listed in quotes, for example two bad numbers appear as "a" "b" after the localized
        /// notice.
        /// </summary>
        private void SendSms(object sender, string contactName, string number, string content) {
            using (SendSmsForm dlg = new SendSmsForm(device)) {
                dlg.Init(device, null, null, content);
                if (dlg.ShowDialog(this) == DialogResult.OK) {
                    if (dlg.InvalidNumber.Count > 0) {
                        string message = string.Format(ML.GetText("INF_RecipientNotExists",
                            "Message has sent out, but the following contacts may not receive it because of the invalid phone number:"),
                            dlg.InvalidNumber.Count) + "\n";
                        foreach (string inum in dlg.InvalidNumber) {
                            message += ("\"" + inum + "\" ");
                        }

                        MsgBox.Show(message);
                    }
                }
            }
        }

        /// <summary>
        /// With nothing selected shows the row total; otherwise shows "selected of total", for
        /// example 2 of 10 item(s).
        /// </summary>
        public string GetStatusText() {
            if (smsThreadListView.SelectedItems.Count == 0) {
                return this.smsThreadListView.Items.Count.ToString() + ML.GetText("INF_ItemsEx", " item(s)");
            } else {
                return this.smsThreadListView.SelectedItems.Count.ToString()
                     + " " + ML.GetText("INF_OF", " of ")
                     + " " + this.smsThreadListView.Items.Count.ToString()
                     + " " + ML.GetText("INF_ItemsEx", " item(s)");
            }
        }

        /// <summary>
        /// Returns 0 when no header is sorted. Column 0 is never sortable, so ColumnClick then
        /// treats any clicked column as new and sorts it ascending.
        /// </summary>
        private int GetCurrentSortClumIndex() {
            int index = 0;
            foreach (GHeader.GHeaderItem col in smsThreadListView.Columns) {
                if (col.SortDirection != SortOrder.None) {
                    index = smsThreadListView.Columns.IndexOf(col);
                    break;
                }
            }
            return index;
        }

        /// <summary>
        /// Returns the direction of the last sorted header; ColumnClick keeps at most one set.
        /// </summary>
        private SortOrder GetCurrentSortClumOrder() {
            SortOrder ret = SortOrder.None;
            foreach (GHeader.GHeaderItem col in smsThreadListView.Columns) {
                if (col.SortDirection != SortOrder.None) {
                    ret = col.SortDirection;
                }
            }
            return ret;
        }

        /// <summary>
        /// Selects the thread's row right away, or, while the thread list is synchronizing, stores
        /// it for ParseSMSThread to select after the fill.
        /// </summary>
        public void HotlightThread(ISmsThread thread) {
            if (thread != null) {
                if (device.SmsManager.Threads.SyncState != SyncState.Synchronizing) {
                    smsThreadListView.ClearSelected();
                    foreach (SMSThreadListItem item in smsThreadListView.Items) {
                        if (thread.Id == item.Thread.Id) {
                            item.Selected = true;
                        }
                    }
                } else {
                    hotlightThread = thread;
                }
            }
        }

        /// <summary>
        /// Ignored until the list has been filled once; otherwise marks every row with the given
        /// thread id as read.
        /// </summary>
        public void DoReadSms(int threadId) {
            if (isLoaded) {
                //read sms
                foreach (SMSThreadListItem item in smsThreadListView.Items) {
                    if (threadId == item.Thread.Id) {
                        item.DoRead(true);
                    }
                }
            }
        }

        /// <summary>
        /// Persists the detail panel width, which the constructor restores.
        /// </summary>
        private void splSend_SplitterMoved(object sender, SplitterEventArgs e) {
            TGConfig.AppConfig.SMS.PanelWidth = this.pnlSendSms.Width;
        }

        /// <summary>
        /// Writing is allowed when the manager has no default-app interface, does not support the
        /// concept, or already has this app as default. The result becomes each row's canEdit flag
        /// and gates the Delete key.
        /// </summary>
        public static bool AssetSMSWrite(IMobileDevice device) {
            IDefaultSMSAppManager smsManager = device.SmsManager as IDefaultSMSAppManager;
            return smsManager == null || !smsManager.SupportDefaultSmsApp || smsManager.IsDefaultSmsApp;
        }
 
        /// <summary>
        /// Loops until the phone reports this app as default. Each pass waits 50 ms, saves the
        /// current default app, requests the switch and asks the user to confirm on the phone;
        /// Cancel returns false. Each confirmed pass sets the shared changed flag used by
        /// RestoreDefaultSmsApp.
        /// </summary>
        public static bool SetMGAsDefaultSMS(IMobileDevice device, IWin32Window owner = null) {
            bool bRet = true;
            IDefaultSMSAppManager smsManager = device.SmsManager as IDefaultSMSAppManager;
            if (smsManager != null && smsManager.SupportDefaultSmsApp) {
                while (!smsManager.IsDefaultSmsApp) {
                    System.Threading.Thread.Sleep(50);

                    saveDefaultSmsApp = smsManager.DefaultSmsApp;
                    smsManager.IsDefaultSmsApp = true;

                    if (ShowSetDefaultSMSMessageBox(owner) != DialogResult.OK) {
                        bRet = false;
                        break;
                    }

                    SMSPage.isDefaultSmsAppChanged = true;
                }
            }

            return bRet;
        }

        /// <summary>
        /// Holds the dialog in the static field while it is open, so RestoreDefaultSmsApp does not
        /// open a second one. An OK answer stores the "do not show again" choice.
        /// </summary>
        static DialogResult RestoreSMSDefault(IWin32Window owner) {
            var result = DialogResult.OK;
            using (restoreSMSForm = new SetDefaultSMSForm()) {
                result = restoreSMSForm.ShowDialog(owner);
                if (result == DialogResult.OK) {
                    donotAskSetDefaultSMS = restoreSMSForm.DonotShowAgain;
                }
            }
            restoreSMSForm = null;

            return result;
        }

        /// <summary>
        /// Only acts after this app has been made default, while the user has not opted out, and on
        /// devices that support a default SMS app. The saved app is set back first, then the
        /// restore dialog is shown unless one is already open.
        /// </summary>
        public static void RestoreDefaultSmsApp(IMobileDevice device, IWin32Window owner = null) {
            IDefaultSMSAppManager smsManager = device.SmsManager as IDefaultSMSAppManager;
            if (isDefaultSmsAppChanged && !donotAskSetDefaultSMS && smsManager != null && smsManager.SupportDefaultSmsApp) {
                smsManager.DefaultSmsApp = saveDefaultSmsApp;
                if (restoreSMSForm == null) {
                    RestoreSMSDefault(owner);
                }
            }
        }

        private static DialogResult ShowSetDefaultSMSMessageBox(IWin32Window parent) {
            // The localized text may hold literal backslash-n sequences, which are turned into
            // real line breaks here.
            return MsgBox.Show(ML.GetText("INF_NeedSetSmsAppMG", "Please confirm the pop-up window on your phone by clicking \"Yes\".").Replace("\\n", "\n"), MessageBoxButtons.OKCancel, MessageBoxIcon.Information);
        }

        /// <summary>
        /// The scrollbar is only shown while the pointer is over the list.
        /// </summary>
        private void lvSmsThread_MouseHover(object sender, EventArgs e) {
            smsThreadListView.ScrollBars = GScrollBars.Vertical;
        }

        private void lvSmsThread_MouseLeave(object sender, EventArgs e) {
            smsThreadListView.ScrollBars = GScrollBars.None;
        }

        private void lvSmsThread_Leave(object sender, EventArgs e) {
            if (this.smsThreadListView.SelectedItem != null)
                ((SMSThreadListItem)this.smsThreadListView.SelectedItem).imagegMaskStateIndex = 1;
        }

        /// <summary>
        /// Builds fresh rows for the given cache items, copying IsSelected and Checked. Each copy's
        /// CheckChanged handler writes IsSelected back to the cache item with the same thread. An
        /// exception is traced and the rows built so far are returned.
        /// </summary>
        private List<SMSThreadListItem> GetSMSThreads(List<SMSThreadListItem> threads, bool needActionUnRead = false) {
            List<SMSThreadListItem> retThreads = new List<SMSThreadListItem>();
            try {
                bool canEdit = AssetSMSWrite(device);
                foreach (SMSThreadListItem item in threads) {
                    SMSThreadListItem itemCp = CreateThreadListItem(device, item.Thread, canEdit);
                    itemCp.IsSelected = item.IsSelected;
                    itemCp.Checked = item.Checked;
                    itemCp.CheckChanged += new EventHandler((s,e)=>{
                        var sItem = threads.Find(p => {
                            return p.Thread == itemCp.Thread;
                        });
                        if (sItem != null)
                            sItem.IsSelected = itemCp.IsSelected;
                    });
                    retThreads.Add(itemCp);
                }
            } catch (Exception err) {
                Trace.WriteLine("Get SMS ThreadsCP:" + err);
            }

            return retThreads;
        }

        /// <summary>
        /// When not all rows are checked, the clicked row is loaded unless its thread is already
        /// open. When all are checked, the first row is shown only if the pane is empty and no
        /// search runs. While searching, SearchLoad jumps to the row's first match.
        /// </summary>
        private void UpdateSelectItem(SMSThreadListItem item) {
            switch (this.chkAll.CheckState) {
                case CheckState.Unchecked:
                case CheckState.Indeterminate:
                    if (item != null) {
                        if (this.sendSMSPage.SmsThread == null || this.sendSMSPage.SmsThread != item.Thread) {
                            isRereshed = this.RefreshRightDetail(item);
                        }
                    }
                    break;
                case CheckState.Checked:
                    if (this.sendSMSPage.SmsThread == null && this.smsThreadListView.Items.Count > 0) {
                        if (string.IsNullOrEmpty(this.searchBar.Text))
                            this.isRereshed = this.RefreshRightDetail(this.smsThreadListView.Items[0] as SMSThreadListItem);
                    }
                    break;
            }

            if (!string.IsNullOrEmpty(searchBar.Text)) {
                if (SearchLoad(item, false)) {
                    this.UpdateDetailContactImage(item);
                }
            }
        }

        /// <summary>
        /// Keeps select-all, buttons and panels in step with the list and loads the changed row
        /// into the detail pane.
        /// </summary>
        private void lvSmsThread_SelectedIndexChanged(object sender, EventArgs e) {
            if (smsThreadListView.SelectedItems.Count == 0) {
                this.sendSMSPage.ClearContent();
            }

            this.SetButtonStatus();

            if (smsThreadListView.SelectedItems.Count == smsThreadListView.Items.Count) {
                if (smsThreadListView.Items.Count > 0) {
                    chkAll.CheckState = CheckState.Checked;
                } else {
                    chkAll.CheckState = CheckState.Unchecked;
                }
            } else if (smsThreadListView.SelectedItems.Count > 0) {
                chkAll.CheckState = CheckState.Indeterminate;
            } else {
                chkAll.CheckState = CheckState.Unchecked;
            }

            int selectItemIndex = smsThreadListView.SelectedIndex;
            bool valueChanged = false;

            // The custom args carry the index of the row that changed and its new state. A row
            // that was just deselected sets valueChanged, so the first still-selected row becomes
            // current and is shown.
            if (e is GCustomListSelectItemEventArgs) {
                selectItemIndex = (e as GCustomListSelectItemEventArgs).Index;
                valueChanged = !(e as GCustomListSelectItemEventArgs).NewState;
            }

            if (this.smsThreadListView.Items.Count > 0
                && selectItemIndex >= 0 && selectItemIndex < this.smsThreadListView.Items.Count) {
                UpdateSelectItem(this.smsThreadListView.Items[selectItemIndex] as SMSThreadListItem);
            }

            if (valueChanged) {
                if (smsThreadListView.SelectedItems.Count == 0) {
                    sendSMSPage.ClearContent();
                } else {
                    smsThreadListView.SelectedItem = smsThreadListView.SelectedItems[0];
                    UpdateSelectItem(smsThreadListView.SelectedItem as SMSThreadListItem);
                }
            }

            int selectcount = smsThreadListView.SelectedItems.Count;
            this.pnlEmpty.Visible = selectcount == 0;
            // The pane's visibility is applied later on the UI message queue, using the count
            // captured now.
            base.SafeBeginInvoke(new MethodInvoker(() => { this.sendSMSPage.Visible = selectcount > 0; }));

            // In the All view, the rows' check states are copied back into the cache, so they
            // survive a view switch or rebuild.
            if (this.smsShowType == SMSShowType.AllSMS) {
                foreach (SMSThreadListItem item in this.smsThreadListView.Items) {
                    SMSThreadListItem threadItem = this.allThreadsItems.Find(p => {
                        return p.Thread == item.Thread;
                    });
                    if (threadItem != null) {
                        threadItem.Checked = item.Checked;
                    }
                }
            }

            // Search arrows work only while a row is selected.
            this.searchBar.UpArrowEnable = this.searchBar.DownArrowEnable = !pnlEmpty.Visible;
        }

        private void smsThreadListView_MouseEnter(object sender, EventArgs e) {
            this.smsThreadListView.ScrollBars = GScrollBars.Vertical;
        }

        private void smsThreadListView_MouseLeave(object sender, EventArgs e) {
            this.smsThreadListView.ScrollBars = GScrollBars.None;
        }

        private void smsThreadListView_SizeChanged(object sender, EventArgs e) {
            // The content column may grow at most to the list width minus the other two columns;
            // for example 773 - 28 - 100 = 645.
            this.hdrSms.MaximumSize = new Size(this.smsThreadListView.Width - this.hdrCheck.Width - this.hdrDate.Width, 0);
        }


        public void ScrollToContainerView(object sender) {
        }

        /// <summary>
        /// Always reports true.
        /// </summary>
        public bool SelectHighLight(object sender, bool enable) {
            return true;
        }


        /// <summary>
        /// For arrow presses (TunnelIn), the detail pane is asked first for the next match after
        /// the sender message, and the next thread is searched only when it has none. Other callers
        /// pass a thread row directly.
        /// </summary>
        public void Next(object sender, NavigateType type) {
            if (type == NavigateType.TunnelIn) {//线程列表触发的事件
                if (!this.sendSMSPage.ListSMSLoadSMS(new SearchPageLoadParam(PageLoadType.PageDown, true), sender as ISmsItem))
                    SearchNextThread(this.smsThreadListView.SelectedItem as SMSThreadListItem);
            } else {
                SearchNextThread(sender as SMSThreadListItem);
            }
        }

        /// <summary>
        /// Starts at the row after the given one and wraps to row 0 only when that row is the last.
        /// It then scans forward until a row matches or the list ends. Example: with 5 rows,
        /// starting from row 4 scans 0 to 4, while starting from row 2 scans only 3 and 4.
        /// </summary>
        private void SearchNextThread(object sender) {
            SMSThreadListItem item = sender as SMSThreadListItem;
            if (item != null) {
                int currentIndex = item.Index + 1;
                bool find = false;
                if (currentIndex == smsThreadListView.Items.Count) {
                    currentIndex = 0;
                }

                do {
                    find = MoveSearch(currentIndex, false);
                    currentIndex++;

                } while (!find && currentIndex < smsThreadListView.Items.Count);
                if (find) {
                    sendSMSPage.ScrollSMSItemsToTop();
                }
            }
        }

        /// <summary>
        /// Selects the row only if SearchLoad finds a match there. The selection handler is
        /// detached meanwhile, so selecting the row does not reload the detail pane over the match
        /// SearchLoad just positioned.
        /// </summary>
        private bool MoveSearch(int index, bool navigateUp = false) {
            bool IsfindLeft = false;
            isRereshed = false;
            SMSThreadListItem subItem = smsThreadListView.Items[index] as SMSThreadListItem;
            if (subItem != null) {
                if (SearchLoad(subItem, navigateUp)) {
                    IsfindLeft = true;
                }

                if (IsfindLeft) {
                    smsThreadListView.SelectedIndexChanged -= this.lvSmsThread_SelectedIndexChanged;
                    smsThreadListView.SelectedIndex = index;

                    SMSThreadListItem threadItem = smsThreadListView.Items[index] as SMSThreadListItem;
                    UpdateDetailContactImage(threadItem);

                    smsThreadListView.SelectedIndexChanged += this.lvSmsThread_SelectedIndexChanged;
                }
            }
            return IsfindLeft;
        }

        /// <summary>
        /// Mirror of Next: a page-up search in the detail pane first, then earlier threads.
        /// </summary>
        public void Preview(object sender, NavigateType type) {
            if (type == NavigateType.TunnelIn) {//线程列表触发的事件
                if (!this.sendSMSPage.ListSMSLoadSMS(new SearchPageLoadParam(PageLoadType.PageUp, true), sender as ISmsItem))
                    SearchLastThread(this.smsThreadListView.SelectedItem, type);
            } else {
                SearchLastThread(sender, type);
            }
        }

        /// <summary>
        /// Scans backwards and wraps to the last row only when starting at the first. A BubbleUp
        /// match scrolls the manager's current run into view; other matches scroll the detail pane
        /// to its top.
        /// </summary>
        private void SearchLastThread(object sender, NavigateType type) {
            SMSThreadListItem item = sender as SMSThreadListItem;
            if (item != null) {
                int currentIndex = item.Index - 1;
                if (currentIndex < 0) {
                    currentIndex = smsThreadListView.Items.Count - 1;
                }

                bool find = false;
                do {
                    find = MoveSearch(currentIndex, true);

                    currentIndex--;
                } while (!find && currentIndex >= 0);
                if (find) {
                    if (type == NavigateType.BubbleUp) {
                        if (searchMgr.CurrentRun != null)//为MG泡泡跳转做的处理
                            searchMgr.CurrentRun.ScrollToContainerView(null);
                    } else {
                        sendSMSPage.ScrollSMSItemsToTop();
                    }
                }
            }
        }

        /// <summary>
        /// Tries to place the detail pane on the row's next match. Hidden or null rows never match.
        /// A thread without loaded items is loaded synchronously and shown first, which blocks
        /// until its messages arrive.
        /// </summary>
        private bool SearchLoad(SMSThreadListItem item, bool navigateUp) {
            bool find = false;

            if (item == null || !item.Visible)
                return find;

            searchMgr.SetNavigateMode(true, navigateUp);

            searchListItem = null;
            //搜索短信条目
            if (!string.IsNullOrEmpty(searchMgr.SearchText)) {
                if (item.Thread.Items.Count == 0) {
                    item.Thread.Items.Load().WaitDone();//同步加载短信的线程
                    this.RefreshRightDetail(item);
                    this.sendSMSPage.Update();
                }

                this.searchListItem = this.sendSMSPage.LoadSmsInno(searchMgr, item);
                SearchItem serachItem = this.searchMgr.FindSearchItem(this.searchListItem);
                // A message-level hit loads the pane at that message. Otherwise the row still
                // counts as found when any search string appears in a thread number or contact
                // name (lowercased); if nothing matches, the pane's thread is cleared and row 0 is
                // selected.
                if (serachItem != null) {
                    this.sendSMSPage.LoadSms(item, this.searchListItem, new SearchPageLoadParam(serachItem.CompareObj, true), device);
                    find = true;
                }
                else {
                    var findCount = false;
                    foreach (var s in searchMgr.SearchStrings) {
                        if (findCount)
                            break;
                        foreach (var num in item.Thread.Numbers) {
                            if (num.ToLower().Contains(s)) {
                                findCount = true;
                                break;
                            }
                        }

                        if (!findCount) {
                            foreach (var nmItem in item.Thread.Names) {
                                if (!string.IsNullOrEmpty(nmItem.ContactName)) {
                                    if (nmItem.ContactName.ToLower().Contains(s)) {
                                        findCount = true;
                                        break;
                                    }
                                }
                            }
                        }
                    }
                    if (!findCount) {
                        this.sendSMSPage.SmsThread = null;
                        if (this.smsThreadListView.Items.Count > 0)
                            this.smsThreadListView.SelectedIndex = 0;
                    }
                    else
                    {
                        RefreshRightDetail(item);
                        find = true;
                    }
                }
            }

            return find;
        }

        /// <summary>
        /// Both arrow buttons route through the search manager with this page as sender and
        /// TunnelIn as the type.
        /// </summary>
        private void btnSearchUp_Click(object sender, EventArgs e) {
            this.searchMgr.Preview(this, NavigateType.TunnelIn);
        }

        private void btnSearchDown_Click(object sender, EventArgs e) {
            this.searchMgr.Next(this, NavigateType.TunnelIn);
        }

        /// <summary>
        /// Resets the manager for a new search with the trimmed text and clears its row entries,
        /// which OnSearch rebuilds.
        /// </summary>
        private void InitialSearch() {
            this.searchMgr.SearchText = searchBar.Text.Trim();
            this.searchMgr.SetNavigateMode(true, true);
            this.searchMgr.ListItems.Clear();
        }

        /// <summary>
        /// The handler is detached so hiding rows does not trigger the selection logic. The copied
        /// search strings only decide whether filtering applies at all.
        /// </summary>
        private void FilterThread() {
            smsThreadListView.SelectedIndexChanged -= this.lvSmsThread_SelectedIndexChanged;
            smsThreadListView.BeginUpdate();
            List<string> searchStrings = new List<string>();
            if (searchMgr.SearchStrings != null) {
                searchStrings = new List<string>(searchMgr.SearchStrings);
            }

            bool canEdit = AssetSMSWrite(device);
            this.FilterThreadEx(searchStrings.Count != 0);
            smsThreadListView.EndUpdate();
            smsThreadListView.SelectedIndexChanged += this.lvSmsThread_SelectedIndexChanged;
        }

        /// <summary>
        /// With search on, a row stays visible when any one search string occurs,
        /// case-insensitively, in the snippet, a name's number or contact name, or a message body
        /// or number. On Android only received messages are checked. Each string starts as a match
        /// and is cleared only when nothing contains it.
        /// </summary>
        private void FilterThreadEx(bool search = true) {
            bool find = false;
            int selectedCount = 0;
            int searchCount = 0;
            foreach (SMSThreadListItem threadCp in smsThreadListView.GControls) {
                if (search) {
                    //查找符合条件的item显示
                    var thread = threadCp.Thread;
                    
                    foreach (string s in searchMgr.SearchStrings) {
                        find = true;
                        if (!string.IsNullOrEmpty(s)) {
                            if (!string.IsNullOrEmpty(thread.Snippet) && thread.Snippet.IndexOf(s, StringComparison.InvariantCultureIgnoreCase) != -1) {
                                break;
                            } else {
                                bool found = false;
                                if (thread.Names != null) {
                                    foreach (var item in thread.Names) {
                                        if (!string.IsNullOrEmpty(item.Number)) {
                                            if (item.Number.IndexOf(s, StringComparison.InvariantCultureIgnoreCase) != -1) {
                                                found = true;
                                                break;
                                            }
                                        }

                                        if (!string.IsNullOrEmpty(item.ContactName)) {
                                            if (item.ContactName.IndexOf(s, StringComparison.InvariantCultureIgnoreCase) != -1) {
                                                found = true;
                                                break;
                                            }
                                        }
                                    }
                                    if (found)
                                        break;
                                }

                                foreach (var item in thread.Items) {
                                    if (device.DeviceInfo.OSPlatform == MobilePlatformID.Android && item.SmsType != SmsType.Receive)
                                        continue;
                                    if (!string.IsNullOrEmpty(item.Body)) {
                                        if (item.Body.IndexOf(s, StringComparison.InvariantCultureIgnoreCase) != -1) {
                                            found = true;
                                            break;
                                        }
                                    }

                                    if (!string.IsNullOrEmpty(item.Number)) {
                                        if (item.Number.IndexOf(s, StringComparison.InvariantCultureIgnoreCase) != -1) {
                                            found = true;
                                            break;
                                        }
                                    }
                                }
                                if (found)
                                    break;

                                find = false;
                            }
                        }
                    }
                } else {
                    find = true;
                }
                threadCp.Visible = find;
                if (find) {
                    searchCount++;
                    if (find && threadCp.IsSelected) {
                        selectedCount++;
                    }
                }
                find = false;
            }

            // Select-all reflects the visible rows only. Example: 2 selected among 4 shown gives
            // Indeterminate.
            chkAll.CheckState = (selectedCount > 0 ? ((selectedCount == searchCount) ? CheckState.Checked : CheckState.Indeterminate) : CheckState.Unchecked);

            // Without a search, every row is shown again and the detail pane follows the selected
            // count.
            if (!search)
                this.pnlEmpty.Visible = !(this.sendSMSPage.Visible = selectedCount > 0);
        }

        private void btnNewSMS_Click(object sender, EventArgs e) {
            SendSms(null, string.Empty, string.Empty, string.Empty);
        }

        #region bubblebox keyboard action event
        /// <summary>
        /// While searching, Left/Up step to the previous match and Right/Down to the next.
        /// </summary>
        private void searchBar_KeyDown(object sender, KeyEventArgs e) {
            if (!string.IsNullOrEmpty(searchBar.Text)) {
                if (e.KeyCode == Keys.Left || e.KeyCode == Keys.Up) {
                    btnSearchUp_Click(null, null);
                } else if (e.KeyCode == Keys.Right || e.KeyCode == Keys.Down) {
                    btnSearchDown_Click(null, null);
                }
            }
        }

        #endregion

        private void smsThreadListView_Scrolling(object sender, ScrollEventArgs e) {
        }

        private void HCheck_LocationChanged(object sender, EventArgs e) {
        }

        /// <summary>
        /// The first character typed into an empty box captures the open thread and the checked row
        /// ids, but only if none are still stored. Selection is cleared unless a view switch
        /// started this search. canAddSelected is re-armed once the text is empty, and each change
        /// (re)starts the 500 ms timer.
        /// </summary>
        private void searchBar_SearchTextChanged(object sender, EventArgs e) {
            if (!string.IsNullOrEmpty(searchBar.Text) && this.canAddSelected) {
                this.canAddSelected = false;
                if (this.selectedThreadIds.Count == 0) {
                    this.lastSeletedThreadBeforeSearch = this.currentSmsThread;

                    foreach (SMSThreadListItem item in smsThreadListView.Items) {
                        if (item.Checked) {
                            selectedThreadIds.Add(item.Thread.Id);
                        }
                    }
                }
            }

            smsThreadListView.SelectedIndexChanged -= this.lvSmsThread_SelectedIndexChanged;
            if (!this.searchFromChangeShowType) {
                this.smsThreadListView.ClearSelected();
            }
            smsThreadListView.SelectedIndexChanged += this.lvSmsThread_SelectedIndexChanged;

            this.canAddSelected = string.IsNullOrEmpty(searchBar.Text);
            if (this.searchTimer == null) {
                this.searchTimer = new System.Timers.Timer(500);//文本变更的延时
                this.searchTimer.Elapsed += new ElapsedEventHandler(searchTimer_Elapsed);
            }
            this.searchTimer.Start();
        }

        private SearchListItem searchListItem;
        /// <summary>
        /// System.Timers.Timer raises Elapsed on a thread-pool thread when no SynchronizingObject
        /// is set, as here, so the search is posted to the UI thread. The timer is stopped first so
        /// it fires once per start.
        /// </summary>
        void searchTimer_Elapsed(object sender, ElapsedEventArgs e) {
            this.searchTimer.Stop();

            base.SafeBeginInvoke(new MethodInvoker(OnSearch));
        }

        /// <summary>
        /// Filters the rows, then registers every row with the manager, including hidden ones,
        /// which SearchLoad skips. After a view switch the previously open thread is reselected
        /// through the normal handler; otherwise row 0 is selected.
        /// </summary>
        private void OnSearch() {
            InitialSearch();

            FilterThread();
            if (smsThreadListView.Items.Count > 0) {
                //加载
                foreach (SMSThreadListItem item in smsThreadListView.Items) {
                    this.searchMgr.ListItems.Add(new SearchListItem(searchMgr, item));
                }

                if (searchFromChangeShowType) {
                    //设置焦点
                    if (this.sendSMSPage.SmsThread != null) {
                        SMSThreadListItem selItem = null;
                        foreach (SMSThreadListItem item in smsThreadListView.Items) {
                            if (item.Thread == currentSmsThread) { 
                                selItem = item;
                                break;
                            }
                        }

                        if (selItem != null) {
                            lvSmsThread_SelectedIndexChanged(this.smsThreadListView, new GCustomListSelectItemEventArgs(selItem.Index, selItem, true));
                        }
                    }

                    this.searchFromChangeShowType = false;
                } else {
                    smsThreadListView.SelectedIndex = 0;
                }
            }

            // With the box cleared, the pre-search state returns: saved ids are re-checked, except
            // the previously open thread, which is marked IsSelected instead. The saved state is
            // then discarded so the next search captures afresh.
            if (string.IsNullOrEmpty(searchBar.Text)) {
                //清空选择
                smsThreadListView.ClearSelected();
                //恢复搜索前的状态
                if (this.selectedThreadIds.Count > 0) {
                    SMSThreadListItem currSelectedItem = null;
                    foreach (SMSThreadListItem item in smsThreadListView.Items) {
                        if (this.selectedThreadIds.Contains(item.Thread.Id) && item.Thread != this.lastSeletedThreadBeforeSearch) {
                            item.Checked = true;
                        }

                        if (item.Thread == this.lastSeletedThreadBeforeSearch) {
                            currSelectedItem = item;
                        }
                    }

                    if (currSelectedItem != null) {
                        currSelectedItem.IsSelected = true;
                    }

                    this.lastSeletedThreadBeforeSearch = null;
                    this.selectedThreadIds.Clear();
                }
            }

            this.SetButtonStatus();
        }

        /// <summary>
        /// Opens the export menu just below the Export button.
        /// </summary>
        private void btnExportSMS_Click(object sender, EventArgs e) {
            exportMenu.Show(btnExport.PointToScreen(new Point(0, btnExport.Height)), ToolStripDropDownDirection.BelowRight);
        }

        /// <summary>
        /// The Delete key deletes only outside iOS, with a selection, and when SMS writes are
        /// allowed; Ctrl+A selects every row.
        /// </summary>
        private void smsThreadListView_KeyDown(object sender, KeyEventArgs e) {
            if (!MainForm.CurrentIsIOS
                && e.KeyCode == Keys.Delete
                && smsThreadListView.SelectedItems.Count > 0
                && AssetSMSWrite(device)) {
                DeleteConversationSMS();
            }
            if (e.Control && e.KeyCode == Keys.A) {
                this.smsThreadListView.SelectAll();//ctrl+a,全选短信
                this.SetButtonStatus();
            }
        }

        /// <summary>
        /// The no-items control shows for an empty list, and the empty panel and detail pane swap
        /// on whether any row is selected.
        /// </summary>
        private void RefreshNotItemVisible() {
            this.emptyControl.Visible = smsThreadListView.Items.Count == 0;
            this.sendSMSPage.Visible = !(this.pnlEmpty.Visible = smsThreadListView.SelectedItems.Count == 0);
        }

        /// <summary>
        /// Refreshes the search placeholder and both Export to Text items.
        /// </summary>
        protected override void OnLanguageChanged(EventArgs args) {
            base.OnLanguageChanged(args);

            searchBar.PlaceHolderText = ML.GetText("INF_Search", "Search");
            this.miExportText.Text = ML.GetText("INF_ExportText", "Export to Text");
            this.miExportText1.Text = ML.GetText("INF_ExportText", "Export to Text");
        }

        /// <summary>
        /// Tracks the message count and load time in whole seconds (12.7 s is sent as 12) for loads
        /// not started by the refresh button. A refresh load skips tracking and clears the flag.
        /// </summary>
        private void CollectLoadSms(SyncCompletedEventArgs e) {
            if (!this.isRefresh) {
                int span = (int)e.ElapsedTime.TotalSeconds;

                int messagecount = device.SmsManager.SMSCount;
                Dictionary<string, object> pv = new Dictionary<string, object>();
                pv.Add("SMS_Number", messagecount);
                pv.Add("Duration", span);

                IxtaDor.Util.SensorsHelper.TrackerEvent("FoneM_Enter_SMS_Function", pv);
            } else {
                this.isRefresh = false;
            }
        }

        #region Component Designer generated code

        /// <summary>
        /// Builds the control tree: toolbar on top, status bar at the bottom, the detail panel with
        /// its splitter on the right, and the thread list filling the rest. The list columns are
        /// the checkbox (0), content (1) and date (2), the indexes ColumnClick and the comparers
        /// use.
        /// </summary>
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            this.pnlTop = new GPanel();
            this.btnNew = new GButton();
            this.btnImport = new GButton();
            this.btnExport = new GButton();
            this.btnDelete = new GButton();
            this.searchBar = new SearchControl();
            this.btnRefresh = new GButton();
            this.exportMenu = new ContextMenuStrip(this.components);
            this.miExportHtml1 = new ToolStripMenuItem();
            this.miExportCSV1 = new ToolStripMenuItem();
            this.miExportText1 = new ToolStripMenuItem();
            this.chkAll = new GCheckBox();
            this.mainMenu = new ContextMenuStrip(this.components);
            this.miContatcter = new ToolStripMenuItem();
            this.separator1 = new ToolStripSeparator();
            this.miDelete = new ToolStripMenuItem();
            this.separator2 = new ToolStripSeparator();
            this.miExportHtml = new ToolStripMenuItem();
            this.miExportCsv = new ToolStripMenuItem();
            this.miExportText = new ToolStripMenuItem();
            this.separator3 = new ToolStripSeparator();
            this.miNewSMS = new ToolStripMenuItem();
            this.splSend = new GSplitter();
            this.pnlBottom = new GPanel();
            this.lblStatus = new GLabel();
            this.pnlEmpty = new GPanel();
            this.imgEmpty = new GImage();
            this.btnNewSMS = new GButton();
            this.pnlSendSms = new GPanel();
            this.sendSMSPage = new SendSMSPage();
            this.gImage1 = new GImage();
            this.pnlSms = new GPanel();
            this.smsThreadListView = new GPhotoView();
            this.hdrCheck = new GHeader.GHeaderItem();
            this.hdrSms = new GHeader.GHeaderItem();
            this.hdrDate = new GHeader.GHeaderItem();
            this.emptyControl = new EmptyControl();
            this.pnlTop.SuspendLayout();
            this.exportMenu.SuspendLayout();
            this.mainMenu.SuspendLayout();
            this.pnlBottom.SuspendLayout();
            this.pnlEmpty.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.imgEmpty)).BeginInit();
            this.pnlSendSms.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gImage1)).BeginInit();
            this.pnlSms.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlTop
            // 
            this.pnlTop.BackColor = Color.White;
            this.pnlTop.BorderColor = Color.FromArgb(233, 235, 229);
            this.pnlTop.Dock = DockStyle.Top;
            this.pnlTop.GControls.Add(this.btnNew);
            this.pnlTop.GControls.Add(this.btnImport);
            this.pnlTop.GControls.Add(this.btnExport);
            this.pnlTop.GControls.Add(this.btnDelete);
            this.pnlTop.GControls.Add(this.searchBar);
            this.pnlTop.GControls.Add(this.btnRefresh);
            this.pnlTop.Location = new Point(0, 0);
            this.pnlTop.Name = "pnlTop";
            this.pnlTop.Size = new Size(1130, 45);
            // 
            // btnNew
            // 
            this.btnNew.BackgroundSkin = "btnAddIcon";
            this.btnNew.Font = new Font("Tahoma", 10.5F);
            this.btnNew.Location = new Point(20, 7);
            this.btnNew.Name = "btnNew";
            this.btnNew.Size = new Size(66, 30);
            this.btnNew.Click += new EventHandler(this.btnNew_Click);
            // 
            // btnImport
            // 
            this.btnImport.BackgroundSkin = "BtnImportIcon";
            this.btnImport.Font = new Font("Tahoma", 10.5F);
            this.btnImport.Location = new Point(95, 7);
            this.btnImport.Name = "btnImport";
            this.btnImport.Size = new Size(66, 30);
            this.btnImport.TabIndex = 9;
            this.btnImport.Click += new EventHandler(this.miImport_Click);
            // 
            // btnExport
            // 
            this.btnExport.BackgroundSkin = "BtnExportIcon";
            this.btnExport.Enabled = false;
            this.btnExport.Font = new Font("Tahoma", 10.5F);
            this.btnExport.Location = new Point(170, 7);
            this.btnExport.Name = "btnExport";
            this.btnExport.ShadowColor = Color.Empty;
            this.btnExport.Size = new Size(66, 30);
            this.btnExport.TabIndex = 11;
            this.btnExport.Click += new EventHandler(this.btnExportSMS_Click);
            // 
            // btnDelete
            // 
            this.btnDelete.BackgroundSkin = "BtnDeleteIcon";
            this.btnDelete.Enabled = false;
            this.btnDelete.Font = new Font("Tahoma", 10.5F);
            this.btnDelete.Location = new Point(245, 7);
            this.btnDelete.Name = "btnDelete";
            this.btnDelete.Size = new Size(66, 30);
            this.btnDelete.TabIndex = 1;
            this.btnDelete.Click += new EventHandler(this.btnDelete_Click);
            // 
            // searchBar
            // 
            this.searchBar.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.searchBar.BackgroundSkin = "PnlSearchNormal";
            this.searchBar.Device = null;
            this.searchBar.Font = new Font("Tahoma", 9F);
            this.searchBar.ForeColor = Color.FromArgb(59, 59, 59);
            this.searchBar.Location = new Point(926, 8);
            this.searchBar.Name = "searchBar";
            this.searchBar.PlaceHolderText = "Search";
            this.searchBar.Size = new Size(201, 29);
            this.searchBar.SyncVersion = 0;
            this.searchBar.TabIndex = 10;
            this.searchBar.TabStop = true;
            this.searchBar.SearchTextChanged += new EventHandler(this.searchBar_SearchTextChanged);
            this.searchBar.KeyDownEventHandler += new EventHandler<KeyEventArgs>(this.searchBar_KeyDown);
            this.searchBar.SearchUp += new EventHandler(this.btnSearchUp_Click);
            this.searchBar.SearchDown += new EventHandler(this.btnSearchDown_Click);
            // 
            // btnRefresh
            // 
            this.btnRefresh.BackgroundSkin = "btnRefreshIcon";
            this.btnRefresh.Font = new Font("Tahoma", 10.5F);
            this.btnRefresh.Location = new Point(320, 7);
            this.btnRefresh.Name = "btnRefresh";
            this.btnRefresh.Size = new Size(66, 30);
            this.btnRefresh.TabIndex = 12;
            this.btnRefresh.Click += new EventHandler(this.btnRefresh_Click);
            // 
            // exportMenu
            // 
            this.exportMenu.Items.AddRange(new ToolStripItem[] {
            this.miExportHtml1,
            this.miExportCSV1,
            this.miExportText1});
            this.exportMenu.Name = "miExportText1";
            this.exportMenu.ShowImageMargin = false;
            this.exportMenu.Size = new Size(137, 70);
            // 
            // miExportHtml1
            // 
            this.miExportHtml1.Name = "miExportHtml1";
            this.miExportHtml1.Size = new Size(136, 22);
            this.miExportHtml1.Text = "Export to Html";
            this.miExportHtml1.Click += new EventHandler(this.miExportHtml_Click);
            // 
            // miExportCSV1
            // 
            this.miExportCSV1.Name = "miExportCSV1";
            this.miExportCSV1.Size = new Size(136, 22);
            this.miExportCSV1.Text = "Export to CSV";
            this.miExportCSV1.Click += new EventHandler(this.miExportCsv_Click);
            // 
            // miExportText1
            // 
            this.miExportText1.Name = "miExportText1";
            this.miExportText1.Size = new Size(136, 22);
            this.miExportText1.Text = "Export to Text";
            this.miExportText1.Click += new EventHandler(this.miExportText_Click);
            // 
            // chkAll
            // 
            this.chkAll.AutoSize = true;
            this.chkAll.ForeColor = Color.Black;
            this.chkAll.Location = new Point(7, 7);
            this.chkAll.Name = "chkAll";
            this.chkAll.Size = new Size(13, 13);
            this.chkAll.TabIndex = 2;
            this.chkAll.TabStop = true;
            this.chkAll.ToolTip = "Select all";
            this.chkAll.Click += new EventHandler(this.chkAll_Click);
            // 
            // mainMenu
            // 
            this.mainMenu.Items.AddRange(new ToolStripItem[] {
            this.miContatcter,
            this.separator1,
            this.miDelete,
            this.separator2,
            this.miExportHtml,
            this.miExportCsv,
            this.miExportText,
            this.separator3,
            this.miNewSMS});
            this.mainMenu.Name = "mainMenu";
            this.mainMenu.ShowImageMargin = false;
            this.mainMenu.Size = new Size(140, 154);
            this.mainMenu.Opening += new System.ComponentModel.CancelEventHandler(this.mainMenu_Opening);
            // 
            // miContatcter
            // 
            this.miContatcter.Name = "miContatcter";
            this.miContatcter.Size = new Size(139, 22);
            this.miContatcter.Text = "Add to Contact";
            this.miContatcter.Click += new EventHandler(this.miContatcter_Click);
            // 
            // separator1
            // 
            this.separator1.Name = "separator1";
            this.separator1.Size = new Size(136, 6);
            // 
            // miDelete
            // 
            this.miDelete.Name = "miDelete";
            this.miDelete.Size = new Size(139, 22);
            this.miDelete.Text = "Delete";
            this.miDelete.Click += new EventHandler(this.miDelete_Click);
            // 
            // separator2
            // 
            this.separator2.Name = "separator2";
            this.separator2.Size = new Size(136, 6);
            // 
            // miExportHtml
            // 
            this.miExportHtml.Name = "miExportHtml";
            this.miExportHtml.Size = new Size(139, 22);
            this.miExportHtml.Text = "Export to Html";
            this.miExportHtml.Click += new EventHandler(this.miExportHtml_Click);
            // 
            // miExportCsv
            // 
            this.miExportCsv.Name = "miExportCsv";
            this.miExportCsv.Size = new Size(139, 22);
            this.miExportCsv.Text = "Export to CSV";
            this.miExportCsv.Click += new EventHandler(this.miExportCsv_Click);
            // 
            // miExportText
            // 
            this.miExportText.Name = "miExportText";
            this.miExportText.Size = new Size(139, 22);
            this.miExportText.Text = "Export to Text";
            this.miExportText.Click += new EventHandler(this.miExportText_Click);
            // 
            // separator3
            // 
            this.separator3.Name = "separator3";
            this.separator3.Size = new Size(136, 6);
            // 
            // miNewSMS
            // 
            this.miNewSMS.Name = "miNewSMS";
            this.miNewSMS.Size = new Size(139, 22);
            this.miNewSMS.Text = "New SMS";
            this.miNewSMS.Click += new EventHandler(this.miNewSMS_Click);
            // 
            // splSend
            // 
            this.splSend.BackgroundSkin = "";
            this.splSend.Cursor = Cursors.VSplit;
            this.splSend.Dock = DockStyle.Right;
            this.splSend.Location = new Point(1129, 45);
            this.splSend.Name = "splSend";
            this.splSend.Size = new Size(1, 462);
            this.splSend.SplitterMoved += new SplitterEventHandler(this.splSend_SplitterMoved);
            // 
            // pnlBottom
            // 
            this.pnlBottom.BackgroundSkin = "pnlStatusBk";
            this.pnlBottom.Dock = DockStyle.Bottom;
            this.pnlBottom.GControls.Add(this.lblStatus);
            this.pnlBottom.Location = new Point(0, 507);
            this.pnlBottom.Name = "pnlBottom";
            this.pnlBottom.Size = new Size(1130, 36);
            // 
            // lblStatus
            // 
            this.lblStatus.AutoSize = true;
            this.lblStatus.Dock = DockStyle.Fill;
            this.lblStatus.Location = new Point(0, 0);
            this.lblStatus.Margin = new Padding(20, 3, 3, 3);
            this.lblStatus.Name = "lblStatus";
            this.lblStatus.Size = new Size(1130, 36);
            this.lblStatus.Text = "No item selected";
            this.lblStatus.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // pnlEmpty
            // 
            this.pnlEmpty.AllowDrop = true;
            this.pnlEmpty.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            this.pnlEmpty.Font = new Font("Tahoma", 10F);
            this.pnlEmpty.GControls.Add(this.imgEmpty);
            this.pnlEmpty.GControls.Add(this.btnNewSMS);
            this.pnlEmpty.Location = new Point(4, 91);
            this.pnlEmpty.Name = "pnlEmpty";
            this.pnlEmpty.Size = new Size(348, 260);
            this.pnlEmpty.TabIndex = 11;
            this.pnlEmpty.Visible = false;
            // 
            // imgEmpty
            // 
            this.imgEmpty.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            this.imgEmpty.Location = new Point(121, 76);
            this.imgEmpty.MaximumSize = new Size(106, 90);
            this.imgEmpty.MinimumSize = new Size(106, 90);
            this.imgEmpty.Name = "imgEmpty";
            this.imgEmpty.Size = new Size(106, 90);
            this.imgEmpty.SkinName = "ImgSmsEmpty";
            // 
            // btnNewSMS
            // 
            this.btnNewSMS.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            this.btnNewSMS.Location = new Point(117, 177);
            this.btnNewSMS.Name = "btnNewSMS";
            this.btnNewSMS.Size = new Size(115, 31);
            this.btnNewSMS.TabIndex = 1;
            this.btnNewSMS.Text = "New SMS";
            this.btnNewSMS.Click += new EventHandler(this.btnNewSMS_Click);
            // 
            // pnlSendSms
            // 
            this.pnlSendSms.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.pnlSendSms.BackColor = Color.Transparent;
            this.pnlSendSms.BorderColor = Color.FromArgb(233, 235, 229);
            this.pnlSendSms.BorderStyle = BorderStyle.FixedSingle;
            this.pnlSendSms.Dock = DockStyle.Right;
            this.pnlSendSms.GControls.Add(this.sendSMSPage);
            this.pnlSendSms.GControls.Add(this.pnlEmpty);
            this.pnlSendSms.GControls.Add(this.gImage1);
            this.pnlSendSms.Location = new Point(773, 45);
            this.pnlSendSms.Name = "pnlSendSms";
            this.pnlSendSms.Size = new Size(356, 462);
            // 
            // sendSMSPage
            // 
            this.sendSMSPage.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.sendSMSPage.BackColor = Color.Transparent;
            this.sendSMSPage.BackgroundSkin = "pnlBorder";
            this.sendSMSPage.ContactName = "";
            this.sendSMSPage.Dock = DockStyle.Fill;
            this.sendSMSPage.IsStrange = false;
            this.sendSMSPage.Location = new Point(1, 1);
            this.sendSMSPage.Name = "sendSMSPage";
            this.sendSMSPage.Size = new Size(354, 460);
            this.sendSMSPage.SmsThread = null;
            this.sendSMSPage.TabStop = true;
            // 
            // gImage1
            // 
            this.gImage1.Location = new Point(0, -1);
            this.gImage1.Margin = new Padding(0);
            this.gImage1.Name = "gImage1";
            this.gImage1.Size = new Size(354, 2);
            this.gImage1.SkinName = "imgHline";
            this.gImage1.TabIndex = 12;
            // 
            // pnlSms
            // 
            this.pnlSms.Dock = DockStyle.Fill;
            this.pnlSms.GControls.Add(this.smsThreadListView);
            this.pnlSms.GControls.Add(this.chkAll);
            this.pnlSms.GControls.Add(this.emptyControl);
            this.pnlSms.Location = new Point(0, 45);
            this.pnlSms.Name = "pnlSms";
            this.pnlSms.Size = new Size(773, 462);
            // 
            // smsThreadListView
            // 
            this.smsThreadListView.AllowDrop = true;
            this.smsThreadListView.BorderColor = Color.FromArgb(240, 240, 240);
            this.smsThreadListView.BorderStyle = BorderStyle.FixedSingle;
            this.smsThreadListView.CheckBoxes = true;
            this.smsThreadListView.CheckBoxSelectMode = true;
            this.smsThreadListView.Columns.AddRange(new GHeader.GHeaderItem[] {
            this.hdrCheck,
            this.hdrSms,
            this.hdrDate});
            this.smsThreadListView.ContextMenuStrip = this.mainMenu;
            this.smsThreadListView.CoverSkin = "DefaultMusicThumbnail";
            this.smsThreadListView.Dock = DockStyle.Fill;
            this.smsThreadListView.ErrorPhotoSkin = "ErrorMusicThumb";
            this.smsThreadListView.FixedItemSize = 49;
            this.smsThreadListView.FloatScrollBar = true;
            this.smsThreadListView.FullLastColumnWidth = true;
            this.smsThreadListView.GridLines = ListViewGridLines.Horizontal;
            this.smsThreadListView.GridLinesColor = Color.FromArgb(236, 238, 233);
            this.smsThreadListView.HeaderHeight = 30;
            this.smsThreadListView.HeaderStyle = ColumnHeaderStyle.Clickable;
            this.smsThreadListView.HighlightForeColor = SystemColors.WindowText;
            this.smsThreadListView.Location = new Point(0, 0);
            this.smsThreadListView.Name = "smsThreadListView";
            this.smsThreadListView.OddLineColor = Color.FromArgb(251, 251, 251);
            this.smsThreadListView.OutlineColor = Color.Empty;
            this.smsThreadListView.ScrollBarSize = new Size(8, 8);
            this.smsThreadListView.SelectionMode = SelectionMode.MultiExtended;
            this.smsThreadListView.ShowZebras = true;
            this.smsThreadListView.Size = new Size(773, 462);
            this.smsThreadListView.TabStop = false;
            this.smsThreadListView.View = View.Details;
            this.smsThreadListView.ColumnClick += new ColumnClickEventHandler(this.lvSmsThread_ColumnClick);
            this.smsThreadListView.SelectedIndexChanged += new EventHandler(this.lvSmsThread_SelectedIndexChanged);
            this.smsThreadListView.Scrolling += new ScrollEventHandler(this.smsThreadListView_Scrolling);
            this.smsThreadListView.MouseEnter += new EventHandler(this.smsThreadListView_MouseEnter);
            this.smsThreadListView.MouseLeave += new EventHandler(this.smsThreadListView_MouseLeave);
            this.smsThreadListView.KeyDown += new KeyEventHandler(this.smsThreadListView_KeyDown);
            this.smsThreadListView.SizeChanged += new EventHandler(this.smsThreadListView_SizeChanged);
            this.smsThreadListView.DragStart += new GControlEventHandler(this.lvSmsThread_DragStart);
            // 
            // hdrCheck
            // 
            this.hdrCheck.AllowResize = false;
            this.hdrCheck.Name = "hdrCheck";
            this.hdrCheck.Width = 28;
            this.hdrCheck.LocationChanged += new EventHandler(this.HCheck_LocationChanged);
            // 
            // hdrSms
            // 
            this.hdrSms.MinimumSize = new Size(100, 0);
            this.hdrSms.Name = "hdrSms";
            this.hdrSms.Text = "Content";
            this.hdrSms.Width = 400;
            // 
            // hdrDate
            // 
            this.hdrDate.MaximumSize = new Size(110, 0);
            this.hdrDate.MinimumSize = new Size(100, 0);
            this.hdrDate.Name = "hdrDate";
            this.hdrDate.Text = "Date";
            this.hdrDate.Width = 100;
            // 
            // emptyControl
            // 
            this.emptyControl.Description = "SD card is unavaliable.please install SD card firstly.";
            this.emptyControl.DescriptionVisible = false;
            this.emptyControl.Device = null;
            this.emptyControl.Font = new Font("Tahoma", 9F);
            this.emptyControl.ForeColor = Color.FromArgb(59, 59, 59);
            this.emptyControl.IconSkin = "ImgNoSMS";
            this.emptyControl.Location = new Point(136, 81);
            this.emptyControl.Name = "emptyControl";
            this.emptyControl.Size = new Size(500, 300);
            this.emptyControl.SyncVersion = 0;
            this.emptyControl.TabIndex = 3;
            this.emptyControl.TabStop = true;
            this.emptyControl.Title = "No Item Found";
            // 
            // SMSPage
            // 
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.BackColor = Color.White;
            this.GControls.Add(this.pnlBottom);
            this.GControls.Add(this.pnlTop);
            this.GControls.Add(this.splSend);
            this.GControls.Add(this.pnlSendSms);
            this.GControls.Add(this.pnlSms);
            this.Name = "SMSPage";
            this.Size = new Size(1130, 543);
            this.LanguageChanged += new EventHandler(this.SMSPage_LanguageChanged);
            this.pnlTop.ResumeLayout(false);
            this.exportMenu.ResumeLayout(false);
            this.mainMenu.ResumeLayout(false);
            this.pnlBottom.ResumeLayout(false);
            this.pnlBottom.PerformLayout();
            this.pnlEmpty.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.imgEmpty)).EndInit();
            this.pnlSendSms.ResumeLayout(false);
            this.pnlSendSms.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gImage1)).EndInit();
            this.pnlSms.ResumeLayout(false);
            this.pnlSms.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion

        /// <summary>
        /// Sorts rows by column index: 1 compares thread snippets with string.CompareTo, treating
        /// null as empty; 2 compares thread times; any other column compares sub-item text without
        /// case. Equal keys fall back to ascending Index in both directions, so ties keep their
        /// current relative order.
        /// </summary>
        private class SmsListViewComparer : IComparer {
            private int sortColumIndex;
            private SortOrder sortOrder;

            public SmsListViewComparer(int sortColumIndex, SortOrder sortOrder) {
                this.sortColumIndex = sortColumIndex;
                this.sortOrder = sortOrder;
            }

            public int Compare(object x, object y) {
                int result;
                SMSThreadListItem itemX = (SMSThreadListItem)x;
                SMSThreadListItem itemY = (SMSThreadListItem)y;
                if (sortColumIndex == 1) {
                    string snippetX = string.IsNullOrEmpty(itemX.Thread.Snippet) ? "" : itemX.Thread.Snippet;
                    string snippetY = string.IsNullOrEmpty(itemY.Thread.Snippet) ? "" : itemY.Thread.Snippet;
                    result = snippetX.CompareTo(snippetY);
                } else if (sortColumIndex == 2) {
                    DateTime timeX = itemX.Thread.Time;
                    DateTime timeY = itemY.Thread.Time;
                    result = timeX.CompareTo(timeY);
                } else {
                    result = string.Compare(itemX.SubItems[sortColumIndex].Text, itemY.SubItems[sortColumIndex].Text, true);
                }

                if (sortOrder == SortOrder.Ascending) {
                    if (result == 0)
                        return itemX.Index.CompareTo(itemY.Index);
                    return result;
                }

                // Descending negates the key comparison but not the Index tie-break.
                if (sortOrder == SortOrder.Descending) {
                    if (result == 0)
                        return itemX.Index.CompareTo(itemY.Index);
                    return -result;
                }

                return itemX.Index.CompareTo(itemY.Index);
            }
        }

        /// <summary>
        /// Generic wrapper so List&lt;SMSThreadListItem&gt;.Sort on the cache uses the same rules
        /// as the list view.
        /// </summary>
        private class SMSListComparee : SmsListViewComparer, IComparer<SMSThreadListItem> {
            public SMSListComparee(int sortColumIndex, SortOrder sortOrder)
                : base(sortColumIndex, sortOrder) {
            }

            public int Compare(SMSThreadListItem x, SMSThreadListItem y) {
                return base.Compare(x, y);
            }
        }
    }
}
