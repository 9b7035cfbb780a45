/*
 * Renders one received phone notification as a list row and passes its two button clicks on to
 * whoever holds the row. The owner sets NoticeItem. When the control loads, Init copies the
 * notice's app name, time, title and text into the labels and loads the app icon from disk. The
 * mute and clear buttons each track a SensorsHelper event. They then raise EventNotification or
 * EventClose with this row as sender, so a handler can read the row's NoticeItem.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using ZALRELIN.Device;
using WUL.Core;
using WUL.Ctrls;
using IxtaDor.Util;

namespace IxtaDor.DeviceRes.Collaborat
{
    /// <summary>
    /// notification list item
    /// </summary>
    [ToolboxItem(true)]
    public partial class MsgListItem : GCustomListItem
    {
        /// <summary>
        /// Backs NoticeItem; Init reads it without a null check, so it has to be assigned before
        /// the row loads.
        /// </summary>
        private INoticeItem noticeItem = null;

        /// <summary>
        /// initialize
        /// </summary>
        public MsgListItem()
        {
            InitializeComponent();
        }

        /// <summary>
        /// load
        /// </summary>
        private void CMsgListItem_Load(object sender, EventArgs e)
        {
            Init();
        }

        /// <summary>
        /// Message display initialization
        /// </summary> 
        private void Init()
        {
            this.labAppName.Text = this.noticeItem.AppName;
            // The "t" format gives the current culture's short time, for example "9:47 AM" for a
            // notice at 09:47 under en-US.
            this.labMsgTime.Text = this.noticeItem.Time.ToString("t");
            this.labMsgTitle.Text = this.noticeItem.Title;
            this.labMsgText.Text = this.noticeItem.Text;
            // A missing or empty icon path keeps the designer's empty image and only writes a
            // trace message.
            if (!string.IsNullOrEmpty(noticeItem.AppIcon) && File.Exists(noticeItem.AppIcon))
            {
               this.imgAppIcon.Image=  Image.FromFile(noticeItem.AppIcon);
            }
            else
            {
                Trace.Write("NoticeManager_ReceiveNotice Error : The AppIcon file does not exist!");
            }
        }

        private void btnNotification_Click(object sender, EventArgs e)
        {
            // The notice's package name is tracked with the mute click; any muting is left to the
            // EventNotification handler.
            SensorsHelper.TrackerEvent("PM_Notifi_List_Click_Mute", "App_Name", noticeItem.PackageName);


            this.OnEventNotification(this, e);
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            SensorsHelper.TrackerEvent("PM_Notifi_List_Click_Clear");

            this.OnEventClose(this, e);
        }

        public INoticeItem NoticeItem
        {
            get
            {
                return this.noticeItem;
            }
            set
            {
                this.noticeItem = value;
            }
        }

        public event EventHandler EventNotification;
        /// <summary>
        /// Raises EventNotification only when a handler is attached; with none, the click does
        /// nothing beyond tracking.
        /// </summary>
        private void OnEventNotification(object sender, EventArgs e)
        {
            if (this.EventNotification != null)
            {
                this.EventNotification(sender, e);
            }
        }

        public event EventHandler EventClose;
        /// <summary>
        /// Raises EventClose only when a handler is attached; removing the row is left to that
        /// handler.
        /// </summary>
        private void OnEventClose(object sender, EventArgs e)
        {
            if (this.EventClose != null)
            {
                this.EventClose(sender, e);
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
            this.labAppName = new WUL.Ctrls.GLabel();
            this.labMsgTime = new WUL.Ctrls.GLabel();
            this.btnNotification = new WUL.Ctrls.GButton();
            this.btnClose = new WUL.Ctrls.GButton();
            this.labMsgTitle = new WUL.Ctrls.GLabel();
            this.labMsgText = new WUL.Ctrls.GLabel();
            this.imgAppIcon = new GImage();
            ((System.ComponentModel.ISupportInitialize)(this.imgAppIcon)).BeginInit();
            this.SuspendLayout();
            // 
            // labAppName
            // 
            this.labAppName.AutoEllipsis = true;
            this.labAppName.Font = new Font("Tahoma", 9F);
            this.labAppName.ForeColor = Color.FromArgb(70, 70, 75);
            this.labAppName.Location = new System.Drawing.Point(58, 5);
            this.labAppName.Name = "labAppName";
            this.labAppName.Size = new Size(76, 19);
            this.labAppName.Text = "Google";
            // 
            // labMsgTime
            // 
            this.labMsgTime.AutoSize = true;
            this.labMsgTime.Font = new Font("Tahoma", 7.5F);
            this.labMsgTime.ForeColor = Color.FromArgb(174, 174, 178);
            this.labMsgTime.Location = new System.Drawing.Point(140, 6);
            this.labMsgTime.Name = "labMsgTime";
            this.labMsgTime.Size = new Size(24, 12);
            this.labMsgTime.TabIndex = 1;
            this.labMsgTime.Text = "9:47";
            // 
            // btnNotification
            // 
            this.btnNotification.BackgroundSkin = "btnMsgNotification";
            this.btnNotification.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnNotification.Location = new System.Drawing.Point(224, 0);
            this.btnNotification.Name = "btnNotification";
            this.btnNotification.Size = new Size(24, 24);
            this.btnNotification.ToolTip = "Mute this app";
            this.btnNotification.Click += new EventHandler(this.btnNotification_Click);
            // 
            // btnClose
            // 
            this.btnClose.BackgroundSkin = "btnMsgClose";
            this.btnClose.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnClose.Location = new System.Drawing.Point(248, 0);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new Size(24, 24);
            this.btnClose.TabIndex = 2;
            this.btnClose.Click += new EventHandler(this.btnClose_Click);
            // 
            // labMsgTitle
            // 
            this.labMsgTitle.Font = new Font("Tahoma", 9F);
            this.labMsgTitle.ForeColor = Color.FromArgb(70, 70, 75);
            this.labMsgTitle.Location = new System.Drawing.Point(32, 30);
            this.labMsgTitle.Name = "labMsgTitle";
            this.labMsgTitle.Size = new Size(240, 15);
            this.labMsgTitle.TabIndex = 3;
            this.labMsgTitle.Text = "Alex Send you a message";
            // 
            // labMsgText
            // 
            this.labMsgText.AutoEllipsis = true;
            this.labMsgText.ForeColor = Color.FromArgb(70, 70, 75);
            this.labMsgText.Location = new System.Drawing.Point(32, 49);
            this.labMsgText.Name = "labMsgText";
            this.labMsgText.Size = new Size(240, 26);
            this.labMsgText.Text = "Hi Sam，Do your have a course for the new Excel function in Office 365？";
            // 
            // imgAppIcon
            // 
            this.imgAppIcon.Location = new System.Drawing.Point(32, 2);
            this.imgAppIcon.Name = "imgAppIcon";
            this.imgAppIcon.Size = new Size(20, 20);
            this.imgAppIcon.SizeMode = PictureBoxSizeMode.StretchImage;
            // 
            // MsgListItem
            // 
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.GControls.Add(this.imgAppIcon); 
            this.GControls.Add(this.labAppName);
            this.GControls.Add(this.labMsgTime);
            this.GControls.Add(this.btnNotification);
            this.GControls.Add(this.btnClose);
            this.GControls.Add(this.labMsgTitle);
            this.GControls.Add(this.labMsgText);
            this.Name = "MsgListItem";
            this.Selectable = false;
            this.Size = new Size(278, 99);
            this.Load += new EventHandler(this.CMsgListItem_Load);
            ((System.ComponentModel.ISupportInitialize)(this.imgAppIcon)).EndInit();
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
        private GImage imgAppIcon;
        private GLabel labAppName;
        private GLabel labMsgTime;
        private GButton btnNotification;
        private GButton btnClose;
        private GLabel labMsgTitle;
        private GLabel labMsgText;
        #endregion
    }
}
