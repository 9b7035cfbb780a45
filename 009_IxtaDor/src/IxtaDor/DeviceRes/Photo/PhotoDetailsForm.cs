/*
 * Shows a modal dialog that lists a photo's details: camera fields read from the image's EXIF
 * data, plus file size, path, format and added date. OnLoad shows a wait image, turns off zebra
 * striping and queues LoadPhotoInfo on the thread pool. That worker opens and decodes the photo
 * into an Image, builds an ExifManager from it, then hands LoadInfo to SafeBeginInvoke. LoadInfo
 * fills the two-column list and, in its finally block, hides the wait image and restores striping.
 * The image, exifManager and filePath fields are written by the worker and read by LoadInfo, so
 * the SafeBeginInvoke call must stay the worker's last step.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.Diagnostics;
using System.IO;
using System.Threading;
using ZALRELIN.Device;
using WUL.Ctrls;
using WUL.Localization;
using System.Drawing;
using System.Drawing.Imaging;
using ZALRELIN.Common;
using PictureProperties;

namespace IxtaDor.DeviceRes.Photo
{
    public class PhotoDetailsForm : BaseForm
    {
        private System.ComponentModel.IContainer components = null;
        private WUL.Ctrls.GLabel labDeviceName;
        private WUL.Ctrls.GListView detailList;
        private WUL.Ctrls.GButton btnCopy;
        private WUL.Ctrls.GButton btnClose;
        private WUL.Ctrls.GHeader.GHeaderItem nameColumn;
        private WUL.Ctrls.GHeader.GHeaderItem valueColumn;

        /// <summary>
        /// The photo being shown. Its Title, Extension, Size, Path and AddedTime feed the list, and
        /// when it is an IIOSPhoto its adjustment file may be decoded instead.
        /// </summary>
        private ZALRELIN.Device.IMedia media;
        private ZALRELIN.Device.IMobileDevice curDevice;
        /// <summary>
        /// Holds the list's striping setting captured in OnLoad, so LoadInfo can put it back after
        /// loading.
        /// </summary>
        private bool saveShowZebra;
        /// <summary>
        /// Decoded on the worker thread and null when loading failed, in which case LoadInfo skips
        /// every EXIF row; Dispose releases it.
        /// </summary>
        Image image;
        ExifManager exifManager;
        /// <summary>
        /// Path of the file the worker chose to decode, either the adjustment path or the media
        /// path; it is shown in the Path row.
        /// </summary>
        private string filePath;
        private WUL.Ctrls.GImage imgWait;


        /// <summary>
        /// Runs the dialog modally and disposes it afterwards. It returns true only for
        /// DialogResult.OK, and btnClose carries Cancel, so closing with that button gives false.
        /// </summary>
        public static bool ShowPhotoDetail(ZALRELIN.Device.IMobileDevice device, ZALRELIN.Device.IPhoto photo)
        {
            using (PhotoDetailsForm frm = new PhotoDetailsForm(device, photo))
            {
                return frm.ShowDialog() == DialogResult.OK;
            }
        }
        public PhotoDetailsForm()
            : base()
        {
            InitializeComponent();
        }
        public PhotoDetailsForm(ZALRELIN.Device.IMobileDevice device, ZALRELIN.Device.IPhoto photo)
            : base()
        {
            InitializeComponent();
            this.curDevice = device;
            this.media = photo;
        }

        /// <summary>
        /// The image is disposed whatever the value of disposing, before the designer components.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (image != null)
                image.Dispose();
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // The header joins title and extension with a dot, e.g. "IMG_0001" and "JPG" give
            // "IMG_0001.JPG".
            this.labDeviceName.Text = media.Title + "." + media.Extension;

            imgWait.Visible = true;

            saveShowZebra = detailList.ShowZebras;
            // Striping stays off while rows are loading; LoadInfo's finally block restores the
            // saved value.
            detailList.ShowZebras = false;

            // Opening and decoding the file happens off the UI thread, so OnLoad returns at once
            // with the wait image visible.
            ThreadPool.QueueUserWorkItem(LoadPhotoInfo);
            Global.AdjustPositionAndWidth(btnCopy, HorizontalAlignment.Left, 12, false);
        }
        void LoadPhotoInfo(object userState)
        {
            try
            {
                // Stays null unless an adjustment file was opened, which selects the fallback
                // below.
                FullBufferedStream bs = null;
                if (media is IIOSPhoto)
                {
                    var iphoto = media as IIOSPhoto;
                    // The ADJ_DATA file is used only when the iOS photo has a non-empty adjustment
                    // path; otherwise its own file is read.
                    if (!string.IsNullOrEmpty(iphoto.AdjustmentPath))
                    {
                        filePath = iphoto.AdjustmentPath;
                        bs = new FullBufferedStream(
                                iphoto.GetFile(IOSPhotoFileType.ADJ_DATA).OpenRead(FileOptions.RandomAccess));
                    }
                }
                if (bs == null)
                {
                    filePath = this.media.Path;
                    bs = new FullBufferedStream(media.Open(FileStreamAccess.Read, FileOptions.RandomAccess));
                }
                // Decodes with embedded color management and image-data validation both turned
                // off.
                image = Image.FromStream(bs, false, false);
                exifManager = new ExifManager(image);
            }
            catch (Exception ex)
            {
                // A null image makes LoadInfo add only the file rows: size, path, format and added
                // date.
                image = null;
                Trace.WriteLine("LoadPhotoInfo Error: " + ex.Message);
            }
            // Reached on both success and failure, so LoadInfo always runs and the wait image is
            // always hidden.
            SafeBeginInvoke(LoadInfo);
        }

        private void LoadInfo()
        {
            // Batches all row additions; the matching EndUpdate is in the finally block, so it
            // runs even if a row throws.
            detailList.BeginUpdate();
            try
            {
                GListViewItem item = null;
                if (image != null)
                {
                    //Camera Model  
                    item = detailList.Items.Add(ML.GetText("INF_CameraModel", "Camera Model"));
                    // Unknown only when both maker and model are empty; otherwise they are joined
                    // with two spaces, so a missing model leaves trailing spaces.
                    if (string.IsNullOrEmpty(exifManager.EquipmentMaker) && string.IsNullOrEmpty(exifManager.EquipmentModel))
                        item.SubItems.Add(ML.GetText("INF_Unknown", "Unknown"));
                    else
                        item.SubItems.Add(exifManager.EquipmentMaker + "  " + exifManager.EquipmentModel);


                    //Date and Time (original)
                    item = detailList.Items.Add(ML.GetText("INF_DateTimeOriginal", "Date and Time (original)"));
                    // DateTime.MinValue is the marker for a missing original date.
                    if (exifManager.DateTimeOriginal == DateTime.MinValue)
                        item.SubItems.Add(ML.GetText("INF_Unknown", "Unknown"));
                    else
                        item.SubItems.Add(exifManager.DateTimeOriginal.ToString());

                    //Aperture  
                    item = detailList.Items.Add(ML.GetText("INF_Aperture", "Aperture"));
                    // An aperture of 0 counts as missing; "0.#" keeps at most one decimal, e.g.
                    // 1.8 gives "F1.8" and 4.0 gives "F4".
                    if (exifManager.Aperture != 0)
                        item.SubItems.Add("F" + exifManager.Aperture.ToString("0.#"));
                    else
                        item.SubItems.Add(ML.GetText("INF_Unknown", "Unknown"));

                    //ISO  
                    item = detailList.Items.Add(ML.GetText("INF_ISO", "ISO"));
                    // Unknown is chosen only when the value's text is empty; otherwise that text
                    // is shown as is.
                    if (string.IsNullOrEmpty(exifManager.ISO.ToString()))
                        item.SubItems.Add(ML.GetText("INF_Unknown", "Unknown"));
                    else
                        item.SubItems.Add(exifManager.ISO.ToString());

                    //Exposure Time 
                    item = detailList.Items.Add(ML.GetText("INF_ExposureTime", "Exposure Time"));
                    // Formatted with four decimals in the current culture, e.g. 0.008 gives
                    // "0.0080 sec" under en-US.
                    if (string.IsNullOrEmpty(exifManager.ExposureTime.ToString("N4")))
                        item.SubItems.Add(ML.GetText("INF_Unknown", "Unknown"));
                    else
                        item.SubItems.Add(string.Format("{0} {1}", exifManager.ExposureTime.ToString("N4"), ML.GetText("INF_Second", "sec")));

                    //Exposure Bias (EV＋-)   
                    item = detailList.Items.Add(ML.GetText("INF_ExposureBias", "Exposure Bias（EV＋-）"));
                    if (string.IsNullOrEmpty(exifManager.ExposureBias.ToString()))
                        item.SubItems.Add(ML.GetText("INF_Unknown", "Unknown"));
                    else
                        item.SubItems.Add(string.Format("{0} {1}", exifManager.ExposureBias.ToString(), ML.GetText("INF_EV", "EV")));

                    //Flash Mode  
                    item = detailList.Items.Add(ML.GetText("INF_Flash", "Flash Mode"));
                    // GetFlashString returns an empty string for flash modes outside its switch,
                    // so those show Unknown.
                    if (string.IsNullOrEmpty(GetFlashString(exifManager.FlashMode)))
                        item.SubItems.Add(ML.GetText("INF_Unknown", "Unknown"));
                    else
                        item.SubItems.Add(GetFlashString(exifManager.FlashMode));

                    //Focal Length  
                    item = detailList.Items.Add(ML.GetText("INF_FocalLength", "Focal Length"));
                    if (string.IsNullOrEmpty(exifManager.FocalLength.ToString()))
                        item.SubItems.Add(ML.GetText("INF_Unknown", "Unknown"));
                    else
                        item.SubItems.Add(exifManager.FocalLength.ToString());

                    //x-Resolution  
                    item = detailList.Items.Add(ML.GetText("INF_ResolutionX", "x-Resolution"));
                    // Width and height come from ExifManager with a Pixel suffix, e.g. 4032 gives
                    // "4032 Pixel".
                    if (string.IsNullOrEmpty(exifManager.Width.ToString()))
                        item.SubItems.Add(ML.GetText("INF_Unknown", "Unknown"));
                    else
                        item.SubItems.Add(string.Format("{0} {1}", exifManager.Width.ToString(), ML.GetText("INF_Pixel", "Pixel")));

                    //y-Resolution  
                    item = detailList.Items.Add(ML.GetText("INF_ResolutionY", "y-Resolution"));
                    if (string.IsNullOrEmpty(exifManager.Height.ToString()))
                        item.SubItems.Add(ML.GetText("INF_Unknown", "Unknown"));
                    else
                        item.SubItems.Add(string.Format("{0} {1}", exifManager.Height.ToString(), ML.GetText("INF_Pixel", "Pixel")));

                    //Orientation (rotation)  
                    item = detailList.Items.Add(ML.GetText("INF_Orientation", "Orientation (rotation)"));
                    // Orientations outside GetOrientationsString's eight cases come back empty and
                    // show Unknown.
                    if (string.IsNullOrEmpty(GetOrientationsString(exifManager.Orientation)))
                        item.SubItems.Add(ML.GetText("INF_Unknown", "Unknown"));
                    else
                        item.SubItems.Add(GetOrientationsString(exifManager.Orientation));
                }
                //File Size  
                item = detailList.Items.Add(ML.GetText("INF_MediaFileSize", "File Size"));
                item.SubItems.Add(Global.GetFileSizeStr(media.Size));

                //Path  
                item = detailList.Items.Add(ML.GetText("INF_MediaPath", "Path"));
                // For an iOS photo with an adjustment this is the adjustment path, not the media
                // path.
                item.SubItems.Add(filePath);

                // Looked up only by extension, so the Format row reads e.g. "JPG (" plus the type
                // text from FileProperty plus ")".
                FileProperty prop = FilePropertyHelper.GetFileProperty("." + media.Extension, IconSize.Large, false);
                //Format  
                item = detailList.Items.Add(ML.GetText("INF_Format", "Format"));
                item.SubItems.Add(media.Extension + " (" + prop.FileType + ")");

                //Added Date  
                item = detailList.Items.Add(ML.GetText("INF_CreateTime", "Added Date"));
                // A MinValue added time shows as an empty value rather than Unknown.
                item.SubItems.Add(media.AddedTime == DateTime.MinValue ? string.Empty : media.AddedTime.ToString());
            }
            catch (Exception e)
            {
                // An exception stops further rows, but rows already added stay in the list.
                Trace.WriteLine("Get Picture Info Error:" + e.Message);
            }

            finally
            {
                detailList.EndUpdate();

                imgWait.Visible = false;

                detailList.ShowZebras = saveShowZebra;
            }
        }

        /// <summary>
        /// Maps four flash modes to localized text; every other mode yields an empty string, which
        /// callers read as unknown.
        /// </summary>
        string GetFlashString(ExifManager.FlashModes flashModes)
        {
            string strValue = string.Empty;
            switch (flashModes)
            {
                case ExifManager.FlashModes.Fired:
                    strValue = ML.GetText("INF_Fired", "Fired");
                    break;
                case ExifManager.FlashModes.FiredAndStrobeReturned:
                    strValue = ML.GetText("INF_FiredAndStrobeReturned", "FiredAndStrobeReturned");
                    break;
                case ExifManager.FlashModes.FiredButNoStrobeReturned:
                    strValue = ML.GetText("INF_FiredButNoStrobeReturned", "FiredButNoStrobeReturned");
                    break;
                case ExifManager.FlashModes.NotFired:
                    strValue = ML.GetText("INF_NotFired", "NotFired");
                    break;
            }
            return strValue;
        }

        /// <summary>
        /// Maps eight orientation values to localized text; any other value yields an empty string,
        /// which callers read as unknown.
        /// </summary>
        string GetOrientationsString(ExifManager.Orientations orientations)
        {
            string strValue = string.Empty;
            switch (orientations)
            {
                case ExifManager.Orientations.LeftTop:
                    strValue = ML.GetText("INF_LeftTop", "LeftTop");
                    break;
                case ExifManager.Orientations.LeftBottom:
                    strValue = ML.GetText("INF_LeftBottom", "LeftBottom");
                    break;
                case ExifManager.Orientations.BottomLeft:
                    strValue = ML.GetText("INF_BottomLeft", "BottomLeft");
                    break;
                case ExifManager.Orientations.BottomRight:
                    strValue = ML.GetText("INF_BottomRight", "BottomRight");
                    break;
                case ExifManager.Orientations.RightBottom:
                    strValue = ML.GetText("INF_RightBottom", "RightBottom");
                    break;
                case ExifManager.Orientations.RightTop:
                    strValue = ML.GetText("INF_RightTop", "RightTop");
                    break;
                case ExifManager.Orientations.TopLeft:
                    strValue = ML.GetText("INF_TopLeft", "TopLeft");
                    break;
                case ExifManager.Orientations.TopRight:
                    strValue = ML.GetText("INF_TopRight", "TopRight");
                    break;
            }
            return strValue;
        }
        private void detailList_KeyDown(object sender, KeyEventArgs e)
        {
            // Tests Control with a mask, so Ctrl+Shift+A also selects all rows.
            if (e.KeyCode == Keys.A && (e.Modifiers & Keys.Control) == Keys.Control)
            {
                detailList.SelectAll();
            }
        }

        private void btnCopy_Click(object sender, EventArgs e)
        {
            StringBuilder data = new StringBuilder();

            System.Collections.ICollection cols = null;
            // Copies only the selected rows when there are any; otherwise every row.
            if (detailList.SelCount > 0)
                cols = detailList.SelectedItems;
            else
                cols = this.detailList.Items;

            foreach (GListViewItem item in cols)
            {
                // Each row becomes one line with a tab after the colon, e.g. "ISO:\t100", reading
                // the value from SubItems[1].
                data.AppendLine(string.Format("{0}:\t{1}", item.Text, item.SubItems[1].Text));
            }

            // With no rows at all the clipboard is left untouched.
            if (data.Length > 0)
            {
                Global.ClipboardSetText(data.ToString());
            }
        }

        /// <summary>
        /// Builds the controls. btnClose is both the CancelButton and a Cancel result, so Esc
        /// closes the dialog. The list's MultiExtended selection lets btnCopy copy several rows,
        /// and imgWait sits over the list while loading.
        /// </summary>
        private void InitializeComponent()
        {
            this.labDeviceName = new WUL.Ctrls.GLabel();
            this.detailList = new WUL.Ctrls.GListView();
            this.nameColumn = new WUL.Ctrls.GHeader.GHeaderItem();
            this.valueColumn = new WUL.Ctrls.GHeader.GHeaderItem();
            this.btnCopy = new WUL.Ctrls.GButton();
            this.btnClose = new WUL.Ctrls.GButton();
            this.imgWait = new WUL.Ctrls.GImage();
            ((System.ComponentModel.ISupportInitialize)(this.imgWait)).BeginInit();
            this.SuspendLayout();
            // 
            // labDeviceName
            // 
            this.labDeviceName.AutoEllipsis = true;
            this.labDeviceName.AutoHeight = true;
            this.labDeviceName.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
            this.labDeviceName.Location = new System.Drawing.Point(12, 12);
            this.labDeviceName.Name = "labDeviceName";
            this.labDeviceName.Size = new System.Drawing.Size(467, 14);
            this.labDeviceName.TabIndex = 4;
            this.labDeviceName.Text = "Name";
            // 
            // detailList
            // 
            this.detailList.BackColor = System.Drawing.Color.White;
            this.detailList.BorderColor = System.Drawing.SystemColors.ControlLight;
            this.detailList.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.detailList.CheckSize = new System.Drawing.Size(16, 16);
            this.detailList.Columns.AddRange(new WUL.Ctrls.GHeader.GHeaderItem[] {
            this.nameColumn,
            this.valueColumn});
            this.detailList.EvenLineColor = System.Drawing.Color.FromArgb(243, 246, 250);
            this.detailList.FloatScrollBar = true;
            this.detailList.ForeColor = System.Drawing.Color.FromArgb(80, 80, 80);
            this.detailList.FullLastColumnWidth = true;
            this.detailList.GridLinesColor = System.Drawing.Color.White;
            this.detailList.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.detailList.HighlightBackColor = System.Drawing.Color.FromArgb(15, 169, 213);
            this.detailList.HighlightForeColor = System.Drawing.Color.White;
            this.detailList.HotlightBackColor = System.Drawing.Color.FromArgb(247, 250, 253);
            this.detailList.ItemHeight = 22;
            this.detailList.Location = new System.Drawing.Point(14, 37);
            this.detailList.Name = "detailList";
            this.detailList.OddLineColor = System.Drawing.Color.White;
            this.detailList.ScrollBars = WUL.Ctrls.GScrollBars.Vertical;
            this.detailList.ScrollBarSize = new System.Drawing.Size(8, 8);
            this.detailList.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
            this.detailList.ShowZebras = true;
            this.detailList.Size = new System.Drawing.Size(471, 274);
            this.detailList.TabIndex = 3;
            this.detailList.TabStop = true;
            this.detailList.KeyDown += new System.Windows.Forms.KeyEventHandler(this.detailList_KeyDown);
            // 
            // nameColumn
            // 
            this.nameColumn.Name = "nameColumn";
            this.nameColumn.Text = "Name";
            this.nameColumn.Width = 120;
            // 
            // valueColumn
            // 
            this.valueColumn.Name = "valueColumn";
            this.valueColumn.Text = "Value";
            this.valueColumn.Width = 330;
            // 
            // btnCopy
            // 
            this.btnCopy.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnCopy.BackgroundSkin = "BlueButton";
            this.btnCopy.Location = new System.Drawing.Point(12, 321);
            this.btnCopy.Name = "btnCopy";
            this.btnCopy.Padding = new System.Windows.Forms.Padding(3);
            this.btnCopy.Size = new System.Drawing.Size(123, 32);
            this.btnCopy.TabIndex = 5;
            this.btnCopy.Text = "Copy to clipboard";
            this.btnCopy.Click += new System.EventHandler(this.btnCopy_Click);
            // 
            // btnClose
            // 
            this.btnClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnClose.Location = new System.Drawing.Point(410, 321);
            this.btnClose.Name = "btnClose";
            this.btnClose.Padding = new System.Windows.Forms.Padding(3);
            this.btnClose.Size = new System.Drawing.Size(75, 32);
            this.btnClose.TabIndex = 6;
            this.btnClose.Text = "Close";
            // 
            // imgWait
            // 
            this.imgWait.Location = new System.Drawing.Point(198, 142);
            this.imgWait.Name = "imgWait";
            this.imgWait.Size = new System.Drawing.Size(100, 100);
            this.imgWait.SkinName = "LoadingImage";
            this.imgWait.TabIndex = 7;
            // 
            // PhotoDetailsForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.CancelButton = this.btnClose;
            this.ClientSize = new System.Drawing.Size(497, 360);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.GControls.Add(this.labDeviceName);
            this.GControls.Add(this.detailList);
            this.GControls.Add(this.btnCopy);
            this.GControls.Add(this.btnClose);
            this.GControls.Add(this.imgWait);
            this.Name = "PhotoDetailsForm";
            this.Text = "Photo details information";
            ((System.ComponentModel.ISupportInitialize)(this.imgWait)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
