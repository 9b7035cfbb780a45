/*
 * Static helpers for moving media between a PC and a connected phone or iPod. They check whether a
 * batch of files fits in the device's free storage, decide from extension lists whether a file
 * must be transcoded, and run that conversion synchronously with device-specific encode settings.
 * They also pick destination folders, free file names and matching playlists on the device. Other
 * helpers show localized message boxes for device read errors, offer the repair form when an
 * iPod's media load fails with the repair error code, and copy missing ID3 fields from an iTunes
 * track into a local file. Per-device database error flags live in a shared static dictionary.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using ZALRELIN.Common;
using ZALRELIN.Conversion;
using ZALRELIN.Device;
using Syromex.Multimedia.MetaTags;
using Syromex.iTunes;
using IxtaDor.ToolBox.Repair;
using System.IO;
using WUL.Ctrls;
using WUL.Localization;
using System.Diagnostics;
namespace IxtaDor
{
    public class DeviceManagerUtil
    {
        /// <summary>
        /// 判断待传输文件的总大小是否超出目标设备的可用空间
        /// </summary>
        public static System.Windows.Forms.DialogResult IsExceedMemoryCapacity(IMobileDevice device, IList files)
        {
            //更新手机信息
            device.StorageInfos.Load().WaitDone();
            // Returns OK when the batch fits, and Cancel after showing a "no space" message when
            // it doesn't. Storage info is reloaded and waited on first so that the free-space
            // figures read below are current.
            DialogResult result = DialogResult.OK;

            long xFilesLength = 0;
            // Two input shapes are accepted: a List<IPlayableMedia>, summed by each item's Size,
            // or any other IList whose elements must all be file path strings, otherwise the
            // string foreach throws an InvalidCastException.
            List<IPlayableMedia> files_ = files as List<IPlayableMedia>;

            if (files_ != null)
            {
                foreach (IPlayableMedia item in files_)
                {
                    xFilesLength = xFilesLength + item.Size;
                }
            }
            else
            {
                foreach (string item in files)
                {
                    // Paths that don't exist on disk and zero-length files add nothing to the
                    // total instead of failing.
                    if (System.IO.File.Exists(item))
                    {
                        System.IO.FileInfo fileInfo = new System.IO.FileInfo(item);
                        if (fileInfo.Length != 0)
                        {
                            xFilesLength = xFilesLength + fileInfo.Length;
                        }
                    }
                }
            }

            // Free space is the internal card plus the external card when one is present.
            long xMemoryAvailable = device.StorageInfos.Card.Available;

            if (device.StorageInfos.ExternalCard != null)
                xMemoryAvailable += device.StorageInfos.ExternalCard.Available;


            // One megabyte of headroom is required on top of the files: e.g. 10 MB of files
            // against 11 MB free gives 10 + 1 >= 11, so the transfer is refused even though the
            // bytes alone would fit.
            if (xFilesLength + DeviceManagerUtil.OneMBSize >= xMemoryAvailable)
            {
                // The message is shown here, so callers only need to test the result for Cancel.
                MsgBox.ShowInfo(ML.GetText("INF_NoSpace", "No enough space to transfer, Please organize your target device storage first."));
                result = DialogResult.Cancel;
            }

            return result;
        }
        public static int UNINSTALLITUNES_UPDATA_COUNT = 50;
        /// <summary>
        /// 52428800 bytes equals 50 × OneMBSize.
        /// </summary>
        public const long MinSpace = 52428800;
        /// <summary>
        /// 1048576 bytes, one binary megabyte; used as the free-space margin in
        /// IsExceedMemoryCapacity.
        /// </summary>
        public const long OneMBSize = 1048576;
        public const int VideoWidth = 480;
        public const int VideoHeight = 360;

        public const int UPDATA_COUNT = 10;

        #region 数据库错误UI处理

        /// <summary>
        /// 该变量判断此设备扫描的时候数据库: table error && cannot open Database file  
        /// 标识符暂定为字典,由于每台设备都有待机模式,所以需要标识不同的设备
        /// 每次新的设备插入标识符都要置false,每次扫描前都要设置标识符
        /// </summary>
        public static Dictionary<ZALRELIN.Device.IMobileDevice, bool> DBorCDBErrorForDeviceDict = new Dictionary<IMobileDevice, bool>();

        /// <summary>
        /// 判断是否为数据库或者数据流末尾长度不够导致的读取设备信息出错
        /// </summary>
        /// <param name="device"></param>
        /// <returns></returns>
        public static bool isDBorCDBErrorForDevice(IMobileDevice device)
        {
            // A device never recorded in the dictionary counts as having no error, so callers need
            // not register a device before asking.
            bool value = false;

            if (DBorCDBErrorForDeviceDict.ContainsKey(device))
                DBorCDBErrorForDeviceDict.TryGetValue(device, out value);

            return value;
        }

        #endregion

        /// <summary>
        /// 判断文件是否为音频文件
        /// </summary>
        public static bool IsAudio(string fileName)
        {
            // The upper-cased extension keeps its leading dot, e.g. "song.mp3" is looked up as
            // ".MP3" in Global.musicSpliter.
            return Global.musicSpliter.Contains(Path.GetExtension(fileName).ToUpper());
        }

        /// <summary>
        /// 判断文件是否需要转码
        /// </summary>
        public static bool NeedConvert(IMobileDevice device, string fileName)
        {
            // Android picks the music or the video manager's extension list by IsAudio, and iOS
            // and iPod touch share the media manager's list. Any other platform falls through with
            // false, meaning no conversion.
            bool need = false;
            switch (device.DeviceInfo.OSPlatform)
            {
                case MobilePlatformID.Android:
                    if (DeviceManagerUtil.IsAudio(fileName))
                    {
                        need = !DeviceManagerUtil.IsSupportFile(device.MusicManager.SupportFileExtensions, fileName);
                    }
                    else
                    {
                        need = !DeviceManagerUtil.IsSupportFile(device.VideoManager.SupportFileExtensions, fileName);
                    }
                    break;

                case MobilePlatformID.iOS:
                case MobilePlatformID.iPodTouch:
                    need = !DeviceManagerUtil.IsSupportFile(device.MediaManager.SupportFileExtensions, fileName);
                    break;
            }
            return need;
        }

        /// <summary>
        /// 判断视频文件是否为设备所支持的编码类型
        /// </summary>
        public static bool IsSupportFile(string[] supportExtensions, string fileName)
        {
            string extension = Path.GetExtension(fileName);
            // Strips the dot so "Clip.MP4" becomes "mp4"; the match against the device list then
            // ignores case, so an "MP4" entry also matches.
            extension = extension.TrimStart(new char[] { '.' }).ToLower();

            return Array.Exists(supportExtensions,
                delegate(string item)
                {
                    return String.Equals(item, extension, StringComparison.CurrentCultureIgnoreCase);
                }
            );
        }

        /// <summary>
        /// 转码文件到设备上
        /// </summary>
        public static bool ConverterToDevice(string srcFileName, out string outFileName, out ConversionTaskItem conversionTaskItem, IMobileDevice device, System.ComponentModel.ProgressChangedEventHandler progressEventHandler)
        {
            // Returns true only when the converted output file exists on disk after the conversion
            // finishes. On any exception the error is logged and false is returned, and
            // conversionTaskItem may already be set even then.
            bool result = false;
            outFileName = string.Empty;
            conversionTaskItem = null;

            try
            {
                // Encode settings come from the device's own parameters via EncodeParams, and the
                // output goes to the configured converter output directory.
                IConvertSettings encodeParams = new ConvertSettings(DeviceManagerUtil.EncodeParams(srcFileName, device));
                #region 设置转码的路径和
                encodeParams.OutputLocation = TGConfig.AppConfig.Converter.OutputDir;
                conversionTaskItem = new ConversionTaskItem(srcFileName, srcFileName, encodeParams);
                #endregion

                /// 需要转换的进度条事件
                if (progressEventHandler != null)
                {
                    // The progress handler is attached before Start so that no progress report is
                    // missed.
                    conversionTaskItem.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(progressEventHandler);
                }
                conversionTaskItem.Start();
                // WaitDone blocks this call until the conversion ends, which is why the output
                // file can be checked right after.
                conversionTaskItem.WaitDone();
                if (System.IO.File.Exists(conversionTaskItem.OutputFileName))
                {
                    outFileName = conversionTaskItem.OutputFileName;
                    result = true;
                }

            }
            catch (Exception ex)
            {
                Loger.WriteLine(string.Format("DeviceManagerUtil ConverterToMp3 {0} Except:", srcFileName), ex);
            }
            return result;
        }
        public static IEncodeParams EncodeParams(string fileName, IMobileDevice device)
        {
            // Returns null for platforms other than Android, iOS and iPod touch. For audio on
            // those platforms the output extension is forced to mp3, while video keeps the
            // device's default parameters.
            IEncodeParams result = null;
            // Same audio test as IsAudio: upper-cased extension with its dot.
            bool isAudio = Global.musicSpliter.Contains(Path.GetExtension(fileName).ToUpper());
            switch (device.DeviceInfo.OSPlatform)
            {
                case MobilePlatformID.Android:
                    if (isAudio)
                    {
                        result = device.MusicManager.EncodeParams;
                        result.FormatExt = "mp3";
                    }
                    else
                    {
                        result = device.VideoManager.EncodeParams;
                    }
                    break;

                case MobilePlatformID.iOS:
                case MobilePlatformID.iPodTouch:
                    if (isAudio)
                    {
                        result = device.MediaManager.GetEncodeParams(MediaType.Music, MediaCategoryType.MUSIC);
                        result.FormatExt = "mp3";
                    }
                    else
                    {
                        result = device.MediaManager.GetEncodeParams(MediaType.Video, MediaCategoryType.MOVIE);
                    }
                    break;
            }
            return result;
        }

        #region 检测iPod并修复iPod

        /// <summary>
        /// 判断是否需要修复itunes，仅在CP中
        /// </summary>
        /// <param name="iPodDevice"></param>
        /// <param name="startEvent">CP界面扫描中呼叫</param>
        /// <param name="finishEvent">CP界面扫描完成呼叫</param>
        /// <param name="modalForm">需要被modal对话框继续的窗口，传空则直接使用主界面</param>
        /// <param name="showFixDialog">是否需要显示修复对话框，传false则只弹出提示框，不显示修复界面</param>
        public static void IsiPodNeedFix(IMobileDevice iPodDevice, EventHandler startEvent, EndCheckiPodStausHandler finishEvent, GHostForm modalForm, bool showFixDialog)
        {
            System.Diagnostics.Trace.WriteLine("<DeviceManagerUtil_IsiPodNeedFix> enter....");
            // Only an online iPod touch is checked; for anything else finishEvent gets
            // NoNeedFixing at once and startEvent is never raised.
            if (!IsOnlineiPod(iPodDevice))
            {
                System.Diagnostics.Trace.WriteLine("<DeviceManagerUtil_IsiPodNeedFix> leave directly....");
                if (finishEvent != null)
                {
                    finishEvent(FixDialogResult.NoNeedFixing);
                }
                return;
            }
            System.Diagnostics.Trace.WriteLine("<DeviceManagerUtil_IsiPodNeedFix> start judge....");
            if (startEvent != null)
            {
                // Raised just before the media load starts, with a null sender.
                startEvent(null, EventArgs.Empty);
            }

            // finishEvent is raised only from inside the media load's completion callback. It
            // carries the dialog outcome when the load failed with error code -20, and
            // NoNeedFixing otherwise, including success and cancel.
            iPodDevice.MediaManager.Load(delegate(object obj, SyncCompletedEventArgs e)
            {
                if (e.Result != SyncResult.Success
                    && e.Result != SyncResult.Canceled
                    && e.ErrorCode == -20)// 错误码代表需要修复Itunes
                {
                    System.Diagnostics.Trace.WriteLine("<DeviceManagerUtil_IsiPodNeedFix> need fix, show dialog to user....");
                    // ShowFixiPodDialog repeats the online and error-code checks itself, so it can
                    // also be called directly with a sync result.
                    FixDialogResult result = DeviceManagerUtil.ShowFixiPodDialog(e, iPodDevice, modalForm, showFixDialog);

                    if (finishEvent != null)
                    {
                        finishEvent(result);
                    }
                }
                else
                {
                    System.Diagnostics.Trace.WriteLine("<DeviceManagerUtil_IsiPodNeedFix> don't need fix....");
                    if (finishEvent != null)
                    {
                        finishEvent(FixDialogResult.NoNeedFixing);
                    }
                }
            }, null);
        }

        private static bool IsOnlineiPod(IMobileDevice iPodDevice)
        {
            // True only for a non-null device whose connection exists, is online and reports the
            // iPodTouch platform; plain iOS devices are excluded.
            if (iPodDevice == null || iPodDevice.Connection == null || !iPodDevice.Connection.IsOnline || iPodDevice.Connection.DeviceInfo.OSPlatform != MobilePlatformID.iPodTouch)
                return false;
            return true;
        }

        /// <summary>
        /// 对比出错信息，分析是否需要修复
        /// </summary>
        /// <param name="e"></param>
        /// <param name="device"></param>
        /// <param name="modalForm">需要被modal对话框继续的窗口，传空则直接使用主界面</param>
        /// <returns>返回用户对修复提示的选择结果</returns>
        public static FixDialogResult ShowFixiPodDialog(SyncCompletedEventArgs e, IMobileDevice device, GHostForm modalForm, bool showFixDialog)
        {
            if (!IsOnlineiPod(device))
            {
                return FixDialogResult.NoNeedFixing;
            }
            // NoNeedFixing is returned when the error doesn't match, or when the main form is
            // missing or disposed, since the prompt is marshalled through that form.
            FixDialogResult result = FixDialogResult.NoNeedFixing;
            if (e.Result != SyncResult.Success
                && e.Result != SyncResult.Canceled
                && e.ErrorCode == -20// 错误码代表需要修复Itunes
                && Program.MainForm != null && !Program.MainForm.IsDisposed)
            {
                // result is written inside the marshalled delegate and read after SafeInvoke
                // returns, so the returned value shows the user's choice only if the delegate has
                // run by then.
                Program.MainForm.SafeInvoke(delegate()
                {
                    // {0} in the localized text is filled with the device's display name.
                    string text = ML.GetText("TGS_FixiPodTip", "Detected the music of {0} cound't be read by iTunes.\nIf you want to fix it, please click Go to Fix Button.");
                    string deviceName = device.DeviceInfo.DisplayName;
                    string cancelBtn = ML.GetText("INF_Cancel", "Cancel");
                    string goFixBtn = ML.GetText("TGS_GoToFix", "Go to Fix");
                    // Analytics payload: the "iPodtoFix" key is always sent once the prompt is
                    // shown, and "iPodtoFixClick" is added only when the user chooses to fix; both
                    // values are null.
                    Dictionary<string, string> dict = new Dictionary<string, string>();
                    dict.Add("iPodtoFix", null);
                    System.Diagnostics.Trace.WriteLine("<DeviceManagerUtil_IsiPodNeedFix> showing dialog....showFixDialog: " + showFixDialog);
                    // The first button is captioned "Go to Fix" and the second "Cancel", so a Yes
                    // result means the user accepted and yields NeedFixingAndYes.
                    if (MsgBox.Show(string.Format(text, deviceName),
                        MessageBoxButtons.YesNo, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1, goFixBtn, cancelBtn) == DialogResult.Yes)
                    {
                        System.Diagnostics.Trace.WriteLine("<DeviceManagerUtil_IsiPodNeedFix> confirm fix ipod....");
                        dict.Add("iPodtoFixClick", null);
                        result = FixDialogResult.NeedFixingAndYes;
                        // 仅在CP中使用会显示修复对话框
                        if (showFixDialog)
                        {
                            System.Diagnostics.Trace.WriteLine("<DeviceManagerUtil_IsiPodNeedFix> show fix dialog, start fix ipod....");
                            // 有必要显示修复对话框的时候显示修复界面
                            RepairForm.ShowRepair(Program.MainForm, device);
                        }
                    }
                    else
                    {
                        System.Diagnostics.Trace.WriteLine("<DeviceManagerUtil_IsiPodNeedFix> user doesn't want to fix ipod....");
                        result = FixDialogResult.NeedFixingButRefuse;
                        if (modalForm != null && !modalForm.IsDisposed)
                        {
                            System.Diagnostics.Trace.WriteLine("<DeviceManagerUtil_IsiPodNeedFix> close form....");
                        }
                    }
                    // Sent after either choice, once the dictionary holds its final keys.
                    GACollectHelper.CollectDataByThread("iPodother", dict);
                });
            }
            return result;
        }
        #endregion

        /// <summary>
        /// 数据损坏生成提示框
        /// </summary>
        /// <returns></returns>
        /// 
        public static void IsDBorCDBError(SyncCompletedEventArgs e, IMobileDevice device)
        {
            try
            {
                string msg = string.Empty;

                string deviceName = device.DeviceInfo.DisplayName;
                // Masks are tested in order, and the first whose bits are all present wins: e.g.
                // ErrorCode 0x00010003 contains both 0x00010001 and 0x00010002 but shows only the
                // first message. A code matching none of the three masks shows the same generic
                // read message as the first.
                if ((e.ErrorCode & 0x00010001) == 0x00010001)
                {
                    msg = ML.GetText("INF_DB", "IxtaDor cannot read your iDevice. You can feedback the log to us.");
                    MsgBox.ShowInfo(msg);
                }
                else if ((e.ErrorCode & 0x00010002) == 0x00010002)
                {
                    // This message names the device by its display name.
                    msg = string.Format(ML.GetText("INF_CDB", "Something goes wrong with {0}. Sync any playlist with iTunes and then continue."), deviceName);
                    MsgBox.ShowInfo(msg);
                }
                else if ((e.ErrorCode & 0x00000101) == 0x00000101)
                {
                    // The message names the drive root of the system temp folder, the disk that
                    // needs room for loading device data.
                    msg = string.Format(ML.GetText("INF_CDiskNoSpace", "No enough space for loading data from device. Cleanup local disk {0} and try again. "), Global.GetPathRoot(Path.GetTempPath()));
                    MsgBox.ShowInfo(msg);
                }
                else
                {
                    msg = ML.GetText("INF_DB", "IxtaDor cannot read your iDevice. You can feedback the log to us.");

                    MsgBox.ShowInfo(msg);
                }
            }
            catch (Exception ex)
            {
                // Failures while building or showing the message are logged, not rethrown.
                Loger.WriteLine("IsDBorCDBError Except:", ex);
            }
        }
        /// <summary>
        /// 判断是否为云端媒体
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public static bool IsCloudMedia(IPlayableMedia item)
        {
            try
            {
                // Only iOS media can report a cloud source; any other media type, or an exception
                // while reading Source, gives false.
                ZALRELIN.Device.IOS.IIOSMedia iosMedia = item as ZALRELIN.Device.IOS.IIOSMedia;
                if (iosMedia != null && iosMedia.Source == ZALRELIN.Device.IOS.SyncSource.Cloud)
                {
                    return true;
                }
            }
            catch
            {
            }
            return false;
        }
        /// <summary>
        /// 确定目标设备保存目录
        /// </summary>
        /// <param name="srcMedia">待传输单元，music,video,podcast....</param>
        /// <param name="device">设备</param>
        /// <returns>返回设备目标目录</returns>
        public static string GetDestPath(IPlayableMedia srcMedia, IMobileDevice device)
        {
            string destPath = String.Empty;
            // iOS and iPod touch choose folders by media category, where HOMEVIDEO shares the
            // music folder. Other platforms only distinguish music and video by MediaType, and
            // everything else goes to the others folder.
            if (device.DeviceInfo.OSPlatform == MobilePlatformID.iOS ||
                device.DeviceInfo.OSPlatform == MobilePlatformID.iPodTouch)
            {
                switch (srcMedia.Category)
                {
                    case MediaCategoryType.VIDEO:
                    case MediaCategoryType.MOVIE:
                        destPath = TGConfig.AppConfig.DeviceMediaPath.VideoPath;
                        break;
                    case MediaCategoryType.MUSIC:
                    case MediaCategoryType.HOMEVIDEO:
                        destPath = TGConfig.AppConfig.DeviceMediaPath.MusicPath;
                        break;
                    case MediaCategoryType.TVSHOW:
                        destPath = TGConfig.AppConfig.DeviceMediaPath.TVShowsPath;
                        break;
                    case MediaCategoryType.PODCAST:
                        destPath = TGConfig.AppConfig.DeviceMediaPath.PodCastsPath;
                        break;
                    case MediaCategoryType.iTUNESU:
                        destPath = TGConfig.AppConfig.DeviceMediaPath.iTunesUPath;
                        break;
                    default:
                        destPath = TGConfig.AppConfig.DeviceMediaPath.OthersPath;
                        break;
                }
            }
            else
            {
                // 收集从Itunes到Device的数据
                switch (srcMedia.MediaType)
                {
                    case MediaType.Music:
                        destPath = TGConfig.AppConfig.DeviceMediaPath.MusicPath;
                        break;
                    case MediaType.Video:
                        destPath = TGConfig.AppConfig.DeviceMediaPath.VideoPath;
                        break;
                    default:
                        destPath = TGConfig.AppConfig.DeviceMediaPath.OthersPath;
                        break;
                }
            }
            return destPath;

        }
        /// <summary>
        /// 确定目标设备保存目录
        /// </summary>
        /// <param name="track">iTunes中的曲目</param>
        /// <returns>返回设备目标目录</returns>
        public static string GetDestPath(Track track)
        {
            string destPath = String.Empty;

            // Maps iTunes media kinds to device folders: books share the podcast folder, and the
            // literal 66 is handled like a TV show. Unlisted kinds, audiobooks among them, go to
            // the others folder.
            switch (track.MediaKind)
            {
                case EMediaKind.kITTrackKindMusic:
                    destPath = TGConfig.AppConfig.DeviceMediaPath.MusicPath;
                    break;
                case EMediaKind.kITTrackKindMovie:
                case EMediaKind.kITTrackKindMusicVideo:
                case EMediaKind.kITTrackKindVideo:
                case EMediaKind.kITTrackKindVideoItunesU:
                case EMediaKind.kITTrackKindVideoList:
                    destPath = TGConfig.AppConfig.DeviceMediaPath.VideoPath;
                    break;
                case EMediaKind.kITTrackKindPodcasts:
                case EMediaKind.kITTrackKindiTunesU:
                case EMediaKind.kITTrackKindBook:
                    destPath = TGConfig.AppConfig.DeviceMediaPath.PodCastsPath;
                    break;
                case EMediaKind.kITTrackKindItunesVideo:
                case EMediaKind.kITTrackKindItunesMusic:
                    destPath = TGConfig.AppConfig.DeviceMediaPath.iTunesUPath;
                    break;
                case EMediaKind.kITTrackKindTVShow:
                case 66:
                    destPath = TGConfig.AppConfig.DeviceMediaPath.TVShowsPath;
                    break;
                default:
                    destPath = TGConfig.AppConfig.DeviceMediaPath.OthersPath;
                    break;
            }
            return destPath;

        }
        /// <summary>
        /// 检查音乐文件名称是否已存在，返回文件可用的名称
        /// </summary>
        /// <param name="destPath"></param>
        /// <param name="fileName"></param>
        /// <param name="device"></param>
        /// <returns></returns>
        public static string CheckMusicFileName(string destPath, string fileName, IMobileDevice device)
        {
            // Candidate names are compared, as exact strings, against the Path of every music item
            // on the device.
            string result = destPath + "/" + fileName;
            int i = 0;
            bool found;
            do
            {
                i++;
                found = false;
                foreach (IAudio item in device.MusicManager.Musics)
                {
                    if (item.Path == result)
                    {
                        // The counter is inserted before the extension, and the whole list is
                        // rescanned for each new candidate. If "/Music/a.mp3" and "/Music/a1.mp3"
                        // both exist, the loop tries a1 and then a2, and returns "/Music/a2.mp3".
                        result = destPath + "/" + System.IO.Path.GetFileNameWithoutExtension(fileName) + i.ToString() + System.IO.Path.GetExtension(fileName);
                        found = true;
                        break;
                    }
                }
            } while (found);
            return result;
        }
        /// <summary>
        /// 检查Android文件是否已存在，返回文件可用的名称
        /// </summary>
        /// <param name="destPath"></param>
        /// <param name="fileName"></param>
        /// <param name="device"></param>
        /// <returns></returns>
        public static string CheckOtherFileName(string destPath, string fileName, IMobileDevice device)
        {
            // Same numbering scheme as CheckMusicFileName, but it asks the device file manager;
            // without a file manager the original path is returned unchecked.
            string result = destPath + "/" + fileName;
            int i = 0;
            do
            {
                i++;
                if (device.FileManager == null)
                    break;
                if (!device.FileManager.Exists(result))
                    break;

                // E.g. with "x.txt" and "x1.txt" both existing, i=1 gives x1, the loop condition
                // sees that it exists, and i=2 gives x2, which is free and returned.
                result = destPath + "/" + System.IO.Path.GetFileNameWithoutExtension(fileName) + i.ToString() + System.IO.Path.GetExtension(fileName);
            } while (device.FileManager.Exists(result));

            return result;
        }
        /// <summary>
        /// 检查目标机器是否已存在指定播放列表，如果存在返回目标机器的播放列表
        /// </summary>
        /// <param name="playlistName"></param>
        /// <param name="device"></param>
        /// <returns>返回播放列表</returns>
        public static IPlaylist FindDestPlayListFromSrcPlaylist(string playlistName, IMobileDevice device)
        {
            // Returns the first non-smart playlist whose title equals the name exactly, or null.
            // iOS and iPod touch search the media manager's playlists, and other platforms the
            // music manager's.
            IPlaylist playlist = null;
            IPlaylists iOSPlaylists = null;
            if (device.DeviceInfo.OSPlatform == MobilePlatformID.iOS ||
                device.DeviceInfo.OSPlatform == MobilePlatformID.iPodTouch)
            {
                iOSPlaylists = device.MediaManager.Playlists;
            }
            else
            {
                iOSPlaylists = device.MusicManager.Playlists;
            }
            foreach (IPlaylist item in iOSPlaylists)
            {
                if (item.IsSmart == false &&
                    item.Title == playlistName)
                {
                    playlist = item;
                    break;
                }
            }
            return playlist;
        }
        /// <summary>
        /// 向PC机上传数据之前修正音频文件中的ID3信息
        /// </summary>
        /// <param name="iTunesTrack"></param>
        /// <param name="fileName"></param>
        public static void FixID3Info(Track iTunesTrack, string fileName)
        {
            try
            {
                // A missing file is skipped without logging.
                if (!File.Exists(fileName))
                {
                    return;
                }
                using (AbstractMetaFile meta = AbstractMetaFile.Create(fileName))
                {
                    // Each tag field is filled from the iTunes track only when the tag lacks it
                    // and the track has a value, so existing tag values are never overwritten. The
                    // file is saved only when something was filled.
                    bool changed = false;
                    MetaTag tag = meta.Tag;
                    if (String.IsNullOrEmpty(tag.Title) && !String.IsNullOrEmpty(iTunesTrack.Name))
                    {
                        tag.Title = iTunesTrack.Name;
                        changed = true;
                    }
                    if (tag.Performers.Length == 0 && !String.IsNullOrEmpty(iTunesTrack.Artist))
                    {
                        tag.Performers = new string[] { iTunesTrack.Artist };
                        changed = true;
                    }
                    if (String.IsNullOrEmpty(tag.Album) && !String.IsNullOrEmpty(iTunesTrack.Album))
                    {
                        tag.Album = iTunesTrack.Album;
                        changed = true;
                    }
                    if (tag.Genres.Length == 0 && !String.IsNullOrEmpty(iTunesTrack.Genre))
                    {
                        tag.Genres = new string[] { iTunesTrack.Genre };
                        changed = true;
                    }
                    // Year and track count as missing in the tag when zero.
                    if (tag.Year <= 0 && iTunesTrack.Year > 0)
                    {
                        tag.Year = (uint)iTunesTrack.Year;
                        changed = true;
                    }
                    if (tag.Track <= 0 && iTunesTrack.TrackCount > 0)
                    {
                        tag.Track = (uint)iTunesTrack.TrackCount;
                        changed = true;
                    }
                    if (tag.Pictures.Length == 0 && iTunesTrack.Artworks.Count > 0)
                    {
                        //安全检查
                        try
                        {
                            // Artwork failures are caught and logged here, so the text fields
                            // filled above are still saved.
                            ByteVector vec = new ByteVector(iTunesTrack.Artworks[1]);
                            Picture picture = null;
                            if (vec != null)
                            {
                                picture = new Picture(vec);
                            }
                            if (picture != null)
                                tag.Pictures = new Picture[] { picture };
                        }
                        catch (Exception ex)
                        {
                            Loger.WriteLine("iTunesResListItem FixID3Info[tag.Pictures]  except:", ex);
                        }
                        changed = true;
                    }
                    if (changed)
                    {
                        meta.Save();
                    }
                }
            }
            catch (Exception ex)
            {
                // Any other failure, including opening or saving the file, is logged with the
                // track's path and swallowed.
                Loger.Write(string.Format("iTunesResListItem FixID3Info befor add to device File Error file:{0} Error:", iTunesTrack.Path), ex);
            }
        }
        public static MediaCategoryType GetMediaCategoryTypeFromTrack(Track track)
        {
            // Music videos and videos map to HOMEVIDEO here, and audiobooks, video lists and
            // embedded books get categories of their own. The literal 66 again counts as a TV
            // show, and unknown kinds are traced and return NONE rather than the MUSIC start
            // value.
            MediaCategoryType retMediaCategoryType = MediaCategoryType.MUSIC;
            int type = track.MediaKind;
            switch (type)
            {
                case EMediaKind.kITTrackKindMusic:
                    retMediaCategoryType = MediaCategoryType.MUSIC;
                    break;
                case EMediaKind.kITTrackKindMovie:
                    retMediaCategoryType = MediaCategoryType.MOVIE;
                    break;
                case EMediaKind.kITTrackKindMusicVideo:
                case EMediaKind.kITTrackKindVideo:
                case EMediaKind.kITTrackKindVideoItunesU:
                    retMediaCategoryType = MediaCategoryType.HOMEVIDEO;
                    break;
                case EMediaKind.kITTrackKindPodcasts:
                case EMediaKind.kITTrackKindiTunesU:
                case EMediaKind.kITTrackKindBook:
                    retMediaCategoryType = MediaCategoryType.PODCAST;
                    break;
                case EMediaKind.kITTrackKindItunesVideo:
                case EMediaKind.kITTrackKindItunesMusic:
                    retMediaCategoryType = MediaCategoryType.iTUNESU;
                    break;
                case EMediaKind.kITTrackKindTVShow:
                case 66:
                    retMediaCategoryType = MediaCategoryType.TVSHOW;
                    break;
                case EMediaKind.kITTrackKindAudiobook:
                    retMediaCategoryType = MediaCategoryType.AUDIO_BOOK;
                    break;
                case EMediaKind.kITTrackKindVideoList:
                    retMediaCategoryType = MediaCategoryType.VIDEO;
                    break;
                case EMediaKind.kITTrackKindDigitalBookEmbedded:
                    retMediaCategoryType = MediaCategoryType.EBOOK;
                    break;
                default:
                    Trace.WriteLine("<TG_iTunes2D> GetMediaCategoryTypeFromTrack: " + track.MediaKind);
                    retMediaCategoryType = MediaCategoryType.NONE;
                    break;
            }
            return retMediaCategoryType;
        }

        /// <summary>
        /// 获取对应媒体的卡类型，分为Internal，External
        /// </summary>
        /// <param name="media"></param>
        /// <returns></returns>
        public static string GetCardType(IPlayableMedia media)
        {
            // Null media and media with an empty path count as Internal. Any other path not
            // starting with "/storage/emulated/0" (ignoring case) counts as External, e.g.
            // "/storage/sdcard1/a.mp3" gives External.
            string result = "Internal";
            if (media == null)
                return result;

            if (!string.IsNullOrEmpty(media.Path) && !media.Path.StartsWith("/storage/emulated/0", StringComparison.OrdinalIgnoreCase))
                result = "External";
            return result;
        }
        /// <summary>
        /// 对话框返回值
        /// </summary>
        public enum FixDialogResult
        {
            NoNeedFixing = 0, // 无需要修复
            NeedFixingButRefuse = 1, // 需要修复但是被拒绝
            NeedFixingAndYes = 2 // 需要修复且同意
        }
        /// <summary>
        /// 检查iPod的事件
        /// </summary>
        /// <param name="result"></param>
        public delegate void EndCheckiPodStausHandler(FixDialogResult result);
    }
}
