namespace IxtaDor.DeviceRes.Photo
{
    partial class CategoryNode
    {
        private System.ComponentModel.IContainer components;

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
            this.imgPlus = new WUL.Ctrls.GImage();
            ((System.ComponentModel.ISupportInitialize)(this.imgIcon)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.imgPlus)).BeginInit();
            this.SuspendLayout();
            // 
            // imgIcon
            // 
            this.imgIcon.Location = new System.Drawing.Point(24, 3);
            // 
            // lblText
            // 
            this.lblText.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
            this.lblText.Location = new System.Drawing.Point(24, 9);
            this.lblText.Size = new System.Drawing.Size(155, 21);
            this.lblText.Text = "";
            // 
            // imgPlus
            // 
            this.imgPlus.Location = new System.Drawing.Point(8, 14);
            this.imgPlus.Name = "imgPlus";
            this.imgPlus.Size = new System.Drawing.Size(10, 10);
            this.imgPlus.SkinName = "NodeState(Collapse)";
            this.imgPlus.MouseDown += new System.Windows.Forms.MouseEventHandler(this.imgPlus_MouseDown);
            // 
            // CategoryNode
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(0F, 0F);
            this.GControls.Add(this.imgPlus);
            this.Name = "CategoryNode";
            ((System.ComponentModel.ISupportInitialize)(this.imgIcon)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.imgPlus)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private WUL.Ctrls.GImage imgPlus;
    }
}
