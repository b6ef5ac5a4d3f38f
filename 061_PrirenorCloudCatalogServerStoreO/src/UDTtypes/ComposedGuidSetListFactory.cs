/*
 * Maps the Oracle collection type BACOMPOSEDGUIDLISTTYPELIST to ComposedGuidSetList. It supplies
 * the wrapper and the element array the driver needs when it materializes that collection.
 */
namespace Prirenor.Cloud.Catalog.Server.Store.Oracle.UDTtypes
{
    using System;
    using global::Oracle.DataAccess.Types;

    [OracleCustomTypeMapping("BACOMPOSEDGUIDLISTTYPELIST")]
    public class ComposedGuidSetListFactory : IOracleCustomTypeFactory, IOracleArrayTypeFactory
    {
        #region Interface Implementation

        #region IOracleCustomTypeFactory Members

        public IOracleCustomType CreateObject()
        {
            return new ComposedGuidSetList();
        }

        #endregion

        #region IOracleArrayTypeFactory Members

        public Array CreateArray(int numElems)
        {
            // The length matches numElems; for example, 5 gives a ComposedGuidSet[5] whose slots
            // start out null.
            return new ComposedGuidSet[numElems];
        }

        public Array CreateStatusArray(int numElems)
        {
            // No status array is provided for any numElems.
            return null;
        }

        #endregion

        #endregion
    }
}
