/*
 * Keeps an in-memory index of the catalog objects under one root so that lookups by id, by entity
 * name and by child name under a parent can be answered without calling the ICatalogServer each
 * time. The constructor fills the indexes once, either from the whole tree or, in the
 * index-processor-without-cache mode, from entities plus system objects only. Misses in Get and
 * GetChildElementByName fetch from the server and feed the result back through
 * UpdateObjectsInCache. Updates and removals keep the id tree, the per-parent child indexes, the
 * entity-name index and the memoized related-entity results in step. Deployment flags are changed
 * per id through UpdateDeploymentStateInCache and then settled with the commit or rollback
 * methods.
 */
using Prirenor.Cloud.Catalog.Client.Interfaces;
using Prirenor.Cloud.Catalog.Common;
using Prirenor.Cloud.Catalog.Common.SystemMetadata;
using Prirenor.Cloud.Catalog.Common.Processor.XPath;
using Prirenor.Cloud.Catalog.Common.Exceptions.Client;
using System.Linq;
using ServiceStack.Text;
using System;
using System.Collections.Generic;

namespace Prirenor.Cloud.Catalog.Client.Cache
{
    /// <summary>
    /// IRootCache backed by plain dictionaries; every read and write goes through these fields with
    /// no locking.
    /// </summary>
    public class RootLocalServerCache : IRootCache
    {
        private ICatalogServer _server;
        private CatalogClientConfiguration _configuration;
        /// <summary>
        /// Every cached object keyed by its id; Get, ContainsKey and the indexer read from here
        /// first.
        /// </summary>
        private Dictionary<Guid, RootCacheObject> _tree;
        /// <summary>
        /// Deployment flag holder per id; entries are created on load or first update, and
        /// RemoveObjectInCache leaves them in place.
        /// </summary>
        private Dictionary<Guid, DeploymentCacheObject> _deploymentCache;
        /// <summary>
        /// Entity and virtual-entity names mapped to ids, using the default ordinal case-sensitive
        /// comparer, unlike the case-insensitive child indexes.
        /// </summary>
        private Dictionary<string, Guid> _entityCacheByName;
        /// <summary>
        /// Memoized results of GetRelatedEntityForObject; a stored null means the object's TypeId
        /// matched none of the switch cases.
        /// </summary>
        private Dictionary<Guid, Guid?> _relatedEntityCache;
        /// <summary>
        /// Ids already evaluated by GetRelatedEntityForObject, including those that returned null
        /// early, so the server is not asked again; Contains and Remove on this list are linear
        /// scans.
        /// </summary>
        private List<Guid> _evaluatedRelatedEntityCache;
        /// <summary>
        /// Per-parent name indexes of child objects, keyed by the parent's id, used to resolve
        /// XPath steps.
        /// </summary>
        private Dictionary<Guid, XPathValidationCacheByParent> _xpathValidationCache;
        private Guid _root;
        private SystemObjects _systemMetadata;
        /// <summary>
        /// Numeric type ids compared against CatalogObject.TypeId to decide which indexes an object
        /// belongs to.
        /// </summary>
        private const int ATTRIBUTE_TYPE_ID = 487;
        private const int FACT_TYPE_ID = 51;
        private const int SCOPE_ATTRIBUTE_TYPE_ID = 101;
        private const int ENTITY_TYPE_ID = 8;
        private const int VIRTUAL_ENTITY_TYPE_ID = 2008;
        private const int VIRTUAL_ATTRIBUTE_TYPE_ID = 2487;
        private const int VIRTUAL_FACT_TYPE_ID = 2051;
        /// <summary>
        /// Only these types go into the per-parent child index; entity types are indexed by name in
        /// _entityCacheByName instead.
        /// </summary>
        private HashSet<int> TypesToCache = new HashSet<int>() { ATTRIBUTE_TYPE_ID, FACT_TYPE_ID, SCOPE_ATTRIBUTE_TYPE_ID, VIRTUAL_ATTRIBUTE_TYPE_ID, VIRTUAL_FACT_TYPE_ID };
        internal RootCacheObject this[Guid id]
        {
            // Resolves against the root given to the constructor and can therefore reach the
            // server on a miss.
            get { return this.Get(_root, id); }
        }

        /// <summary>
        /// InitializeCache runs last because it reads _configuration, _server and _systemMetadata,
        /// which must be assigned first.
        /// </summary>
        public RootLocalServerCache(Guid root, CatalogClientConfiguration configuration, ICatalogServer server, SystemObjects systemObjects = null)
        {
            _root = root;
            _configuration = configuration;
            _server = server;

            // When no system objects are passed, _systemMetadata stays null, which sends
            // InitializeCache down the database-created path or skips the merge.
            if (systemObjects != null)
            {
                _systemMetadata = systemObjects;
            }

            this.InitializeCache(root);
        }

