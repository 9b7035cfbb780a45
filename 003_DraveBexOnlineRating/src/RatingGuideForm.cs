/*
 * Shows a rating prompt with two clickable images: one opens a review page, the other a support
 * page. It reads and updates the shared RatingConfig singleton. OnLoad uses OperationStatus to
 * decide whether only the help choice is offered, then resets it to 0 and stamps
 * LastShowRatingFormTime. Each image click sets HasRated and IsPraise (1 for good, 2 for help).
 * OnFormClosing reports "Close" only while HasRated is still false. Every event goes to GATracker
 * under "User_Review", labelled "FinishedReview" or "UnfinishedReview" according to the load-time
 * decision.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using WUL.Ctrls;
using ZALRELIN.Common;
using WUL.Localization;
using Syromex.DraveBex.Common.GATracker;
using Syromex.CBS;
using Syromex.DraveBex.Common.MsgBox;
using System.Threading;

namespace DraveBex.OnlineRating {
    public class RatingGuideForm : GHostForm
    {
        /// <summary>
        /// Set once in OnLoad; it picks the "UnfinishedReview" versus "FinishedReview" label for
        /// the help and close events.
        /// </summary>
        bool isOnlyShowHelpIcon = false;
        private IContainer components;

        #region 控件
        GPanel pnlLeft;
        GImage imgLeft;
        GLabel lbLeft;
        GPanel pnlRight;
        GImage imgRight;
        GLabel lbRight;
        GLabel lbTitle;
        #endregion

        public RatingGuideForm() {
            InitializeComponent();
        }

        protected override void OnLanguageChanged(EventArgs args) {
            base.OnLanguageChanged(args);
            this.Text = ML.GetText("DF_RatingForm_Title", "dr.fone Reviews");
            this.lbTitle.Text = ML.GetText("DF_RatingGuideTitle", "Did drfone help you solve the problem?");
            this.lbLeft.Text = ML.GetText("DF_GreatRating_Title", "It solved the problem, good job!");
            this.lbRight.Text = ML.GetText("DF_PoorRating_Title", "It didn't work, I need help.");
        }

        protected override void OnLoad(EventArgs e) {
            base.OnLoad(e);
            RatingConfig conf = RatingConfig.GetInstance();
            // Any status other than 1 hides the positive choice and centres the 250-wide help
            // panel. Left becomes (Width-250)/2, where Width is the form's outer width including
            // borders, not the 530-pixel client width.
            if (conf.OperationStatus != 1)
            {
                isOnlyShowHelpIcon = true;
                pnlLeft.Visible = false;
                pnlRight.Left = (this.Width - pnlRight.Width) / 2;
            }
            // The status is cleared and the show time recorded on every load, whichever layout was
            // chosen.
            conf.OperationStatus = 0;
            conf.LastShowRatingFormTime = DateTime.Now;
            GATracker.Instance.TrackEvent("User_Review", isOnlyShowHelpIcon ? "UnfinishedReview" : "FinishedReview", "FormShown");            
        }
        /// <summary>
        /// 反馈好评事件
        /// </summary>
        private void imgLeft_Click(object sender, EventArgs e) {
            // Always labelled "FinishedReview", because this image sits in the panel hidden by the
            // help-only layout.
            GATracker.Instance.TrackEvent("User_Review", "FinishedReview", "Good");
            RatingConfig.GetInstance().HasRated = true;
            RatingConfig.GetInstance().IsPraise = 1;
            // A non-empty value from CustomizeClient wins; null or empty falls back to the fixed
            // redirect address.
            string url = CustomizeClient.StringInfo("OnlineRatingPage");
            if (string.IsNullOrEmpty(url))
            {
                url = "http://cbs.redirect.example/go.php?m=ck&pid=3360&num=51";
            }
            FileUtils.OpenUrl(url, true);
            //产品启动可能会非常快的情况，就会导致评价界面还没有打开，产品已经启动了，
            //为了更好的体验，所以需要稍耽误一下，不然突然蹦出一个软件界面窗口，给人感觉反应不过来……
            Thread.Sleep(200);
            // HasRated is already true here, so the OnFormClosing triggered by Close reports no
            // "Close" event.
            this.Close();
        }
        /// <summary>
        /// 有问题反馈事件
        /// </summary>
        private void imgRight_Click(object sender, EventArgs e) {
            GATracker.Instance.TrackEvent("User_Review", isOnlyShowHelpIcon ? "UnfinishedReview" : "FinishedReview", "Help");
            RatingConfig.GetInstance().HasRated = true;
            RatingConfig.GetInstance().IsPraise = 2;
            // Same fallback rule as the review page: an empty support page from CustomizeClient is
            // replaced by the fixed address.
            string url = CustomizeClient.SupportPage;
            if (string.IsNullOrEmpty(url))
            {
                url = "https://support.app-vendor.example/support/";
            }
            FileUtils.OpenUrl(url, true);
            //产品启动可能会非常快的情况，就会导致评价界面还没有打开，产品已经启动了，
            //为了更好的体验，所以需要稍耽误一下，不然突然蹦出一个软件界面窗口，给人感觉反应不过来……
            Thread.Sleep(200);
            this.Close();
        }

        protected override void OnFormClosing(FormClosingEventArgs e) {
            base.OnFormClosing(e);
            // HasRated is read from the shared config, so the event is skipped whenever it is
            // already true, including right after either image click.
            if (!RatingConfig.GetInstance().HasRated) {
                GATracker.Instance.TrackEvent("User_Review", isOnlyShowHelpIcon ? "UnfinishedReview" : "FinishedReview", "Close");
                Thread.Sleep(500);
            }
        }

        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region InitializeComponent
        /// <summary>
        /// Lays out a 530x343 client area with the title on top and two 250x200 panels at x=12 and
        /// x=268, leaving a 6-pixel gap. Each 120x120 image sits at x=65, which is (250-120)/2, so
        /// it is centred above its caption.
        /// </summary>
        private void InitializeComponent() {
            this.pnlLeft = new WUL.Ctrls.GPanel();
            this.imgLeft = new WUL.Ctrls.GImage();
            this.lbLeft = new WUL.Ctrls.GLabel();
            this.pnlRight = new WUL.Ctrls.GPanel();
            this.imgRight = new WUL.Ctrls.GImage();
            this.lbRight = new WUL.Ctrls.GLabel();
            this.lbTitle = new WUL.Ctrls.GLabel();
            this.pnlLeft.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.imgLeft)).BeginInit();
            this.pnlRight.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.imgRight)).BeginInit();
            this.SuspendLayout();
            // 
            // pnlLeft
            // 
            this.pnlLeft.GControls.Add(this.imgLeft);
            this.pnlLeft.GControls.Add(this.lbLeft);
            this.pnlLeft.Location = new System.Drawing.Point(12, 108);
            this.pnlLeft.Name = "pnlLeft";
            this.pnlLeft.Size = new System.Drawing.Size(250, 200);
            // 
            // imgLeft
            // 
            this.imgLeft.Cursor = System.Windows.Forms.Cursors.Hand;
            this.imgLeft.Location = new System.Drawing.Point(65, 2);
            this.imgLeft.Name = "imgLeft";
            this.imgLeft.Size = new System.Drawing.Size(120, 120);
            this.imgLeft.SkinName = "LeftImg";
            this.imgLeft.Click += new System.EventHandler(this.imgLeft_Click);
            // 
            // lbLeft
            // 
            this.lbLeft.Font = new System.Drawing.Font("Tahoma", 9.5F);
            this.lbLeft.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(80)))), ((int)(((byte)(80)))), ((int)(((byte)(80)))));
            this.lbLeft.Location = new System.Drawing.Point(0, 137);
            this.lbLeft.Name = "lbLeft";
            this.lbLeft.Size = new System.Drawing.Size(250, 60);
            this.lbLeft.Text = "It solved the problem, good job!";
            this.lbLeft.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // pnlRight
            // 
            this.pnlRight.GControls.Add(this.imgRight);
            this.pnlRight.GControls.Add(this.lbRight);
            this.pnlRight.Location = new System.Drawing.Point(268, 108);
            this.pnlRight.Name = "pnlRight";
            this.pnlRight.Size = new System.Drawing.Size(250, 200);
            // 
            // imgRight
            // 
            this.imgRight.Cursor = System.Windows.Forms.Cursors.Hand;
            this.imgRight.Location = new System.Drawing.Point(65, 2);
            this.imgRight.Name = "imgRight";
            this.imgRight.Size = new System.Drawing.Size(120, 120);
            this.imgRight.SkinName = "RightImg";
            this.imgRight.Click += new System.EventHandler(this.imgRight_Click);
            // 
            // lbRight
            // 
            this.lbRight.Font = new System.Drawing.Font("Tahoma", 9.5F);
            this.lbRight.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(80)))), ((int)(((byte)(80)))), ((int)(((byte)(80)))));
            this.lbRight.Location = new System.Drawing.Point(0, 137);
            this.lbRight.Name = "lbRight";
            this.lbRight.Size = new System.Drawing.Size(250, 60);
            this.lbRight.Text = "Recoverit recover my Files, Good job!";
            this.lbRight.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // lbTitle
            // 
            this.lbTitle.Font = new System.Drawing.Font("Tahoma", 10.5F, System.Drawing.FontStyle.Bold);
            this.lbTitle.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(80)))), ((int)(((byte)(80)))), ((int)(((byte)(80)))));
            this.lbTitle.Location = new System.Drawing.Point(47, 25);
            this.lbTitle.Name = "lbTitle";
            this.lbTitle.Size = new System.Drawing.Size(437, 60);
            this.lbTitle.Text = "Recoverit recover my Files, Good job!";
            this.lbTitle.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // RatingGuideForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(530, 343);
            this.DoubleBuffered = true;
            this.Font = new System.Drawing.Font("Tahoma", 8F);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.FullSkin = true;
            this.GControls.Add(this.pnlRight);
            this.GControls.Add(this.lbTitle);
            this.GControls.Add(this.pnlLeft);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "RatingGuideForm";
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = " ";
            this.pnlLeft.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.imgLeft)).EndInit();
            this.pnlRight.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.imgRight)).EndInit();
            this.ResumeLayout(false);
        }
        #endregion
    }
}
