using System;
using System.Collections.Generic;
using Prirenor.Cloud.Catalog.Common;
using Prirenor.Cloud.Catalog.Common.Deployment;

namespace Prirenor.Cloud.Catalog.Proxy.Interfaces
{
    /// <summary>
    /// Client-facing catalog operations, each scoped by a root GUID. String results carry server
    /// JSON.
    /// </summary>
    public interface ICatalogProxy
    {
        /// <summary>
        /// Performs a changeset execution on the catalog
        /// </summary>
        /// <param name="root"></param>
        /// <param name="lastChangesetId"></param>
        /// <param name="changes">A changeset to be executed by the catalog</param>
        /// <param name="transactionId">The transaction Id executing this changeset</param>
        /// <returns></returns>
        string ExecuteChangeset(Guid root, int lastChangesetId, string changes, string transactionId = null);

        /// <summary>
        /// Returns the query result as a string for the given CQL filters.
        /// </summary>
        string QueryAsString(Guid root, string cql);

        /// <summary>
        /// Queries all the objects in a root using the CQL Filters provided and returns it as a json object
        /// </summary>
        /// <param name="root">GUID of the root where to retrieve the objects from</param>
        /// <param name="cql">CQL filters</param>
        /// <returns>CatalogObjects encoded as json</returns>
        string QueryAsJson(Guid root, string cql);

        /// <summary>
        /// Queries all the objects in a root using the CQL Filters provided an returns them as a list
        /// </summary>
        /// <param name="root">GUID of the root where to retrieve the objects from</param>
        /// <param name="cql">CQL filters</param>
        /// <param name="deserializeContent">Whether to deserialize each object's content</param>
        /// <returns>A list of CatalogObjects</returns>
        List<CatalogObject> QueryAsObject(Guid root, string cql, bool deserializeContent = true);

        /// <summary>
        /// Synchronizes the objects of the GUIDs provided
        /// </summary>
        /// <param name="root">The root where the objects belong to</param>
        /// <param name="objects">A list of comma separated GUIDs</param>
        /// <returns></returns>
        string SynchronizeObjects(Guid root, string objects);

        /// <summary>
        /// Synchronizes all the changes of the given root after the specificed changeSetId
        /// </summary>
        /// <param name="root"></param>
        /// <param name="lastChangeSetId"></param>
        /// <param name="splitSync">If true it will return results splitted per chunks</param>
        /// <returns></returns>
        string SynchronizeTree(Guid root, int lastChangeSetId, bool splitSync = false);

        /// <summary>
        /// Registers a new shardlet into the catalog
        /// </summary>
        /// <param name="shardletInfo"></param>
        /// <returns></returns>
        string RegisterShardlet(string shardletInfo);

        /// <summary>
        /// Executes a User Defined function to remove all the records marked as deleted.^
        /// </summary>
        void RemoveDeletedRecords();

        /// <summary>
        /// DEPRECATED: Gets all the children of an object ordered hierarchically (ancestors to descendants)
        /// </summary>
        /// <param name="root">The root the object belongs to</param>
        /// <param name="guidObject">The GUID of the object</param>
        /// <returns>The ordered list of objects</returns>
        List<CatalogObject> GetChildrenTree(Guid root, Guid guidObject);

        /// <summary>
        /// DEPRECATED: Gets all the parents of an object, ordered hierarchically (descendants to ancestors)
        /// </summary>
        /// <param name="root">The root the object belongs to</param>
        /// <param name="guidObject">The GUID of the object</param>
        /// <param name="objTypeName">Used to only retrieve the first ancestor of a specific type</param>
        /// <returns>The ordered list of objects</returns>
        List<CatalogObject> GetParentsList(Guid root, Guid guidObject, string objTypeName);

        /// <summary>
        /// Gets all the parents of an object, ordered hierarchically (descendants to ancestors)
        /// as <see cref="CatalogObject"/>, but with ParentId overriden by that of the first extended
        /// entity
        /// </summary>
        /// <param name="root">The root the object belongs to</param>
        /// <param name="guidObject">The ID of the object</param>
        /// <param name="objTypeName">Used to only retrieve the first ancestor of a specific type</param>
        /// <returns>The ordered list of objects</returns>
        List<CatalogObject> GetParentsListAsObjects(Guid root, Guid guidObject, string objTypeName);

