/*
 * Manages one process-wide iTunes library. It finds the library file, copies it into the
 * application's data folder, keeps a stream open on that copy and parses it into Library,
 * recording the outcome as a LoadState. Edits such as DeleteTrackAndBackup and RemoveTrack change
 * Library in memory. Save backs up the current file, rewrites the working copy and copies it back
 * over the original. LoadLibrary must reach Success before Save or the track methods act, and
 * Close releases the parsed library and stream. When Global.hasBeyond1015System is set, loading,
 * saving, state and paths are delegated to LibraryMgrHelper.
 */
using System;
using System.Collections.Generic;
using ZALRELIN.Common;
using IOFile = System.IO.File;
using System.Xml;
using System.Diagnostics;
using System.Windows.Forms;

using Syromex.iTunes;
using System.IO;

namespace IxtaDor.DeviceRes.MediaCommon
{
    public class iTunesLibraryHelper
    {
        private const string FLAG_FILE_EXT = ".imtf";

        /// <summary>
        /// Computed once at type initialisation, which reads CuriTunesLibraryPath; the folder is
        /// '&lt;ProductName&gt; BackUp' beside the library file.
        /// </summary>
        public static readonly string BACKUP_ITUNESLIBRARY_DIR =
            string.Format(@"{0}/{1} BackUp", Path.GetDirectoryName(CuriTunesLibraryPath),
                    Syromex.Forms.SimpleApplication.ProductName);

        public static readonly string BACKUP_Exception_ITUNESLIBRARY_DIR =
                    string.Format(@"{0}/{1} Exception", Path.GetDirectoryName(CuriTunesLibraryPath),
                            Syromex.Forms.SimpleApplication.ProductName);
        private static iTunesLibrary library = null;
        /// <summary>
        /// Cached outcome of the last load; the LoadState property can replace it with isRunning.
        /// </summary>
        private static LoadState libraryLoadState = LoadState.Unknown;
        private static bool IsItunesItlLocked = false;
        /// <summary>
        /// Exposed for callers to lock on; the methods of this class do not take it themselves.
        /// </summary>
        private static readonly object syncRoot = new object();
        public static object SyncRoot { get { return syncRoot; } }

        public static iTunesLibrary Library { get { return library; } }

        public static LoadState LoadState
        {
            get
            {
                // While iTunes is running, the cached state is overwritten with isRunning and
                // stays so until LoadLibrary sets it again.
                if (Global.hasBeyond1015System)
                {
                    return LibraryMgrHelper.currentLoadState;
                }
                if (IsiTunesStart())
                {
                    libraryLoadState = LoadState.isRunning;
                }
                return libraryLoadState;
            }
        }
        private static string curiTunesLibraryPath;
        /// <summary>
        /// Resolved lazily by GetCurrentLibraryPath and cached for the rest of the process.
        /// </summary>
        public static string CuriTunesLibraryPath
        {
            get
            {
                if (string.IsNullOrEmpty(curiTunesLibraryPath))
                {
                    curiTunesLibraryPath = GetCurrentLibraryPath();
                }
                return curiTunesLibraryPath;
            }
        }

