/*
 * Resolves data-source fields whose field is a DataSourceElementFieldModelXpath by reading model
 * xpaths from an IScopeable scope through getXPath; every JSON overload throws. For arrays,
 * GetArrayValues lists one indexed xpath per item of the ArrayList the scope returns, with 1-based
 * indexes such as "Case.Docs[1]". The nested overload joins one of those element xpaths with an
 * inner collection path. ResolveArrayValue puts the indexed element path into the grammatic xpath
 * before reading it. Binary values held as sbyte[] are converted with
 * UtilCommons.ArrayConvertToByte and returned as Base64 text; other values come back through
 * ToString.
 */
using System;
using System.Collections;
using System.Linq;
using Newtonsoft.Json.Linq;
using PrireNor.PAL;
using Prirenor.UtilCommon;
using PrireNor.WFES.Util.MapInfoService.Model;

namespace PrireNor.WFES.Util.MapInfoService
{
    /// <summary>
    /// Manage prirenor xpath property from data source element
    /// </summary>
    class PrirenorMappingFieldResolver : IMappingFieldResolver
    {
        public bool IsArrayChildren(DataSourceElement arrayElement, DataSourceElement element)
        {
            var arrayElementField = arrayElement.Field as DataSourceElementFieldModelXpath;
            var field = element.Field as DataSourceElementFieldModelXpath;
            if (arrayElementField == null || field == null)
            {
                throw new ArgumentException("argument arrayElement or element is not modelxpath");
            }

            // This is substring containment of the two xpaths, not a prefix test.
            return field.PrirenorXpath.Xpath.Contains(arrayElementField.PrirenorXpath.Xpath);
        }


        #region Json

        public IDataSourceArrayValue GetArrayValues(JObject jsonData, DataSourceElement arrayElement)
        {
            throw new InvalidOperationException("Json object not valid for prirenor field");
        }

        public string ResolveArrayValue(JObject jsonData, IDataSourceArrayValue arrayValue, int arrayObjectPosition, IDataSourceElementField field)
        {
            throw new InvalidOperationException("Json object not valid for prirenor field");
        }

        #endregion Json

        #region Scope

        public IDataSourceArrayValue GetArrayValues(IScopeable scope, DataSourceElement arrayElement)
        {
            var arrayPrirenorXpathModelField = arrayElement.Field as DataSourceElementFieldModelXpath;
            if (arrayPrirenorXpathModelField == null)
            {
                throw new ArgumentException("argument arrayElement is not modelxpath");
            }

            var arrayValue = new DataSourcePrirenorArrayValue();


            // A path the scope doesn't resolve counts as an empty collection with Count 0. Any
            // other value that is not an ArrayList throws.
            var arrayField = scope.getXPath(arrayPrirenorXpathModelField.PrirenorXpath.Xpath) ?? new ArrayList();
            var a = arrayField as ArrayList;
            if (a == null)
            {
                throw new InvalidOperationException(string.Format("Xpath {0} is not a collection", arrayPrirenorXpathModelField.PrirenorXpath.Xpath));
            }

            for (var i = 0; i < a.Count; i++)
            {
                // Indexes are 1-based: three items under "Case.Docs" give "Case.Docs[1]" to
                // "Case.Docs[3]".
                arrayValue.ArrayXpaths.Add($"{arrayPrirenorXpathModelField.PrirenorXpath.Xpath}[{i + 1}]");
            }

            arrayValue.Count = a.Count;

            return arrayValue;
        }

        public IDataSourceArrayValue GetArrayValues(JObject jsonData, IDataSourceArrayValue arrayValue, int arrayPosition, DataSourceElement arrayElement)
        {
            throw new InvalidOperationException("Json object not valid for prirenor field");
        }

