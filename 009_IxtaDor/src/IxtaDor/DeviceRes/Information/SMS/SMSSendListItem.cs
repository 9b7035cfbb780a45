/*
 * Renders one outgoing SMS as a chat-bubble list item, with its text, send state and attachments
 * laid out inside the plMsg bubble panel. The two-argument constructor stores the message, sets
 * the width and calls LoadMessage, which picks an Android or iOS layout from
 * MainForm.CurrentIsIOS. Both layouts fill lbDate with a state or time and lbContent with the
 * text. OnLoad then sizes the item to the lowest control in the bubble. Hovering shows the action
 * buttons on non-iOS devices, and their clicks go to the base class's forward, resend and delete
 * events.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using WUL.Ctrls;
using WUL.Core;
using WUL.Localization;
using WUL.Multimedia.FileCore;
using WUL.Multimedia.GenericMedia;

using ZALRELIN.Device;
using MC = WUL.Multimedia.MultimediaConstants;

namespace IxtaDor.DeviceRes.Information.SMS
{
    public class SMSSendListItem : SMSListItem
    {
        GRichTextBox txtContent;
        System.Windows.Forms.MenuItem miCopy;

        int saveContentRightPadding;
        int saveContentLeftPadding;
        int originHeight;

        private System.ComponentModel.IContainer components = null;
        private GPanel plMsg;
        private GLinkLabel lbContent;
        private GLabel lbDate;
        private GImage imgFailed;
        private GButton btnForward;
        private GButton btnResend;
        private GButton btnDel;
        private GPanel plBottom;
        private GButton btnCopy;
        private GImage imgAtt;

        public SMSSendListItem()
        {
            InitializeComponent();
            // Captured after InitializeComponent, so these are the designer geometry; originHeight
            // feeds the Android height formula in LoadAndroidMessage.
            saveContentRightPadding = this.VisibleRectangle.Right - this.plMsg.Right;
            saveContentLeftPadding = this.plMsg.Left;
            originHeight = this.Height;
            // On iOS, delete and forward stay hidden for good, because OnMouseHover only reveals
            // buttons on other platforms.
            if (MainForm.CurrentIsIOS)
            {
                this.btnDel.Visible = false;
                this.btnForward.Visible = false;
            }
        }

        public SMSSendListItem(ISmsItem smsItem, int width)
            : this()
        {
            // The field must be set before LoadMessage, because the draft branches read the number
            // from smsItem rather than from their parameter.
            this.smsItem = smsItem;
            this.Width = width;
            LoadMessage(smsItem);
        }

        public bool DeleteEnabled
        {
            get { return btnDel.Enabled; }
            set { btnDel.Enabled = value; }
        }

        /// <summary>
        /// Builds the whole display from one message; the iOS path also adds controls to plMsg, so
        /// calling it again on the same item adds a second set of attachment controls.
        /// </summary>
        public void LoadMessage(ISmsItem smsRow)
        {
            if (MainForm.CurrentIsIOS)
            {
                LoadIOSMessage(smsRow);
                return;
            }
            LoadAndroidMessage(smsRow);
        }

        private void LoadAndroidMessage(ISmsItem smsRow)
        {
            string strTo = string.Empty;
            // SentOk is shown as "Delivering..." just like Delivering; only the else branch shows
            // the message time.
            if (smsRow.SendState == SmsSendState.Delivering || smsRow.SendState == SmsSendState.SentOk)
            {
                lbDate.Text = ML.GetText("INF_Delivering", "Delivering...");
            }
            else if (smsRow.SendState == SmsSendState.Failed)
            {
                imgFailed.Visible = true;
                lbDate.Text = ML.GetText("INF_Failed", "Failed");
            }
            else if (smsRow.SendState == SmsSendState.Draft)
            {
                lbDate.Text = ML.GetText("INF_Draft", "Draft");
                // Drafts get a "To:" line with the number ahead of the body, because the recipient
                // is otherwise not shown.
                if (!string.IsNullOrEmpty(smsItem.Number))
                {
                    strTo = ML.GetText("INF_Send", "To:") + smsItem.Number + "\n";
                }
            }
            else
            {
                lbDate.Text = smsRow.Time.ToString(
                    "g",
                    System.Globalization.CultureInfo.CurrentCulture);
            }

            // Locked overrides whatever state text was chosen above.
            if (smsRow.Locked)
            {
                lbDate.Text = ML.GetText("INF_LockedSms", "Locked");
            }
            // Links are cleared before the text changes so that MatchLinkText rebuilds them from
            // the new text only.
            lbContent.Links.Clear();
            lbContent.Text = strTo + smsRow.Body;
            LinkProcess.MatchLinkText(lbContent);

            if (imgFailed.Visible)
            {
                // The failed icon sits in the item's own area, 10 px left of the bubble.
                imgFailed.Left = plMsg.Left - imgFailed.Width - 10;
            }
            // The full text width divided by the label width gives a rough count of extra wrapped
            // lines, using integer division. For example, text measuring 400 px in a 186 px label
            // gives 2, which adds 10 px to the height.
            int width = (int)lbContent.CreateGraphics().MeasureString(lbContent.Text, lbContent.Font).Width / lbContent.Width;

            int height = originHeight + lbContent.Height + 5 * width;
            this.Height = height;

            btnDel.ToolTip = ML.GetText("INF_Delete", "Delete");
            btnForward.ToolTip = ML.GetText("INF_Forward", "Forward");
            btnResend.ToolTip = ML.GetText("INF_Resend", "Resend");
        }

        private void LoadIOSMessage(ISmsItem smsRow)
        {
            string strTo = string.Empty;
            if (smsRow.SendState == SmsSendState.Delivering
                || smsRow.SendState == SmsSendState.SentOk)
            {
                lbDate.Text = ML.GetText("INF_Delivering", "Delivering...");
            }
            else if (smsRow.SendState == SmsSendState.Failed)
            {
                imgFailed.Visible = true;
                imgFailed.ToolTip = ML.GetText("INF_Failed", "Failed");
                // Unlike Android, iOS keeps the time for failed messages and appends the failed
                // text to it.
                lbDate.Text =
                    smsRow.Time.ToString(
                    "g",
                    System.Globalization.CultureInfo.CurrentCulture)
                    + " " + ML.GetText("INF_Failed", "Failed");
            }
            else if (smsRow.SendState == SmsSendState.Draft)
            {
                lbDate.Text = ML.GetText("INF_Draft", "Draft");
                if (!string.IsNullOrEmpty(smsItem.Number))
                {
                    strTo = ML.GetText("INF_Send", "To:") + smsItem.Number + "\n";
                }
            }
            else
            {
                lbDate.Text = smsRow.Time.ToString(
                    "g",
                    System.Globalization.CultureInfo.CurrentCulture);

            }
            if (smsRow.Locked)
            {
                lbDate.Text = ML.GetText("INF_LockedSms", "Locked");
            }

            if (imgFailed.Visible)
            {
                imgFailed.Left = plMsg.Left - imgFailed.Width - 10;
            }
            // When there are attachments, lbContent shows only the bracketed subject, if any; the
            // body and the "To:" prefix are not displayed.
            if (SmsItem.Attachments != null && SmsItem.Attachments.Count > 0)
            {
                if (!string.IsNullOrEmpty(smsRow.Subject))
                {
                    lbContent.Links.Clear();
                    lbContent.Text = "[" + smsRow.Subject + "]";
                    LinkProcess.MatchLinkText(lbContent);
                }
                const int IMG_WIDTH = 150;
                const int IMG_HEIGH = 150;
                // Image thumbnails are centred in the bubble. At the designer width of 231 this
                // gives (231 - 150) / 2 = 40.
                int tmpPos = (plMsg.Width - IMG_WIDTH) / 2;
                const int ITEM_OFFSET = 20;
                // heigh is a running vertical cursor inside plMsg. Each attachment first adds
                // ITEM_OFFSET and then its own height. For example, a 150 px thumbnail as the
                // first item sits at y 40, and the next item starts at 190 + 20 = 210.
                int heigh = 20;
                foreach (IAttachment att in SmsItem.Attachments)
                {
                    if (att.MediaType == MediaType.Image)
                    {
                        heigh = heigh + ITEM_OFFSET;
                        GImage img = new GImage();
                        img.Name = Guid.NewGuid().ToString();
                        img.Location = new Point(tmpPos, heigh);
                        img.SizeMode = PictureBoxSizeMode.AutoSize;
                        this.plMsg.Controls.Add(img);

                        Image img_Thumb =
                            att.GetThumbnailImage(new System.Drawing.Size(IMG_WIDTH,
                            IMG_HEIGH));
                        if (img_Thumb != null)
                        {
                            img.Image = img_Thumb;
                            heigh = heigh + img.Height;
                            img.Tag = att;
                            // Only image thumbnails and generic file icons get the context menu
                            // and the attachment in Tag; URL labels do not.
                            img.ContextMenuStrip = mainMenu;
                        }
                        else
                        {
                            img.SkinName = GetAttachementSkinName(att.MediaType);
                            // Without a thumbnail, a skin icon is shown and a fixed 28 px is
                            // reserved for it.
                            heigh = heigh + 28;
                        }
                    }
                    else if (att.MediaType == MediaType.Url)
                    {
                        string url = att.Title;
                        heigh = heigh + ITEM_OFFSET;
                        GLinkLabel linkContent = new GLinkLabel();

                        linkContent.Name = Guid.NewGuid().ToString();
                        linkContent.Location = new Point(lbContent.Left, heigh);
                        linkContent.Width = lbContent.Width;
                        linkContent.AutoSize = true;
                        linkContent.AutoHeight = true;
                        linkContent.LinkClicked += new GLinkLabelLinkClickedEventHandler(
                            lbContent_LinkClicked);

                        this.plMsg.Controls.Add(linkContent);
                        linkContent.Text = url;
                        LinkProcess.MatchLinkText(linkContent);
                        heigh = heigh + linkContent.Height;
                    }
                    else
                    {
                        heigh = heigh + ITEM_OFFSET;

                        GImage img = new GImage();
                        img.Size = new Size(24, 28);
                        img.SizeMode = PictureBoxSizeMode.Zoom;
                        img.Name = Guid.NewGuid().ToString();
                        this.plMsg.Controls.Add(img);
                        img.Location = new Point(tmpPos, heigh);
                        MediaType type = att.MediaType;
                        // An undetermined attachment whose file name contains ".loc" is drawn with
                        // the contact icon.
                        if (type == MediaType.Undetermined
                            && ((IFileMedia)att).FileName.Contains(".loc"))
                        {
                            type = MediaType.Contact;
                        }
                        img.SkinName = GetAttachementSkinName(type);
                        img.ContextMenuStrip = mainMenu;
                        img.Tag = att;
                        heigh = heigh + img.Height;
                        if (!string.IsNullOrEmpty(((IFileMedia)att).FileName))
                        {
                            // The file name label goes 8 px below the icon and is as wide as
                            // lbContent, so long names wrap.
                            heigh = heigh + 8;
                            GLabel lbFileName = new GLabel();
                            lbFileName.Name = Guid.NewGuid().ToString();
                            lbFileName.Location = new Point(lbContent.Left, heigh);
                            lbFileName.Width = lbContent.Width;
                            lbFileName.AutoSize = true;
                            lbFileName.AutoHeight = true;
                            this.plMsg.Controls.Add(lbFileName);
                            lbFileName.Text = ((IFileMedia)att).FileName;
                            heigh = heigh + lbFileName.Height;
                        }
                    }
                }
            }
            else
            {
                lbContent.Links.Clear();
                if (!string.IsNullOrEmpty(smsRow.Subject))
                {
                    lbContent.Text = "[" + smsRow.Subject
                        + "]" + System.Environment.NewLine + strTo + smsRow.Body;
                }
                else
                {
                    lbContent.Text = strTo + smsRow.Body;
                }
                LinkProcess.MatchLinkText(lbContent);
            }
        }

        /// <summary>
        /// Replaces any height set during LoadMessage. It takes the largest Bottom among plMsg's
        /// child controls and adds a scaled 32 px for the button strip. This covers the attachment
        /// controls that LoadIOSMessage adds without resizing the item.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            int posMax = 0;
            foreach (GControl ctl in plMsg.Controls)
            {
                if (ctl.Bottom >= posMax)
                {
                    posMax = ctl.Bottom;
                }
            }
            this.Height = posMax + Global.Scale(32);
        }

        void lbContent_LinkClicked(object sender, GLinkLabelLinkClickedEventArgs e)
        {
            // Also handles URL attachment labels, which the iOS layout wires to this handler.
            Global.OpenUrl(e.Link.Text, true);
        }

        void txtContent_LinkClicked(object sender, LinkMouseEventArgs e)
        {
            Global.OpenUrl(e.LinkText, true);
        }

        void menu_Popup(object sender, EventArgs e)
        {
            if (miCopy != null)
            {
                if (string.IsNullOrEmpty(txtContent.SelectedText))
                {
                    miCopy.Enabled = false;
                }
                else
                {
                    miCopy.Enabled = true;
                }
            }
        }

        void miCopy_Click(object sender, EventArgs e)
        {
            if (txtContent != null && txtContent.Visible
                && !string.IsNullOrEmpty(txtContent.SelectedText))
            {
                Global.ClipboardSetText(txtContent.SelectedText);
            }
        }

        /// <summary>
        /// All four buttons are shown first, and then Resend is narrowed to messages that are still
        /// delivering or have failed.
        /// </summary>
        protected override void OnMouseHover(EventArgs e)
        {
            base.OnMouseHover(e);
            if (!MainForm.CurrentIsIOS)
            {
                btnForward.Visible = true;
                btnResend.Visible = true;
                btnDel.Visible = true;
                btnCopy.Visible = true;
                if (smsItem != null
                    && (smsItem.SendState == SmsSendState.Delivering || smsItem.SendState == SmsSendState.Failed))
                {
                    btnResend.Visible = true;
                }
                else
                {
                    btnResend.Visible = false;
                }
            }
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            // On iOS the base OnMouseLeave is not called and the buttons are left unchanged.
            if (!MainForm.CurrentIsIOS)
            {
                base.OnMouseLeave(e);
                btnForward.Visible = false;
                btnResend.Visible = false;
                btnDel.Visible = false;
                btnCopy.Visible = false;
            }
        }
        /// <summary>
        /// Overwrites the date label with caller-supplied text, replacing any state or time text
        /// set by LoadMessage.
        /// </summary>
        public void UpdateItemState(string time)
        {
            lbDate.Text = time;
        }

        /// <summary>
        /// Swaps the bubble skin between selected and normal as the list selection changes.
        /// </summary>
        void SMSSendItem_SelectedChanged(object sender, GCustomListSelectItemEventArgs e)
        {
            if (e.NewState)
            {
                plMsg.BackgroundSkin = "ImgMsgSend(Selected)";
            }
            else
            {
                plMsg.BackgroundSkin = "ImgMsgSend";
            }
        }

        private void btnForward_Click(object sender, EventArgs e)
        {
            OnForwardSms(e);
        }

        private void btnResend_Click(object sender, EventArgs e)
        {
            OnResendSms(e);
        }

        private void btnDel_Click(object sender, EventArgs e)
        {
            OnDeleteSms(e);
        }

        private void lbContent_MouseClick(object sender, MouseEventArgs e)
        {
        }

        private void txtContent_Leave(object sender, EventArgs e)
        {
            txtContent.Visible = false;
            lbContent.Visible = true;
        }

        private void btnCopy_Click(object sender, EventArgs e)
        {
            // Copies the label text exactly as displayed, including any "To:" prefix or bracketed
            // subject.
            Global.ClipboardSetText(lbContent.Text);
        }

        /// <summary>
        /// Exposes the bubble panel to the base class; it is the panel that holds the message
        /// controls.
        /// </summary>
        public override GPanel SearchPanel
        {
            get { return plMsg; }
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
        /// Builds the fixed layout. The bubble panel is anchored right with a 500 px maximum width.
        /// The action buttons sit in a bottom-docked strip and start hidden. The failed icon is a
        /// direct child of the item rather than of the bubble, so it can sit left of the bubble.
        /// </summary>
        private void InitializeComponent()
        {
            this.plMsg = new GPanel();
            this.lbContent = new GLinkLabel();
            this.lbDate = new GLabel();
            this.imgAtt = new GImage();
            this.imgFailed = new GImage();
            this.btnForward = new GButton();
            this.btnResend = new GButton();
            this.btnDel = new GButton();
            this.plBottom = new GPanel();
            this.btnCopy = new GButton();
            this.plMsg.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.imgAtt)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.imgFailed)).BeginInit();
            this.plBottom.SuspendLayout();
            this.SuspendLayout();
            // 
            // plMsg
            // 
            this.plMsg.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Right;
            this.plMsg.BackgroundSkin = "ImgMsgSend";
            this.plMsg.GControls.Add(this.lbContent);
            this.plMsg.GControls.Add(this.lbDate);
            this.plMsg.GControls.Add(this.imgAtt);
            this.plMsg.Location = new Point(56, 0);
            this.plMsg.MaximumSize = new Size(500, 0);
            this.plMsg.MinimumSize = new Size(128, 37);
            this.plMsg.Name = "plMsg";
            this.plMsg.Size = new Size(231, 51);
            // 
            // lbContent
            // 
            this.lbContent.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.lbContent.AutoHeight = true;
            this.lbContent.AutoSize = true;
            this.lbContent.ForeColor = Color.FromArgb(69, 69, 69);
            this.lbContent.Location = new Point(9, 23);
            this.lbContent.MaximumSize = new Size(186, 0);
            this.lbContent.Name = "lbContent";
            this.lbContent.Size = new Size(186, 13);
            this.lbContent.LinkClicked += new GLinkLabelLinkClickedEventHandler(this.lbContent_LinkClicked);
            this.lbContent.MouseClick += new MouseEventHandler(this.lbContent_MouseClick);
            // 
            // lbDate
            // 
            this.lbDate.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.lbDate.AutoEllipsis = true;
            this.lbDate.AutoHeight = true;
            this.lbDate.AutoSize = true;
            this.lbDate.Font = new Font("Tahoma", 7F);
            this.lbDate.ForeColor = Color.Gray;
            this.lbDate.Location = new Point(8, 8);
            this.lbDate.Name = "lbDate";
            this.lbDate.Size = new Size(220, 12);
            this.lbDate.TabIndex = 1;
            this.lbDate.Text = "10:20:21 Dec.21";
            this.lbDate.WordWrap = false;
            // 
            // imgAtt
            // 
            this.imgAtt.Location = new Point(12, 26);
            this.imgAtt.Name = "imgAtt";
            this.imgAtt.Size = new Size(24, 28);
            this.imgAtt.SizeMode = PictureBoxSizeMode.Zoom;
            this.imgAtt.TabIndex = 2;
            // 
            // imgFailed
            // 
            this.imgFailed.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.imgFailed.Location = new Point(38, 9);
            this.imgFailed.Name = "imgFailed";
            this.imgFailed.Size = new Size(12, 12);
            this.imgFailed.SizeMode = PictureBoxSizeMode.AutoSize;
            this.imgFailed.SkinName = "ImgSendFailed";
            this.imgFailed.Visible = false;
            // 
            // btnForward
            // 
            this.btnForward.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnForward.BackgroundSkin = "";
            this.btnForward.GlyphSkin = "btnForwardSms";
            this.btnForward.Location = new Point(204, 0);
            this.btnForward.Name = "btnForward";
            this.btnForward.Size = new Size(22, 23);
            this.btnForward.ToolTip = "Forward";
            this.btnForward.UseSysBackground = false;
            this.btnForward.Visible = false;
            this.btnForward.Click += new EventHandler(this.btnForward_Click);
            // 
            // btnResend
            // 
            this.btnResend.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnResend.BackgroundSkin = "";
            this.btnResend.GlyphSkin = "btnResend";
            this.btnResend.Location = new Point(181, 0);
            this.btnResend.Name = "btnResend";
            this.btnResend.Size = new Size(22, 23);
            this.btnResend.ToolTip = "Resend";
            this.btnResend.UseSysBackground = false;
            this.btnResend.Visible = false;
            this.btnResend.Click += new EventHandler(this.btnResend_Click);
            // 
            // btnDel
            // 
            this.btnDel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnDel.BackgroundSkin = "";
            this.btnDel.GlyphSkin = "btnDelSms";
            this.btnDel.Location = new Point(227, 0);
            this.btnDel.Name = "btnDel";
            this.btnDel.Size = new Size(22, 23);
            this.btnDel.TabIndex = 2;
            this.btnDel.ToolTip = "Delete";
            this.btnDel.UseSysBackground = false;
            this.btnDel.Visible = false;
            this.btnDel.Click += new EventHandler(this.btnDel_Click);
            // 
            // plBottom
            // 
            this.plBottom.Dock = DockStyle.Bottom;
            this.plBottom.GControls.Add(this.btnResend);
            this.plBottom.GControls.Add(this.btnDel);
            this.plBottom.GControls.Add(this.btnForward);
            this.plBottom.GControls.Add(this.btnCopy);
            this.plBottom.Location = new Point(0, 51);
            this.plBottom.Name = "plBottom";
            this.plBottom.Size = new Size(290, 24);
            // 
            // btnCopy
            // 
            this.btnCopy.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnCopy.BackgroundSkin = "";
            this.btnCopy.GlyphSkin = "BtnSMSCopy";
            this.btnCopy.Location = new Point(250, 0);
            this.btnCopy.Name = "btnCopy";
            this.btnCopy.Size = new Size(22, 23);
            this.btnCopy.TabIndex = 3;
            this.btnCopy.ToolTip = "Copy";
            this.btnCopy.UseSysBackground = false;
            this.btnCopy.Visible = false;
            this.btnCopy.Click += new EventHandler(this.btnCopy_Click);
            // 
            // SMSSendListItem
            // 
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.Font = new Font("Tahoma", 8F);
            this.GControls.Add(this.plMsg);
            this.GControls.Add(this.imgFailed);
            this.GControls.Add(this.plBottom);
            this.Name = "SMSSendListItem";
            this.Size = new Size(290, 75);
            this.SelectedChanged += new GCustomListSelectItemHandler(this.SMSSendItem_SelectedChanged);
            this.plMsg.ResumeLayout(false);
            this.plMsg.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.imgAtt)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.imgFailed)).EndInit();
            this.plBottom.ResumeLayout(false);
            this.plBottom.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
