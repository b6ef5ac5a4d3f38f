/*
 * Shared base for multilanguage managers. It keeps a language context in the cache manager under
 * one fixed region and key, and rebuilds it when the entry is missing or when a subclass calls
 * RefreshContext. The context holds the active languages, the global culture, the workspace id and
 * the changeset. Subclasses supply the active languages and map codes through the language mapper
 * against that context. They turn catalog resources into strings or per-language lookup tables
 * through the resource services facade, whose result carries both a value and a default value.
 * Culture names must match a pattern before they reach the language service.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Prirenor.Catalog.Interfaces;
using Prirenor.Interfaces.Multilanguage;
using Prirenor.Interfaces.Multilanguage.Model;
using Prirenor.Metadata.Cache;
using Prirenor.Metadata.Configuration.Business;
using Prirenor.Metadata.Interfaces;
using Prirenor.Metadata.Multilanguage;
using Prirenor.Metadata.Workspace;
using Prirenor.Injection.Factories;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

using System;

namespace PrireNor.Resources.Multilanguage
{
    internal abstract class BaseResourceMultilanguageManager
    {
        private readonly ICacheManager _cacheManager;
        private readonly IMetadataManager _metadataManager;
        private readonly ILanguageServicesFacade _languageServiceFacade;
        private readonly IResourceServicesFacade _resourceServicesFacade;
        private readonly ICatalogQLClientServices _catalogQlClientServices;
        private readonly ILanguageMapper _languageMapper;

        /// <summary>
        /// Shared with subclasses for JSON serialization with camelCase property names.
        /// </summary>
        protected readonly JsonSerializerSettings Settings;

        public abstract IReadOnlyList<string> GetActiveLanguages();

        public BaseResourceMultilanguageManager(
            ICacheManager cacheManager,
            IMetadataManager metadataManager,
            ILanguageServicesHelperFactory languageServiceFacadeFactory,
            IResourceServicesFacade resourceServicesFacade,
            ICatalogQLClientServices catalogQlClientServices,
            ILanguageMapper languageMapper)
        {
            _cacheManager = cacheManager;
            _metadataManager = metadataManager;
            _resourceServicesFacade = resourceServicesFacade;
            _catalogQlClientServices = catalogQlClientServices;
            _languageMapper = languageMapper;
            // The language facade is fixed to the DB persistence type at construction, so
            // GetCulture always looks cultures up through that implementation.
            _languageServiceFacade = languageServiceFacadeFactory.GetInstance(LanguagePersistenceType.DB);
            Settings = new JsonSerializerSettings
            {
                ContractResolver = new CamelCasePropertyNamesContractResolver()
            };
        }

        /// <summary>
        /// Every read goes through the cache, so a context rebuilt by RefreshContext is seen on the
        /// next access.
        /// </summary>
        protected LanguageContext Context => GetCurrentContext();

        private LanguageContext GetCurrentContext()
        {
            var context = _cacheManager.GetData<LanguageContext>("MULTILANGUAGE", "LANGUAGE_CONTEXT");

            // A null entry means no context is cached. Building one calls GetActiveLanguages, so
            // an override that reads Context while the cache is empty would recurse without end.
            if (context == null)
            {
                context = BuildContext();
                _cacheManager.Add("MULTILANGUAGE", "LANGUAGE_CONTEXT", context);
            }

            return context;
        }

        /// <summary>
        /// Rebuilds unconditionally and stores the result under the same region and key that
        /// GetCurrentContext reads.
        /// </summary>
        protected void RefreshContext()
        {
            var context = BuildContext();
            _cacheManager.Add("MULTILANGUAGE", "LANGUAGE_CONTEXT", context);
        }

        private LanguageContext BuildContext()
        {
            var globalCulture = GetGlobalCultureOrNullIfNoneIsSet();
            var activeLanguages = GetActiveLanguages();
            var workspaceId = _catalogQlClientServices.GetWorkspaceId(_cacheManager);
            var workspaceChangeset = _catalogQlClientServices.GetWorkspaceChangeset();
            var context = new LanguageContext(activeLanguages, globalCulture, workspaceId, workspaceChangeset);
            return context;
        }

        protected string GetGlobalCultureOrNullIfNoneIsSet()
        {
            var businessConfiguration = _metadataManager.LoadBusinessConfiguration(_cacheManager);
            // Whitespace-only values count as unset, so a GlobalCulture of " " yields null rather
            // than a blank culture.
            if (string.IsNullOrWhiteSpace(businessConfiguration.GlobalCulture))
            {
                return null;
            }
            return businessConfiguration.GlobalCulture;
        }

        protected string GetMappedLanguage(string languageCode)
        {
            return _languageMapper.MapLanguage(Context, languageCode);
        }

        /// <summary>
        /// Falls back from the value to the default value, and returns null when both are null,
        /// empty or whitespace. For example, Value "" with DefaultValue "Save" returns "Save".
        /// </summary>
        protected string ConvertToValueIncludingDefault(CatalogResource resource, string language, string defaultLanguage, Guid workspaceId)
        {
            var resourceDto = _resourceServicesFacade.ConvertToResource(resource, language, defaultLanguage, workspaceId);

            var value = resourceDto.Value;
            if (!string.IsNullOrWhiteSpace(value))
            {
                return value;
            }

            if (!string.IsNullOrWhiteSpace(resourceDto.DefaultValue))
            {
                return resourceDto.DefaultValue;
            }

            return null;
        }

        /// <summary>
        /// Unlike ConvertToValueIncludingDefault, this never returns the default text. A blank
        /// value with any non-null default, even whitespace, yields an empty string, and the result
        /// is null only when the default is null too.
        /// </summary>
        protected string ConvertToValue(CatalogResource resource, string language, string defaultLanguage, Guid workspaceId)
        {
            var resourceDto = _resourceServicesFacade.ConvertToResource(resource, language, defaultLanguage, workspaceId);

            var value = resourceDto.Value;
            if (!string.IsNullOrWhiteSpace(value))
            {
                return value;
            }

            if (resourceDto.DefaultValue != null)
            {
                return string.Empty;
            }

            return null;
        }

        protected string ConvertToDefaultValue(CatalogResource resource, string language, string defaultLanguage, Guid workspaceId)
        {
            var resourceDto = _resourceServicesFacade.ConvertToResource(resource, language, defaultLanguage, workspaceId);
            return resourceDto.DefaultValue;
        }

        protected Culture GetCulture(string cultureName)
        {
            if (VerificateFormatCultureName(cultureName))
            {
                return _languageServiceFacade.GetCulture(cultureName);
            }
            throw new System.ApplicationException("Invalid localization culture name $" + cultureName);
        }

        protected bool VerificateFormatCultureName(string cultureName)
        {
            // Requires a letters-only first subtag of 1 to 8 characters, then any number of
            // hyphen-separated alphanumeric subtags of 1 to 8. "en-US" and "zh-Hant-TW" pass,
            // while "en_US" and "" fail. A null name makes IsMatch throw.
            Regex regex = new Regex(@"^[A-Za-z]{1,8}(-[A-Za-z0-9]{1,8})*$");
            return regex.IsMatch(cultureName);
        }

        /// <summary>
        /// Static, so the facade is passed in. Each requested language maps to a dictionary keyed
        /// by resource Uri. A duplicate language makes Add throw, and a later resource with the
        /// same Uri overwrites an earlier one. With no resources, each language still gets an empty
        /// dictionary. languagesToBuild is enumerated once per resource.
        /// </summary>
        protected static Dictionary<string, ConcurrentDictionary<string, Resource>> LoadLanguages(
            IResourceServicesFacade _resourceServicesFacade,
            IEnumerable<CatalogResource> allResources,
            IEnumerable<string> languagesToBuild,
            string defaultLanguage,
            Guid workspaceId)
        {
            var finalTraductions = new Dictionary<string, ConcurrentDictionary<string, Resource>>();

            foreach (var language in languagesToBuild)
            {
                finalTraductions.Add(language, new ConcurrentDictionary<string, Resource>());
            }

            foreach (var resource in allResources)
            {
                foreach (var language in languagesToBuild)
                {
                    var resourceDto = _resourceServicesFacade.ConvertToResource(resource, language, defaultLanguage, workspaceId);
                    finalTraductions[language][resourceDto.Uri] = resourceDto;
                }
            }
            return finalTraductions;
        }
    }
}
