/*
 * Resolves data mapping fields to string values from either of two sources: live IScopeable data,
 * which also takes a grammatical xpath, or a JObject of JSON data. Arrays are read in two steps:
 * one overload reads a top-level array element, and another reads a nested array at a position
 * inside an IDataSourceArrayValue that was already read. The array value resolvers then take the
 * object position within that array.
 */
using PrireNor.WFES.Util.MapInfoService.Model;
using PrireNor.PAL;
using Newtonsoft.Json.Linq;

namespace PrireNor.WFES.Util.MapInfoService
{
    public interface IMappingFieldResolver
    {
        bool IsArrayChildren(DataSourceElement arrayElement, DataSourceElement element);

        IDataSourceArrayValue GetArrayValues(IScopeable scope, DataSourceElement arrayElement);

        IDataSourceArrayValue GetArrayValues(IScopeable scope, IDataSourceArrayValue arrayValue, int arrayPosition, DataSourceElement arrayElement);

        IDataSourceArrayValue GetArrayValues(JObject jsonData, DataSourceElement arrayElement);

        IDataSourceArrayValue GetArrayValues(JObject jsonData, IDataSourceArrayValue arrayValue, int arrayPosition, DataSourceElement arrayElement);

        string ResolveValue(IScopeable scope, IDataSourceElementField field, string grammaticXpath);

        string ResolveValue(JObject jsonData, IDataSourceElementField field);

        string ResolveArrayValue(IScopeable scope, IDataSourceArrayValue arrayValue, int arrayObjectPosition, IDataSourceElementField field, string grammaticXpath);

        string ResolveArrayValue(JObject jsonData, IDataSourceArrayValue arrayValue, int arrayObjectPosition, IDataSourceElementField field);

        /// <summary>
        /// Builds the full JSON property name of a field that sits under an array element.
        /// </summary>
        string GetJsonCompleteArrayPropertyName(DataSourceElement arrayElement, IDataSourceElementField field);

        string GetJsonCompletePropertyName(IDataSourceElementField field);
    }
}
