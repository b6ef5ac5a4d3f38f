using Prirenor.Catalog.Interfaces;
using Prirenor.Injection.Attributes;
using Prirenor.Interfaces.Multilanguage;
using Prirenor.Interfaces.Multilanguage.Model;
using Prirenor.Metadata.Cache;
using Prirenor.Metadata.Configuration.Business;
using Prirenor.Metadata.Interfaces;
using Prirenor.Metadata.Multilanguage;
using Prirenor.Metadata.Workspace;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;

namespace PrireNor.Resources.Multilanguage
{
    /// <summary>
    /// Implements class <see cref="DefaultResourceMultilanguageManager"/> to manage multilanguage from resources
    /// </summary>
    [DefaultLifetimeScope(LifetimeScopeType.Singleton)]
    internal class DefaultResourceMultilanguageManager : BaseResourceMultilanguageManager, IMultilanguageManager
    {
        #region Fields and locks

        private readonly object AllResourcesLock = new object();
        private readonly object LockObj = new object();
        private readonly object ActiveLnLock = new object();
        private readonly object DefaultsLock = new object();
        private readonly ICacheManager _cacheManager;
        private readonly Prirenor.Metadata.Interfaces.IMetadataManager _metadataManager;
        private readonly ICatalogQLClientServices _catalogQlClientServices;
        private readonly ILanguageServicesFacade _languageServiceFacade;
        private readonly ICatalogResourcesMultilanguageFacade _catalogResourcesMultilanguageFacade;
        private readonly IResourceServicesFacade _resourceServicesFacade;

        #endregion

        #region Lock objects

        private readonly object _lockObject = new object();

        #endregion
        
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="DefaultResourceMultilanguageManager"/> class.
        /// </summary>
        /// <param name="cacheManager">cache manager service</param>
        /// <param name="metadataManager">business metadata manager</param>
        /// <param name="catalogQlClientServices">External data client.</param>
        /// <param name="languageServiceFacadeFactory">language services facade</param>
        /// <param name="catalogResourcesMultilanguageFacade">catalog resources multilanguage facade</param>
        /// <param name="resourceServicesFacade">resource services facade</param>
        /// <param name="languageMapper">language mapper</param>
        public DefaultResourceMultilanguageManager(
            ICacheManager cacheManager,
            Prirenor.Metadata.Interfaces.IMetadataManager metadataManager,
            ICatalogQLClientServices catalogQlClientServices,
            Prirenor.Metadata.Multilanguage.ILanguageServicesHelperFactory languageServiceFacadeFactory,
            ICatalogResourcesMultilanguageFacade catalogResourcesMultilanguageFacade,
            IResourceServicesFacade resourceServicesFacade,
            ILanguageMapper languageMapper)
            : base(cacheManager, metadataManager, languageServiceFacadeFactory, resourceServicesFacade, catalogQlClientServices, languageMapper)
        {
            _cacheManager = cacheManager;
            _metadataManager = metadataManager;
            _catalogQlClientServices = catalogQlClientServices;
            _catalogResourcesMultilanguageFacade = catalogResourcesMultilanguageFacade;
            _resourceServicesFacade = resourceServicesFacade;
            // The facade is always resolved for catalog services persistence, whatever the
            // factory's other options are.
            _languageServiceFacade = ((Prirenor.Injection.Factories.IFactory<LanguagePersistenceType, ILanguageServicesFacade>)languageServiceFacadeFactory).GetInstance(LanguagePersistenceType.CatalogServices);
        }

        #endregion

        #region Private methods

        private void AddActivelanguagesInCache()
        {
            lock (LockObj)
            {
                // The "MULTILANGUAGE" flag is only set after every active language has been
                // stored. A missing flag therefore means the full load has not completed, and the
                // load is retried under the lock.
                if (!_cacheManager.GetData<bool?>("MULTILANGUAGE", "MULTILANGUAGE").HasValue)
                {
                    var workspaceId = _catalogQlClientServices.GetWorkspaceId(_cacheManager);
                    var allResources = GetAllResources();
                    string defaultLanguageCode = GetDefaultLanguage();
                    var activeLanguageCodes = GetActiveLanguages();
                    var loadedLanguages = LoadLanguages(_resourceServicesFacade, allResources, activeLanguageCodes, defaultLanguageCode, workspaceId);
                    
                    foreach (var translation in loadedLanguages.Keys)
                    {
                        _cacheManager.Add("MULTILANGUAGE", translation, loadedLanguages[translation]);
                    }

                    // The flag is written last so that other threads never see it before the
                    // per-language entries exist.
                    _cacheManager.Add("MULTILANGUAGE", "MULTILANGUAGE", true);
                }
            }
        }

