/*
 * Shows one contact as an editable card for a merge step: its picture, a name picked from or typed
 * over candidate names, an optional account picker, and one editor row per phone number and email.
 * LoadData fills these controls and sizes the properties panel, the buttons and the whole control
 * to fit the rows. SaveChanges writes the name, picture, account and each row's value back inside
 * one BeginEdit/EndEdit pair. The Merge button may first run a confirmation dialog and a backup,
 * then saves and raises Merged; Don't Merge only raises Deleted. isAccountShow records whether the
 * account row is shown, and the properties panel moves 26 pixels whenever that flag changes, so
 * the flag must always match the panel's position.
 */
using System;
using System.Collections.Generic;

using System.IO;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Imaging;

using ZALRELIN.Device;

using WUL.Ctrls;
using WUL.Core;
using WUL.Localization;

namespace IxtaDor.DeviceRes.Information.Contact
{
    public class ContactEditControl : GUserControl
    {
        /// <summary>
        /// The contact being edited; null switches the card to the "no contact" label.
        /// </summary>
        IContact contact;
        /// <summary>
        /// FullName at load time; SaveChanges compares the trimmed name text against it to decide
        /// whether to rewrite the name.
        /// </summary>
        string originContactName;
        /// <summary>
        /// True while the account row is shown, which also means pProperties sits at its designer
        /// position rather than 26 pixels higher.
        /// </summary>
        bool isAccountShow;
        /// <summary>
        /// Static, so it is shared by every instance: once the apply-to-all prompt has been shown,
        /// no card shows it again in this process.
        /// </summary>
        public static bool isMessageBoxDontShowAgain = false;
        public IMobileDevice device;

        private System.ComponentModel.IContainer components = null;
        private GImage imgHead;
        private GLabel labName;
        private GLabel labAccount;
        private GComboBox cbAccount;
        private GPanel pProperties;
        private GLabel labNoContact;
        private GButton btnMerge;
        private GButton btnDontMerge;
        private GComboBox cbName;

        /// <summary>
        /// The designer places pProperties at Y 62 to leave room for the account row; with zero or
        /// one account the row is hidden and the panel moves up 26 pixels to Y 36.
        /// </summary>
        public ContactEditControl(IContact contact, string[] names, AccountItem[] accounts, IMobileDevice device)
        {
            InitializeComponent();

            this.device = device;

            if (accounts != null && accounts.Length > 1)
            {
                this.isAccountShow = true;
                // The handler is detached while the list is filled, so setting SelectedIndex to 0
                // does not raise the apply-to-all prompt.
                this.cbAccount.SelectedIndexChanged -=
                    new EventHandler(cbAccount_SelectedIndexChanged);

                this.cbAccount.Items.AddRange(accounts);
                this.cbAccount.SelectedIndex = 0;

                this.cbAccount.SelectedIndexChanged +=
                    new EventHandler(cbAccount_SelectedIndexChanged);
            }
            else
            {
                // The chained assignment hides the label and combo box and clears the flag in one
                // statement.
                this.isAccountShow = labAccount.Visible = cbAccount.Visible = false;
                this.pProperties.Location = new Point(
                    pProperties.Location.X,
                    pProperties.Location.Y - 26);
            }

            this.LoadData(contact, names);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            cbAccount.DropDownListBox.BackColor = cbName.DropDownListBox.BackColor = Color.White;
        }

        public event AcountChangedHandler SelectedAccountChanged;
        public event EventHandler Deleted;
        public event EventHandler Merged;

