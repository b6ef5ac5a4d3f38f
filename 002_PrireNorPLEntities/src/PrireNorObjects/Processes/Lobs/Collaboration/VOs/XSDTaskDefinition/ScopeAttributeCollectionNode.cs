using PrireNor.PL.Entities.PrireNorObjects.Scopes;
using PrireNor.PL.PersistenceEngine.Attributes;

namespace PrireNor.PL.Entities.PrireNorObjects.Processes.Lobs.Collaboration.VOs.XSDTaskDefinition
{
    /// <summary>
    /// Scope Atrribute collection node
    /// </summary>
    public class ScopeAttributeCollectionNode : AbstractScopeAttributeNode
    {     
        /// <summary>
        /// Null until it is assigned, and always null on nodes built from an InvalidNode.
        /// </summary>
        EntityNode _childNode; // Entity Node childs        

        /// <summary>
        /// Initializes a new instance of the <see cref="ScopeAttributeCollectionNode"/> class.
        /// </summary>
        /// <param name="scopeAttributeDef">The scope attribute def</param>
        public ScopeAttributeCollectionNode(ScopeItemDefinition scopeAttributeDef)
            : base(scopeAttributeDef)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ScopeAttributeCollectionNode"/> class.
        /// </summary>
        /// <param name="nodeError">The node error</param>
        public ScopeAttributeCollectionNode(InvalidNode nodeError) : base(nodeError)
        {
        }

        /// <summary>
        /// Gets or sets the child node.
        /// </summary>
        /// <value>The child node.</value>
        public EntityNode ChildNode
        {
            get { return _childNode; }
            set { _childNode = value; }
        }

    }
    
}
