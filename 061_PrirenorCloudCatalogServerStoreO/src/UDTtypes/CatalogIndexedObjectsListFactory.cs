/*
 * Maps the Oracle collection type BACATALOGINDEXTYPELIST to CatalogIndexedObjectsList. It supplies
 * both the wrapper object and the typed element array that the driver fills when reading the
 * collection.
 */
namespace Prirenor.Cloud.Catalog.Server.Store.Oracle.UDTtypes
{
    using System;
    using global::Oracle.DataAccess.Types;

    [OracleCustomTypeMapping("BACATALOGINDEXTYPELIST")]
    public class CatalogIndexedObjectsListFactory : IOracleCustomTypeFactory, IOracleArrayTypeFactory
    {
        #region Interface Implementation

        #region IOracleCustomTypeFactory Members

        public IOracleCustomType CreateObject()
        {
            return new CatalogIndexedObjectsList();
        }

        #endregion

        #region IOracleArrayTypeFactory Members

        public Array CreateArray(int numElems)
        {
            // The array length equals numElems: a collection of 3 elements gives a
            // CatalogIndexedObjects[3], and 0 gives an empty array.
            return new CatalogIndexedObjects[numElems];
        }

        public Array CreateStatusArray(int numElems)
        {
            // No status array is supplied, whatever the size.
            return null;
        }

        #endregion

        #endregion
    }
}
