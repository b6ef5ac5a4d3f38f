using System;

using PrireNor.PL.Entities.Interfaces;
using PrireNor.PL.PersistenceEngine;

using PrireNor.PL.Entities.PrireNorObjects.Entities;
using PrireNor.PL.Entities.Validations.Advise;
using PrireNor.PL.Entities.PrireNorObjects.Integration.Interfaces.Lobs.ManagerVOs;


using AttributeVO = PrireNor.PL.Entities.PrireNorObjects.Entities.Attribute;

namespace PrireNor.PL.Entities.PrireNorObjects.Integration.Interfaces.Lobs.VOs
{
    #region EntitySchemaVoWrapper  
	
    /// <summary>
    /// Ties EntitySchema to a SchemaVO and its byte[] lob. SchemaManagerVO converts between the two
    /// forms.
    /// </summary>
    public class EntitySchemaVoWrapper : ValueObjectWrapper<EntitySchema, SchemaVO, SchemaManagerVO , Byte[]>
    {
        #region Constructors
        /// <summary>
        /// Generic constructor (creates the ValueObject based on the businessEntity)
        /// </summary>
        /// <param name="bussinessEntity">Business entity where the logic will be applied</param>
        /// <param name="persistenceManager">Persistence manager (session) to use</param>
        public EntitySchemaVoWrapper(EntitySchema bussinessEntity, Byte[] formatSerialize, IPersistenceManager persistenceManager)
            : base(bussinessEntity, formatSerialize, persistenceManager)
        {

        }

        /// <summary>
        /// Generic constructor
        /// </summary>
        /// <param name="bussinessEntity">Business entity where the logic will be applied</param>
        /// <param name="valueObject">Schema object where the logic will be applied</param>
        /// <param name="persistenceManager">Persistence manager (session) to use</param>
        public EntitySchemaVoWrapper(EntitySchema bussinessEntity, SchemaVO valueObject, IPersistenceManager persistenceManager)
            : base(bussinessEntity, valueObject, persistenceManager)
        {
        }

        #endregion
    }
    #endregion
}
