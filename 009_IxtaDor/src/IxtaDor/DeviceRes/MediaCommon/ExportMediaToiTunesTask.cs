/*
 * Runs one batch export of device media items to iTunes as an async task, and reports progress,
 * status text and the outcome of each item. OnWork builds a BatchExportTask, counts the items
 * while leaving playlist entries out of the total, sums their sizes and subscribes to each item's
 * Complete event. It then starts the batch and blocks until it finishes. Each item completion
 * updates the success and failure counters and StateText, which raises
 * StatusTextChangedEventHandler, and batch progress is passed on through OnProgress. Cancel stops
 * both this task and the inner batch.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using ZALRELIN.Device;
using WUL.Localization;
using System.Windows.Forms;
using ZALRELIN.UI.DataCollectUtil;
using ZALRELIN.UI.Main;
using System.ComponentModel;

namespace IxtaDor.DeviceRes.MediaCommon
{
    public class ExportMediaToiTunesTask : AsyncTask, IOperateMedia
    {
        #region private member
        private IMobileDevice sourceDevice;
        private ICollection list;
        private int exportCount;
        private BatchExportTask currentlyTask;
        private int failedCount;
        private IWin32Window owner;
        private string stateText;
        private string deviceType;
        private bool exportVideoToiTunes;
        #endregion

        #region ctor
        public ExportMediaToiTunesTask(IWin32Window owner, IMobileDevice sourDevice, ICollection list, bool exportVideoToiTunes=false)
        {
            this.owner = owner;
            this.sourceDevice = sourDevice;
            // The platform string is read once here and reused for every data-collect call; the
            // chain is dereferenced directly, so a null device throws at construction.
            this.deviceType = this.sourceDevice.Connection.DeviceInfo.OSPlatform.ToString();

            this.list = list;
            this.exportVideoToiTunes = exportVideoToiTunes;
        }
        #endregion

        #region protected function
        protected override bool OnWork(object workUserState)
        {
            StateText = ML.GetText("INF_Exporting", "Exporting...");
            // With AutoStart off, the batch runs only when Start(list) is called, after the
            // progress and item handlers are attached.
            this.currentlyTask = new BatchExportTask(false, null, null);
            this.currentlyTask.AutoStart = false;
            this.currentlyTask.ProgressChanged += new ProgressChangedEventHandler(exportToiTunesTask_ProgressChanged);
            totalCount = list.Count;

            // Playlist entries are exported but not counted; for example, 5 entries with 1
            // PlaylistExportItem give totalCount 4.
            foreach (Object playlistItem in list)
            {
                if (playlistItem is PlaylistExportItem)
                {
                    totalCount--;
                }
            }
            
            // Every element is cast to IExportItem here, so an element of any other type throws
            // InvalidCastException; TotalSize sums NeedSize over all elements, playlist entries
            // included.
            foreach (IExportItem item in list)
            {
                this.totalSize += item.NeedSize;
                item.Complete += new EventHandler(item_Complete);
            }
            this.currentlyTask.Start(list);

            // WaitDone blocks this worker until the batch ends; a false result takes the Cancel
            // path, which also cancels the inner batch.
            if (this.currentlyTask.WaitDone())
            {
                Complete();
            }
            else
            {
                this.Cancel();
            }
            return base.OnWork(workUserState);
        }

        void item_Complete(object sender, EventArgs e)
        {
            // The label comes from the constructor flag, not from each item's own file type.
            string mediaType = ML.GetText("INF_Music", "Music");
            if (this.exportVideoToiTunes)
            {
                mediaType = ML.GetText("INF_Videos", "Videos");
            }

            // The shown count is exportCount + failedCount before this item is tallied by the
            // switch below, so the first completion out of 4 reads "(0/4)".
            if (Syromex.CBS.CustomizeClient.LanguageCode == Syromex.CBS.LanguageCode.zh_jp)
            {
                StateText = string.Format("{0}：{1}({2}/{3})を{4}へエクスポート中…",
                mediaType, (sender as IExportItem).Name, exportCount + failedCount, totalCount, "iTunes");
            }
            else
            {
                StateText = String.Format(ML.GetText("INF_ExportMedias", "Exporting {0}(s)({1}/{2}) to {3}:{4}..."), mediaType, exportCount + failedCount, totalCount, "iTunes", (sender as IExportItem).Name);
            }

            // A cancelled item adds to neither counter, so FinishedCount plus FailedCount can end
            // below TotalCount.
            switch ((sender as IExportItem).Result)
            {
                case ExportResult.OK:
                    SimpleDataCollectHelper.MediaToiTunes_CompleteCollect(deviceType, "Success", TransferFailType.None);
                    exportCount++;
                    // While unregistered, each successful item commits one unit against the Video
                    // or Media key, chosen by the same flag as the label.
                    if (!RegisterHelper.Registered)
                    {
                        if (this.exportVideoToiTunes)
                        {
                            RegisterHelper.Commit(RegisterHelper.GetCurrentKey("Video"), 1);
                        }
                        else
                        {
                            RegisterHelper.Commit(RegisterHelper.GetCurrentKey("Media"), 1);
                        }
                    }
                    break;
                case ExportResult.Failed:
                    failedCount++;
                    SimpleDataCollectHelper.MediaToiTunes_CompleteCollect(deviceType, "Failed", TransferFailType.WriteToiTunes);
                    break;
                case ExportResult.UserCancelled:
                    SimpleDataCollectHelper.MediaToiTunes_CompleteCollect(deviceType, "Failed", TransferFailType.ManuCancel);
                    break;
            }
        }

        void exportToiTunesTask_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            this.OnProgress(e.ProgressPercentage);
        }

        public override void Cancel()
        {
            // currentlyTask is null until OnWork runs, hence the check before cancelling the inner
            // batch.
            base.Cancel();

            if (this.currentlyTask != null)
            {
                this.currentlyTask.Cancel();
            }
        }

        #endregion

        public IMobileDevice SourceDevice { get { return sourceDevice; } }
        public int FinishedCount { get { return exportCount; } }
        public int FailedCount { get { return failedCount; } }
        
        /// <summary>
        /// Set in OnWork as the number of non-playlist entries and used as the denominator in the
        /// status text.
        /// </summary>
        private int totalCount;
        public int TotalCount { get { return totalCount; } }

        private long totalSize;
        public long TotalSize { get { return totalSize; } }

        public IWin32Window FormOwner
        {
            get { return owner; }
        }

        public event StatusChangedEventHandler StatusTextChangedEventHandler;

        /// <summary>
        /// The setter raises the event synchronously, on whichever thread assigns the value,
        /// including the worker running OnWork.
        /// </summary>
        public string StateText
        {
            get { return stateText; }
            set
            {
                stateText = value;
                if (this.StatusTextChangedEventHandler != null)
                {
                    StatusTextChangedEventHandler(value);
                }
            }
        }
    }
}
