/*
 * Keeps an in-memory index of one catalog root's objects, answers lookups from it and falls back
 * to the catalog store on a miss. The constructor fills the indexes from the whole tree, or, in
 * without-cache mode, from entity objects only. Later changes arrive through UpdateObjectInCache
 * and RemoveObjectInCache, which keep the object tree, deployment state, per-parent XPath name
 * index, entity-by-name index and related-entity memo in step. Child-name lookups follow
 * extendsFrom links in object JSON. Related-entity lookups read a reference from object JSON and
 * remember it until the object changes.
 */
using Prirenor.Cloud.Catalog.Client;
using Prirenor.Cloud.Catalog.Common;
using ServiceStack.Text;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Prirenor.Cloud.Catalog.Common.Exceptions.Client;
using Prirenor.Cloud.Catalog.Common.Processor.XPath;
using Prirenor.Cloud.Catalog.Client.Interfaces;
using Microsoft.WindowsAzure.Storage.Table;

namespace Prirenor.Cloud.Catalog.Client.Cache
{
    public partial class RootCache : IRootCache
    {
        /// <summary>
        /// Types whose objects are indexed by name under their parent for XPath lookups. Entity
        /// types go to entityCacheByName instead, and any other type id, including 0 for a missing
        /// one, joins neither index.
        /// </summary>
        private HashSet<int> TypesToCache = new HashSet<int>() {
                ATTRIBUTE_TYPE_ID,
                FACT_TYPE_ID,
                SCOPE_ATTRIBUTE_TYPE_ID,
                VIRTUAL_ATTRIBUTE_TYPE_ID,
                VIRTUAL_FACT_TYPE_ID
            };

        /// <summary>
        /// The indexes are loaded during construction, so the store must already answer queries;
        /// unless without-cache mode is on, this reads the full tree.
        /// </summary>
        public RootCache(Guid _root, CatalogClientConfiguration configuration, ICatalogStore _store)
        {
            root = _root;
            _configuration = configuration;
            store = _store;
            InitializeCache();
        }
        /// <summary>
        /// The root argument is not read, so lookup is by objectId alone. On a miss the object is
        /// read from the store and passed through UpdateObjectsInCache so every index learns of it,
        /// then the tree is read again. If the store returns the object marked deleted, the update
        /// removes it and the result is null. Throws CatalogClientException when the store has no
        /// such object.
        /// </summary>
        public RootCacheObject Get(Guid root, Guid objectId)
        {

            RootCacheObject item;
            if (!tree.TryGetValue(objectId, out item))
            {
                var dbObject = store.GetCatalogObject(objectId);
                if (dbObject == null)
                    throw new CatalogClientException($"Cannot find guid {objectId} in index cache");

                UpdateObjectsInCache(new List<CatalogObject> { dbObject });
                tree.TryGetValue(objectId, out item);
            }
            return item;
        }

        #region privates

