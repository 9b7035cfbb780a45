/*
 * Builds and hosts the editor rows for one category of contact detail, such as phone numbers,
 * e-mails, addresses, notes or the contact's name, with the category fixed by the EditorType given
 * to the constructor. CreateEditor dispatches to a Create*Item method, which clears the old rows,
 * fetches the device's label choices for that category and adds one row per existing property, or
 * a single blank row when the contact is null or has none. Every row except the name editor is
 * kept in listIItemEditor, wired to editor_ItemRemoved, summed by ResetHeight and asked to Save in
 * order. The add button appends more blank rows through AddNewEditor, and LoadData rebuilds the
 * rows for another contact in the same category.
 */
using System;
using System.Windows.Forms;
using WUL.Ctrls;
using ZALRELIN.Device;
using System.Drawing;
using System.ComponentModel;
using System.Collections.Generic;

namespace IxtaDor.DeviceRes.Information.Contact
{
	public class ContactDetailEditorControl : GUserControl
	{
		/// <summary>
		/// Set once in the constructor; AddNewEditor, ResetHeight, LoadData and editor_ItemRemoved
		/// all read it instead of taking a category parameter.
		/// </summary>
		private EditorType editorType;
		/// <summary>
		/// Created once and reused on reload; when set, ResetHeight and Save use it alone and
		/// ignore listIItemEditor.
		/// </summary>
		private ContactNameItemControl contactNameEditor;
		/// <summary>
		/// Assigned only when the contact has no phone numbers, so PhoneOrEmail can reach that
		/// single blank row; it stays null when existing numbers produce the rows.
		/// </summary>
		private ComboItemControl phoneNumberEditor;
		private ComboItemControl emailEditor;
		private IMobileDevice device;
		private IContact contact;
		/// <summary>
		/// Label choices for the current category, kept so rows added later by AddNewEditor offer
		/// the same list.
		/// </summary>
		private ComboLabelItem[] labelItems;
		/// <summary>
		/// Running tab order for rows; it only grows, and neither ClearControls nor LoadData resets
		/// it.
		/// </summary>
		private int tabIndex;
		private IContainer components;
		private GLabel labType;
		private GButton btnAdd;
		private GPanel pTitle;
		private GImage imgSplit;	
		/// <summary>
		/// Rows in the order they were added, never including the name editor; it drives the height
		/// sum, saving, clearing and the not-first flag for new combo rows.
		/// </summary>
		private List<IItemEditor> listIItemEditor = new List<IItemEditor>();

		/// <summary>
		/// Chains with a null contact, which yields one blank row for the category, or an empty
		/// name editor.
		/// </summary>
		public ContactDetailEditorControl(IMobileDevice device, EditorType editorType)
			: this(null, device, editorType)
		{
		}

		public ContactDetailEditorControl(IContact contact, IMobileDevice device, EditorType editorType)
		{
			// Must run before CreateEditor, because the Create*Item methods write to labType and
			// hide or show pTitle, imgSplit and btnAdd.
			InitializeComponent();
			this.editorType = editorType;
			this.device = device;			
			this.CreateEditor(contact, device, editorType);
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			// Builds a new bold Font from the label's current font once the control loads.
			this.labType.Font = new Font(this.labType.Font, FontStyle.Bold);
		}

