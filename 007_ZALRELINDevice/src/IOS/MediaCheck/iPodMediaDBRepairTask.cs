/*
 * Rebuilds an iPod's media databases according to the problem flags given at construction. OnWork
 * first scans the Music folder on the device into music and video path lists, then derives a hash
 * type and database path from the normalized product type and runs either the nano 5/6/7 routine
 * or the routine for other models. Each routine tests the flags in a fixed order: full rebuild,
 * CDB rebuild with re-adding of the scanned files, removal of library entries whose files are
 * gone, adding files missing from the library, and for shuffles an iTunesSD rewrite. Library
 * additions are bracketed by MediaDB BeginRepair/EndRepair, and progress is reported at fixed
 * percentages up to 100.
 */
using System;
using System.IO;
using System.Collections.Generic;
using ZALRELIN.Device;
using ZALRELIN.Device.IOS.COM;
using ZALRELIN.Device.IOS.Protocols;
using CDBHelper = ZALRELIN.Device.IOS.COM.iTunesCDBHelper;
using ZALRELIN.Common;

namespace ZALRELIN.Device.IOS.MediaCheck
{
    class iPodMediaDBRepairTask : AsyncTask
    {
        #region 属性实例
        /// <summary>
        /// Full paths found under iPod_Control/Music, split by media type; filled once before any
        /// repair step and reused both for complete re-adds and as the disk side of the comparison
        /// in GetMoreMusicList.
        /// </summary>
        List<string> musicList;
        List<string> videoList;
        PodDevice ipoddevice;
        /// <summary>
        /// Combination of flags; every step tests its own bits with (RepairType &amp; flag) ==
        /// flag, so several steps can run in one pass.
        /// </summary>
        MediaDBCheckResult RepairType;
        /// <summary>
        /// Set from GetHashType in OnWork before any database is written; passed to both CDB and
        /// SQLite creation.
        /// </summary>
        int HashType;
        /// <summary>
        /// Must be set before CreateNewCDB runs, because that method writes the new CDB to this
        /// path; nano 5/6/7 use IPOD_CDBPATH and other models IPOD_DBPATH.
        /// </summary>
        string CDBPath;
        private bool bBelowNano5;
        #endregion

        public iPodMediaDBRepairTask(PodDevice device,
                MediaDBCheckResult reapirtype,
                SyncCompletedHandler completed, object userState)
            : base(completed, userState)
        {
            ipoddevice = device;
            RepairType = reapirtype;

            bBelowNano5 = true;

            musicList = new List<string>();
            videoList = new List<string>();
        }

        protected override bool OnWork(object userState)
        {
            bool result = true;

            Loger.WriteLine(String.Format("Start Repair iPod {0}, Repair Type is {1}",
                       ipoddevice.BaseDevice.ProductType,
                        RepairType.ToString()),LogLevel.Debug);

            #region Get DiskMedias

            // Step events bracket the scan so listeners see it as the first 20 percent of the
            // task.
            base.OnStepChanging("Get Disk musics", default(TaskStep));
            GetMusicDirMedias();
            base.OnStepChanged("Get Disk musics", default(TaskStep)
                , 0.2, 0, TaskCompletedStatus.Ok);
			Loger.WriteLine("After Get All Medias", LogLevel.Debug);
            #endregion

            #region Repair
            base.OnStepChanging("Repair", default(TaskStep));

            // Normalizes the product type for substring tests, e.g. " iPod Nano 6 " becomes
            // "ipodnano6", which then matches "nano6" here and in GetHashType.
            string model = ipoddevice.BaseDevice.ProductType.Trim().ToLower().Replace(" ", "");

            HashType = GetHashType(model);

            Loger.WriteLine("Start Reapir", LogLevel.Debug);

            // Models whose normalized name contains none of these tokens, shuffles included, go
            // through RepairBelowNano5.
            if (model.Contains("nano5") || model.Contains("nano6") || model.Contains("nano7"))
            {
                CDBPath = Path.Combine(ipoddevice.BaseDevice.DevicePath, iPodRepairManager.IPOD_CDBPATH);
                result = RepairNano567();
                bBelowNano5 = false;
            }
            else
            {
                bBelowNano5 = true;
                bool isShuffle = false;
                // Shuffles get an extra iTunesSD file in the older-model routine.
                if (model.Contains("shuffle"))
                {
                    isShuffle = true;
                }
                CDBPath = Path.Combine(ipoddevice.BaseDevice.DevicePath, iPodRepairManager.IPOD_DBPATH);
                result = RepairBelowNano5(isShuffle);
            }

            base.OnStepChanged("Repair", default(TaskStep)
                , 0.8, 0, TaskCompletedStatus.Ok);

            Loger.WriteLine(string.Format("Repair ipod type is: {0}, Result is: {1} "
                , RepairType.ToString(), result),LogLevel.Debug);

            #endregion

            // The value reflects only the routine that ran.
            return result;
        }

