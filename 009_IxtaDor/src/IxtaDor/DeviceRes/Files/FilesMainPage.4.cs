/*
 * Runs the file browser's operations on a connected device: finishing an export or cut, deleting,
 * searching, showing device paths, working out which commands the current selection allows,
 * checking export targets on the PC, renaming, and jumping to a typed location. Deletion is a
 * two-step flow: DeleteFiles builds a DeleteFileTask and wires its events, and
 * DeleteFile_Completed later updates buffers, the list view, the tree and the back/forward
 * history. Searching starts a device task whose pages arrive in SyncPageRead, are filtered against
 * the node's SearchKey and are handed to OnsyncPageRead through SafeInvoke, while
 * SyncCompletedHandler ends the search. Fields such as isSearching, isShowSearchResult, task,
 * deleteTask, copyFiles and the two card root paths are shared by these paths.
 */
using System;
using System.IO;
using System.Drawing.Drawing2D;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Text;
using System.Windows.Forms;

using ZALRELIN.Common;
using ZALRELIN.Device;

using WUL.Localization;
using WUL.Ctrls;
using WUL.Ctrls.Html;

using IxtaDor.DeviceRes.MediaCommon;
using IxtaDor.Util;
using System.Linq;

namespace IxtaDor.DeviceRes.Files
{
    public partial class FilesMainPage : NavigatePage
    {
        /// <summary>
        /// Handles the end of an export. When the export was a cut, it removes the cut items from
        /// the source folder's buffer, the tree and the list view, then clears copyFiles for a
        /// device-side cut, restores the cursor, opens openFileName when one is set, and finally
        /// calls CollectCompleted.
        /// </summary>
        private void ExportFile_Completed(object sender, SyncCompletedEventArgs e)
        {
            if (exportFileTask != null && exportFileTask.CutItems.Count > 0)
            {
                if (needUpdateBufferNodeAfterCut != null)
                {
                    // Drops the cut paths from the source node's buffer, so that buffer no longer
                    // lists items that were moved away.
                    needUpdateBufferNodeAfterCut.DeleteBuffer(exportFileTask.CutItems);
                    tvFolders.BeginUpdate();
                    // Tree changes are made between BeginUpdate and EndUpdate, so the tree
                    // repaints once instead of once for every removed node.
                    foreach (FolderTreeNode node in cutNodes)
                    {
                        node.Remove();
                    }
                    // After the last child is removed, HasChildren is cleared so the node stops
                    // reporting children.
                    if (needUpdateBufferNodeAfterCut.Nodes.Count == 0)
                        needUpdateBufferNodeAfterCut.HasChildren = false;
                    tvFolders.SelectedNode = needUpdateBufferNodeAfterCut;

                    tvFolders.EndUpdate();
                    // Removes the detached nodes from the back/forward history, so navigation
                    // cannot land on a node that is no longer in the tree.
                    DeleteTreeNodeInStack(cutNodes);
                }

                try
                {
                    lvFiles.BeginUpdate();
                    // Indexed loop with a step back after each removal. RemoveAt shifts the next
                    // item into slot i, and i-- makes the loop look at that slot again. For items
                    // [A,B,C] with B cut: at i=1 B is removed, i becomes 0, and the loop moves on
                    // to 1, which is now C. The break stops comparing a removed item against
                    // further cut entries.
                    for (var i = 0; i < lvFiles.Items.Count; i++)
                    {
                        foreach (DirOrFile dof in exportFileTask.CutItems)
                        {
                            DirOrFileItem item = lvFiles.Items[i] as DirOrFileItem;
                            // Paths are compared case-insensitively (the third argument is true).
                            if (string.Compare(dof.Path, item.FullPath, true) == 0)
                            {
                                this.lvFiles.Items.RemoveAt(i);
                                i--;
                                break;
                            }
                        }
                    }
                }
                finally
                {
                    lvFiles.EndUpdate();
                }
            }
            // After a device-side cut the pending copy list is dropped, because its sources have
            // been moved.
            if (isMobileDeviceFileCut)
            {
                this.copyFiles = null;
            }

            // The cursor and the progress window are changed through SafeBeginInvoke, which only
            // posts the work. Process.Start therefore runs right away on the current thread and
            // may open the exported file before the window hides.
            if (!String.IsNullOrEmpty(openFileName))
            {
                SafeBeginInvoke(new MethodInvoker(() =>
                {
                    this.UseWaitCursor = false;

                    ShowTransferProgressWindow(false);
                }));
                Process.Start(openFileName);
            }
            else
            {
                SafeBeginInvoke(new MethodInvoker(() =>
                {
                    this.UseWaitCursor = false;
                }));
            }

            CollectCompleted(sender, e);
        }

