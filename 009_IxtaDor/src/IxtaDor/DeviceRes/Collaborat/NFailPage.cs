/*
 * Shows a page reporting that no notification messages are being received, with a Retry button. A
 * click tracks a SensorsHelper event and then raises EventRetry with the page as sender. With no
 * handler attached, the click does nothing more.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using WUL.Core;
using IxtaDor.Util;
using System.Windows.Forms;
using WUL.Ctrls;

namespace IxtaDor.DeviceRes.Collaborat
{
    [ToolboxItem(true)]
    public partial class NFailPage : GCustomListItem
    {
      
        /// <summary>
        /// initialize
        /// </summary>
        public NFailPage()
        {
            InitializeComponent();
        }

        private void btnRetry_Click(object sender, EventArgs e)
        {
            SensorsHelper.TrackerEvent("PM_Notifi_Load_Click_Retry");
            OnEventRetry(this, e);
        }


        private void OnEventRetry(object sender, EventArgs e)
        {
            if (this.EventRetry != null)
            {
                this.EventRetry(sender, e);
            }
        }

        /// <summary>
        /// Raised only from the Retry button's click handler; what a retry does is left to the
        /// subscriber.
        /// </summary>
        public event EventHandler EventRetry;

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
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.labNotification = new WUL.Ctrls.GLabel();
            this.labInfo = new GLabel();
            this.btnRetry = new GButton();
            this.imgMsg = new GImage();
            ((System.ComponentModel.ISupportInitialize)(this.imgMsg)).BeginInit();
            this.SuspendLayout();
            // 
            // labNotification
            // 
            this.labNotification.AutoSize = true;
            this.labNotification.Font = new System.Drawing.Font("Tahoma", 10.5F, ((System.Drawing.FontStyle)((System.Drawing.FontStyle.Bold))));
            this.labNotification.Location = new System.Drawing.Point(32, 16);
            this.labNotification.Name = "labNotification";
            this.labNotification.Size = new System.Drawing.Size(87, 17);
            this.labNotification.TabIndex = 23;
            this.labNotification.Text = "Notification";
            //
            // labInfo
            //
            this.labInfo.AutoHeight = true;
            this.labInfo.Font = new Font("Tahoma", 9F);
            this.labInfo.ForeColor = System.Drawing.Color.FromArgb(100, 100, 110);
            this.labInfo.Location = new System.Drawing.Point(32, 221);
            this.labInfo.MaximumSize = new System.Drawing.Size(216, 0);
            this.labInfo.Name = "labInfo";
            this.labInfo.Size = new System.Drawing.Size(216, 28);
            this.labInfo.TabIndex = 26;
            this.labInfo.Text = "No new notification messages are currently being received";
            this.labInfo.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            //
            // btnRetry
            //
            this.btnRetry.Anchor = (AnchorStyles)(AnchorStyles.Left | AnchorStyles.Right);
            this.btnRetry.AutoSize = true;
            this.btnRetry.BackgroundSkin = "btnDateCancel";
            this.btnRetry.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnRetry.Location = new System.Drawing.Point(104, 266);
            this.btnRetry.MaximumSize = new System.Drawing.Size(0, 32);
            this.btnRetry.MinimumSize = new System.Drawing.Size(72, 32);
            this.btnRetry.Name = "btnRetry";
            this.btnRetry.Size = new System.Drawing.Size(72, 32);
            this.btnRetry.TabIndex = 25;
            this.btnRetry.Text = "Retry";
            this.btnRetry.Click += new System.EventHandler(this.btnRetry_Click);
            //
            // imgMsg
            //
            this.imgMsg.Location = new System.Drawing.Point(32, 86);
            this.imgMsg.Name = "imgMsg";
            this.imgMsg.Size = new System.Drawing.Size(216, 120);
            this.imgMsg.SkinName = "imgReciveFailde";
            this.imgMsg.TabIndex = 24;
            // 
            // NFailPage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.GControls.Add(this.labNotification);
            this.GControls.Add(this.btnRetry);
            this.GControls.Add(this.imgMsg);
            this.GControls.Add(this.labInfo);
            this.Name = "NFailPage";
            this.Size = new System.Drawing.Size(280, 383);
            ((System.ComponentModel.ISupportInitialize)(this.imgMsg)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        #region 控件

        /// <summary>
        /// Disposed in Dispose when present; InitializeComponent never assigns it, so it stays
        /// null.
        /// </summary>
        System.ComponentModel.IContainer components;
        private GLabel labNotification;
        private GLabel labInfo;
        private GImage imgMsg;
        private GButton btnRetry;
        #endregion
    }
}