        /// <summary>
        /// Each repair step assigns result, so the value returned comes from the last step that
        /// assigned it; when none of the tested flags are set it stays false.
        /// </summary>
        private bool RepairNano567()
        {
            bool result = false;

            try
            {
                base.OnProgress(10);//repair 10%
                iTunesCDB itunesDB;
                // Full rebuild: a CDB is created first and the SQLite library only when that
                // succeeds, since CreateNewSqlDB is fed the CDB object just built.
                if ((RepairType & MediaDBCheckResult.NoAll) == MediaDBCheckResult.NoAll)
                {
                    Loger.WriteLine("Start Reapir NoAll", LogLevel.Debug);

                    if (CreateNewCDB(false, out itunesDB))
                    {
                        result = CreateNewSqlDB(itunesDB);
                    }

                    Loger.WriteLine("Complete Reapir NoAll", LogLevel.Debug);
                }

                base.OnProgress(60);//repair 60%
                //No cdb or cdb Program
                if ((RepairType & MediaDBCheckResult.NoCDBFile) == MediaDBCheckResult.NoCDBFile ||
                    (RepairType & MediaDBCheckResult.CDBProgram) == MediaDBCheckResult.CDBProgram)
                {
                    if ((RepairType & MediaDBCheckResult.NoDBFile) == MediaDBCheckResult.NoDBFile ||
                        (RepairType & MediaDBCheckResult.DBProgram) == MediaDBCheckResult.DBProgram)
                    {
                        Loger.WriteLine("Reapir CDB and Media Sqlite", LogLevel.Debug);

                        if (CreateNewCDB(false, out itunesDB))
                        {
                            result = CreateNewSqlDB(itunesDB);
                        }

                        // Files are re-added only after both databases were created; EndRepair is
                        // in finally so the repair bracket is closed even when adding throws.
                        if (result)
                        {
                            ((IOSLibManageBase)ipoddevice.MediaManager).MediaDB.Refresh(null);
                            ((IOSLibManageBase)ipoddevice.MediaManager).MediaDB.BeginRepair();

                            try
                            {
                                result = AddDeviceMusicFiles(musicList, videoList);
                            }
                            finally
                            {
                                ((IOSLibManageBase)ipoddevice.MediaManager).MediaDB.EndRepair();
                            }
                        }

                        Loger.WriteLine("Complete CDB and Media Sqlite", LogLevel.Debug);
                    }
                    else
                    {
                        Loger.WriteLine("Only start Reapir CDB", LogLevel.Debug);

                        ((IOSLibManageBase)ipoddevice.MediaManager).MediaDB.Refresh(null);
                        // A null return means RepairCDB produced no database and is reported as
                        // failure.
                        itunesDB = COM.iTunesCDBHelper.RepairCDB(((IOSLibManageBase)ipoddevice.MediaManager).MediaDB, ipoddevice.BaseDevice, CDBPath);
                        if (itunesDB != null)
                        {
                            result = true;
                        }
                        else
                        {
                            result = false;
                        }

                        Loger.WriteLine("Complete Repair CDB", LogLevel.Debug);
                    }
                }

                base.OnProgress(70);//repair 70%
                //no Music file
                if ((RepairType & MediaDBCheckResult.NoMusicFile) == MediaDBCheckResult.NoMusicFile)
                {
                    Loger.WriteLine("start Reapir NoMusicFile", LogLevel.Debug);

                    if (base.ExecuteTask(ipoddevice.MediaManager.Load(null, null)))
                    {
                        Media[] medias = ((IOSLibManageBase)ipoddevice.MediaManager).MediaDB.GetMedias(
                                                MediaDBCategoryType.All);
                        if (medias != null && medias.Length > 0)
                        {
                            foreach (Media media in medias)
                            {
                                if (!File.Exists(media.Path))
                                {
                                    result = ((IOSLibManageBase)ipoddevice.MediaManager).MediaDB.DeleteMedia(media.Id, null);

                                    if (!result)
                                    {
                                        Loger.WriteLine("iPod repair NoMusicFile failed: delete failed " + media.Path, LogLevel.Error);
                                    }
                                }
                            }
                        }

                    }

                    Loger.WriteLine("Complete Repair NoMusicFile", LogLevel.Debug);
                }

                base.OnProgress(80);//repair 80%
                //more music file
                if ((RepairType & MediaDBCheckResult.MoreMusicFile) == MediaDBCheckResult.MoreMusicFile)
                {
                    Loger.WriteLine("start Reapir MoreMusicFile", LogLevel.Debug);

                    ((IOSLibManageBase)ipoddevice.MediaManager).MediaDB.Refresh(null);
                    ((IOSLibManageBase)ipoddevice.MediaManager).MediaDB.BeginRepair();

                    try
                    {
                        //获取数据库中没有的文件列表
                        List<string> repairMusiclist;
                        List<string> repairVideolist;
                        GetMoreMusicList(out repairMusiclist, out repairVideolist);
                        result = AddDeviceMusicFiles(repairMusiclist, repairVideolist);
                    }
                    finally
                    {
                        ((IOSLibManageBase)ipoddevice.MediaManager).MediaDB.EndRepair();
                    }

                   Loger.WriteLine("Complete Repair MoreMusicFile", LogLevel.Debug);
                }

            }
            catch (Exception ex)
            {
                Loger.WriteLine("RepairNano567 failed: " + ex, LogLevel.Error);
                result = false;
            }

            base.OnProgress(100);//repair 100%

            return result;
        }