        /// <summary>
        /// Reloads with a new account list and moves the panel only when the row's visibility
        /// changes: hidden to shown moves it down 26, shown to hidden moves it up 26, and no change
        /// leaves it in place, so repeated calls never drift.
        /// </summary>
        public void LoadData(IContact contact, string[] names, AccountItem[] accounts)
        {
            bool oldIsAccountShow = this.isAccountShow;

            if (accounts != null && accounts.Length > 1)
            {
                this.isAccountShow = true;
                this.cbAccount.SelectedIndexChanged -= new EventHandler(cbAccount_SelectedIndexChanged);

                // Clearing first keeps accounts from an earlier load from piling up in the list.
                this.cbAccount.Items.Clear();
                this.cbAccount.Items.AddRange(accounts);
                this.cbAccount.SelectedIndex = 0;

                this.cbAccount.SelectedIndexChanged += new EventHandler(cbAccount_SelectedIndexChanged);

                if (!oldIsAccountShow)
                {
                    this.pProperties.Location = new Point(
                        pProperties.Location.X,
                        pProperties.Location.Y + 26);
                }
            }
            else
            {
                this.isAccountShow = labAccount.Visible = cbAccount.Visible = false;
                if (oldIsAccountShow)
                {
                    this.pProperties.Location = new Point(
                        pProperties.Location.X,
                        pProperties.Location.Y - 26);
                }
            }

            this.LoadData(contact, names);
        }

        /// <summary>
        /// With a null contact only the "no contact" label stays visible. Otherwise this fills the
        /// picture and name, rebuilds one editor row per phone and email that is not deleted, and
        /// then resizes the layout from the rows' total height.
        /// </summary>
        public void LoadData(IContact contact, string[] names)
        {
            this.contact = contact;
            if (contact == null)
            {
                this.SetControlsVisible(false);
            }
            else
            {
                this.SetControlsVisible(true);
                // With no picture data, the skin placeholder image is shown instead.
                if (contact.PictureData == null)
                {
                    this.imgHead.Image = null;
                    this.imgHead.SkinName = "ImgContactSmall";
                }
                else
                {
                    // If decoding fails, the image is cleared but SkinName is left as it was; the
                    // stream is disposed in every case.
                    MemoryStream ms = new MemoryStream(contact.PictureData);
                    try
                    {
                        this.imgHead.Image = Image.FromStream(ms);
                        this.imgHead.SkinName = "";
                    }
                    catch
                    {
                        this.imgHead.Image = null;
                    }
                    finally
                    {
                        ms.Dispose();
                    }
                }

                this.originContactName = cbName.Text = contact.FullName;
                this.cbName.Items.Clear();
                // Removes the editor rows from the previous contact before new ones are added.
                this.pProperties.GControls.Clear();
                this.cbName.Items.AddRange(names);
                int height = 0;
                bool hasProperty = false;
                if (contact.PhoneNumbers.Count > 0)
                {
                    hasProperty = true;

                    string phoneTitle = ML.GetText(
                        "ContactInfo.PhoneTitle",
                        "Phone");

                    // Only the first row that is not deleted gets the group title; later rows get
                    // an empty label. For example, with three phones where the second is deleted,
                    // the rows read "Phone" and then blank.
                    bool flag = false;
                    foreach (IContactNormalProperty item in contact.PhoneNumbers)
                    {
                        if (item.ItemState != DataItemState.Deleted)
                        {
                            if (flag)
                            {
                                phoneTitle = string.Empty;
                            }
                            ContactPropertyEditor ctrl = new ContactPropertyEditor(
                                item,
                                phoneTitle,
                                EditorType.PhoneNumber);

                            ctrl.Dock = DockStyle.Top;
                            this.pProperties.GControls.Add(ctrl);
                            height += ctrl.Height;

                            flag = true;
                        }
                    }
                }
                if (contact.Emails.Count > 0)
                {
                    hasProperty = true;

                    string emailTitle = ML.GetText(
                        "INF_Email",
                        "Email");

                    bool flag = false;
                    foreach (IContactNormalProperty item in contact.Emails)
                    {
                        if (item.ItemState != DataItemState.Deleted)
                        {
                            if (flag)
                            {
                                emailTitle = string.Empty;
                            }
                            ContactPropertyEditor ctrl = new ContactPropertyEditor(
                                item,
                                emailTitle,
                                EditorType.Email);
                            ctrl.Dock = DockStyle.Top;
                            this.pProperties.GControls.Add(ctrl);
                            height += ctrl.Height;

                            flag = true;
                        }
                    }
                }

                // Visibility depends on the list counts, not on how many rows were actually added.
                this.pProperties.Visible = hasProperty;
                // Worked example with the account row shown and two rows of the designer height
                // 33: the panel height is 71, the buttons go to 62 + 71 + 15 = 148, and the
                // control height is 62 + 71 + 60 = 193.
                this.pProperties.Height = height + 5;

                this.btnDontMerge.Location = new Point(btnDontMerge.Location.X,
                    pProperties.Location.Y + pProperties.Height + 15);

                this.btnMerge.Location = new Point(btnMerge.Location.X,
                    pProperties.Location.Y + pProperties.Height + 15);

                this.Height = pProperties.Location.Y + pProperties.Height + 60;
            }
        }

