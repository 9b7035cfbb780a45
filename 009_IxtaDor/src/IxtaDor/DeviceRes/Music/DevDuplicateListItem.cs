/*
 * Shows one playable media item as a detail row in a duplicate list, with columns for title,
 * artist, album, extension, size and duration, a check box and a play button that appears only
 * while the pointer hovers over the row. The constructor first builds the controls in
 * InitializeComponent, then stores the device, media, group-header flag, group name and click
 * callback, and finally fills the columns in InitValues. Clicks on the check box are passed to the
 * callback supplied by the caller. Rows for cloud media get a disabled check box. Other rows that
 * are not group headers start checked.
 */
using System.ComponentModel;
using System.Windows.Forms;
using ZALRELIN;
using ZALRELIN.Device;
using WUL.Ctrls;

namespace IxtaDor.DeviceRes.Music
{
    [ToolboxItem(true)]
    public class DevDuplicateListItem : GPhotoItem
    {
        #region Fields
        private IPlayableMedia media;
        private bool isGroupHeader;
        private string groupName;
        private System.EventHandler chkClickEvent = null;
        private IMobileDevice device;
        private IContainer components;
        private GCustomListViewSubItem sbChecked;
        private GCustomListViewSubItem sbName;
        private GCustomListViewSubItem sbArtist;
        private GCustomListViewSubItem sbAlbum;
        private GCustomListViewSubItem sbFormat;
        private GCustomListViewSubItem sbSize;
        private GCustomListViewSubItem sbDuration;
        private GCustomListViewSubItem sbTool;
        private GCheckBox chkChecked;
        public GButton btnPlay;
        private GImage imgSpiteLine;
        #endregion
        #region Constructor
        public DevDuplicateListItem(IMobileDevice curdevice, IPlayableMedia media, bool isGroupHeader, string groupName,
            System.EventHandler chkClickEvent)
        {
            InitializeComponent();
            this.device = curdevice;
            this.media = media;
            this.isGroupHeader = isGroupHeader;
            // The one-pixel separator docked at the top starts hidden for every row.
            this.imgSpiteLine.Visible = false;
            this.groupName = groupName;
            this.chkClickEvent = chkClickEvent;
            // This call must come after InitializeComponent and after media and isGroupHeader are
            // assigned, because it writes to the sub-items and reads both fields.
            InitValues();
        }
        #endregion
        #region Functions
        private void InitValues()
        {
            this.sbName.Text = media.Title;
            this.sbArtist.Text = media.Artist;
            this.sbAlbum.Text = media.Album;
            this.sbFormat.Text = media.Extension;
            this.sbSize.Text = Global.GetFileSizeStr(media.Size);
            this.sbDuration.Text = Global.GetDisplayTimeString(media.Duration);

            // The early return skips the pre-check, so a cloud row stays unchecked and disabled
            // even when it is not a group header.
            if (DeviceManagerUtil.IsCloudMedia(media))
            {
                chkChecked.Enabled = false;
                return;
            }


            // Group-header rows keep the check box's default state, and ordinary rows start
            // checked.
            if (!isGroupHeader)
            {
                this.chkChecked.Checked = true;
            }
        }
        protected override WUL.Ctrls.GCheckBox InitCheckBox()
        {
            return this.chkChecked;
        }
        protected override void InitCheckBox(GCheckBox checkBox)
        {
            // Passes this row's own chkChecked to the base class and does not use the checkBox
            // argument.
            base.InitCheckBox(chkChecked);
        }
        protected override void OnMouseHover(System.EventArgs e)
        {
            base.OnMouseHover(e);
            // The play button is created hidden and is shown only between hover and leave.
            btnPlay.Visible = true;
        }
        protected override void OnMouseLeave(System.EventArgs e)
        {
            base.OnMouseLeave(e);
            btnPlay.Visible = false;
        }
        #endregion
        #region Properties

        public bool IsGroupHeader
        {
            // Changing the flag after construction does not re-run InitValues, so the check state
            // set at construction stays as it was.
            set { isGroupHeader = value; }
            get { return isGroupHeader; }
        }

        public IPlayableMedia SourceMedia
        {
            get { return media; }
        }

        public string GroupName
        {
            get { return groupName; }
        }

        #endregion
        #region UI events

        private void chkChecked_Click(object sender, System.EventArgs e)
        {
            // The callback is null when the caller passed none, and the click is then not
            // forwarded.
            if (chkClickEvent != null)
            {
                chkClickEvent(sender, e);
            }
        }

        private void btnPlay_Click(object sender, System.EventArgs e)
        {

        }


