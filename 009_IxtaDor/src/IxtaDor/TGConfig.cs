/*
 * Holds the application's persisted settings as one config object split into nested section
 * classes, each of which reads and writes keys in the BaseConfig store under its own section name,
 * with a default returned when a key is absent. The constructor builds the sections once and
 * passes itself to each, so every section works against the same store. The static AppConfig field
 * is the shared instance, and several getters dereference it, so it must be assigned before those
 * getters run. WorkingDirectorySection resolves local folders, mostly through the Foundation
 * search-path API, and often creates a default folder before it looks up the stored value. Static
 * fields hold the product identity values handed to the base constructor, plus process-wide flags
 * and paths that are never persisted.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using ZALRELIN.Utilities;
using ZALRELIN.Configuration;
using WUL.Localization;
using System.Net.Mail;
using WUL.Core;
using System.Windows.Forms;
namespace IxtaDor
{
    /// <summary>
    /// Each section property returns the instance made in the constructor and nothing reassigns it,
    /// so a caller may keep a section reference for the life of this object.
    /// </summary>
    public class TGConfig : BaseConfig
	{
        /// <summary>
        /// Process-wide instance that stays null until something assigns it.
        /// WorkingDirectorySection.CurrentRestorePath, FileManagerSection.ImportFolderPath and
        /// ExportFolderPath, and SystemSection.LoadNameOrder all dereference it, so reading them
        /// earlier throws NullReferenceException.
        /// </summary>
        public static TGConfig AppConfig = null;
        /// <summary>
        /// The base constructor gets the static product identity fields, which are initialized
        /// before any instance exists. It sets up the store, including ConfigDir, that the section
        /// constructors below depend on.
        /// </summary>
        public TGConfig(string fileName)
            : base(fileName, ProductId, ProductShortName, ProductFullName)
        {
            // Built first because its constructor reads ConfigDir and the SendLog flag straight
            // away. Every section gets this instance, so all their ReadValue and WriteValue calls
            // land in one shared store.
            workingDirectorySection = new WorkingDirectorySection(this);
            systemSection = new SystemSection(this, ProductId, ProductShortName, ProductFullName);
            this.notify = new NotificationSection(this);
            this.fileManagerSection = new FileManagerSection(this);
            this.deviceMediaPathSection = new DeviceMediaPathSection(this);
            this.contactsSection = new ContactsSection(this);
            this.smsSection = new SMSSection(this);
            this.updateSection = new UpdateSection(this);
        }
        public static void SetAppDataPath(string appDataPath)
        {
            myAppDataPath = appDataPath;
        }
        public static string MyAppDataPath
        {
            get
            {
                // Recomputed on every access from the per-user ApplicationData folder plus a fixed
                // relative path. Nothing is cached and the folder is not created.
                // WorkingDirectorySection's file-open temp path and
                // FileManagerSection.MarksFilePath are both built on it.
                return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Syromex/dr.fone/Transfer");
            }
        }
        public static string LibraryPath
        {
            get
            {
                // Asks the Foundation search-path API for the user-domain Library directory, with
                // tilde expansion, and takes the first entry. An empty result array would throw
                // IndexOutOfRangeException at the index.
                return Foundation.NSSearchPath.GetDirectories(Foundation.NSSearchPathDirectory.LibraryDirectory, Foundation.NSSearchPathDomain.User, true)[0];
            }
        }
        private WorkingDirectorySection workingDirectorySection;
        public WorkingDirectorySection WorkingDirectory
        {
            get
            {
                return this.workingDirectorySection;
            }
        }
        
        
        private NotificationSection notify;
        public NotificationSection Notification { get { return this.notify; } }

        private FileManagerSection fileManagerSection;
        public FileManagerSection FileManager
        {
            get
            {
                return this.fileManagerSection;
            }
        }
        /// <summary>
        /// Static and not persisted: the value lasts only for the process and is shared by every
        /// TGConfig instance.
        /// </summary>
        private static string commonResPath;
        public static string CommonResPath
        {
            get { return commonResPath; }
            set { commonResPath = value; }
        }

        private static bool isClearFunction;
        /// <summary>
        /// Like CommonResPath, this is an in-memory static flag that no section writes to the
        /// store.
        /// </summary>
        public static bool IsClearFunction
        {
            get { return TGConfig.isClearFunction; }
            set { TGConfig.isClearFunction = value; }
        }

        #region Security Information
        public static uint keyn = (0x423144a1);
        public static uint keyd = (0x32ac7291);
        #endregion
        public static int ProductId = 3367;
        public static string ProductShortName = "DrFoneTransfer";
        public static string ProductFullName = "DrFone ToolKit DrFoneTransfer";
        public static string defaultGuid = "{6F20F3F8-5766-48EF-AD34-149D3E38319D}";

        /// <summary>
        /// Joins the short name and the decimal digits of ProductId once, at type initialization.
        /// Later changes to either field do not update it.
        /// </summary>
        public static string encryptKey = ProductShortName + ProductId;
        /// <summary>
        /// Path.Combine puts the platform separator between the two parts, which gives a relative
        /// two-level path with no root.
        /// </summary>
        public static string AppDataFolder = Path.Combine("Syromex", "Dr.Fone");

        public static int tryDays = 30;
        DeviceMediaPathSection deviceMediaPathSection;
        
        private SystemSection systemSection;
        private ContactsSection contactsSection;
        private SMSSection smsSection;
        private UpdateSection updateSection;
        private InstallSection installInfo;


        public DeviceMediaPathSection DeviceMediaPath
        {
            get
            {
                return this.deviceMediaPathSection;
            }
        }

        public SystemSection System
        {
            get
            {
                return this.systemSection;
            }
        }


        public ContactsSection Contacts
        {
            get
            {
                return this.contactsSection;
            }
        }

        public SMSSection SMS
        {
            get
            {
                return this.smsSection;
            }
        }
        public UpdateSection Update
        {
            get
            {
                return this.updateSection;
            }
        }

        public InstallSection InstallInfo
        {
            get
            {
                return this.installInfo;
            }
        }

        /// <summary>
        /// Held only in memory: unlike the section properties, setting it writes nothing to the
        /// store, so each new instance starts at false.
        /// </summary>
        private bool isShowPrivacyPage = false;
        /// <summary>
        /// 是否向用户展示使用隐私信息授权页面
        /// </summary>
        public bool IsShowPrivacyPage
        {
            get
            {
                return isShowPrivacyPage;
            }
            set
            {
                isShowPrivacyPage = value;
            }
        }
        /// <summary>
        /// 是否兼容完美越狱的老方案，兼容返回true
        /// </summary>
        public bool IsCompatibleOldRootSolution
        {
            // Constant result; no stored setting backs it.
            get
            {
                return true;
            }
        }
		
        /// <summary>
        /// Resolves local folders for caches, imports and exports. Paths fixed at construction live
        /// in readonly fields. The rest are worked out on each access: usually a default folder is
        /// computed first, often created, and then the stored value from Config is returned if
        /// present, otherwise that default.
        /// </summary>
        public class WorkingDirectorySection : BaseConfig.WorkingDirectorySection
        {

            public WorkingDirectorySection(TGConfig config)
                : base(config)
            {
                // The cache folders are children of ConfigDir and are only combined here, not
                // created on disk.
                this.tempThumbnailPath = Path.Combine(config.ConfigDir, "ThumbnailCache");
                this.movieCachePath = Path.Combine(config.ConfigDir, "MovieCache");
                this.musicCachePath = Path.Combine(config.ConfigDir, "MusicCache");
                // Read once at construction, so this instance does not see later changes to
                // SendLog in the store.
                this.sendLog = this.ReadBool("SendLog", false);
                this.flashRootFirmwarePath = Path.Combine(config.ConfigDir, "FlashRootPackage");
            }
            private static string RingtoneSlectPath = "RingtoneSelectPath";
            private static readonly string RingtoneSavePath = "RingtoneSaveDir";

            bool sendLog;
            public bool SendLog { get { return this.sendLog; } }
            

            /// <summary>
            /// Returns its argument unchanged so callers can wrap a path inline. Null or empty is
            /// returned without touching the disk. Otherwise Directory.CreateDirectory also makes
            /// any missing parent folders, and an invalid or unwritable path throws from that call.
            /// </summary>
            private string CreateDirIfNotExists(string dir)
            {
                if (string.IsNullOrEmpty(dir))
                {
                    return dir;
                }
                if (!Directory.Exists(dir))
                {
                    Directory.CreateDirectory(dir);
                }
                return dir;
            }

            private readonly string tempThumbnailPath;

            public string ThumbnailCachePath
            {
                get { return tempThumbnailPath; }
            }

            private readonly string movieCachePath;

            public string MovieCachePath
            {
                get { return movieCachePath; }
            }

            private readonly string musicCachePath;
            public string MusicCachePath
            {
                get { return musicCachePath; }
            }



            #region-------------mac os paths
            /// <summary>
            /// 返回临时路径
            /// </summary>
            /// <returns></returns>
            private string fileOpenTempPath = Path.Combine(TGConfig.MyAppDataPath, "FileOpenTemp");
            /// <summary>
            /// The backing value is taken from MyAppDataPath when the section is constructed, so it
            /// stays fixed for the section's life.
            /// </summary>
            public string FileOpenTempPath
            {
                get
                {
                    return fileOpenTempPath;
                }
            }

            /// <summary>
            /// Section name shared in the store by the Android and IOS app path keys declared
            /// below.
            /// </summary>
            private const string SAppManager = "AppManager";

            /// <summary>
            /// App 备份路径
            /// </summary>
            private string AndroidAppPath = "AndroidAppPath";
            /// <summary>
            /// IOS App 备份
            /// </summary>
            private string IOSAppPath = "IOSAppPath";
            /// <summary>
            /// Android备份路径
            /// </summary>
            private string AndroidAppExportPath = "AndroidAppExportPath";
            /// <summary>
            /// IOS备份路径
            /// </summary>
            private string IOSAppExportPath = "IOSAppExportPath";

            /// <summary>
            /// MG的备份路径
            /// </summary>
            private string _MGBackPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\Syromex\\MobileGo\\Backup";
            public string MGBackPath
            {
                get
                {
                    return _MGBackPath;
                }
            }

            /// <summary>
            /// Root过程中还原备份的路径
            /// </summary>
            private string _CurrentRestorePath = "LatestSelectedRestorePath";
            /// <summary>
            /// The restore path is kept under its own RestoreManager section, not under this
            /// section's Section.
            /// </summary>
            private string restoreManager = "RestoreManager";
            public string CurrentRestorePath
            {
                get
                {
                    // The default comes from AppConfig.Backup, so AppConfig must be assigned. Once
                    // the key exists, the stored value wins.
                    string dirPath = string.Empty;
                    dirPath = AppConfig.Backup.DefaultDirectory;
                    return this.Config.ReadValue(this.restoreManager, this._CurrentRestorePath, dirPath);
                }
                set
                {
                    this.Config.WriteValue(this.restoreManager, this._CurrentRestorePath, value);
                }
            }

            #region ----resource path
            public string ResourcesPath
            {
                get
                {
                    // Goes two levels up from the executable and appends Resources. For example,
                    // '/X.app/Contents/MonoBundle/app.exe' gives '/X.app/Contents/MonoBundle',
                    // then '/X.app/Contents', then '/X.app/Contents/Resources'.
                    return Path.Combine(Path.GetDirectoryName(Path.GetDirectoryName(Application.ExecutablePath)), "Resources");
                }
            }

            public string monoBundlePath
            {
                get
                {
                    // This is the folder that holds the running executable, one level above the
                    // file itself.
                    string nsf = Application.ExecutablePath;
                    return Path.GetDirectoryName(nsf);
                }
            }
            #endregion

            #region original directory path
            public string documentDir()
            {
                // Each helper in this region asks the Foundation search-path API for one
                // user-domain directory, with tilde expansion, and returns the first entry. None
                // of them creates the folder.
                return Foundation.NSSearchPath.GetDirectories(Foundation.NSSearchPathDirectory.DocumentDirectory, Foundation.NSSearchPathDomain.User, true)[0];
            }

            public string applicationSupportDir()
            {
                return Foundation.NSSearchPath.GetDirectories(Foundation.NSSearchPathDirectory.ApplicationSupportDirectory, Foundation.NSSearchPathDomain.User, true)[0];
            }

            public string musicDir()
            {
                return Foundation.NSSearchPath.GetDirectories(Foundation.NSSearchPathDirectory.MusicDirectory, Foundation.NSSearchPathDomain.User, true)[0];
            }

            public string downloadDir()
            {
                return Foundation.NSSearchPath.GetDirectories(Foundation.NSSearchPathDirectory.DownloadsDirectory, Foundation.NSSearchPathDomain.User, true)[0];
            }

            public string videoDir()
            {
                return Foundation.NSSearchPath.GetDirectories(Foundation.NSSearchPathDirectory.MoviesDirectory, Foundation.NSSearchPathDomain.User, true)[0];
            }

            public string pictureDir()
            {
                return Foundation.NSSearchPath.GetDirectories(Foundation.NSSearchPathDirectory.PicturesDirectory, Foundation.NSSearchPathDomain.User, true)[0];
            }

            public string userDir()
            {
                // Parent of the Music folder; for example, '/Users/name/Music' gives
                // '/Users/name'.
                return Path.GetDirectoryName(musicDir());
            }
            #endregion

            #region AndroidAPP add and export directory path

            public string AndroidAppAddDirectory
            {
                get
                {
                    // Downloads is only the fallback. Once a path has been written under
                    // AppManager/AndroidAppPath, that stored path is returned instead.
                    string dirPath = string.Empty;
                    dirPath = downloadDir();
                    return this.Config.ReadValue(SAppManager, this.AndroidAppPath, dirPath);
                }
                set
                {
                    this.Config.WriteValue(SAppManager, this.AndroidAppPath, value);
                }
            }

            public string SMSExportDirectory
            {
                get
                {
                    // Builds a subfolder of Documents on each call and does not create it on disk.
                    // The setter records the chosen path under the SMS manager section.
                    return Path.Combine(documentDir(), "dr.fone Transfer/SMS");
                }
                set
                {
                    this.Config.WriteValue(SSmsManager, ExportPath, value);
                }
            }

            public string IOSAppAddDirectory
            {
                get
                {
                    // Documents is the fallback when no IOS app add path has been stored.
                    string dirPath = string.Empty;
                    dirPath = documentDir();
                    return this.Config.ReadValue(SAppManager, this.IOSAppPath, dirPath);
                }
                set
                {
                    this.Config.WriteValue(SAppManager, this.IOSAppPath, value);
                }
            }

            public string AndroidExportDirectory
            {
                get
                {
                    string source = documentDir();
                    string appendPath = "\\dr.fone Transfer\\IOS\\Apps";
                    appendPath = "/dr.fone Transfer/Android/Apps";
                    // The default folder under Documents is created on every read, before the
                    // store is consulted, so it exists even when a different stored path is
                    // returned. Plain concatenation relies on appendPath starting with a
                    // separator.
                    string dirPath = this.CreateDirIfNotExists(source + appendPath);
                    return this.Config.ReadValue(SAppManager, this.AndroidAppExportPath, dirPath);
                }
                set
                {
                    this.Config.WriteValue(SAppManager, this.AndroidAppExportPath, value);
                }
            }

            public string IOSExportDirectory
            {
                get
                {
                    string source = documentDir();
                    string appendPath = "\\dr.fone Transfer\\IOS\\Apps";
                    appendPath = "/dr.fone Transfer/IOS/Apps";
                    // Same pattern as AndroidExportDirectory, with the IOS apps subfolder as the
                    // created default.
                    string dirPath = this.CreateDirIfNotExists(source + appendPath);
                    return this.Config.ReadValue(SAppManager, this.IOSAppExportPath, dirPath);
                }
                set
                {
                    this.Config.WriteValue(SAppManager, this.IOSAppExportPath, value);
                }
            }

            #endregion

            #region transfer cache path

            /// <summary>
            /// Static, so the resolved path is shared by every WorkingDirectorySection in the
            /// process, even one built from another config.
            /// </summary>
            private static string transferCachePath;
            public string TransferCachePath
            {
                get
                {
                    // Resolved and created only on the first access. Later calls return the cached
                    // string without checking that the folder still exists. DirectoryInfo.Create
                    // also makes missing parent folders.
                    if (string.IsNullOrEmpty(transferCachePath))
                    {
                        transferCachePath = Path.Combine(this.config.ConfigDir, "TransferCache");
                        DirectoryInfo dir = new DirectoryInfo(transferCachePath);
                        if (!dir.Exists)
                        {
                            dir.Create();
                        }
                    }
                    return transferCachePath;
                }
            }

            #endregion

            #region mac music getting

            private const string SMusicManager = "MusicManager";
            private const string MusicExportPath = "MusicExportPath";
            private const string MusicAddPath = "MusicAddPath";

            public string MusicExportDirectory
            {
                get
                {
                    // Only the Music folder itself goes through CreateDirIfNotExists. The export
                    // subfolder is appended afterwards and used as the default, so this getter
                    // does not create it.
                    string dirPath = this.CreateDirIfNotExists(musicDir()) + "/dr.fone Transfer/Export Music";
                    return this.Config.ReadValue(SMusicManager, MusicExportPath, dirPath);
                }
                set
                {
                    this.Config.WriteValue(SMusicManager, MusicExportPath, value);
                }
            }
            #endregion

            #region mac video getting

            private const string SVideoManager = "VideoManager";
            private const string VideoExportPath = "VideoExportPath";
            private const string VideoAddPath = "VideoAddPath";

            #endregion

#region SMS and photos getting mac

            //导出地址
            private const string SSmsManager = "SMSManager";
            private const string ExportPath = "ExportPath";

#endregion

            // some method to get cached file name
            public string GetCachedFileName(string thumbPath, string remotepath)
            {
                // A null or empty remotepath gives string.Empty. Otherwise the file name without
                // extension is joined with the path's hash and the original extension. For
                // example, thumbPath '/cache' and remotepath '/a/b/photo.jpg' give
                // '/cache/photo_<hash>.jpg', so same-named files from different folders very
                // likely get different cache names.
                if (!string.IsNullOrEmpty(remotepath))
                {
                    string remoteFileName = Path.GetFileNameWithoutExtension(remotepath);
                    // Math.Min keeps Substring in range for names shorter than 140 characters; a
                    // 200-character name keeps its first 140.
                    remoteFileName = remoteFileName.Substring(0, Math.Min(remoteFileName.Length, 140));
                    string ext = Path.GetExtension(remotepath);

                    // Casting the int hash to uint keeps a minus sign out of the file name; for
                    // example, -1 becomes 4294967295.
                    return Path.Combine(thumbPath, string.Format("{0}_{1}{2}", remoteFileName, ((uint)remotepath.GetHashCode()).ToString(), ext));
                }
                return string.Empty;
            }

            // some method to get cached file name
            public string GetCachedFileName(string thumbPath, string remotepath, object itemId)
            {
                // Works like the two-argument overload, except the numeric part also mixes in the
                // item's hash.
                if (!string.IsNullOrEmpty(remotepath))
                {
                    string remoteFileName = Path.GetFileNameWithoutExtension(remotepath);
                    remoteFileName = remoteFileName.Substring(0, Math.Min(remoteFileName.Length, 140));
                    string ext = Path.GetExtension(remotepath);

                    // XOR folds the item's hash into the path's hash. A null itemId leaves the
                    // name identical to the two-argument overload's result. Two equal hashes, such
                    // as an itemId that is the same string as remotepath, cancel out to 0.
                    uint id = (uint)remotepath.GetHashCode();
                    if (itemId != null)
                    {
                        id ^= (uint)itemId.GetHashCode();
                    }

                    return Path.Combine(thumbPath, string.Format("{0}_{1}{2}", remoteFileName, id.ToString(), ext));
                }
                return string.Empty;
            }

            // some method to get cached file name
            public string GetCachedFileName(string thumbPath, string deviceSN, string remotepath, object ItemId, bool autoCreateFolder)
            {
                // When remotepath is null or empty, nothing is created and string.Empty is
                // returned.
                if (!string.IsNullOrEmpty(remotepath))
                {
                    if (!string.IsNullOrEmpty(deviceSN))
                    {
                        // Trim removes invalid file name characters only at the start and end of
                        // the serial, not inside it. A serial that trims down to empty adds no
                        // subfolder, so files go straight into thumbPath.
                        string name = deviceSN.Trim(Path.GetInvalidFileNameChars());
                        if (!string.IsNullOrEmpty(name))
                        {
                            thumbPath = Path.Combine(thumbPath, name);
                        }
                    }

                    // The target folder, including any serial subfolder, is created whenever
                    // remotepath is present. The three-argument overload then supplies the file
                    // name.
                    DirectoryInfo dir = new DirectoryInfo(thumbPath);
                    if (!dir.Exists)
                    {
                        dir.Create();
                    }
                    return this.GetCachedFileName(thumbPath, remotepath, ItemId);
                }
                return string.Empty;
            }

            private const string SContactManager = "ContactManager";
            private const string ContactExportPath = "ContactExportPath";
            private const string ContactImportPath = "ContactImportPath";
            private const string ShowTransferContact = "ShowTransferContact";
            #region Video
            private const string SVideoSetFormOpen = "VideoSetFormOpen";

            public string VideoAddDirectory
            {
                get
                {
                    // Falls back to the platform's MyVideos special folder, which is not created
                    // here.
                    return this.Config.ReadValue(SVideoManager, VideoAddPath, Environment.GetFolderPath(Environment.SpecialFolder.MyVideos));
                }
                set
                {
                    this.Config.WriteValue(SVideoManager, VideoAddPath, value);
                }
            }

            #endregion

            #region Image
            private const string ExportImagePath = "ExportImagePath";
            private const string OpenImagePath = "OpenImagePath";

            public string OpenImageDirectory
            {
                get
                {
                    // The image keys live under this section's own Section name, not under a named
                    // manager section like the music keys.
                    return this.Config.ReadValue(this.Section, OpenImagePath, Environment.GetFolderPath(Environment.SpecialFolder.MyPictures));
                }
                set
                {
                    this.Config.WriteValue(this.Section, OpenImagePath, value);
                }
            }

            public string ExportImageDiretory
            {
                get
                {
                    string exportDefaultDir = this.pictureDir() + "/dr.fone Transfer/Photos";
                    // The default photo export folder is created on every read, even when the
                    // store holds a different path.
                    exportDefaultDir = this.CreateDirIfNotExists(exportDefaultDir);
                    return this.Config.ReadValue(this.Section, ExportImagePath, exportDefaultDir);
                }
                set
                {
                    this.Config.WriteValue(this.Section, ExportImagePath, value);
                }
            }

            public string ExportVideoDiretory
            {
                get
                {
                    string exportDefaultDir = this.pictureDir() + "/dr.fone Transfer/Video";
                    exportDefaultDir = this.CreateDirIfNotExists(exportDefaultDir);
                    // The default is a subfolder of Pictures, created on every read. The value is
                    // stored under this section with the VideoExportPath key, not under
                    // VideoManager.
                    return this.Config.ReadValue(this.Section, VideoExportPath, exportDefaultDir);
                }
                set
                {
                    this.Config.WriteValue(this.Section, VideoExportPath, value);
                }
            }

            #endregion

            #region Music

            # region Export Music
            public string MusicAddDirectory
            {
                get
                {
                    // The default argument is evaluated first, so the Music folder is created if
                    // missing before the store is read.
                    return this.Config.ReadValue(SMusicManager, MusicAddPath, CreateDirIfNotExists(musicDir()));
                }
                set
                {
                    this.Config.WriteValue(SMusicManager, MusicAddPath, value);
                }
            }
            #endregion

            #region Ringtone

            public string RingtoneSelectDirectory
            {
                get
                {
                    // Same fallback as MusicAddDirectory. The select and save paths use separate
                    // keys, so they can hold different folders.
                    return this.Config.ReadValue(SMusicManager, RingtoneSlectPath, CreateDirIfNotExists(musicDir()));
                }
                set
                {
                    this.Config.WriteValue(SMusicManager, RingtoneSlectPath, value);
                }
            }
            public string RingtoneSaveDirectory
            {
                get
                {
                    return this.Config.ReadValue(SMusicManager, RingtoneSavePath, CreateDirIfNotExists(musicDir()));
                }
                set
                {
                    this.Config.WriteValue(SMusicManager, RingtoneSavePath, value);
                }
            }

            #endregion
            #endregion

            #region Video

            public string ExportMoviesDiretory
            {
                get
                {
                    // Creates only the Movies folder. The appended subfolder is just the default
                    // and is not created here.
                    return this.Config.ReadValue(Section, "ExportMoviesDir", CreateDirIfNotExists(videoDir()) + "/dr.fone Transfer/Export Videos");
                }
                set
                {
                    this.Config.WriteValue(Section, "ExportMoviesDir", value);
                }
            }

            #endregion

            #region Contact

            public string ContactExportDirectory
            {
                get
                {
                    // Here the whole Contacts subfolder under Documents is created before the
                    // lookup. Import and export share this default but keep separate keys.
                    return this.Config.ReadValue(SContactManager, ContactExportPath, CreateDirIfNotExists(documentDir() + "/dr.fone Transfer/Contacts"));
                }
                set
                {
                    this.Config.WriteValue(SContactManager, ContactExportPath, value);
                }
            }

            public string ContactImportDirectory
            {
                get
                {
                    return this.Config.ReadValue(SContactManager, ContactImportPath, CreateDirIfNotExists(documentDir() + "/dr.fone Transfer/Contacts"));
                }
                set
                {
                    this.Config.WriteValue(SContactManager, ContactImportPath, value);
                }
            }
            #endregion

            #region FlashRoot
            private readonly string flashRootFirmwarePath;

            /// <summary>
            /// Set once at construction as a child of ConfigDir; the folder itself is not created
            /// here.
            /// </summary>
            public string FlashRootFirmwarePath
            {
                get { return this.flashRootFirmwarePath; }
            }
            #endregion
            #endregion
        }

        /// <summary>
        /// Stores the account name and type used when importing contacts, under the Contacts
        /// section. Both read as an empty string until written.
        /// </summary>
        public class ContactsSection : BaseConfig.ConfigSection
        {
            private string importAccountName = "ImportAccountName";
            private string importAccountType = "ImportAccountType";
            public ContactsSection(TGConfig config)
                : base(config, "Contacts")
            {
            }

            public string ImportAccountName
            {
                get
                {
                    return this.ReadValue(this.importAccountName, string.Empty);
                }
                set
                {
                    this.WriteValue(this.importAccountName, value);
                }
            }

            public string ImportAccountType
            {
                get
                {
                    return this.ReadValue(this.importAccountType, string.Empty);
                }
                set
                {
                    this.WriteValue(this.importAccountType, value);
                }
            }
        }

        /// <summary>
        /// Keeps panel dimensions under the SMS section. An absent key reads as 0, so a stored zero
        /// and a missing value look the same to callers.
        /// </summary>
        public class SMSSection : BaseConfig.ConfigSection
        {
            private const string KeyPanelWidth = "PanelWidth";
            private const string KeyPanelHeight = "PanelHeight";
            public SMSSection(TGConfig config)
                : base(config, "SMS")
            {
            }


            public int PanelWidth
            {
                get
                {
                    return this.Config.ReadInt(this.Section, SMSSection.KeyPanelWidth, 0);
                }
                set
                {
                    this.Config.WriteInt(this.Section, SMSSection.KeyPanelWidth, value);
                }
            }

            public int PanelHeight
            {
                get
                {
                    return Config.ReadInt(this.Section, KeyPanelHeight, 0);
                }
                set
                {
                    this.Config.WriteInt(this.Section, KeyPanelHeight, value);
                }
            }
        }

        /// <summary>
        /// Keeps notification switches under the Notification section. Every bool in this class
        /// reads as true when its key is absent, so each feature stays on until false is written.
        /// </summary>
        public class NotificationSection : BaseConfig.ConfigSection
        {
            public NotificationSection(TGConfig config)
                : base(config, "Notification")
            {
            }

            private string KeyAutoStartService = "AutoStartService";
            private string KeyUSBInsert = "USBInsert";
            private string KeyLowBattery = "LowBattery";
            private string KeyFullBattery = "FullBattery";
            private string KeySMS = "SMS";
            private string KeySMSPreview = "SMSPreview";
            private string KeyCallIn = "CallIn";
            private string KeyApp = "APP";
            private string AndroidUSBInsertKey = "AndroidUSBInsert";
            private string ExcludeNotifyAppKey = "ExcludeNotifyApp";
            private string NeedCheckAppKey = "NeedCheckApp";
            private string CheckMsgTimeSpanKey ="CheckMsgTimeSpan";
            public bool AutoStartService
            {
                get
                {
                    return this.ReadBool(this.KeyAutoStartService, true);
                }
                set
                {
                    this.WriteBool(this.KeyAutoStartService, value);
                }
            }

            public bool USBInsert
            {
                get
                {
                    return this.ReadBool(this.KeyUSBInsert, true);
                }
                set
                {
                    this.WriteBool(this.KeyUSBInsert, value);
                }
            }

            public bool LowBattery
            {
                get
                {
                    return ReadBool(this.KeyLowBattery, true);
                }
                set
                {
                    this.WriteBool(this.KeyLowBattery, value);
                }
            }

            public bool FullBattery
            {
                get
                {
                    return ReadBool(this.KeyFullBattery, true);
                }
                set
                {
                    this.WriteBool(this.KeyFullBattery, value);
                }
            }

            public bool CallIn
            {
                get
                {
                    return ReadBool(this.KeyCallIn, true);
                }
                set
                {
                    this.WriteBool(this.KeyCallIn, value);
                }
            }

            public bool SMS
            {
                get
                {
                    return ReadBool(this.KeySMS, true);
                }
                set
                {
                    this.WriteBool(this.KeySMS, value);
                }
            }

            public bool SMSPreview
            {
                get
                {
                    return ReadBool(this.KeySMSPreview, true);
                }
                set
                {
                    this.WriteBool(this.KeySMSPreview, value);
                }
            }

            public bool AppMessage
            {
                get
                {
                    return ReadBool(this.KeyApp, true);
                }
                set
                {
                    this.WriteBool(this.KeyApp, value);
                }
            }

            public bool AndroidUSBInsert
            {
                get { return this.ReadBool(AndroidUSBInsertKey, true); }
                set { this.WriteBool(AndroidUSBInsertKey, value); }
            }

            /// <summary>
            /// Rebuilds a fresh dictionary on every read, so editing the returned dictionary
            /// changes nothing until it is assigned back through the setter.
            /// </summary>
            public Dictionary<string, List<string>> ExcludeNotifyApps
            {
                get
                {
                    string s = ReadValue(ExcludeNotifyAppKey, "");
                    Dictionary<string, List<string>> apps = new Dictionary<string, List<string>>(); ;

                    // The stored string holds groups separated by ';'. Each group is a key, ':'
                    // and then an app list separated by '|'. For example, 'a:x|y;b:z' reads as
                    // {a:[x,y], b:[z]}, and an empty string gives an empty dictionary.
                    if (!string.IsNullOrEmpty(s))
                    {
                        string[] groups = s.Split(new char[] { ';' });
                        foreach (string g in groups)
                        {
                            // Each group is expected to hold a colon with the key before it.
                            // Dictionary.Add throws ArgumentException if the same key appears
                            // twice in the stored string.
                            string[] gps = g.Split(new char[] { ':' });
                            if (gps.Length == 0)
                                continue;
                            List<string> appvalues = new List<string>();
                            appvalues.AddRange(gps[1].Split(new char[] { '|' }));
                            apps.Add(gps[0], appvalues);
                        }
                    }
                    return apps;
                }
                set
                {
                    // Assigning null stores an empty string, which reads back as an empty
                    // dictionary.
                    string sv = string.Empty;
                    if (value != null)
                    {
                        StringBuilder sb = new StringBuilder();
                        foreach (var p in value)
                        {
                            sb.Append(p.Key + ":");
                            for (int i = 0; i < p.Value.Count; i++)
                            {
                                // Empty entries are skipped. For example, ['x','','y'] is written
                                // as 'x|y': the pipe goes in after x, nothing is added for the
                                // empty item, and no pipe follows the last item.
                                if (!string.IsNullOrEmpty(p.Value[i]))
                                {
                                    sb.Append(p.Value[i]);

                                    if (i != p.Value.Count - 1)
                                        sb.Append("|");
                                }
                            }
                            sb.Append(";");
                        }
                        // Trim drops the ';' after the last group and any leading ones, so {a:[x]}
                        // is stored as 'a:x'.
                        sv = sb.ToString().Trim(new char[] { ';' });
                    }
                    WriteValue(ExcludeNotifyAppKey, sv);
                }
            }

            //new key for checkapp
            public bool NeedCheckApp
            {
                get { return this.ReadBool(NeedCheckAppKey, true); }
                set { this.WriteBool(NeedCheckAppKey, value); }
            }

            public int CheckMsgTimeSpan
            {
                get
                {
                    // There is no setter in this class; 1800 is returned whenever the key is
                    // absent.
                    return ReadInt(CheckMsgTimeSpanKey, 1800);
                }
            }
        }

        /// <summary>
        /// Extends the base system section with device identity, first-run flags, server strings
        /// and name-order handling. Most values are read through Config using this.Section. The
        /// name-order flag is cached in fields and refreshed when NameOrderConfig is set.
        /// </summary>
        public class SystemSection : BaseConfig.SystemSection
        {
            
            /// <summary>
            /// nameOrderLoaded lets IsGivenFamilyNameStyle work out the flag only once.
            /// givenFamilyNameOrder holds the result, and nameOrderConfig holds the setting it came
            /// from.
            /// </summary>
            private bool nameOrderLoaded;
            private bool givenFamilyNameOrder;
            private NameOrderConfig nameOrderConfig;

            public SystemSection(BaseConfig config, int defalutProductId, string productShortName, string productFullName)
                : base(config, defalutProductId, productShortName, productFullName)
            {
            }

            public string AppKey
            {
                get
                {
                    return this.Config.ReadValue(this.Section, AppKeyKey, "YOUR_APP_KEY");
                }
            }

            public string AppSecret
            {
                get
                {
                    return this.Config.ReadValue(this.Section, AppsecretKey, "YOUR_APP_SECRET");
                }
            }

            private const string SaveHwinfoKey = "SaveHwinfo";
            private const string SensorDebugKey = "SensorDebug";
            private const string ResourcesDebugKey = "ResourcesDebug";

            public bool SensorDebug
            {
                get
                {
                    return this.config.ReadBool(Section, SensorDebugKey, false);
                }
            }

            public bool ResourcesDebug
            {
                get
                {
                    return this.config.ReadBool(Section, ResourcesDebugKey, false);
                }
            }
            private const string ShowSimilarGuide = "ShowSimilarGuide";
            private const string ShowMutePopup = "ShowMutePopup";
            /// <summary>
            /// 判定是否第一次连接
            /// </summary>
            private const string isFirstConnection = "isFirstConnection";

            public bool IsFirstConnection
            {
                get
                {
                    // An absent key reads as true, so a fresh store reports a first connection
                    // until false is written.
                    return this.config.ReadBool(this.Section, isFirstConnection, true);
                }
                set
                {
                    this.WriteBool(isFirstConnection, value);
                }
            }

            private const string deviceId = "DeviceId";
            public string DeviceId
            {
                get
                {
                    // DeviceId and DeviceName both read as an empty string until a value is
                    // written.
                    return this.Config.ReadValue(this.Section, deviceId, string.Empty);
                }
                set
                {
                    this.WriteValue(deviceId, value);
                }
            }

            private const string deviceName = "DeviceName";
            public string DeviceName
            {
                get
                {
                    return this.Config.ReadValue(this.Section, deviceName, string.Empty);
                }
                set
                {
                    this.WriteValue(deviceName, value);
                }
            }

            public bool IsShowSimilarGuide
            {
                get
                {
                    return this.config.ReadBool(this.Section, ShowSimilarGuide, false);
                }
                set
                {
                    this.WriteBool(ShowSimilarGuide, value);
                }
            }

            public bool IsShowMutePopup
            {
                get
                {
                    return this.config.ReadBool(this.Section, ShowMutePopup, false);
                }
                set
                {
                    this.WriteBool(ShowMutePopup, value);
                }
            }

            public string SaveHwinfo
            {
                get
                {
                    return ReadValue(SaveHwinfoKey, string.Empty);
                }
                set
                {
                    WriteValue(SaveHwinfoKey, value);
                }
            }
            public string NonPhoneDeviceID
            {
                get
                {
                    // The key is passed as a literal. Renaming it here would leave values stored
                    // under the old key unread.
                    return ReadValue("NonPhoneDeviceID", string.Empty);
                }
                set
                {
                    WriteValue("NonPhoneDeviceID", value);
                }
            }

            private const string KeyRunArrangeRoot = "RunArrangeRoot";

            public bool RunArrangeRoot
            {
                get
                {
                    // Read-only in this class; it is true when the key is absent.
                    return ReadBool(KeyRunArrangeRoot, true);
                }
            }

            public int UserAuth
            {
                get
                {
                    // Read and written as an integer under UserAuth; it is 0 until stored.
                    return this.config.ReadInt(this.Section, "UserAuth", 0);
                }
                set
                {
                    this.config.WriteInt(this.Section, "UserAuth", value);
                }
            }

            public bool NotBackupDeviceFiles
            {
                get
                {
                    return this.ReadBool("NotBackupDeviceFiles", true);
                }
                set
                {
                    this.WriteBool("NotBackupDeviceFiles", value);
                }
            }

            public string GifOutPutPath
            {
                get
                {
                    // The default is a subfolder of MyPictures and is not created here. Once
                    // GifOutPutDir has been written, the stored value replaces it.
                    string gifOutPutPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyPictures), "dr.fone Transfer/Live Photos(Gifs)");
                    return ReadValue("GifOutPutDir", gifOutPutPath);
                }
                set
                {
                    WriteValue("GifOutPutDir", value);
                }
            }

            /// <summary>
            /// 过滤重复文件
            /// </summary>
            public bool FilterDupFile
            {
                get
                {
                    // Reads as true when absent, so duplicate filtering is on until switched off.
                    return this.ReadBool("FilterDupFile", true);
                }
                set
                {
                    this.WriteBool("FilterDupFile", value);
                }
            }

            public bool VideoConvertUseDeviceScreenSize
            {
                get
                {
                    return this.ReadBool("ConvUseScreenSize", false);
                }
                set
                {
                    this.WriteBool("ConvUseScreenSize", value);
                }
            }

            /// <summary>
            /// Turns the stored NameOrderConfig into the givenFamilyNameOrder flag. It reads
            /// through TGConfig.AppConfig.System instead of this instance, so AppConfig must be
            /// assigned, and the result reflects that shared instance's store.
            /// </summary>
            private void LoadNameOrder()
            {
                nameOrderConfig = TGConfig.AppConfig.System.NameOrderConfig;
                switch (nameOrderConfig)
                {

                    case NameOrderConfig.GivenFamilyName:
                        givenFamilyNameOrder = true;
                        break;
                    case NameOrderConfig.FamilyGivenName:
                        givenFamilyNameOrder = false;
                        break;
                    // In Auto mode the order starts as GivenFamilyName, and the active language's
                    // NameOrder text may override it. Enum.Parse accepts a member name or a
                    // number. A value that fails to parse is swallowed, so the default stands and
                    // the flag becomes true.
                    case NameOrderConfig.Auto:
                        NameOrder order = NameOrder.GivenFamilyName;

                        // With no active language, the flag is left as it was. On the first load
                        // that is the field default, false.
                        if (ML.ActiveLanguage != null)
                        {
                            string names_v = ML.ActiveLanguage["NameOrder"];
                            if (!string.IsNullOrEmpty(names_v))
                            {
                                try
                                {
                                    order = (NameOrder)Enum.Parse(typeof(NameOrder), names_v);
                                }
                                catch
                                {
                                }
                            }
                            givenFamilyNameOrder = order == NameOrder.GivenFamilyName;
                        }
                        break;
                    // Any other value, such as an out-of-range integer cast to the enum, falls
                    // back to given-then-family order.
                    default:
                        givenFamilyNameOrder = true;
                        break;
                }
            }

            private const string KeyGivenFamilyNameStyle = "GivenFamilyNameStyle";

            public NameOrderConfig NameOrderConfig
            {
                get
                {
                    // Stored as an int under GivenFamilyNameStyle. The absent-key default 0 is
                    // cast to the enum as it is.
                    return (NameOrderConfig)this.ReadInt(KeyGivenFamilyNameStyle, 0);
                }
                set
                {
                    // Writing before reloading lets LoadNameOrder read the new value.
                    // nameOrderLoaded is not set here, so the first IsGivenFamilyNameStyle read
                    // still reloads once.
                    this.WriteInt(KeyGivenFamilyNameStyle, (int)value);
                    LoadNameOrder();
                }
            }

            public bool IsGivenFamilyNameStyle
            {
                get
                {
                    // The flag is set before LoadNameOrder runs. If that call throws, for instance
                    // because AppConfig is null, later reads return the cached field without
                    // trying again.
                    if (!nameOrderLoaded)
                    {
                        nameOrderLoaded = true;
                        LoadNameOrder();
                    }
                    return givenFamilyNameOrder;
                }
            }

            public bool ShowDownloadiTunes
            {
                get
                {
                    return this.Config.ReadBool(this.Section, "ShowDownloadiTunes", true);
                }
                set
                {
                    this.Config.WriteBool(this.Section, "ShowDownloadiTunes", value);
                }
            }

            private const string KeyFirstStart = "FirstLaunch";
            public bool IsFirstStart
            {
                get
                {
                    // An absent key reads as true, so the first start is reported until false is
                    // written.
                    return this.Config.ReadBool(this.Section, KeyFirstStart, true);
                }
                set
                {
                    this.Config.WriteBool(this.Section, KeyFirstStart, value);
                }
            }
            
            private const string ServerTextKey = "ServerText";
            public string ServerText
            {
                get { return this.ReadValue(ServerTextKey, string.Empty); }
                set { this.WriteValue(ServerTextKey, value); }
            }

            private const string ServerKeyKey = "ServerKey";
            public string ServerKey
            {
                get { return this.ReadValue(ServerKeyKey, string.Empty); }
                set { this.WriteValue(ServerKeyKey, value); }
            }

            private const string SaveTscpKey = "SaveTscp";
            public string SaveTscp
            {
                get { return this.ReadValue(SaveTscpKey, string.Empty); }
                set { this.WriteValue(SaveTscpKey, value); }
            }

            private const string KeyNPSStartTime = "NPSStartTime";

            public DateTime NPSStartTime
            {
                get
                {
                    // DateTime.MinValue is returned when no start time has been stored, so it can
                    // serve as the 'not set' marker.
                    return this.Config.ReadDateTime(this.Section, KeyNPSStartTime, DateTime.MinValue);
                }
                set
                {
                    this.Config.WriteDateTime(this.Section, KeyNPSStartTime, value);
                }
            }

            private const string AppKeyKey = "AppKey";
            private const string AppsecretKey = "Appsecret";
        }

        /// <summary>
        /// Remembers the import and export folders and the marks file location, under the
        /// FileManager section.
        /// </summary>
        public class FileManagerSection : BaseConfig.ConfigSection
        {
            public FileManagerSection(TGConfig config)
                : base(config, "FileManager")
            {

            }

            private const string importFolderPath = "ImportFolderPath";
            public string ImportFolderPath
            {
                get
                {
                    // The default is the user's Documents folder, reached through the shared
                    // AppConfig instance's working-directory section, so AppConfig must be
                    // assigned. The folder is not created here.
                    return this.ReadValue(importFolderPath, AppConfig.workingDirectorySection.documentDir());
                }
                set
                {
                    this.WriteValue(importFolderPath, value);
                }
            }

            private const string exportFolderPath = "ExportFolderPath";
            public string ExportFolderPath
            {
                get
                {
                    string path = this.ReadValue(exportFolderPath, AppConfig.workingDirectorySection.documentDir());
                    // Unlike the import path, the export path is created whenever it is missing,
                    // including a stored path whose folder was later deleted. An invalid stored
                    // path makes CreateDirectory throw.
                    if (!Directory.Exists(path))
                    {
                        Directory.CreateDirectory(path);
                    }
                    return path;
                }
                set
                {
                    this.WriteValue(exportFolderPath, value);
                }
            }
            private const string MarksFilePathKey = "MarksFilePath";
            public string MarksFilePath
            {
                get
                {
                    string path = this.Config.ReadValue(this.Section, MarksFilePathKey, string.Empty);
                    // An empty stored value, like an absent key, falls back to a file inside
                    // MyAppDataPath.
                    if (string.IsNullOrEmpty(path))
                    {
                        path = Path.Combine(TGConfig.MyAppDataPath, "MarksFilePath.dat");
                    }
                    return path;
                }
                set
                {
                    this.Config.WriteValue(this.Section, MarksFilePathKey, value);
                }
            }
        }

        /// <summary>
        /// Stores folder paths on the device side, each a root-relative string with a leading
        /// slash, under the section named DeviceMediaPathSection. These are device paths, so
        /// nothing in this class touches the local disk.
        /// </summary>
        public class DeviceMediaPathSection : BaseConfig.ConfigSection
        {
            public DeviceMediaPathSection(TGConfig config)
                : base(config, "DeviceMediaPathSection")
            {
            }

            private const string KeySyncToDeviceCard = "SyncToDeviceCard";
            public bool SyncToDeviceCard
            {
                get
                {
                    return ReadBool(KeySyncToDeviceCard, false);
                }
                set
                {
                    WriteBool(KeySyncToDeviceCard, value);
                }
            }

            private const string KeySyncToDeviceExtendCard = "SyncToDeviceExtendCard";
            public bool SyncToDeviceExtendCard
            {
                get
                {
                    return ReadBool(KeySyncToDeviceExtendCard, true);
                }
                set
                {
                    WriteBool(KeySyncToDeviceExtendCard, value);
                }
            }

            private const string sMusicPath = "MusicPath";
            /// <summary>
            /// the resource path of music in storage device
            /// </summary>
            public string MusicPath
            {
                get
                {
                    return ReadValue(sMusicPath, "/Music");
                }
                set
                {
                    WriteValue(sMusicPath, value);
                }
            }

            private const string sVideoPath = "VideoPath";
            /// <summary>
            /// the resrource path of video in storage device
            /// </summary>
            public string VideoPath
            {
                get
                {
                    return ReadValue(sVideoPath, "/Video");
                }
                set
                {
                    WriteValue(sVideoPath, value);
                }
            }

            public string PhotoVideoPath
            {
                get
                {
                    // Fixed and not stored, unlike the other paths in this section.
                    return "/DCIM/Camera";
                }
            }

            private const string sImagesPath = "ImagesPath";
            /// <summary>
            /// the resource path of picture in storage device
            /// </summary>
            public string ImagesPath
            {
                get
                {
                    return ReadValue(sImagesPath, "/image");
                }
                set
                {
                    WriteValue(sImagesPath, value);
                }
            }

            private const string sTVShowsPath = "TVShowsPath";
            /// <summary>
            /// the resource path of TVShows in storage device
            /// </summary>
            public string TVShowsPath
            {
                get
                {
                    return ReadValue(sTVShowsPath, "/TVShows");
                }
                set
                {
                    WriteValue(sTVShowsPath, value);
                }
            }

            private const string siTunesUPath = "iTunesUPath";
            /// <summary>
            /// the resource path of iTunesU in storage device
            /// </summary>
            public string iTunesUPath
            {
                get
                {
                    return ReadValue(siTunesUPath, "/iTunesU");
                }
                set
                {
                    WriteValue(siTunesUPath, value);
                }
            }

            private const string sPodCastsPath = "PodCastsPath";
            /// <summary>
            /// the resource path of PodCasts in storage device
            /// </summary>
            public string PodCastsPath
            {
                get
                {
                    return ReadValue(sPodCastsPath, "/Podcast");
                }
                set
                {
                    WriteValue(sPodCastsPath, value);
                }
            }

            private const string sDocumentsPath = "DocumentsPath";
            /// <summary>
            /// the resource path of Documents in storage device
            /// </summary>
            public string DocumentsPath
            {
                get
                {
                    return ReadValue(sDocumentsPath, "/Documents");
                }
                set
                {
                    WriteValue(sDocumentsPath, value);
                }
            }

            private const string sApkPath = "ApkPath";
            public string ApkPath
            {
                get
                {
                    return ReadValue(sApkPath, "/Apks");
                }
                set
                {
                    WriteValue(sApkPath, value);
                }
            }

            private const string sOthersPath = "OthersPath";

            public string OthersPath
            {
                get
                {
                    return ReadValue(sOthersPath, "/Others");
                }
                set
                {
                    WriteValue(sOthersPath, value);
                }
            }

        }

        /// <summary>
        /// Update settings: UpdatePeriod reads as 1 and DataCollectByGA as true when their keys are
        /// absent.
        /// </summary>
        public class UpdateSection : BaseConfig.ConfigSection
        {
            public UpdateSection(TGConfig config)
                : base(config, "Update")
            {
            }

            private const string KeyAutoCheck = "AutoCheck";

            private const string KeyUpdatePeriod = "Period";
            public int UpdatePeriod
            {
                get
                {
                    return this.Config.ReadInt(this.Section, KeyUpdatePeriod, 1);
                }
                set
                {
                    this.Config.WriteInt(this.Section, KeyUpdatePeriod, value);
                }
            }

            private const string KeyDataCollect = "DataCollectByGA";
            public bool DataCollectByGA
            {
                get
                {
                    return this.Config.ReadBool(this.Section, KeyDataCollect, true);
                }
                set
                {
                    this.Config.WriteBool(this.Section, KeyDataCollect, value);
                }
            }

            private const string AppVersionKey = "AppVersion";
            private const string EnterpriseKey = "Enterprise";
        }

        /// <summary>
        /// Holds a single preset flag under the Install section, which reads as false when absent.
        /// </summary>
        public class InstallSection : BaseConfig.ConfigSection
        {
            public InstallSection(TGConfig config)
                : base(config, "Install")
            {
            }

            private const string IsPresetKey = "IsPreset";
            public bool IsPreset
            {
                get
                {
                    return this.Config.ReadBool(this.Section, IsPresetKey, false);
                }
                set
                {
                    this.Config.WriteBool(this.Section, IsPresetKey, value);
                }
            }
        }
	}
}
