/*
 * Edits one postal address of a contact as a row of the contact editor, through the IItemEditor
 * contract. The constructor fills the label list, copies any stored parts into the five text boxes
 * and then picks a label. Save deletes the address when every part is blank. Otherwise it adds a
 * new address under the chosen label, to the contact or to the newly created one it is passed, and
 * writes all five parts inside one BeginEdit/EndEdit pair. The delete button removes a stored
 * address at once and raises ItemRemoved so the owner can drop the row.
 */
using System;
using System.Windows.Forms;
using ZALRELIN.Device;
using WUL.Ctrls;
using WUL.Localization;

namespace IxtaDor.DeviceRes.Information.Contact
{
    /// <summary>
    /// Row editor for one postal address: a label and street, city, region, postal code and
    /// country. All parts blank deletes the address (or drops a new row).
    /// </summary>
    public class AddressItemControl : GUserControl, IItemEditor
    {
        /// <summary>
        /// The contact being edited; null when the row belongs to a contact not yet created, in
        /// which case Save uses the one it is given.
        /// </summary>
        private IContact contact;
        /// <summary>
        /// The address this row edits; null for a new row until Save adds one to the contact.
        /// </summary>
        private IAddressProperty addressProperty;

        private GComboBox cbType;
        private GTextBox txtStreet;
        private GTextBox txtCity;
        private GTextBox txtProvince;
        private GTextBox txtPostalCode;
        private GTextBox txtCountry;
        private GButton btnDelete;

        public AddressItemControl(IContact contact, IAddressProperty addressProperty, ComboLabelItem[] items,
            string labelType, IMobileDevice device)
        {
            InitializeComponent();

            this.contact = contact;
            this.addressProperty = addressProperty;

            // The items must be in the list before SetSelectItem runs, because it matches the
            // label against them.
            cbType.Items.AddRange(items);

            if (addressProperty != null)
            {
                txtStreet.Text = addressProperty.Street;
                txtCity.Text = addressProperty.City;
                txtProvince.Text = addressProperty.Province;
                txtPostalCode.Text = addressProperty.PostalCode;
                txtCountry.Text = addressProperty.Country;
            }

            SetSelectItem(labelType);
        }

        /// <summary>
        /// Selects the item whose ID is the label; an unknown label is shown as typed text, and no
        /// label selects the first item.
        /// </summary>
        private void SetSelectItem(string id)
        {
            if (!string.IsNullOrEmpty(id))
            {
                // Every item is checked, so if several share the ID the last match stays selected.
                foreach (ComboLabelItem cli in cbType.Items)
                {
                    if (cli.ID.ToString() == id)
                    {
                        cbType.SelectedItem = cli;
                    }
                }
                // Nothing matched, so the label is a custom one and is kept as free text, for
                // example "Cottage".
                if (cbType.SelectedItem == null)
                {
                    cbType.Text = id;
                }
            }

            // Also reached when no label was given; a list with no items falls back to the
            // localized "Address" caption.
            if (cbType.Text.Trim().Length == 0)
            {
                if (cbType.Items.Count > 0)
                {
                    cbType.SelectedIndex = 0;
                }
                else
                {
                    cbType.Text = ML.GetText("INF_LabelAddress", "Address");
                }
            }
        }

        private bool IsBlank
        {
            get
            {
                // Parts holding only spaces count as empty, matching the Trim applied when saving.
                return txtStreet.Text.Trim().Length == 0 && txtCity.Text.Trim().Length == 0
                    && txtProvince.Text.Trim().Length == 0 && txtPostalCode.Text.Trim().Length == 0
                    && txtCountry.Text.Trim().Length == 0;
            }
        }

