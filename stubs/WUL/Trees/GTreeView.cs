// Stands for WUL.Ctrls.GTreeView and GTreeNode, the UI library's owner-drawn tree of plain nodes: text, image index, expand/collapse with cancellable events, selection, hot-tracking, label editing.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using WUL.Forms;

namespace WUL.Ctrls
{
    using Control = System.Windows.Forms.Control;

    public enum TreeViewSizeMode
    {
        Normal,
        JustSize,
    }

    public class GTreeViewCancelEventArgs : CancelEventArgs
    {
        public GTreeViewCancelEventArgs(GTreeNode node)
        {
            Node = node;
        }

        public GTreeNode Node { get; private set; }
    }

    public delegate void GTreeViewCancelEventHandler(object sender, GTreeViewCancelEventArgs e);

    public class GTreeNodeCollection : Collection<GTreeNode>
    {
        readonly GTreeNode ownerNode;
        readonly GTreeView ownerView;

        internal GTreeNodeCollection(GTreeNode ownerNode, GTreeView ownerView)
        {
            this.ownerNode = ownerNode;
            this.ownerView = ownerView;
        }

        public new int Add(GTreeNode node)
        {
            base.Add(node);
            return Count - 1;
        }

        public void AddRange(GTreeNode[] nodes)
        {
            foreach (GTreeNode node in nodes)
                Items.Add(Adopt(node));
            Changed();
        }

        // Orders the nodes by Text (culture order, ignoring case).
        public void Sort()
        {
            List<GTreeNode> list = new List<GTreeNode>(Items);
            list.Sort((a, b) => string.Compare(a.Text, b.Text, StringComparison.CurrentCultureIgnoreCase));
            Items.Clear();
            foreach (GTreeNode node in list)
                Items.Add(node);
            Changed();
        }

        GTreeNode Adopt(GTreeNode node)
        {
            node.Parent = ownerNode;
            node.RootView = ownerView;
            return node;
        }

        void Changed()
        {
            GTreeView view = ownerView ?? (ownerNode == null ? null : ownerNode.TreeView);
            if (view != null)
                view.NodesChanged();
        }

        protected override void InsertItem(int index, GTreeNode node)
        {
            base.InsertItem(index, Adopt(node));
            Changed();
        }

        protected override void RemoveItem(int index)
        {
            GTreeNode node = this[index];
            GTreeView view = node.TreeView;
            if (view != null)
                view.NodeRemoved(node);
            base.RemoveItem(index);
            node.Parent = null;
            node.RootView = null;
            if (view != null)
                view.NodesChanged();
        }

        protected override void ClearItems()
        {
            GTreeView view = ownerView ?? (ownerNode == null ? null : ownerNode.TreeView);
            foreach (GTreeNode node in Items)
            {
                if (view != null)
                    view.NodeRemoved(node);
                node.Parent = null;
                node.RootView = null;
            }
            base.ClearItems();
            if (view != null)
                view.NodesChanged();
        }

        protected override void SetItem(int index, GTreeNode node)
        {
            RemoveItem(index);
            InsertItem(index, node);
        }
    }

    public class GTreeNode
    {
        readonly GTreeNodeCollection nodes;
        string text = "";
        int imageIndex = -1;
        bool isExpanded;
        bool hasChildren;

        public GTreeNode()
        {
            nodes = new GTreeNodeCollection(this, null);
            Enabled = true;
        }

        public GTreeNode(string text)
            : this()
        {
            this.text = text ?? "";
        }

        public GTreeNodeCollection Nodes
        {
            get { return nodes; }
        }

        public string Text
        {
            get { return text; }
            set
            {
                text = value ?? "";
                Redraw();
            }
        }

        public string Name { get; set; }

        public object Tag { get; set; }

        public bool Enabled { get; set; }

        public Color BackColor { get; set; }

        public Color ForeColor { get; set; }

        public int ImageIndex
        {
            get { return imageIndex; }
            set
            {
                imageIndex = value;
                Redraw();
            }
        }

        public GTreeNode Parent { get; internal set; }

        public GTreeNode ParentNode
        {
            get { return Parent; }
        }

        internal GTreeView RootView { get; set; }

        public GTreeView TreeView
        {
            get
            {
                GTreeNode n = this;
                while (n.Parent != null)
                    n = n.Parent;
                return n.RootView;
            }
        }

