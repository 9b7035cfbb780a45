/*
 * Background task that deletes either one folder tree node or an array of list items on a device.
 * It uses the same FileManager-then-MtpDeleteFiles fallback per path and fills the same three
 * result lists as the delete dialog. Before each item, OnWork sets StatusText, which raises
 * StatusTextChangedEvent, and it reports integer percentages through OnProgress. A failed file
 * delete shows an error box through FilesMainPage.Instance.SafeInvoke and sets IsCancelled, so the
 * loop stops at the next item. OnWork ends by returning base.OnWork.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using IxtaDor.DeviceRes.Files.Until;
using ZALRELIN.Device;
using WUL.Ctrls;
using WUL.Localization;

namespace IxtaDor.DeviceRes.Files
{
    public class DeleteFileTask : AsyncTask
    {
        #region Variables

        private readonly DirOrFileItem[] deleteItems;
        private readonly List<DirOrFile> deletedFiles = new List<DirOrFile>();
        private readonly List<FolderTreeNode> deletedTreeNodes = new List<FolderTreeNode>();
        private readonly List<DirOrFileItem> deletedListViewItems = new List<DirOrFileItem>();
        private readonly FolderTreeNode treeNode;
        private readonly IMobileDevice device;
        /// <summary>
        /// Readonly and set only by the item-array constructor; it stays 0 with the tree-node
        /// constructor.
        /// </summary>
        private readonly int totalCount = 0;
        /// <summary>
        /// Running sum of FileSize over the items the loop has reached.
        /// </summary>
        private long totalSize = 0;
        private delegate void ProgressChangeDelegate(int current, int total);
        private string statusText;
        public event IxtaDor.DeviceRes.MediaCommon.StatusChangedEventHandler StatusTextChangedEvent;
        #endregion
        #region Properties
        /// <summary>
        /// The setter raises StatusTextChangedEvent on every assignment, even when the text is
        /// unchanged.
        /// </summary>
        public string StatusText
        {
            get
            {
                return statusText;
            }
            set
            {
                statusText = value;
                if (StatusTextChangedEvent != null)
                    StatusTextChangedEvent(value);
            }
        }

        /// <summary>
        /// Get SelectedItems Count
        /// </summary>
        public int TotalCount
        {
            get { return totalCount; }
        }

        public long TotalSize
        {
            get { return totalSize; }
        }

        public List<DirOrFile> DeletedFiles
        {
            get { return deletedFiles; }
        }

        public List<FolderTreeNode> DeletedTreeNodes
        {
            get { return deletedTreeNodes; }
        }

        public List<DirOrFileItem> DeletedListViewItems
        {
            get { return deletedListViewItems; }
        }
        #endregion

        #region contructors and destructors
        public DeleteFileTask(DirOrFileItem[] items, IMobileDevice device)
        {
            this.device = device;
            this.deleteItems = items;
            this.totalCount = items.Length;
        }

        public DeleteFileTask(FolderTreeNode treeNode, IMobileDevice device)
        {
            this.device = device;
            this.treeNode = treeNode;
        }
        #endregion

        protected override bool OnWork(object workUserState)
        {
            if (this.treeNode != null)
            {
                if (device.FileManager.DeleteDirectory(treeNode.FolderPath, true) ||
                    MtpDeleteFiles.DeleteFile(device, treeNode.FolderPath))
                {
                    deletedFiles.Add(new DirOrFile(treeNode.FolderPath, true));
                    deletedTreeNodes.Add(treeNode);
                }
            }
            else if (deleteItems != null)
            {

                for (int i = 0; i < deleteItems.Length; i++)
                {
                    DirOrFileItem item = deleteItems[i];
                    // Added before the cancel check, so the item at which the loop breaks is
                    // counted too.
                    this.totalSize += item.FileSize;
                    if (IsCancelled)
                        break;

                    // 1-based counter; for example, the second of five items shows "Delete files
                    // 2/5".
                    StatusText = string.Format("Delete files {0}/{1}",i+1, deleteItems.Length);
                    if (item.ItemType == FileItemType.File)
                    {
                        if (device.FileManager.Delete(item.FullPath) ||
                            MtpDeleteFiles.DeleteFile(device, item.FullPath))
                        {
                            deletedFiles.Add(new DirOrFile(item.FullPath, false));
                            deletedListViewItems.Add(item);
                        }
                        else
                        {
                            // The message depends only on the platform; in both cases the task is
                            // cancelled afterwards.
                            if (device.DeviceInfo.OSPlatform == MobilePlatformID.Android)
                            {
                                FilesMainPage.Instance.SafeInvoke(delegate()
                                {
                                    MsgBox.ShowError(ML.GetText("INF_DeleteFilesFailHint", "For the devices run Android 4.4 or above, the files in its external SD card can not be removed."));
                                });
                            }
                            else
                            {
                                FilesMainPage.Instance.SafeInvoke(delegate()
                                {
                                    MsgBox.ShowError(ML.GetText("INF_DeleteFilesFail", "The files cant not be removed."));
                                });
                            }
                            // Stops the loop at the next IsCancelled check, so items after the
                            // failing file are left alone. The OnProgressChanged call later in
                            // this pass also returns early.
                            IsCancelled = true;
                        }
                    }
                    else if (item.ItemType == FileItemType.Folder)
                    {
                        // A folder that neither path can delete is skipped with no message and no
                        // cancel.
                        if (device.FileManager.DeleteDirectory(item.FullPath, true) ||
                            MtpDeleteFiles.DeleteFile(device, item.FullPath))
                        {
                            deletedFiles.Add(new DirOrFile(item.FullPath, true));
                            if (item.TreeNode != null)
                                deletedTreeNodes.Add(item.TreeNode);
                            deletedListViewItems.Add(item);
                        }
                    }
                    // The total passed is one more than the item count, so the loop's own reports
                    // stay below 100. With 3 items the percentages are 25, 50 and 75.
                    OnProgressChanged((i + 1), (deleteItems.Length + 1));
                }
            }
            return base.OnWork(workUserState);
        }

        #region Private Methods

        /// <summary>
        /// Integer division truncates: 2 of 7 gives 28. Nothing is reported once the task is
        /// cancelled.
        /// </summary>
        private void OnProgressChanged(int currentCount, int totalCount)
        {
            if (IsCancelled)
                return;
            int prec = currentCount * 100 / totalCount;
            OnProgress(prec);
        }

        #endregion
    }
}
