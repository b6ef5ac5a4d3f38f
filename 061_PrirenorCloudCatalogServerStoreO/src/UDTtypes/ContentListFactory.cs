/*
 * Maps the Oracle collection type BACONTENTTYPELIST to ContentList, and supplies the typed element
 * array the driver fills.
 */
namespace Prirenor.Cloud.Catalog.Server.Store.Oracle.UDTtypes
{
    using System;
    using global::Oracle.DataAccess.Types;

    [OracleCustomTypeMapping("BACONTENTTYPELIST")]
    public class ContentListFactory : IOracleCustomTypeFactory, IOracleArrayTypeFactory
    {
        #region Interface Implementation

        #region IOracleCustomTypeFactory Members

        public IOracleCustomType CreateObject()
        {
            return new ContentList();
        }

        #endregion

        #region IOracleArrayTypeFactory Members

        public Array CreateArray(int numElems)
        {
            // numElems sets the length exactly, so 2 elements give a Content[2].
            return new Content[numElems];
        }

        public Array CreateStatusArray(int numElems)
        {
            // No status array is supplied, for any numElems.
            return null;
        }

        #endregion

        #endregion
    }
}