        /// <summary>
        /// Deletes either the selected tree folder (isTreeNodeDelete true) or the selected list
        /// items after asking the user. The flag is also stored in a field, because
        /// DeleteFile_Completed reads it to pick the node whose buffer must shrink.
        /// </summary>
        private void DeleteFiles(bool isTreeNodeDelete)
        {
            // The usage event is recorded before any check, so it is logged even when nothing ends
            // up being deleted.
            GACollectHelper.CollectDataByPlatfrom("Explorer1", "Explorer_Delete0", "", device);

            bool enableDelete = false;
            this.isTreeNodeDelete = isTreeNodeDelete;
            bool isSDCardFiles = IsSDCardFiles();

            FolderTreeNode selectedNode = null;

            if (isTreeNodeDelete)
            {
                selectedNode = tvFolders.SelectedNode as FolderTreeNode;
                // A tree delete needs a selected folder and either an SD card location or the
                // CanDelete bit. SD card folders skip the attribute test.
                enableDelete = selectedNode != null && (isSDCardFiles || (((selectedNode.FileAttribute) & ZALRELIN.Device.FileAttribute.CanDelete) == ZALRELIN.Device.FileAttribute.CanDelete));
            }
            else
            {

                // For list deletes, any selection enables the prompt. Items without permission are
                // filtered one by one further down and are skipped without a message.
                enableDelete = lvFiles.SelectedItems.Count > 0;
            }

            if (enableDelete)
            {

                if (MsgBox.ShowQuestion(ML.GetText("INF_DeleteFiles", "Are you sure to delete these files?")) == System.Windows.Forms.DialogResult.Yes)
                {
                    if (isTreeNodeDelete)
                    {
                        deleteTask = new DeleteFileTask(selectedNode, device);
                    }
                    else
                    {
                        List<DirOrFileItem> fileList = new List<DirOrFileItem>();
                        foreach (DirOrFileItem item in lvFiles.SelectedItems)
                        {
                            if (isSDCardFiles || (((item.FileAttribute) & ZALRELIN.Device.FileAttribute.CanDelete) == ZALRELIN.Device.FileAttribute.CanDelete))
                            {
                                item.EndEdit();    // To prevent file rename after deleted.
                                fileList.Add(item);
                                // For a folder item, the matching tree node is looked up below the
                                // selected folder and attached to the item. DeleteFile_Completed
                                // later removes the nodes the task reports in DeletedTreeNodes.
                                if (item.ItemType != FileItemType.File)
                                {
                                    FolderTreeNode node = FindTreeNode(item.FullPath, tvFolders.SelectedNode as FolderTreeNode);
                                    if (node != null)
                                    {
                                        item.TreeNode = node;
                                    }
                                }
                            }
                        }
                        deleteTask = new DeleteFileTask(fileList.ToArray(), device);
                    }

                    ShowTransferProgressWindow(true);

                    // Progress, status and completion handlers are attached before the task is
                    // passed to transferingMask_AsscionTask.
                    deleteTask.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(transferingMask_TransferProgressChanged);
                    deleteTask.StatusTextChangedEvent += new IxtaDor.DeviceRes.MediaCommon.StatusChangedEventHandler(transferingMask_TransferContentChanged);
                    deleteTask.Completed += DeleteFile_Completed;

                    transferingMask_AsscionTask(deleteTask);
                }
                // Runs whether the user answered Yes or not, and puts back the node that was
                // selected before the dialog.
                if (isTreeNodeDelete)
                {
                    tvFolders.SelectedNode = selectedNode;
                }
            }
        }

        /// <summary>
        /// Completion handler for DeleteFileTask. All control updates are posted with
        /// SafeBeginInvoke, while CollectDeleteCompleted is called straight away on the calling
        /// thread, so the tracker event may be sent before the UI is updated. The tree and list are
        /// updated only when at least one file was actually deleted.
        /// </summary>
        private void DeleteFile_Completed(object sender, SyncCompletedEventArgs e)
        {
            FolderTreeNode parentNode = null;
            SafeBeginInvoke(new MethodInvoker(() =>
            {
                if (deleteTask.DeletedFiles.Count > 0)
                {
                    // Reloads storage information and blocks with WaitDone until it finishes, so
                    // free-space figures reflect the deletion before the views change.
                    device.StorageInfos.Load(UpdateStorageInfos, true).WaitDone();


                    // For a tree delete the selected node is the deleted folder, so its parent
                    // owns the buffer. For a list delete the selected node is the folder that
                    // holds the items.
                    if (isTreeNodeDelete)
                    {
                        parentNode = tvFolders.SelectedNode.ParentNode as FolderTreeNode;
                    }
                    else
                    {
                        parentNode = tvFolders.SelectedNode as FolderTreeNode;
                    }

                    if (parentNode != null)
                    {
                        parentNode.DeleteBuffer(deleteTask.DeletedFiles);
                    }

                    lvFiles.BeginUpdate();
                    foreach (DirOrFileItem item in deleteTask.DeletedListViewItems)
                    {
                        lvFiles.Items.Remove(item);
                    }
                    lvFiles.EndUpdate();

                    tvFolders.BeginUpdate();
                    // A deleted folder node that has buffered data is also removed from its own
                    // parent's buffer, and then it is detached from the tree.
                    foreach (FolderTreeNode node in deleteTask.DeletedTreeNodes)
                    {
                        if (node.ParentNode != null && node.BufferData != null)
                        {
                            FolderTreeNode pnode = node.ParentNode as FolderTreeNode;
                            if (pnode != null)
                            {
                                pnode.DeleteBuffer(deleteTask.DeletedFiles);
                            }
                        }
                        node.Remove();
                    }

                    // The parent's expander state is cleared once it has no child nodes left.
                    if (parentNode.Nodes != null && parentNode.Nodes.Count == 0)
                        parentNode.HasChildren = false;
                    tvFolders.EndUpdate();
                    DeleteTreeNodeInStack(deleteTask.DeletedTreeNodes);
                }
                // Cursor and progress window are reset even when nothing was deleted.
                this.UseWaitCursor = false;
                ShowTransferProgressWindow(false);
            }));

            CollectDeleteCompleted(sender);
        }

        /// <summary>
        /// Sends a tracker event with the total item count and size of a finished DeleteFileTask.
        /// Any other sender type is ignored.
        /// </summary>
        private void CollectDeleteCompleted(object sender)
        {

            if (sender is DeleteFileTask)
            {
                DeleteFileTask delTask = sender as DeleteFileTask;
                int totalCount = delTask.TotalCount;
                long totalSize = delTask.TotalSize;
                Dictionary<string, object> dicMsg = new Dictionary<string, object>()
                {
                    {"Total_Num",totalCount},
                    {"Total_Size",totalSize}
                };
                SensorsHelper.TrackerEvent("FoneM_Explorer_Delete_Done", dicMsg);
            }
        }

