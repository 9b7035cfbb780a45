namespace IxtaDor.DeviceRes.Files.CommonForm
{
    partial class DeleteProgressForm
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
            this.SuspendLayout();
            // 
            // btnCancel
            // 
            this.btnCancel.Size = new System.Drawing.Size(90, 32);
            // 
            // DeleteProgressForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 14F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(419, 122);
            this.Name = "DeleteProgressForm";
            this.Text = "DeleteProgressForm";
            this.ResumeLayout(false);
        }
    }
}
