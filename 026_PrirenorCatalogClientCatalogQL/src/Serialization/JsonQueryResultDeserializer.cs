using System.Collections.Generic;
using Prirenor.Catalog.Client.Exceptions;
using Prirenor.Catalog.Entities;
using Prirenor.Catalog.Interfaces;
using Prirenor.Injection.Attributes;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Prirenor.Catalog.Client.CatalogQL.Serialization
{
    /// <summary>
    /// See <see cref="!:https://www.newtonsoft.com/json/help/html/U_References_dynamicproperties.htm" />
    /// </summary>
    [DefaultInterfaceImplementation(Type = typeof(IJsonQueryResultDeserializer), LifetimeScope = Injection.Attributes.LifetimeScopeType.Transient)]
    public class JsonQueryResultDeserializer : IJsonQueryResultDeserializer
    {
        /// <summary>
        /// Returns null for anything but a JSON object; an object with no extra properties gives an
        /// empty list.
        /// </summary>
        private List<IndexValue> LoadTagValues(JToken item)
        {
            var tags = new List<IndexValue>();
            if (!(item is JObject) || item == null)
            {
                return null;
            }

            foreach (JProperty prop in ((JObject)item).Properties())
            {
                // Any property not in the known list becomes a tag named after the property.
                if (!IsCatalogObjectProperty(prop.Name))
                {
                    var tag = new IndexValue();
                    tag.IndexName = prop.Name;
                    // A string value yields its raw text, while an object or array yields its JSON
                    // text.
                    tag.Value = prop.Value.ToString();
                    tags.Add(tag);
                    continue;
                }
                else
                {
                    // "tags" counts as a known property, yet its array of name/value entries is
                    // merged into the result. Every other known property is skipped.
                    if (prop.Name == "tags") // SAAS BUG returns {tags:[{key:value}]}
                    {
                        tags.AddRange(JsonConvert.DeserializeObject<List<IndexValue>>(prop.Value.ToString()));
                        continue;
                    }
                }
            }

            return tags;
        }

        /// <summary>
        /// Matching is exact and case-sensitive, so these camelCase names differ from the
        /// PascalCase ones stripped in Serialize.
        /// </summary>
        private bool IsCatalogObjectProperty(string propertyName)
        {
            if (propertyName == "id" ||
                propertyName == "parentId" ||
                propertyName == "name" ||
                propertyName == "type" ||
                propertyName == "typeId" ||
                propertyName == "content" ||
                propertyName == "deployOnParent" ||
                propertyName == "modifiedByUser" ||
                propertyName == "modifiedDate" ||
                propertyName == "version" ||
                propertyName == "references" ||
                propertyName == "indexes" ||
                propertyName == "localizableProperties" ||
                propertyName == "children" ||
                propertyName == "catalogReferences" ||
                propertyName == "isSystem" ||
                propertyName == "isInProduction" ||
                propertyName == "tags")
            {
                return true;
            }

            return false;
        }
    }
}
