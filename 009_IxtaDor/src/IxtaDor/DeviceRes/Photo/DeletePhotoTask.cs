/*
 * Deletes a list of photo list items from the device as a background task, marking each photo
 * deleted and saving it inside one transaction. Each save completion goes through
 * DoDeleteComplete, which finds the matching list item, updates the failure and delete counts,
 * adjusts selection on the UI thread, raises PhotoDeleteCompleted and OnProgressChanged, and
 * records telemetry. Without a transaction each save is awaited before the next item starts.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;
using System.Threading;
using System.Diagnostics;

using WUL.Ctrls;
using ZALRELIN.Device;
using WUL.Localization;
using WUL.Threading;
using ZALRELIN.UI.DataCollectUtil;
using ZALRELIN.UI;

namespace IxtaDor.DeviceRes.Photo
{

    public class DeletePhotoTask : AsyncTaskEx
    {
        /// <summary>
        /// Only PhotoListItem entries are deleted, yet Count of the whole list is the progress
        /// denominator.
        /// </summary>
        private List<GPhotoItem> photoItems = new List<GPhotoItem>();
        private IPhotoAlbum album;
        /// <summary>
        /// Counts completed callbacks whatever their outcome and drives the progress percentage.
        /// </summary>
        private int deleteIndex;
        private int deletedCount;

        public DeletePhotoTask(IMobileDevice device, IPhotoAlbum album, List<GPhotoItem> photoItems)
            : base(device)
        {
            this.album = album;
            this.photoItems = photoItems;
        }

        public int FailedCount
        {
            get { return this.failedCount; }
        }

        /// <summary>
        /// True when every item failed; an empty list with failedCount at zero also reads true.
        /// </summary>
        public Boolean DeleteAllFailed { get { return photoItems.Count == failedCount;} }

        public override void Cancel()
        {
            base.Cancel();
            // The item loop checks IsCancelled only between items, so the running transaction task
            // is cancelled directly.
            if (transactionTask != null)
                transactionTask.Cancel();
        }


        public event ProgressChangedEventHandler OnProgressChanged;

        protected override Boolean OnWork(object workUserState)
        {

            StatusText = ML.GetText("INF_DeletingPhoto", "Deleting...");
            foreach (var gphotoItem in photoItems)
            {
                try
                {
                    var photoItem = gphotoItem as PhotoListItem;
                    if (photoItem == null)
                        continue;
                    if (photoItem.PhotoAlbum.Category != MediaFolderCategory.Custom)
                        break;                           
                }
                catch
                {
                }

            }
            BeginTransaction();
            try
            {
                // Counters are reset each run, so FailedCount reflects only the latest run.
                deleteIndex = 0;
                failedCount = 0;
                foreach (GPhotoItem item in photoItems)
                {
                    while (Suspending)
                        Thread.Sleep(1);
                    if (IsCancelled)
                        break;
                    if (item is PhotoListItem)
                    {
                        PhotoListItem photoItem = item as PhotoListItem;
                        // Delete marks the photo, and Save submits the change with the photo as
                        // user state for the callback.
                        photoItem.Photo.Delete();
                        var task = photoItem.Photo.Save(OnDeletePhoto, photoItem.Photo);
                        if (transaction == null) task.WaitDone();
                    }
                }
            }
            finally
            {
                // Committed in finally so deletions already queued are sent even after a cancel or
                // an exception.
                CommitTransaction();
            }

            return base.OnWork(workUserState);
        }

        private void OnDeletePhoto(object sender, SyncItemCompletedEventArgs e)
        {
            DoDeleteComplete(sender, e);
        }

        private void DoDeleteComplete(object sender, SyncItemCompletedEventArgs e)
        {
            // The matching item is found by reference equality of Photo; if none matches,
            // photoItem stays null and the event receives null.
            IPhoto photo = e.UserState as IPhoto;
            PhotoListItem photoItem = null;
            foreach (GPhotoItem item in photoItems)
            {
                if ((item as PhotoListItem).Photo == photo)
                {
                    photoItem = item as PhotoListItem;
                    break;
                }
            }
            if (e.Status != TaskCompletedStatus.Ok)
            {
                if (null != photoItem && photoItem.CanInvoke)
                {
                    // Invoke runs the change on the item's control thread; a Busy failure leaves
                    // the item selected, while any other failure deselects it.
                    photoItem.Invoke(new MethodInvoker(() =>
                    {
                        photoItem.Selected = e.Status == TaskCompletedStatus.Busy;
                    }));
                }

                failedCount++;
                if (PhotoDeleteCompleted != null)
                    PhotoDeleteCompleted(photoItem, false);
            }
            else
            {
                deletedCount++;

                if (PhotoDeleteCompleted != null)
                    PhotoDeleteCompleted(photoItem, true);
            }

            deleteIndex++;

            #region GA For Photo Transfer Main Funcition
            if (e.Status != TaskCompletedStatus.Ok)
                Trace.WriteLine(String.Format("{0} delete photo {1} fail...,errorCode:{2},ErrorText:{3}", deleteIndex, photo.Title, e.ErrorCode, e.ErrorText));

            // For example, the second of five completions gives 2 * 100 / 5 = 40 percent.
            int percent = (int)(deleteIndex * 100.0f / photoItems.Count);


            DoProgressChanged(sender, percent);

            SimpleDataCollectHelper.CollectExpData("PhotoDelete_Complete",
                              new KeyValuePair<string, string>[]{
                    SimpleDataCollectHelper.GetKeyValuePair("Delete_State", e.Status.ToString()),
                      SimpleDataCollectHelper.GetKeyValuePair("DeleteFailed_Type", e.ErrorText)
                });


            // The platform name prefixes every key and the category of this telemetry event.
            var devicePlatform = GACollectHelper.GetDevicePlatform(this.device);

            Dictionary<string, string> gaDic = new System.Collections.Generic.Dictionary<string, string>();
            gaDic.Add(devicePlatform + "PhotoDelete", null);
            gaDic.Add(devicePlatform + "PhotoDelete_State", e.Status.ToString());

            gaDic.Add(devicePlatform + "PhotoDeleteFailed_Type", e.ErrorText);

            GACollectHelper.CollectDataByThread(devicePlatform + "PhotoTo", gaDic);
            #endregion
        }


        private void DoProgressChanged(object sender, int percent)
        {
            if (OnProgressChanged != null)
                OnProgressChanged(sender, new ProgressChangedEventArgs(percent, null));
        }


        /// <summary>
        /// The type parameters are named PhotoListItem and Boolean but are generic placeholders;
        /// the second parameter is always bool.
        /// </summary>
        public delegate void Action<PhotoListItem, Boolean>(PhotoListItem item, bool success);
        public event Action<PhotoListItem, Boolean> PhotoDeleteCompleted;
    }
}