        /// <summary>
        /// Gets the specified object.
        /// </summary>
        /// <param name="objectId">The object identifier.</param>
        /// <returns></returns>
        public RootCacheObject Get(Guid root, Guid objectId)
        {
            // Only the id tree is consulted; the root parameter is used for the server call on a
            // miss, not _root.
            RootCacheObject obj;

            if (!_tree.TryGetValue(objectId, out obj))
            {
                // fetch in memory structure from the database
                var catalogObject = _server.GetObjectsByIds(root, new List<Guid>() { objectId }).FirstOrDefault();

                if (catalogObject == null)
                {
                    // A miss on both the cache and the server is an error rather than a null
                    // result.
                    throw new CatalogClientException(string.Format("Cannot find guid {0} in index cache", objectId));
                }

                // Going through UpdateObjectsInCache fills every index, not just _tree; if the
                // server marks the object Deleted it is removed instead, and the method returns
                // null.
                this.UpdateObjectsInCache(new List<CatalogObject>() { catalogObject });
                _tree.TryGetValue(objectId, out obj);
            }

            return obj;
        }

        /// <summary>
        /// Sets the specified In Memory structure object in the local cache.
        /// </summary>
        /// <param name="rootCacheObject">The object.</param>
        public void Set(RootCacheObject rootCacheObject)
        {
            // Only _tree is touched; the child, name and related-entity indexes are not updated by
            // Set.
            if (!_tree.ContainsKey(rootCacheObject.Id))
            {
                _tree.Add(rootCacheObject.Id, rootCacheObject);
            }
            else
            {
                // Actualizo solo para asegurar que usa lo que tenemos en memoria
                _tree[rootCacheObject.Id] = rootCacheObject;
            }
        }

        /// <summary>
        /// Rebuilds every index from scratch, so anything cached before the call is discarded.
        /// </summary>
        private void InitializeCache(Guid root)
        {

            _tree = new Dictionary<Guid, RootCacheObject>();
            _deploymentCache = new Dictionary<Guid, DeploymentCacheObject>();
            _xpathValidationCache = new Dictionary<Guid, XPathValidationCacheByParent>();
            _entityCacheByName = new Dictionary<string, Guid>();
            _relatedEntityCache = new Dictionary<Guid, Guid?>();
            _evaluatedRelatedEntityCache = new List<Guid>();

            //Load the system objects
            var systemObjects = new List<CatalogObject>();

            // With no system metadata and a configured handler, the handler runs and the method
            // returns with all indexes empty; objects are then loaded on demand by Get and
            // GetChildElementByName.
            if (_systemMetadata == null && _configuration.DatabaseCreatedHandler != null)
            {
                // Create the database from metadata embedded resource
                _configuration.DatabaseCreatedHandler();
                return;
            }

            if (_systemMetadata != null)
            {
                // Flattens the id-keyed system metadata into a list of its values.
                systemObjects = _systemMetadata.ObjectsById.Select(kvp => kvp.Value).ToList();
            }

            var treeFromServer = new List<CatalogObject>();

            // In this mode only entities and virtual entities come from the server, and the loop
            // below then indexes just the system objects; children are fetched later per parent by
            // GetChildElementByName.
            if (_configuration.UseIndexProcessorWithoutCache)
            {
                treeFromServer = _server.GetObjectsByTypes(root, new List<string>() { "Entity", "VirtualEntity" });

                this.UpdateObjectsInCache(treeFromServer);

                //We bring just entities and virtual entities for xpath purposes
                treeFromServer = systemObjects;
            }
            else
            {
                // Full mode loads the whole tree under the root in one call.
                treeFromServer = _server.GetTreeByRoot(root);

                if (_systemMetadata != null)
                {
                    // Server objects and system objects are combined by MergeObjects before
                    // indexing.
                    treeFromServer = _systemMetadata.MergeObjects(treeFromServer, systemObjects).Objects;
                }
            }

            foreach (var catalogObjectInTree in treeFromServer)
            {
                var id = catalogObjectInTree.Id;
                // A missing IsInProduction value counts as not in production.
                var isInProduction = catalogObjectInTree.IsInProduction.HasValue ? catalogObjectInTree.IsInProduction.Value : false;
                // DeployOnParent is not copied here, unlike in UpdateObjectInCache.
                var rootCacheObject = new RootCacheObject
                {
                    Id = id,
                    ParentId = catalogObjectInTree.ParentId,
                    Type = catalogObjectInTree.Type,
                    TypeId = catalogObjectInTree.TypeId ?? 0,
                    HashCode = catalogObjectInTree.HashCode,
                    Name = catalogObjectInTree.Name,
                    ChangeSetId = catalogObjectInTree.ChangeSetId
                };

                // When the list holds the same id twice, the first occurrence is kept.
                if (!_tree.ContainsKey(id))
                {
                    _tree.Add(id, rootCacheObject);
                }

                if (!_deploymentCache.ContainsKey(id))
                {
                    _deploymentCache.Add(id, new DeploymentCacheObject(id, isInProduction));
                }

                // Only children of the cached types that have a parent are indexed; root-level
                // objects of these types are skipped.
                if (TypesToCache.Contains(rootCacheObject.TypeId))
                {
                    if (rootCacheObject.ParentId.HasValue)
                    {
                        XPathValidationCacheByParent validationCache;

                        if (!_xpathValidationCache.TryGetValue(rootCacheObject.ParentId.Value, out validationCache))
                        {
                            validationCache = new XPathValidationCacheByParent();
                            _xpathValidationCache.Add(rootCacheObject.ParentId.Value, validationCache);
                        }

                        // XPathValidationCacheByParent.Add uses Dictionary.Add, so a second child
                        // of the same type and parent whose name differs only in case throws
                        // ArgumentException.
                        validationCache.Add(rootCacheObject);
                    }
                }

                if (rootCacheObject.TypeId == ENTITY_TYPE_ID || rootCacheObject.TypeId == VIRTUAL_ENTITY_TYPE_ID)
                {
                    // The first entity seen with a given name keeps it during the initial load,
                    // whereas UpdateObjectInCache lets the last update win.
                    if (!_entityCacheByName.ContainsKey(rootCacheObject.Name))
                    {
                        _entityCacheByName.Add(rootCacheObject.Name, rootCacheObject.Id);
                    }
                }
            }
        }
        public void UpdateObjectsInCache(List<CatalogObject> objects)
        {
            // Applied in list order, so a later entry for the same id overrides an earlier one.
            foreach (var o in objects)
            {
                this.UpdateObjectInCache(o);
            }
        }

