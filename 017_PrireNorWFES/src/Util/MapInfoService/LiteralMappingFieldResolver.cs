/*
 * Resolves data-source fields whose field is a DataSourceElementFieldLiteralXpath against a JSON
 * JObject, using dotted JSON paths. Arrays take two steps. GetArrayValues turns an array field
 * into a DataSourceJsonArrayValue that holds one concrete path per element, such as
 * "Order.Items[0]", and the nested overload narrows one of those paths to an inner array.
 * ResolveArrayValue then reads a field relative to one chosen element path. Single values go
 * through ResolveValue, which tries the path from the root and otherwise searches for its segments
 * anywhere in the tree. The scope-based overloads throw, except the scope ResolveValue, which
 * reads getXPath.
 */
using System;
using System.Linq;
using Newtonsoft.Json.Linq;
using PrireNor.PAL;
using PrireNor.WFES.Util.MapInfoService.Model;
using System.Collections.Generic;
using System.Text;

namespace PrireNor.WFES.Util.MapInfoService
{
    /// <summary>
    /// Manage literal property from data source element
    /// </summary>
    class LiteralMappingFieldResolver : IMappingFieldResolver
    {
        public bool IsArrayChildren(DataSourceElement arrayElement, DataSourceElement element)
        {
            var arrayElementField = arrayElement.Field as DataSourceElementFieldLiteralXpath;
            var field = element.Field as DataSourceElementFieldLiteralXpath;

            if (arrayElementField == null || field == null)
            {
                throw (new ArgumentException("argument arrayElement or element is not literalxpath"));
            }

            // This is a substring test, not a prefix test. Array "Order.Items" with element
            // "Order.Items.Price" gives true, and so does any element whose value contains that
            // text anywhere.
            return field.Value.Contains(arrayElementField.Value);
        }

        #region Scope

        public IDataSourceArrayValue GetArrayValues(IScopeable scope, DataSourceElement arrayElement)
        {
            throw new InvalidOperationException("Scope object not valid for literal field");
        }

        public IDataSourceArrayValue GetArrayValues(IScopeable scope, IDataSourceArrayValue arrayValue, int arrayPosition, DataSourceElement arrayElement)
        {
            throw new InvalidOperationException("Scope object not valid for literal field");
        }

        public string ResolveValue(IScopeable scope, IDataSourceElementField field, string grammaticXpath)
        {
            // Unlike the JSON overload, a path the scope doesn't resolve returns an empty string,
            // not null.
            string result = string.Empty;

            object propertyField = scope.getXPath(grammaticXpath);
            if (propertyField != null)
            {
                result = propertyField.ToString();
            }

            return result;
        }

        #endregion Scope

        #region Json

        public string ResolveValue(JObject jsonData, IDataSourceElementField field)
        {
            string result = null;

            var literalField = field as DataSourceElementFieldLiteralXpath;

            if (literalField == null)
            {
                throw (new ArgumentException("argument arrayElement or element is not literalxpath"));
            }

            // An empty or null path stands for the whole document. Since a JObject is not a
            // JValue, that case ends with a null result.
            var propertyField = string.IsNullOrEmpty(literalField.Value)? jsonData:jsonData.SelectToken(literalField.Value);
            if (propertyField == null)
            {
                // This is the fallback when the full dotted path is not found from the root. Each
                // segment is searched anywhere below the current token with FindToken, and the
                // rest of the path is selected under the first hit. For "Customer.Name" on
                // {"Data":{"Customer":{"Name":"Ann"}}}, "Customer" is found inside "Data", and
                // "Name" then resolves to "Ann".
                var literalFieldParts = literalField.Value.Split('.');
                JToken topToken = jsonData;
                for (var index = 0; index < literalFieldParts.Length; index++)
                {

                    JToken partNameToken = FindToken(literalFieldParts[index], topToken);

                    if (partNameToken != null)
                    {
                        // With segments left, the remaining path is selected below the match; at
                        // the last segment the match itself is the answer.
                        propertyField = (index + 1 < literalFieldParts.Length) ?
                            partNameToken.SelectToken(ConcatenateByIndex(index + 1, literalFieldParts)) : partNameToken;

                        if (propertyField != null)
                        {
                            break;
                        }
                        else
                        {
                            // If the rest is not found under this match, the search for the next
                            // segment starts from it. A segment that isn't found anywhere leaves
                            // topToken as it was.
                            topToken = partNameToken;
                        }
                    }

                }

            }

            // Only scalar tokens give a value. Objects, arrays and a path found nowhere all return
            // null.
            if (propertyField is JValue)
            {
                result = propertyField.ToString();
            }

            return result;
        }