		private void CreateEditor(IContact contact, IMobileDevice device, EditorType editorType)
		{
			// Stored so AddNewEditor can hand the same contact to rows added later.
			this.contact = contact;
			switch ( editorType )
			{
				case EditorType.ContactName:
					this.CreateContactNameItem(contact, device);
					break;
				case EditorType.PhoneNumber:
					this.CreatePhoneNumberItem(contact, device);
					break;
				case EditorType.Email:
					this.CreateEmailItem(contact, device);
					break;
				case EditorType.IM:
					this.CreateIMItem(contact, device);
					break;
				case EditorType.WebSite:
					this.CreateWebItem(contact, device);
					break;
				case EditorType.Date:
					this.CreateBirthdayItem(contact, device);
					break;
				case EditorType.Address:
					this.CreateAddressItem(contact, device);
					break;
				case EditorType.Organization:
					this.CreateCompanyItem(contact, device);
					break;
				case EditorType.Note:
					this.CreateNoteItem(contact, device);
					break;
			}

			// Only rows added by this call are in the list, since each Create*Item method cleared
			// it first, so a reload does not subscribe a row twice; the name editor is never in
			// the list and gets no handler.
			foreach (IItemEditor editor in this.listIItemEditor)
			{
				editor.ItemRemoved += new EventHandler(editor_ItemRemoved);
			}

			// Row heights vary by category and count, so the control's own height is recomputed
			// after every rebuild.
			this.ResetHeight();
		}

		public void AddMiddleName()
		{
			// Has an effect only in name mode; every other category ignores the call.
			if ( this.editorType == EditorType.ContactName )
			{
				this.contactNameEditor.AddMiddleName(string.Empty);
			}
		}

		private void CreateContactNameItem(IContact contact, IMobileDevice device)
		{
			// Name mode shows neither the separator nor the title panel, which also hides the add
			// button inside it; ResetHeight skips the title height to match.
			this.imgSplit.Hide();
			this.pTitle.Hide();

			if ( this.contactNameEditor == null )
			{
				// Docked and added once; later calls go to the else branch and refill this same
				// control.
				this.contactNameEditor = new ContactNameItemControl(contact, device);
				this.contactNameEditor.Dock = DockStyle.Top;
				this.GControls.Add(this.contactNameEditor);
			}
			else
			{
				((IItemEditor)this.contactNameEditor).LoadData(contact);
			}
		}

		private void CreatePhoneNumberItem(IContact contact, IMobileDevice device)
		{
			this.labType.Text = ContactUtil.Instance.PhoneNumber;
			// Cleared before rebuilding so a reload that finds existing numbers leaves
			// PhoneOrEmail without a phone row.
			this.phoneNumberEditor = null;
			this.ClearControls();
			this.labelItems = ContactUtil.Instance.GetContactLabels(device, PropertyLabelType.Phone);
			// A null contact or an empty list gets one blank row with a null property, a false
			// flag and no assigned TabIndex.
			if ( contact == null || contact.PhoneNumbers.Count == 0 )
			{
				this.phoneNumberEditor = new ComboItemControl(contact, null, labelItems, EditorType.PhoneNumber, device, false);
				this.phoneNumberEditor.Dock = DockStyle.Top;
				this.GControls.Add(this.phoneNumberEditor);
				this.listIItemEditor.Add(this.phoneNumberEditor);
				
			}
			else
			{
				int i = 0;
				foreach (IContactNormalProperty property in contact.PhoneNumbers)
				{
					// The last argument is false only for the first row; three numbers give false,
					// true, true.
					GControl itemCtrl = new ComboItemControl(contact, property, labelItems, EditorType.PhoneNumber, device, i > 0);
					itemCtrl.Dock = DockStyle.Top;
					itemCtrl.TabIndex = this.tabIndex;
					this.tabIndex++;
					this.GControls.Add(itemCtrl);
					this.listIItemEditor.Add(itemCtrl as IItemEditor);
					i++;
				}
			}
		}

		private void CreateEmailItem(IContact contact, IMobileDevice device)
		{
			this.labType.Text = ContactUtil.Instance.Email;
			this.ClearControls();

			this.labelItems = ContactUtil.Instance.GetContactLabels(device, PropertyLabelType.Email);
			if ( contact == null || contact.Emails.Count == 0 )
			{
				this.emailEditor = new ComboItemControl(contact, null, this.labelItems, EditorType.Email, device, false);
				this.emailEditor.Dock = DockStyle.Top;
				this.GControls.Add(this.emailEditor);
				this.listIItemEditor.Add(this.emailEditor);
			}
			else
			{
				int i = 0;
				foreach ( IContactNormalProperty property in contact.Emails )
				{
					GControl itemCtrl = new ComboItemControl(contact, property, this.labelItems, EditorType.Email, device, i > 0);
					itemCtrl.Dock = DockStyle.Top;
					itemCtrl.TabIndex = this.tabIndex;
					this.tabIndex++;
					this.GControls.Add(itemCtrl);
					this.listIItemEditor.Add(itemCtrl as IItemEditor);
					i++;
				}
			}
		}

