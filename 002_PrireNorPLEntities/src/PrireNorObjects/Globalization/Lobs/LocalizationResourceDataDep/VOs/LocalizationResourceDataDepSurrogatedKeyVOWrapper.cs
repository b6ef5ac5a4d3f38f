namespace PrireNor.PL.Entities.PrireNorObjects.Globalization.Lobs.LocalizationResourceDataDep.VOs
{
    using System;
    using System.Diagnostics.CodeAnalysis;

    using PrireNor.PL.PersistenceEngine;
    using PrireNor.PL.Entities.Interfaces;
    using PrireNor.PL.PersistenceEngine.Attributes;
    using PrireNor.PL.Entities.Validations;
    using PrireNor.PL.Entities.Validations.Advise;
    using PrireNor.PL.Entities.PrireNorObjects.Globalization.Lobs.LocalizationResourceDataDep.ManagerVO;


    /// <summary>
    /// Value Object Business Entity : LocalizationResourceDataDepSurrogatedKeyVOWrapper
    /// </summary>
    internal class LocalizationResourceDataDepSurrogatedKeyVOWrapper :
        ValueObjectWrapper<LocalizationResourceData, LocalizationResourceDataDepSurrogatedKeyVO,
                            LocalizationResourceDataDepSurrogatedKeyManagerVO, string>
    {
        #region Builders

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="bussinessEntity">Entity to be wrapped</param>
        /// <param name="serializeFormat">serialize format using serialize format or override</param>
        /// <param name="persistenceManager">Persistence manager</param>
        public LocalizationResourceDataDepSurrogatedKeyVOWrapper(LocalizationResourceData bussinessEntity,
            string serializeFormat, IPersistenceManager persistenceManager) :
            base(bussinessEntity, serializeFormat, persistenceManager)
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="bussinessEntity">Entity to be wrapped</param>
        /// <param name="valueObject">Value object to overwrite</param>
        /// <param name="persistenceManager">Persistence manager</param>
        public LocalizationResourceDataDepSurrogatedKeyVOWrapper(LocalizationResourceData bussinessEntity, 
            LocalizationResourceDataDepSurrogatedKeyVO valueObject, IPersistenceManager persistenceManager) :
            base(bussinessEntity, valueObject, persistenceManager)
        {
        }

        #endregion
    }
}
