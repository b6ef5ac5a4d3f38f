// Stand-in for Infragistics.Win.UltraWinTree (Infragistics is not served by any registry): the tree is
// a WinForms TreeView whose nodes mirror the UltraTreeNodes (key, text, images, check state); label
// edits raise ValidateLabelEdit, selection BeforeSelect.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Infragistics.Win.UltraWinTree
{
    /// <summary>
    /// Each UltraTreeNode owns one TreeNode whose Tag points back to it. Every collection and
    /// lookup reads the WinForms nodes and casts Tag back, so nodes must enter through these
    /// collections. Only the first left image is drawn; it goes into the tree's ImageList under its
    /// hash code once the node is in a tree. The selection holds at most one node.
    /// </summary>
    public class NodeImagesCollection : CollectionBase
    {
        private readonly UltraTreeNode _node;

        internal NodeImagesCollection(UltraTreeNode node) { _node = node; }

        public object this[int index] { get { return List[index]; } }
        public int Add(object image) { int i = List.Add(image); _node.ShowImage(); return i; }
    }

    public class UltraTreeNode
    {
        internal readonly TreeNode Shown = new TreeNode();

        /// <summary>The node's drawn element (its bounds in the tree), or null while it is not shown.</summary>
        public UIElement UIElement
        {
            get { return Shown.TreeView == null || !Shown.IsVisible ? null : new UIElement { Rect = Shown.Bounds, Control = Shown.TreeView }; }
        }

        public UltraTreeNode() { Shown.Tag = this; Nodes = new TreeNodesCollection(this); LeftImages = new NodeImagesCollection(this); }
        public UltraTreeNode(string key) : this() { Key = key; Shown.Name = key; }
        public UltraTreeNode(string key, string text) : this(key) { Text = text; }

        public string Key { get; set; }
        public string Text { get { return Shown.Text; } set { Shown.Text = value; } }
        public object Tag { get; set; }
        public TreeNodesCollection Nodes { get; }
        public NodeImagesCollection LeftImages { get; }
        public UltraTreeNode Parent { get { return Shown.Parent == null ? null : (UltraTreeNode)Shown.Parent.Tag; } }
        public bool IsRootLevelNode { get { return Shown.Parent == null; } }
        public string FullPath { get { return Shown.FullPath; } }
        public bool Expanded { get { return Shown.IsExpanded; } set { if (value) Shown.Expand(); else Shown.Collapse(); } }
        public bool Selected { get { return Shown.IsSelected; } set { if (value && Shown.TreeView != null) Shown.TreeView.SelectedNode = Shown; } }
        public CheckState CheckedState { get { return Shown.Checked ? CheckState.Checked : CheckState.Unchecked; } set { Shown.Checked = value == CheckState.Checked; } }
        public UltraTree Control { get { return Shown.TreeView as UltraTree; } }

        public void BeginEdit()
        {
            if (Shown.TreeView != null) { Shown.TreeView.LabelEdit = true; Shown.BeginEdit(); }
        }

        public void Remove() { Shown.Remove(); }

        internal void ShowImage()
        {
            if (!(LeftImages.Count > 0 && LeftImages[0] is Image img) || Control == null) return;
            string key = img.GetHashCode().ToString();
            if (Control.ImageList == null) Control.ImageList = new ImageList();
            if (!Control.ImageList.Images.ContainsKey(key)) Control.ImageList.Images.Add(key, img);
            Shown.ImageKey = Shown.SelectedImageKey = key;
        }
    }

    public class TreeNodesCollection : IEnumerable
    {
        private readonly UltraTreeNode _parent;
        private readonly UltraTree _tree;

        internal TreeNodesCollection(UltraTreeNode parent) { _parent = parent; }
        internal TreeNodesCollection(UltraTree tree) { _tree = tree; }

        private TreeNodeCollection Shown { get { return _parent != null ? _parent.Shown.Nodes : _tree.BaseNodes; } }

        /// <summary>Settings applied to the nodes of this collection.</summary>
        public Override Override { get; } = new Override();

        public int Count { get { return Shown.Count; } }
        public UltraTreeNode this[int index] { get { return (UltraTreeNode)Shown[index].Tag; } }
        public UltraTreeNode this[string key] { get { foreach (TreeNode n in Shown) if (((UltraTreeNode)n.Tag).Key == key) return (UltraTreeNode)n.Tag; return null; } }

        public UltraTreeNode Add(UltraTreeNode node)
        {
            Shown.Add(node.Shown);
            node.ShowImage();
            return node;
        }

        public UltraTreeNode Add(string key, string text) { return Add(new UltraTreeNode(key, text)); }
        public UltraTreeNode Add(string key) { return Add(new UltraTreeNode(key, key)); }
        public void AddRange(UltraTreeNode[] nodes) { foreach (UltraTreeNode n in nodes) Add(n); }
        public bool Exists(string key) { return this[key] != null; }
        public int IndexOf(UltraTreeNode node) { return Shown.IndexOf(node.Shown); }
        public void Remove(UltraTreeNode node) { Shown.Remove(node.Shown); }
        public void Clear() { Shown.Clear(); }

        public IEnumerator GetEnumerator()
        {
            foreach (TreeNode n in Shown) yield return (UltraTreeNode)n.Tag;
        }
    }

    public class SelectedNodesCollection : IEnumerable
    {
        private readonly UltraTree _tree;

        internal SelectedNodesCollection(UltraTree tree) { _tree = tree; }

        public int Count { get { return _tree.SelectedNode == null ? 0 : 1; } }
        public UltraTreeNode this[int index] { get { if (index != 0 || _tree.SelectedNode == null) throw new ArgumentOutOfRangeException(nameof(index)); return (UltraTreeNode)_tree.SelectedNode.Tag; } }

        public IEnumerator GetEnumerator()
        {
            if (_tree.SelectedNode != null) yield return _tree.SelectedNode.Tag;
        }

        /// <summary>The selected nodes as an array.</summary>
        public object[] All
        {
            get { return _tree.SelectedNode == null ? new object[0] : new object[] { _tree.SelectedNode.Tag }; }
        }
    }

    public class BeforeSelectEventArgs : CancelEventArgs
    {
        public BeforeSelectEventArgs(SelectedNodesCollection newSelections) { NewSelections = newSelections; }
        public SelectedNodesCollection NewSelections { get; }
    }

    public class ValidateLabelEditEventArgs : CancelEventArgs
    {
        public ValidateLabelEditEventArgs(UltraTreeNode node, string labelEditText) { Node = node; LabelEditText = labelEditText; }
        public UltraTreeNode Node { get; }
        public string LabelEditText { get; set; }
        public bool StayInEditMode { get; set; }
    }

    public delegate void BeforeNodeSelectEventHandler(object sender, BeforeSelectEventArgs e);
    public delegate void ValidateLabelEditEventHandler(object sender, ValidateLabelEditEventArgs e);

    public class UltraTree : TreeView, System.ComponentModel.ISupportInitialize
    {
        void System.ComponentModel.ISupportInitialize.BeginInit() { }
        void System.ComponentModel.ISupportInitialize.EndInit() { }

        /// <summary>Border of the tree: None draws none, any other style a single line.</summary>
        public new Infragistics.Win.UIElementBorderStyle BorderStyle
        {
            get { return base.BorderStyle == System.Windows.Forms.BorderStyle.None ? Infragistics.Win.UIElementBorderStyle.None : Infragistics.Win.UIElementBorderStyle.Solid; }
            set { base.BorderStyle = value == Infragistics.Win.UIElementBorderStyle.None ? System.Windows.Forms.BorderStyle.None : System.Windows.Forms.BorderStyle.FixedSingle; }
        }

        public UltraTree()
        {
            Nodes = new TreeNodesCollection(this);
            SelectedNodes = new SelectedNodesCollection(this);
        }

        internal TreeNodeCollection BaseNodes { get { return base.Nodes; } }

        public new TreeNodesCollection Nodes { get; }
        public SelectedNodesCollection SelectedNodes { get; }
        public Color ImageTransparentColor { get; set; }
        public Color NodeConnectorColor { get { return LineColor; } set { LineColor = value; } }

        public new event BeforeNodeSelectEventHandler BeforeSelect;
        public event ValidateLabelEditEventHandler ValidateLabelEdit;

        public UltraTreeNode GetNodeByKey(string key) { return Find(base.Nodes, key); }

        public UltraTreeNode GetNodeFromPoint(Point point)
        {
            TreeNode n = GetNodeAt(point);
            return n == null ? null : (UltraTreeNode)n.Tag;
        }

        private static UltraTreeNode Find(TreeNodeCollection nodes, string key)
        {
            foreach (TreeNode n in nodes)
            {
                UltraTreeNode u = (UltraTreeNode)n.Tag;
                if (u.Key == key) return u;
                UltraTreeNode found = Find(n.Nodes, key);
                if (found != null) return found;
            }
            return null;
        }

        protected override void OnBeforeSelect(TreeViewCancelEventArgs e)
        {
            base.OnBeforeSelect(e);
            // NewSelections here is the selection before the change, at most one node, unlike
            // Infragistics, where it holds the nodes about to be selected.
            BeforeSelectEventArgs args = new BeforeSelectEventArgs(SelectedNodes);
            BeforeSelect?.Invoke(this, args);
            e.Cancel = args.Cancel;
        }

        protected override void OnAfterLabelEdit(NodeLabelEditEventArgs e)
        {
            base.OnAfterLabelEdit(e);
            if (e.Label == null) return;
            ValidateLabelEditEventArgs args = new ValidateLabelEditEventArgs((UltraTreeNode)e.Node.Tag, e.Label);
            ValidateLabelEdit?.Invoke(this, args);
            e.CancelEdit = args.Cancel;
        }
    }
}

namespace Infragistics.Win.UltraWinTree
{
    /// <summary>How the nodes are shown.</summary>
    public enum NodeStyle { Default, Standard, CheckBox, CheckBoxTriState, OptionSet, Synchronized }

    /// <summary>Settings of a nodes collection; NodeStyle is kept.</summary>
    public class Override
    {
        /// <summary>
        /// A CheckBox style is only stored here, so no check boxes appear, unlike Infragistics,
        /// which draws them.
        /// </summary>
        public NodeStyle NodeStyle { get; set; }
    }
}
