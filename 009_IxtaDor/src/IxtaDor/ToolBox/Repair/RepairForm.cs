/*
 * Runs a page-by-page dialog that scans one attached device's media database and, if the scan
 * reports damage, repairs it. ShowRepair opens the form modally. The button moves from wpStart to
 * wpChecking, and entering that page starts the check task. The check's completion handler picks
 * wpDeviceOk or wpReady and keeps the reported code in checkResult. From wpReady the button moves
 * to wpRepairing, which starts the repair with that code plus a timer that advances the progress
 * bar. The repair's completion handler shows wpComplete or wpRepairFail. Disconnect and removal
 * events close the form, and their handlers are unhooked in FormClosed.
 */
using System;
using System.Windows.Forms;
using ZALRELIN.Device;
using ZALRELIN.Device.MediaRepair;
using WUL.Ctrls;
using WUL.Localization;
using ZALRELIN.Common;
using System.Diagnostics;
using ZALRELIN.Device.Management;
using System.Timers;
using System.Collections.Generic;
using ZALRELIN.UI.Main;
using ZALRELIN.UI.DataCollectUtil;

namespace IxtaDor.ToolBox.Repair
{

    public partial class RepairForm : BaseForm
    {
        /// <summary>
        /// Returns true only when the dialog ends with DialogResult.OK. btnRepair_Click sets that
        /// on wpDeviceOk or wpComplete, and setting DialogResult closes a modal form.
        /// </summary>
        public static bool ShowRepair(IWin32Window owner, IMobileDevice device)
        {
            using (RepairForm form = new RepairForm(device))
            {
                return (form.ShowDialog(owner) == DialogResult.OK);
            }
        }

        /// <summary>
        /// Replaces the designer's placeholder texts with localized strings; the second argument of
        /// each GetText call is the fallback text. Three of the messages insert the device's
        /// display name, so device must already be assigned.
        /// </summary>
        private void InitLanguage()
        {
            this.Text = ML.GetText("INF_RepairFormText", "Fix iOS/iPod");

            lbliOS.Text = ML.GetText("INF_RepairIOSCDBMessage", "Fix iOS/iPod devices which can't be read by iTunes.");
            lbliPod.Text = ML.GetText("INF_RepairIPODCDBMessage", "Fix iPod which failes to load music.");
            btnRepair.Text = ML.GetText("INF_Start", "Start");

            lblChecking.Text = string.Format(ML.GetText("INF_ScanningMessage", "Scanning and detecting media database on {0}…."), device.DeviceInfo.DisplayName);
            lblDeviceOk.Text = string.Format(ML.GetText("INF_DeviceOK", "The media database of {0} is OK, you don't need to fix. "), device.DeviceInfo.DisplayName);
            lblReady.Text = string.Format(ML.GetText("INF_RepairReady", "The media database of {0} is damaged. For iTunes and our program to load your files， you need to fix it firstly."), device.DeviceInfo.DisplayName);
            lblComplete.Text = ML.GetText("INF_RepairCompleted", "Fix Complete!");
            lblRepairFail.Text = ML.GetText("INF_RepairFailed", "Fix Failure!");
            lblProgressInfo.Text = ML.GetText("INF_RepairingForLabel", "Fixing");
            lblRepairing.Text = ML.GetText("INF_RepairMessage", "Fixing your device, Please don't reject your device...");
        }

        private IMobileDevice device;
        private IMediaDBRepairManager repairManager;
        private IAsyncTask task;
        /// <summary>
        /// Fields shared by the page and task handlers: task holds whichever check or repair task
        /// is running, and it is cleared when that task completes.
        /// </summary>
        private System.Threading.Thread thread;


        /// <summary>
        /// Drives the progress bar during repair. Because no SynchronizingObject is set, Elapsed is
        /// raised on a thread-pool thread.
        /// </summary>
        private System.Timers.Timer runTimer = new System.Timers.Timer();
        private int count = 0;

        /// <summary>
        /// Stays Error until a check returns a code above 2. That code is stored here and passed to
        /// Repair.
        /// </summary>
        private MediaDBCheckResult checkResult = MediaDBCheckResult.Error;

        /// <summary>
        /// percent Count
        /// </summary>
        private int percentCount = 0;

        /// <summary>
        /// Subscribes to both the connection's DisConnected event and the static
        /// DeviceManager.DeviceRemoved event; both are removed in RepairForm_FormClosed.
        /// InitLanguage runs after device is assigned because its messages read the device name.
        /// </summary>
        public RepairForm(IMobileDevice device)
        {
            InitializeComponent();
            this.device = device;
            this.device.Connection.DisConnected += Connection_DisConnected;
            DeviceManager.DeviceRemoved += DeviceManager_DeviceRemoved;

            repairManager = RepairMediaHelper.GetMediaDBRepairManager(this.device);

            repairPages.ActivePage = wpStart;
            InitLanguage();
        }

