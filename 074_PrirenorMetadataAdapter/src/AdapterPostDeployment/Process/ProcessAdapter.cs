/*
 * Builds relational objects for the process-related entries of a catalog and then hands them to
 * the scope definition updater. The first GetRelationalObjects filters a deployment catalog
 * through the catalog loader and converts each entry to a MetaDataCatalogObject before building.
 * The second takes the already filtered ProcessObjectsCatalog and passes the raw entries with a
 * relational object utility. Both paths load relational rows per object type into one Guid-keyed
 * dictionary, then call the process adapter's CreateRelationalObjects with it and with the process
 * objects keyed by Id. Scope definitions are updated only after building, even when the list is
 * empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Prirenor.Catalog;
using Prirenor.DA;
using Prirenor.MD.Deployment;
using Prirenor.Metadata.Adapter.Interfaces;
using Prirenor.Metadata.Adapter.Process.Entities.Relational;
using Prirenor.Metadata.Adapter.Process.ObjectBuilder;
using Prirenor.Metadata.Adapter.Process.RelationalMetadata;
using Prirenor.Metadata.Adapter.AdapterPostDeployment.ScopeDefinition;
using Prirenor.Metadata.Process.Catalog;
using PrireNor.Commons;
using IProcessAdapter = Prirenor.Metadata.Adapter.Process.IProcessAdapter;

namespace Prirenor.Metadata.Adapter.AdapterPostDeployment.Process
{
    internal class ProcessAdapter : IAdapter
    {
        #region Private Fields

        private readonly IProcessCatalogObjectConverter _processCatalogObjectConverter;
        private readonly IProcessAdapter _processAdapter;
        private readonly IRelationalDataTableLoader _relationalDataTableLoader;
        private readonly IProcessCatalogLoader _processCatalogLoader;
        private readonly IScopeDefinitionUpdater _scopeDefinitionUpdater;

        #endregion

        #region Constructors

        public ProcessAdapter(IProcessCatalogObjectConverter processCatalogObjectConverter,
            IProcessAdapter processAdapter,
            IRelationalDataTableLoader relationalDataTableLoader,
            IProcessCatalogLoader processCatalogLoader,
            IScopeDefinitionUpdater scopeDefinitionUpdater)
        {
            _processCatalogObjectConverter = processCatalogObjectConverter;
            _processAdapter = processAdapter;
            _relationalDataTableLoader = relationalDataTableLoader;
            _processCatalogLoader = processCatalogLoader;
            _scopeDefinitionUpdater = scopeDefinitionUpdater;
        }

        #endregion

        /// <summary>
        /// A null set or a null Catalog returns an empty list, and the scope updater is not called
        /// in that case.
        /// </summary>
        public IEnumerable<IRelationalObject> GetRelationalObjects(CatalogObjectsSet catalogObjectsSet, IRelationGuidId relationGuidId, CConfiguration cConfiguration)
        {
            var relationalObjects = new List<IRelationalObject>();

            if (catalogObjectsSet != null && catalogObjectsSet.Catalog != null)
            {
                var processObjects = _processCatalogLoader.LoadCatalogObjects(catalogObjectsSet.Catalog);

                if (processObjects.Any())
                {
                    LoadRelationalObjects(processObjects, relationalObjects);
                }

                // Runs even when no process objects were found, so the scope updater gets an empty
                // list then.
                _scopeDefinitionUpdater.Update(catalogObjectsSet.Catalog, relationalObjects);
            }

            return relationalObjects;
        }

        public IEnumerable<IRelationalObject> GetRelationalObjects(CatalogObjectsSet catalogObjectsSet, IRelationalObjectUtil relationalObjectUtil, CConfiguration cConfiguration)
        {
            var relationalObjects = new List<IRelationalObject>();

            // Unlike the other overload, catalogObjectsSet is not checked for null here.
            var processObjects = catalogObjectsSet.ProcessObjectsCatalog;

            if (processObjects.Any())
            {
                GetRelationalObjects(processObjects, relationalObjects, relationalObjectUtil);
            }

            // Scope attributes come from their own catalog in the set, not from the process
            // objects.
            _scopeDefinitionUpdater.Update(catalogObjectsSet.ScopeAttributesCatalog, relationalObjects);
            return relationalObjects;
        }

        /// <summary>
        /// Method to load the relational objects
        /// </summary>
        /// <param name="processObjects">catalog objects</param>
        /// <param name="relationalObjects">relational objects collection</param>
        /// <param name="relationalObjectUtil">relational object utility</param>
        private void GetRelationalObjects(List<CatalogObject> processObjects, List<IRelationalObject> relationalObjects, IRelationalObjectUtil relationalObjectUtil)
        {
            // ToDictionary throws ArgumentException if two catalog objects share an Id, so Ids
            // must be unique.
            var processes = processObjects.ToDictionary(x => x.Id, x => x);
            // These LINQ queries are deferred, so each Any and ToList call below re-runs the
            // filter over processObjects.
            var wfClasses = processObjects.Where(po => po.Type == Objects.WfClass).Select(p => p.Id);
            var functionalAreaPositions = processObjects.Where(po => po.Type == Objects.FunctionalAreaPosition).Select(po => po.Id);
            // Transitions, task gateways and roles form one Id list, which is loaded twice below:
            // once as TransitionRelational and once as TaskRelational.
            var transitions = processObjects.Where(po => po.Type == Objects.Transition || po.Type == Objects.TASK_GATEWAY || po.Type == Objects.Role).Select(po => po.Id);

            // All row types share this one dictionary keyed by object Id, which
            // CreateRelationalObjects receives whole.
            var relationalObject = new Dictionary<Guid, IRelationalObject>();

            // A loader call is made only for types that have at least one Id.
            if (wfClasses.Any())
                relationalObject.AddRange(_relationalDataTableLoader.Load(typeof(WfClassRelational), wfClasses.ToList()));

            if (functionalAreaPositions.Any())
                relationalObject.AddRange(_relationalDataTableLoader.Load(typeof(FunctionalAreaPositionRelational), functionalAreaPositions.ToList()));

            if (transitions.Any())
                relationalObject.AddRange(_relationalDataTableLoader.Load(typeof(TransitionRelational), transitions.ToList()));

            if (transitions.Any())
                relationalObject.AddRange(_relationalDataTableLoader.Load(typeof(TaskRelational), transitions.ToList()));

            relationalObjects.AddRange(_processAdapter.CreateRelationalObjects(processes, relationalObject, relationalObjectUtil));
        }

        /// <summary>
        /// Method to load the relational objects
        /// </summary>
        /// <param name="processObjects">catalog objects</param>
        /// <param name="relationalObjects">relational objects collection</param>
        private void LoadRelationalObjects(List<CatalogObject> processObjects, List<IRelationalObject> relationalObjects)
        {
            // Filled with converted objects below; Dictionary.Add throws if two catalog objects
            // share an Id.
            var processes = new Dictionary<Guid, MetaDataCatalogObject>();

            var wfClasses = processObjects.Where(po => po.Type == Objects.WfClass)
                                            .Select(p => p.Id).ToList();

            // The WfClass rows start the shared dictionary; with no WfClass entries an empty one
            // is used so the AddRange calls below still have a target.
            var relationalObject = wfClasses.Any() ? _relationalDataTableLoader.Load(typeof(WfClassRelational), wfClasses.ToList()) : new Dictionary<Guid, IRelationalObject>();

            var functionalAreaPositions = processObjects.Where(po => po.Type == Objects.FunctionalAreaPosition).Select(po => po.Id);
            var transitions = processObjects.Where(po => po.Type == Objects.Transition).Select(po => po.Id);

            // This path loads FunctionalAreaPosition Ids as FunctionalAreaRelational rows, while
            // the other path uses FunctionalAreaPositionRelational.
            if (functionalAreaPositions.Any())
                relationalObject.AddRange(_relationalDataTableLoader.Load(typeof(FunctionalAreaRelational), functionalAreaPositions.ToList()));

            // Only the Transition type is included here; task gateways and roles are not loaded on
            // this path.
            if (transitions.Any())
                relationalObject.AddRange(_relationalDataTableLoader.Load(typeof(TransitionRelational), transitions.ToList()));

            processObjects.ForEach(processObject =>
            {
                processes.Add(processObject.Id, _processCatalogObjectConverter.ToMetadataCatalogObject(processObject));
            });

            relationalObjects.AddRange(_processAdapter.CreateRelationalObjects(processes, relationalObject));
        }
    }
}
