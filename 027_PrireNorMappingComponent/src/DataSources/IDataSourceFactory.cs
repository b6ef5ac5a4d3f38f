using Prirenor.Injection.Factories;
using PrireNor.MappingComponent.Model;
using PrireNor.Web.Interfaces.MappingComponent.DataSources;

namespace PrireNor.MappingComponent.DataSources
{
    /// <summary>
    /// Resolves the IDataSource of a DataSourceTypes value (DataSourceFactory).
    /// </summary>
    public interface IDataSourceFactory : IFactory<DataSourceTypes, IDataSource>
    {
    }
}