        /// <summary>
        /// Raised for any removed device. A running task is cancelled whichever device left, but
        /// the warning and Close happen only when the serial number matches this form's device.
        /// </summary>
        public void DeviceManager_DeviceRemoved(IMobileDevice device)
        {
            this.SafeInvoke(() =>
            {
                if (task != null)
                {
                    task.Cancel();
                }

                if (device.DeviceInfo.SerialNumber == this.device.DeviceInfo.SerialNumber)
                {
                    MsgBox.ShowWarn(ML.GetText("INF_Disconnect", "Device disconnected! Please reconnect your device and try again."));
                    this.Close();
                }
            });
        }

        private void Connection_DisConnected(object sender, EventArgs e)
        {
            this.SafeInvoke(() => 
            {
                MsgBox.ShowWarn(ML.GetText("INF_Disconnect", "Device disconnected! Please reconnect your device and try again."));
                this.Close();
            });
            
        }

        /// <summary>
        /// The button's meaning depends on the active page. On wpReady the repair starts only if
        /// RegisterHelper.TryOperation returns true; otherwise the form stays on wpReady.
        /// </summary>
        private void btnRepair_Click(object sender, EventArgs e)
        {
            var page = repairPages.ActivePage;
            if (page == wpStart)
            {
                GACollectHelper.CollectDataByPlatfrom("Tools", "FixiOSiPod_Start", "", MainForm.CurrentDevice);
                repairPages.ActivePage = wpChecking;
            }
            else if (page == wpDeviceOk || page == wpComplete)
            {
                this.DialogResult = DialogResult.OK;
            }
            else if (page == wpRepairFail)
            {
                this.DialogResult = DialogResult.Cancel;
            }
            else if (page == wpReady)
            {
                GACollectHelper.CollectDataByPlatfrom("Tools", "FixiOSiPod_StartFix", "", MainForm.CurrentDevice);
                var result = RegisterHelper.TryOperation(RegisterHelper.GetCurrentKey("PhoneTransfer"), this, device.Connection.DeviceInfo.OSPlatform, "Repair", false);
                if (result == false) return;
                repairPages.ActivePage = wpRepairing;
            }
        }

        /// <summary>
        /// Returns while the form is hidden, so setting ActivePage before the form is shown starts
        /// no task. The button is hidden on wpChecking and wpRepairing, so a task cannot be started
        /// twice from the same page.
        /// </summary>
        private void repairPages_PageChanged(object sender, EventArgs e)
        {
            if (!this.Visible) return;

            var page = repairPages.ActivePage;
            btnRepair.Visible = page != wpChecking && !(page == wpRepairing);

            btnRepair.Text = (page == wpDeviceOk || page == wpComplete) ? ML.GetText("INF_OK", "OK") : ML.GetText("INF_StartRepair", "Start Repair");
            if (page == wpRepairFail)
            {
                btnRepair.Text = ML.GetText("INF_Close", "Close");
            }
            if (page == wpChecking)
            {
                Loger.WriteLine("Start Check", LogLevel.Verbose);
                task = repairManager.Check(repairManager_CheckCompleted, null);
                task.ProgressChanged += checkTask_ProgressChanged;
            }
            else if (page == wpRepairing)
            {
                Loger.WriteLine("Start Repair", LogLevel.Verbose);
                task = repairManager.Repair(checkResult, repairManager_RepairCompleted, null);
                task.ProgressChanged += repairTask_ProgressChanged;
                // Progress is estimated from elapsed time because repairTask_ProgressChanged does
                // nothing with reports. The first step is 2000 ms, and later steps lengthen in
                // runTimer_Elapsed.
                runTimer.Interval = 2000;
                runTimer.Elapsed += runTimer_Elapsed;
                runTimer.Start();
            }
        }

        /// <summary>
        /// Progress slows as it rises: six 10-point ticks reach 60, then steps of 4 reach 80, 2
        /// reach 90, and 1 reach 99, with the interval growing to 12000 ms. At 99 no branch adds
        /// anything, so the bar holds at 99 until repairManager_RepairCompleted sets 100.
        /// </summary>
        private void runTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            if (percentCount < 100)
            {
                if (percentCount < 60)
                {
                    percentCount += 10;
                }
                else if (percentCount < 80)
                {
                    runTimer.Interval = 4000;
                    percentCount += 4;
                }
                else if (percentCount < 90)
                {
                    runTimer.Interval = 8000;
                    percentCount += 2;

                }
                else if (percentCount < 95)
                {
                    runTimer.Interval = 10000;
                    percentCount += 1;
                }
                else if (percentCount < 99)
                {
                    runTimer.Interval = 12000;
                    percentCount += 1;
                }
                pbProgress.Value = percentCount;
                lblPercent.Text = string.Format("{0}%", percentCount);
            }
        }

        private void checkTask_ProgressChanged(object sender, System.ComponentModel.ProgressChangedEventArgs e)
        {
            
        }

