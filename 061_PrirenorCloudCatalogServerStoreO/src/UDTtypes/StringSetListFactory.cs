/*
 * Maps the Oracle collection type BASTRINGTYPELIST to StringSetList, and supplies the element
 * array the driver fills.
 */
namespace Prirenor.Cloud.Catalog.Server.Store.Oracle.UDTtypes
{
    using System;
    using global::Oracle.DataAccess.Types;

    [OracleCustomTypeMapping("BASTRINGTYPELIST")]
    public class StringSetListFactory : IOracleCustomTypeFactory, IOracleArrayTypeFactory
    {
        #region Interface Implementation

        #region IOracleCustomTypeFactory Members

        public IOracleCustomType CreateObject()
        {
            return new StringSetList();
        }

        #endregion

        #region IOracleArrayTypeFactory Members

        public Array CreateArray(int numElems)
        {
            // numElems sets the length; for example, 3 gives a StringSet[3] with null slots.
            return new StringSet[numElems];
        }

        public Array CreateStatusArray(int numElems)
        {
            // No status array is supplied for any size.
            return null;
        }

        #endregion

        #endregion
    }
}
