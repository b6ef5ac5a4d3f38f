/*
 * Declares the contract for a disposable local store of catalog objects. Reads cover lookup by
 * Guid, type list or query string, the root tree as a DataTable, and parent, child and dependency
 * walks. Writes update structures, content, indexes and tags, and several of them take a changeset
 * id. Pending-object marks, sessions, and removing, recreating and compressing the database
 * complete the set.
 */
using System;
using System.Collections.Generic;
using Prirenor.Cloud.Catalog.Common;

namespace Prirenor.Cloud.Catalog.Client.Interfaces
{
    public interface ICatalogLocalStore : IDisposable
	{
        bool Synchronized { get; }

        int GetLastChangesetForRoot();

        List<CatalogObject> GetCatalogObjectsByTypes(List<string> types);
        void UpdateObjectStructures(int changesetId, List<CatalogObject> list);
        void UpdateObjectIndexesAndTags(List<CatalogObject> list);
        void UpdateObjectsWithContent(int changesetId, List<CatalogObject> list);
        void UpdateObjectsWithOnlyContent(int changesetId, List<CatalogObject> list);
        /// <summary>
        /// Results are keyed by Guid, so each object appears at most once per returned dictionary.
        /// </summary>
        Dictionary<Guid, CatalogObject> Query(string cql);
        Dictionary<Guid, CatalogObject> QueryDetectingIndexes(string cql, List<Guid> indexedBy);
        void UpdatePendingObjects(List<CatalogObject> buildCatalogObjectsForChangeset);

        void MarkMetadataLocalObjects(IList<Guid> guidList, bool isInProduction, bool usePreviousValue);
        void RemovePendingObjectsMark(int changesetId);

        List<Guid> GetPendingObjects();
        CatalogObject GetCatalogObjectWithoutContent(Guid id);

        List<CatalogObject> GetPendingCatalogObjects();

        System.Data.DataTable GetTreeByRoot();

        void RemoveObjects(List<CatalogObject> objects);

	    /// <summary>
	    /// The interface ties no order to BeginSession, EndSession and RollbackSession, so any
	    /// pairing is left to implementations and callers.
	    /// </summary>
	    void BeginSession();

        void EndSession();

	    void RollbackSession();

        CatalogObject GetCatalogObject(Guid id);

	    List<Guid> GetUnsynchronizedCatalogObjects();

        void RemoveLocalDataBase();

        void RecreateLocalDataBase();

        string CompressDataBase();

	    /// <summary>
	    /// Callers that omit full get the false variant, and GetDeployOnParentDependencies has the
	    /// same default.
	    /// </summary>
	    List<CatalogObject> GetChildren(IList<Guid> objectIdList, bool full = false);

	    List<CatalogObject> GetParents(IList<Guid> objectIdList);

	    List<CatalogObject> GetDeployOnParentDependencies(IList<Guid> objectIdList, bool full = false);

        /// <summary>
        /// Returns plain object, so callers must cast the result to the type the implementation
        /// produces.
        /// </summary>
        object LoadCatalogDependencies(IEnumerable<CatalogObject> tree);

        List<CatalogObject.Tag> LoadTagDependencies(IEnumerable<CatalogObject> tree);

        List<CatalogObject> GetLastModifiedData(int changesetId);

        List<CatalogObject> GetAllMetadata();

        bool CheckIfObjectsAreInProduction(List<Guid> ids);
	}
}
