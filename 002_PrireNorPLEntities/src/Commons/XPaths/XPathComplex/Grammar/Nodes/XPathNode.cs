using 
System.Collections.Generic;
using System.Linq;


namespace PrireNor.PL.Entities.Commons.XPaths.XPathComplex.Grammar.Nodes
{
    /// <summary>
    ///   DESIGN NOTES:
    ///   Class <see cref = "XPathNode" /> represents an item list in a complex Xpath.
    /// </summary>
    /// <example>
    ///   The example shows item list in the complex Xpath wf.Case.Country.Name.
    /// </example>
    public class XPathNode : INode
    {
        #region Fields
        /// <summary>
        /// Only the parent link can change; both flags are fixed when the node is built.
        /// </summary>
        private INode _parent;
        private readonly bool _isAbsolute;
        private readonly bool _isComplex;
        #endregion

        #region Properties

        /// <summary>
        /// Gets the value of attribute IsAbsolute.
        /// </summary>
        public bool IsAbsolute
        {
            get { return _isAbsolute; }
        }

        /// <summary>
        /// Gets the value of attribute IsComplex.
        /// </summary>
        public bool IsComplex
        {
            get { return _isComplex; }
        }

        /// <summary>
        /// Gets or sets the parent node.
        /// </summary>
        /// <value>The parent node.</value>
        public INode Parent
        {
            get { return _parent; }
            set { _parent = value; }
        }

        /// <summary>
        /// Gets the node type.
        /// </summary>
        /// <value>The node type.</value>
        public virtual NodeType NodeType
        {
            // Virtual so a subclass can report another node type. GetFirstXPathNode matches on
            // this value, so a subclass that changes it is no longer found as an XPath node.
            get { return NodeType.XPath; }
        }

        /// <summary>
        /// Return the list of childs to this node.
        /// </summary>
        public List<IComplexXPathItem> Items
        {
            // Each read returns a fresh copy, so callers cannot add to or reorder the node's items
            // through this list; use AddItem instead.
            get
            {
                return new List<IComplexXPathItem>(ItemList);
            }
        }

        /// <summary>
        /// InmutableList of IComplexXPathItem (Xpath's or System Entities).
        /// </summary>
        protected readonly List<IComplexXPathItem> ItemList = new List<IComplexXPathItem>();

        ///<summary>
        /// Gets the <see cref="INode"/> Childs.
        ///</summary>
        public List<INode> Children
        {
            // This node never has child nodes; its path steps live in ItemList. Tree walkers must
            // handle this null return.
            get { return null; }
        }

        #endregion

        #region Constructors

        public XPathNode(INode parentNode, bool isAbsolute, bool isComplex)
        {
            _parent = parentNode;
            _isAbsolute = isAbsolute;
            _isComplex = isComplex;
        }
        #endregion

        #region Methods

        /// <summary>
        /// Has no effect, because child nodes are not kept; path steps are added with AddItem.
        /// </summary>
        public void AddChild(INode node)
        {
        }

        ///<summary>
        /// Removes the node from the list of childs.
        ///</summary>
        ///<param name="node">The <see cref="INode"/> to remove.</param>
        public void RemoveChild(INode node)
        {
        }

        /// <summary>
        /// Adds the item to the list of childs.
        /// </summary>
        /// <param name="xpathItem">The <see cref="IComplexXPathItem"/> to add.</param>
        public void AddItem(IComplexXPathItem xpathItem)
        {
            // Items keep the order in which they are added, which is the order of the steps in the
            // path. Duplicates and null are not rejected.
            ItemList.Add(xpathItem);
        }
        #endregion
    }
}
