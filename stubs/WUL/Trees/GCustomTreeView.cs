// Stands for WUL.Ctrls.GCustomTreeView and GCustomTreeNode, the UI library's tree whose nodes are controls: nested nodes, expand/collapse, one selected node, in-place label editing.
using System;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Windows.Forms;

namespace WUL.Ctrls
{
    using Control = System.Windows.Forms.Control;

    public class GCustomTreeNodeEventArgs : EventArgs
    {
        public GCustomTreeNodeEventArgs(GCustomTreeNode node)
        {
            Node = node;
        }

        public GCustomTreeNode Node { get; private set; }
    }

    public class GCustomTreeViewEventArgs : EventArgs
    {
        public GCustomTreeViewEventArgs(GCustomTreeNode node)
        {
            Node = node;
        }

        public GCustomTreeNode Node { get; private set; }
    }

    public delegate void GCustomTreeViewEventHandler(object sender, GCustomTreeViewEventArgs e);

    // A label edit: Label is the typed text (null when the edit was abandoned); CancelEdit keeps the old text.
    public class GCustomTreeNodeLabelEditEventArgs : EventArgs
    {
        public GCustomTreeNodeLabelEditEventArgs(GCustomTreeNode node, string label)
        {
            Node = node;
            Label = label;
        }

        public GCustomTreeNode Node { get; private set; }

        public string Label { get; set; }

        public bool CancelEdit { get; set; }
    }

    // Child nodes of a node, or the root nodes of a tree view.
    public class GCustomTreeNodeCollection : Collection<GCustomTreeNode>
    {
        readonly GCustomTreeNode ownerNode;
        readonly GCustomTreeView ownerView;

        internal GCustomTreeNodeCollection(GCustomTreeNode ownerNode, GCustomTreeView ownerView)
        {
            this.ownerNode = ownerNode;
            this.ownerView = ownerView;
        }

        GCustomTreeView View
        {
            get { return ownerView ?? (ownerNode == null ? null : ownerNode.TreeView); }
        }

        public new int Add(GCustomTreeNode node)
        {
            base.Add(node);
            return Count - 1;
        }

        protected override void InsertItem(int index, GCustomTreeNode node)
        {
            base.InsertItem(index, node);
            node.ParentNode = ownerNode;
            node.RootView = ownerView;
            if (View != null)
                View.AttachNode(node);
            if (ownerNode != null)
                ownerNode.RaiseNodeAdded(node);
        }

        protected override void RemoveItem(int index)
        {
            GCustomTreeNode node = this[index];
            base.RemoveItem(index);
            Detach(node);
        }

        protected override void ClearItems()
        {
            GCustomTreeNode[] old = new GCustomTreeNode[Count];
            CopyTo(old, 0);
            base.ClearItems();
            GCustomTreeView view = View;
            if (view != null)
                view.BeginUpdate();
            foreach (GCustomTreeNode node in old)
                Detach(node);
            if (view != null)
                view.EndUpdate();
        }

        protected override void SetItem(int index, GCustomTreeNode node)
        {
            RemoveItem(index);
            InsertItem(index, node);
        }

        void Detach(GCustomTreeNode node)
        {
            GCustomTreeView view = View;
            if (view != null)
                view.DetachNode(node);
            node.ParentNode = null;
            node.RootView = null;
            if (ownerNode != null)
                ownerNode.RaiseNodeRemoved(node);
        }
    }

    public class GCustomTreeView : GScrollableControl
    {
        readonly GCustomTreeNodeCollection nodes;
        GCustomTreeNode selectedNode;
        int updateCount;

        public GCustomTreeView()
        {
            nodes = new GCustomTreeNodeCollection(null, this);
            ScrollBars = GScrollBars.Vertical;
            Indent = 16;
            ShowPlusMinus = true;
        }

        public event EventHandler SelectedNodeChanged;
        public event GCustomTreeViewEventHandler AfterExpand;
        public event GCustomTreeViewEventHandler AfterCollapse;

        public GCustomTreeNodeCollection Nodes
        {
            get { return nodes; }
        }

        public GCustomTreeNode SelectedNode
        {
            get { return selectedNode; }
            set
            {
                if (selectedNode == value)
                    return;
                GCustomTreeNode old = selectedNode;
                selectedNode = value;
                if (old != null)
                    old.SetSelected(false);
                if (value != null)
                {
                    value.SetSelected(true);
                    for (GCustomTreeNode p = value.ParentNode; p != null; p = p.ParentNode)
                        p.Expand();
                    ScrollControlIntoView(value);
                }
                OnSelectedNodeChanged(EventArgs.Empty);
            }
        }

