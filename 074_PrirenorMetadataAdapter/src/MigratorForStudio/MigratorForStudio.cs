/*
 * Saves relational objects into the metadata catalog. Each object is turned into a catalog adapter
 * by the mapper that the factory returns for its runtime type, then saved through the metadata
 * manager inside a change set. Any exception, whether from mapping, queries or saving, rolls the
 * change set back and is rethrown. Objects that come out of mapping with no parent are placed
 * under the first workspace the manager returns.
 */
using Prirenor.MD.Persistence;
using Prirenor.Metadata.Adapter.Interfaces;
using System.Collections.Generic;
using System.Linq;
using Prirenor.Injection.Attributes;
using Prirenor.Metadata.Interfaces;
using Prirenor.Metadata.Adapter.Interfaces.RelationalObjects;

namespace Prirenor.Metadata.Adapter.MigratorForStudio
{
    [DefaultInterfaceImplementation(LifetimeScope = Injection.Attributes.LifetimeScopeType.Transient)]
    class MigratorForStudio : IMigratorForStudioServices
    {
        private readonly IMetadataManager _metadataManager;
        private readonly IMapperFactory _mapperFactory;
        private readonly IDataProviderFactory _dataProviderFactory;

        public MigratorForStudio(IMetadataManager metadataManager,
                                    IMapperFactory mapperFactory,
                                    IDataProviderFactory dataProviderFactory)
        {
            _metadataManager = metadataManager;
            _mapperFactory = mapperFactory;
            _dataProviderFactory = dataProviderFactory;
        }

        public void Save(IRelationalObject relationalObject)
        {
            try
            {
                // Begin, save and commit run in this order. The catch also runs RollbackChangeSet
                // when BeginChangeSet itself throws.
                _metadataManager.BeginChangeSet();
                _metadataManager.Save(BuildAdapterInstance(relationalObject));
                _metadataManager.CommitChangeSet();
            }
            catch
            {
                _metadataManager.RollbackChangeSet();
                throw;
            }
        }

        /// <summary>
        /// All objects share one change set, so one failure rolls back the whole batch, not just
        /// the failing object. An empty sequence still begins and commits a change set.
        /// </summary>
        public void Save(IEnumerable<IRelationalObject> relationalObjects)
        {
            try
            {
                _metadataManager.BeginChangeSet();

               foreach(var relationalObject in relationalObjects)
               {
                    _metadataManager.Save(BuildAdapterInstance(relationalObject));
                }
               

                _metadataManager.CommitChangeSet();
            }
            catch
            {
                _metadataManager.RollbackChangeSet();
                throw;
            }
        }

        /// <summary>
        /// Delete runs outside any change set and passes false as the second argument.
        /// </summary>
        public void Delete(System.Guid id)
        {
            _metadataManager.Delete(id, false);
        }

        private Prirenor.Interfaces.MetadataManager.MetadataObjectAdapter BuildAdapterInstance(IRelationalObject relationalObject)
        {
            // GetInstance returns the mapper bound to this exact runtime type; the variable holds
            // that mapper.
            var mapperFactory = _mapperFactory.GetInstance(relationalObject.GetType());

            // The configuration is read from the data provider factory on each build, and mappers
            // such as EntityValuesMapper use it to open their own queries.
            var catalogObject = mapperFactory.BuildCatalogObject(relationalObject, _dataProviderFactory.GetConfiguration());

            // Only a null ParentId is replaced, so a parent set by the mapper is kept. The
            // workspace list is loaded again for each parentless object.
            if (catalogObject.ParentId == null)
                catalogObject.ParentId = GetParentId();

            return catalogObject;
        }

        private System.Guid? GetParentId()
        {
            var workspace = _metadataManager.GetAll<Metadata.Workspace.Workspace>(LoadType.FullLoad);
            var workspaceParent = workspace.FirstOrDefault();
            // With no workspaces the result is null, and the object keeps a null parent.
            return workspaceParent != null ? workspaceParent.Id : null;
        }



    }
}
