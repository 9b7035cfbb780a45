/*
 * Copies or moves items that are already on the device into a device folder, with byte-based
 * progress. Each entry of sourceFiles pairs a FileCopyData for the source with a name whose last
 * segment becomes the destination name. Execute sums sizes first; then MoveFolder rebuilds folders
 * at the destination, and MoveFile hands each file to the device file manager's MoveFile, passing
 * isFileCopy and blocking on WaitDone. Top-level items that succeed are recorded as matching pairs
 * in MovedFiles and MovedOriginFiles. For a cut, source folders are deleted afterwards and their
 * tree nodes collected in CutSucceedTreeNodes.
 */
using System.Collections.Generic;
using System.IO;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Threading;
using ZALRELIN.Device;
using WUL.Localization;

namespace IxtaDor.DeviceRes.Files.CommonForm
{
    public class MoveProgressForm : ProgressForm
    {
        /// <summary>
        /// Gets a value indicating whether [a folder already copied to the device successfully].
        /// </summary>
        /// <value>
        /// <c>true</c> if a folder has been created at the destination; otherwise, <c>false</c>.
        /// </value>
        public bool FolderPasted { get; private set; }
        /// <summary>
        /// Source records, always added together with movedFiles, so both lists have equal length
        /// and matching order.
        /// </summary>
        List<FileInfoBufferData> movedOriginFiles = new List<FileInfoBufferData>();
        /// <summary>
        /// Destination records, with paths of the form destPath + "/" + the new name.
        /// </summary>
        List<FileInfoBufferData> movedFiles = new List<FileInfoBufferData>();

        /// <summary>
        /// Gets the moved origin files.
        /// </summary>
        /// <value>
        /// The moved origin files.
        /// </value>
        public List<FileInfoBufferData> MovedOriginFiles
        {
            get
            {
                return this.movedOriginFiles;
            }
        }

        /// <summary>
        /// Gets the moved files.
        /// </summary>
        /// <value>
        /// The moved files.
        /// </value>
        public List<FileInfoBufferData> MovedFiles
        {
            get
            {
                return this.movedFiles;
            }
        }

        private string destPath;
        /// <summary>
        /// Fixed by CountFilesSize before any transfer; movedSize grows by each finished file, and
        /// currentFileSize holds the file in flight.
        /// </summary>
        private long totalSize;
        private long movedSize;
        private long currentFileSize;
        private bool folderCreated;
        private bool isFileCopy;
        /// <summary>
        /// Ensures the missing-source warning appears at most once per dialog.
        /// </summary>
        private bool isFileNotExistsPoped;
        /// <summary>
        /// Each key is the source entry; its value supplies the destination name.
        /// </summary>
        private Dictionary<FileCopyData, string> sourceFiles;
        /// <summary>
        /// Tree nodes of the items being cut, searched by AddCutSucceedTreeNode.
        /// </summary>
        private List<FolderTreeNode> cutTreeNodes;
        private List<FolderTreeNode> cutSucceedTreeNodes;
        private IContainer components;

