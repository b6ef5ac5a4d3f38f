/*
 * Contract for the multilanguage resource store. It covers default and active languages,
 * per-language resource dictionaries keyed by string, single lookups with a default value, client
 * resources as JSON filtered by category, and Excel uploads that return a bool and an int. CA1024
 * is suppressed so the two getters can stay methods instead of properties.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Prirenor.Interfaces.Multilanguage.Model;
using Newtonsoft.Json.Linq;

namespace PrireNor.Resources.Multilanguage
{
    internal interface IMultilanguageManager
    {
        string GetDefaultLanguage();
        
#pragma warning disable CA1024
        IReadOnlyList<string> GetActiveLanguages();
        ConcurrentDictionary<string, Resource> GetResourcesByLanguage(string languageCode);
#pragma warning restore CA1024
        ReadOnlyCollection<Resource> GetResources(string languageName);
        string GetResource(string languageName, string key, string defaultValue);
        void LoadSpecificResources(Guid parentObject);
        JObject GetClientResources(string cultureName, IEnumerable<string> categories);
        Tuple<bool, int> UploadExcelLanguage(Dictionary<string, List<Resource>> resources, string languageName);
        void ReleaseResources();
        void PreloadAllResources();
    }
}
