using System;
using PrireNor.PL.Entities.PrireNorObjects.Entities.Constant;
using PrireNor.PL.PersistenceEngine.Attributes;

namespace PrireNor.PL.Entities.PrireNorObjects.Entities.Lobs.Entities.VOs.FactAttributeRelation
{
    /// <summary>
    /// Fact attribute vo for single multiple relation
    /// </summary>
    public class FactAttributeSingleMultipleVo : IFactAttributeVo
    {
        /// <summary>
        /// Source attribute
        /// </summary>
        [ReferencingMethod(ReferencingMethodType.ById)]
        [ReferenceRelationUsed(false)]
        private Attribute _attribute;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="attribute">Attribute</param>
        public FactAttributeSingleMultipleVo(Attribute attribute)
        {
            // The manager passes the only attribute found by name on the right entity; null is not
            // rejected here.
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
            // Persisted by surrogate key, as the field attributes declare; keep both sets of
            // attributes in step.
            get
            {
                return _attribute;
            }
            set
            {
                _attribute = value;
            }
        }
    }
}
