/*
 * Checks and repairs the media stores on an iOS device: the SQLite media library, the iTunesCDB
 * file and the media files they point to. iOSDBRepairManager creates a check task or a repair task
 * for its device, starts it and returns it, so the caller learns the outcome through the
 * completion handler. The check task copies files from the device into a temporary folder for that
 * device and reports what it found in ErrorCode as MediaDBCheckResult flags. The repair task takes
 * such a flag set, runs the first repair branch whose flags match, and rebuilds the CDB from the
 * media database where that branch needs it.
 */
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using ZALRELIN.Device.IOS.Medias;
using ZALRELIN.Device.IOS.Utilities;
using ZALRELIN.Device;
using ZALRELIN.Common;
using ZALRELIN.Common.Data;
using ZALRELIN.Device.IOS;

namespace ZALRELIN.Device.IOS.MediaCheck
{
    /// <summary>
    /// Each call builds and starts a new task. Nothing is shared between calls except the device.
    /// </summary>
    class iOSDBRepairManager : IMediaDBRepairManager
    {
        IOSDevice device;

        public iOSDBRepairManager(IOSDevice device)
        {
            this.device = device;
        }

        #region IMediaDBRepairManager 成员

        /// <summary>
        /// Start is called before returning, so the task is already running when the caller
        /// receives it.
        /// </summary>
        public IAsyncTask Check(SyncCompletedHandler completed, object userState)
        {
            iOSMediaDBCheckTask task = new iOSMediaDBCheckTask(device, completed, userState);
            task.Start();
            return task;
        }

        /// <summary>
        /// repairtype is tested bitwise against MediaDBCheckResult flags, so it can carry several
        /// flags at once, such as the combined code that a check reports.
        /// </summary>
        public IAsyncTask Repair(MediaDBCheckResult repairtype, SyncCompletedHandler completed, object userState)
        {
            iOSMediaDBRepairTask task = new iOSMediaDBRepairTask(device, repairtype, completed, userState);
            task.Start();
            return task;
        }

        #endregion
    }

    class iOSMediaDBCheckTask : AsyncTask
    {
        IOSDevice device;

        public iOSMediaDBCheckTask(IOSDevice device, SyncCompletedHandler completed, object userState)
            : base(completed, userState)
        {
            this.device = device;
        }

        /// <summary>
        /// Returns true on every path, so the task itself never reports failure and the finding
        /// lives in ErrorCode. ErrorCode is 0 when both stores pass, NeedInit when the library
        /// folder or all of its files are missing, and otherwise the OR of the DB and CDB results.
        /// </summary>
        protected override bool OnWork(object userState)
        {
            if (!IsNeedInit())
            {
                MediaDBCheckResult cdbCheckResult = MediaDBCheckResult.OK;
                MediaDBCheckResult dbCheckResult = MediaDBCheckResult.OK;
                #region 检查DB
                OnStepChanging("Check Sql DB", TaskStep.Preparation);
                // The else-if chain keeps only the first failure. For example, if the three files
                // exist but the local copy cannot be opened, the result is DBProgram and the music
                // files are never checked.
                if (!IsSqlDBFileExistCheck())
                {
                    dbCheckResult = MediaDBCheckResult.NoDBFile;
                }
                else if (!IsSqlDBOpenCheck())
                {
                    dbCheckResult = MediaDBCheckResult.DBProgram;
                }
                else if (!IsMusicFileExistCheck())
                {
                    dbCheckResult = MediaDBCheckResult.NoMusicFile;
                }
                OnStepChanged("Check Sql DB", TaskStep.Preparation, 0.6, 0, TaskCompletedStatus.Success);
                Loger.WriteLine("Media DB Check Result: " + dbCheckResult.ToString(), LogLevel.Information);
                #endregion
                #region 检查CDB
                OnStepChanging("Check CDB", TaskStep.Preparation);
                // The same first-failure rule applies here: a missing CDB yields NoCDBFile without
                // downloading anything.
                if (!IsCDBFileExistCheck())
                {
                    cdbCheckResult = MediaDBCheckResult.NoCDBFile;
                }
                else if (!IsCDBFileNoProgram())
                {
                    cdbCheckResult = MediaDBCheckResult.CDBProgram;
                }
                Loger.WriteLine("CDB Check Result: " + cdbCheckResult.ToString(), LogLevel.Information);
                OnStepChanged("Check CDB", TaskStep.Preparation, 0.4, 0, TaskCompletedStatus.Success);
                #endregion
                if (cdbCheckResult == MediaDBCheckResult.OK && dbCheckResult == MediaDBCheckResult.OK)
                {
                    this.ErrorCode = 0;
                    return true;
                }
                else
                {
                    // Combining the two results with OR lets the repair task test each flag on its
                    // own.
                    ErrorCode = (int)cdbCheckResult | (int)dbCheckResult;
                    return true;
                }
            }
            ErrorCode = (int) MediaDBCheckResult.NeedInit;
            return true;
        }

