/*
 * Copies a list of local media files to a connected mobile device as a cancellable background
 * task, then adds the media that ended up on the device to a playlist. OnWork runs
 * TransferToDevice first. For each path, TransferToDevice checks that the file exists, resolves
 * duplicates with the user, converts the file when the device needs it, and hands it to
 * UpLoadMedia. On Apple platforms, uploads finish asynchronously and are committed in batches
 * through the device's transaction interface. On other platforms, each upload is waited on in
 * turn. OnTaskUploadCompleted records successes in addSuccessMedias and failures in the fail
 * dictionary, and the playlist step then links those media IDs.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;
using System.Windows.Forms;
using WUL.Localization;
using WUL.Ctrls;
using ZALRELIN.Device;
using ZALRELIN.Conversion;
using IxtaDor.Controls;
using ZALRELIN.Common;
using ZALRELIN.UI.DataCollectUtil;
using WUL.Ctrls.AutoSize;
using ZALRELIN.UI.Main;

namespace IxtaDor.DeviceRes.MediaCommon
{
    public class TransferTask : AsyncTask
    {

        /// <summary>
        /// User state handed to each Put call and read back in OnTaskUploadCompleted, so the
        /// callback knows which device record and source it finished and, for non-Apple videos,
        /// which folder to remove the record from on failure.
        /// </summary>
        internal class TransferArgs
        {
            IPlayableMedia music;
            FileProvider fileSource;
            IVideoFolder videoFolder;

            public TransferArgs(IPlayableMedia music, FileProvider fileSource, IVideoFolder videoFolder = null)
            {
                this.music = music;
                this.fileSource = fileSource;
                this.videoFolder = videoFolder;
            }

            public IPlayableMedia Music
            {
                get { return music; }
                set { music = value; }
            }

            public FileProvider FileSrc {
                get { return fileSource; }
                set { fileSource = value; }
            }

            public IVideoFolder VideoFolder
            {
                get { return videoFolder; }
                set { videoFolder = value; }
            }
        }

        IMobileDevice destDevice;
        /// <summary>
        /// Each item is cast to string as a local path; its Count is the total shown in every
        /// status text.
        /// </summary>
        ICollection WaitTransferItems;
        IPlaylist playlist;
		/// <summary>
		/// Maps a failed source path to its reason: a TransferFailType name or the device's error
		/// text. Dictionary.Add throws if the same key is added twice.
		/// </summary>
		Dictionary<string, string> failFilesAndSeasionDic = new Dictionary<string, string>();
		/// <summary>
		/// Media present on the device after this task, whether uploaded now or kept as an existing
		/// duplicate; the playlist step links exactly these.
		/// </summary>
		List<IPlayableMedia> addSuccessMedias = new List<IPlayableMedia>();
		private TransferFromType fromType = TransferFromType.Device;

        MediaCategoryType mediaCategory;

        IAsyncTask taskUpload;
        /// <summary>
        /// Holds the pending commit so Cancel can stop it; CommitFinished clears it.
        /// </summary>
        IAsyncTask IOSCommitTask;

        /// <summary>
        /// True only between BeginTransaction and CommitFinished, and only when the media manager
        /// implements IMobileTransaction.
        /// </summary>
        bool inTransaction = false;
        /// <summary>
        /// One-based index of the file being handled; progress is reported in units of 100 per file
        /// based on it.
        /// </summary>
        int transferedCount = 0;
        ConversionTaskItem convertTask;

        /// <summary>
        /// Auto-reset, so each CommitFinished releases exactly one waiting commit in
        /// CommitTransaction or AppleRelationPlaylist.
        /// </summary>
        AutoResetEvent commitEvent = new AutoResetEvent(false);
        /// <summary>
        /// Number of uploads completed in the current transaction; selects which waitCommitFiles
        /// name the status text shows.
        /// </summary>
        int commitIndex = 0;

		private string statusText;
        private MediaDeduplicationUtil mediaDeduplicateionUtil;
        /// <summary>
        /// Original local path of the current file; differs from the uploaded path when conversion
        /// produced a new file.
        /// </summary>
        private string sourceFileName;
        /// <summary>
        /// Answer reused for every later duplicate once the user ticks the dialog checkbox and
        /// shouldShow turns false.
        /// </summary>
        bool shouldOverwrite = false;
        private IWin32Window owner;

        /// <summary>
        /// Source names of uploads queued in the open transaction, shown one by one while the
        /// commit runs.
        /// </summary>
        List<string> waitCommitFiles = new List<string>();

        bool shouldShow = true;

		public TransferProgressControl ProgressOwner { get; set; }

		/// <summary>
		/// Progress range of ProgressOwner saved before conversion and restored afterwards.
		/// </summary>
		int currProgress;
		int maxProgress;

		long totalSize = 0;
		int totalCount = 0;
		public int TotalCount { get { return this.totalCount; } private set { } }
		public long TotalSize { get { return this.totalSize; } private set { } }
		string fileType = "";
        /// <summary>
        /// Put calls since the last batch commit.
        /// </summary>
        int nCount = 0;
		/// <summary>
		/// Highest converter percentage seen for the current file; reset to 0 before each
		/// conversion.
		/// </summary>
		int convertProgress = 0;
		public string FileType { get { return fileType; } private set { } }
		public string Tag { get; set; }

		/// <summary>
		/// Free bytes read by LoadDeviceStorage; GetRootPath lowers them as it places files.
		/// </summary>
		long ExCardAvailableSpace;
		long CardAvailableSpace;

        /// <summary>
        /// AutoStart is false, so the caller must start the task; fromType overrides the field's
        /// initial value.
        /// </summary>
        public TransferTask(IMobileDevice device, ICollection files, MediaCategoryType mediaCategory, IPlaylist playlist, MediaDeduplicationUtil mediaDeduplicateionUtil, IWin32Window owner , TransferFromType fromType = TransferFromType.PC)
        {
            this.destDevice = device;
            this.WaitTransferItems = files;
            this.mediaCategory = mediaCategory;
            this.playlist = playlist;
            this.mediaDeduplicateionUtil = mediaDeduplicateionUtil;
            this.AutoStart = false;
            this.fromType = fromType;
            this.owner = owner;
        }

        /// <summary>
        /// Transfer must finish before the playlist step, because that step reads addSuccessMedias,
        /// which the upload callbacks fill. Apple devices link through a transaction, others save
        /// directly.
        /// </summary>
        protected override bool OnWork(object workUserState)
        {

			TransferToDevice();

            if (destDevice.Connection.DeviceInfo.OSPlatform == MobilePlatformID.Apple
                || destDevice.Connection.DeviceInfo.OSPlatform == MobilePlatformID.iPhone)
            {
                AppleRelationPlaylist();

			}
            else
            {
                AndriodRelationPlaylist();
            }
            return base.OnWork(workUserState);
        }

        /// <summary>
        /// Cancelling the base task makes the transfer loop stop at its next IsCancelled check; the
        /// in-flight conversion, commit and upload are cancelled directly.
        /// </summary>
        public override void Cancel()
        {
            base.Cancel();
            if (convertTask != null)
            {
                convertTask.Cancel();
            }
            if (IOSCommitTask != null)
            {
                IOSCommitTask.Cancel();
            }
            if (taskUpload != null)
            {
                taskUpload.Cancel();
            }

        }

        void TransferToDevice()
        {
            // Starts at 1 so status text reads "1/N" for the first file.
            transferedCount = 1;

            //add device storage info to judge space whether or not
            if (destDevice.Connection.DeviceInfo.OSPlatform == MobilePlatformID.Android)
            {
                LoadDeviceStorage(destDevice);
            }

			totalCount = WaitTransferItems.Count;

            try {
				foreach (string file in WaitTransferItems) {
					if (IsCancelled) {
						return;
					}
					// Set here only while no status exists yet; after that, UpLoadMedia and
					// OnTaskUploadCompleted keep it current.
					if (string.IsNullOrEmpty (statusText)) {
						StatusText = string.Format (ML.GetText ("INF_TransferMedias", "Transfering {0}/{1}:{2}"), transferedCount, WaitTransferItems.Count, Path.GetFileName (file));
					}
					// Missing files are recorded and skipped without advancing transferedCount.
					if (!File.Exists (file)) {
						failFilesAndSeasionDic.Add (file, TransferFailType.FileNoExists.ToString ());
						continue;
					}

					FileInfo fileInfo = new FileInfo (file);

					totalSize += fileInfo.Length;
					fileType = fileInfo.Extension;
                    // Auto is resolved once, so the duplicate check and every later upload use
                    // MusicVideo.
                    if (mediaCategory == MediaCategoryType.Auto)
                    {
                        mediaCategory = MediaCategoryType.MusicVideo;
                    }
                    object existsMedia;
                    bool exists = mediaDeduplicateionUtil.CheckMediaInExistsMedias(file, mediaCategory, out existsMedia);
                    bool shouldTransfer = true;
                    // While shouldShow is true, every duplicate opens the dialog. After the user
                    // ticks its checkbox, later duplicates reuse that answer without asking.
                    if (shouldShow)
                    {
                        if (exists)
                        {
                            // SafeInvoke runs the dialog on the owner's UI thread; owner must be a
                            // GControl for the cast to succeed.
                            shouldTransfer = (DialogResult)((GControl)owner).SafeInvoke(new IsFileExistHandler(IsFilesExist), new object[] { file }) == DialogResult.Yes;
                        }
                    }
                    else if (exists)
                    {
                        shouldTransfer = shouldOverwrite;
                    }
                    // A skipped duplicate still counts for the playlist through its existing
                    // record. With 5 files and the third skipped, this reports 200 and moves on to
                    // file 4.
                    if (!shouldTransfer)
                    {
                        IPlayableMedia existsPlayable = existsMedia as IPlayableMedia;
                        if (existsMedia != null && !addSuccessMedias.Contains(existsPlayable))
                        {
                            addSuccessMedias.Add(existsPlayable);
                        }
                        this.ReportProgress(new ProgressChangedEventArgs((int)(Math.Min(transferedCount - 1, WaitTransferItems.Count) * 100d), null));
                        transferedCount++;
                        continue;
                    }

					// Recorded before conversion so the device-side name keeps the original base
					// name.
					sourceFileName = file;
					if (DeviceManagerUtil.NeedConvert (destDevice, file)) {
						StatusText = string.Format (ML.GetText ("INF_Converting", "Converting:{0}"), Path.GetFileName (file));
						convertProgress = 0;
						// The converter reports 0–100 for this one file, so the bar's range is
						// swapped for the conversion and restored afterwards.
						currProgress = this.ProgressOwner.ProgressPercentage;
						maxProgress = this.ProgressOwner.ProgressMaximum;
						if (this.ProgressOwner != null) {
							this.ProgressOwner.ReSetProgress (0, 100);
							this.ProgressOwner.NeedVirtualProgress = false;
						}
                        string fileOutPath;
						// Returns the converted path and the conversion task. A cancelled
						// conversion skips the file with no fail entry; a failed one is recorded.
						if (DeviceManagerUtil.ConverterToDevice (file, out fileOutPath, out  convertTask, destDevice, this.Converter_ProgressChanged)) {
							if (this.ProgressOwner != null) {
								this.ProgressOwner.ReSetProgress (currProgress, maxProgress);
								this.ProgressOwner.NeedVirtualProgress = true;
							}
							if (convertTask != null && !convertTask.IsCancelled) {
								UpLoadMedia (fileOutPath);
							} else {
								continue;
							}
						} else {
							failFilesAndSeasionDic.Add (file, TransferFailType.ConvertFail.ToString ());
							continue;
						}
					} else {
						UpLoadMedia (file);
					}

                    //commit after transfer 100 file, and reset nCount to 0
                    if (nCount%100==0)
                    {
                        CommitTransaction(new SyncCompletedHandler(CommitFinished));
                        nCount = 0;
                    }
				}
			} finally {
                //commit file first and then relational playlist
                CommitTransaction(new SyncCompletedHandler(CommitFinished));
            }
		}

        /// <summary>
        /// Runs on the UI thread. The two buttons labelled Keep Both and Skip map to Yes and No.
        /// The checkbox state decides whether later duplicates are asked about, and the answer is
        /// stored for them.
        /// </summary>
        private DialogResult IsFilesExist(String filePath)
        {
            string message = string.Format(ML.GetText("INF_FileDeviceExists", "Your Device already contains a file named {0}.  Do you want to replace?"), Path.GetFileName(filePath));
            bool checkTip = false;
            bool isBatch = WaitTransferItems.Count > 1;
            DialogResult dr = MsgBox.Show(message, MessageBoxButtons.YesNo, MessageBoxIcon.Question, ML.GetText("INF_KeepBoth", "Keep Both"), ML.GetText("INF_Skip", "Skip"), out checkTip, string.Empty, isBatch);
            this.shouldShow = !checkTip;
            this.shouldOverwrite = dr == DialogResult.Yes;
            return dr;
        }

        /// <summary>
        /// Adds each successful media ID not already in the playlist, comparing every media against
        /// every item. The save is only committed when at least one ID was added.
        /// </summary>
        void AppleRelationPlaylist()
        {
            if (playlist == null)
                return;

            if (addSuccessMedias.Count == 0)
                return;

            bool relationFlag = false;
            foreach (var addMedia in addSuccessMedias)
            {
                bool ExistsFlag = false;
                foreach (IPlaylistItem playlistItem in playlist.Items)
                {
                    if (playlistItem.MediaId.Equals(addMedia.Id))
                    {
                        ExistsFlag = true;
                        break;
                    }
                }

                if (!ExistsFlag)
                {
                    playlist.Items.Add(addMedia.Id);
                    relationFlag = true;
                }
            }
            if (relationFlag)
            {
                if (destDevice.MediaManager is IMobileTransaction)
                {
                    (destDevice.MediaManager as IMobileTransaction).BeginTransaction();
                }
                playlist.Save(null, null);

                if (destDevice.MediaManager is IMobileTransaction)
                {
                    IOSCommitTask = (destDevice.MediaManager as IMobileTransaction).Commit(new SyncCompletedHandler(CommitFinished), null);
                    // Blocks until CommitFinished signals, or for at most 300000 ms (5 × 60 ×
                    // 1000).
                    commitEvent.WaitOne(5 * 60 * 1000);
                }
            }
        }

        /// <summary>
        /// Same matching as the Apple path, but the save is not wrapped in a transaction and
        /// WaitDone blocks until it completes.
        /// </summary>
        void AndriodRelationPlaylist()
        {
            if (playlist == null)
                return;

            if (addSuccessMedias.Count == 0)
                return;

            bool relationFlag = false;
            foreach (var addMedia in addSuccessMedias)
            {
                bool ExistsFlag = false;
                foreach (IPlaylistItem playlistItem in playlist.Items)
                {
                    if (playlistItem.MediaId.Equals(addMedia.Id))
                    {
                        ExistsFlag = true;
                        break;
                    }
                }

                if (!ExistsFlag)
                {
                    playlist.Items.Add(addMedia.Id);
                    relationFlag = true;
                }
            }
            if (relationFlag)
                playlist.Save(null, null).WaitDone();
        }

        //convert progress obtainer
        private void Converter_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            if (convertProgress < e.ProgressPercentage)
            {
                convertProgress = e.ProgressPercentage;
                this.ReportProgress(e);
            }
        }

        /// <summary>
        /// Commits only when a transaction is open. The status shows the queued file at
        /// commitIndex, clamped to the last entry. The method then blocks until CommitFinished or
        /// five minutes pass. After a timeout, inTransaction stays true.
        /// </summary>
        void CommitTransaction(SyncCompletedHandler commitFinished)
        {
            if (destDevice.MediaManager is IMobileTransaction && inTransaction)
            {
                IOSCommitTask = (destDevice.MediaManager as IMobileTransaction).Commit(commitFinished, null);
                if (waitCommitFiles.Count > 0)
                {
                    StatusText = string.Format(ML.GetText("INF_TransferMedias", "Transfering {0}/{1}:{2}"), transferedCount, WaitTransferItems.Count, Path.GetFileName(waitCommitFiles[Math.Min(commitIndex, waitCommitFiles.Count - 1)]));
                }
                commitEvent.WaitOne(5 * 60 * 1000);
            }
        }

        /// <summary>
        /// Idempotent while a transaction is open; a new transaction resets the per-batch counter
        /// and queued names.
        /// </summary>
        void BeginTransaction()
        {
            if (inTransaction)
            {
                return;
            }
            if (destDevice.MediaManager is IMobileTransaction)
            {
                (destDevice.MediaManager as IMobileTransaction).BeginTransaction();
                inTransaction = true;
                commitIndex = 0;
                waitCommitFiles.Clear();
            }
        }

        /// <summary>
        /// Shared by batch commits and the playlist commit; releases whichever wait is pending on
        /// commitEvent.
        /// </summary>
        public void CommitFinished(Object sender, SyncCompletedEventArgs e)
        {
            inTransaction = false;
            IOSCommitTask = null;
            commitEvent.Set();
        }


        /// <summary>
        /// True for the iPhone platform only, not for Apple.
        /// </summary>
        bool IsIpodDevice
        {
            get
            {
                return destDevice.Connection.DeviceInfo.OSPlatform == MobilePlatformID.iPhone;
            }
        }

        void UpLoadMedia(string filePath)
        {
            // Direct callers that did not set sourceFileName fall back to the uploaded path for
            // display and naming.
            if (string.IsNullOrEmpty(sourceFileName))
            {
                sourceFileName = filePath;
            }

            // Outside a transaction the status names this file now; inside, the name is queued and
            // shown while the commit runs.
            if (!inTransaction)
            {
                StatusText = string.Format(ML.GetText("INF_TransferMedias", "Transfering {0}/{1}:{2}"), Math.Min(transferedCount, WaitTransferItems.Count), WaitTransferItems.Count, Path.GetFileName(sourceFileName));
            }
            else
            {
                waitCommitFiles.Add(sourceFileName);
            }
            FileProvider FileSrc = new FileProvider(filePath);

            IPlayableMedia MusicToUpLoad = null;
            // Opens the transaction before Put so Apple uploads join the current batch.
            BeginTransaction();

            if (destDevice.Connection.DeviceInfo.OSPlatform == MobilePlatformID.Apple
                || destDevice.Connection.DeviceInfo.OSPlatform == MobilePlatformID.iPhone)
            {

                if (mediaCategory == MediaCategoryType.Auto)
                {
                    mediaCategory = MediaCategoryType.MusicVideo;
                }

                // A converted file keeps the source base name with the new extension: "song.flac"
                // converted to an .m4a output is added as "song.m4a".
                string name = Path.GetFileName(sourceFileName);
                if (sourceFileName != filePath)
                {
                    name = Path.ChangeExtension(name, Path.GetExtension(filePath));
                }
                MusicToUpLoad = destDevice.MediaManager.Medias.Add(name, mediaCategory);
                if (MusicToUpLoad != null)
                {
                    // Not waited on here; completion arrives through OnTaskUploadCompleted, and
                    // the batch commit waits for the device to finish.
                    taskUpload = (MusicToUpLoad as IFileMedia).Put(FileSrc, OnTaskUploadCompleted, new TransferArgs(MusicToUpLoad, FileSrc));
                    nCount++;
                    if (taskUpload != null)
                    {
                        taskUpload.ProgressChanged += taskUpload_ProgressChanged;
                    }
                }

            }
            else
            {
                string fileExtention = Path.GetExtension(filePath);
                TransferArgs args = null;
                // The lookup uses the uppercased extension, including its dot.
                if (Global.videoSpliter.Contains(fileExtention.ToUpper()))
                {
                    string path=string.Empty;
                    // Target folder is the storage root chosen by GetRootPath plus the configured
                    // photo-video or video subfolder.
                    if (mediaCategory == MediaCategoryType.PhotoVideo)
                        path = destDevice.FileManager.Path.Combine(GetRootPath(filePath, destDevice, true), TGConfig.AppConfig.DeviceMediaPath.PhotoVideoPath);
                    else
                        path = destDevice.FileManager.Path.Combine(GetRootPath(filePath, destDevice, true), TGConfig.AppConfig.DeviceMediaPath.VideoPath);
                    
                    // Finds the folder, creates it if absent, and falls back to the first known
                    // video folder if creation returns null.
                    IVideoFolder VideoDirToUpLoad = destDevice.VideoManager.Folders.Find(path);
                    if (VideoDirToUpLoad == null)
                        VideoDirToUpLoad = destDevice.VideoManager.Folders.Add(path, MediaFolderCategory.SongDir);

                    if (VideoDirToUpLoad == null && destDevice.VideoManager.Folders.Count > 0)
                    {
                        VideoDirToUpLoad = destDevice.VideoManager.Folders[0];
                    }
                    // The returned path's file name becomes the record name inside the folder.
                    string dstFilePath = DeviceManagerUtil.CheckOtherFileName(path, Path.GetFileName(filePath), destDevice);
                    MusicToUpLoad = VideoDirToUpLoad.Items.Add(Path.GetFileName(dstFilePath));
                    args = new TransferArgs(MusicToUpLoad, FileSrc, VideoDirToUpLoad);
                }
                else
                {
                    // Music goes under the chosen root's configured music path, with the name
                    // returned by CheckMusicFileName.
                    string dstFileName = DeviceManagerUtil.CheckMusicFileName(destDevice.FileManager.Path.Combine(GetRootPath(filePath, destDevice, true), TGConfig.AppConfig.DeviceMediaPath.MusicPath), Path.GetFileName(filePath), destDevice);
                    MusicToUpLoad = destDevice.MusicManager.Musics.Add(dstFileName);
                    args = new TransferArgs(MusicToUpLoad, FileSrc);
                }
                if (MusicToUpLoad != null)
                {
                    BeginTransaction();
                    nCount++;
                    taskUpload = (MusicToUpLoad as IFileMedia).Put(FileSrc, OnTaskUploadCompleted, args);
                    taskUpload.ProgressChanged += taskUpload_ProgressChanged;
                    // WaitDone makes non-Apple uploads finish one at a time before the loop
                    // continues.
                    taskUpload.WaitDone();
                }
            }
        }

        /// <summary>
        /// Combines finished files with the current file's percent: third file at 40% reports 240.
        /// </summary>
        void taskUpload_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            int per = (transferedCount - 1) * 100 + e.ProgressPercentage;
            Loger.WriteLine(string.Format("per ={0}", per), LogLevel.Debug);
            this.ReportProgress(new ProgressChangedEventArgs(per, null));
        }

        /// <summary>
        /// Reports the current file as fully done (transferedCount × 100), then advances the index.
        /// </summary>
        void OnTaskUploadCompleted(Object sender, SyncCompletedEventArgs e)
        {
            taskUpload = null;
            TransferArgs args = e.UserState as TransferArgs;
            var music = args.Music;
            var FileSrc = args.FileSrc;

            Loger.WriteLine(string.Format("OnTaskUploadCompleted name ={0}", music.Title), LogLevel.Debug);
            this.ReportProgress(new ProgressChangedEventArgs((int)(transferedCount * 100), null));
            transferedCount++;

            if (inTransaction)
            {
                // Advances so the status names the next queued file, clamped to the last one.
                commitIndex++;
                StatusText = string.Format(ML.GetText("INF_TransferMedias", "Transfering {0}/{1}:{2}"), Math.Min(transferedCount, WaitTransferItems.Count), WaitTransferItems.Count, Path.GetFileName((waitCommitFiles.Count == 0) ? string.Empty : waitCommitFiles[Math.Min(commitIndex, waitCommitFiles.Count - 1)]));
            }

            switch (e.Result)
            {
                case SyncResult.Success:
                    // Successful media are kept once each for the playlist step.
                    if (music != null && !addSuccessMedias.Contains(music))
                    {
                        addSuccessMedias.Add(music);
                    }
                    // Registering the upload lets later files in the same run be detected as
                    // duplicates.
                    mediaDeduplicateionUtil.AddMediaToExistsMedias(music);
                    //spcial counting
                    SimpleDataCollectHelper.MediaToDevice_CompleteCollect(destDevice.Connection.DeviceInfo.OSPlatform.ToString(), fromType.ToString(), "Success", DeviceManagerUtil.GetCardType(music), string.Empty);

                    // Invoke runs the registration count synchronously on the main form's thread.
                    Program.MainForm.Invoke(new MethodInvoker(() =>
                    {
                        if (!RegisterHelper.Registered)
                        {
                            if (music.MediaType == MediaType.Song)
                            {
                                RegisterHelper.Commit(RegisterHelper.GetCurrentKey("Media"), 1);
                            }
                            else
                            {
                                RegisterHelper.Commit(RegisterHelper.GetCurrentKey("Video"), 1);
                            }
                        }
                    }));

                    break;
                // On failure, the device record created before Put is removed: from Medias on
                // Apple, from Musics for songs, or from the video folder carried in the args.
                default:
                    //special counting
                    SimpleDataCollectHelper.MediaToDevice_CompleteCollect(destDevice.Connection.DeviceInfo.OSPlatform.ToString(), fromType.ToString(), "Failed", DeviceManagerUtil.GetCardType(music), string.IsNullOrEmpty(e.ErrorText) ? "WriteToDevice" : e.ErrorText);

                    if (destDevice.Connection.DeviceInfo.OSPlatform == MobilePlatformID.Apple
                        || destDevice.Connection.DeviceInfo.OSPlatform == MobilePlatformID.iPhone)
                    {
                        destDevice.MediaManager.Medias.Remove(music);
                    }
                    else if (music.MediaType == MediaType.Song)
                    {
                        destDevice.MusicManager.Musics.Remove(music as IAudio);
                    }
                    else
                    {
                        if (args.VideoFolder != null)
                        {
                            args.VideoFolder.Items.Remove(music as IVideo);
                        }
                    }

                    // Keyed by the provider's file name, which for a converted file is the
                    // converted output rather than the original source.
                    failFilesAndSeasionDic.Add(IFileProviderHelper.GetFileName(FileSrc), string.IsNullOrEmpty(e.ErrorText) ? TransferFailType.transferFail.ToString() : e.ErrorText);
                    break;
            }
        }

		#region storage info block

		/// <summary>
		/// Waits up to 20000 ms for storage info; cards that are absent leave their free-space
		/// field at 0.
		/// </summary>
		void LoadDeviceStorage(IMobileDevice device)
		{
			device.StorageInfos.Load(null, null).WaitDone(20000);
			if (device.StorageInfos.Card != null)
			{
				this.CardAvailableSpace = device.StorageInfos.Card.Available;
			}
			if (device.StorageInfos.ExternalCard != null)
			{
				this.ExCardAvailableSpace = device.StorageInfos.ExternalCard.Available;
			}
		}

        /// <summary>
        /// Prefers a card that would keep more than 50 MiB free after the file. With 500 MiB free
        /// internally and a 100 MiB file, 400 MiB remains, so the internal root is chosen.
        /// </summary>
        string GetRootPath(string sfileName, IMobileDevice device, bool needCalSize = false, long filesize = 0)
        {
            if (File.Exists(sfileName))
            {
                var fileInfo = new FileInfo(sfileName);
                filesize = fileInfo.Length;
            }
			string path=string.Empty;
			if (device.StorageInfos.Card != null) {
				if (this.CardAvailableSpace - filesize > 50 * 1024 * 1024) {
					path = device.StorageInfos.Card.RootPath;
				}
			}
			// The external card is tried when syncing to the device card is off, or when it is on
			// but the internal card was not chosen. When the setting is off, the external card
			// wins whenever it has room.
			if (!TGConfig.AppConfig.DeviceMediaPath.SyncToDeviceCard 
				|| (TGConfig.AppConfig.DeviceMediaPath.SyncToDeviceCard && string.IsNullOrEmpty (path))) {
				if (device.StorageInfos.ExternalCard != null && !string.IsNullOrEmpty (device.StorageInfos.ExternalCard.RootPath)) {
					if (this.ExCardAvailableSpace - filesize > 50 * 1024 * 1024) {
						path = device.StorageInfos.ExternalCard.RootPath;
						//let 1m file size move 1m space
						if (needCalSize) {
							// Reserves the file size plus 1 MiB: a 100 MiB file lowers the figure
							// by 101 MiB.
							this.ExCardAvailableSpace -= (filesize + (1 * 1024 * 1024));
						}
						return path;
					}
				}
			}

			//let 1m file size move 1m space
			if (needCalSize) {
				this.CardAvailableSpace -= (filesize + (1 * 1024 * 1024));
			}
				
			return path;

        }


		#endregion

		/// <summary>
		/// Raised on every StatusText assignment, on whichever thread performs it.
		/// </summary>
		public event StatusChangedEventHandler StatusTextChangedEventHandler;
		public string StatusText
		{
			get { return statusText; }
			set
			{
				statusText = value;
				if (StatusTextChangedEventHandler != null) { StatusTextChangedEventHandler(value); }
			}
		}

		/// <summary>
		/// Returns the live dictionary, so entries added later by the task are visible through it.
		/// </summary>
		public Dictionary<string, string> TransferFailFiles
        {
            get { return failFilesAndSeasionDic; }
        }

    }
}
