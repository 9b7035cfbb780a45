/*
 * Shows a progress dialog while BackupMergeContacts exports a device's contacts, and reports
 * through IsBackupCompleted whether the export finished. Execute runs the export and closes the
 * form on success, while the cancel click and the closing handler set the shared isCanceled flag
 * and stop any running export.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using ZALRELIN.Device;
using System.Diagnostics;

namespace IxtaDor.DeviceRes.Information.Contact
{
    public class MergeBackupProgressForm : ProgressForm
    {
        /// <summary>
        /// Set true only when the export returns without exception or cancellation.
        /// </summary>
        public bool IsBackupCompleted { get; private set; }
        private BackupMergeContacts backupMergeContacts;
        public MergeBackupProgressForm(IMobileDevice device)
            :base(device)
        {
            InitializeComponent();
        }
        protected override void Execute(object state)
        {
            try
            {
                backupMergeContacts = new BackupMergeContacts();
                backupMergeContacts.ExportContacts(device, pbProgress,lblProgress);
                // Cleared so the handlers call CancelBackup only while an export is running.
                backupMergeContacts = null;

                // On cancel the form is left to the handler that closes it, and the flag stays
                // false.
                if(isCanceled)
                    return;

                IsBackupCompleted = true;

                SafeInvoke(Close);
            }
            catch (Exception ex)
            {
                // Failures are only traced, so the form stays open and IsBackupCompleted stays
                // false.
                Trace.WriteLine(ex.Message);
            }
        }
        private void btnCancelMerge_Click(object sender, EventArgs e)
        {
            isCanceled = true;
            if (backupMergeContacts != null)
            {
                backupMergeContacts.CancelBackup();
                IsBackupCompleted = false;
            }
            Close();
        }
        private void MergeProgressForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            isCanceled = true;
            if(backupMergeContacts != null)
                backupMergeContacts.CancelBackup();
        }
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private IContainer components;
        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.lblTitle.Text = "Backing up Contacts...";
            this.lblProgress.Visible = false;
            this.btnCancel.Location = new System.Drawing.Point(317, 82);
            //
            // MergeBackupProgressForm
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(419, 131);
            this.Name = "MergeBackupProgressForm";
            this.Text = "Backup Contacts";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.MergeProgressForm_FormClosing);
            this.ResumeLayout(false);
        }
    }
}