        GTreeNodeCollection Siblings
        {
            get
            {
                if (Parent != null)
                    return Parent.Nodes;
                return RootView == null ? null : RootView.Nodes;
            }
        }

        public int Index
        {
            get { return Siblings == null ? -1 : Siblings.IndexOf(this); }
        }

        public int Level
        {
            get { return Parent == null ? 0 : Parent.Level + 1; }
        }

        // The texts from the root down to this node, joined by '/'.
        public string FullPath
        {
            get { return Parent == null ? Text : Parent.FullPath + "/" + Text; }
        }

        public GTreeNode NextNode
        {
            get
            {
                GTreeNodeCollection s = Siblings;
                int i = Index;
                return s == null || i + 1 >= s.Count ? null : s[i + 1];
            }
        }

        public GTreeNode PrevNode
        {
            get
            {
                GTreeNodeCollection s = Siblings;
                int i = Index;
                return s == null || i <= 0 ? null : s[i - 1];
            }
        }

        // Whether an expand box shows: a node with children has one; one set true before its children load too.
        public bool HasChildren
        {
            get { return nodes.Count > 0 || hasChildren; }
            set
            {
                hasChildren = value;
                Redraw();
            }
        }

        // Whether the mouse is over the node.
        public bool Hot
        {
            get { return TreeView != null && TreeView.HotNode == this; }
        }

        public bool IsSelected
        {
            get { return TreeView != null && TreeView.SelectedNode == this; }
            set
            {
                GTreeView view = TreeView;
                if (view == null)
                    return;
                if (value)
                    view.SelectedNode = this;
                else if (view.SelectedNode == this)
                    view.SelectedNode = null;
            }
        }

        public bool IsExpanded
        {
            get { return isExpanded; }
        }

        public void Expand()
        {
            if (isExpanded)
                return;
            GTreeView view = TreeView;
            if (view != null && !view.RaiseBeforeExpand(this))
                return;
            isExpanded = true;
            if (view != null)
                view.NodesChanged();
        }

        public void Collapse()
        {
            if (!isExpanded)
                return;
            GTreeView view = TreeView;
            if (view != null && !view.RaiseBeforeCollapse(this))
                return;
            isExpanded = false;
            if (view != null)
                view.NodesChanged();
        }

        public void Toggle()
        {
            if (isExpanded)
                Collapse();
            else
                Expand();
        }

        public void Remove()
        {
            GTreeNodeCollection s = Siblings;
            if (s != null)
                s.Remove(this);
        }

        // Renames the node in place; the typed text becomes Text unless the edit is abandoned.
        public void BeginEdit()
        {
            GTreeView view = TreeView;
            if (view != null)
                view.BeginEdit(this);
        }

        void Redraw()
        {
            GTreeView view = TreeView;
            if (view != null)
                view.Invalidate();
        }

        public override string ToString()
        {
            return Text;
        }
    }

    public class GTreeView : GScrollableControl
    {
        readonly GTreeNodeCollection nodes;
        readonly List<GTreeNode> rows = new List<GTreeNode>();
        GTreeNode selectedNode;
        GTreeNode hotNode;
        int updateCount;
        int itemHeight = 20;
        LabelEditor labelEditor;

        public GTreeView()
        {
            nodes = new GTreeNodeCollection(null, this);
            AutoScroll = true;
            Indent = 19;
            BackColor = SystemColors.Window;
            SetStyle(ControlStyles.Selectable, true);
        }

        public event EventHandler SelectedNodeChanged;
        public event GTreeViewCancelEventHandler BeforeExpand;
        public event GTreeViewCancelEventHandler BeforeCollapse;

        public GTreeNodeCollection Nodes
        {
            get { return nodes; }
        }

