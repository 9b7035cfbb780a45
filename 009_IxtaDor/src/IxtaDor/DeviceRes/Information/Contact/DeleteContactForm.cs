/*
 * Runs a contact deletion inside a progress dialog. Execute marks each chosen contact deleted and
 * saves the contact list with a per-item callback that counts results and advances progress. It
 * then waits for the save, or for the commit when a transaction was opened. The dialog ends with
 * OK when no item failed and Cancel otherwise, and DeleteFailedCount reports the failures.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using ZALRELIN.Device;
using ZALRELIN.Common.Data;

namespace IxtaDor.DeviceRes.Information.Contact
{
    public partial class DeleteContactForm : ProgressForm
    {
        private System.ComponentModel.IContainer components = null;
        private int deleteTotalCount = 0;
        private ContactListItem[] deleteContactItems;
        private int failedCount;
        private int deletedCount;

        public DeleteContactForm(ContactListItem[] deleteItems, string title, IMobileDevice device)
        {
            InitializeComponent();
            this.lblTitle.Text = title;
            this.device = device;
            deleteContactItems = deleteItems;
            deleteTotalCount = deleteItems.Length;
        }

        public int DeleteFailedCount
        {
            get
            {
                return failedCount;
            }
        }

        protected override void Execute(object state)
        {
            bool transactiononed = false;
            // A transaction is opened only when the contact manager supports one;
            // BeginTransaction's result decides whether Commit runs later.
            IMobileTransaction trans = this.device.ContactManager as IMobileTransaction;
            if (trans != null)
            {
                transactiononed = trans.BeginTransaction();
            }
            foreach (ContactListItem item in deleteContactItems)
            {
                // Cancelling returns before Save and before CloseMe.
                if (this.isCanceled)
                {
                    return;
                }
                item.Contact.Delete();
            }
            async = this.device.ContactManager.Contacts.Save(null, OnDeleteCompleted);
            // When committing, the commit task replaces the save task, so the wait below is on the
            // commit.
            if (transactiononed)
            {
                // 如果批量操作开启了，那么提交操作
                async = trans.Commit();
            }
            if (async != null)
            {
                async.WaitDone();
                async = null;
            }

            if (!base.IsDisposed && !base.Disposing)
            {
                base.SafeInvoke(new MethodInvoker(this.CloseMe));
            }
        }
        private void OnDeleteCompleted(object sender, SyncItemCompletedEventArgs e)
        {
            // Every completed item advances the count, failed or not; with 5 items, the third
            // result shows 3 of 5.
            this.deletedCount++;
            if (e.Result != SyncResult.Done)
            {
                failedCount++;
            }
            UpdateProgress(this.deletedCount, this.deleteTotalCount, false);
        }

        private void CloseMe()
        {
            // Setting DialogResult ends the modal dialog.
            this.DialogResult = this.failedCount == 0 ? DialogResult.OK : DialogResult.Cancel;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows 窗体设计器生成的代码

        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.btnCancel.Location = new System.Drawing.Point(317, 80);
            this.AllowTransparency = false;
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.ClientSize = new System.Drawing.Size(419, 127);
            this.Name = "DeleteContactForm";
            this.Text = "Delete";
            this.ResumeLayout(false);
        }

        #endregion
    }
}