        /// <summary>
        /// Every index is recreated empty first, so running this again discards all cached state.
        /// </summary>
        private void InitializeCache()
        {
            tree = new Dictionary<Guid, RootCacheObject>();
            deploymentCache = new Dictionary<Guid, DeploymentCacheObject>();
            xpathValidationCache = new Dictionary<Guid, XPathValidationCacheByParent>();
            entityCacheByName = new Dictionary<string, Guid>();
            relatedEntityCache = new Dictionary<Guid, Guid?>();

            // Without-cache mode loads only Entity and VirtualEntity objects up front; their
            // children are fetched per parent on demand in GetChildElementByName.
            if (_configuration.UseIndexProcessorWithoutCache)
            {
                var objectsInCache = store.GetCatalogObjectsByTypes(new List<string>() { "Entity", "VirtualEntity" });
                UpdateObjectsInCache(objectsInCache);
                return;
            }

            var rows = store.GetTreeByRoot();

            // Each row becomes one tree entry and one deployment entry; Dictionary.Add throws
            // ArgumentException if two rows share a guidObject value.
            foreach (DataRow row in rows.Rows)
            {
                var id = row.Field<Guid>(ID_COLUMN);
                // A null production flag counts as not in production; a null type id becomes 0
                // below.
                var isinProduction = row[IS_IN_PRODUCTION] != DBNull.Value ? row.Field<bool>(IS_IN_PRODUCTION) : false;
                var cacheObject = new RootCacheObject
                {
                    Id = id,
                    ParentId = row.Field<Guid?>(PARENTID_COLUMN),
                    Type = row[TYPE_NAME_COLUMN] != DBNull.Value ? row.Field<string>(TYPE_NAME_COLUMN) : null,
                    TypeId = row[TYPE_ID_COLUMN] != DBNull.Value ? row.Field<int>(TYPE_ID_COLUMN) : 0,
                    HashCode = row.Field<string>(HASH_CODE_COLUMN),
                    Name = row.Field<string>(NAME_COLUMN)
                };

                //add to cache global deploymentItems
                tree.Add(id, cacheObject);
                deploymentCache.Add(id, new DeploymentCacheObject(id, isinProduction));

                // Objects without a parent stay out of the XPath index, because that index is
                // keyed by parent id.
                if (TypesToCache.Contains(cacheObject.TypeId))
                {
                    if (cacheObject.ParentId.HasValue)
                    {
                        XPathValidationCacheByParent byParent;
                        if (!xpathValidationCache.TryGetValue(cacheObject.ParentId.Value, out byParent))
                        {
                            byParent = new XPathValidationCacheByParent();

                            xpathValidationCache.Add(cacheObject.ParentId.Value, byParent);
                        }

                        // This uses Add rather than Update, so two children of one type whose
                        // names differ only in case make the case-insensitive Add throw.
                        byParent.Add(cacheObject);
                    }
                }

                if (cacheObject.TypeId == ENTITY_TYPE_ID || cacheObject.TypeId == VIRTUAL_ENTITY_TYPE_ID)
                {
                    // Entity names use the default case-sensitive comparer, unlike the XPath
                    // index, and a repeated entity name throws here.
                    entityCacheByName.Add(cacheObject.Name, cacheObject.Id);
                }
            }
        }

        /// <summary>
        /// Sets the specified In Memory structure object in the local cache.
        /// </summary>
        public void Set(RootCacheObject rootCacheObject)
        {
            // Replaces only the tree entry and leaves the deployment, XPath and entity-name
            // indexes unchanged; use UpdateObjectInCache when those must follow.
            tree[rootCacheObject.Id] = rootCacheObject;
        }

        /// <summary>
        /// Objects are applied in list order, so when one id appears twice the later entry wins.
        /// </summary>
        public void UpdateObjectsInCache(List<CatalogObject> objects)
        {
            foreach (CatalogObject catalogObject in objects)
            {
                UpdateObjectInCache(catalogObject);
            }
        }

