/*
 * Maps the Oracle object type BASTRINGTYPE to StringSet, handing the driver a new empty holder.
 */
namespace Prirenor.Cloud.Catalog.Server.Store.Oracle.UDTtypes
{
    using global::Oracle.DataAccess.Types;

    [OracleCustomTypeMapping("BASTRINGTYPE")]
    public class StringSetFactory : IOracleCustomTypeFactory
    {
        #region Interface Implementation
        #region IOracleCustomTypeFactory

        public IOracleCustomType CreateObject()
        {
            return new StringSet();
        }

        #endregion
        #endregion
    }
}
