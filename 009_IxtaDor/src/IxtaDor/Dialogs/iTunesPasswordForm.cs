/*
 * Prompts for the backup password in a modal dialog. ShowiTunesPassword creates the form, shows
 * it, reads the typed text and disposes the form in one call, so callers only see the returned
 * flag and the password.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using WUL.Ctrls;
using WUL.Localization;
using ZALRELIN.Device;

namespace IxtaDor.Dialogs
{
    /// <summary>
    /// Asks for the password of the device's encrypted iTunes backup.
    /// </summary>
    public class iTunesPasswordForm : BaseForm
    {
        private readonly GLabel lblMessage = new GLabel();
        private readonly TextBox txtPassword = new TextBox();
        private readonly GButton btnOK = new GButton();
        private readonly GButton btnCancel = new GButton();

        /// <summary>
        /// True when the user gave a password and chose OK; password holds it.
        /// </summary>
        public static bool ShowiTunesPassword(IWin32Window owner, IMobileDevice device, string message, out string password)
        {
            // The text is read inside the using block, before the form is disposed.
            using (iTunesPasswordForm form = new iTunesPasswordForm(message))
            {
                // An empty password counts as a refusal: OK with no text gives false and a null
                // password, the same as Cancel.
                bool ok = form.ShowDialog(owner) == DialogResult.OK && form.txtPassword.Text.Length > 0;
                password = ok ? form.txtPassword.Text : null;
                return ok;
            }
        }

        public iTunesPasswordForm(string message)
        {
            SuspendLayout();
            Text = ML.GetText("INF_iTunesPassword", "iTunes Backup Password");
            ClientSize = new Size(420, 170);
            lblMessage.Location = new Point(16, 16);
            lblMessage.Size = new Size(388, 60);
            lblMessage.WordWrap = true;
            lblMessage.Text = message;
            txtPassword.Location = new Point(16, 82);
            txtPassword.Size = new Size(388, 24);
            // Typed characters are masked with the system password character.
            txtPassword.UseSystemPasswordChar = true;
            btnOK.Location = new Point(218, 124);
            btnOK.Size = new Size(90, 32);
            btnOK.Text = ML.GetText("INF_OK", "OK");
            btnOK.DialogResult = DialogResult.OK;
            btnCancel.Location = new Point(314, 124);
            btnCancel.Size = new Size(90, 32);
            btnCancel.Text = ML.GetText("INF_Cancel", "Cancel");
            btnCancel.DialogResult = DialogResult.Cancel;
            // Enter answers OK and Esc answers Cancel, with no click handlers needed.
            AcceptButton = btnOK;
            CancelButton = btnCancel;
            GControls.Add(lblMessage);
            // txtPassword is a standard WinForms TextBox, so it goes into Controls, while the G
            // controls go into GControls.
            Controls.Add(txtPassword);
            GControls.Add(btnOK);
            GControls.Add(btnCancel);
            ResumeLayout(false);
        }
    }
}
