using Prirenor.Injection.Factories;
using PrireNor.MappingComponent.Model;

namespace PrireNor.MappingComponent.Services
{
    /// <summary>
    /// Resolves the processor of a DataSourceProcessors kind (DataSourceProcessorFactory).
    /// </summary>
    public interface IDataSourceProcessorFactory : IFactory<DataSourceProcessors, IDataSourceProcessor>
    {
    }
}
