/*
 * Lets the user pick SMS recipients from a checkable contact list, filtered by a contact group
 * chosen in the combo box and by a text search. The constructor copies the caller's numbers into
 * the selection list. It then either uses the already-synced contacts and pinyin map or shows a
 * loading mask and builds them once the device's contact load completes. Assigning Contacts
 * rebuilds the group combo box, and assigning PinyinGroupMap redraws the list and its count label,
 * so both loading and group changes work by setting these properties. Selecting or deselecting a
 * row adds or removes its NumberMap in numberList, which SmsNumberList exposes to the caller after
 * OK.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;
using System.Windows.Forms;
using ZALRELIN.Device;
using IxtaDor.Controls;
using System.Linq;
using System.Drawing;
using System.Text.RegularExpressions;
using WUL.Ctrls;
using WUL.Localization;

namespace IxtaDor.DeviceRes.Information.SMS
{
	public class SearchContactForm : BaseForm
	{


		/// <summary>
		/// Created only when contacts still have to be loaded; it stays null when the device was
		/// already synced, which is why progress updates check it first.
		/// </summary>
		private LoadingControl loadMask = null;
		private IMobileDevice curDevice;
		private IContactList contacts;
		/// <summary>
		/// The working selection; rows whose NumberMap is in this list are shown selected, and
		/// select events and OK add or remove entries in place.
		/// </summary>
		private List<NumberMap> numberList;
		/// <summary>
		/// Raised around Items.Clear so lvContact_SelectItem ignores any select events fired while
		/// the list is emptied and leaves numberList untouched.
		/// </summary>
		private bool isClear = false;
		/// <summary>
		/// Map of all contacts, kept so that picking combo item 0 can put it back after a group or
		/// favorites map has replaced PinyinGroupMap.
		/// </summary>
		private SortedDictionary<string, NumberMap> searchMap;
		/// <summary>
		/// Map currently shown in the list and searched by SearchItem.
		/// </summary>
		private SortedDictionary<string, NumberMap> pinyinGroupMap;
		/// <summary>
		/// Set when a group choice empties the search box, so the next empty-text event is skipped
		/// instead of rebuilding the list.
		/// </summary>
		private bool cboSelected = false;

		List<NumberMap> tempNumberList = new List<NumberMap>(); //用来记录用户选中的联系人

		/// <summary>
		/// Decides the search mode: input made only of these characters is matched via pinyin
		/// against the map keys, anything else against contact names.
		/// </summary>
		private Regex regex = new Regex(@"^[a-zA-z0-9]+$");

		/// <summary>
		/// Text of combo item 0; cboGroup_SelectedIndexChanged compares against it to recognise the
		/// all-contacts entry.
		/// </summary>
		string cboDefaultValue = ML.GetText("ContactInfo.AllContacts", "All Contacts");


		
		/// <summary>
		/// Raised by the background load; marshals to the UI thread before the mask is touched.
		/// </summary>
		private void task_ProgressChanged(object sender, ProgressChangedEventArgs e)
		{
			this.SafeInvoke(new ProgressChangedEventHandler(SafeLoadContactsProgress), sender, e);
		}
		private void SafeLoadContactsProgress(object sender, ProgressChangedEventArgs e)
		{
			if (loadMask != null)
				loadMask.ProgressPercentage = e.ProgressPercentage;
		}
		
		private void ContactsLoaded(object sender, SyncCompletedEventArgs e)
		{
			this.SafeInvoke(new MethodInvoker(HideMask));
		}

		/// <summary>
		/// Setting Contacts first fills the group combo box, then setting PinyinGroupMap fills the
		/// list; searchMap shares the same map so it serves as the all-contacts view.
		/// </summary>
		private void HideMask()
		{
			Contacts = curDevice.ContactManager.Contacts;
			PinyinGroupMap = SMSUtil.InitPinYinMap(curDevice.ContactManager.Contacts, false);
			this.searchMap = PinyinGroupMap;
			loadMask.Hide();
		}


		/// <summary>
		/// Empties the list and adds one row per map entry in key order, preselecting rows already
		/// in numberList; a null map leaves the list as it is.
		/// </summary>
		private void InitLvContact(SortedDictionary<string, NumberMap> sortmaps)
		{
			if (sortmaps == null)
				return;
			this.lvContact.BeginUpdate();
			try
			{
				isClear = true;
				lvContact.Items.Clear();
				isClear = false;
				foreach (KeyValuePair<string, NumberMap> p in sortmaps)
				{
					ContactListItem item = new ContactListItem(p.Value.Name.Replace("\n", " "), p.Value.Number);
					item.Tag = p.Value;

					lvContact.Items.Add(item);
					SetItemCheck(item, p);
				}
			}
			finally
			{ this.lvContact.EndUpdate(); }
		}

		/// <summary>
		/// Duplicates in the caller's numberList, judged by Equals, are dropped while copying.
		/// </summary>
		public SearchContactForm(ZALRELIN.Device.IMobileDevice device, List<NumberMap> numberList, SortedDictionary<string, NumberMap> pinyinContactMap)
		{
			InitializeComponent();

			this.plSearch.PlaceHolderText = ML.GetText("INF_SearchContact", "Search Contacts or Numbers");

			this.chkAll.Parent = this.hCheck;
			this.chkAll.Location = new Point((this.hCheck.Width - this.chkAll.Width) / 2, (this.hCheck.Height - this.chkAll.Height) / 2);
			
			curDevice = device;
			tempNumberList = new List<NumberMap>();

			if (numberList != null && numberList.Count > 0)
			{
				foreach (NumberMap f in numberList)
				{
					if (tempNumberList.IndexOf(f) == -1) tempNumberList.Add(f);
				}
			}
			
			// From here the form works on the copy, not on the caller's list object.
			this.numberList = tempNumberList;

			// With synced contacts the caller's prebuilt pinyin map is used directly; otherwise
			// the list stays empty until ContactsLoaded fires.
			if (device.ContactManager.SyncState == SyncState.Synced)
			{ 
				Contacts = device.ContactManager.Contacts;
				PinyinGroupMap = pinyinContactMap;
				searchMap = pinyinContactMap;
			}
			else
			{ 
				// The mask covers the whole client area and is brought in front of the other
				// controls while loading.
				this.loadMask = new IxtaDor.Controls.LoadingControl();
				this.loadMask.Bounds = ClientRectangle;
				GControls.Add(this.loadMask);
				this.loadMask.BringToFront();
				device.ContactManager.Load(ContactsLoaded, null).ProgressChanged += new ProgressChangedEventHandler(task_ProgressChanged);
			}

		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			SetSelectLabelText();

			this.lvContact.HighlightNoFocusBackColor = Global.HighlightNoFocusBackColor;
			this.lvContact.HotlightBackColor = Global.HotlightBackColor;
			this.lvContact.HighlightBackColor = Global.HighlightBackColor;
		}


		private void AddMap(string value,NumberMap map)
		{
			if (!this.searchMap.ContainsKey(value))
			{ 
				this.searchMap.Add(value,map);
			}
		}
		

		/// <summary>
		/// Matches the row against numberList by name and number; on a match the row is selected
		/// and its Tag becomes the very object stored in numberList. Returns the row's Checked
		/// state.
		/// </summary>
		private bool SetItemCheck(ContactListItem item, KeyValuePair<string, NumberMap> pair)
		{
			if (numberList != null && numberList.Count > 0)
			{ 
				foreach (NumberMap nm in numberList)
				{
					if (nm.Name == pair.Value.Name && nm.Number == pair.Value.Number)
					{
						item.Tag = nm;
						item.Selected = true;
					}
			}
			}
			return ((ContactListItem)item).Checked;
		}

		/// <summary>
		/// Returns the first entry of numberList with the same number, name and type, or null if
		/// none matches.
		/// </summary>
		private NumberMap GetSameItem(NumberMap map)
		{
			foreach (NumberMap nm in numberList)
			{
				if (map.Number == nm.Number && map.Name == nm.Name && map.Type == nm.Type)
					return nm;
			}
			return null;
		}


		/// <summary>
		/// An empty string shows the whole current map; otherwise the list is rebuilt with only
		/// matching entries, and the select-all box is set to whether every shown row is selected.
		/// </summary>
		private void SearchItem(string str)
		{
			this.lvContact.BeginUpdate();
			try
			{
				if (!string.IsNullOrEmpty(str))
				{
					isClear = true;
					lvContact.Items.Clear();
					isClear = false;
					int checkItemCount=0;
					foreach (KeyValuePair<string, NumberMap> p in PinyinGroupMap)
					{
						bool ismatch = false;
						// The pinyin form of the input, with spaces removed and lower-cased, must
						// occur in the key with its spaces removed.
						if (regex.IsMatch(str))
						{
							string s = PinyinConverter.Convert(str, PinyinStyles.SpaceSeparated);
							if (p.Key.Replace(" ", "").Contains(s.Replace(" ", "").ToLower()))
								ismatch = true;
						}
						else
						{ 
							// Other input, such as Chinese characters, is matched case-sensitively
							// against the contact name.
							if (p.Value.Name.Contains(str))
								ismatch = true;
						}

						if (ismatch)
						{
							ContactListItem item = new ContactListItem(p.Value.Name.Replace("\n", " "), p.Value.Number);
							item.Tag = p.Value;
							lvContact.Items.Add(item);
							if (SetItemCheck(item, p))
								checkItemCount++;
						}
					}

					
                    // Requiring at least one selected row keeps the box unchecked when nothing
                    // matched.
                    if (lvContact.SelectedItems.Count> 0 && lvContact.SelectedItems.Count == lvContact.Items.Count)
                    {
                        chkAll.Checked = true;
                    }
                    else
                    {
                        chkAll.Checked = false;
                    }
				}
				else { InitLvContact(PinyinGroupMap); }

			}
			finally
			{ this.lvContact.EndUpdate(); }
			
		}


		/// <summary>
		/// Converts full-width characters to half-width: the ideographic space (12288) becomes a
		/// normal space, and characters 65281 to 65374 are shifted down by 65248, e.g. full-width
		/// '１' (65297) becomes '1' (49) and 'Ａ' (65313) becomes 'A' (65).
		/// </summary>
		private string ToDBC(string input)
		{
			char[] c = input.ToCharArray();
			for (int i = 0; i < c.Length; i++)
			{
				if (c[i] == 12288)
				{
					c[i] = (char)32;
					continue;
				}
				if (c[i] > 65280 && c[i] < 65375)
					c[i] = (char)(c[i] - 65248);
			}
			return new string(c);
		}
		
		private void SearchContact()
		{
			// Text equal to the placeholder counts as no input and is ignored.
			if (this.plSearch.Text != this.plSearch.PlaceHolderText)
			{
				string value = string.Empty;
				if (this.plSearch.Text != null && this.plSearch.Text.Length > 0)
				{
					value = ToDBC(this.plSearch.Text);//注意要把用户输入的全角转为半角，可不处理,会引起当联系人名字为全角时搜索不到
				}
				this.chkAll.Checked = false;
				SearchItem(value);
			}
		}

		/// <summary>
		/// Item 0 is all contacts and item 1 favorites; device groups follow from index 2, which
		/// cboGroup_SelectedIndexChanged relies on when mapping back to ContactManager.Groups.
		/// </summary>
		private void InitCombobox()
		{
			this.cboGroup.BeginUpdate();
			try
			{
				cboGroup.Items.Clear();
				cboGroup.Items.Add(cboDefaultValue);
				cboGroup.Items.Add(ML.GetText("ContactInfo.FavourContacts", "Favorites"));

				foreach (IContactGroup group in curDevice.ContactManager.Groups)
				{
					// Groups are listed only on Android devices, and only those with a name.
					if ((curDevice.DeviceInfo.OSPlatform == MobilePlatformID.Android) && !string.IsNullOrEmpty(group.Name))
						cboGroup.Items.Add(SMSUtil.FilterSystomGroupNameString(group.Name));
				}
				this.cboGroup.Text = cboDefaultValue;
			}
			finally
			{ this.cboGroup.EndUpdate(); }
		}
		
		
		
		private void chkName_Click(object sender, EventArgs e)
		{
			if (chkAll.Checked)
			{
				lvContact.SelectAll();
			}
			else
			{
				lvContact.ClearSelected();
			}
		}



		/// <summary>
		/// Switches the shown map: index 0 restores searchMap, index 1 builds a favorites map, and
		/// higher indexes build a map for a device group; the PinyinGroupMap setter then redraws
		/// the list.
		/// </summary>
		private void cboGroup_SelectedIndexChanged(object sender, EventArgs e)
		{
			if(this.chkAll.Checked)
				this.chkAll.Checked = false;
			

			if (cboGroup.SelectedIndex > -1)
			{

				// Choosing anything other than all contacts empties the search box so the chosen
				// set is shown unfiltered.
				if (cboGroup.Text != cboDefaultValue)
				{
					cboSelected = true;
					plSearch.Text = string.Empty;
				}

				if (cboGroup.SelectedIndex == 0)
				//相当与选择了All选项.
				{
					
					PinyinGroupMap = searchMap;
					return;
				}
				else
				{
					if (cboGroup.SelectedIndex > 1)
					{
						
						// Example: combo index 3 maps to Groups[1], because items 0 and 1 are the
						// fixed entries.
						IContactGroup group = curDevice.ContactManager.Groups[cboGroup.SelectedIndex - 2];
						
						
						
						if (group != null)
						{
							PinyinGroupMap = SMSUtil.InitGroupPinYinMap(contacts, (int)group.Id);
							
						}
					}
					else
					{

						List<IContact> faworitContactList = new List<IContact>();
						foreach (IContact ic in contacts)
						{
							if (ic.Favorited)
								faworitContactList.Add(ic);
						}
						PinyinGroupMap = SMSUtil.InitFavorMap(faworitContactList);
					}
				}
			}
		}

		/// <summary>
		/// Drives the three-state select-all box: all rows selected checks it, some selected makes
		/// it indeterminate, none clears it.
		/// </summary>
		private void lvContact_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (lvContact.SelectedItems.Count > 0 && lvContact.SelectedItems.Count == lvContact.Items.Count)
			{
				chkAll.Checked = true;
			}
			else if (lvContact.SelectedItems.Count > 0)
			{
				chkAll.CheckState = System.Windows.Forms.CheckState.Indeterminate;
			}
			else 
			{
				chkAll.Checked = false;
			}
		}


		/// <summary>
		/// Only a different list object triggers InitCombobox.
		/// </summary>
		public IContactList Contacts
		{
			get { return contacts; }
			set
			{
				if (value != contacts)
				{
					contacts = value;
					InitCombobox();
				}
			}

		}

		/// <summary>
		/// Assigning a different map rebuilds the list and shows its entry count, e.g. "(12)";
		/// assigning the same map does nothing.
		/// </summary>
		public SortedDictionary<string, NumberMap> PinyinGroupMap
		{
			get { return pinyinGroupMap; }
			set {
				if (pinyinGroupMap != value)
				{ 
					pinyinGroupMap = value;
					InitLvContact(pinyinGroupMap);
					lblCurrentCount.Text = string.Format("({0})", value.Count);
				}
			}
		}


		/// <summary>
		/// Read by the caller after the dialog to get the chosen recipients; setting a new list
		/// only repaints.
		/// </summary>
		public List<NumberMap> SmsNumberList
		{
			get { return this.numberList; }
			set
			{
				if (value != numberList)
				{
					numberList = value;
					Invalidate();
				}
			}
		}

		private void edtSearch_TextChanged(object sender, EventArgs e)
		{
			// If the text became empty right after a group choice, the flag is reset and no search
			// runs, so the group's list is not replaced.
			if (cboSelected && String.IsNullOrEmpty(plSearch.Text))
			{
				cboSelected = false;
				return;
			}
			SearchContact(); 
		}

		private void btnCancel_Click(object sender, EventArgs e)
		{
			DialogResult = System.Windows.Forms.DialogResult.Cancel;
			Close();
		}

		private void lvContact_ItemCheck(object sender, ItemCheckEventArgs e)
		{
			CheckState cs = e.NewValue;
			ContactListItem obj = (ContactListItem)(lvContact.Items[e.Index]);
			SetCheck(obj);
		}
		/// <summary>
		/// Clears the select-all box as soon as a row other than newItem is unchecked; newItem
		/// itself is not tested. If the loop finishes, i equals the row count and the box is
		/// checked, which also happens for an empty list.
		/// </summary>
		private void SetCheck(ContactListItem newItem)
		{
			int i = 0;
			foreach (ContactListItem item in lvContact.Items)
			{
				if (!item.Checked && (item != newItem))
				{
					chkAll.Checked = false;
					return;
				}
				i++;
			}
			chkAll.Checked = lvContact.Items != null && lvContact.Items.Count == i;
		}

		/// <summary>
		/// Adds every selected row's NumberMap not yet in numberList; setting DialogResult to OK
		/// closes a modal dialog, after which the caller reads SmsNumberList.
		/// </summary>
		private void btnOk_Click(object sender, EventArgs e)
		{
			foreach (ContactListItem item in lvContact.Items)
			{
				if (item.Selected)
				{
					if (!numberList.Contains((NumberMap)item.Tag))
					{
						numberList.Add((NumberMap)item.Tag);
					}
				}
			}

			DialogResult = System.Windows.Forms.DialogResult.OK;
		}

		private void SearchContact_FormClosed(object sender, FormClosedEventArgs e)
		{
			if (DialogResult != System.Windows.Forms.DialogResult.OK)
				numberList = tempNumberList;
			Close();
		}

		private void edtSearch_ButtonClick(object sender, EventArgs e)
		{
			SearchContact();
		}

		/// <summary>
		/// Keeps numberList in step with the list: selecting a row adds its NumberMap and
		/// deselecting removes it; events while isClear is set are ignored, but the label is
		/// refreshed either way.
		/// </summary>
		private void lvContact_SelectItem(object sender, GCustomListSelectItemEventArgs e)
		{
			ContactListItem item = e.Item as ContactListItem;
			if (item != null && !isClear)
			{
				if (item.Selected)
				{
					if (!numberList.Contains((NumberMap)item.Tag))
					{
						numberList.Add((NumberMap)item.Tag);
					}
				}
				else
				{
					if (numberList.Contains((NumberMap)item.Tag))
					{
						numberList.Remove((NumberMap)item.Tag);
					}
				}
			}
			SetSelectLabelText();
		}

		/// <summary>
		/// Shows the number of checked rows in the bottom label, or empties the label when none is
		/// checked.
		/// </summary>
		private void SetSelectLabelText()
		{
			string lefttip = string.Empty;
			int count = 0;
			
			foreach (ContactListItem item in lvContact.Items)
			{ 
				if (item.Checked)
					count ++;
			}
			
			if (count > 0)
			{ 
				lefttip = ML.GetText("INF_ContactsSelect", "{0} Contacts selected.");
				this.lbContent.Text = string.Format(lefttip, count.ToString());
			}
			else
			{ 
				lefttip = ML.GetText("INF_ContactSelect", "{0} Contact selected.");
				this.lbContent.Text = string.Empty;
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


		#region Designer generated code

		private void InitializeComponent()
		{
			this.btnOK = new WUL.Ctrls.GButton();
			this.btnCancel = new WUL.Ctrls.GButton();
			this.lblselect = new WUL.Ctrls.GLabel();
			this.chkAll = new WUL.Ctrls.GCheckBox();
			this.cboGroup = new WUL.Ctrls.GComboBox();
			this.lblCurrentCount = new WUL.Ctrls.GLabel();
			this.lvContact = new WUL.Ctrls.GCustomListView();
			this.hCheck = new WUL.Ctrls.GHeader.GHeaderItem();
			this.hName = new WUL.Ctrls.GHeader.GHeaderItem();
			this.hNumber = new WUL.Ctrls.GHeader.GHeaderItem();
			this.lbContent = new WUL.Ctrls.GLabel();
			this.plSearch = new IxtaDor.Controls.SearchControl();
			this.SuspendLayout();
			// 
			// btnOK
			// 
			this.btnOK.BackgroundSkin = "BlueButton";
			this.btnOK.Location = new System.Drawing.Point(285, 389);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(90, 31);
			this.btnOK.TabIndex = 3;
			this.btnOK.Text = "OK";
			this.btnOK.Click += new System.EventHandler(this.btnOk_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(381, 391);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(90, 31);
			this.btnCancel.TabIndex = 4;
			this.btnCancel.Text = "Cancel";
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// lblselect
			// 
			this.lblselect.AutoSize = true;
			this.lblselect.Location = new System.Drawing.Point(7, 48);
			this.lblselect.Name = "lblselect";
			this.lblselect.Size = new System.Drawing.Size(88, 14);
			this.lblselect.Text = "Select Contact";
			// 
			// chkAll
			// 
			this.chkAll.Location = new System.Drawing.Point(13, 68);
			this.chkAll.Name = "chkAll";
			this.chkAll.Size = new System.Drawing.Size(21, 21);
			this.chkAll.TabStop = true;
			this.chkAll.Click += new System.EventHandler(this.chkName_Click);
			// 
			// cboGroup
			// 
			this.cboGroup.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cboGroup.ItemHeight = 20;
			this.cboGroup.Location = new System.Drawing.Point(12, 12);
			this.cboGroup.Name = "cboGroup";
			this.cboGroup.Size = new System.Drawing.Size(174, 22);
			this.cboGroup.TabStop = true;
			this.cboGroup.SelectedIndexChanged += new System.EventHandler(this.cboGroup_SelectedIndexChanged);
			// 
			// lblCurrentCount
			// 
			this.lblCurrentCount.AutoSize = true;
			this.lblCurrentCount.Location = new System.Drawing.Point(192, 15);
			this.lblCurrentCount.Name = "lblCurrentCount";
			this.lblCurrentCount.Size = new System.Drawing.Size(14, 14);
			this.lblCurrentCount.Text = "0";
			// 
			// lvContact
			// 
			this.lvContact.BackColor = System.Drawing.Color.White;
			this.lvContact.BackgroundSkin = "ListBox";
			this.lvContact.CheckBoxes = true;
			this.lvContact.CheckBoxSelectMode = true;
			this.lvContact.Columns.AddRange(new WUL.Ctrls.GHeader.GHeaderItem[] {
			this.hCheck,
			this.hName,
			this.hNumber});
			this.lvContact.FixedItemSize = 27;
			this.lvContact.GridLines = WUL.Ctrls.ListViewGridLines.Horizontal;
			this.lvContact.GridLinesColor = System.Drawing.Color.FromArgb(240, 245, 249);
			this.lvContact.HeaderHeight = 26;
			this.lvContact.HighlightBackColor = System.Drawing.Color.FromArgb(232, 244, 253);
			this.lvContact.HighlightForeColor = System.Drawing.Color.FromArgb(92, 92, 92);
			this.lvContact.HotlightBackColor = System.Drawing.Color.FromArgb(247, 250, 253);
			this.lvContact.Location = new System.Drawing.Point(10, 67);
			this.lvContact.Name = "lvContact";
			this.lvContact.ScrollBarSize = new System.Drawing.Size(8, 8);
			this.lvContact.SelectionMode = System.Windows.Forms.SelectionMode.MultiSimple;
			this.lvContact.Size = new System.Drawing.Size(461, 316);
			this.lvContact.TabStop = false;
			this.lvContact.SelectedIndexChanged += new System.EventHandler(this.lvContact_SelectedIndexChanged);
			this.lvContact.SelectItem += new WUL.Ctrls.GCustomListSelectItemHandler(this.lvContact_SelectItem);
			// 
			// hCheck
			// 
			this.hCheck.Name = "hCheck";
			this.hCheck.Width = 30;
			// 
			// hName
			// 
			this.hName.Name = "hName";
			this.hName.Text = "Name";
			this.hName.Width = 200;
			// 
			// hNumber
			// 
			this.hNumber.Name = "hNumber";
			this.hNumber.Text = "Number";
			this.hNumber.Width = 200;
			// 
			// lbContent
			// 
			this.lbContent.AutoSize = true;
			this.lbContent.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.lbContent.DockWithMargin = true;
			this.lbContent.Location = new System.Drawing.Point(12, 383);
			this.lbContent.Margin = new System.Windows.Forms.Padding(12, 3, 3, 35);
			this.lbContent.Name = "lbContent";
			this.lbContent.Size = new System.Drawing.Size(468, 14);
			this.lbContent.TabIndex = 8;
			this.lbContent.Text = "no item selected";
			this.lbContent.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// plSearch
			// 
			this.plSearch.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.plSearch.BackgroundSkin = "PnlSearchNormal";
			this.plSearch.Device = null;
			this.plSearch.Font = new System.Drawing.Font("Tahoma", 9F);
			this.plSearch.ForeColor = System.Drawing.Color.FromArgb(59, 59, 59);
			this.plSearch.Location = new System.Drawing.Point(291, 9);
			this.plSearch.Name = "plSearch";
			this.plSearch.PlaceHolderText = "Search Contact";
			this.plSearch.ShowUpAndDownArrow = false;
			this.plSearch.Size = new System.Drawing.Size(180, 30);
			this.plSearch.SyncVersion = 0;
			this.plSearch.TabIndex = 11;
			this.plSearch.TabStop = true;
			this.plSearch.SearchTextChanged += new System.EventHandler(this.edtSearch_TextChanged);
			// 
			// SearchContactForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(483, 432);
			this.GControls.Add(this.btnOK);
			this.GControls.Add(this.btnCancel);
			this.GControls.Add(this.lblselect);
			this.GControls.Add(this.cboGroup);
			this.GControls.Add(this.lblCurrentCount);
			this.GControls.Add(this.lvContact);
			this.GControls.Add(this.chkAll);
			this.GControls.Add(this.lbContent);
			this.GControls.Add(this.plSearch);
			this.Name = "SearchContactForm";
			this.SkinName = "SkinForm";
			this.Text = "Choose Contacts";
			this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.SearchContact_FormClosed);
			this.ResumeLayout(false);

		}

		#endregion

		private System.ComponentModel.IContainer components = null;
		private WUL.Ctrls.GButton btnOK;
		private WUL.Ctrls.GButton btnCancel;
		private WUL.Ctrls.GLabel lblselect;
		private WUL.Ctrls.GCheckBox chkAll;
		private WUL.Ctrls.GComboBox cboGroup;
		private WUL.Ctrls.GLabel lblCurrentCount;
		private WUL.Ctrls.GCustomListView lvContact;
		private WUL.Ctrls.GHeader.GHeaderItem hCheck;
		private WUL.Ctrls.GHeader.GHeaderItem hName;
		private WUL.Ctrls.GHeader.GHeaderItem hNumber;
		private WUL.Ctrls.GLabel lbContent;
		private IxtaDor.Controls.SearchControl plSearch;
	}
}
