// Stands for a phone: the file system of the stand-in device, the folder storage/ (and sdcard/, its memory card).
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;

namespace ZALRELIN.Device.Stubs
{
    public class FolderFileInfo : IDeviceFileInfo
    {
        public FolderFileInfo(FolderStore store, string local)
        {
            Path = store.ToDevice(local);
            IsFolder = Directory.Exists(local);
            FileSystemInfo info = IsFolder ? (FileSystemInfo)new DirectoryInfo(local) : new FileInfo(local);
            Name = info.Name;
            Length = IsFolder ? 0 : ((FileInfo)info).Length;
            CreationTime = info.CreationTime;
            LastWriteTime = info.LastWriteTime;
            HasChildFolder = IsFolder && Directory.GetDirectories(local).Length > 0;
            // A folder carries File too (as 009's own folder rows, Directory | Normal): Copy and Cut take only entries with File.
            FileAttributes = (IsFolder ? FileAttribute.Directory | FileAttribute.File : FileAttribute.File) | FileAttribute.CanRead | FileAttribute.CanDelete | FileAttribute.CanCut;
            // A folder that takes new entries carries ReadOnly, which 009 reads as "can add" (as its own new folders do).
            if ((info.Attributes & System.IO.FileAttributes.ReadOnly) == 0)
                FileAttributes |= FileAttribute.CanWrite | (IsFolder ? FileAttribute.ReadOnly : FileAttribute.Unknown);
            if (Name.StartsWith(".", StringComparison.Ordinal))
                FileAttributes |= FileAttribute.Hidden;
        }

        public string Path { get; private set; }
        public string Name { get; private set; }
        public long Length { get; private set; }
        public bool IsFolder { get; private set; }
        public string ShortCutPath { get { return null; } }
        public bool HasChildFolder { get; private set; }
        public DateTime CreationTime { get; private set; }
        public DateTime LastWriteTime { get; private set; }
        public FileAttribute FileAttributes { get; private set; }
    }

    /// <summary>Device paths map onto storage/ (and sdcard/) of the device folder.</summary>
    public class FolderFileManager : IFileManager
    {
        private readonly FolderStore store;

        public FolderFileManager(FolderStore store)
        {
            this.store = store;
        }

        public DevicePath Path { get { return DevicePath.Unix; } }

        private string Local(string path)
        {
            return store.ToLocal(path);
        }

        public bool Exists(string path)
        {
            string local = Local(path);
            return File.Exists(local) || Directory.Exists(local);
        }

        public bool IsDirectory(string path)
        {
            return Directory.Exists(Local(path));
        }

        public IDeviceFileInfo GetFileInfo(string path)
        {
            return Exists(path) ? new FolderFileInfo(store, Local(path)) : null;
        }

        public IDeviceFileInfo[] GetFileAndDirectories(string path)
        {
            string local = Local(path);
            if (!Directory.Exists(local))
                return new IDeviceFileInfo[0];
            return Directory.GetDirectories(local).OrderBy(d => d, StringComparer.Ordinal)
                .Concat(Directory.GetFiles(local).OrderBy(f => f, StringComparer.Ordinal))
                .Select(e => (IDeviceFileInfo)new FolderFileInfo(store, e)).ToArray();
        }

        public bool CreateDirectory(string path)
        {
            Directory.CreateDirectory(Local(path));
            return true;
        }

        public bool Delete(string path)
        {
            string local = Local(path);
            if (!File.Exists(local))
                return false;
            File.Delete(local);
            return true;
        }

        public bool DeleteDirectory(string path, bool recursive)
        {
            string local = Local(path);
            if (!Directory.Exists(local) || local == store.StorageDir)
                return false;
            if (!recursive && Directory.GetFileSystemEntries(local).Length > 0)
                return false;
            Directory.Delete(local, recursive);
            return true;
        }

        public bool Rename(string path, string newName)
        {
            string local = Local(path);
            string dest = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(local), newName);
            if (File.Exists(dest) || Directory.Exists(dest))
                return false;
            if (Directory.Exists(local))
                Directory.Move(local, dest);
            else if (File.Exists(local))
                File.Move(local, dest);
            else
                return false;
            return true;
        }

