/*
 * Turns a JSON mapping description into a business-data JObject by resolving each mapped value
 * against a scope. The mapping is loaded into a Mapping, and only its last source is used. A first
 * pass over that source's elements loads array values into a nested ArrayContainer tree, nesting
 * each array under the parent array it belongs to. A second pass turns each value element into one
 * or more dotted property paths, with "[i]" indices for array items, and puts them in a
 * path-to-string dictionary. CreateJson then sorts those paths and rebuilds nested objects and
 * arrays from them. The ArrayContainer and the dictionary are local to one call.
 */
namespace PrireNor.WFES.Util.MapInfoService
{
    using Prirenor.Injection.Attributes;
    using PrireNor.PAL;
    using Model;
    using Newtonsoft.Json.Linq;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;

    [Serializable]
    [DefaultInterfaceImplementationAttribute(LifetimeScope = LifetimeScopeType.Transient)]
    internal class MapInfoProviderService : IMapInfoProviderService
    {
        /// <summary>
        /// Loads the Mapping from parsed JSON; used once per GetBusinessDataFromMapInfo call.
        /// </summary>
        private IFromJsonToMappingService _jsonToMappingService;
        /// <summary>
        /// Shared dispatcher for array membership, array loading, value resolution and JSON
        /// property names.
        /// </summary>
        private IMappingFieldResolverService _dataSourceElementResolverService;
        /// <summary>
        /// Supplies the processor that turns a source element into the xpath string passed to the
        /// resolvers.
        /// </summary>
        private IDataSourceProcessorFactory _dataSourceProcessorFactory;

        public MapInfoProviderService(IFromJsonToMappingService jsonToMappingService, IMappingFieldResolverService dataSourceElementResolverService, IDataSourceProcessorFactory dataSourceProcessorFactory)
        {
            _jsonToMappingService = jsonToMappingService;
            _dataSourceElementResolverService = dataSourceElementResolverService;
            _dataSourceProcessorFactory = dataSourceProcessorFactory;
        }

        #region IMapInfoProviderService Members

        /// <summary>
        /// Get business data from a json generated from a new web mapper defined by jsonMapping. The results is a Json string 
        /// </summary>
        /// <param name="scope"></param>
        /// <param name="xpathContext"></param>
        /// <param name="jsonMapping"></param>
        /// <returns></returns>
        public JObject GetBusinessDataFromMapInfo(IScopeable scope, string xpathContext, string jsonMapping)
        {
            // A null or empty mapping gives an empty object without touching the scope. Malformed
            // JSON still makes JObject.Parse throw.
            if (string.IsNullOrEmpty(jsonMapping)) return new JObject();
            // Root of the array tree: keys are array elements, and each loaded value may hold one
            // child container per item for nested arrays.
            ArrayContainer arrayElements = new ArrayContainer();
            // Keyed by full property path, such as "orders[0].lines[1].qty". Filled by both passes
            // and consumed by CreateJson.
            Dictionary<string, string> partialJson = new Dictionary<string, string>();
            Mapping mappingInfo = _jsonToMappingService.Load(JObject.Parse(jsonMapping));

            // Only the last source is read; elements of any earlier source are ignored.
            DataSource source = mappingInfo.LastSource;

            //Loads all array values.
            foreach (DataSourceElement sourceElement in source.Elements)
            {
                // A value element fed from an array element of a model-type source is promoted in
                // place to an array. Because this mutates the loaded Mapping, the element is then
                // skipped by the value pass below.
                if (sourceElement.ElementType == DataSourceElementType.Value
                    && sourceElement.PortFromElement != null
                    && sourceElement.PortFromElement.ElementType == DataSourceElementType.Array
                    && sourceElement.PortFromElement.Parent.Type == DataSourceTypes.PrirenorModel)
                {
                    sourceElement.ElementType = DataSourceElementType.Array;
                    sourceElement.Field.FieldType = DataSourceElementType.Array;
                }

                // Elements are handled in source order. An array listed before the array it
                // belongs to is stored at the top level rather than nested.
                if (sourceElement.ElementType == DataSourceElementType.Array)
                {
                    AddArrayElements(scope, sourceElement, arrayElements);
                }
            }
            
            //Adds the rest of values
            foreach (DataSourceElement sourceElement in source.Elements)
            {
                if (sourceElement.ElementType == DataSourceElementType.Value)
                {
                    // Membership is tested only against top-level arrays; nested arrays are
                    // reached through their parents later.
                    if (IfIsArrayValueGetArrayElement(arrayElements, sourceElement))
                    {
                        AddArrayElementToPartialJson(scope, xpathContext,partialJson, arrayElements, sourceElement);
                        continue;
                    }
                    // Value outside any array: resolved once with no array value, under its
                    // complete property name.
                    AddDataToPatialJson(partialJson, _dataSourceElementResolverService.GetJsonCompletePropertyName(sourceElement.Field), CreateJsonDataElementStringValue(scope, xpathContext, null, 0, sourceElement));
                }
            }

            return CreateJson(partialJson);
        }

