/*
 * Turns a ConfigurationSet into a data provider. It fills a fixed connection-string template,
 * picks the provider type from DatabaseType, wraps both in a CConfiguration and passes that to the
 * data service factory. The class has no fields, so one shared instance carries no state from one
 * call to the next.
 */
using Prirenor.DA.Defs;
using Prirenor.Injection.Attributes;
using System;

namespace Prirenor.DataStore.ExtendData
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    internal class ConfigurationService : IConfigurationService
    {
        private string GetConfigurationScript(ConfigurationSet configurationSet)
        {
            // Data Source joins DataSource and Instance with a backslash. For example, DataSource
            // "db01" and Instance "SQL1" give "Data Source=db01\SQL1". Every value is inserted
            // verbatim.
            return "User ID={USER};Password={PASSWORD};Data Source={DATA_SOURCE};Initial Catalog={CATALOG};".Replace("{USER}", configurationSet.User)
                    .Replace("{PASSWORD}", configurationSet.Password)
                .Replace("{DATA_SOURCE}", configurationSet.DataSource + "\\" + configurationSet.Instance)
                .Replace("{CATALOG}", configurationSet.InitialCatalog);
        }

        private EProviderType GetProviderType(ConfigurationSet configurationSet)
        {
            // Only "SQLSERVER", in any letter case, selects the SQL client, and every other value
            // falls through to Oracle. A null DatabaseType throws NullReferenceException here.
            if (configurationSet.DatabaseType.
                Equals("SQLSERVER",
                StringComparison.
                InvariantCultureIgnoreCase))
            {
                return EProviderType.MSSqlClient;
            }

            return EProviderType.Oracle;
        }

        private DA.CConfiguration BuildConfiguration(ConfigurationSet configurationSet)
        {
            var configurationScript = GetConfigurationScript(configurationSet);
            return new DA.CConfiguration(GetProviderType(configurationSet), configurationScript);
        }

        public DA.IDataProvider BuildProvider(ConfigurationSet configurationSet)
        {
            var configuration = BuildConfiguration(configurationSet);
            return DA.CDataServiceFactory.getDatabaseFactory().createDataProvider(configuration);
        }
    }
}
