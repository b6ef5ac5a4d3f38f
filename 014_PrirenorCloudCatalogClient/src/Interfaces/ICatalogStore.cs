/*
 * Declares a disposable local store for catalog objects. No member takes a root Guid, so each
 * instance serves one root and is obtained by root through ICatalogLocalStoreManager. It covers
 * changeset-stamped updates, queries, pending-object tracking, tree and dependency lookups,
 * session control, and recreating or compressing the local database.
 */
using Prirenor.Cloud.Catalog.Common;
using Prirenor.Cloud.Catalog.Common.Response;
using System;
using System.Collections.Generic;
using System.Data;

namespace Prirenor.Cloud.Catalog.Client.Interfaces
{
    public interface ICatalogStore : IDisposable
    {
        bool Synchronized { get; }

        /// <summary>
        /// Takes no arguments because the instance already belongs to one root.
        /// </summary>
        int GetLastChangesetForRoot();
        List<CatalogObject> GetCatalogObjectsByTypes(List<string> types);
        /// <summary>
        /// The update members stamp their list with a changesetId, except
        /// UpdateObjectIndexesAndTags, which takes the list alone.
        /// </summary>
        void UpdateObjectStructures(int changesetId, List<CatalogObject> list);
        void UpdateObjectIndexesAndTags(List<CatalogObject> list);
        void UpdateObjectsWithContent(int changesetId, List<CatalogObject> list);
        void UpdateObjectsWithOnlyContent(int changesetId, List<CatalogObject> list);
        Dictionary<Guid, CatalogObject> Query(string cql);
        QueryResponse QueryDetectingIndexes(string cql, List<Guid> indexedBy);
        void UpdatePendingObjects(List<CatalogObject> buildCatalogObjectsForChangeset);
        /// <summary>
        /// Takes the same isInProduction and usePreviousValue pair as the cache's
        /// UpdateDeploymentStateInCache.
        /// </summary>
        void MarkMetadataLocalObjects(IList<Guid> guidList, bool isInProduction, bool usePreviousValue);
        void RemovePendingObjectsMark(int changesetId);
        List<Guid> GetPendingObjects();
        CatalogObject GetCatalogObjectWithoutContent(Guid id);
        List<CatalogObject> GetPendingCatalogObjects();
        DataTable GetTreeByRoot();
        /// <summary>
        /// BeginSession, EndSession and RollbackSession share their names with the members of
        /// IDatabasePersister.
        /// </summary>
        void BeginSession();
        void EndSession();
        void RollbackSession();
        CatalogObject GetCatalogObject(Guid id);
        List<Guid> GetUnsynchronizedCatalogObjects();
        void RemoveLocalDataBase();
        void RecreateLocalDataBase();
        string CompressDataBase();
        List<CatalogObject> GetChildren(IList<Guid> objectIdList, bool full = false);
        List<CatalogObject> GetDirectChildrenByType(Guid parent, List<string> types);
        /// <summary>
        /// Overloaded on IList&lt;Guid&gt; and a single Guid. The single-Guid parameter keeps the
        /// name objectIdList.
        /// </summary>
        List<CatalogObject> GetParents(IList<Guid> objectIdList);
        List<CatalogObject> GetParents(Guid objectIdList);
        List<CatalogObject> GetDeployOnParentDependencies(IList<Guid> objectIdList, bool full = false);
        object LoadCatalogDependencies(IList<CatalogObject> tree);
        List<CatalogObject.Tag> LoadTagDependencies(IList<CatalogObject> tree);
        List<CatalogObject> GetLastModifiedData(int changesetId);
        List<CatalogObject> GetAllMetadata();
        bool CheckIfObjectsAreInProduction(List<Guid> ids);
        /// <summary>
        /// Accepts a raw query string and returns an untyped DataTable.
        /// </summary>
        DataTable ExecuteCustomQuery(string customQuery);
        List<CatalogObject> GetSystemMetadata();
    }
}
