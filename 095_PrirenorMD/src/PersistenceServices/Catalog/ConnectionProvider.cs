using System;
using System.Collections.Generic;
using System.Data;
using Prirenor.Catalog.Interfaces;
using Prirenor.DA;
using Prirenor.DA.Defs;
using Prirenor.Injection.Attributes;
using Prirenor.MD.Persistence;

namespace Prirenor.MD.PersistenceServices.Catalog
{
    /// <summary>
    /// The application's database as the catalog QL client (026) sees it: its connection string and
    /// kind for the catalog settings, and the transaction a change set and its PreChangeset handlers
    /// share. One data provider is kept for the instance's calls, as SystemMetadataPersister keeps its
    /// own, so BeginTransaction, the statements and Commit/RollBack run on one connection.
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Transient)]
    internal class ConnectionProvider : IConnectionProvider
    {
        private readonly IDataProviderFactory _dataProviderFactory;
        private IDataProvider _dataProvider;

        private IDataProvider DataProvider =>
            _dataProvider ?? (_dataProvider = _dataProviderFactory.GetDataProvider());

        public ConnectionProvider(IDataProviderFactory dataProviderFactory)
        {
            _dataProviderFactory = dataProviderFactory;
        }

        public string GetConnectionString()
        {
            return DataProvider.ConnectionString;
        }

        public bool IsOracleDb()
        {
            return DataProvider.ProviderType == EProviderType.Oracle;
        }

        public void RunQuery(string query)
        {
            DataProvider.RunQuery(query);
        }

        /// <summary>
        /// The timeout (seconds) holds for this statement only.
        /// </summary>
        public void RunQuery(string query, int timeOut)
        {
            var previous = DataProvider.CommandTimeout;
            DataProvider.CommandTimeout = timeOut;
            try
            {
                DataProvider.RunQuery(query);
            }
            finally
            {
                DataProvider.CommandTimeout = previous;
            }
        }

        public void RunProc(string procName, List<IDataParameter> parameters)
        {
            foreach (var parameter in parameters ?? new List<IDataParameter>())
            {
                DataProvider.AddParameter(parameter.ParameterName, parameter.Value);
            }
            DataProvider.RunProc(procName);
        }

        public void BeginTransaction()
        {
            DataProvider.BeginTransaction();
        }

        public void Commit()
        {
            DataProvider.Commit();
        }

        public void RollBack()
        {
            DataProvider.Rollback(true);
        }

        public void BulkCopy(DataTable originTable, string targetTable, bool deleteExistentData = false)
        {
            DataProvider.BulkCopy(originTable, targetTable, deleteExistentData);
        }

        public bool IsInTransaction()
        {
            return DataProvider.InTransaction;
        }

        /// <summary>
        /// The first column of the first row, converted to T (default when there is none).
        /// </summary>
        public T RunScalar<T>(string query)
        {
            var value = DataProvider.RunQueryScalar(query);
            return value == null || value == DBNull.Value ? default(T) : (T)Convert.ChangeType(value, typeof(T));
        }
    }
}