        /// <summary>
        /// Gets all the parents of an object, ordered hierarchically (descendants to ancestors)
        /// </summary>
        /// <param name="root">The root the object belongs to</param>
        /// <param name="guidObject">The ID of the object</param>
        /// <param name="objTypeName">Used to only retrieve the first ancestor of a specific type</param>
        /// <returns>The ordered list of objects</returns>
        List<CatalogObject> GetParentsListV2(Guid root, Guid guidObject, string objTypeName);

        /// <summary>
        /// Clones the objects given inside the root specified
        /// </summary>
        /// <param name="objectIdList">List of Guids to clone</param>
        /// <param name="rootObject">Root Guid of the root to clone the objects to, if not found, creates a new root.</param>
        /// <param name="executeChangeSet"></param>
        /// <returns>Returns the list of objects cloned</returns>
        string CloneObject(IList<Guid> objectIdList, Guid rootObject, bool executeChangeSet);

        /// <summary>
        /// Request validation of indexes and tags against the object definition on the server
        /// </summary>
        /// <param name="root"></param>
        void ValidateIndexesAndTags(Guid root);

        /// <summary>
        /// Adds an object definition that can be used for validation, given the command definition as a string and its hash.
        /// </summary>
        /// <param name="hash"></param>
        /// <param name="objDefinition"></param>

        string AddObjectDefinition(string hash, string objDefinition, DateTime dataVersion);

        /// <summary>
        /// Gets an object definition given the hash.
        /// </summary>
        /// <param name="hash"></param>

        string GetObjectDefinition(string hash, DateTime dataVersion);

        /// <summary>
        /// Performs a changeset execution on the catalog
        /// </summary>
        /// <param name="root">Root guid</param>
        /// <param name="lastChangesetId">Last change set Id registered for the root</param>
        /// <param name="changes">A changeset to be executed by the catalog</param>
        /// <param name="processReferences">If true when one or more objects are deleted,
        /// objects related with these deleted objects will receive as referenceAction Disable</param>
        /// <param name="transactionId">The transaction Id executing this changeset</param>
        string ExecuteChangeset(Guid root, int lastChangesetId, string changes, bool processReferences, string transactionId = null);

        /// <summary>
        /// Gets package of changesets ready to export as part of a deployment
        /// </summary>
        /// <param name="root">Root guid</param>
        /// <param name="changesetId">Last changeset applied per target</param>
        /// <param name="page">Page to be retrieved</param>
        /// <param name="includeDeletedObjects">Indicates if deleted objects will be included in the export</param>
        ExportImportPackage GetPackage(Guid root, int changesetId = 0, int? page = null, bool includeDeletedObjects = false);

        /// <summary>
        /// Execute a deployment export process (It's an asynchronous call)
        /// </summary>
        /// <param name="root">Root guid</param>
        /// <param name="exportConfig">Export configuration</param>
        void ExecuteDeploymentExport(Guid root, ExportConfig exportConfig);

        /// <summary>
        /// Check the deployment export process
        /// </summary>
        /// <param name="root">Root Guid</param>
        DeploymentStatus CheckDeploymentExport(Guid root);

        /// <summary>
        /// Execute a deployment export process (It's an asynchronous call)
        /// </summary>
        /// <param name="root">Root guid</param>
        /// <param name="includeDeletedObjects">Indicates if deleted objects will be included in the export</param>
        /// <param name="page">Page to be retrieved</param>
        /// <param name="objectByPackage">Packaging by object</param>
        ExportImportPackage QueryDeploymentExport(Guid root, bool includeDeletedObjects, int? page = null, int? objectByPackage = null);

        /// <summary>
        /// Executes a deployment export process (It's an asynchronous call)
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
        /// Check the deployment import process
        /// </summary>
        /// <param name="root">Root guid</param>
        DeploymentStatus CheckDeploymentImport(Guid root);

        /// <summary>
        /// guidObjects is a string of object ids, passed as is to the server for content
        /// resolution.
        /// </summary>
        string ResolveContent(Guid root, string guidObjects);

        /// <summary>
        /// Validate the objects provided that are synchronized for the root provided.
        /// </summary>
        /// <param name="guidObjects">The objects to be searched</param>
        /// <param name="root">The root where the objects belong to</param>
        /// <returns>The list of objects found with the root provided</returns>
        List<CatalogObject> GetSourceObjectReferences(IList<Guid> guidObjects, Guid root);

        /// <summary>
        /// Counterpart of GetSourceObjectReferences for the opposite direction of the reference
        /// links.
        /// </summary>
        List<CatalogObject> GetTargetObjectReferences(IList<Guid> guidObjects, Guid root);
    }
}
