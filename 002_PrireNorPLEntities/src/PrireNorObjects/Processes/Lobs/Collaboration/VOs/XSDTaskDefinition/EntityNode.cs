using System.Collections.Generic;
using PrireNor.PL.Entities.PrireNorObjects.Entities;
using PrireNor.PL.PersistenceEngine.Attributes;

namespace PrireNor.PL.Entities.PrireNorObjects.Processes.Lobs.Collaboration.VOs.XSDTaskDefinition
{
    /// <summary>
    /// Entity node definition
    /// </summary>
    public class EntityNode : AbstractNode , ISequenceNode
    {        
        private Entity _entityDef;  // Entity Definition        
        /// <summary>
        /// Stays null until the first AddAbstractAttributeNode call, so a node with no children
        /// reports null here.
        /// </summary>
        List<AbstractAtributeNode> _childNodes;
      
        /// <summary>
        /// Initializes a new instance of the <see cref="EntityNode"/> class.
        /// </summary>
        /// <param name="entityDef">The entity definition</param>
        public EntityNode(Entity entityDef)
        {            
            _entityDef = entityDef;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="EntityNode"/> class.
        /// </summary>
        /// <param name="nodeError">The node error</param>
        public EntityNode(InvalidNode nodeError)
            : base(nodeError) 
        { }

        /// <summary>
        /// Gets or sets the entity def.
        /// </summary>
        /// <value>The entity def.</value>
        [ReferencingMethod(ReferencingMethodType.ById)]
        [ReferenceRelationUsed(false)]
        [ReferencingMethod(ReferencingMethodType.ById)]
        public Entity EntityDef
        {
            get
            {
                return _entityDef;
            }
            set
            {
                _entityDef = value;
            }
        }

        /// <summary>
        /// Gets the child nodes
        /// </summary>
        public List<AbstractAtributeNode> ChildNodes
        {
            get { return _childNodes; }
        }

        /// <summary>
        /// Adds the abstract attribute node
        /// </summary>
        /// <param name="attributeNode">The attribute node</param>
        public void AddAbstractAttributeNode(AbstractAtributeNode attributeNode)
        {
            if (null == _childNodes)
            {
                _childNodes = new List<AbstractAtributeNode>();
            }
            _childNodes.Add(attributeNode);
        }
    }
}
