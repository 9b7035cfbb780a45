// Stands for WUL.Forms.SkinForm, the UI library's skinned form base: global text rendering and window transition settings.
using System;
using System.Drawing.Text;
using System.Windows.Forms;

namespace WUL.Forms
{
    public enum WindowAnimateType
    {
        None,
        FadeInOut,
    }

    // How a window appears or goes away.
    public class WindowTransition
    {
        public WindowAnimateType AnimateType { get; set; }
    }

    public class ShowWindowEventArgs : EventArgs
    {
        public ShowWindowEventArgs(bool show)
        {
            Show = show;
        }

        public bool Show { get; private set; }
    }

    public class SkinForm : Form
    {
        static readonly WindowTransition defaultTransition = new WindowTransition();
        static TextRenderingHint defaultTextRenderingHint = TextRenderingHint.SystemDefault;

        readonly WindowTransition appearTransition = new WindowTransition();
        readonly WindowTransition exitTransition = new WindowTransition();
        Timer fadeTimer;

        public SkinForm()
        {
            appearTransition.AnimateType = defaultTransition.AnimateType;
            exitTransition.AnimateType = defaultTransition.AnimateType;
            TextRenderingHint = defaultTextRenderingHint;
        }

        // Copied into every form created afterwards.
        public static WindowTransition DefaultTransition
        {
            get { return defaultTransition; }
        }

        public static TextRenderingHint DefaultTextRenderingHint
        {
            get { return defaultTextRenderingHint; }
            set { defaultTextRenderingHint = value; }
        }

        public WindowTransition AppearTransition
        {
            get { return appearTransition; }
        }

        public WindowTransition ExitTransition
        {
            get { return exitTransition; }
        }

        public TextRenderingHint TextRenderingHint { get; set; }

        public void ClearAllTransitions()
        {
            appearTransition.AnimateType = WindowAnimateType.None;
            exitTransition.AnimateType = WindowAnimateType.None;
        }

        protected override void OnLoad(EventArgs e)
        {
            if (appearTransition.AnimateType == WindowAnimateType.FadeInOut && !DesignMode)
            {
                Opacity = 0;
                fadeTimer = new Timer();
                fadeTimer.Interval = 20;
                fadeTimer.Tick += FadeTimer_Tick;
                fadeTimer.Start();
            }
            base.OnLoad(e);
        }

        void FadeTimer_Tick(object sender, EventArgs e)
        {
            if (Opacity < 1.0)
                Opacity = Math.Min(1.0, Opacity + 0.2);
            if (Opacity >= 1.0)
            {
                fadeTimer.Stop();
                fadeTimer.Dispose();
                fadeTimer = null;
            }
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            if (exitTransition.AnimateType == WindowAnimateType.FadeInOut && Visible)
            {
                for (double o = Opacity; o > 0; o -= 0.25)
                {
                    Opacity = Math.Max(0, o);
                    Update();
                    System.Threading.Thread.Sleep(15);
                }
            }
            base.OnFormClosed(e);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && fadeTimer != null)
            {
                fadeTimer.Dispose();
                fadeTimer = null;
            }
            base.Dispose(disposing);
        }
    }
}
