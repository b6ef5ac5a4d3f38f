/*
 * Copies values from a JSON payload into a scope's object graph, following a JSON mapping, and
 * resolves business-key references through entity lookups. SetBusinessDataFromMapInfo loads the
 * mapping, sorts its elements by JSON property path, and groups every array element into a nested
 * ArrayContainer with AddArrayElements. StoreArrayInfo then creates one scope relation per array
 * item and writes the item's child values, recursing into nested arrays. Plain values that sit
 * under no array are written next. Every write goes through SetDataToPrirenor, which fills a
 * shared list of business-key lookups and a dictionary of upload parts instead of writing those to
 * the scope directly. The last two steps, StoreDataFromFileUploads and StoreDataFromBusinessKeys,
 * run only after all values are collected, so a file's data and fileName halves and all keys of
 * one entity are complete when they are written.
 */
#region Section Namespace
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Prirenor.Injection.Attributes;
using Prirenor.Injection.Factories;
using Prirenor.Interfaces.Entities;
using Prirenor.DA.Defs;
using PrireNor.PAL;
using PrireNor.PAL.XPath;
using PrireNor.WFES.Util.MapInfoService.Model;
using Newtonsoft.Json.Linq;
using PrireNor.EntityManager.Entities;
using Prirenor.BusinessEntities.Forms;
using System.Threading;
using System.Xml;
using Prirenor.UtilCommon;
using Prirenor.Settings;

#endregion

