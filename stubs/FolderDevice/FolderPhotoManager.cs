// Stands for a phone: the photos of the stand-in device: the camera folder (storage/DCIM/...), albums (storage/Pictures/<album>) and favorites (favorites.json).
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;

namespace ZALRELIN.Device.Stubs
{
    public class PhotoRecord : DataRecord
    {
        public string Path { get; set; }
        public string Title { get; set; }
        public MediaType MediaType { get; set; }
        public long Size { get; set; }
        public DateTime AddedTime { get; set; }
        public DateTime ModifiedTime { get; set; }
    }

    public class FavoriteFolderEntry
    {
        public string Id { get; set; }
        public string Title { get; set; }
        public FavoriteSubClass SubClass { get; set; }
        public List<string> Items { get; set; } = new List<string>();
    }

    public class FavoritesJson
    {
        public List<FavoriteFolderEntry> Folders { get; set; } = new List<FavoriteFolderEntry>();
    }

    /// <summary>The photos and albums of the device folder.</summary>
    public class FolderPhotoManager : ReadSync, IIOSPhotoManager
    {
        public const string FavoritesFile = "favorites.json";
        public static readonly string[] PhotoExtensions = { "jpg", "jpeg", "png", "gif", "bmp", "heic" };

        private readonly FolderPhotoFolderList folders;
        private readonly FolderFavoriteFolderList favorites;
        private readonly Dictionary<string, int> photoIds = new Dictionary<string, int>();

        public FolderPhotoManager(FolderStore store)
        {
            Store = store;
            folders = new FolderPhotoFolderList(this);
            favorites = new FolderFavoriteFolderList(this);
        }

        public FolderStore Store { get; private set; }

        public string CameraPath
        {
            get { return Store.DeviceRoot.TrimEnd('/') + (Store.IsIOS ? "/DCIM/100APPLE" : "/DCIM/Camera"); }
        }

        public string AlbumsPath
        {
            get { return Store.DeviceRoot.TrimEnd('/') + "/Pictures"; }
        }

        /// <summary>An iPhone's library folder ("All Photos"): the photos put on it that are not camera shots.</summary>
        public string LibraryPath
        {
            get { return Store.DeviceRoot.TrimEnd('/') + "/Photos/All Photos"; }
        }

        public IPhotoFolderList Folders { get { return folders; } }

        public IFavoriteFolderList FavoriteFolders { get { return favorites; } }

        public int PhotoCount
        {
            get { return folders.Where(f => f.Category != MediaFolderCategory.SimilarPhoto).Sum(f => f.Items.Count); }
        }

        // Only an iPhone has favorite folders (albums listing photos of its library folder); an Android phone has plain folders.
        public MediaCapacitabilities Capacitabilities
        {
            get { return Store.IsIOS ? MediaCapacitabilities.FavoritesFolder : MediaCapacitabilities.None; }
        }

        public IEncodeParams EncodeParams
        {
            get { return new EncodeParams(".jpg", System.Drawing.Imaging.ImageFormat.Jpeg); }
        }

        public string[] SupportFileExtensions
        {
            get { return PhotoExtensions.Concat(FolderMediaLibrary.VideoExtensions).ToArray(); }
        }

        public bool IsSupportFile(string fileName)
        {
            return SupportFileExtensions.Contains(FolderMediaLibrary.Extension(fileName));
        }

        public IAsyncTask Load(SyncLoadKind kind, SyncCompletedHandler completed, object userState)
        {
            return Load(completed, userState);
        }

        protected override bool OnLoad(AsyncTask task, object userState)
        {
            return task.ExecuteTask(folders.Load(null, null)) && task.ExecuteTask(favorites.Load(null, null));
        }

        public IAsyncTask Save(SyncCompletedHandler completed, object userState)
        {
            return FolderStore.Run(delegate (AsyncTask t)
            {
                bool ok = t.ExecuteTask(folders.Save(null, null, null));
                foreach (IPhotoFolder folder in folders.ToArray())
                    ok &= t.ExecuteTask(((FolderPhotoItemList)folder.Items).Save(null, null, null));
                return ok & t.ExecuteTask(favorites.Save(null, null, null));
            }, completed, userState);
        }

        /// <summary>An iPhone's similar-photos folder: filled by GetSimilarPhotoSearchTask.</summary>
        public string SimilarPath
        {
            get { return Store.DeviceRoot.TrimEnd('/') + "/Photos/SimilarPhotos"; }
        }

