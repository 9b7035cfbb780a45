/*
 * Shows a contact note as a caption and a value label, with a bold caption and no tooltip on the
 * value. The caption and value are fixed at construction, and the value label grows in height to
 * fit its text.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using ZALRELIN.Device;
using WUL.Ctrls;
using WUL.Localization;
using IxtaDor.DeviceRes.Information.SMS;

namespace IxtaDor.DeviceRes.Information.Contact
{
    public class NoteViewItemControl : GUserControl
    {
        private System.ComponentModel.IContainer components;
        private GLabel labName;
        private GLabel labValue;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="strType"></param>
        /// <param name="strValue"></param>
        public NoteViewItemControl(string strType, string strValue)
        {
            InitializeComponent();
            labName.Text = strType;
            labValue.Text = strValue;
            // Every tooltip request on the value label is cancelled by labValue_GetToolTip.
            labValue.GetToolTip += new GControlToolTipHandler(this.labValue_GetToolTip);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // The bold font is derived from the caption's current font in OnLoad, so it keeps that
            // font's family and size.
            labName.Font = new System.Drawing.Font(labName.Font, System.Drawing.FontStyle.Bold);
        }

        /// <summary>
        /// hide items' tooltips
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void labValue_GetToolTip(object sender, GControlToolTipEventArgs e)
        {
            e.Cancel = true;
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
            this.labValue = new WUL.Ctrls.GLabel();
            this.SuspendLayout();
            // 
            // labName
            // 
            this.labName.Location = new System.Drawing.Point(1, 3);
            this.labName.Name = "labName";
            this.labName.Size = new System.Drawing.Size(74, 23);
            this.labName.TabIndex = 2;
            this.labName.Text = "Note";
            this.labName.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // labValue
            // 
            this.labValue.AutoHeight = true;
            this.labValue.Location = new System.Drawing.Point(77, 7);
            this.labValue.Name = "labValue";
            this.labValue.Size = new System.Drawing.Size(167, 19);
            this.labValue.TabIndex = 1;
            // 
            // NoteViewItemControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoSize = true;
            this.GControls.Add(this.labValue);
            this.GControls.Add(this.labName);
            this.Name = "NoteViewItemControl";
            this.Size = new System.Drawing.Size(247, 29);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
