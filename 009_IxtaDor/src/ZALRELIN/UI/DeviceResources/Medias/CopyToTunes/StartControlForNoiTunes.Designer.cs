using WUL.Localization;

namespace ZALRELIN.UI.DeviceResources.Medias.CopyToTunes
{
    partial class StartControlForNoiTunes
    {
        /// <summary> 
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private WUL.Ctrls.GLinkLabel lnkDeviceToPC;
        private WUL.Ctrls.GLinkLabel lnkPCToDevice;
        private WUL.Ctrls.GImage imageForDeviceToPC;
        private WUL.Ctrls.GImage imageForPCToDevice;
        private System.ComponentModel.EventHandlerList events = new System.ComponentModel.EventHandlerList();
        /// <summary> 
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region 组件设计器生成的代码

        /// <summary> 
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.lnkDeviceToPC = new WUL.Ctrls.GLinkLabel();
            this.imageForDeviceToPC = new WUL.Ctrls.GImage();
            this.lnkPCToDevice = new WUL.Ctrls.GLinkLabel();
            this.imageForPCToDevice = new WUL.Ctrls.GImage();
            ((System.ComponentModel.ISupportInitialize)(this.imageForDeviceToPC)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.imageForPCToDevice)).BeginInit();
            this.SuspendLayout();
            // 
            // lnkDeviceToPC
            // 
            this.lnkDeviceToPC.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lnkDeviceToPC.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Bold);
            this.lnkDeviceToPC.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
            this.lnkDeviceToPC.LinkColor = System.Drawing.Color.Teal;
            this.lnkDeviceToPC.Location = new System.Drawing.Point(80, 296);
            this.lnkDeviceToPC.Name = "lnkDeviceToPC";
            this.lnkDeviceToPC.Size = new System.Drawing.Size(140, 50);
            this.lnkDeviceToPC.TabStop = true;
            this.lnkDeviceToPC.Text = "Copy Device to Music";
            this.lnkDeviceToPC.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lnkDeviceToPC.UseCompatibleTextRendering = true;
            // 
            // imageForDeviceToPC
            // 
            this.imageForDeviceToPC.BackColor = System.Drawing.Color.Transparent;
            this.imageForDeviceToPC.Location = new System.Drawing.Point(80, 73);
            this.imageForDeviceToPC.Name = "imageForDeviceToPC";
            this.imageForDeviceToPC.Size = new System.Drawing.Size(306, 180);
            this.imageForDeviceToPC.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.imageForDeviceToPC.SkinName = "ImageShow";
            // 
            // lnkPCToDevice
            // 
            this.lnkPCToDevice.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lnkPCToDevice.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Bold);
            this.lnkPCToDevice.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
            this.lnkPCToDevice.LinkColor = System.Drawing.Color.Teal;
            this.lnkPCToDevice.Location = new System.Drawing.Point(455, 296);
            this.lnkPCToDevice.Name = "lnkPCToDevice";
            this.lnkPCToDevice.Size = new System.Drawing.Size(140, 50);
            this.lnkPCToDevice.TabIndex = 1;
            this.lnkPCToDevice.TabStop = true;
            this.lnkPCToDevice.Text = "Copy Music to Device";
            this.lnkPCToDevice.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lnkPCToDevice.UseCompatibleTextRendering = true;
            // 
            // imageForPCToDevice
            // 
            this.imageForPCToDevice.BackColor = System.Drawing.Color.Transparent;
            this.imageForPCToDevice.Location = new System.Drawing.Point(450, 73);
            this.imageForPCToDevice.Name = "imageForPCToDevice";
            this.imageForPCToDevice.Size = new System.Drawing.Size(306, 180);
            this.imageForPCToDevice.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.imageForPCToDevice.SkinName = "ImageShow";
            this.imageForPCToDevice.TabIndex = 2;
            // 
            // StartControlForNoiTunes
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.GControls.Add(this.imageForDeviceToPC);
            this.GControls.Add(this.lnkDeviceToPC);
            this.GControls.Add(this.lnkPCToDevice);
            this.GControls.Add(this.imageForPCToDevice);
            this.Name = "StartControlForNoiTunes";
            this.Size = new System.Drawing.Size(720, 416);
            ((System.ComponentModel.ISupportInitialize)(this.imageForDeviceToPC)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.imageForPCToDevice)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
