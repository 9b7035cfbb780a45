/*
 * Moves or copies files and folders to another folder on the same mobile device as a background
 * task. The source dictionary maps each item's FileCopyData to the name it should get at the
 * destination. OnWork sums sizes, then handles each entry: MoveFolder recreates folders, and
 * MoveFile blocks on the device's MoveFile task, where isFileCopy selects copy or move. Completed
 * items go into MovedFiles and MovedOriginFiles. For a cut, each source folder is deleted
 * afterwards and its tree node is listed in CutSucceedTreeNodes. A failed transfer cancels the
 * remaining work.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using IxtaDor.DeviceRes.MediaCommon;
using ZALRELIN.Common;
using ZALRELIN.Device;
using WUL.Ctrls;
using WUL.Localization;

namespace IxtaDor.DeviceRes.Files
{
    #region MoveFileTask
    public class MoveFileTask : AsyncTask
    {
        private string destPath;
        private long totalSize;
        private long movedSize;
        private long currentFileSize;

        private bool folderCreated;

        private bool isFileCopy;
        /// <summary>
        /// Keeps the missing-source message to one per task.
        /// </summary>
        private bool isFileNotExistsPoped;

        public event IxtaDor.DeviceRes.MediaCommon.StatusChangedEventHandler StatusTextChangedEvent;
        private IMobileDevice device;
        /// <summary>
        /// The key is the source item; the value is the name it gets at the destination.
        /// </summary>
        private Dictionary<FileCopyData, string> sourceFiles;
        private List<FolderTreeNode> cutTreeNodes;
        /// <summary>
        /// Created only for a cut (isFileCopy false). For a copy it stays null, and
        /// CutSucceedTreeNodes returns null.
        /// </summary>
        private List<FolderTreeNode> cutSucceedTreeNodes;

        private List<FileInfoBufferData> movedOriginFiles = new List<FileInfoBufferData>();
        private List<FileInfoBufferData> movedFiles = new List<FileInfoBufferData>();

        private string statusText;
        public MoveFileTask(Dictionary<FileCopyData, string> sourceFiles, string destPath, IMobileDevice device,
            List<FolderTreeNode> cutTreeNodes, bool isFileCopy)
        {
            this.sourceFiles = sourceFiles;
            this.destPath = destPath;
            this.device = device;
            this.cutTreeNodes = cutTreeNodes;
            this.isFileCopy = isFileCopy;
            if (!isFileCopy)
            {
                cutSucceedTreeNodes = new List<FolderTreeNode>();
            }
        }

        public string StatusText
        {
            get { return statusText; }
            set
            {
                statusText = value;
                if (StatusTextChangedEvent != null)
                {
                    StatusTextChangedEvent(value);
                }
            }
        }

        public List<FileInfoBufferData> MovedOriginFiles
        {
            get { return movedOriginFiles; }
        }

        public List<FileInfoBufferData> MovedFiles
        {
            get { return movedFiles; }
        }

        public List<FolderTreeNode> CutSucceedTreeNodes
        {
            get
            {
                return cutSucceedTreeNodes;
            }
        }

        public bool FolderPasted { get; private set; }

        protected override bool OnWork(object workUserState)
        {
            if (sourceFiles != null)
            {
                CountFilesSize(sourceFiles);

                foreach (KeyValuePair<FileCopyData, string> data in sourceFiles)
                {
                    if (IsCancelled)
                    {
                        break;
                    }
                    folderCreated = false;
                    StatusText = string.Format(ML.GetText("INF_MovingFile",
                        "Moving files to ... {0}"), destPath);

                    if (data.Key.IsDirectory)
                    {
                        string destNewDir = string.Empty;
                        MoveFolder(data.Key.Path, data.Value, destPath, ref destNewDir);
                        if (folderCreated)
                        {
                            string name = Global.GetFileName(destNewDir);
                            // Folder entries get a '/' only if destPath lacks one, so /sdcard plus
                            // photos gives /sdcard/photos.
                            movedFiles.Add(new FileInfoBufferData(data.Key, (destPath.EndsWith("/") ? destPath : destPath + "/") + name, name));
                            movedOriginFiles.Add(new FileInfoBufferData(data.Key, data.Key.Path, data.Key.Name));
                        }

                        // For a cut, the source folder is deleted recursively after its contents
                        // were handled, and a successful delete marks its tree node.
                        if (!isFileCopy)
                        {
                            if (device.FileManager.DeleteDirectory(data.Key.Path, true))
                            {
                                AddCutSucceedTreeNode(data.Key.Path);
                            }
                        }
                    }
                    else
                    {
                        string destNewFileName = string.Empty;
                        if (MoveFile(data.Key, data.Value, destPath, ref destNewFileName))
                        {
                            string name = Global.GetFileName(destNewFileName);
                            movedFiles.Add(new FileInfoBufferData(data.Key, destPath + "/" + name, name));
                            movedOriginFiles.Add(new FileInfoBufferData(data.Key, data.Key.Path, data.Key.Name));
                        }
                    }
                }
            }
            return base.OnWork(workUserState);
        }

        /// <summary>
        /// Adds the first cut tree node whose FolderPath matches fullPath, ignoring case, to
        /// cutSucceedTreeNodes. No match, or a copy task, adds nothing.
        /// </summary>
        private void AddCutSucceedTreeNode(string fullPath)
        {
            if (cutTreeNodes != null && cutSucceedTreeNodes != null)
            {
                for (int i = 0; i < cutTreeNodes.Count; i++)
                {
                    if (string.Compare(fullPath, cutTreeNodes[i].FolderPath, true) == 0)
                    {
                        cutSucceedTreeNodes.Add(cutTreeNodes[i]);
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Sums file sizes under a device folder into totalSize, descending only into folders whose
        /// Path equals ShortCutPath. It has no exception handling and no cancellation check.
        /// </summary>
        private void CountFolderSize(string folder)
        {
            IDeviceFileInfo[] subItems = device.FileManager.GetFileAndDirectories(folder);
            if (subItems.Length == 0)
            {
                return;
            }

            foreach (IDeviceFileInfo item in subItems)
            {
                if (item.IsFolder)
                {
                    if (item.Path == item.ShortCutPath)
                    {
                        CountFolderSize(item.Path);
                    }
                }
                else
                {
                    totalSize += item.Length;
                }
            }
        }

        /// <summary>
        /// Top-level files use the size stored in their FileCopyData, while folders are listed on
        /// the device.
        /// </summary>
        private void CountFilesSize(Dictionary<FileCopyData, string> files)
        {
            foreach (KeyValuePair<FileCopyData, string> file in files)
            {
                if (file.Key.IsDirectory)
                {
                    CountFolderSize(file.Key.Path);
                }
                else
                {
                    totalSize += file.Key.FileSize;
                }
            }
        }

        /// <summary>
        /// Creates the destination folder, named from newDirName through GetUsableFileName, then
        /// moves or copies each listed item into it. Subfolders recurse under their own names.
        /// Files are wrapped in a new FileCopyData with their listed length, so currentFileSize is
        /// right for progress. The source listing is read before the folder is created. A failed
        /// create cancels the whole task.
        /// </summary>
        private void MoveFolder(string sourceDir, string newDirName, string destDir, ref string newDir)
        {
            IDeviceFileInfo[] directories = device.FileManager.GetFileAndDirectories(sourceDir);
            newDir = GetUsableFileName(destDir, Global.GetFileName(newDirName));

            if (device.FileManager.CreateDirectory(newDir))
            {
                folderCreated = true;
                this.FolderPasted = true;

                foreach (IDeviceFileInfo file in directories)
                {
                    if (IsCancelled)
                    {
                        return;
                    }

                    if (file.IsFolder)
                    {
                        if (IsCancelled)
                        {
                            return;
                        }
                        string subNewDir = string.Empty;
                        MoveFolder(file.Path, file.Path, newDir, ref subNewDir);
                    }
                    else
                    {
                        string destNewFileName = string.Empty;
                        MoveFile(new FileCopyData(file.Name, file.Path, file.Length, file.LastWriteTime, false), file.Path, newDir, ref destNewFileName);
                    }
                }
            }
            else
            {
                IsCancelled = true;
                return;
            }
        }

        //out destNewFileName is used to record dest file name
        private bool MoveFile(FileCopyData sourceFile, string newName, string destDir, ref string destNewFileName)
        {
            bool succeed = false;

            if (IsCancelled)
            {
                return false;
            }
            #region Source file not exists.

            // The message appears at most once per task, and the move call below still runs.
            if (!isFileNotExistsPoped && !device.FileManager.Exists(sourceFile.Path))
            {
                isFileNotExistsPoped = true;
                FilesMainPage.Instance.SafeInvoke(delegate
                {
                    MsgBox.ShowError(ML.GetText("INF_CannotCopyFile", "Cannot copy file: Cannot read from the source file or disk."));
                });
            }
            #endregion
            // Set before the call so that this file's progress and completion callbacks use its
            // size.
            this.currentFileSize = sourceFile.FileSize;

            destNewFileName = GetUsableFileName(destDir, Global.GetFileName(newName));
            // Blocks until this file finishes, so items are handled one at a time.
            IAsyncTask task = device.FileManager.MoveFile(sourceFile.Path, destNewFileName, this.isFileCopy, TaskCompleted, null);
            task.ProgressChanged += task_ProgressChanged;
            if (task != null)
            {
                succeed = task.WaitDone();
                task = null;
            }

            // True only when the task reported success and nothing has cancelled the job.
            return succeed && !IsCancelled;
        }

        /// <summary>
        /// Finds a free device path the same way as the import, but adds the counter as _1, _2 and
        /// so on before the extension from Global.GetFileExt.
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
                fileName = string.Format("{0}_{1}{2}", Path.GetFileNameWithoutExtension(originFileName), i, extName);
                path = device.FileManager.Path.Combine(destDir, fileName);
                i++;
            }
            return path;
        }

        /// <summary>
        /// Overall progress is (movedSize + currentFileSize * percent / 100) * 100 / totalSize. For
        /// example, 500 bytes moved, a 200-byte file at 25 percent and a 1000-byte total give 55.
        /// It stays 100 when totalSize is 0.
        /// </summary>
        private void task_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            int progress = 100;
            if (totalSize != 0)
            {
                progress =
                    (int)((this.movedSize + this.currentFileSize * e.ProgressPercentage / 100) * 100 / totalSize);
            }
            base.OnProgress(progress);
        }

        private void TaskCompleted(object sender, SyncCompletedEventArgs e)
        {
            // Counted even on failure, so progress does not stall.
            this.movedSize += this.currentFileSize;
            if (e.Result == SyncResult.Failed)
            {
                // Any failure cancels the rest of the work, and code 11 also shows the no-space
                // message.
                if (e.ErrorCode == 11)
                {
                    FilesMainPage.Instance.SafeInvoke(delegate
                     {
                         MsgBox.ShowError(ML.GetText("INF_No_MemorySpace", "No enough space"));
                     });
                    IsCancelled = true;

                }
                this.IsCancelled = true;
            }
        }
    }
    #endregion
}
