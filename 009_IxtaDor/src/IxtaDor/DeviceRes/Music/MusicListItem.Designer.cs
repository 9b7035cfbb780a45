namespace IxtaDor.DeviceRes.Music
{
    partial class MusicListItem
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.NameItem = new WUL.Ctrls.GCustomListViewSubItem();
            this.AristItem = new WUL.Ctrls.GCustomListViewSubItem();
            this.sizeItem = new WUL.Ctrls.GCustomListViewSubItem();
            this.TimeLengthItem = new WUL.Ctrls.GCustomListViewSubItem();
            this.CheckItem = new WUL.Ctrls.GCustomListViewSubItem();
            this.chkChecked = new WUL.Ctrls.GCheckBox();
            this.AlbumItem = new WUL.Ctrls.GCustomListViewSubItem();
            this.statusItem = new WUL.Ctrls.GCustomListViewSubItem();
            this.BtnEdit = new WUL.Ctrls.GButton();
            this.ringMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.miSetPhoneRing = new System.Windows.Forms.ToolStripMenuItem();
            this.miSetAlarmRing = new System.Windows.Forms.ToolStripMenuItem();
            this.miSetNotifyRing = new System.Windows.Forms.ToolStripMenuItem();
            this.DateSubItem = new WUL.Ctrls.GCustomListViewSubItem();
            this.CloudItem = new WUL.Ctrls.GCustomListViewSubItem();
            this.imgCloudType = new WUL.Ctrls.GImage();
            this.CheckItem.SuspendLayout();
            this.statusItem.SuspendLayout();
            this.ringMenu.SuspendLayout();
            this.CloudItem.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.imgCloudType)).BeginInit();
            this.SuspendLayout();
            // 
            // NameItem
            // 
            this.NameItem.Font = new System.Drawing.Font("Tahoma", 9F);
            this.NameItem.Name = "NameItem";
            this.NameItem.Width = 193;
            // 
            // AristItem
            // 
            this.AristItem.Font = new System.Drawing.Font("Tahoma", 9F);
            this.AristItem.Name = "AristItem";
            this.AristItem.Width = 80;
            // 
            // sizeItem
            // 
            this.sizeItem.Font = new System.Drawing.Font("Tahoma", 9F);
            this.sizeItem.Name = "sizeItem";
            this.sizeItem.Width = 200;
            // 
            // TimeLengthItem
            // 
            this.TimeLengthItem.Font = new System.Drawing.Font("Tahoma", 9F);
            this.TimeLengthItem.Name = "TimeLengthItem";
            this.TimeLengthItem.Width = 50;
            // 
            // CheckItem
            // 
            this.CheckItem.GControls.Add(this.chkChecked);
            this.CheckItem.Name = "CheckItem";
            this.CheckItem.Width = 39;
            // 
            // chkChecked
            // 
            this.chkChecked.ContentLayout = System.Drawing.ContentAlignment.MiddleCenter;
            this.chkChecked.Dock = System.Windows.Forms.DockStyle.Fill;
            this.chkChecked.Location = new System.Drawing.Point(4, 0);
            this.chkChecked.Name = "chkChecked";
            this.chkChecked.Size = new System.Drawing.Size(35, 178);
            this.chkChecked.Spacing = 0;
            this.chkChecked.TabStop = true;
            // 
            // AlbumItem
            // 
            this.AlbumItem.Font = new System.Drawing.Font("Tahoma", 9F);
            this.AlbumItem.Name = "AlbumItem";
            this.AlbumItem.TabIndex = 2;
            this.AlbumItem.Width = 80;
            // 
            // statusItem
            // 
            this.statusItem.Font = new System.Drawing.Font("Tahoma", 9F);
            this.statusItem.GControls.Add(this.BtnEdit);
            this.statusItem.Name = "statusItem";
            this.statusItem.TabIndex = 4;
            this.statusItem.Width = 125;
            this.statusItem.SizeChanged += new System.EventHandler(this.statusItem_SizeChanged);
            // 
            // BtnEdit
            // 
            this.BtnEdit.BackgroundSkin = "BtnId3Edit";
            this.BtnEdit.Location = new System.Drawing.Point(53, 16);
            this.BtnEdit.Name = "BtnEdit";
            this.BtnEdit.Size = new System.Drawing.Size(26, 26);
            this.BtnEdit.TabIndex = 1;
            this.BtnEdit.ToolTip = "Export";
            this.BtnEdit.Visible = false;
            this.BtnEdit.Click += new System.EventHandler(this.BtnEdit_Click);
            // 
            // ringMenu
            // 
            this.ringMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.miSetPhoneRing,
            this.miSetAlarmRing,
            this.miSetNotifyRing});
            this.ringMenu.Name = "playlistMenu";
            this.ringMenu.ShowImageMargin = false;
            this.ringMenu.Size = new System.Drawing.Size(215, 70);
            // 
            // miSetPhoneRing
            // 
            this.miSetPhoneRing.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.miSetPhoneRing.Name = "miSetPhoneRing";
            this.miSetPhoneRing.Size = new System.Drawing.Size(214, 22);
            this.miSetPhoneRing.Text = "Set As Phone Ringtone";
            this.miSetPhoneRing.Click += new System.EventHandler(this.miSetPhoneRing_Click);
            // 
            // miSetAlarmRing
            // 
            this.miSetAlarmRing.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.miSetAlarmRing.Name = "miSetAlarmRing";
            this.miSetAlarmRing.Size = new System.Drawing.Size(214, 22);
            this.miSetAlarmRing.Text = "Set As Alarm Ringtone";
            this.miSetAlarmRing.Click += new System.EventHandler(this.miSetAlarmRing_Click);
            // 
            // miSetNotifyRing
            // 
            this.miSetNotifyRing.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.miSetNotifyRing.Name = "miSetNotifyRing";
            this.miSetNotifyRing.Size = new System.Drawing.Size(214, 22);
            this.miSetNotifyRing.Text = "Set As Notification Ringtone";
            this.miSetNotifyRing.Click += new System.EventHandler(this.miSetNotifyRing_Click);
            // 
            // DateSubItem
            // 
            this.DateSubItem.Font = new System.Drawing.Font("Tahoma", 9F);
            this.DateSubItem.Name = "DateSubItem";
            this.DateSubItem.TabIndex = 6;
            this.DateSubItem.Width = 90;
            // 
            // CloudItem
            // 
            this.CloudItem.GControls.Add(this.imgCloudType);
            this.CloudItem.Name = "CloudItem";
            this.CloudItem.Width = 50;
            this.CloudItem.SizeChanged += new System.EventHandler(this.CloudItem_SizeChanged);
            // 
            // imgCloudType
            // 
            this.imgCloudType.Location = new System.Drawing.Point(4, 0);
            this.imgCloudType.Name = "imgCloudType";
            this.imgCloudType.Size = new System.Drawing.Size(18, 18);
            this.imgCloudType.SkinName = "imgCloud";
            this.imgCloudType.TabIndex = 1;
            // 
            // MusicListItem
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BorderColor = System.Drawing.Color.FromArgb(236, 238, 233);
            this.GControls.Add(this.CheckItem);
            this.GControls.Add(this.NameItem);
            this.GControls.Add(this.CloudItem);
            this.GControls.Add(this.TimeLengthItem);
            this.GControls.Add(this.sizeItem);
            this.GControls.Add(this.AristItem);
            this.GControls.Add(this.AlbumItem);
            this.GControls.Add(this.DateSubItem);
            this.GControls.Add(this.statusItem);
            this.Name = "MusicListItem";
            this.Size = new System.Drawing.Size(927, 178);
            this.SubItems.Add(this.CheckItem);
            this.SubItems.Add(this.NameItem);
            this.SubItems.Add(this.CloudItem);
            this.SubItems.Add(this.TimeLengthItem);
            this.SubItems.Add(this.sizeItem);
            this.SubItems.Add(this.AristItem);
            this.SubItems.Add(this.AlbumItem);
            this.SubItems.Add(this.DateSubItem);
            this.SubItems.Add(this.statusItem);
            this.View = System.Windows.Forms.View.Details;
            this.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.MusicListItem_MouseDoubleClick);
            this.CheckItem.ResumeLayout(false);
            this.statusItem.ResumeLayout(false);
            this.statusItem.PerformLayout();
            this.ringMenu.ResumeLayout(false);
            this.CloudItem.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.imgCloudType)).EndInit();
            this.ResumeLayout(false);
        }

        private WUL.Ctrls.GCustomListViewSubItem NameItem;
        private WUL.Ctrls.GCustomListViewSubItem AristItem;
        private WUL.Ctrls.GCustomListViewSubItem sizeItem;
        private WUL.Ctrls.GCustomListViewSubItem TimeLengthItem;
        private WUL.Ctrls.GCustomListViewSubItem CheckItem;
        private WUL.Ctrls.GCheckBox chkChecked;
        private WUL.Ctrls.GCustomListViewSubItem AlbumItem;
        private WUL.Ctrls.GCustomListViewSubItem DateSubItem;
        private WUL.Ctrls.GCustomListViewSubItem statusItem;
        private WUL.Ctrls.GButton BtnEdit;
        private System.Windows.Forms.ContextMenuStrip ringMenu;
        private System.Windows.Forms.ToolStripMenuItem miSetPhoneRing;
        private System.Windows.Forms.ToolStripMenuItem miSetAlarmRing;
        private System.Windows.Forms.ToolStripMenuItem miSetNotifyRing;
        private WUL.Ctrls.GCustomListViewSubItem CloudItem;
        private WUL.Ctrls.GImage imgCloudType;
    }
}
