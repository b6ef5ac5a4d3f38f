/*
 * Chooses the table script builder for a provider. Only the SQL Server branch touches the
 * database: it reads the data type of workitem.idworkitem and tells the builder whether that type
 * is bigint. The query runs again on every SQL Server call, because nothing is cached.
 */
using System;
using Prirenor.DA.Defs;
using Prirenor.Injection.Attributes;
using Prirenor.MD.Persistence;

namespace Prirenor.Metadata.Adapter.AdapterPostDeployment.EntityTables.Factories
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    internal class EntityScriptFactory : IEntityScriptFactory
    {
        private IDataProviderFactory _dataProviderFactory;

        public EntityScriptFactory(IDataProviderFactory dataProviderFactory)
        {
            _dataProviderFactory = dataProviderFactory;
        }

        public IEntityScript GetScript(EProviderType providerType)
        {
            switch (providerType)
            {
                case EProviderType.SqlServer:
                    return new SqlServer.TableScript(IsBigIntDataBase());
                case EProviderType.Oracle:
                    return new Oracle.TableScript();
            }

            return null;
        }

        private bool IsBigIntDataBase()
        {
            // True only when DATA_TYPE, upper-cased, equals BIGINT, so an int column gives false.
            var sql = "SELECT DATA_TYPE FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_NAME = 'workitem' AND COLUMN_NAME = 'idworkitem'";
            return _dataProviderFactory.GetDataProvider().RunQueryScalar(sql).ToString().ToUpper().Equals("BIGINT");
        }
    }
}