		private void CreateIMItem(IContact contact, IMobileDevice device)
		{
			this.labType.Text = ContactUtil.Instance.IM;
			this.ClearControls();

			this.labelItems = ContactUtil.Instance.GetContactLabels(device, PropertyLabelType.IM);
			if ( contact == null || contact.IMAddresses.Count == 0 )
			{
				GControl itemCtrl = new ComboItemControl(contact, null, this.labelItems, EditorType.IM, device, false);
				itemCtrl.Dock = DockStyle.Top;
				this.GControls.Add(itemCtrl);
				this.listIItemEditor.Add(itemCtrl as IItemEditor);
			}
			else
			{
				int i = 0;
				foreach ( IContactNormalProperty property in contact.IMAddresses )
				{
					GControl itemCtrl = new ComboItemControl(contact, property, this.labelItems, EditorType.IM, device, i > 0);
					itemCtrl.Dock = DockStyle.Top;
					itemCtrl.TabIndex = this.tabIndex;
					this.tabIndex++;
					this.GControls.Add(itemCtrl);
					this.listIItemEditor.Add(itemCtrl as IItemEditor);
					i++;
				}
			}
		}

		private void CreateWebItem(IContact contact, IMobileDevice device)
		{
			this.labType.Text = ContactUtil.Instance.WebSite;
			this.ClearControls();

			this.labelItems = ContactUtil.Instance.GetContactLabels(device, PropertyLabelType.Url);
			if ( contact == null || contact.Websites.Count == 0 )
			{
				GControl itemCtrl = new ComboItemControl(contact, null, this.labelItems, EditorType.WebSite, device, false);
				itemCtrl.Dock = DockStyle.Top;
				this.GControls.Add(itemCtrl);
				this.listIItemEditor.Add(itemCtrl as IItemEditor);
			}
			else
			{
				int i = 0;
				foreach ( IContactNormalProperty property in contact.Websites )
				{
					GControl itemCtrl = new ComboItemControl(contact, property, this.labelItems, EditorType.WebSite, device, i > 0);
					itemCtrl.Dock = DockStyle.Top;
					itemCtrl.TabIndex = this.tabIndex;
					this.tabIndex++;
					this.GControls.Add(itemCtrl);
					this.listIItemEditor.Add(itemCtrl as IItemEditor);
					i++;
				}
			}
		}

		private void CreateBirthdayItem(IContact contact, IMobileDevice device)
		{
			this.labType.Text = ContactUtil.Instance.Date;
			// Labels come from the Event label type; date rows take no first-row flag, unlike the
			// combo categories.
			this.labelItems = ContactUtil.Instance.GetContactLabels(device, PropertyLabelType.Event);
			this.ClearControls();

			if ( contact == null || contact.Dates.Count == 0 )
			{
				GControl itemCtrl = new BirthDayItemControl(contact, null, this.labelItems, device);
				itemCtrl.Dock = DockStyle.Top;
				this.GControls.Add(itemCtrl);
				this.listIItemEditor.Add(itemCtrl as IItemEditor);
			}
			else
			{
				foreach ( IContactDateProperty property in contact.Dates )
				{
					GControl itemCtrl = new BirthDayItemControl(contact, property, this.labelItems, device);
					itemCtrl.Dock = DockStyle.Top;
					itemCtrl.TabIndex = this.tabIndex;
					this.tabIndex++;
					this.GControls.Add(itemCtrl);
					this.listIItemEditor.Add(itemCtrl as IItemEditor);
				}
			}
		}

