/*
 * A fixed-size dialog that introduces the similar-photo filter. It sends one tracking event when
 * it is constructed and another when the user clicks "Got it", which also closes it.
 */
using System;
using System.Linq;
using WUL.Ctrls;
using WUL.Localization;
using IxtaDor.Util;

namespace IxtaDor.DeviceRes.Photo
{
    public class SimilarGuideForm : GHostForm
    {
        System.ComponentModel.IContainer components = null;

        GImage imgGuide;
        GButton btnOK;
        GLabel labText;
        
        public SimilarGuideForm()
        {
            InitializeComponent();
            // Runs after InitializeComponent, so the popup event is sent each time a form is
            // built.
            Init();
        }
        void Init()
        {
            SensorsHelper.TrackerEvent("FM_Photos_SPUG_Popup");
        }
        private void btnOK_Click(object sender, EventArgs e)
        {
            SensorsHelper.TrackerEvent("FM_Photos_SPUG_Click_Gotit");
            Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.imgGuide = new WUL.Ctrls.GImage();
            this.btnOK = new WUL.Ctrls.GButton();
            this.labText = new WUL.Ctrls.GLabel();
            ((System.ComponentModel.ISupportInitialize)(this.imgGuide)).BeginInit();
            this.SuspendLayout();
            // 
            // imgGuide
            // 
            this.imgGuide.Location = new System.Drawing.Point(24, 24);
            this.imgGuide.Name = "imgGuide";
            this.imgGuide.Size = new System.Drawing.Size(80, 80);
            this.imgGuide.SkinName = "imgSimilarGuide";
            // 
            // labText
            // 
            this.labText.AutoHeight = true;
            this.labText.AutoSize = true;
            this.labText.MaximumSize = new System.Drawing.Size(264, 0);
            this.labText.MinimumSize = new System.Drawing.Size(264, 0);
            this.labText.Name = "labText";
            this.labText.Size = new System.Drawing.Size(264, 56);
            this.labText.Font = new System.Drawing.Font("Tahoma", 9F);
            this.labText.Location = new System.Drawing.Point(120, 24);
            this.labText.Text = "Want to get rid of unnecessary pictures piling up on your phone? Check out our new feature, filter & delete similar photos from your phone!";
            // 
            // btnOK
            // 
            this.btnOK.BackgroundSkin = "Feedback_btnSubmit";
            this.btnOK.Font = new System.Drawing.Font("Tahoma", 10.5F);
            this.btnOK.ForeColor = System.Drawing.Color.White;
            this.btnOK.Location = new System.Drawing.Point(265, 98);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(96, 32);
            this.btnOK.Text = "Got it";
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // SimilarGuideForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(400, 144);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.FullSkin = true;
            this.GControls.Add(this.imgGuide);
            this.GControls.Add(this.btnOK);
            this.GControls.Add(this.labText);
            this.Name = "SimilarGuideForm";
            this.ShowInTaskbar = false;
            this.SkinName = "SimiarGuideForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            ((System.ComponentModel.ISupportInitialize)(this.imgGuide)).EndInit();
            this.ResumeLayout(false);
        }
    }
    
}
