/*
 * Runs a contact export behind a modal progress dialog. The static entry points pick the target: a
 * given folder, a folder the user chooses, or a save-file name. The chosen location is remembered
 * as the contact export directory, and a form is built and shown with ShowDialog. Execute then
 * writes CSV through a temporary template file, or vCards through an ExportEntry whose Exported
 * events drive the progress bar and the cancel check. The static current field points at the
 * running form only while Execute runs. Afterwards the exported count is committed to the
 * "Information" trial, and the outcome is sent to the statistics.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using ZALRELIN.Device;
using ZALRELIN.UI.Main;
using ZALRELIN.UI.DeviceResources.Contacts.vCards;
using WUL.Localization;

namespace IxtaDor.DeviceRes.Information.Contact
{
    /// <summary>
    /// Progress dialog that exports contacts to the computer: to vCard with the project's
    /// vCards.ExportEntry (one .vcf per contact in a folder, or one .vcf file), or to CSV with
    /// GoogleCSVRecoverty. The CSV columns are the ones CsvImport reads back (the iOS layout).
    /// Each exported contact counts once against the "Information" trial.
    /// </summary>
    public class ExportContactForm : ProgressForm
    {
        /// <summary>
        /// The CSV template GoogleCSVRecoverty reads: per field a "FieldType:Count" line, the
        /// header cells and the value cells.
        /// </summary>
        private const string CsvTemplate =
            "Name:1\r\nFirst Name,Middle Name,Last Name,\r\n{1},{2},{3},\r\n" +
            "NickName:1\r\nNickname,\r\n{0},\r\n" +
            "Organization:1\r\nTitle,Department,Company,\r\n{3},{5},{6},\r\n" +
            "PhoneNumber:3\r\nPhone {0} Label,Phone {0},\r\n{0},{1},\r\n" +
            "Email:3\r\nE-mail {0} Label,E-mail {0},\r\n{0},{1},\r\n" +
            "Address:2\r\nAddress {0} Type,Address {0} Street,Address {0} City,Address {0} Region,Address {0} Postal Code,Address {0} Country,\r\n{0},{2},{3},{5},{6},{7},\r\n" +
            "Websites:2\r\nWebsite {0} Label,Website {0},\r\n{0},{1},\r\n" +
            "Notes:1\r\nNotes,\r\n{0},\r\n";

        /// <summary>
        /// Set on entry to Execute and cleared in its finally block; being one static slot, it
        /// describes only the export running at that moment.
        /// </summary>
        private static ExportContactForm current;

        private IList<IContact> contacts;
        private string target;
        private bool toCsv;
        private bool multiFile;
        /// <summary>
        /// Contacts written so far: set from the CSV writer's callback, or incremented for each
        /// vCard success. It decides how much is charged to the trial.
        /// </summary>
        private int exportedCount;

        private ExportContactForm(IMobileDevice device, IList<IContact> contacts, string target, bool toCsv, bool multiFile)
            : base(device)
        {
            this.contacts = contacts;
            this.target = target;
            this.toCsv = toCsv;
            this.multiFile = multiFile;
            this.Text = ML.GetText("INF_ExportContacts", "Export contacts");
            this.lblTitle.Text = ML.GetText("INF_ExportingContacts", "Exporting contacts...");
        }

        /// <summary>
        /// True while the running export was cancelled by the user.
        /// </summary>
        public static bool IsCanceled
        {
            // False both when no export runs and when the running one goes on.
            get { return current != null && current.isCanceled; }
        }

        /// <summary>
        /// Exports to vCard: into the folder dir, one file per contact (multiFile), or into the
        /// file dir. An empty dir asks for the folder or file first.
        /// </summary>
        public static void ExportToVcard(IMobileDevice device, string dir, IContact[] contacts, bool multiFile, IWin32Window owner)
        {
            // A dir given by the caller is used as is; only an empty one asks the user, and a
            // cancelled dialog ends without exporting.
            string target = dir;
            if (string.IsNullOrEmpty(target))
            {
                target = multiFile ? AskFolder(owner) : AskFile(owner, device, "vCard (*.vcf)|*.vcf", ".vcf");
                if (string.IsNullOrEmpty(target))
                {
                    return;
                }
            }
            Run(new ExportContactForm(device, contacts, target, false, multiFile), owner);
        }

        /// <summary>
        /// Exports to a CSV file the user chooses.
        /// </summary>
        public static void ExportToCSV(List<IContact> contacts, IMobileDevice device, IWin32Window owner)
        {
            // CSV always asks for the file, and cancelling ends quietly.
            string target = AskFile(owner, device, "CSV (*.csv)|*.csv", ".csv");
            if (string.IsNullOrEmpty(target))
            {
                return;
            }
            Run(new ExportContactForm(device, contacts, target, true, false), owner);
        }

        /// <summary>
        /// Outlook and the Windows Address Book are Windows programs; there is none to export to
        /// here, so the user is told so.
        /// </summary>
        public static void ExportToOutlook(IMobileDevice device, ImportExportTypes importType, ExportDetailType detailType, IContact[] contacts, IWin32Window owner)
        {
            MsgBox.ShowWarn(ML.GetText("INF_OutlookNotFound", "No Outlook or Windows Address Book was found on this computer."));
        }

        private static void Run(ExportContactForm form, IWin32Window owner)
        {
            // The form is disposed once the dialog closes, however it closes.
            using (form)
            {
                form.ShowDialog(owner);
            }
        }

        private static string AskFolder(IWin32Window owner)
        {
            using (FolderBrowserDialog dlg = new FolderBrowserDialog())
            {
                // The dialog starts at the last export directory; only a confirmed choice replaces
                // it.
                dlg.SelectedPath = TGConfig.AppConfig.WorkingDirectory.ContactExportDirectory;
                if (dlg.ShowDialog(owner) != DialogResult.OK)
                {
                    return null;
                }
                TGConfig.AppConfig.WorkingDirectory.ContactExportDirectory = dlg.SelectedPath;
                return dlg.SelectedPath;
            }
        }

        private static string AskFile(IWin32Window owner, IMobileDevice device, string filter, string ext)
        {
            using (SaveFileDialog dlg = new SaveFileDialog())
            {
                dlg.Filter = filter;
                dlg.InitialDirectory = TGConfig.AppConfig.WorkingDirectory.ContactExportDirectory;
                // The suggested name is the device display name passed through
                // Global.ReplaceFileNameInvliadChars with '-', then the localized "Contacts", an
                // underscore, a yyyyMMddHHmmss timestamp and the extension.
                dlg.FileName = Global.ReplaceFileNameInvliadChars(device.DeviceInfo.DisplayName, '-')
                    + ML.GetText("INF_Contacts", "Contacts") + DateTime.Now.ToString("_yyyyMMddHHmmss") + ext;
                if (dlg.ShowDialog(owner) != DialogResult.OK)
                {
                    return null;
                }
                // Only the folder of the chosen file is remembered, not its name.
                TGConfig.AppConfig.WorkingDirectory.ContactExportDirectory = Path.GetDirectoryName(dlg.FileName);
                return dlg.FileName;
            }
        }

        protected override void Execute(object state)
        {
            // Published first so that IsCanceled sees this form during the export.
            current = this;
            ImportExportTypes type = toCsv ? ImportExportTypes.CSV : ImportExportTypes.VCard;
            try
            {
                if (toCsv)
                {
                    // The template is written to one fixed name in the temp folder on every CSV
                    // run, as UTF-16 (Encoding.Unicode), and GoogleCSVRecoverty reads it from that
                    // path.
                    string template = Path.Combine(Path.GetTempPath(), "ContactsCsvTemplate.txt");
                    File.WriteAllText(template, CsvTemplate, System.Text.Encoding.Unicode);
                    // A copy of the list is handed over. The callback keeps exportedCount at the
                    // latest count reported and forwards it to the progress bar.
                    GoogleCSVRecoverty.ContactListToCSV(new List<IContact>(contacts), device.ContactManager.Labels, template, target,
                        (count, total, isSize) => { exportedCount = count; UpdateProgress(count, total, isSize); });
                }
                else
                {
                    vCards.ExportEntry entry = new vCards.ExportEntry(device);
                    entry.Exported += new vCardProgressEventHandler(entry_Exported);
                    entry.Export(contacts, target, multiFile ? vCards.ExportEntry.ExportMode.Multifile : vCards.ExportEntry.ExportMode.Single);
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine("Export contacts failed: " + ex.Message);
                // A failure records "Failed", shows the error message on the UI thread and closes
                // the form. The return skips the trial commit, even for contacts written before
                // the error.
                ContactPage.CollectImportData(false, "Failed", type);
                SafeInvoke(new MethodInvoker(delegate
                {
                    MsgBox.ShowWarn(ex.Message);
                    Close();
                }));
                return;
            }
            finally
            {
                // Cleared on every path, so IsCanceled reads false once Execute is past the
                // export.
                current = null;
            }

            // Runs for a cancelled export too, charging the contacts finished before the cancel.
            if (exportedCount > 0)
            {
                RegisterHelper.Commit(RegisterHelper.GetCurrentKey("Information"), exportedCount);
            }
            // A cancelled run records "Cancel" and returns without calling CloseSelf.
            if (isCanceled)
            {
                ContactPage.CollectImportData(false, "Cancel", type);
                return;
            }
            ContactPage.CollectImportData(false, "Success", type);
            CloseSelf();
        }

        private void entry_Exported(object sender, ProgressArgs e)
        {
            // After the user cancels, each event sets e.Cancel for ExportEntry and neither counts
            // nor shows that item.
            if (isCanceled)
            {
                e.Cancel = true;
                return;
            }
            if (e.State == ProgressState.Success)
            {
                exportedCount++;
            }
            // The +1 shows the reported item as done: index 4 of 10 shows 5 of 10.
            UpdateProgress(e.Index + 1, e.Count, false);
        }
    }
}
