using PrireNor.DataServices;
using Prirenor.Injection.Attributes;
using Prirenor.MD.BusinessEntities.Multilanguage;
using Prirenor.MD.Catalog;
using Prirenor.MD.Persistence;
using Prirenor.MD.Services.Persistence.Relational;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Prirenor.MD.Services.Globalization
{
    /// <summary>
    /// Read-only source. It supports only loading all languages or one by id; the query and
    /// existence checks throw NotSupportedException.
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    internal class GlobalizationSource : RelationalSourceBase<BusinessEntities.Multilanguage.Globalization>, IGlobalizationSoruce
    {
        /// <summary>
        /// Load all Globalization
        /// </summary>
        /// <returns> List of globalization</returns>
        /// <remarks>In cast there are not items in the source, this method must return empty List in place of null</remarks>
        protected override List<BusinessEntities.Multilanguage.Globalization> OverrideLoad()
        {
            // Languages come from the relational store and are mapped to the Globalization
            // business entity.
            List<PrireNor.BusinessEntities.Globalization.LocalizationLanguage> listResult = DataContext.Globalization.GetAllLanguages();
            List<BusinessEntities.Multilanguage.Globalization> listGlobalization = new List<BusinessEntities.Multilanguage.Globalization>();
            // A null result becomes an empty list, as the remarks require.
            if (listResult != null)
                listGlobalization.AddRange(listResult.Select(GetLanguage));

            return listGlobalization;
        }

        /// <summary>
        /// Load a fragment from the source that matches the id
        /// </summary>
        /// <param name="id"></param>
        /// <returns>The object or null if it does not exists</returns>
        protected override BusinessEntities.Multilanguage.Globalization OverrideLoad(Guid id)
        {
            // An empty Guid is rejected before any lookup is made.
            if (id == Guid.Empty)
                throw new ArgumentException("id");

            PrireNor.BusinessEntities.Globalization.LocalizationLanguage xmlElement = DataContext.Globalization.GetObjectByGuid<PrireNor.BusinessEntities.Globalization.LocalizationLanguage>(id);
            if (xmlElement == null)
                return null;
            BusinessEntities.Multilanguage.Globalization globalization = GetLanguage(xmlElement);

            return globalization;
        }

        /// <summary>
        /// Query the source for elements that matches the criteria
        /// </summary>
        /// <param name="defName">Name of the property to execute the criteria over</param>
        /// <param name="oper">Criteria operation</param>
        /// <param name="value">Value to execute the operator over</param>
        /// <returns></returns>
        protected override List<BusinessEntities.Multilanguage.Globalization> OverrideQuery(string defName, Operator oper, object value)
        {
            // Querying by property is not supported by this source.
            throw new System.NotSupportedException();
        }

        /// <summary>
        /// Check if the item exists in the source by it's id
        /// </summary>
        /// <param name="id">id value</param>
        /// <returns>exists or not</returns>
        public override bool ExistsById(Guid id)
        {
            throw new System.NotSupportedException();
        }

        /// <summary>
        /// Check if the item exists in the source by it's name
        /// </summary>
        /// <param name="name">name text</param>
        /// <returns>exists or not</returns>
        public override bool ExistsByName(string name)
        {
            throw new System.NotSupportedException();
        }

        /// <summary>
        /// Check if the item exists in the source by it's name in the namespace hierarchy
        /// </summary>
        /// <param name="name">name text</param>
        /// <param name="parentId">id of the parent element in the hierarchy, to start looking into</param>
        /// <returns>exists or not</returns>
        public override bool ExistsByName(string name, Guid? parentId)
        {
            throw new System.NotSupportedException();
        }

        #region [PRIVATE METHODS]

        /// <summary>
        /// Copies the fields across one by one. State becomes the boolean active flag through
        /// Convert.ToBoolean.
        /// </summary>
        private BusinessEntities.Multilanguage.Globalization GetLanguage(PrireNor.BusinessEntities.Globalization.LocalizationLanguage oldLanguage)
        {
            return new BusinessEntities.Multilanguage.Globalization(oldLanguage.Guid, oldLanguage.CultureName, oldLanguage.CultureDisplayName, oldLanguage.Country, oldLanguage.Language, Convert.ToBoolean(oldLanguage.State));
        }

        #endregion
    }
}
