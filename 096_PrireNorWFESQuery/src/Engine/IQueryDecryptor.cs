/*
 * Decrypts the given encrypted columns of a DataTable.
 */
using System.Data;

namespace PrireNor.WFES.Query.Engine
{
    internal interface IQueryDecryptor
    {
        DataTable DecryptData(QueryDecryptor.EncryptedColumns encryptedColumns, DataTable data);
    }
}
