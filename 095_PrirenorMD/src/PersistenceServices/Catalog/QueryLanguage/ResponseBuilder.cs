/*
 * Builds the response tree for a select query from a flat list of catalog objects. Each select
 * item filters the list through the query helper and adds the matches to the response. Each match
 * is then expanded: child items select objects whose parent is the match and are appended to its
 * Children, while reference items select the objects the match references and are appended to its
 * CatalogReferences. The matched objects themselves are mutated in this process. Items run in
 * array order and objects in list order, so an object matching two items appears twice.
 */
using Prirenor.Catalog;
using Prirenor.Catalog.BackwardCompatibility.Interfaces;
using Prirenor.Catalog.Entities;
using Prirenor.Catalog.Serialization.Interfaces;
using Prirenor.Injection.Attributes;
using System;
using System.Collections.Generic;

namespace Prirenor.MD.PersistenceServices.Catalog.QueryLanguage
{
    [DefaultInterfaceImplementationAttribute(LifetimeScope = Injection.Attributes.LifetimeScopeType.LifetimeScoped)]
    internal class ResponseBuilder : IResponseBuilder
    {
        #region Variables

        private IQueryHelper _queryHelper;

        #endregion

        #region Constructor

        public ResponseBuilder(IQueryHelper queryHelper)
        {
            _queryHelper = queryHelper;
        }

        #endregion

        #region Interface Synchronous

        /// <summary>
        /// Build the response object 
        /// </summary>
        /// <param name="parentGuid">Make separate search for a specific parent guid</param>
        public List<CatalogObject> BuildSelectResponse(SelectItem[] selectItems, List<CatalogObject> catalogObjects,
            List<CatalogObject> catalogObjectsRef, Guid? parentGuid, IFileRepository repository)
        {
            List<CatalogObject> response = new List<CatalogObject>();

            foreach (SelectItem item in selectItems)
            {
                BuildSelectItemResponse(item, catalogObjects, catalogObjectsRef, parentGuid,
                    response, repository);
            }

            return response;
        }

        /// <summary>
        /// Build the response object references
        /// </summary>
        public List<CatalogObject> BuildReferencesSelectResponse(SelectItem[] selectItems, List<CatalogObject> catalogObjects,
            List<CatalogObject> catalogObjectsRef, CatalogObject catalogObjectRef, IFileRepository repository)
        {
            List<CatalogObject> response = new List<CatalogObject>();

            foreach (SelectItem item in selectItems)
            {
                BuildReferencesSelectItemResponse(item, catalogObjects, catalogObjectsRef, catalogObjectRef,
                    response, repository);
            }

            return response;
        }

        #endregion

        #region Helper Methods

        private void BuildSelectItemResponse(SelectItem item, List<CatalogObject> catalogObjects, List<CatalogObject> catalogObjectsRef,
                Guid? parentGuid, List<CatalogObject> response, IFileRepository repository)
        {
            // At the top level parentGuid is null, so the Find below matches nothing and no object
            // is skipped. In the nested calls, the parent is the object being expanded.
            foreach (CatalogObject catalogObject in catalogObjects)
            {
                // Searching the parent catalogObject
                CatalogObject parentCatalogObject = catalogObjects.Find(o => o.Id == parentGuid);

                // Only objects not yet in the parent's children are part of the result
                if (IsNotInChildren(parentCatalogObject, catalogObject) &&
                    _queryHelper.EvalWhere(catalogObject, item, parentGuid, repository))
                {
                    // The object is added before it is expanded, so its Children and
                    // CatalogReferences keep filling after it is already in the response.
                    response.Add(catalogObject);
                    BuildSubSelectResponse(item, catalogObjects, catalogObjectsRef, catalogObject, repository);
                }
            }
        }

        private void BuildReferencesSelectItemResponse(SelectItem item, List<CatalogObject> catalogObjects, List<CatalogObject> catalogObjectsRef,
                CatalogObject catalogObjectRef, List<CatalogObject> response, IFileRepository repository)
        {

            // The reference item's own type and where clauses are not evaluated here. Membership
            // depends only on whether catalogObjectRef has a reference whose Target equals the
            // object's Id, and the item is used only for further sub-selects.
            foreach (CatalogObject catalogObject in catalogObjects)
            {
                // If is selected catalogObject has a reference then add catalogObject (reference) to response
                if ((catalogObjectRef != null) &&
                    (catalogObjectRef.References.Find(o => o.Target == catalogObject.Id) != null))
                {
                    response.Add(catalogObject);
                    BuildSubSelectResponse(item, catalogObjects, catalogObjectsRef, catalogObject, repository);
                }
            }
        }

        /// <summary>
        /// This skips objects already recorded in the parent's Children list. Child results are
        /// only added after the whole nested BuildSelectResponse returns, so it catches duplicates
        /// from earlier builds into the same object, not from sibling items within one build.
        /// </summary>
        private bool IsNotInChildren(CatalogObject parentCatalogObject, CatalogObject catalogObject)
        {
            // If the parent's children contain catalogObject, it is in children
            if ((parentCatalogObject != null) && (parentCatalogObject.Children != null) &&
                (parentCatalogObject.Children.Find(o => o.Id == catalogObject.Id) != null))
                return false;

            // catalogObject isn't part of the parent's children
            return true;
        }

        /// <summary>
        /// Children is expanded with the object's own Id as parentGuid, which restricts child
        /// matches to direct children. References are expanded only when the object has at least
        /// one reference. Both lists are appended to, so they must already exist.
        /// </summary>
        private void BuildSubSelectResponse(SelectItem item, List<CatalogObject> catalogObjects,
            List<CatalogObject> catalogObjectsRef, CatalogObject catalogObject, IFileRepository repository)
        {
            if (item.Children != null)
            {
                catalogObject.Children.AddRange(BuildSelectResponse(item.Children, catalogObjects,
                    catalogObjectsRef, catalogObject.Id, repository));
            }

            if (item.References != null && catalogObject.References.Count > 0)
            {
                catalogObject.CatalogReferences.AddRange(BuildReferencesSelectResponse(item.References, catalogObjects,
                        catalogObjectsRef, catalogObject, repository));
            }
        }

        #endregion
    }
}
