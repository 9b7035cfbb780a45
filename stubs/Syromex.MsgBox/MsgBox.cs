// Stand-in for the maker's message box library (namespace Syromex.DraveBex.Common.MsgBox, not in
// the repo): skinned message boxes, here plain WinForms dialogs.
using System.Drawing;
using System.Windows.Forms;

namespace Syromex.DraveBex.Common.MsgBox
{
    public enum MsgBoxType
    {
        MBT_OK,
    }

    public static class MsgBox
    {
        /// <summary>Shows text with the icon and the buttons of type, modal to owner.</summary>
        public static DialogResult Show(IWin32Window owner, string text, MsgBoxType type, MessageBoxIcon icon)
        {
            using (var form = new OKCancelMessageForm(text, icon, "OK", string.Empty, true))
                return form.ShowDialog(owner);
        }

        /// <summary>Shows a ready-made message form, modal to owner.</summary>
        public static DialogResult Show(IWin32Window owner, Form messageForm)
        {
            using (messageForm)
                return messageForm.ShowDialog(owner);
        }
    }

    /// <summary>
    /// A message with an icon, an OK button and, when cancelText is not empty, a Cancel button.
    /// The window's close box is shown when showCloseBox is true.
    /// </summary>
    public class OKCancelMessageForm : Form
    {
        public OKCancelMessageForm(string text, MessageBoxIcon icon, string okText, string cancelText, bool showCloseBox)
        {
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = false;
            MaximizeBox = false;
            ControlBox = showCloseBox;
            ShowInTaskbar = false;
            ClientSize = new Size(420, 150);

            var picture = new PictureBox { Location = new Point(16, 20), Size = new Size(32, 32), Image = IconOf(icon) };
            var message = new Label { Location = new Point(60, 20), Size = new Size(340, 80), Text = text };
            var ok = new Button { Text = okText, DialogResult = DialogResult.OK, Size = new Size(100, 28) };
            Controls.Add(picture);
            Controls.Add(message);
            Controls.Add(ok);
            AcceptButton = ok;
            if (string.IsNullOrEmpty(cancelText))
            {
                ok.Location = new Point(304, 110);
                CancelButton = ok;
            }
            else
            {
                var cancel = new Button { Text = cancelText, DialogResult = DialogResult.Cancel, Size = new Size(100, 28), Location = new Point(304, 110) };
                ok.Location = new Point(196, 110);
                Controls.Add(cancel);
                CancelButton = cancel;
            }
        }

        private static Image IconOf(MessageBoxIcon icon)
        {
            switch (icon)
            {
                case MessageBoxIcon.Error:
                    return SystemIcons.Error.ToBitmap();
                case MessageBoxIcon.Warning:
                    return SystemIcons.Warning.ToBitmap();
                case MessageBoxIcon.Question:
                    return SystemIcons.Question.ToBitmap();
                case MessageBoxIcon.Information:
                    return SystemIcons.Information.ToBitmap();
                default:
                    return null;
            }
        }
    }
}
