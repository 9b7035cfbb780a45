// Stands for a phone: the media library of the stand-in device (library.json over the files in storage/, tags through TagLibSharp).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace ZALRELIN.Device.Stubs
{
    /// <summary>library.json: the index of the device's songs, videos and ringtones.</summary>
    public class FolderMediaLibrary
    {
        public static readonly string[] AudioExtensions = { "mp3", "m4a", "aac", "wav", "flac", "ogg", "wma" };
        public static readonly string[] VideoExtensions = { "mp4", "m4v", "mov", "3gp", "avi", "mkv" };

        private const string FileName = "library.json";
        private int lastId;

        public FolderMediaLibrary(FolderStore store)
        {
            Store = store;
        }

        public FolderStore Store { get; private set; }

        /// <summary>The extension without the dot, lower case: the form of the extension lists.</summary>
        public static string Extension(string name)
        {
            return Path.GetExtension(name ?? string.Empty).TrimStart('.').ToLowerInvariant();
        }

        public static bool IsVideoFile(string name)
        {
            return VideoExtensions.Contains(Extension(name));
        }

        public static bool IsMediaFile(string name)
        {
            string ext = Extension(name);
            return AudioExtensions.Contains(ext) || VideoExtensions.Contains(ext);
        }

        public static bool IsVideoCategory(MediaCategoryType category)
        {
            switch (category)
            {
                case MediaCategoryType.Movie:
                case MediaCategoryType.TVShow:
                case MediaCategoryType.MusicVideo:
                case MediaCategoryType.HomeVideo:
                case MediaCategoryType.CameraVideo:
                case MediaCategoryType.Video:
                    return true;
            }
            return false;
        }

        /// <summary>The entries of library.json; built by scanning the media folders when the file is missing.</summary>
        public List<MediaEntry> Entries()
        {
            lock (Store.SyncRoot)
            {
                if (!File.Exists(Store.LocalPath(FileName)))
                    Store.Write(FileName, new LibraryJson { Medias = Scan() });
                return Store.Read<LibraryJson>(FileName).Medias;
            }
        }

        private List<MediaEntry> Scan()
        {
            List<MediaEntry> list = new List<MediaEntry>();
            string[][] folders = Store.IsIOS
                ? new[] { new[] { "iTunes_Control/Music", "Music" } }
                : new[] { new[] { "Music", "Music" }, new[] { "Movies", "Movie" }, new[] { "Ringtones", "Ringtone" }, new[] { "Podcasts", "Podcast" } };
            foreach (string[] folder in folders)
            {
                string dir = Store.ToLocal(Store.DeviceRoot.TrimEnd('/') + "/" + folder[0]);
                if (!Directory.Exists(dir))
                    continue;
                foreach (string file in Directory.GetFiles(dir, "*", SearchOption.AllDirectories).OrderBy(f => f, StringComparer.Ordinal))
                {
                    if (!IsMediaFile(file))
                        continue;
                    MediaCategoryType category = (MediaCategoryType)Enum.Parse(typeof(MediaCategoryType), folder[1]);
                    if (IsVideoFile(file) && !IsVideoCategory(category))
                        category = MediaCategoryType.Movie;
                    list.Add(EntryOf(file, list.Count + 1, category));
                }
            }
            return list;
        }

        /// <summary>An entry for a media file found on the phone: its times are the file's, the rest is filled from it.</summary>
        internal MediaEntry EntryOf(string file, int id, MediaCategoryType category)
        {
            MediaEntry entry = new MediaEntry { Id = id, Path = Store.ToDevice(file), Category = category, AddedTime = File.GetLastWriteTime(file), ModifiedTime = File.GetLastWriteTime(file) };
            FillFromFile(entry);
            return entry;
        }

        /// <summary>
        /// Whether the iOS media database (storage/iTunes_Control/iTunes/MediaLibrary.sqlitedb) is there but holds no
        /// SQLite database; without one the library is library.json alone.
        /// </summary>
        public bool IsDatabaseDamaged()
        {
            string path = Store.ToLocal("/iTunes_Control/iTunes/MediaLibrary.sqlitedb");
            if (!Store.IsIOS || !File.Exists(path))
                return false;
            byte[] header = new byte[16];
            using (FileStream file = File.OpenRead(path))
                return file.Length > 0 && (file.Read(header, 0, header.Length) < header.Length || System.Text.Encoding.ASCII.GetString(header) != "SQLite format 3\0");
        }

        /// <summary>Takes size, duration and the tags the entry lacks from the file (an .m4r read as the MPEG-4 audio it is).</summary>
        public void FillFromFile(MediaEntry entry)
        {
            string local = Store.ToLocal(entry.Path);
            entry.Size = new FileInfo(local).Length;
            try
            {
                string mime = string.Equals(Path.GetExtension(local), ".m4r", StringComparison.OrdinalIgnoreCase) ? "taglib/m4a" : null;
                using (TagLib.File file = TagLib.File.Create(local, mime, TagLib.ReadStyle.Average))
                {
                    entry.Duration = file.Properties.Duration.TotalSeconds;
                    if (string.IsNullOrEmpty(entry.Title))
                        entry.Title = file.Tag.Title;
                    if (string.IsNullOrEmpty(entry.Artist))
                        entry.Artist = file.Tag.FirstPerformer;
                    if (string.IsNullOrEmpty(entry.Album))
                        entry.Album = file.Tag.Album;
                    if (string.IsNullOrEmpty(entry.Genre))
                        entry.Genre = file.Tag.FirstGenre;
                    if (entry.Year == 0)
                        entry.Year = (int)file.Tag.Year;
                    if (entry.TrackNumber == 0)
                        entry.TrackNumber = (int)file.Tag.Track;
                }
            }
            catch (TagLib.UnsupportedFormatException)
            {
            }
            catch (TagLib.CorruptFileException)
            {
            }
            if (string.IsNullOrEmpty(entry.Title))
                entry.Title = Path.GetFileNameWithoutExtension(local);
        }

        /// <summary>Writes the entry's tags into its file and the entry into library.json.</summary>
        public bool Write(MediaEntry entry)
        {
            string local = Store.ToLocal(entry.Path);
            if (!File.Exists(local))
                return false;
            try
            {
                lock (TagLock)
                using (TagLib.File file = TagLib.File.Create(local))
                {
                    file.Tag.Title = entry.Title;
                    file.Tag.Performers = string.IsNullOrEmpty(entry.Artist) ? new string[0] : new[] { entry.Artist };
                    file.Tag.Album = entry.Album;
                    file.Tag.Genres = string.IsNullOrEmpty(entry.Genre) ? new string[0] : new[] { entry.Genre };
                    file.Tag.Year = (uint)Math.Max(entry.Year, 0);
                    file.Tag.Track = (uint)Math.Max(entry.TrackNumber, 0);
                    file.Save();
                }
            }
            catch (TagLib.UnsupportedFormatException)
            {
            }
            entry.Size = new FileInfo(local).Length;
            lock (Store.SyncRoot)
            {
                List<MediaEntry> entries = Entries();
                int i = entries.FindIndex(e => e.Id == entry.Id);
                if (i < 0)
                    entries.Add(entry);
                else
                    entries[i] = entry;
                Store.Write(FileName, new LibraryJson { Medias = entries });
            }
            return true;
        }

        /// <summary>Deletes the file and its entry, and takes it out of the playlists.</summary>
        public bool Remove(MediaEntry entry)
        {
            string local = Store.ToLocal(entry.Path);
            if (File.Exists(local))
                File.Delete(local);
            lock (Store.SyncRoot)
            {
                List<MediaEntry> entries = Entries();
                entries.RemoveAll(e => e.Id == entry.Id);
                Store.Write(FileName, new LibraryJson { Medias = entries });
                PlaylistsJson playlists = Store.Read<PlaylistsJson>(FolderPlaylists.FileName);
                foreach (PlaylistEntry playlist in playlists.Playlists)
                    playlist.Items.Remove(entry.Id.ToString());
                Store.Write(FolderPlaylists.FileName, playlists);
            }
            return true;
        }

        /// <summary>A number no library entry and no new item has yet (media ids are ints, as the player reads them).</summary>
        internal int NewMediaId()
        {
            lock (Store.SyncRoot)
            {
                lastId = Math.Max(lastId, Entries().Select(e => e.Id).DefaultIfEmpty(0).Max()) + 1;
                return lastId;
            }
        }

        /// <summary>A new item for a file to be sent to the device path; Put fills and records it.</summary>
        public FolderMedia NewMedia(string devicePath, MediaCategoryType category)
        {
            string dir = Path.GetDirectoryName(Store.ToLocal(devicePath));
            string name = FolderStore.FreeFileName(dir, FolderMedia.UnixName(devicePath));
            string path = devicePath.Substring(0, devicePath.LastIndexOf('/') + 1) + name;
            if (category == MediaCategoryType.Auto || category == MediaCategoryType.None)
                category = IsVideoFile(name) ? MediaCategoryType.Movie : MediaCategoryType.Music;
            MediaEntry entry = new MediaEntry { Id = NewMediaId(), Path = path, Category = category, AddedTime = DateTime.Now };
            return new FolderMedia(this, entry, DataItemState.New);
        }

        /// <summary>Where a file of this category goes when only its name is given.</summary>
        public string DefaultPath(string fileName, MediaCategoryType category)
        {
            if (fileName.StartsWith("/", StringComparison.Ordinal))
                return fileName;
            string folder;
            if (Store.IsIOS)
                folder = IsVideoCategory(category) || IsVideoFile(fileName) ? "iTunes_Control/Music/F01" : "iTunes_Control/Music/F00";
            else if (category == MediaCategoryType.Ringtone)
                folder = "Ringtones";
            else
                folder = IsVideoCategory(category) || IsVideoFile(fileName) ? "Movies" : "Music";
            return Store.DeviceRoot.TrimEnd('/') + "/" + folder + "/" + fileName;
        }

        internal static byte[] ReadArtwork(string local)
        {
            try
            {
                using (TagLib.File file = TagLib.File.Create(local))
                    return file.Tag.Pictures.Length > 0 ? file.Tag.Pictures[0].Data.Data : null;
            }
            catch (TagLib.UnsupportedFormatException)
            {
                return null;
            }
        }

        // Tag and artwork writes of a file may come from two tasks at once (a tag edit saves both): one at a time.
        private static readonly object TagLock = new object();

        internal static void WriteArtwork(string local, byte[] data)
        {
            lock (TagLock)
            using (TagLib.File file = TagLib.File.Create(local))
            {
                file.Tag.Pictures = new TagLib.IPicture[] { new TagLib.Picture(new TagLib.ByteVector(data)) };
                file.Save();
            }
        }
    }

    /// <summary>A list of the library that holds the items of some kinds.</summary>
    public interface IFolderMediaList
    {
        IEnumerable<FolderMedia> Items { get; }

        /// <summary>Takes the item when it is of the list's kinds (always when taken through this list itself).</summary>
        void Join(FolderMedia media, bool always);

        void Leave(IDataItem media);
    }

    /// <summary>
    /// The items of library.json that match a filter. The lists of one library (its group) are one library: the first
    /// reads library.json and the others take its items of their kinds, and an item added to or gone from one list is
    /// in or out of each list that holds its kind at once.
    /// </summary>
    public class FolderMediaList<T> : DataItemList<T>, IFolderMediaList, IDataItemListInternal where T : class, IPlayableMedia
    {
        private readonly Func<MediaEntry, bool> filter;
        private readonly List<IFolderMediaList> group;

        public FolderMediaList(FolderMediaLibrary library, MobileTransaction transaction, Func<MediaEntry, bool> filter, List<IFolderMediaList> group)
            : base(transaction)
        {
            Library = library;
            this.filter = filter;
            this.group = group;
            group.Add(this);
        }

        public FolderMediaLibrary Library { get; private set; }

        public IEnumerable<FolderMedia> Items
        {
            get { return ToArray().Cast<FolderMedia>(); }
        }

        protected override IList<T> OnLoad(AsyncTask task, object userState)
        {
            if (group[0] != this)
                return group[0].Items.Where(m => filter((MediaEntry)m.Record)).Cast<T>().ToList();
            return Library.Entries().Where(filter).Select(e => (T)(object)new FolderMedia(Library, e, DataItemState.Normal)).ToList();
        }

        protected T AddNew(string path, MediaCategoryType category)
        {
            FolderMedia media = Library.NewMedia(Library.DefaultPath(path, category), category);
            foreach (IFolderMediaList list in group)
                list.Join(media, list == this);
            return (T)(object)media;
        }

        public void Join(FolderMedia media, bool always)
        {
            if ((always || filter((MediaEntry)media.Record)) && !Contains((T)(object)media))
                Add((T)(object)media);
        }

        public void Leave(IDataItem media)
        {
            T item = media as T;
            if (item != null)
                base.Remove(item);
        }

        public new bool Remove(T item)
        {
            bool removed = Contains(item);
            foreach (IFolderMediaList list in group)
                list.Leave(item);
            return removed;
        }

        void IDataItemListInternal.OnItemRemoved(IDataItem item)
        {
            foreach (IFolderMediaList list in group)
                list.Leave(item);
        }

        public T Find(object id)
        {
            string key = Convert.ToString(id);
            return Find(m => Convert.ToString(m.Id) == key);
        }
    }

    public class FolderPlayableMediaList : FolderMediaList<IPlayableMedia>, ILibaryPlayableMediaList
    {
        public FolderPlayableMediaList(FolderMediaLibrary library, MobileTransaction transaction, Func<MediaEntry, bool> filter, List<IFolderMediaList> group)
            : base(library, transaction, filter, group)
        {
        }

        public IPlayableMedia Add(string path, MediaCategoryType category)
        {
            return AddNew(path, category);
        }
    }

    public class FolderRingtoneList : FolderMediaList<IPlayableMedia>, IRingtoneList
    {
        public FolderRingtoneList(FolderMediaLibrary library, MobileTransaction transaction, List<IFolderMediaList> group)
            : base(library, transaction, e => e.Category == MediaCategoryType.Ringtone, group)
        {
        }

        /// <summary>A ringtone for the local sound file, sent to the Ringtones folder by Put.</summary>
        public IPlayableMedia Add(string path)
        {
            return AddNew(Path.GetFileName(path), MediaCategoryType.Ringtone);
        }
    }

    public class FolderAudioList : FolderMediaList<IAudio>, IAudioList
    {
        // Every sound, ringtones too: the program looks up the songs of the Ringtones playlist here (an Android phone).
        public FolderAudioList(FolderMediaLibrary library, MobileTransaction transaction, List<IFolderMediaList> group)
            : base(library, transaction, e => !FolderMediaLibrary.IsVideoCategory(e.Category), group)
        {
        }

        public IAudio Add(string path, MediaCategoryType category)
        {
            return AddNew(path, category);
        }

        public IAudio Add(string path)
        {
            return AddNew(path, MediaCategoryType.Music);
        }
    }

    public class FolderMediaCategory : IMediaCategory
    {
        public FolderMediaCategory(MediaCategoryType type)
        {
            CategoryType = type;
        }

        public MediaCategoryType CategoryType { get; private set; }

        private static readonly Dictionary<MediaCategoryType, string> Titles = new Dictionary<MediaCategoryType, string>
        {
            { MediaCategoryType.Music, "Music" }, { MediaCategoryType.Podcast, "Podcasts" }, { MediaCategoryType.Movie, "Movies" },
            { MediaCategoryType.TVShow, "TV Shows" }, { MediaCategoryType.MusicVideo, "Music Videos" }, { MediaCategoryType.HomeVideo, "Home Videos" },
            { MediaCategoryType.CameraVideo, "Camera Videos" }, { MediaCategoryType.iTunesU, "iTunes U" }, { MediaCategoryType.AudioBook, "Audiobooks" },
            { MediaCategoryType.Ringtone, "Ringtones" }, { MediaCategoryType.Recording, "Voice Memos" }, { MediaCategoryType.Video, "Videos" }
        };

        /// <summary>The category's plain name, as the music tree shows it.</summary>
        public string Title
        {
            get { string title; return Titles.TryGetValue(CategoryType, out title) ? title : CategoryType.ToString(); }
        }
    }

    public class FolderMediaCategoryList : List<IMediaCategory>, IMediaCategoryList
    {
    }

    /// <summary>The whole media library (the iPhone view): songs, videos, ringtones and playlists.</summary>
    public class FolderMediaLibManager : ReadSync, IMediaLibManager, IMusicManager, IRingtoneManager, IMobileTransaction
    {
        private readonly MobileTransaction transaction = new MobileTransaction();
        private readonly FolderPlayableMediaList medias;
        private readonly FolderAudioList musics;
        private readonly FolderRingtoneList ringtones;
        private readonly FolderPlaylists playlists;

        public FolderMediaLibManager(FolderMediaLibrary library)
        {
            Library = library;
            // Medias first: the group's first list reads library.json for all.
            List<IFolderMediaList> group = new List<IFolderMediaList>();
            medias = new FolderPlayableMediaList(library, transaction, e => true, group);
            musics = new FolderAudioList(library, transaction, group);
            ringtones = new FolderRingtoneList(library, transaction, group);
            playlists = new FolderPlaylists(library.Store);
        }

        public FolderMediaLibrary Library { get; private set; }

        public ILibaryPlayableMediaList Medias { get { return medias; } }

        public IAudioList Musics { get { return musics; } }

        public IRingtoneList Ringtones { get { return ringtones; } }

        public IPlaylists Playlists { get { return playlists; } }

        // The categories the device holds, as its library has them (read before any load, e.g. by the video page).
        public IMediaCategoryList Categories
        {
            get
            {
                FolderMediaCategoryList categories = new FolderMediaCategoryList();
                foreach (MediaCategoryType type in Library.Entries().Select(e => e.Category).Distinct())
                    categories.Add(new FolderMediaCategory(type));
                return categories;
            }
        }

        public MediaSyncMode SyncSupports { get { return MediaSyncMode.ReadWrite; } }

        public string[] SupportFileExtensions
        {
            get { return FolderMediaLibrary.AudioExtensions.Concat(FolderMediaLibrary.VideoExtensions).ToArray(); }
        }

        public IEncodeParams EncodeParams
        {
            get { return GetEncodeParams(MediaType.Audio, MediaCategoryType.Music); }
        }

        public IEncodeParams GetEncodeParams(MediaType mediaType, MediaCategoryType category)
        {
            return new EncodeParams(mediaType == MediaType.Video || FolderMediaLibrary.IsVideoCategory(category) ? ".mp4" : ".mp3", System.Drawing.Imaging.ImageFormat.Jpeg);
        }

        /// <summary>Fails with error -20 (iTunes can't read the music) while the phone's media database is not a database.</summary>
        protected override bool OnLoad(AsyncTask task, object userState)
        {
            if (Library.IsDatabaseDamaged())
            {
                task.ErrorCode = -20;
                return false;
            }
            return task.ExecuteTask(medias.Load(null, null)) && task.ExecuteTask(musics.Load(null, null))
                && task.ExecuteTask(ringtones.Load(null, null)) && task.ExecuteTask(playlists.Load(null, null));
        }

        public IAsyncTask Save(SyncCompletedHandler completed, object userState)
        {
            return FolderStore.Run(delegate (AsyncTask task)
            {
                return task.ExecuteTask(medias.Save(null, null, null)) && task.ExecuteTask(musics.Save(null, null, null))
                    && task.ExecuteTask(playlists.Save(null, null));
            }, completed, userState);
        }

        public bool BeginTransaction()
        {
            return transaction.BeginTransaction();
        }

        public IAsyncTask Commit(SyncCompletedHandler completed, object userState)
        {
            return transaction.Commit(completed, userState);
        }

        public int BatchCount
        {
            get { return transaction.BatchCount; }
        }
    }
}
