/*
 * Declares the calls a catalog client makes to the remote service, almost all scoped by a root
 * object Guid. They cover synchronizing trees, objects and indexes, executing changesets, marking
 * metadata, storing object definitions by hash and data version, querying object references,
 * exporting deployments and uploading packages.
 */
using System;
using Prirenor.Cloud.Catalog.Common;
using Prirenor.Cloud.Catalog.Common.Response;
using System.Collections.Generic;
using Prirenor.Cloud.Catalog.Common.Persistence.StorageAccounts.Model;
using Prirenor.Cloud.Catalog.Common.Deployment;

namespace Prirenor.Cloud.Catalog.Client.Proxy
{
    public interface ICatalogServiceProxy
    {
        SynchronizeTreeResponse SynchronizeTree(Guid root, int changesetId);

        SynchronizeObjectsResponse SynchronizeObjects(Guid root, List<Guid> objectsToSynchronize);

        /// <summary>
        /// The batch flag defaults to false, so callers that omit it get the non-batched path.
        /// </summary>
        ExecuteChangesetResponse ExecuteChangeSet(Guid root, int changesetId, List<CatalogObject> objToSave, bool executeInBatch = false);

        MarkMetadataResponse MarkMetadata(Guid root, List<Guid> objects, int metadataState, bool unMark, bool updateDetails);

        MetadataStateResponse GetMetadataState(Guid root, List<Guid> objects);

        SynchronizeIndexesResponse SynchronizeIndexes(Guid root, string hash, Common.Request.ObjectsToSynchronize objectsToSynchronize);

        /// <summary>
        /// The definition is identified by the same root, hash and data version triple that
        /// AddObjectDefinition takes.
        /// </summary>
        string GetObjectDefinition(Guid rootObject, string hash, DateTime dataVersion);

        void AddObjectDefinition(Guid rootObject, string hash, string objectDefinition, DateTime dataVersion);

        void RegisterException(string request);

        RegisterExceptionResponse StoreDataBase(string request);

        /// <summary>
        /// Object ids arrive as one string rather than a Guid list; the source and target lookups
        /// share this parameter shape.
        /// </summary>
        ExternalObjectReferencesResponse GetSourceObjectReferences(string objectIdList, Guid rootObject);

        ExternalObjectReferencesResponse GetTargetObjectReferences(string objectIdList, Guid rootObject);

        ValidateReferencesResponse ValidateReferences(string composedGuidList, Guid rootObject);

        CanBeDeletedResponse CanBeDeleted(string guidList, Guid rootObject);

        /// <summary>
        /// A null page or package size leaves paging to the implementation; the type filter lists
        /// default to null.
        /// </summary>
        ExportImportPackage GetPackage(Guid rootObject, int changesetId, bool includeDeletedObjects, int? page, List<int> includeObjectTypes = null, List<int> excludeObjectTypes = null, int? objectByPackage = null);

        string ExecuteDeploymentExport(Guid rootObject, ExportConfig exportConfig);

        DeploymentStatus CheckDeploymentExport(Guid rootObject);

        ExportImportPackage QueryDeploymentExport(Guid rootObject, bool includeDeletedObjects, int? page = null, int? objectByPackage = null);

        /// <summary>
        /// Unlike QueryDeploymentExport, this variant takes no page or package-size arguments.
        /// </summary>
        ExportImportPackage QueryDeploymentExportByStream(Guid root, bool includeDeletedObjects);

        string ResolveContent(Guid rootObject, string objects, Common.SystemMetadata.SystemObjects systemObjects);

        PackageFile StartUploadPackage(Guid rootObject, Guid operationId, string stringFile);

        PackageFile ConfirmUploadPackage(Guid rootObject, Guid fileId, Guid operationId);

        PackageFile GetPackageInfo(Guid rootObject, Guid fileId);

        void UploadPackage(Guid rootObject, ExportImportPackage package, bool cleanTargetEnviroment);
    }
}