        /// <summary>
        /// Upserts one object into every index, or removes it when the server reports it as
        /// deleted.
        /// </summary>
        public void UpdateObjectInCache(CatalogObject catalogObject)
        {
            //This method will verify if the item was deleted from the server in 
            //order to remove it from the cache
            if (catalogObject.Deleted)
            {
                this.RemoveObjectInCache(catalogObject);
                return;
            }

            // Unlike InitializeCache, a null TypeId becomes 0 through GetValueOrDefault, with the
            // same result.
            var rootCacheObject = new RootCacheObject
            {
                Id = catalogObject.Id,
                ParentId = catalogObject.ParentId,
                Type = catalogObject.Type,
                TypeId = catalogObject.TypeId.GetValueOrDefault(),
                HashCode = catalogObject.HashCode,
                Name = catalogObject.Name,
                DeployOnParent = catalogObject.DeployOnParent,
                ChangeSetId = catalogObject.ChangeSetId
            };
            // We should verify if we have and element in the tree
            // with the same id but different type. This could happen
            // if we delete a DQT (dummy id = 0) and then the server
            // sends us the real type and id = real id
            RootCacheObject previous;
            // The previous entry is read before it is overwritten so that the rename check below
            // can compare the old name with the new one.
            _tree.TryGetValue(catalogObject.Id, out previous);
            if (!_tree.ContainsKey(catalogObject.Id))
            {
                _tree.Add(catalogObject.Id, rootCacheObject);
            }
            else
            {
                // Actualizo solo para asegurar que usa lo que tenemos en memoria
                _tree[catalogObject.Id] = rootCacheObject;
            }

            // A newly seen id starts as not in production; the deployment state of an id already
            // cached is left unchanged.
            if (!_deploymentCache.ContainsKey(catalogObject.Id))
            {
                _deploymentCache.Add(catalogObject.Id, new DeploymentCacheObject(catalogObject.Id, false));
            }

            if (TypesToCache.Contains(rootCacheObject.TypeId))
            {
                if (rootCacheObject.ParentId.HasValue)
                {
                    XPathValidationCacheByParent validationCache;

                    if (!_xpathValidationCache.TryGetValue(rootCacheObject.ParentId.Value, out validationCache))
                    {
                        validationCache = new XPathValidationCacheByParent();
                        _xpathValidationCache.Add(rootCacheObject.ParentId.Value, validationCache);
                    }

                    // Update matches the child by id, so a renamed child is re-keyed instead of
                    // being added a second time.
                    validationCache.Update(rootCacheObject);
                }
            }


            if (rootCacheObject.TypeId == ENTITY_TYPE_ID || rootCacheObject.TypeId == VIRTUAL_ENTITY_TYPE_ID)
            {
                // A renamed entity leaves the name it was indexed under.
                Guid previousId;
                // Example: entity X is indexed as "Customer" and arrives named "Client";
                // "Customer" maps to X, so it is removed before "Client" is added for X. The id
                // check keeps the old name when it now belongs to another entity.
                if (previous != null && previous.Name != null && previous.Name != catalogObject.Name
                    && _entityCacheByName.TryGetValue(previous.Name, out previousId) && previousId == rootCacheObject.Id)
                {
                    _entityCacheByName.Remove(previous.Name);
                }

                // If another entity already holds this name, it is reassigned to this id, so the
                // last update wins.
                if (!_entityCacheByName.ContainsKey(catalogObject.Name))
                {
                    _entityCacheByName.Add(catalogObject.Name, rootCacheObject.Id);
                }
                else
                {
                    _entityCacheByName[catalogObject.Name] = rootCacheObject.Id;
                }
            }

            // If the element updated/added is in the cache, we remove it so that a new value is calculated
            if (_relatedEntityCache.ContainsKey(catalogObject.Id))
            {
                _relatedEntityCache.Remove(catalogObject.Id);
            }
            if (_evaluatedRelatedEntityCache.Contains(catalogObject.Id))
            {
                _evaluatedRelatedEntityCache.Remove(catalogObject.Id);
            }
        }