        public GCustomTreeNode FirstNode
        {
            get { return nodes.Count == 0 ? null : nodes[0]; }
        }

        // The last node that shows (its parents are all expanded).
        public GCustomTreeNode LastVisibleNode
        {
            get
            {
                if (nodes.Count == 0)
                    return null;
                GCustomTreeNode node = nodes[nodes.Count - 1];
                while (node.IsExpanded && node.Nodes.Count > 0)
                    node = node.Nodes[node.Nodes.Count - 1];
                return node;
            }
        }

        public int Indent { get; set; }

        // A fixed node height (0: each node keeps its own).
        public int ItemHeight { get; set; }

        public bool FullRowSelect { get; set; }

        public bool HideSelection { get; set; }

        // The tree keeps one selected node whatever the mode.
        public SelectionMode SelectionMode { get; set; }

        public bool ShowLines { get; set; }

        public bool ShowPlusMinus { get; set; }

        public bool ShowRootLines { get; set; }

        public GCustomTreeNode GetNodeAt(Point pt)
        {
            foreach (Control c in Controls)
            {
                GCustomTreeNode node = c as GCustomTreeNode;
                if (node != null && node.Visible && node.Bounds.Contains(pt))
                    return node;
            }
            return null;
        }

        public GCustomTreeNode GetNodeAt(int x, int y)
        {
            return GetNodeAt(new Point(x, y));
        }

        public void BeginUpdate()
        {
            updateCount++;
            SuspendLayout();
        }

        public void EndUpdate()
        {
            if (updateCount == 0)
                return;
            updateCount--;
            ResumeLayout(false);
            if (updateCount == 0)
                PerformLayout();
        }

        internal void AttachNode(GCustomTreeNode node)
        {
            Controls.Add(node);
            foreach (GCustomTreeNode child in node.Nodes)
                AttachNode(child);
            PerformLayout();
        }

        internal void DetachNode(GCustomTreeNode node)
        {
            foreach (GCustomTreeNode child in node.Nodes)
                DetachNode(child);
            // The pages pick the next selection themselves right after removing the selected node (ContactPage,
            // PhotoMainPage, MusicMainPage), so no change to "nothing selected" is raised in between.
            if (selectedNode == node)
            {
                node.SetSelected(false);
                selectedNode = null;
            }
            Controls.Remove(node);
            PerformLayout();
        }

        // Visible nodes stack top to bottom; each level is indented; collapsed branches hide.
        protected override void OnLayout(LayoutEventArgs e)
        {
            if (updateCount == 0)
            {
                int y = 0;
                Point origin = AutoScrollPosition;
                foreach (GCustomTreeNode node in nodes)
                    y = Place(node, 0, y, true, origin);
            }
            base.OnLayout(e);
        }

        int Place(GCustomTreeNode node, int level, int y, bool shown, Point origin)
        {
            node.Visible = shown;
            if (shown)
            {
                int x = level * Indent;
                int width = Math.Max(0, ClientSize.Width - x);
                int h = ItemHeight > 0 ? ItemHeight : node.Height;
                node.SetBounds(origin.X + x, origin.Y + y, width, h);
                y += h;
            }
            foreach (GCustomTreeNode child in node.Nodes)
                y = Place(child, level + 1, y, shown && node.IsExpanded, origin);
            return y;
        }

        internal void NodeMouseDown(GCustomTreeNode node, MouseEventArgs e)
        {
            OnMouseDown(InTree(node, e));
        }

        internal void NodeMouseDoubleClick(GCustomTreeNode node, MouseEventArgs e)
        {
            OnMouseDoubleClick(InTree(node, e));
        }

        MouseEventArgs InTree(GCustomTreeNode node, MouseEventArgs e)
        {
            Point p = PointToClient(node.PointToScreen(e.Location));
            return new MouseEventArgs(e.Button, e.Clicks, p.X, p.Y, e.Delta);
        }

        // A key pressed while the focus is in a node (a node keeps it in a child) that is not being renamed is a key
        // of the tree: its KeyDown gets it (Delete, F2).
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            Control c = Control.FromChildHandle(msg.HWnd);
            while (c != null && !(c is GCustomTreeNode))
                c = c.Parent;
            GCustomTreeNode node = (GCustomTreeNode)c;
            if (node != null && node.TreeView == this && !node.IsEditing)
            {
                KeyEventArgs e = new KeyEventArgs(keyData);
                OnKeyDown(e);
                if (e.Handled)
                    return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        protected virtual void OnSelectedNodeChanged(EventArgs e)
        {
            SelectedNodeChanged?.Invoke(this, e);
        }

        internal void RaiseAfterExpand(GCustomTreeNode node)
        {
            PerformLayout();
            AfterExpand?.Invoke(this, new GCustomTreeViewEventArgs(node));
        }

        internal void RaiseAfterCollapse(GCustomTreeNode node)
        {
            PerformLayout();
            AfterCollapse?.Invoke(this, new GCustomTreeViewEventArgs(node));
        }
    }

