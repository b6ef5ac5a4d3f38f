/*
 * Runs SQL against an Oracle database, opening a new connection from the configured connection
 * string for each call and disposing it when the call ends. Reader-based methods pass the open
 * data reader to a caller-supplied callback, so all reading must finish inside that callback,
 * before the connection is disposed. Every method copies its OracleQueryParameter values into
 * provider parameters through one shared helper. The configuration is the only state kept between
 * calls.
 */
using System;
using System.Linq;
using System.Data;
using Oracle.DataAccess.Client;
using Prirenor.Cloud.Catalog.Common.Configuration.Interface;

namespace Prirenor.Cloud.Catalog.Server.Store.Oracle
{
    public class OracleAdapter : IOracleAdapter
    {
        /// <summary>
        /// Read only in GetConnection, which asks it for the connection string again on every call.
        /// </summary>
        readonly ICatalogConfiguration _configuration;

        public OracleAdapter(ICatalogConfiguration configuration)
        {
            _configuration = configuration;
        }

        /// <summary>
        /// Nothing is returned, so results reach the caller only through what buildOperation does
        /// with catalogObjects.
        /// </summary>
        public void ExecuteQuery<R>(string sql, Action<System.Data.IDataReader, R> buildOperation, R catalogObjects, params OracleQueryParameter[] parameters)
        {
            executeDataReaderQuery(sql, buildOperation, catalogObjects, parameters);
        }

        public object ExecuteScalar(string sql, params OracleQueryParameter[] parameters)
        {
            using (OracleConnection connection = GetConnection())
            {
                connection.Open();
                return executeScalarCommand(sql, connection, parameters);
            }
        }

        public void ExecuteSqlSentence(string sentence, params OracleQueryParameter[] parameters)
        {
            using (OracleConnection connection = GetConnection())
            {
                connection.Open();                
                var command = connection.CreateCommand();
                command.CommandText = sentence;
                // A 60-second limit, unlike the zero (no limit) used by the reader, scalar and
                // non-generic batch paths.
                command.CommandTimeout = 60;
                // A null parameter array is skipped here, so the sentence runs with no parameters.
                if (parameters != null) addParametersToCommand(command, parameters);
                command.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// The command's Text, Type and Parameters are copied onto a provider command. Whatever
        /// buildOperation returns is passed back, but it runs while the connection is open, so a T
        /// that still needs the reader cannot be read after this returns.
        /// </summary>
        public T ExecuteBatch<T>(OracleCommand command, Func<System.Data.IDataReader, T> buildOperation)
        {
            using (OracleConnection connection = GetConnection())
            {
                connection.Open();
                var sqlCommand = connection.CreateCommand();
                sqlCommand.CommandText = command.Text;
                sqlCommand.CommandType = command.Type;
                sqlCommand.CommandTimeout = 60;
                if (command.Parameters != null)
                    addParametersToCommand(sqlCommand, command.Parameters.ToArray());

                var dataReader = sqlCommand.ExecuteReader();
                return buildOperation(dataReader);                
            }
        }

        public void ExecuteBatch(OracleCommand command)
        {
            using (OracleConnection connection = GetConnection())
            {
                connection.Open();                
                using (var sqlCommand = connection.CreateCommand())
                {
                    sqlCommand.CommandText = command.Text;
                    sqlCommand.CommandType = command.Type;
                    // As in the generic overload, a command without a parameter list adds none.
                    if (command.Parameters != null)
                        addParametersToCommand(sqlCommand, command.Parameters.ToArray());
                    // Zero lets the batch run with no time limit.
                    sqlCommand.CommandTimeout = 0;
                    sqlCommand.ExecuteNonQuery();
                }
            }
        }

        private void executeDataReaderQuery<R>(string sqlQuery, Action<System.Data.IDataReader, R> buildOperation, R catalogObjects, params OracleQueryParameter[] parameters)
        {
            using (OracleConnection dbConnection = GetConnection())
            {

                dbConnection.Open();
                var dataReader = executeReaderCommand(sqlQuery, dbConnection, parameters);
                // The callback runs inside the using block, so the connection is still open while
                // it reads; once it returns, the connection is disposed.
                buildOperation(dataReader, catalogObjects);
            }
        }

        private IDataReader executeReaderCommand(string sqlQuery, OracleConnection dbConnection, params OracleQueryParameter[] parameters)
        {
            using (var dbCommand = dbConnection.CreateCommand())
            {
                dbCommand.CommandTimeout = 0;
                dbCommand.CommandType = CommandType.Text;
                dbCommand.CommandText = sqlQuery;
                addParametersToCommand(dbCommand, parameters);
                // The reader goes back to executeDataReaderQuery, whose connection stays open
                // until its build callback returns.
                return dbCommand.ExecuteReader();
            }
        }

        private static void addParametersToCommand(IDbCommand cmd, params OracleQueryParameter[] parameters)
        {
            foreach (OracleQueryParameter param in parameters)
            {
                var oracleParameter = new OracleParameter(param.Name, param.Type) { Value = param.Value, UdtTypeName = param.UdtTypeName};
                // default(ParameterDirection) is 0, which is not a named member (Input is 1), so
                // an unset Direction keeps OracleParameter's own default, while for example Output
                // (2) is applied.
                if (param.Direction != default(ParameterDirection))
                {
                    oracleParameter.Direction = param.Direction;
                }
                cmd.Parameters.Add(oracleParameter);
            }
        }

        private object executeScalarCommand(string sqlQuery, OracleConnection dbConnection, params OracleQueryParameter[] parameters)
        {
            using (var dbCommand = dbConnection.CreateCommand())
            {
                dbCommand.CommandTimeout = 0;
                dbCommand.CommandType = CommandType.Text;
                dbCommand.CommandText = sqlQuery;
                addParametersToCommand(dbCommand, parameters);
                return dbCommand.ExecuteScalar();
            }
        }

        private OracleConnection GetConnection()
        {
            // Returns a new, unopened connection; each caller opens it and disposes it through its
            // own using block.
            return new OracleConnection(_configuration.GetConnectionString());
        }
    }
}
