using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using IxtaDor;
using IxtaDor.DeviceInfo;
using IxtaDor.DeviceRes.Photo;
using WUL.Ctrls;
using Xunit;
using static Tests.ProgramHarness;

namespace Tests
{
    // How the UI library places what the pages' designer code adds through GControls: a control added later lies on top
    // of those before it; docked ones take their edges in the order they were added, a Fill one what they leave.
    public class LayoutTests : ProgramTest
    {
        private static Rectangle OnScreen(Control c)
        {
            return c.RectangleToScreen(c.ClientRectangle);
        }

        [Fact]
        public void PagesShowTheControlsTheirDesignerCodeAdds()
        {
            Start();
            PhotoMainPage photos = Open<PhotoMainPage>(PageType.Photo);
            GCustomTreeView tree = Field<GCustomTreeView>(photos, "tvRes");
            Until(() => tree.Nodes.OfType<AlbumNode>().Any(n => n.Album != null));
            AlbumNode album = tree.Nodes.OfType<AlbumNode>().First(n => n.Album != null);
            tree.SelectedNode = album;
            PhotoPage page = (PhotoPage)album.ResPage;
            CategoryView view = Field<CategoryView>(page, "pvCategory");
            Until(() => page.Visible && view.Items.Count > 0);

            // The tree (added first) keeps its edge; the album page (Fill, added after) lies beside it. The photo menu
            // (Top, added after the Fill view) lies above the view, and its Select All over its status text.
            GPanel menu = Field<GPanel>(page, "pnlMenu");
            Assert.False(OnScreen(tree).IntersectsWith(OnScreen(page)));
            Assert.True(OnScreen(menu).Bottom <= OnScreen(view).Top);
            Assert.True(menu.Controls.GetChildIndex(Field<Control>(page, "cbSelect")) < menu.Controls.GetChildIndex(Field<Control>(page, "lblStatu")));
            // The main window's menu strip stands for the Mac menu bar: the nav buttons keep their room above the pages.
            Assert.True(OnScreen(Field<Control>(Form, "btnPhoto")).Bottom <= OnScreen(Field<Control>(Form, "mainPages")).Top);
        }

        // A picture without art (no skin art ships) draws nothing over its siblings and leaves them the clicks: on My
        // Device the screenshot's Save and Refresh buttons lie over the phone frame that the designer adds after them.
        [Fact]
        public void APictureWithoutArtLiesUnderTheControlsItCovers()
        {
            Start();
            DeviceMainPage main = Field<GPageControl>(Page, "naviPages").Pages.OfType<DeviceMainPage>().Single();
            DeviceInfoPageForNoiTunes info = Field<DeviceInfoPageForNoiTunes>(main, "deviceInfoPageForNoiTunes");
            Control.ControlCollection children = Field<GPanel>(info, "InfoPanel").Controls;
            Control frame = Field<Control>(info, "imgDeviceConnected");
            foreach (string name in new[] { "btnSaveScreen", "btnRefresh" })
            {
                Control button = Field<Control>(info, name);
                Assert.True(frame.Bounds.Contains(button.Bounds));
                Assert.True(children.GetChildIndex(button) < children.GetChildIndex(frame));
            }
        }
    }
}
