/*
 * Runs a contact merge behind a progress dialog. It can first export a backup of the device's
 * contacts. It then saves editor changes on the UI thread and writes every DuplicateItem in pMain
 * to the device, advancing the bar per item. Execute and the closing handler share isCanceled: the
 * first close during an unfinished merge is refused and only raises that flag, so Execute stops
 * between items. When all items are saved, MergeComplete shows the backup path and turns the
 * button into OK, and a device disconnect closes the form.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using IxtaDor.DeviceRes.Information;
using ZALRELIN.Device;
using ZALRELIN.UI.DeviceResources;
using WUL.Ctrls;
using WUL.Ctrls.Html;
using WUL.Localization;

namespace IxtaDor.DeviceRes.Information.Contact
{
    public class MergeProgressForm : ProgressForm
    {
        private GPanel pMain;
        private int selectedContactsGroupCount;
        private int selectedContactsCount;
        private int editedContactsCount;

        private int completeCount;

        private ContactsMergeForm contactsMergeForm;
        private bool needBackup;
        private BackupMergeContacts backupMergeContacts;

        private bool mergeComplete;

        private AutoResetEvent autoResetEvent = new AutoResetEvent(false);
        ContactsMergeForm.FilterType currentFilter;

        int count;

        private System.ComponentModel.IContainer components;
        private WUL.Ctrls.GLabel labFilePath;

        public bool IsBackupCompleted { get; private set; }

        public MergeProgressForm(IMobileDevice device, GPanel pMain, ContactsMergeForm contactsMergeForm, bool needBackup, ContactsMergeForm.FilterType Filter, int count)
            : base(device)
        {
            InitializeComponent();
            this.device = device;
            this.device.Connection.DisConnected += device_DisConnected;
            this.pMain = pMain;
            this.contactsMergeForm = contactsMergeForm;
            this.needBackup = needBackup;
            currentFilter = Filter;
            this.count = count;
            if (!needBackup)
            {
                // Without a backup there is no file path to show, so the form loses
                // Global.Adjust(55), which matches labFilePath's designed height of 55.
                this.Height -= Global.Adjust(55);
            }
        }

        void device_DisConnected(object sender, EventArgs e)
        {
            SafeInvoke(new MethodInvoker(() =>
           {
               this.Close();
           }));
        }

        protected override void Execute(object state)
        {
            try
            {
                mergeComplete = false;
                string BackupFilePath = null;

                if (needBackup)
                {
                    backupMergeContacts = new BackupMergeContacts();
                    BackupFilePath = backupMergeContacts.ExportContacts(device, pbProgress, lblProgress);
                    // Cleared right after the export returns, so btnCancel_Click and the closing
                    // handler call CancelBackup only while an export is running.
                    backupMergeContacts = null;
                }

                // Checked after the export, so a cancel during the backup skips the merge and
                // leaves IsBackupCompleted false.
                if (isCanceled)
                {
                    return;
                }

                if (needBackup)
                {
                    IsBackupCompleted = true; 
                }
                // SafeInvoke runs StartMergeChangedText, which touches controls, so editor changes
                // are saved before any item is written to the device.
                SafeInvoke(new MethodInvoker(StartMergeChangedText));

                if (isCanceled)
                {
                    return;
                }

                // Cancellation is tested before each item, so after a cancel at most the item in
                // progress finishes, and then the form is closed from the UI thread.
                foreach (DuplicateItem item in pMain.GControls)
                {
                    if (isCanceled)
                    {
                        SafeInvoke(new MethodInvoker(Close));
                        return;
                    }
                    int selectedCount = item.SaveToDevice();

                    completeCount++;
                    selectedContactsCount += selectedCount;
                    // Only groups that saved at least one contact count. For example, items
                    // returning 2, 0 and 1 give selectedContactsCount 3 and
                    // selectedContactsGroupCount 2.
                    if (selectedCount > 0)
                    {
                        selectedContactsGroupCount++;
                    }
                    // Progress is items done over all children of pMain, e.g. 4 of 10.
                    UpdateProgress(completeCount, pMain.GControls.Count, false);
                }


                SafeInvoke(new WaitCallback(MergeComplete), BackupFilePath);
            }
            catch (Exception e123)
            {
                // Any failure is only traced; the form stays open and MergeComplete is never
                // reached.
                Trace.WriteLine(e123.StackTrace + e123.Message);
            }
        }

        private delegate void ProgressInvoke(int current, int total);

        void StartMergeChangedText()
        {
            lblTitle.Text = ML.GetText("INF_MergingContacts", "Merging contacts...");


            foreach (DuplicateItem item in pMain.GControls)
            {
                if (item.SaveEditorChanges())
                {
                    editedContactsCount++;
                }
            }
        }

        private void MergeComplete(object backupFilePath)
        {
            ContactsMergeForm.BatchMerged = true;
            lblTitle.Text = ML.GetText("INF_MergeCompleted", "Merge completed!");
            btnCancel.Text = ML.GetText("INF_OK", "OK");

            if (backupFilePath != null)
            {
                labFilePath.Text = string.Format(ML.GetText("INF_MergeBackUpFilePath", "Back up file path {0}"), backupFilePath.ToString());
                labFilePath.Show();
            }
            // Once set, the closing handler lets the form close at once instead of treating the
            // close as a cancel request.
            mergeComplete = true;
        }

        /// <summary>
        /// During an export, cancels it and clears IsBackupCompleted before closing.
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            if (backupMergeContacts != null)
            {
                backupMergeContacts.CancelBackup();
                IsBackupCompleted = false;
            }
            Close();
        }

        /// <summary>
        /// Handles three cases. While an export runs, it cancels the export and allows the close.
        /// While the merge is unfinished and not yet cancelled, it only sets isCanceled and refuses
        /// the close. After completion or a second close, the form closes.
        /// </summary>
        private void MergeProgressForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (backupMergeContacts != null)
            {
                backupMergeContacts.CancelBackup();
            }
            else if (!mergeComplete && !isCanceled)
            {
                isCanceled = true;
                e.Cancel = true;
                return;
            }
            isCanceled = true;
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
            this.labFilePath = new WUL.Ctrls.GLabel();
            this.SuspendLayout();
            // 
            // lblProgress
            // 
            this.lblProgress.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)));
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(317, 126);
            // 
            // labFilePath
            // 
            this.labFilePath.Location = new System.Drawing.Point(13, 60);
            this.labFilePath.Name = "labFilePath";
            this.labFilePath.Size = new System.Drawing.Size(394, 55);
            this.labFilePath.TabIndex = 6;
            this.labFilePath.Visible = false;
            // 
            // MergeProgressForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(419, 167);
            this.GControls.Add(this.labFilePath);
            this.Name = "MergeProgressForm";
            this.Text = "Merge Contacts";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.MergeProgressForm_FormClosing);
            this.ResumeLayout(false);

        }

    }
}
