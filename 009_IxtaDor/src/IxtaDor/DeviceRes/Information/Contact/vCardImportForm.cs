/*
 * Dialog for choosing vCard files and a target contact account before an import. Callers read
 * vCardFiles, AccountName and AccountType after it closes with OK. OK stays disabled until both
 * isAccountOK and isFilesOK are true. The account flag is set once OnAccountLoaded has filled the
 * combo box; the files flag is set by the file-list constructor or by Browse. On Load the device's
 * accounts are loaded first if needed. OnAccountLoaded then preselects the account remembered in
 * config, or else a phone account, or else the first item. btnOK_Click saves the choice back to
 * config, and on Apple devices the account row is hidden.
 */
using System;
using System.ComponentModel;
using System.Text;
using System.Windows.Forms;
using WUL.Ctrls;
using ZALRELIN.Device;
using System.Drawing;
using WUL.Localization;
using WUL.Ctrls.Html;
using WUL.Ctrls.Diagrams.Shapes;
using WUL.Core;

namespace IxtaDor.DeviceRes.Information.Contact
{
    public class vCardImportForm : BaseForm
    {
        #region Constructor

        public vCardImportForm(IMobileDevice device, IWin32Window owner)
        {
            InitializeComponent();

            this.device = device;
            this.owner = owner;

            // Apple devices hide the account row in Load, so the form is shortened to end 95
            // scaled pixels below the file box. The bottom-anchored buttons move up with it.
            if (device.DeviceInfo.OSPlatform == MobilePlatformID.Apple)
            {
                this.Height = txtFiles.Top + txtFiles.Height + Global.Scale(95);
            }

        }

        public vCardImportForm(IMobileDevice device, IWin32Window owner, string[] files)
            : this(device, owner)
        {
            // Expects at least one file: files[0] sets the remembered import folder.
            TGConfig.AppConfig.WorkingDirectory.ContactImportDirectory = Global.GetDirectoryName(files[0]);

            StringBuilder sb = new StringBuilder();
            // The text box shows the paths appended one after another, while vCardFiles keeps them
            // as separate entries.
            foreach (string s in files)
            {
                sb.Append(s);
            }
            txtFiles.Text = sb.ToString();
            this.vCardFiles = files;
            this.isFilesOK = true;
            // Accounts are only filled during Load, so isAccountOK is still false here and OK
            // stays disabled until OnAccountLoaded runs.
            btnOK.Enabled = isAccountOK && isFilesOK;
        }
        #endregion

        #region Property
        public string[] vCardFiles { get; private set; }
        public string AccountName { get; private set; }
        public string AccountType { get; private set; }
        #endregion

        #region Privates

        private IMobileDevice device;
        private IWin32Window owner;
        private bool isAccountOK;
        private bool isFilesOK;

        #endregion

        #region UI event
        private void vCardImportForm_Load(object sender, EventArgs e)
        {
            // The load result arrives in AccountLoaded, which goes through SafeInvoke before
            // touching controls. If the load fails, the combo stays empty and OK stays disabled.
            if (device.ContactManager.Accounts.SyncState != SyncState.Loaded)
            {
                device.ContactManager.Accounts.Load(AccountLoaded, null);
            }
            else
            {
                OnAccountLoaded();
            }

            if (device.DeviceInfo.OSPlatform == MobilePlatformID.Apple)
            {
                labAccount.Visible = false;
                cbAccounts.Visible = false;
            }
        }

        private void AccountLoaded(object sender, SyncCompletedEventArgs e)
        {
            if (e.Result == SyncResult.Successfully)
            {
                SafeInvoke(OnAccountLoaded);
            }
        }

        /// <summary>
        /// Matches names exactly and case-sensitively against every loaded account.
        /// </summary>
        private bool IsAccountExists(string accountName)
        {
            bool flag = false;
            foreach (IContactAccount account in device.ContactManager.Accounts)
            {
                if (account.Name == accountName)
                {
                    flag = true;
                    break;
                }
            }
            return flag;
        }
        /// <summary>
        /// True when any contact's AccountName matches no loaded account. This checks every contact
        /// against every account.
        /// </summary>
        private bool IsContainOtherAccount()
        {
            bool flag = false;
            foreach (IContact contact in device.ContactManager.Contacts)
            {
                if (!IsAccountExists(contact.AccountName))
                {
                    flag = true;
                }
            }
            return flag;
        }

