/*
 * Turns one DataSourceElement into a string, given a ProcessorFactoryDataContext.
 */
using PrireNor.MappingComponent.Model;

namespace PrireNor.MappingComponent.Services
{
    public interface IDataSourceProcessor
    {
        string Process(DataSourceElement element, ProcessorFactoryDataContext context);
    }
}