        public string ResolveArrayValue(IScopeable scope, IDataSourceArrayValue arrayValue, int arrayObjectPosition, IDataSourceElementField field, string grammaticXpath)
        {
            throw new InvalidOperationException("Scope object not valid for literal field");
        }

        public string GetJsonCompleteArrayPropertyName(DataSourceElement arrayElement, IDataSourceElementField field)
        {
            string result = null;

            var fieldArrayLiteralXpath = arrayElement.Field as DataSourceElementFieldLiteralXpath;
            var fieldLiteralXpath = field as DataSourceElementFieldLiteralXpath;

            if (fieldArrayLiteralXpath == null)
            {
                throw new ArgumentException("argument fieldArrayPrirenorXpath is not modelxpath");
            }
            if (fieldLiteralXpath == null)
            {
                throw new ArgumentException("argument fieldPrirenorXpath is not modelxpath");
            }

            if (fieldArrayLiteralXpath != null && fieldArrayLiteralXpath.Value != null &&
                fieldLiteralXpath != null && fieldLiteralXpath.Value != null)
            {
                // Cuts the field path after the array path and the dot that follows it. For array
                // "Order.Items" and field "Order.Items.Price", 0 + 11 + 1 = 12 gives "Price".
                // Math.Min keeps the start inside the string when the field equals the array path,
                // which leaves an empty remainder.
                var subProperty = fieldLiteralXpath.Value.Substring(Math.Min(fieldLiteralXpath.Value.IndexOf(fieldArrayLiteralXpath.Value) +
                    fieldArrayLiteralXpath.Value.Length + 1, fieldLiteralXpath.Value.Length));

                System.Text.RegularExpressions.Regex pattern = new System.Text.RegularExpressions.Regex(@"\.\((\w)*\)|\((\w)*\)");

                // Drops segments in parentheses, with or without a leading dot, such as ".(x)" or
                // "(x)".
                subProperty = pattern.Replace(subProperty, string.Empty);

                // Gives "Order.Items[].Price". With an empty remainder the trailing dot is cut
                // below, giving "Order.Items[]".
                result = $"{fieldArrayLiteralXpath.Value}[].{subProperty}";

                if (result.EndsWith("."))
                {
                    result = result.Substring(0, result.Length - 1);
                }
            }

            return result;
        }

        public string GetJsonCompletePropertyName(IDataSourceElementField field)
        {
            var literalField = field as DataSourceElementFieldLiteralXpath;
            if (literalField == null)
            {
                throw new ArgumentException("argument arrayElement or element is not literalxpath");
            }

            if (literalField == null || literalField.Value == null)
            {
                return null;
            }

            return literalField.Value;
        }

        public IDataSourceArrayValue GetArrayValues(JObject jsonData, DataSourceElement arrayElement)
        {
            var literalField = arrayElement.Field as DataSourceElementFieldLiteralXpath;

            if (literalField == null)
            {
                throw (new ArgumentException("argument literalField is not literal"));
            }

            var result = new DataSourceJsonArrayValue() { StartIndex = 0 };
            // Uses the same direct lookup and FindToken fallback as the JSON ResolveValue.
            var propertyField = jsonData.SelectToken(literalField.Value);
            if (propertyField == null)
            {
                var literalFieldParts = literalField.Value.Split('.');
                JToken topToken = jsonData;

                for (var index = 0; index < literalFieldParts.Length; index++)
                {

                    JToken partNameToken = FindToken(literalFieldParts[index], topToken);

                    if (partNameToken != null)
                    {
                        propertyField = (index + 1 < literalFieldParts.Length) ?
                            partNameToken.SelectToken(ConcatenateByIndex(index + 1, literalFieldParts)) : partNameToken;

                        if (propertyField != null)
                        {
                            break;
                        }
                        else
                        {
                            topToken = partNameToken;
                        }
                    }
                }
            }

            if (propertyField != null)
            {
                // The path is rebuilt from the token's own property names, up to the root or the
                // nearest enclosing array, so a match found by the fallback search gets its actual
                // location. "Order.Items" on {"Order":{"Items":[a,b]}} yields "Order.Items[0]" and
                // "Order.Items[1]".
                var jsonProperty = JsonXpath(propertyField);

                if (propertyField is JArray)
                {
                    for (var index = 0; index < propertyField.Count(); index++)
                    {

                        result.ArrayJsonXpaths.Add($"{jsonProperty}[{index}]");
                    }
                }
                else
                {
                    // A non-array token is still listed as a single element with index 0.
                    // ResolveArrayValue drops that index when selecting it finds nothing.
                    result.ArrayJsonXpaths.Add($"{jsonProperty}[{0}]");
                }
            }

            // A path found nowhere leaves the list empty and Count at 0.
            result.Count = result.ArrayJsonXpaths.Count;

            return result;
        }

