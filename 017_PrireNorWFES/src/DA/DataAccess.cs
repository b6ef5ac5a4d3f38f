using System;
using System.Collections.Generic;
using System.Data;
using Prirenor.DA;
using Prirenor.DA.Defs;
using Prirenor.DA.Exceptions;
using PrireNor.Defs;
using PrireNor.WFES.ExceptionManagement.DA;

namespace PrireNor.WFES.DA
{
	/// <summary>
	/// Process-wide singleton; the private constructor means every caller shares this one instance,
	/// which holds no state of its own.
	/// </summary>
	public class DataAccess : IDataAccess
	{
		internal static DataAccess instance = new DataAccess();

		private DataAccess()
		{
		}

		public static DataAccess Instance()
		{
			return instance;
		}

		/// <summary>
		/// Gets a scalar value from a query
		/// </summary>
		/// <param name="sql">Sql Statement</param>
		/// <returns>Scalar value</returns>
		public object getFromDbAsScalar(string sql)
		{
            // Passes a no-op configurator so the query runs with the provider exactly as the
            // factory created it.
            return getFromDbAsScalar(sql, dp => {});
        }

		/// <summary>
		/// Gets a scalar value from a query
		/// </summary>
		/// <param name="sql">Sql Statement</param>
		/// <param name="configurator">Configures the data provider before the query runs</param>
		/// <returns>Scalar value</returns>
		public object getFromDbAsScalar(string sql, Action<IDataProvider> configurator)
		{
			return RunCustomQuery((dProvider) =>
			{
				// The configurator runs before the query so provider settings or parameters it
				// adds apply to this query.
				configurator(dProvider);
                return dProvider.RunQueryScalar(sql);
            });
		}

		public DataTable getFromDBAsDataTable(string sql, string tableName, List<IParameter> parameters = null)
		{
            return getFromDBAsDataTable(sql, tableName, dp => {}, parameters);
        }

		public DataTable getFromDBAsDataTable(string sql, string tableName, Action<IDataProvider> configurator, List<IParameter> parameters = null)
		{
			return RunCustomQuery((dProvider) =>
			{
				configurator(dProvider);
				
				// A null parameter list is allowed and simply adds nothing.
				if (parameters != null)
				{
					foreach (var parameter in parameters)
					{
						dProvider.AddParameter(parameter);
					}
				}
				// Returns only the table registered under tableName; other tables in the DataSet
				// are dropped.
				return dProvider.RunQuery(sql, tableName).Tables[tableName];
			});
		}

		/// <summary>
		/// Execute a query that doesn't return any value
		/// </summary>
		/// <param name="sql">Sql Statement</param>
		/// <param name="configurator">Configures the data provider before the query runs</param>
		public void executeStatement(string sql , Action<IDataProvider> configurator)
		{
			RunCustomQuery<object>((dProvider) =>
			{
				configurator(dProvider);
				dProvider.RunQuery(sql);
				// The null result is discarded; it exists only to satisfy the generic return type.
				return null;
			});
		}


		public T RunCustomQuery<T>(Func<IDataProvider, T> custom)
		{
			return runSql(CustomQuery<T>((custom)));
		}

		private Func<IDataProvider, T> CustomQuery<T>(Func<IDataProvider, T> custom)
		{
			return (dProvider) => custom(dProvider);
		}

		/// <summary>
		/// Each call gets a fresh provider that is disposed when the runner returns, so results
		/// must be fully read inside the runner.
		/// </summary>
		private T runSql<T>(Func<IDataProvider, T> queryRunner)
		{
			try
			{
				using (var dataProvider = CDataServiceFactory
					.getDatabaseFactory()
					.createDataProvider(CConfiguration.DefaultConfiguration))
				{
					return queryRunner(dataProvider);
				}
			}
			catch (ProviderException ex)
			{
				// Only ProviderException is wrapped as a fatal DataAccessException; any other
				// exception passes through unchanged.
				throw new DataAccessException(BaseApplicationException.ENumberError.FatalSystemErr, ex.Message, ex);
			}
		}
	}
}
