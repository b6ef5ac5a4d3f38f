/*
 * Contract for a field whose DataSourceElementType can be read and set.
 */
namespace PrireNor.MappingComponent.Model
{
    public interface IDataSourceElementField
    {
        DataSourceElementType FieldType { get; set; }
    }
}