        /// <summary>The photos the last search found, each group under one SimilarID.</summary>
        internal List<IPhoto> SimilarPhotos { get; private set; } = new List<IPhoto>();

        /// <summary>
        /// Looks-alike search over the pictures of the other folders: two pictures of the same size whose
        /// 64-bit average hashes (8x8 grey) differ in at most param.MaxDistance bits and whose 8x8 grey
        /// pixels differ by at most 8 of 255 on average are one group.
        /// </summary>
        public IAsyncTask GetSimilarPhotoSearchTask(PhotoParam param)
        {
            return FolderStore.Run(delegate (AsyncTask t)
            {
                List<Tuple<IPhoto, Size, double[]>> pictures = new List<Tuple<IPhoto, Size, double[]>>();
                foreach (IPhotoFolder folder in folders.Where(f => f.Category != MediaFolderCategory.SimilarPhoto).ToArray())
                {
                    foreach (IPhoto photo in folder.Items.ToArray())
                    {
                        if (photo.MediaType == MediaType.Video)
                            continue;
                        try
                        {
                            using (Bitmap image = new Bitmap(Store.ToLocal(photo.Path)))
                                pictures.Add(Tuple.Create(photo, image.Size, Grey8x8(image)));
                        }
                        catch (ArgumentException)
                        {
                            // not a picture System.Drawing can read
                        }
                    }
                }
                List<IPhoto> found = new List<IPhoto>();
                bool[] grouped = new bool[pictures.Count];
                int group = 0;
                for (int i = 0; i < pictures.Count; i++)
                {
                    if (grouped[i])
                        continue;
                    List<int> members = new List<int> { i };
                    for (int j = i + 1; j < pictures.Count; j++)
                    {
                        if (!grouped[j] && pictures[j].Item2 == pictures[i].Item2 && Similar(pictures[i].Item3, pictures[j].Item3, param.MaxDistance))
                            members.Add(j);
                    }
                    if (members.Count < 2)
                        continue;
                    foreach (int m in members)
                    {
                        grouped[m] = true;
                        FolderPhoto photo = (FolderPhoto)pictures[m].Item1;
                        photo.SimilarID = group;
                        found.Add(photo);
                    }
                    group++;
                }
                SimilarPhotos = found;
                IPhotoFolder similar = folders.Find(f => f.Category == MediaFolderCategory.SimilarPhoto);
                return similar == null || t.ExecuteTask(((FolderPhotoAlbum)similar).LoadItems());
            }, null, null);
        }

        /// <summary>The picture scaled to 8x8, as grey values.</summary>
        private static double[] Grey8x8(Bitmap image)
        {
            double[] grey = new double[64];
            using (Bitmap small = new Bitmap(image, new Size(8, 8)))
            {
                for (int i = 0; i < 64; i++)
                {
                    Color c = small.GetPixel(i % 8, i / 8);
                    grey[i] = 0.299 * c.R + 0.587 * c.G + 0.114 * c.B;
                }
            }
            return grey;
        }

        /// <summary>One bit per cell: set where the cell is brighter than the mean.</summary>
        private static ulong AverageHash(double[] grey)
        {
            double mean = grey.Average();
            ulong hash = 0;
            for (int i = 0; i < 64; i++)
            {
                if (grey[i] > mean)
                    hash |= 1UL << i;
            }
            return hash;
        }

        private static bool Similar(double[] a, double[] b, int maxDistance)
        {
            return BitCount(AverageHash(a) ^ AverageHash(b)) <= maxDistance && a.Zip(b, (x, y) => Math.Abs(x - y)).Average() <= 8;
        }

        private static int BitCount(ulong bits)
        {
            int count = 0;
            for (; bits != 0; bits &= bits - 1)
                count++;
            return count;
        }

        /// <summary>The number of the photo at the device path (009 reads photo ids as ints); numbered as first seen.</summary>
        internal int PhotoId(string path)
        {
            lock (photoIds)
            {
                int id;
                if (!photoIds.TryGetValue(path, out id))
                    photoIds[path] = id = photoIds.Count + 1;
                return id;
            }
        }

        /// <summary>A renamed photo keeps its number.</summary>
        internal void MovePhotoId(string from, string to)
        {
            int id = PhotoId(from);
            lock (photoIds)
                photoIds[to] = id;
        }

