// Stands for the UI library's text boxes (GEdit, GTextBox, GRichTextBox, GMaskedTextBox): a WinForms text box inside a bordered G control.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using WUL.Forms;

namespace WUL.Ctrls
{
    using Control = System.Windows.Forms.Control;

    // Shared by the text boxes: hosts the editor, forwards its events, draws the border and the place-holder text.
    public class GTextEditBase : GControl
    {
        readonly TextBoxBase editor;
        string placeHolderText;
        bool acceptsReturn = true;
        bool forwardingFocus;
        int updateCount;
        bool changedWhileUpdating;

        protected GTextEditBase(TextBoxBase editor)
        {
            this.editor = editor;
            editor.BorderStyle = BorderStyle.None;
            editor.Dock = DockStyle.Fill;
            Controls.Add(editor);
            Padding = new Padding(3);
            BackColor = SystemColors.Window;

            editor.TextChanged += delegate
            {
                UpdatePlaceHolder();
                if (updateCount > 0)
                    changedWhileUpdating = true;
                else
                    OnTextChanged(EventArgs.Empty);
            };
            editor.KeyDown += delegate(object s, KeyEventArgs e)
            {
                if (e.KeyCode == Keys.Enter && !acceptsReturn)
                    e.SuppressKeyPress = true;
                OnKeyDown(e);
            };
            editor.KeyUp += delegate(object s, KeyEventArgs e) { OnKeyUp(e); };
            editor.KeyPress += delegate(object s, KeyPressEventArgs e)
            {
                if (NumberOnly && !char.IsDigit(e.KeyChar) && !char.IsControl(e.KeyChar))
                    e.Handled = true;
                OnKeyPress(e);
            };
            editor.MouseDown += delegate(object s, MouseEventArgs e) { OnMouseDown(e); };
            editor.MouseUp += delegate(object s, MouseEventArgs e) { OnMouseUp(e); };
            editor.MouseClick += delegate(object s, MouseEventArgs e) { OnMouseClick(e); };
            editor.MouseDoubleClick += delegate(object s, MouseEventArgs e) { OnMouseDoubleClick(e); };
            editor.Click += delegate(object s, EventArgs e) { OnClick(e); };
            editor.MouseEnter += delegate(object s, EventArgs e) { OnMouseEnter(e); };
            editor.MouseLeave += delegate(object s, EventArgs e) { OnMouseLeave(e); };
            editor.GotFocus += delegate(object s, EventArgs e)
            {
                UpdatePlaceHolder();
                forwardingFocus = true;
                OnGotFocus(e);
                forwardingFocus = false;
                Invalidate();
            };
            editor.LostFocus += delegate(object s, EventArgs e)
            {
                UpdatePlaceHolder();
                forwardingFocus = true;
                OnLostFocus(e);
                forwardingFocus = false;
                Invalidate();
            };
        }

        protected TextBoxBase Editor
        {
            get { return editor; }
        }

        public override string Text
        {
            get { return editor.Text; }
            set { editor.Text = value; }
        }

        // Grey text shown while the box is empty and not focused.
        public string PlaceHolderText
        {
            get { return placeHolderText; }
            set
            {
                placeHolderText = value;
                UpdatePlaceHolder();
            }
        }

        public int MaxLength
        {
            get { return editor.MaxLength; }
            set { editor.MaxLength = value; }
        }

        public bool Multiline
        {
            get { return editor.Multiline; }
            set { editor.Multiline = value; }
        }

        // False makes the text read-only.
        public bool EditMode
        {
            get { return !editor.ReadOnly; }
            set { editor.ReadOnly = !value; }
        }

        public bool AcceptsReturn
        {
            get { return acceptsReturn; }
            set { acceptsReturn = value; }
        }

        // Only digits can be typed.
        public bool NumberOnly { get; set; }

        public bool SmoothScroll { get; set; }

        public bool ShowBorder { get; set; } = true;

        public int SelectionStart
        {
            get { return editor.SelectionStart; }
            set { editor.SelectionStart = value; }
        }

        public string SelectedText
        {
            get { return editor.SelectedText; }
            set { editor.SelectedText = value; }
        }

        public void Select(int start, int length)
        {
            editor.Select(start, length);
        }

        public void SelectAll()
        {
            editor.SelectAll();
        }

        public void DeselectAll()
        {
            editor.DeselectAll();
        }

        // TextChanged is held back until the matching EndUpdate, then raised once if the text changed.
        public void BeginUpdate()
        {
            updateCount++;
            editor.SuspendLayout();
        }

        public void EndUpdate()
        {
            if (updateCount == 0)
                return;
            editor.ResumeLayout();
            if (--updateCount == 0 && changedWhileUpdating)
            {
                changedWhileUpdating = false;
                OnTextChanged(EventArgs.Empty);
            }
        }

        public override Size GetPreferredSize(Size proposedSize)
        {
            int width = proposedSize.Width > 0 ? proposedSize.Width - Padding.Horizontal : int.MaxValue;
            TextFormatFlags flags = TextFormatFlags.NoPrefix | (editor.Multiline ? TextFormatFlags.WordBreak : TextFormatFlags.SingleLine) | TextFormatFlags.TextBoxControl;
            Size s = TextRenderer.MeasureText(editor.Text.Length == 0 ? " " : editor.Text, Font, new Size(Math.Max(1, width), int.MaxValue), flags);
            return new Size(s.Width + Padding.Horizontal, s.Height + Padding.Vertical);
        }

        // While the place-holder shows, the editor is hidden and the text is drawn in its place.
        void UpdatePlaceHolder()
        {
            bool show = editor.Text.Length == 0 && !editor.Focused && !string.IsNullOrEmpty(placeHolderText);
            editor.Visible = !show;
            Invalidate();
        }

