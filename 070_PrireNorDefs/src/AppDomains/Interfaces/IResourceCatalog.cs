using System;
using System.Collections;
using System.Data;
using System.Collections.ObjectModel;
using PrireNor.Defs;
using System.Collections.Generic;
using Prirenor.Interfaces.Multilanguage;
using Prirenor.Interfaces.Multilanguage.Model;
using Prirenor.UtilCommon.JSON;
using Newtonsoft.Json.Linq;
using System.Linq;
using System.Globalization;

namespace PrireNor.Defs.AppDomains.Interfaces {
    /// <summary>
    /// Interface to define all resource handling
    /// </summary>
    public interface IResourceCatalog
    {


        #region Old Interface text implementation

        /// <summary>
        /// Resets all personalization
        /// </summary>
        bool ResetPersonalization();

        /// <summary>
        /// Release all resources from memory.
        /// </summary>
        void ReleaseResources();

        /// <summary>
        /// Preloads all resource collections in memory
        /// </summary>
        void PreloadAllResources();

        /// <summary>
        /// Reads all resources that belongs to a parent object.
        /// </summary>
        /// <param name="parentObject">Parent Object properties usings Prirenor Context.</param>
        void LoadSpecificResources(Guid parentObject);

        /// <summary>Returns a list with the languages.
        /// </summary>
        List<Prirenor.Interfaces.Multilanguage.Language> GetLanguages();

        /// <summary>
        /// Saves the collection of languages.
        /// </summary>
        /// <param name="languages">JSON Object</param>
        bool SaveLanguages(JSONObject languages);

        /// <summary>
        /// Returns the value 
        /// </summary>
        /// <param name="languageName">target language</param>
        /// <param name="key">text key</param>
        /// <param name="defaultValue">Initial default value</param>
        string GetResource(string languageName, string key, string defaultValue);


        /// <summary>
        /// Returns the value 
        /// </summary>
        /// <param name="key">text key</param>
        /// <param name="culture">culture to be apply</param>
        /// <param name="defaultValue">Initial default value</param>
        string GetResource(string key, CultureInfo culture, string defaultValue);

        /// <summary>
        /// Returns the value of the requested resource for the specified language
        /// </summary>
        /// <param name="languageName">target language</param>
        /// <param name="key">text key</param>
        string GetResource(string languageName, string key);

        /// <summary>
        /// returns the value of the requested resource
        /// </summary>
        /// <param name="key">Text Key</param>
        string GetResource(string key);

        /// <summary>
        /// Returns the value of the resource or empty if it doesn't exist
        /// </summary>
        /// <param name="key">Text Key</param>
        string GetResourceOrEmpty(string key);

        /// <summary>
        /// Returns the value of the resource or empty if it doesn't exist
        /// </summary>
        /// <param name="key">Text Key</param>
        /// <param name="culture">Locale to returns the value</param>
        string GetFormResourceOrDefault(string key, CultureInfo culture = null, string defaultValue = "");

        /// <summary>
        /// Returns the value of the resource or default value
        /// </summary>
        /// <param name="key">Text Key</param>
        /// <param name="default">Default Value</param>
        string GetResourceOrDefault(string key, string @default);

        /// <summary>
        /// Returns a Readonly Dictionary of all reosures associated with a key
        /// </summary>
        /// <param name="key">key to find</param>
        /// <param name="default">default value</param>
        /// <returns>A readonly dictionary with the values for the key and its properties.</returns>
        IReadOnlyDictionary<string, string> GetAllResources(string key, string @default);

        /// <summary>
        /// Returns a collection with all the resources loaded for a specific language.
        /// </summary>
        /// <param name="languageName">target language</param>
        ReadOnlyCollection<Resource> GetResources(string languageName);

        /// <summary>
        /// Gets the list of resources by programming languages.
        /// </summary>
        /// <param name="languageName">target language</param>
        JObject GetClientResources(string languageName, IEnumerable<string> categories = null);

        /// <summary>
        /// Saves a list with the resources from excel to database
        /// </summary>
        /// <param name="resourcesByCategory">table with the resources from excel file</param>
        /// <param name="languageName">language name in which resources will saved</param>
        Tuple<bool, int> SaveExcelResources(Dictionary<string, List<Resource>> resourcesByCategory, string languageName);

