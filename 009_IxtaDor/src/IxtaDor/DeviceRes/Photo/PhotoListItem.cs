/*
 * Shows one device photo or video as a tile in a list, with video, iCloud and "best" overlays and
 * a selection checkbox that appears on hover or when the tile is selected. Preview and export
 * clicks are re-raised as events with the tile as sender. A thumbnail is read from a per-device
 * cache file when that file has content. Otherwise the photo's GetThumbnail task is awaited into
 * memory, center-cropped to a thumbSize square by GetThumbImg and CalcClipRect, rotated to the
 * photo's orientation, displayed and written back to the cache path. A rename through label
 * editing validates the name, saves it asynchronously, and on completion returns to the UI thread
 * to clear cached files or roll back the title before rebuilding the thumbnail.
 */
using System;
using System.IO;
using System.Diagnostics;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Text.RegularExpressions;

using WUL.Ctrls;
using WLib=WUL.Localization;
using ZALRELIN.Device;
using IxtaDor.Util;
using static IxtaDor.TGConfig;

namespace IxtaDor.DeviceRes.Photo
{
    public class PhotoListItem : GPhotoItem
    {
        private IMobileDevice device = null;
        private IPhotoAlbum album = null;
        private IPhoto photo = null;
        /// <summary>
        /// Device thumbnail fetch in progress; it is kept so Dispose can cancel it, and it is reset
        /// to null in BuildThumbnail's finally block.
        /// </summary>
        private IAsyncTask thumbTask = null;
        private SyncItemCompletedHandler deleteCompleted = null;
        /// <summary>
        /// True between hover and mouse leave; while it is set, selection changes do not hide the
        /// checkbox.
        /// </summary>
        private bool mouseInItem = false;
        /// <summary>
        /// Size of the category this tile belongs to; OnLoad reads it to choose thumbSize.
        /// </summary>
        private int categoryItemCount = 0;
        /// <summary>
        /// Edge in pixels of the square thumbnail that is requested and cached; it stays 0 until
        /// OnLoad sets it.
        /// </summary>
        private int thumbSize;

        #region Controls
        private System.ComponentModel.IContainer components;
        private GImage imgVideo;
        private GButton btnPreview;
        private GCheckBox cbSelect;
        private GImage imgiCloudSign;
        private GImage imgBest;
        #endregion

        public event EventHandler PreviewButtonClick;
        public event EventHandler ExportButtonClick;

        /// <summary>
        /// photo must be non-null, because its Title is passed to the base and its MediaType and
        /// StoreMedium are read here. The preview button shares the video overlay's visibility, so
        /// it appears only for videos.
        /// </summary>
        public PhotoListItem(IMobileDevice device, IPhotoAlbum album, IPhoto photo,
            SyncItemCompletedHandler deleteCompleted, int categoryItemCount)
            : base(photo.Title)
        {
            InitializeComponent();

            this.device = device;
            this.album = album;
            this.photo = photo;
            this.deleteCompleted = deleteCompleted;

            imgVideo.Visible = (photo.MediaType == MediaType.Video);
            btnPreview.Visible = imgVideo.Visible;
            imgiCloudSign.Visible = photo.StoreMedium == StoreMedium.iCloud;
            this.categoryItemCount = categoryItemCount;
        }

        /// <summary>
        /// Set when the tile lives in a favorites album; Category takes the folder category from
        /// it.
        /// </summary>
        public IFavoriteItem FavoriteItem { get; set; }

        public IPhotoAlbum PhotoAlbum
        {
            get { return album; }
        }

        public long MediaSize
        {
            get { return photo == null ? 0 : photo.Size; }
        }

        public bool IsShowBest
        {
            set { imgBest.Visible = value; }
        }

        public string Title
        {
            get { return photo == null ? String.Empty : photo.Title; }
        }

        public IPhoto Photo
        {
            get { return photo;}
        }

        public string FilePath
        {
            get { return photo == null ? String.Empty : photo.Path; }
        }

        /// <summary>
        /// Cache name is built from the device serial number, the photo path and the photo id. HEIC
        /// files are keyed by their base name with a .JPG extension instead, so IMG_1.HEIC uses the
        /// cached name of IMG_1.JPG.
        /// </summary>
        public string ThumbnailCacheImagePath
        {
            get
            {
                string dir = AppConfig.WorkingDirectory.ThumbnailCachePath;
                if(Path.GetExtension(photo.Path).ToUpper()==".HEIC")
                {
                    return AppConfig.WorkingDirectory.GetCachedFileName(dir,device.DeviceInfo.SerialNumber, Path.GetFileNameWithoutExtension(photo.Path)+".JPG", photo.Id, true);
                }
                else
                    return AppConfig.WorkingDirectory.GetCachedFileName(dir, device.DeviceInfo.SerialNumber, photo.Path, photo.Id, true);
            }
        }

