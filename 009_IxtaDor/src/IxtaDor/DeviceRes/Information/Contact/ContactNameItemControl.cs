/*
 * A WinForms editor for a contact's given, family, middle and nick names, its favorite flag and
 * its group membership on a mobile device. The constructor starts an asynchronous group load when
 * the device's groups are not yet synced. The Load event calls LoadData, which fills the text
 * boxes and, unless that load is still pending, rebuilds the account/group combo through
 * SetGroupBoxData. OnGroupLoadComplete runs SetGroupBoxData once the load finishes. With no
 * contact, LoadData builds the combo with AddAccountGroupItems instead, and Save later writes all
 * fields back into the contact or into the one passed to it.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Collections.Generic;
using System.Windows.Forms;
using ZALRELIN.Device;
using WUL.Ctrls;
using WUL.Localization;
using ZALRELIN;

namespace IxtaDor.DeviceRes.Information.Contact
{
	public class ContactNameItemControl : GUserControl, IItemEditor
	{
		/// <summary>
		/// Null when editing a new contact; Save then adopts the contact it is given.
		/// </summary>
		IContact contact;
		IMobileDevice device;
		/// <summary>
		/// True from construction until OnGroupLoadComplete has dispatched SetGroupBoxData; while
		/// it is set, LoadData leaves the group combo empty so it is filled only after the groups
		/// arrive.
		/// </summary>
		bool isGroupLoading = false;
		/// <summary>
		/// Stays null until AddMiddleName first creates it, so Save and AddMiddleName both test for
		/// null before using it.
		/// </summary>
		GTextBox txtMiddleName;
		private IContainer components;
		private WUL.Ctrls.GTextBox txtGivenName;
		private WUL.Ctrls.GTextBox txtFamilyName;
		private WUL.Ctrls.GTextBox txtNickName;
		private WUL.Ctrls.GCheckBox ckbFavor;
		private WUL.Ctrls.GButton btnSwitchName;
		private WUL.Ctrls.GLabel labGivenName;
		private WUL.Ctrls.GLabel labFamilyName;
		private WUL.Ctrls.GLabel labNickName;
		private WUL.Ctrls.GLabel labGroup;
		/// <summary>
		/// Lists each account as an AccountItem header, followed by an "Ungrouped" GroupItem whose
		/// GroupID is -1 and then that account's groups; checked GroupItems are what Save reads as
		/// the chosen groups.
		/// </summary>
		GAccountComboBox cobAccount;
		/// <summary>
		/// Private keys for the two events in the component's Events list.
		/// </summary>
		private readonly object itemAddedEventKey = new object();
		private readonly object itemRemovedEventKey = new object();
		
		public ContactNameItemControl(IContact contact, IMobileDevice device)
		{
			InitializeComponent();
			this.contact = contact;
			this.device = device;
			// The group load starts only when a device exists and its groups have not synced
			// successfully; OnGroupLoadComplete is the callback.
			if(this.device != null && this.device.ContactManager.Groups.SyncState != ZALRELIN.Device.SyncState.Success)
			{
				isGroupLoading = true;
				this.device.ContactManager.Groups.Load(OnGroupLoadComplete, null);
			}
			// Check boxes with multi-select let a contact be placed in several groups at once.
			cobAccount.CheckBoxes = true;
			cobAccount.SelectionMode = SelectionMode.MultiSimple;
			cobAccount.CheckBoxSelectMode = true;
			cobAccount.PlaceHolderText = ML.GetText("ContactInfo.Group", "Group");

            //切换姓名位置
            if (!TGConfig.AppConfig.System.IsGivenFamilyNameStyle)
            {
                //交换姓和名的位置
                Point tmpPoint = labGivenName.Location;
                Point tmpPoint2 = txtGivenName.Location;

                // When the config does not use the given-then-family style, the two name rows
                // trade places. Tab indices are swapped too, so tab order follows the screen: by
                // default given is 1 and family is 2, and after the swap family is 1 and given is
                // 2.
                labGivenName.Location = labFamilyName.Location;
                labFamilyName.Location = tmpPoint;

                txtGivenName.Location = txtFamilyName.Location;
                txtFamilyName.Location = tmpPoint2;

                //交换TabIndex
                var tmpTabIndex = txtFamilyName.TabIndex;
                txtFamilyName.TabIndex = txtGivenName.TabIndex;
                txtGivenName.TabIndex = tmpTabIndex;
            }
            // Hiding the favorite box keeps its Checked value, so Save still writes back the value
            // LoadData set.
            if (MainForm.CurrentIsIOS)
            {
                this.ckbFavor.Hide();
            }
		}

		/// <summary>
		/// Filling waits for Load, so it uses the contact passed to the constructor after all
		/// controls exist.
		/// </summary>
		void ContactNameItemControl_Load(object sender, EventArgs e)
		{
			this.LoadData(this.contact);
		}

		/// <summary>
		/// SafeInvoke routes SetGroupBoxData through the control's invoke path. With no contact,
		/// the method returns before isGroupLoading is cleared.
		/// </summary>
		void OnGroupLoadComplete(object sender, SyncCompletedEventArgs args)
		{
            if (this.contact == null)
                return;
            this.SafeInvoke((MethodInvoker) SetGroupBoxData);
			this.isGroupLoading = false;
		}

		/// <summary>
		/// Each label gets a new bold Font built from its current font.
		/// </summary>
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			labFamilyName.Font = new System.Drawing.Font(labFamilyName.Font, FontStyle.Bold);
			labGivenName.Font = new System.Drawing.Font(labGivenName.Font, FontStyle.Bold);
			labNickName.Font = new System.Drawing.Font(labNickName.Font, FontStyle.Bold);
			labGroup.Font = new System.Drawing.Font(labGroup.Font, FontStyle.Bold);
		}
	   
		/// <summary>
		/// Returns true on every path. When neither the stored contact nor newContact exists, it
		/// returns without changing anything.
		/// </summary>
		public bool Save(IContact newContact)
		{
			if(this.contact == null)
			{
				this.contact = newContact;
				if (this.contact == null)
				{
					return true;
				}
			}
            string sNickName = txtNickName.Text.Trim();
			// The first nickname is edited in place, even to an empty string. A new nickname is
			// added only when the text is non-empty.
			if(this.contact.NickNames.Count > 0)
			{
				this.contact.NickNames[0].BeginEdit();
				this.contact.NickNames[0].Value = sNickName;
				this.contact.NickNames[0].EndEdit();
			}
			else if(sNickName.Length > 0)
			{
				this.contact.NickNames.Add(sNickName);
			}
			
			string sMiddleName = string.Empty;
			if(null != txtMiddleName)
			{
				sMiddleName = txtMiddleName.Text.Trim();
			}
			// Models whose name contains "p7500", compared case-insensitively, get every name part
			// folded into FamilyName and an empty GivenName. For example, given "Ann", middle "B",
			// family "Lee" and nick "Al" give "Ann B Lee (Al)". The parenthesised nickname is
			// built after NickNames was saved, so the stored nickname stays "Al".
			if (!device.DeviceInfo.Model.ToLower().Contains("p7500"))
			{
                this.contact.FamilyName = txtFamilyName.Text.Trim();
                this.contact.GivenName = txtGivenName.Text.Trim();
                this.contact.MiddleName = sMiddleName;
			}
			else
			{
                if (sNickName.Length > 0)
				{
                    sNickName = " (" + sNickName + ")";
				}
				this.contact.GivenName = string.Empty;
                if (!string.IsNullOrEmpty(sMiddleName)) sMiddleName += " ";
                this.contact.FamilyName = (txtGivenName.Text.Trim() + " " + sMiddleName + txtFamilyName.Text.Trim()).Trim() + sNickName;
			}
            // The flag is assigned only when it differs from the check box.
            if (this.contact.Favorited != ckbFavor.Checked) 
            {
                this.contact.Favorited = ckbFavor.Checked;
            }

			// Holds the IDs of all checked groups, used afterwards to drop memberships that are no
			// longer checked. AccountName and AccountType end up taken from the last checked
			// GroupItem visited.
			List<int> selectedGroup = new List<int>();
			foreach (object selectedItem in this.cobAccount.DropDownListBox.CheckedItems)
			{
				if(selectedItem is GAccountComboBox.GroupItem)
				{
					GAccountComboBox.GroupItem groupItem = selectedItem as GAccountComboBox.GroupItem;
                    if (null != groupItem)
                    {
                        this.contact.AccountName = groupItem.ContactNodeData.AccountName;
                        this.contact.AccountType = groupItem.ContactNodeData.AccountType;

                        // A checked "Ungrouped" item has a negative ID: it clears every group and
                        // returns at once, skipping the remaining checked items and the removal
                        // loop.
                        if (groupItem.ContactNodeData.GroupID < 0)
                        {
                            this.contact.Groups.Clear();
                            return true;
                        }
                        selectedGroup.Add(groupItem.ContactNodeData.GroupID);
                        if (!this.contact.Groups.Contains(groupItem.ContactNodeData.GroupID))
                        {
                            this.contact.Groups.Add(groupItem.ContactNodeData.GroupID);
                        }
                    }
				}
			}
			// Each group the contact still holds whose ID was not collected above is removed.
			foreach (IContactGroupProperty groupProperty in this.contact.Groups)
			{
				if (!selectedGroup.Contains(groupProperty.GroupId))
				{
					this.contact.Groups.Remove(groupProperty);
				}
			}
			return true;
		}

		/// <summary>
		/// The first call builds the middle-name text box and label, inserts their row and pushes
		/// the lower controls down. Later calls only replace the text.
		/// </summary>
		public void AddMiddleName(string middleName)
		{
			if(null == txtMiddleName)
			{
				txtMiddleName = new GTextBox();
				txtMiddleName.PlaceHolderText = ContactUtil.Instance.MiddleName;
                txtMiddleName.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
				// The new box shares the family-name box's X, width and height, and sits on the
				// row at Global.Scale(27).
				txtMiddleName.SetBounds(txtFamilyName.Location.X, Global.Scale(27), txtFamilyName.Width, txtFamilyName.Height);
				txtMiddleName.TabIndex = 2;
                
				GLabel labMiddleName = new GLabel();
				labMiddleName.Text = ContactUtil.Instance.MiddleName;
				labMiddleName.Font = labGivenName.Font;
				labMiddleName.Font = new Font(labMiddleName.Font, FontStyle.Bold);
				labMiddleName.TextAlign = ContentAlignment.MiddleRight;
                labMiddleName.SetBounds(labFamilyName.Location.X, txtMiddleName.Top, labFamilyName.Width, labFamilyName.Height);
				this.GControls.Add(labMiddleName);
				this.GControls.Add(txtMiddleName);

				// A given-name label below the family-name label means the names were swapped. In
				// that case the given-name row moves under the middle name; otherwise the
				// family-name row does, and the nickname row follows it.
				if(labGivenName.Location.Y > labFamilyName.Location.Y)
				{
					Global.AdjustCtrlTop(txtGivenName, txtMiddleName);
					labGivenName.Top = txtGivenName.Top;
					Global.AdjustCtrlTop(txtNickName, txtGivenName);
				}
				else
				{
					Global.AdjustCtrlTop(txtFamilyName, txtMiddleName);
					labFamilyName.Top = txtFamilyName.Top;
					Global.AdjustCtrlTop(txtNickName, txtFamilyName);
				}

                labNickName.Top = txtNickName.Top;
                Global.AdjustCtrlTop(txtNickName, txtFamilyName);
                labNickName.Top = txtNickName.Top;

                // The group combo, its label and the favorite box follow the nickname row; the
                // favorite box sits Global.Scale(2) lower to line up with the combo.
                Global.AdjustCtrlTop(cobAccount, txtNickName);
                labGroup.Top = cobAccount.Top;

                ckbFavor.Top = cobAccount.Top + Global.Scale(2);

                btnSwitchName.Location = new Point(btnSwitchName.Location.X, txtMiddleName.Top);
				// The control grows by one text-box height to fit the added row and moves up by
				// Global.Scale(6).
				this.Height += txtMiddleName.Height;
				this.Top -= Global.Scale(6);
			}

			txtMiddleName.Text = middleName;
		}

       

		/// <summary>
		/// A null contact means a new one: only the account/group choices are built. The
		/// middle-name row is added only when the contact has a non-empty middle name.
		/// </summary>
		public void LoadData(IContact contact)
		{
			this.contact = contact;
			if (null == contact)
			{
				this.AddAccountGroupItems();
				return;
			}

            txtFamilyName.Text = contact.FamilyName;
            txtGivenName.Text = contact.GivenName;
			ckbFavor.Checked = this.contact.Favorited;
			if(!string.IsNullOrEmpty(contact.MiddleName))
			{
				this.AddMiddleName(contact.MiddleName);
			}
			if(contact.NickNames.Count > 0)
			{
                txtNickName.Text = contact.NickNames[0].Value;
            }
			else
			{
				txtNickName.Text = string.Empty;
			}

            // While groups are still loading, OnGroupLoadComplete fills the combo later.
            if (!this.isGroupLoading)
			{
				this.SetGroupBoxData();
            }
		}

		/// <summary>
		/// Rebuilds the combo from the device's accounts and groups and checks the contact's
		/// current memberships. ItemCheckControlEnabled is off during the rebuild and back on at
		/// the end, and BeginUpdate is paired with EndUpdate in the finally block.
		/// </summary>
		void SetGroupBoxData()
		{
			if (null == this.contact)
			{
				return ;
			}
			if(null == this.device)
			{
				return;
			}
            cobAccount.ItemCheckControlEnabled = false;
            // Counts the index of the last added item. Starting at -1 and adding 2 per header and
            // Ungrouped pair gives 1 for that pair. For example, account A with two groups yields
            // A=0, Ungrouped=1, then groups at 2 and 3.
            int groupItemIndex = -1;
            string firstCheckedItem = string.Empty;
            
            cobAccount.BeginUpdate(); 
            try
            {
                cobAccount.Items.Clear();
                // With no accounts, one "Other" header with an Ungrouped item whose account name
                // and type are null is used. Item 0 is checked and all groups are listed under it.
                if (device.ContactManager.Accounts.Count == 0)
                {
                    GAccountComboBox.AccountItem accountItem = new GAccountComboBox.AccountItem(ML.GetText("INF_Other", "Other"), ML.GetText("INF_Other", "Other"));//"Other" default store
                    GAccountComboBox.GroupItem defaultItem = new GAccountComboBox.GroupItem(ML.GetText("ContactInfo.Ungrouped", "Ungrouped"), accountItem, new ContactNodeData(null, null, -1));
                    cobAccount.Items.Add(accountItem);
                    cobAccount.Items.Add(defaultItem);
                    groupItemIndex += 2;
                    cobAccount.DropDownListBox.SetItemChecked(0, true);
                    foreach (IContactGroup group in device.ContactManager.Groups)
                    {
                        cobAccount.Items.Add(new GAccountComboBox.GroupItem(group.Name, new ContactNodeData(group.AccountName, group.AccountType, group.Id)));
                        groupItemIndex += 1;
                        if (contact.Groups.Contains(group.Id))
                        {
                            cobAccount.Text = group.Name;
                            cobAccount.DropDownListBox.SetItemChecked(groupItemIndex, true);
                        }
                    }
                }
                else
                {
                    foreach (IContactAccount account in device.ContactManager.Accounts)
                    {
                        // The contact is non-null here, so on iOS only the account whose name and
                        // type match the contact's is listed.
                        if (MainForm.CurrentIsIOS && (contact == null
                            && account.Kind != AccountKind.IsLocalAccount
                            || contact != null && (contact.AccountType != account.Type
                            || account.Name != contact.AccountName)))
                        {
                            continue;
                        }
                        GAccountComboBox.AccountItem comboItem = new GAccountComboBox.AccountItem(account.Name, account.Type);
                        GAccountComboBox.GroupItem defaultItem = new GAccountComboBox.GroupItem(ML.GetText("ContactInfo.Ungrouped", "Ungrouped"), comboItem, new ContactNodeData(account.Name, account.Type, -1));
                        cobAccount.Items.Add(comboItem);
                        cobAccount.Items.Add(defaultItem);
                        groupItemIndex += 2;
                        // A contact with no groups gets the Ungrouped item of its own account
                        // checked, and that account's header text is kept for display.
                        if (contact.Groups.Count == 0 && contact.AccountName == account.Name)
                        {
                            firstCheckedItem = comboItem.ToString();
                            cobAccount.DropDownListBox.SetItemChecked(groupItemIndex, true);
                        }
                        foreach (IContactGroup group in device.ContactManager.Groups)
                        {
                            if (group.AccountName == account.Name)
                            {
                                cobAccount.Items.Add(new GAccountComboBox.GroupItem(group.Name, comboItem, new ContactNodeData(account.Name, account.Type, group.Id)));
                                groupItemIndex += 1;
                                // Each group the contact belongs to is checked, and the combo text
                                // ends up as the last matching group's name.
                                if (contact.Groups.Contains(group.Id))
                                {
                                    cobAccount.Text = group.Name;
                                    cobAccount.DropDownListBox.SetItemChecked(groupItemIndex, true);
                                }
                            }
                        }
                    }
                }
            }
            finally
            {
                cobAccount.EndUpdate();
            }
            // With several groups a count is appended, e.g. "Work(3)". With none, the account
            // header is shown, or an empty string when no account matched.
            if (contact.Groups.Count > 1)
            {
                cobAccount.Text += "(" + contact.Groups.Count.ToString() + ")";
            }
            else if (contact.Groups.Count == 0)
            {
                cobAccount.Text = firstCheckedItem;
            }

            cobAccount.ItemCheckControlEnabled = true;
		}

		/// <summary>
		/// Builds the combo for a new contact. groupIndex -3 marks "no preselected group"; a
		/// CreateNewContactForm host supplies its GroupID instead.
		/// </summary>
		void AddAccountGroupItems()
		{
            cobAccount.ItemCheckControlEnabled = false;
            int groupItemIndex = -1;
            cobAccount.BeginUpdate();
            try
            {
                cobAccount.Items.Clear();
                if (MainForm.CurrentIsIOS)
                {
                    device.ContactManager.Accounts.Find("Local");
                }
                int groupIndex = -3;
                if (this.FindForm() is CreateNewContactForm)
                {
                    groupIndex = (this.FindForm() as CreateNewContactForm).GroupID;
                }
			    if (device.ContactManager.Accounts.Count == 0)
			    {
				    GAccountComboBox.AccountItem accountItem = new GAccountComboBox.AccountItem(ML.GetText("INF_Other", "Other"), ML.GetText("INF_Other", "Other"));//"Other" default store
				    GAccountComboBox.GroupItem defaultItem = new GAccountComboBox.GroupItem(ML.GetText("ContactInfo.Ungrouped", "Ungrouped"), accountItem, new ContactNodeData(null, null, -1));
				    cobAccount.Items.Add(accountItem);
				    cobAccount.Items.Add(defaultItem);
				    groupItemIndex += 2;
				    foreach (IContactGroup group in device.ContactManager.Groups)
				    {
					    cobAccount.Items.Add(new GAccountComboBox.GroupItem(group.Name, accountItem, new ContactNodeData(group.AccountName, group.AccountType, group.Id)));
					    groupItemIndex += 1;
					    // && binds tighter than ||, so a group is checked when the contact exists
					    // and holds it, or when its ID equals the preselected groupIndex.
					    if (this.contact != null && contact.Groups.Contains(group.Id) || groupIndex == group.Id)
					    {
						    cobAccount.Text = group.Name;
						    cobAccount.DropDownListBox.SetItemChecked(groupItemIndex, true);
					    }
				    }
			    }
			    else
			    {
				    foreach (IContactAccount account in device.ContactManager.Accounts)
				    {
                        if (MainForm.CurrentIsIOS && (contact == null
                            && account.Kind != AccountKind.IsLocalAccount
                            || contact != null && (contact.AccountType != account.Type
                            || account.Name != contact.AccountName)
                            ))
                        {
                            continue;
                        }
					    GAccountComboBox.AccountItem comboItem = new GAccountComboBox.AccountItem(account.Name, account.Type);
					    cobAccount.Items.Add(comboItem);
					    cobAccount.Items.Add(new GAccountComboBox.GroupItem(ML.GetText("ContactInfo.Ungrouped", "Ungrouped"), comboItem, new ContactNodeData(account.Name, account.Type, -1)));
					    // Without a preselected group, index 1 is checked, which is the first
					    // listed account's Ungrouped item; later accounts check that same index
					    // again.
					    if (groupIndex == -3)
					    {
						    cobAccount.DropDownListBox.SetItemChecked(1, true);
					    }
					    foreach (IContactGroup group in device.ContactManager.Groups)
					    {
						    if (group.AccountName == account.Name)
						    {
							    // Items.Add returns the new item's index, so here the index comes
							    // from the combo itself rather than from counting.
							    groupItemIndex = cobAccount.Items.Add(new GAccountComboBox.GroupItem(group.Name, comboItem, new ContactNodeData(account.Name, account.Type, group.Id)));
							    if (groupIndex == group.Id)
							    {
								    cobAccount.Text = group.Name;
								    cobAccount.DropDownListBox.SetItemChecked(groupItemIndex, true);
							    }
						    }
					    }
				    }
                    // When index 1 (the first Ungrouped item) is selected, the first account's
                    // header is shown as the text.
                    if (cobAccount.SelectedIndex == 1)
                    {
                        cobAccount.Text = (cobAccount.Items[0] as GAccountComboBox.AccountItem).ToString();
                    }
			    }
            }
            finally
            {
                cobAccount.EndUpdate();
                cobAccount.ItemCheckControlEnabled = true;
            }
        }

		/// <summary>
		/// Summarises the checked GroupItems, ignoring the item at index 0, into the combo text.
		/// Several give the first one's text plus a count, e.g. "Family(2)". A single Ungrouped
		/// item shows its account header, a single group shows its name, and none clears the text.
		/// </summary>
		void cobAccount_DropDownClosed(object sender, EventArgs e)
		{
			List<object> checkedItems = new List<object>();
			if(cobAccount.DropDownListBox.CheckedItems.Count >= 1)
			{
				for(int i = 0; i < cobAccount.DropDownListBox.CheckedItems.Count; i++)
				{
					if(cobAccount.DropDownListBox.CheckedItems[i] is GAccountComboBox.GroupItem
					&& cobAccount.DropDownListBox.CheckedItems[i] != cobAccount.DropDownListBox.Items[0])
					{
						checkedItems.Add(cobAccount.DropDownListBox.CheckedItems[i]);
					}
				}
			}
            if (checkedItems.Count > 1)
            {
                cobAccount.Text = checkedItems[0].ToString() + "(" + checkedItems.Count.ToString() + ")";
				return;
			}
			else if (checkedItems.Count == 1)
			{
                if (checkedItems[0] is GAccountComboBox.GroupItem)
                {
                    GAccountComboBox.GroupItem groupItem = checkedItems[0] as GAccountComboBox.GroupItem;
                    if (null != groupItem)
                    {
                        if (groupItem.ContactNodeData.GroupID < 0 )
                        {
                            cobAccount.Text = groupItem.AccountItem.ToString();
                            return;
                        }
                        cobAccount.Text = groupItem.Name;
                        return;
                    }
                }
			}
            else
            {
                cobAccount.Text = string.Empty;
            }
		}
        
		/// <summary>
		/// Only the texts of the two boxes are swapped; their positions stay where they are.
		/// </summary>
		void btnSwitchName_Click(object sender, EventArgs e)
		{
			string s = txtFamilyName.Text;
			txtFamilyName.Text = txtGivenName.Text;
			txtGivenName.Text = s;
		}

		/// <summary>
		/// Returning false tells the host that no further items can be added to this editor.
		/// </summary>
		public bool IsAddNewItemAllowed {
			get {
				return false;
			}
		}
		
		/// <summary>
		/// Handlers are stored in the component's Events list under itemAddedEventKey, and
		/// ItemRemoved uses itemRemovedEventKey the same way.
		/// </summary>
		public event EventHandler ItemAdded {
			add { Events.AddHandler(itemAddedEventKey, value); }
			remove { Events.RemoveHandler(itemAddedEventKey, value); }
		}
		
		public event EventHandler ItemRemoved {
			add { Events.AddHandler(itemRemovedEventKey, value); }
			remove { Events.RemoveHandler(itemRemovedEventKey, value); }
		}
		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code
		
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.ckbFavor = new WUL.Ctrls.GCheckBox();
            this.btnSwitchName = new WUL.Ctrls.GButton();
            this.labGivenName = new WUL.Ctrls.GLabel();
            this.labFamilyName = new WUL.Ctrls.GLabel();
            this.labNickName = new WUL.Ctrls.GLabel();
            this.labGroup = new WUL.Ctrls.GLabel();
            this.txtNickName = new WUL.Ctrls.GTextBox();
            this.txtFamilyName = new WUL.Ctrls.GTextBox();
            this.txtGivenName = new WUL.Ctrls.GTextBox();
            this.cobAccount = new IxtaDor.DeviceRes.Information.Contact.GAccountComboBox();
            this.SuspendLayout();
            // 
            // ckbFavor
            // 
            this.ckbFavor.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.ckbFavor.AutoSize = true;
            this.ckbFavor.Location = new System.Drawing.Point(238, 94);
            this.ckbFavor.Name = "ckbFavor";
            this.ckbFavor.Size = new System.Drawing.Size(15, 15);
            this.ckbFavor.SkinName = "FavorCheckbox";
            this.ckbFavor.TabIndex = 6;
            this.ckbFavor.TabStop = true;
            this.ckbFavor.ToolTip = "Favor";
            // 
            // btnSwitchName
            // 
            this.btnSwitchName.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnSwitchName.BackgroundSkin = "";
            this.btnSwitchName.GlyphSkin = "BtnSwitchName";
            this.btnSwitchName.Location = new System.Drawing.Point(240, 15);
            this.btnSwitchName.Name = "btnSwitchName";
            this.btnSwitchName.Size = new System.Drawing.Size(20, 20);
            this.btnSwitchName.TabIndex = 5;
            this.btnSwitchName.UseSysBackground = false;
            this.btnSwitchName.Click += new System.EventHandler(this.btnSwitchName_Click);
            // 
            // labGivenName
            // 
            this.labGivenName.Location = new System.Drawing.Point(0, 1);
            this.labGivenName.Name = "labGivenName";
            this.labGivenName.Size = new System.Drawing.Size(87, 21);
            this.labGivenName.Text = "Given Name";
            this.labGivenName.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // labFamilyName
            // 
            this.labFamilyName.Location = new System.Drawing.Point(0, 31);
            this.labFamilyName.Name = "labFamilyName";
            this.labFamilyName.Size = new System.Drawing.Size(87, 21);
            this.labFamilyName.Text = "Family Name";
            this.labFamilyName.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // labNickName
            // 
            this.labNickName.Location = new System.Drawing.Point(0, 61);
            this.labNickName.Name = "labNickName";
            this.labNickName.Size = new System.Drawing.Size(87, 21);
            this.labNickName.Text = "Nick Name";
            this.labNickName.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // labGroup
            // 
            this.labGroup.Location = new System.Drawing.Point(0, 91);
            this.labGroup.Name = "labGroup";
            this.labGroup.Size = new System.Drawing.Size(87, 21);
            this.labGroup.Text = "Group";
            this.labGroup.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // txtNickName
            // 
            this.txtNickName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.txtNickName.Location = new System.Drawing.Point(93, 61);
            this.txtNickName.MaxLength = 100;
            this.txtNickName.Name = "txtNickName";
            this.txtNickName.PlaceHolderText = "Nick Name";
            this.txtNickName.Size = new System.Drawing.Size(138, 24);
            this.txtNickName.TabIndex = 3;
            this.txtNickName.TabStop = true;
            // 
            // txtFamilyName
            // 
            this.txtFamilyName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.txtFamilyName.Location = new System.Drawing.Point(93, 31);
            this.txtFamilyName.MaxLength = 100;
            this.txtFamilyName.Name = "txtFamilyName";
            this.txtFamilyName.PlaceHolderText = "Family Name";
            this.txtFamilyName.Size = new System.Drawing.Size(138, 24);
            this.txtFamilyName.TabIndex = 2;
            this.txtFamilyName.TabStop = true;
            // 
            // txtGivenName
            // 
            this.txtGivenName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.txtGivenName.Location = new System.Drawing.Point(93, 1);
            this.txtGivenName.MaxLength = 100;
            this.txtGivenName.Name = "txtGivenName";
            this.txtGivenName.PlaceHolderText = "Given Name";
            this.txtGivenName.Size = new System.Drawing.Size(138, 24);
            this.txtGivenName.TabIndex = 1;
            this.txtGivenName.TabStop = true;
            // 
            // cobAccount
            // 
            this.cobAccount.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.cobAccount.CheckBoxes = true;
            this.cobAccount.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cobAccount.DropDownWidth = 280;
            this.cobAccount.ItemCheckControlEnabled = true;
            this.cobAccount.ItemHeight = 18;
            this.cobAccount.Location = new System.Drawing.Point(93, 91);
            this.cobAccount.MaxDropDownItems = 18;
            this.cobAccount.Name = "cobAccount";
            this.cobAccount.Size = new System.Drawing.Size(138, 21);
            this.cobAccount.TabIndex = 4;
            this.cobAccount.TabStop = true;
            this.cobAccount.DropDownClosed += new System.EventHandler(this.cobAccount_DropDownClosed);
            // 
            // ContactNameItemControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.GControls.Add(this.txtNickName);
            this.GControls.Add(this.txtFamilyName);
            this.GControls.Add(this.txtGivenName);
            this.GControls.Add(this.ckbFavor);
            this.GControls.Add(this.btnSwitchName);
            this.GControls.Add(this.labGroup);
            this.GControls.Add(this.labNickName);
            this.GControls.Add(this.labFamilyName);
            this.GControls.Add(this.labGivenName);
            this.GControls.Add(this.cobAccount);
            this.Name = "ContactNameItemControl";
            this.Size = new System.Drawing.Size(266, 136);
            this.Load += new System.EventHandler(this.ContactNameItemControl_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

		}

		#endregion
	}
}
