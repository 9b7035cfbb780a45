/*
 * Playlist header node that embeds a PlaylistFixNode added as disabled, and lays its own add
 * button over it at the same spot, (180, 18). Clicks on this button go to OnAddPlayList_Click.
 * Mouse-down events go to OnAddPlaylist_MouseDown with the button as sender and the original mouse
 * arguments, so subscribers can react to the press as well as the click.
 */
using System;
using System.ComponentModel;
using System.Drawing;

using WUL.Ctrls;
using WUL.ServiceAgent;
using WUL.Timers;

using ZALRELIN.Common;
using WUL.Localization;
using System.Windows.Forms;

namespace IxtaDor.DeviceRes.Music
{
    [ToolboxItem(true)]
    public class PlayListFixNodeEx : GCustomTreeNode
    {
        private System.ComponentModel.IContainer components;
        private PlaylistFixNode playlistFixNode1;
        private GButton btnAddPlaylist;

        public PlayListFixNodeEx(bool showInfo=true)
        {
            // The caption comes from the embedded PlaylistFixNode's own constructor, so this
            // constructor sets no text.
            InitializeComponent();
        }

        private void btnAddPlaylist_Click(object sender, EventArgs e)
        {
            if (OnAddPlayList_Click != null)
            {
                OnAddPlayList_Click();
            }
        }
        private void btnAddPlaylist_MouseDown(object sender, MouseEventArgs e)
        {
            // Subscribers receive the button itself as sender, so any position they read from the
            // event arguments is relative to that button.
            if (OnAddPlaylist_MouseDown != null)
            {
                OnAddPlaylist_MouseDown(sender, e);
            }
        }

        public delegate void OnAddPlayList();
        public event OnAddPlayList OnAddPlayList_Click;

        /// <summary>
        /// Matches the MouseEventHandler signature, so handlers written for WinForms mouse events
        /// can be attached directly.
        /// </summary>
        public delegate void OnAddPlaylistMouseDown(object sender, MouseEventArgs e);
        public event OnAddPlaylistMouseDown OnAddPlaylist_MouseDown;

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
            this.btnAddPlaylist = new WUL.Ctrls.GButton();
            this.playlistFixNode1 = new PlaylistFixNode();
            this.SuspendLayout();
            // 
            // btnAddPlaylist
            // 
            this.btnAddPlaylist.BackgroundSkin = "AddPlayListButton";
            this.btnAddPlaylist.Location = new System.Drawing.Point(180, 18);
            this.btnAddPlaylist.Name = "btnAddPlaylist";
            this.btnAddPlaylist.Size = new System.Drawing.Size(15, 15);
            this.btnAddPlaylist.Click += new System.EventHandler(this.btnAddPlaylist_Click);
            this.btnAddPlaylist.MouseDown += new System.Windows.Forms.MouseEventHandler(this.btnAddPlaylist_MouseDown);
            // 
            // playlistFixNode1
            // 
            this.playlistFixNode1.ClickExpand = false;
            this.playlistFixNode1.ClipToBounds = false;
            this.playlistFixNode1.Enabled = false;
            this.playlistFixNode1.HasChildren = false;
            this.playlistFixNode1.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.playlistFixNode1.Location = new System.Drawing.Point(0, 0);
            this.playlistFixNode1.Name = "playlistFixNode1";
            this.playlistFixNode1.Size = new System.Drawing.Size(200, 38);
            this.playlistFixNode1.TabStop = false;
            this.playlistFixNode1.Text = "playlistFixNode1";
            // 
            // PlayListFixNodeEx
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClickExpand = false;
            this.GControls.Add(this.playlistFixNode1);
            this.GControls.Add(this.btnAddPlaylist);
            this.Name = "PlayListFixNodeEx";
            this.Size = new System.Drawing.Size(200, 38);
            this.ResumeLayout(false);
        }
    }
}
