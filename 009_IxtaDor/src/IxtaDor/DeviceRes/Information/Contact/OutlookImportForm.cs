/*
 * Runs a two-page import dialog that copies contacts from Outlook or from the Windows mail address
 * book into a mobile device. The constructor opens the welcome page, and Load shrinks the form so
 * the account picker is hidden. Shown starts account loading and queues StartImport on a
 * thread-pool thread, which counts contacts and then blocks on autoResetEvent until
 * btnImport_Click records the chosen account and signals it. Progress and completion callbacks
 * send UI changes through SafeInvoke, while isCanceled and importContactsSucceed carry state
 * between the worker, the buttons and FormClosing, which decides the final DialogResult.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using ZALRELIN.Device;
using WUL.Ctrls;
using WUL.Localization;

namespace IxtaDor.DeviceRes.Information.Contact
{
    public partial class OutlookImportForm : BaseForm
    {
        /// <summary>
        /// Number of contacts the helper reported; the success text is built from this number, not
        /// from the progress callbacks.
        /// </summary>
        private int contactsCount;
        private IMobileDevice device;
        /// <summary>
        /// Set by the cancel, close and closing paths and read by the worker thread and the
        /// progress callback to stop the import.
        /// </summary>
        private bool isCanceled;
        private bool isOutlookOffice;
        /// <summary>
        /// Created by the worker just before the count message is posted; btnImport_Click sets it
        /// to let the worker continue.
        /// </summary>
        private AutoResetEvent autoResetEvent;
        /// <summary>
        /// Set by ShowSuccess; FormClosing turns it into DialogResult.OK, so the static entry
        /// points return true only when this flag was set.
        /// </summary>
        private bool importContactsSucceed;
        /// <summary>
        /// Filled by btnImport_Click before the event is set, so the worker reads them only after
        /// WaitOne returns; they stay null if nothing was selected.
        /// </summary>
        private string accountName;
        private string accountType;
        /// <summary>
        /// Full form height saved in Load, before it is shrunk, so the form can be restored when
        /// the picker or the details list is shown.
        /// </summary>
        private int oriHeight;
        /// <summary>
        /// Static, so callers can read it after the dialog closes; each entry point resets it to
        /// zero and the progress callback overwrites it with the reported total.
        /// </summary>
        public static int ImportedCount = 0;

        public OutlookImportForm(IMobileDevice device, bool isOutlookOffice)
        {
            this.InitializeComponent();
            btnCancel.Text = ML.GetText("INF_Cancel", "Cancel");
            this.isOutlookOffice = isOutlookOffice;
            if (isOutlookOffice)
                labMessage.Text = ML.GetText("INF_OutlookPreparing", "Reading Outlook Contacts and preparing...");
            else
                labMessage.Text = ML.GetText("INF_WinMailPreparing", "Preparing data...");
            labTitle.Text = ML.GetText("INF_ContactInputHint", "Importing contacts...");
            this.device = device;
            this.importPages.ActivePage = this.wpWelcome;
            // On iOS the picker stays hidden and Import is enabled at once, so no account
            // selection is needed before the button appears.
            if (MainForm.CurrentIsIOS)
            {
                labAccount.Visible = cbAccounts.Visible = false;
                btnImport.Enabled = true;
            }
        }

        private void OutlookImportForm_Load(object sender, EventArgs e)
        {
            // Shrinks the form to end 115 scaled pixels below the account label; ShowCountMessage
            // restores oriHeight only when the device has more than one account.
            oriHeight = Height;
            Height = labAccount.Top + Global.Scale(115);
        }

        /// <summary>
        /// The second constructor argument picks the source: true here for Outlook, false in
        /// ImportFromOutlookExpress.
        /// </summary>
        public static bool ImportFromOutlook(IMobileDevice device, IWin32Window owner)
        {
            ImportedCount = 0;
            using (OutlookImportForm frm = new OutlookImportForm(device, true))
            {
                return (frm.ShowDialog(owner) == DialogResult.OK);
            }
        }

        public static bool ImportFromOutlookExpress(IMobileDevice device, IWin32Window owner)
        {
            ImportedCount = 0;
            using (OutlookImportForm frm = new OutlookImportForm(device, false))
            {
                return (frm.ShowDialog(owner) == DialogResult.OK);
            }
        }

        /// <summary>
        /// Account loading and the import worker start together; the user can't pick an account
        /// before ShowCountMessage shows the Import button, and by then the combo box has usually
        /// been filled.
        /// </summary>
        private void ImportProgressForm_Shown(object sender, EventArgs e)
        {
            if (device.ContactManager.Accounts.SyncState != SyncState.Synced)
                device.ContactManager.Accounts.Load(new SyncCompletedHandler(AccountLoaded), null);
            else
                OnAccountLoaded();
            ThreadPool.QueueUserWorkItem(StartImport);
        }

        private void AccountLoaded(object sender, SyncCompletedEventArgs e)
        {
            // Only a Synced result fills the picker; on any other result the list stays empty and
            // btnImport keeps its enabled state from the constructor.
            if (e.Result == SyncResult.Synced)
            {
                SafeInvoke(new MethodInvoker(OnAccountLoaded));
            }
        }

        private bool IsAccountExists(string accountName)
        {
            foreach (IContactAccount iAccount in device.ContactManager.Accounts)
            {
                if (iAccount.Name == accountName)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// True as soon as one contact names an account that is not on the device's account list;
        /// each contact scans the whole account list, so the cost is contacts times accounts.
        /// </summary>
        private bool IsContainOtherAccount()
        {
            foreach (IContact contact in device.ContactManager.Contacts)
            {
                if (!IsAccountExists(contact.AccountName))
                    return true;
            }
            return false;
        }

        private void OnAccountLoaded()
        {
            // Preference order for the selection: the saved account name, else the first
            // phone-type account, else the first item; once an item is selected, later accounts
            // are only added.
            string selectAccountName = TGConfig.AppConfig.Contacts.ImportAccountName;
            foreach (IContactAccount account in device.ContactManager.Accounts)
            {
                // On iOS only phone-kind accounts are offered.
                if (MainForm.CurrentIsIOS && account.Kind != AccountKind.Phone)
                    continue;
                GAccountComboBox.AccountItem item = new GAccountComboBox.AccountItem(account.Name, account.Type);
                cbAccounts.Items.Add(item);
                if (cbAccounts.SelectedItem != null)
                    continue;
                if (String.IsNullOrEmpty(selectAccountName))
                {
                    if (ContactUtil.Instance.IsPhoneAccount(account.Type))
                        cbAccounts.SelectedItem = item;
                }
                else
                {
                    if (selectAccountName == account.Name)
                        cbAccounts.SelectedItem = item;
                }
            }
            // An Other entry is added when the device has no accounts or some contacts belong to
            // an unlisted account; it is preselected only if the saved name equals the localized
            // Other text, ignoring case.
            if (device.ContactManager.Accounts.Count == 0 || IsContainOtherAccount())
            {
                GAccountComboBox.AccountItem item = new GAccountComboBox.AccountItem(ML.GetText("INF_Other", "Other"), ML.GetText("INF_Other", "Other"));
                cbAccounts.Items.Add(item);
                if (!String.IsNullOrEmpty(selectAccountName) && selectAccountName.Equals(ML.GetText("INF_Other", "Other"), StringComparison.InvariantCultureIgnoreCase))
                    cbAccounts.SelectedItem = item;
            }
            if (cbAccounts.SelectedItem == null)
            {
                if (cbAccounts.Items.Count > 0)
                    cbAccounts.SelectedIndex = 0;
            }
            btnImport.Enabled = true;
        }

        private void StartImport(object args)
        {
            OutlookHelper helper = null;
            try
            {
                // For the Windows mail source the helper is an OutlookExpress instance; every
                // failure in this method ends in the catch, which reports the message, disposes
                // the helper and closes the dialog.
                if (!isOutlookOffice)
                {
                    helper = new OutlookExpress();
                }
                if (!helper.IsOutlookExists())
                {
                    if (isOutlookOffice)
                        SafeInvoke(new WaitCallback(ShowErrorMessage), ML.GetText("INF_NotInstallOutLook", "Please make sure Outlook has been properly installed on this computer."));
                    else
                        SafeInvoke(new WaitCallback(ShowErrorMessage), ML.GetText("INF_NotFoundWinMail", "Windows Mail / Windows Address Book / Outlook Express not found"));
                    return;
                }
                contactsCount = helper.GetContactsCount();
                if (contactsCount == 0)
                {
                    SafeInvoke(new WaitCallback(ShowErrorMessage), ML.GetText("INF_OutLookEmpty", "There is no Contact in your Outlook."));
                    return;
                }
                // The event must exist before ShowCountMessage makes Import visible, because
                // btnImport_Click calls Set on it.
                autoResetEvent = new AutoResetEvent(false);
                SafeInvoke(new WaitCallback(ShowCountMessage), String.Format(ML.GetText("INF_OutLookContactsImport", "{0} contacts detected. Would you like to import them to your {1} ? "), contactsCount, device.DeviceInfo.DisplayName));
                // Blocks this pool thread until btnImport_Click signals it.
                autoResetEvent.WaitOne();
                if (isCanceled)
                {
                    ContactPage.CollectImportData(true, "Cancel", isOutlookOffice ? ImportExportTypes.OutLookOffice : ImportExportTypes.OutlookExpress);
                    helper.Dispose();
                    return;
                }
                // Android devices are put into restore mode before writing contacts; FormClosing
                // takes them out again.
                if (device.DeviceInfo.OSPlatform == MobilePlatformID.Android)
                {
                    (device as IMobileRestoreMode).EnterRestoreMode();
                }
                helper.ImportContactsToDevice(device, accountName, accountType, new SyncCompletedHandler(ContactImportCompleted), ContactImportProgressChanged);
                ContactPage.CollectImportData(true, "Success", ImportExportTypes.OutLookOffice);
            }
            catch (Exception ex)
            {
                isCanceled = true;
                Trace.WriteLine("Outlook导入时异常" + ex.StackTrace + "\r\n" + ex.Message);
                ContactPage.CollectImportData(true, "Failed", isOutlookOffice ? ImportExportTypes.OutLookOffice : ImportExportTypes.OutlookExpress);
                SafeInvoke(new WaitCallback(ShowMessageBox), ex.Message);
                if (helper != null)
                    helper.Dispose();
                CloseMe();
            }
        }

        private void ShowMessageBox(object msg)
        {
            MsgBox.ShowWarn(msg.ToString());
        }

        /// <summary>
        /// Cancellation is passed back to the importer through e.Cancel on the next progress report
        /// after isCanceled becomes true.
        /// </summary>
        private void ContactImportProgressChanged(object sender, AndroidCancelableProgressEventArgs e)
        {
            if (isCanceled)
            {
                e.Cancel = true;
                return;
            }
            // Each imported contact's id is added to ContactPage.SelectedContactIds.
            var contact = e.UerState as IContact;
            if (contact != null)
                ContactPage.SelectedContactIds.Add(contact.Id);
            UpdateProgress(e.CurrentCount, e.TotalCount);
            ImportedCount = e.TotalCount;
        }

        /// <summary>
        /// A null UserState means every contact was imported; otherwise UserState holds the list of
        /// strings shown as failures. A cancelled import shows neither.
        /// </summary>
        private void ContactImportCompleted(object sender, SyncCompletedEventArgs args)
        {
            if (!args.Cancelled)
            {
                if (args.UserState == null)
                {
                    SafeInvoke(new MethodInvoker(ShowSuccess));
                    return;
                }
                importErrorFiles = (args.UserState as List<string>);
                SafeInvoke(new MethodInvoker(ShowErrors));
            }
        }

        private void ShowSuccess()
        {
            ShowSuccess(true);
        }

        /// <summary>
        /// Switches the Cancel button to OK with DialogResult.OK and sets importContactsSucceed,
        /// then calls CloseMe; FormClosing turns the result into OK because of that flag.
        /// </summary>
        private void ShowSuccess(bool close)
        {
            if (contactsCount == 1)
                labTitle.Text = ML.GetText("INF_OneContactSucceed", "1 contact imported successfully!");
            else
                labTitle.Text = String.Format(ML.GetText("INF_ContactsSucceed", "{0} contacts imported successfully!"), contactsCount);
            btnCancel.Text = ML.GetText("INF_OK", "OK");
            btnCancel.DialogResult = DialogResult.OK;
            importContactsSucceed = true;
            CloseMe();
        }

        private List<string> importErrorFiles;

        /// <summary>
        /// Builds on the success text and then adds the failure count, the Show details box and the
        /// list of failed entries; a null list counts as zero failures.
        /// </summary>
        private void ShowErrors()
        {
            ShowSuccess(false);
            ckbShowDetail.Show();
            int errorCount = 0;
            if (importErrorFiles != null)
            {
                errorCount = importErrorFiles.Count;
            }
            if (errorCount == 1)
            {
                labError.Text = ML.GetText("INF_OneContactFailed", "1 Contact failed");
            }
            else
            {
                labError.Text = String.Format(ML.GetText("INF_ContactsFailed", "{0} Contacts failed"), errorCount);
            }
            if (importErrorFiles != null)
            {
                lbErrorFiles.Items.AddRange(importErrorFiles.ToArray());
            }
        }

        private delegate void ProgressInvoke(int current, int total);

        private void UpdateProgress(int current, int total)
        {
            SafeInvoke(new ProgressInvoke(OnUpdateProgress), new object[] { current, total });
        }

        /// <summary>
        /// The percentage is rounded up: 1 of 3 gives 100/3 = 33.3, shown as 34, and 3 of 3 gives
        /// 100. A total of zero is skipped so there is no division by zero.
        /// </summary>
        private void OnUpdateProgress(int current, int total)
        {
            if (total == 0)
                return;
            pbProgress.Value = (int)Math.Ceiling((current * 100f) / total);
            labProgress.Text = String.Format("{0}/{1}", current, total);
        }

        private void SetTitle(string text)
        {
            SafeInvoke(new WaitCallback(OnSetTitle), text);
        }

        private void OnSetTitle(object text)
        {
            if (text != null)
                labTitle.Text = text.ToString();
        }

        private void CloseMe()
        {
            SafeInvoke(new MethodInvoker(OnCloseMe));
        }

        /// <summary>
        /// Setting DialogResult on the modal form closes it; FormClosing then overrides Cancel with
        /// OK if the import succeeded.
        /// </summary>
        private void OnCloseMe()
        {
            DialogResult = DialogResult.Cancel;
        }

        /// <summary>
        /// Leaves the dialog on the welcome page with the message in place; the Close button's text
        /// becomes OK, and clicking it still cancels.
        /// </summary>
        private void ShowErrorMessage(object title)
        {
            labMessage.Text = title.ToString();
            btnClose.Text = ML.GetText("INF_OK", "OK");
        }

        private void ShowCountMessage(object title)
        {
            labMessage.Text = title.ToString();
            // The picker is only shown when there is a choice; with one account the form stays
            // short and that account stays selected.
            if (device.ContactManager.Accounts.Count > 1)
            {
                if (Height != oriHeight)
                    Height = oriHeight;
                labAccount.Visible = cbAccounts.Visible = true;
            }
            btnImport.Show();
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            // On Yes only the flag is set and the dialog stays open until the importer stops; on
            // No DialogResult is set to None so the dialog stays open.
            if (MsgBox.ShowQuestion(ML.GetText("INF_Areyousurecancel", "Are you sure you want to cancel?")) == DialogResult.Yes)
                isCanceled = true;
            else
                DialogResult = DialogResult.None;
        }

        private void ImportProgressForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Closing always raises the cancel flag so a running import stops at its next progress
            // report.
            isCanceled = true;
            if (device.DeviceInfo.OSPlatform == MobilePlatformID.Android)
            {
                var restoreModeMgr = device as IMobileRestoreMode;
                if (restoreModeMgr != null)
                    restoreModeMgr.LeaveRestoreMode(true);
            }
            DialogResult = importContactsSucceed ? DialogResult.OK : DialogResult.Cancel;
        }

        private void btnImport_Click(object sender, EventArgs e)
        {
            // With nothing selected, accountName and accountType keep their null values and the
            // saved config is left unchanged.
            if (cbAccounts.SelectedItem != null)
            {
                GAccountComboBox.AccountItem item = cbAccounts.SelectedItem as GAccountComboBox.AccountItem;
                accountName = item.Name;
                accountType = item.Type;
                TGConfig.AppConfig.Contacts.ImportAccountName = item.Name;
                TGConfig.AppConfig.Contacts.ImportAccountType = item.Type;
            }
            this.importPages.ActivePage = this.wpImport;
            // Switches to the progress page before releasing the worker, so progress updates land
            // on a visible page.
            autoResetEvent.Set();
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            isCanceled = true;
            DialogResult = DialogResult.Cancel;
        }

        private void ckbShowDetail_CheckedChanged(object sender, EventArgs e)
        {
            if (ckbShowDetail.Checked)
            {
                // Grows the form down to the bottom of the list, which starts at 83 and is 180
                // high inside the page, plus 76 scaled pixels for the buttons below it.
                Height = importPages.Top + lbErrorFiles.Top + lbErrorFiles.Height + Global.Scale(76);
                ckbShowDetail.Text = ML.GetText("INF_HideDetails", "Hide details");
                lbErrorFiles.Show();
                if (importErrorFiles != null)
                    btnOpenFolder.Show();
            }
            else
            {
                Height = oriHeight;
                ckbShowDetail.Text = ML.GetText("INF_ShowDetails", "Show details");
                lbErrorFiles.Hide();
                btnOpenFolder.Hide();
            }
        }

        private void btnOpenFolder_Click(object sender, EventArgs e)
        {
            // Only the first listed entry is used; it is passed to Global.ExplorerFile only if a
            // file exists at that path.
            if (File.Exists(lbErrorFiles.Items[0].ToString()))
                Global.ExplorerFile(lbErrorFiles.Items[0].ToString());
        }
    }
}