		private void CreateAddressItem(IContact contact, IMobileDevice device)
		{
			this.labType.Text = ContactUtil.Instance.Address;
			this.ClearControls();

			this.labelItems = ContactUtil.Instance.GetContactLabels(device, PropertyLabelType.Address);
			if ( contact == null || contact.Addresses.Count == 0 )
			{
				GControl itemCtrl = new AddressItemControl(contact, null, this.labelItems, null, device);
				itemCtrl.Dock = DockStyle.Top;
				this.GControls.Add(itemCtrl);
				this.listIItemEditor.Add(itemCtrl as IItemEditor);
			}
			else
			{
				foreach ( IAddressProperty property in contact.Addresses )
				{
					// Each address row also receives the property's own Name as a separate
					// argument.
					GControl itemCtrl = new AddressItemControl(contact, property, this.labelItems, property.Name, device);
					itemCtrl.Dock = DockStyle.Top;
					itemCtrl.TabIndex = this.tabIndex;
					this.tabIndex++;
					this.GControls.Add(itemCtrl);
					this.listIItemEditor.Add(itemCtrl as IItemEditor);
				}
			}
		}

		private void CreateCompanyItem(IContact contact, IMobileDevice device)
		{
			this.labType.Text = ContactUtil.Instance.Organization;
			this.ClearControls();

			this.labelItems = ContactUtil.Instance.GetContactLabels(device, PropertyLabelType.Organization);
			if ( contact == null || contact.Organizations.Count == 0 )
			{
				GControl itemCtrl = new CompanyItemControl(contact, null, this.labelItems, null, device);
				itemCtrl.Dock = DockStyle.Top;
				this.GControls.Add(itemCtrl);
				this.listIItemEditor.Add(itemCtrl as IItemEditor);
			}
			else
			{
				foreach ( IOrganizationProperty property in contact.Organizations )
				{
					GControl itemCtrl = new CompanyItemControl(contact, property, this.labelItems, property.Name, device);
					itemCtrl.Dock = DockStyle.Top;
					itemCtrl.TabIndex = this.tabIndex;
					this.tabIndex++;
					this.GControls.Add(itemCtrl);
					this.listIItemEditor.Add(itemCtrl as IItemEditor);
				}
			}
		}

		private void CreateNoteItem(IContact contact, IMobileDevice device)
		{
			this.labType.Text = ContactUtil.Instance.Note;
			this.ClearControls();

			// The add button is shown only when the contact manager's capability flags include
			// HasNote; the mask and compare tests just that bit.
			btnAdd.Visible = (device.ContactManager.Capacitabibities & IxtaDor.Base.Info.ContactCapacitabilities.HasNote) == IxtaDor.Base.Info.ContactCapacitabilities.HasNote;
			if ( contact == null || contact.Notes.Count == 0 )
			{
				GControl itemCtrl = new NoteItemControl(contact, device, null);
				itemCtrl.Dock = DockStyle.Top;
				this.GControls.Add(itemCtrl);
				this.listIItemEditor.Add(itemCtrl as IItemEditor);
			}
			else
			{
				foreach ( IContactStringProperty property in contact.Notes )
				{
					NoteItemControl itemCtrl = new NoteItemControl(contact, device, property);
					itemCtrl.Dock = DockStyle.Top;
					itemCtrl.TabIndex = this.tabIndex;
					this.tabIndex++;
					this.GControls.Add(itemCtrl);
					this.listIItemEditor.Add(itemCtrl);
				}
			}
		}

		private void editor_ItemRemoved(object sender, EventArgs e)
		{
			// Removing the sender from both the panel and the list keeps Save and ResetHeight from
			// seeing the deleted row.
			this.GControls.Remove(sender as GControl);
			this.listIItemEditor.Remove(sender as IItemEditor);
			// For notes and dates the add button is shown again after a removal, without repeating
			// the HasNote check.
			if ( this.editorType == EditorType.Note
				|| this.editorType == EditorType.Date )
			{
				this.btnAdd.Show();
			}
			this.ResetHeight();
		}

