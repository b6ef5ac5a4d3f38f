/*
 * Builds the relational objects for a catalog object set, and first brings the database schema in
 * line with that set. The overload that takes an IRelationGuidId builds the schema from the set's
 * entities, attribs and facts. The overload that takes an IRelationalObjectUtil first runs removal
 * scripts for deleted objects, then builds the schema from the catalog records that are not
 * deleted. Both then let the common service fill the result list, and afterwards the entity values
 * adapter adds its objects, reading the entity and attrib adapters already in that list. Each
 * schema step opens and disposes its own data provider, installs helper stored procedures, runs
 * its scripts and then drops the helpers.
 */
using Prirenor.Metadata.Adapter.AdapterPostDeployment.Entities.Common;
using Prirenor.Metadata.Adapter.AdapterPostDeployment.Entities.Relational;
using Prirenor.Metadata.Adapter.AdapterPostDeployment.EntityTables;
using Prirenor.Metadata.Adapter.AdapterPostDeployment.EntityTables.Factories;
using Prirenor.Metadata.Adapter.AdapterPostDeployment.EntityValues;
using Prirenor.Metadata.Adapter.Interfaces;
using Prirenor.Metadata.Entities;
using Prirenor.Metadata.Interfaces;
using Prirenor.MD.Persistence;
using System;
using System.Collections.Generic;
using System.Linq;
using Prirenor.DA;
using Prirenor.DA.Defs;
using Prirenor.Metadata.Adapter.AdapterPostDeployment.EntityTables.Oracle;

namespace Prirenor.Metadata.Adapter.AdapterPostDeployment.Entities
{
    /// <summary>
    /// All collaborators are injected. The only state that changes between calls is the pair of
    /// properties that is set on the shared entity values adapter.
    /// </summary>
    class EntityAdapter : IAdapter
    {
        private readonly IAdapterAttributeDataTypeResolver _attributeDataTypeResolver;

        private readonly IEntityValuesAdapter _entityValuesAdapter;

        /// <summary>
        /// Factory the data provider.
        /// </summary>
        private IDataProviderFactory _dataProviderFactory;


        /// <summary>
        /// Gives provider-specific helper-procedure scripts. Their GetScript text is split into
        /// batches on "GO" before it runs.
        /// </summary>
        private readonly IScriptFactory _scriptFactory;

        /// <summary>
        /// Turns an EntitiesCatalogContext into the schema script that CreateSchema runs.
        /// </summary>
        private readonly IEntitiesSchemaBuilder _entitiesSchemaBuilder;

        private readonly IEntityCommonService _entityCommonService;

        /// <summary>
        /// Deserializes catalog records into Entity, Attrib and Fact instances for the
        /// undeleted-objects path.
        /// </summary>
        private readonly IMetadataSerializer _serializer;

        /// <summary>
        /// Gives the relational scripts for deleted objects. They are read through the open data
        /// provider before any removal query runs.
        /// </summary>
        private readonly IEntityTablesRelationalRemover _relationalRemover;

        public EntityAdapter(IAdapterAttributeDataTypeResolver attributeDataTypeResolver,
                                 IEntityValuesAdapter entityValuesAdapter,
                                 IDataProviderFactory dataProviderFactory,
                                 IScriptFactory scriptFactory,
                                 IEntitiesSchemaBuilder entitiesSchemaBuilder,
                                 IEntityCommonService entityCommonService,
                                 IMetadataSerializer serializer, IEntityTablesRelationalRemover relationalRemover)


        {
            _attributeDataTypeResolver = attributeDataTypeResolver;
            _entityValuesAdapter = entityValuesAdapter;
            _dataProviderFactory = dataProviderFactory;
            _scriptFactory = scriptFactory;
            _entitiesSchemaBuilder = entitiesSchemaBuilder;
            _entityCommonService = entityCommonService;
            _serializer = serializer;
            _relationalRemover = relationalRemover;
        }

