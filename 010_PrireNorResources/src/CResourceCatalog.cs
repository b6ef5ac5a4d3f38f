using PrireNor.Cache;
using PrireNor.Defs;
using PrireNor.Defs.AppDomains.Interfaces;
using PrireNor.Resources.Interfaces;
using PrireNor.Resources.Multilanguage;
using PrireNor.Resources.Legacy;
using Prirenor.Catalog;
using Prirenor.Catalog.Interfaces;
using Prirenor.Interfaces.Multilanguage;
using Prirenor.Interfaces.Multilanguage.Model;
using Prirenor.Metadata;
using Prirenor.Metadata.Cache;
using Prirenor.Metadata.Entities;
using Prirenor.Metadata.Entities.Enum;
using Prirenor.Metadata.Interfaces;
using Prirenor.Metadata.Multilanguage;
using Prirenor.Metadata.Multilanguage.Interfaces;
using Prirenor.Metadata.Multilanguage.MultilanguageEntityValues;
using Prirenor.Persistence;
using Prirenor.Settings;
using Prirenor.UtilCommon.JSON;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Runtime.Serialization;
using System.Security.Permissions;
using System.Threading;
using System.Collections.ObjectModel;
using Prirenor.Injection.Attributes;
using Prirenor.Injection.Factories;

namespace PrireNor.Resources
{
    using System.Security.Cryptography;

