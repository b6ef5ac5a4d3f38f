using PrireNor.PL.Entities.PrireNorObjects.Entities;
using PrireNor.PL.PersistenceEngine.Attributes;
#region Prirenor Directives

using Fact = PrireNor.PL.Entities.PrireNorObjects.Entities.Fact;

#endregion Prirenor Directives

namespace PrireNor.PL.Entities.PrireNorObjects.Processes.Lobs.Collaboration.VOs.XSDTaskDefinition
{
    /// <summary>
    /// Fact node definition
    /// </summary>
    public class FactNode: AbstractAtributeNode
    {     
        Fact _factDef;  // Fact definition
        /// <summary>
        /// Null until it is assigned, including on nodes created through the error constructor.
        /// </summary>
        EntityNode _childNode;  // Entity node childs


        /// <summary>
        /// Initializes a new instance of the <see cref="FactNode"/> class.
        /// </summary>
        /// <param name="factDef">The fact definition</param>
        public FactNode(Fact factDef) 
        {            
            _factDef = factDef;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="FactNode"/> class.
        /// </summary>
        /// <param name="nodeError">The node error</param>
        public FactNode(InvalidNode nodeError)
            : base(nodeError)
        { }

        /// <summary>
        /// Gets or sets the fact def.
        /// </summary>
        /// <value>The fact def.</value>
        [ReferenceRelationUsed(false)]
        [ReferencingMethod(ReferencingMethodType.ById)]
        [ReferencingMethod(ReferencingMethodType.ById)]
        public Fact FactDef
        {
            get
            {
                return _factDef;
            }
            set
            {
                _factDef = value;
            }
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
