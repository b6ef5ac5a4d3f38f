/*
 * Builds a new JSON object from input JSON by following a loaded mapping. TransformJson first
 * collects the array sources of the mapping's last source into a nested ArrayContainer. It then
 * computes every value element, once for a plain value or once per array item, into a flat
 * dictionary keyed by dotted paths such as "a.b[0].c". Each value starts as a grammar expression
 * whose quoted literals are resolved against the input and rewritten as constant(...) terms, then
 * is unwrapped or evaluated as XPath and adjusted for sign, dates and HTML entities. CreateJson
 * sorts the flat keys and rebuilds nested objects and arrays; AddArrayMetadataToJson separately
 * marks replaceable arrays in the input.
 */
using PrireNor.WFES.Interfaces.DataServices;
using Prirenor.BusinessEntities.Rules.Policies;
using Prirenor.Injection.Attributes;
using Prirenor.Settings;
using PrireNor.Web.Interfaces.MappingComponent.Model;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Web;
using PrireNor.MappingComponent.Model;
using PrireNor.PAL.XPath;

namespace PrireNor.MappingComponent.Services
{
    /// <summary>
    /// Holds no state between calls except the injected services; each TransformJson call builds
    /// its own ArrayContainer, partial dictionary and processor context, so nothing from one
    /// transformation leaks into the next.
    /// </summary>
    [Serializable]
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Transient)]
    internal class MappingTransformationService : IMappingTransformationService
    {
        /// <summary>
        /// Matches a single-quoted literal inside a grammar expression, made of word characters
        /// (optionally preceded by '@'), dots, whitespace, colons, angle brackets, parentheses,
        /// braces and hyphens, for example 'order.customer.name'. Each match is later replaced by a
        /// resolved constant(...) term.
        /// </summary>
        private const string REGEX_LITERAL_PATTER = "'(@?\\w|\\.|\\s|:|<|>|\\(|\\)|\\{|\\}|\\-)*'";
        /// <summary>
        /// Matches a whole string of the form constant("...") whose inner text holds only word
        /// characters, digits, spaces, '/', '+', '=' or escaped quotes; group 1 captures that inner
        /// text so it can be returned without XPath evaluation.
        /// </summary>
        private const string REGEX_IMAGE64_PATTERN = "^constant\\(\\\"((?:(?:[\\w\\d /+=])|(?:\\\\\\\"))+)\\\"\\)$";
        /// <summary>
        /// Character class removed by DecodeMappingValueText: C0 controls other than tab, line feed
        /// and carriage return, several C1 controls, zero-width and bidirectional formatting marks,
        /// surrogate code units, the byte order mark and the U+FFF0–U+FFFF range.
        /// </summary>
        private const string REGEX_INVALID_UNICODE_PATTERN = @"[\u0000-\u0008\u000B-\u000C\u000E-\u001F\u0081\u008D\u008F-\u0090\u009D\u200B-\u200F\u202A-\u202E\u2060-\u2064\u206A-\u206F\uD800-\uDFFF\uFEFF\uFFF0-\uFFFF]";

        /// <summary>
        /// Turns a raw JSON mapping into the mapping model whose sources and elements drive every
        /// transformation.
        /// </summary>
        private IFromJsonToMappingService _jsonToMappingService;
        /// <summary>
        /// Resolves property names, array membership and values against the input JSON; almost
        /// every step of the transformation goes through it.
        /// </summary>
        private IMappingFieldResolverService _dataSourceElementResolverService;
        private IDataSourceProcessorFactory _dataSourceProcessorFactory;
        private IDataSourceFieldFactory _dataSourceFieldFactory;
        private IJSONConvertService _jsonConvertService;
        private static readonly string EscapedBackSlash = HttpUtility.JavaScriptStringEncode(@"\");

        /// <summary>
        /// Initializes a new instance of the <see cref="MappingTransformationService"/> class.
        /// </summary>
        public MappingTransformationService(IFromJsonToMappingService jsonToMappingService,
            IMappingFieldResolverService dataSourceElementResolverService,
            IDataSourceProcessorFactory dataSourceProcessorFactory,
            IDataSourceFieldFactory dataSourceFieldFactory,
            IJSONConvertService jsonConvertService)
        {
            _jsonToMappingService = jsonToMappingService;
            _dataSourceElementResolverService = dataSourceElementResolverService;
            _dataSourceProcessorFactory = dataSourceProcessorFactory;
            _dataSourceFieldFactory = dataSourceFieldFactory;
            _jsonConvertService = jsonConvertService;
        }

        /// <inheritdoc />
        public JObject TransformJson(JObject jsonData, JObject jsonMapping, bool sourceIsPrirenor, IMappingTracer mappingTracer, string radNumber, bool shallRemoveXmlSpecialCharacters = false)
        {
            // An absent or empty mapping means no transformation: the input object itself is
            // returned, not a copy, and no tracing happens.
            if (jsonMapping == null || !jsonMapping.HasValues)
            {
                return jsonData;
            }

            if (mappingTracer.ShouldTraceOnBeforeTransformation())
            {
                // The input is wrapped under a single "tracecontainer" property so the XML
                // conversion has one root element; when conversion yields null, the trace falls
                // back to the plain JSON text.
                var jsonDataToTrace = _jsonConvertService.JSONtoXML($"{{ \"tracecontainer\":{jsonData} }}", string.Empty);
                var jsonDataXml = jsonDataToTrace != null ? jsonDataToTrace.OuterXml : jsonData.ToString();
                mappingTracer.OnTraceBeforeTransformation(jsonDataXml, jsonData.ToString());
            }

            if (shallRemoveXmlSpecialCharacters)
            {
                // Runs before the mapping is applied, so the resolver and the literal paths see
                // "{Value}" keys and '@'-free attribute names instead of the XML-style ones.
                jsonData = FixXmlSpecialCharacters(jsonData);
            }

            // arrayElements collects array sources and their per-item children; partialJson maps
            // flat target paths to computed values and is only turned into nested JSON at the end.
            var arrayElements = new ArrayContainer();
            var partialJson = new Dictionary<string, object>();
            var mapping = _jsonToMappingService.Load(jsonMapping, sourceIsPrirenor);
            var dataSource = mapping.LastSource;
            // One context object is shared by every value computation of this call; its
            // IsNumberNegative flag is reset before each processor run and read right after it.
            var processorFactoryContext = new ProcessorFactoryDataContext
            {
                FirstDataSourceType = mapping.FirstSource.Type
            };

            // Array elements must all be collected before any value is computed, because the
            // second pass decides whether a value belongs to an array by looking it up in
            // arrayElements.
            foreach (var element in dataSource.Elements)
            {
                switch (element.ElementType)
                {
                    case DataSourceElementType.ArrayReplace:
                    case DataSourceElementType.ArrayReplaceWithChildren:
                    case DataSourceElementType.ArrayAppend:
                    case DataSourceElementType.Array:
                        AddArrayElements(jsonData, element, arrayElements);
                        break;
                }
            }

            // Only value-type elements produce output; array elements contribute only through the
            // item counts and positions gathered in the first pass.
            foreach (var element in dataSource.Elements)
            {
                switch (element.ElementType)
                {
                    case DataSourceElementType.Value:
                    case DataSourceElementType.ValueBinaryData:
                    case DataSourceElementType.ValueBinaryFileName:
                        // A value that is a child of a collected array is expanded into one entry
                        // per array item, for example "lines[0].qty", "lines[1].qty"; any other
                        // value yields at most one entry under its complete property name.
                        if (IfIsArrayValueGetArrayElement(arrayElements, element))
                        {
                            AddArrayElementToPartialJson(jsonData, partialJson, arrayElements, element, processorFactoryContext);
                        }
                        else
                        {
                            // A null result adds nothing, so the target property is left out of
                            // the output; two elements with the same complete property name make
                            // Dictionary.Add throw an ArgumentException.
                            AddDataToPatialJson(partialJson, _dataSourceElementResolverService.GetJsonCompletePropertyName(element.Field), CreateJsonDataElementStringValue(jsonData, element, processorFactoryContext));
                        }

                        break;
                }
            }

            // Everything so far is flat; only here do the dotted and bracketed keys become nested
            // objects and arrays.
            var jsonTransformationResult = CreateJson(partialJson);

            if (mappingTracer.ShouldTraceOnAfterTransformation())
            {
                // Traces the output the same way as the input: wrapped in "tracecontainer",
                // converted to XML, with the JSON text as fallback.
                var jsonResultToTrace = _jsonConvertService.JSONtoXML($"{{ \"tracecontainer\":{jsonTransformationResult} }}", string.Empty);
                var jsonResultXml = jsonResultToTrace != null ? jsonResultToTrace.OuterXml : jsonTransformationResult.ToString();
                mappingTracer.OnTraceAfterTransformation(jsonResultXml, jsonTransformationResult.ToString());
            }

            return jsonTransformationResult;
        }

        /// <inheritdoc />
        public void AddArrayMetadataToJson(JObject jsonData,
            JObject jsonMapping,
            bool sourceIsPrirenor)
        {
            // Reloads the mapping from the JSON definition and changes jsonData in place; only
            // ArrayReplace and ArrayReplaceWithChildren fields get a marker, other element types
            // are ignored.
            var mappingnDataServiceElement = _jsonToMappingService.Load(jsonMapping, sourceIsPrirenor);
            var dataSource = mappingnDataServiceElement.LastSource;

            foreach (var element in dataSource.Elements)
            {
                if (element.Field.FieldType == DataSourceElementType.ArrayReplace)
                {
                    var sourceArrayPropertyName = _dataSourceElementResolverService.GetJsonCompletePropertyName(element.Field);
                    AddArrayMetadataToJsonXpath(jsonData, sourceArrayPropertyName);
                }
                else if (element.Field.FieldType == DataSourceElementType.ArrayReplaceWithChildren)
                {
                    var sourceArrayPropertyName = _dataSourceElementResolverService.GetJsonCompletePropertyName(element.Field);
                    AddArrayRWCMetadataToJsonXpath(jsonData, sourceArrayPropertyName);
                }
            }
        }

        /// <summary>
        /// Adds the array metadata to json.
        /// </summary>
        /// <param name="jsonData">The json data.</param>
        /// <param name="xpath">The xpath.</param>
        private void AddArrayMetadataToJsonXpath(JObject jsonData, string xpath)
        {
            bool itsArray = false;
            string currentXpath = string.Empty;
            JToken jarray = jsonData;
            // Walks the path one segment at a time with SelectToken; a missing segment makes the
            // token null and ends the loop without any change.
            var arrayPropertyName = xpath.Split('.');
            for (int i = 0; i < arrayPropertyName.Length && jarray != null; i++)
            {
                currentXpath = string.Format("{0}.{1}", currentXpath, arrayPropertyName[i]);
                jarray = jarray.SelectToken(arrayPropertyName[i]);

                // When the last segment is an array, a property named "RemoveRelation_" plus a new
                // GUID, holding {"@xpath": lastSegment}, is inserted just before the property that
                // contains the array.
                if (jarray is JArray && i.Equals(arrayPropertyName.Length - 1))
                {
                    //Se agrega una entrada en el json inspeccionado que contenga el xpath del array para posterior remover 
                    var itemtoadd = new JProperty("RemoveRelation_" + Guid.NewGuid().ToString(), JObject.Parse("{ \"@xpath\" : \"" + arrayPropertyName[i] + "\" }"));

                    // If the property just before the array already starts with "RemoveRelation",
                    // no second marker is added, so repeated calls do not stack markers; a
                    // "RemoveRelationWithChildren" marker also matches this prefix.
                    var previous = jarray.Parent != null && jarray.Parent.Previous != null ? jarray.Parent.Previous as JProperty : null;
                    if (previous != null && (previous == null || previous.Name.StartsWith("RemoveRelation")))
                    {
                        break;
                    }

                    jarray.Parent.AddBeforeSelf(itemtoadd);
                    break;
                }
                else if (jarray is JArray)
                {
                    itsArray = true;
                    break;
                }
            }

            // currentXpath was built as ".a.b"; dropping the leading dot gives the consumed part
            // of the path, "a.b".
            currentXpath = currentXpath.Length > 0 ? currentXpath.Substring(1) : currentXpath;

            if (itsArray)
            {
                // Example: xpath "order.lines.tax" with "lines" an array gives currentXpath
                // "order.lines" (11 characters), so Substring(12) is "tax", and the search
                // continues inside each array item.
                string newPath = xpath.Substring(currentXpath.Length + 1);
                foreach (JObject obj in ((JArray)(jarray as JArray)).Children())
                {
                    AddArrayMetadataToJsonXpath(obj, newPath);
                }
            }
        }

        /// <summary>
        /// Adds the array metadata to json.
        /// </summary>
        /// <param name="jsonData">The json data.</param>
        /// <param name="xpath">The xpath.</param>
        private void AddArrayRWCMetadataToJsonXpath(JObject jsonData, string xpath)
        {
            bool itsArray = false;
            string currentXpath = string.Empty;
            JToken jarray = jsonData;
            var arrayPropertyName = xpath.Split('.');
            for (int i = 0; i < arrayPropertyName.Length && jarray != null; i++)
            {
                currentXpath = string.Format("{0}.{1}", currentXpath, arrayPropertyName[i]);
                jarray = jarray.SelectToken(arrayPropertyName[i]);

                // Same walk as AddArrayMetadataToJsonXpath, but the marker is named
                // "RemoveRelationWithChildren_" plus a GUID, and only an existing marker with that
                // longer prefix stops a duplicate.
                if (jarray is JArray && i.Equals(arrayPropertyName.Length - 1))
                {
                    //Se agrega una entrada en el json inspeccionado que contenga el xpath del array para posterior remover 
                    var itemtoadd = new JProperty("RemoveRelationWithChildren_" + Guid.NewGuid().ToString(), JObject.Parse("{ \"@xpath\" : \"" + arrayPropertyName[i] + "\" }"));

                    var previous = jarray.Parent != null && jarray.Parent.Previous != null ? jarray.Parent.Previous as JProperty : null;
                    if (previous != null && (previous == null || previous.Name.StartsWith("RemoveRelationWithChildren")))
                    {
                        break;
                    }

                    jarray.Parent.AddBeforeSelf(itemtoadd);
                    break;
                }
                else if (jarray is JArray)
                {
                    itsArray = true;
                    break;
                }
            }

            currentXpath = currentXpath.Length > 0 ? currentXpath.Substring(1) : currentXpath;

            if (itsArray)
            {
                // Cuts the consumed segments and the following dot from the path, then repeats the
                // search inside every item of the intermediate array.
                string newPath = xpath.Substring(currentXpath.Length + 1);
                foreach (JObject obj in ((JArray)(jarray as JArray)).Children())
                {
                    AddArrayRWCMetadataToJsonXpath(obj, newPath);
                }
            }
        }

        /// <summary>
        /// Creates the json.
        /// </summary>
        /// <param name="partialJson">The partial json.</param>
        /// <returns>
        /// Json Object
        /// </returns>
        private JObject CreateJson(Dictionary<string, object> partialJson)
        {
            // The copy is sorted so that all keys sharing a prefix become neighbours;
            // CreateJsonObject and CreateJsonArray only consume consecutive entries, so an
            // unsorted list would split one object into several.
            var jsonList = new List<KeyValuePair<string, object>>(partialJson);

            // A missing setting counts as false, which selects the index-aware sort; the older
            // sort compares segments purely as text, so "lines[10]" comes before "lines[2]".
            if (CSettingsFactory.Settings["EnableOldMappingControlTransformationSort"] != null
                ? Convert.ToBoolean(CSettingsFactory.Settings["EnableOldMappingControlTransformationSort"])
                : false)
            {
                jsonList.Sort(delegate (KeyValuePair<string, object> firstPair, KeyValuePair<string, object> nextPair)
                {
                    return CompareToJsonXpaths(firstPair.Key, nextPair.Key);
                });
            }
            else
            {
                jsonList.Sort(delegate (KeyValuePair<string, object> firstPair, KeyValuePair<string, object> nextPair)
                {
                    return CompareToJsonXpathsWithIndex(firstPair.Key, nextPair.Key);
                });
            }

            JObject jsonData = new JObject();
            // CreateJsonObject and CreateJsonArray advance i through ref and leave it on the last
            // entry they consumed, so the loop's i++ moves to the first entry not yet used.
            for (int i = 0; i < jsonList.Count; i++)
            {
                var dotIndex = jsonList[i].Key.IndexOf('.');
                var bracketIndex = jsonList[i].Key.IndexOf('[');
                // A key with neither '.' nor '[' is a top-level property; an empty key adds its
                // value directly as object content instead of wrapping it in a named property.
                if (dotIndex == -1 && bracketIndex == -1)
                {
                    string propName = jsonList[i].Key;
                    if (propName.Equals(string.Empty))
                        jsonData.Add(jsonList[i].Value);
                    else
                        jsonData.Add(new JProperty(propName, jsonList[i].Value));
                }
                else if (bracketIndex == -1 || (dotIndex != -1 && dotIndex < bracketIndex))
                {
                    // Whichever of '.' and '[' comes first decides the shape: "order.id" starts an
                    // object named "order", while "lines[0].qty" takes the next branch and starts
                    // an array named "lines".
                    string objectPropertyName = jsonList[i].Key.Substring(0, jsonList[i].Key.IndexOf("."));
                    jsonData.Add(new JProperty(objectPropertyName, CreateJsonObject(objectPropertyName, jsonList, 0, ref i)));
                }
                else if (dotIndex == -1 || (bracketIndex != -1 && bracketIndex < dotIndex))
                {
                    string objectPropertyName = jsonList[i].Key.Substring(0, jsonList[i].Key.IndexOf("["));
                    // Array position 1 tells CreateJsonArray that the item index of this array is
                    // closed by the first ']' in the key.
                    jsonData.Add(new JProperty(objectPropertyName, CreateJsonArray(objectPropertyName, jsonList, 1, ref i)));
                }
            }

            return jsonData;
        }

        /// <summary>
        /// Gets the xpath by character index.
        /// </summary>
        /// <param name="data">The data.</param>
        /// <param name="character">The character.</param>
        /// <param name="charPosition">The character position.</param>
        /// <returns>Xpath</returns>
        private string GetXpathByCharIndex(string data, char character, int charPosition)
        {
            // Returns the prefix of data up to and including the charPosition-th occurrence of
            // character; for example "a[0].b[1].c" with ']' and 2 gives "a[0].b[1]".
            char[] ca = data.ToCharArray();
            int count = 0;
            int i;
            for (i = 0; i < ca.Length; i++)
            {
                if (ca[i].Equals(character))
                {
                    count++;
                    if (count.Equals(charPosition))
                    {
                        break;
                    }
                }
            }

            return data.Substring(0, i + 1);
        }

        /// <summary>
        /// Creates the json array.
        /// </summary>
        /// <param name="objectName">Name of the object.</param>
        /// <param name="jsonList">The json list.</param>
        /// <param name="arrayPosition">The array position.</param>
        /// <param name="position">The position.</param>
        /// <returns>Json Array</returns>
        private JArray CreateJsonArray(string objectName, List<KeyValuePair<string, object>> jsonList, int arrayPosition, ref int position)
        {
            JArray jsonArray = new JArray();

            // Consumes consecutive entries that start with objectName followed by '['. The number
            // inside the brackets only groups entries; items are appended in sorted order, so
            // "x[0]" and "x[5]" become positions 0 and 1.
            while (position < jsonList.Count)
            {
                if (jsonList[position].Key.StartsWith(objectName + "["))
                {
                    // The prefix up to this array's closing bracket identifies one item, for
                    // example "order.lines[2]" for "order.lines[2].qty" when arrayPosition is 1.
                    string key = GetXpathByCharIndex(jsonList[position].Key, ']', arrayPosition);

                    // When the whole key is the item prefix, the value is a scalar array element;
                    // otherwise the entries under "prefix." are gathered into one object item.
                    if (jsonList[position].Key.Equals(key))
                    {
                        jsonArray.Add(jsonList[position].Value);
                    }
                    else
                    {
                        jsonArray.Add(CreateJsonObject(key, jsonList, arrayPosition, ref position));
                    }
                }
                else
                {
                    // Steps back onto the last consumed entry so that the caller's own increment
                    // lands on the first entry that belongs elsewhere.
                    position--;
                    break;
                }

                position++;
            }

            return jsonArray;
        }

        /// <summary>
        /// Creates the json object.
        /// </summary>
        /// <param name="objectName">Name of the object.</param>
        /// <param name="jsonList">The json list.</param>
        /// <param name="arrayPosition">The array position.</param>
        /// <param name="position">The position.</param>
        /// <returns>Json Object</returns>
        private JObject CreateJsonObject(string objectName, List<KeyValuePair<string, object>> jsonList, int arrayPosition, ref int position)
        {
            JObject jsonObject = new JObject();

            while (position < jsonList.Count)
            {
                // Consumes consecutive entries under objectName; arrayPosition is passed through
                // unchanged and raised by one only when a nested array is entered, because it
                // counts the ']' characters that precede the next item index.
                if (jsonList[position].Key.StartsWith(objectName))
                {
                    // Requiring a dot right after the prefix keeps a key such as "lines[10].qty"
                    // out of the object for "lines[1]", even though the text starts with it.
                    if (jsonList[position].Key.Substring(objectName.Length, 1) == ".")
                    {
                        string newKey = jsonList[position].Key.Substring(objectName.Length + 1);

                        var dotIndex = newKey.IndexOf('.');
                        var bracketIndex = newKey.IndexOf('[');
                        if (dotIndex == -1 && bracketIndex == -1)
                        {
                            jsonObject.Add(new JProperty(newKey, jsonList[position].Value));
                        }
                        else if (bracketIndex == -1 || (dotIndex != -1 && dotIndex < bracketIndex))
                        {
                            string newPropertyName = newKey.Substring(0, newKey.IndexOf("."));
                            // Recurses with the full prefix, for example "order.customer", so the
                            // nested call can match the original flat keys directly.
                            jsonObject.Add(new JProperty(newPropertyName, CreateJsonObject(string.Format("{0}.{1}", objectName, newPropertyName), jsonList, arrayPosition, ref position)));
                        }
                        else if (dotIndex == -1 || (bracketIndex != -1 && bracketIndex < dotIndex))
                        {
                            string newPropertyName = newKey.Substring(0, newKey.IndexOf("["));
                            // Example: inside "order" the key "order.lines[2].qty" starts the
                            // array "order.lines" with arrayPosition 1, whose item prefix is then
                            // "order.lines[2]".
                            jsonObject.Add(new JProperty(newPropertyName, CreateJsonArray(string.Format("{0}.{1}", objectName, newPropertyName), jsonList, arrayPosition + 1, ref position)));
                        }

                        // A nested call returns with position on its last consumed entry, so this
                        // increment moves to the next unread entry in either branch.
                        position++;
                    }
                    else
                    {
                        // An entry that starts with the prefix but continues with something other
                        // than a dot belongs to a sibling, so the loop ends and position steps
                        // back for the caller.
                        position--;
                        break;
                    }
                }
                else
                {
                    position--;
                    break;
                }
            }

            return jsonObject;
        }

        /// <summary>
        /// Compares to json xpaths.
        /// </summary>
        /// <param name="xpath1">The xpath1.</param>
        /// <param name="xpath2">The xpath2.</param>
        /// <returns>Comparison result</returns>
        private int CompareToJsonXpaths(string xpath1, string xpath2)
        {
            // Compares the dotted segments left to right as strings; the first differing segment
            // decides the order.
            int property_comparation = 0;
            string[] xpath1_levels = xpath1.Split('.');
            string[] xpath2_levels = xpath2.Split('.');
            var length = xpath1_levels.Length < xpath2_levels.Length ?
                xpath1_levels.Length : xpath2_levels.Length;

            for (int i = 0; i < length; i++)
            {
                property_comparation = xpath1_levels[i].CompareTo(xpath2_levels[i]);
                if (property_comparation != 0)
                {
                    break;
                }
            }

            // When one path is a prefix of the other, the shorter comes first: "a.b" sorts before
            // "a.b.c".
            if (property_comparation == 0 && xpath1_levels.Length != xpath2_levels.Length)
            {
                property_comparation = xpath1_levels.Length.CompareTo(xpath2_levels.Length);
            }

            return property_comparation;
        }

        /// <summary>
        /// Compares to json xpaths including indexes
        /// </summary>
        /// <param name="xpath1">The xpath1.</param>
        /// <param name="xpath2">The xpath2.</param>
        /// <returns>Comparison result</returns>
        private int CompareToJsonXpathsWithIndex(string xpath1, string xpath2)
        {
            int property_comparation = 0;
            string[] xpath1_levels = xpath1.Split('.');
            string[] xpath2_levels = xpath2.Split('.');
            var length = xpath1_levels.Length < xpath2_levels.Length ?
                xpath1_levels.Length : xpath2_levels.Length;

            for (int i = 0; i < length; i++)
            {
                // When both segments carry brackets, the numeric index is compared first, so
                // "lines[2]" sorts before "lines[10]"; a tie falls through to the plain text
                // comparison below.
                if (xpath1_levels[i].Contains("[") && xpath1_levels[i].Contains("]") &&
                    xpath2_levels[i].Contains("[") && xpath2_levels[i].Contains("]"))
                {
                    property_comparation = CompareIndex(xpath1_levels[i], xpath2_levels[i]);
                    if (property_comparation != 0)
                    {
                        break;
                    }
                }

                property_comparation = xpath1_levels[i].CompareTo(xpath2_levels[i]);
                if (property_comparation != 0)
                {
                    break;
                }
            }

            if (property_comparation == 0 && xpath1_levels.Length != xpath2_levels.Length)
            {
                property_comparation = xpath1_levels.Length.CompareTo(xpath2_levels.Length);
            }

            return property_comparation;
        }

        private int CompareIndex(string a, string b)
        {
            // Regex.Split keeps captured groups in its result, so "lines[10]" splits into "lines",
            // "10" and an empty tail; element 0 is the name and element 1 the index.
            string[] aParams = Regex.Split(a, @"\[(:?\d+)]");
            string[] bParams = Regex.Split(b, @"\[(:?\d+)]");

            var aGraterThanb = int.Parse(aParams[1]);
            var bIndex = int.Parse(bParams[1]);

            // Segments with different names are ordered by name; the index only decides between
            // segments with the same name.
            if (aParams[0].CompareTo(bParams[0]) == 0 && aGraterThanb.CompareTo(bIndex) == 0)
            {
                return 0;
            }

            if (aParams[0].CompareTo(bParams[0]) == 0)
            {
                return aGraterThanb.CompareTo(bIndex);
            }

            return aParams[0].CompareTo(bParams[0]);
        }

        /// <summary>
        /// Adds the array element to partial json.
        /// </summary>
        /// <param name="jsonData">The json passed in.</param>
        /// <param name="partialJson">The partial json.</param>
        /// <param name="arrayElements">The array elements.</param>
        /// <param name="element">The element.</param>
        private void AddArrayElementToPartialJson(JObject jsonData,
            Dictionary<string, object> partialJson,
            ArrayContainer arrayElements, DataSourceElement element, ProcessorFactoryDataContext processorFactoryDataContext)
        {
            IDataSourceArrayValue arrayValueElement = null;
            var arrayPropertyName = string.Empty;
            // Finds the generic target path with "[]" placeholders and the outermost array holding
            // the element; the generator then fills one index per placeholder.
            arrayPropertyName = GetArrayPropertyName(arrayPropertyName, arrayElements, element, ref arrayValueElement);

            GenerateDataForArrayPartialPart(jsonData, partialJson, element, arrayPropertyName, arrayValueElement, processorFactoryDataContext);
        }

        /// <summary>
        /// Gets the name of the array property.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        /// <param name="arrayElements">The array elements.</param>
        /// <param name="element">The element.</param>
        /// <param name="arrayValueElement">The array value element.</param>
        /// <returns>
        /// Xpath sintax
        /// </returns>
        private string GetArrayPropertyName(string propertyName, ArrayContainer arrayElements,
            DataSourceElement element, ref IDataSourceArrayValue arrayValueElement)
        {
            // Looks for the collected array that the element belongs to; only the first matching
            // key is used, thanks to the break below.
            foreach (var key in arrayElements.Items.Keys)
            {
                if (_dataSourceElementResolverService.IsArrayChildren(key, element))
                {
                    // Only the first match, on the outermost level, is kept, because the generator
                    // starts from the outermost array and reaches inner arrays through its items.
                    if (arrayValueElement == null)
                    {
                        arrayValueElement = (IDataSourceArrayValue)arrayElements.Items[key];
                    }

                    // Merging marks the segment of the matched array with "[]"; the recursion
                    // below repeats this for arrays nested inside its items.
                    propertyName = MergeArrayParts(propertyName,
                        _dataSourceElementResolverService.GetJsonCompleteArrayPropertyName(key, element.Field));

                    // Each item has its own child container; every one is searched and merged, so
                    // a nested array found in any item marks its segment.
                    for (int i = 0; i < arrayElements.Items[key].ArrayItems.Count; i++)
                    {
                        var newPropertyName = GetArrayPropertyName(string.Empty,
                            (ArrayContainer)arrayElements.Items[key].ArrayItems[i], element, ref arrayValueElement);

                        if (!newPropertyName.Equals(string.Empty))
                        {
                            propertyName = MergeArrayParts(propertyName, newPropertyName);
                        }
                    }

                    break;
                }
            }

            return propertyName;
        }

        /// <summary>
        /// Generates the data for array partial part.
        /// </summary>
        /// <param name="jsonData">The json data.</param>
        /// <param name="partialJson">The partial json.</param>
        /// <param name="element">The element.</param>
        /// <param name="arrayGenericPropertyName">Name of the array generic property.</param>
        /// <param name="arrayValueElement">The array value element.</param>
        private void GenerateDataForArrayPartialPart(JObject jsonData,
            Dictionary<string, object> partialJson, DataSourceElement element, string arrayGenericPropertyName,
            IDataSourceArrayValue arrayValueElement, ProcessorFactoryDataContext processorFactoryDataContext)
        {
            for (int i = 0; i < arrayValueElement.Count; i++)
            {
                // Replaces the first remaining "[]" with the current index; with two items,
                // "lines[].tags[].name" gives "lines[0].tags[].name" and "lines[1].tags[].name".
                int beginIndex = arrayGenericPropertyName.IndexOf("[]");
                string propertyName = string.Format("{0}[{1}]{2}", arrayGenericPropertyName.Substring(0, beginIndex), i, arrayGenericPropertyName.Substring(beginIndex + 2));

                // A remaining placeholder means a nested array: the item's sub-array that holds
                // the element is located and expanded the same way, fully resolving paths such as
                // "lines[0].tags[1].name".
                if (propertyName.Contains("[]"))
                {
                    foreach (var subItem in arrayValueElement.ArrayItems[i].ArrayElements)
                    {
                        if (_dataSourceElementResolverService.IsArrayChildren(subItem, element))
                        {
                            GenerateDataForArrayPartialPart(jsonData, partialJson, element, propertyName, arrayValueElement.ArrayItems[i].Items[subItem], processorFactoryDataContext);
                            break;
                        }
                    }
                }
                else
                {
                    // All placeholders are filled, so the value is computed for item i of the
                    // innermost array and added under the indexed path.
                    AddDataToPatialJson(partialJson, propertyName, CreateJsonDataElementStringValue(jsonData, arrayValueElement, i, element, processorFactoryDataContext));
                }
            }
        }

        /// <summary>
        /// Creates the json data element string value.
        /// </summary>
        /// <param name="jsonData">The json data.</param>
        /// <param name="element">The element.</param>
        /// <param name="arrayPosition">The array position.</param>
        /// <returns>
        /// Json Data Element Value
        /// </returns>
        private object CreateJsonDataElementStringValue(
            JObject jsonData,
            IDataSourceArrayValue arrayValue,
            int arrayPosition, DataSourceElement element, ProcessorFactoryDataContext processorFactoryDataContext)
        {
            var isNumberAndNegative = false;
            string grammarResult = null;
            // An element without a source element (PortFromElement) leaves grammarResult null, so
            // the result is null and no property is written.
            DataSourceElement portFromElement = element.PortFromElement;
            string grammarXpath = string.Empty;

            if (portFromElement != null)
            {
                // The flag is reset because the context is shared by all elements of the call; the
                // processor may set it, and literal resolution may toggle it further.
                processorFactoryDataContext.IsNumberNegative = false;
                grammarXpath = _dataSourceProcessorFactory
                    .GetInstance(DataSourceProcessorMapService.GetProcessor(portFromElement.Parent))
                    .Process(portFromElement, processorFactoryDataContext);
                isNumberAndNegative = processorFactoryDataContext.IsNumberNegative;

                // Every quoted literal in the grammar expression is resolved against the current
                // array item and replaced by a constant(...) term; Replace swaps every occurrence
                // of the matched text at once.
                var regex = new Regex(REGEX_LITERAL_PATTER);

                grammarResult = grammarXpath;
                foreach (Match match in regex.Matches(grammarXpath))
                {
                    var valueResolved = HandleResolveArrayValue(jsonData, arrayValue, arrayPosition, match, ref isNumberAndNegative);
                    grammarResult = grammarResult.Replace(match.Value, valueResolved);
                }
            }

            object result;
            // Only the exact text constant(null), in any case, means null here; the non-array
            // variant also treats a tostringdate(constant(null) prefix as null.
            if (grammarResult == null || grammarResult.ToLower() == "constant(null)")
            {
                result = null;
            }
            else if (grammarResult.StartsWith("constant(\""))
            {
                result = UnwrapStringConstant(grammarXpath, grammarResult);
            }
            else
            {
                // Any other expression is decoded and evaluated as XPath with no context node;
                // replacing the ")constant" markers with ")" turns them back into ordinary
                // function calls.
                result = XPathUtil.evaluateXPath(null, DecodeMappingValueText(grammarResult.Replace("\")constant", "\")")
                    .ToString()), null, false);
            }

            // Applied to every result, including null, so the sign, date and HTML handling match
            // the non-array variant.
            result = TransformSpecialCases(isNumberAndNegative, result);

            return result;
        }

        private bool isBinaryDataNotEmpty(DataSourceElement element, string grammarResult)
        {
            if (element.ElementType == DataSourceElementType.ValueBinaryData
                || element.ElementType == DataSourceElementType.Value)
            {
                return !"constant(null)".Equals(grammarResult?.ToLower());
            }

            return false;
        }

        private bool isFileAttributte(string grammarXpath, string grammarResult)
        {
            return grammarXpath.EndsWith(".data'")
                    && grammarResult.StartsWith("constant(\"");
        }

        /// <summary>
        /// Merges the array parts.
        /// </summary>
        /// <param name="original">The original.</param>
        /// <param name="newOne">The new one.</param>
        /// <returns>New propertyname</returns>
        private string MergeArrayParts(string original, string newOne)
        {
            // An empty part leaves the other unchanged, which lets GetArrayPropertyName start from
            // an empty name.
            if (newOne.Equals(string.Empty))
            {
                return original;
            }

            if (original.Equals(string.Empty))
            {
                return newOne;
            }

            StringBuilder sb = new StringBuilder();
            var originalParts = original.Split('.');
            var newOneParts = newOne.Split('.');

            // Walks the segments of original and expects newOne to have at least as many; matching
            // segments are copied as they are.
            for (int i = 0; i < originalParts.Length; i++)
            {
                if (originalParts[i].Equals(newOneParts[i]))
                {
                    sb.AppendFormat("{0}.", originalParts[i]);
                }
                else
                {
                    // Differing segments are marked as arrays. Example: "a.b.c" merged with
                    // "a.b[].c" gives "a.b[].c"; when the original segment already has a bracket,
                    // the new segment's text is used with "[]" appended.
                    if (originalParts[i].Contains('['))
                    {
                        sb.AppendFormat("{0}[].", newOneParts[i]);
                    }
                    else
                    {
                        sb.AppendFormat("{0}[].", originalParts[i]);
                    }
                }
            }

            var result = sb.ToString();
            // Drops the trailing dot left by the last AppendFormat.
            return result.Substring(0, result.Length - 1);
        }

        /// <summary>
        /// Adds the array elements.
        /// </summary>
        /// <param name="jsonData">The json data.</param>
        /// <param name="element">The element.</param>
        /// <param name="arrayElements">The array elements.</param>
        /// <param name="arrayValue">The array value.</param>
        /// <param name="arrayValuePosition">The array value position.</param>
        /// <returns>
        /// New array?
        /// </returns>
        private bool AddArrayElements(JObject jsonData,
            DataSourceElement element, ArrayContainer arrayElements,
            IDataSourceArrayValue arrayValue = null, int arrayValuePosition = -1)
        {
            bool newArray = false;
            bool isArrayElement = false;

            // Searches this container's arrays for one that holds the element; if found, the
            // element is placed once inside each item of that array rather than at this level.
            foreach (var key in arrayElements.ArrayElements)
            {
                if (_dataSourceElementResolverService.IsArrayChildren(key, element))
                {
                    // Child containers are created lazily, one per item of the parent array, and
                    // keyed by item position.
                    if (arrayElements.Items[key].ArrayItems.Count == 0)
                    {
                        for (int i = 0; i < arrayElements.Items[key].Count; i++)
                        {
                            arrayElements.Items[key].ArrayItems.Add(i, new ArrayContainer());
                        }
                    }

                    // Recursing with the parent array and index i makes the nested array load
                    // relative to that item, so each item gets its own sub-array; newArray is true
                    // if any item added one.
                    for (int i = 0; i < arrayElements.Items[key].Count; i++)
                    {
                        newArray |= AddArrayElements(jsonData, element, (ArrayContainer)arrayElements.Items[key].ArrayItems[i],
                            (IDataSourceArrayValue)arrayElements.Items[key], i);
                    }

                    isArrayElement = true;
                    break;
                }
            }

            // Nesting is found only against arrays already in the container, so outer arrays must
            // appear before their children in the element list; otherwise a child array is loaded
            // here at the outer level.
            if (!isArrayElement && !newArray)
            {
                var array = LoadArrayElements(jsonData, arrayValue, arrayValuePosition, element);
                // Assigns and tests in one step: a null result adds nothing and leaves newArray
                // false.
                if (newArray = array != null)
                {
                    arrayElements.Items.Add(element, array);
                }
            }

            return newArray;
        }

        /// <summary>
        /// Ifs is array value get array element.
        /// </summary>
        /// <param name="arrayElements">The array elements.</param>
        /// <param name="element">The element.</param>
        /// <returns>True if it's a array</returns>
        private bool IfIsArrayValueGetArrayElement(ArrayContainer arrayElements, DataSourceElement element)
        {
            bool isArrayElement = false;
            // Checks only the arrays held directly by the top-level container.
            foreach (var key in arrayElements.ArrayElements)
            {
                if (_dataSourceElementResolverService.IsArrayChildren(key, element))
                {
                    isArrayElement = true;
                    break;
                }
            }

            return isArrayElement;
        }

        /// <summary>
        /// Loads the array elements.
        /// </summary>
        /// <param name="jsonData">The json data.</param>
        /// <param name="arrayValue">The array value.</param>
        /// <param name="arrayPosition">The array position.</param>
        /// <param name="element">The element.</param>
        /// <returns>
        /// Array elements
        /// </returns>
        private IDataSourceArrayValue LoadArrayElements(JObject jsonData,
            IDataSourceArrayValue arrayValue, int arrayPosition, DataSourceElement element)
        {
            IDataSourceArrayValue result;
            DataSourceElement portFromElement = element.PortFromElement;

            // Inside an item (valid position in the parent array) the array is read relative to
            // that item; at the top level, where arrayValue is null and the position is -1, it is
            // read from the whole document.
            if (arrayValue != null && arrayPosition < arrayValue.Count)
            {
                result = _dataSourceElementResolverService.GetArrayValues(jsonData, arrayValue, arrayPosition, portFromElement);
            }
            else
            {
                result = _dataSourceElementResolverService.GetArrayValues(jsonData, portFromElement);
            }

            return result;
        }

        /// <summary>
        /// Adds the data to patial json.
        /// </summary>
        /// <param name="partialJson">The partial json.</param>
        /// <param name="propertyName">Name of the property.</param>
        /// <param name="data">The data.</param>
        private void AddDataToPatialJson(Dictionary<string, object> partialJson, string propertyName, object data)
        {
            // Null values are dropped so that missing source data yields no property instead of a
            // JSON null.
            if (data != null)
                partialJson.Add(propertyName, data);
        }

        /// <summary>
        /// Creates the json data element string value.
        /// </summary>
        /// <param name="jsonData">The json data.</param>
        /// <param name="element">The element.</param>
        /// <returns>
        /// Json data element
        /// </returns>
        private object CreateJsonDataElementStringValue(JObject jsonData, DataSourceElement element, ProcessorFactoryDataContext processorFactoryDataContext)
        {
            // Same steps as the array variant, but literals are resolved against the whole input,
            // a tostringdate(constant(null) prefix also counts as null, and a constant with plain
            // text is returned before any XPath evaluation.
            var isNumberAndNegative = false;
            string grammarResult = null;
            DataSourceElement portFromElement = element.PortFromElement;
            string grammarXpath = string.Empty;

            if (portFromElement != null)
            {
                processorFactoryDataContext.IsNumberNegative = false;
                grammarXpath = _dataSourceProcessorFactory
                        .GetInstance(DataSourceProcessorMapService.GetProcessor(portFromElement.Parent))
                        .Process(portFromElement, processorFactoryDataContext);
                isNumberAndNegative = processorFactoryDataContext.IsNumberNegative;

                var regex = new Regex(REGEX_LITERAL_PATTER);

                grammarResult = grammarXpath;
                foreach (Match match in regex.Matches(grammarXpath))
                {
                    var valueResolved = HandleResolveValue(jsonData, match, ref isNumberAndNegative);

                    grammarResult = grammarResult.Replace(match.Value, valueResolved);
                }
            }

            object result;

            if (grammarResult == null
                || (grammarResult.ToLower() == "constant(null)"
                    || grammarResult.ToLower().StartsWith("tostringdate(constant(null)")))
            {
                result = null;
            }
            else if (grammarResult.StartsWith("constant(\""))
            {
                result = UnwrapStringConstant(grammarXpath, grammarResult);
            }
            else
            {
                // The decoded expression is checked against the whole-constant pattern; when it
                // matches, the captured inner text is returned directly and XPath is not
                // evaluated.
                var regex = new Regex(REGEX_IMAGE64_PATTERN);
                var regexMatch = regex.Match(DecodeMappingValueText(grammarResult)
                        .Replace("\")constant", "\")").ToString());

                if (!regexMatch.Success)
                {
                    result = XPathUtil.evaluateXPath(null, DecodeMappingValueText(grammarResult)
                        .Replace("\")constant", "\")").ToString(), null, false);
                }
                else
                {
                    result = regexMatch.Groups[1].Value;
                }
            }

            result = TransformSpecialCases(isNumberAndNegative, result);

            return result;
        }

        /// <summary>
        /// Returns the text of a string constant grammar result.
        /// </summary>
        private object UnwrapStringConstant(string grammarXpath, string grammarResult)
        {
            // The ")constant" suffix written by GenerateConstantValueExpression marks where a
            // string constant ends. Stripping it together with the prefix leaves the text. The
            // backslashes it doubled in a resolved value are halved again; the text of a
            // Constant function (grammarXpath) was not doubled and is kept as typed.
            object result = DecodeMappingValueText(grammarResult)
                .Replace("constant(\"", "")
                .Replace("\")constant", "")
                .Replace(@"\\", grammarXpath.StartsWith("constant(\"") ? @"\\" : @"\").ToString();

            // Escape handling is skipped when grammarResult ends with ".data"; all other text
            // results have their quote escapes undone.
            if (!grammarResult.EndsWith(".data") && result is string)
            {
                result = ReplaceEscapeCharacter(result);
            }
            return result;
        }

        private object ReplaceEscapeCharacter(object result)
        {
            string value = result as string;

            // A value longer than two characters wrapped in single quotes loses the quotes and has
            // \' turned into ', so "'it\'s'" becomes "it's"; otherwise \" is turned into ".
            if (value.Length > 2)
            {
                var first = value[0];
                var last = value[value.Length - 1];
                var content = value.Substring(1, value.Length - 2);

                if (first == '\'' && last == '\'')
                {
                    result = content.Replace(@"\'", "'");
                }
                else
                {
                    result = value.Replace("\\\"", "\"");
                }
            }
            else if (value.Length > 0)
            {
                result = value.Replace("\\\"", "\"");
            }

            return result;
        }

        /// <summary>
        /// Transforms the special cases.
        /// </summary>
        /// <param name="isNumberAndNegative">if set to <c>true</c> [is number and negative].</param>
        /// <param name="result">The result.</param>
        /// <returns>
        /// Transformed cases
        /// </returns>
        private static object TransformSpecialCases(bool isNumberAndNegative, object result)
        {
            // The sign is applied first, so a negated number skips the date and string branches.
            result = EvaluateNumberAndNegativeValue(isNumberAndNegative, result);
            if (result == null)
            {
                return null;
            }

            if (result is DateTime)
            {
                // Dates become text in the current thread's UI culture, so the same date can be
                // written differently for different users.
                return ((DateTime)result).ToString(Thread.CurrentThread.CurrentUICulture);
            }

            if (result is string)
            {
                // Text containing "&amp;" is decoded twice, so doubly encoded input like
                // "&amp;lt;" ends up as "<".
                if (result.ToString().Contains("&amp;"))
                {
                    return HttpUtility.HtmlDecode(HttpUtility.HtmlDecode((string)result));
                }
                return HttpUtility.HtmlDecode((string)result);
            }

            return result;
        }

        private static object EvaluateNumberAndNegativeValue(bool isNumberAndNegative, object result)
        {
            // The flag set by the processor and toggled by literal resolution decides the final
            // sign, for example int 5 with the flag set becomes -5 as a long.
            if (result != null & isNumberAndNegative)
            {
                if ((result is int || result is short || result is long))
                {
                    result = Convert.ToInt64(result) * -1;
                }
                else
                {
                    result = Convert.ToDouble(result) * -1;
                }
            }

            return result;
        }

        /// <summary>
        /// Decodes the mapping value text.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns>
        /// Mapping Text
        /// </returns>
        private string DecodeMappingValueText(string value)
        {
            // Removes the characters listed in REGEX_INVALID_UNICODE_PATTERN; since .NET strings
            // are UTF-16, removing surrogate code units also deletes every character outside the
            // Basic Multilingual Plane.
            value = Regex.Replace(value, REGEX_INVALID_UNICODE_PATTERN, "");
            // Turns the "[{dot}]" and "[{quote}]" placeholders back into a period and an
            // apostrophe, after the literal regex and replacement have already run.
            return value.Replace("[{dot}]", ".").Replace("[{quote}]", "'");
        }

        /// <summary>
        /// Handles the resolve value.
        /// </summary>
        /// <param name="jsonData">The json data.</param>
        /// <param name="value">The value.</param>
        /// <returns>
        /// Constant(query result) OR Constant(xpath)
        /// </returns>
        private string HandleResolveValue(JObject jsonData, Match value, ref bool isNumberAndNegative)
        {
            // The quotes around the matched literal are removed, and the remaining path becomes a
            // Literal field that the resolver looks up in the input.
            var objectElement = _dataSourceElementResolverService.ResolveValue(jsonData,
                CreateVirutalField(RemoveInvalidChars(value.Value)));
            return GenerateConstantValueExpression(objectElement, ref isNumberAndNegative);
        }

        /// <summary>
        /// Handles the resolve value.
        /// </summary>
        /// <param name="jsonData">The json data.</param>
        /// <param name="value">The value.</param>
        /// <returns>
        /// Constant(query result) OR Constant(xpath)
        /// </returns>
        private string HandleResolveArrayValue(JObject jsonData, IDataSourceArrayValue arrayValue,
            int arrayPosition, Match value, ref bool isNumberAndNegative)
        {
            object objectElement;

            // A valid position reads the literal relative to that array item; a null array or an
            // out-of-range position, including -1, reads it from the whole document.
            if (arrayValue != null && arrayPosition >= 0 && arrayPosition < arrayValue.Count)
            {
                objectElement = _dataSourceElementResolverService
                    .ResolveArrayValue(jsonData, arrayValue, arrayPosition, CreateVirutalField(RemoveInvalidChars(value.Value)));
            }
            else
            {
                objectElement = _dataSourceElementResolverService
                    .ResolveValue(jsonData, CreateVirutalField(RemoveInvalidChars(value.Value)));
            }

            return GenerateConstantValueExpression(objectElement, ref isNumberAndNegative);
        }

        /// <summary>
        /// Generates the constant value expression.
        /// </summary>
        /// <param name="resolveValue">The object from json data.</param>
        /// <returns>Constant(file path) OR constant(xpath)</returns>
        private string GenerateConstantValueExpression(object resolveValue, ref bool isNumberAndNegative)
        {
            string result;

            // Booleans become constant(true) or constant(false), lower-case so the evaluator
            // accepts them.
            if (resolveValue != null && resolveValue is bool)
            {
                result = string.Format("constant({0})", RemoveInvalidChars(resolveValue.ToString().ToLower()));
            }
            else if (resolveValue != null && (resolveValue is int || resolveValue is short || resolveValue is long || resolveValue is double || resolveValue is float))
            {
                // A negative number toggles the shared negation flag. Example: flag false and
                // value -3 set the flag and write constant(3), negated back later; flag already
                // true and -3 clear it and write constant(-3).
                isNumberAndNegative = isNumberAndNegative ^ (Convert.ToDouble(resolveValue) < 0);
                result = string.Format("constant({0})", RemoveInvalidChars(isNumberAndNegative &&
                    resolveValue.ToString().StartsWith("-") ? resolveValue.ToString().Substring(1) : resolveValue));
            }
            else if (resolveValue != null)
            {
                // Any other value is written as constant("text")constant with surrounding quotes
                // removed; the ")constant" suffix lets UnwrapStringConstant and the XPath path
                // find where the string ends.
                result = string.Format("constant(\"{0}\")constant", EscapeBackSlashChar(RemoveInvalidChars(resolveValue)));
            }
            else
            {
                // A missing value becomes constant(null), which both value builders turn into a
                // null result.
                result = string.Format("constant(null)");
            }

            return result;
        }

        private object EscapeBackSlashChar(object value)
        {
            var str = value.ToString();

            // Text without a backslash is returned as the original object, skipping the escape
            // call.
            if (!str.Contains(@"\"))
            {
                return value;
            }

            return BusinessRulesUtil.EscapeBackSlash(str);
        }

        /// <summary>
        /// Creates the virutal field.
        /// </summary>
        /// <param name="jsonXpath">The json xpath.</param>
        /// <returns>Field with jsonxpath</returns>
        private IDataSourceElementField CreateVirutalField(object jsonXpath)
        {
            // Wraps a literal path in a field object of type Literal, the form the resolver
            // service takes as input.
            return _dataSourceFieldFactory
                .GetInstance(XpathType.Literal)
                .CreateField(jsonXpath.ToString());
        }

        /// <summary>
        /// Removes the invalid chars.
        /// </summary>
        /// <param name="originalValue">The original value.</param>
        /// <returns>Value without invalid chars</returns>
        private object RemoveInvalidChars(object originalValue)
        {
            object result = originalValue;

            if (result != null && !string.IsNullOrEmpty(result.ToString()))
            {
                // Strips one pair of matching surrounding double or single quotes and returns a
                // string; for example "'order.id'" becomes "order.id". Anything else is returned
                // as the same object.
                if ((result.ToString().StartsWith("\"") && result.ToString().EndsWith("\""))
                    || (result.ToString().StartsWith("'") && result.ToString().EndsWith("'")))
                {
                    result = result.ToString().Substring(1, result.ToString().Length - 2);
                }
            }

            return result;
        }

        private JObject FixXmlSpecialCharacters(JObject jdata)
        {
            string strdata = jdata.ToString();

            // Renames every "#text" key, the name Json.NET uses for XML text nodes, to "{Value}";
            // the pattern also matches string values that are exactly "#text".
            var regexObj = new Regex("\"#text\"");
            strdata = regexObj.Replace(strdata, "\"{Value}\"");

            // Matches a quoted key that starts with '@', the prefix Json.NET uses for XML
            // attributes, allowing spaces and escaping backslashes around the quotes and ending
            // with the colon.
            var regexObj3 = new Regex("\\\\*\\s*\"\\s*@(\\w)+\\s*\\\\*\\s*\":");
            if (strdata.Contains("\"@"))
            {
                // Each pass takes the first match and removes its '@'; Replace changes every
                // identical occurrence, and since the '@' is gone the text no longer matches, so
                // the loop ends.
                while (regexObj3.IsMatch(strdata))
                {
                    var sound = regexObj3.Matches(strdata)[0].Value;
                    strdata = strdata.Replace(sound, sound.Replace("\"@", "\""));
                }
            }

            // Dates are not parsed on reload, so date-like strings stay text instead of becoming
            // DateTime values that TransformSpecialCases would later reformat.
            var reader = new JsonTextReader(new StringReader(strdata))
            {
                DateParseHandling = DateParseHandling.None
            };
            return JObject.Load(reader);
        }
    }
}
