/*
 * Shows one group of duplicate contacts as checkable rows beside an editor for the merged result,
 * and writes that merge back to the device. Each time a row is checked or unchecked,
 * GetPreviewContact builds a scratch contact from the checked rows using the Merge* helpers, and
 * the editor reloads from it. previewContact, mergeContact, selectedContacts and contactNames are
 * rebuilt on every such pass. Merging runs SaveEditorChanges and then SaveViewChanges, saves the
 * device contact list asynchronously and finally detaches the control through RemoveThis.
 * item_ContactChecked, editor_Merged and SaveEditorChanges use the editor without a null check, so
 * LoadMergedContact must run before any row can be toggled or a merge or save starts.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using WUL.Ctrls;
using ZALRELIN.Device;

namespace IxtaDor.DeviceRes.Information.Contact
{
    /// <summary>
    /// The control displays a group of duplicate contacts and an editor with the merged result.
    ///
    /// SetDeepBackColor method is used to change the backcolor of the control. For example, by calling 
    /// SetDeepBackColor(true), the control shows the hotlight background color.
    /// </summary>
    public class DuplicateItem : GUserControl
    {

        /// <summary>
        /// The group as passed to the constructor; each entry becomes one ContactViewItem row, and
        /// Contacts returns this same array.
        /// </summary>
        private DuplicateContact[] duplicateContacts = null;
        private IMobileDevice device;
        /// <summary>
        /// Created once by LoadMergedContact and null until then.
        /// </summary>
        private ContactEditControl editor = null;
        /// <summary>
        /// On iOS this holds only the accounts used by the group's contacts; on other platforms it
        /// is the list as passed.
        /// </summary>
        private AccountItem[] accounts;

        /// <summary>
        /// The preview from the last GetPreviewContact call. It is null while fewer than two rows
        /// are checked, and editor_Merged does nothing while it is null.
        /// </summary>
        private IContact mergeContact = null;
        /// <summary>
        /// Scratch contact filled by GetPreviewContact; SaveToDevice and SaveViewChanges do nothing
        /// while it is null.
        /// </summary>
        private IContact previewContact = null;
        /// <summary>
        /// Number of rows that were checked at the last preview; SaveToDevice returns it.
        /// </summary>
        private int selectedContacts = 0;
        //Record whether the merged state changed since the last preview
        private bool isCheckedChanged = false;



        private System.ComponentModel.IContainer components = null;
        private GPanel pContacts;
        private GImage imgArrow;
		private GPanel pMask;
		private GImage imgWait;
        private GLabel labSuggested;
        /// <summary>
        /// Distinct full names of the checked contacts, in row order, handed to the editor.
        /// </summary>
        private List<string> contactNames = new List<string>();

        public DuplicateItem(DuplicateContact[] duplicateContacts, AccountItem[] accounts, IMobileDevice device, DuplicateGroupType dgType)
        {
            InitializeComponent();

            this.duplicateContacts = duplicateContacts;
            this.device = device;
            //Reset account and sort account removal duplicate
            if (MainForm.CurrentIsIOS)
            {
                List<AccountItem> ais = new List<AccountItem>();
                foreach (DuplicateContact dc in duplicateContacts)
                {
                    foreach (AccountItem ai in accounts)
                    {
                        // Picks the first account whose name and type match the contact and that
                        // is not yet collected. Contacts from accounts A, A, B therefore give [A,
                        // B], in the order the contacts come.
                        if (ai.ContactAccount.Name == dc.Contact.AccountName && ai.ContactAccount.Type == dc.Contact.AccountType && !ais.Contains(ai))
                        {
                            //Reset account before display
                            ai.SetStringFlag(false);
                            ais.Add(ai);
                            break;
                        }
                    }
                }

                accounts = new AccountItem[ais.Count];
                accounts = ais.ToArray();
            }
            // On platforms other than iOS the caller's array is kept unchanged.
            this.accounts = accounts;

            // The height starts at the bottom padding and grows by each row's height. With padding
            // 10 and three rows of 50, the result is 160.
            int height = this.Padding.Bottom;
            // Alpha 200 over white gives a translucent white layer, so the content stays faintly
            // visible under the mask while a merge runs.
            pMask.BackColor = Color.FromArgb(200, 255, 255, 255);

            // Rows show the account only when the device has more than one account.
            bool showAccounts = device.ContactManager.Accounts.Count > 1;
            ItemType = dgType;

            foreach (DuplicateContact dc in duplicateContacts)
            {
                ContactViewItem item = new ContactViewItem(dc, showAccounts);
                item.Dock = DockStyle.Top;
                // Every toggle of a row rebuilds the preview through item_ContactChecked.
                item.ContactChecked += item_ContactChecked;
                pContacts.GControls.Add(item);

                height += item.Height;
            }

            this.Height = height;
            // Centres the arrow vertically, then shifts it down by the bottom padding. With height
            // 160 and an arrow of 54 the Y is (160-54)/2+10 = 63.
            imgArrow.Location = new Point(imgArrow.Location.X, (this.Height - imgArrow.Height) / 2 + this.Padding.Bottom);
        }

        /// <summary>
        /// Builds the editor on the first call only. C# evaluates the arguments left to right, so
        /// GetPreviewContact fills contactNames, mergeContact and selectedContacts before
        /// contactNames.ToArray() reads the names.
        /// </summary>
        public void LoadMergedContact()
        {
            if (this.editor == null)
            {
                editor = new ContactEditControl(GetPreviewContact(), contactNames.ToArray(), accounts, device);
                editor.SelectedAccountChanged += new AcountChangedHandler(editor_SelectedAccountChanged);
                editor.Dock = DockStyle.Fill;
                // The control only grows to fit the editor; it never shrinks here.
                if (this.Height < editor.Height)
                {
                    this.Height = editor.Height;
                }
                editor.Deleted += new EventHandler(editor_Deleted);
                editor.Merged += new EventHandler(editor_Merged);
                this.GControls.Add(editor);
            }
        }

        /// <summary>
        /// Forwards the account to the editor; the call is ignored before LoadMergedContact has
        /// built it.
        /// </summary>
        public void SetAccount(AccountItem item)
        {
            if (this.editor != null)
            {
                editor.SetAccount(item);
            }
        }


        public void SetDeepBackColor(bool isDeepColor)
        {
            if (isDeepColor)
            {
                this.BackColor = Global.HotlightBackColor;
            }
            else
            {
                this.BackColor = Color.White;
            }
        }

        #region Private events

        /// <summary>
        /// Runs only when at least two rows were checked at the last preview. The mask is raised
        /// over the whole control and Merging is raised before anything is saved. After that,
        /// SaveEditorChanges and SaveViewChanges run, and Save gets SaveCompleted as its callback.
        /// </summary>
        void editor_Merged(object sender, EventArgs e)
        {
            if (mergeContact != null)
            {
                pMask.BringToFront();
                pMask.SetBounds(0, 0, this.Width, this.Height);
                pMask.Show();
                // Moves the wait image back to Y 190 whenever its Y is above 400.
                if (imgWait.Location.Y > 400)
                {
                    imgWait.Location = new Point(imgWait.Location.X, 190);
                }
                if (Merging != null)
                {
                    Merging(this, null);
                }
                // Editor changes are saved before SaveViewChanges copies previewContact's fields
                // into device contacts.
                SaveEditorChanges();
                SaveViewChanges();
                // The list save is asynchronous; the control is removed only when SaveCompleted
                // fires.
                device.ContactManager.Contacts.Save(SaveCompleted, null);
            }
        }

        /// <summary>
        /// Deleting from the editor detaches this control with isMerged false, so the duplicate
        /// counter and Merged are left alone.
        /// </summary>
        void editor_Deleted(object sender, EventArgs e)
        {
            RemoveThis(false);
        }

        /// <summary>
        /// Goes through SafeInvoke with a boxed true, so RemoveThis treats the removal as a
        /// finished merge.
        /// </summary>
        void SaveCompleted(object sender, SyncCompletedEventArgs args)
        {
            base.SafeInvoke(new WaitCallback(RemoveThis), true);
        }

        /// <summary>
        /// Takes object so it fits WaitCallback; isMerged must be a boxed bool, or the cast below
        /// throws. The order is: detach from the parent, raise Deleted, then, only for a merge,
        /// decrement the shared duplicate counter and raise Merged.
        /// </summary>
        void RemoveThis(object isMerged)
        {
            if (this.Parent != null)
            {
                this.Parent.GControls.Remove(this);
            }

            if (Deleted != null)
            {
                Deleted(this, null);
            }

            if ((bool)isMerged)
            {
                ContactsMergeForm.DuplicateContactCount--;
                if (Merged != null)
                {
                    Merged(this, null);
                }
            }
        }

        /// <summary>
        /// Re-raises the editor's account change with this control as the sender.
        /// </summary>
        void editor_SelectedAccountChanged(object sender, AccountItem item)
        {
            if (SelectedAccountChanged != null)
            {
                SelectedAccountChanged(this, item);
            }
        }

        /// <summary>
        /// Rebuilds the preview on every toggle. On iOS the editor also gets only the accounts of
        /// the checked rows. CheckedChanged is raised only when the preview switches between null
        /// and non-null, not on every toggle.
        /// </summary>
        void item_ContactChecked(object sender, EventArgs e)
        {
            if (MainForm.CurrentIsIOS)
            {
                editor.LoadData(GetPreviewContact(), contactNames.ToArray(), GetCurrentAccounts());
            }
            else
            {
                editor.LoadData(GetPreviewContact(), contactNames.ToArray());

            }

            if (isCheckedChanged)
            {
                if (CheckedChanged != null)
                {
                    CheckedChanged(this, null);
                }
            }
            // A reloaded editor may be taller, so the control grows again but never shrinks.
            if (this.Height < editor.Height)
            {
                this.Height = editor.Height;
            }
        }
        /// <summary>
        /// Gets the current accounts.
        /// </summary>
        /// <returns></returns>
        private AccountItem[] GetCurrentAccounts()
        {
            // For each checked row this adds the first account matching the row's account name and
            // type that is not already listed. The result follows row order and has no repeats.
            // The foreach casts every child of pContacts to ContactViewItem, which holds because
            // the constructor adds only such rows.
            List<AccountItem> accList = new List<AccountItem>();
            foreach (ContactViewItem item in pContacts.GControls)
            {
                if (item.Checked)
                {
                    foreach (AccountItem ai in accounts)
                    {
                        if (item.Contact.AccountName == ai.ContactAccount.Name && item.Contact.AccountType == ai.ContactAccount.Type && !accList.Contains(ai))
                        {
                            accList.Add(ai);
                            break;
                        }
                    }
                }
            }
            // An empty array results when no row is checked.
            return accList.ToArray();
        }

        /// <summary>
        /// Gets the preview contact.
        /// </summary>
        /// <returns></returns>
        private IContact GetPreviewContact()
        {
            //Create the preview contact
            previewContact = device.ContactManager.Contacts.Add(string.Empty, string.Empty, string.Empty);
            //Clear click 
            selectedContacts = 0;
            // The name list is rebuilt from scratch, so names of rows that were unchecked drop
            // out.
            contactNames.Clear();
            // The first checked row sets the preview's account. Duplicate phones and emails are
            // removed once, right after that first merge; later rows are only merged. If row 1 is
            // unchecked and rows 2 and 3 are checked, row 2 supplies the account.
            bool isFirstContact = true;
            //Merge checked contact
            foreach (ContactViewItem item in pContacts.GControls)
            {
                //MergeContacts and Remove duplicate
                if (item.Checked)
                {
                    if (isFirstContact)
                    {
                        // Only the first checked contact's account is used; the accounts of later
                        // rows are ignored.
                        previewContact.AccountName = item.Contact.AccountName;
                        previewContact.AccountType = item.Contact.AccountType;
                        MergeContacts(previewContact, item.Contact);
                        RemoveDuplicateProperties(previewContact);
                        isFirstContact = false;
                    }
                    else
                    {
                        MergeContacts(previewContact, item.Contact);
                    }
                    // Names are deduplicated by exact string, so two rows with the same full name
                    // add it once.
                    if (!contactNames.Contains(item.Contact.FullName))
                    {
                        contactNames.Add(item.Contact.FullName);
                    }
                    // Counts checked rows, including ones whose name was already listed.
                    selectedContacts++;
                }
            }

            //Remove the preview contact
            device.ContactManager.Contacts.Remove(previewContact);
            // The scratch contact has already been taken out of the device list on the line
            // before; the object itself is still returned as the preview.
            previewContact.AcceptChanges();

            //If only one contact is checked, returns null
            if (selectedContacts <= 1)
            {
                // With zero or one checked row there is nothing to merge, so the preview becomes
                // null. selectedContacts still keeps the count.
                previewContact = null;
            }

            //Determine whether isChecked value should be changed
            if ((mergeContact == null && previewContact == null) ||
                (mergeContact != null && previewContact != null))
            {
                // The state is unchanged when the old and new previews are both null or both set.
                // Checking a third row when two were already checked gives false here.
                isCheckedChanged = false;
            }

            else if ((mergeContact != null && previewContact == null) ||
                (mergeContact == null && previewContact != null))
            {
                // True when exactly one of the two is null. Checking a second row turns null into
                // a preview, and unchecking down to one row turns a preview into null.
                isCheckedChanged = true;
            }
            // Updated only after the comparison, so the comparison always uses the previous
            // preview.
            mergeContact = previewContact;

            return previewContact;
        }

        /// <summary>
        /// Merge contact and chosenContact.
        /// </summary>
        /// <param name="chosenContact"></param>
        /// <param name="contact"></param>
        private void MergeContacts(IContact chosenContact, IContact contact)
        {

            // Appends each field group of contact into chosenContact, with the name and picture
            // last. The same routine builds the preview from the checked rows and later copies the
            // preview into the contact that is saved.
            MergePhoneNumber(chosenContact, contact);
            MergeEmail(chosenContact, contact);
            MergeIM(chosenContact, contact);
            MergeDate(chosenContact, contact);
            MergeAddress(chosenContact, contact);
            MergeOrganization(chosenContact, contact);
            MergeWebSite(chosenContact, contact);
            MergeNote(chosenContact, contact);
            MergeName(chosenContact, contact);
        }

        /// <summary>
        /// Merge name
        /// </summary>
        /// <param name="chosenContact"></param>
        /// <param name="contact"></param>
        private void MergeName(IContact chosenContact, IContact contact)
        {
            // The name is copied only when chosenContact has no full name and contact has one; the
            // picture is copied only when chosenContact has none. beFirst records that the name
            // branch already called BeginEdit, so the picture branch does not call it a second
            // time.
            bool beFirst = false;
            if (String.IsNullOrEmpty(chosenContact.FullName))
            {
                if (!String.IsNullOrEmpty(contact.FullName))
                {
                    beFirst = true;
                    chosenContact.BeginEdit();
                    chosenContact.GivenName = contact.GivenName;
                    chosenContact.FamilyName = contact.FamilyName;
                    chosenContact.MiddleName = contact.MiddleName;
                }
            }

            if (chosenContact.PictureData == null)
            {
                if (contact.PictureData != null)
                {
                    if (!beFirst)
                    {
                        chosenContact.BeginEdit();
                    }
                    chosenContact.PictureData = contact.PictureData;
                }
            }
            if (beFirst)
            {
                chosenContact.EndEdit();
            }
        }

        /// <summary>
        /// Merge phone number
        /// </summary>
        /// <param name="chosenContact"></param>
        /// <param name="contact"></param>
        private void MergePhoneNumber(IContact chosenContact, IContact contact)
        {
            // Reset for each source entry, so a match found for one phone does not carry over to
            // the next.
            bool flag = false;

            foreach (IContactNormalProperty phone in contact.PhoneNumbers)
            {
                // Source entries marked Deleted, and entries with an empty value, are never
                // copied.
                if (phone.ItemState != DataItemState.Deleted)
                {
                    flag = false;
                    if (!string.IsNullOrEmpty(phone.Value))
                    {
                        foreach (IContactNormalProperty chosenPhone in chosenContact.PhoneNumbers)
                        {
                            //#33479
                            if (!MainForm.CurrentIsIOS || chosenPhone.ItemState != DataItemState.Deleted)
                            {
                                // The comparison is case-sensitive and ignores the label, so "123"
                                // stored as home and "123" stored as work count as one number.
                                // "123 456" and "123456" are different.
                                if (string.Compare(phone.Value, chosenPhone.Value) == 0)
                                {
                                    flag = true;
                                    break;
                                }
                            }
                        }

                        /*Add it if the chosenContact does not have it*/
                        if (!flag)
                        {
                            // The source label is kept on the new entry.
                            chosenContact.PhoneNumbers.Add(phone.Name, phone.Value);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Merge email
        /// </summary>
        /// <param name="chosenContact"></param>
        /// <param name="contact"></param>
        private void MergeEmail(IContact chosenContact, IContact contact)
        {
            // Same rule as for phone numbers: a non-empty, non-deleted email is appended unless an
            // equal value already exists. The label is ignored and case matters.
            bool flag = false;

            foreach (IContactNormalProperty email in contact.Emails)
            {
                if (email.ItemState != DataItemState.Deleted)
                {
                    flag = false;
                    if (!string.IsNullOrEmpty(email.Value))
                    {
                        foreach (IContactNormalProperty chosenEmail in chosenContact.Emails)
                        {
                            //#33479
                            if (!MainForm.CurrentIsIOS || chosenEmail.ItemState != DataItemState.Deleted)
                            {
                                if (string.Compare(email.Value, chosenEmail.Value) == 0)
                                {
                                    flag = true;
                                    break;
                                }
                            }
                        }

                        /*Add it if the chosenContact does not have it*/
                        if (!flag)
                        {
                            chosenContact.Emails.Add(email.Name, email.Value);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Merge IM
        /// </summary>
        /// <param name="chosenContact"></param>
        /// <param name="contact"></param>
        private void MergeIM(IContact chosenContact, IContact contact)
        {
            // Same rule as for phone numbers, applied to IM addresses.
            bool flag = false;

            foreach (IContactNormalProperty im in contact.IMAddresses)
            {
                if (im.ItemState != DataItemState.Deleted)
                {
                    flag = false;
                    if (!string.IsNullOrEmpty(im.Value))
                    {
                        foreach (IContactNormalProperty chosenIM in chosenContact.IMAddresses)
                        {
                            //#33479
                            if (!MainForm.CurrentIsIOS || chosenIM.ItemState != DataItemState.Deleted)
                            {
                                if (string.Compare(im.Value, chosenIM.Value) == 0)
                                {
                                    flag = true;
                                    break;
                                }
                            }
                        }
                        /*Add it if the chosenContact does not have it*/
                        if (!flag)
                        {
                            chosenContact.IMAddresses.Add(im.Name, im.Value);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// merge date
        /// </summary>
        /// <param name="chosenContact"></param>
        /// <param name="contact"></param>
        private void MergeDate(IContact chosenContact, IContact contact)
        {
            // Unlike the text fields, dates are not checked for an empty value. Matching uses ==
            // on Value alone, so the same date under another label is not added.
            bool flag = false;

            foreach (IContactDateProperty date in contact.Dates)
            {
                //#33479 When add contact,ItemState is New
                if (date.ItemState != DataItemState.Deleted)
                {
                    flag = false;
                    /*allow empty date, Add it if the chosenContact does not have it*/
                    foreach (IContactDateProperty chosenDate in chosenContact.Dates)
                    {
                        //#33479
                        if (!MainForm.CurrentIsIOS || chosenDate.ItemState != DataItemState.Deleted)
                        {
                            if (date.Value == chosenDate.Value)
                            {
                                flag = true;
                                break;
                            }
                        }
                    }
                    if (!flag)
                    {
                        chosenContact.Dates.Add(date.Name, date.Value);
                    }
                }
            }
        }

        /// <summary>
        /// merge addresss
        /// </summary>
        /// <param name="chosenContact"></param>
        /// <param name="contact"></param>
        private void MergeAddress(IContact chosenContact, IContact contact)
        {
            // The address is added unless a target address has equal Street, City, Province,
            // Country, PostalCode and POBox. Address and Name take no part in the match, but all
            // seven fields are copied when adding.
            bool flag = false;

            foreach (IAddressProperty address in contact.Addresses)
            {
                if (address.ItemState != DataItemState.Deleted)
                {
                    flag = false;

                    /*allow empty address, Add it if the chosenContact does not have it*/
                    foreach(IAddressProperty chosenAddress in chosenContact.Addresses)
                    {
                        //#33479
                        if (!MainForm.CurrentIsIOS || chosenAddress.ItemState != DataItemState.Deleted)
                        {
                            if (address.Street == chosenAddress.Street && address.City == chosenAddress.City
                                && address.Province == chosenAddress.Province && address.Country == chosenAddress.Country
                                && address.PostalCode == chosenAddress.PostalCode && address.POBox == chosenAddress.POBox)
                            {
                                flag = true;
                                break;
                            }
                        }
                    }
                    if (!flag)
                    {
                        IAddressProperty ap = chosenContact.Addresses.Add(address.Name);
                        ap.Address = address.Address;
                        ap.Country = address.Country;
                        ap.Province = address.Province;
                        ap.City = address.City;
                        ap.Street = address.Street;
                        ap.PostalCode = address.PostalCode;
                        ap.POBox = address.POBox;

                    }
                }
            }
        }

        /// <summary>
        /// merge organizations
        /// </summary>
        /// <param name="chosenContact"></param>
        /// <param name="contact"></param>
        private void MergeOrganization(IContact chosenContact, IContact contact)
        {
            // Organizations match on Company, Title, Department, Job and OfficeLocation; Name is
            // not compared. A new entry gets Name, Company and Title through Add, and the
            // remaining three fields afterwards.
            bool flag = false;

            foreach (IOrganizationProperty organization in contact.Organizations)
            {
                if (organization.ItemState != DataItemState.Deleted)
                {
                    flag = false;

                    /*allow empty organization, Add it if the chosenContact does not have it*/
                    foreach(IOrganizationProperty chosenOrganizaiton in chosenContact.Organizations)
                    {
                        //#33479
                        if (!MainForm.CurrentIsIOS || chosenOrganizaiton.ItemState != DataItemState.Deleted)
                        {
                            if (organization.Company == chosenOrganizaiton.Company && organization.Title == chosenOrganizaiton.Title
                                && organization.Department == chosenOrganizaiton.Department && organization.Job == chosenOrganizaiton.Job
                                && organization.OfficeLocation == chosenOrganizaiton.OfficeLocation)
                            {
                                flag = true;
                                break;
                            }
                        }
                    }
                    if (!flag)
                    {
                        IOrganizationProperty op = chosenContact.Organizations.Add(organization.Name, organization.Company, organization.Title);
                        op.Department = organization.Department;
                        op.Job = organization.Job;
                        op.OfficeLocation = organization.OfficeLocation;

                    }
                }
            }
        }

        /// <summary>
        /// merge website
        /// </summary>
        /// <param name="chosenContact"></param>
        /// <param name="contact"></param>
        private void MergeWebSite(IContact chosenContact, IContact contact)
        {
            // Same rule as for phone numbers, applied to websites.
            bool flag = false;

            foreach (IContactNormalProperty webSite in contact.Websites)
            {
                if (webSite.ItemState != DataItemState.Deleted)
                {
                    flag = false;

                    if (!string.IsNullOrEmpty(webSite.Value))
                    {
                        foreach (IContactNormalProperty chosenWebSite in chosenContact.Websites)
                        {
                            //#33479
                            if (!MainForm.CurrentIsIOS || chosenWebSite.ItemState != DataItemState.Deleted)
                            {
                                if (string.Compare(webSite.Value, chosenWebSite.Value) == 0)
                                {
                                    flag = true;
                                    break;
                                }
                            }
                        }

                        /*Add it if the chosenContact does not have it*/
                        if (!flag)
                        {
                            chosenContact.Websites.Add(webSite.Name, webSite.Value);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// merge note
        /// </summary>
        /// <param name="chosenContact"></param>
        /// <param name="contact"></param>
        private void MergeNote(IContact chosenContact, IContact contact)
        {
            bool flag = false;
            // Only the first note of each contact is considered.
            if (contact.Notes.Count > 0)
            {
                bool suc = false;
                if (MainForm.CurrentIsIOS)
                {
                    // On iOS a first note marked Deleted counts as no note, so the source note is
                    // added as a new one.
                    suc = (chosenContact.Notes.Count > 0 && chosenContact.Notes[0].ItemState != DataItemState.Deleted);
                }
                else
                {
                    suc = (chosenContact.Notes.Count > 0);
                }

                if (suc)
                {
                    // Identical notes leave the target unchanged.
                    if (string.Compare(contact.Notes[0].Value, chosenContact.Notes[0].Value) == 0)
                    {
                        flag = true;
                    }
                    if (!flag)
                    {
                        chosenContact.Notes[0].BeginEdit();
                        // Different notes are joined with no separator, so "a" followed by "b"
                        // becomes "ab".
                        chosenContact.Notes[0].Value += contact.Notes[0].Value;
                        chosenContact.Notes[0].EndEdit();
                        return;
                    }
                }
                else
                {
                    chosenContact.Notes.Add(contact.Notes[0].Value);
                    return;
                }
            }
        }

        /// <summary>
        /// Remove duplicate protery
        /// </summary>
        /// <param name="contact"></param>
        private void RemoveDuplicateProperties(IContact contact)
        {
            #region Phone

            // Both counts are read before their loops. For each phone in state Edited, every later
            // phone with an equal value is deleted, ignoring case. This compare ignores case,
            // while the merge compare does not, so "ABC" and "abc" can both be merged in and then
            // reduced here.
            int phCnt = contact.PhoneNumbers.Count;
            for (int i = 0; i < phCnt; i++)
            {
                IContactNormalProperty ph1 = contact.PhoneNumbers[i];
                if (ph1.ItemState == DataItemState.Edited)
                {
                    for (int j = i + 1; j < phCnt; j++)
                    {
                        IContactNormalProperty ph2 = contact.PhoneNumbers[j];
                        if (string.Compare(ph1.Value, ph2.Value, true) == 0)
                        {
                            ph2.Delete();
                        }
                    }
                }
            }
            #endregion

            #region Email

            // The same pass for emails: a later email equal to an Edited one, ignoring case, is
            // deleted.
            int eCnt = contact.Emails.Count;
            for (int i = 0; i < eCnt; i++)
            {
                IContactNormalProperty em1 = contact.Emails[i];
                if (em1.ItemState == DataItemState.Edited)
                {
                    for (int j = i + 1; j < eCnt; j++)
                    {
                        IContactNormalProperty em2 = contact.Emails[j];
                        if (string.Compare(em1.Value, em2.Value, true) == 0)
                        {
                            em2.Delete();
                        }
                    }
                }
            }

            #endregion
        }

        /// <summary>
        /// A blocking save: it writes the view changes, waits for the device save to finish, and
        /// returns the number of rows that were checked. It returns 0 when fewer than two rows were
        /// checked. Editor changes are not saved here.
        /// </summary>
        public int SaveToDevice()
        {
            if (previewContact != null)
            {
                SaveViewChanges();
                device.ContactManager.Contacts.Save(null, null).WaitDone();
                return selectedContacts;
            }
            return 0;
        }

        /// <summary>
        /// Applies the preview to the device contacts; the save itself is left to the caller.
        /// </summary>
        private void SaveViewChanges()
        {
            if (previewContact != null)
            {
                if (MainForm.CurrentIsIOS)
                {
                    //get chose contact.
                    IContact chosenContact = null;
                    // On iOS the first checked contact whose AccountName equals the preview's is
                    // kept as the target. Every other checked contact, in that account or another,
                    // is deleted.
                    foreach (ContactViewItem item in pContacts.GControls)
                    {
                        if (item.Checked)
                        {
                            //not add chose , remove it.
                            if (item.Contact.AccountName != previewContact.AccountName)
                            {
                                item.Contact.Delete();
                            }
                            else
                            {
                                if (chosenContact == null)
                                {
                                    chosenContact = item.Contact;
                                }
                                else
                                {
                                    item.Contact.Delete();
                                }

                            }
                        }
                    }

                    //Update Contact Data (Delete Old Data)
                    try
                    {
                        // The target is emptied before the preview is merged in. Fields that
                        // MergeContacts does not copy end up blank: pronunciations, prefix,
                        // suffix, ringtone, nicknames, groups, SIP entries and the favorite flag.
                        chosenContact.GivenName = previewContact.GivenName;
                        chosenContact.MiddleName = previewContact.MiddleName;
                        chosenContact.FamilyName = previewContact.FamilyName;
                        chosenContact.Addresses.Clear();
                        chosenContact.Dates.Clear();
                        chosenContact.Emails.Clear();
                        chosenContact.FamilyPronunciation = string.Empty;
                        chosenContact.Favorited = false;
                        chosenContact.GivenPronunciation = string.Empty;
                        chosenContact.Groups.Clear();
                        chosenContact.IMAddresses.Clear();
                        chosenContact.MiddlePronunciation = string.Empty;
                        chosenContact.NickNames.Clear();
                        chosenContact.Notes.Clear();
                        chosenContact.Organizations.Clear();
                        chosenContact.PhoneNumbers.Clear();
                        chosenContact.Prefix = string.Empty;
                        chosenContact.RingTone = string.Empty;
                        chosenContact.Sips.Clear();
                        chosenContact.Suffix = string.Empty;
                        chosenContact.Websites.Clear();

                        // The name fields were set above, so MergeName's copy does not apply, but
                        // its picture copy still runs.
                        MergeContacts(chosenContact, previewContact);


                    }
                    catch (Exception ex)
                    {
                        // Any exception is written to the trace and swallowed. Deletions already
                        // made above are not undone.
                        Trace.WriteLine(ex.ToString());
                    }

                }
                else
                {
                    //remove first then save
                    //checked item to delete

                    foreach (ContactViewItem item in pContacts.GControls)
                    {
                        // On other platforms every checked contact is deleted, and a single new
                        // contact is then created from the preview.
                        if (item.Checked)
                        {
                            item.Contact.Delete();
                        }
                    }

                    //add new one
                    IContact chosenContact = device.ContactManager.Contacts.Add(previewContact.GivenName, previewContact.MiddleName, previewContact.FamilyName);
                    // The new contact takes the preview's account, which came from the first
                    // checked row.
                    chosenContact.AccountName = previewContact.AccountName;
                    chosenContact.AccountType = previewContact.AccountType;

                    // The name was passed to Add, so MergeName's copy applies only when that
                    // produces an empty full name.
                    MergeContacts(chosenContact, previewContact);

                }

            }
        }

        /// <summary>
        /// Saves the changes made in the editor.
        /// </summary>
        /// <returns>Return true if the changes are successfully saved; otherwise return false.</returns>
        public bool SaveEditorChanges()
        {
            // Forwards to the editor, which must already exist; the result is the editor's own
            // success flag.
            return editor.SaveChanges();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Returns the array given to the constructor, not a copy.
        /// </summary>
        public DuplicateContact[] Contacts
        {
            get
            {
                return duplicateContacts;
            }
        }

        /// <summary>
        /// Set once in the constructor from the group type passed in.
        /// </summary>
        public DuplicateGroupType ItemType { get; private set; }

        /// <summary>
        /// Null when fewer than two rows were checked at the last preview.
        /// </summary>
        public IContact MergedContact
        {
            get
            {
                return mergeContact;
            }
        }

        #endregion

        #region Events

        public event AcountChangedHandler SelectedAccountChanged;
        /// <summary>
        /// Raised on every removal, whether through the editor's delete or after a merge; Merged
        /// follows it only for a merge.
        /// </summary>
        public event EventHandler Deleted;
        public event EventHandler CheckedChanged;
        /// <summary>
        /// Raised after the mask appears and before any contact data is saved.
        /// </summary>
        public event EventHandler Merging;
        public event EventHandler Merged;

        #endregion

        /// <summary>
        /// Disposes components, when it is set, and then defers to the base control.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region 组件设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要修改
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.pContacts = new WUL.Ctrls.GPanel();
            this.imgArrow = new WUL.Ctrls.GImage();
            this.pMask = new WUL.Ctrls.GPanel();
            this.imgWait = new WUL.Ctrls.GImage();
            this.labSuggested = new WUL.Ctrls.GLabel();
            ((System.ComponentModel.ISupportInitialize)(this.imgArrow)).BeginInit();
            this.pMask.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.imgWait)).BeginInit();
            this.SuspendLayout();
            // 
            // pContacts
            // 
            this.pContacts.AutoScroll = true;
            this.pContacts.Dock = System.Windows.Forms.DockStyle.Left;
            this.pContacts.Location = new System.Drawing.Point(1, 1);
            this.pContacts.Name = "pContacts";
            this.pContacts.ScrollBars = WUL.Ctrls.GScrollBars.Vertical;
            this.pContacts.Size = new System.Drawing.Size(403, 168);
            // 
            // imgArrow
            // 
            this.imgArrow.Location = new System.Drawing.Point(412, 67);
            this.imgArrow.Name = "imgArrow";
            this.imgArrow.Size = new System.Drawing.Size(63, 54);
            this.imgArrow.SkinName = "ImgMergeArrow";
            // 
            // pMask
            // 
            this.pMask.GControls.Add(this.imgWait);
            this.pMask.Location = new System.Drawing.Point(492, 44);
            this.pMask.Name = "pMask";
            this.pMask.Size = new System.Drawing.Size(338, 100);
            this.pMask.Visible = false;
            // 
            // imgWait
            // 
            this.imgWait.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.imgWait.Location = new System.Drawing.Point(147, 34);
            this.imgWait.Name = "imgWait";
            this.imgWait.Size = new System.Drawing.Size(44, 38);
            this.imgWait.SkinName = "ImgWaiting";
            // 
            // labSuggested
            // 
            this.labSuggested.AutoSize = true;
            this.labSuggested.Location = new System.Drawing.Point(414, 88);
            this.labSuggested.Name = "labSuggested";
            this.labSuggested.Size = new System.Drawing.Size(58, 13);
            this.labSuggested.Text = "Suggested";
            this.labSuggested.TextAlign = System.Drawing.ContentAlignment.TopRight;
            this.labSuggested.Visible = false;
            // 
            // DuplicateItem
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(240)))), ((int)(((byte)(240)))), ((int)(((byte)(240)))));
            this.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.GControls.Add(this.pContacts);
            this.GControls.Add(this.imgArrow);
            this.GControls.Add(this.pMask);
            this.GControls.Add(this.labSuggested);
            this.Name = "DuplicateItem";
            this.Padding = new System.Windows.Forms.Padding(0, 0, 0, 10);
            this.Size = new System.Drawing.Size(830, 180);
            ((System.ComponentModel.ISupportInitialize)(this.imgArrow)).EndInit();
            this.pMask.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.imgWait)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

    }
}
