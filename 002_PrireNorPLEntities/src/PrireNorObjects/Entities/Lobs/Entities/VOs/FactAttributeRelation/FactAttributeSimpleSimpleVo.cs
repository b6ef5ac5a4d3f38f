using System;
using PrireNor.PL.Entities.PrireNorObjects.Entities.Constant;
using PrireNor.PL.PersistenceEngine.Attributes;

namespace PrireNor.PL.Entities.PrireNorObjects.Entities.Lobs.Entities.VOs.FactAttributeRelation
{
    /// <summary>
    /// Fact attribute vo for single single relation
    /// </summary>
    public class FactAttributeSimpleSimpleVo : IFactAttributeVo
    {
        /// <summary>
        /// Left attribute, aka attribute of the "source" entity
        /// </summary>
        [ReferencingMethod(ReferencingMethodType.ById)]
        [ReferenceRelationUsed(false)]
        private Attribute _leftAttribute;

        /// <summary>
        /// Right attribute, aka attribute of the "target" entity
        /// </summary>
        [ReferencingMethod(ReferencingMethodType.ById)]
        [ReferenceRelationUsed(false)]
        private Attribute _rightAttribute;

        /// <summary>
        /// Arguments are stored as given; the manager passes only non-null attributes, but this
        /// constructor does not check.
        /// </summary>
        public FactAttributeSimpleSimpleVo(Attribute leftAttribute,
            Attribute rightAttribute)
        {
            _leftAttribute = leftAttribute;
            _rightAttribute = rightAttribute;
        }

        /// <summary>
        /// The attributes make the persistence layer store this reference by the attribute's
        /// surrogate key, matching the field attributes; they should change together.
        /// </summary>
        [ReferencingMethod(ReferencingMethodType.ById)]
        [ReferenceRelationUsed(false)]
        public Attribute LeftAttribute
        {
            get
            {
                return _leftAttribute;
            }
        }

        /// <summary>
        /// Same referencing rules as LeftAttribute; the pair has no setters, so it is fixed after
        /// construction.
        /// </summary>
        [ReferencingMethod(ReferencingMethodType.ById)]
        [ReferenceRelationUsed(false)]
        public Attribute RightAttribute
        {
            get
            {
                return _rightAttribute;
            }
        }
    }
}
