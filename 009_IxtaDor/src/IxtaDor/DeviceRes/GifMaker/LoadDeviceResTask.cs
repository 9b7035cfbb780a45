/*
 * Copies photos or a video from a mobile device into a new folder under TEMP, and reports to
 * callers through the public ProgressChanged and Completed delegate fields. ExportResources must
 * run first, because it creates the folder and then picks one of three paths. The video
 * constructor leads to a single read of the media. ImagesToGif runs a chain in which each finished
 * copy re-enters ExportSingleRes until the list ends or Cance is set. Any other make type exports
 * the item at the current index once. The item and destFile fields are shared between starting a
 * copy and its completion handler, so only one copy can be in flight at a time.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using ZALRELIN.Common;
using ZALRELIN.Device;

namespace IxtaDor.DeviceRes.GifMaker
{
    public class LoadDeviceResTask
    {
        private IMobileDevice device;
        private IList items;
        private string temOutputRes;
        /// <summary>
        /// Holds the asynchronous read currently in flight; the progress forwarding below
        /// subscribes to it.
        /// </summary>
        private IAsyncTask singleResTask;
        /// <summary>
        /// Position of the next item in the ImagesToGif chain. ExportPhotoVideo reads it without
        /// advancing it, so on a fresh task that path exports items[0].
        /// </summary>
        private int index;
        /// <summary>
        /// Checked only between items of the chain, so a read already in flight still finishes
        /// before cancellation takes effect.
        /// </summary>
        private bool isCanced = false;
        private GifMakeType gifMaketype;
        /// <summary>
        /// Set only by the media constructor, and it takes priority over gifMaketype in
        /// ExportResources.
        /// </summary>
        private bool isExportVideo = false;
        private IPlayableMedia media;
        private string exportVideoFilePath;

        /// <summary>
        /// Each element of items is cast to PhotoPage.PhotoItem when it is exported.
        /// </summary>
        public LoadDeviceResTask(IMobileDevice device, System.Collections.IList items, GifMakeType gifMaketype)
        {
            this.device = device;
            this.items = items;
            this.gifMaketype = gifMaketype;
        }

        /// <summary>
        /// The items list stays null here, so the video path is the only one that works for this
        /// instance.
        /// </summary>
        public LoadDeviceResTask(IMobileDevice device, IPlayableMedia media) 
        {
            this.device = device;
            this.media = media;
            this.gifMaketype = GifMakeType.VideoToGif;
            this.isExportVideo = true;
        }

        public void ExportResources()
        {
            // Each call makes a new GUID-named folder, so repeated calls never share output;
            // ExportFolder returns the most recent one.
            temOutputRes = Path.Combine(Environment.GetEnvironmentVariable("TEMP"), Guid.NewGuid().ToString());
            DirectoryInfo taskDirInfo = new DirectoryInfo(temOutputRes);
            if (!taskDirInfo.Exists)
                taskDirInfo.Create();

            if (isExportVideo)
            {
                ExportVideo();
            }
            else if (gifMaketype == GifMakeType.ImagesToGif)
            {
                ExportSingleRes();
            }
            else
            {
                ExportPhotoVideo();
            }
        }

        private void ExportVideo()
        {
            // The name is the media title plus the source file's extension, with invalid
            // characters replaced. For example, a title of "a/b" and a path ending ".mov" give
            // "a_b.mov".
            exportVideoFilePath = Path.Combine(temOutputRes, Global.ReplaceFileNameInvliadChars(media.Title + Path.GetExtension(media.Path), '_'));
            // No completion callback is passed, so completion reaches callers only through the
            // Completed subscription below, with the read task's own sender and arguments.
            this.singleResTask = media.Read(exportVideoFilePath, null, null);
            singleResTask.ProgressChanged += new ProgressChangedEventHandler(singleResTask_ProgressChanged);
            singleResTask.Completed += new SyncCompletedHandler(singleResTask_Completed);
        }

        private void singleResTask_Completed(object sender, SyncCompletedEventArgs e)
        {
            if (Completed != null)
            {
                Completed(sender, e);
            }
        }

        /// <summary>
        /// Serves both the video read and the per-item downloads. Subscribers therefore also
        /// receive the whole-list percentages that ExportSingleRes raises itself.
        /// </summary>
        private void singleResTask_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            if (this.ProgressChanged != null)
            {
                ProgressChanged(sender, e);
            }
        }

        private void ExportPhotoVideo()
        {
            // If the photo is not on the device, no read starts and Completed is never raised.
            item = (IxtaDor.DeviceRes.Photo.PhotoPage.PhotoItem)items[index];
            if (item == null)
                return;
            string sourceFile = item.Photo.Path;
            destFile = Path.Combine(temOutputRes, Path.GetFileName(sourceFile));
            if (device.FileManager.Exists(item.Photo.Path))
            {
                var livePhoto = item.Photo as IIOSPhoto;
                // A live photo is fetched into the destination folder, not to destFile, so Get
                // decides the resulting file names.
                if (livePhoto.IsLivePhoto)
                {
                    DirectoryInfoConsumer destDir = new DirectoryInfoConsumer(Path.GetDirectoryName(destFile));
                    singleResTask = livePhoto.Get(destDir, OnExportPhotoVideoCompleted, item);
                }
                else
                {
                    singleResTask = item.Photo.Read(destFile, OnExportPhotoVideoCompleted, item);
                }
                if (gifMaketype == GifMakeType.ImagesToGif)
                    singleResTask.ProgressChanged += new ProgressChangedEventHandler(singleResTask_ProgressChanged);
            }
        }

        /// <summary>
        /// Ignores e and always reports success, with this task as the sender.
        /// </summary>
        private void OnExportPhotoVideoCompleted(object sender, SyncCompletedEventArgs e)
        {
            if (Completed != null)
            {
                Completed(this, new SyncCompletedEventArgs(null, SyncResult.Successful, 0, string.Empty));
            }
        }

        /// <summary>
        /// Starts one item, and the chain continues either right away after a thumbnail copy or
        /// from OnExportCompleted. Completed is raised once index passes the end of the list, or at
        /// the next step after cancellation.
        /// </summary>
        private void ExportSingleRes()
        {
            try
            {
                // An empty list reaches this branch on the first call, so Completed fires at once.
                if (index > items.Count - 1)
                {
                    if (Completed != null)
                        Completed(this, new SyncCompletedEventArgs(null, SyncResult.Successful, 0, string.Empty));
                    return;
                }
                // Cancellation is reported with the same Successful arguments as a normal finish.
                if (isCanced)
                {
                    if (Completed != null)
                        Completed(this, new SyncCompletedEventArgs(null, SyncResult.Successful, 0, string.Empty));
                    return;
                }

                if (index < items.Count)
                {
                    item = (IxtaDor.DeviceRes.Photo.PhotoPage.PhotoItem)items[index];
                    // Incrementing before reporting makes the percentage include this item. With 3
                    // items, integer division gives 33, 66 and then 100.
                    index = index + 1;
                    string sourceFile = item.Photo.Path;
                    destFile = Path.Combine(temOutputRes, Path.GetFileName(sourceFile));
                    ProgressChanged(this, new ProgressChangedEventArgs(index * 100 / items.Count, null));
                    string thumbnailFolder = TGConfig.AppConfig.WorkingDirectory.ThumbnailCachePath;
                    string thumbnailPath = TGConfig.AppConfig.WorkingDirectory.GetCachedFileName(thumbnailFolder, device.DeviceInfo.SerialNumber, item.Photo.Path, (object)item.Photo.Id, true);
                    // A cached thumbnail replaces the device download and overwrites destFile.
                    // These copies skip OnExportCompleted, so they are neither rotated nor renamed
                    // with "Ex". Each cached item also adds one level of recursion.
                    if (File.Exists(thumbnailPath))
                    {
                        File.Copy(thumbnailPath, destFile, true);
                        ExportSingleRes();
                    }
                    else
                    {
                        // With no thumbnail and no file on the device, nothing starts and the
                        // chain stops without raising Completed.
                        if (device.FileManager.Exists(item.Photo.Path))
                        {
                            var livePhoto = item.Photo as IIOSPhoto;
                            if (livePhoto.IsLivePhoto)
                            {
                                DirectoryInfoConsumer destDir = new DirectoryInfoConsumer(Path.GetDirectoryName(destFile));
                                singleResTask = livePhoto.Get(destDir, OnExportCompleted, item);
                            }
                            else
                            {
                                singleResTask = item.Photo.Read(destFile, OnExportCompleted, item);
                            }
                            if (gifMaketype == GifMakeType.ImagesToGif)
                                singleResTask.ProgressChanged += new ProgressChangedEventHandler(singleResTask_ProgressChanged);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception is logged and ends the chain without raising Completed.
                Loger.WriteLine("ExportPhotoForm ExportNext Exception:", ex);
            }
        }

        private void OnExportCompleted(object sender, SyncCompletedEventArgs e)
        {
            if (gifMaketype == GifMakeType.ImagesToGif)
            {
                Image needEditImage = null;
                string outputFile = string.Empty;
                try
                {
                    // A zero-length file leaves needEditImage null. In that case no "Ex" file is
                    // written, but the download is still deleted.
                    using (Stream fileStream = new FileStream(destFile, FileMode.Open, FileAccess.ReadWrite, FileShare.ReadWrite))
                    {
                        if (fileStream.Length > 0)
                        {
                            Image oriImage = Image.FromStream(fileStream, false, false);
                            // On Vista or later the code works on a clone and disposes the
                            // stream-backed original; on older systems it uses the original
                            // directly.
                            if (OSUtils.IsVistaOrUp)
                            {
                                needEditImage = (Image)oriImage.Clone();
                                oriImage.Dispose();
                            }
                            else
                            {
                                needEditImage = oriImage;
                            }

                            // The orientation reported by the device wins, and the EXIF tag is
                            // read only when it is not 90, 180 or 270 degrees.
                            PhotoOrientation oriOrientation = item.Photo.Orientation;
                            switch (oriOrientation)
                            {
                                case PhotoOrientation.Degree90:
                                    needEditImage.RotateFlip(RotateFlipType.Rotate90FlipNone);
                                    break;
                                case PhotoOrientation.Degree180:
                                    needEditImage.RotateFlip(RotateFlipType.Rotate180FlipNone);
                                    break;
                                case PhotoOrientation.Degree270:
                                    needEditImage.RotateFlip(RotateFlipType.Rotate270FlipNone);
                                    break;
                                default:
                                    // Reads the first two bytes of the EXIF orientation tag as an
                                    // Int16. Values other than the four handled cases, or an
                                    // ArgumentException, leave the image as it is.
                                    if (Array.IndexOf(needEditImage.PropertyIdList, PropertyTagOrientation) >= 0)
                                    {
                                        try
                                        {
                                            PropertyItem propertyItem = needEditImage.GetPropertyItem(PropertyTagOrientation);
                                            if (propertyItem != null)
                                            {
                                                switch ((EXIFOrientation)BitConverter.ToInt16(propertyItem.Value, 0))
                                                {
                                                    case EXIFOrientation.Top:
                                                        break;
                                                    case EXIFOrientation.Bottom:
                                                        needEditImage.RotateFlip(RotateFlipType.Rotate180FlipNone);
                                                        break;
                                                    case EXIFOrientation.Left:
                                                        needEditImage.RotateFlip(RotateFlipType.Rotate90FlipNone);
                                                        break;
                                                    case EXIFOrientation.Right:
                                                        needEditImage.RotateFlip(RotateFlipType.Rotate270FlipNone);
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
                        }
                    }
                    if (needEditImage != null)
                    {
                        // For example, "IMG_1.JPG" is saved as "IMG_1Ex.JPG" in the same folder.
                        outputFile = Path.Combine(Path.GetDirectoryName(destFile), Path.GetFileNameWithoutExtension(destFile) + "Ex" + Path.GetExtension(destFile));
                        needEditImage.Save(outputFile);
                        try
                        {
                            needEditImage.Dispose();
                        }
                        catch { }
                    }
                    // The raw download is removed so that the folder keeps only the processed
                    // copy. If any step fails, only the partial output is deleted, and the chain
                    // goes on to the next item either way.
                    File.Delete(destFile);
                }
                catch
                {
                    if (File.Exists(outputFile))
                        File.Delete(outputFile);
                }
                // Starts the next item. The return skips Completed here, because ExportSingleRes
                // raises it when the list ends.
                ExportSingleRes();
                return;
            }
            if (Completed != null)
            {
                Completed(this, new SyncCompletedEventArgs(null, SyncResult.Successful, 0, string.Empty));
            }
        }

        public void Cance()
        {
            isCanced = true;
        }

        /// <summary>
        /// Null until ExportResources has run.
        /// </summary>
        public string ExportFolder
        {
            get { return this.temOutputRes; }
        }

        /// <summary>
        /// Set only on the video path; otherwise it stays null.
        /// </summary>
        public string ExportVideoFilePath
        {
            get { return this.exportVideoFilePath; }
        }

        /// <summary>
        /// Public delegate fields, not events: callers assign or combine handlers directly, and
        /// ExportSingleRes invokes ProgressChanged without a null check.
        /// </summary>
        public ProgressChangedEventHandler ProgressChanged;
        public SyncCompletedHandler Completed;
        private IxtaDor.DeviceRes.Photo.PhotoPage.PhotoItem item;
        private string destFile;
        /// <summary>
        /// Standard EXIF tag id for image orientation.
        /// </summary>
        private const int PropertyTagOrientation = 0x112;
    }
}
