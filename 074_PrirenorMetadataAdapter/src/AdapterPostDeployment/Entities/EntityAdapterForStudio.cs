/*
 * Turns a deployment catalog into SQL scripts and runs them on the configured database. Save
 * builds one ordered list and runs it. The list holds per-entity delete statements from a
 * business-key template, stored-procedure create scripts, the generated schema script and the
 * procedure delete scripts, then bulk-copy scripts for relational objects built from the catalog's
 * entities and attributes. SaveEntityValue skips the schema work. It adds the entity values'
 * parent entity and its display attribute to the set, then bulk-copies relational objects for them
 * and the entity values. The adapter is a singleton holding one GUID/ID relation, which both saves
 * reset in a finally block even when a script fails.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Prirenor.DA;
using Prirenor.DA.Defs;
using Prirenor.Injection.Attributes;
using Prirenor.Metadata.Adapter.AdapterForStudio.Entity;
using Prirenor.Metadata.Adapter.AdapterPostDeployment.Entities.Relational;
using Prirenor.Metadata.Adapter.AdapterPostDeployment.EntityTables;
using Prirenor.Metadata.Adapter.AdapterPostDeployment.EntityTables.Factories;
using Prirenor.Metadata.Adapter.AdapterPostDeployment.EntityValues;
using Prirenor.Metadata.Adapter.Interfaces;
using Prirenor.Metadata.Entities;
using Prirenor.Metadata.Entities.Enum;
using Prirenor.Metadata.Interfaces;
using Prirenor.Metadata.Provider;
using Prirenor.MD.Deployment;

using Prirenor.MD.Persistence;
   
namespace Prirenor.Metadata.Adapter.AdapterPostDeployment.Entities
{
    /// <summary>
    /// Convert new Metadata object to a relational database
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    class EntityAdapterForStudio : IEntityAdapterForStudio
    {
        #region Fields

        private readonly IEntityCommonService _entityCommonService;
        private readonly IMetadataSerializer _serializer;

        private readonly IAdapterPostDeploymentPersister _adapterPostDeploymentPersister;
        private readonly IDataProviderFactory _dataProviderFactory;
        /// <summary>
        /// Maps metadata GUIDs to integer IDs per table type and is passed to every builder;
        /// because this adapter is a singleton, the same object serves every call.
        /// </summary>
        private readonly IRelationGuidId _relationGuidId;
        private readonly IMetadataManager _metadataService;
        private readonly IEntityValuesAdapter _entityValuesAdapter;
        private readonly IScriptFactory _scriptFactory;
        private readonly IEntitiesSchemaBuilder _entitiesSchemaBuilder;

        #endregion Fields

        /// <summary>
        /// Initializes a new instance of the <see cref="EntityAdapterForStudio" /> class.
        /// </summary>
        /// <param name="entityCommonService">Entity common service</param>
        /// <param name="serializer">Metadata serializer</param>
        /// <param name="adapterPostDeploymentPersister">Metadata persister</param>
        /// <param name="dataProviderFactory">Data provider factory</param>
        /// <param name="relationGuidId">GUID/ID relation manager</param>
        /// <param name="metadataService">The Metadata service.</param>
        /// <param name="entityValuesAdapter">Entity values adapter</param>
        public EntityAdapterForStudio(
            IEntityCommonService entityCommonService, 
            IMetadataSerializer serializer,
            IAdapterPostDeploymentPersister adapterPostDeploymentPersister, 
            IDataProviderFactory dataProviderFactory, 
            IRelationGuidId relationGuidId,
            IMetadataManager metadataService,
            IEntityValuesAdapter entityValuesAdapter,
            IScriptFactory scriptFactory,
            IEntitiesSchemaBuilder entitiesSchemaBuilder)
        {
            _entityCommonService = entityCommonService;

            _serializer = serializer;

            _dataProviderFactory = dataProviderFactory;
            _relationGuidId = relationGuidId;
            _adapterPostDeploymentPersister = adapterPostDeploymentPersister;
            _metadataService = metadataService;
            _entityValuesAdapter = entityValuesAdapter;
            _scriptFactory = scriptFactory;
            _entitiesSchemaBuilder = entitiesSchemaBuilder;
        }

        /// <summary>
        /// Saves entity value.
        /// Entity values have the propierty IsHardCode, to true to guarantee that entity values only could be deleted from the Studio,
        /// and could not be deleted from a lover version catalog.
        /// </summary>
        /// <param name="catalog">Metadata catalog to save.</param>
        public void SaveEntityValue(MD.Deployment.Catalog catalog)
        {
            var relationalObjects = new List<IRelationalObject>();
            var catalogObjectsSet = new CatalogObjectsSet(catalog, _serializer);

            try
            {
                // Runs first so the parent entity and its display attribute are in the set before
                // relational objects are built; the entity-value step below looks up those entity
                // and attribute objects.
                AddEntityValueParent(catalogObjectsSet);

                relationalObjects.AddRange(GetRelationalObjectsForEntityValues(catalogObjectsSet, _relationGuidId, _dataProviderFactory.GetConfiguration()));

                // Only bulk-copy scripts are run here, with no schema or stored-procedure scripts,
                // unlike Save.
                var bulkCopyScripts = _adapterPostDeploymentPersister.GetScriptsBulkCopy(relationalObjects, _dataProviderFactory.GetConfiguration());
                Execute(bulkCopyScripts);
            }
            finally
            {
                _relationGuidId.Reset();
            }
        }

        /// <summary>
        /// Saves the specified catalog.
        /// </summary>
        /// <param name="catalog">The catalog.</param>
        public void Save(MD.Deployment.Catalog catalog)
        {
            try
            {
                List<IRelationalObject> relationalObjects = new List<IRelationalObject>();
                CatalogObjectsSet catalogObjectsSet = new CatalogObjectsSet(catalog, _serializer);
                List<String> sqlScripts = new List<String>();

                // Besides returning scripts and objects, this call rewrites catalogObjectsSet: it
                // may replace Entities, extend Attribs and set Providers.
                var result = GetRelationalObjects(catalogObjectsSet, _relationGuidId, _dataProviderFactory.GetConfiguration());
                relationalObjects.AddRange(result.relationalObjects);
                sqlScripts.AddRange(result.scripts);
                
                // Bulk-copy scripts go after the schema scripts, and Execute runs the list in
                // order, so the schema changes run before the data copy.
                sqlScripts.AddRange(_adapterPostDeploymentPersister.GetScriptsBulkCopy(relationalObjects, _dataProviderFactory.GetConfiguration()));
                Execute(sqlScripts);
            }
            finally
            {
                _relationGuidId.Reset();
            }
        }
       
        /// <summary>
        /// Gets the relational objects for entity values.
        /// </summary>
        /// <param name="catalogObjectsSet">The catalog objects set.</param>
        /// <param name="relationGuidId">The relation unique identifier identifier.</param>
        /// <param name="cConfiguration">The c configuration.</param>
        /// <returns>List<IRelationalObject> relationalObjects</returns>
        private IEnumerable<IRelationalObject> GetRelationalObjectsForEntityValues(CatalogObjectsSet catalogObjectsSet, 
                                                        IRelationGuidId relationGuidId, CConfiguration cConfiguration)
        {
            var _relationalObjects = new List<IRelationalObject>();

            // With nothing to convert it returns an empty list, and the entity-values adapter is
            // never called.
            if (catalogObjectsSet.Entities.Count == 0 && catalogObjectsSet.Attribs.Count == 0 &&
                catalogObjectsSet.Facts.Count == 0 && catalogObjectsSet.EntityValues.Count == 0)
            {
                return _relationalObjects;
            }

            // Sorted copies by CatalogName go to the builder; the lists inside catalogObjectsSet
            // keep their own order.
            var entities = new List<Entity>(catalogObjectsSet.Entities.OrderBy(x => x.CatalogName));
            var attribs = new List<Attrib>(catalogObjectsSet.Attribs.OrderBy(x => x.CatalogName));

            _entityCommonService.BuildAndAddRelationalObjectList(catalogObjectsSet, relationGuidId, entities, attribs,
                                                                  _relationalObjects, catalogObjectsSet.Providers, cConfiguration);

            // Entity-value objects are derived from the entity and attribute objects already in
            // the list, so they can only be produced after BuildAndAddRelationalObjectList has
            // filled it.
            _relationalObjects.AddRange(GetRelationalObjectsFormEntityValue(_relationalObjects, catalogObjectsSet, relationGuidId, cConfiguration));

            return _relationalObjects;
        }

        private List<IRelationalObject> GetRelationalObjectsFormEntityValue(List<IRelationalObject> _relationalObjects, 
                                                                               CatalogObjectsSet catalogObjectsSet, 
                                                                               IRelationGuidId relationGuidId, 
                                                                               CConfiguration cConfiguration)
        {
            // The filter is a lazy iterator over _relationalObjects, so these properties read the
            // list when the adapter enumerates them, not at assignment.
            _entityValuesAdapter.RelationalEntities = GetEnumerableRelationalTypeFromRelationalObjects<EntityRelationalAdapter>(_relationalObjects);
            _entityValuesAdapter.RelationalAttribs = GetEnumerableRelationalTypeFromRelationalObjects<AttribRelationalAdapter>(_relationalObjects);

            // The cast succeeds only if the adapter's result really is a List<IRelationalObject>;
            // any other IEnumerable throws InvalidCastException.
            return (List<IRelationalObject>)_entityValuesAdapter.GetRelationalObjectsToEntityValuesParameter(catalogObjectsSet, relationGuidId, cConfiguration, true);
        }

        /// <summary>
        /// Yields items whose runtime type is RelationalType or derives from it; nulls fail the is
        /// test and are dropped. For [EntityRelationalAdapter, AttribRelationalAdapter] with
        /// RelationalType = EntityRelationalAdapter, only the first is yielded.
        /// </summary>
        private IEnumerable<RelationalType> GetEnumerableRelationalTypeFromRelationalObjects<RelationalType>(List<IRelationalObject> relationalObjects)
        {
            foreach (var item in relationalObjects)
            {
                if (item is RelationalType)
                {
                    yield return (RelationalType)item;
                }
            }
        }

        private void AddEntityValueParent(CatalogObjectsSet catalogObjectsSet)
        {
            // Only the first entity value is checked; a null first entry means no parent is added,
            // even if later entries are set.
            if (HasEntityParent(catalogObjectsSet))
            {
                AddEntityParentWhenIsNotSystemEntity(catalogObjectsSet);
            }
        }

        private void AddEntityParentWhenIsNotSystemEntity(CatalogObjectsSet catalogObjectsSet)
        {
            // The parent comes from the first entity value alone, so every value in the set is
            // treated as belonging to that one entity.
            var parentEntity = GetEntityValueParent(catalogObjectsSet);
            // System entities are not added, so their values are saved without relational objects
            // for the parent entity or its display attribute.
            if (!IsSystemEntityValue(parentEntity))
            {
                catalogObjectsSet.Entities.Add(parentEntity);

                var displayAttrib = GetDisplayAttribute(parentEntity);
                if (displayAttrib != null)
                    catalogObjectsSet.Attribs.Add(displayAttrib);
            }
        }

        private bool IsSystemEntityValue(Entity entity)
        {
            return EntityType.SystemEntity.Equals(entity.EntityType);
        }

        private bool HasEntityParent(CatalogObjectsSet catalogObjectsSet)
        {
            // The count test short-circuits, so index 0 is never read on an empty list.
            return catalogObjectsSet.EntityValues.Count > 0 && catalogObjectsSet.EntityValues[0] != null;
        }

        private Entity GetEntityValueParent(CatalogObjectsSet catalogObjectsSet)
        {
            // ParentId must have a value; Nullable.Value throws InvalidOperationException when it
            // is null.
            return _metadataService.GetById<Entity>(catalogObjectsSet.EntityValues[0].ParentId.Value, LoadType.NoRelations);
        }

        /// <summary>
        /// Returns every Attrib whose parent ID is this entity's ID, loaded without relations.
        /// </summary>
        private List<Attrib> GetAttribBusinessKey(Entity entity)
        {
            return _metadataService.GetByParentId<Attrib>(entity.Id, LoadType.NoRelations);
        }

        /// <summary>
        /// Returns null when the entity has no display attribute; callers check for null before
        /// adding.
        /// </summary>
        private Attrib GetDisplayAttribute(Entity entity)
        {
            Attrib attrib = null;
            if (entity.DisplayAttribute.HasValue)
                attrib = _metadataService.GetById<Attrib>(entity.DisplayAttribute.Value, LoadType.NoRelations);
            return attrib;
        }
        
        private EntityAdapterForSctudioScriptVO GetRelationalObjects(CatalogObjectsSet catalogObjectsSet, IRelationGuidId relationGuidId, CConfiguration cConfiguration)
        {
            var scripts = new List<String>();
            var _relationalObjects = new List<IRelationalObject>();

            if (catalogObjectsSet.Entities.Count == 0 && catalogObjectsSet.Attribs.Count == 0 &&
                catalogObjectsSet.Facts.Count == 0 && catalogObjectsSet.EntityValues.Count == 0)
            {
                return new EntityAdapterForSctudioScriptVO(scripts, _relationalObjects);
            }

            // Delete scripts are built from Entities before CreateEntitiesCatalogContext runs, so
            // when the set starts with no entities, none are produced for the parent entities the
            // context step loads.
            scripts = GetScriptToDeleteBussinesKeys(catalogObjectsSet.Entities, cConfiguration.ProviderType);
            // CreateEntitiesCatalogContext is evaluated as an argument before CreateSchema and
            // rewrites catalogObjectsSet.Entities and Attribs, so every later step sees the
            // expanded lists.
            scripts.AddRange(CreateSchema(catalogObjectsSet, relationGuidId, cConfiguration, CreateEntitiesCatalogContext(catalogObjectsSet, relationGuidId, cConfiguration)));

            // Runs after the context step, so entities loaded from attribute and fact parents are
            // also checked for external sources.
            catalogObjectsSet.Providers = GetExternalProviders(catalogObjectsSet);

            var entities = new List<Entity>(catalogObjectsSet.Entities.OrderBy(x => x.CatalogName));
            var attribs = new List<Attrib>(catalogObjectsSet.Attribs.OrderBy(x => x.CatalogName));

            _entityCommonService.BuildAndAddRelationalObjectList(catalogObjectsSet, relationGuidId, entities, attribs,
                                                                  _relationalObjects, catalogObjectsSet.Providers, cConfiguration);

            return new EntityAdapterForSctudioScriptVO(scripts, _relationalObjects);
        }
        private List<String> GetScriptToDeleteBussinesKeys(List<Entity> entities, EProviderType providerType)
        {
            List<String> scripts = new List<String>();

            // Any provider other than SqlServer gets the Oracle template.
            string deleteEntityBizKeySentence = providerType == EProviderType.SqlServer
                ? ScriptBuildersResource.EntityBizKey_Delete_MSSqlClient
                : ScriptBuildersResource.EntityBizKey_Delete_Oracle;

            foreach (Entity entity in entities)
            {
                // Maps the entity's GUID to its integer ID; entity.Id must have a value.
                int entityId = _relationGuidId.GetId(entity.Id.Value, TableType.Entity);

                // The integer ID fills the template's {0} placeholder, giving one delete statement
                // per entity; an entity with ID 42 gets the template with 42 in place of {0}.
                scripts.Add(string.Format(deleteEntityBizKeySentence, entityId));
            }
            return scripts;
        }


        /// <summary>
        /// If any entity is a host or linked entity, loads every provider once, unfiltered;
        /// otherwise it returns an empty list and makes no query.
        /// </summary>
        private List<Provider.Provider> GetExternalProviders(CatalogObjectsSet catalogObjectsSet)
        {
            bool hasExternalEntities = false;
            List<Provider.Provider> providers = new List<Provider.Provider>();

            foreach (Entity entityClassTemp in catalogObjectsSet.Entities)
            {
                if (entityClassTemp.SourceType == EntitySourceType.HostEntity || entityClassTemp.SourceType == EntitySourceType.LinkedEntity)
                {
                    hasExternalEntities = true;
                }
            }

            if (hasExternalEntities)
            {
                providers = _metadataService.GetAll<Provider.Provider>(LoadType.NoRelations);
            }

            return providers;
        }

        private EntitiesCatalogContext CreateEntitiesCatalogContext(CatalogObjectsSet catalogObjectsSet, IRelationGuidId relationGuidId, CConfiguration cConfiguration)
        {
            List<Entity> entities = catalogObjectsSet.Entities;
            // attribs is the same list object as catalogObjectsSet.Attribs, so display and key
            // attributes added below land in the set's own list.
            List<Attrib> attribs = catalogObjectsSet.Attribs;

            // With no entities, they are instead derived from the parents of the attributes and
            // facts. A catalog holding only attributes or facts still gets its owning entities
            // into the schema context.
            if (catalogObjectsSet.Entities == null || catalogObjectsSet.Entities.Count == 0)
            {
                entities = new List<Entity>();
                List<Guid> guids = new List<Guid>();

                FillGuidList(catalogObjectsSet, entities, guids, attribs);
            }
            else
            {
                foreach (var entityClass in catalogObjectsSet.Entities)
                {
                    EnsurePrimaryKeyValue(entityClass);
                    EnsureDisplayAttribInAttributeList(attribs, entityClass);
                }
            }

            // Written back so GetExternalProviders and the relational-object builder work on the
            // same expanded lists as the schema script.
            catalogObjectsSet.Entities = entities;
            catalogObjectsSet.Attribs = attribs;


            EntitiesCatalogContext entitiesCatalogContext = new EntitiesCatalogContext
            {
                Attribs = catalogObjectsSet.Attribs,
                Entities = catalogObjectsSet.Entities,
                Facts = catalogObjectsSet.Facts,
                ProviderType = cConfiguration.ProviderType,
                RelationGuidId = relationGuidId
            };

            return entitiesCatalogContext;
        }

        /// <summary>
        /// Collects distinct GUIDs in first-seen order (attribute parents, then each fact's parent
        /// and RightEntity) and loads one Entity per GUID. Example: attribute parent E1 and a fact
        /// with parent E1 and RightEntity E2 give [E1, E2], so two entities are loaded.
        /// </summary>
        private void FillGuidList(CatalogObjectsSet catalogObjectsSet, List<Entity> entities, List<Guid> guids, List<Attrib> attribs)
        {
            // Attribute parents are added once each, skipping GUIDs already queued.
            foreach (Attrib attrib in catalogObjectsSet.Attribs)
            {
                if (!guids.Contains(attrib.ParentId.Value))
                {
                    guids.Add(attrib.ParentId.Value);
                }
            }

            foreach (Fact fact in catalogObjectsSet.Facts)
            {
                if (!guids.Contains(fact.ParentId.Value))
                {
                    guids.Add(fact.ParentId.Value);
                }
                // RightEntity is used directly as a GUID, so the entity on a fact's right side is
                // loaded even if no attribute belongs to it.
                if (!guids.Contains(fact.RightEntity))
                {
                    guids.Add(fact.RightEntity);
                }
            }

            foreach (Guid guid in guids)
            {
                Entity entityParent = _metadataService.GetById<Entity>(guid, LoadType.NoRelations);
                entities.Add(entityParent);
                // Loaded parents get the same default primary key and attribute additions as
                // entities supplied in the set.
                EnsurePrimaryKeyValue(entityParent);
                EnsureDisplayAttribInAttributeList(attribs, entityParent);
            }
        }

        /// <summary>
        /// Adds the display attribute and every child attribute of the entity, skipping any whose
        /// Id already appears in attribs. Repeated calls for one entity add nothing new: with
        /// attribs [A1] and children A1 and A2, the result is [A1, A2].
        /// </summary>
        private void EnsureDisplayAttribInAttributeList(List<Attrib> attribs, Entity entity)
        {
            var displayAttrib = GetDisplayAttribute(entity);
            if (displayAttrib != null)
            {
                if (!attribs.Where(a => a.Id.Equals(displayAttrib.Id)).Any())
                    attribs.Add(displayAttrib);
            }

            var keyAttribs = GetAttribBusinessKey(entity);
            foreach (Attrib attrib in keyAttribs)
            {
                if (!attribs.Where(a => a.Id.Equals(attrib.Id)).Any())
                {
                    attribs.Add(attrib);
                }
            }
        }

        private static void EnsurePrimaryKeyValue(Entity entity)
        {
            if (entity.PrimaryKey == null)
            {
                // Fills only a null key, not an empty one, and changes the entity object itself;
                // Source "CUSTOMER" gives "CUSTOMER_PK".
                entity.PrimaryKey = string.Format("{0}_PK", entity.Source);
            }
        }

        private List<String> CreateSchema(CatalogObjectsSet catalogObjectsSet, 
                                               IRelationGuidId relationGuidId, 
                                               CConfiguration cConfiguration,
                                               EntitiesCatalogContext entitiesCatalogContext)
        {
            // Create and delete procedure scripts are chosen by the context's provider type, which
            // comes from cConfiguration.
            ISentenceBuilder builderCreateSP = _scriptFactory.GetScriptCreateStoreProcedure(entitiesCatalogContext.ProviderType);
            ISentenceBuilder builderDeleteSP = _scriptFactory.GetScriptDeleteStoreProcedure(entitiesCatalogContext.ProviderType);

            string createSP = builderCreateSP.GetScript();
            string deleteSP = builderDeleteSP.GetScript();

            string[] separators = { "GO" };

            // Split is case-sensitive and cuts at every occurrence of "GO" in the text;
            // StringSplitOptions.None keeps empty pieces, which Execute later skips.
            string[] createSPArray = createSP.Split(separators, StringSplitOptions.None);
            string[] deleteSPArray = deleteSP.Split(separators, StringSplitOptions.None);

            // Built from the context after its lists were expanded, so it covers loaded parent
            // entities and added attributes.
            String script = _entitiesSchemaBuilder.GetScript(entitiesCatalogContext);

            return GetSchemaScripts(cConfiguration, entitiesCatalogContext, createSPArray, deleteSPArray, script);
        }

        /// <summary>
        /// Output order is the create-procedure pieces, then the schema script pieces, then the
        /// delete-procedure pieces, so the schema script runs while the created procedures exist.
        /// </summary>
        private List<String> GetSchemaScripts(CConfiguration cConfiguration, EntitiesCatalogContext entitiesCatalogContext, string[] createStoreProceduresScripts, string[] deleteStoreProceduresScripts, string script)
        {
            var scripts = new List<String>();
            // A data provider is created here only to read its ProviderType and is disposed at the
            // end of the using block; no script runs through it.
            using (var dataProvider = _dataProviderFactory.CreateDataProvider(cConfiguration))
            {

                //Agregando scripts de creacion SP
                foreach (String scriptItem in createStoreProceduresScripts)
                {
                    scripts.Add(scriptItem);
                }

                // An empty schema script adds nothing, leaving only the procedure scripts.
                if (!string.IsNullOrEmpty(script))
                {
                    if (dataProvider.ProviderType == EProviderType.SqlServer)
                    {
                        // Puts a GO line before every EXEC and splits there, so each procedure
                        // call becomes its own statement. Example: "A EXEC p1 EXEC p2" becomes "A
                        // ", "EXEC p1 " and "EXEC p2"; a leading EXEC gives an empty first piece
                        // that Execute skips.
                        script = script.Replace("EXEC", "\nGO\nEXEC");
                        string[] scriptsArray = script.Split(new String[] { "\nGO\n" }, StringSplitOptions.None);

                        foreach (String scriptItem in scriptsArray)
                        {
                            scripts.Add(scriptItem);
                        }
                    }
                    else if (dataProvider.ProviderType == EProviderType.Oracle)
                    {
                        string plSqlExecUserStoreProcedure = "BEGIN {0} END;";
                        // Oracle gets the whole script as one anonymous PL/SQL block; for any
                        // other provider type the schema script is not added at all.
                        scripts.Add(string.Format(plSqlExecUserStoreProcedure, script));
                    }

                }

                //Agregando scripts de eliminacion SP
                foreach (String scriptItem in deleteStoreProceduresScripts)
                {
                    scripts.Add(scriptItem);
                }
            }

            return scripts;
        }

        private void Execute(List<String> scripts)
        {
            // Obtained from GetDataProvider rather than created from the configuration, as
            // GetSchemaScripts does.
            IDataProvider dataProvider = _dataProviderFactory.GetDataProvider();

            try
            {
                // Queries run one at a time in list order. An exception stops the loop, so later
                // scripts are not run, though the finally block still runs.
                foreach (String query in scripts)
                {
                    if (!string.IsNullOrEmpty(query))
                    {
                        dataProvider.RunQuery(query);
                    }
                }
            }
            finally
            {
                DisposeDataProvider(dataProvider);
            }
        }

        /// <summary>
        /// Dispose the specified data provider if it is not inside a transaction.
        /// </summary>
        /// <param name="m_oDataProvider"></param>
        private static void DisposeDataProvider(IDataProvider m_oDataProvider)
        {
            // A provider inside a transaction is left open so that transaction can still be
            // completed on it.
            if (m_oDataProvider != null && !m_oDataProvider.InTransaction)
            {
                m_oDataProvider.Dispose();
            }
        }
    }
}
