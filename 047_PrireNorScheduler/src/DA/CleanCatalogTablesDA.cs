/*
 * Runs the catalog-cleaning stored procedure against the default-configured database and turns a
 * provider failure into a scheduler exception numbered as a catalog error.
 */
using System.Configuration.Provider;
using Prirenor.DA;

namespace PrireNor.Scheduler.DA {
    public static class CleanCatalogTablesDA {
        public static void CleanTables() {
            using (var provider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration)) {
                try {
                    // Oracle calls pass the extra arguments "TABLE" and "refCursor", while other
                    // providers get only the procedure name; the provider is disposed by the using
                    // block even when the exception is rethrown.
                    if (provider.ProviderType == Prirenor.DA.Defs.EProviderType.Oracle) {
                        provider.RunProc("spBA_SQL_CleanCatalog", "TABLE", "refCursor");
                    } else {
                        provider.RunProc("spBA_SQL_CleanCatalog");
                    }
                } catch (ProviderException e) {
                    throw new CSchedulerException(Defs.BaseApplicationException.ENumberError.eCatalog, e.Message, e);
                }
            }
        }
    }
}
