/*
 * Declares the public surface of the catalog client. It exposes an offline flag, two events for
 * changeset state and conflicts, and members for synchronizing, executing changesets, querying,
 * reference lookups, cloning, packages and deployment exports. Every member names the root Guid it
 * works on. The second namespace holds the delegate types used for notifications and a changeset
 * state enum.
 */
using Prirenor.Cloud.Catalog.Common;
using Prirenor.Cloud.Catalog.Common.Deployment;
using Prirenor.Cloud.Catalog.Common.Persistence.StorageAccounts.Model;
using Prirenor.Cloud.Catalog.Common.Response;
using Prirenor.Cloud.Catalog.Common.SystemMetadata;
using System;
using System.Collections.Generic;

namespace Prirenor.Cloud.Catalog.Client.Interfaces
{
    public interface ICatalogClient
    {
        /// <summary>
        /// Has both get and set, so callers can switch the flag at run time.
        /// </summary>
        bool IsWorkingOffLine { get; set; }
        event ExecuteChangesetStateChangedHandler ExecuteChangesetStateChanged;
        event ConflictsSolutionHanlder ChangesetConflicts;

        void SendPendingObjects(Guid root);
        void Synchronize(Guid root, bool syncContent = false, bool forceSync = false);
        /// <summary>
        /// This overload has no transactionGuid, and the next one adds it in third position.
        /// Positional bool arguments bind the same way in both because the bool parameters keep
        /// their order and defaults.
        /// </summary>
        void ExecuteChangeset(Guid root, string changes, bool sync = false, bool setContentAsJson = false, bool validateXpaths = true);
        void ExecuteChangeset(Guid root, string changes, Guid transactionGuid, bool sync = false, bool setContentAsJson = false, bool validateXpaths = true);
        /// <summary>
        /// Unlike the ExecuteChangeset overloads, this one requires a transactionGuid and has no
        /// sync flag.
        /// </summary>
        void ExecuteBatchChangeset(Guid root, string changes, Guid transactionGuid, bool setContentAsJson = false, bool validateXpaths = true);
        /// <summary>
        /// Takes the Guid list before the root, unlike the members that put root first.
        /// metadataState is a plain int, and unMark defaults to false.
        /// </summary>
        void MarkMetadata(IList<Guid> guidObjects, Guid root, int metadataState, bool unMark = false);
        List<Common.DeploymentObject> GetMetadataState(IList<Guid> ids, Guid root);
        void ValidateIndexesAndTags(Guid root, bool fullIndexing = false);
        Dictionary<Guid, string> ForceCompleteReindexation(Guid root);
        void StoreDataBase(Guid rootObject);
        string QueryJsonContent(Guid root, string cql);
        /// <summary>
        /// deserializeContent defaults to false here, while QueryAsObject and QueryAsString default
        /// it to true. Calls that omit the flag therefore behave differently across these three
        /// members.
        /// </summary>
        string Query(Guid root, string cql, bool deserializeContent = false);
        List<CatalogObject> QueryAsObject(Guid root, string cql, bool deserializeContent = true);
        string QueryAsString(Guid root, string cql, bool deserializeContent = true);
        void CleanLocalStorage(Guid root);
        List<CatalogObject> GetSourceObjectReferences(IList<Guid> guidObjects, Guid root);
        /// <summary>
        /// This single-Guid overload sits beside the list overload above. ICatalogClientProvider
        /// declares only the list form.
        /// </summary>
        List<CatalogObject> GetSourceObjectReferences(Guid guidObject, Guid root);
        List<CatalogObject> GetTargetObjectReferences(IList<Guid> guidObjects, Guid root);
        /// <summary>
        /// The second Obsolete argument is true, so any code that calls this member fails to
        /// compile rather than only getting a warning.
        /// </summary>
        [Obsolete("GetReferences is deprecated, please use GetReferencesTo instead.", true)]
        List<CatalogObject> GetReferences(Guid guidObject, Guid guidRootObject);
        /// <summary>
        /// Like GetReferences, marked Obsolete with error set to true, so calling it is a compile
        /// error.
        /// </summary>
        [Obsolete("GetReferencesForGuidList is deprecated, please use GetReferencesToForGuidList instead.", true)]
        List<CatalogObject> GetReferencesForGuidList(IList<Guid> guidObjects, Guid root);
        void InitializeDatabase(Guid root, string json);
        void InitializeDatabase(Guid root, List<CatalogObject> objects);
        Dictionary<Guid, bool> ValidateReferences(IList<Guid> guidObjects, Guid root);
        /// <summary>
        /// Both parameters are Guids, with the object first and the root second. Swapping them
        /// still compiles, so check the argument order at call sites. The same holds for
        /// CanBeDeleted.
        /// </summary>
        string GetCompleteDependencyTree(Guid guidObject, Guid guidRootObject);
        List<CatalogObject> GetParentsList(IList<Guid> objectIdList, Guid root);
        List<CatalogObject> GetChildrenList(IList<Guid> objectIdList, Guid root);
        List<CatalogObject> GetDeployOnParentDependenciesList(IList<Guid> objectIdList, Guid root);
        bool CanBeDeleted(Guid guidObject, Guid root);
        /// <summary>
        /// Defaults to a Json response and CloneLevel.Children when the last two arguments are
        /// omitted.
        /// </summary>
        CloneObjectsResponse CloneObjects(Guid rootObject, IList<Guid> objectIdList, bool executeChangeSet, ResponseType responseType = ResponseType.Json, Common.Cloning.CloneLevel cloneLevel = Common.Cloning.CloneLevel.Children);
        List<CatalogObject> GetLastModifiedData(Guid root, int changesetId = 0);
        int GetLastChangesetForRoot(Guid root);
        /// <summary>
        /// Every parameter after root is optional. changesetId defaults to 0, the type filters
        /// default to null, and page and objectByPackage are nullable ints.
        /// </summary>
        ExportImportPackage GetPackage(Guid root, int changesetId = 0, bool includeDeletedObjects = false, int? page = null, List<int> includeObjectTypes = null, List<int> excludeObjectTypes = null, int? objectByPackage = null);
        void ExecuteDeploymentExport(Guid root, ExportConfig exportConfig);
        DeploymentStatus CheckDeploymentExport(Guid root);
        ExportImportPackage QueryDeploymentExport(Guid root, bool includeDeletedObjects, int? page = null, int? objectByPackage = null);
        ExportImportPackage QueryDeploymentExportByStream(Guid root, bool includeDeletedObjects);
        string ResolveContent(Guid rootObject, string objects);
        PackageFile StartUploadPackage(Guid rootObject, Guid operationId, string stringFile);
        PackageFile ConfirmUploadPackage(Guid rootObject, Guid fileId, Guid operationId);
        PackageFile GetPackageInfo(Guid rootObject, Guid fileId);
        System.Data.DataTable ExecuteSqliteQuery(Guid root, string query);
        /// <summary>
        /// Takes an ExportImportPackage object, whereas ICatalogServer.UploadPackage takes the
        /// package as a string.
        /// </summary>
        void UploadPackage(Guid rootObject, ExportImportPackage package, bool cleanTargetEnviroment);

    }
}

