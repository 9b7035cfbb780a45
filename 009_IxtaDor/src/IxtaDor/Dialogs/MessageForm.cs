/*
 * Shows a skinned modal message box driven by the standard MessageBox options. The constructors
 * store the text, button set, icon, default button and optional captions in fields. The Load
 * handler then reads those fields through InitBoxStyle, which picks the icon and title, captions
 * and wires up to three buttons, and resizes the form before Load centers it. The first
 * constructor can show the text in a link label instead of the plain label, and it hides the
 * "don't ask again" checkbox. The second constructor shows that checkbox with a localized default
 * caption.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using IxtaDor.DeviceRes;
using IxtaDor.Util;
using WUL.Ctrls;
using WUL.Localization;

namespace IxtaDor.Dialogs
{
    internal class MessageForm : BaseForm
    {
        private const string IMG_NONE = "";
        /// <summary>
        /// These are skin names looked up by imgIcon; when a skin is not valid, InitBoxStyle falls
        /// back to the matching system icon.
        /// </summary>
        private const string IMG_INFO = "InformationIcon";
        private const string IMG_QUES = "QuestionIcon";
        private const string IMG_WARN = "WarningIcon";
        private const string IMG_ERROR = "ErrorIcon";

        /// <summary>
        /// These minimums are scaled through Global.Scale and applied only when the message text is
        /// narrower than its label.
        /// </summary>
        private const int MIN_WIDTH = 500;
        private const int MIN_HEIGHT = 200;

        private IContainer components = null;
        private GButton btn2;
        private GLabel lblMessage;
        private GButton btn3;
        private GImage imgIcon;
        private GButton btn1;
        /// <summary>
        /// Shown only by the second constructor, and only when bShowNoShow is true.
        /// </summary>
        public GCheckBox cbNoShow;
        private GLinkLabel lblHeicMessage;

        /// <summary>
        /// An empty caption field makes InitBoxStyle choose a localized caption that depends on the
        /// button set.
        /// </summary>
        private MessageBoxIcon icon = MessageBoxIcon.Information;
        private MessageBoxButtons buttons = MessageBoxButtons.OK;
        private MessageBoxDefaultButton defaultButton = MessageBoxDefaultButton.Button1;
        private string btn1Text = string.Empty;
        private string btn2Text = string.Empty;
        private string btn3Text = string.Empty;
        /// <summary>
        /// Read only in Load, so SetIsActivateMainForm has to be called before the form is shown.
        /// </summary>
        private bool isActivateMainForm = true;

        public MessageForm()
            : base()
        {
            InitializeComponent();
            Icon = GetAppIcon();

            // A taskbar button appears only when no main form exists.
            ShowInTaskbar = (Program.MainForm == null);
        }

        public MessageForm(string text, MessageBoxButtons buttons = MessageBoxButtons.OK, MessageBoxIcon icon = MessageBoxIcon.Information, MessageBoxDefaultButton defaultButton = MessageBoxDefaultButton.Button1,
            string btn1Text = "", string btn2Text = "", string btn3Text = "", bool isShowHEICBox = false) : this()
        {
            // Both labels receive the text, so visibility alone decides which one the user sees.
            if (isShowHEICBox)
            {
                lblMessage.Visible = false;
                lblHeicMessage.Visible = true;
            }
            else
            {
                lblMessage.Visible = true;
                lblHeicMessage.Visible = false;
            }
            cbNoShow.Visible = false;
            lblMessage.Text = text;
            lblHeicMessage.Text = text;
            this.buttons = buttons;
            this.icon = icon;
            this.defaultButton = defaultButton;
            this.btn1Text = btn1Text;
            this.btn2Text = btn2Text;
            this.btn3Text = btn3Text;
        }

        /// <summary>
        /// This overload leaves defaultButton at Button1 and btn3Text empty.
        /// </summary>
        public MessageForm(string text, MessageBoxButtons buttons, MessageBoxIcon icon, 
            string btn1Text = "", string btn2Text = "", string noShowText = "", bool bShowNoShow = true) : this()
        {
            cbNoShow.Visible = bShowNoShow;
            lblMessage.Text = text;
            this.buttons = buttons;
            this.icon = icon;
            this.btn1Text = btn1Text;
            this.btn2Text = btn2Text;
            cbNoShow.Text = String.IsNullOrEmpty(noShowText) ? ML.GetText("INF_NoShowAgain", "Don't ask me again") : noShowText;
        }

        private void MessageForm_Load(object sender, EventArgs e)
        {
            // InitBoxStyle changes Width and Height, so it must run before the centering below
            // reads them.
            InitBoxStyle();
            if (Program.MainForm != null && isActivateMainForm)
            {
                Program.MainForm.Activate();
            }

            // Centers over the active form, or over the main form when no form is active. For
            // example, an owner at Left 100 with Width 800 and a dialog 500 wide gives Left 250.
            var tmpForm = Form.ActiveForm != null ? Form.ActiveForm : Program.MainForm;
            if ((Program.MainForm == null || Program.MainForm.WindowState != FormWindowState.Minimized) && tmpForm != null)
            {
                Left = tmpForm.Left + (tmpForm.Width - Width) / 2;
                Top = tmpForm.Top + (tmpForm.Height - Height) / 2;
            }
            else
            {
                var scrRectangle = SystemInformation.WorkingArea;
                Left = (scrRectangle.Width - Width) / 2;
                Top = (scrRectangle.Height - Height) / 2;
            }
            // A dialog larger than its owner gives a negative offset, so it is recentered in the
            // working area instead. For example, an owner at Left 0 and 400 wide with a 500-wide
            // dialog gives -50.
            if(Left < 0 || Top < 0)
            {
                var scrRectangle = SystemInformation.WorkingArea;
                Left = (scrRectangle.Width - Width) / 2;
                Top = (scrRectangle.Height - Height) / 2;
            }
        }

        private void InitBoxStyle()
        {
            // The icon is cleared first; each case then sets its own skin and title.
            imgIcon.SkinName = IMG_NONE;
            switch(icon)
            {
                case MessageBoxIcon.Error:
                    imgIcon.SkinName = IMG_ERROR;
                    if(!imgIcon.IsSkinValid)
                        imgIcon.Image = SystemIcons.Error.ToBitmap();
                    Text = ML.GetText("INF_Error", "Error");
                    break;
                case MessageBoxIcon.Question:
                    imgIcon.SkinName = IMG_QUES;
                    if(!imgIcon.IsSkinValid)
                        imgIcon.Image = SystemIcons.Question.ToBitmap();
                    Text = ML.GetText("INF_Question", "Question");
                    break;
                case MessageBoxIcon.Warning:
                    imgIcon.SkinName = IMG_WARN;
                    if (!imgIcon.IsSkinValid)
                        imgIcon.Image = SystemIcons.Warning.ToBitmap();
                    Text = ML.GetText("INF_Warning", "Warning");
                    break;
                case MessageBoxIcon.Information:
                    imgIcon.SkinName = IMG_INFO;
                    if(!imgIcon.IsSkinValid)
                        imgIcon.Image = SystemIcons.Information.ToBitmap();
                    Text = ML.GetText("INF_Information", "Information");
                    break;
                // With no icon, the label moves into the icon's slot and widens by the icon's
                // width plus a 12-pixel scaled gap. With the designer layout, Left goes from 77 to
                // 18.
                default:
                    imgIcon.SkinName = IMG_NONE;
                    Text = ML.GetText("INF_Information", "Information");
                    lblMessage.Left = imgIcon.Left;
                    lblMessage.Width = lblMessage.Width + imgIcon.Width + Global.Scale(12);
                    break;
            }

            // btn2 shows for every button set except OK, and btn3 only for the two three-button
            // sets. Pressing Esc triggers the rightmost visible button.
            btn2.Visible = buttons != MessageBoxButtons.OK;
            btn3.Visible = buttons == MessageBoxButtons.YesNoCancel || buttons == MessageBoxButtons.AbortRetryIgnore;
            if(!btn3.Visible) btn2.BackgroundSkin = "WhiteButton";
            CancelButton = (buttons != MessageBoxButtons.OK) ? 
                (btn3.Visible ? (IButtonControl)btn3 : (IButtonControl)btn2) : 
                (IButtonControl)btn1;
            // With exactly two buttons, both shift one slot right. Using designer positions, btn1
            // moves from 219 to 315 and btn2 from 315 to 411.
            if (btn2.Visible && !btn3.Visible)
            {
                btn1.Left = btn2.Left;
                btn2.Left = btn3.Left;
            }

            // Default captions: btn1 reads OK for OK and OKCancel and Yes otherwise; btn2 reads
            // Cancel for OKCancel and No otherwise.
            if (btn1Text == "")
            {
                btn1.Text = (buttons == MessageBoxButtons.OK || buttons == MessageBoxButtons.OKCancel) ? ML.GetText("INF_OK", "OK") : ML.GetText("INF_Yes", "Yes");
            }else
            {
                btn1.Text = btn1Text;
            }
            if (btn2Text == "")
            {
                btn2.Text = buttons == MessageBoxButtons.OKCancel ? ML.GetText("INF_Cancel", "Cancel") : ML.GetText("INF_No", "No");
            }
            else
            {
                btn2.Text = btn2Text;
            }
            btn3.Text = btn3Text == "" ? ML.GetText("INF_Cancel", "Cancel") : btn3Text;
            // Buttons are processed right to left, so each one that grows pushes its left
            // neighbour further left.
            AdjustButton(btn3, btn2);
            AdjustButton(btn2, btn1);
            AdjustButton(btn1);
            // Button sets not listed here keep btn1 as OK and btn2 as Cancel from the designer;
            // btn3 always returns Cancel, overriding its designer value of Ignore.
            switch(buttons)
            {
                case MessageBoxButtons.OK:
                case MessageBoxButtons.OKCancel:
                    btn1.DialogResult = DialogResult.OK;
                    btn2.DialogResult = DialogResult.Cancel;
                    break;
                case MessageBoxButtons.YesNoCancel:
                case MessageBoxButtons.YesNo:
                    btn1.DialogResult = DialogResult.Yes;
                    btn2.DialogResult = DialogResult.No;
                    break;
            }
            btn3.DialogResult = DialogResult.Cancel;
            // If the requested default button is hidden, focus stays where it is; AcceptButton
            // stays btn1 in every case.
            switch(defaultButton)
            {
                case MessageBoxDefaultButton.Button1:
                    btn1.Focus();
                    break;
                case MessageBoxDefaultButton.Button2:
                    if(btn2.Visible)
                        btn2.Focus();
                    break;
                case MessageBoxDefaultButton.Button3:
                    if(btn3.Visible)
                        btn3.Focus();
                    break;
            }
            
            // lw is the margin outside the label. If Global.Scale is taken as identity, a Width of
            // 530 with a 424-wide label gives lw 106. Text 300 wide then gives w 406, so Width
            // becomes 500 and Height becomes the larger of 170 and 200, which is 200.
            int lw = Global.Scale(Width - lblMessage.Width);
            int rw = TextRenderer.MeasureText(lblMessage.Text, lblMessage.Font).Width;
            if(rw < lblMessage.Width)
            {
                int w = rw + lw;
                Width = w > Global.Scale(MIN_WIDTH) ? w : Global.Scale(MIN_WIDTH);
                int h = (int)(Width * 0.34);
                Height = h > Global.Scale(MIN_HEIGHT) ? h : Global.Scale(MIN_HEIGHT);
            }

            // The label is pinned at least 12 scaled pixels from the top, and the height becomes
            // its bottom edge plus 127 scaled pixels.
            if (lblMessage.Top < Global.Scale(12))
            {
                lblMessage.Top = Global.Scale(12);
                Height = lblMessage.Top + lblMessage.Height + Global.Scale(127);
            }

            // Widens the form by the overlap. For example, a checkbox ending at 250 with btn1 at
            // 219 adds 250 minus 207, which is 43.
            if (cbNoShow.Visible && cbNoShow.Left + cbNoShow.Width > btn1.Left - Global.Scale(12))
            {
                Width += cbNoShow.Left + cbNoShow.Width - (btn1.Left - Global.Scale(12));
            }

            // A lone OK button takes btn3's slot. If its right edge passes Width minus 48, it
            // moves so that the right edge lands on Width minus the scaled 48. For example, Width
            // 500 with Left 420 and button width 90 gives Left 362.
            if (buttons == MessageBoxButtons.OK)
            {
                btn1.Left = btn3.Left;
                if (btn1.Left + btn1.Width > Width - 48)
                {
                    var change = btn1.Left + btn1.Width - Width;
                    btn1.Left = btn1.Left - change - Global.Scale(48);
                }
            }
            
        }

        /// <summary>
        /// Hidden buttons return early, so their left neighbour is not moved. A button is widened
        /// leftward, keeping its right edge, when its text plus 16 scaled pixels exceeds its width.
        /// For example, width 90 and text 100 move it 26 left and make it 116 wide.
        /// </summary>
        private void AdjustButton(GButton btn, GButton prevBtn = null)
        {
            if(!btn.Visible) return;
            int tw = Global.GetControlTextWidth(btn,true);
            if (tw > btn.Width - Global.Scale(16))
            {
                btn.Left = btn.Left - (tw + Global.Scale(16) - btn.Width);
                btn.Width = tw + Global.Scale(16);
            }
            if (prevBtn != null)
            {
                prevBtn.Left = btn.Left - Global.Scale(6) - prevBtn.Width;
            }
        }

        private void MessageForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            // A user-initiated close of a YesNo box that did not produce Yes is reported as No,
            // unless MsgBox.IgnoreDialogResultNo is set.
            if (e.CloseReason == CloseReason.UserClosing && DialogResult != DialogResult.Yes && buttons == MessageBoxButtons.YesNo && !MsgBox.IgnoreDialogResultNo)
            {
                DialogResult = DialogResult.No;
            }
        }

        public void SetIsActivateMainForm(bool b)
        {
            isActivateMainForm = b;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the default layout: three bottom-right buttons, with btn3 hidden; the icon at the
        /// top left; two overlapping labels, of which only lblMessage is visible; and a bottom-left
        /// checkbox. Pressing Enter triggers btn1.
        /// </summary>
        private void InitializeComponent()
        {
            this.btn2 = new GButton();
            this.lblMessage = new GLabel();
            this.btn3 = new GButton();
            this.imgIcon = new GImage();
            this.btn1 = new GButton();
            this.cbNoShow = new GCheckBox();
            this.lblHeicMessage = new GLinkLabel();
            ((ISupportInitialize)(this.imgIcon)).BeginInit();
            this.SuspendLayout();
            // 
            // btn2
            // 
            this.btn2.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btn2.BackColor = Color.Transparent;
            this.btn2.BackgroundSkin = "BlueButton";
            this.btn2.DialogResult = DialogResult.Cancel;
            this.btn2.Location = new Point(315, 86);
            this.btn2.Name = "btn2";
            this.btn2.Size = new Size(90, 31);
            this.btn2.TabIndex = 1;
            this.btn2.Text = "btn2";
            // 
            // lblMessage
            // 
            this.lblMessage.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.lblMessage.AutoHeight = true;
            this.lblMessage.ForeColor = Color.FromArgb(80, 80, 80);
            this.lblMessage.Location = new Point(77, 30);
            this.lblMessage.Name = "lblMessage";
            this.lblMessage.Size = new Size(424, 14);
            this.lblMessage.TabIndex = 1;
            this.lblMessage.Text = "Message";
            this.lblMessage.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // btn3
            // 
            this.btn3.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btn3.BackColor = Color.Transparent;
            this.btn3.DialogResult = DialogResult.Ignore;
            this.btn3.Location = new Point(411, 86);
            this.btn3.Name = "btn3";
            this.btn3.Size = new Size(90, 31);
            this.btn3.TabIndex = 2;
            this.btn3.Text = "btn3";
            this.btn3.Visible = false;
            // 
            // imgIcon
            // 
            this.imgIcon.ErrorImage = null;
            this.imgIcon.InitialImage = null;
            this.imgIcon.Location = new Point(18, 18);
            this.imgIcon.Margin = new Padding(0);
            this.imgIcon.Name = "imgIcon";
            this.imgIcon.Size = new Size(36, 36);
            this.imgIcon.SizeMode = PictureBoxSizeMode.AutoSize;
            this.imgIcon.SkinName = IMG_INFO;
            // 
            // btn1
            // 
            this.btn1.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btn1.BackColor = Color.Transparent;
            this.btn1.BackgroundSkin = "BlueButton";
            this.btn1.DialogResult = DialogResult.OK;
            this.btn1.Location = new Point(219, 86);
            this.btn1.Name = "btn1";
            this.btn1.Size = new Size(90, 31);
            this.btn1.Text = "btn1";
            // 
            // cbNoShow
            // 
            this.cbNoShow.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.cbNoShow.AutoSize = true;
            this.cbNoShow.Location = new Point(12, 95);
            this.cbNoShow.Name = "cbNoShow";
            this.cbNoShow.Size = new Size(133, 18);
            this.cbNoShow.TabIndex = 3;
            this.cbNoShow.TabStop = true;
            this.cbNoShow.Text = "Don't ask me again";
            // 
            // lblHeicMessage
            // 
            ((GLabel)this.lblHeicMessage).AutoHeight = true;
            this.lblHeicMessage.Location = new Point(77, 30);
            this.lblHeicMessage.Name = "lblHeicMessage";
            this.lblHeicMessage.Size = new Size(424, 14);
            this.lblHeicMessage.TabIndex = 4;
            ((GLabel)this.lblHeicMessage).TabStop = true;
            this.lblHeicMessage.Text = "gLinkLabel1";
            this.lblHeicMessage.Visible = false;
            // 
            // MessageForm
            // 
            this.AcceptButton = this.btn1;
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.CancelButton = this.btn3;
            this.ClientSize = new Size(513, 127);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.GControls.Add(this.imgIcon);
            this.GControls.Add(this.lblMessage);
            this.GControls.Add(this.btn3);
            this.GControls.Add(this.btn2);
            this.GControls.Add(this.btn1);
            this.GControls.Add(this.cbNoShow);
            this.GControls.Add(this.lblHeicMessage);
            this.Name = "MessageForm";
            this.SkinName = "SkinForm";
            this.Text = "Information";
            this.FormClosed += new FormClosedEventHandler(this.MessageForm_FormClosed);
            this.Load += new EventHandler(this.MessageForm_Load);
            ((ISupportInitialize)(this.imgIcon)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
