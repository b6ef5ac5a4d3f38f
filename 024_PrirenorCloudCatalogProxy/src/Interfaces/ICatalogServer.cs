using System;
using System.Collections.Generic;
using Prirenor.Cloud.Catalog.Common;
using Prirenor.Cloud.Catalog.Common.Deployment;
using Prirenor.Cloud.Catalog.Common.Response;
using Prirenor.Cloud.Catalog.Common.SystemMetadata;

namespace Prirenor.Cloud.Catalog.Proxy.Interfaces
{
    /// <summary>
    /// Transport-level catalog contract, implemented for both local and remote servers. The proxy
    /// and the processors build on it.
    /// </summary>
    public interface ICatalogServer
    {
        /// <summary>
        /// Gets all the objects of a root that have been added, modified or deleted after the changesetId provided
        /// </summary>
        /// <param name="root">Guid of the root where the objects belong to</param>
        /// <param name="changesetId">ChangeSetId number</param>
        /// <param name="splitSync">If true it will return results splitted per chunks</param>
        /// <returns>The objects encoded as json, or a MultiPartResponse for Sync</returns>
        string SynchronizeTree(Guid root, int changesetId, bool splitSync);

        /// <summary>
        /// Gets the objects of a root by the provided guids
        /// </summary>
        /// <param name="root">Guid of the root where the objects belong to</param>
        /// <param name="objectsToSynchronize">Guids encoded as json</param>
        /// <returns>Returns the objects via JSON</returns>
        string SynchronizeObjects(Guid root, string objectsToSynchronize);

        /// <summary>
        /// Resolves content with the given system objects available to the server side.
        /// </summary>
        string ResolveContent(Guid root, string objectsToResolve, SystemObjects systemObjects);

        /// <summary>
        /// Executes a change set in the catalog server returning an excetution/validity report
        /// </summary>
        /// <param name="root"></param>
        /// <param name="changesetId"></param>
        /// <param name="changeSet">The changeset to be executed</param>
        /// <param name="transactionGuid"></param>
        /// <returns></returns>
        string ExecuteChangeSet(Guid root, int changesetId, string changeSet, Guid transactionGuid);

        /// <summary>
        /// Query all the objects of a specific root using CQL Filters
        /// </summary>
        /// <param name="root">Root Guid the objects belong to</param>
        /// <param name="select">CQL Filters</param>
        /// <param name="deserializeContent">Whether to deserialize content or not</param>
        /// <returns>Returns the objects queried via JSON</returns>
        string QueryAsString(Guid root, string select, bool deserializeContent = true, List<CatalogObject> systemMetadata = null);

        /// <summary>
        /// Query all the objects of a specific root using CQL Filters
        /// </summary>
        /// <param name="root">Root Guid the objects belong to</param>
        /// <param name="select">CQL Filters</param>
        /// <returns>Returns the objects queried via <see cref="CatalogObject"/></returns>
        string QueryAsJson(Guid root, string select, List<CatalogObject> systemMetadata = null);

        /// <summary>
        /// Registers a new shardlet in the catalog
        /// </summary>
        /// <param name="shardletInfo"></param>
        /// <returns></returns>
        string RegisterShardlet(string shardletInfo);

        /// <summary>
        /// Query all the objects of a specific root using CQL Filters
        /// </summary>
        /// <param name="root">Root Guid the objects belong to</param>
        /// <param name="select">CQL Filters</param>
        /// <param name="deserializeContent">Whether to deserialize content or not</param>
        /// <returns>Returns the objects queried via <see cref="CatalogObject"/></returns>
        QueryResponse QueryAsObject(Guid root, string select, bool deserializeContent, List<CatalogObject> systemMetadata = null);

        /// <summary>
        /// Given the name of an Entity, it returns the entity's guid
        /// </summary>
        /// <param name="rootObject">Root the entity belongs to</param>
        /// <param name="name">Name of the entity</param>
        /// <returns>If found returns the Entity guid, otherwise returns null</returns>
        Guid? GetEntityGuidByName(Guid rootObject, String name);

        /// <summary>
        /// Executes a User Defined function to remove all the records marked as deleted.
        /// </summary>
        void RemoveDeletedRecords();

