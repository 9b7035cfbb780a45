/*
 * Disabled, non-selectable list row whose only content is a 2-pixel separator image anchored left
 * and right, so the line stretches with the row's width.
 */
using System.Drawing;

using WUL.Ctrls;
using ZALRELIN.Device;
using ZALRELIN.Common;

namespace IxtaDor.DeviceRes.Music
{
    public class ViewListLineItem : GPhotoItem
    {
        private System.ComponentModel.IContainer components;
        private GImage imgSpiteLine;

        public ViewListLineItem()
        {
            this.InitializeComponent();

            // Disabling the row after layout keeps it inert as a pure divider.
            Enabled = false;
        }

        protected override void InitCheckBox(GCheckBox checkBox)
        {
            // The checkbox is hidden, so the divider row shows no check mark.
            checkBox.Visible = false;
            base.InitCheckBox(checkBox);
        }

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
            this.imgSpiteLine = new WUL.Ctrls.GImage();
            ((System.ComponentModel.ISupportInitialize)(this.imgSpiteLine)).BeginInit();
            this.SuspendLayout();
            // 
            // imgSpiteLine
            // 
            this.imgSpiteLine.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.imgSpiteLine.Location = new System.Drawing.Point(0, 16);
            this.imgSpiteLine.Name = "imgSpiteLine";
            this.imgSpiteLine.Size = new System.Drawing.Size(827, 2);
            this.imgSpiteLine.SkinName = "imgSpliteLine";
            this.imgSpiteLine.TabIndex = 19;
            // 
            // ViewListLineItem
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.GControls.Add(this.imgSpiteLine);
            this.Name = "iTunesResourcesListLineItem";
            this.Selectable = false;
            this.Size = new System.Drawing.Size(827, 34);
            ((System.ComponentModel.ISupportInitialize)(this.imgSpiteLine)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
