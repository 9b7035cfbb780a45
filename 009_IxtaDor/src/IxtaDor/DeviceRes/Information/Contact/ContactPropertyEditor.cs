/*
 * Edits one phone number or email of a contact as a row with a label, a text box, and a clear
 * button that appears while the pointer is over the row. The constructor copies the property's
 * value into the box and keeps it as the original. SaveChanges writes the trimmed text back,
 * deletes the property when the text is blank, and reports whether the value changed.
 */
using System;

using System.Drawing;
using System.Windows.Forms;

using ZALRELIN.Device;

using WUL.Ctrls;

namespace IxtaDor.DeviceRes.Information.Contact
{
    public class ContactPropertyEditor : GUserControl
    {
        IContactNormalProperty property;
        string originValue;
        EditorType editorType;

        private System.ComponentModel.IContainer components = null;
        private GLabel labText;
        private GTextBox txtValue;
        private GButton btnClearText;

        public ContactPropertyEditor(IContactNormalProperty property, string text, EditorType editorType)
        {
            InitializeComponent();

            this.property = property;
            this.editorType = editorType;

            this.labText.Text = text;
            this.txtValue.Text = property.Value;

            // Kept so SaveChanges can tell whether the text was edited.
            this.originValue = property.Value;
        }

        /// <summary>
        /// The value is written back even when unchanged. For example, an original of "123" with
        /// text "  " trims to empty, deletes the property and returns true.
        /// </summary>
        public bool SaveChanges()
        {
            string newValue = txtValue.Text.Trim();
            bool result = false;
            if (originValue != newValue)
            {
                result = true;
            }

            if (newValue == string.Empty)
            {
                property.Delete();
            }
            else
            {
                property.BeginEdit();
                property.Value = txtValue.Text.Trim();
                property.EndEdit();
            }
            return result;
        }

        /// <summary>
        /// The text box and the clear button share the enter and leave handlers, so the button
        /// shows again when the pointer reaches it.
        /// </summary>
        private void txtValue_MouseEnter(object sender, EventArgs e)
        {
            this.btnClearText.Show();
        }

        private void txtValue_MouseLeave(object sender, EventArgs e)
        {
            this.btnClearText.Hide();
        }

        private void btnClearText_Click(object sender, EventArgs e)
        {
            this.txtValue.Text = string.Empty;
        }

        /// <summary>
        /// Only phone rows filter input: a typed character that matches the negated character class
        /// is marked Handled and never reaches the box.
        /// </summary>
        private void txtValue_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (editorType == EditorType.PhoneNumber)
            {
                if (System.Text.RegularExpressions.Regex.IsMatch(e.KeyChar.ToString(), "[^0-9 +\\-\\\\*#\\\\(\\\\)pwPW,nN;/.]"))
                {
                    e.Handled = true;
                }
            }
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
            this.labText = new GLabel();
            this.btnClearText = new GButton();
            this.txtValue = new GTextBox();
            this.SuspendLayout();
            // 
            // labText
            // 
            this.labText.Location = new Point(0, 6);
            this.labText.Name = "labText";
            this.labText.Size = new Size(73, 21);
            this.labText.TextAlign = ContentAlignment.MiddleRight;
            // 
            // btnClearText
            // 
            this.btnClearText.BackgroundSkin = "BtnDeleteText";
            this.btnClearText.Location = new Point(234, 7);
            this.btnClearText.Name = "btnClearText";
            this.btnClearText.Size = new Size(17, 17);
            this.btnClearText.TabIndex = 1;
            this.btnClearText.Visible = false;
            this.btnClearText.Click += new EventHandler(this.btnClearText_Click);
            this.btnClearText.MouseEnter += new EventHandler(this.txtValue_MouseEnter);
            this.btnClearText.MouseLeave += new EventHandler(this.txtValue_MouseLeave);
            // 
            // txtValue
            // 
            this.txtValue.ImeMode = ImeMode.Disable;
            this.txtValue.Location = new Point(79, 4);
            this.txtValue.Name = "txtValue";
            this.txtValue.Size = new Size(174, 24);
            this.txtValue.TabStop = true;
            this.txtValue.MouseEnter += new EventHandler(this.txtValue_MouseEnter);
            this.txtValue.MouseLeave += new EventHandler(this.txtValue_MouseLeave);
            this.txtValue.KeyPress += new KeyPressEventHandler(this.txtValue_KeyPress);
            // 
            // ContactPropertyEditor
            // 
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.GControls.Add(this.labText);
            this.GControls.Add(this.txtValue);
            this.GControls.Add(this.btnClearText);
            this.Name = "ContactPropertyEditor";
            this.Size = new Size(258, 33);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