		private void btnAdd_Click(object sender, EventArgs e)
		{
			this.AddNewEditor();
		}

		/// <summary>
		/// Appends one blank row for the current category; combo rows get a true flag whenever any
		/// row already exists. Name mode has no case here, and its title panel holding the button
		/// is hidden.
		/// </summary>
		private void AddNewEditor()
		{
			GControl itemCtrl = null;
			switch ( this.editorType )
			{
				case EditorType.PhoneNumber:
					itemCtrl = new ComboItemControl(this.contact, null, this.labelItems, EditorType.PhoneNumber, this.device, this.listIItemEditor.Count > 0);
					break;
				case EditorType.Email:
					itemCtrl = new ComboItemControl(this.contact, null, this.labelItems, EditorType.Email, this.device, this.listIItemEditor.Count > 0);
					break;
				case EditorType.IM:
					itemCtrl = new ComboItemControl(this.contact, null, this.labelItems, EditorType.IM, this.device, this.listIItemEditor.Count > 0);
					break;
				case EditorType.WebSite:
					itemCtrl = new ComboItemControl(this.contact, null, this.labelItems, EditorType.WebSite, this.device, this.listIItemEditor.Count > 0);
					break;
				case EditorType.Address:
					itemCtrl = new AddressItemControl(this.contact, null, this.labelItems, null, this.device);
					break;
				case EditorType.Organization:
					itemCtrl = new CompanyItemControl(this.contact, null, this.labelItems, null, this.device);
					break;
				case EditorType.Date:
					itemCtrl = new BirthDayItemControl(this.contact, null, this.labelItems, device);
					break;
				case EditorType.Note:
					// Visibility is recomputed from the HasNote flag each time a note row is
					// added.
					this.btnAdd.Visible = (this.device.ContactManager.Capacitabibities & IxtaDor.Base.Info.ContactCapacitabilities.HasNote) == IxtaDor.Base.Info.ContactCapacitabilities.HasNote;
					itemCtrl = new NoteItemControl(this.contact, this.device, null);
					break;
			}
			itemCtrl.Dock = DockStyle.Top;
			itemCtrl.TabIndex = this.tabIndex;
			this.tabIndex++;
			this.GControls.Add(itemCtrl);

			IItemEditor itemEditor = itemCtrl as IItemEditor;
			// Wired here directly because the subscription loop in CreateEditor runs only during a
			// rebuild.
			itemEditor.ItemRemoved += new EventHandler(this.editor_ItemRemoved);

			this.listIItemEditor.Add(itemEditor);
			this.ResetHeight();
		}

		/// <summary>
		/// Sums the title panel (except in name mode) and either the name editor or all listed rows
		/// plus Global.Scale(6); for example, a 27-pixel title and two 30-pixel rows give 87 plus
		/// Global.Scale(6).
		/// </summary>
		private void ResetHeight()
		{
			int height = 0;
			if ( this.editorType != EditorType.ContactName )
			{
				height += this.pTitle.Height;
			}
			if ( this.contactNameEditor != null )
			{
				height += this.contactNameEditor.Height;
			}
			else
			{
				foreach ( IItemEditor editor in this.listIItemEditor )
				{
					GControl ctrl = editor as GControl;
					height += ctrl.Height;
				}
				// The extra scaled padding is added only when at least one row exists.
				if ( this.listIItemEditor.Count > 0 )
				{
					height += Global.Scale(6);
				}
			}
			this.Height = height;
		}

		private void ClearControls()
		{
			// Takes each listed row off the panel, last to first, then empties the list; the name
			// editor is not listed and so stays.
			for ( int i = this.listIItemEditor.Count - 1; i > -1; i-- )
			{
				this.GControls.Remove(this.listIItemEditor[i] as GControl);
			}
			this.listIItemEditor.Clear();
		}

