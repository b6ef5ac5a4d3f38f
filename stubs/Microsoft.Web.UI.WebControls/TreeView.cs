// Stand-in for the Internet Explorer WebControls tree view (assembly Microsoft.Web.UI.WebControls, not served by any
// registry). Only what the portal's CTreeDropDown (042) calls: a tree of nodes with an id and a text, kept in view
// state, rendered as nested lists whose links post the node's index back (whatever AutoPostBack says; the original
// could also keep a selection on the client until the next post); a new selection raises SelectedIndexChange.
// Node indexes are the dotted child positions from the root ("0", "0.2", "0.2.1"), as in the original control.
using System;
using System.Collections;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Microsoft.Web.UI.WebControls
{
    public delegate void SelectEventHandler(object sender, TreeViewSelectEventArgs e);

    public class TreeViewSelectEventArgs : EventArgs
    {
        public TreeViewSelectEventArgs(string oldNode, string newNode)
        {
            OldNode = oldNode;
            NewNode = newNode;
        }

        public string OldNode { get; private set; }

        public string NewNode { get; private set; }
    }

    /// <summary>A node of the tree: its id and parent (the tree for a root node, else the parent node).</summary>
    public abstract class BaseChildNode
    {
        public string ID { get; set; }

        public object Parent { get; internal set; }
    }

    public class TreeNode : BaseChildNode
    {
        public TreeNode()
        {
            Nodes = new TreeNodeCollection(this);
        }

        public string Text { get; set; }

        public bool Expanded { get; set; }

        public TreeNodeCollection Nodes { get; private set; }

        /// <summary>The dotted child positions from the root, e.g. "0.2.1".</summary>
        public string GetNodeIndex()
        {
            TreeNodeCollection siblings = Parent is TreeNode parentNode ? parentNode.Nodes : (Parent as TreeView)?.Nodes;
            string own = siblings == null ? "0" : siblings.IndexOf(this).ToString();
            return Parent is TreeNode parent ? parent.GetNodeIndex() + "." + own : own;
        }
    }

    public class TreeNodeCollection : IEnumerable
    {
        private readonly ArrayList nodes = new ArrayList();
        private readonly object owner;

        internal TreeNodeCollection(object owner)
        {
            this.owner = owner;
        }

        public int Count => nodes.Count;

        public TreeNode this[int index] => (TreeNode)nodes[index];

        public void Add(TreeNode node)
        {
            node.Parent = owner;
            nodes.Add(node);
        }

        public void Clear() => nodes.Clear();

        public int IndexOf(TreeNode node) => nodes.IndexOf(node);

        public IEnumerator GetEnumerator() => nodes.GetEnumerator();
    }

    public class TreeView : WebControl, IPostBackEventHandler
    {
        private string selectedNodeIndex = "0";

        public TreeView()
        {
            Nodes = new TreeNodeCollection(this);
        }

        public TreeNodeCollection Nodes { get; private set; }

        public bool AutoPostBack { get; set; }

        public string SelectedNodeIndex
        {
            get { return selectedNodeIndex; }
            set { selectedNodeIndex = value; }
        }

        public event SelectEventHandler SelectedIndexChange;

        /// <summary>The node at a dotted index, or null when there is none.</summary>
        public TreeNode GetNodeFromIndex(string index)
        {
            if (string.IsNullOrEmpty(index)) return null;
            TreeNodeCollection level = Nodes;
            TreeNode node = null;
            foreach (string part in index.Split('.'))
            {
                int position;
                if (level == null || !int.TryParse(part, out position) || position < 0 || position >= level.Count) return null;
                node = level[position];
                level = node.Nodes;
            }
            return node;
        }

        protected virtual void OnSelectedIndexChange(TreeViewSelectEventArgs e)
        {
            SelectedIndexChange?.Invoke(this, e);
        }

        public void RaisePostBackEvent(string eventArgument)
        {
            string old = selectedNodeIndex;
            if (eventArgument == old || GetNodeFromIndex(eventArgument) == null) return;
            selectedNodeIndex = eventArgument;
            OnSelectedIndexChange(new TreeViewSelectEventArgs(old, eventArgument));
        }

        protected override object SaveViewState()
        {
            return new Pair(base.SaveViewState(), new Pair(selectedNodeIndex, Save(Nodes)));
        }

        protected override void LoadViewState(object savedState)
        {
            Pair all = savedState as Pair;
            if (all == null) { base.LoadViewState(savedState); return; }
            base.LoadViewState(all.First);
            Pair own = (Pair)all.Second;
            selectedNodeIndex = (string)own.First;
            Nodes.Clear();
            Load(Nodes, (ArrayList)own.Second);
        }

        private static ArrayList Save(TreeNodeCollection nodes)
        {
            ArrayList list = new ArrayList();
            foreach (TreeNode node in nodes)
                list.Add(new object[] { node.ID, node.Text, node.Expanded, Save(node.Nodes) });
            return list;
        }

        private static void Load(TreeNodeCollection nodes, ArrayList list)
        {
            foreach (object[] item in list)
            {
                TreeNode node = new TreeNode { ID = (string)item[0], Text = (string)item[1], Expanded = (bool)item[2] };
                nodes.Add(node);
                Load(node.Nodes, (ArrayList)item[3]);
            }
        }

        protected override HtmlTextWriterTag TagKey => HtmlTextWriterTag.Div;

        protected override void RenderContents(HtmlTextWriter writer)
        {
            RenderLevel(writer, Nodes);
        }

        private void RenderLevel(HtmlTextWriter writer, TreeNodeCollection nodes)
        {
            if (nodes.Count == 0) return;
            writer.RenderBeginTag(HtmlTextWriterTag.Ul);
            foreach (TreeNode node in nodes)
            {
                string index = node.GetNodeIndex();
                writer.RenderBeginTag(HtmlTextWriterTag.Li);
                string href = Page != null
                    ? Page.ClientScript.GetPostBackClientHyperlink(this, index)
                    : "#";
                writer.AddAttribute(HtmlTextWriterAttribute.Href, href);
                if (index == selectedNodeIndex) writer.AddAttribute(HtmlTextWriterAttribute.Class, "selected");
                writer.RenderBeginTag(HtmlTextWriterTag.A);
                // The node text is written as given: the callers put markup such as &nbsp; in it.
                writer.Write(node.Text);
                writer.RenderEndTag();
                // Every level is written out (the original expanded and collapsed nodes on the client).
                RenderLevel(writer, node.Nodes);
                writer.RenderEndTag();
            }
            writer.RenderEndTag();
        }
    }
}