        protected override void OnPaintText(SkinPaintEventArgs e)
        {
            if (!editor.Visible && !string.IsNullOrEmpty(placeHolderText))
                TextRenderer.DrawText(e.Graphics, placeHolderText, Font,
                    new Rectangle(Padding.Left, Padding.Top, Width - Padding.Horizontal, editor.PreferredHeight), SystemColors.GrayText, TextFormatFlags.SingleLine | TextFormatFlags.NoPrefix | TextFormatFlags.TextBoxControl);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            if (!editor.Visible)
                Focus();
            base.OnMouseDown(e);
        }

        protected override void OnBackColorChanged(EventArgs e)
        {
            base.OnBackColorChanged(e);
            if (BackColor.A == 255)
                editor.BackColor = BackColor;
        }

        protected override void OnForeColorChanged(EventArgs e)
        {
            base.OnForeColorChanged(e);
            editor.ForeColor = ForeColor;
        }

        protected override void OnGotFocus(EventArgs e)
        {
            if (forwardingFocus)
                base.OnGotFocus(e);
            else
            {
                editor.Visible = true;
                editor.Focus();
            }
        }

        protected override void OnLostFocus(EventArgs e)
        {
            if (forwardingFocus)
                base.OnLostFocus(e);
        }

        protected override void OnPaintBorder(SkinPaintEventArgs e)
        {
            if (!ShowBorder)
                return;
            Color color = !BorderColor.IsEmpty ? BorderColor : (ContainsFocus || Hot) ? SystemColors.Highlight : SystemColors.ControlDark;
            using (Pen pen = new Pen(color))
                e.Graphics.DrawRectangle(pen, 0, 0, Width - 1, Height - 1);
        }
    }

    // Single-line (or multi-line) plain text box.
    public class GEdit : GTextEditBase
    {
        public GEdit()
            : base(new TextBox())
        {
        }

        TextBox Box
        {
            get { return (TextBox)Editor; }
        }

        public HorizontalAlignment TextAlign
        {
            get { return Box.TextAlign; }
            set { Box.TextAlign = value; }
        }
    }

    // Text box over a rich text editor (so its scroll bars are RichTextBoxScrollBars).
    public class GTextBox : GTextEditBase
    {
        public GTextBox()
            : this(new RichTextBox())
        {
        }

        protected GTextBox(RichTextBox editor)
            : base(editor)
        {
            editor.DetectUrls = false;
            editor.Multiline = false;
        }

        protected RichTextBox RichEditor
        {
            get { return (RichTextBox)Editor; }
        }

        public RichTextBoxScrollBars ScrollBars
        {
            get { return RichEditor.ScrollBars; }
            set { RichEditor.ScrollBars = value; }
        }
    }

    public class LinkMouseEventArgs : MouseEventArgs
    {
        public LinkMouseEventArgs(string linkText, MouseEventArgs e)
            : base(e.Button, e.Clicks, e.X, e.Y, e.Delta)
        {
            LinkText = linkText;
        }

        public string LinkText { get; private set; }
    }

    public delegate void LinkMouseEventHandler(object sender, LinkMouseEventArgs e);

    // Multi-line rich text box that can hold hyperlink runs (AppendHyperLink); clicking one raises LinkClicked.
    public class GRichTextBox : GTextBox
    {
        readonly List<string> hyperLinks = new List<string>();

        public GRichTextBox()
            : base(new RichTextBox())
        {
            RichEditor.Multiline = true;
            RichEditor.MouseUp += RichEditor_MouseUp;
        }

        public event LinkMouseEventHandler LinkClicked;

        // Clicking inside a link selects the whole link.
        public bool AutoHyperLinkSelection { get; set; }

        // Appends the text as a link run (blue, underlined); the control holds the run as text<link> (New SMS reads a
        // picked contact back from the text as "name"<number>;<>).
        public void AppendHyperLink(string text, string link)
        {
            if (string.IsNullOrEmpty(text))
                return;
            text = text + "<" + link + ">";
            int start = RichEditor.TextLength;
            RichEditor.AppendText(text);
            RichEditor.Select(start, text.Length);
            RichEditor.SelectionColor = Color.Blue;
            RichEditor.SelectionFont = new Font(Font, FontStyle.Underline);
            RichEditor.Select(RichEditor.TextLength, 0);
            RichEditor.SelectionColor = ForeColor;
            RichEditor.SelectionFont = Font;
            hyperLinks.Add(text);
        }

        // The link run (start and length) that covers the character position, if any.
        bool FindLink(int pos, out int start, out string text)
        {
            string all = RichEditor.Text;
            foreach (string link in hyperLinks)
            {
                for (int i = all.IndexOf(link, StringComparison.Ordinal); i >= 0; i = all.IndexOf(link, i + 1, StringComparison.Ordinal))
                {
                    if (pos >= i && pos <= i + link.Length)
                    {
                        start = i;
                        text = link;
                        return true;
                    }
                }
            }
            start = -1;
            text = null;
            return false;
        }

        void RichEditor_MouseUp(object sender, MouseEventArgs e)
        {
            int pos = RichEditor.GetCharIndexFromPosition(e.Location);
            int start;
            string text;
            if (!FindLink(pos, out start, out text))
                return;
            if (AutoHyperLinkSelection && RichEditor.SelectionLength == 0)
                RichEditor.Select(start, text.Length);
            LinkClicked?.Invoke(this, new LinkMouseEventArgs(text, e));
        }
    }

    public class GMaskedTextBox : GTextEditBase
    {
        public GMaskedTextBox()
            : base(new MaskedTextBox())
        {
        }

        public string Mask
        {
            get { return ((MaskedTextBox)Editor).Mask; }
            set { ((MaskedTextBox)Editor).Mask = value; }
        }
    }
}
