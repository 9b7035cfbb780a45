/*
 * A bare host form with DPI scaling, an empty component container and the title "FeedbackOnline";
 * it loads no page itself.
 */
using WUL.Ctrls;
using System.ComponentModel;
using System.Windows.Forms;
using FeedbackOnline;

namespace FeedbackOnline
{
  public class FeedbackOnline : GHostForm
  {
    private IContainer components = (IContainer)null;

    public FeedbackOnline()
    {
      this.InitializeComponent();
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing && this.components != null)
        this.components.Dispose();
      base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
      this.components = (IContainer) new System.ComponentModel.Container();
      this.AutoScaleMode = AutoScaleMode.Dpi;
      this.Text = "FeedbackOnline";
    }
  }
}
