// Stands for a phone: the playlists and video folders of the stand-in device (playlists.json; folders under storage/).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace ZALRELIN.Device.Stubs
{
    public class PlaylistEntry : DataRecord
    {
        public string Id { get; set; }
        public string Title { get; set; }
        public MediaFolderKind Kind { get; set; }
        public bool IsSmart { get; set; }
        public List<string> Items { get; set; } = new List<string>();
    }

    public class PlaylistsJson
    {
        public List<PlaylistEntry> Playlists { get; set; } = new List<PlaylistEntry>();
    }

    /// <summary>The playlists of playlists.json.</summary>
    public class FolderPlaylists : DataItemList<IPlaylist>, IPlaylists
    {
        public const string FileName = "playlists.json";

        public FolderPlaylists(FolderStore store)
        {
            Store = store;
        }

        public FolderStore Store { get; private set; }

        protected override IList<IPlaylist> OnLoad(AsyncTask task, object userState)
        {
            return Store.Read<PlaylistsJson>(FileName).Playlists.Select(p => (IPlaylist)new FolderPlaylist(this, p, DataItemState.Normal)).ToList();
        }

        public IPlaylist Add(string title)
        {
            FolderPlaylist playlist = new FolderPlaylist(this, new PlaylistEntry { Id = FolderStore.NewId(), Title = title, Kind = MediaFolderKind.Generic }, DataItemState.New);
            Add(playlist);
            return playlist;
        }

        public IPlaylist Find(object id)
        {
            string key = Convert.ToString(id);
            return Find(p => Convert.ToString(p.Id) == key);
        }

        public IAsyncTask Save(SyncCompletedHandler completed, object userState)
        {
            return Save(completed, null, userState);
        }

        internal bool Write(PlaylistEntry entry, bool remove)
        {
            lock (Store.SyncRoot)
            {
                PlaylistsJson json = Store.Read<PlaylistsJson>(FileName);
                int i = json.Playlists.FindIndex(p => p.Id == entry.Id);
                if (i >= 0)
                    json.Playlists.RemoveAt(i);
                if (!remove)
                    json.Playlists.Insert(i < 0 ? json.Playlists.Count : i, entry);
                Store.Write(FileName, json);
            }
            return true;
        }
    }

    public class FolderPlaylist : DataItemBase, IPlaylist, IMobileItemSync
    {
        private readonly FolderPlaylists owner;
        private readonly FolderPlaylistItemList items;

        public FolderPlaylist(FolderPlaylists owner, PlaylistEntry entry, DataItemState state)
            : base(entry, state)
        {
            this.owner = owner;
            items = new FolderPlaylistItemList(this);
            foreach (string id in entry.Items)
                items.AddLoaded(id);
        }

        private PlaylistEntry Entry
        {
            get { return (PlaylistEntry)CurrentRecord; }
        }

        public object Id { get { return Entry.Id; } }

        public string Title
        {
            get { return Entry.Title; }
            set
            {
                if (!IsEditing)
                    SetModified();
                Entry.Title = value;
            }
        }

        public IPlaylistItemList Items { get { return items; } }

        public MediaFolderKind Kind { get { return Entry.Kind; } }

        public PlaylistType Type { get { return PlaylistType.Other; } }

        public bool IsSmart { get { return Entry.IsSmart; } }

        public byte[] SmartCriteria { get { return null; } }

        public byte[] SmartInfo { get { return null; } }

        // An entry deleted from the list (its Delete) changes the playlist, so saving the playlist writes it.
        IAsyncTask IMobileItemSync.Save(SyncItemCompletedHandler completed, object userState)
        {
            if (items.Any(i => i.ItemState == DataItemState.Deleted))
                SetModified();
            return Save(completed, userState);
        }

        protected override bool OnSave(DataItemState state)
        {
            if (state == DataItemState.Deleted)
                return owner.Write(Entry, true);
            PlaylistEntry entry = (PlaylistEntry)Entry.Clone();
            entry.Items = items.Where(i => i.ItemState != DataItemState.Deleted).Select(i => Convert.ToString(i.MediaId)).ToList();
            foreach (IPlaylistItem item in items.ToArray())
                item.AcceptChanges();
            Entry.Items = entry.Items;
            return owner.Write(entry, false);
        }
    }

    public class FolderPlaylistItem : DataItemBase, IPlaylistItem
    {
        private readonly FolderPlaylist playlist;

        public FolderPlaylistItem(FolderPlaylist playlist, PlaylistItemRecord record, DataItemState state)
            : base(record, state)
        {
            this.playlist = playlist;
        }

        public object MediaId
        {
            get { return int.Parse(((PlaylistItemRecord)CurrentRecord).MediaId); }
        }

        protected override bool OnSave(DataItemState state)
        {
            playlist.SetModified();
            return true;
        }
    }

    public class PlaylistItemRecord : DataRecord
    {
        public string MediaId { get; set; }
    }

    /// <summary>The entries of a playlist; changes are written when the playlist is saved.</summary>
    public class FolderPlaylistItemList : DataItemList<IPlaylistItem>, IPlaylistItemList
    {
        private readonly FolderPlaylist playlist;

        public FolderPlaylistItemList(FolderPlaylist playlist)
        {
            this.playlist = playlist;
        }

        internal void AddLoaded(string mediaId)
        {
            base.Add(new FolderPlaylistItem(playlist, new PlaylistItemRecord { MediaId = mediaId }, DataItemState.Normal));
        }

        public IPlaylistItem Add(object mediaId)
        {
            FolderPlaylistItem item = new FolderPlaylistItem(playlist, new PlaylistItemRecord { MediaId = Convert.ToString(mediaId) }, DataItemState.New);
            base.Add(item);
            playlist.SetModified();
            return item;
        }

        public new bool Remove(IPlaylistItem item)
        {
            if (!base.Remove(item))
                return false;
            playlist.SetModified();
            return true;
        }
    }

    /// <summary>The videos of the device, by folder.</summary>
    public class FolderVideoManager : ReadSync, IVideoManager
    {
        private readonly FolderVideoFolderList folders;

        public FolderVideoManager(FolderMediaLibrary library)
        {
            Library = library;
            folders = new FolderVideoFolderList(this);
        }

        public FolderMediaLibrary Library { get; private set; }

        public IVideoFolderList Folders { get { return folders; } }

        public int VideoCount
        {
            get { return folders.Sum(f => f.Items.Count); }
        }

        public MediaSyncMode SyncSupports { get { return MediaSyncMode.ReadWrite; } }

        public string[] SupportFileExtensions { get { return FolderMediaLibrary.VideoExtensions; } }

        public IEncodeParams EncodeParams
        {
            get { return new EncodeParams(".mp4", System.Drawing.Imaging.ImageFormat.Jpeg); }
        }

        protected override bool OnLoad(AsyncTask task, object userState)
        {
            return task.ExecuteTask(folders.Load(null, null));
        }

        public IAsyncTask Save(SyncCompletedHandler completed, object userState)
        {
            return FolderStore.Run(delegate (AsyncTask task)
            {
                bool ok = task.ExecuteTask(folders.Save(null, null, null));
                foreach (IVideoFolder folder in folders)
                    ok &= task.ExecuteTask(((FolderVideoList)folder.Items).Save(null, null, null));
                return ok;
            }, completed, userState);
        }
    }

    public class FolderVideoFolderList : DataItemList<IVideoFolder>, IVideoFolderList
    {
        private readonly FolderVideoManager manager;

        public FolderVideoFolderList(FolderVideoManager manager)
        {
            this.manager = manager;
        }

        protected override IList<IVideoFolder> OnLoad(AsyncTask task, object userState)
        {
            FolderMediaLibrary library = manager.Library;
            List<MediaEntry> videos = library.Entries().Where(e => FolderMediaLibrary.IsVideoCategory(e.Category)).ToList();
            // An Android phone's camera videos (storage/DCIM/Camera) are its Photo Videos, library.json entry or not.
            string camera = library.Store.ToLocal(library.Store.DeviceRoot.TrimEnd('/') + "/DCIM/Camera");
            if (!library.Store.IsIOS && Directory.Exists(camera))
            {
                foreach (string file in Directory.GetFiles(camera).Where(FolderMediaLibrary.IsVideoFile).OrderBy(f => f, StringComparer.Ordinal))
                {
                    string path = library.Store.ToDevice(file);
                    if (!videos.Any(e => e.Path == path))
                        videos.Add(library.EntryOf(file, library.NewMediaId(), MediaCategoryType.CameraVideo));
                }
            }
            List<IVideoFolder> list = new List<IVideoFolder>();
            foreach (IGrouping<string, MediaEntry> group in videos.GroupBy(e => e.Path.Substring(0, e.Path.LastIndexOf('/'))))
                list.Add(new FolderVideoFolder(library, group.Key, group, DataItemState.Normal));
            return list;
        }

        public IVideoFolder Find(string path)
        {
            string key = (path ?? string.Empty).TrimEnd('/');
            return Find(f => f.Path == key);
        }

        /// <summary>A new folder of videos at the device path; it is made on the device when saved or filled.</summary>
        public IVideoFolder Add(string path, MediaFolderCategory category)
        {
            FolderVideoFolder folder = new FolderVideoFolder(manager.Library, path.TrimEnd('/'), new MediaEntry[0], DataItemState.New);
            Add(folder);
            return folder;
        }
    }

    public class VideoFolderRecord : DataRecord
    {
        public string Path { get; set; }
    }

    public class FolderVideoFolder : DataItemBase, IVideoFolder
    {
        private readonly FolderMediaLibrary library;
        private readonly FolderVideoList items;

        public FolderVideoFolder(FolderMediaLibrary library, string path, IEnumerable<MediaEntry> entries, DataItemState state)
            : base(new VideoFolderRecord { Path = path }, state)
        {
            this.library = library;
            items = new FolderVideoList(this, library);
            foreach (MediaEntry entry in entries)
                items.Add(new FolderMedia(library, entry, DataItemState.Normal));
        }

        public string Path
        {
            get { return ((VideoFolderRecord)CurrentRecord).Path; }
        }

        public IVideoList Items { get { return items; } }

        protected override bool OnSave(DataItemState state)
        {
            string local = library.Store.ToLocal(Path);
            if (state == DataItemState.Deleted)
            {
                foreach (IVideo video in items.ToArray())
                    library.Remove((MediaEntry)video.Record);
                if (Directory.Exists(local) && Directory.GetFileSystemEntries(local).Length == 0)
                    Directory.Delete(local);
            }
            else
            {
                Directory.CreateDirectory(local);
            }
            return true;
        }
    }

    public class FolderVideoList : DataItemList<IVideo>, IVideoList
    {
        private readonly FolderVideoFolder folder;
        private readonly FolderMediaLibrary library;

        public FolderVideoList(FolderVideoFolder folder, FolderMediaLibrary library)
        {
            this.folder = folder;
            this.library = library;
        }

        public IVideo Add(string fileName)
        {
            // A video added to a folder is a movie, as the scan of a Movies folder makes it (the Android video page lists movies).
            FolderMedia video = library.NewMedia(folder.Path + "/" + fileName, MediaCategoryType.Movie);
            Add(video);
            return video;
        }
    }
}