        public IDataSourceArrayValue GetArrayValues(JObject jsonData, IDataSourceArrayValue arrayValue, int arrayPosition, DataSourceElement arrayElement)
        {
            var literalField = arrayElement.Field as DataSourceElementFieldLiteralXpath;

            if (literalField == null)
            {
                throw (new ArgumentException("argument literalField is not literal"));
            }

            var jsonArrayValue = arrayValue as DataSourceJsonArrayValue;

            if (!(arrayValue is DataSourceJsonArrayValue) || jsonArrayValue == null)
            {
                throw (new ArgumentException("argument arrayElement or element is not literalxpath"));
            }
            // arrayPosition must be a valid index into ArrayJsonXpaths, or the list indexer
            // throws.
            var jsonPropertyArray = jsonArrayValue.ArrayJsonXpaths[arrayPosition];

            var jsonPropertyArrayWitOutIndex = RemoveArrayIndex(jsonPropertyArray);

            // Keeps the last segment of the outer path together with its leading dot:
            // "Order.Items[0]" becomes "Order.Items" and then ".Items".
            var jsonPropertyArrayWithOutSubproperty = jsonPropertyArrayWitOutIndex.Contains(".") ?
                jsonPropertyArrayWitOutIndex.Substring(jsonPropertyArrayWitOutIndex.LastIndexOf('.')) : jsonPropertyArrayWitOutIndex;

            // Takes what follows that segment and its separator in the inner array path. For
            // "Order.Items.Tags", LastIndexOf(".Items") is 5, and 5 + 6 + 1 = 12 gives "Tags".
            var newLiteralFieldProperty = literalField.Value.Substring(literalField.Value.LastIndexOf(jsonPropertyArrayWithOutSubproperty) +
                jsonPropertyArrayWithOutSubproperty.Length + 1);

            newLiteralFieldProperty = newLiteralFieldProperty.StartsWith(".") ? newLiteralFieldProperty.Substring(1) : newLiteralFieldProperty;

            // The outer element becomes the root of the recursive call below, so it has to be a
            // JSON object.
            var collectionJson = jsonData.SelectToken(jsonPropertyArray);

            var literalInnerField = new DataSourceElementFieldLiteralXpath()
            {
                FieldType = literalField.FieldType,
                ValueFormat = literalField.ValueFormat,
                ValueType = literalField.ValueType,
                Value= newLiteralFieldProperty
            };

            var literalModelField = new DataSourceElement()
            { Field = literalInnerField };

            // Inside the element, JsonXpath stops at the enclosing array, so the returned paths
            // are relative, like "Tags[0]". The loop below adds the outer element path in front,
            // giving "Order.Items[0].Tags[0]".
            var result = GetArrayValues(collectionJson as JObject, literalModelField) as DataSourceJsonArrayValue;

            //update path
            for (var i=0;i< result.ArrayJsonXpaths.Count;i++)
            {
                result.ArrayJsonXpaths[i] = jsonPropertyArray + '.' + result.ArrayJsonXpaths[i];
            }

            return result;
        }