        #endregion
        #region Designer

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.sbChecked = new GCustomListViewSubItem();
            this.chkChecked = new GCheckBox();
            this.sbName = new GCustomListViewSubItem();
            this.sbArtist = new GCustomListViewSubItem();
            this.sbAlbum = new GCustomListViewSubItem();
            this.sbFormat = new GCustomListViewSubItem();
            this.sbSize = new GCustomListViewSubItem();
            this.sbDuration = new GCustomListViewSubItem();
            this.sbTool = new GCustomListViewSubItem();
            this.btnPlay = new GButton();
            this.imgSpiteLine = new GImage();
            this.sbChecked.SuspendLayout();
            this.sbTool.SuspendLayout();
            ((ISupportInitialize)(this.imgSpiteLine)).BeginInit();
            this.SuspendLayout();
            // 
            // sbChecked
            // 
            this.sbChecked.GControls.Add(this.chkChecked);
            this.sbChecked.Name = "sbChecked";
            this.sbChecked.Width = 37;
            // 
            // chkChecked
            // 
            this.chkChecked.ContentLayout = System.Drawing.ContentAlignment.MiddleCenter;
            this.chkChecked.Cursor = Cursors.Default;
            this.chkChecked.Dock = DockStyle.Fill;
            this.chkChecked.Location = new System.Drawing.Point(4, 0);
            this.chkChecked.Name = "chkChecked";
            this.chkChecked.Size = new System.Drawing.Size(33, 33);
            this.chkChecked.Spacing = 0;
            this.chkChecked.TabIndex = 2;
            this.chkChecked.TabStop = true;
            this.chkChecked.Click += new System.EventHandler(this.chkChecked_Click);
            // 
            // sbName
            // 
            this.sbName.Name = "sbName";
            this.sbName.Width = 259;
            // 
            // sbArtist
            // 
            this.sbArtist.Name = "sbArtist";
            this.sbArtist.Width = 151;
            // 
            // sbAlbum
            // 
            this.sbAlbum.Name = "sbAlbum";
            this.sbAlbum.Width = 140;
            // 
            // sbFormat
            // 
            this.sbFormat.Name = "sbFormat";
            this.sbFormat.Width = 93;
            // 
            // sbSize
            // 
            this.sbSize.Name = "sbSize";
            this.sbSize.Width = 100;
            // 
            // sbDuration
            // 
            this.sbDuration.Name = "sbDuration";
            this.sbDuration.Width = 100;
            // 
            // sbTool
            // 
            this.sbTool.GControls.Add(this.btnPlay);
            this.sbTool.Name = "sbTool";
            this.sbTool.Width = 100;
            // 
            // btnPlay
            // 
            this.btnPlay.BackgroundSkin = "";
            this.btnPlay.GlyphSkin = "FlBtnPlay";
            this.btnPlay.Location = new System.Drawing.Point(41, 7);
            this.btnPlay.Name = "btnPlay";
            this.btnPlay.Size = new System.Drawing.Size(18, 18);
            this.btnPlay.TabIndex = 3;
            this.btnPlay.ToolTip = "Play";
            this.btnPlay.UseSysBackground = false;
            this.btnPlay.Visible = false;
            this.btnPlay.Click += new System.EventHandler(this.btnPlay_Click);
            // 
            // imgSpiteLine
            // 
            this.imgSpiteLine.BackColor = System.Drawing.Color.Silver;
            this.imgSpiteLine.Dock = DockStyle.Top;
            this.imgSpiteLine.Location = new System.Drawing.Point(0, 0);
            this.imgSpiteLine.Name = "imgSpiteLine";
            this.imgSpiteLine.Size = new System.Drawing.Size(1000, 1);
            this.imgSpiteLine.TabIndex = 20;
            // 
            // DevDuplicateListItem
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.GControls.Add(this.sbChecked);
            this.GControls.Add(this.sbName);
            this.GControls.Add(this.sbArtist);
            this.GControls.Add(this.sbAlbum);
            this.GControls.Add(this.sbFormat);
            this.GControls.Add(this.sbSize);
            this.GControls.Add(this.sbDuration);
            this.GControls.Add(this.sbTool);
            this.GControls.Add(this.imgSpiteLine);
            this.Name = "DevDuplicateListItem";
            this.Size = new System.Drawing.Size(1000, 33);
            this.SubItems.Add(this.sbChecked);
            this.SubItems.Add(this.sbName);
            this.SubItems.Add(this.sbArtist);
            this.SubItems.Add(this.sbAlbum);
            this.SubItems.Add(this.sbFormat);
            this.SubItems.Add(this.sbSize);
            this.SubItems.Add(this.sbDuration);
            this.SubItems.Add(this.sbTool);
            this.View = View.Details;
            this.sbChecked.ResumeLayout(false);
            this.sbTool.ResumeLayout(false);
            this.sbTool.PerformLayout();
            ((ISupportInitialize)(this.imgSpiteLine)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
