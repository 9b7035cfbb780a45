/*
 * Represents a media category as a tree node with an expand/collapse glyph, and builds the
 * category's PhotoPage only when it is first asked for. The glyph is shown whenever the node has
 * children, and its skin follows the collapsed or expanded state. Clicking the glyph selects the
 * node and then toggles it.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;

using WUL.Ctrls;
using WUL.Forms;

using ZALRELIN.Device;

namespace IxtaDor.DeviceRes.Photo
{
    public partial class CategoryNode : ResNode, ICategoryNode, IResNode
    {
        PhotoPage photoPage;

        /// <summary>
        /// Defaults to Photo, which the parameterless constructor keeps.
        /// </summary>
        MediaFolderCategory category = MediaFolderCategory.Photo;

        public CategoryNode()
        {
            InitializeComponent();
        }

        public CategoryNode(string text, string iconSkinName, MediaFolderCategory category) :
            base(text, iconSkinName)
        {
            InitializeComponent();

            this.category = category;

            // Only this constructor hooks child add and remove. The parameterless one leaves the
            // glyph at its designer state.
            this.NodeAdded += CategoryNode_NodeAdded;
            this.NodeRemoved += CategoryNode_NodeRemoved;

            imgPlus.SkinName = @"NodeState(Collapse)";
            // An album root starts without the glyph, though adding a child shows it again.
            imgPlus.Visible = category != MediaFolderCategory.AlbumRoot;
        }

        void CategoryNode_NodeRemoved(object sender, GCustomTreeNodeEventArgs e)
        {
            // The glyph is hidden once the last child is removed.
            this.imgPlus.Visible = this.Nodes.Count != 0;
        }

        void CategoryNode_NodeAdded(object sender, GCustomTreeNodeEventArgs e)
        {
            this.imgPlus.Visible = this.Nodes.Count != 0;
        }

        public MediaFolderCategory Category { get { return this.category; } }

        public override IResPage ResPage
        {
            get
            {
                // One PhotoPage is created on first access and then reused.
                if (photoPage == null)
                    photoPage = new PhotoPage(this);
                return photoPage;
            }
        }

        public bool PlusIconVisible
        {
            get { return imgPlus.Visible; }
            set { imgPlus.Visible = value; }
        }

        protected override void OnAfterCollapse(EventArgs e)
        {
            base.OnAfterCollapse(e);
            imgPlus.SkinName = @"NodeState(Collapse)";
        }

        protected override void OnAfterExpand(EventArgs e)
        {
            base.OnAfterExpand(e);
            imgPlus.SkinName = @"NodeState(Expand)";
        }

        private void imgPlus_MouseDown(object sender, MouseEventArgs e)
        {
            try
            {
                // The node is selected before it toggles, so its page is the active one when it
                // expands. Errors are traced and swallowed.
                if (!IsSelected)
                    IsSelected = true;

                if (IsExpanded)
                    Collapse();
                else
                    Expand();
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.ToString());
            }
        }

        void IResNode.EndEdit(bool isCancel)
        {
            // This explicit interface member only forwards to the base EndEdit.
            base.EndEdit(isCancel);
        }
    }
}
