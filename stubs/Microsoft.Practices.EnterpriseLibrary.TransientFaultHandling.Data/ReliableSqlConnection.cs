// Stand-in for ReliableSqlConnection of Enterprise Library 6's Transient Fault Handling block (not
// served by NuGet): a SqlConnection whose opening and commands run under retry policies.
using System;
using System.Data;
using System.Data.SqlClient;

namespace Microsoft.Practices.EnterpriseLibrary.TransientFaultHandling
{
    public sealed class ReliableSqlConnection : IDisposable
    {
        private readonly SqlConnection underlyingConnection;

        public ReliableSqlConnection(string connectionString, RetryPolicy connectionRetryPolicy, RetryPolicy commandRetryPolicy)
        {
            underlyingConnection = new SqlConnection(connectionString);
            ConnectionRetryPolicy = connectionRetryPolicy;
            CommandRetryPolicy = commandRetryPolicy;
        }

        public SqlConnection Current { get { return underlyingConnection; } }

        public RetryPolicy ConnectionRetryPolicy { get; private set; }

        public RetryPolicy CommandRetryPolicy { get; private set; }

        public void Open()
        {
            ConnectionRetryPolicy.ExecuteAction(() =>
            {
                if (underlyingConnection.State != ConnectionState.Open)
                    underlyingConnection.Open();
            });
        }

        public SqlCommand CreateCommand()
        {
            return underlyingConnection.CreateCommand();
        }

        /// <summary>
        /// Runs the command as a non-query and returns the number of rows affected.
        /// </summary>
        public int ExecuteCommand(IDbCommand command)
        {
            return ExecuteCommand<int>(command);
        }

        /// <summary>
        /// Runs the command under the command retry policy, reopening the connection before a retry
        /// when needed. An IDataReader result gives the command's reader; int gives the rows
        /// affected; any other type gives the scalar result converted to it.
        /// </summary>
        public T ExecuteCommand<T>(IDbCommand command)
        {
            if (command == null) throw new ArgumentNullException("command");
            return CommandRetryPolicy.ExecuteAction(() =>
            {
                if (command.Connection == null) command.Connection = underlyingConnection;
                if (command.Connection.State != ConnectionState.Open)
                    ConnectionRetryPolicy.ExecuteAction(() => command.Connection.Open());

                if (typeof(T) == typeof(IDataReader) || typeof(T) == typeof(SqlDataReader))
                    return (T)(object)command.ExecuteReader();
                if (typeof(T) == typeof(int))
                    return (T)(object)command.ExecuteNonQuery();
                var result = command.ExecuteScalar();
                if (result == null || result is DBNull) return default(T);
                return result is T ? (T)result : (T)Convert.ChangeType(result, typeof(T));
            });
        }

        public void Close()
        {
            underlyingConnection.Close();
        }

        public void Dispose()
        {
            underlyingConnection.Dispose();
        }
    }
}
