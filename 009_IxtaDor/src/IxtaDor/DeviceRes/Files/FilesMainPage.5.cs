/*
 * Handles the file-manager page's view switching, shortcut expansion in the folder tree,
 * context-menu state, copy/cut/paste of device items, the transfer progress mask and usage
 * tracking. A paste goes through three steps that share state: CreateCopyList fills copyFiles,
 * cutNodes, isFileCopy and needUpdateBufferNodeAfterCut; PasteFiles has CheckCopySource check
 * those items against the selected destination and resolve name conflicts; then a MoveFileTask
 * runs, and MovingFile_Completed reads the same fields to update tree buffers and remove cut
 * folder nodes. Task progress and status text pass through SafeInvoke into the
 * TransferProgressControl mask, which must exist before a task is attached to it. The tracking
 * helpers send SensorsHelper events for explorer entry, tree clicks, button clicks and
 * import/export results.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Timers;
using System.Windows.Forms;
using IxtaDor.Controls;
using IxtaDor.DeviceRes;
using IxtaDor.DeviceRes.MediaCommon;
using IxtaDor.Util;
using WUL.Ctrls;
using WUL.Localization;
using WUL.Zip;
using ZALRELIN;
using ZALRELIN.Device;
using IxtaDor.DeviceRes.Files;
using System.ComponentModel;

namespace IxtaDor.DeviceRes.Files
{
    /// <summary>
    /// 文件管理主页面
    /// </summary>
    public partial class FilesMainPage : NavigatePage
    {
        /// <summary>
        /// 校验文件名，不能包含路径非法字符
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        private bool IsInvalidFilePath(string fileName)
        {
            // A null name counts as invalid, so callers get true and need no separate null check.
            if (fileName == null)
            {
                return true;
            }
            // IndexOfAny returns -1 only when no character from Path.GetInvalidPathChars appears,
            // and only then is the name valid; a name containing '\0' returns true.
            if (fileName.IndexOfAny(System.IO.Path.GetInvalidPathChars()) < 0)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 文件列表图标视图和详细信息视图切换，包含视图切换时节点的操作
        /// </summary>
        /// <param name="iconView"></param>
        public void ViewChange(bool iconView)
        {
            // Order matters: ShowViewMode swaps the image lists and View first, colors are then
            // applied for the new mode, and the choice is then stored on the selected tree node.
            ShowViewMode(iconView); //显示视图
            SetViewItemColor(iconView); //设置视图的颜色
            SaveNodeViewType(iconView); //记录当前节点是图标视图还是详细信息视图
        }

        /// <summary>
        /// 设置图标视图和详细信息视图的颜色
        /// </summary>
        /// <param name="isIcon"></param>
        private void SetViewItemColor(bool isIcon)
        {
            // Icon view uses the rubber-band selection colors, and the chained assignments give
            // highlight, unfocused highlight and hot-track one shared back color and one shared
            // fore color.
            if (isIcon) //大图标视图
            {
                lvFiles.FrameSelectionBorderColor = Global.FrameSelectionBorderColor;
                lvFiles.FrameSelectionFillColor = Global.FrameSelectionFillColor;
                lvFiles.HighlightBackColor = lvFiles.HighlightNoFocusBackColor
                    = lvFiles.HotlightBackColor = Global.IconHotlightBackColor;

                lvFiles.HighlightNoFocusForeColor = lvFiles.HotlightForeColor
                    = lvFiles.HighlightForeColor = Global.IconHighlightForeColor;
            }
            else
            {
                // Details view adds vertical grid lines and gives each highlight state its own
                // back and fore color.
                lvFiles.GridLines = ListViewGridLines.Vertical;
                lvFiles.GridLinesColor = Global.GridLinesColor;

                lvFiles.HighlightBackColor = Global.HighlightBackColor;
                lvFiles.HotlightBackColor = Global.HotlightBackColor;
                lvFiles.HighlightNoFocusBackColor = Global.HighlightNoFocusBackColor;

                lvFiles.HighlightForeColor = Global.HighlightForeColor;
                lvFiles.HighlightNoFocusForeColor = Global.HighlightNoFocusForeColor;
                lvFiles.HotlightForeColor = Global.HotlightForeColor;
            }
        }

        /// <summary>
        /// 视图切换
        /// </summary>
        /// <param name="isIconView"></param>
        private void ShowViewMode(bool isIconView)
        {
            if (isIconView)
            {
                // Returning to icon view re-adds the images cached when icon view was last left,
                // in the order they were captured.
                if (cacheImageList != null)
                {
                    foreach (Image image in cacheImageList)
                    {
                        lvFiles.LargeImageList.Images.Add(image);
                    }
                }
                lvFiles.View = View.LargeIcon;
                lvFiles.HeaderStyle = ColumnHeaderStyle.None;
            }
            else
            {
                // A fresh list replaces any earlier cache, so each switch to details view holds
                // only the latest snapshot.
                cacheImageList = new List<Image>();
                if (lvFiles.LargeImageList != null && lvFiles.LargeImageList.Images != null)
                {
                    foreach (Image image in lvFiles.LargeImageList.Images)
                    {
                        cacheImageList.Add(image);
                    }
                }
                // Both image lists are emptied only after the snapshot; in the other order the
                // icons would be lost before they could be restored.
                lvFiles.LargeImageList.Images.Clear();
                lvFiles.SmallImageList.Images.Clear();
                lvFiles.View = View.Details;
                // Column headers are shown and clickable only in details view; icon view hides
                // them.
                lvFiles.HeaderStyle = ColumnHeaderStyle.Clickable;
            }
        }

        /// <summary>
        /// 记录当前节点是图标视图还是详细信息视图
        /// </summary>
        /// <param name="isIconView"></param>
        public void SaveNodeViewType(bool isIconView)
        {
            // The view choice can only be recorded on a FolderTreeNode; with no selection, or a
            // node of another type, nothing is stored.
            FolderTreeNode selectedTreeNode = tvFolders.SelectedNode as FolderTreeNode;
            if (selectedTreeNode != null)
            {
                selectedTreeNode.IconlView = isIconView;
            }
        }

        /// <summary>
        /// 在树上面加载快捷启动节点
        /// </summary>
        /// <param name="shortCutPath"></param>
        /// <returns></returns>
        private FolderTreeNode LoadShortCutTreeNode(string shortCutPath)
        {
            // Returns null for an empty path, when no top-level node matches, or when ExpandNode
            // cannot follow the path to its end.
            FolderTreeNode treeNode = null;
            if (string.IsNullOrEmpty(shortCutPath))
            {
                return treeNode;
            }
            // The flag is set before any node expands and is not cleared here.
            this.isShortCutExpanding = true;
            Stack<string> pathStack = new Stack<string>();
            // The stack ends with the shortest ancestor on top. For "/sdcard/DCIM/Camera" it
            // pushes that path, then "/sdcard/DCIM", then "/sdcard"; if cardRootPath is "/sdcard"
            // it stops there, otherwise it also pushes "/".
            BuildPathStack(shortCutPath, pathStack);
            foreach (FolderTreeNode folderTreeNode in tvFolders.Nodes)
            {
                // Only top-level nodes are compared, case-insensitively, with the stack top, and
                // the first match is followed.
                if (string.Compare(folderTreeNode.FolderPath, pathStack.Peek(), true) == 0)
                {
                    treeNode = ExpandNode(folderTreeNode, pathStack);
                    return treeNode;
                }
            }
            return treeNode;
        }

        /// <summary>
        /// 解析快捷启动路径，把路径存到堆栈
        /// </summary>
        /// <param name="path"></param>
        /// <param name="pathStack"></param>
        private void BuildPathStack(string path, Stack<string> pathStack)
        {
            // Each call pushes before it recurses, so the full path ends at the bottom and its
            // shortest ancestor on top.
            pathStack.Push(path);
            // Recursion stops at a one-character path such as "/" or at cardRootPath
            // (case-insensitive), which can then match a tree root.
            if (path.Length <= 1 || string.Compare(path, cardRootPath, true) == 0)
            {
                return;
            }
            int i = path.LastIndexOf('/');
            // A slash at index 0 means the parent is the root, kept as the single "/" so the next
            // call stops.
            if (i == 0)
            {
                path = path.Substring(0, 1);
            }
            else
            {
                path = path.Substring(0, i);
            }
            BuildPathStack(path, pathStack);
        }

        /// <summary>
        /// 递归展开Node
        /// </summary>
        /// <param name="node"></param>
        /// <param name="pathStack"></param>
        /// <returns></returns>
        private FolderTreeNode ExpandNode(FolderTreeNode node, Stack<string> pathStack)
        {
            // With one entry left, this node is the target and is returned without being expanded.
            if (pathStack.Count == 1)
            {
                return node;
            }
            // The node is expanded and its own path popped, so the stack top now names the child
            // to look for.
            node.Expand();
            pathStack.Pop();
            foreach (FolderTreeNode folderTreeNode in node.Nodes)
            {
                if (string.Compare(folderTreeNode.FolderPath, pathStack.Peek(), true) == 0)
                {
                    // At the last entry the matched child is returned as is, without being
                    // expanded.
                    if (pathStack.Count == 1)
                    {
                        return folderTreeNode;
                    }
                    else
                    {
                        return ExpandNode(folderTreeNode, pathStack);
                    }
                }
            }
            // No child matches the next path, so the lookup gives null; folders already expanded
            // along the way stay expanded.
            return null;
        }

        /// <summary>
        /// 右键菜单打开时，设置菜单项的状态
        /// </summary>
        private void fileMenu_Opening(object sender, CancelEventArgs e)
        {
            // fileMenu.Tag records whether the tree or the list opened the menu; while a tree
            // label is being edited, the menu does not open.
            if (fileMenu.Tag == tvFolders && isTreeNodeEditing) //树节点编辑状态，取消菜单弹出
            {
                e.Cancel = true;
                return;
            }
            // The cursor's screen position is stored in menuOpenPoint when the menu opens.
            menuOpenPoint = Control.MousePosition;
            // CheckOperationControl returns OperationControl flags for the tree or the list
            // selection; each item below is enabled only when its bit is set and no search is
            // running.
            OperationControl opCtrl = CheckOperationControl(fileMenu.Tag == tvFolders);
            if (fileMenu.Tag == tvFolders)
            {
                // Open and Mark are always disabled when the menu comes from the tree.
                tsmOpen.Enabled = false;
                tsmMark.Enabled = false;
            }
            else
            {
                tsmOpen.Visible = toolStripSeparator1.Visible = true;
                // With opCtrl = CanOpen|CanCopy and no search running, Open, Mark and Copy are
                // enabled; Cut, Paste, Rename, Delete and Export are disabled.
                tsmMark.Enabled = tsmOpen.Enabled = !isSearching && (opCtrl & OperationControl.CanOpen) == OperationControl.CanOpen;
            }
            tsmCopy.Enabled = (!isSearching) && (opCtrl & OperationControl.CanCopy) == OperationControl.CanCopy;
            tsmCut.Enabled = (!isSearching) && (opCtrl & OperationControl.CanCut) == OperationControl.CanCut;
            // Paste also needs the list not to be showing search results.
            tsmPaste.Enabled = (!isSearching && !isSearchView) && (opCtrl & OperationControl.CanPaste) == OperationControl.CanPaste;
            tsmRename.Enabled = (!isSearching) && (opCtrl & OperationControl.CanRename) == OperationControl.CanRename;
            tsmDelete.Enabled = (!isSearching) && (opCtrl & OperationControl.CanDelete) == OperationControl.CanDelete;
            tsmExport.Enabled = (!isSearching) && (opCtrl & OperationControl.CanExport) == OperationControl.CanExport;
            // Open, Rename and Mark need exactly one selected list item, and this check uses the
            // list selection even when the menu came from the tree; the Mark caption is then left
            // unchanged.
            if (lvFiles.SelectedItems.Count > 1 || lvFiles.SelectedItems.Count <= 0)
            {
                tsmOpen.Enabled = false;
                tsmRename.Enabled = false;
                tsmMark.Enabled = false;
                return;
            }
            DirOrFileItem dirOrFile = lvFiles.SelectedItem as DirOrFileItem;
            // A file directly under the memory root, the card root, the external card root or the
            // card's "UDisk" folder cannot be marked; folders skip this check.
            if (dirOrFile.ItemType != FileItemType.Folder)
            {
                if (dirOrFile.FullPath == Device.FileManager.Path.Combine(memoryRootPath, dirOrFile.Text) || dirOrFile.FullPath == Device.FileManager.Path.Combine(cardRootPath, dirOrFile.Text) || dirOrFile.FullPath == Device.FileManager.Path.Combine(externalCardRootPath, dirOrFile.Text) || dirOrFile.FullPath == Device.FileManager.Path.Combine(Device.FileManager.Path.Combine(cardRootPath, "UDisk"), dirOrFile.Text))
                {
                    tsmMark.Enabled = false;
                }
            }
            // Mark works as a toggle: if FindXmlNodeBySourcePath finds a mark for this path and
            // item type, the item reads UnMark, otherwise Mark, using localized text with an
            // English fallback.
            if (FindXmlNodeBySourcePath(dirOrFile.FullPath, false, dirOrFile.ItemType))
            {
                tsmMark.Text = ML.GetText("INF_UnMark", "UnMark");
            }
            else
            {
                tsmMark.Text = ML.GetText("INF_Mark", "Mark");
            }
        }

        /// <summary>
        /// 粘贴到PC
        /// </summary>
        /// <param name="destLocation"></param>
        private void PasteToPC(string destLocation, bool isMobileDeviceFileCut)
        {
            // OnPasteToPC is run through SafeInvoke, which is given the DPasteToPC delegate and
            // both arguments.
            SafeInvoke(new DPasteToPC(OnPasteToPC), destLocation, isMobileDeviceFileCut);
        }

        private void OnPasteToPC(string destLocation, bool isMobileDeviceFileCut)
        {
            // Nothing is exported until CreateCopyList has filled copyFiles; a cut from the device
            // exports as ExportType.Cut, otherwise as ExportToPC.
            if (copyFiles != null && copyFiles.Count > 0)
            {
                this.openFileName = string.Empty;
                ExportFiles(destLocation, false, isMobileDeviceFileCut ? ExportType.Cut : ExportType.ExportToPC);
            }
        }

        /// <summary>
        /// 创建要复制｜剪切文件（夹）列表
        /// </summary>
        /// <param name="isFileCopy"></param>
        private void CreateCopyList(bool isFileCopy, bool isFromTreeView)
        {
            // Stored in a field because CheckCopySource, PasteFiles and MovingFile_Completed read
            // it later.
            this.isFileCopy = isFileCopy;
            IsSDCardFiles();//是否是SD卡的文件

            // Each call replaces the previous copy list and clears the cut state; cutNodes exists
            // only for a cut.
            copyFiles = new List<FileCopyData>();
            cutNodes = null;
            needUpdateBufferNodeAfterCut = null;
            if (!isFileCopy)
            {
                cutNodes = new List<FolderTreeNode>();
            }
            if (isFromTreeView)
            {
                // From the tree, the selected folder node is the only item, with size 0 and the
                // folder flag set; on a cut, its parent is kept so that parent's buffer and
                // HasChildren can be updated once the move finishes.
                FolderTreeNode treeNode = this.tvFolders.SelectedNode as FolderTreeNode;
                if (!isFileCopy)
                {
                    needUpdateBufferNodeAfterCut = treeNode.Parent as FolderTreeNode;
                }
                if (treeNode != null)
                {
                    copyFiles.Add(new FileCopyData(
                         treeNode.Text,
                         treeNode.FolderPath,
                         0,
                         treeNode.ModifyTime,
                         true));
                    if (!isFileCopy)
                    {
                        cutNodes.Add(treeNode);
                    }
                }

            }
            else
            {
                // From the list, the folder shown in the tree is the one whose buffer is updated
                // after a cut.
                if (!isFileCopy)
                {
                    needUpdateBufferNodeAfterCut = tvFolders.SelectedNode as FolderTreeNode;
                }
                foreach (DirOrFileItem item in this.lvFiles.SelectedItems)
                {
                    // Shortcut items, and items whose FileAttribute lacks the File bit, are left
                    // out of the copy list.
                    if (item.ItemType != FileItemType.ShortCut && (item.FileAttribute & FileAttribute.File) == FileAttribute.File)//不是快捷方式并且是文件（夹）
                    {
                        copyFiles.Add(new FileCopyData(
                             item.Text,
                             item.FullPath,
                             item.FileSize,
                             item.ModifyTime,
                             item.ItemType == FileItemType.Folder));
                        // Only folder items linked to a tree node are tracked as cut nodes, so
                        // they can be removed from the tree once the cut succeeds.
                        if (!isFileCopy && item.ItemType == FileItemType.Folder && item.TreeNode != null)
                        {
                            cutNodes.Add(item.TreeNode);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 粘贴文件（夹）
        /// </summary>
        private void PasteFiles()
        {
            // Files on the clipboard take priority and are imported; the internal copy list is
            // pasted only when the clipboard holds none.
            string[] filePaths = DragDropHelper.Instance.GetClipboardFiles();
            if (filePaths != null)
            {
                ImportFiles(filePaths, true);
            }
            else if (copyFiles != null && copyFiles.Count > 0)
            {
                string destPath = string.Empty;
                Dictionary<FileCopyData, string> copyFilesDic = new Dictionary<FileCopyData, string>();

                // CheckCopySource may ask the user about each conflict and fills copyFilesDic with
                // source → destination value; a false result, or an empty dictionary because every
                // conflict was declined, skips the task.
                if (CheckCopySource(copyFilesDic, out destPath) && copyFilesDic.Count > 0)
                {
                    // The mask is shown before the task is wired up, because
                    // transferingMask_AsscionTask attaches the task only to a mask that already
                    // exists.
                    ShowTransferProgressWindow(true, false);
                    moveFileTask = new MoveFileTask(copyFilesDic, destPath, device, cutNodes, isFileCopy);
                    moveFileTask.ProgressChanged += new ProgressChangedEventHandler(transferingMask_TransferProgressChanged);
                    moveFileTask.StatusTextChangedEvent += new IxtaDor.DeviceRes.MediaCommon.StatusChangedEventHandler(transferingMask_TransferContentChanged);
                    moveFileTask.Completed += new SyncCompletedHandler(MovingFile_Completed);
                    transferingMask_AsscionTask(moveFileTask);
                }
            }
            // ShouldShow is set back to true after every paste, so the next paste starts by
            // showing the confirm dialog again.
            CopyFileConfirmForm.ShouldShow = true;
        }

        /// <summary>
        /// 剪切或复制完成，树和相应的主界面的列表需要刷新
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MovingFile_Completed(object sender, SyncCompletedEventArgs e)
        {
            // After a cut the copy list is dropped so the same items cannot be pasted twice; a
            // copy list stays for repeated pastes.
            if (!isFileCopy)
            {
                copyFiles = null;
            }
            // The tree and buffers are updated only when at least one file moved; the mask is
            // hidden below in every case.
            if (moveFileTask.MovedFiles.Count > 0)
            {
                FolderTreeNode treeNode = tvFolders.SelectedNode as FolderTreeNode;
                // When the selected node is a child of the mark node, the real folder node is
                // looked up by RealPath so the buffer update reaches that folder.
                if (tvFolders.SelectedNode.Parent != null && tvFolders.SelectedNode.ParentNode.Name == markTreeNodeName)
                {
                    treeNode = FindTreeNode(((FolderTreeNode)tvFolders.SelectedNode).RealPath, false, false, false);
                }
                else
                {
                    treeNode = tvFolders.SelectedNode as FolderTreeNode;
                }
                if (treeNode != null)
                {
                    // The moved files are passed to ImportedUpdateBuffer, and a non-null result is
                    // handed to updateFiles through SafeBeginInvoke.
                    var dataList = treeNode.ImportedUpdateBuffer(moveFileTask.MovedFiles);
                    if (dataList != null)
                    {
                        SafeBeginInvoke(new MethodInvoker(() => updateFiles(dataList)));
                    }
                    // Pasting a folder marks the target node as having children, except under the
                    // mark node.
                    if (moveFileTask.FolderPasted)
                    {
                        if (tvFolders.SelectedNode.Parent == null ||
                        tvFolders.SelectedNode.ParentNode.Name != markTreeNodeName)
                        {
                            treeNode.HasChildren = true;
                        }
                    }

                }
                // Cut folder nodes are removed inside BeginUpdate/EndUpdate so the tree redraws
                // once; the old parent loses its expand marker if it has no children left, and the
                // removed nodes are then passed to DeleteTreeNodeInStack.
                if (!isFileCopy && moveFileTask.CutSucceedTreeNodes != null && moveFileTask.CutSucceedTreeNodes.Count > 0)
                {
                    this.SafeInvoke(new MethodInvoker(delegate()
                    {
                        this.tvFolders.BeginUpdate();
                        foreach (FolderTreeNode item in moveFileTask.CutSucceedTreeNodes)
                        {
                            item.Remove();
                        }
                        if ( needUpdateBufferNodeAfterCut != null && needUpdateBufferNodeAfterCut.Nodes.Count == 0)
                        {
                            needUpdateBufferNodeAfterCut.HasChildren = false;
                        }
                        this.tvFolders.EndUpdate();
                        DeleteTreeNodeInStack(moveFileTask.CutSucceedTreeNodes);
                    }));
                }
                // The old parent's buffer drops the original entries that were moved.
                if (needUpdateBufferNodeAfterCut != null)
                {
                    needUpdateBufferNodeAfterCut.DeleteBufferAfterCut(moveFileTask.MovedOriginFiles);
                }
            }
            
            // Hiding the mask and resetting the cursor happen in every case, including when
            // nothing moved.
            this.SafeBeginInvoke(new MethodInvoker(delegate()
            {
                ShowTransferProgressWindow(false, false);
                UseWaitCursor = false;
            }));
        }



        /// <summary>
        /// 检查复制路径是否合法
        /// </summary>
        /// <param name="copyFilesDic"></param>
        private bool CheckCopySource(Dictionary<FileCopyData, string> copyFilesDic, out string destPath)
        {
            // The destination is always the folder selected in the tree.
            destPath = ((FolderTreeNode)this.tvFolders.SelectedNode).FolderPath;
            if (copyFiles == null)
            {
                return false;
            }
            // A trailing slash makes the containment test below match whole path segments:
            // "/a/bc/" does not contain "/a/b/".
            string dPath = destPath + "/";
            bool issame = false;
            if (copyFiles.Count > 0)
            {
                // issame checks only the first item's parent folder against the destination, which
                // means pasting back into the folder the items came from.
                if (device.DeviceInfo.OSPlatform != DPlatform.iPhoneOS)
                {
                    issame = Global.GetDirectoryName(copyFiles[0].Path).Replace('/', '/') == destPath;
                }
                else
                {
                    issame = Global.GetDirectoryName(copyFiles[0].Path) == destPath;
                }
            }
            // A cut into the same folder does nothing: the list is dropped and no task runs.
            if (issame && !isFileCopy)
            {
                copyFiles = null;
                return false;
            }
            bool shouldCopy = true;
            foreach (FileCopyData fileData in copyFiles)
            {
                //粘贴的文件不能是复制的文件下层文件
                string fileName = Global.GetFileName(fileData.Path);
                // Copying "/sdcard/DCIM" into "/sdcard/DCIM/Camera" gives dPath
                // "/sdcard/DCIM/Camera/", which contains "/sdcard/DCIM/", so an error is shown and
                // the whole paste is refused.
                if (dPath.Contains(fileData.Path + "/"))
                {
                    string contex = string.Empty;
                    if (isFileCopy)
                    {
                        contex = ML.GetText("INF_CannotCopy", "Can not copy to child directory!");
                    }
                    else
                    {
                        contex = ML.GetText("INF_CannotMove", "Can not move to child directory!");
                    }
                    MsgBox.ShowError(contex);
                    return false;
                }
                // Each item starts out to be copied under its own source path unless a conflict
                // changes that.
                shouldCopy = true;
                string desPath = fileData.Path;

                // Conflicts are found by a case-insensitive name match against the list now
                // showing the destination, and the first match decides.
                foreach (DirOrFileItem item in lvFiles.Items)
                {
                    if (string.Compare(item.Text, fileName, true) != 0)
                    {
                        continue;
                    }
                    string msg = string.Empty;
                    if (item.ItemType == FileItemType.File)
                    {
                        msg = string.Format(ML.GetText("INF_FileExists", "This folder already contains a file named '{0}'. Would you like to replace the existing file?"), item.Text);
                    }
                    else if (item.ItemType == FileItemType.Folder)
                    {
                        msg = string.Format(ML.GetText("INF_DirExists", "This folder already contains a folder named '{0}'. Would you like to replace the existing folder?"), item.Text);
                    }

                    // A copy into the same folder never asks the user; the dictionary value
                    // becomes a new name from GetFileCopyNameByListView instead of the source
                    // path.
                    if (issame)
                    {
                        desPath = GetFileCopyNameByListView(desPath);
                        break;
                    }
                    // Otherwise the user confirms the replace, and the dialog's second argument is
                    // true for folders or multi-item pastes; when ShouldShow is false, the stored
                    // ShouldOverwrite answer is used without asking.
                    if (CopyFileConfirmForm.ShouldShow)
                    {
                        using (this.copyFileConfirmForm = new CopyFileConfirmForm(msg, item.ItemType != FileItemType.File || copyFiles.Count > 1))
                        {
                            shouldCopy = copyFileConfirmForm.ShowDialog(this) == DialogResult.Yes;
                        }
                        // If the page started closing while the dialog was open, the paste is
                        // abandoned.
                        if (this.isFormClosing)
                        {
                            return false;
                        }
                    }
                    else
                    {
                        shouldCopy = CopyFileConfirmForm.ShouldOverwrite;
                    }
                    break;
                }
                // Declined items stay out of the dictionary, but the method still returns true.
                if (shouldCopy)
                {
                    copyFilesDic.Add(fileData, desPath);
                }
            }
            return true;
        }

        /// <summary>
        /// Builds a same-folder copy name by putting copyOfstring and a space before the name,
        /// recursing while any list item already has that name (case-insensitive); each round adds
        /// one more prefix, so a clash on the first try gives a doubled prefix.
        /// </summary>
        private string GetFileCopyNameByListView(string dirOrFile)
        {
            dirOrFile = copyOfstring + " " + Global.GetFileName(dirOrFile);
            bool isRepeat = false;
            foreach (DirOrFileItem item in lvFiles.Items)
            {
                if (string.Compare(item.Text, dirOrFile, true) == 0)
                {
                    isRepeat = true;
                    break;
                }
            }
            if (isRepeat)
            {
                return GetFileCopyNameByListView(dirOrFile);
            }
            return dirOrFile;
        }

        public void ShowTransferProgressWindow(bool visible, bool hideButtons = false)
        {
            // Nothing is shown or hidden while the page is invisible or being disposed.
            if (!this.Visible || this.Disposing || this.IsDisposed)
            {
                return;
            }
            if (!visible)
            {
                this.UseWaitCursor = false;
            }

            if (visible)
            {
                // The mask is created once, sized to the page at that moment and reused
                // afterwards, so hideButtons takes effect only on the first call that creates it.
                if (this.transferingMask == null)
                {
                    this.transferingMask = new TransferProgressControl(hideButtons);
                    this.transferingMask.CancelEventHandler += transferingMask_CancelEventHandler;
                    this.transferingMask.Parent = this;
                    this.transferingMask.SetBounds(0, 0, this.Width, this.Height);
                }

                // Progress starts again at 0 each time the mask is shown.
                this.transferingMask.ProgressPercentage = 0;
                this.transferingMask.Show();
                this.transferingMask.BringToFront();
                this.UseWaitCursor = false;
            }
            else
            {
                if (this.transferingMask != null)
                {
                    this.transferingMask.Hide();
                    this.UseWaitCursor = false;
                }
            }
        }

        private void transferingMask_CancelEventHandler(object sender, EventArgs e)
        {
            // The mask is hidden only when it reports IsCanceled.
            if (this.transferingMask.IsCanceled)
            {
                ShowTransferProgressWindow(false, false);
            }
        }

        public void transferingMask_TransferProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // Task progress is forwarded through SafeInvoke to OnTransferProgressChanged, which
            // updates the mask only when it exists.
            this.SafeInvoke(new ProgressChangedEventHandler(OnTransferProgressChanged), sender, e);
        }

        private void OnTransferProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            if (this.transferingMask != null)
            {
                this.transferingMask.ProgressPercentage = e.ProgressPercentage;
            }
        }

        public void transferingMask_TransferContentChanged(string content)
        {
            // Status text takes the same route; without a mask the text is dropped.
            this.SafeInvoke(new MethodInvoker(delegate()
                {
                    if (this.transferingMask != null)
                    {
                        this.transferingMask.ProgressInfo = content;
                    }
                }));
        }

        public void transferingMask_AsscionTask(IAsyncTask task)
        {
            // A null task is ignored, and a task is attached only to an existing mask, so
            // ShowTransferProgressWindow(true) must be called first.
            if (task == null)
            {
                return;
            }
            if (this.transferingMask != null)
            {
                this.transferingMask.Task = task;
            }
        }

        #region Mark操作

        /// <summary>
        /// 右键菜单打开时，鼠标不在标记节点上则取消弹出
        /// </summary>
        private void deleteMarkMenu_Opening(object sender, CancelEventArgs e)
        {
            // The delete-mark menu opens only when the last mouse press in the tree was on a child
            // of the mark node.
            if (mouseOverMarkNode == null)
            {
                e.Cancel = true;
                return;
            }
        }

        private void tvFolders_MouseDown(object sender, MouseEventArgs e)
        {
            // mouseOverMarkNode is reset on every press in the tree, so a press anywhere else
            // clears it.
            FolderTreeNode treeNode = tvFolders.GetNodeAt(new Point(e.X, e.Y)) as FolderTreeNode;
            if (treeNode != null && treeNode.Parent != null && treeNode.ParentNode.Name == markTreeNodeName)
            {
                mouseOverMarkNode = treeNode;
            }
            else
            {
                mouseOverMarkNode = null;
            }
        }
        #endregion

        #region 统计 {{
        private void CollectLoadFile(SyncCompletedEventArgs e)
        {
            // Entry duration is sent only for a normal load; a refresh load sends nothing and
            // clears isRefresh, so only that one load is skipped. The seconds are truncated: 12.9
            // s is sent as 12.
            if (!this.isRefresh)
            {
                int seconds = (int)e.ElapsedTime.TotalSeconds;
                SensorsHelper.TrackerEvent("FoneM_Enter_Explorer_Function", "Duration", seconds);
            }
            else
            {
                isRefresh = false;
            }
        }

        private void CollectTvClick()
        {
            // Memory and Phone roots share one event and FirstSDCard and UDisk share another;
            // other node kinds send nothing.
            if (preSelectedNode == marksNode)
            {
                SensorsHelper.TrackerEvent("FoneM_Explorer_Click_Marks", null);
            }
            else if (preSelectedNode is FolderTreeNode)
            {
                switch ((preSelectedNode as FolderTreeNode).NodeTag)
                {
                    case FolderTreeNode.NodeKind.Unknown:
                        break;
                    case FolderTreeNode.NodeKind.Memory:
                        SensorsHelper.TrackerEvent("FoneM_Explorer_Click_Phone", null);
                        break;
                    case FolderTreeNode.NodeKind.Phone:
                        SensorsHelper.TrackerEvent("FoneM_Explorer_Click_Phone", null);
                        break;
                    case FolderTreeNode.NodeKind.FirstSDCard:
                        SensorsHelper.TrackerEvent("FoneM_Explorer_Click_UDisk", null);
                        break;
                    case FolderTreeNode.NodeKind.UDisk:
                        SensorsHelper.TrackerEvent("FoneM_Explorer_Click_UDisk", null);
                        break;
                    case FolderTreeNode.NodeKind.SecondSDCard:
                        break;
                    default:
                        break;
                }
            }
        }

        private void CollectBtnClick(string sensorsEvent, string sensorsSource)
        {
            string source = string.Empty;
            try
            {
                // The source comes from the tree path up to its first backslash, compared with
                // localized root titles; a node that matches none leaves source empty.
                if (preSelectedNode is FolderTreeNode)
                {
                    FolderTreeNode node = preSelectedNode as FolderTreeNode;
                    string phoneTitle = ML.GetText("ContactInfo.PhoneTitle",
                        "Phone");
                    string sdCard = ML.GetText("INF_SD_Place", "SD Card");
                    string marks = ML.GetText("INF_Marks", "Marsk");
                    string path = node.FullPath;
                    string tempParentPath = path;
                    // A FullPath of "Phone\DCIM" gives "Phone", which matches the localized phone
                    // title when that title is "Phone".
                    if (path.IndexOf(@"\") != -1)
                    {
                        tempParentPath = path.Substring(0, path.IndexOf(@"\"));
                    }
                    if (tempParentPath == phoneTitle)
                    {
                        source = "Phone";
                    }
                    else if (tempParentPath == sdCard)
                    {
                        source = "UDisk";
                    }
                    else if (tempParentPath == marks)
                    {
                        source = FilesMainPage.XmlNodeName; ;
                    }
                }
            }
            catch (Exception ex)
            {
                // The exception is written to the console and rethrown, so no event is sent.
                Console.WriteLine(ex);
                throw;
            }

            SensorsHelper.TrackerEvent(sensorsEvent, sensorsSource, source);
        }

        private void CollectCompleted(object sender, SyncCompletedEventArgs e)
        {
            string result = string.Empty;

            // Results other than the three listed map to an empty string.
            switch (e.Result)
            {
                case SyncResult.Success:
                    result = "Success";
                    break;
                case SyncResult.Fail:
                    result = "Fail";
                    break;
                case SyncResult.Cancel:
                    result = "Cancel";
                    break;
                default:
                    break;
            }

            //添加文件完成事件
            if (sender is ImportFileTask)
            {
                // Import and export results send the same property set under different event
                // names; other senders send nothing.
                ImportFileTask task = sender as ImportFileTask;
                long fileSize = task.TotalSize;
                int fileCount = task.TotalCount;
                string failMsg = e.ErrorText;
                int failCode = e.ErrorCode;
                Dictionary<string, object> properties = new Dictionary<string, object>
                {
                    {"Result",result},
                    {"File_Num",fileCount},
                    {"File_Size",fileSize},
                    {"Fail_Msg",failMsg},
                    {"Fail_Code",failCode}
                };
                SensorsHelper.TrackerEvent("FoneM_Explorer_Add_Done", properties);
            }
            else if (sender is ExportFileTask)//导出文件完成事件
            {
                ExportFileTask task = sender as ExportFileTask;
                long fileSize = task.TotalSize;
                int fileCount = task.TotalCount;
                string failMsg = e.ErrorText;
                int failCode = e.ErrorCode;
                Dictionary<string, object> properties = new Dictionary<string, object>
                {
                    {"Result",result},
                    {"File_Num",fileCount},
                    {"File_Size",fileSize},
                    {"Fail_Msg",failMsg},
                    {"Fail_Code",failCode}
                };
                SensorsHelper.TrackerEvent("FoneM_Explorer_Export_Done", properties);
            }
        }
        #endregion

        protected override void Dispose(bool disposing)
        {
            // Designer components are disposed only on an explicit dispose, then the base class
            // finishes.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
