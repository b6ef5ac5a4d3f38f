/*
 * Maps the Oracle object type BACONTENTTYPE to Content, handing the driver an empty instance.
 */
namespace Prirenor.Cloud.Catalog.Server.Store.Oracle.UDTtypes
{
    using global::Oracle.DataAccess.Types;

    [OracleCustomTypeMapping("BACONTENTTYPE")]
    public class ContentFactory : IOracleCustomTypeFactory
    {
        #region Interface Implementation
        #region IOracleCustomTypeFactory

        public IOracleCustomType CreateObject()
        {
            return new Content();
        }

        #endregion
        #endregion
    }
}
