/*
 * Edits one dated property of a contact as a row of the contact editor, through IItemEditor. The
 * constructor shows a stored date as yyyy-MM-dd and locks its label, or preselects the first label
 * for a new row. Save deletes the property when the box is emptied. It returns false with the box
 * focused when the text is not a date, and changes only the date of a stored property. Otherwise
 * it adds a new date under the chosen label, to the contact or to the newly created one it is
 * passed.
 */
using System;
using System.Windows.Forms;
using ZALRELIN.Device;
using WUL.Ctrls;
using WUL.Localization;

namespace IxtaDor.DeviceRes.Information.Contact
{
    /// <summary>
    /// Row editor for one date of a contact (birthday, anniversary...): a label and the date typed
    /// as yyyy-MM-dd. A new row is saved only when a date was typed; a date that does not read as
    /// one stops the save.
    /// </summary>
    public class BirthDayItemControl : GUserControl, IItemEditor
    {
        /// <summary>
        /// Null for a row of a contact not yet created; Save then uses the contact it is handed.
        /// </summary>
        private IContact contact;
        private IContactDateProperty dateProperty;

        private GComboBox cbType;
        private GTextBox txtDate;
        private GButton btnDelete;

        public BirthDayItemControl(IContact contact, IContactDateProperty dateProperty, ComboLabelItem[] items, IMobileDevice device)
        {
            InitializeComponent();

            this.contact = contact;
            this.dateProperty = dateProperty;

            cbType.Items.AddRange(items);

            if (dateProperty != null)
            {
                // Only the day is shown. The stored label is matched against item IDs, and when
                // none matches it is kept as raw text.
                txtDate.Text = dateProperty.Value.ToString("yyyy-MM-dd");
                foreach (ComboLabelItem cli in cbType.Items)
                {
                    if (cli.ID.ToString() == dateProperty.Name)
                    {
                        cbType.SelectedItem = cli;
                    }
                }
                if (cbType.SelectedItem == null)
                {
                    cbType.Text = dateProperty.Name;
                }
                // A stored label cannot be changed, only the date.
                cbType.Enabled = false;
            }
            else if (cbType.Items.Count > 0)
            {
                cbType.SelectedIndex = 0;
            }
            else
            {
                cbType.Text = ML.GetText("INF_LabelDate", "Date");
            }
        }

        public bool Save(IContact newContact)
        {
            string text = txtDate.Text.Trim();
            if (text.Length == 0)
            {
                if (dateProperty != null)
                {
                    dateProperty.Delete();
                }
                return true;
            }

            DateTime date;
            // Parsed with the invariant culture, so "2020-03-15" reads the same under any system
            // locale; a text such as "15.03x" makes Save return false.
            if (!DateTime.TryParse(text, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out date))
            {
                txtDate.Focus();
                return false;
            }

            if (dateProperty != null)
            {
                // The time of day is dropped, and the property is rewritten only when the day
                // differs, so an untouched row makes no edit.
                if (dateProperty.Value != date.Date)
                {
                    dateProperty.BeginEdit();
                    dateProperty.Value = date.Date;
                    dateProperty.EndEdit();
                }
                return true;
            }

            // A new row without a label is not stored but still reports success.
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

            ComboLabelItem item = cbType.SelectedItem as ComboLabelItem;
            string labelType = item != null && item.Text == cbType.Text.Trim() ? item.ID.ToString() : cbType.Text.Trim();
            // As in the address row, an unchanged stock caption stores the item's ID and edited
            // text stores the text itself.
            dateProperty = contact.Dates.Add(labelType, date.Date);
            return true;
        }

        public void LoadData(IContact contact)
        {
        }

        public bool IsAddNewItemAllowed
        {
            // A date and a label are both needed before another row can be added; whether the date
            // parses is not checked here.
            get { return txtDate.Text.Trim().Length != 0 && cbType.Text.Trim().Length != 0; }
        }

        public event EventHandler ItemRemoved;

        private void btnDelete_Click(object sender, EventArgs e)
        {
            // The delete takes effect at once, not at Save.
            if (dateProperty != null)
            {
                dateProperty.Delete();
            }

            if (ItemRemoved != null)
            {
                ItemRemoved(this, null);
            }
        }

        private void InitializeComponent()
        {
            this.cbType = new GComboBox();
            this.txtDate = new GTextBox();
            this.btnDelete = new GButton();
            this.SuspendLayout();
            // 
            // cbType
            // 
            this.cbType.ItemHeight = 18;
            this.cbType.Location = new System.Drawing.Point(0, 3);
            this.cbType.Name = "cbType";
            this.cbType.Size = new System.Drawing.Size(104, 24);
            this.cbType.TabStop = true;
            // 
            // txtDate
            // 
            this.txtDate.Location = new System.Drawing.Point(110, 3);
            this.txtDate.Name = "txtDate";
            this.txtDate.PlaceHolderText = "yyyy-mm-dd";
            this.txtDate.Size = new System.Drawing.Size(210, 24);
            this.txtDate.TabIndex = 1;
            this.txtDate.TabStop = true;
            // 
            // btnDelete
            // 
            this.btnDelete.BackgroundSkin = "BtnRemoveContactItem";
            this.btnDelete.Location = new System.Drawing.Point(330, 7);
            this.btnDelete.Name = "btnDelete";
            this.btnDelete.Size = new System.Drawing.Size(15, 15);
            this.btnDelete.TabIndex = 2;
            this.btnDelete.Click += new System.EventHandler(this.btnDelete_Click);
            // 
            // BirthDayItemControl
            // 
            this.GControls.Add(this.cbType);
            this.GControls.Add(this.txtDate);
            this.GControls.Add(this.btnDelete);
            this.Name = "BirthDayItemControl";
            this.Size = new System.Drawing.Size(352, 30);
            this.ResumeLayout(false);
        }
    }
}
