// The lookup indexes are those of 024's own SystemMetadata/Indexing.cs.
using System;

using System.Collections.Generic;
using System.Linq;

namespace Prirenor.Cloud.Catalog.Common.SystemMetadata
{
    /// <summary>
    /// Unique lookup of objects by their id; the same key always maps to exactly one object.
    /// </summary>
    internal class CatalogObjectUniqueIndex : Dictionary<Guid, CatalogObject> //Id
    {
        #region Internal
        internal CatalogObject Find(Guid key)
        {
            return this.ContainsKey(key) ? this[key] : null;
        }
        #endregion
        #region Public

        /// <summary>
        /// Returns the objects for the ids that are present, in the order of the ids, skipping
        /// unknown ones; with no match at all it returns null rather than an empty list, so callers
        /// add their own empty-list fallback.
        /// </summary>
        public List<CatalogObject> FindMultiple(List<Guid> guids)
        {
            var result = new List<CatalogObject>();
            foreach (var id in guids)
            {
                if (ContainsKey(id))
                {
                    result.Add(this[id]);
                }
            }
            return result.Count == 0 ? null : result;
        }

        #endregion
    }

    /// <summary>
    /// Groups objects under a shared key (parent id, type, name or tag name); AddObject appends to
    /// the key's list, creating it on first use.
    /// </summary>
    internal class CatalogObjectResultIndex<T> : Dictionary<T, List<CatalogObject>>
    {
        #region Internal

        internal void AddObject(T key, CatalogObject @object)
        {
            // Null keys are skipped, so an object without that value is simply not indexed.
            if (Equals(key, null))
            {
                return;
            }

            List<CatalogObject> objects;
            if (!ContainsKey(key))
            {
                objects = new List<CatalogObject>();
                Add(key, objects);
            }
            else
            {
                objects = this[key];
            }
            objects.Add(@object);
        }

        internal List<CatalogObject> Find(T key)
        {
            // A default key (null for strings, Guid.Empty for Guid keys) never matches and yields
            // null.
            if (Equals(key, default(T)))
                return null;
            return ContainsKey(key) ? this[key] : null;
        }

        #endregion

        #region Public

        /// <summary>
        /// Concatenates the lists of all present keys; a repeated key adds its objects twice, and
        /// duplicates are removed later by UnionResolver. It returns null when nothing matched.
        /// </summary>
        public List<CatalogObject> FindMultiple(List<T> guids)
        {
            var result = new List<CatalogObject>();
            foreach (var id in guids)
            {
                if (ContainsKey(id))
                {
                    result.AddRange(this[id]);
                }
            }
            return result.Count == 0 ? null : result;
        }

        #endregion
    }

    /// <summary>
    /// Holds one list per filter; a null set is ignored, so it adds no restriction.
    /// </summary>
    internal class IntersectionResolver : List<List<CatalogObject>>
    {
        #region Internal
        internal void AddSet(List<CatalogObject> set)
        {
            if (set == null)
            {
                return;
            }
            Add(set);
        }

        /// <summary>
        /// With no sets it returns null, meaning no filter. Otherwise it keeps the objects of the
        /// first set found in every other set, in first-set order without duplicates: [A,B,C],
        /// [B,C,D], [C] gives [C].
        /// </summary>
        internal List<CatalogObject> Resolve()
        {
            if (Count == 0)
            {
                return null;
            }
            var workingSet = this[0].AsEnumerable();
            for (var i = 1; i < Count; i++)
            {
                workingSet = workingSet.Intersect(this[i]);
            }
            return workingSet.ToList();
        }
        #endregion
    }

    internal class UnionResolver : List<CatalogObject>
    {
        #region Internal
        internal void AddSet(List<CatalogObject> set)
        {
            if (set == null)
            {
                return;
            }
            AddRange(set);
        }

        /// <summary>
        /// Deduplicates by id with the first occurrence kept, and flags every object it passes over
        /// as IsSystem, including later duplicates. With removeContent it returns Clone(true)
        /// copies.
        /// </summary>
        internal List<CatalogObject> Resolve(bool removeContent = false)
        {
            var resultDictionary = new Dictionary<Guid, CatalogObject>();
            foreach (var @object in this)
            {
                @object.IsSystem = true;
                if (!resultDictionary.ContainsKey(@object.Id))
                {
                    resultDictionary.Add(@object.Id, @object);
                }
            }
            return !removeContent ? resultDictionary.Values.ToList() : resultDictionary.Values.Select(o => o.Clone(true)).ToList();
        }
        #endregion
    }

    internal class ChildrenResolver : List<CatalogObject>
    {
        #region Internal
        internal void AddSet(List<CatalogObject> set)
        {
            if (set == null)
            {
                return;
            }
            AddRange(set);
        }

        /// <summary>
        /// Keeps all parents once by id, then each child whose parent id is already in the result.
        /// Because children that are added count as parents too, a grandchild listed after its
        /// parent is kept: parents [P], children [c1→P, g→c1, x→Q] gives P, c1, g.
        /// </summary>
        internal List<CatalogObject> ResolveAgainstParents(List<CatalogObject> parents, bool removeContent = false)
        {
            var resultDictionary = new Dictionary<Guid, CatalogObject>();
            if (parents != null)
            {
                foreach (var parent in parents)
                {
                    if (!resultDictionary.ContainsKey(parent.Id))
                    {
                        resultDictionary.Add(parent.Id, parent);
                    }
                }    
            }
            if (Count > 0)
            {
                foreach (var child in this)
                {
                    if (child.ParentId != null)
                    {
                        if (resultDictionary.ContainsKey(child.ParentId.Value) && !resultDictionary.ContainsKey(child.Id))
                        {
                            resultDictionary.Add(child.Id, child);
                        }
                    }
                }
            }
            return !removeContent ? resultDictionary.Values.ToList() : resultDictionary.Values.Select(o => o.Clone(true)).ToList();
        }
        #endregion
    }

}
