/*
 * Main client-facing catalog API. It extends IChangeSetManager, so one implementation also begins,
 * commits and rolls back changesets. Objects load by id, by name and parent, or by parent, with
 * shallow variants taking an optional field list. Saves and deletes come with or without an
 * explicit IChangeSet. It also exposes raw JSON queries and changesets, reference and dependency
 * lookups, cloning, metadata marking, deployment helpers and export packages, and raises
 * PreChangeset and CatalogQueryExecuted.
 */
using System;
using System.Collections.Generic;
using Prirenor.Catalog.Entities;

namespace Prirenor.Catalog.Interfaces
{
    public interface ICatalogQLClientServices : IChangeSetManager
    {
        /// <summary>
        /// Delete has two overloads, one without and one with an explicit IChangeSet; hasOverride
        /// defaults to false in both.
        /// </summary>
        void Delete(Guid id, bool hasOverride = false);

        void Delete(Guid id, IChangeSet changeSet, bool hasOverride = false);

        bool ExistsById(Guid id, Objects type);

        /// <summary>
        /// Name-based checks are scoped by type and a nullable parent id, whereas ExistsById needs
        /// only id and type.
        /// </summary>
        bool ExistsByName(string name, Objects type, Guid? parentId);

        bool ExistsByDisplayName(string displayName, Objects type, Guid? parentId);

        string QueryJson(string jsonQuery);

        void ResetCache();

        /// <summary>
        /// Wherever loadIndexes appears in this interface it defaults to true. The name-based Load
        /// and LoadByParents have no such parameter.
        /// </summary>
        List<CatalogObject> Query(string jsonQuery, bool loadIndexes = true);

        List<CatalogObject> QueryjsonContent(string jsonQuery);

        List<CatalogObject> QueryJsonFromFile(Objects metadataObjectType);

        CatalogObject Load(Objects type, Guid id, bool loadIndexes = true);

        CatalogObject Load(Objects type, string name, Guid? parentId);

        /// <summary>
        /// Same lookup key as the name-based Load above, plus a loadIndexes flag which that
        /// overload lacks.
        /// </summary>
        CatalogObject LoadWithoutCache(Objects type, string name, Guid? parentId, bool loadIndexes = true);

        CatalogObject LoadType(Objects type, Guid id, bool loadIndexes = true);

        List<CatalogObject> LoadByParent(Objects type, Guid? parentId, bool loadIndexes = true);

        List<CatalogObject> LoadByParents(Objects type, List<Guid> parentsIds);

        /// <summary>
        /// noUseCache defaults to false; the overload below takes an IChangeSet in place of this
        /// flag.
        /// </summary>
        void Save(CatalogObject obj, bool noUseCache = false);

        void Save(CatalogObject obj, IChangeSet changeSet);

        /// <summary>
        /// fields defaults to null in every ShallowLoad overload and in both ShallowLoadBy methods.
        /// </summary>
        List<CatalogObject> ShallowLoad(Objects type, string[] fields = null);

        CatalogObject ShallowLoad(Objects type, Guid id, string[] fields = null, bool loadIndexes = true);

        CatalogObject ShallowLoad(Objects type, string name, Guid? parentId, string[] fields = null);

        List<CatalogObject> ShallowLoadByParent(Objects type, Guid? parentId, string[] fields = null, bool loadIndexes = true);

        List<CatalogObject> ShallowLoadByParents(Objects type, List<Guid> parentsIds, string[] fields = null, bool loadIndexes = true);

        /// <summary>
        /// setContentAsJson defaults to false and validateXpaths to true, the same defaults as
        /// ICatalogQLProxy.ExecuteChangeSet.
        /// </summary>
        bool ExecuteChangeSet(string jsonChangeSet, bool setContentAsJson = false, bool validateXpaths = true);

        /// <summary>
        /// metadataState is a plain int rather than an enum, in both MarkMetadata and
        /// UnMarkMetadata.
        /// </summary>
        bool MarkMetadata(List<Guid> listObjects, int metadataState);

        bool UnMarkMetadata(List<Guid> listObjects, int metadataState);

        List<DeploymentObject> GetMetadataState(List<Guid> guidObjects);

        void CleanLocalStorage(Guid root);

        /// <summary>
        /// CatalogQueryExecuted uses EventHandler with CatalogProfilerEventArgs, the type that
        /// ICatalogProfiler events return.
        /// </summary>
        event CatalogEventHandler PreChangeset;

        event EventHandler<CatalogProfilerEventArgs> CatalogQueryExecuted;

        /// <summary>
        /// Returns a pair: the key is a Guid-to-Guid dictionary and the value a CatalogObject list.
        /// cloneLevel defaults to Children.
        /// </summary>
        KeyValuePair<Dictionary<Guid, Guid>, List<CatalogObject>> CloneObjects(List<Guid> listObjects, bool executeChangeSet, CloneLevel cloneLevel = CloneLevel.Children);

        /// <summary>
        /// Both GetReferences overloads are marked Obsolete without the error flag, so calls
        /// compile with a warning naming the replacement methods.
        /// </summary>
        [Obsolete("GetReferences is deprecated, please use GetSourceObjectReferences or GetTargetObjectReferences instead.")]
        List<CatalogObject> GetReferences(Guid idObject);

        [Obsolete("GetReferences is deprecated, please use GetSourceObjectReferences or GetTargetObjectReferences instead.")]
        List<CatalogObject> GetReferences(List<Guid> idObjects);

        /// <summary>
        /// Each reference lookup has a single-Guid overload and a list overload.
        /// </summary>
        List<CatalogObject> GetTargetObjectReferences(Guid guidObject);

        List<CatalogObject> GetTargetObjectReferences(List<Guid> guidObjects);

        List<CatalogObject> GetSourceObjectReferences(Guid guidObject);

        List<CatalogObject> GetSourceObjectReferences(List<Guid> guidObjects);

        string GetCompleteDependencyTree(Guid idObject);

        List<CatalogObject> GetParentsList(List<Guid> objectIdList);

        List<CatalogObject> GetChildrenList(List<Guid> objectIdList);

        //Deploy on Cloud/onpremise
        List<CatalogObject> GetDeployOnParentDependenciesList(List<Guid> objectIdList);

        /// <summary>
        /// Takes the same list and executeChangeSet flag as CloneObjects, but has no clone level
        /// and returns a string.
        /// </summary>
        string CloneObjectsJson(List<Guid> listObjects, bool executeChangeSet);

        /// <summary>
        /// Maps Guid keys to bool values.
        /// </summary>
        Dictionary<Guid, bool> HasDependencies(List<Guid> listGuid);

        bool CanBeDelete(Guid guidObject);

        void MoveOnPremiseToCloud(Guid onPremiseRoot, Guid cloudRoot);

        /// <summary>
        /// lastChangesetId defaults to 0 here, while ICatalogQLProxy.GetLastModifiedData requires
        /// it.
        /// </summary>
        List<CatalogObject> GetLastModifiedData(int lastChangesetId = 0);

        Objects GetTypeById(Guid? idObject);

        string ResolveContent(Guid rootObject, string objects);

        void ValidateIndexesAndTags();

        /// <summary>
        /// Returns raw tabular results as a System.Data.DataTable rather than CatalogObject
        /// instances.
        /// </summary>
        System.Data.DataTable ExecuteCustomQueryOnLocalDb(string query);

        /// <summary>
        /// Retrieve the export package for the given object types.
        /// </summary>
        /// <param name="objTypes">The object types to include.</param>
        /// <returns>The package with the export information.</returns>
        ExportImportPackage GetPackageByTypes(List<Objects> objTypes);
    }
}
