/*
 * Shows one received SMS as a list item: a skinned bubble panel holds the date, the body text with
 * clickable links, and, for iOS messages with attachments, a vertical stack of thumbnails, vCard
 * links and file icons. The constructor loads the message through the iOS or Android path chosen
 * by MainForm.CurrentIsIOS, then, when showNumber is set, resolves a sender name from the thread's
 * contact names or the device contact list. OnLoad later sets the item height from the lowest
 * control in the bubble. On non-iOS devices, hovering reveals forward, delete and copy buttons,
 * which hand off to OnForwardSms, OnDeleteSms or the clipboard.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

using ZALRELIN.Device;

using WUL;
using WUL.Ctrls;
using WUL.Localization;

namespace IxtaDor.DeviceRes.Information.SMS
{
	public class SMSReceiveListItem : SMSListItem
	{
		private GRichTextBox txtContent;
		private MenuItem miCopy;
		private int saveContentRightPadding;
		private int saveContentLeftPadding;
		/// <summary>
		/// Designer height captured before any message sizing; the Android loader adds content
		/// height on top of it.
		/// </summary>
		private int originHeight;
		private IContainer components;
		private GPanel plMsg;
		private GLinkLabel lbContent;
		private GLabel lbDate;
		private GButton btnForward;
		private GButton btnDel;
		private GPanel plBottom;
		private GButton btnCopy;
        private GLabel lbName;

		/// <summary>
		/// Returns the displayed label text, which on iOS can be the bracketed subject or carry a
		/// "To:" prefix for drafts, not only the raw body.
		/// </summary>
		public string SmsContent
		{
			get
			{
				return lbContent.Text;
			}
		}

		public bool DeleteEnabled
		{
			get
			{
				return btnDel.Enabled;
			}
			set
			{
				btnDel.Enabled = value;
			}
		}

		public SMSReceiveListItem()
		{
			InitializeComponent();

			// Read right after InitializeComponent, so these reflect the designer layout before
			// the second constructor changes Width.
			saveContentRightPadding = ClientRectangle.Right - plMsg.Right;
			saveContentLeftPadding = plMsg.Left;
			originHeight = Height;
		}

		public SMSReceiveListItem(ISmsItem smsRow, int width, bool showNumber, ISmsThread thread, IMobileDevice device)
			: this()
		{
			// Must be set before LoadMessage, because LoadIOSMessage reads smsItem.Number and
			// SmsItem.Attachments rather than only its parameter.
			this.smsItem = smsRow;
			Width = width;
			LoadMessage(smsRow);

			if (showNumber)
			{
				lbName.Visible = true;
				string number = smsItem.Number;

				// With a null thread or no names, neither lookup runs and the raw number is shown.
				if (thread != null && thread.Names.Length > 0)
				{
					// The last matching entry wins. A match needs the numeric id as text, e.g.
					// ContactId 42 matches smsItem.ContactId "42"; an empty ContactName falls back
					// to that entry's Number.
					foreach (SmsContactName sms in thread.Names)
					{					
						if (sms.ContactId > 0)
						{
							int tmpContactId = sms.ContactId;
							if (tmpContactId.ToString() == smsItem.ContactId)
							{
								number = string.IsNullOrEmpty(sms.ContactName) ? sms.Number : sms.ContactName;
							}
						}
					}

					// No thread name replaced the number, so try the device contact list; this
					// expects ContactId to hold integer text, since int.Parse throws otherwise.
					if (number == smsItem.Number)
					{
						if (device != null)
						{
							IContact contact = device.ContactManager.Contacts.Find(int.Parse(smsItem.ContactId));
							if (contact != null)
							{
								number = contact.FullName;
							}
						}
					}
				}

				lbName.Text = number;

				// The bubble shrinks by the name label's height and moves down by the same amount,
				// so its bottom edge stays put and the name sits above it.
				plMsg.Height = plMsg.Height - lbName.Height;
				plMsg.Location = new Point(plMsg.Location.X, plMsg.Location.Y + lbName.Height);
			}
		}

		private void LoadMessage(ISmsItem smsRow)
		{
            if (MainForm.CurrentIsIOS)
                this.LoadIOSMessage(smsRow);
            else
                this.LoadAndroidMessage(smsRow);
		}

        private void LoadAndroidMessage(ISmsItem smsRow)
        {
            Debug.Assert(smsRow != null);

            // "g" is the current culture's general short date and time pattern.
            lbDate.Text = smsRow.Time.ToString("g", System.Globalization.CultureInfo.CurrentCulture);
            this.lbContent.Text = smsRow.Body;

            LinkProcess.MatchLinkText(lbContent);

            // A locked message shows the locked text in place of the date.
            if (smsRow.Locked)
            {
               lbDate.Text = ML.GetText("INF_LockedSms", "Locked");   
            }

            // Estimates extra wrapped lines by integer division of the one-line text width by the
            // label width, e.g. 500 px of text in a 186 px label gives 2, adding 16 px. OnLoad
            // later replaces this height with its own calculation.
            int n = (int)(lbContent.CreateGraphics().MeasureString(lbContent.Text, lbContent.Font).Width) / lbContent.Width ;
            Height = originHeight + lbContent.Height + 8 * n;
            btnDel.ToolTip = ML.GetText("INF_Delete", "Delete");
            btnForward.ToolTip = ML.GetText("INF_Forward", "Forward");

            // Unread messages start bold; UpdateReadStatus changes this later.
            if (!smsRow.Read)
            {
                lbContent.Font = new Font(lbContent.Font, FontStyle.Bold);
            }
        }

		private void LoadIOSMessage(ISmsItem smsRow)
		{
			Debug.Assert(smsRow != null);

			string number = string.Empty;
			// SendState picks the date label text. Only Draft fills number, and number is used
			// only in the no-attachment branch below.
			if (smsRow.SendState == SmsSendState.Delivering || smsRow.SendState == SmsSendState.Sending)
			{
				lbDate.Text = ML.GetText("INF_Delivering", "Delivering...");
			}
			else if (smsRow.SendState == SmsSendState.Read)
			{
				lbDate.Text = smsRow.Time.ToString("g", System.Globalization.CultureInfo.CurrentCulture);
			}
			else if (smsRow.SendState == SmsSendState.Draft)
			{
				lbDate.Text = ML.GetText("INF_Draft", "Draft");
				if (!string.IsNullOrEmpty(smsItem.Number))
				{
					number = ML.GetText("INF_Send", "To:") + smsItem.Number + "\n";
				}
			}
			else
			{
				lbDate.Text = smsRow.Time.ToString("g", System.Globalization.CultureInfo.CurrentCulture);
			}

			if (smsRow.Locked)
			{
			   lbDate.Text = ML.GetText("INF_LockedSms", "Locked");   
			}

			// With attachments, the body text is not shown, only the bracketed subject if there is
			// one. Items are stacked downward from y = 20, with a 20 px gap before each.
			if (SmsItem.Attachments != null && SmsItem.Attachments.Count > 0)
			{
				if (!string.IsNullOrEmpty(smsRow.Subject))
				{
					lbContent.Links.Clear();
					lbContent.Text = "[" + smsRow.Subject + "]";
					LinkProcess.MatchLinkText(lbContent);
				}
				int thumbnailWidth = 150;
				int thumbnailHeight = 150;
				// Centers the thumbnails in the bubble, e.g. a 230 px wide panel gives (230 - 150)
				// / 2 = 40.
				int x = (plMsg.Width - thumbnailWidth) / 2;
				int mediaOffset = 20;
				int y = 20;

				foreach (IAttachment oneAtt in SmsItem.Attachments)
				{
					if (oneAtt.MediaType == MediaType.Photo)
					{
						y += mediaOffset;
						GImage gp = new GImage();
						gp.Name = Guid.NewGuid().ToString();
						gp.Location = new Point(x, y);
						gp.SizeMode = PictureBoxSizeMode.StretchImage;
						Image image = oneAtt.GetThumbnailImage(new Size(thumbnailWidth, thumbnailHeight));
						if (image != null)
						{
							gp.Image = image;
							gp.Tag = oneAtt;
							gp.ContextMenuStrip = mainMenu;
							y += gp.Height;
						}
						else
						{
							// No thumbnail: a skin icon is shown instead and y advances a fixed 28
							// px.
							gp.SkinName = GetAttachementSkinName(oneAtt.MediaType);
							y += 28;
						}

						plMsg.Controls.Add(gp);
					}
					else if (oneAtt.MediaType == MediaType.VCard)
					{
						string text = (oneAtt as IRenamableTitledObject).Title;
						y += mediaOffset;

						GLinkLabel linkLabel = new GLinkLabel();
						linkLabel.Name = Guid.NewGuid().ToString();
						linkLabel.Location = new Point(lbContent.Left, y);
						linkLabel.Width = lbContent.Width;
						linkLabel.AutoSize = true;
						linkLabel.AutoHeight = true;
						// vCard links share the body's click handler, which opens the clicked link
						// text.
						linkLabel.LinkClicked += new GLinkLabelLinkClickedEventHandler(lbContent_LinkClicked);
						linkLabel.Text = text;
						plMsg.Controls.Add(linkLabel);
						LinkProcess.MatchLinkText(linkLabel);

						y += linkLabel.Bounds.Height;
					}
					else
					{
						y += mediaOffset;
						GImage gp = new GImage();
						gp.Size = new Size(24, 28);
						gp.Name = Guid.NewGuid().ToString();
						plMsg.Controls.Add(gp);
						gp.Location = new Point(x, y);

						MediaType mt = oneAtt.MediaType;
						// A Gif whose file name contains ".loc" gets the MediaType.None skin
						// instead of the Gif one.
						if (mt == MediaType.Gif && (oneAtt as IFileMedia).FileName.Contains(".loc"))
						{
							mt = MediaType.None;
						}

						gp.SkinName = GetAttachementSkinName(mt);

						gp.SizeMode = PictureBoxSizeMode.CenterImage;
						gp.ContextMenuStrip = mainMenu;
						gp.Tag = oneAtt;
						y += gp.Height;

						// The file name label goes 8 px below the icon, and y moves past it for
						// the next attachment.
						if (!string.IsNullOrEmpty((oneAtt as IFileMedia).FileName))
						{
							y += 8;
							GLabel lb = new GLabel();
							lb.Name = Guid.NewGuid().ToString();
							lb.Location = new Point(lbContent.Left, y);
							lb.Width = lbContent.Width;
							lb.AutoSize = true;
							lb.AutoHeight = true;
							plMsg.Controls.Add(lb);

							lb.Text = (oneAtt as IFileMedia).FileName;
							y += lb.Height;
						}
					}
				}
			}
			else
			{
				// Old links are cleared so MatchLinkText rebuilds them from the new text only.
				lbContent.Links.Clear();
				if (!string.IsNullOrEmpty(smsRow.Subject))
				{
					lbContent.Text = "[" + smsRow.Subject + "]" + Environment.NewLine + number + smsRow.Body;
				}
				else
				{
					lbContent.Text = number + smsRow.Body;
				}

				LinkProcess.MatchLinkText(lbContent);
			}
		}

		private void SMSReceiveItem_SelectedChanged(object sender, GCustomListSelectItemEventArgs e)
		{
			if (e.NewState)
			{
				// Selection only swaps the bubble's background skin.
				plMsg.BackgroundSkin = "ImgMsgReceive(Selected)";
			}
			else
			{
				plMsg.BackgroundSkin = "ImgMsgReceive";
			}
		}

		private void txtContent_LinkClicked(object sender, WUL.Ctrls.LinkMouseEventArgs e)
		{
			Global.OpenUrl(e.LinkText, true);
		}

		private void menu_Popup(object sender, System.EventArgs e)
		{
			if (miCopy != null)
			{
				// Copy is enabled only while text is selected.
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

		private void miCopy_Click(object sender, System.EventArgs e)
		{
			if (txtContent != null && txtContent.Visible && !string.IsNullOrEmpty(txtContent.SelectedText))
			{
				IxtaDor.Global.ClipboardSetText(txtContent.SelectedText);
			}
		}

		protected override void OnMouseHover(System.EventArgs e)
		{
			base.OnMouseHover(e);

            // iOS items never show the action buttons, on hover or on leave.
            if (!MainForm.CurrentIsIOS)
            {
                btnForward.Visible = true;
                btnDel.Visible = true;
                btnCopy.Visible = true;
            }
		}

		protected override void OnMouseLeave(System.EventArgs e)
		{
			base.OnMouseLeave(e);

            if (!MainForm.CurrentIsIOS)
            {
			    btnForward.Visible = false;
			    btnDel.Visible = false;
			    btnCopy.Visible = false;
		    }
		}

		private void btnForward_Click(object sender, System.EventArgs e)
		{
			this.OnForwardSms(e);
		}

		private void btnResend_Click(object sender, System.EventArgs e)
		{
			this.OnResendSms(e);
		}

		private void btnDel_Click(object sender, System.EventArgs e)
		{
			this.OnDeleteSms(e);
		}

        /// <summary>
        /// Runs after the constructor, so the bubble's children, including attachments added by
        /// LoadIOSMessage, are already in place.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Finds the lowest bottom edge among the bubble's children, then adds 32 px scaled for
            // DPI.
            int maxHeight = 0;
            foreach (GControl gp in plMsg.Controls)
            {
                if (gp.Bottom >= maxHeight)
                {
                    maxHeight = gp.Bottom;
                }
            }

            Height = maxHeight + Global.Scale(32);

            // Empty content adds the label height again, so a blank message still keeps space for
            // one line.
            if (string.IsNullOrEmpty(lbContent.Text))
            {
                Height += lbContent.Height;
            }

            lbName.ForeColor = Global.FontForeColor;
        }

        private void lbContent_LinkClicked(object sender, GLinkLabelLinkClickedEventArgs e)
        {
            Global.OpenUrl(e.Link.Text, true);
        }

        /// <summary>
        /// With the default true, the regular font is restored; false makes the text bold as for
        /// unread messages. A new Font is built from the current one each call.
        /// </summary>
        public void UpdateReadStatus(bool read = true)
        {
            if (!read)
            {
                lbContent.Font = new Font(lbContent.Font, FontStyle.Bold);
            }
            else
            {
                lbContent.Font = new Font(lbContent.Font, FontStyle.Regular);
            }
        }

        /// <summary>
        /// Leaving the text box swaps back to showing the label.
        /// </summary>
        private void txtContent_Leave(object sender, EventArgs e)
        {
            txtContent.Visible = false;
            lbContent.Visible = true;
        }

		private void btnCopy_Click(object sender, System.EventArgs e)
		{
            // Copies the whole displayed label text, not a selection.
            IxtaDor.Global.ClipboardSetText(lbContent.Text);
		}

        /// <summary>
        /// Exposes the bubble panel as the area the base list item searches in.
        /// </summary>
        public override GPanel SearchPanel
        {
            get
            {
                return plMsg;
            }
        }

		#region Component Designer generated code

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// Only the components container is disposed here; the controls are handled by the base
			// Dispose.
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
        private void InitializeComponent() {
            this.plMsg = new WUL.Ctrls.GPanel();
            this.lbContent = new WUL.Ctrls.GLinkLabel();
            this.lbDate = new WUL.Ctrls.GLabel();
            this.btnForward = new WUL.Ctrls.GButton();
            this.btnDel = new WUL.Ctrls.GButton();
            this.plBottom = new WUL.Ctrls.GPanel();
            this.btnCopy = new WUL.Ctrls.GButton();
            this.lbName = new WUL.Ctrls.GLabel();
            this.plMsg.SuspendLayout();
            this.plBottom.SuspendLayout();
            this.SuspendLayout();
            // 
            // plMsg
            // 
            this.plMsg.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)));
            this.plMsg.BackgroundSkin = "ImgMsgReceive";
            this.plMsg.GControls.Add(this.lbContent);
            this.plMsg.GControls.Add(this.lbDate);
            this.plMsg.Location = new System.Drawing.Point(4, 3);
            this.plMsg.MaximumSize = new System.Drawing.Size(500, 0);
            this.plMsg.MinimumSize = new System.Drawing.Size(120, 45);
            this.plMsg.Name = "plMsg";
            this.plMsg.Size = new System.Drawing.Size(230, 60);
            // 
            // lbContent
            // 
            this.lbContent.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.lbContent.AutoHeight = true;
            this.lbContent.AutoSize = true;
            this.lbContent.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(69)))), ((int)(((byte)(69)))), ((int)(((byte)(69)))));
            this.lbContent.Location = new System.Drawing.Point(17, 24);
            this.lbContent.MaximumSize = new System.Drawing.Size(186, 0);
            this.lbContent.Name = "lbContent";
            this.lbContent.Size = new System.Drawing.Size(186, 13);
            this.lbContent.LinkClicked += new WUL.Ctrls.GLinkLabelLinkClickedEventHandler(this.lbContent_LinkClicked);
            // 
            // lbDate
            // 
            this.lbDate.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.lbDate.AutoEllipsis = true;
            this.lbDate.AutoHeight = true;
            this.lbDate.AutoSize = true;
            this.lbDate.Font = new System.Drawing.Font("Tahoma", 7F);
            this.lbDate.ForeColor = System.Drawing.Color.Gray;
            this.lbDate.Location = new System.Drawing.Point(17, 8);
            this.lbDate.Name = "lbDate";
            this.lbDate.Size = new System.Drawing.Size(186, 12);
            this.lbDate.TabIndex = 2;
            this.lbDate.Text = "10:20:21 Dec.21";
            this.lbDate.WordWrap = false;
            // 
            // btnForward
            // 
            this.btnForward.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnForward.BackgroundSkin = "";
            this.btnForward.GlyphSkin = "btnForwardSms";
            this.btnForward.Location = new System.Drawing.Point(18, -1);
            this.btnForward.Name = "btnForward";
            this.btnForward.Size = new System.Drawing.Size(23, 22);
            this.btnForward.TabIndex = 1;
            this.btnForward.ToolTip = "Forward";
            this.btnForward.UseSysBackground = false;
            this.btnForward.Visible = false;
            this.btnForward.Click += new System.EventHandler(this.btnForward_Click);
            // 
            // btnDel
            // 
            this.btnDel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnDel.BackgroundSkin = "";
            this.btnDel.GlyphSkin = "btnDelSms";
            this.btnDel.Location = new System.Drawing.Point(41, 0);
            this.btnDel.Name = "btnDel";
            this.btnDel.Size = new System.Drawing.Size(23, 22);
            this.btnDel.TabIndex = 2;
            this.btnDel.ToolTip = "Delete";
            this.btnDel.UseSysBackground = false;
            this.btnDel.Visible = false;
            this.btnDel.Click += new System.EventHandler(this.btnDel_Click);
            // 
            // plBottom
            // 
            this.plBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.plBottom.GControls.Add(this.btnDel);
            this.plBottom.GControls.Add(this.btnForward);
            this.plBottom.GControls.Add(this.btnCopy);
            this.plBottom.Location = new System.Drawing.Point(0, 64);
            this.plBottom.Name = "plBottom";
            this.plBottom.Size = new System.Drawing.Size(290, 21);
            this.plBottom.TabIndex = 3;
            // 
            // btnCopy
            // 
            this.btnCopy.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnCopy.BackgroundSkin = "";
            this.btnCopy.GlyphSkin = "BtnSMSCopy";
            this.btnCopy.Location = new System.Drawing.Point(65, -1);
            this.btnCopy.Margin = new System.Windows.Forms.Padding(0);
            this.btnCopy.Name = "btnCopy";
            this.btnCopy.Size = new System.Drawing.Size(22, 23);
            this.btnCopy.TabIndex = 3;
            this.btnCopy.UseSysBackground = false;
            this.btnCopy.Visible = false;
            this.btnCopy.Click += new System.EventHandler(this.btnCopy_Click);
            // 
            // lbName
            // 
            this.lbName.AutoEllipsis = true;
            this.lbName.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Bold);
            this.lbName.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(173)))), ((int)(((byte)(239)))));
            this.lbName.Location = new System.Drawing.Point(6, 3);
            this.lbName.Name = "lbName";
            this.lbName.Size = new System.Drawing.Size(250, 16);
            this.lbName.Text = "gLabel1";
            this.lbName.Visible = false;
            // 
            // SMSReceiveListItem
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Font = new System.Drawing.Font("Tahoma", 8F);
            this.GControls.Add(this.plMsg);
            this.GControls.Add(this.plBottom);
            this.GControls.Add(this.lbName);
            this.Name = "SMSReceiveListItem";
            this.Size = new System.Drawing.Size(290, 85);
            this.SelectedChanged += new WUL.Ctrls.GCustomListSelectItemHandler(this.SMSReceiveItem_SelectedChanged);
            this.plMsg.ResumeLayout(false);
            this.plMsg.PerformLayout();
            this.plBottom.ResumeLayout(false);
            this.plBottom.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

		#endregion
	}
}
