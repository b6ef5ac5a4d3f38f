/*
 * Builds the catalog persister for the configured database provider: SQL Server gets one
 * constructed directly, while any other provider gets an Oracle persister created by reflection
 * from an assembly loaded at run time, with several load locations tried in turn.
 */
using System;
using System.Reflection;

using Prirenor.Cloud.Catalog.Common;
using Prirenor.Cloud.Catalog.Common.Configuration;
using Prirenor.Cloud.Catalog.Common.Configuration.Interface;
using Prirenor.Cloud.Catalog.Server.Common;
using Prirenor.Cloud.Catalog.Server.Store.Sql;

namespace Prirenor.Cloud.Catalog.Server
{
    /// <summary>
    /// Creates catalog persister instances depending on the configuration.
    /// </summary>
    public class CatalogPersisterFactory
    {
        /// <summary>
        /// Builds the catalog <see cref="ICatalogPersister"/> according to current configuration.
        /// </summary>
        public static ICatalogPersister BuildCatalogPersister(ICatalogConfiguration configuration, CatalogObjectBuilder objectBuilder)
        {
            // Any provider other than SqlServer falls through to the Oracle branch.
            if (configuration.Provider == DatabaseProvider.SqlServer)
            {
                return new SqlServerCatalogPersister(configuration, objectBuilder);
            }
            else
            {
                Type persisterType = LoadAssembly().GetType("Prirenor.Cloud.Catalog.Server.Store.Oracle.OracleCatalogPersister");
                // The argument array selects a constructor taking the configuration and object
                // builder.
                return (ICatalogPersister)Activator.CreateInstance(persisterType, new object[] { configuration, objectBuilder });
            }
        }

        /// <summary>
        /// Loads the assembly that will return the corresponding instance (SQL Server, Oracle, etc.) for the 
        /// catalog model.
        /// </summary>
        /// <returns>The assembly</returns>
        private static Assembly LoadAssembly()
        {
            // Each fallback runs only when the previous attempt throws: by name, then by relative
            // path, then from the base directory's bin folder, then from the base directory
            // itself.
            try
            {
                return Assembly.Load("Prirenor.Cloud.Catalog.Server.Store.Oracle.dll");
            }
            catch
            {
                // A relative LoadFrom path resolves against the process's current directory.
                try
                {
                    return Assembly.LoadFrom("Prirenor.Cloud.Catalog.Server.Store.Oracle.dll");
                }
                catch
                {
                    try
                    {
                        return Assembly.LoadFrom(AppDomain.CurrentDomain.BaseDirectory + "bin\\Prirenor.Cloud.Catalog.Server.Store.Oracle.dll");
                    }
                    catch
                    {
                        // This last attempt is not caught, so its failure reaches the caller.
                        return Assembly.LoadFrom(AppDomain.CurrentDomain.BaseDirectory + "Prirenor.Cloud.Catalog.Server.Store.Oracle.dll");
                    }
                }
            }
        }
    }
}
