namespace IxtaDor.DeviceRes.Information.Contact {
    partial class ContactImageEdtForm {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            this.btnCancel = new WUL.Ctrls.GButton();
            this.btnOK = new WUL.Ctrls.GButton();
            this.lbEditHeadHint = new WUL.Ctrls.GLabel();
            this.lbPreview = new WUL.Ctrls.GLabel();
            this.plPreviewBK = new WUL.Ctrls.GPanel();
            this.imgPreview = new WUL.Ctrls.GImage();
            this.btnBrowse = new WUL.Ctrls.GButton();
            this.wsHeadPicPage = new WSHeadPicPage();
            this.imgDefault = new WUL.Ctrls.GImage();
            this.plPreviewBK.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.imgPreview)).BeginInit();
            this.wsHeadPicPage.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.imgDefault)).BeginInit();
            this.SuspendLayout();
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right));
            this.btnCancel.BackColor = System.Drawing.Color.Transparent;
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(427, 305);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.ShadowColor = System.Drawing.Color.Empty;
            this.btnCancel.Size = new System.Drawing.Size(75, 32);
            this.btnCancel.TabIndex = 6;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnOK
            // 
            this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right));
            this.btnOK.BackColor = System.Drawing.Color.Transparent;
            this.btnOK.BackgroundSkin = "BlueButton";
            this.btnOK.Location = new System.Drawing.Point(342, 305);
            this.btnOK.Name = "btnOK";
            this.btnOK.ShadowColor = System.Drawing.Color.Empty;
            this.btnOK.Size = new System.Drawing.Size(75, 32);
            this.btnOK.TabIndex = 5;
            this.btnOK.Text = "OK";
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // lbEditHeadHint
            // 
            this.lbEditHeadHint.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.lbEditHeadHint.BackColor = System.Drawing.Color.Transparent;
            this.lbEditHeadHint.Location = new System.Drawing.Point(343, 62);
            this.lbEditHeadHint.Name = "lbEditHeadHint";
            this.lbEditHeadHint.Size = new System.Drawing.Size(162, 47);
            this.lbEditHeadHint.TabIndex = 9;
            this.lbEditHeadHint.Text = "Drag the dashed box to adjust photo";
            // 
            // lbPreview
            // 
            this.lbPreview.AutoSize = true;
            this.lbPreview.BackColor = System.Drawing.Color.Transparent;
            this.lbPreview.Location = new System.Drawing.Point(343, 120);
            this.lbPreview.Name = "lbPreview";
            this.lbPreview.Size = new System.Drawing.Size(50, 14);
            this.lbPreview.TabIndex = 10;
            this.lbPreview.Text = "Preview";
            // 
            // plPreviewBK
            // 
            this.plPreviewBK.BackgroundSkin = "ListBox";
            this.plPreviewBK.GControls.Add(this.imgPreview);
            this.plPreviewBK.Location = new System.Drawing.Point(343, 138);
            this.plPreviewBK.Name = "plPreviewBK";
            this.plPreviewBK.Padding = new System.Windows.Forms.Padding(3);
            this.plPreviewBK.Size = new System.Drawing.Size(162, 162);
            // 
            // imgPreview
            // 
            this.imgPreview.BackColor = System.Drawing.Color.Transparent;
            this.imgPreview.Dock = System.Windows.Forms.DockStyle.Fill;
            this.imgPreview.Location = new System.Drawing.Point(3, 3);
            this.imgPreview.Name = "imgPreview";
            this.imgPreview.Size = new System.Drawing.Size(156, 156);
            this.imgPreview.SkinName = "ImgDefaultContact";
            // 
            // btnBrowse
            // 
            this.btnBrowse.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnBrowse.BackColor = System.Drawing.Color.Transparent;
            this.btnBrowse.Location = new System.Drawing.Point(345, 27);
            this.btnBrowse.Name = "btnBrowse";
            this.btnBrowse.ShadowColor = System.Drawing.Color.Empty;
            this.btnBrowse.Size = new System.Drawing.Size(157, 32);
            this.btnBrowse.TabIndex = 7;
            this.btnBrowse.Text = "Re-Select";
            this.btnBrowse.Click += new System.EventHandler(this.btnBrowse_Click);
            // 
            // wsHeadPicPage
            // 
            this.wsHeadPicPage.AutoFit = false;
            this.wsHeadPicPage.AutoScroll = false;
            this.wsHeadPicPage.BorderColor = System.Drawing.Color.LightSteelBlue;
            this.wsHeadPicPage.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.wsHeadPicPage.DragScroll = true;
            this.wsHeadPicPage.GControls.Add(this.imgDefault);
            this.wsHeadPicPage.Location = new System.Drawing.Point(15, 30);
            this.wsHeadPicPage.MultiSelect = false;
            this.wsHeadPicPage.Name = "wsHeadPicPage";
            this.wsHeadPicPage.OutRangable = false;
            this.wsHeadPicPage.ScrollBars = WUL.Ctrls.GScrollBars.None;
            this.wsHeadPicPage.Size = new System.Drawing.Size(300, 300);
            this.wsHeadPicPage.TabIndex = 1;
            this.wsHeadPicPage.DragItem += new WUL.Diagrams.DragDiagramItemHandler(this.wsHeadPicPage_DragItem);
            // 
            // imgDefault
            // 
            this.imgDefault.Location = new System.Drawing.Point(67, 71);
            this.imgDefault.Name = "imgDefault";
            this.imgDefault.Size = new System.Drawing.Size(156, 156);
            this.imgDefault.SkinName = "ImgDefaultContact";
            // 
            // ContactImageEdtForm
            // 
            this.AcceptButton = this.btnOK;
            this.AllowTransparency = false;
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(516, 345);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.GControls.Add(this.lbPreview);
            this.GControls.Add(this.lbEditHeadHint);
            this.GControls.Add(this.wsHeadPicPage);
            this.GControls.Add(this.plPreviewBK);
            this.GControls.Add(this.btnBrowse);
            this.GControls.Add(this.btnCancel);
            this.GControls.Add(this.btnOK);
            this.Name = "ContactImageEdtForm";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.Text = "Select Photo";
            this.Load += new System.EventHandler(this.ContactImageEdtFrm_Load);
            this.plPreviewBK.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.imgPreview)).EndInit();
            this.wsHeadPicPage.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.imgDefault)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion
        private WUL.Ctrls.GButton btnCancel;
        private WUL.Ctrls.GButton btnOK;
        private WUL.Ctrls.GLabel lbEditHeadHint;
        private WUL.Ctrls.GLabel lbPreview;
        private WSHeadPicPage wsHeadPicPage;
        private WUL.Ctrls.GPanel plPreviewBK;
        private WUL.Ctrls.GImage imgPreview;
        private WUL.Ctrls.GButton btnBrowse;
        private WUL.Ctrls.GImage imgDefault;
    }
}