        /// <summary>The device path of the photo with the number, or null.</summary>
        internal string PhotoPath(object id)
        {
            lock (photoIds)
                return photoIds.Where(p => Convert.ToString(p.Value) == Convert.ToString(id)).Select(p => p.Key).FirstOrDefault();
        }

        internal FolderPhoto LoadPhoto(string localFile)
        {
            FileInfo file = new FileInfo(localFile);
            PhotoRecord record = new PhotoRecord
            {
                Path = Store.ToDevice(localFile),
                Title = Path.GetFileNameWithoutExtension(localFile),
                MediaType = FolderMediaLibrary.IsVideoFile(localFile) ? MediaType.Video : MediaType.Image,
                Size = file.Length,
                AddedTime = file.CreationTime,
                ModifiedTime = file.LastWriteTime
            };
            return new FolderPhoto(this, record, DataItemState.Normal);
        }

        internal void RemoveFavorite(string path)
        {
            lock (Store.SyncRoot)
            {
                FavoritesJson json = Store.Read<FavoritesJson>(FavoritesFile);
                foreach (FavoriteFolderEntry folder in json.Folders)
                    folder.Items.Remove(path);
                Store.Write(FavoritesFile, json);
            }
        }
    }

    /// <summary>A photo or camera video: a file in a photo folder.</summary>
    public class FolderPhoto : DataItemBase, IIOSPhoto, ISimilarPhoto
    {
        private readonly FolderPhotoManager manager;
        // The put that records the photo, until the save sent with it.
        private IAsyncTask putting;

        public FolderPhoto(FolderPhotoManager manager, PhotoRecord record, DataItemState state)
            : base(record, state)
        {
            this.manager = manager;
        }

        private PhotoRecord Entry
        {
            get { return (PhotoRecord)CurrentRecord; }
        }

        private string LocalPath
        {
            get { return manager.Store.ToLocal(Entry.Path); }
        }

        public object Id { get { return manager.PhotoId(Entry.Path); } }

        /// <summary>The group of look-alikes the photo is in (set by the similar-photo search).</summary>
        public int SimilarID { get; internal set; }

        public string Path { get { return Entry.Path; } }

        public string FileName { get { return FolderMedia.UnixName(Entry.Path); } }

        public string Extension { get { return System.IO.Path.GetExtension(FileName).TrimStart('.'); } }

        public string MimeType
        {
            get { return MediaType == MediaType.Video ? "video/mp4" : "image/" + Extension.TrimStart('.').ToLowerInvariant().Replace("jpg", "jpeg"); }
        }

        public MediaType MediaType { get { return Entry.MediaType; } }

        public MediaCategoryType Category
        {
            get { return MediaType == MediaType.Video ? MediaCategoryType.CameraVideo : MediaCategoryType.None; }
        }

        public long Size { get { return Entry.Size; } }

        public StoreMedium StoreMedium { get { return StoreMedium.Memory; } }

        // Bit 16 (Renamable) is what 009 tests for a real photo file (AddToAlbumTask, PhotoPreviewPage).
        public MediaAttributes Attributes { get { return MediaAttributes.Write | MediaAttributes.Delete | MediaAttributes.Renamable; } }

        public PhotoOrientation Orientation { get { return PhotoOrientation.Normal; } }

        // A photo has no playing time or music tags.
        public double Duration { get { return 0; } }
        public string Artist { get { return null; } set { } }
        public string Album { get { return null; } set { } }
        public string Genre { get { return null; } set { } }
        public int Year { get { return 0; } set { } }
        public RecoveryDataItemState RecoveryState { get { return RecoveryDataItemState.None; } }

        public void Recover()
        {
        }

        public DateTime AddedTime { get { return Entry.AddedTime; } }

        public DateTime ModifiedTime { get { return Entry.ModifiedTime; } }

        /// <summary>The file name without extension; a new title renames the file when saved.</summary>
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

        public string AdjustmentPath { get { return null; } }

        public bool IsLivePhoto { get { return false; } }

        public FlagPhotoState PhotoState { get { return FlagPhotoState.None; } }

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

        public IAsyncTask Get(IFileConsumer storage, IOSPhotoFileType fileType, SyncCompletedHandler completed, object userState)
        {
            if (fileType == IOSPhotoFileType.Thumb)
                return GetThumbnail(storage, new Size(120, 120), completed, userState);
            return Get(storage, completed, userState);
        }