        /// <summary>
        /// A deleted object goes to RemoveObjectInCache. Any other object replaces its tree entry
        /// wholesale and is merged into the other indexes.
        /// </summary>
        public void UpdateObjectInCache(CatalogObject catalogObject)
        {
            if (catalogObject.Deleted)
            {
                RemoveObjectInCache(catalogObject);
                return;
            }

            // A null TypeId becomes 0, which keeps the object out of both the XPath and
            // entity-name indexes.
            var cacheObject = new RootCacheObject
            {
                Id = catalogObject.Id,
                ParentId = catalogObject.ParentId,
                Type = catalogObject.Type,
                TypeId = catalogObject.TypeId.GetValueOrDefault(),
                HashCode = catalogObject.HashCode,
                Name = catalogObject.Name,
                DeployOnParent = catalogObject.DeployOnParent
            };

            // The object this one replaces, if any, still holds its previous name.
            RootCacheObject previous;
            tree.TryGetValue(catalogObject.Id, out previous);

            //add to cache global tree
            if (!tree.ContainsKey(catalogObject.Id))
            {
                tree.Add(catalogObject.Id, cacheObject);
            }
            else
            {
                tree[catalogObject.Id] = cacheObject;
            }

            //add to cacheDeployment if not exists
            if (!deploymentCache.ContainsKey(catalogObject.Id))
            {
                // An existing deployment entry is kept, so a content update does not reset
                // production state loaded earlier; a new id starts as not in production.
                deploymentCache.Add(catalogObject.Id, new DeploymentCacheObject(catalogObject.Id, false));
            }

            //reference cache to for XPath
            if (TypesToCache.Contains(cacheObject.TypeId))
            {
                if (cacheObject.ParentId.HasValue)
                {
                    XPathValidationCacheByParent byParent;
                    if (!xpathValidationCache.TryGetValue(cacheObject.ParentId.Value, out byParent))
                    {
                        byParent = new XPathValidationCacheByParent();

                        xpathValidationCache.Add(cacheObject.ParentId.Value, byParent);
                    }

                    // Update finds the id's current key and re-keys it, so a rename replaces the
                    // old name instead of adding a second one. Example: attribute X indexed as
                    // Price and then updated with the name Cost leaves only Cost mapped to X under
                    // that parent.
                    byParent.Update(cacheObject);
                }
            }

            if (cacheObject.TypeId == ENTITY_TYPE_ID || cacheObject.TypeId == VIRTUAL_ENTITY_TYPE_ID)
            {
                // A renamed entity leaves the name it was indexed under.
                Guid previousId;
                // The old name is dropped only while it still points to this id, so a name another
                // entity has taken since keeps its mapping.
                if (previous != null && previous.Name != null && previous.Name != catalogObject.Name
                    && entityCacheByName.TryGetValue(previous.Name, out previousId) && previousId == cacheObject.Id)
                {
                    entityCacheByName.Remove(previous.Name);
                }

                // A name already held by another entity is taken over by this one.
                if (!entityCacheByName.ContainsKey(catalogObject.Name))
                {
                    entityCacheByName.Add(catalogObject.Name, cacheObject.Id);
                }
                else
                {
                    entityCacheByName[catalogObject.Name] = cacheObject.Id;
                }
            }

            // Drops the memoized related entity so that the next GetRelatedEntityForObject call
            // reads the changed content again.
            if (relatedEntityCache.ContainsKey(catalogObject.Id))
            {
                relatedEntityCache.Remove(catalogObject.Id);
            }
        }

        /// <summary>
        /// Ids without a deployment entry are skipped without error; both flags are passed
        /// unchanged to each known entry's UpdateCache.
        /// </summary>
        public void UpdateDeploymentStateInCache(IList<Guid> objects, bool isInProduction, bool usePreviousValue)
        {
            foreach (var guid in objects)
            {
                if (deploymentCache.ContainsKey(guid))
                {
                    deploymentCache[guid].UpdateCache(isInProduction, usePreviousValue);
                }
            }
        }

        /// <summary>
        /// Ids without a deployment entry are skipped; CommitCache is called on each known entry.
        /// </summary>
        public void CommitDeploymentStateInCache(IList<Guid> objects)
        {
            foreach (var guid in objects)
            {
                if (deploymentCache.ContainsKey(guid))
                {
                    deploymentCache[guid].CommitCache();
                }
            }
        }
        /// <summary>
        /// Ids without a deployment entry are skipped; RollbackCache is called on each known entry.
        /// </summary>
        public void RollbackDeploymentStateInCache(IList<Guid> objects)
        {
            foreach (var guid in objects)
            {
                if (deploymentCache.ContainsKey(guid))
                {
                    deploymentCache[guid].RollbackCache();
                }
            }
        }
        public bool GetDeploymentState(Guid id)
        {
            // An id with no deployment entry reads as not in production.
            return deploymentCache.ContainsKey(id) && deploymentCache[id].IsInProductionState;
        }

        public void RemoveObjectsInCache(List<CatalogObject> objects)
        {
            foreach (CatalogObject catalogObject in objects)
            {
                RemoveObjectInCache(catalogObject);
            }
        }

