/*
 * Builds the list of relational objects for a set of process catalog objects, reusing entries
 * already in the caller's relationalObjects dictionary and adding new ones to it. Both overloads
 * walk the catalog objects in the order produced by ISortCatalogObjects and look each one up with
 * IRelationalObjectFinder, falling back to IMakerRelationalObject to create it. Each object is
 * then filled from the catalog data and stored under the GUID from IRelationalObjectGuidFinder.
 * The MetaDataCatalogObject overload fills objects through a mapper chosen by runtime type, while
 * the CatalogObject overload calls MapFromCatalog with a caller-supplied IRelationalObjectUtil;
 * the collected values then go to IBuilderRelationalObjectList.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Prirenor.Catalog;
using Prirenor.Injection.Attributes;
using Prirenor.Interfaces.MetadataManager;
using Prirenor.Metadata.Adapter.Interfaces;
using Prirenor.Metadata.Adapter.Process.Common;
using Prirenor.Metadata.Process.Catalog;
using Prirenor.UtilCommon;

namespace Prirenor.Metadata.Adapter.Process
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    internal class ProcessAdapter : IProcessAdapter
    {
        private readonly IRelationalObjectFinder _relationalObjectFinder;
        private readonly IMakerRelationalObject _makerRelationalObject;
        private readonly ISortCatalogObjects _sortCatalogObjects;
        private readonly IRelationalObjectMapperFactory _relationalObjectMapperFactory;
        private readonly IJsonDeserializer _jsonDeserializer;
        private readonly IBuilderRelationalObjectList _builderRelationalObjectList;
        private readonly IRelationalObjectGuidFinder _relationalObjectGuidFinder;
        private readonly IRelationGuidId _relationGuidId;

        public ProcessAdapter(
            IRelationalObjectFinder relationalObjectFinder,
            IMakerRelationalObject makerRelationalObject,
            ISortCatalogObjects sortCatalogObjects,
            IRelationalObjectMapperFactory relationalObjectMapperFactory,
            IJsonDeserializer jsonObject,
            IBuilderRelationalObjectList builderRelationalObjectList,
            IRelationalObjectGuidFinder relationalObjectGuidFinder,
            IRelationGuidId relationGuidId)
        {
            _relationalObjectFinder = relationalObjectFinder;
            _makerRelationalObject = makerRelationalObject;
            _sortCatalogObjects = sortCatalogObjects;
            _relationalObjectMapperFactory = relationalObjectMapperFactory;
            _jsonDeserializer = jsonObject;
            _builderRelationalObjectList = builderRelationalObjectList;
            _relationalObjectGuidFinder = relationalObjectGuidFinder;
            _relationGuidId = relationGuidId;
        }

        /// <summary>
        /// Create a list of RelationalObjects objects from a catalog dictionary 
        /// </summary>
        /// <param name="processesCatalogObjects"> Catalog objects dictionary </param>
        /// <param name="relationalObjects"> Dictionary in which the RelationalObjects are stored</param>
        /// <returns>List of RelationalObjects objects</returns>
        public List<IRelationalObject> CreateRelationalObjects(Dictionary<Guid, MetaDataCatalogObject> processesCatalogObjects, Dictionary<Guid, IRelationalObject> relationalObjects)
        {
            // The order decides whether a parent or source object is already in relationalObjects
            // when a task, extension or message flow looks it up, so an earlier object can be
            // reused and filled further by later ones.
            foreach (KeyValuePair<int, MetaDataCatalogObject> item in _sortCatalogObjects.Process(processesCatalogObjects))
                {
                    // Content is deserialized once per item, and the same JSON is shared by the
                    // finder, maker, mapper and GUID finder.
                    var jsonObject = _jsonDeserializer.Deserialize(item.Value.Content);
                    
                    // The cast requires every value to be a MetadataObjectAdapter, and the finder
                    // throws if ParentId or Id is null.
                    var relationalObject = _relationalObjectFinder.FindRelationalObject((MetadataObjectAdapter)item.Value, relationalObjects, jsonObject);
                    if (relationalObject == null)
                    {
                        relationalObject = _makerRelationalObject.CreateRelationalObject(item.Value, processesCatalogObjects, jsonObject);
                    }

                    if (relationalObject != null)
                    {
                        IRelationalObjectMapper mapper;
                        // An object whose runtime type has no registered mapper is neither filled
                        // nor stored.
                        if (_relationalObjectMapperFactory.TryGetInstance(relationalObject.GetType(), out mapper))
                        {
                            mapper.BuildCatalogObjectToRelational(relationalObject, item.Value, processesCatalogObjects, jsonObject);
                            // The storage key matches the key the finder looks under: the parent
                            // for tasks, extensions and validation scripts, the sourceRef target
                            // for message flows, and the object's own Id otherwise.
                            var guid = _relationalObjectGuidFinder.GetRelationalObjectGuid(item.Value, jsonObject);
                            // A reused object came from this same key, so skipping Add leaves the
                            // instance that the mapper just updated in place.
                            if (!relationalObjects.ContainsKey(guid))
                            {
                                relationalObjects.Add(guid, relationalObject);
                            }
                        }
                    }
                }

            // All values go to the builder, including those that were in the dictionary before the
            // call.
            return _builderRelationalObjectList.GetRelationalsObject(relationalObjects.Values.ToList());
        }

        /// <summary>
        /// Create a list of RelationalObjects objects from a catalog dictionary 
        /// </summary>
        /// <param name="processesCatalogObjects"> Catalog objects dictionary </param>
        /// <param name="relationalObjects"> Dictionary in which the RelationalObjects are stored</param>
        /// <returns>List of RelationalObjects objects</returns>
        public List<IRelationalObject> CreateRelationalObjects(Dictionary<Guid, CatalogObject> processesCatalogObjects, Dictionary<Guid, IRelationalObject> relationalObjects, IRelationalObjectUtil relationalObjectUtil)
        {
            // The util is given the whole catalog dictionary and its area position dictionary is
            // cleared before any object maps itself from it.
            var sortedDictionary = _sortCatalogObjects.Process(processesCatalogObjects);
            relationalObjectUtil.SetCatalogDictionary(processesCatalogObjects);
            relationalObjectUtil.CleanToAreaPositionDictionary();
            foreach (KeyValuePair<int, CatalogObject> item in sortedDictionary)
            {
                var relationalObject = _relationalObjectFinder.FindRelationalObject(item.Value, relationalObjects);
                if (relationalObject == null)
                {
                    relationalObject = _makerRelationalObject.CreateRelationalObject(item.Value, processesCatalogObjects);
                }

                if (relationalObject != null)
                {
                    // Unlike the other overload, every non-null object is filled through its own
                    // MapFromCatalog, with no mapper lookup.
                    relationalObject.MapFromCatalog(item.Value, relationalObjectUtil);
                    var guid = _relationalObjectGuidFinder.GetRelationalObjectGuid(item.Value);
                    // An existing entry under the same key is kept; a reused object was found
                    // under that key and has already been updated in place.
                    if (!relationalObjects.ContainsKey(guid))
                    {
                        relationalObjects.Add(guid, relationalObject);
                    }
                }
        
            }

            return _builderRelationalObjectList.GetRelationalsObject(relationalObjects.Values.ToList());
        }
    }
}
