// Stands for WUL.Ctrls.GHostForm, the UI library's form that hosts G controls, plus its dialog and message box variants.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using WUL.Forms;
using WUL.Localization;

namespace WUL.Ctrls
{
    using Control = System.Windows.Forms.Control;

    public class GHostForm : SkinForm, IGControl, IControl
    {
        readonly GControlCollection gcontrols;
        string skinName;
        bool hideTitleBar;
        bool closeBox = true;
        internal System.Threading.Thread WindowThread;

        public GHostForm()
        {
            gcontrols = new GControlCollection(this);
            SkinEnabled = true;
            ML.LanguageChanged += ML_LanguageChanged;
        }

        public event EventHandler LanguageChanged;

        // The thread the window is made on (its first message comes before Load), for SafeInvoke.
        protected override void OnHandleCreated(EventArgs e)
        {
            WindowThread = System.Threading.Thread.CurrentThread;
            base.OnHandleCreated(e);
            BeginInvoke((MethodInvoker)delegate { GDockLayout.Restack(this); });
        }

        [Browsable(false)]
        public GControlCollection GControls
        {
            get { return gcontrols; }
        }

        // A form's menu strip stands for the Mac menu bar: it takes no room from the docked controls and sits at the
        // top left of the window, in the title row; it carries out the bar's own items (Tag MacSystemMenu_*).
        protected override void OnControlAdded(ControlEventArgs e)
        {
            base.OnControlAdded(e);
            if (e.Control is MenuStrip)
            {
                e.Control.Dock = DockStyle.None;
                e.Control.Location = Point.Empty;
                foreach (ToolStripItem item in ((MenuStrip)e.Control).Items)
                    if (item is ToolStripMenuItem)
                        ((ToolStripMenuItem)item).DropDownItemClicked += MacMenu_ItemClicked;
            }
        }

        // Quit closes the window as its close box does; Hide minimizes it too (no Dock here brings a hidden program back);
        // Zoom (Bring All to Front) brings the program's open windows to the front.
        void MacMenu_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            switch (e.ClickedItem.Tag as string)
            {
                case "MacSystemMenu_Quit":
                    Close();
                    break;
                case "MacSystemMenu_Hide":
                case "MacSystemMenu_Minimize":
                    WindowState = FormWindowState.Minimized;
                    break;
                case "MacSystemMenu_Zoom":
                    foreach (Form form in Application.OpenForms)
                        if (form.Visible)
                            form.BringToFront();
                    break;
            }
        }

        // Docked children are laid out again the UI library's way (GDockLayout).
        protected override void OnLayout(LayoutEventArgs e)
        {
            base.OnLayout(e);
            GDockLayout.Dock(this);
        }

        public string SkinName
        {
            get { return skinName; }
            set { skinName = value; Invalidate(); }
        }

        bool showInTaskbar = true;

        // Form.ShowInTaskbar set on a made form remakes its window, and Mono's remade form keeps the old windows of its
        // controls, dead, among the new ones (a second nav bar under the first): the taskbar hint is a window style
        // (WS_EX_APPWINDOW), changed in place.
        public new bool ShowInTaskbar
        {
            get { return showInTaskbar; }
            set
            {
                showInTaskbar = value;
                if (IsHandleCreated)
                    UpdateStyles();
            }
        }

        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams cp = base.CreateParams;
                cp.ExStyle = showInTaskbar ? cp.ExStyle | 0x40000 : cp.ExStyle & ~0x40000;
                return cp;
            }
        }

        public bool FullSkin { get; set; }

        public bool SkinEnabled { get; set; }

        public bool SmoothScroll { get; set; }

        public bool AllowDragResize { get; set; }

        public bool HideTitleText { get; set; }

        // With the title bar hidden the window has no frame; the form draws and drags itself.
        public bool HideTitleBar
        {
            get { return hideTitleBar; }
            set
            {
                hideTitleBar = value;
                if (value)
                    FormBorderStyle = FormBorderStyle.None;
            }
        }

        public bool CloseBox
        {
            get { return closeBox; }
            set { closeBox = value; ControlBox = value; }
        }

        public Control FocusedControl
        {
            get { return ActiveControl; }
            set { ActiveControl = value; }
        }

        public bool CanInvoke
        {
            get { return IsHandleCreated && !IsDisposed && !Disposing; }
        }

        // The program's own icon (from the executable), or the form's current icon when it has none.
        public Icon GetAppIcon()
        {
            try
            {
                Icon icon = Icon.ExtractAssociatedIcon(Application.ExecutablePath);
                if (icon != null)
                    return icon;
            }
            catch (Exception)
            {
            }
            return Icon;
        }

        public object SafeInvoke(Delegate method, params object[] args)
        {
            return SafeInvoker.Invoke(this, method, args);
        }

        public void SafeInvoke(MethodInvoker method)
        {
            SafeInvoker.Invoke(this, method, null);
        }

        public void SafeBeginInvoke(Delegate method, params object[] args)
        {
            SafeInvoker.BeginInvoke(this, method, args);
        }

        public void SafeBeginInvoke(MethodInvoker method)
        {
            SafeInvoker.BeginInvoke(this, method, null);
        }

        public GControl GetControlAtPoint(Point pt)
        {
            return SafeInvoker.ControlAtPoint(this, pt);
        }

        protected override void OnLoad(EventArgs e)
        {
            OnLoadLanguage(e);
            base.OnLoad(e);
        }

        // Gives every named component its text for the active language, then raises OnLanguageChanged.
        protected virtual void OnLoadLanguage(EventArgs e)
        {
            LoadComponentLanguage(this);
            OnLanguageChanged(e);
        }

        void LoadComponentLanguage(Control parent)
        {
            foreach (Control c in parent.Controls)
            {
                if (!string.IsNullOrEmpty(c.Name))
                {
                    CustomComponentLanguageEventArgs args = new CustomComponentLanguageEventArgs(c, c.Name);
                    OnCustomComponentLanguage(args);
                    if (!string.IsNullOrEmpty(c.Text))
                        c.Text = ML.GetText(Name + "." + args.ComponentName, c.Text);
                }
                LoadComponentLanguage(c);
            }
        }

        protected virtual void OnCustomComponentLanguage(CustomComponentLanguageEventArgs e)
        {
        }

        protected virtual void OnLanguageChanged(EventArgs args)
        {
            LanguageChanged?.Invoke(this, args);
        }

        // Called after the skin folder changed: every control repaints with the new skin.
        protected virtual void OnSkinChanged()
        {
            Invalidate(true);
            PerformLayout();
        }

        protected virtual void OnShowWindow(ShowWindowEventArgs e)
        {
        }

        protected override void OnVisibleChanged(EventArgs e)
        {
            OnShowWindow(new ShowWindowEventArgs(Visible));
            base.OnVisibleChanged(e);
        }

        void ML_LanguageChanged(object sender, EventArgs e)
        {
            if (CanInvoke)
                SafeInvoke(() => OnLoadLanguage(EventArgs.Empty));
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                ML.LanguageChanged -= ML_LanguageChanged;
            base.Dispose(disposing);
        }
    }

    // GDialog, GTransForm and GMessageBox are named by alias lines only; nothing creates them.
    public class GDialog : GHostForm
    {
    }

    public class GTransForm : GHostForm
    {
    }

    public class GMessageBox : GDialog
    {
        public enum GMessageBoxButtons
        {
            OK,
            OKCancel,
            YesNo,
            YesNoCancel,
        }
    }
}
