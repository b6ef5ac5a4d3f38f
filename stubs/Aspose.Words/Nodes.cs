// Stand-in for Aspose.Words' document object model (Aspose.Words is not served by any registry): a
// document is a tree of paragraphs, runs, fields and tables, read from and written to the main part
// of a .docx package. Formatting, sections, headers and layout are not modelled.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Aspose.Words
{
    public enum NodeType
    {
        Any,
        Document,
        Paragraph,
        Run,
        Table,
        Row,
        Cell,
        FieldStart,
        FieldSeparator,
        FieldEnd
    }

    public abstract class Node
    {
        public abstract NodeType NodeType { get; }

        public CompositeNode ParentNode { get; internal set; }

        public Node NextSibling
        {
            get
            {
                if (ParentNode == null) return null;
                int i = ParentNode.Children.IndexOf(this);
                return i + 1 < ParentNode.Children.Count ? ParentNode.Children[i + 1] : null;
            }
        }

        public Node PreviousSibling
        {
            get
            {
                if (ParentNode == null) return null;
                int i = ParentNode.Children.IndexOf(this);
                return i > 0 ? ParentNode.Children[i - 1] : null;
            }
        }

        public Range Range { get { return new Range(this); } }

        public virtual string GetText()
        {
            return string.Empty;
        }

        public abstract Node Clone(bool isCloneChildren);

        public void Remove()
        {
            if (ParentNode != null) ParentNode.RemoveChild(this);
        }

        /// <summary>Only SaveFormat.Text is supported: the node's text.</summary>
        public string ToString(SaveFormat saveFormat)
        {
            // Aspose.Words can also export a node as HTML and other formats through this call;
            // this stub throws NotSupportedException for anything but SaveFormat.Text.
            if (saveFormat != SaveFormat.Text)
                throw new System.NotSupportedException("Aspose.Words stand-in: only SaveFormat.Text is supported for a node.");
            return GetText();
        }
    }

    public abstract class CompositeNode : Node
    {
        internal readonly List<Node> Children = new List<Node>();

        public Node FirstChild { get { return Children.FirstOrDefault(); } }

        public Node LastChild { get { return Children.LastOrDefault(); } }

        public override string GetText()
        {
            var text = new StringBuilder();
            foreach (Node child in Children) text.Append(child.GetText());
            return text.ToString();
        }

        /// <summary>
        /// Any node type is accepted under any parent here, so a Run can go straight into a Table;
        /// Aspose.Words throws ArgumentException when a child of that type is not allowed under the
        /// parent.
        /// </summary>
        public Node AppendChild(Node newChild)
        {
            Detach(newChild);
            newChild.ParentNode = this;
            Children.Add(newChild);
            return newChild;
        }

        public Node InsertBefore(Node newChild, Node refChild)
        {
            if (refChild == null) return AppendChild(newChild);
            Detach(newChild);
            newChild.ParentNode = this;
            Children.Insert(Children.IndexOf(refChild), newChild);
            return newChild;
        }

        public Node InsertAfter(Node newChild, Node refChild)
        {
            Detach(newChild);
            newChild.ParentNode = this;
            Children.Insert(refChild == null ? 0 : Children.IndexOf(refChild) + 1, newChild);
            return newChild;
        }

        public void RemoveChild(Node child)
        {
            Children.Remove(child);
            child.ParentNode = null;
        }

        /// <summary>
        /// The collection is a snapshot taken at the call, so nodes added or removed later do not
        /// show in it, unlike Aspose.Words, whose NodeCollection is live.
        /// </summary>
        public NodeCollection GetChildNodes(NodeType nodeType, bool isDeep)
        {
            var found = new List<Node>();
            Collect(this, nodeType, isDeep, found);
            return new NodeCollection(found);
        }

        /// <summary>A negative index counts from the end (-1 is the last match).</summary>
        public Node GetChild(NodeType nodeType, int index, bool isDeep)
        {
            NodeCollection nodes = GetChildNodes(nodeType, isDeep);
            if (index < 0) index += nodes.Count;
            return index >= 0 && index < nodes.Count ? nodes[index] : null;
        }

        protected T CloneChildrenInto<T>(T copy, bool isCloneChildren) where T : CompositeNode
        {
            if (isCloneChildren)
                foreach (Node child in Children) copy.AppendChild(child.Clone(true));
            return copy;
        }

        private static void Collect(CompositeNode parent, NodeType nodeType, bool isDeep, List<Node> found)
        {
            foreach (Node child in parent.Children)
            {
                if (nodeType == NodeType.Any || child.NodeType == nodeType) found.Add(child);
                if (isDeep && child is CompositeNode composite) Collect(composite, nodeType, true, found);
            }
        }

        private static void Detach(Node node)
        {
            if (node.ParentNode != null) node.ParentNode.RemoveChild(node);
        }
    }

    public class NodeCollection : IEnumerable
    {
        private readonly List<Node> _nodes;

        internal NodeCollection(List<Node> nodes)
        {
            _nodes = nodes;
        }

        public int Count { get { return _nodes.Count; } }

        public Node this[int index] { get { return _nodes[index]; } }

        /// <summary>A copy of the nodes, so nodes can be removed while it is walked.</summary>
        public Node[] ToArray()
        {
            return _nodes.ToArray();
        }

        public IEnumerator GetEnumerator()
        {
            return _nodes.GetEnumerator();
        }
    }

    public class Paragraph : CompositeNode
    {
        public override NodeType NodeType { get { return NodeType.Paragraph; } }

        /// <summary>True when the paragraph carries list numbering.</summary>
        public bool IsListItem { get; set; }

        public override string GetText()
        {
            return base.GetText() + "\r";
        }

        public override Node Clone(bool isCloneChildren)
        {
            return CloneChildrenInto(new Paragraph { IsListItem = IsListItem }, isCloneChildren);
        }
    }

    public class Run : Node
    {
        public Run()
        {
            Text = string.Empty;
        }

        public Run(string text)
        {
            Text = text ?? string.Empty;
        }

        public override NodeType NodeType { get { return NodeType.Run; } }

        public string Text { get; set; }

        public override string GetText()
        {
            return Text;
        }

        public override Node Clone(bool isCloneChildren)
        {
            return new Run(Text);
        }
    }
}
