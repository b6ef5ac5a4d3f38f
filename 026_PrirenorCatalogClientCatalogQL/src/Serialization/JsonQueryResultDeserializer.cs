/*
 * Turns a catalog query reply in JSON into a tree of CatalogObject entities. Deserialize picks the
 * array to read. ReadObjects maps each element, keeping a structured content value as text, and
 * recurses into children and catalogReferences. LoadTagValues gathers unlisted properties, plus
 * any tags array, as index values.
 */
using System.Collections.Generic;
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
        /// Reads a query reply: an array of objects, or an object holding them under "objects".
        /// Children and catalog references are read the same way; unknown properties become tags.
        /// </summary>
        public List<CatalogObject> Deserialize(string json)
        {
            var token = JToken.Parse(json);
            // A reply like {"objects":[...]} yields the inner array, and a bare array is read as
            // is. Any other shape fails the JArray cast, which gives an empty list.
            var items = token is JObject && token["objects"] != null ? token["objects"] : token;
            return ReadObjects(items as JArray);
        }

        private List<CatalogObject> ReadObjects(JArray items)
        {
            var result = new List<CatalogObject>();
            if (items == null)
            {
                return result;
            }

            foreach (var item in items)
            {
                // Null values are skipped so the entity's defaults stay. The converter applies to
                // every string-typed member, not only content.
                var catalogObject = item.ToObject<CatalogObject>(JsonSerializer.CreateDefault(new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore, Converters = { new ContentAsTextConverter() } }));
                // Whatever ToObject put in these lists is replaced by a recursive read of the raw
                // token, so nested items get the same content and tag handling. A missing array
                // leaves the list empty.
                catalogObject.Children.Clear();
                catalogObject.Children.AddRange(ReadObjects(item["children"] as JArray));
                catalogObject.CatalogReferences.Clear();
                catalogObject.CatalogReferences.AddRange(ReadObjects(item["catalogReferences"] as JArray));
                var tags = LoadTagValues(item);
                // Tags is only assigned when something was found, otherwise the entity keeps its
                // own value.
                if (tags != null && tags.Count > 0)
                {
                    catalogObject.Tags = tags;
                }

                result.Add(catalogObject);
            }

            return result;
        }

        /// <summary>
        /// Content may come as JSON rather than as a string; it is kept as its JSON text.
        /// </summary>
        private class ContentAsTextConverter : JsonConverter
        {
            public override bool CanConvert(System.Type objectType)
            {
                return objectType == typeof(string);
            }

            public override object ReadJson(JsonReader reader, System.Type objectType, object existingValue, JsonSerializer serializer)
            {
                var value = JToken.Load(reader);
                // Strings and nulls pass through. An object such as {"a":1} becomes the text
                // {"a":1} in compact form, and numbers or booleans become their JSON text.
                return value.Type == JTokenType.String || value.Type == JTokenType.Null ? (string)value : value.ToString(Formatting.None);
            }

            public override bool CanWrite
            {
                get { return false; }
            }

            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
            {
                throw new System.NotSupportedException();
            }
        }

        private List<IndexValue> LoadTagValues(JToken item)
        {
            var tags = new List<IndexValue>();
            // A non-object element, such as a bare string in the array, yields null, which the
            // caller treats as no tags.
            if (!(item is JObject) || item == null)
            {
                return null;
            }

            foreach (JProperty prop in ((JObject)item).Properties())
            {
                if (!IsCatalogObjectProperty(prop.Name))
                {
                    var tag = new IndexValue();
                    tag.IndexName = prop.Name;
                    // A string value stays plain text without quotes, while an object or array
                    // becomes indented JSON.
                    tag.Value = prop.Value.ToString();
                    tags.Add(tag);
                    continue;
                }
                else
                {
                    if (prop.Name == "tags") // SAAS BUG returns {tags:[{key:value}]}
                    {
                        // The tags array is re-read as IndexValue objects and appended after any
                        // unknown properties already collected.
                        tags.AddRange(JsonConvert.DeserializeObject<List<IndexValue>>(prop.Value.ToString()));
                        continue;
                    }
                }
            }

            return tags;
        }

        private bool IsCatalogObjectProperty(string propertyName)
        {
            // Names are matched case-sensitively against the reply's camelCase names, so "Id"
            // counts as unknown and becomes a tag.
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
