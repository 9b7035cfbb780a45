namespace IxtaDor.Connection
{
    partial class ConnectingPage
    {
        /// <summary> 
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        protected WUL.Ctrls.GImage imgPC;
        protected WUL.Ctrls.GButton btnCancel;
        protected WUL.Ctrls.GLabel lblState;
        protected WUL.Ctrls.GImage imgScan;
        protected WUL.Ctrls.GProgressBar pbProgress;
        protected WUL.Ctrls.GLinkLabel lklabNotPhone;
        private WUL.Ctrls.GPanel pnlBk;
        private WUL.Ctrls.GImage imgPhone;
        private WUL.Ctrls.GImage imgPhone_A;
        protected WUL.Ctrls.GImage imgPC_A;
        private WUL.Ctrls.GImage imgConnecting;
        private System.Windows.Forms.Timer tmrConnected;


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

        #region 组件设计器生成的代码

        /// <summary> 
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            this.imgPC = new WUL.Ctrls.GImage();
            this.btnCancel = new WUL.Ctrls.GButton();
            this.lblState = new WUL.Ctrls.GLabel();
            this.imgScan = new WUL.Ctrls.GImage();
            this.pbProgress = new WUL.Ctrls.GProgressBar();
            this.lklabNotPhone = new WUL.Ctrls.GLinkLabel();
            this.pnlBk = new WUL.Ctrls.GPanel();
            this.imgPhone = new WUL.Ctrls.GImage();
            this.imgPhone_A = new WUL.Ctrls.GImage();
            this.imgPC_A = new WUL.Ctrls.GImage();
            this.imgConnecting = new WUL.Ctrls.GImage();
            this.tmrConnected = new System.Windows.Forms.Timer(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.imgPC)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.imgScan)).BeginInit();
            this.pnlBk.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.imgPhone)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.imgPhone_A)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.imgPC_A)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.imgConnecting)).BeginInit();
            this.SuspendLayout();
            // 
            // imgPC
            // 
            this.imgPC.Location = new System.Drawing.Point(603, 129);
            this.imgPC.Name = "imgPC";
            this.imgPC.Size = new System.Drawing.Size(440, 284);
            this.imgPC.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.imgPC.SkinName = "ImgConnectingPc";
            this.imgPC.TabIndex = 6;
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(432, 302);
            this.btnCancel.MinimumSize = new System.Drawing.Size(86, 23);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(86, 31);
            this.btnCancel.TabIndex = 7;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.Visible = false;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // lblState
            // 
            this.lblState.AutoEllipsis = true;
            this.lblState.Font = new System.Drawing.Font("Tahoma", 10F);
            this.lblState.Location = new System.Drawing.Point(385, 245);
            this.lblState.Name = "lblState";
            this.lblState.Size = new System.Drawing.Size(178, 22);
            this.lblState.TabIndex = 5;
            this.lblState.Text = "Connecting...";
            this.lblState.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lblState.WordWrap = false;
            // 
            // imgScan
            // 
            this.imgScan.Location = new System.Drawing.Point(385, 275);
            this.imgScan.Name = "imgScan";
            this.imgScan.Size = new System.Drawing.Size(178, 6);
            this.imgScan.SkinName = "scanDevice";
            this.imgScan.TabIndex = 4;
            // 
            // pbProgress
            // 
            this.pbProgress.Location = new System.Drawing.Point(385, 275);
            this.pbProgress.Name = "pbProgress";
            this.pbProgress.NewStyle = true;
            this.pbProgress.ShowPercent = false;
            this.pbProgress.Size = new System.Drawing.Size(178, 6);
            this.pbProgress.Step = 1;
            this.pbProgress.TabIndex = 8;
            this.pbProgress.TabStop = false;
            // 
            // lklabNotPhone
            // 
            this.lklabNotPhone.AutoHeight = true;
            this.lklabNotPhone.LinkColor = System.Drawing.Color.Blue;
            this.lklabNotPhone.Location = new System.Drawing.Point(385, 292);
            this.lklabNotPhone.Name = "lklabNotPhone";
            this.lklabNotPhone.Size = new System.Drawing.Size(178, 14);
            this.lklabNotPhone.TabIndex = 17;
            this.lklabNotPhone.TabStop = true;
            this.lklabNotPhone.Text = "Report wrong devices";
            this.lklabNotPhone.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lklabNotPhone.Visible = false;
            this.lklabNotPhone.LinkClicked += new WUL.Ctrls.GLinkLabelLinkClickedEventHandler(this.lklabNotPhone_LinkClicked);
            // 
            // pnlBk
            // 
            this.pnlBk.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(249)))), ((int)(((byte)(249)))), ((int)(((byte)(249)))));
            this.pnlBk.GControls.Add(this.imgPC);
            this.pnlBk.GControls.Add(this.imgPhone);
            this.pnlBk.GControls.Add(this.pbProgress);
            this.pnlBk.GControls.Add(this.btnCancel);
            this.pnlBk.GControls.Add(this.imgScan);
            this.pnlBk.GControls.Add(this.lblState);
            this.pnlBk.GControls.Add(this.imgPhone_A);
            this.pnlBk.GControls.Add(this.imgPC_A);
            this.pnlBk.GControls.Add(this.lklabNotPhone);
            this.pnlBk.GControls.Add(this.imgConnecting);
            this.pnlBk.Location = new System.Drawing.Point(0, 0);
            this.pnlBk.Name = "pnlBk";
            this.pnlBk.Size = new System.Drawing.Size(1130, 543);
            // 
            // imgPhone
            // 
            this.imgPhone.Location = new System.Drawing.Point(88, 58);
            this.imgPhone.Name = "imgPhone";
            this.imgPhone.Size = new System.Drawing.Size(250, 426);
            this.imgPhone.SkinName = "ImgIOSConnect";
            this.imgPhone.FrameChanged += new System.EventHandler(this.imgPhone_FrameChanged);
            // 
            // imgPhone_A
            // 
            this.imgPhone_A.Location = new System.Drawing.Point(88, 58);
            this.imgPhone_A.Name = "imgPhone_A";
            this.imgPhone_A.Size = new System.Drawing.Size(250, 426);
            this.imgPhone_A.FrameChanged += new System.EventHandler(this.imgPhone_A_FrameChanged);
            // 
            // imgPC_A
            // 
            this.imgPC_A.Location = new System.Drawing.Point(603, 129);
            this.imgPC_A.Name = "imgPC_A";
            this.imgPC_A.Size = new System.Drawing.Size(440, 284);
            this.imgPC_A.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.imgPC_A.TabIndex = 6;
            this.imgPC_A.FrameChanged += new System.EventHandler(this.imgPC_A_FrameChanged);
            // 
            // imgConnecting
            // 
            this.imgConnecting.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(249)))), ((int)(((byte)(249)))), ((int)(((byte)(249)))));
            this.imgConnecting.Location = new System.Drawing.Point(385, 237);
            this.imgConnecting.Name = "imgConnecting";
            this.imgConnecting.Size = new System.Drawing.Size(178, 100);
            this.imgConnecting.Visible = false;
            this.imgConnecting.FrameChanged += new System.EventHandler(this.imgConnecting_FrameChanged);
            // 
            // tmrConnected
            // 
            this.tmrConnected.Interval = 500;
            this.tmrConnected.Tick += new System.EventHandler(this.tmrConnected_Tick);
            // 
            // ConnectingPage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackgroundSkin = "DeviceInfoBkg";
            this.GControls.Add(this.pnlBk);
            this.Name = "ConnectingPage";
            this.Size = new System.Drawing.Size(1130, 543);
            this.SizeChanged += new System.EventHandler(this.ConnectingPage_SizeChanged);
            this.VisibleChanged += new System.EventHandler(this.ConnectingPage_VisibleChanged);
            ((System.ComponentModel.ISupportInitialize)(this.imgPC)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.imgScan)).EndInit();
            this.pnlBk.ResumeLayout(false);
            this.pnlBk.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.imgPhone)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.imgPhone_A)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.imgPC_A)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.imgConnecting)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
