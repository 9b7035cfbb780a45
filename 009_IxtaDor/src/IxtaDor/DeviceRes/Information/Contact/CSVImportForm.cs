/*
 * Shows a dialog where the user picks one CSV file and a target contacts account, and exposes the
 * choice through CsvFilePath, AccountName and AccountType. OK stays disabled until the account
 * list has been filled (isAccountOK) and a file has been chosen (isFilesOK). On load, accounts are
 * loaded from the device asynchronously if they have not finished syncing, and the result comes
 * back through AccountLoaded. On Android the account row is hidden and the form is shortened.
 * Clicking OK copies the selected account into the properties and saves it to the app config,
 * where it becomes the default for the next import.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ZALRELIN.Device;
using WUL.Ctrls;
using WUL.Localization;

namespace IxtaDor.DeviceRes.Information.Contact
{
	public class CsvImportForm : BaseForm
	{
		private IMobileDevice device;
		private IWin32Window owner;

		/// <summary>
		/// Becomes true only in OnAccountLoaded, after the combo box has been filled.
		/// </summary>
		private bool isAccountOK;
		private bool isFilesOK;

		private IContainer components;
		private GTextBox txtFiles;
		private GButton btnBrowse;
		private GComboBox cbAccounts;
		private GLabel labSelectCsvFile;
		private GLabel labAccount;
		private GButton btnOK;
		private GButton btnCancel;

		public CsvImportForm(IMobileDevice device, IWin32Window owner)
		{
			InitializeComponent();
			this.device = device;
			this.owner = owner;
			if (device.DeviceInfo.OSPlatform == MobilePlatformID.Android)
			{
				// On Android the account label and combo box below the file box are hidden at
				// load, so the form ends 95 scaled pixels under the file box instead.
				this.Height = this.txtFiles.Top + this.txtFiles.Height + Global.Scale(95);
			}
		}

		public CsvImportForm(IMobileDevice device, IWin32Window owner, string filePath)
			: this(device, owner)
		{
			this.txtFiles.Text = filePath;
			this.CsvFilePath = filePath;
			// Marks the file as chosen without checking filePath, so OK becomes enabled as soon as
			// the accounts have loaded.
			this.isFilesOK = true;
			this.btnOK.Enabled = isAccountOK & isFilesOK;
		}

		protected override void OnLanguageChanged(EventArgs args)
		{
			base.OnLanguageChanged(args);
		}

		public string CsvFilePath
		{
			get;
			private set;
		}

		public string AccountName
		{
			get;
			private set;
		}

		public string AccountType
		{
			get;
			private set;
		}

		private void CSVImportForm_Load(object sender, EventArgs e)
		{
			//load accounts
			if (device.ContactManager.Accounts.SyncState != SyncState.Done)
			{
				// Load is asynchronous; AccountLoaded runs when it finishes.
				device.ContactManager.Accounts.Load(AccountLoaded);
			}
			else
			{
				this.OnAccountLoaded();
			}
			if (device.DeviceInfo.OSPlatform == MobilePlatformID.Android)
			{
				this.labAccount.Visible = false;
				this.cbAccounts.Visible = false;
			}
		}

		private void AccountLoaded(object sender, SyncCompletedEventArgs e)
		{
			// On any result other than Done the combo box stays empty and OK stays disabled.
			if (e.Result == SyncResult.Done)
			{
				// OnAccountLoaded touches controls, so it is passed to SafeInvoke rather than
				// called directly.
				SafeInvoke(new MethodInvoker(this.OnAccountLoaded));
			}
		}

		private bool IsAccountExists(string accountName)
		{
			bool isExists = false;
			foreach (var account in device.ContactManager.Accounts)
			{
				if (account.Name == accountName)
				{
					isExists = true;
					break;
				}
			}
			return isExists;
		}

		/// <summary>
		/// Returns true when any contact's AccountName matches no loaded account name; each contact
		/// is checked against every account.
		/// </summary>
		private bool IsContainOtherAccount()
		{
			bool isExists = false;
			foreach (var contact in device.ContactManager.Contacts)
			{
				if (!IsAccountExists(contact.AccountName))
				{
					isExists = true;
				}
			}
			return isExists;
		}

		/// <summary>
		/// The first match wins. With no saved name, the first account whose type is a phone
		/// account is selected; otherwise the account carrying the saved name is selected. When the
		/// "Other" entry is added and the saved name equals its localized text (ignoring case), it
		/// replaces that choice. If nothing matches, the first item is used. Example: saved name
		/// "Other" with accounts A and B gives no match in the loop, then "Other" is added and
		/// selected.
		/// </summary>
		private void OnAccountLoaded()
		{
			string lastAccountName = TGConfig.AppConfig.Contacts.ImportAccountName;
			foreach (var account in device.ContactManager.Accounts)
			{
				// On iOS only local accounts are offered.
				if (MainForm.CurrentIsIOS && account.Kind != AccountKind.Local)
				{
					continue;
				}

				GAccountComboBox.AccountItem item = new GAccountComboBox.AccountItem(account.Name, account.Type);
				this.cbAccounts.Items.Add(item);
				if (cbAccounts.SelectedItem == null)
				{
					if (String.IsNullOrEmpty(lastAccountName))
					{
						if (ContactUtil.Instance.IsPhoneAccount(account.Type))
						{
							cbAccounts.SelectedItem = item;
						}
					}
					else if (lastAccountName == account.Name)
					{
						cbAccounts.SelectedItem = item;
					}
				}
			}

			if (device.ContactManager.Accounts.Count == 0 || IsContainOtherAccount())
			{
				GAccountComboBox.AccountItem iPhone = new GAccountComboBox.AccountItem(ML.GetText("INF_Other", "Other"), ML.GetText("INF_Other", "Other"));
				this.cbAccounts.Items.Add(iPhone);

				if (!string.IsNullOrEmpty(lastAccountName) && lastAccountName.Equals(ML.GetText("INF_Other", "Other"), StringComparison.InvariantCultureIgnoreCase))
				{
					this.cbAccounts.SelectedItem = iPhone;
				}
			}

			if (cbAccounts.SelectedItem == null && cbAccounts.Items.Count > 0)
			{
				cbAccounts.SelectedIndex = 0;
			}

			isAccountOK = true;

			this.btnOK.Enabled = isAccountOK & isFilesOK;
		}

		private void btnBrowse_Click(object sender, EventArgs e)
		{
			using (OpenFileDialog dlg = new OpenFileDialog())
			{
				dlg.Multiselect = false;
				dlg.InitialDirectory = TGConfig.AppConfig.WorkingDirectory.ContactImportDirectory;
				dlg.Filter = string.Format("{0} (*.csv)|*.csv", ML.GetText("INF_CsvFiles", "CSV files"));
				dlg.Title = ML.GetText("INF_ContactInputTitle", "Select contact you want to import");
				if (dlg.ShowDialog(this) == DialogResult.OK)
				{
					TGConfig.AppConfig.WorkingDirectory.ContactImportDirectory = Global.GetDirectoryName(dlg.FileName);
					this.txtFiles.Text = dlg.FileName;
					this.CsvFilePath = dlg.FileName;
					this.isFilesOK = true;
					this.btnOK.Enabled = isAccountOK & isFilesOK;
				}
			}
		}

		private void btnOK_Click(object sender, EventArgs e)
		{
			if (this.cbAccounts.SelectedItem != null)
			{
				// btnOK has DialogResult.OK, so the dialog closes after this runs; with no
				// selection AccountName and AccountType stay null.
				GAccountComboBox.AccountItem item = this.cbAccounts.SelectedItem as GAccountComboBox.AccountItem;
				this.AccountName = item.Name;
				this.AccountType = item.Type;
				TGConfig.AppConfig.Contacts.ImportAccountName = item.Name;
				TGConfig.AppConfig.Contacts.ImportAccountType = item.Type;
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.txtFiles = new GTextBox();
			this.btnBrowse = new GButton();
			this.cbAccounts = new GComboBox();
			this.labSelectCsvFile = new GLabel();
			this.labAccount = new GLabel();
			this.btnOK = new GButton();
			this.btnCancel = new GButton();
			this.SuspendLayout();
			// 
			// txtFiles
			// 
			this.txtFiles.EditMode = false;
			this.txtFiles.Location = new Point(12, 38);
			this.txtFiles.Name = "txtFiles";
			this.txtFiles.Size = new Size(373, 26);
			this.txtFiles.TabIndex = 1;
			this.txtFiles.TabStop = true;
			// 
			// btnBrowse
			// 
			this.btnBrowse.Location = new Point(393, 35);
			this.btnBrowse.Name = "btnBrowse";
			this.btnBrowse.Size = new Size(95, 32);
			this.btnBrowse.Text = "Browse";
			this.btnBrowse.Click += new EventHandler(this.btnBrowse_Click);
			// 
			// cbAccounts
			// 
			this.cbAccounts.DropDownStyle = ComboBoxStyle.DropDownList;
			this.cbAccounts.DropDownWidth = 350;
			this.cbAccounts.ItemHeight = 20;
			this.cbAccounts.Location = new Point(12, 99);
			this.cbAccounts.Name = "cbAccounts";
			this.cbAccounts.Size = new Size(284, 26);
			this.cbAccounts.TabIndex = 2;
			this.cbAccounts.TabStop = true;
			// 
			// labSelectCsvFile
			// 
			this.labSelectCsvFile.AutoHeight = true;
			this.labSelectCsvFile.AutoSize = true;
			this.labSelectCsvFile.Location = new Point(9, 17);
			this.labSelectCsvFile.Name = "labSelectCsvFile";
			this.labSelectCsvFile.Size = new Size(343, 14);
			this.labSelectCsvFile.Text = "Select CSV files";
			this.labSelectCsvFile.TextAlign = ContentAlignment.BottomLeft;
			// 
			// labAccount
			// 
			this.labAccount.AutoSize = true;
			this.labAccount.Location = new Point(12, 79);
			this.labAccount.Name = "labAccount";
			this.labAccount.Size = new Size(150, 14);
			this.labAccount.Text = "Select a contacts account";
			// 
			// btnOK
			// 
			this.btnOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.btnOK.BackgroundSkin = "BlueButton";
			this.btnOK.DialogResult = DialogResult.OK;
			this.btnOK.Enabled = false;
			this.btnOK.Location = new Point(302, 129);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new Size(90, 31);
			this.btnOK.TabIndex = 3;
			this.btnOK.Text = "OK";
			this.btnOK.Click += new EventHandler(this.btnOK_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.btnCancel.DialogResult = DialogResult.Cancel;
			this.btnCancel.Location = new Point(398, 129);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new Size(90, 31);
			this.btnCancel.TabIndex = 4;
			this.btnCancel.Text = "Cancel";
			// 
			// CsvImportForm
			// 
			this.AcceptButton = this.btnOK;
			this.AutoScaleDimensions = new SizeF(96F, 96F);
			this.AutoScaleMode = AutoScaleMode.Dpi;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new Size(500, 170);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.GControls.Add(this.txtFiles);
			this.GControls.Add(this.btnCancel);
			this.GControls.Add(this.btnOK);
			this.GControls.Add(this.btnBrowse);
			this.GControls.Add(this.cbAccounts);
			this.GControls.Add(this.labAccount);
			this.GControls.Add(this.labSelectCsvFile);
			this.Name = "CsvImportForm";
			this.Text = "Import CSV Contacts";
			this.Load += new EventHandler(this.CSVImportForm_Load);
			this.ResumeLayout(false);
		}
	}
}
