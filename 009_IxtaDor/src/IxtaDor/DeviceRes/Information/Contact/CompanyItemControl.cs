/*
 * Edits one organization entry of a contact: a label combo plus company, department and title
 * boxes, with a delete button. The constructor fills the boxes from the existing property and
 * picks the label through SetSelectItem, whose fallback is the localized Organization caption.
 * Save skips properties already Modified or Unchanged and deletes or ignores an all-blank row. It
 * then derives the label as the single-value editor does, with no custom-item case, and either
 * adds a new entry to the contact's Organizations or edits the changed fields of the existing one.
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
    public class CompanyItemControl : GUserControl, IItemEditor
    {
        private IMobileDevice m_IMobileDevice;
        private IContact contact;
        /// <summary>
        /// Entry being edited; null for a new row until Save adds one.
        /// </summary>
        private IOrganizationProperty orgProperty;
        private ComboLabelItem[] m_Labels;

        private System.ComponentModel.IContainer components = null;
        private GTextBox txtCompany;
        private GTextBox txtDepartment;
        private GTextBox txtTitle;
        private GComboBox cbType;
        private GButton btnDelete;

        public CompanyItemControl(IContact contact, IOrganizationProperty orgProperty, ComboLabelItem[] items,
            string labelType, IMobileDevice device)
        {
            InitializeComponent();

            m_IMobileDevice = device;
            this.orgProperty = orgProperty;
            this.contact = contact;
            m_Labels = items;

            cbType.Items.AddRange(items);

            if (orgProperty != null)
            {
                txtCompany.Text = orgProperty.Company;
                txtDepartment.Text = orgProperty.Department;
                txtTitle.Text = orgProperty.Title;
            }

            SetSelectItem(labelType);
        }

        /// <summary>
        /// Uses the same matching as the single-value editor: the last item whose ID text equals id
        /// is selected, an unmatched id becomes the combo text, and a label that is still blank
        /// falls back to the first item or the localized Organization caption.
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
                    cbType.Text = ML.GetText("INF_LabelOrganization", "Organization");
                }
            }
        }

        public bool Save(IContact newContact)
        {
            if (orgProperty != null)
            {
                if (orgProperty.ItemState == DataItemState.Modified || orgProperty.ItemState == DataItemState.Unchanged)
                {
                    return true;
                }
            }
            // With all three fields blank, a new row saves nothing and an existing entry is
            // deleted.
            if (txtCompany.Text.Trim().Length == 0
                && txtDepartment.Text.Trim().Length == 0
                && txtTitle.Text.Trim().Length == 0)
            {
                if (orgProperty == null)
                {
                    return true;
                }
                orgProperty.Delete();
                return true;
            }

            // A blank label skips the save entirely rather than falling back to an item.
            if (cbType.Text.Trim().Length == 0)
            {
                return true;
            }

            if (contact == null)
            {
                contact = newContact;
                if (contact == null)
                {
                    return true;
                }
            }

            string labelType = string.Empty;
            string company = txtCompany.Text.Trim();
            string department = txtDepartment.Text.Trim();
            string title = txtTitle.Text.Trim();

            // A selected item whose caption matches the combo text stores its ID as text; edited
            // text or no selection stores the trimmed text, including when a custom item is
            // selected.
            if (cbType.SelectedIndex > -1)
            {
                ComboLabelItem item = cbType.SelectedItem as ComboLabelItem;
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

            // Add receives the label, company and title but no department, so for a new entry the
            // comparison below is what writes the department whenever its Department differs.
            if (orgProperty == null)
            {
                orgProperty = contact.Organizations.Add(labelType, company, title);
            }

            // Only fields that differ are written, inside one BeginEdit/EndEdit pair; when nothing
            // differs no edit is opened.
            bool isType = orgProperty.Name != labelType;
            bool isCompany = orgProperty.Company != company;
            bool isDepartment = orgProperty.Department != department;
            bool isTitle = orgProperty.Title != title;
            if (isType || isCompany || isDepartment || isTitle)
            {
                orgProperty.BeginEdit();
                if (isType)
                {
                    orgProperty.Name = labelType;
                }
                if (isCompany)
                {
                    orgProperty.Company = company;
                }
                if (isDepartment)
                {
                    orgProperty.Department = department;
                }
                if (isTitle)
                {
                    orgProperty.Title = title;
                }
                orgProperty.EndEdit();
            }
            return true;
        }

        public void LoadData(IContact contact)
        {
        }

        /// <summary>
        /// Marks an existing entry deleted, then raises ItemRemoved with this control as sender and
        /// null args.
        /// </summary>
        private void btnDelete_Click(object sender, EventArgs e)
        {
            if (orgProperty != null)
            {
                orgProperty.Delete();
            }

            if (ItemRemoved != null)
            {
                ItemRemoved(this, null);
            }
        }

        /// <summary>
        /// Needs a label and at least one non-blank company, department or title.
        /// </summary>
        public bool IsAddNewItemAllowed
        {
            get
            {
                return cbType.Text.Trim().Length != 0
                    && (txtCompany.Text.Trim().Length != 0 || txtDepartment.Text.Trim().Length != 0 || txtTitle.Text.Trim().Length != 0);
            }
        }

        public event EventHandler ItemRemoved;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout at 96 DPI: label combo on the top row, company box at y 30 stretching
        /// with the width, department (168 wide) and right-anchored title (150 wide) sharing y 59,
        /// and delete button at 330, 63 in a 352 × 87 control.
        /// </summary>
        private void InitializeComponent()
        {
            this.txtCompany = new GTextBox();
            this.txtDepartment = new GTextBox();
            this.txtTitle = new GTextBox();
            this.cbType = new GComboBox();
            this.btnDelete = new GButton();
            this.SuspendLayout();
            // 
            // txtCompany
            // 
            this.txtCompany.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                | System.Windows.Forms.AnchorStyles.Right)));
            this.txtCompany.Location = new System.Drawing.Point(0, 30);
            this.txtCompany.Name = "txtCompany";
            this.txtCompany.PlaceHolderText = "Company name";
            this.txtCompany.Size = new System.Drawing.Size(320, 24);
            this.txtCompany.TabIndex = 1;
            this.txtCompany.TabStop = true;
            // 
            // txtDepartment
            // 
            this.txtDepartment.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                | System.Windows.Forms.AnchorStyles.Right)));
            this.txtDepartment.Location = new System.Drawing.Point(0, 59);
            this.txtDepartment.Name = "txtDepartment";
            this.txtDepartment.PlaceHolderText = "Department";
            this.txtDepartment.Size = new System.Drawing.Size(168, 24);
            this.txtDepartment.TabIndex = 2;
            this.txtDepartment.TabStop = true;
            // 
            // txtTitle
            // 
            this.txtTitle.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.txtTitle.Location = new System.Drawing.Point(170, 59);
            this.txtTitle.Name = "txtTitle";
            this.txtTitle.PlaceHolderText = "Title";
            this.txtTitle.Size = new System.Drawing.Size(150, 24);
            this.txtTitle.TabIndex = 3;
            this.txtTitle.TabStop = true;
            // 
            // cbType
            // 
            this.cbType.ItemHeight = 18;
            this.cbType.Location = new System.Drawing.Point(0, 1);
            this.cbType.Name = "cbType";
            this.cbType.Size = new System.Drawing.Size(104, 24);
            this.cbType.TabStop = true;
            this.cbType.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // btnDelete
            // 
            this.btnDelete.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnDelete.BackgroundSkin = "BtnRemoveContactItem";
            this.btnDelete.Location = new System.Drawing.Point(330, 63);
            this.btnDelete.Name = "btnDelete";
            this.btnDelete.Size = new System.Drawing.Size(15, 15);
            this.btnDelete.TabIndex = 4;
            this.btnDelete.Click += new System.EventHandler(this.btnDelete_Click);
            // 
            // CompanyItemControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.GControls.Add(this.txtTitle);
            this.GControls.Add(this.txtDepartment);
            this.GControls.Add(this.cbType);
            this.GControls.Add(this.btnDelete);
            this.GControls.Add(this.txtCompany);
            this.Name = "CompanyItemControl";
            this.Size = new System.Drawing.Size(352, 87);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
