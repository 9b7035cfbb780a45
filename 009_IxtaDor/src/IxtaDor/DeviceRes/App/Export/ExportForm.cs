/*
 * Progress dialog that copies apps off a device, either into a PC folder or through a temporary
 * folder onto a second device, where each app is then installed. With a single app and a target
 * file, OnLoad starts one read. With a list, ExportNextApp reads one app at a time.
 * OnExportCompleted either installs that app on the destination or moves to the next one, and
 * OnInstallComplete deletes the temporary file and moves on, until the enumerator runs out and
 * SafeSetComplete runs. Task callbacks reach the UI through SafeInvoke. Closing the form cancels
 * running tasks and sets the cancel flag, which stops the chain.
 */
using System;
using System.Collections.Generic;
using WUL.Ctrls;
using System.Collections;
using System.Windows.Forms;
using ZALRELIN.Device;
using System.ComponentModel;
using System.IO;
using WUL.Localization;
using System.Text.RegularExpressions;

namespace IxtaDor.DeviceRes.App.Export {
    public class ExportForm : ProgressForm {
        /// <summary>
        /// Key for the ExportComplete handler in the base Events list.
        /// </summary>
        private static readonly object AppInstallEventHandler = new object();
        private IMobileDevice curDevice;
        private IMobileDevice dstDevice;
        private bool exportToDevice = false;
        private IAsyncTask exportTask;
        private IAsyncTask installTask;
        private IAsyncTask destConnectTask;
        private bool cancel;
        private string exportPath;
        private IDeviceAppItem appItem;
        private IEnumerator appEnumertor;
        private string destFilePath = string.Empty;
        /// <summary>
        /// Starts at -1 because ExportNextApp increments it before each app, so the first app has
        /// index 0 in the progress math.
        /// </summary>
        private int exportCount = -1;
        private int totalCount = -1;
        private string curAppExportFile = string.Empty;
        private Stream wifiInstallFileStream;
        /// <summary>
        /// Destination apps keyed by package name, built once per dialog by
        /// IsAppExistsInDestDevice.
        /// </summary>
        private Dictionary<string, IDeviceAppItem> destDeviceApps;

        public ExportForm() {
            InitializeComponent();
            InitLanguage();
        }

        /// <summary>
        /// List mode: apps are walked by the enumerator and written into exportPath.
        /// </summary>
        public ExportForm(IMobileDevice curDevice, IList apps, string exportPath)
            : this() {
            this.curDevice = curDevice;
            this.totalCount = apps.Count;
            this.exportPath = exportPath;
            this.appEnumertor = apps.GetEnumerator();
        }

        /// <summary>
        /// Single-app mode: appItem being set makes OnLoad read straight to destFilePath without
        /// using the enumerator.
        /// </summary>
        public ExportForm(IMobileDevice curDevice, IDeviceAppItem app,string destFilePath)
            : this() {
            this.curDevice = curDevice;
            this.totalCount = 1;
            this.destFilePath = destFilePath;
            this.appItem = app;
        }


        private void InitLanguage() {
            btnBrowse.Text = ML.GetText("INF_Complete_Browse", "Open Folder");
            btnCancel.Text = ML.GetText("INF_Cancel", "Cancel");
            Text = ML.GetText("INF_Export", "Export");
        }

        #region public  method

        /// <summary>
        /// export files to pc
        /// </summary>
        public static DialogResult ShowExportToPcForm(IWin32Window owner, IMobileDevice curDevice, List<IDeviceAppItem> apps,string exportPath)
        {
            using (ExportForm dlg = new ExportForm(curDevice, apps, exportPath))
            {
                dlg.Title =ML.GetText("INF_AppExport","Export App.....");
                dlg.exportToDevice = false;
                return dlg.ShowDialog(owner);
            }
        }