        public bool Save(IContact newContact)
        {
            // The blank check comes first, so clearing every box of a stored row deletes it and a
            // new blank row saves nothing; both report success.
            if (IsBlank)
            {
                if (addressProperty != null)
                {
                    addressProperty.Delete();
                }
                return true;
            }

            // A row of a contact being created gets its contact only now; with none given there is
            // nowhere to save, yet Save still returns true.
            if (contact == null)
            {
                contact = newContact;
                if (contact == null)
                {
                    return true;
                }
            }

            if (addressProperty == null)
            {
                // The label is the selected item's ID when its stock caption is unchanged, else
                // the typed text.
                ComboLabelItem item = cbType.SelectedItem as ComboLabelItem;
                string labelType = item != null && item.Text == cbType.Text.Trim() ? item.ID.ToString() : cbType.Text.Trim();
                // For example, an item with ID 1 and caption "Home" left unchanged stores "1",
                // while the text changed to "Beach house" stores that text; the property exists
                // before any part is set.
                addressProperty = contact.Addresses.Add(labelType);
            }

            // The setters sit between BeginEdit and EndEdit so the parts are applied together; a
            // stored address gets all five rewritten even when only one changed.
            addressProperty.BeginEdit();
            addressProperty.Street = txtStreet.Text.Trim();
            addressProperty.City = txtCity.Text.Trim();
            addressProperty.Province = txtProvince.Text.Trim();
            addressProperty.PostalCode = txtPostalCode.Text.Trim();
            addressProperty.Country = txtCountry.Text.Trim();
            addressProperty.EndEdit();
            return true;
        }

        /// <summary>
        /// Does nothing; the constructor has already loaded the row.
        /// </summary>
        public void LoadData(IContact contact)
        {
        }

        public bool IsAddNewItemAllowed
        {
            // The owner may add another row only once this one has a label and at least one filled
            // part.
            get { return cbType.Text.Trim().Length != 0 && !IsBlank; }
        }

        public event EventHandler ItemRemoved;

        private void btnDelete_Click(object sender, EventArgs e)
        {
            // The delete takes effect at once, not at Save; a row without a stored address is only
            // removed from view.
            if (addressProperty != null)
            {
                addressProperty.Delete();
            }

            if (ItemRemoved != null)
            {
                ItemRemoved(this, null);
            }
        }

        /// <summary>
        /// Builds one address box at the given position, 24 pixels high, showing its hint while
        /// empty.
        /// </summary>
        private static GTextBox NewTextBox(string name, string placeHolder, int x, int y, int width, int tabIndex)
        {
            GTextBox box = new GTextBox();
            box.Location = new System.Drawing.Point(x, y);
            box.Name = name;
            box.PlaceHolderText = placeHolder;
            box.Size = new System.Drawing.Size(width, 24);
            box.TabIndex = tabIndex;
            box.TabStop = true;
            return box;
        }

        private void InitializeComponent()
        {
            this.cbType = new GComboBox();
            this.txtStreet = NewTextBox("txtStreet", "Street", 0, 30, 320, 1);
            this.txtCity = NewTextBox("txtCity", "City", 0, 59, 158, 2);
            this.txtProvince = NewTextBox("txtProvince", "Region", 162, 59, 158, 3);
            this.txtPostalCode = NewTextBox("txtPostalCode", "Postal code", 0, 88, 158, 4);
            this.txtCountry = NewTextBox("txtCountry", "Country", 162, 88, 158, 5);
            this.btnDelete = new GButton();
            this.SuspendLayout();
            // 
            // cbType
            // 
            this.cbType.ItemHeight = 18;
            this.cbType.Location = new System.Drawing.Point(0, 1);
            this.cbType.Name = "cbType";
            this.cbType.Size = new System.Drawing.Size(104, 24);
            this.cbType.TabStop = true;
            // 
            // btnDelete
            // 
            this.btnDelete.BackgroundSkin = "BtnRemoveContactItem";
            this.btnDelete.Location = new System.Drawing.Point(330, 34);
            this.btnDelete.Name = "btnDelete";
            this.btnDelete.Size = new System.Drawing.Size(15, 15);
            this.btnDelete.TabIndex = 6;
            this.btnDelete.Click += new System.EventHandler(this.btnDelete_Click);
            // 
            // AddressItemControl
            // 
            this.GControls.Add(this.cbType);
            this.GControls.Add(this.txtStreet);
            this.GControls.Add(this.txtCity);
            this.GControls.Add(this.txtProvince);
            this.GControls.Add(this.txtPostalCode);
            this.GControls.Add(this.txtCountry);
            this.GControls.Add(this.btnDelete);
            this.Name = "AddressItemControl";
            this.Size = new System.Drawing.Size(352, 116);
            this.ResumeLayout(false);
        }
    }
}