        /// <summary>
        /// Starts a device search under the selected folder. An empty string reloads the folder
        /// with LoadData(true) and cancels any running task instead. When nothing is selected,
        /// nothing happens.
        /// </summary>
        private void DoSearch(string strSearch)
        {
            FolderTreeNode node = tvFolders.SelectedNode as FolderTreeNode;
            if (node != null)
            {
                if (string.IsNullOrEmpty(strSearch))
                {
                    LoadData(true);
                    if (task != null)
                        task.Cancel();
                    return;
                }
                Loger.WriteLine(">>>" + strSearch);

                // The search string is passed as the user state and is also stored on the node,
                // before the task starts: SyncPageRead filters its pages against node.SearchKey.
                node.SearchKey = strSearch;
                task = device.FileManager.Search(node.FolderPath, strSearch, SyncCompletedHandler, SyncPageRead, strSearch);

                // Search may return null. In that case no search flags change and the list keeps
                // its current content.
                if (task != null)
                {
                    // isSearchView keeps New Folder and Import disabled in UpdateButtonState.
                    // isShowSearchResult decides whether completion writes the result caption.
                    isSearchView = true;
                    isShowSearchResult = true;
                    node.Searched = true;

                    isSearching = true;
                    btnRefresh.ToolTip = ML.GetText("INF_StopSearch");
                    task.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(task_ProgressChanged);
                    UpdateButtonState(isSearching);
                    // The list is emptied so that only matches delivered through
                    // SyncPageRead/OnsyncPageRead are shown.
                    lvFiles.Items.Clear();
                    SetSelectLabelText();
                }
            }
        }

        /// <summary>
        /// Stops a running search and blocks in WaitDone until the task ends. showSearchResult
        /// controls whether a later completion still labels and docks the results. The task field
        /// is left assigned.
        /// </summary>
        public void CancelSearch(bool showSearchResult)
        {
            if (task != null)
            {
                if (!task.IsCompleted)
                {
                    task.Cancel();
                }
                // Progress is unsubscribed before waiting, so no further progress updates reach
                // the bar after the cancel.
                task.ProgressChanged -= this.task_ProgressChanged;
                task.WaitDone();
            }

            isSearching = false;
            isShowSearchResult = showSearchResult;
            UpdateButtonState(isSearching);
            ShowShadowWindow(false);
        }

        /// <summary>
        /// Search completion, run on the UI thread through SafeInvoke. The lambda reads the
        /// captured e, not its own args.
        /// </summary>
        public void SyncCompletedHandler(object sender, SyncCompletedEventArgs e)
        {
            SafeInvoke(new ZALRELIN.Device.SyncCompletedHandler((obj, args) =>
            {
                // A SendAborted result returns without touching the controls, which leaves them as
                // the code that stopped the search set them.
                if (e.Result == SyncResult.SendAborted)
                {
                    return;
                }

                if (IsDisposed)
                {
                    return;
                }

                pbProgress.Visible = false;
                isSearching = false;
                btnRefresh.ToolTip = ML.GetText("INF_Refresh", "Refresh");
                UpdateButtonState(isSearching);

                FolderTreeNode node = tvFolders.SelectedNode as FolderTreeNode;
                if (node != null && isShowSearchResult)
                {
                    // The caption uses the searched folder's Text, not the search key. Searching
                    // inside "Music" shows Search "Music" Result.
                    edtLocation.Text = string.Format(ML.GetText("INF_SearchResult", "Search \"{0}\" Result"), node.Text);
                }
                // DockControls is called only when the search produced no items and results are
                // meant to be shown.
                if (lvFiles.Items.Count == 0 && isShowSearchResult)
                {
                    DockControls();
                }
            }), new object[] { sender, e });
        }

        /// <summary>
        /// Called once for each page of search results while isSearching is set. Each entry is
        /// treated as a device path string and kept only when its file name contains the node's
        /// SearchKey, ignoring case. Each kept path costs one GetFileInfo call. For key "IMG":
        /// "/DCIM/img_01.jpg" is kept, while "/IMG/a.txt" is dropped, because only the final name
        /// is tested.
        /// </summary>
        public void SyncPageRead(object sender, SyncPageReadEventArgs e)
        {
            if (isSearching && !IsDisposed)
            {
                List<IDeviceFileInfo> _fileList = new List<IDeviceFileInfo>();
                ArrayList searchList = new ArrayList();
                // The page items are copied into an ArrayList so they can be indexed. Each one is
                // cast to string below, so a non-string entry would throw.
                searchList.AddRange(e.Items);
                for (int i = 0; i < searchList.Count; i++)
                {
                    // The selected node is read again for every entry. With no selection, no entry
                    // is kept.
                    FolderTreeNode node = tvFolders.SelectedNode as FolderTreeNode;
                    if (node != null)
                    {
                        string filePath = (string)searchList[i];
                        if (Global.GetFileName(filePath.ToLower()).Contains(node.SearchKey.ToLower()))
                        {
                            IDeviceFileInfo fileInfo = device.FileManager.GetFileInfo(filePath);
                            _fileList.Add(fileInfo);
                        }
                    }
                }
                // The filtered list, even an empty one, is handed to OnsyncPageRead on the UI
                // thread.
                SafeInvoke(new SafePageRead(OnsyncPageRead), new object[] { sender, _fileList });
            }
        }