        /// <summary>
        /// Add an array element to a partial Json string
        /// </summary>
        /// <param name="partialJson"></param>
        /// <param name="arrayElements"></param>
        /// <param name="element"></param>
        private void AddArrayElementToPartialJson(IScopeable scope, string xpathContext,Dictionary<string, string> partialJson, ArrayContainer arrayElements, DataSourceElement element)
        {
            IDataSourceArrayValue arrayValueElement = null;
            string propertyName = string.Empty;
            // propertyName starts empty and arrayValueElement starts null; both are filled by
            // walking the array tree.
            propertyName = GetArrayPropertyName(propertyName, arrayElements, element, ref arrayValueElement);
            GenerateDataForArrayPartialPart(scope, xpathContext, partialJson, element, propertyName, arrayValueElement);
        }

        /// <summary>
        /// Generates the name of the array property from a JSON array directory
        /// </summary>
        /// <param name="propertyName"></param>
        /// <param name="arrayElements"></param>
        /// <param name="element"></param>
        /// <param name="arrayValueElement"></param>
        /// <returns></returns>
        private string GetArrayPropertyName(string propertyName, ArrayContainer arrayElements, DataSourceElement element, ref IDataSourceArrayValue arrayValueElement)
        {
            // Only the first top-level array that claims the element is used, because of the break
            // at the end of the match.
            foreach (DataSourceElement keyElement in arrayElements.Items.Keys)
            {
                if (_dataSourceElementResolverService.IsArrayChildren(keyElement, element))
                {
                    // Set only while still null, so it keeps the outermost array value even as
                    // recursion descends into nested containers.
                    if (arrayValueElement == null) arrayValueElement = arrayElements.Items[keyElement];
                    // Each matching level merges its name so that every array level carries a "[]"
                    // marker. The merge is traced in MergeArrayParts.
                    propertyName = MergeArrayParts(propertyName, _dataSourceElementResolverService.GetJsonCompleteArrayPropertyName(keyElement, element.Field));
                    // Only the first item container that yields a nested name is used, on the
                    // assumption that all items share one nested layout.
                    for (int i = 0; i < arrayElements.Items[keyElement].ArrayItems.Count; i++)
                    {
                        string calculatedName = GetArrayPropertyName(string.Empty, arrayElements.Items[keyElement].ArrayItems[i], element, ref arrayValueElement);
                        if (!calculatedName.Equals(string.Empty))
                        {
                            propertyName = MergeArrayParts(propertyName, calculatedName);
                            break;
                        }
                    }
                    break;
                }
            }
            return propertyName;
        }