        private static string iTunesLibCopyPath;
        /// <summary>
        /// Working copy in MyAppDataPath with the same file name as the library; the folder is
        /// created on first access.
        /// </summary>
        private static string iTunesLibaryCopyPath
        {
            get
            {
                if (string.IsNullOrEmpty(iTunesLibCopyPath))
                {
                    DirectoryInfo d = new DirectoryInfo(TGConfig.MyAppDataPath);
                    if (!d.Exists)
                    {
                        d.Create();
                    }
                    iTunesLibCopyPath = System.IO.Path.Combine(TGConfig.MyAppDataPath, System.IO.Path.GetFileName(CuriTunesLibraryPath));
                }
                return iTunesLibCopyPath;
            }
        }
        /// <summary>
        /// Prefers 'iTunes Library.itl' inside Global.CurriTunesLibPath when that file exists.
        /// Otherwise, or if that lookup throws, it returns the same file name in the user's
        /// Music/iTunes folder.
        /// </summary>
        public static string GetCurrentLibraryPath()
        {
            string strDefaultPath = System.IO.Path.Combine(Foundation.NSSearchPath.GetDirectories(Foundation.NSSearchPathDirectory.MusicDirectory, Foundation.NSSearchPathDomain.User, true)[0] + "/iTunes", "iTunes Library.itl");
            try
            {
                string resultPath = System.IO.Path.Combine(Global.CurriTunesLibPath, "iTunes Library.itl");
                if (System.IO.File.Exists(resultPath))
                {
                    return resultPath;
                }
            }
            catch (Exception ex)
            {
                Loger.WriteLine("iTunesLibraryHelper GetCurrentLibraryPath Except:", ex);
            }
            return strDefaultPath;
        }


        private static System.IO.Stream readStream;
        private static String _ItunesMediaPath;
        public static string ItunesMediaPath
        {
            get
            {
                // On newer systems the path comes from LibraryMgrHelper. Otherwise the plist's
                // Music Folder is cached. An empty result falls back to Global.CurriTunesLibPath
                // without being cached, so the lookup runs again on the next read.
                if (Global.hasBeyond1015System)
                {
                    return LibraryMgrHelper.currentLibraryRootPath;
                }
                if (string.IsNullOrEmpty(_ItunesMediaPath))
                {
                    _ItunesMediaPath = GetItunesMediaPath();
                }
                if (string.IsNullOrEmpty(_ItunesMediaPath))
                {
                    return Global.CurriTunesLibPath;
                }
                _ItunesMediaPath = new DirectoryInfo(_ItunesMediaPath).FullName;
                return _ItunesMediaPath;
            }
        }

        /// <summary>
        /// Reads the XML plist at Global.iTunesMusicPath, takes the value after the 'Music Folder'
        /// key, URL-decodes it and returns its full path. If no key matches, the plist's own folder
        /// is used. A missing file, a missing dict or any parse error yields an empty string.
        /// </summary>
        private static string GetItunesMediaPath()
        {
            string filepath = Global.iTunesMusicPath;
            string parentPath = "";
            try
            {
                if (string.IsNullOrEmpty(filepath))
                    return "";

                if (IOFile.Exists(filepath))
                {
                    parentPath = System.IO.Path.GetDirectoryName(filepath);
                    XmlDocument doc = new XmlDocument();
                    // A null resolver keeps Load from fetching the DTD or other external resources
                    // the plist refers to.
                    doc.XmlResolver = null;
                    Trace.WriteLine("iTunesLibraryHelper GetItunesMediaPath Load xmlPath Begin");
                    doc.Load(filepath);
                    Trace.WriteLine("iTunesLibraryHelper GetItunesMediaPath Load xmlPath End");
                    XmlNamespaceManager xmlNs = new XmlNamespaceManager(doc.NameTable);
                    xmlNs.AddNamespace("w3org", "http://www.w3.org/1999/xhtml");
                    // Picks the dict that has a key element with text 'Music Folder'; in plist
                    // form each key element is followed by its value element.
                    XmlNode mediaNode = doc.SelectSingleNode("plist/dict[key='Music Folder']");
                    foreach (XmlElement element in mediaNode.ChildNodes)
                    {
                        if (element.InnerText == "Music Folder")
                        {
                            parentPath = (element.NextSibling as XmlElement).InnerText;
                            break;
                        }
                    }
                }
                parentPath = HttpHelper.UrlDecode(parentPath);
                return new DirectoryInfo(parentPath).FullName;
            }
            catch (Exception ex)
            {
                Trace.WriteLine(string.Format("iTunesLibraryHelper GetItunesMediaPath Exception:{0} Filepath :{1}", ex.ToString(), parentPath));
            }
            return "";
        }

        public static System.Version ITLVersion;