namespace Prirenor.Cloud.Catalog.Client
{
    public delegate void DatabaseCreatedHandler();

    /// <summary>
    /// The delegate declares an optional fullIndexing parameter, so invokers may omit it and it
    /// then defaults to false.
    /// </summary>
    public delegate void InstancePerRootCreatedHandler(Guid root, bool fullIndexing = false);

    /// <summary>
    /// Receives the current iteration and the total iteration count as two ints.
    /// </summary>
    public delegate void OnSyncSplitHandler(int actualIteration, int iterationCount);

    public delegate void OnSyncObjectsTree(List<CatalogObject> changedObjects);

    public delegate void ExecuteChangesetCompleteHandler(List<CatalogObject> changedObjects);

    public delegate void ExecuteChangesetStateChangedHandler(ExecuteChangesetState newState);

    public delegate void ConflictsSolutionHanlder(List<CatalogObject> inConflictObjects);

    /// <summary>
    /// No explicit values are given, so members take 0 through 5 in declaration order. Inserting or
    /// reordering members changes the numbers behind any stored or compared values.
    /// </summary>
    public enum ExecuteChangesetStateType
    {
        SaveStarted,
        SendingChangeset,
        ChangesetApplied,
        SaveFailed,
        SaveSucceeded,
        UnexpectedError
    }
}