        /// <summary>Entries under path whose names contain pattern, one page per folder.</summary>
        public IAsyncTask Search(string path, string pattern, SyncCompletedHandler completed, SyncPageReadEventHandler pageRead, object userState)
        {
            return FolderStore.Run(delegate (AsyncTask task)
            {
                Queue<string> dirs = new Queue<string>();
                dirs.Enqueue(Local(path));
                while (dirs.Count > 0 && !task.IsCanceled)
                {
                    string dir = dirs.Dequeue();
                    List<string> page = new List<string>();
                    foreach (string entry in Directory.GetFileSystemEntries(dir).OrderBy(e => e, StringComparer.Ordinal))
                    {
                        if (Directory.Exists(entry))
                            dirs.Enqueue(entry);
                        if (System.IO.Path.GetFileName(entry).IndexOf(pattern, StringComparison.OrdinalIgnoreCase) >= 0)
                            page.Add(store.ToDevice(entry));
                    }
                    if (page.Count > 0 && pageRead != null)
                        pageRead(this, new SyncPageReadEventArgs(page.ToArray(), userState));
                }
                return !task.IsCanceled;
            }, completed, userState);
        }

        public IAsyncTask PutFile(string destPath, IFileInfo source, SyncCompletedHandler completed, object userState)
        {
            return FolderStore.Run(delegate (AsyncTask task)
            {
                IFileProvider provider = (IFileProvider)source;
                string local = Local(destPath);
                Directory.CreateDirectory(System.IO.Path.GetDirectoryName(local));
                using (Stream from = provider.OpenRead())
                using (Stream to = File.Create(local))
                    FolderStore.Copy(from, to, provider.Length, task);
                return true;
            }, completed, userState);
        }

        public IAsyncTask MoveFile(string sourcePath, string destPath, bool copy, SyncCompletedHandler completed, object userState)
        {
            return FolderStore.Run(delegate (AsyncTask task)
            {
                string from = Local(sourcePath);
                string to = Local(destPath);
                Directory.CreateDirectory(System.IO.Path.GetDirectoryName(to));
                if (Directory.Exists(from))
                {
                    if (copy)
                        CopyDirectory(from, to);
                    else
                        Directory.Move(from, to);
                }
                else if (copy)
                {
                    File.Copy(from, to, true);
                }
                else
                {
                    if (File.Exists(to))
                        File.Delete(to);
                    File.Move(from, to);
                }
                return true;
            }, completed, userState);
        }

        private static void CopyDirectory(string from, string to)
        {
            Directory.CreateDirectory(to);
            foreach (string file in Directory.GetFiles(from))
                File.Copy(file, System.IO.Path.Combine(to, System.IO.Path.GetFileName(file)), true);
            foreach (string dir in Directory.GetDirectories(from))
                CopyDirectory(dir, System.IO.Path.Combine(to, System.IO.Path.GetFileName(dir)));
        }

        public IAsyncTask GetFile(string path, IFileConsumer storage, SyncCompletedHandler completed, object userState)
        {
            return FolderStore.Run(delegate (AsyncTask task)
            {
                using (Stream from = File.OpenRead(Local(path)))
                {
                    Stream to = storage.OpenWrite();
                    FolderStore.Copy(from, to, from.Length, task);
                    storage.Close(to);
                }
                return true;
            }, completed, userState);
        }

        /// <summary>A picture file scaled to the size; other files get a blank picture.</summary>
        public IAsyncTask GetThumbnail(string path, IFileConsumer storage, Size resolution, SyncCompletedHandler completed, object userState)
        {
            return FolderStore.Run(delegate (AsyncTask task)
            {
                string local = Local(path);
                bool picture = FolderPhotoManager.PhotoExtensions.Contains(FolderMediaLibrary.Extension(local));
                using (Bitmap thumb = picture ? FolderPhoto.ScaledCopy(local, resolution) : FolderPhoto.Blank(resolution))
                {
                    Stream to = storage.OpenWrite();
                    thumb.Save(to, System.Drawing.Imaging.ImageFormat.Png);
                    storage.Close(to);
                }
                return true;
            }, completed, userState);
        }
    }
}