        public IAsyncTask Get(string destDir, SyncCompletedHandler completed, object userState)
        {
            return Get(FileConsumer.FromFile(System.IO.Path.Combine(destDir, FileName)), completed, userState);
        }

        public IDeviceFile GetFile(IOSPhotoFileType fileType)
        {
            return new FolderDeviceFile(LocalPath);
        }

        /// <summary>Copies the content to the device and records the photo (held by an open transaction).</summary>
        public IAsyncTask Put(IFileProvider source, SyncCompletedHandler completed, object userState)
        {
            return putting = FolderStore.Run(delegate (AsyncTask task)
            {
                Directory.CreateDirectory(System.IO.Path.GetDirectoryName(LocalPath));
                using (Stream from = source.OpenRead())
                using (Stream to = File.Create(LocalPath))
                    FolderStore.Copy(from, to, source.Length, task);
                Entry.Size = new FileInfo(LocalPath).Length;
                if (ItemState == DataItemState.Normal)
                    SetModified();
                return task.ExecuteTask(Save(null, null));
            }, completed, userState);
        }

        // Without a transaction the put records the photo: a save sent with it is part of the put, with no completion
        // of its own (as 009's photo tasks expect).
        IAsyncTask IMobileItemSync.Save(SyncItemCompletedHandler completed, object userState)
        {
            return System.Threading.Interlocked.Exchange(ref putting, null) ?? Save(completed, userState);
        }

