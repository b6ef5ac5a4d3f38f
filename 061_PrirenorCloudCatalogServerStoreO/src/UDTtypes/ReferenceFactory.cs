/*
 * Maps the Oracle object type BAREFERENCETYPE to Reference, returning an empty instance for the
 * driver to use.
 */
namespace Prirenor.Cloud.Catalog.Server.Store.Oracle.UDTtypes
{
    using global::Oracle.DataAccess.Types;

    [OracleCustomTypeMapping("BAREFERENCETYPE")]
    public class ReferenceFactory : IOracleCustomTypeFactory
    {
        #region Interface Implementation
        #region IOracleCustomTypeFactory

        public IOracleCustomType CreateObject()
        {
            return new Reference();
        }

        #endregion
        #endregion
    }
}