        /// <summary>
        /// Generates Data for the Array in the form of a partial Json string
        /// </summary>
        /// <param name="partialJson"></param>
        /// <param name="element"></param>
        /// <param name="arrayGenericPropertyName"></param>
        /// <param name="arrayValueElement"></param>
        private void GenerateDataForArrayPartialPart(IScopeable scope, string xpathContext,Dictionary<string, string> partialJson, DataSourceElement element, string arrayGenericPropertyName, IDataSourceArrayValue arrayValueElement)
        {
            // One output path per item of this array level.
            for (int i = 0; i < arrayValueElement.Count; i++)
            {
                // Only the first "[]" is filled per call. For "orders[].lines[].qty" and i = 0
                // this gives "orders[0].lines[].qty".
                int position = arrayGenericPropertyName.IndexOf("[]");
                string arrayPropertyFullPath = string.Format("{0}[{1}]{2}", arrayGenericPropertyName.Substring(0, position), i, arrayGenericPropertyName.Substring(position + 2));

                // A "[]" that remains means a deeper array. Recursion continues with that item's
                // nested array value, and nothing is written at this level.
                if (arrayPropertyFullPath.Contains("[]"))
                {
                    // Searches item i's child container for the nested array that owns the
                    // element; if none matches, item i contributes no output.
                    foreach (DataSourceElement keyElement in arrayValueElement.ArrayItems[i].ArrayElements)
                    {
                        if (_dataSourceElementResolverService.IsArrayChildren(keyElement, element))
                        {
                            GenerateDataForArrayPartialPart(scope, xpathContext, partialJson, element, arrayPropertyFullPath, arrayValueElement.ArrayItems[i].Items[keyElement]);
                            break;
                        }
                    }
                    continue;
                }

                // Fully indexed path: the value of item i is resolved and stored.
                AddDataToPatialJson(partialJson, arrayPropertyFullPath, CreateJsonDataElementStringValue(scope,xpathContext,arrayValueElement, i, element));
            }
        }

        /// <summary>
        /// Adds data to a partial Json on the resultNode
        /// </summary>
        /// <param name="partialJson"></param>
        /// <param name="propertyName"></param>
        /// <param name="data"></param>
        private void AddDataToPatialJson(Dictionary<string, string> partialJson, string propertyName, string data)
        {
            // Null data is dropped. A path already present makes Dictionary.Add throw
            // ArgumentException.
            if (data != null) partialJson.Add(propertyName, data);
        }

        /// <summary>
        /// Method to merge Arrays Paths for a Json directory
        /// </summary>
        /// <param name="original"></param>
        /// <param name="newOne"></param>
        /// <returns></returns>
        private string MergeArrayParts(string original, string newOne)
        {
            // The first merge takes the new name as is. Later merges combine segment by segment,
            // with as many segments as original has.
            if (original.Equals(string.Empty)) return newOne;
            StringBuilder resultBuilder = new StringBuilder();
            string[] parameters1 = original.Split('.');
            string[] parameters2 = newOne.Split('.');

            // Example: original "orders[].lines.qty" and newOne "orders.lines[].qty". "orders[]"
            // vs "orders" differ and original has '[', giving "orders[]". "lines" vs "lines[]"
            // differ and original has none, giving "lines[]". "qty" matches, so the result is
            // "orders[].lines[].qty".
            for (int i = 0; i < parameters1.Length; i++)
            {
                if (parameters1[i].Equals(parameters2[i]))
                {
                    resultBuilder.AppendFormat("{0}.", parameters1[i]);
                    continue;
                }
                if (parameters1[i].Contains('[')) resultBuilder.AppendFormat("{0}[].", parameters2[i]);
                else resultBuilder.AppendFormat("{0}[].", parameters1[i]);
            }

            string result = resultBuilder.ToString();
            // Drops the trailing dot left by the loop.
            return result.Substring(0, result.Length - 1);
        }

        /// <summary>
        /// Adds array elements using loaded Array Values
        /// </summary>
        /// <param name="element"></param>
        /// <param name="arrayElements"></param>
        /// <param name="arrayValue"></param>
        /// <param name="arrayValuePosition"></param>
        private bool AddArrayElements(IScopeable scope, DataSourceElement element, ArrayContainer arrayElements, IDataSourceArrayValue arrayValue = null, int arrayValuePosition = -1)
        {
            bool arrayFound = false;
            bool found = false;

            // The first array already in this container that owns the element becomes its parent;
            // the break below stops the search there.
            foreach (DataSourceElement keyElement in arrayElements.ArrayElements)
            {
                if (_dataSourceElementResolverService.IsArrayChildren(keyElement, element))
                {
                    // Child containers, one per item of the parent's array value, are created
                    // lazily and only once, so later nested arrays reuse them.
                    if (arrayElements.Items[keyElement].ArrayItems.Count == 0)
                    {
                        for (int i = 0; i < arrayElements.Items[keyElement].Count; i++)
                        {
                            arrayElements.Items[keyElement].ArrayItems.Add(i, new ArrayContainer());
                        }
                    }

                    for (int i = 0; i < arrayElements.Items[keyElement].Count; i++)
                    {
                        // The element is added under every item, with that item's index, so nested
                        // values are loaded separately for each parent item.
                        arrayFound |= AddArrayElements(scope, element, arrayElements.Items[keyElement].ArrayItems[i], arrayElements.Items[keyElement], i);
                    }
                    found = true;
                    break;
                }
            }

            // With no owning parent, the element is stored at this level. A parent that was found
            // but has zero items stores nothing, and the call returns false.
            if (!found && !arrayFound)
            {
                arrayElements.Items.Add(element, LoadArrayElements(scope, arrayValue, arrayValuePosition, element));
                arrayFound = true;
            }
            return arrayFound;
        }

