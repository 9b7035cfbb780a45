// Stands for a phone: a song, video or ringtone of the stand-in device, a file under storage/ indexed in library.json.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using ZALRELIN.Device.IOS;

namespace ZALRELIN.Device.Stubs
{
    /// <summary>One entry of library.json.</summary>
    public class MediaEntry : DataRecord
    {
        public int Id { get; set; }
        public string Path { get; set; }
        public MediaCategoryType Category { get; set; }
        public string Title { get; set; }
        public string Artist { get; set; }
        public string Album { get; set; }
        public string Genre { get; set; }
        public int Year { get; set; }
        public int TrackNumber { get; set; }
        public double Duration { get; set; }
        public long Size { get; set; }
        public DateTime AddedTime { get; set; }
        public DateTime ModifiedTime { get; set; }
    }

    public class LibraryJson
    {
        public List<MediaEntry> Medias { get; set; } = new List<MediaEntry>();
    }

    /// <summary>A media file of the device; saving writes its tags and its library.json entry.</summary>
    public class FolderMedia : DataItemBase, IAudio, IVideo, IIOSMedia
    {
        private readonly FolderMediaLibrary library;
        private readonly Dictionary<MediaPropertyKind, string> properties = new Dictionary<MediaPropertyKind, string>();

        public FolderMedia(FolderMediaLibrary library, MediaEntry entry, DataItemState state)
            : base(entry, state)
        {
            this.library = library;
        }

        private MediaEntry Entry
        {
            get { return (MediaEntry)CurrentRecord; }
        }

        private void Change()
        {
            if (!IsEditing)
                SetModified();
        }

        public object Id
        {
            get { return Entry.Id; }
        }

        public string Path
        {
            get { return Entry.Path; }
        }

        public string LocalPath
        {
            get { return library.Store.ToLocal(Entry.Path); }
        }

        public string FileName
        {
            get { return UnixName(Entry.Path); }
        }

        // Without the dot: the program writes Title + "." + Extension.
        public string Extension
        {
            get { return System.IO.Path.GetExtension(FileName).TrimStart('.'); }
        }

        public string MimeType
        {
            get { return FolderMediaLibrary.IsVideoFile(FileName) ? "video/mp4" : "audio/mpeg"; }
        }

        public MediaType MediaType
        {
            get { return FolderMediaLibrary.IsVideoCategory(Entry.Category) ? MediaType.Video : MediaType.Audio; }
        }

        public MediaCategoryType Category
        {
            get { return Entry.Category; }
        }

        public long Size
        {
            get { return Entry.Size; }
        }

        public StoreMedium StoreMedium
        {
            get { return StoreMedium.Memory; }
        }

        public MediaAttributes Attributes
        {
            get { return MediaAttributes.Write | MediaAttributes.Delete; }
        }

        public string Title
        {
            get { return Entry.Title; }
            set { Change(); Entry.Title = value; }
        }

        public string Artist
        {
            get { return Entry.Artist; }
            set { Change(); Entry.Artist = value; }
        }

        public string Album
        {
            get { return Entry.Album; }
            set { Change(); Entry.Album = value; }
        }

        public string Genre
        {
            get { return Entry.Genre; }
            set { Change(); Entry.Genre = value; }
        }

        public int Year
        {
            get { return Entry.Year; }
            set { Change(); Entry.Year = value; }
        }

        public int TrackNumber
        {
            get { return Entry.TrackNumber; }
            set { Change(); Entry.TrackNumber = value; }
        }

        public double Duration
        {
            get { return Entry.Duration; }
        }

        public DateTime AddedTime
        {
            get { return Entry.AddedTime; }
        }

        public DateTime ModifiedTime
        {
            get { return Entry.ModifiedTime; }
        }

        public RecoveryDataItemState RecoveryState
        {
            get { return RecoveryDataItemState.None; }
        }

        public void Recover()
        {
        }

