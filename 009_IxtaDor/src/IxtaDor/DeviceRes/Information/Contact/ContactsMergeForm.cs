/*
 * Runs a wizard that finds duplicate contacts on a connected device and lets the user merge them.
 * Accounts load first, then the user picks accounts if there are more than two, then contacts
 * load. SearchWorker then runs on a thread-pool thread: it compares every pair of local contacts,
 * groups the matches for the chosen filter and marshals BuildViewItems and SearchCompleted onto
 * the UI thread with SafeInvoke to fill pMain. The search runs again when the filter combo
 * changes, after a batch merge and after a restore from backup history. The isCancel flag and the
 * form's visibility stop the worker, and closing the form cancels any contact load and leaves
 * restore mode if DoMerge entered it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using WUL.Ctrls;

namespace IxtaDor.DeviceRes.Information.Contact {
    /// <summary>
    /// The static fields below are shared with the merge dialogs and item controls, so each new
    /// instance clears them in its constructor. Instance state is written by the worker thread and
    /// read by UI handlers, and the two only meet through SafeInvoke calls.
    /// </summary>
    public class ContactsMergeForm : BaseForm {
        /// <summary>
        /// Suppress duplicate contact spam merge pop-ups this power load.
        /// </summary>
        public static bool SingleMerged, BatchMerged;
        /// <summary>
        /// Suppress duplicate contact merge safety backup prompts this power load.
        /// </summary>
        public static bool IsBackuped;
        /// <summary>
        /// Current selected filter type on merging.
        /// </summary>
        public static FilterType currentFilter;

        /// <summary>
        /// This device has been restored, need to force load.
        /// </summary>
        private static bool isContactRestored ;
        /// <summary>
        /// Set only by DoMerge, from the result of EnterRestoreMode; FormClosing leaves restore
        /// mode only while this is true.
        /// </summary>
        private static bool isEnterRestoreMode;

        /// <summary>
        /// Every member is its own bit, and All is a separate bit rather than the union of the
        /// others. Search code compares and switches on single values; only the filter field ORs
        /// several together.
        /// </summary>
        [Flags]
        public enum FilterType {
            None = 0,
            Exact = 1,
            NameMatch = 2,
            EmailMatch = 4,
            PhoneMatch = 8,
            All = 16,
        }

        /// <summary>
        /// Set by SearchCompleted to the number of group controls in pMain, so it counts groups
        /// rather than contacts.
        /// </summary>
        public static int DuplicateContactCount;

        private ZALRELIN.Device.IMobileDevice device;

        /// <summary>
        /// Built by AccountLoaded from every account the contact manager reports, and then
        /// reordered by SortAccount on non-iOS devices.
        /// </summary>
        private List<AccountItem> validAccount;

        /// <summary>
        /// Set by btnCancelMerge_Click just before the form closes. The worker and the UI-side
        /// loops check it often so they can return early without building or showing results.
        /// </summary>
        private bool isCancel = false;
        /// <summary>
        /// Held in a field only for the duration of the using block in DoMerge.
        /// </summary>
        private MergeConfirmForm mergeConfirmForm;

        private const int DefaultWidth = 530;
        private const int DefaultHeight = 305;
        /// <summary>
        /// Holds the designer caption of btnMerge, read in the Load handler, so SetCountText can
        /// restore it after it has switched the button to "Close".
        /// </summary>
        string batchMerge;
        /// <summary>
        /// Counts single-group merges in progress: dpItem_Merging adds one and dpItem_Merged takes
        /// one away. The bottom buttons are enabled again only when the count is back to zero.
        /// </summary>
        private int singleMergingCount = 0;
        /// <summary>
        /// Accounts that limit the search. If it is empty, IsContactBelongsToAccounts lets every
        /// contact through. The same list is passed to each DuplicateItem as its choice of target
        /// accounts.
        /// </summary>
        private List<AccountItem> chosenAccounts = new List<AccountItem>();
        /// <summary>
        /// View lists of DuplicateItem controls, one per DuplicateGroupType. BuildViewItems fills
        /// them, SortViewItems orders them, and SearchCompleted shows them in the order mixed,
        /// inclusion, identical.
        /// </summary>
        private List<DuplicateItem> mixDuplicateItems = new List<DuplicateItem>();
        private List<DuplicateItem> inclusionDuplicateItems = new List<DuplicateItem>();
        private List<DuplicateItem> identicalDuplicateItems = new List<DuplicateItem>();
        /// <summary>
        /// Raw groups produced by SearchWorker, before BuildViewItems turns them into controls.
        /// ClearOldData empties them at the start of each search.
        /// </summary>
        private List<ListDuplicateItem> duplicateItems = new List<ListDuplicateItem>();
        private System.Threading.AutoResetEvent exportResetEvent = new System.Threading.AutoResetEvent(false);
        private System.Threading.AutoResetEvent autoResetEvent = new System.Threading.AutoResetEvent(false);
        /// <summary>
        /// An overlay placed over pMain that shows progress during a re-search started from the
        /// results page.
        /// </summary>
        private IxtaDor.Controls.LoadingControl mask;
        /// <summary>
        /// filter gathers, by OR, every filter whose search has completed. MergeFilter keeps the
        /// filter recorded by DoMerge.
        /// </summary>
        private FilterType filter;
        private FilterType MergeFilter;
        /// <summary>
        /// Non-null while contacts are loading from the device. ContactsLoaded clears it when the
        /// load finishes, and FormClosing cancels it if it is still set.
        /// </summary>
        private ZALRELIN.Device.IAsyncTask contactsLoadTask;

        private System.ComponentModel.IContainer components = null;
        private WUL.Ctrls.GWizardControl wcMerge;
        private WUL.Ctrls.GWizardPage wpAccount;
        private WUL.Ctrls.GWizardPage wpSearch;
        private WUL.Ctrls.GSkinLabel labAccount;
        private WUL.Ctrls.GListBox lbAccount;
        private WUL.Ctrls.GButton btnCancel;
        private WUL.Ctrls.GButton btnOK;
        private WUL.Ctrls.GImage imgIcon;
        private WUL.Ctrls.GWizardPage wpMain;
        private WUL.Ctrls.GWizardPage wpLoadAccount;
        private WUL.Ctrls.GLabel labLoadAccount;
        private WUL.Ctrls.GLabel labSearching;
        private WUL.Ctrls.GButton btnCancelSearch;
        private WUL.Ctrls.GPanel pCount;
        private WUL.Ctrls.GLabel labDuplicate;
        private WUL.Ctrls.GPanel pMain;
        private WUL.Ctrls.GButton btnMerge;
        private WUL.Ctrls.GButton btnSelectAccount;
        private WUL.Ctrls.GWizardPage wpMerge;
        private WUL.Ctrls.GLabel labProgress;
        private WUL.Ctrls.GLabel labProgressText;
        private WUL.Ctrls.GProgressBar pbProgress;
        private WUL.Ctrls.GButton btnCancelMerge;
        private WUL.Ctrls.GWizardPage wpComplete;
        private WUL.Ctrls.GImage gImage1;
        private WUL.Ctrls.GLabel labFilePath;
        private WUL.Ctrls.GLabel labMergeComplete;
        private WUL.Ctrls.GButton btnComplete;
        private WUL.Ctrls.GLabel labNumber;
        private WUL.Ctrls.GImage imgWait;
        private WUL.Ctrls.GImage imgPhone2;
        private WUL.Ctrls.GImage imgPhone1;
        private WUL.Ctrls.GLabel labFilter;
        private WUL.Ctrls.GComboBox cbFilter;
        private WUL.Ctrls.GLabel labEmpty;
        private WUL.Ctrls.GLabel labContactsCount;
        private WUL.Ctrls.GLabel labduplicateContacts;
        private WUL.Ctrls.GProgressBar pbSearchProgress;
        private WUL.Ctrls.GLinkLabel lkHistory1;
        private WUL.Ctrls.GLinkLabel lkHistory2;
        private WUL.Ctrls.GPanel pTitle;
        private WUL.Ctrls.GLabel labPreview;
        private WUL.Ctrls.GLabel labContacts;
        private WUL.Ctrls.GImage imgSplit;
        private WUL.Ctrls.GPanel gPanel1;
        private WUL.Ctrls.GLabel gLabel1;

        private delegate void ProgressInvoke(int current, int total);
        private delegate void SimpleDelegate();

        /// <summary>
        /// Constructor.
        /// </summary>
        public ContactsMergeForm(ZALRELIN.Device.IMobileDevice device) {
            // InitializeComponent leaves wpMain active, so the constructor switches to the
            // account-loading page. The DisConnected subscription closes the form when the device
            // goes away.
            InitializeComponent();
            this.device = device;
            this.device.Connection.DisConnected += device_DisConnected;
            this.wcMerge.ActivePage = this.wpLoadAccount;

            imgWait.Image = WUL.Engine.SkinEngine.SkinReader.LoadSkinImage("SearchContacts.gif", "", "");
            // The mask copies pMain's bounds at construction time and is added to wpMain so that
            // it covers the result list.
            mask = new Controls.LoadingControl();
            mask.Visible = false;
            mask.SetBounds(pMain.Location.X, pMain.Location.Y, pMain.Width, pMain.Height);
            wpMain.GControls.Add(mask);

            //Cleaning the static variable use to record search condition.
            currentFilter = FilterType.None;
            // These static flags outlive any single form. Clearing them here means each new merge
            // session starts with all prompts enabled, no backup recorded and no filter chosen.
            isContactRestored =
                isEnterRestoreMode = SingleMerged = false;
            ContactEditControl.isMessageBoxDontShowAgain = false;
            SingleMergeConfirmForm.ShouldAsk = true;
            SingleMergeConfirmForm.ShowTimes = 0;
            SingleMergeConfirmForm.FirstShow = true;
            IsBackuped = false;
            BatchMerged = false;

            lkHistory1.ForeColor = lkHistory1.LinkColor = lkHistory2.ForeColor = lkHistory2.LinkColor = Global.FontForeColor;
        }

        /// <summary>
        /// The event may be raised off the UI thread, so the Close call is marshalled with
        /// SafeInvoke.
        /// </summary>
        private void device_DisConnected(object sender, EventArgs e) {
            this.SafeInvoke(new MethodInvoker(() => this.Close()));
        }

        /// <summary>
        /// Initial accounts and start search contacts.
        /// </summary>
        private void ContactsMergeForm_Load(object sender, EventArgs e) {
            // The index is set before the handler is attached, so the initial Exact selection does
            // not start a search of its own.
            cbFilter.SelectedIndex = 0;
            cbFilter.SelectedIndexChanged += new EventHandler(cbFilter_SelectedIndexChanged);
            //Load account list
            if (MainForm.CurrentIsIOS) {
                if (this.device.ContactManager.SyncState != ZALRELIN.Device.SyncState.Synced)
                    this.device.ContactManager.Load(AccountLoaded, null);
                else
                    AccountLoaded(null, null);
            } else {
                if (this.device.ContactManager.Accounts.SyncState != ZALRELIN.Device.SyncState.Synced)
                    this.device.ContactManager.Accounts.Load(AccountLoaded, null);
                else
                    AccountLoaded(null, null);
            }

            // Read here rather than in the constructor so it picks up the button text as it stands
            // when the form loads.
            batchMerge = btnMerge.Text;

            // If the cached device icon exists, both phone images show it. Zoom is used only when
            // the image is larger than the box. For example, a 400×500 icon in the 320×423
            // imgPhone1 is zoomed, while a 200×300 icon is centred.
            string phoneIcon = TGConfig.AppConfig.WorkingDirectory.GetCachedFileName(TGConfig.AppConfig.WorkingDirectory.DeviceImageCachePath, this.device.Connection.DeviceInfo.LargeIcon, true);
            if (System.IO.File.Exists(phoneIcon)) {
                imgPhone1.ImageLocation = phoneIcon;
                imgPhone1.Load();
                imgPhone2.ImageLocation = phoneIcon;
                imgPhone2.Load();
                Size size = imgPhone1.Image.Size;
                if (size.Width > imgPhone1.Width || size.Height > imgPhone1.Height) {
                    imgPhone1.SizeMode = imgPhone2.SizeMode = PictureBoxSizeMode.Zoom;
                } else {
                    imgPhone1.SizeMode = imgPhone2.SizeMode = PictureBoxSizeMode.CenterImage;
                }
            } else {
                // With no cached icon, a bundled default picture for the platform is shown.
                if (MainForm.CurrentIsIOS) {
                    imgPhone1.Image = Properties.Resources.DefaultPhone;
                    imgPhone2.Image = Properties.Resources.DefaultPhone;
                } else {
                    imgPhone1.Image = Properties.Resources.DefaultAndroidPhone;
                    imgPhone2.Image = Properties.Resources.DefaultAndroidPhone;
                }
            }
        }

        /// <summary>
        /// May run on a load-callback thread, so the list is built here and the UI work is
        /// marshalled to AccountLoadInvoke. The args value is not used. Any exception thrown from
        /// SafeInvoke is swallowed.
        /// </summary>
        private void AccountLoaded(object sender, ZALRELIN.Device.SyncCompletedEventArgs args) {
            validAccount = new List<AccountItem>();
            foreach(ZALRELIN.Device.IContactAccount account in device.ContactManager.Accounts) {
                validAccount.Add(new AccountItem(account));
            }
            //在android端 联系人的账户列表 只能拿到账号名  type是空的  无法识别账户类型  可能影响到排序
            if (!MainForm.CurrentIsIOS) {
                SortAccount();
            }

            try {
                this.SafeInvoke(new MethodInvoker(AccountLoadInvoke));
            } catch { }
        }
        //账户名 (gmail 邮箱)（非gmail邮箱）（其他账户）
        private void SortAccount()
        {
            try {

                int count = validAccount.Count;
                // Lists of two or fewer are left in load order. AccountLoadInvoke also shows the
                // picker only for more than two accounts.
                if (count <= 2)
                {
                    return;
                }
                int googleCount = 0;
                AccountItem item = null;
                for (int i = 0; i < count; i++)
                {
                    if (validAccount[i].ContactAccount != null && validAccount[i].ContactAccount.Type != null) {
                        string account = validAccount[i].ContactAccount.Name.ToLower();
                        item = validAccount[i];
                        if (account.Contains("@gmail.com"))
                        {
                            validAccount.Remove(item);
                            validAccount.Insert(0, item);
                            googleCount++;
                        }
                        else if (account.Contains("@"))
                        {
                            validAccount.Remove(item);
                            validAccount.Insert(googleCount, item);
                        }
                    }
                }
            }
            catch(Exception ex)
            {
                string msg = "SortAccount error:" + ex;
                Trace.WriteLine(msg);
            }
        }

        private void AccountLoadInvoke() {
            // With more than two accounts, the picker page opens with every account checked.
            // Otherwise every account is chosen and the search starts at once without asking.
            if (validAccount != null && validAccount.Count > 2) {
                this.wcMerge.ActivePage = this.wpAccount;
                lkHistory2.Hide();
                this.lbAccount.Items.AddRange(validAccount.ToArray());

                // The handler is detached while items are checked in code, so
                // lbAccount_ItemChecked does not run once per item. It is reattached afterwards.
                this.lbAccount.ItemChecked -= new GListBoxItemCheckedEventHandler(this.lbAccount_ItemChecked);

                for (int i = 0; i < this.lbAccount.Items.Count; i++) {
                    lbAccount.SetItemChecked(i, true);
                }

                this.lbAccount.ItemChecked += new GListBoxItemCheckedEventHandler(this.lbAccount_ItemChecked);
            } else {
                foreach (var item in validAccount) {
                    chosenAccounts.Add(item);
                }
                wcMerge.ActivePage = wpSearch;

                // With no picker, the select-account button is hidden and the history link takes
                // its place, with its top at the button's vertical midpoint.
                lkHistory2.Location = this.btnSelectAccount.Location;
                lkHistory2.Top = this.btnSelectAccount.Location.Y + this.btnSelectAccount.Height / 2;

                btnSelectAccount.Hide();

                SearchDuplicateContacts();
            }
        }

        /// <summary>
        /// Re-search contacts by the selected account filter.
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            // Rebuilds chosenAccounts from the checked items and resets the filter to Exact
            // without starting a second search through the combo handler. SearchDuplicateContacts
            // then runs a single Exact search.
            this.wcMerge.ActivePage = this.wpSearch;
            chosenAccounts.Clear();
            btnMerge.Enabled = true;
            foreach (object item in this.lbAccount.CheckedItems)
            {
                chosenAccounts.Add(item as AccountItem);
            }
            cbFilter.SelectedIndexChanged -= new EventHandler(cbFilter_SelectedIndexChanged);
            cbFilter.SelectedIndex = 0;
            cbFilter.SelectedIndexChanged += new EventHandler(cbFilter_SelectedIndexChanged);
            SearchDuplicateContacts();
        }

        private void ClearOldData() {
            mixDuplicateItems.Clear();
            inclusionDuplicateItems.Clear();
            identicalDuplicateItems.Clear();
            duplicateItems.Clear();
        }

        /// <summary>
        /// Load contacts if needed, and call searching thread.
        /// </summary>
        private void SearchDuplicateContacts() {
            // If contacts are not synced yet, it loads them with progress reporting and lets
            // ContactsLoaded start the worker. Otherwise it queues the worker at once. Both paths
            // search with FilterType.Exact.
            if (this.device.ContactManager.Contacts.SyncState != ZALRELIN.Device.SyncState.Synced) {
                this.pbSearchProgress.Maximum = 100;
                labSearching.Text = WUL.Localization.ML.GetText("ConactInfo.ShowLoadContact",
                    "Loading Contacts...");
                contactsLoadTask = this.device.ContactManager.Contacts.Load(ContactsLoaded, null);
                contactsLoadTask.ProgressChanged += contactsLoadTask_ProgressChanged;
            } else
                System.Threading.ThreadPool.QueueUserWorkItem(SearchWorker, FilterType.Exact);
        }

        /// <summary>
        /// Load progress arrives from the task, so it is marshalled onto the UI thread before the
        /// bars are touched.
        /// </summary>
        void contactsLoadTask_ProgressChanged(object sender, ProgressChangedEventArgs e) {
            this.SafeInvoke(new System.Threading.WaitCallback(OnProgressChanged), new object[] { e.ProgressPercentage });
        }

        /// <summary>
        /// Updates both the search-page bar and the mask overlay, because the same progress values
        /// serve the first search on wpSearch and later re-searches shown over pMain.
        /// </summary>
        private void OnProgressChanged(object progress) {
            this.pbSearchProgress.Value = (int)progress;

            mask.ProgressPercentage = (int)progress;       
        }

        private void SetTitleText(object text) {
            this.labSearching.Text = text.ToString();
        }

        /// <summary>
        /// Only a Finished result starts the search. Any other result leaves the form as it is,
        /// showing the loading page.
        /// </summary>
        private void ContactsLoaded(object sender, ZALRELIN.Device.SyncCompletedEventArgs args) {
            if (args.Result == ZALRELIN.Device.SyncResult.Finished) {
                contactsLoadTask = null;
                System.Threading.ThreadPool.QueueUserWorkItem(SearchWorker, FilterType.Exact);
            }
        }

        /// <summary>
        /// Progress uses total = contact count + 20 units: 5 units after sorting, one per outer
        /// index, then 15 + count after grouping, then 100. For example, with 80 contacts the total
        /// is 100, so the bar reads 5, 6 after the first contact, 85 after the last one, 95 after
        /// the highlight pass and then 100.
        /// </summary>
        private void SearchWorker(object objFilterType) {
            try {
                this.SafeInvoke(new System.Threading.WaitCallback(SetTitleText),
                    new object[] { WUL.Localization.ML.GetText("INF_SearchingDupContacts",
                        "Searching for duplicate contacts...") });
                int total = this.device.ContactManager.Contacts.Count + 20;

                // Stored in the static field so DoMerge, the merge dialogs and the next search can
                // see which filter produced the current groups.
                currentFilter = (FilterType)objFilterType;

                ClearOldData();
                DuplicateContact[] contacts = SortContactsByAccount();

                this.SafeInvoke(new System.Threading.WaitCallback(OnProgressChanged), new object[] { (int)(100.0 / total * 5) });

                // SortContactsByAccount returns null only when the search is cancelled. The return
                // then also skips SearchCompleted.
                if (contacts == null)
                    return;
                int count = contacts.Length;
                bool addContact1 = false;
                List<DuplicateContact> dContacts = null;
                List<DuplicateContact> duplicateContacts = new List<DuplicateContact>();
                // Compares each contact with every later one. duplicateContacts holds contacts
                // already placed as a later member of some group, and those are skipped both as
                // anchor and as partner. Under All they are not recorded, so a contact can appear
                // in several groups. For example, if A matches B and B matches C, Exact gives
                // {A,B} and C is left to match on its own. All gives {A,B} and {B,C}, which
                // CombineDuplicateList later joins into {A,B,C}.
                for (int i = 0; i < count; i++) {
                    addContact1 = false;
                    dContacts = null;
                    // Also stops when the form is no longer visible, so a closed form does not
                    // keep the worker running.
                    if (isCancel || !this.Visible)
                        return;
                    if (IsContactBelongsToAccounts(contacts[i]) && !duplicateContacts.Contains(contacts[i])) {
                        // dgType gathers results over all partners of contact i, so a group's type
                        // reflects every pair that matched the anchor.
                        DuplicateGroupType dgType = DuplicateGroupType.None;

                        for (int j = i + 1; j < count; j++) {
                            if (IsContactBelongsToAccounts(contacts[j]) && !duplicateContacts.Contains(contacts[j])) {
                                if (isCancel)
                                    return;
                                // All three checks run for every pair, even when one result would
                                // settle the match, because each check also sets highlight flags
                                // on the contacts.
                                CheckResult nameCheck = CheckName(contacts[i], contacts[j]);
                                CheckResult phoneCheck = CheckPhoneNumber(contacts[i], contacts[j], out int duplicatePhoneCount);
                                CheckResult emailCheck = CheckEmail(contacts[i], contacts[j], out int duplicateEmailCount);
                                if (CheckDuplicateGroupType(nameCheck, phoneCheck, emailCheck, duplicatePhoneCount, duplicateEmailCount, ref dgType, currentFilter)) {
                                    if (dContacts == null)
                                        dContacts = new List<DuplicateContact>();
                                    // The anchor is added only once, before its first match, so
                                    // each group lists the anchor followed by the partners in
                                    // index order.
                                    if (!addContact1) {
                                        dContacts.Add(contacts[i]);
                                        addContact1 = true;
                                    }
                                    dContacts.Add(contacts[j]);
                                    if (currentFilter != FilterType.All)
                                        duplicateContacts.Add(contacts[j]);
                                }
                            }
                        }

                        if (dContacts != null) {
                            duplicateItems.Add(new ListDuplicateItem(dContacts, dgType));
                        }
                    }

                    this.SafeInvoke(new System.Threading.WaitCallback(OnProgressChanged), new object[] { (int)(100.0 / total * ((5 + i + 1))) });
                }

                // Only the All filter can leave overlapping groups, so only that filter needs
                // combining.
                if (currentFilter == FilterType.All)
                    CombineDuplicateList();

                RemoveInvalidHighlight(currentFilter);

                this.SafeInvoke(new System.Threading.WaitCallback(OnProgressChanged), new object[] { (int)(100.0 / total * (15 + this.device.ContactManager.Contacts.Count)) });

                // BuildViewItems creates controls, so it is marshalled to the UI thread. The
                // worker waits for it before sending the final progress value.
                this.SafeInvoke(new MethodInvoker(BuildViewItems));

                this.SafeInvoke(new System.Threading.WaitCallback(OnProgressChanged), new object[] { 100 });
            } catch (Exception ex) {
                Trace.WriteLine("......Contact Merge. SearchWorker Exception: " + ex.Message);
            }

            if (isCancel)
                return;

            try {
                this.SafeInvoke(new MethodInvoker(SearchCompleted));
            } catch { }
        }

        private void ResetPropertyHighlight(DuplicateContact[] contacts) {
            if (contacts == null)
                return;

            foreach (DuplicateContact contact in contacts) {
                contact.DuplicateCount = 0;
                contact.NameHighlight = false;
                foreach (PropertyWraper wraper in contact.PhoneNumbers)
                    wraper.Highlight = false;
                foreach (PropertyWraper wraper in contact.Emails)
                    wraper.Highlight = false;
            }
        }

        /// <summary>
        /// ORs the three per-field results and accepts a pair only when that combined result is
        /// greater than Empty. Under All, Identical sets the type only if none is set yet, Mixed
        /// always wins, and any other result raises None or Identical to Inclusion. Exact rejects a
        /// Mixed result and otherwise sets Identical or Inclusion. The single-field filters need a
        /// non-empty result on their own field plus any non-None result on another field, or more
        /// than one shared value for phone and email. Each of them marks the group Mixed.
        /// </summary>
        private bool CheckDuplicateGroupType(CheckResult nameCheck, CheckResult phoneCheck, CheckResult emailCheck, int duplicatePhoneCount, int duplicateEmailCount, ref DuplicateGroupType dgType, FilterType filterType) {
            CheckResult result = nameCheck | phoneCheck | emailCheck;
            bool returnValue = false;

            if (result > CheckResult.Empty) {
                switch (filterType) {
                    case FilterType.All:
                        if (result == CheckResult.Identical) {
                            if (dgType == DuplicateGroupType.None)
                                dgType = DuplicateGroupType.Identical;
                        }
                        else if (result == CheckResult.Mixed) {
                            dgType = DuplicateGroupType.Mixed;
                        }
                        else if (dgType == DuplicateGroupType.None || dgType == DuplicateGroupType.Identical) {
                            dgType = DuplicateGroupType.Inclusion;
                        }
                        returnValue = true;
                        break;
                    case FilterType.Exact:
                        if (result == CheckResult.Mixed)
                            break;
                        else {
                            if (result == CheckResult.Identical) {
                                if (dgType == DuplicateGroupType.None)
                                    dgType = DuplicateGroupType.Identical;
                            }
                            else {
                                dgType = DuplicateGroupType.Inclusion;
                            }
                        }
                        returnValue = true;
                        break;
                    case FilterType.NameMatch:
                        if (nameCheck > CheckResult.Empty && (phoneCheck | emailCheck) != CheckResult.None) {
                            returnValue = true;
                            dgType = DuplicateGroupType.Mixed;
                        }
                        break;
                    case FilterType.PhoneMatch:
                        if ((phoneCheck > CheckResult.Empty && (nameCheck | emailCheck) != CheckResult.None) || duplicatePhoneCount > 1) {
                            returnValue = true;
                            dgType = DuplicateGroupType.Mixed;
                        }
                        break;
                    case FilterType.EmailMatch:
                        if ((emailCheck > CheckResult.Empty && (nameCheck | phoneCheck) != CheckResult.None) || duplicateEmailCount > 1) {
                            returnValue = true;
                            dgType = DuplicateGroupType.Mixed;
                        }
                        break;
                }
            }

            return returnValue;
        }

        /// <summary>
        /// Joins groups that share a contact Id. After group j is folded into group i and removed,
        /// j is reset to i so the scan starts again at i+1, because the larger group i may now
        /// overlap groups that were already passed. A Mixed type carries over to the joined group.
        /// </summary>
        private void CombineDuplicateList() {
            for (int i = 0; i < duplicateItems.Count; i++) {
                if (isCancel)
                    return;
                for (int j = i + 1; j < duplicateItems.Count; j++) {
                    if (isCancel)
                        return;
                    if (CombineList(duplicateItems[i], duplicateItems[j])) {
                        if (duplicateItems[j].Type == DuplicateGroupType.Mixed)
                            duplicateItems[i].Type = DuplicateGroupType.Mixed;
                        duplicateItems.Remove(duplicateItems[j]);
                        j = i;
                    }
                }
            }
        }

        /// <summary>
        /// Runs only for the single-field filters, whose pairwise checks can leave highlights
        /// pointing at contacts outside the final group. A name highlight stays only if another
        /// member has an identical name, and CheckHighlight clears phone and email highlights no
        /// other member backs. Under PhoneMatch a member with no backed email and no name highlight
        /// is dropped. Under EmailMatch a member with no backed phone and no name highlight is
        /// dropped. Groups left with one member or none are removed, and j-- and i-- keep the
        /// indexes in step after each removal.
        /// </summary>
        private void RemoveInvalidHighlight(FilterType filterType) {
            switch (filterType) {
                case FilterType.All:
                case FilterType.Exact:
                    break;
                default:
                    for (int i = 0; i < duplicateItems.Count; i++) {
                        ListDuplicateItem item = duplicateItems[i];
                        if (isCancel)
                            return;
                        for (int j = 0; j < item.DuplicateContacts.Count; j++) {
                            DuplicateContact dContact = item.DuplicateContacts[j];
                            if (isCancel)
                                return;
                            int phoneCount = 0, emailCount = 0;
                            bool sameNameFound = false;

                            if (dContact.NameHighlight) {
                                foreach (DuplicateContact otherContact in item.DuplicateContacts) {
                                    if (otherContact != dContact && CheckName(otherContact, dContact) == CheckResult.Identical) {
                                        sameNameFound = true;
                                        break;
                                    }
                                }
                                if (!sameNameFound)
                                    dContact.NameHighlight = false;
                            }

                            foreach (PropertyWraper wraper in dContact.PhoneNumbers) {
                                if (wraper.Highlight) {
                                    phoneCount++;
                                    if (!CheckHighlight(wraper, dContact, item.DuplicateContacts, true))
                                        phoneCount--;
                                }
                            }
                            foreach (PropertyWraper wraper in dContact.Emails) {
                                if (wraper.Highlight) {
                                    emailCount++;
                                    if (!CheckHighlight(wraper, dContact, item.DuplicateContacts, false))
                                        emailCount--;
                                }
                            }
                            if (filterType == FilterType.PhoneMatch) {
                                if (emailCount == 0 && !dContact.NameHighlight) {
                                    item.DuplicateContacts.Remove(dContact);
                                    j--;
                                }
                            }
                            else if (filterType == FilterType.EmailMatch) {
                                if (phoneCount == 0 && !dContact.NameHighlight) {
                                    item.DuplicateContacts.Remove(dContact);
                                    j--;
                                }
                            }
                        }
                        if (item.DuplicateContacts.Count <= 1) {
                            duplicateItems.Remove(item);
                            i--;
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Returns true as soon as another member of the group has a value equal to the wrapper's
        /// Value. This compares raw values, without the trimming the Check methods apply. When
        /// nothing matches, the highlight is cleared and false is returned. On cancel it returns
        /// false without clearing.
        /// </summary>
        private bool CheckHighlight(PropertyWraper wraper, DuplicateContact dContact, List<DuplicateContact> dContacts, bool isPhoneCheck) {
            foreach (DuplicateContact otherCont in dContacts) {
                if (isCancel)
                    return false;
                if (dContact != otherCont) {
                    if (isPhoneCheck) {
                        foreach (PropertyWraper wr in otherCont.PhoneNumbers)
                            if (wraper.Value == wr.Value)
                                return true;
                    }
                    else {
                        foreach (PropertyWraper wr in otherCont.Emails)
                            if (wraper.Value == wr.Value)
                                return true;
                    }
                }
            }
            wraper.Highlight = false;
            return false;
        }

        /// <summary>
        /// Pass one looks for any shared contact Id. Pass two, run only if one was found, appends
        /// to item1 each member of item2 whose Id it lacks. item2 itself is not changed; the caller
        /// removes it. For example, {A,B} and {B,C} leave item1 as {A,B,C} and return true.
        /// </summary>
        private bool CombineList(ListDuplicateItem item1, ListDuplicateItem item2) {
            List<DuplicateContact> contacts1 = item1.DuplicateContacts, contacts2 = item2.DuplicateContacts;
            bool shouldCombine = false;
            foreach (DuplicateContact dContact in contacts2) {
                if (isCancel)
                    return false;
                bool found = false;
                foreach (DuplicateContact contact in contacts1) {
                    if (isCancel)
                        return false;
                    if (contact.Contact.Id == dContact.Contact.Id) {
                        shouldCombine = true;
                        found = true;
                        break;
                    }
                }
                if (found)
                    break;
            }

            if (shouldCombine) {
                foreach (DuplicateContact dContact in contacts2) {
                    if (isCancel)
                        return false;
                    bool found = false;
                    foreach (DuplicateContact contact in contacts1) {
                        if (isCancel)
                            return false;
                        if (dContact.Contact.Id == contact.Contact.Id) {
                            found = true;
                            break;
                        }
                    }
                    if (!found)
                        contacts1.Add(dContact);
                }
            }

            return shouldCombine;
        }

        /// <summary>
        /// Makes one DuplicateItem per group, giving it the chosen accounts, the device and the
        /// group type, and subscribes this form to its events. Groups are sorted into lists by
        /// type, and any type other than Mixed or Inclusion goes into the identical list.
        /// </summary>
        private void BuildViewItems() {
            AccountItem[] accounts = chosenAccounts.ToArray();
            foreach (ListDuplicateItem dItem in duplicateItems) {
                if (isCancel)
                    return;
                DuplicateItem item = new DuplicateItem(dItem.DuplicateContacts.ToArray(), accounts, device, dItem.Type);
                item.Deleted += dpItem_Deleted;
                item.SelectedAccountChanged += new AcountChangedHandler(item_SelectedAccountChanged);
                item.CheckedChanged += new EventHandler(item_CheckedChanged);
                item.Merging += new EventHandler(dpItem_Merging);
                item.Merged += new EventHandler(dpItem_Merged);
                if (dItem.Type == DuplicateGroupType.Mixed)
                    mixDuplicateItems.Add(item);
                else if (dItem.Type == DuplicateGroupType.Inclusion)
                    inclusionDuplicateItems.Add(item);
                else
                    identicalDuplicateItems.Add(item);
            }

            SortViewItems();
        }

        /// <summary>
        /// When the last single merge in progress finishes, the controls disabled in dpItem_Merging
        /// are enabled again.
        /// </summary>
        private void dpItem_Merged(object sender, EventArgs e) {
            singleMergingCount--;
            if (singleMergingCount == 0)
                lkHistory2.Enabled = btnMerge.Enabled = btnSelectAccount.Enabled = true;
        }

        /// <summary>
        /// Enters the device's contacts restore mode when the device has that capability and this
        /// form has not recorded entering it. It then disables merging, account selection and
        /// history while the single merge runs.
        /// </summary>
        private void dpItem_Merging(object sender, EventArgs e) {
            singleMergingCount++;

            if (!isEnterRestoreMode && (device.Capacitabilities & ZALRELIN.Device.DeviceCapacitabilities.ContactsDatabaseRestoreMode) == ZALRELIN.Device.DeviceCapacitabilities.ContactsDatabaseRestoreMode) {
                ZALRELIN.Device.IMobileRestoreMode mRM = (device as ZALRELIN.Device.IMobileRestoreMode);
                if (mRM != null)
                    ZALRELIN.Device.IMobileRestoreModeHelper.EnterRestoreMode(mRM);
            }

            lkHistory2.Enabled = btnMerge.Enabled = btnSelectAccount.Enabled = false;
        }

        /// <summary>
        /// Gives the remaining items alternating backgrounds and adds up their contacts. It then
        /// takes the sender out of its view list and refreshes the counters and the empty-list
        /// label. Each control in pMain is cast to DuplicateItem.
        /// </summary>
        private void dpItem_Deleted(object sender, EventArgs e) {
            bool back = false;
            int count = 0;
            foreach (DuplicateItem item in pMain.GControls) {
                item.SetDeepBackColor(back);
                back = !back;
                count += item.Contacts.Length;
            }
            DuplicateItem dItem = sender as DuplicateItem;
            RemoveDeletedItem(dItem);

            SetCountText(count);

            labEmpty.Visible = pMain.GControls.Count == 0;
        }

        /// <summary>
        /// Uses the same type-to-list mapping as BuildViewItems, so an item is removed from the
        /// list it was put in.
        /// </summary>
        private void RemoveDeletedItem(DuplicateItem item) {
            if (item.ItemType == DuplicateGroupType.Mixed)
                mixDuplicateItems.Remove(item);
            else if (item.ItemType == DuplicateGroupType.Inclusion)
                inclusionDuplicateItems.Remove(item);
            else
                identicalDuplicateItems.Remove(item);
        }

        /// <summary>
        /// Exchange sort, ascending by contact count, within each list, so smaller groups come
        /// first. For example, lengths [4,2,3] become [2,4,3] at i=0 and [2,3,4] at i=1. A cancel
        /// returns with the lists partly sorted.
        /// </summary>
        private void SortViewItems() {
            if (isCancel)
                return;
            int mixCount = mixDuplicateItems.Count;
            for (int i = 0; i < mixCount; i++) {
                for (int j = i + 1; j < mixCount; j++) {
                    if (isCancel)
                        return;
                    if (mixDuplicateItems[i].Contacts.Length > mixDuplicateItems[j].Contacts.Length) {
                        DuplicateItem item = mixDuplicateItems[i];
                        mixDuplicateItems[i] = mixDuplicateItems[j];
                        mixDuplicateItems[j] = item;
                    }
                }
            }
            int inCount = inclusionDuplicateItems.Count;
            for (int i = 0; i < inCount; i++) {
                for (int j = i + 1; j < inCount; j++) {
                    if (isCancel)
                        return;
                    if (inclusionDuplicateItems[i].Contacts.Length > inclusionDuplicateItems[j].Contacts.Length) {
                        DuplicateItem item = inclusionDuplicateItems[i];
                        inclusionDuplicateItems[i] = inclusionDuplicateItems[j];
                        inclusionDuplicateItems[j] = item;
                    }
                }
            }
            int idenCount = identicalDuplicateItems.Count;
            for (int i = 0; i < idenCount; i++) {
                for (int j = i + 1; j < idenCount; j++) {
                    if (isCancel)
                        return;
                    if (identicalDuplicateItems[i].Contacts.Length > identicalDuplicateItems[j].Contacts.Length) {
                        DuplicateItem item = identicalDuplicateItems[i];
                        identicalDuplicateItems[i] = identicalDuplicateItems[j];
                        identicalDuplicateItems[j] = item;
                    }
                }
            }
        }

        /// <summary>
        /// Keeps only the contacts ContactPage.IsLocalContact accepts and moves contacts with a
        /// "google" account type ahead of the rest. Because earlier contacts anchor the groups,
        /// this decides which contact leads each group. The swap loop can reorder the google
        /// contacts among themselves: [L, G1, G2] becomes [G1, L, G2], then [G2, L, G1], and
        /// finally [G2, G1, L].
        /// </summary>
        private DuplicateContact[] SortContactsByAccount() {
            int totalcount = device.ContactManager.Contacts.Count;
            List<DuplicateContact> contacts = new List<DuplicateContact>();
            for (int i = 0; i < totalcount; i++) {
                if (isCancel)
                    return null;
                var contact = device.ContactManager.Contacts[i];
                if (ContactPage.IsLocalContact(device, contact))
                    contacts.Add(new DuplicateContact(contact));
            }
            DuplicateContact[] result = contacts.ToArray();

            DuplicateContact dContact = null;

            totalcount = result.Length;

            //If no account, set only local contacts or one from google account to the last.
            for (int i = 0; i < totalcount; i++) {
                if (isCancel)
                    return null;
                if (string.IsNullOrEmpty(result[i].Contact.AccountType)
                    || (result[i].Contact.AccountType != null && !result[i].Contact.AccountType.ToLower().Contains("google"))) {
                    for (int j = i + 1; j < totalcount; j++) {
                        if (isCancel)
                            return null;
                        if (result[j].Contact.AccountType != null && result[j].Contact.AccountType.ToLower().Contains("google")) {
                            dContact = result[i];
                            result[i] = result[j];
                            result[j] = dContact;
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Removes runs of spaces from every name part, treating null as empty, then compares the
        /// full names. Equal full names give Empty if both are blank, otherwise Identical. A blank
        /// on one side gives RightInclusionEmpty or LeftInclusionEmpty. Otherwise the parts are
        /// compared in swapped and concatenated orders. For example, "A B" and "AB" match on full
        /// name, and given X / family Y matches given Y / family X. A miss gives None. Identical
        /// also turns on NameHighlight for both contacts.
        /// </summary>
        private CheckResult CheckName(DuplicateContact contact1, DuplicateContact contact2) {
            CheckResult name = CheckResult.None;
            string fullname1 = System.Text.RegularExpressions.Regex.Replace((String.IsNullOrEmpty(contact1.Contact.FullName)) ? string.Empty : contact1.Contact.FullName, @" +", ""),
                fullname2 = System.Text.RegularExpressions.Regex.Replace((String.IsNullOrEmpty(contact2.Contact.FullName)) ? string.Empty : contact2.Contact.FullName, @" +", ""),
                familyname1 = System.Text.RegularExpressions.Regex.Replace((String.IsNullOrEmpty(contact1.Contact.FamilyName)) ? string.Empty : contact1.Contact.FamilyName, @" +", ""),
                familyname2 = System.Text.RegularExpressions.Regex.Replace((String.IsNullOrEmpty(contact2.Contact.FamilyName)) ? string.Empty : contact2.Contact.FamilyName, @" +", ""),
                middlename1 = System.Text.RegularExpressions.Regex.Replace((String.IsNullOrEmpty(contact1.Contact.MiddleName)) ? string.Empty : contact1.Contact.MiddleName, @" +", ""),
                middlename2 = System.Text.RegularExpressions.Regex.Replace((String.IsNullOrEmpty(contact2.Contact.MiddleName)) ? string.Empty : contact2.Contact.MiddleName, @" +", ""),
                givenname1 = System.Text.RegularExpressions.Regex.Replace((String.IsNullOrEmpty(contact1.Contact.GivenName)) ? string.Empty : contact1.Contact.GivenName, @" +", ""),
                givenname2 = System.Text.RegularExpressions.Regex.Replace((String.IsNullOrEmpty(contact2.Contact.GivenName)) ? string.Empty : contact2.Contact.GivenName, @" +", "");

            if (fullname1 == fullname2) {
                if (fullname1 == string.Empty)
                    name = CheckResult.Empty;
                else
                    name = CheckResult.Identical;
            }
            else if (fullname1 == string.Empty)
                name = CheckResult.RightInclusionEmpty;
            else if (fullname2 == string.Empty)
                name = CheckResult.LeftInclusionEmpty;
            else if (familyname1 == familyname2 && middlename1 == middlename2 && givenname1 == givenname2)
                name = CheckResult.Identical;
            else if (familyname1 == givenname2 && middlename1 == middlename2 && givenname1 == familyname2)
                name = CheckResult.Identical;
            else if ((givenname1 + middlename1 + familyname1) == (givenname2 + middlename2 + familyname2))
                name = CheckResult.Identical;
            else if ((givenname1 + middlename1 + familyname1) == (familyname2 + middlename2 + givenname2))
                name = CheckResult.Identical;
            else if ((familyname1 + middlename1 + givenname1) == (familyname2 + middlename2 + givenname2))
                name = CheckResult.Identical;
            else if ((familyname1 + middlename1 + givenname1) == (givenname2 + middlename2 + familyname2))
                name = CheckResult.Identical;

            if (name == CheckResult.Identical)
                contact1.NameHighlight = contact2.NameHighlight = true;

            return name;
        }

        /// <summary>
        /// Compares trimmed numbers and counts each of contact2's numbers at most once, tracked in
        /// comparedPhoneWraper, while highlighting both sides of every match. Equal list sizes give
        /// Identical if all numbers match, Mixed if some do and None if none do. Unequal sizes give
        /// RightInclusion when every one of contact1's numbers matched, or LeftInclusion when every
        /// one of contact2's did, with the Empty variants when that side has none. A partial match
        /// gives Mixed. For example, [111] against [111, 222] gives RightInclusion with
        /// duplicateCount 1.
        /// </summary>
        private CheckResult CheckPhoneNumber(DuplicateContact contact1, DuplicateContact contact2, out int duplicateCount) {
            duplicateCount = 0;
            int phoneNumberCount = 0;
            var comparedPhoneWraper = new List<PropertyWraper>();

            foreach (var cp in contact1.PhoneNumbers) {
                string a = (String.IsNullOrEmpty(cp.Value)) ? string.Empty : cp.Value.Trim();
                foreach (var Cp in contact2.PhoneNumbers) {
                    string b = (String.IsNullOrEmpty(Cp.Value)) ? string.Empty : Cp.Value.Trim();
                    if (a == b) {
                        if (!comparedPhoneWraper.Contains(Cp)) {
                            phoneNumberCount++;
                            comparedPhoneWraper.Add(Cp);
                        }
                        cp.Highlight = Cp.Highlight = true;
                    }
                }
            }
            duplicateCount = phoneNumberCount;
            CheckResult result = CheckResult.None;
            if (contact1.PhoneNumbers.Count == 0 && contact2.PhoneNumbers.Count == 0)
                result = CheckResult.Empty;
            else if (contact1.PhoneNumbers.Count == contact2.PhoneNumbers.Count) {
                if (phoneNumberCount == contact1.PhoneNumbers.Count)
                    result = CheckResult.Identical;
                else if (phoneNumberCount > 0)
                    result = CheckResult.Mixed;
            }
            else {
                if (phoneNumberCount == contact1.PhoneNumbers.Count) {
                    if (phoneNumberCount == 0)
                        result = CheckResult.RightInclusionEmpty;
                    else
                        result = CheckResult.RightInclusion;
                }
                else if (phoneNumberCount == contact2.PhoneNumbers.Count) {
                    if (phoneNumberCount == 0)
                        result = CheckResult.LeftInclusionEmpty;
                    else
                        result = CheckResult.LeftInclusion;
                }
                else if (phoneNumberCount > 0)
                    result = CheckResult.Mixed;
            }
            return result;
        }

        /// <summary>
        /// Follows the same rules as CheckPhoneNumber, applied to email addresses. It also
        /// highlights matched addresses on both contacts and reports the number of contact2's
        /// addresses that were matched.
        /// </summary>
        private CheckResult CheckEmail(DuplicateContact contact1, DuplicateContact contact2, out int duplicateCount) {
            int emailCount = 0;
            var comparedEmailWraper = new List<PropertyWraper>();
            foreach (var cp in contact1.Emails) {
                string a = (String.IsNullOrEmpty(cp.Value)) ? string.Empty : cp.Value.Trim();
                foreach (var Cp in contact2.Emails) {
                    string b = (String.IsNullOrEmpty(Cp.Value)) ? string.Empty : Cp.Value.Trim();
                    if (a == b) {
                        if (!comparedEmailWraper.Contains(Cp)) {
                            emailCount++;
                            comparedEmailWraper.Add(Cp);
                        }
                        cp.Highlight = Cp.Highlight = true;
                    }
                }
            }
            duplicateCount = emailCount;
            CheckResult result = CheckResult.None;
            if (contact1.Emails.Count == 0 && contact2.Emails.Count == 0)
                result = CheckResult.Empty;
            else if (contact1.Emails.Count == contact2.Emails.Count) {
                if (emailCount == contact1.Emails.Count)
                    result = CheckResult.Identical;
                else if (emailCount > 0)
                    result = CheckResult.Mixed;
            }
            else {
                if (emailCount == contact1.Emails.Count) {
                    if (emailCount == 0)
                        result = CheckResult.RightInclusionEmpty;
                    else
                        result = CheckResult.RightInclusion;
                }
                else if (emailCount == contact2.Emails.Count) {
                    if (emailCount == 0)
                        result = CheckResult.LeftInclusionEmpty;
                    else
                        result = CheckResult.LeftInclusion;
                }
                else if (emailCount > 0)
                    result = CheckResult.Mixed;
            }
            return result;
        }

        /// <summary>
        /// Check if the contact is in chosen accounts.
        /// </summary>
        private bool IsContactBelongsToAccounts(DuplicateContact dContact) {
            if (string.IsNullOrEmpty(dContact.Contact.AccountName)) return true;

            if (chosenAccounts.Count == 0)
                return true;
            foreach (AccountItem item in chosenAccounts) {
                if (item.ContactAccount.Name == dContact.Contact.AccountName)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Runs on the UI thread with pMain's layout suspended, and the finally block resumes it
        /// even after an early return on cancel. It clears pMain and adds the mixed, inclusion and
        /// identical items in that order with alternating backgrounds, loading each item's merged
        /// contact. It then updates the counters, hides the mask and enables the controls a
        /// re-search disabled.
        /// </summary>
        private void SearchCompleted() {
            if (isCancel)
                return;
            this.pMain.SuspendLayout();
            try {
                this.wcMerge.ActivePage = this.wpMain;
                int contactsCount = 0;

                bool back = false;
                this.pMain.GControls.Clear();
                foreach (DuplicateItem item in mixDuplicateItems) {
                    if (isCancel)
                        return;
                    item.Dock = DockStyle.Top;
                    item.SetDeepBackColor(back);
                    back = !back;
                    item.LoadMergedContact();
                    pMain.GControls.Add(item);
                    contactsCount += item.Contacts.Length;
                }
                foreach (DuplicateItem item in inclusionDuplicateItems) {
                    if (isCancel)
                        return;
                    item.Dock = DockStyle.Top;
                    item.SetDeepBackColor(back);
                    back = !back;
                    item.LoadMergedContact();
                    pMain.GControls.Add(item);
                    contactsCount += item.Contacts.Length;
                }
                foreach (DuplicateItem item in identicalDuplicateItems) {
                    if (isCancel)
                        return;
                    item.Dock = DockStyle.Top;
                    item.SetDeepBackColor(back);
                    back = !back;
                    item.LoadMergedContact();
                    pMain.GControls.Add(item);
                    contactsCount += item.Contacts.Length;
                }

                SetCountText(contactsCount);

                DuplicateContactCount = pMain.GControls.Count;

                mask.Hide();

                lkHistory2.Enabled = cbFilter.Enabled = btnSelectAccount.Enabled = btnMerge.Enabled = true;
                filter = filter | currentFilter;

                labEmpty.Visible = pMain.GControls.Count == 0;
            } finally {
                this.pMain.ResumeLayout();
            }
        }

        /// <summary>
        /// The group count is read from pMain's controls, and the contact count comes from the
        /// caller. When there are no groups, btnMerge becomes an enabled "Close" button, and
        /// btnMerge_Click then closes the form. Exceptions are swallowed.
        /// </summary>
        private void SetCountText(int contactsCount) {
            int groupCount = pMain.GControls.Count;
            try {
                labNumber.Text = groupCount.ToString();
                //Calculation
                labContactsCount.Text = (contactsCount).ToString();

                //Setting "Merge contacts" enability
                if (groupCount == 0) {
                    btnMerge.Text = (WUL.Localization.ML.GetText("INF_Close", "Close"));
                    btnMerge.Enabled = true;
                }
                else { btnMerge.Text = batchMerge; }
            } catch { }
        }

        /// <summary>
        /// Merge stays enabled while at least one item has a merged contact.
        /// </summary>
        private void item_CheckedChanged(object sender, EventArgs e) {
            foreach (DuplicateItem item in pMain.GControls) {
                if (item.MergedContact != null) {
                    btnMerge.Enabled = true;
                    return;
                }
            }
            btnMerge.Enabled = false;
        }

        /// <summary>
        /// An account chosen in one group is applied to every other group shown, so all merges
        /// target the same account.
        /// </summary>
        private void item_SelectedAccountChanged(object sender, AccountItem item) {
            foreach (DuplicateItem dpItem in pMain.GControls) {
                if (sender != dpItem)
                    dpItem.SetAccount(item);
            }
        }

        private void btnSelectAccount_Click(object sender, EventArgs e) {
            this.wcMerge.ActivePage = this.wpAccount;
        }

        /// <summary>
        /// With no groups on screen the button acts as Close, which matches the caption
        /// SetCountText gives it.
        /// </summary>
        private void btnMerge_Click(object sender, EventArgs e) {
            if (pMain.GControls.Count == 0) {
                this.Close();
                return;
            }
            DoMerge();
        }

        /// <summary>
        /// Execute contacts merge process.
        /// </summary>
        private void DoMerge() {
            // Asks for confirmation. The backup checkbox is hidden once a backup has completed in
            // this session. On Yes it enters restore mode if the device supports it and records
            // whether that succeeded. It then runs MergeProgressForm modally over pMain with the
            // backup choice, current filter and displayed contact count. Finally it searches again
            // with the filter selected in the combo, while the controls stay disabled until
            // SearchCompleted.
            if (pMain.GControls.Count == 0) {
                this.Close();
                return;
            }

            // MergeFilter is updated only when the filter has changed since the last record and
            // SingleMerged is false.
            if (currentFilter != MergeFilter && !SingleMerged) {
                MergeFilter = currentFilter;
                int destContactsCount = (!String.IsNullOrEmpty(labContactsCount.Text)) ? int.Parse(labContactsCount.Text) : 0;
            }
            using (mergeConfirmForm = new MergeConfirmForm()) {
                if (IsBackuped) {
                    mergeConfirmForm.HideCheckBox();
                }

                if (mergeConfirmForm.ShowDialog(this) == DialogResult.Yes) {
                    if (!isEnterRestoreMode && (device.Capacitabilities & ZALRELIN.Device.DeviceCapacitabilities.ContactsDatabaseRestoreMode) == ZALRELIN.Device.DeviceCapacitabilities.ContactsDatabaseRestoreMode) {
                        ZALRELIN.Device.IMobileRestoreMode mRM = (device as ZALRELIN.Device.IMobileRestoreMode);
                        if (mRM != null)
                            isEnterRestoreMode = ZALRELIN.Device.IMobileRestoreModeHelper.EnterRestoreMode(mRM);
                    }

                    // labContactsCount always holds an integer, either its designer "0" or a count
                    // written by SetCountText, so int.Parse here does not fail.
                    using (MergeProgressForm dlg = new MergeProgressForm(device, pMain, this
                        , mergeConfirmForm.IsBackupNeeded, currentFilter, int.Parse(labContactsCount.Text))) {
                        dlg.ShowDialog(this);
                        // IsBackuped only moves from false to true, so a later merge without a
                        // backup does not clear a backup made earlier.
                        if (!IsBackuped)
                            IsBackuped = dlg.IsBackupCompleted;
                    }

                    var selectedFilter = GetSelectedFilterType();
                    lkHistory2.Enabled = cbFilter.Enabled = btnSelectAccount.Enabled = btnMerge.Enabled = false;
                    OnProgressChanged(0);
                    mask.Show();
                    System.Threading.ThreadPool.QueueUserWorkItem(SearchWorker, selectedFilter);
                }
            }
        }

        /// <summary>
        /// Indexes follow the order of the cbFilter items set in InitializeComponent. Any other
        /// index, such as -1, gives None, which matches no case in CheckDuplicateGroupType.
        /// </summary>
        private FilterType GetSelectedFilterType() {
            FilterType selectedFilter = FilterType.None;
            switch (cbFilter.SelectedIndex) {
                case 0:
                    selectedFilter = FilterType.Exact;
                    break;
                case 1:
                    selectedFilter = FilterType.NameMatch;
                    break;
                case 2:
                    selectedFilter = FilterType.EmailMatch;
                    break;
                case 3:
                    selectedFilter = FilterType.PhoneMatch;
                    break;
                case 4:
                    selectedFilter = FilterType.All;
                    break;
            }
            return selectedFilter;
        }
        /// <summary>
        /// Set external cancel flag.
        /// </summary>
        private void btnCancelMerge_Click(object sender, EventArgs e) {
            isCancel = true;
            this.Close();
        }

        /// <summary>
        /// Cancels a contact load still running and leaves restore mode only if DoMerge recorded
        /// entering it and the device still reports the capability.
        /// </summary>
        private void ContactsMergeForm_FormClosing(object sender, FormClosingEventArgs e) {
            autoResetEvent.Set();
            if (contactsLoadTask != null) {
                contactsLoadTask.Cancel();
            }

            if (isEnterRestoreMode && (device.Capacitabilities & ZALRELIN.Device.DeviceCapacitabilities.ContactsDatabaseRestoreMode) == ZALRELIN.Device.DeviceCapacitabilities.ContactsDatabaseRestoreMode) {
                ZALRELIN.Device.IMobileRestoreMode mRM = (device as ZALRELIN.Device.IMobileRestoreMode);
                if (mRM != null)
                    ZALRELIN.Device.IMobileRestoreModeHelper.LeaveRestoreMode(mRM, true);
            }
        }

        /// <summary>
        /// OK is enabled only while at least one account is checked, so the picker cannot start a
        /// search with none chosen.
        /// </summary>
        private void lbAccount_ItemChecked(object sender, GListBoxItemCheckedEventArgs e) {
            btnOK.Enabled = lbAccount.CheckedItems.Count > 0;
        }

        #region Filter Type ComboBox Event
        /// <summary>
        /// Ignores the -1 index that a cleared selection reports. It clears SingleMerged, disables
        /// the controls, resets progress, shows the mask and queues a search with the new filter.
        /// SearchCompleted enables the controls again.
        /// </summary>
        private void cbFilter_SelectedIndexChanged(object sender, EventArgs e) {
            if (cbFilter.SelectedIndex == -1)
                return;
            SingleMerged = false;
            var selectedFilter = GetSelectedFilterType();
            lkHistory2.Enabled = cbFilter.Enabled = btnSelectAccount.Enabled = btnMerge.Enabled = false;
            OnProgressChanged(0);
            mask.Show();
            System.Threading.ThreadPool.QueueUserWorkItem(SearchWorker, selectedFilter);
        }
        #endregion

        /// <summary>
        /// Both history links use this handler. After a restore made from the results page, it
        /// calls the filter handler directly with null arguments, which searches again with the
        /// current combo selection. A restore made from the account page waits for the next search.
        /// </summary>
        private void lkHistory2_LinkClicked(object sender, GLinkLabelLinkClickedEventArgs e) {
            using (MergeRestoreForm dlg = new MergeRestoreForm(device)) {
                dlg.ShowDialog(this);
                isContactRestored = dlg.Restored;
                if (dlg.Restored && wcMerge.ActivePage == wpMain)
                    cbFilter_SelectedIndexChanged(null, null);
            }
        }

        /// <summary>
        /// base.OnLoad raises Load, so ContactsMergeForm_Load runs before the drop-down background
        /// colour is set.
        /// </summary>
        protected override void OnLoad(EventArgs e) {
            base.OnLoad(e);
            cbFilter.DropDownListBox.BackColor = Color.White;
        }

        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout. The wizard pages are added in flow order, and ActivePage is set to
        /// wpMain, which the constructor then overrides. The order of the cbFilter items must match
        /// GetSelectedFilterType. All three cancel buttons share btnCancelMerge_Click, and both
        /// history links share lkHistory2_LinkClicked.
        /// </summary>
        private void InitializeComponent() {
            this.btnCancelMerge = new WUL.Ctrls.GButton();
            this.wcMerge = new WUL.Ctrls.GWizardControl();
            this.wpMain = new WUL.Ctrls.GWizardPage();
            this.gPanel1 = new WUL.Ctrls.GPanel();
            this.btnMerge = new WUL.Ctrls.GButton();
            this.lkHistory2 = new WUL.Ctrls.GLinkLabel();
            this.btnSelectAccount = new WUL.Ctrls.GButton();
            this.pCount = new WUL.Ctrls.GPanel();
            this.labContactsCount = new WUL.Ctrls.GLabel();
            this.labNumber = new WUL.Ctrls.GLabel();
            this.cbFilter = new WUL.Ctrls.GComboBox();
            this.labFilter = new WUL.Ctrls.GLabel();
            this.labduplicateContacts = new WUL.Ctrls.GLabel();
            this.labDuplicate = new WUL.Ctrls.GLabel();
            this.pTitle = new WUL.Ctrls.GPanel();
            this.labPreview = new WUL.Ctrls.GLabel();
            this.labContacts = new WUL.Ctrls.GLabel();
            this.imgSplit = new WUL.Ctrls.GImage();
            this.pMain = new WUL.Ctrls.GPanel();
            this.labEmpty = new WUL.Ctrls.GLabel();
            this.gLabel1 = new WUL.Ctrls.GLabel();
            this.wpLoadAccount = new WUL.Ctrls.GWizardPage();
            this.labLoadAccount = new WUL.Ctrls.GLabel();
            this.wpAccount = new WUL.Ctrls.GWizardPage();
            this.labAccount = new WUL.Ctrls.GSkinLabel();
            this.lbAccount = new WUL.Ctrls.GListBox();
            this.btnCancel = new WUL.Ctrls.GButton();
            this.btnOK = new WUL.Ctrls.GButton();
            this.imgIcon = new WUL.Ctrls.GImage();
            this.imgPhone2 = new WUL.Ctrls.GImage();
            this.lkHistory1 = new WUL.Ctrls.GLinkLabel();
            this.wpSearch = new WUL.Ctrls.GWizardPage();
            this.labSearching = new WUL.Ctrls.GLabel();
            this.btnCancelSearch = new WUL.Ctrls.GButton();
            this.imgWait = new WUL.Ctrls.GImage();
            this.imgPhone1 = new WUL.Ctrls.GImage();
            this.pbSearchProgress = new WUL.Ctrls.GProgressBar();
            this.wpMerge = new WUL.Ctrls.GWizardPage();
            this.labProgress = new WUL.Ctrls.GLabel();
            this.labProgressText = new WUL.Ctrls.GLabel();
            this.pbProgress = new WUL.Ctrls.GProgressBar();
            this.wpComplete = new WUL.Ctrls.GWizardPage();
            this.gImage1 = new WUL.Ctrls.GImage();
            this.labFilePath = new WUL.Ctrls.GLabel();
            this.labMergeComplete = new WUL.Ctrls.GLabel();
            this.btnComplete = new WUL.Ctrls.GButton();
            ((System.ComponentModel.ISupportInitialize)(this.wcMerge)).BeginInit();
            this.wcMerge.SuspendLayout();
            this.wpMain.SuspendLayout();
            this.gPanel1.SuspendLayout();
            this.pCount.SuspendLayout();
            this.pTitle.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.imgSplit)).BeginInit();
            this.wpLoadAccount.SuspendLayout();
            this.wpAccount.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.imgIcon)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.imgPhone2)).BeginInit();
            this.wpSearch.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.imgWait)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.imgPhone1)).BeginInit();
            this.wpMerge.SuspendLayout();
            this.wpComplete.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gImage1)).BeginInit();
            this.SuspendLayout();
            // 
            // btnCancelMerge
            // 
            this.btnCancelMerge.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancelMerge.Location = new System.Drawing.Point(360, 189);
            this.btnCancelMerge.Name = "btnCancelMerge";
            this.btnCancelMerge.Size = new System.Drawing.Size(75, 27);
            this.btnCancelMerge.Text = "Cancel";
            this.btnCancelMerge.Click += new System.EventHandler(this.btnCancelMerge_Click);
            // 
            // wcMerge
            // 
            this.wcMerge.ActivePage = this.wpMain;
            this.wcMerge.Dock = System.Windows.Forms.DockStyle.Fill;
            this.wcMerge.Location = new System.Drawing.Point(0, 0);
            this.wcMerge.Name = "wcMerge";
            this.wcMerge.Pages.Add(this.wpLoadAccount);
            this.wcMerge.Pages.Add(this.wpAccount);
            this.wcMerge.Pages.Add(this.wpSearch);
            this.wcMerge.Pages.Add(this.wpMain);
            this.wcMerge.Pages.Add(this.wpMerge);
            this.wcMerge.Pages.Add(this.wpComplete);
            this.wcMerge.ScrollBarSize = new System.Drawing.Size(8, 8);
            this.wcMerge.Size = new System.Drawing.Size(860, 565);
            this.wcMerge.TabStop = false;
            // 
            // wpMain
            // 
            this.wpMain.GControls.Add(this.gPanel1);
            this.wpMain.GControls.Add(this.pCount);
            this.wpMain.GControls.Add(this.pTitle);
            this.wpMain.GControls.Add(this.pMain);
            this.wpMain.GControls.Add(this.labEmpty);
            this.wpMain.GControls.Add(this.gLabel1);
            this.wpMain.Location = new System.Drawing.Point(0, 0);
            this.wpMain.Name = "wpMain";
            this.wpMain.Size = new System.Drawing.Size(860, 565);
            this.wpMain.TabStop = false;
            // 
            // gPanel1
            // 
            this.gPanel1.BackColor = System.Drawing.Color.White;
            this.gPanel1.BorderColor = System.Drawing.Color.FromArgb(240, 240, 240);
            this.gPanel1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.gPanel1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.gPanel1.GControls.Add(this.btnMerge);
            this.gPanel1.GControls.Add(this.lkHistory2);
            this.gPanel1.GControls.Add(this.btnSelectAccount);
            this.gPanel1.Location = new System.Drawing.Point(0, 517);
            this.gPanel1.Name = "gPanel1";
            this.gPanel1.Size = new System.Drawing.Size(860, 48);
            // 
            // btnMerge
            // 
            this.btnMerge.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnMerge.Location = new System.Drawing.Point(680, 8);
            this.btnMerge.Name = "btnMerge";
            this.btnMerge.Size = new System.Drawing.Size(168, 31);
            this.btnMerge.Text = "Merge Contacts";
            this.btnMerge.Click += new System.EventHandler(this.btnMerge_Click);
            // 
            // lkHistory2
            // 
            this.lkHistory2.AutoSize = true;
            this.lkHistory2.LinkColor = System.Drawing.Color.FromArgb(45, 121, 184);
            this.lkHistory2.Location = new System.Drawing.Point(168, 20);
            this.lkHistory2.Name = "lkHistory2";
            this.lkHistory2.Size = new System.Drawing.Size(87, 14);
            this.lkHistory2.TabIndex = 1;
            this.lkHistory2.TabStop = true;
            this.lkHistory2.Text = "Backup History";
            this.lkHistory2.LinkClicked += new WUL.Ctrls.GLinkLabelLinkClickedEventHandler(this.lkHistory2_LinkClicked);
            // 
            // btnSelectAccount
            // 
            this.btnSelectAccount.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnSelectAccount.BackgroundSkin = "BlueButton";
            this.btnSelectAccount.Location = new System.Drawing.Point(6, 8);
            this.btnSelectAccount.Name = "btnSelectAccount";
            this.btnSelectAccount.Size = new System.Drawing.Size(156, 31);
            this.btnSelectAccount.Text = "Select Account";
            this.btnSelectAccount.Click += new System.EventHandler(this.btnSelectAccount_Click);
            // 
            // pCount
            // 
            this.pCount.BackColor = System.Drawing.Color.White;
            this.pCount.BorderColor = System.Drawing.Color.FromArgb(240, 240, 240);
            this.pCount.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pCount.Dock = System.Windows.Forms.DockStyle.Top;
            this.pCount.GControls.Add(this.labContactsCount);
            this.pCount.GControls.Add(this.labNumber);
            this.pCount.GControls.Add(this.cbFilter);
            this.pCount.GControls.Add(this.labFilter);
            this.pCount.GControls.Add(this.labduplicateContacts);
            this.pCount.GControls.Add(this.labDuplicate);
            this.pCount.Location = new System.Drawing.Point(0, 0);
            this.pCount.Name = "pCount";
            this.pCount.Size = new System.Drawing.Size(860, 65);
            // 
            // labContactsCount
            // 
            this.labContactsCount.AutoSize = true;
            this.labContactsCount.Font = new System.Drawing.Font("Tahoma", 15F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labContactsCount.ForeColor = System.Drawing.Color.Orange;
            this.labContactsCount.Location = new System.Drawing.Point(696, 7);
            this.labContactsCount.Margin = new System.Windows.Forms.Padding(15, 18, 10, 3);
            this.labContactsCount.Name = "labContactsCount";
            this.labContactsCount.Size = new System.Drawing.Size(23, 24);
            this.labContactsCount.Text = "0";
            this.labContactsCount.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // labNumber
            // 
            this.labNumber.AutoSize = true;
            this.labNumber.Font = new System.Drawing.Font("Tahoma", 15F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labNumber.ForeColor = System.Drawing.Color.Orange;
            this.labNumber.Location = new System.Drawing.Point(696, 35);
            this.labNumber.Margin = new System.Windows.Forms.Padding(15, 18, 10, 3);
            this.labNumber.Name = "labNumber";
            this.labNumber.Size = new System.Drawing.Size(23, 24);
            this.labNumber.Text = "0";
            this.labNumber.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // cbFilter
            // 
            this.cbFilter.DockWithMargin = true;
            this.cbFilter.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbFilter.ItemHeight = 20;
            this.cbFilter.Items.AddRange(new object[] {
            "Exact Matched",
            "Matched by Name",
            "Matched by Email",
            "Matched by Phone",
            "Matched by Any Condition"});
            this.cbFilter.Location = new System.Drawing.Point(204, 23);
            this.cbFilter.Margin = new System.Windows.Forms.Padding(3, 19, 3, 3);
            this.cbFilter.Name = "cbFilter";
            this.cbFilter.Size = new System.Drawing.Size(257, 26);
            this.cbFilter.TabStop = true;
            // 
            // labFilter
            // 
            this.labFilter.AutoHeight = true;
            this.labFilter.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labFilter.Location = new System.Drawing.Point(7, 23);
            this.labFilter.MinimumSize = new System.Drawing.Size(0, 21);
            this.labFilter.Name = "labFilter";
            this.labFilter.Size = new System.Drawing.Size(191, 21);
            this.labFilter.Text = "Select a match type:";
            this.labFilter.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // labduplicateContacts
            // 
            this.labduplicateContacts.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labduplicateContacts.Location = new System.Drawing.Point(467, 8);
            this.labduplicateContacts.Name = "labduplicateContacts";
            this.labduplicateContacts.Size = new System.Drawing.Size(219, 22);
            this.labduplicateContacts.Text = "Duplicate Contacts:";
            this.labduplicateContacts.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // labDuplicate
            // 
            this.labDuplicate.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labDuplicate.Location = new System.Drawing.Point(467, 35);
            this.labDuplicate.Name = "labDuplicate";
            this.labDuplicate.Size = new System.Drawing.Size(219, 24);
            this.labDuplicate.Text = "Groups:";
            this.labDuplicate.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // pTitle
            // 
            this.pTitle.BackColor = System.Drawing.Color.White;
            this.pTitle.BackgroundSkin = "MergePreviewBG";
            this.pTitle.BorderColor = System.Drawing.Color.Transparent;
            this.pTitle.Dock = System.Windows.Forms.DockStyle.Top;
            this.pTitle.GControls.Add(this.labPreview);
            this.pTitle.GControls.Add(this.labContacts);
            this.pTitle.GControls.Add(this.imgSplit);
            this.pTitle.Location = new System.Drawing.Point(0, 65);
            this.pTitle.Name = "pTitle";
            this.pTitle.Size = new System.Drawing.Size(860, 21);
            // 
            // labPreview
            // 
            this.labPreview.AutoSize = true;
            this.labPreview.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labPreview.Location = new System.Drawing.Point(448, 4);
            this.labPreview.Name = "labPreview";
            this.labPreview.Size = new System.Drawing.Size(91, 13);
            this.labPreview.Text = "Merge preview";
            // 
            // labContacts
            // 
            this.labContacts.AutoSize = true;
            this.labContacts.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labContacts.Location = new System.Drawing.Point(22, 4);
            this.labContacts.Name = "labContacts";
            this.labContacts.Size = new System.Drawing.Size(114, 13);
            this.labContacts.Text = "Repeated contacts";
            // 
            // imgSplit
            // 
            this.imgSplit.Location = new System.Drawing.Point(422, 0);
            this.imgSplit.Name = "imgSplit";
            this.imgSplit.Size = new System.Drawing.Size(2, 21);
            this.imgSplit.SkinName = "VerticalSplit";
            // 
            // pMain
            // 
            this.pMain.AutoScroll = true;
            this.pMain.Dock = System.Windows.Forms.DockStyle.Top;
            this.pMain.Location = new System.Drawing.Point(0, 86);
            this.pMain.Name = "pMain";
            this.pMain.ScrollBars = WUL.Ctrls.GScrollBars.Vertical;
            this.pMain.Size = new System.Drawing.Size(860, 430);
            // 
            // labEmpty
            // 
            this.labEmpty.Font = new System.Drawing.Font("Tahoma", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labEmpty.ForeColor = System.Drawing.SystemColors.GrayText;
            this.labEmpty.Location = new System.Drawing.Point(146, 217);
            this.labEmpty.Name = "labEmpty";
            this.labEmpty.Size = new System.Drawing.Size(568, 130);
            this.labEmpty.Text = "No duplicate found under this condition.";
            this.labEmpty.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.labEmpty.Visible = false;
            // 
            // gLabel1
            // 
            this.gLabel1.BackColor = System.Drawing.Color.FromArgb(240, 240, 240);
            this.gLabel1.Location = new System.Drawing.Point(2, 86);
            this.gLabel1.Name = "gLabel1";
            this.gLabel1.Size = new System.Drawing.Size(858, 1);
            // 
            // wpLoadAccount
            // 
            this.wpLoadAccount.GControls.Add(this.labLoadAccount);
            this.wpLoadAccount.Location = new System.Drawing.Point(0, 0);
            this.wpLoadAccount.Name = "wpLoadAccount";
            this.wpLoadAccount.Size = new System.Drawing.Size(860, 565);
            this.wpLoadAccount.TabStop = false;
            // 
            // labLoadAccount
            // 
            this.labLoadAccount.Location = new System.Drawing.Point(232, 238);
            this.labLoadAccount.Name = "labLoadAccount";
            this.labLoadAccount.Size = new System.Drawing.Size(369, 32);
            this.labLoadAccount.Text = "Loading Account...";
            this.labLoadAccount.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // wpAccount
            // 
            this.wpAccount.GControls.Add(this.labAccount);
            this.wpAccount.GControls.Add(this.lbAccount);
            this.wpAccount.GControls.Add(this.btnCancel);
            this.wpAccount.GControls.Add(this.btnOK);
            this.wpAccount.GControls.Add(this.imgIcon);
            this.wpAccount.GControls.Add(this.imgPhone2);
            this.wpAccount.GControls.Add(this.lkHistory1);
            this.wpAccount.Location = new System.Drawing.Point(0, 0);
            this.wpAccount.Name = "wpAccount";
            this.wpAccount.Size = new System.Drawing.Size(860, 565);
            this.wpAccount.TabStop = false;
            // 
            // labAccount
            // 
            this.labAccount.Location = new System.Drawing.Point(395, 86);
            this.labAccount.Name = "labAccount";
            this.labAccount.Size = new System.Drawing.Size(450, 24);
            this.labAccount.Text = "Select accounts to search duplicate contacts.";
            // 
            // lbAccount
            // 
            this.lbAccount.CheckBoxes = true;
            this.lbAccount.CheckSize = new System.Drawing.Size(16, 16);
            this.lbAccount.ItemHeight = 30;
            this.lbAccount.Location = new System.Drawing.Point(345, 120);
            this.lbAccount.Name = "lbAccount";
            this.lbAccount.Size = new System.Drawing.Size(447, 229);
            this.lbAccount.TabStop = true;
            this.lbAccount.ItemChecked += new WUL.Ctrls.GListBoxItemCheckedEventHandler(this.lbAccount_ItemChecked);
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(741, 522);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(107, 31);
            this.btnCancel.Text = "Cancel";
            this.btnCancel.Click += new System.EventHandler(this.btnCancelMerge_Click);
            // 
            // btnOK
            // 
            this.btnOK.BackgroundSkin = "BlueButton";
            this.btnOK.Location = new System.Drawing.Point(629, 522);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(106, 31);
            this.btnOK.Text = "OK";
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // imgIcon
            // 
            this.imgIcon.Location = new System.Drawing.Point(345, 70);
            this.imgIcon.Name = "imgIcon";
            this.imgIcon.Size = new System.Drawing.Size(44, 44);
            this.imgIcon.SkinName = "AccountImage";
            // 
            // imgPhone2
            // 
            this.imgPhone2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.imgPhone2.Location = new System.Drawing.Point(3, 70);
            this.imgPhone2.Name = "imgPhone2";
            this.imgPhone2.Size = new System.Drawing.Size(336, 423);
            this.imgPhone2.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            // 
            // lkHistory1
            // 
            this.lkHistory1.AutoSize = true;
            this.lkHistory1.LinkColor = System.Drawing.Color.FromArgb(45, 121, 184);
            this.lkHistory1.Location = new System.Drawing.Point(22, 537);
            this.lkHistory1.Name = "lkHistory1";
            this.lkHistory1.Size = new System.Drawing.Size(87, 14);
            this.lkHistory1.TabStop = true;
            this.lkHistory1.Text = "Backup History";
            this.lkHistory1.LinkClicked += new WUL.Ctrls.GLinkLabelLinkClickedEventHandler(this.lkHistory2_LinkClicked);
            // 
            // wpSearch
            // 
            this.wpSearch.GControls.Add(this.labSearching);
            this.wpSearch.GControls.Add(this.btnCancelSearch);
            this.wpSearch.GControls.Add(this.imgWait);
            this.wpSearch.GControls.Add(this.imgPhone1);
            this.wpSearch.GControls.Add(this.pbSearchProgress);
            this.wpSearch.Location = new System.Drawing.Point(0, 0);
            this.wpSearch.Name = "wpSearch";
            this.wpSearch.Size = new System.Drawing.Size(860, 565);
            this.wpSearch.TabStop = false;
            // 
            // labSearching
            // 
            this.labSearching.AutoSize = true;
            this.labSearching.Location = new System.Drawing.Point(371, 338);
            this.labSearching.Name = "labSearching";
            this.labSearching.Size = new System.Drawing.Size(113, 14);
            this.labSearching.Text = "Loading Contacts...";
            // 
            // btnCancelSearch
            // 
            this.btnCancelSearch.Location = new System.Drawing.Point(737, 524);
            this.btnCancelSearch.Name = "btnCancelSearch";
            this.btnCancelSearch.Size = new System.Drawing.Size(111, 31);
            this.btnCancelSearch.Text = "Cancel";
            this.btnCancelSearch.Click += new System.EventHandler(this.btnCancelMerge_Click);
            // 
            // imgWait
            // 
            this.imgWait.Location = new System.Drawing.Point(374, 121);
            this.imgWait.Name = "imgWait";
            this.imgWait.Size = new System.Drawing.Size(382, 204);
            this.imgWait.TabIndex = 2;
            // 
            // imgPhone1
            // 
            this.imgPhone1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.imgPhone1.Location = new System.Drawing.Point(23, 72);
            this.imgPhone1.Name = "imgPhone1";
            this.imgPhone1.Size = new System.Drawing.Size(320, 423);
            this.imgPhone1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.imgPhone1.TabIndex = 3;
            // 
            // pbSearchProgress
            // 
            this.pbSearchProgress.Location = new System.Drawing.Point(374, 357);
            this.pbSearchProgress.Name = "pbSearchProgress";
            this.pbSearchProgress.Size = new System.Drawing.Size(382, 18);
            this.pbSearchProgress.TabStop = false;
            // 
            // wpMerge
            // 
            this.wpMerge.GControls.Add(this.labProgress);
            this.wpMerge.GControls.Add(this.labProgressText);
            this.wpMerge.GControls.Add(this.pbProgress);
            this.wpMerge.GControls.Add(this.btnCancelMerge);
            this.wpMerge.Location = new System.Drawing.Point(0, 0);
            this.wpMerge.Name = "wpMerge";
            this.wpMerge.Size = new System.Drawing.Size(860, 565);
            this.wpMerge.TabStop = false;
            // 
            // labProgress
            // 
            this.labProgress.AutoSize = true;
            this.labProgress.Location = new System.Drawing.Point(441, 112);
            this.labProgress.Name = "labProgress";
            this.labProgress.Size = new System.Drawing.Size(50, 14);
            this.labProgress.Text = "{0}/{1}";
            // 
            // labProgressText
            // 
            this.labProgressText.Location = new System.Drawing.Point(45, 93);
            this.labProgressText.Name = "labProgressText";
            this.labProgressText.Size = new System.Drawing.Size(390, 20);
            // 
            // pbProgress
            // 
            this.pbProgress.Location = new System.Drawing.Point(46, 112);
            this.pbProgress.Name = "pbProgress";
            this.pbProgress.NewStyle = true;
            this.pbProgress.Size = new System.Drawing.Size(389, 17);
            this.pbProgress.TabStop = false;
            // 
            // wpComplete
            // 
            this.wpComplete.GControls.Add(this.gImage1);
            this.wpComplete.GControls.Add(this.labFilePath);
            this.wpComplete.GControls.Add(this.labMergeComplete);
            this.wpComplete.GControls.Add(this.btnComplete);
            this.wpComplete.Location = new System.Drawing.Point(0, 0);
            this.wpComplete.Name = "wpComplete";
            this.wpComplete.Size = new System.Drawing.Size(860, 565);
            this.wpComplete.TabStop = false;
            // 
            // gImage1
            // 
            this.gImage1.Location = new System.Drawing.Point(50, 45);
            this.gImage1.Name = "gImage1";
            this.gImage1.Size = new System.Drawing.Size(60, 60);
            this.gImage1.SkinName = "InformationIcon";
            // 
            // labFilePath
            // 
            this.labFilePath.Location = new System.Drawing.Point(119, 64);
            this.labFilePath.Name = "labFilePath";
            this.labFilePath.Size = new System.Drawing.Size(364, 119);
            this.labFilePath.Visible = false;
            // 
            // labMergeComplete
            // 
            this.labMergeComplete.AutoSize = true;
            this.labMergeComplete.Location = new System.Drawing.Point(119, 47);
            this.labMergeComplete.Name = "labMergeComplete";
            this.labMergeComplete.Size = new System.Drawing.Size(96, 14);
            this.labMergeComplete.Text = "Merge complete";
            // 
            // btnComplete
            // 
            this.btnComplete.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnComplete.Location = new System.Drawing.Point(408, 189);
            this.btnComplete.Name = "btnComplete";
            this.btnComplete.Size = new System.Drawing.Size(75, 32);
            this.btnComplete.Text = "OK";
            // 
            // ContactsMergeForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.CancelButton = (System.Windows.Forms.IButtonControl)this.btnCancelMerge;
            this.ClientSize = new System.Drawing.Size(860, 565);
            this.GControls.Add(this.wcMerge);
            this.Location = new System.Drawing.Point(0, 44);
            this.Name = "ContactsMergeForm";
            this.Text = "Merge duplicate Contacts";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.ContactsMergeForm_FormClosing);
            this.Load += new System.EventHandler(this.ContactsMergeForm_Load);
            ((System.ComponentModel.ISupportInitialize)(this.wcMerge)).EndInit();
            this.wcMerge.ResumeLayout(false);
            this.wpMain.ResumeLayout(false);
            this.wpMain.PerformLayout();
            this.gPanel1.ResumeLayout(false);
            this.gPanel1.PerformLayout();
            this.pCount.ResumeLayout(false);
            this.pCount.PerformLayout();
            this.pTitle.ResumeLayout(false);
            this.pTitle.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.imgSplit)).EndInit();
            this.wpLoadAccount.ResumeLayout(false);
            this.wpAccount.ResumeLayout(false);
            this.wpAccount.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.imgIcon)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.imgPhone2)).EndInit();
            this.wpSearch.ResumeLayout(false);
            this.wpSearch.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.imgWait)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.imgPhone1)).EndInit();
            this.wpMerge.ResumeLayout(false);
            this.wpMerge.PerformLayout();
            this.wpComplete.ResumeLayout(false);
            this.wpComplete.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gImage1)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
