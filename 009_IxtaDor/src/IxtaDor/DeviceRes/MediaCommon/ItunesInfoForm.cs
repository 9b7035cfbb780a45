/*
 * Modal dialog asking the user to make sure iTunes is installed. It has a link that opens the
 * iTunes download page through Global.OpenNewUrl and an OK button that closes it with
 * DialogResult.OK.
 */
using System;
using WUL.Ctrls;
namespace IxtaDor.DeviceRes.MediaCommon
{
    public class ItunesInfoForm : BaseForm
    {
        private System.ComponentModel.IContainer components;
        private GLabel lbInformation;
        private GButton btnOk;
        private GLinkLabel lbItunes;
        /// <summary>
        /// Returns true only when the dialog ends through OK; closing it any other way gives false,
        /// and the form is disposed before returning.
        /// </summary>
        public static bool ShowItunesInfo(System.Windows.Forms.IWin32Window owner)
        {
            using (ItunesInfoForm form = new ItunesInfoForm())
            {
                return form.ShowDialog(owner) == System.Windows.Forms.DialogResult.OK;
            }
        }
        public ItunesInfoForm()
        {
            InitializeComponent();
        }

        private void lbItunes_LinkClicked(object sender, WUL.Ctrls.GLinkLabelLinkClickedEventArgs e)
        {
            Global.OpenNewUrl(JumpType.DownloadiTunes, false);
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            this.DialogResult = System.Windows.Forms.DialogResult.OK;
        }

        #region Component Designer generated code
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
            this.lbInformation = new WUL.Ctrls.GLabel();
            this.btnOk = new WUL.Ctrls.GButton();
            this.lbItunes = new WUL.Ctrls.GLinkLabel();
            this.SuspendLayout();
            // 
            // lbInformation
            // 
            this.lbInformation.Location = new System.Drawing.Point(22, 12);
            this.lbInformation.Name = "lbInformation";
            this.lbInformation.Size = new System.Drawing.Size(369, 40);
            this.lbInformation.Text = "Please make sure you have installed iTunes on this computer.";
            // 
            // btnOk
            // 
            this.btnOk.Location = new System.Drawing.Point(316, 56);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(75, 31);
            this.btnOk.Text = "OK";
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // lbItunes
            // 
            this.lbItunes.AutoSize = true;
            this.lbItunes.Location = new System.Drawing.Point(22, 67);
            this.lbItunes.Name = "lbItunes";
            this.lbItunes.Size = new System.Drawing.Size(105, 14);
            this.lbItunes.TabStop = true;
            this.lbItunes.Text = "DownLoad iTunes";
            this.lbItunes.LinkClicked += new WUL.Ctrls.GLinkLabelLinkClickedEventHandler(this.lbItunes_LinkClicked);
            // 
            // ItunesInfoForm
            // 
            this.AcceptButton = this.btnOk;
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(403, 99);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.GControls.Add(this.btnOk);
            this.GControls.Add(this.lbInformation);
            this.GControls.Add(this.lbItunes);
            this.Name = "ItunesInfoForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Import iTunes Playlist";
            this.ResumeLayout(false);
        }
        #endregion
    }
}
