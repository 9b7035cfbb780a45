/*
 * Builds a fixed-size warning dialog in code: a wrapping message, a link label whose click opens
 * the given url through Global.OpenUrl, and an OK button. The url is kept only for that click
 * handler.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using WUL.Ctrls;
using WUL.Localization;

namespace IxtaDor.Dialogs
{
    /// <summary>
    /// A warning that the phone's settings keep the program from its data, with a link to the page
    /// that tells how to change them and an OK button.
    /// </summary>
    public class PhoneSettingCheckForm : BaseForm
    {
        private readonly GLabel lblMessage = new GLabel();
        private readonly GLinkLabel lklDetails = new GLinkLabel();
        private readonly GButton btnOK = new GButton();
        private readonly string url;

        public PhoneSettingCheckForm(string title, string message, string detailsText, string url)
        {
            this.url = url;
            SuspendLayout();
            Text = title;
            ClientSize = new Size(480, 200);
            lblMessage.Location = new Point(20, 20);
            lblMessage.Size = new Size(440, 100);
            lblMessage.WordWrap = true;
            lblMessage.Text = message;
            lklDetails.Location = new Point(20, 130);
            lklDetails.Size = new Size(300, 24);
            lklDetails.Text = detailsText;
            lklDetails.Click += new EventHandler(lklDetails_Click);
            btnOK.Location = new Point(370, 156);
            btnOK.Size = new Size(90, 32);
            btnOK.Text = ML.GetText("INF_OK", "OK");
            // The button's DialogResult closes the modal dialog with OK without needing a click
            // handler, and AcceptButton lets Enter do the same.
            btnOK.DialogResult = DialogResult.OK;
            AcceptButton = btnOK;
            GControls.Add(lblMessage);
            GControls.Add(lklDetails);
            GControls.Add(btnOK);
            ResumeLayout(false);
        }

        private void lklDetails_Click(object sender, EventArgs e)
        {
            Global.OpenUrl(url, true);
        }
    }
}