        /// <summary>
        /// Same step order as RepairNano567 but with no SQLite library; for shuffles the iTunesSD
        /// file is recreated alongside the CDB and rebuilt in a final step.
        /// </summary>
        private bool RepairBelowNano5(bool IsShuffle)
        {
            bool result = false;
            iTunesCDB itunesDB;
            // Only used when IsShuffle is true.
            string iTunesSDPath = Path.Combine(ipoddevice.BaseDevice.DevicePath, iPodRepairManager.IPOD_SDPATH);

            try
            {
                base.OnProgress(10);

                //No all
                if ((RepairType & MediaDBCheckResult.NoAll) == MediaDBCheckResult.NoAll)
                {
                    Loger.WriteLine("Start Reapir NoAll", LogLevel.Debug);

                    // The assignment inside the condition stores the CDB outcome in result; for
                    // shuffles the iTunesSD creation result then replaces it.
                    if (result = CreateNewCDB(false, out itunesDB))
                    {
                        if (IsShuffle)
                        {
                            result = CDBHelper.CreateNewiTunesSD(iTunesSDPath, ipoddevice.BaseDevice.ProductType);
                        }
                    }

                    Loger.WriteLine("Complete Reapir NoAll", LogLevel.Debug);
                }

                base.OnProgress(60);//repair 60%
                // no cdb file and cdb file program
                if ((RepairType & MediaDBCheckResult.NoCDBFile) == MediaDBCheckResult.NoCDBFile ||
                    (RepairType & MediaDBCheckResult.CDBProgram) == MediaDBCheckResult.CDBProgram)
                {
                    Loger.WriteLine("Start Reapir CDB", LogLevel.Debug);

                    if (result = CreateNewCDB(false, out itunesDB))
                    {
                        if (IsShuffle)
                        {
                            result = CDBHelper.CreateNewiTunesSD (iTunesSDPath , ipoddevice.BaseDevice.ProductType);
                        }

                        if (result)
                        {
                            ((IOSLibManageBase)ipoddevice.MediaManager).MediaDB.Refresh(null);

                            if (((IOSLibManageBase)ipoddevice.MediaManager).MediaDB.BeginRepair())
                            {
                                try
                                {
                                    result = AddDeviceMusicFiles(musicList, videoList);
                                }
                                finally
                                {
                                    ((IOSLibManageBase)ipoddevice.MediaManager).MediaDB.EndRepair();
                                }
                            }
                        }
                    }
                    
                    Loger.WriteLine("Complete Reapir CDB", LogLevel.Debug);

                }

                base.OnProgress(70);//repair 70%
                //No media file
                if ((RepairType & MediaDBCheckResult.NoMusicFile) == MediaDBCheckResult.NoMusicFile)
                {
                    Loger.WriteLine("Start Reapir NoMusicFile", LogLevel.Debug);

                    ((IOSLibManageBase)ipoddevice.MediaManager).MediaDB.Refresh(null);

                    Media[] medias = ((IOSLibManageBase)ipoddevice.MediaManager).MediaDB.GetMedias(
                                            MediaDBCategoryType.All);

                    if (medias != null && medias.Length > 0)
                    {
                        foreach (Media media in medias)
                        {
                            if (!File.Exists(media.Path))
                            {
                                result = ((IOSLibManageBase)ipoddevice.MediaManager).MediaDB.DeleteMedia(media.Id, null);
                            }
                        }
                    }

                    Loger.WriteLine("Complete Reapir NoMusicFile", LogLevel.Debug);
                }

                base.OnProgress(80);//repair80%
                //more media file
                if ((RepairType & MediaDBCheckResult.MoreMusicFile) == MediaDBCheckResult.MoreMusicFile)
                {
                    Loger.WriteLine("Start Reapir MoreMusicFile", LogLevel.Debug);

                    ((IOSLibManageBase)ipoddevice.MediaManager).MediaDB.Refresh(null);

                    if (((IOSLibManageBase)ipoddevice.MediaManager).MediaDB.BeginRepair())
                    {
                        try
                        {
                            List<string> repairMusiclist;
                            List<string> repairVideolist;

                            GetMoreMusicList(out repairMusiclist, out repairVideolist);

                            result = AddDeviceMusicFiles(repairMusiclist, repairVideolist);
                        }
                        finally
                        {
                            ((IOSLibManageBase)ipoddevice.MediaManager).MediaDB.EndRepair();
                        }
                    }

                    Loger.WriteLine("Complete Reapir MoreMusicFile", LogLevel.Debug);
                }

                base.OnProgress(90);//repair 90%
                //isShuffle iTunesSD no file or program is wrong
                if (IsShuffle)
                {
                    if ((RepairType & MediaDBCheckResult.NoSDFile) == MediaDBCheckResult.NoSDFile ||
                        (RepairType & MediaDBCheckResult.SDProgram) == MediaDBCheckResult.SDProgram)
                    {
                        Loger.WriteLine("Start Reapir iTunesSD", LogLevel.Debug);

                        result = RepairiTunesSD(iTunesSDPath);

                        Loger.WriteLine("Complete Reapir iTunesSD", LogLevel.Debug);
                    }
                }
                
            }
            catch (Exception ex)
            {
                Loger.WriteLine("RepairBelowNano5 failed: " + ex, LogLevel.Error);
                result = false;
            }

            base.OnProgress(100);//repair 100%

            return result;
        }