        /// <summary>The picture scaled to the size; a video gets a blank picture.</summary>
        public IAsyncTask GetThumbnail(IFileConsumer storage, Size resolution, SyncCompletedHandler completed, object userState)
        {
            return FolderStore.Run(delegate (AsyncTask task)
            {
                using (Bitmap thumb = MediaType == MediaType.Video ? Blank(resolution) : ScaledCopy(LocalPath, resolution))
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
            return new DummyAsyncTask(false, userState);
        }

        /// <summary>The picture scaled to the size; an empty size means the picture's own size.</summary>
        internal static Bitmap ScaledCopy(string file, Size size)
        {
            using (Image image = Image.FromFile(file))
                return new Bitmap(image, size.IsEmpty ? image.Size : size);
        }

        /// <summary>A blank picture of the size; of one pixel for an empty size (a blank has no size of its own).</summary>
        internal static Bitmap Blank(Size size)
        {
            return size.IsEmpty ? new Bitmap(1, 1) : new Bitmap(size.Width, size.Height);
        }

        protected override bool OnSave(DataItemState state)
        {
            string local = LocalPath;
            if (state == DataItemState.Deleted)
            {
                if (File.Exists(local))
                    File.Delete(local);
                manager.RemoveFavorite(Entry.Path);
                // The photo may be listed by its folder and by the similar-photos folder: it leaves both.
                foreach (IPhotoFolder folder in manager.Folders)
                    ((FolderPhotoItemList)folder.Items).Remove(this);
                return true;
            }
            if (!File.Exists(local))
                return false;
            string name = Entry.Title + Extension;
            if (state == DataItemState.Modified && name != FileName)
            {
                string dir = System.IO.Path.GetDirectoryName(local);
                name = FolderStore.FreeFileName(dir, name);
                string moved = System.IO.Path.Combine(dir, name);
                File.Move(local, moved);
                manager.RemoveFavorite(Entry.Path);
                MoveTo(manager.Store.ToDevice(moved));
                Entry.Title = System.IO.Path.GetFileNameWithoutExtension(name);
            }
            Entry.ModifiedTime = File.GetLastWriteTime(manager.Store.ToLocal(Entry.Path));
            return true;
        }

        /// <summary>The photo's file is now at the device path; the photo keeps its number.</summary>
        internal void MoveTo(string path)
        {
            manager.MovePhotoId(Entry.Path, path);
            Entry.Path = path;
        }
    }

    /// <summary>One file of a photo.</summary>
    public class FolderDeviceFile : IDeviceFile
    {
        private readonly string path;

        public FolderDeviceFile(string path)
        {
            this.path = path;
        }

        public string FileName { get { return path; } }
        public string Name { get { return Path.GetFileName(path); } }
        public long Length { get { return new FileInfo(path).Length; } }
        public DateTime CreationTime { get { return File.GetCreationTime(path); } }
        public DateTime LastWriteTime { get { return File.GetLastWriteTime(path); } }

        public Stream OpenRead()
        {
            return File.OpenRead(path);
        }

        public Stream OpenRead(FileOptions options)
        {
            return File.OpenRead(path);
        }
    }

    public class FolderPhotoItemList : DataItemList<IPhoto>, IPhotoItemList
    {
        private readonly FolderPhotoManager manager;
        private readonly FolderPhotoAlbum folder;

        public FolderPhotoItemList(FolderPhotoManager manager, FolderPhotoAlbum folder)
        {
            this.manager = manager;
            this.folder = folder;
        }

        protected override IList<IPhoto> OnLoad(AsyncTask task, object userState)
        {
            if (folder.Category == MediaFolderCategory.SimilarPhoto)
                return manager.SimilarPhotos.ToList();
            string dir = manager.Store.ToLocal(folder.Path);
            if (!Directory.Exists(dir))
                return new List<IPhoto>();
            return Directory.GetFiles(dir).Where(manager.IsSupportFile).OrderBy(f => f, StringComparer.Ordinal)
                .Select(f => (IPhoto)manager.LoadPhoto(f)).ToList();
        }

        public IPhoto Add(string fileName, MediaType mediaType, DateTime addedTime, DateTime modifiedTime)
        {
            string name = FolderStore.FreeFileName(manager.Store.ToLocal(folder.Path), Path.GetFileName(fileName));
            PhotoRecord record = new PhotoRecord
            {
                Path = folder.Path.TrimEnd('/') + "/" + name,
                Title = Path.GetFileNameWithoutExtension(name),
                MediaType = mediaType == MediaType.Video ? MediaType.Video : MediaType.Image,
                AddedTime = addedTime,
                ModifiedTime = modifiedTime
            };
            FolderPhoto photo = new FolderPhoto(manager, record, DataItemState.New);
            Add(photo);
            return photo;
        }

        public IPhoto Find(object id)
        {
            string key = Convert.ToString(id);
            return Find(p => Convert.ToString(p.Id) == key);
        }
    }

    public class PhotoFolderRecord : DataRecord
    {
        public string Path { get; set; }
        public string Title { get; set; }
    }

    /// <summary>A folder of photos: the camera folder or an album under Pictures/.</summary>
    public class FolderPhotoAlbum : DataItemBase, IPhotoFolder, IDataItem
    {
        private readonly FolderPhotoManager manager;
        private readonly FolderPhotoItemList items;
        private readonly MediaFolderCategory category;

        public FolderPhotoAlbum(FolderPhotoManager manager, string path, MediaFolderCategory category, DataItemState state)
            : base(new PhotoFolderRecord { Path = path, Title = FolderMedia.UnixName(path) }, state)
        {
            this.manager = manager;
            this.category = category;
            items = new FolderPhotoItemList(manager, this);
        }

        private PhotoFolderRecord Entry
        {
            get { return (PhotoFolderRecord)CurrentRecord; }
        }

        public object Id { get { return Entry.Path; } }

        public string Path { get { return Entry.Path; } }

        public IPhotoItemList Items { get { return items; } }

        public MediaFolderCategory Category { get { return category; } }

        // Read_Only is what 009 tests for "photos can be added to this album" (PhotoPage): every folder but the similar-photos one takes photos.
        public MediaAttributes Attributes
        {
            get
            {
                MediaAttributes canAdd = category == MediaFolderCategory.SimilarPhoto ? MediaAttributes.None : MediaAttributes.Read_Only;
                return canAdd | (category == MediaFolderCategory.Custom ? FolderAttributes.Writable | FolderAttributes.Renamable | FolderAttributes.Deletable | FolderAttributes.Editable : FolderAttributes.Writable);
            }
        }

        /// <summary>009 deletes a renamable album without saving it, after deleting its photos: an emptied album folder goes at once.</summary>
        public new void Delete()
        {
            base.Delete();
            string local = manager.Store.ToLocal(Entry.Path);
            if (ItemState == DataItemState.Deleted && (!Directory.Exists(local) || Directory.GetFileSystemEntries(local).Length == 0))
                Save(null, null).WaitDone();
        }

        /// <summary>The folder name; a new title renames the folder when saved.</summary>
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

        internal IAsyncTask LoadItems()
        {
            return items.Load(null, null);
        }

        protected override bool OnSave(DataItemState state)
        {
            string local = manager.Store.ToLocal(Entry.Path);
            if (state == DataItemState.Deleted)
            {
                if (Directory.Exists(local))
                    Directory.Delete(local, true);
                return true;
            }
            if (state == DataItemState.New)
            {
                // Made under its title (009 names the album after Folders.Add made it).
                Entry.Path = DevicePath.Unix.GetDirectoryName(Entry.Path) + "/" + Entry.Title;
                Directory.CreateDirectory(manager.Store.ToLocal(Entry.Path));
                return true;
            }
            if (category == MediaFolderCategory.Custom && Entry.Title != FolderMedia.UnixName(Entry.Path))
            {
                string moved = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(local), Entry.Title);
                if (Directory.Exists(moved))
                    return false;
                Directory.Move(local, moved);
                Entry.Path = manager.Store.ToDevice(moved);
                foreach (FolderPhoto photo in items.ToArray())
                    photo.MoveTo(Entry.Path + "/" + photo.FileName);
            }
            return true;
        }
    }