        /// <summary>
        /// Before the tree entry is removed, its cached Name, ParentId and TypeId are copied onto
        /// the passed object. This changes the caller's CatalogObject, and the removals below use
        /// the indexed values even when the caller supplied little more than the id. If the id is
        /// not in the tree, the caller's own fields are used.
        /// </summary>
        public void RemoveObjectInCache(CatalogObject catalogObject)
        {
            RootCacheObject tmp;
            //Remove From Cache Global
            if (tree.TryGetValue(catalogObject.Id, out tmp))
            {
                catalogObject.Name = tmp.Name;
                catalogObject.ParentId = tmp.ParentId;
                catalogObject.TypeId = tmp.TypeId;
                tree.Remove(catalogObject.Id);
            }

            //Remove from XPath
            if (catalogObject.ParentId.HasValue)
                if (xpathValidationCache.ContainsKey(catalogObject.ParentId.Value))
                    xpathValidationCache[catalogObject.ParentId.Value].Remove(catalogObject);

            //Remove From indexCache
            if (catalogObject.TypeId != null)
                if (catalogObject.TypeId == ENTITY_TYPE_ID || catalogObject.TypeId == VIRTUAL_ENTITY_TYPE_ID)
                    if (catalogObject.Name != null && entityCacheByName.ContainsKey(catalogObject.Name))
                        entityCacheByName.Remove(catalogObject.Name);

            //Remove from related cache
            if (relatedEntityCache.ContainsKey(catalogObject.Id))
            {
                relatedEntityCache.Remove(catalogObject.Id);
            }
        }

        /// <summary>
        /// Indexer form of Get for this cache's own root, with the same store fallback and the same
        /// exception for an unknown object.
        /// </summary>
        internal RootCacheObject this[Guid id]
        {
            get
            {
                return Get(root, id);
            }
        }

        /// <summary>
        /// Checks the tree alone; unlike Get, this does not read the store.
        /// </summary>
        public bool ContainsKey(Guid guid)
        {
            return tree.ContainsKey(guid);
        }

        /// <summary>
        /// Resolves a child's id by name under parent. The XPath index is tried first. In
        /// without-cache mode, a first miss triggers a store read of parent's direct children of
        /// the listed types, followed by one retry with reEntry set. After that the parent's JSON
        /// is read: a case-insensitive match with surrogateKey returns IsSurrogateKey, otherwise
        /// the extendsFrom reference names a base parent to search the same way. Null means no
        /// match and no base left to try.
        /// </summary>
        public XPathFinding GetChildElementByName(Guid root, Guid parent, string name, Action<Guid, int, Dictionary<Guid, CatalogObject>> synchronizeContentAction, List<CatalogObject> changesetObjects, bool reEntry = false)
        {
            XPathValidationCacheByParent byParent;
            Guid? id = null;
            if (!xpathValidationCache.TryGetValue(parent, out byParent) || !byParent.TryGetValue(name, out id))
            {
                // reEntry stops the retry from fetching the same children again; an empty fetch
                // falls through to the JSON checks.
                if (_configuration.UseIndexProcessorWithoutCache && !reEntry)
                {
                    var objectsInCache = store.GetDirectChildrenByType(parent,
                        new List<string>()
                        {
                            "Attribute",
                            "Fact",
                            "ScopeAttributes",
                            "ScopeItemDefinition",
                            "VirtualAttribute",
                            "VirtualFact"
                        });

                    if (objectsInCache.Any())
                    {
                        UpdateObjectsInCache(objectsInCache);
                        return GetChildElementByName(root, parent, name, synchronizeContentAction, changesetObjects, true);
                    }
                }
            }
            //Found in Cache
            if (id.HasValue)
                return new XPathFinding { ElementFound = id.Value };

            // The parent comes from the store, or from the pending changeset objects when the
            // store lacks it. Only a store hit is passed to synchronizeContentAction, together
            // with the root's last changeset id.
            var dbObject = store.GetCatalogObject(parent);

            if (dbObject == null)
            {
                dbObject = changesetObjects.Find(x => x.Id == parent);
            }
            else if (synchronizeContentAction != null)
            {
                var lastChangesetId = store.GetLastChangesetForRoot();
                synchronizeContentAction(root, lastChangesetId, new Dictionary<Guid, CatalogObject> { { parent, dbObject } });
            }

            if (dbObject == null)
                return null;

            var json = dbObject.GetContentAsJson();
            string surrogateKey = json.Get<string>("surrogateKey");
            if (surrogateKey != null)
            {
                if (surrogateKey.Equals(name, StringComparison.OrdinalIgnoreCase))
                    return new XPathFinding { IsSurrogateKey = true };

            }
            var extendsFromElement = json.Get<JsonObject>("extendsFrom");
            if (extendsFromElement == null)
                return null;
            var extendsFromBaRef = extendsFromElement.Get<JsonObject>("baref");
            // The recursive call passes reEntry as false, so the base parent gets its own one-time
            // children fetch. The chain of extendsFrom links is followed until a name match, a
            // surrogate key match or an object without extendsFrom.
            parent = Guid.Parse(extendsFromBaRef["ref"]);

            return GetChildElementByName(root, parent, name, synchronizeContentAction, changesetObjects);
        }

