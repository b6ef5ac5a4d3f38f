/*
 * Returns the fact script builder for a provider and creates a new one per call. For SQL Server it
 * first queries INFORMATION_SCHEMA for the type of workitem.idworkitem and passes a bigint flag to
 * the builder. Oracle gets its builder without any database round trip.
 */
using System;
using Prirenor.DA.Defs;
using Prirenor.Injection.Attributes;
using Prirenor.MD.Persistence;

namespace Prirenor.Metadata.Adapter.AdapterPostDeployment.EntityTables.Factories
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    internal class FactScriptFactory : IFactScriptFactory
    {
        private IDataProviderFactory _dataProviderFactory;

        public FactScriptFactory(IDataProviderFactory dataProviderFactory)
        {
            _dataProviderFactory = dataProviderFactory;
        }

        public IFactScript GetScript(EProviderType providerType)
        {
            switch (providerType)
            {
                case EProviderType.SqlServer:
                    return new SqlServer.FactScript(IsBigIntDataBase());
                case EProviderType.Oracle:
                    return new Oracle.FactScript();
            }

            return null;
        }

        private bool IsBigIntDataBase()
        {
            // Upper-casing first means bigint and BIGINT both give true, while any other type,
            // such as int, gives false.
            var sql = "SELECT DATA_TYPE FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_NAME = 'workitem' AND COLUMN_NAME = 'idworkitem'";
            return _dataProviderFactory.GetDataProvider().RunQueryScalar(sql).ToString().ToUpper().Equals("BIGINT");
        }
    }
}
