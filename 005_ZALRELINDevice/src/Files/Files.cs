using System;
using System.Drawing;
using System.IO;

namespace ZALRELIN.Device
{
    /// <summary>What may be done with a file of the phone.</summary>
    [Flags]
    public enum FileAttribute
    {
        Unknown = 0,
        File = 1,
        Directory = 2,
        Hidden = 4,
        CanRead = 8,
        CanWrite = 16,
        Write = CanWrite,
        Writable = CanWrite,
        CanDelete = 32,
        CanCut = 64,
        /// <summary>A folder one can open and add to (009 enables New Folder and Import on it, and gives its own new folders Hidden | ReadOnly).</summary>
        ReadOnly = 128 | CanRead | CanWrite,
        NoPermission = 256,
        /// <summary>A plain file: it can be read, written and deleted.</summary>
        Normal = File | CanRead | CanWrite | CanDelete,
        NORMAL = Normal
    }

    /// <summary>Name and size of a file.</summary>
    public interface IFileInfo
    {
        string Name { get; }

        long Length { get; }
    }

    /// <summary>A file or folder of the phone.</summary>
    public interface IDeviceFileInfo : IFileInfo
    {
        string Path { get; }

        bool IsFolder { get; }

        /// <summary>For a link, the path it points to; else null.</summary>
        string ShortCutPath { get; }

        bool HasChildFolder { get; }

        DateTime CreationTime { get; }

        DateTime LastWriteTime { get; }

        FileAttribute FileAttributes { get; }
    }

    /// <summary>Paths of the phone: '/' separated whatever the computer uses.</summary>
    public class DevicePath
    {
        public static readonly DevicePath Unix = new DevicePath();

        public string Combine(string path1, string path2)
        {
            if (string.IsNullOrEmpty(path1))
                return path2;
            if (string.IsNullOrEmpty(path2))
                return path1;
            if (path2.StartsWith("/"))
                return path2;
            return path1.TrimEnd('/') + "/" + path2;
        }

        public string GetFileName(string path)
        {
            int i = path.LastIndexOf('/');
            return i < 0 ? path : path.Substring(i + 1);
        }

        public string GetDirectoryName(string path)
        {
            int i = path.TrimEnd('/').LastIndexOf('/');
            if (i < 0)
                return string.Empty;
            return i == 0 ? "/" : path.Substring(0, i);
        }
    }

    public class SyncPageReadEventArgs : EventArgs
    {
        public SyncPageReadEventArgs(string[] items, object userState)
        {
            Items = items;
            UserState = userState;
        }

        /// <summary>The device paths of the entries found since the last page.</summary>
        public string[] Items { get; private set; }

        public object UserState { get; private set; }
    }

    public delegate void SyncPageReadEventHandler(object sender, SyncPageReadEventArgs e);

    /// <summary>The phone's file system.</summary>
    public interface IFileManager
    {
        DevicePath Path { get; }

        bool Exists(string path);

        bool IsDirectory(string path);

        IDeviceFileInfo GetFileInfo(string path);

        IDeviceFileInfo[] GetFileAndDirectories(string path);

        bool CreateDirectory(string path);

        bool Delete(string path);

        bool DeleteDirectory(string path, bool recursive);

        /// <summary>Gives the file or folder a new name in its folder.</summary>
        bool Rename(string path, string newName);

        /// <summary>Finds entries under path whose name contains pattern, reporting them page by page.</summary>
        IAsyncTask Search(string path, string pattern, SyncCompletedHandler completed, SyncPageReadEventHandler pageRead, object userState);

        /// <summary>Copies a local file (an IFileProvider) to the phone.</summary>
        IAsyncTask PutFile(string destPath, IFileInfo source, SyncCompletedHandler completed, object userState);

        /// <summary>Moves, or copies when copy is true, a file within the phone.</summary>
        IAsyncTask MoveFile(string sourcePath, string destPath, bool copy, SyncCompletedHandler completed, object userState);

        /// <summary>Copies a file of the phone into the consumer.</summary>
        IAsyncTask GetFile(string path, IFileConsumer storage, SyncCompletedHandler completed, object userState);

        /// <summary>Writes a picture of the file (an image or video frame) into the consumer.</summary>
        IAsyncTask GetThumbnail(string path, IFileConsumer storage, Size resolution, SyncCompletedHandler completed, object userState);
    }

    public static class IFileManagerHelper
    {
        /// <summary>Copies a file of the phone to a local file.</summary>
        public static IAsyncTask ReadFile(IFileManager manager, string path, string localPath, SyncCompletedHandler completed, object userState)
        {
            return manager.GetFile(path, FileConsumer.FromFile(localPath), completed, userState);
        }

        public static IAsyncTask GetThumbnail(IFileManager manager, Stream storage, string path, Size resolution)
        {
            return manager.GetThumbnail(path, FileConsumer.FromStream(storage, false), resolution, null, null);
        }
    }
}
