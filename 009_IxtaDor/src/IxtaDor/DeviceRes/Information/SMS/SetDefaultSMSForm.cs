/*
 * Information dialog that asks the user to confirm on the phone that the default SMS app is set
 * back, with a checkbox to stop future prompts. Its texts are localized after InitializeComponent
 * creates the controls.
 */
using System.Drawing;
using System.Windows.Forms;
using WUL.Ctrls;
using WUL.Localization;

namespace IxtaDor.DeviceRes.Information.SMS
{
	public class SetDefaultSMSForm : BaseForm
	{
		private System.ComponentModel.IContainer components = null;
		GButton btnOK;
		GImage imgIcon;
		GLabel lbContent;
        private GCheckBox chkDontAsk;

		public SetDefaultSMSForm()
		{
			InitializeComponent();

            this.Text = ML.GetText("INF_Message", "Information");

            lbContent.Text = ML.GetText("INF_NeedRestoreSmsApp",
                 "Please confirm the pop-up window on your phone by clicking \"Yes\" to set the default SMS app back.");
            chkDontAsk.Text = ML.GetText("INF_DonnotAskAgain", "Don't ask me again");
        }

        #region Props

        /// <summary>
        /// Reads the checkbox directly, so callers read it after ShowDialog returns. OK is both the
        /// accept and the cancel button, so Enter and Escape close the dialog the same way.
        /// </summary>
        public bool DonotShowAgain { get { return chkDontAsk.Checked; } }

        #endregion

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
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
            this.btnOK = new WUL.Ctrls.GButton();
            this.imgIcon = new WUL.Ctrls.GImage();
            this.lbContent = new WUL.Ctrls.GLabel();
            this.chkDontAsk = new WUL.Ctrls.GCheckBox();
            ((System.ComponentModel.ISupportInitialize)(this.imgIcon)).BeginInit();
            this.SuspendLayout();
            // 
            // btnOK
            // 
            this.btnOK.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Location = new System.Drawing.Point(317, 85);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(90, 31);
            this.btnOK.TabIndex = 5;
            this.btnOK.Text = "OK";
            // 
            // imgIcon
            // 
            this.imgIcon.ErrorImage = null;
            this.imgIcon.InitialImage = null;
            this.imgIcon.Location = new System.Drawing.Point(12, 18);
            this.imgIcon.Margin = new System.Windows.Forms.Padding(0);
            this.imgIcon.Name = "imgIcon";
            this.imgIcon.Size = new System.Drawing.Size(50, 50);
            this.imgIcon.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.imgIcon.SkinName = "InformationIcon";
            this.imgIcon.TabIndex = 7;
            // 
            // lbContent
            // 
            this.lbContent.Location = new System.Drawing.Point(75, 18);
            this.lbContent.Margin = new System.Windows.Forms.Padding(0);
            this.lbContent.Name = "lbContent";
            this.lbContent.Size = new System.Drawing.Size(326, 50);
            this.lbContent.TabIndex = 9;
            this.lbContent.Text = "no item selected";
            // 
            // chkDontAsk
            // 
            this.chkDontAsk.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            this.chkDontAsk.AutoSize = true;
            this.chkDontAsk.ForeColor = System.Drawing.Color.Black;
            this.chkDontAsk.Location = new System.Drawing.Point(12, 91);
            this.chkDontAsk.Name = "chkDontAsk";
            this.chkDontAsk.Size = new System.Drawing.Size(117, 21);
            this.chkDontAsk.TabIndex = 10;
            this.chkDontAsk.TabStop = true;
            this.chkDontAsk.Text = "Don\'t ask again";
            // 
            // SetDefaultSMSForm
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.CancelButton = this.btnOK;
            this.ClientSize = new System.Drawing.Size(419, 126);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.GControls.Add(this.btnOK);
            this.GControls.Add(this.imgIcon);
            this.GControls.Add(this.lbContent);
            this.GControls.Add(this.chkDontAsk);
            this.KeyPreview = true;
            this.Name = "SetDefaultSMSForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "SetDefaultSMS";
            ((System.ComponentModel.ISupportInitialize)(this.imgIcon)).EndInit();
            this.ResumeLayout(false);

		}
		#endregion
	}
}