        /// <summary>
        /// Updates the deployment state in cache.
        /// </summary>
        /// <param name="objects">The objects.</param>
        public void UpdateDeploymentStateInCache(IList<Guid> objects, bool isInProduction, bool usePreviousValue)
        {
            // Each id that has a deployment entry gets the flags forwarded to its
            // DeploymentCacheObject; unknown ids are skipped silently.
            foreach (var guid in objects)
            {
                if (_deploymentCache.ContainsKey(guid))
                {
                    _deploymentCache[guid].UpdateCache(isInProduction, usePreviousValue);
                }
            }
        }

        /// <summary>
        /// Commits the deployment state in cache.
        /// </summary>
        /// <param name="objects">The objects.</param>
        public void CommitDeploymentStateInCache(IList<Guid> objects)
        {
            // Settles the deployment change on each known id; ids without an entry are ignored.
            foreach (var guid in objects)
            {
                if (_deploymentCache.ContainsKey(guid))
                {
                    _deploymentCache[guid].CommitCache();
                }
            }
        }

        /// <summary>
        /// Rollbacks the deployment state in cache.
        /// </summary>
        /// <param name="objects">The objects.</param>
        public void RollbackDeploymentStateInCache(IList<Guid> objects)
        {
            // Calls RollbackCache on each known id; ids without an entry are ignored.
            foreach (var guid in objects)
            {
                if (_deploymentCache.ContainsKey(guid))
                {
                    _deploymentCache[guid].RollbackCache();
                }
            }
        }

        /// <summary>
        /// Gets the state of the deployment.
        /// </summary>
        /// <param name="id">The identifier.</param>
        /// <returns></returns>
        public bool GetDeploymentState(Guid id)
        {
            // Ids never loaded or updated report false rather than throwing.
            return _deploymentCache.ContainsKey(id) && _deploymentCache[id].IsInProductionState;
        }

        public void RemoveObjectsInCache(List<CatalogObject> objects)
        {
            // Each object goes through RemoveObjectInCache in list order.
            foreach (var o in objects)
            {
                this.RemoveObjectInCache(o);
            }
        }