        /// <summary>
        /// Returns true when the name changed or any editor row reports a changed value; picture
        /// and account writes do not affect the result. A null contact returns false without
        /// editing anything.
        /// </summary>
        public bool SaveChanges()
        {
            bool result = false;
            if (contact != null)
            {
                contact.BeginEdit();
                string newName = cbName.Text.Trim();
                if (newName != originContactName)
                {
                    // The whole new name goes into GivenName and the other name parts are cleared,
                    // so the old family and middle names do not combine with it.
                    contact.GivenName = newName;
                    contact.FamilyName = string.Empty;
                    contact.MiddleName = string.Empty;
                    result = true;
                }
                // Whenever an image is loaded, it is saved back as PNG on every call; an encoding
                // error is ignored and leaves PictureData unchanged.
                if (imgHead.Image != null)
                {
                    MemoryStream ms = new MemoryStream();
                    try
                    {
                        imgHead.Image.Save(ms, ImageFormat.Png);
                        contact.PictureData = ms.ToArray();
                    }
                    catch
                    {
                    }
                    finally
                    {
                        ms.Dispose();
                    }
                }
                // The account name and type are written only when the selected account's name
                // differs from the contact's.
                if (cbAccount.SelectedIndex > -1)
                {
                    AccountItem account = cbAccount.SelectedItem as AccountItem;
                    if (contact.AccountName != account.ContactAccount.Name)
                    {
                        contact.AccountName = account.ContactAccount.Name;
                        contact.AccountType = account.ContactAccount.Type;
                    }
                }

                // Every child of pProperties is treated as a ContactPropertyEditor. The loop calls
                // each row even after one reports a change, because each call also writes that
                // row's value.
                foreach (GControl ctrl in pProperties.GControls)
                {
                    if (((ContactPropertyEditor)ctrl).SaveChanges())
                    {
                        result = true;
                    }
                }

                contact.EndEdit();
            }

            return result;
        }

        /// <summary>
        /// Selects the listed account whose name matches exactly (a case-sensitive comparison); the
        /// last match wins, and no match leaves the selection as it is. The handler is detached so
        /// this sync cannot prompt or raise SelectedAccountChanged. It does nothing while the combo
        /// box is hidden.
        /// </summary>
        public void SetAccount(AccountItem item)
        {
            if (cbAccount.Visible)
            {
                cbAccount.SelectedIndexChanged -= new EventHandler(cbAccount_SelectedIndexChanged);

                AccountItem result = null;
                foreach (AccountItem account in cbAccount.Items)
                {
                    if (string.Compare(item.ContactAccount.Name, account.ContactAccount.Name) == 0)
                    {
                        result = account;
                    }
                }
                if (result != null)
                {
                    cbAccount.SelectedItem = result;
                }

                cbAccount.SelectedIndexChanged += new EventHandler(cbAccount_SelectedIndexChanged);
            }
        }