        public static DialogResult ShowExportToPcForm(IWin32Window owner, IMobileDevice curDevice, IDeviceAppItem appItem, string destFileName) 
        {
            using (ExportForm dlg = new ExportForm(curDevice, appItem, destFileName))
            {
                Syromex.CBS.ProductClient.CommIncreaseDataCollect("AllFunctions", "App_Export_PC");
                dlg.Title = ML.GetText("INF_AppExport", "Export App.....");
                dlg.exportToDevice = false;
                return dlg.ShowDialog(owner);
            }
        }

        /// <summary>
        /// export files to device
        /// </summary>
        public static DialogResult ShowExportToDeviceForm(IWin32Window owner, IMobileDevice curDevice, List<IDeviceAppItem> apps, IMobileDevice dstDevice,EventHandler<ExportForm.ExportCompleteEventArgs> appInstallHandler) {
            // Apps are staged in the shared temp folder and deleted after each install attempt.
            using (ExportForm dlg = new ExportForm(curDevice, apps, AppUtil.TempExportPath))
            {
                string str = ML.GetText("INF_AppExportToDevice", "Export app to device.....");
                dlg.Title = string.Format(str, dstDevice.DeviceInfo.DisplayName);
                dlg.DesDevice = dstDevice;
                dlg.exportToDevice = true;
                // The handler is raised once for each app installed or already up to date on the
                // destination.
                dlg.ExportComplete += appInstallHandler;
                return dlg.ShowDialog(owner);
            }
        }

        #endregion

        #region override method

        protected override void OnLoad(EventArgs e) {
            base.OnLoad(e);

            // Single-app progress maps directly onto the bar, and completion goes straight to the
            // finished state with no install step.
            if (appItem != null) {
                curAppExportFile = destFilePath;
                exportTask = IFileMediaHelper.Read(appItem, curAppExportFile, new SyncCompletedHandler((object sender, SyncCompletedEventArgs args)=> {
                    SafeInvoke(new MethodInvoker(SafeSetComplete));
                }),null);
                exportTask.ProgressChanged +=new ProgressChangedEventHandler((object sender, ProgressChangedEventArgs args)=> {
                    SafeInvoke(new MethodInvoker(()=> {
                        pbProgress.Value = args.ProgressPercentage;
                    }));
                });
                Title = string.Format(ML.GetText("INF_ExportingApps", "Exporting Apps ({0}/{1}): {2}"),1,1, appItem.DisplayName);
            }
            else {
                ExportNextApp();
            }
        }

        /// <summary>
        /// Makes a numbered variant of a path. "a.apk" becomes "a(1).apk". For "a(3).apk" the text
        /// after the last '(' gives 3, every "(digits)" group is stripped and "(4)" is appended. If
        /// the number can't be parsed, value stays 0 and the result ends in "(1)". The folder part
        /// of the path is kept.
        /// </summary>
        private string AutoIncreaceFileName(string comparedFile)
        {
            string extension =Global.GetExtension(comparedFile);
            string fileName = Global.GetFileNameWithoutExtension(comparedFile);
            if (Regex.IsMatch(fileName, @"\w*\(\d+\)"))
            {
                int value = 0;
                string[] valueStr = fileName.Split('(');
                if (valueStr.Length >= 2)
                {
                    int.TryParse(valueStr[valueStr.Length - 1].TrimEnd(')'), out value);
                }
             
                fileName =Regex.Replace(fileName, @"\(\d+\)", "");
                value++;
                fileName = fileName + "(" + value.ToString() + ")" ; 
            }
            else
            {
                fileName = fileName+"(1)";
            }
          
            return Path.Combine(Global.GetDirectoryName(comparedFile), fileName +extension);
        }