        /// <summary>
        /// Loads the Array Values
        /// </summary>
        /// <param name="element"></param>
        /// <returns></returns>
        private IDataSourceArrayValue LoadArrayElements(IScopeable scope, IDataSourceArrayValue arrayValue, int arrayPosition, DataSourceElement element)
        {
            IDataSourceArrayValue arrayValueElement;
            // Values are loaded through the element's PortFromElement, not through the element
            // itself.
            DataSourceElement arrayElement = element.PortFromElement;
            // A parent array value with an in-range position selects the nested overload.
            // Otherwise the array is loaded straight from the scope.
            if (arrayValue != null && arrayPosition < arrayValue.Count)
            {
                arrayValueElement = _dataSourceElementResolverService.GetArrayValues(scope, arrayValue, arrayPosition, arrayElement);
            }
            else
            {
                arrayValueElement = _dataSourceElementResolverService.GetArrayValues(scope, arrayElement);
            }
            return arrayValueElement;
        }

        /// <summary>
        /// Checks if an array element is part of a IDataSourceArrayValue and add it to the Array container
        /// </summary>
        /// <param name="arrayElements"></param>
        /// <param name="element"></param>
        /// <returns></returns>
        private bool IfIsArrayValueGetArrayElement(ArrayContainer arrayElements, DataSourceElement element)
        {
            bool found = false;

            // Despite the name, this only reports membership and adds nothing to the container.
            foreach (DataSourceElement keyElement in arrayElements.ArrayElements)
            {
                if (_dataSourceElementResolverService.IsArrayChildren(keyElement, element))
                {
                    found = true;
                    break;
                }
            }

            return found;
        }

        /// <summary>
        /// Creates a DataSourceElement string value parsed
        /// </summary>
        /// <param name="arrayPosition"></param>
        /// <param name="element"></param>
        /// <returns></returns>
        private string CreateJsonDataElementStringValue(IScopeable scope, string xpathContext, IDataSourceArrayValue arrayValue, int arrayPosition, DataSourceElement element)
        {
            // Stays empty, not null, when there is no PortFromElement, so such an element still
            // gets a property with an empty value.
            string data = string.Empty;
            DataSourceElement portFromValue = element.PortFromElement;
            if (portFromValue != null)
            {
                // The processor is chosen from the port element's parent source. It produces the
                // xpath that the resolvers evaluate against the scope.
                string grammaticalXpath = _dataSourceProcessorFactory.GetInstance(DataSourceProcessorMapService.GetProcessor(portFromValue.Parent)).Process(portFromValue, xpathContext);

                // An out-of-range or negative position falls back to a plain scope value. The
                // top-level call passes a null array with 0 and always takes that branch.
                if (arrayValue != null && arrayPosition >= 0 && arrayPosition < arrayValue.Count)
                {
                    data = _dataSourceElementResolverService.ResolveArrayValue(scope, arrayValue, arrayPosition, portFromValue.Field, grammaticalXpath);
                }
                else
                {
                    data = _dataSourceElementResolverService.ResolveValue(scope, portFromValue.Field, grammaticalXpath);
                }
            }
            return data;
        }

