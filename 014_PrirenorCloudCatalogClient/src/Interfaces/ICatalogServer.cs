/*
 * Declares the remote side of the catalog as seen by the client. Most members return Task and take
 * the root either as a string or as a Guid, depending on the member. A group near the end is
 * synchronous, with GetLastChangeSetId returning a plain int and the object and tree lookups
 * returning lists or responses directly. Several members take serialized strings (objects, guid
 * lists, requests, packages) where the client interfaces take typed lists.
 */
using Prirenor.Cloud.Catalog.Common;
using Prirenor.Cloud.Catalog.Common.Deployment;
using Prirenor.Cloud.Catalog.Common.Persistence.StorageAccounts.Model;
using Prirenor.Cloud.Catalog.Common.Response;
using Prirenor.Cloud.Catalog.Common.SystemMetadata;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Prirenor.Cloud.Catalog.Client.Interfaces
{
    public interface ICatalogServer
    {
        /// <summary>
        /// Takes the root as a string and the last known changeset id as an int.
        /// </summary>
        Task<SynchronizeTreeResponse> SyncObjectTree(string rootObject, int lastChangeSetId);
        Task<SynchronizeObjectsResponse> SyncObjectContent(string rootObject, string objects);
        Task<string> ResolveContent(string rootObject, string objects, SystemObjects systemObject);
        /// <summary>
        /// Passes the caller's last changeset id along with the objects to save. executeInBatch
        /// defaults to false.
        /// </summary>
        Task<ExecuteChangesetResponse> ExecuteChangeSet(string rootObject, int lastChangeSetId, List<CatalogObject> objToSave, bool executeInBatch = false);
        /// <summary>
        /// Unlike the client version, every flag here is required, including updateDetails, which
        /// the client MarkMetadata does not expose.
        /// </summary>
        Task<MarkMetadataResponse> MarkMetadata(string rootObject, List<Guid> guidObjects, int metadataState, bool unMark, bool updateDetails);
        Task<MetadataStateResponse> GetMetadataState(Guid rootObject, List<Guid> guidObjects);
        /// <summary>
        /// Takes a hash string alongside the root and objects. AddObjectDefinition and
        /// GetObjectDefinition below also take a hash, together with a DateTime dataVersion.
        /// </summary>
        Task<SynchronizeIndexesResponse> SynchronizeIndexes(string rootObject, string hash, string objects);
        Task<string> RegisterException(string request);
        Task<string> AddObjectDefinition(Guid rootObject, string hash, string objectDefinition, DateTime dataVersion);
        Task<string> GetObjectDefinition(Guid rootObject, string hash, DateTime dataVersion);
        Task<string> StoreDataBase(string request);
        /// <summary>
        /// objectIdList is a single string here, not a Guid list, so the caller must serialize the
        /// ids first.
        /// </summary>
        Task<ExternalObjectReferencesResponse> GetSourceObjectReferences(string objectIdList, Guid rootObject);
        Task<ExternalObjectReferencesResponse> GetTargetObjectReferences(string objectIdList, Guid rootObject);
        Task<ValidateReferencesResponse> ValidateReferences(string composedGuidList, Guid rootObject);
        Task<CanBeDeletedResponse> CanBeDeleted(string guidList, Guid rootObject);
        Task<ExportImportPackage> GetPackage(Guid rootObject, int changesetId, bool includeDeletedObjects, int? page, List<int> includeObjectTypes = null, List<int> excludeObjectTypes = null, int? objectByPackage = null);
        Task<string> ExecuteDeploymentExport(Guid rootObject, ExportConfig exportConfig);
        Task<DeploymentStatus> CheckDeploymentExport(Guid rootObject);
        Task<ExportImportPackage> QueryDeploymentExport(Guid rootObject, bool includeDeletedObjects, int? page = null, int? objectByPackage = null);
        Task<ExportImportPackage> QueryDeploymentExportByStream(Guid root, bool includeDeletedObjects);
        Task<PackageFile> StartUploadPackage(Guid rootObject, Guid operationId, string stringFile);
        Task<PackageFile> ConfirmUploadPackage(Guid rootObject, Guid fileId, Guid operationId);
        Task<PackageFile> GetPackageInfo(Guid rootObject, Guid fileId);
        /// <summary>
        /// From here on the members return values directly rather than Task, so calls to them block
        /// the caller until they complete.
        /// </summary>
        int GetLastChangeSetId(Guid rootObject);
        List<CatalogObject> GetObjectsByTypes(Guid rootObject, List<string> types);
        List<CatalogObject> GetObjectsByIds(Guid rootObject, List<Guid> objects);
        ChildrenTreeResponse GetChildrenTree(IList<Guid> guidObject, Guid rootObject, bool full = false, bool filterByDeployOnParent = false);
        ChildrenTreeResponse GetDirectChildrenByType(Guid rootObject, Guid parent, List<string> types);
        List<CatalogObject> GetParentsList(Guid root, IList<Guid> guidObjects, string objTypeName);
        object LoadCatalogDependencies(IList<CatalogObject> tree, Guid rootObject);
        List<CatalogObject.Tag> GetObjectTags(IEnumerable<CatalogObject> tree, Guid rootObject);
        /// <summary>
        /// systemMetdata is optional and defaults to null. deserializeContent defaults to true.
        /// </summary>
        QueryResponse Query(Guid rootObject, string select, bool deserializeContent = true, List<CatalogObject> systemMetdata = null);
        /// <summary>
        /// The package travels as a string, while ICatalogClient.UploadPackage takes an
        /// ExportImportPackage object.
        /// </summary>
        Task<string> UploadPackage(Guid rootObject, string package, bool cleanTargetEnviroment);
        List<CatalogObject> GetTreeByRoot(Guid rootObject);
    }
}