        /// <summary>
        /// True when /iTunes_Control/iTunes is absent, or when it exists but holds none of
        /// MediaLibrary.sqlitedb, iTunesCDB, iTunesPrefs and UbiquitousMetadata.sqlitedb. If any
        /// one of the four is present, the method returns false.
        /// </summary>
        private bool IsNeedInit()
        {
            string iTunesFolderPath = "/iTunes_Control/iTunes";
            string dbFilePath = "/iTunes_Control/iTunes/MediaLibrary.sqlitedb";
            string cdbFilePath = "/iTunes_Control/iTunes/iTunesCDB";
            string cdbPrefsPath = "/iTunes_Control/iTunes/iTunesPrefs";
            string ubqFilePath = "/iTunes_Control/iTunes/UbiquitousMetadata.sqlitedb";
            if (!device.BaseDevice.FileService.DirectoryExists(iTunesFolderPath) ||
                (!device.BaseDevice.FileService.FileExists(dbFilePath) && !device.BaseDevice.FileService.FileExists(cdbFilePath)
                    && !device.BaseDevice.FileService.FileExists(cdbPrefsPath) && !device.BaseDevice.FileService.FileExists(ubqFilePath)))
            {
                return true;
            }
            return false;        
        }

        /// <summary>
        /// Reloads the media list first when it is null or the last sync did not succeed, and a
        /// failed load makes the check fail. An empty list passes, and the scan stops at the first
        /// media whose Path is missing on the device.
        /// </summary>
        private bool IsMusicFileExistCheck()
        {
            bool ret = true;
            if(device.MediaManager.Medias == null || device.MediaManager.SyncState != SyncState.Success)
            {
                IAsyncTask task = ((IMobileReadSync)device.MediaManager).Load(null, null);
                ret = ExecuteTask(task);
            }
            if (ret)
            {
                foreach (IPlayableMedia media in device.MediaManager.Medias)
                {
                    if (!device.BaseDevice.FileService.FileExists(media.Path))
                    {
                        ret = false;
                        break;
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// Copies iTunesCDB from the device into LocalTempPath/UDID/Media and validates the local
        /// copy with iTunesCDBHelper.CheckCDB. A failed copy counts the same as a damaged CDB.
        /// </summary>
        private bool IsCDBFileNoProgram()
        {
            string cdbFilePath = "/iTunes_Control/iTunes/iTunesCDB";

            string userResourcePath = Path.Combine(IOSConfig.LocalTempPath, Path.Combine(device.BaseDevice.UDID, "Media"));
            // The per-device folder is created on demand because GetFileTask writes the copy into
            // it.
            if (!Directory.Exists(userResourcePath))
            {
                Directory.CreateDirectory(userResourcePath);
            }
            string LocalCdbPath = Path.Combine(userResourcePath, "iTunesCDB");

            AsyncTask getTask = device.BaseDevice.FileService.GetFileTask(cdbFilePath, LocalCdbPath, null, null);
            if(ExecuteTask(getTask) && iTunesCDBHelper.CheckCDB(LocalCdbPath, 1000, 1))
                return true;
            return false;
        }

        /// <summary>
        /// All three files must exist: the main database plus its SQLite write-ahead log (-wal) and
        /// shared-memory (-shm) companions. If any one is missing, OnWork reports NoDBFile.
        /// </summary>
        private bool IsSqlDBFileExistCheck()
        {
            bool ret = false;
            string dbFilePath = "/iTunes_Control/iTunes/MediaLibrary.sqlitedb";
            string dbWalFilePath = "/iTunes_Control/iTunes/MediaLibrary.sqlitedb-wal";
            string dbShmFilePath = "/iTunes_Control/iTunes/MediaLibrary.sqlitedb-shm";
            if (device.BaseDevice.FileService.FileExists(dbFilePath) &&
                device.BaseDevice.FileService.FileExists(dbWalFilePath) &&
                device.BaseDevice.FileService.FileExists(dbShmFilePath))
            {
                ret = true;
            }
            return ret;
        }

        /// <summary>
        /// Copies the database and its -wal and -shm companions into the same per-device temp
        /// folder, each copy starting only after the previous one succeeded, and then opens the
        /// local copy. Copying the -wal file alongside lets SQLite see changes not yet merged into
        /// the main file.
        /// </summary>
        private bool IsSqlDBOpenCheck()
        {
            bool ret = true;
            string userResourcePath = Path.Combine(IOSConfig.LocalTempPath, Path.Combine(device.BaseDevice.UDID, "Media"));
            if (!Directory.Exists(userResourcePath))
            {
                Directory.CreateDirectory(userResourcePath);
            }
            string LocalDBPath = Path.Combine(userResourcePath, "MediaLibrary.sqlitedb");
            string LocalDBWALPath = Path.Combine(userResourcePath, "MediaLibrary.sqlitedb-wal");
            string LocalDBSHMPath = Path.Combine(userResourcePath, "MediaLibrary.sqlitedb-shm");
            string DBFilePath = "/iTunes_Control/iTunes/MediaLibrary.sqlitedb";
            string DBWALFilePath = "/iTunes_Control/iTunes/MediaLibrary.sqlitedb-wal";
            string DBSHMFilePath = "/iTunes_Control/iTunes/MediaLibrary.sqlitedb-shm";
            AsyncTask getTask = device.BaseDevice.FileService.GetFileTask(DBFilePath, LocalDBPath, null, null);
            if (ExecuteTask(getTask))
            {
                AsyncTask getTask1 = device.BaseDevice.FileService.GetFileTask(DBWALFilePath, LocalDBWALPath, null, null);
                if (ExecuteTask(getTask1))
                {
                    AsyncTask getTask2 = device.BaseDevice.FileService.GetFileTask(DBSHMFilePath, LocalDBSHMPath, null, null);
                    if (ExecuteTask(getTask2))
                    {
                        using (SqliteHelper helper = new SqliteHelper(LocalDBPath))
                        {
                            // The check fails when the helper has no connection or reports that
                            // the database does not exist.
                            if (helper == null || helper.Connection == null || !helper.DataBaseExists)
                            {
                                ret = false;
                            }
                        }
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// Looks for iTunesCDB. On devices whose ProductVersion major number is below 5, an
        /// iTunesDB file is accepted in its place. For example, a version 4 device with only
        /// iTunesDB passes, while the same file on version 5 or later does not.
        /// </summary>
        private bool IsCDBFileExistCheck()
        {
            bool ret = true;
            string cdbFilePath = "/iTunes_Control/iTunes/iTunesCDB";
            if (!device.BaseDevice.FileService.FileExists(cdbFilePath))
            {
                ret = false;

                if(device.BaseDevice.Info.ProductVersion.Major < 5)
                {
                    cdbFilePath = "/iTunes_Control/iTunes/iTunesDB";
                    if(device.BaseDevice.FileService.FileExists(cdbFilePath))
                    {
                        ret = true;
                    }
                }
            }
            return ret;
        }
    }

    /// <summary>
    /// Repairs the media stores according to a MediaDBCheckResult flag set. musiclist and videolist
    /// are filled by GetDeviceMusics for use by AddDeviceMediasFiles.
    /// </summary>
    class iOSMediaDBRepairTask : AsyncTask
    {
        private const string ITUNESCDB_PATH = "/iTunes_Control/iTunes/iTunesCDB";
        List<string> musiclist;
        List<string> videolist;
        IOSDevice iosDevice;
        MediaDBCheckResult RepairType;//检查结果

        public iOSMediaDBRepairTask(IOSDevice device, MediaDBCheckResult repairtype, SyncCompletedHandler completed, object userState)
            : base(completed, userState)
        {
            this.iosDevice = device;
            this.RepairType = repairtype;

            musiclist = new List<string>();
            videolist = new List<string>();
        }

        /// <summary>
        /// The branches are tested in order and only the first match runs. A value carrying
        /// NoDBFile together with NoCDBFile is therefore handled by an earlier branch, which also
        /// rebuilds the CDB, before the CDB-only branch is reached. A value matching no branch is
        /// logged and the task fails.
        /// </summary>
        protected override bool OnWork(object userState)
        {
            bool res = true;
            // The test requires every bit of NoAll to be set, not just one of them.
            if ((RepairType & MediaDBCheckResult.NoAll) == MediaDBCheckResult.NoAll)
            {
                //File Transfer Repair
                RepairAirTraff ApprepairTask = new RepairAirTraff(iosDevice.BaseDevice, null, null, null);
                res = ExecuteTask(ApprepairTask);
                //Repair CDB
                if (res)
                {
                    // The CDB is rebuilt only after RepairAirTraff succeeds. If that task fails,
                    // res stays false and RepairCDB is skipped.
                    res = this.RepairCDB();
                }
            }
            else if ((RepairType & MediaDBCheckResult.NoDBFile) == MediaDBCheckResult.NoDBFile ||
                (RepairType & MediaDBCheckResult.DBProgram) == MediaDBCheckResult.DBProgram)
            {
                //Delete CDB File
                if (iosDevice.BaseDevice.FileService.FileExists(ITUNESCDB_PATH))
                {
                    // The existing CDB is removed before the rebuild, so RepairCDB writes it anew
                    // from the media database.
                    iosDevice.BaseDevice.FileService.DeleteFile(ITUNESCDB_PATH);
                }
                //File Transfer Repair
                RepairAirTraff ApprepairTask = new RepairAirTraff(iosDevice.BaseDevice, null, null, null);
                res = ExecuteTask(ApprepairTask);
                //Repair CDB
                if (res)
                {
                    res = RepairCDB();
                }
            }
            else if ((RepairType & MediaDBCheckResult.NoCDBFile) == MediaDBCheckResult.NoCDBFile ||
                     (RepairType & MediaDBCheckResult.CDBProgram) == MediaDBCheckResult.CDBProgram)
            {
                //Repair DB
                if ((RepairType & MediaDBCheckResult.NoDBFile) == MediaDBCheckResult.NoDBFile ||
                    (RepairType & MediaDBCheckResult.DBProgram) == MediaDBCheckResult.DBProgram)
                {
                    RepairAirTraff ApprepairTask = new RepairAirTraff(iosDevice.BaseDevice, null, null, null);
                    res = ExecuteTask(ApprepairTask);
                    if(res)
                    {
                        res = this.RepairCDB();
                    }
                }
                else
                {
                    res = RepairCDB();
                }
            }
            else if ((RepairType & MediaDBCheckResult.NoMusicFile) == MediaDBCheckResult.NoMusicFile)
            {
                //check file missing, remove media db
                if (ExecuteTask(((IMobileReadSync)iosDevice.MediaManager).Load(null, null))
                        && iosDevice.MediaManager.Medias != null && iosDevice.MediaManager.Medias.Count > 0)
                {
                    // This block is reached only after a successful reload that returned at least
                    // one media. The deletions are grouped in a transaction when the manager
                    // supports one.
                    IMobileTransaction transaction = iosDevice.MediaManager as IMobileTransaction;
                    if (transaction != null)
                    {
                        transaction.BeginTransaction();
                    }

                    try
                    {
                        // Iterates from the last index down, so any entry removed from Medias does
                        // not shift the indices still to be visited.
                        for(int i = iosDevice.MediaManager.Medias.Count - 1; i >= 0; --i)
                        {
                            IPlayableMedia media = iosDevice.MediaManager.Medias[i];
                            if (iosDevice.BaseDevice.FileService.FileExists(media.Path))
                                continue;

                            //delete
                            media.Delete();
                            // Each deletion is saved at once. A failed save is logged with its
                            // title and path, and the loop goes on to the next media.
                            bool result = ExecuteTask(media.Save(null, null));
                            if(!result)
                            {
                                res = result;
                                Loger.WriteLine(string.Format("Repair NoMusicFile failed: media name: {0}, media path: {1} ",
                                                    media.Title, media.Path), LogLevel.Error);
                            }
                        }
                    }
                    finally
                    {
                        if (transaction != null)
                        {
                            // Commit runs in finally, so deletions made before an exception are
                            // still committed.
                            res = ExecuteTask(transaction.Commit(null, null));
                        }
                    }
                }
            }
            else
            {
                Loger.WriteLine("Repair iOS type is: " + RepairType.ToString(), LogLevel.Error);
                res = false;
            }
            // Runs after every branch, including failed ones. It closes the local
            // MediaLibrary.sqlitedb in the per-device temp folder, which is the same path the
            // check task writes.
            CloseMediaSqlite();

            Loger.WriteLine(string.Format("Repair iOS type is: {0}, Result is: {1} ",
                            RepairType.ToString(), res), LogLevel.Information);

            return res;
        }
        #region Media Sql
        /// <summary>
        /// Does nothing when the local copy is missing, and returns true on every path.
        /// </summary>
        private bool CloseMediaSqlite()
        {
            string userResourcePath = Path.Combine(Path.Combine(IOSConfig.LocalTempPath, Path.Combine(iosDevice.BaseDevice.UDID, "Media")));
            string LocalDBPath = Path.Combine(userResourcePath, "MediaLibrary.sqlitedb");
            if (File.Exists(LocalDBPath))
            {
                using (SqliteHelper helper = new SqliteHelper(LocalDBPath))
                {
                    helper.Close();
                }
            }
            return true;
        }
        #endregion

        /// <summary>
        /// Rebuilds iTunesCDB from the media database. A separate MediaManager is opened with a
        /// transaction, MediaDBLoadTask loads its database, and iTunesCDBHelper.RepairCDB writes
        /// the CDB from the media dictionary to ITUNESCDB_PATH. A non-null return counts as
        /// success.
        /// </summary>
        private bool RepairCDB()
        {
            bool ret = true;
            using (MediaManager _mgr = new MediaManager(iosDevice))
            {
                _mgr.BeginTransaction();
                MediaDBLoadTask mediaDBloadhelper = new MediaDBLoadTask(_mgr, null, null);
                base.ExecuteTask(mediaDBloadhelper);
                using (IMediaDB mediaDB = mediaDBloadhelper.MediaDB)
                {
                    if (iTunesCDBHelper.RepairCDB(mediaDB.GetMediaDict(),
                                iosDevice.BaseDevice, ITUNESCDB_PATH) != null)
                    {
                        ret = true;
                    }
                    else
                        ret = false;
                }
            }
            return ret;
        }

        #region Music Repair
        /// <summary>
        /// Imports device files into the library under mediatype. Each file is added, its content
        /// is streamed from the device through OpenRead, and it is saved, all inside one
        /// transaction when the manager supports it. The source files are deleted from the device
        /// only after the commit succeeds.
        /// </summary>
        private bool AddMediaFiles(List<string> files, MediaCategoryType mediatype)
        {
            bool res = true;
            IMobileTransaction transaction = iosDevice.MediaManager as IMobileTransaction;
            if (transaction != null)
            {
                // If BeginTransaction fails, res is false and no file is added, but Commit is
                // still called in finally.
                res = transaction.BeginTransaction();
            }

            try
            {
                if (res && files != null && files.Count > 0)
                {
                    foreach (string file in files)
                    {
                        IPlayableMedia media = iosDevice.MediaManager.Medias.Add(file, mediatype);
                        media.Put(FileProvider.FromStream( iosDevice.BaseDevice.FileService.OpenRead(file), true ), null, null);
                        ExecuteTask(media.Save(null, null));
                    }
                }
            }
            finally
            {
                if (transaction != null)
                {
                    res = ExecuteTask(transaction.Commit(null, null));
                }
            }
            if(res)
            {
                //done, delete Garbage files
                foreach(string file in files)
                {
                    if(iosDevice.BaseDevice.FileService.FileExists(file))
                    {
                        iosDevice.BaseDevice.FileService.DeleteFile(file);
                    }
                }
            }

            return res;
        }

        /// <summary>
        /// Music is imported before video, and video only when the music import succeeded. An empty
        /// list is skipped.
        /// </summary>
        private bool AddDeviceMediasFiles()
        {
            bool res = true;
            GetDeviceMusics();
            if (musiclist.Count > 0)
            {
                res = AddMediaFiles(musiclist, MediaCategoryType.Music);
            }
            if (res && videolist.Count > 0)
            {
                res = AddMediaFiles(videolist, MediaCategoryType.Video);
            }
            return res;
        }

        /// <summary>
        /// Sorts every file returned for /iTunes_Control/Music into musiclist or videolist by the
        /// media type of its file name. Files of other types are ignored, nothing happens when the
        /// folder is missing, and the lists are appended to, not cleared.
        /// </summary>
        private void GetDeviceMusics()
        {
            const string MUSICPATH = "/iTunes_Control/Music";
            if (iosDevice.BaseDevice.FileService.DirectoryExists(MUSICPATH))
            {
                ICollection<string> fileitems = iosDevice.BaseDevice.FileService.GetDirAllFiles(MUSICPATH);
                if (fileitems != null && fileitems.Count > 0)
                {
                    foreach (string item in fileitems)
                    {
                        if (IsMusic(item))
                        {
                            musiclist.Add(item);
                        }
                        else if (IsVideo(item))
                        {
                            videolist.Add(item);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Both helpers decide by file name alone through MediaTypeHelper.MediaTypeByFileName,
        /// without opening the file.
        /// </summary>
        private bool IsMusic(string filepath)
        {
            return MediaTypeHelper.MediaTypeByFileName(filepath) == MediaType.Audio;
        }

        private bool IsVideo(string filepath)
        {
            return MediaTypeHelper.MediaTypeByFileName(filepath) == MediaType.Video;
        }

        #endregion
    }
}
