/*
 * Shows one playable media item from a connected device as a list row, with columns for name,
 * cloud state, duration, size, format, year, date added and genre, and exposes the same item to
 * the player through IPlayTrack. The constructor stores the page and media, removes the cloud
 * column on platforms other than IOS and id 128, and picks a default cover skin from the page's
 * category. OnLoad then fills the columns through Load. BuildThumbnail reuses a cached JPEG, or
 * fetches one from the device, shows it and writes it to the cache. A label edit checks the new
 * title and writes it to the media, then saves through the device; the save callback reloads the
 * row and raises NewNameEvent once, gated by isSendChangeEvent.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using WUL.Ctrls;
using ZALRELIN.Common;
using ZALRELIN.Device;
using WUL.Localization;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using System.Drawing.Imaging;
using System.Diagnostics;
using IxtaDor.DeviceRes.Music;
using ZALRELIN.Device.IOS;
using ZALRELIN.UI.MediaPlay;
using ZALRELIN.Device.Android;
namespace IxtaDor.DeviceRes.Video
{
    public class VideoListItem : GPhotoItem, IPlayTrack
    {
        /// <summary>
        /// The device media behind this row; Load fills every column from it, and the IPlayTrack
        /// members read through to it.
        /// </summary>
        private IPlayableMedia media;
        /// <summary>
        /// Owning page; supplies the device, the media category for the default cover, and playback
        /// on double click.
        /// </summary>
        private VideoPage videoPage;
        /// <summary>
        /// Mirrors media.Id; Load copies it through the Id property.
        /// </summary>
        private object id;
        /// <summary>
        /// Backing field for HasPlayed; nothing else in this class reads or writes it.
        /// </summary>
        private bool played;

        /// <summary>
        /// 在修改标题后，告知外部界面更新
        /// </summary>

        public delegate void NewNameEventhandle(NewNameEventArgs args);
        /// <summary>
        /// Raised only from SafeOnSaveVideoTitle, and only when isSendChangeEvent was set by a
        /// rename in OnAfterLabelEdit; it carries the edited media.
        /// </summary>
        public event NewNameEventhandle NewNameEvent;

        /// <summary>
        /// 列表是否被编辑
        /// </summary>
        private bool isSendChangeEvent = false;

        /// <summary>
        /// Reads and writes the name column text directly; media.Title is not changed.
        /// </summary>
        public string MusicName
        {
            get { return this.NameItem.Text; }
            set { this.NameItem.Text = value; }
        }

        /// <summary>
        /// Backed by the YearItem column; the text is assigned only when it differs.
        /// </summary>
        public string MusicAlbum
        {
            get { return this.YearItem.Text; }
            set
            {
                if (value != this.YearItem.Text)
                {
                    this.YearItem.Text = value;
                }
            }
        }

        /// <summary>
        /// Uses Equals to skip equal values, so the new value must not be null, since Equals is
        /// called on it.
        /// </summary>
        public object Id
        {
            get { return id; }

            set
            {
                if (!value.Equals(id))
                {
                    id = value;
                }
            }
        }

        /// <summary>
        /// Backed by the FormatItem column; the row is repainted only when the text actually
        /// changes.
        /// </summary>
        public string MusicArist
        {
            get { return this.FormatItem.Text; }
            set
            {
                if (value != this.FormatItem.Text)
                {
                    this.FormatItem.Text = value;
                    this.Invalidate();
                }
            }
        }

        public IPlayableMedia Media
        {
            get { return this.media; }
        }




        /// <summary>
        /// True starts editing sub item 1, which is NameItem (CheckItem is 0 in
        /// InitializeComponent's order), seeded with media.Title. False ends the edit with true
        /// passed to EndEdit.
        /// </summary>
        public bool Editing
        {
            get { return this.IsEditing; }
            set
            {
                if (value != this.IsEditing)
                {
                    if (value)
                        this.BeginEdit(1, media.Title);
                    else
                        this.EndEdit(true);
                }
            }
        }

        /// <summary>
        /// The page's device; rename checks and saves all go through it.
        /// </summary>
        public IMobileDevice CurDevice
        {
            get { return this.videoPage.Device; }
        }






        #region IPlayTrack 成员

        /// <summary>
        /// Unboxes media.Id, so the media id must hold a boxed int; any other type throws
        /// InvalidCastException.
        /// </summary>
        int IPlayTrack.Id
        {
            get { return (int)this.media.Id; }
        }

        string IPlayTrack.Name
        {
            get { return media.Title; }
        }

        /// <summary>
        /// Builds the cache path from the device serial number, the media path with its extension
        /// changed to .jpg, and the media id. For example, "/v/clip.mp4" becomes "/v/clip.jpg". If
        /// ChangeExtension throws, the error is logged and the empty name is passed on. With no
        /// device it returns an empty string.
        /// </summary>
        public string ThumbnailCacheImagePath
        {
            get
            {
                string root = TGConfig.AppConfig.WorkingDirectory.ThumbnailCachePath;
                
                string strFileName = "";

                try
                {
                    strFileName = Path.ChangeExtension(media.Path, ".jpg");
                }
                catch (Exception e)
                {
                    Loger.WriteLine("Maybe error file path:" + this.media.Path, LogLevel.Debug | LogLevel.Info | LogLevel.Error | LogLevel.Warn | LogLevel.Trace);
                    Loger.Write(e);
                }
                if (null != videoPage.Device)
                {
                    return TGConfig.AppConfig.WorkingDirectory.GetCachedFileName(root, videoPage.Device.DeviceInfo.SerialNumber, strFileName, media.Id, true);
                }
                else
                {
                    return string.Empty;
                }

            }
        }

        public IPlayableMedia SourceMedia
        {
            get { return media; }
        }

        /// <summary>
        /// Always null; this row's picture comes from BuildThumbnail.
        /// </summary>
        public Image ThumbnailImage
        {
            get { return null; }
        }

        public MediaType MediaType
        {
            get { return this.media.MediaType; }
        }

        /// <summary>
        /// Every row of this type reports itself as a device track.
        /// </summary>
        public PlayListKind Kind
        {
            get { return PlayListKind.Device; }
        }

        public double Duration
        {
            get { return this.media.Duration; }
        }

        public bool HasPlayed
        {
            get { return this.played; }
            set { this.played = value; }
        }

        /// <summary>
        /// Auto property; nothing in this class sets it.
        /// </summary>
        public Dictionary<IPlaylist, int> AddtoPlaylists
        {
            get;
            set;
        }

        public bool IsClone { set; get; }

        /// <summary>
        /// Always empty for device items.
        /// </summary>
        public string FilePath
        {
            get { return string.Empty; }
        }
        #endregion

        #region IPlayTrack 成员


        /// <summary>
        /// Forwards the list item's own position.
        /// </summary>
        int IPlayTrack.Index
        {
            get { return this.Index; }
        }

        /// <summary>
        /// Filled in Load from media.Size.
        /// </summary>
        long IPlayTrack.FileSize
        {
            get { return FileSize; }
        }

        #endregion

        /// <summary>
        /// The base item is given the media title as its text. videoPage.Device and its Connection
        /// must be set, because the platform check reads them right away.
        /// </summary>
        public VideoListItem(VideoPage videoPage, IPlayableMedia media)
            : base(media.Title)
        {
            InitializeComponent();

            this.videoPage = videoPage;
            this.media = media;

            // The cloud column is kept only for IOS and for platform id 128; every other platform
            // loses that sub item.
            if (videoPage.Device.Connection.DeviceInfo.OSPlatform != MobilePlatformID.IOS
                && (int)videoPage.Device.Connection.DeviceInfo.OSPlatform != 128)
            {
                this.SubItems.Remove(this.CloudTypeItem);
            }
            // Sets a placeholder cover before any thumbnail is built.
            InitDefaultThumbnail();
        }

        /// <summary>
        /// The columns are filled when the control loads, not in the constructor; a null media
        /// leaves them at their designer defaults.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            if (media != null)
            {
                this.Load(this.media);
            }
        }

        protected override void OnSelectedChanged(GCustomListSelectItemEventArgs e)
        {
            base.OnSelectedChanged(e);
        }

        protected override void OnOwnerFocusChanged(GCustomListSelectItemEventArgs e)
        {
            base.OnOwnerFocusChanged(e);
        }

        /// <summary>
        /// Hands the designer-made checkbox to the base list item.
        /// </summary>
        protected override GCheckBox InitCheckBox()
        {
            return this.chkChecked;
        }

        protected override void InitCheckBox(GCheckBox checkBox)
        {
            base.InitCheckBox(checkBox);
            // The checkbox is hidden in large icon view and shown in every other view.
            chkChecked.Visible = this.View != View.LargeIcon;
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
        }

        protected override void OnViewChanged(EventArgs e)
        {
            // The base handles the view switch first; then the checkbox is moved for the new view.
            base.OnViewChanged(e);//Same as ListViewItemImpl Class
            InitStatusUI();
            ControlsLocationSettingByView();
        }

        private void InitStatusUI()
        {
        }

        /// <summary>
        /// LargeIcon puts the checkbox at (2,110) and Details at (11,16); other views keep its
        /// current location.
        /// </summary>
        private void ControlsLocationSettingByView()
        {
            View v = View;
            switch (v)
            {
                case View.LargeIcon:
                    chkChecked.Location = new Point(2, 110);
                    break;
                case View.Details:
                    chkChecked.Location = new Point(11, 16);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Refreshes every column from the media, both on load and after a save. Deleted media
        /// leave the row unchanged. Format and year are written only when present, so a Year of 0
        /// keeps the previous text.
        /// </summary>
        public void Load(IPlayableMedia media)
        {
            if (media.ItemState == DataItemState.Deleted)
            {
                return;
            }

            this.Id = media.Id;
            this.Text = media.Title;

            this.CheckItem.Text = string.Empty;

            this.NameItem.Text = media.Title;

            this.sizeItem.Text = Global.GetFileSizeStr(media.Size);
            // Also kept as a number for IPlayTrack.FileSize.
            this.FileSize = media.Size;

            this.TimeLengthItem.Text = Global.GetDisplayTimeString(media.Duration);
            // DateTime.MinValue marks an unknown added date and is shown as the localized
            // "Unknown" text.
            this.AddDataItem.Text = media.AddedTime == DateTime.MinValue ? ML.GetText("INF_Unknown", "Unknown") : media.AddedTime.ToShortDateString();
            if (!string.IsNullOrEmpty(media.Extension))
            {
                this.FormatItem.Text = media.Extension;
            }

            if (media.Year > 0)
            {
                this.YearItem.Text = media.Year.ToString();
            }

            this.GenreItem.Text = media.Genre;

            // Only IOS media set the cloud skin: "imgCloud" for cloud media, otherwise an empty
            // skin name.
            if (media is IIOSMedia)
            {
                this.imgCloudType.SkinName = DeviceManagerUtil.IsCloudMedia(media as IIOSMedia) ? "imgCloud" : "";
            }

            InitStatusUI();
        }

        /// <summary>
        /// Runs only while no FileName is set and the media is neither Deleted nor Reference;
        /// otherwise the base builds from what it has. A non-empty cached file is reused. A missing
        /// or zero-length file triggers a fetch from the device.
        /// </summary>
        protected override void BuildThumbnail()
        {
            if (string.IsNullOrEmpty(this.FileName) && media != null && media.ItemState != DataItemState.Deleted && this.media.ItemState != DataItemState.Reference)
            {
                bool blGetPic = false;
                string strFileName = ThumbnailCacheImagePath;
                if (!File.Exists(strFileName))
                    blGetPic = true;
                else
                {
                    FileInfo info = new FileInfo(strFileName);
                    // A zero-length cache file is treated as missing, so the thumbnail is fetched
                    // again.
                    if (info.Exists && info.Length > 0)
                    {
                        this.FileName = strFileName;
                        base.BuildThumbnail();
                        return;
                    }
                    else
                        blGetPic = true;
                }
                // Without an Owner there is no ThumbSize, so nothing is fetched and FileName stays
                // empty, which lets a later call try again.
                if (blGetPic && null != this.Owner)
                {
                    try
                    {
                        // 32000 is only the starting capacity; the stream grows as the device
                        // writes into it.
                        using (Stream ms = new MemoryStream(32000))
                        {
                            Size size = (this.Owner as GPhotoView).ThumbSize;
                            // WaitDone blocks this thread until the device transfer finishes; the
                            // thumbnail is requested at the owner view's ThumbSize.
                            bool blState = media.GetThumbnail(FileConsumer.FromStream(ms, false), new Size(size.Width, size.Height), null, null).WaitDone();
                            if (blState && ms.Length > 0)
                            {
                                // FileName is set before the cache file is written, so later calls
                                // take the base path rather than fetching again.
                                this.FileName = strFileName;
                                this.CoverSkin = "";
                                using (Image image = Image.FromStream(ms, false, false))
                                {
                                    // The decoded image is drawn only while the item is attached
                                    // to a ListView, but the bytes are still cached.
                                    if (this.ListView != null)
                                    {
                                        this.BuildThumbnail(image);
                                    }
                                }
                                // Decoding moved the stream position, so it goes back to 0;
                                // otherwise the copy loop below would start mid-stream and write a
                                // truncated file.
                                ms.Position = 0;
                                //形成图片文件
                                using (FileStream fs = new FileStream(strFileName, FileMode.Create, FileAccess.Write, FileShare.Read))
                                {
                                    // Copies the stream in 8192-byte blocks until Read returns 0.
                                    byte[] btBuffer = new byte[8192];
                                    int blCount = 0;
                                    while ((blCount = ms.Read(btBuffer, 0, btBuffer.Length)) > 0)
                                    {
                                        fs.Write(btBuffer, 0, blCount);
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // Removes a partly written cache file so it is not reused later as a valid
                        // thumbnail; errors from the delete are ignored.
                        try { File.Delete(strFileName); }
                        catch { };
                        Trace.WriteLine("GetThumbnail error:" + ex.Message);

                        return;
                    }
                }
            }
            else
            {
                base.BuildThumbnail();
            }
            return;
        }

        /// <summary>
        /// 初始化缺省缩略图
        /// </summary>
        private void InitDefaultThumbnail()
        {
            // Chooses the placeholder skin by the page's category. Podcasts and AudioBooks share
            // one skin, and Movies, MusicVideos and every unlisted category share another.
            switch (videoPage.CurNodeMediaCategoryType)
            {
                case MediaCategoryType.Musics:
                    CoverSkin = "imgMusicCoverSkin";
                    break;
                case MediaCategoryType.Apps:
                    CoverSkin = "imgPodCaseCoverSkin";
                    break;
                case MediaCategoryType.TVShows:
                    CoverSkin = "imgTVShowCoverSkin";
                    break;
                case MediaCategoryType.Podcasts:
                    CoverSkin = "imgAudioBookCoverSkin";
                    break;
                case MediaCategoryType.AudioBooks:
                    CoverSkin = "imgAudioBookCoverSkin";
                    break;
                case MediaCategoryType.Videos:
                    CoverSkin = "imgCameraVideoCoverSkin";
                    break;
                case MediaCategoryType.HomeVideos:
                    CoverSkin = "imgHomeVideoCoverSkin";
                    break;
                case MediaCategoryType.iTunesU:
                    CoverSkin = "imgiTunesUCoverSkin";
                    break;
                case MediaCategoryType.Movies:
                    CoverSkin = "imgMoviveCoverSkin";
                    break;
                case MediaCategoryType.MusicVideos:
                    CoverSkin = "imgMoviveCoverSkin";
                    break;
                default:
                    CoverSkin = "imgMoviveCoverSkin";
                    break;
            }
        }

        /// <summary>
        /// In large icon view the editor gets a white background and is placed at the item's left
        /// edge plus Global.Adjust(4), with its width reduced by Global.Adjust(8) and its height
        /// set to Global.Adjust(18). Details view uses the base layout; other views get no setup
        /// here.
        /// </summary>
        protected override void InitLabelEditor(GTextBox editor, int subItemIndex)
        {
            View v = View;
            switch (v)
            {
                case View.LargeIcon:
                    base.InitLabelEditor(editor, subItemIndex);
                    editor.BackColor = Color.White;
                    editor.BeginUpdate();
                    editor.Location = new Point(base.Left + Global.Adjust(4), editor.Location.Y);
                    editor.Width = base.Width - Global.Adjust(8);
                    editor.Height = Global.Adjust(18);
                    editor.MaximumSize = new Size(0, base.Width - this.chkChecked.Width - Global.Adjust(5));
                    editor.EndUpdate();
                    break;
                case View.Details:
                    base.InitLabelEditor(editor, subItemIndex);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// A rename goes through only when the trimmed label is 1 to 255 characters and the label
        /// differs from the current title. The untrimmed label is stored, so " clip" replaces
        /// "clip". An empty or whitespace-only label falls through both branches without
        /// cancelling.
        /// </summary>
        protected override void OnAfterLabelEdit(LabelEditEventArgs e)
        {
            base.OnAfterLabelEdit(e);

            string fileName = e.Label;
            if (!string.IsNullOrEmpty(fileName) && fileName.Trim().Length > 0 && fileName.Trim().Length <= 255)
            {
                if (fileName != media.Title)
                {
                    // Rejects / \ : * ? " < > | and $ anywhere in the new name.
                    Regex reg = new Regex(@"[/\\:\*\?""<>\|\$]");

                    bool blNewName = false;
                    // For Deleted media the method returns without saving and without cancelling
                    // the edit.
                    if (this.Media.ItemState != DataItemState.Deleted)
                    {
                        if (reg.IsMatch(fileName))
                        {

                            MsgBox.ShowWarn(string.Format(ML.GetText("INF_InvalidFileName", "The character that you enter is illegal."), "/\\:*?\"<>|"));
                            e.CancelEdit = true;
                            return;
                        }
                        else
                        {
                            // Collects every item in the device's MusicManager.Musics whose Title
                            // exactly equals the new name (case-sensitive); any match cancels the
                            // edit.
                            IList<IAudio> list = new List<IAudio>();
                            foreach (IAudio item in this.CurDevice.MusicManager.Musics)
                            {
                                if (item.Title == fileName)
                                {
                                    list.Add(item);
                                }
                            }

                            if (list != null && list.Count > 0)
                            {
                                if (list.Count > 0)
                                {
                                    MsgBox.ShowWarn(ML.GetText("INF_VideoNameExists", "Video name already exists!"));
                                    e.CancelEdit = true;
                                    return;
                                }
                            }
                            else
                            {
                                // The title change is bracketed by BeginEdit and EndEdit on the
                                // media; the row text is updated between them.
                                this.Media.BeginEdit();
                                this.Media.Title = fileName;
                                this.Text = e.Label;
                                this.CheckItem.Text = string.Empty;
                                this.Media.EndEdit();
                                blNewName = true;
                            }


                            if (blNewName)
                            {
                                // The flag is set before the save starts, so the completion
                                // callback raises NewNameEvent for this rename only.
                                isSendChangeEvent = true;
                                SetNewName();
                            }
                        }
                    }
                }
                return;
            }
            else if (!string.IsNullOrEmpty(fileName) && fileName.Trim().Length > 255)
            {
                // For example, a 300-character name shows this message and cancels the edit.
                MsgBox.Show(ML.GetText("INF_FileNameOver255Chars", "Rename failed. The fully qualified file name must be less than 255 characters."));
                e.CancelEdit = true;
                return;
            }
        }

        /// <summary>
        /// 修改数据项诶，更改设备该音乐的标题
        /// </summary>
        public void SetNewName()
        {
            // IOS and platform id 128 save through MediaManager, other platforms through
            // VideoManager; both call OnSaveVideoTitle on completion, with null as the extra
            // argument.
            if (CurDevice.Connection.DeviceInfo.OSPlatform == MobilePlatformID.IOS || (int)CurDevice.Connection.DeviceInfo.OSPlatform == 128)
            {
                CurDevice.MediaManager.Save(new SyncCompletedHandler(OnSaveVideoTitle), null);
            }
            else
            {
                CurDevice.VideoManager.Save(new SyncCompletedHandler(OnSaveVideoTitle), null);
            }
        }

        private void OnSaveVideoTitle(object sender, SyncCompletedEventArgs e)
        {
            // Routes the completion through the control's SafeInvoke before any UI is touched.
            SafeInvoke(new SyncCompletedHandler(this.SafeOnSaveVideoTitle), sender, e);
        }

        private void SafeOnSaveVideoTitle(object sender, SyncCompletedEventArgs e)
        {
            // A failed save only shows a warning; the row is still reloaded from the media
            // afterwards.
            if (e.Result != SyncResult.Done)
            {
                MsgBox.ShowWarn(ML.GetText("INF_VideoModifyFailed", "Sorry!Modify Failed!"));
            }
            if (media != null)
            {
                this.Load(media);

                // The event fires whenever the flag is set, whether or not the save succeeded.
                // Calling SetNewName directly leaves the flag false, so no event is raised.
                if (isSendChangeEvent)//这样做目的是不想在加载数据项的时候，修改这些属性
                {
                    NewNameEventArgs arg = new NewNameEventArgs(this.Media);
                    var handle = NewNameEvent;
                    if (null != handle)
                    {
                        handle(arg);
                    }
                    // Cleared after raising, so a later save that does not come from a rename
                    // stays silent.
                    this.isSendChangeEvent = false;//恢复通知状态
                }
            }
        }

        /// <summary>
        /// 界面上模拟删除
        /// </summary>
        public void DeleteMusic()
        {
            // The row is greyed out and the media deleted; the row itself is not removed here.
            this.ForeColor = SystemColors.GrayText;
            InitStatusUI();
            this.media.Delete();
        }

        private void CloudTypeItem_SizeChanged(object sender, EventArgs e)
        {
            // Centres the cloud icon in its column; with the designer sizes 50x178 and 46x178, it
            // lands at (2,0).
            this.imgCloudType.Location = new Point((CloudTypeItem.Width - imgCloudType.Width) / 2, (CloudTypeItem.Height - imgCloudType.Height) / 2);
        }

        private void VideoListItem_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            // A double click asks the page to play this row.
            videoPage.PlaySelectedItem(this);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Sub items are added in the order Check, Name, Cloud, Time, Size, Format, Year, AddData,
        /// Genre; Editing relies on NameItem being index 1. The row starts in Details view.
        /// </summary>
        private void InitializeComponent()
        {
            this.NameItem = new WUL.Ctrls.GCustomListViewSubItem();
            this.FormatItem = new WUL.Ctrls.GCustomListViewSubItem();
            this.sizeItem = new WUL.Ctrls.GCustomListViewSubItem();
            this.TimeLengthItem = new WUL.Ctrls.GCustomListViewSubItem();
            this.CheckItem = new WUL.Ctrls.GCustomListViewSubItem();
            this.chkChecked = new WUL.Ctrls.GCheckBox();
            this.YearItem = new WUL.Ctrls.GCustomListViewSubItem();
            this.CloudTypeItem = new WUL.Ctrls.GCustomListViewSubItem();
            this.imgCloudType = new WUL.Ctrls.GImage();
            this.AddDataItem = new WUL.Ctrls.GCustomListViewSubItem();
            this.GenreItem = new WUL.Ctrls.GCustomListViewSubItem();
            this.CheckItem.SuspendLayout();
            this.CloudTypeItem.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.imgCloudType)).BeginInit();
            this.SuspendLayout();
            // 
            // NameItem
            // 
            this.NameItem.Font = new System.Drawing.Font("Tahoma", 9F);
            this.NameItem.Name = "NameItem";
            this.NameItem.Width = 193;
            // 
            // FormatItem
            // 
            this.FormatItem.Font = new System.Drawing.Font("Tahoma", 9F);
            this.FormatItem.Name = "FormatItem";
            this.FormatItem.Width = 80;
            // 
            // sizeItem
            // 
            this.sizeItem.Font = new System.Drawing.Font("Tahoma", 9F);
            this.sizeItem.Name = "sizeItem";
            this.sizeItem.Width = 100;
            // 
            // TimeLengthItem
            // 
            this.TimeLengthItem.Font = new System.Drawing.Font("Tahoma", 9F);
            this.TimeLengthItem.Name = "TimeLengthItem";
            this.TimeLengthItem.Width = 100;
            // 
            // CheckItem
            // 
            this.CheckItem.Font = new System.Drawing.Font("Tahoma", 9F);
            this.CheckItem.GControls.Add(this.chkChecked);
            this.CheckItem.Name = "CheckItem";
            this.CheckItem.Width = 39;
            // 
            // chkChecked
            // 
            this.chkChecked.ContentLayout = System.Drawing.ContentAlignment.MiddleCenter;
            this.chkChecked.Dock = System.Windows.Forms.DockStyle.Fill;
            this.chkChecked.Location = new System.Drawing.Point(4, 0);
            this.chkChecked.Name = "chkChecked";
            this.chkChecked.Size = new System.Drawing.Size(35, 178);
            this.chkChecked.Spacing = 0;
            this.chkChecked.TabStop = true;
            // 
            // YearItem
            // 
            this.YearItem.Font = new System.Drawing.Font("Tahoma", 9F);
            this.YearItem.Name = "YearItem";
            this.YearItem.TabIndex = 2;
            this.YearItem.Width = 80;
            // 
            // CloudTypeItem
            // 
            this.CloudTypeItem.Font = new System.Drawing.Font("Tahoma", 9F);
            this.CloudTypeItem.GControls.Add(this.imgCloudType);
            this.CloudTypeItem.Name = "CloudTypeItem";
            this.CloudTypeItem.TabIndex = 4;
            this.CloudTypeItem.Width = 50;
            this.CloudTypeItem.SizeChanged += new System.EventHandler(this.CloudTypeItem_SizeChanged);
            // 
            // imgCloudType
            // 
            this.imgCloudType.Dock = System.Windows.Forms.DockStyle.Fill;
            this.imgCloudType.Location = new System.Drawing.Point(4, 0);
            this.imgCloudType.Name = "imgCloudType";
            this.imgCloudType.Size = new System.Drawing.Size(46, 178);
            this.imgCloudType.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.imgCloudType.SkinName = "imgCloud";
            // 
            // AddDataItem
            // 
            this.AddDataItem.Font = new System.Drawing.Font("Tahoma", 9F);
            this.AddDataItem.Name = "AddDataItem";
            this.AddDataItem.TabIndex = 6;
            this.AddDataItem.Width = 120;
            // 
            // GenreItem
            // 
            this.GenreItem.Font = new System.Drawing.Font("Tahoma", 9F);
            this.GenreItem.Name = "GenreItem";
            this.GenreItem.Text = "gCustomListViewSubItem1";
            this.GenreItem.Width = 120;
            // 
            // VideoListItem
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BorderColor = System.Drawing.Color.FromArgb(236, 238, 233);
            this.GControls.Add(this.CheckItem);
            this.GControls.Add(this.NameItem);
            this.GControls.Add(this.CloudTypeItem);
            this.GControls.Add(this.TimeLengthItem);
            this.GControls.Add(this.sizeItem);
            this.GControls.Add(this.FormatItem);
            this.GControls.Add(this.YearItem);
            this.GControls.Add(this.AddDataItem);
            this.GControls.Add(this.GenreItem);
            this.Name = "VideoListItem";
            this.Size = new System.Drawing.Size(902, 178);
            this.SubItems.Add(this.CheckItem);
            this.SubItems.Add(this.NameItem);
            this.SubItems.Add(this.CloudTypeItem);
            this.SubItems.Add(this.TimeLengthItem);
            this.SubItems.Add(this.sizeItem);
            this.SubItems.Add(this.FormatItem);
            this.SubItems.Add(this.YearItem);
            this.SubItems.Add(this.AddDataItem);
            this.SubItems.Add(this.GenreItem);
            this.View = System.Windows.Forms.View.Details;
            this.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.VideoListItem_MouseDoubleClick);
            this.CheckItem.ResumeLayout(false);
            this.CloudTypeItem.ResumeLayout(false);
            this.CloudTypeItem.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.imgCloudType)).EndInit();
            this.ResumeLayout(false);
        }

        private System.ComponentModel.IContainer components = null;
        private WUL.Ctrls.GCustomListViewSubItem NameItem;
        private WUL.Ctrls.GCustomListViewSubItem FormatItem;
        private WUL.Ctrls.GCustomListViewSubItem sizeItem;
        private WUL.Ctrls.GCustomListViewSubItem TimeLengthItem;
        private WUL.Ctrls.GCustomListViewSubItem CheckItem;
        private WUL.Ctrls.GCheckBox chkChecked;
        private WUL.Ctrls.GCustomListViewSubItem YearItem;
        private WUL.Ctrls.GCustomListViewSubItem AddDataItem;
        private WUL.Ctrls.GCustomListViewSubItem CloudTypeItem;
        private WUL.Ctrls.GCustomListViewSubItem GenreItem;
        private WUL.Ctrls.GImage imgCloudType;
    }
}