    /// <summary>
    /// This class implements the base behavior for localization and trnaslation of 
    /// uni and multi languages. It provides the programmer with an array of ways 
    /// to translate (by metadata, neutral data table, user interface or Prirenor client), 
    /// but the catalog is only one way to interact with the multilanguage function.
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.LifetimeScoped)]
    internal class CResourceCatalog : IResourceCatalog
    {
        private readonly IMetadataManager _metadataManager;
        private readonly ILanguageServicesFacade _languageServiceFacade;
        private readonly ICacheManager _cacheManager;
        private readonly IResourceServicesFacade _resourceServicesFacade;
        private readonly IEntitiesMultilanguageFacade _entitiesMultilanguageFacade;
        private readonly ICatalogResourcesMultilanguageFacade _catalogResourcesMultilanguageFacade;
        private readonly ICatalogMultilanguageEntityValue _catalogMultilanguageEntityValue;
        private readonly IPersistenceManager _persistenceManager;
        private readonly ILegacyResourceManager _legacyResourceManager;
        private readonly IEntityDataResourceService _entityDataResourceService;
        private readonly IMultilanguageManager _resourcesMultilanguage;

        #region Lock Objects

        private static readonly object LockObj = new object();
        private static readonly object ActiveLnLock = new object();
        private static readonly object DefaultsLock = new object();
        private static readonly object AllResourcesLock = new object();

        private readonly ICatalogQLClientServices _catalogQlClientServices;

        #endregion

        public CResourceCatalog(
            IResourceServicesFacade resourceServicesFacade,
            IEntitiesMultilanguageFacade entitiesMultilanguageFacade,
            ILanguageServicesHelperFactory languageServiceFacadeFactory,
            IMetadataManager metadataManager,
            ICatalogResourcesMultilanguageFacade catalogResourcesMultilanguageFacade,
            ICacheManager cache,
            ICatalogMultilanguageEntityValue catalogMultilanguageEntityValue,
            IPersistenceManager persistenceManager,
            ILegacyResourceManager legacyResourceManager,
            IEntityDataResourceService entityDataResourceService,
            ICatalogQLClientServices catalogQlClientServices,
            IMultilanguageManagerFactory multilanguageManagerFactory)
        {
            _resourceServicesFacade = resourceServicesFacade;
            _entitiesMultilanguageFacade = entitiesMultilanguageFacade;
            
            _languageServiceFacade = languageServiceFacadeFactory.GetInstance(LanguagePersistenceType.Entity);
            _metadataManager = metadataManager;
            _catalogResourcesMultilanguageFacade = catalogResourcesMultilanguageFacade;
            _cacheManager = cache;
            _catalogMultilanguageEntityValue = catalogMultilanguageEntityValue;
            _persistenceManager = persistenceManager;
            _legacyResourceManager = legacyResourceManager;
            _entityDataResourceService = entityDataResourceService;
            _catalogQlClientServices = catalogQlClientServices;

            // A non-empty MULTILANGUAGE_PREBUILD_CONFIGURATION setting selects the precalculated
            // manager; a missing or empty setting keeps the default one. The choice is made once
            // per instance, so changing the setting affects only instances built afterwards.
            _resourcesMultilanguage =
                string.IsNullOrEmpty(
                    CSettingsFactory.GetValue("MULTILANGUAGE_PREBUILD_CONFIGURATION", string.Empty))
                    ? multilanguageManagerFactory.GetInstance(MultilanguageManagerType.Default)
                    : multilanguageManagerFactory.GetInstance(MultilanguageManagerType.Precalculated);
        }

        #region Implementation of IResourceCatalog

        /// <summary>
        /// Returns all resources given the language
        /// </summary>
        /// <param name="languageName">Language to get resources</param>
        /// <returns>All resources in the language</returns>
        public ReadOnlyCollection<Resource> GetResources(string languageName)
        {
            return _resourcesMultilanguage.GetResources(languageName);
        }

        /// <summary>
        /// Gets the client resources.
        /// </summary>
        /// <param name="cultureName">Name of the culture.</param>
        /// <param name="categories">The categories.</param>
        /// <returns></returns>
        public JObject GetClientResources(string cultureName, IEnumerable<string> categories)
        {
            return _resourcesMultilanguage.GetClientResources(cultureName, categories);
        }

        /// <summary>
        /// Gets the resource.
        /// </summary>
        /// <param name="languageName">Language which retrieve the information</param>
        /// <param name="key">Key to translate</param>
        /// <param name="defaultValue">Default Value return if there is not information for the key given</param>
        /// <returns>Catalog resource for the key in the given language</returns>
        public string GetResource(string languageName, string key, string defaultValue)
        {
            // A null or empty language name falls back to the thread's current UI culture name, so
            // every overload below ends up with a concrete language.
            if (String.IsNullOrEmpty(languageName))
            {
                languageName = Thread.CurrentThread.CurrentUICulture.Name;
            }
            return _resourcesMultilanguage.GetResource(languageName, key, defaultValue);
        }

        /// <summary>
        /// Gets the resource.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <param name="culture">The culture.</param>
        /// <param name="defaultValue">The default value.</param>
        /// <returns></returns>
        public string GetResource(string key, CultureInfo culture, string defaultValue)
        {
            var langName = culture.Name;
            var res = GetResource(langName, key, defaultValue);
            return res;
        }

        /// <summary>
        /// Gets the resource.
        /// </summary>
        /// <param name="languageName">Language which retrieve the information</param>
        /// <param name="key">Key to translate</param>        
        /// <returns>Catalog resource for the key in the given language</returns>
        public string GetResource(string languageName, string key)
        {
            // The key itself serves as the default, so a missing translation shows the raw key
            // rather than null.
            return GetResource(languageName, key, key);
        }

        /// <summary>
        /// Gets the resource given the key, using the culture defined in thread
        /// </summary>
        /// <param name="key">The Key</param>
        /// <returns>The translated value stored for the given key</returns>
        public string GetResource(string key)
        {
            var currentCulture = Thread.CurrentThread.CurrentUICulture.Name;
            // The default is null here, so callers get null for a missing key and must be able to
            // handle it.
            return GetResource(currentCulture, key, (string)null);
        }

        /// <summary>
        /// Gets the resource given the key, using the culture defined in thread
        /// </summary>
        /// <param name="key">The Key</param>
        /// <returns>The translated value stored for the given key</returns>
        public string GetResourceOrEmpty(string key)
        {
            var currentCulture = Thread.CurrentThread.CurrentUICulture.Name;
            // The default is an empty string, so a missing key never yields null.
            return GetResource(currentCulture, key, string.Empty);
        }

        /// <summary>
        /// Gets the specific resource with the existing rule(GUID if the resource is not localized for render or icon for forms render list box or use default), 
        /// using the culture defined in thread
        /// </summary>
        /// <param name="key">The Key type of the key example "74d5ba33-0c9a-4916-91be-f2e713b40140:RenderElement:disPlayName"</param>
        /// <param name="culture">culture for the key language for formats.</param>
        /// <param name="defaultValue">default value return for the default.</param>
        /// <returns>The translated value stored for the given key</returns>
        public string GetFormResourceOrDefault(string key, CultureInfo culture = null, string defaultValue = "")
        {
            var keyComponents = key.Split(':');
            // Only keys of exactly three colon-separated parts whose first part parses as a GUID
            // make the owning object's resources load first. For example,
            // "<guid>:RenderElement:displayName" loads them, while "<guid>:displayName" or
            // "Menu:Item:Title" goes straight to the lookup.
            if (keyComponents.Length == 3 && Guid.TryParse(keyComponents[0], out var guid))
            {
                LoadSpecificResources(guid);
            }
            // With no culture given, the lookup uses the thread's current UI culture.
            return culture == null
                ? GetResourceOrDefault(key, defaultValue)
                : GetResource(key, culture, defaultValue);
        }


        /// <summary>
        /// Gets the resource or default.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <param name="default">The default.</param>
        /// <returns></returns>
        public string GetResourceOrDefault(string key, string @default)
        {
            var culture = Thread.CurrentThread.CurrentUICulture.Name;
            return GetResource(culture, key, @default);
        }

        /// <summary>
        /// Gets the dictionary containing all the resources by language.
        /// </summary>
        /// <param name="key">The key to query.</param>
        /// <param name="default">The default value.</param>
        /// <returns>The <see cref="IReadOnlyDictionary{,}"/>.</returns>
        public IReadOnlyDictionary<string, string> GetAllResources(string key, string @default)
        {
            // The result has one entry per active language. ToDictionary throws if the active
            // language list holds the same name twice.
            return _resourcesMultilanguage.GetActiveLanguages()
                .ToDictionary(l => l, l => GetResource(l, key, @default));
        }


        /// <summary>
        /// Returns a metadata field localized in the user culture. 
        /// </summary>
        /// <param name="mdType">Resource type.</param>
        /// <param name="fieldname">Metadata field name.</param>
        /// <param name="idField">Resource Id.</param>
        /// <param name="sDefaultValue">Default value if no localization for the resource is found.</param>
        /// <returns>Localized metadata field.</returns>
        public string GetStringMetadata(eMetadataType mdType, string fieldname, long idField, string sDefaultValue)
        {
            return _legacyResourceManager.GetStringMetadata(mdType, fieldname, idField, sDefaultValue);
        }

        /// <summary>
        /// Localizes a string attribut from a entity.
        /// </summary>
        /// <param name="idAttrib">Attribute resource ID.</param> 
        /// <param name="idField">Entity instance ID.</param>		
        /// <param name="sDefaultValue">Value to return if there is no localization for the attribute.</param>
        /// <returns>Localized string value for the attribut in the current culture. </returns>
        public string GetStringEntity(int idAttrib, object idField, string sDefaultValue)
        {
            return _legacyResourceManager.GetStringEntity(
                idAttrib,
                idField,
                sDefaultValue,
                GetStringMetadata);
        }


        #region Neutral data tables localization methods

        /// <summary>
        /// Localizes a data table using attributes which are language independent but that
        /// can express the metadata type of the attribute (e.i "Process" attribute equals to "IDPROCESS"=3 Metadata type).
        /// It can be used to localize enumerations, catalog or parameter entities or diferent object types. 
        /// </summary>
        /// <param name="dtNeutralTable">Datatable with neutral values. (e.i a catalog entity datatable). </param>
        /// <param name="eMDType">Metadata type.</param>
        /// <param name="alLocalizedColumns">A list of attribute names of the columns that needs to be localized (e.i States or Statuses). </param>
        /// <param name="sColumnIdName">Name of the column in the datatable that contains the resource identificator (e.i ID or IDActivity)</param>
        /// <param name="bCopyDataTable">A boolean that indicates whether the datasource table is modified or a localized copy is returned.</param>
        /// <returns>A localized datatable with all localized columns specified in the parameter.</returns>
        public DataTable LocalizeDataTable(DataTable dtNeutralTable, eMetadataType eMDType,
                                            ArrayList alLocalizedColumns, string sColumnIdName,
                                            bool bCopyDataTable = true)
        {
            return _legacyResourceManager.LocalizeDataTable(
                dtNeutralTable,
                eMDType,
                alLocalizedColumns,
                sColumnIdName,
                bCopyDataTable);
        }

        /// <summary>
        /// Localizes a data table using attributes which are language independent but that
        /// can express the metadata type of the attribute (e.i "Process" attribute equals to "IDPROCESS"=3 Metadata type).
        /// This method is made to localize only one column of a datatable and not all the data table. 
        /// </summary>
        /// <param name="dtNeutralTable">Datatable with neutral values. (e.i a catalog entity datatable). </param>
        /// <param name="eMDType">Metadata type.</param>
        /// <param name="sMetaDataColumnName">A reference to a metadata non neutral field (e.i State.CatDescription). </param>
        /// <param name="sColumnIdName">Name of the column in the datatable that contains the resource identificator (e.i ID or IDActivity)</param>
        /// <param name="sColumnName">Column name that needs to be localized</param>
        /// <param name="bCopyDataTable">A boolean that indicates whether the datasource table is modified or a localized copy is returned.</param>
        /// <returns>A localized datatable with the column specified in the parameter.</returns>
        public DataTable LocalizeDataTableColumn(DataTable dtNeutralTable, eMetadataType eMDType,
                                                         string sMetaDataColumnName, string sColumnIdName,
                                                         string sColumnName, bool bCopyDataTable = true)
        {
            return _legacyResourceManager.LocalizeDataTableColumn(
                dtNeutralTable,
                eMDType,
                sMetaDataColumnName,
                sColumnIdName,
                sColumnName,
                bCopyDataTable);
        }

        /// <summary>
        /// Localizes a data table using attributes which are language independent but that
        /// can express the metadata type of the attribute (e.i "Process" attribute equals to "IDPROCESS"=3 Metadata type).
        /// </summary>
        /// <param name="dtNeutralTable">Datatable with neutral values. (e.i a catalog entity datatable). </param>
        /// <param name="htLocalizedColumns">Hastable which keys are column names that needs to be localized (E.i State), and
        /// the value are the localizable column on the metadata (E.i State.CatDescription)
        ///  (e.i States or Statuses). </param>
        /// <param name="sColumnIdName">Column name that contains the resource identificator (e.i Id).</param>
        /// <param name="bCopyDataTable">A boolean that indicates whether the datasource table is modified 
        /// or a localized copy is returned.</param>
        /// <returns>A localized datatable with all localized columns specified in the parameter.</returns>
        public DataTable LocalizeEntityDataTable(DataTable dtNeutralTable, Hashtable htLocalizedColumns, string sColumnIdName, bool bCopyDataTable)
        {
            return _legacyResourceManager.LocalizeEntityDataTable(
                dtNeutralTable,
                htLocalizedColumns,
                sColumnIdName,
                bCopyDataTable,
                GetStringMetadata);
        }

        /// <summary>
        /// Gets the all prirenor objects like entity, processes, things, menus, controls etc that can be localized to be used for 
        /// multilanguage interface localization.
        /// </summary>        
        /// <returns>List of <see cref="LocalizableMetadata"/></returns>
        public IEnumerable<LocalizableMetadata> GetPrirenorObjects()
        {
            // Metadata of type LBit is always left out of the localizable list.
            return _catalogResourcesMultilanguageFacade
                .GetLocalizableMetadata()
                .Where(l => l.Type.ToString() != "LBit");
        }

        public string GetStringMetadata(Guid guid, string property, string defaultValue)
        {
            // Metadata keys take the form "<guid>:<property>", for example "3f2a...:displayName",
            // and are resolved in the thread's UI culture.
            var key = string.Format("{0}:{1}", guid, property);
            return this.GetResourceOrDefault(key, defaultValue);
        }

        public string GetStringMetadata(Guid guid, string property, CultureInfo culture, string defaultValue)
        {
            // A null culture returns the default without any lookup.
            if (culture == null) return defaultValue;
            var key = string.Format("{0}:{1}", guid, property);
            return this.GetResource(key, culture, defaultValue);
        }

        public Resource GetMetadata(Guid guid, string property, CultureInfo culture, Resource defaultValue)
        {
            var value = defaultValue;
            // A null culture returns the given default without touching the resource cache.
            if (culture == null) return value;

            var keyValue = $"{guid}:{property}";
            // The lookup runs against the whole resource set of the culture's language, keyed as
            // "<guid>:<property>". A key found with an empty value still returns that resource.
            _resourcesMultilanguage.GetResourcesByLanguage(culture.Name).TryGetValue(keyValue, out var found);
            return found ?? value;
        }

        /// <summary>
        /// Localizes a data table using attributes which are language independent but that
        /// can express the metadata type of the attribute (e.i "Process" attribute equals to "IDPROCESS"=3 Metadata type).
        /// </summary>
        /// <param name="dtNeutralTable">Datatable with neutral values. (e.i a catalog entity datatable). </param>
        /// <param name="guidColumn">Metadata type.</param>
        /// <param name="alLocalizedColumns">A list of attribute names of the columns that needs to be localized (e.i States or Statuses). </param>
        /// <param name="property">The property.</param>
        /// <param name="bCopyDataTable">A boolean that indicates whether the datasource table is modified or a localized copy is returned.</param>
        /// <returns>A localized datatable with all localized columns specified in the parameter.</returns>
        public DataTable LocalizeDataTable(DataTable dtNeutralTable, string guidColumn, ArrayList alLocalizedColumns, string property, bool bCopyDataTable)
        {
            // When bCopyDataTable is false, the caller's table is changed in place. If a later
            // column then throws, the columns handled before it stay localized.
            var dtLocalizedTable = bCopyDataTable ? dtNeutralTable.Copy() : dtNeutralTable;

            foreach (string sLocalizedColumnName in alLocalizedColumns)
            {
                // A column in the list that is missing from the table stops the whole call with
                // ATTRIBUTE_NO_EXIST, so callers should pass only existing columns.
                if (dtLocalizedTable.Columns.Contains(sLocalizedColumnName))
                {
                    foreach (DataRow drRow in dtLocalizedTable.Rows)
                    {
                        if (drRow.RowState == DataRowState.Deleted) continue;
                        // Rows whose GUID column is DBNull keep their neutral value. Any other
                        // value must be text in GUID format, or the Guid constructor throws a
                        // FormatException.
                        if (dtLocalizedTable.Columns.Contains(guidColumn) &&
                            drRow[guidColumn] != DBNull.Value)
                        {
                            // The current cell value is passed as the default, so an untranslated
                            // row keeps its neutral text.
                            drRow[sLocalizedColumnName] = GetStringMetadata(
                                new Guid(drRow[guidColumn].ToString()),
                                property,
                                drRow[sLocalizedColumnName].ToString());
                        }
                    }
                }
                else
                {
                    throw new CResourceException(BaseApplicationException.ENumberError.ATTRIBUTE_NO_EXIST,
                        string.Format("Localized attribute '{0}' does not exist.", sLocalizedColumnName));
                }
            }
            return dtLocalizedTable;
        }

        /// <summary>
        /// Localizes a data table using attributes which are language independent but that
        /// can express the metadata type of the attribute (e.i "Process" attribute equals to "IDPROCESS"=3 Metadata type).
        /// This method is made to localize only one column of a datatable and not all the data table. 
        /// </summary>
        /// <param name="dtNeutralTable">Datatable with neutral values. (e.i a catalog entity datatable). </param>
        /// <param name="guidColumn">Metadata type.</param>
        /// <param name="property">The property.</param>
        /// <param name="sColumnName">Column name that needs to be localized</param>
        /// <param name="bCopyDataTable">A boolean that indicates whether the datasource table is modified or a localized copy is returned.</param>
        /// <returns>A localized datatable with the column specified in the parameter.</returns>
        public DataTable LocalizeDataTableColumn(DataTable dtNeutralTable, string guidColumn, string property, string sColumnName, bool bCopyDataTable)
        {
            // When bCopyDataTable is false, the caller's table is changed in place.
            var dtLocalizedTable = bCopyDataTable ? dtNeutralTable.Copy() : dtNeutralTable;

            if (dtLocalizedTable.Columns.Contains(sColumnName))
            {
                foreach (DataRow drRow in dtLocalizedTable.Rows)
                {
                    // Deleted rows are skipped because reading their values throws. Unlike the
                    // overload above, a DBNull GUID is not skipped here and makes the Guid
                    // constructor throw.
                    if (drRow.RowState != DataRowState.Deleted)
                    {
                        drRow[sColumnName] = GetStringMetadata(
                            new Guid(drRow[guidColumn].ToString()),
                            property,
                            drRow[sColumnName].ToString());
                    }
                }
            }
            else
            {
                throw new CResourceException(BaseApplicationException.ENumberError.ATTRIBUTE_NO_EXIST,
                    string.Format("Localized attribute '{0}' does not exist.", sColumnName));
            }
            return dtLocalizedTable;
        }

        /// <summary>
        /// Localizes the data table.
        /// </summary>
        /// <param name="dtNeutralTable">The dt neutral table.</param>
        /// <param name="guidColumn">The unique identifier column.</param>
        /// <param name="alLocalizedColumns">The al localized columns.</param>
        /// <param name="properties">The columns to translate.</param>
        /// <param name="bCopyDataTable">if set to <c>true</c> [b copy data table].</param>
        /// <returns></returns>
        public DataTable LocalizeDataTable(DataTable dtNeutralTable, string guidColumn, ArrayList alLocalizedColumns, Dictionary<string, string> properties, bool bCopyDataTable)
        {
            var dtLocalizedTable = bCopyDataTable ? dtNeutralTable.Copy() : dtNeutralTable;

            foreach (string sLocalizedColumnName in alLocalizedColumns)
            {
                // Each listed column must exist in the table and also have an entry in properties.
                // The entry names the metadata property used to build the key, for example column
                // "Name" mapped to "displayName". A miss on either throws ATTRIBUTE_NO_EXIST.
                if (dtLocalizedTable.Columns.Contains(sLocalizedColumnName)
                    && properties.TryGetValue(sLocalizedColumnName, out var translation))
                {
                    foreach (DataRow drRow in dtLocalizedTable.Rows)
                    {
                        if (drRow.RowState == DataRowState.Deleted) continue;
                        // Rows are translated only when the GUID column exists. A DBNull or
                        // malformed GUID value makes the Guid constructor throw.
                        if (dtLocalizedTable.Columns.Contains(guidColumn))
                        {
                            drRow[sLocalizedColumnName] = GetStringMetadata(
                                new Guid(drRow[guidColumn].ToString()),
                                translation,
                                drRow[sLocalizedColumnName].ToString());
                        }
                    }
                }
                else
                {
                    throw new CResourceException(BaseApplicationException.ENumberError.ATTRIBUTE_NO_EXIST,
                        string.Format("Localized attribute '{0}' does not exist.", sLocalizedColumnName));
                }
            }
            return dtLocalizedTable;
        }

        #endregion

        /// <summary>
        /// Reset the personalization of all users
        /// </summary>
        /// <returns>True if succeed, false if no</returns>
        public bool ResetPersonalization()
        {
            try
            {
                // The personalization reset runs first, then the cached resources are dropped, so
                // the next reads reload from storage.
                _resourceServicesFacade.ResetPersonalization();

                //Reset cache resources
                ReleaseResources();

                return true;
            }
            catch (Exception e)
            {
                return false;
            }
        }

        /// <summary>
        /// Release all cached resources by the knowledge level.
        /// </summary>
        public void ReleaseResources()
        {
            // The wildcard removes every entry in the MULTILANGUAGE cache region, across all
            // languages and categories.
            _cacheManager.Remove("MULTILANGUAGE", "*");
        }

        /// <summary>
        /// Preloads all resources.
        /// </summary>
        public void PreloadAllResources()
        {
            _resourcesMultilanguage.PreloadAllResources();
        }

        /// <summary>
        /// Get the list of languages
        /// </summary>
        /// <returns>List of languages</returns>
        public List<Language> GetLanguages()
        {
            return this._languageServiceFacade.GetLanguages();
        }

        ///<summary>
        /// Save the modified languages
        ///</summary>
        ///<returns>True if succeed, false if no</returns>
        public bool SaveLanguages(JSONObject languagesModified)
        {
            try
            {
                // The expected payload is {"languages": {"<code>": "true"|"false", ...}}. Language
                // codes are matched against Language.Code with exact, case-sensitive equality.
                JSONObject jarrLanguages = languagesModified.getJSONObject("languages");
                List<Language> modifiedLanguages = new List<Language>();
                var lnLanguages = this._languageServiceFacade.GetLanguages();

                foreach (var language in jarrLanguages.keys())
                {
                    // Codes that match no known language are ignored without error.
                    var modifiedLanguage = lnLanguages.FirstOrDefault(lang => lang.Code.Equals(language));

                    // The flag text goes through Convert.ToBoolean, so only "true" or "false" in
                    // any casing is accepted. Any other text throws a FormatException, and the
                    // method then returns false without saving anything.
                    if (modifiedLanguage != null && modifiedLanguage.Active != Convert.ToBoolean(jarrLanguages.getString(language)))
                    {
                        // The active flag is inverted only when it differs from the requested
                        // value, so the saved list holds only languages that actually change.
                        modifiedLanguage.Active = !modifiedLanguage.Active;
                        modifiedLanguages.Add(modifiedLanguage);
                    }
                }

                // Saving and cache eviction happen only when at least one language changed. The
                // cached active-language list is dropped so the new state is visible, and a
                // related entry in the global cache is removed as well.
                if (modifiedLanguages.Count > 0)
                {
                    this._languageServiceFacade.SaveLanguages(modifiedLanguages);
                    this._cacheManager.Remove("MULTILANGUAGE", "ACTIVE_LANGUAGES");
                    CCacheManager.GlobalCache.Remove("ET", "11");
                }
                
                return true;
            }
            catch (Exception e)
            {
                return false;
            }
        }

        /// <summary>
        /// Gets the collection of <see cref="ParameterEntityLocalization"/> that represents the information of the
        /// parameter entities to localize.
        /// </summary>
        /// <returns>The list of <see cref="ParameterEntityLocalization"/></returns>
        public List<ParameterEntityLocalization> GetEntities()
        {
            // Only entities loaded with their full metadata are considered. Each entity that
            // passes the filter checks its attributes with its own metadata call.
            var entities = new List<ParameterEntityLocalization>();

            entities.AddRange(
                _metadataManager.GetAll<Entity>(LoadType.FullLoad)
                    .Where(IsLocalizableEntity)
                    .Select(CreateParameterEL));

            return entities;
        }

        /// <summary>
        /// Gets the collection of <see cref="ParameterEntityLocalization"/> that represents the information of the
        /// parameter entities to localize given its guids.
        /// </summary>
        /// <param name="entitiesGuids">Collection of parameter entities Guids.</param>
        /// <returns>The list of <see cref="ParameterEntityLocalization"/></returns>
        public List<ParameterEntityLocalization> GetEntities(List<Guid> entitiesGuids)
        {
            var entities = new List<ParameterEntityLocalization>();

            // A null or empty list of GUIDs returns an empty list without querying.
            if (entitiesGuids?.Count > 0)
            {
                const Objects enumAndParmEntities = Objects.Entity;
                // The GUIDs are joined so that they fill a quoted JSON array. For example, two ids
                // a and b give a","b, which the query text then wraps as ["a","b"].
                var idFilter = string.Join("\",\"", entitiesGuids);
                // This query returns only Parameter and Enum entities among the requested ids.
                var queryParmEntities = "{\"select\":[{\"type\":\"" + enumAndParmEntities + "\", \"data\": \"*\" ,\"where\":{\"id\":[\"" + idFilter + "\"], \"tags\": \"entityType = 'Parameter' or entityType = 'Enum'\"}}]}";

                var parmEntities = _metadataManager.GetByQuery<Entity>(queryParmEntities);

                const Objects attribType = Objects.Attrib;
                // This second query returns the localizable attributes whose parent is one of the
                // requested ids.
                var queryParmEntitiesAttribs = "{\"select\":[{\"type\":\"" + attribType + "\", \"data\": \"*\" ," +
                                               "\"where\":{\"parentId\":[\"" + idFilter + "\"], " +
                                               "\"tags\": \"localizable = 'True'\"}}]}";

                var parmEntitiesAttribs = _metadataManager.GetByQuery<Attrib>(queryParmEntitiesAttribs);

                // Only entities that have at least one localizable attribute are kept. Entities
                // are matched to attributes through the attributes' ParentId.
                var localizableAttributesParentIds = parmEntitiesAttribs.Select(e => e.ParentId).Distinct().ToList();

                entities.AddRange(
                    parmEntities
                        .Where(e => localizableAttributesParentIds.Contains(e.Id))
                        .Select(CreateParameterEL));
            }

            return entities;
        }

        /// <summary>
        /// Checks if the given <see cref="Entity"/> is a localizable parameter entity.
        /// </summary>
        /// <param name="e">The entity to check</param>
        /// <returns>True if is a localizable parameter entity, false if no.</returns>
        private bool IsLocalizableEntity(Entity e)
        {
            // An entity qualifies only if it is both a parameter entity and has localizable
            // attributes. The cheap type check runs first, so the attribute query runs only for
            // parameter entities.
            return IsParameterEntity(e) && HasLocalizableAttributes(e);
        }

        /// <summary>
        /// Checks if the given <see cref="Entity"/> is a parameter entity.
        /// </summary>
        /// <param name="e">The entity to check.</param>
        /// <returns>True if is a parameter entity, false if no.</returns>
        private bool IsParameterEntity(Entity e)
        {
            // Only database-sourced entities of type Enum or Parameter count as parameter
            // entities.
            return e.SourceType == Prirenor.Metadata.Entities.Enum.EntitySourceType.Database
                && (e.EntityType == EntityType.Enum || e.EntityType == EntityType.Parametric);
        }

        /// <summary>
        /// Checks if the given <see cref="Entity"/> has localizable attributes.
        /// </summary>
        /// <param name="e">The entity to check.</param>
        /// <returns>True if has localizable attributes, false if no.</returns>
        private bool HasLocalizableAttributes(Entity e)
        {
            // A single attribute with Localizable set to true is enough. Null or false values do
            // not count.
            return _metadataManager.GetByParentId<Attrib>(e.Id, LoadType.FullLoad)
                .FirstOrDefault(a => a.Localizable == true) != null;
        }

        /// <summary>
        /// Creates a new instance of <see cref="ParameterEntityLocalization"/> given an <see cref="Entity"/>.
        /// </summary>
        /// <param name="e">The entity to convert to <see cref="ParameterEntityLocalization"/></param>
        /// <returns>A instance of <see cref="ParameterEntityLocalization"/> with the data from the given entity.</returns>
        private static ParameterEntityLocalization CreateParameterEL(Entity e)
        {
            return new ParameterEntityLocalization
            {
                GuidEntity = e.Id.Value,
                Name = e.DisplayName
            };
        }

        /// <summary>
        /// Gets the collection of <see cref="ParameterEntityLocalization"/> that represents the information of the
        /// parameter entities to localize given its guids for the specified language.
        /// </summary>
        /// <param name="languageName">The language name.</param>
        /// <param name="entities">The entities.</param>
        /// <returns>The list of <see cref="ParameterEntityLocalization"/></returns>
        public List<ParameterEntityLocalization> GetEntities(string languageName, List<Guid> entities)
        {
            // The entities and their values for the language come from the data service. Each
            // resource is then merged with the translation the catalog already holds.
            List<ParameterEntityLocalization> parmsEntities = _entityDataResourceService.GetEntities(languageName, entities);

            foreach (ParameterEntityLocalization entity in parmsEntities)
            {
                foreach (EntityResource entityResource in entity.Resources)
                {
                    CreateOrUpdateResource(languageName, entityResource);
                }
            }

            return parmsEntities;
        }

        /// <summary>
        /// A resource found for the value's GUID and attribute name is merged into the entity
        /// resource. When none is found, the entity resource is set up as a new one.
        /// </summary>
        private void CreateOrUpdateResource(string languageName, EntityResource entityResource)
        {
            // new CultureInfo throws a CultureNotFoundException for a language name it does not
            // recognize.
            var resource = GetMetadata(entityResource.GuidEntityValue,
                entityResource.AttribCatalogName, new CultureInfo(languageName), default(Resource));

            if (resource != null)
            {
                UpdateEntityResource(entityResource, resource);
            }
            else
            {
                CreateEntityResource(entityResource);
            }
        }

        private static void CreateEntityResource(EntityResource entityResource)
        {
            // A new resource starts out with its default text as its value. It gets the fixed
            // category "parametricEntityValue" and an empty GUID as its id.
            entityResource.Value = entityResource.DefaultValue;
            entityResource.Category = "parametricEntityValue";
            entityResource.GuidResource = Guid.Empty;
        }

        private static void UpdateEntityResource(EntityResource entityResource, Resource resource)
        {
            // An empty stored translation is replaced by the entity's default before copying. The
            // client therefore always sees some text, and this also changes the Resource object
            // returned by the lookup.
            if (string.IsNullOrEmpty(resource.Value))
            {
                resource.Value = entityResource.DefaultValue;
            }
            // The stored resource's default value, category and id replace those of the entity
            // resource, so a later save can address the existing record.
            entityResource.DefaultValue = resource.DefaultValue;
            entityResource.Value = resource.Value;
            entityResource.Category = resource.Category;
            entityResource.GuidResource = resource.Id;
        }

        /// <summary>
        /// Saves the entities values arriving form the client of the specific culture.
        /// </summary>
        /// <param name="cultureName">Name of the culture.</param>
        /// <param name="entities">The entities.</param>
        public void SaveEntities(string cultureName, List<ParameterEntityLocalization> entities)
        {
            // The save and the cache release run inside one transaction. The cache is cleared
            // before Commit, so a failed commit still leaves the cache empty, and the data is
            // reloaded from storage on the next read.
            _persistenceManager.BeginTransaction();
            try
            {
                this._catalogMultilanguageEntityValue.SaveEntities(cultureName, entities);

                this.ReleaseResources();  
                _persistenceManager.Commit();
            }
            catch (Exception e)
            {
                // Any failure rolls the transaction back and is thrown again to the caller.
                _persistenceManager.Rollback();
                throw e;
            }
        }

        public Tuple<bool, int> SaveExcelResources(Dictionary<string, List<Resource>> resourcesByCategory, string languageName)
        {
            // The tuple returned by the manager is passed through unchanged. Its meaning is
            // defined by UploadExcelLanguage.
            return _resourcesMultilanguage.UploadExcelLanguage(resourcesByCategory, languageName);
        }

        #endregion

        #region Public no catalog methods

        public void BuildResourcesAssembly()
        {

        }

        #endregion

        public void LoadSpecificResources(Guid parentObject)
        {
            // Loads the resources belonging to one parent object into the manager, so that lookups
            // by that object's keys can find them.
            _resourcesMultilanguage.LoadSpecificResources(parentObject);
        }
    }

    /// <summary>
    /// This class stores the metadata to create an assembly for render resources.
    /// </summary>
    internal class CRenderMDData : CMDData
    {
        #region Fields

        /// <summary>
        /// Holds the render resource table and the GUID of the render element that the resource key
        /// is built from.
        /// </summary>
        private RenderResourceTable resouceTable;
        private string renderElementGUID;

        #endregion

        #region Constructors

        /// <summary>
        /// The render table and element GUID are kept next to the base metadata data, so that
        /// GetRenderResourceKey can build a render-specific key.
        /// </summary>
        public CRenderMDData(int iIdMDData, CMDMetaData mdMetaData, CLanguage lgLanguage, int iIdSurrogateKey, string sResValue, RenderResourceTable renderResourceTable, string renderElementGUID)
            : base(iIdMDData, mdMetaData, lgLanguage, iIdSurrogateKey, sResValue)
        {
            this.resouceTable = renderResourceTable;
            this.renderElementGUID = renderElementGUID;
        }

        #endregion

        #region Properties

        internal RenderResourceTable ResouceTable
        {
            get
            {
                return resouceTable;
            }
            set
            {
                this.resouceTable = value;
            }
        }

        internal string RenderElementGUID
        {
            get
            {
                return renderElementGUID;
            }
            set
            {
                this.renderElementGUID = value;
            }
        }

        #endregion
    }

    /// <summary>
    /// This class implements the base behavior for render resources.
    /// </summary>
    internal class CRenderResourceAssembly
    {
        /// <summary>
        /// This method creates a key with specific structure for render resources.
        /// </summary>
        /// <param name="resource">Resource with the key information</param>
        /// <returns>String key with a structured format for render resources</returns>
        public static string GetRenderResourceKey(CMDData resource)
        {
            string resourceKey = null;
            // Only CRenderMDData instances with a render element GUID produce a key. Any other
            // input, including null, returns null.
            var renderResource = resource as CRenderMDData;

            if (renderResource != null && renderResource.RenderElementGUID != null)
            {
                // Field names that do not map to a known property also produce a null key.
                string propertyName = GetPropertyName(resource.MetaData.FieldName);
                if (propertyName != null)
                {
                    // The key is upper-cased as a whole. For example, element "ab12" with field
                    // "RDRHELPTEXT" gives "AB12:PROPNAME:HELPTEXT", so the mixed-case property
                    // names below never appear in the final key.
                    resourceKey = string.Format("{0}:propName:{1}", renderResource.RenderElementGUID, propertyName);
                    resourceKey = resourceKey.ToUpper();
                }
            }

            return resourceKey;
        }

        /// <summary>
        /// Method that gets the name of the property given the field name.
        /// </summary>
        /// <param name="fieldName">Name of the field to be searched</param>
        /// <returns>Name of the property</returns>
        private static string GetPropertyName(string fieldName)
        {
            string propertyName = null;
            // Matching ignores case because the field name is upper-cased first. A null field name
            // throws a NullReferenceException here.
            string inputField = fieldName.ToUpper();

            switch (inputField)
            {
                // All three display-name fields map to the same property, so their resources share
                // one key per element.
                case "RDRDISPLAYNAME":
                case "RDRGRPDISPLAYNAME":
                case "RDRTABDISPLAYNAME":
                    propertyName = "displayName";
                    break;
                case "RDRDESCRIPTION":
                    propertyName = "Description";
                    break;
                case "RDRHELPTEXT":
                    propertyName = "helpText";
                    break;
                case "BUTTONTITLE":
                    propertyName = "caption";
                    break;
                case "JGEDITLABEL":
                    propertyName = "editLabel";
                    break;
                case "JGADDLABEL":
                    propertyName = "addLabel";
                    break;
                case "JGDELETELABEL":
                    propertyName = "deleteLabel";
                    break;
            }

            // Unlisted field names return null, and the caller then skips key creation.
            return propertyName;
        }
    }

    /// <summary>
    /// Custom exception for multilanguage events and actions.
    /// </summary>
    [Serializable]
    public class CResourceException : BaseApplicationException
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CResourceException"/> class.
        /// </summary>
        public CResourceException()
        {
            // Every constructor sets the multilanguage prefix, except the last two, which take the
            // prefix from the caller.
            this.Prefix = EPrefix.Resources;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CResourceException"/> class.
        /// </summary>
        /// <param name="idError">The error code.</param>
        /// <param name="sMessage">The error message.</param>
        public CResourceException(ENumberError idError, string sMessage)
            : base(idError, sMessage)
        {
            this.Prefix = EPrefix.Resources;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CResourceException"/> class.
        /// </summary>
        /// <param name="idError">The error code.</param>
        /// <param name="sMessage">The error message.</param>
        /// <param name="inner">The inner exception.</param>
        public CResourceException(ENumberError idError, string sMessage, Exception inner)
            : base(idError, sMessage, inner)
        {
            this.Prefix = EPrefix.Resources;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CResourceException"/> class.
        /// </summary>
        /// <param name="info">The SerializationInfo</param>
        /// <param name="context">The StreamingContext</param>
        protected CResourceException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // Deserialization also resets the prefix to the multilanguage one, whatever prefix was
            // serialized.
            this.Prefix = EPrefix.Resources;
        }

        public CResourceException(ENumberError idError, String message, EPrefix sPrefix )
            : base(idError, message)
        {
          // The caller's prefix replaces the multilanguage default.
          Prefix = sPrefix;
        }

        public CResourceException(ENumberError idError, String message, Exception inner, EPrefix Prefix)
            : base(idError, message, inner)
        {
            // The constructor parameter hides the property name, so this.Prefix is needed to
            // assign the property rather than the parameter.
            this.Prefix = Prefix;
        }
    }
}