        /// <summary>
        /// Reads only the entity-name index, with no store fallback, and the match is
        /// case-sensitive.
        /// </summary>
        public Guid? GetEntityGuidByName(string name)
        {
            Guid id;

            if (!entityCacheByName.TryGetValue(name, out id))
            {
                return null;
            }

            return id;

        }

        /// <summary>
        /// Returns the entity an object refers to, memoized per id. Attribute, scope attribute and
        /// virtual attribute types read relatedEntity.baref.ref from the JSON, and fact and virtual
        /// fact types read rightEntity.baref.ref. Any other type gives null, and that null is
        /// memoized. A missing reference element returns null without memoizing, so the JSON is
        /// read again next time.
        /// </summary>
        public Guid? GetRelatedEntityForObject(Guid root, Guid id, Action<Guid, int, Dictionary<Guid, CatalogObject>> synchronizeContentAction, List<CatalogObject> changesetObjects)
        {
            Guid? relatedEntity;

            // A stored null counts as a hit, so an object of another type is not read twice.
            if (relatedEntityCache.TryGetValue(id, out relatedEntity))
            {
                return relatedEntity;
            }

            // As in GetChildElementByName, the store is tried first and the changeset list second;
            // synchronizeContentAction runs only on a store hit.
            var dbObject = store.GetCatalogObject(id);
            if (dbObject == null)
            {
                dbObject = changesetObjects.Find(x => x.Id == id);
            }
            else if (synchronizeContentAction != null)
            {
                var lastChangesetId = store.GetLastChangesetForRoot();
                synchronizeContentAction(root, lastChangesetId, new Dictionary<Guid, CatalogObject> { { id, dbObject } });
            }

            var json = dbObject.GetContentAsJson();

            if (dbObject.TypeId == ATTRIBUTE_TYPE_ID)
            {
                var refElement = json.Get<JsonObject>("relatedEntity");
                if (refElement == null)
                    return null;
                var baRef = refElement.Get<JsonObject>("baref");

                relatedEntity = Guid.Parse(baRef["ref"]);
            }
            else if (dbObject.TypeId == FACT_TYPE_ID)
            {
                var refElement = json.Get<JsonObject>("rightEntity");
                if (refElement == null)
                    return null;
                var baRef = refElement.Get<JsonObject>("baref");

                relatedEntity = Guid.Parse(baRef["ref"]);
            }
            else if (dbObject.TypeId == SCOPE_ATTRIBUTE_TYPE_ID)
            {
                var refElement = json.Get<JsonObject>("relatedEntity");
                if (refElement == null)
                    return null;
                var baRef = refElement.Get<JsonObject>("baref");

                relatedEntity = Guid.Parse(baRef["ref"]);
            }
            else if (dbObject.TypeId == VIRTUAL_ATTRIBUTE_TYPE_ID)
            {
                var refElement = json.Get<JsonObject>("relatedEntity");
                if (refElement == null)
                    return null;
                var baRef = refElement.Get<JsonObject>("baref");

                relatedEntity = Guid.Parse(baRef["ref"]);
            }
            else if (dbObject.TypeId == VIRTUAL_FACT_TYPE_ID)
            {
                var refElement = json.Get<JsonObject>("rightEntity");
                if (refElement == null)
                    return null;
                var baRef = refElement.Get<JsonObject>("baref");

                relatedEntity = Guid.Parse(baRef["ref"]);
            }

            // The memoized value stays until UpdateObjectInCache or RemoveObjectInCache drops this
            // id.
            relatedEntityCache.Add(id, relatedEntity);

            return relatedEntity;

        }

