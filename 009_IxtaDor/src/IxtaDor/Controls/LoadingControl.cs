/*
 * Shows a loading page in one of two styles: a progress ring with a "Loading n" label, or a
 * waiting image. Callers push progress through ProgressPercentage, which stores the value and,
 * once the window handle exists, formats it into the label template and copies it to the bar. On
 * load, the percentage resets to zero and the bar's skin is chosen from the connected device's
 * platform. A language change rewrites the label, both through the LanguageChanged handler and
 * through the OnLanguageChanged override.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using WUL.TaskManager;
using WUL.Ctrls;
using WUL.Utilities;

namespace IxtaDor.Controls
{
    public class LoadingControl : BasePage
    {
        /// <summary>
        /// Holds the last accepted percentage, so the label can be reformatted when the template or
        /// the language changes.
        /// </summary>
        private int progressPercentage;
        /// <summary>
        /// Holds the format template. Its {0} placeholder receives the percentage.
        /// </summary>
        private string savelabLoadingText;
        private ProgressType progressType;
        private IGControlContainer parent;
        private IContainer components;
        private GPanel pWait;
        private GLabel labLoading;
        private GProgressBar pbProgress;
        private GImage imgProgress;
        private GImage gImage1;

        public LoadingControl()
        {
            InitializeComponent();
            Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            savelabLoadingText = WUL.Localization.ML.GetText("INF_Loading", "Loading {0}");
            progressType = ProgressType.AccurateProgress;

        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Stays null when the host is not an IGControlContainer.
            parent = this.Parent as IGControlContainer;
            progressPercentage = 0;
            // Shows the label on every load, whatever ProgressStyle was set before.
            labLoading.Visible = true;

        }

        private void LoadingControl_LanguageChanged(object sender, EventArgs e)
        {
            // Reformats the current template with the stored percentage. A value stored before the
            // handle existed first reaches the label here.
            labLoading.Text = string.Format(savelabLoadingText, progressPercentage);
  
        }

        [Browsable(false)]
        public int ProgressPercentage
        {
            get { return progressPercentage; }
            set
            {
                // Values above ProgressMaximum are dropped and the old value is kept. With a
                // maximum of 100, setting 150 changes nothing. Values at or below the maximum,
                // including negative ones, are accepted.
                if (value <= ProgressMaximum)
                {
                    progressPercentage = value;

                    // Before the handle exists, the value is only stored, and neither the label
                    // nor the bar changes.
                    if (IsHandleCreated)
                    {
                          labLoading.Text = string.Format(savelabLoadingText, value);
                        pbProgress.Value = value;
                    }
                }
            }
        }

        [Browsable(false)]
        public int ProgressMaximum
        {
            get { return pbProgress.Maximum; }
            set { pbProgress.Maximum = value; }
        }

        public ProgressType ProgressStyle
        {
            get { return progressType; }
            set
            {
                progressType = value;
                // AccurateProgress shows the bar and the label, and Waitting shows only the image.
                pbProgress.Visible = progressType == ProgressType.AccurateProgress;
                labLoading.Visible = progressType == ProgressType.AccurateProgress;
                imgProgress.Visible = progressType == ProgressType.Waitting;
            }
        }

        public string SavelabLoadingText
        {
            get
            {
                return savelabLoadingText;
            }
            set
            {
                savelabLoadingText = value;
                 // Applies the new template at once with the stored percentage, without the handle
                 // check that ProgressPercentage uses.
                 labLoading.Text = string.Format(savelabLoadingText, progressPercentage);

            }
        }

        private void LoadingControl_Load(object sender, EventArgs e)
        {
            progressPercentage = 0;
            SetProgressBarSkin();

        }

        public void SetProgressBarSkin()
        {
            // With no device, the bar keeps its designer skin name, which is empty.
            if (device == null) return;
            // Android devices get the Android skin, and every other platform gets the iOS skin.
            if (device.Connection.DeviceInfo.OSPlatform == ZALRELIN.Device.MobilePlatformID.Android)
            {
                this.pbProgress.SkinName = "AndroidProgressBar";

            }
            else
            {
                this.pbProgress.SkinName = "IOSLoadProgressBar";

            }
        }
        protected override void OnLanguageChanged(EventArgs args)
        {
            base.OnLanguageChanged(args);
            // Writes freshly localised text with 0 rather than the stored percentage, after the
            // base handling has run.
            this.labLoading.Text = string.Format(WUL.Localization.ML.GetText("INF_Loading", "Loading {0}%"), 0);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.pWait = new GPanel();
            this.labLoading = new GLabel();
            this.pbProgress = new GProgressBar();
            this.imgProgress = new GImage();
            this.gImage1 = new GImage();
            this.pWait.SuspendLayout();
            ((ISupportInitialize)(this.imgProgress)).BeginInit();
            ((ISupportInitialize)(this.gImage1)).BeginInit();
            this.SuspendLayout();
            // 
            // pWait
            // 
            this.pWait.Anchor = AnchorStyles.None;
            this.pWait.GControls.Add(this.labLoading);
            this.pWait.GControls.Add(this.pbProgress);
            this.pWait.GControls.Add(this.imgProgress);
            this.pWait.GControls.Add(this.gImage1);
            this.pWait.Location = new Point(287, 25);
            this.pWait.Name = "pWait";
            this.pWait.Size = new Size(534, 444);
            // 
            // labLoading
            // 
            this.labLoading.AutoHeight = true;
            this.labLoading.AutoSize = true;
            this.labLoading.Font = new Font("Tahoma", 15F);
            this.labLoading.Location = new Point(2, 329);
            this.labLoading.Name = "labLoading";
            this.labLoading.Size = new Size(528, 24);
            this.labLoading.Text = "Loading {0}%";
            this.labLoading.TextAlign = ContentAlignment.TopCenter;
            this.labLoading.Visible = false;
            // 
            // pbProgress
            // 
            this.pbProgress.Location = new Point(192, 173);
            this.pbProgress.Name = "pbProgress";
            this.pbProgress.Rotation = 270D;
            this.pbProgress.ShowPercent = false;
            this.pbProgress.Size = new Size(150, 150);
            this.pbProgress.SkinName = "";
            this.pbProgress.TabStop = false;
            this.pbProgress.Visible = false;
            // 
            // imgProgress
            // 
            this.imgProgress.Location = new Point(229, 184);
            this.imgProgress.Name = "imgProgress";
            this.imgProgress.Size = new Size(76, 76);
            this.imgProgress.Visible = false;
            // 
            // gImage1
            // 
            this.gImage1.Location = new Point(217, 122);
            this.gImage1.Name = "gImage1";
            this.gImage1.Size = new Size(100, 200);
            this.gImage1.SkinName = "LoadingDeviceDataAnimate";
            // 
            // LoadingControl
            // 
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.BackColor = Color.White;
            this.GControls.Add(this.pWait);
            this.Name = "LoadingControl";
            this.Size = new Size(1130, 543);
            this.Load += new EventHandler(this.LoadingControl_Load);
            this.LanguageChanged += new EventHandler(this.LoadingControl_LanguageChanged);
            this.pWait.ResumeLayout(false);
            this.pWait.PerformLayout();
            ((ISupportInitialize)(this.imgProgress)).EndInit();
            ((ISupportInitialize)(this.gImage1)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
