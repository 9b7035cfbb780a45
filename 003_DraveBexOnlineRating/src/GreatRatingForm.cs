/*
 * Shows a two-step dialog: a banner, a first panel whose button opens a web page, and a second
 * panel where the user types an email address and commits it. Loading, each button and closing
 * report an event to the GATracker singleton under the "User_Review" category. The isClickBtn flag
 * links the input handlers to OnFormClosing: once any of them has run, closing no longer reports
 * "Close". OnLanguageChanged replaces the designer's English captions with localized text.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using WUL.Ctrls;
using WUL.Localization;
using System.Text.RegularExpressions;
using Syromex.DraveBex.Common.MsgBox;
using System.Threading;
using Syromex.CBS;
using Syromex.DraveBex.Common.GATracker;
using ZALRELIN.Common;

namespace DraveBex.OnlineRating {
    public class GreatRatingForm : GHostForm {
        /// <summary>
        /// Set by both button handlers and by any edit of the email box; OnFormClosing reads it to
        /// tell a dismissal without interaction from one with it.
        /// </summary>
        bool isClickBtn = false;
        private IContainer components;

        #region 控件
        GImage imgBanner;
        GPanel pnlStep1;
        GLabel lbStep1Tip;
        GLabel lbStep1;
        GButton btnReview;
        GPanel pnlStep2;
        GLabel lbStep2Tip;
        GLabel lbStep2;
        GEdit editEmail;
        GButton btnCommit;
        GImage imgEmail;
        GLabel lbEmailError;
        #endregion

        public GreatRatingForm() {
            InitializeComponent();
        }

        /// <summary>
        /// Each caption is looked up by key through ML, and the English literal is used when no
        /// translation is found.
        /// </summary>
        protected override void OnLanguageChanged(EventArgs args)
        {
            base.OnLanguageChanged(args);
            this.lbStep1.Text = ML.GetText("DF_RatingStep1", "Step 1");
            this.lbStep1Tip.Text = ML.GetText("DF_RatingStep1_Tip", "Could you please give us a good review on Trustpilot?");
            this.btnReview.Text = ML.GetText("DF_Review_Btn", "Go to Review");
            this.lbStep2.Text = ML.GetText("DF_RatingStep2", "Step 2");
            this.lbStep2Tip.Text = ML.GetText("DF_RatingStep2_Tip", "Leave your Trustpilot Email to review a $5 Amazon crad within 24 hours");
            this.editEmail.PlaceHolderText = ML.GetText("DF_InputEmail_Tip", "Your Email");
            this.btnCommit.Text = ML.GetText("DF_Commit_Btn", "Commit");
        }

        protected override void OnLoad(EventArgs e) {
            base.OnLoad(e);
            // Reports one page view each time the form loads.
            GATracker.Instance.TrackEvent("User_Review", "ReviewGift", "PageView");
        }


        private void btnReview_Click(object sender, EventArgs e) {
            isClickBtn = true;
            GATracker.Instance.TrackEvent("User_Review", "ReviewGift", "GotoReview");
            FileUtils.OpenUrl("https://www.review-gift.example/share-review-and-win.html", true);
        }

        private void btnCommit_Click(object sender, EventArgs e) {
            isClickBtn = true;
            // Empty or whitespace-only input shows the same error text as a malformed address, but
            // leaves focus and selection unchanged.
            if (string.IsNullOrEmpty(editEmail.Text.Trim())) {
                lbEmailError.Text = ML.GetText("INF_EmailInvalid", "Invalid email address");
                lbEmailError.Show();
                return;
            }
            // 邮箱格式验证
            if (!Regex.IsMatch(editEmail.Text, @"\w+([-+.']\w+)*@\w+([-.]\w+)*\.\w+([-.]\w+)*")) {
                lbEmailError.Text = ML.GetText("INF_EmailInvalid", "Invalid email address");
                lbEmailError.Show(); //显示邮箱不合法提示消息
                editEmail.Focus(); //焦点移到邮箱栏
                editEmail.SelectAll(); //全选邮箱栏数据
                return; //本次操作执行完成
            }
            GATracker.Instance.TrackEvent("User_Review", "ReviewGift", "SubmitSuccess");
            lbEmailError.Visible = false; //隐藏邮箱错误提示信息
            editEmail.Enabled = false; //禁止编辑邮箱
            btnCommit.Enabled = false; //禁止再次提交           
            // The untrimmed address is sent as the event label, with every "@" replaced by a fixed
            // token string.
            GATracker.Instance.TrackEvent("User_Review", "SubmitEmail", editEmail.Text.Replace("@", "drfone5828472f07333ba148c60c21b500at"));
            // The form closes only after MsgBox.Show returns.
            MsgBox.Show(this, ML.GetText("DF_Email_SubmitOK", "Submit Successfully!"), MsgBoxType.MBT_OK, MessageBoxIcon.Asterisk);
            this.Close();
        }

        private void editEmail_TextChanged(object sender, EventArgs e) {
            // Any edit hides a shown error, and also counts as interaction, so a later close
            // reports no "Close" event.
            isClickBtn = true;
            lbEmailError.Visible = false;
        }

        protected override void OnFormClosing(FormClosingEventArgs e) {
            base.OnFormClosing(e);
            // Only the no-interaction path tracks "Close" and then pauses the closing thread for
            // 500 ms.
            if (!isClickBtn) {
                GATracker.Instance.TrackEvent("User_Review", "ReviewGift", "Close");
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
        /// The 600x480 client area stacks the banner at y=0 (167 high), step 1 at y=167 (135 high)
        /// and step 2 at y=305 (171 high). In step 2 the email icon and the edit share position
        /// (93,84), and the edit's 24-pixel left padding keeps typed text clear of the
        /// 20-pixel-wide icon.
        /// </summary>
        private void InitializeComponent() {
            this.imgBanner = new WUL.Ctrls.GImage();
            this.pnlStep1 = new WUL.Ctrls.GPanel();
            this.lbStep1Tip = new WUL.Ctrls.GLabel();
            this.lbStep1 = new WUL.Ctrls.GLabel();
            this.btnReview = new WUL.Ctrls.GButton();
            this.pnlStep2 = new WUL.Ctrls.GPanel();
            this.lbEmailError = new WUL.Ctrls.GLabel();
            this.lbStep2Tip = new WUL.Ctrls.GLabel();
            this.lbStep2 = new WUL.Ctrls.GLabel();
            this.btnCommit = new WUL.Ctrls.GButton();
            this.editEmail = new WUL.Ctrls.GEdit();
            this.imgEmail = new WUL.Ctrls.GImage();
            ((System.ComponentModel.ISupportInitialize)(this.imgBanner)).BeginInit();
            this.pnlStep1.SuspendLayout();
            this.pnlStep2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.imgEmail)).BeginInit();
            this.SuspendLayout();
            // 
            // imgBanner
            // 
            this.imgBanner.Location = new System.Drawing.Point(0, 0);
            this.imgBanner.Name = "imgBanner";
            this.imgBanner.Size = new System.Drawing.Size(600, 167);
            this.imgBanner.SkinName = "RatingBanner";
            // 
            // pnlStep1
            // 
            this.pnlStep1.GControls.Add(this.lbStep1Tip);
            this.pnlStep1.GControls.Add(this.lbStep1);
            this.pnlStep1.GControls.Add(this.btnReview);
            this.pnlStep1.Location = new System.Drawing.Point(0, 167);
            this.pnlStep1.Name = "pnlStep1";
            this.pnlStep1.Size = new System.Drawing.Size(600, 135);
            // 
            // lbStep1Tip
            // 
            this.lbStep1Tip.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Bold);
            this.lbStep1Tip.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(80)))), ((int)(((byte)(80)))), ((int)(((byte)(80)))));
            this.lbStep1Tip.Location = new System.Drawing.Point(90, 38);
            this.lbStep1Tip.Name = "lbStep1Tip";
            this.lbStep1Tip.Size = new System.Drawing.Size(463, 40);
            this.lbStep1Tip.TabIndex = 1;
            this.lbStep1Tip.Text = "Could you please give us a good review on Trustpilot?";
            // 
            // lbStep1
            // 
            this.lbStep1.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Bold);
            this.lbStep1.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(80)))), ((int)(((byte)(80)))), ((int)(((byte)(80)))));
            this.lbStep1.Location = new System.Drawing.Point(90, -2);
            this.lbStep1.Name = "lbStep1";
            this.lbStep1.Size = new System.Drawing.Size(463, 31);
            this.lbStep1.TabIndex = 1;
            this.lbStep1.Text = "Step 1";
            this.lbStep1.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            // 
            // btnReview
            // 
            this.btnReview.AutoSize = true;
            this.btnReview.BackgroundSkin = "BlackButton";
            this.btnReview.Location = new System.Drawing.Point(93, 84);
            this.btnReview.MinimumSize = new System.Drawing.Size(180, 32);
            this.btnReview.Name = "btnReview";
            this.btnReview.Padding = new System.Windows.Forms.Padding(10, 0, 10, 0);
            this.btnReview.Size = new System.Drawing.Size(180, 32);
            this.btnReview.Text = "Go to Review";
            this.btnReview.Click += new System.EventHandler(this.btnReview_Click);
            // 
            // pnlStep2
            // 
            this.pnlStep2.GControls.Add(this.lbEmailError);
            this.pnlStep2.GControls.Add(this.lbStep2Tip);
            this.pnlStep2.GControls.Add(this.lbStep2);
            this.pnlStep2.GControls.Add(this.btnCommit);
            this.pnlStep2.GControls.Add(this.editEmail);
            this.pnlStep2.GControls.Add(this.imgEmail);
            this.pnlStep2.Location = new System.Drawing.Point(0, 305);
            this.pnlStep2.Name = "pnlStep2";
            this.pnlStep2.Size = new System.Drawing.Size(600, 171);
            // 
            // lbEmailError
            // 
            this.lbEmailError.Font = new System.Drawing.Font("Tahoma", 8F);
            this.lbEmailError.ForeColor = System.Drawing.Color.Red;
            this.lbEmailError.Location = new System.Drawing.Point(90, 125);
            this.lbEmailError.Name = "lbEmailError";
            this.lbEmailError.Size = new System.Drawing.Size(305, 38);
            this.lbEmailError.TabIndex = 1;
            this.lbEmailError.Text = "Leave your Trustpilot Email to review a $5 Amazon crad within 24 hours";
            this.lbEmailError.Visible = false;
            // 
            // lbStep2Tip
            // 
            this.lbStep2Tip.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Bold);
            this.lbStep2Tip.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(80)))), ((int)(((byte)(80)))), ((int)(((byte)(80)))));
            this.lbStep2Tip.Location = new System.Drawing.Point(90, 38);
            this.lbStep2Tip.Name = "lbStep2Tip";
            this.lbStep2Tip.Size = new System.Drawing.Size(463, 40);
            this.lbStep2Tip.TabIndex = 1;
            this.lbStep2Tip.Text = "Leave your Trustpilot Email to review a $5 Amazon crad within 24 hours";
            // 
            // lbStep2
            // 
            this.lbStep2.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Bold);
            this.lbStep2.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(80)))), ((int)(((byte)(80)))), ((int)(((byte)(80)))));
            this.lbStep2.Location = new System.Drawing.Point(90, -2);
            this.lbStep2.Name = "lbStep2";
            this.lbStep2.Size = new System.Drawing.Size(463, 31);
            this.lbStep2.TabIndex = 1;
            this.lbStep2.Text = "Step 2";
            this.lbStep2.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            // 
            // btnCommit
            // 
            this.btnCommit.AutoSize = true;
            this.btnCommit.BackgroundSkin = "BlackButton";
            this.btnCommit.Location = new System.Drawing.Point(410, 84);
            this.btnCommit.MinimumSize = new System.Drawing.Size(100, 32);
            this.btnCommit.Name = "btnCommit";
            this.btnCommit.Padding = new System.Windows.Forms.Padding(5, 0, 5, 0);
            this.btnCommit.Size = new System.Drawing.Size(100, 32);
            this.btnCommit.Text = "Commit";
            this.btnCommit.Click += new System.EventHandler(this.btnCommit_Click);
            // 
            // editEmail
            // 
            this.editEmail.AutoSize = false;
            this.editEmail.Font = new System.Drawing.Font("Tahoma", 10F);
            this.editEmail.Location = new System.Drawing.Point(93, 84);
            this.editEmail.Name = "editEmail";
            this.editEmail.Padding = new System.Windows.Forms.Padding(24, 4, 0, 0);
            this.editEmail.PlaceHolderText = "Your Email";
            this.editEmail.Size = new System.Drawing.Size(302, 32);
            this.editEmail.TabStop = true;
            this.editEmail.TextChanged += new System.EventHandler(this.editEmail_TextChanged);
            // 
            // imgEmail
            // 
            this.imgEmail.Location = new System.Drawing.Point(93, 84);
            this.imgEmail.Name = "imgEmail";
            this.imgEmail.Size = new System.Drawing.Size(20, 32);
            this.imgEmail.SkinName = "EmailIcon";
            // 
            // GreatRatingForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(600, 480);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.FullSkin = true;
            this.GControls.Add(this.imgBanner);
            this.GControls.Add(this.pnlStep2);
            this.GControls.Add(this.pnlStep1);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "GreatRatingForm";
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = " ";
            ((System.ComponentModel.ISupportInitialize)(this.imgBanner)).EndInit();
            this.pnlStep1.ResumeLayout(false);
            this.pnlStep1.PerformLayout();
            this.pnlStep2.ResumeLayout(false);
            this.pnlStep2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.imgEmail)).EndInit();
            this.ResumeLayout(false);
        }
        #endregion
    }
}
