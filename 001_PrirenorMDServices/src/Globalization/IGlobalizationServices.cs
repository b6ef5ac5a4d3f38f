using System.Collections.Generic;
using Prirenor.MD.BusinessEntities.Multilanguage;
using PrireNor.BusinessEntities.Globalization;

namespace Prirenor.MD.Services.Globalization
{
    /// <summary>
    /// CRUD for languages plus bulk access to localization resources and their data.
    /// </summary>
    public interface IGlobalizationServices : ICrudServices<BusinessEntities.Multilanguage.Globalization>
    {
        /// <summary>
        /// Change languaje state as active by its name. Keep the staus for the
        /// rest of languages.
        /// </summary>
        /// <param name="languageName"></param>
        void SetLanguageStateAsActive(string languageName);

        /// <summary>
        /// Added to overload old UI web services
        /// </summary>
        List<LocalizationResourceMDData> GetAllMdData();

        /// <summary>
        /// Get all localization resources extended
        /// </summary>
        List<LocalizationResource> GetAllLocalizationResourcesExtended();

        /// <summary>
        /// Get all localization resources for internal purposes
        /// </summary>
        List<LocalizationResource> GetAllLocalizationResourcesInternal();

        /// <summary>
        /// Get all localization resources data
        /// </summary>
        List<LocalizationResourceData> GetAllLocalizationResourcesData();

        /// <summary>
        /// Gets all LocalizationResourceMDData information given a list of changed resources
        /// </summary>
        /// <param name="prirenorTableIds">ids of the localization resource to update</param>
        /// <returns>the MD data of localization resources</returns>
        List<LocalizationResourceMDData> GetLocalizationResourceList(List<int> prirenorTableIds);

        /// <summary>
        /// Save language
        /// </summary>
        /// <param name="language">the language</param>
        void SaveLanguage(LocalizationLanguage language);

        /// <summary>
        /// Delete all LocalizationResource extended
        /// </summary>
        void DeleteAllLgResourceExtended();

        /// <summary>
        /// Delete all LocalizationResourceData extended
        /// </summary>
        void DeleteAllLgResourceDataExtended();

        /// <summary>
        /// Delete all LocalizationResource internal
        /// </summary>
        void DeleteAllLgResourceInternal();

        /// <summary>
        /// Delete all LocalizationResourceData internal
        /// </summary>
        void DeleteAllLgResourceDataInternal();

        /// <summary>
        /// deletes all localizationMdata excluding the given prirenor table ids
        /// </summary>
        /// <param name="prirenorTableIds">prirenor table ids to be excluded</param>
        void DeleteMDDataExcludingPrirenorTables(List<int> prirenorTableIds);

        /// <summary>
        /// Gets all ids of LocalizationResourcesMDData, for an optional PrirenorTableId
        /// </summary>
        /// <param name="prirenorTableIds">Optional PrirenorTableId</param>
        /// <returns>List of ids</returns>
        List<int> GetMDDataIds(List<int> prirenorTableIds);
    }
}