        /// <summary>
        /// Nothing happens in single-app mode (no enumerator) or after a cancel, which is how an
        /// error or close stops the chain.
        /// </summary>
        private void ExportNextApp() {
            if (appEnumertor == null || cancel) {
                return;
            }
            bool loopEnd = appEnumertor.MoveNext();
            if (loopEnd) {
                exportCount++;
                IDeviceAppItem app = appEnumertor.Current as IDeviceAppItem;
                if (app != null) {
                    string fileName = Global.GetFileName(app.Path);
                    // Files stored on the device take their name from the parent folder of
                    // app.Path: "/data/app/pkg-1/base.apk" gives "pkg-1.apk". The path must
                    // contain a '/'.
                    if (app.StoreMedium == StoreMedium.Device) {
                        string extension=Global.GetExtension(app.Path);
                        int index=app.Path.LastIndexOf('/');
                        string path =app.Path.Substring(0,index);
                        index=path.LastIndexOf('/');
                        path = path.Substring(index+1, path.Length - index - 1);
                        fileName = path + extension;                
                    }

                    if (exportPath != null && !Directory.Exists(exportPath)) {
                        Directory.CreateDirectory(exportPath);
                    }

                    curAppExportFile = string.Empty;
                    // Device copies keep the path-based name in the temp folder; PC exports use
                    // the sanitized display name with the original extension.
                    if (exportToDevice) {
                        curAppExportFile = Path.Combine(exportPath, fileName);
                    }
                    else {
                        string name = Global.ReplaceFileNameInvliadChars(app.DisplayName, '_');
                        curAppExportFile = Path.Combine(exportPath, name + Global.GetExtension(app.Path));
                    }

#region NetWork version
                    // Connecting starts now, alongside the read, and InstallAppToDevice waits for
                    // it before installing.
                    if (dstDevice != null && !dstDevice.Connection.IsOnline) {
                        destConnectTask=DeviceConnectionHelper.BeginConnect(dstDevice.Connection, null, null);
                     }
#endregion

                    exportTask = IFileMediaHelper.Read(app, curAppExportFile, new SyncCompletedHandler(OnExportCompleted), null);
                    exportTask.ProgressChanged += new ProgressChangedEventHandler(OnExportProgressChanged);
                   
                    Title = string.Format(ML.GetText("INF_ExportingApps", "Exporting Apps ({0}/{1}): {2}"), exportCount + 1, totalCount, app.DisplayName);
                   
                }
            }
            else {
                SafeInvoke(new MethodInvoker(SafeSetComplete));
            }
        }

      

        /// <summary>
        /// Results other than Successful and Error change nothing, so the chain simply stops there.
        /// </summary>
        private void OnExportCompleted(object sender, SyncCompletedEventArgs e) {
            if (e.Result == SyncResult.Successful) {
                if ((dstDevice != null )
                    && !string.IsNullOrEmpty(curAppExportFile)) {
                   
                    InstallAppToDevice(dstDevice, curAppExportFile, AppInstallMedia.Internal);

                }
                else{
                    SafeInvoke(new MethodInvoker(ExportNextApp));
                }
               
            }
            else if (e.Result == SyncResult.Error) {
                SafeInvoke(new SyncCompletedHandler(OnExportError), sender, e);
                // Setting cancel stops ExportNextApp and the progress updates; the dialog closes
                // on its own only if the source device went offline.
                cancel = true;
                if (curDevice.Connection.IsOnline == false) {
                    SafeInvoke(new MethodInvoker(this.Close));
                }
            }
        }

        /// <summary>
        /// When copying to a device, the read fills the first half of each app's share. Example: 4
        /// apps, the second app (exportCount 1) read to 60% gives 30, so (100 + 30) / 4 = 32 with
        /// integer division.
        /// </summary>
        private void OnExportProgressChanged(object sender, ProgressChangedEventArgs e) {
            if (!cancel) {
                SafeInvoke(new MethodInvoker(() => {
                    int percent = e.ProgressPercentage;
                    if (dstDevice != null) {
                        percent = percent / 2;
                    }
                    pbProgress.Value = (exportCount * 100 + percent) / totalCount;
                   
                }));
            }
        }

