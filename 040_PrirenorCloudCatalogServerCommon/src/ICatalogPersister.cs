using System;
using System.Collections.Generic;
using System.Data;
using Prirenor.Cloud.Catalog.Common;
using Prirenor.Cloud.Catalog.Common.Persistence;

namespace Prirenor.Cloud.Catalog.Server.Common
{
    /// <summary>
    /// Storage contract for catalogue objects. Most members are scoped by a root object, which
    /// identifies the catalogue.
    /// </summary>
    public interface ICatalogPersister
    {
        /// <summary>
        /// Gets the list of objects of the tree starting at "rootObject".
        /// </summary>
        /// <param name="rootObject">Root identifier of the tree</param>
        /// <param name="numOfChangesets">Max last change sets to retrieve</param>
        /// <returns>
        /// List of objects in the catalog that descend from "rootObject", 
        /// with all the parameters but not the content
        /// </returns>
        Dictionary<Guid, CatalogObject> GetObjectTree(string rootObject, int lastChangeSetId, int numOfChangesets);

        /// <summary>
        /// Returns the list of objects from the root object 
        /// </summary>
        /// <remarks>
        /// Only objects included in the list "onlyExpanded" have complete content. Only name and type is retrieved for those that are not.
        /// </remarks>
        /// <param name="rootObject">Root object of the catalog tree</param>
        /// <param name="objects">Object list from which the content will be retrieved, pass null to get all the content of the root object tree</param>
        /// <param name="onlyExpanded">List of objects from which to retrieve the content. If null retrieves the content from all objects in "objects" input parameter</param>
        /// <returns>List of the object that represent actually in sql</returns>
        List<CatalogObject> GetObjectContent(string rootObject, List<Guid> objects, bool onlyExpanded = false);

        /// <summary>
        /// Saves the list of objects to the current change set of the catalog.
        /// 
        /// * If object with id[n] exists in the current change set of the catalog with
        /// the same version as the one it has in changeSet, nothing happens.
        /// * If object with id[n] doesn’t exist in the current change set of the catalog, it is 
        /// created in the current change set. 
        /// * If object with id[n] exists in the current change set of the catalog with a different IVersion
        /// a new object is created in the current change set.
        /// * If changeSet contains an invalid state change for a given object, an exception is raised.
        /// For example: Create object with id[1], create object with id[1]  again (without creating a 
        /// new object in changeset.
        /// </summary>
        /// <param name="changeSet">list of objects to save to the catalog in the current changeset, see above for a description.</param>
        /// <returns>The new current change set number</returns>
        int SaveChangeSet(List<CatalogObject> changeSet, string rootObject);

        /// <summary>
        /// Marks the objets and the objects referenced by them (content search). Use the metadataState parameter 
        /// to define the metadata state (Downloaded, UpToDate, Updated)
        /// </summary>
        /// <param name="objectToMark">List of objects to mark</param>
        /// <param name="rootObject">The root object from where to search in the catalog</param>
        /// <param name="metadataState">The state to be set as described in MetadataState enum values</param>
        int MarkMetadata(List<Guid> objectToMark, string rootObject, int metadataState, bool unMark, bool updateDetails);

        /// <summary>
        /// Gets the metadata state for a list of objects for a given catalog root object
        /// </summary>
        /// <param name="rootObject">The root object to determine the deployment state</param>
        /// <param name="objects">The objects of which the metadata state is requested</param>
        List<DeploymentObject> GetMetadataState(Guid rootObject, List<Guid> objects);

        /// <summary>
        /// Ignores the pending change in an object by recovering the attribute in the project database
        /// </summary>
        int SaveContentResolved(List<CatalogObject> changeSet, string rootObject);

        /// <summary>
        /// Query the specified relational model.
        /// </summary>
        /// <param name="rootObject">Root guid (of a catalog)</param>
        /// <param name="queryDefinition">Relational model parameters</param>
        Dictionary<Guid, CatalogObject> Query(string rootObject, ParameterizedQuery queryDefinition, CatalogObjectBuilder.ContentTypeSerializer serializer = CatalogObjectBuilder.ContentTypeSerializer.Text);

        /// <summary>
        /// Queries the relational model as local (without rootguid or cataloginfo) based upon the specified definition
        /// </summary>
        /// <param name="rootObject">Root guid (of a catalog)</param>
        /// <param name="queryDefinition">Relational model parameters</param>
        /// <param name="serializer"></param>
        /// <returns>List of the objects that meet the query conditions beeing partof the local object set</returns>
        Dictionary<Guid, CatalogObject> QueryAsLocal(string rootObject, ParameterizedQuery queryDefinition, CatalogObjectBuilder.ContentTypeSerializer serializer = CatalogObjectBuilder.ContentTypeSerializer.Text);

        /// <summary>
        /// Returns objects that reference parentId. When indexedBy is null, no index filter is
        /// passed.
        /// </summary>
        Dictionary<Guid, CatalogObject> QueryReferences(string rootObject, string parentId, List<Guid> indexedBy = null, CatalogObjectBuilder.ContentTypeSerializer serializer = CatalogObjectBuilder.ContentTypeSerializer.Text);

