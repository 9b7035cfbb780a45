/*
 * Lays out a resource tree on the left and a page container on the right. Selecting a tree node
 * shows that node's page, adds it to the container on first use and reports a tracking event when
 * the active page changes. A loading mask covers the page while a task runs and takes progress
 * from the task's ProgressChanged events. On iOS, for the UpDown state, the bar is halved below 96
 * and then crept forward by a timer. Right-clicks decide which node a context menu acts on, and
 * CheckiTunesIsRight checks that iTunes is installed and its library is loaded.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Windows.Forms;

using ZALRELIN.Device;

using WUL.Ctrls;
using WUL.Core;
using IxtaDor.Util;
using IxtaDor.Controls;
using IxtaDor.DeviceRes.MediaCommon;
using IxtaDor.DeviceRes.Music;
using IxtaDor.DeviceRes.Video;

namespace IxtaDor.DeviceRes
{
    public class ResMainPage : NavigatePage
    {
        #region 成员变量

        protected ResNode selectedNode;   // 当前资源树选定节点
        protected IAsyncTask task;        // 载入资源树异步任务
        protected LoadingControl loadingMask;
        /// <summary>
        /// Set on right-click to the clicked node; stays null when the click misses a node or hits
        /// a fixed playlist node.
        /// </summary>
        protected object rightMenuClickObj;
        /// <summary>
        /// True when a right-click happened while any top-level tree node was being edited.
        /// </summary>
        protected bool forbidRightMenu;

        private IContainer components;
        protected GCustomTreeView tvRes;
        protected GPageControl resPages;

        #endregion

        // 多媒体设备内容类型
        MediaCategoryType record = MediaCategoryType.InitType;

        #region 构造函数
        /// <summary>
        /// 构造函数
        /// </summary>
        public ResMainPage()
        {
            // This constructor does not subscribe to SelectedNodeChanged, so selecting a node here
            // never switches pages.
            InitializeComponent();
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        public ResMainPage(IMobileDevice device, PageType pageType)
            : base(device, pageType)
        {
            InitializeComponent();
            // Subscribed after InitializeComponent because tvRes is created there.
            tvRes.SelectedNodeChanged += tvRes_SelectedNodeChanged;

        }
        #endregion

        /// <summary>
        /// 显示遮罩窗口
        /// </summary>
        public void ShowShadowWindow(bool visible, string showText = "")
        {
            // All work runs through SafeInvoke and does nothing once the page is disposing or
            // disposed.
            SafeInvoke(new MethodInvoker(() =>
            {
                if (Disposing || IsDisposed)
                {
                    return;
                }

                if (visible)
                {
                    if (loadingMask == null)
                    {
                        // The mask is created on first show and sized to the page at that moment;
                        // later shows reuse it without resizing.
                        loadingMask = new LoadingControl { Parent = this };
                        loadingMask.SetBounds(0, 0, Width, Height);
                    }
                    // Each show restarts the bar at zero.
                    loadingMask.ProgressPercentage = 0;
                    // An empty showText keeps whatever text the mask last displayed.
                    if (!string.IsNullOrEmpty(showText))
                        loadingMask.SavelabLoadingText = showText;
                    loadingMask.SetProgressBarSkin();
                    loadingMask.Show();
                }
                else
                {
                    if (loadingMask != null)
                    {
                        // Hidden rather than disposed, so the next show reuses the same control.
                        loadingMask.Hide();
                    }
                }
            }));
        }

        /// <summary>
        /// Created on the first iOS progress report of exactly 96 and reused afterwards.
        /// </summary>
        System.Windows.Forms.Timer tmr;
        public void task_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // Handler for the task's progress events; the update is passed through SafeInvoke to
            // OnProgressChanged.
            SafeInvoke(new ProgressChangedEventHandler(OnProgressChanged), sender, e);

        }
        private void OnProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            if (loadingMask != null)
            {
                int progress = e.ProgressPercentage;
                // On iOS a non-null UserState is cast to State, so it must hold a State value
                // there.
                if (MainForm.CurrentIsIOS && e.UserState != null && (State)e.UserState == State.UpDown)
                {
                    if (progress < 96)
                    {
                        // Halves the reported value, for example 60 shows as 30 and 95 shows as
                        // 47.
                        progress = progress / 2;
                    }
                    else if (progress == 96)
                    {
                        if (tmr == null)
                        {
                            tmr = new System.Windows.Forms.Timer();
                            tmr.Interval = 1000;
                            tmr.Tick += tmr_Tick;
                        }
                        // At exactly 96 the bar is not set; the timer instead adds one percent per
                        // second from the halved value.
                        tmr.Start();
                        return;
                    }
                    else
                    {
                        if (tmr != null)
                        {
                            // Any report above 96 stops the creeping timer and shows the real
                            // value.
                            tmr.Stop();
                        }
                    }
                }
                SafeSetPercent(progress);
            }
        }

        void tmr_Tick(object sender, EventArgs e)
        {
            // Starting from 47, the bar reaches 96 after 49 ticks and then stays there while the
            // timer keeps running.
            int progress = loadingMask.ProgressPercentage;
            if (progress < 96)
            {
                SafeSetPercent(progress + 1);
            }
        }

        private void SafeSetPercent(int percent)
        {
            SafeInvoke(new MethodInvoker(() =>
            {
                loadingMask.ProgressPercentage = percent;
            }));
        }

        /// <summary>
        /// 检查iTunes
        /// </summary>
        public bool CheckiTunesIsRight()
        {
            //检查是否安装iTunes
            if (!Global.CheckitunesInstall())
            {
                // Without iTunes the info form is shown and the library is not checked.
                ItunesInfoForm.ShowItunesInfo(this);
                return false;
            }

            //检查iTunesLibrary是否加载成功
            if (iTunesLibraryHelper.LoadState != LoadState.Success)
            {
                //加载失败则重新加载
                iTunesLibraryHelper.LoadLibrary();
                // After a reload, HandleResult receives this page, and the load state is then
                // checked again.
                iTunesLibraryHelper.HandleResult(this);
                if (IxtaDor.DeviceRes.MediaCommon.iTunesLibraryHelper.LoadState != IxtaDor.DeviceRes.MediaCommon.LoadState.Success)
                {
                    return false;
                }
            }

            return true;
        }

        #region 资源树事件处理

        /// <summary>
        /// 资源树节点选定改变事件处理。
        /// </summary>
        protected virtual void tvRes_SelectedNodeChanged(object sender, EventArgs e)
        {
            // Nodes that are not ResNode leave the page unchanged.
            selectedNode = tvRes.SelectedNode as ResNode;
            if (selectedNode != null)
            {
                if (selectedNode.IsEditing)
                {
                    // A node being renamed does not switch pages.
                    return;
                }

                 // 获取选中资源节点对应的页面
                GControl resPage = selectedNode.ResPage as GControl;

                // Each node's page is added to the container only the first time it is selected.
                if (!resPages.Contains(resPage))
                {
                    resPage.Dock = DockStyle.Fill;
                    resPages.Pages.Add(resPage);
                }
              
                if (resPages.ActivePage != resPage)
                {
                    // Tracking runs before the switch. For video it reads the new page's
                    // CurNodeMediaCategoryType.
                    CollectActive(resPage);
                    resPages.ActivePage = resPage;
                }
            }
        }
        //统计每一个节点
        private void CollectActive(GControl resPage)
        {
            try
            {
                // Exceptions, such as a node or page that is not of the expected type, are
                // swallowed so that tracking cannot stop the page switch.
                switch (PageType)
                {
                    case PageType.Music:
                        var mNode = tvRes.SelectedNode as MusicResNode;
                        // record holds the last music category. The first selection, or a repeat
                        // of the same category, only stores it. An event fires only on a change,
                        // for example Audio to Ringtone sends the ringtones event.
                        if (record == MediaCategoryType.InitType || record == mNode.MusicPLType)
                        {
                            record = mNode.MusicPLType;
                        }
                        else
                        {
                            switch (mNode.MusicPLType)
                            {
                                case MediaCategoryType.Audio:
                                    SensorsHelper.TrackerEvent("FoneM_Music_Click_Music");
                                    break;
                                case MediaCategoryType.Ringtone:
                                    SensorsHelper.TrackerEvent("FoneM_Music_Click_Ringtones");
                                    break;
                                case MediaCategoryType.Podcasts:
                                    SensorsHelper.TrackerEvent("FoneM_Music_Click_Podcasts");
                                    break;
                                case MediaCategoryType.AudioBook:
                                    SensorsHelper.TrackerEvent("FoneM_Music_Click_Audiobooks");
                                    break;
                                case MediaCategoryType.Compilations:
                                    // Compilations change record but send no event.
                                    break;
                            }
                            record = mNode.MusicPLType;
                        }
                        break;
                    case PageType.Video:
                        var vm = resPage as VideoPage;
                        // Video sends an event on every page switch, whatever category was shown
                        // before.
                        switch (vm.CurNodeMediaCategoryType)
                        {
                            case MediaCategoryType.Music:
                                SensorsHelper.TrackerEvent("FoneM_Videos_Click_MusicVideos");
                                break;
                            case MediaCategoryType.Podcasts:
                                SensorsHelper.TrackerEvent("FoneM_Videos_Click_Podcasts");
                                break;
                            case MediaCategoryType.TVShow:
                                SensorsHelper.TrackerEvent("FoneM_Videos_Click_TVShows");
                                break;
                            case MediaCategoryType.Home:
                                SensorsHelper.TrackerEvent("FoneM_Videos_Click_HomeVideos");
                                break;
                            case MediaCategoryType.Video:
                                SensorsHelper.TrackerEvent("FoneM_Videos_Click_Movies");
                                break;
                        }
                        break;
                    case PageType.Information:
                        // Every page switch on the information page sends the same event.
                        SensorsHelper.TrackerEvent("FoneM_Info_Click_SMS");
                        break;
                    case PageType.Device:
                        break;
                    case PageType.App:
                        break;
                    case PageType.Explorer:
                        break;
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// 资源树鼠标按键事件。
        /// </summary>
        protected virtual void tvRes_MouseDown(object sender, MouseEventArgs e)
        {
            // Only the right button changes selection or menu state here.
            if (e.Button == MouseButtons.Right)
            {
                forbidRightMenu = false;
                // Only top-level nodes are checked for editing.
                foreach (GCustomTreeNode node in tvRes.Nodes)
                {
                    if (node.IsEditing)
                    {
                        forbidRightMenu = true;
                        break;
                    }
                }
                var node1 = tvRes.GetNodeAt(e.X, e.Y);

                rightMenuClickObj = null;

                // Fixed playlist nodes are neither selected nor stored as the menu target.
                if (node1 != null && !(node1 is PlaylistFixNode) && !(node1 is PlayListFixNodeEx))
                {
                    if (tvRes.SelectionMode == SelectionMode.One)
                    {
                        tvRes.SelectedNode = node1;  // 设置该节点为选定状态。不设置，右键菜单操作的不是此节点而是上次选定节点。
                    }
                    else
                    {
                        // Counts selected second-level nodes and stops at two, so a large
                        // selection does not need a full scan.
                        var count = 0;
                        for (var i = 0; i < tvRes.Nodes.Count; i++)
                        {
                            for (var j = 0; j < tvRes.Nodes[i].Nodes.Count; j++)
                            {
                                if (tvRes.Nodes[i].Nodes[j].IsSelected)
                                {
                                    count++;
                                }
                                if (count >= 2)
                                {
                                    break;
                                }
                            }
                            if (count >= 2)
                            {
                                break;
                            }
                        }

                        // With two or more nodes already selected, the selection is kept so the
                        // menu acts on all of them; with fewer, the clicked node becomes the
                        // selection.
                        if (count < 2)
                        {
                            tvRes.SelectedNode = node1;  // 设置该节点为选定状态。不设置，右键菜单操作的不是此节点而是上次选定节点。
                        }
                    }

                    rightMenuClickObj = node1;
                }
                if (node1 != null)
                {
                    if (!node1.IsEditing)
                    {
                        // Focus is not moved into a node that is being edited, which would disturb
                        // the edit.
                        node1.Focus();
                    }
                }
                else if (selectedNode != null && selectedNode.IsEditing)
                {
                    // Right-clicking empty space ends the current edit with false.
                    selectedNode.EndEdit(false);
                }
            }
        }

        private void tvRes_MouseEnter(object sender, EventArgs e)
        {
            // The vertical scrollbar is shown only while the mouse is over the tree.
            tvRes.ScrollBars = GScrollBars.Vertical;
        }

        private void tvRes_MouseLeave(object sender, EventArgs e)
        {
            tvRes.ScrollBars = GScrollBars.None;
        }
        #endregion

        /// <summary>
        /// Disposes the designer components container before the base page.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The tree is docked left at 202 pixels wide with 38-pixel rows, and the page container
        /// fills the remaining width.
        /// </summary>
        private void InitializeComponent()
        {
            this.tvRes = new WUL.Ctrls.GCustomTreeView();
            this.resPages = new WUL.Ctrls.GPageControl();
            ((System.ComponentModel.ISupportInitialize)(this.resPages)).BeginInit();
            this.SuspendLayout();
            // 
            // tvRes
            // 
            this.tvRes.AllowDrop = true;
            this.tvRes.BackgroundSkin = "pnlMainBack";
            this.tvRes.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.tvRes.Dock = System.Windows.Forms.DockStyle.Left;
            this.tvRes.FloatScrollBar = true;
            this.tvRes.FullRowSelect = true;
            this.tvRes.HideSelection = false;
            this.tvRes.ItemHeight = 38;
            this.tvRes.Location = new System.Drawing.Point(0, 0);
            this.tvRes.Name = "tvRes";
            this.tvRes.ScrollBarSize = new System.Drawing.Size(8, 8);
            this.tvRes.ShowLines = false;
            this.tvRes.ShowPlusMinus = false;
            this.tvRes.ShowRootLines = false;
            this.tvRes.Size = new System.Drawing.Size(202, 543);
            this.tvRes.TabStop = true;
            this.tvRes.MouseDown += new System.Windows.Forms.MouseEventHandler(this.tvRes_MouseDown);
            this.tvRes.MouseEnter += new System.EventHandler(this.tvRes_MouseEnter);
            this.tvRes.MouseLeave += new System.EventHandler(this.tvRes_MouseLeave);
            // 
            // resPages
            // 
            this.resPages.Dock = System.Windows.Forms.DockStyle.Fill;
            this.resPages.Location = new System.Drawing.Point(202, 0);
            this.resPages.Name = "resPages";
            this.resPages.Size = new System.Drawing.Size(928, 543);
            this.resPages.TabIndex = 1;
            this.resPages.TabStop = false;
            // 
            // ResMainPage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.Color.White;
            this.GControls.Add(this.tvRes);
            this.GControls.Add(this.resPages);
            this.Name = "ResMainPage";
            this.Size = new System.Drawing.Size(1130, 543);
            ((System.ComponentModel.ISupportInitialize)(this.resPages)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
