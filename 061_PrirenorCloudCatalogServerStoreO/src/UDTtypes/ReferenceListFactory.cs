/*
 * Maps the Oracle collection type BAREFERENCETYPELIST to ReferenceList, and provides the typed
 * array for its elements.
 */
namespace Prirenor.Cloud.Catalog.Server.Store.Oracle.UDTtypes
{
    using System;
    using global::Oracle.DataAccess.Types;

    [OracleCustomTypeMapping("BAREFERENCETYPELIST")]
    public class ReferenceListFactory : IOracleCustomTypeFactory, IOracleArrayTypeFactory
    {
        #region Interface Implementation

        #region IOracleCustomTypeFactory Members

        public IOracleCustomType CreateObject()
        {
            return new ReferenceList();
        }

        #endregion

        #region IOracleArrayTypeFactory Members

        public Array CreateArray(int numElems)
        {
            // The length is exactly numElems, so 0 gives an empty Reference array.
            return new Reference[numElems];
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
