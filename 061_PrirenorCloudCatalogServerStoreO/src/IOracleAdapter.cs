namespace Prirenor.Cloud.Catalog.Server.Store.Oracle
{
    using System.Data;

    /// <summary>
    /// Exposes a series of operation implemented in <see cref="OracleAdapter"/> in order to keep low level implementation isolated.
    /// </summary>
    public interface IOracleAdapter
    {
        /// <summary>
        /// Queries the specified database using the specified sql query and operations to build result.
        /// </summary>
        /// <typeparam name="R">The type of the returned object.</typeparam>
        /// <param name="sql">The sql query.</param>
        /// <param name="buildOperation">The operations to build object.</param>
        /// <param name="catalogObjects">The object to use for operations.</param>
        /// <param name="parameters">The parameters to used in sql query.</param>
        void ExecuteQuery<R>(string sql, System.Action<IDataReader, R> buildOperation, R catalogObjects, params OracleQueryParameter[] parameters);

        /// <summary>
        /// Executes a query that returns a unique scalar value.
        /// </summary>
        /// <param name="sql">The sql statement.</param>
        /// <param name="parameters">The parameters to used in sql query.</param>
        /// <returns>The generated value.</returns>
        object ExecuteScalar(string sql, params OracleQueryParameter[] parameters);

        /// <summary>
        /// Executes the statements contained in the <see cref="OracleCommand"/>.
        /// </summary>
        /// <param name="command">The parameterized command to execute.</param>
        void ExecuteBatch(OracleCommand command);

        /// <summary>
        /// Executes the statements contained in the <see cref="OracleCommand"/>.
        /// </summary>
        /// <param name="command">The parameterized command to execute.</param>
        /// <param name="buildOperation">The operations to build object.</param>
        T ExecuteBatch<T>(OracleCommand command, System.Func<IDataReader, T> buildOperation);

        /// <summary>
        /// Executes a ssql sentence.
        /// </summary>
        /// <param name="sentence">The Sql sentence.</param>
        /// <param name="parameters">The parameters.</param>
        void ExecuteSqlSentence(string sentence, params OracleQueryParameter[] parameters);
    }
}
