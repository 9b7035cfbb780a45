/*
 * Exports a collection of IExportItem objects into the iTunes library on a thread-pool thread,
 * handling them one after another. Start queues OnWork with the collection. OnWork loads the
 * library if it is not loaded, calls each item's Excute with this task, and saves the library
 * before it completes. Each item can report partial progress through OnItemProgress. OnCompleted
 * raises the Finish event. CheckExportDiskSpace is a separate static check that compares the
 * items' summed NeedSize with the free space at the destination.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Windows.Forms;

using Syromex.iTunes;
using ZALRELIN.Device;
using WUL.Localization;
using System.Diagnostics;

namespace IxtaDor.DeviceRes.MediaCommon
{
    /// <summary>
    /// Batch export media items.
    /// </summary>
    public class BatchExportTask : AsyncTask
    {
        /// <summary>
        /// OnWork writes these and OnItemProgress reads them: totalCount is the number of items and
        /// currentIndex is how many items have finished, and both scale overall progress.
        /// </summary>
        private int totalCount = 0;
        private int currentIndex = 0;

        public BatchExportTask(bool synchronous, Object userState, AsyncTaskWorkCallback callback)
            :base(callback, userState)
        {
        }

        /// <summary>
        /// Finish event.
        /// </summary>
        public event EventHandler Finish;

        /// <summary>
        /// Begin to batch export media items.
        /// </summary>
        public void Start(System.Collections.ICollection exportItems)
        {
            // Returns at once, and the export runs later on a pool thread.
            ThreadPool.QueueUserWorkItem(OnWork, exportItems);
        }

        protected void OnWork(object state)
        {
            System.Collections.ICollection exportItems = state as System.Collections.ICollection;

            bool success = true;
            // The condition also assigns success, so a null or non-collection state leaves success
            // false, skips loading and exporting, and goes straight to completion with failure.
            if (success = exportItems!=null)
            {
                if (iTunesLibraryHelper.LoadState != LoadState.Success)
                {
                    iTunesLibraryHelper.LoadLibrary();
                }

                // This checks the load state again after the load attempt, so a failed load ends
                // the task without exporting anything.
                success = iTunesLibraryHelper.LoadState == LoadState.Success;
                if (success)
                {
                    totalCount = exportItems.Count;
                    currentIndex = 0;

                    // An empty collection never enters the loop and reports no progress, but it
                    // still saves and completes successfully.
                    foreach (IExportItem to in exportItems)
                    {
                        try
                        {
                            // Passing the task in lets the item call OnItemProgress and read
                            // CurrentIndex while it runs.
                            to.Excute(this);
                        }
                        catch (Exception ex)
                        {
                            // A throwing item is only logged, and the loop goes on with the next
                            // item.
                            Trace.TraceError(String.Format("Batch Export  Task Error:{0}", ex));
                        }

                        // Cancellation is checked only after an item finishes, so the current item
                        // runs to its end and currentIndex is not advanced for it.
                        if (IsCancelled)
                        {
                            success = false;
                            break;
                        }
                        ++currentIndex;
                        // With 4 items, finishing the second item reports 2*100/4 = 50.
                        OnProgress(currentIndex * 100 / totalCount);
                    }
                }
            }

            // The library is also saved when the task is cancelled, so items exported before the
            // cancel are kept.
            if (success || IsCancelled)
            {
                iTunesLibraryHelper.Save();
            }
            
            DoComplete(success);
        }

        protected override void OnCompleted(SyncCompletedEventArgs e)
        {
            base.OnCompleted(e);
            // Finish is raised after the base completion handling has run.
            OnFinish();
        }

        protected virtual void OnFinish()
        {
            if (Finish != null)
            {
                Finish(this, EventArgs.Empty);
            }
        }

        public void OnItemProgress(int percent)
        {
            // With 4 items, currentIndex 2 and the item at 50 percent, this reports (200+50)/4 =
            // 62, which is progress within the current item's quarter.
            OnProgress((currentIndex * 100 + percent) / totalCount);
        }

        public int TotalCount
        {
            get
            {
                return totalCount;
            }
        }

        public int CurrentIndex
        {
            get
            {
                return currentIndex;
            }
        }

        /// <summary>
        /// Shows a message and returns false when the items need more bytes than are free.
        /// </summary>
        public static bool CheckExportDiskSpace(IWin32Window owner, string destPath, System.Collections.ICollection exportItems)
        {
            DriveInfo driveInfo;
            long availableBytes = 0;
            try
            {
                driveInfo = new DriveInfo(Global.GetPathRoot(destPath));
                availableBytes = driveInfo.AvailableFreeSpace;
            }
            catch (Exception e)
            {
                Trace.WriteLine(String.Format("Batch Export, DriveInfo actor Exception, Path:{0} , Exception:{1}", destPath, e.Message));
                // If the drive information cannot be read, the check returns true and lets the
                // export go ahead.
                return true;
            }

            long needBytes = 0;
            foreach (IExportItem to in exportItems)
            {
                // Every item's NeedSize is summed, and an item that needs no space contributes 0.
                needBytes += to.NeedSize;
            }

            bool success = availableBytes >= needBytes;

            if (!success)
            {
                MsgBox.ShowInfo(ML.GetText("INF_DiskSpace", "The selected disk has no enough space! Please select another disk."));
            }

            return success;
        }
    }
}
