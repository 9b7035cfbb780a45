/*
 * Uploads a list of PC image files into a device photo folder as a background task, optionally
 * linking each photo into the given favorite album and into a named album that is reused or
 * created on demand. OnWork picks the destination folder from the kind of album, opens a
 * transaction, adds a photo record per file and starts its upload, then saves the albums and
 * commits in a finally block. Completion callbacks advance uploadIndex, refresh status text and
 * progress, update counts and raise PhotoUploadCompleted. Without a transaction each upload is
 * awaited in turn, and the upload callback calls the save handler directly.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;
using System.IO;
using System.Diagnostics;

using ZALRELIN.Device;

namespace IxtaDor.DeviceRes.Photo
{
    public class AddPhotoTask : AsyncTaskEx
    {
        /// <summary>
        /// Source paths in upload order, replaced by the constructor's list; its Count is the
        /// denominator of every progress percentage.
        /// </summary>
        private List<String> files = new List<string>();
        private IPhotoAlbum album;
        /// <summary>
        /// Holds whichever favorite entry the loop added last when the album is an IFavoriteFolder;
        /// this is the value passed with each saved photo to PhotoUploadCompleted.
        /// </summary>
        private IFavoriteItem favoriteItem;
        private MediaFolderCategory mediaCategory;
        /// <summary>
        /// Upload of the file currently being sent, kept so Cancel can stop it.
        /// </summary>
        private IAsyncTask uploadTask;
        /// <summary>
        /// Number of finished uploads, advanced in the upload callback and combined with the
        /// current file's own percentage for overall progress.
        /// </summary>
        private int uploadIndex;
        private String newAlbumName = "";
        /// <summary>
        /// Byte total and count of the non-empty files queued, exposed through TotalSize and
        /// CountSize.
        /// </summary>
        private long totalSize = 0;
        private int countSize = 0;
        private string tag;
        private string fileFormat;

        public event AsyncTaskEx.PhotoUploadEventHandler PhotoUploadCompleted;

        /// <summary>
        /// album must be non-null because its Category is read here.
        /// </summary>
        public AddPhotoTask(IMobileDevice device, IPhotoAlbum album, List<String> files, string newAlbumName = "")
            : base(device)
        {
            this.album = album;
            this.files = files;
            this.mediaCategory = album.Category;
            this.newAlbumName = newAlbumName;
        }


        /// <summary>
        /// The file loop checks IsCancelled only between files, so the upload already in flight is
        /// cancelled separately.
        /// </summary>
        public override void Cancel()
        {
            base.Cancel();
            if (uploadTask != null && !uploadTask.IsCompleted)
                uploadTask.Cancel();
        }


        /// <summary>
        /// Becomes true when photos go to the camera folder, when a new album is created, or when
        /// any file has a gif extension.
        /// </summary>
        public Boolean NeedRefresh { get; private set; }

        protected override Boolean OnWork(object workUserState)
        {
            IPhotoFolder destFolder = null;
            try
            {

                // A folder album is itself the target, a camera album maps to the device's camera
                // folder, and any other album maps to the library folder. Errors are traced and
                // leave destFolder null, which makes OnWork return false.
                if (album is IPhotoFolder)
                {
                    destFolder = album as IPhotoFolder;
                    this.NeedRefresh = (destFolder.Category == MediaFolderCategory.Camera);
                }
                else if (album.Category == MediaFolderCategory.Camera)
                {
                    destFolder = IPhotoFolderListHelper.GetCameraFolder(device.PhotoManager.Folders);
                    this.NeedRefresh = true;
                }
                else
                {
                    destFolder = IPhotoFolderListHelper.GetLibraryFolder(device.PhotoManager.Folders);
                    this.NeedRefresh = false;
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine("<TG_AddPhotoTask> Error: " + ex.Message);
                System.Diagnostics.Trace.WriteLine(ex.StackTrace);
            }

            if (destFolder == null)
                return false;

            // For iOS camera uploads a usage event is recorded, with the status text shown only
            // while the call runs.
            if (null != device && device.Connection.DeviceInfo.OSPlatform == MobilePlatformID.Ios &&
                null != destFolder && destFolder.Category == MediaFolderCategory.Camera)
            {
                StatusText = WUL.Localization.ML.GetText("INF_AddingPhoto", "Adding Photo(s)") + "...";
                GACollectHelper.CollectData("PhotoCameraImport", "CameraPhotoAdd", "");
                StatusText = "";
            }

            uploadIndex = 0;
            this.BeginTransaction();
            IFavoriteFolder newAlbum = null;
            // An existing Custom favorite folder whose trimmed title matches is reused. A matching
            // folder of another category makes the current time get appended to the name in
            // parentheses, so the new folder gets a distinct title.
            if (!String.IsNullOrEmpty(newAlbumName))
            {

                foreach (IFavoriteFolder folder in this.device.PhotoManager.FavoriteFolders)
                {
                    if (folder.Title.Trim() == newAlbumName)
                    {
                        if (folder.Category == MediaFolderCategory.Custom)
                        {
                            newAlbum = folder;
                            break; ;
                        }
                        else
                        {
                            newAlbumName += String.Format("({0})", DateTime.Now.ToString("MM-dd-yyyy HH:mm"));
                        }
                    }
                }

                // The album is created under the library folder's Id; if there is no library
                // folder, the photos are not linked to any named album.
                if (newAlbum == null)
                {
                    var pl = IPhotoFolderListHelper.GetLibraryFolder(device.PhotoManager.Folders);
                    if (pl != null)
                    {

                        newAlbum = this.device.PhotoManager.FavoriteFolders.Add(pl.Id, newAlbumName);
                        this.NeedRefresh = true;
                    }
                }
            }


            try
            {
                foreach (String file in files)
                {
                    while (this.Suspending) System.Threading.Thread.Sleep(1);
                    // Suspension is polled every millisecond, and cancellation is honoured only
                    // before the next file starts.
                    if (this.IsCancelled) break;
                    // Contains matches ".gif" as well as any extension containing those letters.
                    if (Path.GetExtension(file).ToLower().Contains("gif"))
                    {
                        NeedRefresh = true;
                    }
                    FileProvider fileProvider = new FileProvider(file);
                    // Empty files are skipped entirely: nothing is uploaded, they add nothing to
                    // TotalSize or CountSize, and uploadIndex does not advance for them.
                    if (fileProvider.Length == 0)
                        continue;
                    String fileName = IFileProviderHelper.GetFileName(fileProvider);
                    // Sets the first status line only when none is showing; after that the upload
                    // callback rewrites it.
                    if (String.IsNullOrEmpty(this.statusText))
                        StatusText = String.Format(WUL.Localization.ML.GetText("INF_AddingPhoto", "Adding Photo(s)") + " {0}/{1}:{2}...", uploadIndex + 1, files.Count, fileName);
                    // The photo record is added to the destination first so its Id exists for
                    // linking favorites before any data is sent.
                    IPhoto photo = destFolder.Items.Add(fileName, MediaType.Image, fileProvider.CreationTime, fileProvider.LastWriteTime);
                    IFavoriteFolder newFolder = album as IFavoriteFolder;
                    if (newFolder != null)
                    {
                        favoriteItem = newFolder.Items.Add(destFolder.Id, photo.Id);
                        favoriteItem.Folder = destFolder;
                    }
                    if (newAlbum != null)
                    {
                        IFavoriteItem item = newAlbum.Items.Add(destFolder.Id, photo.Id);
                        item.Folder = destFolder;
                    }
                    // The photo is the user state, which lets both callbacks identify which file
                    // finished.
                    uploadTask = photo.Put(fileProvider, uploadTask_UploadCompleted, photo);
                    photo.Save(photo_SaveCompleted, photo);
                    uploadTask.ProgressChanged += uploadTask_ProgressChanged;
                    this.totalSize += fileProvider.Length;
                    this.countSize++;
                    fileFormat = Path.GetExtension(file).ToLower();
                    // With no transaction each upload finishes before the next file starts, so
                    // uploads run one at a time.
                    if (this.transaction == null) uploadTask.WaitDone();
                }
            }
            finally
            {
                // The finally block still saves the albums and commits after a cancel or an
                // exception, so records already added are persisted.
                IFavoriteFolder albumFavoriteFolder = album as IFavoriteFolder;
                if (albumFavoriteFolder != null)
                {
                    albumFavoriteFolder.Save(OnAlbumSaveCompletedHandler, albumFavoriteFolder);
                }

                if (null != newAlbum)
                {
                    newAlbum.Save();
                }

                this.CommitTransaction();
                if (null != device && device.Connection.DeviceInfo.OSPlatform == MobilePlatformID.Ios &&
                    null != destFolder)
                {
                    //Count Photo Add
                    GACollectHelper.CollectData("PhotoCameraImport", "PhotoAddTo",
                        destFolder.Category == MediaFolderCategory.Camera ? "CameraRoll" : "Library");
                }
            }
            // The task's result comes from the base implementation once the loop and commit are
            // done.
            return base.OnWork(workUserState);
        }

        /// <summary>
        /// Runs per finished upload. Only iOS uploads to a camera album report progress and tally
        /// SuccessCount or FailedCount here; for example, the third of four files gives uploadIndex
        /// 3 and 75 percent.
        /// </summary>
        void uploadTask_UploadCompleted(object sender, SyncCompletedEventArgs e)
        {
            IPhoto photo = e.UserState as IPhoto;
            if (photo == null) return;
            String fileName = Path.GetFileName(photo.FileName);
            StatusText = String.Format(WUL.Localization.ML.GetText("INF_AddingPhoto", "Adding Photo(s)") + " {0}/{1}:{2}...", uploadIndex + 1, files.Count, fileName);
            uploadIndex++;
            if (null != device && device.Connection.DeviceInfo.OSPlatform == MobilePlatformID.Ios && album.Category == MediaFolderCategory.Camera)
            {
                int percent = (int)(uploadIndex * 100.0f / files.Count);
                this.OnProgress(percent);
                if (e.Result == SyncResult.Ok)
                {
                    SuccessCount++;
                }
                else
                {
                    FailedCount++;
                }
            }
            // Without a transaction the save handler is invoked directly from here.
            if (this.transaction == null) photo_SaveCompleted(sender, e);
        }

        /// <summary>
        /// Raises PhotoUploadCompleted only when the status is Ok, but records telemetry for every
        /// outcome, including failures.
        /// </summary>
        void photo_SaveCompleted(object sender, SyncCompletedEventArgs e)
        {
            IPhoto photo = e.UserState as IPhoto;
            if (photo == null) return;



            if (e.Status == TaskCompletedStatus.Ok)
            {
                if (PhotoUploadCompleted != null)
                    PhotoUploadCompleted(photo, favoriteItem);
            }

            ZALRELIN.UI.DataCollectUtil.SimpleDataCollectHelper.CollectExpData("PhotoToDevice_Complete",
                new KeyValuePair<string, string>[]{
                    ZALRELIN.UI.DataCollectUtil.SimpleDataCollectHelper.GetKeyValuePair("ToDevice_ToType", device.DeviceInfo.OSPlatform.ToString()),
                    ZALRELIN.UI.DataCollectUtil.SimpleDataCollectHelper.GetKeyValuePair("ToDevice_FromType", "PC"),
                    ZALRELIN.UI.DataCollectUtil.SimpleDataCollectHelper.GetKeyValuePair("ToDevice_State", e.Status.ToString()),
                    ZALRELIN.UI.DataCollectUtil.SimpleDataCollectHelper.GetKeyValuePair("Register_Info",  ZALRELIN.UI.Main.RegisterHelper.Registered.ToString())
                });


            Dictionary<string, string> gaDic = new System.Collections.Generic.Dictionary<string, string>();
            gaDic.Add("PCPhotoToDevice", null);
            gaDic.Add("PCPhotoToDevice_ToType", device.DeviceInfo.OSPlatform.ToString());
            gaDic.Add("PCPhotoToDevice_State", e.Status.ToString());
            GACollectHelper.CollectDataByThread("PhotoTo", gaDic);
        }


        void uploadTask_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // Adds finished files and the current file's fraction. For example, uploadIndex 1 with
            // 4 files and the current file at 50 gives (100 + 50) / 4 = 37.5, truncated to 37.
            int percent = (int)((uploadIndex * 100.0f + e.ProgressPercentage) / files.Count);
            this.OnProgress(percent);
        }


        void OnAlbumSaveCompletedHandler(object sender, SyncItemCompletedEventArgs e)
        {

        }

        /// <summary>
        /// Stays zero unless the upload goes from an iOS device into a camera album, as does
        /// FailedCount.
        /// </summary>
        public int SuccessCount { get; private set; }

        public int FailedCount { get; private set; }

        public long TotalSize
        {
            get { return this.totalSize; }
        }

        public int CountSize
        {
            get { return this.countSize; }
        }

        public string Tag
        {
            get { return this.tag; }
            set { this.tag = value; }
        }

        public string FileFormat
        {
            get { return this.fileFormat; }
            private set { }
        }
    }
}
