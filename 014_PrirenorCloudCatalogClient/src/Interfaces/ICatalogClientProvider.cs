/*
 * Declares the disposable provider contract that backs catalog client operations. It repeats many
 * ICatalogClient members with the same signatures but has no events. It adds changeset execution
 * split into async and sync variants, plus a local JSON build of the store. Implementers must
 * supply Dispose because the interface extends IDisposable.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Prirenor.Cloud.Catalog.Common;
using Prirenor.Cloud.Catalog.Common.Cloning;
using Prirenor.Cloud.Catalog.Common.Deployment;
using Prirenor.Cloud.Catalog.Common.Persistence.StorageAccounts.Model;
using Prirenor.Cloud.Catalog.Common.Response;

namespace Prirenor.Cloud.Catalog.Client.Interfaces
{
    /// <summary>
    /// Extends IDisposable, so owners of a provider are expected to dispose it.
    /// </summary>
    public interface ICatalogClientProvider : IDisposable
    {
        bool IsWorkingOffLine { get; set; }

        void SendPendingObjects(Guid root);
        void Synchronize(Guid root, bool syncContent = false, bool forceSync = false);
        void MarkMetadata(IList<Guid> guidObjects, Guid root, int metadataState, bool unMark = false);
        void ValidateIndexesAndTags(Guid root, bool fullIndexing = false);
        Dictionary<Guid, string> ForceCompleteReindexation(Guid root);
        /// <summary>
        /// Returns QueryResponse, whereas ICatalogClient.QueryAsObject returns
        /// List&lt;CatalogObject&gt; for the same arguments.
        /// </summary>
        QueryResponse QueryAsObject(Guid root, string cql, bool deserializeContent = true);
        string QueryAsString(Guid root, string cql, bool deserializeContent = true);
        void CleanLocalStorage(Guid root);
        void InitializeDatabase(Guid root, string json);
        void InitializeDatabase(Guid root, List<CatalogObject> objects);
        /// <summary>
        /// Only the list overload is declared here. ICatalogClient also offers a single-Guid form.
        /// </summary>
        List<CatalogObject> GetSourceObjectReferences(IList<Guid> guidObjects, Guid root);
        List<CatalogObject> GetTargetObjectReferences(IList<Guid> guidObjects, Guid root);
        Dictionary<Guid, bool> ValidateReferences(IList<Guid> guidObjects, Guid root);
        string GetCompleteDependencyTree(Guid guidObject, Guid guidRootObject);
        List<CatalogObject> GetParentsList(IList<Guid> objectIdList, Guid root);
        List<CatalogObject> GetChildrenList(IList<Guid> objectIdList, Guid root);
        List<CatalogObject> GetDeployOnParentDependenciesList(IList<Guid> objectIdList, Guid root);
        bool CanBeDeleted(Guid guidObject, Guid root);
        CloneObjectsResponse CloneObjects(Guid rootObject, IList<Guid> objectIdList, bool executeChangeSet, ResponseType responseType = ResponseType.Json, CloneLevel cloneLevel = CloneLevel.Children);
        List<CatalogObject> GetLastModifiedData(Guid root, int changesetId = 0);
        int GetLastChangesetForRoot(Guid root);
        ExportImportPackage GetPackage(Guid root, int changesetId = 0, bool includeDeletedObjects =  false, int? page = null, List<int> includeObjectTypes = null, List<int> excludeObjectTypes = null, int? objectByPackage = null);
        void ExecuteDeploymentExport(Guid rootObject, ExportConfig exportConfig);
        DeploymentStatus CheckDeploymentExport(Guid rootObject);
        ExportImportPackage QueryDeploymentExport(Guid rootObject, bool includeDeletedObjects, int? page = null, int? objectByPackage = null);
        ExportImportPackage QueryDeploymentExportByStream(Guid root, bool includeDeletedObjects);
        /// <summary>
        /// Takes the changes as a string plus a CatalogObjectBuilder.ContentTypeDeserializer that
        /// selects how the content is read.
        /// </summary>
        void ExecuteChangesetAsync(Guid root, string changes, CatalogObjectBuilder.ContentTypeDeserializer contentType);
        /// <summary>
        /// Takes already built CatalogObject instances instead of a string. validateXpaths defaults
        /// to true and executeInBatch defaults to false.
        /// </summary>
        void ExecuteChangesetSync(Guid root, List<CatalogObject> objects, bool validateXpaths = true, bool executeInBatch = false);
        /// <summary>
        /// Returns the result as a string keyed only by root. ICatalogClient.StoreDataBase takes a
        /// root and returns nothing.
        /// </summary>
        string BuildJsonStoreDataBaseLocal(Guid root);
        DataTable ExecuteSqliteQuery(Guid root, string query);
        string ResolveContent(Guid rootObject, string objects);
    }
}