        /// <summary>
        /// Removes one object from the id tree, its parent's child index, the entity-name index and
        /// the related-entity memo; the deployment entry is kept.
        /// </summary>
        public void RemoveObjectInCache(CatalogObject catalogObject)
        {
            RootCacheObject rootCacheObject;

            // I try to remove the ref of the tree with the information sent by the server
            if (_tree.TryGetValue(catalogObject.Id, out rootCacheObject))
            {
                //In case that the server doesn't send any values I set the information of the cached object
                catalogObject.Name = rootCacheObject.Name;
                // These assignments change the caller's CatalogObject, and the parent and type
                // fields are needed below to find its index entries.
                catalogObject.ParentId = rootCacheObject.ParentId;
                catalogObject.TypeId = rootCacheObject.TypeId;

                _tree.Remove(catalogObject.Id);
            }

            // If the object was not cached and the server sent no ParentId, no child index entry
            // is touched.
            if (catalogObject.ParentId != null && _xpathValidationCache.ContainsKey(catalogObject.ParentId.Value))
            {
                _xpathValidationCache[catalogObject.ParentId.Value].Remove(catalogObject);
            }

            if (catalogObject.TypeId == ENTITY_TYPE_ID || catalogObject.TypeId == VIRTUAL_ENTITY_TYPE_ID)
            {
                // The name is removed without checking which id it currently maps to.
                if (catalogObject.Name != null && _entityCacheByName.ContainsKey(catalogObject.Name))
                {
                    _entityCacheByName.Remove(catalogObject.Name);
                }
            }

            // If the element updated/added is in the cache, we remove it so that a new value is calculated
            if (_relatedEntityCache.ContainsKey(catalogObject.Id))
            {
                // Drops the memoized result for the removed id.
                _relatedEntityCache.Remove(catalogObject.Id);
            }
            // Also clears the evaluated marker, so a later call re-reads the object from the
            // server.
            if (_evaluatedRelatedEntityCache.Contains(catalogObject.Id))
            {
                _evaluatedRelatedEntityCache.Remove(catalogObject.Id);
            }
        }

        /// <summary>
        /// Containses the specified guid.
        /// </summary>
        /// <param name="guid">The unique identifier.</param>
        /// <returns></returns>
        public bool ContainsKey(Guid guid)
        {
            return _tree.ContainsKey(guid);
        }

        /// <summary>
        /// Children of one parent, split into five case-insensitive name-to-id maps, one per cached
        /// type; the same name may appear in more than one map.
        /// </summary>
        internal class XPathValidationCacheByParent
        {
            /// <summary>
            /// One comparer instance is shared by all maps of all parents, so lookups ignore case,
            /// for example "amount" finds "Amount".
            /// </summary>
            internal static StringComparer comparer = StringComparer.OrdinalIgnoreCase;
            internal Dictionary<string, Guid> Attributes = new Dictionary<string, Guid>(comparer);
            internal Dictionary<string, Guid> Facts = new Dictionary<string, Guid>(comparer);
            internal Dictionary<string, Guid> ScopeAttributes = new Dictionary<string, Guid>(comparer);
            internal Dictionary<string, Guid> VirtualAttributes = new Dictionary<string, Guid>(comparer);
            internal Dictionary<string, Guid> VirtualFacts = new Dictionary<string, Guid>(comparer);

            /// <summary>
            /// Routes the object by TypeId into the matching map; other type ids are ignored, and a
            /// duplicate name in a map throws.
            /// </summary>
            internal void Add(RootCacheObject @object)
            {
                if (@object.TypeId == ATTRIBUTE_TYPE_ID)
                {
                    this.Attributes.Add(@object.Name, @object.Id);
                }

                if (@object.TypeId == FACT_TYPE_ID)
                {
                    this.Facts.Add(@object.Name, @object.Id);
                }

                if (@object.TypeId == SCOPE_ATTRIBUTE_TYPE_ID)
                {
                    this.ScopeAttributes.Add(@object.Name, @object.Id);
                }

                if (@object.TypeId == VIRTUAL_ATTRIBUTE_TYPE_ID)
                {
                    this.VirtualAttributes.Add(@object.Name, @object.Id);
                }

                if (@object.TypeId == VIRTUAL_FACT_TYPE_ID)
                {
                    this.VirtualFacts.Add(@object.Name, @object.Id);
                }
            }

            /// <summary>
            /// Takes a CatalogObject because RemoveObjectInCache passes the server object after
            /// filling in its name and type; removing an absent name does nothing.
            /// </summary>
            public void Remove(CatalogObject @object)
            {
                if (@object.TypeId == ATTRIBUTE_TYPE_ID)
                {
                    this.Attributes.Remove(@object.Name);
                }

                if (@object.TypeId == FACT_TYPE_ID)
                {
                    this.Facts.Remove(@object.Name);
                }

                if (@object.TypeId == SCOPE_ATTRIBUTE_TYPE_ID)
                {
                    this.ScopeAttributes.Remove(@object.Name);
                }

                if (@object.TypeId == VIRTUAL_ATTRIBUTE_TYPE_ID)
                {
                    this.VirtualAttributes.Remove(@object.Name);
                }

                if (@object.TypeId == VIRTUAL_FACT_TYPE_ID)
                {
                    this.VirtualFacts.Remove(@object.Name);
                }
            }