        /// <summary>
        /// Gets the relational objects.
        /// </summary>
        /// <param name="catalogObjectsSet">The catalog objects set.</param>
        /// <param name="relationGuidId">The relation unique id numeric.</param>
        /// <param name="cConfiguration"></param>
        /// <returns>
        /// A collection with all IRelationalObject built
        /// </returns>
        public IEnumerable<IRelationalObject> GetRelationalObjects(CatalogObjectsSet catalogObjectsSet, IRelationGuidId relationGuidId, Prirenor.DA.CConfiguration cConfiguration)
        {
            List<IRelationalObject> relationalObjects = new List<IRelationalObject>();

            // The Providers collection is not checked here. When all four lists are empty, no
            // database connection is opened and an empty list is returned.
            if (catalogObjectsSet.Entities.Count == 0 && catalogObjectsSet.Attribs.Count == 0 && catalogObjectsSet.Facts.Count == 0 && catalogObjectsSet.EntityValues.Count == 0)
            {
                return relationalObjects;
            }

            // The schema step runs before any relational object is built, on a connection that is
            // already disposed when this call returns.
            CreateSchemaComplete(catalogObjectsSet, relationGuidId, cConfiguration);

            // Sorted copies by CatalogName, so the common service receives entities and attribs in
            // name order while the catalog set's own lists are left as they are.
            List<Prirenor.Metadata.Entities.Entity> entities = new List<Prirenor.Metadata.Entities.Entity>(catalogObjectsSet.Entities.OrderBy(x => x.CatalogName));
            List<Prirenor.Metadata.Entities.Attrib> attribs = new List<Prirenor.Metadata.Entities.Attrib>(catalogObjectsSet.Attribs.OrderBy(x => x.CatalogName));

            // Fills relationalObjects in place. The entity-values step on the next line reads the
            // entity and attrib adapters from that list, so it must run after this one.
            _entityCommonService.BuildAndAddRelationalObjectList(catalogObjectsSet, relationGuidId, entities, attribs, relationalObjects, catalogObjectsSet.Providers, cConfiguration);
            relationalObjects.AddRange(GetRelationalObjectsFormEntityValue(relationalObjects, catalogObjectsSet, relationGuidId, cConfiguration));

            return relationalObjects;
        }
        /// <summary>
        /// Has no early return for an empty set. Removal for deleted objects runs before the schema
        /// step for undeleted objects, so both always touch the database.
        /// </summary>
        public IEnumerable<IRelationalObject> GetRelationalObjects(CatalogObjectsSet catalogObjectsSet, IRelationalObjectUtil relationalObjectUtil, Prirenor.DA.CConfiguration cConfiguration)
        {
            List<IRelationalObject> relationalObjects = new List<IRelationalObject>();
            CreateSchemaForDeletedObjects(catalogObjectsSet, relationalObjectUtil, cConfiguration);
            CreateSchemaForUndeletedObjects(catalogObjectsSet, relationalObjectUtil, cConfiguration);
        

            _entityCommonService.BuildAndAddRelationalObjectList(catalogObjectsSet, relationalObjectUtil, relationalObjects, cConfiguration);
            relationalObjects.AddRange(GetRelationalObjectsFormEntityValue(relationalObjects, catalogObjectsSet, relationalObjectUtil, cConfiguration));
            return relationalObjects;


        }

        /// <summary>
        /// Passes the entity and attrib adapters found so far to the shared entity values adapter,
        /// then asks it for its objects. The cast requires that adapter to return a List, or an
        /// InvalidCastException is thrown. The two properties stay set after the call.
        /// </summary>
        public List<IRelationalObject> GetRelationalObjectsFormEntityValue(List<IRelationalObject> _relationalObjects, CatalogObjectsSet catalogObjectsSet, IRelationGuidId relationGuidId, DA.CConfiguration cConfiguration)
        {

            _entityValuesAdapter.RelationalEntities = _entityCommonService.GetEnumerableRelationalTypeFromRelationalObjects<EntityRelationalAdapter>(_relationalObjects);
            _entityValuesAdapter.RelationalAttribs = _entityCommonService.GetEnumerableRelationalTypeFromRelationalObjects<AttribRelationalAdapter>(_relationalObjects);

            return (List<IRelationalObject>)_entityValuesAdapter.GetRelationalObjects(catalogObjectsSet, relationGuidId, cConfiguration);
        }

        /// <summary>
        /// Same steps as the IRelationGuidId overload, but the relational object util is passed
        /// through to the entity values adapter.
        /// </summary>
        public List<IRelationalObject> GetRelationalObjectsFormEntityValue(List<IRelationalObject> _relationalObjects, CatalogObjectsSet catalogObjectsSet, IRelationalObjectUtil relationalObjectUtil, DA.CConfiguration cConfiguration)
        {

            _entityValuesAdapter.RelationalEntities = _entityCommonService.GetEnumerableRelationalTypeFromRelationalObjects<EntityRelationalAdapter>(_relationalObjects);
            _entityValuesAdapter.RelationalAttribs = _entityCommonService.GetEnumerableRelationalTypeFromRelationalObjects<AttribRelationalAdapter>(_relationalObjects);

            return (List<IRelationalObject>)_entityValuesAdapter.GetRelationalObjects(catalogObjectsSet, relationalObjectUtil, cConfiguration);
        }