        /// <summary>
        /// Only called with dstDevice as desDevice. It waits for the pending connection, loads the
        /// destination app list if it isn't loaded yet (WaitDone(-1) blocks until it finishes),
        /// then skips, upgrades or installs.
        /// </summary>
        private void InstallAppToDevice( IMobileDevice desDevice,string file,AppInstallMedia installMedia) {
            if (dstDevice != null) {
                if (destConnectTask != null) {
                    if (!destConnectTask.WaitDone()) {
                        SafeInvoke(new MethodInvoker(OnDestDeviceConnectError));
                        return;
                    };
                    destConnectTask = null;
                }
                if (desDevice.AppManager.Applications.SyncState != SyncState.Successful) {
                    if (!desDevice.AppManager.Applications.Load(new SyncCompletedHandler(OnLoadDestManagerLoadCompload), null).WaitDone(-1)) {
                        cancel = true;
                        if (!desDevice.Connection.IsOnline) {
                            SafeInvoke(new MethodInvoker(this.Close));
                        }
                        return;
                    }
                }
                bool isUpgrade = false;
                // Skipping reports a full install and success, so ExportComplete is still raised,
                // the temp file is deleted and the next app starts.
                if (IsAppExistsInDestDevice(out isUpgrade)) {
                    OnInstallProgressChanged(null, new ProgressChangedEventArgs(100, null));
                    OnInstallComplete(null, new SyncCompletedEventArgs(null, SyncResult.Successful, 0, string.Empty));
                    return;
                }
                // A cable connection installs through an install task that ends in
                // OnInstallComplete.
                if (dstDevice.Connection.Mode == DeviceConnectionMode.Cable) {
                    IDeviceAppItemHelper.Install(dstDevice.AppManager.Applications, file, null, installMedia, isUpgrade, new SyncCompletedHandler(OnInstallComplete), null, out installTask);
                }
                else {
                    // For other connection modes the file is added directly to the destination's
                    // application collection, and no install task is kept.
                    FileSource dataFile = new FileSource(file);
                    appItem = dstDevice.AppManager.Applications.Add(file);

                    installTask = null;
                }
            }
        }
  
        /// <summary>
        /// Reads the enumerator's current app, so it only applies in list mode. The first app seen
        /// for each package wins the cache slot. Example: exported VersionCode 12 against installed
        /// 10 sets upgrade and returns false, so the app is installed; 10 against 10 returns true,
        /// so it is skipped. Packages not on the device return false with no upgrade.
        /// </summary>
        private bool IsAppExistsInDestDevice(out bool isAppUpgrade) {
            isAppUpgrade = false;
            if (dstDevice != null) {
                if (destDeviceApps == null) {
                    destDeviceApps = new Dictionary<string, IDeviceAppItem>();
                    foreach (IDeviceAppItem app in dstDevice.AppManager.Applications) {
                        if (!destDeviceApps.ContainsKey(app.PackageName)) {
                            destDeviceApps.Add(app.PackageName, app);
                        }
                    }
                }
                IDeviceAppItem appItem = appEnumertor.Current as IDeviceAppItem;
                if (appItem != null) {
                    if (destDeviceApps.ContainsKey(appItem.PackageName)) {
                        isAppUpgrade = (appItem.VersionCode > destDeviceApps[appItem.PackageName].VersionCode);
                        return !isAppUpgrade;
                    }
                }
            }
            return false;
        }

        private void OnLoadDestManagerLoadCompload(object sender, SyncCompletedEventArgs e) {
            if (e.Result == SyncResult.Error) {
                SafeInvoke(new SyncCompletedHandler(OnExportError), sender, e);
            }
        }

        private void OnInstallProgressChanged(object sender, ProgressChangedEventArgs e) {
            if (cancel == false) {
                SafeInvoke(new ProgressChangedEventHandler(SafeOnInstallProgressChanged), sender, e);
               
            }
        }


        /// <summary>
        /// The install fills the second half of each app's share. Example: 4 apps, exportCount 1,
        /// install at 50% gives (25 + 100 + 50) / 4 = 43, and at 100% gives 200 / 4 = 50, which is
        /// exactly two of four apps.
        /// </summary>
        private void SafeOnInstallProgressChanged(object sender, ProgressChangedEventArgs e) {
            if (!cancel) {
                pbProgress.Value = ((e.ProgressPercentage / 2) + (exportCount * 100) + 50) / totalCount; 
            }
        }

