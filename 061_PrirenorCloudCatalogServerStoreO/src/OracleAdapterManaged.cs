/*
 * Runs SQL text and commands against Oracle through the managed ODP.NET client, turning the
 * catalog's own command and parameter types into provider objects. The executing methods each open
 * a fresh connection from the configured connection string, build a provider command, add
 * parameters through addParametersToCommand, execute, and dispose the connection on return. Reader
 * results go to a caller-supplied delegate inside the connection's using block, so the delegate
 * must finish with the reader before the call returns. After a reader query, output parameter
 * values are copied back into the caller's parameter array.
 */
using System;
using System.Linq;
using System.Data;
using Prirenor.Cloud.Catalog.Common.Configuration.Interface;

namespace Prirenor.Cloud.Catalog.Server.Store.Oracle
{
	public class OracleAdapterManaged : IOracleAdapter
	{
		// Fields
		//-------------------------------------------------------------------------
		/// <summary>
		/// The configuration
		/// </summary>
		private readonly ICatalogConfiguration _configuration;

		// Constructors
		//-------------------------------------------------------------------------
		/// <summary>
		/// Initializes a new instance of the <see cref="OracleAdapterManaged" /> class.
		/// </summary>
		/// <param name="configuration">The configuration.</param>
		public OracleAdapterManaged(ICatalogConfiguration configuration)
		{
			// Kept only to produce connection strings; GetConnectionString is called again for
			// every connection rather than cached here.
			_configuration = configuration;
		}

		// Methods
		//-------------------------------------------------------------------------

		/// <summary>
		/// executes the batch.
		/// </summary>
		/// <param name="command">The command.</param>
		public void ExecuteBatch(OracleCommand command)
		{
			using (global::Oracle.ManagedDataAccess.Client.OracleConnection dbConnection = GetConnection())
			{
				dbConnection.Open();
				using (global::Oracle.ManagedDataAccess.Client.OracleCommand oracleCommand = dbConnection.CreateCommand())
				{
					oracleCommand.CommandText = command.Text;
					oracleCommand.CommandType = command.Type;
					// Binds parameters to placeholders by name; without this ODP.NET binds them by
					// the order they were added.
					oracleCommand.BindByName = true;
					// As in the generic overload, a command without a parameter list adds none.
					if (command.Parameters != null)
						addParametersToCommand(oracleCommand, command.Parameters.ToArray());
					// A timeout of zero means no time limit, so a long batch is never cut off by
					// the client.
					oracleCommand.CommandTimeout = 0;
					oracleCommand.ExecuteNonQuery();


				}

			}
		}


		public T ExecuteBatch<T>(OracleCommand command, Func<IDataReader, T> buildOperation)
		{
			T returnValue;
			using (global::Oracle.ManagedDataAccess.Client.OracleConnection dbConnection = GetConnection())
			{

				dbConnection.Open();
				global::Oracle.ManagedDataAccess.Client.OracleCommand oracleCommand = dbConnection.CreateCommand();
				oracleCommand.CommandText = command.Text;
				oracleCommand.CommandType = command.Type;
				// This overload allows sixty seconds and leaves BindByName unset, so its
				// parameters bind by position in the order of the caller's list.
				oracleCommand.CommandTimeout = 60;
				if(command.Parameters!=null)
				{ 
					addParametersToCommand(oracleCommand, command.Parameters.ToArray());
				}
				global::Oracle.ManagedDataAccess.Client.OracleDataReader oracleResult = oracleCommand.ExecuteReader();
				// The reader is only valid while the connection is open, so buildOperation must
				// read everything it needs here; its result is returned after the connection is
				// disposed.
				returnValue = buildOperation(oracleResult);
			}

			return returnValue;
		}

		/// <summary>
		/// Execute a query returning the result
		/// </summary>
		/// <param name="sql"></param>
		/// <param name="buildOperation"></param>
		/// <param name="catalogObjects"></param>
		/// <param name="parameters"></param>
		public void ExecuteQuery<R>(string sql, Action<IDataReader, R> buildOperation, R catalogObjects, params OracleQueryParameter[] parameters)
		{
			// Nothing is returned; buildOperation writes its results into catalogObjects.
			executeDataReaderQuery(sql, buildOperation, catalogObjects, parameters);
		}

		/// <summary>
		/// Executes the scalar.
		/// </summary>
		/// <param name="sql">The SQL.</param>
		/// <param name="parameters">The parameters.</param>
		/// <returns></returns>
		public object ExecuteScalar(string sql, params OracleQueryParameter[] parameters)
		{
			object returnValue;

			using (global::Oracle.ManagedDataAccess.Client.OracleConnection dbConnection = GetConnection())
			{
				dbConnection.Open();
				returnValue = executeScalarCommand(sql, dbConnection, parameters);
			}

