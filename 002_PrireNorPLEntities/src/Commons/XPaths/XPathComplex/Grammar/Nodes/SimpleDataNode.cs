namespace PrireNor.PL.Entities.Commons.XPaths.XPathComplex.Grammar.Nodes
{
    using System.Collections.Generic;

    /// <summary>
    /// Node containing simple data such as numbers and strings
    /// </summary>
    public class SimpleDataNode : INode
    {
        /// <summary>
        /// Leaf node. The value is kept as text, and the type says how to read it.
        /// </summary>
        private INode _parentNode;
        private readonly string _value;
        private readonly SimpleDataType _dataType;

        /// <summary>
        /// Initializes a new instance of the SimpleDataNode class.
        /// </summary>
        /// <param name="parentNode">Node that will contain this node.</param>
        /// <param name="value">String representation of the value it contains.</param>
        /// <param name="dataType">Type of the data on the first parameter.</param>
        public SimpleDataNode(INode parentNode, string value, SimpleDataType dataType)
        {
            // The parent is not told about this node. The caller must also call AddChild on the
            // parent for the node to appear in its children.
            this._parentNode = parentNode;
            this._value = value;
            this._dataType = dataType;
        }

        /// <summary>
        /// Gets the string representation of the value this node holds
        /// </summary>
        public string Value
        {
            get
            {
                return this._value;
            }
        }

        /// <summary>
        /// Gets the type of value this node holds
        /// </summary>
        public SimpleDataType Type
        {
            get
            {
                return this._dataType;
            }
        }

        /// <summary>
        /// Gets or sets the parent of the node, if applicable
        /// </summary>
        public INode Parent
        {
            get
            {
                return this._parentNode;
            }
            set
            {
                this._parentNode = value;
            }
        }

        /// <summary>
        /// Gets this instance's node type
        /// </summary>
        public NodeType NodeType
        {
            get
            {
                return NodeType.SimpleData;
            }
        }

        /// <summary>
        /// Gets a collection of its child nodes
        /// </summary>
        public List<INode> Children
        {
            get
            {
                // Returns null rather than an empty list, so callers must null-check before
                // enumerating a leaf's children.
                return null;
            }
        }

        /// <summary>
        /// Adds a child to this node
        /// </summary>
        /// <param name="node">Child node to add</param>
        /// <remarks>Method to do nothing, as this node cannot hold any child nodes.</remarks>
        public void AddChild(INode node)
        {
        }

        /// <summary>
        /// Removes a child from this node
        /// </summary>
        /// <param name="node">Child node to remove</param>
        /// <remarks>Method to do nothing, as this node cannot hold any child nodes.</remarks>
        public void RemoveChild(INode node)
        {
        }
    }
}
