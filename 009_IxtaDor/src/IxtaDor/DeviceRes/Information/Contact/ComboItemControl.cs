/*
 * Edits one labeled contact entry: a phone number, email, IM address or website, chosen by the
 * editor type. It shows a label combo box beside a value box, with a delete button. The
 * constructor fills the combo with the supplied label items, then SetData shows the existing
 * property's value and passes its name to SetSelectItem to pick or type the label. Save turns the
 * combo state into a label string, and SaveItems either edits the existing property or adds a new
 * one to the matching collection of the contact and keeps it, so a later Save edits that same
 * entry. The delete button marks the property deleted and raises ItemRemoved.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ZALRELIN.Device;
using WUL.Ctrls;
using WUL.Localization;

namespace IxtaDor.DeviceRes.Information.Contact
{
    public class ComboItemControl : GUserControl, IItemEditor
    {
        /// <summary>
        /// Contact that new entries are added to; when constructed with null, Save substitutes the
        /// contact it is given.
        /// </summary>
        private IContact contact;
        private IMobileDevice device;
        /// <summary>
        /// Property being edited; null for a blank new row, and set by SaveItems once a new entry
        /// has been added.
        /// </summary>
        private IContactNormalProperty contactProperty;
        private EditorType editorType;
        /// <summary>
        /// Label choices shown in the combo; may be null, in which case the combo starts with no
        /// items.
        /// </summary>
        private ComboLabelItem[] comboItems;

        private System.ComponentModel.IContainer components = null;
        private GComboBox cbType;
        private GTextBox txtValue;
        private GButton btnDelete;

        /// <summary>
        /// Raised by the delete button with this control as sender and null event args.
        /// </summary>
        public event EventHandler ItemRemoved;

        public ComboItemControl(IContact contact, IContactNormalProperty contactProperty,
            ComboLabelItem[] items, EditorType ediorType, IMobileDevice device, bool isMarginTop)
        {
            InitializeComponent();

            editorType = ediorType;
            comboItems = items;
            this.contactProperty = contactProperty;

            this.contact = contact;
            this.device = device;

            if (items != null)
            {
                cbType.Items.AddRange(comboItems);
            }

            // Runs after the items are added so that SetSelectItem can match the property's name
            // against them.
            SetData();
            cbType.DrawItem += new SkinDrawItemEventHandler(cbType_DrawItem);
        }

        void cbType_DrawItem(object sender, SkinDrawItemEventArgs e)
        {
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
        }

        /// <summary>
        /// Sets placeholder and value for each editor type and collects the stored label name for
        /// SetSelectItem; with no property the name stays empty, so a default label is chosen.
        /// </summary>
        private void SetData()
        {
            string id = string.Empty;
            switch (editorType)
            {
                case EditorType.PhoneNumber:
                    txtValue.PlaceHolderText = ContactUtil.Instance.PhoneNumber;
                    if (contactProperty != null)
                    {
                        txtValue.Text = contactProperty.Value;
                        id = contactProperty.Name;
                    }
                    break;
                case EditorType.Email:
                    txtValue.PlaceHolderText = ContactUtil.Instance.Email;
                    if (contactProperty != null)
                    {
                        txtValue.Text = contactProperty.Value;
                        id = contactProperty.Name;
                    }

                    // An existing email that fails the address pattern is tinted pink at load; the
                    // Leave handler repeats this check and restores the color once the value
                    // matches.
                    if (txtValue.Text.Length > 0)
                    {
                        if (!System.Text.RegularExpressions.Regex.IsMatch(txtValue.Text,
                            @"\w+([-+.']\w+)*@\w+([-.]\w+)*\.\w+([-.]\w+)*"))
                        {
                            txtValue.BackColor = Color.Pink;
                        }
                    }
                    break;
                case EditorType.IM:
                    txtValue.PlaceHolderText = ContactUtil.Instance.IM;
                    if (contactProperty != null)
                    {
                        txtValue.Text = contactProperty.Value;
                        id = contactProperty.Name;
                    }
                    break;
                case EditorType.WebSite:
                         {
                             txtValue.PlaceHolderText = ContactUtil.Instance.WebSite;
                             // On Android the label combo is hidden and the value box moves to x
                             // 0, widened by the combo width plus 3; with the designer sizes that
                             // is 212 + 104 + 3 = 319 pixels.
                             if(device.DeviceInfo.OSPlatform == ZALRELIN.Device.MobilePlatformID.Android)
                             {
                                 cbType.Hide();
                                 txtValue.SetBounds(0, 0, txtValue.Width + cbType.Width + 3, txtValue.Height);
                             }
                             if (contactProperty != null)
                             {
                                 txtValue.Text = contactProperty.Value;
                                 id = contactProperty.Name;
                             }
                         }
                         break; 
            }
            SetSelectItem(id);
        }

        /// <summary>
        /// Selects the combo item whose ID text equals id; the loop does not stop, so the last
        /// match wins. Without a match the raw id becomes the combo text, so a custom label such as
        /// "Cabin" stays visible. If the text is still blank, the first item is selected, or a
        /// website editor with no items gets the localized website caption.
        /// </summary>
        private void SetSelectItem(string id)
        {
            if (!string.IsNullOrEmpty(id))
            {
                foreach (ComboLabelItem cli in cbType.Items)
                {
                    if (cli.ID.ToString() == id)
                    {
                        cbType.SelectedItem = cli;
                    }
                }
            }

            if (cbType.SelectedItem == null)
            {
                cbType.Text = id;
            }

            if (cbType.Text.Trim().Length == 0)
            {
                if (cbType.Items.Count > 0)
                {
                    cbType.SelectedIndex = 0;
                }
                else
                {
                    switch (editorType)
                    {
                        case EditorType.WebSite:
                            cbType.Text = ContactUtil.Instance.WebSite;
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Writes this row into the contact; returns false only when a phone number fails
        /// validation, and every other path returns true, including rows that save nothing.
        /// </summary>
        public bool Save(IContact newContact)
        {
            // An existing property in Modified or Unchanged state is left as it is and counts as
            // saved, so only other states reach the writing steps below.
            if (contactProperty != null)
            {
                if (contactProperty.ItemState == DataItemState.Modified
                    || contactProperty.ItemState == DataItemState.Unchanged)
                {
                    return true;
                }
            }
            // A blank value adds nothing for a new row and deletes the entry for an existing
            // property.
            if (txtValue.Text.Trim().Length == 0)
            {
                if (contactProperty == null)
                {
                    return true;
                }

                contactProperty.Delete();
                return true;
            }

            if (cbType.Text.Trim().Length == 0)
            {
                cbType.SelectedIndex = 0;
            }
            string labelType = string.Empty;
            // Without a contact from the constructor the one passed in is used; with neither there
            // is nowhere to add, so the row is skipped.
            if (contact == null)
            {
                contact = newContact;
                if (contact == null)
                {
                    return true;
                }
            }
            // A selected non-custom item whose caption still equals the combo text stores its ID
            // as text. If the user edited the text to "Cabin", chose the custom item, or selected
            // nothing, the trimmed text itself is stored.
            if (cbType.SelectedIndex > -1)
            {
                ComboLabelItem item = cbType.SelectedItem as ComboLabelItem;
                if (item.ID != LabelType.CUSTOM)
                {
                    if (string.Compare(item.Text, cbType.Text.Trim()) == 0)
                    {
                        labelType = item.ID.ToString();
                    }
                    else
                    {
                        labelType = cbType.Text.Trim();
                    }
                }
                else
                {
                    labelType = cbType.Text.Trim();
                }
            }
            else
            {
                labelType = cbType.Text.Trim();
            }
            SaveItems(labelType);

            // Phone values are passed through Global.SBCToDBC and then checked for any character
            // outside the allowed dialing set. SaveItems has already written the value by this
            // point, so a false return warns and refocuses the box but leaves the value stored.
            switch (editorType)
            {
                case EditorType.PhoneNumber:
                    {
                        if (contactProperty != null)
                        {
                            contactProperty.BeginEdit();
                            contactProperty.Value = Global.SBCToDBC(contactProperty.Value);
                            contactProperty.EndEdit();
                            if (System.Text.RegularExpressions.Regex.IsMatch(contactProperty.Value,
                                @"[^0-9 +\-\\*#\\(\\)pwPW,nN;/.]"))
                            {

                                MsgBox.ShowWarn(ML.GetText("INF_PhoneNumberInvalid", "Phone number invalid."));
                                txtValue.Focus();
                                return false;
                            }
                        }
                    }
                    break;
            }
            return true;
        }

        /// <summary>
        /// Copies the trimmed label and value into the property, wrapping the change in
        /// BeginEdit/EndEdit only when at least one of them differs, so an unchanged row opens no
        /// edit.
        /// </summary>
        private void SaveItems(string labelType)
        {
            if (contactProperty != null)
            {
                string txtCtrl = txtValue.Text.Trim();
                bool flag = contactProperty.Name != labelType, flag1 = contactProperty.Value != txtCtrl;
                if (flag || flag1)
                {
                    contactProperty.BeginEdit();
                    if (flag)
                    {
                        contactProperty.Name = labelType;
                    }
                    if (flag1)
                    {
                        contactProperty.Value = txtCtrl;
                    }
                    contactProperty.EndEdit();
                }
            }
            else
            {
                // With no property yet, one is added to the contact's collection for this editor
                // type and kept, so a repeated Save edits it instead of adding another.
                switch (editorType)
                {
                    case EditorType.PhoneNumber:
                        contactProperty = contact.PhoneNumbers.Add(labelType, txtValue.Text.Trim());
                        break;
                    case EditorType.Email:
                        contactProperty = contact.Emails.Add(labelType, txtValue.Text.Trim());
                        break;
                    case EditorType.IM:
                        contactProperty = contact.IMAddresses.Add(labelType, txtValue.Text.Trim());
                        break;
                    case EditorType.WebSite:
                        contactProperty = contact.Websites.Add(labelType, txtValue.Text.Trim());
                        break;

                }
            }
        }

        /// <summary>
        /// Marks an existing property deleted, then raises ItemRemoved; a row that was never saved
        /// only raises the event.
        /// </summary>
        private void btnDelete_Click(object sender, EventArgs e)
        {
            if (contactProperty != null)
            {
                contactProperty.Delete();
            }

            if (ItemRemoved != null)
            {
                ItemRemoved(this, null);
            }
        }

        public void LoadData(IContact contact)
        {

        }

        /// <summary>
        /// Reads and writes the value box text rather than the control's own caption.
        /// </summary>
        public string Text
        {
            get { return txtValue.Text; }
            set { txtValue.Text = value; }
        }

        /// <summary>
        /// True only when both the label and the value hold non-whitespace text.
        /// </summary>
        public bool IsAddNewItemAllowed
        {
            get { return cbType.Text.Trim().Length != 0 && txtValue.Text.Trim().Length != 0; }
        }

        /// <summary>
        /// Phone editors swallow any typed character outside the allowed set, using the same
        /// pattern that Save checks against.
        /// </summary>
        private void txtValue_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (editorType == EditorType.PhoneNumber)
            {
                if (System.Text.RegularExpressions.Regex.IsMatch(e.KeyChar.ToString(), @"[^0-9 +\-\\*#\\(\\)pwPW,nN;/.]"))
                {
                    e.Handled = true;
                }
            }
        }

        /// <summary>
        /// On leaving an email box that has text, a value failing the pattern turns pink and a
        /// matching one takes the combo's back color; an empty box keeps whatever color it had.
        /// </summary>
        private void txtValue_Leave(object sender, EventArgs e)
        {
            if (editorType == EditorType.Email)
            {
                if (txtValue.Text.Length > 0)
                {
                    if (!System.Text.RegularExpressions.Regex.IsMatch(txtValue.Text,
                        @"\w+([-+.']\w+)*@\w+([-.]\w+)*\.\w+([-.]\w+)*"))
                    {
                        txtValue.BackColor = Color.Pink;
                    }
                    else
                    {
                        txtValue.BackColor = cbType.BackColor;
                    }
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

        /// <summary>
        /// Designer layout at 96 DPI: label combo at x 0 (104 wide), value box at x 106 stretching
        /// with the width, and delete button anchored top-right at x 330 in a 352 × 28 row.
        /// </summary>
        private void InitializeComponent()
        {
            this.cbType = new GComboBox();
            this.txtValue = new GTextBox();
            this.btnDelete = new GButton();
            this.SuspendLayout();
            // 
            // cbType
            // 
            this.cbType.AutoSize = false;
            this.cbType.ItemHeight = 18;
            this.cbType.Location = new System.Drawing.Point(0, 1);
            this.cbType.Name = "cbType";
            this.cbType.Size = new System.Drawing.Size(104, 24);
            this.cbType.TabStop = true;
            this.cbType.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // txtValue
            // 
            this.txtValue.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                | System.Windows.Forms.AnchorStyles.Right)));
            this.txtValue.AutoSize = false;
            this.txtValue.ImeMode = System.Windows.Forms.ImeMode.Disable;
            this.txtValue.Location = new System.Drawing.Point(106, 1);
            this.txtValue.Name = "txtValue";
            this.txtValue.Size = new System.Drawing.Size(212, 24);
            this.txtValue.TabIndex = 1;
            this.txtValue.TabStop = true;
            this.txtValue.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtValue_KeyPress);
            this.txtValue.Leave += new System.EventHandler(this.txtValue_Leave);
            // 
            // btnDelete
            // 
            this.btnDelete.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnDelete.BackgroundSkin = "BtnRemoveContactItem";
            this.btnDelete.Location = new System.Drawing.Point(330, 3);
            this.btnDelete.Name = "btnDelete";
            this.btnDelete.Size = new System.Drawing.Size(15, 15);
            this.btnDelete.TabIndex = 2;
            this.btnDelete.Click += new System.EventHandler(this.btnDelete_Click);
            // 
            // ComboItemControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.GControls.Add(this.cbType);
            this.GControls.Add(this.txtValue);
            this.GControls.Add(this.btnDelete);
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = "ComboItemControl";
            this.Size = new System.Drawing.Size(352, 28);
            this.ResumeLayout(false);
        }
    }
}