        #region Load Save
        public static void LoadLibrary()
        {
            // On newer systems LibraryMgrHelper loads first, and then the same path-based load
            // below also runs.
            if (Global.hasBeyond1015System)
            {
                LibraryMgrHelper.loadCurrentLibrary();
                LoadLibrary(iTunesLibraryHelper.CuriTunesLibraryPath);
            }
            else
            {
                LoadLibrary(iTunesLibraryHelper.CuriTunesLibraryPath);
            }
        }

        public static void LockItunesItl()
        {
            if (IsItunesItlLocked)
            {
                return;
            }
            IsItunesItlLocked = true;
        }

        /// <summary>
        /// Probes whether the library file can be opened exclusively. File.Open with only a mode
        /// asks for read-write access and no sharing, so any other holder makes it throw and the
        /// method returns false. A missing file counts as loadable.
        /// </summary>
        public static bool iTunesCanLoad()
        {
            FileStream fs = null;
            bool blResult = true;
            try
            {
                if (File.Exists(CuriTunesLibraryPath))
                {
                    fs = File.Open(CuriTunesLibraryPath, FileMode.Open);
                }
            }
            catch (Exception ex)
            {
                Loger.WriteLine("iTunesLibbraryHelper iTunesCanLoad except:", ex);
                blResult = false;
            }
            finally
            {
                if (fs != null)
                {
                    fs.Close();
                    fs.Dispose();
                    fs = null;
                }
            }

            return blResult;
        }

        public static void UnLockItunesItl()
        {
        }

        public static void Close()
        {
            if (Global.hasBeyond1015System)
            {
                LibraryMgrHelper.disPose();
            }
            else
            {
                UnLockItunesItl();
                // This reads the LoadState property, so while iTunes is running the state reads
                // isRunning and nothing is released here.
                if (iTunesLibraryHelper.LoadState == LoadState.Success)
                {
                    if (library != null)
                    {
                        library.Close();
                    }

                    if (readStream != null)
                    {
                        readStream.Close();
                        readStream.Dispose();
                    }
                    library = null;
                    libraryLoadState = LoadState.Unknown;
                    GC.Collect();
                }
            }
        }

        /// <summary>
        /// The steps run in order. A running iTunes or a missing file sets the state and stops. An
        /// already open stream and library make the call a no-op. Otherwise the library is copied
        /// over the working copy, and that copy is opened and parsed, so the original file stays
        /// untouched until Save copies back.
        /// </summary>
        private static void LoadLibrary(string libraryPath)
        {
            Loger.WriteLine(String.Format("iTunes library path :{0}", libraryPath), LogLevel.Normal);
            if (IsiTunesStart())
            {
                libraryLoadState = LoadState.isRunning;
                DisResource();
                return;
            }
            //Could not find the library file
            if (!IOFile.Exists(libraryPath))
            {
                libraryLoadState = LoadState.NotExsist;
                return;
            }

            // Both must be set; Save leaves the stream null, so the next call after a save reloads
            // from the original file.
            if ((readStream != null) && (library != null))
            {
                return;
            }

            try
            {
                File.Copy(libraryPath, iTunesLibaryCopyPath, true);
            }
            catch (Exception ex)
            {
                Loger.Write(ex);
            }

            // Without a copy nothing is opened, and the load state keeps its previous value.
            if (!File.Exists(iTunesLibaryCopyPath))
            {
                Loger.WriteLine(String.Format("iTunes library Copy path :{0} not exists", iTunesLibaryCopyPath), LogLevel.Normal);
                return;
            }

            try
            {
                LockItunesItl();
                // Read-write access with FileShare.Read lets other readers open the copy while
                // keeping writers out; a failure to open is recorded as Occupation.
                readStream = System.IO.File.Open(iTunesLibaryCopyPath, System.IO.FileMode.Open, System.IO.FileAccess.ReadWrite, System.IO.FileShare.Read);
                libraryLoadState = LoadState.Success;
            }
            catch (Exception ex)
            {
                Loger.Write(ex);
                libraryLoadState = LoadState.Occupation;
            }

            if (readStream != null)
            {
                // The condition reduces to the state not being Occupation.
                if ((libraryLoadState == LoadState.Success) || (libraryLoadState != LoadState.Success && libraryLoadState != LoadState.Occupation))
                {
                    try
                    {
                        library = iTunesLibrary.FromStream(readStream, iTunesLibaryCopyPath);
                        readStream.Position = 0;
                        // Libraries older than 10.5 are refused: the state becomes
                        // VersionNoSupport and the parsed library and stream are dropped.
                        if (library.Version < new Version(10, 5, 0, 0))
                        {
                            libraryLoadState = LoadState.VersionNoSupport;
                            Loger.WriteLine(String.Format("Parse iTunesLibrary VersionNoSupport,Version {0}", library.Version), LogLevel.Normal);
                            DisResource();
                        }
                    }
                    catch (Exception ex)
                    {
                        Loger.WriteLine(String.Format("Parse iTunesLibrary Exception,Message {0}", ex.Message), LogLevel.Normal);
                        libraryLoadState = LoadState.LoadException;
                        DisResource();
                        LockItunesItl();
                    }
                }
            }
        }

