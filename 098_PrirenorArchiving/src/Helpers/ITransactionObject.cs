/*
 * Declares the operations to start, commit and roll back a transaction.
 */
using System.Collections.Concurrent;
using System.Data.SqlClient;
using Prirenor.Archiving.Data;
using Prirenor.DA;

namespace Prirenor.Archiving.Helpers
{
    internal interface ITransactionObject
    {
        void StartTransaction();

        void CommitTransaction();

        void Rollback();
    }
}
