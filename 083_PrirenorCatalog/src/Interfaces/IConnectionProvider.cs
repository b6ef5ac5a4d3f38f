using System.Collections.Generic;
using System.Data;

namespace Prirenor.Catalog.Interfaces
{
    /// <summary>
    /// Database access contract covering plain queries, stored procedures, scalar reads, bulk copy
    /// and one transaction at a time.
    /// </summary>
    public interface IConnectionProvider
    {
        /// <summary>
        /// Gets the connection string.
        /// </summary>
        string GetConnectionString();
        /// <summary>
        /// Determines whether [is oracle database].
        /// </summary>
        bool IsOracleDb();
        /// <summary>
        /// Runs the query.
        /// </summary>
        /// <param name="query">The query.</param>
        void RunQuery(string query);
        /// <summary>
        /// Runs the query.
        /// </summary>
        /// <param name="query">The query.</param>
        void RunQuery(string query, int timeOut);
        /// <summary>
        /// Runs the proc.
        /// </summary>
        /// <param name="procName">Name of the proc.</param>
        /// <param name="parameters">The parameters.</param>
        void RunProc(string procName, List<IDataParameter> parameters);

        /// <summary>
        /// Begins the transaction.
        /// </summary>
        void BeginTransaction();
        /// <summary>
        /// Commits this instance.
        /// </summary>
        void Commit();
        /// <summary>
        /// Rollbacks this instance.
        /// </summary>
        void RollBack();
        /// <summary>
        /// Copies the specified origin table.
        /// </summary>
        /// <param name="originTable">The origin table.</param>
        /// <param name="targetTable">The target table.</param>
        /// <param name="deleteExistentData">if set to <c>true</c> [delete existent data].</param>
        void BulkCopy(DataTable originTable, string targetTable, bool deleteExistentData = false);
        /// <summary>
        /// Determines whether [is in transaction].
        /// </summary>
        /// <returns>
        ///   <c>true</c> if [is in transaction]; otherwise, <c>false</c>.
        /// </returns>
        bool IsInTransaction();
        /// <summary>
        /// Runs the scalar.
        /// </summary>
        /// <param name="query">The query.</param>
        T RunScalar<T>(string query);
    }
}
