using Prirenor.Injection.Factories;

namespace PrireNor.WFES.Util.MapInfoService
{
    /// <summary>
    /// Resolves the field builder of an XpathType (DataSourceFieldFactoryKeyTypeMapping).
    /// </summary>
    public interface IDataSourceFieldFactory : IFactory<XpathType, IDataSourceField>
    {
    }
}
