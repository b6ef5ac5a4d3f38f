using System.Xml.Schema;
using PrireNor.PL.Entities.PrireNorObjects.Entities;
using PrireNor.PL.Entities.PrireNorObjects.Processes.Lobs.Collaboration.VOs.XSDDefinition;
using PrireNor.PL.Entities.PrireNorObjects.Processes.Lobs.Collaboration.VOs.XSDTaskDefinition;
using PrireNor.PL.PersistenceEngine.Attributes;

namespace PrireNor.PL.Entities.PrireNorObjects.Processes.Lobs.Collaboration.VOs.XSDDefinition
{
    /// <summary>
    /// Entity representation
    /// </summary>
    public class EntityElement : SimpleNode
    {
        Entities.Entity _entityDef;

        /// <summary>
        /// Gets or sets Entity Definition
        /// </summary>
        [ReferencingMethod(ReferencingMethodType.ById)]       
        [ReferenceRelationUsed(false)]
        [ReferencingMethod(ReferencingMethodType.ById)]
        public Entities.Entity EntityDef
        {
            get { return _entityDef; }
            set { _entityDef = value; }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="EntityElement"/> class.
        /// </summary>
        /// <param name="entityDef">The entity definition</param>
        public EntityElement (Entities.Entity entityDef)
        {
            _entityDef = entityDef;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="EntityElement"/> class.
        /// </summary>
        /// <param name="nodeError">The node error</param>
        public EntityElement (InvalidNode nodeError)
            : base(nodeError)
        {
        }
    }
}
