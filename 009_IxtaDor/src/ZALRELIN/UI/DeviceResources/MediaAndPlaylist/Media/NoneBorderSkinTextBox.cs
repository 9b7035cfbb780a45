/*
 * A skinned text box that draws its border only while hovered, focused or pressed; at rest the
 * base border painting is skipped entirely.
 */
using WUL.Ctrls;
using WUL.Forms;

namespace ZALRELIN.UI.DeviceResources.MediaAndPlaylist.Media
{
    public class NoneBorderSkinTextBox : GTextBox
    {
        public NoneBorderSkinTextBox()
            : base()
        {

        }

        protected override void OnPaintBorder(SkinPaintEventArgs e)
        {
            if (Hot || Focused || Pressed)
            {
                base.OnPaintBorder(e);
            }
        }
    }
}
