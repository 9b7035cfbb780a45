/*
 * Keeps one media library (music, podcasts or TV) as the current one in static state, and loads,
 * saves and edits it through a shared ILibraryManager. For each library type, file paths are built
 * from TGConfig folders into dictionaries keyed "dbPath", "plistPath" and so on. Loading is
 * refused while the matching system app is running, which is detected through NSRunningApplication
 * by bundle identifier. Callers set libraryType and then call loadCurrentLibrary; Save,
 * masterPlaylist and the import helpers all go through currentLibraryManager, which is null until
 * a load creates a manager and again after disPose. ImportLibraryMedia wraps a device
 * IPlayableMedia with a local file path so it can be imported as ILibraryMedia, and
 * BatchOperationForNoiTunes uses these pieces to import media and copy device playlists into the
 * library.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Syromex.iTunes;
using ZALRELIN.Device;
using Syromex.Forms;
using ZALRELIN.Common;
using Syromex.Common;
using WUL.Localization;
using Foundation;
using AppKit;
using ScriptingBridge;
using System.ComponentModel;
using System.Security.Policy;


namespace IxtaDor.DeviceRes.MediaCommon
{
	/// <summary>
	/// Every member is static, so all callers share one current library type, one load state and
	/// one manager.
	/// </summary>
	public class LibraryMgrHelper
	{
        /// <summary>
        /// Written by loadLibrary, copyLibraryCacheFile and the currentLoadState getter; Save only
        /// proceeds while it is Success.
        /// </summary>
        public static LoadState loadState;
        /// <summary>
        /// Guards Save against re-entry; the finally block in Save clears it again.
        /// </summary>
        static bool isSaving;

        /// <summary>
        /// Chooses the entry that every per-type lookup below uses. Changing it does not reload or
        /// dispose the manager; call loadCurrentLibrary afterwards.
        /// </summary>
        public static LibraryType libraryType { get; set; }
        /// <summary>
        /// Built once on the first libraryPath call. The TV entry is computed from whichever folder
        /// exists at that moment and is not recomputed later.
        /// </summary>
        static Dictionary<LibraryType, Dictionary<String, string>> libraryPaths;
        /// <summary>
        /// Created by loadLibrary and released by disPose.
        /// </summary>
        static ILibraryManager libraryManager;

        public static string currentLibraryPath
        {
            get
            {
                // Every mapped type has a "dbPath" entry, so null here only comes from a path
                // dictionary without that key.
                var tempPath = libraryPath(libraryType);

                if (!tempPath.ContainsKey("dbPath"))
                {
                    return null;
                }

                return tempPath["dbPath"];
            }
        }

        public static string currentLibraryPlistPath
        {
            get
            {
                // Only the podcasts dictionary has a "plistPath" key, so for music and TV this is
                // null, and that null is what GetLibraryManager receives.
                var tempPath = libraryPath(libraryType);
                if (!tempPath.ContainsKey("plistPath"))
                {
                    return null;
                }
                return tempPath["plistPath"];
            }
        }

        public static LoadState currentLoadState
        {
            get
            {
                // Reading has a side effect. Once the app is seen running, loadState stays
                // isRunning even after the app quits, until loadLibrary resets it to Success.
                if (hasRunningForCurrentLibrary)
                    loadState = LoadState.isRunning;
                return loadState;
            }
        }

        public static string currentLibraryRootPath
        {
            get
            {
                return libraryRootPath(libraryType);
            }
        }

        public static bool loadCurrentLibrary()
        {
            return loadLibrary(libraryType);
        }
        /// <summary>
        /// Linear scan that returns the first playlist whose Type is Master, or null when there is
        /// none.
        /// </summary>
        public static IPlaylist masterPlaylist()
        {
            foreach (var playlist in currentLibraryManager.PlaylistList)
            {
                if (playlist.Type == PlaylistType.Master)
                    return playlist;
            }
            return null;
        }
        public static void addMediaToLibrary(ILibraryMedia media, string path)
        {
            // A null media or path leaves the library untouched and gives the caller no signal.
            if (media == null || path == null)
                return;

            ((ILibraryMedia)media).LocalPath = path;
            // LocalPath is set before Import so the manager sees where the file lives.
            currentLibraryManager.MediaList.Import( media);

            //add to master library
            masterPlaylist().Items.Add(((IObjectIdKeyDataItem)media).Id);
        }

		/// <summary>
		/// Paths come from the current libraryType while type is only passed to GetLibraryManager;
		/// loadCurrentLibrary passes libraryType, so the two agree there.
		/// </summary>
		public static bool loadLibrary(LibraryType type)
        {
            // Reset first so that a NotExsist or Occupation state from an earlier call does not
            // make copyLibraryCacheFile report failure.
            loadState = LoadState.Success;

            // The check happens before disPose, so an already loaded manager is kept while the
            // library's app is running.
            if (hasRunningForCurrentLibrary)
            {
                loadState = LoadState.isRunning;
                return false;
            }
            disPose();


            try
            {
                // With a missing database file this returns false and leaves loadState as
                // NotExsist for the caller to read.
                if (copyLibraryCacheFile(true))
                {
                    libraryManager = LibraryManagerHelper.GetLibraryManager(currentLibraryPath, currentLibraryPlistPath, type);
                    if (libraryManager != null)
                    {
                        // Returns true as soon as Load returns; loadLibraryComplete is the
                        // completion handler passed in and only logs.
                        libraryManager.Load(loadLibraryComplete, null);
                        return true;
                    }
                }
                
            }
            catch (Exception e)
            {
                loadState = LoadState.Occupation;//sometimes exception
                //can not unpack itunes db
                //notfiy by return wrong state
                Console.Write(e);
            }
           
            // Reached with loadState still Success when GetLibraryManager returns null, NotExsist
            // when the database file is missing, or Occupation after an exception.
            return false;
        }

        /// <summary>
        /// Returns true unless currentLibraryPath does not exist on disk, in which case it sets
        /// loadState to NotExsist and returns false. A null path also counts as missing, because
        /// File.Exists returns false for it. It also returns false when loadState was already
        /// NotExsist on entry.
        /// </summary>
        static bool copyLibraryCacheFile(bool toCacheDir)
        {
            if (!File.Exists(currentLibraryPath))
            {
                loadState = LoadState.NotExsist;
            }

            if (loadState != LoadState.NotExsist)
                return true;

            return false;
        }

        public static ILibraryManager currentLibraryManager
        {
            get
            {
                return libraryManager;
            }
        }

        public static string currentLibraryTitle
        {
            get
            {
                return libraryName(libraryType);
            }
        }

        /// <summary>
        /// The dictionary is rebuilt on each call with titles from ML.GetText; Video maps to the
        /// "TV" key, and any type not listed returns "Defaults".
        /// </summary>
        public static string libraryName(LibraryType type)
        { 
            Dictionary<LibraryType, string> dic = new Dictionary<LibraryType, string>()
            {
                {LibraryType.Podcasts,ML.GetText("INF_Podcasts", "Podcasts")},
                {LibraryType.Music,ML.GetText("INF_Music", "Music")},
                {LibraryType.Video,ML.GetText("INF_TV", "TV")},
            };

            if (!dic.ContainsKey(type))
                return "Defaults";

            return dic[type];
        }
		/// <summary>
		/// Returns false when the library is not loaded successfully or a save is already in
		/// progress. Once both guards pass it returns true whether or not the save threw, because
		/// exceptions are only logged.
		/// </summary>
		public static bool Save()
		{
			if(loadState != LoadState.Success)
				return false;
			if(isSaving)
			{
				return false;
			}
			try
			{
				// Set before calling into the manager so a nested call to Save during the save is
				// rejected.
				isSaving = true;
                // No completion handler or user state is passed to the manager's Save.
                currentLibraryManager.Save(null,null);
                try
                {
                    // Re-checks that the database file still exists; if it is gone, loadState
                    // becomes NotExsist and later Saves are refused until a reload.
                    copyLibraryCacheFile(false);
                }
                catch (Exception e)
                {
                    ZALRELIN.Common.Loger.Write(e);
                }
				Loger.WriteLine("Library save end");
				isSaving = false;
			}
			catch(Exception e)
			{
				Loger.WriteLine("Librabry save Except:",e);
				GC.Collect();
			}
			finally
			{
				// Runs on both paths, so isSaving is cleared even when the manager's Save throws.
				GC.Collect();
				isSaving = false;
			}
			return true;
		}

		
        /// <summary>
        /// Copies a library file into a "&lt;ProductName&gt; BackUp" folder next to it and returns
        /// the copy's path. The name is built from the file name, a timestamp to the second and the
        /// extension. It returns from inside the loop after the first entry enumerated, gives
        /// string.Empty on any failure, and gives null when the dictionary is empty.
        /// </summary>
        private static string Backup()
        {
            foreach (var libraryItem in libraryPath(libraryType))
            {
                string path = libraryItem.Value;
                string backupfile = string.Empty;

                string backupdir = string.Format("{0}/{1} BackUp", Path.GetDirectoryName(path), SimpleApplication.ProductName);
                try
                {
                    if (!System.IO.Directory.Exists(backupdir))
                    {
                        System.IO.Directory.CreateDirectory(backupdir);
                    }
                    if (System.IO.Directory.Exists(backupdir))
                    {
                        backupfile = string.Format("{0}/{1}_{2}.{3}", backupdir, 
                                                                      Path.GetFileName(path), 
                                                                      DateTime.Now.ToString("yyyy_MM_dd HH_mm_ss"), 
                                                                      Path.GetExtension(path));
                        // File.Copy does not overwrite, so a second backup within the same second
                        // throws, is logged, and yields an empty result.
                        System.IO.File.Copy(path, backupfile);
                    }
                }
                catch (Exception e)
                {
                    Loger.WriteLine(string.Format("Library Backup Media Exception: {0}", e.Message), LogLevel.Error);
                    backupfile = string.Empty;
                }
                return backupfile;
            }
            return null;
        }
         
        public static bool checkCurrentAppInstall {
            get 
            {
                return checkInstall(libraryType);
            }
        }

        /// <summary>
        /// Only checks that the fixed app bundle folder exists; a type not in the table returns
        /// false.
        /// </summary>
        public static bool checkInstall(LibraryType type)
        { 
            Dictionary<LibraryType, string> dic = new Dictionary<LibraryType, string>()
            {
                {LibraryType.Music,"/System/Applications/Music.app"},
                {LibraryType.Podcasts,"/System/Applications/Podcasts.app"},
                {LibraryType.Video,"/System/Applications/TV.app"},
            };

            if (!dic.ContainsKey(type))
                return false;

            return System.IO.Directory.Exists(dic[type]);
        }


        /// <summary>
        /// Returns null for a type with no entry; the per-type dictionaries are created once and
        /// then shared by every caller.
        /// </summary>
        public static Dictionary<String, string> libraryPath(LibraryType type)
        {
            if (libraryPaths == null)
            {
                libraryPaths = new Dictionary<LibraryType, Dictionary<string, string>>()
                {
                    {LibraryType.Music,musicLibraryPaths},
                    {LibraryType.Podcasts,podcastLibraryPaths},
                    {LibraryType.Video,TVLibraryPaths},
                };
            }
            if (!libraryPaths.ContainsKey(type))
                return null;
            return libraryPaths[type];
        }
        static Dictionary<String, string> musicLibraryPaths
        {
            get
            {
                // The music database sits inside the library package under
                // libraryRootPath(LibraryType.Music).
                return new Dictionary<string, string>() { { "dbPath", Path.Combine(libraryRootPath(LibraryType.Music), "Music Library.musiclibrary/Library.musicdb") } };
            }
        }
        static Dictionary<String, string> podcastLibraryPaths
        {
            get
            {
                // The database sits beside its SQLite companion files, the shared-memory file
                // (-shm) and the write-ahead log (-wal), while the plist is in a separate app
                // container folder.
                return new Dictionary<string, string>()
                {
                    {"dbPath", Path.Combine(TGConfig.LibraryPath, "Group Containers/243LU875E5.groups.com.apple.podcasts/Documents/MTLibrary.sqlite")},
                    {"shmPath", Path.Combine(TGConfig.LibraryPath, "Group Containers/243LU875E5.groups.com.apple.podcasts/Documents/MTLibrary.sqlite-shm")},
                    {"walPath", Path.Combine(TGConfig.LibraryPath, "Group Containers/243LU875E5.groups.com.apple.podcasts/Documents/MTLibrary.sqlite-wal")},
                    {"plistPath", Path.Combine(TGConfig.LibraryPath, "Containers/com.apple.podcasts/Data/Documents/PodcastsDB.plist")},
                };
            }
        }
        static Dictionary<String, string> TVLibraryPaths
        {
            get
            {
                // videoLibraryPath decides between the "TV" and "Videos" layouts.
                return new Dictionary<string, string>() { { "dbPath", videoLibraryPath } };
            }
        }

        static string libraryCopyDBPath
        {
            get
            {
                // Places a file with the same name as the current database in cacheDir, for
                // example Library.musicdb becomes <MyAppDataPath>/Library.musicdb.
                string path = currentLibraryPath;
                if (path != null)
                {
                    return Path.Combine(cacheDir, Path.GetFileName(path));
                }
                return null;
            }
        }
        static string libraryCopyPlistPath
        {
            get
            {
                // Same as libraryCopyDBPath but for the plist; it is null for any library that has
                // no plist.
                string path = currentLibraryPlistPath;
                if (path != null)
                {
                    return Path.Combine(cacheDir, Path.GetFileName(path));
                }
                return null;
            }
        }

        static string cacheDir
        {
            get
            {
                // Reading this property creates the directory if it is missing.
                String cacheDir = TGConfig.MyAppDataPath;
                if (!System.IO.Directory.Exists(cacheDir))
                {
                    System.IO.Directory.CreateDirectory(cacheDir);
                }

                return cacheDir;
            }
        }
        static string libraryRootPath(LibraryType type)
        {
            // Rebuilt on each call; a type not listed returns null.
            Dictionary<LibraryType, string> dic = new Dictionary<LibraryType, string>()
            {
                {LibraryType.Music,Path.Combine(TGConfig.AppConfig.WorkingDirectory.musicDir(),"Music")},
                {LibraryType.Podcasts,Path.Combine(TGConfig.LibraryPath, "Containers/com.apple.podcasts/Data/Documents")},
                {LibraryType.Video,videoRootPath},
            };

            if (!dic.ContainsKey(type))
                return null;
            return dic[type];
        }
        static string videoRootPath
        {
            get
            {
                // Prefers the "TV" folder, otherwise falls back to "Videos" without checking that
                // this folder exists.
                String appdir = Path.Combine(TGConfig.AppConfig.WorkingDirectory.videoDir(), "TV");
                if (!Directory.Exists(appdir))
                {
                    appdir = Path.Combine(TGConfig.AppConfig.WorkingDirectory.videoDir(), "Videos");
                }
                return appdir;
            }
        }
        static string videoLibraryPath
        {
            get
            {
                // Prefers the TV library database when the file exists, otherwise returns the
                // Videos path, which may not exist either; copyLibraryCacheFile then reports
                // NotExsist.
                string appdir = TGConfig.AppConfig.WorkingDirectory.videoDir();
                string path = Path.Combine(appdir, "TV/TV Library.tvlibrary/Library.tvdb");
                if (!File.Exists(path))
                {
                    path = Path.Combine(appdir, "Videos/Videos Library.tvlibrary/Library.tvdb");
                }

                return path;
            }
        }

        /// <summary>
        /// Bundle identifiers used both to find running instances and to launch the app.
        /// </summary>
        static private Dictionary<LibraryType, string> applicationIdenfier
        {
            get
            {
                return new Dictionary<LibraryType, string> {
                    {LibraryType.Music,"com.apple.Music"},
                    {LibraryType.Podcasts,"com.apple.podcasts"},
                    {LibraryType.Video,"com.apple.TV"},
                };
            }
        }

        static public bool hasRunningForCurrentLibrary
        {
            get
            {
                // True when at least one process with the current type's bundle identifier is
                // running.
                return runningApplications.Length != 0;
            }
        }

        static private NSRunningApplication[] runningApplications
        {
            get
            {
                var dic = applicationIdenfier;
                if (dic.ContainsKey(libraryType))
                    return NSRunningApplication.GetRunningApplications(dic[libraryType]);
                return null;
            }

        }

        static public void terminateCurrentLibraryApp() {

            // ForceTerminate kills each instance without asking it to quit normally, so unsaved
            // changes in that app are lost.
            foreach (NSRunningApplication application in runningApplications)
            {
                application.ForceTerminate();
            }
        }
        static public void runLibraryApp()
        { 
            var dic = applicationIdenfier;
            if (dic.ContainsKey(libraryType))
            {
                string applicationId = dic[libraryType];
                // Launches the app hidden; nothing happens for a type that has no bundle
                // identifier.
                NSWorkspace.SharedWorkspace.LaunchApp(applicationId, NSWorkspaceLaunchOptions.Hide, NSAppleEventDescriptor.NullDescriptor, IntPtr.Zero);
            }
        }
        static void loadLibraryComplete(Object sender, SyncCompletedEventArgs e)
        {
            Console.WriteLine("load Complete");
        }
        static void saveLibraryComplete(Object sender, SyncCompletedEventArgs e)
        {
        }

        public static bool isLiraryType(LibraryType type)
        {
            return type == libraryType;
        }

        /// <summary>
        /// Disposes through an IDisposable cast and then clears the field, so currentLibraryManager
        /// is null until the next loadLibrary.
        /// </summary>
        static public void disPose()
        {
            if (libraryManager != null)
            {
                ((IDisposable)libraryManager).Dispose();
                libraryManager = null;
            }
        }
    }


    /// <summary>
    /// Adapter that implements each library interface explicitly. Most members cast the wrapped
    /// media to the interface and forward, which throws InvalidCastException if the wrapped object
    /// lacks that interface. Only LocalPath is stored here, and the ILibraryMediaMetaInfo members
    /// return fixed defaults.
    /// </summary>
    public class ImportLibraryMedia : ILibraryMedia
    {

        IPlayableMedia media;
        String path;

        public ImportLibraryMedia(IPlayableMedia playableMedia, string localPath)
        {
            // No null check; with a null media every forwarding member throws
            // NullReferenceException.
            media = playableMedia;
            path = localPath;
        }

        //ILibraryMedia
        string ILibraryMedia.LocalPath
        {
            // The only value held by the wrapper itself. LibraryMgrHelper.addMediaToLibrary
            // overwrites it just before Import.
            get { return path; }
            set { path = value; }
        }

        double IPlayableMedia.Duration
        {
            get { return media.Duration; }
        }

        //IMedia
        MediaCategoryType IMedia.Category
        {
            get { return ((IMedia)media).Category; }
        }
        //IFileMedia

        string IFileMedia.FileName
        {
            get { return ((IFileMedia)media).FileName; }
        }

        string IFileMedia.Path
        {
            get { return ((IFileMedia)media).Path; }
        }

        string IFileMedia.Extension
        {
            get { return ((IFileMedia)media).Extension; }
        }

        string IFileMedia.MimeType
        {
            get { return ((IFileMedia)media).MimeType; }
        }

        StoreMedium IFileMedia.StoreMedium
        {
            get { return ((IFileMedia)media).StoreMedium; }
        }

        MediaAttributes IFileMedia.Attributes
        {
            get { return ((IFileMedia)media).Attributes; }
        }
        //IBaseMedia
        MediaType IBaseMedia.MediaType
        {
            get { return ((IBaseMedia)media).MediaType; }
        }

        Int64 IBaseMedia.Size
        {
            get { return ((IBaseMedia)media).Size; }
        }

        //IRenamableTitledObject
        string IRenamableTitledObject.Title
        {
            get { return ((IRenamableTitledObject)media).Title; }
            set
            {
                ((IRenamableTitledObject)media).Title = value;
            }
        }
        //ITitledObject
        string ITitledObject.Title
        {
            // Reads through IRenamableTitledObject, so both Title views give the same value.
            get { return ((IRenamableTitledObject)media).Title; }
        }
        //ITimeObject

        DateTime ITimeObject.AddedTime
        {
            get { return ((ITimeObject)media).AddedTime; }
        }

        DateTime ITimeObject.ModifiedTime
        {
            get { return ((ITimeObject)media).ModifiedTime; }
        }



        //IDataItem
        DataItemState IDataItem.ItemState
        {
            get { return ((IDataItem)media).ItemState; }
        }

        object IDataItem.OriginalRecord
        {
            get { return ((IDataItem)media).OriginalRecord; }
        }

        object IDataItem.Record
        {
            get { return ((IDataItem)media).Record; }
        }

        bool IDataItem.Modified
        {
            get { return ((IDataItem)media).Modified; }
        }

        //IRecoveryDataItem
        RecoveryDataItemState IRecoveryDataItem.RecoveryState
        {
            get { return ((IRecoveryDataItem)media).RecoveryState; }
        }


        //IObjectIdKeyDataItem
        object IObjectIdKeyDataItem.Id
        {
            get { return ((IObjectIdKeyDataItem)media).Id; }
        }

        //ILibraryMediaMetaInfo
        String ILibraryMediaMetaInfo.AlbumArtist
        {
            // These setters only reassign their own parameter, so nothing is stored, and every
            // read returns the fixed default.
            get { return ""; }
            set { value = ""; }
        }
        Boolean ILibraryMediaMetaInfo.Compilation
        {
            get { return false; }
            set { value = false; }
        }
        Int32 ILibraryMediaMetaInfo.PlayCountUser
        {
            get { return 0; }
            set { value = 0; }
        }
        Int32 ILibraryMediaMetaInfo.PlayCountRecent
        {
            get { return 0; }
            set { value = 0; }
        }
        Int32 ILibraryMediaMetaInfo.SampleRate
        {
            get { return 0; }
            set { value = 0; }
        }
        Int32 ILibraryMediaMetaInfo.Bitrate
        {
            get { return 0; }
            set { value = 0; }
        }
        Int32 ILibraryMediaMetaInfo.BPM
        {
            get { return 0; }
            set { value = 0; }
        }
        Int32 ILibraryMediaMetaInfo.TrackNumber
        {
            get { return 0; }
            set { value = 0; }
        }
        Int32 ILibraryMediaMetaInfo.TrackCount
        {
            get { return 0; }
            set { value = 0; }
        }
        Int32 ILibraryMediaMetaInfo.DiscNumber
        {
            get { return 0; }
            set { value = 0; }
        }
        Int32 ILibraryMediaMetaInfo.DiscCount
        {
            get { return 0; }
            set { value = 0; }
        }
        Int32 ILibraryMediaMetaInfo.EpisodeNumber
        {
            get { return 0; }
            set { value = 0; }
        }
        Int32 ILibraryMediaMetaInfo.Rating
        {
            get { return 0; }
            set { value = 0; }
        }
        Int32 ILibraryMediaMetaInfo.SkipCountUser
        {
            get { return 0; }
            set { value = 0; }
        }
        Int32 ILibraryMediaMetaInfo.SkipCountRecent
        {
            get { return 0; }
            set { value = 0; }
        }
        Int32 ILibraryMediaMetaInfo.Volume
        {
            get { return 0; }
            set { value = 0; }
        }
        DateTime ILibraryMediaMetaInfo.PurchasedDate
        {
            // Evaluated at each read, so two reads of any of these dates give different times.
            get { return DateTime.Now; }
            set { value = DateTime.Now; }
        }

        Int32 ILibraryMediaMetaInfo.Season
        {
            get { return 0; }
            set { value = 0; }
        }
        DateTime ILibraryMediaMetaInfo.ReleasedDate
        {
            get { return DateTime.Now; }
            set { value = DateTime.Now; }
        }
        DateTime ILibraryMediaMetaInfo.LastPlayDate
        {
            get { return DateTime.Now; }
            set { value = DateTime.Now; }
        }
        DateTime ILibraryMediaMetaInfo.LastSkipDate
        {
            get { return DateTime.Now; }
            set { value = DateTime.Now; }
        }
        Int32 ILibraryMediaMetaInfo.MediaKind
        {
            get { return 0; }
            set { value = 0; }
        }
        Int32 ILibraryMediaMetaInfo.AlbumRating
        {
            get { return 0; }
            set { value = 0; }
        }
        Int32 ILibraryMediaMetaInfo.SkipWhenShuffling
        {
            get { return 0; }
            set { value = 0; }
        }
        Int32 ILibraryMediaMetaInfo.RememberPlaybackPosition
        {
            get { return 0; }
            set { value = 0; }
        }
        String ILibraryMediaMetaInfo.Description
        {
            get { return ""; }
            set { value = ""; }
        }
        String ILibraryMediaMetaInfo.Composer
        {
            get { return ""; }
            set { value = ""; }
        }
        Boolean ILibraryMediaMetaInfo.HasArtwork
        {
            // Always false, regardless of whether the wrapped media has a thumbnail.
            get { return false; }
        }



        //IBaseMetaInfo
        string IBaseMetaInfo.Artist
        {
            // Unlike the metadata defaults above, artist, album, genre and year pass both reads
            // and writes through to the wrapped media.
            get { return ((IBaseMetaInfo)media).Artist; }
            set { ((IBaseMetaInfo)media).Artist = value; }
        }

        string IBaseMetaInfo.Album
        {
            get { return ((IBaseMetaInfo)media).Album; }
            set { ((IBaseMetaInfo)media).Album = value; }
        }

        string IBaseMetaInfo.Genre
        {
            get { return ((IBaseMetaInfo)media).Genre; }
            set { ((IBaseMetaInfo)media).Genre = value; }
        }

        int IBaseMetaInfo.Year
        {
            get { return ((IBaseMetaInfo)media).Year; }
            set { ((IBaseMetaInfo)media).Year = value; }
        }

        //IDataItem
        void IDataItem.AcceptChanges()
        {
            ((IDataItem)media).AcceptChanges();
        }

        /// <summary>
        /// The wrapped item is attached to the owner list, not this wrapper.
        /// </summary>
        void IDataItem.Attach(IDataItemListInternal owner)
        {
            ((IDataItem)media).Attach(owner);
        }

        void IDataItem.BeginEdit()
        {
            ((IDataItem)media).BeginEdit();
        }

        void IDataItem.CancelEdit()
        {
            ((IDataItem)media).CancelEdit();
        }

        void IDataItem.Delete()
        {
            ((IDataItem)media).Delete();
        }

        void IDataItem.Detach()
        {
            ((IDataItem)media).Detach();
        }

        void IDataItem.EndEdit()
        {
            ((IDataItem)media).EndEdit();
        }

        //IFileMedia
        IAsyncTask IFileMedia.Get(IFileConsumer storage, SyncCompletedHandler completed, object userState)
        {
            // File transfer, thumbnail and stream calls all run on the wrapped media, which keeps
            // its own Path; LocalPath is not used by them.
            return ((IFileMedia)media).Get(storage, completed, userState);
        }

        IAsyncTask IThumbnailMedia.GetThumbnail(IFileConsumer storage, System.Drawing.Size resolution, SyncCompletedHandler completed, object userState)
        {
            return ((IThumbnailMedia)media).GetThumbnail(storage, resolution, completed, userState);
        }

        Stream IFileMedia.Open(FileStreamAccess mode, FileOptions options)
        {
            return ((IFileMedia)media).Open(mode, options);
        }

        IAsyncTask IFileMedia.Put(IFileProvider source, SyncCompletedHandler completed, object userState)
        {
            return ((IFileMedia)media).Put(source, completed, userState);
        }
        //IRecoveryDataItem
        void IRecoveryDataItem.Recover()
        {
            ((IRecoveryDataItem)media).Recover();
        }

        void IDataItem.RejectChanges()
        {
            ((IDataItem)media).RejectChanges();
        }
        //IMobileItemSync
        IAsyncTask IMobileItemSync.Save(SyncItemCompletedHandler completed, object userState)
        {
            // Saving runs on the wrapped item with the caller's completion handler.
            return ((IMobileItemSync)media).Save(completed, userState);
        }

        void IDataItem.SetModified()
        {
            ((IDataItem)media).SetModified();
        }

        IAsyncTask IThumbnailMedia.SetThumbnail(IFileProvider source, SyncCompletedHandler completed, object userState)
        {
            return ((IThumbnailMedia)media).SetThumbnail(source, completed, userState);
        }
    }


	/// <summary>
	/// Helpers that write into whatever library LibraryMgrHelper currently holds, so a library must
	/// be loaded first.
	/// </summary>
	public class BatchOperationForNoiTunes
	{
		
		public static  void addMediaToLibrary(ZALRELIN.Device.IPlayableMedia iOSMedia,string localPath)
		{
            var playlist = LibraryMgrHelper.masterPlaylist();
            // The wrapper carries localPath from its constructor, so no separate LocalPath
            // assignment is needed before Import.
            var trackMedia = new ImportLibraryMedia(iOSMedia, localPath);
            // Imports into the library's MediaList only; this method adds nothing to any playlist.
            LibraryMgrHelper.currentLibraryManager.MediaList.Import(trackMedia);
		}

        /// <summary>
        /// Returns Failed when the match has no device playlist. Otherwise it creates a library
        /// playlist titled like the device playlist, or, when IsExsistInItunes is set, finds one by
        /// the device playlist's Id. It then adds each difference item already in the library by
        /// MediaId.
        /// </summary>
        public static ExportResult addPlaylistToLibrary(PlaylistMatchInfo matchInfo)
        {
            if (matchInfo.Playlist == null)
            {
                return ExportResult.Failed;
            }
			
            var result = ExportResult.OK;
            var deviceplaylist = matchInfo.Playlist;
            IPlaylist itunesPlaylist = null;
            if (!matchInfo.IsExsistInItunes)
            {
                itunesPlaylist = LibraryMgrHelper.currentLibraryManager.PlaylistList.Add(((IRenamableTitledObject)deviceplaylist).Title);
            }
            else
            {
                // Lookup uses the device playlist's Id, so it only succeeds when that Id is also
                // the library playlist's Id.
                itunesPlaylist = LibraryMgrHelper.currentLibraryManager.PlaylistList.Find(((IObjectIdKeyDataItem)deviceplaylist).Id);
            }

            if (itunesPlaylist != null)
            {
                foreach (var item in matchInfo.DifferenceItems)
                {
                    // Items not yet in the library are skipped without changing the result.
                    if (item.IsExsistInItunes)
                    {
                        itunesPlaylist.Items.Add(item.MediaId);
                    }
                }
            }
            else {
                // Reached when Add or Find returns null; no items are added and SetSame is not
                // called.
                result = ExportResult.Failed;
            }

            if (result == ExportResult.OK)
                matchInfo.SetSame(0);

            return result;
        }
		
	}
}