        /// <summary>
        /// The temp file is deleted and the chain moves on whether the install succeeded or failed,
        /// so one failure does not stop later apps.
        /// </summary>
        private void OnInstallComplete(object sender, SyncCompletedEventArgs e) {
            if (wifiInstallFileStream != null) {
                wifiInstallFileStream.Close();
                wifiInstallFileStream = null;
            }
            if (e.Result == SyncResult.Successful) {
                OnExportComplete(this, new ExportForm.ExportCompleteEventArgs(dstDevice, appEnumertor.Current as IDeviceAppItem, e));
            }
            else if (e.Result == SyncResult.Error) {
                SafeInvoke(new SyncCompletedHandler(OnExportError), sender, e);
            }
            if (!string.IsNullOrEmpty(curAppExportFile) && File.Exists(curAppExportFile)) {
                File.Delete(curAppExportFile);
            }
            SafeInvoke(new MethodInvoker(ExportNextApp));
        }

        private void OnExportError(object sender, SyncCompletedEventArgs e) {
            // Error code 1 is shown as a wait-for-confirmation notice rather than a failure.
            if (e != null && e.ErrorCode == 1) {
                MsgBox.ShowInfo(ML.GetText("INF_WifiTip", "Wait for confirmation."));
            }
            else {
                MsgBox.ShowError(string.Format(ML.GetText("INF_Failed_Export", "Export app failed. {0}"), e.ErrorText));
            }
        }

        private void OnDestDeviceConnectError() {
            MsgBox.ShowError(string.Format(ML.GetText("INF_Failed_Export", "Export app failed. {0}"), ""));
            this.Close();
        }

        /// <summary>
        /// Runs through the FormClosed hookup in InitializeComponent. The progress handler is
        /// removed and pending window messages are processed before the export task is canceled.
        /// The cancel flag then makes any late callbacks do nothing.
        /// </summary>
        private void ExportForm_FormClosed(object sender, FormClosedEventArgs e) {
            if (destConnectTask != null) {
                destConnectTask.Cancel();
            }
            if (exportTask != null) {
                exportTask.ProgressChanged -= new ProgressChangedEventHandler(OnExportProgressChanged);
                Application.DoEvents();
                exportTask.Cancel();
            }
            cancel = true;
        }

        #endregion

        #region property

        private void SafeSetTitle(object text) {
             lblTitle.Text = text as string;

        }

        /// <summary>
        /// The Browse button only makes sense for PC exports; device copies leave nothing to open.
        /// </summary>
        private void SafeSetComplete() {
           if(!exportToDevice){
               btnBrowse.Visible=true;
           }
           Title = ML.GetText("INF_ExportSuccess", "Export Successfully!");
           btnCancel.Text = ML.GetText("INF_OK", "OK");
        }

        /// <summary>
        /// Reads directly, but every write goes through SafeInvoke, so the title can be set from
        /// task callbacks.
        /// </summary>
        public string Title {
            get {
                return lblTitle.Text;
            }
            set {
                base.SafeInvoke(new System.Threading.WaitCallback(SafeSetTitle), new object[] { value });
            }
        }

        /// <summary>
        /// Clamped to 0–100 and, within that range, only ever moves forward: setting 40 while the
        /// bar shows 55 is ignored.
        /// </summary>
        public int Percent {
            get {
                return pbProgress.Value;
            }
            set {
                if (value > 100) {
                    pbProgress.Value = 100;
                }
                else if (value < 0) {
                    pbProgress.Value = 0;
                }
                else if (value > pbProgress.Value) {
                    pbProgress.Value = value;
                }
            }
        }

        public IMobileDevice CurDevice {
            get {
                return curDevice;
            }
            set {
                curDevice = value;
            }
        }

