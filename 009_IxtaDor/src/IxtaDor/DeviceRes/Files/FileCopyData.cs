/*
 * An immutable record of one device file or folder, set only through its constructor. It does not
 * override equality, so a Dictionary keyed by it, as in MoveFileTask, matches keys by reference.
 */
using System;

namespace IxtaDor.DeviceRes.Files
{
    public class FileCopyData
    {
        public FileCopyData(string name, string path, long size, DateTime lastWriteTime, bool isDir)
        {
            Name = name;
            Path = path;
            IsDirectory = isDir;
            FileSize = size;
            LastWriteTime = lastWriteTime;
        }

        public string Name { get; private set; }

        public string Path { get; private set; }

        public long FileSize { get; private set; }

        public DateTime LastWriteTime { get; private set; }

        public bool IsDirectory { get; private set; }
    }

}
