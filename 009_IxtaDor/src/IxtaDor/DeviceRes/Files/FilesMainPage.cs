/*
 * Runs a two-pane file explorer for a connected mobile device: a folder tree of storage roots plus
 * a "Marks" entry on the left, and a file list on the right. OnLoad calls LoadData, which starts
 * an asynchronous device.StorageInfos.Load. On success, SyncCompleted caches free space and root
 * paths, then OnsyncCompleted builds the tree through BuildFolderTreeRoot and InitTreeNodes and
 * shows the node on top of backWardStack. That stack top acts as the current folder for both
 * listing and the free-space readout. Subfolders are read by AppendSubDirectories and inserted by
 * OnAppendSubDirectories, which SafeInvoke calls with the result.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using IxtaDor.Controls;
using IxtaDor.DeviceRes.Files;
using ZALRELIN.Device;
using WUL.Ctrls;
using WUL.Ctrls.Html;
using WUL.Forms;
using WUL.Localization;
using WUL.Shared;
using IxtaDor.Util;
using ZALRELIN.Common;
using System.Timers;

namespace IxtaDor.DeviceRes.Files
{
    public partial class FilesMainPage : NavigatePage
    {
        /// <summary>
        /// Root element name written into a newly created marks XML file by CreateMarksConfigFile.
        /// </summary>
        private const string RootNodeName = "PhoneFolderMarks";
        /// <summary>
        /// Passed as the fallback text for the marks tree node when no localized "INF_Marks" string
        /// exists.
        /// </summary>
        private const string XmlNodeName = "Marks";
        /// <summary>
        /// Assigned as the Name of the marks node; OnAppendSubDirectories compares against it so
        /// the marks node is never filled with device folders.
        /// </summary>
        private const string markTreeNodeName = "MarkNode";

        private bool isFormClosing;
        private LoadingControl loadingMask;
        /// <summary>
        /// Cut and copy buffers; LoadData resets both to null unless it is called with forereload
        /// set.
        /// </summary>
        private List<FolderTreeNode> cutNodes;
        private List<FileCopyData> copyFiles;
        private CopyFileConfirmForm copyFileConfirmForm;
        private FolderTreeNode curSelectedItem;
        private FolderTreeNode needUpdateBufferNodeAfterCut;
        private IAsyncTask task;
        private ImportFileTask importFileTask;
        private ExportFileTask exportFileTask;
        private MoveFileTask moveFileTask;
        private DeleteFileTask deleteTask;
        /// <summary>
        /// Created by InitTreeNodes; phoneNode stays null when no branch creates it, and the final
        /// push onto backWardStack checks for that.
        /// </summary>
        private FolderTreeNode marksNode;
        private FolderTreeNode emptyNode;
        private FolderTreeNode phoneNode;
        private System.Drawing.Point menuOpenPoint;
        private bool isTreeNodeCollapse;
        private bool isTreeNodeEditing;
        private bool isSearching;
        private bool isSearchView;
        private bool isShortCutExpanding;
        private bool isShowSearchResult;
        private bool isFileCopy;
        private bool isMarked;
        private bool isTreeNodeDelete;
        private bool isMobileDeviceFileCut;
        private string openFileName;
        /// <summary>
        /// Set after the first OnsyncCompleted, even if building the tree threw; once set,
        /// LoadData(false) no longer starts a storage load.
        /// </summary>
        private bool loaded;
        /// <summary>
        /// Raised at the start of every LoadData and cleared again by the SD-card-root branch of
        /// ShowDirectoriesAndFiles.
        /// </summary>
        private bool reLoad;
        private int starttick;
        private bool waitCursor;
        protected TransferProgressControl transferingMask;
        /// <summary>
        /// Static reference to the most recently constructed page, assigned in the constructor.
        /// </summary>
        private static FilesMainPage instance;
        /// <summary>
        /// Free-space values in the units the storage info reports, copied by UpdateStorageInfos
        /// and chosen by node kind in ShowFreeSpace.
        /// </summary>
        private long memoryAvailable;
        private long cardAvailable;
        private long externalCardAvailable;
        /// <summary>
        /// Last node selected through the SD-root branch of ShowDirectoriesAndFiles; its ImageIndex
        /// is shifted back up by 5 when another node takes the selection.
        /// </summary>
        private GTreeNode preSelectedNode;
        private DateTime lastChangeTime;
        private bool searchValueChanged;
        private int count;
        private List<System.Drawing.Image> cacheImageList;
        private GTreeNode mouseOverMarkNode;
        public bool isRefresh;

        private System.ComponentModel.IContainer components;
        private GPhotoView lvFiles;
        private GHeader.GHeaderItem hdName;
        private GHeader.GHeaderItem hdType;
        private GHeader.GHeaderItem hdModifyTime;
        private GHeader.GHeaderItem hdSize;
        private GTreeView tvFolders;
        private GSplitter splLeft;
        private System.Windows.Forms.ContextMenuStrip fileMenu;
        private System.Windows.Forms.ToolStripMenuItem tsmRename;
        private System.Windows.Forms.ToolStripMenuItem tsmCopy;
        private System.Windows.Forms.ToolStripMenuItem tsmCut;
        private System.Windows.Forms.ToolStripMenuItem tsmPaste;
        private GPanel pBottom;
        private GLabel labSelectedCount;
        private System.Windows.Forms.ToolStripMenuItem tsmExport;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripMenuItem tsmDelete;
        private System.Windows.Forms.ContextMenuStrip importMenu;
        private System.Windows.Forms.ToolStripMenuItem tsmAddFile;
        private System.Windows.Forms.ToolStripMenuItem tsmAddFolder;
        private System.Windows.Forms.ToolStripMenuItem tsmOpen;
        private System.Windows.Forms.ContextMenuStrip viewMenu;
        private System.Windows.Forms.ToolStripMenuItem tsmIconView;
        private System.Windows.Forms.ToolStripMenuItem tsmDetailView;
        private System.Windows.Forms.ImageList smallThumbs;
        private GPanel pButtons;
        private GPanel pnlTools;
        private GPanel plTreeView;
        private GButton btnIconView;
        private GButton btnDetailsView;
        private GButton btnRefresh;
        private GButton btnDelete;
        private GButton btnNewFolder;
        private GButton btnExport;
        private GButton btnImport;
        private GProgressBar pbProgress;
        private GButton btnForward;
        private GButton btnBack;
        private GButton btnMark;
        private GEdit edtLocation;
        protected SearchControl searchText;
        private System.Windows.Forms.ToolStripMenuItem tsmRefresh;
        private System.Windows.Forms.ToolStripMenuItem tsmMark;
        private System.Windows.Forms.ToolStripMenuItem tsmNewFolder;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator5;
        private System.Windows.Forms.ToolStripMenuItem tsmUnMark;
        private WSSkinImageList wsTreeImageList;
        private System.Windows.Forms.ImageList treeImageList;
        private GPanel pnlNoRight;
        private GLabel gLabel1;
        private System.Windows.Forms.ContextMenuStrip deleteMarkMenu;
        private System.Windows.Forms.ToolStripMenuItem tsmDeleteMark;
        private GImage imghLine;

        /// <summary>
        /// Returns null until the first FilesMainPage has been constructed; a later construction
        /// replaces the earlier page.
        /// </summary>
        public static FilesMainPage Instance
        {
            get { return instance; }
        }

        private bool isTreeNodeFocused = true;
        /// <summary>
        /// Resolved once, when the page is created, so a later language switch does not change it.
        /// </summary>
        private string copyOfstring = ML.GetText("INF_CopyOf", "Copy of");
        private List<MarksInfoModel> markList = new List<MarksInfoModel>();
        /// <summary>
        /// Gets the device serial number appended in the constructor, for example "Device_"
        /// followed by that serial.
        /// </summary>
        private string deviceNodeName = "Device_";
        /// <summary>
        /// Stay empty until UpdateStorageInfos runs; InitTreeNodes reads an empty root path as
        /// "this storage is absent" and adds no node for it.
        /// </summary>
        private string memoryRootPath = string.Empty;
        private string cardRootPath = string.Empty;
        private string externalCardRootPath = string.Empty;
        /// <summary>
        /// Started in the constructor with a 200 ms interval; System.Timers.Timer raises Elapsed on
        /// a thread-pool thread unless a SynchronizingObject is set.
        /// </summary>
        private System.Timers.Timer runTimer = new System.Timers.Timer();

        /// <summary>
        /// Fills tooltips, the search placeholder, column headers and menu captions from
        /// ML.GetText, whose second argument is the English fallback. It must run after
        /// InitializeComponent, because it dereferences the controls that call creates.
        /// </summary>
        void InitLanguage()
        {
            btnImport.ToolTip = ML.GetText("INF_Add", "Add");
            btnExport.ToolTip = ML.GetText("INF_Export", "Export");
            btnNewFolder.ToolTip = ML.GetText("INF_NewFolder", "New Folder");
            btnRefresh.ToolTip = ML.GetText("INF_Refresh", "Refresh");
            btnDelete.ToolTip = ML.GetText("INF_Delete", "Delete");

            searchText.PlaceHolderText = ML.GetText("INF_Search", "Search");

            hdName.Text = ML.GetText("INF_Name", "Name");
            hdSize.Text = ML.GetText("INF_Size", "Size");
            hdType.Text = ML.GetText("INF_Type", "Type");
            hdModifyTime.Text = ML.GetText("INF_ModifyTime", "Modify Time");

            this.tsmOpen.Text = ML.GetText("INF_Open", "Open");
            this.tsmAddFile.Text = ML.GetText("INF_AddFile", "Add File");
            this.tsmAddFolder.Text = ML.GetText("INF_AddFolder", "Add Folder");
            this.tsmCopy.Text = ML.GetText("INF_Copy", "Copy");
            this.tsmCut.Text = ML.GetText("INF_Cut", "Cut");
            this.tsmDelete.Text = ML.GetText("INF_Delete", "Delete");
            this.tsmExport.Text = ML.GetText("INF_Export", "Export");
            this.tsmRename.Text = ML.GetText("INF_Rename", "Rename");
            this.tsmRefresh.Text = ML.GetText("INF_Refresh", "Refresh");
            this.tsmMark.Text = ML.GetText("INF_Mark", "Mark");
            this.tsmUnMark.Text = ML.GetText("INF_UnMark", "UnMark");
            this.tsmNewFolder.Text = ML.GetText("INF_NewFolder", "NewFolder");
            this.tsmPaste.Text = ML.GetText("INF_Paste", "Paste");
            this.tsmDeleteMark.Text = ML.GetText("INF_Delete", "Delete");

            btnIconView.ToolTip = ML.GetText("INF_AlbumView", "Album view");
            btnDetailsView.ToolTip = ML.GetText("INF_ListView", "List view");
        }

        /// <summary>
        /// Order matters here: controls are created first, then the static instance and the texts
        /// are set, then device-dependent values are applied. Spacing and thumbnail sizes scale by
        /// AutoScaleDimensions / 96. For example, a width of 144 gives 12 * 144 / 96 = 18 px
        /// spacing and 60 * 144 / 96 = 90 px thumbnails.
        /// </summary>
        public FilesMainPage(IMobileDevice device) : base(device, PageType.Explorer)
        {
            InitializeComponent();

            instance = this;
            InitLanguage();

            this.device = device;

            lvFiles.AfterLabelEdit += clvFiles_AfterLabelEdit;

            lvFiles.ThumbnailSize = ThumbnailSize.Size48;
            lvFiles.IconSpacing = new System.Drawing.Size((int)(12f * this.AutoScaleDimensions.Width / 96f), (int)(12f * this.AutoScaleDimensions.Height / 96f));
            lvFiles.ThumbSize = new System.Drawing.Size((int)(60f * this.AutoScaleDimensions.Width / 96f), (int)(60f * this.AutoScaleDimensions.Height / 96f));
            tvFolders.Tag = 1;

            pbProgress.Visible = false;

            // Reads device.DeviceInfo here, so the constructor expects a non-null device.
            deviceNodeName += device.DeviceInfo.SerialNumber;

            runTimer.Interval = 200;
            runTimer.Elapsed += new ElapsedEventHandler(runTimer_Elapsed);
            runTimer.Start();
        }

        /// <summary>
        /// Copies the shared highlight colours onto both views and starts the first data load. It
        /// then lays the toolbar out left to right, each button Global.Adjust(10) after the
        /// previous one's right edge. If each button ends up 48 wide and Adjust returns its input,
        /// the lefts are 20, 78, 136, 194 and 252.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            tvFolders.PlusMinusSkin = "TreeViewExpendIcon";

            tvFolders.HighlightNoFocusBackColor = Global.HighlightNoFocusBackColor;
            tvFolders.HotlightBackColor = Global.HotlightBackColor;
            tvFolders.HighlightBackColor = Global.HighlightBackColor;
            tvFolders.FrameSelectionBorderColor = Global.FrameSelectionBorderColor;
            tvFolders.FrameSelectionFillColor = Global.FrameSelectionFillColor;

            lvFiles.HighlightNoFocusBackColor = Global.HighlightNoFocusBackColor;
            lvFiles.HotlightBackColor = Global.HotlightBackColor;
            lvFiles.HighlightBackColor = Global.HighlightBackColor;
            lvFiles.FrameSelectionBorderColor = Global.FrameSelectionBorderColor;
            lvFiles.FrameSelectionFillColor = Global.FrameSelectionFillColor;
            lvFiles.HotlightForeColor = Global.HotlightForeColor;
            lvFiles.HighlightForeColor = Global.HighlightForeColor;
            lvFiles.HighlightNoFocusForeColor = Global.HighlightNoFocusForeColor;
            LoadData(false);

            var btnWidth = 48;
            Global.AdjustPositionAndWidth(btnImport, System.Windows.Forms.HorizontalAlignment.Left, btnWidth, false);
            Global.AdjustPositionAndWidth(btnExport, System.Windows.Forms.HorizontalAlignment.Left, btnWidth, false);
            Global.AdjustPositionAndWidth(btnNewFolder, System.Windows.Forms.HorizontalAlignment.Left, btnWidth, false);
            Global.AdjustPositionAndWidth(btnDelete, System.Windows.Forms.HorizontalAlignment.Left, btnWidth, false);
            Global.AdjustPositionAndWidth(btnRefresh, System.Windows.Forms.HorizontalAlignment.Left, btnWidth, false);

            btnImport.Left = Global.Adjust(20);
            btnExport.Left = btnImport.Right + Global.Adjust(10);
            btnNewFolder.Left = btnExport.Right + Global.Adjust(10);
            btnDelete.Left = btnNewFolder.Right + Global.Adjust(10);
            btnRefresh.Left = btnDelete.Right + Global.Adjust(10);
        }

        #region LoadData

        /// <summary>
        /// Its top is treated as the current folder by OnsyncCompleted and ShowFreeSpace. Peek on
        /// an empty stack throws InvalidOperationException, which OnsyncCompleted catches and
        /// traces.
        /// </summary>
        private Stack<FolderTreeNode> backWardStack = new Stack<FolderTreeNode>();
        private Stack<FolderTreeNode> forWardStack = new Stack<FolderTreeNode>();

        /// <summary>
        /// forereload true keeps the cut and copy buffers and forces the storage load to run again.
        /// false clears the buffers and only loads on the first call. The shadow window shown here
        /// is hidden again by SyncCompleted on failure or by OnsyncCompleted on success.
        /// </summary>
        public void LoadData(bool forereload)
        {
            if (isFormClosing) return;
            reLoad = true;
            if (!forereload)
            {
                copyFiles = null;
                cutNodes = null;
            }
            UseWaitCursor = false;
            ShowShadowWindow(true);
            if (forereload || !loaded)
            {
                // The progress handler is attached to the object that Load returns, so it can only
                // observe progress reported after this subscription.
                device.StorageInfos.Load(SyncCompleted, forereload).ProgressChanged += Loading_ProgressChanged;
            }
            UseWaitCursor = false;
        }

        /// <summary>
        /// Passes the progress event on through SafeInvoke, so that OnLoadProgressChanged, not this
        /// callback, updates loadingMask.
        /// </summary>
        private void Loading_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            SafeInvoke(new ProgressChangedEventHandler(OnLoadProgressChanged), sender, e);
        }

        private void OnLoadProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            loadingMask.ProgressPercentage = e.ProgressPercentage;
        }

        /// <summary>
        /// On success, the storage figures are cached before OnsyncCompleted is scheduled, because
        /// the tree building it triggers reads the cached root paths. On any other result, only the
        /// shadow window is hidden and the tree stays as it was.
        /// </summary>
        private void SyncCompleted(object sender, SyncCompletedEventArgs e)
        {
            if (e.Result == SyncResult.Successs)
            {
                UpdateStorageInfos(sender, e);
                SafeBeginInvoke(new WaitCallback(OnsyncCompleted), new object[] { e.UserState });
                CollectLoadFile(e);
            }
            else
            {
                ShowShadowWindow(false);
            }
            UseWaitCursor = false;
        }

        /// <summary>
        /// userSate is cast to bool. When false, the current folder is also marked selected in the
        /// tree after its contents are shown. loaded is set outside the try, so a failed build
        /// still counts as loaded.
        /// </summary>
        private void OnsyncCompleted(object userSate)
        {
            try
            {
                BuildFolderTreeRoot();
                ShowDirectoriesAndFiles(backWardStack.Peek(), false);
                if (!(bool)userSate) backWardStack.Peek().IsSelected = true;
                ShowShadowWindow(false);
            }
            catch (Exception ex)
            {
                Trace.WriteLine("<FileMainPage> OnsyncCompleted error: " + ex.Message);
                Trace.WriteLine(ex.StackTrace);
            }
            loaded = true;
        }


        /// <summary>
        /// Snapshots available space and root paths for memory, card and external card into fields,
        /// so later code reads them without asking the device again.
        /// </summary>
        private void UpdateStorageInfos(object sender, SyncCompletedEventArgs e)
        {
            memoryAvailable = device.StorageInfos.Memory.Available;
            cardAvailable = device.StorageInfos.Card.Available;
            externalCardAvailable = device.StorageInfos.ExternalCard.Available;
            memoryRootPath = device.StorageInfos.Memory.RootPath;
            cardRootPath = device.StorageInfos.Card.RootPath;
            externalCardRootPath = device.StorageInfos.ExternalCard.RootPath;
        }

        /// <summary>
        /// If the storage info has never been synchronized, it starts another load and defers tree
        /// creation to StorageInfosLoadCompleted. Otherwise it builds the tree at once.
        /// </summary>
        private void BuildFolderTreeRoot()
        {
            if (device == null)
            {
                return;
            }
            if (device.StorageInfos.SyncState == SyncState.NoSync)
            {
                device.StorageInfos.Load(StorageInfosLoadCompleted, null);
                return;
            }
            InitTreeNodes();
        }

        /// <summary>
        /// Builds the tree through SafeInvoke only when the load succeeded; a failure is just
        /// logged and the tree stays empty.
        /// </summary>
        private void StorageInfosLoadCompleted(object sender, SyncCompletedEventArgs e)
        {
            if (e.Result == SyncResult.Successs)
            {
                SafeInvoke(new MethodInvoker(delegate()
                {
                    InitTreeNodes();
                }));
            }
            else
            {
                Loger.WriteLine("FileMainPage StorageInfosLoadCompleted failed", LogLevel.ERROR);
            }
        }

        /// <summary>
        /// Builds the top-level nodes only when the tree is empty, so repeated calls after a reload
        /// add nothing. Nodes are added in this order: the memory root, then on Android the SD
        /// cards or elsewhere a phone node on the card root, then UDisk on non-Android, a blank
        /// spacer and the marks node. Pushes onto backWardStack decide the start folder. On Android
        /// with memory and one SD card, the stack ends as SD then phone, so the phone node is
        /// current.
        /// </summary>
        private void InitTreeNodes()
        {
            try
            {
                if (tvFolders.Nodes.Count == 0)
                {
                    var memoryIsEmpty = String.IsNullOrEmpty(memoryRootPath);
                    var sdCardIsEmpty = String.IsNullOrEmpty(cardRootPath);
                    // phoneIsEmpty is computed from the external card root path, and gates the
                    // second SD card node below.
                    var phoneIsEmpty = String.IsNullOrEmpty(externalCardRootPath);

                    if (!memoryIsEmpty)
                    {
                        var fileAttr = FileAttribute.Unknown;
                        var phoneText = ML.GetText("ContactInfo.PhoneTitle", "Phone");
                        // For Japanese, a different resource key with an empty fallback replaces
                        // the generic phone title.
                        if (ML.ActiveLanguageId == "JPN")
                            phoneText = ML.GetText("INF_PhoneLocal", "");
                        phoneNode = new FolderTreeNode(phoneText, memoryRootPath, DateTime.Now, fileAttr, "", "");
                        phoneNode.HasChildren = true;

                        phoneNode.ImageIndex = 5;
                        phoneNode.NodeTag = FolderTreeNode.NodeKind.Memory;

                        tvFolders.Nodes.Add(phoneNode);
                    }


                    if (this.device.DeviceInfo.OSPlatform == MobilePlatformID.Android)
                    {
                        if (!sdCardIsEmpty)
                        {
                            // The numeric suffix appears only when both cards exist, giving "SD
                            // Card(1)" and "SD Card(2)"; a single card shows as plain "SD Card".
                            string sdName = phoneIsEmpty ? String.Empty : "(1)";
                            var sdCardNode = new FolderTreeNode(ML.GetText("INF_SD_Place", "SD Card") + sdName,
                                cardRootPath, DateTime.Now, FileAttribute.Directory, "", "");

                            sdCardNode.HasChildren = true;

                            sdCardNode.ImageIndex = 6;
                            sdCardNode.NodeTag = FolderTreeNode.NodeKind.FirstSDCard;

                            tvFolders.Nodes.Add(sdCardNode);
                            backWardStack.Push(sdCardNode);
                        }

                        if (!phoneIsEmpty)
                        {
                            var sdName = sdCardIsEmpty ? String.Empty : "(2)";
                            var sdCardExtNode =
                                new FolderTreeNode(ML.GetText("INF_SD_Place", "SD Card") + sdName, externalCardRootPath,
                                    DateTime.Now, FileAttribute.Directory, "", "");

                            sdCardExtNode.HasChildren = true;

                            sdCardExtNode.ImageIndex = 6;
                            sdCardExtNode.NodeTag = FolderTreeNode.NodeKind.SecondSDCard;

                            tvFolders.Nodes.Add(sdCardExtNode);

                            // The second card becomes a start candidate only when there is no
                            // first card, which was already pushed above.
                            if (sdCardIsEmpty)
                            {
                                backWardStack.Push(sdCardExtNode);
                            }
                        }
                    }
                    else
                    {
                        var fileAttr = FileAttribute.Unknown;
                        var phoneText = ML.GetText("ContactInfo.PhoneTitle", "Phone");
                        if (ML.ActiveLanguageId == "JPN")
                            phoneText = ML.GetText("INF_PhoneLocal", "");
                        phoneNode = new FolderTreeNode(phoneText, cardRootPath, DateTime.Now, fileAttr, "", "");
                        phoneNode.HasChildren = true;

                        phoneNode.ImageIndex = 5;
                        phoneNode.NodeTag = FolderTreeNode.NodeKind.Phone;

                        tvFolders.Nodes.Add(phoneNode);
                    }

                    if (this.device.DeviceInfo.OSPlatform != MobilePlatformID.Android)
                    {
                        // On non-Android devices a "UDisk" folder under the card root is created
                        // if missing. The CreateDirectory result is logged at ERROR level whether
                        // it succeeded or not.
                        var udiskRoot = Device.FileManager.Path.Combine(cardRootPath, "UDisk");
                        if (!device.FileManager.Exists(udiskRoot))
                        {
                            bool flag = device.FileManager.CreateDirectory(udiskRoot);
                            ZALRELIN.Common.Loger.WriteLine(
                                string.Format("FileManager.CreateDirectory {0} status = {1}", udiskRoot, flag),
                                ZALRELIN.Common.LogLevel.ERROR);
                        }
                        var udiskFolder = device.FileManager.GetFileInfo(udiskRoot);
                        // If the folder info cannot be read, no UDisk node is added. Otherwise its
                        // listing is loaded right away without changing the tree selection.
                        if (udiskFolder != null)
                        {
                            var udiskNode = new FolderTreeNode(ML.GetText("INF_UDisk", "UDISK"), udiskRoot,
                                udiskFolder.LastWriteTime, FileAttribute.Directory, "", "");
                            udiskNode.HasChildren = true;

                            udiskNode.ImageIndex = 8;
                            udiskNode.NodeTag = FolderTreeNode.NodeKind.UDisk;

                            tvFolders.Nodes.Add(udiskNode);
                            ShowDirectoriesAndFiles(udiskNode, false);
                        }
                    }

                    // The marks file is created with an empty root element if missing, so the
                    // FileInfo below reads the timestamp of a real file.
                    var configPath = TGConfig.AppConfig.FileManager.MarksFilePath;
                    if (!File.Exists(configPath))
                    {
                        CreateMarksConfigFile(configPath);
                    }

                    // Blank, disabled node with no image that separates the storage roots from the
                    // marks node.
                    emptyNode = new FolderTreeNode(String.Empty, String.Empty, DateTime.Now, FileAttribute.Unknown, "", "");
                    emptyNode.ImageIndex = -1;
                    emptyNode.Enabled = false;
                    tvFolders.Nodes.Add(emptyNode);

                    var fileInfo = new FileInfo(configPath);
                    // The marks node has the pseudo path "None" and no expandable children. It is
                    // filled by LoadMarksByDevice before it is added to the tree.
                    marksNode = new FolderTreeNode(ML.GetText("INF_Marks", XmlNodeName), "None", fileInfo.LastWriteTime,
                        FileAttribute.Directory, "", "");
                    marksNode.Name = markTreeNodeName;
                    marksNode.HasChildren = false;

                    marksNode.ImageIndex = 9;
                    LoadMarksByDevice(marksNode);
                    tvFolders.Nodes.Add(marksNode);

                    if (phoneNode != null)
                    {
                        backWardStack.Push(phoneNode);
                    }
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine("<FileMainPage> InitTreeNodes error: " + ex.Message);
                Trace.WriteLine(ex.StackTrace);
            }
        }

        #endregion

        #region CreateMarkFile

        /// <summary>
        /// Writes an XML document holding just the empty RootNodeName element, and does nothing if
        /// the file already exists.
        /// </summary>
        private void CreateMarksConfigFile(string marksFilePath)
        {
            if (!File.Exists(marksFilePath))
            {
                var xmlDoc = new XmlDocument();
                XmlElement configNode = xmlDoc.CreateElement(RootNodeName);
                xmlDoc.AppendChild(configNode);
                xmlDoc.Save(marksFilePath);
            }
        }
        #endregion

        #region Show Directories and Files

        /// <summary>
        /// Null input returns at once. A node that IsSDCardRootPath matches at Level above 1 gets
        /// an empty, read-only listing. Every other node is listed by BuildItems and its FullPath
        /// is shown in the location box. Exceptions are logged.
        /// </summary>
        private void ShowDirectoriesAndFiles(FolderTreeNode treeNode, bool SelectedTreeNode = true)
        {
            if (treeNode == null)
            {
                return;
            }

            try
            {

                if (IsSDCardRootPath(treeNode.FolderPath) && treeNode.Level > 1)
                {
                    btnImport.Enabled = btnDelete.Enabled =btnNewFolder.Enabled=false;
                    lvFiles.Items.Clear();
                    SetSelectLabelText();

                    // The selection handler is detached while the node is selected from code, so
                    // tvFolders_SelectedNodeChanged does not run for it, and is reattached
                    // afterwards.
                    tvFolders.SelectedNodeChanged -= tvFolders_SelectedNodeChanged;
                    if (SelectedTreeNode)
                    {
                        // Selection moves the node's image index down by 5 and moves the previous
                        // node's back up. A folder at 7 shows 2 while selected and returns to 7
                        // when another node is chosen; the guards stop a double shift.
                        if (preSelectedNode != null && preSelectedNode.ImageIndex < 5)
                            preSelectedNode.ImageIndex += 5;
                        tvFolders.SelectedNode = treeNode;
                        preSelectedNode = treeNode;
                        if (tvFolders.SelectedNode.ImageIndex >= 5)
                            tvFolders.SelectedNode.ImageIndex -= 5;
                    }
                    tvFolders.SelectedNodeChanged += tvFolders_SelectedNodeChanged;

                    isTreeNodeEditing = reLoad = isTreeNodeCollapse = false;

                    UseWaitCursor = false;
                }
                else
                {
                    BuildItems(treeNode, SelectedTreeNode);
                    this.edtLocation.Text = treeNode.FullPath;
                }
            }
            catch (Exception ex)
            {
                Loger.WriteLine("ShowDirectoriesAndFiles", ex);
            }
        }

        /// <summary>
        /// With nothing selected, the label shows the total item count. With one item it uses the
        /// "INF_ItemSelect" text and with more the "INF_ItemsSelect" text, so 3 selected gives "3
        /// items selected". ShowFreeSpace then appends to whichever text was set.
        /// </summary>
        private void SetSelectLabelText()
        {
            Trace.WriteLine("<TG_FileSystem> SetSelectLabelText....");
            string lableFormat = string.Empty;
            var selectItemCount = lvFiles.SelectedItems.Count;
            long selectedFileSize = 0;
            foreach (DirOrFileItem item in lvFiles.SelectedItems)
            {
                if (item.ItemType == FileItemType.File)
                {
                    selectedFileSize += item.FileSize;
                }
            }
            if (selectItemCount == 0)
            {
                labSelectedCount.Text = string.Format(ML.GetText("INF_SearchFileCount", "{0} items"), lvFiles.Items.Count);
            }

            else if (selectItemCount > 1)
            {
                lableFormat = ML.GetText("INF_ItemsSelect", "{0} items selected");
            }
            else
            {
                lableFormat = ML.GetText("INF_ItemSelect", "{0} items selected");
            }
            if (selectItemCount != 0)
                labSelectedCount.Text = string.Format(lableFormat, selectItemCount);

            ShowFreeSpace();
        }

        /// <summary>
        /// Defaults to the current folder on top of backWardStack. The storage kind comes from the
        /// node's top-level ancestor: Memory uses memoryAvailable; Phone, FirstSDCard and UDisk use
        /// cardAvailable; SecondSDCard uses externalCardAvailable. Any other kind leaves the text
        /// empty, so nothing is appended.
        /// </summary>
        private void ShowFreeSpace(FolderTreeNode node = null)
        {
            if (node == null && backWardStack != null && backWardStack.Count > 0)
            {
                node = backWardStack.Peek();
            }

            if (node != null)
            {
                try
                {
                    Trace.WriteLine("<TG_FileSystem> SetSelectLabelText1 ....");
                    var nodeKind = GetCurNodeKind(node);
                    Trace.WriteLine(string.Format("<TG_FileSystem> {0}:{1}", node.Text, nodeKind));
                    string freeSpaceText = string.Empty;
                    switch (nodeKind)
                    {
                        case FolderTreeNode.NodeKind.Memory:
                            freeSpaceText = Global.GetFileSizeStr(memoryAvailable);
                            break;
                        case FolderTreeNode.NodeKind.Phone:
                        case FolderTreeNode.NodeKind.FirstSDCard:
                        case FolderTreeNode.NodeKind.UDisk:
                            freeSpaceText = Global.GetFileSizeStr(cardAvailable);
                            break;
                        case FolderTreeNode.NodeKind.SecondSDCard:
                            freeSpaceText = Global.GetFileSizeStr(externalCardAvailable);
                            break;
                    }

                    if (!string.IsNullOrEmpty(freeSpaceText))
                    {
                        // Appends rather than replaces, so this must run after SetSelectLabelText
                        // has set the base text; Japanese uses a fixed phrase order.
                        if (ML.ActiveLanguageId == "JPN")
                            labSelectedCount.Text += string.Format(", 空き領域 {0}", freeSpaceText);
                        else
                            labSelectedCount.Text += string.Format(", {0} {1}", freeSpaceText, Util.MultiLanUtils.FreeText);
                    }
                }
                catch (Exception ex)
                {
                    Trace.WriteLine("<TG_FileSystem> SetSelectLabelText Error:" + ex.Message);
                }
            }
        }

        /// <summary>
        /// Walks ParentNode recursively up to a top-level node and returns its NodeTag. A null
        /// node, or a parent that is not a FolderTreeNode, yields Phone.
        /// </summary>
        private FolderTreeNode.NodeKind GetCurNodeKind(FolderTreeNode node)
        {
            if (node == null) return FolderTreeNode.NodeKind.Phone;
            if (node.ParentNode == null)
            {
                return node.NodeTag;
            }

            return GetCurNodeKind(node.ParentNode as FolderTreeNode);
        }

        /// <summary>
        /// Takes an object so it can be used as a thread or work-item callback. It reads the folder
        /// listing from the device, then hands the node and the listing to OnAppendSubDirectories
        /// through SafeInvoke. Failures, including a null node, are only traced.
        /// </summary>
        private void AppendSubDirectories(object objExpandNode)
        {
            try
            {
                var expandNode = objExpandNode as FolderTreeNode;
                var subDirs = device.FileManager.GetFileAndDirectories(expandNode.FolderPath);
                SafeInvoke(new AppendSubDir(OnAppendSubDirectories), expandNode, subDirs);
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine("AppendSubDirectories:" + ex);
            }
        }

        /// <summary>
        /// Repaints are suspended, and EndUpdate in the finally block runs even on the early return
        /// for the marks node. That return also skips the loaded flags at the end, so those flags
        /// are never set on the marks node.
        /// </summary>
        private void OnAppendSubDirectories(FolderTreeNode expandNode, IDeviceFileInfo[] subDirs)
        {
            tvFolders.BeginUpdate();
            try
            {
                if (expandNode.Name == markTreeNodeName)
                {
                    return;
                }
                // Only folder entries become child tree nodes. BufferData records every entry,
                // with a null tree node for files, so the listing can be reused without another
                // device call.
                expandNode.Nodes.Clear();
                var fileInfoBufferDatas = new List<FileInfoBufferData>();
                foreach (IDeviceFileInfo item in subDirs)
                {
                    var dirOrFileItem = new DirOrFileItem(device, item);
                    FolderTreeNode treeNode = null;
                    if (dirOrFileItem.ItemType == FileItemType.Folder)
                    {
                        treeNode = new FolderTreeNode(item.Name, item.Path, item.LastWriteTime, item.FileAttributes, "", "");
                        treeNode.HasChildren = item.HasChildFolder;

                        treeNode.ImageIndex = 7;

                        expandNode.Nodes.Add(treeNode);
                        dirOrFileItem.TreeNode = treeNode;
                    }
                    fileInfoBufferDatas.Add(new FileInfoBufferData(item, treeNode));
                }
                expandNode.BufferData = fileInfoBufferDatas;
                // Children are sorted after all entries are added, so the order on the device does
                // not matter.
                expandNode.Nodes.Sort();
            }
            finally
            {
                tvFolders.EndUpdate();
            }
            // Set only after the children and buffer are in place; expansion code that checks
            // these flags then treats the node as already loaded.
            expandNode.FilesDirectoriesLoaded = true;
            expandNode.SubDirsLoaded = true;
            isTreeNodeCollapse = false;
        }

        #endregion
    }
}