            /// <summary>
            /// Searches the maps in a fixed order: attributes, facts, scope attributes, virtual
            /// attributes, then virtual facts. If "Amount" names both an attribute and a fact, the
            /// attribute's id is returned.
            /// </summary>
            public Guid? Get(string name)
            {
                Guid id;

                if (this.Attributes.TryGetValue(name, out id))
                {
                    return id;
                }

                if (this.Facts.TryGetValue(name, out id))
                {
                    return id;
                }

                if (this.ScopeAttributes.TryGetValue(name, out id))
                {
                    return id;
                }

                if (this.VirtualAttributes.TryGetValue(name, out id))
                {
                    return id;
                }

                if (this.VirtualFacts.TryGetValue(name, out id))
                {
                    return id;
                }

                return null;
            }

            /// <summary>
            /// Same search order as Get; on a miss, id is null and the result is false.
            /// </summary>
            public bool TryGetValue(string name, out Guid? id)
            {
                Guid guid;

                if (this.Attributes.TryGetValue(name, out guid))
                {
                    id = guid;
                    return true;
                }

                if (this.Facts.TryGetValue(name, out guid))
                {
                    id = guid;
                    return true;
                }

                if (this.ScopeAttributes.TryGetValue(name, out guid))
                {
                    id = guid;
                    return true;
                }

                if (this.VirtualAttributes.TryGetValue(name, out guid))
                {
                    id = guid;
                    return true;
                }

                if (this.VirtualFacts.TryGetValue(name, out guid))
                {
                    id = guid;
                    return true;
                }

                id = null;
                return false;
            }

            /// <summary>
            /// Keeps each child keyed by its current name while matching it by id, so renames move
            /// the entry instead of adding a second one.
            /// </summary>
            public void Update(RootCacheObject @object)
            {
                //If the object doesn't exist it could be typed as delete. So let's verify the tyoe id value first

                if (@object.TypeId == ATTRIBUTE_TYPE_ID)
                {
                    // ContainsValue scans every entry, so each update is linear in the number of
                    // attributes under this parent.
                    if (!this.Attributes.ContainsValue(@object.Id))
                    {
                        this.Attributes.Add(@object.Name, @object.Id);
                    }
                    else
                    {
                        // Example: id G is stored under "Total" and arrives named "GrandTotal";
                        // "Total" is removed and "GrandTotal" is set to G. SingleOrDefault throws
                        // if G appears under two names.
                        var existingAttribute = this.Attributes.SingleOrDefault(o => o.Value == @object.Id);

                        this.Attributes.Remove(existingAttribute.Key);
                        this.Attributes[@object.Name] = existingAttribute.Value;

                    }
                }

                // Same id-based re-keying as for attributes.
                if (@object.TypeId == FACT_TYPE_ID)
                {
                    if (!this.Facts.ContainsValue(@object.Id))
                    {
                        this.Facts.Add(@object.Name, @object.Id);
                    }
                    else
                    {
                        var existingFact = this.Facts.SingleOrDefault(o => o.Value == @object.Id);

                        this.Facts.Remove(existingFact.Key);
                        this.Facts[@object.Name] = existingFact.Value;
                    }

                }

                // Same id-based re-keying for scope attributes.
                if (@object.TypeId == SCOPE_ATTRIBUTE_TYPE_ID)
                {
                    if (!this.ScopeAttributes.ContainsValue(@object.Id))
                    {
                        this.ScopeAttributes.Add(@object.Name, @object.Id);
                    }
                    else
                    {
                        var existing = this.ScopeAttributes.SingleOrDefault(o => o.Value == @object.Id);

                        this.ScopeAttributes.Remove(existing.Key);
                        this.ScopeAttributes[@object.Name] = existing.Value;
                    }
                }

                // Same id-based re-keying for virtual attributes.
                if (@object.TypeId == VIRTUAL_ATTRIBUTE_TYPE_ID)
                {
                    if (!this.VirtualAttributes.ContainsValue(@object.Id))
                    {
                        this.VirtualAttributes.Add(@object.Name, @object.Id);
                    }
                    else
                    {
                        var existing = this.VirtualAttributes.SingleOrDefault(o => o.Value == @object.Id);

                        this.VirtualAttributes.Remove(existing.Key);
                        this.VirtualAttributes[@object.Name] = existing.Value;
                    }
                }

                // Same id-based re-keying for virtual facts.
                if (@object.TypeId == VIRTUAL_FACT_TYPE_ID)
                {
                    if (!this.VirtualFacts.ContainsValue(@object.Id))
                    {
                        this.VirtualFacts.Add(@object.Name, @object.Id);
                    }
                    else
                    {
                        var existing = this.VirtualFacts.SingleOrDefault(o => o.Value == @object.Id);

                        this.VirtualFacts.Remove(existing.Key);
                        this.VirtualFacts[@object.Name] = existing.Value;
                    }
                }
            }
        }

