/*
 * Every overload funnels into ShowForm and passes a factory, so the MessageForm is created on the
 * thread that shows it. A call from a worker is re-run on the main form's thread through a
 * synchronous Invoke, so the caller blocks until the user answers and still gets the result. Only
 * ShowQuestion(owner, text) chooses an owner; the others let ShowForm use the main form when it is
 * visible.
 */
using System;
using System.Windows.Forms;
using IxtaDor.Dialogs;

namespace IxtaDor
{
    /// <summary>
    /// The program's message boxes: each shows a MessageForm modal to the main window, on the UI
    /// thread even when called from a worker.
    /// </summary>
    public static class MsgBox
    {
        /// <summary>
        /// While set, closing a Yes/No box by its title bar keeps the form's own result instead of No.
        /// </summary>
        public static bool IgnoreDialogResultNo { get; set; }

        public static DialogResult ShowInfo(string text)
        {
            return Show(text, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        public static DialogResult ShowError(string text)
        {
            return Show(text, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        public static DialogResult ShowWarn(string text)
        {
            return Show(text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }

        public static DialogResult ShowQuestion(string text)
        {
            return Show(text, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
        }

        public static DialogResult ShowQuestion(IWin32Window owner, string text)
        {
            // ProgressForm passes itself here so that its cancel confirmation sits over the
            // progress dialog.
            return ShowForm(owner, () => new MessageForm(text, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1));
        }

        public static DialogResult Show(string text)
        {
            return Show(text, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        public static DialogResult Show(string text, MessageBoxButtons buttons)
        {
            return Show(text, buttons, MessageBoxIcon.Information);
        }

        public static DialogResult Show(string text, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            return ShowForm(null, () => new MessageForm(text, buttons, icon, MessageBoxDefaultButton.Button1));
        }

        public static DialogResult Show(string text, MessageBoxButtons buttons, MessageBoxIcon icon, string btn1Text, string btn2Text, string btn3Text = "")
        {
            return ShowForm(null, () => new MessageForm(text, buttons, icon, MessageBoxDefaultButton.Button1, btn1Text, btn2Text, btn3Text));
        }

        public static DialogResult Show(string text, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defaultButton, string btn1Text, string btn2Text)
        {
            return ShowForm(null, () => new MessageForm(text, buttons, icon, defaultButton, btn1Text, btn2Text));
        }

        /// <summary>
        /// With a "don't ask again" check box when showNoShow is true; noShow returns its state.
        /// </summary>
        public static DialogResult Show(string text, MessageBoxButtons buttons, MessageBoxIcon icon, string btn1Text, string btn2Text, out bool noShow, string noShowText, bool showNoShow)
        {
            bool check = false;
            // The callback reads the check box after the dialog closes but before the form is
            // disposed. It stores the value in a local, because a lambda cannot capture an out
            // parameter.
            DialogResult result = ShowForm(null, () => new MessageForm(text, buttons, icon, btn1Text, btn2Text, noShowText, showNoShow), form => check = form.cbNoShow.Checked);
            noShow = check;
            return result;
        }

        static DialogResult ShowForm(IWin32Window owner, Func<MessageForm> create, Action<MessageForm> done = null)
        {
            Form main = Program.MainForm;
            // Before the main form's handle exists, or with no main form at all, the box is shown
            // on the calling thread.
            if (main != null && main.IsHandleCreated && main.InvokeRequired)
                return (DialogResult)main.Invoke(new Func<DialogResult>(() => ShowForm(owner, create, done)));
            using (MessageForm form = create())
            {
                // With no owner and a hidden main form, null is passed, and ShowDialog then uses
                // the active window as owner.
                DialogResult result = form.ShowDialog(owner ?? (main != null && main.Visible ? main : null));
                if (done != null)
                    done(form);
                return result;
            }
        }
    }
}
