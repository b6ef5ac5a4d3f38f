namespace PrireNor.PL.Entities.Commons.XPaths.XPathComplex.Grammar.Nodes
{
    using System.Collections.Generic;

    /// <summary>
    /// Specialized class containing the first node in the tree.
    /// </summary>
    public class MainTreeNode : INode
    {
        /// <summary>
        /// Duplicate children are never stored. AddChild checks membership before adding.
        /// </summary>
        private readonly List<INode> _children = new List<INode>();

        /// <summary>
        /// Initializes a new instance of the <see cref="MainTreeNode"/> class.
        /// </summary>
        public MainTreeNode()
        {
        }

        /// <summary>
        /// Gets the parent of the node, if applicable
        /// </summary>
        public INode Parent
        {
            get
            {
                // The root always reports no parent, and assigning one has no effect.
                return null;
            }
            set
            {
            }
        }

        /// <summary>
        /// Gets this instance's node type
        /// </summary>
        public NodeType NodeType
        {
            get
            {
                return NodeType.Main;
            }
        }

        /// <summary>
        /// Gets a collection of its child nodes
        /// </summary>
        public List<INode> Children
        {
            get
            {
                // Returns a copy of the list, so callers must use AddChild and RemoveChild to
                // change the tree.
                return new List<INode>(this._children);
            }
        }

        /// <summary>
        /// Adds a child to this node
        /// </summary>
        /// <param name="node">Child node to add</param>
        public void AddChild(INode node)
        {
            // A node that is already a child is not added twice, but its parent is still set to
            // this root.
            if (!this._children.Contains(node))
            {
                this._children.Add(node);
            }

            node.Parent = this;
        }

        /// <summary>
        /// Removes a child from this node
        /// </summary>
        /// <param name="node">Child node to remove</param>
        public void RemoveChild(INode node)
        {
            this._children.Remove(node);
            // The parent is cleared even when the node was not a child of this root.
            node.Parent = null;
        }
    }
}
