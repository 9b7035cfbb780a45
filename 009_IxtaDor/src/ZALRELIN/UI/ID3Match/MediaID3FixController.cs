/*
 * Keeps one device media item and applies matched ID3 tag values to it. It saves the item and
 * mirrors the chosen cover into a per-device thumbnail cache, raising events as the fix status
 * changes. Each fill first snapshots the item's current tags into beforTag, so IgnoreMedifyID3Info
 * can put them back. SaveID3Info remembers the applied cover file and hands SaveId3InfoCompleted
 * to media.Save. That callback copies the cover into the cache, refreshes the snapshot only on a
 * completed result, resets the status to None and raises SaveID3InfoCompleted. GetThumbnailImage
 * reads the same cache path, or generates the image there when it is missing or empty.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using WUL.Forms;
using System.Drawing;
using ZALRELIN.Common;
using ZALRELIN.Device;
using System.IO;
using ZALRELIN.Device.IOS;
using WUL.Ctrls;
using System.ComponentModel;
using WUL.Media;
using WUL.Localization;

namespace ZALRELIN.UI.ID3Match
{
    public class MediaID3FixController
    {
        /// <summary>
        /// 是否正在进行ID3匹配
        /// </summary>
        private bool isID3Matching = false;
        /// <summary>
        /// The item being fixed; its Path and Id also decide where its cached thumbnail lives.
        /// </summary>
        private IPlayableMedia media = null;
        /// <summary>
        /// Only the device's serial number is read, as part of the thumbnail cache file name.
        /// </summary>
        private IMobileDevice device = null;
        /// <summary>
        /// Current fix status; it changes only through ChangItemStatus or the ID3FixStatus setter,
        /// and ChangItemStatus raises ID3FixStatusChanged.
        /// </summary>
        private MediaID3FixStatus mediaID3FixStatus;
        /// <summary>
        /// 缓存在数据文件中的为明确修改前的定据
        /// </summary>
        private MediaID3Info beforTag;
        /// <summary>
        /// Cover folder taken from the last tag filled in; the CoversPath getter falls back to the
        /// thumbnail folder when it is empty.
        /// </summary>
        private string coversPath;
        /// <summary>
        /// Last cover file that existed when SaveID3Info ran; the save callback copies it into the
        /// cache, and it keeps its old value when a later save has no cover file.
        /// </summary>
        private string originalCoverPath;

        /// <summary>
        /// 匹配一首歌的ID3信息完成后触发该事件
        /// </summary>
        public MeidaIdInfoQueryCompletedHandler OneID3QueryCompleted;

        /// <summary>
        /// 匹配ID3信息进度改变触发该事件
        /// </summary>
        public ID3InfoQueryProgressChangedHandler ID3QueryProgressChanged;

        /// <summary>
        /// 保存ID3信息完成后触发该事件
        /// </summary>
        public SaveID3InfoCompletedHandler SaveID3InfoCompleted;

        /// <summary>
        /// Raised by ChangItemStatus with this controller as sender and null event args.
        /// </summary>
        public EventHandler ID3FixStatusChanged;
        public MediaID3FixController(IPlayableMedia media, IMobileDevice device)
        {
            this.media = media;
            this.device = device;
            mediaID3FixStatus = MediaID3FixStatus.None;
        }
        /// <summary>
        /// 判断ID3信息是否完整
        /// </summary>
        /// <param name="media"></param>
        /// <returns></returns>
        public bool IsID3InfoComplete(IIOSMedia media)
        {
            // Every field must be set: a non-zero track number and year, non-empty title, album,
            // artist and genre, and artwork; a null item gives false, and so does an item whose
            // year is 0 even if all else is filled.
            if (media != null && (media.TrackNumber != 0 && !String.IsNullOrEmpty(media.Title) && !String.IsNullOrEmpty(media.Album) && !String.IsNullOrEmpty(media.Artist) && !String.IsNullOrEmpty(media.Genre) && media.Year != 0 && media.HasArtwork))
                return true;
            return false;
        }
        /// <summary>
        /// Snapshots the current tags, then overwrites them from the tag object; empty tag strings
        /// clear fields, and a non-numeric track or year makes int.Parse throw to the caller. For
        /// example, "" gives 0 and "7" gives 7.
        /// </summary>
        private void FillID3Info(IIOSMedia media, MediaID3Info tag, bool isAutoFix = false)
        {
            beforTag = new MediaID3Info(media);
            // In normal mode the album is always replaced. In auto-fix mode it is replaced only
            // when the item has no album and the tag offers one, so an existing album survives
            // auto-fix.
            if ((String.IsNullOrEmpty(media.Album) && !String.IsNullOrEmpty(tag.Album_name)) || !isAutoFix)
                media.Album = tag.Album_name;
            media.Artist = tag.Artist;
            media.Title = tag.Track_title;
            media.TrackNumber = (String.IsNullOrEmpty(tag.Track_trackNum)) ? 0 : int.Parse(tag.Track_trackNum);
            media.Year = (String.IsNullOrEmpty(tag.Album_year)) ? 0 : int.Parse(tag.Album_year);
            media.Genre = tag.Album_genre;
            coversPath = tag.CoversPath;
        }
        /// <summary>
        /// Returns without doing anything when the item is not an iOS media item. Otherwise it
        /// edits the item inside BeginEdit/EndEdit and then starts the save; any exception,
        /// including a parse failure in FillID3Info, is only logged.
        /// </summary>
        public void SaveID3Info(MediaID3Info mediaTag, string coverFile, bool isAutoFix = false)
        {
            try
            {
                IIOSMedia iosMedia = media as IIOSMedia;
                if (iosMedia == null) return;
                media.BeginEdit();
                FillID3Info(iosMedia, mediaTag, isAutoFix);
                // The cover is applied only when the file exists; a missing or empty path leaves
                // the artwork unchanged.
                if (File.Exists(coverFile))
                {
                    FileProvider mediaFile = new FileProvider(coverFile);
                    iosMedia.SetThumbnail(mediaFile);
                    originalCoverPath = coverFile;
                }
                ChangItemStatus(MediaID3FixStatus.Saving, ML.GetText("INF_FixSaving", "Saving ..."));
                media.EndEdit();
                // The status stays Saving until SaveId3InfoCompleted sets it back to None.
                media.Save(SaveId3InfoCompleted);
                Loger.WriteLine("SaveID3Info media.Save");
            }
            catch (Exception ex)
            {
                Loger.WriteLine("SaveID3Info:", ex);
            }
        }
        /// <summary>
        /// Runs when the save finishes. It copies a non-empty cover into the media's own folder and
        /// into the thumbnail cache file. The finally block always resets the status and raises
        /// SaveID3InfoCompleted with the media id, whether or not the copy failed.
        /// </summary>
        private void SaveId3InfoCompleted(object sender, SyncCompletedEventArgs e)
        {
            try
            {
                // GetImageSize returns 0 for a missing or unreadable file, so zero-byte covers are
                // never copied.
                if (!String.IsNullOrEmpty(originalCoverPath) && File.Exists(originalCoverPath) && GetImageSize(originalCoverPath) > 0)//判断图片是否为空
                {
                    // Substring test on the path: a cover already inside the media's folder is not
                    // copied onto itself; reading the folder property also creates the folder.
                    if (!originalCoverPath.Contains(MediaThumbnailImageFolderPath))
                        File.Copy(originalCoverPath, Path.Combine(MediaThumbnailImageFolderPath, Path.GetFileName(originalCoverPath)), true);
                    // An existing non-empty cached thumbnail is kept, so the new cover only fills
                    // a missing or zero-length cache file.
                    if (!File.Exists(MediaThumbnailImagePath))
                        File.Copy(originalCoverPath, MediaThumbnailImagePath, true);
                    else
                    {
                        FileInfo image = new FileInfo(MediaThumbnailImagePath);
                        if (image.Length <= 0)
                            File.Copy(originalCoverPath, MediaThumbnailImagePath, true);
                    }
                }
            }
            catch (Exception ex)
            {
                Loger.WriteLine("SaveId3InfoCompleted Exception:", ex);
            }
            finally
            {
                Loger.WriteLine("SaveId3InfoCompleted finally");
                if (e.Result == SyncResult.Completed)
                    beforTag = new MediaID3Info((IIOSMedia)media);
                ChangItemStatus(MediaID3FixStatus.None,string.Empty);
                OnSaveID3InfoCompleted(sender, new SaveID3InfoCompletedEventArgs(e, (int)media.Id));
            }
        }
        /// <summary>
        /// 获取图片文件大小
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        private long GetImageSize(string filePath)
        {
            if (String.IsNullOrEmpty(filePath))
                return 0;
            try
            {
                System.IO.FileInfo imageFile = new System.IO.FileInfo(filePath);
                return imageFile.Length;
            }
            catch (Exception ex)
            {
                Loger.WriteLine("GetImageSize:", ex);
                return 0;
            }
        }
        /// <summary>
        /// Restores the snapshot in auto-fix mode, so the album comes back only if the current
        /// album is empty. The call does not save. Because FillID3Info snapshots first, beforTag
        /// afterwards holds the values that were just replaced.
        /// </summary>
        public void IgnoreMedifyID3Info()
        {
            if (beforTag == null)
            {
                ChangItemStatus(MediaID3FixStatus.None,string.Empty);
                return;
            }
            FillID3Info((IIOSMedia)Media, beforTag, true);
            ChangItemStatus(MediaID3FixStatus.None,string.Empty);
        }
        /// <summary>
        /// Marks the item as Fixing and forwards the progress with the media id attached.
        /// </summary>
        private void ID3_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            ChangItemStatus(MediaID3FixStatus.ID3Fixing, ML.GetText("INF_ID3Fixing", "Fixing"));
            OnID3QueryProgressChanged(sender, new ID3InfoQueryProgressChangedEventArgs(e,(int)media.Id));
        }
        /// <summary>
        /// Sets the status, then raises ID3FixStatusChanged.
        /// </summary>
        public void ChangItemStatus(MediaID3FixStatus mediaItemStatus,string text)
        {
            ID3FixStatus = mediaItemStatus;
            OnID3FixStatusChanged(this, null);
        }
        /// <summary>
        /// 获取媒体文件文件
        /// </summary>
        /// <returns></returns>
        public Image GetThumbnailImage(Size thumbSize)
        {
            Image img;
            string thumbPath = MediaThumbnailImagePath;
            if (!String.IsNullOrEmpty(thumbPath))
            {
                FileInfo image = new FileInfo(thumbPath);
                if (image.Exists && image.Length > 0)
                {
                    try
                    {
                        using (FileStream fs = image.OpenRead())
                        {
                            // The whole file is read into memory and the image is built from a
                            // MemoryStream, so the returned image does not keep the cache file
                            // open.
                            int size = (int)fs.Length;
                            byte[] icon = new byte[size];
                            fs.Read(icon, 0, size);
                            fs.Close();
                            img = Image.FromStream(new MemoryStream(icon));
                            return img;
                        }
                    }
                    catch (Exception ex)
                    {
                        Loger.Write(ex);
                        return null;
                    }
                }
                else
                {
                    Image oldThumb = null;
                    try
                    {
                        // FileMode.Create creates or truncates the cache file, and FileShare.None
                        // keeps others out while the thumbnail is written.
                        using (Stream destStream = new FileStream(thumbPath, FileMode.Create, FileAccess.ReadWrite, FileShare.None))
                        {
                            IAsyncTask nigongTask2 = Media.GetThumbnail(FileConsumer.FromStream(destStream, false), new Size(thumbSize.Width * 3 / 2, thumbSize.Height * 3 / 2));
                            destStream.Flush();
                            // WaitDone blocks until the thumbnail task ends; an image is built
                            // only if it succeeded and bytes were written.
                            if (nigongTask2.WaitDone() && destStream.Length > 0)
                            {
                                oldThumb = Image.FromStream(destStream, false, true);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // A partly written file is removed so the next call regenerates it instead
                        // of reading a broken image.
                        if (File.Exists(thumbPath))
                        {
                            File.Delete(thumbPath);
                        }
                        Loger.WriteLine("GetThumbnail error:", ex);
                        oldThumb = null;
                    }
                    return oldThumb;
                }
            }
            return null;
        }
        /// <summary>
        /// Empty when there is no item or it has no path. Otherwise the media path with a .jpg
        /// extension is mapped into the thumbnail cache using the device serial and media id; for
        /// example, "x/song.mp3" becomes "x/song.jpg" before mapping.
        /// </summary>
        public string MediaThumbnailImagePath
        {
            get
            {
                string path = IxtaDor.TGConfig.AppConfig.WorkingDirectory.ThumbnailCachePath;
                if (media == null || (media != null && String.IsNullOrEmpty(media.Path)))
                {
                    return string.Empty;
                }

                string str2 = Path.ChangeExtension(media.Path, ".jpg");
                return IxtaDor.TGConfig.AppConfig.WorkingDirectory.GetCachedFileName(path, device.DeviceInfo.SerialNumber, str2, media.Id, true);
            }
        }
        /// <summary>
        /// Folder named after the media id next to the cached thumbnail; reading this property
        /// creates the folder if it does not exist, and it returns empty when there is no thumbnail
        /// path.
        /// </summary>
        public string MediaThumbnailImageFolderPath
        {
            get
            {
                string path = MediaThumbnailImagePath;
                if (!String.IsNullOrEmpty(path))
                {
                    DirectoryInfo folder = new DirectoryInfo(Path.GetDirectoryName(path) + "/" + media.Id);
                    if (!folder.Exists)
                        folder.Create();
                    return folder.FullName;
                }
                return string.Empty;

            }
        }
        public IPlayableMedia Media
        {
            get
            {
                return this.media;
            }
            set { this.media = value; }
        }
        public MediaID3FixStatus ID3FixStatus
        {
            get
            { return mediaID3FixStatus; }
            set { mediaID3FixStatus = value; }
        }
        public bool IsID3Matching
        {
            get { return isID3Matching; }
            set { isID3Matching = value; }
        }
        /// <summary>
        /// Lazily defaults to the thumbnail folder, which also creates that folder on first read.
        /// </summary>
        public string CoversPath
        {
            get
            {
                if (string.IsNullOrEmpty(coversPath))
                    coversPath = MediaThumbnailImageFolderPath;
                return coversPath;
            }
            set { coversPath = value; }
        }

        /// <summary>
        /// Each On… helper raises its delegate only when a handler is attached, so raising with no
        /// subscribers is a no-op.
        /// </summary>
        private void OnID3InfoQueryCompleted(object sender, ID3InfoQueryCompleteEventArgs e)
        {
            if (OneID3QueryCompleted != null)
                OneID3QueryCompleted(sender, e);
        }
        private void OnID3QueryProgressChanged(object sender, ID3InfoQueryProgressChangedEventArgs e)
        {
            if (ID3QueryProgressChanged != null)
                ID3QueryProgressChanged(sender, e);
        }
        private void OnSaveID3InfoCompleted(object sender, SaveID3InfoCompletedEventArgs e)
        {
            if (SaveID3InfoCompleted != null)
                SaveID3InfoCompleted(sender, e);
        }
        private void OnID3FixStatusChanged(object sender, EventArgs e)
        {
            if (ID3FixStatusChanged != null)
                ID3FixStatusChanged(sender, e);
        }
    }
}
