using Prirenor.Injection.Factories;
using PrireNor.MappingComponent.Model;

namespace PrireNor.MappingComponent.Services
{
    /// <summary>
    /// Resolves the field builder of an XpathType (DataSourceFieldFactoryKeyTypeMapping).
    /// </summary>
    public interface IDataSourceFieldFactory : IFactory<XpathType, IDataSourceField>
    {
    }
}
