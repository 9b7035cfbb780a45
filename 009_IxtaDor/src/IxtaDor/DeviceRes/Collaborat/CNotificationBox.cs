/*
 * Shows a dialog listing the connected device's muted apps, one NotificationListItem each, and on
 * Save takes every item switched on off the device's notification blacklist. The Load handler
 * fills the list from device.AppDic only when CollaboratMainForm.SocketDevice is online. It also
 * stores that device in a field, which btnSave_Click later uses to send one RemoveFromBlackList
 * call per switched-on item. Save then tracks the joined package names through SensorsHelper and
 * closes the form.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;
using System.Drawing;
using System.IO;
using WUL.Ctrls;
using IxtaDor.Util;

namespace IxtaDor.DeviceRes.Collaborat
{
    /// <summary>
    /// notification blacklist box
    /// </summary>
    public partial class CNotificationBox : GHostForm
    {
        /// <summary>
        /// Set only by the Load handler, and only when the shared socket device is online;
        /// btnSave_Click uses it without setting it again.
        /// </summary>
        private ZALRELIN.Device.IMobileSocketDevice device = null;

        #region 构造

        /// <summary>
        /// initialize
        /// </summary>
        public CNotificationBox()
        {
            InitializeComponent();
        }

        #endregion

        #region 加载

        private void CNotificationBox_Load(object sender, EventArgs e)
        {
            if (CollaboratMainForm.SocketDevice != null && CollaboratMainForm.SocketDevice.Connection.IsOnline)
            {
                device = CollaboratMainForm.SocketDevice as ZALRELIN.Device.IMobileSocketDevice;

                foreach (var item in device.AppDic)
                {
                    // Only muted apps get a row; unmuted apps in AppDic are skipped, so an empty
                    // list means no app is muted.
                    if (item.Value.MuteFlg == true)
                    {
                        NotificationListItem listItem = new NotificationListItem();
                        listItem.PackageName = item.Value.PackageName;
                        listItem.AppName = item.Value.Name;
                        // A missing or empty icon path leaves the row without an icon and only
                        // writes a trace message; the row is still added.
                        if (!string.IsNullOrEmpty(item.Value.IconPath)&& File.Exists(item.Value.IconPath))
                        {
                            listItem.AppIcon= Image.FromFile(item.Value.IconPath);
                        }
                        else
                        {
                            Trace.Write("CNotificationBox_Load Error : The AppIcon file does not exist!");
                        }
                        // Only muted apps reach this point, so every row starts switched off; the
                        // user switches a row on to unmute that app.
                        listItem.IsOpen = !item.Value.MuteFlg;
                        listItem.EventSwitch += AppItem_EventSwitch;
                        this.clbAppListItmes.GControls.Add(listItem);
                    }
                }
            }
        }

        private void AppItem_EventSwitch(object sender,EventArgs e)
        {
            
        }
        private void btnSave_Click(object sender, EventArgs e)
        {
            // This event is tracked on every click, even when the device is offline.
            SensorsHelper.TrackerEvent("PM_Notifi_Blacklist_Click_Save");

            // When the device is offline, nothing is removed from the blacklist and the form stays
            // open.
            if (CollaboratMainForm.SocketDevice != null && CollaboratMainForm.SocketDevice.Connection.IsOnline)

            {
                string appNameStr = string.Empty;
                foreach (var item in this.clbAppListItmes.GControls)
                {
                    var it = item as NotificationListItem;
                    if (it.IsOpen)
                    {
                        if (it.IsOpen)
                        {
                            device.NoticeManager.RemoveFromBlackList(it.PackageName);
                        }
                        // Names are joined with a trailing comma; for example, packages a and b
                        // give "a,b,", which the next step trims to "a,b".
                        appNameStr = appNameStr +  it.PackageName + ",";
                    }
                }
                //去除最后一个 ,
                if (!string.IsNullOrEmpty(appNameStr))
                {
                    appNameStr = appNameStr.Substring(0, appNameStr.Length - 1);
                    // This second event, carrying the names, is tracked only if at least one row
                    // was switched on.
                    SensorsHelper.TrackerEvent("PM_Notifi_Blacklist_Click_Save", "App_Name", appNameStr);
                }
                Close();
            }
        }
        #endregion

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
            this.labInfo = new WUL.Ctrls.GLabel();
            this.clbAppListItmes = new WUL.Ctrls.GCustomListBox();
            this.pnl = new WUL.Ctrls.GPanel();
            this.btnSave = new WUL.Ctrls.GButton();
            this.pnl.SuspendLayout();
            this.SuspendLayout();
            // 
            // labInfo
            // 
            this.labInfo.AutoSize = true;
            this.labInfo.Font = new Font("Tahoma", 10.5F);
            this.labInfo.Location = new System.Drawing.Point(24, 0);
            this.labInfo.Name = "labInfo";
            this.labInfo.Size = new Size(160, 17);
            this.labInfo.TabIndex = 2;
            this.labInfo.Text = "Turn on app notifications";
            // 
            // clbAppListItmes
            // 
            this.clbAppListItmes.BorderStyle = BorderStyle.None;
            this.clbAppListItmes.Location = new System.Drawing.Point(0, 20);
            this.clbAppListItmes.Name = "clbAppListItmes";
            this.clbAppListItmes.Size = new Size(360, 301);
            this.clbAppListItmes.TabStop = true;
            // 
            // pnl
            // 
            this.pnl.GControls.Add(this.btnSave);
            this.pnl.Location = new System.Drawing.Point(0, 322);
            this.pnl.Margin = new System.Windows.Forms.Padding(0);
            this.pnl.Name = "pnl";
            this.pnl.Size = new Size(360, 40);
            // 
            // btnSave
            // 
            this.btnSave.AutoSize = true;
            this.btnSave.BackgroundSkin = "Feedback_btnSubmit";
            this.btnSave.Dock = DockStyle.Right;
            this.btnSave.DockWithMargin = true;
            this.btnSave.Font = new Font("Tahoma", 10.5F);
            this.btnSave.ForeColor = Color.White;
            this.btnSave.Location = new System.Drawing.Point(259, 8);
            this.btnSave.Margin = new System.Windows.Forms.Padding(0, 8, 24, 0);
            this.btnSave.MaximumSize = new Size(0, 32);
            this.btnSave.MinimumSize = new Size(77, 32);
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = new Size(77, 32);
            this.btnSave.Text = "Save";
            this.btnSave.Click += new EventHandler(btnSave_Click);
            // 
            // CNotificationBox
            // 
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.ClientSize = new Size(360, 370);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.FullSkin = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.GControls.Add(this.labInfo);
            this.GControls.Add(this.clbAppListItmes);
            this.GControls.Add(this.pnl);
            this.Name = "CNotificationBox";
            this.ShowInTaskbar = false;
            this.SkinName = "FormMbox";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Load += new EventHandler(this.CNotificationBox_Load);
            this.pnl.ResumeLayout(false);
            this.pnl.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion
        #region 控件

        /// <summary>
        /// Disposed in Dispose when present; it stays null here because InitializeComponent never
        /// creates it.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private GLabel labInfo;
        private GCustomListBox clbAppListItmes;
        private GPanel pnl;
        private GButton btnSave;
        #endregion
    }
}
