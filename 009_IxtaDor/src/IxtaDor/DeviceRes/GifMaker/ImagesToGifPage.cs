/*
 * Turns a list of still images into an animated GIF. AddImages keeps the paths whose extension is
 * in the format list and that Image.FromFile can open, adds them to the thumbnail list, and
 * derives the output height from the first item's aspect ratio. The user can then reorder the list
 * by dragging or prune it from the context menu. ImagesToGifHandle gathers the file names in list
 * order, builds a GenerateGifTask with the typed size and frame rate, binds it to the owner's
 * progress UI and starts it; task_Completed then plays, opens or deletes the result. The
 * noNeedReCreateGIF flag connects these steps: any edit to the list, size or frame rate clears it,
 * a finished task sets it, and the Playing setter reads it to choose between converting again and
 * reusing GifFileName.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

using ZALRELIN.UI.DataCollectUtil;
using WUL.Ctrls;
using WUL.Localization;

namespace IxtaDor.DeviceRes.GifMaker
{
    /// <summary>
    ///      Photo to GIF.
    ///</summary>
    [ToolboxItem(true)]
    public class ImagesToGifPage : GUserControl
    {
        /// The supported photo format
        /// <remarks>separate with semicolon ";"</remarks>
        public const string SuportImageFormat = ".jpg;.jpeg;.bmp;.png";

        /// <summary>   Images. </summary>
        private string[] images;

        /// <summary>   The owner. </summary>
        private GifMakerForm Owner;

        /// <summary>   Name of the gif file. </summary>
        private string GifFileName;

        /// <summary>   true to playing. </summary>
        private bool playing;

        /// <summary>   true to no need re create gif. </summary>
        private bool noNeedReCreateGIF;

        /// <summary>   true to data valid. </summary>
        private bool dataValid;

        /// <summary>   The position. </summary>
        private GifMakerFromPosition position;

        /// <summary>   Auto play GIF after convert completed. </summary>
        private bool AutoPlay;

        /// <summary>   true to open explorer. </summary>
        private bool OpenExplorer;

        /// <summary>   true if the mouse is down. </summary>
        private bool mouseDown;
        /// <summary>   true if item is moving. </summary>
        private bool isMoving;

        /// <summary>
        /// Container for designer-created components such as the context menu; Dispose releases it.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private WUL.Ctrls.GPanel pnlPhotoView;
        private WUL.Ctrls.GPanel gPanel1;
        private WUL.Ctrls.GButton btnPlay;
        private WUL.Ctrls.GButton btnVideoToGif;
        /// <summary>
        /// Thumbnail list whose items, in their on-screen order, become the GIF frames; item 0 also
        /// supplies the still preview and the aspect ratio for the output size.
        /// </summary>
        private WUL.Ctrls.GPhotoView photoList;
        private System.Windows.Forms.ContextMenuStrip mainMenu;
        private WUL.Ctrls.GMaskedTextBox maskedTextBox1;
        private System.Windows.Forms.ToolStripMenuItem miRemove;
        private System.Windows.Forms.ToolStripMenuItem miClear;
        private WUL.Ctrls.GImage imgPreview;
        private WUL.Ctrls.GButton btnOPenFolder;
        private WUL.Ctrls.GLabel labMillSec;
        private WUL.Ctrls.GLabel labFrameRate;
        private WUL.Ctrls.GEdit EdtH;
        private WUL.Ctrls.GEdit edtW;
        private WUL.Ctrls.GLabel lbOutPutSize;
        private WUL.Ctrls.GLabel labOutFolder;
        private WUL.Ctrls.GLabel gLabel1;
        private WUL.Ctrls.GPanel pnl1;
        private WUL.Ctrls.GPanel pnl2;
        private WUL.Ctrls.GLabel lblTips;
        /// <summary>
        /// Output folder box; the designer disables it, so its text changes only through
        /// InitOutPutFolder and the folder dialog.
        /// </summary>
        private WUL.Ctrls.GTextBox btnEditOutPutFolder;
        /// <summary>
        /// Frame rate in frames per second, limited to 1–60 with a start value of 4; its
        /// ValueChanged is wired to edtW_TextChanged.
        /// </summary>
        private WUL.Ctrls.GSpinEdit EdtFramteRate;
        private WUL.Ctrls.GSplitter gSplitter1;


        /// <summary>   true to playing. </summary>
        private bool Playing
        {
            get { return playing; }
            set
            {
                // Work is done only on a real change, so assigning the current state again neither
                // reloads the preview nor starts another conversion.
                if (playing != value)
                {
                    // Stopping: animation is turned off and the preview falls back to the still
                    // first item, or to nothing when the list is empty.
                    if (playing)
                    {
                        imgPreview.Animated = false;
                        if (photoList.Items.Count > 0)
                        {
                            // Image.FromFile keeps the file open for as long as the returned image
                            // lives.
                            imgPreview.Image = Image.FromFile(photoList.Items[0].FileName);
                            // Glyph index 0 is the idle look of the play button; index 1 is set
                            // when playback starts.
                            btnPlay.GlyphSkin = "GifImageToGifPlayButtonGlphy(0)";
                        }
                        else
                            imgPreview.Image = null;

                        playing = value;
                    }
                    else//start playing here, need create the gif?
                    {
                        // Starting: a new GIF is needed if an edit cleared noNeedReCreateGIF or
                        // the last output file is gone. Here playing stays false.
                        // ImagesToGifHandle(true) makes task_Completed assign Playing = true
                        // later, and that call takes the reuse branch because the flag is then set
                        // and the file exists.
                        if (!noNeedReCreateGIF || !File.Exists(GifFileName))
                        {
                            ImagesToGifHandle(true);
                        }
                        else
                        {
                            imgPreview.Animated = true;
                            imgPreview.Image = Image.FromFile(GifFileName);
                            playing = value;
                            btnPlay.GlyphSkin = "GifImageToGifPlayButtonGlphy(1)";
                        }
                    }
                }
            }
        }

        /// <summary>   Frees a resource. </summary>
        public void FreeRes()
        {
            // Disposes and detaches the preview image, which releases the file that Image.FromFile
            // held, then waits 100 ms. Any exception is swallowed, including the one raised when
            // no image is loaded.
            try
            {
                imgPreview.Image.Dispose();
                imgPreview.Image = null;
                System.Threading.Thread.Sleep(100);
            }
            catch { }
        }

        /// <summary>   Initializes a new instance of the ImagesToGifPage class. </summary>
        ///
        /// <param name="Owner">    .</param>
        /// <param name="position"> The position.</param>
        public ImagesToGifPage(GifMakerForm Owner, GifMakerFromPosition position)
        {
            // The designer controls must exist before the lines below touch them. The play button
            // gets a white background with alpha 200, and the options panels stay disabled until
            // AddImages supplies images.
            InitializeComponent();
            this.position = position;
            btnPlay.BackColor = Color.FromArgb(200, 255, 255, 255);
            this.Owner = Owner;

            SetPhotoListViewStyle();

            this.InitOutPutFolder();
            InitUIEnabled(false);

            // Localized texts replace the designer's placeholder texts.
            InitLanaguages();
        }

        /// <summary>   Sets the photo list view style. </summary>
        private void SetPhotoListViewStyle()
        {
            // Thumbnails are sized 71 scaled by AutoScaleDimensions over 96; with the 96x96 set in
            // InitializeComponent they stay 71x71, below the 256 cap in SetPhotoViewThumbSize.
            photoList.ThumbnailSize = WUL.Forms.ThumbnailSize._72x72;
            SetPhotoViewThumbSize(photoList, (int)(71 * AutoScaleDimensions.Width / 96f),
                (int)(71 * AutoScaleDimensions.Height / 96f));

            //选择时边框颜色
            photoList.FrameSelectionBorderColor = Global.FrameSelectionBorderColor;
            //选择时填充颜色
            photoList.FrameSelectionFillColor = Global.FrameSelectionFillColor;
            //选择时选中颜色
            photoList.HighlightNoFocusBackColor = photoList.HighlightBackColor = Global.IconHotlightBackColor;
            //选中时字体颜色
            photoList.HighlightNoFocusForeColor = photoList.HotlightForeColor = Global.IconHighlightForeColor;
            photoList.SizeMode = WUL.Ctrls.GPhotoSizeMode._32bit_KeepAspectLayout;
        }

        /// <summary>   Initialises the lanaguages. </summary>
        private void InitLanaguages()
        {
            //lblTips
            lblTips.Text = ML.GetText("Inf_GIF_Maker_PhotoToGIF_Empty",
                    "JPG, PNG, JPEG and GIF images are supported currently.");
            //lbOutPutSize
            lbOutPutSize.Text = ML.GetText("Inf_GIF_Maker_OutputSize", "Output Size:");
            //labFrameRate
            labFrameRate.Text = ML.GetText("Inf_GIF_Maker_FrameRate", "Frame Rate:");

            //labMillSec
            labMillSec.Text = ML.GetText("Inf_GIF_Maker_FrameRate_fps", "fps");
            //labOutFolder
            labOutFolder.Text = ML.GetText("Inf_GIF_Maker_SaveTo", "Save to:");

            //menu
            miClear.Text = ML.GetText("INF_RemoveAll", "Remove all");
            miRemove.Text = ML.GetText("INF_Remove", "Remove");
        }

        #region add images
        /// <summary>   Adds the images. </summary>
        ///
        /// <param name="images">   The images.</param>
        public void AddImages(string[] images)
        {
            //需要重新生成GIF
            noNeedReCreateGIF = false;

            // InitImageView appends the usable paths to any items already in the list instead of
            // replacing them.
            this.images = images;
            InitImageView();

            // Enables the preview and options panels that the constructor left disabled.
            InitUIEnabled(true);

            InitOutSize();
        }

        /// <summary>   Initialises the out size. </summary>
        private void InitOutSize()
        {
            // Keeps the typed width and derives the height from the first item with integer
            // division: an 800x600 image at width 200 gives 200*600/800 = 150. If the width text
            // is not a number, TryParse sets w to 0, so the height becomes 0.
            if (photoList.Items.Count > 0)
            {
                using (Image img = Image.FromFile(photoList.Items[0].FileName))
                {
                    int h;
                    int w = 160;
                    int.TryParse(edtW.Text, out w);
                    h = w * img.Height / img.Width;
                    // Setting EdtH.Text fires EdtH_TextChanged, which recomputes the width from
                    // this height, so truncation can pull the width back. With an 800x600 image,
                    // width 201 gives height 150, and height 150 gives width 150*800/600 = 200.
                    EdtH.Text = h.ToString();
                }

                InitPreViewSize();
            }
        }

        /// <summary>   Calculates the out from h. </summary>
        ///
        /// <param name="h">    The int to process.</param>
        private void CalOutWFromH(int h)
        {
            // Inverse of CalOutHFromW: width = h * imageWidth / imageHeight, truncated, so an
            // 800x600 first image at height 150 gives 200. Nothing changes when the list is empty.
            if (photoList.Items.Count == 0)
                return;

            using (Image img = Image.FromFile(photoList.Items[0].FileName))
            {
                int w = 160;
                w = h * img.Width / img.Height;
                edtW.Text = w.ToString();
            }
        }

        /// <summary>   Calculates the out from w. </summary>
        ///
        /// <param name="w">    The int to process.</param>
        private void CalOutHFromW(int w)
        {
            // Called from edtW_TextChanged while EdtH's handler is detached, so writing EdtH.Text
            // here does not update the width in turn. An 800x600 image at width 300 gives 225.
            if (photoList.Items.Count > 0)
            {
                using (Image img = Image.FromFile(photoList.Items[0].FileName))
                {
                    int h = w * img.Height / img.Width;
                    EdtH.Text = h.ToString();
                }
            }
        }

        /// <summary>   Gets or sets a value indicating whether the data valid. </summary>
        ///
        /// <value> true if data valid, false if not. </value>
        public bool DataValid
        {
            get { return dataValid; }
            set
            {
                // DataValidChanged fires only when the value flips, so the repeated assignments in
                // notityPhotoViewItemChanged raise at most one event for each change.
                if (dataValid != value)
                {
                    dataValid = value;
                    if (DataValidChanged != null)
                        DataValidChanged(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>   Event queue for all listeners interested in DataValidChanged events. </summary>
        public event EventHandler DataValidChanged;

        /// <summary>   Initialises the image view. </summary>
        private void InitImageView()
        {
            // BeginUpdate and EndUpdate bracket the batch so the list redraws once; the finally
            // block makes sure EndUpdate runs even if adding an item throws.
            photoList.BeginUpdate();
            try
            {
                bool bSuccess = false;

                foreach (string f in images)
                {
                    // The lower-cased extension is looked up in the semicolon-separated format
                    // string, so ".PNG" matches ".png".
                    if (SuportImageFormat.Contains(Path.GetExtension(f).ToLower()))
                    {
                        try
                        {
                            // Opening the file only probes it: the image is disposed at once and
                            // sets bSuccess, so files that cannot be decoded are not added.
                            using (Image img = Image.FromFile(f))
                            {
                                bSuccess = true;
                            }
                        }
                        catch (Exception)//此张照片已损坏，或缺少文件。
                        {
                            // Both branches assign bSuccess on every pass, so one file's result
                            // never carries over to the next.
                            bSuccess = false;
                        }

                        PhotoItem itemNew = new PhotoItem();
                        // Each item's RemoveItem event goes to item_RemoveItem, which detaches the
                        // handler again before it removes the item.
                        itemNew.RemoveItem += new EventHandler(item_RemoveItem);
                        itemNew.Text = Path.GetFileNameWithoutExtension(f);
                        itemNew.FileName = f;
                        if (bSuccess)
                            photoList.Items.Add(itemNew);
                    }
                }
            }
            finally
            {
                photoList.EndUpdate();
            }

            // A single notification after the batch clears the regeneration flag, refreshes the
            // preview and updates DataValid.
            notityPhotoViewItemChanged(this, EventArgs.Empty);
        }
        #endregion add images

        /// <summary>   Event handler. Called by item for remove item events. </summary>
        ///
        /// <param name="sender">   Source of the event.</param>
        /// <param name="e">        Event information.</param>
        private void item_RemoveItem(object sender, EventArgs e)
        {
            // Removes the item that raised its own RemoveItem event. The handler is detached first
            // so the removed item no longer refers to this page.
            if (sender == null)
                return;

            photoList.BeginUpdate();

            (sender as PhotoItem).RemoveItem -= new EventHandler(item_RemoveItem);

            photoList.Items.Remove(sender as GCustomListItem);
            photoList.EndUpdate();

            notityPhotoViewItemChanged(this, EventArgs.Empty);
        }

        /// <summary>   Export this object. </summary>
        public void Export()
        {
            // Export writes into the chosen output folder and opens it in the file explorer when
            // done, without auto-play.
            ImagesToGifHandle(false, true);
        }
        /// <summary>   Images to gif handle. </summary>
        ///
        /// <param name="AutoPlay">         true to automatic play.</param>
        /// <param name="OpenExplorer">     (Optional) true to open explorer.</param>
        public void ImagesToGifHandle(bool AutoPlay, bool OpenExplorer = false)
        {
            // Playback is stopped before converting. AutoPlay and OpenExplorer are stored in
            // fields because task_Completed runs later and reads them there.
            Playing = false;
            this.AutoPlay = AutoPlay;
            this.OpenExplorer = OpenExplorer;

            // The chosen folder is created if it is missing, even for a preview run that then
            // writes to TEMP instead.
            string path = btnEditOutPutFolder.Text;
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }

            // Shows the owner's progress UI; task_Completed hides it with ShowGifProgress(false,
            // true).
            Owner.ShowGifProgress(true, false);

            // Frames follow the list's current order, which dragging may have changed. This local
            // list hides the images field of the same name.
            List<string> images = new List<string>();
            foreach (PhotoItem item in photoList.Items)
            {
                images.Add(item.FileName);
            }

            // Only exports go to the output folder. Preview runs write to the TEMP directory, and
            // task_Completed records those files in Global.temDirs.
            if (!OpenExplorer)
            {
                path = Environment.GetEnvironmentVariable("TEMP");
            }
            // Width and height come from edtW and EdtH, and the frame rate from EdtFramteRate,
            // each parsed from its current text.
            GenerateGifTask task = new GenerateGifTask(images, path, new Size(int.Parse(edtW.Text), int.Parse(EdtH.Text)), float.Parse(EdtFramteRate.Text));
            // AutoStart is off so that both handlers and the owner's progress binding are in place
            // before Start is called.
            task.AutoStart = false;
            task.ProgressChanged += task_ProgressChanged;
            task.Completed += task_Completed;
            Owner.BindTaskToGifProgressUI(task);
            task.Start();
        }

        /// <summary>   Event handler. Called by task for completed events. </summary>
        ///
        /// <param name="sender">   Source of the event.</param>
        /// <param name="e">        Event information.</param>
        private void task_Completed(object sender, ZALRELIN.Device.SyncCompletedEventArgs e)
        {
            // UI work runs inside SafeInvoke; the data collection after this call is outside that
            // delegate and runs on the thread that raised Completed.
            SafeInvoke(new MethodInvoker(() =>
            {
                GenerateGifTask task = sender as GenerateGifTask;
                // GifFileName is taken from the task whatever its status, so the Playing setter
                // later checks this path.
                GifFileName = task.OutGifFileName;

                Owner.ShowGifProgress(false, true);

                // The flag is set for every status. After a failure the file is deleted below, and
                // the File.Exists test in the Playing setter then still asks for a new conversion.
                if (!noNeedReCreateGIF) noNeedReCreateGIF = true;

                if (File.Exists(GifFileName))
                {
                    if (e.Status == ZALRELIN.Device.TaskCompletedStatus.Successful)
                    {
                        // For preview runs, AutoPlay is true and starts playback through the
                        // setter's reuse branch.
                        Playing = AutoPlay;

                        if (OpenExplorer)
                        {
                            Global.ExplorerFile(GifFileName);
                        }
                        else
                        {
                            Global.temDirs.Add(GifFileName);
                        }
                    }
                    else
                    {
                        // For any status other than Successful, the output file is deleted, with
                        // at most three tries 100 ms apart while it still exists.
                        for (int i = 0; File.Exists(GifFileName) && i < 3; ++i)
                        {
                            File.Delete(GifFileName);

                            System.Threading.Thread.Sleep(100);
                        }
                    }
                }
            }));

            // Both collectors receive the same three values: the result, the position this page
            // was opened from, and the fixed format "Photos".
            SimpleDataCollectHelper.CollectExpData("ConvertGIF_Complete",
                SimpleDataCollectHelper.GetKeyValuePair("Convert_State", e.Result.ToString()),
                SimpleDataCollectHelper.GetKeyValuePair("Convert_From", position.ToString()),
                SimpleDataCollectHelper.GetKeyValuePair("Convert_Format", "Photos"));
            Dictionary<String, String> dict = new Dictionary<string, string>();
            dict.Add("Convert_State", e.Result.ToString());
            dict.Add("Convert_From", position.ToString());
            dict.Add("Convert_Format", "Photos");
            GACollectHelper.CollectDataByThread("ConvertGIF", dict);
        }

        /// <summary>   Event handler. Called by task for progress changed events. </summary>
        ///
        /// <param name="sender">   Source of the event.</param>
        /// <param name="e">        Event information.</param>
        private void task_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // Progress percentages from the task are passed to the owner's progress UI through
            // SafeInvoke.
            SafeInvoke(new MethodInvoker(() =>
            {
                Owner.UpdateGifProgress(e.ProgressPercentage);
            }));
        }

        /// <summary>   Event handler. Called by btnVideoToGif for click events. </summary>
        ///
        /// <param name="sender">   Source of the event.</param>
        /// <param name="e">        Event information.</param>
        private void btnVideoToGif_Click(object sender, EventArgs e)
        {
            // Runs a conversion into TEMP with neither auto-play nor explorer; the designer hides
            // this button.
            ImagesToGifHandle(false);
        }

        /// <summary>   Initialises the out put folder. </summary>
        public void InitOutPutFolder()
        {
            btnEditOutPutFolder.Text = TGConfig.AppConfig.System.GifOutPutPath;
        }

        #region Drag Drop
        /// <summary>   Event handler. Called by photoList for mouse down events. </summary>
        ///
        /// <param name="sender">   Source of the event.</param>
        /// <param name="e">        Event information.</param>
        private void photoList_MouseDown(object sender, MouseEventArgs e)
        {
            // Marks the start of a possible drag; photoList_MouseUp always clears it.
            mouseDown = true;
        }

        /// <summary>   Event handler. Called by photoList for mouse move events. </summary>
        ///
        /// <param name="sender">   Source of the event.</param>
        /// <param name="e">        Event information.</param>
        private void photoList_MouseMove(object sender, MouseEventArgs e)
        {
            // Drag feedback starts only when the press began over the list and exactly one item is
            // selected; that item is the one being moved.
            if (!mouseDown)
                return;

            if (photoList.SelectedItems.Count != 1)
                return;

            PhotoItem item = (PhotoItem)photoList.GetItemAt(e.Location);

            if (item == null)
                return;

            // Scrolling happens while the pointer is over any item, including the dragged item
            // itself.
            AutoScrollVisible(item);

            // Hovering over the dragged item shows no insert line and does not count as a move.
            if (item == photoList.SelectedItem)
                return;

            isMoving = true;

            // Only one insert line shows at a time: all are cleared, then the hovered item's line
            // is turned on.
            SetInsertLineVisible(false);

            item.ShowInsertLine = true;
        }

        /// <summary>   Automatic scroll visible. </summary>
        ///
        /// <param name="item"> The item.</param>
        private void AutoScrollVisible(PhotoItem item)
        {
            // Returns at once when the whole list is visible. Otherwise it scrolls five items past
            // the hovered one, toward the visible edge nearer to it, and clamps the target to the
            // list bounds. With items 10–20 visible and item 18 hovered, 8 exceeds 2, so item 23
            // is brought into view; item 12 would give item 7.
            int startIndex;
            int endIndex;
            photoList.GetVisibleRange(out startIndex, out endIndex);

            if (startIndex == 0 && endIndex == photoList.Items.Count - 1)
                return;

            int i;
            if (item.Index - startIndex > endIndex - item.Index)
            {
                i = item.Index + 5;
            }
            else
            {
                i = item.Index - 5;
            }

            if (i < 0) i = 0;
            if (i > photoList.Items.Count - 1) i = photoList.Items.Count - 1;

            photoList.EnsureVisible(i);
        }

        /// <summary>   Sets an insert line visible. </summary>
        ///
        /// <param name="bVisible"> true if visible.</param>
        private void SetInsertLineVisible(bool bVisible)
        {
            foreach (PhotoItem item in photoList.Items)
            {
                item.ShowInsertLine = bVisible;
            }
        }

        /// <summary>   Event handler. Called by photoList for mouse up events. </summary>
        ///
        /// <param name="sender">   Source of the event.</param>
        /// <param name="e">        Event information.</param>
        private void photoList_MouseUp(object sender, MouseEventArgs e)
        {
            // A drop counts only after MouseMove has set isMoving. The finally block resets both
            // flags on every path, including the early returns.
            try
            {
                if (!mouseDown)
                    return;

                if (!isMoving)
                    return;

                SetInsertLineVisible(false);

                // The selected item moves to the index of the item under the pointer; afterwards
                // the item at that target index is selected.
                int index1 = photoList.SelectedItem.Index;

                int index2;
                PhotoItem item = (PhotoItem)photoList.GetItemAt(e.Location);
                // Dropping outside any item leaves the order unchanged; the insert lines are
                // already cleared.
                if (item == null)
                    return;

                index2 = item.Index;

                photoList.BeginUpdate();
                photoList.Items.MoveItem(index1, index2);
                photoList.EndUpdate();

                photoList.Items[index2].Selected = true;
                photoList.SelectedItem = photoList.Items[index2];

                // A new order changes the frame sequence, so the GIF is marked as needing
                // regeneration.
                notityPhotoViewItemChanged(this, EventArgs.Empty);
            }
            finally
            {
                mouseDown = false;
                isMoving = false;
            }
        }
        #endregion Drag Drop

        /// <summary>   Event handler. Called by miRemove for click events. </summary>
        ///
        /// <param name="sender">   Source of the event.</param>
        /// <param name="e">        Event information.</param>
        private void Remove_Click(object sender, EventArgs e)
        {
            // Removes the item in SelectedItem; does nothing when no item is selected.
            if (photoList.SelectedItem == null)
                return;

            photoList.BeginUpdate();
            photoList.Items.Remove(photoList.SelectedItem);
            photoList.EndUpdate();

            notityPhotoViewItemChanged(this, EventArgs.Empty);
        }

        /// <summary>   Event handler. Called by miClear for click events. </summary>
        ///
        /// <param name="sender">   Source of the event.</param>
        /// <param name="e">        Event information.</param>
        private void Clear_Click(object sender, EventArgs e)
        {
            photoList.BeginUpdate();
            // Once the list is empty, notityPhotoViewItemChanged hides it, clears the preview and
            // disables the options.
            photoList.Items.Clear();
            photoList.EndUpdate();

            notityPhotoViewItemChanged(this, EventArgs.Empty);
        }

        /// <summary>   Event handler. Called by btnOPenFolder for click events. </summary>
        ///
        /// <param name="sender">   Source of the event.</param>
        /// <param name="e">        Event information.</param>
        private void btnOPenFolder_Click(object sender, EventArgs e)
        {
            // The dialog opens in the last image folder. A confirmed choice updates that setting,
            // the output box and the saved GIF output path together.
            using (FolderBrowserDialog dlg = new FolderBrowserDialog())
            {
                dlg.SelectedPath = TGConfig.AppConfig.WorkingDirectory.OpenImageDirectory;
                if (dlg.ShowDialog(this) == System.Windows.Forms.DialogResult.OK)
                {
                    TGConfig.AppConfig.WorkingDirectory.OpenImageDirectory = dlg.SelectedPath;

                    btnEditOutPutFolder.Text = dlg.SelectedPath;

                    TGConfig.AppConfig.System.GifOutPutPath = dlg.SelectedPath;
                }
            }
        }

        /// <summary>   Initialises the UI enabled. </summary>
        ///
        /// <param name="bEnabled"> true to enabled.</param>
        private void InitUIEnabled(bool bEnabled)
        {
            // pnl1 holds the preview and play button; pnl2 holds the size, frame-rate and folder
            // options.
            pnl1.Enabled = bEnabled;
            pnl2.Enabled = bEnabled;
        }

        /// <summary>   Event handler. Called by photoList for visible changed events. </summary>
        ///
        /// <param name="sender">   Source of the event.</param>
        /// <param name="e">        Event information.</param>
        private void photoList_VisibleChanged(object sender, EventArgs e)
        {
            // The tip label fills the same area as the list and shows only while the list is
            // hidden, which notityPhotoViewItemChanged ties to the list having no items.
            lblTips.Visible = !photoList.Visible;
        }

        /// <summary>   Sets a photo view thumb size. </summary>
        ///
        /// <param name="photoView">    The photo view.</param>
        /// <param name="width">        The int to process.</param>
        /// <param name="height">       The int to process.</param>
        private void SetPhotoViewThumbSize(GPhotoView photoView, int width, int height)
        {
            // Caps the longer side at 256 and scales the other side to keep the ratio, truncating.
            // For 300x200 the ratio is 0.67, so the height becomes 200*256/300 = 170 and the width
            // 256. Sizes within 256 pass through unchanged.
            if (width > 256 || height > 256)
            {
                double ratio = (double)height / (double)width;
                if (ratio > 1.0)
                {
                    ratio = 256.0 / height;
                    width = (int)(width * ratio);
                    height = 256;
                }
                else
                {
                    ratio = 256.0 / width;
                    height = (int)(height * ratio);
                    width = 256;
                }
            }

            photoView.ThumbSize = new System.Drawing.Size(width, height);
        }

        /// <summary>   Event handler. Called by btnPlay for mouse leave events. </summary>
        ///
        /// <param name="sender">   Source of the event.</param>
        /// <param name="e">        Event information.</param>
        private void btnPlay_MouseLeave(object sender, EventArgs e)
        {
            // btnPlay covers imgPreview with the same bounds. It appears on hover when there is an
            // image and hides when the pointer leaves it.
            btnPlay.Visible = false;
        }

        /// <summary>   Event handler. Called by imgPreview for mouse hover events. </summary>
        ///
        /// <param name="sender">   Source of the event.</param>
        /// <param name="e">        Event information.</param>
        private void imgPreview_MouseHover(object sender, EventArgs e)
        {
            btnPlay.Visible = imgPreview.Image != null;
        }

        /// <summary>   Event handler. Called by btnPlay for click events. </summary>
        ///
        /// <param name="sender">   Source of the event.</param>
        /// <param name="e">        Event information.</param>
        private void btnPlay_Click(object sender, EventArgs e)
        {
            // Turning playback on may start a conversion instead of playing at once; see the
            // Playing setter.
            Playing = !Playing;
        }

        /// <summary>   Notity photo view item changed. </summary>
        ///
        /// <param name="sender">   Source of the event.</param>
        /// <param name="e">        Event information.</param>
        private void notityPhotoViewItemChanged(object sender, EventArgs e)
        {
            //数据已改变，需重新create gif
            noNeedReCreateGIF = false;

            // Any item change means the existing GIF no longer matches, so playback stops and the
            // preview shows the new first item.
            Playing = false;
            if (photoList.Items.Count > 0)
            {
                imgPreview.Image = Image.FromFile(photoList.Items[0].FileName);
                btnPlay.GlyphSkin = "GifImageToGifPlayButtonGlphy(0)";
            }
            else
            {
                DataValid = false;//disabled execute command
                imgPreview.Image = null;
                InitUIEnabled(false);
            }

            // DataValid and photoList.Visible both follow whether any items remain; the visibility
            // change brings back lblTips through photoList_VisibleChanged.
            DataValid = photoList.Visible = photoList.Items.Count > 0;
        }

        /// <summary>   Event handler. Called by edtW for text changed events. </summary>
        ///
        /// <param name="sender">   Source of the event.</param>
        /// <param name="e">        Event information.</param>
        private void edtW_TextChanged(object sender, EventArgs e)
        {
            // EdtH's handler is detached while the height is rewritten so the two boxes do not
            // keep updating each other; the finally block reattaches it even if opening the image
            // throws. This handler also serves EdtFramteRate.ValueChanged, so a frame-rate change
            // also marks the GIF for regeneration and recomputes the height.
            this.EdtH.TextChanged -= new EventHandler(EdtH_TextChanged);

            try
            {
                //需要重新生成GIF
                noNeedReCreateGIF = false;
                Playing = false;

                int w = 160;
                // A non-numeric width makes TryParse give 0, and that produces a height of 0.
                int.TryParse(edtW.Text, out w);
                CalOutHFromW(w);

                InitPreViewSize();
            }
            finally
            {
                this.EdtH.TextChanged += new EventHandler(EdtH_TextChanged);
            }
        }

        /// <summary>   Event handler. Called by EdtH for text changed events. </summary>
        ///
        /// <param name="sender">   Source of the event.</param>
        /// <param name="e">        Event information.</param>
        private void EdtH_TextChanged(object sender, EventArgs e)
        {
            // Mirror of edtW_TextChanged for the height box: edtW's handler is detached while the
            // width is recomputed.
            this.edtW.TextChanged -= new EventHandler(edtW_TextChanged);

            try
            {
                //需要重新生成GIF
                noNeedReCreateGIF = false;
                Playing = false;

                int h = 160;
                int.TryParse(EdtH.Text, out h);
                CalOutWFromH(h);

                InitPreViewSize();
            }
            finally
            {
                this.edtW.TextChanged += new EventHandler(edtW_TextChanged);
            }
        }

        /// <summary>   Initialises the pre view size. </summary>
        private void InitPreViewSize()
        {
            // Sizes the preview and the play-button overlay to the output size, clipped to pnl1,
            // and centres both. With pnl1 at 210x210 and output 200x150, the box is 200x150 at
            // left (210-200)/2 = 5 and top (210-150)/2 = 30.
            int w = 160;
            int.TryParse(edtW.Text, out w);

            imgPreview.Width = btnPlay.Width = Math.Min(w, pnl1.Width);

            int h = 160;
            int.TryParse(EdtH.Text, out h);
            imgPreview.Height = btnPlay.Height = Math.Min(h, pnl1.Height);

            btnPlay.Left = imgPreview.Left = (pnl1.Width - imgPreview.Width) / 2;
            btnPlay.Top = imgPreview.Top = (pnl1.Height - imgPreview.Height) / 2;
        }

        /// <summary>   Event handler. Called by edtW for key press events. </summary>
        ///
        /// <param name="sender">   Source of the event.</param>
        /// <param name="e">        Key press event information.</param>
        private void edtW_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Both size boxes use this filter. Digits pass, as do control characters 8, 1, 3 and
            // 22 (backspace and Ctrl+A, C and V); every other key is marked handled and dropped.
            // The designer also sets MaxLength to 4.
            if (!char.IsDigit(e.KeyChar) && e.KeyChar != (char)8 &&
                e.KeyChar != (char)1 && e.KeyChar != (char)3 && e.KeyChar != (char)22)//backspace, ctr + a, ctr + c, ctr + v
            {
                e.Handled = true;
            }
        }

        /// <summary>   Event handler. Called by mainMenu for opening events. </summary>
        ///
        /// <param name="sender">   Source of the event.</param>
        /// <param name="e">        Cancel event information.</param>
        private void mainMenu_Opening(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Remove is enabled only when an item is selected; "Remove all" is never disabled
            // here.
            if (photoList.SelectedItem == null)
            {
                miRemove.Enabled = false;
                return;
            }

            miRemove.Enabled = true;
        }

        /// <summary>   Clean up any resources being used. </summary>
        ///
        /// <param name="disposing">    true if managed resources should be disposed.</param>
        protected override void Dispose(bool disposing)
        {
            // Releases the designer-created components, such as the context menu, before the base
            // control disposes.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Builds the layout: a 230-pixel left panel holds the preview and options, and the photo
        /// area fills the rest. The list starts hidden, so the tip label shows first. Width and
        /// height start at 200, and EdtH shares edtW's key filter.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.pnlPhotoView = new WUL.Ctrls.GPanel();
            this.photoList = new WUL.Ctrls.GPhotoView();
            this.mainMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.miRemove = new System.Windows.Forms.ToolStripMenuItem();
            this.miClear = new System.Windows.Forms.ToolStripMenuItem();
            this.lblTips = new WUL.Ctrls.GLabel();
            this.gSplitter1 = new WUL.Ctrls.GSplitter();
            this.gPanel1 = new WUL.Ctrls.GPanel();
            this.pnl1 = new WUL.Ctrls.GPanel();
            this.imgPreview = new WUL.Ctrls.GImage();
            this.btnPlay = new WUL.Ctrls.GButton();
            this.pnl2 = new WUL.Ctrls.GPanel();
            this.labFrameRate = new WUL.Ctrls.GLabel();
            this.lbOutPutSize = new WUL.Ctrls.GLabel();
            this.labOutFolder = new WUL.Ctrls.GLabel();
            this.edtW = new WUL.Ctrls.GEdit();
            this.EdtH = new WUL.Ctrls.GEdit();
            this.gLabel1 = new WUL.Ctrls.GLabel();
            this.btnOPenFolder = new WUL.Ctrls.GButton();
            this.labMillSec = new WUL.Ctrls.GLabel();
            this.btnEditOutPutFolder = new WUL.Ctrls.GTextBox();
            this.EdtFramteRate = new WUL.Ctrls.GSpinEdit();
            this.btnVideoToGif = new WUL.Ctrls.GButton();
            this.maskedTextBox1 = new WUL.Ctrls.GMaskedTextBox();
            this.pnlPhotoView.SuspendLayout();
            this.mainMenu.SuspendLayout();
            this.gPanel1.SuspendLayout();
            this.pnl1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.imgPreview)).BeginInit();
            this.pnl2.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlPhotoView
            // 
            this.pnlPhotoView.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pnlPhotoView.BackColor = System.Drawing.Color.WhiteSmoke;
            this.pnlPhotoView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlPhotoView.GControls.Add(this.photoList);
            this.pnlPhotoView.GControls.Add(this.lblTips);
            this.pnlPhotoView.GControls.Add(this.gSplitter1);
            this.pnlPhotoView.Location = new System.Drawing.Point(230, 0);
            this.pnlPhotoView.Name = "pnlPhotoView";
            this.pnlPhotoView.Size = new System.Drawing.Size(492, 388);
            this.pnlPhotoView.TabIndex = 1;
            // 
            // photoList
            // 
            this.photoList.AllowDrop = true;
            this.photoList.AlwaysShowCover = true;
            this.photoList.BackColor = System.Drawing.Color.White;
            this.photoList.BorderSelect = true;
            this.photoList.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.photoList.CheckBoxSelectMode = true;
            this.photoList.ContextMenuStrip = this.mainMenu;
            this.photoList.Dock = System.Windows.Forms.DockStyle.Fill;
            this.photoList.HideLabels = true;
            this.photoList.HighlightBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(9)))), ((int)(((byte)(188)))), ((int)(((byte)(191)))));
            this.photoList.HighlightForeColor = System.Drawing.Color.White;
            this.photoList.IconSpacing = new System.Drawing.Size(12, 12);
            this.photoList.InsertMarkColor = System.Drawing.Color.Maroon;
            this.photoList.Location = new System.Drawing.Point(1, 0);
            this.photoList.Name = "photoList";
            this.photoList.OutlineColor = System.Drawing.Color.FromArgb(((int)(((byte)(213)))), ((int)(((byte)(233)))), ((int)(((byte)(241)))));
            this.photoList.Padding = new System.Windows.Forms.Padding(12);
            this.photoList.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
            this.photoList.Size = new System.Drawing.Size(491, 388);
            this.photoList.SizeMode = WUL.Ctrls.GPhotoSizeMode._32bit_KeepAspectLayout;
            this.photoList.Sorted = true;
            this.photoList.TabIndex = 2;
            this.photoList.TabStop = true;
            this.photoList.Visible = false;
            this.photoList.MouseDown += new System.Windows.Forms.MouseEventHandler(this.photoList_MouseDown);
            this.photoList.MouseMove += new System.Windows.Forms.MouseEventHandler(this.photoList_MouseMove);
            this.photoList.MouseUp += new System.Windows.Forms.MouseEventHandler(this.photoList_MouseUp);
            this.photoList.VisibleChanged += new System.EventHandler(this.photoList_VisibleChanged);
            // 
            // mainMenu
            // 
            this.mainMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.miRemove,
            this.miClear});
            this.mainMenu.Name = "mainMenu";
            this.mainMenu.Size = new System.Drawing.Size(124, 48);
            this.mainMenu.Opening += new System.ComponentModel.CancelEventHandler(this.mainMenu_Opening);
            // 
            // miRemove
            // 
            this.miRemove.Name = "miRemove";
            this.miRemove.Size = new System.Drawing.Size(123, 22);
            this.miRemove.Text = "Remove";
            this.miRemove.Click += new System.EventHandler(this.Remove_Click);
            // 
            // miClear
            // 
            this.miClear.Name = "miClear";
            this.miClear.Size = new System.Drawing.Size(123, 22);
            this.miClear.Text = "clear";
            this.miClear.Click += new System.EventHandler(this.Clear_Click);
            // 
            // lblTips
            // 
            this.lblTips.BackColor = System.Drawing.Color.White;
            this.lblTips.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblTips.Enabled = false;
            this.lblTips.Location = new System.Drawing.Point(1, 0);
            this.lblTips.Name = "lblTips";
            this.lblTips.Size = new System.Drawing.Size(491, 388);
            this.lblTips.TabIndex = 3;
            this.lblTips.Text = "The GIF Maker currently supports PNG, JPEG, and GIF images.";
            this.lblTips.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // gSplitter1
            // 
            this.gSplitter1.Cursor = System.Windows.Forms.Cursors.Default;
            this.gSplitter1.Dock = System.Windows.Forms.DockStyle.Left;
            this.gSplitter1.Enabled = false;
            this.gSplitter1.Location = new System.Drawing.Point(0, 0);
            this.gSplitter1.Name = "gSplitter1";
            this.gSplitter1.Size = new System.Drawing.Size(1, 388);
            // 
            // gPanel1
            // 
            this.gPanel1.BackColor = System.Drawing.Color.White;
            this.gPanel1.BackgroundSkin = "GifRightSplit";
            this.gPanel1.Dock = System.Windows.Forms.DockStyle.Left;
            this.gPanel1.GControls.Add(this.pnl1);
            this.gPanel1.GControls.Add(this.pnl2);
            this.gPanel1.GControls.Add(this.btnVideoToGif);
            this.gPanel1.Location = new System.Drawing.Point(0, 0);
            this.gPanel1.Name = "gPanel1";
            this.gPanel1.Size = new System.Drawing.Size(230, 388);
            this.gPanel1.TabIndex = 2;
            // 
            // pnl1
            // 
            this.pnl1.BackColor = System.Drawing.Color.WhiteSmoke;
            this.pnl1.GControls.Add(this.imgPreview);
            this.pnl1.GControls.Add(this.btnPlay);
            this.pnl1.Location = new System.Drawing.Point(10, 10);
            this.pnl1.Name = "pnl1";
            this.pnl1.Size = new System.Drawing.Size(210, 210);
            // 
            // imgPreview
            // 
            this.imgPreview.Animated = false;
            this.imgPreview.Location = new System.Drawing.Point(5, 5);
            this.imgPreview.Name = "imgPreview";
            this.imgPreview.Size = new System.Drawing.Size(200, 200);
            this.imgPreview.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.imgPreview.SkinName = "GifPreview";
            this.imgPreview.TabIndex = 3;
            this.imgPreview.MouseHover += new System.EventHandler(this.imgPreview_MouseHover);
            // 
            // btnPlay
            // 
            this.btnPlay.BackgroundSkin = "";
            this.btnPlay.GlyphSkin = "GifImageToGifPlayButtonGlphy(0)";
            this.btnPlay.Location = new System.Drawing.Point(5, 5);
            this.btnPlay.Name = "btnPlay";
            this.btnPlay.Size = new System.Drawing.Size(200, 200);
            this.btnPlay.UseSysBackground = false;
            this.btnPlay.Visible = false;
            this.btnPlay.Click += new System.EventHandler(this.btnPlay_Click);
            this.btnPlay.MouseLeave += new System.EventHandler(this.btnPlay_MouseLeave);
            // 
            // pnl2
            // 
            this.pnl2.GControls.Add(this.labFrameRate);
            this.pnl2.GControls.Add(this.lbOutPutSize);
            this.pnl2.GControls.Add(this.labOutFolder);
            this.pnl2.GControls.Add(this.edtW);
            this.pnl2.GControls.Add(this.EdtH);
            this.pnl2.GControls.Add(this.gLabel1);
            this.pnl2.GControls.Add(this.btnOPenFolder);
            this.pnl2.GControls.Add(this.labMillSec);
            this.pnl2.GControls.Add(this.btnEditOutPutFolder);
            this.pnl2.GControls.Add(this.EdtFramteRate);
            this.pnl2.Location = new System.Drawing.Point(6, 238);
            this.pnl2.Name = "pnl2";
            this.pnl2.Size = new System.Drawing.Size(218, 131);
            // 
            // labFrameRate
            // 
            this.labFrameRate.AutoEllipsis = true;
            this.labFrameRate.Location = new System.Drawing.Point(6, 46);
            this.labFrameRate.Name = "labFrameRate";
            this.labFrameRate.Size = new System.Drawing.Size(103, 16);
            this.labFrameRate.TabIndex = 12;
            this.labFrameRate.Text = "フレームレート：";
            // 
            // lbOutPutSize
            // 
            this.lbOutPutSize.AutoEllipsis = true;
            this.lbOutPutSize.Location = new System.Drawing.Point(6, 14);
            this.lbOutPutSize.Name = "lbOutPutSize";
            this.lbOutPutSize.Size = new System.Drawing.Size(100, 16);
            this.lbOutPutSize.TabIndex = 10;
            this.lbOutPutSize.Text = "OutPut Size:";
            // 
            // labOutFolder
            // 
            this.labOutFolder.AutoSize = true;
            this.labOutFolder.Location = new System.Drawing.Point(6, 76);
            this.labOutFolder.Name = "labOutFolder";
            this.labOutFolder.Size = new System.Drawing.Size(78, 13);
            this.labOutFolder.TabIndex = 15;
            this.labOutFolder.Text = "OutPut Folder:";
            // 
            // edtW
            // 
            this.edtW.Location = new System.Drawing.Point(110, 9);
            this.edtW.MaxLength = 4;
            this.edtW.Name = "edtW";
            this.edtW.Size = new System.Drawing.Size(39, 24);
            this.edtW.TabIndex = 8;
            this.edtW.TabStop = true;
            this.edtW.Text = "200";
            this.edtW.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.edtW.TextChanged += new System.EventHandler(this.edtW_TextChanged);
            this.edtW.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.edtW_KeyPress);
            // 
            // EdtH
            // 
            this.EdtH.Location = new System.Drawing.Point(167, 9);
            this.EdtH.MaxLength = 4;
            this.EdtH.Name = "EdtH";
            this.EdtH.Size = new System.Drawing.Size(39, 24);
            this.EdtH.TabIndex = 11;
            this.EdtH.TabStop = true;
            this.EdtH.Text = "200";
            this.EdtH.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.EdtH.TextChanged += new System.EventHandler(this.EdtH_TextChanged);
            this.EdtH.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.edtW_KeyPress);
            // 
            // gLabel1
            // 
            this.gLabel1.AutoSize = true;
            this.gLabel1.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(134)))), ((int)(((byte)(134)))), ((int)(((byte)(134)))));
            this.gLabel1.Location = new System.Drawing.Point(151, 14);
            this.gLabel1.Name = "gLabel1";
            this.gLabel1.Size = new System.Drawing.Size(13, 13);
            this.gLabel1.TabIndex = 16;
            this.gLabel1.Text = "X";
            // 
            // btnOPenFolder
            // 
            this.btnOPenFolder.BackgroundSkin = "GifBrowserButton";
            this.btnOPenFolder.Location = new System.Drawing.Point(179, 99);
            this.btnOPenFolder.Name = "btnOPenFolder";
            this.btnOPenFolder.Size = new System.Drawing.Size(26, 24);
            this.btnOPenFolder.TabIndex = 9;
            this.btnOPenFolder.Click += new System.EventHandler(this.btnOPenFolder_Click);
            // 
            // labMillSec
            // 
            this.labMillSec.AutoEllipsis = true;
            this.labMillSec.Location = new System.Drawing.Point(150, 46);
            this.labMillSec.Name = "labMillSec";
            this.labMillSec.Size = new System.Drawing.Size(63, 13);
            this.labMillSec.TabIndex = 14;
            this.labMillSec.Text = "fps";
            // 
            // btnEditOutPutFolder
            // 
            this.btnEditOutPutFolder.Enabled = false;
            this.btnEditOutPutFolder.Location = new System.Drawing.Point(9, 99);
            this.btnEditOutPutFolder.Name = "btnEditOutPutFolder";
            this.btnEditOutPutFolder.Padding = new System.Windows.Forms.Padding(3, 0, 0, 0);
            this.btnEditOutPutFolder.Size = new System.Drawing.Size(168, 24);
            this.btnEditOutPutFolder.TabStop = true;
            // 
            // EdtFramteRate
            // 
            this.EdtFramteRate.ButtonWidth = 17;
            this.EdtFramteRate.Location = new System.Drawing.Point(110, 41);
            this.EdtFramteRate.Maximum = 60;
            this.EdtFramteRate.Minimum = 1;
            this.EdtFramteRate.Name = "EdtFramteRate";
            this.EdtFramteRate.Size = new System.Drawing.Size(41, 24);
            this.EdtFramteRate.SkinName = "SpinEdit1";
            this.EdtFramteRate.TabIndex = 23;
            this.EdtFramteRate.TabStop = true;
            this.EdtFramteRate.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.EdtFramteRate.Value = 4;
            this.EdtFramteRate.ValueChanged += new System.EventHandler(this.edtW_TextChanged);
            // 
            // btnVideoToGif
            // 
            this.btnVideoToGif.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnVideoToGif.Location = new System.Drawing.Point(47, 388);
            this.btnVideoToGif.Name = "btnVideoToGif";
            this.btnVideoToGif.Size = new System.Drawing.Size(148, 52);
            this.btnVideoToGif.TabIndex = 2;
            this.btnVideoToGif.Text = "Create Gif";
            this.btnVideoToGif.Visible = false;
            this.btnVideoToGif.Click += new System.EventHandler(this.btnVideoToGif_Click);
            // 
            // maskedTextBox1
            // 
            this.maskedTextBox1.Location = new System.Drawing.Point(0, 0);
            this.maskedTextBox1.Name = "maskedTextBox1";
            this.maskedTextBox1.Size = new System.Drawing.Size(100, 21);
            this.maskedTextBox1.TabIndex = 0;
            // 
            // ImagesToGifPage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.GControls.Add(this.pnlPhotoView);
            this.GControls.Add(this.gPanel1);
            this.Name = "ImagesToGifPage";
            this.Size = new System.Drawing.Size(722, 388);
            this.pnlPhotoView.ResumeLayout(false);
            this.pnlPhotoView.PerformLayout();
            this.mainMenu.ResumeLayout(false);
            this.gPanel1.ResumeLayout(false);
            this.gPanel1.PerformLayout();
            this.pnl1.ResumeLayout(false);
            this.pnl1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.imgPreview)).EndInit();
            this.pnl2.ResumeLayout(false);
            this.pnl2.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