        private List<Prirenor.Interfaces.Multilanguage.CatalogResource> GetAllResources()
        {
            var allResources = _cacheManager.GetData<List<Prirenor.Interfaces.Multilanguage.CatalogResource>>("MULTILANGUAGE", "MLNGALL");

            if (allResources == null)
            {
                lock (AllResourcesLock)
                {
                    allResources = _cacheManager.GetData<List<Prirenor.Interfaces.Multilanguage.CatalogResource>>("MULTILANGUAGE", "MLNGALL");
                    if (allResources == null)
                    {
                        // The catalog resources are loaded once and shared by all languages. Type
                        // 52 is excluded from the query as it stands.
                        allResources = _catalogResourcesMultilanguageFacade.GetAllExcept(new List<int> { 52 });
                        _cacheManager.Add("MULTILANGUAGE", "MLNGALL", allResources);
                    }
                }
            }

            return allResources;
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Gets the multilanguages for an specific language code
        /// </summary>
        /// <param name="language">Language code.</param>
        /// <returns>Returns the list of resources from a language code</returns>
        public ConcurrentDictionary<string, Resource> GetResourcesByLanguage(string language)
        {
            if (string.IsNullOrEmpty(language))
            {
                language = Thread.CurrentThread.CurrentUICulture.Name;
            }

            language = this.GetMappedLanguage(language);
            // The flag is cheaply checked outside the lock. AddActivelanguagesInCache checks again
            // under LockObj, so concurrent first callers load only once.
            if (_cacheManager.GetData<bool?>("MULTILANGUAGE", "MULTILANGUAGE") == null)
            {
                this.AddActivelanguagesInCache();
            }

            var resources = _cacheManager.GetData<ConcurrentDictionary<string, Resource>>("MULTILANGUAGE", language);

            // Double-checked load for a language that is not among the active ones, such as an
            // explicitly requested inactive code. Only that single language is built and cached.
            if (resources == null)
            {
                // LockObj is not reentrant across threads but is reentrant within one.
                // LoadSpecificResources holds it while calling GetResourcesByLanguage, which may
                // take it again on the same thread without deadlocking.
                lock (this.LockObj)
                {
                    resources = _cacheManager.GetData<ConcurrentDictionary<string, Resource>>("MULTILANGUAGE", language);
                    if (resources == null)
                    {
                        string defaultLanguageCode = this.GetDefaultLanguage();
                        var workspaceId = _catalogQlClientServices.GetWorkspaceId(_cacheManager);
                        var allResources = GetAllResources();
                        var loadedLanguages = LoadLanguages(_resourceServicesFacade, allResources, new List<string>() { language }, defaultLanguageCode, workspaceId);
                        // LoadLanguages is expected to return an entry for the requested code. A
                        // missing key would throw KeyNotFoundException here rather than return
                        // null.
                        resources = loadedLanguages[language];
                        _cacheManager.Add("MULTILANGUAGE", language, resources);
                    }
                }
            }

            return resources;
        }

        /// <summary>
        /// Gets the default language.
        /// </summary>
        /// <returns>Returns the default language code</returns>
        public string GetDefaultLanguage()
        {
            return _metadataManager.GetDefaultLanguage(_cacheManager);
        }

        /// <summary>
        /// Gets the active languages.
        /// </summary>
        /// <returns>Returns a list of active languages</returns>
        public override IReadOnlyList<string> GetActiveLanguages()
        {
            var activeLanguageCodes = _cacheManager.GetData<List<string>>("MULTILANGUAGE", "ACTIVE_LANGUAGES");

            if (activeLanguageCodes == null)
            {
                lock (this.ActiveLnLock)
                {
                    activeLanguageCodes = _cacheManager.GetData<List<string>>("MULTILANGUAGE", "ACTIVE_LANGUAGES");
                    if (activeLanguageCodes == null)
                    {
                        string defaultLanguageCode = this.GetDefaultLanguage();

                        activeLanguageCodes = _languageServiceFacade
                            .GetActiveLanguages()
                            .Select(p => p.Code)
                            .ToList();

                        // The default language is always part of the active set, even if the
                        // language service does not report it as active. Fallback lookups
                        // therefore always find a cached dictionary.
                        if (!activeLanguageCodes.Contains(defaultLanguageCode))
                        {
                            activeLanguageCodes.Add(defaultLanguageCode);
                        }

                        _cacheManager.Add("MULTILANGUAGE", "ACTIVE_LANGUAGES", activeLanguageCodes);
                    }
                }
            }

            return activeLanguageCodes;
        }

        /// <summary>
        /// Gets the resources for an specific language code
        /// </summary>
        /// <param name="languageCode">language code.</param>
        /// <returns>Returns the list of resources for an specific language code</returns>
        public ReadOnlyCollection<Resource> GetResources(string languageCode)
        {
            var str = this.GetMappedLanguage(languageCode);
            // Defaults are merged before the first list is built, so the cached "ALL" view
            // includes the default texts.
            this.LoadDefaultResources();
            return this.GetResources(str, string.Empty);
        }

        /// <summary>
        /// Gets the resource.
        /// </summary>
        /// <param name="languageName">Name of the language.</param>
        /// <param name="category">The category.</param>      
        /// <returns>
        /// Returns the list of resources for a specific language and category
        /// </returns>
        private ReadOnlyCollection<Resource> GetResources(string languageName, string category)
        {
            Func<ReadOnlyCollection<Resource>> getResource;
            string categoryName = category;

            if (string.IsNullOrEmpty(category))
            {
                categoryName = "ALL";
                getResource = new Func<ReadOnlyCollection<Resource>>(() => this.GetResourcesByLanguage(languageName).Values.ToList().AsReadOnly());
            }
            else
            {
                // Category matching uses Contains, so the category "A" also matches resources
                // whose category is "AB".
                getResource = new Func<ReadOnlyCollection<Resource>>(() => this.GetResourcesByLanguage(languageName).Values.Where(r => r.Category.Contains(category)).ToList().AsReadOnly());
            }

            // Get data from cache, so we take the default language resources as well
            var cacheKey = languageName + "__" + categoryName;

            return _cacheManager.Get("MULTILANGUAGE", cacheKey, getResource);
        }

        public string GetResource(string languageName, string key, string defaultValue)
        {
            var resources = GetResourcesByLanguage(languageName);
            var value = defaultValue;
            Resource resource;
            
            if (resources.TryGetValue(key, out resource))
            {
                value = resource.Value;
            }
            else if (resources.TryGetValue("EXT_" + key, out resource))
            {
                value = resource.Value;
            }

            // This is reached only when neither the plain key nor its "EXT_" form exists in this
            // language, because TryGetValue sets resource to null on a miss.
            if (resource == null)
            {
                var defaultLanguageName = GetDefaultLanguage();
                if (!defaultLanguageName.Equals(languageName))
                {
                    return GetResource(defaultLanguageName, key, defaultValue);
                }
            }

            if (string.IsNullOrWhiteSpace(value))
            {
                // A blank translated value is replaced by the resource's own default text only
                // when the caller gave no usable fallback. Otherwise the caller's fallback wins,
                // even over a stored default.
                value = resource?.DefaultValue != null && string.IsNullOrWhiteSpace(defaultValue) ? resource.DefaultValue : defaultValue;
            }
            
            return value;
        }

        /// <summary>
        /// Loads the default resources.
        /// </summary>
        public void LoadDefaultResources()
        {
            // The "MLNGDEFAULTS" flag makes the merge run once per cache lifetime. It is set only
            // after every active language has been merged.
            if (_cacheManager.GetData<bool?>("MULTILANGUAGE", "MLNGDEFAULTS") != null)
            {
                return;
            }

            lock (this.DefaultsLock)
            {
                if (_cacheManager.GetData<bool?>("MULTILANGUAGE", "MLNGDEFAULTS") != null)
                {
                    return;
                }

                this.AddDefaultResourcesInCache();
                _cacheManager.Add("MULTILANGUAGE", "MLNGDEFAULTS", true);
            }
        }

        /// <summary>
        /// Adds all default resources grouped by language.
        /// </summary>
        private void AddDefaultResourcesInCache()
        {
            var defaultResources = _catalogResourcesMultilanguageFacade.GetDefaultResources();
            var activeLanguageCodes = GetActiveLanguages();

            foreach (var languageCode in activeLanguageCodes)
            {
                // This may itself trigger the full active-language load the first time, so the
                // defaults are merged into freshly loaded dictionaries.
                var resources = GetResourcesByLanguage(languageCode);

                // Adding default resources (all) in cache
                foreach (var dr in defaultResources)
                {
                    Resource resource;
                    // A default resource unknown to the language is added as is. One already
                    // translated is merged, so the existing translation is kept alongside the
                    // default data.
                    if (!resources.ContainsKey(dr.Uri))
                    {
                        resource = _resourceServicesFacade.ConvertToDefaultResource(dr);
                    }
                    else
                    {
                        resource = _resourceServicesFacade.MergeWithDefaultResource(resources[dr.Uri], dr);
                    }

                    // The dictionary is the cached instance, so this write is visible to readers
                    // immediately. Re-adding below keeps the cache entry pointing to it.
                    resources[dr.Uri] = resource;
                }

                _cacheManager.Add("MULTILANGUAGE", languageCode, resources);
            }
        }

        /// <summary>
        /// Loads specific set of resources.
        /// </summary>
        /// <param name="parentObject">The parent object.</param>
        public void LoadSpecificResources(Guid parentObject)
        {
            // The upper-cased GUID marks that this parent's resources were already added. Its
            // value is the list of languages that were covered at that time.
            var parentKey = parentObject.ToString().ToUpper();
            if (_cacheManager.GetData<IEnumerable<string>>("MULTILANGUAGE", parentKey) != null)
            {
                return;
            }

            lock (this.LockObj)
            {
                if (_cacheManager.GetData<IEnumerable<string>>("MULTILANGUAGE", parentKey) != null)
                {
                    return;
                }

                var defaultLn = this.GetDefaultLanguage();
                var languages = GetActiveLanguages();

                // Resources are added before the marker is written, so a concurrent caller never
                // sees the marker while entries are still missing.
                AddSpecificResourcesInCache(parentObject, languages, defaultLn);
                _cacheManager.Add<IEnumerable<string>>("MULTILANGUAGE", parentKey, languages);
            }
        }

        /// <summary>
        /// Add specific resources for a component in cache for specific languages
        /// </summary>
        /// <param name="parentObject">The parent object.</param>
        /// <param name="languages">The languages.</param>
        /// <param name="defaultLn">The default ln.</param>
        private void AddSpecificResourcesInCache(Guid parentObject, IReadOnlyList<string> languages, string defaultLn)
        {
            var workspaceId = _catalogQlClientServices.GetWorkspaceId(_cacheManager);
            var entityResources = _catalogResourcesMultilanguageFacade.GetResources(parentObject);

            foreach (var language in languages)
            {
                var resources = this.GetResourcesByLanguage(language);

                foreach (var r in entityResources)
                {
                    var resource = _resourceServicesFacade.ConvertToResource(r, language, defaultLn, workspaceId);
                    // Component-specific entries are keyed "parentGuid:uri", so they cannot
                    // collide with global resource URIs in the same dictionary.
                    var key = parentObject + ":" + r.Uri;
                    resources[key] = resource;
                }

                _cacheManager.Add("MULTILANGUAGE", language, resources);
            }
        }

        /// <summary>
        /// Upload resources by an excel.
        /// Excel has an specific format
        /// </summary>
        /// <param name="resources">List of resources to be uploaded</param>
        /// <param name="languageCode">Language code</param>
        /// <returns>Returns if upload was successful or not</returns>
        public Tuple<bool, int> UploadExcelLanguage(Dictionary<string, List<Resource>> resources, string languageCode)
        {
            // Defaults must be merged before the upload so that the cloned dictionaries in
            // UpdateCachedResources keep them.
            LoadDefaultResources();

            var resourceHelper = new DefaultResourceHelper(this);
            var uploadOutput = new DefaultUploadOutput(this);
            var excelManager = new ExcelUploadManager(_resourceServicesFacade);
            
            // Upload codes are mapped the same way as lookup codes, so cache keys from upload and
            // read always agree.
            var languageName = this.GetMappedLanguage(languageCode);

            return excelManager.UploadExcelLanguage(resourceHelper, uploadOutput, resources, languageName);
        }

        /// <summary>
        /// Updates resource values for specific language in cache
        /// </summary>
        /// <param name="language">specific language to be updated</param>
        /// <param name="resources">resources to be updated</param>
        private void UpdateCachedResources(string language, List<Resource> resources)
        {
            // An empty upload leaves the cache untouched, so no copy is made and no category views
            // are dropped.
            if (resources.Count <= 0)
            {
                return;
            }

            var resourcesByLanguage = GetResourcesByLanguage(language);

            // The cached dictionary is copied instead of edited in place, so readers holding the
            // old instance never see a half-applied upload. The new instance then replaces it in
            // the cache as a whole.
            var clonedResourcesByLanguage = new ConcurrentDictionary<string, Resource>();

            // Creates a copy of the cached resources dictionary to be concurrency-safe
            foreach (var key in resourcesByLanguage.Keys)
            {
                clonedResourcesByLanguage.AddOrUpdate(key, resourcesByLanguage[key], (dicKey, oldValue) => resourcesByLanguage[key]);
            }

            var affectedCategories = new List<string>();

            foreach (var r in resources)
            {
                clonedResourcesByLanguage[r.Uri] = r;
                if (!affectedCategories.Contains(r.Category))
                {
                    affectedCategories.Add(r.Category);
                }
            }

            _cacheManager.Add("MULTILANGUAGE", language, clonedResourcesByLanguage);

            // Both the category view and the "ALL" view are derived from the per-language
            // dictionary, so both must be dropped after an update or GetResources keeps serving
            // stale lists. Removing "ALL" once per category is repeated but harmless.
            foreach (var category in affectedCategories)
            {
                _cacheManager.Remove("MULTILANGUAGE", language + "__" + category);
                _cacheManager.Remove("MULTILANGUAGE", language + "__" + "ALL");
            }
        }

        /// <summary>
        /// Release resources from the machine cache
        /// </summary>
        public void ReleaseResources()
        {
            // "*" is passed to the cache manager to clear the whole "MULTILANGUAGE" region,
            // including the load flags, so everything reloads lazily.
            _cacheManager.Remove("MULTILANGUAGE", "*");
        }

        /// <summary>
        /// ML: (Supports VS Server Side MultiLanguage).
        /// 
        /// In order to improve the performance regarding database calls, all the resources are
        /// loaded in memory upon the first invocation
        /// </summary>
        public void PreloadAllResources()
        {
            var defaultLanguageCode = GetDefaultLanguage();
            // Loading the default language also triggers the load of all active languages through
            // the completion flag.
            GetResourcesByLanguage(defaultLanguageCode);
        }

        /// <summary>
        /// Gets the client resources.
        /// </summary>
        /// <param name="languageCode">language code</param>
        /// <param name="categories">categories string array</param>
        /// <returns>
        /// The Json translations for the given language
        /// </returns>
        public JObject GetClientResources(string languageCode, IEnumerable<string> categories)
        {
            var languageName = this.GetMappedLanguage(languageCode);
            this.LoadDefaultResources();
            var clientResources = this.GetResourcesByCategory(languageName, categories);

            // Cultures are cached in the global cache per mapped language. A null result from
            // GetCulture is stored as well and looked up again on the next call, because null
            // reads as a miss.
            var cultureInfo = PrireNor.Cache.CCacheManager.GlobalCache.GetData("MULTILANGUAGE", "MULTILANGUAGE_CULTURE" + languageName)
                as Culture;

            if (cultureInfo == null)
            {
                // Getting culture from metadata
                cultureInfo = GetCulture(languageName);
                PrireNor.Cache.CCacheManager.GlobalCache.Add("MULTILANGUAGE", "MULTILANGUAGE_CULTURE" + languageName, cultureInfo);
            }

            if (cultureInfo != null)
            {
                clientResources.Add("dateFormat", cultureInfo.DateFormat);
                clientResources.Add("timeFormat", cultureInfo.TimeFormat);

                // A format is sent to the client only if it serialises to a non-empty string with
                // the shared settings. The same contract resolver is used so the property names
                // match.
                if (cultureInfo.NumericFormat != null && !string.IsNullOrEmpty(JsonConvert.SerializeObject(cultureInfo.NumericFormat, Settings)))
                {
                    clientResources.Add("numericFormat", JObject.FromObject(cultureInfo.NumericFormat, new JsonSerializer { ContractResolver = Settings.ContractResolver }));
                }

                if (cultureInfo.DatePickerRegional != null && !string.IsNullOrEmpty(JsonConvert.SerializeObject(cultureInfo.DatePickerRegional, Settings)))
                {
                    clientResources.Add("datePickerRegional", JObject.FromObject(cultureInfo.DatePickerRegional, new JsonSerializer { ContractResolver = Settings.ContractResolver }));
                }
            }

            return clientResources;
        }

        /// <summary>
        /// Gets the resources by category with an specific language.
        /// </summary>
        /// <param name="languageName">Language name (code)</param>
        /// <param name="categories">List of categories to be obtained</param>
        /// <returns>Json object with categories and their resources</returns>
        private JObject GetResourcesByCategory(string languageName, IEnumerable<string> categories)
        {
            var resources = new JObject();
            // No categories, or an empty list, returns every resource of the language through the
            // "ALL" view.
            if (categories == null || categories.Count() == 0)
            {
                foreach (var r in this.GetResources(languageName, null))
                {
                    // JObject.Add throws on a duplicate key; the "ALL" view holds each resource
                    // once, so no duplicate arises here.
                    resources.Add(r.Key, r.Value);
                }

                return resources;
            }

            foreach (var c in categories)
            {
                foreach (var r in this.GetResources(languageName, c))
                {
                    resources[r.Key] = r.Value;
                }
            }

            return resources;
        }

        #endregion

        /// <summary>
        /// Implements class <see cref="DefaultResourceHelper"/> that implements interface <see cref="IResourceHelper"/>
        /// </summary>
        private class DefaultResourceHelper : IResourceHelper
        {
            private DefaultResourceMultilanguageManager _manager;

            /// <summary>
            /// Initializes a new instance of the <see cref="DefaultResourceHelper"/> class.
            /// </summary>
            /// <param name="manager">Resource manager</param>
            public DefaultResourceHelper(DefaultResourceMultilanguageManager manager)
            {
                _manager = manager;
            }

            /// <summary>
            /// Gets all resources.
            /// </summary>
            /// <returns>return a list of resources</returns>
            public List<Prirenor.Interfaces.Multilanguage.CatalogResource> GetAllResources()
            {
                return _manager.GetAllResources();
            }

            /// <summary>
            /// Gets the resources for a specific language and category
            /// </summary>
            /// <param name="languageName">name of language to be obtained</param>
            /// <param name="category">Category to be obtained (null to get from all)</param>
            /// <returns>
            /// Returns a list of resources 
            /// </returns>
            public ReadOnlyCollection<Resource> GetResources(string languageName, string category)
            {
                return _manager.GetResources(languageName, category);
            }
        }

        /// <summary>
        /// Implements class <see cref="DefaultUploadOutput"/> that implements interface <see cref="IUploadOutput"/>
        /// </summary>
        private class DefaultUploadOutput : IUploadOutput
        {
            private readonly DefaultResourceMultilanguageManager _manager;

            /// <summary>
            /// Initializes a new instance of the <see cref="DefaultUploadOutput"/> class.
            /// </summary>
            /// <param name="manager">Resource manager</param>
            public DefaultUploadOutput(DefaultResourceMultilanguageManager manager)
            {
                _manager = manager;
            }

            /// <summary>
            /// Updates the resources for specific languages in the output
            /// </summary>
            /// <param name="affectedLanguages">languages affected</param>
            /// <param name="affectedResources">resources affected</param>
            public void UpdateResources(IEnumerable<string> affectedLanguages, List<Resource> affectedResources)
            {
                foreach (var language in affectedLanguages)
                {
                    _manager.UpdateCachedResources(language, affectedResources);
                }
            }
        }
    }
}
