// Stands for Xamarin.Mac's Foundation.NSFileManager: symbolic links and free space on this machine.
// Links are made through libc; free space is that of the mounted file system holding the path.
using System;
using System.IO;
using System.Runtime.InteropServices;

namespace Foundation
{
    public class NSFileSystemAttributes
    {
        public ulong FreeSize { get; set; }
    }

    public class NSFileManager : NSObject
    {
        [DllImport("libc", SetLastError = true)]
        static extern int symlink(string target, string linkpath);

        public static NSFileManager DefaultManager { get; } = new NSFileManager();

        public bool CreateSymbolicLink(string path, string destPath, out NSError error)
        {
            bool done = symlink(destPath, path) == 0;
            error = done ? null : new NSError();
            return done;
        }

        // The file system is the mounted drive with the longest root that contains the path.
        public NSFileSystemAttributes GetFileSystemAttributes(string path)
        {
            string full = Path.GetFullPath(path);
            DriveInfo found = null;
            foreach (DriveInfo drive in DriveInfo.GetDrives())
            {
                string root = drive.RootDirectory.FullName;
                if ((full == root || full.StartsWith(root.TrimEnd('/') + "/")) && (found == null || root.Length > found.RootDirectory.FullName.Length))
                    found = drive;
            }
            return found == null ? null : new NSFileSystemAttributes { FreeSize = (ulong)found.AvailableFreeSpace };
        }
    }
}