        /// <summary>
        /// Two stages: RepairediTunesCDBFile builds the iTunesCDB object through its ref argument,
        /// and only when it reports success is CreateNewiTunesCDBFile asked to write it to CDBPath
        /// with the hash type, FirewireId and UDID. Any exception is logged and returned as false;
        /// the out object is what CreateNewSqlDB later receives.
        /// </summary>
        private bool CreateNewCDB(bool belownano5, out iTunesCDB itunesDB)
        {
            bool result = true;
            itunesDB = null;
            try
            {
                if (CDBHelper.RepairediTunesCDBFile(1
                    , ipoddevice.BaseDevice.ProductType
                    , ipoddevice.BaseDevice.DeviceName
                    , ipoddevice.BaseDevice.UDID, ref itunesDB))
                {
                    result = CDBHelper.CreateNewiTunesCDBFile(itunesDB, ipoddevice.BaseDevice.FileSystem,CDBPath,
                                       ipoddevice.BaseDevice.ProductType, HashType, ipoddevice.BaseDevice.FirewireId, ipoddevice.BaseDevice.UDID);
                }
            }
            catch (Exception ex)
            {
                Loger.WriteLine("CreateNewCDB failed: " + ex, LogLevel.Error);
                result = false;
            }

            return result;
        }

        private bool CreateNewSqlDB(iTunesCDB itunesDB)
        {
            bool result = true;
            //不存在数据库才创建
            string libraryPath = Path.Combine(ipoddevice.BaseDevice.DevicePath, iPodRepairManager.IPOD_DBDIR);
            if (!Directory.Exists(libraryPath))
            {
                Directory.CreateDirectory(libraryPath);
            }

            string dbfile = Path.Combine(libraryPath, "Library.itdb");
            // An existing Library.itdb is kept as is and the method returns true without touching
            // it.
            if (!File.Exists(dbfile))
            {
                result = iTunesCDBHelper.RepairedNanoSQLiteDB(itunesDB, libraryPath,
                              ipoddevice.BaseDevice.ProductType,
                              ipoddevice.BaseDevice.UDID, HashType);
            }


            return result;
        }

