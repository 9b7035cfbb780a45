/*
 * Shows a single-button modal notice with an exclamation image, whose message can be replaced at
 * construction; its OK button sets DialogResult.OK and closes the form.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace IxtaDor.DeviceRes
{
    public class CMessageBox2 : WUL.Ctrls.GHostForm
    {
        private IContainer components;
        private WUL.Ctrls.GLabel labInfo;
        private WUL.Ctrls.GImage gImage1;
        private WUL.Ctrls.GButton btnOk;

        public CMessageBox2(string text="")
        {
            InitializeComponent();
            // An empty string keeps the designer's default message, and any other value replaces
            // it.
            if (text != "")
            {
                this.labInfo.Text = text;
            }
        }

        private void btnOk_Click(object sender, EventArgs e)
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
            this.btnOk = new WUL.Ctrls.GButton();
            this.gImage1 = new WUL.Ctrls.GImage();
            ((ISupportInitialize)(this.gImage1)).BeginInit();
            this.SuspendLayout();
            // 
            // labInfo
            // 
            this.labInfo.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.labInfo.AutoHeight = true;
            this.labInfo.Font = new Font("Tahoma", 10.5F);
            this.labInfo.Location = new Point(80, 10);
            this.labInfo.Name = "labInfo";
            this.labInfo.Size = new Size(296, 34);
            this.labInfo.Text = "Please keep your phone and computer under the same wifi";
            // 
            // btnOk
            // 
            this.btnOk.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnOk.BackgroundSkin = "Feedback_btnSubmit";
            this.btnOk.Font = new Font("Tahoma", 10.5F);
            this.btnOk.ForeColor = Color.White;
            this.btnOk.Location = new Point(288, 82);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new Size(96, 32);
            this.btnOk.TabIndex = 8;
            this.btnOk.Text = "OK";
            this.btnOk.Click += new EventHandler(this.btnOk_Click);
            // 
            // gImage1
            // 
            this.gImage1.Location = new Point(24, 10);
            this.gImage1.Name = "gImage1";
            this.gImage1.Size = new Size(40, 40);
            this.gImage1.SkinName = "imgExclamation";
            // 
            // CMessageBox2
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
            this.GControls.Add(this.btnOk);
            this.Name = "CMessageBox2";
            this.ShowInTaskbar = false;
            this.SkinName = "FormMbox";
            this.StartPosition = FormStartPosition.CenterParent;
            ((ISupportInitialize)(this.gImage1)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
