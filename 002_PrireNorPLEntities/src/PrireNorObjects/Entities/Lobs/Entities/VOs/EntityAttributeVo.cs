using System;
using PrireNor.PL.Entities.Interfaces;
using PrireNor.PL.PersistenceEngine.Attributes;

namespace PrireNor.PL.Entities.PrireNorObjects.Entities.Lobs.Entities.VOs
{
    /// <summary>
    /// Entity attribute VO class
    /// </summary>
    public class EntityAttributeVo : IValueObject
    {
        /// <summary>
        /// The attribute
        /// </summary>
        private Attribute _attribute;

        /// <summary>
        /// Initializes a new instance of the <see cref="EntityAttributeVo"/> class
        /// </summary>
        public EntityAttributeVo(Attribute attribute)
        {
            // May hold any attribute, including null; the manager builds it only from a single
            // query match.
            _attribute = attribute;
        }


        /// <summary>
        /// Gets or sets the attribute
        /// </summary>
        /// <value>The attribute</value>
        [ReferenceRelationUsed(false)]
        [ReferencingMethod(ReferencingMethodType.ById)]
        public Attribute Attribute
        {
            get
            {
                return _attribute;
            }
            // Replacing the attribute changes what Serialize writes, since that reads
            // Attribute.Name; a null here makes Serialize throw.
            set
            {
                _attribute = value;
            }
        }
    }
}
