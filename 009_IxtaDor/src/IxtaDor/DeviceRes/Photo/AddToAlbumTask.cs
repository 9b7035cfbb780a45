/*
 * Copies a list of photos into a destination album on a mobile device, either as reference-only
 * favorite entries on the same device or by uploading each file. OnWork opens a transaction, sends
 * every item through TransferPhotos and then TransferSinglePhoto, commits, and finally saves a
 * favorite-folder destination. TransferSinglePhoto picks a file source (original, iOS adjusted
 * JPG, HEIC conversion or cached thumbnail) and starts an upload whose callbacks update the shared
 * uploadIndex, failedCount and status text. Android videos take a separate path: a local copy,
 * optional conversion, then an upload into a video folder. Overall progress is derived from
 * uploadIndex plus the current upload's percentage.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Drawing;
using System.Threading;
using System.ComponentModel;
using System.Diagnostics;

using ZALRELIN.Device;
using ZALRELIN.Device.IOS;
using ZALRELIN.Conversion;

using WUL.Ctrls;
using WUL.Core;
using WUL.Utility;
using WUL.Localization;

using ZALRELIN.UI.Main;
using ZALRELIN.UI.DataCollectUtil;

namespace IxtaDor.DeviceRes.Photo
{
    public class AddToAlbumTask : AsyncTaskEx
    {
        /// <summary>
        /// Builds the task from list items, so photoItems is set and photos stays null. sameDevice
        /// defaults to true and picks the "Adding" hint text; passing false picks the "Transfering"
        /// text instead. The library folder is looked up once here and reused by every transfer and
        /// callback.
        /// </summary>
        public AddToAlbumTask(IMobileDevice device, List<GPhotoItem> photoItems, IPhotoAlbum srcAlbum, IPhotoAlbum destAlbum, bool sameDevice = true, IMobileDevice sourceDevice = null)
            :
            base(device)
        {
            this.sourceDevice = sourceDevice;
            this.photoItems = photoItems;
            this.srcAlbum = srcAlbum;
            this.destAlbum = destAlbum;
            this.sameDevice = sameDevice;

            this.itemsCount = this.photoItems.Count;
            this.hintText = this.sameDevice ? ML.GetText("INF_AddingPhoto", "Adding Photo(s)") : ML.GetText("INF_TransferingPhoto", "Transfering Photo(s)");
            this.libFolder = IPhotoFolderListHelper.GetLibraryFolder(this.device.PhotoManager.Folders);
        }

        /// <summary>
        /// Builds the task from raw photos, so photos is set and photoItems stays null. sameDevice
        /// is forced to false, so the hint text here is always the "Transfering" variant and the
        /// favorite-reference shortcut in the other TransferPhotos overload is never used.
        /// </summary>
        public AddToAlbumTask(IMobileDevice device, List<IPhoto> photos, IPhotoAlbum srcAlbum, IPhotoAlbum destAlbum, IMobileDevice sourceDevice = null)
            :
            base(device)
        {
            this.sourceDevice = sourceDevice;
            this.photos = photos;
            this.srcAlbum = srcAlbum;
            this.destAlbum = destAlbum;
            this.sameDevice = false;

            this.itemsCount = photos.Count;
            this.hintText = this.sameDevice ? ML.GetText("INF_AddingPhoto", "Adding Photo(s)") : ML.GetText("INF_TransferingPhoto", "Transfering Photo(s)");
            this.libFolder = IPhotoFolderListHelper.GetLibraryFolder(this.device.PhotoManager.Folders);
        }

        #region properties
        public IMobileDevice Device
        {
            get { return this.device; }
        }

        public IPhotoAlbum DestAlbum
        {
            get { return this.destAlbum; }
        }

        public IPhotoAlbum SrcAlbum
        {
            get { return this.srcAlbum; }
        }

        public int FailedCount
        {
            get { return this.failedCount; }
        }

        public int ItemsCount
        {
            get { return this.itemsCount; }
        }

        /// <summary>
        /// Optional progress control. When it is set, a video conversion temporarily resets it to 0
        /// and restores the saved value afterwards.
        /// </summary>
        public IxtaDor.Controls.TransferProgressControl ProgressOwner
        {
            get;
            set;
        }

        public Boolean IsSameDevice
        {
            get { return sameDevice; }
        }

        #endregion

        /// <summary>
        /// Cancels the base task first, so the transfer loops stop at their next IsCancelled check,
        /// and then cancels the upload still in flight, if there is one.
        /// </summary>
        public override void Cancel()
        {
            base.Cancel();
            if (this.uploadTask != null && this.uploadTask.IsCompleted == false)
            {
                this.uploadTask.Cancel();
            }
        }

        /// <summary>
        /// CommitTransaction runs in finally, so a transaction opened by BeginTransaction is closed
        /// even if a transfer throws. The favorite folder and the photo manager are saved only
        /// afterwards, once every item has been added.
        /// </summary>
        protected override bool OnWork(object workUserState)
        {
            this.BeginTransaction();
            try
            {                
                // Exactly one of the two lists is non-null, depending on which constructor was
                // used.
                if (this.photoItems != null)
                {
                    this.TransferPhotos(this.photoItems);
                }
                else
                {
                    this.TransferPhotos(this.photos);
                }                
            }
            finally
            {
                this.CommitTransaction();
            }

            // Favorite albums hold references to photos that live in real folders. Both the album
            // and the photo manager's pending changes are written back once, after all items are
            // added.
            if (this.destAlbum is IFavoriteFolder)
            {
                (this.destAlbum as IFavoriteFolder).Save(this.OnAlbumSaveCompletedHandler);
                (this.device.PhotoManager as IMobileWriteSync).Save();
            }

            return base.OnWork(workUserState);
        }

        #region private members

        /// <summary>
        /// Loops over the list items, waiting while the task is suspended and stopping once it is
        /// cancelled. On a non-Android device with the same source and destination category, a
        /// photo is linked into the destination favorite folder instead of being copied; every
        /// other case uploads it.
        /// </summary>
        private void TransferPhotos(List<GPhotoItem> photoItems)
        {
            foreach (GPhotoItem item in this.photoItems)
            {
                // Polls every millisecond until the task is resumed, so a suspended transfer holds
                // the worker thread without starting new items.
                while (base.Suspending)
                {
                    Thread.Sleep(1);
                }

                if (base.IsCancelled)
                {
                    break;
                }

                IPhoto photo = (item as PhotoListItem).Photo;
                // The status is only filled in here while it is empty; after that, the upload
                // callbacks keep it current using uploadIndex.
                if (string.IsNullOrEmpty(this.statusText))
                {
                    this.StatusText = string.Format(this.hintText + "  {0}/{1}:{2}...",
                        this.uploadIndex + 1, photoItems.Count, System.IO.Path.GetFileName(photo.FileName));
                }
                // Four conditions must all hold for the shortcut: same device, not Android, a
                // favorite destination, and matching categories. If any one fails, the item falls
                // through to a full upload.
                if (this.sameDevice
                    && this.device.DeviceInfo.OSPlatform != MobilePlatformID.Android
                    && this.destAlbum is IFavoriteFolder
                    && this.srcAlbum.Category == this.destAlbum.Category
                   )
                {
                    IFavoriteFolder folder = this.destAlbum as IFavoriteFolder;
                    if (this.srcAlbum is IFavoriteFolder)
                    {
                        // When the source is itself a favorite folder, the new entry points to the
                        // folder the existing favorite item refers to. Items without a favorite
                        // item are skipped without being counted.
                        IFavoriteItem favItem = (item as PhotoListItem).FavoriteItem;
                        if (favItem != null)
                        {
                            IFavoriteItem fItem = folder.Items.Add(favItem.FolderId, photo.Id);
                            fItem.Folder = favItem.Folder;
                        }
                    }
                    else
                    {
                        // A non-favorite source is assumed to be a photo folder, and its Id
                        // becomes the folder Id of the new favorite entry.
                        IPhotoFolder srcFolder = this.srcAlbum as IPhotoFolder;
                        IFavoriteItem fItem = folder.Items.Add(srcFolder.Id, photo.Id);
                        fItem.Folder = (IMediaFolder)srcFolder;
                    }
                    // The favorite folder is saved after each added reference, not once at the
                    // end.
                    folder.Save();
                }
                else
                {
                    this.TransferSinglePhoto(photo);
                }
            }
        }

        /// <summary>
        /// Same loop as the list-item overload, but every photo is uploaded through
        /// TransferSinglePhoto and no favorite shortcut is used.
        /// </summary>
        private void TransferPhotos(List<IPhoto> photos)
        {
            foreach (IPhoto photo in photos)
            {
                while (base.Suspending)
                {
                    Thread.Sleep(1);
                }

                if (base.IsCancelled)
                {
                    break;
                }

                if (string.IsNullOrEmpty(this.statusText))
                {
                    this.StatusText = string.Format(this.hintText + "  {0}/{1}:{2}...",
                        this.uploadIndex + 1, photos.Count, System.IO.Path.GetFileName(photo.FileName));
                }
                this.TransferSinglePhoto(photo);
            }
        }

        /// <summary>
        /// Passes the converter's percentage straight to OnProgress, so progress shows the
        /// conversion of the current video rather than the whole batch.
        /// </summary>
        private void ConvertProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            this.OnProgress(e.ProgressPercentage);
        }

        /// <summary>
        /// Looks for a video folder named by combining the storage root with the most free space
        /// and the configured video path. If none is found it tries to create one in the Agent
        /// category, then falls back to the first existing folder. It returns null only when all
        /// three attempts fail.
        /// </summary>
        private IVideoFolder GetAndroidVideoFolder(IMobileDevice destDevice)
        {
            string vedioPath = destDevice.FileManager.Path.Combine(IStorageSpaceInfosHelper.GetMaxAvailableStorageRootPath(destDevice.StorageInfos), TGConfig.AppConfig.DeviceMediaPath.VideoPath);

            IVideoFolder folder = destDevice.VideoManager.Folders.Find(vedioPath);

            if (folder == null)
                folder = destDevice.VideoManager.Folders.Add(vedioPath, MediaFolderCategory.Agent);

            if (folder == null && destDevice.VideoManager.Folders.Count > 0)
                folder = destDevice.VideoManager.Folders[0];

            return folder;
        }

        /// <summary>
        /// Completion callback for Android video uploads. It advances uploadIndex, refreshes the
        /// status text, counts the upload as registered on success or as failed otherwise, and then
        /// sends the same two usage-data reports as the photo save handler.
        /// </summary>
        private void destVideo_SaveCompleted(object sender, SyncCompletedEventArgs e)
        {
            IVideo destVideo = e.UserState as IVideo;
            if (destVideo == null)
            {
                return;
            }

            // Incremented before the status is formatted, so the shown counter is one ahead of the
            // number of finished items. For example, after the first of 3 videos the text reads
            // 2/3.
            this.uploadIndex++;
            this.StatusText = string.Format(this.hintText + " {0}/{1}:{2}...",
                       this.uploadIndex + 1, itemsCount, destVideo.Title);
            Trace.WriteLine(string.Format("photo: {0} upload complete, result: {1}",
                    destVideo.Path, e.Status));
            if (e.Status == TaskCompletedStatus.Succeed)
            {
                RegisterHelper.Commit(RegisterHelper.GetCurrentKey("Photo"), 1);
            }
            else
            {
                this.failedCount++;
            }

            SimpleDataCollectHelper.CollectExpData("PhotoToDevice_Complete",
                    SimpleDataCollectHelper.GetKeyValuePair("ToDevice_ToType", this.device.DeviceInfo.OSPlatform.ToString()),
                          SimpleDataCollectHelper.GetKeyValuePair("ToDevice_FromType", "Device"),
                          SimpleDataCollectHelper.GetKeyValuePair("ToDevice_State", e.Status.ToString()),
                          SimpleDataCollectHelper.GetKeyValuePair("Register_Info", RegisterHelper.Registered.ToString()));
            String fromType = GACollectHelper.GetDevicePlatform(MainForm.CurrentDevice);
            String toType = GACollectHelper.GetDevicePlatform(this.device);
            Dictionary<String, String> pairs = new Dictionary<String, String>();
            pairs.Add(fromType + "PhotoToDevice", null);
            pairs.Add(fromType + "PhotoToDevice_ToType", toType);
            pairs.Add(fromType + "PhotoToDevice_State", e.Status.ToString());
            GACollectHelper.CollectDataByThread(fromType + "PhotoTo", pairs);
        }

        /// <summary>
        /// Returns false when a video or photo cannot be prepared. It returns true once an upload
        /// has been started, or when the destination is a favorite album that has no backing photo
        /// folder and nothing is uploaded. When no transaction is open, it waits for each upload to
        /// finish before returning.
        /// </summary>
        private Boolean TransferSinglePhoto(IPhoto photo)
        {
            // Videos bound for an Android device go into the video manager, not the photo manager.
            // So they follow their own path and never reach the photo code below.
            if (photo.MediaType == MediaType.Video && this.device.Connection.DeviceInfo.OSPlatform == MobilePlatformID.Android)
            {
                // The video list must be synchronized before a folder can be found or added. A
                // failed load leaves it unsynchronized, and the item is abandoned.
                if (device.VideoManager.SyncState != SyncState.Synchronized)
                {
                    this.device.VideoManager.Load().WaitDone();
                }
                if (device.VideoManager.SyncState != SyncState.Synchronized)
                {
                    return false;
                }

                // The video is first copied to a local cache file named after the source file
                // name, because conversion and upload both work from a local path.
                string filePath = System.IO.Path.Combine(TGConfig.AppConfig.WorkingDirectory.MusicCachePath, System.IO.Path.GetFileName(photo.FileName));

                photo.Read(filePath).WaitDone();
                if (!File.Exists(filePath))
                {
                    return false;
                }

                IVideo destVideo;
                {
                    if (DeviceManagerUtil.NeedConvert(this.device, filePath))
                    {
                        string convertFile = string.Empty;

                        // The owner's current percentage is saved and the control is zeroed so
                        // conversion progress shows from 0. The saved value is restored after
                        // conversion.
                        if (this.ProgressOwner != null)
                        {
                            this.curProgress = this.ProgressOwner.ProgressPercentage;
                            this.ProgressOwner.ReSetProgress(0);
                        }

                        ConversionTaskItem task;
                        // The previous status text is restored after conversion so the per-item
                        // counter stays visible.
                        String currentHint = this.StatusText;
                        this.StatusText = string.Format(ML.GetText("INF_Converting", "Converting:{0}"), photo.FileName);
                        DeviceManagerUtil.ConverterToDevice(filePath, out convertFile, out task, this.device, this.ConvertProgressChanged);
                        this.StatusText = currentHint;

                        if (this.ProgressOwner != null)
                        {
                            this.ProgressOwner.ReSetProgress(this.curProgress);
                        }

                        if (!File.Exists(convertFile))
                        {
                            return false;
                        }
                        filePath = convertFile;
                    }

                    IVideoFolder folder = GetAndroidVideoFolder(this.device);
                    // The new video is named from the photo title plus the extension of the file
                    // actually sent, which is the converted file's extension when conversion ran.
                    destVideo = folder.Items.Add(photo.Title + System.IO.Path.GetExtension(filePath));
                    this.uploadTask = destVideo.Put(new FileProvider(filePath), this.destVideo_SaveCompleted, destVideo);
                    this.uploadTask.ProgressChanged += this.uploadTask_ProgressChanged;
                    // With an open transaction the upload is left running and the loop moves on.
                    // Completion is then reported only through destVideo_SaveCompleted.
                    if (this.transaction == null)
                    {
                        this.uploadTask.WaitDone();
                    }
                }

                return true;
            }

            IFileProvider fileProvider = null;
            // Conversion is wanted when the destination photo manager does not support the file
            // name's format.
            Boolean needConvert = !this.device.PhotoManager.IsSupportFile(photo.FileName);
            String extendName = photo.Extension;
            string fileName = Path.GetFileName(photo.FileName);
            Boolean needNewJPG = false;
            try
            {
                // An iOS photo with a JPG adjustment file, meaning an edited version, is sent as
                // that JPG. When a source device is given, this happens only if the file exists
                // there. Any exception here is ignored, and needNewJPG keeps whatever value it had
                // reached.
                if(photo is IIOSPhoto)
                {
                    IIOSPhoto hotoPhoto = photo as IIOSPhoto;
                    Boolean canCopy = true;
                    if (!string.IsNullOrEmpty(hotoPhoto.AdjustmentPath)
                            && Path.GetExtension(hotoPhoto.AdjustmentPath).ToLower().Contains("jpg"))
                    {
                        if (this.sourceDevice != null)
                        {
                            canCopy = this.sourceDevice.FileManager.Exists(hotoPhoto.AdjustmentPath);
                        }
                        needNewJPG = canCopy;
                    }   
                }
            }
            catch
            {

            }


            // Only HEIC and HEIF keep needConvert set. Their target name takes the encoder's
            // format extension, or JPG when none is set. Every other unsupported format has
            // needConvert cleared and is sent unchanged.
            if (needConvert && !needNewJPG)
            {
                fileName = Path.GetFileName(photo.FileName);
                if (string.Equals(extendName, "heic", StringComparison.OrdinalIgnoreCase)
                    || string.Equals(extendName, "heif", StringComparison.OrdinalIgnoreCase))
                {

                    IEncodeParams encodeParam = this.device.PhotoManager.EncodeParams;
                    String formatExt = String.Empty;
                    if (encodeParam != null)
                    {
                        formatExt = encodeParam.FormatExt;
                    }
                    if (String.IsNullOrEmpty(formatExt))
                    {
                        formatExt = "JPG";
                    }
                    fileName = UnixPath.ChangeExtension(fileName, formatExt);
                }
                else if (((this.device.PhotoManager).Capacitabilities & (MediaCapacitabilities.Convert)) == MediaCapacitabilities.Convert)
                {
                    needConvert = false;
                }
                else
                {
                    needConvert = false;
                }               
            }

            // Without conversion, the original file is read from the device. Any iOS photo with a
            // non-empty adjustment path, whatever its extension, is sent as the NEW_JPG file under
            // a .jpg name.
            if (!needConvert || needNewJPG)
            {
                fileName = Path.GetFileName(photo.FileName);
                fileProvider = new DeviceFileProvider(photo, false);
                if (photo is IIOSPhoto)
                {
                    IIOSPhoto hotoPhoto = photo as IIOSPhoto;
                    if (!string.IsNullOrEmpty(hotoPhoto.AdjustmentPath))
                    {
                        fileName = UnixPath.ChangeExtension(Path.GetFileName(photo.FileName), "jpg");
                        fileProvider = hotoPhoto.GetFile(IOSPhotoFileType.NEW_JPG);
                    }
                }
            }
            else
            {
                // The name chosen earlier is replaced by a .jpg name. If conversion succeeds, the
                // converted file's own name is used; otherwise the original device file is sent as
                // a fallback.
                fileName = System.IO.Path.ChangeExtension(Path.GetFileName(photo.FileName), "jpg");
                String convertFile = ConvertHEICImage(photo, fileName);
                if (!String.IsNullOrEmpty(convertFile) && File.Exists(convertFile))
                {
                    fileProvider = new FileProvider(convertFile);
                    fileName = Path.GetFileName(convertFile);
                }
                else
                {
                    fileProvider = new DeviceFileProvider(photo, false);

                }
            }

            // When the chosen source is empty or the photo's attributes lack the directory flag,
            // the source is replaced by a cached or freshly made thumbnail. If no usable thumbnail
            // exists, the photo fails.
            Boolean isdir = ((FileAttributes)photo.Attributes & FileAttributes.Directory) == FileAttributes.Directory;
            if (fileProvider.Length == 0 || !isdir)
            {
                string filePath = GetThumbFile(photo);
                if (File.Exists(filePath))
                {
                    fileProvider = new FileProvider(filePath);
                    if (fileProvider.Length == 0)
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }

            // For a real photo folder, the new photo is added under the chosen name with the
            // source's added and modified times. Its content is uploaded, and the Save callback
            // handles success or rollback.
            if (destAlbum is IPhotoFolder)
            {
                IPhoto destPhoto = (destAlbum as IPhotoFolder).Items.Add(fileName, MediaType.Picture, photo.AddedTime, photo.ModifiedTime);
                this.uploadTask = destPhoto.Put(fileProvider, this.uploadTask_UploadCompleted, destPhoto);
                destPhoto.Save(this.destPhoto_SaveCompleted, destPhoto);
                // The progress handler is attached after Put has started, so progress reported
                // before this line is not seen.
                this.uploadTask.ProgressChanged += this.uploadTask_ProgressChanged;
                if (this.transaction == null)
                {
                    this.uploadTask.WaitDone();
                }
            }
            else if (destAlbum is IFavoriteFolder)
            {
                IPhotoFolder photoFolder = null; 
                // A favorite destination needs a real folder to hold the file: the device's camera
                // folder for the camera category, otherwise the library folder. If that folder is
                // missing, nothing is uploaded.
                if (this.destAlbum.Category == MediaFolderCategory.Camera)
                {
                    photoFolder = IPhotoFolderListHelper.GetCameraFolder(device.PhotoManager.Folders);
                }
                else
                {
                    photoFolder = this.libFolder;
                }

                if (photoFolder != null)
                {
                    IPhoto destPhoto = photoFolder.Items.Add(fileName, MediaType.Picture, photo.AddedTime, photo.ModifiedTime);

                    // Only photos placed in the camera folder are linked into the favorite album
                    // here. Library-folder photos are linked later, in destPhoto_SaveCompleted,
                    // once the save succeeds.
                    if (photoFolder.Category == MediaFolderCategory.Camera)
                    {
                        IFavoriteItem item = (destAlbum as IFavoriteFolder).Items.Add(photoFolder.Id, destPhoto.Id);
                        item.Folder = photoFolder;
                    }

                    this.uploadTask = destPhoto.Put(fileProvider, this.uploadTask_UploadCompleted, destPhoto);
                    destPhoto.Save(this.destPhoto_SaveCompleted, destPhoto);
                    this.uploadTask.ProgressChanged += this.uploadTask_ProgressChanged;
                    if (this.transaction == null)
                    {
                        this.uploadTask.WaitDone();
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Returns the cached thumbnail for this device, path and id if one exists. Otherwise it
        /// requests a 320x320 thumbnail, waiting up to 20000, and writes it to a new temp file with
        /// a .jpg extension. It returns an empty string on failure or any exception.
        /// </summary>
        private string GetThumbFile(IPhoto photo)
        {
            string cacheDir = TGConfig.AppConfig.WorkingDirectory.ThumbnailCachePath;
            String filePath = TGConfig.AppConfig.WorkingDirectory.GetCachedFileName(cacheDir, this.device.DeviceInfo.SerialNumber,
                       photo.Path, photo.Id, true);

            if (File.Exists(filePath))
            {
                return filePath;
            }

            try
            {
                // GetTempFileName creates an empty .tmp file; only the .jpg path derived from its
                // name is written here.
                filePath = System.IO.Path.ChangeExtension(System.IO.Path.GetTempFileName(), ".jpg");
                using (Stream thumbStream = new MemoryStream(64000))
                {
                    Size thumbSize = new Size(160, 160);

                    if (photo.GetThumbnail(thumbStream, new Size(thumbSize.Width * 2, thumbSize.Height * 2)).WaitDone(20000) && thumbStream.Length > 0)
                    {
                        if (!String.IsNullOrEmpty(filePath))
                        {
                            thumbStream.Position = 0;
                            using (FileStream thumbnails = File.Create(filePath))
                            {
                                thumbStream.CopyTo(thumbnails);
                            }
                        }
                        return filePath;
                    }
                    else
                    {
                        Trace.WriteLine("[PhotoTransfer] - ExportToPcTask, CopyThumbnailToFile: Get Thumbnail Failed");
                        return String.Empty;
                    }
                }
            }
            catch
            {
                return String.Empty;
            }
        }

        /// <summary>
        /// Only pictures are converted. The device stream is decoded as HEIF and encoded in the
        /// photo manager's image format into a transfer-cache file. The path is returned only when
        /// ConvertTo reports success; otherwise an empty string is returned.
        /// </summary>
        private string ConvertHEICImage(IPhoto photo, string destFileName)
        {
            string convertFileName = string.Empty;

            string tempOutPath = TGConfig.AppConfig.WorkingDirectory.TransferCachePath;
            string outFile = Global.GetCacheFile(tempOutPath, destFileName);

            if (photo.MediaType == MediaType.Picture)
            {
                using (Stream stream = photo.Open(FileStreamAccess.Read, FileOptions.RandomAccess))
                {
                    IFileProvider fProvider = new StreamProvider(stream, false);
                    if (ZALRELIN.Conversion.HEIF.ConvertTo(fProvider, new FileConsumer(outFile), this.device.PhotoManager.EncodeParams.ImageFormat))
                    {
                        convertFileName = outFile;
                    }
                }
            }

            return convertFileName;
        }
               
        /// <summary>
        /// Upload callback for photos. It shows the counter before advancing uploadIndex. When no
        /// transaction is open, it also runs the save-completed handling directly with the same
        /// event data.
        /// </summary>
        private void uploadTask_UploadCompleted(object sender, SyncCompletedEventArgs e)
        {
            IPhoto destPhoto = e.UserState as IPhoto;
            if (destPhoto == null)
            {
                return;
            }

            this.StatusText = string.Format(this.hintText + " {0}/{1}:{2}...",
                       this.uploadIndex + 1, itemsCount, destPhoto.Title);
            Trace.WriteLine(string.Format("photo: {0} upload complete, result: {1}",
                    destPhoto.Path, e.Status));
            this.uploadIndex++;

            if (this.transaction == null)
            {
                this.destPhoto_SaveCompleted(sender, e);
            }
        }

        /// <summary>
        /// On success, the upload is counted as registered, and a favorite album outside the camera
        /// category gets a favorite entry pointing to the library folder. On failure, failedCount
        /// grows and the half-added photo is removed from the destination folder or the library
        /// folder. Both outcomes are then reported as usage data.
        /// </summary>
        private void destPhoto_SaveCompleted(object sender, SyncCompletedEventArgs e)
        {
            IPhoto destPhoto = e.UserState as IPhoto;
            if (destPhoto == null)
            {
                return;
            }
            Trace.WriteLine(string.Format("photo: {0} upload complete, result: {1}",
                    destPhoto.Path, e.Status));
            if (e.Status == TaskCompletedStatus.Succeed)
            {
                RegisterHelper.Commit(RegisterHelper.GetCurrentKey("Photo"), 1);

                if (this.destAlbum is IFavoriteFolder && this.destAlbum.Category != MediaFolderCategory.Camera)
                {
                    if (this.destAlbum.Category == MediaFolderCategory.Camera)
                    {
                        IPhotoFolder photoFolder = IPhotoFolderListHelper.GetCameraFolder(device.PhotoManager.Folders);
                        if (photoFolder != null)
                        {
                            photoFolder.Items.Remove(destPhoto);
                        }
                    }
                    else if (this.libFolder != null)
                    {
                        IFavoriteItem item = (this.destAlbum as IFavoriteFolder).Items.Add(this.libFolder.Id, destPhoto.Id);
                        item.Folder = this.libFolder;
                    }
                }
            }
            else
            {
                this.failedCount++;

                if (this.destAlbum is IPhotoFolder)
                {
                    (this.destAlbum as IPhotoFolder).Items.Remove(destPhoto);
                }
                else if(this.libFolder != null)
                {
                    this.libFolder.Items.Remove(destPhoto);
                }
            }

            // Sends the result with the destination platform, the source type, the status and the
            // registration flag. The platform-prefixed dictionary report is collected on a
            // separate thread.
            SimpleDataCollectHelper.CollectExpData("PhotoToDevice_Complete",
                    SimpleDataCollectHelper.GetKeyValuePair("ToDevice_ToType", this.device.DeviceInfo.OSPlatform.ToString()),
                          SimpleDataCollectHelper.GetKeyValuePair("ToDevice_FromType", "Device"),
                          SimpleDataCollectHelper.GetKeyValuePair("ToDevice_State", e.Status.ToString()),
                          SimpleDataCollectHelper.GetKeyValuePair("Register_Info", RegisterHelper.Registered.ToString()));
            String fromType = GACollectHelper.GetDevicePlatform(MainForm.CurrentDevice);
            String toType = GACollectHelper.GetDevicePlatform(this.device);
            Dictionary<String, String> pairs = new Dictionary<String, String>();
            pairs.Add(fromType + "PhotoToDevice", null);
            pairs.Add(fromType + "PhotoToDevice_ToType", toType);
            pairs.Add(fromType + "PhotoToDevice_State", e.Status.ToString());
            GACollectHelper.CollectDataByThread(fromType + "PhotoTo", pairs);
        }

        /// <summary>
        /// Combines finished items and the current item into one percentage. For example, with
        /// uploadIndex 2, the current upload at 50 and 4 items, (2*100 + 50) / 4 = 62. The list
        /// used for the count follows which constructor was used.
        /// </summary>
        private void uploadTask_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            int totalProgress = this.photoItems != null ?
                ((int)(this.uploadIndex * 100f + e.ProgressPercentage) / this.photoItems.Count)
                : ((int)(this.uploadIndex * 100f + e.ProgressPercentage) / this.photos.Count);
            this.OnProgress(totalProgress);
        }

        /// <summary>
        /// Album-save callback passed from OnWork; it only logs the album title and the save
        /// status.
        /// </summary>
        private void OnAlbumSaveCompletedHandler(object sender, SyncItemCompletedEventArgs e)
        {
            Trace.WriteLine(string.Format("add to album: photos upload complete, favorite album {0} save complete. status: {1}",
                this.destAlbum.Title, e.Status));
        }

        #endregion

        /// <summary>
        /// Exactly one of these two lists is set by the constructors; photoItems being null marks
        /// the raw-photo mode.
        /// </summary>
        List<GPhotoItem> photoItems;
        List<IPhoto> photos;
        private IPhotoAlbum srcAlbum;
        private IPhotoAlbum destAlbum;
        /// <summary>
        /// The most recent upload; Cancel uses it to stop a transfer that is in flight.
        /// </summary>
        private IAsyncTask uploadTask;
        private IPhotoFolder libFolder;
        private int itemsCount;
        /// <summary>
        /// Number of uploads the callbacks have finished, used for both status text and overall
        /// progress.
        /// </summary>
        private int uploadIndex = 0;
        private string hintText;
        /// <summary>
        /// Progress-owner percentage saved while a video conversion temporarily resets the control.
        /// </summary>
        private int curProgress;
        private IMobileDevice sourceDevice;
        private Boolean sameDevice = true;
    }
}
