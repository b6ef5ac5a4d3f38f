/*
 * Picks, once at construction, which IDatabaseDataProvider the entity data access uses: the cached
 * one when the application runs as Web or Webservice and the current environment is not StateFull,
 * and the uncached one in every other case.
 */
using Prirenor.DA;
using PrireNor.Defs;
using PrireNor.Defs.BAEnvironment;
using PrireNor.EntityManager.DA.EntityDACache.Implementation;
using Prirenor.Settings;

namespace PrireNor.EntityManager.DA.EntityDACache
{
    /// <summary>
    /// Factory for IDatabaseDataProvider instances
    /// </summary>
    internal class DatabaseDataProviderFactory
    {
        /// <summary>
        /// The environment information about the current environment runing 
        /// </summary>
        IBusinessEnvironmentService _businessEnvironmentService;

        /// <summary>
        /// Returns the configured DataProvider instance
        /// </summary>
        public IDatabaseDataProvider DataProvider { get; private set; }

        /// <summary>
        /// The environment service has to be stored before LoadDataProvider runs, because the
        /// choice reads it; DataProvider then stays fixed for the life of this object.
        /// </summary>
        internal DatabaseDataProviderFactory(CConfiguration databaseConfiguration, IBusinessEnvironmentService businessEnvironmentService)
        {
            this._businessEnvironmentService = businessEnvironmentService;
            this.DataProvider = this.LoadDataProvider(databaseConfiguration);
        }

        private IDatabaseDataProvider LoadDataProvider(CConfiguration databaseConfiguration)
        {
            bool isSolutionContext = CAppSettings.PrireNorApplicationContext == ePrireNorApplication.Web
                || CAppSettings.PrireNorApplicationContext == ePrireNorApplication.Webservice;
            // The environment is read only here, so a later change to it does not switch the
            // provider already chosen.
            bool statefullEnvironment = this._businessEnvironmentService.GetCurrentEnvironment().EnvType == EnvironmentType.StateFull;

            if (isSolutionContext && !statefullEnvironment)
            {
                return new CachedDatabaseDataProvider(databaseConfiguration);
            }
            else
            {
                return new UncachedDatabaseDataProvider(databaseConfiguration);
            }
        }
    }
}
