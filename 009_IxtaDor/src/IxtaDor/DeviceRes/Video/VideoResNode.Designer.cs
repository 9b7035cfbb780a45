using System;
using System.Windows.Forms;
using System.ComponentModel;

using WUL;
using WUL.Ctrls;
using ZALRELIN.Device;

namespace IxtaDor.DeviceRes.Video
{
  [ToolboxItem(true)]
  public partial class VideoResNode : ResNode
  {
    private VideoMainPage videoMainPage;
    private VideoPage videoPage;
    private MediaCategoryType mediaCategoryType;
    private System.Windows.Forms.View listView;

    public VideoResNode()
    {
      InitializeComponent();
    }

    public VideoResNode(VideoMainPage videoMainPage, string text, string iconSkinName, MediaCategoryType mediaCategoryType) : base(text, iconSkinName)
    {
      InitializeComponent();

      this.videoMainPage = videoMainPage;

      this.mediaCategoryType = mediaCategoryType;
    }

    protected override void OnSelectedChanged(EventArgs e)
    {
      base.OnSelectedChanged(e);
    }

    public MediaCategoryType MediaCategoryType
    {
      get { return this.mediaCategoryType; }
      set { this.mediaCategoryType = value; }
    }

    public override IResPage ResPage
    {
      get
      {
        if (this.videoPage == null)
        {
          this.videoPage = new VideoPage(this, this.videoMainPage, this.View);
        }

        return this.videoPage;
      }
    }

    public System.Windows.Forms.View View
    {
      get
      {
        if (this.videoPage != null)
        {
          this.listView = this.videoPage.ListView;
        }
        return this.listView;
      }
      set { this.listView = value; }
    }
  }
}
