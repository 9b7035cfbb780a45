/*
 * A tree node for one contact group under an account. GroupID returns the real group's Id when the
 * node wraps an IContactGroup, otherwise the id given to the name-based constructor. Three
 * negative constants name all-contacts, favourites and ungrouped ids. ResPage is taken from the
 * parent node when that parent is an IResNode, otherwise null.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ZALRELIN.Device;

namespace IxtaDor.DeviceRes.Information.Contact
{
    public class GroupNode : ResNode, IGroupNode, IAccountNode
    {
        public const int GroupID_AllContact = -1;
        public const int GroupID_Favorited = -2;
        public const int GroupID_Ungrouped = -3;

        private IContactGroup group;
        private IContactAccount account;
        private int groupId;
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Leaves group and account null and groupId 0, so GroupID returns 0.
        /// </summary>
        public GroupNode()
        {
            InitializeComponent();
        }

        public GroupNode(IContactGroup group, IContactAccount account, AfterLabelEditEventHandler onAfterlabelEdit)
            : base(group.Name,"NodeState(Item)")
        {
            InitializeComponent();
            this.group = group;
            this.account = account;
            this.groupId = group.Id;
            this.onAfterLabelEdit = onAfterlabelEdit;
        }

        /// <summary>
        /// For nodes without an IContactGroup; Group stays null and GroupID returns the given id.
        /// </summary>
        public GroupNode(string groupName, IContactAccount account, int groupId)
            : base(groupName,"NodeState(Item)")
        {
            InitializeComponent();
            this.account = account;
            this.groupId = groupId;
        }

        public IContactGroup Group
        {
            get { return group; }
        }

        public IContactAccount Account
        {
            get { return account; }
        }

        public int GroupID
        {
            get { return group != null ? group.Id : groupId; }
        }

        public override IResPage ResPage
        {
            get {
                if (this.ParentNode is IResNode)
                {
                    return (this.ParentNode as IResNode).ResPage;
                }
                return null;
            }
        }


        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Places the inherited icon and label and gives the label the placeholder text "Group"
        /// until a constructor's name replaces it.
        /// </summary>
        private void InitializeComponent()
        {
            this.imgIcon.BeginInit();
            this.SuspendLayout();
            // 
            // imgIcon
            // 
            this.imgIcon.Location = new System.Drawing.Point(46, 16);
            this.imgIcon.Size = new System.Drawing.Size(7, 7);
            this.imgIcon.SkinName = "NodeState(Item)";
            // 
            // lblText
            // 
            this.lblText.Location = new System.Drawing.Point(59, 9);
            this.lblText.Size = new System.Drawing.Size(105, 21);
            this.lblText.Text = "Group";
            // 
            // GroupNode
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(0F, 0F);
            this.Name = "GroupNode";
            this.imgIcon.EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