        /// <summary>
        /// Recreates the iTunesSD file, parses it back, appends every media path the loaded media
        /// manager lists, and writes the result through the device file system. The first failed
        /// append stops the loop, and nothing is written in that case.
        /// </summary>
        private bool RepairiTunesSD(string itunesSDPath)
        {
            bool result = CDBHelper.CreateNewiTunesSD(itunesSDPath, ipoddevice.BaseDevice.ProductType);
            iTunesSD iSD = null;

            if (result)
            {
                result = iTunesSDHelper.ParseSD(itunesSDPath, out iSD);
                if (result && base.ExecuteTask(ipoddevice.MediaManager.Load(null, null)))
                {
                    foreach (IPlayableMedia media in ipoddevice.MediaManager.Medias)
                    {
                        result = COM.iTunesSDHelper.AddMediaToiTunesSD(iSD, ((IFileMedia)media).Path);
                        if (!result)
                        {
                            break;
                        }
                    }

                    if (result && iSD != null)
                    {
                        // The stream is disposed by the using block even if writing throws.
                        using (Stream itunessd = ipoddevice.BaseDevice.FileSystem.Open
                                (itunesSDPath, OpenMode.ReadWrite))
                        {
                            result = iTunesSDHelper.WriteiTunesSD(iSD, itunessd);
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Loads the media manager when it has no media or is not in the Loaded state, then
        /// compares only when disk files outnumber library entries: with 120 files against 118
        /// entries the paths are compared, while with 100 against 100 both lists stay empty. A
        /// failed load also leaves them empty.
        /// </summary>
        private void GetMoreMusicList(out List<string> moremusiclist, out List<string> morevideolist)
        {
            bool result = true;
            moremusiclist = new List<string>();
            morevideolist = new List<string>();

            if(ipoddevice.MediaManager.Medias == null || ipoddevice.MediaManager.SyncState != SyncState.Loaded )
            {
                IAsyncTask task = ipoddevice.MediaManager.Load(null, null);
                result = base.ExecuteTask(task);
            }

            if (result && musicList.Count + videoList.Count > ipoddevice.MediaManager.Medias.Count)
            {
                moremusiclist = GetRepariMusciList(musicList);
                morevideolist = GetRepariMusciList(videoList);
            }

        }

        /// <summary>
        /// Returns, in input order, each path that matches no media path in the manager under a
        /// culture-aware, case-insensitive comparison; each path is checked against the whole media
        /// list, so the cost grows with the product of both counts.
        /// </summary>
        private List<string> GetRepariMusciList(List<string> medialist)
        {
            List<string> result = new List<string>();
            bool isExit = false;

            foreach (string filepath in medialist)
            {
                isExit = false;

                foreach (IPlayableMedia media in ipoddevice.MediaManager.Medias)
                {
                    if (filepath.Equals(media.Path, StringComparison.CurrentCultureIgnoreCase))
                    {
                        isExit = true;
                        break;
                    }
                }
                if (!isExit)
                {
                    result.Add(filepath);
                }
            }

            return result;
        }

        /// <summary>
        /// Music files are added through MusicManager and then uploaded with Put; videos go
        /// straight into the media database with BeginAddMedia and UploadMedia. A failed Put or
        /// upload stops its loop, an exception is logged and the file skipped without changing
        /// result, and cancellation is checked only in the music loop. Video uploads overwrite
        /// result, so a music failure can be replaced by a later video success; i counts successes
        /// across both lists.
        /// </summary>
        private bool AddDeviceMusicFiles(List<string> repairMusiclist, List<string> repairVideolist)
        {
            bool result = true;
            int i = 0;

            if (repairMusiclist.Count > 0)
            {
                foreach (string filepath in repairMusiclist)
                {

                    if (base.IsCancelled)
                        break;

                    try
                    {
                        IAudio music = ipoddevice.MusicManager.Musics.Add(filepath);
                        if (!base.ExecuteTask(music.Put(FileProvider.FromFile(filepath), null, null)))
                        {
                            result = false;
                            Loger.WriteLine(String.Format("Repair music failed: {0}", filepath), LogLevel.Debug);
                            break;
                        }
                        else
                        {
                            i += 1;
                            Loger.WriteLine(String.Format("Repair music count is: {0}", i), LogLevel.Debug);
                        }

                    }
                    catch (Exception ex)
                    {
                        Loger.WriteLine(String.Format("{0} add failed: {1}", filepath, ex), LogLevel.Error);
                    }


                }
            }

            if (repairVideolist.Count > 0)
            {

                long nId = 0;
                foreach (string videopath in repairVideolist)
                {
                    try
                    {
                        // BeginAddMedia assigns the new entry's id through the ref argument, and
                        // UploadMedia then uses that id.
                        nId = 0;
                        ((IOSLibManageBase)ipoddevice.MediaManager).MediaDB.BeginAddMedia(ref nId, MediaDBCategoryType.Video);
                        IFileInfo _fileinfo = FileProvider.FromFile(videopath);
                        result = ((IOSLibManageBase)ipoddevice.MediaManager).MediaDB.UploadMedia(nId,
                           Path.GetFileNameWithoutExtension(_fileinfo.Name), _fileinfo.Name,
                           videopath, _fileinfo, MediaDBCategoryType.Video, new Progress());

                        if (!result)
                        {
                            Loger.WriteLine(String.Format("Repair video failed: {0}", videopath), LogLevel.Warning);
                            break;
                        }
                        else
                        {
                            i += 1;
                            Loger.WriteLine(String.Format("Repair Video count is: {0}", i), LogLevel.Warning);
                        }
                    }
                    catch (Exception ex)
                    {
                        Loger.WriteLine(String.Format("{0} add failed: {1}", videopath, ex), LogLevel.Error);
                    }

                }
            }

            return result;
        }

        /// <summary>
        /// Checks are made in this order: "ipodnano7" gives 3, "ipodnano4" or "ipodclassic" gives
        /// 1, and anything else, such as "ipodshuffle4", keeps 0.
        /// </summary>
        private int GetHashType(string model)
        {
            int hashtype = 0;

            if (model.Contains("nano7") || model.Contains("nano6"))
            {
                hashtype = 3;
            }
            else if (model.Contains("nano5") || model.Contains("nano4") || model.Contains("nano3") ||
                 model.Contains("nano2") || model.Contains("nano1") || model.Contains("classic"))
            {
                hashtype = 1;
            }

            return hashtype;
        }

        /// <summary>
        /// Scans the Music folder recursively; files that are neither music nor video are ignored,
        /// and a missing folder leaves both lists empty, so later re-add steps add nothing.
        /// </summary>
        private void GetMusicDirMedias()
        {
            string dir = Path.Combine(ipoddevice.BaseDevice.DevicePath, "iPod_Control/Music");

            if (Directory.Exists(dir))
            {
                string[] dirsfile = Directory.GetFiles(dir, "*.*", SearchOption.AllDirectories);
                if (dirsfile != null)
                {
                    foreach (string filename in dirsfile)
                    {
                        if (filename.IsMusic())
                        {
                            musicList.Add(filename);
                        }
                        else if (filename.IsVideo())
                        {
                            videoList.Add(filename);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Extension methods that classify a path by file name through MediaTypeHelper; any other media
    /// type yields false from both.
    /// </summary>
    static class RepairHelper
    {
        public static bool IsMusic(this string filepath)
        {
            return MediaTypeHelper.MediaTypeByFileName(filepath) == MediaType.Music;
        }

        public static bool IsVideo(this string filepath)
        {
            return MediaTypeHelper.MediaTypeByFileName(filepath) == MediaType.Video;
        }
    }
}
