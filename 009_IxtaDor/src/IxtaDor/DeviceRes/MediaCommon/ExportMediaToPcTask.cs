/*
 * Copies a list of device media items to a folder on the computer as a background task, one item
 * at a time. OnWork runs the whole loop on the task's worker. Each item gets a target path and a
 * decision on any name collision, then a child copy task whose progress is folded into one overall
 * percentage. A collision can show a dialog on the owner's UI thread, and the answer can be
 * remembered for the remaining items through shouldShow and shouldOverwrite. The counters and the
 * last target path are exposed through the IExportToPC members.
 */
using System;
using System.Collections.Generic;
using System.IO;
using ZALRELIN.Device;
using System.ComponentModel;
using ZALRELIN.Common;
using ZALRELIN.UI.Main;
using System.Windows.Forms;
using WUL.Ctrls;
using WUL.Localization;
namespace IxtaDor.DeviceRes.MediaCommon
{
    public class ExportMediaToPcTask : AsyncTask, IExportToPC, IOperateMedia
    {
        string exportFolder;
        bool isPlaylist;
        IMobileDevice sourceDevice;
        System.Collections.IList list;
        int exportCount;
        long totalSize;
        IPlaylist curExportPlaylist;

        /// <summary>
        /// One-based position of the item being handled. It is raised before the cancel check, so
        /// after a cancel it is one past the last item actually processed.
        /// </summary>
        int index;

        /// <summary>
        /// Child copy task for the current item, kept so Cancel can stop it in the middle of a
        /// copy.
        /// </summary>
        IAsyncTask currentlyTask;
        string exportFilePath;
        /// <summary>
        /// Highest whole percentage reported so far, used to keep reported progress from going
        /// backwards.
        /// </summary>
        int oldPercent;
        int faileCount;
        int successCount;
        IWin32Window owner;
        /// <summary>
        /// Set from the collision dialog: when true, later collisions skip the item instead of
        /// copying it under a new name.
        /// </summary>
        bool shouldOverwrite;
        /// <summary>
        /// While true, every name collision asks the user; it is cleared when the dialog reports
        /// that the user chose not to be asked again.
        /// </summary>
        bool shouldShow = true;

        /// <summary>
        /// A non-null playlist sends every file into a subfolder named after the playlist title.
        /// </summary>
        public ExportMediaToPcTask(IWin32Window owner, IMobileDevice sourDevice, System.Collections.IList list, string exportFolder, IPlaylist playlist = null)
        {
            this.owner = owner;
            this.sourceDevice = sourDevice;
            this.list = list;
            this.exportCount = list.Count;
            this.exportFolder = exportFolder;
            this.curExportPlaylist = playlist;
            this.isPlaylist = playlist != null;
        }

        /// <summary>
        /// The export runs synchronously on the worker before the base implementation supplies the
        /// return value.
        /// </summary>
        protected override bool OnWork(object workUserState)
        {
            BeginExport();
            return base.OnWork(workUserState);
        }

        /// <summary>
        /// The base task is cancelled first, then the in-flight copy, so its WaitDone returns and
        /// the loop sees IsCancelled at the start of the next item.
        /// </summary>
        public override void Cancel()
        {
            base.Cancel();
            if (currentlyTask != null && !currentlyTask.IsCompleted)
            {
                currentlyTask.Cancel();
            }
        }

        public event StatusChangedEventHandler StatusTextChangedEventHandler;

        string stateText;


        void BeginExport()
        {
            foreach (IPlayableMedia item in list)
            {
                index += 1;

                if (IsCancelled)
                {
                    return;
                }
                totalSize += item.Size;
                // For Japanese the message is built from a fixed pattern with media type, title,
                // position and the PC label; other languages use the INF_ExportMedias template.
                if (Syromex.CBS.CustomizeClient.LanguageCode == Syromex.CBS.LanguageCode.Japanese)
                {
                    string typetr = WUL.Localization.ML.GetText("INF_Music", "Music");
                    if (item.MediaType == MediaType.Video) { typetr = WUL.Localization.ML.GetText("INF_Videos", "Video"); }
                    StateText = string.Format("{0}：{1}({2}/{3})を{4}へエクスポート中…", typetr, item.Title,
                    index, exportCount, WUL.Localization.ML.GetText("INF_PC", "Mac"));
                }
                else
                {
                    StateText = string.Format(WUL.Localization.ML.GetText("INF_ExportMedias", "Exporting {0}(s)({1}/{2}) to {3}:{4}..."),
                    ExportImportCommon.GetMediaType(Global.ReplaceFileNameInvliadChars(item.Path,'_')), index, exportCount, WUL.Localization.ML.GetText("INF_PC", "PC"), item.Title);
                }

                string importFolder = this.exportFolder;
                // Playlist exports go into a subfolder named from the playlist title with invalid
                // characters replaced, created on first use.
                if (isPlaylist)
                {
                    importFolder = Path.Combine(importFolder, Global.ReplaceFileNameInvliadChars(this.curExportPlaylist.Title,'_'));
                    if (!Directory.Exists(importFolder))
                    {
                        Directory.CreateDirectory(importFolder);
                    }
                }
                // The file name is the item's title plus the extension of its device path, with
                // invalid characters replaced by '_'; e.g. title 'Song' and a path ending '.m4a'
                // give 'Song.m4a'.
                exportFilePath = Path.Combine(importFolder, Global.ReplaceFileNameInvliadChars(item.Title + Path.GetExtension(Global.ReplaceFileNameInvliadChars(item.Path,'_')),'_'));
                try
                {
                    bool needCopy = true;
                    if (exportCount>0)
                    {
                        // While asking is on, the dialog runs on the owner's UI thread via
                        // SafeInvoke; Yes keeps both files by picking a new name, and any other
                        // answer skips the item.
                        if (shouldShow)
                        {
                            if (File.Exists(exportFilePath))
                            {
                                if ((DialogResult)((GControl)owner).SafeInvoke(new IsFileExistHandler(IsFilesExist), exportFilePath) == DialogResult.Yes)
                                {
                                    exportFilePath = Global.GetNewFileName(exportFilePath, 1);
                                }
                                else
                                {
                                    needCopy = false;
                                }
                            }
                        }
                        else if (File.Exists(exportFilePath))
                        {
                            // Once asking is off, the remembered answer applies: shouldOverwrite
                            // false picks a new name, true skips the item.
                            if (shouldOverwrite == false)
                            {
                                exportFilePath = Global.GetNewFileName(exportFilePath, 1);
                            }
                            else
                            {
                                needCopy = false;
                            }
                        }
                    }
                    if (needCopy)
                    {
                        // The helper's task copies the item to exportFilePath; WaitDone blocks
                        // this worker until that task ends, and a false result is counted as a
                        // failure.
                        currentlyTask = IFileMediaHelper.Read((IFileMedia)item, exportFilePath, null, item);
                        currentlyTask.ProgressChanged += this.OnExportProgressChanged;
                        if (currentlyTask.WaitDone())
                        {
                            successCount += 1;
                            SetTrailCount(item);
                        }
                        else
                        {
                            // A failed copy may leave a partial file, which is removed before the
                            // failure is counted.
                            if (File.Exists(exportFilePath))
                            {
                                System.IO.File.Delete(exportFilePath);
                            }
                            faileCount += 1;
                        }
                    }
                }
                catch (Exception ex)
                {
                    // The exception is logged and the loop moves on to the next item without
                    // changing successCount or faileCount.
                    Loger.Write(ex);
                }
            }
        }

