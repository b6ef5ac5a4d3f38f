/*
 * Stores and fetches prebuilt multilanguage JSON in the static global cache under the
 * "MULTILANGUAGE" region. Save methods build the JSON with the base class and write one entry per
 * language; typed getters read it back and parse it, while the raw interface methods move the same
 * strings unparsed. Every member uses the same three key shapes, PREBUILT_CR_{code} for client
 * resources, PREBUILT_{code} for value maps and PREBUILT_DEFAULT for the default-language map, so
 * data saved through either interface is visible through both. Entries last sixty seconds at low
 * priority, after which getters return null.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.IO;
using Prirenor.Injection.Attributes;
using Prirenor.Interfaces.Multilanguage;
using Prirenor.Interfaces.Multilanguage.Model;
using Prirenor.Metadata.Cache;
using PrireNor.Cache;
using PrireNor.Resources.Multilanguage;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace PrireNor.Resources.PrecompiledServices
{
    /// <summary>
    /// Registered as a singleton; it keeps no per-call state, as all data lives in the cache.
    /// </summary>
    [DefaultLifetimeScope(Prirenor.Injection.Attributes.LifetimeScopeType.Singleton)]
    internal class GlobalCachePrebuildMultilanguage : BasePrebuiltMultilanguage, IPrecompiledMultilanguage, IRawPrecompiledMultilanguage
    {
        private readonly ICacheManager _cacheManager;

        public GlobalCachePrebuildMultilanguage(ICacheManager  cacheManager)
        {
            _cacheManager = cacheManager;
            
        }
        /// <summary>
        /// Returns the stored JSON text unchanged, or null when the entry is absent or has expired.
        /// </summary>
        public string GetClientResources(LanguageContext context, string languageCode)
        {
            var languageKey = $"PREBUILT_CR_{languageCode}";
            return GetFromGlobalCache(languageKey);
        }

        public ReadOnlyDictionary<string, string> GetDefaultResourceValueDictionary(LanguageContext context)
        {
            var languageKey = "PREBUILT_DEFAULT";

            var data = GetFromGlobalCache(languageKey);
            // A miss stays null rather than becoming an empty map, letting callers tell the two
            // apart.
            return data == null ? null : BuildResourceValueDictionary(new StringReader(data));
        }

        public ReadOnlyDictionary<string, string> GetResourceValueDictionary(LanguageContext context, string languageCode)
        {
            var languageKey = $"PREBUILT_{languageCode}";

            var data = GetFromGlobalCache(languageKey);
            return data == null ? null : BuildResourceValueDictionary(new StringReader(data));
        }

        public void SaveClientResources(LanguageContext context, IResourceConverterHelper converter, IEnumerable<CatalogResource> allResources, IEnumerable<string> languagesToBuild, IEnumerable<string> categories)
        {
            // The converter is passed twice: its ConvertToClientValue as the per-resource delegate
            // and the converter itself for culture lookups.
            var allBuild = BuildClientResourcesJsonByLanguage(
                context,
                converter.ConvertToClientValue,
                converter,
                allResources,
                languagesToBuild,
                categories,
                context.WorkspaceId);

            // Each built language goes under its own key; languages not in languagesToBuild are
            // not touched.
            foreach (var build in allBuild)
            {
                var languageKey = $"PREBUILT_CR_{build.Key}";
                var data = build.Value;

                SaveToGlobalCache(languageKey, data);
            }
        }

        public void SaveDefaultResourceValueDictionary(LanguageContext context, IResourceConverterHelper converter, List<CatalogResource> allResources)
        {
            // Only the default language is built, so the loop below runs once.
            var allBuild = BuildResourceValueDictionaries(
                context,
                converter.ConvertToDefaultValue,
                allResources,
                new[] { context.DefaultLanguage },
                context.WorkspaceId);
            foreach (var build in allBuild)
            {
                var languageKey = "PREBUILT_DEFAULT";
                var data = build.Value;

                SaveToGlobalCache(languageKey, data);
            }
        }

        public void SaveResourceValueDictionaries(LanguageContext context, IResourceConverterHelper converter, IEnumerable<CatalogResource> allResources, IEnumerable<string> languagesToBuild)
        {
            var allBuild = BuildResourceValueDictionaries(
                context,
                converter.ConvertToValue,
                allResources,
                languagesToBuild,
                context.WorkspaceId);

            foreach (var build in allBuild)
            {
                var languageKey = $"PREBUILT_{build.Key}";
                var data = build.Value;

                SaveToGlobalCache(languageKey, data);
            }
        }

        /// <summary>
        /// Explicit interface member, reachable only through an IRawPrecompiledMultilanguage
        /// reference; it reads the same key as GetClientResources.
        /// </summary>
        string IRawPrecompiledMultilanguage.GetRawClientResources(LanguageContext context, string languageCode)
        {
            var languageKey = $"PREBUILT_CR_{languageCode}";
            return GetFromGlobalCache(languageKey);
        }

        string IRawPrecompiledMultilanguage.GetRawDefaultResourceValueDictionary(LanguageContext context)
        {
            var languageKey = "PREBUILT_DEFAULT";

            return GetFromGlobalCache(languageKey);
        }

        /// <summary>
        /// Same key as GetResourceValueDictionary, but the text is returned without parsing.
        /// </summary>
        string IRawPrecompiledMultilanguage.GetRawResourceValueData(LanguageContext context, string languageCode)
        {
            var languageKey = $"PREBUILT_{languageCode}";

            return GetFromGlobalCache(languageKey);
        }

        /// <summary>
        /// Writes the caller's JSON exactly as given; nothing checks that it parses.
        /// </summary>
        void IRawPrecompiledMultilanguage.SaveRawClientResources(LanguageContext context, string languageCode, string resourcesAsJson)
        {
            var languageKey = $"PREBUILT_CR_{languageCode}";

            SaveToGlobalCache(languageKey, resourcesAsJson);
        }

        void IRawPrecompiledMultilanguage.SaveRawDefaultResourceValueDictionary(LanguageContext context, string resourcesAsJson)
        {
            var languageKey = "PREBUILT_DEFAULT";
            SaveToGlobalCache(languageKey, resourcesAsJson);
        }

        void IRawPrecompiledMultilanguage.SaveRawResourceValueData(LanguageContext context, string languageCode, string resourcesAsJson)
        {
            var languageKey = $"PREBUILT_{languageCode}";
            SaveToGlobalCache(languageKey, resourcesAsJson);
        }

        /// <summary>
        /// The cache value is cast to string, and the getters above treat a null result as a miss.
        /// </summary>
        private string GetFromGlobalCache(string languageKey)
        {
            return (string)((CCacheManagerBase)CCacheManager.GlobalCache).GetData("MULTILANGUAGE", languageKey);
        }

        /// <summary>
        /// Every save goes through here with a sixty-second lifetime and low priority.
        /// </summary>
        private void SaveToGlobalCache(string languageKey, string resourcesAsJson)
        {
            CCacheManager.GlobalCache.Add(
                "MULTILANGUAGE",
                languageKey,
                resourcesAsJson,
                TimeSpan.FromSeconds(60),
                PrireNor.Cache.CacheItemPriority.Low);
        }
    }
}