        /// <summary>
        /// Drops the parsed library and the stream without touching the load state, so callers set
        /// the state themselves.
        /// </summary>
        static void DisResource()
        {
            if (Global.hasBeyond1015System)
            {
                LibraryMgrHelper.disPose();
                return;
            }
            library = null;
            if (readStream != null)
            {
                readStream.Dispose();
                readStream = null;
            }
        }

        /// <summary>
        /// Polls every 100 ms while a save is running and gives up after 60000 ms have passed since
        /// the call.
        /// </summary>
        public static void WaitiTunesLibarySaveFinished()
        {
            if (!isSaveing)
            {
                return;
            }
            int tickCount = Environment.TickCount;
            do
            {
                System.Threading.Thread.Sleep(100);
            }
            while (isSaveing && ((Environment.TickCount - tickCount) < 60000));
        }
        public static int GetProductVersion(string itunesVersion)
        {
            string VERSION_RELEASE_MASK = ".";
            string RELEASE_STRING = string.Empty;
            itunesVersion = itunesVersion.Replace(VERSION_RELEASE_MASK, RELEASE_STRING);
            int v = int.Parse(itunesVersion);
            if (v > 10000)
                return v / 100;
            else if (v > 1000)
                return v / 10;
            else
                return v;
        }
        private static bool isSaveing = false;
        /// <summary>
        /// Requires a non-delegated load in the Success state and refuses a save while another is
        /// running. The open stream is disposed so the copy can be recreated, then the original is
        /// backed up and Library is written into the copy. The copy is then copied over the
        /// original, and a failure in that last step is only logged.
        /// </summary>
        public static bool Save()
        {
            if (Global.hasBeyond1015System)
            {
                return LibraryMgrHelper.Save();
            }

            Loger.WriteLine("==>iTunesLibrary save", LogLevel.Normal);
            if (libraryLoadState != LoadState.Success)
            {
                return false;
            }
            if (isSaveing)
            {
                Loger.WriteLine("==>>iTunesLibrary isSaveing", LogLevel.Normal);
                return false;
            }

            string backUpFile = string.Empty;
            try
            {
                // The flag is cleared in finally, which also ends the wait in
                // WaitiTunesLibarySaveFinished.
                isSaveing = true;
                if (readStream != null)
                {
                    readStream.Dispose();
                    readStream = null;
                }

                backUpFile = Backup();
                int start = Environment.TickCount;
                Loger.WriteLine(String.Format("iTuneslibary Save begin {0}", start), LogLevel.Normal);
                // File.Create truncates the working copy before Library.Save writes the whole
                // library into it.
                using (Stream st = System.IO.File.Create(iTunesLibaryCopyPath))
                {
                    Library.Save(st);
                    Trace.WriteLine("lib save finished");
                }
                Loger.WriteLine(String.Format("iTuneslibary Save end {0} time {1}", start, (Environment.TickCount - start)), LogLevel.Normal);
                UnLockItunesItl();
                try
                {
                    File.Copy(iTunesLibaryCopyPath, CuriTunesLibraryPath, true);
                }
                catch (Exception ex)
                {
                    Loger.Write(ex);
                }
                Loger.WriteLine("==>>iTunesLibrary save end", LogLevel.Normal);
                return true;
            }
            catch (Exception ex1)
            {
                Loger.WriteLine("iTunesLibraryHelper save Except:", ex1);
                GC.Collect();
            }
            finally
            {
                GC.Collect();
                isSaveing = false;
                LockItunesItl();
            }
            return true;
        }

