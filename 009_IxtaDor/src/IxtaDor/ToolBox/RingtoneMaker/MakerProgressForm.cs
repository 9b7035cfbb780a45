/*
 * Shows a small progress dialog that cuts a clip from an audio file into a ringtone and either
 * saves it on the PC or uploads it to a connected phone. For the PC, OnShown starts the conversion
 * at once and the bar follows it from 0 to 100. For a device, the media or music manager is loaded
 * first (bar 0–30), then the clip is converted into a temp file under the app data folder (30–60),
 * then uploaded (60–100). Callbacks arrive on worker threads and reach the controls through
 * SafeBeginInvoke or SafeInvoke. Complete ends each path by showing success or failure and turning
 * the button into Close.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using IxtaDor.Util;
using ZALRELIN.Conversion;
using ZALRELIN.Device;
using Syromex.Multimedia;
using WUL.Ctrls;

namespace IxtaDor.ToolBox.RingtoneMaker
{
    /// <summary>
    /// One instance handles a single ringtone job; which constructor is used fixes the destination
    /// for the form's whole life through isSave2PC.
    /// </summary>
    public class MakerProgressForm : GHostForm
    {
        /// <summary>
        /// Title of the Android playlist that collects uploaded ringtones; it is used both to look
        /// the playlist up and to create it.
        /// </summary>
        private static readonly string AndroidRingtoneFolderName = "Ringtones";

        /// <summary>
        /// Source audio file that the clip is cut from.
        /// </summary>
        private string filePath;
        /// <summary>
        /// Final file path in PC mode; in device mode it is first the temp folder and then the temp
        /// file path from GetRingtoneName.
        /// </summary>
        private string outputPath;
        /// <summary>
        /// Null in PC mode; every device-only path reads it without a null check.
        /// </summary>
        private IMobileDevice device;
        private bool isSave2PC;
        /// <summary>
        /// Clip start and length, passed straight to the converter; ringtoneDuration also sets the
        /// fade length and is reported to tracking.
        /// </summary>
        private double startPos;
        private double ringtoneDuration;
        private bool needFadeEffect;
        
        /// <summary>
        /// The running conversion, kept so its events stay wired for the job's life.
        /// </summary>
        private ConversionTaskItem convertTask;
        /// <summary>
        /// The Android "Ringtones" playlist, or null until it is found or created.
        /// </summary>
        private IPlaylist androidRingtonePL;
        /// <summary>
        /// Holds the upload task, then the transaction commit task when the media manager supports
        /// transactions.
        /// </summary>
        private IAsyncTask uploadTask;
        /// <summary>
        /// Device-side entry created before the upload; on failure it is removed again.
        /// </summary>
        private IPlayableMedia music;

        /// <summary>
        /// Free bytes on the external card and the internal card, filled only in the Android branch
        /// of OnLoadCompleted; otherwise they stay 0, so GetRootPath never picks a card.
        /// </summary>
        private long ExCardAvailableSpace;
        private long CardAvailableSpace;
        /// <summary>
        /// Name wanted on the device, with invalid filename characters replaced by '_'; if empty,
        /// the source file's name is used instead.
        /// </summary>
        private string musicNameInDev;


        /// <summary>
        /// Raised after a successful device upload so the caller can react.
        /// </summary>
        private EventHandler SuccessfulUploaded;

        /// <summary>
        /// PC mode: the converted clip is written to outputPath, and its extension chooses between
        /// MP3 and M4R.
        /// </summary>
        public MakerProgressForm(string fileName, double startPos, double ringtoneDuration, bool needFadeEffect, string outputPath)
        {
            InitializeComponent();

            this.filePath = fileName;
            this.outputPath = outputPath;
            this.startPos = startPos;
            this.ringtoneDuration = ringtoneDuration;
            this.needFadeEffect = needFadeEffect;
            this.isSave2PC = true;
        }

        /// <summary>
        /// Device mode: chains to the PC constructor with an empty output path, which OnShown
        /// replaces, then switches isSave2PC off.
        /// </summary>
        public MakerProgressForm(string filePath, double startPos, double ringtoneDuration, bool needFadeEffect, IMobileDevice device, string musicNameInDev, EventHandler SuccessfulUploaded)
            : this(filePath, startPos, ringtoneDuration, needFadeEffect, "")
        {
            this.SuccessfulUploaded = SuccessfulUploaded;
            this.musicNameInDev = musicNameInDev;
            this.musicNameInDev = Global.ReplaceFileNameInvliadChars(this.musicNameInDev, '_');
            this.device = device;
            this.isSave2PC = false;
            // Subscribing here means losing the connection at any stage closes the dialog with
            // Cancel.
            device.Connection.DisConnected += Connection_DisConnected;
        }

        /// <summary>
        /// Raised from the connection layer, so the close is marshaled to the UI thread.
        /// </summary>
        private void Connection_DisConnected(object sender, EventArgs e)
        {
            SafeBeginInvoke(delegate
            {
                Trace.WriteLine("<TG_RT> Connection_DisConnected...");
                this.DialogResult = System.Windows.Forms.DialogResult.Cancel;
                this.Close();
            });
        }

        /// <summary>
        /// Sets the texts again for the current language; the percent label goes back to "0%"
        /// whatever the bar shows.
        /// </summary>
        protected override void OnLanguageChanged(EventArgs args)
        {
            base.OnLanguageChanged(args);

            lbTitle.Text = MultiLanUtils.SavingRingtoneStr;
            lbPercent.Text = "0%";
            btnCancel.Text = WUL.Localization.ML.GetText("INF_Cancel", "Cancel");
        }

        /// <summary>
        /// Starts the work only once the dialog is visible, so progress and errors have a window to
        /// show in.
        /// </summary>
        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);

            if (isSave2PC)
            {
                Trace.WriteLine("<TG_RT> save ringtone to pc...");

                // Only an ".mp3" extension, in any case, gives MP3; any other extension gives the
                // AAC/M4R settings.
                bool isConvertMp3 = Path.GetExtension(outputPath).ToLower() == ".mp3";
                StartConvert(outputPath, isConvertMp3);
                return;
            }

            MobilePlatformID platform = this.device.Connection.DeviceInfo.OSPlatform;

            Trace.WriteLine("<TG_RT> save ringtone to device, isAndroid: " + (platform == MobilePlatformID.Android).ToString());

            // Temp folder for the converted file before upload; GetRingtoneName adds the file name
            // later.
            outputPath = Path.Combine(TGConfig.MyAppDataPath, "Ringtone Maker");
            // Android needs the music manager because ringtones go in as music plus a playlist;
            // other platforms need the media manager.
            if (platform != MobilePlatformID.Android)
            {
                if (this.device.MediaManager.SyncState != SyncState.Synced)
                {
                    Trace.WriteLine("<TG_RT> save ringtone to device, load mediamanager...");
                    // Loading is async; OnLoadCompleted goes on with the job and load progress
                    // fills the first 30% of the bar.
                    this.device.MediaManager.Load(OnLoadCompleted).ProgressChanged += this.task_ProgressChanged;
                    return;
                }
            }
            else
            {
                if (this.device.MusicManager.SyncState != SyncState.Synced)
                {
                    Trace.WriteLine("<TG_RT> save ringtone to device, load musicmanager...");
                    this.device.MusicManager.Load(OnLoadCompleted).ProgressChanged += this.task_ProgressChanged;
                    return;
                }
            }

            // Managers already synced: the load step is skipped by showing it as done (100 → 30%)
            // and calling the completion handler directly with a Completed result.
            task_ProgressChanged(null, new ProgressChangedEventArgs(100, null));
            OnLoadCompleted(null, new SyncCompletedEventArgs(null, SyncResult.Completed, 0, ""));
        }

        /// <summary>
        /// Maps load progress into 0–30 using integer math, e.g. 50% → 50*3/10 = 15.
        /// </summary>
        private void task_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            SafeBeginInvoke(delegate
            {
                UpdateProgress(e.ProgressPercentage * 3 / 10);
            });
        }

        /// <summary>
        /// Runs on the loader's thread, so the blocking waits below happen before anything is
        /// posted to the UI thread.
        /// </summary>
        private void OnLoadCompleted(object sender, SyncCompletedEventArgs e)
        {
            if (e.Result == SyncResult.Completed)
            {
                if (this.device.Connection.DeviceInfo.OSPlatform == MobilePlatformID.Android)
                {
                    Trace.WriteLine("<TG_RT> OnLoadCompleted, load StorageInfos and Playlists...");
                    // Storage info and playlists are loaded with 20-second waits; the free-space
                    // figures are used later by GetRootPath and the playlists by
                    // GetRingtoneNameAndroid.
                    this.device.StorageInfos.Load().WaitDone(20000);
                    if (this.device.StorageInfos.Card != null)
                    {
                        CardAvailableSpace = this.device.StorageInfos.Card.Available;
                    }
                    if (this.device.StorageInfos.ExternalCard != null)
                    {
                        ExCardAvailableSpace = this.device.StorageInfos.ExternalCard.Available;
                    }
                    this.device.MusicManager.Playlists.Load().WaitDone(20000);
                }
                else if (this.device.RingtoneManager.SyncState != SyncState.Synced)
                {
                    // Other platforms need the ringtone list so GetRingtoneNameiOS can avoid names
                    // already used.
                    IMobileReadSyncHelper.Load(this.device.RingtoneManager, SyncLoadKind.Default).WaitDone();
                }
            }

            SafeBeginInvoke(delegate
            {
                if (e.Result != SyncResult.Completed)
                {
                    Trace.WriteLine("<TG_RT> OnLoadCompleted Error...");
                    MsgBox.ShowError(MultiLanUtils.SaveRingtoneFailedStr);
                    this.Close();
                }
                else
                {
                    Trace.WriteLine("<TG_RT> OnLoadCompleted, get ringtone temp filepath...");
                    // Picks a device name that is not in use and joins it onto the temp folder.
                    outputPath = this.GetRingtoneName();

                    try
                    {
                        // Clears a stale temp file from an earlier run; a failed delete is ignored
                        // and left for the converter to face.
                        if (File.Exists(outputPath))
                        {
                            File.Delete(outputPath);
                        }
                    }
                    catch
                    {
                    }

                    // Android gets MP3, every other platform gets M4R.
                    this.StartConvert(outputPath, this.device.Connection.DeviceInfo.OSPlatform == MobilePlatformID.Android);
                }
            });
        }


        /// <summary>
        /// Both branches return a path inside the current outputPath, so outputPath must already be
        /// the temp folder.
        /// </summary>
        private string GetRingtoneName()
        {
            if (this.device.Connection.DeviceInfo.OSPlatform == MobilePlatformID.Android)
                return GetRingtoneNameAndroid();
            else
                return GetRingtoneNameiOS();
        }

        private string GetRingtoneNameAndroid()
        {
            // With no device name given, the source file's base name is used.
            if (string.IsNullOrEmpty(musicNameInDev))
            {
                musicNameInDev = Path.GetFileNameWithoutExtension(filePath);
            }
            
            #region 取得Ringtones播放列表
            // Always true when reached through GetRingtoneName, so the else branch below is only
            // reached by a direct call.
            if (this.device.Connection.DeviceInfo.OSPlatform == MobilePlatformID.Android)
            {
                this.androidRingtonePL = null;
                foreach (ZALRELIN.Device.IPlaylist pl in this.device.MusicManager.Playlists)
                {
                    if (pl.Title == AndroidRingtoneFolderName)
                    {
                        this.androidRingtonePL = pl;
                        break;
                    }
                }

                Trace.WriteLine("<TG_RT> GetRingtoneName, playlist 'ringtone' exists or not:" + (this.androidRingtonePL == null).ToString());

                #region 设置铃声在设备上的文件名
                // Tries "X_Ringtone.mp3", then "X_Ringtone_1.mp3", "X_Ringtone_2.mp3", ...,
                // returning the first name not taken; e.g. if only the first is taken, it returns
                // "X_Ringtone_1.mp3".
                int num = 0;
                do
                {
                    string name = musicNameInDev + "_Ringtone";

                    if (num == 0)
                    {
                        name += ".mp3";
                    }
                    else
                    {
                        name = name + "_" + num.ToString() + ".mp3";
                    }

                    var saveringtonepath = Path.Combine(this.outputPath, name);

                    // With no Ringtones playlist, every name counts as free, so the first try is
                    // returned.
                    var d = IsRingtoneNameExistOnAndroid(name);
                    if (!d)
                    {
                        return saveringtonepath;
                    }

                    num++;

                } while (true);

                #endregion
            }
            #endregion
            else
            {
                string name = musicNameInDev + "_Ringtone.m4r";
                var saveringtonepath = Path.Combine(this.outputPath, name);
                return saveringtonepath;
            }
        }

        /// <summary>
        /// A name counts as taken only when an AUDIO track has exactly that file name and its id is
        /// also an item of the Ringtones playlist; music outside that playlist does not block a
        /// name.
        /// </summary>
        bool IsRingtoneNameExistOnAndroid(string fileName)
        {
            if (androidRingtonePL == null)
                return false;

            foreach (IAudio item in device.MusicManager.Musics)
            {
                if (item.FileName == fileName)
                {
                    if (item.MediaType == MediaType.AUDIO)
                    {
                        foreach (IPlaylistItem i in androidRingtonePL.Items)
                        {
                            // Ids are compared as strings because the playlist item's MediaId and
                            // the track's Id are compared through ToString.
                            if (i.MediaId.ToString() == item.Id.ToString())
                                return true;
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Same numbering scheme as the Android version, with the .m4r extension.
        /// </summary>
        private string GetRingtoneNameiOS()
        {
            if (string.IsNullOrEmpty(musicNameInDev))
            {
                musicNameInDev = Path.GetFileNameWithoutExtension(filePath);
            }

            if (this.device.Connection.DeviceInfo.OSPlatform != MobilePlatformID.Android)
            {
                Trace.WriteLine("<TG_RT> GetRingtoneName iOS");

                #region 设置铃声在设备上的文件名
                int num = 0;
                do
                {
                    string name = musicNameInDev + "_Ringtone";

                    if (num == 0)
                    {
                        name += ".m4r";
                    }
                    else
                    {
                        name = name + "_" + num.ToString() + ".m4r";
                    }

                    var saveringtonepath = Path.Combine(this.outputPath, name);

                    var d = false;
                    // A name is taken when a MEDIA_TONE ringtone's "Title.Extension" equals it
                    // exactly; ringtones of other categories are ignored.
                    foreach (var tone in this.device.RingtoneManager.Ringtones)
                    {
                        string str = string.Format("{0}.{1}", tone.Title, tone.Extension);
                        if (tone.Category == MediaCategoryType.MEDIA_TONE && str == name)
                        {
                            d = true;
                            break;
                        }
                    }

                    if (!d)
                    {
                        return saveringtonepath;
                    }

                    num++;
                } while (true);
                #endregion
            }
            else
            {
                string name = musicNameInDev + "_Ringtone.m4r";
                var saveringtonepath = Path.Combine(this.outputPath, name);
                return saveringtonepath;
            }
        }

        #region 生成ringtone
        /// <summary>
        /// MP3 in an MP3 file at 44.1 kHz, stereo, 128 kbps.
        /// </summary>
        private EPEncodeParams BuildMp3EncodeParams()
        {
            return new EPEncodeParams
            {
                FileFourCC = MediaUtils.MakeFourCC("MP3 "),
                SampleRate = 44100,
                Channel = 2,
                AudioBitrate = 128000,
                AudioEncoder = MediaUtils.MakeFourCC("MP3 "),
                FormatExt = "mp3"
            };
        }

        /// <summary>
        /// AAC audio in an M4A container, saved with the .m4r extension that ringtones use.
        /// </summary>
        private EPEncodeParams BuildM4rEncodeParams()
        {
            return new EPEncodeParams
            {
                FileFourCC = MediaUtils.MakeFourCC("M4A "),
                SampleRate = 44100,
                Channel = 2,
                AudioBitrate = 128000,
                AudioEncoder = MediaUtils.MakeFourCC("AAC "),
                FormatExt = "m4r"
            };
        }

        /// <summary>
        /// Builds the converter settings and starts the job; its progress and completion events
        /// drive the rest of the flow.
        /// </summary>
        private void StartConvert(string outputFilePath, bool isConvertMp3)
        {
            Trace.WriteLine("<TG_RT> StartConvert, isConvertMp3:" + isConvertMp3.ToString());

            IConvertSettings settings =
                new ConvertSettings(isConvertMp3 ? BuildMp3EncodeParams() : BuildM4rEncodeParams());

            var fileinfo = new FileInfo(outputFilePath);

            // The converter gets the folder here and the file name separately in the
            // ConversionTaskItem constructor below.
            settings.OutputLocation = fileinfo.DirectoryName;
            settings.ClipStartTime = startPos;
            settings.ClipLength = this.ringtoneDuration;
            if (needFadeEffect)
            {
                // Fade in and fade out each last a third of the clip, but at most 5: a clip of 9
                // gives 3, one of 30 gives 10, cut to 5.
                double effectLength = ringtoneDuration/3;
                if (effectLength > 5)
                    effectLength = 5;

                settings.FadeInLength = effectLength;
                settings.FadeOutLength = effectLength;
            }

            IFileProvider fileProvider = FileProvider.FromFile(filePath);
            convertTask = new ConversionTaskItem(
                fileProvider,
                Path.GetFileName(outputFilePath),
                settings);

            convertTask.ProgressChanged += taskItem_ProgressChanged;
            convertTask.Completed += taskItem_Completed;

            Trace.WriteLine("<TG_RT> StartConvert, start...");
            convertTask.Start();
        }

        /// <summary>
        /// Raised on the converter's thread; tracking is sent before the UI work is posted.
        /// </summary>
        private void taskItem_Completed(object sender, SyncCompletedEventArgs e)
        {
            CollectCompleted(e);

            this.SafeBeginInvoke(() =>
            {
                Trace.WriteLine("<TG_RT> convert completed, save pc result:" + (e.Result == SyncResult.Completed).ToString());

                // In PC mode the conversion is the whole job; in device mode a successful
                // conversion goes on to the upload.
                if (isSave2PC)
                {
                    Complete(e.Result == SyncResult.Completed);
                }
                else if (e.Result == SyncResult.Completed)
                {
                    Trace.WriteLine("<TG_RT> convert successfully, start uploading media...");
                    // outputPath now holds the temp file that GetRingtoneName returned.
                    UpLoadMedia(outputPath);
                }
                else
                {
                    Complete(false);
                }
            });
        }

       
        /// <summary>
        /// Sends a tracking event for the conversion with its result, elapsed milliseconds, clip
        /// length and error details.
        /// </summary>
        private void CollectCompleted(SyncCompletedEventArgs e)
        {
            string eventName = this.isSave2PC ? "FoneM_Music_SavetoPC_Done" : "FoneM_Music_SavetoDevice_Done";
            string result = String.Empty;

            // Results other than these three, such as Queue or Pending, are sent with an empty
            // Result string.
            switch (e.Result)
            {
                case SyncResult.Cancelled:
                    result = "Cancel";
                    break;
                case SyncResult.Completed:
                    result = "Success";
                    break;
                case SyncResult.Failed:
                    result = "Fail";
                    break;
            }
            double duration = e.ElapsedTime.TotalMilliseconds;
            double length = this.ringtoneDuration;
            string failMsg = e.ErrorText;
            string failCode = e.ErrorCode.ToString();


            Dictionary<string, object> dic = new Dictionary<string, object>
            {
                {"Result", result},
                {"Duration", duration},
                {"Length", length},
                {"Fail_Msg", failMsg},
                {"Fail_Code", failCode}
            };

            SensorsHelper.TrackerEvent(eventName, dic);
        }

        /// <summary>
        /// PC mode uses the whole bar; device mode maps conversion into 30–60, e.g. 50% → 30 + 15 =
        /// 45.
        /// </summary>
        private void taskItem_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            SafeBeginInvoke(() =>
            {
                if (isSave2PC)
                {
                    UpdateProgress(e.ProgressPercentage);
                }
                else
                {
                    UpdateProgress(30 + (e.ProgressPercentage * 3 / 10));
                }
            });
        }

        /// <summary>
        /// The media manager's transaction, if it has one, wraps the new entry so the commit in
        /// finally runs even when adding or uploading throws.
        /// </summary>
        private void UpLoadMedia(string filePath)
        {
            if (device.MediaManager is IMobileTransaction)
                (device.MediaManager as IMobileTransaction).BeginTransaction();

            #region 上传
            try
            {
                Trace.WriteLine("<TG_RT> UpLoadMedia enter...");
                FileProvider newProvider = new FileProvider(filePath);
                // Devices with the Ringtone capability bit get the file as a ringtone; the rest
                // get it as music under the storage root that GetRootPath picks.
                if ((device.Capacitabilities & (long)MobileCapacitabilities.Ringtone) == (long)MobileCapacitabilities.Ringtone)
                {
                    music = this.device.RingtoneManager.Ringtones.Add(filePath);
                }
                else
                {
                    // CheckMusicFileName is given the target music folder and the wanted file name
                    // and returns the name actually used.
                    string realfilename = DeviceManagerUtil.CheckMusicFileName(
                        device.FileManager.Path.Combine(GetRootPath(filePath, device), TGConfig.AppConfig.DeviceMediaPath.MusicPath),
                        Path.GetFileName(filePath),
                        device);
                    music = device.MusicManager.Musics.Add(realfilename, MediaCategoryType.MEDIA_MUSIC);
                }

                if (music != null)
                {
                    // Put uploads the temp file into the new entry; OnTaskUploadCompleted handles
                    // the result.
                    uploadTask = music.Put(newProvider, OnTaskUploadCompleted);

                    uploadTask.ProgressChanged += taskUpload_ProgressChanged;
                }
            }
            catch (Exception e)
            {
                // Errors are only logged here; the finally block still commits an open
                // transaction.
                Trace.WriteLine("<TG_RT> UpLoadMedia Error: " + e.Message);
                Trace.WriteLine(e.StackTrace);
            }
            finally
            {
                if (device.MediaManager is IMobileTransaction)
                {
                    // The commit task replaces the upload task in uploadTask, and its end calls
                    // Complete through OnCommitFinished.
                    uploadTask = (device.MediaManager as IMobileTransaction).Commit(OnCommitFinished);
                }
            }

            #endregion

        }

        /// <summary>
        /// Maps upload progress into 60–100, e.g. 50% → 60 + 20 = 80; reports below 1% are skipped
        /// so the bar does not drop to 60.
        /// </summary>
        private void taskUpload_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            SafeBeginInvoke(() =>
            {
                if (e.ProgressPercentage >= 1)
                {
                    UpdateProgress(60 + (e.ProgressPercentage * 4 / 10));
                }
            });
        }

        /// <summary>
        /// Not marshaled to the UI thread; the Complete calls it reaches use SafeInvoke.
        /// </summary>
        private void OnTaskUploadCompleted(object sender, SyncCompletedEventArgs e)
        {
            Trace.WriteLine("<TG_RT> OnTaskUploadCompleted enter, result:" + (e.Result == SyncResult.Completed).ToString());

            uploadTask = null;
            switch (e.Result)
            {
                case SyncResult.Completed:
                    // On Android the upload counts as a ringtone only once it is in the Ringtones
                    // playlist, and AddRingtoneToPL calls Complete.
                    if (this.device.Connection.DeviceInfo.OSPlatform == MobilePlatformID.Android) // android
                    {
                        AddRingtoneToPL();
                    }
                    if (SuccessfulUploaded != null)
                        SuccessfulUploaded(this, EventArgs.Empty);
                    break;
                case SyncResult.Queue:
                case SyncResult.Failed:
                case SyncResult.Pending:
                case SyncResult.Cancelled:
                    // A failed or unfinished upload removes the half-made entry from the
                    // collection that holds it: the media manager on iOS and BlackBerry, the music
                    // manager elsewhere.
                    if (this.device.Connection.DeviceInfo.OSPlatform == MobilePlatformID.iOS ||
                        this.device.Connection.DeviceInfo.OSPlatform == MobilePlatformID.BlackBerryOS)
                        this.device.MediaManager.Medias.Remove(music);
                    else
                        this.device.MusicManager.Musics.Remove(music as IAudio);
                    Complete(false);
                    break;
                default:
                    break;
            }

        }

        /// <summary>
        /// Runs after a successful Android upload; creates the Ringtones playlist if the name
        /// lookup found none.
        /// </summary>
        private void AddRingtoneToPL()
        {
            Trace.WriteLine("<TG_RT> AddRingtoneToPL...");

            if (androidRingtonePL == null)
            {
                this.androidRingtonePL = this.device.MusicManager.Playlists.Add(AndroidRingtoneFolderName);
            }

            if (androidRingtonePL != null)
            {
                Trace.WriteLine("<TG_RT> AddRingtoneToPL successfully...");

                androidRingtonePL.Items.Add(music.Id);
                // Saving is blocking, with a 20-second wait, before success is shown.
                androidRingtonePL.Save().WaitDone(20000);

                Trace.WriteLine("<TG_RT> AddRingtoneToPL end...");

                Complete(true);
            }
            else
            {
                Trace.WriteLine("<TG_RT> AddRingtoneToPL failed...");

                Complete(false);
            }
        }


        /// <summary>
        /// Shows the final result once the transaction commit ends.
        /// </summary>
        private void OnCommitFinished(object sender, SyncCompletedEventArgs e)
        {
            SafeBeginInvoke(() =>
            {
                Complete(e.Result == SyncResult.Completed);
            });
        }
        #endregion

        // 获取默认设备存储的路径
        private string GetRootPath(string sfileName, IMobileDevice device)
        {
            // Free space must still be above 50 MB (52,428,800 bytes) once the file is counted;
            // with no local file its size counts as 0.
            long fileLenth = 0;
            if (File.Exists(sfileName))
            {
                FileInfo info = new FileInfo(sfileName);  //生成一个FileInfo对象
                fileLenth = info.Length;
            }

            string HomeVideoAvailableSpace = string.Empty;
            // The internal card becomes the candidate only if it keeps the 50 MB margin.
            if (device.StorageInfos.Card != null)
            {
                if (CardAvailableSpace - fileLenth > 50 * 1024 * 1024)
                {
                    HomeVideoAvailableSpace = device.StorageInfos.Card.RootPath;
                }
            }

            // If card sync is off, or the internal card lacks room, an external card with room
            // wins; otherwise the internal card path or an empty string is returned.
            if (!TGConfig.AppConfig.DeviceMediaPath.SyncToDeviceCard ||
                (TGConfig.AppConfig.DeviceMediaPath.SyncToDeviceCard && string.IsNullOrEmpty(HomeVideoAvailableSpace)))
            {
                if (device.StorageInfos.ExternalCard != null && !string.IsNullOrEmpty(device.StorageInfos.ExternalCard.RootPath))
                {
                    if (ExCardAvailableSpace - fileLenth > 50 * 1024 * 1024)
                    {
                        HomeVideoAvailableSpace = device.StorageInfos.ExternalCard.RootPath;
                        return HomeVideoAvailableSpace;
                    }
                }
            }

            return HomeVideoAvailableSpace;
        }

        /// <summary>
        /// Only values above 100 are clamped; the mapping formulas keep them at or above 0.
        /// </summary>
        private void UpdateProgress(int progress)
        {
            int value = progress;
            if (progress > 100)
            {
                value = 100;
            }
            progressBar.Value = value;
            lbPercent.Text = value.ToString() + "%";
        }

        /// <summary>
        /// Runs the UI changes synchronously through SafeInvoke; from then on the button closes the
        /// dialog without cancelling work.
        /// </summary>
        private void Complete(bool isSuccess)
        {
            SafeInvoke(() =>
            {
                // Hides the percentage and shows the result message in the title instead.
                lbPercent.Visible = false;
                if (isSuccess)
                {
                    lbTitle.Text = MultiLanUtils.SaveRingtoneSuccesStr;
                }
                else
                {
                    lbTitle.Text = MultiLanUtils.SaveRingtoneFailedStr;
                }
                btnCancel.Text = WUL.Localization.ML.GetText("INF_Close", "Close");
            });
        }

        /// <summary>
        /// Closes with Cancel both while work runs and after Complete has turned the button into
        /// Close.
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            Trace.WriteLine("<TG_RT> btnCancel_Click...");

            this.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.Close();
        }

        #region Designer generated code
        private IContainer components;

        private GProgressBar progressBar;
        private GFlowLayoutPanel gFlowLayoutPanel1;
        private GLabel lbTitle;
        private GLabel lbPercent;
        private GButton btnCancel;
        /// <summary>
        /// Disposes the components container if one exists, then the base form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the fixed-size dialog: the title and percent labels sit side by side in a flow
        /// panel above a thin progress bar, with the button at the bottom right.
        /// </summary>
        private void InitializeComponent()
        {
            this.progressBar = new WUL.Ctrls.GProgressBar();
            this.gFlowLayoutPanel1 = new WUL.Ctrls.GFlowLayoutPanel();
            this.lbTitle = new WUL.Ctrls.GLabel();
            this.lbPercent = new WUL.Ctrls.GLabel();
            this.btnCancel = new WUL.Ctrls.GButton();
            this.gFlowLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // progressBar
            // 
            this.progressBar.Location = new System.Drawing.Point(16, 68);
            this.progressBar.Name = "progressBar";
            this.progressBar.ShowPercent = false;
            this.progressBar.Size = new System.Drawing.Size(380, 5);
            this.progressBar.TabStop = false;
            // 
            // gFlowLayoutPanel1
            // 
            this.gFlowLayoutPanel1.GControls.Add(this.lbTitle);
            this.gFlowLayoutPanel1.GControls.Add(this.lbPercent);
            this.gFlowLayoutPanel1.Location = new System.Drawing.Point(16, 36);
            this.gFlowLayoutPanel1.Name = "gFlowLayoutPanel1";
            this.gFlowLayoutPanel1.Size = new System.Drawing.Size(380, 29);
            // 
            // lbTitle
            // 
            this.lbTitle.AutoSize = true;
            this.lbTitle.Font = new System.Drawing.Font("Tahoma", 9F);
            this.lbTitle.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(85)))), ((int)(((byte)(85)))), ((int)(((byte)(85)))));
            this.lbTitle.Location = new System.Drawing.Point(3, 3);
            this.lbTitle.Name = "lbTitle";
            this.lbTitle.Size = new System.Drawing.Size(107, 14);
            this.lbTitle.Text = "Saving Ringtone...";
            // 
            // lbPercent
            // 
            this.lbPercent.AutoSize = true;
            this.lbPercent.Font = new System.Drawing.Font("Tahoma", 9F);
            this.lbPercent.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(150)))), ((int)(((byte)(255)))));
            this.lbPercent.Location = new System.Drawing.Point(116, 3);
            this.lbPercent.Name = "lbPercent";
            this.lbPercent.Size = new System.Drawing.Size(26, 14);
            this.lbPercent.Text = "0%";
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(325, 94);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 32);
            this.btnCancel.Text = "Cancel";
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // MakerProgressForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(412, 141);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.FullSkin = true;
            this.GControls.Add(this.progressBar);
            this.GControls.Add(this.gFlowLayoutPanel1);
            this.GControls.Add(this.btnCancel);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "MakerProgressForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = " ";
            this.gFlowLayoutPanel1.ResumeLayout(false);
            this.gFlowLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion
    }
}
