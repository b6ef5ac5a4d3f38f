/*
 * Configures the catalog engine for the current environment and validates its indexes and tags on
 * a background task. The work starts at most once for this static class, and every caller gets the
 * same task.
 */
using Prirenor.Catalog.Interfaces;
using Prirenor.Injection.ServiceLocator;
using PrireNor.Defs;
using PrireNor.Defs.BAEnvironment;
using System.Threading.Tasks;

namespace PrireNor.Util.Catalog
{
    public static class CatalogHelper
    {
        private static void EnableCatalog3()
        {
            var isOnPremise = GlobalLazyComponentForLegacyCode<IBusinessEnvironmentService>.Service.GetCurrentEnvironment().EnvType != EnvironmentType.SaaSClient;
            GlobalLazyComponentForLegacyCode<ICatalogQLSettingsManager>.Service.SetEngineOnPremiseCatalog3Settings(isOnPremise);

            var catalogQLManager = GlobalLazyComponentForLegacyCode<ICatalogQLClientServices>.Service;
            catalogQLManager.ValidateIndexesAndTags();
        }

        private static Task returnTask = null;

        private static volatile object lockObject = new object();
        public static Task EnableCatalog3Async()
        {
            // The outer check skips the lock once a task exists, and the inner check under the
            // lock stops two racing callers from both starting work. The stored task is never
            // cleared, so a faulted task is returned again rather than retried.
            if (returnTask == null)
            {
                lock (lockObject)
                {
                    if (returnTask == null)
                    {
                        returnTask = Task.Factory.StartNew(() => EnableCatalog3());
                    }
                }
            }
            return returnTask;
        }
    }
}
