/*
 * Resolves mapping fields whose location is a literal xpath against JSON data. Each public method
 * casts its field, element or array value to the literal-xpath and JSON array types and throws
 * ArgumentException when a cast fails. It then hands the xpath text to JsonResolver, which does
 * the JSON navigation. The array methods let a caller fetch the values of an array element first
 * and then resolve fields or nested arrays by position within that result.
 */
using System;
using PrireNor.MappingComponent.Model;
using Newtonsoft.Json.Linq;

namespace PrireNor.MappingComponent.Services
{
    internal class LiteralMappingFieldResolver : IMappingFieldResolver
    {
        /// <summary>
        /// Decides membership by xpath prefix: an element belongs to an array when its xpath equals
        /// the array's xpath or continues it after a dot.
        /// </summary>
        public bool IsArrayChildren(DataSourceElement arrayElement, DataSourceElement element)
        {
            var arrayLiteralField = arrayElement.Field as DataSourceElementFieldLiteralXpath;
            var literalField = element.Field as DataSourceElementFieldLiteralXpath;

            if (arrayLiteralField == null || literalField == null)
            {
                throw new ArgumentException("argument arrayElement or element is not literalxpath");
            }

            if (literalField.Value == arrayLiteralField.Value)
            {
                return true;
            }

            // The appended dot keeps sibling names apart: with array Orders, Orders.Id is a child
            // but OrdersArchive.Id is not.
            return literalField.Value.StartsWith(arrayLiteralField.Value + ".");
        }

        public object ResolveValue(JObject jsonData, IDataSourceElementField field)
        {
            var literalField = field as DataSourceElementFieldLiteralXpath;
            if (literalField == null)
            {
                throw new ArgumentException("argument arrayElement or element is not literalxpath");
            }

            // The raw literal text is passed through unchanged; parsing the path is left to
            // JsonResolver.
            return JsonResolver.ResolveValue(jsonData, literalField.Value);
        }

        public string GetJsonCompleteArrayPropertyName(DataSourceElement arrayElement, IDataSourceElementField field)
        {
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

            // The array's xpath goes first and the field's xpath second; both must be literal
            // xpaths, or the ArgumentException above is thrown.
            return JsonResolver.GetJsonCompleteArrayPropertyName(fieldArrayLiteralXpath.Value, fieldLiteralXpath.Value);
        }

        public string GetJsonCompletePropertyName(IDataSourceElementField field)
        {
            var literalField = field as DataSourceElementFieldLiteralXpath;
            if (literalField == null)
            {
                throw new ArgumentException("argument arrayElement or element is not literalxpath");
            }

            // A literal field with a null value yields null rather than an exception. Otherwise
            // the literal text itself is the complete property name, with no change.
            if (literalField == null || literalField.Value == null)
            {
                return null;
            }

            return literalField.Value;
        }

        public IDataSourceArrayValue GetArrayValues(JObject jsonData, DataSourceElement arrayElement)
        {
            var literalXpath = arrayElement.Field as DataSourceElementFieldLiteralXpath;

            if (literalXpath == null)
            {
                throw new ArgumentException("argument literalField is not literal");
            }

            return JsonResolver.GetArrayValues(jsonData, literalXpath.Value);
        }

        /// <summary>
        /// Variant for nested arrays: resolves the array element's xpath inside an array value
        /// fetched earlier, at the given position. That value must be a DataSourceJsonArrayValue.
        /// </summary>
        public IDataSourceArrayValue GetArrayValues(JObject jsonData, IDataSourceArrayValue arrayValue, int arrayPosition, DataSourceElement arrayElement)
        {
            var literalXpath = arrayElement.Field as DataSourceElementFieldLiteralXpath;
            
            if (literalXpath == null)
            {
                throw new ArgumentException("argument literalField is not literal");
            }

            var jsonArrayValue = arrayValue as DataSourceJsonArrayValue;
            if (jsonArrayValue == null)
            {
                throw new ArgumentException("argument arrayElement or element is not literalxpath");
            }

            return JsonResolver.GetArrayValues(jsonData, jsonArrayValue, arrayPosition, literalXpath.Value);
        }

        /// <summary>
        /// Resolves one field of the array item at arrayObjectPosition. The array value must be a
        /// DataSourceJsonArrayValue and the field must be a literal xpath; otherwise an
        /// ArgumentException is thrown.
        /// </summary>
        public object ResolveArrayValue(JObject jsonData, IDataSourceArrayValue arrayValue, int arrayObjectPosition, IDataSourceElementField field)
        {
            var jsonArrayValue = arrayValue as DataSourceJsonArrayValue;
            var literalArrayField = field as DataSourceElementFieldLiteralXpath;

            if (jsonArrayValue == null)
            {
                throw new ArgumentException("arrayValue must be jsonArrayValue");
            }

            if (literalArrayField == null)
            {
                throw new ArgumentException("argument arrayElement or element is not literalxpath");
            }

            return JsonResolver.ResolveArrayValue(jsonData, jsonArrayValue, arrayObjectPosition, literalArrayField.Value);
        }
    }
}