    public class GCustomTreeNode : GControl
    {
        static readonly Color SelectedBackColor = Color.FromArgb(204, 228, 247);

        readonly GCustomTreeNodeCollection nodes;
        bool isSelected;
        bool isExpanded;
        bool? hasChildren;
        Color normalBackColor;
        LabelEditor labelEditor;

        public GCustomTreeNode()
        {
            nodes = new GCustomTreeNodeCollection(this, null);
            ClickExpand = true;
            Selectable = true;
        }

        public event EventHandler CancelMode;
        public event EventHandler<GCustomTreeNodeEventArgs> NodeAdded;
        public event EventHandler<GCustomTreeNodeEventArgs> NodeRemoved;

        public GCustomTreeNodeCollection Nodes
        {
            get { return nodes; }
        }

        public GCustomTreeNode ParentNode { get; internal set; }

        internal GCustomTreeView RootView { get; set; }

        public GCustomTreeView TreeView
        {
            get
            {
                GCustomTreeNode n = this;
                while (n.ParentNode != null)
                    n = n.ParentNode;
                return n.RootView;
            }
        }

        // The collection this node sits in.
        GCustomTreeNodeCollection Siblings
        {
            get
            {
                if (ParentNode != null)
                    return ParentNode.Nodes;
                return RootView == null ? null : RootView.Nodes;
            }
        }

        public int Index
        {
            get { return Siblings == null ? -1 : Siblings.IndexOf(this); }
        }

        public int Level
        {
            get { return ParentNode == null ? 0 : ParentNode.Level + 1; }
        }

        public GCustomTreeNode NextNode
        {
            get
            {
                GCustomTreeNodeCollection s = Siblings;
                int i = Index;
                return s == null || i + 1 >= s.Count ? null : s[i + 1];
            }
        }

        public GCustomTreeNode PrevNode
        {
            get
            {
                GCustomTreeNodeCollection s = Siblings;
                int i = Index;
                return s == null || i <= 0 ? null : s[i - 1];
            }
        }

        // Whether the node counts as having children (set to override what Nodes says).
        public new bool HasChildren
        {
            get { return hasChildren ?? nodes.Count > 0; }
            set { hasChildren = value; }
        }

        // A click on the node itself expands or collapses it.
        public bool ClickExpand { get; set; }

        public bool ClipToBounds { get; set; }

        public bool Selectable { get; set; }

        public bool IsSelected
        {
            get { return isSelected; }
            set
            {
                GCustomTreeView view = TreeView;
                if (view != null)
                {
                    if (value)
                        view.SelectedNode = this;
                    else if (view.SelectedNode == this)
                        view.SelectedNode = null;
                }
                else
                {
                    SetSelected(value);
                }
            }
        }

        public bool IsExpanded
        {
            get { return isExpanded; }
            set
            {
                if (value)
                    Expand();
                else
                    Collapse();
            }
        }

        public bool IsEditing
        {
            get { return labelEditor != null; }
        }

        public void Expand()
        {
            if (isExpanded)
                return;
            isExpanded = true;
            OnAfterExpand(EventArgs.Empty);
        }

        public void Collapse()
        {
            if (!isExpanded)
                return;
            isExpanded = false;
            OnAfterCollapse(EventArgs.Empty);
        }

        public void Toggle()
        {
            IsExpanded = !isExpanded;
        }

        public void Remove()
        {
            GCustomTreeNodeCollection s = Siblings;
            if (s != null)
                s.Remove(this);
        }

        protected virtual void OnAfterExpand(EventArgs e)
        {
            GCustomTreeView view = TreeView;
            if (view != null)
                view.RaiseAfterExpand(this);
        }

        protected virtual void OnAfterCollapse(EventArgs e)
        {
            GCustomTreeView view = TreeView;
            if (view != null)
                view.RaiseAfterCollapse(this);
        }

        protected virtual void OnSelectedChanged(EventArgs e)
        {
        }

        internal void SetSelected(bool value)
        {
            if (isSelected == value)
                return;
            isSelected = value;
            if (value)
            {
                normalBackColor = BackColor;
                BackColor = SelectedBackColor;
            }
            else
            {
                BackColor = normalBackColor;
            }
            OnSelectedChanged(EventArgs.Empty);
        }

        internal void RaiseNodeAdded(GCustomTreeNode node)
        {
            NodeAdded?.Invoke(this, new GCustomTreeNodeEventArgs(node));
        }

