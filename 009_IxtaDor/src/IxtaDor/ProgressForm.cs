using System;
using System.ComponentModel;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using WUL.Ctrls;
using WUL.Localization;
using ZALRELIN.Device;

namespace IxtaDor
{
    /// <summary>
    /// A dialog with a title, a progress bar and a Cancel button. Once shown, Execute runs on a
    /// worker thread; Cancel (or Esc) closes it, and closing while the work runs sets isCanceled and
    /// cancels the running device task.
    /// </summary>
    public class ProgressForm : BaseForm
    {
        protected IMobileDevice device;
        /// <summary>
        /// The running work that Cancel stops: a device task (IAsyncTask) or a queued TaskItem,
        /// which have the same Cancel, WaitDone and ProgressChanged members.
        /// </summary>
        protected dynamic gl;
        protected IAsyncTask task;
        protected bool isCanceled;
        protected bool quitAskCancel;

        protected GLabel lblTitle;
        protected GLabel lblProgress;
        protected GProgressBar pbProgress;
        protected GButton btnCancel;

        public ProgressForm()
        {
            lblTitle = new GLabel();
            lblProgress = new GLabel();
            pbProgress = new GProgressBar();
            btnCancel = new GButton();
            SuspendLayout();
            lblTitle.Location = new Point(13, 18);
            lblTitle.Size = new Size(394, 20);
            lblTitle.Name = "lblTitle";
            pbProgress.Location = new Point(13, 46);
            pbProgress.Size = new Size(394, 12);
            pbProgress.Maximum = 100;
            pbProgress.Name = "pbProgress";
            lblProgress.Location = new Point(13, 62);
            lblProgress.Size = new Size(290, 20);
            lblProgress.Name = "lblProgress";
            btnCancel.Location = new Point(317, 78);
            btnCancel.Size = new Size(90, 32);
            btnCancel.Name = "btnCancel";
            btnCancel.Text = ML.GetText("INF_Cancel", "Cancel");
            btnCancel.DialogResult = DialogResult.Cancel;
            btnCancel.Click += new EventHandler(btnCancel_Click);
            CancelButton = btnCancel;
            ClientSize = new Size(419, 128);
            GControls.Add(lblTitle);
            GControls.Add(pbProgress);
            GControls.Add(lblProgress);
            GControls.Add(btnCancel);
            ResumeLayout(false);
        }

        public ProgressForm(IMobileDevice device)
            : this()
        {
            this.device = device;
        }

        /// <summary>
        /// The work of the dialog; runs on a worker thread once the dialog is shown.
        /// </summary>
        protected virtual void Execute(object state)
        {
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            ThreadPool.QueueUserWorkItem(new WaitCallback(Execute));
        }

        protected delegate void ProgressInvoke(long current, long total);

        /// <summary>
        /// Shows current of total on the bar and as a percentage; on the UI thread.
        /// </summary>
        protected void UpdateProgress(long current, long total)
        {
            int percent = total > 0 ? (int)Math.Min(100, Math.Max(0, current * 100 / total)) : 0;
            pbProgress.Value = percent;
            lblProgress.Text = percent + "%";
        }

        /// <summary>
        /// As UpdateProgress(current, total); with invoke set it may be called from any thread.
        /// </summary>
        protected void UpdateProgress(long current, long total, bool invoke)
        {
            if (invoke)
            {
                if (CanInvoke)
                    SafeBeginInvoke(new ProgressInvoke(UpdateProgress), current, total);
            }
            else
            {
                UpdateProgress(current, total);
            }
        }

        /// <summary>
        /// Ends the dialog with OK from any thread.
        /// </summary>
        protected void CloseSelf()
        {
            if (!CanInvoke)
                return;
            quitAskCancel = false;
            SafeBeginInvoke(new MethodInvoker(delegate
            {
                DialogResult = DialogResult.OK;
                Close();
            }));
        }

        // A button whose DialogResult is None (set by a form) closes the dialog here.
        private void btnCancel_Click(object sender, EventArgs e)
        {
            if (btnCancel.DialogResult == DialogResult.None)
                Close();
        }

        /// <summary>
        /// The work is over once a form has turned its Cancel button into OK.
        /// </summary>
        private bool WorkOver
        {
            get { return btnCancel.Text == ML.GetText("INF_OK", "OK"); }
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            if (quitAskCancel && DialogResult != DialogResult.OK && !WorkOver)
            {
                if (MsgBox.ShowQuestion(this, ML.GetText("INF_CancelConfirm", "Are you sure you want to cancel?")) != DialogResult.Yes)
                {
                    e.Cancel = true;
                    return;
                }
            }
            base.OnFormClosing(e);
            if (e.Cancel || DialogResult == DialogResult.OK || WorkOver)
                return;
            isCanceled = true;
            if (gl != null)
                gl.Cancel();
            if (task != null)
                task.Cancel();
        }
    }
}
