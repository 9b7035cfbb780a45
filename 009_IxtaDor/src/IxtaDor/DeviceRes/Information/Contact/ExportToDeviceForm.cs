/*
 * Copies contacts from a source device into a destination device's contact store while showing
 * progress in a form. Execute makes sure the destination account list is loaded.
 * ExportContactsWorker then checks that there is something to copy, and ExportToOtherPhone builds
 * one new destination contact per source contact, filling in its name fields, account, groups and
 * each property list through the Add helpers. A single Save on the destination contact collection
 * commits them; per-item callbacks advance the progress bar and the completion callback puts the
 * form in a finished state. The isCanceled flag is set by the Cancel button and by closing, and
 * the copy loop polls it between contacts.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using ZALRELIN.Device;
using ZALRELIN.UI.Main;
using WUL.Ctrls;
using WUL.Localization;


namespace IxtaDor.DeviceRes.Information.Contact
{
    public class ExportToDeviceForm : ProgressForm
    {
        /// <summary>
        /// Contacts chosen for export. ExportToOtherPhone treats null as "all", replacing it with a
        /// copy of the source device's whole list, and its Length is the progress total in
        /// TaskItemCompleted.
        /// </summary>
        private IContact[] exportContacts;
        /// <summary>
        /// Device receiving the copies; the source device is the inherited field device, used for
        /// label mapping.
        /// </summary>
        private IMobileDevice destDevice;
        /// <summary>
        /// Count of saved items reported by TaskItemCompleted, used as the progress numerator.
        /// </summary>
        private int exportCompleteCount = 0;
        /// <summary>
        /// Set only once ExportToOtherPhone reaches Save. The closing handler uses a non-null value
        /// to decide whether to leave iOS restore mode and what to cancel.
        /// </summary>
        private IAsyncTask contactsSaveTask;
        private IAsyncTask currentTask;

       
        private System.ComponentModel.IContainer components = null;
        
        #region Constructors
        public ExportToDeviceForm(IContact[] contacts, IMobileDevice device, IMobileDevice destDevice)
        {
            InitializeComponent();
            this.exportContacts = contacts;
            this.device = device;
            this.destDevice = destDevice;
            quitAskCancel = true;
            
        }

        /// <summary>
        /// The destination account list must be fully synced before copying, because account
        /// and group matching reads it; a failed load reports an error and closes the form.
        /// </summary>
        protected override void Execute(object state)
        {
            // With no destination device nothing is loaded or copied and the form keeps its
            // initial text.
            if(destDevice != null)
            {
                {
                    // The load runs only when the account list is not fully synced. WaitDone
                    // blocks this thread until it ends, so account matching in AddAccount never
                    // reads a partial list. On failure the callback records a "Failed" statistic
                    // and posts ExportError to the UI thread, which shows the text and closes the
                    // form.
                    if(destDevice.ContactManager.Accounts.SyncState != SyncState.Full)
                    {
                        destDevice.ContactManager.Load((sender, args) =>
                            {
                                if(args.Result == SyncResult.Failure)
                                {
                                    ContactPage.CollectImportData(false, "Failed",
                                                                  ImportExportTypes.Device);
                                    SafeInvoke(new WaitCallback(ExportError),
                                               ML.GetText("INF_LoadContactFailed",
                                                          "加载联系人失败，亲，拔下设备呗，重新插拔不疼！"));
                                }
                                
                            }).WaitDone();	
                    }
                    
                }
                
                // Copying starts on this same thread once any load above has finished waiting.
                ExportContactsWorker(null); 
            }
        }

        private void OnDestDeviceConnectError()
        {
            MsgBox.ShowError(ML.GetText("INF_DevConnectFailed","Failed to connect"));
            Close();
        }
        
        private void ExportContactsWorker(object args)
        {
            // A null or empty selection shows the "No Contact found" error and closes the form via
            // ExportError on the UI thread.
            if(exportContacts != null && exportContacts.Length > 0)
            {
                string title = ML.GetText("INF_ExportingHint", "Exporting Contacts...");
                SetTitle(title);
                ExportToOtherPhone();
            }
            else
            {
                SafeInvoke(new WaitCallback(ExportError), ML.GetText("INF_ExportEmpty", "No Contact found!"));
            }
        }

        /// <summary>
        /// Turns the form into an error display: the title shows the message, the progress bar is
        /// hidden and the Cancel button reads OK.
        /// </summary>
        private void ShowErrorMessage(object title)
        {
            this.lblTitle.Text = title.ToString();
            this.pbProgress.Hide();
            this.btnCancel.Text = ML.GetText("INF_OK", "OK");
        }
        
        private void ExportToOtherPhone()
        {
            // Restore mode is entered on iOS destinations that implement IMobileRestoreMode,
            // before any contact is added. The matching LeaveRestoreMode call is in the
            // FormClosing handler and runs there only if contactsSaveTask was set.
            if(destDevice.DeviceInfo.OSPlatform == MobilePlatformID.iOS)
            {
                IMobileRestoreMode restoreMode = destDevice as IMobileRestoreMode;
                if(restoreMode != null)
                {
                    restoreMode.EnterRestoreMode();
                }
            }
            if(exportContacts == null) //export All
            {
                exportContacts = new IContact[device.ContactManager.Contacts.Count];
                device.ContactManager.Contacts.CopyTo(exportContacts, 0);
            }
            // Each pass adds one contact to the destination collection. All of them are committed
            // together by the Save call after the loop.
            foreach(IContact contact in exportContacts)
            {
                // Cancellation is checked before each contact. Returning here records a "Cancel"
                // statistic and skips Save entirely.
                if(isCanceled)
                {
                    ContactPage.CollectImportData(false, "Cancel", ImportExportTypes.Device);
                    return;
                }
                // The contact is created from the three name parts; the remaining scalar fields
                // are copied one by one below.
                IContact newContact = destDevice.ContactManager.Contacts.Add(contact.GivenName,
                                                                             contact.MiddleName, contact.FamilyName);
                newContact.PictureData = contact.PictureData;
                newContact.Prefix = contact.Prefix;
                newContact.RingTone = contact.RingTone;
                newContact.Favorited = contact.Favorited;
                newContact.Suffix = contact.Suffix;
                newContact.GivenPronunciation = contact.GivenPronunciation;
                newContact.FamilyPronunciation = contact.FamilyPronunciation;
                newContact.MiddlePronunciation = contact.MiddlePronunciation;
                newContact.FormalName = contact.FormalName;

                // AddGroup can block while loading or saving destination groups, so cancellation
                // is checked again afterwards. In that case the half-built contact is deleted
                // before returning.
                AddAccountAndGroup(contact, newContact);
                if(isCanceled)
                {
                    newContact.Delete();
                    return;
                }
                AddNickName(contact, newContact);
                AddPhoneNumber(contact, newContact);
                AddEmail(contact, newContact);
                AddIM(contact, newContact);
                AddDate(contact, newContact);
                AddAddress(contact, newContact);
                AddOrganization(contact, newContact);
                AddWebSite(contact, newContact);
                AddNote(contact, newContact);
            }
            // Save takes two callbacks: TaskItemCompleted for each saved item and
            // ContactSaveCompleted once at the end. The returned task is kept so that closing can
            // cancel it.
            contactsSaveTask = destDevice.ContactManager.Contacts.Save(ContactSaveCompleted, TaskItemCompleted);
        }

        /// <summary>
        /// Skipped for cancelled items. Otherwise it commits 1 under the "Information" key, counts
        /// the item and updates the progress; e.g. the third saved item of 10 reports 3 of 10.
        /// </summary>
        private void TaskItemCompleted(object sender, SyncItemCompletedEventArgs args)
        {
            if(args.Cancelled)
                return;
            RegisterHelper.Commit(RegisterHelper.GetCurrentKey("Information"), 1);
            exportCompleteCount++;
            UpdateProgress(exportCompleteCount, exportContacts.Length, false);
        }

        /// <summary>
        /// Only a save that was not cancelled records "Success". CloseMe then runs on the UI
        /// thread; it shows the finished state but does not close the form.
        /// </summary>
        private void ContactSaveCompleted(object sender, SyncCompletedEventArgs args)
        {
            if (args.Cancelled == false)
            {
                ContactPage.CollectImportData(false, "Success", ImportExportTypes.Device);
                SafeInvoke(new MethodInvoker(CloseMe));
            }
        }

        private void AddAccountAndGroup(IContact contact, IContact newContact)
        {
            // The account must be set first, because AddGroup matches and creates groups using
            // newContact.AccountName.
            AddAccount(contact, newContact);
            AddGroup(contact, newContact);
        }

        private void AddAccount(IContact contact, IContact newContact)
        {
            // A phone-type source account maps to the destination's phone account when one exists.
            // Any other account type, and a phone account on a destination without one, falls back
            // to the default account.
            if(ContactUtil.Instance.IsPhoneAccount(contact.AccountType))
            {
                IContactAccount account = ContactUtil.Instance.GetPhoneAccount(destDevice);
                if(account != null)
                {
                    newContact.AccountName = account.Name;
                    newContact.AccountType = account.Type;
                }
                else
                {
                    SetDefaultDestAccount(newContact);
                }
            }
            else
            {
                SetDefaultDestAccount(newContact);
            }
        }

        /// <summary>
        /// The default is the first entry of the destination account list loaded in Execute. An
        /// empty list leaves both AccountName and AccountType null.
        /// </summary>
        private void SetDefaultDestAccount(IContact newContact)
        {
            IContactAccount destDefualtAccount= null;
            if(destDevice.ContactManager.Accounts.Count > 0)
            {
                destDefualtAccount = destDevice.ContactManager.Accounts[0];
            }
            
            string newAccountName = null;
            string newAccountType = null;
            if(destDefualtAccount != null)
            {
                newAccountName = destDefualtAccount.Name;
                newAccountType = destDefualtAccount.Type;
            }
            newContact.AccountName = newAccountName;
            newContact.AccountType = newAccountType;
        }

        private void AddGroup(IContact contact, IContact newContact)
        {
            if(contact.Groups.Count == 0)
            {
                return;
            }
            // When this matches, the new contact is only flagged favourite, and none of its other
            // groups are copied.
            if(contact.Groups.Contains(-2)) // Favorites
            {
                newContact.Favorited = true;
                return;
            }
            // Destination groups are loaded, blocking, only when they are not fully synced. A null
            // task is treated as nothing to wait for.
            if(destDevice.ContactManager.Groups.SyncState != SyncState.Full)
            {
                IAsyncTask loadGroup = destDevice.ContactManager.Groups.Load();
                if(loadGroup != null)
                {
                    loadGroup.WaitDone();
                }
            }
            bool isExist = false;
            // Groups without a name are skipped. Each named group matches a destination group by
            // trimmed, case-insensitive name and the same account name as the new contact; e.g. "
            // Work" matches "work" in the same account but not in another account.
            foreach(IContactGroupProperty groupProperty in contact.Groups)
            {
                if(string.IsNullOrEmpty(groupProperty.Name))
                {
                    continue;
                }
                string groupName = groupProperty.Name.Trim();
                isExist = false;
                int groupID = -1;

                foreach(IContactGroup group in destDevice.ContactManager.Groups)
                {
                    if(string.IsNullOrEmpty(group.Name))
                    {
                        continue;
                    }
                    string testGroupName = group.Name.Trim();
                    if(string.Compare(groupName, testGroupName, true) == 0 &&
                        group.AccountName == newContact.AccountName)
                    {
                        isExist = true;
                        groupID = group.Id;
                        break;
                    }
                }
                // A missing group is created under its untrimmed name in the contact's account,
                // then saved and waited on at once. The contact joins it only if that save reports
                // success.
                if(!isExist)
                {
                    IContactGroup group = destDevice.ContactManager.Groups.Add(groupProperty.Name);
                    group.AccountName = newContact.AccountName;
                    group.AccountType = newContact.AccountType;
                    IAsyncTask saveGroupTask = destDevice.ContactManager.Groups.Save();
                    if(saveGroupTask != null && saveGroupTask.WaitDone())
                    {
                        newContact.Groups.Add(group.Id);
                    }
                    continue;
                }
                else
                {
                    newContact.Groups.Add(groupID);
                    continue;
                }
                
            }
        }

        private void AddNickName(IContact exportContact, IContact newContact)
        {
            // Only the first nickname is copied, and only if it is not blank after trimming. The
            // value itself is copied untrimmed.
            if(exportContact.NickNames.Count > 0 && exportContact.NickNames[0].Value != null && exportContact.NickNames[0].Value.Trim().Length > 0)
            {
                newContact.NickNames.Add(exportContact.NickNames[0].Value);
            }	
        }

        private void AddPhoneNumber(IContact exportContact, IContact newContact)
        {
            foreach(IContactNormalProperty phoneNumber in exportContact.PhoneNumbers)
            {
                // Each label is mapped from the source device's label to the destination's label
                // for phone numbers. The Primary flag is copied onto the returned property.
                IContactNormalProperty newPhoneNumber = newContact.PhoneNumbers.Add(ContactUtil.Instance.GetContactLabelTypeID(device, phoneNumber.Name, destDevice, PropertyLabelType.PhoneNumber), phoneNumber.Value);
                newPhoneNumber.Primary = phoneNumber.Primary;
            }
        }

        private void AddEmail(IContact exportContact, IContact newContact)
        {
            foreach(IContactNormalProperty email in exportContact.Emails)
            {
                IContactNormalProperty newEmail = newContact.Emails.Add(ContactUtil.Instance.GetContactLabelTypeID(device, email.Name, destDevice, PropertyLabelType.Email), email.Value);
                newEmail.Primary = email.Primary;
            }
        }

        private void AddIM(IContact exportContact, IContact newContact)
        {
            foreach(IContactIMProperty im in exportContact.IMAddresses)
            {
                string name=ContactUtil.Instance.GetContactLabelTypeID(device, im.Name, destDevice, PropertyLabelType.IM);
                // The service provider is set on the property returned by Add, after the label has
                // been mapped for the IM kind.
                newContact.IMAddresses.Add(name, im.Value).ServiceProvider = im.ServiceProvider;
            }
        }

        private void AddDate(IContact exportContact, IContact newContact)
        {
            foreach(IContactDateProperty date in exportContact.Dates)
            {
                newContact.Dates.Add(ContactUtil.Instance.GetContactLabelTypeID(device, date.Name, destDevice, PropertyLabelType.Event), date.Value);
            }
        }
        
        private void AddAddress(IContact exportContact, IContact newContact)
        {
            foreach(IAddressProperty address in exportContact.Addresses)
            {
                // The address is created from its mapped label only, and each field is copied
                // separately afterwards.
                IAddressProperty newAddress = newContact.Addresses.Add(ContactUtil.Instance.GetContactLabelTypeID(device, address.Name, destDevice, PropertyLabelType.Address));
                newAddress.Address = address.Address;
                newAddress.Country = address.Country;
                newAddress.Province = address.Province;
                newAddress.City = address.City;
                newAddress.Street = address.Street;
                newAddress.PostalCode = address.PostalCode;
                newAddress.POBox = address.POBox;
            }
        }

        private void AddOrganization(IContact exportContact, IContact newContact)
        {
            foreach(IOrganizationProperty oztrg in exportContact.Organizations)
            {
                // Company and title are passed at creation; department, job and office location
                // are set on the result.
                IOrganizationProperty newOztrg = newContact.Organizations.Add(ContactUtil.Instance.GetContactLabelTypeID(device, oztrg.Name, destDevice, PropertyLabelType.Organization), oztrg.Company, oztrg.Title);
                newOztrg.Department = oztrg.Department;
                newOztrg.Job = oztrg.Job;
                newOztrg.OfficeLocation = oztrg.OfficeLocation; 
            }
        }

        private void AddWebSite(IContact exportContact, IContact newContact)
        {
            foreach(IContactNormalProperty website in exportContact.Websites)
            {
                newContact.Websites.Add(ContactUtil.Instance.GetContactLabelTypeID(device, website.Name, destDevice, PropertyLabelType.Website), website.Value);
            }
        }

        private void AddNote(IContact exportContact, IContact newContact)
        {
            // Only the first note is copied.
            if(exportContact.Notes.Count>0)
            {
                newContact.Notes.Add(exportContact.Notes[0].Value);
            }
        }

        #endregion
        #region Functions

        /// <summary>
        /// Runs on the UI thread through SafeInvoke. It shows the message if there is one, then
        /// closes, which runs the FormClosing handler and sets isCanceled.
        /// </summary>
        private void ExportError(object text)
        {
            if(text != null)
            {
                MsgBox.ShowError(text.ToString());
            }
            this.Close();
        }

        private void SetTitle(string text)
        {
            SafeInvoke(new WaitCallback(OnSetTitle), text);
        }

        private void OnSetTitle(object text)
        {
            if(text != null)
            {
                lblTitle.Text = text.ToString();
            }
        }

        delegate void ProgressInvoke(int current, int total);

        /// <summary>
        /// Leaves the form open, showing the finished title and an OK button; clicking it closes
        /// the form. Any exception from these updates is ignored.
        /// </summary>
        void CloseMe()
        {
            try
            {
                SetTitle(ML.GetText("INF_ExportSuccess", "Finished"));
                btnCancel.Text = ML.GetText("INF_OK", "OK");
            } catch
            {
            }
        }
        #endregion

        #region EventHandling
        /// <summary>
        /// Sets the flag polled by the copy loop before closing, so an export still in progress
        /// stops at its next check.
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            isCanceled=true;
            this.Close();
        }

        /// <summary>
        /// Every close sets isCanceled. Pending tasks are cancelled only when the close reason is
        /// UserClosing, and currentTask is cleared afterwards.
        /// </summary>
        private void ExportProgressForm_FormClosing(object sender, System.Windows.Forms.FormClosingEventArgs e)
        {
            isCanceled=true;
            if(contactsSaveTask!=null && destDevice.DeviceInfo.OSPlatform == MobilePlatformID.iOS)
            {
                IMobileRestoreMode restoreMode = destDevice as IMobileRestoreMode;
                if(restoreMode != null)
                {
                    restoreMode.LeaveRestoreMode(true);
                }
            }
            if(e.CloseReason == CloseReason.UserClosing) //Quit
            {
                if(contactsSaveTask!=null)
                {
                    contactsSaveTask.Cancel();
                }
                if(currentTask!=null)
                {
                    currentTask.Cancel();
                    currentTask = null;
                }
            }
        }
        #endregion

        #region Windows Form Designer generated code

        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if(components != null)
                    components.Dispose();
            }
            base.Dispose( disposing );
        }

        /// <summary>
        /// Sets the initial title and wires only the FormClosing handler. lblTitle and the other
        /// controls come from the base form.
        /// </summary>
        private void InitializeComponent()
        {
			this.SuspendLayout();
			// 
			// lblTitle
			// 
			this.lblTitle.Text = "Preparing data...";
			//
			//export contacts
			//
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.ClientSize = new System.Drawing.Size(419, 122);
			this.Name = "ExportToDeviceForm";
			this.Text = "Exporting contacts...";
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.ExportProgressForm_FormClosing);
			this.ResumeLayout(false);

        }
        #endregion
    }
}