        /// <summary>
        /// Gets the localization string that defines the cuurrent entity
        /// </summary>
        /// <param name="mdType">Metadata type</param>
        /// <param name="fieldname">Field name</param>
        /// <param name="idField">Field ID</param>
        /// <param name="sDefaultValue">If nothing is found in resource file, uses this parameter</param>
        [Obsolete("Do not use this method for entity label retrieval. Use GetStringMetadata by using entity guid.")]
        string GetStringMetadata(eMetadataType mdType, string fieldname, long idField, string sDefaultValue);

        /// <summary>
        /// Gets the localization string that defines the cuurrent entity
        /// </summary>
        /// <param name="idAttrib">Attribute ID</param>
        /// <param name="idField">Field ID</param>
        /// <param name="sDefaultValue">If nothing is found in resource file, uses this parameter</param>
        [Obsolete("Do not use this method for entity label retrieval. Use GetStringMetadata by using entity attribute guid.")]
        string GetStringEntity(int idAttrib, object idField, string sDefaultValue);

        /// <summary>
        /// Localize all columns in a DataTable for a specific metadata GUID
        /// </summary>
        /// <param name="dtNeutralTable">DataTable returned directly from database without any localization information</param>
        /// <param name="eMDType">Metadata type for all columns that are going to be localized</param>
        /// <param name="alLocalizedColumns">List of column names that are subject to localization</param>
        /// <param name="sColumnIdName">Name of the column that has the metadata GUID in the following format xxxxxxxx-xxxx-xxxx-xxxx-xxxxxxxxxxxx</param>
        /// <param name="bCopyDataTable">Copy datatable content if true, otherwise just modifies the input data table</param>
        [Obsolete]
        DataTable LocalizeDataTable(DataTable dtNeutralTable, eMetadataType eMDType, ArrayList alLocalizedColumns, string sColumnIdName, bool bCopyDataTable = true);
        /// <summary>
        /// Localize only one column in a DataTable for a specific metadata GUID
        /// </summary>
        /// <param name="dtNeutralTable">DataTable returned directly from database without any localization information</param>
        /// <param name="eMDType">Metadata type for column that is going to be localized</param>
        /// <param name="sMetaDataColumnName">Column that has the GUIDs for the elements that are subject to localization</param>
        /// <param name="sColumnIdName">Id Column name that has the element's ID</param>
        /// <param name="sColumnName">Column name that is subject to localization</param>
        /// <param name="bCopyDataTable">Copy datatable content if true, otherwise just modifies the input data table</param>
        [Obsolete]
        DataTable LocalizeDataTableColumn(DataTable dtNeutralTable, eMetadataType eMDType, string sMetaDataColumnName, string sColumnIdName, string sColumnName, bool bCopyDataTable = true);

        /// <summary>
        /// Localize all columns in a DataTable for a specific entity GUID. This is for entity data only use Localize DataTable based on metadata guid.
        /// </summary>
        /// <param name="dtNeutralTable">DataTable returned directly from database without any localization information</param>
        /// <param name="htLocalizedColumns">List of column names that are subject to localization as the key and the guid of the entity attribute in the key, the pair defines the entity localized</param>
        /// <param name="sColumnIdName">Name of the column that has the metadata GUID in the following format xxxxxxxx-xxxx-xxxx-xxxx-xxxxxxxxxxxx</param>
        /// <param name="bCopyDataTable">Copy datatable content if true, otherwise just modifies the input data table</param>
        [Obsolete]
        DataTable LocalizeEntityDataTable(DataTable dtNeutralTable, Hashtable htLocalizedColumns, string sColumnIdName, bool bCopyDataTable);

        #endregion

        #region Metadata Localization (proposed)



        /// <summary>
        /// Returns a localized string based on a Metadata GUID
        /// </summary>
        /// <param name="guid">GUID of the metadata element</param>
        /// <param name="property">Property Name to localize (description, internatlName)</param>
        /// <param name="defaultValue">If nothing is found in resource file, uses this parameter</param>
        string GetStringMetadata(Guid guid, string property, string defaultValue);

