/*
 * Adapts a device's music list for playback and provides a tree node that creates, renames and
 * saves a device playlist when its label is edited. MusicPlayList wraps an IList of MusicListItem
 * objects, and MusicPlayTrackCollection enumerates them by unwrapping each item's Music. In
 * MusicResNode, a finished label edit is checked for emptiness and duplicate titles, then either
 * adds a playlist or renames the current one. It saves through MediaManager when
 * musicMainPage.IsApplePlatform is true, otherwise through MusicManager. Both save paths report
 * progress on the node's MusicPage and end in NewPlaylistCompleted on the UI thread.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ZALRELIN.Device;
using ZALRELIN.UI.MediaPlay;
using WUL.Core;
using WUL.Ctrls;
using WUL.Localization;
using WUL.Ctrls.Html;

namespace IxtaDor.DeviceRes.Music
{
    /// <summary>
    /// Event data carrying one playable media item; the property is settable, so handlers can
    /// replace the item.
    /// </summary>
    public class NewNameEventArgs : EventArgs
    {
        private IPlayableMedia music;
        public NewNameEventArgs(IPlayableMedia music)
        {
            this.music = music;
        }
        public IPlayableMedia Music
        {
            get { return music; }
            set { music = value; }
        }
    }

    /// <summary>
    /// Fixed-identity playlist over a caller-supplied list: Id is always 1 and the name starts as
    /// "Music". Shuffle and RepeatMode are only stored here and start at their default values.
    /// </summary>
    public class MusicPlayList : IMediaPlayList
    {
        private int id;
        private string name;
        private bool shuffle;
        private ZALRELIN.UI.MediaPlay.PlayListRepeatMode repeatMode;
        private MusicPlayTrackCollection tracks;
        public MusicPlayList(IList list)
        {
            this.id = 1;
            this.name = "Music";
            this.tracks = new MusicPlayTrackCollection(list);
        }

        public int Id
        {
            get { return id; }
        }
        public string Name
        {
            get
            {
                return name;
            }
            set
            {
                name = value;
            }
        }
        /// <summary>
        /// Sums the durations of the enumerated tracks, so an empty list gives 0. The foreach casts
        /// each unwrapped Music value to IPlayTrack and throws if one is not a track.
        /// </summary>
        public double Duration
        {
            get
            {
                double duration = 0;
                foreach (IPlayTrack item in this.Tracks)
                {
                    duration += item.Duration;
                }
                return duration;
            }
        }
        public bool Shuffle
        {
            get
            {
                return shuffle;
            }
            set
            {
                shuffle = value;
            }
        }
        public ZALRELIN.UI.MediaPlay.PlayListRepeatMode RepeatMode
        {
            get
            {
                return repeatMode;
            }
            set
            {
                repeatMode = value;
            }
        }
        public IPlayTrackCollection Tracks
        {
            get
            {
                return tracks;
            }
        }
    }

    /// <summary>
    /// Read-only view over the wrapped IList; the collection holds a reference to that list and
    /// does not copy it.
    /// </summary>
    public class MusicPlayTrackCollection : IPlayTrackCollection, IEnumerable
    {
        private IList list;
        /// <summary>
        /// Enumerator adapter that turns each underlying list element into its Music value.
        /// </summary>
        private sealed class LibraryPlayListEnumerator : IEnumerator, ICloneable
        {
            private IEnumerator source;
            internal LibraryPlayListEnumerator(IEnumerator source)
            {
                this.source = source;
            }
            /// <summary>
            /// MemberwiseClone copies only the field, so the clone and the original share one
            /// source enumerator, and advancing either moves both.
            /// </summary>
            public object Clone()
            {
                return MemberwiseClone();
            }
            public bool MoveNext()
            {
                return this.source.MoveNext();
            }
            public void Reset()
            {
                this.source.Reset();
            }
            public object Current
            {
                get
                {
                    // The hard cast requires every element of the list to be a MusicListItem; any
                    // other element throws InvalidCastException here.
                    return ((MusicListItem)this.source.Current).Music;
                }
            }
        }
        public MusicPlayTrackCollection(IList list)
        {
            this.list = list;
        }
        IEnumerator IEnumerable.GetEnumerator()
        {
            return new LibraryPlayListEnumerator(list.GetEnumerator());
        }
        /// <summary>
        /// Linear scan using the unwrapping enumerator. It returns the first track whose name
        /// matches with case-sensitive ordinal equality, or null when none matches.
        /// </summary>
        public IPlayTrack GetItemByName(string name)
        {
            foreach (IPlayTrack item in this)
            {
                if (item.Name == name)
                {
                    return item;
                }
            }
            return null;
        }
        public IPlayTrack GetItemByPlayOrder(int index)
        {
            throw new NotSupportedException();
        }
        /// <summary>
        /// Unlike enumeration, the getter returns the raw list element converted with as, so it
        /// yields null when that element is not itself an IPlayTrack. Assignment through the
        /// indexer always throws.
        /// </summary>
        public IPlayTrack this[int index]
        {
            get { return list[index] as IPlayTrack; }
            set { throw new NotSupportedException(); }
        }
        public int Count
        {
            get { return list.Count; }
        }
    }

    public class MusicResNode : ResNode, IMusicNode, IResNode
    {
        private IPlaylist playlist;
        private MusicPage musicResPage;
        private MusicMainPage musicMainPage;
        private bool newCreatePlaylist = false;
        private View listView = View.Details;
        private IMobileDevice device;
        private IContainer components;
        private WUL.Ctrls.GEdit gEdit1;
        public MusicResNode()
        {
            InitializeComponent();
            CancelMode += new EventHandler(MusicResNode_CancelMode);            
        }

        /// <summary>
        /// Empty handler subscribed by the parameterless constructor.
        /// </summary>
        void MusicResNode_CancelMode(object sender, EventArgs e)
        {
        }
        protected override void OnCancelMode(EventArgs e)
        {
            base.OnCancelMode(e);
        }
        /// <summary>
        /// Fields set here are needed by label editing: musicMainPage supplies the device and
        /// platform choice, and playList may be null for a node whose playlist is not created yet.
        /// </summary>
        public MusicResNode(MusicMainPage musicMainPage, string text, string iconSkinName, MediaCategoryType playlistType, IPlaylist playList, IMobileDevice device = null)
            : base(text, iconSkinName)
        {
            InitializeComponent();
            this.device = device;
            MusicPLType = playlistType;
            playlist = playList;
            this.musicMainPage = musicMainPage;
        }

        protected override void OnMouseDoubleClick(MouseEventArgs e)
        {
            base.OnMouseDoubleClick(e);
            // Renaming by double-click is offered only for an existing playlist that is not smart;
            // a node without a playlist does not start editing here.
            if (playlist != null && !playlist.IsSmart)
            {
                base.BeginEdit();
            }
        }
        protected override void OnBeforeLabelEdit(GCustomTreeNodeLabelEditEventArgs e)
        {
            base.OnBeforeLabelEdit(e);
        }
        protected override void OnPreviewKeyDown(PreviewKeyDownEventArgs e)
        {
            base.OnPreviewKeyDown(e);
        }
        protected override void OnAfterLabelEdit(GCustomTreeNodeLabelEditEventArgs e)
        {
            // Both a null and an empty label stop the edit with a message, so later steps always
            // see a non-empty label.
            if (string.IsNullOrEmpty(e.Label))
            {
                MsgBox.ShowInfo(ML.GetText("INF_PlaylistNotBeNull", "Please input the playlist name."));
                e.CancelEdit = true;
                return;
            }
            // Work is done only when there is no playlist yet or the title actually changed; an
            // unchanged title goes straight to the base handler.
            if (playlist == null || (playlist != null && e.Label != playlist.Title))
            {
                if (e.Label == null)
                {
                    e.Label = this.Text;
                    int y = 0;
                    while (CheckPlaylistHasSameName(e.Label))
                    {
                        y += 1;
                        e.Label = string.Format("{0}{1}", e.Label, y);
                    }
                    this.Text = e.Label;
                }
                else
                {
                    if (string.IsNullOrEmpty(e.Label) && device != null)
                    {
                        e.Label = CheckPlaylistName(ML.GetText("INF_NewPlayList", "New Playlist"), device.MusicManager.Playlists);
                    }
                    // The duplicate check skips this node's own playlist, so only other playlists
                    // with the same title block the edit.
                    if (CheckPlaylistHasSameName(e.Label))
                    {
                        MsgBox.ShowInfo(string.Format(ML.GetText("INF_PlaylistExists", "Playlist named {0} already exist."), e.Label));
                        e.CancelEdit = true;
                        return;
                    }
                }
                // With no playlist yet, a new one is added to the device under the edited label.
                // Otherwise the existing one is renamed inside a BeginEdit/EndEdit pair.
                if (playlist == null)
                {
                    newCreatePlaylist = true;
                    if (musicMainPage.IsApplePlatform)
                    {
                        playlist = musicMainPage.Device.MediaManager.Playlists.Add(e.Label);
                    }
                    else
                    {
                        playlist = musicMainPage.Device.MusicManager.Playlists.Add(e.Label);
                    }
                }
                else
                {
                    newCreatePlaylist = false;
                    playlist.BeginEdit();
                    playlist.Title = e.Label;
                    playlist.EndEdit();
                }
                // Saving happens only when the playlist reports a New, Modified or Deleted state.
                if (Playlist.ItemState == DataItemState.New || playlist.ItemState == DataItemState.Modified || Playlist.ItemState == DataItemState.Deleted)
                {
                    if (musicMainPage.IsApplePlatform)
                    {
                        AppleDeviceSave();
                    }
                    else
                    {
                        AndriodDeviceSave();
                    }
                }
                this.IsSelected = true;
            }
            base.OnAfterLabelEdit(e);
        }
        /// <summary>
        /// Gathers every existing title and lets Global.GenerateNewName derive a title from
        /// expectTitle using the "{0}{1}" pattern.
        /// </summary>
        public string CheckPlaylistName(string expectTitle, IPlaylists Playlists)
        {
            List<string> names = new List<string>();
            foreach (IPlaylist PL in Playlists)
            {
                names.Add(PL.Title);
            }
            return Global.GenerateNewName(expectTitle, names, "{0}{1}");
        }
        private void AppleDeviceSave()
        {
            // The transaction is opened only when the media manager supports IMobileTransaction;
            // otherwise the save runs alone, with no progress window and no completion callback.
            if (musicMainPage.Device.MediaManager is IMobileTransaction)
            {
                (musicMainPage.Device.MediaManager as IMobileTransaction).BeginTransaction();
            }
            try
            {
                // No callback is passed, because completion is reported by the commit task
                // instead.
                playlist.Save(null, null);
            }
            finally
            {
                // Committing in finally means the commit is attempted even if Save throws; the
                // exception still propagates afterwards.
                if (musicMainPage.Device.MediaManager is IMobileTransaction)
                {
                    // The commit task's completion routes to NewPlaylistCompleted, and the task is
                    // attached to the page's progress mask before ProgressChanged is subscribed.
                    IAsyncTask task = IMobileTransactionHelper.Commit(musicMainPage.Device.MediaManager as IMobileTransaction, NewPlaylistCompleted, null);
                    (ResPage as MusicPage).ShowTransferProgressWindow(true);
                    (ResPage as MusicPage).transferingMask_AsscionTask(task, true, 100);
                    task.ProgressChanged += (ResPage as MusicPage).transferingMask_TransferProgressChanged;
                    // The resource key depends on whether this edit created the playlist or
                    // renamed it.
                    string text = newCreatePlaylist ? ML.GetText("INF_CreatingPlaylist", "Saveing...") : ML.GetText("INF_SavingPlaylist", "Saveing...");
                    (ResPage as MusicPage).transferingMask_TransferContentChanged(text);
                }
            }
        }
        private void AndriodDeviceSave()
        {
            // On this path Save itself returns the task and receives the completion callback, so
            // no transaction is involved.
            IAsyncTask task = playlist.Save(NewPlaylistCompleted, null);
            (ResPage as MusicPage).ShowTransferProgressWindow(true);
            (ResPage as MusicPage).transferingMask_AsscionTask(task, true, 100);
            task.ProgressChanged += (ResPage as MusicPage).transferingMask_TransferProgressChanged;
            string text = newCreatePlaylist ? ML.GetText("INF_CreatingPlaylist", "Saveing...") : ML.GetText("INF_SavingPlaylist", "Saveing...");
            (ResPage as MusicPage).transferingMask_TransferContentChanged(text);
        }
        /// <summary>
        /// The callback may arrive off the UI thread, so its work is marshalled through SafeInvoke.
        /// Only a Normal status records the tracker event and hides the progress window; other
        /// statuses call SetActivePage with true and leave the window as it is.
        /// </summary>
        private void NewPlaylistCompleted(object sender, SyncCompletedEventArgs e)
        {
            SafeInvoke(new MethodInvoker(() =>
            {
                if (e.Status == TaskCompletedStatus.Normal)
                {
                    IxtaDor.Util.SensorsHelper.TrackerEvent("FoneM_Music_AddNewPlaylist_Done");
                    (ResPage as MusicPage).ShowTransferProgressWindow(false);
                    musicMainPage.SetActivePage(this, false);
                }
                else
                {
                    musicMainPage.SetActivePage(this, true);
                }
            }));
        }
        /// <summary>
        /// Compares against the same manager that a save would use. It scans the whole list without
        /// stopping early and skips the current playlist by reference.
        /// </summary>
        private bool CheckPlaylistHasSameName(string expectTitle)
        {
            bool exist = false;
            foreach (IPlaylist PL in (musicMainPage.IsApplePlatform ? musicMainPage.Device.MediaManager.Playlists : musicMainPage.Device.MusicManager.Playlists))
            {
                if (PL != playlist && PL.Title == expectTitle)
                    exist = true;
            }
            return exist;
        }
        protected override void OnSelectedChanged(EventArgs e)
        {
            base.OnSelectedChanged(e);
        }
        public MediaCategoryType MusicPLType { get; set; }
        public IPlaylist Playlist
        {
            get { return playlist; }
            set { playlist = value; }
        }
        /// <summary>
        /// The page is created on first access and then reused. It receives the node's current View
        /// value at that moment.
        /// </summary>
        public override IResPage ResPage
        {
            get
            {
                if (musicResPage == null)
                {
                    musicResPage = new MusicPage(this, musicMainPage, this.View);
                }
                return musicResPage;
            }
        }
        /// <summary>
        /// Once the page exists, the getter copies the page's ListView into listView, so a value
        /// set earlier is overwritten by what the page reports.
        /// </summary>
        public View View
        {
            get
            {
                if (musicResPage != null)
                {
                    listView = musicResPage.ListView;
                }
                return listView;
            }
            set { listView = value; }
        }

        /// <summary>
        /// Releases the designer container before the base node is disposed.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region 组件设计器生成的代码

        /// <summary> 
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.gEdit1 = new WUL.Ctrls.GEdit();
            ((System.ComponentModel.ISupportInitialize)(this.imgIcon)).BeginInit();
            this.SuspendLayout();
            // 
            // lblText
            // 
            this.lblText.Location = new System.Drawing.Point(41, 9);
            this.lblText.Size = new System.Drawing.Size(130, 21);
            this.lblText.Text = "";
            // 
            // lblCount
            // 
            this.lblCount.Location = new System.Drawing.Point(171, 4);
            // 
            // gEdit1
            // 
            this.gEdit1.Location = new System.Drawing.Point(-8, 4);
            this.gEdit1.Name = "gEdit1";
            this.gEdit1.Size = new System.Drawing.Size(4, 28);
            this.gEdit1.TabIndex = 1;
            this.gEdit1.TabStop = true;
            // 
            // MusicResNode
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.GControls.Add(this.gEdit1);
            this.Name = "MusicResNode";
            ((System.ComponentModel.ISupportInitialize)(this.imgIcon)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

		}
		#endregion

        #region IResNode 成员

        /// <summary>
        /// Explicit interface member that only forwards to the base node's EndEdit.
        /// </summary>
        void IResNode.EndEdit(bool isCancel)
        {
            base.EndEdit(isCancel);
        }

        #endregion



    }
}
