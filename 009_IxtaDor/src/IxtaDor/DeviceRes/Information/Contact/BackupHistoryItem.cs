/*
 * Shows one merge-backup history entry as a list row. The row has a radio-styled check box holding
 * the file name, with the full path as its tooltip, a contact count, a relative age in days, and a
 * context menu that opens the backup's folder. The constructor builds the controls first and then
 * overwrites their placeholder texts with localized strings. InitCheckBox hands the base class the
 * same check box that Checked reads and writes.
 */
using System.Drawing;
using WUL.Ctrls;
using WUL.Core;
using System.Windows.Forms;
using System.Collections.Generic;
using WUL.Localization;
namespace IxtaDor.DeviceRes.Information.Contact
{
    public class BackupHistoryItem : GCustomListItem
    {
        #region Form Designer


        private System.ComponentModel.IContainer components;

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
            this.components = new System.ComponentModel.Container();
            this.labDays = new WUL.Ctrls.GLabel();
            this.labCount = new WUL.Ctrls.GLabel();
            this.ckbFileName = new WUL.Ctrls.GCheckBox();
            this.hisMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.tsmOpenFolder = new System.Windows.Forms.ToolStripMenuItem();
            this.hisMenu.SuspendLayout();
            this.SuspendLayout();
            // 
            // labDays
            // 
            this.labDays.AutoSize = true;
            this.labDays.Location = new System.Drawing.Point(540, 12);
            this.labDays.Name = "labDays";
            this.labDays.Size = new System.Drawing.Size(44, 13);
            this.labDays.Text = "gLabel1";
            this.labDays.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // labCount
            // 
            this.labCount.AutoSize = true;
            this.labCount.Location = new System.Drawing.Point(307, 12);
            this.labCount.Name = "labCount";
            this.labCount.Size = new System.Drawing.Size(44, 13);
            this.labCount.Text = "gLabel2";
            // 
            // ckbFileName
            // 
            this.ckbFileName.AutoSize = true;
            this.ckbFileName.Location = new System.Drawing.Point(3, 7);
            this.ckbFileName.Name = "ckbFileName";
            this.ckbFileName.Size = new System.Drawing.Size(85, 17);
            this.ckbFileName.SkinName = "RadioButton";
            this.ckbFileName.TabStop = true;
            this.ckbFileName.Text = "gCheckBox1";
            // 
            // hisMenu
            // 
            this.hisMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmOpenFolder});
            this.hisMenu.Name = "hisMenu";
            this.hisMenu.ShowImageMargin = false;
            this.hisMenu.Size = new System.Drawing.Size(112, 26);
            // 
            // tsmOpenFolder
            // 
            this.tsmOpenFolder.Name = "tsmOpenFolder";
            this.tsmOpenFolder.Size = new System.Drawing.Size(111, 22);
            this.tsmOpenFolder.Text = "Open Folder";
            this.tsmOpenFolder.Click += new System.EventHandler(this.tsmOpenFolder_Click);
            // 
            // BackupHistoryItem
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ContextMenuStrip = this.hisMenu;
            this.GControls.Add(this.labDays);
            this.GControls.Add(this.labCount);
            this.GControls.Add(this.ckbFileName);
            this.Name = "BackupHistoryItem";
            this.Size = new System.Drawing.Size(595, 37);
            this.hisMenu.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private GLabel labDays;
        private GLabel labCount;
        private GCheckBox ckbFileName;
        private ContextMenuStrip hisMenu;
        private ToolStripMenuItem tsmOpenFolder;

        #region Constructor
        public BackupHistoryItem(string filePath, int contactsCount, int days)
        {
            // Must run first, because the lines below set texts on controls that it creates.
            this.InitializeComponent();

            this.ckbFileName.Text = Global.GetFileName(filePath);
            
            this.labCount.Text  = string.Format(ML.GetText(@"INF_ContactsCount", @"{0} contacts"), contactsCount);
            string daystr = string.Empty;
            // Picks the age label: 0 gives "Today", 1 gives "1 day ago", and any other value, such
            // as 5, is formatted as "5 days ago".
            if (days == 0)
            {
                daystr = ML.GetText(@"INF_Today", @"Today");
            }
            else if (days == 1)
            {
                daystr = ML.GetText(@"INF_1Day", @"1 day ago");
            }
            else
            {
                daystr = string.Format(ML.GetText(@"INF_nDay", @"{0} days ago"), days);
            }
            this.labDays.Text = daystr;


            // Kept for the Open Folder menu handler, which reads it when clicked.
            this.FilePath = filePath;
            this.ckbFileName.ToolTip = filePath;


            tsmOpenFolder.Text = ML.GetText("INF_Complete_Browse", "Open Folder");
        }
        #endregion
        /// <summary>
        /// Gives the base list item the file-name check box, so Checked and the base class refer to
        /// the same control.
        /// </summary>
        protected override GCheckBox InitCheckBox()
        {
            return ckbFileName;
        }

        public bool Checked 
        {
            get
            { 
                return ckbFileName.Checked;
            }
            set
            {
                ckbFileName.Checked = value;
            }
        }

        public string FilePath { get; private set; }

        private void tsmOpenFolder_Click(object sender, System.EventArgs e)
        {
            Global.ExplorerFolder(this.FilePath, false);
        }

    }
}