        /// <summary>
        /// Deletes the objects and IDs that do not exists in the project database
        /// </summary>
        void RemoveDeletedRecords();

        /// <summary>
        /// Brings the current change set id of the "rootObject" catalog. To get the current
        /// changeset id without exceptions, use a default new guid as "rootObject"
        /// </summary>
        /// <param name="rootObject">Catalog identifier</param>
        /// <returns>Current change set id of that catalog </returns>
        int GetCurrentChangeSetId(Guid rootObject);

        /// <summary>
        /// Gets a list with the list of catalog objects that are conflicting with the "changeSetId" objects
        /// contained in the client level.
        /// 
        /// "changeSetId" can be a non–common change set id, in this case they are 
        /// those objects that exists only in new change sets
        /// </summary>
        /// <param name="rootObject">Catalog identifier</param>
        /// <param name="objects">list of the objects</param>
        /// <param name="clientChangeSetId">previous change set from which to check</param>
        List<CatalogObject> GetCatalogConflicts(string rootObject, List<Guid> objects, int clientChangeSetId);

        /// <summary>
        /// Removes everything stored for the workspace id.
        /// </summary>
        void DeleteWorkspace(Guid workspaceId);

        /// <summary>
        /// Takes reference and content rows as DataTables, so their column layout must match what
        /// the implementation expects.
        /// </summary>
        void SaveReferences(DataTable referencestable, DataTable contenttable, string rootObject);

        /// <summary>
        /// Returns an int count or id. workspaceContent is raw bytes, and format says how to read
        /// them.
        /// </summary>
        int SyncIndexes(List<CatalogObject> objectsToSync, string rootObject, byte[] workspaceContent, int format);

        /// <summary>
        /// Looks up a stored definition by hash. A null maxDataVersion means no version bound is
        /// applied.
        /// </summary>
        string GetObjectDefinition(string hash, DateTime? maxDataVersion);

        /// <summary>
        /// Stores a definition under its hash, stamped with dataVersion, so that
        /// GetObjectDefinition can filter on it.
        /// </summary>
        void AddObjectDefinition(string hash, string objDefinition, DateTime dataVersion);

        List<CatalogObject> GetObjectsByTypes(IEnumerable<string> types, Guid guidRootObject);

        /// <summary>
        /// Returns full child objects. filterByDeployOnParent limits the result to children
        /// deployed with their parent.
        /// </summary>
        List<CatalogObject> GetChildren(IEnumerable<Guid> objectsToDelete, Guid guidRootObject, bool filterByDeployOnParent);

        /// <summary>
        /// Same selection as GetChildren, but returns headers instead of full objects.
        /// </summary>
        List<CatalogObject> GetChildrenHeaders(IEnumerable<Guid> objectsToDelete, Guid guidRootObject, bool filterByDeployOnParent);

        List<CatalogObject> GetDirectChildrenByType(Guid guidRootObject, Guid parent, List<string> types);

        List<CatalogObject> GetParentsList(IEnumerable<Guid> guidObjects, Guid rootObject, string objTypeName);

        List<CatalogReference> GetExternalReferences(IEnumerable<Guid> tree, Guid rootObject);

        List<CatalogReference> GetReferencesWithObjName(IEnumerable<Guid> objectIdList, Guid rootObject);

        /// <summary>
        /// True when none of the listed objects is still referenced within the root catalogue.
        /// </summary>
        bool CanBeDeleted(List<Guid> guidList, Guid rootObject);

        /// <summary>
        /// Returns an untyped object, so callers must know the concrete type to cast to.
        /// </summary>
        object LoadCatalogDependencies(IEnumerable<CatalogObject> tree, Guid rootObject);

        List<CatalogObject> GetExternalObjectReferences(IEnumerable<Guid> objectIdList, Guid rootObject);

        List<CatalogObject> GetObjectReferences(IEnumerable<Guid> objectIdList, Guid rootObject);

        /// <summary>
        /// Maps each key to whether all of its dependency ids are valid in the root catalogue.
        /// </summary>
        Dictionary<Guid, bool> ValidateReferences(Dictionary<Guid, List<Guid>> dependencyGuids, Guid rootObject);

        /// <summary>
        /// Records the change set that a client machine has synchronised to.
        /// </summary>
        void SaveChangesetSyncForClient(string machineName, int changeSetId);

        /// <summary>
        /// Checks a client's change set against the one recorded by SaveChangesetSyncForClient.
        /// </summary>
        bool IsChangesetValidForClient(string machineName, int changeSetId);

        List<CatalogObject> GetObjectsByIds(Guid rootObject, List<Guid> objects);

        List<CatalogObject.Tag> GetObjectTags(IEnumerable<CatalogObject> tree, Guid rootObject);

        List<CatalogObject> GetTreeByRoot(Guid rootObject);
        /// <summary>
        /// Copies rows matching keys in filterColumn from the source table into the target table.
        /// The table names are passed as strings.
        /// </summary>
        void SaveHistory(List<Guid> keys, string filterColumn, string tableNameSource, string tableNameTarget, Guid rootObject);
    }
}
