/*
 * Runs SQL against the database named by the configured connection string, opening a new
 * ReliableSqlConnection for each call and disposing it before the call returns. One RetryPolicy
 * driven by AzureSqlErrorDetectionStrategy is shared by every connection, for both connecting and
 * running commands, so failures that strategy classes as transient are retried. The query methods
 * give the open reader to a caller-supplied delegate inside the using block, so the delegate must
 * read everything before it returns. One shared helper turns DatabaseQueryParameter values into
 * SqlParameter objects.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using Prirenor.Cloud.Catalog.Common.Configuration.Interface;
using Prirenor.Cloud.Catalog.Common.Exceptions;
using Prirenor.Cloud.Catalog.Common.Persistence;
using Prirenor.Cloud.Catalog.Server.Common.ErrorDetectionStrategy;
using Microsoft.Practices.EnterpriseLibrary.TransientFaultHandling;

namespace Prirenor.Cloud.Catalog.Server.Store.Sql
{
    public class SQLAdapter : ISQLAdapter
    {
        private readonly ICatalogConfiguration _configuration;
        /// <summary>
        /// Built once per adapter and passed to every connection as both its connection policy and
        /// its command policy.
        /// </summary>
        private readonly RetryPolicy _sqlRetryPolicy;

        public SQLAdapter(ICatalogConfiguration configuration)
        {
            _configuration = configuration;
            _sqlRetryPolicy = new RetryPolicy<AzureSqlErrorDetectionStrategy>(AzureSqlErrorDetectionStrategy.RetryStrategy);
        }

        /// <summary>
        /// The delegate gets the open reader and must finish reading it before returning, because
        /// the connection is disposed right after.
        /// </summary>
        public R ExecuteQuery<R>(string sql, Func<IDataReader, R> buildOperation, params DatabaseQueryParameter[] parameters)
        {
            return executeDataReaderQuery(sql, buildOperation, parameters);
        }

        /// <summary>
        /// Returns the first column of the first row, null when the query yields no rows, and
        /// DBNull.Value when that cell holds SQL NULL.
        /// </summary>
        public object ExecuteScalar(string sql, params DatabaseQueryParameter[] parameters)
        {
            object value;
            using (var connection = GetConnection())
            {
                connection.Open();
                value = executeScalarCommand(sql, connection, parameters);
            }
            return value;
        }

        public void ExecuteSqlSentence(string sentence, params DatabaseQueryParameter[] parameters)
        {
            using (ReliableSqlConnection connection = GetConnection())
            {
                connection.Open();
                SqlCommand cmd = connection.CreateCommand();
                cmd.CommandText = sentence;
                // Limited to 60 seconds, unlike the reader and scalar paths, which set no limit.
                cmd.CommandTimeout = 60;
                // The params array is null only when a caller passes null explicitly; this check
                // makes that mean no parameters.
                if (parameters != null)
                {
                    addParametersToCommand(cmd, parameters);
                }
                connection.ExecuteCommand(cmd);
            }
        }

        /// <summary>
        /// Uses the command's CommandType, so stored procedures run here as well as text; timeOut
        /// is in seconds and defaults to 60.
        /// </summary>
        public T ExecuteBatch<T>(SQLCommand command, Func<IDataReader, T> buildOperation, int timeOut = 60)
        {
                using (ReliableSqlConnection connection = GetConnection())
                {
                    connection.Open();
                    SqlCommand cmd = connection.CreateCommand();
                    cmd.CommandText = command.Text;
                    cmd.CommandType = command.Type;
                    cmd.CommandTimeout = timeOut;
                if (command.Parameters != null)
                    {
                        addParametersToCommand(cmd, command.Parameters.ToArray());
                    }
                    IDataReader data;
                    {
                        data = connection.ExecuteCommand<IDataReader>(cmd);
                    }
                // Runs while the connection is still open, so buildOperation has to read all it
                // needs before returning.
                return buildOperation(data);
            }
        }

        /// <summary>
        /// Runs without a timeout, so a long batch is never cut off by the client. As in the generic
        /// overload, a command without a parameter list adds none.
        /// </summary>
        public void ExecuteBatch(SQLCommand command)
        {
                // Unlike the generic overload, nothing is read back, and the command is disposed
                // right after it runs.
                using (ReliableSqlConnection connection = GetConnection())
                {
                    connection.Open();
                    using (IDbCommand cmd = connection.CreateCommand())
                    {
                        cmd.CommandText = command.Text;
                        cmd.CommandType = command.Type;
                        if (command.Parameters != null)
                            addParametersToCommand(cmd, command.Parameters.ToArray());
                        cmd.CommandTimeout = 0; // No timeout
                        connection.ExecuteCommand(cmd);
                    }
                }
        }

        public DataTable GetTableSchema(string tableName)
        {
            var tableSchema = new DataTable();
            using (var connection = GetConnection())
            {
                connection.Open();
                // With FMTONLY ON the server returns only column metadata and no rows, so Load
                // builds an empty table with that table's columns. The name is put into the SQL
                // text exactly as given.
                SqlCommand cmd = new SqlCommand(
                    "SET FMTONLY ON; SELECT * FROM " + tableName + "; SET FMTONLY OFF;", connection.Current);
                IDataReader dr = connection.ExecuteCommand<IDataReader>(cmd);
                tableSchema.Load(dr);
                // Allows rows to be added to this table with deleted left null, even where the
                // database column does not accept nulls.
                if (tableSchema.Columns.Contains("deleted"))
                {
                    tableSchema.Columns["deleted"].AllowDBNull = true;
                }
                connection.Dispose();
            }

            return tableSchema;
        }

        public DataTable GetTableSchema(string tableName, string selectClause)
        {
            var tableSchema = new DataTable();
            using (var connection = GetConnection())
            {
                connection.Open();
                // Uses the same metadata-only query, limited to the columns in selectClause and
                // without the deleted adjustment.
                SqlCommand cmd = new SqlCommand(
                    "SET FMTONLY ON; SELECT " + selectClause + " FROM " + tableName + "; SET FMTONLY OFF;", connection.Current);
                IDataReader dr = connection.ExecuteCommand<IDataReader>(cmd);
                tableSchema.Load(dr);
                connection.Dispose();
            }
            return tableSchema;
        }

        private R executeDataReaderQuery<R>(string sqlQuery, Func<IDataReader, R> buildOperation, params DatabaseQueryParameter[] parameters)
        {
            R value;
            using (ReliableSqlConnection connection = GetConnection())
            {
                connection.Open();
                IDataReader data = executeReaderCommand(sqlQuery, connection, parameters);
                value = buildOperation(data);
            }
            return value;
        }

        private IDataReader executeReaderCommand(string sqlQuery, ReliableSqlConnection dbConnection, params DatabaseQueryParameter[] parameters)
        {
            IDataReader value;
            using (SqlCommand command = dbConnection.CreateCommand())
            {
                // Zero means no client timeout, so a long read is never cut off here.
                command.CommandTimeout = 0;
                command.CommandType = CommandType.Text;
                command.CommandText = sqlQuery;
                // There is no null check here, unlike ExecuteSqlSentence, so callers must pass an
                // array, empty when there are no parameters.
                addParametersToCommand(command, parameters);
                value = dbConnection.ExecuteCommand<IDataReader>(command);
            }
            return value;
        }

        private static void addParametersToCommand(IDbCommand cmd, params DatabaseQueryParameter[] parameters)
        {
            foreach (var parameter in parameters)
            {
                var param = new SqlParameter(parameter.Name, parameter.Type) { Value = parameter.Value };
                // TypeName is set only when non-empty; SQL Server uses it to name the table type
                // of a structured parameter.
                if (!string.IsNullOrEmpty(parameter.TypeName))
                {
                    param.TypeName = parameter.TypeName;
                }
                cmd.Parameters.Add(param);
            }
        }

        private object executeScalarCommand(string sqlQuery, ReliableSqlConnection dbConnection, params DatabaseQueryParameter[] parameters)
        {
            using (SqlCommand command = dbConnection.CreateCommand())
            {
                command.CommandTimeout = 0;
                command.CommandType = CommandType.Text;
                command.CommandText = sqlQuery;
                addParametersToCommand(command, parameters);
                // Read through a data reader rather than a scalar call; the loop returns on the
                // first row, so it runs at most once.
                var result = dbConnection.ExecuteCommand<IDataReader>(command);
                while (result.Read())
                {
                    return result.GetValue(0);
                }
                return null;
            }
        }

        private ReliableSqlConnection GetConnection()
        {
            // Asks the configuration for the connection string on every call, so each operation
            // builds its own connection.
            return new ReliableSqlConnection(_configuration.GetConnectionString(), _sqlRetryPolicy, _sqlRetryPolicy);
        }
    }
}