        /// <summary>
        /// Codes 0 to 2 count as no repair needed and lead to wpDeviceOk. Any higher code is cast
        /// to MediaDBCheckResult, so a code of 3 is stored as (MediaDBCheckResult)3 and leads to
        /// wpReady. If the form has already been hidden, no page change or analytics happens.
        /// </summary>
        private void repairManager_CheckCompleted(object sender, SyncCompletedEventArgs e)
        {
            Loger.WriteLine("end Check", LogLevel.Verbose);
            if (!this.Visible) return;

            task = null;

            var devicePlatfrom = GACollectHelper.GetDevicePlatform(device);
            var gakeys = new Dictionary<string, string>();
            gakeys.Add(devicePlatfrom + "FixType", checkResult.ToString());
            gakeys.Add(devicePlatfrom + "FixScanResult", e.ErrorCode <= 2 ? "UnneedFix" : "NeedFix");
            GACollectHelper.CollectDataByThread(string.Format("{0}ToolBoxTo", devicePlatfrom), gakeys);

            // The page change is marshalled to the UI thread through SafeInvoke.
            this.SafeInvoke(() =>
            {
                if (e.ErrorCode <= 2)
                {
                    repairPages.ActivePage = wpDeviceOk;
                }
                else
                {
                    Trace.WriteLine("[RepairForm] - repairManager_CheckCompleted, checkResult: " + e.ErrorCode.ToString());
                    checkResult = (MediaDBCheckResult)e.ErrorCode;
                    repairPages.ActivePage = wpReady;
                    btnRepair.Text = ML.GetText("INF_StartRepair", "Start Repair");
                }
            });

            SimpleDataCollectHelper.CollectExpData("FixiOSiPod_Scan", new KeyValuePair<string, string>("Fix_DeviceType", device.DeviceInfo.OSPlatform.ToString()),
                  new KeyValuePair<string, string>("FixType", checkResult.ToString()),
                  new KeyValuePair<string, string>("ScanResult", e.ErrorCode <= 2 ? "UnneedFix" : "NeedFix"));
        }

        private void repairTask_ProgressChanged(object sender, System.ComponentModel.ProgressChangedEventArgs e)
        {
            if (!this.Visible) return;
        }

        public static event EventHandler RepairCompleted;

        /// <summary>
        /// The timer is stopped and closed first so it cannot overwrite the final 100% set below.
        /// </summary>
        private void repairManager_RepairCompleted(object sender, SyncCompletedEventArgs e)
        {
            Loger.WriteLine("End Repair", LogLevel.Verbose);
            runTimer.Stop();
            runTimer.Close();

            if (!this.Visible) return;

            task = null;
            this.SafeInvoke(() =>
            {
                lblPercent.Text = string.Format("{0}%", 100);
                pbProgress.Value = 100;
                repairPages.ActivePage = e.Result == SyncResult.Success ? wpComplete : wpRepairFail;
                if (e.Result != SyncResult.Success)
                {
                    Trace.WriteLine("[RepairForm] - repairManager_RepairCompleted, repair fail: " + ((int)e.Result).ToString());
                }
            });

            SimpleDataCollectHelper.CollectExpData("FixiOSiPod_FixComplete", new KeyValuePair<string, string>("Fix_DeviceType", device.DeviceInfo.OSPlatform.ToString()),
                 new KeyValuePair<string, string>("FixState", e.Result.ToString()));

            // Any result other than Success or Cancel is reported as Failed.
            var fixState = e.Result == SyncResult.Success ? "Success" : (e.Result == SyncResult.Cancel ? "Cancel" : "Failed");

            GACollectHelper.CollectDataByPlatfrom("ToolBoxTo", "iPodFixState", fixState, device);

        }

        /// <summary>
        /// The confirmation is shown only while a check or repair is running and the device is
        /// still online. If the device is offline, the form closes without asking. Answering No
        /// keeps the form open and leaves the task running.
        /// </summary>
        private void RepairForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            var page = repairPages.ActivePage;
            if (page == wpChecking && device.Connection.IsOnline)
            {
                if (MsgBox.ShowQuestion(ML.GetText("INF_CancelScanning", "Are you sure you want to cancel?")) == DialogResult.No)
                {
                    e.Cancel = true;
                    return;
                }
            }
            else if (page == wpRepairing && device.Connection.IsOnline)
            {
                if (MsgBox.ShowQuestion(ML.GetText("INF_CancelScanning", "Are you sure you want to cancel?")) == DialogResult.No)
                {
                    e.Cancel = true;
                    return;
                }
            }

            // A task still running when the form closes is cancelled and disposed here.
            if (task != null)
            {
                task.Cancel();
                task.Dispose();
            }

            // The static RepairCompleted event is raised only when the form closes from the
            // success page.
            if (page == wpComplete && RepairCompleted != null)
            {
                RepairCompleted(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Unhooks the handlers added in the constructor. Without this, the static DeviceManager
        /// event would keep referring to this closed form.
        /// </summary>
        private void RepairForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            device.Connection.DisConnected -= Connection_DisConnected;
            DeviceManager.DeviceRemoved -= DeviceManager_DeviceRemoved;
        }
    }
}
