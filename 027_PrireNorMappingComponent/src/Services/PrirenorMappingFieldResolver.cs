/*
 * Adapts the generic field-resolver interface to JSON data addressed by model xpaths. Each method
 * casts its element or field to DataSourceElementFieldModelXpath, throws ArgumentException when
 * the cast fails, and passes the PrirenorXpath.Xpath string to JsonResolver, which does all the
 * JSON work. Array values passed in must be DataSourceJsonArrayValue instances, as produced by the
 * GetArrayValues methods.
 */
using PrireNor.MappingComponent.Model;
using Newtonsoft.Json.Linq;
using System;

namespace PrireNor.MappingComponent.Services
{
    class PrirenorMappingFieldResolver : IMappingFieldResolver
    {
        /// <summary>
        /// A field is a child of an array when its path starts with the array path plus a dot, so
        /// Items.Price belongs to Items, while ItemsTotal and Items itself do not.
        /// </summary>
        public bool IsArrayChildren(DataSourceElement arrayElement, DataSourceElement element)
        {
            var arrayElementField = arrayElement.Field as DataSourceElementFieldModelXpath;
            var elementField = element.Field as DataSourceElementFieldModelXpath;

            if (arrayElementField == null || elementField == null)
            {
                throw new ArgumentException("argument arrayElement or element is not modelxpath");
            }

            var arrayPrefix = $"{arrayElementField.PrirenorXpath.Xpath}.";
            return elementField.PrirenorXpath.Xpath.StartsWith(arrayPrefix);
        }

        public IDataSourceArrayValue GetArrayValues(JObject jsonData, DataSourceElement arrayElement)
        {
            var field = arrayElement.Field as DataSourceElementFieldModelXpath;

            if (field == null)
            {
                throw new ArgumentException("argument literalField is not model");
            }
            // Returns one path per array item, to be fed back by position into ResolveArrayValue
            // or the nested GetArrayValues.
            return JsonResolver.GetArrayValues(jsonData, field.PrirenorXpath.Xpath);
        }

        public object ResolveArrayValue(JObject jsonData, IDataSourceArrayValue arrayValue, int arrayObjectPosition, IDataSourceElementField field)
        {
            var jsonArrayValue = arrayValue as DataSourceJsonArrayValue;
            var literalField = field as DataSourceElementFieldModelXpath;

            if (jsonArrayValue == null)
            {
                throw new ArgumentException("arrayValue must be jsonArrayValue");
            }

            if (literalField == null)
            {
                throw new ArgumentException("argument arrayElement or element is not literalxpath");
            }

            // arrayObjectPosition indexes the ArrayJsonXpaths list held in jsonArrayValue, so it
            // must be a valid index into that list.
            return JsonResolver.ResolveArrayValue(jsonData, jsonArrayValue, arrayObjectPosition,
                literalField.PrirenorXpath.Xpath);
        }

        public IDataSourceArrayValue GetArrayValues(JObject jsonData, IDataSourceArrayValue arrayValue,
            int arrayPosition, DataSourceElement arrayElement)
        {
            var arrayElementField = arrayElement.Field as DataSourceElementFieldModelXpath;

            if (arrayElementField == null)
            {
                throw new ArgumentException("argument literalField is not literal");
            }

            var jsonArrayValue = arrayValue as DataSourceJsonArrayValue;

            if (jsonArrayValue == null)
            {
                throw new ArgumentException("argument arrayElement or element is not modelField");
            }

            // Lists the inner array under the outer item at arrayPosition, with paths that already
            // include the outer index.
            return JsonResolver.GetArrayValues(jsonData, jsonArrayValue, arrayPosition, arrayElementField.PrirenorXpath.Xpath);
        }

        public object ResolveValue(JObject jsonData, IDataSourceElementField field)
        {
            var literalField = field as DataSourceElementFieldModelXpath;

            if (literalField == null)
            {
                throw new ArgumentException("argument arrayElement or element is not ModelXpath");
            }

            // The value can be a string, a raw scalar or null, as decided by
            // JsonResolver.ResolveValue.
            return JsonResolver.ResolveValue(jsonData, literalField.PrirenorXpath.Xpath);
        }

        public string GetJsonCompletePropertyName(IDataSourceElementField field)
        {
            var model = field as DataSourceElementFieldModelXpath;
            if (model == null)
            {
                throw new ArgumentException("argument modelField is not modelxpath");
            }

            // Returns the xpath unchanged, or null when the model has no PrirenorXpath or no
            // Xpath.
            if (model != null && model.PrirenorXpath != null && model.PrirenorXpath.Xpath != null)
            {
                return model.PrirenorXpath.Xpath;
            }

            return null;
        }

        public string GetJsonCompleteArrayPropertyName(DataSourceElement arrayElement, IDataSourceElementField field)
        {
            var fieldArrayPrirenorXpath =
                arrayElement.Field as DataSourceElementFieldModelXpath;
            var fieldPrirenorXpath = field as DataSourceElementFieldModelXpath;
            if (fieldArrayPrirenorXpath == null)
            {
                throw new ArgumentException("argument fieldArrayPrirenorXpath is not modelxpath");
            }

            if (fieldPrirenorXpath == null)
            {
                throw new ArgumentException("argument fieldPrirenorXpath is not modelxpath");
            }
            // Gives a name such as Order.Items[].Price for a field of the array element.
            return JsonResolver.GetJsonCompleteArrayPropertyName(fieldArrayPrirenorXpath.PrirenorXpath.Xpath, fieldPrirenorXpath.PrirenorXpath.Xpath);
        }
    }
}
