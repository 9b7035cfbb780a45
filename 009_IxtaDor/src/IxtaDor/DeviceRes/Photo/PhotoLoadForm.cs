/*
 * Modal progress dialog that loads the device's photo library and closes with OK once the load
 * completes. Execute starts PhotoManager.Load and feeds its percentage progress into the base
 * form's progress display. The completion callback first reports an analytics event for every
 * outcome. It then sets DialogResult to OK on the UI thread only when the status is Completed,
 * which is what makes ShowPhotoLoad return true.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using WUL.Ctrls;

using ZALRELIN.Device;
using WLib = WUL.Localization;

namespace IxtaDor.DeviceRes.Photo
{
    public class PhotoLoadForm : ProgressForm
    {
        private System.ComponentModel.IContainer components;

        public static bool ShowPhotoLoad(IWin32Window owner, IMobileDevice device)
        {
            using (PhotoLoadForm dlg = new PhotoLoadForm(device))
            {
                return dlg.ShowDialog(owner) == DialogResult.OK;
            }
        }

        public PhotoLoadForm(IMobileDevice device)
            : base(device)
        {
            InitializeComponent();

            Text = WLib.ML.GetText("INF_PhotoLoadingFormText", "Loading");
            lblTitle.Text = WLib.ML.GetText("INF_PhotoLoadingFormInfo", "Loading Photos...");
        }


        /// <summary>
        /// gl is the base form's task field; the progress handler is attached after Load has
        /// returned it.
        /// </summary>
        protected override void Execute(object state)
        {
            gl = device.PhotoManager.Load(OnLoadPhotos, null);
            gl.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(task_ProgressChanged);
        }
        /// <summary>
        /// Progress is reported as a percentage out of 100.
        /// </summary>
        public void task_ProgressChanged(object sender, System.ComponentModel.ProgressChangedEventArgs e)
        {
            UpdateProgress(e.ProgressPercentage, 100, true);
        }
        /// <summary>
        /// Every completion is tracked, but only a Completed status sets DialogResult here.
        /// </summary>
        private void OnLoadPhotos(object sender, SyncCompletedEventArgs e)
        {
            CollectLoad(e);
            if (e.Status == TaskCompletedStatus.Completed)
            {
                SafeInvoke(new MethodInvoker(delegate
                {
                    DialogResult = DialogResult.OK;

                }));
            }
        }

        protected override void OnLanguageChanged(EventArgs args)
        {
            base.OnLanguageChanged(args);
        }

        /// <summary>
        /// Builds the tracking payload. Duration is in whole seconds, truncated. Result is Success,
        /// Fail or Cancel. Failures and cancels also carry the error text and code. A result not
        /// listed leaves Result empty and the code "0".
        /// </summary>
        private void CollectLoad(SyncCompletedEventArgs e)
        {
            int duration = (int)e.ElapsedTime.TotalSeconds;
            String result = String.Empty;
            string fail_msg = string.Empty;
            string fail_code = "0";
            switch (e.Result)
            {
                case SyncResult.Succeed:
                    result = "Success";
                    break;
                case SyncResult.DeviceError:
                case SyncResult.TaskError:
                case SyncResult.UnkownError:
                    fail_msg = e.ErrorText;
                    fail_code = e.ErrorCode.ToString();
                    result = "Fail";
                    break;
                case SyncResult.Cancelled:
                    fail_msg = e.ErrorText;
                    fail_code = e.ErrorCode.ToString();
                    result = "Cancel";
                    break;
            }

            Dictionary<string, object> dic = new Dictionary<string, object>() { { "Result", result }, { "Duration", duration }, { "Fail_Msg", fail_msg }, { "Fail_Code", fail_code } };
            IxtaDor.Util.SensorsHelper.TrackerEvent("FoneM_Home_DPTP_LoadingDone", dic);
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

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // lblTitle
            // 
            this.lblTitle.Location = new System.Drawing.Point(13, 18);
            this.lblTitle.Text = "Loading Photos...";
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(317, 78);
            this.btnCancel.Size = new System.Drawing.Size(90, 32);
            // 
            // PhotoLoadForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(419, 128);
            this.Name = "PhotoLoadForm";
            this.Text = "Loading";
            this.ResumeLayout(false);

        }

        #endregion
    }
}