        /// <summary>
        /// Order on one connection: read the relational scripts, run the drop-helper batches,
        /// create the remove-table and remove-column procedures, run each relational script, then
        /// run the drop batches again. The drop script runs both before and after, so the helpers
        /// are absent when they are created and after the method returns.
        /// </summary>
        private void CreateSchemaForDeletedObjects(CatalogObjectsSet catalogObjectsSet, IRelationalObjectUtil relationalObjectUtil, CConfiguration cConfiguration)
        {
            var scriptRemoveTableStoreProcedure = _scriptFactory.GetScriptRemoveTableStoreProcedure(cConfiguration.ProviderType);
            var scriptRemoveColumStoreProcedure = _scriptFactory.GetScriptRemoveColumnStoreProcedure(cConfiguration.ProviderType);
            var scriptDropRemoveStoredProcedured = _scriptFactory.GetScriptDropRemoveStoredProcedures(cConfiguration.ProviderType);

            var scriptRemove = scriptRemoveTableStoreProcedure.GetScript();
            var scriptRemoveColumn = scriptRemoveColumStoreProcedure.GetScript();
            var scriptDropRemove = scriptDropRemoveStoredProcedured.GetScript();

            // StringSplitOptions.None keeps empty pieces. For example, "A\nGO\nB\nGO\n" gives
            // "A\n", "\nB\n" and "", and each piece is still passed to RunQuery.
            var scriptDropRemoveSplit = scriptDropRemove.Split(new string[] { "GO" }, StringSplitOptions.None);

            using (var dataProvider = _dataProviderFactory.CreateDataProvider(cConfiguration))
            {
                List<string> listScriptRelational = _relationalRemover.GetScripts(catalogObjectsSet, dataProvider);

                foreach (var script in scriptDropRemoveSplit)
                {
                    dataProvider.RunQuery(script);
                }

                // These two scripts run whole and are not split on "GO".
                dataProvider.RunQuery(scriptRemove);
                dataProvider.RunQuery(scriptRemoveColumn);
                // Relational scripts go through the common service's RunScript, not straight to
                // RunQuery.
                foreach (string scriptOnDeleteOnCascade in listScriptRelational)
                {
                    _entityCommonService.RunScript(dataProvider, scriptOnDeleteOnCascade);
                }

                foreach (var script in scriptDropRemoveSplit)
                {
                    dataProvider.RunQuery(script);
                }
            }
        }

        /// <summary>
        /// Builds a fresh context from the catalog records alone. The relations come from the util:
        /// once for the context, and again for CreateSchema.
        /// </summary>
        private void CreateSchemaForUndeletedObjects(CatalogObjectsSet catalogObjectsSet, IRelationalObjectUtil relationalObjectUtil, CConfiguration cConfiguration)
        {
            var aux = new EntitiesCatalogContext
            {
                Entities = new List<Prirenor.Metadata.Entities.Entity>(),
                Attribs = new List<Prirenor.Metadata.Entities.Attrib>(),
                Facts = new List<Prirenor.Metadata.Entities.Fact>(),
                ProviderType = cConfiguration.ProviderType,
                RelationGuidId = relationalObjectUtil.GetRelations()
            };

            // Only records with Deleted equal to 0 are taken, so any nonzero value drops an
            // entity, attrib or fact from the rebuilt schema.
            foreach (var item in catalogObjectsSet.EntitiesCatalog.Where(x => x.Deleted == 0))
            {
                aux.Entities.Add(_serializer.Deserialize<Entity>(item));
            }
            foreach (var item in catalogObjectsSet.AttribsCatalog.Where(x => x.Deleted == 0))
            {
                aux.Attribs.Add(_serializer.Deserialize<Attrib>(item));
            }
            foreach (var item in catalogObjectsSet.FactsCatalog.Where(x => x.Deleted == 0))
            {
                aux.Facts.Add(_serializer.Deserialize<Fact>(item));
            }

            CreateSchema(aux, relationalObjectUtil.GetRelations(), cConfiguration);
        }