        public IDataSourceArrayValue GetArrayValues(IScopeable scope, IDataSourceArrayValue arrayValue, int arrayPosition, DataSourceElement arrayElement)
        {
            var prirenorArrayValue = arrayValue as DataSourcePrirenorArrayValue;
            var fieldArrayPrirenorXpath = arrayElement.Field as DataSourceElementFieldModelXpath;
            if (prirenorArrayValue == null)
            {
                throw new ArgumentException("argument arrayElement is not modelxpath");
            }
            if (fieldArrayPrirenorXpath == null)
            {
                throw new ArgumentException("argument fieldArrayPrirenorXpath is not model array");
            }

            // Element "Case.Docs[2]" with inner path "Case.Docs.Pages" gives "Case.Docs[2].Pages".
            var xpath = ConcatXpathWithXpathInnerCollection(prirenorArrayValue.ArrayXpaths[arrayPosition],
                fieldArrayPrirenorXpath.PrirenorXpath.Xpath);

            var arrayField = scope.getXPath(xpath);

            // Unlike the top-level overload, a missing inner collection throws instead of counting
            // as empty.
            if (arrayField == null)
            {
                throw new InvalidOperationException(string.Format("Xpath {0} not exist on scope", xpath));
            }

            var innerArrayField = arrayField as ArrayList;
            if (innerArrayField == null)
            {
                throw new InvalidOperationException(string.Format("Xpath {0} is not a collection", fieldArrayPrirenorXpath.PrirenorXpath.Xpath));
            }

            var arrayValueResult = new DataSourcePrirenorArrayValue();

            for (var i = 0; i < innerArrayField.Count; i++)
            {
                // Uses the same 1-based indexing, now under the element: "Case.Docs[2].Pages[1]"
                // and so on.
                arrayValueResult.ArrayXpaths.Add($"{xpath}[{i + 1}]");
            }

            arrayValueResult.Count = innerArrayField.Count;

            return arrayValueResult;
        }

        public string ResolveArrayValue(IScopeable scope, IDataSourceArrayValue arrayValue, int arrayObjectPosition, IDataSourceElementField field, string grammaticXpath)
        {
            var fieldArrayPrirenorXpath = field as DataSourceElementFieldModelXpath;
            var prirenorArrayValue = arrayValue as DataSourcePrirenorArrayValue;
            if (prirenorArrayValue == null)
            {
                throw new ArgumentException("argument arrayElement is not modelxpath");
            }
            if (fieldArrayPrirenorXpath == null)
            {
                throw new ArgumentException("argument fieldArrayPrirenorXpath is not model array");
            }

            // Field "Case.Docs.Name" on element "Case.Docs[2]" gives "Case.Docs[2].Name".
            var xpath = ConcatXpathWithXpathInnerCollection(prirenorArrayValue.ArrayXpaths[arrayObjectPosition],
                fieldArrayPrirenorXpath.PrirenorXpath.Xpath);

            // Every occurrence of the field's plain xpath in the grammatic xpath is replaced with
            // the indexed one. If it doesn't occur, the grammatic xpath is read unchanged.
            xpath = grammaticXpath.Replace(fieldArrayPrirenorXpath.PrirenorXpath.Xpath, xpath);
            string result = null;
            var propertyField = scope.getXPath(xpath);
            // Any list or sbyte[] is treated as binary, whatever the field type. The sbyte[]
            // itself, or a list's first item, is converted to Base64; an empty list, or one whose
            // first item isn't sbyte[], gives null.
            if (propertyField is ArrayList || propertyField is sbyte[])
            {
                var temporalField = propertyField as sbyte[];
                if (temporalField == null && (propertyField as ArrayList).Count > 0)
                {
                    temporalField = (propertyField as ArrayList)[0] as sbyte[];
                }
                var byteField = temporalField != null ? UtilCommons.ArrayConvertToByte(temporalField) : null;
                result = byteField != null ? Convert.ToBase64String(byteField) : null;
            }
            else
            {
                // Other values come back as text, and a path with no value gives null.
                result = propertyField != null ? propertyField.ToString() : null;
            }

            return result;
        }

        public string ResolveValue(IScopeable scope, IDataSourceElementField field, string grammaticXpath)
        {
            string result = null;
            var propertyField = scope.getXPath(grammaticXpath);
            if (propertyField != null)
            {
                // Here binary handling depends on the field type, not on the shape of the value as
                // in ResolveArrayValue.
                if (field.FieldType == DataSourceElementType.ValueBinaryData)
                {
                    sbyte[] temporalField = null;

                    // Only the first element of a list is taken; an empty list resolves to null.
                    if (propertyField is ArrayList)
                    {
                        temporalField = (propertyField as ArrayList).Count > 0 ? (propertyField as ArrayList)[0] as sbyte[] : null;
                    } else
                    {
                        temporalField = propertyField as sbyte[];
                    }

                    var byteResult = temporalField != null ? UtilCommons.ArrayConvertToByte(temporalField) : null;
                    // When no bytes came out, an empty list gives null and anything else falls
                    // back to its ToString text.
                    result = byteResult != null ? Convert.ToBase64String(byteResult) :
                        (propertyField is ArrayList && (propertyField as ArrayList).Count == 0 ? null : propertyField.ToString());
                }
                else if (propertyField is ArrayList && grammaticXpath.EndsWith(".fileName"))
                {
                    // A list read through a path ending in ".fileName" yields its first item's
                    // text, or null when the list is empty.
                    result = (propertyField as ArrayList).Count > 0 ? (propertyField as ArrayList)[0].ToString() : null;
                }
                else
                {
                    result = propertyField.ToString();
                }
            }

            return result;
        }

