#region Using

using System;
using PrireNor.PL.Entities.PrireNorObjects.Entities.Lobs.Entities.ManagerVO;
using PrireNor.PL.Entities.Interfaces;
using PrireNor.PL.PersistenceEngine;

#endregion

namespace PrireNor.PL.Entities.PrireNorObjects.Entities.Lobs.Entities.VOs
{
    /// <summary>
    /// Entity attribute VO wrapper class
    /// </summary>
    public class EntityAttributeVoWrapper :
        ValueObjectWrapper<Entity, EntityAttributeVo, EntityAttributeManagerVo, String>
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="EntityAttributeVoWrapper"/> class
        /// </summary>
        public EntityAttributeVoWrapper(Entity bussinessEntity, String formatSerialize,
                                        IPersistenceManager persistenceManager)
            : base(bussinessEntity, formatSerialize, persistenceManager)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="EntityAttributeVoWrapper"/> class
        /// </summary>
        public EntityAttributeVoWrapper(Entity bussinessEntity, EntityAttributeVo valueObject,
                                        IPersistenceManager persistenceManager)
            : base(bussinessEntity, valueObject, persistenceManager)
        {
        }

        #endregion
    }
}