        /// <summary>
        /// Description: Creates a Json with Partial Items
        /// </summary>
        /// <param name="partialJson"></param>
        private JObject CreateJson(Dictionary<string, string> partialJson)
        {
            List<KeyValuePair<string, string>> partialJsonList = partialJson.ToList();
            // Sorting keeps paths with a common prefix next to each other, which CreateJsonObject
            // and CreateJsonArray rely on when they consume consecutive entries.
            partialJsonList.Sort(delegate(KeyValuePair<string, string> firstPair, KeyValuePair<string, string> nextPair)
            {
                return CompareToJsonXpaths(firstPair.Key, nextPair.Key);
            });

            JObject resultNode = new JObject();
            for (int i = 0; i < partialJsonList.Count; i++)
            {
                int indexProperty = partialJsonList[i].Key.IndexOf('.');
                int indexArray = partialJsonList[i].Key.IndexOf('[');

                // A key with neither '.' nor '[' is a plain top-level property.
                if (indexProperty == -1 && indexArray == -1)
                {
                    string name = partialJsonList[i].Key;
                    // An empty key is added through JObject.Add with the raw value rather than as
                    // a named property.
                    if (name.Equals(string.Empty)) resultNode.Add(partialJsonList[i].Value);
                    else resultNode.Add(new JProperty(name, partialJsonList[i].Value));
                    continue;
                }

                // '.' before '[' means a nested object. i is passed by ref, so all entries
                // consumed for that object are skipped by this loop.
                if (indexArray == -1 || (indexProperty != -1 && indexProperty < indexArray))
                {
                    string name = partialJsonList[i].Key.Substring(0, partialJsonList[i].Key.IndexOf("."));
                    resultNode.Add(new JProperty(name, CreateJsonObject(name, partialJsonList, 0, ref i)));
                    continue;
                }
                if (indexProperty == -1 || (indexArray != -1 && indexArray < indexProperty))
                {
                    string name = partialJsonList[i].Key.Substring(0, partialJsonList[i].Key.IndexOf("["));
                    // '[' first means a top-level array, with the ']' count starting at 1 for its
                    // first bracket level.
                    resultNode.Add(new JProperty(name, CreateJsonArray(name, partialJsonList, 1, ref i)));
                }
            }

            return resultNode;
        }

        /// <summary>
        /// Comparator For Xpaths
        /// </summary>
        /// <param name="xpath1"></param>
        /// <param name="xpath2"></param>
        /// <returns></returns>
        private int CompareToJsonXpaths(string xpath1, string xpath2)
        {
            int result = 0;
            string[] xpath1Array = xpath1.Split('.');
            string[] xpath2Array = xpath2.Split('.');
            // Segments are compared pairwise up to the shorter path. When they tie, the shorter
            // path sorts first, so "a" comes before "a.b".
            int minorLength = xpath1Array.Length < xpath2Array.Length ? xpath1Array.Length : xpath2Array.Length;
            for (int xpath2elementIndex = 0; xpath2elementIndex < minorLength; xpath2elementIndex++)
            {
                if ((result = CompareJsonXpathSegments(xpath1Array[xpath2elementIndex], xpath2Array[xpath2elementIndex])) != 0)
                    break;
            }
            if (result == 0 && xpath1Array.Length != xpath2Array.Length)
            {
                result = xpath1Array.Length.CompareTo(xpath2Array.Length);
            }
            return result;
        }

        /// <summary>
        /// Compares two xpath segments, ordering array indices of the same name by number
        /// </summary>
        /// <param name="segment1"></param>
        /// <param name="segment2"></param>
        /// <returns></returns>
        private int CompareJsonXpathSegments(string segment1, string segment2)
        {
            int bracket1 = segment1.IndexOf('[');
            int bracket2 = segment2.IndexOf('[');
            int index1, index2;
            // Same name and bracket position with numeric indices compare by number. Thus "a[2]"
            // sorts before "a[10]", while plain string order would put "a[10]" first.
            if (bracket1 != -1 && bracket1 == bracket2
                && segment1.EndsWith("]") && segment2.EndsWith("]")
                && string.CompareOrdinal(segment1, 0, segment2, 0, bracket1) == 0
                && int.TryParse(segment1.Substring(bracket1 + 1, segment1.Length - bracket1 - 2), out index1)
                && int.TryParse(segment2.Substring(bracket2 + 1, segment2.Length - bracket2 - 2), out index2))
            {
                return index1.CompareTo(index2);
            }
            // All other segment pairs use string.CompareTo, which is culture-sensitive.
            return segment1.CompareTo(segment2);
        }

