namespace Prirenor.Cloud.Catalog.Server.Store.Sql
{
    using Prirenor.Cloud.Catalog.Common.Persistence;
    using System;
    using System.Data;

    /// <summary>
    /// Contract for running SQL against the catalog store. Query, batch, scalar and sentence calls
    /// take parameters as DatabaseQueryParameter values, not as SQL text. ExecuteQuery and the
    /// generic ExecuteBatch hand the open IDataReader to the caller's delegate and return what it
    /// builds, so the delegate must finish reading before it returns. The generic ExecuteBatch
    /// defaults its timeout to 60; the other members take none. GetTableSchema has an overload that
    /// takes a select clause as well as the table name.
    /// </summary>
    public interface ISQLAdapter
    {
        /// <summary>
        /// Executes the query.
        /// </summary>
        /// <param name="sql">The SQL.</param>
        /// <param name="buildOperation">The build operation.</param>
        /// <param name="parameters">The parameters.</param>
        R ExecuteQuery<R>(string sql, Func<IDataReader, R> buildOperation, params DatabaseQueryParameter[] parameters);

        /// <summary>
        /// Executes the scalar.
        /// </summary>
        /// <param name="sql">The SQL.</param>
        /// <param name="parameters">The parameters.</param>
        object ExecuteScalar(string sql, params DatabaseQueryParameter[] parameters);

        /// <summary>
        /// Execute a multiple insert command
        /// </summary>
        /// <param name="command">The command.</param>
        void ExecuteBatch(SQLCommand command);

        /// <summary>
        /// Executes the batch.
        /// </summary>
        /// <param name="command">The command.</param>
        /// <param name="buildOperation">The build operation.</param>
        /// <param name="timeOut">The time out.</param>
        T ExecuteBatch<T>(SQLCommand command, Func<IDataReader, T> buildOperation, int timeOut = 60);

        /// <summary>
        /// Execute a SQL query to return a DataTable with the table schema
        /// </summary>
        /// <param name="tableName">Table name</param>
        /// <returns>DataTable with result of query</returns>
        DataTable GetTableSchema(string tableName);

        /// <summary>
        /// Gets the table schema.
        /// </summary>
        /// <param name="tableName">Name of the table.</param>
        /// <param name="selectClause">The select clause.</param>
        DataTable GetTableSchema(string tableName, string selectClause);

        /// <summary>
        /// Executes the SQL sentence.
        /// </summary>
        /// <param name="sentence">The sentence.</param>
        /// <param name="parameters">The parameters.</param>
        void ExecuteSqlSentence(string sentence, params DatabaseQueryParameter[] parameters);
    }
}
