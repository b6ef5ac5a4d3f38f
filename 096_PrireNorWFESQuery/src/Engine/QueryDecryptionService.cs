/*
 * Registers query columns with their output types in one EncryptedColumns set, then hands that set
 * with a DataTable to a QueryDecryptor, which returns the decrypted table. AddColumn calls must
 * come before DecryptData, since only registered columns are passed on.
 */
namespace PrireNor.WFES.Query.Engine
{
    using System.Data;

    using PrireNor.Commons.CryptographyServices;
    using PrireNor.Web.Interfaces.QueryEngine.Model;
    using Prirenor.DA.Defs;
    using Prirenor.Injection;
    using ServiceLocator = Prirenor.Injection.ServiceLocator;

    internal class QueryDecryptionService : IQueryDecryptionService
    {
        private readonly QueryDecryptor.EncryptedColumns _encryptedColumns;
        private readonly QueryDecryptor _queryDecryptor;

        public QueryDecryptionService()
        {
            this._encryptedColumns = new QueryDecryptor.EncryptedColumns();
            // The cryptography service comes from the global service locator when the service is
            // constructed.
            this._queryDecryptor = new QueryDecryptor(ServiceLocator.GlobalLazyComponentForLegacyCode<IAttributeCryptographyService>.Service);
        }

        public void AddColumn(CQueryParam param, EDataType outputType)
        {
            this._encryptedColumns.AddColumn(param, outputType);
        }

        public DataTable DecryptData(DataTable data)
        {
            return this._queryDecryptor.DecryptData(this._encryptedColumns, data);
        }
    }
}
