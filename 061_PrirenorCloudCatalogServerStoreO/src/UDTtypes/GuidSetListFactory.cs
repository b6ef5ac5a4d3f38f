/*
 * Maps the Oracle collection type BAGUIDLISTTYPELIST to GuidSetList, and supplies the element
 * array the driver fills.
 */
namespace Prirenor.Cloud.Catalog.Server.Store.Oracle.UDTtypes
{
    using System;
    using global::Oracle.DataAccess.Types;

    [OracleCustomTypeMapping("BAGUIDLISTTYPELIST")]
    public class GuidSetListFactory : IOracleCustomTypeFactory, IOracleArrayTypeFactory
    {
        #region Interface Implementation

        #region IOracleCustomTypeFactory Members

        public IOracleCustomType CreateObject()
        {
            return new GuidSetList();
        }

        #endregion

        #region IOracleArrayTypeFactory Members

        public Array CreateArray(int numElems)
        {
            // The length equals numElems; for example, 4 gives a GuidSet[4].
            return new GuidSet[numElems];
        }

        public Array CreateStatusArray(int numElems)
        {
            // No status array is provided for any size.
            return null;
        }

        #endregion

        #endregion
    }
}
