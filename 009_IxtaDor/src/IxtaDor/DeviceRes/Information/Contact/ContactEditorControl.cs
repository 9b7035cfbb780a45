/*
 * Shows one device contact or a blank quick-create form. A wizard with two pages switches between
 * them, and so do two group combo boxes: cbGroup on the detail page and cobGroup on the create
 * page. Callers first hand over the device with BindDevice, because the combo fillers do nothing
 * without it. They then call RefreshView, where null selects create mode and a contact selects the
 * detail view. SetComboxData turns the device's accounts and groups into checkable account,
 * Ungrouped and group items. The create button, the edit dialog and closing the group drop-down
 * all write the contact and raise Save. Its flag is true only for a newly created contact.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using System.IO;
using WUL.Ctrls;
using ZALRELIN.Device;
using WUL.Localization;

namespace IxtaDor.DeviceRes.Information.Contact
{
    [ToolboxItem(true)]
    public partial class ContactEditorControl : GUserControl
    {
        /// <summary>
        /// The contact being shown. Null means the control is in create mode, and SetComboxData and
        /// the Save paths branch on that.
        /// </summary>
        private IContact contact = null;
        /// <summary>
        /// Set only by BindDevice. SetComboxData returns at once while it is null. The create and
        /// load paths read it without checking.
        /// </summary>
        private IMobileDevice device = null;
        /// <summary>
        /// The last edit dialog opened by btnEdit_Click, kept so that CloseEditorForm can close it
        /// from outside.
        /// </summary>
        CreateNewContactForm editorContactForm = null;
        /// <summary>
        /// Placeholder text for cobGroup, chosen by LoadCobItems or LoadCobItems_IOS ("Group" or
        /// "Account") and reapplied whenever cobGroup's text is cleared or reset.
        /// </summary>
        private string placeHolderText;

        /// <summary>
        /// When true, the next cobGroup_DropDown rebuilds cobGroup's items and then clears the
        /// flag. A reset sets it again.
        /// </summary>
        private bool reloadGroup = true;

        /// <summary>
        /// Designer code selects pgShow; the constructor then switches to the create page, so a new
        /// control starts in create mode.
        /// </summary>
        public ContactEditorControl()
        {
            this.InitializeComponent();

            this.wzContactEdit.ActivePage = this.pgCreateNew;

            // Both group combos use check boxes with multi-select, so a contact can be placed in
            // several groups at once.
            this.cbGroup.CheckBoxes = true;
            this.cbGroup.SelectionMode = SelectionMode.MultiSimple;
            this.cbGroup.CheckBoxSelectMode = true;

            this.cobGroup.CheckBoxes = true;
            this.cobGroup.SelectionMode = SelectionMode.MultiSimple;
            this.cobGroup.CheckBoxSelectMode = true;
        }

        /// <summary>
        /// 联系人组ID，不能是分组名，分组名可能会被用户修改
        /// </summary>
        public int GroupID { get; set; }

        /// <summary>
        /// Bolds the display name once the control loads. The account-type icon is hidden unless
        /// the current device is iOS.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            this.labDisplayName.Font = new Font(this.labDisplayName.Font, FontStyle.Bold);
            if (!MainForm.CurrentIsIOS)
                this.imgAccountType.Hide();
        }

        public void BindDevice(IMobileDevice device)
        {
            this.device = device;
        }

        /// <summary>
        /// A null contact clears the create form and refills cobGroup before showing the create
        /// page. A contact switches to the detail page and fills it through ShowDetail.
        /// </summary>
        public void RefreshView(IContact contact)
        {
            if (contact == null)
            {
                this.contact = null;
                // Runs the Reset handler directly, passing null sender and args, to clear the text
                // boxes and set reloadGroup.
                this.btnReset_Click(null, null);
                SetComboxData(this.cobGroup);
                this.wzContactEdit.ActivePage = this.pgCreateNew;
            }
            else
            {
                this.contact = contact;
                this.wzContactEdit.ActivePage = this.pgShow;
                this.ShowDetail();
            }
        }

        /// <summary>
        /// Redraws the detail page for the contact already held, without changing pages.
        /// </summary>
        public void RefreshExistsView()
        {
            this.ShowDetail();
        }
        private void SetSimulatePlaceHolderText()
        {
             this.cobGroup.PlaceHolderText = this.placeHolderText;
        }

        /// <summary>
        /// Does nothing if the edit dialog was never opened.
        /// </summary>
        public void CloseEditorForm()
        {
            if (editorContactForm != null)
            {
                editorContactForm.Close();
            }
        }

        /// <summary>
        /// Does nothing after disposal or with no contact. A call from another thread is re-sent to
        /// the UI thread through Invoke and the current call returns.
        /// </summary>
        private void ShowDetail()
        {
            if (this.IsDisposed || contact == null)
                return;

            if (this.InvokeRequired)
            {
                this.Invoke(new MethodInvoker(this.ShowDetail));
                return;
            }

            // Starts from the default skin with no image, so a contact without a picture, or with
            // one that cannot be decoded, shows the default head.
            this.imgHead.SkinName = "ImgDefaultContact";
            this.imgHead.Image = null;
            if (this.contact.PictureData != null)
            {
                MemoryStream stream = new MemoryStream(contact.PictureData);
                try
                {
                    // If the bytes fail to decode, the empty catch leaves the default skin in
                    // place. The skin is cleared only after a decode succeeds.
                    this.imgHead.Image = System.Drawing.Image.FromStream(stream);
                    this.imgHead.SkinName = string.Empty;
                }
                catch { }
                finally
                {
                    stream.Dispose();
                }
            }

            this.labDisplayName.Text = ContactUtil.Instance.GetDisplayName(contact, true);
            // Refills both group combos, so the create page's cobGroup is rebuilt with this
            // contact's group checks as well.
            this.SetComboxData();
            if (MainForm.CurrentIsIOS)
                this.SetAccountImg();
                
            
            // Each refresh discards the previous detail sections and builds fresh ones from the
            // current contact.
            this.pnlLayout.Controls.Clear();
            ContactDetailViewerControl PhoneNumberCtrl = new ContactDetailViewerControl(contact, device, EditorType.PhoneNumber);
            ContactDetailViewerControl EmailCtrl = new ContactDetailViewerControl(contact, device, EditorType.Email);
            ContactDetailViewerControl ImCtrl = new ContactDetailViewerControl(contact, device, EditorType.IM);
            ContactDetailViewerControl DateCtrl = new ContactDetailViewerControl(contact, device, EditorType.Date);
            ContactDetailViewerControl AddrCtrl = new ContactDetailViewerControl(contact, device, EditorType.Address);
            ContactDetailViewerControl OrgCtrl = new ContactDetailViewerControl(contact, device, EditorType.Organization);
            ContactDetailViewerControl webSite = new ContactDetailViewerControl(contact, device, EditorType.WebSite);
            ContactDetailViewerControl noteCtrl = new ContactDetailViewerControl(contact, device, EditorType.Note);

            // All sections dock to the top of the scrolling panel, so the order of the Add calls
            // below decides their vertical order.
            PhoneNumberCtrl.Dock = DockStyle.Top;
            EmailCtrl.Dock = DockStyle.Top;
            ImCtrl.Dock = DockStyle.Top;
            DateCtrl.Dock = DockStyle.Top;
            AddrCtrl.Dock = DockStyle.Top;
            OrgCtrl.Dock = DockStyle.Top;
            webSite.Dock = DockStyle.Top;
            noteCtrl.Dock = DockStyle.Top;

            this.pnlLayout.Controls.Add(PhoneNumberCtrl);
            this.pnlLayout.Controls.Add(EmailCtrl);
            this.pnlLayout.Controls.Add(ImCtrl);
            this.pnlLayout.Controls.Add(DateCtrl);
            this.pnlLayout.Controls.Add(AddrCtrl);
            this.pnlLayout.Controls.Add(OrgCtrl);
            this.pnlLayout.Controls.Add(noteCtrl);
            this.pnlLayout.Controls.Add(webSite);
        }

        /// <summary>
        /// Fills cbGroup first and then cobGroup from the same device data and contact.
        /// </summary>
        public void SetComboxData()
        {
            this.SetComboxData(cbGroup);
            this.SetComboxData(cobGroup);
        }

        /// <summary>
        /// Rebuilds comboBox as a flat list of items. Each account item is followed by its
        /// Ungrouped item and then that account's groups. Check marks are set from the contact's
        /// groups or from GroupID. Item-check handling is turned off while the list is rebuilt.
        /// </summary>
        public void SetComboxData(GAccountComboBox comboBox)
        {
            if (this.device == null)
                return;

            comboBox.ItemCheckControlEnabled = false;

            // index tracks the list position of the last item added, for use with SetItemChecked.
            // It starts at -1 so that the first account's "+= 2" lands on its Ungrouped item.
            int index = -1;
            string tmpName = string.Empty;

            comboBox.BeginUpdate();
            try
            {
                comboBox.Items.Clear();
                // With no accounts, one placeholder account labelled "Other" and its Ungrouped
                // item fill positions 0 and 1. All device groups follow, with no account filter.
                if (this.device.ContactManager.Accounts.Count == 0)
                {
                    GAccountComboBox.AccountItem tmpItem = new GAccountComboBox.AccountItem(ML.GetText("INF_Other", "Other"), ML.GetText("INF_Other", "Other"));
                    GAccountComboBox.GroupItem tmpGroupItem = new GAccountComboBox.GroupItem(ML.GetText("ContactInfo.Ungrouped", "Ungrouped"), tmpItem, new ContactNodeData(null, null, -1));
                    comboBox.Items.Add(tmpItem);
                    comboBox.Items.Add(tmpGroupItem);
                    if (contact == null)
                    {
                        // With GroupID -3 and no contact, position 1, the Ungrouped item just
                        // added, is checked.
                        if (GroupID == -3)
                        {
                            comboBox.DropDownListBox.SetItemChecked(1, true);
                        }
                    }
                    foreach (IContactGroup item in this.device.ContactManager.Groups)
                    {
                        comboBox.Items.Add(new GAccountComboBox.GroupItem(item.Name, tmpItem, new ContactNodeData(item.AccountName, item.AccountType, item.Id)));
                        ++index;
                        if (contact != null)
                            if (contact.Groups.Contains(item.Id))
                            {
                                comboBox.Text = item.Name;
                                comboBox.DropDownListBox.SetItemChecked(index, true);
                            }
                    }
                }
                else
                {
                    // On iOS, create mode lists only local accounts. An existing contact lists
                    // only the account whose type and name both match its own.
                    foreach(IContactAccount iContactAccount in device.ContactManager.Accounts)
                    {
                        if (MainForm.CurrentIsIOS && contact == null && iContactAccount.Kind != AccountKind.Local)
                            continue;
                        if (MainForm.CurrentIsIOS && contact != null && (contact.AccountType != iContactAccount.Type || iContactAccount.Name != contact.AccountName))
                            continue;
                        GAccountComboBox.AccountItem tmpItem = new GAccountComboBox.AccountItem(iContactAccount.Name, iContactAccount.Type);
                        GAccountComboBox.GroupItem tmpGroupItem = new GAccountComboBox.GroupItem(ML.GetText("ContactInfo.Ungrouped", "Ungrouped"), tmpItem, new ContactNodeData(iContactAccount.Name, iContactAccount.Type, -1));
                        comboBox.Items.Add(tmpItem);
                        comboBox.Items.Add(tmpGroupItem);

                        if (contact == null)
                        {
                            if (GroupID == -3)
                            {
                                comboBox.DropDownListBox.SetItemChecked(1, true);
                            }
                        }


                        // Steps over the account item and its Ungrouped item. For the first
                        // account listed, index goes from -1 to 1, which is its Ungrouped item,
                        // and groups then take positions 2, 3 and so on.
                        index += 2;
                        if (contact != null)
                        {
                            // A contact with no groups, or with only group ID -1, has its own
                            // account's Ungrouped item checked. That account's label is kept for
                            // the combo text, which is set after the fill.
                            if (contact.Groups.Count ==0 || contact.Groups.Count==1 && contact.Groups[0].GroupId ==-1 )
                            {
                                if (contact.AccountName == iContactAccount.Name)
                                {
                                    tmpName = tmpItem.ToString();
                                    comboBox.DropDownListBox.SetItemChecked(index, true);
                                }
                            }
                        }
                        foreach (IContactGroup item in this.device.ContactManager.Groups)
                        {
                            if (item.AccountName == iContactAccount.Name)
                            {
                                comboBox.Items.Add(new GAccountComboBox.GroupItem(item.Name, tmpItem, new ContactNodeData(iContactAccount.Name, iContactAccount.Type, item.Id)));
                                ++index;
                                // The && binds before the ||, so a group matching GroupID is
                                // checked even when a contact is shown. Each check also overwrites
                                // the combo text, which ends as the last matching group's name.
                                if (contact != null && contact.Groups.Contains(item.Id) || GroupID == item.Id)
                                {
                                    comboBox.Text = item.Name;
                                    comboBox.DropDownListBox.SetItemChecked(index, true);
                                }
                            }
                        }
                    }

                }
            }
            catch { }
            finally
            {
                comboBox.EndUpdate();
            }

            // With several groups, the count is appended to the last group name set. For example,
            // two groups, the last named "Work", give "Work(2)".
            if (contact != null && contact.Groups.Count > 1)
                comboBox.Text += "(" + contact.Groups.Count.ToString() + ")";
            else if(contact!=null)
            {
                if (contact.Groups.Count ==0 || contact.Groups.Count==1 && contact.Groups[0].GroupId ==-1 )
                {
                    comboBox.Text = tmpName;
                }
            }
            comboBox.ItemCheckControlEnabled = true;
        }

        /// <summary>
        /// Opens the edit dialog modally. The using block disposes it when it closes. Only an OK
        /// result redraws the view and raises Save with false, meaning an existing contact.
        /// </summary>
        private void btnEdit_Click(object sender, EventArgs e)
        {
            using (CreateNewContactForm frm = this.editorContactForm = new CreateNewContactForm(this.device, this.contact))
            {
                if (frm.ShowDialog(this) == DialogResult.OK)
                {
                    frm.Text = ML.GetText("INF_EditorContact", "Edit contact");
                    this.RefreshView(this.contact);
                    if (this.Save != null)
                        this.Save(false, this.contact);
                }
            }
        }

        /// <summary>
        /// Validates the form and creates a contact on the device. It then fills the contact's
        /// name, phone, email, account and groups, and passes it to Save with true.
        /// </summary>
        private void btnCreateNew_Click(object sender, EventArgs e)
        {
            string name = this.txtFullName.Text.Trim();
            string tel = this.txtPhoneNumber.Text.Trim();
            if (name.Length == 0)
            {
                MsgBox.Show(ML.GetText("INF_InputName", "Please input contact name!"));
                return;
            }

            // The contact is added to the device's contact list before the phone number is
            // checked.
            IContact contact = this.device.ContactManager.Contacts.Add("", "", "");
            if (this.txtPhoneNumber.Text.Trim().Length > 0)
            {
                // The cleaned value tel is used only for the pattern check. The number stored
                // comes from the trimmed text box.
                tel = Global.SBCToDBC(tel);

                // Any character outside the pattern's allowed set rejects the number and shows a
                // warning.
                if (Regex.IsMatch(tel, "[^0-9 +\\-\\\\*#\\\\(\\\\)pwPW,nN;/.]") == true)
                {
                    MsgBox.ShowWarn(ML.GetText("INF_PhoneNumberInvalid", "Phone number invalid."));
                    return;
                }
                contact.PhoneNumbers.Add("2", this.txtPhoneNumber.Text.Trim());
            }

            // The trimmed name is split at its first space: "Ann Lee Smith" gives GivenName "Ann"
            // and FamilyName "Lee Smith". A name with no space goes wholly into GivenName.
            int _index = name.IndexOf(' ');
            if (_index > 0)
            {
                contact.GivenName = name.Substring(0, _index);
                contact.FamilyName = name.Substring(_index + 1, name.Length - _index - 1);
            }
            else
            {
                contact.GivenName = name;
            }



            if (this.txtEmail.Text.Trim().Length > 0)
            {
                contact.Emails.Add("2", this.txtEmail.Text.Trim());
            }



            // With nothing checked, the contact joins the device's first account, if there is one,
            // and gets no groups.
            if (cobGroup.DropDownListBox.CheckedItems.Count == 0)
            {
                if (device.ContactManager.Accounts.Count >0)
                {
                    IContactAccount account = device.ContactManager.Accounts[0];
                    contact.AccountName = account.Name;
                    contact.AccountType = account.Type;
                }
                
            }
            else
            {
                List<int> groupIdlist = new List<int>();

                // Each checked item overwrites the account, so the last checked item decides it.
                // An item with a negative group ID, such as an Ungrouped item, clears the groups
                // collected so far.
                foreach (GAccountComboBox.GroupItem item in cobGroup.DropDownListBox.CheckedItems)
                {
                    if (item != null)
                    {
                        contact.AccountName = item.ContactNodeData.AccountName;
                        contact.AccountType = item.ContactNodeData.AccountType;
                        if (item.ContactNodeData.GroupID < 0)
                        {
                            contact.Groups.Clear();
                        }
                        else
                        {
                            groupIdlist.Add(item.ContactNodeData.GroupID);
                            if (!contact.Groups.Contains(item.ContactNodeData.GroupID))
                                contact.Groups.Add(item.ContactNodeData.GroupID);
                        }
                    }



                }
                // Removes any group that was not among the checked group IDs.
                foreach (IContactGroupProperty item2 in contact.Groups)
                {
                    if (!groupIdlist.Contains(item2.GroupId))
                        contact.Groups.Remove(item2);
                }
            }

            if(this.Save!=null)
                this.Save(true, contact);
        }
        /// <summary>
        /// Compares the contact's group IDs with the checked ones, each joined into a digit string.
        /// SaveGroup runs only when the strings differ, and listing the same IDs in another order
        /// also counts as different. The combo text is updated either way.
        /// </summary>
        private void cbGroup_DropDownClosed(object sender, EventArgs e)
        {
            StringBuilder oldGroupString = new StringBuilder();
            StringBuilder newGroupString = new StringBuilder();
            foreach (IContactGroupProperty item in this.contact.Groups)
            {
                oldGroupString.Append(item.GroupId);
            }
            foreach (object obj in cbGroup.DropDownListBox.CheckedItems)
            {
                if(obj is GAccountComboBox.GroupItem)
                {
                    GAccountComboBox.GroupItem item =obj as GAccountComboBox.GroupItem;
                    newGroupString.Append(item.ContactNodeData.GroupID);
                }
            }
            // Several checks show as the first item's text plus the count, for example
            // "Family(3)". A single Ungrouped check shows its account's name, and no check shows
            // empty text.
            if (cbGroup.DropDownListBox.CheckedItems.Count > 1)
                cbGroup.Text = cbGroup.DropDownListBox.CheckedItems[0].ToString() + "(" + cbGroup.DropDownListBox.CheckedItems.Count.ToString() + ")";
            else if (cbGroup.DropDownListBox.CheckedItems.Count == 1)
            {
                GAccountComboBox.GroupItem item = cbGroup.DropDownListBox.CheckedItems[0] as GAccountComboBox.GroupItem;
                if (item != null)
                {
                    if (item.ContactNodeData.GroupID < 0)
                        cbGroup.Text = item.AccountItem.ToString();
                    else
                        cbGroup.Text = item.Name;
                }
            }
            else
                cbGroup.Text = string.Empty;

            if (oldGroupString.ToString() != newGroupString.ToString())
                SaveGroup();
        }

        /// <summary>
        /// Each docking pass sets cobGroup's drop-down width to its current width.
        /// </summary>
        protected override void DockControls()
        {
            base.DockControls();
            this.cobGroup.DropDownWidth = this.cobGroup.Width;
        }

        /// <summary>
        /// Writes cbGroup's checked groups into the contact between BeginEdit and EndEdit. It then
        /// disables cbGroup until EnableGroupSelection is called and raises Save with false.
        /// </summary>
        public void SaveGroup()
        {
            List<int> groupIdlist = new List<int>();
            this.contact.BeginEdit();
            foreach (object obj in cbGroup.DropDownListBox.CheckedItems)
            {
                if (obj is GAccountComboBox.GroupItem)
                {
                    GAccountComboBox.GroupItem item = obj as GAccountComboBox.GroupItem;
                    if (item != null)
                    {
                        this.contact.AccountName = item.ContactNodeData.AccountName;
                        this.contact.AccountType = item.ContactNodeData.AccountType;
                        // A checked item with a negative group ID clears all the contact's groups
                        // and stops the scan, so later checked items are ignored. An empty ID list
                        // then leaves the removal loop nothing to keep.
                        if (item.ContactNodeData.GroupID < 0)
                        {
                            this.contact.Groups.Clear();
                            break;
                        }
                        else
                        {
                            groupIdlist.Add(item.ContactNodeData.GroupID);
                            if (!this.contact.Groups.Contains(item.ContactNodeData.GroupID))
                                this.contact.Groups.Add(item.ContactNodeData.GroupID);
                        }
                    }
                }

            }
            foreach (IContactGroupProperty item2 in this.contact.Groups)
            {
                if (!groupIdlist.Contains(item2.GroupId))
                    this.contact.Groups.Remove(item2);
            }
            this.contact.EndEdit();
            cbGroup.Enabled = false;

            if (this.Save != null)
                this.Save(false, this.contact);

        }

        /// <summary>
        /// Turns cbGroup back on after SaveGroup has disabled it.
        /// </summary>
        public void EnableGroupSelection()
        {
            this.cbGroup.Enabled = true;
        }



        /// <summary>
        /// Clears the create form's text boxes and cobGroup's text. It marks cobGroup for
        /// rebuilding on its next drop-down and restores the placeholder.
        /// </summary>
        private void btnReset_Click(object sender, EventArgs e)
        {
            this.txtFullName.Text = this.txtPhoneNumber.Text = this.txtEmail.Text = this.cobGroup.Text = string.Empty;
            reloadGroup = true;
            this.SetSimulatePlaceHolderText();
        }

        /// <summary>
        /// GetAccountInfos fills the tooltip and skin for the contact's account type. The Edit
        /// button shows only for contacts of the phone account type.
        /// </summary>
        private void SetAccountImg()
        {
            string tooltip = string.Empty;
            string skin = string.Empty;
            int primaryLineNumber = 0;
            ContactUtil.GetAccountInfos(this.contact.AccountType, ref tooltip, ref skin, ref primaryLineNumber);
            this.imgAccountType.ToolTip = tooltip;
            this.imgAccountType.SkinName = skin;
            this.btnEdit.Visible = this.contact.AccountType == ContactUtil.PhoneAccount;
        }

        /// <summary>
        /// Lists only the groups of the account found under "Local", each as a checkable item. With
        /// no accounts at all, it throws ArgumentException; EndUpdate still runs in the finally
        /// block.
        /// </summary>
        public void LoadCobItems_IOS()
        {
            this.cobGroup.BeginUpdate();
            try
            {
                this.cobGroup.Items.Clear();
                this.cobGroup.SelectionMode = SelectionMode.MultiSimple;
                this.cobGroup.CheckBoxes = true;
                this.cobGroup.CheckBoxSelectMode = true;

                if (device.ContactManager.Accounts.Count >= 1)
                {
                    IContactAccount tmpaccount = this.device.ContactManager.Accounts.Find("Local");
                    foreach (IContactGroup item in device.ContactManager.Groups)
                    {
                        if (item.AccountName == tmpaccount.Name)
                            this.cobGroup.Items.Add(new GAccountComboBox.GroupItem(item.Name, new ContactNodeData(tmpaccount.Name, tmpaccount.Type, item.Id)));
                    }
                }
                else
                { throw new ArgumentException("联系人账号数目为0？"); }
                
                this.placeHolderText = ML.GetText("ContactInfo.Group","Group");
                SetSimulatePlaceHolderText();
            }
            finally
            {
                this.cobGroup.EndUpdate();
            }
        }

        /// <summary>
        /// Shapes cobGroup by how many accounts the device has. With at most one account it gives
        /// checkable groups with a "Group" placeholder. With more, it gives single-select accounts
        /// with an "Account" placeholder.
        /// </summary>
        public void LoadCobItems()
        {
            this.cobGroup.BeginUpdate();
            try
            {
                this.cobGroup.Items.Clear();

                if (device.ContactManager.Accounts.Count <= 1)
                {
                    this.cobGroup.SelectionMode = SelectionMode.MultiSimple;
                    this.cobGroup.CheckBoxes = true;
                    this.cobGroup.CheckBoxSelectMode = true;

                    // One account: only that account's groups. No accounts: every device group,
                    // each keeping its own account name and type.
                    if (device.ContactManager.Accounts.Count == 1)
                    {
                        IContactAccount tmpaccount = this.device.ContactManager.Accounts[0];
                        foreach (IContactGroup item in device.ContactManager.Groups)
                        {
                            if (item.AccountName == tmpaccount.Name)
                                this.cobGroup.Items.Add(new GAccountComboBox.GroupItem(item.Name, new ContactNodeData(tmpaccount.Name, tmpaccount.Type, item.Id)));
                        }
                    }
                    else
                    {
                        foreach (IContactGroup group in device.ContactManager.Groups)
                        {
                            this.cobGroup.Items.Add(new GAccountComboBox.GroupItem(group.Name, new ContactNodeData(group.AccountName, group.AccountType, group.Id)));
                        }
                    }
                    this.placeHolderText = ML.GetText("ContactInfo.Group","Group");
                }
                else
                {
                    // With several accounts, the user picks one account and no groups. Check boxes
                    // are turned off.
                    this.cobGroup.SelectionMode = SelectionMode.One;
                    this.cobGroup.CheckBoxes = false;

                    foreach (IContactAccount account in device.ContactManager.Accounts)
                    {
                        cobGroup.Items.Add(new GAccountComboBox.AccountItem(account.Name, account.Type));
                    }
                    this.placeHolderText = ML.GetText("INF_Account", "Account");
                }
                SetSimulatePlaceHolderText();
            }
            finally
            {
                this.cobGroup.EndUpdate();
            }
        }
        /// <summary>
        /// Rebuilds cobGroup from the device only on the first drop-down after a reset or after
        /// ReloadGroup is set to true.
        /// </summary>
        private void cobGroup_DropDown(object sender, EventArgs e)
        {
            if (this.reloadGroup == true)
            {
                this.SetComboxData(cobGroup);
                reloadGroup = false;
            }
        }
        /// <summary>
        /// Keeps the drop-down as wide as the combo. A zero width, as when the combo is collapsed,
        /// is ignored.
        /// </summary>
        private void cbGroup_SizeChanged(object sender, EventArgs e)
        {
            if (cbGroup.Width > 0)
                cbGroup.DropDownWidth = cbGroup.Width;
        }

        /// <summary>
        /// Lets callers force or skip the next rebuild of cobGroup on drop-down.
        /// </summary>
        public bool ReloadGroup
        {
            get { return reloadGroup; }
            set { reloadGroup = value; }
        }

        public IContact Contact
        {
            get { return contact; }
        }

        /// <summary>
        /// Raised with true for a contact made on the create page. It is raised with false after an
        /// edit dialog returns OK or after SaveGroup.
        /// </summary>
        public event EditorSaveHandler Save;

        /// <summary>
        /// Shows the single checked item's text, or the first item's text with the count when
        /// several are checked. The text is cleared only when nothing is checked and nothing is
        /// selected.
        /// </summary>
        private void cobGroup_DropDownClosed(object sender, EventArgs e)
        {
            if (cobGroup.DropDownListBox.CheckedItems.Count == 1)
            {
                cobGroup.Text = cobGroup.DropDownListBox.CheckedItems[0].ToString();
            }
            if (cobGroup.DropDownListBox.CheckedItems.Count > 1)
                cobGroup.Text = cobGroup.DropDownListBox.CheckedItems[0].ToString() + "(" + cobGroup.DropDownListBox.CheckedItems.Count.ToString() + ")";
            else if (cobGroup.SelectedIndex == -1)
                cobGroup.Text = string.Empty;
            SetSimulatePlaceHolderText();
        }

        /// <summary>
        /// Centres the create panel horizontally. At width 500 with the 350-wide panel, Left
        /// becomes (500 - 350) / 2 = 75. At the design width of 350 it is 0.
        /// </summary>
        private void ContactEditorControl_Resize(object sender, EventArgs e)
            {
            this.pnlCreateContact .Left =(this .Width  -this.pnlCreateContact.Width )/2;
        }
    }
}
