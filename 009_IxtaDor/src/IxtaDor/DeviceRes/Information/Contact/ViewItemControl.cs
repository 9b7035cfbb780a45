/*
 * Shows one contact detail row: a bold caption, a value and a small action button whose role
 * depends on the EditorType. Phone rows send an SMS through a modal SendSmsForm, except on iOS
 * where the button is hidden; email rows open the system mail handler with a mailto link. Other
 * types hide the button and widen the value into its space. The device and contact are kept only
 * for the SMS dialog and the recipient name.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using ZALRELIN.Device;
using WUL.Ctrls;
using WUL.Localization;
using IxtaDor.DeviceRes.Information.SMS;

namespace IxtaDor.DeviceRes.Information.Contact
{
    public class ViewItemControl : GUserControl
    {
        private EditorType itemType;
        private IContact contact;
        private IMobileDevice device;

        private System.ComponentModel.IContainer components;
        private GLabel labName;
        private GButton btnSend;
        private GLabel labValue;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="typeName"></param>
        /// <param name="strValue"></param>
        public ViewItemControl(string typeName, string strValue, IMobileDevice device, IContact contact, EditorType itemType)
        {
            InitializeComponent();

            labName.Text = typeName;
            // The caption gets a tooltip only when its measured text is wider than the label,
            // since the label cuts overflow with an ellipsis.
            int width = TextRenderer.MeasureText(labName.Text, labName.Font).Width;
            labName.ToolTip = width > labName.Width ? labName.Text : string.Empty;
            labValue.Text = strValue;
            this.itemType = itemType;
            this.contact = contact;
            this.device = device;

            // The skin is cleared first, so any type that sets none shows no button image.
            this.btnSend.BackgroundSkin = string.Empty;
            if (itemType == EditorType.PhoneNumber)
            {
                if (MainForm.CurrentIsIOS)
                {
                    // The early return is harmless, because every field has already been assigned
                    // by this point.
                    this.btnSend.Hide();
                    return;
                }
                this.btnSend.BackgroundSkin = "BtnSendSMS";
                this.btnSend.ToolTip = ML.GetText("INF_SendMessage", "Send message");
            }
            else if (itemType == EditorType.Email)
            {
                this.btnSend.BackgroundSkin = "BtnSendEmail";
                this.btnSend.ToolTip = ML.GetText("INF_SendEmail", "Send email");
            }
            else if (itemType == EditorType.IM)
            {
                // Only a caption of exactly "-1" is replaced; for IM the button stays visible with
                // no skin.
                if (labName.Text == "-1")
                {
                    labName.Text = "Instant Message";
                }
            }
            else
            {
                // The value label takes 20 more pixels, from 163 to 183, reaching into the space
                // of the hidden button.
                this.labValue.Width += 20;
                this.btnSend.Hide();
            }
        }

        private void btnSend_Click(object sender, EventArgs e)
        {
            // Only phone and email rows act on a click; IM clicks do nothing.
            if (itemType == EditorType.PhoneNumber)
            {
                SendSMS();
            }
            else if (itemType == EditorType.Email)
            {
                SendEmail();
            }
        }

        /// <summary>
        /// send SMS
        /// </summary>
        private void SendSMS()
        {
            try
            {
                List<NumberMap> numberToSHowList = new List<NumberMap>();
                // The recipient name is given plus family name, trimmed, so "Ann" with an empty
                // family name gives "Ann".
                NumberMap numberMap = new NumberMap((this.contact.GivenName + " " + this.contact.FamilyName).Trim(), string.Empty,
                                                    this.labValue.Text.Trim());
                numberToSHowList.Add(numberMap);
                // The dialog is modal, owned by this control, and disposed when it closes.
                using (SMS.SendSmsForm sendSmsForm = new SMS.SendSmsForm(this.device))
                {
                    sendSmsForm.Init(this.device.ContactManager.Contacts, numberToSHowList, string.Empty);
                    sendSmsForm.ShowDialog(this);
                }
            }
            catch (Exception err)
            {
                // Failures while opening the SMS form are traced and not shown to the user.
                Trace.WriteLine("Send message error: " + err.Message);
            }
        }

        /// <summary>
        /// send email
        /// </summary>
        private void SendEmail()
        {
            try
            {
                // Starting a mailto URI hands it to the registered mail handler; if that fails a
                // warning is shown instead.
                Process.Start("mailto: " + labValue.Text);
            }
            catch
            {
                MsgBox.ShowWarn(ML.GetText("INF_EmailError", "No E-mail software related."));
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }

            base.Dispose(disposing);
        }

        #region Component generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.labName = new WUL.Ctrls.GLabel();
            this.btnSend = new WUL.Ctrls.GButton();
            this.labValue = new WUL.Ctrls.GLabel();
            this.SuspendLayout();
            // 
            // labName
            // 
            this.labName.AutoEllipsis = true;
            this.labName.AutoHeight = true;
            this.labName.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labName.Location = new System.Drawing.Point(0, 8);
            this.labName.Name = "labName";
            this.labName.Size = new System.Drawing.Size(76, 13);
            this.labName.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.labName.WordWrap = false;
            // 
            // btnSend
            // 
            this.btnSend.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnSend.BackgroundSkin = "BtnSendSMS";
            this.btnSend.Location = new System.Drawing.Point(244, 6);
            this.btnSend.Name = "btnSend";
            this.btnSend.ShadowColor = System.Drawing.Color.Empty;
            this.btnSend.Size = new System.Drawing.Size(15, 15);
            this.btnSend.UseSysBackground = false;
            this.btnSend.Click += new System.EventHandler(this.btnSend_Click);
            // 
            // labValue
            // 
            this.labValue.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.labValue.AutoEllipsis = true;
            this.labValue.AutoHeight = true;
            this.labValue.Location = new System.Drawing.Point(76, 8);
            this.labValue.Name = "labValue";
            this.labValue.Size = new System.Drawing.Size(163, 13);
            this.labValue.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.labValue.WordWrap = false;
            // 
            // ViewItemControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.GControls.Add(this.labValue);
            this.GControls.Add(this.labName);
            this.GControls.Add(this.btnSend);
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = "ViewItemControl";
            this.Size = new System.Drawing.Size(266, 28);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
