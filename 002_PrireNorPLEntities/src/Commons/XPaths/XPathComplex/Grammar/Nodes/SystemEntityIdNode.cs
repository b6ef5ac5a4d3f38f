namespace PrireNor.PL.Entities.Commons.XPaths.XPathComplex.Grammar.Nodes
{
    using System.Collections.Generic;

    /// <summary>
    /// Specialized node class for System Entities
    /// </summary>
    public class SystemEntityIdNode : INode
    {
        /// <summary>
        /// Leaf node that holds a system entity reference. The entity cannot change once the node
        /// is built.
        /// </summary>
        private INode _parent;
        private readonly ISystemEntity _systemEntity;

        /// <summary>
        /// Initializes a new instance of the <see cref="SystemEntityIdNode"/> class.
        /// </summary>
        /// <param name="parentNode">The parent node that contains this node.</param>
        /// <param name="systemEntity">The system entity that will be stored.</param>
        public SystemEntityIdNode(INode parentNode, ISystemEntity systemEntity)
        {
            // The parent is not told about this node. The caller must also call AddChild on the
            // parent for the node to appear in its children.
            this._parent = parentNode;
            this._systemEntity = systemEntity;
        }

        /// <summary>
        /// Gets the system entity
        /// </summary>
        public ISystemEntity SystemEntity
        {
            get
            {
                return this._systemEntity;
            }
        }

        /// <summary>
        /// Gets or sets the parent node
        /// </summary>
        public INode Parent
        {
            get
            {
                return this._parent;
            }
            set
            {
                this._parent = value;
            }
        }

        /// <summary>
        /// Gets the type of the node
        /// </summary>
        public NodeType NodeType
        {
            get
            {
                return NodeType.SystemEntityId;
            }
        }

        /// <summary>
        /// Gets a collection of its child nodes
        /// </summary>
        public List<INode> Children
        {
            get
            {
                // Returns null rather than an empty list, and AddChild and RemoveChild do nothing.
                return null;
            }
        }

        /// <summary>
        /// Adds a child to this node
        /// </summary>
        /// <param name="node">Child node to add</param>
        public void AddChild(INode node)
        {
        }

        /// <summary>
        /// Removes a child from this node
        /// </summary>
        /// <param name="node">Child node to remove</param>
        public void RemoveChild(INode node)
        {
        }
    }
}
