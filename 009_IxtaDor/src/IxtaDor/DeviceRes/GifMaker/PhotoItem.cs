/*
 * A 71-pixel tile for the GIF maker's photo strip. While the mouse hovers over it, the tile shows
 * a small remove button, and a click on that button raises RemoveItem. The tile also carries a
 * 2-pixel line docked to its left edge, hidden until a caller turns it on through ShowInsertLine.
 */
using System.Windows.Forms;
using WUL.Ctrls;
using WUL.Localization;

namespace IxtaDor.DeviceRes.GifMaker
{
    [System.ComponentModel.ToolboxItem(true)]
    public class PhotoItem : GPhotoItem
    {
        private System.ComponentModel.IContainer components;
        private GImage imgInsertline;
        private GButton btnRemove;

        public PhotoItem():base()
        {
            this.InitializeComponent();

            this.btnRemove.ToolTip = ML.GetText("INF_Remove", "Remove");
        }

        /// <summary>
        /// A write-only property that toggles the left-edge line; the line starts hidden.
        /// </summary>
        public bool ShowInsertLine
        {
            set
            {
                this.imgInsertline.Visible = value;
            }
        }

        /// <summary>
        /// The tile only raises RemoveItem here; taking the tile out of its list is up to the
        /// subscriber.
        /// </summary>
        private void btnRemove_Click(object sender, System.EventArgs e)
        {
            if (RemoveItem != null)
            {
                this.RemoveItem(this, System.EventArgs.Empty);
            }
        }

        protected override void OnMouseHover(System.EventArgs e)
        {
            base.OnMouseHover(e);
            this.btnRemove.Visible = true;
        }

        protected override void OnMouseLeave(System.EventArgs e)
        {
            base.OnMouseLeave(e);
            this.btnRemove.Visible = false;
        }

        public event System.EventHandler RemoveItem;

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
            this.imgInsertline = new GImage();
            this.btnRemove = new GButton();
            ((System.ComponentModel.ISupportInitialize)(this.imgInsertline)).BeginInit();
            this.SuspendLayout();
            // 
            // imgInsertline
            // 
            this.imgInsertline.BackColor = System.Drawing.Color.Transparent;
            this.imgInsertline.Dock = DockStyle.Left;
            this.imgInsertline.Location = new System.Drawing.Point(0, 0);
            this.imgInsertline.Name = "imgInsertline";
            this.imgInsertline.Size = new System.Drawing.Size(2, 71);
            this.imgInsertline.SizeMode = PictureBoxSizeMode.AutoSize;
            this.imgInsertline.SkinName = "GIFInsertChar";
            this.imgInsertline.Visible = false;
            // 
            // btnRemove
            // 
            this.btnRemove.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
            this.btnRemove.BackgroundSkin = "GifRemovePhotoButton";
            this.btnRemove.Location = new System.Drawing.Point(53, 2);
            this.btnRemove.Name = "btnRemove";
            this.btnRemove.Size = new System.Drawing.Size(16, 16);
            this.btnRemove.Visible = false;
            this.btnRemove.Click += new System.EventHandler(this.btnRemove_Click);
            // 
            // PhotoItem
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.Cursor = Cursors.SizeAll;
            this.GControls.Add(this.imgInsertline);
            this.GControls.Add(this.btnRemove);
            this.Name = "PhotoItem";
            this.Size = new System.Drawing.Size(71, 71);
            ((System.ComponentModel.ISupportInitialize)(this.imgInsertline)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
