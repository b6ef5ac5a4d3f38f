/*
 * Computes index entries for a batch of catalog objects without the client cache, building each
 * object's ancestor list from the batch itself and then from the local catalog store. Process
 * skips deleted objects and unindexed types, calls BuildHierarchy, then ProcessIndex for each
 * index, and replaces IndexedBy with the non-null results. A dictionary created per Process call
 * memoizes store.GetParents by starting parent id, so objects that share that id query the store
 * once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Prirenor.Cloud.Catalog.Client.Interfaces;
using Prirenor.Cloud.Catalog.Client.Persistence;
using Prirenor.Cloud.Catalog.Common;
using Prirenor.Cloud.Catalog.Common.Exceptions.Client;
using Prirenor.Cloud.Catalog.Common.ObjectDefinition;
using Prirenor.Cloud.Catalog.Common.Processor;
using Newtonsoft.Json.Linq;

namespace Prirenor.Cloud.Catalog.Client.Processor
{
    public class IndexProcessorNoCache : IIndexProcessor
    {
        private readonly ObjectDefinitionManager _objectDefinitionManager;
        private readonly ICatalogLocalStoreManager _storeManager;

        internal IndexProcessorNoCache(ObjectDefinitionManager objectDefinitionManager, ICatalogLocalStoreManager storeManager)
        {
            _objectDefinitionManager = objectDefinitionManager;
            _storeManager = storeManager;
        }

        public void Process(Guid root, List<CatalogObject> catalogObjects, bool fromReindexation = false)
        {
            Dictionary<Guid, Dictionary<Guid, CatalogObject>> serverHierarchy = new Dictionary<Guid, Dictionary<Guid, CatalogObject>>();

            foreach (var catalogObject in catalogObjects)
            {
                if (catalogObject.Deleted)
                {
                    continue;
                }

                List<ObjectDefinitionManager.Index> indexes = _objectDefinitionManager.GetIndexesByDefinition(catalogObject.Type);

                if (indexes == null)
                {
                    continue;
                }

                var hierarchy = BuildHierarchy(root, catalogObject, catalogObjects, serverHierarchy);  
                catalogObject.IndexedBy = new List<CatalogObject.Index>();

                foreach (var index in indexes)
                {
                    var catalogIndex = ProcessIndex(root, catalogObject, index, hierarchy);

                    if(catalogIndex != null)
                    {
                        catalogObject.IndexedBy.Add(catalogIndex);
                    }
                }
            }
        }

        /// <summary>
        /// The list holds the object first, then its in-batch parents nearest first, then the
        /// store's results; ProcessIndex relies on this order because it takes the first match.
        /// </summary>
        private List<CatalogObject> BuildHierarchy(Guid root, CatalogObject actualObject, List<CatalogObject> catalogObjects, Dictionary<Guid, Dictionary<Guid, CatalogObject>> serverHierarchy)
        {
            List<CatalogObject> hierarchy = new List<CatalogObject>();
            hierarchy.Add(actualObject);

            // actualParent ends as the ParentId of the topmost ancestor found in the batch, or
            // Guid.Empty when it has none, and the store lookup starts there. Example: the batch
            // holds a Room and its Floor, whose Building is not in the batch; the loop adds Floor
            // and actualParent becomes the Building id.
            var actualParent = actualObject.ParentId ?? Guid.Empty;
            // A null ParentId matches no Id, so an object without a parent gets no batch
            // ancestors.
            var parentObject = catalogObjects.Find(r => r.Id == actualObject.ParentId);

            while (parentObject != null)
            {
                hierarchy.Add(parentObject);

                actualParent = parentObject.ParentId ?? Guid.Empty;
                parentObject = catalogObjects.Find(r => r.Id == parentObject.ParentId);
            }

            var serverParentList = GetServerHierarchy(root, actualParent, serverHierarchy);
            hierarchy.AddRange(serverParentList.Values);

            return hierarchy;
        }

        private CatalogObject.Index ProcessIndex(Guid root, CatalogObject catalogObject, ObjectDefinitionManager.Index index, List<CatalogObject> objectHierarchy)
        {
            if(index.Source == null)
            {
                return new CatalogObject.Index
                {
                    Name = index.Name,
                    Source = catalogObject.Id
                };
            }

            // The object itself is excluded, so an object of the Source type is indexed by its
            // nearest ancestor of that type and gets no entry when none exists.
            var parent = objectHierarchy.Find(x => x.Type == index.Source && x.Id != catalogObject.Id);

            if (parent != null)
                return new CatalogObject.Index
                {
                    Name = index.Name,
                    Source = parent.Id
                };

            return null;
        }

        private Dictionary<Guid, CatalogObject> GetServerHierarchy(Guid root, Guid guidObject, Dictionary<Guid, Dictionary<Guid, CatalogObject>> serverHierarchy)
        {
            ICatalogStore store = GetStore(root);

            // Guid.Empty marks the absence of a parent, so no store query is made.
            if (guidObject == Guid.Empty)
            {
                return new Dictionary<Guid, CatalogObject>();
            }

            if (!serverHierarchy.ContainsKey(guidObject))
            {
                var parents = store.GetParents(guidObject);

                // ToDictionary throws if the returned parents contain duplicate Ids.
                serverHierarchy[guidObject] = parents.ToDictionary(k => k.Id, v => v);
            }

            return serverHierarchy[guidObject];           
        }

        private ICatalogStore GetStore(Guid root) => _storeManager.GetInstance(root);
    }
}
