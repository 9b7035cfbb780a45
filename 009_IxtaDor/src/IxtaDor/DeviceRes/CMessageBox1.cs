/*
 * Shows a fixed-size modal prompt with a bold title, a message line and an exclamation image, and
 * hands the user's answer back through DialogResult. The Sure button sets OK and the Cancel button
 * sets Cancel, each then closing the form, so callers read the outcome from ShowDialog.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace IxtaDor.DeviceRes
{
    public class CMessageBox1 : WUL.Ctrls.GHostForm
    {
        private IContainer components;
        private WUL.Ctrls.GLabel labInfo;
        private WUL.Ctrls.GImage gImage1;
        private WUL.Ctrls.GButton btnSure;
        private WUL.Ctrls.GButton btnCancel;
        private WUL.Ctrls.GLabel labTatle;

        public CMessageBox1()
        {
            InitializeComponent();
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            // The result is set before Close so that ShowDialog returns Cancel to the caller.
            DialogResult = DialogResult.Cancel;
            this.Close();
        }

        private void btnSure_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.OK;
            this.Close();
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
            this.labInfo = new WUL.Ctrls.GLabel();
            this.gImage1 = new WUL.Ctrls.GImage();
            this.btnSure = new WUL.Ctrls.GButton();
            this.btnCancel = new WUL.Ctrls.GButton();
            this.labTatle = new WUL.Ctrls.GLabel();
            ((ISupportInitialize)(this.gImage1)).BeginInit();
            this.SuspendLayout();
            // 
            // labInfo
            // 
            this.labInfo.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.labInfo.AutoHeight = true;
            this.labInfo.Font = new Font("Tahoma", 10.5F);
            this.labInfo.Location = new Point(80, 32);
            this.labInfo.Name = "labInfo";
            this.labInfo.Size = new Size(296, 34);
            this.labInfo.Text = "Please keep your phone and computer under the same wifi";
            // 
            // gImage1
            // 
            this.gImage1.Location = new Point(24, 10);
            this.gImage1.Name = "gImage1";
            this.gImage1.Size = new Size(40, 40);
            this.gImage1.SkinName = "imgExclamation";
            // 
            // btnSure
            // 
            this.btnSure.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnSure.BackgroundSkin = "Feedback_btnSubmit";
            this.btnSure.Font = new Font("Tahoma", 10.5F);
            this.btnSure.ForeColor = Color.White;
            this.btnSure.Location = new Point(288, 82);
            this.btnSure.Name = "btnSure";
            this.btnSure.Size = new Size(96, 32);
            this.btnSure.TabIndex = 8;
            this.btnSure.Text = "Sure";
            this.btnSure.Click += new EventHandler(this.btnSure_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.BackgroundSkin = "btnDateCancel";
            this.btnCancel.Font = new Font("Tahoma", 10.5F);
            this.btnCancel.Location = new Point(200, 82);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(80, 32);
            this.btnCancel.Text = "Cancel";
            this.btnCancel.Click += new EventHandler(this.btnCancel_Click);
            // 
            // labTatle
            // 
            this.labTatle.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.labTatle.AutoHeight = true;
            this.labTatle.Font = new Font("Tahoma", 10.5F, FontStyle.Bold);
            this.labTatle.Location = new Point(80, 10);
            this.labTatle.Name = "labTatle";
            this.labTatle.Size = new Size(296, 17);
            this.labTatle.TabIndex = 9;
            this.labTatle.Text = "Are you sure to delete this device?";
            // 
            // CMessageBox1
            // 
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.ClientSize = new Size(400, 130);
            this.ForeColor = Color.FromArgb(35, 35, 38);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.FullSkin = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.GControls.Add(this.labInfo);
            this.GControls.Add(this.gImage1);
            this.GControls.Add(this.btnSure);
            this.GControls.Add(this.btnCancel);
            this.GControls.Add(this.labTatle);
            this.Name = "CMessageBox1";
            this.ShowInTaskbar = false;
            this.SkinName = "FormMbox";
            this.StartPosition = FormStartPosition.CenterParent;
            ((ISupportInitialize)(this.gImage1)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
