using System.Collections.Generic;
using Prirenor.Catalog;
using Prirenor.Metadata.Adapter.AdapterPostDeployment.Entities.Common;
using Prirenor.Metadata.Adapter.AdapterPostDeployment.Entities.Mapper;
using Prirenor.Metadata.Adapter.AdapterPostDeployment.Entities.Relational;
using Prirenor.Metadata.Adapter.AdapterPostDeployment.EntityValues;
using Prirenor.Metadata.Adapter.AdapterPostDeployment.ExceptionHandling;
using Prirenor.Metadata.Adapter.Interfaces;
using Prirenor.Metadata.Entities;
using Prirenor.Metadata.Provider;
using Prirenor.Injection.Attributes;
using Prirenor.MD.Persistence;
using System;
using System.Data;
using Prirenor.DA;
using System.Linq;

namespace Prirenor.Metadata.Adapter.AdapterPostDeployment.Entities
{
    /// <summary>
    /// Service for common interaccion with entities
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    internal class EntityCommonService : IEntityCommonService
    {
        #region Properties

        /// <summary>
        /// The entity values adapter
        /// </summary>
        private readonly IEntityValuesAdapter _entityValuesAdapter;

        /// <summary>
        /// The data provider factory
        /// </summary>
        private IDataProviderFactory _dataProviderFactory;

        /// <summary>
        /// The attribute data type resolver.
        /// </summary>
        private readonly IAdapterAttributeDataTypeResolver _attributeDataTypeResolver;

        #endregion Properties

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="EntityCommonService" /> class.
        /// </summary>
        /// <param name="entityValuesAdapter">The entity values adapter.</param>
        /// <param name="dataProviderFactory">The data provider factory.</param>
        /// <param name="attributeDataTypeResolver">The attribute data type resolver.</param>
        public EntityCommonService(IEntityValuesAdapter entityValuesAdapter, IDataProviderFactory dataProviderFactory, IAdapterAttributeDataTypeResolver attributeDataTypeResolver)
        {
            _entityValuesAdapter = entityValuesAdapter;
            _dataProviderFactory = dataProviderFactory;
            _attributeDataTypeResolver = attributeDataTypeResolver;
        }

        #endregion Constructor

        #region IEntityCommonService implementation

        /// <summary>
        /// Gets the relational objects form entity value.
        /// </summary>
        /// <param name="_relationalObjects">The relational objects.</param>
        /// <param name="catalogObjectsSet">The catalog repository.</param>
        /// <param name="relationGuidId">The relation global unique identifier identifier.</param>
        /// <param name="cConfiguration">The configuration.</param>
        /// <returns>A IList IRelationalObject.</returns>
        public List<IRelationalObject> GetRelationalObjectsFormEntityValue(List<IRelationalObject> _relationalObjects
            , CatalogObjectsSet catalogObjectsSet, IRelationGuidId relationGuidId, CConfiguration cConfiguration)
        {
            // Both properties get lazy sequences over _relationalObjects, filtered only when the
            // adapter enumerates them. The list must not change while that happens, or enumeration
            // throws InvalidOperationException.
            _entityValuesAdapter.RelationalEntities = GetEnumerableRelationalTypeFromRelationalObjects<EntityRelationalAdapter>(_relationalObjects);
            _entityValuesAdapter.RelationalAttribs = GetEnumerableRelationalTypeFromRelationalObjects<AttribRelationalAdapter>(_relationalObjects);
            // The result is cast directly to List<IRelationalObject>. If the adapter returns any
            // other IEnumerable type, this cast throws InvalidCastException.
            return (List<IRelationalObject>)((IAdapter)_entityValuesAdapter).GetRelationalObjects(catalogObjectsSet, relationGuidId, cConfiguration);
        }

        /// <summary>
        /// Gets the enumerable relational type from relational objects.
        /// </summary>
        /// <typeparam name="RelationalType">The type of the relational type.</typeparam>
        /// <param name="relationalObjects">The relational objects.</param>
        /// <returns>A IList RelationalType.</returns>
        public IEnumerable<RelationalType> GetEnumerableRelationalTypeFromRelationalObjects<RelationalType>(List<IRelationalObject> relationalObjects)
        {
            // This is an iterator, so nothing runs until the caller enumerates. A null list
            // therefore fails on first enumeration, not at the call, and later additions to the
            // list show up in any later enumeration.
            foreach (var relationalObject in relationalObjects)
            {
                // Items of other types are skipped silently, and null items never match the is
                // check. The result keeps the list's order.
                if (relationalObject is RelationalType)
                {
                    yield return (RelationalType)relationalObject;
                }
            }
        }

        /// <summary>
        /// Builds the and add relational object list.
        /// </summary>
        /// <param name="catalogObjectsSet">The catalog repository.</param>
        /// <param name="relationGuidId">The relation unique identifier.</param>
        /// <param name="catalogEntities">The catalog entities.</param>
        /// <param name="relationalObjects">The relational objects.</param>
        public void BuildAndAddRelationalObjectList(CatalogObjectsSet catalogObjectsSet, IRelationGuidId relationGuidId, List<Entity> catalogEntities, List<Attrib> catalogAttribs, List<IRelationalObject> relationalObjects, List<Provider.Provider> providers, Prirenor.DA.CConfiguration configuration)
        {
            // One provider is created per call. It supplies the provider type for attribute
            // mapping and runs the key lookup queries below.
            var dataProvider = this._dataProviderFactory.CreateDataProvider(configuration);
            // Adapt entities
            AdaptCatalogEntities(relationGuidId, catalogEntities, catalogAttribs, relationalObjects, providers, this._dataProviderFactory);

            // Adapt attribs
            AdaptCatalogAttribs(catalogObjectsSet, new AttribMapperContext(relationGuidId, dataProvider.ProviderType, this._attributeDataTypeResolver, catalogEntities), relationalObjects);

            // Adapt facts
            AdaptCatalogFacts(catalogObjectsSet, relationGuidId, relationalObjects);

            // Adapt business keys
            AdaptBusinessKeys(relationGuidId, catalogEntities, relationalObjects, dataProvider);

            // Adapt entity keys
            AdaptEntityKeys(relationGuidId, catalogEntities, relationalObjects, dataProvider);

            // Adapt EntityEx
            AdaptEntityExs(relationGuidId, catalogEntities, relationalObjects, dataProvider);

            // Adapt Entity schemas
            var catalogEntitySchemas = catalogObjectsSet.EntitySchemas;
            // Schemas are adapted before their stylesheets, and the same catalog list is passed to
            // the stylesheet mapper as context. Because of this, every schema record comes before
            // any stylesheet record in relationalObjects.
            AdaptEntitySchemas(relationGuidId, catalogEntitySchemas, relationalObjects);

            // Adapt EntitySchemaXsl
            AdaptEntitySchemaXsls(catalogObjectsSet, relationGuidId, catalogEntitySchemas, relationalObjects);
        }

        /// <summary>
        /// Builds the and add relational object list (with interface IRelationalObjectUtil)
        /// </summary>
        /// <param name="catalogObjectsSet">The catalog repository</param>
        /// <param name="relationalObjectUtil">Relational ObjectUtil</param>
        /// <param name="relationalObjects">The relational objects.</param>
        public void BuildAndAddRelationalObjectList(CatalogObjectsSet catalogObjectsSet, IRelationalObjectUtil relationalObjectUtil, List<IRelationalObject> relationalObjects, Prirenor.DA.CConfiguration configuration)
        {
            // This must run first. MapFromCatalog on each adapter below reads the catalog, key and
            // provider-type settings that this call puts into relationalObjectUtil.
            LoadRelationalTargetData(catalogObjectsSet, relationalObjectUtil, configuration);

            // Adapt entities
            var entitiesWithDependencies = AdaptCatalogEntities(catalogObjectsSet.EntitiesCatalog, relationalObjectUtil, relationalObjects);

            // Adapt attribs
            AdaptCatalogAttribs(catalogObjectsSet.AttribsCatalog, relationalObjectUtil, relationalObjects);

            // Adapt facts
            AdaptCatalogFacts(catalogObjectsSet.FactsCatalog, relationalObjectUtil, relationalObjects);

            // Adapt keys
            AdaptKeys(entitiesWithDependencies, relationalObjects);

            // Adapt Entity schemas
            AdaptEntitySchemas(catalogObjectsSet.EntitySchemasCatalog, relationalObjectUtil, relationalObjects);

            // Adapt EntitySchemaXsl
            AdaptEntitySchemaXsls(catalogObjectsSet.EntitySchemaXslsCatalog, relationalObjectUtil, relationalObjects);
        }

        #endregion IEntityCommonService implementation

        /// <summary>
        /// Runs the script to create the unique key in the database
        /// </summary>
        /// <param name="dataProvider">data provider to access the database</param>
        /// <param name="uniqueExecScript">script to runt</param>
        /// <exception cref="Prirenor.Metadata.Adapter.AdapterPostDeployment.ExceptionHandling.ImportException">
        /// Incoming Exception encapsulated to avoid diferent underline ADO layer errors 
        /// </exception>
        public void RunScript(IDataProvider dataProvider, string uniqueExecScript)
        {
            // A null or empty script is a silent no-op: nothing runs and nothing is thrown.
            if (!string.IsNullOrEmpty(uniqueExecScript))
            {
                try
                {
                    dataProvider.RunQuery(uniqueExecScript);
                }
                catch (Exception ex)
                {
                    // The inner exception keeps the script text together with the original
                    // provider exception. The full ADO error stays available after wrapping.
                    var innerEx = new System.Exception(string.Format("Error executing: {0}", uniqueExecScript), ex);

                    // Any provider failure, whatever its exception type, reaches callers as
                    // ImportException with ScriptExecution. Callers can catch one type instead of
                    // provider-specific ones.
                    throw new ImportException(
                        DependenciesErrorType.ScriptExecution,
                        string.Format("Exception runing the next script:{0}{1}{2}", uniqueExecScript, Environment.NewLine, ex.Message),
                        innerEx);
                }
            }
        }

        /// <summary>
        /// Loads the providers relative to entity guids.
        /// </summary>
        /// <param name="providers">The providers.</param>
        /// <returns>Dictionary guid relative guid provider.</returns>
        private Dictionary<Guid?, Guid> LoadGuidSystemRelativeToProviderGuid(List<Provider.Provider> providers)
        {
            // The map goes from a provider's own Id to its ParentId. The entity mapper receives it
            // as GuidSystemRelativeToProviderGuid.
            var dictionary = new Dictionary<Guid?, Guid>();
            foreach (var provider in providers)
            {
                // Value throws InvalidOperationException if Id or ParentId is null, so every
                // provider must have both set.
                var entityGuid = provider.Id.Value;
                var providerGuid = provider.ParentId.Value;
                // Add throws ArgumentException when two providers share an Id.
                dictionary.Add(entityGuid, providerGuid);
            }

            return dictionary;
        }

        /// <summary>
        /// Loads the display attributes relative to guids.
        /// </summary>
        /// <param name="attribs">The attribs.</param>
        /// <returns>Dictionary</returns>
        private Dictionary<Guid?, string> LoadDisplayAttributesRelativeToGuids(IEnumerable<Attrib> attribs)
        {
            // The map goes from attrib Id to CatalogName. The entity mapper uses it to resolve
            // display attribute names.
            var dictionaryDiplayAttributes = new Dictionary<Guid?, string>();
            foreach (var attrib in attribs)
            {
                var attribName = attrib.CatalogName;
                var guid = attrib.Id.Value;
                // The indexer is used instead of Add, so a duplicate Id does not throw: the last
                // attrib read wins. A null Id still throws from Value.
                dictionaryDiplayAttributes[guid] = attribName;
            }

            return dictionaryDiplayAttributes;
        }

        /// <summary>
        /// Adapts the catalog entities.
        /// </summary>
        /// <param name="relationGuidId">The relation global unique identifier identifier.</param>
        /// <param name="catalogEntities">The catalog entities.</param>
        /// <param name="attribs">The attribs.</param>
        /// <param name="relationalObjects">The relational objects.</param>
        /// <param name="providers">The providers.</param>
        private void AdaptCatalogEntities(IRelationGuidId relationGuidId, IEnumerable<Entity> catalogEntities, IEnumerable<Attrib> attribs, List<IRelationalObject> relationalObjects, List<Provider.Provider> providers, IDataProviderFactory dataProviderFactory)
        {
            // The dictionary contains the display attribute name
            var dictionaryDiplayAttributes = this.LoadDisplayAttributesRelativeToGuids(attribs);
            // One context is shared by every entity in the loop, so both dictionaries are built
            // once per call.
            var entityMapperContext = new EntityMapperContext()
            {
                RelationGuidId = relationGuidId,
                DisplayAttributeRelativeToGuid = dictionaryDiplayAttributes,
                GuidSystemRelativeToProviderGuid = this.LoadGuidSystemRelativeToProviderGuid(providers)
            };

            // Entities with a parent are held back here so that all root entities go into
            // relationalObjects first.
            var entitiesWithDependencies = new List<EntityRelationalAdapter>();

            foreach (var catalogEntity in catalogEntities)
            {
                var relationalEntity = EntityMapper.BuildRelationalObjectFromCatalogObject(catalogEntity, entityMapperContext);
       
                // EntType 3 is the only type that keeps a null Extend. Every other type gets a
                // null Extend replaced by 0.
                if (relationalEntity.EntType != 3)
                {
                    if (relationalEntity.Extend == null)
                    {
                        relationalEntity.Extend = 0;
                    }
                }

                // Any parent id makes the entity deferred. It is added later, not in catalog
                // order.
                if (relationalEntity.IdParentEnt.HasValue)
                {
                    entitiesWithDependencies.Add(relationalEntity);
                    continue;
                }

                relationalObjects.Add(relationalEntity);
            }

            // Children are appended after all roots, sorted by parent id in ascending order.
            // OrderBy is stable, so children with the same parent keep their catalog order. For
            // example, children with parents 7, 3, 7 are added as 3, 7, 7.
            relationalObjects.AddRange(entitiesWithDependencies.OrderBy(parent => parent.IdParentEnt));
        }

        /// <summary>
        /// Adapts the catalog entities.
        /// </summary>
        /// <param name="entites">The entites.</param>
        /// <param name="relationalObjectUtil">physically associated with different underlining structures</param>
        /// <param name="relationalObjects">The relational objects.</param>
        private List<EntityRelationalAdapter> AdaptCatalogEntities(List<CatalogObject> entites, IRelationalObjectUtil relationalObjectUtil, List<IRelationalObject> relationalObjects)
        {
            // Two separate lists: one decides where the entity goes in relationalObjects, the
            // other decides whether its keys are emitted later. An entity can be in both.
            var entitiesWithDependencies = new List<EntityRelationalAdapter>();
            var entitiesWithKeys = new List<EntityRelationalAdapter>();

            foreach (var entity in entites)
            {
                var relationalEntity = new EntityRelationalAdapter();
                relationalEntity.MapFromCatalog(entity, relationalObjectUtil);

                // Same Extend rule as the other overload: only EntType 3 may keep a null Extend,
                // otherwise it becomes 0.
                if (relationalEntity.EntType != 3)
                {
                    if (relationalEntity.Extend == null)
                    {
                        relationalEntity.Extend = 0;
                    }
                }

                // Children are deferred so that every root entity comes before them in
                // relationalObjects.
                if (relationalEntity.IdParentEnt.HasValue)
                {
                    entitiesWithDependencies.Add(relationalEntity);
                }
                else
                {
                    relationalObjects.Add(relationalEntity);
                }

                // Saves if relational entity contains any Businesskeys, EntityKeys or EntityExs

                if (relationalEntity.BusinessKeys.Any() ||
                    relationalEntity.EntityKeys.Any() ||
                    relationalEntity.EntityExs.Any())
                {
                    // Entities are collected here whether or not they have a parent. The caller
                    // passes this list to AdaptKeys to emit their key records after all entities,
                    // attribs and facts.
                    entitiesWithKeys.Add(relationalEntity);
                }
            }

            // Children go after all roots, ordered by ascending parent id. Entities with the same
            // parent keep their catalog order.
            relationalObjects.AddRange(entitiesWithDependencies.OrderBy(parent => parent.IdParentEnt));
            return entitiesWithKeys;
        }

        /// <summary>
        /// Creates the relational objects from attribute catalog
        /// </summary>
        /// <param name="catalogObjectsSet">The catalog repository</param>
        /// <param name="attribMapperContext"></param>
        /// <param name="relationalObjects"></param>
        private void AdaptCatalogAttribs(CatalogObjectsSet catalogObjectsSet, AttribMapperContext attribMapperContext,
            List<IRelationalObject> relationalObjects)
        {
            foreach (var attrib in catalogObjectsSet.Attribs)
            {
                // Every attrib is added in catalog order. The shared context carries the provider
                // type and the full entity list to the mapper.
                relationalObjects.Add(AttribMapper.BuildRelationalObjectFromCatalogObject(attrib,
                attribMapperContext));
            }
        }

        /// <summary>
        /// Adapts the catalog attribs.
        /// </summary>
        /// <param name="attributes">The attribs.</param>
        /// <param name="relationalObjectUtil">physically associated with different underlining structures</param>
        /// <param name="relationalObjects">The relational objects.</param>
        private void AdaptCatalogAttribs(List<CatalogObject> attributes, IRelationalObjectUtil relationalObjectUtil,
            List<IRelationalObject> relationalObjects)
        {
            foreach (var attribs in attributes)
            {
                var relationalAttribs = new AttribRelationalAdapter();
                // Mapping reads the dictionaries that LoadRelationalTargetData put into
                // relationalObjectUtil.
                relationalAttribs.MapFromCatalog(attribs, relationalObjectUtil);
                relationalObjects.Add(relationalAttribs);
            }
        }

        /// <summary>
        /// Creates the relational objects from fact catalog
        /// </summary>
        /// <param name="catalogObjectsSet">The catalog repository</param>
        /// <param name="relationGuidId">The relation unique identifier.</param>
        /// <param name="relationalObjects">The relational objects.</param>
        private void AdaptCatalogFacts(CatalogObjectsSet catalogObjectsSet, IRelationGuidId relationGuidId,
            List<IRelationalObject> relationalObjects)
        {
            foreach (var fact in catalogObjectsSet.Facts)
            {
                // Facts are added in catalog order, after all entities and attribs.
                relationalObjects.Add(FactMapper.BuildRelationalObjectFromCatalogObject(fact,
                    relationGuidId));
            }
        }
        /// <summary>
        /// Adapts the catalog facts.
        /// </summary>
        /// <param name="facts">The facts.</param>
        /// <param name="relationalObjectUtil">physically associated with different underlining structures</param>
        /// <param name="relationalObjects">The relational objects.</param>
        private void AdaptCatalogFacts(List<CatalogObject> facts, IRelationalObjectUtil relationalObjectUtil, List<IRelationalObject> relationalObjects)
        {
            foreach (var fact in facts)
            {
                var relationalFacts = new FactRelationalAdapter();
                // Mapping depends on the catalog dictionary set in LoadRelationalTargetData.
                relationalFacts.MapFromCatalog(fact, relationalObjectUtil);
                relationalObjects.Add(relationalFacts);
            }
        }

        /// <summary>
        /// Loads the relational target data from the database.
        /// </summary>
        /// <param name="catalogObjectsSet">The catalog repository.</param>
        /// <param name="relationalObjectUtil">The relational object util.</param>
        /// <param name="configuration">The configuration.</param>
        private void LoadRelationalTargetData(CatalogObjectsSet catalogObjectsSet, IRelationalObjectUtil relationalObjectUtil, CConfiguration configuration)
        {
            // Load dictionary query prirenor_catalog entities guids relative to entity id

            var entityCatalogs = new Dictionary<Guid, CatalogObject>();

            // Entities, facts, attribs and providers share one dictionary keyed by catalog Id. An
            // Id that repeats within or across these four lists makes Add throw ArgumentException.
            catalogObjectsSet.EntitiesCatalog.ForEach(x => entityCatalogs.Add(x.Id, x));
            catalogObjectsSet.FactsCatalog.ForEach(x => entityCatalogs.Add(x.Id, x));
            catalogObjectsSet.AttribsCatalog.ForEach(x => entityCatalogs.Add(x.Id, x));
            catalogObjectsSet.ProvidersCatalog.ForEach(x => entityCatalogs.Add(x.Id, x));

            // Get the data from target

            var dataProvider = _dataProviderFactory.CreateDataProvider(configuration);
            // The provider type comes from the configuration, not from the data provider created
            // just above.
            relationalObjectUtil.SetProviderType(configuration.ProviderType);
            relationalObjectUtil.SetCatalogDictionary(entityCatalogs);
            // These tables supply the existing target identifiers, so key records for pairs
            // already in the database can reuse them.
            relationalObjectUtil.SetBusinessKeysDictionary(LoadDictionaryComposedKeys(dataProvider, "EntityBizKey"));
            relationalObjectUtil.SetEntityKeysDictionary(LoadDictionaryComposedKeys(dataProvider, "EntityKey"));
            // EntityEx has a single-column key, so it uses the flat idEnt-to-guid loader.
            relationalObjectUtil.SetEntityExDictionary(LoadDictionaryKeys(dataProvider, "EntityEx"));
        }

        /// <summary>
        /// Creates a dictionary entity identify guid relative to table key data with columns entity id and attrib id.
        /// </summary>
        /// <param name="dataProvider">The data provider.</param>
        /// <param name="tableName">Name of the table.</param>
        /// <returns>A Dictionary(int, Dictionary(int, Guid))</returns>
        private Dictionary<int, Dictionary<int, Guid>> LoadDictionaryComposedKeys(IDataProvider dataProvider, string tableName)
        {
            var dictionaryIdEntity = new Dictionary<int, Dictionary<int, Guid>>();
            // The table name is used both as the table and as the guid column suffix. For example,
            // "EntityKey" gives "select idEnt, idAttrib, guidEntityKey from EntityKey". Only the
            // fixed table names passed by this class should reach here.
            var resultSet = dataProvider.RunQuery(string.Format("select idEnt, idAttrib, guid{0} from {1}", tableName, tableName), string.Format("idAttribIdEntityGuids{0}", tableName));
            // Columns are read by position, in the order of the select list above.
            var rows = resultSet.Tables[0].Rows;

            foreach (DataRow row in rows)
            {
                // Values are converted through ToString. A DBNull becomes an empty string and
                // fails with FormatException, in Convert.ToInt32 or in the Guid constructor.
                var entityId = Convert.ToInt32(row[0].ToString());
                // The inner map is created on first sight of an entity id, so entities without
                // rows get no entry at all.
                if (!dictionaryIdEntity.ContainsKey(entityId))
                {
                    dictionaryIdEntity.Add(entityId, new Dictionary<int, Guid>());
                }

                // The indexer means a repeated (idEnt, idAttrib) pair overwrites the earlier guid,
                // and the last row wins.
                dictionaryIdEntity[entityId][Convert.ToInt32(row[1].ToString())] = new Guid(row[2].ToString());
            }

            return dictionaryIdEntity;
        }

        /// <summary>
        /// Creates a dictionary entity identify guid relative to table key data with columns entity id and attrib id.
        /// </summary>
        /// <param name="dataProvider">The data provider.</param>
        /// <param name="tableName">Name of the table.</param>
        /// <returns>A Dictionary(int, Guid)</returns>
        private Dictionary<int, Guid> LoadDictionaryKeys(IDataProvider dataProvider, string tableName)
        {
            var dictionaryIdEntity = new Dictionary<int, Guid>();

            // The result table is named "x" and looked up by that name, not by position.
            var resultSet = dataProvider.RunQuery(string.Format("select idEnt, guid{0} from {1}", tableName, tableName), "x");
            var rows = resultSet.Tables["x"].Rows;

            foreach (DataRow row in rows)
            {
                // Add throws ArgumentException if idEnt repeats in the table. Each entity may have
                // at most one row.
                dictionaryIdEntity.Add(Convert.ToInt32(row[0]), new Guid(row[1].ToString()));
            }

            return dictionaryIdEntity;
        }

        /// <summary>
        /// Adapts the catalog business keys.
        /// </summary>
        /// <param name="relationGuidId">The relation global unique identifier identifier.</param>
        /// <param name="entityCatalogs">The entity catalogs.</param>
        /// <param name="relationalObjects">The relational objects.</param>
        /// <param name="dataProvider">The data provider.</param>
        private void AdaptBusinessKeys(IRelationGuidId relationGuidId, List<Entity> entityCatalogs, List<IRelationalObject> relationalObjects, IDataProvider dataProvider)
        {
            // Existing identifiers are loaded once and shared across all entities. The mapper can
            // then reuse a stored guid for an (entity, attrib) pair already present.
            var dictionaryBusinessKeys = LoadDictionaryBusinessKeyGuids(dataProvider);

            foreach (var entityCatalog in entityCatalogs)
            {
                // The mapper can return several business keys per entity, added in catalog entity
                // order.
                relationalObjects.AddRange(BusinessKeyMapper.BuildRelationalObjectFromCatalogObject(entityCatalog, relationGuidId, dictionaryBusinessKeys));
            }
        }

        /// <summary>
        /// Loads the dictionary business key guids.
        /// </summary>
        /// <param name="dataProvider">The data provider.</param>
        /// <returns>Dictionary entity as key and guid as value.</returns>
        private Dictionary<EntityAttribId, Guid> LoadDictionaryBusinessKeyGuids(IDataProvider dataProvider)
        {
            var dictionaryComposedEntityGuidIdentifier = new Dictionary<EntityAttribId, Guid>();
            // The table name here is fixed, unlike the composed loader.
            var result = dataProvider.RunQuery("select idEnt, idAttrib, guidEntityBizKey from ENTITYBIZKEY", "idAttribIdEntityGuidsBusinessKey");
            var rows = result.Tables[0].Rows;
            foreach (DataRow row in rows)
            {
                // A duplicate (idEnt, idAttrib) pair overwrites silently, and the last row wins.
                dictionaryComposedEntityGuidIdentifier[new EntityAttribId(Convert.ToInt32(row[0].ToString()), Convert.ToInt32(row[1].ToString()))] = new Guid(row[2].ToString());
            }

            return dictionaryComposedEntityGuidIdentifier;
        }

        /// <summary>
        /// Adapts the catalog entity keys.
        /// </summary>
        /// <param name="relationGuidId">The relation global unique identifier identifier.</param>
        /// <param name="entityCatalogs">The entity catalogs.</param>
        /// <param name="relationalObjects">The relational objects.</param>
        /// <param name="dataProvider">The data provider.</param>
        private void AdaptEntityKeys(IRelationGuidId relationGuidId, List<Entity> entityCatalogs, List<IRelationalObject> relationalObjects, IDataProvider dataProvider)
        {
            var dictionaryEntityKeys = LoadDictionaryEntityKeyGuids(dataProvider);
            foreach (var entityCatalog in entityCatalogs)
            {
                var entityKeys = EntityKeyMapper.BuildRelationalObjectFromCatalogObject(entityCatalog, relationGuidId, dictionaryEntityKeys);
                // A null result means the entity has no entity keys. It is skipped instead of
                // passed to AddRange, which would throw.
                if (entityKeys != null)
                {
                    relationalObjects.AddRange(entityKeys);
                }
            }
        }

        /// <summary>
        /// Loads the dictionary entity key guids.
        /// </summary>
        /// <param name="dataProvider">The data provider.</param>
        /// <returns>A Dictionary(EntityAttribId, Guid)</returns>
        private Dictionary<EntityAttribId, Guid> LoadDictionaryEntityKeyGuids(IDataProvider dataProvider)
        {
            var dictionaryComposedEntityGuidIdentifier = new Dictionary<EntityAttribId, Guid>();
            // Columns are read by position, in the order of the select list.
            var result = dataProvider.RunQuery("select idEnt, idAttrib, guidEntityKey from ENTITYKEY", "idAttribIdEntityGuidsEntityKey");
            var rows = result.Tables[0].Rows;
            foreach (DataRow row in rows)
            {
                // A duplicate (idEnt, idAttrib) pair overwrites silently, and the last row wins.
                dictionaryComposedEntityGuidIdentifier[new EntityAttribId(Convert.ToInt32(row[0].ToString()), Convert.ToInt32(row[1].ToString()))] = new Guid(row[2].ToString());
            }

            return dictionaryComposedEntityGuidIdentifier;
        }

        /// <summary>
        /// Adapts the catalog entity exs.
        /// </summary>
        /// <param name="relationGuidId">The relation global unique identifier identifier.</param>
        /// <param name="entityCatalogs">The entity catalogs.</param>
        /// <param name="relationalObjects">The relational objects.</param>
        /// <param name="dataProvider">The data provider.</param>
        private void AdaptEntityExs(IRelationGuidId relationGuidId, List<Entity> entityCatalogs, List<IRelationalObject> relationalObjects, IDataProvider dataProvider)
        {
            var entityExMapperContext = new EntityExMapperContext();

            // Creates the dictionary to relate entity with entityEx
            entityExMapperContext.RelationGuidId = relationGuidId;
            // This is loaded once per call and shared through the context for every entity.
            var dictionaryEntityExGuid = LoadEntityExGuidRelativeToEntityId(dataProvider);
            entityExMapperContext.EntityExGuidRelativeToEntityId = dictionaryEntityExGuid;
            foreach (var entityCatalog in entityCatalogs)
            {
                var entityEx = EntityExMapper.BuildRelationalObjectFromCatalogObject(entityCatalog, entityExMapperContext);
                // A null result means the entity has no extension, so nothing is added.
                if (entityEx != null)
                {
                    relationalObjects.Add(entityEx);
                }
            }
        }

        /// <summary>
        /// Gets the prirenor_catalog entity ex guid relative to entity id.
        /// </summary>
        /// <param name="dataProvider">The data provider.</param>
        /// <returns>A Dictionary(int, Guid)</returns>
        private Dictionary<int, Guid> LoadEntityExGuidRelativeToEntityId(IDataProvider dataProvider)
        {
            // Unlike the other loaders, the columns here are read by name, so the select list's
            // aliases must stay "idEnt" and "guidEntityEx".
            var result = dataProvider.RunQuery("select idEnt, guidEntityEx from EntityEx", "x");
            var tableResult = result.Tables["x"];
            var dictionaryEntityExGuid = new Dictionary<int, Guid>();
            foreach (DataRow row in tableResult.Rows)
            {
                var guidEntityBuilder = new Guid(row["guidEntityEx"].ToString());
                // Add throws ArgumentException when an idEnt appears twice.
                dictionaryEntityExGuid.Add(Convert.ToInt32(row["idEnt"]), guidEntityBuilder);
            }

            return dictionaryEntityExGuid;
        }

        /// <summary>
        /// Adapts the keys of entities.
        /// </summary>
        /// <param name="entitiesWithDependencies">The entities with dependencies.</param>
        /// <param name="relationalObjects">The relational objects.</param>
        public void AdaptKeys(List<EntityRelationalAdapter> entitiesWithDependencies, List<IRelationalObject> relationalObjects)
        {
            // For each entity, records are appended in a fixed order: business keys, then entity
            // keys, then extensions. Everything follows all entities, attribs and facts already in
            // the list.
            foreach (var relationalEntity in entitiesWithDependencies)
            {
                relationalObjects.AddRange(relationalEntity.BusinessKeys);
                relationalObjects.AddRange(relationalEntity.EntityKeys);
                relationalObjects.AddRange(relationalEntity.EntityExs);
            }
        }

        /// <summary>
        /// Adapts the catalog entity schemas
        /// </summary>
        /// <param name="relationGuidId">the relation id</param>
        /// <param name="entitySchemas">The entity schemas.</param>
        /// <param name="relationalObjects">The relational objects.</param>
        private void AdaptEntitySchemas(IRelationGuidId relationGuidId, List<EntitySchema> entitySchemas, List<IRelationalObject> relationalObjects)
        {
            // Schemas are added in catalog order.
            foreach (var entitySchema in entitySchemas)
            {
                relationalObjects.Add(EntitySchemaMapper.BuildRelationalObjectFromCatalogObject(entitySchema, relationGuidId));
            }
        }

        /// <summary>
        /// Adapts the catalog entity schemas
        /// </summary>
        /// <param name="entitySchemas"></param>
        /// <param name="relationalObjectUtil">physically associated with different underlining structures</param>
        /// <param name="relationalObjects"></param>
        private void AdaptEntitySchemas(List<CatalogObject> entitySchemas, IRelationalObjectUtil relationalObjectUtil,
            List<IRelationalObject> relationalObjects)
        {
            foreach (var entitySchema in entitySchemas)
            {
                var relationalEntitySchemaRules = new EntitySchemaRelationalAdapter();
                // Mapping reads the state set on relationalObjectUtil before the adapt steps.
                relationalEntitySchemaRules.MapFromCatalog(entitySchema, relationalObjectUtil);
                relationalObjects.Add(relationalEntitySchemaRules);
            }
        }
        /// <summary>
        /// Adapts the catalog entity schema xsl.
        /// </summary>
        /// <param name="catalogObjectsSet">The catalog repository.</param>
        /// <param name="relationGuidId">The relation global unique identifier identifier.</param>
        /// <param name="entitySchemas">The entity schemas.</param>
        /// <param name="relationalObjects">The relational objects.</param>
        private void AdaptEntitySchemaXsls(CatalogObjectsSet catalogObjectsSet, IRelationGuidId relationGuidId, List<EntitySchema> entitySchemas, List<IRelationalObject> relationalObjects)
        {
            var entityXslCatalogs = catalogObjectsSet.EntitySchemaXsls;
            // Every stylesheet mapper call receives the complete schema list.
            var entitySchemaXlxMapperContext = new EntitySchemaXslMapperContext()
            {
                EntitySchemas = entitySchemas,
                RelationGuidId = relationGuidId
            };
            foreach (var entityXslCatalog in entityXslCatalogs)
            {
                // Stylesheets are added in catalog order, after all schemas.
                relationalObjects.Add(EntitySchemaMapperXsl.BuildRelationalObjectFromCatalogObject(entityXslCatalog, entitySchemaXlxMapperContext));
            }
        }
        /// <summary>
        /// Adapts the catalog entity schema xsl.
        /// </summary>
        /// <param name="entitySchemasXsl">entity xsl catalog</param>
        /// <param name="relationalObjectUtil">physically associated with different underlining structures</param>
        /// <param name="relationalObjects">The relational objects.</param>
        private void AdaptEntitySchemaXsls(List<CatalogObject> entitySchemasXsl,
            IRelationalObjectUtil relationalObjectUtil, List<IRelationalObject> relationalObjects)
        {
            foreach (var entitySchema in entitySchemasXsl)
            {
                var relationalEntityXsl = new EntitySchemaXslRelationalAdapter();
                // The loop variable is a stylesheet catalog object despite its name. It is mapped
                // through the stylesheet adapter.
                relationalEntityXsl.MapFromCatalog(entitySchema, relationalObjectUtil);
                relationalObjects.Add(relationalEntityXsl);
            }
        }
    }
}
