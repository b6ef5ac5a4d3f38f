/*
 * Declares a disposable SQL persistence layer. It runs statements and queries with
 * DatabaseQueryParameter arguments, bulk writes sequences through a per-item mapping to a Query,
 * and controls sessions, disk persistence and the local database file.
 */
using Prirenor.Cloud.Catalog.Common.Persistence;
using System;
using System.Collections.Generic;
using System.Data;

namespace Prirenor.Cloud.Catalog.Client.Interfaces
{
    public interface IDatabasePersister : IDisposable
    {
        void Execute(string sql, params DatabaseQueryParameter[] parameters);
        /// <summary>
        /// The generic overload returns the scalar as T, while the plain one returns object.
        /// </summary>
        object ExecuteScalar(string sql, params DatabaseQueryParameter[] parameters);
        T ExecuteScalar<T>(string sql, params DatabaseQueryParameter[] parameters);
        DataTable Query(string sql, params DatabaseQueryParameter[] parameters);
        DataSet QueryMultiple(string sql, params DatabaseQueryParameter[] parameters);
        /// <summary>
        /// sqlMapping turns each item into a Common.Persistence.Query. BulkMerge and BulkTempGuids
        /// also take a table name, and BulkUpdate does not.
        /// </summary>
        void BulkMerge<T>(IEnumerable<T> objects, string tableName, Func<T, Common.Persistence.Query> sqlMapping);
        void BulkUpdate<T>(IEnumerable<T> objects, Func<T, Common.Persistence.Query> sqlMapping);
        void BulkTempGuids<T>(IEnumerable<T> objects, string tableName, Func<T, Common.Persistence.Query> sqlMapping);
        void PersistToDisk();
        void BeginSession();
        void EndSession();
        void RollbackSession();
        void RemoveLocalDataBase();
        void RecreateLocalDataBase();
        string CompressDataBase();
    }
}