        /// <summary>
        /// Resolves a named child of a parent: first the in-memory index, then in without-cache
        /// mode a one-time fetch of the parent's direct children, then the parent's own content for
        /// a surrogate key, and finally the base object named by extendsFrom, recursing until an
        /// answer or a parent without extendsFrom.
        /// </summary>
        public XPathFinding GetChildElementByName(Guid root, Guid parent, string name, Action<Guid, int, Dictionary<Guid, CatalogObject>> synchronizeContentAction, List<CatalogObject> changesetObjects, bool reEntry = false)
        {
            XPathValidationCacheByParent parentChildren;

            Guid? foundChildren = null;
            //If we have it in memory we don't need to do the request to the server
            if (!_xpathValidationCache.TryGetValue(parent, out parentChildren) || !parentChildren.TryGetValue(name, out foundChildren))
            {
                // reEntry limits the server fetch to one per parent: the recursive call made after
                // loading the children skips it, so a name still missing falls through to the
                // content checks.
                if (_configuration.UseIndexProcessorWithoutCache && !reEntry)
                {
                    var childrenTree = _server.GetDirectChildrenByType(root, parent, new List<string>() { "Attribute", "Fact", "ScopeAttributes", "ScopeItemDefinition", "VirtualAttribute", "VirtualFact" }).ChildrenTree;

                    // When the server returns no children, the lookup falls through to the content
                    // checks without retrying.
                    if (childrenTree.Any())
                    {
                        this.UpdateObjectsInCache(childrenTree);

                        return this.GetChildElementByName(root, parent, name, synchronizeContentAction, changesetObjects, true);
                    }
                }
            }

            // Set only by the in-memory TryGetValue, either on the first call or on the re-entrant
            // call after loading children.
            if (foundChildren != null)
            {
                return new XPathFinding
                {
                    ElementFound = foundChildren.Value
                };
            }

            //If it is not in memory, we try to find in the object it self
            var obj = _server.GetObjectsByIds(root, new List<Guid>() { parent }).FirstOrDefault();

            if (obj == null)
            {
                // Falls back to objects of the pending change set; these are not passed to
                // synchronizeContentAction.
                obj = changesetObjects.Find(x => x.Id == parent);
            }
            else
            {
                if(synchronizeContentAction != null)
                {
                    // The synchronize callback receives the root, the server's latest change set
                    // id and the freshly loaded parent keyed by its id.
                    synchronizeContentAction(root, _server.GetLastChangeSetId(root), new Dictionary<Guid, CatalogObject>() { { parent, obj } });
                }
            }

            if (obj == null)
            {
                // A parent unknown to both the server and the change set ends the search with
                // null.
                return null;
            }

            var json = obj.GetContentAsJson();

            var surrogateKey = json.Get<string>("surrogateKey");

            // The surrogate key is compared ignoring case, matching the child indexes; such a
            // result carries no ElementFound id.
            if (surrogateKey != null && surrogateKey.Equals(name, StringComparison.OrdinalIgnoreCase))
            {
                return new XPathFinding
                {
                    IsSurrogateKey = true
                };
            }

            var extendsFrom = json.Get<JsonObject>("extendsFrom");

            if (extendsFrom == null)
            {
                // Without extendsFrom there is no base object to search, so the name is not found.
                return null;
            }

            var baref = extendsFrom.Get<JsonObject>("baref");

            // The base reference must hold a parseable GUID under "ref"; Guid.Parse throws
            // FormatException otherwise.
            parent = Guid.Parse(baref["ref"]);

            // reEntry is left at its default here, so the base parent may also have its children
            // fetched once.
            return GetChildElementByName(root, parent, name, synchronizeContentAction, changesetObjects);
        }

        /// <summary>
        /// Exact-case lookup in the entity-name index only; there is no server fallback.
        /// </summary>
        public Guid? GetEntityGuidByName(string name)
        {
            Guid id;

            if (this._entityCacheByName.TryGetValue(name, out id))
            {
                return id;
            }

            return null;
        }