        #endregion Scope

        public string ResolveValue(JObject jsonData, IDataSourceElementField field)
        {
            throw new InvalidOperationException("Json object not valid for prirenor field");
        }

        public string GetJsonCompletePropertyName(IDataSourceElementField field)
        {
            var modelXpath = field as DataSourceElementFieldModelXpath;
            if (modelXpath == null)
            {
                throw new ArgumentException("argument modelField is not modelxpath");
            }

            // A field without a PrirenorXpath, or with a null Xpath, gives null.
            if (modelXpath == null || modelXpath.PrirenorXpath == null || modelXpath.PrirenorXpath.Xpath == null)
            {
                return null;
            }

            return modelXpath.PrirenorXpath.Xpath;
        }

        public string GetJsonCompleteArrayPropertyName(DataSourceElement arrayElement, IDataSourceElementField field)
        {
            string result = null;

            var fieldArrayPrirenorXpath = arrayElement.Field as DataSourceElementFieldModelXpath;
            var fieldPrirenorXpath = field as DataSourceElementFieldModelXpath;

            if (fieldArrayPrirenorXpath == null)
            {
                throw new ArgumentException("argument fieldArrayPrirenorXpath is not modelxpath");
            }
            if (fieldPrirenorXpath == null)
            {
                throw new ArgumentException("argument fieldPrirenorXpath is not modelxpath");
            }

            if (fieldArrayPrirenorXpath != null && fieldArrayPrirenorXpath.PrirenorXpath != null && fieldArrayPrirenorXpath.PrirenorXpath.Xpath != null &&
                fieldPrirenorXpath != null && fieldPrirenorXpath.PrirenorXpath != null && fieldPrirenorXpath.PrirenorXpath.Xpath != null)
            {
                // Cuts the field xpath after the array xpath and its separator. For array
                // "Case.Docs" and field "Case.Docs.Name", the cut starts at 0 + 9 + 1 = 10, giving
                // "Name", so the result is "Case.Docs[].Name".
                var subProperty = fieldPrirenorXpath.PrirenorXpath.Xpath.Substring(Math.Min(fieldPrirenorXpath.PrirenorXpath.Xpath.IndexOf(fieldArrayPrirenorXpath.PrirenorXpath.Xpath) +
                    fieldArrayPrirenorXpath.PrirenorXpath.Xpath.Length + 1, fieldPrirenorXpath.PrirenorXpath.Xpath.Length));

                // Segments in parentheses, with or without a leading dot, are removed.
                System.Text.RegularExpressions.Regex pattern = new System.Text.RegularExpressions.Regex(@"\.\((\w)*\)|\((\w)*\)");

                subProperty = pattern.Replace(subProperty, string.Empty);

                result = $"{fieldArrayPrirenorXpath.PrirenorXpath.Xpath}[].{subProperty}";

                // A field equal to the array xpath leaves an empty remainder, so the trailing dot
                // is cut, giving "Case.Docs[]".
                if (result.EndsWith("."))
                {
                    result = result.Substring(0, result.Length - 1);
                }
            }

            return result;
        }

        private string ConcatXpathWithXpathInnerCollection(string xpathElement, string xpathModelInnerCollection)
        {
            var index = 0;

            System.Text.RegularExpressions.Regex reg = new System.Text.RegularExpressions.Regex(@"\[(\w)*\]");
            // Indexes are removed only for the comparison; the returned path keeps the element's
            // indexes.
            var xpathElementWithOutIndex = reg.Replace(xpathElement, string.Empty);

            var xpathModelInnerCollectionChars = xpathModelInnerCollection.ToCharArray();
            var xpathElementWithOutIndexChars = xpathElementWithOutIndex.ToCharArray();

            // Finds where the inner path stops matching the unindexed element path, which is
            // normally the separator right after it: "Case.Docs.Pages" against "Case.Docs" stops
            // at 9.
            for (var i = 0; i < xpathModelInnerCollectionChars.Length; i++)
            {
                if (i >= xpathElementWithOutIndexChars.Length ||
                    !xpathModelInnerCollectionChars[i].Equals(xpathElementWithOutIndexChars[i]))
                {
                    index = i;
                    break;
                }
            }

            // Skips the character at that position, the separator, and keeps the rest:
            // Substring(10) gives "Pages". The inner path is expected to begin with the unindexed
            // element path followed by a separator.
            var xpathModelInnerCollectionCut = xpathModelInnerCollection.Substring(index + 1);


            return $"{xpathElement}.{xpathModelInnerCollectionCut}";
        }
    }
}
