using System;
using System.Windows.Forms;
using ZALRELIN.Device;
using WUL.Ctrls;
using WUL.Localization;

namespace IxtaDor.DeviceRes.Information.Contact
{
    /// <summary>
    /// Row editor for one date of a contact (birthday, anniversary...): a label and a date. A
    /// new row is saved only when its date was ticked.
    /// </summary>
    public class BirthDayItemControl : GUserControl, IItemEditor
    {
        private IContact contact;
        private IContactDateProperty dateProperty;

        private GComboBox cbType;
        private DateTimePicker dtpDate;
        private GButton btnDelete;

        public BirthDayItemControl(IContact contact, IContactDateProperty dateProperty, ComboLabelItem[] items, IMobileDevice device)
        {
            InitializeComponent();

            this.contact = contact;
            this.dateProperty = dateProperty;

            cbType.Items.AddRange(items);

            if (dateProperty != null)
            {
                dtpDate.Value = dateProperty.Value;
                dtpDate.Checked = true;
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
            if (dateProperty != null)
            {
                if (dateProperty.Value != dtpDate.Value.Date)
                {
                    dateProperty.BeginEdit();
                    dateProperty.Value = dtpDate.Value.Date;
                    dateProperty.EndEdit();
                }
                return true;
            }

            if (!dtpDate.Checked || cbType.Text.Trim().Length == 0)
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
            dateProperty = contact.Dates.Add(labelType, dtpDate.Value.Date);
            return true;
        }

        public void LoadData(IContact contact)
        {
        }

        public bool IsAddNewItemAllowed
        {
            get { return dtpDate.Checked && cbType.Text.Trim().Length != 0; }
        }

        public event EventHandler ItemRemoved;

        private void btnDelete_Click(object sender, EventArgs e)
        {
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
            this.dtpDate = new DateTimePicker();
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
            // dtpDate
            // 
            this.dtpDate.Format = DateTimePickerFormat.Short;
            this.dtpDate.ShowCheckBox = true;
            this.dtpDate.Checked = false;
            this.dtpDate.Location = new System.Drawing.Point(110, 3);
            this.dtpDate.Name = "dtpDate";
            this.dtpDate.Size = new System.Drawing.Size(210, 24);
            this.dtpDate.TabIndex = 1;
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
            this.GControls.Add(this.dtpDate);
            this.GControls.Add(this.btnDelete);
            this.Name = "BirthDayItemControl";
            this.Size = new System.Drawing.Size(352, 30);
            this.ResumeLayout(false);
        }
    }
}
