/*
 * Gives deployment code read access to catalog objects. It can look objects up by id or name, walk
 * parents, children, descendants and reference links in both directions, and load whole catalogs.
 * Lookups that can meet absent ids report them through a missingObjects out list. A loader is
 * IDisposable, so it is disposed when done, and CleanCache clears its cache.
 */
using System;
using System.Collections.Generic;
using Prirenor.Catalog;
using Prirenor.Catalog.Entities;
using PrireNor.Commons.ProgressStatus;

namespace Prirenor.MD.Deployment
{
    public interface ILoader : IDisposable
    {
        void CleanCache();
        bool ExistsById(Guid guid);
        CatalogObject GetById(Guid guid);
        List<CatalogObject> GetObjects(Guid id, bool useDeployOnParent);
        List<CatalogObject> GetDeepObjects(Guid id, bool useDeployOnParent);
        List<CatalogObject> GetParentObjects(Guid id, out List<Guid> missingObjects);
        /// <summary>
        /// Both the referenced and the referer variants also return the Reference links found
        /// alongside the objects.
        /// </summary>
        List<CatalogObject> GetReferencedObjects(Guid id, out List<Reference> references, out List<Guid> missingObjects);
        List<CatalogObject> GetRefererObjects(Guid id, out List<Reference> references, out List<Guid> missingObjects);
        List<CatalogObject> GetShallowRefererObjects(Guid id, out List<Guid> missingObjects);
        Deployment.Catalog LoadObjects(List<Guid> guidObjects, out List<Guid> missingObjects, IProgressStatus progress);
        Deployment.Catalog LoadObjects(List<CatalogObject> objects, out List<Guid> missingObjects, IProgressStatus progress);
        List<CatalogObject> GetByParentId(Guid? guid);
        List<CatalogObject> GetByParentId(Guid? guid, Objects type);

        Deployment.Catalog LoadCatalog();
        CatalogData LoadCatalogData();
        List<CatalogObject> GetByName(String name);
        CatalogObject GetByName(string name, Guid parentId);
        CatalogObject GetLastAncestor(Guid guid);
    }
}
