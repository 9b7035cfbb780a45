/*
 * Tree node for one device folder that also caches the folder's child entries in BufferData as
 * FileInfoBufferData objects. The loaded flags record how much of the cache is filled, and
 * ImportedUpdateBuffer merges new entries only once some loading has happened. The delete, cut and
 * rename methods patch the cache so the tree and list can follow device changes without a reload;
 * renames also rewrite the child nodes' paths. Cache entries compare equal by Path alone, and
 * Contains relies on this when imports are merged.
 */
using System;
using System.Collections.Generic;
using ZALRELIN.Device;
using WUL.Ctrls;
using WUL.Ctrls.Update;
using WUL.Localization;

namespace IxtaDor.DeviceRes.Files
{
    public class FolderTreeNode : GTreeNode
    {
        public enum NodeKind
        {
            Unknown = 0,
            Memory = 1,
            Phone = 2,
            FirstSDCard = 3,
            SecondSDCard = 4,
            UDisk = 5
        }

        private bool allSubItemsLoaded = false;
        /// <summary>
        /// Mirrors base.Text. The Text property below hides the base one, which keeps its setter
        /// private while still updating the displayed label.
        /// </summary>
        private string text = String.Empty;

        public NodeKind NodeTag { get; set; }

       public string Text
       {
           get
           {
               return text;
           }
           private set
           {
               text = value;
               base.Text = value;
           }
       }

        public string FolderPath { get; private set; }

        public DateTime ModifyTime { get; private set; }

        public FileAttribute FileAttribute { get; private set; }

        public List<FileInfoBufferData> BufferData { get; set; }

        /// <summary>
        /// result set flag for query Folders
        /// </summary>
        public bool SubDirsLoaded { get; set; }

        /// <summary>
        /// result set flag for query SubItems Includes files and folders
        /// </summary>
        public bool FilesDirectoriesLoaded
        {
            get { return allSubItemsLoaded; }
            // Only true has an effect. It also sets SubDirsLoaded, since a full load includes the
            // folders. Assigning false leaves both flags as they were.
            set
            {
                if (value == true)
                {
                    SubDirsLoaded = true;
                    allSubItemsLoaded = true;
                }
            }
        }

        public string RealPath { get; set; }

        public string RealName { get; set; }

        public bool IconlView { get; set; }

        public bool Searched { get; set; }

        public string SearchKey { get; set; }

        /// <summary>
        /// Nodes built here get ImageIndex 0; ImportedUpdateBuffer switches the child nodes it
        /// creates to 2.
        /// </summary>
        public FolderTreeNode(string folderName, string folderPath, DateTime modifyTime, FileAttribute access,
            string realPath = "" , string markRealName ="")
        {
            ImageIndex = 0;
            Text = folderName;
            FolderPath = folderPath;
            FileAttribute = access;
            ModifyTime = modifyTime;
            RealPath = realPath;
            RealName = markRealName;
        }

        #region Bufferdata Operation
        /// <summary>
        /// Returns only the entries actually added. A null list, or a node with neither loaded flag
        /// set, yields an empty list and leaves BufferData untouched.
        /// </summary>
        public List<FileInfoBufferData> ImportedUpdateBuffer(List<FileInfoBufferData> importedFiles)
        {
            List<FileInfoBufferData> importedInfos = new List<FileInfoBufferData>();
            if (importedFiles == null)
            {
                return importedInfos;
            }
            // Without either loaded flag the cache does not count as filled, so nothing is merged
            // into it.
            if (!(SubDirsLoaded || FilesDirectoriesLoaded))
            {
                // did not need update bufferdata
                return importedInfos;
            }
            if (BufferData == null)
                BufferData = new List<FileInfoBufferData>();
            foreach (FileInfoBufferData item in importedFiles)
            {
                // Contains uses FileInfoBufferData.Equals, so an entry whose Path matches exactly,
                // case-sensitively, counts as already present.
                if (BufferData.Contains(item))
                    continue;
                // Each imported folder gets a new child tree node, which is stored back on the
                // entry through item.TreeNode.
                if (item.IsFolder)
                {
                    //update treeview
                    FolderTreeNode node = new FolderTreeNode(item.Name, item.Path, item.LastWriteTime, FileAttribute.Normal);
                    node.ImageIndex = 2;
                    this.Nodes.Add(node);
                    item.TreeNode = node;
                }
                BufferData.Add(item);
                importedInfos.Add(item);
            }

            return importedInfos;
        }

