// Stands for WUL.Ctrls.GCheckBox and GRadioButton, the UI library's self-drawn check box and radio button.
using System;
using System.Drawing;
using System.Windows.Forms;
using WUL.Engine;
using WUL.Forms;

namespace WUL.Ctrls
{
    using Control = System.Windows.Forms.Control;
    using CheckBoxState = System.Windows.Forms.VisualStyles.CheckBoxState;
    using RadioButtonState = System.Windows.Forms.VisualStyles.RadioButtonState;

    public class CheckStateChangedEventArgs : EventArgs
    {
        public CheckStateChangedEventArgs(CheckState newState)
        {
            NewState = newState;
        }

        public CheckState NewState { get; private set; }
    }

    public delegate void CheckStateChangedEventHandler(object sender, CheckStateChangedEventArgs e);

    public class GCheckBox : GControl
    {
        CheckState checkState = CheckState.Unchecked;
        ContentAlignment contentLayout = ContentAlignment.MiddleLeft;

        public GCheckBox()
        {
            SetStyle(ControlStyles.Selectable | ControlStyles.StandardClick, true);
            SetStyle(ControlStyles.StandardDoubleClick, false);
            Spacing = 4;
        }

        public event EventHandler CheckedChanged;
        public event CheckStateChangedEventHandler CheckStateChanged;

        public bool Checked
        {
            get { return checkState != CheckState.Unchecked; }
            set { CheckState = value ? CheckState.Checked : CheckState.Unchecked; }
        }

        public CheckState CheckState
        {
            get { return checkState; }
            set
            {
                if (checkState == value)
                    return;
                bool wasChecked = Checked;
                checkState = value;
                Invalidate();
                if (wasChecked != Checked)
                    OnCheckedChanged(EventArgs.Empty);
                OnCheckStateChanged(new CheckStateChangedEventArgs(value));
            }
        }

        // Position of the item in its owner's group (-1: none).
        public int ItemIndexInGroup { get; set; } = -1;

        public ContentAlignment ContentLayout
        {
            get { return contentLayout; }
            set { contentLayout = value; Invalidate(); }
        }

        public int Spacing { get; set; }

        public bool WordWrap { get; set; }

        protected virtual void OnCheckedChanged(EventArgs e)
        {
            CheckedChanged?.Invoke(this, e);
        }

        protected virtual void OnCheckStateChanged(CheckStateChangedEventArgs e)
        {
            CheckStateChanged?.Invoke(this, e);
        }

        protected override void OnClick(EventArgs e)
        {
            Toggle();
            base.OnClick(e);
        }

        protected virtual void Toggle()
        {
            Checked = !Checked;
        }

        // The box takes no double-clicks: a quick second press is a press (as on Windows). Mono sends it as a
        // double-click press, also after a press on another control, and then drops its click (the tick was lost).
        protected override void WndProc(ref Message m)
        {
            if (m.Msg == 0x203)   // WM_LBUTTONDBLCLK
                m.Msg = 0x201;    // WM_LBUTTONDOWN
            base.WndProc(ref m);
        }

        protected override void OnKeyUp(KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Space)
                OnClick(EventArgs.Empty);
            base.OnKeyUp(e);
        }

        public override Size GetPreferredSize(Size proposedSize)
        {
            Size text = TextRenderer.MeasureText(Text ?? "", Font);
            Size mark = new Size(13, 13);
            return new Size(mark.Width + Spacing + text.Width + Padding.Horizontal, Math.Max(mark.Height, text.Height) + Padding.Vertical);
        }

        protected virtual void DrawMark(System.Drawing.Graphics g, Point at)
        {
            CheckBoxState state;
            if (checkState == CheckState.Checked)
                state = Enabled ? CheckBoxState.CheckedNormal : CheckBoxState.CheckedDisabled;
            else if (checkState == CheckState.Indeterminate)
                state = Enabled ? CheckBoxState.MixedNormal : CheckBoxState.MixedDisabled;
            else
                state = Enabled ? CheckBoxState.UncheckedNormal : CheckBoxState.UncheckedDisabled;
            CheckBoxRenderer.DrawCheckBox(g, at, state);
        }

        // The mark (skin image with state index 0/1/2, else the system mark), then the text after it.
        protected override void OnPaintText(SkinPaintEventArgs e)
        {
            Rectangle area = new Rectangle(Padding.Left, Padding.Top, Width - Padding.Horizontal, Height - Padding.Vertical);
            Size mark = new Size(13, 13);
            Image skin = SkinEngine.GetImage(string.IsNullOrEmpty(SkinName) ? null : SkinName + "(" + (int)checkState + ")");
            if (skin != null)
                mark = skin.Size;
            Point at = new Point(area.X, area.Y + (area.Height - mark.Height) / 2);
            if (skin != null)
                e.Graphics.DrawImage(skin, new Rectangle(at, mark));
            else
                DrawMark(e.Graphics, at);
            Rectangle text = new Rectangle(area.X + mark.Width + Spacing, area.Y, Math.Max(0, area.Width - mark.Width - Spacing), area.Height);
            SkinText.Draw(e.Graphics, Text, Font, text, Enabled ? ForeColor : SystemColors.GrayText, Color.Empty, SkinText.Flags(contentLayout, WordWrap, false));
        }
    }

    // Checking one radio button unchecks the other radio buttons under the same parent; a click only checks.
    public class GRadioButton : GCheckBox
    {
        protected override void Toggle()
        {
            Checked = true;
        }

        protected override void OnCheckedChanged(EventArgs e)
        {
            if (Checked && Parent != null)
            {
                foreach (Control c in Parent.Controls)
                {
                    GRadioButton other = c as GRadioButton;
                    if (other != null && other != this)
                        other.Checked = false;
                }
            }
            base.OnCheckedChanged(e);
        }

        protected override void DrawMark(System.Drawing.Graphics g, Point at)
        {
            RadioButtonRenderer.DrawRadioButton(g, at, Checked
                ? (Enabled ? RadioButtonState.CheckedNormal : RadioButtonState.CheckedDisabled)
                : (Enabled ? RadioButtonState.UncheckedNormal : RadioButtonState.UncheckedDisabled));
        }
    }

    public class GRadioBox : GRadioButton
    {
    }
}
