/*
 * Commits the objects of a transaction's temporary catalog into the catalog of a chosen database
 * configuration. The service is a singleton, so its only state is the injected repository and
 * provider factory. The target database comes in per call as a CConfiguration, and AcceptChanges
 * binds a new CatalogPersister to it by wrapping the injected factory. Each object is then updated
 * or saved depending on whether its Id is already there.
 */
using Prirenor.Catalog.BackwardCompatibility.Interfaces;
using Prirenor.DA;
using Prirenor.Injection.Attributes;
using Prirenor.MD.Persistence;

namespace Prirenor.MD.PersistenceServices.Catalog
{
    /// <summary>
    /// Commits a catalog transaction (DatabaseTransactionManager): every object that the transaction's
    /// temporary persister holds is written to the catalog of the given database, updated where that
    /// catalog has it and saved where it does not.
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    internal class WorkSpaceManager : IWorkSpaceManager
    {
        private readonly IRepository _repository;
        private readonly IDataProviderFactory _dataProviderFactory;

        public WorkSpaceManager(IRepository repository, IDataProviderFactory dataProviderFactory)
        {
            _repository = repository;
            _dataProviderFactory = dataProviderFactory;
        }

        public void AcceptChanges(CConfiguration configuration, ITransactionPersister tmpPersister)
        {
            // The wrapper's GetDataProvider always calls CreateDataProvider with this
            // configuration, so the persister reads and writes only that database.
            var store = new CatalogPersister(_repository, new ConfiguredDataProviderFactory(_dataProviderFactory, configuration));
            foreach (var catalogObject in tmpPersister.GetCatalog().Objects)
            {
                // Each object costs an existence check before it is written. Because existing ids
                // are updated, calling AcceptChanges again with the same objects updates them
                // rather than saving them twice.
                if (store.ExistsById(catalogObject.Id))
                {
                    store.Update(catalogObject);
                }
                else
                {
                    store.Save(catalogObject);
                }
            }
        }

        /// <summary>The data providers of one database configuration.</summary>
        private class ConfiguredDataProviderFactory : IDataProviderFactory
        {
            private readonly IDataProviderFactory _factory;
            private readonly CConfiguration _configuration;

            public ConfiguredDataProviderFactory(IDataProviderFactory factory, CConfiguration configuration)
            {
                _factory = factory;
                _configuration = configuration;
            }

            public IDataProvider GetDataProvider()
            {
                return _factory.CreateDataProvider(_configuration);
            }

            public CConfiguration GetConfiguration()
            {
                return _configuration;
            }

            /// <summary>
            /// This passes its own argument straight through; only GetDataProvider and
            /// GetConfiguration are pinned to the wrapped configuration.
            /// </summary>
            public IDataProvider CreateDataProvider(CConfiguration configuration)
            {
                return _factory.CreateDataProvider(configuration);
            }
        }
    }
}
