using System;
using System.Collections.Generic;
using System.Linq;
using Prirenor.Cloud.Catalog.Common;
using Prirenor.Cloud.Catalog.Common.Exceptions.Client;
using Prirenor.Cloud.Catalog.Common.ObjectDefinition;
using Prirenor.Cloud.Catalog.Common.Processor;
using Prirenor.Cloud.Catalog.Proxy.Interfaces;

namespace Prirenor.Cloud.Catalog.Proxy.Processor
{
    /// <summary>
    /// Fills CatalogObject.IndexedBy from the index definitions of each object's type, using the
    /// ancestor chain to find each index source.
    /// </summary>
    public class IndexProcessor : IIndexProcessor
    {
        private readonly ObjectDefinitionManager _objectDefinitionManager;

        private readonly ICatalogProxy _catalogProxy;

        internal IndexProcessor(ObjectDefinitionManager objectDefinitionManager, ICatalogProxy catalogProxy)
        {
            this._objectDefinitionManager = objectDefinitionManager;
            this._catalogProxy = catalogProxy;
        }

        /// <summary>
        /// Creates the indexes and updates the <see cref="CatalogObject"/> <see cref="CatalogObject.Index"/> property for the full package of objects and root provided.
        /// </summary>
        /// <param name="root">The root GUID of the objects</param>
        /// <param name="catalogObjects">The full package of <see cref="CatalogObject"/> of that root</param>
        public void Process(Guid root, List<CatalogObject> catalogObjects, bool fromReindexation = false)
        {
            var serverHierarchy = new Dictionary<Guid, List<CatalogObject>>();
            foreach (CatalogObject catalogObject in catalogObjects)
            {
                // Deleted objects and types without index definitions keep their existing
                // IndexedBy untouched.
                if (catalogObject.Deleted)
                {
                    continue;
                }

                var indexes = this._objectDefinitionManager.GetIndexesByDefinition(catalogObject.Type);
                if (indexes == null)
                {
                    continue;
                }

                var objectHierarchy = this.BuildHierarchy(root, catalogObject, catalogObjects, serverHierarchy);

                // IndexedBy is replaced, not merged, so indexes computed earlier for this object
                // are discarded.
                catalogObject.IndexedBy = new List<CatalogObject.Index>();
                foreach (ObjectDefinitionManager.Index index in indexes)
                {
                    CatalogObject.Index processedIndex = this.ProcessIndex(root, catalogObject, index, objectHierarchy);
                    if (processedIndex != null)
                    {
                        catalogObject.IndexedBy.Add(processedIndex);
                    }
                }
            }
        }

        /// <summary>
        /// Builds a CatalogObject's hierarchy, from the given CatalogObject all the way up to the first one
        /// This method will try to build this hierarchy from the CatalogObjects given, if any found is incomplete, it will attempt to fall to the server when neccessary.
        /// </summary>
        /// <param name="actualObject">The inital CatalogObject</param>
        /// <param name="catalogObjects">The package of CatalogObjects from where this hierarchy should build</param>
        /// <param name="serverHierarchy">The already built server Hierarchies, (Execution paramter to prevent more than one server call per GUID)</param>
        /// <returns>The hierarchy list of catalogObjects</returns>
        private List<CatalogObject> BuildHierarchy(Guid root, CatalogObject actualObject, List<CatalogObject> catalogObjects, Dictionary<Guid, List<CatalogObject>> serverHierarchy)
        {
            var objectHierarchy = new List<CatalogObject>();
            objectHierarchy.Add(actualObject);

            // Guid.Empty stands for "no parent". The server lookup treats it as nothing to fetch.
            Guid nextId = actualObject.ParentId ?? System.Guid.Empty;
            CatalogObject lookup = catalogObjects.Find(r => r.Id == actualObject.ParentId);
            while (lookup != null)
            {
                objectHierarchy.Add(lookup);
                nextId = lookup.ParentId ?? System.Guid.Empty;
                // A parent cycle inside the package would make this loop run forever.
                lookup = catalogObjects.Find(r => r.Id == lookup.ParentId);
            }

            objectHierarchy.AddRange(this.GetServerHierarchy(root, nextId, serverHierarchy));

            if (objectHierarchy[objectHierarchy.Count - 1].ParentId != null)
            {
                throw new CatalogCannotCalculateIndexException(objectHierarchy[objectHierarchy.Count - 1].Id);
            }

            return objectHierarchy;
        }

        /// <summary>
        /// Processes a single CatalogObject <see cref="CatalogObject.Index"/> according to the <see cref="ObjectDefinitionManager.Index"/> given
        /// </summary>
        /// <param name="root">Root GUID of the objects</param>
        /// <param name="catalogObject">The <see cref="CatalogObject"/> for which we want to process the index</param>
        /// <param name="index">The index to be processed</param>
        /// <param name="objectHierarchy">The <see cref="CatalogObject"/> hierarchy for the current CatalogObject</param>
        /// <returns>The processed index if successful, otherwise returns null</returns>
        private CatalogObject.Index ProcessIndex(Guid root, CatalogObject catalogObject, ObjectDefinitionManager.Index index, List<CatalogObject> objectHierarchy)
        {
            if (index.Source == null)
            {
                return new CatalogObject.Index()
                {
                    Name = index.Name,
                    Source = catalogObject.Id
                };
            }

            var indexObject = objectHierarchy.Find(x => x.Type == index.Source && x.Id != catalogObject.Id);
            if (indexObject != null)
            {
                return new CatalogObject.Index()
                {
                    Name = index.Name,
                    Source = indexObject.Id
                };
            }

            return null;
        }

        /// <summary>
        /// Results are cached by the first missing parent id, so objects that share that ancestor
        /// make one server call per Process run.
        /// </summary>
        private List<CatalogObject> GetServerHierarchy(Guid root, Guid guidObject, Dictionary<Guid, List<CatalogObject>> serverHierarchy)
        {
            if (guidObject == Guid.Empty)
            {
                return new List<CatalogObject>();
            }

            if (!serverHierarchy.ContainsKey(guidObject))
            {
                // An empty type name asks for the whole chain, not just the first ancestor of one
                // type.
                serverHierarchy[guidObject] = this._catalogProxy.GetParentsListV2(root, guidObject, "");
            }
            return serverHierarchy[guidObject];
        }
    }
}
