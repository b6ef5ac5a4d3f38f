/*
 * Exposes language and localization-resource operations by forwarding each call to the
 * globalization data access of a single custom data context. The context is created in the
 * constructor from the given configuration. The class is registered as a singleton, so all callers
 * share that context. Catalog services go only to the base class.
 */
using System.Collections.Generic;
using Prirenor.Injection.Attributes;
using Prirenor.MD.BusinessEntities.Multilanguage;
using Prirenor.MD.Catalog;
using Prirenor.MD.Services.Globalization;
using Vision.DA;
using PrireNor.DataServices;
using PrireNor.BusinessEntities.Globalization;

namespace Prirenor.MD.Services.Globalization
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    public class GlobalizationServices : ServiceBase<BusinessEntities.Multilanguage.Globalization>, IGlobalizationServices
    {
        #region Fields

        /// <summary>
        /// Built once per instance and never replaced; every method reaches the data layer through
        /// its Globalization member.
        /// </summary>
        private CustomDataContext _customDataContext;

        #endregion

        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        public GlobalizationServices(ICatalogServices catalogServices, CConfiguration cConfiguration) : base(catalogServices)
        {
            _customDataContext = new CustomDataContext(cConfiguration);
        }

        #endregion
        /// <summary>
        /// Passes the language name through unchanged; no check of the name is made here.
        /// </summary>
        public void SetLanguageStateAsActive(string  languageName)
        {
            _customDataContext.Globalization.SetLanguageStateAsActive(languageName);
        }

        public List<LocalizationResourceMDData> GetAllMdData()
        {
            return _customDataContext.Globalization.GetAllMDData();
        }

        /// <summary>
        /// The table IDs are handed unchanged to the data-layer delete of the same name.
        /// </summary>
        public void DeleteMDDataExcludingPrirenorTables(List<int> prirenorTableIds)
        {
            _customDataContext.Globalization.DeleteMDDataExcludingPrirenorTables(prirenorTableIds);
        }

        /// <summary>
        /// Returns the integer IDs that the data layer's GetMDData yields for the given table IDs;
        /// the method name differs from the call it forwards to.
        /// </summary>
        public List<int> GetMDDataIds(List<int> prirenorTableIds)
        {
            return _customDataContext.Globalization.GetMDData(prirenorTableIds);
        }

        public List<PrireNor.BusinessEntities.Globalization.LocalizationResourceMDData> GetLocalizationResourceList(List<int> prirenorTableIds)
        {
            return _customDataContext.Globalization.GetLocalizationResourceList(prirenorTableIds);
        }

        public List<PrireNor.BusinessEntities.Globalization.LocalizationResource> GetAllLocalizationResourcesExtended()
        {
            return _customDataContext.Globalization.GetAllLocalizationResourcesExtended();
        }

        public List<PrireNor.BusinessEntities.Globalization.LocalizationResource> GetAllLocalizationResourcesInternal()
        {
            return _customDataContext.Globalization.GetAllLocalizationResourcesInternal();
        }

        public List<PrireNor.BusinessEntities.Globalization.LocalizationResourceData> GetAllLocalizationResourcesData()
        {
            return _customDataContext.Globalization.GetAllLocalizationResourcesData();
        }

        /// <summary>
        /// The four delete methods each forward to a data-layer delete for extended or internal
        /// resources or their data. This class imposes no order among them.
        /// </summary>
        public void DeleteAllLgResourceExtended()
        {
            _customDataContext.Globalization.DeleteAllLgResourcesExtended();
        }

        public void DeleteAllLgResourceDataExtended()
        {
            _customDataContext.Globalization.DeleteAllLgResourcesDataExtended();
        }

        public void DeleteAllLgResourceInternal()
        {
            _customDataContext.Globalization.DeleteAllLgResourcesInternal();
        }

        public void DeleteAllLgResourceDataInternal()
        {
            _customDataContext.Globalization.DeleteAllLgResourcesDataInternal();
        }


        /// <summary>
        /// The LocalizationLanguage object is passed to the data layer as received.
        /// </summary>
        public void SaveLanguage(LocalizationLanguage relationalLanguage)
        {
            _customDataContext.Globalization.SaveLanguage(relationalLanguage);
        }


    }
}
