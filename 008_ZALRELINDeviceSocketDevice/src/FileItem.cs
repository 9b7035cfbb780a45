/*
 * Represents one transferred item: a file, text or notice built from a BaseFileInfo, and for files
 * also a TransferFileInfo plus an upload or download task. The full constructor first runs the
 * BaseFileInfo constructor for content, type and times, then picks the task from the upload flag.
 * The task is created but does not run until StartFileTask is called, and GetFileTask exposes it
 * for progress and completion.
 */
using System;
using System.IO;
using System.Reflection;
using ZALRELIN.Common;
using ZALRELIN.Device;
using ZALRELIN.Tasks.Download;
using ZALRELIN.Tasks;

namespace ZALRELIN.Device.SocketDevice
{
    internal class FileItem : IFileItem
    {
        /// <summary>
        /// Null when built from a BaseFileInfo alone; FileType then reports Normal.
        /// </summary>
        private TransferFileInfo record;
        private AsyncTask fileTask;

        public FileItem()
        {

        }

        /// <summary>
        /// uploadFlg true: uploads localPath to sourceUrl and keeps localPath as LocalPath. false:
        /// downloads sourceUrl, overwriting an existing file, and LocalPath becomes the task's
        /// DestFileName.
        /// </summary>
        public FileItem(BaseFileInfo baseInfo, TransferFileInfo info, string localPath, string sourceUrl, bool uploadFlg = false)
            : this(baseInfo)
        {
            record = info;
            IsDownload = !uploadFlg;
            if (uploadFlg)
            {
                fileTask = new UploadFileTask(localPath, sourceUrl, string.Empty, this);
                LocalPath = localPath;
                Name = Path.GetFileName(localPath);
            }
            else
            {
                fileTask = new DownloadFileTask(localPath, sourceUrl, string.Empty, DownloadFileExistBehavior.Overwrite, this);
                // Only downloads get a progress handler; uploads log nothing here.
                fileTask.AsyncProgressChanged += Task_AsyncProgressChanged;
                LocalPath = ((DownloadFileTask)fileTask).DestFileName;
                Name = Path.GetFileName(LocalPath);
            }
            // Size comes from the transfer record, not from BaseFileInfo.
            Size = info.Size;
        }

        private void Task_AsyncProgressChanged(object sender, IProgressChangedEventArgs e)
        {
            Loger.WriteLine(string.Format("Download_ProgressChanged File:{0},Percent:{1}. ", Name, e.HiProgressPercentage), ZALRELIN.Common.LogLevel.Error);
        }

        /// <summary>
        /// Files leave Content empty, Notify leaves it null, and any other type takes
        /// Content.ToString(), which needs a non-null Content. Type is a numeric cast, so ItemType
        /// and TrsnferType values must line up.
        /// </summary>
        public FileItem(BaseFileInfo baseInfo)//Notify传过来的，没有Transferinfo
        {
            if (baseInfo.Type == TrsnferType.Files)
            {
                Content = string.Empty;
            }
            else if (baseInfo.Type != TrsnferType.Notify)
            {
                Content = baseInfo.Content.ToString();
            }
            Type = (ItemType)baseInfo.Type;
            CreateTime = DateTimeUtils.DateTimeFrom1970(baseInfo.CreateTime);
            ModifyTime = DateTimeUtils.DateTimeFrom1970(baseInfo.LastUpdateTime);
        }

        public void StartFileTask()
        {
            // Does nothing for items built without a transfer record.
            if (fileTask != null)
            {
                fileTask.Start();
            }
        }

        public IAsyncTask GetFileTask()
        {
            return fileTask;
        }

        public TransferFileInfo Record
        {
            get { return record; }
        }

        [Obfuscation(Exclude = true)]
        public int ID { get; set; }

        [Obfuscation(Exclude = true)]
        public string Guid { get; set; }

        [Obfuscation(Exclude = true)]
        public string DeviceID { get; set; }

        [Obfuscation(Exclude = true)]
        public string Name { get; set; }

        [Obfuscation(Exclude = true)]
        public string Content { get; set; }

        [Obfuscation(Exclude = true)]
        public string LocalPath { get; set; }

        [Obfuscation(Exclude = true)]
        public string DownloadPath { get; set; }

        [Obfuscation(Exclude = true)]
        public ItemType Type { get; set; }

        public ZALRELIN.Device.FileType FileType
        {
            get
            {
                // Otherwise casts the record's type by number into the device FileType.
                if (record == null)
                    return ZALRELIN.Device.FileType.Normal;
                return (ZALRELIN.Device.FileType)record.Type;
            }
        }

        [Obfuscation(Exclude = true)]
        public long Size { get; set; }

        [Obfuscation(Exclude = true)]
        public DateTime CreateTime { get; set; }

        [Obfuscation(Exclude = true)]
        public DateTime ModifyTime { get; set; }

        [Obfuscation(Exclude = true)]
        public string Status { get; set; }

        [Obfuscation(Exclude = true)]
        public string Progress { get; set; }

        [Obfuscation(Exclude = true)]
        public bool IsDownload { get; set; }

        [Obfuscation(Exclude = true)]
        public string Owner { get; set; }

        [Obfuscation(Exclude = true)]
        public bool IsSender
        {
            get;
            set;
        }
    }
}
