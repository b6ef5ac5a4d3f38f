/*
 * Maps the Oracle object type BATAGVALUETYPE to TagValue, giving the driver an empty instance.
 */
namespace Prirenor.Cloud.Catalog.Server.Store.Oracle.UDTtypes
{
    using global::Oracle.DataAccess.Types;

    [OracleCustomTypeMapping("BATAGVALUETYPE")]
    public class TagValueFactory : IOracleCustomTypeFactory
    {
        #region Interface Implementation
        #region IOracleCustomTypeFactory

        public IOracleCustomType CreateObject()
        {
            return new TagValue();
        }

        #endregion
        #endregion
    }
}
