using PrireNor.PL.Entities.PrireNorObjects.Entities.Constant;
using PrireNor.PL.Entities.PrireNorObjects.Entities.Lobs.Entities.VOs.FactAttributeRelation;
using PrireNor.PL.Entities.Interfaces;

namespace PrireNor.PL.Entities.PrireNorObjects.Entities.Lobs.Entities.VOs
{
    /// <summary>
    /// Fact attribute VO
    /// </summary>
    public class FactAttributeVo : IValueObject, IFactAttributeVo
    {
        /// <summary>
        /// The relation type between the entities involved in the fact
        /// </summary>
        private FactRelationType _idFactRelationType;

        /// <summary>
        /// The necessary attribute mappings for the fact
        /// </summary>
        private IFactAttributeVo _factAttribute;

        /// <summary>
        /// Initializes a new instance of the <see cref="FactAttributeVo"/> class
        /// </summary>
        public FactAttributeVo(FactRelationType factRelationType, IFactAttributeVo factAttribute)
        {
            // Nothing ties the two arguments together; the manager pairs each relation type with
            // its matching inner VO, and a null inner value means lookup failed.
            _idFactRelationType = factRelationType;
            _factAttribute = factAttribute;
        }

        /// <summary>
        /// Gets or sets the type of the fact relation
        /// </summary>
        /// <value>The type of the fact relation</value>
        public FactRelationType FactRelationType
        {
            get
            {
                return _idFactRelationType;
            }
            // Serialize stores only this type's Id, so changing it without replacing FactAttribute
            // leaves a mismatched inner VO that is not saved.
            set
            {
                _idFactRelationType = value;
            }
        }

        /// <summary>
        /// Gets or sets the fact attribute
        /// </summary>
        /// <value>The fact attribute</value>
        public IFactAttributeVo FactAttribute
        {
            get
            {
                return _factAttribute;
            }
            // The inner value is not persisted through the relation type number; it is rebuilt
            // from queries on every deserialize.
            set
            {
                _factAttribute = value;
            }
        }
    }
}
