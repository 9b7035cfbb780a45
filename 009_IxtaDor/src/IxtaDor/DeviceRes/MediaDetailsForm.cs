/*
 * Shows a dialog listing one playable media item's details as name/value rows. OnLoad shortens the
 * file name to fit the header label, shows a wait image, turns off zebra striping and queues
 * LoadThread on the thread pool. LoadThread opens the media stream, tries to parse its tags into
 * tabMediaInfo, and queries a remote media-info helper. It then passes LoadInfo to SafeInvoke with
 * the result, which may be null. LoadInfo builds the rows, preferring device metadata for
 * IIOSMedia and parsed tags otherwise, and restores the list's look. The copy button and menu copy
 * the selected rows, or all rows, to the clipboard.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;
using System.Drawing;
using System.Windows.Forms;
using WUL.Ctrls;
using static WUL.Ctrls.GHeader;
using WUL.Localization;
using ZALRELIN.Device;
using ZALRELIN.Device.IOS;
using Syromex.Multimedia.MediaInfo;
using Syromex.Multimedia;
using Syromex.COM;
using Syromex.Multimedia.MetaTags;
using ZALRELIN.Common;

namespace IxtaDor.DeviceRes
{
    public class MediaDetailsForm : BaseForm
    {
        /// <summary>
        /// Source of every row; read both in OnLoad and in LoadThread and LoadInfo.
        /// </summary>
        private IPlayableMedia media;
        /// <summary>
        /// Only set by the two-argument constructor.
        /// </summary>
        private IMobileDevice curDevice;
        /// <summary>
        /// Parsed tag file, written by LoadThread on the worker thread and read later by LoadInfo
        /// for audio tags; stays null when parsing fails.
        /// </summary>
        private AbstractMetaFile tabMediaInfo = null;
        /// <summary>
        /// Holds the list's zebra setting while striping is off during loading, so LoadInfo can put
        /// it back.
        /// </summary>
        private bool saveShowZebra;

        private System.ComponentModel.IContainer components;
        private GListView detailList;
        private GHeaderItem nameColumn;
        private GHeaderItem valueColumn;
        private GButton btnClose;
        private GLabel labDeviceName;
        private ContextMenuStrip copyMenus;
        private ToolStripMenuItem miCopy;
        private GButton btnCopy;
        private GImage imgWait;

        public MediaDetailsForm(IPlayableMedia media)
        {
            InitializeComponent();
            this.media = media;
        }

        public MediaDetailsForm(IPlayableMedia media, IMobileDevice device)
        {
            InitializeComponent();
            this.media = media;
            this.curDevice = device;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            String fileName = media.Title + "." + media.Extension;
            bool isEllipsis;
            // The label gets the name shortened with an ellipsis to fit 467 pixels; the isEllipsis
            // result is not used here.
            labDeviceName.Text = StringDisplayText(fileName, labDeviceName.Font, 467, out isEllipsis);
            imgWait.Visible = true;
            // Striping is switched off until LoadInfo fills the list and restores the saved value.
            saveShowZebra = detailList.ShowZebras;
            detailList.ShowZebras = false;
            // Media details are read off the UI thread, because opening and probing the stream can
            // take time.
            ThreadPool.QueueUserWorkItem(LoadThread);

            Global.AdjustPositionAndWidth(btnCopy, HorizontalAlignment.Left, 12, false);
        }

        /// <summary>
        /// Returns the text unchanged if it fits MaxWidth; otherwise returns the longest leading
        /// part plus "..." plus a tail that still fits. The tail is as many trailing characters as
        /// Global.GetExtension's result is long. Sets isEllipsis accordingly, and returns an empty
        /// string if anything throws.
        /// </summary>
        private String StringDisplayText(string strText, Font ft, int MaxWidth, out bool isEllipsis)
        {
            isEllipsis = true;
            try
            {
                Size size = TextRenderer.MeasureText(strText, ft, new Size(), TextFormatFlags.NoPadding);

                if (size.Width <= MaxWidth)
                {
                    isEllipsis = false;
                    return strText;
                }

                // The tail kept after the ellipsis always has the extension's length, so the file
                // type stays visible.
                int nLeg = strText.Length;
                int nIndex = 0;
                int nExtension = Global.GetExtension(strText).Length;
                String strPoint = "...";
                String strRes = "";
                // Starts from the empty string, whose width is below any positive MaxWidth, then
                // grows the prefix one character per pass.
                while (TextRenderer.MeasureText(strRes, ft, new Size(), TextFormatFlags.NoPadding).Width < MaxWidth)
                {
                    nIndex++;
                    strRes = strText.Substring(0, nIndex) + strPoint + strText.Substring(nLeg - nExtension, nExtension);
                    // On the first candidate wider than MaxWidth the loop stops with nIndex one
                    // past the fitting length.
                    if (TextRenderer.MeasureText(strRes, ft, new Size(), TextFormatFlags.NoPadding).Width > MaxWidth)
                        break;

                    strRes = strText.Substring(0, nIndex) + strPoint + strText.Substring(nLeg - nExtension, nExtension);
                }
                // Steps back one character: if a 10-character prefix first overflows, the result
                // keeps 9 characters, then "...", then the tail.
                strRes = strText.Substring(0, nIndex - 1) + strPoint + strText.Substring(nLeg - nExtension, nExtension);

                return strRes;
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex);
                return string.Empty;
            }
        }
     
        /// <summary>
        /// Fills the list with placeholder rows, mostly "Unknown", for the common fields and for
        /// the video or audio specific ones. It reads only the media object, not the probe results.
        /// </summary>
        private void InitFieldInfo()
        {
            this.imgWait.Visible = false;
            GListViewItem lvi = detailList.Items.Add(ML.GetText("INF_MediaPath", "Path"));
            lvi.SubItems.Add(media.Path);
            FileProperty fp = FilePropertyHelper.GetFileProperty("." + media.Extension, IconSize.Large, false);
            lvi = detailList.Items.Add(ML.GetText("INF_Format", "Format"));
            lvi.SubItems.Add(media.Extension + " (" + fp.FileType + ")");
            lvi = detailList.Items.Add(ML.GetText("INF_MediaFileSize", "File Size"));
            lvi.SubItems.Add(Global.GetFileSizeStr(media.Size));
            lvi = detailList.Items.Add(ML.GetText("INF_TimeLength", "Time Length"));
            lvi.SubItems.Add(Global.GetDisplayTimeString(media.Duration));
            lvi = detailList.Items.Add(ML.GetText("INF_MediaBitrate", "Bitrate"));
            lvi.SubItems.Add(ML.GetText("INF_Unknown", "Unknown"));

            if (media.MediaType == MediaType.MT_Video)
            {
                lvi = detailList.Items.Add(ML.GetText("INF_VideoFormat", "Video Format"));
                lvi.SubItems.Add(ML.GetText("INF_Unknown", "Unknown"));
                lvi = detailList.Items.Add(ML.GetText("INF_Resolution", "Resolution"));
                lvi.SubItems.Add(ML.GetText("INF_Unknown", "Unknown"));
                lvi = detailList.Items.Add(ML.GetText("INF_Ratio", "Ratio"));
                lvi.SubItems.Add(ML.GetText("INF_Unknown", "Unknown"));
                lvi = detailList.Items.Add(ML.GetText("INF_FrameRate", "Frame Rate"));
                lvi.SubItems.Add(ML.GetText("INF_Unknown", "Unknown"));

                lvi = detailList.Items.Add(ML.GetText("INF_SampleRate", "Sample Rate"));
                lvi.SubItems.Add(ML.GetText("INF_Unknown", "Unknown"));
                lvi = detailList.Items.Add(ML.GetText("INF_Channels", "Channels"));
                lvi.SubItems.Add(ML.GetText("INF_Unknown", "Unknown"));
                lvi = detailList.Items.Add(ML.GetText("INF_AudioFormat", "Audio Format"));
                lvi.SubItems.Add(ML.GetText("INF_Unknown", "Unknown"));
                lvi = detailList.Items.Add(ML.GetText("INF_Channels", "Channels"));
                lvi.SubItems.Add(ML.GetText("INF_Unknown", "Unknown"));
                lvi = detailList.Items.Add(ML.GetText("INF_SampleRate", "Sample Rate"));
                lvi.SubItems.Add(ML.GetText("INF_Unknown", "Unknown"));
            }
            else if (media.MediaType == MediaType.MT_Audio)
            {
                lvi = detailList.Items.Add(ML.GetText("INF_Album", "Album"));
                // The cast to IAudio is only taken in the MT_Audio branch.
                if (!String.IsNullOrEmpty((media as IAudio).Album))
                {
                    lvi.SubItems.Add((media as IAudio).Album);
                }
                else
                {
                    lvi.SubItems.Add(ML.GetText("INF_Unknown", "Unknown"));
                }
                lvi = detailList.Items.Add(ML.GetText("INF_Track", "Track"));
                lvi.SubItems.Add(ML.GetText("INF_Unknown", "Unknown"));
                lvi = detailList.Items.Add(ML.GetText("INF_Artist", "Artist"));
                if (!String.IsNullOrEmpty((media as IAudio).Artist))
                {
                    lvi.SubItems.Add((media as IAudio).Artist);
                }
                else
                {
                    lvi.SubItems.Add(ML.GetText("INF_Unknown", "Unknown"));
                }
                lvi = detailList.Items.Add(ML.GetText("INF_Genre", "Genre"));
                lvi.SubItems.Add(ML.GetText("INF_Unknown", "Unknown"));
                lvi = detailList.Items.Add(ML.GetText("INF_Year", "Year"));
                lvi.SubItems.Add(ML.GetText("INF_Unknown", "Unknown"));

                lvi = detailList.Items.Add(ML.GetText("INF_Channels", "Channels"));
                lvi.SubItems.Add(ML.GetText("INF_Unknown", "Unknown"));
                lvi = detailList.Items.Add(ML.GetText("INF_SampleRate", "Sample Rate"));
                lvi.SubItems.Add(ML.GetText("INF_Unknown", "Unknown"));
            }

            lvi = detailList.Items.Add(ML.GetText("INF_CreateTime", "Added Date"));
            // DateTime.MinValue marks a missing added time and is shown as "Unknown".
            lvi.SubItems.Add(media.AddedTime == DateTime.MinValue ? ML.GetText("INF_Unknown", "Unknown") : media.AddedTime.ToString());
        }

        /// <summary>
        /// Runs on a thread-pool thread. Any exception from opening, tag parsing or probing is
        /// traced, and LoadInfo is still queued with whatever mediaInfo was reached, possibly null.
        /// </summary>
        private void LoadThread(object userState)
        {
            IMediaFileInfo mediaInfo = null;
            try
            {
                string fileName = Global.GetFileName(media.Path);
                // The using block owns the stream; MediaFile.CloseStream does nothing, so the tag
                // reader leaves it open until the block ends.
                using (FullBufferedStream fs = new FullBufferedStream(media.Open(FileStreamAccess.Read, FileOptions.RandomAccess)))
                {
                    // Tag parsing moves the stream position, so it is saved here and restored
                    // before the media-info query.
                    long curpostion = fs.Position;
                    tabMediaInfo = CreateTagFile(fileName, fs);
                    fs.Position = curpostion;
                    if (fs != null)
                    {
                        // The COM helper is released in the finally block below whether
                        // GetMediaInfo succeeds or throws.
                        IRemoteMediaInfo miHelper = RemoteMediaInfoHelper.CreateInstance();
                        try
                        {
                            try
                            {
                                mediaInfo = miHelper.GetMediaInfo(fileName, FILE_TYPE.MEDIA_STREAM, DEC_MODEL.INDEPENDENT);
                                if (mediaInfo != null)
                                {
                                    // A non-null probe result is wrapped in MediaFileInfo before
                                    // it is handed to LoadInfo.
                                    mediaInfo = new MediaFileInfo(mediaInfo);
                                }
                            }
                            catch (Exception ex)
                            {
                                Trace.Write(ex.Message);
                            }
                        }
                        finally
                        {
                            COMHelper.DisposeComObject(miHelper);
                        }
                    }
                }               
            }
            catch (Exception ex)
            {
                Trace.Write(ex.Message);
            }
            // Builds the list from the probe result; runs even when everything above failed, so
            // the wait image is always hidden.
            SafeInvoke((Delegate)new WaitCallback(LoadInfo), new object[] { mediaInfo });
        }

        /// <summary>
        /// Adds the path, format, size and duration rows in every case. Bitrate and the video or
        /// audio rows are added only when a probe result exists. The finally block always ends the
        /// update, restores striping and hides the wait image, even if a row throws.
        /// </summary>
        private void LoadInfo(object mediafile)
        {
            IMediaFileInfo mediaInfo = (IMediaFileInfo)mediafile;
            detailList.BeginUpdate();
            try
            {
                GListViewItem lvi = detailList.Items.Add(ML.GetText("INF_MediaPath", "Path"));
                lvi.SubItems.Add(media.Path);
                FileProperty fp = FilePropertyHelper.GetFileProperty(Global.GetExtension(media.Path), IconSize.Large, false);
                lvi = detailList.Items.Add(ML.GetText("INF_Format", "Format"));
                lvi.SubItems.Add(media.Extension + " (" + fp.FileType + ")");
                lvi = detailList.Items.Add(ML.GetText("INF_MediaFileSize", "File Size"));
                lvi.SubItems.Add(Global.GetFileSizeStr(media.Size));

                double duration = media.Duration;
                // The probed length is used only when the media object reports no positive
                // duration.
                if (duration <= 0 && mediaInfo != null)
                {
                    duration = mediaInfo.Length;
                }
                lvi = detailList.Items.Add(ML.GetText("INF_TimeLength", "Time Length"));
                lvi.SubItems.Add(Global.GetDisplayTimeString(duration));
                String strResolution = String.Empty;

                if (mediaInfo != null)
                {
                    lvi = detailList.Items.Add(ML.GetText("INF_MediaBitrate", "Bitrate"));
                    // Bitrate is divided by 1000 for kbps, e.g. 128000 shows as "128 kbps".
                    lvi.SubItems.Add((mediaInfo.Bitrate / 1000).ToString("0.#") + " kbps");

                    if (media.MediaType == MediaType.MT_Video)
                    {                        
                        IMediaVideoInfo videoStream = mediaInfo.DefaultVideoStream;
                        if (videoStream != null)
                        {
                            lvi = detailList.Items.Add(ML.GetText("INF_VideoFormat", "Video Format"));
                            // With no codec description the row is added without a value, and
                            // copying shows it with an empty value.
                            if (!String.IsNullOrEmpty(videoStream.CodecDescription))
                            {
                                lvi.SubItems.Add(videoStream.CodecDescription);
                            }
                            lvi = detailList.Items.Add(ML.GetText("INF_Resolution", "Resolution"));
                            strResolution = String.Format("{0} x {1}", videoStream.Width, videoStream.Height);
                            // Reduces the resolution by its greatest common divisor, e.g. 1920 x
                            // 1080 becomes 16 : 9.
                            CalculateFraction fraction = new CalculateFraction(videoStream.Width, videoStream.Height);
                            lvi.SubItems.Add(strResolution);
                            
                            lvi = detailList.Items.Add(ML.GetText("INF_Ratio", "Ratio"));
                            String strRatio = String.Empty;
                            strRatio = String.Format("{0} : {1}", fraction.Numerator.ToString(), fraction.Denominator.ToString());
                            lvi.SubItems.Add(strRatio);
                            lvi = detailList.Items.Add(ML.GetText("INF_FrameRate", "Frame Rate"));
                            string frameRate = string.Empty;
                            // Any exception from reading or formatting the frame rate is
                            // swallowed, and the row keeps an empty value.
                            try
                            {
                                frameRate = GetValue(videoStream.FrameRate) + " fps";

                            }
                            catch (Exception )
                            {

                            }                           
                            lvi.SubItems.Add(frameRate);
                        }
                        IMediaAudioInfo audioStream = mediaInfo.DefaultAudioStream;
                        if (audioStream != null)
                        {
                            lvi = detailList.Items.Add(ML.GetText("INF_AudioFormat", "Audio Format"));
                            lvi.SubItems.Add(audioStream.CodecDescription);
                            lvi = detailList.Items.Add(ML.GetText("INF_Channels", "Channels"));
                            lvi.SubItems.Add(audioStream.Channels.ToString());
                            lvi = detailList.Items.Add(ML.GetText("INF_SampleRate", "Sample Rate"));
                            // Sample rate is divided by 1000, e.g. 48000 shows as "48 KHz".
                            lvi.SubItems.Add((audioStream.SampleRate / 1000).ToString() + " KHz");
                        }
                    }
                    else if (media.MediaType == MediaType.MT_Audio)
                    {
                        // The Album row is added before the audio-stream check, so it appears even
                        // without an audio stream. Values come from the device object for
                        // IIOSMedia, from parsed tags otherwise, and stay empty when neither
                        // exists.
                        lvi = detailList.Items.Add(ML.GetText("INF_Album", "Album"));
                        if (media is IIOSMedia)
                        {
                            lvi.SubItems.Add(media.Album);
                        }
                        else if (tabMediaInfo != null)
                        {
                            lvi.SubItems.Add(tabMediaInfo.Tag.Album);
                        }

                        IMediaAudioInfo audioStream = mediaInfo.DefaultAudioStream;
                        if (audioStream != null)
                        {
                            lvi = detailList.Items.Add(ML.GetText("INF_Track", "Track"));
                            if (media is IIOSMedia)
                            {
                                lvi.SubItems.Add((media as IIOSMedia).TrackNumber.ToString());
                            }
                            else if (tabMediaInfo != null)
                            {
                                lvi.SubItems.Add(Convert.ToString(tabMediaInfo.Tag.Track));
                            }

                            lvi = detailList.Items.Add(ML.GetText("INF_Artist", "Artist"));
                            if (media is IIOSMedia)
                            {
                                lvi.SubItems.Add(media.Artist);
                            }
                            else if (tabMediaInfo != null)
                            {
                                lvi.SubItems.Add(tabMediaInfo.Tag.FirstPerformer);
                            }

                            lvi = detailList.Items.Add(ML.GetText("INF_Genre", "Genre"));
                            if (media is IIOSMedia)
                            {
                                lvi.SubItems.Add(media.Genre);
                            }
                            else if (tabMediaInfo != null)
                            {
                                lvi.SubItems.Add(tabMediaInfo.Tag.JoinedGenres);
                            }

                            lvi = detailList.Items.Add(ML.GetText("INF_Year", "Year"));
                            if (media is IIOSMedia)
                            {
                                lvi.SubItems.Add(media.Year.ToString());
                            }
                            else if (tabMediaInfo != null && tabMediaInfo.Tag.Year != 0)
                            {
                                lvi.SubItems.Add(tabMediaInfo.Tag.Year.ToString());
                            }

                            lvi = detailList.Items.Add(ML.GetText("INF_Channels", "Channels"));
                            lvi.SubItems.Add(audioStream.Channels.ToString());
                            lvi = detailList.Items.Add(ML.GetText("INF_SampleRate", "Sample Rate"));
                            lvi.SubItems.Add((audioStream.SampleRate / 1000).ToString() + " KHz");
                        }
                    }                   
                }
                lvi = detailList.Items.Add(ML.GetText("INF_CreateTime", "Added Date"));
                // No value is added when the added time is DateTime.MinValue.
                if (media.AddedTime != DateTime.MinValue)
                {
                    lvi.SubItems.Add(media.AddedTime.ToString());
                }
            }
            finally
            {
                detailList.EndUpdate();
                detailList.ShowZebras = saveShowZebra;
                imgWait.Visible = false;
            }
        }

        /// <summary>
        /// Formats a number with up to two decimals only when it has a fractional part. For example
        /// 29.97 gives "29.97", 23.976 gives "23.98", and 30 gives plain "30". Abs lets negative
        /// values use the same test.
        /// </summary>
        private string GetValue(double value)
        {
            string retValue = string.Empty;
            if ((Math.Abs(value) - Math.Truncate(Math.Abs(value))) > 0)
            {
                retValue = value.ToString("0.##");
            }
            else
            {
                retValue = value.ToString();
            }
            return retValue;
        }

        /// <summary>
        /// Shared by the Copy menu item and the copy button. Each row becomes "Name:\tValue" on its
        /// own line. Rows without a value subitem get an empty value. The clipboard is set only if
        /// at least one row was written.
        /// </summary>
        private void miCopy_Click(object sender, EventArgs e)
        {
            StringBuilder sb = new StringBuilder();
            ICollection iSelecteds;
            // With nothing selected, the whole list is copied.
            if (detailList.SelCount > 0)
            {
                iSelecteds = detailList.SelectedItems;
            }
            else
            {
                iSelecteds = detailList.Items;
            }
            foreach (GListViewItem lvi in iSelecteds)
            {
                sb.AppendLine(String.Format("{0}:\t{1}", lvi.Text, lvi.SubItems.Count >= 2 ? lvi.SubItems[1].Text : String.Empty));
            }
            if (sb.Length > 0)
            {
                Global.ClipboardSetText(sb.ToString());
            }
        }

        private void detailList_KeyDown(object sender, KeyEventArgs e)
        {
            // The mask checks only the Control bit, so Ctrl+Shift+A or Ctrl+Alt+A also select all
            // rows.
            if (e.KeyCode == Keys.A && (e.Modifiers & Keys.Control) == Keys.Control)
            {
                detailList.SelectAll();
            }
        }

        /// <summary>
        /// Wraps the stream in a MediaFile and lets AbstractMetaFile pick a tag reader. Any failure
        /// is traced and returns null, which LoadInfo treats as "no tags".
        /// </summary>
        private AbstractMetaFile CreateTagFile(string name, Stream srcStream)
        {
            AbstractMetaFile.IFileAbstraction file = new MediaFile(name, srcStream);
            try
            {
                return AbstractMetaFile.Create(file);
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine("CreateMetaTagFile Error:" + ex.Message);
                return null;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The context menu item and btnCopy both use miCopy_Click. btnClose returns Cancel and is
        /// also the form's CancelButton, so Escape closes the dialog.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.copyMenus = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.miCopy = new System.Windows.Forms.ToolStripMenuItem();
            this.btnClose = new WUL.Ctrls.GButton();
            this.detailList = new WUL.Ctrls.GListView();
            this.nameColumn = new WUL.Ctrls.GHeader.GHeaderItem();
            this.valueColumn = new WUL.Ctrls.GHeader.GHeaderItem();
            this.btnCopy = new WUL.Ctrls.GButton();
            this.labDeviceName = new WUL.Ctrls.GLabel();
            this.imgWait = new WUL.Ctrls.GImage();
            this.copyMenus.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.imgWait)).BeginInit();
            this.SuspendLayout();
            // 
            // copyMenus
            // 
            this.copyMenus.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.miCopy});
            this.copyMenus.Name = "copyMenus";
            this.copyMenus.Size = new System.Drawing.Size(107, 26);
            // 
            // miCopy
            // 
            this.miCopy.Name = "miCopy";
            this.miCopy.Size = new System.Drawing.Size(106, 22);
            this.miCopy.Text = "Copy";
            this.miCopy.Click += new System.EventHandler(this.miCopy_Click);
            // 
            // btnClose
            // 
            this.btnClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnClose.Location = new System.Drawing.Point(407, 316);
            this.btnClose.MinimumSize = new System.Drawing.Size(75, 25);
            this.btnClose.Name = "btnClose";
            this.btnClose.Padding = new System.Windows.Forms.Padding(3);
            this.btnClose.Size = new System.Drawing.Size(75, 32);
            this.btnClose.TabIndex = 2;
            this.btnClose.Text = "Close";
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
            this.detailList.ContextMenuStrip = this.copyMenus;
            this.detailList.EvenLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(243)))), ((int)(((byte)(246)))), ((int)(((byte)(250)))));
            this.detailList.FloatScrollBar = true;
            this.detailList.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(80)))), ((int)(((byte)(80)))), ((int)(((byte)(80)))));
            this.detailList.FullLastColumnWidth = true;
            this.detailList.GridLinesColor = System.Drawing.Color.White;
            this.detailList.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.detailList.HighlightBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(15)))), ((int)(((byte)(169)))), ((int)(((byte)(213)))));
            this.detailList.HighlightForeColor = System.Drawing.Color.White;
            this.detailList.HotlightBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(247)))), ((int)(((byte)(250)))), ((int)(((byte)(253)))));
            this.detailList.ItemHeight = 22;
            this.detailList.Location = new System.Drawing.Point(11, 32);
            this.detailList.Name = "detailList";
            this.detailList.OddLineColor = System.Drawing.Color.White;
            this.detailList.ScrollBars = WUL.Ctrls.GScrollBars.Vertical;
            this.detailList.ScrollBarSize = new System.Drawing.Size(8, 8);
            this.detailList.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
            this.detailList.ShowZebras = true;
            this.detailList.Size = new System.Drawing.Size(473, 274);
            this.detailList.TabStop = true;
            this.detailList.KeyDown += new System.Windows.Forms.KeyEventHandler(this.detailList_KeyDown);
            // 
            // nameColumn
            // 
            this.nameColumn.MaximumSize = new System.Drawing.Size(350, 0);
            this.nameColumn.MinimumSize = new System.Drawing.Size(100, 0);
            this.nameColumn.Name = "nameColumn";
            this.nameColumn.Text = "Name";
            this.nameColumn.Width = 100;
            // 
            // valueColumn
            // 
            this.valueColumn.MaximumSize = new System.Drawing.Size(350, 0);
            this.valueColumn.MinimumSize = new System.Drawing.Size(350, 0);
            this.valueColumn.Name = "valueColumn";
            this.valueColumn.Text = "Value";
            this.valueColumn.Width = 350;
            // 
            // btnCopy
            // 
            this.btnCopy.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnCopy.BackgroundSkin = "BlueButton";
            this.btnCopy.Location = new System.Drawing.Point(9, 316);
            this.btnCopy.MinimumSize = new System.Drawing.Size(75, 32);
            this.btnCopy.Name = "btnCopy";
            this.btnCopy.Padding = new System.Windows.Forms.Padding(3);
            this.btnCopy.Size = new System.Drawing.Size(157, 32);
            this.btnCopy.TabIndex = 1;
            this.btnCopy.Text = "Copy to clipboard";
            this.btnCopy.Click += new System.EventHandler(this.miCopy_Click);
            // 
            // labDeviceName
            // 
            this.labDeviceName.AutoEllipsis = true;
            this.labDeviceName.AutoHeight = true;
            this.labDeviceName.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
            this.labDeviceName.Location = new System.Drawing.Point(9, 7);
            this.labDeviceName.Name = "labDeviceName";
            this.labDeviceName.Size = new System.Drawing.Size(473, 14);
            this.labDeviceName.Text = "Name";
            // 
            // imgWait
            // 
            this.imgWait.Location = new System.Drawing.Point(195, 129);
            this.imgWait.Name = "imgWait";
            this.imgWait.Size = new System.Drawing.Size(100, 100);
            this.imgWait.SkinName = "LoadingImage";
            this.imgWait.TabIndex = 3;
            // 
            // MediaDetailsForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.CancelButton = this.btnClose;
            this.ClientSize = new System.Drawing.Size(497, 360);
            this.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(80)))), ((int)(((byte)(80)))), ((int)(((byte)(80)))));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.GControls.Add(this.detailList);
            this.GControls.Add(this.btnCopy);
            this.GControls.Add(this.btnClose);
            this.GControls.Add(this.labDeviceName);
            this.GControls.Add(this.imgWait);
            this.Name = "MediaDetailsForm";
            this.SkinName = "SkinForm";
            this.Text = "Media details information";
            this.copyMenus.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.imgWait)).EndInit();
            this.ResumeLayout(false);
        }
    }

    /// <summary>
    /// Adapts an already open stream to the tag library's file interface under a given name.
    /// </summary>
    class MediaFile : AbstractMetaFile.IFileAbstraction
    {
        private string name;
        private Stream stream;

        public MediaFile(string name, Stream stream)
        {
            this.name = name;
            this.stream = stream;
        }

        public string Name { get { return this.name; } }

        public Stream ReadStream { get { return this.stream; } }

        /// <summary>
        /// Reads and writes share one stream, so any tag write would go to the stream being read.
        /// </summary>
        public Stream WriteStream { get { return this.stream; } }

        /// <summary>
        /// Does nothing, so the tag library never closes a stream that LoadThread's using block
        /// still owns.
        /// </summary>
        public void CloseStream(Stream stream)
        {
            //noop
        }
    }

    /// <summary>
    /// Reduces width and height by their greatest common divisor to give a display ratio.
    /// </summary>
    public class CalculateFraction
    {
        public int Numerator { get; set; }
        public int Denominator { get; set; }
        public CalculateFraction(int width, int height)
        {
            int min, max;
            // Orders the two values so the Euclidean loop starts with the larger one as dividend;
            // a zero dimension makes the first modulo divide by zero and throw.
            if (width < height)
            {
                min = width;
                max = height;
            }
            else
            {
                min = height;
                max = width;
            }

            int r;
            // Euclid's algorithm, e.g. 1280 and 720 go 1280 % 720 = 560, 720 % 560 = 160, 560 %
            // 160 = 80, 160 % 80 = 0, leaving 80.
            while (max % min != 0)
            {
                r = max % min;
                max = min;
                min = r;
            }
            int s = min;
            // Dividing by the divisor 80 turns 1280 x 720 into 16 : 9.
            Numerator = width / s;
            Denominator = height / s;
        }
    }
}
