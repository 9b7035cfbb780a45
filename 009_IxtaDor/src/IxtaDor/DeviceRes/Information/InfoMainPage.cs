/*
 * Shows a device's contacts and messages as a tree with a Contacts root and an SMS root, and the
 * selected node decides what the page in resPages loads. LoadData adds both roots and selects
 * Contacts. For a device other than MainForm.CurrentDevice, it also has the first ContactPage load
 * its contacts. Each selection change rebuilds a ContactNodeData for the chosen account and group,
 * which the expand and collapse handlers then flag, and hands the node to the active IInfoPage.
 * The context menu, the Delete key and double-click send group create, rename and delete to the
 * active ContactPage. Step events from asynchronous tasks prompt for a backup password or a
 * confirmation.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ZALRELIN.Device;
using WUL.Localization;
using WUL.Ctrls;
using IxtaDor.Dialogs;
using IxtaDor.DeviceRes.Information.Contact;

namespace IxtaDor.DeviceRes.Information
{
    public class InfoMainPage : ResMainPage
    {
        /// <summary>
        /// The two root nodes are built once each by AddInfoNode, and stay null until LoadData
        /// runs.
        /// </summary>
        ResNode contactNode;
        ResNode smsNode;
        /// <summary>
        /// Starts as contactNode and is then reset on every selection change: it becomes smsNode
        /// only when the SMS root itself is selected, and contactNode for any other node, including
        /// children of the SMS root.
        /// </summary>
        ResNode lastSelectedNode;
        /// <summary>
        /// Null whenever the selected node is not an account node or its account is null; rebuilt
        /// on each selection change.
        /// </summary>
        ContactNodeData selectedNodeData;
        /// <summary>
        /// Set by a "BackupWillEncrypt" step and cleared by the next "Backup" step, so "Backup"
        /// reports "0" only for backups that never asked for a password.
        /// </summary>
        bool isBackupEncrypt = false;

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ContextMenuStrip groupMenu;
        private System.Windows.Forms.ToolStripMenuItem miNewGroup;
        private System.Windows.Forms.ToolStripMenuItem miRename;
        private System.Windows.Forms.ToolStripMenuItem miDeleteGroup;

        public InfoMainPage(IMobileDevice device):base(device, PageType.Information)
        {
            InitializeComponent();

        }

        #region Public Method

        /// <summary>
        /// Calls the base first, then adds Contacts before SMS, so the Contacts root becomes the
        /// tree's first node, which the SelectedNode getter relies on.
        /// </summary>
        public override void LoadData()
        {
            base.LoadData();
            AddInfoNode(InfoType.Contact);
            AddInfoNode(InfoType.SMS);

            contactNode.IsSelected = true;

            // The loop stops at the first ContactPage found, so at most one page is told to load,
            // and it is passed true.
            if (this.device != MainForm.CurrentDevice)
            {
                foreach (object obj in resPages.Pages)
                {
                    if (obj is ContactPage)
                    {
                        ContactPage cp = obj as ContactPage;
                        cp.LoadContact(true);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Redirects a selected root other than the tree's first node. For example, with the SMS
        /// root selected and Contacts having children, it returns Contacts' first child; with no
        /// children, it returns the SMS root itself.
        /// </summary>
        public ResNode SelectedNode
        {
            get
            {
                if (selectedNode.ParentNode == null && selectedNode != tvRes.FirstNode)
                {
                    if (tvRes.FirstNode.Nodes.Count > 0)
                    {
                        return (ResNode)tvRes.FirstNode.Nodes[0];
                    }
                    return selectedNode;
                }

                return selectedNode;
            }
        }

        public ContactNodeData SelectedNodeData
        {
            get { return selectedNodeData; }
            set { selectedNodeData = value; }
        }

        #endregion
 
        /// <summary>
        /// Guarded by the null checks, so calling it again for a type that already has a node adds
        /// no duplicate root. Only the Contacts node also becomes lastSelectedNode here.
        /// </summary>
        void AddInfoNode(InfoType infoType)
        {
            switch (infoType)
            {
                case InfoType.Contact:
                    if (contactNode == null)
                    {
                        contactNode = new InfoNode(this, ML.GetText("INF_Contacts", "Contacts"), "",infoType);

                        lastSelectedNode = contactNode;
                        tvRes.Nodes.Add(contactNode);
                    }
                    break;
                case InfoType.SMS:
                    if (smsNode == null)
                    {
                        smsNode = new InfoNode(this, ML.GetText("INF_SMS", "SMS"), "", infoType);
                        tvRes.Nodes.Add(smsNode);
                    }
                    break;
            }
        }
        #region Load Step Event
        /// <summary>
        /// Public handler for IAsyncTask step events; it passes the step to OnSafeLoadStepChanged
        /// through SafeInvoke.
        /// </summary>
        public void task_StepChanged(object sender, IAsyncTaskStepEventArgs e)
        {
            SafeInvoke(new IAsyncTaskStepEventHandler(OnSafeLoadStepChanged)
                , sender, e);
        }

        /// <summary>
        /// Marks every step as handled, including names no case matches. Answers go back to the
        /// task through e.UserValue or e.Cancel.
        /// </summary>
        private void OnSafeLoadStepChanged(object sender, IAsyncTaskStepEventArgs e)
        {
            e.Handled = true;

            switch (e.Name)
            {
                // OK in the password dialog returns the password as UserValue, and any other
                // outcome cancels the task. Both paths record the encrypted-backup statistics.
                case "BackupWillEncrypt":
                    string message = ML.GetText("INF_BackupWillEncrypt",
                        "The backup file is with encryption. Please input the password to unlock it to load data.");
                    isBackupEncrypt = true;
                    string password;
                    if (iTunesPasswordForm.ShowiTunesPassword(this, device, message, out password))
                    {
                        e.UserValue = password;
                    }
                    else
                    {
                        e.Cancel = true;
                    }
                    ZALRELIN.UI.DataCollectUtil.SimpleDataCollectHelper.NullValueCollect("ContactLoad_EncryptBackup");
                    //// google analyticse statics
                    GACollectHelper.CollectData("PC", "EncryptBackup","1");
                    break;
                // Only an Error status produces a message; any other status of this step is
                // ignored.
                case "ChangeBackupPassword":
                    if (e.Status == TaskCompletedStatus.Error)
                    {
                        MsgBox.ShowError(ML.GetText("INF_RemovePwdError", "Remove Backup Password Error."));
                    }
                    break;
                // Any answer other than OK cancels the task.
                case "FindMyiPhone":
                    DialogResult dr = MsgBox.Show(ML.GetText("INF_Transfer_IOSSMS_FindMyiPhoneError", "Find My iPhone must be disabled before transfer SMS."), MessageBoxButtons.OKCancel, MessageBoxIcon.Information);
                    if (dr != DialogResult.OK)
                    {
                        e.Cancel = true;
                    }
                    break;

                case "Backup":
                    if (!isBackupEncrypt)
                    {
                        //// google analyticse statics
                        GACollectHelper.CollectData("PC", "EncryptBackup","0");
                    }
                    else
                    {
                        isBackupEncrypt = false;
                    }
                    break;
            }
        }
        #endregion

        /// <summary>
        /// A true call adds one more subscription and a false call removes one, so calls must be
        /// paired or the handler runs more than once per change.
        /// </summary>
        public void AssignTreeSelectedNodeChangedEvent(bool assign = true)
        {
            if (assign)
            {
                this.tvRes.SelectedNodeChanged += tvRes_SelectedNodeChanged;
            }
            else
            {
                this.tvRes.SelectedNodeChanged -= tvRes_SelectedNodeChanged;
            }
        }

        /// <summary>
        /// Account nodes that are not group nodes get group ID 0. For example, a group node with
        /// GroupID 5 under an account named "A" gives ContactNodeData("A", type, 5).
        /// </summary>
        protected override void tvRes_SelectedNodeChanged(object sender, EventArgs e)
        {
            base.tvRes_SelectedNodeChanged(sender, e);

            selectedNodeData = null;
            if (selectedNode is IAccountNode)
            {
                IContactAccount contactAccount = (selectedNode as IAccountNode).Account;
                if (contactAccount != null)
                {
                    int groupId = selectedNode is IGroupNode ? (selectedNode as IGroupNode).GroupID : 0;
                    selectedNodeData = new ContactNodeData(contactAccount.Name, contactAccount.Type, groupId);
                }
            }

            lastSelectedNode = tvRes.SelectedNode == smsNode ? smsNode : contactNode;

            // Only an active page that implements IInfoPage reloads; any other page is left as it
            // is.
            GControl resPage = resPages.ActivePage;
            if (resPage is IInfoPage)
            {
                (resPage as IInfoPage).LoadData(tvRes.SelectedNode as IResNode);
            }
        }

        #region Context Menu for Contacts

        /// <summary>
        /// True only for group IDs -2 and -3. The menu, the Delete key and double-click all refuse
        /// rename and delete for these groups.
        /// </summary>
        private bool IsVirtualGroupNode(IGroupNode groupNode)
        {
            return groupNode.GroupID == -2 ||
                groupNode.GroupID == -3;
        }

        /// <summary>
        /// Uses the node under the mouse, not the selected node. The menu is cancelled for no node,
        /// a direct child of the SMS root, or the SMS root itself. The Contacts root shows only New
        /// Group. Child nodes show all three items, except that groups -2 and -3 and account nodes
        /// hide Rename and Delete. On iOS, a node whose account kind is ICloudPush cancels the
        /// menu.
        /// </summary>
        private void groupMenu_Opening(object sender, CancelEventArgs e)
        {
            GCustomTreeNode node = tvRes.GetNodeAt(PointToClient(GControl.MousePosition));
            if (node == null || (node.Level != 0 && node.ParentNode == smsNode))
            {
                e.Cancel = true;
                return;
            }

            if (node.Level == 0)
            {
                if (node == smsNode)
                {
                    e.Cancel = true;
                    return;
                }
                miNewGroup.Visible = true;
                miRename.Visible = false;
                miDeleteGroup.Visible = false;
            }
            else
            {
                miNewGroup.Visible = true;
                miRename.Visible = true;
                miDeleteGroup.Visible = true;
                if (node is IGroupNode)
                {
                    IGroupNode groupNode = node as IGroupNode;
                    if (groupNode.Account != null && MainForm.CurrentIsIOS && groupNode.Account.Kind== AccountKind.ICloudPush)
                    {
                        e.Cancel = true;
                        return;
                    }

                    if (groupNode.GroupID == -2
                        || groupNode.GroupID == -3)
                    {
                        miRename.Visible = false;
                        miDeleteGroup.Visible = false;
                    }
                }
                else if (node is IAccountNode)
                {
                    IContactAccount contactAccount = (node as IAccountNode).Account;

                    if (MainForm.CurrentIsIOS && contactAccount.Kind == AccountKind.ICloudPush)
                    {
                        e.Cancel = true;
                        return;
                    }

                    miRename.Visible = false;
                    miDeleteGroup.Visible = false;
                }
            }
        }

        /// <summary>
        /// Overwrites the designer text, so after a language change New Group reads from the
        /// "ContactInfo.NewGroup" key.
        /// </summary>
        private void InfoMainPage_LanguageChanged(object sender, EventArgs e)
        {
            miNewGroup.Text = ML.GetText("ContactInfo.NewGroup", "Create New group");
            miRename.Text = ML.GetText("INF_Rename", "Rename");
            miDeleteGroup.Text = ML.GetText("INF_Delete", "Delete");
        }

        /// <summary>
        /// The three menu handlers do nothing unless the active page is a ContactPage.
        /// </summary>
        private void miNewGroup_Click(object sender, EventArgs e)
        {
            ContactPage contactPage = resPages.ActivePage as ContactPage;
            if (contactPage != null)
                contactPage.AddNewGroup();
        }

        private void miRename_Click(object sender, EventArgs e)
        {
            ContactPage contactPage = resPages.ActivePage as ContactPage;
            if (contactPage != null)
                contactPage.RenameGroup();
        }

        private void miDeleteGroup_Click(object sender, EventArgs e)
        {
            ContactPage contactPage = resPages.ActivePage as ContactPage;
            if (contactPage != null)
                contactPage.DeleteGroup();
        }

        /// <summary>
        /// Delete acts only on a selected group node that is not -2 or -3, and reuses the menu
        /// handler, so a ContactPage must also be active.
        /// </summary>
        private void tvRes_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Delete && selectedNode is IGroupNode)
            {
                IGroupNode groupNode = selectedNode as IGroupNode;
                
                if (IsVirtualGroupNode(groupNode))
                {
                    return;
                }
                miDeleteGroup_Click(sender, e);
            }
        }

        /// <summary>
        /// Double-click acts on the selected node, not on the clicked point, and only renames
        /// non-virtual group nodes.
        /// </summary>
        private void tvRes_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            if (selectedNode is IGroupNode && !IsVirtualGroupNode(selectedNode as IGroupNode))
            {
                miRename_Click(miRename, e);
            }
        } 

        #endregion

        /// <summary>
        /// Both handlers flag the selected node's data, whichever node was actually collapsed or
        /// expanded, and do nothing while that data is null.
        /// </summary>
        private void tvRes_AfterCollapse(object sender, GCustomTreeViewEventArgs e)
        {
            if (selectedNodeData != null)
            {
                selectedNodeData.IsExpanded = false;
            }
        }

        private void tvRes_AfterExpand(object sender, GCustomTreeViewEventArgs e)
        {
            if (selectedNodeData != null)
            {
                selectedNodeData.IsExpanded = true;
            }
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();

            this.groupMenu = new System.Windows.Forms.ContextMenuStrip(this.components);

            this.miNewGroup = new System.Windows.Forms.ToolStripMenuItem();
            this.miRename = new System.Windows.Forms.ToolStripMenuItem();
            this.miDeleteGroup = new System.Windows.Forms.ToolStripMenuItem();

            ((System.ComponentModel.ISupportInitialize)(this.resPages)).BeginInit();
            this.groupMenu.SuspendLayout();

            this.SuspendLayout();

            // 
            // tvRes
            // 
            this.tvRes.AllowDrop = false;
            this.tvRes.ContextMenuStrip = this.groupMenu;
            this.tvRes.Size = new System.Drawing.Size(202, 543);
            this.tvRes.AfterCollapse += new WUL.Ctrls.GCustomTreeViewEventHandler(this.tvRes_AfterCollapse);
            this.tvRes.AfterExpand += new WUL.Ctrls.GCustomTreeViewEventHandler(this.tvRes_AfterExpand);
            this.tvRes.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.tvRes_MouseDoubleClick);
            this.tvRes.KeyDown += new System.Windows.Forms.KeyEventHandler(this.tvRes_KeyDown);

            // 
            // resPages
            // 
            this.resPages.Size = new System.Drawing.Size(928, 543);

            // 
            // contextMenuStrip1
            // 
            this.groupMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.miNewGroup,
            this.miRename,
            this.miDeleteGroup});
            this.groupMenu.Name = "contextMenuStrip1";
            this.groupMenu.ShowImageMargin = false;
            this.groupMenu.Size = new System.Drawing.Size(143, 70);
            this.groupMenu.Opening += new System.ComponentModel.CancelEventHandler(this.groupMenu_Opening);
            // 
            // miNewGroup
            // 
            this.miNewGroup.Name = "miNewGroup";
            this.miNewGroup.Size = new System.Drawing.Size(142, 22);
            this.miNewGroup.Text = "Add new group";
            this.miNewGroup.Click += new System.EventHandler(this.miNewGroup_Click);
            // 
            // miRename
            // 
            this.miRename.Name = "miRename";
            this.miRename.Size = new System.Drawing.Size(142, 22);
            this.miRename.Text = "Rename";
            this.miRename.Click += new System.EventHandler(this.miRename_Click);
            // 
            // miDeleteGroup
            // 
            this.miDeleteGroup.Name = "miDeleteGroup";
            this.miDeleteGroup.Size = new System.Drawing.Size(142, 22);
            this.miDeleteGroup.Text = "Delete";
            this.miDeleteGroup.Click += new System.EventHandler(this.miDeleteGroup_Click);

            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);

            this.Name = "InfoMainPage";
            this.Size = new System.Drawing.Size(1130, 543);
            this.LanguageChanged += new System.EventHandler(this.InfoMainPage_LanguageChanged);
            ((System.ComponentModel.ISupportInitialize)(this.resPages)).EndInit();
            this.groupMenu.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion
    }

    /// <summary>
    /// Holds the account name, type and group of the selected tree node; IsExpanded starts false
    /// and changes only through the tree's expand and collapse events.
    /// </summary>
    public class ContactNodeData
    {
        public ContactNodeData(string accountName, string accountType, int groupId)
        {
            AccountName = accountName;
            AccountType = accountType;
            GroupID = groupId;
        }

        /// <summary>
        /// For example, an account "A" of type "T" in group 3 prints "accountName: A; accountType:
        /// T; groupId: 3".
        /// </summary>
        public override string ToString()
        {
            return string.Format("accountName: {0}; accountType: {1}; groupId: {2}", AccountName, AccountType, GroupID);
        }

        public string AccountName { get; set; }

        public string AccountType { get; set; }

        public int GroupID { get; set; }

        public bool IsExpanded { get; set; }
    }
}
