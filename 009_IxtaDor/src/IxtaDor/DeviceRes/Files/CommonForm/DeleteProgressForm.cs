/*
 * Modal progress dialog that deletes one of two things on a device: a single folder tree node, or
 * an array of list items. Each path is tried with device.FileManager first and falls back to
 * MtpDeleteFiles.DeleteFile. Every success is recorded in DeletedFiles, and also in
 * DeletedTreeNodes or DeletedListViewItems, so the caller can update its tree, its list and
 * FolderTreeNode.DeleteBuffer afterwards. Execute does the work and reaches the controls only
 * through SafeInvoke. If it finishes without a cancel, it fills the bar and sets DialogResult to
 * OK.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using IxtaDor.DeviceRes.Files.Until;
using ZALRELIN.Device;
using WUL.Ctrls;
using WUL.Ctrls.Update;
using WUL.Localization;

namespace IxtaDor.DeviceRes.Files.CommonForm
{
    public partial class DeleteProgressForm : ProgressForm
    {
        #region Variables

        /// <summary>
        /// Null when the tree-node constructor is used. Execute checks treeNode first and takes the
        /// item path only when treeNode is null.
        /// </summary>
        private readonly DirOrFileItem[] deleteItems;
        private readonly List<DirOrFile> deletedFiles = new List<DirOrFile>();
        private readonly List<FolderTreeNode> deletedTreeNodes = new List<FolderTreeNode>();
        private readonly List<DirOrFileItem> deletedListViewItems = new List<DirOrFileItem>();
        private readonly FolderTreeNode treeNode;

        /// <summary>
        /// Signature used to pass the two progress counts through SafeInvoke.
        /// </summary>
        private delegate void ProgressChangeDelegate(int current, int total);
        #endregion

        #region Properties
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
        public DeleteProgressForm(DirOrFileItem[] items, IMobileDevice device)
        {
            InitializeComponent();
            InitLanguage();
            // One bar step per item, so the 0-based loop index in Execute maps straight to the bar
            // value.
            this.pbProgress.Maximum = items.Length;
            this.device = device;
            this.deleteItems = items;
        }

        public DeleteProgressForm(FolderTreeNode treeNode, IMobileDevice device)
        {
            InitializeComponent();
            InitLanguage();
            this.device = device;
            // The folder path reports no steps along the way; the bar only jumps to this maximum
            // in OnDeleteCompleted.
            this.pbProgress.Maximum = 100;
            this.treeNode = treeNode;
        }

        private void InitLanguage()
        {
            this.btnCancel.Text = ML.GetText("INF_Cancel", "Cancel");
            this.Text = ML.GetText("INF_Deleting", "Deleting...");
        }

        #endregion

        protected override void Execute(object state)
        {
            base.Execute(state);
            if (treeNode != null)
            {
                // The MTP fallback runs only when the FileManager call returns false. The folder
                // is recorded only if one of the two succeeds.
                if (device.FileManager.DeleteDirectory(treeNode.FolderPath, true)||
                    MtpDeleteFiles.DeleteFile(device,treeNode.FolderPath))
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
                    // Checked before each item, so items already deleted stay in the result lists.
                    // Returning here also skips OnDeleteCompleted, so this code leaves
                    // DialogResult unset.
                    if (isCanceled)
                        return;

                    if (item.ItemType == FileItemType.File)
                    {
                        if (device.FileManager.Delete(item.FullPath)||
                            MtpDeleteFiles.DeleteFile(device,item.FullPath))
                        {
                            deletedFiles.Add(new DirOrFile(item.FullPath, false));
                            deletedListViewItems.Add(item);
                        }
                        else
                        {
                            // The hint is shown for each failed file and the loop carries on. A
                            // failed folder delete shows nothing.
                            SafeInvoke(new MethodInvoker(OnDeleteFailedHint));
                        }
                    }
                    else if (item.ItemType == FileItemType.Folder)
                    {
                        if (device.FileManager.DeleteDirectory(item.FullPath, true)||
                            MtpDeleteFiles.DeleteFile(device,item.FullPath))
                        {
                            deletedFiles.Add(new DirOrFile(item.FullPath, true));
                            // A folder item without a tree node still counts as a deleted file and
                            // a deleted list item.
                            if (item.TreeNode != null)
                                deletedTreeNodes.Add(item.TreeNode);
                            deletedListViewItems.Add(item);
                        }
                    }
                    // Reports the 0-based index, so 3 items show 0/3, 1/3 and 2/3.
                    // OnDeleteCompleted then sets the bar to its maximum.
                    SafeInvoke(new ProgressChangeDelegate(OnProgressChanged), i, deleteItems.Length);
                }
            }

            if (isCanceled)
                return;
            SafeInvoke(new MethodInvoker(OnDeleteCompleted));
        }

        #region Private Methods

        private void OnDeleteFailedHint()
        {
            MessageBox.Show(this, ML.GetText("INF_DeleteFilesFailHint", "For the devices run Android 4.4 or above, the files in its external SD card can not be removed."));
        }

        private void OnDeleteCompleted()
        {
            pbProgress.Value = pbProgress.Maximum;
            this.DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// Drops updates queued after a cancel, so the bar does not move once the user has stopped.
        /// </summary>
        private void OnProgressChanged(int currentCount, int totalCount)
        {
            if (isCanceled)
                return;
            pbProgress.Value = currentCount;
            lblProgress.Text = String.Format("{0}/{1}", currentCount, totalCount);
        }

        #endregion
    }
}
