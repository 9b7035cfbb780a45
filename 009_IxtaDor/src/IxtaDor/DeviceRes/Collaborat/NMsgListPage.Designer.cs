using System;
using System.Collections.Generic;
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
	public class NMsgListPage : WGCustomListItem
	{
		private bool isOnline;
		public bool setIsShowNoMsg;
		public NMsgListPage()
		{
			InitializeComponent();
            SetIsShowNoMsg = true;
        }

        /// <summary>
        /// 每增加一条到列表控件中，通知，黑名单
        /// </summary>
        public void AddMsgListItem(MsgListItem msgListItem) 
        {
            this.SafeInvoke(() =>
            {
                msgListItem.EventClose += new EventHandler(MsgListItem_EventClose);
                msgListItem.EventNotification += new EventHandler(MsgListItem_EventNotification);
                this.clbMsg.GControls.Insert(0, msgListItem);

                if (SetIsShowNoMsg)
                {
                    SetIsShowNoMsg = false;
                }              
            });
        }

        public void ClearAllMsgItem()
        {
            this.clbMsg.GControls.Clear();
        }

        void MsgListItem_EventNotification(object sender, EventArgs e)
        {
            if (sender is MsgListItem)
            {
                MsgListItem msg = sender as MsgListItem;
                List<MsgListItem> delMsgList = new List<MsgListItem>();
                string packageName = msg.NoticeItem.PackageName;
                foreach (WUL.Ctrls.GControl s in this.clbMsg.GControls)
                {
                    MsgListItem item = s as MsgListItem;
                    if (item.NoticeItem.PackageName == packageName)
                    {
                        delMsgList.Add(item);
                    }
                }

                foreach (MsgListItem item in delMsgList)
                {
                    DeleteMsgItem(item);
                }

                if (DeviceRes.CollaboratMainForm.SocketDevice != null && DeviceRes.CollaboratMainForm.SocketDevice.Connection.IsOnline)
                {
                    (DeviceRes.CollaboratMainForm.SocketDevice as ZALRELIN.Device.IMobileSocketDevice).NoticeManager.AddToBlackList(packageName);
                }
            }
        }

        void MsgListItem_EventClose(object sender, EventArgs e)
        {
            if (sender == null)
            {
                return;
            }
            if (DeviceRes.CollaboratMainForm.SocketDevice != null && DeviceRes.CollaboratMainForm.SocketDevice.Connection.IsOnline)
            {
                if (sender is MsgListItem)
                {
                    MsgListItem item = sender as MsgListItem;
                    DeleteMsgItem(item);         
                }
            }        
        }

        private void DeleteMsgItem(MsgListItem item) 
        {
            if (DeviceRes.CollaboratMainForm.SocketDevice != null && DeviceRes.CollaboratMainForm.SocketDevice.Connection.IsOnline)
            {
                this.SafeInvoke(() =>
                {
                    (DeviceRes.CollaboratMainForm.SocketDevice as ZALRELIN.Device.IMobileSocketDevice).NoticeManager.DeleteNotice(new List<ZALRELIN.Device.INoticeItem>(){item.NoticeItem});
                    this.clbMsg.GControls.Remove(item);
                    if (this.clbMsg.GControls.Count == 0 && !SetIsShowNoMsg)
                    {
                        SetIsShowNoMsg = true;
                    }           
                });
            }
        }

        private void btnSet_Click(object sender, EventArgs e)
        {
            if (!this.pnlSet.Visible)
            {
                this.pnlSet.Visible = true;
                this.pnlSet.Focus();
            }
        }

        private void btnRefresh_Click(object sender, EventArgs e)
        {
            IxtaDor.Util.SensorsHelper.TrackerEvent("PM_Notifi_List_Click_Refresh");
            this.pnlSet.Visible = false;
            OnEventRefresh(this, e);
        }

        private void btnClearAll_Click(object sender, EventArgs e)
        {
            IxtaDor.Util.SensorsHelper.TrackerEvent("PM_Notifi_List_Click_Clearall");
            this.pnlSet.Visible = false;
            this.clbMsg.GControls.Clear();
            SetIsShowNoMsg = true;
            OnEventClearAll(this, e);
        }

        private void btnBlackList_Click(object sender, EventArgs e)
        {
            IxtaDor.Util.SensorsHelper.TrackerEvent("PM_Notifi_List_Click_Blacklist");
            IxtaDor.Util.SensorsHelper.TrackerEvent("PM_Notifi_Blacklist_Popup");
            this.pnlSet.Visible = false;
            new CNotificationBox().ShowDialog(Program.MainForm);
        }

        private void pnlSet_Leave(object sender, EventArgs e)
        {
            this.pnlSet.Visible = false;
        }

        public event EventHandler EventRefresh;

        private bool SetIsShowNoMsg 
        {
            get { return setIsShowNoMsg; }
            set 
            {
                this.imgMsg.Visible = value;
                this.labInfo.Visible = value;
                setIsShowNoMsg = value;
            }
        }

        public bool IsOnline 
        {
            get { return isOnline; }
            set 
            {
                isOnline = value;
                this.SafeInvoke(() =>
                {
                    this.btnSet.Enabled = isOnline;
                });
            }
        }

        public event EventHandler EventClearAll;
        public event EventHandler EventBlackList;

        private void OnEventRefresh(object sender, EventArgs e) 
        {
            var local = EventRefresh;
            if (local == null)
            {
                return;
            }
            local(sender, e);
        }

        private void OnEventClearAll(object sender, EventArgs e)
        {
            var local = EventClearAll;
            if (local == null)
            {
                return;
            }
            local(sender, e);
        }

        private void OnEventBlackList(object sender, EventArgs e)
        {
            var local = EventBlackList;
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
		private WGButton btnSet;
        private WGLabel labNotification;
        private WGPanel pnlSet;
        private WGButton btnClearAll;
        private WGButton btnBlackList;
        private WGCustomListBox clbMsg;
        private WGLabel labInfo;
        private WGImage imgMsg;

		private void InitializeComponent()
		{
            this.btnSet = new WGButton();
            this.labNotification = new WGLabel();
            this.pnlSet = new WGPanel();
            this.btnClearAll = new WGButton();
            this.btnBlackList = new WGButton();
            this.clbMsg = new WGCustomListBox();
            this.labInfo = new WGLabel();
            this.imgMsg = new WGImage();
            this.pnlSet.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.imgMsg)).BeginInit();
            this.SuspendLayout();
            // 
            // btnSet
            // 
            this.btnSet.BackgroundSkin = "btnMore";
            this.btnSet.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnSet.Location = new WGLPoint(237, 15);
            this.btnSet.Name = "btnSet";
            this.btnSet.Size = new WGLSize(24, 24);
            this.btnSet.TabIndex = 9;
            this.btnSet.Click += new EventHandler(btnSet_Click);
            // 
            // labNotification
            // 
            this.labNotification.AutoSize = true;
            this.labNotification.Font = new System.Drawing.Font("Tahoma", 10.5F, System.Drawing.FontStyle.Bold);
            this.labNotification.Location = new WGLPoint(20, 22);
            this.labNotification.Name = "labNotification";
            this.labNotification.Size = new WGLSize(87, 17);
            this.labNotification.TabIndex = 10;
            this.labNotification.Text = "Notification";
            // 
            // pnlSet
            // 
            this.pnlSet.BackgroundSkin = "imgSetDialog";
            this.pnlSet.GControls.Add(this.btnClearAll);
            this.pnlSet.GControls.Add(this.btnBlackList);
            this.pnlSet.Location = new WGLPoint(131, 22);
            this.pnlSet.Name = "pnlSet";
            this.pnlSet.Size = new WGLSize(142, 92);
            this.pnlSet.Visible = false;
            this.pnlSet.Leave += new EventHandler(pnlSet_Leave);
            // 
            // btnClearAll
            // 
            this.btnClearAll.BackgroundSkin = "btnSetBtnBg";
            this.btnClearAll.ContentLayout = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnClearAll.GlyphSkin = "btnSetClear";
            this.btnClearAll.Location = new WGLPoint(12, 12);
            this.btnClearAll.Name = "btnClearAll";
            this.btnClearAll.Size = new WGLSize(118, 32);
            this.btnClearAll.TabIndex = 1;
            this.btnClearAll.Text = "Clear All";
            this.btnClearAll.Click += new EventHandler(btnClearAll_Click);
            // 
            // btnBlackList
            // 
            this.btnBlackList.BackgroundSkin = "btnSetBtnBg";
            this.btnBlackList.ContentLayout = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnBlackList.GlyphSkin = "btnSetBlacklist";
            this.btnBlackList.Location = new WGLPoint(12, 44);
            this.btnBlackList.Name = "btnBlackList";
            this.btnBlackList.Size = new WGLSize(118, 32);
            this.btnBlackList.TabIndex = 2;
            this.btnBlackList.Text = "Blacklist";
            this.btnBlackList.Click += new EventHandler(btnBlackList_Click);
            // 
            // clbMsg
            // 
            this.clbMsg.BackColor = System.Drawing.Color.Transparent;
            this.clbMsg.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.clbMsg.Dock = System.Windows.Forms.DockStyle.Top;
            this.clbMsg.DockWithMargin = true;
            this.clbMsg.Location = new WGLPoint(0, 50);
            this.clbMsg.Margin = new System.Windows.Forms.Padding(0, 50, 0, 0);
            this.clbMsg.Name = "clbMsg";
            this.clbMsg.Size = new WGLSize(280, 333);
            this.clbMsg.TabStop = true;
            // 
            // labInfo
            // 
            this.labInfo.AutoHeight = true;
            this.labInfo.Font = new System.Drawing.Font("Tahoma", 9F);
            this.labInfo.ForeColor = WGColor.FromArgb(((int)(((byte)(100)))), ((int)(((byte)(100)))), ((int)(((byte)(110)))));
            this.labInfo.Location = new WGLPoint(12, 262);
            this.labInfo.MaximumSize = new WGLSize(256, 0);
            this.labInfo.Name = "labInfo";
            this.labInfo.Size = new WGLSize(256, 28);
            this.labInfo.TabIndex = 25;
            this.labInfo.Text = "No new notification messages are currently being received";
            this.labInfo.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // imgMsg
            // 
            this.imgMsg.Location = new WGLPoint(47, 93);
            this.imgMsg.Name = "imgMsg";
            this.imgMsg.Size = new WGLSize(186, 140);
            this.imgMsg.SkinName = "ImgWillCome";
            this.imgMsg.TabIndex = 24;
            // 
            // NMsgListPage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.GControls.Add(this.clbMsg);
            this.GControls.Add(this.btnSet);
            this.GControls.Add(this.labNotification);
            this.GControls.Add(this.pnlSet);
            this.GControls.Add(this.imgMsg);
            this.GControls.Add(this.labInfo);
            this.Name = "NMsgListPage";
            this.Size = new WGLSize(280, 383);
            this.pnlSet.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.imgMsg)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
		}
	}
}
