using System.Collections.Generic;
using System.Xml;

namespace Prirenor.MD.BusinessLogic.Integration
{
    /// <summary>
    /// One node of the tree the condensers build from the parameters' stylesheets before writing
    /// the single condensed stylesheet.
    /// </summary>
    internal class XslTree
    {
        private readonly List<XslTree> _childNodes = new List<XslTree>();

        public string Name { get; set; }

        /// <summary>The select (or name/test) expression read from the source instruction.</summary>
        public string SelectValue { get; set; }

        public string NamespacePrefix { get; set; }

        public string Namespace { get; set; }

        /// <summary>Text content of a literal node.</summary>
        public string LiteralValue { get; set; }

        public string VariableName { get; set; }

        public XslWord XslWord { get; set; }

        /// <summary>Set on the node where a parameter starts; its Name is the parameter name.</summary>
        public XslTree ParamNameNode { get; set; }

        public XslTree Parent { get; private set; }

        public XslTree PreviousSibling { get; private set; }

        /// <summary>Output element generated for this node's parameter wrapper, if any.</summary>
        public XmlElement XmlElement { get; set; }

        public IList<XslTree> ChildNodes
        {
            get { return _childNodes; }
        }

        /// <summary>
        /// Appends a child, linking it to this node and to the child added before it.
        /// </summary>
        public void Add(XslTree child)
        {
            child.Parent = this;
            child.PreviousSibling = _childNodes.Count > 0 ? _childNodes[_childNodes.Count - 1] : null;
            _childNodes.Add(child);
        }
    }
}
