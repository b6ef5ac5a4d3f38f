/*
 * Sends catalog queries and change sets straight to the in-process ICatalogQLServices given at
 * construction and passes its results back unchanged. The four query and change-set members are
 * the only ones that reach the service. The pending-changes, synchronization and storage-cleanup
 * members return without doing anything, and every other member throws NotImplementedException. No
 * state is kept apart from the service reference.
 */
using Prirenor.Catalog.Entities;
using Prirenor.Catalog.Interfaces;
using System;
using System.Collections.Generic;

namespace Prirenor.Catalog.Client.CatalogQL.Proxy
{
    internal class Catalog2LocalQLProxy : ICatalogQLProxy
    {
        /// <summary>
        /// The constructor does not check this for null, so a missing service only shows up as a
        /// failure on the first forwarded call.
        /// </summary>
        private ICatalogQLServices _catalogQLServices;

        public Catalog2LocalQLProxy(ICatalogQLServices catalogQLServices)
        {
           _catalogQLServices = catalogQLServices;
        }

        public string Query(string jsonQuery, bool loadIndexes = true)
        {
            // loadIndexes is passed through unchanged, so the service decides whether indexes are
            // loaded, not this proxy.
            return _catalogQLServices.Query(jsonQuery, loadIndexes);
        }

        public List<dynamic> QueryAsObject(string jsonQuery, bool loadIndexes = true)
        {
            // The service's dynamic results are returned directly, with no conversion or filtering
            // here.
            return _catalogQLServices.QueryAsObject(jsonQuery, loadIndexes);
        }

        public bool ExecuteChangeSet(string jsonChangeSet, bool setContentAsJson = false, bool validateXpaths = true)
        {
            // Only the change-set text is forwarded. setContentAsJson and validateXpaths are
            // accepted to satisfy the interface but have no effect on this path, so the service's
            // own defaults apply.
            return _catalogQLServices.ExecuteChangeSet(jsonChangeSet);
        }

        public string QueryJsonContent(string jsonQuery)
        {
            // Forwarded as is; the service alone shapes the JSON content that comes back.
            return _catalogQLServices.QueryJsonContent(jsonQuery);
        }

        #region Not supported methods
        /// <summary>
        /// Pending changes, synchronization and local-storage cleanup return at once with no effect
        /// for this proxy, so callers may invoke them without checking which proxy they hold.
        /// </summary>
        public void SendPendingChanges()
        { 
            
        }

        public void Synchronize(bool syncContent = false, bool forceSync = false)
        { 
            
        }

        public void CleanLocalStorage(Guid root)
        {
           
        }

        /// <summary>
        /// From here on every member throws NotImplementedException, so callers must not route
        /// these operations through this proxy.
        /// </summary>
        public KeyValuePair<Dictionary<Guid, Guid>, List<CatalogObject>> CloneObjects(List<Guid> listObjects, bool executeChangeSet, CloneLevel cloneLevel)
        {
            throw new NotImplementedException();
        }

        public string CloneObjectsJson(List<Guid> listObjects, bool executeChangeSet)
        {
            throw new NotImplementedException();
        }

        public List<CatalogObject> GetReferences(Guid guidObject)
        {
            throw new NotImplementedException();
        }

        public List<CatalogObject> GetReferences(List<Guid> guidObjects)
        {
            throw new NotImplementedException();
        }

        public Dictionary<Guid, bool> HasDependencies(List<Guid> listGuid)
        {
            throw new NotImplementedException();
        }

        public string GetCompleteDependencyTree(Guid guidObject)
        {
            throw new NotImplementedException();
        }

        public List<CatalogObject> GetParentsList(List<Guid> objectIdList)
        {
            throw new NotImplementedException();
        }

        public List<CatalogObject> GetChildrenList(List<Guid> objectIdList)
        {
            throw new NotImplementedException();
        }

        public List<CatalogObject> GetDeployOnParentDependenciesList(List<Guid> objectIdList)
        {
            throw new NotImplementedException();
        }

        public bool CanBeDelete(Guid guidObject)
        {
            throw new NotImplementedException();
        }

        public bool MarkMetadata(List<Guid> listObjects, int metadataState)
        {
            throw new NotImplementedException();
        }

        public bool UnMarkMetadata(List<Guid> listObjects, int metadataState)
        {
            throw new NotImplementedException();
        }

        public List<DeploymentObject> GetMetadataState(List<Guid> guidObjects)
        {
            throw new NotImplementedException();
        }
        #endregion

        public List<CatalogObject> GetTargetObjectReferences(Guid guidObject)
        {
            throw new NotImplementedException();
        }

        public List<CatalogObject> GetTargetObjectReferences(List<Guid> guidObjects)
        {
            throw new NotImplementedException();
        }

        public List<CatalogObject> GetSourceObjectReferences(Guid guidObject)
        {
            throw new NotImplementedException();
        }

        public List<CatalogObject> GetSourceObjectReferences(List<Guid> guidObjects)
        {
            throw new NotImplementedException();
        }

        public void ValidateIndexesAndTags()
        {
            throw new NotImplementedException();
        }

        public System.Data.DataTable ExecuteCustomQueryOnLocalDb(string query)
        {
            throw new NotImplementedException();
        }

        public ExportImportPackage GetPackageByTypes(List<Objects> objTypes)
        {
            throw new NotImplementedException();
        }

        public void MoveOnPremiseToCloud(Guid onPremiseRoot, Guid cloudRoot)
        {
            throw new NotImplementedException();
        }

        public List<CatalogObject> GetLastModifiedData(int lastChangesetId)
        {
            throw new NotImplementedException();
        }

        public string ResolveContent(Guid rootObject, string objects)
        {
            throw new NotImplementedException();
        }
    }
}