        private void SetControlsVisible(bool isShowControl)
        {
            this.btnMerge.Enabled =
                this.imgHead.Visible =
                this.labName.Visible =
                this.labAccount.Visible =
                this.cbName.Visible =
                this.pProperties.Visible = isShowControl;

            this.labNoContact.Visible = !isShowControl;

            // The account row shows only when accounts exist and the card is showing a contact;
            // this overrides the labAccount value set above.
            if (this.isAccountShow && isShowControl)
            {
                this.cbAccount.Visible = this.labAccount.Visible = true;
            }
            else
            {
                this.cbAccount.Visible = this.labAccount.Visible = false;
            }
        }

        private void cbAccount_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The flag is set before the dialog opens, so answering No also suppresses the prompt
            // for every card afterwards; only Yes raises SelectedAccountChanged with the chosen
            // item.
            if (cbAccount.SelectedIndex > -1)
            {
                AccountItem item = cbAccount.SelectedItem as AccountItem;
                string message = ML.GetText("INF_ApplyAccountToAll",
                    "Apply {0} to all?");
                message = string.Format(message, item.ContactAccount.Name);

                if (!isMessageBoxDontShowAgain)
                {
                    isMessageBoxDontShowAgain = true;

                    if (MsgBox.Show(message, MessageBoxButtons.YesNo) == System.Windows.Forms.DialogResult.Yes)
                    {
                        if (SelectedAccountChanged != null)
                        {
                            SelectedAccountChanged(this, item);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Raises Deleted with null arguments and saves nothing.
        /// </summary>
        private void btnDontMerge_Click(object sender, EventArgs e)
        {
            if (Deleted != null)
            {
                Deleted(this, null);
            }
        }

        private void btnMerge_Click(object sender, EventArgs e)
        {
            this.DoMerge();
        }

        /// <summary>
        /// The confirmation runs only when SingleMergeConfirmForm.ShouldAsk is set. The backup
        /// check box is hidden after a backup has been made or after the first showing. Any answer
        /// other than Yes returns without saving. If a backup is requested, the progress form runs
        /// and its completion is stored for later cards. Changes are then saved, ignoring the
        /// result, and Merged is raised.
        /// </summary>
        private void DoMerge()
        {
            if (SingleMergeConfirmForm.ShouldAsk)
            {
                using (SingleMergeConfirmForm form = new SingleMergeConfirmForm())
                {
                    if (ContactsMergeForm.IsBackuped || (!SingleMergeConfirmForm.FirstShow))
                    {
                        form.HideBackupCheckBox();
                    }
                    if (form.ShowDialog(this) != DialogResult.Yes)
                    {
                        return;
                    }

                    if (!ContactsMergeForm.SingleMerged)
                    {
                        ContactsMergeForm.SingleMerged = true;
                    }

                    if (form.IsBackupNeeded)
                    {
                        using (MergeBackupProgressForm form2 = new MergeBackupProgressForm(device))
                        {
                            form2.ShowDialog(this);
                            ContactsMergeForm.IsBackuped = form2.IsBackupCompleted;
                        }
                    }
                }
            }

            this.SaveChanges();

            if (this.Merged != null)
            {
                this.Merged(this, null);
            }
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
        /// pProperties starts hidden at Y 62, below the account row; the 26-pixel shifts in the
        /// constructor and LoadData are measured from this position.
        /// </summary>
        private void InitializeComponent()
        {
            this.labName = new GLabel();
            this.labAccount = new GLabel();
            this.cbAccount = new GComboBox();
            this.pProperties = new GPanel();
            this.labNoContact = new GLabel();
            this.btnMerge = new GButton();
            this.btnDontMerge = new GButton();
            this.imgHead = new GImage();
            this.cbName = new GComboBox();
            ((System.ComponentModel.ISupportInitialize)(this.imgHead)).BeginInit();
            this.SuspendLayout();
            // 
            // labName
            // 
            this.labName.AutoHeight = true;
            this.labName.Location = new Point(70, 12);
            this.labName.Name = "labName";
            this.labName.Size = new Size(67, 13);
            this.labName.Text = "Name";
            this.labName.TextAlign = ContentAlignment.TopRight;
            // 
            // labAccount
            // 
            this.labAccount.AutoHeight = true;
            this.labAccount.Location = new Point(70, 39);
            this.labAccount.Name = "labAccount";
            this.labAccount.Size = new Size(67, 13);
            this.labAccount.Text = "Account";
            this.labAccount.TextAlign = ContentAlignment.TopRight;
            // 
            // cbAccount
            // 
            this.cbAccount.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cbAccount.ItemHeight = 20;
            this.cbAccount.Location = new Point(143, 37);
            this.cbAccount.Name = "cbAccount";
            this.cbAccount.Size = new Size(174, 24);
            this.cbAccount.TabStop = true;
            this.cbAccount.SelectedIndexChanged += new EventHandler(this.cbAccount_SelectedIndexChanged);
            // 
            // pProperties
            // 
            this.pProperties.Location = new Point(64, 62);
            this.pProperties.Name = "pProperties";
            this.pProperties.Size = new Size(266, 63);
            this.pProperties.Visible = false;
            // 
            // labNoContact
            // 
            this.labNoContact.Location = new Point(8, 15);
            this.labNoContact.Name = "labNoContact";
            this.labNoContact.Size = new Size(324, 36);
            this.labNoContact.Text = "Select at least two contacts to merge. ";
            this.labNoContact.TextAlign = ContentAlignment.MiddleCenter;
            this.labNoContact.Visible = false;
            // 
            // btnMerge
            // 
            this.btnMerge.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.btnMerge.BackgroundSkin = "BlueButton";
            this.btnMerge.Location = new Point(223, 132);
            this.btnMerge.Margin = new Padding(0);
            this.btnMerge.Name = "btnMerge";
            this.btnMerge.Size = new Size(104, 32);
            this.btnMerge.Text = "Merge";
            this.btnMerge.Click += new EventHandler(this.btnMerge_Click);
            // 
            // btnDontMerge
            // 
            this.btnDontMerge.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.btnDontMerge.Location = new Point(81, 132);
            this.btnDontMerge.Margin = new Padding(0);
            this.btnDontMerge.Name = "btnDontMerge";
            this.btnDontMerge.Size = new Size(136, 32);
            this.btnDontMerge.Text = "Don't Merge";
            this.btnDontMerge.Click += new EventHandler(this.btnDontMerge_Click);
            // 
            // imgHead
            // 
            this.imgHead.Location = new Point(3, 10);
            this.imgHead.Name = "imgHead";
            this.imgHead.Size = new Size(50, 50);
            this.imgHead.SizeMode = PictureBoxSizeMode.Zoom;
            this.imgHead.SkinName = "ImgContactSmall";
            // 
            // cbName
            // 
            this.cbName.ItemHeight = 20;
            this.cbName.Location = new Point(143, 9);
            this.cbName.Name = "cbName";
            this.cbName.Size = new Size(174, 24);
            this.cbName.TabStop = true;
            // 
            // ContactEditControl
            // 
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.GControls.Add(this.labNoContact);
            this.GControls.Add(this.imgHead);
            this.GControls.Add(this.btnMerge);
            this.GControls.Add(this.labAccount);
            this.GControls.Add(this.btnDontMerge);
            this.GControls.Add(this.pProperties);
            this.GControls.Add(this.labName);
            this.GControls.Add(this.cbAccount);
            this.GControls.Add(this.cbName);
            this.Margin = new Padding(0);
            this.Name = "ContactEditControl";
            this.Size = new Size(335, 172);
            ((System.ComponentModel.ISupportInitialize)(this.imgHead)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