namespace PrireNor.WFES.Util.MapInfoService
{
    /// <summary>
    /// Holds only the services injected in the constructor; all per-call working state (collected
    /// arrays, business keys, upload parts) is passed through method parameters.
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.InstancePerDependency)]
    [Serializable]
    internal class StoreInfoProviderService : IStoreInfoProviderService
    {
        /// <summary>
        /// Matches one single-quoted literal made only of word characters, dots, angle brackets,
        /// whitespace, parentheses and braces. For example, 'client.name' matches, while a literal
        /// containing a comma or hyphen does not and is left unchanged in the expression.
        /// </summary>
        private const string REGEX_LITERAL_PATTER = @"'(\w|\.|<|>|\s|\(|\)|\{|\})*'";
        private readonly IFromJsonToMappingService _fromJsonToMappingService;
        private IMappingFieldResolverService _fieldResolverService;
        private IDataSourceProcessorFactory _dataSourceProcessorFactory;
        private IDataSourceFieldFactory _dataSourceFieldFactory;
        private IEntityManagerFacade _entityManagerService;

        public StoreInfoProviderService(IFromJsonToMappingService fromJsonToMappingService, IMappingFieldResolverService fieldResolverService, IDataSourceProcessorFactory dataSourceProcessorFactory, IDataSourceFieldFactory dataSourceFieldFactory, IEntityManagerFacade entityManagerService)
        {
            _fromJsonToMappingService = fromJsonToMappingService;
            _fieldResolverService = fieldResolverService;
            _dataSourceProcessorFactory = dataSourceProcessorFactory;
            _dataSourceFieldFactory = dataSourceFieldFactory;
            _entityManagerService = entityManagerService;
        }

        /// <summary>
        /// Both JSON objects are required and throw ArgumentNullException when null. xpathContext
        /// is the scope path prefix: with context "caseData", a mapped field "client.name" is
        /// written at "caseData.client.name", and with an empty context it is written as is.
        /// </summary>
        public void SetBusinessDataFromMapInfo(IScopeable scope, string xpathContext, JObject jsonData, JObject jsonMapping)
        {
            if (jsonData == null)
            {
                throw new ArgumentNullException("jsonData");
            }

            if (jsonMapping == null)
            {
                throw new ArgumentNullException("jsonMapping");
            }

            // Filled by SetDataToPrirenor while values are written and consumed only by the final
            // two calls; the dictionary key is the parent path shared by an upload's data and
            // fileName fields.
            var businessKeysToStore = new List<BusinessKeyStoreInfo>();
            var uploadFilesToStore = new Dictionary<string, UploadFileInfo>();

            //Get the mapping element from the json mapping
            Mapping dataMapping = _fromJsonToMappingService.Load(jsonMapping);

            //Get the array elements from the mapping to process the array after the property fields
            ArrayContainer arrayElements = new ArrayContainer();

            //Order the data source elements to have the data ordered by entity and collection indexes.
            dataMapping.LastSource.Elements.Sort((x, y) => _fieldResolverService.GetJsonCompletePropertyName(x.Field).CompareTo(_fieldResolverService.GetJsonCompletePropertyName(y.Field)));

            // First pass: collect every array-typed element. Because the sort puts a parent path
            // ahead of its longer child paths, an outer array is registered before any array
            // nested in it, so AddArrayElements can place the nested one inside the outer array's
            // per-item containers.
            foreach (DataSourceElement mappingElement in dataMapping.LastSource.Elements)
            {
                switch (mappingElement.ElementType)
                {
                    case DataSourceElementType.ArrayReplace:
                    case DataSourceElementType.ArrayReplaceWithChildren:
                    case DataSourceElementType.ArrayAppend:
                    case DataSourceElementType.ArrayExistingRecords:
                        {
                            //collect and group the values for each array 
                            AddArrayElements(jsonData, mappingElement, arrayElements);
                            break;
                        }
                }
            }

            //Iterate through all the collected array elements 
            foreach (DataSourceElement parent in arrayElements.Items.Keys)
            {
                //We need to get the 1 level arrays first. After we need to process the child ones.
                //The children are processed inside the propety "ArrayItems"
                StoreArrayInfo(scope, xpathContext, dataMapping, jsonData, parent, arrayElements, string.Empty, businessKeysToStore, uploadFilesToStore);
            }

            //Iterate through all the mapping elements and store the data
            //Only not array children values are processed here. The arrays have been stored in the previous iteration
            foreach (DataSourceElement element in dataMapping.LastSource.Elements)
            {
                // Only value-type elements are written here. Array elements were handled in the
                // loop above, and any other element type is ignored.
                if (element.ElementType == DataSourceElementType.Value ||
                    element.ElementType == DataSourceElementType.ValueBinaryData ||
                    element.ElementType == DataSourceElementType.ValueBinaryFileName)
                {
                    // Values under any top-level array were already written, with an item index,
                    // by StoreArrayInfo. Writing them again here would target the unindexed path.
                    if (!IfElementIsArrayChildren(arrayElements, element))
                    {
                        // GetDataFromElementValue builds a scope expression with the JSON literals
                        // already substituted, and StoreDataFromElementValue evaluates that
                        // expression against the scope before storing the result.
                        StoreDataFromElementValue(scope, xpathContext, element, GetDataFromElementValue(dataMapping, jsonData, element), businessKeysToStore, uploadFilesToStore);
                    }
                }
            }

            // Runs after all values, because one upload record is only written once both its data
            // and its fileName parts have been collected.
            StoreDataFromFileUploads(scope, xpathContext, uploadFilesToStore);
            // Business-key lookups run last, so every where-clause value gathered from the JSON is
            // already available.
            StoreDataFromBusinessKeys(scope, xpathContext, businessKeysToStore);
        }

        /// <summary>
        /// Writes one array and, recursively, its nested arrays. fieldXpathContext is empty for a
        /// top-level array. For a nested array it is the parent item path, for example
        /// "ctx.program.contact[3]", and the array path is then made relative to that item.
        /// </summary>
        private void StoreArrayInfo(IScopeable scope, string xpathContext, Mapping mapping, JObject jsonData, DataSourceElement arrayElement, ArrayContainer arrayElements, string fieldXpathContext, List<BusinessKeyStoreInfo> businessKeys, Dictionary<string, UploadFileInfo> uploadFileDatas)
        {
            // Strips indexes and marker prefixes from the parent item path so it can be compared
            // with the array's JSON path. For example, "program.contact[3]" becomes
            // "program.contact".
            string arrayParentFieldXpath = RemoveArrayXpathParameter(GetXpathWithoutIndex(fieldXpathContext));
            string arrayJsonXpath = RemoveArrayXpathParameter(_fieldResolverService.GetJsonCompletePropertyName(arrayElement.Field));

            // For a nested array, drops the parent path and its dot. With parent "program.contact"
            // and array "program.contact.phones", the result is "phones", and the full path built
            // next is "program.contact[3].phones".
            var prirenorArrayXpath = arrayJsonXpath.StartsWith(arrayParentFieldXpath) && !string.IsNullOrEmpty(fieldXpathContext) ? arrayJsonXpath.Substring(arrayParentFieldXpath.Length + 1) : arrayJsonXpath;

            var completePrirenorArrayXpath = string.IsNullOrEmpty(fieldXpathContext) ? prirenorArrayXpath : string.Format("{0}.{1}", fieldXpathContext, prirenorArrayXpath);

            //Add the scope xpath context path if it does not exist
            arrayJsonXpath = string.IsNullOrEmpty(fieldXpathContext) && !string.IsNullOrEmpty(xpathContext) && !arrayJsonXpath.StartsWith(xpathContext) ? string.Format("{0}.{1}", xpathContext, arrayJsonXpath) : arrayJsonXpath;

            // The entity is resolved from the JSON path. The xpathContext prefix was added just
            // above only for top-level arrays.
            Entity arrayEntity = _entityManagerService.GetEntityFromPath(arrayJsonXpath);
            // Both replace modes remove the existing relation, when the scope has one, so the
            // items below rebuild the collection. Append mode keeps existing items.
            if (GetArrayOperation(arrayElement) == ArrayOperation.RemoveRelation || GetArrayOperation(arrayElement) == ArrayOperation.RemoveRelationWithChildren)
            {
                if (scope.getXPath(!completePrirenorArrayXpath.StartsWith(xpathContext) ? string.Format("{0}.{1}", xpathContext, completePrirenorArrayXpath) : completePrirenorArrayXpath) != null)
                {
                    scope.removeRelation(!completePrirenorArrayXpath.StartsWith(xpathContext) ? string.Format("{0}.{1}", xpathContext, completePrirenorArrayXpath) : completePrirenorArrayXpath, true);
                }
            }

            // Indexes in the scope start at 1 and continue after any items already present. With 2
            // existing items, the new items become [3], [4] and so on; with no collection found,
            // numbering starts at [1].
            IDataSourceArrayValue currentCollectionValues = arrayElements.Items[arrayElement];
            var scopeCollection = scope.getXPath(!completePrirenorArrayXpath.StartsWith(xpathContext) ? string.Format("{0}.{1}", xpathContext, completePrirenorArrayXpath) : completePrirenorArrayXpath) as System.Collections.ArrayList;
            currentCollectionValues.StartIndex = scopeCollection == null ? 1 : scopeCollection.Count + 1;

            //Store the array.
            for (int arrayIndex = 0; arrayIndex < currentCollectionValues.Count; arrayIndex++)
            {
                //Create the xpath to the specific field referenced in the array ex: program.contact[0], program.contact[1]
                var currentArrayXpath = string.IsNullOrEmpty(fieldXpathContext) ? string.Format("{0}[{1}]", prirenorArrayXpath, currentCollectionValues.StartIndex + arrayIndex) : string.Format("{0}.{1}[{2}]", fieldXpathContext, prirenorArrayXpath, currentCollectionValues.StartIndex + arrayIndex);

                //We need to create the relations in Prirenor to be able to set the data values in the next collection iteration.
                scope.addRelation(!completePrirenorArrayXpath.StartsWith(xpathContext) ? string.Format("{0}.{1}", xpathContext, completePrirenorArrayXpath) : completePrirenorArrayXpath);
                // Every mapping element is scanned for every item, and only value elements that
                // belong to this array are written. The relation added just above must exist
                // before these setXPath calls can land on the new item.
                foreach (DataSourceElement element in mapping.LastSource.Elements)
                {
                    // Removes the index so the item path can be used as a prefix to cut the
                    // element's JSON path down to its attribute name.
                    var arrayParentFieldPrirenorXpath = GetXpathWithoutIndex(currentArrayXpath);
                    string elementPrirenorJsonXpath = _fieldResolverService.GetJsonCompletePropertyName(element.Field);

                    switch (element.ElementType)
                    {
                        case DataSourceElementType.Value:
                        case DataSourceElementType.ValueBinaryData:
                        case DataSourceElementType.ValueBinaryFileName:
                            {
                                //Store only the child values. The array values have been stored before
                                if (_fieldResolverService.IsArrayChildren(arrayElement, element))
                                {
                                    //Only set data to prirenor if the element we are processing is an attribute and not an entity.
                                    if (_entityManagerService.IsDirectAttribute(arrayEntity, elementPrirenorJsonXpath.Substring(arrayParentFieldPrirenorXpath.Length + 1)))
                                    {
                                        // For example, item "program.contact[3]" and element
                                        // "program.contact.name" give "program.contact[3].name".
                                        var currentFullArrayXpath = RemoveArrayXpathParameter(string.Format("{0}.{1}", currentArrayXpath, elementPrirenorJsonXpath.Substring(arrayParentFieldPrirenorXpath.Length + 1)));
                                        // The literal is resolved against this item's position in
                                        // the JSON array, then evaluated as an expression on the
                                        // scope. A missing expression results in a null value,
                                        // which is never written.
                                        var mappingValue = GetDataFromElementArrayValue(mapping, jsonData, currentCollectionValues, arrayIndex, element) as string;
                                        string result = mappingValue != null ? scope.getXPath(mappingValue) as string : null;
                                        SetDataToPrirenor(scope, xpathContext, businessKeys, result, currentFullArrayXpath, uploadFileDatas, true);
                                    }
                                }

                                break;
                            }
                    }
                }
            }

            //Iterate the child arrays. Collect and group the values for each array
            foreach (int index in currentCollectionValues.ArrayItems.Keys)
            {
                //Create the xpath to the specific field referenced in the array ex: program.contact[0], program.contact[1]
                //We need to add the parent field xpath to the child fields to be able to support multiple nested arrays
                var arrayParentFieldPrirenorXpath2 = string.IsNullOrEmpty(xpathContext) ? string.Format("{0}[{1}]", completePrirenorArrayXpath, currentCollectionValues.StartIndex + index) : string.Format("{0}.{1}[{2}]", xpathContext, completePrirenorArrayXpath, currentCollectionValues.StartIndex + index);
                // Recurses with each item path, for example "ctx.program.contact[3]", as
                // fieldXpathContext, so arrays nested at any depth get fully indexed paths. The
                // child containers were filled by AddArrayElements.
                foreach (DataSourceElement child in currentCollectionValues.ArrayItems[index].ArrayElements)
                {
                    StoreArrayInfo(scope, xpathContext, mapping, jsonData, child, currentCollectionValues.ArrayItems[index], arrayParentFieldPrirenorXpath2, businessKeys, uploadFileDatas);
                }
            }
        }

        /// <summary>
        /// Removes every bracketed word-character index. For example, "a[1].b[x]" becomes "a.b".
        /// The regex is built anew on each call.
        /// </summary>
        private string GetXpathWithoutIndex(string xpath)
        {
            var regex = new Regex(@"\[(\w)*\]");
            return regex.Replace(xpath, string.Empty);
        }

        /// <summary>
        /// Places an array element into the container tree. If the element is a child of an array
        /// already in this container, it is pushed into one child container per item of that array,
        /// creating those containers on first use. Otherwise it is registered in this container
        /// with its own values. Returns true once the element is placed somewhere.
        /// </summary>
        private bool AddArrayElements(JObject jsonData, DataSourceElement element, ArrayContainer arrayElements, IDataSourceArrayValue arrayValue = null, int arrayValuePosition = -1)
        {
            var result = false;
            var notExistArrayElements = false;
            foreach (var arrayElement in arrayElements.ArrayElements)
            {
                if (_fieldResolverService.IsArrayChildren(arrayElement, element))
                {
                    // Child containers are created once per parent item. With a parent of 2 items,
                    // keys 0 and 1 are added, and each receives its own copy of the nested array's
                    // values.
                    if (arrayElements.Items[arrayElement].ArrayItems.Count == 0)
                    {
                        for (int index = 0; index < arrayElements.Items[arrayElement].Count; index++)
                        {
                            arrayElements.Items[arrayElement].ArrayItems.Add(index, new ArrayContainer());
                        }
                    }

                    for (int index = 0; index < arrayElements.Items[arrayElement].Count; index++)
                    {
                        result |= AddArrayElements(jsonData, element, arrayElements.Items[arrayElement].ArrayItems[index], arrayElements.Items[arrayElement], index);
                    }

                    notExistArrayElements = true;
                    break;
                }
            }

            // No enclosing array was found, so this container becomes the element's home. When
            // called recursively, arrayValue and its position make the values load relative to
            // that parent item.
            if (!notExistArrayElements && !result)
            {
                arrayElements.Items.Add(element, LoadArrayElements(jsonData, arrayValue, arrayValuePosition, element));
                result = true;
            }

            return result;
        }

        /// <summary>
        /// Values come from the element's port source. When a parent array item is given and the
        /// position is inside that array, the lookup is scoped to that item; otherwise the whole
        /// JSON document is searched.
        /// </summary>
        private IDataSourceArrayValue LoadArrayElements(JObject jsonData, IDataSourceArrayValue arrayValue, int arrayPosition, DataSourceElement element)
        {
            IDataSourceArrayValue elements;

            DataSourceElement arrayFieldElement = element.PortFromElement;

            if (arrayValue != null && arrayPosition < arrayValue.Count)
            {
                elements = _fieldResolverService.GetArrayValues(jsonData, arrayValue, arrayPosition, arrayFieldElement);
            }
            else
            {
                elements = _fieldResolverService.GetArrayValues(jsonData, arrayFieldElement);
            }

            return elements;
        }

        /// <summary>
        /// Decided by the field's own FieldType, not the element's ElementType.
        /// ArrayExistingRecords and any unlisted type fall back to Append.
        /// </summary>
        private ArrayOperation GetArrayOperation(DataSourceElement element)
        {
            if (element.Field.FieldType == DataSourceElementType.ArrayAppend)
            {
                return ArrayOperation.Append;
            }

            if (element.Field.FieldType == DataSourceElementType.ArrayReplace)
            {
                return ArrayOperation.RemoveRelation;
            }

            if (element.Field.FieldType == DataSourceElementType.ArrayReplaceWithChildren)
            {
                return ArrayOperation.RemoveRelationWithChildren;
            }

            return ArrayOperation.Append;
        }

        /// <summary>
        /// Strips the three marker prefixes, each including its trailing space. For example, "(RWC)
        /// program.contact" becomes "program.contact".
        /// </summary>
        private string RemoveArrayXpathParameter(string xpath)
        {
            return xpath.Replace("(A) ", string.Empty).Replace("(R) ", string.Empty).Replace("(RWC) ", string.Empty);
        }

        /// <summary>
        /// Checks only the top-level arrays of the container; nested arrays are reached through
        /// their ancestors, since those are also ancestors of the element.
        /// </summary>
        private bool IfElementIsArrayChildren(ArrayContainer arrayElements, DataSourceElement element)
        {
            bool isArrayChildren = false;
            foreach (var arrayElement in arrayElements.Items.Keys)
            {
                if (_fieldResolverService.IsArrayChildren(arrayElement, element))
                {
                    isArrayChildren = true;
                    break;
                }
            }

            return isArrayChildren;
        }

        /// <summary>
        /// The port's processor produces an expression, and each quoted literal in it is read as a
        /// JSON path, resolved, and replaced with constant("value"). For example, 'client.name'
        /// whose JSON value is abc becomes constant("abc"). A null resolved value becomes an empty
        /// constant. Returns null when the element has no port.
        /// </summary>
        private object GetDataFromElementValue(Mapping mapping, JObject jsonData, DataSourceElement element)
        {
            object value = null;

            //Get the port value and resolve the value from the json data
            DataSourceElement portElement = element.PortFromElement;
            if (portElement != null)
            {
                var processor = _dataSourceProcessorFactory.GetInstance(DataSourceProcessorMapService.GetProcessor(portElement.Parent));
                string mapingExprssion = processor.Process(portElement, string.Empty);

                var rgx = new Regex(REGEX_LITERAL_PATTER);
                value = rgx.Replace(mapingExprssion, txt => string.Format("constant({0})", XPathUtil.QuoteString(RemoveInvalidChars(_fieldResolverService.ResolveValue(jsonData, CreateVirutalField(RemoveInvalidChars(txt.Value)))) ?? string.Empty, '"', '\\')));
            }

            return value;
        }

        /// <summary>
        /// Removes one matching pair of outer double or single quotes, then trims. For example,
        /// "'ab '" becomes "ab". A null input returns null.
        /// </summary>
        private string RemoveInvalidChars(string originalValue)
        {
            string value = originalValue;
            if (!string.IsNullOrEmpty(value))
            {
                //Remove "" or '' from the value
                if ((value.StartsWith("\"") && value.EndsWith("\"")) || (value.StartsWith("'") && value.EndsWith("'")))
                {
                    value = value.Substring(1, value.Length - 2);
                }
            }
            
            if (value != null)
            {
                value = value.Trim();
            }

            return value;
        }

        /// <summary>
        /// Wraps a plain JSON path in a literal-type field, so the resolver can look it up like a
        /// mapped field.
        /// </summary>
        private IDataSourceElementField CreateVirutalField(string jsonXpath)
        {
            return _dataSourceFieldFactory.GetInstance(XpathType.Literal).CreateField(jsonXpath);
        }

        /// <summary>
        /// Array counterpart of GetDataFromElementValue. It removes every single quote instead of
        /// calling RemoveInvalidChars, so there is no trimming, and it resolves the path relative
        /// to the item at arrayObjectPosition.
        /// </summary>
        private object GetDataFromElementArrayValue(Mapping mapping, JObject jsonData, IDataSourceArrayValue arrayValue, int arrayObjectPosition, DataSourceElement element)
        {
            object value = null;

            //Get the port value and resolve the value from the json data
            DataSourceElement portElement = element.PortFromElement;
            if (portElement != null)
            {
                var processor = _dataSourceProcessorFactory.GetInstance(DataSourceProcessorMapService.GetProcessor(portElement.Parent));
                string mapingExprssion = processor.Process(portElement, string.Empty);

                var rgx = new Regex(REGEX_LITERAL_PATTER);
                value = rgx.Replace(mapingExprssion, txt => string.Format("constant({0})", XPathUtil.QuoteString(_fieldResolverService.ResolveArrayValue(jsonData, arrayValue, arrayObjectPosition, CreateVirutalField(txt.Value.Replace("'", string.Empty))) ?? string.Empty, '"', '\\')));
            }

            return value;
        }

        /// <summary>
        /// A non-string value, including null, yields a null result, which SetDataToPrirenor never
        /// writes to the scope.
        /// </summary>
        private void StoreDataFromElementValue(IScopeable scope, string xpathContext, DataSourceElement element, object value, List<BusinessKeyStoreInfo> businessKeys, Dictionary<string, UploadFileInfo> uploadFileDatas)
        {
            //Get the prirenor xpath to find the value in the scope sample caseData.client.name
            var jsonXpath = _fieldResolverService.GetJsonCompletePropertyName(element.Field);

            //Resolve the mapping expression against the scope
            string mappingValue = value as string;
            string result = mappingValue != null ? scope.getXPath(mappingValue) as string : null;

            SetDataToPrirenor(scope, xpathContext, businessKeys, result, jsonXpath, uploadFileDatas, false);
        }

        /// <summary>
        /// Routes one value by the target entity and attribute. A process-entity value is held back
        /// as a business-key condition. An upload part is held back until its sibling arrives. Any
        /// other value is converted (rich-text data, booleans, dates) and written to the scope only
        /// when it is non-empty and the entity is not a process.
        /// </summary>
        private void SetDataToPrirenor(IScopeable scope, string xpathContext, List<BusinessKeyStoreInfo> businessKeys, string result, string xpath, Dictionary<string, UploadFileInfo> uploadFileDatas, bool comesFromCollection)
        {
            object valueToScope = null;

            //Create the complete xpath to use in getXpath method. scope.getXPath("caseData.client.name")
            string fullPrirenorXpath = string.IsNullOrEmpty(xpathContext) ? xpath : string.Format("{0}.{1}", xpathContext, xpath);

            //Get the entity info
            Entity entity = _entityManagerService.GetEntityFromPath(fullPrirenorXpath);
            Model.Attribute attribute = _entityManagerService.GetAttribute(entity, fullPrirenorXpath);

            if (!string.IsNullOrEmpty(result) && entity != null && entity.Type == EntityType.Process)
            {
                BusinessKeyStoreInfo businessKeyInfo = null;
                // The owning entity path is the field path without its last segment. For example,
                // "case.client.code" gives "case.client".
                var parentEntityXpath = xpath.Substring(0, xpath.LastIndexOf("."));
                foreach (var bKeyInfo in businessKeys)
                {
                    if (bKeyInfo.OwnerEntity.Id.Equals(entity.Id) && bKeyInfo.EntityXpath.Equals(parentEntityXpath))
                    {
                        businessKeyInfo = bKeyInfo;
                        break;
                    }
                }

                if (businessKeyInfo == null)
                {
                    businessKeyInfo = new BusinessKeyStoreInfo { OwnerEntity = entity, EntityXpath = parentEntityXpath };
                    businessKeys.Add(businessKeyInfo);
                }

                // Each field path can appear once per owner record; a repeated path makes
                // Dictionary.Add throw. The early return keeps process values out of the scope.
                businessKeyInfo.WhereKeysElements.Add(xpath, result);
                return;
            }
            else if (!string.IsNullOrEmpty(result) && entity != null && attribute != null && (attribute.IsFileUpload || attribute.IsImageUpload))
            {
                // Keyed by the parent path, so "doc.file.data" and "doc.file.fileName" land in the
                // same record "doc.file". The flags come from whichever of the two arrives first.
                var parentXpath = xpath.Substring(0, xpath.LastIndexOf('.'));

                UploadFileInfo uploadInfo;
                if (uploadFileDatas.ContainsKey(parentXpath))
                {
                    uploadInfo = uploadFileDatas[parentXpath];
                }
                else
                {
                    uploadInfo = new UploadFileInfo { IsFileUpload = attribute.IsFileUpload, IsImage = attribute.IsImageUpload, ComesFromArray = comesFromCollection };
                    uploadFileDatas.Add(parentXpath, uploadInfo);
                }

                // Only paths ending in data or fileName are recorded; any other upload sibling is
                // dropped.
                if (xpath.EndsWith("data"))
                {
                    uploadInfo.DataXpath = xpath;
                    // Decodes base64 and checks the size limit, throwing on invalid base64 or an
                    // oversized file.
                    uploadInfo.Data = GetSbyteValue(result);
                }
                else if (xpath.EndsWith("fileName"))
                {
                    uploadInfo.FilenameXpath = xpath;
                    uploadInfo.Filename = result;
                }
            }
            else if (!string.IsNullOrEmpty(result) && entity != null && attribute != null && attribute.DisplayType == RenderType.TextEx)
            {
                //We need to identify if the rich txt is the image upload to save the value in another format
                //This format doesn't care about the .fileName in the xpath.
                if (xpath.EndsWith("data"))
                {
                    // Rich-text data is stored as decoded bytes rather than as the base64 string.
                    valueToScope = GetSbyteValue(result);
                }
                else
                {
                    //Is not an image upload value
                    valueToScope = result;
                }
            }
            else
            {
                valueToScope = result;
            }

            //Setting booleans
            if (attribute != null && attribute.Type == EDataType.Boolean && valueToScope != null)
            {
                if (valueToScope.ToString() == "0")
                    valueToScope = "false";
                else if (valueToScope.ToString() == "1")
                    valueToScope = "true";
            }

            // Null and empty values are never written, and neither are process-entity values,
            // which only reach here when empty.
            if (entity != null && entity.Type != EntityType.Process && valueToScope != null && valueToScope.ToString() != "")
            {
                //Changes made because of a bug where date-dependant rules would not be executed.
                if (attribute != null)
                    if (attribute.Type == EDataType.DateTime || attribute.Type == EDataType.SmallDateTime)
                    {
                        // Parses with the current UI culture and rewrites the value as XML
                        // date-time text with no offset, so the stored value has a
                        // culture-independent form.
                        var date = Convert.ToDateTime(valueToScope, Thread.CurrentThread.CurrentUICulture);
                        valueToScope = XmlConvert.ToString(date, XmlDateTimeSerializationMode.Unspecified);
                    }
                scope.setXPath(fullPrirenorXpath, valueToScope);
            }
        }

        /// <summary>
        /// Exact, case-sensitive name match against the entity's business-key attributes; returns
        /// null when none matches.
        /// </summary>
        private Model.Attribute GetBusinessKeyFromEntity(string attributeKey, Entity entity)
        {
            Model.Attribute attribute = null;
            foreach (Model.Attribute attr in entity.BizKeyAttributes)
            {
                if (attr.Name.Equals(attributeKey))
                {
                    attribute = attr;
                    break;
                }
            }

            return attribute;
        }

        /// <summary>
        /// Turns collected key values into surrogate keys. Each record is queried with a where
        /// clause. A match whose parent is a process entity adds a condition to that parent's
        /// clause. Any other match has its first surrogate key written at the entity path. Queued
        /// parent clauses are then resolved in the second phase.
        /// </summary>
        private void StoreDataFromBusinessKeys(IScopeable scope, string xpathContext, List<BusinessKeyStoreInfo> businessKeys)
        {
            //Represent the process entities xpath and the where clausule values ex: process.case is the key, the value where kyes values ' AND CaseNo = 3 AND CaseOrderProcessStartDate = '2015-02-01'
            var parentEntities = new Dictionary<string, string>();

            //Represent the keys already iterated for a process. ex: CaseNo
            var iteratedKeys = new List<Model.Attribute>();

            //Sort all the business keys by the xpath number of attributes. Eg results = process.results.manager.code, process.case
            businessKeys.Sort((x, y) => x.EntityXpath.Split('.').Length.CompareTo(y.EntityXpath.Split('.').Length) * -1);
            // Records are sorted deepest first by segment count, so "process.results.manager" (3
            // segments) is handled before "process.case" (2), and children queue their conditions
            // before their parents are resolved.
            foreach (BusinessKeyStoreInfo businessKeyInfo in businessKeys)
            {
                iteratedKeys.Clear();
                if (businessKeyInfo.OwnerEntity.BizKeyAttributes.Count > 0)
                {
                    string whereClaussle = string.Empty;

                    //Create the where clausule for the business keys. It corresponds to the where keys from the source.ex: CaseNo = 3 AND CaseOrderProcessStartDate = '2015-02-01'
                    foreach (KeyValuePair<string, string> whereElement in businessKeyInfo.WhereKeysElements)
                    {
                        //Get the xpath to check if we need to add a list were clauses
                        string arrayXpath = whereElement.Key.Substring(whereElement.Key.LastIndexOf(".") + 1);

                        //Get the attribute info to check what type of value to set in the where clausule: For example CaseNo = 3; Client = 'Name';
                        Model.Attribute bKey = GetBusinessKeyFromEntity(arrayXpath, businessKeyInfo.OwnerEntity);
                        // The attribute is found by the field path's last segment. For example,
                        // "case.CaseNo" with value 3 and a numeric attribute adds " AND CaseNo =
                        // 3".
                        whereClaussle += AddBusinessKeyWhereClausule(whereElement.Value, bKey);

                        iteratedKeys.Add(bKey);
                    }

                    //Add the parent where clausule values. Eg case is the child. program.contact.case
                    //This case is only supported when the child if processed because of an array.
                    foreach (var attribute in businessKeyInfo.OwnerEntity.BizKeyAttributes)
                    {
                        // A key attribute with no value in the JSON is taken from the entity
                        // already set in the scope at EntityXpath.attribute, using its id. This is
                        // the case where an array already linked the child.
                        if (!iteratedKeys.Contains(attribute))
                        {
                            var parentEntity = scope.getXPath(string.Format("{0}.{1}", businessKeyInfo.EntityXpath, attribute.Name)) as BaseEntity;
                            if (parentEntity != null)
                            {
                                whereClaussle += AddBusinessKeyWhereClausule(parentEntity.id.ToString(), attribute);
                            }
                        }
                    }

                    //Remove the first AND clausule.
                    whereClaussle = whereClaussle.Substring(5);

                    //Get the entity list from the data source
                    Entity[] entitiyList = _entityManagerService.GetEntityList(businessKeyInfo.OwnerEntity, whereClaussle);

                    // Only the first matching entity is used; when nothing matches, the record is
                    // skipped and the scope is left as it was.
                    if (entitiyList.Length > 0)
                    {
                        //Get the parent entity 
                        string entityParentXpath = businessKeyInfo.EntityXpath.Contains('.') ? businessKeyInfo.EntityXpath.Substring(0, businessKeyInfo.EntityXpath.LastIndexOf(".")) : null;
                        Entity parentEntity = !string.IsNullOrEmpty(entityParentXpath) ? _entityManagerService.GetEntityFromPath(entityParentXpath) : null;

                        //Check if the parent entity is a process, if yes store as a parent entity to use later
                        if (parentEntity != null && parentEntity.Type == EntityType.Process)
                        {
                            if (!parentEntities.ContainsKey(entityParentXpath))
                            {
                                parentEntities.Add(entityParentXpath, string.Empty);
                            }

                            // The child's last path segment names the parent's key attribute. For
                            // example, the child "process.case" adds a condition on the parent
                            // attribute named case, with the child's surrogate key as its value.
                            string attributeKey = businessKeyInfo.EntityXpath.Substring(businessKeyInfo.EntityXpath.LastIndexOf('.') + 1);
                            parentEntities[entityParentXpath] += AddBusinessKeyWhereClausule(entitiyList[0].SurrogateKeyValue, GetBusinessKeyFromEntity(attributeKey, parentEntity));
                        }
                        else
                        {
                            //Set the value in the scope. 
                            string path = string.IsNullOrEmpty(xpathContext) ? businessKeyInfo.EntityXpath : string.Format("{0}.{1}", xpathContext, businessKeyInfo.EntityXpath);
                            string value = entitiyList[0].SurrogateKeyValue;
                            scope.setXPath(path, value);
                        }
                    }
                }
            }

            //Get the values for parent entities.
            if (parentEntities.Count > 0)
            {
                // Each round takes one queued clause. If its own parent is also a process entity,
                // the clause is appended to that parent's queue entry; otherwise the entity is
                // queried and written. Paths get shorter each time a clause moves up, so the loop
                // ends.
                do
                {
                    string entityXpath = parentEntities.ElementAt(0).Key;
                    string whereClaussle = parentEntities.ElementAt(0).Value;

                    parentEntities.Remove(entityXpath);

                    //Check if the entity is a process inside a arrays, if this is true get the list of entities for the process
                    string entityParentXpath = entityXpath.Contains('.') ? entityXpath.Substring(0, entityXpath.LastIndexOf(".")) : null;
                    Entity parentEntity = !string.IsNullOrEmpty(entityParentXpath) ? _entityManagerService.GetEntityFromPath(entityParentXpath) : null;
                    if (parentEntity != null && parentEntity.Type == EntityType.Process)
                    {
                        if (!parentEntities.ContainsKey(entityParentXpath))
                        {
                            parentEntities.Add(entityParentXpath, string.Empty);
                        }

                        parentEntities[entityParentXpath] += whereClaussle;
                    }
                    else   //Get the values to fill the parent entity
                    {
                        //Remove the first AND clausule.
                        whereClaussle = whereClaussle.Substring(5);

                        //Get the entity list from the data source
                        Entity[] entitiyList = _entityManagerService.GetEntityList(_entityManagerService.GetEntityFromPath(entityXpath), whereClaussle);
                        if (entitiyList.Length > 0)
                        {
                            //Set the value in the scope. 
                            string path = entityXpath;
                            string value = entitiyList[0].SurrogateKeyValue;
                            // In this phase the path is used exactly as queued, with no
                            // xpathContext prefix added.
                            scope.setXPath(path, value);
                        }
                    }
                }
                while (parentEntities.Count > 0);
            }
        }

        /// <summary>
        /// Writes a record only when both its data and its file name are non-empty; a record with
        /// only one half is dropped. File uploads go through the entity manager, with its final
        /// flag true only for values not taken from an array. Images are written as the data and
        /// fileName fields directly.
        /// </summary>
        private void StoreDataFromFileUploads(IScopeable scope, string xpathContext, Dictionary<string, UploadFileInfo> uploadRecords)
        {
            foreach (var uploadRecord in uploadRecords)
            {
                if (uploadRecord.Value.Data != null && uploadRecord.Value.Data.Length > 0 && uploadRecord.Value.Filename != null && uploadRecord.Value.Filename.Length > 0)
                {
                    var fullPrirenorXpath = string.IsNullOrEmpty(xpathContext) ? uploadRecord.Key : string.Format("{0}.{1}", xpathContext, uploadRecord.Key);
                    if (uploadRecord.Value.IsFileUpload)
                    {
                        _entityManagerService.SetFileUploadDataToScope(scope, fullPrirenorXpath, uploadRecord.Value.Data, uploadRecord.Value.Filename, !uploadRecord.Value.ComesFromArray);
                    }
                    else if (uploadRecord.Value.IsImage)
                    {
                        scope.setXPath(string.Format("{0}.data", fullPrirenorXpath), uploadRecord.Value.Data);
                        scope.setXPath(string.Format("{0}.fileName", fullPrirenorXpath), uploadRecord.Value.Filename);
                    }
                }
            }
        }

        #region Data sources where clausle writters

        /// <summary>
        /// Produces " AND Name = value". Text attributes are quoted with apostrophes doubled, so
        /// A'B becomes 'A''B'; other types go through FormatNonTextKeyValue. Callers rely on the
        /// leading five characters " AND " to strip the first one.
        /// </summary>
        private static string AddBusinessKeyWhereClausule(string value, Model.Attribute keyAttribute)
        {
            return string.Format(" AND {0}", keyAttribute.Type != EDataType.Text ? string.Format("{0} = {1}", keyAttribute.Name, FormatNonTextKeyValue(value)) : string.Format("{0} = '{1}'", keyAttribute.Name, value == null ? null : value.Replace("'", "''")));
        }

        /// <summary>
        /// An optional sign plus digits with a decimal point, parsed with the invariant culture, is
        /// emitted raw: "-2.5" stays -2.5. Any other text is quoted: "1,5" becomes '1,5'. Null is
        /// returned as null.
        /// </summary>
        private static string FormatNonTextKeyValue(string value)
        {
            decimal number;
            if (value == null || decimal.TryParse(value, NumberStyles.AllowLeadingSign | NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture, out number))
            {
                return value;
            }

            return string.Format("'{0}'", value.Replace("'", "''"));
        }
        #endregion

        #region UploadFile
        /// <summary>
        /// The limit comes from the UploadMaxFileSize setting parsed as an int, or 1048576 bytes
        /// when that setting is absent. An exact-size file passes; one byte more throws, with the
        /// message taken from a resource key and the formatted limit passed along.
        /// </summary>
        private void ValidateUploadFileSize(byte[] buff)
        {
            //validar si existe el valor en la configuración
            if (CSettingsFactory.Settings["UploadMaxFileSize"] != null)
            {
                if (buff.Length > Convert.ToInt32(CSettingsFactory.Settings["UploadMaxFileSize"]))
                {
                    string maxSizeLimit = string.Format("File size exceeds the limit of {0} bytes", CSettingsFactory.Settings["UploadMaxFileSize"]);
                    throw new Exception(CResources.GetResourceString("CScopesXMLHelper_fileNameTooBig", maxSizeLimit));
                }
            }
            else
            {
                //El valor por defecto es de 1Mb
                if (buff.Length > 1048576)
                {
                    string maxSizeLimit = string.Format("File size exceeds the limit of {0} bytes", 1048576);
                    throw new Exception(CResources.GetResourceString("CScopesXMLHelper_fileNameTooBig", maxSizeLimit));
                }
            }
        }

        /// <summary>
        /// Decodes base64 text to bytes, checks the size limit, then converts the bytes to a signed
        /// byte array for storage.
        /// </summary>
        private sbyte[] GetSbyteValue(string binaryData)
        {
            var binaryValue = binaryData.ToCharArray();
            var binaryDataToStore = Convert.FromBase64CharArray(binaryValue, 0, binaryValue.Length);
            ValidateUploadFileSize(binaryDataToStore);

            return UtilCommons.ArrayConvertToSByte(binaryDataToStore);
        }
        #endregion
    }

    /// <summary>
    /// One pending lookup per owner entity and entity path. WhereKeysElements maps each full field
    /// path to its raw value. Equals compares only the owner's id, while the search in
    /// SetDataToPrirenor matches on both id and path.
    /// </summary>
    internal class BusinessKeyStoreInfo : IEquatable<BusinessKeyStoreInfo>
    {
        public Entity OwnerEntity { get; set; }

        public string EntityXpath { get; set; }

        public Dictionary<string, string> WhereKeysElements { get; set; }

        public BusinessKeyStoreInfo()
        {
            WhereKeysElements = new Dictionary<string, string>();
        }

        public bool Equals(BusinessKeyStoreInfo other)
        {
            return OwnerEntity.Id.Equals(other.OwnerEntity.Id);
        }
    }

    /// <summary>
    /// Collects the two halves of one upload, keyed by their shared parent path, until
    /// StoreDataFromFileUploads writes them together.
    /// </summary>
    internal class UploadFileInfo
    {
        public string DataXpath { get; set; }

        public string FilenameXpath { get; set; }

        public sbyte[] Data { get; set; }

        public string Filename { get; set; }

        public bool IsFileUpload { get; set; }

        public bool IsImage { get; set; }

        public bool ComesFromArray { get; set; }

        public UploadFileInfo()
        {
            IsFileUpload = false;
            IsImage = false;
            ComesFromArray = false;
        }
    }
}