        /// <summary>
        /// Gets the cut succeed tree nodes.
        /// </summary>
        /// <value>
        /// The cut succeed tree nodes.
        /// </value>
        public List<FolderTreeNode> CutSucceedTreeNodes
        {
            get
            {
                return cutSucceedTreeNodes;
            }
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="MoveProgressForm"/> class.
        /// </summary>
        /// <param name="sourceFiles">The source files.</param>
        /// <param name="destPath">The dest path.</param>
        /// <param name="device">The device.</param>
        public MoveProgressForm(Dictionary<FileCopyData, string> sourceFiles, string destPath, IMobileDevice device, List<FolderTreeNode> cutTreeNodes, bool isFileCopy)
        {
            this.InitializeComponent();
            InitLanguage();
            this.device = device;
            this.sourceFiles = sourceFiles;
            this.destPath = destPath;
            this.isFileCopy = isFileCopy;
            this.cutTreeNodes = cutTreeNodes;
            // For a cut, the success list is created, and the caption and title get the localized
            // copying text. For a copy, cutSucceedTreeNodes stays null, so CutSucceedTreeNodes
            // returns null.
            if (!isFileCopy)
            {
                cutSucceedTreeNodes = new List<FolderTreeNode>();
                this.Text = this.lblTitle.Text = ML.GetText("INF_CopyingFile", "Copying files...");
            }
        }

        private void InitLanguage()
        {
            this.btnCancel.Text = ML.GetText("INF_Cancel", "Cancel");
        }
        /// <summary>
        /// Executes the specified task with the specified state.
        /// </summary>
        /// <param name="state">The state.</param>
        protected override void Execute(object state)
        {
            base.Execute(state);

            if (this.sourceFiles != null)
            {
                // Sizes are summed first, so progress has a fixed total.
                CountFilesSize(this.sourceFiles);

                foreach (KeyValuePair<FileCopyData, string> item in this.sourceFiles)
                {
                    if (isCanceled)
                    {
                        return;
                    }
                    // Reset for each item, so the record step reflects only this folder.
                    this.folderCreated = false;

                    if (item.Key.IsDirectory)
                    {
                        this.MoveFolder(item.Key.Path, item.Value, destPath);

                        //创建过才证明存储空间足够，即是选择部分文件夹的情况下
                        if (folderCreated)
                        {
                            string srcFileName = Global.GetFileName( item.Value);
                            movedFiles.Add(new FileInfoBufferData(item.Key, destPath + "/" + srcFileName, srcFileName));
                            movedOriginFiles.Add(new FileInfoBufferData(item.Key, item.Key.Path, item.Key.Name));
                        }

                        // For a cut, the source folder is deleted on the device after MoveFolder
                        // returns, and its tree node is recorded only when the delete reports
                        // true.
                        if (!isFileCopy && device.FileManager.DeleteDirectory(item.Key.Path, true))
                        {
                            AddCutSucceedTreeNode(item.Key.Path);
                        }
                    }
                    else
                    {
                        // Files are recorded only when MoveFile reports success; no separate
                        // delete or tree-node step happens here for files.
                        if (MoveFile(item.Key, item.Value, destPath))
                        {
                            string srcFileName = Global.GetFileName(item.Value);
                            movedFiles.Add(new FileInfoBufferData(item.Key, destPath + "/" + srcFileName, srcFileName));
                            movedOriginFiles.Add(new FileInfoBufferData(item.Key, item.Key.Path, item.Key.Name));
                        }
                    }
                }
            }
            // A cancelled run returns without CloseMe.
            if (isCanceled)
            {
                return;
            }

            this.gl = null;
            SafeInvoke(new MethodInvoker(CloseMe));
        }

        /// <summary>
        /// Adds the cut succeed tree node.
        /// </summary>
        /// <param name="fullPath">The full path.</param>
        private void AddCutSucceedTreeNode(string fullPath)
        {
            // Adds the first cut tree node whose FolderPath matches fullPath, ignoring case; does
            // nothing when either list is null, as in a copy.
            if (cutTreeNodes != null && cutSucceedTreeNodes != null)
            {
                for (int i = 0; i < cutTreeNodes.Count; i++)
                {
                    FolderTreeNode node = cutTreeNodes[i];
                    if (string.Compare(fullPath, node.FolderPath, true) == 0)
                    {
                        cutSucceedTreeNodes.Add(node);
                        break;
                    }
                }
            }
        }
        /// <summary>
        /// Sums file lengths under a device folder recursively, descending only into subfolders
        /// whose Path equals ShortCutPath.
        /// </summary>
        private void CountFolderSize(string folder)
        {
            IDeviceFileInfo[] list = device.FileManager.GetFileAndDirectories(folder);
            if (list.Length == 0)
            {
                return;
            }
            foreach (IDeviceFileInfo info in list)
            {
                if (info.IsFolder)
                {
                    if (info.Path == info.ShortCutPath)
                    {
                        this.CountFolderSize(info.Path);
                    }
                
                }
                else
                {
                    this.totalSize += info.Length;
                }
            }
        }

        /// <summary>
        /// Counts the size of the file.
        /// </summary>
        /// <param name="files">The file.</param>
        private void CountFilesSize(Dictionary<FileCopyData, string> files)
        {
            // Top-level files use the size stored in their FileCopyData without asking the device;
            // folders are measured on the device.
            foreach (KeyValuePair<FileCopyData, string> item in files)
            {
                if (item.Key.IsDirectory)
                {
                    this.CountFolderSize(item.Key.Path);
                }
                else
                {
                    this.totalSize += item.Key.FileSize;
                }
            }
        }


        /// <summary>
        /// Moves the folder.
        /// </summary>
        /// <param name="sourceDir">The source dir.</param>
        /// <param name="destDir">The dest dir.</param>
        private void MoveFolder(string sourceDir, string newDirName, string destDir)
        {
            // Lists the source before creating the destination folder, which is named after the
            // last segment of newDirName and placed under destDir. Subfolders recurse with their
            // own path as the name, so they keep their names; a failed CreateDirectory cancels the
            // whole run.
            IDeviceFileInfo[] list = device.FileManager.GetFileAndDirectories(sourceDir);
            string dir = destDir + "/" + Global.GetFileName(newDirName);

            if (device.FileManager.CreateDirectory(dir))
            {
                folderCreated = true;
                this.FolderPasted = true;
                foreach (IDeviceFileInfo info in list)
                {
                    if (isCanceled)
                    {
                        return;
                    }
                    if (info.IsFolder)
                    {
                        if (isCanceled)
                        {
                            return;
                        }
                        MoveFolder(info.Path, info.Path, dir);
                    }
                    else
                    {
                        // Nested files get a FileCopyData built from the listing, so their length
                        // feeds currentFileSize; MoveFile's result is not checked here.
                        MoveFile(new FileCopyData(info.Name, info.Path, info.Length, info.LastWriteTime, false), info.Path, dir);
                    }
                }
            }
            else
            {
                this.isCanceled = true;
            }
        }

        /// <summary>
        /// Moves the file.
        /// </summary>
        /// <param name="sourceFile">The source file.</param>
        /// <param name="destDir">The dest dir.</param>
        private bool MoveFile(FileCopyData sourceFile, string newName, string destDir)
        {
            // Transfers one device file to destDir under the last segment of newName, passing
            // isFileCopy to the device call, and blocks on WaitDone. Returns true only if WaitDone
            // succeeded and the run was not cancelled.
            if (isCanceled)
            {
                return false;
            }

            // A missing source shows the warning once, but the transfer is still attempted.
            if (!isFileNotExistsPoped && !device.FileManager.Exists(sourceFile.Path))
            {
                isFileNotExistsPoped = true;
                SafeInvoke(new WaitCallback(ShowMessageBox), new object[] { ML.GetText("INF_CannotCopyFile", "Cannot copy file: Cannot read from the source file or disk.") });
            }

            currentFileSize = sourceFile.FileSize;
            gl = device.FileManager.MoveFile(sourceFile.Path, destDir + "/" + Global.GetFileName(newName), isFileCopy, TaskCompleted, null);
            gl.ProgressChanged += new ProgressChangedEventHandler(task_ProgressChanged);
            bool result = gl.WaitDone();

          
          
            gl = null;

            return result && !isCanceled;
        }

        private delegate void ProgressInvoke(long current, long total);
        private void task_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            if (isCanceled)
            {
                return;
            }

            // A zero total reports nothing, for example when every source is an empty file.
            // Otherwise, with 200 bytes moved and a 100-byte file at 40%, it reports 200 + 100 *
            // 40 / 100 = 240.
            if (this.totalSize > 0)
            {
                UpdateProgress(this.movedSize + this.currentFileSize * e.ProgressPercentage / 100, this.totalSize, true);
            }

        }

