/*
 * Registers with ODP.NET as the factory for the Oracle object type BACATALOGINDEXTYPE. Whenever
 * the driver needs a .NET holder for a value of that type, it gets a new CatalogIndexedObjects.
 */
namespace Prirenor.Cloud.Catalog.Server.Store.Oracle.UDTtypes
{
    using global::Oracle.DataAccess.Types;

    [OracleCustomTypeMapping("BACATALOGINDEXTYPE")]
    public class CatalogIndexedObjectsFactory : IOracleCustomTypeFactory
    {
        #region Interface Implementation
        #region IOracleCustomTypeFactory

        public IOracleCustomType CreateObject()
        {
            return new CatalogIndexedObjects();
        }

        #endregion
        #endregion
    }
}
