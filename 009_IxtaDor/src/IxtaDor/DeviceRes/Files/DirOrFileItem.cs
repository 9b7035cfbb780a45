/*
 * Shows one entry of a device's file browser, either a folder, a shortcut or a file, with name,
 * size, type and modification-time columns. A constructor fills the columns, through SetData when
 * device file data is supplied. Renaming and moving go through OnAfterLabelEdit, UpdateInfo and
 * UpdateFolderPath, which keep the caption and the two path fields in step. BuildThumbnail picks a
 * folder skin, reuses a cached JPEG keyed by device serial number, or asks the device for a
 * 100×100 thumbnail and writes it to that cache.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

using WUL.Ctrls;
using System.Globalization;
using WUL.Forms;
using WUL.Localization;
using WUL.Core;

namespace IxtaDor.DeviceRes.Files
{
    public partial class DirOrFileItem : GPhotoItem
    {
        /// <summary>
        /// Entries are uppercase without a dot, because CheckMediaType uppercases the extension and
        /// strips its leading dots before comparing.
        /// </summary>
        public static string[] VideoFileExtensions = new string[] { "MP4", "3GP", "MPEG", "MPG", "AVI", "MOV", "ASF", "WMV", "VOB", "MKV", "FLV", "F4V", "RM", "RMVB", "MOD", "MTS", "M2TS", "M2T", "TP", "TRP", "TS", "H.264", "M4V", "3GP" };
        public static string[] AudioFileExtensions = new string[] { "AAC", "AC3", "APE", "AIF", "AIFF", "AMR", "AU", "FLAC", "M3U", "M4A", "MKA", "MPA", "MP2", "MP3", "OGG", "WAV", "WMA", "3G2", "RA", "RAM" };
        public static string[] ImageFileExtensions = new string[] { "JPG", "JPEG", "BMP", "PNG", "TIF", "ICO" };

        readonly static string folderText = ML.GetText("INF_Folder", "Folder");
        readonly static string shortCutText = ML.GetText("INF_ShortCut", "Shortcut");

        private ZALRELIN.Device.IMobileDevice device;

        string fullPath;
        string shortCutPath;
        FileItemType itemType;
        string caption;

        /// <summary>
        /// Builds a folder entry from a bare name and path. Its time is the current time, its size
        /// is -1 and its shortcut path equals its full path.
        /// </summary>
        public DirOrFileItem(ZALRELIN.Device.IMobileDevice device, string filename, string fullPath)
            : base(filename)
        {
            InitializeComponent();
            this.device = device;
            this.Text = filename;
            NameItem.Text = filename;
            TypeItem.Text = folderText;
            DateTime dtNow = DateTime.Now;
            ModifyTimeItem.Text = dtNow.ToString();
            ModifyTime = dtNow;
            this.fullPath = fullPath;
            shortCutPath = fullPath;
            itemType = FileItemType.Folder;
            FileSize = -1;
            TypeText = TypeItem.Text;
            ModifyTimeText = ModifyTimeItem.Text;
            FileAttribute = ZALRELIN.Device.FileAttribute.Directory | ZALRELIN.Device.FileAttribute.Normal;
        }

        public DirOrFileItem(ZALRELIN.Device.IMobileDevice device, ZALRELIN.Device.IDeviceFileInfo fileInfo)
            : base(fileInfo.Name)
        {
            InitializeComponent();
            this.device = device;
            SetData(fileInfo.Name, fileInfo.Path, fileInfo.ShortCutPath, fileInfo.FileAttributes, fileInfo.LastWriteTime, fileInfo.Length, fileInfo.IsFolder, null);
        }

        public DirOrFileItem(ZALRELIN.Device.IMobileDevice device, FileInfoBufferData fileInfobuffer) : base(fileInfobuffer.Name)
        {
            InitializeComponent();
            this.device = device;
            SetData(fileInfobuffer.Name, fileInfobuffer.Path, fileInfobuffer.ShortCutPath, fileInfobuffer.FileAttributes, fileInfobuffer.LastWriteTime, fileInfobuffer.Length, fileInfobuffer.IsFolder, fileInfobuffer.TreeNode);
        }

        /// <summary>
        /// Hides the base Text and keeps its own copy in caption, so the getter returns the caption
        /// even if base.Text is changed elsewhere.
        /// </summary>
        public string Text
        {
            get
            {
                return caption;
            }
            set
            {
                base.Text = value;
                caption = value;
            }
        }

        public string FullPath
        {
            get { return fullPath; }
            set { fullPath = value; }
        }

        public string ShortCutPath
        {
            get { return shortCutPath; }
            set { shortCutPath = value; }
        }

        public FileItemType ItemType
        {
            get { return itemType; }
        }

        public FolderTreeNode TreeNode { get; set; }

        public ZALRELIN.Device.FileAttribute FileAttribute { get; set; }

        public string TypeText { get; private set; }

        public string ModifyTimeText { get; private set; }

        public DateTime ModifyTime { get; private set; }

        public long FileSize { get; private set; }

        public FileViewType viewType { get;  set; }


        /// <summary>
        /// Returns 0 for an empty name or an unknown extension. For example, if Global.GetExtension
        /// gives ".mp4" for "clip.mp4", it becomes "MP4" and is found in the video list.
        /// </summary>
        public static ZALRELIN.Device.MediaType CheckMediaType(string fileName)
        {
            if (string.IsNullOrEmpty(fileName))
                return 0;
            
            string fileExt = Global.GetExtension(fileName).TrimStart('.').ToUpper();

            if (Array.Exists(AudioFileExtensions, item => item == fileExt))
                return ZALRELIN.Device.MediaType.Audio;
            if (Array.Exists(VideoFileExtensions, item => item == fileExt))
                return ZALRELIN.Device.MediaType.Video;
            if (Array.Exists(ImageFileExtensions, item => item == fileExt))
                return ZALRELIN.Device.MediaType.Image;
            return 0;
        }

        private void SetData(string name, string path, string shortCutPath, ZALRELIN.Device.FileAttribute fileAttributes, DateTime lastWriteTime, long length, bool isFolder, FolderTreeNode treeNode)
        {
            caption = name;
            NameItem.Text = name;
            this.fullPath = path;
            this.shortCutPath = shortCutPath;
            FileAttribute = fileAttributes;
            
            // A write time of DateTime.MinValue counts as unknown. The fixed fallback text is
            // parsed with the invariant culture, so ModifyTime matches the displayed text under
            // any current culture.
            if (lastWriteTime > DateTime.MinValue)
            {
                ModifyTime = lastWriteTime;
                ModifyTimeText = lastWriteTime.ToString();
            }
            else
            {
                ModifyTimeText = "1970-01-01 08:00:00";
                ModifyTime =DateTime.Parse(ModifyTimeText, CultureInfo.InvariantCulture.DateTimeFormat);
            }
            ModifyTimeItem.Text = ModifyTimeText;

            // A folder counts as a shortcut only when its shortcut path is non-empty and differs
            // from its path. For example, path "/a/b" with shortcut "/c" is a ShortCut, while ""
            // or "/a/b" gives a Folder. Folders keep size -1 and leave the size column empty.
            if (isFolder)
            {
                FileSize = -1;
                itemType = string.IsNullOrEmpty(shortCutPath) || path == shortCutPath ? FileItemType.Folder : FileItemType.ShortCut;
                TypeItem.Text = ItemType == FileItemType.Folder ? folderText : shortCutText;
            }
            else
            {
                FileSize = length;
                // The type column comes from the extension's registered file type, not from the
                // device.
                FileProperty fileProperty = FilePropertyHelper.GetFileProperty(Global.GetExtension(name), IconSize.Small, false);
                TypeItem.Text = fileProperty.FileType;
                SizeItem.Text = Global.GetFileSizeStr(length);
                itemType = FileItemType.File;
            }

            TypeText = TypeItem.Text;

            // A null node keeps any TreeNode that was already set.
            if (treeNode != null)
            {
                this.TreeNode = treeNode;
            }
        }

        public void ShowEditor()
        {
            this.BeginEdit(0, caption);
        }
        
        /// <summary>
        /// Ignores the edit when the item is being disposed. An empty, whitespace-only or cancelled
        /// label leaves the caption unchanged.
        /// </summary>
        protected override void OnAfterLabelEdit(LabelEditEventArgs e)
        {
            if (this.Disposing || this.IsDisposed) return;

            base.OnAfterLabelEdit(e);
            if (string.IsNullOrEmpty(e.Label) || string.IsNullOrEmpty(e.Label.Trim()) || e.CancelEdit)
            {
                return;
            }
            Text = e.Label;
            NameItem.Text = e.Label;
        }

        /// <summary>
        /// Refreshes the type column only for files whose extension changed. Both path fields are
        /// set to the new path. Only the displayed time changes; ModifyTime and ModifyTimeText keep
        /// their earlier values. Text is re-synced from the name column even when newFullPath is
        /// empty.
        /// </summary>
        public void UpdateInfo(string newFullPath)
        {
            if (!string.IsNullOrEmpty(newFullPath))
            {
                if (itemType == FileItemType.File && Global.GetExtension(fullPath) != Global.GetExtension(newFullPath))
                {
                    FileProperty fileProperty = FilePropertyHelper.GetFileProperty(Global.GetExtension(newFullPath), IconSize.Small, false);
                    TypeItem.Text = fileProperty.FileType;
                }
                fullPath = shortCutPath = newFullPath;
                ModifyTimeItem.Text = DateTime.Now.ToString();

                if (viewType == FileViewType.Search)
                {
                    this.ToolTip = this.FullPath;
                }
            }
            Text = NameItem.Text;
            base.Text = NameItem.Text;
        }

        /// <summary>
        /// Rebuilds the path from the parent and the current caption. For example, "/sdcard" and
        /// "a.txt" give "/sdcard/a.txt". A shortcut keeps its own target path.
        /// </summary>
        public void UpdateFolderPath(string newFolderPath)
        {
            this.fullPath = newFolderPath + "/" + this.Text;
            if (itemType != FileItemType.ShortCut)
            {
                this.shortCutPath = this.fullPath;
            }
        }
       
        /// <summary>
        /// Swaps the extension for ".jpg", so "/x/a.mp4" is cached as "a.jpg" under the thumbnail
        /// cache path for this device's serial number.
        /// </summary>
        private string ThumbnailCacheImageFile(string fileName)
        {
            string filePath = TGConfig.AppConfig.WorkingDirectory.ThumbnailCachePath;
            string saveFileName = Path.ChangeExtension(fileName, ".jpg");
            return TGConfig.AppConfig.WorkingDirectory.GetCachedFileName(filePath, device.DeviceInfo.SerialNumber, saveFileName, null, true);
        }

        /// <summary>
        /// Sets the cover skin through SafeInvoke, then reports the thumbnail as failed through
        /// BuildThumbnailError.
        /// </summary>
        private void BuildDefaultFileThumnail(string FileSkinName)
        {
            SafeInvoke(delegate() { this.CoverSkin = FileSkinName; });
            BuildThumbnailError();
        }

        private delegate void UpdateItemInfo(ZALRELIN.Device.IDeviceFileInfo info);
        /// <summary>
        /// On success, only writes the decoded image to the cache file that BuildThumbnail reads,
        /// then returns. If the task is null, fails or yields no bytes, audio, video and image
        /// files all fall back to the same default skin.
        /// </summary>
        private void ShowThumbnail(string filePath, ZALRELIN.Device.MediaType mediaType)
         {
             ZALRELIN.Device.IAsyncTask thumbnailTask = null;
             try
             {
                 using (Stream stream = new MemoryStream())
                 {
                     thumbnailTask = ZALRELIN.Device.IFileManagerHelper.GetThumbnail(device.FileManager, stream, fullPath, new Size(100, 100));
                     if (thumbnailTask != null)
                     {
                         if (thumbnailTask.WaitDone() && stream.Length > 0)
                         {
                             using (Image img = Image.FromStream(stream, false, false))
                             {
                                 string cachedFileName = ThumbnailCacheImageFile(fullPath);
                                 img.Save(cachedFileName);
                                 return;
                             }
                         }
                     }
                     switch(mediaType)
                     {
                         case ZALRELIN.Device.MediaType.Audio:
                             BuildDefaultFileThumnail("imgOtherRes");
                             break;
                         case ZALRELIN.Device.MediaType.Video:
                             BuildDefaultFileThumnail("imgOtherRes");
                             break;
                         case ZALRELIN.Device.MediaType.Image:
                             BuildDefaultFileThumnail("imgOtherRes");
                             break;
                     }
                 }
             }
             finally
             {
                 thumbnailTask = null;
             }
         }


        /// <summary>
        /// Folders and shortcuts never get a real thumbnail. Files are served from the cache when a
        /// non-empty cached JPEG exists. Otherwise media files are fetched from the device and
        /// other files get a default skin.
        /// </summary>
        protected override void BuildThumbnail()
        {
            if (itemType == FileItemType.Folder || itemType == FileItemType.ShortCut)
            {
                SafeInvoke(delegate() { CoverSkin = "imgFolderRes"; });
                BuildThumbnailError();
                return;
            }
           
            //generate thumbnail, get from cache first
            string cachedFileName = ThumbnailCacheImageFile(fullPath);
            var cachedFile = new FileInfo(cachedFileName);
            if (cachedFile.Exists && cachedFile.Length > 0)
            {
                // The icon's image location is set only once, so a later call does not replace an
                // existing image.
                if (string.IsNullOrEmpty(imgIcon.ImageLocation))
                {
                    imgIcon.ImageLocation = cachedFileName;
                }
                // The cached image becomes the item's FileName only in large-icon view. Other
                // views clear it.
                if (ListView.View == System.Windows.Forms.View.LargeIcon)
                {
                    FileName = cachedFileName;
                }
                else
                {
                    FileName = null;
                }
                base.BuildThumbnail();
                return;
            }

            var mediaType = CheckMediaType(fullPath);
            try
            {
                if (mediaType == ZALRELIN.Device.MediaType.Audio || mediaType == ZALRELIN.Device.MediaType.Video || mediaType == ZALRELIN.Device.MediaType.Image)
                {
                    ShowThumbnail(fullPath, mediaType);
                }
                else
                {
                    SafeInvoke(delegate() { CoverSkin = "imgOtherRes"; });
                    BuildThumbnailError();
                }
            }
            catch (Exception ex)
            {
                // Deletes the cache file so that a partly written JPEG is not later taken as a
                // valid cached thumbnail.
                File.Delete(cachedFileName);
                System.Diagnostics.Trace.WriteLine("GetThumbnail error:" + ex.Message);
            }

        }

        private void imgIcon_Paint(object sender, WUL.Forms.SkinPaintEventArgs e)
        {
            OnPaintIconImage(e, imgIcon.ClientRectangle, Padding.Empty);
        }

        /// <summary>
        /// Limits the rename box to the name column's maximum width and a height of 18, inside
        /// BeginUpdate/EndUpdate.
        /// </summary>
        protected override void InitLabelEditor(GTextBox editor, int subItemIndex)
        {
            base.InitLabelEditor(editor, subItemIndex);
            editor.BeginUpdate();
            editor.MaximumSize = new Size(NameItem.MaximumSize.Width, 18);
            editor.EndUpdate();
        }

        /// <summary>
        /// Centers the icon vertically. With the designer's height of 40 and an icon height of 18,
        /// Top is (40 - 18) / 2 = 11.
        /// </summary>
        private void NameItem_SizeChanged(object sender, EventArgs e)
        {
            imgIcon.Top = (Height - imgIcon.Height) / 2;
        }

    }

}
