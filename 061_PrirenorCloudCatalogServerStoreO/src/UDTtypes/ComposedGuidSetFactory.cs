/*
 * Maps the Oracle object type BACOMPOSEDGUIDLISTTYPE to ComposedGuidSet, giving the driver an
 * empty instance to fill.
 */
namespace Prirenor.Cloud.Catalog.Server.Store.Oracle.UDTtypes
{
    using global::Oracle.DataAccess.Types;

    [OracleCustomTypeMapping("BACOMPOSEDGUIDLISTTYPE")]
    public class ComposedGuidSetFactory : IOracleCustomTypeFactory
    {
        #region Interface Implementation
        #region IOracleCustomTypeFactory

        public IOracleCustomType CreateObject()
        {
            return new ComposedGuidSet();
        }

        #endregion
        #endregion
    }
}
