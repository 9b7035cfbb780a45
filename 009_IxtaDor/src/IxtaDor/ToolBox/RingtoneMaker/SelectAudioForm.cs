/*
 * Shows a modal picker listing the music files on a connected device and hands back the chosen one
 * through SelectedMusic. The constructor sets the title from the device name, and OnLoad localizes
 * the headers and watches for disconnection. OnShown starts an asynchronous load, and its
 * completion is passed back to fill the list with RTMusicListViewItem rows. Selecting a supported
 * row checks its radio button and enables Select. Select, a double-click, Escape or a disconnect
 * close the form, and closing cancels a pending load while the device is online.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;
using ZALRELIN.Device;
using WUL.Ctrls;
using WUL.Localization;
using IxtaDor.Util;


namespace IxtaDor.ToolBox.RingtoneMaker {
    public class SelectAudioForm : GHostForm {
        #region Field, Event
        IMobileDevice device;
        IAsyncTask loadTask;
        System.ComponentModel.IContainer components;
        #endregion
        #region Instance Constructors/Destructors
        /// <summary>
        /// InitializeComponent runs first because it sets a placeholder Text that SetFormTitle
        /// overwrites.
        /// </summary>
        public SelectAudioForm(IMobileDevice device) {
            InitializeComponent();
            this.device = device;
            this.SetFormTitle();
        }
        #endregion
        #region Instance Methods - Private
        /// <summary>
        /// Without a display name, "manufacturer model" is used. A name over 50 characters keeps
        /// its first 25 and last 10 characters joined by "...", so a 60-character name becomes 38.
        /// </summary>
        private void SetFormTitle() {
            if (device != null) {
                Trace.WriteLine("<TG_RT> SelectAudioForm, constructor, device isn't null");
                var modelName = device.Connection.DeviceInfo.DisplayName;
                if (String.IsNullOrEmpty(modelName)) {
                    modelName = string.Format("{0} {1}", device.Connection.DeviceInfo.Manufacturer,
                        device.Connection.DeviceInfo.Model);
                }

                if (modelName.Length > 50) {
                    var head = modelName.Substring(0, 25);
                    var tail = modelName.Substring(modelName.Length - 10);
                    modelName = head + "..." + tail;
                }

                Text = string.Format(MultiLanUtils.SelectAudioFormTitle, modelName);
            }
            else {
                Trace.WriteLine("<TG_RT> SelectAudioForm, constructor, device is null");
                Text = MultiLanUtils.RingtoneMakerTitle;
            }
        }
        #endregion
        #region Override

        protected override void OnLoad(EventArgs e) {
            base.OnLoad(e);
            this.nameItem.Text = ML.GetText("INF_Name", "Name");
            this.durationItem.Text = ML.GetText("INF_TimeLength", "Duration");
            this.artistItem.Text = ML.GetText("INF_Artist", "Artist");
            this.sizeItem.Text = ML.GetText("INF_MediaFileSize", "Size");
            this.btnSelect.Text = MultiLanUtils.SelectButtonText;

            if (device != null) {
                this.imgLoading.Visible = true;
                // Removing before adding keeps a repeated OnLoad from subscribing the handler
                // twice.
                device.Connection.DisConnected -= Connection_DisConnected;
                device.Connection.DisConnected += Connection_DisConnected;
            }
            else {
                Trace.WriteLine("<TG_RT> SelectAudioForm, OnLoad, device is null");
            }

            this.btnSelect.Enabled = false;
        }

        /// <summary>
        /// Close is posted through SafeBeginInvoke rather than called inline, since the disconnect
        /// event need not arrive on the UI thread.
        /// </summary>
        private void Connection_DisConnected(object sender, EventArgs e) {
            SelectedMusic = null;
            DialogResult = DialogResult.Cancel;
            SafeBeginInvoke(new MethodInvoker(() => {
                Close();
            }));
        }

        /// <summary>
        /// Loading starts once the form is visible, so the loading image shows meanwhile. iOS
        /// devices load from MusicManager and others from MediaManager.
        /// </summary>
        protected override void OnShown(EventArgs e) {
            base.OnShown(e);
            if (device != null) {
                if (device.Connection.DeviceInfo.OSPlatform == MobilePlatformID.iOS) {
                    loadTask = device.MusicManager.Load(OnAsynLoadCompleted, null);
                }
                else {
                    loadTask = device.MediaManager.Load(OnAsynLoadCompleted, null);
                }
            }
            else {
                Trace.WriteLine("<TG_RT> SelectAudioForm, OnShown, device is null");
            }
        }

        /// <summary>
        /// Forwards completion through SafeBeginInvoke so that OnLoadCompleted touches the controls
        /// on the UI thread.
        /// </summary>
        private void OnAsynLoadCompleted(object sender, SyncCompletedEventArgs e) {
            SafeBeginInvoke(new SyncCompletedHandler(OnLoadCompleted), sender, e);
        }

        /// <summary>
        /// Rebuilds the list, keeping only items that are loaded, of audio type and in the music
        /// category.
        /// </summary>
        private void OnLoadCompleted(object sender, SyncCompletedEventArgs e) {
            imgLoading.Visible = false;
            musicListView.Items.Clear();

            try {
                musicListView.BeginUpdate();
                if (device.Connection.DeviceInfo.OSPlatform == MobilePlatformID.iOS) {
                    foreach (IAudio item in device.MusicManager.Musics) {
                        if ((item.ItemState == DataItemState.Loaded) &&
                            (item.MediaType == MediaType.Audio) &&
                            (item.Category == MediaCategoryType.Music)) {
                            var music = new RTMusicListViewItem(item);
                            music.ItemDoubleClick += item_ItemDoubleClick;
                            musicListView.Items.Add(music);
                        }
                    }
                }
                else {
                    foreach (IPlayableMedia item in device.MediaManager.Medias) {
                        if ((item.ItemState == DataItemState.Loaded) &&
                            (item.MediaType == MediaType.Audio) &&
                            (item.Category == MediaCategoryType.Music)) {
                            var music = new RTMusicListViewItem(item);
                            music.ItemDoubleClick += item_ItemDoubleClick;
                            musicListView.Items.Add(music);
                        }
                    }
                }
            }
            catch (Exception ex) {
                // A failure is only traced, and rows added before it stay listed.
                Trace.WriteLine("<TG_RT> SelectAudio Completed Error: " + ex.Message);
                Trace.WriteLine(ex.StackTrace);
            }
            finally {
                // EndUpdate runs even after a failure, so the list is not left inside BeginUpdate.
                musicListView.EndUpdate();
            }
        }

        /// <summary>
        /// Only supported rows raise this, so the form closes with OK and that row's media.
        /// </summary>
        private void item_ItemDoubleClick(object sender, MouseEventArgs e) {
            var radioItem = sender as RTMusicListViewItem;
            if ((radioItem != null) && (radioItem.Music != null)) {
                SelectedMusic = radioItem.Music;
                DialogResult = DialogResult.OK;
                Close();
            }
        }

        /// <summary>
        /// Rechecks every row. Only the selected row gets a checked radio and becomes
        /// SelectedMusic, and only if its format is supported. Picking an unsupported row leaves
        /// SelectedMusic null and Select disabled.
        /// </summary>
        private void musicListView_SelectedIndexChanged(object sender, EventArgs e) {
            RTMusicListViewItem selectedItem = null;
            if (musicListView.SelectedIndex > -1) {
                selectedItem = musicListView.Items[musicListView.SelectedIndex] as RTMusicListViewItem;
            }

            SelectedMusic = null;
            foreach (RTMusicListViewItem item in musicListView.Items) {
                if (selectedItem == item && item.IsRingtoneFormat) {
                    item.SetRadioChecked(true);
                    SelectedMusic = item.Music;
                }
                else {
                    item.SetRadioChecked(false);
                }
            }

            this.btnSelect.Enabled = SelectedMusic != null;
        }

        protected override void OnFormClosing(FormClosingEventArgs e) {
            // loadTask is only set when a device exists, so device is non-null whenever it is
            // dereferenced here.
            if (loadTask != null && device.Connection.IsOnline) {
                loadTask.Cancel();
            }
            base.OnFormClosing(e);
        }

        /// <summary>
        /// KeyPreview lets Escape reach the form even when a child control has focus.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e) {
            if (e.KeyCode == Keys.Escape) {
                DialogResult = DialogResult.Cancel;
                Close();
            }
            else {
                base.OnKeyDown(e);
            }
        }

        /// <summary>
        /// The button is only enabled while the selection handler has set SelectedMusic.
        /// </summary>
        private void btnSelect_Click(object sender, EventArgs e) {
            DialogResult = DialogResult.OK;
            Close();
        }
        #endregion
        #region Property
        /// <summary>
        /// Escape does not clear this, so DialogResult tells whether the value was confirmed.
        /// </summary>
        public IPlayableMedia SelectedMusic { get; private set; }
        #endregion
        #region Windows Form Designer generated code
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Header columns match RTMusicListViewItem's sub-items in order and width.
        /// </summary>
        private void InitializeComponent() {
            this.musicListView = new GCustomListView();
            this.checkItem = new WUL.Ctrls.GHeader.GHeaderItem();
            this.nameItem = new WUL.Ctrls.GHeader.GHeaderItem();
            this.durationItem = new WUL.Ctrls.GHeader.GHeaderItem();
            this.sizeItem = new WUL.Ctrls.GHeader.GHeaderItem();
            this.artistItem = new WUL.Ctrls.GHeader.GHeaderItem();
            this.btnSelect = new GButton();
            this.imgLine = new GImage();
            this.imgLoading = new GImage();
            ((System.ComponentModel.ISupportInitialize)(this.imgLine)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.imgLoading)).BeginInit();
            this.SuspendLayout();
            // 
            // musicListView
            // 
            this.musicListView.BackColor = System.Drawing.Color.Transparent;
            this.musicListView.BorderStyle = BorderStyle.None;
            this.musicListView.Columns.AddRange(new WUL.Ctrls.GHeader.GHeaderItem[] {
            this.checkItem,
            this.nameItem,
            this.durationItem,
            this.sizeItem,
            this.artistItem});
            this.musicListView.Dock = DockStyle.Top;
            this.musicListView.EvenLineColor = System.Drawing.Color.FromArgb(240, 240, 240);
            this.musicListView.FixedItemSize = 41;
            this.musicListView.FrameSelection = false;
            this.musicListView.FullLastColumnWidth = true;
            this.musicListView.HeaderHeight = 36;
            this.musicListView.HighlightBackColor = System.Drawing.Color.FromArgb(211, 239, 255);
            this.musicListView.HighlightForeColor = System.Drawing.Color.FromArgb(85, 85, 85);
            this.musicListView.HighlightNoFocusBackColor = System.Drawing.Color.FromArgb(211, 239, 255);
            this.musicListView.HighlightNoFocusForeColor = System.Drawing.Color.FromArgb(85, 85, 85);
            this.musicListView.Location = new System.Drawing.Point(0, 0);
            this.musicListView.Name = "musicListView";
            this.musicListView.OddLineColor = System.Drawing.Color.FromArgb(244, 246, 248);
            this.musicListView.ShowZebras = true;
            this.musicListView.Size = new System.Drawing.Size(660, 421);
            this.musicListView.TabStop = true;
            this.musicListView.SelectedIndexChanged += new System.EventHandler(this.musicListView_SelectedIndexChanged);
            // 
            // checkItem
            // 
            this.checkItem.AllowResize = false;
            this.checkItem.Name = "checkItem";
            // 
            // nameItem
            // 
            this.nameItem.AllowResize = false;
            this.nameItem.Font = new System.Drawing.Font("Tahoma", 8F);
            this.nameItem.ForeColor = System.Drawing.Color.FromArgb(85, 85, 85);
            this.nameItem.Name = "nameItem";
            this.nameItem.Text = "Name";
            this.nameItem.Width = 260;
            //
            // durationItem
            // 
            this.durationItem.AllowResize = false;
            this.durationItem.ForeColor = System.Drawing.Color.FromArgb(85, 85, 85);
            this.durationItem.Name = "durationItem";
            this.durationItem.Text = "Duration";
            this.durationItem.Width = 100;
            // 
            // sizeItem
            // 
            this.sizeItem.AllowResize = false;
            this.sizeItem.ForeColor = System.Drawing.Color.FromArgb(85, 85, 85);
            this.sizeItem.Name = "sizeItem";
            this.sizeItem.Text = "Size";
            this.sizeItem.Width = 100;
            // 
            // artistItem
            // 
            this.artistItem.AllowResize = false;
            this.artistItem.ForeColor = System.Drawing.Color.FromArgb(85, 85, 85);
            this.artistItem.Name = "artistItem";
            this.artistItem.Text = "Artist";
            this.artistItem.Width = 130;
            // 
            // btnSelect
            // 
            this.btnSelect.Font = new System.Drawing.Font("Tahoma", 9F);

            this.btnSelect.Location = new System.Drawing.Point(556, 434);
            this.btnSelect.Name = "btnSelect";
            this.btnSelect.Size = new System.Drawing.Size(91, 32);
            this.btnSelect.Text = "Select";
            this.btnSelect.Click += new System.EventHandler(this.btnSelect_Click);
            // 
            // imgLine
            // 
            this.imgLine.BackColor = System.Drawing.Color.FromArgb(234, 234, 234);
            this.imgLine.Dock = DockStyle.Top;
            this.imgLine.Location = new System.Drawing.Point(0, 421);
            this.imgLine.Name = "imgLine";
            this.imgLine.Size = new System.Drawing.Size(660, 1);
            // 
            // imgLoading
            // 
            this.imgLoading.BackColor = System.Drawing.Color.FromArgb(200, 242, 242, 242);
            this.imgLoading.Location = new System.Drawing.Point(266, 149);
            this.imgLoading.Name = "imgLoading";
            this.imgLoading.Size = new System.Drawing.Size(131, 127);
            this.imgLoading.SkinName = "RTLoadingImg";
            this.imgLoading.Visible = false;
            // 
            // SelectAudioForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(660, 474);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.FullSkin = true;
            this.GControls.Add(this.musicListView);
            this.GControls.Add(this.imgLine);
            this.GControls.Add(this.btnSelect);
            this.GControls.Add(this.imgLoading);
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SelectAudioForm";
            this.ShowInTaskbar = false;
            this.SkinName = "RingtoneMakerForm";
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "iPhone iPhone iPhone iPhone iPhone 's Music Files";
            ((System.ComponentModel.ISupportInitialize)(this.imgLine)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.imgLoading)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion
        #region Component/Control
        GCustomListView musicListView;
        GHeader.GHeaderItem nameItem;
        GHeader.GHeaderItem durationItem;
        GHeader.GHeaderItem sizeItem;
        GHeader.GHeaderItem artistItem;
        GImage imgLine;
        GButton btnSelect;
        GImage imgLoading;
        GHeader.GHeaderItem checkItem;
        #endregion
    }
}
