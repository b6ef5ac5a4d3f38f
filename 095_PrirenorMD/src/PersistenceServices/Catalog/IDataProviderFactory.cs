/*
 * Declares one factory method that returns an IDataProvider for data access.
 */
using Prirenor.DA;

namespace Prirenor.MD.PersistenceServices.Catalog
{
    public interface IDataProviderFactory
    {
        IDataProvider GetDataProvider();
    }
}