        /// <summary>
        /// Copies the loaded library's file, or the original library path when nothing is loaded,
        /// into the backup folder under a name stamped to the second. A missing folder, or a second
        /// backup in the same second, returns an empty string, because File.Copy here does not
        /// overwrite.
        /// </summary>
        private static string Backup()
        {
            string filePath = string.Empty;
            DiagnosticsBackupPath();

            if (Directory.Exists(BACKUP_ITUNESLIBRARY_DIR))
            {
                try
                {
                    filePath = string.Format("{0}/iTunes Library {1}.itl",
                        BACKUP_ITUNESLIBRARY_DIR, System.DateTime.Now.ToString("yyyy_MM_dd HH_mm_ss"));

                    if (library != null)
                    {
                        System.IO.File.Copy(library.LibFilePath, filePath);
                    }
                    else
                    {
                        System.IO.File.Copy(curiTunesLibraryPath, filePath);
                    }
                }
                catch (Exception ex)
                {
                    Loger.WriteLine(string.Format("Backup Media Exception: {0}", ex.Message), LogLevel.Error);
                    filePath = string.Empty;
                }
            }
            return filePath;
        }

        private static void DiagnosticsBackupPath()
        {
            try
            {
                if (!Directory.Exists(BACKUP_ITUNESLIBRARY_DIR))
                    Directory.CreateDirectory(BACKUP_ITUNESLIBRARY_DIR);
            }
            catch (Exception ex)
            {
                Loger.WriteLine(string.Format("Back up itunes library dir create Exception:{0}", ex.Message), LogLevel.Error);
            }
        }
        #endregion

        /// <summary>
        /// Shows the message that fits the current LoadState and returns Cancel unless an info box
        /// supplied a result; states not listed show nothing.
        /// </summary>
        public static DialogResult HandleResult(System.Windows.Forms.IWin32Window owner)
        {

            DialogResult result = DialogResult.Cancel;
            LoadState loadState = iTunesLibraryHelper.LoadState;
            switch (loadState)
            {
                case LoadState.Occupation:
                case LoadState.isRunning:
                    // If iTunes is still running, the user is asked to quit it. Yes terminates
                    // each running app with the iTunes bundle identifier, or the current library
                    // app on newer systems, and the result stays Cancel either way.
                    if (iTunesLibraryHelper.IsiTunesStart())
                    {
                        string ItLibraryName = Global.libraryAppName;
                        if (MsgBox.ShowQuestion(string.Format(WUL.Localization.ML.GetText("INF_LibraryRunningTips", "{0} is running. Quit {1} now? {2} must be closed to go on."), ItLibraryName, ItLibraryName, ItLibraryName))
                            == DialogResult.Yes)
                        {
                            if (Global.hasBeyond1015System)
                            {
                                LibraryMgrHelper.terminateCurrentLibraryApp();
                            }
                            else
                            {
                                foreach (AppKit.NSRunningApplication itApp in AppKit.NSRunningApplication.GetRunningApplications("com.apple.iTunes"))
                                {
                                    itApp.Terminate();
                                }
                            }
                        }
                    }
                    else
                    {
                        result = MsgBox.ShowInfo(string.Format(WUL.Localization.ML.GetText("INF_iTunesOccupy","Your {0} Library is locked by other program. Please close the program and try again.")
                                        , Global.libraryAppName));
                    }
                    break;
                case LoadState.NotExsist:
                case LoadState.LoadException:
                    // The fallback text has no placeholders, so string.Format ignores the three
                    // name arguments unless a translated text uses them.
                    string ItLibraryName4 = Global.libraryAppName;
                    result = MsgBox.ShowInfo(string.Format(
                      WUL.Localization.ML.GetText("INF_iTunesLibraryWrong", "Something goes wrong with your iTunes Library, and transferring media to iTunes is not permitted. Please restart and then close iTunes to try again.")
                                        ,
                                         ItLibraryName4, ItLibraryName4, ItLibraryName4));
                    break;
                case LoadState.VersionNoSupport:
                    result = MsgBox.ShowInfo(WUL.Localization.ML.GetText("INF_iTunesVersionNoSupport", "A later version of iTunes is required. Please update iTunes before transferring media files to/from iTunes library."));
                    break;
            }
            return result;
        }