        /// <summary> 
        /// DEPRECATED: Gets all the children of an object ordered hierarchically (ancestors to descendants)
        /// </summary>
        /// <param name="root">The root the object belongs to</param>
        /// <param name="guidObjec">The GUID of the object</param>
        /// <returns>The ordered list of objects</returns>
        ChildrenTreeResponse GetChildrenTree(Guid root, Guid guidObjec);

        /// <summary>
        /// DEPRECATED: Gets all the parents of an object, ordered hierarchically (descendants to ancestors)
        /// </summary>
        /// <param name="root">The root the object belongs to</param>
        /// <param name="guidObjec">The GUID of the object</param>
        /// <param name="objTypeName">Used to only retrieve the first ancestor of a specific type</param>
        /// <returns>The ordered list of objects</returns>
        List<CatalogObject> GetParentsList(Guid root, Guid guidObjec, string objTypeName);

        /// <summary>
        /// Gets all the parents of an object, ordered hierarchically (descendants to ancestors)
        /// </summary>
        /// <param name="root">The root the object belongs to</param>
        /// <param name="guidObject">The GUID of the object</param>
        /// <param name="objTypeName">Used to only retrieve the first ancestor of a specific type</param>
        /// <returns>The ordered list of objects</returns>
        ParentsListResponse GetParentsListV2(Guid root, Guid guidObject, string objTypeName);

        /// <summary>
        /// Triggers the validation of indexes and tags on the server.
        /// </summary>
        /// <param name="root"></param>
        /// <param name="hash"></param>
        /// <param name="objects"></param>
        /// <returns></returns>
        string SyncIndexesAndTags(Guid root, string hash, string objects);

        /// <summary>
        /// Gets all the objects of a specific type in a specific root
        /// </summary>
        /// <param name="root">The root where we should search for the objects</param>
        /// <param name="objTypes">The object types to be searched</param>
        /// <returns>The collection of these objects</returns>
        List<CatalogObject> GetObjectsByTypes(Guid root, List<string> objTypes);

        /// <summary>
        /// Sends a request to add an Object definition to the catalog so it can be validated internally.
        /// </summary>
        /// <param name="hash"></param>
        /// <param name="objDefinition"></param>
        /// <param name="dataVersion"></param>
        void AddObjectDefinition(string hash, string objDefinition, DateTime dataVersion);

        /// <summary>
        /// Sends a request to get an Object definition to the catalog.
        /// </summary>
        /// <param name="hash"></param>
        /// <param name="dataVersion"></param>
        string GetObjectDefinition(string hash, DateTime dataVersion);

        /// <summary>
        /// Clones the objects given inside the root specified
        /// </summary>
        /// <param name="objectIdList">List of Guids to clone</param>
        /// <param name="rootObject">Root Guid of the root to clone the objects to, if not found, creates a new root.</param>
        /// <param name="executeChangeSet"></param>
        /// <returns>Returns the list of objects cloned</returns>
        string CloneObject(IList<Guid> objectIdList, Guid rootObject, bool executeChangeSet);

        /// <summary>
        /// Gets the direct children of an object that are of the given types
        /// </summary>
        /// <param name="root">The root the object belongs to</param>
        /// <param name="parent">The GUID of the object</param>
        /// <param name="lists">The object types to be retrieved</param>
        /// <returns>The list of children found</returns>
        ChildrenTreeResponse GetDirectChildrenByType(Guid root, Guid parent, List<string> lists);

        /// <summary>
        /// Gets package of changesets ready to export as part of a deployment
        /// </summary>
        /// <param name="root">Root guid</param>
        /// <param name="changesetId">Last changeset applied per target</param>
        /// <param name="page">Page to be retrieved</param>
        /// <param name="includeDeletedObjects">Indicates if deleted objects will be included in the export</param>
        ExportImportPackage GetPackage(Guid root, int changesetId, bool includeDeletedObjects, int? page);

        /// <summary>
        /// Execute a deployment export process (It's an asynchronous call)
        /// </summary>
        /// <param name="root">Root guid</param>
        /// <param name="exportConfig">Export configuration</param>
        void ExecuteDeploymentExport(Guid root, ExportConfig exportConfig);

