/*
 * Shows a wizard step that waits for the connected phone to grant file permission and then raises
 * EventDone. On load it checks the shared CollaboratMainForm.SocketDevice once and subscribes to
 * its device-info updates. Each update, or a click on Done, checks HasFilePermission again. When
 * the device is online but permission is missing, a click shows a message box instead.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using WUL.Localization;

namespace IxtaDor.DeviceRes
{
    [ToolboxItem(true)]
    public class CollaboratSteps5 : WUL.Ctrls.GUserControl
    {
        private System.ComponentModel.IContainer components;
        private WUL.Ctrls.GLabel labText;
        private WUL.Ctrls.GLabel labInfo;
        private WUL.Ctrls.GImage imgImage;
        private WUL.Ctrls.GButton btnDone;

        public event EventHandler EventDone;

        public CollaboratSteps5()
        {
            InitializeComponent();
        }

        private void CollaboratSteps5_Load(object sender, EventArgs e)
        {
            Util.SensorsHelper.TrackerEvent("FoneM_WC_Access_Permission");

            if (CollaboratMainForm.SocketDevice != null && CollaboratMainForm.SocketDevice.Connection.IsOnline)
            {
                ZALRELIN.Device.IMobileSocketDevice socketDevice = CollaboratMainForm.SocketDevice as ZALRELIN.Device.IMobileSocketDevice;
                // Removing the handler before adding it keeps at most one subscription if Load
                // runs again.
                socketDevice.DeviceInfoUpdate -= new EventHandler(dev_DeviceInfoUpdate);
                socketDevice.DeviceInfoUpdate += new EventHandler(dev_DeviceInfoUpdate);

                // If permission is already granted at load, the step completes at once without
                // waiting for an update.
                if (socketDevice.HasFilePermission)
                {
                    Util.SensorsHelper.TrackerEvent("FoneM_WC_Permission_Allowed", "Permission_Allowed_Source", "Auto_detect_Permission_Completed");
                    OnEventDone(this, null);
                }
            }
        }

        /// <summary>
        /// Reads the shared CollaboratMainForm.SocketDevice rather than the sender, and checks only
        /// the permission, not the connection state.
        /// </summary>
        private void dev_DeviceInfoUpdate(object sender, EventArgs e)
        {
            ZALRELIN.Device.IMobileSocketDevice socketDevice = CollaboratMainForm.SocketDevice as ZALRELIN.Device.IMobileSocketDevice;
            if (socketDevice.HasFilePermission)
            {
                Util.SensorsHelper.TrackerEvent("FoneM_WC_Permission_Allowed", "Permission_Allowed_Source", "Auto_detect_Permission_Completed");
                // SafeInvoke routes EventDone subscribers onto the control's thread, matching the
                // Load and Click paths, which already run there.
                this.SafeInvoke(new MethodInvoker(() => 
                {
                    OnEventDone(this, null);
                }));
            }
            return;
        }

        private void btnDone_Click(object sender, EventArgs e)
        {
            // When the device is missing or offline, the click does nothing.
            if (CollaboratMainForm.SocketDevice != null && CollaboratMainForm.SocketDevice.Connection.IsOnline)
            {
                ZALRELIN.Device.IMobileSocketDevice socketDevice = CollaboratMainForm.SocketDevice as ZALRELIN.Device.IMobileSocketDevice;
                if (socketDevice.HasFilePermission)
                {
                    Util.SensorsHelper.TrackerEvent("FoneM_WC_Permission_Allowed", "Permission_Allowed_Source", "Click_Permission_Done");
                    OnEventDone(sender, e);
                }
                else
                {
                    Util.SensorsHelper.TrackerEvent("FoneM_WC_Permission_Failed_Popup");

                    CMessageBox2 cMessageBox = new CMessageBox2(ML.GetText("INF_CollaboratMsg2", "Please authorize Dr. Fone mobile to access your files on your phone"));
                    // The dialog is modal over Program.MainForm, and the step stays on screen so
                    // the user can press Done again.
                    cMessageBox.ShowDialog(Program.MainForm);
                }
            }
        }

        private void OnEventDone(object sender, EventArgs e)
        {
            // Copying the delegate to a local keeps the null check and the call on the same
            // instance, even if a subscriber detaches in between.
            EventHandler handler = EventDone;
            if (handler != null)
            {
                handler(sender, e);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the 850x543 DPI-scaled layout and wires both Load and btnDone.Click, which the
        /// handlers above rely on.
        /// </summary>
        private void InitializeComponent()
        {
            this.labText = new WUL.Ctrls.GLabel();
            this.labInfo = new WUL.Ctrls.GLabel();
            this.imgImage = new WUL.Ctrls.GImage();
            this.btnDone = new WUL.Ctrls.GButton();
            ((System.ComponentModel.ISupportInitialize)(this.imgImage)).BeginInit();
            this.SuspendLayout();
            // 
            // labText
            // 
            this.labText.Font = new System.Drawing.Font("Tahoma", 13.5F, System.Drawing.FontStyle.Bold);
            this.labText.ForeColor = System.Drawing.Color.FromArgb(35, 35, 38);
            this.labText.Location = new System.Drawing.Point(3, 40);
            this.labText.Name = "labText";
            this.labText.Size = new System.Drawing.Size(844, 25);
            this.labText.TabIndex = 8;
            this.labText.Text = "Turn on permissions";
            this.labText.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // labInfo
            // 
            this.labInfo.Font = new System.Drawing.Font("Tahoma", 10.5F);
            this.labInfo.Location = new System.Drawing.Point(115, 71);
            this.labInfo.Name = "labInfo";
            this.labInfo.Padding = new System.Windows.Forms.Padding(24, 0, 24, 0);
            this.labInfo.Size = new System.Drawing.Size(619, 38);
            this.labInfo.TabIndex = 9;
            this.labInfo.Text = "We only need a few permissions to transfer files between your computer and your phone, please check the request on your phone";
            this.labInfo.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // imgImage
            // 
            this.imgImage.Location = new System.Drawing.Point(293, 142);
            this.imgImage.Name = "imgImage";
            this.imgImage.Size = new System.Drawing.Size(264, 187);
            this.imgImage.SkinName = "ImgCGuide5";
            this.imgImage.TabIndex = 6;
            // 
            // btnDone
            // 
            this.btnDone.BackgroundSkin = "btnPrimary";
            this.btnDone.Font = new System.Drawing.Font("Tahoma", 12F);
            this.btnDone.Location = new System.Drawing.Point(345, 412);
            this.btnDone.Name = "btnDone";
            this.btnDone.Size = new System.Drawing.Size(160, 40);
            this.btnDone.TabIndex = 7;
            this.btnDone.Text = "Done";
            this.btnDone.Click += new System.EventHandler(this.btnDone_Click);
            // 
            // CollaboratSteps5
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.GControls.Add(this.btnDone);
            this.GControls.Add(this.imgImage);
            this.GControls.Add(this.labInfo);
            this.GControls.Add(this.labText);
            this.Name = "CollaboratSteps5";
            this.Size = new System.Drawing.Size(850, 543);
            this.Load += new System.EventHandler(this.CollaboratSteps5_Load);
            ((System.ComponentModel.ISupportInitialize)(this.imgImage)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
