/*
 * A two-column list row that shows a name and a value in labels held by key and value sub-items.
 * When built as a separator, it shows only a split-line image instead. Key and Value read the
 * label texts back.
 */
using System.ComponentModel;
using System.Windows.Forms;
using WUL.Ctrls;

namespace IxtaDor.DeviceInfo
{
  public class DeviceInfoItem : GPhotoItem
  {
    private System.ComponentModel.IContainer components;
    private GCustomListViewSubItem itemKey;
    private GCustomListViewSubItem itemValue;
    private GLabel lblName;
    private GLabel lblValue;
    private GImage imgLine;

    /// <summary>
    /// The separate flag switches between separator mode (line image only) and data mode (both
    /// labels). The texts are set in either mode, so Key and Value still return them for a
    /// separator row.
    /// </summary>
    public DeviceInfoItem(string name, string value,bool separate = false)
    {
      InitializeComponent();
      imgLine.Visible = separate;
      lblName.Visible =  !separate;
      lblValue.Visible = !separate;
      lblName.Text = name;
      lblValue.Text = value;
    }

    /// <summary>
    /// Also sets the width of the whole row and of the name column. The value column keeps its
    /// designer width of 188.
    /// </summary>
    public DeviceInfoItem(string name, string value, int width, int nameWidth, bool separate = false)
    {
      InitializeComponent();
      imgLine.Visible = separate;
      lblName.Visible = !separate;
      lblValue.Visible = !separate;
      lblName.Text = name;
      lblValue.Text = value;
      this.Width = width;
      this.itemKey.Width = nameWidth;
    }

    public string Key
    {
      get
      {
        return lblName.Text;
      }
    }

    public string Value
    {
      get
      {
        return lblValue.Text;
      }
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing && components != null)
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Component Designer generated code

    /// <summary> 
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      itemKey = new WUL.Ctrls.GCustomListViewSubItem();
      lblName = new WUL.Ctrls.GLabel();
      itemValue = new WUL.Ctrls.GCustomListViewSubItem();
      lblValue = new WUL.Ctrls.GLabel();
      imgLine = new WUL.Ctrls.GImage();
      itemKey.SuspendLayout();
      itemValue.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(imgLine)).BeginInit();
      SuspendLayout();
      // 
      // itemKey
      // 
      itemKey.GControls.Add(lblName);
      itemKey.Name = "itemKey";
      itemKey.Width = 145;
      // 
      // lblName
      // 
      lblName.AutoEllipsis = true;
      lblName.Dock = DockStyle.Left;
      lblName.DockWithMargin = true;
      lblName.Font = new System.Drawing.Font("Tahoma", 9F);
      lblName.ForeColor = System.Drawing.Color.FromArgb(50, 50, 50);
      lblName.Location = new System.Drawing.Point(10, 0);
      lblName.Margin = new System.Windows.Forms.Padding(6, 0, 0, 0);
      lblName.Name = "lblName";
      lblName.Size = new System.Drawing.Size(135, 28);
      lblName.Text = "labKey";
      lblName.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      lblName.Visible = false;
      // 
      // itemValue
      // 
      itemValue.GControls.Add(lblValue);
      itemValue.Name = "itemValue";
      itemValue.Width = 188;
      // 
      // lblValue
      // 
      lblValue.AutoEllipsis = true;
      lblValue.Dock = DockStyle.Left;
      lblValue.DockWithMargin = true;
      lblValue.Font = new System.Drawing.Font("Tahoma", 9F);
      lblValue.ForeColor = System.Drawing.Color.FromArgb(50, 50, 50);
      lblValue.Location = new System.Drawing.Point(10, 0);
      lblValue.Margin = new System.Windows.Forms.Padding(6, 0, 0, 0);
      lblValue.Name = "lblValue";
      lblValue.Size = new System.Drawing.Size(178, 28);
      lblValue.TabIndex = 1;
      lblValue.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      lblValue.Visible = false;
      lblValue.WordWrap = false;
      // 
      // imgLine
      // 
      imgLine.Anchor = AnchorStyles.Left;
      imgLine.Location = new System.Drawing.Point(16, 13);
      imgLine.Name = "imgLine";
      imgLine.Size = new System.Drawing.Size(284, 2);
      imgLine.SkinName = "imgSpliteLine";
      imgLine.TabIndex = 19;
      // 
      // DeviceInfoItem
      // 
      AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
      AutoScaleMode = AutoScaleMode.Dpi;
      GControls.Add(itemKey);
      GControls.Add(itemValue);
      GControls.Add(imgLine);
      Name = "DeviceInfoItem";
      Size = new System.Drawing.Size(353, 28);
      SubItems.Add(itemKey);
      SubItems.Add(itemValue);
      View = View.Details;
      itemKey.ResumeLayout(false);
      itemKey.PerformLayout();
      itemValue.ResumeLayout(false);
      itemValue.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(imgLine)).EndInit();
      ResumeLayout(false);

    }
  }

  #endregion
}
