// Stands for the UI library's in-place label editor shared by list items and tree nodes: a GTextBox over the label, Enter or leaving commits, Escape cancels.
using System;
using System.Windows.Forms;

namespace WUL.Ctrls
{
    using Control = System.Windows.Forms.Control;

    internal sealed class LabelEditor
    {
        readonly Action<bool> finish;
        bool done;

        // Puts a new editor on the host; finish(cancel) runs once when editing ends.
        public LabelEditor(Control host, string text, Action<bool> finish)
        {
            this.finish = finish;
            Editor = new GTextBox();
            Editor.AcceptsReturn = false;
            Editor.Text = text ?? "";
            Editor.Visible = false;
            host.Controls.Add(Editor);
            Editor.KeyDown += Editor_KeyDown;
            Editor.LostFocus += Editor_LostFocus;
        }

        public GTextBox Editor { get; private set; }

        public void Show()
        {
            Editor.Visible = true;
            Editor.BringToFront();
            Editor.Focus();
            Editor.SelectAll();
        }

        void Editor_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
                End(false);
            else if (e.KeyCode == Keys.Escape)
                End(true);
        }

        void Editor_LostFocus(object sender, EventArgs e)
        {
            End(false);
        }

        // Ends the edit once: removes the editor, then reports.
        public void End(bool cancel)
        {
            if (done)
                return;
            done = true;
            Editor.KeyDown -= Editor_KeyDown;
            Editor.LostFocus -= Editor_LostFocus;
            finish(cancel);
            if (Editor.Parent != null)
                Editor.Parent.Controls.Remove(Editor);
            Editor.Dispose();
        }
    }
}