        // The iPhone library fields; the folder keeps only the tags above.
        public IDictionary<MediaPropertyKind, string> Properties { get { return properties; } }
        public int DiscNumber { get { return 0; } }
        public int DiscCount { get { return 0; } }
        public int MediaKind { get { return MediaType == MediaType.Video ? 2 : 1; } }
        public string AlbumArtist { get { return Entry.Artist; } }
        public string Composer { get { return string.Empty; } }
        public bool Compilation { get { return false; } }
        public DateTime LastPlayDate { get { return DateTime.MinValue; } }
        public DateTime LastSkipDate { get { return DateTime.MinValue; } }
        public DateTime PurchasedDate { get { return DateTime.MinValue; } }
        public DateTime ReleasedDate { get { return DateTime.MinValue; } }
        public int PlayCountUser { get { return 0; } }
        public int PlayCountRecent { get { return 0; } }
        public int SkipCountUser { get { return 0; } }
        public int SkipCountRecent { get { return 0; } }
        public int Rating { get { return 0; } }
        public int AlbumRating { get { return 0; } }
        public int Bitrate { get { return 0; } }
        public int SampleRate { get { return 0; } }
        public int Volume { get { return 0; } }
        public int BPM { get { return 0; } }
        public int Season { get { return 0; } }
        public int EpisodeNumber { get { return 0; } }
        public SyncSource Source { get { return SyncSource.Local; } }

        public bool HasArtwork
        {
            get { return File.Exists(LocalPath) && FolderMediaLibrary.ReadArtwork(LocalPath) != null; }
        }

        public Stream Open(FileStreamAccess mode, FileOptions options)
        {
            if (mode == FileStreamAccess.Read)
                return File.OpenRead(LocalPath);
            return new FileStream(LocalPath, FileMode.OpenOrCreate, FileAccess.ReadWrite);
        }

        public IAsyncTask Get(IFileConsumer storage, SyncCompletedHandler completed, object userState)
        {
            return FolderStore.Run(delegate (AsyncTask task)
            {
                using (Stream from = File.OpenRead(LocalPath))
                {
                    Stream to = storage.OpenWrite();
                    FolderStore.Copy(from, to, from.Length, task);
                    storage.Close(to);
                }
                return true;
            }, completed, userState);
        }

        /// <summary>
        /// Copies the content to the device and records the item: the phone's library has it once this reports (a page
        /// reads the lists again then), its save is held by an open transaction, whose commit waits for the copy (a
        /// caller takes what reported as done by the commit's end, e.g. to link the new songs to a playlist).
        /// </summary>
        public IAsyncTask Put(IFileProvider source, SyncCompletedHandler completed, object userState)
        {
            IAsyncTask put = FolderStore.Run(delegate (AsyncTask task)
            {
                Directory.CreateDirectory(System.IO.Path.GetDirectoryName(LocalPath));
                using (Stream from = source.OpenRead())
                using (Stream to = File.Create(LocalPath))
                    FolderStore.Copy(from, to, source.Length, task);
                library.FillFromFile(Entry);
                library.Write(Entry);
                if (ItemState == DataItemState.Normal)
                    SetModified();
                return task.ExecuteTask(Save(null, null));
            }, completed, userState);
            if (Owner != null && Owner.Transaction != null)
                Owner.Transaction.Hold(put);
            return put;
        }

        public IAsyncTask GetThumbnail(IFileConsumer storage, Size resolution, SyncCompletedHandler completed, object userState)
        {
            return FolderStore.Run(delegate (AsyncTask task)
            {
                byte[] art = FolderMediaLibrary.ReadArtwork(LocalPath);
                if (art == null)
                    return false;
                using (Image image = Image.FromStream(new MemoryStream(art)))
                using (Bitmap thumb = new Bitmap(image, resolution.IsEmpty ? image.Size : resolution))
                {
                    Stream to = storage.OpenWrite();
                    thumb.Save(to, System.Drawing.Imaging.ImageFormat.Png);
                    storage.Close(to);
                }
                return true;
            }, completed, userState);
        }

        public IAsyncTask SetThumbnail(IFileProvider source, SyncCompletedHandler completed, object userState)
        {
            return FolderStore.Run(delegate (AsyncTask task)
            {
                using (Stream from = source.OpenRead())
                {
                    MemoryStream data = new MemoryStream();
                    from.CopyTo(data);
                    FolderMediaLibrary.WriteArtwork(LocalPath, data.ToArray());
                }
                return true;
            }, completed, userState);
        }

        protected override bool OnSave(DataItemState state)
        {
            Entry.ModifiedTime = DateTime.Now;
            if (state == DataItemState.Deleted)
                return library.Remove(Entry);
            if (state == DataItemState.New)
            {
                if (!File.Exists(LocalPath))
                    return false;
                Entry.AddedTime = DateTime.Now;
            }
            return library.Write(Entry);
        }

        internal static string UnixName(string path)
        {
            int i = (path ?? string.Empty).LastIndexOf('/');
            return i < 0 ? path : path.Substring(i + 1);
        }
    }
}
