/*
 * Record of one deleted path and whether it was a folder, fixed at construction and consumed by
 * FolderTreeNode.DeleteBuffer.
 */
namespace IxtaDor.DeviceRes.Files
{
    //this class stores deleted file messages
    public class DirOrFile
    {
        public DirOrFile(string path, bool isFolder)
        {
            Path = path;
            IsFolder = isFolder;
        }

        public string Path
        {
            get;
            private set;
        }

        public bool IsFolder
        {
            get;
            private set;
        }
    }
}