        private void OnAccountLoaded()
        {
            string lastSelAccount = TGConfig.AppConfig.Contacts.ImportAccountName;
            foreach (IContactAccount account in device.ContactManager.Accounts)
            {
                // On iOS only phone-kind accounts are listed.
                if (MainForm.CurrentIsIOS)
                {
                    if (account.Kind != AccountKind.Phone)
                    {
                        continue;
                    }
                }
                GAccountComboBox.AccountItem accountItem = new GAccountComboBox.AccountItem(account.Name, account.Type);
                cbAccounts.Items.Add(accountItem);

                // Only the first match is selected. With a remembered name, the account of that
                // name is selected; without one, the first phone-type account is selected. Later
                // matches never replace an earlier selection.
                if (cbAccounts.SelectedItem == null)
                {
                    if (String.IsNullOrEmpty(lastSelAccount))
                    {
                        if (ContactUtil.Instance.IsPhoneAccount(account.Type))
                        {
                            cbAccounts.SelectedItem = accountItem;
                        }
                    }
                    else
                    {
                        if (lastSelAccount == account.Name)
                        {
                            cbAccounts.SelectedItem = accountItem;
                        }
                    }
                }
            }
            // Adds a localized "Other" entry when there are no accounts, or when some contact
            // belongs to an unlisted account. It is selected when the remembered name equals
            // "Other" ignoring case, even if another item was already chosen.
            if (device.ContactManager.Accounts.Count == 0 || IsContainOtherAccount() == true)
            {
                GAccountComboBox.AccountItem accountItem = new GAccountComboBox.AccountItem(ML.GetText("INF_Other", "Other"), ML.GetText("INF_Other", "Other"));
                cbAccounts.Items.Add(accountItem);
                if (!string.IsNullOrEmpty(lastSelAccount))
                {
                    if (lastSelAccount.Equals(ML.GetText("INF_Other", "Other"), StringComparison.InvariantCultureIgnoreCase))
                    {
                        cbAccounts.SelectedItem = accountItem;
                    }
                }
            }

            // Falls back to the first item when nothing matched; an empty list leaves no
            // selection.
            if ((cbAccounts.SelectedItem == null) && cbAccounts.Items.Count > 0)
            {
                cbAccounts.SelectedIndex = 0;
            }
            // Set even when the list is empty, so OK depends only on files from here on.
            isAccountOK = true;

            btnOK.Enabled = isAccountOK && isFilesOK;
        }

        private void btnBrowse_Click(object sender, EventArgs e)
        {
            using (OpenFileDialog openDlg = new OpenFileDialog())
            {
                openDlg.Multiselect = true;

                openDlg.InitialDirectory = TGConfig.AppConfig.WorkingDirectory.ContactImportDirectory;
                openDlg.Filter = ML.GetText(@"INF_ContactFileFilter", @"Contact file(*.vcf)|*.vcf");
                openDlg.Title = ML.GetText(@"INF_ContactInputTitle", @"Select contact you want to import");

                if (openDlg.ShowDialog(this) == DialogResult.OK)
                {
                    string[] files = openDlg.FileNames;

                    // Remembers the folder of FileName, the first selected file, for the next
                    // Browse.
                    TGConfig.AppConfig.WorkingDirectory.ContactImportDirectory = Global.GetDirectoryName(openDlg.FileName);
                    StringBuilder sb = new StringBuilder();
                    foreach (string s in files)
                    {
                        sb.Append(s);
                    }
                    txtFiles.Text = sb.ToString();
                    this.vCardFiles = files;
                    this.isFilesOK = true;
                    btnOK.Enabled = isAccountOK && isFilesOK;
                }
            }
        }

        /// <summary>
        /// The dialog closes with OK through btnOK's DialogResult; this handler only records the
        /// choice. With no selection, AccountName and AccountType keep their earlier values. The
        /// saved name is what OnAccountLoaded preselects next time.
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            if (cbAccounts.SelectedItem != null)
            {
                GAccountComboBox.AccountItem accountItem = cbAccounts.SelectedItem as GAccountComboBox.AccountItem;
                this.AccountName = accountItem.Name;
                this.AccountType = accountItem.Type;

                TGConfig.AppConfig.Contacts.ImportAccountName = accountItem.Name;
                TGConfig.AppConfig.Contacts.ImportAccountType = accountItem.Type;
            }

        }
        #endregion

