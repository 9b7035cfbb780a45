using System;
using WGControlStyle = WUL.Ctrls.GControlStyle;
using WGColor = System.Drawing.Color;
using WGLPoint = System.Drawing.Point;
using WGLSize = System.Drawing.Size;
using WGButton = WUL.Ctrls.GButton;
using WGCheckBox = WUL.Ctrls.GCheckBox;
using WGComboBox = WUL.Ctrls.GComboBox;
using WGComboBoxItem = WUL.Ctrls.GComboBoxItem;
using WGCustomListBox = WUL.Ctrls.GCustomListBox;
using WGCustomListItem = WUL.Ctrls.GCustomListItem;
using WGDialog = WUL.Ctrls.GDialog;
using WGGrid = WUL.Ctrls.GGrid;
using WGGridColumn = WUL.Ctrls.GGridColumn;
using WGHtmlContainer = WUL.Ctrls.HtmlRender.GHtmlContainer;
using WGImage = WUL.Ctrls.GImage;
using WGLabel = WUL.Ctrls.GLabel;
using WGGImageList = WUL.Ctrls.GImageList;
using WGListBox = WUL.Ctrls.GListBox;
using WGMessageBoxButtons = WUL.Ctrls.GMessageBox.GMessageBoxButtons;
using WGMessageBox = WUL.Ctrls.GMessageBox;
using WGPanel = WUL.Ctrls.GPanel;
using WGProgressBar = WUL.Ctrls.GProgressBar;
using WGRadioBox = WUL.Ctrls.GRadioBox;
using WGForm = WUL.Ctrls.GTransForm;

namespace IxtaDor.DeviceRes.Collaborat
{
	[System.ComponentModel.ToolboxItem(true)]
	public class NNoMsgPage : WGCustomListItem
	{
		public NNoMsgPage()
		{
			InitializeComponent();
		}
        public event EventHandler EventRefresh;

        private void btnRefresh_Click(object sender, EventArgs e)
        {
            IxtaDor.Util.SensorsHelper.TrackerEvent("PM_Notifi_Error_Click_Refresh");
            OnEventRefresh(this, e);
        }

        private void OnEventRefresh(object sender, EventArgs e) 
        {
            var local = EventRefresh;
            if (local == null)
            {
                return;
            }
            local(sender, e);
        }

		protected override void Dispose(bool disposing)
		{
			if(disposing && components != null)
				components.Dispose();
			base.Dispose(disposing);
		}

		private System.ComponentModel.IContainer components;
		private WGButton btnRefresh;
        private WGLabel labNotification;
        private WGLabel labInfo;
        private WGImage imgMsg;

		private void InitializeComponent()
		{
            this.btnRefresh = new WGButton();
            this.labNotification = new WGLabel();
            this.labInfo = new WGLabel();
            this.imgMsg = new WGImage();
            ((System.ComponentModel.ISupportInitialize)(this.imgMsg)).BeginInit();
            this.SuspendLayout();
            // 
            // btnRefresh
            // 
            this.btnRefresh.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.btnRefresh.AutoSize = true;
            this.btnRefresh.BackgroundSkin = "btnDateCancel";
            this.btnRefresh.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnRefresh.Font = new System.Drawing.Font("Tahoma", 10.5F);
            this.btnRefresh.Location = new WGLPoint(104, 266);
            this.btnRefresh.MaximumSize = new WGLSize(0, 32);
            this.btnRefresh.MinimumSize = new WGLSize(72, 32);
            this.btnRefresh.Name = "btnRefresh";
            this.btnRefresh.Size = new WGLSize(72, 32);
            this.btnRefresh.TabIndex = 20;
            this.btnRefresh.Text = "Refresh";
            this.btnRefresh.Click += new EventHandler(btnRefresh_Click);
            // 
            // labNotification
            // 
            this.labNotification.AutoSize = true;
            this.labNotification.Font = new System.Drawing.Font("Tahoma", 10.5F, System.Drawing.FontStyle.Bold);
            this.labNotification.Location = new WGLPoint(32, 16);
            this.labNotification.Name = "labNotification";
            this.labNotification.Size = new WGLSize(87, 17);
            this.labNotification.TabIndex = 21;
            this.labNotification.Text = "Notification";
            // 
            // labInfo
            // 
            this.labInfo.AutoHeight = true;
            this.labInfo.Font = new System.Drawing.Font("Tahoma", 9F);
            this.labInfo.ForeColor = WGColor.FromArgb(((int)(((byte)(100)))), ((int)(((byte)(100)))), ((int)(((byte)(110)))));
            this.labInfo.Location = new WGLPoint(12, 221);
            this.labInfo.MaximumSize = new WGLSize(256, 0);
            this.labInfo.Name = "labInfo";
            this.labInfo.Size = new WGLSize(256, 28);
            this.labInfo.TabIndex = 23;
            this.labInfo.Text = "No new notification messages are currently being received";
            this.labInfo.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // imgMsg
            // 
            this.imgMsg.Location = new WGLPoint(47, 52);
            this.imgMsg.Name = "imgMsg";
            this.imgMsg.Size = new WGLSize(186, 140);
            this.imgMsg.SkinName = "ImgWillCome";
            this.imgMsg.TabIndex = 19;
            // 
            // NNoMsgPage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.GControls.Add(this.labInfo);
            this.GControls.Add(this.imgMsg);
            this.GControls.Add(this.labNotification);
            this.GControls.Add(this.btnRefresh);
            this.Name = "NNoMsgPage";
            this.Size = new WGLSize(280, 383);
            ((System.ComponentModel.ISupportInitialize)(this.imgMsg)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
		}
	}
}
