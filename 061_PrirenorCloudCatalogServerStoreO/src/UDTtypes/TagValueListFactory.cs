/*
 * Maps the Oracle collection type BATAGVALUETYPELIST to TagValueList, and supplies the typed
 * element array the driver fills.
 */
namespace Prirenor.Cloud.Catalog.Server.Store.Oracle.UDTtypes
{
    using System;
    using global::Oracle.DataAccess.Types;

    [OracleCustomTypeMapping("BATAGVALUETYPELIST")]
    public class TagValueListFactory : IOracleCustomTypeFactory, IOracleArrayTypeFactory
    {
        #region Interface Implementation

        #region IOracleCustomTypeFactory Members

        public IOracleCustomType CreateObject()
        {
            return new TagValueList();
        }

        #endregion

        #region IOracleArrayTypeFactory Members

        public Array CreateArray(int numElems)
        {
            // The length equals numElems, so 6 entries give a TagValue[6].
            return new TagValue[numElems];
        }

        public Array CreateStatusArray(int numElems)
        {
            // No status array is supplied for any numElems.
            return null;
        }

        #endregion

        #endregion
    }
}
