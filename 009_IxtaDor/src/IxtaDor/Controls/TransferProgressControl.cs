/*
 * A WinForms overlay that shows progress for a device transfer or export task, then reports the
 * result. Assigning Task resets the panel, starts a half-second timer and subscribes to the task's
 * progress and completion events. Real progress moves the bar. When progress stalls, the timer
 * moves the bar forward one step at a time, stopping at 90% of the maximum. On completion the
 * control fills the bar, shows success or failure messages chosen by the task's runtime type, and
 * either waits for OK or Open Folder or hides itself.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using IxtaDor;
using ZALRELIN.Device;
using WUL.Ctrls;
using System.IO;
using WUL.Localization;
using IxtaDor.DeviceRes.MediaCommon;
using System.Threading.Tasks;
using IxtaDor.Util;
using IxtaDor.DeviceRes.Photo;

namespace IxtaDor.Controls
{
    [ToolboxItem(true)]
    public class TransferProgressControl : BasePage
    {
        /// <summary>
        /// Number of timer ticks that must pass without real progress before the bar gets one
        /// virtual step. Task raises it to 6 for a TransferTask.
        /// </summary>
        private int waitTime = 2;
        private ZALRELIN.Device.IAsyncTask task;
        public bool NeedVirtualProgress { get; set; }
        public int WaitTime
        {
            get { return waitTime; }
            set { waitTime = value; }
        }

        /// <summary>
        /// hideButtons is only stored here. OnLoad applies it to the Cancel button once the control
        /// loads.
        /// </summary>
        public TransferProgressControl(bool hideButtons = false)
        {
            InitializeComponent();
            // An alpha of 200 leaves the overlay partly see-through over the page beneath it.
            BackColor = Color.FromArgb(200, 240, 240, 240);
            this.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Top;
            this.hideButtons = hideButtons;
            NeedVirtualProgress = true;
        }


        protected override void OnLoad(EventArgs e)
        { 
            base.OnLoad(e);
            progressPercentage = 0;
            lblProgressInfo.Visible = true;
            btnCancel.VisibleCore = !hideButtons;
            AdjustUI();
            // The timer is created disabled. It only starts running when InitUI runs after a Task
            // is assigned.
            InitVirtualProgressTimer();
        }

        System.Windows.Forms.Timer virtualProgressTimer;
        void InitVirtualProgressTimer()
        {
            virtualProgressTimer = new Timer();
            // Each tick is 500 ms. With waitTime 2, a step needs three quiet ticks (1.5 s). With 6
            // it needs seven (3.5 s).
            virtualProgressTimer.Interval = 500;
            virtualProgressTimer.Tick += virtualProgressTimer_Tick;
            virtualProgressTimer.Enabled = false;
        }

        long timerOut = 0;
        
        void virtualProgressTimer_Tick(object sender, EventArgs e)
        {
            if (!NeedVirtualProgress)
                return;
            //进度条位置[0, 90)
            timerOut++;
         
            // timerOut counts quiet ticks and is zeroed on every real progress event, so virtual
            // steps only appear during stalls.
            if (timerOut > waitTime)
            {
                // Integer percentage of the current bar value. With Maximum 100, value 89 gives 89
                // and steps to 90, after which stepping stops. With Maximum 200, stepping stops at
                // 180.
                if (pbProgress.Value * 100 / ProgressMaximum < 90)
                {
                    // Goes through the ProgressPercentage setter, so the step is dropped if it
                    // would exceed the maximum or the handle does not exist yet.
                    ProgressPercentage += 1;
                }
                timerOut = 0;
            }
        }

        void StartVirtualProgress()
        {
            virtualProgressTimer.Enabled = true;
        }

        void StopVirtualProgress()
        {
            virtualProgressTimer.Enabled = false;
        }

        [System.ComponentModel.Browsable(false)]
        public ZALRELIN.Device.IAsyncTask Task
        {
            get { return task; }
            set
            {
                // A null assignment is ignored and leaves the current task and its subscriptions
                // in place.
                if (value != null)
                {
                    task = value;
                    InitUI();
                    if (task is TransferTask)
                    {
                        // Transfers get a slower virtual pace of one step per seven quiet ticks
                        // instead of three.
                        WaitTime = 6;
                    }
                    task.Completed += task_Completed;
                    task.ProgressChanged += task_ProgressChanged;
                }
            }
        }
        public bool IsCanceled { get; set; }
        public bool IsSuspend { get; set; }
        void task_ProgressChanged(object sender, System.ComponentModel.ProgressChangedEventArgs e)
        {
            // timerOut is reset directly on the raising thread. Only the bar update is passed
            // through SafeInvoke.
            timerOut = 0;
            SafeInvoke(new MethodInvoker(() =>
            {
                ProgressPercentage = e.ProgressPercentage;
            }));
        }

        void task_Completed(object sender, SyncCompletedEventArgs e)
        {
            // The timer is stopped first so no virtual step can land after the bar has been
            // filled.
            StopVirtualProgress();
            SafeInvoke(new MethodInvoker(() =>
            {
                pbProgress.Value = pbProgress.Maximum;

                // The type checks below run in order, so a sender matching several of them takes
                // only the first matching branch.
                if (e.Status == ZALRELIN.Device.TaskCompletedStatus.Success)
                {
                    btnCancel.Visible = false;
                    btnOk.Visible = true;
                    // PC exports keep the overlay visible with Open Folder and OK shown. A failure
                    // count only changes the label and adds an error box.
                    if (sender is IExportToPC)
                    {
                        this.lblProgressInfo.Text = ML.GetText("INF_ExportSuccess", "Export Successful!");
                        this.btnOpen.Visible = true;
                        IExportToPC task = sender as IExportToPC;
                        if (task.FailedCount > 0)
                        {
                            lblProgressInfo.Text = ML.GetText("INF_OperationComplete", "Complete!");
                            string message = string.Empty;
                            // Exactly one failure selects the singular text. Any larger count
                            // selects the plural, with the count filled into {0}.
                            if (task.FailedCount == 1)
                                message = ML.GetText("INF_ExportFileFailed", "{0} file failed to export!");
                            else
                                message = ML.GetText("INF_ExportFilesFailed", "{0} files failed to export!");
                            MsgBox.ShowError(string.Format(message, task.FailedCount));
                        }
                    }
                    else if (sender is ExportMediaToiTunesTask)
                    {
                        this.lblProgressInfo.Text = ML.GetText("INF_ExportSuccess", "Export Successful!");
                        ExportMediaToiTunesTask task = sender as ExportMediaToiTunesTask;
                        if (task.FailedCount > 0)
                        {
                            lblProgressInfo.Text = ML.GetText("INF_OperationComplete", "Complete!");
                            string message = string.Empty;
                            if (task.FailedCount == 1)
                                message = ML.GetText("INF_ExportFileToiTunesFailed", "{0} file failed to export to {1}!");
                            else
                                message = ML.GetText("INF_ExportFilesToiTunesFailed", "{0} files failed to export to {1}!");
                            // {1} is filled with Global.libraryAppName in the localized failure
                            // text.
                            MsgBox.ShowError(string.Format(message, task.FailedCount, Global.libraryAppName));

                            // Called with a null sender, so the overlay hides but the OK click is
                            // not tracked.
                            btnOk_Click(null, null);
                        }
                    }
                    else if (sender is ExportToOtherDeviceTask)
                    {
                        this.lblProgressInfo.Text = ML.GetText("INF_ExportSuccess", "Export Successful!");
                        ExportToOtherDeviceTask task = sender as ExportToOtherDeviceTask;
                        if (task.FailedCount > 0)
                        {
                            lblProgressInfo.Text = ML.GetText("INF_OperationComplete", "Complete!");
                            string message = string.Empty;
                            if (task.FailedCount == 1)
                                message = ML.GetText("INF_ExportFileToOtherDeviceFailed", "{0} file failed to export to other device!");
                            else
                                message = ML.GetText("INF_ExportFilesToOtherDeviceFailed", "{0} files failed to export to other device!");
                            MsgBox.ShowError(string.Format(message, task.FailedCount));

                            btnOk_Click(null, null);
                        }
                    }
                    else if (sender is TransferTask)
                    {
                        var task = sender as TransferTask;
                        lblProgressInfo.Text = ML.GetText("INF_OperationComplete", "Complete!");
                        // Only transfers with failed files auto-hide. A clean transfer stays open
                        // with OK showing.
                        if (task.TransferFailFiles.Count > 0)
                        {
                            string message = string.Empty;
                            if (task.TransferFailFiles.Count == 1)
                                message = ML.GetText("INF_AddFileToDeviceFailed", "{0} file failed add to device!");
                            else
                                message = ML.GetText("INF_AddFilesToDeviceFailed", "{0} files failed add to device!");
                            MsgBox.ShowError(string.Format(message, task.TransferFailFiles.Count));

                            btnOk_Click(null, null);
                        }
                    }
                }
                else
                {
                    // Non-success results show step-specific messages only for
                    // ExportToOtherDeviceTask, and only when the user did not cancel. Steps before
                    // a failure point fall through with no message.
                    if (sender is ExportToOtherDeviceTask)
                    {
                        var task = sender as ExportToOtherDeviceTask;
                        if (!IsCanceled)
                        {
                            switch (task.TaskStep)
                            {
                                case MediaExportImportTaskStep.DeviceDisconnected:
                                    break;
                                case MediaExportImportTaskStep.BeginConnectDesDevice:
                                    break;
                                case MediaExportImportTaskStep.LoadDeviceMedia:
                                    break;
                                case MediaExportImportTaskStep.LoadDesDeviceMedia:
                                    break;
                                case MediaExportImportTaskStep.BeginConnectDesDeviceFail:
                                case MediaExportImportTaskStep.LoadDesDeviceMediaFail:
                                    {
                                        string message = ML.GetText("INF_DevConnectFailed", "Device connection failed! Reconnect your device and try again.");
                                        MsgBox.ShowInfo(message);
                                    }
                                    break;
                                case MediaExportImportTaskStep.NoMedias:
                                    {
                                        string message = ML.GetText("INF_Export_NoMusics", "No music found!");
                                        MsgBox.ShowInfo(message);
                                    }
                                    break;
                                case MediaExportImportTaskStep.LoadDeviceMediaFail:
                                    {
                                        // The read failure message is shown only when a source
                                        // device is set. Otherwise the step ends silently.
                                        if (task.SourceDevice != null)
                                        {
                                            string message = ML.GetText("INF_DB", "IxtaDor cannot read your iDevice. You can feedback the log to us.");
                                            MsgBox.ShowInfo(message);
                                        }
                                    }
                                    break;
                                case MediaExportImportTaskStep.DesDeviceNoSpace:
                                    {
                                        string message = "";
                                        if (task.DestDevice != null)
                                            message = task.DestDevice.DeviceInfo.DisplayName + " ";
                                        message += string.Format(ML.GetText("INF_NoSpace", "No enough space to transfer, Please organize your target device storage first."));
                                        MsgBox.ShowInfo(message);
                                    }
                                    break;
                                default:
                                    break;
                            }
                        }
                    }
                    // Every non-success result hides the overlay. The sender is the task, not a
                    // GButton, so no OK click is tracked.
                    btnOk_Click(sender, e);
                }
            }));
        }
        /// <summary>
        /// Resets the bar, label and buttons for a new run and starts the virtual timer. Task calls
        /// it on each non-null assignment.
        /// </summary>
        public void InitUI()
        {
            this.lblProgressInfo.Text = "";
            progressPercentage = 0;
            this.btnOpen.Visible = false;
            this.btnCancel.Visible = true;
            this.btnOk.Visible = false;
            IsCanceled = false;
            this.pbProgress.Value = 0;
            StartVirtualProgress();
        }

        int progressPercentage = 0;

        [System.ComponentModel.Browsable(false)]
        public int ProgressPercentage
        {
            get
            {
                return progressPercentage;
            }
            set
            {
                try
                {
                    // Values above ProgressMaximum, or any value before the window handle exists,
                    // are ignored. Any exception from the bar is swallowed.
                    if (value <= ProgressMaximum && this.IsHandleCreated)
                    {
                        if (task is ExportToOtherDeviceTask)//直接显示ProgressBar
                        {
                            // For device-to-device exports the reported value is shown as is, so
                            // the bar can move backwards.
                            this.pbProgress.Value = value;
                            progressPercentage = value;
                        }
                        else
                        {
                            // For other tasks the bar only moves forward. With the bar at 40, a
                            // report of 35 changes nothing.
                            if (value > pbProgress.Value)
                            {
                                this.pbProgress.Value = value;
                                progressPercentage = value;
                            }
                        }
                    }
                }
                catch { }
            }
        }

        /// <summary>
        /// Sets the bar and the stored percentage directly, skipping the forward-only rule. It also
        /// restarts the stall count.
        /// </summary>
        public void ReSetProgress(int value)
        {
            try
            {
                timerOut = 0;
                this.pbProgress.Value = value;
                progressPercentage = value;
            }
            catch { }
        }

        /// <summary>
        /// Same as the single-argument overload, then replaces the bar maximum. If setting the
        /// value throws, the maximum is left unchanged.
        /// </summary>
        public void ReSetProgress(int value, int maxProgress)
        {
            try
            {
                timerOut = 0;
                this.pbProgress.Value = value;
                progressPercentage = value;
                this.ProgressMaximum = maxProgress;
            }
            catch { }
        }

        [System.ComponentModel.Browsable(false)]
        public int ProgressMaximum
        {
            // The maximum lives on the bar itself. It is the scale for every value here and the
            // divisor in the timer's 90% check.
            get
            {
                return pbProgress.Maximum;
            }
            set
            {
                pbProgress.Maximum = value;
            }
        }

        [System.ComponentModel.Browsable(false)]
        public string ProgressInfo
        {
            get
            {
                return lblProgressInfo.Text;
            }
            set
            {
                this.lblProgressInfo.Text = value;
            }
        }

        bool hideButtons;
        /// <summary>
        /// While the confirmation box is open, an AsyncTaskEx is marked as suspending. The mark is
        /// cleared afterwards whatever the answer.
        /// </summary>
        void btnCancel_Click(object sender, EventArgs e)
        {
            string Cancel = ML.GetText("INF_Areyousurecancel", "Are you sure you want to cancel?");
            this.IsCanceled = false;
            if (this.Task is IxtaDor.DeviceRes.Photo.AsyncTaskEx)
                (this.Task as IxtaDor.DeviceRes.Photo.AsyncTaskEx).Suspending = true;
            if (MsgBox.ShowQuestion(Cancel) == DialogResult.Yes)
            {
                // Only a Yes answer sets IsCanceled, stops the virtual timer and cancels the task.
                // task_Completed reads IsCanceled to suppress failure messages.
                this.IsCanceled = true;
                StopVirtualProgress();
                if (this.Task != null)
                {
                    this.Task.Cancel();
                }
            }
            if (this.Task is IxtaDor.DeviceRes.Photo.AsyncTaskEx)
                (this.Task as IxtaDor.DeviceRes.Photo.AsyncTaskEx).Suspending = false;
        }

        /// <summary>
        /// Forwards subscribers straight to the Cancel button's Click, so they receive every click,
        /// including ones the user then answers No to.
        /// </summary>
        public event System.EventHandler CancelEventHandler
        {
            add
            {
                this.btnCancel.Click += value;
            }
            remove
            {
                this.btnCancel.Click -= value;
            }
        }

        void TransferProgressControl_SizeChanged(object sender, EventArgs e)
        {
            AdjustUI();
        }

        public void AdjustUI()
        {
            // Centres the inner panel. With the designer sizes 1130×543 and 613×185, it lands at
            // (258, 179).
            this.pnlBK.Location = new Point((this.Width - pnlBK.Width) / 2, (this.Height - pnlBK.Height) / 2);
        }

        void btnOpen_Click(object sender, EventArgs e)
        {
            if (task is IExportToPC)
            {
                IExportToPC exportTask = (task as IExportToPC);
                string path = exportTask.ExportFilePath;
                // One finished file that exists is opened with ExplorerFile. An existing file from
                // a multi-file export opens its folder. Any other path is opened as a folder
                // itself.
                if (exportTask.FinishedCount == 1 && File.Exists(path))
                    Global.ExplorerFile(path);
                else if (File.Exists(path))
                    Global.ExplorerFolder(Path.GetDirectoryName(path));
                else
                    Global.ExplorerFolder(path);
            }
            // Hides the overlay after opening the location, whether or not the task was a PC
            // export.
            this.Hide();

            //sensors
            if (Program.MainForm.IsDevicesPage())
            {
                SensorsHelper.TrackerEvent("FoneM_Home_DPTP_TransferDone_ClickOpenFolder");
            }
        }

        protected override void OnLanguageChanged(EventArgs args)
        {
            base.OnLanguageChanged(args);
            // The designer gives btnOk the text "Cancel". This override replaces it with the
            // localized OK text.
            this.btnCancel.Text = WUL.Localization.ML.GetText("INF_Cancel", "Cancel");
            this.btnOpen.Text = WUL.Localization.ML.GetText("INF_Complete_Browse", "Open Folder");
            this.btnOk.Text = WUL.Localization.ML.GetText("INF_OK", "OK");
        }

        /// <summary>
        /// Also called from task_Completed to hide the overlay automatically. The tracking event
        /// fires only when the sender is a GButton, meaning a real click.
        /// </summary>
        void btnOk_Click(object sender, EventArgs e)
        {
            StopVirtualProgress();
            this.Hide();

            //sensors
            if (sender is GButton && Program.MainForm.IsDevicesPage())
            {
                SensorsHelper.TrackerEvent("FoneM_Home_DPTP_TransferDone_ClickOK");
            }
       }


        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Places btnOk and btnCancel at the same spot, (446, 142). InitUI and task_Completed
        /// switch their visibility so only one shows at a time. btnOpen sits to their left and
        /// starts hidden.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.pbProgress = new WUL.Ctrls.GProgressBar();
            this.pnlBK = new WUL.Ctrls.GPanel();
            this.btnCancel = new WUL.Ctrls.GButton();
            this.lblProgressInfo = new WUL.Ctrls.GLabel();
            this.btnOpen = new WUL.Ctrls.GButton();
            this.btnOk = new WUL.Ctrls.GButton();
            this.pnlBK.SuspendLayout();
            this.SuspendLayout();
            // 
            // pbProgress
            // 
            this.pbProgress.Location = new System.Drawing.Point(47, 98);
            this.pbProgress.Name = "pbProgress";
            this.pbProgress.ShowPercent = false;
            this.pbProgress.Size = new System.Drawing.Size(519, 5);
            this.pbProgress.TabIndex = 1;
            this.pbProgress.TabStop = false;
            // 
            // pnlBK
            // 
            this.pnlBK.BackColor = System.Drawing.Color.WhiteSmoke;
            this.pnlBK.BackgroundSkin = "pnlTransferprogressBK";
            this.pnlBK.GControls.Add(this.pbProgress);
            this.pnlBK.GControls.Add(this.btnCancel);
            this.pnlBK.GControls.Add(this.lblProgressInfo);
            this.pnlBK.GControls.Add(this.btnOpen);
            this.pnlBK.GControls.Add(this.btnOk);
            this.pnlBK.Location = new System.Drawing.Point(302, 179);
            this.pnlBK.Name = "pnlBK";
            this.pnlBK.Size = new System.Drawing.Size(613, 185);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.btnCancel.Location = new System.Drawing.Point(446, 142);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(120, 31);
            this.btnCancel.Text = "Cancel";
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // lblProgressInfo
            // 
            this.lblProgressInfo.Font = new System.Drawing.Font("Tahoma", 10F);
            this.lblProgressInfo.Location = new System.Drawing.Point(47, 29);
            this.lblProgressInfo.Margin = new System.Windows.Forms.Padding(0);
            this.lblProgressInfo.Name = "lblProgressInfo";
            this.lblProgressInfo.Size = new System.Drawing.Size(519, 60);
            this.lblProgressInfo.TabIndex = 2;
            this.lblProgressInfo.Text = "lblInfo";
            this.lblProgressInfo.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            // 
            // btnOpen
            // 
            this.btnOpen.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.btnOpen.BackgroundSkin = "BlueButton";
            this.btnOpen.Location = new System.Drawing.Point(320, 142);
            this.btnOpen.Name = "btnOpen";
            this.btnOpen.Size = new System.Drawing.Size(120, 31);
            this.btnOpen.TabIndex = 3;
            this.btnOpen.Text = "Open Folder";
            this.btnOpen.Visible = false;
            this.btnOpen.Click += new System.EventHandler(this.btnOpen_Click);
            // 
            // btnOk
            // 
            this.btnOk.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.btnOk.Location = new System.Drawing.Point(446, 142);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(120, 31);
            this.btnOk.TabIndex = 4;
            this.btnOk.Text = "Cancel";
            this.btnOk.Visible = false;
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // TransferProgressControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.GControls.Add(this.pnlBK);
            this.Name = "TransferProgressControl";
            this.Size = new System.Drawing.Size(1130, 543);
            this.SizeChanged += new System.EventHandler(this.TransferProgressControl_SizeChanged);
            this.pnlBK.ResumeLayout(false);
            this.pnlBK.PerformLayout();
            this.ResumeLayout(false);

        }

        private System.ComponentModel.IContainer components;
        /// <summary>
        /// The thin bar whose Value and Maximum hold all progress state shown by this control.
        /// </summary>
        private WUL.Ctrls.GProgressBar pbProgress;
        private WUL.Ctrls.GPanel pnlBK;
        private WUL.Ctrls.GButton btnCancel;
        private WUL.Ctrls.GLabel lblProgressInfo;
        private WUL.Ctrls.GButton btnOpen;
        private WUL.Ctrls.GButton btnOk;

        #endregion
    }
}
