/*
 * Restores contacts from vCard files to the device behind a progress dialog. When shown, it puts
 * Apple devices into restore mode and queues RestoreWorker on the thread pool. The worker checks
 * the files and can clear all existing contacts first. ImportVcard then reads the files into the
 * contact manager and starts an asynchronous save of new and changed contacts. The clear, import
 * and save phases share contactsCount and importCompleted, and closing sets isCanceled, leaves
 * restore mode and cancels any running clear or save task.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using ZALRELIN.Device;
using ZALRELIN.UI.DeviceResources;
using ZALRELIN.UI.DeviceResources.Contacts.vCards;
using WUL.Ctrls;
using WUL.Ctrls.Html;
using WUL.Localization;
using IxtaDor.DeviceRes.Information.Contact.vCards;

namespace IxtaDor.DeviceRes.Information.Contact
{
    public class MergeRestoreProgressForm : ProgressForm
    {
        public MergeRestoreProgressForm(string[] vcardFilePath, IMobileDevice device, bool clearAll)
        {
            InitializeComponent();
            vcardFiles = vcardFilePath;
            this.device = device;
            this.clearAll = clearAll;
        }
        /// <summary>
        /// Total for the current phase: contacts to clear, then files to import, then contacts to
        /// save.
        /// </summary>
        int contactsCount;
        string[] vcardFiles;
        /// <summary>
        /// Items finished so far; both the import and the save callbacks increment it, and it is
        /// reset to 0 before the save starts.
        /// </summary>
        int importCompleted;
        /// <summary>
        /// Kept in fields so the closing handler can cancel and wait for the clear or save task.
        /// </summary>
        IAsyncTask contactsSaveTask;
        IAsyncTask clearAllTask;
        bool clearAll;
        /// <summary>
        /// Set when the device save begins; on iOS, UpdateProgress then shows the sync wait text.
        /// </summary>
        bool startSync;
        private System.ComponentModel.IContainer components;


        private void MergeRestoreProgressForm_Shown(object sender, EventArgs e)
        {
            //if iPhone/ipad, enter restore and wait Sync complete
            if (device.DeviceInfo.OSPlatform == MobilePlatformID.Apple)
            {
                // Restore mode is entered only when the device implements IMobileRestoreMode; the
                // closing handler leaves it again.
                IMobileRestoreMode restoreMode = device as IMobileRestoreMode;
                if (restoreMode != null)
                    IMobileRestoreModeHelper.EnterRestoreMode(restoreMode);
            }


            if (clearAll)
            {
                lblTitle.Text = ML.GetText("INF_ClearContacts", "Clearing contacts...");

            }

            // The work runs on a thread pool thread, so its UI updates go through SafeInvoke,
            // SafeBeginInvoke or UpdateProgress's Invoke.
            ThreadPool.QueueUserWorkItem(RestoreWorker);
        }

        private void RestoreWorker(object obj)
        {
            //添加对路径名的验证
            if (!ISvCardFilesExit(vcardFiles))
            {
                // BeginInvoke shows the message and closes without blocking the worker, which
                // returns at once.
                SafeBeginInvoke(new MethodInvoker(() =>
                {
                    MsgBox.Show(ML.GetText("INF_FileNotExist", "File Not Exit"));
                    Close();
                }));
                return;
            }

            //先清除再导入
            if (clearAll)
            {
                // On iOS, only contacts whose AccountType equals the localized phone-account text
                // count toward the clear total; on other platforms every contact counts.
                if (MainForm.CurrentIsIOS)
                {
                    contactsCount = 0;

                    foreach (IContact item in device.ContactManager.Contacts)
                    {
                        if (item.AccountType == ML.GetText("INF_PhoneAccount", "iDevice"))
                        {
                            contactsCount++;
                        }
                    }
                }
                else
                {
                    contactsCount = device.ContactManager.Contacts.Count;
                }

                // WaitDone blocks until clearing ends, so the import never overlaps it. The field
                // is then nulled so closing does not cancel a finished task.
                clearAllTask = (device.ContactManager as IMobilePrepareSaveSync).ClearAll(null, null);
                clearAllTask.ProgressChanged += clearAllTask_ProgressChanged;
                clearAllTask.WaitDone();
                clearAllTask = null;
            }

            SafeInvoke(new TextDelegate(SetTitle), ML.GetText("INF_RestoreContacts", "Restoring Contacts"));
            ImportVcard(null);
        }

        void clearAllTask_ProgressChanged(object sender, System.ComponentModel.ProgressChangedEventArgs e)
        {
            if (isCanceled)
            {
                return;
            }
            // Turns a percentage into a contact count: 40 percent of 250 contacts shows 100/250.
            UpdateProgress(e.ProgressPercentage * contactsCount / 100, contactsCount);
        }

        private void ImportVcard(object args)
        {
            if (vcardFiles == null)
            {
                return;
            }

            // A single folder path is replaced by every file in that folder, so the importer
            // receives files rather than the folder.
            if (vcardFiles.Length == 1 && Directory.Exists(vcardFiles[0]))
            {
                vcardFiles = Directory.GetFiles(vcardFiles[0]);
            }

            if (!ISvCardFilesExit(vcardFiles))
            {
                SafeBeginInvoke(new MethodInvoker(() =>
                {
                    MsgBox.ShowWarn(ML.GetText("INF_FileNotExist", "File Not Exit"));
                    Close();
                }));
                return;
            }

            SafeInvoke(new TextDelegate(SetTitle), ML.GetText("INF_ContactInputHint", "Importing contacts..."));

            ImportEntry importEntry = new ImportEntry();
            importEntry.Imported += importEntry_Imported;

            // Import progress counts files, so the total here is the file count.
            contactsCount = vcardFiles.Length;
            if (MainForm.CurrentIsIOS)
            {
                // On iOS, contacts go into the account named "Local"; if it is absent, an
                // ArgumentException is thrown and nothing is imported.
                IContactAccount account = device.ContactManager.Accounts.Find("Local");
                if (account == null)
                {
                    throw new ArgumentException(ML.GetText("INF_LoadContactFailed", "加载联系人失败，亲，拔下设备呗，重新插拔不疼！"));
                }

                importEntry.Import(vcardFiles, device, account.Name, account.Type);
            }
            else
            {
                importEntry.Import(vcardFiles, device, null, null);
            }


            if (isCanceled)
            {
                return;
            }

            // The save total is the number of contacts marked new or changed after the import, not
            // the number of files read.
            int value = 0;
            foreach (IContact item in device.ContactManager.Contacts)
            {
                if (item.ItemState == DataItemState.IsNew || item.ItemState == DataItemState.IsChanged)
                {
                    value++;
                }
            }

            contactsCount = value;
            startSync = true;
            UpdateProgress(0, contactsCount);
            importCompleted = 0;
            // Save runs asynchronously: TaskItemCompleted advances progress per contact and
            // ContactSaveCompleted runs when the save finishes.
            contactsSaveTask = (device.ContactManager.Contacts as IMobileListSync).Save(ContactSaveCompleted, TaskItemCompleted, null);
        }


        /// <summary>
        /// Returns true when at least one existing file has an extension containing "vcf". A single
        /// path must be a folder and is expanded to its files, so a lone file path gives false. An
        /// empty list or empty folder also gives false, as does a first file whose directory is
        /// missing.
        /// </summary>
        static bool ISvCardFilesExit(string[] fileNames)
        {
            if (fileNames != null && fileNames.Length == 1)
            {
                if (Directory.Exists(fileNames[0]))
                {
                    fileNames = Directory.GetFiles(fileNames[0]);
                }
                else
                    return false;
            }
            if (fileNames == null || fileNames.Length == 0)
            {
                return false;
            }

            if (!Directory.Exists(Global.GetDirectoryName(fileNames[0])))
            {
                return false;
            }
            bool isExit = false;
            foreach (string fileItem in fileNames)
            {
                if (File.Exists(fileItem) && Global.GetExtension(fileItem).ToLower().Contains("vcf"))
                {
                    isExit = true;
                    break;
                }
            }
            return isExit;
        }

        /// <summary>
        /// Setting e.Cancel asks the importer to stop, yet the item still counts toward progress.
        /// </summary>
        void importEntry_Imported(object sender, ProgressArgs e)
        {
            if (isCanceled)
            {
                e.Cancel = true;
            }
            importCompleted++;
            UpdateProgress(importCompleted, contactsCount);
        }

        private void TaskItemCompleted(object sender, SyncItemCompletedEventArgs args)
        {
            if (args.Cancelled)
            {
                return;
            }
            importCompleted++;
            UpdateProgress(importCompleted, contactsCount);
        }

        private void ContactSaveCompleted(object sender, SyncCompletedEventArgs args)
        {
            // A cancelled save leaves the dialog as it is; only a finished save switches it to the
            // success state.
            if (!args.Cancelled)
            {
                contactsSaveTask = null;
                SafeInvoke(new MethodInvoker(CloseMe));
            }
        }

        private void UpdateProgress(int current, int total)
        {
            // Once the form is disposed or hidden, late callbacks from the import or save do
            // nothing.
            if (base.IsDisposed || !Visible)
                return;

            // Calls back onto the UI thread synchronously, so the worker waits until the controls
            // are updated.
            if (base.InvokeRequired)
            {
                Invoke(new ProgressInvoke(UpdateProgress), current, total);
                return;
            }

            // A total of 0 is skipped to avoid dividing by zero; 3 of 8 sets the bar to 37 by
            // integer division.
            if (total != 0)
            {
                pbProgress.Value = current * 100 / total;
                lblProgress.Text = string.Format("{0}/{1}", current, total);
                if (startSync && MainForm.CurrentIsIOS)
                {
                    lblTitle.Text = ML.GetText("INF_WaitSyncTip", "蛋儿，正在同步联系人到设备，请稍等...");
                }

            }
        }
        private delegate void ProgressInvoke(int current, int total);

        private void SetTitle(string text)
        {
            lblTitle.Text = text;
        }

        delegate void SimpleInvoke();

        /// <summary>
        /// Does not close the form: it shows the success text and makes the button return
        /// DialogResult.OK.
        /// </summary>
        private void CloseMe()
        {
            lblTitle.Text = ML.GetText("INF_RESTORE_Complete", "Congratulations! Restored successfully!");
            btnCancel.DialogResult = DialogResult.OK;
            btnCancel.Text = ML.GetText("INF_OK", "OK");
        }

        delegate void SetTextDelegate(string text, bool ask);
        delegate void TextDelegate(string text);


        /// <summary>
        /// Runs on every close. It sets isCanceled for the worker and callbacks, then leaves
        /// restore mode on Apple devices, passing true. Finally it cancels any running clear or
        /// save task and waits for it. Errors are only traced, and the close is never refused.
        /// </summary>
        private void ImportProgressForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            try
            {
                isCanceled = true;
                if (device.DeviceInfo.OSPlatform == MobilePlatformID.Apple)
                {
                    IMobileRestoreMode restoreMode = device as IMobileRestoreMode;
                    if (restoreMode != null)
                        IMobileRestoreModeHelper.LeaveRestoreMode(restoreMode, true);
                }

                if (MainForm.CurrentIsIOS)
                {
                    if (clearAllTask != null)
                    {
                        clearAllTask.Cancel();
                        clearAllTask.WaitDone();
                    }

                    // Copied to a local because ContactSaveCompleted can null the field from
                    // another thread between the check and the cancel.
                    IAsyncTask task1 = contactsSaveTask;
                    if (task1 != null && task1.IsCompleted != true)
                    {
                        task1.Cancel();
                        task1.WaitDone();
                    }
                }
                else
                {
                    IAsyncTask task = clearAllTask;
                    if (task != null)
                    {
                        task.Cancel();
                        task.WaitDone();
                    }

                    task = contactsSaveTask;
                    if (task != null)
                    {
                        task.Cancel();
                        task.WaitDone();
                    }
                }




            }
            catch (Exception ex)
            {
                Trace.WriteLine("stop merge restore error:");
                Trace.WriteLine(ex);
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

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(317, 65);
            // 
            // MergeRestoreProgressForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(419, 101);
            this.Name = "MergeRestoreProgressForm";
            this.ShowIcon = false;
            this.Text = "Restore Contacts";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.ImportProgressForm_FormClosing);
            this.Shown += new System.EventHandler(this.MergeRestoreProgressForm_Shown);
            this.ResumeLayout(false);

        }
    }
}
