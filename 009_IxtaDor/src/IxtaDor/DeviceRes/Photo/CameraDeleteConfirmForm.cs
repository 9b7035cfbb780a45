/*
 * Shows a modal prompt asking the user to tap Delete on the connected device, with a preview of
 * the photo. Only one dialog exists at a time: the static form field holds it while it is showing,
 * and a second ShowCameraDeletingDialog call only swaps its preview image. A 15-second timer
 * reveals the Done button, which switches to a waiting page. A user-initiated close asks for
 * confirmation first, while CloseEx or a device disconnect closes it silently with
 * DialogResult.Yes.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using System.Resources;
using System.Reflection;

using WUL.ComModelEx;
using WUL.Core;
using WUL.Ctrls;
using WUL.Core.Io;
using WUL.Localization;
using ZALRELIN.Device;
using IxtaDor.Util;
using WUL.Engine;


namespace IxtaDor.DeviceRes.Photo
{
    public class CameraDeleteConfirmForm : GHostForm
    {
        #region button event
        /// <summary>
        /// The cancel button is hidden in OnLoad. Close here still goes through the FormClosing
        /// confirmation.
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.Close();
        }
        /// <summary>
        /// Only switches the wizard to the waiting page. The dialog stays open until CloseEx, a
        /// disconnect or a confirmed close ends it.
        /// </summary>
        private void btnDone_Click(object sender, EventArgs e)
        {
            this.wizardControl.ActivePage = waitingPage;
        }
        #endregion
        /// <summary>
        /// Set only while ShowCameraDeletingDialog is blocked in ShowDialog, and reset to null when
        /// it returns.
        /// </summary>
        private static CameraDeleteConfirmForm form;
        private Timer timer;
        #region window event
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            this.FormClosing += new FormClosingEventHandler(CameraDeleteConfirmForm_FormClosing);
            if (MainForm.CurrentDevice != null)
            {
                // Removing before adding keeps one subscription even if OnLoad runs again for the
                // same device connection.
                MainForm.CurrentDevice.Connection.DisConnected -= new EventHandler(Connection_DisConnected);
                MainForm.CurrentDevice.Connection.DisConnected += new EventHandler(Connection_DisConnected);
            }


            this.lbWaiting.Text = MultiLanUtils.WaitDeletingStr;
            this.lbkeepAppRunning.Text = this.lbKeepAppRunnging2.Text = MultiLanUtils.KeepAppRunningWhenDeletingStr;
            // Overrides the designer's starting page, so the dialog always opens on the
            // tap-to-delete page.
            this.wizardControl.ActivePage = tapDeletePage;
            this.Text = ML.GetText("INF_Information", "Information");
            this.btnCancel.Text = ML.GetText("INF_Cancel", "Cancel");

            this.btnCancel.Visible = this.btnDone.Visible = false;//hide cancel and done btn

            // If no skin part exists for the active language, the skin name falls back to the
            // "ENG" prefix with the same suffix.
            SkinItemPart part = SkinEngine.LoadSkinPart(ML.ActiveLanguageId + "AuthorizeAppImgs", 9);
            this.gImage1.SkinName = (part == null ? "ENG" : ML.ActiveLanguageId) + "AuthorizeAppImgs(9)";


            timer = new Timer();
            timer.Tick += new EventHandler(timer_Tick);
            // 15000 ms is 15 seconds. The first tick stops the timer, so Done is revealed only
            // once.
            timer.Interval = 15000;//15S Authorize TimeOut
            timer.Start();
        }

        void timer_Tick(object sender, EventArgs e)
        {
            if (!this.IsDisposed)
            {
                timer.Stop();
                this.btnDone.Visible = true;//Show done btn
            }
        }

        /// <summary>
        /// Closes whichever dialog the static field holds, through CloseForm, so no confirmation
        /// question is shown.
        /// </summary>
        private void Connection_DisConnected(object sender, EventArgs e)
        {
            SafeBeginInvoke(new MethodInvoker(delegate
            {
                if (form != null)
                {
                    form.CloseForm();
                }
            }));
        }

        /// <summary>
        /// Does nothing when the file is missing. Load errors are written to Trace and leave the
        /// previous image in place. The picture is scaled to the imgPhoto control's size.
        /// </summary>
        private void SetImage(string photoPath)
        {
            try
            {
                if (File.Exists(photoPath))
                {
                    Bitmap image = new Bitmap(Image.FromFile(photoPath), this.imgPhoto.Size);
                    this.imgPhoto.Image = image;
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.Message);
                Trace.WriteLine(ex.StackTrace);
            }
        }

        #endregion
        #region 构造函数

        public CameraDeleteConfirmForm(string photoPath)
        {
            InitializeComponent();

            this.Icon = GetAppIcon();

            SetImage(photoPath);
        }

        #endregion

        #region 实现

        /// <summary>
        /// If a dialog is already open, this only replaces its photo and returns OK immediately
        /// without waiting. Otherwise it blocks until the dialog closes, clears the static field,
        /// and disposes the form on leaving the using block.
        /// </summary>
        public static DialogResult ShowCameraDeletingDialog(IWin32Window owner, string photoPath)
        {
            if (form != null)
            {
                form.SetImage(photoPath);
                return DialogResult.OK;
            }

            using (form = new CameraDeleteConfirmForm(photoPath))
            {
                DialogResult result = form.ShowDialog(owner);
                form = null;
                return result;
            }

        }

        public static void CloseEx()
        {
            if (form != null)
            {
                form.CloseForm();
            }
        }
        /// <summary>
        /// Unhooking FormClosing before Close skips the confirmation question, so the
        /// DialogResult.Yes set here reaches the caller.
        /// </summary>
        private void CloseForm()
        {
            this.DialogResult = DialogResult.Yes;

            this.FormClosing -= new FormClosingEventHandler(CameraDeleteConfirmForm_FormClosing);
            this.Hide();
            this.Close();
        }

        /// <summary>
        /// Runs for every close that still has this handler attached. Answering Yes returns Cancel
        /// to the caller; any other answer cancels the close and keeps the dialog open.
        /// </summary>
        private void CameraDeleteConfirmForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (MsgBox.ShowQuestion(MultiLanUtils.ConfirmCancelDeleteCameraStr) == DialogResult.Yes)
            {
                this.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            }
            else
            {
                e.Cancel = true;
            }
        }

        #endregion

        #region 组件初始化
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows 窗体设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.lbDeleteCameraTip = new WUL.Ctrls.GLabel();
            this.btnCancel = new WUL.Ctrls.GButton();
            this.gImage1 = new WUL.Ctrls.GImage();
            this.imgHand = new WUL.Ctrls.GImage();
            this.imgPhoto = new WUL.Ctrls.GImage();
            this.gPanel1 = new WUL.Ctrls.GPanel();
            this.wizardControl = new WUL.Ctrls.GWizardControl();
            this.tapDeletePage = new WUL.Ctrls.GWizardPage();
            this.waitingPage = new WUL.Ctrls.GWizardPage();
            this.lbkeepAppRunning = new WUL.Ctrls.GLabel();
            this.btnDone = new WUL.Ctrls.GButton();
            this.lbWaiting = new WUL.Ctrls.GLabel();
            this.imgDeleting = new WUL.Ctrls.GImage();
            this.lbKeepAppRunnging2 = new WUL.Ctrls.GLabel();
            ((System.ComponentModel.ISupportInitialize)(this.gImage1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.imgHand)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.imgPhoto)).BeginInit();
            this.gPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.wizardControl)).BeginInit();
            this.wizardControl.SuspendLayout();
            this.tapDeletePage.SuspendLayout();
            this.waitingPage.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.imgDeleting)).BeginInit();
            this.SuspendLayout();
            // 
            // lbDeleteCameraTip
            // 
            this.lbDeleteCameraTip.Font = new Font("Tahoma", 10F);
            this.lbDeleteCameraTip.Location = new Point(41, 58);
            this.lbDeleteCameraTip.Name = "lbDeleteCameraTip";
            this.lbDeleteCameraTip.Size = new Size(315, 47);
            this.lbDeleteCameraTip.Text = "Please tap Delete on your iDevice. ";
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new Point(203, 359);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(90, 30);
            this.btnCancel.Text = "Cancel";
            this.btnCancel.Visible = false;
            this.btnCancel.Click += new EventHandler(this.btnCancel_Click);
            // 
            // gImage1
            // 
            this.gImage1.Location = new Point(18, 13);
            this.gImage1.Name = "gImage1";
            this.gImage1.Size = new Size(180, 225);
            this.gImage1.SkinName = "CameraDeleteTipImg";
            // 
            // imgHand
            // 
            this.imgHand.Location = new Point(135, 188);
            this.imgHand.Name = "imgHand";
            this.imgHand.Size = new Size(80, 80);
            this.imgHand.SkinName = "ImgHand";
            // 
            // imgPhoto
            // 
            this.imgPhoto.Location = new Point(43, 75);
            this.imgPhoto.Name = "imgPhoto";
            this.imgPhoto.Size = new Size(130, 112);
            // 
            // gPanel1
            // 
            this.gPanel1.GControls.Add(this.gImage1);
            this.gPanel1.GControls.Add(this.imgHand);
            this.gPanel1.GControls.Add(this.imgPhoto);
            this.gPanel1.Location = new Point(353, 32);
            this.gPanel1.Name = "gPanel1";
            this.gPanel1.Size = new Size(233, 269);
            // 
            // wizardControl
            // 
            this.wizardControl.ActivePage = this.waitingPage;
            this.wizardControl.Dock = DockStyle.Fill;
            this.wizardControl.Location = new Point(0, 0);
            this.wizardControl.Name = "wizardControl";
            this.wizardControl.Pages.Add(this.tapDeletePage);
            this.wizardControl.Pages.Add(this.waitingPage);
            this.wizardControl.Size = new Size(625, 359);
            this.wizardControl.TabStop = true;
            // 
            // tapDeletePage
            // 
            this.tapDeletePage.GControls.Add(this.lbDeleteCameraTip);
            this.tapDeletePage.GControls.Add(this.gPanel1);
            this.tapDeletePage.GControls.Add(this.lbkeepAppRunning);
            this.tapDeletePage.GControls.Add(this.btnDone);
            this.tapDeletePage.Location = new Point(0, 0);
            this.tapDeletePage.Name = "tapDeletePage";
            this.tapDeletePage.Size = new Size(625, 359);
            this.tapDeletePage.TabStop = false;
            // 
            // waitingPage
            // 
            this.waitingPage.GControls.Add(this.lbWaiting);
            this.waitingPage.GControls.Add(this.imgDeleting);
            this.waitingPage.GControls.Add(this.lbKeepAppRunnging2);
            this.waitingPage.Location = new Point(0, 0);
            this.waitingPage.Name = "waitingPage";
            this.waitingPage.Size = new Size(640, 359);
            this.waitingPage.TabStop = false;
            // 
            // lbkeepAppRunning
            // 
            this.lbkeepAppRunning.Font = new Font("Tahoma", 10F);
            this.lbkeepAppRunning.ForeColor = Color.FromArgb(255, 90, 0);
            this.lbkeepAppRunning.Location = new Point(41, 111);
            this.lbkeepAppRunning.Name = "lbkeepAppRunning";
            this.lbkeepAppRunning.Size = new Size(315, 113);
            this.lbkeepAppRunning.Text = "Tips:\r\nWhile you add photo(s) to Camera Roll, please keep IxtaDor App open. Otherwise it may cut off the photo import!";
            // 
            // btnDone
            // 
            this.btnDone.BackgroundSkin = "BlueButton";
            this.btnDone.Location = new Point(262, 313);
            this.btnDone.Name = "btnDone";
            this.btnDone.Size = new Size(100, 30);
            this.btnDone.Text = "Done";
            this.btnDone.Click += new EventHandler(this.btnDone_Click);
            // 
            // lbWaiting
            // 
            this.lbWaiting.Font = new Font("Tahoma", 10F);
            this.lbWaiting.Location = new Point(106, 38);
            this.lbWaiting.Name = "lbWaiting";
            this.lbWaiting.Size = new Size(429, 37);
            this.lbWaiting.Text = "Deleting photos, please wait...";
            this.lbWaiting.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // imgDeleting
            // 
            this.imgDeleting.Location = new Point(260, 93);
            this.imgDeleting.Name = "imgDeleting";
            this.imgDeleting.Size = new Size(120, 120);
            this.imgDeleting.SkinName = "LoadingAnimate";
            // 
            // lbKeepAppRunnging2
            // 
            this.lbKeepAppRunnging2.Font = new Font("Tahoma", 10F);
            this.lbKeepAppRunnging2.ForeColor = Color.FromArgb(255, 90, 0);
            this.lbKeepAppRunnging2.Location = new Point(83, 238);
            this.lbKeepAppRunnging2.Name = "lbKeepAppRunnging2";
            this.lbKeepAppRunnging2.Size = new Size(475, 67);
            this.lbKeepAppRunnging2.Text = "Tips:\r\nWhile you add photo(s) to Camera Roll, please keep IxtaDor App open. Otherwise it may cut off the photo import!";
            // 
            // CameraDeleteConfirmForm
            // 
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.ClientSize = new Size(625, 359);
            this.CloseBox = false;
            this.Font = new Font("Tahoma", 9F);
            this.ForeColor = Color.FromArgb(85, 85, 85);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.FullSkin = true;
            this.GControls.Add(this.btnCancel);
            this.GControls.Add(this.wizardControl);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "CameraDeleteConfirmForm";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            ((System.ComponentModel.ISupportInitialize)(this.gImage1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.imgHand)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.imgPhoto)).EndInit();
            this.gPanel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.wizardControl)).EndInit();
            this.wizardControl.ResumeLayout(false);
            this.tapDeletePage.ResumeLayout(false);
            this.waitingPage.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.imgDeleting)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion

        #endregion

        #region 控件

        private GLabel lbDeleteCameraTip;
        private GImage gImage1;
        private GImage imgHand;
        private GImage imgPhoto;
        private GButton btnCancel;
        private GPanel gPanel1;
        private GWizardControl wizardControl;
        private GWizardPage tapDeletePage;
        private GLabel lbkeepAppRunning;
        private GWizardPage waitingPage;
        private GButton btnDone;
        private GLabel lbWaiting;
        private GImage imgDeleting;
        /// <summary>
        /// Shown on the waiting page and given the same text as lbkeepAppRunning in OnLoad.
        /// </summary>
        GLabel lbKeepAppRunnging2;
        #endregion
    }
}
