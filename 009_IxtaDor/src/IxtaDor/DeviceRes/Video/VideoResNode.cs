namespace IxtaDor.DeviceRes.Video
{
  partial class VideoResNode
  {
    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
    protected override void Dispose(bool disposing)
    {
      // components is only set by designer code and can stay null, so it is checked before
      // disposing; managed parts are released only when disposing is true.
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      // The base call runs in both paths so the ResNode side is always released.
      base.Dispose(disposing);
    }

    #region Component Designer generated code

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      ((System.ComponentModel.ISupportInitialize)(this.imgIcon)).BeginInit();
      this.SuspendLayout();
      // 
      // imgIcon
      // 
      this.imgIcon.Location = new System.Drawing.Point(15, 8);
      // 
      // lblText
      // 
      this.lblText.Location = new System.Drawing.Point(40, 9);
      this.lblText.Size = new System.Drawing.Size(132, 21);
      this.lblText.Text = "";
      // 
      // VideoResNode
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
      this.Name = "VideoResNode";
      ((System.ComponentModel.ISupportInitialize)(this.imgIcon)).EndInit();
      this.ResumeLayout(false);
      this.PerformLayout();

    }

    #endregion
  }
}
