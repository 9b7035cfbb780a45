// Stands for the USB-debugging guide page of the maker's guide library (Syromex.DraveBex.USBDebugGuide): plain text steps, a help link and a Next button.
using System;
using System.Drawing;
using System.Windows.Forms;
using WUL.Ctrls;
using WUL.Localization;

namespace Syromex.DraveBex.USBDebugGuide
{
    public class USBDebugMainPage : GUserControl
    {
        private readonly GLabel lblTitle = new GLabel();
        private readonly GLabel lblSteps = new GLabel();
        private readonly GLinkLabel lklConnectFailed = new GLinkLabel();
        private readonly GButton btnNext = new GButton();

        public USBDebugMainPage(string manufacturer)
        {
            lblTitle.Text = ML.GetText("INF_USBDebug_Title", "Please enable USB debugging on your device");
            lblTitle.Location = new Point(40, 40);
            lblTitle.Size = new Size(800, 30);
            lblSteps.Text = string.Format(ML.GetText("INF_USBDebug_Steps",
                "On your {0} device: open Settings > About phone and tap \"Build number\" 7 times, then open Settings > Developer options and turn on \"USB debugging\"."),
                string.IsNullOrEmpty(manufacturer) ? "Android" : manufacturer);
            lblSteps.Location = new Point(40, 80);
            lblSteps.Size = new Size(800, 80);
            lblSteps.WordWrap = true;
            lklConnectFailed.Text = ML.GetText("INF_USBDebug_ConnectFailed", "Still can't connect?");
            lklConnectFailed.Location = new Point(40, 170);
            lklConnectFailed.Size = new Size(300, 24);
            lklConnectFailed.Click += (s, e) => ConnectFailedClick?.Invoke(this, e);
            btnNext.Text = ML.GetText("INF_Next", "Next");
            btnNext.Location = new Point(40, 210);
            btnNext.Size = new Size(120, 32);
            GControls.Add(lblTitle);
            GControls.Add(lblSteps);
            GControls.Add(lklConnectFailed);
            GControls.Add(btnNext);
        }

        public event EventHandler ConnectFailedClick;

        public bool NextButtonVisible
        {
            get { return btnNext.Visible; }
            set { btnNext.Visible = value; }
        }
    }
}
