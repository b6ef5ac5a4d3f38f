using PrireNor.PL.Entities.PrireNorObjects.Scopes;
using PrireNor.PL.PersistenceEngine.Attributes;

namespace PrireNor.PL.Entities.PrireNorObjects.Processes.Lobs.Collaboration.VOs.XSDTaskDefinition
{
    /// <summary>
    /// Abstract scope atribute node definition
    /// </summary>
    public class AbstractScopeAttributeNode : AbstractNode
    {         
        private ScopeItemDefinition _scopeAttributeDef;  // Scope Attribute definition
        
        /// <summary>
        /// Initializes a new instance of the <see cref="AbstractScopeAttributeNode"/> class.
        /// </summary>
        /// <param name="scopeAttributeDef">The scope attribute definition</param>
        public AbstractScopeAttributeNode(ScopeItemDefinition scopeAttributeDef)
        {
            _scopeAttributeDef = scopeAttributeDef;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AbstractScopeAttributeNode"/> class.
        /// </summary>
        /// <param name="nodeError">The node error</param>
        public AbstractScopeAttributeNode(InvalidNode nodeError) : base(nodeError)
        {}

        /// <summary>
        /// Gets or sets scope attribute def
        /// </summary>
        [ReferencingMethod(ReferencingMethodType.ById)]
        [ReferencingMethod(ReferencingMethodType.ById)]
        [ReferenceRelationUsed(false)]
        public ScopeItemDefinition ScopeAttributeDef
        {
            get { return _scopeAttributeDef; }
            set { _scopeAttributeDef = value; }
        }
    }
}