        private void TaskCompleted(object sender, SyncCompletedEventArgs e)
        {
            // Counts the finished file's bytes whatever the result. ErrorCode 11 shows the
            // no-space message and cancels; other errors are not reported.
            this.movedSize += this.currentFileSize;
            if (e.Result == SyncResult.Error && e.ErrorCode == 11)
            {
                SafeInvoke(new WaitCallback(ShowMessageBox), new object[] { ML.GetText("INF_No_MemorySpace", "No enough space") });
                this.isCanceled = true;
                this.SafeInvoke(new MethodInvoker(CancelMove));
            }
        }

        /// <summary>
        /// Closes with Cancel; its caller sets isCanceled first.
        /// </summary>
        private void CancelMove()
        {
            DialogResult = DialogResult.Cancel;
        }

        private delegate void SetTextDelegate(string text, bool ask);
        /// <summary>
        /// Takes object so it fits WaitCallback; a null text shows nothing.
        /// </summary>
        private void ShowMessageBox(object text)
        {
            if (text != null)
            {
                MessageBox.Show(this, text.ToString());
            }
        }

        /// <summary>
        /// Closes with OK after a run that was not cancelled.
        /// </summary>
        private void CloseMe()
        {
            DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Repositions btnCancel and sizes the dialog; the other controls come from ProgressForm.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new Point(317, 70);
            this.btnCancel.Size = new Size(90, 32);
            // 
            // MoveProgressForm
            // 
            this.AutoScaleDimensions = new SizeF(7F, 14F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(419, 114);
            this.Name = "MoveProgressForm";
            this.Text = "MoveProgressForm";
            this.ResumeLayout(false);
        }
    }
}