        public string ImageCachePath
        {
            get
            {
                string dir = AppConfig.WorkingDirectory.ImageCachePath;
                return AppConfig.WorkingDirectory.GetCachedFileName(dir, device.DeviceInfo.SerialNumber, photo.Path, photo.Id, true);
            }
        }

        /// <summary>
        /// Favorites albums report their FavoriteItem folder's category, or None when no
        /// FavoriteItem is set. Any other album is read as an IPhotoFolder.
        /// </summary>
        public MediaFolderCategory Category
        {
            get
            {
                if (album is IFavoriteFolder)
                {
                    if (FavoriteItem == null) return MediaFolderCategory.None;
                    return FavoriteItem.Folder.Category;
                }
                return (album as IPhotoFolder).Category;
            }
        }

        /// <summary>
        /// Cancels a running thumbnail fetch before releasing components. Exceptions raised during
        /// disposal are ignored.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            try
            {
                if (thumbTask != null)
                {
                    thumbTask.Cancel();
                }
                if (disposing && (components != null))
                {
                    components.Dispose();
                }
                base.Dispose(disposing);
            }
            catch { }
        }

        /// <summary>
        /// Larger categories get smaller thumbnails. For example, 5000 items gives 100 px and 9000
        /// items gives 60 px.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            //根据照片个数，算出图片显示大小(效能问题)
            if (categoryItemCount < 4000)
                thumbSize = 120;
            else if (categoryItemCount < 6000)
                thumbSize = 100;
            else if (categoryItemCount < 8000)
                thumbSize = 80;
            else
                thumbSize = 60;

