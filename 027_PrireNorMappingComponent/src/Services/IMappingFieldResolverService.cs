/*
 * Declares the same seven members as IMappingFieldResolver with identical signatures, but does not
 * inherit from it. A caller typed against one interface cannot be handed an object that implements
 * only the other. A single class that implements both can serve both through the same methods.
 */
using PrireNor.MappingComponent.Model;
using Newtonsoft.Json.Linq;

namespace PrireNor.MappingComponent.Services
{
    public interface IMappingFieldResolverService
    {
        bool IsArrayChildren(DataSourceElement arrayElement, DataSourceElement element);

        IDataSourceArrayValue GetArrayValues(JObject jsonData, DataSourceElement arrayElement);
        IDataSourceArrayValue GetArrayValues(JObject jsonData, IDataSourceArrayValue arrayValue, int arrayPosition, DataSourceElement arrayElement);

        object ResolveValue(JObject jsonData, IDataSourceElementField field);

        object ResolveArrayValue(JObject jsonData, IDataSourceArrayValue arrayValue, int arrayObjectPosition, IDataSourceElementField field);

        string GetJsonCompleteArrayPropertyName(DataSourceElement arrayElement, IDataSourceElementField field);

        string GetJsonCompletePropertyName(IDataSourceElementField field);
    }
}
