namespace IxtaDor.DeviceRes.Information.Contact
{
    partial class ContactEditorControl
    {
        private System.ComponentModel.IContainer components = null;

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
            this.gImage2 = new WUL.Ctrls.GImage();
            this.wzContactEdit = new WUL.Ctrls.GWizardControl();
            this.pgCreateNew = new WUL.Ctrls.GWizardPage();
            this.pnlCreateContact = new WUL.Ctrls.GPanel();
            this.btnReset = new WUL.Ctrls.GButton();
            this.btnCreateNew = new WUL.Ctrls.GButton();
            this.txtPhoneNumber = new WUL.Ctrls.GTextBox();
            this.txtEmail = new WUL.Ctrls.GTextBox();
            this.txtFullName = new WUL.Ctrls.GTextBox();
            this.labAddNew = new WUL.Ctrls.GLabel();
            this.gImage1 = new WUL.Ctrls.GImage();
            this.cobGroup = new GAccountComboBox();
            this.labName = new WUL.Ctrls.GLabel();
            this.labPhoneNumber = new WUL.Ctrls.GLabel();
            this.labEmail = new WUL.Ctrls.GLabel();
            this.labGroup = new WUL.Ctrls.GLabel();
            this.pgShow = new WUL.Ctrls.GWizardPage();
            this.imgHead = new WUL.Ctrls.GImage();
            this.labDisplayName = new WUL.Ctrls.GLabel();
            this.pnlLayout = new WUL.Ctrls.GPanel();
            this.btnEdit = new WUL.Ctrls.GButton();
            this.cbGroup = new GAccountComboBox();
            this.imgAccountType = new WUL.Ctrls.GImage();
            this.gImage3 = new WUL.Ctrls.GImage();
            ((System.ComponentModel.ISupportInitialize)(this.gImage2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.wzContactEdit)).BeginInit();
            this.wzContactEdit.SuspendLayout();
            this.pgCreateNew.SuspendLayout();
            this.pnlCreateContact.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gImage1)).BeginInit();
            this.pgShow.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.imgHead)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.imgAccountType)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gImage3)).BeginInit();
            this.SuspendLayout();
            // 
            // gImage2
            // 
            this.gImage2.BackColor = System.Drawing.Color.FromArgb(222, 238, 244);
            this.gImage2.Dock = System.Windows.Forms.DockStyle.Left;
            this.gImage2.Location = new System.Drawing.Point(0, 0);
            this.gImage2.Name = "gImage2";
            this.gImage2.Size = new System.Drawing.Size(1, 522);
            this.gImage2.TabIndex = 1;
            // 
            // wzContactEdit
            // 
            this.wzContactEdit.ActivePage = this.pgShow;
            this.wzContactEdit.BackColor = System.Drawing.Color.Transparent;
            this.wzContactEdit.Dock = System.Windows.Forms.DockStyle.Fill;
            this.wzContactEdit.Location = new System.Drawing.Point(1, 0);
            this.wzContactEdit.Name = "wzContactEdit";
            this.wzContactEdit.Pages.Add(this.pgCreateNew);
            this.wzContactEdit.Pages.Add(this.pgShow);
            this.wzContactEdit.Size = new System.Drawing.Size(349, 522);
            this.wzContactEdit.TabStop = true;
            // 
            // pgCreateNew
            // 
            this.pgCreateNew.BackColor = System.Drawing.Color.Transparent;
            this.pgCreateNew.GControls.Add(this.pnlCreateContact);
            this.pgCreateNew.Location = new System.Drawing.Point(0, 0);
            this.pgCreateNew.Name = "pgCreateNew";
            this.pgCreateNew.Size = new System.Drawing.Size(349, 522);
            this.pgCreateNew.TabStop = false;
            // 
            // pnlCreateContact
            // 
            this.pnlCreateContact.GControls.Add(this.btnReset);
            this.pnlCreateContact.GControls.Add(this.btnCreateNew);
            this.pnlCreateContact.GControls.Add(this.txtPhoneNumber);
            this.pnlCreateContact.GControls.Add(this.txtEmail);
            this.pnlCreateContact.GControls.Add(this.txtFullName);
            this.pnlCreateContact.GControls.Add(this.labAddNew);
            this.pnlCreateContact.GControls.Add(this.gImage1);
            this.pnlCreateContact.GControls.Add(this.cobGroup);
            this.pnlCreateContact.GControls.Add(this.labName);
            this.pnlCreateContact.GControls.Add(this.labPhoneNumber);
            this.pnlCreateContact.GControls.Add(this.labEmail);
            this.pnlCreateContact.GControls.Add(this.labGroup);
            this.pnlCreateContact.Location = new System.Drawing.Point(0, 3);
            this.pnlCreateContact.Name = "pnlCreateContact";
            this.pnlCreateContact.Size = new System.Drawing.Size(350, 279);
            // 
            // btnReset
            // 
            this.btnReset.Location = new System.Drawing.Point(250, 222);
            this.btnReset.Name = "btnReset";
            this.btnReset.Size = new System.Drawing.Size(75, 32);
            this.btnReset.TabIndex = 6;
            this.btnReset.Text = "Reset";
            this.btnReset.Click += new System.EventHandler(this.btnReset_Click);
            // 
            // btnCreateNew
            // 
            this.btnCreateNew.BackgroundSkin = "BlueButton";
            this.btnCreateNew.Location = new System.Drawing.Point(169, 222);
            this.btnCreateNew.Name = "btnCreateNew";
            this.btnCreateNew.Size = new System.Drawing.Size(75, 32);
            this.btnCreateNew.TabIndex = 5;
            this.btnCreateNew.Text = "Save";
            this.btnCreateNew.Click += new System.EventHandler(this.btnCreateNew_Click);
            // 
            // txtPhoneNumber
            // 
            this.txtPhoneNumber.ImeMode = System.Windows.Forms.ImeMode.Disable;
            this.txtPhoneNumber.Location = new System.Drawing.Point(131, 88);
            this.txtPhoneNumber.Name = "txtPhoneNumber";
            this.txtPhoneNumber.PlaceHolderText = "Moible phone number";
            this.txtPhoneNumber.Size = new System.Drawing.Size(194, 24);
            this.txtPhoneNumber.TabIndex = 2;
            this.txtPhoneNumber.TabStop = true;
            // 
            // txtEmail
            // 
            this.txtEmail.ImeMode = System.Windows.Forms.ImeMode.Disable;
            this.txtEmail.Location = new System.Drawing.Point(131, 122);
            this.txtEmail.Name = "txtEmail";
            this.txtEmail.PlaceHolderText = "Email";
            this.txtEmail.Size = new System.Drawing.Size(194, 24);
            this.txtEmail.TabIndex = 3;
            this.txtEmail.TabStop = true;
            // 
            // txtFullName
            // 
            this.txtFullName.Location = new System.Drawing.Point(131, 54);
            this.txtFullName.Name = "txtFullName";
            this.txtFullName.PlaceHolderText = "Name";
            this.txtFullName.Size = new System.Drawing.Size(194, 24);
            this.txtFullName.TabStop = true;
            // 
            // labAddNew
            // 
            this.labAddNew.AutoSize = true;
            this.labAddNew.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labAddNew.ForeColor = System.Drawing.Color.FromArgb(69, 69, 69);
            this.labAddNew.Location = new System.Drawing.Point(35, 19);
            this.labAddNew.Name = "labAddNew";
            this.labAddNew.Size = new System.Drawing.Size(175, 17);
            this.labAddNew.Text = "Quick Create New Contacts";
            // 
            // gImage1
            // 
            this.gImage1.Location = new System.Drawing.Point(9, 18);
            this.gImage1.Name = "gImage1";
            this.gImage1.Size = new System.Drawing.Size(15, 15);
            this.gImage1.SkinName = "AddNewContactImage(1)";
            // 
            // cobGroup
            // 
            this.cobGroup.BackColor = System.Drawing.Color.White;
            this.cobGroup.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cobGroup.DropDownWidth = 240;
            this.cobGroup.Font = new System.Drawing.Font("Tahoma", 9F);
            this.cobGroup.ItemCheckControlEnabled = true;
            this.cobGroup.ItemHeight = 20;
            this.cobGroup.Location = new System.Drawing.Point(131, 156);
            this.cobGroup.MaxDropDownItems = 18;
            this.cobGroup.MaxLength = 100;
            this.cobGroup.Name = "cobGroup";
            this.cobGroup.Size = new System.Drawing.Size(194, 26);
            this.cobGroup.TabIndex = 7;
            this.cobGroup.TabStop = true;
            this.cobGroup.DropDownClosed += new System.EventHandler(this.cobGroup_DropDownClosed);
            // 
            // labName
            // 
            this.labName.AutoEllipsis = true;
            this.labName.Font = new System.Drawing.Font("Tahoma", 9F);
            this.labName.ForeColor = System.Drawing.Color.FromArgb(120, 120, 120);
            this.labName.Location = new System.Drawing.Point(21, 56);
            this.labName.Name = "labName";
            this.labName.Size = new System.Drawing.Size(107, 14);
            this.labName.Text = "Name";
            this.labName.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // labPhoneNumber
            // 
            this.labPhoneNumber.AutoEllipsis = true;
            this.labPhoneNumber.Font = new System.Drawing.Font("Tahoma", 9F);
            this.labPhoneNumber.ForeColor = System.Drawing.Color.FromArgb(120, 120, 120);
            this.labPhoneNumber.Location = new System.Drawing.Point(21, 90);
            this.labPhoneNumber.Name = "labPhoneNumber";
            this.labPhoneNumber.Size = new System.Drawing.Size(107, 14);
            this.labPhoneNumber.TabIndex = 8;
            this.labPhoneNumber.Text = "Phone Number";
            this.labPhoneNumber.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // labEmail
            // 
            this.labEmail.AutoEllipsis = true;
            this.labEmail.Font = new System.Drawing.Font("Tahoma", 9F);
            this.labEmail.ForeColor = System.Drawing.Color.FromArgb(120, 120, 120);
            this.labEmail.Location = new System.Drawing.Point(21, 124);
            this.labEmail.Name = "labEmail";
            this.labEmail.Size = new System.Drawing.Size(107, 14);
            this.labEmail.TabIndex = 9;
            this.labEmail.Text = "E-Mail";
            this.labEmail.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // labGroup
            // 
            this.labGroup.AutoEllipsis = true;
            this.labGroup.Font = new System.Drawing.Font("Tahoma", 9F);
            this.labGroup.ForeColor = System.Drawing.Color.FromArgb(120, 120, 120);
            this.labGroup.Location = new System.Drawing.Point(21, 159);
            this.labGroup.Name = "labGroup";
            this.labGroup.Size = new System.Drawing.Size(107, 14);
            this.labGroup.TabIndex = 10;
            this.labGroup.Text = "Group";
            this.labGroup.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // pgShow
            // 
            this.pgShow.BackColor = System.Drawing.Color.Transparent;
            this.pgShow.GControls.Add(this.imgHead);
            this.pgShow.GControls.Add(this.labDisplayName);
            this.pgShow.GControls.Add(this.pnlLayout);
            this.pgShow.GControls.Add(this.btnEdit);
            this.pgShow.GControls.Add(this.cbGroup);
            this.pgShow.GControls.Add(this.imgAccountType);
            this.pgShow.Location = new System.Drawing.Point(0, 0);
            this.pgShow.Name = "pgShow";
            this.pgShow.Size = new System.Drawing.Size(349, 522);
            this.pgShow.TabStop = false;
            // 
            // imgHead
            // 
            this.imgHead.Location = new System.Drawing.Point(8, 9);
            this.imgHead.Name = "imgHead";
            this.imgHead.Size = new System.Drawing.Size(104, 104);
            this.imgHead.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.imgHead.SkinName = "ImgDefaultContact";
            // 
            // labDisplayName
            // 
            this.labDisplayName.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right));
            this.labDisplayName.AutoEllipsis = true;
            this.labDisplayName.Location = new System.Drawing.Point(121, 23);
            this.labDisplayName.Name = "labDisplayName";
            this.labDisplayName.Size = new System.Drawing.Size(204, 23);
            this.labDisplayName.WordWrap = false;
            // 
            // pnlLayout
            // 
            this.pnlLayout.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.pnlLayout.AutoScroll = true;
            this.pnlLayout.BackColor = System.Drawing.Color.Transparent;
            this.pnlLayout.Location = new System.Drawing.Point(0, 134);
            this.pnlLayout.Name = "pnlLayout";
            this.pnlLayout.Padding = new System.Windows.Forms.Padding(12, 0, 5, 0);
            this.pnlLayout.ScrollBars = WUL.Ctrls.GScrollBars.Vertical;
            this.pnlLayout.ScrollBarSize = new System.Drawing.Size(8, 8);
            this.pnlLayout.Size = new System.Drawing.Size(349, 388);
            // 
            // btnEdit
            // 
            this.btnEdit.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnEdit.GlyphSkin = "EditContact";
            this.btnEdit.Location = new System.Drawing.Point(250, 90);
            this.btnEdit.Name = "btnEdit";
            this.btnEdit.Size = new System.Drawing.Size(75, 31);
            this.btnEdit.Text = "Edit";
            this.btnEdit.Click += new System.EventHandler(this.btnEdit_Click);
            // 
            // cbGroup
            // 
            this.cbGroup.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right));
            this.cbGroup.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbGroup.DropDownWidth = 240;
            this.cbGroup.ItemCheckControlEnabled = true;
            this.cbGroup.ItemHeight = 20;
            this.cbGroup.Location = new System.Drawing.Point(124, 52);
            this.cbGroup.MaxDropDownItems = 18;
            this.cbGroup.MaxLength = 100;
            this.cbGroup.Name = "cbGroup";
            this.cbGroup.Size = new System.Drawing.Size(201, 24);
            this.cbGroup.TabIndex = 5;
            this.cbGroup.TabStop = true;
            this.cbGroup.DropDownClosed += new System.EventHandler(this.cbGroup_DropDownClosed);
            this.cbGroup.SizeChanged += new System.EventHandler(this.cbGroup_SizeChanged);
            // 
            // imgAccountType
            // 
            this.imgAccountType.Location = new System.Drawing.Point(8, 115);
            this.imgAccountType.Name = "imgAccountType";
            this.imgAccountType.Size = new System.Drawing.Size(16, 16);
            this.imgAccountType.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.imgAccountType.SkinName = "AccountTypeImg";
            // 
            // gImage3
            // 
            this.gImage3.Location = new System.Drawing.Point(0, -1);
            this.gImage3.Margin = new System.Windows.Forms.Padding(0);
            this.gImage3.Name = "gImage3";
            this.gImage3.Size = new System.Drawing.Size(354, 2);
            this.gImage3.SkinName = "imgHline";
            this.gImage3.TabIndex = 13;
            // 
            // ContactEditorControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackgroundSkin = "EditorBG";
            this.GControls.Add(this.gImage2);
            this.GControls.Add(this.wzContactEdit);
            this.GControls.Add(this.gImage3);
            this.Name = "ContactEditorControl";
            this.Size = new System.Drawing.Size(350, 522);
            this.Resize += new System.EventHandler(this.ContactEditorControl_Resize);
            ((System.ComponentModel.ISupportInitialize)(this.gImage2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.wzContactEdit)).EndInit();
            this.wzContactEdit.ResumeLayout(false);
            this.pgCreateNew.ResumeLayout(false);
            this.pnlCreateContact.ResumeLayout(false);
            this.pnlCreateContact.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gImage1)).EndInit();
            this.pgShow.ResumeLayout(false);
            this.pgShow.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.imgHead)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.imgAccountType)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gImage3)).EndInit();
            this.ResumeLayout(false);
        }

        private WUL.Ctrls.GWizardControl wzContactEdit;
        private WUL.Ctrls.GWizardPage pgCreateNew;
        private WUL.Ctrls.GWizardPage pgShow;
        private WUL.Ctrls.GButton btnCreateNew;
        private WUL.Ctrls.GImage imgHead;
        private WUL.Ctrls.GLabel labDisplayName;
        private WUL.Ctrls.GButton btnEdit;
        private WUL.Ctrls.GPanel pnlLayout;
        private WUL.Ctrls.GTextBox txtFullName;
        private WUL.Ctrls.GTextBox txtEmail;
        private WUL.Ctrls.GTextBox txtPhoneNumber;
        private GAccountComboBox cbGroup;
        private WUL.Ctrls.GButton btnReset;
        private WUL.Ctrls.GLabel labAddNew;
        private WUL.Ctrls.GImage gImage1;
        private WUL.Ctrls.GImage gImage2;
        private WUL.Ctrls.GImage imgAccountType;
        private GAccountComboBox cobGroup;
        private WUL.Ctrls.GPanel pnlCreateContact;
        private WUL.Ctrls.GLabel labName;
        private WUL.Ctrls.GLabel labPhoneNumber;
        private WUL.Ctrls.GLabel labEmail;
        private WUL.Ctrls.GLabel labGroup;
        private WUL.Ctrls.GImage gImage3;
    }
}
