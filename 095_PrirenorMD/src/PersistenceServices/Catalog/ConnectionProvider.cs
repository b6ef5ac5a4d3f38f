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
    /// The catalog's database (026's CatalogQL client and settings) through 068's data provider of the
    /// application's database configuration. A transaction keeps its data provider until it is
    /// committed or rolled back, so the statements run between are part of it.
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    internal class ConnectionProvider : IConnectionProvider
    {
        private readonly IDataProviderFactory _dataProviderFactory;
        private IDataProvider _transaction;

        public ConnectionProvider(IDataProviderFactory dataProviderFactory)
        {
            _dataProviderFactory = dataProviderFactory;
        }

        public string GetConnectionString()
        {
            return _dataProviderFactory.GetConfiguration().ConnectionString;
        }

        public bool IsOracleDb()
        {
            return _dataProviderFactory.GetConfiguration().ProviderType == EProviderType.Oracle;
        }

        public void RunQuery(string query)
        {
            DataProvider().RunQuery(query);
        }

        public void RunQuery(string query, int timeOut)
        {
            var dataProvider = DataProvider();
            dataProvider.CommandTimeout = timeOut;
            dataProvider.RunQuery(query);
        }

        public void RunProc(string procName, List<IDataParameter> parameters)
        {
            var dataProvider = DataProvider();
            foreach (var parameter in parameters)
            {
                dataProvider.AddParameter(parameter.ParameterName, parameter.Value);
            }
            dataProvider.RunProc(procName);
        }

        public void BeginTransaction()
        {
            var dataProvider = _dataProviderFactory.GetDataProvider();
            dataProvider.BeginTransaction();
            _transaction = dataProvider;
        }

        public void Commit()
        {
            var dataProvider = _transaction;
            _transaction = null;
            dataProvider?.Commit();
        }

        public void RollBack()
        {
            var dataProvider = _transaction;
            _transaction = null;
            dataProvider?.Rollback();
        }

        public void BulkCopy(DataTable originTable, string targetTable, bool deleteExistentData = false)
        {
            DataProvider().BulkCopy(originTable, targetTable, deleteExistentData);
        }

        public bool IsInTransaction()
        {
            return _transaction != null;
        }

        public T RunScalar<T>(string query)
        {
            return (T)System.Convert.ChangeType(DataProvider().RunQueryScalar(query), typeof(T));
        }

        private IDataProvider DataProvider()
        {
            return _transaction ?? _dataProviderFactory.GetDataProvider();
        }
    }
}
