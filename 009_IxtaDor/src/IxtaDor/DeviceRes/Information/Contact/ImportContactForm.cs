/*
 * Shows a progress dialog that imports contacts to the device, either from a list of vCard files
 * or from one CSV file; the static entry points show the matching selection dialog first. Execute
 * takes the CSV path when csvFilePath names an existing file, and the vCard path otherwise. Both
 * paths add contacts in memory, count those in Added or Created state, then start an asynchronous
 * Save. Save's per-item callbacks advance the progress bar and its completion callback closes the
 * form. On Apple devices the constructors enter restore mode and FormClosing leaves it.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using ZALRELIN.UI.Main;
using ZALRELIN.Device;
using ZALRELIN.UI.DeviceResources.Contacts.vCards;
using ZALRELIN;
using WUL.Localization;


namespace IxtaDor.DeviceRes.Information.Contact
{
    public class ImportContactForm : ProgressForm
    {
        /// <summary>
        /// Number of contacts awaiting save; used as the progress total.
        /// </summary>
        private int contactsCount;
        private string[] vcardFiles;
        private string csvFilePath;
        /// <summary>
        /// Items saved so far; set to 0 before Save and incremented in TaskItemAddCompleted.
        /// </summary>
        private int importCompleted;
        private string accountName;
        private string accountType;

        /// <summary>
        /// Shared by all instances. It is reset at each static entry point and set to the count of
        /// Added or Created contacts before saving starts.
        /// </summary>
        public static int ImportedCount = 0;

        private IContainer components;

        public ImportContactForm(string[] vcardFiles, string accountName, string accountType, IMobileDevice device)
        {
            this.InitializeComponent();
            this.Text = ML.GetText("INF_VCardImport", "Import from vCard File");
            this.vcardFiles = vcardFiles;
            this.device = device;
            this.accountName = accountName;
            this.accountType = accountType;
            if (device.DeviceInfo.OSPlatform == MobilePlatformID.Apple)
            {
                // Paired with LeaveRestoreMode in ImportProgressForm_FormClosing.
                IMobileRestoreModeHelper.EnterRestoreMode(device as IMobileRestoreMode);
            }
        }

        public ImportContactForm(string csvFilePath, string accountName, string accountType, IMobileDevice device)
        {
            this.InitializeComponent();
            this.Text = ML.GetText("INF_VCardImport", "Import from CSV File");
            this.csvFilePath = csvFilePath;
            this.device = device;
            this.accountName = accountName;
            this.accountType = accountType;
            if (device.DeviceInfo.OSPlatform == MobilePlatformID.Apple)
            {
                IMobileRestoreModeHelper.EnterRestoreMode(device as IMobileRestoreMode);
            }
        }

        public static DialogResult ImportVCard(IMobileDevice device, IWin32Window owner)
        {
            using (vCardImportForm form = new vCardImportForm(device, owner))
            {
                return ImportContactForm.ImportVCard(device, owner, form);
            }
        }

        public static DialogResult ImportVCard(IMobileDevice device, IWin32Window owner, string[] files)
        {
            using (vCardImportForm form = new vCardImportForm(device, owner, files))
            {
                return ImportContactForm.ImportVCard(device, owner, form);
            }
        }

        /// <summary>
        /// Caps the chosen files at ContactPage.MaxImportCount when that is positive. With a limit
        /// of 3 and 5 files, the first 3 are imported; with a limit of 0, all 5 are. An empty list
        /// returns Cancel without showing the progress form.
        /// </summary>
        private static DialogResult ImportVCard(IMobileDevice device, IWin32Window owner, vCardImportForm form)
        {
            ImportedCount = 0;
            DialogResult importstate;
            if (form.ShowDialog(owner) == DialogResult.OK)
            {
                List<string> inputFiles = new List<string>();
                int maxCount = ContactPage.MaxImportCount > 0 ? ContactPage.MaxImportCount : form.vCardFiles.Length;
                if (maxCount > form.vCardFiles.Length)
                {
                    maxCount = form.vCardFiles.Length;
                }
                foreach (var f in form.vCardFiles)
                {
                    if (inputFiles.Count >= maxCount)
                    {
                        break;
                    }
                    inputFiles.Add(f);
                }

                if (inputFiles.Count == 0)
                {
                    return DialogResult.Cancel;
                }

                using (ImportContactForm dlg = new ImportContactForm(inputFiles.ToArray(), form.AccountName, form.AccountType, device))
                {
                    importstate = dlg.ShowDialog(owner);
                }
            }
            else
            {
                return DialogResult.Cancel;
            }
            return importstate;
        }

        /// <summary>
        /// Returns Cancel when the picker is dismissed, or when CheckInvalidContact rejects the
        /// file, in which case a "Failed" CSV import is also recorded.
        /// </summary>
        public static DialogResult ImportCsv(IMobileDevice device, IWin32Window owner, string csvFilePath = "")
        {
            ImportedCount = 0;
            DialogResult result = DialogResult.OK;
            using (CsvImportForm dlg = new CsvImportForm(device, owner, csvFilePath))
            {
                if (dlg.ShowDialog(owner) == DialogResult.OK)
                {
                    if (!CsvImport.CheckInvalidContact(dlg.CsvFilePath))
                    {
                        ContactPage.CollectImportData(true, "Failed", ImportExportTypes.CSV);
                        return DialogResult.Cancel;
                    }
                    else
                    {
                        using (ImportContactForm importForm = new ImportContactForm(dlg.CsvFilePath, dlg.AccountName, dlg.AccountType, device))
                        {
                            result = importForm.ShowDialog(owner);
                        }
                    }
                }
                else
                {
                    result = DialogResult.Cancel;
                }
            }
            return result;
        }

        protected override void Execute(object state)
        {
            // File.Exists returns false for a null path, so forms built with vCard files go to
            // ImportvCardFiles.
            if (File.Exists(csvFilePath))
            {
                ImportCsvFile();
            }
            else
            {
                ImportvCardFiles();
            }
        }

        /// <summary>
        /// Adds up to MaxImportCount rows, stopping early once cancel is pressed. The count then
        /// covers every contact in the manager in Added or Created state, not only rows from this
        /// file.
        /// </summary>
        private void ImportCsvFile()
        {
            try
            {
                CsvImport import = new CsvImport(csvFilePath);
                if (import.Contacts.Count == 0)
                {
                    return;
                }

                int maxCount = ContactPage.MaxImportCount > 0 ? ContactPage.MaxImportCount : import.Contacts.Count;
                if (maxCount > import.Contacts.Count)
                {
                    maxCount = import.Contacts.Count;
                }

                // Adds rows 0 to maxCount-1; maxCount 2 adds rows 0 and 1.
                for (int i = 0; i <= maxCount - 1; i++)
                {
                    if (isCanceled)
                    {
                        break;
                    }

                    DoAddContact(import.Contacts[i]);
                }

                int counter = 0;
                foreach (var contact in device.ContactManager.Contacts)
                {
                    if (contact.ItemState == DataItemState.Added || contact.ItemState == DataItemState.Created)
                    {
                        counter++;
                    }
                }

                this.contactsCount = counter;
                ImportedCount = counter;
                UpdateProgress(1, contactsCount, false);

                importCompleted = 0;

                // Runs asynchronously: TaskItemCompleted fires per contact and
                // ContactSaveCompleted at the end.
                task = device.ContactManager.Contacts.Save(ContactSaveCompleted, TaskItemCompleted);
            }
            catch (Exception ex)
            {
                // Any exception from parsing or adding shows the format warning on the form's
                // thread through Invoke and closes the form.
                this.Invoke(new EventHandler((s, a) =>
                {
                    MsgBox.ShowWarn(ML.GetText("INF_Failed_CSVFormatError", "The format of the CSV file you imported is incorrect"));
                    this.Close();
                }));
            }
        }

        /// <summary>
        /// Maps one parsed CSV row onto a new device contact in the chosen account. Each labelled
        /// field's label is converted to a device label ID by GetContactLabelTypeID for the
        /// matching PropertyLabelType.
        /// </summary>
        private void DoAddContact(ContactData contactData)
        {
            var contact = device.ContactManager.Contacts.Add(contactData.FirstName, contactData.MiddleName, contactData.LastName);
            contact.NickNames.Add(contactData.NickName);

            contact.AccountName = this.accountName;
            contact.AccountType = this.accountType;

            //Groups
            if (!string.IsNullOrEmpty(contactData.GroupName))
            {
                bool find = false;
                IContactGroup findContact = null;
                // The sequence ^$` in the group name is turned back into a comma before matching.
                string groupName = contactData.GroupName.Replace("^$`", ",");
                find = false;
                findContact = null;
                foreach (var group in device.ContactManager.Groups)
                {
                    // Both the group name and the account name are compared ignoring case, so
                    // "Friends" reuses an existing "friends" group in the same account.
                    if (string.Compare(groupName, group.Name, true) == 0 && string.Equals(group.AccountName, accountName, StringComparison.CurrentCultureIgnoreCase))
                    {
                        find = true;
                        findContact = group;
                        break;
                    }
                }

                if (!find)
                {
                    var groupContact = device.ContactManager.Groups.Add(groupName);
                    groupContact.AccountName = contact.AccountName;
                    groupContact.AccountType = contact.AccountType;
                    // Waits for the new group's save to finish before taking its Id. Later rows
                    // with the same name then find it in Groups.
                    device.ContactManager.Groups.Save().WaitDone();
                    contact.Groups.Add(groupContact.Id);
                }
                else
                {
                    contact.Groups.Add(findContact.Id);
                }
            }


            //Phone number
            foreach (var item in contactData.PhoneNumbers)
            {
                string type = ContactUtil.Instance.GetContactLabelTypeID(item.Name, this.device, PropertyLabelType.Phone);
                contact.PhoneNumbers.Add(type, item.Value);
            }

            //Email
            foreach (var item in contactData.EMails)
            {
                string type = ContactUtil.Instance.GetContactLabelTypeID(item.Name, this.device, PropertyLabelType.Email);
                contact.Emails.Add(type, item.Value);
            }

            //notes
            if (!string.IsNullOrEmpty(contactData.Notes))
            {
                contact.Notes.Add(contactData.Notes);
            }
            //addresses
            foreach (var item in contactData.Addresses)
            {
                string type = ContactUtil.Instance.GetContactLabelTypeID(item.Type, this.device, PropertyLabelType.Address);
                var address = contact.Addresses.Add(type);
                address.BeginEdit();
                address.Street = item.Street;
                address.POBox = item.POBox;
                address.ExtendedData = item.ExtendedData;
                address.City = item.City;
                address.Province = item.Province;
                address.PostalCode = item.PostalCode;
                address.Country = item.Country;
                address.EndEdit();
            }

            //Organization
            foreach (var item in contactData.Organizations)
            {
                string type = ContactUtil.Instance.GetContactLabelTypeID(item.Type, this.device, PropertyLabelType.Organization);
                var org = contact.Organizations.Add(type, item.Company, item.Title);
                org.BeginEdit();
                org.Department = item.Department;
                org.Job = item.JobTitle;
                org.EndEdit();
            }

            //IMAddress
            foreach (var item in contactData.IMAddress)
            {
                string type = ContactUtil.Instance.GetContactLabelTypeID(item.Type, this.device, PropertyLabelType.InstantMessage);
                var im = contact.IMAddresses.Add(type, item.Value);
                im.BeginEdit();
                im.ServiceProvider = item.Service;
                im.EndEdit();
            }

            //Websites
            foreach (var item in contactData.Websites)
            {
                string type = ContactUtil.Instance.GetContactLabelTypeID(item.Name, this.device, PropertyLabelType.Website);
                contact.Websites.Add(type, item.Value);
            }

            foreach (var item in contactData.Dates)
            {
                DateTime time;
                // Dates that DateTime.TryParse cannot read are skipped.
                if (DateTime.TryParse(item.Value, out time))
                {
                    string type = ContactUtil.Instance.GetContactLabelTypeID(item.Name, this.device, PropertyLabelType.Date);
                    contact.Dates.Add(type, time);
                }
            }
        }

        /// <summary>
        /// ImportEntry parses the files and adds the contacts, and cancellation reaches it through
        /// importEntry_Imported. After a cancel, a "Cancel" import is recorded and nothing is
        /// saved.
        /// </summary>
        private void ImportvCardFiles()
        {
            if (vcardFiles == null)
            {
                return;
            }
            vCards.ImportEntry entry = new vCards.ImportEntry();
            entry.Imported += new vCardProgressEventHandler(importEntry_Imported);
            entry.Import(vcardFiles, device, this.accountName, this.accountType);
            if (isCanceled)
            {
                ContactPage.CollectImportData(true, "Cancel", ImportExportTypes.VCard);
                return;
            }

            int counter = 0;
            foreach (var contact in device.ContactManager.Contacts)
            {
                if (contact.ItemState == DataItemState.Added || contact.ItemState == DataItemState.Created)
                {
                    counter++;
                }
            }

            this.contactsCount = counter;
            UpdateProgress(1, contactsCount, false);

            importCompleted = 0;

            task = device.ContactManager.Contacts.Save(vCardContactSaveCompleted, vCardTaskItemCompleted);

            // ImportedCount and the "Success" record are set just after Save starts, before it
            // completes.
            ImportedCount = counter;
            ContactPage.CollectImportData(true, "Success", ImportExportTypes.VCard);
        }

        private void vCardTaskItemCompleted(object sender, SyncItemCompletedEventArgs args)
        {
            ///args contains important information about the state of the task
            if (args.Cancelled)
            {
                return;
            }

            TaskItemAddCompleted(args);
        }

        void importEntry_Imported(object sender, ProgressArgs e)
        {
            if (isCanceled)
            {
                e.Cancel = true;
            }
        }

        private void TaskItemCompleted(object sender, SyncItemCompletedEventArgs args)
        {
            ///args contains important information about the state of the task
            if (args.Cancelled)
            {
                return;
            }
            // Unlike the vCard handler, this commits a register count for each saved CSV item.
            RegisterHelper.Commit(RegisterHelper.GetCurrentKey("Information"), 1);
            TaskItemAddCompleted(args);
        }

        private void TaskItemAddCompleted(SyncItemCompletedEventArgs args)
        {
            // Only contacts with a Record are added to SelectedContactIds, but progress advances
            // for every item that reaches here.
            IContact innerContact = args.UserState as IContact;
            if (innerContact != null && innerContact.Record != null)
            {
                ContactPage.SelectedContactIds.Add(innerContact.Id);
            }
            importCompleted++;
            UpdateProgress(importCompleted, contactsCount, false);
        }

        private void vCardContactSaveCompleted(object sender, SyncCompletedEventArgs args)
        {
            // Closes the form unless the save was cancelled; the register commit happens only when
            // the status is Success.
            if (!args.Cancelled)
            {
                ContactPage.CollectImportData(true, "Success", ImportExportTypes.CSV);
                task = null;
                CloseSelf();
            }

            if (args.Status == TaskCompletedStatus.Success)
            {
                RegisterHelper.Commit(RegisterHelper.GetCurrentKey("Information"), 1);
            }
        }

        private void ContactSaveCompleted(object sender, SyncCompletedEventArgs args)
        {
            if (!args.Cancelled)
            {
                ContactPage.CollectImportData(true, "Success", ImportExportTypes.CSV);
                task = null;
                CloseSelf();
            }
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            // Only sets the flag; the CSV add loop and importEntry_Imported check it and stop.
            isCanceled = true;
        }

        private void ImportProgressForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (device.DeviceInfo.OSPlatform == MobilePlatformID.Apple)
            {
                IMobileRestoreMode restoreMode = device as IMobileRestoreMode;
                if (restoreMode != null)
                {
                    IMobileRestoreModeHelper.LeaveRestoreMode(restoreMode, true);
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // lblTitle
            // 
            this.lblTitle.Text = "Importing contacts...";
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new Point(317, 81);
            // 
            // ImportContactForm
            // 
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.ClientSize = new Size(419, 128);
            this.Name = "ImportContactForm";
            this.Text = "Importing contacts...";
            this.FormClosing += new FormClosingEventHandler(this.ImportProgressForm_FormClosing);
            this.ResumeLayout(false);
        }
    }
}
