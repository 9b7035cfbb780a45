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
	public class NLoadingPage : WGCustomListItem
	{
		public NLoadingPage()
		{
			InitializeComponent();
		}

		protected override void Dispose(bool disposing)
		{
			if(disposing && components != null)
				components.Dispose();
			base.Dispose(disposing);
		}

		private System.ComponentModel.IContainer components;
		private WGLabel labNotification;
        private WGLabel labInfo;
        private WGImage imgLoading;

		private void InitializeComponent()
		{
            this.labNotification = new WGLabel();
            this.labInfo = new WGLabel();
            this.imgLoading = new WGImage();
            ((System.ComponentModel.ISupportInitialize)(this.imgLoading)).BeginInit();
            this.SuspendLayout();
            // 
            // labNotification
            // 
            this.labNotification.AutoSize = true;
            this.labNotification.Font = new System.Drawing.Font("Tahoma", 10.5F, System.Drawing.FontStyle.Bold);
            this.labNotification.Location = new WGLPoint(32, 16);
            this.labNotification.Name = "labNotification";
            this.labNotification.Size = new WGLSize(87, 17);
            this.labNotification.TabIndex = 22;
            this.labNotification.Text = "Notification";
            // 
            // labInfo
            // 
            this.labInfo.AutoHeight = true;
            this.labInfo.Font = new System.Drawing.Font("Tahoma", 9F);
            this.labInfo.ForeColor = WGColor.FromArgb(((int)(((byte)(100)))), ((int)(((byte)(100)))), ((int)(((byte)(110)))));
            this.labInfo.Location = new WGLPoint(12, 214);
            this.labInfo.MaximumSize = new WGLSize(256, 0);
            this.labInfo.Name = "labInfo";
            this.labInfo.Size = new WGLSize(256, 28);
            this.labInfo.TabIndex = 24;
            this.labInfo.Text = "No new notification messages are currently being received";
            this.labInfo.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // imgLoading
            // 
            this.imgLoading.Location = new WGLPoint(104, 118);
            this.imgLoading.Name = "imgLoading";
            this.imgLoading.Size = new WGLSize(72, 72);
            this.imgLoading.SkinName = "imgLoadingMsg";
            this.imgLoading.TabIndex = 25;
            // 
            // NLoadingPage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.GControls.Add(this.labNotification);
            this.GControls.Add(this.labInfo);
            this.GControls.Add(this.imgLoading);
            this.Name = "NLoadingPage";
            this.Size = new WGLSize(280, 383);
            ((System.ComponentModel.ISupportInitialize)(this.imgLoading)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
		}
	}
}
