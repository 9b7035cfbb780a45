/*
 * Shows one video category of a connected device as a details list or an icon grid, and runs the
 * transfers around it: adding PC files, deleting, renaming, showing properties, playing, and
 * exporting to the PC, an iTunes library or another device. The constructor attaches
 * drag-and-drop, search, view, selection and menu handlers to the inherited controls. LoadData
 * sets up proportional column widths, and each time the page becomes visible LoadMedias rebuilds
 * the list, but only when the device's item count differs from syncVersionEx. Every add and export
 * first passes its item count through RegisterHelper.TryOperation, which caps how many items go
 * on, and then hands the rest to a task given to transferingMask_AsscionTask. The add and delete
 * completion handlers set syncVersionEx to -1 so the next load rebuilds, and tracking events are
 * sent along the way.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using Syromex.Common.Register;
using System.Drawing;

using WUL.Ctrls;
using WUL.Forms;
using WUL.Localization;
using static WUL.Ctrls.GHeader;
using ZALRELIN.Device;
using ZALRELIN.Common;
using ZALRELIN.Device.Management;
using ZALRELIN.UI;
using ZALRELIN.UI.Main;
using ZALRELIN.UI.MediaPlay;

using IxtaDor.Connection;
using IxtaDor.MediaPlay;
using IxtaDor.Util;
using IxtaDor.DeviceRes.GifMaker;
using IxtaDor.DeviceRes.MediaCommon;
using IxtaDor.DeviceRes.Music;

namespace IxtaDor.DeviceRes.Video
{
    public partial class VideoPage : MediaPage
    {
        /// <summary>
        /// Owning page. It supplies IsApplePlatform, IsDBorCDBError, the deduplication helper, the
        /// iTunes check and LoadMediaData. Only the runtime constructor sets it, and most handlers
        /// read it without a null check.
        /// </summary>
        private VideoMainPage videoMainPage;
        /// <summary>
        /// Item count seen at the end of the last LoadAllMusic. While the device count still equals
        /// it, the rebuild is skipped. Handlers set it to -1 so the comparison fails and the next
        /// load rebuilds.
        /// </summary>
        private int syncVersionEx;

        /// <summary>
        /// Cached copy of device.IsStorageExists. SetButtonStatus and both menu Opening handlers
        /// refresh it before it gates export, delete and add.
        /// </summary>
        protected bool sdCardExists;
        /// <summary>
        /// Maps a column Name to its fraction of the list width left over after the check and cloud
        /// columns. InitColumnsScale fills it and pvMediaAdjustWidth reads it. A column with no
        /// entry gets a fraction of 0 from TryGetValue.
        /// </summary>
        private Dictionary<string, double> headerScaleDic = new Dictionary<string, double>();
        /// <summary>
        /// Item that last became the primary selection. It is used for play and properties, and it
        /// is told to end editing when another item is selected.
        /// </summary>
        private VideoListItem selectedItem;

        /// <summary>
        /// Builds only the designer layout. videoMainPage and the event wiring below stay unset, so
        /// the runtime handlers cannot work on an instance made this way.
        /// </summary>
        public VideoPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Runtime constructor. The base receives the resource node and the owning page, then
        /// InitializeComponent creates the designer controls, which must exist before any handler
        /// below is attached. listView picks the starting view, and any value other than Details
        /// starts in the icon view.
        /// </summary>
        public VideoPage(IResNode resNode, VideoMainPage videoMainPage, View listView = View.LargeIcon)
            : base(resNode, videoMainPage)
        {
            InitializeComponent();

            this.videoMainPage = videoMainPage;
            this.searchBar.ShowUpAndDownArrow = false;

            // The same drag handlers are attached to the page, the list and the empty-state
            // placeholder, so a drop is accepted over any of them, including the placeholder shown
            // when there are no items.
            this.DragEnter += VideoPage_DragEnter;
            this.DragDrop += VideoPage_DragDrop;
            this.pvMedia.DragEnter += VideoPage_DragEnter;
            this.pvMedia.DragDrop += VideoPage_DragDrop;
            this.emptyControl.AllowDrop = true;
            this.emptyControl.DragEnter += VideoPage_DragEnter;
            this.emptyControl.DragDrop += VideoPage_DragDrop;
            // A drag out of the list carries a callback, and OnExportToPc receives the folder it
            // is dropped on.
            this.pvMedia.DragStart += pvMedia_DragStart;

            // Text changes re-run the filter, and focusing the box only sends a tracking event.
            this.searchBar.SearchTextChanged += searchBar_SearchTextChanged;
            this.searchBar.GotFocus += SearchBar_GotFocus;

            this.pvMedia.ViewChanged += pvMedia_ViewChanged;
            this.pvMedia.ColumnClick += pvMedia_ColumnClick;
            this.pvMedia.SelectedIndexChanged += pvMedia_SelectedIndexChanged;
            this.pvMedia.KeyDown += pvMedia_KeyDown;
            // The context menu belongs to the list, so mainMenu_Opening runs for right-clicks on
            // items.
            this.pvMedia.ContextMenuStrip = mainMenu;
            this.mnuExport.Opening += mnuExport_Opening;

            // Both view buttons share one handler. It runs for the button turning on and for the
            // one turning off, so CollcetViewClick filters by sender to count one toggle once.
            btnIconView.CheckedChanged += btnDetailsView_CheckedChanged;
            btnDetailsView.CheckedChanged += btnDetailsView_CheckedChanged;
            btnDelete.Click += btnDelete_Click;
            btnRefresh.Click += btnRefresh_Click;

            // The two buttons are set as exclusive opposites from the requested view.
            btnDetailsView.Checked = listView == View.Details;
            btnIconView.Checked = !(listView == View.Details);

            cbSelectAll.Click += cbSelectAll_Click;

            this.pvMedia.AllowDrop = true;

            pvMedia.ThumbnailSize = WUL.Forms.ThumbnailSize.ThumbMedia;
            // Both sizes are scaled from the 96 base by AutoScaleDimensions. With the 96 by 96
            // value set in InitializeComponent, this gives a 118-pixel thumbnail and 15-pixel
            // spacing.
            pvMedia.ThumbSize = new Size((int)(118 * this.AutoScaleDimensions.Width / 96f), (int)(118 * this.AutoScaleDimensions.Height / 96));
            pvMedia.IconSpacing = new Size((int)(15 * this.AutoScaleDimensions.Width / 96), (int)(15 * this.AutoScaleDimensions.Height / 96));

            // InitPhotoView picks the columns for the platform and applies the view.
            // SetViewItemColor then applies the matching highlight scheme.
            InitPhotoView(listView);
            this.pvMedia.ShowZebras = true;
            SetViewItemColor(listView == View.LargeIcon, listView == View.Details);

            //设置详细视图交替行间色
            this.pvMedia.OddLineColor = Color.FromArgb(251, 251, 251);
            this.pvMedia.EvenLineColor = Color.FromArgb(240, 240, 240);
        }

        /// <summary>
        /// Only records a tracking event tagged with the current category label.
        /// </summary>
        void SearchBar_GotFocus(object sender, EventArgs e)
        {
            IxtaDor.Util.SensorsHelper.TrackerEvent("FoneM_Videos_Click_Search", "Search_Source", CollectGetCategory());
        }

        /// <summary>
        /// Runs for either view button. It switches the highlight scheme between icon and details
        /// according to btnDetailsView, then re-runs the current search so the filter, sort and
        /// status are applied again.
        /// </summary>
        private void btnDetailsView_CheckedChanged(object sender, System.EventArgs e)
        {
            CollcetViewClick(sender);

            if (btnDetailsView.Checked)
            {
                SetViewItemColor(false, true);
            }
            else
            {
                SetViewItemColor(true, false);
            }
            this.SetSearch();
        }

        /// <summary>
        /// Tracks only events raised by the icon-view button, so one toggle is counted once even
        /// though both buttons raise CheckedChanged. The event name reflects the state after the
        /// toggle: if Details is now checked, the list view was chosen, otherwise the cover view.
        /// </summary>
        private void CollcetViewClick(object sender)
        {
            if (sender is GButton && (sender as GButton) == btnIconView)
            {
                var eventName = string.Empty;
                var source = string.Empty;
                if (btnDetailsView.Checked)
                {
                    eventName = "FoneM_Videos_Click_ListView";
                    source = "ListView_Source";
                }
                else
                {
                    eventName = "FoneM_Videos_Click_CoverView";
                    source = "CoverView_Source";
                }
                var Music_Model = CollectGetCategory();
                IxtaDor.Util.SensorsHelper.TrackerEvent(eventName, source, Music_Model);
            }
        }

        /// <summary>
        /// After the base load, this registers the column proportions and applies them once.
        /// InitColumnsScale also hooks SizeChanged so later resizes apply them again.
        /// InitColumnsScale uses Dictionary.Add, so this override expects to run once per instance;
        /// a second run throws ArgumentException on the repeated keys.
        /// </summary>
        public override void LoadData()
        {
            base.LoadData();

            InitColumnsScale();
            pvMediaAdjustWidth();

            InitemptyIcon();
        }

        /// <summary>
        /// Chooses the empty-state icon skin from the node's category. Voice shares the audiobook
        /// skin, and any category not listed, MusicVideo included, falls to the default branch. It
        /// assumes resNode is a VideoResNode, because the cast result is read without a null check.
        /// </summary>
        private void InitemptyIcon()
        {
            switch ((resNode as VideoResNode).MediaCategoryType)
            {
                case MediaCategoryType.Music:
                    emptyControl.IconSkin = "ImgMusicCate";
                    break;
                case MediaCategoryType.Podcast:
                    emptyControl.IconSkin = "ImgPodcastCate";
                    break;
                case MediaCategoryType.TVShow:
                    emptyControl.IconSkin = "ImgTVShowCate";
                    break;
                case MediaCategoryType.AudioBook:
                    emptyControl.IconSkin = "ImgAudioBookCate";
                    break;
                case MediaCategoryType.Voice:
                    emptyControl.IconSkin = "ImgAudioBookCate";
                    break;
                case MediaCategoryType.CameraVideo:
                    emptyControl.IconSkin = "ImgCameraVideoCate";
                    break;
                case MediaCategoryType.HomeVideo:
                    emptyControl.IconSkin = "ImgHomeVideosCate";
                    break;
                case MediaCategoryType.iTunesU:
                    emptyControl.IconSkin = "ImgiTunesUCate";
                    break;
                case MediaCategoryType.Movie:
                    emptyControl.IconSkin = "ImgMovieCate";
                    break;
                default:
                    emptyControl.IconSkin = "imgMovieCate";
                    break;
            }
        }

        /// <summary>
        /// Exposes the list's current view mode.
        /// </summary>
        public View ListView
        {
            get
            {
                return pvMedia.View;
            }
        }

        /// <summary>
        /// Starts an outgoing drag only when something is selected. The collected media list only
        /// decides whether a drag begins. The DragData carries just the drop callback, and
        /// OnExportToPc reads the selection again once the target folder is known.
        /// </summary>
        void pvMedia_DragStart(object sender, GControlEventArgs e)
        {
            if (pvMedia.SelectedIndex >= 0)
            {
                List<IPlayableMedia> medias = new List<IPlayableMedia>();
                foreach (VideoListItem item in pvMedia.SelectedItems)
                {
                    medias.Add(item.Media);
                }

                if (medias.Count > 0)
                {
                    DragData dragData = new DragData();
                    dragData.DropCallBack = new DragDropCallBack(OnExportToPc);

                    DragDropHelper.Instance.DoDragDrop(dragData);
                }
            }
        }

        /// <summary>
        /// Expands each dropped folder one level, taking its direct files only, and keeps the files
        /// whose upper-cased extension occurs in Global.videoSpliter. That is the same string used
        /// as the file-dialog filter, so the test is a substring match. When nothing matches,
        /// AddFiles still runs with an empty list and returns before any transfer starts.
        /// </summary>
        void VideoPage_DragDrop(object sender, DragEventArgs e)
        {
            string[] files = (string[])(e.Data.GetData(DataFormats.FileDrop));
            List<String> valideFiles = new List<string>();

            foreach (string f in files)
            {
                if (Directory.Exists(f))
                {
                    string[] tempfiles = Directory.GetFiles(f);
                    foreach (string tf in tempfiles)
                    {
                        string ext = Path.GetExtension(tf).ToUpper();
                        if (Global.videoSpliter.Contains(ext))
                        {
                            valideFiles.Add(tf);
                        }
                    }
                }
                else
                {
                    string ext = Path.GetExtension(f).ToUpper();
                    if (Global.videoSpliter.Contains(ext))
                    {
                        valideFiles.Add(f);
                    }
                }
            }

            // The tag uses the AddFile suffix, so completion tracking reports drops as file adds.
            if (files != null && files.Length > 0)
            {
                AddFiles(valideFiles, GetSourceTag("AddFile"));
            }
        }

        /// <summary>
        /// Decides the drop effect in this order. Camera video nodes refuse drops. The device's
        /// manager must report Write in its sync modes: MediaManager on Apple, where the owning
        /// page must also not report a database error, and VideoManager otherwise. Finally the data
        /// must be a file drop onto a device that has storage. A drag that is not a file drop
        /// passes the early checks and leaves Effect as it was.
        /// </summary>
        void VideoPage_DragEnter(object sender, DragEventArgs e)
        {
            if ((resNode as VideoResNode).MediaCategoryType == MediaCategoryType.CameraVideo)
            {
                e.Effect = DragDropEffects.None;
                return;
            }

            if (videoMainPage.IsApplePlatform)
            {
                // Bit test: Write must be set among the SyncSupports flags, and the other flags do
                // not matter.
                if (((device.MediaManager.SyncSupports & MediaSyncMode.Write) != MediaSyncMode.Write)
                    || videoMainPage.IsDBorCDBError)
                {
                    e.Effect = DragDropEffects.None;
                    return;
                }
            }
            else //安卓
            {
                if ((device.VideoManager.SyncSupports & MediaSyncMode.Write) != MediaSyncMode.Write)
                {
                    e.Effect = DragDropEffects.None;
                    return;
                }
            }

            // 支持文件型拖拽

            if (e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                // Without device storage, file drops are refused before any path is inspected.
                if (!device.IsStorageExists)
                {
                    e.Effect = DragDropEffects.None;
                    return;
                }

                string[] files = (string[])(e.Data.GetData(DataFormats.FileDrop));

                // Counts candidate files. Every direct file of a dropped folder is counted
                // whatever its extension, while a loose file counts only if its extension matches
                // videoSpliter. One candidate is enough for the All effect, and the drop handler
                // filters folder files again.
                int fileCount = 0;
                foreach (string file in files)
                {
                    if (Directory.Exists(file))
                    {
                        string[] tempfiles = Directory.GetFiles(file);
                        foreach (string tf in tempfiles)
                        {
                            string ext = Path.GetExtension(tf).ToUpper();
                            fileCount += 1;
                        }
                    }
                    else
                    {
                        string ext = Path.GetExtension(file).ToUpper();
                        // The empty check matters because every string contains the empty string,
                        // so a file without an extension would otherwise match.
                        if (!String.IsNullOrEmpty(ext) && Global.videoSpliter.Contains(ext))
                        {
                            fileCount += 1;
                        }
                    }
                }

                if (fileCount > 0)
                {
                    e.Effect = DragDropEffects.All;
                }
                else
                {
                    e.Effect = DragDropEffects.None;
                }
            }
        }

        /// <summary>
        /// Fractions of the shared width per column: 0.29+0.12+0.10+0.12+0.08+0.15+0.14 = 1.00, so
        /// the seven scaled columns fill the shared width before each is trimmed. hCheck,
        /// hCloudType and hStatus have no entry.
        /// </summary>
        void InitColumnsScale()
        {
            headerScaleDic.Add(hName.Name, 0.29);
            headerScaleDic.Add(hTimeLength.Name, 0.12);
            headerScaleDic.Add(hSize.Name, 0.10);
            headerScaleDic.Add(hFormat.Name, 0.12);
            headerScaleDic.Add(hYear.Name, 0.08);
            headerScaleDic.Add(hDate.Name, 0.15);
            headerScaleDic.Add(hGenre.Name, 0.14);
            // From here on, every resize of the list recomputes the column widths from the
            // fractions above.
            pvMedia.SizeChanged += pvMedia_SizeChanged;
        }

        void pvMedia_SizeChanged(object sender, EventArgs e)
        {
            pvMediaAdjustWidth();
        }

        /// <summary>
        /// Splits the list width, minus the check and cloud widths, by the stored fractions. Each
        /// scaled column is set Global.Adjust(3) narrower than its share, but its full share is
        /// added to tempWidth. Whatever the list width leaves over is added to hStatus.
        /// hCloudType.Width is subtracted even on the non-Apple column set, where that column is
        /// not in Columns.
        /// </summary>
        void pvMediaAdjustWidth()
        {
            // EndUpdate sits in finally so the list is not left frozen if a width assignment
            // throws.
            pvMedia.BeginUpdate();
            try
            {
                int tempWidth = 0;
                foreach (GHeaderItem col in pvMedia.Columns)
                {
                    double widthScale;
                    headerScaleDic.TryGetValue(col.Name, out widthScale);

                    // These fixed columns keep their width and only add to the running total.
                    if (col.Name == "hCheck" || col.Name == "hCloudType")
                    {
                        tempWidth += col.Width;
                        continue;
                    }

                    // Example: a list 1000 wide, a check column of 40 and a cloud column of 50
                    // leave 910 to share, so Name gets (int)(0.29 × 910) = 263, and its column is
                    // set to 263 minus Global.Adjust(3).
                    int width = (int)(widthScale * (pvMedia.Width - hCheck.Width - hCloudType.Width));
                    col.Width = width - Global.Adjust(3);
                    tempWidth += width;
                }
                // hStatus only grows. The leftover is added to its current width, and Math.Max
                // stops a negative leftover from shrinking it.
                hStatus.Width = hStatus.Width + Math.Max(pvMedia.Width - tempWidth, 0);
            }
            finally
            {
                pvMedia.EndUpdate();
            }
        }

        /// <summary>
        /// Rebuilds the column set. Apple devices get the cloud column right after Name; other
        /// platforms do not get it, and neither set includes hStatus. Column order matters because
        /// sorting uses the column position as the sub-item index.
        /// </summary>
        private void InitPhotoView(View listView)
        {
            this.pvMedia.Columns.Clear();
            if (videoMainPage.IsApplePlatform)
            {
                this.pvMedia.Columns.AddRange(new WUL.Ctrls.GHeader.GHeaderItem[] {
                    this.hCheck,
                    this.hName,
                    hCloudType,
                    this.hTimeLength,
                    this.hSize,
                    this.hFormat,
                    this.hYear,
                    this.hDate,
                    this.hGenre});
            }
            else
            {
                this.pvMedia.Columns.AddRange(new WUL.Ctrls.GHeader.GHeaderItem[] {
                    this.hCheck,
                    this.hName,
                    this.hTimeLength,
                    this.hSize,
                    this.hFormat,
                    this.hYear,
                    this.hDate,
                    this.hGenre});
            }
            // The cloud icon fills its header, so clicks on that header reach imgCloudType_Click.
            this.imgCloudType.Parent = this.hCloudType;
            this.imgCloudType.Dock = DockStyle.Fill;
            cbSelectAll.Parent = hCheck;
            // Centers the select-all box in the check header and nudges it right by
            // Global.Adjust(2). Example: a 40-wide header and a 16-wide box give an x of 12 plus
            // the adjustment.
            cbSelectAll.Location = new Point((hCheck.Width - cbSelectAll.Width) / 2 + Global.Adjust(2), (hCheck.Height - cbSelectAll.Height) / 2);

            this.pvMedia.BackColor = Color.White;
            pvMedia.View = listView;
            pvMedia.FixedItemSize = 40;
            // Header style and padding depend on the view. pvMedia_ViewChanged applies the same
            // pair on later view changes.
            this.pvMedia.HeaderStyle = listView == View.Details? ColumnHeaderStyle.Clickable : ColumnHeaderStyle.None;
            this.pvMedia.Padding = listView == View.Details? new Padding(0) : new Padding(24, 10, 0, 0);
            // CheckBoxes is turned on here, but SetViewItemColor turns it off again for the icon
            // view.
            this.pvMedia.CheckBoxes = true;
            this.pvMedia.CheckBoxSelectMode = true;
            this.pvMedia.SelectionMode = SelectionMode.MultiExtended;
            pvMedia.BorderSelect = true;
        }

        /// <summary>
        /// Applies per-view styling. The icon branch shrinks the spacing by one pixel each way,
        /// uses the icon highlight colors and turns checkboxes off. The details branch restores the
        /// full spacing, adds horizontal grid lines, uses the list highlight colors and turns
        /// checkboxes on. With both flags false only the fore color changes. With both true the
        /// details settings win, because they are applied last.
        /// </summary>
        private void SetViewItemColor(bool isIcon, bool isDetail)
        {
            this.pvMedia.ForeColor = Color.Black;
            if (isIcon)
            {

                pvMedia.IconSpacing = new Size((int)(15 * this.AutoScaleDimensions.Width / 96) - 1, (int)(15 * this.AutoScaleDimensions.Height / 96) - 1);
                pvMedia.FrameSelectionBorderColor = Global.FrameSelectionBorderColor;
                pvMedia.FrameSelectionFillColor = Global.FrameSelectionFillColor;
                // Chained assignment gives the three background states a single color, and the
                // next line does the same for the three fore colors.
                pvMedia.HighlightBackColor = pvMedia.HighlightNoFocusBackColor = pvMedia.HotlightBackColor = Global.IconHotlightBackColor;
                pvMedia.HighlightNoFocusForeColor = pvMedia.HighlightForeColor = pvMedia.HotlightForeColor = Global.IconHighlightForeColor;
                pvMedia.CheckBoxes = false;
                pvMedia.CheckBoxSelectMode = true;
            }

            if (isDetail)
            {
                pvMedia.IconSpacing = new Size((int)(15 * this.AutoScaleDimensions.Width / 96), (int)(15 * this.AutoScaleDimensions.Height / 96));
                pvMedia.GridLines = ListViewGridLines.Horizontal;
                pvMedia.GridLinesColor = Global.GridLinesColor;
                pvMedia.HighlightBackColor = Global.HighlightBackColor;
                pvMedia.HotlightBackColor = Global.HotlightBackColor;
                pvMedia.HighlightForeColor = Global.HighlightForeColor;
                pvMedia.HighlightNoFocusBackColor = Global.HighlightNoFocusBackColor;
                pvMedia.HighlightNoFocusForeColor = Global.HighlightNoFocusForeColor;
                pvMedia.HotlightForeColor = Global.HighlightForeColor;
                pvMedia.CheckBoxes = true;
                pvMedia.CheckBoxSelectMode = true;
            }
        }

        /// <summary>
        /// Fills the inherited add and export drop-down menus after the base setup: Add File and
        /// Add Folder, then My Computer. mnuExport_Opening appends the remaining export entries
        /// each time that menu opens.
        /// </summary>
        protected override void InitMenuItem()
        {
            base.InitMenuItem();

            //
            // miAddFile
            //
            miAddFile = new ToolStripMenuItem();
            this.miAddFile.Name = "miAddFile";
            this.miAddFile.Size = new Size(175, 22);
            // Texts come from ML.GetText by resource id, with an English fallback.
            this.miAddFile.Text = ML.GetText("INF_AddFile", "Add File");
            this.miAddFile.Click += miAddFile_Click;
            //
            //miAddFolder
            //
            miAddFolder = new ToolStripMenuItem();
            this.miAddFolder.Name = "miAddFolder";
            this.miAddFolder.Size = new Size(175, 22);
            this.miAddFolder.Text = ML.GetText("INF_AddFolder", "Add Folder");
            this.miAddFolder.Click += miAddFolder_Click;
            //
            // mnuAdd
            //
            this.mnuAdd.Items.AddRange(new ToolStripItem[] {
            this.miAddFile,
            this.miAddFolder});

            // 
            // miExportPC
            // 
            this.miExportPC = new ToolStripMenuItem();
            this.miExportPC.Name = "miExportPC";
            this.miExportPC.Size = new Size(131, 22);
            this.miExportPC.Text = ML.GetText("INF_ExportToPC", "My Computer");
            this.miExportPC.Click += miExportPC_Click;
            // 
            // mnuExport
            // 
            this.mnuExport.Items.AddRange(new ToolStripItem[] {
            this.miExportPC});
        }

        /// <summary>
        /// Lets the user pick a folder, remembers it as the next starting folder, and sends the
        /// folder's top-level files that match videoSpliter to AddFiles. Subfolders are not
        /// searched. A file whose extension lookup throws is logged and skipped, and a failure of
        /// the whole step is only traced.
        /// </summary>
        private void miAddFolder_Click(object sender, EventArgs e)
        {
            CollectClick("FoneM_Videos_AddFolder");

            using (FolderBrowserDialog dialog = new FolderBrowserDialog())
            {
                dialog.SelectedPath = TGConfig.AppConfig.WorkingDirectory.VideoAddDirectory;
                DialogResult dr = dialog.ShowDialog(this);
                if (dr == DialogResult.OK)
                {
                    try
                    {
                        // The path is saved before the scan, so it is remembered even if listing
                        // the folder fails.
                        TGConfig.AppConfig.WorkingDirectory.VideoAddDirectory = dialog.SelectedPath;

                        List<string> files = new List<string>();
                        foreach (string s in Directory.GetFiles(dialog.SelectedPath, "*", SearchOption.TopDirectoryOnly))
                        {
                            try
                            {
                                string ext = Global.GetExtension(s).ToUpper();
                                if (Global.videoSpliter.Contains(ext))
                                {
                                    files.Add(s);
                                }
                            }
                            catch (Exception ex)
                            {
                                Loger.WriteLine(string.Format("{0} file error:{1}", s, ex), LogLevel.ERROR);
                            }
                        }
                        this.AddFiles(files, GetSourceTag("AddFolder"));
                    }
                    catch (Exception ex)
                    {
                        Trace.WriteLine("<VideoMainPage> addfolder click error: " + ex.Message);
                        Trace.WriteLine(ex.StackTrace);
                    }
                }
            }
        }

        /// <summary>
        /// Multi-select file picker that uses videoSpliter as the filter format, with the localized
        /// "Video files" label as its argument. The folder of dialog.FileName, the first chosen
        /// file, becomes the next starting folder.
        /// </summary>
        private void miAddFile_Click(object sender, EventArgs e)
        {
            CollectClick("FoneM_Videos_Click_AddFile");
            using (OpenFileDialog dialog = new OpenFileDialog())
            {
                dialog.InitialDirectory = TGConfig.AppConfig.WorkingDirectory.VideoAddDirectory;
                dialog.Filter = String.Format(Global.videoSpliter, ML.GetText("INF_VidesFiles", "Video files"));
                dialog.Multiselect = true;
                // RestoreDirectory puts the process's current directory back after the dialog
                // closes.
                dialog.RestoreDirectory = true;
                DialogResult dr = dialog.ShowDialog(this);
                if (dr == DialogResult.OK)
                {
                    TGConfig.AppConfig.WorkingDirectory.VideoAddDirectory = Global.GetDirectoryName(dialog.FileName);

                    string[] values = dialog.FileNames ;
                    this.AddFiles(values, GetSourceTag("AddFile"));
                }
            }
        }

        /// <summary>
        /// Builds the tag passed to the purchase check and stored on transfer tasks. Movie gives
        /// "Videos_" plus the suffix. Music video and home video join the suffix with no
        /// underscore, while podcast and TV show use one. Camera video ignores the suffix. Any
        /// other category, or a node that is not a VideoResNode, gives an empty tag. Example: a TV
        /// show node with "AddFile" gives "Videos_TVShows_AddFile".
        /// </summary>
        private string GetSourceTag(string suffix)
        {
            string tag = string.Empty;
            var videoResNode = resNode as VideoResNode;
            if (videoResNode != null)
            {
                switch (videoResNode.MediaCategoryType)
                {
                    case MediaCategoryType.Movie:
                        tag = "Videos_" + suffix;
                        break;
                    case MediaCategoryType.MusicVideo:
                        tag = "Videos_MusicVideos" + suffix;
                        break;
                    case MediaCategoryType.HomeVideo:
                        tag = "Videos_HomeVideos" + suffix;
                        break;
                    case MediaCategoryType.Podcast:
                        tag = "Videos_Podcasts_" + suffix;
                        break;
                    case MediaCategoryType.TVShow:
                        tag = "Videos_TVShows_" + suffix;
                        break;
                    case MediaCategoryType.CameraVideo:
                        tag = "Videos_CameraVideo";
                        break;
                }
            }
            return tag;
        }

        /// <summary>
        /// Copies PC files to the device in this order: record the transfer, cap the count through
        /// the purchase check, ask once about conversion, check capacity, then start a TransferTask
        /// bound to the progress mask. sourceTag travels on the task so CollectAddCompleted can
        /// tell folder adds from file adds.
        /// </summary>
        private void AddFiles(ICollection files, string sourceTag = "")
        {
            //GA打点信息
            var platformValue = string.Empty;
            var devicePlatformID = device.Connection.DeviceInfo.OSPlatform;
            // Only Android, iOS and iPod Classic get a value. Any other platform sends an empty
            // string.
            switch (devicePlatformID)
            {
                case MobilePlatformID.Android:
                    platformValue = "toAndroid";
                    break;
                case MobilePlatformID.iOS:
                    platformValue = "toiOS";
                    break;
                case MobilePlatformID.iPodClassic:
                    platformValue = "toiPod";
                    break;
                 
            }
            Dictionary<string, string> infoDic = new Dictionary<string, string>();
            infoDic.Add("Transfer_MediaTo", platformValue);
            GACollectHelper.CollectDataByThread("Do_Transfer", infoDic);

            var remainingFiles = new List<string>();
            int availableCount = 0;
            // TryOperation returns through availableCount how many files may go on, and a false
            // result lets none through. Example: with 10 files and an availableCount of 3, the
            // first 3 in enumeration order are kept.
            if (RegisterHelper.TryOperation(RegisterHelper.GetCurrentKey("Video"),
                    files.Count, out availableCount, this, device.Connection.DeviceInfo.OSPlatform, sourceTag, TransferLimitedType.Count))
            {
                int i = 0;
                foreach (string sourceFile in files)
                {
                    if (i >= availableCount)
                        break;
                    remainingFiles.Add(sourceFile);
                    i++;
                }
            }
            // Empty input, a refusal, or an allowance of zero all stop here.
            if (remainingFiles.Count == 0)
                return;

            List<string> deviceValidatedFiles = new List<string>();
            DialogResult convertResult = DialogResult.None;
            // The conversion question is asked at most once per batch, on the first file that
            // needs conversion, and that answer covers the rest. No drops every file that needs
            // conversion; any other answer keeps them. Files that need no conversion are always
            // kept.
            foreach (string mfile in remainingFiles)
            {
                bool needConvert = DeviceManagerUtil.NeedConvert(device, mfile);
                if (needConvert && convertResult == DialogResult.None)
                {
                    convertResult = MsgBox.ShowQuestion(ML.GetText("INF_NeedConvert", "Do you want to convert the file before upload?"));
                }

                if (!needConvert || convertResult != DialogResult.No)
                {
                    deviceValidatedFiles.Add(mfile);
                }
            }

            // Cancel from the capacity check stops the whole batch, and any other result
            // continues.
            if (DeviceManagerUtil.IsExceedMemoryCapacity(device, deviceValidatedFiles) == DialogResult.Cancel)
                return;

            ShowTransferProgressWindow(true);
            // The task receives the node's category, the owning page's deduplication helper and
            // the PC source type.
            TransferTask task = new TransferTask(device, deviceValidatedFiles, (resNode as VideoResNode).MediaCategoryType, null, this.videoMainPage.MediaDeduplicateionUtil, this, ZALRELIN.UI.DataCollectUtil.TransferFromType.PC);
            task.ProgressOwner = transferingMask;

            task.Tag = sourceTag;
            // The third argument to transferingMask_AsscionTask scales with the batch at 100 per
            // file.
            transferingMask_AsscionTask(task, true, deviceValidatedFiles.Count * 100);
            task.ProgressChanged += transferingMask_TransferProgressChanged;
            task.StatusTextChangedEventHandler += new MediaCommon.StatusChangedEventHandler(transferTask_StatusTextChangedEventHandler);
            task.Completed += transferTask_Completed;
            // Handlers are attached before Start, so no progress, status or completion event is
            // raised before they are in place.
            task.Start();
        }

        /// <summary>
        /// Sends the add tracking first. Then, inside SafeInvoke, it sets syncVersionEx to -1 so
        /// LoadAllMusic cannot skip the rebuild, reloads so the new items appear, and closes the
        /// progress window.
        /// </summary>
        void transferTask_Completed(object sender, SyncCompletedEventArgs e)
        {
            this.CollectAddCompleted(sender, e);
            Dictionary<String, string> infoDic = new Dictionary<string, string>();
            infoDic.Add("Transfer_TransMedia_State", e.Status.ToString());
            GACollectHelper.CollectDataByThread("Do_Transfer", infoDic);
            this.SafeInvoke(new MethodInvoker(() =>
            {
                syncVersionEx = -1;
                this.LoadMedias();
                this.ShowTransferProgressWindow(false);
            }));
        }

        /// <summary>
        /// Removes every entry after My Computer and appends fresh iTunes and device entries, so
        /// the menu reflects the devices connected when it opens. If My Computer is not in the
        /// menu, nothing is removed and the new entries are appended to what is already there.
        /// </summary>
        void mnuExport_Opening(object sender, CancelEventArgs e)
        {
            this.CollectClick("FoneM_Videos_Click_Export");
            sdCardExists = device.IsStorageExists;

            bool enabled = sdCardExists && this.pvMedia.SelectedItems != null && this.pvMedia.SelectedItems.Count > 0;
            int index = this.mnuExport.Items.IndexOf(this.miExportPC);
            if (index >= 0)
            {
                // Removes from the end so the indexes not yet visited stay valid.
                for (int i = this.mnuExport.Items.Count - 1; i > index; i--)
                {
                    this.mnuExport.Items.RemoveAt(i);
                }
            }

            this.AddToiTunesOrDeviceSubItem(this.mnuExport.Items);
        }

        /// <summary>
        /// Rebuilds the list if the device count changed, then refreshes buttons and status.
        /// </summary>
        private void LoadMedias()
        {
            this.LoadAllMusic();
            this.SetButtonStatus();
        }
        /// <summary>
        /// Empties the search box with the change handler detached, so clearing the text does not
        /// run a search and re-sort on the list being rebuilt.
        /// </summary>
        public void Clear()
        {
            this.searchBar.SearchTextChanged -= new System.EventHandler(this.searchBar_SearchTextChanged);
            this.searchBar.Text = string.Empty;
            this.searchBar.SearchTextChanged += new System.EventHandler(this.searchBar_SearchTextChanged);
        }
        /// <summary>
        /// Rebuilds the list from the device. Apple devices are read from the flat
        /// MediaManager.Medias; other platforms from the items of each VideoManager folder. Only
        /// existing items of this node's category are added. On Apple, iTunes U and podcast items
        /// must also have an extension found in videoSpliter.
        /// </summary>
        private void LoadAllMusic()
        {
            // Only counts are compared, so a change that leaves the total unchanged does not
            // rebuild. Callers that must reload set syncVersionEx to -1 first.
            int count = videoMainPage.IsApplePlatform ? device.MediaManager.Medias.Count : device.VideoManager.VideoCount;
            if (syncVersionEx == count)
            {
                return;
            }

            // The search text is reset because the rebuilt items are not filtered.
            Clear();
            pvMedia.BeginUpdate();
            pvMedia.Items.Clear();
            int oneLoadCount = 0;
            try
            {
                MediaCategoryType categoryType = (resNode as VideoResNode).MediaCategoryType;
                if (this.videoMainPage.IsApplePlatform)//显示Medias
                {
                    foreach (IPlayableMedia item in device.MediaManager.Medias)
                    {
                        if (item.Category == categoryType &&
                        item.ItemState == DataItemState.Existed
                        )
                        {
                            if ((categoryType != MediaCategoryType.iTunesU && categoryType != MediaCategoryType.Podcast) || Global.videoSpliter.Contains(item.Extension.ToUpper()))
                            {
                                CreateNewMusicItem(item);
                                ++oneLoadCount;
                                // Every 1000 items the update lock is released and
                                // Application.DoEvents lets the window repaint and handle input,
                                // so a large library shows progress, and the empty placeholder is
                                // updated at the same time. DoEvents can run other handlers in the
                                // middle of this loop.
                                if (oneLoadCount % 1000 == 0)
                                {
                                    pvMedia.EndUpdate();
                                    emptyControl.Visible = pvMedia.Items.Count == 0;
                                    Application.DoEvents();
                                    pvMedia.BeginUpdate();
                                }
                            }
                        }
                    }
                }
                else
                {
                    foreach (IVideoFolder item in device.VideoManager.Folders)
                    {
                        if (item.Items.Count > 0)
                        {
                            foreach (IPlayableMedia playmediaItem in item.Items)
                            {
                                // The non-Apple branch filters by state and category only, with no
                                // extension check.
                                if (playmediaItem.ItemState == DataItemState.Existed && playmediaItem.Category == categoryType)
                                {
                                    CreateNewMusicItem(playmediaItem);
                                    ++oneLoadCount;
                                    if (oneLoadCount % 1000 == 0)
                                    {
                                        pvMedia.EndUpdate();
                                        emptyControl.Visible = pvMedia.Items.Count == 0;
                                        Application.DoEvents();
                                        pvMedia.BeginUpdate();
                                    }
                                }
                            }
                        }
                    }
                }
            }
            finally
            {
                this.pvMedia.EndUpdate();
                // This runs in finally, so even a rebuild that throws records the current count,
                // and later loads skip until the count changes.
                syncVersionEx = videoMainPage.IsApplePlatform ? device.MediaManager.Medias.Count : device.VideoManager.VideoCount;
            }
        }

        /// <summary>
        /// Each media gets its own list item, loaded from that media before it is added.
        /// </summary>
        private void CreateNewMusicItem(IPlayableMedia media)
        {
            VideoListItem item = new VideoListItem(this, media);
            item.Load(media);
            pvMedia.Items.Add(item);
        }

        /// <summary>
        /// Plays the item that raised the event rather than the tracked selection.
        /// </summary>
        void item_DoubleClick(object sender, EventArgs e)
        {
            PlaySelectedItem(sender as VideoListItem);
        }

        /// <summary>
        /// Recomputes toolbar state, the select-all box and the status text from the list. A
        /// checked item counts as selected only while visible, so items hidden by the search are
        /// ignored. Export and delete need storage and at least one selected item; add also needs a
        /// node other than camera video.
        /// </summary>
        public void SetButtonStatus()
        {
            this.sdCardExists = device.IsStorageExists;
            long selectMusicSize = 0;
            long allMusicSize = 0;
            bool enabled = true;
            int itemCount = 0;
            int visibleCount = 0;
            foreach (VideoListItem item in this.pvMedia.Items)
            {
                if (item.Checked && item.Visible)
                {
                    itemCount++;
                }

                if (item.Visible)
                {
                    visibleCount++;
                }

                // Deleted media and hidden or unchecked items do not add to the selected size.
                if (item.Media != null && item.Media.ItemState != DataItemState.Deleted &&
                    item.Visible && item.Checked)
                {
                    selectMusicSize += item.Media.Size;
                }
                // This total covers every item, visible or not, and reads Media.Size without a
                // null check, so every list item is expected to carry a media.
                allMusicSize += item.Media.Size;
            }

            bool flag = this.sdCardExists && itemCount > 0;
            btnExport.Enabled = flag && enabled;
            btnDelete.Enabled = flag;

            bool isEmpty = this.pvMedia.Items.Count == 0;
            emptyControl.Visible = isEmpty;
            // The separator line is shown when the list is empty or when the icon view is on.
            imghLine.Visible = (isEmpty || btnIconView.Checked);

            // The missing-storage notice appears only when storage is absent and the list is
            // empty.
            emptyControl.Description = !this.sdCardExists && isEmpty ? ML.GetText("INF_NosdCardExists", "SD card is unavaliable.please install SD card firstly.") : "";

            bool isPM = (resNode as VideoResNode).MediaCategoryType != MediaCategoryType.CameraVideo;
            btnAdd.Enabled = this.sdCardExists && isPM;

            pvMedia.ShowZebras = !isEmpty;

            // Select-all tri-state: every visible item checked gives Checked, none gives
            // Unchecked, and some gives Indeterminate. Example: 3 of 5 visible checked is
            // Indeterminate, and 5 of 5 is Checked.
            if (itemCount > 0 && itemCount == visibleCount)
            {
                this.cbSelectAll.CheckState = CheckState.Checked;
            }
            else if (itemCount == 0)
            {
                this.cbSelectAll.CheckState = CheckState.Unchecked;
            }
            else
            {
                this.cbSelectAll.CheckState = CheckState.Indeterminate;
            }

            // Example with the English fallbacks: "2 of 10 item(s)," followed by the selected size
            // when something is checked; otherwise "10 items, " followed by the total size.
            string tempStatus = String.Empty;
            if (itemCount > 0)
                tempStatus = string.Format(ML.GetText("INF_SelectItemsCount", "{0} of {1} item(s),{2}"), itemCount, this.pvMedia.Items.Count, Global.GetFileSizeStr(selectMusicSize));
            else
                tempStatus = String.Format(ML.GetText("INF_AllCount", "{0} items, {1}"), this.pvMedia.Items.Count, Global.GetFileSizeStr(allMusicSize));
            lblStatus.Text = tempStatus;
        }

        /// <summary>
        /// Asks for confirmation showing the count of checked visible items, then deletes each
        /// non-cloud one from the device and from every playlist, and saves. Apple devices save
        /// through MediaManager directly, and other platforms run a VideoManager save task. When
        /// MediaManager supports transactions, the work is wrapped in one and the commit in finally
        /// starts a task that completes through synctask_Completed.
        /// </summary>
        private void DeleteMusicItems(bool force = false)
        {
            string tempStr = String.Empty;
            int selectedCount = 0;
            foreach (VideoListItem item in this.pvMedia.Items)
            {
                if (item != null && item.Visible && item.Checked)
                {
                    selectedCount++;
                }
            }
            // Singular wording is used for exactly one item, and zero also takes the plural text.
            if (selectedCount == 1)
            {
                tempStr = ML.GetText("INF_DeleteSingleVideo", "Are you sure you want to delete the selected video on {0}?");
                tempStr = String.Format(tempStr, device.DeviceInfo.DisplayName);
            }
            else
            {
                tempStr = ML.GetText("INF_DeleteVideos", "Are you sure you want to delete  these {0} videos on {1}?");
                tempStr = String.Format(tempStr, selectedCount, device.DeviceInfo.DisplayName);
            }
            // On Apple devices the prompt adds that cloud items cannot be deleted, which matches
            // the IsCloudMedia skip below.
            if (videoMainPage.IsApplePlatform)
            {
                tempStr += ML.GetText("INF_CloudCannotDelete", "(Cloud files can't be deleted.)");
            }
            List<VideoListItem> tmpsyncItems = new List<VideoListItem>();

            if (MsgBox.ShowQuestion(tempStr) == DialogResult.Yes)
            {
                ShowTransferProgressWindow(true);
                List<String> musicfiles = new List<string>();
                // The matching commit runs in finally, and only when something was deleted. With
                // nothing deleted, finally just hides the progress window.
                if (this.videoMainPage.Device.MediaManager is IMobileTransaction)
                {
                    (this.videoMainPage.Device.MediaManager as IMobileTransaction).BeginTransaction();
                }
                try
                {
                    foreach (VideoListItem item in this.pvMedia.Items)
                    {
                        // Deletion follows the check state, not the highlight selection, and cloud
                        // media are skipped.
                        if (item.Visible && item.Checked && !DeviceManagerUtil.IsCloudMedia(item.Media))
                        {
                            Loger.WriteLine(String.Format("Delete Video:{0}", item.MusicName + (item.SourceMedia == null ? "" : "." + item.SourceMedia.Extension)));
                            tmpsyncItems.Add(item);
                            item.DeleteMusic();
                            this.videoMainPage.MediaDeduplicateionUtil.RemoveItem(item.Media);

                            // Playlists come from MediaManager on Apple and from MusicManager
                            // elsewhere. Every entry with this media's id is deleted, and each
                            // playlist is saved, changed or not, so the cost grows with items ×
                            // playlists × entries.
                            foreach (IPlaylist item1 in this.videoMainPage.IsApplePlatform ? device.MediaManager.Playlists : device.MusicManager.Playlists)
                            {
                                foreach (IPlaylistItem item2 in item1.Items)
                                {
                                    if (item2.MediaId.Equals(item.Media.Id))
                                    {
                                        item2.Delete();
                                    }
                                }
                                item1.Save();
                            }
                        }
                    }
                    // synctask_Completed expects e.UserState to be this list, so it must hold
                    // exactly the rows to remove.
                    if (tmpsyncItems.Count > 0 && device != null)
                    {
                        if (this.videoMainPage.IsApplePlatform)
                        {
                            device.MediaManager.Save(null, tmpsyncItems);
                        }
                        else
                        {
                            // On non-Apple devices the save task drives the progress mask, and its
                            // completion removes the rows from the list.
                            IAsyncTask task = device.VideoManager.Save(null, tmpsyncItems);
                            transferingMask_AsscionTask(task, true, 100);
                            task.ProgressChanged += transferingMask_TransferProgressChanged;
                            task.Completed += synctask_Completed;
                            string contentText = ML.GetText("INF_DeletingVideo", "Deleting now,please Wait a moment...");
                            transferingMask_TransferContentChanged(contentText);
                        }
                    }
                }
                finally
                {
                    if (this.videoMainPage.Device.MediaManager is IMobileTransaction)
                    {
                        if (tmpsyncItems.Count > 0)
                        {
                            // The commit task reports to synctask_Completed with the same list as
                            // the non-transactional path.
                            IAsyncTask task = IMobileTransactionHelper.Commit(this.videoMainPage.Device.MediaManager as IMobileTransaction, synctask_Completed, tmpsyncItems);
                            transferingMask_AsscionTask(task, true, 100);
                            task.ProgressChanged += transferingMask_TransferProgressChanged;
                            string contentText = ML.GetText("INF_DeletingVideo", "Deleting now,please Wait a moment...");
                            transferingMask_TransferContentChanged(contentText);
                        }
                        else
                        {
                            ShowTransferProgressWindow(false);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Inside SafeInvoke, removes the deleted rows and sums their sizes for tracking, sets
        /// syncVersionEx to -1 so the next load rebuilds, and closes the progress window. The rows
        /// are removed whatever result e reports. A UserState that is not a
        /// List&lt;VideoListItem&gt; leaves tmpsyncItems null.
        /// </summary>
        void synctask_Completed(object sender, SyncCompletedEventArgs e)
        {
            this.SafeInvoke(new System.Windows.Forms.MethodInvoker(() =>
            {
                List<VideoListItem> tmpsyncItems = e.UserState as List<VideoListItem>;
                long totalSize = 0;
                ///记录转移数量
                int totalCount = tmpsyncItems.Count;
                pvMedia.BeginUpdate();
                try
                {
                    foreach (VideoListItem item in tmpsyncItems)
                    {
                        // The size comes from SourceMedia, so each deleted row must have one.
                        totalSize += item.SourceMedia.Size;
                        Loger.WriteLine(String.Format("Delete Video:{0}", item.MusicName));
                        pvMedia.Items.Remove(item);
                    }
                }
                finally
                {
                    pvMedia.EndUpdate();
                }
                syncVersionEx = -1;
                ShowTransferProgressWindow(false);

                var delelteInfo = new Dictionary<string, object>
                {
                    {"Total_Num",totalCount },
                    {"Total_Size",totalSize}
                };
                SensorsHelper.TrackerEvent("FoneM_Videos_Delete_Done", delelteInfo);
            }));
        }

        /// <summary>
        /// Trims the box text and passes it through Global.SBCToDBC before filtering.
        /// </summary>
        public void SetSearch()
        {
            string filterText = Global.SBCToDBC(searchBar.Text.Trim());
            Search(filterText);
        }

        /// <summary>
        /// Shows an item when the text is empty or occurs, ignoring case under the current culture,
        /// in its title, extension or genre; all other items are hidden. It then re-sorts and
        /// refreshes the counts, which include only visible items. Example: "mp" matches the
        /// extension "mp4" and the title "Campus".
        /// </summary>
        public void Search(string findText)
        {
            pvMedia.BeginUpdate();
            try
            {
                // GControls may hold other controls, so anything that is not a VideoListItem is
                // skipped.
                foreach (var item in pvMedia.GControls)
                {
                    VideoListItem musicItem = item as VideoListItem;
                    if (musicItem != null)
                    {
                        string musicTitle = musicItem.Media.Title;
                        string musicFormat = musicItem.Media.Extension;
                        string musicGenre = musicItem.Media.Genre;
                        if (String.IsNullOrEmpty(findText) ||
                            (
                                (!String.IsNullOrEmpty(musicTitle) && musicTitle.IndexOf(findText, StringComparison.CurrentCultureIgnoreCase) >= 0)
                                || (!String.IsNullOrEmpty(musicFormat) && musicFormat.IndexOf(findText, StringComparison.CurrentCultureIgnoreCase) >= 0)
                                || (!String.IsNullOrEmpty(musicGenre) && musicGenre.IndexOf(findText, StringComparison.CurrentCultureIgnoreCase) >= 0)
                                )
                           )
                        {

                            musicItem.Visible = true;
                        }
                        else
                        {
                            musicItem.Visible = false;
                        }
                    }
                }
                Sort();
                SetButtonStatus();
            }
            finally
            {
                pvMedia.EndUpdate();
            }
        }

        /// <summary>
        /// Reapplies the sort currently shown in the header, if there is one.
        /// </summary>
        private void Sort()
        {
            int index;
            SortOrder order;

            // The index from GetCurrentSort is a position in Columns. It picks the header and also
            // serves as the sub-item index for text comparison, so columns and sub-items must line
            // up.
            if (this.GetCurrentSort(out index, out order))
            {
                GHeaderItem header = this.pvMedia.Columns[index];

                if (header == null)
                {
                    return;
                }
                ColumDataType cdt = GetCdtType(header);
                this.pvMedia.Sort(new VideoListViewComparer(index, cdt, order));
            }
        }

        /// <summary>
        /// Time sorts by duration as a double, Size by size as a long, and Date by added time.
        /// Every other column, Year included, compares its sub-item text.
        /// </summary>
        private ColumDataType GetCdtType(GHeaderItem item)
        {
            ColumDataType cdt = ColumDataType.cdtOthers;

            if (item == this.hTimeLength)
            {
                cdt = ColumDataType.cdtDouble;
            }
            else if (item == this.hSize)
            {
                cdt = ColumDataType.cdtLong;
            }
            else if (item == this.hDate)
            {
                cdt = ColumDataType.cdtDatdTime;
            }

            return cdt;
        }

        /// <summary>
        /// 获取当前排序指示
        /// </summary>
        /// <param name="index"></param>
        /// <param name="order"></param>
        /// <returns>如果列表是排序的，返回true，否则，返回false。</returns>
        private bool GetCurrentSort(out int index, out SortOrder order)
        {
            // Returns the first column that has a sort direction, with its position.
            // pvMedia_ColumnClick clears all the others, so at most one is expected. With none,
            // index is -1 and order is None.
            index = 0;
            foreach (GHeaderItem header in this.pvMedia.Columns)
            {
                if (header.SortDirection != SortOrder.None)
                {
                    order = header.SortDirection;
                    return true;
                }
                index++;
            }

            index = -1;
            order = SortOrder.None;
            return false;
        }

        /// <summary>
        /// Compares two items by the chosen column type, breaks ties by their current list index so
        /// equal keys keep their order, and negates the result for descending. The tie-break is
        /// negated as well, so equal keys swap their relative order when descending.
        /// </summary>
        private class VideoListViewComparer : IComparer
        {
            int sortColumIndex;
            SortOrder sortOrder;
            ColumDataType cdtType;

            public VideoListViewComparer(int sortColumIndex, ColumDataType cdtType, SortOrder sortOrder)
            {
                this.sortColumIndex = sortColumIndex;
                this.sortOrder = sortOrder;
                this.cdtType = cdtType;
            }

            public int Compare(Object a, Object b)
            {
                int result;
                VideoListItem itemA = (VideoListItem)a;
                VideoListItem itemB = (VideoListItem)b;
                if (cdtType == ColumDataType.cdtDouble)
                {
                    double valA = itemA.Media.Duration;
                    double valB = itemB.Media.Duration;
                    result = valA.CompareTo(valB);
                }
                else if (cdtType == ColumDataType.cdtLong)
                {
                    long valA = itemA.Media.Size;
                    long valB = itemB.Media.Size;
                    result = valA.CompareTo(valB);
                }
                else if (cdtType == ColumDataType.cdtInt)
                {
                    int valA = (itemA.Media).Year;
                    int valB = (itemB.Media).Year;
                    result = valA.CompareTo(valB);
                }
                else if (cdtType == ColumDataType.cdtDatdTime)
                {
                    DateTime valA = (itemA.Media).AddedTime;
                    DateTime valB = (itemB.Media).AddedTime;
                    result = valA.CompareTo(valB);
                }
                else
                {
                    // Text fallback: a case-insensitive String.Compare of the sub-item at the sort
                    // column.
                    result = String.Compare(itemA.SubItems[sortColumIndex].Text, itemB.SubItems[sortColumIndex].Text, true);
                }

                if (result == 0)
                {
                    result = itemA.Index.CompareTo(itemB.Index);
                }

                if (sortOrder == SortOrder.Descending)
                {
                    result = -result;
                }
                return result;
            }
        }

        /// <summary>
        /// Forces the next load to rebuild, then asks the owning page to reload from the device.
        /// </summary>
        void btnRefresh_Click(object sender, EventArgs e)
        {
            syncVersionEx = -1;
            videoMainPage.LoadMediaData(true);
        }


        /// <summary>
        /// The box's new state either selects every item or clears the selection, inside one update
        /// block.
        /// </summary>
        void cbSelectAll_Click(object sender, EventArgs e)
        {
            pvMedia.BeginUpdate();
            try
            {
                if (cbSelectAll.Checked)
                {
                    pvMedia.SelectAll();
                }
                else
                {
                    pvMedia.ClearSelected();
                }
            }
            finally
            {
                pvMedia.EndUpdate();
            }
        }

        void btnDelete_Click(object sender, EventArgs e)
        {
            miDelete_Click(sender, e);
        }

        /// <summary>
        /// Ctrl+A selects all and refreshes the toolbar. The modifier is read from
        /// Control.ModifierKeys rather than from the event arguments.
        /// </summary>
        void pvMedia_KeyDown(object sender, KeyEventArgs e)
        {
            if ((Control.ModifierKeys & Keys.Control) == Keys.Control && e.KeyCode == Keys.A)
            {
                pvMedia.SelectAll();
                this.SetButtonStatus();
            }
        }

        /// <summary>
        /// Ends editing on the previously tracked item before switching, so a pending rename closes
        /// when another item is chosen. With no selected item the tracked item stays as it was, and
        /// button state refreshes in both cases.
        /// </summary>
        void pvMedia_SelectedIndexChanged(object sender, EventArgs e)
        {
            // This local takes the sender and hides the field of the same name inside the method.
            GPhotoView pvMedia = sender as GPhotoView;
            if (pvMedia != null && pvMedia.SelectedItem != null)
            {
                if (selectedItem != null)
                {
                    selectedItem.EndEdit(true);
                }
                this.selectedItem = pvMedia.SelectedItem as VideoListItem;
            }
            this.SetButtonStatus();
        }

        /// <summary>
        /// Ignores clicks on an empty list, on column 0 and on the status and check columns.
        /// Otherwise it cycles the clicked column's direction, and a cycle that lands on None
        /// becomes Ascending, so a clicked column is always sorted. Every other column is cleared
        /// so that GetCurrentSort later finds this one.
        /// </summary>
        void pvMedia_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            if (pvMedia.Items.Count < 1)
                return;
            if (e.Column == 0)
                return;
            GHeaderItem colItem = pvMedia.Columns[e.Column];
            if (colItem == null || colItem == hStatus || colItem == hCheck)
                return;

            colItem.SpinSortDirection();
            if (colItem.SortDirection == SortOrder.None)
            {
                colItem.SortDirection = SortOrder.Ascending;
            }
            SortOrder sortOrder = colItem.SortDirection;

            foreach (GHeaderItem gi in this.pvMedia.Columns)
            {
                if (gi != colItem)
                    gi.SortDirection = SortOrder.None;
            }

            ColumDataType cdt = GetCdtType(colItem);
            pvMedia.Sort(new VideoPage.VideoListViewComparer(e.Column, cdt, sortOrder));
        }

        /// <summary>
        /// Keeps the header style and padding in step with the view, as InitPhotoView set them at
        /// start.
        /// </summary>
        void pvMedia_ViewChanged(object sender, EventArgs e)
        {
            if (pvMedia.View == View.Details)
            {
                pvMedia.HeaderStyle = ColumnHeaderStyle.Clickable;
                pvMedia.Padding = new Padding(0);
            }
            else
            {
                pvMedia.HeaderStyle = ColumnHeaderStyle.None;
                pvMedia.Padding = new Padding(24, 10, 0, 0);
            }
        }

        /// <summary>
        /// Reloads every time the page becomes visible. The count check in LoadAllMusic keeps
        /// repeat visits cheap when nothing changed.
        /// </summary>
        private void VideoPage_VisibleChanged(object sender, EventArgs e)
        {
            if (this.Visible)
            {
                LoadMedias();
            }
        }

        void searchBar_SearchTextChanged(object sender, EventArgs e)
        {
            SetSearch();
        }

        private void pvMedia_DoubleClick(object sender, EventArgs e)
        {
            PlaySelectedItem();
        }

        /// <summary>
        /// Checks that the given item, or the tracked selection when none is given, is an existing
        /// visible media. It then builds a playlist from every list item, hidden ones included, and
        /// starts it at selectedItem's index.
        /// </summary>
        public void PlaySelectedItem(VideoListItem item = null)
        {
            VideoListItem playItem = item != null ? item : selectedItem;
            if (playItem != null && playItem.Media.ItemState == DataItemState.Existed && playItem.Visible)
            {
                Play(new MusicPlayList(pvMedia.Items), selectedItem.Index);
            }
        }

        /// <summary>
        /// Tracks the play, then passes the list and start index to the shared player form together
        /// with the device.
        /// </summary>
        private void Play(IMediaPlayList playlist, int index)
        {
            SensorsHelper.TrackerEvent("FoneM_Videos_File_PopUp", "File_Source", CollectGetCategory());
            AVPlayForm.GetInstance().Play(playlist, index, device);
        }

        /// <summary>
        /// True when the node's category is Podcast; it assumes resNode is a VideoResNode.
        /// </summary>
        private bool selectPodcastsNode
        {
            get
            {
                return (resNode as VideoResNode).MediaCategoryType == MediaCategoryType.Podcast;
            }
        }

        /// <summary>
        /// Appends export targets to a menu. An iTunes entry is added unless
        /// Global.hasBeyond1015System is set. Then comes a separator and one entry for each other
        /// connected device whose platform is known and supported by the connection filter. Each
        /// device entry carries its device in Tag for OnExportToDevice. The separator is added when
        /// more than one device is connected, and hidden if none qualified.
        /// </summary>
        private void AddToiTunesOrDeviceSubItem(ToolStripItemCollection dropDownItems)
        {
            if (!Global.hasBeyond1015System)
            {
                string iTunesText = ML.GetText("INF_ExportITunes", "ITunes Library");
                Global.addItemToItems(dropDownItems, iTunesText, new EventHandler(OnExportToiTunes));
            }

            ToolStripSeparator separator = null;
            if (DeviceManager.Devices.Count > 1)
            {
                separator = new ToolStripSeparator();
                dropDownItems.Add(separator);
            }

            int deviceCount = 0;
            foreach (IMobileDevice otherDevice in DeviceManager.Devices)
            {
                if (device != otherDevice
                    && ConnectionFilter.IsSupportPlatform(otherDevice.Connection.DeviceInfo.OSPlatform)
                    && otherDevice.Connection.DeviceInfo.OSPlatform != MobilePlatformID.Unknown)
                {
                    // Japanese puts the device name before the phrase, and other languages put it
                    // after. The resource key includes a trailing space.
                    string text = string.Format(ML.GetText("INF_ExportTo ", "Export to ") + " {0}", otherDevice.DeviceInfo.DisplayName);
                    if (Syromex.CBS.CustomizeClient.LanguageCode == Syromex.CBS.LanguageCode.Japanese)
                    {
                        text = string.Format("{0} " + ML.GetText("INF_ExportTo ", "Export to "), otherDevice.DeviceInfo.DisplayName);
                    }
                    Global.addItemToItems(dropDownItems, text, new EventHandler(OnExportToDevice)).Tag = otherDevice;
                    deviceCount++;
                }
            }

            if (separator != null)
            {
                separator.Visible = deviceCount > 0;
            }
        }

        /// <summary>
        /// Cancels the menu when nothing is selected, but still rebuilds the export submenu and
        /// enable states. Export and delete need storage and a selection; rename and properties
        /// need exactly one item, and rename is off while that item is already being edited.
        /// Selection here means highlighted items, while delete acts on checked visible items.
        /// </summary>
        private void mainMenu_Opening(object sender, CancelEventArgs e)
        {
            if (pvMedia.SelectedItems.Count == 0)
            {
                e.Cancel = true;
            }
            pvMedia.Focus();
            miExport.DropDownItems.Clear();

            string exportPcText = ML.GetText("INF_ExportToPC", "My Computer");
            Global.addItemToItems(miExport.DropDownItems, exportPcText, new EventHandler(miExportPC_Click));
            AddToiTunesOrDeviceSubItem(miExport.DropDownItems);

            sdCardExists = device.IsStorageExists;
            int selectedCount = pvMedia.SelectedItems.Count;
            bool enabled = sdCardExists && selectedCount > 0;
            btnExport.Enabled = miExport.Enabled = enabled;
            miDelete.Enabled = enabled;
            miRename.Enabled = enabled && selectedCount == 1;
            miProperty.Enabled = enabled && selectedCount == 1;
            if (selectedCount == 1 && ((VideoListItem)pvMedia.SelectedItems[0]).Editing)
            {
                miRename.Enabled = false;
            }

            // The separator above Property is hidden on platforms other than iOS and iPod Classic.
            if (device.DeviceInfo.OSPlatform != MobilePlatformID.iOS && device.DeviceInfo.OSPlatform != MobilePlatformID.iPodClassic)
            {
                toolStripSeparator1.Visible = false;
            }
        }

        /// <summary>
        /// Records the click twice, once per tracking service, then runs the folder-picker export.
        /// </summary>
        void miExportPC_Click(object sender, EventArgs e)
        {
            GACollectHelper.CollectDataByPlatfrom("Movie", "MovieExportToPC", null, this.device);
            CollectClick("FoneM_Videos_ExporttoPC");
            ExportToPc();
        }

        /// <summary>
        /// Opens the GIF maker modally on the first selected item's source media. Nothing happens
        /// without a selection or when the item has no source media.
        /// </summary>
        private void GifMakerExportPhoto()
        {
            if (pvMedia.SelectedItems.Count > 0)
            {
                VideoListItem item = (VideoListItem)pvMedia.SelectedItems[0];
                if (item.SourceMedia == null)
                    return;
                using (GifMakerForm formmaker = new GifMakerForm(new LoadDeviceResTask(device, item.SourceMedia), GifMakeType.VideoToGif, GifMakerFromPosition.Android))
                {
                    formmaker.ShowDialog(this);
                }
            }
        }

        private void miPlay_Click(object sender, EventArgs e)
        {
            PlaySelectedItem();
        }

        /// <summary>
        /// Cloud media cannot be renamed and get a notice instead. Otherwise, setting Editing
        /// starts in-place rename on the item.
        /// </summary>
        private void miRename_Click(object sender, EventArgs e)
        {
            VideoListItem item = this.pvMedia.SelectedItem as VideoListItem;
            if (item == null)
            {
                return;
            }

            if(DeviceManagerUtil.IsCloudMedia(item.Media))
            {
                MsgBox.ShowInfo(ML.GetText("INF_RenameCloudtip", "Cloud files can't be renamed."));
                return;
            }
            item.Editing = true;
        }

        /// <summary>
        /// Records the delete, then does nothing if the single selected item is being renamed.
        /// Otherwise DeleteMusicItems acts on the checked visible items.
        /// </summary>
        private void miDelete_Click(object sender, EventArgs e)
        {
            var deleteInfo = new Dictionary<string, string>();
            deleteInfo.Add("Transfer_DeleteMedia", null);
            GACollectHelper.CollectDataByThread("Do_Transfer", deleteInfo);

            CollectDeleteClick();

            if (this.pvMedia.SelectedItems.Count == 1)
            {
                VideoListItem item = this.pvMedia.SelectedItem as VideoListItem;
                if (item != null && item.Editing)
                {
                    return;
                }
            }
            DeleteMusicItems(true);
        }

        private void item_DropDownItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {

        }

        /// <summary>
        /// Requires a non-empty selection but shows details for the tracked selectedItem, in a
        /// modal form that is disposed when it closes.
        /// </summary>
        private void miProperty_Click(object sender, EventArgs e)
        {
            if (this.pvMedia.SelectedItems != null && this.pvMedia.SelectedItems.Count > 0)
            {
                VideoListItem item = selectedItem;
                if (item != null)
                {
                    using (MediaDetailsForm dialog = new MediaDetailsForm(item.Media, device))
                    {
                        dialog.ShowDialog(this);
                    }
                }
            }
        }

        /// <summary>
        /// After the owning page's iTunes check passes, collects the existing media of the
        /// highlighted items and passes them to ExportMediaToItuns as export items.
        /// </summary>
        private void ExportToiTunes()
        {
            if (!videoMainPage.CheckiTunesIsRight())
            {
                return;
            }
            List<IExportItem> exportItems = new List<IExportItem>();
            foreach (VideoListItem musicItem in this.pvMedia.Items)
            {
                if (musicItem.Media != null && musicItem.Media.ItemState == DataItemState.Existed
                    && musicItem.Selected)
                {
                    MediaExportItem exportItem = new MediaExportItem(musicItem.Media);
                    exportItems.Add(exportItem);
                }
            }
            this.ExportMediaToItuns(device, exportItems);
        }

        /// <summary>
        /// Stores the iTunes track id under the media id in the dictionary kept in the export
        /// item's Tag. An item whose Tag is not such a dictionary throws.
        /// </summary>
        void exportItem_Complete(object sender, EventArgs e)
        {
            MediaExportItem exportItem = sender as MediaExportItem;
            if (exportItem != null)
            {

                Dictionary<object, int> dic = exportItem.Tag as Dictionary<object, int>;
                dic[exportItem.Media.Id] = exportItem.TrackId;
            }
        }

        /// <summary>
        /// Caps the items through the purchase check with the ExportiTunes tag, checks disk space
        /// at the iTunes media path, then creates the export task and passes it to
        /// transferingMask_AsscionTask after opening the progress window.
        /// </summary>
        public void ExportMediaToItuns(IMobileDevice curDevice, ICollection exportItems, bool fromMedias = true)
        {
            var items = new List<IExportItem>();
            int availableCount = 0;
            if (RegisterHelper.TryOperation(RegisterHelper.GetCurrentKey("Video"),
                    exportItems.Count, out availableCount, this, device.Connection.DeviceInfo.OSPlatform, this.GetSourceTag("ExportiTunes"), TransferLimitedType.Count))
            {
                int i = 0;
                foreach (IExportItem exItem in exportItems)
                {
                    if (i >= availableCount)
                        break;
                    items.Add(exItem);
                    i++;
                }
            }
            if (items.Count == 0)
                return;

            if (!BatchExportTask.CheckExportDiskSpace(owner, iTunesLibraryHelper.ItunesMediaPath, items))
            {
                return;
            }

            ExportMediaToiTunesTask dialog = new ExportMediaToiTunesTask(owner, curDevice, items, true);
            dialog.StatusTextChangedEventHandler += new MediaCommon.StatusChangedEventHandler(transferTask_StatusTextChangedEventHandler);
            dialog.Completed += new SyncCompletedHandler(ExportMediaToiTunesTask_Completed);
            ShowTransferProgressWindow(true);
            transferingMask_AsscionTask(dialog);
        }

        void ExportMediaToiTunesTask_Completed(object sender, SyncCompletedEventArgs e)
        {
            CollectExportCompleted(sender, e, "FoneM_Videos_ExporttoiTunes_Done");
        }

        /// <summary>
        /// Forwards task status text to the progress mask while the owning page is set.
        /// </summary>
        void transferTask_StatusTextChangedEventHandler(string statusText)
        {
            if (this.videoMainPage != null)
            {
                this.transferingMask_TransferContentChanged(statusText);
            }
        }

        private void OnExportToiTunes(object sender, EventArgs e)
        {
            GACollectHelper.CollectDataByPlatfrom("Movie", "MovieToiTunes", null, this.device);
            CollectClick("FoneM_Videos_ExporttoiTunes");
            ExportToiTunes();
        }

        /// <summary>
        /// Collects the existing media of the highlighted items without duplicates, then exports
        /// them from this device to the chosen one with no playlist name.
        /// </summary>
        private void ExportToDevice(IMobileDevice desDevice)
        {
            List<IPlayableMedia> exportMusicItems = new List<IPlayableMedia>();
            for (int i = 0; i < this.pvMedia.SelectedItems.Count; i++)
            {
                VideoListItem item = this.pvMedia.SelectedItems[i] as VideoListItem;
                if (item.Media != null && item.Media.ItemState == DataItemState.Existed && !exportMusicItems.Contains(item.Media))
                {
                    exportMusicItems.Add(item.Media);
                }
            }
            if (exportMusicItems.Count > 0)
                ExportMediaToOtherDevice(device, desDevice, exportMusicItems, string.Empty);
        }

        /// <summary>
        /// State carried from ExportMediaToOtherDevice to OnEndChecked across the asynchronous iPod
        /// check. A second export started before the check ends overwrites it.
        /// </summary>
        IMobileDevice sourceDevice;
        IMobileDevice desDevice;
        IList exportItems;
        string playlistName;
        bool isPlaylist;

        /// <summary>
        /// Connects the target first if it is offline and stops if that fails. ConnectForm may
        /// replace desDevice through ref, so the stored value is the device it returns. The iPod
        /// check then calls OnStartCheck and OnEndChecked, and the copy starts from there.
        /// </summary>
        public void ExportMediaToOtherDevice(IMobileDevice sourDevice, IMobileDevice desDevice, IList exportItems, string playlistName, bool isPlaylist = false)
        {
            if (!desDevice.Connection.IsOnline)
            {
                if (!ConnectForm.ShowConnect(owner, ref desDevice))
                {
                    return;
                }
            }

            this.sourceDevice = sourDevice;
            this.desDevice = desDevice;
            this.exportItems = exportItems;
            this.playlistName = playlistName;
            this.isPlaylist = isPlaylist;
            DeviceManagerUtil.IsiPodNeedFix(desDevice, OnStartCheck, OnEndChecked, null, true);
        }

        void OnStartCheck(object sender, EventArgs e)
        {
            ShowiPodLoadingControl(true);
        }

        /// <summary>
        /// Inside SafeBeginInvoke, hides the loading control. Any result except NeedFixingButRefuse
        /// goes on: the stored items are capped through the purchase check with the ToOtherDevice
        /// tag, then the export task is created and passed to the mask.
        /// </summary>
        void OnEndChecked(DeviceManagerUtil.FixDialogResult result)
        {
            this.SafeBeginInvoke(new MethodInvoker(() =>
            {
                ShowiPodLoadingControl(false);
                if (result != DeviceManagerUtil.FixDialogResult.NeedFixingButRefuse)
                {
                    List<IPlayableMedia> items = new List<IPlayableMedia>();
                    int availableCount = 0;
                    if (RegisterHelper.TryOperation(RegisterHelper.GetCurrentKey("Video"),
                            exportItems.Count, out availableCount, this, device.Connection.DeviceInfo.OSPlatform, this.GetSourceTag("ToOtherDevice"), TransferLimitedType.Count))
                    {
                        int i = 0;
                        foreach (IPlayableMedia exItem in exportItems)
                        {
                            if (i >= availableCount)
                                break;
                            items.Add(exItem);
                            i++;
                        }
                    }
                    if (items.Count == 0)
                        return;

                    ExportToOtherDeviceTask task = new ExportToOtherDeviceTask(sourceDevice, desDevice, items, playlistName, true, isPlaylist);
                    ShowTransferProgressWindow(true);
                    transferingMask_AsscionTask(task);
                    task.StatusTextChangedEventHandler += transferTask_StatusTextChangedEventHandler;
                }
            }));
        }

        /// <summary>
        /// The target device comes from the Tag set in AddToiTunesOrDeviceSubItem. A menu item
        /// without one does nothing.
        /// </summary>
        void OnExportToDevice(object sender, EventArgs e)
        {
            ToolStripItem item = sender as ToolStripItem;
            if (item != null)
            {
                GACollectHelper.CollectDataByPlatfrom("Movie", "MovieExportToDevice", null, this.device);
                IMobileDevice desDevice = item.Tag as IMobileDevice;
                if (desDevice != null)
                {
                    ExportToDevice(desDevice);
                }
            }
        }

        /// <summary>
        /// Drop callback from a drag out of the list. Access is checked on
        /// Path.GetDirectoryName(exportPath), while free space and the export use exportPath
        /// itself, and no playlist folder is created. The selection is read when the drop happens.
        /// </summary>
        void OnExportToPc(string exportPath)
        {
            this.SafeInvoke(new System.Windows.Forms.MethodInvoker(() =>
            {
                GACollectHelper.CollectDataByPlatfrom("Movie", "MovieExportToPC", null, this.device);
                if (!Global.IsDicAccessControl(Path.GetDirectoryName(exportPath)))
                {
                    MsgBox.ShowInfo(ML.GetText("INF_NoAccessPermissions", "No access permissions"));
                    return;
                }
                //磁盘检查
                long needSize = 0;
                List<IPlayableMedia> exportMusicItems = new List<IPlayableMedia>();
                for (int i = 0; i < this.pvMedia.SelectedItems.Count; i++)
                {
                    VideoListItem item = this.pvMedia.SelectedItems[i] as VideoListItem;
                    if (item.Media != null && item.Media.ItemState == DataItemState.Existed)
                    {
                        exportMusicItems.Add(item.Media);
                        needSize += item.Media.Size;
                    }
                }

                if (Global.IsDriveAvailable(exportPath, needSize))
                {
                    if (exportMusicItems.Count > 0)
                        this.ExportMediaToPC(this, exportMusicItems, exportPath, false);
                }
                else
                {
                    MsgBox.ShowInfo(ML.GetText("INF_DiskSpace", "Available free space is not enough! Please select other disk!"));
                }
            }));
        }
        /// <summary>
        /// Hides any open export or context menu before the modal folder picker, checks access, and
        /// remembers the folder. It then sizes the selected existing items against free space and
        /// exports them with the default playlist-folder setting. Exceptions are logged, not shown.
        /// </summary>
        private void ExportToPc()
        {
            try
            {
                List<IPlayableMedia> exportMusicItems = new List<IPlayableMedia>();
                using (FolderBrowserDialog folderBrowserDialog = new FolderBrowserDialog())
                {
                    folderBrowserDialog.SelectedPath = TGConfig.AppConfig.WorkingDirectory.ExportMoviesDiretory;
                    folderBrowserDialog.Description = ML.GetText("INF_ExportTitle", "Please select a folder:");
                    if (this.mnuExport != null && this.mnuExport.Visible)
                    {
                        this.mnuExport.Hide();
                    }
                    if (this.mainMenu != null && this.mainMenu.Visible)
                    {
                        this.mainMenu.Hide();
                    }
                    if (folderBrowserDialog.ShowDialog(this) == DialogResult.OK)
                    {
                        if (!Global.IsDicAccessControl(folderBrowserDialog.SelectedPath))
                        {
                            MsgBox.ShowInfo(ML.GetText("INF_NoAccessPermissions", "No access permissions"));
                            return;
                        }
                        TGConfig.AppConfig.WorkingDirectory.ExportMoviesDiretory = folderBrowserDialog.SelectedPath;

                        long needSize = 0;
                        for (int i = 0; i < this.pvMedia.SelectedItems.Count; i++)
                        {
                            VideoListItem item = this.pvMedia.SelectedItems[i] as VideoListItem;
                            if (item.Media != null && item.Media.ItemState == DataItemState.Existed)
                            {
                                exportMusicItems.Add(item.Media);
                                needSize += item.Media.Size;
                            }
                        }

                        if (Global.IsDriveAvailable(folderBrowserDialog.SelectedPath, needSize))
                        {
                            if (exportMusicItems.Count > 0)
                                this.ExportMediaToPC(this, exportMusicItems, folderBrowserDialog.SelectedPath);
                        }
                        else
                        {
                            MsgBox.ShowInfo(ML.GetText("INF_DiskSpace", "Available free space is not enough! Please select other disk!"));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Loger.WriteLine("MediaShowPage ExportToPc", ex);
            }
        }
        /// <summary>
        /// Caps the media through the purchase check with the ExportPC tag, then creates an
        /// ExportMediaToPcTask, wires its status and completion handlers and starts it.
        /// </summary>
        public void ExportMediaToPC(IWin32Window owner, IList medias, string exportFolder, bool bCreatePLFolder = true)
        {
            List<IPlayableMedia> items = new List<IPlayableMedia>();
            int availableCount = 0;
            if (RegisterHelper.TryOperation(RegisterHelper.GetCurrentKey("Video"),
                    medias.Count, out availableCount, this, device.Connection.DeviceInfo.OSPlatform, this.GetSourceTag("ExportPC"), TransferLimitedType.Count))
            {
                int i = 0;
                foreach (IPlayableMedia exItem in medias)
                {
                    if (i >= availableCount)
                        break;
                    items.Add(exItem);
                    i++;
                }
            }
            if (items.Count == 0)
                return;

            ExportMediaToPcTask task = new ExportMediaToPcTask(this, device, items, exportFolder);
            ShowTransferProgressWindow(true);
            transferingMask_AsscionTask(task);
            task.StatusTextChangedEventHandler += transferTask_StatusTextChangedEventHandler;
            task.Completed += ExportMediaToTask_Completed;
            task.Start();
        }

        void ExportMediaToTask_Completed(object sender, SyncCompletedEventArgs e)
        {
            CollectExportCompleted(sender, e, "FoneM_Videos_ExporttoPC_Done");
        }

        /// <summary>
        /// resNode must be a VideoResNode, because the cast result is read without a null check.
        /// </summary>
        public MediaCategoryType CurNodeMediaCategoryType
        {
            get
            {
                return (resNode as VideoResNode).MediaCategoryType;
            }
        }

        /// <summary>
        /// Reapplies the localized header and menu texts. The English strings from the designer
        /// show until this runs.
        /// </summary>
        protected override void OnLanguageChanged(EventArgs args)
        {
            base.OnLanguageChanged(args);
            this.hName.Text = ML.GetText("INF_Name", "Name");
            this.hTimeLength.Text = ML.GetText("INF_Time", "Time");
            this.hSize.Text = ML.GetText("INF_Size", "Size");
            this.hGenre.Text = ML.GetText("INF_Genre", "Genre");
            this.hFormat.Text = ML.GetText("INF_Format", "Format");
            this.hDate.Text = ML.GetText("INF_DateCreated", "Date created");
            this.hYear.Text = ML.GetText("INF_Year", "Year");
            this.hStatus.Text = ML.GetText("INF_Fix", "Fix");
            this.miExport.Text = ML.GetText("INF_Export", "Export");
            this.miRename.Text = ML.GetText("INF_Rename", "Rename");
            this.miDelete.Text = ML.GetText("INF_Delete", "Delete");
            this.miProperty.Text = ML.GetText("INF_VideoInfo", "Video info");
        }

        /// <summary>
        /// The cloud icon fills its header and takes its clicks, so it forwards a click on column 2
        /// to the normal sort path. In the Apple column set, column 2 is the cloud column.
        /// </summary>
        private void imgCloudType_Click(object sender, EventArgs e)
        {
            //云视频的点击事件，可排序
            this.pvMedia_ColumnClick(this.hCloudType, new ColumnClickEventArgs(2));
        }

        #region 收集数据时久埋点处理

        /// <summary>
        /// Sends a tracking event with the category label. Every key except the export click also
        /// reports whether the user is registered, as Transfer_Process or Buy_PopUp.
        /// </summary>
        private void CollectClick(string key)
        {
            var mediaType = CollectGetCategory();
            Dictionary<string, object> infoDic = new Dictionary<string, object>();
            infoDic.Add("Source_Func", mediaType);
            if (key!= "FoneM_Videos_Click_Export")
            {
                var triggerName = "Transfer_Process";
                if (RegisterHelper.Registered)
                {
                    triggerName = "Transfer_Process";
                }
                else
                {
                   triggerName = "Buy_PopUp";
                }
                infoDic.Add("Trigger_Func", triggerName);
            }
            SensorsHelper.TrackerEvent(key, infoDic);
        }

        /// <summary>
        /// sender must be the TransferTask from AddFiles. Its Tag, the source tag, picks the event:
        /// a tag containing "AddFolder" reports folder totals, and anything else reports file type
        /// and size. An empty tag, which GetSourceTag returns for some categories, counts as a file
        /// add.
        /// </summary>
        private void CollectAddCompleted(object sender, SyncCompletedEventArgs e)
        {
            var tansferTask = sender as TransferTask;
            var time = e.ElapsedTime.TotalMilliseconds;
            var fileType = tansferTask.FileType;
            var filesize = tansferTask.TotalSize;
            var error = e.ErrorText;
            var errorcode = e.ErrorCode;
            var totalCount = tansferTask.TotalCount;
            var result = string.Empty;

            // Results other than Cancel, Success and Fail report an empty string.
            switch (e.Result)
            {
                case SyncResult.Cancel:
                    result = "Cancel";
                    break;
                case SyncResult.Success:
                    result = "Success";
                    break;
                case SyncResult.Fail:
                    result = "Fail";
                    break;
            }
            string mediaType = CollectGetCategory();

            var infoDic = new Dictionary<string, object>
            {
                { "Result",result },
                { "Duration",time},
                { "Details", mediaType },
                { "Fail_Msg",error },
                { "Fail_Code",errorcode },

            };
            var eventName = string.Empty;
            if (tansferTask.Tag.Contains("AddFolder"))
            {
                eventName = "FoneM_Videos_AddFolder_Done";
                infoDic.Add("Total_Num", totalCount);
                infoDic.Add("Total_Size", filesize);
            }
            else
            {
                eventName = "FoneM_Videos_AddFile_Done";
                infoDic.Add("File_Type_", fileType);
                infoDic.Add("File_Size", filesize);
            }

            SensorsHelper.TrackerEvent(eventName, infoDic);
        }

        /// <summary>
        /// Totals come only from iTunes and PC export tasks. Any other sender reports 0 for both.
        /// </summary>
        private void CollectExportCompleted(object sender, SyncCompletedEventArgs e, string sensorsEvent)
        {
            var error = e.ErrorText;
            var errorcode = e.ErrorCode;
            var time = e.ElapsedTime.TotalMilliseconds;
            var mediaType = CollectGetCategory();
            var totalCount = 0;
            long totalSize = 0;
            if (sender is ExportMediaToiTunesTask)
            {
                var task = sender as ExportMediaToiTunesTask;
                totalCount = task.TotalCount;
                totalSize = task.TotalSize;
            }
            else if (sender is ExportMediaToPcTask)
            {
                var task = sender as ExportMediaToPcTask;
                totalCount = task.TotalCount;
                totalSize = task.TotalSize;
            }
            var result = string.Empty;
            switch (e.Result)
            {
                case SyncResult.Cancel:
                    result = "Cancel";
                    break;
                case SyncResult.Success:
                    result = "Success";
                    break;
                case SyncResult.Fail:
                    result = "Fail";
                    break;
            }
            var infoDic = new Dictionary<string, object>
                {
                    { "Fail_Msg",error},
                    { "Fail_Code",errorcode},
                    { "Duration",time},
                    { "Result",result},
                    { "Details",mediaType},
                    {"Total_Num",totalCount },
                    {"Total_Size",totalSize}
                };
            SensorsHelper.TrackerEvent(sensorsEvent, infoDic);
        }

        /// <summary>
        /// Sends the delete-click event with the category label as its source.
        /// </summary>
        private void CollectDeleteClick()
        {
            var infoDic = CollectGetCategory();
            SensorsHelper.TrackerEvent("FoneM_Videos_Click_Delete", "Delete_Source", infoDic);
        }

        /// <summary>
        /// Tracking label for the node's category. Categories not listed, such as camera video,
        /// give an empty string.
        /// </summary>
        private string CollectGetCategory()
        {
            string mediaType = string.Empty;
            switch (CurNodeMediaCategoryType)
            {
                case MediaCategoryType.Movie:
                    mediaType = "Movies";
                    break;
                case MediaCategoryType.Podcast:
                    mediaType = "Podcasts";
                    break;
                case MediaCategoryType.MusicVideo:
                    mediaType = "MusicVideos";
                    break;
                case MediaCategoryType.HomeVideo:
                    mediaType = "HomeVideos";
                    break;
                case MediaCategoryType.TVShow:
                    mediaType = "TVShows";
                    break;
            }
            return mediaType;
        }

        #endregion

    }
}