        /// <summary>
        /// Returns this instance, so every caller shares the same indexes.
        /// </summary>
        public IRootCache GetCache()
        {
            return this;
        }

        #region XPATH_CACHE
        /// <summary>
        /// Per-parent name index for XPath lookups, with one case-insensitive name-to-id map per
        /// cached type, so a parent's children of different types may share a name.
        /// </summary>
        internal class XPathValidationCacheByParent
        {
            //NAME, ID
            internal Dictionary<string, Guid> Attributes = new Dictionary<string, Guid>(comparer);
            internal Dictionary<string, Guid> Facts = new Dictionary<string, Guid>(comparer);
            internal Dictionary<string, Guid> ScopeAttributes = new Dictionary<string, Guid>(comparer);
            internal Dictionary<string, Guid> VirtualAttributes = new Dictionary<string, Guid>(comparer);
            internal Dictionary<string, Guid> VirtualFacts = new Dictionary<string, Guid>(comparer);

            /// <summary>
            /// Static field initializers run before instance field initializers, so comparer is
            /// already set when the dictionaries above are built, even though it is declared after
            /// them.
            /// </summary>
            internal static StringComparer comparer = StringComparer.OrdinalIgnoreCase;

            /// <summary>
            /// Used during the initial tree load; Dictionary.Add throws ArgumentException when the
            /// name, compared ignoring case, is already in that type's map.
            /// </summary>
            internal void Add(RootCacheObject @object)
            {
                if (@object.TypeId == ATTRIBUTE_TYPE_ID)
                {
                    Attributes.Add(@object.Name, @object.Id);
                }
                if (@object.TypeId == FACT_TYPE_ID)
                {
                    Facts.Add(@object.Name, @object.Id);
                }
                if (@object.TypeId == SCOPE_ATTRIBUTE_TYPE_ID)
                {
                    ScopeAttributes.Add(@object.Name, @object.Id);
                }
                if (@object.TypeId == VIRTUAL_ATTRIBUTE_TYPE_ID)
                {
                    VirtualAttributes.Add(@object.Name, @object.Id);
                }
                if (@object.TypeId == VIRTUAL_FACT_TYPE_ID)
                {
                    VirtualFacts.Add(@object.Name, @object.Id);
                }
            }

            /// <summary>
            /// Removes by name rather than by id, so the object must carry the name it was indexed
            /// under; a null TypeId matches no branch and removes nothing.
            /// </summary>
            public void Remove(CatalogObject @object)
            {
                if (@object.TypeId == ATTRIBUTE_TYPE_ID)
                {
                    Attributes.Remove(@object.Name);
                }
                if (@object.TypeId == FACT_TYPE_ID)
                {
                    Facts.Remove(@object.Name);
                }
                if (@object.TypeId == SCOPE_ATTRIBUTE_TYPE_ID)
                {
                    ScopeAttributes.Remove(@object.Name);
                }
                if (@object.TypeId == VIRTUAL_ATTRIBUTE_TYPE_ID)
                {
                    VirtualAttributes.Remove(@object.Name);
                }
                if (@object.TypeId == VIRTUAL_FACT_TYPE_ID)
                {
                    VirtualFacts.Remove(@object.Name);
                }
            }

            /// <summary>
            /// Searches attributes, then facts, scope attributes, virtual attributes and virtual
            /// facts, and returns the first match; a name present in two maps resolves to the
            /// earlier one.
            /// </summary>
            public Guid? Get(string name)
            {
                Guid tmp;
                if (Attributes.TryGetValue(name, out tmp))
                    return tmp;

                if (Facts.TryGetValue(name, out tmp))
                    return tmp;

                if (ScopeAttributes.TryGetValue(name, out tmp))
                    return tmp;

                if (VirtualAttributes.TryGetValue(name, out tmp))
                    return tmp;

                if (VirtualFacts.TryGetValue(name, out tmp))
                    return tmp;

                return null;
            }