        private static bool IsiTunesStart()
        {
            if (Global.hasBeyond1015System)
            {
                // Older systems look for any running application with the iTunes bundle
                // identifier.
                return LibraryMgrHelper.hasRunningForCurrentLibrary;
            }
            return AppKit.NSRunningApplication.GetRunningApplications("com.apple.iTunes").Length > 0;
        }

        /// <summary>
        /// Appends the loop counter to the current name until the path is free. The name changed on
        /// the previous pass is reused, so 'a.mp3' leads to 'a1.mp3', then 'a12.mp3', then
        /// 'a123.mp3'.
        /// </summary>
        private static string GenerateNewName(string filePath)
        {
            int count = 0;
            do
            {
                count += 1;
                if (!File.Exists(filePath))
                    return filePath;

                filePath = Path.Combine(Path.GetDirectoryName(filePath), Path.GetFileNameWithoutExtension(filePath) + count.ToString()) + Path.GetExtension(filePath);
            } while (true);
        }
        internal static void DeleteTrackAndBackup(int trackId)
        {
            // Acts only when a track with trackId exists in a library loaded with Success. Its
            // file is copied under a free name into an 'IxtaDor-Duplicate' folder under
            // ItunesMediaPath and then deleted; errors there are only logged. The track is removed
            // from Tracks and from every playlist either way, in memory until Save.
            if (library != null && libraryLoadState == LoadState.Success)
            {
                Track track = library.Tracks.Find(trackId);
                if (track == null)
                    return;

                try
                {
                    string duplicateFolder = Path.Combine(iTunesLibraryHelper.ItunesMediaPath, "IxtaDor-Duplicate");
                    DirectoryInfo dir = new DirectoryInfo(duplicateFolder);
                    if (!dir.Exists)
                        dir.Create();
                    string duplicatePath = Path.Combine(duplicateFolder, System.IO.Path.GetFileName(track.Path));
                    duplicatePath = GenerateNewName(duplicatePath);
                    File.Copy(track.Path, duplicatePath, true);
                    File.Delete(track.Path);
                }
                catch (Exception ex)
                {
                    Loger.WriteLine("Delete iTunes library File Error:{0}", ex);
                }
                if (Library.Tracks.Remove(trackId))
                {
                    foreach (Playlist items in Library.Playlists)
                    {
                        items.Items.Remove(trackId);
                    }
                }
            }

        }

        internal static void RemoveTrack(int trackId)
        {
            // Same in-memory removal from Tracks and all playlists without touching files; it
            // expects Library to be loaded.
            if (Library.Tracks.Remove(trackId))
            {
                foreach (Playlist items in Library.Playlists)
                {
                    items.Items.Remove(trackId);
                }
            }
        }
    }
}
