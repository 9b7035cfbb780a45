using System.Windows.Forms;
using WUL.Ctrls;

namespace IxtaDor.DeviceRes.Information.SMS
{
    /// <summary>
    /// One row of the recipient suggestion list: a single line of text.
    /// </summary>
    public class SearchSMSListItem : GCustomListItem
    {
        private GLabel lblName;

        public SearchSMSListItem()
        {
            lblName = new GLabel();
            lblName.Dock = DockStyle.Fill;
            lblName.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            GControls.Add(lblName);
        }

        public string ItemName
        {
            get { return lblName.Text; }
            set { lblName.Text = value; }
        }
    }
}
