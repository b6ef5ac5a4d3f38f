/*
 * Computes, for each catalog object in a batch, the index entries it belongs to, by walking up its
 * ancestor chain in the per-root client cache. Process skips deleted objects and types with no
 * index definitions, rebuilds IndexedBy for the rest, and asks ProcessIndex for one entry per
 * index. ProcessIndex climbs from the object through parents read by TryGetAncestor until it meets
 * the index's Source type or runs out of parents. A failed lookup aborts the batch with
 * CatalogCannotCalculateIndexException, except during reindexation, when only that index is
 * dropped.
 */
using System;
using System.Collections.Generic;
using Prirenor.Cloud.Catalog.Client.Cache;
using Prirenor.Cloud.Catalog.Common;
using Prirenor.Cloud.Catalog.Common.Exceptions.Client;
using Prirenor.Cloud.Catalog.Common.ObjectDefinition;
using Prirenor.Cloud.Catalog.Common.Processor;

namespace Prirenor.Cloud.Catalog.Client.Processor
{
    public class IndexProcessor : IIndexProcessor
    {
        private readonly ICatalogClientCache _cache;
        private readonly ObjectDefinitionManager _objectDefinitionManager;

        internal IndexProcessor(ObjectDefinitionManager objectDefinitionManager, ICatalogClientCache clientCache)
        {
            _objectDefinitionManager = objectDefinitionManager;
            _cache = clientCache;
        }

        public void Process(Guid root, List<CatalogObject> catalogObjects, bool fromReindexation = false)
        {
            foreach (var catalogObject in catalogObjects)
            {
                // The root cache is fetched again for every object, although all objects in the
                // batch share the same root.
                IRootCache cacheByRoot = _cache.GetCache(root);

                if (catalogObject.Deleted)
                {
                    continue;
                }

                var indexes = _objectDefinitionManager.GetIndexesByDefinition(catalogObject.Type);

                // Types without index definitions keep whatever IndexedBy they already had,
                // because the list is only replaced below.
                if (indexes == null)
                {
                    continue;
                }
                
                // The list is replaced, not appended to, so entries from an earlier pass are
                // discarded; a null result from ProcessIndex just leaves that index out.
                catalogObject.IndexedBy = new List<CatalogObject.Index>();
                foreach (var index in indexes)
                {
                    var catalogIndex = ProcessIndex(root, cacheByRoot, catalogObject, index, fromReindexation);

                    if (catalogIndex != null)
                    {
                        catalogObject.IndexedBy.Add(catalogIndex);
                    }

                }
            }
        }

        private CatalogObject.Index ProcessIndex(Guid root, IRootCache cacheByRoot, CatalogObject catalogObject, ObjectDefinitionManager.Index index, bool fromReindexation)
        {
            // An index without a Source type points at the object itself.
            if (index.Source == null)
            {
                return new CatalogObject.Index
                {
                    Name = index.Name,
                    Source = catalogObject.Id
                };
            }            
            
            // The walk starts at the object itself, so an object already of the Source type stops
            // the loop at once.
            RootCacheObject parentObject = new RootCacheObject
            {
                Id = catalogObject.Id,
                ParentId = catalogObject.ParentId,
                Type = catalogObject.Type,
                Name = catalogObject.Name
            };

            // Example: a Room under a Floor under a Building, with Source Building, takes two
            // steps, Floor then Building, and the Building Id becomes the entry's Source; an
            // ancestor with no ParentId ends the loop early.
            while (parentObject.Type != index.Source && parentObject.ParentId.HasValue)
            {
                if (!TryGetAncestor(root, cacheByRoot, catalogObject, parentObject.ParentId.Value, fromReindexation, out parentObject))
                {
                    return null;
                }
            }

            // An object of the Source type whose direct parent has the same type is indexed by
            // that parent instead of itself; only one level is checked, and this lookup fails the
            // same way as the climb above.
            if (catalogObject.Type == index.Source)
            {
                if (catalogObject.ParentId.HasValue)
                {
                    RootCacheObject parentCatalogObject;
                    if (!TryGetAncestor(root, cacheByRoot, catalogObject, catalogObject.ParentId.Value, fromReindexation, out parentCatalogObject))
                    {
                        return null;
                    }
                    if (catalogObject.Type == parentCatalogObject.Type)
                    {
                        parentObject = parentCatalogObject;
                    }
                }
            }

            if (parentObject.Type == index.Source)
            {
                return new CatalogObject.Index
                {
                    Name = index.Name,
                    Source = parentObject.Id
                };
            }

            // Reached when the topmost ancestor, which has no ParentId, is still not of the Source
            // type.
            return null;
        }

        /// <summary>
        /// Reads an ancestor of the indexed object from the cache. False when it is missing during
        /// reindexation, which only drops this index; otherwise any failure becomes
        /// CatalogCannotCalculateIndexException.
        /// </summary>
        private static bool TryGetAncestor(Guid root, IRootCache cacheByRoot, CatalogObject catalogObject, Guid ancestorId, bool fromReindexation, out RootCacheObject ancestor)
        {
            try
            {
                ancestor = cacheByRoot.Get(root, ancestorId);
                return true;
            }
            catch (CatalogClientException ex)
            {
                if (fromReindexation)
                {
                    ancestor = null;
                    return false;
                }

                throw new CatalogCannotCalculateIndexException(catalogObject.Id, ex);
            }
            catch (Exception ex)
            {
                throw new CatalogCannotCalculateIndexException(catalogObject.Id, ex);
            }
        }
    }
}