        /// <summary>
        /// Creates a Json Array 
        /// </summary>
        /// <param name="objectName"></param>
        /// <param name="jsonList"></param>
        /// <param name="arrayPosition"></param>
        /// <param name="position"></param>
        /// <returns></returns>
        private JArray CreateJsonArray(string objectName, List<KeyValuePair<string, string>> jsonList, int arrayPosition, ref int position)
        {
            JArray arrayNode = new JArray();
            while (position < jsonList.Count)
            {
                if (jsonList[position].Key.StartsWith(objectName + "["))
                {
                    // Cuts the key after its arrayPosition-th ']'. For "orders[0].lines[1].qty"
                    // with arrayPosition 1 this gives "orders[0]".
                    string currentObjectName = GetXpathByCharIndex(jsonList[position].Key, ']', arrayPosition);

                    // A key ending at that bracket, like "tags[0]", is a scalar item. A longer key
                    // starts an object item that gathers every entry under that prefix.
                    if (jsonList[position].Key.Equals(currentObjectName))
                    {
                        // Items are appended in sorted order; the index number only orders them.
                        // For example, "tags[0]" and "tags[2]" give a two-item array.
                        arrayNode.Add(jsonList[position].Value);
                    }
                    else
                    {
                        arrayNode.Add(CreateJsonObject(currentObjectName, jsonList, arrayPosition, ref position));

                    }
                }
                else
                {
                    // Steps back onto the last consumed entry, so the caller's own increment lands
                    // on the first entry this array did not claim.
                    position--;
                    break;
                }
                position++;
            }

            return arrayNode;
        }

        /// <summary>
        /// Creates a Json Object
        /// </summary>
        /// <param name="objectName"></param>
        /// <param name="jsonList"></param>
        /// <param name="arrayPosition"></param>
        /// <param name="position"></param>
        /// <returns></returns>
        private JObject CreateJsonObject(string objectName, List<KeyValuePair<string, string>> jsonList, int arrayPosition, ref int position)
        {
            JObject objectNode = new JObject();
            while (position < jsonList.Count)
            {
                if (jsonList[position].Key.StartsWith(objectName))
                {
                    // Strips the prefix plus its following separator. For objectName "orders[0]"
                    // and key "orders[0].lines[1].qty" this leaves "lines[1].qty".
                    string partialObjectName = jsonList[position].Key.Substring(objectName.Length + 1);
                    int indexProperty = partialObjectName.IndexOf('.');
                    int indexArray = partialObjectName.IndexOf('[');

                    if (indexProperty == -1 && indexArray == -1)
                    {
                        objectNode.Add(new JProperty(partialObjectName, jsonList[position].Value));
                    }
                    else if (indexArray == -1 || (indexProperty != -1 && indexProperty < indexArray))
                    {
                        string name = partialObjectName.Substring(0, partialObjectName.IndexOf("."));
                        objectNode.Add(new JProperty(name, CreateJsonObject(string.Format("{0}.{1}", objectName, name), jsonList, arrayPosition, ref position)));
                    }
                    else if (indexProperty == -1 || (indexArray != -1 && indexArray < indexProperty))
                    {
                        string name = partialObjectName.Substring(0, partialObjectName.IndexOf("["));
                        // Entering an array adds one ']' level. In the example, "orders[0].lines"
                        // with level 2 yields item "orders[0].lines[1]", whose object then takes
                        // "qty".
                        objectNode.Add(new JProperty(name, CreateJsonArray(string.Format("{0}.{1}", objectName, name), jsonList, arrayPosition + 1, ref position)));
                    }
                }
                else
                {
                    // Same step-back rule as in CreateJsonArray: position is left on the last
                    // entry this object consumed.
                    position--;
                    break;
                }
                position++;
            }

            return objectNode;
        }

        /// <summary>
        /// Gets an Xpath by a search char in a position
        /// </summary>
        /// <param name="data"></param>
        /// <param name="character"></param>
        /// <param name="charPosition"></param>
        /// <returns></returns>
        private string GetXpathByCharIndex(string data, char character, int charPosition)
        {
            // Counts occurrences of character from the left and stops on the charPosition-th one.
            char[] chars = data.ToCharArray();
            int counter = 0;

            int index = 0;
            while (index < chars.Length)
            {
                if (chars[index].Equals(character))
                {
                    counter++;
                    if (counter.Equals(charPosition)) break;
                }
                index++;
            }


            // Includes the matched character itself, so item prefixes end with ']'.
            return data.Substring(0, index + 1);
        }

        #endregion
    }
}
