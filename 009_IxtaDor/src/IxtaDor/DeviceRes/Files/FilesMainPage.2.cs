/*
 * Browses the file system of a connected mobile device inside a tree of folders and a list of
 * files. BuildItems fetches one folder's entries from the device file manager and caches them on
 * the tree node as buffer data, then hands them to ShowItems to fill the folder tree and the file
 * list. Later visits rebuild the list from that cache unless a reload is requested. Back and
 * forward navigation use two stacks of tree nodes, and the node on top of the backward stack is
 * the current folder. Search waits until the typed text has been still for a second and is started
 * from a timer tick; rename, new folder, sorting and keyboard shortcuts all work on the current
 * list.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using System.Windows.Forms;
using System.Runtime.InteropServices;

using WUL.Ctrls;
using WUL.Localization;
using ZALRELIN;
using ZALRELIN.Device;
using IxtaDor.Controls;
using IxtaDor.Util;

namespace IxtaDor.DeviceRes.Files
{
    public partial class FilesMainPage : NavigatePage
    {
        /// <summary>
        /// Loads the entries of the folder in obj and sends them to ShowItems through SafeInvoke.
        /// SelectedNode says whether ShowItems should also select the tree node. The device is
        /// queried only when reLoad is set or the node has not loaded its entries yet; otherwise
        /// the list is rebuilt from the node's cached buffer.
        /// </summary>
        private void BuildItems(object obj, bool SelectedNode)
        {
            // starttick and waitCursor are read again in ShowItems. waitCursor turns true once the
            // elapsed time reaches the system double-click time.
            starttick = Environment.TickCount;
            this.waitCursor = false;
            FolderTreeNode treeNode = obj as FolderTreeNode;
            if (treeNode != null)
            {
                List<DirOrFileItem> items = new List<DirOrFileItem>();
                //Current entire buffer.
                List<FileInfoBufferData> infos = new List<FileInfoBufferData>();
                if (this.reLoad || !treeNode.FilesDirectoriesLoaded)
                {
                    List<FolderTreeNode> newNodes = new List<FolderTreeNode>();
                    IDeviceFileInfo[] fileAndDirs = null;
                    try
                    {
                        // The marks tree node has no folder of its own on the device, so the list
                        // is just emptied.
                        if (treeNode.Name == markTreeNodeName)
                        {
                            this.lvFiles.Items.Clear();
                            return;
                        }
                        fileAndDirs = this.device.FileManager.GetFileAndDirectories(treeNode.FolderPath);
                    }
                    catch (MobileIOException)
                    {
                        // When the folder can't be read, the page disables the folder actions but
                        // still moves the selection to this node. The selection-changed handler is
                        // detached during the move so the change doesn't run the load again.
                        this.btnNewFolder.Enabled = this.btnImport.Enabled = this.btnDelete.Enabled = this.btnExport.Enabled = false;
                        this.tvFolders.SelectedNodeChanged -= new EventHandler(this.tvFolders_SelectedNodeChanged);
                        // Icon indices encode selection: the selected node shows its icon at index
                        // minus 5, and every other node shows it at the normal index. For example,
                        // a folder at 7 shows 2 while selected and goes back to 7 when the
                        // selection moves away.
                        if ((this.preSelectedNode != null) && (this.preSelectedNode.ImageIndex < 5))
                        {
                            this.preSelectedNode.ImageIndex += 5;
                        }
                        this.tvFolders.SelectedNode = treeNode;
                        this.preSelectedNode = treeNode;
                        if (this.tvFolders.SelectedNode.ImageIndex >= 5)
                        {
                            this.tvFolders.SelectedNode.ImageIndex -= 5;
                        }
                        this.tvFolders.SelectedNodeChanged += new EventHandler(this.tvFolders_SelectedNodeChanged);
                        this.lvFiles.Items.Clear();
                        return;
                    }
                    foreach (IDeviceFileInfo info in fileAndDirs)
                    {
                        // Under the Phone node, an entry named UDisk is hidden on every platform
                        // except Android.
                        if ((treeNode.Text == ML.GetText("ContactInfo.PhoneTitle", "Phone")) && 
                            (device.DeviceInfo.OSPlatform != MobilePlatformID.Android) &&
                            (info.Name == "UDisk"))
                        {
                            continue;
                        }
                        
                        if (!this.waitCursor && (((Environment.TickCount - starttick) >= SystemInformation.DoubleClickTime)))
                        {
                            this.waitCursor = true;
                        }
                        DirOrFileItem item = new DirOrFileItem(this.device, info);
                        items.Add(item);
                        FolderTreeNode childNode = null;
                        // Folders always get a child tree node. A shortcut gets one only when
                        // LoadShortCutTreeNode finds no existing node for its target. Index 7 is
                        // the unselected folder icon.
                        if (item.ItemType == FileItemType.Folder)
                        {
                            childNode = new FolderTreeNode(info.Name, info.Path, info.LastWriteTime, info.FileAttributes, "", "");
                            childNode.HasChildren = info.HasChildFolder;
                            childNode.ImageIndex = 7;
                            newNodes.Add(childNode);
                            item.TreeNode = childNode;
                        }
                        else if ((item.ItemType == FileItemType.ShortCut) && (LoadShortCutTreeNode(item.ShortCutPath) == null))
                        {
                            childNode = new FolderTreeNode(info.Name, info.Path, info.LastWriteTime, info.FileAttributes, "", "");
                            childNode.HasChildren = info.HasChildFolder;
                            childNode.ImageIndex = 7;
                            newNodes.Add(childNode);
                            item.TreeNode = childNode;
                        }
                        // Each entry goes into the cache with its child node, or with null for
                        // files and resolved shortcuts. Cached visits can then reattach the same
                        // tree nodes without creating new ones.
                        infos.Add(new FileInfoBufferData(info, childNode));
                    }
                    treeNode.BufferData = infos;
                    treeNode.FilesDirectoriesLoaded = true;
                    this.SafeInvoke(new ShowItemsDelegate(this.ShowItems), new object[] 
                    {
                        treeNode, items, newNodes, SelectedNode
                    });
                }
                else
                {
                    // This is the cached path. newNodes is passed as null, so ShowItems leaves the
                    // tree children as they are and refreshes only the list.
                    foreach (FileInfoBufferData item in treeNode.BufferData)
                    {
                        DirOrFileItem fi = new DirOrFileItem(this.device, item);
                        fi.TreeNode = item.TreeNode;
                        items.Add(fi);
                    }
                    
                    this.SafeInvoke(new ShowItemsDelegate(this.ShowItems), new object[]
                    {
                        treeNode, items, null, SelectedNode
                    });
                }
            }
        }

        /// <summary>
        /// Runs on the UI thread. It replaces the node's tree children when newNodes is given,
        /// fills and sorts the list by name, optionally selects the node, and then sets the button
        /// states. Any exception is only traced. In that case the reset of reLoad and the other
        /// flags at the end of the try block does not happen.
        /// </summary>
        private void ShowItems(FolderTreeNode treeNode, List<DirOrFileItem> items, List<FolderTreeNode> newNodes, bool SelecteTreeNode)
        {
            try
            {
                if (!this.waitCursor && (((Environment.TickCount - starttick) >= SystemInformation.DoubleClickTime)))
                {
                    this.waitCursor = true;
                }
                this.isTreeNodeFocused = true;
                if (newNodes != null)
                {
                    this.tvFolders.BeginUpdate();
                    treeNode.Nodes.Clear();
                    treeNode.HasChildren = false;
                    // Children are added only for root nodes, or when the parent is not the marks
                    // node and the node is not the UDisk node. In the other cases, HasChildren
                    // stays false, so the node can't expand.
                    if ((treeNode.Parent == null) || (treeNode.Parent.Text != ML.GetText("INF_Marks", XmlNodeName) && treeNode.Text != ML.GetText("INF_UDisk", "UDISK")))
                    {
                        treeNode.Nodes.AddRange(newNodes.ToArray());
                        treeNode.HasChildren = (newNodes.Count > 0);
                    }
                    treeNode.Nodes.Sort();
                    this.tvFolders.EndUpdate();
                }
                // The handler is detached while the list is refilled so that it doesn't run for
                // every item that is added.
                this.lvFiles.SelectedIndexChanged -= new EventHandler(this.clvFiles_SelectedIndexChanged);
                this.lvFiles.BeginUpdate();
                this.lvFiles.Items.Clear();
                this.lvFiles.Items.AddRange(items.ToArray());
                this.lvFiles.EndUpdate();

                this.lvFiles.Items.Sort(new SortFiles(false, SortColumn.Name));
                this.lvFiles.SelectedIndexChanged += new EventHandler(this.clvFiles_SelectedIndexChanged);
                this.tvFolders.SelectedNodeChanged -= new EventHandler(this.tvFolders_SelectedNodeChanged);
                if (SelecteTreeNode)
                {
                    if ((this.preSelectedNode != null) && (this.preSelectedNode.ImageIndex < 5))
                    {
                        this.preSelectedNode.ImageIndex += 5;
                    }
                    this.tvFolders.SelectedNode = treeNode;
                    this.preSelectedNode = treeNode;
                    if (this.tvFolders.SelectedNode.ImageIndex >= 5)
                    {
                        this.tvFolders.SelectedNode.ImageIndex -= 5;
                    }
                }
                this.tvFolders.SelectedNodeChanged += new EventHandler(this.tvFolders_SelectedNodeChanged);
                // On the SD card, New folder and Import are always enabled. Elsewhere they follow
                // the ReadOnly bit of the node's attributes, and CreateNewFolder sets that bit on
                // the folders it creates.
                if (IsSDCardFiles())
                {
                    this.btnNewFolder.Enabled = btnImport.Enabled = true;
                }
                else
                {
                    this.btnNewFolder.Enabled = btnImport.Enabled = ((treeNode.FileAttribute & FileAttribute.ReadOnly) == FileAttribute.ReadOnly);
                }
                // A fresh list has no selection, so Export and Delete start out disabled.
                this.btnExport.Enabled = this.btnDelete.Enabled = false;
                this.SetSelectLabelText();
                this.UseWaitCursor = false;
                this.isTreeNodeCollapse = this.reLoad = this.isTreeNodeEditing = false;
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.Write("[FilesManinPage] - ShowItems Exception: " + ex.Message);
            }
        }

        /// <summary>
        /// Shows or hides the loading overlay. The overlay is created on first use, sized to the
        /// full client area, and reused after that. Calls after the page is disposed are ignored.
        /// </summary>
        private void ShowShadowWindow(bool visible)
        {
            if (this.IsDisposed)
            {
                return;
            }
            if (visible)
            {
                if (this.loadingMask == null)
                {
                    this.loadingMask = new LoadingControl();
                    this.loadingMask.Parent = this;
                    this.loadingMask.Bounds = this.FullClientRectangle;
                }
                this.loadingMask.BringToFront();
                this.loadingMask.SetProgressBarSkin();
                this.loadingMask.Show();
            }
            else
            {
                if (this.loadingMask != null)
                {
                    this.loadingMask.Hide();
                }
            }
        }

        /// <summary>
        /// Resets the history to the current folder alone. The top of the backward stack is kept
        /// and pushed back, and the search state of every node in both stacks is cleared. The
        /// backward stack must hold at least one node, because Peek throws on an empty stack.
        /// </summary>
        private void ClearStack()
        {
            FolderTreeNode node = this.backWardStack.Peek();
            foreach (FolderTreeNode fn in backWardStack)
            {
                fn.Searched = false;
                fn.SearchKey = string.Empty;
            }
            this.backWardStack.Clear();
            foreach (FolderTreeNode fn in forWardStack)
            {
                fn.Searched = false;
                fn.SearchKey = string.Empty;
            }
            this.forWardStack.Clear();
            this.backWardStack.Push(node);
            this.btnBack.Enabled = this.btnForward.Enabled = false;
        }

        /// <summary>
        /// Runs whenever the tree selection changes, and is also called directly with null
        /// arguments after the search text is cleared. It swaps the selection icons, cancels a
        /// running search, and shows the selected folder. It also updates the mark button and
        /// pushes the folder onto the backward stack.
        /// </summary>
        private void tvFolders_SelectedNodeChanged(object sender, EventArgs e)
        {
            if (this.preSelectedNode != null)
            {
                // The previous node gets its unselected icon here, before the new node's icon is
                // moved 5 lower.
                this.preSelectedNode.ImageIndex += 5;
                this.preSelectedNode = this.tvFolders.SelectedNode;
            }
            this.preSelectedNode = this.tvFolders.SelectedNode;
            this.CollectTvClick();
            if (this.preSelectedNode.ImageIndex >= 5)
            {
                this.preSelectedNode.ImageIndex -= 5;
            }

            // The marks root has no listing, so every file action is disabled and only its name is
            // shown in the location box.
            if (this.tvFolders.SelectedNode == this.marksNode)
            {
                this.edtLocation.Text = this.marksNode.Text;
                this.lvFiles.Items.Clear();
                this.btnImport.Enabled = this.btnExport.Enabled = this.btnDelete.Enabled = this.btnNewFolder.Enabled = false;
                return;
            }
            if (this.isSearching)
            {
                this.CancelSearch(false);
            }
            this.isSearchView = false;
            this.isTreeNodeFocused = true;
            FolderTreeNode node = this.tvFolders.SelectedNode as FolderTreeNode;
            if (node == null)
            {
                return;
            }
            //Show mark tree node files.
            if (node.Parent != null && node.Parent.Name == markTreeNodeName)
            {
                node = FindTreeNode(node.RealPath, false, false, true);
            }
            if (node == null)
            {
                MsgBox.ShowError(ML.GetText("INF_FolderNotExists", "Folder or File Not Exists."));
                return;
            }
            isMarked = FindXmlNodeBySourcePath(node.FolderPath, false, FileItemType.Folder);
            if (isMarked)
            {
                this.btnMark.BackgroundSkin = "btnUnMark";
            }
            else
            {
                this.btnMark.BackgroundSkin = "btnMark";
            }
            // The top-of-stack check stops a folder from being pushed twice when it is selected
            // again, including during back and forward moves.
            if (node != this.backWardStack.Peek())
            {
                this.backWardStack.Push(node);
            }
            if (node != null)
            {
                // For a bookmark, the containing folder is shown without moving the tree
                // selection, and then the bookmarked file is selected in the list by its RealName.
                if (tvFolders.SelectedNode.Parent != null && tvFolders.SelectedNode.Parent.Name == markTreeNodeName)//Deep in mark tree node.
                {
                    this.ShowDirectoriesAndFiles(node, false);
                    FolderTreeNode markNode = this.tvFolders.SelectedNode as FolderTreeNode;
                    SelectedCurrentFile(markNode.RealName);
                }
                else
                {
                    ShowDirectoriesAndFiles(node, true);
                }
            }
            if (this.tvFolders.SelectedNode.Level > 0)
            {
                ShowNoRightPanel(true);
            }
            else
            {
                this.pnlNoRight.Visible = false;
            }
            // Back needs at least two entries because the top entry is the current folder.
            this.btnBack.Enabled = this.backWardStack.Count > 1;
            this.btnForward.Enabled = this.forWardStack.Count > 0;
            this.searchText.Text = "";
        }

        /// <summary>
        /// Selects and focuses the first list item whose text exactly matches fileName, and does
        /// nothing if no item matches.
        /// </summary>
        private void SelectedCurrentFile(string fileName)
        {
            if (this.lvFiles.Items.Count <= 0)
            {
                return;
            }
            foreach (DirOrFileItem fileItem in this.lvFiles.Items)
            {
                if (fileItem.Text == fileName)
                {
                    this.lvFiles.Focus();
                    this.lvFiles.SelectedItem = fileItem;
                    return;
                }
            }
        }

        private void tvFolders_BeforeCollapse(object sender, GTreeViewCancelEventArgs e)
        {
            this.isTreeNodeCollapse = true;
        }

        /// <summary>
        /// Loads a node's subfolders the first time it expands. Nodes tagged "All" and SD card root
        /// paths below level 1 are skipped. Loading normally runs on the thread pool, but during
        /// shortcut expansion it runs synchronously so that the children exist when the call
        /// returns.
        /// </summary>
        private void tvFolders_BeforeExpand(object sender, GTreeViewCancelEventArgs e)
        {
            FolderTreeNode node = e.Node as FolderTreeNode;
            if (node != null && node.Tag != null && ((string)node.Tag).Equals("All"))
            {
                return;
            }
            if (IsSDCardRootPath(node.FolderPath) && node.Level > 1)
            {
                return;
            }
            if (!node.SubDirsLoaded)
            {
                if (!this.isShortCutExpanding)
                {
                    ThreadPool.QueueUserWorkItem(new WaitCallback(AppendSubDirectories), node);
                }
                else
                {
                    AppendSubDirectories(node);
                }
            }
        }

        private void clvFiles_SelectedIndexChanged(object sender, EventArgs e)
        {
            // With nothing selected in the list, later operations act on the tree node, that is,
            // the current folder.
            isTreeNodeFocused = this.lvFiles.SelectedItems.Count == 0;

            OperationControl ctrl = this.CheckOperationControl(false);

            // Import stays off in both the searching state and the search-result view, but Export
            // and Delete are blocked only while a search is running.
            this.btnImport.Enabled = !(isSearching || isSearchView) && ((ctrl & OperationControl.CanImport) == OperationControl.CanImport);
            this.btnExport.Enabled = !isSearching && ((ctrl & OperationControl.CanExport) == OperationControl.CanExport);
            this.btnDelete.Enabled = !isSearching && ((ctrl & OperationControl.CanDelete) == OperationControl.CanDelete);

            SetSelectLabelText();
        }

        /// <summary>
        /// Renames the edited item on the device. An empty label means the edit produced no name,
        /// so nothing happens. A name that differs only in case, such as "Photo" to "photo", is
        /// treated as unchanged.
        /// </summary>
        private void clvFiles_AfterLabelEdit(object sender, LabelEditEventArgs e)
        {
            if (string.IsNullOrEmpty(e.Label))
            {
                return;
            }

            string nName = e.Label.Trim();

            DirOrFileItem renameItem = this.lvFiles.Items[e.Item] as DirOrFileItem;

            if (String.Equals(nName, renameItem.Text, StringComparison.InvariantCultureIgnoreCase))
            {
                return;
            }

            string path = string.Empty;
            if (device.DeviceInfo.OSPlatform == MobilePlatformID.WinMobile)
            {
                // The new path keeps everything up to the last '/' and appends the new name. For
                // example, "/sdcard/DCIM/a.jpg" renamed to "b.jpg" becomes "/sdcard/DCIM/b.jpg".
                path = renameItem.FullPath.Substring(0, renameItem.FullPath.LastIndexOf('/') + 1) + nName;
            }
            else
            {
                path = renameItem.FullPath.Substring(0, renameItem.FullPath.LastIndexOf('/') + 1) + nName;
            }

            // The validity check uses the untrimmed label, while the rename uses the trimmed name.
            if (Global.IsInvalidFileName(e.Label))
            {
                MsgBox.ShowWarn(ML.GetText("INF_InvalidFileName", "Invalid file name!"));
                e.CancelEdit = true;
                return;
            }        

            if (renameItem.ItemType == FileItemType.File)
            {
                if (Global.GetExtension(e.Label) != Global.GetExtension(renameItem.Text) &&
                    MsgBox.ShowQuestion(ML.GetText("INF_ChangeExtension", "If you change a file name extension, the file may become unusable.Are you sure you want to change it?")) != System.Windows.Forms.DialogResult.Yes)
                {
                    e.CancelEdit = true;
                    return;
                }
            }

            // After a successful rename, the cached buffer data is updated along with the item. A
            // folder's own node updates itself. Otherwise, the current folder's buffer entry is
            // found by the old path and changed. A failed rename while the device is online is
            // reported as a duplicate name. When the device is offline, no message is shown and
            // the edit is not cancelled.
            if (device.FileManager.Rename(renameItem.FullPath, nName))
            {
                // A folder item created without a tree node is matched to its node by full path
                // under the selected node.
                if (renameItem.TreeNode == null && renameItem.ItemType == FileItemType.Folder)
                {
                    FolderTreeNode selNode = this.FindTreeNode(renameItem.FullPath, this.tvFolders.SelectedNode as FolderTreeNode, "");
                    if (selNode != null)
                    {
                        renameItem.TreeNode = selNode;
                    }
                }
                if (renameItem.TreeNode != null)
                {
                    renameItem.TreeNode.UpdateBufferData(path);
                }
                else
                {
                    FolderTreeNode node = this.tvFolders.SelectedNode as FolderTreeNode;
                    if (node != null)
                    {
                        node.UpdateBufferData(renameItem.FullPath, path);
                    }
                }
                renameItem.UpdateInfo(path);
            }
            else
            {
                if (device.Connection.IsOnline)
                {
                    MsgBox.ShowWarn(ML.GetText("INF_FileNameDuplicate", "This name already exists!"));
                    e.CancelEdit = true;
                }
            }
        }

        private void lvFiles_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            if(lvFiles.Items.Count < 1)
            {
                return;
            }
            GHeader.GHeaderItem column = this.lvFiles.Columns[e.Column];
            if (column == null)
            {
                return;
            }
            SortItem(column);
        }

        /// <summary>
        /// Toggles the clicked column between ascending and descending. A column with no sort order
        /// starts at ascending. Every other header is reset to no sort before the list is sorted by
        /// this column.
        /// </summary>
        private void SortItem(GHeader.GHeaderItem gItem)
        {
            if (gItem.SortDirection == SortOrder.Ascending)
            {
                gItem.SortDirection = SortOrder.Descending;
            }
            else
            {
                gItem.SortDirection = SortOrder.Ascending;
            }
            foreach (GHeader.GHeaderItem header in this.lvFiles.Header.Items)
            {
                if (header != gItem)
                {
                    header.SortDirection = SortOrder.None;
                }
            }
            this.lvFiles.Items.Sort(new ListViewComparer(gItem.Index, gItem.SortDirection));
        }

        private void btnImport_Click(object sender, EventArgs e)
        {
            ZALRELIN.UI.DataCollectUtil.SimpleDataCollectHelper.NullValueCollect("Explorer_Add");
            this.CollectBtnClick("FoneM_Explorer_Click_Add", "Add_Source");
            GACollectHelper.CollectDataByPlatfrom("Explorer", "Explorer_Add", null, device);
            this.ImportFiles(null, false);

        }

        private void btnExport_Click(object sender, EventArgs e)
        {
            this.openFileName = string.Empty;
            ZALRELIN.UI.DataCollectUtil.SimpleDataCollectHelper.NullValueCollect("Explorer_Export");
            GACollectHelper.CollectDataByPlatfrom("Explorer", "Explorer_Export", null, device);
            this.CollectBtnClick("FoneM_Explorer_Click_Export", "Export_Source");
            // The second argument is true when nothing is selected in the list.
            this.ExportFiles(string.Empty, this.lvFiles.SelectedItems.Count == 0, ExportType.Normal);
        }

        private void btnNewFolder_Click(object sender, EventArgs e)
        {
            this.CollectBtnClick("FoneM_Explorer_Click_NewFolder", "NewFolder_Source");
            this.CreateNewFolder();
        }

        /// <summary>
        /// Creates a uniquely named folder in the current folder, which is the top of the backward
        /// stack. It then adds the folder to the list, the tree and the node's cache, and opens the
        /// name for editing.
        /// </summary>
        private void CreateNewFolder()
        {
            GACollectHelper.CollectDataByPlatfrom("Explorer1", "ExplorerNewFolder", "", device);
            FolderTreeNode node = this.backWardStack.Peek();
            List<string> newFolders = new List<string>();
            // Only the names of non-file items are checked for collisions, because the new entry
            // is a folder.
            foreach (DirOrFileItem dirItem in this.lvFiles.Items)
            {
                if (dirItem.ItemType != FileItemType.File)
                {
                    newFolders.Add(dirItem.Text);
                }
            }
            //Check whether there is have the same name in files.
            string newFolderName = Global.GenerateNewName(ML.GetText("INF_NewFolder", "New folder"), newFolders, "{0}{1}");
            // The root "/" becomes an empty base so that the path is "/New folder" rather than
            // "//New folder". A folder at "/sdcard" gives "/sdcard/New folder".
            string spathBase = node.FolderPath == "/" ? string.Empty : node.FolderPath;
            string spath = string.Empty;
            if (device.DeviceInfo.OSPlatform == MobilePlatformID.WinMobile)
            {
                spath = spathBase + "/" + newFolderName;
            }
            else
            {
                spath = spathBase + "/" + newFolderName;
            }
            if (device.FileManager.CreateDirectory(spath))
            {
                DirOrFileItem item = new DirOrFileItem(this.device, newFolderName, spath);
                this.lvFiles.Items.Add(item);
                this.lvFiles.SelectedItem = item;
                this.lvFiles.ScrollToBottom();
                // The new node's attributes include ReadOnly, which ShowItems reads to enable New
                // folder and Import when this folder is opened.
                FolderTreeNode folder = new FolderTreeNode(newFolderName, spath, DateTime.Now, FileAttribute.Hidden | FileAttribute.ReadOnly, "", "");
                folder.ImageIndex = 7;
                node.Nodes.Add(folder);
                item.TreeNode = folder;
                node.AddNewFolderBuffer(newFolderName, spath, folder);
                item.ShowEditor();
            }
            else
            {
                MsgBox.ShowError(ML.GetText("TransferErrorReason.FailCreateFolder", "Fail to create folder"));
            }
        }

        private void btnDelete_Click(object sender, EventArgs e)
        {
            ZALRELIN.UI.DataCollectUtil.SimpleDataCollectHelper.NullValueCollect("Explorer_Delete");
            GACollectHelper.CollectDataByPlatfrom("Explorer", "Explorer_Delete", null, device);
            // The Delete key also calls this handler, so this check keeps the key from deleting
            // when deletion isn't allowed.
            if (!this.btnDelete.Enabled)
            {
                return;
            }
            this.CollectBtnClick("FoneM_Explorer_Click_Delete", "Delete_Source");
            this.DeleteFiles(false);
        }

        private void btnRefresh_Click(object sender, EventArgs e)
        {
            SensorsHelper.TrackerEvent("FoneM_Explorer_Click_Refresh");
            // While a search is running, clearing the text makes searchText_SearchTextChanged
            // cancel the search and reload the current folder. In the search-result view, calling
            // it again restarts the delay, so the timer searches again.
            if (isSearching)
            {
                this.searchText.Text = String.Empty;
                this.searchText_SearchTextChanged(null, null);
                return;
            }
            else if (isSearchView && !String.IsNullOrEmpty(searchText.Text.Trim()))
            {
                this.searchText_SearchTextChanged(null, null);
                return;
            }
            this.isRefresh = true;
            this.LoadData(true);
        }

        /// <summary>
        /// Moves the current folder to the forward stack and selects the new top of the backward
        /// stack. If that folder was last seen as search results, its search key is typed back and
        /// the search is run again.
        /// </summary>
        private void btnBack_Click(object sender, EventArgs e)
        {
            if (isSearching)
            {
                this.CancelSearch(false);
            }
            if (this.backWardStack.Count > 1)
            {
                FolderTreeNode node = this.backWardStack.Pop();
                this.forWardStack.Push(node);
                if (this.backWardStack.Count == 1)
                {
                    this.btnBack.Enabled = false;
                }
                this.pnlNoRight.Visible = false;
                FolderTreeNode research = this.backWardStack.Peek();
                // If this assignment raises SelectedNodeChanged, the handler finds the node
                // already on top and doesn't push it again.
                this.tvFolders.SelectedNode = research;
                if (research != null)
                {
                    if (research.Searched && !string.IsNullOrEmpty(research.SearchKey))
                    {
                        this.searchText.Text = research.SearchKey;
                        searchText_SearchTextChanged(null, null);
                    }
                    else
                    {
                        this.searchText.Text = "";
                        this.ShowShadowWindow(false);
                    }
                }
                this.btnForward.Enabled = true;
            }
        }

        /// <summary>
        /// Mirrors btnBack_Click. The popped node goes back onto the backward stack and becomes the
        /// current folder, and any search it had is restored.
        /// </summary>
        private void btnForward_Click(object sender, EventArgs e)
        {
            if (isSearching)
            {
                this.CancelSearch(false);
            }
            if (this.forWardStack.Count > 0)
            {
                FolderTreeNode node = this.forWardStack.Pop();
                this.backWardStack.Push(node);
                if (this.forWardStack.Count == 0)
                {
                    this.btnForward.Enabled = false;
                }
                this.pnlNoRight.Visible = false;
                this.tvFolders.SelectedNode = node;
                if (node != null)
                {
                    if (node.Searched && !string.IsNullOrEmpty(node.SearchKey))
                    {
                        this.searchText.Text = node.SearchKey;
                        searchText_SearchTextChanged(null, null);
                    }
                    else
                    {
                        this.searchText.Text = "";
                        this.ShowShadowWindow(false);
                    }
                }
                this.btnBack.Enabled = true;
            }
        }

        /// <summary>
        /// Records the time of the last edit and marks the text as changed for the delay checked in
        /// runTimer_Elapsed. When the text becomes empty, the folder's search key is cleared and
        /// the folder is shown again through the selection handler.
        /// </summary>
        private void searchText_SearchTextChanged(object sender, EventArgs e)
        {
            this.lastChangeTime = DateTime.Now;
            this.searchValueChanged = true;
            if (isSearching)
            {
                this.CancelSearch(false);
            }

            if (string.IsNullOrEmpty(searchText.Text))
            {
                (this.tvFolders.SelectedNode as FolderTreeNode).SearchKey = string.Empty;
                this.tvFolders_SelectedNodeChanged(null, null);
            }
        }

        private void searchText_GotFocus(object sender, EventArgs e)
        {
            SensorsHelper.TrackerEvent("FoneM_Explorer_Click_Search");
        }

        /// <summary>
        /// Runs on the timer thread and does its work through SafeBeginInvoke. A search starts only
        /// when the text is non-empty, more than 1000 ms have passed since the last edit, no search
        /// is running, and the text has changed. For example, with an edit at 0 ms, a tick at 800
        /// ms does nothing and a tick at 1200 ms searches. The changed flag is cleared so that each
        /// edit leads to at most one search.
        /// </summary>
        private void runTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            this.SafeBeginInvoke(new MethodInvoker(
                () =>
                {
                    if (String.IsNullOrEmpty(searchText.Text))
                    {
                        return;
                    }
                    if ((DateTime.Now - lastChangeTime).TotalMilliseconds > 1000 && !isSearching && searchValueChanged)
                    {
                        searchValueChanged = false;
                        isSearching = true;
                        // The query is trimmed and lowercased before it is passed through
                        // Global.SBCToDBC.
                        this.DoSearch(Global.SBCToDBC(searchText.Text.Trim().ToLower()));

                        //Serch = empty value and  Back shouldn't go to search result interface.
                        if (String.IsNullOrEmpty(searchText.Text))
                            isSearchView = false;
                    }
                })
            );
        }

        private void edtLocation_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter && !String.IsNullOrEmpty(edtLocation.Text.Trim()))
            {
                OpenFileorDirLocation();
            }
        }
        /// <summary>
        /// Keyboard shortcuts for the list and the tree. Copy, cut and rename act on the tree node
        /// when nothing is selected in the list and on the selected items otherwise. When copy or
        /// cut is not allowed, the clipboard is set to a single space.
        /// </summary>
        private void clvFiles_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.A:
                case Keys.Apps:
                    // The A key selects everything only together with Control. The Apps key
                    // selects everything on its own. Both work only in the list.
                    if ((e.Control || e.KeyCode == Keys.Apps) && sender == this.lvFiles)
                    {
                        this.lvFiles.SelectAll();
                        break;
                    }
                    break;
                // Backspace in the list moves the tree selection to the parent folder, and the
                // selection handler then shows it.
                case Keys.Back:
                    if (this.tvFolders.SelectedNode.ParentNode != null && sender == this.lvFiles)
                    {
                        this.tvFolders.SelectedNode = this.tvFolders.SelectedNode.ParentNode;
                    }
                    break;
                case Keys.C:
                    if (e.Control)
                    {
                        if ((CheckOperationControl(isTreeNodeFocused) & OperationControl.CanCopy) == OperationControl.CanCopy)
                        {
                            DragDropHelper.Instance.StartCopy(new PasteCallBack(this.PasteToPC));
                            this.CreateCopyList(true, isTreeNodeFocused);
                        }
                        else
                        {
                            Global.ClipboardSetText(" ");
                        }
                    }
                    break;
                case Keys.Delete:
                    btnDelete_Click(null, null);
                    break;
                case Keys.Enter:
                    if (sender == this.lvFiles)
                    {
                        this.tsmOpen_Click(null, null);
                    }
                    break;
                case Keys.V:
                    // Paste always targets the current folder, so it checks the rights for the
                    // tree node. Paste is ignored while a search is running and in the
                    // search-result view.
                    if (!isSearching && !isSearchView && e.Control && ((CheckOperationControl(true) & OperationControl.CanPaste) == OperationControl.CanPaste))
                    {
                        this.PasteFiles();
                    }
                    break;
                case Keys.X:
                    if (e.Control)
                    {
                        if ((CheckOperationControl(isTreeNodeFocused) & OperationControl.CanCut) == OperationControl.CanCut)
                        {
                            DragDropHelper.Instance.StartCut(new PasteCallBack(this.PasteToPC));
                            this.CreateCopyList(false, isTreeNodeFocused);
                        }
                        else
                        {
                            Global.ClipboardSetText(" ");
                        }
                    }
                    break;
                case Keys.F2:
                    if ((CheckOperationControl(isTreeNodeFocused) & OperationControl.CanRename) == OperationControl.CanRename)
                    {
                        this.RenameStart(isTreeNodeFocused, true);
                    }
                    break;
            }
        }

        /// <summary>
        /// ViewChange(false) switches the list to details view, and btnIconView_Click passes true
        /// for icon view.
        /// </summary>
        private void btnDetailsView_Click(object sender, EventArgs e)
        {
            this.ViewChange(false);
            SensorsHelper.TrackerEvent("FoneM_Explorer_Click_ListView");
        }

        private void btnIconView_Click(object sender, EventArgs e)
        {
            this.ViewChange(true);
            SensorsHelper.TrackerEvent("FoneM_Explorer_Click_CoverView");
        }
    }
}
