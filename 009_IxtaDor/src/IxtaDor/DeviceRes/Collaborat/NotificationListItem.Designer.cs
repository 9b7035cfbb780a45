using System;
using System.Drawing;
using System.Windows.Forms;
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
	public class NotificationListItem : WGCustomListItem
	{
		public NotificationListItem()
		{
			InitializeComponent();
		}
        private string packageName;
        private string appName;
        private Image appIcon;
        private bool isOpen;

        private void NotificationListItem_Load(object sender, EventArgs e)
        {
            Init();
        }

        private void Init()
        {
            if (appIcon != null)
            {
                this.imgAppIcon.Image = appIcon;
            }
            this.cbSwitch.CanSelect = isOpen;
            this.labAppName.Text = appName;
        }

        public string AppName 
        {
            get { return appName; }
            set { appName = value; }
        }

        public string PackageName 
        {
            get { return packageName; }
            set { packageName = value; }
        }

        public Image AppIcon 
        {
            get { return appIcon; }
            set { appIcon = value; }
        }

        public bool IsOpen 
        {
            get { return isOpen; }
            set { isOpen = value; }
        }

        private void cbSwitch_CheckedChanged(object sender, EventArgs e)
        {
            isOpen = this.cbSwitch.CheckState == CheckState.Checked;
        }

        private void OnEventSwitch(object sender, EventArgs e) 
        {
            var local = EventSwitch;
            if (local == null)
            {
                return;
            }
            local(sender, e);
        }

        public event EventHandler EventSwitch;

		protected override void Dispose(bool disposing)
		{
			if(disposing && components != null)
				components.Dispose();
			base.Dispose(disposing);
		}

		private System.ComponentModel.IContainer components;
        private WGImage imgAppIcon;
        private WGLabel labAppName;
        private WGCheckBox cbSwitch;

		private void InitializeComponent()
		{
            this.labAppName = new WGLabel();
            this.imgAppIcon = new WGImage();
            this.cbSwitch = new WGCheckBox();
            ((System.ComponentModel.ISupportInitialize)(this.imgAppIcon)).BeginInit();
            this.SuspendLayout();
            // 
            // labAppName
            // 
            this.labAppName.AutoSize = true;
            this.labAppName.Font = new System.Drawing.Font("Tahoma", 10.5F);
            this.labAppName.Location = new WGLPoint(54, 12);
            this.labAppName.Name = "labAppName";
            this.labAppName.Size = new WGLSize(71, 17);
            this.labAppName.Text = "App Name";
            // 
            // imgAppIcon
            // 
            this.imgAppIcon.Location = new WGLPoint(24, 8);
            this.imgAppIcon.Name = "imgAppIcon";
            this.imgAppIcon.Size = new WGLSize(24, 24);
            this.imgAppIcon.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            // 
            // cbSwitch
            // 
            this.cbSwitch.Location = new WGLPoint(308, 12);
            this.cbSwitch.Name = "cbSwitch";
            this.cbSwitch.Size = new WGLSize(28, 16);
            this.cbSwitch.SkinName = "cbMsgSwitch";
            this.cbSwitch.TabStop = true;
            this.cbSwitch.CheckedChanged += new EventHandler(cbSwitch_CheckedChanged);
            // 
            // NotificationListItem
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.GControls.Add(this.imgAppIcon);
            this.GControls.Add(this.labAppName);
            this.GControls.Add(this.cbSwitch);
            this.Name = "NotificationListItem";
            this.Selectable = false;
            this.Size = new WGLSize(350, 40);
            this.Load += new EventHandler(NotificationListItem_Load);
            ((System.ComponentModel.ISupportInitialize)(this.imgAppIcon)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
		}
	}
}
