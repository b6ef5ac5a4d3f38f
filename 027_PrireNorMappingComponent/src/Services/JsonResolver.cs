/*
 * Resolves dotted property paths against Newtonsoft JSON objects and turns them into a scalar
 * value, a list of element paths for an array, or an array-style property name. Each lookup first
 * tries Newtonsoft's own SelectToken. When that finds nothing, it falls back to a
 * segment-by-segment depth-first search (FindToken), which also matches property names that
 * themselves contain dots. Arrays are handled in two steps: GetArrayValues produces one complete
 * path per element, such as Order.Items[0], and ResolveArrayValue or the nested GetArrayValues
 * then takes one of those paths by position to read a field or a deeper array. A lone object where
 * an array is expected is treated as a one-element collection.
 */
using PrireNor.MappingComponent.Model;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace PrireNor.MappingComponent.Services
{
    static class JsonResolver
    {
        /// <summary>
        /// Reads the field named by xpath from the array element at arrayObjectPosition. Example:
        /// the element path Order.Items[2] strips to Order.Items, so xpath Order.Items.Price gives
        /// the attribute Price, which is then read from the third item.
        /// </summary>
        public static object ResolveArrayValue(JObject jsonData, DataSourceJsonArrayValue jsonArrayValue, int arrayObjectPosition, string xpath)
        {
            var jsonElementArrayCompleteXPath = 
                jsonArrayValue.ArrayJsonXpaths[arrayObjectPosition];
            var jsonElementArrayXPath = RemoveArrayIndex(jsonElementArrayCompleteXPath);
            var collectionAttribute = GetCollectionAttribute(xpath, jsonElementArrayXPath);
            
            // Drops parenthesised word groups, with or without a leading dot, so Price.(text)
            // becomes Price and (text) alone becomes empty, which means the element itself is
            // wanted.
            var regex = new Regex(@"\.\((\w)*\)|\((\w)*\)");
            collectionAttribute = regex.Replace(collectionAttribute, string.Empty);
            
            var arrayElement = SelectToken(jsonData, jsonElementArrayCompleteXPath);

            // When the indexed path finds nothing, the last index is cut off and the bare
            // container is used, which covers data where the collection is a single object rather
            // than an array.
            if (arrayElement == null && jsonElementArrayCompleteXPath.Contains("["))
            {
                jsonElementArrayCompleteXPath = jsonElementArrayCompleteXPath.Substring(0, jsonElementArrayCompleteXPath.LastIndexOf("["));
                arrayElement = jsonData.SelectToken(jsonElementArrayCompleteXPath);
            }

            // Without an attribute, an object holding a {Value} child yields that child's text
            // instead of the whole object.
            if (string.IsNullOrEmpty(collectionAttribute)
                && arrayElement is JObject
                && (arrayElement as JObject).ToString().Contains("{Value}"))
            {
                return (arrayElement as JObject).SelectToken("{Value}").ToString().Replace("\"", "\\\"");
            }

            // A JArray reached through a path without a trailing index stands for its first
            // element.
            if (arrayElement is JArray && !jsonElementArrayCompleteXPath.EndsWith("]"))
              {
                arrayElement = (arrayElement as JArray).First;
            }

            // Every double quote in the returned text gets a backslash before it, as in the other
            // string results of this class.
            if (string.IsNullOrEmpty(collectionAttribute))
            {
                return arrayElement.ToString().Replace("\"", "\\\"");
            }

            // An element that is not an object reaches ResolveValue as null, and ResolveValue then
            // returns null.
            return ResolveValue(arrayElement as JObject, collectionAttribute);
        }

        /// <summary>
        /// Lists the paths of a nested array inside the element at arrayPosition of an outer array.
        /// The outer element path, e.g. Order.Items[1], locates the container, and xpath
        /// Order.Items.Lines leaves Lines as the inner path. The inner results are then prefixed so
        /// they read Order.Items[1].Lines[0] and so on.
        /// </summary>
        public static IDataSourceArrayValue GetArrayValues(JObject jsonData, DataSourceJsonArrayValue jsonArrayValue, int arrayPosition, string xpath)
        {
            var jsonElementArrayCompleteXPath = 
                jsonArrayValue.ArrayJsonXpaths[arrayPosition];
            var jsonElementArrayXPath = RemoveArrayIndex(jsonElementArrayCompleteXPath);
            // Takes the last segment of the unindexed array path with its leading dot (.Items, or
            // Items when there is no dot) and appends a dot, giving the marker whose last
            // occurrence in xpath ends the outer part.
            var lastDotPosition = jsonElementArrayXPath.Contains(".") ? jsonElementArrayXPath.Substring(jsonElementArrayXPath.LastIndexOf('.')) : jsonElementArrayXPath;
            lastDotPosition += ".";
            var objectElementXpath = xpath.Substring(xpath.LastIndexOf(lastDotPosition) + lastDotPosition.Length);
            objectElementXpath = objectElementXpath.StartsWith(".")
                ? objectElementXpath.Substring(1)
                : objectElementXpath;

            var jsonContainerObject = jsonData.SelectToken(jsonElementArrayCompleteXPath);

            // Falls back to the depth-first search when Newtonsoft's path syntax finds no
            // container.
            if (jsonContainerObject == null)
            {
                jsonContainerObject = TryFindXpath(jsonData, jsonElementArrayCompleteXPath);
            }

            var newJsonArrayValue =
                GetArrayValues(jsonContainerObject as JObject, objectElementXpath) as DataSourceJsonArrayValue;

            // Inner paths are relative to the container, so each one is rewritten in place with
            // the full outer path in front; a container that is not an object yields null.
            if (newJsonArrayValue != null)
            {
                for (int i = 0; i < newJsonArrayValue.ArrayJsonXpaths.Count; i++)
                {
                    newJsonArrayValue.ArrayJsonXpaths[i] = $"{jsonElementArrayCompleteXPath}.{newJsonArrayValue.ArrayJsonXpaths[i]}";
                }
            }
            
            return newJsonArrayValue;
        }

        /// <summary>
        /// Builds the list of element paths for the array at xpath, with StartIndex 0 and Count
        /// equal to the number of paths. A missing token gives an empty list with Count 0, while
        /// null data gives null.
        /// </summary>
        public static IDataSourceArrayValue GetArrayValues(JObject jsonData, string xpath)
        {
            if (jsonData == null)
            {
                return null;
            }

            var arrayValue = new DataSourceJsonArrayValue
            {
                StartIndex = 0
            };
            var jsonToken = jsonData.SelectToken(xpath);
            if (jsonToken == null)
                jsonToken = TryFindXpath((JObject)jsonData, xpath);

            if (jsonToken != null)
            {
                // Rebuilds the dotted property path from jsonData down to the token, so a token
                // found by the fallback search comes back with its full path.
                var containerProperty = JsonXpath(jsonData, jsonToken);
                // An array gives one indexed path per item, e.g. Order.Items[0] and Order.Items[1]
                // for two items; any other token gives its plain path as a single entry.
                if (jsonToken is JArray)
                {
                    for (var i = 0; i < jsonToken.Count(); i++)
                    {
                        arrayValue.ArrayJsonXpaths.Add(string.Format("{0}[{1}]", containerProperty, i));
                    }
                }
                else
                {
                    arrayValue.ArrayJsonXpaths.Add(string.Format("{0}", containerProperty));
                }
            }

            arrayValue.Count = arrayValue.ArrayJsonXpaths.Count;
            return arrayValue;
        }

        /// <summary>
        /// Try find xpath in case that original info from metadata json is not completly
        /// </summary>
        /// <param name="jsonData">Data to find xpath node</param>
        /// <param name="xpath">xpath definition</param>
        /// <returns>founded node in xpath definition</returns>   
        private static JToken TryFindXpath(JObject jsonData, string xpath)
        {
            JToken JsonNode = null;
            var xpaths = xpath.Split('.');
            var metadata = jsonData as JToken;

            // FindToken may move i forward past extra segments when it matches a dotted property
            // name, and the loop then continues after them.
            for (var i = 0; i < xpaths.Length; i++)
            {
                var partialXpath = FindToken(xpaths, metadata, ref i);
                if (partialXpath != null)
                {
                    // Once a segment is found, the rest of the path is tried directly under it; if
                    // that fails, the search for the next segment starts from the found node.
                    JsonNode = i + 1 < xpaths.Length
                        ? partialXpath.SelectToken(ConcatenateByIndex(i + 1, xpaths))
                        : partialXpath;
                    if (JsonNode != null)
                        break;

                    metadata = partialXpath;
                }
            }
            return JsonNode;
        }

        /// <summary>
        /// Builds the array-style name of a field in an array: array Order.Items with field
        /// Order.Items.Price gives Order.Items[].Price. Equal lengths are taken to mean the field
        /// is the array itself and give Order.Items[]. Either argument being null gives null.
        /// </summary>
        public static string GetJsonCompleteArrayPropertyName(string arrayXpath, string xpath)
        {
            string jsonArrayPropertyName = null;
            if (arrayXpath != null && xpath != null && xpath.Length == arrayXpath.Length)
            {
                jsonArrayPropertyName = string.Format("{0}[]", arrayXpath);
            }

            if (jsonArrayPropertyName == null && arrayXpath != null && xpath != null)
            {
                // Skips the array path and the one separator character after it, so the field path
                // is expected to contain the array path.
                var propertyName = xpath.Substring(xpath.IndexOf(arrayXpath) + arrayXpath.Length+1);
                var regex = new Regex(@"\.\((\w)*\)|\((\w)*\)");
                propertyName = regex.Replace(propertyName, string.Empty);
                jsonArrayPropertyName = string.Format("{0}[].{1}", arrayXpath, propertyName);
                // A field of Order.Items.(text) leaves an empty name after the regex, so
                // Order.Items[]. is trimmed back to Order.Items[].
                if (jsonArrayPropertyName.EndsWith("."))
                    jsonArrayPropertyName = jsonArrayPropertyName.Substring(0,jsonArrayPropertyName.Length-1);
            }

            return jsonArrayPropertyName;
        }

        /// <summary>
        /// Reads the token at xpath and converts it. Dates come back as a JSON-serialized string,
        /// strings with each double quote escaped by a backslash, and other scalars as the raw
        /// value held by the JValue. Containers are only read through their marker children;
        /// anything that does not end as a scalar yields null, as does a missing path.
        /// </summary>
        public static object ResolveValue(JObject jsonData, string xpath)
        {
            object result = null;
            var retrievedValue = SelectToken(jsonData, xpath);

            if (retrievedValue is JValue && ((JValue)retrievedValue).Type == JTokenType.Date)
            {
                // SerializeObject keeps the date in JSON form, with its surrounding quotes.
                result = JsonConvert.SerializeObject(retrievedValue, Formatting.None);
            }
            else if (retrievedValue is JValue)
            {
                result = retrievedValue.Type == JTokenType.String
                     ? retrievedValue.ToString().Replace("\"", "\\\"")
                     : ((JValue)retrievedValue).Value;
            }
            else if (retrievedValue != null)
            {
                // Remove le extra elements for file,grid and image controls
                if (retrievedValue.ToString().Contains("#whitespace"))
                {
                    // The Contains test scans the whole serialized subtree, but SelectToken looks
                    // only at a direct child, so a marker found only deeper gives null here and
                    // the result is null.
                    retrievedValue = retrievedValue.SelectToken("#whitespace");
                }
                else if (retrievedValue.ToString().Contains("#cdata-section"))
                {
                    retrievedValue = retrievedValue.SelectToken("#cdata-section");
                }
                else if (retrievedValue.ToString().Contains("{Value}"))
                {
                    var valueToken = retrievedValue.SelectToken("{Value}");
                    // The {Value} child is turned into its text and wrapped as a string JValue, so
                    // even an object or array under it resolves to its JSON text.
                    retrievedValue = valueToken != null ? (JToken)valueToken.ToString() : null;
                }

                if (retrievedValue != null && retrievedValue is JValue)
                {
                    result = retrievedValue.ToString().Replace("\"", "\\\"");
                }
            }

            return result;
        }

        /// <summary>
        /// Finds the token at xpath, where an empty path means jsonData itself. The whole path is
        /// first tried as one literal property name, so a key written as a.b, dots included,
        /// matches directly. Otherwise the path is walked segment by segment with FindToken,
        /// stopping at the first segment not found.
        /// </summary>
        private static JToken SelectToken(JObject jsonData, string xpath)
        {
            if (jsonData == null)
                return null;

            JToken result = string.IsNullOrEmpty(xpath) ? jsonData : jsonData.SelectToken("['" + xpath + "']");

            if (result == null && result == null)
            {
                var xpaths = xpath.Split('.');
                var metadata = jsonData as JToken;

                // Segments containing a space are wrapped as ['segment'], so that SelectToken
                // reads each one as a single quoted property name.
                xpaths = xpaths.Select(x=> x.Contains(" ")? x.Replace(x,"['"+x+"']") : x).ToArray();
                
                for (var i = 0; i < xpaths.Length; i++)
                {
                    var partialXpath = FindToken(xpaths, metadata, ref i);

                    if (partialXpath == null)
                    {
                        break;
                    }

                    var pathCon = ConcatenateByIndex(i + 1, xpaths);

                    // The rest of the path is tried under the found node; when it misses, the next
                    // segment is searched from that node.
                    result = i + 1 < xpaths.Length ? partialXpath.SelectToken(pathCon) : partialXpath;
                    if (result != null)
                        break;
                    else
                        metadata = partialXpath;
                }
            }

            return result;
        }

        /// <summary>
        /// Returns the part of elementXpath after the array path. Leading segments are dropped from
        /// the array path until elementXpath starts with what remains; e.g. Order.Items against
        /// Items.Price becomes Items, and the result is Price. A path no longer than the remaining
        /// array path means the element itself and yields an empty string.
        /// </summary>
        private static string GetCollectionAttribute(string elementXpath, string jsonArrayXpath)
        {
            var actualJsonXpath = jsonArrayXpath;
            while (!elementXpath.StartsWith(actualJsonXpath) && actualJsonXpath.Contains('.'))
            {
                actualJsonXpath = actualJsonXpath.Substring(actualJsonXpath.IndexOf('.') + 1);
            }

            if (elementXpath.Length <= actualJsonXpath.Length)
            {
                return string.Empty;
            }

            return elementXpath.Substring(elementXpath.IndexOf(actualJsonXpath) + actualJsonXpath.Length + 1);
        }

        private static void HandleFileData(JObject jsonData, string filePart, string token, ref string xpath, ref JToken jsonObjectPart)
        {
            xpath = xpath.Replace(string.Format(".{0}", filePart), ".File");
            jsonObjectPart = jsonData.SelectToken(xpath);
            if (jsonObjectPart != null && jsonObjectPart is JArray)
            {
                var jsonArrayFileValues = (JArray)jsonObjectPart;
                jsonObjectPart = jsonArrayFileValues[0].SelectToken(token);
            }
            else if(jsonObjectPart != null)
            {
                jsonObjectPart = jsonObjectPart.SelectToken(token);
            }
        }

        /// <summary>
        /// Joins the parts from index onward with dots, e.g. index 1 of [a, b, c] gives b.c; when
        /// index is at or past the end, it returns the first part.
        /// </summary>
        private static string ConcatenateByIndex(int index, string[] parts)
        {
            var stringBuilder = new StringBuilder();
            for (; index < parts.Length; index++)
            {
                stringBuilder.AppendFormat(".{0}",
                    parts[index]);
            }

            if (stringBuilder.Length > 0)
            {
                return stringBuilder.ToString().Substring(1);
            }

            return parts[0];
        }

        /// <summary>
        /// Try to find the first element that accomplish the xpath property selector 
        /// XML properties has a white space, AND that change affect json search method of worflow.
        /// When ho challenged this problem, currentXpathPosition not change on each recursivity, thats the reason to this variable pass as reference
        /// </summary>
        /// <param name="xpaths">The xpaths to search inside element</param>
        /// <param name="jsonData">Data to search</param>
        /// <param name="currentXpathPosition">Current xpath position to try to find</param>
        /// <returns></returns>
        private static JToken FindToken(string[] xpaths, JToken jsonData, ref int currentXpathPosition)
        {
            // Depth-first search for the current segment; a property whose name contains dots
            // matches when it equals that many following segments joined, and then moves the
            // position to the last of them.
            JProperty element = null;

            // Newtonsoft resolves the segment against the current node first, and the children are
            // examined only when that fails.
            if(jsonData.SelectToken(xpaths[currentXpathPosition]) != null)
            {
                return jsonData.SelectToken(xpaths[currentXpathPosition]);
            }

            foreach (JToken children in jsonData.Children())
            {
                element = children as JProperty;

                if (element != null && element.Name.Contains(".") &&
                    element.Name.StartsWith(xpaths[currentXpathPosition]))
                {
                    // Example: segments [Root, a, b, c] at position 1 and a property named a.b
                    // have one dot, giving the reference a.b, which matches, so the position moves
                    // to 2 and the caller continues with c.
                    int numDots = element.Name.Count(c => c.Equals('.'));
                    string referenceName = xpaths[currentXpathPosition];

                    int i;
                    // Stops when the name has more dots than segments remain.
                    for (i = 1; i <= numDots && currentXpathPosition + i < xpaths.Length; i++)
                    {
                        referenceName += string.Format(".{0}", xpaths[currentXpathPosition + i]);
                    }

                    if (element.Name.Equals(referenceName))
                    {
                        currentXpathPosition += numDots;
                        return element.Value;
                    }
                }

                // Otherwise the child is searched recursively, so the first match in document
                // order, at any depth, wins.
                var recursion = FindToken(xpaths, children.Value<JToken>(), ref currentXpathPosition);
                if (recursion != null)
                {
                    return recursion;
                }
            }

            return null;
        }

        /// <summary>
        /// Builds the dotted path from jsonData down to jsonElement by climbing parent properties.
        /// Example: for the Items array in {Order:{Items:[]}}, it collects Items, then Order, whose
        /// parent is jsonData, and reverses them into Order.Items.
        /// </summary>
        private static string JsonXpath(JToken jsonData, JToken jsonElement)
        {
            var property = jsonElement.Parent as JProperty;
            var xpathList = new List<string>();
            if (property != null)
            {
                while (property != null && property.Parent != jsonData)
                {
                    xpathList.Add(string.Format("{0}", property.Name));
                    if (property.Parent != jsonData)
                    {
                        property = property.Parent.Parent as JProperty;
                    }
                }

                if (property != null)
                {
                    xpathList.Add(string.Format("{0}", property.Name));
                }
            }

            var result = new StringBuilder();
            for (var i = xpathList.Count - 1; i >= 0; i--)
            {
                result.AppendFormat("{0}.", xpathList[i]);
            }

            // Removes the trailing dot left by the loop.
            return result.ToString().Substring(0, result.Length - 1);
        }

        /// <summary>
        /// Removes bracketed word indexes, e.g. Order.Items[2].Lines[0] becomes Order.Items.Lines.
        /// </summary>
        private static string RemoveArrayIndex(string property)
        {
            var regex = new Regex(@"\[(\w)*\]");
            return regex.Replace(property, string.Empty);
        }
    }
}