        #region Windows Form Designer generated code

        private System.ComponentModel.IContainer components;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }


        private GTextBox txtFiles;
        private GButton btnBrowse;
        private GComboBox cbAccounts;
        private GLabel labSelectVcardFile;
        private GLabel labAccount;
        private GButton btnOK;
        private GButton btnCancel;

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.txtFiles = new WUL.Ctrls.GTextBox();
            this.btnBrowse = new WUL.Ctrls.GButton();
            this.cbAccounts = new WUL.Ctrls.GComboBox();
            this.labSelectVcardFile = new WUL.Ctrls.GLabel();
            this.labAccount = new WUL.Ctrls.GLabel();
            this.btnOK = new WUL.Ctrls.GButton();
            this.btnCancel = new WUL.Ctrls.GButton();
            this.SuspendLayout();
            // 
            // txtFiles
            // 
            this.txtFiles.EditMode = false;
            this.txtFiles.Location = new System.Drawing.Point(15, 38);
            this.txtFiles.Name = "txtFiles";
            this.txtFiles.Size = new System.Drawing.Size(373, 26);
            this.txtFiles.TabIndex = 1;
            this.txtFiles.TabStop = true;
            // 
            // btnBrowse
            // 
            this.btnBrowse.Location = new System.Drawing.Point(393, 35);
            this.btnBrowse.Name = "btnBrowse";
            this.btnBrowse.Size = new System.Drawing.Size(95, 31);
            this.btnBrowse.Text = "Browse";
            this.btnBrowse.Click += new System.EventHandler(this.btnBrowse_Click);
            // 
            // cbAccounts
            // 
            this.cbAccounts.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbAccounts.DropDownWidth = 284;
            this.cbAccounts.ItemHeight = 20;
            this.cbAccounts.Location = new System.Drawing.Point(14, 99);
            this.cbAccounts.Name = "cbAccounts";
            this.cbAccounts.Size = new System.Drawing.Size(284, 26);
            this.cbAccounts.TabIndex = 2;
            this.cbAccounts.TabStop = true;
            // 
            // labSelectVcardFile
            // 
            this.labSelectVcardFile.AutoHeight = true;
            this.labSelectVcardFile.AutoSize = true;
            this.labSelectVcardFile.Location = new System.Drawing.Point(12, 16);
            this.labSelectVcardFile.Name = "labSelectVcardFile";
            this.labSelectVcardFile.Size = new System.Drawing.Size(343, 14);
            this.labSelectVcardFile.Text = "Select vCard files";
            this.labSelectVcardFile.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            // 
            // labAccount
            // 
            this.labAccount.AutoSize = true;
            this.labAccount.Location = new System.Drawing.Point(12, 79);
            this.labAccount.Name = "labAccount";
            this.labAccount.Size = new System.Drawing.Size(150, 14);
            this.labAccount.Text = "Select a contacts account";
            // 
            // btnOK
            // 
            this.btnOK.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.btnOK.BackgroundSkin = "BlueButton";
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Enabled = false;
            this.btnOK.Location = new System.Drawing.Point(302, 129);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(90, 31);
            this.btnOK.TabIndex = 3;
            this.btnOK.Text = "OK";
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(398, 129);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(90, 31);
            this.btnCancel.TabIndex = 4;
            this.btnCancel.Text = "Cancel";
            // 
            // vCardImportForm
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(500, 170);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.GControls.Add(this.txtFiles);
            this.GControls.Add(this.btnCancel);
            this.GControls.Add(this.btnOK);
            this.GControls.Add(this.btnBrowse);
            this.GControls.Add(this.cbAccounts);
            this.GControls.Add(this.labAccount);
            this.GControls.Add(this.labSelectVcardFile);
            this.Name = "vCardImportForm";
            this.Text = "Import vCard Contacts";
            this.Load += new System.EventHandler(this.vCardImportForm_Load);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
