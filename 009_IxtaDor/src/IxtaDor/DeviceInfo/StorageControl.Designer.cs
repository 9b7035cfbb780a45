using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ZALRELIN.Device;
using WUL.Ctrls;
using WUL.Forms;

namespace IxtaDor.DeviceInfo
{
    [ToolboxItem(true)]
    public class StorageControl : GUserControl
    {
        private GLabel lblSpace;
        private bool ShowExtendCard = false;
        private bool loading = false;
        private IMobileDevice device;

        private System.ComponentModel.IContainer components = null;
        private WUL.Ctrls.GProgressBar storageBar;

        public StorageControl()
        {
            InitializeComponent();
        }

        void LoadStorageCompletedHandler(object sender, SyncCompletedEventArgs e)
        {
            if (e.Status == TaskCompletedStatus.Success)
            {
                SafeInvoke(new MethodInvoker(UpdateUIData));
                loading = false;
            }
        }

        public void LoadStorageInfo(IMobileDevice device, GLabel lblSpace,bool ShowExtendCard=false, bool reLoadStorage = false)
        {
            this.device = device;
            this.lblSpace = lblSpace;
            this.ShowExtendCard = ShowExtendCard;

            if (device == null)
            {
                return;
            }

            IStorageSpaceInfos storageInfos = device.StorageInfos;
            if (storageInfos == null)
            {
                return;
            }

            if (reLoadStorage || storageInfos.SyncState != SyncState.Succeed)
            {
                if (!loading)
                {
                    loading = true;
                    storageInfos.Load(LoadStorageCompletedHandler, null);
                    return;
                }
            }

            if (storageInfos.SyncState == SyncState.Succeed)
            {
                UpdateUIData();
            }
        }

        private void UpdateUIData()
        {
            IStorageSpaceInfos spaceInfos = device.StorageInfos;
            storageBar.Value = 0;

            long total = spaceInfos.Card.Total;

            long used = spaceInfos.Card.Used;

            if (device.DeviceInfo.OSPlatform == MobilePlatformID.Ios || (int)device.DeviceInfo.OSPlatform == 128)
            {
                total = spaceInfos.Memory.Total + spaceInfos.Card.Total;
                used = spaceInfos.Memory.Used + spaceInfos.Card.Used;
            }
            else
            {
                if (ShowExtendCard)
                {
                    total = spaceInfos.ExternalCard.Total;
                    used = spaceInfos.ExternalCard.Used;
                }
                else
                {
                    total = spaceInfos.Card.Total;
                    used = spaceInfos.Card.Used;
                }          
            }

            storageBar.Value = total > 0 ? (int)(used * 100 / total) : 0;
            lblSpace.Visible = true;
            lblSpace.Text = string.Format("{0}/{1}", Global.GetFileSizeStr(used), Global.GetFileSizeStr(total));
        }

        #region UI

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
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
            this.storageBar = new WUL.Ctrls.GProgressBar();
            this.SuspendLayout();
            // 
            // storageBar
            // 
            this.storageBar.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.storageBar.Dock = System.Windows.Forms.DockStyle.Fill;
            this.storageBar.Font = new System.Drawing.Font("Tahoma", 9F);
            this.storageBar.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(59)))), ((int)(((byte)(59)))), ((int)(((byte)(59)))));
            this.storageBar.Location = new System.Drawing.Point(0, 0);
            this.storageBar.Name = "storageBar";
            this.storageBar.Maximum = 100;
            this.storageBar.ShowPercent = false;
            this.storageBar.Size = new System.Drawing.Size(345, 12);
            this.storageBar.TabStop = false;
            // 
            // StorageControl
            // 
            this.GControls.Add(this.storageBar);
            this.Name = "StorageControl";
            this.Size = new System.Drawing.Size(345, 12);
            this.ResumeLayout(false);

        }
        #endregion
    }
}
