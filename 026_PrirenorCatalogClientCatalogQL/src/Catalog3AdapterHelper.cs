/*
 * Converts catalog objects between the transport shape and the CatalogObject entities used by the
 * client. The two AdaptToCatalog3Response overloads take a JSON text or a list of common-library
 * objects. They map the same fields, and each hands its tag collection to the matching
 * LoadTagValues overload, which builds IndexValue name/value pairs. AdaptToCatalog3ChangeSet goes
 * the other way: it rewrites an outgoing change set's JSON. SetKey does the key rename it needs.
 * Nothing is cached between calls.
 */
using System;
using System.Collections.Generic;
using Prirenor.Catalog.Entities;
using Prirenor.Catalog.Interfaces;
using Prirenor.Catalog.Tags.Entities;
using Prirenor.Cloud.Catalog.Common;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Prirenor.Catalog.Client.CatalogQL
{
    internal static class Catalog3AdapterHelper
    {
        /// <summary>
        /// Expects a JSON object whose "objects" key holds an array; each element becomes one
        /// CatalogObject, in array order. An empty array gives an empty list.
        /// </summary>
        internal static List<CatalogObject> AdaptToCatalog3Response(string jsonResponse)
        {
            var catalogResponse = new List<CatalogObject>();
            var content = (JObject) JsonConvert.DeserializeObject(jsonResponse);
            var objects = content["objects"];

            foreach (JToken item in objects)
            {
                var parentId = item.Value<string>("parentId");
                var tags = LoadTagValues(item["tags"]);

                var hasOverride = item.Value<bool?>("hasOverride");

                // Guid.Parse throws FormatException when "id" is missing or malformed. An empty or
                // absent "parentId" becomes a null ParentId. DeployOnParent is filled from
                // "hasOverride", with null read as false.
                catalogResponse.Add(new CatalogObject
                {
                    Id = Guid.Parse(item.Value<string>("id")),
                    Name = item.Value<string>("name"),
                    ParentId = !string.IsNullOrEmpty(parentId) ? Guid.Parse(parentId) : (Guid?) null,
                    IsSystem = item.Value<bool?>("isSystem"),
                    IsInProduction = item.Value<bool?>("isInProduction"),
                    Type = (Objects) item.Value<int>("typeId"),
                    Content = item.Value<string>("contentAsString"),
                    Tags = tags,
                    HasOverride = item.Value<bool?>("hasOverride"),
                    DeployOnParent = hasOverride.HasValue ? hasOverride.Value : false,
                });
            }

            return catalogResponse;
        }

        /// <summary>
        /// Every element must be a Prirenor.Cloud.Catalog.Common.CatalogObject, or the foreach cast
        /// throws InvalidCastException. TypeId must have a value, since .Value on an empty nullable
        /// throws InvalidOperationException. A null DeployOnParent becomes false.
        /// </summary>
        internal static List<CatalogObject> AdaptToCatalog3Response(List<object> objects)
        {
            var catalogResponse = new List<CatalogObject>();

            foreach (Prirenor.Cloud.Catalog.Common.CatalogObject item in objects)
            {
                var parentId = item.ParentId;
                var tags = LoadTagValues(item.Tags);

                catalogResponse.Add(new CatalogObject
                {
                    Id = item.Id,
                    Name = item.Name,
                    ParentId = parentId.HasValue ? parentId : (Guid?) null,
                    IsSystem = item.IsSystem,
                    IsInProduction = item.IsInProduction,
                    Type = (Objects) item.TypeId.Value,
                    Content = item.Content,
                    Tags = tags,
                    HasOverride = item.HasOverride,
                    DeployOnParent = item.DeployOnParent.HasValue ? item.DeployOnParent.Value : false,
                });
            }

            return catalogResponse;
        }

        private static List<IndexValue> LoadTagValues(List<Prirenor.Cloud.Catalog.Common.CatalogObject.Tag> items)
        {
            var tags = new List<IndexValue>();
            // A null tag list yields null, not an empty list, so Tags stays null on the adapted
            // object.
            if (items == null) return null;
            foreach (var item in items)
            {
                var tag = new IndexValue();
                tag.IndexName = item.Name;
                tag.Value = item.Value;
                tags.Add(tag);
            }

            return tags;
        }

        private static List<IndexValue> LoadTagValues(JToken item)
        {
            var tags = new List<IndexValue>();
            var tagsArray = item as JArray;
            // Anything that is not a JSON array, including an absent "tags" key, yields null. An
            // empty array yields an empty list.
            if (tagsArray == null) return null;
            foreach (var tag in tagsArray)
            {
                var indexVal = new IndexValue();
                indexVal.IndexName = tag.Value<string>("name");
                indexVal.Value = tag.Value<string>("value");
                tags.Add(indexVal);
            }

            return tags;
        }

        /// <summary>
        /// Only non-delete actions are rewritten, and "action", "content" and "type" must be
        /// present on them. For example, a merge item keeps its other keys, has "content" renamed
        /// to "contentAsString", and gains "typeId" holding the integer of the Objects member named
        /// in "type". Delete items pass through unchanged. The whole object is then serialized back
        /// to a string.
        /// </summary>
        internal static string AdaptToCatalog3ChangeSet(string jsonChangeSet)
        {
            JObject jsonObj = JObject.Parse(jsonChangeSet);

            foreach (JToken item in jsonObj["changeSet"])
            {
                if (((JObject) item)["action"].ToString() != "delete")
                {
                    SetKey((JObject) item, item.Value<string>("content"), "contentAsString");
                    ((JObject) item)["typeId"] = (int) Enum.Parse(typeof(Objects), ((JObject) item)["type"].ToString());
                }
            }

            jsonChangeSet = JsonConvert.SerializeObject(jsonObj);

            return jsonChangeSet;
        }

        internal static void SetKey(JObject parent, JToken token, string newKey)
        {
            // Stores the token's string under newKey, then removes the "content" property whatever
            // newKey is. That makes it a rename only for the "content" key.
            parent[newKey] = token.Value<string>();
            parent.Property("content").Remove();
        }
    }
}
