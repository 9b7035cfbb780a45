/*
 * Drives the contacts screen for one connected device: a tree of accounts and groups under
 * contactNode, the contact list lvContacts, and a side contactEditor. LoadContact starts an
 * asynchronous load. ContactManager_LoadCompleted sends the work to the UI thread through
 * SafeInvoke. There, OnContactLoadCompleted rebuilds the tree nodes, and LoadData fills the list
 * for the current node, applying the search text. Edits such as moving to a group, removing from a
 * group, favoriting, deleting or editing change IContact objects first. They then call a Save
 * whose callback comes back through SafeInvoke to refresh or drop rows. Shared state is kept in
 * resNode (the node on view), selectedNodeData (held by infoMainPage), the static
 * selectedContactIds (restored after each reload) and contactsNeedsToMoveToGroup (held until a new
 * group is saved). Imports and exports are limited by RegisterHelper.TryOperation allowances.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

using IxtaDor.Connection;
using IxtaDor.Controls;
using IxtaDor.Dialogs;
using ZALRELIN.Device;
using WUL.Ctrls;
using static WUL.Ctrls.GHeader;
using WUL.Localization;
using Syromex.CBS;
using ZALRELIN.UI.DataCollectUtil;


namespace IxtaDor.DeviceRes.Information.Contact
{
    public partial class ContactPage : BasePage, IInfoPage, IResPage
    {
        #region 初始化内部状态

        /// <summary>
        /// Owning page. Tree selection (SelectedNode, SelectedNodeData), the shadow overlay and the
        /// task progress handlers are all read and written through it.
        /// </summary>
        private InfoMainPage infoMainPage;
        /// <summary>
        /// Root of the contact tree. OnContactLoadCompleted clears and refills its children on
        /// every load. newGroupSubitem_Click falls back to it as the parent when no account node
        /// matches.
        /// </summary>
        private InfoNode contactNode;
        /// <summary>
        /// Node whose contacts are shown. It is set by LoadData(IResNode), and by AddChildNode when
        /// a rebuilt node matches the stored selection. LoadData() with no arguments returns early
        /// while it is null.
        /// </summary>
        private IResNode resNode;        
        /// <summary>
        /// Export button position after OnLoad chains the buttons. UpdateUI restores it when
        /// leaving the iCloud view, where the button is moved left.
        /// </summary>
        private int exportLeft;
        /// <summary>
        /// Refresh button position saved in OnLoad, for the same restore in UpdateUI.
        /// </summary>
        private int refreshLeft;
        /// <summary>
        /// Contacts waiting for a group that newGroupSubitem_Click is creating.
        /// UpdateContactEditorGroupData moves them once the new group has been saved, then sets
        /// this back to null.
        /// </summary>
        private IContact[] contactsNeedsToMoveToGroup;
        /// <summary>
        /// Static, so it is shared by every ContactPage instance. It holds the ids of selected
        /// contacts, and UpdateSelectContacts re-selects matching rows after each list rebuild.
        /// </summary>
        private static List<int> selectedContactIds = new List<int>();

        /// <summary>
        /// InitializeComponent must run first because it creates contactEditor, which BindDevice
        /// uses next.
        /// </summary>
        public ContactPage(InfoMainPage infoMainPage, InfoNode contactNode)
        {
            InitializeComponent();
            this.infoMainPage = infoMainPage;
            this.contactNode = contactNode;
            // Replaces the shared list, so any selection left by an earlier page instance is
            // dropped.
            selectedContactIds = new List<int>();
            contactEditor.BindDevice(device);
            // FavorChecked is assigned through the type name, so it is a static hook. The most
            // recently constructed page receives favorite toggles from every ContactListItem.
            ContactListItem.FavorChecked = ContactListItem_FavorChecked;
            // Hidden until UpdateUIStatus sees a loaded manager and an empty list.
            emptyControl.Visible = false;
        }

        /// <summary>
        /// Returns the live list object, so callers see later additions and removals until a new
        /// page instance replaces it.
        /// </summary>
        public static List<Int32> SelectedContactIds
        {
            get { return selectedContactIds; }
        }

        /// <summary>
        /// Comes straight from infoMainPage. It can be null, which AddNewGroup, RenameGroup and the
        /// delete callbacks check.
        /// </summary>
        private ResNode selectedNode
        {
            get
            {
                return infoMainPage.SelectedNode;
            }
        }

        /// <summary>
        /// The setter writes through to infoMainPage. RefreshImportData uses it to point at the
        /// import account, and AddChildNode compares rebuilt account nodes against it to restore
        /// the selection.
        /// </summary>
        private ContactNodeData selectedNodeData
        {
            get
            {
                return infoMainPage.SelectedNodeData;
            }
            set
            {
                infoMainPage.SelectedNodeData = value;
            }
        }

        #endregion

        #region 加载联系人

        /// <summary>
        /// Sets the list colours, starts a forced load, then lays out the toolbar buttons.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            lvContacts.HotlightBackColor = Global.HotlightBackColor;
            lvContacts.HighlightNoFocusBackColor = Global.HighlightNoFocusBackColor;
            lvContacts.HighlightBackColor = Global.HighlightBackColor;
            lvContacts.FrameSelectionBorderColor = Global.FrameSelectionBorderColor;
            lvContacts.FrameSelectionFillColor = Global.FrameSelectionFillColor;
            lvContacts.OddLineColor = Color.FromArgb(251, 251, 251);
            lvContacts.EvenLineColor = Color.FromArgb(240, 240, 240);
            // Forced, so a fresh load starts even when the manager already reports Loaded or
            // Loading.
            LoadContact(true);

            // Each of the six buttons gets the same AdjustPositionAndWidth call before the chain
            // below places them.
            int left = 48;
            Global.AdjustPositionAndWidth(btnNew, HorizontalAlignment.Left, left, false);
            Global.AdjustPositionAndWidth(btnImport, HorizontalAlignment.Left, left, false);
            Global.AdjustPositionAndWidth(btnExport, HorizontalAlignment.Left, left, false);
            Global.AdjustPositionAndWidth(btnDelete, HorizontalAlignment.Left, left, false);
            Global.AdjustPositionAndWidth(btnMerge, HorizontalAlignment.Left, left, false);
            Global.AdjustPositionAndWidth(btnRefresh, HorizontalAlignment.Left, left, false);
            // Each button starts Adjust(10) to the right of the previous one's right edge. If
            // Adjust returned its input and every button stayed 66 wide, the lefts would be 20,
            // 96, 172, 248, 324 and 400.
            btnNew.Left = Global.Adjust(20);
            btnImport.Left = btnNew.Right + Global.Adjust(10);
            btnExport.Left = btnImport.Right + Global.Adjust(10);
            btnDelete.Left = btnExport.Right + Global.Adjust(10);
            btnMerge.Left = btnDelete.Right + Global.Adjust(10);
            btnRefresh.Left = btnMerge.Right + Global.Adjust(10);
            // Saved after chaining so UpdateUI can put Export and Refresh back after the iCloud
            // layout moved them.
            exportLeft = btnExport.Left;
            refreshLeft = btnRefresh.Left;
        }

        /// <summary>
        /// Shows the shadow overlay first. A new asynchronous load starts when forced, or when the
        /// manager is neither Loaded nor Loading. When it is Loaded but the cached contacts'
        /// SyncVersion differs from globalContactSyncVersion, the tree and list are rebuilt from
        /// the cached data without reloading.
        /// </summary>
        public void LoadContact(bool forceLoad = false)
        {
            infoMainPage.ShowShadowWindow(true);
            // && binds tighter than ||, so the test reads: forceLoad, or (not Loaded and not
            // Loading).
            if (forceLoad || Device.ContactManager.SyncState != SyncState.Loaded && Device.ContactManager.SyncState != SyncState.Loading)
            {
                // Load may return no task. The progress and step handlers are attached only when a
                // task object comes back.
                IAsyncTask task = Device.ContactManager.Load(ContactManager_LoadCompleted, 9);
                if (task != null)
                {
                    task.StepChanged += infoMainPage.task_StepChanged;
                    task.ProgressChanged += infoMainPage.task_ProgressChanged;
                }
            }
            else if (Device.ContactManager.SyncState == SyncState.Loaded
                && Device.ContactManager.Contacts.SyncVersion != globalContactSyncVersion)
            {
                // Runs on the calling thread, so callers outside the UI thread would reach tree
                // code directly.
                OnContactLoadCompleted();
            }
        }

        /// <summary>
        /// Completion callback for ContactManager.Load. It does nothing once the page is disposing
        /// or disposed, or when the manager's SyncVersion equals the version already handled.
        /// Otherwise it records the version, rebuilds on success or hides the overlay on failure,
        /// may show the Android permission dialog, and sends load statistics.
        /// </summary>
        private void ContactManager_LoadCompleted(object sender, SyncCompletedEventArgs e)
        {
            if (this.Disposing || this.IsDisposed)
            {
                return;
            }
            var contactManager = Device.ContactManager;
            // A repeated completion for a version that was already processed stops here, so the
            // tree is not rebuilt twice.
            if (globalContactSyncVersion == contactManager.SyncVersion)
            {
                return;
            }

            // Recorded before sending UI work, so a second callback carrying the same version
            // returns at the check above.
            globalContactSyncVersion = contactManager.SyncVersion;
            if (e.Result == SyncResult.Succeeded)
            {
                // Tree and list rebuilding touches controls, so it is run through SafeInvoke.
                this.SafeInvoke(OnContactLoadCompleted);
            }
            else
            {
                this.SafeInvoke(delegate
                {
                    infoMainPage.ShowShadowWindow(false);
                });
            }
            // On Android, an empty result is checked whether or not the load succeeded.
            if (device.DeviceInfo.OSPlatform == MobilePlatformID.Android)
            {
                // Both zero contacts and zero groups are required. A device with groups but no
                // contacts does not get the dialog.
                if (contactManager.Contacts.Count == 0 && contactManager.Groups.Count == 0)
                {
                    this.SafeInvoke(delegate
                    {
                        var msg = ML.GetText("INF_BackupAuthorizeRootMessage",
                                "IxtaDor can't read your data, the possibility is that your phone system or security apps restricted permissions, please authorize IxtaDor to read your Messages or Contacts on your phone first.");
                        // A client-specific address takes priority. The formatted default is used
                        // only when it is null or empty.
                        string url = CustomizeClient.StringInfo("AuthorTGPage");
                        if (string.IsNullOrEmpty(url))
                        {
                            url = String.Format("http://cbs.vendor.example/go.php?m=ck&pid={0}&num=43",
                                Application.CompanyName,
                                CustomizeClient.PID);
                        }
                        var detailsTitle = ML.GetText("INF_HowToSetRootPower", "How to authorize?");
                        // The dialog is modal and is disposed as soon as it closes.
                        using (var dialog = new PhoneSettingCheckForm(ML.GetText("INF_Warning", "Warning"), msg, detailsTitle, url))
                        {
                            dialog.ShowDialog(this);
                        }
                    });
                }
            }
            // Reached on every path that passed the disposed and version checks, including failed
            // loads.
            CollectContactLoadCompleted(e);
        }

        /// <summary>
        /// Sends the load status with the local and cloud contact counts to two collectors. The
        /// second collector's keys are prefixed with the platform string from GetDevicePlatform.
        /// Each collector computes both counts again, so the contacts are walked four times.
        /// </summary>
        private void CollectContactLoadCompleted(SyncCompletedEventArgs e)
        {
            SimpleDataCollectHelper.CollectExpData("ContactLoad_Complete", new KeyValuePair<string, string>[] 
            {
                SimpleDataCollectHelper.GetKeyValuePair("ContactLoad_State", e.Status.ToString()),
                SimpleDataCollectHelper.GetKeyValuePair("LocalContact_Count", this.GetContactCount().ToString()),
                SimpleDataCollectHelper.GetKeyValuePair("CloudContact_Count",this.GetContactCount(false).ToString())});

            var strDevice = GACollectHelper.GetDevicePlatform(device);
            Dictionary<string, string> trackingArgs = new Dictionary<string, string>(); 
            trackingArgs.Add(strDevice + "ContactLoad_State", e.Status.ToString()); 
            trackingArgs.Add(strDevice + "LocalContact_Count", this.GetContactCount().ToString()); 
            trackingArgs.Add(strDevice + "CloudContact_Count", this.GetContactCount(false).ToString());

            GACollectHelper.CollectDataByThread(strDevice+ "Contact", trackingArgs);        
        }

        /// <summary>
        /// Counts contacts whose AccountName and AccountType match an account of the wanted kind:
        /// non-iCloud when local is true, AccountKind.iCloud when false. With accounts A (local)
        /// and B (iCloud), and contacts in A, A, B and one unknown account, local gives 2 and cloud
        /// gives 1. The unknown contact is counted in neither.
        /// </summary>
        private int GetContactCount(bool local = true)
        {
            List<IContactAccount> accounts = new List<IContactAccount>();
            foreach(var account in device.ContactManager.Accounts)
            {
                // Splits the accounts into the ones that count for the requested side.
                if((local && account.Kind != AccountKind.iCloud) ||
                    (!local && account.Kind == AccountKind.iCloud))
                {
                    accounts.Add(account);
                }
            }
            int contactCount = 0;
            foreach (IContact contact in device.ContactManager.Contacts)
            {
                foreach(var account in accounts)
                { 
                    if(contact.AccountName == account.Name && contact.AccountType == account.Type)
                    {
                        contactCount++;
                        // Stops at the first matching account, so a contact is counted once even
                        // if two accounts share a name and type.
                        break;
                    }
                }
            }
            return contactCount;
        }

        /// <summary>
        /// Rebuilds the tree under contactNode. With zero or one account, groups hang directly
        /// under the root. With more, each account gets its own node holding its groups. It then
        /// hides the overlay, reloads the list and refreshes the editor's group data, which also
        /// finishes any pending move into a new group.
        /// </summary>
        private void OnContactLoadCompleted()
        {
            IContactManager contactManager = Device.ContactManager;
            // Clearing drops the old nodes. The matching node is re-selected later by AddChildNode
            // through selectedNodeData.
            contactNode.Nodes.Clear();
            foreach (IContactAccount a in contactManager.Accounts)
            {
                // Diagnostic trace of each account; nothing reads it.
                System.Diagnostics.Trace.WriteLine(string.Format("....................contact account name: {0}, type: {1}, kind: {2}", a.Name, a.Type, a.Kind));
            }
            if (contactManager.Accounts.Count == 0 || contactManager.Accounts.Count == 1)
            {
                // With no accounts, the group nodes carry a null account. MoveToGroup treats a
                // null account as a target that does nothing, so drops onto such groups change
                // nothing.
                IContactAccount account = contactManager.Accounts.Count == 0 ? null : contactManager.Accounts[0];
                LoadAllGroups(contactManager.Groups, account);
                bool hasSelected = false;
                // In the flat layout, the root is selected only when no child already became
                // selected while it was being added.
                foreach (var n in contactNode.Nodes)
                {
                    if (((GCustomTreeNode)n).IsSelected)
                    {
                        hasSelected = true;
                        break;
                    }
                }
                if (!hasSelected)
                {
                    contactNode.IsSelected = true;
                }
            }
            else
            {
                LoadAccounts(contactManager);
            }

            infoMainPage.ShowShadowWindow(false);
            // With no stored selection data, the whole root is shown. Otherwise the list reloads
            // for resNode, which AddChildNode may just have set.
            if (selectedNodeData == null)
                LoadData((IResNode)contactNode);
            else
                LoadData();
            // Must run after the list reload so that moved contacts update rows that already
            // exist.
            UpdateContactEditorGroupData();
        }
        
        /// <summary>
        /// One AccountNode per account, each then filled with its own groups.
        /// </summary>
        private void LoadAccounts(IContactManager contactManager)
        {
            foreach (IContactAccount a in Device.ContactManager.Accounts)
            {
                AddChildNode(contactNode, new AccountNode(a));
            }
            // Every child at this point is an AccountNode, because the root was just cleared and
            // only account nodes were added.
            foreach (var n in contactNode.Nodes)
            {
                LoadGroups(n as AccountNode,contactManager.Groups);
            }            
        }

        /// <summary>
        /// Adds the nodes that are not backed by an IContactGroup. On Android this is Favorites
        /// with id -2, followed by Ungrouped with id -3. Other platforms get only Ungrouped. These
        /// negative ids are the ones MoveToGroup, LoadContactByGroup and GetGroupNode branch on.
        /// </summary>
        private void AddVirtualGroup(ResNode parentNode, IContactAccount account)
        {
            string virtualGroupName = string.Empty;
            if(device.DeviceInfo.OSPlatform == MobilePlatformID.Android)
            {                
                virtualGroupName = ML.GetText("ContactInfo.FavourContacts", "Favorites");
                AddChildNode(parentNode, new GroupNode(virtualGroupName, account, -2));
            }

            virtualGroupName = ML.GetText("ContactInfo.Ungrouped", "Ungrouped");
            AddChildNode(parentNode, new GroupNode(virtualGroupName, account, -3));
        }

        /// <summary>
        /// Flat layout: virtual nodes first, then every group, whatever account it belongs to. Each
        /// real group node gets OnAfterLabelEdit so renames are saved.
        /// </summary>
        private void LoadAllGroups(IContactGroupList groups, IContactAccount account)
        {
            AddVirtualGroup(contactNode, account);
            foreach (IContactGroup group in groups)
            {
                AddChildNode(contactNode, new GroupNode(group, account, OnAfterLabelEdit));
            }
        }

        /// <summary>
        /// Adds only groups whose AccountName equals the account's Name. Account type is not
        /// compared, so two accounts with the same name share groups. When the node has no account,
        /// only the virtual nodes are added.
        /// </summary>
        private void LoadGroups(ResNode parentNode, IContactGroupList groups)
        {
            IContactAccount account = (parentNode as IAccountNode).Account;
            AddVirtualGroup(parentNode, account);
            foreach (IContactGroup group in groups)
            {
                if (account != null && group.AccountName != null && group.AccountName.Equals(account.Name))
                {
                    AddChildNode(parentNode, new GroupNode(group, account, OnAfterLabelEdit));
                }
            }
        }

        /// <summary>
        /// Adds the child and, for group nodes, enables contact drops. It then tries to restore the
        /// selection: only children that implement IAccountNode are compared against
        /// selectedNodeData by account name and type.
        /// </summary>
        private void AddChildNode(GCustomTreeNode parentNode, GCustomTreeNode childNode)
        {
            parentNode.Nodes.Add(childNode);
            if (childNode is IGroupNode)
            {
                childNode.AllowDrop = true;
                childNode.DragDrop += groupNode_DragDrop;
                childNode.DragEnter += groupNode_DragEnter;
                // DragOver reuses the DragEnter check, so the effect is re-evaluated while the
                // pointer moves over the node.
                childNode.DragOver += groupNode_DragEnter;
            }
            if (selectedNodeData != null && childNode is IAccountNode)
            {
                IContactAccount account = (childNode as IAccountNode).Account;
                if (account != null && account.Name == selectedNodeData.AccountName && account.Type == selectedNodeData.AccountType)
                {
                    // The tree's selection-changed handler is detached while IsSelected is set, so
                    // selecting during a rebuild does not make infoMainPage react to it.
                    infoMainPage.AssignTreeSelectedNodeChangedEvent(false);
                    // A node that is not a group is selected as soon as its account matches. A
                    // group node also needs its GroupID to equal the stored GroupID.
                    childNode.IsSelected = (!(childNode is IGroupNode) || (childNode as IGroupNode).GroupID == selectedNodeData.GroupID);
                    infoMainPage.AssignTreeSelectedNodeChangedEvent(true);
                    if (childNode.IsSelected)
                    {
                        // The restored node becomes resNode, which the following LoadData() call
                        // uses. Its parent is expanded so the node can be seen.
                        resNode = childNode as IResNode;
                        if (childNode.ParentNode != null)
                        {
                            childNode.ParentNode.Expand();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Refuses the drop when the target is not a group node or is the node currently selected,
        /// so contacts cannot be dropped onto the group being viewed. Only DragData whose UserData
        /// is ContactsDragData, looked up by the DragData type's full name, gets Move.
        /// </summary>
        private void groupNode_DragEnter(object sender, DragEventArgs e)
        {
            if (!(sender is IGroupNode) || (sender as GroupNode).IsSelected)
            {
                e.Effect = DragDropEffects.None;
                return;
            }
            DragData dragData = (e.Data.GetData(typeof(DragData).FullName) as DragData);
            if (dragData != null && dragData.UserData is ContactsDragData && sender is IGroupNode)
            {
                e.Effect = DragDropEffects.Move;
                return;
            }
            e.Effect = DragDropEffects.None;
        }

        /// <summary>
        /// Completes a drop on a group node. Contacts dragged from a different device are ignored,
        /// so only this device's contacts are re-grouped.
        /// </summary>
        private void groupNode_DragDrop(object sender, DragEventArgs e)
        {
            DragData dragData = e.Data.GetData(typeof(DragData).FullName) as DragData;
            if (dragData == null)
            {
                return;
            }
            ContactsDragData contactsData = dragData.UserData as ContactsDragData;
            if (contactsData == null || contactsData.SourceDevice != device)
            {
                return;
            }
            IGroupNode groupNode = sender as IGroupNode;
            MoveToGroup(contactsData.Contacts, groupNode);
        }

        /// <summary>
        /// Does nothing for an empty array, a null node or a node without an account. Otherwise it
        /// builds the target from the node's account name, type and GroupID.
        /// </summary>
        private void MoveToGroup(IContact[] contacts, IGroupNode groupNode)
        {
            if (contacts.Length == 0 || groupNode == null || groupNode.Account == null)
            {
                return;
            }
            IContactAccount account = groupNode.Account;
            ContactNodeData nodeData = new ContactNodeData(account.Name, account.Type, groupNode.GroupID);
            MoveToGroup(contacts, nodeData);
        }

        /// <summary>
        /// Applies a target to each contact. First, a contact in another account is moved to the
        /// target account and loses all its groups. Then a positive GroupID adds membership, -2
        /// sets Favorited, and -3 clears all groups. movedCount counts changes. For example, moving
        /// three contacts of the same account into group 5, where one is already a member, gives 2
        /// and a single Save.
        /// </summary>
        private void MoveToGroup(IContact[] contacts, ContactNodeData nodeData)
        {
            int movedCount = 0;
            foreach (IContact contact in contacts)
            {
                if (contact.AccountName != nodeData.AccountName || contact.AccountType != nodeData.AccountType)
                {
                    movedCount++;
                    // The account change is wrapped in BeginEdit/EndEdit. Groups.Clear follows
                    // outside that pair.
                    contact.BeginEdit();
                    contact.AccountName = nodeData.AccountName;
                    contact.AccountType = nodeData.AccountType;
                    contact.EndEdit();
                    contact.Groups.Clear();
                    // Its row belongs to the old account's view, so it is removed, later, through
                    // SafeBeginInvoke.
                    RemoveSpecialContact(contact);
                }
                if (nodeData.GroupID > 0)
                {
                    if (!contact.Groups.Contains(nodeData.GroupID))
                    {
                        movedCount++;
                        // Checked before Add. Once the new membership exists the contact no longer
                        // counts as ungrouped, so its row in an Ungrouped view could not be
                        // recognised and removed.
                        if (ContactGroupIsEmpty(contact))
                        {
                            RemoveSpecialContact(contact);
                            if (contact == contactEditor.Contact)
                            {
                                contactEditor.RefreshView(null);
                            }
                        }
                        contact.Groups.Add(nodeData.GroupID);
                    }
                }
                else if (nodeData.GroupID == -2)
                {
                    movedCount++;
                    contact.BeginEdit();
                    contact.Favorited = true;
                    contact.EndEdit();
                }
                else if (nodeData.GroupID == -3)
                {
                    movedCount++;
                    contact.Groups.Clear();
                    RemoveSpecialContact(contact);
                    if (contact == contactEditor.Contact)
                    {
                        contactEditor.RefreshView(null);
                    }
                }
            }
            if (movedCount > 0)
            {
                infoMainPage.ShowShadowWindow(true);
                // One Save for the whole batch. MoveCompleted reloads the list when it finishes.
                IAsyncTask task = device.ContactManager.Contacts.Save(MoveCompleted);
                if (task != null)
                {
                    task.ProgressChanged += infoMainPage.task_ProgressChanged;
                }
            }
            // Runs right away, before the save completes, so the editor reflects the changes made
            // in memory.
            contactEditor.RefreshView(contactEditor.Contact);
        }

        /// <summary>
        /// The result is not checked. The UI refresh runs on both success and failure.
        /// </summary>
        private void MoveCompleted(object sender, SyncCompletedEventArgs e)
        {
            this.SafeInvoke(OnMoveCompleted);
        }

        /// <summary>
        /// Hides the overlay, redraws every row, then reloads resNode's contacts, which drops rows
        /// that no longer belong to the view. Finally it rebuilds the editor's group combo.
        /// </summary>
        private void OnMoveCompleted()
        {
            infoMainPage.ShowShadowWindow(false);
            if (lvContacts.Items != null)
            {
                foreach (ContactListItem item in lvContacts.Items)
                {
                    item.RefreshContactInfo();
                }
            }
            LoadData(resNode);
            contactEditor.ReloadGroup = true;
            contactEditor.SetComboxData();
        }

        /// <summary>
        /// Commits a label edit on a real group node. A group with the New state flag is created
        /// with the label, or keeps its default text when the label is empty, blank or a duplicate.
        /// An existing group is renamed only when the label is non-blank, differs from its name and
        /// is free among its siblings; otherwise the edit is reverted.
        /// </summary>
        private void OnAfterLabelEdit(IResNode resNode, GCustomTreeNodeLabelEditEventArgs e)
        {
            GroupNode groupNode = resNode as GroupNode;
            IContactGroup group = groupNode.Group;
            if (groupNode == null || group == null)
            {
                return;
            }
            // Bit test, so the result is the same whatever other flags ItemState also carries.
            bool isAddGroup = ((group.ItemState) & DataItemState.New) == DataItemState.New;
            if (!isAddGroup && (groupNode.Group.Name.Equals(e.Label)))
            {
                return;
            }
            if (isAddGroup)
            {
                if (string.IsNullOrEmpty(e.Label))
                {
                    e.Label = groupNode.Text;
                }
            }
            // Whitespace-only labels count as empty. For a new group the default text GetGroupName
            // chose is kept and the save still happens.
            if (string.IsNullOrEmpty(e.Label) || string.IsNullOrEmpty(e.Label.Trim()))
            {
                e.Label = groupNode.Text;
                if (!isAddGroup)
                {
                    return;
                }
            }

            // The group itself is excluded, so keeping the current name does not count as a clash.
            if (GroupNameExists(groupNode.ParentNode, group, e.Label))
            {
                MsgBox.ShowWarn(ML.GetText("ContactInfo.GroupExisted", "Group name already exists."));
                e.Label = groupNode.Text;
                if (!isAddGroup)
                {
                    return;
                }
            }
            if (isAddGroup)
            {
                group.Name = e.Label;
                // The group is passed as user state so OnAddNewGroup can read the id assigned on
                // save.
                group.Save(OnAddNewGroup, group);
                return;
            }
            group.BeginEdit();
            group.Name = e.Label;
            group.EndEdit();
            // The rename is saved with OnSaveGroup, which refreshes the editor only on success.
            group.Save(OnSaveGroup);
        }

        /// <summary>
        /// Rebuilds the editor's group list. If contacts were waiting for a new group, it moves
        /// them to the account, type and GroupID in selectedNodeData, then clears the wait list so
        /// they move only once.
        /// </summary>
        private void UpdateContactEditorGroupData()
        {
            contactEditor.ReloadGroup = true;
            contactEditor.SetComboxData();
            if (contactsNeedsToMoveToGroup != null)
            {
                ContactNodeData nodeData = new ContactNodeData(selectedNodeData.AccountName, selectedNodeData.AccountType, selectedNodeData.GroupID);
                MoveToGroup(contactsNeedsToMoveToGroup, nodeData);
                contactsNeedsToMoveToGroup = null;
            }
        }

        /// <summary>
        /// Writes the saved group's id into the current selection data, which
        /// UpdateContactEditorGroupData then uses as the move target. The id is written whether or
        /// not the save succeeded.
        /// </summary>
        private void OnAddNewGroup(object sender, SyncCompletedEventArgs e)
        {
            if ((e.UserState is IContactGroup))
            {
                selectedNodeData.GroupID = (e.UserState as IContactGroup).Id;
            }
            this.SafeInvoke(UpdateContactEditorGroupData);
        }

        /// <summary>
        /// A failed rename leaves the editor's group list as it was.
        /// </summary>
        private void OnSaveGroup(object sender, SyncCompletedEventArgs e)
        {
            if (e.Result == SyncResult.Succeeded)
                this.SafeInvoke(UpdateContactEditorGroupData);
        }

        /// <summary>
        /// Picks the first free default name among the siblings: the base "New Group" text, then
        /// the base followed by " 1", " 2" and so on. With siblings "New Group" and "New Group 1",
        /// the result is "New Group 2".
        /// </summary>
        private string GetGroupName(GCustomTreeNode parentNode)
        {
            string groupName = ML.GetText("INF_NewGroup", "New Group");
            int i = 1;
            while (GroupNameExists(parentNode, null, groupName))
            {
                groupName = String.Format(ML.GetText("INF_NewGroup", "New Group") + " {0}", i);
                i++;
            }
            return groupName;
        }

        /// <summary>
        /// Compares trimmed node text, case-sensitively, against every group node under the parent.
        /// A node holding a different group counts, and so does a virtual node with no group. A new
        /// group named "Ungrouped" therefore clashes with the Ungrouped node.
        /// </summary>
        private bool GroupNameExists(GCustomTreeNode parentNode, IContactGroup group, string groupName)
        {
            if (parentNode.Nodes.Count == 0)
            {
                return false;
            }
            foreach (var node in parentNode.Nodes)
            {
                if (node is IGroupNode)
                {
                    GroupNode groupNode = node as GroupNode;
                    if (((groupNode.Group != null) && (groupNode.Group != group) && (groupNode.Text.Trim().Equals(groupName.Trim()))) ||
                        ((groupNode.Group == null) && (groupNode.Text.Trim().Equals(groupName.Trim()))))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Finds the account a new group should belong to from the selected node, then starts the
        /// create-and-rename flow.
        /// </summary>
        public void AddNewGroup()
        {
            if (selectedNode == null)
                return;
            var accountNode = GetAccountNode(selectedNode);
            DoAddNewGroup(accountNode);
        }

        /// <summary>
        /// A group node gives its parent, and an account node gives itself. For the root, it
        /// returns the first account child with a non-null account, skipping AccountKind.iCloud
        /// accounts only when the current device is iOS. It returns null when the root has no
        /// children, and the root itself when no child qualifies.
        /// </summary>
        private GCustomTreeNode GetAccountNode(GCustomTreeNode currentNode)
        {
            if(currentNode is IGroupNode)
            {
                return currentNode.ParentNode;
            }
            else if(currentNode is IAccountNode)
            {
                return currentNode;
            }
            else
            {
                if (currentNode.Nodes.Count == 0)
                {
                    return null;
                }
                foreach (var node in currentNode.Nodes)
                {
                    if (node is AccountNode)
                    {
                        AccountNode accountNode = node as AccountNode;
                        if (accountNode.Account != null)
                        {
                            if (accountNode.Account.Kind != AccountKind.iCloud || !MainForm.CurrentIsIOS)
                            {
                                return accountNode;
                            }
                        }
                    }
                }
            }
            return currentNode;
        }

        /// <summary>
        /// Creates a group with a unique name in the manager's group list. Its account is taken
        /// from an account node, or else from the first account. With no accounts, the account name
        /// and type are set to empty strings. The node is added, the parent expanded and a label
        /// edit begun, so the group is saved only when OnAfterLabelEdit commits that edit. The
        /// return value tells newGroupSubitem_Click whether to keep its pending contacts.
        /// </summary>
        private bool DoAddNewGroup(GCustomTreeNode parentNode)
        {
            string groupName = GetGroupName(parentNode);
            IContactGroup group = device.ContactManager.Groups.Add(groupName);
            IContactAccount account = parentNode is IAccountNode ? (parentNode as IAccountNode).Account :
                (device.ContactManager.Accounts.Count == 0 ? null : device.ContactManager.Accounts[0]);
            group.AccountName = account != null ? account.Name : string.Empty;
            group.AccountType = account != null ? account.Type : string.Empty;
            if (group != null)
            {
                GroupNode node = new GroupNode(group, account, OnAfterLabelEdit);
                parentNode.Nodes.Add(node);
                parentNode.IsExpanded = true;
                node.BeginEdit(group.Name);
                node.IsSelected = true;
            }
            return group != null;
        }

        /// <summary>
        /// Only starts the label edit. Group nodes built with OnAfterLabelEdit save the new name
        /// when the edit ends.
        /// </summary>
        public void RenameGroup()
        {
            if (selectedNode != null)
                selectedNode.BeginEdit(selectedNode.Text);
        }

        /// <summary>
        /// Only for real groups. Virtual nodes have no Group and return early. Any answer except No
        /// goes ahead: the group is marked deleted and saved, with its id as user state.
        /// </summary>
        public void DeleteGroup()
        {
            if (!(selectedNode is IGroupNode))
                return;
            IContactGroup group = (selectedNode as IGroupNode).Group;
            if (group == null)
                return;
            if (MsgBox.Show(String.Format(ML.GetText("ContactInfo.QueryDeleteGroup", "Are you sure you want to delete the group '{0}' "), group.Name),
                MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
                return;
            group.Delete();
            group.Save(OnDeleteGroupCompleted, group.Id);
        }

        /// <summary>
        /// After the group deletion succeeds, removes the first membership entry for that id from
        /// each contact, then saves all contacts. OnDeleteContactGroupCompleted then removes the
        /// tree node. On failure nothing further happens and the node stays.
        /// </summary>
        private void OnDeleteGroupCompleted(object sender, SyncCompletedEventArgs e)
        {
            if (e.Result == SyncResult.Succeeded)
            {
                // The overlay is shown only when the deleted group had members.
                // OnDeleteContactGroupCompleted hides it.
                if ((selectedNode as IGroupNode).Group.Members.Count != 0)
                {
                    infoMainPage.ShowShadowWindow(true);
                }
                int groupId;
                if (e.UserState != null)
                {
                    // The id comes from the user state DeleteGroup passed. The selected node's
                    // group is used only when the state is missing.
                    groupId = (int)e.UserState;
                }
                else
                {
                    groupId = (selectedNode as IGroupNode).Group.Id;
                }
                foreach (IContact c in device.ContactManager.Contacts)
                {
                    foreach (var g in c.Groups)
                    {
                        if (g.GroupId == groupId)
                        {
                            g.Delete();
                            break;
                        }
                    }
                }
                IAsyncTask task = device.ContactManager.Contacts.Save(OnDeleteContactGroupCompleted);
                if (task != null)
                {
                    task.ProgressChanged += infoMainPage.task_ProgressChanged;
                }
            }
        }

        /// <summary>
        /// Removes the selected node and selects its next sibling, else its previous sibling, else
        /// its parent. The replacement is chosen before Remove, because the siblings cannot be
        /// found afterwards.
        /// </summary>
        private void OnDeleteContactGroupCompleted(object sender, SyncCompletedEventArgs e)
        {
            this.SafeInvoke(() =>
                {
                    infoMainPage.ShowShadowWindow(false);
                    if (selectedNode != null)
                    {
                        GCustomTreeNode nextNode = selectedNode.NextNode != null ? selectedNode.NextNode : selectedNode.PrevNode;
                        if (nextNode == null)
                            nextNode = selectedNode.ParentNode;
                        selectedNode.Remove();
                        if (nextNode != null)
                            nextNode.IsSelected = true;
                    }
                });
        }

        #endregion

        #region 加载数据

        /// <summary>
        /// Makes the node current and loads its saved search text from its Tag into the search bar,
        /// so each node keeps its own filter. Button layout is applied before the list is filled.
        /// </summary>
        public void LoadData(IResNode resNode)
        {
            this.resNode = resNode;
            searchBar.Text = ((resNode as GCustomTreeNode).Tag != null) ? (resNode as GCustomTreeNode).Tag.ToString() : string.Empty;
            UpdateUI();
            LoadData();
        }
            
        /// <summary>
        /// For an AccountKind.iCloud account node while the current device is iOS, it hides New,
        /// Import, Delete and Merge. Export then moves to New's position, with Refresh directly
        /// after it and no gap: with New at 20 and Export 66 wide, Refresh lands at 86. Other nodes
        /// get the positions saved in OnLoad.
        /// </summary>
        private void UpdateUI()
        {
            bool isIOS = resNode is IAccountNode && MainForm.CurrentIsIOS && 
                (resNode as IAccountNode).Account != null &&
                (resNode as IAccountNode).Account.Kind == AccountKind.iCloud;
            
            btnNew.Visible = !isIOS;
            btnImport.Visible = !isIOS;
            btnDelete.Visible = !isIOS;
            btnMerge.Visible = !isIOS;
            if(isIOS)
            {
                btnExport.Left = btnNew.Left;
                btnRefresh.Left = btnExport.Left + btnExport.Width;
            }
            else
            {
                btnExport.Left = exportLeft;
                btnRefresh.Left = refreshLeft;
            }
        }
        
        /// <summary>
        /// Rebuilds lvContacts for resNode. Delete is disabled before the null check so it stays
        /// off when there is no node. The selection handler is detached while the list is filled,
        /// so clearing and adding rows do not change selectedContactIds.
        /// </summary>
        public void LoadData()
        {
            btnDelete.Enabled = false;
            if (resNode == null)
                return;
            lvContacts.BeginUpdate();
            lvContacts.SelectedIndexChanged -= lvContacts_SelectedIndexChanged;

            try
            {
                lvContacts.Items.Clear();
                if (resNode is IGroupNode)
                {
                    IGroupNode groupNode = resNode as IGroupNode;
                    LoadContactByGroup(groupNode);
                    // The editor gets the group id so new contacts created there default to that
                    // group. Non-group views pass -3, Ungrouped.
                    contactEditor.GroupID = groupNode.GroupID;
                }
                else
                {
                    contactEditor.GroupID = -3;
                    if (resNode is IAccountNode)
                    {
                        LoadContactByAccount((resNode as IAccountNode).Account);
                    }
                    else
                    {
                        LoadAllContact();
                    }
                }
            }
            finally
            {
                // The finally block re-attaches the handler even when loading throws, so selection
                // tracking keeps working.
                lvContacts.EndUpdate();
                lvContacts.SelectedIndexChanged += lvContacts_SelectedIndexChanged;
            }
            // Re-selects the previously selected ids before the status text counts the selection.
            UpdateSelectContacts();
            UpdateUIStatus();
        }

        /// <summary>
        /// Does nothing until the manager reports Loaded, so buttons keep their earlier state
        /// during a load. Rows hidden by search still count toward Items, so the empty placeholder
        /// appears only when no row was added at all.
        /// </summary>
        private void UpdateUIStatus()
        {
            if(Device.ContactManager.SyncState != SyncState.Loaded)
            {
                return;
            }
            emptyControl.Visible = lvContacts.Items.Count == 0;
            btnDelete.Enabled = lvContacts.SelectedItems.Count != 0;
            btnExport.Enabled = btnDelete.Enabled;
            // Merge depends on the device having any contacts, not on the current view or
            // selection.
            btnMerge.Enabled = device.ContactManager.Contacts.Count != 0;
            miExport.Enabled = btnExport.Enabled;
            lblStatus.Text = GetStatusText();
        }

        /// <summary>
        /// With no selection it returns the item count and the items text. With a selection, for
        /// example 3 of 120, it joins 3, the of text, 120 and the items text with spaces. Hidden
        /// search results are included in the total.
        /// </summary>
        public string GetStatusText()
        {
            if (lvContacts.SelectedItems.Count == 0)
                return lvContacts.Items.Count.ToString() + " " + ML.GetText("INF_ItemsEx", " item(s)");
            else
                return lvContacts.SelectedItems.Count.ToString() + " " + ML.GetText("INF_OF", " of ") + " " + lvContacts.Items.Count.ToString() + " " + ML.GetText("INF_ItemsEx", " item(s)");

        }

        /// <summary>
        /// Wired to LanguageChanged in InitializeComponent. It re-reads the tooltips and the search
        /// placeholder through their text keys.
        /// </summary>
        private void ContactPage_LanguageChanged(object sender, EventArgs e)
        {
            btnNew.ToolTip = ML.GetText("INF_New", "New");
            btnImport.ToolTip = ML.GetText("INF_Import", "Import");
            btnExport.ToolTip = ML.GetText("INF_Export", "Export");
            btnDelete.ToolTip = ML.GetText("INF_Delete", "Delete");
            btnRefresh.ToolTip = ML.GetText("INF_Refresh", "Refresh");
            btnMerge.ToolTip = ML.GetText("INF_ContactMerge", "Merge");
            searchBar.PlaceHolderText = ML.GetText("INF_Search", "Search");
        }
        #endregion

        #region 搜索

        /// <summary>
        /// Case-insensitive substring test over several values, skipping nulls. The search "an"
        /// matches "Dan". A call with exactly one value string binds to the prefix overload below
        /// instead of this params one.
        /// </summary>
        private static bool IsSearchContains(string searchText, params string[] values)
        {
            foreach (string a in values)
            {
                if (a == null)
                {
                    continue;
                }
                if (a.ToLower().Contains(searchText.ToLower()))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Prefix match that ignores case in the current culture. The search "555" matches
        /// "555-1234" but not "+1 555 1234". A null value never matches.
        /// </summary>
        private static bool IsSearchContains(string searchText, string value)
        {
            if(value == null)
            {
                return false;
            }
            return value.StartsWith(searchText, StringComparison.CurrentCultureIgnoreCase);
        }

        /// <summary>
        /// An empty search matches every contact. Names are tested by substring, including both
        /// orders run together with no space. For given name "Ann" and family name "Lee", the
        /// values are "AnnLee" and "LeeAnn", so "nle" matches. Nicknames, phone numbers and emails
        /// are tested by prefix only.
        /// </summary>
        private bool ContainSearchWord(IContact contact, String searchText)
        {
            if (string.IsNullOrEmpty(searchText))
            {
                return true;
            }
            if (IsSearchContains(searchText, contact.GivenName, contact.FamilyName, contact.GivenName + contact.FamilyName, contact.FamilyName + contact.GivenName))
            {
                return true;
            }
            else
            {
                //nickname
                foreach (IContactStringProperty nickName in contact.NickNames)
                {
                    if (IsSearchContains(searchText, nickName.Value))
                    {
                        return true;
                    }
                }
                foreach (IContactNormalProperty number in contact.PhoneNumbers)
                {
                    if(IsSearchContains(searchText, number.Value))
                    {
                        return true;
                    }
                }
                foreach (IContactNormalProperty email in contact.Emails)
                {
                    if (IsSearchContains(searchText, email.Value))
                    {
                        return true;
                    }
                }
            }
            return false;
        }
        #endregion

        #region 联系人管理
        /// <summary>
        /// Skips contacts whose AccountName differs from the node's account. Account type is not
        /// checked, and a null account skips the test. A real group adds its members. Virtual ids
        /// add ungrouped contacts for -3 or favorited contacts for -2. Rows that fail the search
        /// are still added, but hidden, so SearchContact can show them later without a reload.
        /// </summary>
        private void LoadContactByGroup(IGroupNode groupNode)
        {
            IContactManager contactManager = Device.ContactManager;
            IContactGroup group = groupNode.Group;
            IContactAccount account = groupNode.Account;
            int groupId = groupNode.GroupID;
            foreach (IContact contact in contactManager.Contacts)
            {
                if (account != null && contact.AccountName != account.Name)
                    continue;

                bool visible = ContainSearchWord(contact, searchBar.Text);
                // For a real group the group == null branch never runs, so each contact is added
                // at most once.
                if (group != null && contact.Groups.Contains(group.Id))
                {
                    AddContactItem(contact, visible);
                }
                if (group == null)
                {
                    if (groupId == -3) //ungrouped
                    {
                        if (ContactGroupIsEmpty(contact))
                        {
                            AddContactItem(contact, visible);
                        }
                    }
                    else if (groupId == -2) //favourite
                    {
                        if (contact.Favorited)
                        {
                            AddContactItem(contact, visible);
                        }
                    }
                }
            }            
        }

        /// <summary>
        /// True when the contact has no group entries, or when every entry's Name is null or empty.
        /// A contact whose only entries have no names counts as ungrouped.
        /// </summary>
        private bool ContactGroupIsEmpty(IContact contact)
        {
            if (contact.Groups.Count == 0)
            {
                return true;
            }
            else
            {
                foreach (var item in contact.Groups)
                {
                    if (!string.IsNullOrEmpty(item.Name))
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// The iCloud-on-iOS test matches the one in UpdateUI and is passed to each row. Items
        /// always gets the row, with Visible set only from the search result.
        /// </summary>
        private void AddContactItem(IContact contact, bool visible)
        {
            bool isIOS = resNode is IAccountNode && MainForm.CurrentIsIOS && 
                (resNode as IAccountNode).Account != null && 
                (resNode as IAccountNode).Account.Kind == AccountKind.iCloud;
            ContactListItem item = new ContactListItem(contact, isIOS);
            item.Visible = visible;
            lvContacts.Items.Add(item);
        }

        /// <summary>
        /// Matches by AccountName only. Nothing is added when there is no account.
        /// </summary>
        private void LoadContactByAccount(IContactAccount account)
        {
            if (account == null)
            {
                return;
            }
            IContactManager contactManager = Device.ContactManager;
            foreach (IContact contact in contactManager.Contacts)
            {
                if (contact.AccountName == account.Name)
                {
                    AddContactItem(contact, ContainSearchWord(contact, searchBar.Text));
                }
            }
        }

        /// <summary>
        /// An exception stops the loop and is only logged. Rows added before it stay in the list.
        /// </summary>
        private void LoadAllContact()
        {
            IContactManager contactManager = Device.ContactManager;
            try
            {
                foreach (IContact contact in contactManager.Contacts)
                {
                    AddContactItem(contact, ContainSearchWord(contact, searchBar.Text));
                }
            }
            catch (Exception ex)
            {
                ZALRELIN.Common.Loger.Write(ex);
            }
        }

        /// <summary>
        /// Saves just the toggled contact. SingleEditCompleted then refreshes its row, or removes
        /// it when it no longer belongs to the view.
        /// </summary>
        private void ContactListItem_FavorChecked(IContact contact)
        {
            device.ContactManager.Contacts.Save(SingleEditCompleted, null, contact);
        }

        /// <summary>
        /// Wired to the editor's Save event. New contacts go through OnContactAddCompleted, which
        /// jumps to the contact's group node; edits go through SingleEditCompleted.
        /// </summary>
        private void contactEditor_Save(bool isAddNewContact, IContact contact)
        {
            if (isAddNewContact)
            {
                device.ContactManager.Contacts.Save(OnContactAddCompleted, null, contact);
            }
            else
            {
                device.ContactManager.Contacts.Save(SingleEditCompleted, null, contact);
            }
        }

        /// <summary>
        /// Opens the edit dialog for the editor's contact. On iOS, only PhoneAccount contacts can
        /// be edited. After OK, iOS saves through the contacts collection, and other platforms save
        /// the contact itself.
        /// </summary>
        private void EditContact()
        {
            if(contactEditor == null || contactEditor.Contact == null)
            {
                return;
            }
            if(MainForm.CurrentIsIOS && contactEditor.Contact.AccountType !=
                ContactUtil.PhoneAccount)
            {
                return;
            }
            using (CreateNewContactForm form = new CreateNewContactForm(device, contactEditor.Contact))
            {
                if (form.ShowDialog(this) == DialogResult.OK)
                {
                    if (MainForm.CurrentIsIOS)
                    {
                        device.ContactManager.Contacts.Save(SingleEditCompleted, contactEditor.Contact);
                    }
                    else
                    {
                        contactEditor.Contact.Save(SingleEditCompleted, contactEditor.Contact);
                    }
                    // The editor is refreshed before the save completes.
                    contactEditor.RefreshView(contactEditor.Contact);
                }
            }
        }

        /// <summary>
        /// The save result is ignored. The user state, the edited contact, is passed on to the UI
        /// thread.
        /// </summary>
        private void SingleEditCompleted(object sender, SyncCompletedEventArgs e)
        {
            this.SafeInvoke(OnSingleEditCompleted, e.UserState);
        }

        /// <summary>
        /// Decides whether the edited contact's row stays in the current view. groupId is the group
        /// node's id, or -1 elsewhere. For example, when viewing group 7 and removing the contact
        /// from it, the row is removed and the editor cleared. In the Favorites view (-2), a
        /// contact that is no longer favorited is removed too.
        /// </summary>
        private void OnSingleEditCompleted(object state)
        {
            IContact editedContact = state as IContact;
            if (editedContact == null)
            {
                return;
            }
            bool needsToRefreshListItem = false;
            int groupId = resNode is IGroupNode ? (resNode as IGroupNode).GroupID : -1;
            if (!editedContact.Groups.Contains(groupId))
            {
                // The row stays when the contact is ungrouped and the view is not a real group, or
                // when the view is an IInfoNode.
                if ((ContactGroupIsEmpty(editedContact) && groupId < 0) ||
                    resNode is IInfoNode)
                {
                    needsToRefreshListItem = false;
                }
                else
                {
                    needsToRefreshListItem = true;
                    contactEditor.RefreshView(null);
                }
            }
            if (groupId == -2 && !editedContact.Favorited)
            {
                needsToRefreshListItem = true;
            }
            if (lvContacts.Items != null)
            {
                // The foreach stops right after Remove, so the collection is never enumerated
                // again after being changed.
                foreach (ContactListItem item in lvContacts.Items)
                {
                    if (item.Contact == editedContact)
                    {
                        if (needsToRefreshListItem)
                        {
                            lvContacts.Items.Remove(item);
                        }
                        else
                            item.RefreshContactInfo();
                        break;
                    }
                }
            }
            // Group selection in the editor is enabled again after every save, whichever row
            // action was taken.
            contactEditor.EnableGroupSelection();
        }

        /// <summary>
        /// Asks for confirmation. Android and the other platforms use different text keys with the
        /// same default. Only Yes continues. Contacts that IsLocalContact rejects are left out. If
        /// none remain, nothing happens and no message is shown.
        /// </summary>
        private void DeleteContact()
        {
            if (lvContacts.SelectedItems.Count == 0)
            {
                return;
            }
            string queryMsg = string.Empty;
            if (device.Connection.DeviceInfo.OSPlatform == MobilePlatformID.Android)
            {
                queryMsg = String.Format(ML.GetText("ContactInfo.QueryDeleteContact", "Are you sure you want to delete the selected {0} contacts?"),
                    lvContacts.SelectedItems.Count);
            }
            else
            {
                queryMsg = String.Format(ML.GetText("ContactInfo.QueryDeleteContactMulti", "Are you sure you want to delete the selected {0} contacts?"),
                    lvContacts.SelectedItems.Count);
            }
            if (MsgBox.Show(queryMsg, MessageBoxButtons.YesNo, MessageBoxIcon.Question,
                ML.GetText("INF_Delete", "Delete"), ML.GetText("INF_Cancel", "Cancel"), "") != DialogResult.Yes)
                return;
            List<ContactListItem> cnts = new List<ContactListItem>(lvContacts.SelectedItems.Count);
            foreach (ContactListItem item in lvContacts.SelectedItems)
            {
                IContact contact = item.Contact;
                if (IsLocalContact(device, contact))
                {
                    cnts.Add(item);
                }
            }
            if (cnts.Count == 0)
            {
                return;
            }
            using (DeleteContactForm form = new DeleteContactForm(cnts.ToArray(), ML.GetText("ContactInfo.DeletingContactsHint", "Deleting Contacts ..."), device))
            {
                DialogResult dr = form.ShowDialog(this);
                // The failure count is reported only when the dialog did not end with OK.
                if (dr != DialogResult.OK && form.DeleteFailedCount != 0)
                {
                    MsgBox.ShowWarn(string.Format(ML.GetText("ContactInfo.DeleteFail", "{0} contacts delete fail!"), form.DeleteFailedCount));
                }
                DeleteContactListItem(dr);
            }
            // Refreshes the buttons and status after the rows were removed.
            UpdateUIStatus();
        }

        /// <summary>
        /// With no accounts, every contact counts as local. Otherwise the first account whose name
        /// and type match decides: an AccountKind.iCloud account while the current device is iOS is
        /// not local, and any other account is. A contact whose account matches none is not local.
        /// </summary>
        public static bool IsLocalContact(IMobileDevice device, IContact contact)
        {
            IContactAccountList accounts = device.ContactManager.Accounts;
            if(accounts.Count == 0)
            {
                return true;
            }
            foreach (var account in accounts)
            {
                if (contact.AccountName == account.Name && contact.AccountType == account.Type)
                {
                    return account.Kind != AccountKind.iCloud || !MainForm.CurrentIsIOS;
                }
            }
            return false;
        }

        /// <summary>
        /// Clears the editor, then walks the selection backwards so removals do not shift the
        /// indexes still to be visited. Local rows whose contact ItemState is Edited or Normal are
        /// removed. Any exception is only traced.
        /// </summary>
        private void DeleteContactListItem(DialogResult dr)
        {
            try
            {
                contactEditor.RefreshView(null);
                if (lvContacts.SelectedItems != null)
                {
                    lvContacts.BeginUpdate();
                    // Detached so each removal does not go through lvContacts_SelectedIndexChanged
                    // and change selectedContactIds.
                    lvContacts.SelectedIndexChanged -= lvContacts_SelectedIndexChanged;
                    for (int i = lvContacts.SelectedItems.Count - 1; i >= 0; i--)
                    {
                        ContactListItem item = (lvContacts.SelectedItems[i] as ContactListItem);
                        if(IsLocalContact(device, item.Contact))
                        {
                            if (item.Contact.ItemState == DataItemState.Edited ||
                                item.Contact.ItemState == DataItemState.Normal)
                            {
                                lvContacts.Items.Remove(lvContacts.SelectedItems[i]);
                            }
                        }
                    }
                    lvContacts.SelectedIndexChanged += lvContacts_SelectedIndexChanged;
                    lvContacts.EndUpdate();
                }
                UpdateUIStatus();
                UpdateContactAllCheckState();
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine("[ContactPage] - DeleteContactListItem Exception: " + ex.Message);
            }
        }

        /// <summary>
        /// Records two telemetry events, then deletes. The Delete key reaches this method through
        /// PerformClick.
        /// </summary>
        private void btnDelete_Click(object sender, EventArgs e)
        {
            SimpleDataCollectHelper.NullValueCollect("ContactDelete");
            GACollectHelper.CollectDataByPlatfrom("Contact", "ContactDelete", "", device);
            GACollectHelper.CollectDataByPlatfrom("Contact1", "ContactDelete0", null, device);

            DeleteContact();
        }

        private void emptyControl_Click(object sender, EventArgs e)
        {
            lvContacts.Focus();
        }
        #endregion

        #region 添加联系人
        /// <summary>
        /// A failed add leaves the view unchanged.
        /// </summary>
        private void OnContactAddCompleted(object sender, SyncCompletedEventArgs e)
        {
            if (e.Result == SyncResult.Succeeded)
            {
                this.SafeInvoke(OnSafeAddCompleted, e.UserState);
            }
        }

        /// <summary>
        /// Shows a newly added contact. The search is cleared without firing SearchTextChanged, the
        /// contact's id is added to the shared selection, and the group node it belongs to is
        /// selected. The last row is then selected and scrolled into view.
        /// </summary>
        private void OnSafeAddCompleted(object state)
        {
            IContact addedContact = state as IContact;
            if (addedContact == null)
            {
                return;
            }
            if (!string.IsNullOrEmpty(searchBar.Text.Trim()))
            {
                searchBar.SearchTextChanged -= searchBar_SearchTextChanged;
                searchBar.Text = string.Empty;
                searchBar.SearchTextChanged += searchBar_SearchTextChanged;
            }
            if (!selectedContactIds.Contains(addedContact.Id))
            {
                selectedContactIds.Add(addedContact.Id);
            }
            // resNode must already be set; its TreeView is the tree that GetGroupNode searches.
            GCustomTreeView treeView = (resNode as ResNode).TreeView;
            GCustomTreeNode currentNode = treeView.SelectedNode;
            GCustomTreeNode parentNode = GetGroupNode(treeView.Nodes, addedContact);
            if (parentNode != null)
            {
                parentNode.IsSelected = true;
            }
            // Selecting a node that is already selected may not reload, so the list is reloaded
            // here in that case only.
            if (currentNode == parentNode)
            {
                LoadData(parentNode as IResNode);
            }
            if (lvContacts.Items.Count != 0)
            {
                lvContacts.ClearSelected();
                lvContacts.SetSelected(lvContacts.Items.Count - 1, true);
                lvContacts.ScrollToBottom();
            }
            UpdateUIStatus();
        }

        /// <summary>
        /// Depth-first, in tree order, over group nodes whose account name and type match the
        /// contact. It returns the first node that matches real membership, Ungrouped (-3) for an
        /// ungrouped contact, or Favorites (-2) for a favorited one. Favorites is added before the
        /// real groups, so on Android a favorited contact is matched to Favorites before its own
        /// group.
        /// </summary>
        private GCustomTreeNode GetGroupNode(GCustomTreeNodeCollection treeNodes, IContact contact)
        {
            foreach (GCustomTreeNode node in treeNodes)
            {
                if (node is IGroupNode)
                {
                    IContactAccount contactAccount = (node as IGroupNode).Account;
                    int groupId = (node as IGroupNode).GroupID;
                    if (contactAccount != null && contact.AccountName.Equals(contactAccount.Name) && contact.AccountType.Equals(contactAccount.Type))
                    {
                        if (contact.Groups.Contains(groupId))
                        {
                            return node;
                        }
                        else
                        {
                            IGroupNode groupNode = node as IGroupNode;
                            if (ContactGroupIsEmpty(contact) && groupNode.GroupID == -3)
                            {
                                return node;
                            }
                            if (contact.Favorited && groupNode.GroupID == -2)
                            {
                                return node;
                            }
                        }
                    }
                }
                if (node.Nodes.Count > 0)
                {
                    GCustomTreeNode foundNode = GetGroupNode(node.Nodes, contact);
                    if (foundNode != null)
                    {
                        return foundNode;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// The field is checked for null, but the parameter is used afterwards. On iOS 8 or later
        /// with an Unauthorized connection, the unlock form must return OK before the merge dialog
        /// opens.
        /// </summary>
        private void MergeContacts(IMobileDevice device, IWin32Window owner)
        {
            if(this.device == null)
            {
                return;
            }
            if (device.DeviceInfo.OSPlatform == MobilePlatformID.iOS &&
                device.DeviceInfo.OSVersionCode.Major >= 8)
            {
                if (device.Connection.Status == DeviceConnectionStatus.Unauthorized)
                {
                    using (var form = new IxtaDor.Connection.iOSNeedUnlockForm(device, true))
                    {
                        if (form.ShowDialog(owner) != DialogResult.OK)
                        {
                            return;
                        }
                    }
                }
            }
            using (ContactsMergeForm form = new ContactsMergeForm(device))
            {
                form.ShowDialog(owner);
            }
        }
        #endregion

        #region 顶部栏按键
        /// <summary>
        /// The new contact defaults to the viewed group, or to -3 (Ungrouped) outside group nodes.
        /// It is saved only when the dialog returns OK.
        /// </summary>
        private void btnNew_Click(object sender, EventArgs e)
        {
            //create a new contact
            GACollectHelper.CollectDataByPlatfrom("Contact1", "ContactAdd", null, device);
            int groupId = resNode is IGroupNode ? (resNode as IGroupNode).GroupID : -3;
            using (CreateNewContactForm form = new CreateNewContactForm(device, groupId))
            {
                if (form.ShowDialog(this) == DialogResult.OK)
                {
                    form.CurrentContact.Save(OnContactAddCompleted, form.CurrentContact);
                }
            }
        }

        /// <summary>
        /// The menu opens just below the button, converted from page to screen coordinates.
        /// </summary>
        private void btnImport_Click(object sender, EventArgs e)
        {
            Point pt = this.PointToScreen(new Point(btnImport.Left, btnImport.Top + btnImport.Height));
            importMenu.Show(pt);
        }

        private void btnExport_Click(object sender, EventArgs e)
        {
            Point pt = this.PointToScreen(new Point(btnExport.Left, btnExport.Top + btnExport.Height));
            exportMenu.Show(pt);
        }
        
        /// <summary>
        /// After the modal merge, LoadContact is called without force. It reloads only when the
        /// manager is not Loaded, or when its cached contacts carry a new SyncVersion.
        /// </summary>
        private void btnMerge_Click(object sender, EventArgs e)
        {
            Dictionary<string, string> trackingArgs1 = new Dictionary<string, string>();
            trackingArgs1.Add("Transfer_DeduplicateContact", null);
            GACollectHelper.CollectDataByThread("Do_Transfer", trackingArgs1);
            MergeContacts(device, this);
            if (Device.ContactManager.SyncState != SyncState.Loading)
            {
                LoadContact();
            }
        }
        
        /// <summary>
        /// Clears the shared selection and the search text without firing a search, then forces a
        /// full reload.
        /// </summary>
        private void btnRefresh_Click(object sender, EventArgs e)
        {
            selectedContactIds.Clear();
            searchBar.SearchTextChanged -= searchBar_SearchTextChanged;
            searchBar.Text = string.Empty;
            searchBar.SearchTextChanged += searchBar_SearchTextChanged;
            lblStatus.Text = ML.GetText("INF_NoItemSelected", "No item selected");
            LoadContact(true);
        }
        #endregion

        #region 联系人列表项操作
        /// <summary>
        /// Selects or clears every row, then updates the shared ids for all rows, including rows
        /// hidden by the search.
        /// </summary>
        private void cbSelect_Click(object sender, EventArgs e)
        {
            if (cbSelect.Checked)
            {
                lvContacts.SelectAll();
            }
            else
            {
                lvContacts.ClearSelected();
                contactEditor.RefreshView(null);
            }
            UpdateSelectContactIds(lvContacts.Items, cbSelect.Checked);
        }

        /// <summary>
        /// Adds ids only when absent and removes them only when present. Items that are not a
        /// ContactListItem are skipped.
        /// </summary>
        private void UpdateSelectContactIds(System.Collections.ICollection list, bool isAdd)
        {
            foreach (object obj in list)
            {
                ContactListItem item = obj as ContactListItem;
                if (item != null)
                {
                    if (isAdd)
                    {
                        if (!selectedContactIds.Contains(item.Contact.Id))
                        {
                            selectedContactIds.Add(item.Contact.Id);
                        }
                    }
                    else
                    {
                        if (selectedContactIds.Contains(item.Contact.Id))
                        {
                            selectedContactIds.Remove(item.Contact.Id);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// File drop onto the list. The first .csv file is imported alone and the rest are ignored.
        /// Without a .csv, every .vcf file is imported together, if CanImport allows it. Dropping
        /// a.vcf, b.csv and c.vcf imports only b.csv. Errors are only traced.
        /// </summary>
        private void lvContacts_DragDrop(object sender, DragEventArgs e)
        {
            string[] dragFiles = (string[])e.Data.GetData(DataFormats.FileDrop);
            if (dragFiles == null || dragFiles.Length == 0)
                return;
            try
            {
                foreach (string file in dragFiles)
                {
                    if (Path.GetExtension(file).Equals(".csv", StringComparison.OrdinalIgnoreCase))
                    {
                        ImportFromCSV(file);
                        return;
                    }
                }
                List<string> vCardFiles = new List<string>();
                foreach (string file in dragFiles)
                {
                    if (Path.GetExtension(file).Equals(".vcf", StringComparison.OrdinalIgnoreCase))
                    {
                        vCardFiles.Add(file);
                    }
                }
                if (vCardFiles.Count > 0)
                {
                    if (!CanImport("Contacts_fromDrag"))
                    {
                        return;
                    }
                    ImportContactForm.ImportVCard(device, this, vCardFiles.ToArray());
                    if (ImportContactForm.ImportedCount != 0)
                    {
                        RefreshImportData();
                    }
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine("[ContactPage] drag contact drop error: " + ex.Message);
            }
        }

        /// <summary>
        /// Accepts whatever effect the drag source allows.
        /// </summary>
        private void lvContacts_DragEnter(object sender, DragEventArgs e)
        {
            e.Effect = e.AllowedEffect;
        }

        /// <summary>
        /// Packs the selected contacts and this device into ContactsDragData. Group nodes accept it
        /// only from the same device. DropCallBack is ExportToVCard, which receives a target
        /// directory.
        /// </summary>
        private void lvContacts_DragStart(object sender, GControlEventArgs e)
        {
            if (lvContacts.SelectedItems.Count > 0)
            {
                List<IContact> contacts = new List<IContact>(lvContacts.SelectedItems.Count);
                foreach (ContactListItem item in lvContacts.SelectedItems)
                {
                    contacts.Add(item.Contact);
                }
                DragData dragData = new DragData();
                dragData.UserData = new ContactsDragData(contacts.ToArray(), device);
                dragData.DropCallBack = ExportToVCard;
                DragDropHelper.Instance.DoDragDrop(dragData);
            }
        }

        /// <summary>
        /// Delete acts only while the Delete button is enabled, and goes through its click handler,
        /// telemetry included.
        /// </summary>
        private void lvContacts_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Delete)
            {
                if (btnDelete.Enabled)
                    btnDelete.PerformClick();
            }
        }

        /// <summary>
        /// Uses the row given by the event's index when there is one. A checked row adds its id and
        /// shows that contact. An unchecked row drops its id and shows the first remaining selected
        /// contact. The loop below then brings the ids into line with each row's Selected flag.
        /// </summary>
        private void lvContacts_SelectedIndexChanged(object sender, EventArgs e)
        {
            ContactListItem selectedItem = lvContacts.SelectedItem as ContactListItem;
            if (e is GCustomListSelectItemEventArgs)
            {
                int index = (e as GCustomListSelectItemEventArgs).Index;
                selectedItem = lvContacts.Items[index] as ContactListItem;
            }
            IContact selectedContact = null;
            if (selectedItem != null)
            {
                selectedContact = selectedItem.Contact;
                if (selectedItem.Checked)
                {
                    selectedContactIds.Add(selectedContact.Id);
                }
                else
                {
                    if (selectedContactIds.Contains(selectedContact.Id))
                    {
                        selectedContactIds.Remove(selectedContact.Id);
                    }
                    selectedContact = null;
                    if (lvContacts.SelectedItems.Count > 0)
                    {
                        foreach (ContactListItem itemCnt in lvContacts.SelectedItems)
                        {
                            selectedContact = itemCnt.Contact;
                            break;
                        }
                    }
                }
                contactEditor.RefreshView(selectedContact);
            }

            // Adds ids for selected rows and removes them for unselected rows, so the shared list
            // follows the on-screen selection after every change.
            foreach (ContactListItem itemUI in lvContacts.Items)
            {
                bool selected = itemUI.Selected;
                if (selected && !selectedContactIds.Contains(itemUI.Contact.Id))
                {
                    selectedContactIds.Add(itemUI.Contact.Id);
                }
                if (!selected && selectedContactIds.Contains(itemUI.Contact.Id))
                {
                    selectedContactIds.Remove(itemUI.Contact.Id);
                }
            }
            UpdateUIStatus();
            UpdateContactAllCheckState();
        }

        /// <summary>
        /// Column 0, the check box column, does not sort. A direction that cycles to None becomes
        /// Ascending, so a click always sorts. Every other column's arrow is reset.
        /// </summary>
        private void lvContacts_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            GHeaderItem clickedColumn = lvContacts.Columns[e.Column];
            if (clickedColumn.Index == 0)
            {
                return;
            }
            clickedColumn.SpinSortDirection();
            if (clickedColumn.SortDirection == SortOrder.None)
            {
                clickedColumn.SortDirection = SortOrder.Ascending;
            }
            foreach (GHeaderItem header in lvContacts.Columns)
            {
                if (header != clickedColumn)
                {
                    header.SortDirection = SortOrder.None;
                }
            }
            lvContacts.Sort(new ContactComparer(e.Column, clickedColumn.SortDirection));
        }

        /// <summary>
        /// Only double-clicks inside the list's client area open the editor.
        /// </summary>
        private void lvContacts_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            if (lvContacts.ClientRectangle.Contains(e.Location))
            {
                EditContact();
            }
        }

        /// <summary>
        /// A press on empty space drops the ids of every listed contact and clears the editor. The
        /// select-all box is updated either way.
        /// </summary>
        private void lvContacts_MouseDown(object sender, MouseEventArgs e)
        {
            ContactListItem item = lvContacts.GetItemAt(e.X, e.Y) as ContactListItem;
            if (item == null)
            {
                foreach (ContactListItem tmpItem in lvContacts.Items)
                {
                    IContact tmpContact = tmpItem.Contact;
                    if (tmpContact != null && selectedContactIds.Contains(tmpContact.Id))
                    {
                        selectedContactIds.Remove(tmpContact.Id);
                    }
                }
                contactEditor.RefreshView(null);
            }
            UpdateContactAllCheckState();
        }

        /// <summary>
        /// Scroll bars are shown only while the pointer is over the list.
        /// </summary>
        private void lvContacts_MouseEnter(object sender, EventArgs e)
        {
            lvContacts.ScrollBars = GScrollBars.Both;
        }

        private void lvContacts_MouseLeave(object sender, EventArgs e)
        {
            lvContacts.ScrollBars = GScrollBars.None;
        }
        #endregion 

        #region 联系人列表

        /// <summary>
        /// No selection gives Unchecked, all rows Checked, anything else Indeterminate. For
        /// example, 3 of 10 is Indeterminate. Hidden rows count toward the total.
        /// </summary>
        private void UpdateContactAllCheckState()
        {
            int selectCount = lvContacts.SelectedItems.Count;
            if (selectCount == 0)
            {
                cbSelect.CheckState = CheckState.Unchecked;
            }
            else
            {
                cbSelect.CheckState = (selectCount == (lvContacts.Items.Count)) ? CheckState.Checked : CheckState.Indeterminate;
            }
        }

        /// <summary>
        /// Re-selects each row whose contact id is in the shared list. The handler is detached
        /// around each assignment so that selecting does not rewrite the list. The editor then
        /// shows the selected contact, or else just reloads its group combo.
        /// </summary>
        private void UpdateSelectContacts()
        {
            lvContacts.BeginUpdate();
            foreach (object obj in lvContacts.Items)
            {
                ContactListItem item = obj as ContactListItem;
                if (item != null && selectedContactIds.Contains(item.Contact.Id))
                {
                    lvContacts.SelectedIndexChanged -= lvContacts_SelectedIndexChanged;
                    item.Selected = true;
                    lvContacts.SelectedIndexChanged += lvContacts_SelectedIndexChanged;
                }
            }
            lvContacts.EndUpdate();
            if (lvContacts.SelectedItem is ContactListItem)
            {
                IContact selectedContact = (lvContacts.SelectedItem as ContactListItem).Contact;
                contactEditor.RefreshView(selectedContact);
            }
            else
            {
                contactEditor.SetComboxData();
            }
            UpdateContactAllCheckState();
        }

        /// <summary>
        /// The text is stored in the current node's Tag, so LoadData restores it when the user
        /// returns to that node.
        /// </summary>
        private void searchBar_SearchTextChanged(object sender, EventArgs e)
        {
            if (resNode != null)
            {
                (resNode as GCustomTreeNode).Tag = searchBar.Text;
            }
            SearchContact(searchBar.Text);
        }

        /// <summary>
        /// Only toggles Visible on rows that already exist, with no reload. An empty search shows
        /// every row.
        /// </summary>
        private void SearchContact(string searchText)
        {
            lvContacts.BeginUpdate();
            try
            {
                foreach (GControl gctrl in lvContacts.GControls)
                {
                    if (gctrl is ContactListItem)
                    {
                        ContactListItem item = gctrl as ContactListItem;
                        item.Visible = (string.IsNullOrEmpty(searchText) || ContainSearchWord(item.Contact, searchText));
                    }
                }
            }
            finally
            {
                lvContacts.EndUpdate();
            }
        }
        #endregion 

        #region 编辑器右键菜单
        /// <summary>
        /// On iOS, an AccountKind.iCloud view hides every item except Export. At tree level 0 in a
        /// non-iCloud view, the same happens when no selected contact is a PhoneAccount contact.
        /// One PhoneAccount contact in the selection shows all items. Other platforms use
        /// AndroidContactMenuOpening.
        /// </summary>
        private void contactMenu_Opening(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (MainForm.CurrentIsIOS)
            {
                bool isiCloudAcount = resNode is IAccountNode && (resNode as IAccountNode).Account != null && (resNode as IAccountNode).Account.Kind == AccountKind.iCloud;
                if (!isiCloudAcount && (resNode as ResNode).Level == 0)
                {
                    bool isContactFromPhoneOrSIM = true;
                    foreach (ContactListItem itm in lvContacts.SelectedItems)
                    {
                        // The AND stops at the first PhoneAccount contact.
                        isContactFromPhoneOrSIM &= (itm.Contact.AccountType != ContactUtil.PhoneAccount);
                        if (!isContactFromPhoneOrSIM)
                        {
                            break;
                        }
                    }
                    isiCloudAcount = isContactFromPhoneOrSIM;
                }
                foreach (ToolStripItem tsitem in contactMenu.Items)
                {
                    tsitem.Visible = (tsitem == miExport || !isiCloudAcount);
                }
                IOSContactMenuOpening(isiCloudAcount);
            }
            else
            {
                AndroidContactMenuOpening();
            }
        }

        /// <summary>
        /// Disables the menu when nothing is selected. It rebuilds Move to Group, ticks the groups
        /// a single selected contact belongs to, and shows Remove from group only for a real group
        /// (GroupID above -1) outside iCloud. Edit is offered only for PhoneAccount contacts.
        /// </summary>
        private void IOSContactMenuOpening(bool isiCloudAccount)
        {
            if (lvContacts.SelectedItems.Count == 0)
            {
                contactMenu.Enabled = false;
                return;
            }
            contactMenu.Enabled = true;
            LoadAddToGroupSubMenuIOS();
            if (lvContacts.SelectedItems != null && lvContacts.SelectedItems.Count > 0)
            {
                if (lvContacts.SelectedItems.Count == 1)
                {
                    ContactListItem item = lvContacts.SelectedItem as ContactListItem;
                    // Only top-level entries are ticked, which covers the single-account layout,
                    // where groups sit directly under addToGroup.
                    for (int i = 0; i < addToGroup.DropDownItems.Count; i++)
                    {
                        ToolStripMenuItem accountSubitem = addToGroup.DropDownItems[i] as ToolStripMenuItem;
                        if (accountSubitem != null)
                        {
                            ContactNodeData nodeData = accountSubitem.Tag as ContactNodeData;
                            if (nodeData != null && item.Contact.Groups.Contains(nodeData.GroupID))
                            {
                                accountSubitem.Checked = true;
                            }
                        }
                    }
                }
            }

            tsmRemoveFromGroup.Visible = (selectedNode != null && selectedNode is IGroupNode && 
                selectedNodeData != null && !isiCloudAccount && selectedNodeData.GroupID > -1 &&
                lvContacts.SelectedItems != null && lvContacts.SelectedItems.Count > 0);

            miEditContact.Visible = contactEditor.Contact != null && contactEditor.Contact.AccountType == ContactUtil.PhoneAccount;
        }

        /// <summary>
        /// Builds Move to Group. For a single selected contact it ticks its groups, either directly
        /// in addToGroup when there are no accounts, or within each account submenu. Remove from
        /// group shows when the selection data names a real group.
        /// </summary>
        private void AndroidContactMenuOpening()
        {
            if (lvContacts.SelectedItems.Count == 0)
            {
                contactMenu.Enabled = false;
                return;
            }
            contactMenu.Enabled = true;
            LoadAddToGroupSubMenuAndroid();
            if (lvContacts.SelectedItems != null && lvContacts.SelectedItems.Count > 0)
            {
                if (lvContacts.SelectedItems.Count == 0)
                {
                    addToGroup.Visible = false;
                }
                else if (lvContacts.SelectedItems.Count == 1)
                {
                    ContactListItem item = lvContacts.SelectedItem as ContactListItem;
                    if (device.ContactManager.Accounts.Count == 0)
                    {
                        CheckGroupItems(addToGroup, item.Contact);
                    }
                    else
                    {
                        for (int i = 0; i < addToGroup.DropDownItems.Count; i++)
                        {
                            ToolStripMenuItem accountSubitem = addToGroup.DropDownItems[i] as ToolStripMenuItem;
                            CheckGroupItems(accountSubitem, item.Contact);
                        }
                    }
                }
            }
            tsmRemoveFromGroup.Visible = (selectedNodeData != null && selectedNodeData.GroupID > -1 && lvContacts.SelectedItems != null && lvContacts.SelectedItems.Count > 0);
            
        }

        /// <summary>
        /// A favorited contact ticks the first entry, where AddGroupItems puts Favorites outside
        /// iOS. Group entries are ticked when their account name matches the contact's, or when the
        /// entry has no account and the contact's account is not a known one. A null accountItem,
        /// such as a separator that fails the cast, is ignored.
        /// </summary>
        private void CheckGroupItems(ToolStripMenuItem accountItem, IContact contact)
        {
            if(accountItem != null)
            {
                if(contact.Favorited)
                {
                    (accountItem.DropDownItems[0] as ToolStripMenuItem).Checked = contact.Favorited;
                }
                for (int j = 0; j < accountItem.DropDownItems.Count; j++)
                {
                    ToolStripMenuItem groupSubitem = accountItem.DropDownItems[j] as ToolStripMenuItem;
                    if (groupSubitem != null)
                    {
                        ContactNodeData nodeData = accountItem.DropDownItems[j].Tag as ContactNodeData;
                        if (nodeData != null)
                        {
                            if (nodeData.AccountName == contact.AccountName || 
                                (nodeData.AccountName == null && !IsAccountExists(contact.AccountName)))
                            {
                                if (contact.Groups.Contains(nodeData.GroupID))
                                {
                                    groupSubitem.Checked = true;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Collects the distinct account names of the selected PhoneAccount contacts. With none, it
        /// hides addToGroup and its separator. With one, that account's groups go directly under
        /// addToGroup. With several, each account gets its own submenu.
        /// </summary>
        private void LoadAddToGroupSubMenuIOS()
        {
            addToGroup.DropDownItems.Clear();
            List<string> accounts = new List<string>();
            for(int i = 0; i < lvContacts.SelectedItems.Count; i++)
            {
                ContactListItem item = lvContacts.SelectedItems[i] as ContactListItem;
                if (!accounts.Contains(item.Contact.AccountName) &&
                    item.Contact.AccountType == ContactUtil.PhoneAccount)
                {
                    accounts.Add(item.Contact.AccountName);
                }
            }
            if(accounts.Count == 0)
            {
                separator1.Visible = false;
                addToGroup.Visible = false;
                return;
            }
            else if(accounts.Count == 1)
            {
                string accountName = accounts[0];
                AddDropDownItems(addToGroup, accountName);
            }
            else
            {
                foreach (string name in accounts)
                {
                    var account = device.ContactManager.Accounts.Find(name);
                    ToolStripMenuItem accountSubitem = new ToolStripMenuItem(account.Name);
                    accountSubitem.Tag = account;
                    AddDropDownItems(accountSubitem, account.Name);
                    addToGroup.DropDownItems.Add(accountSubitem);
                }
            }
            // Disabled when the builders produced no entries.
            addToGroup.Enabled = addToGroup.DropDownItems.Count > 0;
        }

        /// <summary>
        /// Builds one account's entries in order: Ungrouped (unless the view is already Ungrouped,
        /// or there is no selection data), the account's groups by name, and New group when the
        /// account CanAdd. For example, Ungrouped, G1, G2 and CanAdd give Ungrouped, separator, G1,
        /// G2, separator, New group.
        /// </summary>
        private void AddDropDownItems(ToolStripMenuItem parentMenuItem, string accountName)
        {
            var account = device.ContactManager.Accounts.Find(accountName);
            if (selectedNodeData != null && selectedNodeData.GroupID != -3)
            {
                ToolStripMenuItem ungroupSubitem = new ToolStripMenuItem(ML.GetText("ContactInfo.Ungrouped", "Ungrouped"));
                ungroupSubitem.Tag = new ContactNodeData(accountName, account.Type, -3);
                parentMenuItem.DropDownItems.Add(ungroupSubitem);
                ungroupSubitem.Click += ungroupSubitem_Click;
            }
            int count = 0;
            foreach (IContactGroup group in device.ContactManager.Groups)
            {
                count++;
                // The counter only numbers debug log lines.
                ZALRELIN.Common.Loger.WriteLine(group.Name + " " + count.ToString(), ZALRELIN.Common.LogLevel.DEBUG);
                if (accountName == group.AccountName)
                {
                    ToolStripMenuItem groupSubitem = new ToolStripMenuItem(group.Name);
                    groupSubitem.Tag = new ContactNodeData(account.Name, account.Type, group.Id);
                    groupSubitem.Click += groupSubitem_Click;
                    parentMenuItem.DropDownItems.Add(groupSubitem);
                }
            }
            if (parentMenuItem.DropDownItems.Count > 1)
            {
                ToolStripSeparator separator = new ToolStripSeparator();
                // Inserted at index 1, after the first entry. When Ungrouped is left out, it falls
                // between the first two groups.
                parentMenuItem.DropDownItems.Insert(1, separator);
            }
            bool canAdd = false;
            foreach (IContactAccount item in device.ContactManager.Accounts)
            {
                if (item.Name == accountName && item.CanAdd)
                {
                    canAdd = true;
                    break;
                }
            }
            // The non-short-circuit & gives the same result here, since both operands are plain
            // values.
            if (parentMenuItem.DropDownItems.Count > 0 & canAdd)
            {
                ToolStripSeparator separator1 = new ToolStripSeparator();
                parentMenuItem.DropDownItems.Add(separator1);
            }
            if (canAdd)
            {
                ToolStripMenuItem newGroupSubitem = new ToolStripMenuItem(ML.GetText("ContactInfo.NewGroup", "Create New group"));
                // The Tag holds the account name, which newGroupSubitem_Click uses to find the
                // account node.
                newGroupSubitem.Tag = accountName;
                newGroupSubitem.Click += newGroupSubitem_Click;
                parentMenuItem.DropDownItems.Add(newGroupSubitem);
            }
        }

        /// <summary>
        /// With no accounts, one flat list comes from AddGroupItems with no account. Otherwise
        /// there is one submenu per named account; on iOS, only the selected contact's account is
        /// included. Any exception is swallowed, leaving the menu partly built.
        /// </summary>
        private void LoadAddToGroupSubMenuAndroid()
        {
            try
            {
                addToGroup.DropDownItems.Clear();
                if (device.ContactManager.Accounts.Count == 0)
                {
                    AddGroupItems(addToGroup, null, null);
                }
                else
                {
                    IContact contact = (lvContacts.SelectedItem as ContactListItem).Contact;
                    foreach (IContactAccount account in device.ContactManager.Accounts)
                    {
                        if (MainForm.CurrentIsIOS && account.Name != contact.AccountName)
                        {
                            continue;
                        }
                        if (string.IsNullOrEmpty(account.Name))
                        {
                            continue;
                        }
                        ToolStripMenuItem accountSubitem = new ToolStripMenuItem(account.Name);
                        accountSubitem.Tag = account;
                        AddGroupItems(accountSubitem, account.Name, account.Type);
                        addToGroup.DropDownItems.Add(accountSubitem);
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Builds the entries for one account: Favorites outside iOS, Ungrouped unless the view is
        /// this account's Ungrouped node, a separator, then the matching groups. A null accountName
        /// takes groups whose account is not a known one. A trailing separator and New group
        /// follow. On iOS, with Ungrouped and one group, the count is 3, so no trailing separator
        /// is added.
        /// </summary>
        private void AddGroupItems(ToolStripMenuItem accountSubitem, string accountName, string accountType)
        {
            if (!MainForm.CurrentIsIOS)
            {
                //favorite
                ToolStripMenuItem favoriteSubitem = new ToolStripMenuItem(ML.GetText("ContactInfo.FavourContacts", "Favorites"));
                favoriteSubitem.Tag = new ContactNodeData(accountName, accountType, -2);
                accountSubitem.DropDownItems.Add(favoriteSubitem);
                favoriteSubitem.Click += favoriteSubitem_Click;
            }
            bool addUngroupedItem = true;
            if (resNode is IGroupNode)
            {
                IGroupNode groupNode = resNode as IGroupNode;
                if (groupNode.GroupID == -3 &&
                    groupNode.Account.Name == accountName && groupNode.Account.Type == accountType)
                {
                    addUngroupedItem = false;
                }
            }
            if (addUngroupedItem)
            {
                ToolStripMenuItem ungroupSubitem = new ToolStripMenuItem(ML.GetText("ContactInfo.Ungrouped", "Ungrouped"));
                ungroupSubitem.Tag = new ContactNodeData(accountName, accountType, -3);
                accountSubitem.DropDownItems.Add(ungroupSubitem);
                ungroupSubitem.Click += ungroupSubitem_Click;
            }

            ToolStripSeparator separator = new ToolStripSeparator();
            accountSubitem.DropDownItems.Add(separator);

            //group
            foreach (IContactGroup group in device.ContactManager.Groups)
            {
                if (group.AccountName == accountName || 
                    (accountName == null && !IsAccountExists(group.AccountName)))
                {
                    ToolStripMenuItem groupSubitem = new ToolStripMenuItem(group.Name);
                    groupSubitem.Tag = new ContactNodeData(group.AccountName, group.AccountType, group.Id);
                    groupSubitem.Click += groupSubitem_Click;
                    accountSubitem.DropDownItems.Add(groupSubitem);
                }
            }
            if (accountSubitem.DropDownItems.Count > 3)
            {
                ToolStripSeparator separator1 = new ToolStripSeparator();
                accountSubitem.DropDownItems.Add(separator1);
            }
            if (accountName != null)
            {
                ToolStripMenuItem newGroupSubitem = new ToolStripMenuItem(ML.GetText("ContactInfo.NewGroup", "Create New group"));
                newGroupSubitem.Tag = accountName;
                newGroupSubitem.Click += newGroupSubitem_Click;
                accountSubitem.DropDownItems.Add(newGroupSubitem);
            }
        }

        /// <summary>
        /// Matches by name only, ignoring account type.
        /// </summary>
        private bool IsAccountExists(string accountName)
        {
            bool exists = false;
            foreach (var account in device.ContactManager.Accounts)
            {
                if(account.Name == accountName)
                {
                    exists = true;
                    break;
                }
            }
            return exists;
        }

        /// <summary>
        /// A ticked Ungrouped entry does nothing. Otherwise the selected contacts are moved to the
        /// -3 target, which clears their groups.
        /// </summary>
        private void ungroupSubitem_Click(object sender, EventArgs e)
        {
            ToolStripMenuItem item = (sender as ToolStripMenuItem);
            if (!item.Checked)
            {
                List<IContact> contacts = new List<IContact>(lvContacts.SelectedItems.Count);
                foreach (ContactListItem listItem in lvContacts.SelectedItems)
                {
                    contacts.Add(listItem.Contact);
                }
                MoveToGroup(contacts.ToArray(), item.Tag as ContactNodeData);
            }
        }

        /// <summary>
        /// Toggles favorites. A ticked entry clears Favorited on the selected contacts, and an
        /// unticked one sets it through MoveToGroup.
        /// </summary>
        private void favoriteSubitem_Click(object sender, EventArgs e)
        {
            ToolStripMenuItem item = (sender as ToolStripMenuItem);

            if (item.Checked)
            {
                RemoveFromGroup(-2);
            }
            else
            {                
                List<IContact> contacts = new List<IContact>(lvContacts.SelectedItems.Count);
                foreach (ContactListItem listItem in lvContacts.SelectedItems)
                {
                    contacts.Add(listItem.Contact);
                }
                MoveToGroup(contacts.ToArray(), item.Tag as ContactNodeData);
            }
        }

        /// <summary>
        /// Finds the account node whose name matches the Tag, ignoring case, or else uses the root.
        /// It saves the selected contacts as pending and starts group creation. The pending
        /// contacts are moved once the group's save completes, or dropped if creation fails.
        /// </summary>
        private void newGroupSubitem_Click(object sender, EventArgs e)
        {
            ToolStripMenuItem item = (sender as ToolStripMenuItem);
            string accountName = null;
            IResNode parentNode = null;
            if (item.Tag != null)
            {
                accountName = item.Tag.ToString();
                foreach (IResNode node in contactNode.Nodes)
                {
                    if (node is IGroupNode)
                    {
                        continue;
                    }
                    if (node is IAccountNode)
                    {
                        if ((node as AccountNode).Account.Name.Equals(accountName, StringComparison.OrdinalIgnoreCase))
                        {
                            parentNode = node;
                            break;
                        }
                    }
                }
            }
            if(parentNode == null)
            {
                parentNode = contactNode;
            }

            if (lvContacts.SelectedItems.Count > 0)
            {
                List<IContact> contacts = new List<IContact>(lvContacts.SelectedItems.Count);
                foreach (ContactListItem listItem in lvContacts.SelectedItems)
                {
                    contacts.Add(listItem.Contact);
                }
                contactsNeedsToMoveToGroup = contacts.ToArray();
            }
            if (!DoAddNewGroup(parentNode as GCustomTreeNode))
            {
                contactsNeedsToMoveToGroup = null;
                return;
            }
        }

        /// <summary>
        /// Moves the selection into an unticked group, or removes it from a ticked one.
        /// </summary>
        private void groupSubitem_Click(object sender, EventArgs e)
        {
            ToolStripMenuItem item = (sender as ToolStripMenuItem);
            ContactNodeData nodeData = item.Tag as ContactNodeData;
            if (lvContacts.SelectedItems.Count > 0)
            {
                if (!item.Checked)
                {
                    List<IContact> contacts = new List<IContact>(lvContacts.SelectedItems.Count);
                    foreach (ContactListItem listItem in lvContacts.SelectedItems)
                    {
                        contacts.Add(listItem.Contact);
                    }
                    MoveToGroup(contacts.ToArray(), nodeData);
                }
                else
                {
                    RemoveFromGroup(nodeData.GroupID);
                }
            }
        }

        /// <summary>
        /// Posted with SafeBeginInvoke, so removal happens after the current handler returns. It
        /// removes the first row holding this same contact reference, scanning from the end.
        /// </summary>
        private void RemoveSpecialContact(IContact contact)
        {
            this.SafeBeginInvoke(delegate
                {
                    for (int i = lvContacts.Items.Count - 1; i > -1; i--)
                    {
                        ContactListItem item = (lvContacts.Items[i] as ContactListItem);
                        if (contact == item.Contact)
                        {
                            lvContacts.Items.Remove(item);
                            break;
                        }
                    }
                });
        }

        /// <summary>
        /// Removes the selected contacts from the group of the node being viewed.
        /// </summary>
        private void tsmRemoveFromGroup_Click(object sender, EventArgs e)
        {
            if(selectedNodeData != null)
            {
                RemoveFromGroup(selectedNodeData.GroupID);
            }
        }

        /// <summary>
        /// -2 clears Favorited. Any other id deletes the contact's first membership entry for that
        /// group. Everything is saved in one call, with the id as user state. The overlay is hidden
        /// only by the success callback.
        /// </summary>
        private void RemoveFromGroup(int groupID)
        {
            if (groupID == -2)
            {
                foreach (ContactListItem item in lvContacts.SelectedItems)
                {
                    item.Contact.BeginEdit();
                    item.Contact.Favorited = false;
                    item.Contact.EndEdit();
                }
            }
            else
            {
                foreach (ContactListItem item in lvContacts.SelectedItems)
                {
                    foreach (IContactGroupProperty group in item.Contact.Groups)
                    {
                        if (group.GroupId == groupID)
                        {
                            group.Delete();
                            break;
                        }
                    }
                }
            }
            infoMainPage.ShowShadowWindow(true);
            IAsyncTask task = device.ContactManager.Contacts.Save(RemoveFromGroupCompleted, groupID);
            if (task != null)
            {
                task.ProgressChanged += infoMainPage.task_ProgressChanged;
            }
        }

        private void RemoveFromGroupCompleted(object sender, SyncCompletedEventArgs e)
        {
            if (e.Result == SyncResult.Succeeded)
            {
                this.SafeInvoke(OnRemoveFromGroupCompleted, e.UserState);
            }
        }
        
        /// <summary>
        /// Clears the editor when the removal was from the viewed group, otherwise refreshes it.
        /// Walking the selection backwards, it removes rows whose contact is no longer in the
        /// viewed group and redraws the rest, with the selection handler detached.
        /// </summary>
        private void OnRemoveFromGroupCompleted(object obj)
        {
            if (obj != null)
            {
                int deletedGroupID = (int)obj;
                if (selectedNodeData.GroupID == deletedGroupID)
                {
                    contactEditor.RefreshView(null);
                }
                else
                {
                    contactEditor.RefreshView(contactEditor.Contact);
                }
            }
            else
            {
                contactEditor.RefreshView(null);
            }
            lvContacts.BeginUpdate();
            lvContacts.SelectedIndexChanged -= lvContacts_SelectedIndexChanged;
            for (int i = lvContacts.SelectedItems.Count - 1; i >= 0; i--)
            {
                ContactListItem item = lvContacts.SelectedItems[i] as ContactListItem;
                if (!item.Contact.Groups.Contains(selectedNodeData.GroupID))
                {
                    lvContacts.Items.Remove(lvContacts.SelectedItems[i]);
                }
                else
                {
                    item.RefreshContactInfo();
                }
            }
            lvContacts.SelectedIndexChanged += lvContacts_SelectedIndexChanged;
            lvContacts.EndUpdate();
            infoMainPage.ShowShadowWindow(false);
        }

        private void miDeleteContact_Click(object sender, EventArgs e)
        {
            GACollectHelper.CollectDataByPlatfrom("Contact1", "ContactDelete0", null, device);
            DeleteContact();
        }

        private void miEditContact_Click(object sender, System.EventArgs e)
        {
            EditContact();
        }
        #endregion

        #region 联系人导入
        /// <summary>
        /// Each import path works the same way: CanImport, then telemetry, then the import form.
        /// The view refreshes only when the form's static ImportedCount is not zero.
        /// </summary>
        private void ImportFromVCard()
        {
            if (!CanImport("Contacts_fromVcard"))
            {
                return;
            }
            GACollectHelper.CollectDataByPlatfrom("Contact1", "ContactImport0", "VCard", device);
            ImportContactForm.ImportVCard(device, this);
            if (ImportContactForm.ImportedCount != 0)
            {
                RefreshImportData();
            }
        }

        /// <summary>
        /// Menu imports pass no path. A file drop passes the dropped file's path.
        /// </summary>
        private void ImportFromCSV(string csvPath = "")
        {
            if (!CanImport("Contacts_fromCSV"))
            {
                return;
            }
            GACollectHelper.CollectDataByPlatfrom("Contact1", "ContactImport0", "CSV", device);
            ImportContactForm.ImportCsv(device, this, csvPath);
            if (ImportContactForm.ImportedCount != 0)
            {
                RefreshImportData();
            }
        }

        /// <summary>
        /// Same flow as the other imports, through OutlookImportForm.ImportFromOutlookExpress.
        /// </summary>
        private void ImportFromWinAddress()
        {
            if (!CanImport("Contacts_fromWAB"))
            {
                return;
            }
            GACollectHelper.CollectDataByPlatfrom("Contact1", "ContactImport0", "WindowsAddress", device);
            OutlookImportForm.ImportFromOutlookExpress(device, this);
            if (OutlookImportForm.ImportedCount != 0)
            {
                RefreshImportData();
            }
        }

        /// <summary>
        /// Same flow, through OutlookImportForm.ImportFromOutlook.
        /// </summary>
        private void ImportFromOutlook()
        {
            if (!CanImport("Contacts_fromOutlook"))
            {
                return;
            }
            GACollectHelper.CollectDataByPlatfrom("Contact1", "ContactImport0", "Outlook", device);
            OutlookImportForm.ImportFromOutlook(device, this);
            if (OutlookImportForm.ImportedCount != 0)
            {
                RefreshImportData();
            }
        }

        /// <summary>
        /// Registered installs always pass and leave MaxImportCount at -1. Otherwise TryOperation
        /// is asked for int.MaxValue and reports the remaining allowance in left. With left 20,
        /// MaxImportCount becomes 20 and the import goes ahead. With left 0, or when TryOperation
        /// fails, it does not.
        /// </summary>
        private bool CanImport(string sourceTag)
        {
            int left = 0;
            MaxImportCount = -1;
            if (!ZALRELIN.UI.Main.RegisterHelper.Registered)
            {
                if (ZALRELIN.UI.Main.RegisterHelper.TryOperation(ZALRELIN.UI.Main.RegisterHelper.GetCurrentKey("Information"), int.MaxValue, out left, this, device.Connection.DeviceInfo.OSPlatform, sourceTag, Syromex.Common.Register.TransferLimitedType.Partitial_Product))
                {
                    MaxImportCount = left;
                    return left > 0;
                }
                return false;
            }
            return true;
        }

        /// <summary>
        /// Reset to -1 at every CanImport call. It holds the remaining allowance only after an
        /// unregistered check succeeds.
        /// </summary>
        public static int MaxImportCount = -1;

        /// <summary>
        /// Points the selection data at the configured import account, or at the Other text with an
        /// empty type, with GroupID -1 so an account node rather than a group is restored. It
        /// clears the search bar and every node's stored search, blocks the UI thread for 500 ms,
        /// then calls LoadContact without force.
        /// </summary>
        private void RefreshImportData()
        {
            if (!string.IsNullOrEmpty(TGConfig.AppConfig.Contacts.ImportAccountName))
            {
                selectedNodeData = new ContactNodeData(TGConfig.AppConfig.Contacts.ImportAccountName, TGConfig.AppConfig.Contacts.ImportAccountType, -1);
            }
            else
            {
                selectedNodeData = new ContactNodeData(ML.GetText("INF_Other", "Other"), string.Empty, -1);
            }
            searchBar.SearchTextChanged -= searchBar_SearchTextChanged;
            searchBar.Text = string.Empty;
            searchBar.SearchTextChanged += searchBar_SearchTextChanged;
            ClearAllSearchText(contactNode);
            System.Threading.Thread.Sleep(500);
            LoadContact();        
        }

        /// <summary>
        /// The stored search text lives in each node's Tag. It is cleared recursively, depth-first.
        /// </summary>
        private void ClearAllSearchText(ResNode node)
        {
            if (node == null)
            {
                return;
            }
            if (node.Tag != null)
            {
                node.Tag = null;
            }
            foreach(ResNode tmpNode in node.Nodes)
            {
                ClearAllSearchText(tmpNode);
            }
        }
        
        private void miFromVCard_Click(object sender, EventArgs e)
        {
            ImportFromVCard();
        }

        private void miFromCSVFile_Click(object sender, EventArgs e)
        {
            ImportFromCSV();
        }

        private void miFromWinAddress_Click(object sender, EventArgs e)
        {
            ImportFromWinAddress();
        }

        private void miFromOutlook_Click(object sender, EventArgs e)
        {
            ImportFromOutlook();
        }

        #endregion

        #region 联系人导出
        
        /// <summary>
        /// Returns nothing when the selection is empty or TryOperation fails. Otherwise it keeps
        /// selected contacts in list order, up to the remaining allowance: with 50 selected and
        /// left 20, the first 20 come back.
        /// </summary>
        private IContact[] GetSelectedContacts(string sourceTag, bool checkRegister = true)
        {
            List<IContact> cnts = new List<IContact>();
            if (lvContacts.SelectedItems == null || lvContacts.SelectedItems.Count == 0)
            {
                return cnts.ToArray();
            }
            IContact[] mediaFiles = new IContact[lvContacts.SelectedItems.Count];
            for (int i = 0; i < lvContacts.SelectedItems.Count; i++)
            {
                mediaFiles[i] = (lvContacts.SelectedItems[i] as ContactListItem).Contact;
            }

            int left = 0;

            if (ZALRELIN.UI.Main.RegisterHelper.TryOperation(ZALRELIN.UI.Main.RegisterHelper.GetCurrentKey("Information"), mediaFiles.Length, out left, this, device.Connection.DeviceInfo.OSPlatform, sourceTag, Syromex.Common.Register.TransferLimitedType.Partitial_Product))
            {
                int count = 0;
                foreach (IContact cnt in mediaFiles)
                {
                    if (count >= left || left == 0)
                    {
                        break;
                    }
                    cnts.Add(cnt);
                    count++;
                }
            }
            return cnts.ToArray();
        }

        /// <summary>
        /// Runs through SafeInvoke because it also serves as the drag DropCallBack. The menu passes
        /// an empty directory.
        /// </summary>
        private void ExportToVCard(string dir)
        {
            this.SafeInvoke(() =>
            {
                GACollectHelper.CollectDataByPlatfrom("Contact1", "ContactExport0", "VCard", device);
                IContact[] contacts = GetSelectedContacts("Contacts_ExportVCard");
                if (contacts == null || contacts.Length == 0)
                {
                    return;
                }
                ExportContactForm.ExportToVcard(device, dir, contacts, true, this);
            });
        }

        /// <summary>
        /// The device submenu and separator3 show only when other devices exist. The list is
        /// rebuilt each time, keeping devices with the ContactManager capability, so the submenu
        /// can be visible yet empty. The loop variable hides the page's device field.
        /// </summary>
        private void AddOtherDevices(ToolStripMenuItem deviceMenuItem)
        {
            List<IMobileDevice> list = OtherUsableDevices();
            deviceMenuItem.Visible = list.Count != 0;
            separator3.Visible = list.Count != 0;
            if (list.Count != 0)
            {
                deviceMenuItem.DropDownItems.Clear();
                foreach (IMobileDevice device in list)
                {
                    if ((device.Capacitabilities & MobileDeviceCaps.ContactManager) == MobileDeviceCaps.ContactManager)
                    {
                        ToolStripMenuItem item = new ToolStripMenuItem(device.DeviceInfo.DisplayName);
                        item.Tag = device;
                        item.Click += miExportToDevice_Click;
                        deviceMenuItem.DropDownItems.Add(item);
                    }
                }
            }
        }

        /// <summary>
        /// An offline target gets the connect dialog, which may replace destDevice, and the export
        /// stops if it is still offline. The main form then refreshes the target's Information
        /// page.
        /// </summary>
        private void ExportToDevice(IMobileDevice destDevice)
        {
            if (destDevice == null)
            {
                return;
            }
            if (!destDevice.Connection.IsOnline)
            {
                if (!ConnectForm.ShowConnect(this, ref destDevice))
                    return;
                if (!destDevice.Connection.IsOnline)
                    return;
            }
            IContact[] contacts = GetSelectedContacts("Contacts_ExportDevice", false);
            if (contacts == null || contacts.Length == 0)
                return;
            using (ExportToDeviceForm form = new ExportToDeviceForm(contacts, device, destDevice))
            {
                form.ShowDialog(this);
                Program.MainForm.RefreshData(destDevice, PageType.Information);
            }
        }

        /// <summary>
        /// The device list is rebuilt every time the export menu opens.
        /// </summary>
        private void exportMenu_Opening(object sender, System.ComponentModel.CancelEventArgs e)
        {
            AddOtherDevices(miExportDevice);
        }

        private void miExportvCard_Click(object sender, EventArgs e)
        {
            ExportToVCard(string.Empty);
        }

        /// <summary>
        /// CSV export runs only when the allowance left at least one contact.
        /// </summary>
        private void miExportCSV_Click(object sender, EventArgs e)
        {
            GACollectHelper.CollectDataByPlatfrom("Contact1", "ContactExport0", "CSV", device);
            List<IContact> vcfFilePath = new List<IContact>(GetSelectedContacts("Contacts_ExportCSV"));

            if (vcfFilePath.Count != 0)
            {
                ExportContactForm.ExportToCSV(vcfFilePath, device, this);
            }        
        }

        /// <summary>
        /// Export to the Windows address book, using the same selection allowance.
        /// </summary>
        private void miExportWinAddress_Click(object sender, EventArgs e)
        {
            GACollectHelper.CollectDataByPlatfrom("Contact1", "ContactExport0", "WindowsAddress", device);
            IContact[] contacts = GetSelectedContacts("Contacts_ExportWAB");
            if (contacts == null || contacts.Length == 0)
            {
                return;
            }
            ExportContactForm.ExportToOutlook(device, ImportExportTypes.OutLookExpress, ExportDetailType.ExportToAddressBook, contacts, this);
        }

        /// <summary>
        /// Export through the OutlookOffice import/export type, using the same selection allowance.
        /// </summary>
        private void miExportOutlook_Click(object sender, EventArgs e)
        {
            GACollectHelper.CollectDataByPlatfrom("Contact1", "ContactExport0", "Outlook", device);
            IContact[] contacts = GetSelectedContacts("Contacts_ExportOutlook");
            if (contacts == null || contacts.Length == 0)
            {
                return;
            }
            ExportContactForm.ExportToOutlook(device, ImportExportTypes.OutLookOffice, ExportDetailType.OutlookExpress, contacts, this);
        }

        private void miExportToDevice_Click(object sender, EventArgs e)
        {
            GACollectHelper.CollectDataByPlatfrom("Contact1", "ContactExport0", "OtherDevice", device);
            // The target device comes from the Tag set in AddOtherDevices.
            ExportToDevice((sender as ToolStripMenuItem).Tag as IMobileDevice);
        }

        /// <summary>
        /// The direction picks the key names. Both collectors get the state and the source or
        /// target type. The second collector's keys are prefixed with the platform of
        /// MainForm.CurrentDevice, and a key with a null value marks the event itself.
        /// </summary>
        public static void CollectImportData(bool import, string state, ImportExportTypes importType)
        {
            string codeKey = import ? "ContactImport_Complete" : "ContactExport_Complete";
            string stateCode = import ? "ContactImport_State" : "ContactExport_State";
            string importCode = import ? "ContactImport_From" : "ContactExport_To";
            var strDevice = GACollectHelper.GetDevicePlatform(MainForm.CurrentDevice);

            SimpleDataCollectHelper.CollectExpData(codeKey, new KeyValuePair<string, string>[] 
            {
                SimpleDataCollectHelper.GetKeyValuePair(stateCode, state),
                SimpleDataCollectHelper.GetKeyValuePair(importCode, importType.ToString())
            });

            Dictionary<string, string> trackingArgs = new Dictionary<string, string>();
            trackingArgs.Add(strDevice + (import ? "ContactImport" : "ContactExport"), null);
            trackingArgs.Add(strDevice + (import ? "ContactImport_State" : "ContactExport_State"), state);
            trackingArgs.Add(strDevice + (import ? "ContactImport_From" : "ContactExport_To"), importType.ToString());
            GACollectHelper.CollectDataByThread(strDevice + "Contact", trackingArgs);
        }
        #endregion

        #region 组件

        /// <summary>
        /// Container that owns the three context menus so they are disposed with the page.
        /// </summary>
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Attached as lvContacts' ContextMenuStrip. contactMenu_Opening decides which items show
        /// each time it opens.
        /// </summary>
        private ContextMenuStrip contactMenu;
        /// <summary>
        /// Its dropdown is rebuilt on every contactMenu opening by the iOS or Android builder.
        /// </summary>
        private ToolStripMenuItem addToGroup;
        private ToolStripMenuItem miEditContact;
        private ToolStripMenuItem miDeleteContact;
        private GPanel pnlContact;
        /// <summary>
        /// Multi-extended selection with check boxes in check box select mode. Column 0 is the
        /// check box column, which the sort handler ignores.
        /// </summary>
        private GCustomListView lvContacts;
        /// <summary>
        /// Uses exportMenu as its dropdown, so the same export entries open from the toolbar and
        /// the context menu.
        /// </summary>
        private ToolStripMenuItem miExport;
        /// <summary>
        /// The select-all box. UpdateContactAllCheckState sets it to Unchecked, Checked or
        /// Indeterminate.
        /// </summary>
        private GCheckBox cbSelect;
        private GPanel pnlStatus;
        private GLabel lblStatus;
        private ContextMenuStrip importMenu;
        private ToolStripMenuItem tsmRemoveFromGroup;
        /// <summary>
        /// Hidden by LoadAddToGroupSubMenuIOS together with addToGroup when no PhoneAccount contact
        /// is selected.
        /// </summary>
        private ToolStripSeparator separator1;
        private ToolStripSeparator separator2;
        private GHeaderItem nameColumn;
        private GHeaderItem checkboxColumn;
        private ContextMenuStrip exportMenu;
        private ToolStripMenuItem miExportvCard;
        private ToolStripMenuItem miExportCSV;
        private GPanel pnlContactView;
        protected GPanel pnlTop;
        protected GButton btnNew;
        protected GButton btnImport;
        protected GButton btnExport;
        protected GButton btnDelete;
        /// <summary>
        /// Its SearchTextChanged handler is detached whenever the text is cleared by code, so
        /// clearing does not run a search.
        /// </summary>
        protected SearchControl searchBar;
        protected GButton btnMerge;
        protected GButton btnRefresh;
        /// <summary>
        /// Shown by UpdateUIStatus only when the loaded list holds no rows.
        /// </summary>
        private EmptyControl emptyControl;
        private GHeaderItem phoneColumn;
        /// <summary>
        /// Public side editor. The page sets its GroupID and ReloadGroup and handles its Save
        /// event.
        /// </summary>
        public ContactEditorControl contactEditor;
        private ToolStripMenuItem miFromVCard;
        private ToolStripMenuItem miFromCSVFile;
        private ToolStripMenuItem miFromOutlook;
        private ToolStripMenuItem miExportWinAddress;
        private ToolStripMenuItem miExportOutlook;
        private ToolStripMenuItem miExportDevice;
        /// <summary>
        /// Shown or hidden together with miExportDevice, depending on other devices.
        /// </summary>
        private ToolStripSeparator separator3;
        private ToolStripMenuItem miFromWinAddress;

        /// <summary>
        /// Creates and configures every control, then attaches the handlers the rest of the page
        /// relies on: the list events, contactEditor.Save, searchBar.SearchTextChanged, the menu
        /// Opening events and LanguageChanged. Several methods detach and re-attach some of these
        /// temporarily. Layout is suspended for the whole setup and resumed at the end.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            importMenu = new ContextMenuStrip(components);
            miFromVCard = new ToolStripMenuItem();
            miFromCSVFile = new ToolStripMenuItem();
            miFromWinAddress = new ToolStripMenuItem();
            miFromOutlook = new ToolStripMenuItem();
            exportMenu = new ContextMenuStrip(components);
            miExportvCard = new ToolStripMenuItem();
            miExportCSV = new ToolStripMenuItem();
            miExportWinAddress = new ToolStripMenuItem();
            miExportOutlook = new ToolStripMenuItem();
            separator3 = new ToolStripSeparator();
            miExportDevice = new ToolStripMenuItem();
            miExport = new ToolStripMenuItem();
            pnlContact = new GPanel();
            contactEditor = new ContactEditorControl();
            pnlContactView = new GPanel();
            lvContacts = new GCustomListView();
            checkboxColumn = new GHeaderItem();
            nameColumn = new GHeaderItem();
            phoneColumn = new GHeaderItem();
            contactMenu = new ContextMenuStrip(components);
            miDeleteContact = new ToolStripMenuItem();
            miEditContact = new ToolStripMenuItem();
            separator1 = new ToolStripSeparator();
            addToGroup = new ToolStripMenuItem();
            tsmRemoveFromGroup = new ToolStripMenuItem();
            separator2 = new ToolStripSeparator();
            cbSelect = new GCheckBox();
            emptyControl = new EmptyControl();
            pnlStatus = new GPanel();
            lblStatus = new GLabel();
            pnlTop = new GPanel();
            btnNew = new GButton();
            btnImport = new GButton();
            btnExport = new GButton();
            btnDelete = new GButton();
            searchBar = new SearchControl();
            btnMerge = new GButton();
            btnRefresh = new GButton();
            importMenu.SuspendLayout();
            exportMenu.SuspendLayout();
            pnlContact.SuspendLayout();
            pnlContactView.SuspendLayout();
            contactMenu.SuspendLayout();
            pnlStatus.SuspendLayout();
            pnlTop.SuspendLayout();
            SuspendLayout();
            // 
            // importMenu
            // 
            importMenu.Items.AddRange(new ToolStripItem[] { miFromCSVFile });
            importMenu.Name = "moreMenu";
            importMenu.ShowImageMargin = false;
            importMenu.Size = new Size(225, 92);
            // 
            // miFromVCard
            // 
            miFromVCard.Name = "miFromVCard";
            miFromVCard.Size = new Size(224, 22);
            miFromVCard.Text = "from VCard File";
            miFromVCard.Click += miFromVCard_Click;
            // 
            // miFromCSVFile
            // 
            miFromCSVFile.Name = "miFromCSVFile";
            miFromCSVFile.Size = new Size(224, 22);
            miFromCSVFile.Text = "from CSV File";
            miFromCSVFile.Click += miFromCSVFile_Click;
            // 
            // miFromWinAddress
            // 
            miFromWinAddress.Name = "miFromWinAddress";
            miFromWinAddress.Size = new Size(224, 22);
            miFromWinAddress.Text = "from Windows Address Book";
            miFromWinAddress.Click += miFromWinAddress_Click;
            // 
            // miFromOutlook
            // 
            miFromOutlook.Name = "miFromOutlook";
            miFromOutlook.Size = new Size(224, 22);
            miFromOutlook.Text = "form Outlook2010/2013/2016";
            miFromOutlook.Click += miFromOutlook_Click;
            // 
            // exportMenu
            // 
            exportMenu.Items.AddRange(new ToolStripItem[] { miExportCSV, separator3, miExportDevice });
            exportMenu.Name = "moreMenu";
            exportMenu.ShowImageMargin = false;
            exportMenu.Size = new Size(213, 120);
            exportMenu.Opening += exportMenu_Opening;
            // 
            // miExportvCard
            // 
            miExportvCard.Name = "miExportvCard";
            miExportvCard.Size = new Size(212, 22);
            miExportvCard.Text = "to vCard File";
            miExportvCard.Click += miExportvCard_Click;
            // 
            // miExportCSV
            // 
            miExportCSV.Name = "miExportCSV";
            miExportCSV.Size = new Size(212, 22);
            miExportCSV.Text = "to CSV File";
            miExportCSV.Click += miExportCSV_Click;
            // 
            // miExportWinAddress
            // 
            miExportWinAddress.Name = "miExportWinAddress";
            miExportWinAddress.Size = new Size(212, 22);
            miExportWinAddress.Text = "to Windows Address Book";
            miExportWinAddress.Click += miExportWinAddress_Click;
            // 
            // miExportOutlook
            // 
            miExportOutlook.Name = "miExportOutlook";
            miExportOutlook.Size = new Size(212, 22);
            miExportOutlook.Text = "to Outlook 2010/2013/2016";
            miExportOutlook.Click += miExportOutlook_Click;
            // 
            // separator3
            // 
            separator3.Name = "separator3";
            separator3.Size = new Size(209, 6);
            // 
            // miExportDevice
            // 
            miExportDevice.Name = "miExportDevice";
            miExportDevice.Size = new Size(212, 22);
            miExportDevice.Text = "to Device";
            // 
            // miExport
            // 
            miExport.Name = "miExport";
            miExport.Size = new Size(170, 22);
            miExport.Text = "Export";
            miExport.DropDown = exportMenu;
            // 
            // pnlContact
            // 
            pnlContact.BackgroundSkin = "EditorBG";
            pnlContact.Dock = DockStyle.Fill;
            pnlContact.DockWithMargin = true;
            pnlContact.GControls.Add(contactEditor);
            pnlContact.GControls.Add(pnlContactView);
            pnlContact.Location = new Point(0, 45);
            pnlContact.Margin = new Padding(0);
            pnlContact.MinimumSize = new Size(666, 0);
            pnlContact.Name = "pnlContact";
            pnlContact.Size = new Size(1130, 462);
            // 
            // contactEditor
            // 
            contactEditor.BackgroundSkin = "EditorBG";
            contactEditor.Dock = DockStyle.Right;
            contactEditor.GroupID = 0;
            contactEditor.Location = new Point(785, 0);
            contactEditor.Name = "contactEditor";
            contactEditor.ReloadGroup = true;
            contactEditor.Size = new Size(345, 462);
            contactEditor.TabStop = true;
            contactEditor.Save += contactEditor_Save;
            // 
            // pnlContactView
            // 
            pnlContactView.Dock = DockStyle.Fill;
            pnlContactView.GControls.Add(lvContacts);
            pnlContactView.GControls.Add(cbSelect);
            pnlContactView.GControls.Add(emptyControl);
            pnlContactView.Location = new Point(0, 0);
            pnlContactView.Margin = new Padding(10, 0, 10, 0);
            pnlContactView.MinimumSize = new Size(288, 0);
            pnlContactView.Name = "pnlContactView";
            pnlContactView.Size = new Size(785, 462);
            // 
            // lvContacts
            // 
            lvContacts.AllowDrop = true;
            lvContacts.BorderColor = Color.FromArgb(240, 240, 240);
            lvContacts.BorderStyle = BorderStyle.FixedSingle;
            lvContacts.CheckBoxes = true;
            lvContacts.CheckBoxSelectMode = true;
            lvContacts.Columns.AddRange(new GHeaderItem[] { checkboxColumn, nameColumn, phoneColumn });
            lvContacts.ContextMenuStrip = contactMenu;
            lvContacts.Dock = DockStyle.Fill;
            lvContacts.FixedItemSize = 40;
            lvContacts.FloatScrollBar = true;
            lvContacts.FullLastColumnWidth = true;
            lvContacts.HeaderHeight = 30;
            lvContacts.HighlightForeColor = SystemColors.WindowText;
            lvContacts.Location = new Point(0, 0);
            lvContacts.Name = "lvContacts";
            lvContacts.OddLineColor = Color.FromArgb(251, 251, 251);
            lvContacts.ScrollBarSize = new Size(8, 8);
            lvContacts.SelectionMode = SelectionMode.MultiExtended;
            lvContacts.ShowZebras = true;
            lvContacts.Size = new Size(785, 462);
            lvContacts.TabIndex = 10;
            lvContacts.TabStop = true;
            lvContacts.ColumnClick += lvContacts_ColumnClick;
            lvContacts.MouseDoubleClick += lvContacts_MouseDoubleClick;
            lvContacts.MouseDown += lvContacts_MouseDown;
            lvContacts.MouseEnter += lvContacts_MouseEnter;
            lvContacts.MouseLeave += lvContacts_MouseLeave;
            lvContacts.KeyDown += lvContacts_KeyDown;
            lvContacts.DragStart += lvContacts_DragStart;
            lvContacts.DragDrop += lvContacts_DragDrop;
            lvContacts.DragEnter += lvContacts_DragEnter;
            // 
            // checkboxColumn
            // 
            checkboxColumn.AllowResize = false;
            checkboxColumn.Name = "checkboxColumn";
            checkboxColumn.Width = 28;
            // 
            // nameColumn
            // 
            nameColumn.Name = "nameColumn";
            nameColumn.Text = "Name";
            nameColumn.Width = 250;
            // 
            // phoneColumn
            // 
            phoneColumn.Name = "phoneColumn";
            phoneColumn.Text = "Phone Number";
            phoneColumn.Width = 270;
            // 
            // contactMenu
            // 
            contactMenu.Items.AddRange(new ToolStripItem[] { miDeleteContact, miEditContact, separator1, addToGroup, tsmRemoveFromGroup, separator2, miExport });
            contactMenu.Name = "contactMenu";
            contactMenu.ShowImageMargin = false;
            contactMenu.Size = new Size(171, 126);
            contactMenu.Opening += contactMenu_Opening;
            // 
            // miDeleteContact
            // 
            miDeleteContact.Name = "miDeleteContact";
            miDeleteContact.Size = new Size(170, 22);
            miDeleteContact.Text = "Delete";
            miDeleteContact.Click += miDeleteContact_Click;
            // 
            // miEditContact
            // 
            miEditContact.Name = "miEditContact";
            miEditContact.Size = new Size(170, 22);
            miEditContact.Text = "Edit Contact";
            miEditContact.Click += miEditContact_Click;
            // 
            // separator1
            // 
            separator1.Name = "separator1";
            separator1.Size = new Size(167, 6);
            // 
            // addToGroup
            // 
            addToGroup.Name = "addToGroup";
            addToGroup.Size = new Size(170, 22);
            addToGroup.Text = "Move to Group";
            // 
            // tsmRemoveFromGroup
            // 
            tsmRemoveFromGroup.Name = "tsmRemoveFromGroup";
            tsmRemoveFromGroup.Size = new Size(170, 22);
            tsmRemoveFromGroup.Text = "Remove from group";
            tsmRemoveFromGroup.Click += tsmRemoveFromGroup_Click;
            // 
            // separator2
            // 
            separator2.Name = "separator2";
            separator2.Size = new Size(167, 6);
            // 
            // cbSelect
            // 
            cbSelect.AutoSize = true;
            cbSelect.Location = new Point(5, 8);
            cbSelect.Name = "cbSelect";
            cbSelect.Size = new Size(13, 13);
            cbSelect.TabStop = true;
            cbSelect.Click += cbSelect_Click;
            // 
            // emptyControl
            // 
            emptyControl.Description = "SD card is unavaliable.please install SD card firstly.";
            emptyControl.DescriptionVisible = false;
            emptyControl.Device = null;
            emptyControl.Font = new Font("Tahoma", 9F);
            emptyControl.ForeColor = Color.FromArgb(59, 59, 59);
            emptyControl.IconSkin = "ImgNoContact";
            emptyControl.Location = new Point(142, 81);
            emptyControl.Name = "emptyControl";
            emptyControl.Size = new Size(500, 300);
            emptyControl.SyncVersion = 0;
            emptyControl.TabStop = true;
            emptyControl.Title = "No Item Found";
            emptyControl.Click += emptyControl_Click;
            // 
            // pnlStatus
            // 
            pnlStatus.BackgroundSkin = "pnlStatusBk";
            pnlStatus.Dock = DockStyle.Bottom;
            pnlStatus.GControls.Add(lblStatus);
            pnlStatus.Location = new Point(0, 507);
            pnlStatus.Name = "pnlStatus";
            pnlStatus.Size = new Size(1130, 36);
            // 
            // lblStatus
            // 
            lblStatus.AutoSize = true;
            lblStatus.Dock = DockStyle.Fill;
            lblStatus.Location = new Point(0, 0);
            lblStatus.Name = "lblStatus";
            lblStatus.Size = new Size(1130, 36);
            lblStatus.Text = "no items select";
            lblStatus.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // pnlTop
            // 
            pnlTop.Dock = DockStyle.Top;
            pnlTop.GControls.Add(btnNew);
            pnlTop.GControls.Add(btnImport);
            pnlTop.GControls.Add(btnExport);
            pnlTop.GControls.Add(btnDelete);
            pnlTop.GControls.Add(searchBar);
            pnlTop.GControls.Add(btnMerge);
            pnlTop.GControls.Add(btnRefresh);
            pnlTop.Location = new Point(0, 0);
            pnlTop.Name = "pnlTop";
            pnlTop.Size = new Size(1130, 45);
            pnlTop.TabIndex = 3;
            // 
            // btnNew
            // 
            btnNew.BackgroundSkin = "btnAddIcon";
            btnNew.Font = new Font("Tahoma", 10.5F);
            btnNew.Location = new Point(20, 7);
            btnNew.Name = "btnNew";
            btnNew.Size = new Size(66, 30);
            btnNew.Click += btnNew_Click;
            // 
            // btnImport
            // 
            btnImport.BackgroundSkin = "BtnImportIcon";
            btnImport.Font = new Font("Tahoma", 10.5F);
            btnImport.Location = new Point(95, 7);
            btnImport.Name = "btnImport";
            btnImport.Size = new Size(66, 30);
            btnImport.TabIndex = 1;
            btnImport.Click += btnImport_Click;
            // 
            // btnExport
            // 
            btnExport.BackgroundSkin = "BtnExportIcon";
            btnExport.Font = new Font("Tahoma", 10.5F);
            btnExport.Location = new Point(170, 7);
            btnExport.Name = "btnExport";
            btnExport.Size = new Size(66, 30);
            btnExport.TabIndex = 2;
            btnExport.Click += btnExport_Click;
            // 
            // btnDelete
            // 
            btnDelete.BackgroundSkin = "BtnDeleteIcon";
            btnDelete.Font = new Font("Tahoma", 10.5F);
            btnDelete.Location = new Point(246, 7);
            btnDelete.Name = "btnDelete";
            btnDelete.Size = new Size(66, 30);
            btnDelete.TabIndex = 3;
            btnDelete.Click += btnDelete_Click;
            // 
            // searchBar
            // 
            searchBar.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            searchBar.BackgroundSkin = "PnlSearchNormal";
            searchBar.Device = null;
            searchBar.Font = new Font("Tahoma", 9F);
            searchBar.ForeColor = Color.FromArgb(59, 59, 59);
            searchBar.Location = new Point(974, 8);
            searchBar.Name = "searchBar";
            searchBar.PlaceHolderText = "Search";
            searchBar.ShowUpAndDownArrow = false;
            searchBar.Size = new Size(135, 29);
            searchBar.SyncVersion = 0;
            searchBar.TabStop = true;
            searchBar.SearchTextChanged += searchBar_SearchTextChanged;
            // 
            // btnMerge
            // 
            btnMerge.BackgroundSkin = "btnDuplicateIcon";
            btnMerge.Font = new Font("Tahoma", 10.5F);
            btnMerge.Location = new Point(320, 7);
            btnMerge.Name = "btnMerge";
            btnMerge.Size = new Size(66, 30);
            btnMerge.TabIndex = 15;
            btnMerge.Click += btnMerge_Click;
            // 
            // btnRefresh
            // 
            btnRefresh.BackgroundSkin = "btnRefreshIcon";
            btnRefresh.Font = new Font("Tahoma", 10.5F);
            btnRefresh.Location = new Point(395, 7);
            btnRefresh.Name = "btnRefresh";
            btnRefresh.Size = new Size(66, 30);
            btnRefresh.TabIndex = 16;
            btnRefresh.Click += btnRefresh_Click;
            // 
            // ContactPage
            // 
            AutoScaleDimensions = new SizeF(96F, 96F);
            AutoScaleMode = AutoScaleMode.Dpi;
            BackColor = Color.White;
            GControls.Add(pnlContact);
            GControls.Add(pnlStatus);
            GControls.Add(pnlTop);
            Name = "ContactPage";
            Size = new Size(1130, 543);
            LanguageChanged += ContactPage_LanguageChanged;
            importMenu.ResumeLayout(false);
            exportMenu.ResumeLayout(false);
            pnlContact.ResumeLayout(false);
            pnlContactView.ResumeLayout(false);
            pnlContactView.PerformLayout();
            contactMenu.ResumeLayout(false);
            pnlStatus.ResumeLayout(false);
            pnlStatus.PerformLayout();
            pnlTop.ResumeLayout(false);
            ResumeLayout(false);
        }
        #endregion
    }
}