            /// <summary>
            /// Uses the same search order as Get and reports the result through the out parameter;
            /// id is null whenever false is returned.
            /// </summary>
            public bool TryGetValue(string name, out Guid? id)
            {

                Guid tmp;
                if (Attributes.TryGetValue(name, out tmp))
                {
                    id = tmp;
                    return true;
                }

                if (Facts.TryGetValue(name, out tmp))
                {
                    id = tmp;
                    return true;
                }

                if (ScopeAttributes.TryGetValue(name, out tmp))
                {
                    id = tmp;
                    return true;
                }

                if (VirtualAttributes.TryGetValue(name, out tmp))
                {
                    id = tmp;
                    return true;
                }

                if (VirtualFacts.TryGetValue(name, out tmp))
                {
                    id = tmp;
                    return true;
                }
                id = null;
                return false;
            }

            /// <summary>
            /// For each type, an id not yet present is added under its name. Otherwise the id's
            /// current entry is found by scanning the values, that key is removed, and the id is
            /// stored under the new name. If the new name belonged to another id, the indexer
            /// overwrites that entry.
            /// </summary>
            public void Update(RootCacheObject @object)
            {
                if (@object.TypeId == ATTRIBUTE_TYPE_ID)
                {
                    if (!Attributes.ContainsValue(@object.Id))
                    {
                        Attributes.Add(@object.Name, @object.Id);
                    }
                    else
                    {
                        // The old key is removed before the id is stored again, which covers both
                        // renames and unchanged names; the value scan makes each update's cost
                        // grow with the size of the map.
                        var attr = Attributes.SingleOrDefault(o => o.Value == @object.Id);
                        Attributes.Remove(attr.Key);
                        Attributes[@object.Name] = @object.Id;

                    }
                }
                if (@object.TypeId == FACT_TYPE_ID)
                {
                    if (!Facts.ContainsValue(@object.Id))
                    {
                        Facts.Add(@object.Name, @object.Id);
                    }
                    else
                    {
                        var fact = Facts.SingleOrDefault(o => o.Value == @object.Id);
                        Facts.Remove(fact.Key);
                        Facts[@object.Name] = @object.Id;
                    }
                }
                if (@object.TypeId == SCOPE_ATTRIBUTE_TYPE_ID)
                {
                    if (!ScopeAttributes.ContainsValue(@object.Id))
                    {
                        ScopeAttributes.Add(@object.Name, @object.Id);
                    }
                    else
                    {
                        var scopeAttribute = ScopeAttributes.SingleOrDefault(o => o.Value == @object.Id);
                        ScopeAttributes.Remove(scopeAttribute.Key);
                        ScopeAttributes[@object.Name] = @object.Id;
                    }
                }
                if (@object.TypeId == VIRTUAL_ATTRIBUTE_TYPE_ID)
                {
                    if (!VirtualAttributes.ContainsValue(@object.Id))
                    {
                        VirtualAttributes.Add(@object.Name, @object.Id);
                    }
                    else
                    {
                        var virtualAttribute = VirtualAttributes.SingleOrDefault(o => o.Value == @object.Id);
                        VirtualAttributes.Remove(virtualAttribute.Key);
                        VirtualAttributes[@object.Name] = @object.Id;
                    }
                }
                if (@object.TypeId == VIRTUAL_FACT_TYPE_ID)
                {
                    if (!VirtualFacts.ContainsValue(@object.Id))
                    {
                        VirtualFacts.Add(@object.Name, @object.Id);
                    }
                    else
                    {
                        var virtualFact = VirtualFacts.SingleOrDefault(o => o.Value == @object.Id);
                        VirtualFacts.Remove(virtualFact.Key);
                        VirtualFacts[@object.Name] = @object.Id;
                    }
                }
            }
        }
        #endregion

        #endregion


    }
}
