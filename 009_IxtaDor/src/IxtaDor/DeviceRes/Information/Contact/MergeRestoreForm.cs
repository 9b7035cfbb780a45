/*
 * Lists earlier merge backups so the user can restore one to the device. On load it reads the
 * backup history and drops entries whose folder is gone or holds no .vcf files. It updates stored
 * contact counts and adds the remaining entries to the list in reverse row order. On close it
 * commits and saves the edited history. Restore passes the first checked entry's folder to
 * MergeRestoreProgressForm, optionally clearing current contacts first, and then sets Restored.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ZALRELIN.Device;
using WUL.Ctrls;
using WUL.Diagrams.Multimedia;
using WUL.Ctrls.Html;
using WUL.Localization;
using WUL.Interop;

namespace IxtaDor.DeviceRes.Information.Contact
{
    public class MergeRestoreForm : BaseForm
    {
        private IMobileDevice device;
        private MergeBackupHistory.HistoryDataTable dtHistory;
        private System.ComponentModel.IContainer components;
        private WUL.Ctrls.GCheckBox ckbClear;
        private WUL.Ctrls.GCustomListBox lbxHistory;
        private WUL.Ctrls.GButton btnRestore;
        private WUL.Ctrls.GButton btnClose;
        private WUL.Ctrls.GImage gImage1;
        private WUL.Ctrls.GLabel labTitle;

        public MergeRestoreForm(IMobileDevice device)
        {
            this.device = device;
            InitializeComponent();
        }

        private void MergeRestoreForm_Load(object sender, EventArgs e)
        {
            BackupMergeContacts backUpMergeContacts = new BackupMergeContacts();
            dtHistory = backUpMergeContacts.LoadHistory();
            // Walking from the last row keeps the indexes of unvisited rows valid if Delete
            // removes a row at once, and lists the last rows first.
            for (int i = dtHistory.Rows.Count - 1; i >= 0; i--)
            {
                MergeBackupHistory.HistoryRow row = (MergeBackupHistory.HistoryRow)dtHistory.Rows[i];
                int count = CheckHistory(row.FilePath);
                if (count == 0)
                {
                    //directory not exists, delete history row.  
                    row.Delete();
                }
                else
                {
                    if (count != row.ContactsCount)
                    {
                        //update database  
                        row.ContactsCount = count;
                    }
                    // Age in whole calendar days: a backup made at 23:00 yesterday and viewed at
                    // 01:00 today gives 1.
                    TimeSpan day = DateTime.Now.Date - row.BackupTime.Date;
                    lbxHistory.Items.Add(new BackupHistoryItem(row.FilePath, count, day.Days));
                }
            }
            // Selects the first entry when any exist; with an empty list Restore stays disabled.
            if (lbxHistory.Items.Count > 0)
            {
                lbxHistory.SetSelected(0, true);
            }
            else
            {
                btnRestore.Enabled = false;
            }

            lbxHistory.FrameSelectionBorderColor = Global.FrameSelectionBorderColor;
            lbxHistory.FrameSelectionFillColor = Global.FrameSelectionFillColor;
            lbxHistory.HotlightBackColor = Global.HotlightBackColor;
            lbxHistory.HighlightBackColor = Global.HighlightBackColor;
            lbxHistory.HighlightNoFocusBackColor = Global.HighlightNoFocusBackColor;
        }

        /// <summary>
        /// Counts .vcf files directly inside the folder, or returns 0 for a missing folder, so both
        /// an empty and a missing folder delete the history row.
        /// </summary>
        private int CheckHistory(string path)
        {
            if (System.IO.Directory.Exists(path))
            {
                return System.IO.Directory.GetFiles(path, "*.vcf").Length;
            }
            return 0;
        }

        private void btnRestore_Click(object sender, EventArgs e)
        {
            BackupHistoryItem item = null;
            // Only the first checked entry in list order is restored; nothing happens if none is
            // checked.
            foreach (BackupHistoryItem her in lbxHistory.Items)
            {
                if (her.Checked)
                {
                    item = her;
                    break;
                }
            }

            if (item != null)
            {
                using (MergeRestoreProgressForm importProgressForm = new MergeRestoreProgressForm(new string[] { item.FilePath }, device, ckbClear.Checked))
                {
                    importProgressForm.ShowDialog(this);
                    // Set once the progress dialog closes, whatever its result.
                    this.Restored = true;
                }

            }
        }

        public bool Restored { get; private set; }

        private void MergeRestoreForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            if (dtHistory != null)
            {
                // AcceptChanges commits row deletions and count updates so the saved table no
                // longer holds deleted rows.
                dtHistory.AcceptChanges();
                BackupMergeContacts backUpMergeContacts = new BackupMergeContacts();
                backUpMergeContacts.SaveHistory(dtHistory);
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

        private void InitializeComponent()
        {
            this.ckbClear = new WUL.Ctrls.GCheckBox();
            this.lbxHistory = new WUL.Ctrls.GCustomListBox();
            this.btnRestore = new WUL.Ctrls.GButton();
            this.btnClose = new WUL.Ctrls.GButton();
            this.labTitle = new WUL.Ctrls.GLabel();
            this.gImage1 = new WUL.Ctrls.GImage();
            ((System.ComponentModel.ISupportInitialize)(this.gImage1)).BeginInit();
            this.SuspendLayout();
            // 
            // ckbClear
            // 
            this.ckbClear.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.ckbClear.AutoSize = true;
            this.ckbClear.Location = new System.Drawing.Point(12, 402);
            this.ckbClear.Name = "ckbClear";
            this.ckbClear.Size = new System.Drawing.Size(253, 21);
            this.ckbClear.TabStop = true;
            this.ckbClear.Text = "Clear all current Contacts before restore";
            // 
            // lbxHistory
            // 
            this.lbxHistory.BackColor = System.Drawing.Color.White;
            this.lbxHistory.CanClickRemoveSelection = false;
            this.lbxHistory.CheckBoxSelectMode = true;
            this.lbxHistory.HighlightBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(15)))), ((int)(((byte)(169)))), ((int)(((byte)(213)))));
            this.lbxHistory.HighlightForeColor = System.Drawing.SystemColors.ControlText;
            this.lbxHistory.HotlightForeColor = System.Drawing.SystemColors.ControlText;
            this.lbxHistory.Location = new System.Drawing.Point(12, 59);
            this.lbxHistory.Name = "lbxHistory";
            this.lbxHistory.Size = new System.Drawing.Size(628, 327);
            this.lbxHistory.TabStop = false;
            // 
            // btnRestore
            // 
            this.btnRestore.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnRestore.BackgroundSkin = "BlueButton";
            this.btnRestore.Location = new System.Drawing.Point(438, 396);
            this.btnRestore.Name = "btnRestore";
            this.btnRestore.Size = new System.Drawing.Size(106, 31);
            this.btnRestore.Text = "Restore";
            this.btnRestore.Click += new System.EventHandler(this.btnRestore_Click);
            // 
            // btnClose
            // 
            this.btnClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnClose.Location = new System.Drawing.Point(550, 396);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(90, 31);
            this.btnClose.Text = "Close";
            // 
            // labTitle
            // 
            this.labTitle.AutoSize = true;
            this.labTitle.Font = new System.Drawing.Font("Tahoma", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labTitle.Location = new System.Drawing.Point(69, 18);
            this.labTitle.Name = "labTitle";
            this.labTitle.Size = new System.Drawing.Size(322, 23);
            this.labTitle.Text = "Restore from the selected backup file";
            // 
            // gImage1
            // 
            this.gImage1.Location = new System.Drawing.Point(13, 6);
            this.gImage1.Name = "gImage1";
            this.gImage1.Size = new System.Drawing.Size(50, 50);
            this.gImage1.SkinName = "RestoreIcon";
            // 
            // MergeRestoreForm
            // 
            this.AllowTransparency = false;
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(652, 437);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.GControls.Add(this.ckbClear);
            this.GControls.Add(this.lbxHistory);
            this.GControls.Add(this.btnClose);
            this.GControls.Add(this.btnRestore);
            this.GControls.Add(this.gImage1);
            this.GControls.Add(this.labTitle);
            this.Name = "MergeRestoreForm";
            this.Text = "Restore";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.MergeRestoreForm_FormClosed);
            this.Load += new System.EventHandler(this.MergeRestoreForm_Load);
            ((System.ComponentModel.ISupportInitialize)(this.gImage1)).EndInit();
            this.ResumeLayout(false);

        }
    }
}