        /// <summary>
        /// Returns the id of the entity an attribute or fact points to. Results are memoized in
        /// _relatedEntityCache; ids that returned null early are remembered in
        /// _evaluatedRelatedEntityCache. Attribute-like types read "relatedEntity" and fact-like
        /// types read "rightEntity".
        /// </summary>
        public Guid? GetRelatedEntityForObject(Guid root, Guid id, Action<Guid, int, Dictionary<Guid, CatalogObject>> synchronizeContentAction, List<CatalogObject> changesetObjects)
        {
            //Validates the element in memory
            Guid? relatedEntity;
            // A hit here may hold null, which means the type had no matching switch case.
            if (_relatedEntityCache.TryGetValue(id, out relatedEntity))
            {
                return relatedEntity;
            }

            // Evaluated earlier without a stored result, so null is returned without asking the
            // server.
            if (_evaluatedRelatedEntityCache.Contains(id))
            {
                return null;
            }

            var obj = _server.GetObjectsByIds(root, new List<Guid>() { id }).FirstOrDefault();

            // System objects can supply the content when the server has no object with this id.
            if (obj == null && _systemMetadata != null && _systemMetadata.ObjectsById.ContainsKey(id))
            {
                obj = _systemMetadata.ObjectsById[id];
            }

            if(obj == null)
            {
                // Last fallback is the pending change set; the synchronize callback is called only
                // for objects that came from the server.
                obj = changesetObjects.Find(x => x.Id == id);
            }
            else
            {
                if (synchronizeContentAction != null)
                {
                    synchronizeContentAction(root, _server.GetLastChangeSetId(root), new Dictionary<Guid, CatalogObject>() { { id, obj } });
                }
            }

            // Marked before parsing, so the early returns below are remembered and are not fetched
            // again.
            _evaluatedRelatedEntityCache.Add(id);

            var json = obj.GetContentAsJson();
            // For a TypeId with no case, relatedEntity keeps the null left by the failed
            // TryGetValue and is stored as null.
            switch (obj.TypeId)
            {
                case ATTRIBUTE_TYPE_ID:
                    {
                        var relatedEntityJson = json.Get<JsonObject>("relatedEntity");

                        if (relatedEntityJson == null)
                        {
                            return null;
                        }
                        var baref = relatedEntityJson.Get<JsonObject>("baref");

                        // The reference must parse as a GUID; a malformed value throws
                        // FormatException and the result is not stored.
                        relatedEntity = Guid.Parse(baref["ref"]);
                    }

                    break;

                case FACT_TYPE_ID:
                    {
                        // Facts point to their entity through "rightEntity" rather than
                        // "relatedEntity".
                        var relatedEntityJson = json.Get<JsonObject>("rightEntity");

                        if (relatedEntityJson == null)
                        {
                            return null;
                        }
                        var baref = relatedEntityJson.Get<JsonObject>("baref");

                        relatedEntity = Guid.Parse(baref["ref"]);
                    }


                    break;

                case SCOPE_ATTRIBUTE_TYPE_ID:
                    {
                        // Scope attributes use the same "relatedEntity" layout as attributes.
                        var relatedEntityJson = json.Get<JsonObject>("relatedEntity");

                        if (relatedEntityJson == null)
                        {
                            return null;
                        }
                        var baref = relatedEntityJson.Get<JsonObject>("baref");

                        relatedEntity = Guid.Parse(baref["ref"]);
                    }

                    break;

                case VIRTUAL_ATTRIBUTE_TYPE_ID:
                    {
                        // Virtual attributes use the same "relatedEntity" layout as attributes.
                        var relatedEntityJson = json.Get<JsonObject>("relatedEntity");

                        if (relatedEntityJson == null)
                        {
                            return null;
                        }

                        var baref = relatedEntityJson.Get<JsonObject>("baref");

                        relatedEntity = Guid.Parse(baref["ref"]);
                    }

                    break;

                case VIRTUAL_FACT_TYPE_ID:
                    {
                        // Virtual facts use the same "rightEntity" layout as facts.
                        var relatedEntityJson = json.Get<JsonObject>("rightEntity");

                        if (relatedEntityJson == null)
                        {
                            return null;
                        }

                        var baref = relatedEntityJson.Get<JsonObject>("baref");

                        relatedEntity = Guid.Parse(baref["ref"]);
                    }

                    break;
            }

            // The id was absent from this dictionary at the top of the method, so Add does not
            // collide.
            _relatedEntityCache.Add(id, relatedEntity);

            return relatedEntity;
        }

        ///Returns the current instance (required to reduce the levels of inheritance)
        public IRootCache GetCache()
        {
            // Returns this same instance, so callers of GetCache share its indexes.
            return this;
        }
    }
}
