/*
 * Exports a chosen set of device files and folders into a PC folder while a progress dialog shows
 * byte-based progress, and for a cut deletes the device originals afterwards. Execute first walks
 * every item to sum totalSize, then exports item by item. ExportFolder recreates folders on the
 * PC, and ExportFile starts a device read task for each file and blocks on WaitDone. The task's
 * progress and completion callbacks combine exportedSize and currentFileSize into an overall
 * position. The shared isCanceled flag is checked before each item and file, so a failure that
 * sets it, a missing-space check or the Cancel button stops the remaining work.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Diagnostics;
using ZALRELIN.Common;
using ZALRELIN.Device;
using WUL.Localization;


namespace IxtaDor.DeviceRes.Files.CommonForm
{
    /// <summary>
    /// Progress dialog that exports device files and folders to the PC.
    /// </summary>
    public class ExportProgressForm : ProgressForm
    {
        /// <summary>
        /// PC folder that receives the top-level items; ExportFolder creates nested folders beneath
        /// it.
        /// </summary>
        private string destLocation;
        /// <summary>
        /// Byte total of everything to export, filled only by the first pass of Execute before any
        /// file is copied, so progress is measured against a fixed total.
        /// </summary>
        private long totalSize;
        /// <summary>
        /// Bytes of files whose read task has completed, advanced in TaskCompleted; currentFileSize
        /// holds the size of the file being read now.
        /// </summary>
        private long exportedSize;
        private long currentFileSize;
        /// <summary>
        /// Read task for the current file, set by ExportFile and cleared once WaitDone returns.
        /// </summary>
        private IAsyncTask exportTask;
        private List<DirOrFile> dirOrFiles;
        private ExportType exportType;
        private IContainer components;
        private WUL.Ctrls.GButton btnBrowse;
        /// <summary>
        /// Device paths that were exported and then deleted during a cut; a path whose delete call
        /// returns false is not listed.
        /// </summary>
        private List<DirOrFile> cutItems = new List<DirOrFile>();

        /// <summary>
        /// Gets the cut items.
        /// </summary>
        /// <value>
        /// The cut items.
        /// </value>
        public List<DirOrFile> CutItems
        {
            get
            {
                return this.cutItems;
            }
        }


        /// <summary>
        /// Initializes a new instance of the <see cref="ExportProgressForm"/> class.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <param name="destLocation">The dest location.</param>
        /// <param name="dirOrFiles">The dir or files.</param>
        /// <param name="exportType">Type of the export.</param>
        public ExportProgressForm(IMobileDevice device, string destLocation, List<DirOrFile> dirOrFiles, ExportType exportType)
        {
            this.InitializeComponent();

            this.InitLanguage();

            this.destLocation = destLocation;

            this.device = device;

            this.dirOrFiles = dirOrFiles;

            this.exportType = exportType;

            // For a cut, Global.ClipboardSetText is called with a single space before any export
            // begins.
            if (exportType == ExportType.CutToPC)
            {
                Global.ClipboardSetText(" ");
            }
        }

        private void InitLanguage()
        {
            this.btnBrowse.Text = ML.GetText("INF_Complete_Browse", "Open Folder");
            this.btnCancel.Text = ML.GetText("INF_Cancel", "Cancel");
            this.Text = ML.GetText("INF_Export", "Export");
        }

        /// <summary>
        /// Executes the specified task with the specified state.
        /// </summary>
        /// <param name="state">The state.</param>
        protected override void Execute(object state)
        {
            base.Execute(state);

            // The list is walked twice: sizes first, so the second pass, which copies, has a known
            // total for its progress.
            if (this.dirOrFiles != null)
            {
                foreach (DirOrFile item in this.dirOrFiles)
                {
                    if (isCanceled)
                    {
                        return;
                    }


                    if (item.IsFolder)
                    {
                        // Folders are sized recursively on the device, while a file is sized with
                        // a single info query.
                        CountFolderSize(item.Path);
                    }
                    else
                    {
                        IDeviceFileInfo info = device.FileManager.GetFileInfo(item.Path);
                        // If a top-level file's information cannot be read, the whole export is
                        // cancelled before anything is copied, and the dialog closes with Cancel.
                        if (info == null)
                        {
                            Trace.WriteLine("Failed to get file infomation. " + item.Path);
                            SafeInvoke(new MethodInvoker(CancelExport));
                            return;
                        }
                        else
                        {
                            this.totalSize += info.Length;
                        }
                    }
                }

                // Returning on cancel leaves the loop without reaching CloseMe, so Execute doesn't
                // show the completed state.
                foreach (DirOrFile item in this.dirOrFiles)
                {
                   if (isCanceled)
                    {
                        return;
                    }

                    if (item.IsFolder)
                    {
                        this.ExportFolder(item.Path, this.destLocation);

                        // For a cut the device item is deleted after the export call returns, and
                        // its path goes into cutItems only when the delete reports true.
                        if (exportType == ExportType.CutToPC && device.FileManager.DeleteDirectory(item.Path, true))
                        {
                            cutItems.Add(new DirOrFile(item.Path, true));
                        }
                    }
                    else
                    {
                        // Passing -1 makes ExportFile query the device for the size, since the
                        // list entries carry no length.
                        ExportFile(item.Path, -1, destLocation);

                        if (exportType == ExportType.CutToPC && device.FileManager.Delete(item.Path))
                        {
                            cutItems.Add(new DirOrFile(item.Path, false));
                        }

                    }
                }
            }
            //export file over, no need to keep this reference
            this.exportTask = null;
            // Reached only when nothing cancelled the loops; it switches the dialog to its
            // finished state.
            SafeInvoke(new MethodInvoker(this.CloseMe));
        }

        /// <summary>
        /// Adds the length of every file under folder to totalSize, recursing into subfolders. A
        /// failing entry is logged and skipped. A failure to list the folder itself is swallowed,
        /// so that folder adds nothing and the total comes out smaller.
        /// </summary>
        private void CountFolderSize(string folder)
        {
            try
            {
                IDeviceFileInfo[] list = device.FileManager.GetFileAndDirectories(folder);
                if (list.Length == 0)
                {
                    return;
                }

                foreach (IDeviceFileInfo info in list)
                {

                    try
                    {
                        if (isCanceled)
                        {
                            return;
                        }

                        if (info.IsFolder)
                        {
                            // Only subfolders whose Path equals ShortCutPath are descended into.
                            // ExportFolder applies the same test, so the counted and exported
                            // bytes cover the same tree.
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
                    catch (Exception ex)
                    {
                        Loger.WriteLine("CountFolderSize", ex);
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Exports the folder.
        /// </summary>
        /// <param name="folder">The folder.</param>
        /// <param name="destPath">The dest path.</param>
        private void ExportFolder(string folder, string destPath)
        {
            // The PC folder is named after the last segment of the device folder and placed inside
            // destPath. Directory.CreateDirectory also succeeds when the folder already exists,
            // and empty device folders are still created.
            string folderName = Path.Combine(destPath, Global.GetFileName(folder));
            try
            {
                Directory.CreateDirectory(folderName);
                IDeviceFileInfo[] info = device.FileManager.GetFileAndDirectories(folder);
                if (info.Length == 0)
                {
                    return;
                }

                foreach (IDeviceFileInfo item in info)
                {
                    if (isCanceled)
                    {
                        return;
                    }

                    // Files inside a folder pass their listed length, so ExportFile needs no extra
                    // device query for them.
                    if (item.IsFolder)
                    {
                        if (item.Path == item.ShortCutPath)
                        {
                            this.ExportFolder(item.Path, folderName);
                        }
                    }
                    else
                    {
                        ExportFile(item.Path, item.Length, folderName);
                    }
                }
            }
            catch (Exception ex)
            {
                // Any error shows its message and abandons the rest of this folder, but Execute
                // goes on with the next top-level item.
                SafeInvoke(new SetTextDelegate(ShowMessageBox), new object[] { ex.Message });
            }
        }


        /// <summary>
        /// Exports the file.
        /// </summary>
        /// <param name="fileName">The file.</param>
        /// <param name="fileSize">Size of the file. If it equals -1, the file size will be obtained from the device.</param>
        /// <param name="destPath">The dest path.</param>
        private void ExportFile(string fileName, long fileSize, string destPath)
        {
            // Copies one device file into destPath under its own name and blocks until the read
            // task ends. A fileSize of -1 means the size is looked up, and a file whose lookup
            // fails counts as 0 bytes.
            if (this.isCanceled)
            {
                return;
            }

            if (fileSize == -1)
            {
                IDeviceFileInfo fileInfo = device.FileManager.GetFileInfo(fileName);
                currentFileSize = fileInfo != null ? fileInfo.Length : 0;
            }
            else
            {
                currentFileSize = fileSize;
            }

            // Free space is checked for each file against the destination drive's current free
            // space; a shortfall cancels the export and skips this file.
            if (NoAvailableSpace(currentFileSize))
            {
                return;
            }

            exportTask = IFileManagerHelper.ReadFile(device.FileManager, fileName, Path.Combine(destPath, Global.GetFileName(fileName)), TaskCompleted, null);

            exportTask.ProgressChanged += new ProgressChangedEventHandler(task_ProgressChanged);
            // A null task from ReadFile sets isCanceled, so every remaining item is skipped.
            if (this.exportTask != null)
            {
                exportTask.WaitDone();
                this.exportTask = null;
            }
            else
            {
                isCanceled = true;
            }

        }

        /// <summary>
        /// Returns true, after showing a message and cancelling, when the drive holding
        /// destLocation has less free space than fileSize; for example, 500 bytes free against a
        /// 600-byte file gives true. Any exception returns false, and the copy proceeds.
        /// </summary>
        private bool NoAvailableSpace(long fileSize)
        {

            try
            {
                var di = new DriveInfo(Global.GetPathRoot(this.destLocation));
                if (di.AvailableFreeSpace < fileSize)
                {
                    SafeInvoke(new SetTextDelegate(ShowMessageBox), new object[] {ML.GetText("INF_DiskSpace", "No enough disk space") });
                    SafeInvoke(new MethodInvoker(CancelExport));
                    return true;
                }
                return false;
            }
            catch (Exception)
            {
                return false;
            }
        }


        private void ShowMessageBox(string text)
        {
            MessageBox.Show(this, text);
        }

        private delegate void ProgressInvoke(long current, long total);
        private delegate void SetTextDelegate(string text);
        /// <summary>
        /// Maps the current file's percentage onto the whole export. With 300 bytes already
        /// exported, a 200-byte current file at 50% and a totalSize of 1000, the bar is set to 300
        /// + 200 * 50 / 100 = 400 of 1000; the product is computed in long before dividing.
        /// </summary>
        private void task_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            if (isCanceled)
            {
                return;
            }

            if (this.totalSize >= 0)
            {
                UpdateProgress(this.exportedSize + this.currentFileSize * e.ProgressPercentage / 100, this.totalSize, true);
            }
        }

        /// <summary>
        /// Counts the file as done whether or not the read succeeded, so the next file's progress
        /// starts after it. On an error, the error text is shown if there is any, and the export
        /// continues unless the device connection is no longer online, in which case it is
        /// cancelled.
        /// </summary>
        private void TaskCompleted(object sender, SyncCompletedEventArgs e)
        {
            this.exportedSize += this.currentFileSize;
            if (e.Result == SyncResult.Error)
            {
                if (!string.IsNullOrEmpty(e.ErrorText))
                {
                    SafeInvoke(new SetTextDelegate(ShowMessageBox), new object[] { e.ErrorText });
                }
                this.exportTask = null;
                if (!this.device.Connection.IsOnline)
                {
                    this.isCanceled = true;
                    SafeInvoke(new MethodInvoker(CancelExport));
                }
            }
        }

        /// <summary>
        /// Sets the cancel flag the loops check, then closes the dialog with Cancel through
        /// DialogResult.
        /// </summary>
        private void CancelExport()
        {
            isCanceled = true;
            DialogResult = DialogResult.Cancel;
        }

        /// <summary>
        /// For every export type except OpenFile, this puts the dialog in a finished state: the bar
        /// fills, the Browse button appears, and Cancel becomes an OK button that closes with OK.
        /// For OpenFile the dialog closes with OK at once. Exceptions here are ignored.
        /// </summary>
        private void CloseMe()
        {
            try
            {
                if (exportType != ExportType.OpenFile)
                {
                    this.pbProgress.Value = this.pbProgress.Maximum;
                    this.lblProgress.Text = "100%";

                    this.lblTitle.Text = ML.GetText("INF_ExportCompleted", "Export completed!");

                    this.btnBrowse.Show();
                    this.btnCancel.DialogResult = DialogResult.OK;
                    this.btnCancel.Text = ML.GetText("INF_OK", "OK");
                }
                else
                {
	                DialogResult = DialogResult.OK;
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// A single exported item is shown at its own PC path, the destination plus its name;
        /// several items open the destination folder instead.
        /// </summary>
        private void btnBrowse_Click(object sender, EventArgs e)
        {
            if (this.dirOrFiles != null && this.dirOrFiles.Count == 1)
            {
                Global.ExplorerFile( Path.Combine(this.destLocation, Global.GetFileName(this.dirOrFiles[0].Path)));
                return;
            }   
            
            Global.ExplorerFolder(this.destLocation,false);
        }

        /// <summary>
        /// Sets isCanceled so the export loops and the progress handler stop, and cancels gl if one
        /// is set, before running CloseMe.
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.isCanceled = true;
            if (gl != null)
            {
                gl.Cancel();
            }
            CloseMe();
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
        /// Adjusts the layout inherited from ProgressForm. btnCancel starts with DialogResult None,
        /// so a click only runs btnCancel_Click, and btnBrowse stays hidden until CloseMe shows it.
        /// </summary>
        private void InitializeComponent()
        {
            this.btnBrowse = new WUL.Ctrls.GButton();
            this.SuspendLayout();
            // 
            // pbProgress
            // 
            this.pbProgress.Size = new Size(434, 16);
            // 
            // lblTitle
            // 
            this.lblTitle.Size = new Size(362, 16);
            // 
            // lblProgress
            // 
            this.lblProgress.Location = new Point(358, 18);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = DialogResult.None;
            this.btnCancel.Location = new Point(355, 74);
            this.btnCancel.Size = new Size(90, 32);
            this.btnCancel.Click += new EventHandler(this.btnCancel_Click);
            // 
            // btnBrowse
            // 
            this.btnBrowse.Location = new Point(236, 74);
            this.btnBrowse.Name = "btnBrowse";
            this.btnBrowse.Size = new Size(113, 32);
            this.btnBrowse.TabIndex = 2;
            this.btnBrowse.Text = "Open Folder";
            this.btnBrowse.Visible = false;
            this.btnBrowse.Click += new EventHandler(this.btnBrowse_Click);
            // 
            // ExportProgressForm
            // 
            this.AutoScaleDimensions = new SizeF(7F, 14F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(457, 118);
            this.GControls.Add(this.btnBrowse);
            this.Name = "ExportProgressForm";
            this.Text = "ExportProgressForm";
            this.ResumeLayout(false);
        }
    }
}
