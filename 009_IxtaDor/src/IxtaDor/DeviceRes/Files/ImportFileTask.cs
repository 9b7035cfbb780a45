/*
 * Copies files and folders from the PC into a device folder as a background task, and deletes the
 * PC originals when the clipboard marked them as cut. OnWork first adds up the size of every
 * source and compares it with the free space of the storage that holds destPath; if that is too
 * small, it stops with a message. It then imports each source, using ImportFolder for folders and
 * ImportFile for each file. ImportFile sets currentFileSize and blocks on the device's PutFile
 * task, whose callbacks turn per-file percentages into overall progress and may cancel the task.
 * Each imported top-level item is recorded in ImportedFiles.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;
using ZALRELIN.Common;
using ZALRELIN.Device;
using WUL.Ctrls;
using WUL.Localization;
using IxtaDor.DeviceRes.MediaCommon;
using System.Diagnostics;

namespace IxtaDor.DeviceRes.Files
{
    public class ImportFileTask : AsyncTask
    {
        protected IMobileDevice device;

        public event IxtaDor.DeviceRes.MediaCommon.StatusChangedEventHandler StatusTextChangedEvent;

        private long totalSize;
        private int totalCount;
        private long importedSize;
        private long currentFileSize;
        private string[] sourceFiles;
        private string destPath;
        /// <summary>
        /// Set only in the constructor from the clipboard's drop effect. When true, each source is
        /// deleted from the PC after its import.
        /// </summary>
        private bool isFileCutFromPC;

        /// <summary>
        /// Reset before each top-level source and set by ImportFolder when it creates a device
        /// folder, so OnWork knows whether to record that folder.
        /// </summary>
        private bool folderCreated;
        private List<FileInfoBufferData> importedFiles = new List<FileInfoBufferData>();

        private string statusText;
        public ImportFileTask(string[] sourceFiles, string destPath, IMobileDevice device, bool isClipboardPaste)
        {
            this.device = device;
            this.sourceFiles = sourceFiles;
            this.destPath = destPath;

            this.totalCount = sourceFiles.Length;
            if (isClipboardPaste)
            {
                // The first byte of the shell's Preferred DropEffect data has the move bit 0x02
                // set when the files were cut rather than copied.
                var memoryStream = Clipboard.GetData("Preferred DropEffect");
                if (memoryStream != null)
                {
                    using (MemoryStream stream = (MemoryStream)memoryStream)
                    {
                        if (stream != null && (stream.ReadByte() & 0x02) == 0x02)
                        {
                            //cutFile
                            isFileCutFromPC = true;
                            Global.ClipboardSetText(" ");
                        }
                    }
                }
              
            }
        }

        public List<FileInfoBufferData> ImportedFiles
        {
            get { return importedFiles; }
        }

        /// <summary>
        /// Set once any device folder is created, nested ones included, and never reset.
        /// </summary>
        public bool FolderImported { get; private set; }

        protected override bool OnWork(object workUserState)
        {
            if (sourceFiles != null)
            {
                CountFilesSize(sourceFiles);

                bool sizeEnough = true;
                // Non-Android devices always compare against Card. On Android the storage is
                // chosen by which root destPath contains: the external card first, when its root
                // is known, then Card, and otherwise internal Memory.
                if (device.DeviceInfo.OSPlatform != MobilePlatformID.Android)
                {
                    if (totalSize > device.StorageInfos.Card.Available)
                    {
                        sizeEnough = false;
                    }
                }
                else
                {
                    if (!string.IsNullOrEmpty(device.StorageInfos.ExternalCard.RootPath)
                        && destPath.Contains(device.StorageInfos.ExternalCard.RootPath))
                    {
                        if (totalSize > device.StorageInfos.ExternalCard.Available)
                        {
                            sizeEnough = false;
                        }
                    }
                    else if (destPath.Contains(device.StorageInfos.Card.RootPath) &&
                        !string.IsNullOrEmpty(device.StorageInfos.Card.RootPath))
                    {
                        if (totalSize > device.StorageInfos.Card.Available)
                        {
                            sizeEnough = false;
                        }
                    }
                    else
                    {
                        if (totalSize > device.StorageInfos.Memory.Available)
                        {
                            sizeEnough = false;
                        }
                    }
                }
                if (!sizeEnough)
                {
                    SpaceNotEnough();
                    // Returning false ends the task without importing anything.
                    return false;
                }

                foreach (string file in sourceFiles)
                {
                    if (IsCancelled)
                    {
                        break;
                    }

                    StatusText = string.Format(ML.GetText("INF_AddFileToPhone",
                        "Adding files to ... {0}"), destPath);
                    folderCreated = false;

                    if (Directory.Exists(file))
                    {
                        string newDir = string.Empty;
                        // newDir receives the device path that ImportFolder created for this
                        // source, which names the entry in importedFiles.
                        ImportFolder(file, destPath, ref newDir);
                        if (folderCreated)
                        {
                            string name = Global.GetFileName(newDir);
                            importedFiles.Add(new FileInfoBufferData(name, device.FileManager.Path.Combine(destPath, name), null));
                        }
                        // For a cut, the PC folder is deleted once ImportFolder returns; a delete
                        // error is only traced.
                        if (isFileCutFromPC)
                        {
                            try
                            {
                                Directory.Delete(file, true);
                            }
                            catch (Exception ex)
                            {
                                Trace.WriteLine(ex.Message);
                            }
                        }
                    }
                    else
                    {
                        string destFileName = string.Empty;
                        // A file is recorded, and for a cut deleted from the PC, only when
                        // ImportFile returns true.
                        if (ImportFile(file, destPath, ref destFileName))
                        {
                            string name = Global.GetFileName(destFileName);
                            importedFiles.Add(new FileInfoBufferData(new FileInfo(file), device.FileManager.Path.Combine(destPath, name)));
                            if (isFileCutFromPC)
                            {
                                try
                                {
                                    File.Delete(file);
                                }
                                catch (Exception)
                                {
                                }
                            }
                        }
                    }
                }
            }
            return true;
        }

        #region CalculationTotalSize
        /// <summary>
        /// Adds the sizes of the listed files and folder contents to totalSize; entries that are
        /// neither an existing file nor a folder add nothing. The try wraps the whole loop, so an
        /// exception, such as an unreadable folder, stops counting the remaining sources and leaves
        /// totalSize at what was counted so far.
        /// </summary>
        private void CountFilesSize(string[] files)
        {
            try
            {
                foreach (string file in files)
                {
                    if (IsCancelled)
                    {
                        return;
                    }
                    if (Directory.Exists(file))
                    {
                        CountFolderSize(file);
                    }
                    else if (File.Exists(file))
                    {
                        FileInfo fileInfo = new FileInfo(file);
                        totalSize += fileInfo.Length;
                    }
                }
            }
            catch
            {
            }
        }
        #endregion

        private void SpaceNotEnough()
        {
            FilesMainPage.Instance.SafeInvoke(delegate
            {
                MsgBox.ShowError(ML.GetText("INF_No_MemorySpace", "There is not enough space on the path that you selected."));

            });
        }

        /// <summary>
        /// Recursive size count of a PC folder, files first and then subfolders, checking
        /// IsCancelled between entries.
        /// </summary>
        private void CountFolderSize(string folder)
        {
            string[] directories = Directory.GetDirectories(folder);
            string[] files = Directory.GetFiles(folder);
            foreach (string subFile in files)
            {
                if (IsCancelled)
                {
                    return;
                }
                // Directory.GetFiles returns full paths, so Path.Combine yields subFile unchanged.
                FileInfo subFileInfo = new FileInfo(Path.Combine(folder, subFile));
                totalSize += subFileInfo.Length;
            }
            if (directories.Length == 0 || IsCancelled)
            {
                return;
            }
            foreach (string subDir in directories)
            {
                if (IsCancelled)
                {
                    return;
                }
                CountFolderSize(subDir);
            }
        }

        #region ProcessImport

        /// <summary>
        /// Creates a device folder for sourceDir under destDir, with a free name from
        /// GetUsableFileName, imports its files and then recurses into its subfolders. The PC
        /// listings are read before the device folder is created. If the device folder cannot be
        /// created, the whole task is cancelled, not just this folder. Only the top-level call
        /// hands its newDir back to OnWork; nested calls discard theirs.
        /// </summary>
        private void ImportFolder(string sourceDir, string destDir, ref string newDir)
        {
            string[] directories = Directory.GetDirectories(sourceDir);
            string[] files = Directory.GetFiles(sourceDir);
            newDir = GetUsableFileName(destDir, Global.GetFileName(sourceDir));
            if (device.FileManager.CreateDirectory(newDir))
            {
                FolderImported = true;
                folderCreated = true;

                if (files.Length > 0)
                {
                    foreach (string subFile in files)
                    {
                        if (IsCancelled)
                        {
                            return;
                        }
                        string destFileName = string.Empty;
                        ImportFile(subFile, newDir, ref destFileName);
                    }
                }
                if (directories.Length == 0 || IsCancelled)
                {
                    return;
                }

                foreach (string subDir in directories)
                {
                    if (IsCancelled)
                    {
                        return;
                    }
                    string subNewDir = string.Empty;
                    ImportFolder(subDir, newDir, ref subNewDir);
                }
            }
            else
            {
                IsCancelled = true;
                return;
            }
        }

        /// <summary>
        /// Sends one PC file to the device and blocks until the PutFile task finishes, so
        /// currentFileSize stays valid for that task's callbacks. Any exception cancels the whole
        /// task. The result depends only on IsCancelled, not on the transfer's own outcome.
        /// </summary>
        private bool ImportFile(string sourceFile, string destDir, ref string destFileName)
        {
            if (IsCancelled)
            {
                return false;
            }
            try
            {
                IFileInfo fileInfo = FileProvider.FromFile(sourceFile);
                this.currentFileSize = fileInfo.Length;
                destFileName = GetUsableFileName(destDir, fileInfo.Name);

                IAsyncTask task = device.FileManager.PutFile(destFileName, fileInfo, TaskCompleted, null);
                task.ProgressChanged += task_ProgressChanged;
                task.WaitDone();
            }
            catch (Exception)
            {
                IsCancelled = true;
            }

            return !IsCancelled;
        }

        /// <summary>
        /// Builds a device path under destDir that does not exist yet. Invalid characters become
        /// '_'. While the path exists, the name becomes the base name plus (1), (2) and so on,
        /// followed by the extension from Global.GetFileExt. Each attempt costs one Exists call on
        /// the device.
        /// </summary>
        private string GetUsableFileName(string destDir, string fileName)
        {
            fileName = Global.ReplaceFileNameInvliadChars(fileName, '_');
            string originFileName = fileName;
            string extName = Global.GetFileExt(fileName);

            string path = device.FileManager.Path.Combine(destDir, fileName);
            int i = 1;
            while (device.FileManager.Exists(path))
            {
                fileName = string.Format("{0}({1}){2}", Path.GetFileNameWithoutExtension(originFileName), i, extName);
                path = device.FileManager.Path.Combine(destDir, fileName);
                i++;
            }
            return path;
        }

        /// <summary>
        /// Overall progress is (importedSize + currentFileSize * percent / 100) * 100 / totalSize.
        /// For example, 300 bytes done, a 100-byte file at 40 percent and a 1000-byte total give
        /// 34. With no bytes counted, it reports 100.
        /// </summary>
        private void task_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            int progress = 0;
            if (totalSize > 0)
            {
                progress = (int)((this.importedSize + this.currentFileSize * e.ProgressPercentage / 100) * 100 / totalSize);
            }
            else
            {
                progress = 100;
            }
            base.OnProgress(progress);
        }

        private void TaskCompleted(object sender, SyncCompletedEventArgs e)
        {
            // Added on success and failure alike, so progress moves on to the next file.
            this.importedSize += this.currentFileSize;

            if (e.Result == SyncResult.Failed)
            {
                // Error code 2 shows the no-space message and cancels the rest of the import. Code
                // 3 shows the file-size message but lets the next file go ahead. Other failures
                // show nothing and do not cancel.
                if (e.ErrorCode == 2)
                {
                    FilesMainPage.Instance.SafeInvoke(delegate
                    {
                        MsgBox.ShowError(ML.GetText("INF_No_MemorySpace", "No enough space"));
                        return;
                    });
                    IsCancelled = true;
                }
                else if (e.ErrorCode == 3)
                {
                    FilesMainPage.Instance.SafeInvoke(delegate
                    {
                        MsgBox.ShowError(ML.GetText("INF_Failed_FileTooLarge",
                            "File too large, The phone supports files smaller than 2GB only."));
                        return;
                    });
                }
            }

        }
        #endregion

        #region IImportToDevice Members

        public string StatusText
        {
            get { return statusText; }
            set
            {
                // Each set raises StatusTextChangedEvent; OnWork sets it once per source.
                statusText = value;
                if (StatusTextChangedEvent != null)
                {
                    StatusTextChangedEvent(value);
                }
            }
        }

        public long TotalSize
        {
            get { return totalSize; }
        }

        public int TotalCount
        {
            get { return totalCount; }
        }
        #endregion
    }
}
