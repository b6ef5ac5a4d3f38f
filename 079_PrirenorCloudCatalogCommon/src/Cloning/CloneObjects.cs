/*
 * Gives every catalog object a fresh Guid and rewrites the references to the old Guids, so the set
 * can be stored as a copy. Clone first builds an old-to-new Guid map, then copies the Objects,
 * Indexes and Tags lists into new lists and remaps ids, parent ids, tag links and index links
 * through that map. Only the list containers are new: the CatalogObject, Tag and Index instances
 * are the caller's own and are changed in place. BuildInternalProperties then rewrites ref and
 * scopedefinition Guids inside Content and attaches each index and tag to its object.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Prirenor.Cloud.Catalog.Common.Interfaces;

namespace Prirenor.Cloud.Catalog.Common.Cloning
{
    public class CloneObjects : ICloneObjects
    {
        /// <summary>
        /// Whatever mapping the caller passes in is replaced, and the caller gets the new map back
        /// to translate old ids. For example, objects A and B with B.ParentId = A end as A' and B',
        /// with B.ParentId = A'.
        /// </summary>
        public List<CatalogObject> Clone(dynamic dependencies, ref Dictionary<Guid, Guid> clonedGuidMapping)
        {
            // Passing null for children makes every object get a new Guid.
            clonedGuidMapping = GetClonedGuidMapping(dependencies.Objects, null);
            var catalog = dependencies;

            catalog = UpdateGuidsForPackage(catalog, clonedGuidMapping);

            BuildInternalProperties(catalog, clonedGuidMapping);

            return catalog.Objects;
        }

        private Dictionary<Guid, Guid> GetClonedGuidMapping(IEnumerable<CatalogObject> originalObjects,
            IEnumerable<CatalogObject> children)
        {
            var listOfGuidObjects = new Dictionary<Guid, Guid>();
            foreach (CatalogObject obj in originalObjects)
            {
                // A repeated Id keeps the Guid drawn for its first occurrence, so duplicate
                // objects end with the same new id.
                if (!listOfGuidObjects.ContainsKey(obj.Id))
                {
                    listOfGuidObjects.Add(obj.Id,
                        DefineGuidToUpdate(children, obj));
                }
            }
            return listOfGuidObjects;
        }

        private Guid DefineGuidToUpdate(IEnumerable<CatalogObject> children, CatalogObject x)
        {
            // With a non-empty children list, objects outside that list keep their id. Only the
            // children get a new Guid, or every object does when the list is null or empty.
            if (children != null && children.Any() && !children.Any(c => c.Id == x.Id))
                return x.Id;
            return Guid.NewGuid();
        }

        private dynamic UpdateGuidsForPackage(dynamic catalog, Dictionary<Guid, Guid> listOfGuidObjects)
        {
            dynamic catalogGuid = CloneCatalog(catalog);
            CloneAllObjects(catalogGuid, listOfGuidObjects);
            return catalogGuid;
        }

        private dynamic CloneCatalog(dynamic catalog)
        {
            var objects = new List<CatalogObject>();
            var tags = new List<CatalogObject.Tag>();
            var indexes = new List<CatalogObject.Index>();

            // The new lists hold the same element references, so the updates below also show in
            // the original dependencies.
            objects.AddRange(catalog.Objects);
            indexes.AddRange(catalog.Indexes);
            tags.AddRange(catalog.Tags);

            return new
            {
                Objects = objects,
                Indexes = indexes,
                Tags = tags
            };
        }

        private void CloneAllObjects(dynamic catalogObjects, Dictionary<Guid, Guid> listOfGuidObjects)
        {
            UpdateObject(catalogObjects.Objects, listOfGuidObjects);
            UpdateTags(catalogObjects.Tags, listOfGuidObjects);
            UpdateIndexes(catalogObjects.Indexes, listOfGuidObjects);
        }

        private void UpdateObject(List<CatalogObject> catalogObjects, Dictionary<Guid, Guid> listOfGuidObjects)
        {
            foreach (CatalogObject co in catalogObjects)
            {
                Guid updatedParentId;
                if (co.ParentId.HasValue)
                {
                    if (listOfGuidObjects.TryGetValue((Guid) co.ParentId, out updatedParentId))
                    {
                        co.ParentId = updatedParentId;
                    }
                }

                Guid updatedId;
                if (listOfGuidObjects.TryGetValue(co.Id, out updatedId))
                {
                    // Name and Content are rewritten before Id changes because the old id string
                    // is still needed. The match is ordinal on the lowercase hyphenated form that
                    // ToString gives, so other spellings stay unchanged.
                    co.Name = co.Name.Replace(co.Id.ToString(), updatedId.ToString());
                    co.Content = co.Content.Replace(co.Id.ToString(), updatedId.ToString());
                    co.Id = updatedId;
                }
            }
        }

        private void UpdateTags(List<CatalogObject.Tag> tags, Dictionary<Guid, Guid> listOfGuidObjects)
        {
            foreach (CatalogObject.Tag c in tags)
            {
                Guid updatedCatalogId;
                if (listOfGuidObjects.TryGetValue(c.ObjectId, out updatedCatalogId))
                {
                    c.ObjectId = updatedCatalogId;
                }
            }
        }

        private void UpdateIndexes(List<CatalogObject.Index> indexes, Dictionary<Guid, Guid> listOfGuidObjects)
        {
            foreach (var x in indexes)
            {
                Guid updatedValue;
                // Source and ObjectId are remapped independently. A Guid absent from the map, such
                // as one outside the cloned set, is left as it was.
                if (listOfGuidObjects.TryGetValue(x.Source, out updatedValue))
                {
                    x.Source = updatedValue;
                }
                if (listOfGuidObjects.TryGetValue(x.ObjectId, out updatedValue))
                {
                    x.ObjectId = updatedValue;
                }
            }
        }

        private IEnumerable<CatalogObject> FilterByObjects(List<CatalogObject> catalogObjects, string type)
        {
            return catalogObjects.Where(x => x.Type == type);
        }

        internal void BuildInternalProperties(dynamic catalog, Dictionary<Guid, Guid> listOfGuidObjects)
        {
            var dictionary = new Dictionary<Guid, CatalogObject>();
            foreach (var obj in catalog.Objects)
            {
                CatalogObject value = obj;
                // Guid.Parse throws FormatException when the captured text is not a Guid. Replace
                // swaps every occurrence, so a reference repeated in Content is fully rewritten by
                // its first match. References not in the map stay unchanged.
                foreach (Match match in Regex.Matches(value.Content, "\\{\\s*\"ref\"\\s*:\\s*\"(.*?)\"\\s*}"))
                {
                    Guid updatedId;
                    if (listOfGuidObjects.TryGetValue(Guid.Parse(match.Groups[1].Value), out updatedId))
                    {
                        value.Content = value.Content.Replace(match.Groups[1].Value, updatedId.ToString());
                    }
                }

                foreach (Match match in Regex.Matches(value.Content, "\\{\\s*\"scopedefinition\"\\s*:\\s*\"(.*?)\"\\s*}"))
                {
                    Guid updatedId;
                    if (listOfGuidObjects.TryGetValue(Guid.Parse(match.Groups[1].Value), out updatedId))
                    {
                        value.Content = value.Content.Replace(match.Groups[1].Value, updatedId.ToString());
                    }
                }

                // The dictionary is keyed by the new Id, so a later object with the same id
                // overwrites the earlier one.
                dictionary[value.Id] = value;
            }

            foreach (var index in catalog.Indexes)
            {
                CatalogObject.Index current = index;
                CatalogObject catalogObject;
                // Indexes whose ObjectId is not among the objects are skipped. An existing
                // IndexedBy list on a shared object is appended to, not reset.
                if (dictionary.TryGetValue(current.ObjectId, out catalogObject))
                {
                    if (catalogObject.IndexedBy == null)
                    {
                        catalogObject.IndexedBy = new List<CatalogObject.Index>();
                    }
                    catalogObject.IndexedBy.Add(current);
                }
            }

            foreach (var tag in catalog.Tags)
            {
                CatalogObject.Tag current = tag;
                // Unlike the index loop, a tag pointing to an id not among the objects throws
                // KeyNotFoundException.
                CatalogObject catalogObject = dictionary[current.ObjectId];
                if (catalogObject.Tags == null)
                {
                    catalogObject.Tags = new List<CatalogObject.Tag>();
                }
                catalogObject.Tags.Add(current);
            }
        }
    }
}