        /// <summary>
        /// Commits one unit per exported item under the 'Media' key for audio and the 'Video' key
        /// for any other type, and does nothing once RegisterHelper reports registered.
        /// </summary>
        void SetTrailCount(IPlayableMedia media)
        {
            if (RegisterHelper.Registered)
            {
                return;
            }
            if (media == null)
            {
                return;
            }
            if (media.MediaType == MediaType.Audio)
            {
                RegisterHelper.Commit(RegisterHelper.GetCurrentKey("Media"), 1);
            }
            else
            {
                RegisterHelper.Commit(RegisterHelper.GetCurrentKey("Video"), 1);
            }
        }

        /// <summary>
        /// Runs on the UI thread. Besides returning the answer, it stores whether to keep asking
        /// and, in shouldOverwrite, whether the answer was anything other than Yes, for use on
        /// later collisions.
        /// </summary>
        private DialogResult IsFilesExist(string filePath)
        {
            string contentFormat = ML.GetText("INF_FileExists", "This file already contains a file named {0}.  Do you want to replace?");
            string content = string.Format(contentFormat, Path.GetFileName(filePath));
            bool dontAskAgain;
            bool hideCheckBox = list.Count > 1;
            DialogResult result = MsgBox.Show(content, MessageBoxButtons.YesNo, MessageBoxIcon.Question, ML.GetText("INF_KeepBoth", "Keep Both"), ML.GetText("INF_Skip", "Skip"), out dontAskAgain, string.Empty, hideCheckBox);
            shouldShow = !dontAskAgain;
            shouldOverwrite = result != DialogResult.Yes;
            return result;
        }
        private void OnExportProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // Each item owns an equal slice of 100; e.g. with 4 items, the second item at 50%
            // gives 25*1 + 25*0.5 = 37.5, truncated to 37.
            float perProgress = 100.0f / exportCount;
            int percent = (int)(perProgress * (index - 1) + perProgress * e.ProgressPercentage / 100.0f);
            percent = Math.Min(100, percent);
            // The value is held at the previous maximum, and OnProgress is raised only when the
            // whole percentage actually changes.
            if (oldPercent > percent)
            {
                percent = oldPercent;
            }
            if (oldPercent != percent)
            {
                oldPercent = percent;
                base.OnProgress(oldPercent);
            }
        }


        #region IExportToPC Members

        public IMobileDevice SourceDevice
        {
            get { return sourceDevice; }
        }

        public int TotalCount
        {
            get { return exportCount; }
        }

        public long TotalSize
        {
            get { return totalSize; }
        }

        /// <summary>
        /// Counts the item currently in progress, not only completed copies.
        /// </summary>
        public int FinishedCount
        {
            get { return index; }
        }

        /// <summary>
        /// 导出路径
        /// </summary>
        public string ExportFilePath
        {
            get
            {
                // For playlists the directory of the last target, which is the playlist subfolder,
                // is returned instead of a file path.
                if (isPlaylist)
                {
                    return System.IO.Path.GetDirectoryName(exportFilePath);
                }
                return exportFilePath;
            }
        }

        /// <summary>
        /// 导出失败数
        /// </summary>
        public int FailedCount
        {
            get { return faileCount; }
        }

        #endregion

        #region IOperateMedia Members


        public string StateText
        {
            get
            {
                return stateText;
            }
            // The event is raised synchronously on the thread that sets the text, which during an
            // export is the worker thread.
            set
            {
                stateText = value;
                if (StatusTextChangedEventHandler != null)
                {
                    this.StatusTextChangedEventHandler(value);
                }
            }
        }
        #endregion
    }
}
