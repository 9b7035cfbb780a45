/*
 * Shows one audio file as a row of the ringtone picker list, with a radio-button cell followed by
 * name, duration, size and artist cells. The constructor builds the cells and stores the media.
 * OnLoad fills in the text and decides from the file extension whether the row is a supported
 * ringtone format. Unsupported rows are greyed out and get a tooltip. Their radio button is
 * disabled, so they never take a check or raise ItemDoubleClick.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ZALRELIN.Device;
using WUL.Ctrls;


namespace IxtaDor.ToolBox.RingtoneMaker {
    [ToolboxItem(false)]
    public class RTMusicListViewItem : GCustomListViewItem {
        #region Field, Event
        IPlayableMedia music;
        IContainer components;
        public event MouseEventHandler ItemDoubleClick;
        #endregion
        #region Instance Methods
        /// <summary>
        /// OnLoad reads the media, so it must be non-null by the time the row loads.
        /// </summary>
        public RTMusicListViewItem(IPlayableMedia music) {
            InitializeComponent();
            this.music = music;
        }

        protected override void OnLoad(EventArgs e) {
            base.OnLoad(e);

            // With no extension, the title is shown bare and the row counts as unsupported.
            // Otherwise the lowercased extension is looked up in RingtoneMakerForm.Filter.
            if (string.IsNullOrEmpty(music.Extension)) {
                this.nameItem.Text = music.Title;
                IsRingtoneFormat = false;
            }
            else {
                this.nameItem.Text = music.Title + "." + music.Extension;
                IsRingtoneFormat = RingtoneMakerForm.Filter.Contains(music.Extension.ToLower());
            }

            this.durationItem.Text = GetDurationStr(this.music.Duration);
            this.sizeItem.Text = Global.GetFileSizeStr(this.music.Size);
            this.artistItem.Text = this.music.Artist;
            if (!IsRingtoneFormat) {
                this.ForeColor = Color.LightGray;
                this.ToolTip = Util.MultiLanUtils.UnsupportFormatTip;
                this.radioButton.Enabled = false;
            }
        }

        /// <summary>
        /// A disabled radio button, which only unsupported rows have, is forced unchecked whatever
        /// is requested, so callers can pass true without checking the format.
        /// </summary>
        public void SetRadioChecked(bool isChecked) {
            if (this.radioButton.Enabled) {
                this.radioButton.Checked = isChecked;
            }
            else {
                this.radioButton.Checked = false;
            }
        }

        #endregion
        #region Instance Methods - Private
        /// <summary>
        /// Fractions are dropped. For example, 3725.4 gives 1, 2 and 5, shown as "01:02:05", while
        /// 185 has zero hours and shows as "03:05".
        /// </summary>
        private string GetDurationStr(double duration) {
            var numHours = (int) (duration / 3600);
            var numMinutes = (int) ((duration % 3600) / 60);
            var numSeconds = (int) ((duration % 3600) % 60);

            if (numHours <= 0) {
                return string.Format("{0:D2}:{1:D2}", numMinutes, numSeconds);
            }
            return string.Format("{0:D2}:{1:D2}:{2:D2}", numHours, numMinutes, numSeconds);
        }
        #endregion
        #region Override Methods
        /// <summary>
        /// Raised only for supported formats, so double-clicking a greyed row selects nothing.
        /// </summary>
        protected override void OnMouseDoubleClick(MouseEventArgs e) {
            base.OnMouseDoubleClick(e);
            if (IsRingtoneFormat) {
                if (ItemDoubleClick != null) {
                    ItemDoubleClick(this, e);
                }
            }
        }
        #endregion
        #region Property
        public IPlayableMedia Music {
            get {
                return music;
            }
        }

        public bool IsRingtoneFormat { get; set; }
        #endregion
        #region Windows Form Designer generated code
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The sub-items match the host form's header columns in order and width.
        /// </summary>
        private void InitializeComponent() {
            this.nameItem = new GCustomListViewSubItem();
            this.radioButton = new GRadioButton();
            this.durationItem = new GCustomListViewSubItem();
            this.sizeItem = new GCustomListViewSubItem();
            this.artistItem = new GCustomListViewSubItem();
            this.nameItem.Name = "nameItem";
            this.nameItem.Width = 260;
            this.radioButton.ContentLayout = System.Drawing.ContentAlignment.MiddleCenter;
            this.radioButton.Location = new Point(20, 10);
            this.radioButton.Name = "radioButton";
            this.radioButton.Size = new Size(20, 20);
            this.radioButton.SkinName = "RTRadioButton";
            this.radioButton.Spacing = 0;
            this.radioButton.TabStop = true;
            this.durationItem.Name = "durationItem";
            this.durationItem.Width = 100;
            this.sizeItem.Name = "sizeItem";
            this.sizeItem.Width = 100;
            this.artistItem.Name = "artistItem";
            this.artistItem.Width = 130;

            this.checkItem = new GCustomListViewSubItem();
            this.checkItem.GControls.Add(this.radioButton);
            this.checkItem.Name = "checkItem";
            this.checkItem.Width = 200;
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.Font = new Font("Tahoma", 9.5F);
            this.ForeColor = Color.FromArgb(85, 85, 85);
            this.GControls.Add(this.checkItem);
            this.GControls.Add(nameItem);
            this.GControls.Add(this.durationItem);
            this.GControls.Add(this.sizeItem);
            this.GControls.Add(this.artistItem);
            this.Name = "RTMusicListViewItem";
            this.Size = new Size(810, 41);
            this.SubItems.Add(this.checkItem);
            this.SubItems.Add(this.nameItem);
            this.SubItems.Add(this.durationItem);
            this.SubItems.Add(this.sizeItem);
            this.SubItems.Add(this.artistItem);
            this.View = View.Details;
        }
        #endregion
        #region Component/Control
        GCustomListViewSubItem nameItem;
        GCustomListViewSubItem durationItem;
        GCustomListViewSubItem sizeItem;
        GCustomListViewSubItem artistItem;
        GRadioButton radioButton;
        GCustomListViewSubItem checkItem;
        #endregion
    }
}
