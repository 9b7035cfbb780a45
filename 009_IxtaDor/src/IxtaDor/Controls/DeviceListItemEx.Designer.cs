using System.ComponentModel;
using WUL.Ctrls;

namespace IxtaDor.Controls {
    [ToolboxItem(true)]
    public class DeviceListItemEx : GPhotoItem {
        private IContainer components = null;
        public  GLabel lblDeviceName;
        public GImage imgType; 
        public DeviceListItemEx(string typeSkinName,string deviceName) : base() {
            this.InitializeComponent();
            this.imgType.SkinName = typeSkinName;
            this.lblDeviceName.Text = deviceName;
        }
        protected override void Dispose(bool disposing) {
            if (disposing && (this.components != null)) {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }



        private void InitializeComponent() {
            this.imgType = new WUL.Ctrls.GImage();
            this.lblDeviceName = new WUL.Ctrls.GLabel();
            ((System.ComponentModel.ISupportInitialize)(this.imgType)).BeginInit();
            this.SuspendLayout();
            // 
            // imgType
            // 
            this.imgType.Location = new System.Drawing.Point(6, 4);
            this.imgType.Name = "imgType";
            this.imgType.Size = new System.Drawing.Size(24, 26);
            this.imgType.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.imgType.SkinName = "imgAndroidBlogo";
            this.imgType.TabIndex = 12;
            // 
            // lblDeviceName
            // 
            this.lblDeviceName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblDeviceName.AutoEllipsis = true;
            this.lblDeviceName.Location = new System.Drawing.Point(36, 10);
            this.lblDeviceName.Name = "lblDeviceName";
            this.lblDeviceName.Size = new System.Drawing.Size(173, 15);
            this.lblDeviceName.TabIndex = 11;
            this.lblDeviceName.Text = "DeviceName";
            this.lblDeviceName.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblDeviceName.WordWrap = false;
            // 
            // DeviceListItemEx
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.GControls.Add(this.lblDeviceName);
            this.GControls.Add(this.imgType);
            this.Name = "DeviceListItemEx";
            this.Size = new System.Drawing.Size(215, 34);
            ((System.ComponentModel.ISupportInitialize)(this.imgType)).EndInit();
            this.ResumeLayout(false);

        }
    }
}
