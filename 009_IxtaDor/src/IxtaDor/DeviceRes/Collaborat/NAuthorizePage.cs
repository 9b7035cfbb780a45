/*
 * Shows a page asking the user to grant notification sync on the phone, with a Set up button that
 * is enabled or disabled by IsOnline. A click tracks a SensorsHelper event and then raises
 * EventNext with the page as sender, so the holder can move on to the next step.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ZALRELIN.Device;
using WUL.Core;
using WUL.Ctrls;
using IxtaDor.Util;

namespace IxtaDor.DeviceRes.Collaborat
{
    [ToolboxItem(true)]
    public partial class NAuthorizePage : GCustomListItem
    {
        /// <summary>
        /// Starts false, but the button's Enabled state changes only once IsOnline is assigned.
        /// </summary>
        private bool isOnline = false;

        /// <summary>
        /// initialize
        /// </summary>
        public NAuthorizePage()
        {
            InitializeComponent();
        }

        private void btnSet_Click(object sender, EventArgs e)
        {
            SensorsHelper.TrackerEvent("PM_Click_Setup_Phone");

            OnEventNext(this, e);
        }

        public bool IsOnline
        {
            get
            {
                return this.isOnline;
            }
            set
            {
                this.isOnline = value;
                // The button update goes through SafeInvoke, while the field itself is written at
                // once on the caller's thread.
                this.SafeInvoke(new MethodInvoker(() =>
                {
                    this.btnSet.Enabled = value;
                }));
            }
        }
        /// <summary>
        /// Raised only by a click on the Set up button; with no handler attached, the click does
        /// nothing beyond tracking.
        /// </summary>
        public event EventHandler EventNext;
        private void OnEventNext(object sender, EventArgs e)
        {
            if (this.EventNext != null)
            {
                this.EventNext(sender, e);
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

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.labNotification = new WUL.Ctrls.GLabel();
            this.btnSet = new WUL.Ctrls.GButton();
            this.labTitle = new GLabel();
            this.labInfo = new GLabel();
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
            this.labNotification.TabIndex = 7;
            this.labNotification.Text = "Notification";
            //
            // btnSet
            // 
            this.btnSet.Anchor = (AnchorStyles)(AnchorStyles.Left | AnchorStyles.Right);
            this.btnSet.AutoSize = true;
            this.btnSet.BackgroundSkin = "btnDateCancel";
            this.btnSet.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnSet.Font = new Font("Tahoma", 10.5F);
            this.btnSet.Location = new System.Drawing.Point(62, 266);
            this.btnSet.MaximumSize = new System.Drawing.Size(0, 32);
            this.btnSet.MinimumSize = new System.Drawing.Size(160, 32);
            this.btnSet.Name = "btnSet";
            this.btnSet.Size = new System.Drawing.Size(160, 32);
            this.btnSet.Text = "Set up on your phone";
            this.btnSet.Click += new EventHandler(this.btnSet_Click);
            // 
            // labTitle
            // 
            this.labTitle.AutoHeight = true;
            this.labTitle.Font = new Font("Tahoma", 9F);
            this.labTitle.ForeColor = System.Drawing.Color.FromArgb(100, 100, 110);
            this.labTitle.Location = new System.Drawing.Point(32, 38);
            this.labTitle.MaximumSize = new System.Drawing.Size(216, 0);
            this.labTitle.Name = "labTitle";
            this.labTitle.Size = new System.Drawing.Size(216, 28);
            this.labTitle.TabIndex = 17;
            this.labTitle.Text = "Stay on top of all notifications on your Android phone";
            // 
            // labInfo
            // 
            this.labInfo.AutoHeight = true;
            this.labInfo.Font = new Font("Tahoma", 9F);
            this.labInfo.ForeColor = System.Drawing.Color.FromArgb(100, 100, 110);
            this.labInfo.Location = new System.Drawing.Point(12, 221);
            this.labInfo.MaximumSize = new System.Drawing.Size(256, 0);
            this.labInfo.Name = "labInfo";
            this.labInfo.Size = new System.Drawing.Size(256, 28);
            this.labInfo.TabIndex = 18;
            this.labInfo.Text = "We just need permission to sync notifications on your phone";
            this.labInfo.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            //
            // imgMsg
            //
            this.imgMsg.Location = new System.Drawing.Point(47, 52);
            this.imgMsg.Name = "imgMsg";
            this.imgMsg.Size = new System.Drawing.Size(186, 140);
            this.imgMsg.SkinName = "ImgWillCome"; 
            // 
            // NAuthorizePage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.GControls.Add(this.btnSet);
            this.GControls.Add(this.labNotification);
            this.GControls.Add(this.imgMsg);
            this.GControls.Add(this.labTitle);
            this.GControls.Add(this.labInfo);
            this.Name = "NAuthorizePage";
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
        private GButton btnSet;
        private GImage imgMsg;
        private GLabel labTitle;
        private GLabel labInfo;
        #endregion
    }
}
