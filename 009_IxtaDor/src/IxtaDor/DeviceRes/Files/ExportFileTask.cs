/*
 * Copies files and folders from a mobile device into a PC folder as a background task, and for a
 * cut also deletes each exported item from the device. OnWork runs two passes over the list: the
 * first adds up totalSize, and the second exports each item, using ExportFolder for folders and
 * ExportFile for single files. ExportFile sets currentFileSize, starts a device read through
 * IFileManagerHelper.ReadFile and blocks until that read ends. task_ProgressChanged and
 * TaskCompleted use that size and exportedSize to report overall progress. Any step can set
 * IsCancelled, and every loop checks it before going on.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using ZALRELIN.Common;
using ZALRELIN.Device;
using WUL.Ctrls;
using WUL.Localization;
using IxtaDor.DeviceRes.MediaCommon;

namespace IxtaDor.DeviceRes.Files
{
    public class ExportFileTask : AsyncTask, IExportToPC, IOperateMedia
    {
        public event IxtaDor.DeviceRes.MediaCommon.StatusChangedEventHandler StatusTextChangedEvent;

        protected IMobileDevice device;
        private string destLocation;

        /// <summary>
        /// Byte counters for progress. totalSize comes from the counting pass, exportedSize grows
        /// by currentFileSize in TaskCompleted after each file, and currentFileSize is the size of
        /// the file being read now.
        /// </summary>
        private long totalSize;
        private int totalCount;
        private long exportedSize;
        private long currentFileSize;

        private IAsyncTask exportTask;
        private List<DirOrFile> dirOrFiles;
        /// <summary>
        /// Device items whose deletion succeeded after a CutToPC export, exposed through CutItems.
        /// </summary>
        private List<DirOrFile> cutItems = new List<DirOrFile>();
        private ExportType exportType;
        private string statusText;

        private int index = 0;
        private bool isPlaylist = false;
        int faileCount = 0;

        public ExportFileTask(IMobileDevice device, string destLocation, List<DirOrFile> dirOrFiles, ExportType exportType)
        {
            this.destLocation = destLocation;
            this.device = device;
            // Counts only the top-level entries passed in, not the files inside folders.
            this.totalCount = dirOrFiles.Count;
            this.dirOrFiles = dirOrFiles;
            this.exportType = exportType;
        }

        #region IExportToPC Members
        public string StatusText
        {
            get { return statusText; }
            set
            {
                // Every assignment raises StatusTextChangedEvent, even when the text has not
                // changed.
                statusText = value;
                if (StatusTextChangedEvent != null)
                {
                    StatusTextChangedEvent(value);
                }
            }
        }

        public IMobileDevice SourceDevice
        {
            get { return device; }
        }

        public int FinishedCount
        {
            get { return index; }
        }

        public string ExportFilePath
        {
            get
            {
                if (isPlaylist)
                    return Path.GetDirectoryName(destLocation); ;
                return destLocation;
            }
        }

        public int FailedCount
        {
            get { return faileCount; }
        }


        public List<DirOrFile> CutItems
        {
            get
            {
                return cutItems;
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

        protected override bool OnWork(object workUserState)
        {
            if (dirOrFiles != null)
            {
                #region Count files.

                // Counting pass: sizes are summed before any copy so that progress can be measured
                // against the whole job.
                foreach (DirOrFile dirOrFile in dirOrFiles)
                {
                    if (IsCancelled)
                    {
                        break;
                    }

                    StatusText = string.Format(ML.GetText("INF_ExportFile",
                        "Export files to ... {0}"), destLocation);

                    if (dirOrFile.IsFolder)
                    {
                        CountFolderSize(dirOrFile.Path);
                    }
                    else
                    {
                        IDeviceFileInfo fileInfo = device.FileManager.GetFileInfo(dirOrFile.Path);
                        // A file whose info cannot be read cancels the whole task, so the export
                        // loop below does not run.
                        if (fileInfo == null)
                        {
                            Trace.WriteLine("Failed to get file infomation. " + dirOrFile.Path);
                            IsCancelled = true;
                            break;
                        }

                        totalSize += fileInfo.Length;
                    }
                }
                #endregion
                #region  Export files.

                foreach (DirOrFile dirOrFile in dirOrFiles)
                {
                    if (IsCancelled)
                    {
                        break;
                    }

                    if (dirOrFile.IsFolder)
                    {

                        ExportFolder(dirOrFile.Path, destLocation);
                        // For CutToPC the device folder is deleted recursively once ExportFolder
                        // returns. Only folders whose deletion reports true are added to cutItems,
                        // with the folder flag set.
                        if (exportType == ExportType.CutToPC && device.FileManager.DeleteDirectory(dirOrFile.Path, true))
                        {
                            cutItems.Add(new DirOrFile(dirOrFile.Path, true));
                        }
                    }
                    else
                    {
                        // -1 tells ExportFile to look up the size itself, because a top-level
                        // DirOrFile carries no length.
                        ExportFile(dirOrFile.Path, -1, destLocation);
                        if (exportType == ExportType.CutToPC && device.FileManager.Delete(dirOrFile.Path))
                        {
                            cutItems.Add(new DirOrFile(dirOrFile.Path, false));
                        }
                    }
                }
                #endregion
            }
            return base.OnWork(workUserState);
        }

        #region ProcessTotalSize

        /// <summary>
        /// Adds the sizes of all files under a device folder to totalSize, recursing into
        /// subfolders. An exception on one item is logged and the other items are still counted. A
        /// failure to list the folder itself is swallowed, so that folder adds nothing.
        /// </summary>
        private void CountFolderSize(string folder)
        {
            try
            {
                IDeviceFileInfo[] items = device.FileManager.GetFileAndDirectories(folder);
                if (items.Length == 0)
                {
                    return;
                }

                foreach (IDeviceFileInfo item in items)
                {
                    try
                    {
                        if (IsCancelled)
                        {
                            return;
                        }
                        if (item.IsFolder)
                        {
                            // Only folders whose Path equals ShortCutPath are descended into.
                            // ExportFolder applies the same test, so the counted bytes match the
                            // exported ones.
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
        #endregion

        /// <summary>
        /// Creates a matching PC folder under destPath, with its path from
        /// Global.GetUsableFolderPath and the device folder's name. It then exports the folder's
        /// files and recurses into its subfolders. An exception is logged and ends only this
        /// folder; the caller goes on with the next item.
        /// </summary>
        private void ExportFolder(string folder, string destPath)
        {
            string newFolder = Global.GetUsableFolderPath(destPath, Global.GetFileName(folder));
            try
            {
                System.IO.Directory.CreateDirectory(newFolder);
                IDeviceFileInfo[] subItems = device.FileManager.GetFileAndDirectories(folder);

                if (subItems.Length == 0)
                {
                    return;
                }
                foreach (IDeviceFileInfo item in subItems)
                {
                    if (IsCancelled)
                    {
                        return;
                    }
                    if (item.IsFolder)
                    {
                        if (item.Path == item.ShortCutPath)
                        {
                            ExportFolder(item.Path, newFolder);
                        }
                    }
                    else
                    {
                        ExportFile(item.Path, item.Length, newFolder);
                    }
                }
            }
            catch (Exception ex)
            {
                Loger.WriteLine(ex.Message, LogLevel.Error);
            }
        }

        /// <summary>
        /// Copies one device file into destPath and blocks until the read task finishes. Files are
        /// therefore exported one at a time, and currentFileSize stays valid for that read's
        /// callbacks.
        /// </summary>
        private void ExportFile(string fileName, long fileSize, string destPath)
        {
            if (IsCancelled)
            {
                return;
            }
            if (fileSize == -1)
            {
                IDeviceFileInfo fileInfo = device.FileManager.GetFileInfo(fileName);
                // If the info cannot be read, the size counts as 0: it passes the space check and
                // adds nothing to exportedSize.
                currentFileSize = fileInfo == null ? 0 : fileInfo.Length;
            }
            else
            {
                currentFileSize = fileSize;
            }

            //Check space.
            if (NoAvailableSpace(currentFileSize))
            {
                // A shortage has already cancelled the task inside NoAvailableSpace, so this file
                // and every later one are skipped.
                return;
            }

            // The target path comes from Global.GetUsableFilePath for the device file's name
            // inside destPath, and TaskCompleted runs when the read ends.
            exportTask = IFileManagerHelper.ReadFile(device.FileManager, fileName,
                    Global.GetUsableFilePath(destPath, Global.GetFileName(fileName)), TaskCompleted, null);
            exportTask.ProgressChanged += task_ProgressChanged;
            if (exportTask != null)
            {
               
                exportTask.WaitDone();
                exportTask = null;
            }
            else
            {
                IsCancelled = true;
            }
        }

        /// <summary>
        /// Returns true when the drive holding destLocation has less free space than fileSize;
        /// before returning it shows an error through FilesMainPage.Instance.SafeInvoke and cancels
        /// the task. The check runs per file against the current free space: for example, a 3 GB
        /// file with 2 GB free stops here even if earlier files fit. Any error while reading the
        /// drive counts as enough space.
        /// </summary>
        private bool NoAvailableSpace(long fileSize)
        {
            try
            {
                DriveInfo driveInfo = new DriveInfo(Global.GetPathRoot(this.destLocation));
                if (driveInfo.AvailableFreeSpace < fileSize)
                {
                    FilesMainPage.Instance.SafeInvoke(delegate
                    {
                        MsgBox.ShowError(ML.GetText("INF_DiskSpace", "No enough disk space"));
                        return;
                    });
                    IsCancelled = true;
                    return true;
                }
                return false;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Maps the current file's percentage onto the whole job. With totalSize 1000, exportedSize
        /// 400, currentFileSize 200 and 50 percent, progress is (400 + 200*50/100)*100/1000 = 50. A
        /// totalSize of 0 reports 100.
        /// </summary>
        private void task_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            int progress = 0;
            if (totalSize != 0)
            {
                progress = (int)((this.exportedSize + this.currentFileSize * e.ProgressPercentage / 100) * 100 / totalSize);
            }
            else
            {
                progress = 100;
            }
            base.OnProgress(progress);
        }

        private void TaskCompleted(object sender, SyncCompletedEventArgs e)
        {
            // The size is added whether the read succeeded or failed, so overall progress still
            // moves past each file.
            this.exportedSize += this.currentFileSize;

            if (e.Result == SyncResult.Failed)
            {
                if (!string.IsNullOrEmpty(e.ErrorText))
                {
                    FilesMainPage.Instance.SafeInvoke(delegate
                     {
                         MsgBox.ShowError(e.ErrorText);
                     });
                }

                this.exportTask = null;
                // A failure cancels the rest of the export only when the device is no longer
                // online; otherwise the next file is tried.
                if (!device.Connection.IsOnline)
                {
                    IsCancelled = true;
                }
            }
        }

    }
}