        /// <summary>
        /// Passes the catalog set's own lists into the context, not copies, so the schema builder
        /// sees the same list instances that GetRelationalObjects sorts afterwards.
        /// </summary>
        private void CreateSchemaComplete(CatalogObjectsSet catalogObjectsSet, IRelationGuidId relationGuidId, CConfiguration cConfiguration)
        {
            var content = new EntitiesCatalogContext
            {
                Attribs = catalogObjectsSet.Attribs,
                Entities = catalogObjectsSet.Entities,
                Facts = catalogObjectsSet.Facts,
                ProviderType = cConfiguration.ProviderType,
                RelationGuidId = relationGuidId
            };

            CreateSchema(content, relationGuidId, cConfiguration);
        }

        /// <summary>
        /// Injects a require entities.
        /// </summary>
        /// <param name="entitiesCatalogContext">Metadata entity collection pulled from <see cref="CatalogObjectsSet"/>.</param>
        /// <param name="relationGuidId">The relation unique id numeric.</param>
        /// <param name="cConfiguration"></param>
        private void CreateSchema(EntitiesCatalogContext entitiesCatalogContext, IRelationGuidId relationGuidId, CConfiguration cConfiguration)
        {
            // Order on one connection: create the helper procedures, run the schema script in its
            // provider-specific form, then drop the helpers.
            var sb = _scriptFactory.GetScriptCreateStoreProcedure(entitiesCatalogContext.ProviderType);
            var sbDrop = _scriptFactory.GetScriptDeleteStoreProcedure(entitiesCatalogContext.ProviderType);
            var scriptStoreProcedure = sb.GetScript();
            var scriptDropStoreProcedure = sbDrop.GetScript();
            var procedures = scriptStoreProcedure.Split(new string[] { "GO" }, StringSplitOptions.None);
            var proceduresDrop = scriptDropStoreProcedure.Split(new string[] { "GO" }, StringSplitOptions.None);

            // The schema script is generated before the connection is opened.
            var script = _entitiesSchemaBuilder.GetScript(entitiesCatalogContext);
            using (var dataProvider = _dataProviderFactory.CreateDataProvider(cConfiguration))
            {
                // This raised timeout covers all three stages on this connection.
                dataProvider.CommandTimeout = 600;
                foreach (var procedure in procedures)
                {
                    dataProvider.RunQuery(procedure);
                }

                // A null or empty script skips only the schema stage. The helper procedures are
                // still created and dropped.
                if (!string.IsNullOrEmpty(script))
                {
                    if (EProviderType.SqlServer == dataProvider.ProviderType)
                    {
                        // Each EXEC is put into its own batch. For example, "CREATE x\nEXEC
                        // p1\nEXEC p2" becomes "CREATE x\nGO\nEXEC p1\nGO\nEXEC p2", which splits
                        // into "CREATE x", "EXEC p1" and "EXEC p2". Any "\nGO\n" already in the
                        // script also splits.
                        script = script.Replace("\nEXEC", "\nGO\nEXEC");
                        var scriptsA = script.Split(new[] { "\nGO\n" }, StringSplitOptions.None);
                        foreach (var scriptA in scriptsA)
                        {
                            _entityCommonService.RunScript(dataProvider, scriptA);
                        }
                    }
                    else if (EProviderType.Oracle == dataProvider.ProviderType)
                    {
                        // Oracle runs the whole script as one anonymous block. For example, "a;
                        // b;" becomes "BEGIN a; b; END;". For other provider types the schema
                        // script is not run.
                        const string scriptFormat = @"BEGIN {0} END;";
                        _entityCommonService.RunScript(dataProvider, string.Format(scriptFormat, script));
                    }
                }

                // Runs only if no earlier stage threw. The using block only disposes the provider.
                foreach (var procedure in proceduresDrop)
                {          
                    dataProvider.RunQuery(procedure);
                }
            }

        }

    }

    /// <summary>
    /// Holds a script list and a relational object list. The constructor stores the references it
    /// is given, and the internal setters let only this assembly replace them.
    /// </summary>
    public class EntityAdapterForSctudioScriptVO
    {
        internal List<string> scripts { get; set; }
        internal List<IRelationalObject> relationalObjects { get; set; }

        public EntityAdapterForSctudioScriptVO(List<String> scriptsTmp, List<IRelationalObject> relationalObject)
        {
            scripts = scriptsTmp;
            relationalObjects = relationalObject;
        }
    }

}
