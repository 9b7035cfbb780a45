/*
 * Imports PC files and folders into a device folder while a progress dialog tracks bytes, and
 * deletes the PC originals afterwards when the clipboard marked the paste as a cut. Execute sums
 * all source sizes through CountFilesSize, then handles each source path. ImportFolder rebuilds
 * folders on the device and calls ImportFile for each file inside. ImportFile starts a device put
 * task in gl and blocks on WaitDone, while task_ProgressChanged and TaskCompleted update
 * importedSize and currentFileSize. Top-level items that reach the device are recorded in
 * ImportedFiles, and once the shared isCanceled flag is set, every loop stops.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Data;
using System.Threading;
using System.Windows.Forms;
using ZALRELIN.Device;
using WUL.Localization;


namespace IxtaDor.DeviceRes.Files.CommonForm
{
    public class ImportProgressForm : ProgressForm
    {
        /// <summary>
        /// Gets a value indicating whether a folder has been created on the device during the import.
        /// </summary>
        /// <value>
        /// <c>true</c> if [folder imported]; otherwise, <c>false</c>.
        /// </value>
        public bool FolderImported { get; private set; }
        /// <summary>
        /// Byte total of all sources, computed before the first file is sent; importedSize grows by
        /// each finished file, and currentFileSize holds the file in flight.
        /// </summary>
        private long totalSize;
        private long importedSize;
        private long currentFileSize;
        private string[] sourceFiles;
        private string destPath;
        /// <summary>
        /// Set when the clipboard paste was a cut; Execute then deletes each PC source after
        /// handling it.
        /// </summary>
        private bool isFileCutFromPC;
        /// <summary>
        /// Reset for each top-level item and set once ImportFolder creates any device folder for
        /// it; FolderImported, by contrast, stays true for the rest of the run.
        /// </summary>
        private bool folderCreated;
        private IContainer components;
        /// <summary>
        /// One entry per top-level item that reached the device, holding its name and the device
        /// path destPath + "/" + name.
        /// </summary>
        private List<FileInfoBufferData> importedFiles = new List<FileInfoBufferData>();

        /// <summary>
        /// Initializes a new instance of the <see cref="ImportProgressForm"/> class.
        /// </summary>
        /// <param name="sourceFiles">The source files.</param>
        /// <param name="destPath">The dest path.</param>
        /// <param name="device">The device.</param>
        public ImportProgressForm(string[] sourceFiles, string destPath, IMobileDevice device)
            : this(sourceFiles, destPath, device, false)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ImportProgressForm"/> class.
        /// </summary>
        /// <param name="sourceFiles">The source files.</param>
        /// <param name="destPath">The dest path.</param>
        /// <param name="device">The device.</param>
        /// <param name="isClipboardPaste">true,the current opterator is paste from clipboard,otherwide, is drag-drop; Remind-the clipboardoperate cause cut or copy files and folders form PC to the device.</param>
        public ImportProgressForm(string[] sourceFiles, string destPath, IMobileDevice device, bool isClipboardPaste)
        {
            this.InitializeComponent();

            this.InitLanguage();

            this.device = device;
            this.sourceFiles = sourceFiles;
            this.destPath = destPath;

          
           

            // The first byte of the clipboard's "Preferred DropEffect" data is tested for the
            // value 2. When that value is present, the paste counts as a cut and
            // Global.ClipboardSetText is called with a single space. Imports made without
            // isClipboardPaste skip this and never delete their sources.
            if (isClipboardPaste)
            {
                using (MemoryStream stream = (MemoryStream)Clipboard.GetData("Preferred DropEffect"))
                {
                    if (stream != null && (((int)stream.ReadByte()) & 2) == 2)
                    {
                        this.isFileCutFromPC = true;
                        Global.ClipboardSetText(" ");
                    }
                }
            }
            this.lblTitle.Text = ML.GetText("INF_FileImport", "Copying File to Phone...");
        }

        private void InitLanguage()
        {
            this.btnCancel.Text = ML.GetText("INF_Cancel", "Cancel");
        }

        /// <summary>
        /// Gets the imported files.
        /// </summary>
        /// <value>
        /// The imported files.
        /// </value>
        public List<FileInfoBufferData> ImportedFiles
        {
            get
            {
                return this.importedFiles;
            }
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
                // Sizes are summed before any transfer, so progress has a fixed total.
                CountFilesSize(this.sourceFiles);

                foreach (string item in this.sourceFiles)
                {
                    if (isCanceled)
                    {
                        return;
                    }

                    // Cleared for each item, so the record step below reflects only this folder.
                    this.folderCreated = false;

                    if (Directory.Exists(item))
                    {
                        this.ImportFolder(item, destPath);

                        //创建过才证明存储空间足够，即是选择部分文件夹的情况下
                        if (folderCreated)
                        {
                            string srcFileName = Global.GetFileName(item);
                            importedFiles.Add(new FileInfoBufferData(srcFileName, destPath + "/" + srcFileName, null));
                        }
                        // For a cut, the PC folder and its contents are deleted after ImportFolder
                        // returns; a delete failure is only traced.
                        if (this.isFileCutFromPC)
                        {
                            try
                            {
                                Directory.Delete(item, true);
                            }
                            catch (Exception ex)
                            {
                                Trace.WriteLine(ex.Message);
                            }
                        }
                    }
                    else
                    {
                        // A file is recorded, and for a cut deleted from the PC, only when
                        // ImportFile reports success; a failed PC delete is ignored.
                        if (ImportFile(item, destPath))
                        {
                            string srcFileName = Global.GetFileName(item);
                            importedFiles.Add(new FileInfoBufferData(new FileInfo(item), destPath + "/" + srcFileName));
                            if (this.isFileCutFromPC)
                            {
                                try
                                {
                                    File.Delete(item);
                                }
                                catch (Exception)
                                {
                                }
                            }
                        }
                    }
                }
            }
            // A cancelled run returns here without CloseMe, leaving any DialogResult set by a
            // cancelling path.
            if (isCanceled)
            {
                return;
            }

            gl = null;
            this.SafeInvoke(new MethodInvoker(this.CloseMe));
        }

        /// <summary>
        /// Counts the size of the file.
        /// </summary>
        /// <param name="files">The file.</param>
        private void CountFilesSize(string[] files)
        {
            // Sums the files and folders named in files and ignores paths that are neither. Any
            // exception ends the count early and leaves totalSize partial.
            try
            {
                foreach (string item in files)
                {
                    if (isCanceled)
                    {
                        return;
                    }

                    if (Directory.Exists(item))
                    {
                        this.CountFolderSize(item);
                    }
                    else if (File.Exists(item))
                    {
                        FileInfo info = new FileInfo(item);
                        this.totalSize += info.Length;
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Counts the size of the folder.
        /// </summary>
        /// <param name="folder">The folder.</param>
        private void CountFolderSize(string folder)
        {
            // Adds the sizes of the folder's files first, then recurses into subfolders.
            // Directory.GetFiles returns full paths, so Path.Combine with a rooted second part
            // yields item unchanged.
            string[] dirs = Directory.GetDirectories(folder);

            string[] fileNames = Directory.GetFiles(folder);
            foreach (string item in fileNames)
            {
                if (isCanceled)
                {
                    return;
                }
                FileInfo info = new FileInfo(Path.Combine(folder, item));
                this.totalSize += info.Length;
            }

            if (dirs.Length == 0 || isCanceled)
            {
                return;
            }

            foreach (string item in dirs)
            {
                if (isCanceled)
                {
                    return;
                }
                this.CountFolderSize(item);
            }
        }

        /// <summary>
        /// Imports the folder.
        /// </summary>
        /// <param name="sourceDir">The source dir.</param>
        /// <param name="destDir">The dest dir.</param>
        private void ImportFolder(string sourceDir, string destDir)
        {
            // Both listings are read from the PC before the device folder is created; the device
            // folder is destDir + "/" + the source folder's name.
            string[] dirs = Directory.GetDirectories(sourceDir);
            string[] fileNames = Directory.GetFiles(sourceDir);

            string dir = destDir + "/" + Global.GetFileName(sourceDir);

            // A failed CreateDirectory cancels the whole import, so later items are skipped too.
            if (device.FileManager.CreateDirectory(dir))
            {
                this.FolderImported = true;
                folderCreated = true;
                // Files go first, then subfolders, each nested under the new device folder.
                foreach (string item in fileNames)
                {
                    if (isCanceled)
                    {
                        return;
                    }
                    // The boolean result is not checked here, so a file that fails inside a folder
                    // does not stop the rest of that folder.
                    this.ImportFile(item, dir);
                }

                if (dirs.Length == 0 || isCanceled)
                {
                    return;
                }

                foreach (string item in dirs)
                {
                    if (isCanceled)
                    {
                        return;
                    }
                    this.ImportFolder(item, dir);
                }
            }
            else
            {
                this.isCanceled = true;
            }
        }

        /// <summary>
        /// Imports the file.
        /// </summary>
        /// <param name="sourceFile">The source file.</param>
        /// <param name="destDir">The dest dir.</param>
        private bool ImportFile(string sourceFile, string destDir)
        {
            // Sends one PC file to destDir on the device under its own name and blocks until the
            // put task ends. It returns true only when WaitDone reports success and nothing has
            // cancelled the import; a null task returns false without cancelling, so the caller
            // moves on.
            if (isCanceled)
            {
                return false;
            }

            try
            {
                IFileInfo fileInfo = FileProvider.FromFile(sourceFile);
                currentFileSize = fileInfo.Length;
                // The destination path is built with the device file manager's own Path.Combine,
                // not System.IO.
                this.gl = device.FileManager.PutFile(device.FileManager.Path.Combine(destDir, fileInfo.Name), fileInfo, TaskCompleted, null);

                bool result = false;
                if (this.gl != null)
                {
                    this.gl.ProgressChanged += new ProgressChangedEventHandler(task_ProgressChanged);
                    result = this.gl.WaitDone();
                }

                this.gl = null;
                return result && !isCanceled;
            }
            catch (Exception ex)
            {
                // Any exception shows its message, sets the cancel flag and closes the dialog with
                // Cancel; the method then returns false.
                SafeInvoke(new WaitCallback(ShowMessageBox), new object[] { ex.Message });
                isCanceled = true;
                SafeInvoke(new MethodInvoker(CancelImport));
            }
            return !isCanceled;
        }

        /// <summary>
        /// Handles the ProgressChanged event of the task control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.ComponentModel.ProgressChangedEventArgs"/> instance containing the event data.</param>
        private void task_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // Scales the current file's percentage into overall bytes and passes it to
            // UpdateProgress through SafeInvoke. With 1000 bytes imported and a 400-byte file at
            // 25%, it reports 1000 + 400 * 25 / 100 = 1100 against totalSize.
            if (isCanceled)
            {
                return;
            }

            if (this.totalSize >= 0)
            {
                SafeInvoke(new ProgressInvoke(UpdateProgress), new object[] { this.importedSize + this.currentFileSize * e.ProgressPercentage / 100, this.totalSize });
            }
        }

        private void TaskCompleted(object sender, SyncCompletedEventArgs e)
        {
            // The finished file's bytes are counted whether or not it succeeded.
            this.importedSize += this.currentFileSize;
            // The negated condition equals Result == Error && ErrorCode == 2; that case shows the
            // no-space message and cancels the import. ErrorCode 3 only shows the file-too-large
            // message, and the import continues.
            if (!(e.Result != SyncResult.Error || e.ErrorCode != 2))
            {
                SafeInvoke(new WaitCallback(ShowMessageBox), new object[] { ML.GetText("INF_No_MemorySpace", "No enough space") });
                this.isCanceled = true;
                this.SafeInvoke(new MethodInvoker(CancelImport));
            }
            else if (e.Result == SyncResult.Error && e.ErrorCode == 3)
            {
                SafeInvoke(new WaitCallback(ShowMessageBox), new object[] { ML.GetText("INF_Failed_FileTooLarge", "File too large, The phone supports files smaller than 2GB only.") });
            }
        }

        /// <summary>
        /// Takes object so it fits WaitCallback for SafeInvoke; a null text shows nothing.
        /// </summary>
        private void ShowMessageBox(object text)
        {
            if (text != null)
            {
                MessageBox.Show(this, text.ToString());
            }
        }

        /// <summary>
        /// Closes the dialog with Cancel; every caller in this class sets isCanceled before calling
        /// it.
        /// </summary>
        private void CancelImport()
        {
            DialogResult = DialogResult.Cancel;
        }

        /// <summary>
        /// Closes the dialog with OK; any exception from setting DialogResult is ignored.
        /// </summary>
        private void CloseMe()
        {
            try
            {
                DialogResult = DialogResult.OK;
            }
            catch
            {
            }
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
        /// Only repositions btnCancel and sizes the dialog; the other controls come from
        /// ProgressForm.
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
            // ImportProgressForm
            // 
            this.AutoScaleDimensions = new SizeF(7F, 14F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(419, 112);
            this.Name = "ImportProgressForm";
            this.Text = "ImportProgressForm";
            this.ResumeLayout(false);
        }
    }
}
