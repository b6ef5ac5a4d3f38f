using System.Collections.Generic;

using PrireNor.PL.PersistenceEngine;
using PrireNor.PL.Entities.Interfaces;
using PrireNor.PL.Entities.PrireNorObjects.Globalization.Lobs.LocalizationResourceDataDep.VOs;
using PrireNor.PL.Entities.Validations.Advise;

namespace PrireNor.PL.Entities.PrireNorObjects.Globalization.Lobs.LocalizationResourceDataDep.ManagerVO
{
    /// <summary>   
    /// Defines the surrogated key representation of business entity localization
    /// </summary> 
    public class LocalizationResourceDataDepSurrogatedKeyManagerVO :
        IValueObjectManager<LocalizationResourceData, LocalizationResourceDataDepSurrogatedKeyVO, string>
    {
        #region Public methods

        /// <summary>
        /// Simple deserializer
        /// </summary>
        /// <param name="businessEntity">Business entity</param>
        /// <param name="valueLob">Value LOB</param>
        /// <param name="persistenceManager">Persistence Manager</param>
        /// <param name="errorList">Advise List</param>
        /// <returns>Always null</returns>
        public LocalizationResourceDataDepSurrogatedKeyVO Deserialize(
            LocalizationResourceData businessEntity,
            string valueLob,
            IPersistenceManager persistenceManager,
            AdviseDictionary errorList)
        {
            // No value object is ever produced: every caller gets null, whatever the input, and
            // nothing is added to errorList.
            return null;
        }

        /// <summary>
        /// Serializes a localization
        /// </summary>
        /// <param name="valueObject">Localization instance</param>
        /// <returns>Always an empty string</returns>
        public string Serialize(LocalizationResourceDataDepSurrogatedKeyVO valueObject)
        {
            // Ignores valueObject completely, including when it is null, so anything stored
            // through this manager is always an empty string.
            return string.Empty;
        }
        
        #endregion
    }
}
