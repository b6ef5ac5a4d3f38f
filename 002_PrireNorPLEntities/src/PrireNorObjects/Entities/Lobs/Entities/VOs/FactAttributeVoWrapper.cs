#region Using

using PrireNor.PL.Entities.PrireNorObjects.Entities.Lobs.Entities.ManagerVO;
using PrireNor.PL.Entities.Interfaces;
using PrireNor.PL.PersistenceEngine;

#endregion

namespace PrireNor.PL.Entities.PrireNorObjects.Entities.Lobs.Entities.VOs
{
    /// <summary>
    /// Fact attribute VO wrapper class
    /// </summary>
    public class FactAttributeVoWrapper : ValueObjectWrapper<Fact, FactAttributeVo, FactAttributeManagerVo, int?>
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="FactAttributeVoWrapper"/> class
        /// </summary>
        public FactAttributeVoWrapper(Fact bussinessEntity, int? formatSerialize, IPersistenceManager persistenceManager)
            : base(bussinessEntity, formatSerialize, persistenceManager)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="FactAttributeVoWrapper"/> class
        /// </summary>
        public FactAttributeVoWrapper(Fact bussinessEntity, FactAttributeVo valueObject,
                                      IPersistenceManager persistenceManager)
            : base(bussinessEntity, valueObject, persistenceManager)
        {
        }

        #endregion
    }
}
