/*
 * Exports every contact on a device as vCard files into a new timestamped folder under the user's
 * personal-folder Backup directory. Progress is shown on a caller-supplied bar and label. After a
 * finished, uncancelled run, ExportContacts appends a row to an XML history file in the app-data
 * folder. It starts the export and then blocks on an AutoResetEvent. The Exported callback signals
 * that event either on the last item or on cancellation. CancelBackup only sets a flag; the
 * callback turns that flag into e.Cancel.
 */
using System;
using System.Linq;
using ZALRELIN.Device;
using System.IO;
using System.Windows.Forms;
using IxtaDor.DeviceRes.Information.Contact.vCards;
using ZALRELIN.UI.DeviceResources.Contacts.vCards;
using System.Threading;
using WUL.Ctrls;
using WUL.Localization;

namespace IxtaDor.DeviceRes.Information.Contact
{
    class BackupMergeContacts
    {
        public BackupMergeContacts()
        {
            historyFilePath = System.IO.Path.Combine(TGConfig.MyAppDataPath, @"MergeBackupHistory.xml");
        }
        private delegate void ProgressInvoke(int current, int total);

        /// <summary>
        /// Starts unsignaled. The callback sets it and WaitOne in ExportContacts consumes it, so a
        /// signal raised before the wait begins is not lost.
        /// </summary>
        private AutoResetEvent exportResetEvent = new AutoResetEvent(false);

        /// <summary>
        /// Set by CancelBackup; checked by the callback and again after the wait to skip writing
        /// history.
        /// </summary>
        private bool isCancel;

        private GProgressBar pbProgress;
        private GLabel labProgress;

        private string historyFilePath;

        public string ExportContacts(IMobileDevice device, GProgressBar pbProgress, GLabel labProgress)
        {
            this.pbProgress = pbProgress;
            this.labProgress = labProgress;
            vCards.ExportEntry entry = new ExportEntry(device);
            entry.Exported += new vCardProgressEventHandler(exportEntry_Exported);

            string parent = string.Empty;
            string exportDir = string.Empty;

            // Parent path is Personal\CompanyName\ProductName\Backup, built from the application's
            // company and product names.
            parent = System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal), System.IO.Path.Combine(System.Windows.Forms.Application.CompanyName, System.Windows.Forms.Application.ProductName + @"\Backup"));
            // The folder name is manufacturer, "_", model, then the current time as yyyyMMddHHmmss
            // with no separator. Characters invalid in file names are replaced by '-'.
            exportDir = GetExportVcardDirectory(device);
            exportDir = System.IO.Path.Combine(parent, exportDir);
            // Copies the device's contact list into the array form that Export takes.
            IContact[] contacts = new IContact[device.ContactManager.Contacts.Count];
            for (int i = 0; i < device.ContactManager.Contacts.Count; i++ )
            {
                contacts[i] = device.ContactManager.Contacts[i];
            }
            entry.Export(contacts, exportDir, ExportEntry.ExportMode.Multifile);

            // Blocks the calling thread until exportEntry_Exported reports the last item or a
            // cancel.
            exportResetEvent.WaitOne();

            //Write history
            if (isCancel == false)
            {
                // Loads the existing history (an empty table if none), adds this run and rewrites
                // the whole file.
                MergeBackupHistory.HistoryDataTable dtHistory = LoadHistory();
                MergeBackupHistory.HistoryRow hRow = dtHistory.NewHistoryRow();
                hRow.FilePath = exportDir;
                // Records the size of the device's current contact list as the count for this
                // backup.
                hRow.ContactsCount = device.ContactManager.Contacts.Count;
                hRow.BackupTime = DateTime.Now;
                dtHistory.Rows.Add(hRow);
                dtHistory.WriteXml(historyFilePath);
                // Remembers the parent folder so later contact imports start browsing there.
                TGConfig.AppConfig.WorkingDirectory.ContactImportDirectory = parent;
            }
            return exportDir;
        }

        private string GetExportVcardDirectory(IMobileDevice device)
        {
            return Global.ReplaceFileNameInvliadChars(device.DeviceInfo.Manufacturer + "_" + device.DeviceInfo.Model + DateTime.Now.ToString("yyyyMMddHHmmss"),'-');
        }

        public void SaveHistory(MergeBackupHistory.HistoryDataTable dtHistory)
        {
            // Writes only when the history file already exists; otherwise the table is not saved.
            if(File.Exists(historyFilePath))
            {
                dtHistory.WriteXml(historyFilePath);
            }
        }
        public MergeBackupHistory.HistoryDataTable LoadHistory()
        {
            MergeBackupHistory.HistoryDataTable dtHistory = new MergeBackupHistory.HistoryDataTable();
            // A missing file, or one that fails to read, yields an empty table; read errors are
            // swallowed.
            if(File.Exists(historyFilePath))
            {
                try
                {
                    dtHistory.ReadXml(historyFilePath);
                }
                catch
                {
                }
            }
            return dtHistory;
        }

        public void CancelBackup()
        {
            isCancel = true;
        }

        /// <summary>
        /// Index is zero-based. For example, Index 9 with Count 10 reports 10/10 and releases the
        /// wait. When cancelled, it sets e.Cancel and releases the waiting thread instead. Skipping
        /// progress when Count is 0 keeps UpdateProgress from dividing by zero.
        /// </summary>
        private void exportEntry_Exported(object sender, ProgressArgs e)
        {
            if (this.isCancel)
            {
                e.Cancel = true;
                this.exportResetEvent.Set();
                return;
            }
            if (e.Count != 0)
            {
                UpdateProgress(e.Index + 1, e.Count);
            }
            if (e.Index + 1 == e.Count)
            {
                this.exportResetEvent.Set();
            }
        }

        /// <summary>
        /// When called off the UI thread it re-enters itself through Invoke. The percentage uses
        /// integer math: 3 of 8 gives 300 / 8 = 37. A disposed bar is skipped and any exception is
        /// swallowed.
        /// </summary>
        private void UpdateProgress(int current, int total)
        {
            try
            {
                if (this.pbProgress.IsDisposed)
                {
                    return;
                }
                if (this.pbProgress.InvokeRequired)
                {
                    this.pbProgress.Invoke(new BackupMergeContacts.ProgressInvoke(this.UpdateProgress), new object[]
                    {
                        current,
                        total
                    });
                }
                else
                {
                    this.pbProgress.Value = current * 100 / total;

                    this.labProgress.Text = string.Format(@"{0}/{1}", current, total);
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