			return returnValue;
		}

		/// <summary>
		/// executes SQL sentence
		/// </summary>
		/// <param name="sentence">The sentence.</param>
		/// <param name="parameters">The parameters.</param>
		/// <exception cref="System.NotImplementedException"></exception>
		public void ExecuteSqlSentence(string sentence, params OracleQueryParameter[] parameters)
		{
			throw new NotImplementedException();
		}

		// Execute scalar command
		//-------------------------------------------------------------------------
		private object executeScalarCommand(string sqlQuery, global::Oracle.ManagedDataAccess.Client.OracleConnection dbConnection, params OracleQueryParameter[] parameters)
		{
			using (global::Oracle.ManagedDataAccess.Client.OracleCommand oracleCommand = dbConnection.CreateCommand())
			{
				// No time limit, and BindByName stays unset, so parameters bind by position.
				oracleCommand.CommandTimeout = 0;
				oracleCommand.CommandType = CommandType.Text;
				oracleCommand.CommandText = sqlQuery;

				addParametersToCommand(oracleCommand, parameters);

				return oracleCommand.ExecuteScalar();
			}
		}

		private void executeDataReaderQuery<R>(string sqlQuery, Action<IDataReader, R> buildOperation, R catalogObjects, params OracleQueryParameter[] parameters)
		{
			using (global::Oracle.ManagedDataAccess.Client.OracleConnection dbConnection = GetConnection())
			{
				dbConnection.Open();
				IDataReader resultSet = executeReaderCommand(sqlQuery, dbConnection, parameters);
				// catalogObjects is filled while the connection is still open, before the using
				// block closes it.
				buildOperation(resultSet, catalogObjects);
			}
		}


		private IDataReader executeReaderCommand(string sqlQuery, global::Oracle.ManagedDataAccess.Client.OracleConnection dbConnection, params OracleQueryParameter[] parameters)
		{
			IDataReader readerReturn;
			using (global::Oracle.ManagedDataAccess.Client.OracleCommand oracleCommand = dbConnection.CreateCommand())
			{
				oracleCommand.CommandTimeout = 0;
				oracleCommand.CommandType = CommandType.Text;
				oracleCommand.CommandText = sqlQuery;

				oracleCommand.BindByName = true;
				addParametersToCommand(oracleCommand, parameters);

				// Output values are copied only after ExecuteReader, because the provider fills
				// them during execution.
				readerReturn = oracleCommand.ExecuteReader();

				// Build out params.
				//--------------------------------------------------------------------
				BuildOutputParams(parameters, oracleCommand.Parameters);
			}
			return readerReturn;
		}

		// Private methods
		//-------------------------------------------------------------------------

		private static void addParametersToCommand(IDbCommand cmd, params OracleQueryParameter[] parameters)
		{
			// An empty array adds no parameters; a null array throws here.
			foreach (OracleQueryParameter p in parameters)
			{
				// Parameter
				var param = new global::Oracle.ManagedDataAccess.Client.OracleParameter(
								p.Name, (global::Oracle.ManagedDataAccess.Client.OracleDbType)Enum.Parse(typeof(global::Oracle.ManagedDataAccess.Client.OracleDbType), p.Type.ToString(), true))
							{ Value = p.Value, UdtTypeName = p.UdtTypeName };
				// Input is the provider's default direction, so only other directions need
				// setting.
				if (p.Direction != ParameterDirection.Input)
					param.Direction = p.Direction;

				cmd.Parameters.Add(param);
			}
		}

		private static void BuildOutputParams(OracleQueryParameter[] parameters,
			global::Oracle.ManagedDataAccess.Client.OracleParameterCollection oracleParameters)
		{
			foreach (global::Oracle.ManagedDataAccess.Client.OracleParameter parameter in oracleParameters)
			{
				// Only plain Output parameters are copied; RefCursor outputs are read through the
				// returned reader, and InputOutput or ReturnValue parameters are not copied back.
				if (parameter.Direction == ParameterDirection.Output && parameter.OracleDbType != global::Oracle.ManagedDataAccess.Client.OracleDbType.RefCursor)
				{
					// Each value goes to the first caller parameter with the same name.
					parameters.Where(x => x.Name == parameter.ParameterName).FirstOrDefault().Value = parameter.Value;
				}
			}
		}

		/// <summary>
		/// Gets the connection.
		/// </summary>
		/// <returns></returns>
		private global::Oracle.ManagedDataAccess.Client.OracleConnection GetConnection()
		{
			// A new, unopened connection per call; callers open it and dispose it with their using
			// blocks.
			return new global::Oracle.ManagedDataAccess.Client.OracleConnection( _configuration.GetConnectionString() );
			
		}

	}
}
