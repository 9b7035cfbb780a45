/*
 * Builds one row control for a contact in a duplicate group, showing the name, an optional account
 * name, the picture, and one label per phone number and email. Fields flagged as highlighted are
 * drawn in CornflowerBlue. The row's height is worked out from the labels it adds. The checkbox
 * starts checked, and every change to it raises ContactChecked so the owner can track the
 * selection.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ZALRELIN.Device;
using WUL.Localization;
using WUL.Ctrls;
using System.IO;

namespace IxtaDor.DeviceRes.Information.Contact {
	public class ContactViewItem : GUserControl {
		private IContact contact;
		private System.ComponentModel.IContainer components;
		private GImage imgContact;
		private GLabel labName;
		private GLabel labAccount;
		private GCheckBox ckbSelect;
		private GPanel pProperties;

		public ContactViewItem(DuplicateContact dContact, bool showAccount) {
			InitializeComponent();
			contact = dContact.Contact;
			labName.Text = ContactUtil.Instance.GetDisplayName(dContact.Contact, true);
			string phoneFormat = ML.GetText("INF_PhoneFormat", "Phone: {0}");
			string emailFormat = ML.GetText("INF_EmailFormat", "Email: {0}");

			if (showAccount) {
				// The cast assumes that, whenever showAccount is true, the contact object also
				// implements IAccount.
				labAccount.Text = ((IAccount)dContact.Contact).AccountName;
			}

			if (dContact.Contact.PictureData != null) {
				using (MemoryStream ms = new MemoryStream(dContact.Contact.PictureData)) {
					try {
						// Clearing SkinName only after a successful decode means an unreadable
						// picture leaves the default "ImgContactSmall" skin in place.
						imgContact.Image = System.Drawing.Image.FromStream(ms);
						imgContact.SkinName = "";
					}
					catch {
						;
					}
				}

			}
			if (dContact.NameHighlight) {
				labName.ForeColor = Color.CornflowerBlue;
			}

			// Starts from 2 px of padding, then adds each docked label's height: three 20 px
			// labels give 62.
			int height = 2;
			foreach (PropertyWraper pw in dContact.PhoneNumbers) {
				GLabel lab = new GLabel();
				lab.Text = string.Format(phoneFormat, pw.Value);
				lab.Dock = DockStyle.Top;
				if (pw.Highlight) {
					lab.ForeColor = Color.CornflowerBlue;
				}
				pProperties.GControls.Add(lab);

				height += lab.Height;
			}
			foreach (PropertyWraper pw in dContact.Emails) {
				GLabel lab = new GLabel();
				lab.Text = string.Format(emailFormat, pw.Value);
				lab.Dock = DockStyle.Top;
				if (pw.Highlight) {
					lab.ForeColor = Color.CornflowerBlue;
				}
				pProperties.GControls.Add(lab);
				height += lab.Height;
			}

			// The labels are docked to the top of the panel, so this height fits them exactly.
			pProperties.Height = height;

			int totalHeight = pProperties.Height + pProperties.Location.Y + 2;
			// With no phones or emails the total is 2 + 35 + 2 = 39, which this raises to 67 so
			// the 50 px picture at Y 8 still fits.
			if (totalHeight < 67) {
				totalHeight = 67;
			}

			this.Height = totalHeight;
		}

		public IContact Contact {
			get {
				return contact;
			}
		}

		public bool Checked {
			get {
				return this.ckbSelect.Checked;
			}
			set {
				this.ckbSelect.Checked = value;
			}
		}

		private void ckbSelect_CheckedChanged(object sender, EventArgs e) {
			if (ContactChecked != null) {
				// Raised with null EventArgs; handlers should read Checked from the sender.
				ContactChecked(this, null);
			}
		}

		public event EventHandler ContactChecked;

		protected override void Dispose(bool disposing) {
			if (disposing && components != null) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent() {
			this.imgContact = new GImage();
			this.labName = new GLabel();
			this.labAccount = new GLabel();
			this.ckbSelect = new GCheckBox();
			this.pProperties = new GPanel();
			((ISupportInitialize)this.imgContact).BeginInit();
			this.SuspendLayout();
			// 
			// imgContact
			// 
			this.imgContact.BackColor = Color.Transparent;
			this.imgContact.Location = new Point(39, 8);
			this.imgContact.Name = "imgContact";
			this.imgContact.Size = new Size(50, 50);
			this.imgContact.SizeMode = PictureBoxSizeMode.Zoom;
			this.imgContact.SkinName = "ImgContactSmall";
			this.imgContact.TabIndex = 4;
			// 
			// labName
			// 
			this.labName.Location = new Point(100, 9);
			this.labName.Name = "labName";
			this.labName.Size = new Size(137, 20);
			this.labName.TabIndex = 2;
			// 
			// labAccount
			// 
			this.labAccount.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.labAccount.ForeColor = SystemColors.GrayText;
			this.labAccount.Location = new Point(239, 9);
			this.labAccount.Name = "labAccount";
			this.labAccount.Size = new Size(161, 20);
			this.labAccount.TabIndex = 2;
			// 
			// ckbSelect
			// 
			this.ckbSelect.AutoSize = true;
			this.ckbSelect.Checked = true;
			this.ckbSelect.CheckState = CheckState.Checked;
			this.ckbSelect.Location = new Point(12, 25);
			this.ckbSelect.Name = "ckbSelect";
			this.ckbSelect.Size = new Size(21, 21);
			this.ckbSelect.TabStop = true;
			this.ckbSelect.CheckedChanged += new EventHandler(this.ckbSelect_CheckedChanged);
			// 
			// pProperties
			// 
			this.pProperties.Location = new Point(100, 35);
			this.pProperties.Name = "pProperties";
			this.pProperties.Size = new Size(300, 73);
			// 
			// ContactViewItem
			// 
			this.AutoScaleDimensions = new SizeF(96F, 96F);
			this.AutoScaleMode = AutoScaleMode.Dpi;
			this.GControls.Add(this.labAccount);
			this.GControls.Add(this.labName);
			this.GControls.Add(this.imgContact);
			this.GControls.Add(this.ckbSelect);
			this.GControls.Add(this.pProperties);
			this.Name = "ContactViewItem";
			this.Size = new Size(403, 114);
			((ISupportInitialize)this.imgContact).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
