/*
 * Serves localized resource strings, client resource JSON and active-language lists, and keeps
 * every result in the cache manager's "MULTILANGUAGE" region. Each lookup maps the requested code
 * to a servable language, checks the cache, then takes a lock and checks again before filling it.
 * To fill the cache it first asks the precompiled preloader for stored dictionaries. When they are
 * missing or older than the context changeset, RebuildAllResources regenerates every language at
 * once. Excel uploads go through the nested helper and output classes, which save changes, force a
 * rebuild and clear the region.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using Prirenor.Catalog.Interfaces;
using Prirenor.Injection.Attributes;
using Prirenor.Interfaces.Multilanguage;
using Prirenor.Interfaces.Multilanguage.Model;
using Prirenor.Metadata.Cache;
using Prirenor.Metadata.Configuration.Business;
using Prirenor.Metadata.Interfaces;
using Prirenor.Metadata.Multilanguage;
using Prirenor.Metadata.Workspace;
using PrireNor.Resources.PrecompiledServices;
using JObject = Newtonsoft.Json.Linq.JObject;

namespace PrireNor.Resources.Multilanguage
{
    /// <summary>
    /// Runs as a singleton, so the lock objects and the cache region below are shared by every
    /// caller of the process.
    /// </summary>
    [DefaultLifetimeScope(LifetimeScopeType.Singleton)]
    internal class DBPrecalculatedResourceMultilanguageManager : BaseResourceMultilanguageManager, IMultilanguageManager
    {
        private readonly ICacheManager _cacheManager;
        private readonly IMetadataManager _metadataManager;
        private readonly ICatalogQLClientServices _catalogQlClientServices;
        private readonly ILanguageServicesFacade _languageServiceFacade;
        private readonly ICatalogResourcesMultilanguageFacade _catalogResourcesMultilanguageFacade;
        private readonly IResourceServicesFacade _resourceServicesFacade;
        private readonly IPrecompiledMultilanguage _multilanguagePreloader;
        /// <summary>
        /// Each lock guards its own double-checked cache fill: active languages, per-language and
        /// default dictionaries (which share _lockObject), the full rebuild, and the
        /// resource-object dictionaries.
        /// </summary>
        private readonly object ActiveLnLock = new object();
        private readonly object _lockObject = new object();
        private readonly object buildLock = new object();
        private readonly object ResourcesLock = new object();

        public DBPrecalculatedResourceMultilanguageManager(
            ICacheManager cacheManager,
            IMetadataManager metadataManager,
            ICatalogQLClientServices catalogQlClientServices,
            ILanguageServicesHelperFactory languageServiceFacadeFactory,
            ICatalogResourcesMultilanguageFacade catalogResourcesMultilanguageFacade,
            IResourceServicesFacade resourceServicesFacade,
            ILanguageMapper languageMapper,
            IPrecompiledMultilanguageFactory preloaderFactory)
            : base(cacheManager, metadataManager, languageServiceFacadeFactory, resourceServicesFacade, catalogQlClientServices, languageMapper)
        {
            _cacheManager = cacheManager;
            _metadataManager = metadataManager;
            _catalogQlClientServices = catalogQlClientServices;
            _catalogResourcesMultilanguageFacade = catalogResourcesMultilanguageFacade;
            _resourceServicesFacade = resourceServicesFacade;
            // Active-language queries go through the Internal persistence instance; the base class
            // receives the factory itself.
            _languageServiceFacade = languageServiceFacadeFactory.GetInstance(LanguagePersistenceType.Internal);
            // A single preloader of type All stores and returns the value dictionaries, default
            // dictionary and client JSON used below.
            _multilanguagePreloader = preloaderFactory.GetInstance(PrecompiledMultilanguageType.All);
        }

        private List<CatalogResource> GetAllResources()
        {
            return _catalogResourcesMultilanguageFacade.GetAllExcept(null);
        }

        public ConcurrentDictionary<string, Resource> GetResourcesByLanguage(string languageCode)
        {
            // An empty or null code falls back to the current thread's UI culture, e.g. "fr-FR".
            if (string.IsNullOrEmpty(languageCode))
            {
                languageCode = Thread.CurrentThread.CurrentUICulture.Name;
            }
            // The cache key is the mapped code, so requests for "es-CO" and "es" that map to the
            // same language share one entry.
            string mappedLanguageName = GetMappedLanguage(languageCode);

            var cachedValue = _cacheManager.GetData<ConcurrentDictionary<string, Resource>>("MULTILANGUAGE", mappedLanguageName);
            if (cachedValue == null)
            {
                lock (ResourcesLock)
                {
                    // Checks again under the lock, because another thread may have filled the
                    // entry while this one waited.
                    cachedValue = _cacheManager.GetData<ConcurrentDictionary<string, Resource>>("MULTILANGUAGE", mappedLanguageName);
                    if (cachedValue == null)
                    {
                        string defaultLanguage = Context.DefaultLanguage;
                        var workspaceId = _catalogQlClientServices.GetWorkspaceId(_cacheManager);
                        var resources = GetAllResources();
                        // Loads only the one mapped language and takes its entry from the returned
                        // set before caching it.
                        cachedValue = LoadLanguages(_resourceServicesFacade, resources, new List<string> { mappedLanguageName }, defaultLanguage, workspaceId)[mappedLanguageName];
                        _cacheManager.Add("MULTILANGUAGE", mappedLanguageName, cachedValue);
                    }
                }
            }

            return cachedValue;
        }

        public string GetDefaultLanguage()
        {
            return _metadataManager.GetDefaultLanguage(_cacheManager);
        }

        /// <summary>
        /// Returns the active language codes, with the workspace default appended if the language
        /// service did not list it.
        /// </summary>
        public override IReadOnlyList<string> GetActiveLanguages()
        {
            List<string> cachedValue = _cacheManager.GetData<List<string>>("MULTILANGUAGE", "ACTIVE_LANGUAGES");
            if (cachedValue == null)
            {
                lock (ActiveLnLock)
                {
                    cachedValue = _cacheManager.GetData<List<string>>("MULTILANGUAGE", "ACTIVE_LANGUAGES");
                    if (cachedValue == null)
                    {
                        string defaultLanguage = GetDefaultLanguage();
                        // The list built here is cached and returned by reference, so later
                        // callers receive the same list instance.
                        cachedValue = _languageServiceFacade.GetActiveLanguages().Select(p => p.Code).ToList();

                        if (!cachedValue.Contains(defaultLanguage))
                        {
                            cachedValue.Add(defaultLanguage);
                        }
                        _cacheManager.Add("MULTILANGUAGE", "ACTIVE_LANGUAGES", cachedValue);
                    }
                }
            }

            return cachedValue;
        }

        public ReadOnlyCollection<Resource> GetResources(string languageName)
        {
            return GetResourcesByLanguage(languageName).Values.ToList().AsReadOnly();
        }

        /// <summary>
        /// Lookup order is the language's own value, its "EXT_"-prefixed key, the default
        /// dictionary's value and its "EXT_" key, except that a non-blank defaultValue from the
        /// caller beats both default-dictionary values.
        /// </summary>
        public string GetResource(string languageName, string key, string defaultValue)
        {
            string rtnValue = GetResourceValue(key, languageName);

            if (rtnValue == null)
            {
                rtnValue = GetResourceValue("EXT_" + key, languageName);
            }

            if (rtnValue == null)
            {
                rtnValue = GetDefaultResourceValue(key);
                if (rtnValue == null)
                {
                    rtnValue = GetDefaultResourceValue("EXT_" + key);
                }

                // For example, with "Save" missing in "fr": a caller default of "Guardar" returns
                // "Guardar", while a blank caller default returns the default dictionary's "Save".
                if (!string.IsNullOrWhiteSpace(defaultValue))
                {
                    return defaultValue;
                }

                // The default lookups yield only null or non-blank text, so this branch is reached
                // only when both were null, and then it returns the caller's blank or null
                // defaultValue.
                if (string.IsNullOrWhiteSpace(rtnValue))
                {
                    rtnValue = rtnValue ?? defaultValue;
                }
            }

            return rtnValue;
        }

        /// <summary>
        /// Treats a stored blank or whitespace value the same as a missing key, so GetResource
        /// moves on to the next fallback.
        /// </summary>
        private string GetResourceValue(string key, string languageCode)
        {
            string value;
            if (GetResourcesDictionaryForLanguage(languageCode).TryGetValue(key, out value))
            {
                if (!string.IsNullOrWhiteSpace(value))
                {
                    return value;
                }
            }
            return null;
        }

        private string GetDefaultResourceValue(string key)
        {
            string value;
            if (GetDefaultResourcesDictionary().TryGetValue(key, out value))
            {
                if (!string.IsNullOrWhiteSpace(value))
                {
                    return value;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the stored key-to-value dictionary for one mapped language and caches it under
        /// "PRELOADED-" plus that code.
        /// </summary>
        private ReadOnlyDictionary<string, string> GetResourcesDictionaryForLanguage(string language)
        {
            string mappedLanguage = GetMappedLanguage(language);
            string cachKey = BuildLanguageKey(mappedLanguage);

            var cachedValue = _cacheManager.GetData<ReadOnlyDictionary<string, string>>("MULTILANGUAGE", cachKey);
            if (cachedValue == null)
            {
                lock (_lockObject)
                {
                    cachedValue = _cacheManager.GetData<ReadOnlyDictionary<string, string>>("MULTILANGUAGE", cachKey);
                    if (cachedValue == null)
                    {
                        cachedValue = _multilanguagePreloader.GetResourceValueDictionary(Context, mappedLanguage);
                        // A stored dictionary is reused only when its build changeset is known and
                        // not below the context's; e.g. build 41 against changeset 42 triggers a
                        // rebuild.
                        bool doRebuild = cachedValue == null;
                        if (cachedValue != null)
                        {
                            int? changesetBuild = _multilanguagePreloader.GetChangesetBuild(cachedValue);
                            doRebuild = !changesetBuild.HasValue || changesetBuild.Value < Context.Changeset;
                        }

                        if (doRebuild)
                        {
                            // Forces the rebuild when a stale dictionary existed, because an
                            // already-set ML_BUILD marker would otherwise skip it; when nothing
                            // was stored, the unforced path is used.
                            RebuildAllResources(cachedValue != null);
                            cachedValue = _multilanguagePreloader.GetResourceValueDictionary(Context, mappedLanguage);
                            if (cachedValue == null)
                            {
                                // Reached when even a rebuild produced no dictionary for the
                                // mapped code; the message shows both the requested and the mapped
                                // code.
                                throw new Exception("language mapping not found: " + language + " => " + mappedLanguage);
                            }
                        }
                        _cacheManager.Add("MULTILANGUAGE", cachKey, cachedValue);
                    }
                }
            }

            return cachedValue;
        }

        /// <summary>
        /// Unlike the per-language path, this one does no changeset check: any stored default
        /// dictionary is accepted and cached under "PRELOADED_DEFAULT".
        /// </summary>
        private ReadOnlyDictionary<string, string> GetDefaultResourcesDictionary()
        {
            var key = "PRELOADED_DEFAULT";
            var cachedValue = _cacheManager.GetData<ReadOnlyDictionary<string, string>>("MULTILANGUAGE", key);
            if (cachedValue == null)
            {
                // Shares _lockObject with the per-language fill, so the two fills never run at the
                // same time.
                lock (_lockObject)
                {
                    cachedValue = _cacheManager.GetData<ReadOnlyDictionary<string, string>>("MULTILANGUAGE", key);
                    if (cachedValue == null)
                    {
                        cachedValue = _multilanguagePreloader.GetDefaultResourceValueDictionary(Context);
                        if (cachedValue == null)
                        {
                            // Unforced rebuild, so nothing is regenerated if the ML_BUILD marker
                            // is already present; the exception below then follows if the
                            // dictionary is still absent.
                            BuildResourcesForDefaultValues();
                            cachedValue = _multilanguagePreloader.GetDefaultResourceValueDictionary(Context);
                            if (cachedValue == null)
                            {
                                throw new Exception("default language dictionary not found");
                            }
                        }
                        _cacheManager.Add("MULTILANGUAGE", key, cachedValue);
                    }
                }
            }

            return cachedValue;
        }

        private void BuildResourcesForDefaultValues()
        {
            RebuildAllResources();
        }

        private void BuildResourcesForLanguage(string mappedlanguage)
        {
            RebuildAllResources();
        }

        private string BuildLanguageKey(string languageCode)
        {
            // For example, "fr" yields the cache key "PRELOADED-fr".
            return string.Format("PRELOADED-" + languageCode);
        }

        public void LoadSpecificResources(Guid parentObject)
        {
        }

        public void ReleaseResources()
        {
            // The key "*" is passed for the MULTILANGUAGE region, which holds every entry this
            // class caches, the ML_BUILD marker among them.
            _cacheManager.Remove("MULTILANGUAGE", "*");
        }

        public void PreloadAllResources()
        {
        }

        public JObject GetClientResources(string languageName, IEnumerable<string> categories)
        {
            string mappedLanguage = GetMappedLanguage(languageName);
            // Client JSON is read straight from the preloader and is not put in the cache manager.
            var clientResources = _multilanguagePreloader.GetClientResources(Context, mappedLanguage);
            if (clientResources == null)
            {
                // On a miss this runs the unforced full rebuild and reads the preloader once more
                // before parsing the text as a JSON object.
                BuildResourcesForLanguage(mappedLanguage);
                clientResources = _multilanguagePreloader.GetClientResources(Context, mappedLanguage);
            }

            return JObject.Parse(clientResources);
        }

        public Tuple<bool, int> UploadExcelLanguage(Dictionary<string, List<Resource>> resources, string languageCode)
        {
            // The helper and output wrap this manager so that ExcelUploadManager reads and
            // refreshes resources through it; the upload uses the mapped language code.
            var resourceHelper = new PrecalculatedResourceHelper(this);
            var uploadOutput = new PrecalculatedUploadOutput(this);
            var uploadManager = new ExcelUploadManager(_resourceServicesFacade);
            string mappedLanguageName = GetMappedLanguage(languageCode);

            return uploadManager.UploadExcelLanguage(resourceHelper, uploadOutput, resources, mappedLanguageName);
        }

        /// <summary>
        /// Gives the upload manager category-grouped resources, building the grouping on the first
        /// GetResources call for that call's language and reusing it for every later call.
        /// </summary>
        private class PrecalculatedResourceHelper : IResourceHelper
        {
            private readonly DBPrecalculatedResourceMultilanguageManager _manager;
            private Dictionary<string, ReadOnlyCollection<Resource>> resourcesByCategory;

            public PrecalculatedResourceHelper(DBPrecalculatedResourceMultilanguageManager manager)
            {
                _manager = manager;
            }

            public List<CatalogResource> GetAllResources()
            {
                return _manager.GetAllResources();
            }

            public ReadOnlyCollection<Resource> GetResources(string languageName, string category)
            {
                if (resourcesByCategory == null)
                {
                    resourcesByCategory = _manager.GetAllResourcesByCategory(languageName);
                }
                ReadOnlyCollection<Resource> resources;
                if (resourcesByCategory.TryGetValue(category, out resources))
                {
                    return resources;
                }
                return new ReadOnlyCollection<Resource>(new Resource[] { });
            }
        }

        private class PrecalculatedUploadOutput : IUploadOutput
        {
            private readonly DBPrecalculatedResourceMultilanguageManager _manager;

            public PrecalculatedUploadOutput(DBPrecalculatedResourceMultilanguageManager manager)
            {
                _manager = manager;
            }

            /// <summary>
            /// Rebuilds everything rather than only the affected languages. The context is
            /// refreshed first so the rebuild sees current settings, and the cache is cleared last
            /// so lookups reload the rebuilt data.
            /// </summary>
            public void UpdateResources(IEnumerable<string> affectedLanguages, List<Resource> affectedResources)
            {
                _manager.RefreshContext();
                _manager.RebuildAllResources(true);
                _manager.ReleaseResources();
            }
        }

        /// <summary>
        /// Hands the preloader this manager's base-class conversion methods; a client value maps to
        /// ConvertToValueIncludingDefault.
        /// </summary>
        private class ResourceConverter : IResourceConverterHelper
        {
            private readonly DBPrecalculatedResourceMultilanguageManager _manager;

            public ResourceConverter(DBPrecalculatedResourceMultilanguageManager manager)
            {
                _manager = manager;
            }

            public string ConvertToValue(CatalogResource resource, string language, string defaultLanguage, Guid workspaceId)
            {
                return _manager.ConvertToValue(resource, language, defaultLanguage, workspaceId);
            }

            public string ConvertToClientValue(CatalogResource resource, string language, string defaultLanguage, Guid workspaceId)
            {
                return _manager.ConvertToValueIncludingDefault(resource, language, defaultLanguage, workspaceId);
            }

            public string ConvertToDefaultValue(CatalogResource resource, string language, string defaultLanguage, Guid workspaceId)
            {
                return _manager.ConvertToDefaultValue(resource, language, defaultLanguage, workspaceId);
            }

            public Culture GetCulture(string cultureName)
            {
                return _manager.GetCulture(cultureName);
            }
        }

        /// <summary>
        /// Groups one language's resources by Category, e.g. three resources in "client.workportal"
        /// and two in "extended" become two entries holding three and two items.
        /// </summary>
        private Dictionary<string, ReadOnlyCollection<Resource>> GetAllResourcesByCategory(string languageName)
        {
            return GetResourcesByLanguage(languageName)
                .GroupBy(kv => kv.Value.Category, kv => kv.Value)
                .ToDictionary(gs => gs.Key, gs => gs.ToList().AsReadOnly());
        }

        /// <summary>
        /// Regenerates default, per-language and client data for all available languages, unless
        /// the ML_BUILD marker already exists and no force is requested.
        /// </summary>
        protected void RebuildAllResources(bool forceRebuild = false)
        {
            // Only the marker's presence is tested here, not its value; the changeset comparison
            // happens in GetResourcesDictionaryForLanguage.
            int? current = _cacheManager.GetData<int?>("MULTILANGUAGE", "ML_BUILD");
            if (!current.HasValue || forceRebuild)
            {
                lock (buildLock)
                {
                    current = _cacheManager.GetData<int?>("MULTILANGUAGE", "ML_BUILD");
                    // Starts from the context changeset and replaces it with the workspace
                    // changeset only when a rebuild actually runs.
                    var changeset = Context.Changeset;
                    if (!current.HasValue || forceRebuild)
                    {
                        var resources = _catalogResourcesMultilanguageFacade.GetAllExcept(null);
                        var languages = Context.AvailableLanguages;
                        _catalogQlClientServices.GetWorkspaceId(_cacheManager);
                        changeset = _catalogQlClientServices.GetWorkspaceChangeset();
                        var converter = new ResourceConverter(this);
                        _multilanguagePreloader.SaveDefaultResourceValueDictionary(Context, converter, resources);
                        _multilanguagePreloader.SaveResourceValueDictionaries(Context, converter, resources, languages);
                        // Client JSON is generated only for these two categories.
                        _multilanguagePreloader.SaveClientResources(Context, converter, resources, languages, new[] { "client.workportal", "client.autotesting" });
                    }
                    // Written under the lock even when another thread already rebuilt, so the
                    // marker is always present after any call that reaches the lock.
                    _cacheManager.Add<int?>("MULTILANGUAGE", "ML_BUILD", changeset);
                }
            }
        }
    }
}
