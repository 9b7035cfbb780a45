/*
 * Shows a borderless hint just below a given control, shifted to the left, and closes it after
 * five seconds or as soon as it loses focus. The constructor converts the control's position into
 * form coordinates with LocationOnClient. The Load handler then starts the timer, and either a
 * timer tick or a loss of focus closes the form.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using WUL.Ctrls;

namespace IxtaDor.DeviceRes.Collaborat
{
    public partial class MutePopupForm : GHostForm
    {
        private Timer time;

        public MutePopupForm(GControl parent)
        {
            InitializeComponent();
            Point loc = this.LocationOnClient(parent);
            // The popup's left edge sits Global.Adjust(240) pixels left of the control, and its
            // top sits at the control's bottom edge.
            this.Location = new Point(loc.X - Global.Adjust(120 * 2), loc.Y + parent.Size.Height);
        }

        /// <summary>
        /// get point according to the.parent
        /// </summary> 
        private Point LocationOnClient(GControl c)
        {
            // Adds up the locations of the control and each GControl ancestor, then adds the
            // hosting GHostForm's location; for example, a control at (10,5) in a panel at (20,30)
            // on a form at (100,200) gives (130,235).
            Point pt = new Point(0, 0);
            while (true)
            {
                pt.Offset(c.Location);
                if (c.Parent is GControl)
                {
                    c = c.Parent as GControl;
                    continue;
                }
                if (c.Parent is GHostForm)
                {
                    pt.Offset((c.Parent as GHostForm).Location);
                    break;
                }
            }
            return pt;
        }

        protected override void OnLostFocus(EventArgs e)
        {
            base.OnLostFocus(e);
            // The timer is stopped before closing; it is still null if focus is lost before Load
            // has run.
            if (!this.Focused)
            {
                if (time != null)
                    time.Stop();
                this.Close();
            }
        }

        /// <summary>
        /// load
        /// </summary> 
        private void InfoPopupForm_Load(object sender, EventArgs e)
        {
            time = new Timer();
            // The interval is in milliseconds, so the popup closes itself five seconds after
            // loading.
            time.Interval = 5000;
            time.Tick += Time_Tick;
            time.Start();
        }

        private void Time_Tick(object sender, EventArgs e)
        {
            SafeInvoke(new System.Windows.Forms.MethodInvoker(() =>
            {
                // The check skips Close when a loss of focus has already closed and disposed the
                // form.
                if (this != null && !this.IsDisposed)
                    this.Close();
            }));
        }

        protected override void OnLanguageChanged(EventArgs args)
        {
            base.OnLanguageChanged(args);
        } 

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.labText = new WUL.Ctrls.GLabel();
            this.SuspendLayout();
            // 
            // labText
            // 
            this.labText.AutoSize = true;
            this.labText.Dock = DockStyle.Fill;
            this.labText.Font = new Font("Tahoma", 9F);
            this.labText.ForeColor = Color.FromArgb(100, 100, 110);
            this.labText.Location = new System.Drawing.Point(0, 0);
            this.labText.Name = "labText";
            this.labText.Padding = new System.Windows.Forms.Padding(12, 16, 12, 16);
            this.labText.Size = new Size(284, 81);
            this.labText.Text = "Blocked apps can be reopened from the blacklist here";
            this.labText.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // MutePopupForm
            // 
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.ClientSize = new Size(284, 81);
            this.FormBorderStyle = FormBorderStyle.None;
            this.GControls.Add(this.labText);
            this.Name = "MutePopupForm";
            this.ShowInTaskbar = false;
            this.SkinName = "MutePopupForm";
            this.StartPosition = FormStartPosition.Manual;
            this.Text = "MutePopupForm";
            this.Load += new EventHandler(this.InfoPopupForm_Load);
            this.ResumeLayout(false);

        }

        #endregion

        #region 控件

        /// <summary>
        /// Disposed in Dispose when present; InitializeComponent never assigns it, so it stays
        /// null.
        /// </summary>
        System.ComponentModel.IContainer components;
        private GLabel labText;
        #endregion
    }

}
