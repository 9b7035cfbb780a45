/*
 * Full-page viewer that shows one photo at a time from a list shared with its owner, with
 * previous, next, export, delete and close controls. LoadCurrentPhoto either shows the item's
 * cached file at once or starts an async device read into that cache path. Task callbacks pass
 * through SafeInvoke before they touch controls, and then reach LoadImage. LoadImage decodes the
 * file (HEIF first, then GDI+), applies orientation, and on a failed read falls back to the
 * thumbnail cache. Export and delete only raise events; RemovePhoto updates the view after the
 * owner removes a photo.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;
using IxtaDor.DeviceRes.GifMaker;
using IxtaDor.Util;
using ZALRELIN;
using ZALRELIN.Conversion;
using ZALRELIN.Device;
using WUL.Ctrls;
using WUL.Localization;

namespace IxtaDor.DeviceRes.Photo
{
    public partial class PhotoPreviewPage : BasePage
    {
        /// <summary>
        /// The caller's own list, not a copy; RemovePhoto removes entries from it directly.
        /// </summary>
        private List<GPhotoItem> items;
        private PhotoListItem currItem;
        private int currIndex;
        private string imagePath;
        private IAsyncTask loadTask;
        /// <summary>
        /// Stays open while the decoded image is shown; DisposeImage closes it after detaching the
        /// image.
        /// </summary>
        private Stream stream;
        /// <summary>
        /// The last navigation direction. It decides which way to step when skipping non-photo
        /// items or after the current photo is removed.
        /// </summary>
        private PreviewDirection previewDirection;
        /// <summary>
        /// The standard EXIF Orientation tag id.
        /// </summary>
        private const int PropertyTagOrientation = 0x0112;

        public event Action<GPhotoItem> OnExportPhoto;
        public event Action<GPhotoItem> OnDeletePhoto;

        public PhotoPreviewPage()
        {
            InitializeComponent();
        }

        public void Preview(List<GPhotoItem> items, int currIndex)
        {
            this.items = items;
            this.currIndex = currIndex;
            this.Show();
            this.Focus();
            this.LoadCurrentPhoto();
        }

        /// <summary>
        /// Acts only when the removed photo is the one on screen. An emptied list closes the page;
        /// otherwise the page steps in the last navigation direction.
        /// </summary>
        public void RemovePhoto(IPhoto photo)
        {
            PhotoListItem currentItem = items[currIndex] as PhotoListItem;
            if (currentItem.Photo == photo)
            {
                items.Remove(currentItem);
                if (items.Count == 0)
                {
                    btnClose_Click(btnClose, null);
                }
                else
                {
                    if (previewDirection == PreviewDirection.Next)
                    {
                        NextItem();
                    }
                    else
                    {
                        PrevItem();
                    }
                }
            }
        }

        private void LoadCurrentPhoto()
        {
            // Clamps the index into range; for example, with 5 items, an index of 7 becomes 4 and
            // -2 becomes 0.
            if (currIndex < 0)
                currIndex = 0;
            if (currIndex > items.Count - 1)
                currIndex = items.Count - 1;
            // Stops the read still running for the previous item, so its progress no longer
            // updates the label.
            CancelLoad();
            if (currItem != null)
                currItem.Selected = false;
            currItem = items[currIndex] as PhotoListItem;
            // Non-photo media is skipped by recursing through NextItem or PrevItem. The page moves
            // forward only if that was the last direction and a later item exists; otherwise it
            // moves back.
            if (currItem.Photo.MediaType != MediaType.Photo)
            {
                if (previewDirection == PreviewDirection.Next && currIndex < items.Count - 1)
                {
                    NextItem();
                    return;
                }
                PrevItem();
                return;
            }

            currItem.Selected = true;
            // The cache directory is created up front so the device read has somewhere to write.
            FileInfo info = new FileInfo(currItem.ImageCachePath);
            if (!info.Directory.Exists)
                info.Directory.Create();

            this.Text = currItem.Title;
            this.imagePath = info.FullName;

            if (info.Exists)
                LoadImage(currItem);
            else
            {
                pnlLoading.Visible = true;

                IAsyncTask task = null;
                // For an iOS photo whose state has the Thumb flag set (the masked value equals the
                // flag), the thumbnail file type is requested. If that call returns no task, or
                // the photo is not iOS, the generic Read is used.
                if (currItem.Photo is IIOSPhoto && ((int)(currItem.Photo as IIOSPhoto).PhotoState & (int)IOSPhotoState.Thumb) == (int)IOSPhotoState.Thumb)
                {
                    task = (currItem.Photo as IIOSPhoto).Get(FileConsumer.FromFile(info.FullName), IOSPhotoFileType.Thumb, OnLoadCompleted, null);
                }
                if (task == null)
                {
                    task = currItem.Photo.Read(info.FullName, OnLoadCompleted, null);
                }
                if (task != null)
                {
                    loadTask = task;
                    lblProgress.Text = string.Format(ML.GetText("INF_Loading", "Loading... {0}%"), 0);
                    lblProgress.Visible = true;
                    task.ProgressChanged += task_ProgressChanged;
                }
            }
            // Tracked on every load, including each navigation step.
            SensorsHelper.TrackerEvent("FoneM_Photos_File_PopUp", null);
        }

        private void CancelLoad()
        {
            if (loadTask != null)
            {
                loadTask.ProgressChanged -= task_ProgressChanged;
                loadTask.Cancel();
                loadTask = null;
            }
        }

        private void DisposeImage()
        {
            // The image is detached from the control before its backing stream is closed.
            imgPhoto.Image = null;
            if (stream != null)
            {
                stream.Close();
                stream = null;
            }
        }

        /// <summary>
        /// Removes a cache file that could not be shown, so the next visit reads it from the device
        /// again; delete errors are swallowed.
        /// </summary>
        private void DeleteCacheFile()
        {
            if (File.Exists(this.imagePath))
            {
                try
                {
                    File.Delete(this.imagePath);
                }
                catch
                {
                    //do nothing
                }
            }
        }

        /// <summary>
        /// When succeed is false, the device read failed, and the thumbnail cache entry is shown
        /// instead through a temporary copy. imagePath still names the full-size cache file, so a
        /// decode failure deletes that file, not the copy.
        /// </summary>
        private void LoadImage(PhotoListItem currItem, bool succeed = true)
        {
            // Buttons are updated first so navigation reflects the new index even if decoding
            // fails.
            SetButtonState();
            pnlLoading.Visible = false;
            DisposeImage();
            imgError.Visible = false;
            string path = this.imagePath;
            if (!succeed)
            {
                string thumbnailCachePath = TGConfig.AppConfig.WorkingDirectory.ThumbnailCachePath;
                path = TGConfig.AppConfig.WorkingDirectory.GetCachedFileName(thumbnailCachePath, device.DeviceInfo.SerialNumber, currItem.Photo.Path, currItem.Photo.Id, true);
                if (File.Exists(path))
                {
                    string tempPath = System.IO.Path.GetTempFileName();
                    // GetTempFileName creates a .tmp file; the copy goes to the same name with the
                    // thumbnail's extension.
                    tempPath = System.IO.Path.ChangeExtension(tempPath, System.IO.Path.GetExtension(path));
                    File.Copy(path, tempPath);
                    path = tempPath;
                }
            }
            if (File.Exists(path))
            {
                try
                {
                    stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read);
                    if (stream.Length > 0)
                    {
                        // The HEIF decoder is tried first. A null result means the stream is
                        // rewound and GDI+ decodes it instead, with image-data validation off.
                        Image image = HEIF.ImageFromStream(stream, currItem.Photo.FileName);
                        if (image == null)
                        {
                            stream.Position = 0;
                            image = Image.FromStream(stream, false, false);
                        }
                        // Orientation reported by the device takes precedence; the EXIF tag is
                        // read only when the device reports none of the three handled values.
                        PhotoOrientation orientation = currItem.Photo.Orientation;
                        switch (orientation)
                        {
                            case PhotoOrientation.Portrait:
                                image.RotateFlip(RotateFlipType.Rotate90FlipNone);
                                break;
                            case PhotoOrientation.Flip:
                                image.RotateFlip(RotateFlipType.Rotate180FlipNone);
                                break;
                            case PhotoOrientation.Landscape:
                                image.RotateFlip(RotateFlipType.Rotate270FlipNone);
                                break;
                            default:
                                // Checking PropertyIdList first avoids the ArgumentException that
                                // GetPropertyItem throws for an absent tag.
                                if (Array.IndexOf(image.PropertyIdList, PropertyTagOrientation) >= 0)
                                {
                                    try
                                    {
                                        PropertyItem item = image.GetPropertyItem(PropertyTagOrientation);
                                        if (item != null)
                                        {
                                            // The tag value is a 16-bit integer held in the first
                                            // two bytes of item.Value.
                                            EXIFOrientation exifOrientation = (EXIFOrientation)BitConverter.ToInt16(item.Value, 0);
                                            switch (exifOrientation)
                                            {
                                                case EXIFOrientation.Bottom:
                                                    image.RotateFlip(RotateFlipType.Rotate180FlipNone);
                                                    break;
                                                case EXIFOrientation.Left:
                                                    image.RotateFlip(RotateFlipType.Rotate90FlipNone);
                                                    break;
                                                case EXIFOrientation.Right:
                                                    image.RotateFlip(RotateFlipType.Rotate270FlipNone);
                                                    break;
                                                default:
                                                    break;
                                            }
                                        }
                                    }
                                    catch (ArgumentException)
                                    {
                                    }
                                }
                                break;
                        }
                        this.imgPhoto.Image = image;
                        // Zoom is used only when the image exceeds the control in either
                        // dimension. For example, 4000x3000 in 928x543 zooms, while 800x500 is
                        // centred at its own size rather than enlarged.
                        this.imgPhoto.SizeMode = this.imgPhoto.Image.Width > this.imgPhoto.Width || this.imgPhoto.Image.Height > this.imgPhoto.Height ? PictureBoxSizeMode.Zoom : PictureBoxSizeMode.CenterImage;

                    }
                }
                catch (Exception e)
                {
                    // Any decode error shows the error image, releases the stream and deletes the
                    // cache file.
                    imgError.Visible = true;
                    DisposeImage();
                    DeleteCacheFile();
                    Trace.WriteLine(string.Format("preview image {0} error: {1}", currItem.Photo.Title, e.Message));
                }
            }
            else
            {
                imgError.Visible = true;
                DisposeImage();
                DeleteCacheFile();
            }
        }

        private void OnLoadCompleted(object sender, SyncCompletedEventArgs e)
        {
            // Clearing loadTask stops a later CancelLoad from cancelling a task that has already
            // finished.
            loadTask = null;
            SafeInvoke(new SyncCompletedHandler(SafeLoadCompleted), new object[] { sender, e });
        }

        private void task_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            SafeInvoke(new ProgressChangedEventHandler(OnLoadProgress), new object[] { sender, e });
        }

        private void OnLoadProgress(object sender, ProgressChangedEventArgs e)
        {
            this.lblProgress.Text = string.Format(ML.GetText("INF_Loading", "Loading... {0}%"), e.ProgressPercentage);
        }

        private void SafeLoadCompleted(object sender, SyncCompletedEventArgs e)
        {
            // Uses the item at currIndex when the load completes, not the one captured when it
            // started.
            LoadImage(items[currIndex] as PhotoListItem, e.Result == SyncResult.Successed);
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            // Posted with BeginInvoke so the size mode is recalculated after the resize is
            // processed and the Fill-docked imgPhoto has its new size.
            BeginInvoke(new MethodInvoker(CenterImage));
        }

        private void CenterImage()
        {
            if (Visible && this.imgPhoto.Image != null)
            {
                this.imgPhoto.SizeMode = this.imgPhoto.Image.Width > this.imgPhoto.Width || this.imgPhoto.Image.Height > this.imgPhoto.Height ? PictureBoxSizeMode.Zoom : PictureBoxSizeMode.CenterImage;
            }
        }

        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);
            if (Visible)
            {
                // Any load still pending from an earlier showing is cancelled when the page
                // appears again.
                CancelLoad();
            }
        }

        private void SetButtonState()
        {
            this.btnPrev.Enabled = currIndex > 0;
            this.btnNext.Enabled = currIndex < items.Count - 1;
            this.btnExport.Enabled = true;

            PhotoListItem listItem = items[currIndex] as PhotoListItem;
            // Delete is enabled only when both the album folder and the photo carry the Writable
            // flag.
            btnDelete.Enabled = listItem != null && (listItem.PhotoAlbum.Attributes & FolderAttribute.Writable) == FolderAttribute.Writable;
            btnDelete.Enabled = btnDelete.Enabled && ((FileAttribute)listItem.Photo.Attributes & FileAttribute.Writable) == FileAttribute.Writable;
        }

        private void PrevItem()
        {
            previewDirection = PreviewDirection.Prev;
            if (currIndex > 0)
            {
                currIndex--;
            }
            LoadCurrentPhoto();
        }

        private void NextItem()
        {
            previewDirection = PreviewDirection.Next;
            if (currIndex < items.Count - 1)
            {
                currIndex++;
            }
            LoadCurrentPhoto();
        }

        private void PhotoPreviewPage_VisibleChanged(object sender, EventArgs e)
        {
            // Hiding the page releases the image and its file stream, so the cache file is not
            // held open.
            if (!this.Visible)
                DisposeImage();
        }

        private void PhotoPreviewPage_LanguageChanged(object sender, EventArgs e)
        {
            this.btnPrev.ToolTip = ML.GetText("INF_Prev", "Previous");
            this.btnNext.ToolTip = ML.GetText("INF_Next", "Next");
            this.btnExport.ToolTip = ML.GetText("INF_Export", "Export");
            this.btnDelete.ToolTip = ML.GetText("INF_Delete", "Delete");
        }

        /// <summary>
        /// The keyboard shortcuts click the matching buttons only while those buttons are enabled,
        /// so Left at the first photo does nothing.
        /// </summary>
        private void PhotoPreviewPage_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            if (Visible)
            {
                switch (e.KeyCode)
                {
                    case Keys.Escape:
                        btnClose.PerformClick();
                        break;
                    case Keys.Left:
                        if (btnPrev.Enabled)
                            btnPrev.PerformClick();
                        break;
                    case Keys.Right:
                        if (btnNext.Enabled)
                            btnNext.PerformClick();
                        break;
                    case Keys.Delete:
                        if (btnDelete.Enabled)
                            btnDelete.PerformClick();
                        break;
                }
            }
        }

        #region Events

        private void btnPrev_Click(object sender, EventArgs e)
        {
            PrevItem();
        }

        private void btnNext_Click(object sender, EventArgs e)
        {
            NextItem();
        }

        private void btnExport_Click(object sender, EventArgs e)
        {
            if (OnExportPhoto != null)
                OnExportPhoto(items[currIndex]);
        }

        private void btnDelete_Click(object sender, EventArgs e)
        {
            // The deletion itself is left to the subscriber; RemovePhoto then updates the page
            // once the photo is gone.
            if (OnDeletePhoto != null)
                OnDeletePhoto(items[currIndex]);
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            SensorsHelper.TrackerEvent("FoneM_Photos_File_ExitPopUp", null);
            // Hiding raises VisibleChanged, which disposes the displayed image.
            this.Hide();
        }

        #endregion
    }
}
