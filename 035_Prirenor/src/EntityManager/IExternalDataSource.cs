/*
 * Defines two ways to read a column from an external source, a plain read and a Try form with an
 * out value, each given the source properties that handle names.
 */
namespace PrireNor.EntityManager
{
    internal interface IExternalDataSource
    {
        object GetColumnValue(Entity.ExternalSourceProperties.IExternalSourceProperties sourceProperties, string columnName);
        bool TryGetColumnValue(Entity.ExternalSourceProperties.IExternalSourceProperties externalSourceProperties, string columnName, out object crudeValue);
    }
}