        public string ResolveArrayValue(JObject jsonData, IDataSourceArrayValue arrayValue, int arrayObjectPosition, IDataSourceElementField field)
        {
            var jsonArrayvalue = arrayValue as DataSourceJsonArrayValue;
            var literalField = field as DataSourceElementFieldLiteralXpath;

            if (jsonArrayvalue == null)
            {
                throw (new ArgumentException("arrayValue must be jsonArrayValue"));
            }

            if (literalField == null)
            {
                throw (new ArgumentException("argument arrayElement or element is not literalxpath"));
            }

            var jsonPropertyArray = jsonArrayvalue.ArrayJsonXpaths[arrayObjectPosition];

            var jsonPropertyArrayWitOutIndex = RemoveArrayIndex(jsonPropertyArray);

            string newLiteralFieldProperty = string.Empty;

            // When the field path contains the element path without indexes, the part after it is
            // kept: element "Order.Items[1]" with field "Order.Items.Price" gives "Price".
            // Otherwise only the last dotted segment of the field is used.
            if (literalField.Value.Contains(jsonPropertyArrayWitOutIndex))
            {
                newLiteralFieldProperty = literalField.Value.Substring(literalField.Value.IndexOf(jsonPropertyArrayWitOutIndex) + jsonPropertyArrayWitOutIndex.Length).TrimStart('.');
            }
            else
            {
                newLiteralFieldProperty = literalField.Value.Substring(literalField.Value.LastIndexOf(".") + 1);
            }

            // Removes segments in parentheses, the same way GetJsonCompleteArrayPropertyName does.
            System.Text.RegularExpressions.Regex pattern = new System.Text.RegularExpressions.Regex(@"\.\((\w)*\)|\((\w)*\)");

            newLiteralFieldProperty = pattern.Replace(newLiteralFieldProperty, string.Empty);


            var propertyField = jsonData.SelectToken(jsonPropertyArray);
            // GetArrayValues lists a non-array value as "path[0]", which selects nothing. Removing
            // the last bracket selects the value itself.
            if (propertyField==null && jsonPropertyArray.Contains("["))
            {
                jsonPropertyArray = jsonPropertyArray.Substring(0, jsonPropertyArray.LastIndexOf("["));
                propertyField= jsonData.SelectToken(jsonPropertyArray);
            }

            // With no relative property, the element itself is returned as text, which is JSON for
            // an object.
            if (string.IsNullOrEmpty(newLiteralFieldProperty))
            {
                return propertyField.ToString();
            }

            var literalInnerField = new DataSourceElementFieldLiteralXpath()
            {
                FieldType = literalField.FieldType,
                ValueFormat = literalField.ValueFormat,
                ValueType = literalField.ValueType,
                Value = newLiteralFieldProperty
            };

            // The element is the root for the relative lookup, so it has to be a JSON object.
            return ResolveValue(propertyField as JObject, literalInnerField); ;

        }

        #endregion Json

        #region Common

        private JToken FindToken(string propertyName, JToken jsonData)
        {
            // Depth-first search. It checks the path directly under this token, then recurses
            // through its child values in order, and returns the first match or null.
            if (jsonData.SelectToken(propertyName) != null)
            {
                return jsonData.SelectToken(propertyName);
            }

            foreach (var subJsonData in jsonData.Values())
            {

                var partNameToken = FindToken(propertyName, subJsonData);

                if (partNameToken != null)
                {
                    return partNameToken;
                }

            }

            return null;
        }

        private string ConcatenateByIndex(int index, string[] parts)
        {
            var lastPartXpath = new System.Text.StringBuilder();
            for (; index < parts.Length; index++)
            {
                lastPartXpath.AppendFormat(".{0}", parts[index]);
            }

            // Joins the parts from index onward with dots: parts A, B, C from index 1 give ".B.C",
            // which is cut to "B.C". Callers only pass an index below the length, so the builder
            // is never empty here.
            return lastPartXpath.ToString().Substring(1);
        }

        private string RemoveArrayIndex(string property)
        {
            // Removes every bracketed index, including empty brackets: "Order.Items[0].Tags[2]"
            // gives "Order.Items.Tags".
            var pattern = new System.Text.RegularExpressions.Regex(@"\[(\w)*\]");
            return pattern.Replace(property, string.Empty);
        }

        private string JsonXpath(JToken jsonData)
        {
            // Walks up through JProperty names. A property's parent is its object, and that
            // object's parent is the next enclosing property, so the walk ends at the root or at
            // an enclosing array.
            var parent = jsonData.Parent as JProperty;
            List<string> xpathElements = new List<string>();
            if (parent != null)
            {

                do
                {
                    xpathElements.Add($"{parent.Name}");

                    if (parent.Parent != null)
                    {
                        parent = parent.Parent.Parent as JProperty;
                    }
                } while (parent != null);

            }

            //Result as ParentContext1.ParentContext2.Field
            StringBuilder resultXpath = new StringBuilder();
            // Names were collected leaf first, so they are appended in reverse and the final dot
            // is removed.
            for (var i = xpathElements.Count - 1; i >= 0; i--)
            {
                resultXpath.AppendFormat("{0}.", xpathElements[i]);
            }

            // A token that has no parent property gives an empty builder, which yields an empty
            // path.
            if (resultXpath.Length == 0)
            {
                return string.Empty;
            }

            return resultXpath.ToString().Substring(0, resultXpath.Length - 1);
        }
        #endregion Common

    }
}
