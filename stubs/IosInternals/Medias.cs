// Stands for the iOS media library database access of the device library (ZALRELIN.Device.IOS.Medias): the
// library database (MediaLibrary.sqlitedb on an iPhone, Library.itdb on an iPod) read through SQLite.
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.IO;
using ZALRELIN.Common.Data;
using ZALRELIN.Device.IOS.COM;
using ZALRELIN.Device.IOS.Utilities;

namespace ZALRELIN.Device.IOS.Medias
{
    /// <summary>A media library database.</summary>
    public interface IMediaDB : IDisposable
    {
        /// <summary>The items by id.</summary>
        Dictionary<long, Media> GetMediaDict();

        Media[] GetMedias(MediaDBCategoryType category);

        void Refresh(object userState);

        bool BeginRepair();

        void EndRepair();

        bool DeleteMedia(long id, object userState);

        void BeginAddMedia(ref long id, MediaDBCategoryType category);

        bool UploadMedia(long id, string title, string fileName, string path, IFileInfo fileInfo, MediaDBCategoryType category, Progress progress);
    }

    /// <summary>A library database file (table item: item_pid, path, title).</summary>
    public class MediaLibraryDB : IMediaDB
    {
        private readonly SqliteHelper helper;

        public MediaLibraryDB(string path)
        {
            helper = new SqliteHelper(path);
            helper.ExecuteNonQuery("CREATE TABLE IF NOT EXISTS item (item_pid INTEGER PRIMARY KEY, path TEXT, title TEXT)");
        }

        public Dictionary<long, Media> GetMediaDict()
        {
            Dictionary<long, Media> medias = new Dictionary<long, Media>();
            foreach (Media media in GetMedias(MediaDBCategoryType.All))
                medias[media.Id] = media;
            return medias;
        }

        public Media[] GetMedias(MediaDBCategoryType category)
        {
            List<Media> medias = new List<Media>();
            foreach (DataRow row in helper.ExecuteDataTable("SELECT item_pid, path, title FROM item").Rows)
            {
                Media media = new Media { Id = Convert.ToInt64(row["item_pid"]), Path = Convert.ToString(row["path"]), Title = Convert.ToString(row["title"]) };
                MediaType type = MediaTypeHelper.MediaTypeByFileName(media.Path);
                if (category == MediaDBCategoryType.All || category == MediaDBCategoryType.Video && type == MediaType.Video
                    || category == MediaDBCategoryType.Music && type == MediaType.Audio)
                    medias.Add(media);
            }
            return medias.ToArray();
        }

        public void Refresh(object userState)
        {
        }

        public bool BeginRepair()
        {
            return true;
        }

        public void EndRepair()
        {
        }

        public bool DeleteMedia(long id, object userState)
        {
            return helper.ExecuteNonQuery("DELETE FROM item WHERE item_pid = @id", new SQLiteParameter("@id", id)) == 1;
        }

        public void BeginAddMedia(ref long id, MediaDBCategoryType category)
        {
            helper.ExecuteNonQuery("INSERT INTO item (path, title) VALUES (NULL, NULL)");
            id = helper.ExecuteInt64Scalar("SELECT last_insert_rowid()");
        }

        public bool UploadMedia(long id, string title, string fileName, string path, IFileInfo fileInfo, MediaDBCategoryType category, Progress progress)
        {
            if (!File.Exists(path))
                return false;
            return helper.ExecuteNonQuery("UPDATE item SET path = @path, title = @title WHERE item_pid = @id",
                new SQLiteParameter("@path", path), new SQLiteParameter("@title", title), new SQLiteParameter("@id", id)) == 1;
        }

        public void Dispose()
        {
            helper.Dispose();
        }
    }

    /// <summary>The media library manager of an iPhone, as the database repair uses it.</summary>
    public class MediaManager : IDisposable
    {
        public MediaManager(IOSDevice device)
        {
            Device = device;
        }

        public IOSDevice Device { get; private set; }

        public bool InTransaction { get; private set; }

        public bool BeginTransaction()
        {
            InTransaction = true;
            return true;
        }

        public void Dispose()
        {
            InTransaction = false;
        }
    }

    /// <summary>Fetches the device's MediaLibrary.sqlitedb (and its -wal, -shm) to this computer and opens it.</summary>
    public class MediaDBLoadTask : AsyncTask
    {
        private const string DBPath = "/iTunes_Control/iTunes/MediaLibrary.sqlitedb";
        private readonly MediaManager manager;

        public MediaDBLoadTask(MediaManager manager, SyncCompletedHandler completed, object userState)
            : base(completed, userState)
        {
            this.manager = manager;
        }

        /// <summary>The opened database; null when it could not be fetched.</summary>
        public IMediaDB MediaDB { get; private set; }

        protected override bool OnWork(object userState)
        {
            Protocols.AMDevice device = manager.Device.BaseDevice;
            string folder = Path.Combine(IOSConfig.LocalTempPath, device.UDID, "MediaLoad");
            Directory.CreateDirectory(folder);
            string local = Path.Combine(folder, "MediaLibrary.sqlitedb");
            foreach (string suffix in new[] { "", "-wal", "-shm" })
            {
                if (File.Exists(local + suffix))
                    File.Delete(local + suffix);
                if (!ExecuteTask(device.FileService.GetFileTask(DBPath + suffix, local + suffix, null, null)))
                    return false;
            }
            MediaDB = new MediaLibraryDB(local);
            return true;
        }
    }
}
