/*
 * Maps the Oracle object type BAGUIDLISTTYPE to GuidSet, giving the driver an empty holder.
 */
namespace Prirenor.Cloud.Catalog.Server.Store.Oracle.UDTtypes
{
    using global::Oracle.DataAccess.Types;

    [OracleCustomTypeMapping("BAGUIDLISTTYPE")]
    public class GuidSetFactory : IOracleCustomTypeFactory
    {
        #region Interface Implementation
        #region IOracleCustomTypeFactory

        public IOracleCustomType CreateObject()
        {
            return new GuidSet();
        }

        #endregion
        #endregion
    }
}
