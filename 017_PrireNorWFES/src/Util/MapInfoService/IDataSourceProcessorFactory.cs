using Prirenor.Injection.Factories;

namespace PrireNor.WFES.Util.MapInfoService
{
    /// <summary>
    /// Resolves the processor of a DataSourceProcessors kind (DataSourceProcessorFactory).
    /// </summary>
    public interface IDataSourceProcessorFactory : IFactory<DataSourceProcessors, IDataSourceProcessor>
    {
    }
}