    public class FolderPhotoFolderList : DataItemList<IPhotoFolder>, IPhotoFolderList
    {
        private readonly FolderPhotoManager manager;

        public FolderPhotoFolderList(FolderPhotoManager manager)
        {
            this.manager = manager;
        }

        public IPhotoFolder CameraFolder
        {
            get { return Find(f => f.Category == MediaFolderCategory.Camera); }
        }

        protected override IList<IPhotoFolder> OnLoad(AsyncTask task, object userState)
        {
            List<IPhotoFolder> list = new List<IPhotoFolder> { new FolderPhotoAlbum(manager, manager.CameraPath, MediaFolderCategory.Camera, DataItemState.Normal) };
            if (manager.Store.IsIOS)
            {
                list.Add(new FolderPhotoAlbum(manager, manager.LibraryPath, MediaFolderCategory.Library, DataItemState.Normal));
                list.Add(new FolderPhotoAlbum(manager, manager.SimilarPath, MediaFolderCategory.SimilarPhoto, DataItemState.Normal));
            }
            string albums = manager.Store.ToLocal(manager.AlbumsPath);
            if (Directory.Exists(albums))
            {
                foreach (string dir in Directory.GetDirectories(albums).OrderBy(d => d, StringComparer.Ordinal))
                    list.Add(new FolderPhotoAlbum(manager, manager.Store.ToDevice(dir), MediaFolderCategory.Custom, DataItemState.Normal));
            }
            foreach (FolderPhotoAlbum album in list)
                task.ExecuteTask(album.LoadItems());
            return list;
        }

        /// <summary>A new album under Pictures/; saving it makes the folder.</summary>
        public IPhotoFolder Add(string title, MediaFolderCategory category)
        {
            FolderPhotoAlbum album = new FolderPhotoAlbum(manager, manager.AlbumsPath + "/" + title, MediaFolderCategory.Custom, DataItemState.New);
            Add(album);
            return album;
        }

        public IPhotoFolder Find(object id)
        {
            string key = Convert.ToString(id);
            return Find(f => Convert.ToString(f.Id) == key);
        }
    }

    public class FavoriteItemRecord : DataRecord
    {
        public string Path { get; set; }
    }

    public class FolderFavoriteItem : DataItemBase, IFavoriteItem
    {
        private readonly FolderPhotoManager manager;

        public FolderFavoriteItem(FolderPhotoManager manager, string path, DataItemState state)
            : base(new FavoriteItemRecord { Path = path }, state)
        {
            this.manager = manager;
        }

        /// <summary>The device path of the photo.</summary>
        public string Path
        {
            get { return ((FavoriteItemRecord)CurrentRecord).Path; }
        }

        /// <summary>The photo folder holding the photo: none until 009 sets it or finds it by FolderId.</summary>
        public IPhotoAlbum Folder { get; set; }

        public object MediaId
        {
            get { return manager.PhotoId(Path); }
        }

        /// <summary>The id of the photo folder the photo is in.</summary>
        public object FolderId
        {
            get { return DevicePath.Unix.GetDirectoryName(Path); }
        }

        protected override bool OnSave(DataItemState state)
        {
            return true;
        }
    }

    public class FolderFavoriteItemList : DataItemList<IFavoriteItem>, IFavoriteItemList
    {
        private readonly FolderPhotoManager manager;
        private readonly FolderFavoriteFolder folder;

        public FolderFavoriteItemList(FolderPhotoManager manager, FolderFavoriteFolder folder)
        {
            this.manager = manager;
            this.folder = folder;
        }

