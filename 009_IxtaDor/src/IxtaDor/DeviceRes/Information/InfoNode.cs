/*
 * Provides a root tree node that ties an InfoType to the page showing it. The page is built lazily
 * on the first ResPage read and reused afterwards. The node's small icon works as an
 * expand/collapse toggle whose skin follows the node's state.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using IxtaDor.DeviceRes.Information.Contact;
using IxtaDor.DeviceRes.Information.SMS;

namespace IxtaDor.DeviceRes.Information
{
    public class InfoNode : ResNode, IInfoNode, IResNode
    {
        /// <summary>
        /// Stays null when the parameterless constructor is used, so pages built from such a node
        /// get a null owner.
        /// </summary>
        private InfoMainPage infoMainPage = null;
        private IResPage resPage = null;
        private System.ComponentModel.IContainer components;

        public InfoNode()
            : base()
        {
            InitializeComponent();
        }

        public InfoNode(InfoMainPage infoMainPage,
            string text, string iconSkinName, InfoType infoType)
            : base(text, iconSkinName)
        {
            InitializeComponent();
            this.infoMainPage = infoMainPage;
            InfoType = infoType;

            imgIcon.SkinName = "NodeState(Collapse)";

            // The Contacts icon is always visible; the SMS icon shows only when the current device
            // is not iOS.
            imgIcon.Visible = infoType == InfoType.Contact || !MainForm.CurrentIsIOS;
        }

        public InfoType InfoType { get; set; }

        /// <summary>
        /// Builds the page once per node and caches it. An InfoType other than Contact or SMS
        /// leaves it null, and every read returns null.
        /// </summary>
        public override IResPage ResPage
        {
            get
            {
                if (resPage == null)
                {
                    switch (InfoType)
                    {
                        case InfoType.Contact:
                            resPage = new ContactPage(infoMainPage, this);
                            break;
                        case InfoType.SMS:
                            resPage = new SMSPage(infoMainPage, this);
                            break;
                    }
                }

                return resPage;
            }
        }

        protected override void OnAfterCollapse(EventArgs e)
        {
            base.OnAfterCollapse(e);

            imgIcon.SkinName = "NodeState(Collapse)";
        }

        protected override void OnAfterExpand(EventArgs e)
        {
            base.OnAfterExpand(e);

            imgIcon.SkinName = "NodeState(Expand)";
        }

        /// <summary>
        /// Selects the node first if needed, then toggles it; the expand/collapse overrides then
        /// switch the icon skin.
        /// </summary>
        private void imgIcon_MouseDown(object sender, MouseEventArgs e)
        {
            if (!IsSelected)
                IsSelected = true;

            if (IsExpanded)
                Collapse();
            else
                Expand();
        }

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

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            ((System.ComponentModel.ISupportInitialize)(this.imgIcon)).BeginInit();
            this.SuspendLayout();
            // 
            // imgIcon
            // 
            this.imgIcon.Location = new System.Drawing.Point(8, 14);
            this.imgIcon.Size = new System.Drawing.Size(10, 10);
            this.imgIcon.SkinName = "NodeState(Collapse)";
            this.imgIcon.Visible = false;
            this.imgIcon.MouseDown += new System.Windows.Forms.MouseEventHandler(this.imgIcon_MouseDown);
            // 
            // lblText
            // 
            this.lblText.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
            this.lblText.Location = new System.Drawing.Point(24, 9);
            this.lblText.Size = new System.Drawing.Size(155, 21);
            this.lblText.Text = "";
            // 
            // InfoNode
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(0F, 0F);
            this.IconSkinName = "NodeState(Collapse)";
            this.Name = "InfoNode";
            ((System.ComponentModel.ISupportInitialize)(this.imgIcon)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