        /// <summary>
        /// Check a deployment export process
        /// </summary>
        /// <param name="root">Root Guid</param>
        DeploymentStatus CheckDeploymentExport(Guid root);

        /// <summary>
        /// Query the deployment export
        /// </summary>
        /// <param name="root">Root guid</param>
        /// <param name="includeDeletedObjects">Indicates if deleted objects will be included in the export</param>
        /// <param name="page">Page to be retrieved</param>
        /// <param name="objectByPackage">Packaging by object</param>
        ExportImportPackage QueryDeploymentExport(Guid root, bool includeDeletedObjects, int? page = null, int? objectByPackage = null);

        /// <summary>
        /// Query the deployment export by stream
        /// </summary>
        /// <param name="root">Root guid</param>
        /// <param name="includeDeletedObjects">Indicates if deleted objects will be included in the export</param>
        ExportImportPackage QueryDeploymentExportByStream(Guid root, bool includeDeletedObjects);

        /// <summary>
        /// Executes a deployment import process (It's an asynchronous call)
        /// </summary>
        /// <param name="root">Root guid</param>
        /// <param name="userName">User name</param>
        /// <param name="package">Package</param>
        void ExecuteDeploymentImportByStream(Guid root, string userName, ExportImportPackage package);

        /// <summary>
        /// Upload package of metadata to be imported
        /// </summary>
        /// <param name="root">Root guid</param>
        /// <param name="package">Package</param>
        /// <param name="isFirstPackage">Indicate if the package is the first</param>
        void UploadDeploymentImportPackage(Guid root, ExportImportPackage package, bool isFirstPackage = false);

        /// <summary>
        /// Executes a deployment import process (It's an asynchronous call)
        /// </summary>
        /// <param name="root">Root guid</param>
        /// <param name="userName">User name</param>
        void ExecuteDeploymentImport(Guid root, string userName);

        /// <summary>
        /// Check a deployment import process
        /// </summary>
        /// <param name="root">Root guid</param>
        DeploymentStatus CheckDeploymentImport(Guid root);

        /// <summary>
        /// Gets all the objects of a root related with the object/objects guids, these objects will be 
        /// the objects to which making a delete these links are cut.
        /// </summary>
        /// <param name="guidObjects">All the objects to be processed</param>
        /// <param name="root">The root of the objects</param>
        /// <returns>The list of object's in the context of the root also with the link to the object/objects provided</returns>
        List<CatalogObject> GetSourceObjectReferences(IList<Guid> guidObjects, Guid root);

        /// <summary>
        /// Same inputs as GetSourceObjectReferences, for the other direction of the reference
        /// links.
        /// </summary>
        List<CatalogObject> GetTargetObjectReferences(IList<Guid> guidObjects, Guid root);

        /// <summary>
        /// Gets a list of objects given the ids and their root. (The content is also sent back).
        /// </summary>
        /// <param name="rootObject">The root to be searched.</param>
        /// <param name="objects">The object IDs.</param>
        /// <returns>A list of <see cref="CatalogObject"/> objects.</returns>
        List<CatalogObject> GetObjectsByIds(Guid rootObject, List<Guid> objects);

        /// <summary>
        /// Responds with the max ID of the changesets applied in the given root.
        /// </summary>
        /// <param name="root">The root to be searched.</param>
        /// <returns>The last changeset ID.</returns>
        int GetLastChangeSetId(Guid root);

        /// <summary>
        /// Executes a change set in the catalog server returning an excetution/validity report, the processing of references could be specified.
        /// </summary>
        /// <param name="root"></param>
        /// <param name="changesetId"></param>
        /// <param name="changeSet">The changeset to be executed</param>
        /// <param name="transactionGuid"></param>
        /// <param name="processReferences">If true the service will process all the reference actions properly</param>
        /// <returns></returns>
        /// <remarks>
        /// THIS METHOD IS NOT MEANT TO BE USED BY THE PROCESS ENGINE CLIENT, ONLY FOR THE MODELER GATEWAY</remarks>
        [Obsolete("This method is deprecated, it is only for modeler gateway use.", false)]
        string ExecuteChangeSet(Guid root, int changesetId, string changeSet, Guid transactionGuid, bool processReferences);
    }
}