            SetViewStyle();
            if (photo != null)
            {
                Load(photo);
            }
        }

        /// <summary>
        /// Hides the checkbox and sets the button tooltip to Preview for photos and Play for any
        /// other type. Video overlays get a dark gray background. Failures are traced with the
        /// photo title.
        /// </summary>
        public void Load(IPhoto photo)
        {
            try
            {
                cbSelect.Visible = false; ;
                btnPreview.ToolTip = photo.MediaType == MediaType.Photo ? WLib.ML.GetText("INF_Preview", "Preview") : WLib.ML.GetText("INF_Play", "Play");
                if (photo.MediaType == MediaType.Video)
                {
                    imgVideo.BackColor = Color.FromArgb(0x40, 0x40, 0x40);
                }
            }
            catch (Exception exp)
            {
                Trace.WriteLine(String.Format("PhotoItem Load Photo {0} Exception: {1}", photo.Title, exp.ToString()));
            }
        }

        /// <summary>
        /// Moves the checkbox onto the tile at a DPI-scaled 8,8 position, hidden, and clears the
        /// tile text.
        /// </summary>
        private void SetViewStyle()
        {
            this.cbSelect.Parent = this;
            this.cbSelect.Visible = false;
            this.cbSelect.Location = new Point(Global.Scale(8), Global.Scale(8));
            this.Text = String.Empty;
        }

        /// <summary>
        /// Runs on the UI thread after the rename save. Success deletes the cached thumbnail and
        /// image files, and failure restores the title with RejectChanges. The thumbnail is rebuilt
        /// in both cases.
        /// </summary>
        private void SafeChangeName(object sender, SyncItemCompletedEventArgs e)
        {
            if (e.Result == SyncResult.Succeed)
            {
                DeleteCachedFile();
            }
            else
            {
                photo.RejectChanges();
            }
            RebuildThumb();
        }

        /// <summary>
        /// Empty labels and labels equal to the current title are ignored. Only items that are not
        /// in the New state are checked against the forbidden-character pattern, and a match
        /// cancels the edit.
        /// </summary>
        protected override void OnAfterLabelEdit(LabelEditEventArgs e)
        {
            base.OnAfterLabelEdit(e);
            if (!String.IsNullOrEmpty(e.Label) && e.Label != photo.Title)
            {
                //IOS:/\\:*?\"<>|(不能存)
                //Android:/(不能存)
                var r = new Regex("[/\\\\:\\*\\?\"<>\\|\\$]");
                //非新增时做验证
                if (photo.ItemState != DataItemState.New && r.IsMatch(e.Label))
                {
                    MsgBox.ShowWarn(String.Format(WLib.ML.GetText("INF_FileNameIllegal", "The character that you enter is illegal."), "/\\:*?\"<>|"));
                    e.CancelEdit = true;
                    return;
                }

                // The title changes inside BeginEdit/EndEdit and is then saved asynchronously.
                // OnChangeName receives the result.
                photo.BeginEdit();
                photo.Title = e.Label;
                this.Text = e.Label;
                photo.EndEdit();
                photo.Save(OnChangeName, this);
            }
        }

        /// <summary>
        /// Save completion is routed through SafeInvoke so that SafeChangeName touches the control
        /// on the UI thread.
        /// </summary>
        private void OnChangeName(object sender, SyncItemCompletedEventArgs e)
        {
            SafeInvoke(new SyncItemCompletedHandler(SafeChangeName), sender, e);
        }

        /// <summary>
        /// Removes both the thumbnail and the full-image cache files. A failure on one is traced
        /// and does not stop the other deletion.
        /// </summary>
        private void DeleteCachedFile()
        {
            //delete thumbnail cache
            string fileName = ThumbnailCacheImagePath;
            if (File.Exists(fileName))
            {
                try
                {
                    File.Delete(fileName);
                }
                catch (Exception exp)
                {
                    Trace.WriteLine("Delete thumbnail error: ", exp.Message);
                }
            }
            //delete image cache
            fileName = ImageCachePath;
            if (File.Exists(fileName))
            {
                try
                {
                    File.Delete(fileName);
                }
                catch (Exception exp)
                {
                    Trace.WriteLine("Delete image cache error: ", exp.Message);
                }
            }
        }
        /// <summary>
        /// The checkbox mirrors selection. While the mouse is over the tile it stays visible;
        /// otherwise it shows only when checked.
        /// </summary>
        protected override void OnSelectedChanged(GCustomListSelectItemEventArgs e)
        {
            base.OnSelectedChanged(e);
            cbSelect.Checked = Selected;
            if (!mouseInItem)
            {
                cbSelect.Visible = cbSelect.Checked;
            }
        }

        protected override void OnLanguageChanged(EventArgs args)
        {
            base.OnLanguageChanged(args);
        }

        /// <summary>
        /// Places the video overlay along the bottom of the icon area, one pixel inside its right
        /// and bottom edges.
        /// </summary>
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            Rectangle portion = GetPortionRect(ItemBoundsPortion.Icon);
            if (!portion.IsEmpty)
            {
                imgVideo.SetBounds(portion.X,
                   portion.Bottom - imgVideo.Height - 1,
                   portion.Width - 1, imgVideo.Height);
            }
        }

        /// <summary>
        /// Rotates the decoded image in place to match the photo orientation before the base uses
        /// it. Items in the New state, and orientations other than the three listed, keep the image
        /// as it is.
        /// </summary>
        protected override void BuildThumbnail(Image image)
        {
            if (image != null)
            {
                image.RotateFlip(RotateFlipType.RotateNoneFlipNone);
                if (photo.ItemState != DataItemState.New)
                {
                    switch (photo.Orientation)
                    {
                        case PhotoOrientation.Rot90:
                            image.RotateFlip(RotateFlipType.Rotate90FlipNone);
                            break;
                        case PhotoOrientation.Rot180:
                            image.RotateFlip(RotateFlipType.Rotate180FlipNone);
                            break;
                        case PhotoOrientation.Rot270:
                            image.RotateFlip(RotateFlipType.Rotate270FlipNone);
                            break;
                    }
                }
            }

            base.BuildThumbnail(image);
        }

        /// <summary>
        /// Fetches only when no FileName is set yet and the photo is neither New nor Deleted. When
        /// that condition fails, photos (not videos) fall back to the base build.
        /// </summary>
        protected override void BuildThumbnail()

        {
            if (String.IsNullOrEmpty(FileName) && photo != null && photo.ItemState != DataItemState.New && photo.ItemState != DataItemState.Deleted)
            {
                //create path
                string path = ThumbnailCacheImagePath;
                if (!String.IsNullOrEmpty(path))
                {
                    FileInfo fileinfo = new FileInfo(path);
                    // A cache file with content is reused without contacting the device.
                    if (fileinfo.Exists && fileinfo.Length > 0)
                    {
                        FileName = path;
                        base.BuildThumbnail();
                        return;
                    }
                    else if (Owner == null)
                        return;
                    // Reached only when the tile has an Owner. WaitDone blocks this call until the
                    // device thumbnail task ends.
                    try
                    {
                        using (Stream stream = new MemoryStream())
                        {
                            thumbTask = photo.GetThumbnail(stream, new Size(thumbSize, thumbSize), null, null);
                            if (thumbTask.WaitDone() && stream.Length > 0)
                            {
                                FileName = path;
                                // The stream was just written, so it is rewound before decoding.
                                stream.Position = 0;

                                using (System.Drawing.Image tImg = System.Drawing.Image.FromStream(stream, false, false))
                                {
                                    // Copying into a new Bitmap frees the image from the memory
                                    // stream, which is disposed when the using block ends.
                                    Bitmap dImg = new Bitmap(tImg);

                                    // BuildThumbnail rotates dImg in place, so the file saved to
                                    // the cache already has the photo's orientation.
                                    dImg = GetThumbImg(dImg, new Size(thumbSize, thumbSize));
                                    BuildThumbnail(dImg);
                                    dImg.Save(path);
                                }
                            }
                            else if (!Disposing && !thumbTask.IsCancelled)
                            {
                                // An error thumbnail is shown only when the tile is not disposing
                                // and the task was not cancelled.
                                BuildThumbnailError();
                            }
                        }
                    }
                    catch (Exception exp)
                    {
                        // Any exception deletes the cached files, so a partial result is not
                        // picked up by the next build.
                        DeleteCachedFile();
                        System.Diagnostics.Trace.WriteLine("GetThumbnail error:" + exp.Message);
                    }
                    finally
                    {
                        thumbTask = null;
                    }
                    return;
                }
            }
            else if (Photo != null && Photo.MediaType == MediaType.Photo)
            {
                base.BuildThumbnail();
                return;
            }
        }

        /// <summary>
        /// Scales the centred crop of img into a needSize bitmap. The 24-bit RGB format has no
        /// alpha, so the transparent clear comes out as black.
        /// </summary>
        public Bitmap GetThumbImg(Bitmap img, Size needSize)
        {
            // Source region with the target's aspect ratio, so the result fills needSize without
            // stretching.
            Rectangle clipRect = this.CalcClipRect(new Rectangle(0, 0, img.Width, img.Height), new Rectangle(0, 0, needSize.Width, needSize.Height));
            using (Bitmap bitmap = new Bitmap(needSize.Width, needSize.Height, System.Drawing.Imaging.PixelFormat.Format24bppRgb))
            {
                using (Graphics graphics = Graphics.FromImage(bitmap))
                {
                    graphics.Clear(Color.Transparent);
                    graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
                    graphics.SmoothingMode = SmoothingMode.HighQuality;
                    graphics.DrawImage(img, new Rectangle(0, 0, needSize.Width, needSize.Height), clipRect, GraphicsUnit.Pixel);

                    // Cloned so the returned bitmap outlives the drawing surface disposed below.
                    Bitmap returnBitmap = bitmap.Clone() as Bitmap;
                    graphics.Dispose();
                    bitmap.Dispose();

                    return returnBitmap;
                }
            }
        }

        #region 图片按最小长度切取中间部分

        /// <summary>
        /// 通过限制的宽高，返回切图的范围
        /// </summary>
        private Rectangle CalcClipRect(Rectangle srcRect, Rectangle destRect)
        {
            // Returns the largest rectangle with destRect's aspect ratio centred in srcRect. For a
            // 400x300 source and a 120x120 target, 1.333 ≥ 1 gives width 300 and x = (400-300)/2 =
            // 50, so the result is (50,0,300,300). A 300x400 source gives (0,50,300,300).
            Rectangle rect = Rectangle.Empty;
            double destRate = ((double)destRect.Width / (double)destRect.Height);
            if (((double)srcRect.Width / (double)srcRect.Height) >= destRate)
            {
                int intSrcWidth = (int)(srcRect.Height * destRate);
                rect = new Rectangle((srcRect.Width - intSrcWidth) / 2, 0, intSrcWidth, srcRect.Height);
            }
            else
            {
                int intSrcHeight = (int)(srcRect.Width / destRate);
                rect = new Rectangle(0, (srcRect.Height - intSrcHeight) / 2, srcRect.Width, intSrcHeight);
            }

            return rect;
        }

        #endregion

        /// <summary>
        /// Hover shows the checkbox whether or not the tile is selected; mouse leave restores
        /// visibility to the checked state.
        /// </summary>
        protected override void OnMouseHover(EventArgs e)
        {
            base.OnMouseHover(e);
            this.cbSelect.Visible = true;
            mouseInItem = true;
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            cbSelect.Visible = cbSelect.Checked;
            mouseInItem = false;
        }

        /// <summary>
        /// Re-raises the click with the tile as sender, so handlers can read its Photo.
        /// </summary>
        private void btnPreview_Click(object sender, EventArgs e)
        {
            if (PreviewButtonClick != null)
            {
                PreviewButtonClick(this, e);
            }
        }

        private void btnExport_Click(object sender, EventArgs e)
        {
            if (ExportButtonClick != null)
            {
                ExportButtonClick(this, e);
            }
        }

        /// <summary>
        /// The base gets its checkbox from InitCheckBox(), which returns the designer's cbSelect,
        /// and styles it here. Visibility starts at the tile's Checked state.
        /// </summary>
        protected override void InitCheckBox(GCheckBox checkBox)
        {
            base.InitCheckBox(checkBox);
            this.cbSelect.SkinName = "cbPhotoItem";
            this.cbSelect.Visible = this.Checked;
        }

        protected override GCheckBox InitCheckBox()
        {
            return cbSelect;
        }

        #region Designer Code

        /// <summary>
        /// Both overlays fill the 160x160 tile, and the 55x55 preview button at 53,53 sits roughly
        /// centred on it.
        /// </summary>
        private void InitializeComponent()
        {
            this.imgVideo = new WUL.Ctrls.GImage();
            this.btnPreview = new WUL.Ctrls.GButton();
            this.cbSelect = new WUL.Ctrls.GCheckBox();
            this.imgiCloudSign = new WUL.Ctrls.GImage();
            this.imgBest = new WUL.Ctrls.GImage();
            ((System.ComponentModel.ISupportInitialize)(this.imgVideo)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.imgiCloudSign)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.imgBest)).BeginInit();
            this.SuspendLayout();
            // 
            // imgVideo
            // 
            this.imgVideo.Dock = System.Windows.Forms.DockStyle.Fill;
            this.imgVideo.Location = new System.Drawing.Point(0, 0);
            this.imgVideo.Name = "imgVideo";
            this.imgVideo.Opacity = 0.75;
            this.imgVideo.Size = new System.Drawing.Size(160, 160);
            this.imgVideo.SkinName = "ImgVideoSign";
            this.imgVideo.TabIndex = 3;
            this.imgVideo.Visible = false;
            // 
            // btnPreview
            // 
            this.btnPreview.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.btnPreview.BackgroundSkin = "BtnPreviewVideo";
            this.btnPreview.Location = new System.Drawing.Point(53, 53);
            this.btnPreview.Name = "btnPreview";
            this.btnPreview.Size = new System.Drawing.Size(55, 55);
            this.btnPreview.TabIndex = 4;
            this.btnPreview.ToolTip = "Preview";
            this.btnPreview.UseSysBackground = false;
            this.btnPreview.Click += new System.EventHandler(this.btnPreview_Click);
            // 
            // cbSelect
            // 
            this.cbSelect.AutoSize = true;
            this.cbSelect.ContentLayout = System.Drawing.ContentAlignment.MiddleCenter;
            this.cbSelect.Location = new System.Drawing.Point(8, 8);
            this.cbSelect.Name = "cbSelect";
            this.cbSelect.Size = new System.Drawing.Size(16, 16);
            this.cbSelect.SkinName = "cbPhotoItem";
            this.cbSelect.Spacing = 0;
            this.cbSelect.TabIndex = 5;
            this.cbSelect.TabStop = true;
            this.cbSelect.Visible = false;
            // 
            // imgiCloudSign
            // 
            this.imgiCloudSign.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.imgiCloudSign.Dock = System.Windows.Forms.DockStyle.Fill;
            this.imgiCloudSign.Location = new System.Drawing.Point(0, 0);
            this.imgiCloudSign.Name = "imgiCloudSign";
            this.imgiCloudSign.Size = new System.Drawing.Size(160, 160);
            this.imgiCloudSign.SkinName = "ImgCloudSign";
            // 
            // imgBest
            // 
            this.imgBest.Location = new System.Drawing.Point(82, 8);
            this.imgBest.Name = "imgBest";
            this.imgBest.Size = new System.Drawing.Size(37, 16);
            this.imgBest.SkinName = "imgPhotoBest";
            this.imgBest.Visible = false;
            // 
            // PhotoListItem
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.CoverSkin = "ImgNoPhoto";
            this.GControls.Add(this.imgVideo);
            this.GControls.Add(this.btnPreview);
            this.GControls.Add(this.imgiCloudSign);
            this.GControls.Add(this.cbSelect);
            this.GControls.Add(this.imgBest);
            this.Name = "PhotoListItem";
            this.Size = new System.Drawing.Size(160, 160);
            ((System.ComponentModel.ISupportInitialize)(this.imgVideo)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.imgiCloudSign)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.imgBest)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
