/*
 * Turns entity-value records into relational objects. Callers first assign RelationalEntities and
 * RelationalAttribs. Each GetRelationalObjects variant then passes them to the loader, which
 * merges them with system entities and attributes read from the database into one GUID-keyed
 * lookup set, and maps every value against that set. In the EntityValue paths, values are grouped
 * by parent and processed in a fixed priority order, so the eight listed parents come before any
 * others. After a pass through SaveRelationalObjects both assigned collections are cleared, so
 * they must be set again before the next call.
 */
using System;
using System.Collections.Generic;
using Prirenor.DA;
using Prirenor.Injection;
using Prirenor.Injection.Attributes;
using Prirenor.Metadata.Adapter.AdapterPostDeployment.EntityValues.Entities.Relational;
using Prirenor.Metadata.Adapter.AdapterPostDeployment.EntityValues.Entities.Relational.Set;
using Prirenor.Metadata.Adapter.AdapterPostDeployment.EntityValues.Mappers;
using Prirenor.Metadata.Adapter.AdapterPostDeployment.Entities.Relational;
using Prirenor.Metadata.Adapter.Interfaces;
using Prirenor.Metadata.Entities.Values;
using Prirenor.MD.Persistence;
using Prirenor.Catalog;
using System.Linq;

namespace Prirenor.Metadata.Adapter.AdapterPostDeployment.EntityValues
{
    /// <summary>
    /// Registered as transient, so each resolution gets its own instance; the two collections below
    /// are per-instance state set between construction and a GetRelationalObjects call.
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Transient)]
    internal class EntityValuesAdapter : IEntityValuesAdapter
    {

        private readonly ILoaderEntityValuesAdapter _loaderEntityValuesAdapter;
        private readonly IDataProviderFactory _dataProviderFactory;
        private readonly IRelationGuidId _relationGuidId;

        /// <summary>
        /// Null until RelationalEntities is set, and reset to null by SaveRelationalObjects; a load
        /// made while it is null fails in the loader's ToDictionary call.
        /// </summary>
        private IEnumerable<EntityRelationalAdapter> _relationalEntities;
        private IEnumerable<AttribRelationalAdapter> _relationalAttribs;

        public EntityValuesAdapter(IDataProviderFactory dataProviderFactory, ILoaderEntityValuesAdapter loaderEntityValuesAdapter, IRelationGuidId relationGuidId)
        {
            _dataProviderFactory = dataProviderFactory;
            _loaderEntityValuesAdapter = loaderEntityValuesAdapter;
            _relationGuidId = relationGuidId;
        }

        public IEnumerable<EntityRelationalAdapter> RelationalEntities
        {
            set { _relationalEntities = value; }
        }

        public IEnumerable<AttribRelationalAdapter> RelationalAttribs
        {
            set { _relationalAttribs = value; }
        }

        /// <summary>
        /// Behaves as the four-argument overload with isDeployment false; the mapping uses the
        /// injected _relationGuidId field.
        /// </summary>
        public IEnumerable<IRelationalObject> GetRelationalObjects(CatalogObjectsSet catalogObjectsSet, IRelationGuidId relationGuidId, CConfiguration cConfiguration)
        {
            var relationalObjects = new List<IRelationalObject>();
            var entityValues = catalogObjectsSet.EntityValues;

            var entityValuesRelationalSetAdapter = _loaderEntityValuesAdapter.LoadData(_relationalEntities, _relationalAttribs, cConfiguration);

            AdaptCatalogEntityValues(relationalObjects, entityValuesRelationalSetAdapter, entityValues, cConfiguration, false);

            return SaveRelationalObjects(catalogObjectsSet, relationalObjects, entityValues, entityValuesRelationalSetAdapter);
        }

        public IEnumerable<IRelationalObject> GetRelationalObjects(CatalogObjectsSet catalogObjectsSet, IRelationGuidId relationGuidId, CConfiguration cConfiguration, bool isDeployment)
        {
            var relationalObjects = new List<IRelationalObject>();
            var entityValues = catalogObjectsSet.EntityValues;

            var entityValuesRelationalSetAdapter = _loaderEntityValuesAdapter.LoadData(_relationalEntities, _relationalAttribs, cConfiguration);

            AdaptCatalogEntityValues(relationalObjects, entityValuesRelationalSetAdapter, entityValues, cConfiguration, isDeployment);

            return SaveRelationalObjects(catalogObjectsSet, relationalObjects, entityValues, entityValuesRelationalSetAdapter);
        }
        /// <summary>
        /// Catalog path: puts entity and attribute adapters into one GUID-keyed dictionary, hands
        /// it and the catalog objects to relationalObjectUtil, then maps each catalog object. It
        /// does not go through SaveRelationalObjects, so the assigned collections stay set
        /// afterwards.
        /// </summary>
        public IEnumerable<IRelationalObject> GetRelationalObjects(CatalogObjectsSet catalogObjectsSet, IRelationalObjectUtil relationalObjectUtil, CConfiguration cConfiguration)
        {
            var relationalObjects = new List<IRelationalObject>();

            // ToDictionary throws ArgumentException if two catalog objects share an Id.
            var entityValuesCatalog = catalogObjectsSet.EntityValuesCatalog.ToDictionary(x => x.Id, x => x);

            var entityValuesRelationalSetAdapter = _loaderEntityValuesAdapter.LoadData(_relationalEntities, _relationalAttribs, cConfiguration);
            // Entities are added first, then attributes; Add throws if the same GUID is a key in
            // both dictionaries.
            IDictionary<Guid, IRelationalObject> relationalObjectDictionary = new Dictionary<Guid, IRelationalObject>();
            foreach (var pair in entityValuesRelationalSetAdapter.EntityRelationals)
            {
                relationalObjectDictionary.Add(pair.Key, pair.Value);
            }
            foreach (var pair in entityValuesRelationalSetAdapter.AttribRelational)
            {
                relationalObjectDictionary.Add(pair.Key, pair.Value);
            }
            // Both dictionaries must be set before mapping, because MapFromCatalog receives
            // relationalObjectUtil and resolves against them.
            relationalObjectUtil.SetCatalogDictionary(entityValuesCatalog);
            relationalObjectUtil.SetRelationalSet(relationalObjectDictionary);
            AdaptCatalogEntityValues(relationalObjects, entityValuesCatalog, relationalObjectUtil);
            return relationalObjects;
        }
        /// <summary>
        /// Same flow as the deployment overload, except that the loader's LoadDataParameterEntities
        /// runs a different attribute query.
        /// </summary>
        public IEnumerable<IRelationalObject> GetRelationalObjectsToEntityValuesParameter(CatalogObjectsSet catalogObjectsSet, IRelationGuidId relationGuidId, CConfiguration cConfiguration, bool isDeployment)
        {
            var relationalObjects = new List<IRelationalObject>();
            var entityValues = catalogObjectsSet.EntityValues;

            var entityValuesRelationalSetAdapter = _loaderEntityValuesAdapter.LoadDataParameterEntities(_relationalEntities, _relationalAttribs, cConfiguration);

            return AdaptAndSaveEntityvalue(catalogObjectsSet, cConfiguration, isDeployment, relationalObjects, entityValues, entityValuesRelationalSetAdapter);
        }

        private IEnumerable<IRelationalObject> AdaptAndSaveEntityvalue(CatalogObjectsSet catalogObjectsSet, CConfiguration cConfiguration, bool isDeployment,
                                        List<IRelationalObject> relationalObjects, List<EntityValue> entityValues, EntityValuesRelationalSetAdapter entityValuesRelationalSetAdapter)
        {
            AdaptCatalogEntityValues(relationalObjects, entityValuesRelationalSetAdapter, entityValues, cConfiguration, isDeployment);
            return SaveRelationalObjects(catalogObjectsSet, relationalObjects, entityValues, entityValuesRelationalSetAdapter);
        }
        /// <summary>
        /// Clears the assigned collections so the next call needs fresh ones, and returns the list
        /// unchanged.
        /// </summary>
        private IEnumerable<IRelationalObject> SaveRelationalObjects(CatalogObjectsSet catalogObjectsSet, List<IRelationalObject> relationalObjects, List<EntityValue> entityValues, EntityValuesRelationalSetAdapter entityValuesRelationalSetAdapter)
        {
            _relationalEntities = null;
            _relationalAttribs = null;

            return relationalObjects;
        }
        private void AdaptCatalogEntityValues(List<IRelationalObject> relationalObjects, Dictionary<Guid, CatalogObject> entityValuesCatalog, IRelationalObjectUtil relationalObjectUtil)
        {
            // ToList takes a snapshot of the values; output order follows the dictionary's
            // enumeration order.
            foreach (var entCatalog in entityValuesCatalog.Values.ToList())
            {
                var relationalObject = new EntityValuesRelationalAdapter();
                relationalObject.MapFromCatalog(entCatalog, relationalObjectUtil);
                relationalObjects.Add(relationalObject);
            }
        }
        /// <summary>
        /// One data provider is created and shared across every mapper call in the loop. The Id
        /// lookup gives the mapper access to the other values in the same batch.
        /// </summary>
        private void AdaptCatalogEntityValues(List<IRelationalObject> relationalObjects, EntityValuesRelationalSetAdapter entityValuesRelationalSetAdapter, List<EntityValue> entityValues, CConfiguration configuration, bool isDeployment)
        {
            var entityValuesDicByGuid = GetIdByGuidDictionary(entityValues);

            var dataProvider = _dataProviderFactory.CreateDataProvider(configuration);

            // SortedList enumerates in ascending key order, so listed parents (keys 0–7) are
            // mapped before unlisted ones (keys 1000 and up).
            foreach (var item in Order(entityValues))
            {
                foreach (EntityValue entityValue in item.Value)
                {
                    relationalObjects.Add(EntityValuesMapper.BuildRelationalObjects(dataProvider, entityValuesRelationalSetAdapter, entityValue, entityValuesDicByGuid, _relationGuidId, isDeployment));
                }
            }
        }
        /// <summary>
        /// Groups values by parent, with keys taken from GetOrderedList. ParentId.Value throws
        /// InvalidOperationException if any value has no parent. Keys never collide: listed GUIDs
        /// have distinct positions and unlisted ones get increasing numbers from 1000. For example,
        /// parents [X unlisted, second listed GUID, Y unlisted] get keys 1000, 1 and 1001, so the
        /// mapping order is second-listed, X, Y.
        /// </summary>
        private SortedList<int, List<EntityValue>> Order(List<EntityValue> entityValues)
        {
            var orderedList = new SortedList<int, List<EntityValue>>();
            var entityValuesById = entityValues.GroupBy(x => x.ParentId.Value).ToDictionary(g => g.Key, g => g.ToList());
            int maxIndex = 1000;
            foreach (var entityValue in entityValuesById)
            {
                int index = GetOrderedList(entityValue.Key, ref maxIndex);
                orderedList.Add(index, entityValue.Value);
            }
            return orderedList;
        }
        /// <summary>
        /// Returns the GUID's position in the fixed list, or else the current maxIndex, which it
        /// then increments through ref. The GUID is upper-cased because Guid.ToString yields
        /// lowercase hex, while the list holds uppercase strings.
        /// </summary>
        private int GetOrderedList(Guid entityGuid, ref int maxIndex)
        {
            List<string> entityOrder = new List<string>();
            entityOrder.Add("49F928B3-9DF4-423D-ADED-1FDB994A030E");
            entityOrder.Add("1C1A30C1-9141-42CC-AD53-C22CD7B22C62");
            entityOrder.Add("3BC34803-2A0E-40D8-B94B-A43B4531BE98");
            entityOrder.Add("0D76E352-63A8-46A3-B948-56E5CA2E7CF6");
            entityOrder.Add("8D1D1348-10A7-4043-B3D0-3276D59199ED");
            entityOrder.Add("977A30AE-914F-42CC-A453-BF26D7B72C69");
            entityOrder.Add("D20F5E67-2E44-4FC7-B248-BF8D6DAA07FC");
            entityOrder.Add("A83814F3-C530-4906-86CB-E0EA8F083EA2");
            int index;
            string guid = Convert.ToString(entityGuid).ToUpper();
            index = entityOrder.IndexOf(guid);
            if (index == -1)
            {
                index = maxIndex;
                maxIndex = maxIndex + 1;
            }
            return index;
        }
        /// <summary>
        /// Keys are the Ids boxed to object; a duplicate Id throws ArgumentException.
        /// </summary>
        private Dictionary<object, EntityValue> GetIdByGuidDictionary(List<EntityValue> entityValues)
        {
            return entityValues.ToDictionary(ev => (object)ev.Id);
        }
    }
}
