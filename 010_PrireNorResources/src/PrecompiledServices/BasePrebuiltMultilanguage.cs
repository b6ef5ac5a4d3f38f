/*
 * Turns catalog resources into compact JSON objects keyed by resource URI, one per language, and
 * reads such JSON back into a read-only string map. Derived stores call
 * BuildResourceValueDictionaries or BuildClientResourcesJsonByLanguage to produce the text they
 * keep, passing a delegate that picks each resource's value for a language. Both builders stamp a
 * changeset entry into every object. BuildResourceValueDictionary parses stored text back, and
 * GetChangesetBuild reads that stamp from the parsed map, so writers and readers are tied together
 * by the shared changeset key.
 */
using PrireNor.Resources.Multilanguage;
using Prirenor.Interfaces.Multilanguage;
using Prirenor.Interfaces.Multilanguage.Model;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;
using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace PrireNor.Resources.PrecompiledServices
{
    internal class BasePrebuiltMultilanguage
    {
        /// <summary>
        /// Camel-case resolver used only for the culture format objects, so a property named Name
        /// is emitted as name.
        /// </summary>
        private static readonly JsonSerializerSettings CultureSettings = new JsonSerializerSettings
        {
            ContractResolver = new CamelCasePropertyNamesContractResolver()
        };

        /// <summary>
        /// Stored in the same object as the resource URIs; JObject.Add throws on a duplicate name,
        /// so a resource whose URI equals this string makes the stamping step throw.
        /// </summary>
        private const string BuildChangesetKey = "Workspace_changeset";

        /// <summary>
        /// Formatting.None yields single-line JSON with no indentation, keeping stored strings
        /// compact.
        /// </summary>
        private static readonly JsonSerializerSettings LocalSettings = new JsonSerializerSettings
                                                                       {
                                                                           Formatting = Formatting.None
                                                                       };

        /// <summary>
        /// Builds one JSON string per language, mapping each resource URI to what convertToValue
        /// returns for that resource, language, default language and workspace; duplicate language
        /// codes make ToDictionary throw.
        /// </summary>
        protected Dictionary<string, string> BuildResourceValueDictionaries
        (
            LanguageContext context,
            Func<CatalogResource, string, string, Guid, string> convertToValue,
            IEnumerable<CatalogResource> allResources,
            IEnumerable<string> languagesToBuild,
            Guid workspaceId
        )
        {
            // Extract resources by situation and store into dictionaries
            var buildResults = languagesToBuild
                .ToDictionary(lng => lng, x => new JObject());

            // URIs compare ignoring case, so the first resource with a URI wins for every
            // language; "Menu.Save" followed by "menu.save" keeps only the first.
            var havingValue = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

            foreach (var catalogResource in allResources)
            {
                if (havingValue.Contains(catalogResource.Uri))
                {
                    continue;
                }

                foreach (var kvp in buildResults)
                {
                    var val = convertToValue(catalogResource, kvp.Key, context.DefaultLanguage, workspaceId);
                    // Only null is dropped here; an empty string is stored as an empty value,
                    // unlike the client builder.
                    if (val != null)
                    {
                        kvp.Value.Add(catalogResource.Uri, val);
                    }
                }

                // Marked after all languages are tried, even if every conversion returned null, so
                // a later duplicate cannot fill the gaps.
                havingValue.Add(catalogResource.Uri);
            }

            foreach (var result in buildResults)
            {
                // The changeset goes in as text, which BuildResourceValueDictionary keeps and
                // GetChangesetBuild parses back to an int.
                result.Value.Add(BuildChangesetKey, context.Changeset.ToString());
            }

            // For languages "en" and "fr" the result has two entries, each a string like
            // {"Menu.Save":"Save","Workspace_changeset":"42"}.
            return buildResults.ToDictionary(kv => kv.Key, kv => JsonConvert.SerializeObject(kv.Value, LocalSettings));
        }

        /// <summary>
        /// Same pipeline as above, but keeps only resources in the given categories, drops null or
        /// whitespace values and appends the culture's formats to each language object.
        /// </summary>
        protected Dictionary<string, string> BuildClientResourcesJsonByLanguage
        (
            LanguageContext context,
            Func<CatalogResource, string, string, Guid, string> convertResourceToValue,
            IResourceConverterHelper converter,
            IEnumerable<CatalogResource> allResources,
            IEnumerable<string> languagesToBuild,
            IEnumerable<string> categories,
            Guid workspaceId
        )
        {
            // Extract resources by situation and store into dictionaries
            var buildResults = languagesToBuild
                .ToDictionary(lng => lng, x => new JObject());

            // Converts resource into specific client value
            var havingValue = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            var categoriesFilter = new HashSet<string>(categories, StringComparer.OrdinalIgnoreCase);

            foreach (var resource in allResources)
            {
                // The category test comes first, so an excluded resource never marks its URI; a
                // later resource with that URI and an allowed category is still used.
                if (!categoriesFilter.Contains(resource.Category) || havingValue.Contains(resource.Uri))
                {
                    continue;
                }

                foreach (var kvp in buildResults)
                {
                    var convertedResource = convertResourceToValue(resource, kvp.Key, context.DefaultLanguage, workspaceId);
                    if (!string.IsNullOrWhiteSpace(convertedResource))
                    {
                        kvp.Value.Add(resource.Uri, convertedResource);
                    }
                }

                havingValue.Add(resource.Uri);
            }

            foreach (var result in buildResults)
            {
                result.Value.Add(BuildChangesetKey, context.Changeset.ToString());

                // With no culture for a code, the object keeps its resources and changeset but
                // gets no format entries.
                var culture = converter.GetCulture(result.Key);
                if (culture == null)
                {
                    continue;
                }

                result.Value.Add("dateFormat", culture.DateFormat);
                result.Value.Add("timeFormat", culture.TimeFormat);

                // A null object is skipped, since JObject.FromObject would throw for it.
                if (culture.NumericFormat != null && !string.IsNullOrEmpty(JsonConvert.SerializeObject(culture.NumericFormat, CultureSettings)))
                {
                    // Added as a nested JSON object, not a string, using the camel-case resolver.
                    result.Value.Add("numericFormat", JObject.FromObject(
                        culture.NumericFormat,
                        new JsonSerializer
                        {
                            ContractResolver = CultureSettings.ContractResolver
                        }));
                }

                if (culture.DatePickerRegional != null && !string.IsNullOrEmpty(JsonConvert.SerializeObject(culture.DatePickerRegional, CultureSettings)))
                {
                    result.Value.Add("datePickerRegional", JObject.FromObject(
                        culture.DatePickerRegional,
                        new JsonSerializer
                        {
                            ContractResolver = CultureSettings.ContractResolver
                        }));
                }
            }

            return buildResults.ToDictionary(kv => kv.Key, kv => JsonConvert.SerializeObject(kv.Value, LocalSettings));
        }

        /// <summary>
        /// Walks the JSON token by token and keeps each property whose value is a string; numbers,
        /// booleans, nulls and arrays are skipped, and a repeated name makes Dictionary.Add throw
        /// since keys compare case-sensitively.
        /// </summary>
        protected static ReadOnlyDictionary<string, string> BuildResourceValueDictionary(TextReader txtReader)
        {
            var resultDictionary = new Dictionary<string, string>();

            var reader = new JsonTextReader(txtReader);

            var read = reader.Read();
            while (read)
            {
                if (reader.TokenType == JsonToken.PropertyName)
                {
                    var property = (string)reader.Value;

                    // After the value token is read, continue bypasses the read at the loop's end,
                    // so a non-string token is examined again; an object start is then walked into
                    // and its string properties are added by their own names.
                    read = reader.Read();
                    if (reader.TokenType != JsonToken.String)
                    {
                        continue;
                    }

                    var value = (string)reader.Value;

                    resultDictionary.Add(property, value);
                }

                read = reader.Read();
            }

            return new ReadOnlyDictionary<string, string>(resultDictionary);
        }

        /// <summary>
        /// Returns null when the key is absent; int.Parse throws FormatException on text that is
        /// not an integer.
        /// </summary>
        public int? GetChangesetBuild(ReadOnlyDictionary<string, string> resources)
        {
            if (resources.TryGetValue(BuildChangesetKey, out string value))
            {
                return int.Parse(value);
            }

            return null;
        }

        private static Tuple<bool, string> GetCatalogValue(CatalogResource catalogResource, string languageCode, string defaultLanguageCode)
        {
            var resourceValues = new LanguageValue[4];
            foreach (var langValue in catalogResource.Languages)
            {
                if (langValue.Code.Equals(languageCode))
                {
                    resourceValues[0] = langValue;
                }
                else if (langValue.Code.Equals(languageCode.Split('-')[0]))
                {
                    resourceValues[1] = langValue;
                }
                else if (langValue.Code.Equals(defaultLanguageCode))
                {
                    resourceValues[2] = langValue;
                }
                else if (langValue.Code.Equals("en"))
                {
                    resourceValues[3] = langValue;
                }
            }

            var resourceCatalog = false;
            string textValue = null;
            foreach (var lang in resourceValues)
            {
                if (lang != null)
                {
                    textValue = lang.Value;
                    resourceCatalog = true;

                    break;
                }
            }

            return Tuple.Create(resourceCatalog, !string.IsNullOrWhiteSpace(textValue) ? textValue : catalogResource.DefaultValue);
        }
    }
}