        /// <summary>
        /// Appends with no duplicate or loaded-flag check. The entry is a folder with Length -1 and
        /// current timestamps.
        /// </summary>
        public void AddNewFolderBuffer(string newFolderName, string fullPath, FolderTreeNode treeNode)
        {
            if (BufferData == null)
                BufferData = new List<FileInfoBufferData>();
            BufferData.Add(new FileInfoBufferData(newFolderName, fullPath, treeNode));
        }

        /// <summary>
        /// For each deleted entry, removes the first cached item with the same path, compared
        /// case-insensitively, and the same folder flag. Deleted entries with no match are ignored.
        /// </summary>
        public void DeleteBuffer(List<DirOrFile> deletedFiles)
        {
            if (BufferData != null && deletedFiles != null)
            {
                foreach (DirOrFile deletedFile in deletedFiles)
                {
                    for (int i = 0; i < BufferData.Count; i++)
                    {
                        FileInfoBufferData item = BufferData[i];
                        // Case-insensitive here, unlike Equals, so a path that differs only in
                        // letter case still matches.
                        if (string.Compare(deletedFile.Path, item.Path, true) == 0 && item.IsFolder == deletedFile.IsFolder)
                        {
                            if (BufferData.Remove(item) == false)
                                break;
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same matching as DeleteBuffer, applied to a list of FileInfoBufferData entries.
        /// </summary>
        public void DeleteBufferAfterCut(List<FileInfoBufferData> cutFiles)
        {
            if (BufferData != null && cutFiles != null)
            {
                foreach (FileInfoBufferData cutFile in cutFiles)
                {
                    for (int i = 0; i < BufferData.Count; i++)
                    {
                        FileInfoBufferData item = BufferData[i];
                        if (string.Compare(cutFile.Path, item.Path, true) == 0 && item.IsFolder == cutFile.IsFolder)
                        {
                            BufferData.Remove(item);
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Folder rename of this node: the old path is the current FolderPath, and the parent's
        /// cache entry is updated as well.
        /// </summary>
        public void UpdateBufferData(string newPath)
        {
            UpdateBufferData(FolderPath, newPath, true, true);
        }

        /// <summary>
        /// File rename inside this folder; only the matching cached file entry changes.
        /// </summary>
        public void UpdateBufferData(string oldPath, string newPath)
        {
            UpdateBufferData(oldPath, newPath, false, true);
        }

        /// <summary>
        /// A folder rename rewrites this node and everything below it, then the parent's matching
        /// folder entry. A file rename changes one entry in this node's cache and stamps it with
        /// the current time.
        /// </summary>
        private void UpdateBufferData(string oldPath, string newPath, bool isFolder, bool isParentNodeUpdateNeeded)
        {
            if (isFolder)
            {
                InternalUpdatePath(this, newPath, true);
                if (this.ParentNode != null && isParentNodeUpdateNeeded)
                {
                    // Enumerates the parent's BufferData directly, so the parent must have a cache
                    // whenever this node has a parent.
                    foreach (FileInfoBufferData item in ((FolderTreeNode)this.ParentNode).BufferData)
                    {
                        if (string.Compare(oldPath, item.Path, true) == 0 && item.IsFolder)
                        {
                            item.Name = Global.GetFileName(newPath);
                            item.Path = newPath;
                            item.ShortCutPath = newPath;
                            break;
                        }
                    }
                }
            }
            else if (BufferData != null)
            {
                foreach (FileInfoBufferData item in BufferData)
                {

                    if (string.Compare(oldPath, item.Path, true) == 0 && item.IsFolder == isFolder)
                    {
                        item.Path = newPath;
                        item.ShortCutPath = newPath;
                        item.Name = Global.GetFileName(newPath);
                        item.LastWriteTime = DateTime.Now;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Renames a whole subtree. Each cached entry becomes newPath + "/" + the name
        /// Global.GetFileName gives for its old path. ShortCutPath follows only when it equalled
        /// Path, so a shortcut pointing elsewhere is kept. Sub-nodes recurse with their own Text
        /// appended and keep their names; for example, newPath "/sdcard/B" turns child "x" into
        /// "/sdcard/B/x".
        /// </summary>
        public void InternalUpdatePath(FolderTreeNode node, string newPath, bool isNameUpdateNeeded)
        {
            if (isNameUpdateNeeded)
                node.Text = Global.GetFileName(newPath);
            node.FolderPath = newPath;
            if (this.BufferData != null)
            {
                string tempPath = String.Empty;
                foreach (FileInfoBufferData item in BufferData)
                {
                    tempPath = newPath + "/" + Global.GetFileName(item.Path);
                    if (item.ShortCutPath == item.Path)
                        item.ShortCutPath = tempPath;

                    item.Path = tempPath;
                }
            }

            if (node.Nodes != null)
            {
                foreach (FolderTreeNode subNode in node.Nodes)
                {
                    subNode.InternalUpdatePath(subNode, newPath + "/" + subNode.Text, false);
                }
            }
        }
        #endregion
    }

    /// <summary>
    /// Cached snapshot of one child file or folder. The constructors fill it from a device file
    /// info, a copy result, a newly created folder or a local file.
    /// </summary>
    public class FileInfoBufferData
    {
        #region constructors and destructors
        public FileInfoBufferData(IDeviceFileInfo fileInfo, FolderTreeNode node)
        {
            Name = fileInfo.Name;
            Path = fileInfo.Path;
            Length = fileInfo.Length;
            FileAttributes = fileInfo.FileAttributes;
            IsFolder = fileInfo.IsFolder;
            CreationTime = fileInfo.CreationTime;
            LastWriteTime = fileInfo.LastWriteTime;
            ShortCutPath = fileInfo.ShortCutPath;
            TreeNode = node;
        }

        public FileInfoBufferData(FileCopyData copyData, string fullPath,string newName)
        {
            Name = newName;
            Path = fullPath;
            ShortCutPath = fullPath;
            Length = copyData.FileSize;
            IsFolder = copyData.IsDirectory;
            LastWriteTime = copyData.LastWriteTime;
            FileAttributes = FileAttribute.Normal;
        }

        public FileInfoBufferData(string newFolderName, string fullPath, FolderTreeNode node)
        {
            Name = newFolderName;
            Path = fullPath;
            ShortCutPath = fullPath;
            // Length -1 for a newly created folder entry.
            Length = -1;
            IsFolder = true;
            CreationTime = LastWriteTime = DateTime.Now;
            FileAttributes = FileAttribute.Normal;
            TreeNode = node;
        }

        public FileInfoBufferData(System.IO.FileInfo file, string fullPath)
        {
            Name = Global.GetFileName(fullPath);
            Path = fullPath;
            ShortCutPath = fullPath;
            Length = file.Length;
            IsFolder = false;
            CreationTime = DateTime.Now;
            LastWriteTime = file.LastWriteTime;
            FileAttributes = FileAttribute.Normal;
        }
        #endregion
        #region Properties

        public string Name
        {
            get;
            set;
        }

        public string Path
        {
            get;
            set;
        }

        public long Length
        {
            get;
            set;
        }

        public FileAttribute FileAttributes
        {
            get;
            private set;
        }

        public bool IsFolder
        {
            get;
            private set;
        }

        public DateTime CreationTime
        {
            get;
            set;
        }

        public DateTime LastWriteTime
        {
            get;
            set;
        }

        public string ShortCutPath
        {
            get;
            set;
        }

        public FolderTreeNode TreeNode
        {
            get;
            set;
        }
        #endregion
        #region overrides method
        /// <summary>
        /// Equality uses only the exact, case-sensitive Path; name, folder flag and times are
        /// ignored.
        /// </summary>
        public override bool Equals(object obj)
        {
            FileInfoBufferData item = obj as FileInfoBufferData;
            if (item == null)
                return false;
            if (item.Path == this.Path)
                return true;
            return false;
        }

        /// <summary>
        /// Hashes Path so that equal entries hash alike, keeping hash-based collections consistent
        /// with Equals. A null Path falls back to the base hash.
        /// </summary>
        public override int GetHashCode()
        {
            if (Path != null)
                return Path.GetHashCode();
            return base.GetHashCode();
        }
        #endregion
    }
}
