/*
 * Tree node header that shows a localized playlists caption in upper case and a small add button,
 * and forwards the button's clicks to OnAddPlayList_Click subscribers; the icon image is created
 * hidden.
 */
using System;
using System.ComponentModel;
using System.Drawing;

using WUL.Ctrls;
using WUL.ServiceAgent;
using WUL.Timers;
using ZALRELIN.Common;
using WUL.Localization;

namespace IxtaDor.DeviceRes.Music
{
    [ToolboxItem(true)]
    public class PlaylistFixNode : GCustomTreeNode
    {
        private System.ComponentModel.IContainer components;
        protected GImage imgIcon;
        private GButton lblText;
        private GButton btnAddPlaylist;

        public PlaylistFixNode()
        {
            this.InitializeComponent();

            // The text is uppercased here, so the caption appears in capitals whatever the
            // localized string's case.
            lblText.Text = ML.GetText("INF_PlaylistsEx", "PLAYLISTS").ToUpper();
            lblText.Visible = true;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
        }

        private void btnAddPlaylist_Click(object sender, EventArgs e)
        {
            // With no subscribers, the click does nothing.
            if (OnAddPlayList_Click != null)
            {
                OnAddPlayList_Click();
            }
        }

        public delegate void OnAddPlayList();
        /// <summary>
        /// Raised with no arguments on each click of the add button.
        /// </summary>
        public event OnAddPlayList OnAddPlayList_Click;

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
            this.imgIcon = new WUL.Ctrls.GImage();
            this.lblText = new WUL.Ctrls.GButton();
            this.btnAddPlaylist = new WUL.Ctrls.GButton();
            ((System.ComponentModel.ISupportInitialize)(this.imgIcon)).BeginInit();
            this.SuspendLayout();
            // 
            // imgIcon
            // 
            this.imgIcon.Location = new System.Drawing.Point(16, 7);
            this.imgIcon.Name = "imgIcon";
            this.imgIcon.Size = new System.Drawing.Size(6, 10);
            this.imgIcon.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.imgIcon.SkinName = "imgPlaylist2";
            this.imgIcon.TabIndex = 7;
            this.imgIcon.Visible = false;
            // 
            // lblText
            // 
            this.lblText.BackColor = System.Drawing.Color.Transparent;
            this.lblText.BackgroundSkin = "";
            this.lblText.ContentLayout = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblText.Font = new System.Drawing.Font("Tahoma", 10.5F);
            this.lblText.ForeColor = System.Drawing.Color.FromArgb(120, 120, 120);
            this.lblText.Location = new System.Drawing.Point(5, 14);
            this.lblText.Name = "lblText";
            this.lblText.Size = new System.Drawing.Size(171, 23);
            this.lblText.UseSysBackground = false;
            // 
            // btnAddPlaylist
            // 
            this.btnAddPlaylist.BackgroundSkin = "AddPlayListButton";
            this.btnAddPlaylist.Location = new System.Drawing.Point(180, 18);
            this.btnAddPlaylist.Name = "btnAddPlaylist";
            this.btnAddPlaylist.Size = new System.Drawing.Size(15, 15);
            this.btnAddPlaylist.TabIndex = 8;
            this.btnAddPlaylist.Click += new System.EventHandler(this.btnAddPlaylist_Click);
            // 
            // PlaylistFixNode
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClickExpand = false;
            this.GControls.Add(this.imgIcon);
            this.GControls.Add(this.lblText);
            this.GControls.Add(this.btnAddPlaylist);
            this.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.Name = "PlaylistFixNode";
            this.Size = new System.Drawing.Size(200, 38);
            ((System.ComponentModel.ISupportInitialize)(this.imgIcon)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
