/*
 * Caches icons for display so each one is fetched from the system only once. File icons are
 * requested by lowercased type name from NSWorkspace, converted to an Image and kept in one
 * dictionary per size. Folder icons come from SHGetFileInfo; they are cloned before the native
 * handle is destroyed and cached under a key made from size, folder type and overlay flag. Nothing
 * is ever evicted.
 */
using AppKit;
using CoreGraphics;
using Foundation;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.InteropServices;

namespace IxtaDor
{
    public static class FilePropertyHelper
    {
        private static Dictionary<string, FileProperty> largeDic = new Dictionary<string, FileProperty>();

        private static Dictionary<string, FileProperty> smallDic = new Dictionary<string, FileProperty>();

        private static Dictionary<string, Image> folderDic = new Dictionary<string, Image>();

        /// <summary>
        /// A null or empty name becomes "Unknown", and lowercasing makes "TXT" and "txt" share one
        /// entry. On a miss GetFileIconAndAttribute fills the matching dictionary, then the entry
        /// is read back from it.
        /// </summary>
        public static FileProperty GetFileProperty(string name, IconSize size, bool linkOverlay)
        {
            FileProperty result = null;
            name = (string.IsNullOrEmpty(name) ? "Unknown" : name);
            name = name.ToLower();
            if (size == IconSize.Large)
            {
                if (!FilePropertyHelper.largeDic.ContainsKey(name))
                {
                    result = FilePropertyHelper.GetFileIconAndAttribute(name, size, linkOverlay);
                }
                result = FilePropertyHelper.largeDic[name];
            }
            else
            {
                if (!FilePropertyHelper.smallDic.ContainsKey(name))
                {
                    result = FilePropertyHelper.GetFileIconAndAttribute(name, size, linkOverlay);
                }
                result = FilePropertyHelper.smallDic[name];
            }
            return result;
        }

        /// <summary>
        /// Renders the icon at its own size into a CGImage and stores the result. Dictionary.Add
        /// throws if the key already exists, so this relies on the caller having checked for a
        /// miss.
        /// </summary>
        private static FileProperty GetFileIconAndAttribute(string name, IconSize size, bool linkOverlay)
        {
            FileProperty result = null;
            NSImage nSImage = NSWorkspace.SharedWorkspace.IconForFileType(name);
            
            CGRect proposedRect = new CGRect(0, 0, nSImage.Size.Width, nSImage.Size.Height);
            result = new FileProperty(Image.FromHbitmap(nSImage.AsCGImage(ref proposedRect, null, null).Handle), name);
            if (size == IconSize.Large)
            {
                FilePropertyHelper.largeDic.Add(name, result);
            }
            else
            {
                FilePropertyHelper.smallDic.Add(name, result);
            }
            return result;
        }

        public static Image GetFolderImage(IconSize size, FolderType folderType, bool linkOverlay)
        {
            Image image = null;
            // For example Small, Open and true give the key "SmallOpenTrue".
            string key = size.ToString() + folderType.ToString() + linkOverlay.ToString();
            if (FilePropertyHelper.folderDic.ContainsKey(key))
            {
                image = FilePropertyHelper.folderDic[key];
            }
            else
            {
                image = FilePropertyHelper.GetFolderIcon(size, folderType, linkOverlay).ToBitmap();
                FilePropertyHelper.folderDic.Add(key, image);
            }
            return image;
        }

        private static Icon GetFolderIcon(IconSize size, FolderType folderType, bool linkOverlay)
        {
            // Each option adds to the flag sum passed to SHGetFileInfo. Example: a small open
            // folder with link overlay gives 272 + 2 + 1 + 32768 = 33043.
            uint num = 272u;
            if (folderType == FolderType.Open)
            {
                num += 2u;
            }
            if (IconSize.Small == size)
            {
                num += 1u;
            }
            if (linkOverlay)
            {
                num += 32768u;
            }
            FileShell32.SHFILEINFO sHFILEINFO = default(FileShell32.SHFILEINFO);
            FileShell32.SHGetFileInfo("AnyNonEmptyStringWillDo", 16u, ref sHFILEINFO, (uint)Marshal.SizeOf<FileShell32.SHFILEINFO>(sHFILEINFO), num);
            // The clone owns its own copy, so destroying the native handle on the next line leaves
            // the returned Icon usable.
            Icon result = (Icon)Icon.FromHandle(sHFILEINFO.hIcon).Clone();
            User32.DestroyIcon(sHFILEINFO.hIcon);
            return result;
        }
    }

    /// <summary>
    /// P/Invoke wrapper used to free icon handles returned by SHGetFileInfo.
    /// </summary>
    public class User32
    {
        [DllImport("User32.dll")]
        public static extern int DestroyIcon(IntPtr hIcon);
    }

    /// <summary>
    /// Immutable pair of an icon and the lowercased type name it was looked up with.
    /// </summary>
    public class FileProperty
    {
        private Image icon;

        private string fileType;

        public Image FileIcon
        {
            get
            {
                return this.icon;
            }
        }

        public string FileType
        {
            get
            {
                return this.fileType;
            }
        }

        public FileProperty(Image fileIcon, string fileType)
        {
            this.icon = fileIcon;
            this.fileType = fileType;
        }
    }
}
