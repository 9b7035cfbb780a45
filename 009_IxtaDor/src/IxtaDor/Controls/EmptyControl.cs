/*
 * An empty-list placeholder of 500×300. It stacks an icon in the top 200 px, a title at y=205–235
 * and a description at y=240–300. All three are anchored left and right, so they widen with the
 * control while their text stays centred. Clicks on any of the three children are re-raised as
 * this control's own Click, so one handler on the control catches a click anywhere on it. The
 * properties only pass through to the children.
 */
using System.Drawing;
using System.Windows.Forms;
using WUL.Ctrls;

namespace IxtaDor.Controls
{
    /// <summary>
    /// What a list shows when it has no items: an icon, a title and an optional description,
    /// centred.
    /// </summary>
    public class EmptyControl : BasePage
    {
        private readonly GImage imgIcon = new GImage();
        private readonly GLabel lblTitle = new GLabel();
        private readonly GLabel lblDescription = new GLabel();

        public EmptyControl()
        {
            SuspendLayout();
            // CenterImage does not scale the skin image; it is centred in the 500×200 area and
            // cropped if larger.
            imgIcon.SizeMode = PictureBoxSizeMode.CenterImage;
            imgIcon.Location = new Point(0, 0);
            imgIcon.Size = new Size(500, 200);
            imgIcon.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            lblTitle.TextAlign = ContentAlignment.MiddleCenter;
            lblTitle.Location = new Point(0, 205);
            lblTitle.Size = new Size(500, 30);
            lblTitle.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            lblDescription.TextAlign = ContentAlignment.TopCenter;
            lblDescription.WordWrap = true;
            lblDescription.Location = new Point(0, 240);
            lblDescription.Size = new Size(500, 60);
            lblDescription.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            Size = new Size(500, 300);
            GControls.Add(imgIcon);
            GControls.Add(lblTitle);
            GControls.Add(lblDescription);
            // The child clicks are forwarded through OnClick, so handlers see this control as the
            // sender, not the label or image.
            imgIcon.Click += (s, e) => OnClick(e);
            lblTitle.Click += (s, e) => OnClick(e);
            lblDescription.Click += (s, e) => OnClick(e);
            ResumeLayout(false);
        }

        public string IconSkin
        {
            get { return imgIcon.SkinName; }
            set { imgIcon.SkinName = value; }
        }

        public string Title
        {
            get { return lblTitle.Text; }
            set { lblTitle.Text = value; }
        }

        public string Description
        {
            get { return lblDescription.Text; }
            set { lblDescription.Text = value; }
        }

        /// <summary>
        /// Hiding the description does not move the title or shrink the control; its 60 px band
        /// simply stays blank.
        /// </summary>
        public bool DescriptionVisible
        {
            get { return lblDescription.Visible; }
            set { lblDescription.Visible = value; }
        }
    }
}
