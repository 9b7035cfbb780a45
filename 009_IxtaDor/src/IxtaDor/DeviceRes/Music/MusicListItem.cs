/*
 * Shows one device media track as a row in Details view or a tile in LargeIcon view, filling its
 * columns from an IPlayableMedia and exposing the same track to playback through IPlayTrack.
 * Renames go through label editing: validated text is written to the media inside
 * BeginEdit/EndEdit, the device's media or music manager saves it, and the completion callback is
 * marshalled to the UI thread, where the item reloads and raises NewNameEvent. Thumbnails come
 * from a per-device cache file when one with content exists; otherwise they are fetched from the
 * media and written to that cache. A per-item ID3 fix controller drives the status column and the
 * edit button, and the ringtone menu handlers save the device sound settings and report the
 * result.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Text.RegularExpressions;
using WUL.Ctrls;
using ZALRELIN.Device;
using ZALRELIN.Device.IOS;
using WUL.Ctrls.Graphics;
using System.Windows.Forms;
using System.IO;
using WUL.Ctrls.Menus;
using WUL.Localization;
using ZALRELIN.UI.MediaPlay;
using ZALRELIN.UI.ID3Match;
namespace IxtaDor.DeviceRes.Music
{
    public partial class MusicListItem : GPhotoItem, IPlayTrack
    {
        /// <summary>
        /// The track this item shows. Load, the thumbnail code and the IPlayTrack members all read
        /// it, and the constructor's base(music.Title) call means a null value throws before
        /// anything else runs.
        /// </summary>
        private IPlayableMedia music;
        private MusicPage musicPage;
        /// <summary>
        /// Backing value for Id. Load sets it from music.Id, and IPlayTrack.Id unboxes the track's
        /// own Id as an int.
        /// </summary>
        private object id;
        private bool played = false;
        private IPlaylistItem plitem;
        /// <summary>
        /// Set only by a rename made in OnAfterLabelEdit and cleared once NewNameEvent is raised.
        /// An external call to SetNewName therefore saves the data but raises no event.
        /// </summary>
        private bool isSendChangeEvent = false;
        /// <summary>
        /// Created per item for this track and device. Its status and save-completion events drive
        /// the status column and a reload.
        /// </summary>
        private ZALRELIN.UI.ID3Match.MediaID3FixController mediaID3FixController;
        public delegate void NewNameEventhandle(NewNameEventArgs args);
        public event NewNameEventhandle NewNameEvent;
        public MusicListItem(MusicPage musicPage, IPlayableMedia music, IPlaylistItem plitem)
            : base(music.Title)
        {
            InitializeComponent();
            this.musicPage = musicPage;
            this.music = music;
            this.plitem = plitem;
            mediaID3FixController = new MediaID3FixController(music, musicPage.Device);
            mediaID3FixController.SaveID3InfoCompleted += mediaItem_SaveID3InfoCompleted;
            mediaID3FixController.ID3FixStatusChanged += mediaItem_ID3FixStatusChanged;
            // Only iOS and iOS-based devices keep the cloud column. For other devices it is
            // dropped from SubItems before any data is loaded, so CloudItem_SizeChanged and the
            // imgCloudType skin have no visible effect there.
            if (musicPage.Device.Connection.DeviceInfo.OSPlatform != MobilePlatformID.iOS && musicPage.Device.Connection.DeviceInfo.OSPlatform != MobilePlatformID.iOS_Based)
            {
                this.SubItems.Remove(CloudItem);
            }
            InitDefaultThumbnail();
        }
        private void InitDefaultThumbnail()
        {
            // Picks the placeholder cover skin from the page's current category. POD, MUSIC and
            // any category not listed share the music skin, and audio books share theirs with
            // audio recordings.
            switch (this.musicPage.curMediaCateGory)
            { 
                case MediaCategoryType.POD:
                    this.CoverSkin = "imgMusicCoverSkin";
                    break;
                case MediaCategoryType.PODCAST:
                    this.CoverSkin = "imgPodCaseCoverSkin";
                    break;
                case MediaCategoryType.TV_SHOW:
                    this.CoverSkin = "imgTVShowCoverSkin";
                    break;
                case MediaCategoryType.AUDIO_BOOK:
                    this.CoverSkin = "imgAudioBookCoverSkin";
                    break;
                case MediaCategoryType.AUDIO_RECORDING:
                    this.CoverSkin = "imgAudioBookCoverSkin";
                    break;
                case MediaCategoryType.CAMERAVIDEO:
                    this.CoverSkin = "imgCameraVideoCoverSkin";
                    break;                
                case MediaCategoryType.HOMEVIDEO:
                    this.CoverSkin = "imgHomeVideoCoverSkin";
                    break;
                case MediaCategoryType.ITUNESU:
                    this.CoverSkin = "imgiTunesUCoverSkin";
                    break;
                case MediaCategoryType.MOVIE:
                    this.CoverSkin = "imgMoviveCoverSkin";
                    break;
                case MediaCategoryType.MUSIC:
                    this.CoverSkin = "imgMusicCoverSkin";
                    break;
                default:
                    this.CoverSkin = "imgMusicCoverSkin";
                    break;
            }
        }
        /// <summary>
        /// Every status hides the edit button and shows a localized word in the status column. Any
        /// status not named here clears the text and shows the button again, so the column holds
        /// either progress text or the button.
        /// </summary>
        private void mediaItem_ID3FixStatusChanged(object sender, EventArgs e)
        {
            BtnEdit.Visible = false;
            switch (mediaID3FixController.ID3FixStatus)
            {
                case MediaID3FixStatus.Wating:
                    statusItem.Text = ML.GetText("INF_Waiting", "Waiting");
                    break;
                case MediaID3FixStatus.ID3Fixing:
                    statusItem.Text = ML.GetText("INF_ID3Fixing", "Fixing");
                    break;
                case MediaID3FixStatus.Saving:
                    statusItem.Text = ML.GetText("INF_FixSaving", "Saving ...");
                    break;
                case MediaID3FixStatus.ID3QueryFinished:
                    statusItem.Text = ML.GetText("INF_FixComplete", "Completed ");
                    break;
                case MediaID3FixStatus.ID3QueryFailed:
                    statusItem.Text = ML.GetText("INF_FixFailed", "Failed ");
                    break;
                default:
                    statusItem.Text = string.Empty;
                    BtnEdit.Visible = true;
                    break;

            }

        }
        /// <summary>
        /// The page is told first, on the calling thread. The thumbnail rebuild and the field
        /// reload are then marshalled to the UI thread so the new ID3 data shows on the controls.
        /// </summary>
        private void mediaItem_SaveID3InfoCompleted(object sender, ZALRELIN.UI.ID3Match.SaveID3InfoCompletedEventArgs e)
        {
            musicPage.SaveID3InfoCompleted(sender, e);
            this.SafeInvoke(new MethodInvoker(new Action(() =>
                {
                    this.BuildThumbnail();
                    this.Load(this.music);
                })));
        }
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Fills the columns once the control loads. A Deleted track is skipped inside Load.
            if (music != null)
            {
                Load(music);
            }
        }
        protected override void OnMouseHover(EventArgs e)
        {
            base.OnMouseHover(e);
            // Hovering only reveals the edit button in Details view when the page supports fixing
            // media info. Doing so clears any status text such as Completed, and leaving the item
            // hides the button without restoring that text.
            if (this.View == System.Windows.Forms.View.Details && musicPage.IsSupportFixMediaInfo())
            {
                BtnEdit.Visible = true;
                statusItem.Text = string.Empty;
            }
        }
        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            if (this.View == System.Windows.Forms.View.Details && musicPage.IsSupportFixMediaInfo())
            {
                BtnEdit.Visible = false;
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
        private void miSetPhoneRing_Click(object sender, EventArgs e)
        {
            // Only a track in the Normal state can become a ringtone. The path is written into the
            // sound settings, then saved asynchronously, with OnSetRingTone receiving the result.
            if (this.music != null && this.music.ItemState == DataItemState.Normal)
            {
                CurDevice.Settings.SoundSetting.CallRingtone = this.music.Path;
                CurDevice.Settings.SoundSetting.Save(this.OnSetRingTone, null);
            }
        }
        private void miSetAlarmRing_Click(object sender, EventArgs e)
        {
            if (this.music != null && this.music.ItemState == DataItemState.Normal)
            {
                CurDevice.Settings.SoundSetting.ReminderAlertRingtone = this.music.Path;
                CurDevice.Settings.SoundSetting.Save(this.OnSetRingTone, null);
            }
        }
        private void miSetNotifyRing_Click(object sender, EventArgs e)
        {
            if (this.music != null && this.music.ItemState == DataItemState.Normal)
            {
                CurDevice.Settings.SoundSetting.CallRingtone = this.music.Path;
                CurDevice.Settings.SoundSetting.Save(this.OnSetRingTone, null);
            }
        }
        private void OnSetRingTone(object sender, SyncCompletedEventArgs e)
        {
            // The save callback may run off the UI thread, so the message box is shown through
            // SafeInvoke.
            this.SafeInvoke(new SyncCompletedHandler(this.SafeSetRingTone), sender, e);
        }
        private void SafeSetRingTone(object sender, SyncCompletedEventArgs e)
        {
            if (e.Result == SyncResult.Success)
            {
                MsgBox.ShowInfo(ML.GetText("INF_SetRingToneSuccess", "Congrats! A new ringtone has been set."));
            }
            else
            {
                MsgBox.ShowError(ML.GetText("INF_SetRingToneFailed", "CongratsSorry! Can't set new ringtone"));
            }
            
        }
        protected override GCheckBox InitCheckBox()
        {
            // Hands the designer's chkChecked to the base class so that it uses this box instead
            // of building its own.
            return chkChecked;
        }
        protected override void InitCheckBox(GCheckBox checkBox)
        {
            base.InitCheckBox(checkBox);
            // The box is hidden in LargeIcon view and shown in every other view.
            chkChecked.Visible = this.View != System.Windows.Forms.View.LargeIcon;
        }
        protected override void OnSizeChanged(EventArgs e)
        {

            base.OnSizeChanged(e);

        }
        protected override void OnViewChanged(EventArgs e)
        {
            base.OnViewChanged(e);
            InitStatusUI();
            ControlsLocationSettingByView();
        }
        private void InitStatusUI()
        {
        }
        private void ControlsLocationSettingByView()
        {
            // Only LargeIcon and Details get positions. Switching to any other view leaves the box
            // where it was.
            switch (this.View)
            {
                case System.Windows.Forms.View.LargeIcon:
                    chkChecked.Location = new Point(2, 110);
                    break;
                case System.Windows.Forms.View.Details:
                    chkChecked.Location = new Point(11, 16);
                    break;
            }
        }
        public void Load(IPlayableMedia music)
        {
            // A Deleted track returns at once, so the columns keep whatever they showed before.
            if (music.ItemState == DataItemState.Deleted)
            {
                return;
            }
            Id = music.Id;
            Text = music.Title;
            CheckItem.Text = string.Empty;
            NameItem.Text = music.Title;
            // FileSize is also what IPlayTrack.FileSize reports through the base class.
            sizeItem.Text = Global.GetFileSizeStr(music.Size);
            FileSize = music.Size;
            TimeLengthItem.Text = Global.GetDisplayTimeString(music.Duration);
            // DateTime.MinValue marks an unknown added time and shows the localized Unknown text
            // instead of a date.
            DateSubItem.Text = music.AddedTime == DateTime.MinValue ? ML.GetText("INF_Unknown", "Unknown") : music.AddedTime.ToShortDateString();
            MusicAlbum = music.Album;
            MusicArist = music.Artist;
            if (music is IIOSMedia)
            {
                // Cloud-only iOS media get the cloud skin. Any other iOS media get an empty skin
                // name, so no icon is drawn.
                this.imgCloudType.SkinName = DeviceManagerUtil.IsCloudMedia(music as IIOSMedia) ? "imgCloud" : "";
            }
            this.BtnEdit.ToolTip = ML.GetText("INF_Edit", "Edit");
            InitStatusUI();
        }
        protected override void BuildThumbnail()
        {
            // A FileName that is already set, or a missing, Deleted or Deleting track, leaves the
            // work to the base class, so nothing is fetched from the device.
            if (!string.IsNullOrEmpty(FileName) || music == null || music.ItemState == DataItemState.Deleted || music.ItemState == DataItemState.Deleting)
            {
                base.BuildThumbnail();
                return;
            }
            // Despite its name, this flag is true when the cache file is missing or empty, meaning
            // the thumbnail must be fetched from the media. A cache file with content is used
            // directly and ends the method.
            var exists = false;
            var thumbnailCacheImagePath = this.ThumbnailCacheImagePath;
            if (!File.Exists(thumbnailCacheImagePath))
            {
                exists = true;
            }
            else
            {
                var fileToRead = new FileInfo(thumbnailCacheImagePath);
                if (fileToRead.Exists && fileToRead.Length > 0)
                {
                    FileName = thumbnailCacheImagePath;
                    base.BuildThumbnail();
                }
                else
                {
                    exists = true;
                }
            }
            // Fetching needs the owner, because the requested size comes from its ThumbSize.
            if (!exists || this.Owner == null)
            {
                return;
            }
            try
            {
                // 32000 is only the stream's starting capacity, and it grows as needed. The cast
                // to GPhotoView and the fetch both sit inside the try, so any failure reaches the
                // catch below.
                using (Stream stream = new MemoryStream(32000))
                {
                    Size size = ((GPhotoView)this.Owner).ThumbSize;
                    // WaitDone blocks until the device returns the thumbnail. An empty stream
                    // counts as failure and leaves FileName unset, so the next build tries again.
                    if (music.GetThumbnail(FileConsumer.FromStream(stream), new Size(size.Width, size.Height)).WaitDone() && stream.Length > 0)
                    {
                        FileName = thumbnailCacheImagePath;
                        using (Image image = Image.FromStream(stream, false, false))
                        {
                            // The image is drawn only while the item is in a list view, but the
                            // bytes are still written to the cache.
                            if (this.ListView != null)
                            {
                                this.BuildThumbnail(image);
                            }
                        }
                        // Decoding the image moved the stream position, so the stream is rewound
                        // before its bytes are copied to the cache file in 8192-byte chunks.
                        stream.Position = 0;
                        using (var fileStream = new FileStream(thumbnailCacheImagePath, FileMode.Create, FileAccess.Write, FileShare.Read))
                        {
                            byte[] buffer = new byte[8192];
                            int count;
                            while ((count = stream.Read(buffer, 0, buffer.Length)) > 0)
                            {
                                fileStream.Write(buffer, 0, count);
                            }
                        }                       
                    }                
                }            
            }
            catch (Exception exc)
            {
                // A partly written cache file would have a length above zero and be taken as valid
                // next time, so it is deleted. A failure of that delete is ignored.
                try
                {
                    File.Delete(thumbnailCacheImagePath);
                }
                catch
                { }
                System.Diagnostics.Trace.WriteLine("GetThumbnail error:" + exc.Message);
            }
        }
        protected override void InitLabelEditor(GTextBox editor, int subItemIndex)
        {
            switch (View)
            {
                // In LargeIcon view the editor is placed over the tile with a scaled 4-pixel inset
                // on each side and a fixed height of 18. The changes are batched between
                // BeginUpdate and EndUpdate.
                case View.LargeIcon:
                    base.InitLabelEditor(editor, subItemIndex);
                    editor.BackColor = Color.White;
                    editor.BeginUpdate();
                    editor.Location = new Point(this.Left + Global.Adjust(4), editor.Location.Y);
                    editor.Width = Width - Global.Adjust(8);
                    editor.Height = 18;
                    editor.MaximumSize = new Size(0, Width - chkChecked.Width - 5);
                    editor.EndUpdate();

                    break;
                case View.Details:
                    base.InitLabelEditor(editor, subItemIndex);
                    break;
            }
        }

        protected override void OnAfterLabelEdit(LabelEditEventArgs e)
        {
            base.OnAfterLabelEdit(e);
            string name = e.Label;
            // The trimmed text must be 1 to 255 characters long. Empty or blank text falls through
            // both branches and changes nothing, without cancelling the edit.
            if (!String.IsNullOrEmpty(name) && name.Trim().Length > 0 && name.Trim().Length <= 255)
            {
                // This compares the untrimmed text, so "Song " against the title "Song" still goes
                // on to be checked and saved.
                if (name == music.Title)
                {
                    return;
                }
                // The pattern rejects / \ : * ? " < > | and $. For example, "Live?" matches on
                // '?', so the warning is shown and the edit is cancelled.
                Regex regexIsAll_ = new Regex(@"[/\\:\*\?""<>\|\$]");
                bool hasModify = false;
                if (Music.ItemState != DataItemState.Deleted)
                {
                    if (regexIsAll_.IsMatch(name))
                    {
                        MsgBox.ShowWarn(string.Format(ML.GetText("INF_InvalidFileName", "The character that you enter is illegal."), "/\\:*?\"<>|"));
                        e.CancelEdit = true;
                        return;
                    }
                    else
                    {
                        // Gathers every track on the device whose title matches the new name
                        // exactly, case included. Any match cancels the rename.
                        IList<IAudio> songs = new List<IAudio>();
                        foreach (IAudio audio in CurDevice.MusicManager.Musics)
                        {
                            if (audio.Title == name)
                            {
                                songs.Add(audio);
                            }
                        }
                        if(songs !=null && songs.Count > 0)
                        {
                            if (songs.Count > 0)
                            {
                                MsgBox.ShowWarn(ML.GetText("INF_SongNameExists", "Song name already exists!"));
                                e.CancelEdit = true;
                                return;
                            }
                        }
                        else
                        {
                            // The media's title is changed between BeginEdit and EndEdit. The
                            // change reaches the device only when SetNewName saves it.
                            Music.BeginEdit();
                            Music.Title = name;
                            this.Text = e.Label;
                            CheckItem.Text = string.Empty;
                            Music.EndEdit();
                            hasModify = true;
                        }
                        
                    }
                }

                if (hasModify)
                {
                    // The flag must be set before saving so that the completion handler raises
                    // NewNameEvent.
                    isSendChangeEvent = true;
                    SetNewName();                    
                }
            }
            else if (!String.IsNullOrEmpty(name) && name.Trim().Length > 255)
            {
                MsgBox.Show(ML.GetText("INF_FileNameOver255Chars", "Rename failed. The fully qualified file name must be less than 255 characters."));
                e.CancelEdit = true;
                return;
            }

        }

        public void SetNewName()
        {
            // iOS devices save through the media manager and all others through the music manager.
            // Both report to OnSaveMusicTitle.
            if (CurDevice.Connection.DeviceInfo.OSPlatform == MobilePlatformID.iOS || CurDevice.Connection.DeviceInfo.OSPlatform == MobilePlatformID.iOS_Based)
            {
                CurDevice.MediaManager.Save(OnSaveMusicTitle, null);
            }
            else
            {
                CurDevice.MusicManager.Save(OnSaveMusicTitle, null);
            }   
        }

        private void OnSaveMusicTitle(object sender, SyncCompletedEventArgs e)
        {
            this.SafeInvoke(new SyncCompletedHandler(this.SafeOnSaveMusicTitle), sender, e);
        }
        private void SafeOnSaveMusicTitle(object sender, SyncCompletedEventArgs e)
        {
            // A failed save shows an error, but the item still reloads from the media and can
            // still raise NewNameEvent.
            if (e.Result != SyncResult.Success)
            {
                MsgBox.ShowError(ML.GetText("INF_SongModifyFailed", "Sorry!Song Modify Failed!"));
            }
            if (music != null)
            {                
                Load(music);
                if (isSendChangeEvent)
                {
                    NewNameEventArgs args = new NewNameEventArgs(music);
                    // The delegate is copied to a local so that the null check and the call use
                    // the same handler list.
                    NewNameEventhandle handle = NewNameEvent;
                    if (handle != null)
                    {
                        handle(args);
                    }
                    isSendChangeEvent = false;
                }
            }
        }

        public string MusicName
        {
            get
            {
                return NameItem.Text;
            }
            set
            {
                NameItem.Text = value;
            }
        }
        public IPlaylistItem PlaylistItem
        {
            get
            {
                return plitem;
            }
            set
            {
                plitem = value;
            }
        }
        public string MusicAlbum
        {
            get
            {
                return AlbumItem.Text;
            }
            set
            {
                // Only assigns when the text differs, to avoid a redundant update.
                if (value != AlbumItem.Text)
                {
                    AlbumItem.Text = value;
                }
            }
        }
        public object Id
        {
            get
            {
                return id;
            }
            set
            {
                // A different value replaces the stored one. A null value throws, because Equals
                // is called on it.
                if (!value.Equals(id))
                {
                    id = value;
                }
            }
        }
        public string MusicArist
        {
            get
            {
                return AristItem.Text;
            }
            set
            {
                // Repaints the item after a change. MusicAlbum's setter does not.
                if (value != AristItem.Text)
                {
                    AristItem.Text = value;
                    this.Invalidate();
                }
            }
        }
        public IPlayableMedia Music
        {
            get
            {
                return music;
            }
        }
        public bool Editing
        {
            get { return IsEditing; }
            set
            {
                // Setting the current state again does nothing. True opens the editor on subitem
                // 1, which is NameItem, the second entry after CheckItem, and removing CloudItem
                // does not shift it. False ends editing with true passed to EndEdit.
                if (value != IsEditing)
                {
                    if (value)
                    {
                        BeginEdit(1, music.Title);
                    }
                    else
                    {
                        EndEdit(true);
                    }
                }
            }
        }
        public void DeleteMusic()
        {                       
            // The item is greyed before the device deletion is requested.
            this.ForeColor = SystemColors.GrayText;
            InitStatusUI();
            this.music.Delete();
        }
        public void DeleteFromPlayList()
        {
            // The playlist entry is deleted only when one exists, but the item is greyed either
            // way.
            if (plitem != null)
            {
                plitem.Delete();
            }
            this.ForeColor = Color.FromArgb(160, 160, 160);
        }
        public IMobileDevice CurDevice
        {
            get
            {
                return musicPage.Device;
            }
        }
        #region IPlayTrack members
        int IPlayTrack.Id
        {
            // The unboxing cast needs the track's Id to be a boxed int, or it throws.
            get { return (int)this.music.Id; }
        }
        int IPlayTrack.Index
        {
            get { return base.Index; }
        }
        long IPlayTrack.FileSize
        {
            get { return base.FileSize; }
        }
        string IPlayTrack.Name
        {
            get { return this.music.Title; }
        }

        public string ThumbnailCacheImagePath
        {
            get
            {
                // The cache name is built from the media path with its extension changed to .jpg
                // (for example a.mp3 becomes a.jpg), the device serial number and the track Id.
                var thumbnailPath = TGConfig.AppConfig.WorkingDirectory.ThumbnailCachePath;
                var mediaPath = "";
                try
                {
                    mediaPath = Path.ChangeExtension(music.Path, ".jpg");
                }
                catch (Exception exc)
                {
                    ZALRELIN.Common.Loger.WriteLine("Maybe error file path:" + music.Path, ZALRELIN.Common.LogLevel.ForceLog);
                    ZALRELIN.Common.Loger.Write(exc);
                }
                if (musicPage.Device != null)
                {
                    return TGConfig.AppConfig.WorkingDirectory.GetCachedFileName(thumbnailPath, musicPage.Device.DeviceInfo.SerialNumber, mediaPath, music.Id, true);
                }
                // Without a device there is no cache path, and the empty string makes File.Exists
                // in BuildThumbnail report false.
                return string.Empty;
            }
        }

        public IPlayableMedia SourceMedia
        {
            get { return this.music; }
        }

        public Image ThumbnailImage
        {
            get { return null; }
        }

        public MediaType MediaType
        {
            get
            {
                return this.music.MediaType;
            }
        }

        public ZALRELIN.UI.MediaPlay.PlayListKind Kind
        {
            get
            {
                // Every item of this kind is reported as a device track.
                return ZALRELIN.UI.MediaPlay.PlayListKind.Device;
            }
        }

        public double Duration
        {
            get
            {
                return this.music.Duration;
            }
        }

        public bool HasPlayed
        {
            get { return played; }
            set { played = value; }
        }

        #endregion

        #region IPlayTrack members


        public ZALRELIN.UI.ID3Match.MediaID3FixController ID3FixController
        {
            get
            {
                return mediaID3FixController;
            }
            set
            {
                mediaID3FixController = value;
            }
        }

        #endregion




        #region IPlayTrack members

        public Dictionary<IPlaylist, int> AddtoPlaylists
        {
            get;
            set;
        }

        public bool IsClone
        {
            get;
            set;
        }

        #endregion

        #region IPlayTrack members


        public string FilePath
        {
            get { return string.Empty; }
        }

        #endregion

        /// <summary>
        /// Stores EditID3Click handlers under the EditID3Handler key, and BtnEdit_Click reads them
        /// back.
        /// </summary>
        private EventHandlerList events = new EventHandlerList();

        private readonly object EditID3Handler = new object();

        public event EventHandler EditID3Click
        {
            add { events.AddHandler(EditID3Handler, value); }
            remove { events.RemoveHandler(EditID3Handler, value); }
        }

        private void statusItem_SizeChanged(object sender, EventArgs e)
        {
            // Pins the button 5 pixels from the left and centres it vertically. With a 58-pixel
            // status cell and a 26-pixel button, y is (58 - 26) / 2 = 16.
            this.BtnEdit.Location = new Point(5, (this.statusItem.Height - BtnEdit.Height) / 2);
        }

        private void BtnEdit_Click(object sender, EventArgs e)
        {
            // Nothing happens when no handler is registered. Handlers receive this item as the
            // sender.
            EventHandler handler = events[EditID3Handler] as EventHandler;
            if (handler != null) handler(this, new EventArgs());
        }

        private void MusicListItem_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            // A double-click asks the page to play this item.
            this.musicPage.PlaySelectedItem(this);

        }

        private void CloudItem_SizeChanged(object sender, EventArgs e)
        {
            // Centres the 18-pixel icon vertically, 3 pixels from the left. A 24-pixel cell gives
            // y = (24 - 18) / 2 = 3.
            this.imgCloudType.Location = new Point(3, (this.CloudItem.Height - imgCloudType.Height) / 2);
        }
    }
}
