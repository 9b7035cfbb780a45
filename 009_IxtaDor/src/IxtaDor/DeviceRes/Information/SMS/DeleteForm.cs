/*
 * Runs a progress dialog that deletes either messages in one SMS thread or whole threads. With a
 * thread, Load deletes the given message items and saves the thread's items, and the progress bar
 * follows the save task's percentage. Without a thread, a thread-pool worker deletes each listed
 * thread, waits on each save, and shows a count. Each deleted thread is also removed from its list
 * control and from the optional in-memory lists. Cancel and closing set isCanceled, which the
 * worker and every progress update check before acting.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ZALRELIN.Device;
using System.Threading;
using WUL.Localization;

namespace IxtaDor.DeviceRes.Information.SMS
{
    public class DeleteForm : ProgressForm
    { 
        /// <summary>
        /// Taken from deleteItems.Count; it is both the shown total and the percentage divisor, and
        /// it is reset to 0 once every item is done.
        /// </summary>
        int deleteTotalCount = 0;
        IList deleteContactItems;
        int currentDeletedCount = 0;
        List<SMSThreadListItem> allThreads = new List<SMSThreadListItem>();
        /// <summary>
        /// Both lists are optional and may be null; DeleteMemoryItem skips a null list.
        /// </summary>
        List<SMSThreadListItem> allUnreadThreas = new List<SMSThreadListItem>();
        
        /// <summary>
        /// The item currently being deleted, read later by SafeUpdateMainWindow on the UI thread.
        /// </summary>
        SMSThreadListItem curThreadItem;
        SMSListItem curSmsItem;
        ISmsThread curThread;

        delegate void ProgressHandler(int currentCount, int percentage);
        IAsyncTask smsTask;
        IAsyncTask threadTask;

        private System.ComponentModel.IContainer components;

        /// <summary>
        /// deleteItems must not be null because its Count is read at once. A null curThread selects
        /// whole-thread deletion.
        /// </summary>
        public DeleteForm(IMobileDevice device, ISmsThread curThread, IList deleteItems,string title, List<SMSThreadListItem> allThreads = null, List<SMSThreadListItem> allUnreadThreas = null)
        {
            InitializeComponent();
            deleteTotalCount = deleteItems.Count;
            lblTitle.Text = title;
            this.device = device;
            this.deleteContactItems = deleteItems;
            this.curThread = curThread;

            this.Text = ML.GetText("INF_Delete", "Delete");
            btnCancel.Text = ML.GetText("INF_Cancel", "Cancel");

            this.allThreads = allThreads;
            this.allUnreadThreas = allUnreadThreas;

        }

        /// <summary>
        /// Stops once the form is disposed, hidden or cancelled. From the worker it calls itself
        /// through Invoke, which blocks until the UI thread runs it. For example, with 3 items, the
        /// second gives 2*100/3 = 66 and "2/3". The last one sets OK, which closes the dialog.
        /// </summary>
        private void UpdateProgress(int currentCount, int percentage)
        {
            if (IsDisposed || !Visible || isCanceled)
            {
                return;
            }

            if (this.InvokeRequired)
            {
                Invoke(new ProgressHandler(UpdateProgress), new object[] { currentCount, percentage });
                return;
            }

            pbProgress.Value = percentage;
            lblProgress.Text = string.Format("{0}/{1}", currentCount, deleteTotalCount);

            if (currentCount >= deleteTotalCount)
            {
                deleteTotalCount = 0;
                DialogResult = DialogResult.OK;
            }
        }

        /// <summary>
        /// Cancels whichever of the two tasks is still running before closing with Cancel.
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            isCanceled = true;

            if (smsTask != null && !smsTask.IsCompleted)
            {
                smsTask.Cancel();
            }

            if (threadTask != null && !threadTask.IsCompleted)
            {
                threadTask.Cancel();
            }

            DialogResult = DialogResult.Cancel;
        }

        private void DeleteProgressForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            isCanceled = true;
        }

        /// <summary>
        /// A null thread means thread mode, which runs on a pool thread so the dialog stays
        /// responsive. Message mode runs here on the UI thread.
        /// </summary>
        private void DeleteProgressForm_Load(object sender, EventArgs e)
        {
            if (curThread == null)
            {
                ThreadPool.QueueUserWorkItem(DeleteSmsThread);
                return;
            }

            DeleteSms();
        }

        /// <summary>
        /// Walks the list from the end. When the thread has exactly one message, the whole thread
        /// is removed and its save is waited on; otherwise the message is deleted. The thread's
        /// items are then saved, and that task's ProgressChanged drives the bar.
        /// </summary>
        private void DeleteSms()
        { 
            for (int i = deleteContactItems.Count - 1; i >= 0; i--)
            { 
                SMSListItem item = deleteContactItems[i] as SMSListItem;
                if (item != null)
                {
                    curSmsItem = item;
                    ISmsItem smsItem = item.SmsItem as ISmsItem;
                    if (smsItem != null)
                    {
                        if (curThread != null && curThread.Items.Count == 1)
                        {
                            device.SmsManager.Threads.Remove(curThread);
                            threadTask = device.SmsManager.Threads.Save(OnSaveDelSms, null);
                            threadTask.WaitDone();
                        }
                        else
                        {
                            smsItem.Delete();
                        }
                    }
                }
            }

            if (curThread != null)
            {
                smsTask = curThread.Items.Save(OnSaveDelSms, null);
                ((ISyncTaskEvents)smsTask).ProgressChanged += new ProgressChangedEventHandler(synctask_ProgressChanged);
            }
        }

        /// <summary>
        /// Checks isCanceled before each item. Only threads whose state is Working are processed. A
        /// thread with Id 0 has its messages removed and saved instead of being removed itself.
        /// Each pass waits on the threads save, then counts the item and updates the lists and the
        /// progress.
        /// </summary>
        public void DeleteSmsThread(object args)
        {
            for (int i = deleteContactItems.Count - 1; i >= 0; i--)
            {
                SMSThreadListItem item = deleteContactItems[i] as SMSThreadListItem;
                if (item != null)
                {
                    if (isCanceled)
                    {
                        return;
                    }

                    curThreadItem = item as SMSThreadListItem;
                    if (item.Thread.ItemState == DataItemState.Working)
                    {
                        if (item.Thread.Id == 0)
                        {
                            if (item.Thread.Items.Count > 0)
                            {
                                foreach (ISmsItem si in item.Thread.Items)
                                {
                                    item.Thread.Items.Remove(si);
                                }
                                item.Thread.Items.Save(null, null);
                            }
                        }
                        else
                        {
                            device.SmsManager.Threads.Remove(item.Thread);
                        }
                        threadTask = device.SmsManager.Threads.Save(OnDeletThreadComplete, null);
                        threadTask.WaitDone();
                        currentDeletedCount++;
                        UpdateMainWindow();

                        UpdateProgress(currentDeletedCount, currentDeletedCount * 100 / deleteTotalCount);
                    }
                }
            }
        }

        /// <summary>
        /// The completion result is ignored; the loop relies on WaitDone instead.
        /// </summary>
        private void OnDeletThreadComplete(object sender, SyncCompletedEventArgs e)
        {
        }

        /// <summary>
        /// Drops progress once the form is disposed, hidden or cancelled; otherwise it updates the
        /// bar through SafeInvoke.
        /// </summary>
        private void synctask_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            if (IsDisposed || !Visible || isCanceled)
            {
                return;
            }

            SafeInvoke(new ProgressChangedEventHandler(OnSafeProgressChanged),
                                    sender, e);
        }

        private void OnSafeProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            if (!isCanceled)
            {
                pbProgress.Value = e.ProgressPercentage;
                lblProgress.Text = string.Format("{0}%", e.ProgressPercentage);
            }
        }

        /// <summary>
        /// Only Success sets OK and closes the dialog; any other result leaves it open.
        /// </summary>
        private void OnSaveDelSms(object sender, SyncCompletedEventArgs e)
        {
            switch (e.Result)
            {
                case SyncResult.Success:
                    DialogResult = DialogResult.OK;
                    break;
                default:
                    break;
            }
        }

        private void UpdateMainWindow()
        {
            if (IsDisposed || !Visible || isCanceled)
            {
                return;
            }

            SafeInvoke(new MethodInvoker(SafeUpdateMainWindow));
        }

        /// <summary>
        /// In thread mode curSmsItem stays null, so only the thread branch runs. In message mode
        /// only the last message set is removed from its list.
        /// </summary>
        private void SafeUpdateMainWindow()
        {
            if (curThreadItem != null)
            {
                DeleteMemoryItem(allUnreadThreas);
                DeleteMemoryItem(allThreads);
                curThreadItem.Owner.Items.Remove(curThreadItem);
            }

            if (curSmsItem != null)
            {
                curSmsItem.Owner.Items.Remove(curSmsItem);  
            }
        }

        /// <summary>
        /// Matches by the same thread object and removes only the first match.
        /// </summary>
        private void DeleteMemoryItem(List<SMSThreadListItem> items)
        {
            if (items != null)
            {
                SMSThreadListItem item = items.Find(p => p.Thread == curThreadItem.Thread);

                if (item != null)
                {
                    items.Remove(item);
                }
            } 
        }

        /// <summary> 
        /// Clean up any resources being used.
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
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(317, 82);
            // 
            // DeleteForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(419, 130);
            this.Name = "DeleteForm";
            this.Text = "Delete";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.DeleteProgressForm_FormClosing);
            this.Load += new System.EventHandler(this.DeleteProgressForm_Load);
            this.ResumeLayout(false);
        }
    }
}