		public bool Save(IContact newContact)
		{
			// In name mode the name editor's result is returned alone.
			if ( this.contactNameEditor != null )
			{
				return this.contactNameEditor.Save(newContact);
			}
			foreach ( IItemEditor editor in this.listIItemEditor )
			{
				// Stops at the first row that reports failure, leaving later rows unsaved; an
				// empty list returns true.
				if ( !editor.Save(newContact) )
				{
					return false;
				}
			}
			return true;
		}

		public void LoadData(IContact contact, IMobileDevice device)
		{
			// Rebuilds with the stored category; the device argument is used for labels and new
			// rows here, while the device field used by AddNewEditor keeps its constructor value.
			this.CreateEditor(contact, device, this.editorType);
		}

		public string PhoneOrEmail
		{
			get
			{
				// Reads the blank phone row first, then the e-mail row, and falls back to an empty
				// string when neither editor is set.
				if ( this.phoneNumberEditor != null )
				{
					return this.phoneNumberEditor.Text;
				}
				else if ( this.emailEditor != null )
				{
					return this.emailEditor.Text;
				}
				else
				{
					return string.Empty;
				}
			}

			set
			{
				// Writes to the same editor the getter would read; with neither set, the value is
				// dropped.
				if ( this.phoneNumberEditor != null )
				{
					this.phoneNumberEditor.Text = value;
				}
				else if ( this.emailEditor != null )
				{
					this.emailEditor.Text = value;
				}
			}
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// Frees designer components only on an explicit dispose, then lets the base class
			// release the control.
			if (disposing && (components != null))
			{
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
			this.labType = new WUL.Ctrls.GLabel();
			this.btnAdd = new WUL.Ctrls.GButton();
			this.pTitle = new WUL.Ctrls.GPanel();
			this.imgSplit = new WUL.Ctrls.GImage();
			this.pTitle.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.imgSplit)).BeginInit();
			this.SuspendLayout();
			// 
			// labType
			// 
			this.labType.AutoHeight = true;
			this.labType.AutoSize = true;
			this.labType.Location = new System.Drawing.Point(1, 7);
			this.labType.Name = "labType";
			this.labType.Size = new System.Drawing.Size(154, 13);
			this.labType.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// btnAdd
			// 
			this.btnAdd.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btnAdd.BackgroundSkin = "BtnAddContactItem";
			this.btnAdd.Location = new System.Drawing.Point(330, 7);
			this.btnAdd.Name = "btnAdd";
			this.btnAdd.Size = new System.Drawing.Size(15, 15);
			this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
			// 
			// pTitle
			// 
			this.pTitle.Dock = System.Windows.Forms.DockStyle.Top;
			this.pTitle.GControls.Add(this.labType);
			this.pTitle.GControls.Add(this.btnAdd);
			this.pTitle.Location = new System.Drawing.Point(0, 2);
			this.pTitle.Name = "pTitle";
			this.pTitle.Size = new System.Drawing.Size(352, 27);
			// 
			// imgSplit
			// 
			this.imgSplit.Dock = System.Windows.Forms.DockStyle.Top;
			this.imgSplit.Location = new System.Drawing.Point(0, 0);
			this.imgSplit.Name = "imgSplit";
			this.imgSplit.Size = new System.Drawing.Size(352, 2);
			this.imgSplit.SkinName = "ContactInfoSplitImage";
			this.imgSplit.TabIndex = 2;
			// 
			// ContactDetailEditorControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.DockWithMargin = true;
			this.GControls.Add(this.imgSplit);
			this.GControls.Add(this.pTitle);
			this.Margin = new System.Windows.Forms.Padding(0, 0, 0, 6);
			this.Name = "ContactDetailEditorControl";
			this.Size = new System.Drawing.Size(352, 60);
			this.pTitle.ResumeLayout(false);
			this.pTitle.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.imgSplit)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion


	}
}