        /// <summary>
        /// Returns a localized string based on a Metadata GUID and the desired culture
        /// </summary>
        /// <param name="guid">GUID of the metadata element</param>
        /// <param name="property">Property Name to localize (description, internatlName)</param>
        /// <param name="culture">desired culture</param>
        /// <param name="defaultValue">If nothing is found in resource file, uses this parameter</param>
        string GetStringMetadata(Guid guid, string property, CultureInfo culture, string defaultValue);

        /// <summary>
        /// Localize all columns in a DataTable for a specific metadata GUID
        /// </summary>
        /// <param name="dtNeutralTable">DataTable returned directly from database without any localization information</param>
        /// <param name="guidColumn">Porperty name in the data table that contains the guid to localize</param>
        /// <param name="alLocalizedColumns">Property name to localize in the data table</param>
        /// <param name="property">Property to replace in the resource collection</param>
        /// <param name="bCopyDataTable">Copy datatable content if true, otherwise just modifies the input data table</param>
        DataTable LocalizeDataTable(System.Data.DataTable dtNeutralTable, string guidColumn, ArrayList alLocalizedColumns, string property, bool bCopyDataTable);

        /// <summary>
        /// Localize just one column in a DataTable for a specific metadata GUID
        /// </summary>
        /// <param name="dtNeutralTable">DataTable returned directly from database without any localization information</param>
        /// <param name="guidColumn">Porperty name in the data table that contains the guid to localize</param>
        /// <param name="property">Property to replace in the resource collection</param>
        /// <param name="sColumnName">Property name to localize in the data table</param>
        /// <param name="bCopyDataTable">Copy datatable content if true, otherwise just modifies the input data table</param>
        DataTable LocalizeDataTableColumn(DataTable dtNeutralTable, string guidColumn, string property, string sColumnName, bool bCopyDataTable);

        

        /// <summary>
        /// Localize all columns in a DataTable for a specific metadata GUID
        /// </summary>
        /// <param name="dtNeutralTable">DataTable returned directly from database without any localization information</param>
        /// <param name="guidColumn">Porperty name in the data table that contains the guid to localize</param>
        /// <param name="alLocalizedColumns">List of column names that are subject to localization, these are the is Name, GUID properties</param>
        /// <param name="properties">List of property names that is going to be replace in the datatable. PropertyName, Value prefix in the resource file.</param>
        /// <param name="bCopyDataTable">Copy datatable content if true, otherwise just modifies the input data table</param>
        DataTable LocalizeDataTable(System.Data.DataTable dtNeutralTable, string guidColumn, ArrayList alLocalizedColumns, Dictionary<string,string> properties, bool bCopyDataTable);
        #endregion

        /// <summary>
        /// Method to get all prirenor objects available to be localized.
        /// </summary>
        /// <returns>Returns all objects in prirenor that can be localized</returns>
        IEnumerable<LocalizableMetadata> GetPrirenorObjects();

        /// <summary>
        /// Returns all entities localizations for current tenant
        /// </summary>
        /// <returns>Entities Localizations Available</returns>
        List<ParameterEntityLocalization> GetEntities();

        /// <summary>
        /// Returns all entities localizations based on a list of guids
        /// </summary>
        /// <returns>Entities Localizations Available</returns>
        List<ParameterEntityLocalization> GetEntities(List<Guid> entitiesGuids);
        
        /// <summary>
        /// Return all entities localizations based on Guids and language
        /// </summary>
        /// <param name="languageName">Language to get values from</param>
        /// <param name="entities">Entities to GetAll</param>
        /// <returns>Entities Localizations Available</returns>
        List<ParameterEntityLocalization> GetEntities(string languageName, List<Guid> entities);

        /// <summary>
        /// Save all entities localizations based on language
        /// </summary>
        /// <param name="languageName">Language to save values from Entities</param>
        /// <param name="entities">Entities to Save</param>
        void SaveEntities(string languageName, List<ParameterEntityLocalization> entities);

        /// <summary>
        /// Builds on the fly the localization assemblies so it is usable in dev enviroment
        /// </summary>
        void BuildResourcesAssembly();
    }
}
