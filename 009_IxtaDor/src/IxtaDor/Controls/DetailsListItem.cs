/*
 * A fixed 600×30 row with two single-line labels that cut long text with an ellipsis. The name
 * label sits at x=16 and is 220 wide. The value label starts at x=240 and is 355 wide; it is
 * anchored right, so it stretches when the row widens. Text1, Text2 and BackgroundSkinIcon pass
 * straight through to the labels and the row's skin.
 */
using System.Drawing;
using System.Windows.Forms;
using WUL.Ctrls;

namespace IxtaDor.Controls
{
    /// <summary>
    /// One "name: value" row of the device details list.
    /// </summary>
    public class DetailsListItem : GControl
    {
        private readonly GLabel lblText1;
        private readonly GLabel lblText2;

        public DetailsListItem()
        {
            lblText1 = new GLabel();
            lblText2 = new GLabel();
            SuspendLayout();
            lblText1.Location = new Point(16, 0);
            lblText1.Size = new Size(220, 30);
            lblText1.TextAlign = ContentAlignment.MiddleLeft;
            lblText1.AutoEllipsis = true;
            lblText2.Location = new Point(240, 0);
            lblText2.Size = new Size(355, 30);
            lblText2.TextAlign = ContentAlignment.MiddleLeft;
            lblText2.AutoEllipsis = true;
            // On the 600-wide row the value label ends at 240+355=595. The right anchor keeps that
            // 5 px gap when the row is resized.
            lblText2.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            Margin = new Padding(0);
            Size = new Size(600, 30);
            BackgroundSkin = "DetailsListItemBack";
            GControls.Add(lblText1);
            GControls.Add(lblText2);
            // false only resumes layout without forcing an immediate pass; the fixed positions set
            // above need none.
            ResumeLayout(false);
        }

        public string Text1
        {
            get { return lblText1.Text; }
            set { lblText1.Text = value; }
        }

        public string Text2
        {
            get { return lblText2.Text; }
            set { lblText2.Text = value; }
        }

        /// <summary>
        /// The skin drawn behind the row; empty leaves the row plain.
        /// </summary>
        public string BackgroundSkinIcon
        {
            get { return BackgroundSkin; }
            set { BackgroundSkin = value; }
        }
    }
}