        /// <summary>
        /// Adds one search-view item for each non-null result that has a name, with its display
        /// path as tooltip. It stops early if the page was disposed or the search ended. The return
        /// runs inside try, so finally still hides the shadow window and ends the list update.
        /// Exceptions are traced and swallowed, and items already added stay.
        /// </summary>
        public void OnsyncPageRead(object sender, List<IDeviceFileInfo> fileList)
        {
            lvFiles.BeginUpdate();
            try
            {
                foreach (IDeviceFileInfo file in fileList)
                {
                    if (IsDisposed || !isSearching)
                    {
                        return;
                    }

                    if (file != null)
                    {
                        if (!String.IsNullOrEmpty(file.Name))
                        {
                            DirOrFileItem _item = new DirOrFileItem(device, file);
                            _item.ToolTip = DevicePathToFolderPath(_item.FullPath);
                            _item.viewType = FileViewType.Search;
                            lvFiles.Items.Add(_item);
                            // The count label shows the running total only while nothing is
                            // selected, so an active selection's label is not overwritten.
                            if (lvFiles.SelectedItems.Count < 1)
                            {
                                labSelectedCount.Text = string.Format(ML.GetText("INF_SearchFileCount", "{0} items"), lvFiles.Items.Count);
                                ShowFreeSpace(null);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Trace.Write(ex.Message);
            }
            finally
            {
                ShowShadowWindow(false);
                lvFiles.EndUpdate();
            }
        }

        /// <summary>
        /// Turns a device path into the path shown to the user. iOS gets the localized "Phone"
        /// prefix. OSX drops the first segment: "/a/b/c" splits into [a,b,c] and becomes
        /// "Phone/b/c". Other platforms return null for an empty path, replace a card root with an
        /// SD card caption, and otherwise fall back to the Phone prefix.
        /// </summary>
        private string DevicePathToFolderPath(string devicePath)
        {
            if (device.DeviceInfo.OSPlatform == MobilePlatformID.iOS)
            {
                return ML.GetText("ContactInfo.PhoneTitle", "Phone") + devicePath;
            }
            else if (device.DeviceInfo.OSPlatform == MobilePlatformID.OSX)
            {
                string[] paths = SplitPath(devicePath);
                string fullPath = string.Empty;
                for (int i = 1; i < paths.Length; i++)
                {
                    fullPath += "/" + paths[i];
                }
                return ML.GetText("ContactInfo.PhoneTitle", "Phone") + fullPath;
            }
            if (string.IsNullOrEmpty(devicePath))
                return null;

            bool cardRootNull = string.IsNullOrEmpty(cardRootPath);
            bool externalCardRootNull = string.IsNullOrEmpty(externalCardRootPath);
            string SDCardCaption = string.Empty;
            string exSDCardCaption = string.Empty;
            // With both roots set, the internal card is captioned "SD Card(1)" and the external
            // "SD Card(2)". With only one set, its caption is plain "SD Card".
            if (!cardRootNull)
            {
                string sdTarget = externalCardRootNull ? string.Empty : "(1)";
                SDCardCaption = ML.GetText("INF_SD_Place", "SD Card") + sdTarget;
            }
            if (!externalCardRootNull)
            {
                string sdTarget = cardRootNull ? string.Empty : "(2)";

                exSDCardCaption = ML.GetText("INF_SD_Place", "SD Card") + sdTarget;
            }

            // The internal root is tried first, and its length is cut from the front of the path.
            // With root "/mnt/sd" and both roots set, "/mnt/sd/DCIM/a.jpg" becomes "SD
            // Card(1)/DCIM/a.jpg".
            if (!string.IsNullOrEmpty(cardRootPath) && devicePath.IndexOf(cardRootPath) >= 0)
            {
                return SDCardCaption + devicePath.Substring(cardRootPath.Length);
            }
            else if (!string.IsNullOrEmpty(externalCardRootPath) && devicePath.IndexOf(externalCardRootPath) >= 0)
            {
                return exSDCardCaption + devicePath.Substring(externalCardRootPath.Length);
            }
            return ML.GetText("ContactInfo.PhoneTitle", "Phone") + devicePath;
        }

        /// <summary>
        /// Marshals search progress to the UI thread, shows the bar on the first report, and sets
        /// its value from ProgressPercentage.
        /// </summary>
        private void task_ProgressChanged(object sender, System.ComponentModel.ProgressChangedEventArgs e)
        {
            SafeInvoke(new ProgressChangedEventHandler((obj, args) =>
            {
                if (!pbProgress.Visible)
                {
                    this.pbProgress.Visible = true;
                }

                pbProgress.Value = e.ProgressPercentage;
            }), new object[] { sender, e });
        }

        /// <summary>
        /// Depth-first search below selectedNode for a folder whose FolderPath matches fullPath,
        /// ignoring case. When realName is given, RealName must also match exactly, and a path
        /// match with the wrong real name is skipped without descending into it. Only children that
        /// report HasChildren and hold non-empty BufferData are descended into, so folders not yet
        /// loaded are not searched. Returns null when there is no match, and selectedNode must not
        /// be null.
        /// </summary>
        private FolderTreeNode FindTreeNode(string fullPath, FolderTreeNode selectedNode, string realName = "")
        {
            FolderTreeNode result = null;
            foreach (FolderTreeNode currtNode in selectedNode.Nodes)
            {
                if (String.Equals(currtNode.FolderPath, fullPath, StringComparison.InvariantCultureIgnoreCase))
                {
                    if (!string.IsNullOrEmpty(realName) && !currtNode.RealName.Equals(realName))
                        continue;
                    result = currtNode;
                    break;
                }
                if (currtNode.HasChildren && currtNode.BufferData != null && currtNode.BufferData.Count > 0)
                {
                    result = FindTreeNode(fullPath, currtNode, realName);
                    if (result != null)
                        break;
                }
            }
            return result;
        }

        /// <summary>
        /// Removes deleted or detached nodes (TreeView null) from both history stacks while keeping
        /// their order. Popping into tempStack reverses the order and popping back restores it.
        /// Back stack top-to-bottom [C,B,A] with B deleted: tempStack becomes [A,C], and the back
        /// stack again [C,A].
        /// </summary>
        private void DeleteTreeNodeInStack(List<FolderTreeNode> deletedTreeNodes)
        {
            Stack<FolderTreeNode> tempStack = new Stack<FolderTreeNode>(backWardStack.Count);
            while (backWardStack.Count > 0)
            {
                FolderTreeNode node = backWardStack.Pop();
                if (!deletedTreeNodes.Contains(node) && node.TreeView != null)
                {
                    tempStack.Push(node);
                }
            }
            while (tempStack.Count > 0)
            {
                FolderTreeNode node1 = tempStack.Pop();
                backWardStack.Push(node1);
            }
            tempStack.Clear();

            while (forWardStack.Count > 0)
            {
                FolderTreeNode node = forWardStack.Pop();
                if (!deletedTreeNodes.Contains(node) && node.TreeView != null)
                {
                    tempStack.Push(node);
                }
            }
            while (tempStack.Count > 0)
            {
                FolderTreeNode node2 = tempStack.Pop();
                if (node2 == null)
                    break;
                forWardStack.Push(node2);
            }
            // Back needs at least two entries, Forward at least one.
            btnBack.Enabled = backWardStack.Count > 1;
            btnForward.Enabled = forWardStack.Count > 0;
        }

        /// <summary>
        /// Builds export entries from the pending copy list, then filters them against the
        /// destination. A null or empty copyFiles gives an empty list, or null when the destination
        /// is invalid.
        /// </summary>
        private List<DirOrFile> BuildExportItems(string destLocation)
        {
            List<DirOrFile> selectedFiles = new List<DirOrFile>();
            if (copyFiles != null && copyFiles.Count > 0)
            {
                foreach (FileCopyData item in copyFiles)
                {
                    selectedFiles.Add(new DirOrFile(item.Path, item.IsDirectory));
                }
            }

            return CheckFilesOnPC(destLocation, selectedFiles);
        }

        /// <summary>
        /// Builds export entries from the selected tree folder, or from the selected list items
        /// that are readable and not shortcuts. For an export done to open a file, the destination
        /// check is skipped and the list is returned as built.
        /// </summary>
        private List<DirOrFile> BuildExportItems(bool isTreeNodeExport, string destLocation, bool isOpenFileExport)
        {
            List<DirOrFile> selectedFiles = new List<DirOrFile>();
            if (isTreeNodeExport)
            {
                FolderTreeNode node = tvFolders.SelectedNode as FolderTreeNode;
                if (node != null)
                {
                    selectedFiles.Add(new DirOrFile(node.FolderPath, true));
                }
            }
            else
            {
                foreach (DirOrFileItem item in lvFiles.SelectedItems)
                {
                    if (item.ItemType != FileItemType.ShortCut && (item.FileAttribute & ZALRELIN.Device.FileAttribute.CanRead) == ZALRELIN.Device.FileAttribute.CanRead)
                    {
                        selectedFiles.Add(new DirOrFile(item.FullPath, item.ItemType == FileItemType.Folder));
                    }
                }
            }
            if (isOpenFileExport)
                return selectedFiles;

            return CheckFilesOnPC(destLocation, selectedFiles);
        }

        /// <summary>
        /// True when the path equals either card root, ignoring case. A root that is not set is not
        /// tested.
        /// </summary>
        private bool IsSDCardRootPath(string path)
        {
            bool result = false;
            if (!string.IsNullOrEmpty(cardRootPath))
            {
                result = string.Compare(cardRootPath, path, true) == 0;
            }
            if (!result && !string.IsNullOrEmpty(externalCardRootPath))
            {
                result = string.Compare(externalCardRootPath, path, true) == 0;
            }
            return result;
        }

        /// <summary>
        /// Combines into OperationControl the commands allowed for the current tree or list
        /// selection. SD card locations are allowed every command they can reach, whatever their
        /// attributes. With nothing selected in the tree, it returns None.
        /// </summary>
        private OperationControl CheckOperationControl(bool isTreeViewSelected)
        {
            FileAttribute fileAttribute = 0;
            OperationControl operationControl = OperationControl.None;

            FolderTreeNode selectedNode = tvFolders.SelectedNode as FolderTreeNode;
            if (selectedNode != null)
            {
                bool isSDCardFiles = IsSDCardFiles();

                bool isWriteable = false;

                //If only choose tree node, no media files choosed
                if (isTreeViewSelected)
                {
                    // An SD card root below the top level allows only Export, and the early return
                    // also skips the Paste check.
                    if (IsSDCardRootPath(selectedNode.FolderPath) && selectedNode.Level > 1)
                    {
                        operationControl |= OperationControl.CanExport;
                        return operationControl;
                    }

                    fileAttribute = selectedNode.FileAttribute;
                    bool isReadable = (fileAttribute & ZALRELIN.Device.FileAttribute.CanRead) == ZALRELIN.Device.FileAttribute.CanRead;
                    isWriteable = (fileAttribute & ZALRELIN.Device.FileAttribute.CanWrite) == ZALRELIN.Device.FileAttribute.CanWrite;

                    // Cut, Delete and Rename are offered only for nodes below level 1. Import
                    // needs write access, while Open, Copy and Export need read access.
                    if (selectedNode.Level > 1)
                    {
                        if (isSDCardFiles || (selectedNode.FileAttribute & ZALRELIN.Device.FileAttribute.CanCut) == ZALRELIN.Device.FileAttribute.CanCut)
                        {
                            operationControl |= OperationControl.CanCut;
                        }
                        if (isWriteable || isSDCardFiles)
                        {
                            operationControl |= OperationControl.CanDelete | OperationControl.CanRename;
                        }
                    }

                    if (isWriteable || isSDCardFiles)
                    {
                        operationControl |= OperationControl.CanImport;
                    }
                    if (isReadable || isSDCardFiles)
                    {
                        operationControl |= OperationControl.CanOpen | OperationControl.CanCopy | OperationControl.CanExport;
                    }
                }
                else
                {
                    int selectedCount = lvFiles.SelectedItems.Count;

                    // With no list items selected, only Import is possible, and it depends on the
                    // folder's write bit.
                    if (selectedCount == 0)
                    {
                        isWriteable = (selectedNode.FileAttribute & ZALRELIN.Device.FileAttribute.CanWrite) == ZALRELIN.Device.FileAttribute.CanWrite;
                        if (isWriteable || isSDCardFiles)
                        {
                            operationControl |= OperationControl.CanImport;
                        }
                    }
                    else
                    {
                        // Attributes of the selected items are merged with OR. An item marked
                        // NoPermission is merged with AND instead, so bits gathered from earlier
                        // items can be cleared while later items add theirs again. Shortcuts that
                        // have some permission are left out entirely.
                        foreach (DirOrFileItem item in lvFiles.SelectedItems)
                        {
                            if (item.ItemType != FileItemType.ShortCut && item.FileAttribute != ZALRELIN.Device.FileAttribute.NoPermission)
                            {
                                fileAttribute |= item.FileAttribute;
                            }
                            else if (item.FileAttribute == ZALRELIN.Device.FileAttribute.NoPermission)
                            {
                                fileAttribute &= item.FileAttribute;
                            }
                        }

                        bool isReadable = (fileAttribute & ZALRELIN.Device.FileAttribute.CanRead) == ZALRELIN.Device.FileAttribute.CanRead;
                        isWriteable = (fileAttribute & ZALRELIN.Device.FileAttribute.CanWrite) == ZALRELIN.Device.FileAttribute.CanWrite;
                        if (isSDCardFiles || (fileAttribute & ZALRELIN.Device.FileAttribute.CanCut) == ZALRELIN.Device.FileAttribute.CanCut)
                        {
                            operationControl |= OperationControl.CanCut;
                        }
                        if (isWriteable || isSDCardFiles)
                        {
                            operationControl |= OperationControl.CanDelete | OperationControl.CanRename;
                        }
                        if (selectedCount > 0)
                        {
                            // Import depends on the folder being written to, not on the selected
                            // items, so the folder's attribute replaces the merged one here.
                            fileAttribute = selectedNode.FileAttribute;
                            isWriteable = (fileAttribute & ZALRELIN.Device.FileAttribute.CanWrite) == ZALRELIN.Device.FileAttribute.CanWrite;
                            if (isWriteable || isSDCardFiles)
                            {
                                operationControl |= OperationControl.CanImport;
                            }
                        }
                        if (isReadable || isSDCardFiles)
                        {
                            operationControl |= OperationControl.CanCopy | OperationControl.CanExport;
                            // Open is offered only for a single selected item.
                            if (selectedCount == 1)
                            {
                                operationControl |= OperationControl.CanOpen;
                            }
                        }
                    }
                }
                // In every path that reaches this point, isWriteable holds the current folder's
                // write bit, so Paste depends on the target folder. It also needs either a pending
                // copy list or files on the clipboard.
                if (copyFiles != null || DragDropHelper.Instance.GetClipboardFiles() != null)
                {
                    if (isWriteable || isSDCardFiles)
                    {
                        operationControl |= OperationControl.CanPaste;
                    }
                }
            }

            return operationControl;
        }

        /// <summary>
        /// True when the selected folder's path starts with either card root. Unlike
        /// IsSDCardRootPath, this StartsWith test does not ignore case.
        /// </summary>
        private bool IsSDCardFiles()
        {
            bool result = false;
            FolderTreeNode node = tvFolders.SelectedNode as FolderTreeNode;
            if (node != null)
            {
                if (!string.IsNullOrEmpty(cardRootPath))
                {
                    result = node.FolderPath.StartsWith(cardRootPath);
                }
                if (!result && !string.IsNullOrEmpty(externalCardRootPath))
                {
                    result = node.FolderPath.StartsWith(externalCardRootPath);
                }
            }
            return result;
        }

        /// <summary>
        /// Filters export sources against what already exists in destPath. It returns null for a
        /// missing destination or when the form is closing, an empty list after an exception, and
        /// otherwise the sources to copy. A name clash asks the user while ShouldShow is set, and
        /// once it is cleared the stored ShouldOverwrite answer is used. Example: destPath holding
        /// "Photo.JPG" clashes with source "/DCIM/photo.jpg".
        /// </summary>
        private List<DirOrFile> CheckFilesOnPC(string destPath, List<DirOrFile> sourceDirOrFiles)
        {
            if (string.IsNullOrEmpty(destPath) || !Directory.Exists(destPath)) return null;
            try
            {
                string[] fses = Directory.GetFileSystemEntries(destPath);
                List<DirOrFile> filesExport = new List<DirOrFile>(fses.Length);
                bool shouldContinue = true;
                foreach (DirOrFile fileItem in sourceDirOrFiles)
                {
                    shouldContinue = true;
                    if (CheckFileName(fileItem.Path, fses))
                    {
                        if (CopyFileConfirmForm.ShouldShow)
                        {
                            string msg = string.Empty;
                            if (fileItem.IsFolder)
                            {
                                msg = string.Format(ML.GetText("INF_DirExists", "This folder already contains a folder named '{0}'. Would you like to replace the existing folder?"), Global.GetFileName(fileItem.Path));
                            }
                            else
                            {
                                msg = string.Format(ML.GetText("INF_FileExists", "This folder already contains a file named '{0}'. Would you like to replace the existing file?"), Global.GetFileName(fileItem.Path));
                            }
                            using (CopyFileConfirmForm confirmForm = copyFileConfirmForm = new CopyFileConfirmForm(msg, true))
                            {
                                // The checkbox is offered only when more than one item is being
                                // exported.
                                copyFileConfirmForm.ShowCheckBox = sourceDirOrFiles.Count > 1;
                                shouldContinue = (copyFileConfirmForm.ShowDialog(this) == DialogResult.Yes);
                                // If the page began closing while the dialog was open, ShouldShow
                                // is reset and null aborts the export.
                                if (isFormClosing)
                                {
                                    CopyFileConfirmForm.ShouldShow = true; return null;
                                }
                            }
                        }
                        else
                        {
                            shouldContinue = CopyFileConfirmForm.ShouldOverwrite;
                        }
                    }
                    if (shouldContinue)
                    {
                        filesExport.Add(fileItem);
                    }
                }
                // ShouldShow is reset after the batch so the next export asks again.
                CopyFileConfirmForm.ShouldShow = true;
                return filesExport;
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine("<FileMainPage> CheckFilesOnPC error: " + ex.Message);
                System.Diagnostics.Trace.WriteLine(ex.StackTrace);
            }
            return new List<DirOrFile>();
        }

        /// <summary>
        /// Compares only the final name component of the path with each entry's name, ignoring
        /// case.
        /// </summary>
        private bool CheckFileName(string path, string[] paths)
        {
            string fileName = Global.GetFileName(path);
            foreach (string item in paths)
            {
                if (string.Compare(Global.GetFileName(item), fileName, true) == 0)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Starts in-place renaming. For a tree node it sets isTreeNodeEditing before BeginEdit.
        /// For the list, a context-menu rename edits the item under the point where the menu
        /// opened, and F2 or a miss (index -1) edits the selected item.
        /// </summary>
        private void RenameStart(bool treeNodeRename, bool fromF2)
        {

            if (treeNodeRename)
            {
                FolderTreeNode node = tvFolders.SelectedNode as FolderTreeNode;
                if (node != null)
                {
                    isTreeNodeEditing = true;
                    node.BeginEdit();
                }
            }
            else
            {
                int nFocusIdx = -1;
                if (!fromF2)
                    nFocusIdx = lvFiles.IndexFromPoint(lvFiles.PointToClient(menuOpenPoint));

                DirOrFileItem selecteditem = null;
                if (nFocusIdx > -1)
                    selecteditem = lvFiles.Items[nFocusIdx] as DirOrFileItem;
                else
                    selecteditem = lvFiles.SelectedItem as DirOrFileItem;
                if (selecteditem != null)
                    selecteditem.ShowEditor();
            }
        }

        /// <summary>
        /// Enables the toolbar from the tree folder's permissions. Export and Delete also need a
        /// list selection, and New Folder and Import stay off in search view. While searching, the
        /// location box is disabled and the progress bar shown.
        /// </summary>
        private void UpdateButtonState(bool searching)
        {
            OperationControl operationControl = CheckOperationControl(true);
            edtLocation.Enabled = !searching;

            btnNewFolder.Enabled = !isSearchView && !searching;
            pbProgress.Visible = searching;
            btnImport.Enabled = !isSearchView && !searching && ((operationControl & OperationControl.CanImport) == OperationControl.CanImport);

            btnExport.Enabled = !searching && ((operationControl & OperationControl.CanExport) == OperationControl.CanExport) && lvFiles.SelectedItems.Count > 0;
            btnDelete.Enabled = !searching && (((operationControl & OperationControl.CanDelete) == OperationControl.CanDelete) && lvFiles.SelectedItems.Count > 0);
        }

        /// <summary>
        /// Navigates to the path typed in the location box. The current node is kept so an invalid
        /// path can restore the selection. A lone separator selects the root. Otherwise the
        /// directory part, or the whole path when there is no file name, is walked in the tree, and
        /// a file name is then opened from the list. The mark button skin follows whether the
        /// reached folder is bookmarked.
        /// </summary>
        public void OpenFileorDirLocation()
        {
            // store treenode selected when typing in
            curSelectedItem = tvFolders.SelectedNode as FolderTreeNode;

            string filePath = this.edtLocation.Text.Trim();
            if (IsInvalidFilePath(filePath))
            {
                ShowInvalidMessageBox(filePath);
                return;
            }
            string fileName = Global.GetFileName(filePath);

            char CharPath = Path.DirectorySeparatorChar;
            FolderTreeNode nextSelectedItem = null;
            string fileDirPath = string.Empty;
            // Only a path made of the single directory separator character counts as the root.
            if (string.Compare(CharPath.ToString(), filePath, true) == 0)
            {
                nextSelectedItem = tvFolders.Nodes[0] as FolderTreeNode;
                if (nextSelectedItem != null)
                {
                    ShowDirectoriesAndFiles(nextSelectedItem, true);
                    return;
                }
            }
            else
            {
                if (!string.IsNullOrEmpty(fileName))
                {
                    fileDirPath = Global.GetDirectoryName(filePath);
                }
                else
                {
                    fileDirPath = filePath;
                }
                nextSelectedItem = FindTreeNode(fileDirPath, true);
            }

            if (nextSelectedItem == null)
            {
                ShowInvalidMessageBox(filePath);
                return;
            }

            if (!string.IsNullOrEmpty(fileName))
            {
                Open(filePath);
            }
            isMarked = FindXmlNodeBySourcePath(nextSelectedItem.FolderPath, false, FileItemType.Folder);
            if (isMarked)
            {
                this.btnMark.BackgroundSkin = "btnUnMark";
            }
            else
            {
                this.btnMark.BackgroundSkin = "btnMark";
            }
        }

        /// <summary>
        /// Selects the first list item whose text equals the path's file name, ignoring case, and
        /// opens it through the Open menu handler. Without a match it shows the message, then sets
        /// the location box to the previous node's RealPath, its FullPath when RealPath is empty,
        /// or the typed path when no node was kept.
        /// </summary>
        private void Open(string filePath)
        {

            bool result = false;
            foreach (DirOrFileItem item in lvFiles.Items)
            {
                if (!string.IsNullOrEmpty(filePath) && item != null)
                {
                    if (string.Compare(item.Text, Global.GetFileName(filePath), true) == 0)
                    {
                        result = true;
                        item.Selected = true;
                        tsmOpen_Click(null, null);
                        break;
                    }
                }
            }
            if (!result)
            {
                ShowInvalidMessageBox(filePath);
                this.edtLocation.Text = curSelectedItem != null ? ((string.IsNullOrEmpty(curSelectedItem.RealPath)) ? curSelectedItem.FullPath : curSelectedItem.RealPath) : filePath;
            }
        }

        //return value indicate whether file or dir exist in the devicemanager 
        private FolderTreeNode FindTreeNode(string filePath, bool SelectedTreeNode = true, bool ShowDirectoryAndFiles = true, bool isFromMarked = false)
        {
            // Walks the path one segment at a time: the first segment is matched among the
            // top-level nodes and each later one among the previous node's children, by Text and
            // ignoring case. Without isFromMarked, every node found on the way is shown. With it,
            // a node is loaded only when it has no children yet, and only the last node is shown.
            // A missing segment gives null.
            bool searched = false;
            //using middle node store the path searched,after search a middle node's nodes, transfer the middle node to next such as"/" to "Music"
            FolderTreeNode middleNode = null;
            StringBuilder middlePath = new StringBuilder();
            // A path with no segments shows the root node and returns it.
            if (SplitPath(filePath).Length < 1) { ShowDirectoriesAndFiles((FolderTreeNode)tvFolders.Nodes[0], true); return (FolderTreeNode)tvFolders.Nodes[0]; }
            string[] subChildNames = SplitPath(filePath);
            for (int i = 0; i < subChildNames.Length; i++)
            {
                string subChildName = subChildNames[i];
                middlePath.Append(subChildName);
                if (!searched)
                {
                    //search the first node according to ".\"
                    searched = true;
                    middleNode = GetFolderTreeNode(tvFolders.Nodes, subChildName);
                }
                else
                {
                    if (middleNode == null)
                    {
                        return null;
                    }
                    if (middleNode.Nodes.Count <= 0 & isFromMarked)
                    {
                        ShowDirectoriesAndFiles(middleNode, SelectedTreeNode);
                    }
                    // search subNode for middleNode
                    middleNode = GetFolderTreeNode(middleNode.Nodes, subChildName);
                }
                if (!isFromMarked)
                {
                    if (middleNode != null && ShowDirectoryAndFiles)
                    {
                        ShowDirectoriesAndFiles(middleNode, SelectedTreeNode);
                    }
                }
                else if (middleNode != null && (i == (subChildNames.Length - 1)))
                {
                    ShowDirectoriesAndFiles(middleNode, SelectedTreeNode);
                }
                middlePath.Append(Path.DirectorySeparatorChar);
            }
            return middleNode;
        }
        //split path according to Path.DirectorySeparatorChar and Path.AltDirectorySeparatorChar
        public string[] SplitPath(string fileOrDirName)
        {
            // Splits on both separator characters and drops empty parts, so "/a//b/" gives [a,b].
            return fileOrDirName.Split(new[] { Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar }, StringSplitOptions.RemoveEmptyEntries);
        }
        //get the tree node according to content of nodes and current contentNames 
        private FolderTreeNode GetFolderTreeNode(GTreeNodeCollection nodes, string PathCaption)
        {
            // Returns the first child that is a FolderTreeNode and whose Text equals the caption,
            // ignoring case, or null.
            FolderTreeNode result = null;
            for (int index = 0; index < nodes.Count; index++)
            {
                result = nodes[index] as FolderTreeNode;
                if (result != null && string.Compare(result.Text, PathCaption, true) == 0)
                {
                    return result;
                }
            }
            return null;
        }
        //method to show invalid messagebox when the filePath isn't exist 
        private void ShowInvalidMessageBox(string filePath)
        {
            // Restores the selection saved before the typed navigation, reports the bad path, and
            // puts the typed path back in the location box.
            if (curSelectedItem != null)
            {
                tvFolders.SelectedNode = curSelectedItem;
            }
            MsgBox.ShowInfo(string.Format(ML.GetText("INF_InvalidPath", "IxtaDor can't find '{0}'. Please check the spelling and try again."), filePath));
            this.edtLocation.Text = filePath;
        }
    }
}
