/*
 * Implements the device file explorer's list-view commands and its marks (shortcuts to device
 * folders and files). Menu, toolbar, mouse and drag handlers route to opening, exporting,
 * importing, clipboard and rename operations. Opening a file exports it to a temporary folder;
 * opening a folder shows it and records it in the back/forward history. Marks are kept in an XML
 * file at MarksFilePath laid out as root element, then device element, then one element per mark.
 * They are mirrored in markList and as child nodes under the marks tree node, and isMarked tracks
 * whether the currently shown folder is marked. Imports and exports run as tasks whose progress
 * and completion events feed the shared transfer progress window.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Drawing.Imaging;
using System.Threading;
using System.Windows.Forms;
using System.IO;
using System.Diagnostics;
using IxtaDor.DeviceRes;
using System.Xml;
using WUL.Core;
using WUL.Localization;
using IxtaDor.Controls;
using IxtaDor.DeviceRes.Files;
using WUL.Ctrls;
using System.Linq;
using IxtaDor.DeviceRes.MediaCommon;
using ZALRELIN.Device;
using ZALRELIN.Common;


namespace IxtaDor.DeviceRes.Files
{
    /// <summary>
    /// Device Files Explorer
    /// </summary>
    public partial class FilesMainPage : NavigatePage
    {
        /// <summary>
        /// Rebuilds a tree-style location for a search hit, which has no tree node of its own. It
        /// prefixes the item's device path with the first segment of the selected tree node's
        /// FullPath. Example on Android: tree FullPath "Phone/DCIM" and item path
        /// "/storage/emulated/0/DCIM/a.jpg" give "Phone/storage/emulated/0/DCIM/a.jpg". Removing
        /// the emulated-storage prefix leaves "Phone/DCIM/a.jpg", and since the item is a file the
        /// last segment is cut, giving "Phone/DCIM".
        /// </summary>
        private string GetSearchResuldRealPath(DirOrFileItem item)
        {
            FolderTreeNode treeNode = (FolderTreeNode)this.tvFolders.SelectedNode;
            string destPath = treeNode.FullPath;
            destPath = item.FullPath.Replace("/", "/");
            // Outside Windows Phone the whole item path is appended after the root segment. On
            // Windows Phone only the part from the first "/" onward is kept before prefixing.
            if (device.DeviceInfo.OSPlatform != MobilePlatformID.WindowsPhone)
            {
                if (string.IsNullOrEmpty(treeNode.FullPath) == false)
                {
                    destPath = treeNode.FullPath.Split('/')[0] + destPath;
                }
                // Runs after the prefix is added, so the shared-storage prefix is removed from the
                // middle of the combined string.
                if (device.DeviceInfo.OSPlatform == MobilePlatformID.Android && destPath.Contains("/storage/emulated/0"))
                {
                    destPath = destPath.Replace("/storage/emulated/0", "");
                }
            }
            else
            {
                if (string.IsNullOrEmpty(treeNode.FullPath) == false)
                {
                    destPath = treeNode.FullPath.Split('/')[0] + destPath.Substring(destPath.IndexOf("/"));
                }
            }

            // Files resolve to their containing folder. This relies on the path containing at
            // least one '/'.
            if (item.ItemType != FileItemType.Folder)
            {
                destPath = destPath.Substring(0, destPath.LastIndexOf('/'));
            }
            return destPath;
        }
        /// <summary>
        /// Appends one DirOrFileItem per buffered entry without clearing the list.
        /// BeginUpdate/EndUpdate make the list repaint once for the whole batch instead of once per
        /// added item. ImportFile_Completed posts this to the UI thread.
        /// </summary>
        public void updateFiles(List<FileInfoBufferData> newAddedData)
        {
            lvFiles.BeginUpdate();

                foreach (FileInfoBufferData data in newAddedData)
                {
                    lvFiles.Items.Add(new DirOrFileItem(this.device, data));
                }

            lvFiles.EndUpdate();
        }

        /// <summary>
        /// Handles Open from the menu, double-click and similar triggers. Files are exported to a
        /// temp folder and opened. Folders and shortcut entries are navigated to and pushed onto
        /// backWardStack. With no selection, only the no-right panel refresh at the end runs.
        /// </summary>
        private void tsmOpen_Click(object sender, EventArgs e)
        {
            if (lvFiles.SelectedItem != null)
            {
                DirOrFileItem fileItem = lvFiles.SelectedItem as DirOrFileItem;
                if (fileItem == null)
                    return;

                if (fileItem.ItemType == FileItemType.File)
                {
                    try
                    {
                        //对于通过列表双击、enter触发的openfile，需要首先下载到临时目录，并设置临时目录为默认导出目录，然后再启动ExportProcessThread线程
                        if (!Directory.Exists(TGConfig.AppConfig.WorkingDirectory.FileOpenTempPath))
                            Directory.CreateDirectory(TGConfig.AppConfig.WorkingDirectory.FileOpenTempPath);

                        // openFileName records the local path the exported copy will have, built
                        // from the item's display text. The OpenFile export uses it to locate the
                        // file to launch.
                        openFileName = Path.Combine(TGConfig.AppConfig.WorkingDirectory.FileOpenTempPath, fileItem.Text);
                        // The empty-selection flag is false here, so the export is built from the
                        // list selection rather than the tree node.
                        ExportFiles(TGConfig.AppConfig.WorkingDirectory.FileOpenTempPath, false, ExportType.OpenFile);
                    }
                    catch (Exception ee)
                    {
                        Trace.WriteLine(ee.Message);
                        MsgBox.ShowWarn(ML.GetText("INF_FileOpenNoProgram", "Windows can't open this file."));
                    }
                }
                else if (fileItem.ItemType == FileItemType.Folder)
                {
                    // A running search is cancelled before navigating away so its results can't
                    // land in the folder view.
                    if (isSearching)
                        CancelSearch(false);

                    // Items from a search have no tree node yet. The node is looked up from the
                    // item's device path, and the search box is cleared with its handler detached
                    // so clearing it doesn't trigger a new search.
                    if (fileItem.TreeNode == null)
                    {
                        string folderFullPath;
                        if (fileItem.ItemType == FileItemType.File)
                            folderFullPath = Global.GetDirectoryName(fileItem.FullPath);
                        else
                            folderFullPath = fileItem.FullPath;

                        FolderTreeNode node = FindTreeNode(DevicePathToFolderPath(folderFullPath), true, true, false);
                        fileItem.TreeNode = node;
                        searchText.SearchTextChanged -= searchText_SearchTextChanged;
                        searchText.Text = "";
                        searchText.SearchTextChanged += searchText_SearchTextChanged;
                        isSearchView = false;
                    }

                    // If the path cannot be resolved to a tree node, the method returns before the
                    // history buttons or the no-right panel are touched.
                    if (fileItem.TreeNode == null)
                        return;

                    // Showing the folder and pushing its node lets the Back button return here
                    // later.
                    ShowDirectoriesAndFiles(fileItem.TreeNode, true);
                    backWardStack.Push(fileItem.TreeNode);

                    //如果快捷方式里面点击的文件夹是标记的文件夹，则标记为已标记
                    isMarked = FindXmlNodeBySourcePath(fileItem.TreeNode.FolderPath);
                    // The mark button's skin reflects the new folder: "btnUnMark" is shown when
                    // the folder is already marked, "btnMark" when it is not.
                    if (isMarked == true)
                    {
                        btnMark.BackgroundSkin = "btnUnMark";
                    }
                    else
                    {
                        btnMark.BackgroundSkin = "btnMark";
                    }
                }
                else
                {
                    // Shortcut entries first try to load a tree node from the shortcut target.
                    // isShortCutExpanding is reset once that lookup is finished.
                    FolderTreeNode node = LoadShortCutTreeNode(fileItem.ShortCutPath);
                    isShortCutExpanding = false;
                    // Fallback when the shortcut target cannot be loaded: the item's own tree node
                    // is shown and marked state synced, then a node is looked up again by the
                    // item's FullPath.
                    if (node == null)
                    {
                        if (fileItem.TreeNode == null)
                            return;

                        ShowDirectoriesAndFiles(fileItem.TreeNode, true);
                        backWardStack.Push(fileItem.TreeNode);

                        //如果快捷方式里面点击的文件夹是标记的文件夹，则标记为已标记
                        isMarked = FindXmlNodeBySourcePath(fileItem.TreeNode.FolderPath);
                        if (isMarked == true)
                        {
                            btnMark.BackgroundSkin = "btnUnMark";
                        }
                        else
                        {
                            btnMark.BackgroundSkin = "btnMark";
                        }

                        node = LoadShortCutTreeNode(fileItem.FullPath);
                    }

                    #region 右边显示内容
                    // When a node is found it is shown and pushed on the history a second time.
                    // That push follows any push made in the fallback above.
                    if (node == null)
                        return;

                    ShowDirectoriesAndFiles(node, true);
                    backWardStack.Push(node);
                    #endregion
                }

                // Any folder navigation starts a new history branch, as in a web browser: Back
                // becomes available and the forward history is discarded.
                if (fileItem.ItemType != FileItemType.File)
                {
                    btnBack.Enabled = true;
                    btnForward.Enabled = false;
                    forWardStack.Clear();
                }
            }

            // The newly shown folder may have different permissions, so the no-right panel and the
            // mark button are refreshed.
            ShowNoRightPanel(false);
        }

        private void ShowNoRightPanel(bool isSelectedTreeNode)
        {
            // Visibility depends only on whether CheckOperationControl(true) reports the CanOpen
            // flag. The mark button is enabled exactly when the folder can be opened.
            if ((CheckOperationControl(true) & OperationControl.CanOpen) == OperationControl.CanOpen)
            {
                //当树节点被选择的时候，或者文件夹有权限，则无需显示NoRight的panel。 当文件treeview上的文件夹点击后，需要刷新右侧文件夹权限
                pnlNoRight.Visible = false;
                //增加标记按钮的刷新
                btnMark.Enabled = true;
                btnMark.Cursor = Cursors.Hand;
            }
            else
            {
                pnlNoRight.Visible = true;
                //增加标记按钮的刷新
                btnMark.Enabled = false;
                btnMark.Cursor = Cursors.Default;
            }
        }

        private void tsmExport_Click(object sender, EventArgs e)
        {
            // Clearing openFileName keeps a normal export from being treated as an open-file
            // export. The empty destination makes ExportFiles ask for a folder, and with no list
            // selection the tree node is exported instead.
            openFileName = string.Empty;
            ExportFiles(string.Empty, lvFiles.SelectedItems.Count == 0, ExportType.Normal);
        }

        private void tsmRefresh_Click(object sender, EventArgs e)
        {
            // Refresh has three cases: a running search is cancelled, a finished search with
            // non-blank text is run again, and otherwise the folder data is reloaded.
            if (isSearching)
            {
                CancelSearch(true);
            }
            else if (isSearchView && !string.IsNullOrEmpty(searchText.Text.Trim()))
            {
                // Calls the search handler directly with null arguments to run the same query
                // again.
                searchText_SearchTextChanged(null, null);
            }
            else
            {
                LoadData(true);
            }
        }

        private void tsmNewFolder_Click(object sender, EventArgs e)
        {
            CreateNewFolder();
        }

        /// <summary>
        /// Toggles the mark on the selected list item. This requires a selected DirOrFileItem.
        /// </summary>
        private void tsmMark_Click(object sender, EventArgs e)
        {
            DirOrFileItem currentFileItem = lvFiles.SelectedItem as DirOrFileItem;

            // The lookup passes the item type so that a file matches a stored mark through its
            // parent folder plus its name.
            if (FindXmlNodeBySourcePath(currentFileItem.FullPath, false, currentFileItem.ItemType) == false)
            {
                // The stored tree path comes from, in order: the item's tree node, a path rebuilt
                // for search results, or the location box text.
                if (currentFileItem.TreeNode != null)
                {
                    // isMenuMark is true on these calls, so isMarked, which describes the folder
                    // being shown rather than a list item, is left unchanged.
                    SaveMarks(currentFileItem.FullPath, currentFileItem.TreeNode.FullPath, true);
                }
                else if (currentFileItem.viewType == FileViewType.Search)
                {
                    SaveMarks(currentFileItem.FullPath, GetSearchResuldRealPath(currentFileItem), true);
                }
                else
                {
                    SaveMarks(currentFileItem.FullPath, edtLocation.Text.Trim(), true);
                }
            }
            else
            {
                DeleteMarks(currentFileItem.FullPath, currentFileItem.ItemType);
            }
        }

        private void tsmDeleteMark_Click(object sender, EventArgs e)
        {
            // Removes the mark whose node is under the mouse in the tree. The node's FolderPath
            // equals the stored SourcePath, so the default Folder match finds it.
            if (mouseOverMarkNode != null)
            {
                FolderTreeNode fileInfoNode = (FolderTreeNode)this.mouseOverMarkNode;
                DeleteMarks(fileInfoNode.FolderPath);
            }
        }

        private void tvFolders_MouseEnter(object sender, EventArgs e)
        {
            // Highlights the placeholder node when the pointer enters the tree while that node is
            // hot.
            if (emptyNode != null && emptyNode.Hot == true)
            {
                emptyNode.BackColor = Global.HotlightBackColor;
            }
        }
        private void tvFolders_MouseLeave(object sender, EventArgs e)
        {
        }

        private void tvFolders_MouseMove(object sender, MouseEventArgs e)
        {
            // While the placeholder node is hot, the tree's hover colour is set to white.
            // Otherwise the global hover colour is restored.
            if (emptyNode != null && emptyNode.Hot == true)
            {
                emptyNode.TreeView.HotlightBackColor = Color.White;
            }
            else if (emptyNode != null)
            {
                emptyNode.TreeView.HotlightBackColor = Global.HotlightBackColor;
            }
        }

        private void tsmCut_Click(object sender, EventArgs e)
        {
            // Registers PasteToPC as the callback for pasting onto the PC, then builds the copy
            // list. The second argument is true when the context menu was opened on the folder
            // tree rather than the list.
            DragDropHelper.Instance.StartCut(PasteToPC);
            CreateCopyList(false, fileMenu.Tag == tvFolders);
        }

        private void tsmCopy_Click(object sender, EventArgs e)
        {
            DragDropHelper.Instance.StartCopy(PasteToPC);
            CreateCopyList(true, fileMenu.Tag == tvFolders);
        }

        private void tsmPaste_Click(object sender, EventArgs e)
        {
            PasteFiles();
        }

        private void tsmDelete_Click(object sender, EventArgs e)
        {
            // Follows the toolbar Delete button's enabled state, so the menu item can't delete
            // where the button is disabled.
            if (btnDelete.Enabled == false)
                return;

            DeleteFiles(false);
        }

        private void tsmRename_Click(object sender, EventArgs e)
        {
            // Starts renaming in the tree or in the list, depending on which control opened the
            // menu.
            RenameStart(fileMenu.Tag == tvFolders, false);
        }

        private void lvFiles_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            // Only double-clicks inside the list's client rectangle open the item.
            if (lvFiles.ClientRectangle.Contains(e.Location))
            {
                tsmOpen_Click(null, null);
            }
        }

        private void lvFiles_MouseEnter(object sender, EventArgs e)
        {
            // Scrollbars are shown only while the pointer is over the list.
            lvFiles.ScrollBars = GScrollBars.Both;
        }
        
        private void lvFiles_MouseLeave(object sender, EventArgs e)
        {
            lvFiles.ScrollBars = GScrollBars.None;
        }

        /// <summary>
        /// Toggles the mark on the selected tree node. Root-level nodes (Level 0) can't be marked.
        /// </summary>
        private void btnMark_Click(object sender, EventArgs e)
        {
            FolderTreeNode node = this.tvFolders.SelectedNode as FolderTreeNode;
            if (node.Level < 1)
                return;

            if (isMarked == false)
            {
                // The skin changes only when SaveMarks reports success. SaveMarks returns false
                // when the path no longer exists on the device or has no name.
                if (SaveMarks(node.FolderPath, node.FullPath))
                {
                    btnMark.BackgroundSkin = "btnUnMark";
                }
            }
            else
            {
                // Siblings and parent are captured before DeleteMarks, because deleting a mark
                // removes its node from the tree.
                WUL.Ctrls.GTreeNode prevNode = node.PrevNode;
                WUL.Ctrls.GTreeNode nextNode = node.NextNode;
                WUL.Ctrls.GTreeNode parentNode = node.ParentNode == null ? null : node.ParentNode;
                DeleteMarks(node.FolderPath);//nodeFullPath: /sdcard1/
                // When the selected node is itself an entry under the marks group, it has just
                // disappeared. Selection moves to the previous sibling, else the next one, else
                // the phone node.
                if (parentNode != null && parentNode.Name == markTreeNodeName)
                {
                    if (prevNode != null)
                    {
                        this.tvFolders.SelectedNode = prevNode;
                    }
                    else if (nextNode != null)
                    {
                        this.tvFolders.SelectedNode = nextNode;
                    }
                    else if (this.phoneNode != null)
                    {
                        this.phoneNode.IsSelected = true;
                    }
                }
                else
                {
                    btnMark.BackgroundSkin = "btnMark";
                }
            }
        }

        private void LoadMarksByDevice(FolderTreeNode parentNode)
        {
            // Rebuilds markList from the marks file and adds a tree node under parentNode for
            // every mark whose target still exists. A missing file yields no marks. A wrong root
            // name or a missing device element returns before any tree nodes are added.
            markList.Clear();
            string filepath = TGConfig.AppConfig.FileManager.MarksFilePath;
            try
            {
                if (File.Exists(filepath))
                {
                    XmlDocument xmldoc = new XmlDocument();
                    // A null XmlResolver stops the XML loader from resolving external resources
                    // such as DTDs or entities.
                    xmldoc.XmlResolver = null;
                    xmldoc.Load(filepath);
                    XmlElement rootNodeEle = xmldoc.DocumentElement;
                    if (rootNodeEle.Name != RootNodeName)
                        return;

                    XmlNode deviceNode = FindChildNode(rootNodeEle, deviceNodeName);
                    if (deviceNode == null)
                        return;

                    foreach (XmlNode marksNode in deviceNode.ChildNodes)
                    {
                        // Whitespace, comments and other non-element children are skipped.
                        if (marksNode.NodeType != XmlNodeType.Element)
                            continue;

                        XmlElement nodeEle = (XmlElement)marksNode;
                        markList.Add(this.LoadMarksModel(nodeEle));
                    }
                }

                this.LoadMarksTreeView(parentNode);
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex);
            }
        }

        /// <summary>
        /// Returns the first direct child whose name matches case-insensitively, or null when none
        /// does. Deeper descendants are not searched.
        /// </summary>
        private XmlNode FindChildNode(XmlElement ParentNode, string childNodeName)
        {
            foreach (XmlNode childNode in ParentNode.ChildNodes)
            {
                if (String.Compare(childNode.Name, childNodeName, true) == 0)
                    return childNode;
            }

            return null;
        }

        /// <summary>
        /// Builds a MarksInfoModel from one mark element. Missing attributes come back as empty
        /// strings from GetAttribute. Any Type value other than "Folder" is treated as a file, and
        /// the method always returns a model.
        /// </summary>
        private MarksInfoModel LoadMarksModel(XmlElement element)
        {
            MarksInfoModel model = new MarksInfoModel();
            try
            {
                model.MarkName = element.GetAttribute("Name");
                model.SourcePath = element.GetAttribute("SourcePath");
                if (element.GetAttribute("Type") == "Folder")
                {
                    model.Type = MarkType.Folder;
                }
                else
                {
                    model.Type = MarkType.File;
                }
                model.FullPath = element.GetAttribute("FullPath");
                model.RealName = element.GetAttribute("RealName");
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.ToString());
            }
            return model;
        }

        private void LoadMarksTreeView(FolderTreeNode parentNode)
        {
            // Marks whose SourcePath no longer exists on the device stay in markList but get no
            // tree node.
            foreach (MarksInfoModel model in markList)
            {
                if (device.DeviceInfo.OSPlatform != MobilePlatformID.WindowsPhone)
                {
                    model.SourcePath = model.SourcePath.Replace('/', '/');
                }
                if (device.FileManager.Exists(model.SourcePath))
                {
                    IDeviceFileInfo fileInfo = device.FileManager.GetFileInfo(model.SourcePath);
                    // The node's folder path is the mark's SourcePath, which is what
                    // tsmDeleteMark_Click later passes back for removal.
                    FolderTreeNode node = new FolderTreeNode(model.MarkName, model.SourcePath, fileInfo.LastWriteTime, FileAttribute.NORMAL, model.FullPath, model.RealName);
                    node.HasChildren = false;
                    // Mark nodes have no children to expand and use image 7 in the tree's image
                    // list.
                    node.ImageIndex = 7; 
                    parentNode.Nodes.Add(node);
                }
            }
        }

        private bool SaveMarks(string marksPath, string fullPath, bool isMenuMark = false)
        {
            // Requires a non-empty path that exists on the device and whose file info carries a
            // name.
            if (string.IsNullOrEmpty(marksPath) || device.FileManager.Exists(marksPath) == false)
                return false;

            IDeviceFileInfo deviceMarkFileInfo = device.FileManager.GetFileInfo(marksPath);
            if (string.IsNullOrEmpty(deviceMarkFileInfo.Name))
                return false;

            MarksInfoModel model = new MarksInfoModel();
            model.MarkName = deviceMarkFileInfo.Name;
            // For folders the model's SourcePath is the folder path. For files it is the name
            // without its last extension, for example "a.b.jpg" becomes "a.b" and "notes" stays
            // "notes".
            model.SourcePath = deviceMarkFileInfo.IsFolder ? deviceMarkFileInfo.Path : deviceMarkFileInfo.Name.Contains(".") ? deviceMarkFileInfo.Name.Substring(0, deviceMarkFileInfo.Name.LastIndexOf('.')) : deviceMarkFileInfo.Name;
            model.Type = deviceMarkFileInfo.IsFolder ? MarkType.Folder : MarkType.File;
            model.FullPath = fullPath;
            model.RealName = deviceMarkFileInfo.Name;
            string filepath = TGConfig.AppConfig.FileManager.MarksFilePath;
            try
            {
                XmlDocument xmldoc = new XmlDocument();
                xmldoc.XmlResolver = null;
                // With no marks file yet, a new document is built with the root element, one
                // device element and the new mark element.
                if (!File.Exists(filepath))
                {
                    //新建XmlFile
                    XmlElement rootEle = xmldoc.CreateElement(RootNodeName);
                    xmldoc.AppendChild(rootEle);
                    XmlElement deviceIdEle = xmldoc.CreateElement(deviceNodeName);
                    rootEle.AppendChild(deviceIdEle);
                    XmlElement fileNode = xmldoc.CreateElement(XmlNodeName);
                    fileNode = SaveXmlNode(fileNode, deviceMarkFileInfo, fullPath);
                    deviceIdEle.AppendChild(fileNode);

                }
                else//xml文件不为空
                {
                    xmldoc.Load(filepath);
                    XmlElement rootNodeEle = xmldoc.DocumentElement;

                    // An existing file with an unexpected root element is left untouched, and the
                    // method returns false.
                    if (rootNodeEle.Name != RootNodeName)
                        return false;

                    // The device element is reused when present, otherwise created. The mark is
                    // appended in either case.
                    XmlNode deviceNode = FindChildNode(rootNodeEle, deviceNodeName);
                    if (deviceNode != null)
                    {
                        XmlElement fileNode = xmldoc.CreateElement(XmlNodeName);
                        fileNode = SaveXmlNode(fileNode, deviceMarkFileInfo, fullPath);
                        deviceNode.AppendChild(fileNode);
                    }
                    else
                    {
                        deviceNode = xmldoc.CreateElement(deviceNodeName);
                        rootNodeEle.AppendChild(deviceNode);

                        XmlElement fileNode = xmldoc.CreateElement(XmlNodeName);
                        fileNode = SaveXmlNode(fileNode, deviceMarkFileInfo, fullPath);
                        deviceNode.AppendChild(fileNode);

                    }
                }
                // Writing the file is done under a lock on this page instance.
                lock (this)
                {
                    xmldoc.Save(filepath);
                }

                // The tree node points at the marked folder itself, or at a file's parent folder.
                // For example "/sdcard/Download/a.jpg" gives "/sdcard/Download".
                string markShortCutFolderPath = deviceMarkFileInfo.IsFolder ? deviceMarkFileInfo.Path : deviceMarkFileInfo.Path.Substring(0, deviceMarkFileInfo.Path.LastIndexOf(device.DeviceInfo.OSPlatform == MobilePlatformID.WindowsPhone ? '/' : '/'));
                FolderTreeNode newTreeNode = new FolderTreeNode(model.MarkName, markShortCutFolderPath, deviceMarkFileInfo.LastWriteTime, FileAttribute.NORMAL, fullPath, model.RealName);
                newTreeNode.HasChildren = false;
                newTreeNode.ImageIndex = 7; 
                // The new node is added under marksNode and the model to markList, so the tree and
                // the list match the file without a reload.
                marksNode.Nodes.Add(newTreeNode);
                markList.Add(model);
                //增加前面的代码发现isMarked为true或false有时为false，导致取消快捷方式时出现无法成功标记为false（曾经发现unMark为true但显示为false）
                if(!isMenuMark)
                    isMarked = true;
            }
            catch (Exception ex)
            {
                // On failure the current folder is reported as unmarked, and the error is traced.
                isMarked = false;
                Trace.WriteLine(">>>>>>>>Save Marks Failed."+ex.ToString());
            }
            return true;
        }

        //According to deviceMarkFilePath to delete marks
        private void DeleteMarks(string marksPath, FileItemType itemType = FileItemType.Folder)
        {
            // Removal uses FindXmlNodeBySourcePath with remove set. Its boolean result is not used
            // here.
            this.FindXmlNodeBySourcePath(marksPath, true, itemType);
        }

        //XML节点查找和删除
        private bool FindXmlNodeBySourcePath(string sourcePath, bool remove = false, FileItemType fileItemType = FileItemType.Folder)
        {
            // Looks up, and with remove set deletes, the first stored mark that matches
            // sourcePath. A mark matches when its SourcePath equals sourcePath. For a file item,
            // it also matches when SourcePath + "/" + MarkName equals sourcePath, for example
            // "/sdcard/Download" and "a.jpg" against "/sdcard/Download/a.jpg". The result is false
            // when the file is missing, the layout is unexpected, nothing matches, or an error is
            // caught.
            MarksInfoModel model = null;
            string filepath = TGConfig.AppConfig.FileManager.MarksFilePath;

            try
            {
                if (File.Exists(filepath))
                {
                    XmlDocument xmldoc = new XmlDocument();
                    xmldoc.XmlResolver = null;
                    xmldoc.Load(filepath);
                    XmlElement rootNodeEle = xmldoc.DocumentElement;
                    //sdcard1/Download/标记文件夹
                    if (rootNodeEle.Name != RootNodeName)
                        return false;

                    XmlNode deviceNode = FindChildNode(rootNodeEle, deviceNodeName);
                    if (deviceNode == null)
                        return false;

                    foreach (XmlNode markNode in deviceNode.ChildNodes)
                    {
                        if (markNode.NodeType != XmlNodeType.Element)
                            continue;

                        XmlNode node = markNode;

                        XmlElement nodeEle = (XmlElement)markNode;
                        model = this.LoadMarksModel(nodeEle);//获取标记的每个节点

                        // Both platform branches apply the same match test. The first match ends
                        // the search with true.
                        if (device.DeviceInfo.OSPlatform == MobilePlatformID.WindowsPhone)
                        {
                            if (model == null || (model.SourcePath.Equals(sourcePath) == false && (fileItemType != FileItemType.File || (model.SourcePath + "/" + model.MarkName != sourcePath))))
                                continue;

                            if (remove)
                            {
                                // Removal updates four places in turn: the XML element, markList,
                                // the mark's tree node (found by SourcePath and RealName under
                                // marksNode), and the saved file. It then clears isMarked.
                                deviceNode.RemoveChild(node);
                                markList.Remove(model);

                                FolderTreeNode childNode = FindTreeNode(model.SourcePath, marksNode, model.RealName);
                                childNode.Remove();

                                xmldoc.Save(filepath);

                                isMarked = false;//当前快捷方式目录已取消标记。

                            }
                            return true;
                        }
                        else
                        {
                            if (model != null)
                            {
                                //nodeFullPath : /sdcard1/
                                if (model.SourcePath.Equals(sourcePath)
                                    || (fileItemType == FileItemType.File && model.SourcePath + "/" + model.MarkName == sourcePath))
                                {
                                    if (remove)
                                    {
                                        //Deleting xmlNode in the XML file;
                                        //节点删除
                                        deviceNode.RemoveChild(node);
                                        //将快捷方式，图片 均从文件中删除
                                        markList.Remove(model);

                                        FolderTreeNode childNode = FindTreeNode(model.SourcePath, marksNode, model.RealName);
                                        childNode.Remove();

                                        xmldoc.Save(filepath);

                                        isMarked = false;//当前快捷方式目录已取消标记。

                                    }
                                    return true;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors while reading or saving the marks file are traced, and the method then
                // returns false.
                Trace.WriteLine(">>>>>>>>>Marks File Has Error." + ex.ToString());
            }
            return false;
        }

        /// <summary>
        /// Writes the five mark attributes onto the element and returns that same element. Name and
        /// RealName both hold the device item's name. SourcePath holds the folder path, or a file's
        /// parent folder.
        /// </summary>
        private XmlElement SaveXmlNode(XmlElement MarksEle, IDeviceFileInfo deviceMarkFileInfo, string fullPath)
        {
            MarksEle.SetAttribute("Name", deviceMarkFileInfo.Name);
            MarksEle.SetAttribute("Type", deviceMarkFileInfo.IsFolder ? "Folder" : "File");
            MarksEle.SetAttribute("SourcePath", deviceMarkFileInfo.IsFolder ? deviceMarkFileInfo.Path : deviceMarkFileInfo.Path.Substring(0, deviceMarkFileInfo.Path.LastIndexOf(device.DeviceInfo.OSPlatform == MobilePlatformID.WindowsPhone ? '/' : '/')));
            MarksEle.SetAttribute("FullPath", fullPath);
            MarksEle.SetAttribute("RealName", deviceMarkFileInfo.Name);
            return MarksEle;
        }

        private void lvFiles_DragDrop(object sender, DragEventArgs e)
        {
            // Only files dragged in from outside the application (FileDrop data) are imported. The
            // current folder must allow import, and search results can't be a drop target.
            string[] dragFiles = (string[])e.Data.GetData(DataFormats.FileDrop);

            if (dragFiles != null && (CheckOperationControl(true) & OperationControl.CanImport) == OperationControl.CanImport && !isSearchView)
            {
                ImportFiles(dragFiles, false);
            }
        }

        private void lvFiles_DragEnter(object sender, DragEventArgs e)
        {
            // Drags that carry the application's own DragData are refused, so list items can't be
            // dropped back onto the list. The writable check reads the folder on top of
            // backWardStack, so that stack must hold the current folder.
            DragData dragData = e.Data.GetData(typeof(DragData)) as DragData;
            if (e.Data.GetDataPresent(DataFormats.FileDrop) && dragData == null)
            {
                if ((backWardStack.Peek().FileAttribute & FileAttribute.Write) == FileAttribute.Write || IsSDCardFiles())
                {
                    if (!isSearchView)
                    {
                        e.Effect = DragDropEffects.Copy;
                        return;
                    }
                }
            }
            e.Effect = DragDropEffects.None;
        }

        private void lvFiles_DragStart(object sender, WUL.Ctrls.GControlEventArgs e)
        {
            // Starts an application-level drag only when list items are selected. When the drop
            // completes, the callback receives the destination folder and exports to it.
            if (lvFiles.SelectedItems.Count > 0)
            {
                DragData cutCopyData = new DragData();
                cutCopyData.DropCallBack = new DragDropCallBack(ExportFiles);
                DragDropHelper.Instance.DoDragDrop(cutCopyData);
            }
        }

        private void ExportFiles(string destLocation)
        {
            // The drop callback may arrive off the UI thread, so the export is marshalled through
            // SafeInvoke before any dialog or control is touched.
            SafeInvoke(new WaitCallback(ExportWoker), new object[] { destLocation });
        }

        private void ExportWoker(object destLocation)
        {
            // A drop export is a normal export, so any pending open-file name is cleared first.
            openFileName = string.Empty;
            ExportFiles(destLocation.ToString(), false, ExportType.Normal);
        }

        /// <summary>
        /// Imports local files or folders into the selected device folder. A null file list opens a
        /// multi-select file dialog. Names that clash with items in the current list are confirmed
        /// or skipped, the total size is checked, and then an ImportFileTask is started.
        /// </summary>
        private void ImportFiles(string[] files, bool isClipboardPaste)
        {
            try
            {
                GACollectHelper.CollectDataByPlatfrom("Explorer1", "Explorer_Add0", "", device);

                #region 制作导入数据

                // Clipboard pastes clear copyFiles before the import is built.
                if (isClipboardPaste)
                    copyFiles = null;

                if (files == null)
                {
                    using (OpenFileDialog op = new OpenFileDialog())
                    {

                        op.InitialDirectory = TGConfig.AppConfig.FileManager.ImportFolderPath;
                        op.Multiselect = true;
                        if (op.ShowDialog(this) == DialogResult.OK)
                        {
                            // The folder of the first chosen file is remembered as the next
                            // starting folder for the dialog.
                            TGConfig.AppConfig.FileManager.ImportFolderPath = Global.GetDirectoryName(op.FileName);
                            files = op.FileNames;
                        }
                        else
                        {
                            return;
                        }
                    }
                }

                List<string> importFiles = new List<string>(files.Length);
                bool shouldCopy = true;
                foreach (string mFile in files)
                {
                    FileInfo fi = new FileInfo(mFile);

                    shouldCopy = true;
                    // Name clashes are checked case-insensitively against the items now shown in
                    // the list. Only the first clashing item is considered.
                    foreach (DirOrFileItem item in lvFiles.Items)
                    {
                        if (String.Compare(item.Text, Global.GetFileName(mFile), true) == 0)
                        {
                            // With ShouldShow set, the user is asked for each clash. When it is
                            // cleared, the stored ShouldOverwrite answer applies to the rest of
                            // the batch.
                            if (CopyFileConfirmForm.ShouldShow == true)
                            {
                                #region Folder Exists
                                if (item.ItemType == FileItemType.Folder)
                                {
                                    using (copyFileConfirmForm = new CopyFileConfirmForm(string.Format(ML.GetText("INF_DirExists", "This folder already contains a folder named '{0}'. Would you like to replace the existing folder?"), item.Text), true))
                                    {
                                        shouldCopy = copyFileConfirmForm.ShowDialog(this) == DialogResult.Yes;
                                        // If the page starts closing while a dialog is open, the
                                        // import is abandoned.
                                        if (isFormClosing) return;
                                    }
                                }
                                #endregion
                                else if (item.ItemType == FileItemType.File)
                                {
                                    #region File Exists
                                    // The second argument for files is true only when several
                                    // files are being imported. Folder clashes always pass true.
                                    using (copyFileConfirmForm = new CopyFileConfirmForm(string.Format(ML.GetText("INF_FileExists", "This folder already contains a file named '{0}'. Would you like to replace the existing file?"), item.Text), (files.Length > 1)))
                                    {
                                        shouldCopy = copyFileConfirmForm.ShowDialog(this) == DialogResult.Yes;
                                        if (isFormClosing) return;
                                    }
                                    #endregion
                                }
                            }
                            else
                            {
                                shouldCopy = CopyFileConfirmForm.ShouldOverwrite;
                            }
                            break;
                        }
                    }

                    if (shouldCopy)
                    {
                        importFiles.Add(mFile);
                    }
                }

                string phonePath = ((FolderTreeNode)(this.tvFolders.SelectedNode)).FolderPath;

                //calculate the import files or folder total size again
                long totalSize = 0;
                foreach (string name in importFiles)
                {
                    totalSize += FileSize(name);
                }

                // The free-space check is skipped on Android. On other platforms the total is
                // compared with the card's available space.
                if ((device.DeviceInfo.OSPlatform != MobilePlatformID.Android) && (totalSize > device.StorageInfos.Card.Available))
                {
                    MsgBox.ShowError(ML.GetText("INF_DiskSpace", "No enough disk space"));
                    return;
                }

                if (importFiles.Count > 0)
                {

                    // An empty target folder means the device root "/". On Linux devices the root
                    // is then passed as an empty string instead.
                    if (string.IsNullOrEmpty(phonePath))
                        phonePath = "/";

                    if (!string.IsNullOrEmpty(phonePath))
                    {
                        if (device.DeviceInfo.OSPlatform == MobilePlatformID.Linux && phonePath == "/")
                            phonePath = string.Empty;

                        this.ShowTransferProgressWindow(true);

                        #region 导入
                        // The task reports progress and status through the shared transfer
                        // handlers, and finishes in ImportFile_Completed.
                        importFileTask = new ImportFileTask(importFiles.ToArray(), phonePath, this.device, isClipboardPaste);
                        importFileTask.ProgressChanged += transferingMask_TransferProgressChanged;
                        importFileTask.StatusTextChangedEvent += transferingMask_TransferContentChanged;
                        importFileTask.Completed += ImportFile_Completed;
                        transferingMask_AsscionTask(importFileTask);
                        #endregion
                    }
                }

                // Resets the prompt so the next import asks again. The early returns above leave
                // it unchanged.
                CopyFileConfirmForm.ShouldShow = true;
                #endregion
            }
            catch (Exception ex)
            {
                Loger.WriteLine("ImportFiles", ex);
            }
        }

        /// <summary>
        /// Returns a local file's length, or for a directory the recursive total of every entry
        /// under it. For example, a folder holding 10- and 20-byte files plus a subfolder with a
        /// 5-byte file gives 35. Any path that is not an existing file is listed as a directory.
        /// </summary>
        public long FileSize(string filePath)
        {
            long fileSize = 0;
            if (!File.Exists(filePath))
            {
                string[] entries = Directory.GetFileSystemEntries(filePath);
                foreach (string item in entries)
                {
                    fileSize += FileSize(item);
                }
            }
            else
            {
                FileInfo fileInfo = new FileInfo(filePath);
                long length = fileInfo.Length;
                return length;
            }
            return fileSize;
        }

        /// <summary>
        /// Runs when an import task finishes. The selected node is flagged as loaded. If anything
        /// was imported, storage info is reloaded and waited for, the new entries are merged into
        /// the node's buffer and appended to the list on the UI thread, and the counts and free
        /// space are updated.
        /// </summary>
        private void ImportFile_Completed(object sender, SyncCompletedEventArgs e)
        {
            FolderTreeNode curFile = this.tvFolders.SelectedNode as FolderTreeNode;
            curFile.FilesDirectoriesLoaded = true;
            if (importFileTask.ImportedFiles.Count > 0)
            {
                // WaitDone blocks until storage info has reloaded, so ShowFreeSpace below reads
                // current values.
                device.StorageInfos.Load(UpdateStorageInfos, true).WaitDone();
                List<FileInfoBufferData> newAddedData = null;
                if (curFile != null)
                {
                    newAddedData = curFile.ImportedUpdateBuffer(importFileTask.ImportedFiles);
                    // Importing a folder gives the current node children, so it can be expanded.
                    if (importFileTask.FolderImported)
                        curFile.HasChildren = true;
                }

                if (newAddedData != null)
                {
                    SafeBeginInvoke(new MethodInvoker(() =>
                        {
                            updateFiles(newAddedData);
                        }));
                }

                // The item count and free space are shown only when no list item is selected.
                if (lvFiles.SelectedItems.Count == 0)
                {
                    labSelectedCount.Text = string.Format(ML.GetText("INF_SearchFileCount", "{0} items"), this.lvFiles.Items.Count);

                    ShowFreeSpace(curFile);
                }
            }

            // The progress window and wait cursor are cleared on the UI thread whether or not
            // anything was imported.
            SafeBeginInvoke(new MethodInvoker(() =>
            {
                ShowTransferProgressWindow(false);
                this.UseWaitCursor = false;
            }));

            CollectCompleted(sender, e);
        }

        /// <summary>
        ///  export input files in the destLocation folder
        /// </summary>
        /// <param name="destLocation">export folder path</param>
        /// <param name="isTreeNodeExport">export files or folders</param>
        /// <param name="exportType">purpose of the export, e.g. opening a file</param>
        private bool ExportFiles(string destLocation, bool isTreeNodeExport, ExportType exportType)
        {
            // With an empty destLocation the user picks a folder, which is remembered for next
            // time. The destination must pass the access check, and the summed size of the export
            // items must fit on its drive before an ExportFileTask starts. The export runs
            // asynchronously and finishes in ExportFile_Completed.
            GACollectHelper.CollectDataByPlatfrom("Explorer1", "Explorer_Export0", "", device);
            // The empty-selection flag from the caller is kept in isMobileDeviceFileCut for use
            // later in the transfer.
            isMobileDeviceFileCut = isTreeNodeExport;
            if (string.IsNullOrEmpty(destLocation))
            {
                using (FolderBrowserDialog fb = new FolderBrowserDialog())
                {
                    fb.SelectedPath = TGConfig.AppConfig.FileManager.ExportFolderPath;
                    if (fb.ShowDialog(this) == DialogResult.OK)
                    {
                        destLocation = fb.SelectedPath;
                        TGConfig.AppConfig.FileManager.ExportFolderPath = fb.SelectedPath;
                    }
                    else
                    {
                        return false;
                    }
                }
            }

            if (!Global.IsDicAccessControl(destLocation))
            {
                MsgBox.ShowError(ML.GetText("INF_NoRight", "Has no right write to the directory."));
                return false;
            }

            //Make export data
            List<DirOrFile> exportItems = null;
            // Clipboard-driven exports build their items from the copy list. Other exports build
            // them from the selection or the tree node, with the open-file flag passed through.
            if (exportType == ExportType.CopyToPC || exportType == ExportType.CutToPC)
            {
                exportItems = BuildExportItems(destLocation);
            }
            else
            {
                exportItems = BuildExportItems(isTreeNodeExport, destLocation, exportType == ExportType.OpenFile);
            }
            //Calculate the export top-level directories' total size
            long totalSize = 0;
            foreach (DirOrFile file in exportItems)
            {
                // Folder sizes are summed recursively on the device. File sizes come from their
                // device file info, and files whose info is null add nothing.
                if (file.IsFolder)
                {
                    totalSize += CountFolderSize(file.Path);
                }
                else
                {
                    IDeviceFileInfo info = device.FileManager.GetFileInfo(file.Path);
                    if (info != null) totalSize += info.Length;
                }
            }

            // Checks that the destination drive has room for the summed size before any task
            // starts.
            if (!Global.IsDriveAvailable(destLocation, totalSize))
            {
                MsgBox.ShowError(ML.GetText("INF_DiskSpace", "No enough disk space"));
                return false;
            }

            if (exportItems != null && exportItems.Count > 0)
            {
                //Show the cursor and progress window
                this.ShowTransferProgressWindow(true);

                exportFileTask = new ExportFileTask(this.device, destLocation, exportItems, exportType);
                exportFileTask.ProgressChanged += transferingMask_TransferProgressChanged;
                exportFileTask.StatusTextChangedEvent += transferingMask_TransferContentChanged;
                exportFileTask.Completed += ExportFile_Completed;
                transferingMask_AsscionTask(exportFileTask);
            }
            return false;
        }

        /// <summary>
        /// Sums the device sizes of all files under a folder. Subfolders are followed only when
        /// Path equals ShortCutPath, so entries whose shortcut target differs are not counted. An
        /// empty listing gives 0.
        /// </summary>
        private long CountFolderSize(string folder)
        {
            long size = 0;
            try
            {
                IDeviceFileInfo[] files = device.FileManager.GetFileAndDirectories(folder);
                if (files.Length == 0) return 0;

                foreach (IDeviceFileInfo fi in files)
                {
                    try
                    {
                        if (fi.IsFolder)
                        {
                            if (fi.Path == fi.ShortCutPath)
                            {
                                size += CountFolderSize(fi.Path);
                            }
                        }
                        else
                        {
                            size += fi.Length;
                        }
                    }
                    catch (Exception e)
                    {
                        Loger.WriteLine("CountFolderSize", e);
                    }
                }
            }
            catch
            { }
            return size;
        }
    }
}
