using System;
using System.Windows.Forms;
using IxtaDor.Util;

namespace IxtaDor.DeviceInfo
{
    partial class DeviceDetailsPage
    {
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private WUL.Ctrls.GButton btnOpenNotepad;
        private WUL.Ctrls.GButton btnCopyClipboard;
        private WUL.Ctrls.GPanel gPanel1;
        private WUL.Ctrls.GPanel gPanelCopySuccessfully;
        private WUL.Ctrls.GImage gImage1;
        private WUL.Ctrls.GLabel labCopySuccessfully;
        private WUL.Ctrls.GLabel Label_line;
        private WUL.Ctrls.GFlowLayoutPanel DetailsList;

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows 窗体设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DeviceDetailsPage));
            this.btnOpenNotepad = new WUL.Ctrls.GButton();
            this.btnCopyClipboard = new WUL.Ctrls.GButton();
            this.gPanel1 = new WUL.Ctrls.GPanel();
            this.Label_line = new WUL.Ctrls.GLabel();
            this.gPanelCopySuccessfully = new WUL.Ctrls.GPanel();
            this.gImage1 = new WUL.Ctrls.GImage();
            this.labCopySuccessfully = new WUL.Ctrls.GLabel();
            this.DetailsList = new WUL.Ctrls.GFlowLayoutPanel();
            this.gPanel1.SuspendLayout();
            this.gPanelCopySuccessfully.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnOpenNotepad
            // 
            this.btnOpenNotepad.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOpenNotepad.AutoSize = true;
            this.btnOpenNotepad.BackgroundSkin = "btnCopy";
            this.btnOpenNotepad.Dock = System.Windows.Forms.DockStyle.Right;
            this.btnOpenNotepad.DockWithMargin = true;
            this.btnOpenNotepad.Location = new System.Drawing.Point(439, 20);
            this.btnOpenNotepad.Margin = new System.Windows.Forms.Padding(0, 20, 40, 20);
            this.btnOpenNotepad.MaximumSize = new System.Drawing.Size(0, 32);
            this.btnOpenNotepad.MinimumSize = new System.Drawing.Size(148, 32);
            this.btnOpenNotepad.Name = "btnOpenNotepad";
            this.btnOpenNotepad.Padding = new System.Windows.Forms.Padding(16, 0, 0, 0);
            this.btnOpenNotepad.Size = new System.Drawing.Size(148, 32);
            this.btnOpenNotepad.Spacing = 0;
            this.btnOpenNotepad.Text = "Open with Notepad";
            this.btnOpenNotepad.Click += new System.EventHandler(this.btnOpenNotepad_Click);
            this.btnOpenNotepad.Visible = false;
            // 
            // btnCopyClipboard
            // 
            this.btnCopyClipboard.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCopyClipboard.AutoSize = true;
            this.btnCopyClipboard.BackgroundSkin = "btnCopy";
            this.btnCopyClipboard.Dock = System.Windows.Forms.DockStyle.Right;
            this.btnCopyClipboard.DockWithMargin = true;
            this.btnCopyClipboard.Location = new System.Drawing.Point(439, 20);
            this.btnCopyClipboard.Margin = new System.Windows.Forms.Padding(0, 20, 16, 20);
            this.btnCopyClipboard.MaximumSize = new System.Drawing.Size(0, 32);
            this.btnCopyClipboard.MinimumSize = new System.Drawing.Size(148, 32);
            this.btnCopyClipboard.Name = "btnCopyClipboard";
            this.btnCopyClipboard.Padding = new System.Windows.Forms.Padding(16, 0, 0, 0);
            this.btnCopyClipboard.Size = new System.Drawing.Size(148, 32);
            this.btnCopyClipboard.Spacing = 0;
            this.btnCopyClipboard.Text = "Copy to Clipboard";
            this.btnCopyClipboard.Click += new System.EventHandler(this.btnCopyClipboard_Click);
            // 
            // gPanel1
            // 
            this.gPanel1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.gPanel1.GControls.Add(this.btnOpenNotepad);
            this.gPanel1.GControls.Add(this.btnCopyClipboard);
            this.gPanel1.GControls.Add(this.Label_line);
            this.gPanel1.Location = new System.Drawing.Point(0, 445);
            this.gPanel1.MaximumSize = new System.Drawing.Size(0, 73);
            this.gPanel1.MinimumSize = new System.Drawing.Size(0, 73);
            this.gPanel1.Name = "gPanel1";
            this.gPanel1.Size = new System.Drawing.Size(630, 73);
            // 
            // Label_line
            // 
            this.Label_line.AutoSize = true;
            this.Label_line.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(242)))), ((int)(((byte)(242)))), ((int)(((byte)(242)))));
            this.Label_line.Dock = System.Windows.Forms.DockStyle.Top;
            this.Label_line.Location = new System.Drawing.Point(0, 0);
            this.Label_line.MaximumSize = new System.Drawing.Size(0, 1);
            this.Label_line.MinimumSize = new System.Drawing.Size(0, 1);
            this.Label_line.Name = "Label_line";
            this.Label_line.Size = new System.Drawing.Size(630, 1);
            this.Label_line.Text = "gLabel2";
            // 
            // gPanelCopySuccessfully
            // 
            this.gPanelCopySuccessfully.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(117)))), ((int)(((byte)(255)))));
            this.gPanelCopySuccessfully.GControls.Add(this.gImage1);
            this.gPanelCopySuccessfully.GControls.Add(this.labCopySuccessfully);
            this.gPanelCopySuccessfully.Location = new System.Drawing.Point(0, 415);
            this.gPanelCopySuccessfully.Name = "gPanelCopySuccessfully";
            this.gPanelCopySuccessfully.Opacity = 0.8D;
            this.gPanelCopySuccessfully.Size = new System.Drawing.Size(630, 32);
            // 
            // gImage1
            // 
            this.gImage1.Location = new System.Drawing.Point(10, 4);
            this.gImage1.Name = "gPictureBox1";
            this.gImage1.Size = new System.Drawing.Size(24, 24);
            this.gImage1.SkinName = "imgCopySuccess";
            // 
            // labCopySuccessfully
            // 
            this.labCopySuccessfully.ForeColor = System.Drawing.Color.White;
            this.labCopySuccessfully.Location = new System.Drawing.Point(38, 0);
            this.labCopySuccessfully.Name = "labCopySuccessfully";
            this.labCopySuccessfully.Size = new System.Drawing.Size(369, 32);
            this.labCopySuccessfully.Text = "Copy to dipboard successfully";
            this.labCopySuccessfully.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // DetailsList
            // 
            this.DetailsList.Location = new System.Drawing.Point(12, 0);
            this.DetailsList.Margin = new System.Windows.Forms.Padding(0);
            this.DetailsList.Name = "DetailsList";
            this.DetailsList.Padding = new System.Windows.Forms.Padding(0, 16, 0, 0);
            this.DetailsList.ScrollBars = WUL.Ctrls.GScrollBars.Vertical;
            this.DetailsList.ScrollBarSize = new System.Drawing.Size(6, 0);
            this.DetailsList.Size = new System.Drawing.Size(615, 447);
            // 
            // DeviceDetailsPage
            // 
            this.AllowDragResize = true;
            this.AllowTransparency = true;
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(630, 518);
            this.Font = new System.Drawing.Font("Tahoma", 9F);
            this.ForeColor = System.Drawing.Color.Black;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.FullSkin = true;
            this.GControls.Add(this.DetailsList);
            this.GControls.Add(this.gPanel1);
            this.GControls.Add(this.gPanelCopySuccessfully);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DeviceDetailsPage";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Device information";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.DeviceDetailsPage_FormClosing);
            this.gPanel1.ResumeLayout(false);
            this.gPanel1.PerformLayout();
            this.gPanelCopySuccessfully.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.gImage1)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion
    }
}