        public IMobileDevice DesDevice {
            get {
                return dstDevice;
            }
            set {
                dstDevice = value;
            }
        }

        #endregion

        #region event

        private void btnCancel_Click(object sender, EventArgs e) {
          
        }


        /// <summary>
        /// A single export opens Explorer on the written file; otherwise it opens the export
        /// folder. The form closes in both cases.
        /// </summary>
        private void btnBrowse_Click(object sender, EventArgs e)
        {
            if (totalCount ==1 && !string.IsNullOrEmpty(curAppExportFile))
            {
                Global.ExplorerFile(curAppExportFile);
            }
            else if (!string.IsNullOrEmpty(exportPath))
            {
                Global.ExplorerFolder(exportPath,false);
            }
            this.Close();
        }

        #endregion
    
        /// <summary>
        /// Stored in the base Events list under the static key instead of a field.
        /// </summary>
        public event EventHandler<ExportCompleteEventArgs> ExportComplete {
            add {
                base.Events.AddHandler(AppInstallEventHandler, value);
            }
            remove {
                base.Events.RemoveHandler(AppInstallEventHandler, value);
            }
        }

        protected virtual void OnExportComplete(object sender, ExportCompleteEventArgs args) {
            EventHandler<ExportCompleteEventArgs> handler =
                base.Events[AppInstallEventHandler] as EventHandler<ExportCompleteEventArgs>;
            if (handler != null) {
                handler(sender, args);
            }
        }

        /// <summary>
        /// Carries the destination device, the app taken from the enumerator and the install
        /// result.
        /// </summary>
        public class ExportCompleteEventArgs : EventArgs {
             public IMobileDevice DesDevice {
                get { return this.desDevice; }
                set { this.desDevice = value; }
            }
            private IMobileDevice desDevice;
            private IDeviceAppItem app;
            private SyncCompletedEventArgs synCompleteAgrs;
            public ExportCompleteEventArgs(IMobileDevice desDevice, IDeviceAppItem app, SyncCompletedEventArgs synCompleteAgrs) {
                this.desDevice = desDevice;
                this.app = app;
                this.synCompleteAgrs = synCompleteAgrs;
            }
            public IDeviceAppItem App {
                get { return this.app; }
            }
            public SyncCompletedEventArgs SynCompleteAgrs {
                get { return this.synCompleteAgrs; }
            }
        }

        private delegate void SetTextDelegate(string text);

        #region designer

        private System.ComponentModel.IContainer components = null;
        private WUL.Ctrls.GButton btnBrowse;

        protected override void Dispose(bool disposing) {
            if (disposing && (this.components != null)) {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Lays out the controls inherited from ProgressForm and adds the Browse button; it also
        /// wires FormClosed, which the cancel cleanup depends on.
        /// </summary>
        private void InitializeComponent() {
            this.btnBrowse = new WUL.Ctrls.GButton();
            this.SuspendLayout();
            // 
            // pbProgress
            // 
            this.pbProgress.Location = new System.Drawing.Point(12, 54);
            this.pbProgress.Size = new System.Drawing.Size(408, 8);
            // 
            // lblTitle
            // 
            this.lblTitle.Location = new System.Drawing.Point(12, 33);
            this.lblTitle.Size = new System.Drawing.Size(331, 16);
            // 
            // lblProgress
            // 
            this.lblProgress.Location = new System.Drawing.Point(333, 33);
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(333, 67);
            this.btnCancel.Size = new System.Drawing.Size(90, 32);
            // 
            // btnBrowse
            // 
            this.btnBrowse.Location = new System.Drawing.Point(210, 67);
            this.btnBrowse.Name = "btnBrowse";
            this.btnBrowse.Size = new System.Drawing.Size(113, 32);
            this.btnBrowse.Text = "Open Folder";
            // 
            // ExportForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(432, 123);
            this.GControls.Add(this.btnBrowse);
            this.Name = "ExportForm";
            this.Text = "Export";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.ExportForm_FormClosed);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
