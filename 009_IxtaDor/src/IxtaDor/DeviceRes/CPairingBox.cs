/*
 * Shows a modal pairing dialog around a caller-supplied bitmap, which is stored, put on screen
 * when the form loads, and can be replaced later through UndateImage. Completed closes with OK
 * only when CollaboratMainForm.SocketDevice exists and its connection reports online; otherwise
 * the dialog stays open.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace IxtaDor.DeviceRes
{
    public class CPairingBox : WUL.Ctrls.GHostForm
    {
        private Bitmap bitmap;
        private IContainer components;
        private WUL.Ctrls.GLabel labText;
        private WUL.Ctrls.GLabel labInfo;
        private WUL.Ctrls.GImage imgImage;
        private WUL.Ctrls.GButton btnCompleted;
        private WUL.Ctrls.GLabel labTips;
        private WUL.Ctrls.GImage imgIcon;

        public CPairingBox(Bitmap bitmap)
        {
            InitializeComponent();
            this.bitmap = bitmap;
        }

        private void CPairingBox_Load(object sender, EventArgs e)
        {
            this.imgImage.Image = this.bitmap;
            Util.SensorsHelper.TrackerEvent("FoneM_Collaborat_RePair_Popup", "RePair_Completed_Source", "Auto-detect_RePair_Completed");
        }

        /// <summary>
        /// Updates the stored field as well as the image control, so a call made before Load is
        /// still what Load displays.
        /// </summary>
        public void UndateImage(Bitmap bitmap)
        {
            this.SafeInvoke(new MethodInvoker(delegate
            {
                this.bitmap = bitmap;
                this.imgImage.Image = this.bitmap;
            }));
        }

        private void btnCompleted_Click(object sender, EventArgs e)
        {
            if (CollaboratMainForm.SocketDevice != null)
            {
                if (CollaboratMainForm.SocketDevice.Connection.IsOnline)
                {
                    Util.SensorsHelper.TrackerEvent("FoneM_Collaborat_RePair_Complete", "RePair_Completed_Source", "Auto-detect_RePair_Completed");
                    DialogResult = DialogResult.OK;
                   this.Close();
                }
                else
                {
                    // When the device is offline, an error notice opens modally over
                    // Program.MainForm and this dialog stays open for another try.
                    new CMessageBox2(WUL.Localization.ML.GetText("INF_CollaboratMsg1", "Pairing failed! Please check if your computer and phone are under the same WiFi and try pairing again")).ShowDialog(Program.MainForm);
                }
            }
            else
            {
                // With no socket device the result is None, which keeps a modal form open.
                DialogResult = DialogResult.None;
            }
        }

        private void labTips_LocationChanged(object sender, EventArgs e)
        {
            // Keeps imgIcon 21 pixels left of labTips at the same Y: a label at (136, 362) puts
            // the icon at (115, 362).
            Point point = this.labTips.Location;
            this.imgIcon.Location = new Point(point.X - 21, point.Y);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.labText = new WUL.Ctrls.GLabel();
            this.labInfo = new WUL.Ctrls.GLabel();
            this.imgImage = new WUL.Ctrls.GImage();
            this.btnCompleted = new WUL.Ctrls.GButton();
            this.labTips = new WUL.Ctrls.GLabel();
            this.imgIcon = new WUL.Ctrls.GImage();
            ((ISupportInitialize)(this.imgImage)).BeginInit();
            ((ISupportInitialize)(this.imgIcon)).BeginInit();
            this.SuspendLayout();
            // 
            // labText
            // 
            this.labText.Font = new Font("Tahoma", 13.5F, FontStyle.Bold);
            this.labText.ForeColor = Color.FromArgb(35, 35, 38);
            this.labText.Location = new Point(0, 10);
            this.labText.Name = "labText";
            this.labText.Size = new Size(560, 25);
            this.labText.TabIndex = 8;
            this.labText.Text = "Pairing your phone with PC";
            this.labText.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // labInfo
            // 
            this.labInfo.Font = new Font("Tahoma", 10.5F);
            this.labInfo.Location = new Point(0, 42);
            this.labInfo.Name = "labInfo";
            this.labInfo.Padding = new Padding(24, 0, 24, 0);
            this.labInfo.Size = new Size(560, 38);
            this.labInfo.TabIndex = 11;
            this.labInfo.TabStop = true;
            this.labInfo.Text = "1. Open the Dr.Fone App, click the tab —— File Transfer\r\n2. Follow the directions on the app, scan the provided QR code";
            this.labInfo.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // imgImage
            // 
            this.imgImage.Location = new Point(200, 104);
            this.imgImage.Name = "imgImage";
            this.imgImage.Size = new Size(160, 160);
            this.imgImage.SizeMode = PictureBoxSizeMode.StretchImage;
            this.imgImage.TabIndex = 9;
            // 
            // btnCompleted
            // 
            this.btnCompleted.BackgroundSkin = "btnPrimary";
            this.btnCompleted.Font = new Font("Tahoma", 12F);
            this.btnCompleted.Location = new Point(200, 298);
            this.btnCompleted.Name = "btnCompleted";
            this.btnCompleted.Size = new Size(160, 40);
            this.btnCompleted.TabIndex = 10;
            this.btnCompleted.Text = "Completed";
            this.btnCompleted.Click += new EventHandler(this.btnCompleted_Click);
            // 
            // labTips
            // 
            this.labTips.AutoEllipsis = true;
            this.labTips.AutoSize = true;
            this.labTips.Font = new Font("Tahoma", 9.5F);
            this.labTips.ForeColor = Color.FromArgb(102, 102, 102);
            this.labTips.Location = new Point(136, 362);
            this.labTips.Name = "labTips";
            this.labTips.Size = new Size(345, 16);
            this.labTips.TabIndex = 45;
            this.labTips.Text = "Please keep your phone and computer under the same wifi";
            this.labTips.TextAlign = ContentAlignment.MiddleCenter;
            this.labTips.LocationChanged += new EventHandler(this.labTips_LocationChanged);
            // 
            // imgIcon
            // 
            this.imgIcon.Location = new Point(114, 352);
            this.imgIcon.Name = "imgIcon";
            this.imgIcon.Size = new Size(16, 16);
            this.imgIcon.SkinName = "ImgTipsIcon";
            this.imgIcon.TabIndex = 44;
            // 
            // CPairingBox
            // 
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.ClientSize = new Size(560, 448);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.FullSkin = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.GControls.Add(this.labText);
            this.GControls.Add(this.labInfo);
            this.GControls.Add(this.imgImage);
            this.GControls.Add(this.btnCompleted);
            this.GControls.Add(this.labTips);
            this.GControls.Add(this.imgIcon);
            this.Name = "CPairingBox";
            this.ShowInTaskbar = false;
            this.SkinName = "FormMbox";
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = " ";
            this.Load += new EventHandler(this.CPairingBox_Load);
            ((ISupportInitialize)(this.imgImage)).EndInit();
            ((ISupportInitialize)(this.imgIcon)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
