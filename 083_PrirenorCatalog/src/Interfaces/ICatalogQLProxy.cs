/*
 * Backend proxy contract, handed out per CatalogType by ICatalogQLProxyFactoryWrapper. Many
 * members mirror ICatalogQLClientServices, but its queries return raw JSON strings or untyped
 * object lists instead of CatalogObject lists, and it has no load, save or delete members.
 */
using System;
using System.Collections.Generic;
using Prirenor.Catalog.Entities;

namespace Prirenor.Catalog.Interfaces
{
    public interface ICatalogQLProxy
    {
        bool ExecuteChangeSet(string jsonChangeSet, bool setContentAsJson = false, bool validateXpaths = true);

        /// <summary>
        /// Query, QueryAsObject and QueryJsonContent have the same signatures as in
        /// ICatalogQLServices.
        /// </summary>
        string Query(string jsonQuery, bool loadIndexes = true);

        List<object> QueryAsObject(string jsonQuery, bool loadIndexes = true);

        string QueryJsonContent(string jsonQuery);

        /// <summary>
        /// SendPendingChanges and Synchronize match the IChangeSetManager signatures, including the
        /// false defaults of syncContent and forceSync.
        /// </summary>
        void SendPendingChanges();

        void Synchronize(bool syncContent = false, bool forceSync = false);

        void CleanLocalStorage(Guid root);

        /// <summary>
        /// Unlike the client services method, cloneLevel has no default here, so callers must pass
        /// it.
        /// </summary>
        KeyValuePair<Dictionary<Guid, Guid>, List<CatalogObject>> CloneObjects(List<Guid> listObjects, bool executeChangeSet, CloneLevel cloneLevel);

        string CloneObjectsJson(List<Guid> listObjects, bool executeChangeSet);

        List<CatalogObject> GetTargetObjectReferences(Guid guidObject);

        List<CatalogObject> GetTargetObjectReferences(List<Guid> guidObjects);

        List<CatalogObject> GetSourceObjectReferences(Guid guidObject);

        List<CatalogObject> GetSourceObjectReferences(List<Guid> guidObjects);

        /// <summary>
        /// Obsolete: compiles with a warning pointing to GetSourceObjectReferences or
        /// GetTargetObjectReferences.
        /// </summary>
        [Obsolete("GetReferences is deprecated, please use GetSourceObjectReferences or GetTargetObjectReferences instead.")]
        List<CatalogObject> GetReferences(Guid guidObject);    
        
        [Obsolete("GetReferences is deprecated, please use GetSourceObjectReferences or GetTargetObjectReferences instead.")]
        List<CatalogObject> GetReferences(List<Guid> guidObjects);

        string GetCompleteDependencyTree(Guid guidObject);

        List<CatalogObject> GetParentsList(List<Guid> objectIdList);

        List<CatalogObject> GetChildrenList(List<Guid> objectIdList);

        /// <summary>
        /// Same signature as the client services method of this name.
        /// </summary>
        List<CatalogObject> GetDeployOnParentDependenciesList(List<Guid> objectIdList);

        Dictionary<Guid, bool> HasDependencies(List<Guid> listGuid);

        bool CanBeDelete(Guid guidObject);

        bool MarkMetadata(List<Guid> listObjects, int metadataState);

        bool UnMarkMetadata(List<Guid> listObjects, int metadataState);

        List<DeploymentObject> GetMetadataState(List<Guid> guidObjects);

        // Deploy On Cloud /onpremise
        void MoveOnPremiseToCloud(Guid onPremiseRoot, Guid cloudRoot);

        /// <summary>
        /// lastChangesetId has no default here, unlike the client services method.
        /// </summary>
        List<CatalogObject> GetLastModifiedData(int lastChangesetId);

        string ResolveContent(Guid rootObject, string objects);

        void ValidateIndexesAndTags();

        System.Data.DataTable ExecuteCustomQueryOnLocalDb(string query);

        /// <summary>
        /// Retrieve the export package for the given object types.
        /// </summary>
        /// <param name="objTypes">The object types to include.</param>
        /// <returns>The package with the export information.</returns>
        ExportImportPackage GetPackageByTypes(List<Objects> objTypes);
    }
}
