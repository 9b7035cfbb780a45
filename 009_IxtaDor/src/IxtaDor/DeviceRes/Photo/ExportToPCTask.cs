/*
 * Copies photos from a connected mobile device into a folder on the PC as a background task,
 * either as one flat list or grouped by album name into subfolders. A constructor picks the mode,
 * stores the inputs and creates the destination folders; OnWork then runs the single- or
 * multi-album path depending on whether the flat photo list has any photos. Each batch goes
 * through DoExport, which settles name clashes with the user, checks free disk space, and either
 * downloads the full file (with extra MOV and JPG copies for some iOS photos) or, when the device
 * no longer has the original, writes a thumbnail instead. Counters for progress, status text and
 * results live in fields shared across batches and are read back through the IExportToPC
 * properties, and each outcome is also sent to the data collectors.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.ComponentModel;
using System.Windows.Forms;
using WUL.Ctrls;
using TGGlobal = IxtaDor.Global;
using ML = WUL.Localization.ML;
using WUL.Localization;
using ZALRELIN.Device;
using System.Diagnostics;
using ZALRELIN.UI.DataCollectUtil;
using WUL;
using ZALRELIN.UI.Main;

namespace IxtaDor.DeviceRes.Photo
{
    public class ExportToPcTask : AsyncTaskEx, MediaCommon.IExportToPC
    {
        /// <summary>
        /// Set the first time the thumbnail notice is shown, so that notice appears at most once
        /// per task.
        /// </summary>
        private bool exportThumb = false;
        /// <summary>
        /// Flat list used in single-album mode; when null or empty, OnWork takes the album path
        /// instead.
        /// </summary>
        private List<IPhoto> photos;
        /// <summary>
        /// Album name mapped to its photos; each key becomes a subfolder of destPath.
        /// </summary>
        private Dictionary<string, List<IPhoto>> dicPhotos;
        private string destPath;
        /// <summary>
        /// The device transfer currently running, kept so Cancel can stop it.
        /// </summary>
        private IAsyncTask task;
        private PhotoExportType exportType;
        /// <summary>
        /// Destination of the photo being exported; shared by DoExport, the dialog delegates that
        /// may rename it, and DeleteDestFile.
        /// </summary>
        private string destFile;
        /// <summary>
        /// Count of photos started so far, used as the 1-based position in status text and
        /// progress; reset per single-album batch but kept across album batches.
        /// </summary>
        private int exportIndex;
        /// <summary>
        /// Denominator for status text and progress.
        /// </summary>
        private int exportCount;
        private int successCount;
        /// <summary>
        /// Whether a clash asks the user per file; cleared after the one-clash prompt or when Apply
        /// to All is ticked, and it stays cleared for later batches.
        /// </summary>
        private bool showExistsHint = true;
        /// <summary>
        /// Remembered clash answer: true skips the existing file, false keeps both under a new
        /// name.
        /// </summary>
        private bool skipExists = true;
        /// <summary>
        /// When true, photos missing from the device are not exported as thumbnails.
        /// </summary>
        private bool breakExport = false;
        /// <summary>
        /// Both totals are filled only by the GPhotoItem constructor and stay 0 otherwise.
        /// </summary>
        private long totalSize;
        private int totalCount;
        /// <summary>
        /// Holds the most recent thumbnail fetch started by CopyThumbnailToFile.
        /// </summary>
        private IAsyncTask thumbTask;

        /// <summary>
        /// Optional progress UI; reset at the start of each batch and hidden when a lone skipped
        /// file or lack of disk space ends the work.
        /// </summary>
        public IxtaDor.Controls.TransferProgressControl TransferControl
        {
            get;
            set;
        }

        public long TotalSize
        {
            get
            {
                return totalSize;
            }
            private set
            {
            }
        }

        public int TotalCount
        {
            get
            {
                return totalCount;
            }
            private set
            {
            }
        }
        /// <summary>
        /// Every item's FileSize is added to totalSize, but only PhotoListItem entries are
        /// exported; for example three items of which two are PhotoListItem give totalCount 2 while
        /// totalSize covers all three.
        /// </summary>
        public ExportToPcTask(IMobileDevice device, List<GPhotoItem> photoItems, string destPath, PhotoExportType exportType = PhotoExportType.Photos)
            : base(device)
        {
            photos = new List<IPhoto>();
            foreach (GPhotoItem item in photoItems)
            {
                totalSize += item.FileSize;
                if (item is PhotoListItem)
                {
                    photos.Add((item as PhotoListItem).Photo);
                }
            }
            totalCount = photos.Count;
            this.exportType = exportType;
            DoExportToPc(device, photos, destPath);
        }

        /// <summary>
        /// Album mode: photos stays null so OnWork takes the multi-album path, and exportCount is
        /// the sum over all albums, e.g. albums of 3 and 5 photos give 8, which DoExport keeps as
        /// its denominator. Every album subfolder is created up front.
        /// </summary>
        public ExportToPcTask(IMobileDevice device, Dictionary<string, List<IPhoto>> dicItems, string destPath)
            : base(device)
        {
            dicPhotos = dicItems;
            this.destPath = destPath;
            foreach (var albumKey in dicItems.Keys)
            {
                exportCount += dicItems[albumKey].Count;
                DirectoryInfo destDir = new DirectoryInfo(Path.Combine(destPath, albumKey));
                if (!destDir.Exists)
                {
                    destDir.Create();
                }
            }

            GACollectHelper.CollectDataByPlatfrom("PhotoTo2", "PhotoToPC0", string.Empty, device);
        }

        /// <summary>
        /// Takes the photo list as is, so totalCount and totalSize stay 0.
        /// </summary>
        public ExportToPcTask(IMobileDevice device, List<IPhoto> photos, string destPath, PhotoExportType exportType = PhotoExportType.Photos)
            : base(device)
        {
            this.exportType = exportType;
            DoExportToPc(device, photos, destPath);
        }

        /// <summary>
        /// Only stores the device, list and target folder, creates the folder if needed and records
        /// the start event; no photo is copied until OnWork runs.
        /// </summary>
        private void DoExportToPc(IMobileDevice device, List<IPhoto> photos, string destPath)
        {
            this.device = device;
            this.photos = photos;
            this.destPath = destPath;
            DirectoryInfo destDir = new DirectoryInfo(destPath);
            if (!destDir.Exists)
            {
                destDir.Create();
            }

            GACollectHelper.CollectDataByPlatfrom("PhotoTo2", "PhotoToPC0", string.Empty, device);
        }

        /// <summary>
        /// Besides the base cancel flag, which the export loop checks before each photo, the device
        /// transfer in flight is cancelled if it has not completed.
        /// </summary>
        public override void Cancel()
        {
            base.Cancel();
            if (task != null && !task.IsCompleted)
            {
                task.Cancel();
            }
        }

        /// <summary>
        /// Dialogs raised from this work are marshalled through Program.MainForm.SafeInvoke; the
        /// mode depends only on whether the flat list holds photos.
        /// </summary>
        protected override bool OnWork(object workUserState)
        {
            StatusText = ML.GetText("INF_Exporting", "Exporting...");
            if (photos != null && photos.Count > 0)
            {
                ExportAsSingleAlburm();
            }
            else
            {
                ExportAsMutilAlburm();
            }

            return base.OnWork(workUserState);
        }

        /// <summary>
        /// Splits the list by whether each original still exists on the device, exports the present
        /// ones first, then, on platforms other than Android, the missing ones as thumbnails after
        /// a notice.
        /// </summary>
        private void ExportAsSingleAlburm()
        {
            List<IPhoto> validPhotos = new List<IPhoto>();
            List<IPhoto> invalidPhotos = new List<IPhoto>();
            bool hasHEICPhoto = false;
            foreach (IPhoto photo in photos)
            {
                // ToUpper lets "heic" and "HEIC" match alike; this path checks only the HEIC
                // extension and skips the notice for Folder exports.
                if (photo.Extension.ToUpper() == "HEIC")
                {
                    hasHEICPhoto = true;
                }

                if (device.FileManager.Exists(photo.Path))
                {
                    validPhotos.Add(photo);
                }
                else
                {
                    invalidPhotos.Add(photo);
                }
            }
            if (hasHEICPhoto && exportType != PhotoExportType.Folder)
            {
                ShowHEICPhotoMessage();
            }

            // No album path is passed, so DoExport resets exportIndex and places files using
            // GetPhotoFolder.
            DoExport(validPhotos);
            // On Android, photos missing from the device are left out entirely.
            if (device.DeviceInfo.OSPlatform != MobilePlatformID.Android)
            {
                if (invalidPhotos.Count != 0)
                {
                    ShowExportConfirDialog();
                    if (!breakExport)
                    {
                        DoExport(invalidPhotos);
                    }
                }
            }
        }

        /// <summary>
        /// Shows the thumbnail notice once per task on the UI thread; IgnoreDialogResultNo is
        /// raised only around this one box and restored right after.
        /// </summary>
        private void ShowExportConfirDialog()
        {
            if (!exportThumb)
            {
                exportThumb = true;
                Program.MainForm.SafeInvoke(new MethodInvoker(delegate ()
                {
                    string message = ML.GetText("INF_ExpoertThumb", "Dr.Fone 注意到您的设备已开启了 iCloud 照片同步并设置为“优化 iPhone 存储”。 这些照片只能导出为缩略图。\n 注意：建议您先在iPhone上加载并预览这些原图，然后才能正常下载");
                    MsgBox.IgnoreDialogResultNo = true;
                    MsgBox.Show(message, MessageBoxButtons.OK, MessageBoxIcon.Question, ML.GetText("INF_NeverKind", "Export Thumbnails"),string.Empty,string.Empty);
                    MsgBox.IgnoreDialogResultNo = false;
                })
                );
            }
        }

        /// <summary>
        /// For each album, splits its photos by presence on the device, exports the present ones
        /// into that album's subfolder, then the missing ones as thumbnails. Unlike the single path
        /// this also runs on Android, ignores exportType and matches HEIF too.
        /// </summary>
        private void ExportAsMutilAlburm()
        {
            List<IPhoto> validPhotos = new List<IPhoto>();
            List<IPhoto> invalidPhotos = new List<IPhoto>();
            bool hasHEICPhoto = false;
            bool hasShownHEICPhotoMessage = false;
            foreach(string dicItem in dicPhotos.Keys)
            {
                foreach (IPhoto photo in dicPhotos[dicItem])
                {
                    if (photo.Extension.ToUpper() == "HEIC" || photo.Extension.ToUpper() == "HEIF")
                    {
                        hasHEICPhoto = true;
                    }

                    if (device.FileManager.Exists(photo.Path))
                    {
                        validPhotos.Add(photo);
                    }
                    else
                    {
                        invalidPhotos.Add(photo);
                    }
                }
                // hasHEICPhoto is never reset, so the HEIC notice appears once, at the first album
                // that holds such a photo.
                if (hasHEICPhoto && !hasShownHEICPhotoMessage)
                {
                    hasShownHEICPhotoMessage = true;
                    ShowHEICPhotoMessage();
                }
                DoExport(validPhotos, Path.Combine(destPath, dicItem));
                if (invalidPhotos.Count > 0)
                {
                    ShowExportConfirDialog();
                    if (!breakExport)
                    {
                        DoExport(invalidPhotos, Path.Combine(destPath, dicItem));
                    }
                }
                // The two lists are reused per album; clearing them stops one album's photos from
                // being exported again into the next album's folder.
                validPhotos.Clear();
                invalidPhotos.Clear();
            }
        }

        private void ShowHEICPhotoMessage()
        {
            Program.MainForm.SafeInvoke(new MethodInvoker(delegate ()
            {
                MsgBox.Show(ML.GetText("INF_ExportHasHEICPhoto", "The selected photo(s) include the new Apple Photos format - HEIC. In order to preview or share normally, we will convert HEIC to JPG and also export the source HEIC file(s) for you."),
                MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }));
        }

        /// <summary>
        /// Two passes: the first counts clashing destination files up to two, so a single clash is
        /// asked once up front and a second clash switches to a per-file prompt with Apply to All;
        /// the second pass transfers each photo. An empty destAlbumPath means single-album mode.
        /// </summary>
        private void DoExport(List<IPhoto> photos, string destAlbumPath ="")
        {
            if (TransferControl != null)
            {
                TransferControl.InitUI();
            }

            // Album batches keep counting, so exportIndex runs from 1 to the total over all
            // albums.
            if (string.IsNullOrEmpty(destAlbumPath))
            {
                exportIndex = 0;
            }

            // In single mode the denominator is this batch's size: 10 present photos show 1/10 to
            // 10/10, then 2 missing ones restart at 1/2. In album mode the constructor's total is
            // kept. Note the field this.photos decides the mode while the parameter photos gives
            // the count.
            exportCount = this.photos != null && this.photos.Count > 0 ? photos.Count : exportCount;

            int existCount = 0;
            string firstExistFile = string.Empty;
            foreach (IPhoto photo in photos)
            {
                destFile = GetExportDestPath(photo, destAlbumPath);
                if (File.Exists(destFile))
                {
                    if (string.IsNullOrEmpty(firstExistFile))
                    {
                        firstExistFile = Path.GetFileName(destFile);
                    }
                    existCount++;
                    // Only zero, one or more than one clash matter, so counting stops at two.
                    if (existCount > 1)
                    {
                        break;
                    }
                }
            }

            string hint = ML.GetText("INF_FileExists", "This folder already contains a file named '{0}'. Would you like skip this file?");

            // Exactly one clash: the answer is taken once and applied without further prompts,
            // since showExistsHint is cleared.
            if (existCount == 1)
            {
                StatusText = string.Format(ML.GetText("INF_ExportingPhoto", "Exporting Photo(s) {0}/{1}:{2}..."), exportIndex + 1, exportCount, Path.GetFileName(photos[0].Path));
                Program.MainForm.SafeInvoke(new MethodInvoker(delegate ()
                {
                    // Yes means Keep Both and No means Skip, so skipExists becomes true only for
                    // No.
                    skipExists = MsgBox.Show(string.Format(hint, firstExistFile),
                        MessageBoxButtons.YesNo, MessageBoxIcon.Question, ML.GetText("INF_KeepBoth", "Keep Both"), ML.GetText("INF_Skip", "Skip")) == DialogResult.No;
                }));
                showExistsHint = false;
            }

            int nDestHeic = 0, nNormal = 0, iThumbs = 0;
            foreach (IPhoto photo in photos)
            {
                // While the task is suspended the loop polls every millisecond before the next
                // photo.
                while (Suspending)
                {
                    System.Threading.Thread.Sleep(1);
                }
                // Cancellation, too little free space for this photo (which also warns the user)
                // or a missing device ends the batch; the remaining photos are not attempted.
                if (IsCancelled || NoAvailableSpace(photo.Size) || device == null)
                {
                    break;
                }
                // A device that went offline also ends the batch.
                if (device.Connection.IsOnline)
                {
                    try
                    {
                        // Raised before the transfer so status text shows a 1-based position;
                        // skipped photos advance it too.
                        exportIndex++;

                        destFile = GetExportDestPath(photo, destAlbumPath);
                        StatusText = string.Format(ML.GetText("INF_ExportingPhoto", "Exporting Photo(s) {0}/{1}:{2}..."), exportIndex, exportCount, Path.GetFileName(photo.Path));
                        if (File.Exists(destFile))
                        {
                            // Per-file prompt; the answer is read right after to decide whether to
                            // skip, and ticking Apply to All clears showExistsHint so later
                            // clashes reuse it silently.
                            if (showExistsHint)
                            {
                                Program.MainForm.SafeInvoke(new MethodInvoker(delegate ()
                                {
                                    bool applayToAll;
                                    skipExists = MsgBox.Show(string.Format(hint, Path.GetFileName(destFile)),
                                        MessageBoxButtons.YesNo, MessageBoxIcon.Question, ML.GetText("INF_KeepBoth", "Keep Both"), ML.GetText("INF_Skip", "Skip"),
                                        out applayToAll, ML.GetText("INF_ApplyToAll", "Apply to All"), true) == DialogResult.No;
                                    showExistsHint = !applayToAll;
                                    if (!skipExists)
                                    {
                                        string sDestFile = GetExportDestPath(photo, destAlbumPath);
                                        // Keep Both: destFile is replaced by the path
                                        // TGGlobal.GetUsableFilePath returns for the same folder
                                        // and file name.
                                        destFile = TGGlobal.GetUsableFilePath(Path.GetDirectoryName(sDestFile),Path.GetFileName(sDestFile));
                                    }
                                }));
                                if (skipExists)
                                {
                                    continue;
                                }
                            }
                            else
                            {
                                if (!skipExists)
                                {
                                    string sDestFile = GetExportDestPath(photo, destAlbumPath);
                                    destFile = TGGlobal.GetUsableFilePath(Path.GetDirectoryName(sDestFile), Path.GetFileName(sDestFile));
                                }
                                else if (photos.Count == 1)
                                {
                                    Program.MainForm.SafeInvoke(new MethodInvoker(delegate ()
                                    {
                                        if (TransferControl != null)
                                        {
                                            TransferControl.Hide();
                                        }
                                    }));
                                    continue;
                                }
                                else
                                {
                                    continue;
                                }
                            }
                        }

                        // The original still on the device is downloaded in full; otherwise the
                        // thumbnail branch below runs.
                        if (device.FileManager.Exists(photo.Path))
                        {
                            Trace.WriteLine("<Export_Photo>:" + destFile);
                            IIOSPhoto iosPhoto = photo as IIOSPhoto;
                            if (iosPhoto != null)
                            {
                                // The MOV part goes next to destFile with a .mov extension and is
                                // awaited before the still image, with no completion callback or
                                // progress handler.
                                if ((FlagPhotoState.LivePhoto & iosPhoto.PhotoState) == FlagPhotoState.LivePhoto)
                                {
                                    IFileConsumer destConsumerMov = new FileConsumer(Path.ChangeExtension(destFile, "mov"));
                                    iosPhoto.Get(destConsumerMov, IOSPhotoFileType.MOV, null, photo).WaitDone();
                                }                       

                                IFileConsumer destConsumer = new FileConsumer(destFile);
                                // destFile already lies in a HEIC subfolder here. The JPG copy is
                                // placed one level up: ...\Out\HEIC\IMG_1.HEIC becomes
                                // ...\Out\IMG_1.JPG. task is then replaced by the JPG transfer, so
                                // the progress handler and WaitDone below follow that one.
                                if ((FlagPhotoState.HEIFLoc & iosPhoto.PhotoState) == FlagPhotoState.HEIFLoc)
                                {
                                    nDestHeic++;
                                    Trace.WriteLine("<Export_Photo> HEIF...");             
                                    task = iosPhoto.Get(destConsumer, IOSPhotoFileType.HEIC, OnExportCompleted, photo);
                                    string strDestPath = Path.ChangeExtension(destFile, "JPG");
                                    strDestPath = Path.Combine(Path.GetDirectoryName(Path.GetDirectoryName(strDestPath)), Path.GetFileName(strDestPath));
                                    Trace.WriteLine("<Export_Photo> jpeg_heif: " + strDestPath);
                                    IFileConsumer destConsumer2 = new FileConsumer(strDestPath);
                                    task = iosPhoto.Get(destConsumer2, IOSPhotoFileType.NORMAL_FT, null, photo);
                                }
                                else
                                {
                                    Trace.WriteLine("<Export_Photo> Normal...");
                                    nNormal++;
                                    task = iosPhoto.Get(destConsumer, IOSPhotoFileType.NORMAL_FT, OnExportCompleted, photo);
                                }
                            }
                            else
                            {
                                nNormal++;
                                // Photos that are not IIOSPhoto are read through
                                // IFileMediaHelper.Read with the same completion callback.
                                task = IFileMediaHelper.Read(photo, destFile, OnExportCompleted, photo);
                            }
                            task.ProgressChanged += OnExportProgress;
                            // Success counts the photo, commits one unit to the "Photo" register
                            // key and reports success; a failed transfer is only traced and does
                            // not raise failedCount.
                            if (task.WaitDone())
                            {
                                successCount++;
                                RegisterHelper.Commit(RegisterHelper.GetCurrentKey("Photo"), 1);
                                CollectExportToPcComplete(true);
                            }
                            else
                            {
                                Trace.WriteLine(string.Format("..............photo {0} export task fail.", photo.Path));
                            }
                        }
                        else
                        {
                            Trace.WriteLine("<Export_Photo> thumb...");
                            iThumbs++;
                            // Thumbnail fallback: looks up the cached thumbnail keyed by device
                            // serial number, photo path and id.
                            string thumbnailCachePath = TGConfig.AppConfig.WorkingDirectory.ThumbnailCachePath;
                            string thumbPath = TGConfig.AppConfig.WorkingDirectory.GetCachedFileName(thumbnailCachePath, device.DeviceInfo.SerialNumber, photo.Path, photo.Id, true);


                            try
                            {
                                // The thumbnail ignores the GetPhotoFolder subfolder, the HEIC
                                // prefix and any earlier clash rename, and always ends in .jpg:
                                // IMG_1.HEIC becomes IMG_1.jpg. File.Copy overwrites an existing
                                // file.
                                destFile = string.IsNullOrEmpty(destAlbumPath)? Path.Combine(destPath, Path.GetFileName(photo.Path)) : Path.Combine(destAlbumPath, Path.GetFileName(photo.Path));
                                if (!TGGlobal.GetFileExt(destFile).Equals(".jpg", StringComparison.OrdinalIgnoreCase))
                                {
                                    destFile = Path.ChangeExtension(destFile, ".jpg");
                                }
                                Trace.WriteLine("<Export_Photo> thumbPath: " + destFile);
                                // A cached thumbnail is copied as is; otherwise one is fetched
                                // from the device.
                                if (File.Exists(thumbPath))
                                {
                                    Trace.WriteLine("<Export_Photo> thumbPath: 1");
                                    File.Copy(thumbPath, destFile, true);
                                    successCount++;
                                    CollectExportToPcComplete(true);
                                    RegisterHelper.Commit(RegisterHelper.GetCurrentKey("Photo"), 1);
                                }
                                else
                                {
                                    Trace.WriteLine("<Export_Photo> thumbPath: 2");

                                    if (CopyThumbnailToFile(photo, destFile))
                                    {
                                        successCount++;
                                        CollectExportToPcComplete(true);
                                        RegisterHelper.Commit(RegisterHelper.GetCurrentKey("Photo"), 1);
                                    }
                                    else
                                    {
                                        Trace.WriteLine(string.Format("..............photo {0} thumb export error.", photo.Path));
                                        failedCount++;
                                        CollectExportToPcComplete(false, TransferFailType.FileNoExsits);
                                    }
                                    
                                }

                                // Reports progress with 0 percent, so the bar moves by whole
                                // photos only: photo 3 of 8 gives 300/8 = 37.
                                OnExportProgress(this, new ProgressChangedEventArgs(0, null));
                            }
                            catch (Exception e)
                            {
                                Trace.WriteLine(string.Format("..............photo {0} export exception: {1}", photo.Path, e.Message));
                                CollectExportToPcComplete(false, TransferFailType.Exception);
                                failedCount++;                                
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        Trace.WriteLine("[PhotoTransfer] - ExportNext Exception: " + ex.Message);
                    }
                }
                else
                {
                    break;
                }
            }
            Trace.WriteLine(string.Format("<Export_Photo> {0}/{1}/{2}", nDestHeic, nNormal, iThumbs));
        }

        /// <summary>
        /// iOS photos flagged HEIFLoc get a HEIC subfolder in front of their name. Album mode
        /// places files straight in the album folder; single mode adds GetPhotoFolder under
        /// destPath, so a Live photo IMG_2.JPG goes to destPath\Live Photos(mov)\IMG_2.JPG.
        /// </summary>
        private string GetExportDestPath(IPhoto photo, string destAlbumPath)
        {
            string fileName = Path.GetFileName(photo.Path);
            string photoFolder = GetPhotoFolder(photo);
            IIOSPhoto iosPhoto = photo as IIOSPhoto;
            if (iosPhoto != null && (FlagPhotoState.HEIFLoc & iosPhoto.PhotoState) == FlagPhotoState.HEIFLoc)
            {
                fileName = "HEIC/" + fileName;
            }
            string destFilePath = string.Empty;
            if (!string.IsNullOrEmpty(destAlbumPath))
            {
                destFilePath = Path.Combine(destAlbumPath, fileName);
            }
            else
            {
                destFilePath = Path.Combine(Path.Combine(destPath, photoFolder), fileName);
            }
            return destFilePath;
        }

        /// <summary>
        /// Sends the result twice: one simple event, and one dictionary whose keys are prefixed
        /// with the device platform string, collected through CollectDataByThread.
        /// </summary>
        private void CollectExportToPcComplete(bool success, TransferFailType failType = TransferFailType.None)
        {
            SimpleDataCollectHelper.CollectExpData("PhotoToPC_Complete",
             SimpleDataCollectHelper.GetKeyValuePair("PhotoToPC_State", success ? "Success" : "Failed"),
             SimpleDataCollectHelper.GetKeyValuePair("Register_Info", RegisterHelper.Registered.ToString()),
             SimpleDataCollectHelper.GetKeyValuePair("TransferFailed_Type", failType.ToString()));

            string basekey = GACollectHelper.GetDevicePlatform(device);
            Dictionary<string, string> kv = new Dictionary<string, string>();
            kv.Add(basekey + "PhotoToPC", null);
            kv.Add(basekey + "PhotoToPC_State", success ? "Success" : "Failed");
            kv.Add(basekey + "TransferFailed_Type", failType.ToString());
            GACollectHelper.CollectDataByThread(basekey + "PhotoTo", kv);
        }

        /// <summary>
        /// Compares free space on the drive holding destPath with the photo size; when short it
        /// hides the progress UI, warns and records the failure. Any exception while reading the
        /// drive is traced and counted as enough space.
        /// </summary>
        private bool NoAvailableSpace(long fileSize)
        {
            try
            {
                DriveInfo driveInfo = new DriveInfo(TGGlobal.GetPathRoot(destPath));
                if (driveInfo.AvailableFreeSpace < fileSize)
                {
                    Program.MainForm.SafeInvoke(new MethodInvoker(delegate ()
                    {
                        if (TransferControl != null)
                        {
                            TransferControl.Hide();
                        }
                        MsgBox.ShowWarn(ML.GetText("INF_DiskSpace", "No enough disk space"));
                    }));
                    CollectExportToPcComplete(false, TransferFailType.NotEnoughSpace);
                    return true;
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine("get device avaliable: " + ex.Message);
            }
            return false;
        }

        /// <summary>
        /// Requests a thumbnail at twice 160x160, i.e. 320x320, into a memory buffer and waits up
        /// to 20000 ms. The file is written only when the buffer is non-empty and destFile is
        /// given, and true is returned only after that write.
        /// </summary>
        public bool CopyThumbnailToFile(IPhoto photo, string destFile)
        {
            if (photo == null)
            {
                return false;
            }
            try
            {
                using (Stream thumbStream = new MemoryStream(64000))
                {
                    Size preferedSize = new Size(160, 160);
                    thumbTask = IFileMediaHelper.GetThumbnail(photo, thumbStream, new Size(preferedSize.Width * 2, preferedSize.Height * 2));
                    if (thumbTask.WaitDone(20000) && thumbStream.Length > 0)
                    {
                        if (!string.IsNullOrEmpty(destFile))
                        {
                            // Rewinding to 0 makes CopyTo read the buffer from its start rather
                            // than from where writing left the position.
                            thumbStream.Position = 0;
                            using (FileStream localStream = File.Create(destFile))
                            {
                                thumbStream.CopyTo(localStream);
                            }
                            return true;
                        }
                    }
                    else
                    {
                        Trace.WriteLine("[PhotoTransfer] - ExportToPcTask, CopyThumbnailToFile: Get Thumbnail Failed");
                    }
                }
            }
            catch (Exception ex)
            {
                // Cleanup removes the destFile field, which equals the parameter when called from
                // DoExport.
                DeleteDestFile();
                Trace.WriteLine("[PhotoTransfer] - ExportToPcTask, CopyThumbnailToFile Exception: ", ex.Message);
            }
            return false;
        }

        /// <summary>
        /// Removes a partly written file; errors are swallowed so cleanup inside a catch cannot
        /// throw again.
        /// </summary>
        private void DeleteDestFile()
        {
            try
            {
                if (File.Exists(destFile))
                {
                    File.Delete(destFile);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Android Folder exports: DCIM photos go to the title of the first device folder whose
        /// path holds /DCIM/, other photos to their parent folder name, e.g.
        /// /sdcard/Pictures/Screenshots/a.png gives "Screenshots". Otherwise Folder exports go to
        /// the root; Live photos go to "Live Photos(mov)", JPEG, PNG and GIF to the root, and every
        /// other media type to "Videos".
        /// </summary>
        private string GetPhotoFolder(IPhoto photo)
        {
            if (device.DeviceInfo.OSPlatform == MobilePlatformID.Android && exportType == PhotoExportType.Folder)
            {
                if (photo.Path.Contains("/DCIM/"))
                {
                    foreach (IPhotoFolder folder in device.PhotoManager.Folders)
                    {
                        if (folder.Path.Contains("/DCIM/"))
                        {
                            return folder.Title;
                        }
                    }
                }
                else
                {
                    string[] items = photo.Path.Split('/');
                    // A path with no '/' splits into one item and falls through to the rules
                    // below.
                    if (items.Length >= 2)
                    {
                        return items[items.Length - 2];
                    }
                }
            }
            if (exportType == PhotoExportType.Folder)
            {
                return string.Empty;
            }
            IIOSPhoto iosPhoto = photo as IIOSPhoto;
            if (iosPhoto != null && iosPhoto.IsLivePhoto)
            {
                return "Live Photos(mov)";
            }
            MediaType photoType = photo.MediaType;
            if (photoType == MediaType.PhotoJPEG || photoType == MediaType.PhotoPNG || photoType == MediaType.PhotoGIF)
            {
                return string.Empty;
            }
            return "Videos";
        }

        /// <summary>
        /// After a Live photo's main file completes, moves it from destPath\Live Photos(mov) up
        /// into destPath unless a file of that name already exists there; the MOV written beside it
        /// stays in the subfolder.
        /// </summary>
        private void OnExportCompleted(object sender, SyncCompletedEventArgs e)
        {
            IPhoto photo = e.UserState as IPhoto;
            IIOSPhoto iosPhoto = photo as IIOSPhoto;
            if (iosPhoto != null && iosPhoto.IsLivePhoto)
            {
                string sourcePath = Path.Combine(Path.Combine(destPath, "Live Photos(mov)"), Path.GetFileName(photo.Path));
                if (File.Exists(sourcePath))
                {
                    string destPath2 = Path.Combine(destPath, Path.GetFileName(photo.Path));
                    if (!File.Exists(destPath2))
                    {
                        File.Move(sourcePath, destPath2);
                    }
                }
            }
        }

        /// <summary>
        /// exportIndex already counts the current photo: index 2 at 50% of 4 photos gives (200 +
        /// 50) / 4 = 62.
        /// </summary>
        private void OnExportProgress(object sender, ProgressChangedEventArgs e)
        {
            int progress = (exportIndex * 100 + e.ProgressPercentage) / exportCount;
            OnProgress(progress);
        }

        public int FinishedCount
        {
            get
            {
                return successCount;
            }
        }

        /// <summary>
        /// In this class failedCount is raised only by thumbnail failures.
        /// </summary>
        public int FailedCount
        {
            get { return failedCount; }
        }

        public IMobileDevice SourceDevice
        {
            get
            {
                return device;
            }
        }

        public string ExportFilePath
        {
            get { return destPath; }
        }
    }
}
