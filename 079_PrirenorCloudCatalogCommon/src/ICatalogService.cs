/*
 * Contract of the catalog service, whose operations are keyed by a root object passed as a string
 * or a Guid depending on the member. They synchronise trees and content, run change sets, query,
 * clone, export packages and walk parents, children and references. Many operations come in pairs,
 * one taking serialized ids or change sets as strings and one taking typed lists of Guids or
 * CatalogObject instances. Change sets carry the client's change-set id, and traces can be
 * gathered through a callback that receives the affected objects.
 */
using System;
using System.Collections.Generic;
using Prirenor.Cloud.Catalog.Common.Response;

namespace Prirenor.Cloud.Catalog.Common
{
    public interface ICatalogService
    {
        /// <summary>
        /// Takes the client's last change-set id and an optional shardlet size that is null when
        /// omitted.
        /// </summary>
        SynchronizeTreeResponse SyncObjectTree(string rootObject, int lastChangeSetId, long? shardLetSize = null);

        SynchronizeObjectsResponse SyncObjectContent(string rootObject, string objects);

        void ResolveContent(string rootObject, string objects);
        
        /// <summary>
        /// A call passing only root, change set and client id binds here, not to the
        /// enableCascadeDelete overload, which has no defaults.
        /// </summary>
        ExecuteChangesetResponse ExecuteChangeSet(string rootObject,
            string changeSet,
            int clientChangeSetId,
            bool processReferences = false, 
            Action<List<CatalogObject>, string, int, string> addTraces = null);

        /// <summary>
        /// Saves materialised objects rather than a serialized change set; processReferences
        /// defaults to false as in the string overload.
        /// </summary>
        ExecuteChangesetResponse ExecuteChangeSet(string rootObject,
            List<CatalogObject> objectsToSave,
            int clientChangeSetId, 
            bool processReferences = false);

        MarkMetadataResponse MarkMetadata(string rootObject, List<Guid> objectsToMark, int metadataState, bool unMark, bool updateDetails);

        MetadataStateResponse GetMetadataState(Guid rootObject, List<Guid> objects);

        SynchronizeIndexesResponse SyncIndexesAndTags(string root, string hash, string objects);

        CanBeDeletedResponse CanBeDeleted(string guidList, Guid rootObject);

        /// <summary>
        /// Variant that also takes a transaction Guid and returns a string rather than a response
        /// object.
        /// </summary>
        string ExecuteChangeSetTrx(string rootObject, string changeSet, string transactionGuid,
            int clientChangeSetId, bool processReferences = false,
            Action<List<CatalogObject>, string, int, string> addTraces = null);

        /// <summary>
        /// deserializeContent is true unless passed.
        /// </summary>
        QueryResponse Query(string rootObject, string select, bool deserializeContent = true);

        string GetObjectDefinition(string hash, DateTime dataVersion);

        void AddObjectDefinition(string hash, string objDefinition, DateTime dataVersion);
        
        void RemoveDeletedRecords();

        void DeleteWorkspace(Guid workspaceId);

        ExportImportPackage GetPackage(Guid rootObject, int lastChangeSet);

        ChildrenTreeResponse GetChildrenTree(Guid guidObject, Guid rootObject);

        List<CatalogObject> GetParentsList(Guid guidObject, Guid rootObject, string objTypeName);

        Response.ParentsListResponse GetParentsListV2(Guid guidObject, Guid rootObject, string objTypeName);

        List<CatalogObject> GetObjectsByTypes(Guid rootObject, string types);

        CloneObjectsResponse CloneObject(IList<Guid> objectIdList, Guid rootObject, bool processReferences, bool executeChangeSet);

        ExternalObjectReferencesResponse GetExternalObjectReferences(string objectIdList, Guid rootObject);

        ValidateReferencesResponse ValidateReferences(string guids, Guid rootObject);
    
        // Operations of the in-process service that the catalog client's local server calls
        // (014 Proxy/CatalogLocalServer).

        void ResolveContent(string rootObject, string objects, Dictionary<Guid, CatalogObject> systemObjects);

        /// <summary>
        /// Same as the list overload above but with every flag required, adding
        /// enableCascadeDelete.
        /// </summary>
        ExecuteChangesetResponse ExecuteChangeSet(string rootObject,
            List<CatalogObject> objectsToSave,
            int clientChangeSetId,
            bool processReferences,
            bool enableCascadeDelete);

        QueryResponse Query(string rootObject, string select, bool deserializeContent, List<CatalogObject> systemMetadata);

        ExternalObjectReferencesResponse GetObjectReferences(string objectIdList, Guid rootObject);

        /// <summary>
        /// Export overload with a nullable page, a nullable objectByPackage, optional include and
        /// exclude lists of numeric object types, and a flag for deleted objects.
        /// </summary>
        ExportImportPackage GetPackage(Guid rootObject, int lastChangeSet, bool includeDeletedObjects, int? page, List<int> includeObjectTypes = null, List<int> excludeObjectTypes = null, int? objectByPackage = null);

        int GetLastChangeSetId(Guid rootObject);

        List<CatalogObject> GetObjectsByTypes(Guid rootObject, List<string> types);

        List<CatalogObject> GetTreeByRoot(Guid rootObject);

        List<CatalogObject> GetObjectsByIds(Guid rootObject, List<Guid> objects);

        /// <summary>
        /// full and filterByDeployOnParent both default to false.
        /// </summary>
        ChildrenTreeResponse GetChildrenTree(IList<Guid> guidObject, Guid rootObject, bool full = false, bool filterByDeployOnParent = false);

        ChildrenTreeResponse GetDirectChildrenByType(Guid rootObject, Guid parent, List<string> types);

        List<CatalogObject> GetParentsList(IList<Guid> guidObjects, Guid rootObject, string objTypeName);

        // Operations the catalog proxy's local server calls (024 Server/CatalogLocalServer).

        ExecuteChangesetResponse ExecuteChangeSet(string rootObject,
            string changeSet,
            int clientChangeSetId,
            bool processReferences,
            Action<List<CatalogObject>, string, int, string> addTraces,
            bool enableCascadeDelete);

        Response.ParentsListResponse GetParentsListV2(IList<Guid> guidObjects, Guid rootObject, string objTypeName);

        /// <summary>
        /// The result is nullable, so callers must handle a missing Guid.
        /// </summary>
        Guid? GetEntityGuidByName(Guid rootObject, string name);

        /// <summary>
        /// Returns dynamic, so members of the result are bound only at run time.
        /// </summary>
        dynamic LoadCatalogDependencies(IList<CatalogObject> tree, Guid rootObject);

        List<CatalogObject.Tag> GetObjectTags(IEnumerable<CatalogObject> tree, Guid rootObject);
    }
}