        internal void RaiseNodeRemoved(GCustomTreeNode node)
        {
            NodeRemoved?.Invoke(this, new GCustomTreeNodeEventArgs(node));
        }

        // Starts renaming the node; OnBeforeLabelEdit may cancel it.
        public void BeginEdit()
        {
            BeginEdit(Text);
        }

        public void BeginEdit(string text)
        {
            if (labelEditor != null)
                return;
            GCustomTreeNodeLabelEditEventArgs e = new GCustomTreeNodeLabelEditEventArgs(this, text);
            OnBeforeLabelEdit(e);
            if (e.CancelEdit)
                return;
            labelEditor = new LabelEditor(this, e.Label, FinishEdit);
            InitLabelEditor(labelEditor.Editor);
            labelEditor.Show();
        }

        // Ends the rename: cancel abandons the typed text.
        public void EndEdit(bool cancel)
        {
            if (labelEditor != null)
                labelEditor.End(cancel);
        }

        void FinishEdit(bool cancel)
        {
            string text = labelEditor.Editor.Text;
            labelEditor = null;
            GCustomTreeNodeLabelEditEventArgs e = new GCustomTreeNodeLabelEditEventArgs(this, cancel ? null : text);
            OnAfterLabelEdit(e);
            if (!e.CancelEdit && e.Label != null && !IsDisposed)
                Text = e.Label;
            if (cancel || e.CancelEdit)
                OnCancelMode(EventArgs.Empty);
        }

        // Places the editor over the node (node coordinates).
        protected virtual void InitLabelEditor(GTextBox editor)
        {
            editor.Font = Font;
            int h = Font.Height + 6;
            editor.Bounds = new Rectangle(4, Math.Max(0, (Height - h) / 2), Math.Max(20, Width - 8), h);
        }

        protected virtual void OnBeforeLabelEdit(GCustomTreeNodeLabelEditEventArgs e)
        {
        }

        protected virtual void OnAfterLabelEdit(GCustomTreeNodeLabelEditEventArgs e)
        {
        }

        // An edit ended without taking the text.
        protected virtual void OnCancelMode(EventArgs e)
        {
            CancelMode?.Invoke(this, e);
        }

        // Presses on the node or its child controls select it; a press on the node itself may toggle it.
        protected override void OnControlAdded(ControlEventArgs e)
        {
            base.OnControlAdded(e);
            if (!(e.Control is TextBoxBase) && !(e.Control is GTextEditBase))
                e.Control.MouseDown += Child_MouseDown;
            if (e.Control is GLabel || e.Control is GImage)
            {
                e.Control.MouseClick += Child_MouseClick;
                e.Control.MouseDoubleClick += Child_MouseDoubleClick;
            }
        }

        protected override void OnControlRemoved(ControlEventArgs e)
        {
            e.Control.MouseDown -= Child_MouseDown;
            e.Control.MouseClick -= Child_MouseClick;
            e.Control.MouseDoubleClick -= Child_MouseDoubleClick;
            base.OnControlRemoved(e);
        }

        // Clicks on the node's labels and images count as clicks on the node.
        MouseEventArgs ToNode(object sender, MouseEventArgs e)
        {
            Point p = PointToClient(((Control)sender).PointToScreen(e.Location));
            return new MouseEventArgs(e.Button, e.Clicks, p.X, p.Y, e.Delta);
        }

        void Child_MouseClick(object sender, MouseEventArgs e)
        {
            OnMouseClick(ToNode(sender, e));
        }

        void Child_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            OnMouseDoubleClick(ToNode(sender, e));
        }

        void Child_MouseDown(object sender, MouseEventArgs e)
        {
            if (Enabled)
                OnMouseDown(ToNode(sender, e));
        }

        // A press focuses the node (for its keys), selects it and may toggle it; the tree sees it as its own press
        // (in tree coordinates).
        protected override void OnMouseDown(MouseEventArgs e)
        {
            if (!IsEditing)
                Focus();
            if (e.Button == MouseButtons.Left && Selectable)
            {
                IsSelected = true;
                if (ClickExpand && HasChildren)
                    Toggle();
            }
            base.OnMouseDown(e);
            GCustomTreeView view = TreeView;
            if (view != null)
                view.NodeMouseDown(this, e);
        }

        // A double-click on the node is the tree's too (the pages rename a group or album on it).
        protected override void OnMouseDoubleClick(MouseEventArgs e)
        {
            base.OnMouseDoubleClick(e);
            GCustomTreeView view = TreeView;
            if (view != null)
                view.NodeMouseDoubleClick(this, e);
        }
    }
}