        public GTreeNode SelectedNode
        {
            get { return selectedNode; }
            set
            {
                if (selectedNode == value)
                    return;
                selectedNode = value;
                if (value != null)
                    for (GTreeNode p = value.Parent; p != null; p = p.Parent)
                        p.Expand();
                Invalidate();
                SelectedNodeChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        internal GTreeNode HotNode
        {
            get { return hotNode; }
        }

        public int Indent { get; set; }

        public int ItemHeight
        {
            get { return itemHeight; }
            set
            {
                itemHeight = Math.Max(1, value);
                NodesChanged();
            }
        }

        public ImageList ImageList { get; set; }

        public string PlusMinusSkin { get; set; }

        public TreeViewSizeMode SizeMode { get; set; }

        public bool FullRowSelect { get; set; }

        public bool HideSelection { get; set; }

        public bool ShowLines { get; set; }

        public Color HighlightBackColor { get; set; } = SystemColors.Highlight;

        public Color HighlightForeColor { get; set; } = SystemColors.HighlightText;

        public Color HighlightNoFocusBackColor { get; set; } = Color.FromArgb(217, 217, 217);

        public Color HighlightNoFocusForeColor { get; set; } = Color.Empty;

        public Color HotlightBackColor { get; set; } = Color.FromArgb(229, 243, 251);

        public Color HotlightForeColor { get; set; } = Color.Empty;

        public Color FrameSelectionBorderColor { get; set; } = SystemColors.Highlight;

        public Color FrameSelectionFillColor { get; set; } = Color.FromArgb(64, SystemColors.Highlight);

        public void BeginUpdate()
        {
            updateCount++;
        }

        public void EndUpdate()
        {
            if (updateCount > 0)
                updateCount--;
            if (updateCount == 0)
                NodesChanged();
        }

        public GTreeNode GetNodeAt(Point pt)
        {
            int row = (pt.Y - AutoScrollPosition.Y) / itemHeight;
            return row >= 0 && row < rows.Count && pt.Y >= 0 ? rows[row] : null;
        }

        public GTreeNode GetNodeAt(int x, int y)
        {
            return GetNodeAt(new Point(x, y));
        }

        // The node's row in client coordinates (empty when it does not show).
        public Rectangle GetNodeBounds(GTreeNode node)
        {
            int row = rows.IndexOf(node);
            if (row < 0)
                return Rectangle.Empty;
            return new Rectangle(AutoScrollPosition.X, AutoScrollPosition.Y + row * itemHeight, Math.Max(ClientSize.Width, AutoScrollMinSize.Width), itemHeight);
        }

        internal void NodesChanged()
        {
            if (updateCount > 0)
                return;
            rows.Clear();
            foreach (GTreeNode node in nodes)
                CollectRows(node);
            AutoScrollMinSize = new Size(0, rows.Count * itemHeight);
            if (hotNode != null && !rows.Contains(hotNode))
                hotNode = null;
            Invalidate();
        }

        void CollectRows(GTreeNode node)
        {
            rows.Add(node);
            if (node.IsExpanded)
                foreach (GTreeNode child in node.Nodes)
                    CollectRows(child);
        }

        // As in GCustomTreeView: the pages act on the selected node when it is removed (Explorer's Marks delete reads it) and
        // pick the next selection themselves, so no change to "nothing selected" is raised in between.
        internal void NodeRemoved(GTreeNode node)
        {
            for (GTreeNode n = selectedNode; n != null; n = n.Parent)
                if (n == node)
                {
                    selectedNode = null;
                    Invalidate();
                    break;
                }
        }

        internal bool RaiseBeforeExpand(GTreeNode node)
        {
            GTreeViewCancelEventArgs e = new GTreeViewCancelEventArgs(node);
            BeforeExpand?.Invoke(this, e);
            return !e.Cancel;
        }

        internal bool RaiseBeforeCollapse(GTreeNode node)
        {
            GTreeViewCancelEventArgs e = new GTreeViewCancelEventArgs(node);
            BeforeCollapse?.Invoke(this, e);
            return !e.Cancel;
        }

        internal void BeginEdit(GTreeNode node)
        {
            if (labelEditor != null)
                return;
            Rectangle row = GetNodeBounds(node);
            if (row.IsEmpty)
                return;
            int x = TextLeft(node);
            labelEditor = new LabelEditor(this, node.Text, cancel =>
            {
                string text = labelEditor.Editor.Text;
                labelEditor = null;
                if (!cancel && text.Length > 0)
                    node.Text = text;
            });
            labelEditor.Editor.Font = Font;
            labelEditor.Editor.Bounds = new Rectangle(row.X + x, row.Y, Math.Max(40, row.Width - x), itemHeight);
            labelEditor.Show();
        }

        int TextLeft(GTreeNode node)
        {
            int x = node.Level * Indent + Indent;
            if (ImageList != null && node.ImageIndex >= 0 && node.ImageIndex < ImageList.Images.Count)
                x += ImageList.ImageSize.Width + 4;
            return x;
        }

        // Rows: highlight, expand box, image, text.
        protected override void OnPaint(SkinPaintEventArgs e)
        {
            base.OnPaint(e);
            System.Drawing.Graphics g = e.Graphics;
            bool focused = ContainsFocus;
            for (int i = 0; i < rows.Count; i++)
            {
                GTreeNode node = rows[i];
                Rectangle row = new Rectangle(AutoScrollPosition.X, AutoScrollPosition.Y + i * itemHeight, ClientSize.Width, itemHeight);
                if (!row.IntersectsWith(e.ClipRectangle))
                    continue;
                int level = node.Level * Indent;
                int textLeft = TextLeft(node);
                Color back = node.BackColor, fore = node.Enabled ? (node.ForeColor.IsEmpty ? ForeColor : node.ForeColor) : SystemColors.GrayText;
                if (node == selectedNode && (focused || !HideSelection))
                {
                    back = focused ? HighlightBackColor : HighlightNoFocusBackColor;
                    Color f = focused ? HighlightForeColor : HighlightNoFocusForeColor;
                    if (!f.IsEmpty)
                        fore = f;
                }
                else if (node == hotNode)
                {
                    back = HotlightBackColor;
                    if (!HotlightForeColor.IsEmpty)
                        fore = HotlightForeColor;
                }
                if (!back.IsEmpty)
                {
                    Rectangle fill = FullRowSelect ? row : new Rectangle(row.X + textLeft - 2, row.Y, TextRenderer.MeasureText(node.Text, Font).Width + 4, itemHeight);
                    using (SolidBrush b = new SolidBrush(back))
                        g.FillRectangle(b, fill);
                }
                if (node.HasChildren)
                {
                    Rectangle box = new Rectangle(row.X + level + (Indent - 9) / 2, row.Y + (itemHeight - 9) / 2, 8, 8);
                    g.DrawRectangle(SystemPens.ControlDark, box);
                    g.DrawLine(SystemPens.ControlText, box.Left + 2, box.Top + 4, box.Right - 2, box.Top + 4);
                    if (!node.IsExpanded)
                        g.DrawLine(SystemPens.ControlText, box.Left + 4, box.Top + 2, box.Left + 4, box.Bottom - 2);
                }
                if (ImageList != null && node.ImageIndex >= 0 && node.ImageIndex < ImageList.Images.Count)
                {
                    Size s = ImageList.ImageSize;
                    g.DrawImage(ImageList.Images[node.ImageIndex], new Rectangle(row.X + level + Indent, row.Y + (itemHeight - s.Height) / 2, s.Width, s.Height));
                }
                TextRenderer.DrawText(g, node.Text, Font, new Rectangle(row.X + textLeft, row.Y, Math.Max(0, row.Width - textLeft), itemHeight), fore,
                    TextFormatFlags.SingleLine | TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix);
            }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            Focus();
            GTreeNode node = GetNodeAt(e.Location);
            if (node != null && node.Enabled)
            {
                int boxLeft = AutoScrollPosition.X + node.Level * Indent;
                if (e.Button == MouseButtons.Left && node.HasChildren && e.X >= boxLeft && e.X < boxLeft + Indent)
                    node.Toggle();
                else
                    SelectedNode = node;
            }
            base.OnMouseDown(e);
        }

        protected override void OnMouseDoubleClick(MouseEventArgs e)
        {
            GTreeNode node = GetNodeAt(e.Location);
            if (node != null && node.Enabled && node.HasChildren)
                node.Toggle();
            base.OnMouseDoubleClick(e);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            GTreeNode node = GetNodeAt(e.Location);
            if (node != hotNode)
            {
                hotNode = node;
                Invalidate();
            }
            base.OnMouseMove(e);
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            if (hotNode != null)
            {
                hotNode = null;
                Invalidate();
            }
            base.OnMouseLeave(e);
        }

        protected override void OnEnter(EventArgs e)
        {
            base.OnEnter(e);
            Invalidate();
        }

        protected override void OnLeave(EventArgs e)
        {
            base.OnLeave(e);
            Invalidate();
        }
    }
}