        public IFavoriteItem Add(object folderId, object mediaId)
        {
            FolderFavoriteItem item = new FolderFavoriteItem(manager, manager.PhotoPath(mediaId), DataItemState.New);
            Add(item);
            folder.SetModified();
            return item;
        }
    }

    public class FavoriteFolderRecord : DataRecord
    {
        public string Id { get; set; }
        public string Title { get; set; }
        public FavoriteSubClass SubClass { get; set; }
    }

    /// <summary>An album of favorites.json: a list of photos kept in other folders.</summary>
    public class FolderFavoriteFolder : DataItemBase, IFavoriteFolder
    {
        private readonly FolderPhotoManager manager;
        private readonly FolderFavoriteItemList items;

        public FolderFavoriteFolder(FolderPhotoManager manager, FavoriteFolderEntry entry, DataItemState state)
            : base(new FavoriteFolderRecord { Id = entry.Id, Title = entry.Title, SubClass = entry.SubClass }, state)
        {
            this.manager = manager;
            items = new FolderFavoriteItemList(manager, this);
            foreach (string path in entry.Items)
                items.Add(new FolderFavoriteItem(manager, path, DataItemState.Normal));
        }

        private FavoriteFolderRecord Entry
        {
            get { return (FavoriteFolderRecord)CurrentRecord; }
        }

        public object Id { get { return Entry.Id; } }

        public IFavoriteItemList Items { get { return items; } }

        public FavoriteSubClass SubClass { get { return Entry.SubClass; } }

        public object DefaultFolderId { get { return manager.LibraryPath; } }

        // An iPhone user album lies in the library folder (FavoritesPhotos would be "Recently Deleted").
        public MediaFolderCategory Category { get { return MediaFolderCategory.Library; } }

        // Read_Only: photos can be added (see FolderPhotoAlbum), on an iPhone, whose library folder takes them.
        public MediaAttributes Attributes
        {
            get { return (manager.Store.IsIOS ? MediaAttributes.Read_Only : MediaAttributes.None) | FolderAttributes.Writable | FolderAttributes.Renamable | FolderAttributes.Deletable; }
        }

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

        /// <summary>009 deletes a renamable album without saving it: a deleted favorite album leaves favorites.json at once.</summary>
        public new void Delete()
        {
            base.Delete();
            if (ItemState == DataItemState.Deleted)
                Save(null, null).WaitDone();
        }

        protected override bool OnSave(DataItemState state)
        {
            lock (manager.Store.SyncRoot)
            {
                FavoritesJson json = manager.Store.Read<FavoritesJson>(FolderPhotoManager.FavoritesFile);
                int i = json.Folders.FindIndex(f => f.Id == Entry.Id);
                if (i >= 0)
                    json.Folders.RemoveAt(i);
                if (state != DataItemState.Deleted)
                {
                    FavoriteFolderEntry entry = new FavoriteFolderEntry { Id = Entry.Id, Title = Entry.Title, SubClass = Entry.SubClass };
                    entry.Items = items.Where(it => it.ItemState != DataItemState.Deleted).Select(it => ((FolderFavoriteItem)it).Path).ToList();
                    json.Folders.Insert(i < 0 ? json.Folders.Count : i, entry);
                    foreach (IFavoriteItem item in items.ToArray())
                        item.AcceptChanges();
                }
                manager.Store.Write(FolderPhotoManager.FavoritesFile, json);
            }
            return true;
        }
    }

    public class FolderFavoriteFolderList : DataItemList<IFavoriteFolder>, IFavoriteFolderList
    {
        private readonly FolderPhotoManager manager;

        public FolderFavoriteFolderList(FolderPhotoManager manager)
        {
            this.manager = manager;
        }

        protected override IList<IFavoriteFolder> OnLoad(AsyncTask task, object userState)
        {
            return manager.Store.Read<FavoritesJson>(FolderPhotoManager.FavoritesFile).Folders
                .Select(f => (IFavoriteFolder)new FolderFavoriteFolder(manager, f, DataItemState.Normal)).ToList();
        }

        public IFavoriteFolder Add(object parentFolderId, string title)
        {
            FavoriteFolderEntry entry = new FavoriteFolderEntry { Id = FolderStore.NewId(), Title = title, SubClass = FavoriteSubClass.PhotoFavorite };
            FolderFavoriteFolder folder = new FolderFavoriteFolder(manager, entry, DataItemState.New);
            Add(folder);
            return folder;
        }
    }
}
