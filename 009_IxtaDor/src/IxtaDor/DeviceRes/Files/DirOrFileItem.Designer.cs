namespace IxtaDor.DeviceRes.Files
{
    partial class DirOrFileItem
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

        #region Windows Form Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.NameItem = new WUL.Ctrls.GCustomListViewSubItem();
            this.imgIcon = new WUL.Ctrls.GImage();
            this.TypeItem = new WUL.Ctrls.GCustomListViewSubItem();
            this.ModifyTimeItem = new WUL.Ctrls.GCustomListViewSubItem();
            this.SizeItem = new WUL.Ctrls.GCustomListViewSubItem();
            this.NameItem.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.imgIcon)).BeginInit();
            this.SuspendLayout();
            // 
            // NameItem
            // 
            this.NameItem.Font = new System.Drawing.Font("Tahoma", 9F);
            this.NameItem.GControls.Add(this.imgIcon);
            this.NameItem.Name = "NameItem";
            this.NameItem.Padding = new System.Windows.Forms.Padding(24, 0, 0, 0);
            this.NameItem.Width = 240;
            this.NameItem.SizeChanged += new System.EventHandler(this.NameItem_SizeChanged);
            // 
            // imgIcon
            // 
            this.imgIcon.Location = new System.Drawing.Point(5, 11);
            this.imgIcon.Name = "imgIcon";
            this.imgIcon.Size = new System.Drawing.Size(18, 18);
            this.imgIcon.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.imgIcon.Paint += new WUL.Forms.SkinPaintEventHandler(this.imgIcon_Paint);
            // 
            // TypeItem
            // 
            this.TypeItem.Font = new System.Drawing.Font("Tahoma", 9F);
            this.TypeItem.Name = "TypeItem";
            this.TypeItem.Width = 100;
            // 
            // ModifyTimeItem
            // 
            this.ModifyTimeItem.Font = new System.Drawing.Font("Tahoma", 9F);
            this.ModifyTimeItem.Name = "ModifyTimeItem";
            this.ModifyTimeItem.Width = 120;
            // 
            // SizeItem
            // 
            this.SizeItem.Font = new System.Drawing.Font("Tahoma", 9F);
            this.SizeItem.Name = "SizeItem";
            this.SizeItem.Width = 100;
            // 
            // DirOrFileItem
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BorderColor = System.Drawing.Color.FromArgb(236, 238, 233);
            this.GControls.Add(this.NameItem);
            this.GControls.Add(this.SizeItem);
            this.GControls.Add(this.TypeItem);
            this.GControls.Add(this.ModifyTimeItem);
            this.Name = "DirOrFileItem";
            this.Size = new System.Drawing.Size(581, 40);
            this.SubItems.Add(this.NameItem);
            this.SubItems.Add(this.SizeItem);
            this.SubItems.Add(this.TypeItem);
            this.SubItems.Add(this.ModifyTimeItem);
            this.View = System.Windows.Forms.View.Details;
            this.NameItem.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.imgIcon)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private WUL.Ctrls.GCustomListViewSubItem NameItem;
        private WUL.Ctrls.GCustomListViewSubItem TypeItem;
        private WUL.Ctrls.GCustomListViewSubItem ModifyTimeItem;
        private WUL.Ctrls.GImage imgIcon;
        private WUL.Ctrls.GCustomListViewSubItem SizeItem;
    }
}
