/*
 * Builds a JSON array as text by appending braces, properties and commas to a shared
 * StringBuilder, turning lists of catalog objects into output. There are two paths. The select
 * path filters objects for each SelectItem through IQueryHelper.EvalWhere and fetches children and
 * references through IResponseBuilder. The index path looks objects up by Guid, links parents and
 * references within the given list, and writes each object with all its tags and content. Both
 * paths recurse through children and references, and the index path uses _writtenObjectsHash to
 * stop endless recursion on cycles.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Text;
using Prirenor.Catalog.Entities;
using Prirenor.Catalog.Serialization.Interfaces;
using Prirenor.Injection.Attributes;
using System.Linq;
using Prirenor.Catalog.BackwardCompatibility.Interfaces;
using Prirenor.Catalog.Interfaces;

namespace Prirenor.Catalog.Server.Serialization
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Transient)]
    class JsonResponseBuilder : IJsonResponseBuilder
    {
        /// <summary>
        /// Supplies the extra children and reference objects for a select item in the select path.
        /// </summary>
        IResponseBuilder _responseBuilder;
        /// <summary>
        /// Decides whether a select item asks for all data and which property names it lists.
        /// </summary>
        IQueryUtil _queryUtil;
        /// <summary>
        /// Evaluates a select item's where clause against one object and a parent Guid.
        /// </summary>
        IQueryHelper _queryHelper;
        /// <summary>
        /// Ids of objects whose children and references are being written on the current recursion
        /// path of the index path. An id is added before descending and removed after. So if A
        /// references B and B references A, the output is A, then B under A's references, then A
        /// again with header, tags and content but no nested arrays.
        /// </summary>
        Hashtable _writtenObjectsHash;

        /// <summary>
        /// Starts with an empty recursion guard, so the index path begins with no ids marked as in
        /// progress.
        /// </summary>
        public JsonResponseBuilder(IResponseBuilder responseBuilder, IQueryUtil queryUtil, IQueryHelper queryHelper)
        {
            _responseBuilder = responseBuilder;
            _queryUtil = queryUtil;
            _queryHelper = queryHelper;
            _writtenObjectsHash = new Hashtable();
        }

        /// <summary>
        /// Writes the whole result as one JSON array into jsonResponse and returns the same
        /// builder. Content is written as an escaped JSON string here, because useStringContent is
        /// passed as true.
        /// </summary>
        public StringBuilder BuildResponse(Select select, List<CatalogObject> catalogObjects, StringBuilder jsonResponse, IFileRepository repository)
        {
            // Evalues the select items, according to the catalogObjects for the current type
            BuildResponseJsonContent(select.Items, catalogObjects, null, jsonResponse, repository, true);

            return jsonResponse;
        }

        /// <summary>
        /// Same as BuildResponse, except that content is inserted as raw JSON unless
        /// useStringContent is set.
        /// </summary>
        public StringBuilder BuildResponseJsonContent(Select select, List<CatalogObject> catalogObjects, StringBuilder jsonResponse, IFileRepository repository,
            bool useStringContent = false)
        {
            BuildResponseJsonContent(select.Items, catalogObjects, null, jsonResponse, repository, useStringContent);

            return jsonResponse;
        }

        private void AppendCloseCurlyBrackets(StringBuilder json)
        {
            // The space after the brace is whitespace that JSON parsers ignore.
            json.Append("} ");
        }

        private void AppendCloseSquareBrackets(StringBuilder json)
        {
            json.Append("]");
        }

        private void AppendComma(StringBuilder json)
        {
            json.Append(",");
        }

        /// <summary>
        /// Text is appended as is, so callers must escape quotes and backslashes first. A null text
        /// appends nothing between the quotes and yields an empty string.
        /// </summary>
        private void AppendDoubleQuotedText(StringBuilder json, string text)
        {
            json.Append("\"").Append(text).Append("\"");
        }

        private void AppendOpenCurlyBrackets(StringBuilder json)
        {
            json.Append("{");
        }

        private void AppendOpenSquareBrackets(StringBuilder json)
        {
            json.Append("[");
        }

        /// <summary>
        /// Writes only the quoted name and the colon. The caller appends the value, which lets an
        /// array or raw JSON follow.
        /// </summary>
        private void AppendProperty(StringBuilder json, string propertyName)
        {
            AppendDoubleQuotedText(json, propertyName);
            json.Append(":");
        }

        private void AppendProperty(StringBuilder json, string propertyName, string propertyValue)
        {
            AppendProperty(json, propertyName);
            AppendDoubleQuotedText(json, propertyValue);
        }

        /// <summary>
        /// The value is appended unquoted and unescaped, so it must already be valid JSON, such as
        /// an object, array or number.
        /// </summary>
        private void AppendJsonProperty(StringBuilder json, string propertyName, string propertyValue)
        {
            AppendProperty(json, propertyName);
            json.Append(propertyValue);
        }

        /// <summary>
        /// Merges the items of an array string into json. Outer brackets are stripped, empty
        /// results are skipped without a comma, and numItems counts what was written. For example,
        /// "[1,2]", "[]" and "[3]" in turn give 1,2,3, with numItems ending at 2.
        /// </summary>
        private void AppendCommaSeparatedItem(StringBuilder json, string item, ref int numItems)
        {
            item = RemoveSquareBackets(item);
            if (!string.IsNullOrWhiteSpace(item))
            {
                if (numItems > 0)
                {
                    // insert a comma before any but first item
                    json.Append(",");
                }
                // append item string
                json.Append(item);
                numItems++;
            }
        }

        private string EncloseWithSquareBrackets(string json)
        {
            return "[" + json + "]";
        }

        /// <summary>
        /// Wraps the whole builder content in brackets by inserting at position zero.
        /// </summary>
        private void EncloseWithSquareBrackets(StringBuilder json)
        {
            json.Insert(0, "[");
            json.Append("]");
        }

        /// <summary>
        /// Trims the item and removes one pair of outer brackets only when both are present. "[a]"
        /// becomes "a", while "[a" is returned trimmed but otherwise unchanged.
        /// </summary>
        private string RemoveSquareBackets(string item)
        {
            item = item.Trim();
            if (item.StartsWith("[") && item.EndsWith("]"))
            {
                return item.Substring(1, item.Length - 2);
            }

            return item;
        }

        /// <summary>
        /// Index path for one select item. The lookup dictionary is built and relations are linked
        /// before anything is written, because writing reads the Children and CatalogReferences
        /// lists filled here.
        /// </summary>
        private void BuildResponseByIndex(IEnumerable<Guid> baseGuids, List<CatalogObject> catalogObjects, StringBuilder jsonResponse, bool useStringContent)
        {
            Dictionary<Guid, CatalogObject> catalogDictionary = FillCatalogObjectsDictionary(catalogObjects);

            ResolveCatalogObjectsParentsAndReferences(catalogObjects, catalogDictionary);

            // The comma counter starts at zero on each call, so it covers only the ids of this
            // select item.
            int totalItems = 0;

            // baseGuids is a lazy Select, so each id string is parsed here. A malformed string
            // makes the Guid constructor throw.
            foreach (Guid baseId in baseGuids)
            {
                totalItems = BuildResponseForIndexBaseId(jsonResponse, catalogDictionary, totalItems, baseId, useStringContent);
            }
        }

        /// <summary>
        /// Writes the object for one id, preceded by a comma when something was already written,
        /// and returns the updated count. Ids not found in the list are skipped with no output and
        /// no change to the count.
        /// </summary>
        private int BuildResponseForIndexBaseId(StringBuilder jsonResponse, Dictionary<Guid, CatalogObject> catalogDictionary, int totalItems, Guid baseId, bool useStringContent)
        {
            if (catalogDictionary.ContainsKey(baseId))
            {
                if (totalItems > 0)
                {
                    AppendComma(jsonResponse);
                }

                totalItems++;

                CatalogObject catalogObject = catalogDictionary[baseId];

                BuildResponseItemBodyByIndex(jsonResponse, catalogObject, useStringContent);
            }

            return totalItems;
        }

        /// <summary>
        /// When two objects share an Id, the first one in the list is kept.
        /// </summary>
        private static Dictionary<Guid, CatalogObject> FillCatalogObjectsDictionary(List<CatalogObject> catalogObjects)
        {
            Dictionary<Guid, CatalogObject> catalogDictionary = new Dictionary<Guid, CatalogObject>();

            catalogObjects.ForEach(catalogObject =>
            {
                if (!catalogDictionary.ContainsKey(catalogObject.Id))
                {
                    catalogDictionary.Add(catalogObject.Id, catalogObject);
                }
            });

            return catalogDictionary;
        }

        /// <summary>
        /// Links each object to its parent and to its reference targets. Only objects present in
        /// the list are linked, so a parent or target outside the list is left out of the nested
        /// output.
        /// </summary>
        private static void ResolveCatalogObjectsParentsAndReferences(List<CatalogObject> catalogObjects, 
            Dictionary<Guid, CatalogObject> catalogDictionary)
        {
            catalogObjects.ForEach((catalogObject) =>
            {
                ResolveCatalogObjectParent(catalogDictionary, catalogObject);

                ResolveCatalogObjectReferences(catalogDictionary, catalogObject);
            });
        }

        /// <summary>
        /// Adds the object to its parent's Children list. An object with no ParentId, or whose
        /// parent is not in the dictionary, is not added anywhere.
        /// </summary>
        private static void ResolveCatalogObjectParent(Dictionary<Guid, CatalogObject> catalogDictionary, CatalogObject catalogObject)
        {
            if (catalogObject.ParentId != null)
            {
                if (catalogDictionary.ContainsKey((Guid)catalogObject.ParentId))
                {
                    catalogDictionary[(Guid)catalogObject.ParentId].Children.Add(catalogObject);
                }
            }
        }

        /// <summary>
        /// Resolves each reference's Target Guid to the matching object in CatalogReferences,
        /// keeping the order of References and skipping targets that are not found.
        /// </summary>
        private static void ResolveCatalogObjectReferences(Dictionary<Guid, CatalogObject> catalogDictionary, CatalogObject catalogObject)
        {
            if (catalogObject.References != null && catalogObject.References.Count > 0)
            {
                catalogObject.References.ForEach((catalogReference) =>
                {
                    if (catalogDictionary.ContainsKey(catalogReference.Target))
                    {
                        catalogObject.CatalogReferences.Add(catalogDictionary[catalogReference.Target]);
                    }
                });
            }
        }

        /// <summary>
        /// Writes one object with its header, every tag and its content, with no select filter.
        /// Nested children and references are written only if the object is not already on the
        /// current path in _writtenObjectsHash.
        /// </summary>
        private void BuildResponseItemBodyByIndex(StringBuilder jsonResponse, CatalogObject catalogObject, bool useStringContent)
        {
            AppendOpenCurlyBrackets(jsonResponse);
            CreateHeader(catalogObject, jsonResponse);
            CreateItemTags(catalogObject, jsonResponse);

            CreateJsonContentResponse(catalogObject, jsonResponse, useStringContent);
                
            if (!_writtenObjectsHash.ContainsKey(catalogObject.Id))
            {
                _writtenObjectsHash.Add(catalogObject.Id, catalogObject.Id);
                BuildResponseForSubSelectWithJsonContentIndex(catalogObject, jsonResponse, useStringContent);
                // Removing the id after the subtree lets the same object appear again in a sibling
                // branch. Only repeats along one path are cut short.
                _writtenObjectsHash.Remove(catalogObject.Id);
            }

            AppendCloseCurlyBrackets(jsonResponse);
        }

        /// <summary>
        /// Select path without JSON content. Every select item writes into one array, and
        /// totalItems is passed by reference so that commas separate objects across all items.
        /// </summary>
        private void BuildResponse(SelectItem[] selectItems, List<CatalogObject> catalogObjects, Guid? parentGuid, StringBuilder json, IFileRepository repository)
        {
            AppendOpenSquareBrackets(json);

            int totalItems = 0;
            foreach (SelectItem item in selectItems)
            {
                BuildResponseForItem(item, catalogObjects, parentGuid, json, repository, ref totalItems);
            }

            AppendCloseSquareBrackets(json);
        }

        /// <summary>
        /// Each select item either names objects by Guid through Indexes or is matched by its where
        /// clause. Both kinds write into the same array.
        /// </summary>
        private void BuildResponseJsonContent(SelectItem[] selectItems, List<CatalogObject> catalogObjects, Guid? parentGuid, StringBuilder json, IFileRepository repository,
            bool useStringContent)
        {
            AppendOpenSquareBrackets(json);

            int totalItems = 0;
            foreach (SelectItem item in selectItems)
            {
                if (item.Indexes != null)
                {
                    IEnumerable<Guid> baseGuids = item.Indexes.Ids.Select(indexBaseStringId => new Guid(indexBaseStringId));

                    BuildResponseByIndex(baseGuids, catalogObjects, json, useStringContent);
                }
                else
                {
                    BuildResponseForItemJsonContent(item, catalogObjects, parentGuid, json, repository, ref totalItems, useStringContent);
                }
            }

            AppendCloseSquareBrackets(json);
        }

        /// <summary>
        /// Writes every object in the list that EvalWhere accepts for this item and parent Guid, in
        /// list order.
        /// </summary>
        private void BuildResponseForItem(SelectItem item, List<CatalogObject> catalogObjects, Guid? parentGuid, StringBuilder json, IFileRepository repository, ref int totalItems)
        {
            foreach (var catalogObject in catalogObjects)
            {
                if (_queryHelper.EvalWhere(catalogObject, item, parentGuid, repository))
                {
                    if (totalItems > 0)
                    {
                        AppendComma(json);
                    }
                    totalItems++;
                    AppendOpenCurlyBrackets(json);
                    // The header ends without a trailing comma, so tags and content each begin
                    // with their own comma.
                    CreateHeader(catalogObject, json);
                    CreateItemTags(item, catalogObject, json);
                    CreateContent(item, catalogObject, json);
                    BuildResponseForSubSelect(item, catalogObjects, catalogObject, json, repository);
                    AppendCloseCurlyBrackets(json);
                }
            }
        }

        /// <summary>
        /// Same as BuildResponseForItem, but content goes through CreateContentJsonContent and
        /// nested items keep the JSON content handling.
        /// </summary>
        private void BuildResponseForItemJsonContent(SelectItem item, List<CatalogObject> catalogObjects, Guid? parentGuid, StringBuilder json,
            IFileRepository repository, ref int totalItems, bool useStringContent)
        {
            foreach (var catalogObject in catalogObjects)
            {
                if (_queryHelper.EvalWhere(catalogObject, item, parentGuid, repository))
                {
                    if (totalItems > 0)
                    {
                        AppendComma(json);
                    }
                    totalItems++;
                    AppendOpenCurlyBrackets(json);
                    CreateHeader(catalogObject, json);
                    CreateItemTags(item, catalogObject, json);
                    CreateContentJsonContent(item, catalogObject, json, useStringContent);
                    BuildResponseForSubSelectWithJsonContent(item, catalogObjects, catalogObject, json, repository, useStringContent);
                    AppendCloseCurlyBrackets(json);
                }
            }
        }

        /// <summary>
        /// Children that BuildSelectResponse returns for this object's Id are appended to its
        /// Children list. They are then written, filtered again by item.Children with the object's
        /// Id as parent. References are handled the same way, but with no parent Guid.
        /// </summary>
        private void BuildResponseForSubSelect(SelectItem item, List<CatalogObject> catalogObjects, CatalogObject catalogObject, StringBuilder jsonResponse, IFileRepository repository)
        {
            if (item.Children != null)
            {
                catalogObject.Children.AddRange(_responseBuilder.BuildSelectResponse
                    (item.Children, catalogObjects, catalogObjects, catalogObject.Id, repository));

                CreateChildren(item, catalogObject.Children, catalogObject.Id, null, jsonResponse, repository);
            }

            if (item.References != null)
            {
                catalogObject.CatalogReferences.AddRange(
                    _responseBuilder.BuildReferencesSelectResponse(item.References, catalogObjects, catalogObjects, catalogObject, repository));

                CreateReferences(item, catalogObject.CatalogReferences, jsonResponse, repository);
            }
        }

        /// <summary>
        /// Same as BuildResponseForSubSelect, but writes the nested arrays through the JSON content
        /// path.
        /// </summary>
        private void BuildResponseForSubSelectWithJsonContent(SelectItem item, List<CatalogObject> catalogObjects, CatalogObject catalogObject, 
            StringBuilder jsonResponse, IFileRepository repository, bool useStringContent)
        {
            if (item.Children != null)
            {
                catalogObject.Children.AddRange(_responseBuilder.BuildSelectResponse
                    (item.Children, catalogObjects, catalogObjects, catalogObject.Id, repository));

                CreateChildrenJsonContent(item, catalogObject.Children, catalogObject.Id, null, jsonResponse, repository, useStringContent);
            }

            if (item.References != null)
            {
                catalogObject.CatalogReferences.AddRange(
                    _responseBuilder.BuildReferencesSelectResponse(item.References, catalogObjects, catalogObjects, catalogObject, repository));

                CreateReferencesJsonContent(item, catalogObject.CatalogReferences, jsonResponse, repository, useStringContent);
            }
        }

        /// <summary>
        /// Used by the index path. Writes nested arrays from the lists already linked on the
        /// object, and skips each array when it is empty.
        /// </summary>
        private void BuildResponseForSubSelectWithJsonContentIndex(CatalogObject catalogObject, StringBuilder jsonResponse, bool useStringContent)
        {
            if (catalogObject.Children != null && catalogObject.Children.Count > 0)
            {
                CreateChildrenJsonContent(catalogObject, jsonResponse, useStringContent);
            }

            if (catalogObject.References != null && catalogObject.CatalogReferences.Count > 0)
            {
                CreateReferencesJsonContent(catalogObject, jsonResponse, useStringContent);
            }
        }

        /// <summary>
        /// Writes id and name, then parentId, isSystem and isInProduction when present, then type,
        /// deployOnParent, modifiedByUser and modifiedDate. Every value is quoted, so booleans
        /// appear as the strings "True" or "False".
        /// </summary>
        private void CreateHeader(CatalogObject catalogObject, StringBuilder jsonResponse)
        {
            AppendProperty(jsonResponse, "id", catalogObject.Id.ToString());
            AppendComma(jsonResponse);

            // Backslashes are doubled before quotes are escaped. In the other order, a quote would
            // become \\" and end the string early. For example, a"b\c becomes a\"b\\c. Only CRLF
            // pairs are removed.
            var nameReplace = catalogObject.Name?.Replace("\\", @"\\").Replace("\"", "\\\"").Replace("\r\n", "");
            // For a null Name both sides are null, so the name is written as an empty string.
            var name = nameReplace ?? catalogObject.Name;
            AppendProperty(jsonResponse, "name", name);
            AppendComma(jsonResponse);

            if (catalogObject.ParentId != null)
            {
                AppendProperty(jsonResponse, "parentId", catalogObject.ParentId.ToString());
                AppendComma(jsonResponse);
            }

            if (catalogObject.IsSystem != null)
            {
                AppendProperty(jsonResponse, "isSystem", catalogObject.IsSystem.ToString());
                AppendComma(jsonResponse);
            }

            if (catalogObject.IsInProduction != null)
            {
                AppendProperty(jsonResponse, "isInProduction", catalogObject.IsInProduction.ToString());
                AppendComma(jsonResponse);
            }
            AppendProperty(jsonResponse, "type", catalogObject.Type.ToString());
            AppendComma(jsonResponse);
            AppendProperty(jsonResponse, "deployOnParent", catalogObject.DeployOnParent.ToString());
            AppendComma(jsonResponse);
            AppendProperty(jsonResponse, "modifiedByUser", catalogObject.ModifiedByUser);
            AppendComma(jsonResponse);
            // Whole seconds since the Unix epoch, truncated to Int32; a value one day after the
            // epoch gives 86400. The DateTime Kind is not taken into account.
            var epochDate = (Int32)(catalogObject.ModifiedDate - (new DateTime(1970, 1, 1))).TotalSeconds;
            AppendProperty(jsonResponse, "modifiedDate", epochDate.ToString());
        }

        /// <summary>
        /// Tags are written only when the item selects all data or lists the tag's IndexName, and
        /// that name match is exact and case sensitive. When the item neither selects all data nor
        /// gives a property list, no tag is written.
        /// </summary>
        private void CreateItemTags(SelectItem item, CatalogObject catalogObject, StringBuilder jsonResponse)
        {
            bool isSelectAllData = _queryUtil.IsSelectAllData(item);

            List<string> properties = null;

            if (!isSelectAllData)
            {
                properties = _queryUtil.GetPropertiesInQuery(item);
            }

            if (!isSelectAllData && properties == null)
            {
                return;
            }

            foreach (IndexValue iv in catalogObject.Tags)
            {
                if (isSelectAllData || properties.Contains(iv.IndexName))
                {
                    AppendComma(jsonResponse);
                    // A null tag value appends nothing between the quotes, so it is written as an
                    // empty string.
                    AppendProperty(jsonResponse, iv.IndexName, iv.Value != null ? iv.Value.Replace("\\", @"\\").Replace("\"", @"\""").Replace("\r\n", "") : null);
                }
            }
        }

        /// <summary>
        /// Index path variant: every tag is written, with the same escaping.
        /// </summary>
        private void CreateItemTags(CatalogObject catalogObject, StringBuilder jsonResponse)
        {
            foreach (IndexValue iv in catalogObject.Tags)
            {
                AppendComma(jsonResponse);
                AppendProperty(jsonResponse, iv.IndexName, iv.Value != null ? iv.Value.Replace("\\", @"\\").Replace("\"", @"\""").Replace("\r\n", "") : iv.Value);
            }
        }

        /// <summary>
        /// Content is written when the item selects all data or lists "content" in any letter case,
        /// such as "Content". It is escaped like the name and written quoted.
        /// </summary>
        private void CreateContent(SelectItem item, CatalogObject catalogObject, StringBuilder jsonResponse)
        {
            bool isSelectAllData = _queryUtil.IsSelectAllData(item);
            if (!isSelectAllData)
            {
                List<string> properties = _queryUtil.GetPropertiesInQuery(item);
                if (properties != null)
                {
                    if (properties.Find(s => string.Compare(s, "content", true) == 0) != null)
                    {
                        isSelectAllData = true;
                    }
                }
            }

            if (isSelectAllData)
            {
                var contentReplace = catalogObject.Content.Replace("\\", @"\\");
                contentReplace = contentReplace.Replace("\"", "\\\"");
                contentReplace = contentReplace.Replace("\r\n", "");

                AppendComma(jsonResponse);
                AppendProperty(jsonResponse, "content", contentReplace);
            }
        }

        /// <summary>
        /// Uses the same selection rule as CreateContent, but the value is written by
        /// CreateJsonContentResponse.
        /// </summary>
        private void CreateContentJsonContent(SelectItem item, CatalogObject catalogObject, StringBuilder jsonResponse,
            bool useStringContent)
        {
            bool isSelectAllData = _queryUtil.IsSelectAllData(item);
            if (!isSelectAllData)
            {
                List<string> properties = _queryUtil.GetPropertiesInQuery(item);
                if (properties != null)
                {
                    if (properties.Find(s => string.Compare(s, "content", true) == 0) != null)
                    {
                        isSelectAllData = true;
                    }
                }
            }

            if (isSelectAllData)
            {
                CreateJsonContentResponse(catalogObject, jsonResponse, useStringContent);
            }
        }

        /// <summary>
        /// With useStringContent and non-null content, the content is escaped and quoted as a
        /// string. Otherwise it is inserted raw as a JSON value, so stored JSON appears as nested
        /// structure.
        /// </summary>
        private void CreateJsonContentResponse(CatalogObject catalogObject, StringBuilder jsonResponse,
            bool useStringContent)
        {
            string content = catalogObject.Content;

            if (useStringContent && content != null)
            {
                content = content.Replace("\\", @"\\");
                content = content.Replace("\"", "\\\"");
                content = content.Replace("\r\n", "");

                AppendComma(jsonResponse);
                AppendProperty(jsonResponse, "content", content);
            }
            else
            {
                AppendComma(jsonResponse);
                AppendJsonProperty(jsonResponse, "content", content);
            }
        }

        /// <summary>
        /// Writes a children property whose array BuildResponse produces for item.Children, scoped
        /// to parentGuid.
        /// </summary>
        private void CreateChildren(SelectItem item, List<CatalogObject> catalogObjects, Guid? parentGuid, List<CatalogObject> response, StringBuilder jsonResponse, IFileRepository repository)
        {
            AppendComma(jsonResponse);
            AppendProperty(jsonResponse, "children");
            BuildResponse(item.Children, catalogObjects, parentGuid, jsonResponse, repository);
        }

        /// <summary>
        /// Writes references only when the item has at least one reference select item. They are
        /// matched without a parent Guid.
        /// </summary>
        private void CreateReferences(SelectItem item, List<CatalogObject> catalogObjects, StringBuilder jsonResponse, IFileRepository repository)
        {
            if (item.References != null && item.References.Length > 0)
            {
                AppendComma(jsonResponse);
                AppendProperty(jsonResponse, "references");
                BuildResponse(item.References, catalogObjects, null, jsonResponse, repository);
            }
        }

        private void CreateChildrenJsonContent(SelectItem item, List<CatalogObject> catalogObjects, Guid? parentGuid, 
            List<CatalogObject> response, StringBuilder jsonResponse, IFileRepository repository, bool useStringContent)
        {
            AppendComma(jsonResponse);
            AppendProperty(jsonResponse, "children");
            BuildResponseJsonContent(item.Children, catalogObjects, parentGuid, jsonResponse, repository, useStringContent);
        }

        /// <summary>
        /// Writes the linked Children in list order, each through BuildResponseItemBodyByIndex,
        /// which recurses into their own children and references.
        /// </summary>
        private void CreateChildrenJsonContent(CatalogObject catalogObject, StringBuilder jsonResponse,
            bool useStringContent)
        {
            AppendComma(jsonResponse);
            AppendProperty(jsonResponse, "children");
            AppendOpenSquareBrackets(jsonResponse);

            int i = 0;
            foreach (CatalogObject catalogObjectItem in catalogObject.Children)
            {
                if (i > 0)
                {
                    AppendComma(jsonResponse);
                }
                i++;

                BuildResponseItemBodyByIndex(jsonResponse, catalogObjectItem, useStringContent);
            }

            AppendCloseSquareBrackets(jsonResponse);
        }

        /// <summary>
        /// Writes the linked CatalogReferences the same way as the children, recursing through
        /// BuildResponseItemBodyByIndex.
        /// </summary>
        private void CreateReferencesJsonContent(CatalogObject catalogObject, StringBuilder jsonResponse,
            bool useStringContent)
        {
            AppendComma(jsonResponse);
            AppendProperty(jsonResponse, "references");
            AppendOpenSquareBrackets(jsonResponse);

            int i = 0;
            foreach (CatalogObject catalogObjectItem in catalogObject.CatalogReferences)
            {
                if (i > 0)
                {
                    AppendComma(jsonResponse);
                }
                i++;

                BuildResponseItemBodyByIndex(jsonResponse, catalogObjectItem, useStringContent);
            }

            AppendCloseSquareBrackets(jsonResponse);
        }

        /// <summary>
        /// JSON content variant of CreateReferences, which keeps useStringContent for the nested
        /// array.
        /// </summary>
        private void CreateReferencesJsonContent(SelectItem item, List<CatalogObject> catalogObjects, StringBuilder jsonResponse, IFileRepository repository,
            bool useStringContent)
        {
            if (item.References != null && item.References.Length > 0)
            {
                AppendComma(jsonResponse);
                AppendProperty(jsonResponse, "references");
                BuildResponseJsonContent(item.References, catalogObjects, null, jsonResponse, repository, useStringContent);
            }
        }
    }
}
