/*
 * Client-side catalog access that turns load, exists, save and delete calls into JSON query or
 * changeset strings and sends them through a proxy fetched anew on each call for the configured
 * catalog usage type. Reads go through ExecuteQuery, ExecuteJsonQuery or ExecuteQueryJsonContent,
 * which wrap the proxy call in a profiler event, raise CatalogQueryExecuted, and (for the two that
 * deserialize) add returned objects to the shared client cache unless a setting turns caching off.
 * Writes become merge or delete actions on a changeset: either the one begun on the calling thread
 * with BeginChangeSet, held in a per-thread map until CommitChangeSet or RollbackChangeSet, or a
 * temporary one committed at once. Committing serializes the actions, sends them, then brings the
 * cache in line with them.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Prirenor.Catalog.Entities;
using Prirenor.Catalog.Exceptions;
using Prirenor.Catalog.Interfaces;
using Prirenor.Catalog.Interfaces.ValidatorServices;
using Prirenor.Injection.Attributes;
using Prirenor.Settings;
using Newtonsoft.Json;

namespace Prirenor.Catalog.Client.CatalogQL
{
    /// <summary>
    /// The singleton lifetime means one instance, and so one cache flag and one per-thread
    /// changeset map, is shared by every consumer resolved from the container.
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    internal class CatalogQLClientServices : ICatalogQLClientServices, IChangeSetManager
    {
        /// <summary>
        /// Setting key read once in the constructor; a value that parses as true stops AddToCache
        /// and UpdateCatalogCache from writing to the cache, while the cache reads in the Exists
        /// methods and SaveOrUpdateObject still run.
        /// </summary>
        internal const string IsCacheDisabled = "DisableCatalogClientCache";

        /// <summary>
        /// Filled from query results and committed actions; read by the Exists methods and by
        /// SaveOrUpdateObject to skip sending objects that match their cached copy.
        /// </summary>
        private readonly ICatalogClientCache _cache;

        /// <summary>
        /// Checks an object's content against its type before a merge action is queued; a failure
        /// throws instead of queuing.
        /// </summary>
        private readonly IValidatorServices _validatorService;

        /// <summary>
        /// Turns the JSON returned by the proxy, and the bundled system metadata, into lists of
        /// CatalogObject.
        /// </summary>
        private readonly IJsonQueryResultDeserializer _queryDeserializer;

        /// <summary>
        /// Its CatalogUsageType is read on every proxy fetch and decides whether the
        /// Catalog3WebCloud adaptations of queries, changesets and delete actions apply.
        /// </summary>
        private readonly ICatalogQLSettingsManager _catalogQLSettingsManager;
        private readonly ICatalogQLProxyFactoryWrapper _proxyFactoryWrapper;

        /// <summary>
        /// Keyed by managed thread id, so each thread has at most one active changeset, and a
        /// changeset begun on one thread is not seen by Save, Delete or CommitChangeSet calls made
        /// from another thread.
        /// </summary>
        private readonly ConcurrentDictionary<int, IChangeSet> currentChangesets = new ConcurrentDictionary<int, IChangeSet>();

        private readonly ISettingsReader _settingsReader;

        /// <summary>
        /// Supplies the transaction, connection string and database kind used only when
        /// PreChangeset has handlers.
        /// </summary>
        private readonly IConnectionProvider _connectionProvider;

        private readonly ICatalogProfiler _catalogProfiler;

        /// <summary>
        /// Fixed for the life of the instance, since it is read only in the constructor.
        /// </summary>
        private readonly bool _isCacheDisabled;

        /// <summary>
        /// Only stores dependencies and reads the cache setting; no proxy is obtained here, each
        /// operation asks the factory for one with the usage type current at that call.
        /// </summary>
        public CatalogQLClientServices(ICatalogClientCache cache, IValidatorServices validatorService,
            IJsonQueryResultDeserializer queryDeserializer, ICatalogQLProxyFactoryWrapper proxyFactoryWrapper,
            ICatalogQLSettingsManager catalogQlSettingsManager, ISettingsReader settingsReader,
            IConnectionProvider connectionProvider, ICatalogProfiler catalogProfiler)
        {
            _cache = cache;
            _validatorService = validatorService;
            _queryDeserializer = queryDeserializer;
            _catalogQLSettingsManager = catalogQlSettingsManager;
            _proxyFactoryWrapper = proxyFactoryWrapper;
            _settingsReader = settingsReader;
            _connectionProvider = connectionProvider;
            _catalogProfiler = catalogProfiler;

            _isCacheDisabled = GetCacheDisabledFromSettings();
        }

        /// <summary>
        /// True only when BeginChangeSet has run on the calling thread and neither commit nor
        /// rollback has run since.
        /// </summary>
        public bool IsChangeSetActive
        {
            get
            {
                return GetCurrentChangeset() != null;
            }
        }

        /// <summary>
        /// While any handler is attached, ExecuteChangeSet runs the send inside a database
        /// transaction and raises this first with the deserialized changeset.
        /// </summary>
        public event CatalogEventHandler PreChangeset;

        /// <summary>
        /// Raised from the finally block of each of the three query executors, so it fires after
        /// failed queries as well as successful ones.
        /// </summary>
        public event EventHandler<CatalogProfilerEventArgs> CatalogQueryExecuted;

        private void OnCatalogQueryExecuted(CatalogProfilerEventArgs args)
        {            
            CatalogQueryExecuted?.Invoke(this, args);
        }

        /// <summary>
        /// Forwards straight to the profiler; recording affects the events the query executors
        /// start and end.
        /// </summary>
        public void ToggleEnableRecordingProfiler(bool enabled)
        {
            _catalogProfiler.ToggleEnableRecordingProfiler(enabled);
        }

        /// <summary>
        /// This and the other one-line pass-throughs below go directly to the proxy, with no
        /// profiling, no cache update and no use of the thread's changeset.
        /// </summary>
        public KeyValuePair<Dictionary<Guid, Guid>, List<CatalogObject>> CloneObjects(List<Guid> listObjects, bool executeChangeSet, CloneLevel cloneLevel = CloneLevel.Children)
        {
            return GetProxy().CloneObjects(listObjects, executeChangeSet, cloneLevel);
        }

        public string CloneObjectsJson(List<Guid> listObjects, bool executeChangeSet)
        {
            return GetProxy().CloneObjectsJson(listObjects, executeChangeSet);
        }

        public List<CatalogObject> GetReferences(Guid idObject)
        {
            return GetProxy().GetReferences(idObject);
        }

        public List<CatalogObject> GetReferences(List<Guid> idObjects)
        {
            return GetProxy().GetReferences(idObjects);
        }

        public Dictionary<Guid, bool> HasDependencies(List<Guid> listGuid)
        {
            return GetProxy().HasDependencies(listGuid);
        }

        public bool CanBeDelete(Guid idObject)
        {
            return GetProxy().CanBeDelete(idObject);
        }

        public string GetCompleteDependencyTree(Guid idObject)
        {
            return GetProxy().GetCompleteDependencyTree(idObject);
        }

        public List<CatalogObject> GetParentsList(List<Guid> objectIdList)
        {
            return GetProxy().GetParentsList(objectIdList);
        }

        public List<CatalogObject> GetChildrenList(List<Guid> objectIdList)
        {
            return GetProxy().GetChildrenList(objectIdList);
        }

        public List<CatalogObject> GetDeployOnParentDependenciesList(List<Guid> objectIdList)
        {
            return GetProxy().GetDeployOnParentDependenciesList(objectIdList);
        }

        /// <summary>
        /// Returns the raw JSON string from the proxy; nothing is deserialized or cached.
        /// </summary>
        public string QueryJson(string jsonQuery)
        {
            return ExecuteJsonQuery(jsonQuery);
        }

        /// <summary>
        /// Deserialized results, including nested children and references, are added to the cache
        /// by ExecuteQuery.
        /// </summary>
        public List<CatalogObject> Query(string jsonQuery, bool loadIndexes = true)
        {
            return ExecuteQuery(jsonQuery, loadIndexes);
        }

        /// <summary>
        /// Unlike QueryJson, the returned JSON is deserialized and the objects are cached.
        /// </summary>
        public List<CatalogObject> QueryjsonContent(string jsonQuery)
        {
            return ExecuteQueryJsonContent(jsonQuery);
        }

        /// <summary>
        /// The empty guid is rejected; any other id yields
        /// {"select":[{"data":"*","where":{"id":["&lt;id&gt;"]}}]}, with the doubled braces of the
        /// interpolated string becoming single ones. The type argument does not appear in the
        /// query, so a match of any type is returned.
        /// </summary>
        public CatalogObject Load(Objects type, Guid id, bool loadIndexes = true)
        {
            if (id.Equals(Guid.Empty))
            {
                throw new ArgumentException("guid");
            }

            var query = $"{{\"select\":[{{\"data\":\"*\",\"where\":{{\"id\":[\"{id}\"]}}}}]}}";
            List<CatalogObject> queryResult = ExecuteQuery(query, loadIndexes);
            // No match gives null rather than an exception; with several matches only the first is
            // returned.
            if (queryResult.Count == 0)
            {
                return null;
            }

            return queryResult[0];
        }

        /// <summary>
        /// The name is escaped so quotes or backslashes in it cannot break the JSON. Without a
        /// parentId the query has no parent filter at all, unlike the ShallowLoad by name overload,
        /// which filters on parent "null".
        /// </summary>
        public CatalogObject Load(Objects type, string name, Guid? parentId)
        {
            name = EscapeJsonValue(name);
            string query = parentId.HasValue
                ? $"{{\"select\":[{{\"data\":\"*\",\"type\":\"{type}\",\"where\":{{\"name\":\"{name}\",\"parentId\":[\"{parentId}\"]}}}}]}}"
                : $"{{\"select\":[{{\"data\":\"*\",\"type\":\"{type}\",\"where\":{{\"name\":\"{name}\"}}}}]}}";

            List<CatalogObject> queryResult = ExecuteQuery(query);
            if (queryResult.Count == 0)
            {
                return null;
            }

            return queryResult[0];
        }

        /// <summary>
        /// A null parentId sends the string "null" as the only parent id value instead of omitting
        /// the filter.
        /// </summary>
        public List<CatalogObject> LoadByParent(Objects type, Guid? parentId, bool loadIndexes = true)
        {
            string query = parentId.HasValue
                ? $"{{\"select\":[{{\"data\":\"*\",\"type\":\"{type}\",\"where\":{{\"parentId\":[\"{parentId}\"]}}}}]}}"
                : $"{{\"select\":[{{\"data\":\"*\",\"type\":\"{type}\",\"where\":{{\"parentId\":[\"null\"]}}}}]}}";

            return ExecuteQuery(query, loadIndexes);
        }

        /// <summary>
        /// Joining with "," between quotes builds the inner part of a JSON string array: ids A and
        /// B become ["A","B"] once the template adds the outer quotes. An empty list falls back to
        /// the same "null" parent query as LoadByParent(type, null).
        /// </summary>
        public List<CatalogObject> LoadByParents(Objects type, List<Guid> parentsIds)
        {
            var parents = string.Join("\",\"", parentsIds);
            var query = parentsIds.Count > 0
                ? $"{{\"select\":[{{\"data\":\"*\",\"type\":\"{type}\",\"where\":{{\"parentId\":[\"{parents}\"]}}}}]}}"
                : $"{{\"select\":[{{\"data\":\"*\",\"type\":\"{type}\",\"where\":{{\"parentId\":[\"null\"]}}}}]}}";

            return ExecuteQuery(query);
        }

        /// <summary>
        /// Uses the changeset begun on this thread; without one, SaveOrUpdateObject ends up
        /// committing a temporary changeset immediately.
        /// </summary>
        public void Save(CatalogObject obj, bool noUseCache = false)
        {
            var changeset = GetCurrentChangeset();
            SaveOrUpdateObject(obj, changeset, noUseCache);
        }

        /// <summary>
        /// Without fields the query has no data key; with fields they are joined by commas into one
        /// data string, so Name and Content give "data":"Name,Content". An empty array is treated
        /// like null.
        /// </summary>
        public List<CatalogObject> ShallowLoad(Objects type, string[] fields = null)
        {
            var query = $"{{\"select\":[{{\"type\":\"{type}\"}}]}}";

            if (fields != null && fields.Count() > 0)
            {
                query = $"{{\"select\":[{{\"type\":\"{type}\", \"data\":\"{string.Join(",", fields)}\"}}]}}";
            }

            return ExecuteQuery(query, true);
        }

        /// <summary>
        /// Unlike Load by id, the empty guid is not rejected and neither the type nor a type filter
        /// is used; only the id is matched.
        /// </summary>
        public CatalogObject ShallowLoad(Objects type, Guid id, string[] fields = null, bool loadIndexes = true)
        {
            var query = $"{{\"select\":[{{\"where\":{{\"id\":[\"{id}\"]}}}}]}}";

            if (fields != null && fields.Count() > 0)
            {
                query = $"{{\"select\":[{{\"data\":\"{string.Join(",", fields)}\",\"where\":{{\"id\":[\"{id}\"]}}}}]}}";
            }

            List<CatalogObject> queryResult = ExecuteQuery(query, loadIndexes);
            if (queryResult.Count == 0)
            {
                return null;
            }

            return queryResult[0];
        }

        /// <summary>
        /// A null parentId filters on parent "null" here, whereas Load by name drops the parent
        /// filter when parentId is null.
        /// </summary>
        public CatalogObject ShallowLoad(Objects type, string name, Guid? parentId, string[] fields = null)
        {
            name = EscapeJsonValue(name);
            var query = parentId != null
                ? $"{{\"select\":[{{\"type\":\"{type}\",\"where\":{{\"name\":\"{name}\",\"parentId\":[\"{parentId}\"]}}}}]}}"
                : $"{{\"select\":[{{\"type\":\"{type}\",\"where\":{{\"name\":\"{name}\",\"parentId\":[\"null\"]}}}}]}}";

            if (fields != null && fields.Count() > 0)
            {
                query = parentId != null
                    ? $"{{\"select\":[{{\"data\":\"{string.Join(",", fields)}\",\"type\":\"{type}\",\"where\":{{\"name\":\"{name}\",\"parentId\":[\"{parentId}\"]}}}}]}}"
                    : $"{{\"select\":[{{\"data\":\"{string.Join(",", fields)}\",\"type\":\"{type}\",\"where\":{{\"name\":\"{name}\",\"parentId\":[\"null\"]}}}}]}}";
            }

            List<CatalogObject> queryResult = ExecuteQuery(query);
            if (queryResult.Count == 0)
            {
                return null;
            }

            return queryResult[0];
        }

        /// <summary>
        /// Same null-parent and fields rules as the name overload; the list is returned even when
        /// empty.
        /// </summary>
        public List<CatalogObject> ShallowLoadByParent(Objects type, Guid? parentId, string[] fields = null, bool loadIndexes = true)
        {
            var query = parentId != null
                ? $"{{\"select\":[{{\"type\":\"{type}\",\"where\":{{\"parentId\":[\"{parentId}\"]}}}}]}}"
                : $"{{\"select\":[{{\"type\":\"{type}\",\"where\":{{\"parentId\":[\"null\"]}}}}]}}";

            if (fields != null && fields.Count() > 0)
            {
                query = parentId != null
                    ? $"{{\"select\":[{{\"data\":\"{string.Join(",", fields)}\",\"type\":\"{type}\",\"where\":{{\"parentId\":[\"{parentId}\"]}}}}]}}"
                    : $"{{\"select\":[{{\"data\":\"{string.Join(",", fields)}\",\"type\":\"{type}\",\"where\":{{\"parentId\":[\"null\"]}}}}]}}";
            }

            List<CatalogObject> queryResult = ExecuteQuery(query, loadIndexes);
            return queryResult;
        }

        /// <summary>
        /// Parent list handling matches LoadByParents, including the "null" fallback for an empty
        /// list, with the optional fields narrowing the data returned.
        /// </summary>
        public List<CatalogObject> ShallowLoadByParents(Objects type, List<Guid> parentsIds, string[] fields = null, bool loadIndexes = true)
        {
            var parents = string.Join("\",\"", parentsIds);
            var query = parentsIds.Count > 0
                ? $"{{\"select\":[{{\"type\":\"{type}\",\"where\":{{\"parentId\":[\"{parents}\"]}}}}]}}"
                : $"{{\"select\":[{{\"type\":\"{type}\",\"where\":{{\"parentId\":[\"null\"]}}}}]}}";

            if (fields != null && fields.Count() > 0)
            {
                query = parentsIds.Count > 0
                    ? $"{{\"select\":[{{\"data\":\"{string.Join(",", fields)}\",\"type\":\"{type}\",\"where\":{{\"parentId\":[\"{parents}\"]}}}}]}}"
                    : $"{{\"select\":[{{\"data\":\"{string.Join(",", fields)}\",\"type\":\"{type}\",\"where\":{{\"parentId\":[\"null\"]}}}}]}}";
            }

            return ExecuteQuery(query, loadIndexes);
        }

        /// <summary>
        /// Queues the delete on this thread's changeset if one is active, otherwise it is sent at
        /// once.
        /// </summary>
        public void Delete(Guid id, bool hasOverride = false)
        {
            var changeset = GetCurrentChangeset();
            Delete(id, changeset, hasOverride);
        }

        /// <summary>
        /// A null changeSet makes CreateDeleteAction build, send and discard a temporary changeset
        /// before returning.
        /// </summary>
        public void Delete(Guid id, IChangeSet changeSet, bool hasOverride = false)
        {
            if (id.Equals(Guid.Empty))
            {
                throw new ArgumentException("The guid is Empty", "guid");
            }

            CreateDeleteAction(id, changeSet, hasOverride);
        }

        /// <summary>
        /// A cache hit answers true only while a changeset is active on this thread; outside one,
        /// the backend is always queried, even when the object is cached. The type argument is not
        /// used in the query.
        /// </summary>
        public bool ExistsById(Guid id, Objects type)
        {
            if (_cache.Exists(id))
            {
                if (IsChangeSetActive)
                {
                    return true;
                }
            }

            // Results of this check pass through ExecuteQuery and so are added to the cache.
            var query = "{\"select\":[{\"data\":\"*\",\"where\":{\"id\":[\"" + id.ToString() + "\"]}}]}";
            List<CatalogObject> queryResult = ExecuteQuery(query);
            return queryResult.Count > 0;
        }

        /// <summary>
        /// With a parentId the query filters on name and parent; without one it matches the name
        /// under any parent. A cache hit short-circuits only inside an active changeset.
        /// </summary>
        public bool ExistsByName(string name, Objects type, Guid? parentId)
        {
            if (_cache.Exists(type, name, parentId))
            {
                if (IsChangeSetActive)
                {
                    return true;
                }
            }

            var escapedName = EscapeJsonValue(name);
            string queryTemplate =
                parentId != null
                    ? $"{{\"select\":[{{\"type\":\"{type.ToString()}\",\"where\":{{\"name\":\"{escapedName}\",\"parentId\":[\"{parentId}\" ]}}}}]}}"
                    : "{\"select\":[{\"type\":\"" + type.ToString() + "\",\"where\":{\"name\":\"" + escapedName + "\"}}]}";

            List<CatalogObject> queryResult = ExecuteQuery(queryTemplate);
            return queryResult.Count > 0;
        }

        /// <summary>
        /// The backend query matches the tag string displayName=&lt;escaped value&gt;; the cache
        /// check passes the display name to the same Exists(type, name, parentId) overload that
        /// ExistsByName uses.
        /// </summary>
        public bool ExistsByDisplayName(string displayName, Objects type, Guid? parentId)
        {
            if (_cache.Exists(type, displayName, parentId))
            {
                if (IsChangeSetActive)
                {
                    return true;
                }
            }

            var escapedDisplayName = EscapeJsonValue(displayName);
            string queryTemplate =
                parentId != null
                    ? $"{{\"select\":[{{\"type\":\"{type.ToString()}\",\"where\":{{\"tags\":\"displayName={escapedDisplayName}\",\"parentId\":[\"{parentId}\" ]}}}}]}}"
                    : "{\"select\":[{\"type\":\"" + type.ToString() + "\",\"where\":{\"tags\":\"displayName=" + escapedDisplayName + "\"}}]}";

            List<CatalogObject> queryResult = ExecuteQuery(queryTemplate);
            return queryResult.Count > 0;
        }

        /// <summary>
        /// Clears only the object cache; the per-thread changesets and their queued actions are
        /// left as they are.
        /// </summary>
        public void ResetCache()
        {
            _cache.Clear();
        }

        /// <summary>
        /// With PreChangeset handlers attached, the send goes through the transactional path;
        /// otherwise the proxy is called directly.
        /// </summary>
        public bool ExecuteChangeSet(string jsonChangeSet, bool setContentAsJson = false, bool validateXpaths = true)
        {
            if(PreChangeset != null)
            {
                return ExecuteChangeSetWithPrechangeSetEvent(jsonChangeSet, validateXpaths);
            }
            else
            {
                return GetProxy().ExecuteChangeSet(jsonChangeSet, false, validateXpaths);
            }
        }

        public bool MarkMetadata(List<Guid> listObjects, int metadataState)
        {
            return GetProxy().MarkMetadata(listObjects, metadataState);
        }

        public bool UnMarkMetadata(List<Guid> listObjects, int metadataState)
        {
            return GetProxy().UnMarkMetadata(listObjects, metadataState);
        }

        public List<DeploymentObject> GetMetadataState(List<Guid> guidObjects)
        {
            return GetProxy().GetMetadataState(guidObjects);
        }

        public void CleanLocalStorage(Guid root)
        {
            GetProxy().CleanLocalStorage(root);
        }

        /// <summary>
        /// A null or empty id returns COMMON without a query; otherwise only the Type field is
        /// requested for that id.
        /// </summary>
        public Objects GetTypeById(Guid? idObject)
        {
            if (idObject == null || idObject == Guid.Empty)
            {
                return Objects.COMMON;
            }

            string query = "{\"select\":[{\"data\":\"Type\",\"where\":{\"id\":[\"#GUID#\"]}}]}";
            // The placeholder is replaced with the id text, giving the same id filter shape as the
            // other lookups.
            query = query.Replace("#GUID#", idObject.ToString());

            var objects = ExecuteQuery(query);

            // An id with no match also maps to COMMON, so callers cannot tell a missing object
            // from one whose type is COMMON.
            if (!objects.Any())
            {
                return Objects.COMMON;
            }

            // Any() already ensured at least one element, so FirstOrDefault is not null here.
            return objects.FirstOrDefault().Type;
        }

        public string ResolveContent(Guid rootObject, string objects)
        {
            return GetProxy().ResolveContent(rootObject, objects);
        }

        /// <summary>
        /// Reports 0 when no changeset is active on this thread or its action list is null.
        /// </summary>
        public int ChangeSetActionsCount
        {
            get
            {
                var changeSet = GetCurrentChangeset();
                if (changeSet == null || changeSet.Actions == null)
                {
                    return 0;
                }
                else
                {
                    return changeSet.Actions.Count;
                }
            }
        }

        /// <summary>
        /// Throws when this thread already has an active changeset, so changesets do not nest per
        /// thread. The new changeset is registered under the thread id before being returned.
        /// </summary>
        public IChangeSet BeginChangeSet()
        {
            var changeSet = GetCurrentChangeset();
            if (changeSet != null)
            {
                throw new ApplicationException("There is already an active changeset.");
            }

            changeSet = CreateChangeSet();
            AddChangesetToCache(changeSet);
            changeSet.ClearActions();
            return changeSet;
        }

        /// <summary>
        /// If sending throws, the thread entry is not removed and the actions are not cleared, so
        /// the changeset stays active and the caller can retry or call RollbackChangeSet. With no
        /// active changeset this does nothing.
        /// </summary>
        public void CommitChangeSet()
        {
            var changeSet = GetCurrentChangeset();
            CommitChangeSet(changeSet);
            RemoveChangesetFromCache();
        }

        /// <summary>
        /// Queued actions never left the client and the cache is only updated after a commit, so
        /// dropping the thread's entry is all a rollback needs.
        /// </summary>
        public void RollbackChangeSet()
        {
            RemoveChangesetFromCache();
        }

        public void SendPendingChanges()
        {
            GetProxy().SendPendingChanges();
        }

        public void Synchronize(bool syncContent = false, bool forceSync = false)
        {
            GetProxy().Synchronize(syncContent, forceSync);
        }

        /// <summary>
        /// The returned changeset is not registered to any thread; it is meant for the overloads
        /// that take an explicit changeset and for Commit.
        /// </summary>
        public IChangeSet CreateChangeSet()
        {
            return new ChangeSet();
        }

        /// <summary>
        /// Does not touch the thread map: committing the thread's own changeset this way leaves it
        /// active, with its actions cleared.
        /// </summary>
        public void Commit(IChangeSet changeSet)
        {
            CommitChangeSet(changeSet);
        }

        /// <summary>
        /// Always compares against the cached copy first, since noUseCache keeps its default of
        /// false here.
        /// </summary>
        public void Save(CatalogObject obj, IChangeSet changeSet)
        {
            SaveOrUpdateObject(obj, changeSet);
        }

        public void MoveOnPremiseToCloud(Guid onPremiseRoot, Guid cloudRoot)
        {
            GetProxy().MoveOnPremiseToCloud(onPremiseRoot, cloudRoot);
        }

        public List<CatalogObject> GetLastModifiedData(int lastChangesetId = 0)
        {
            return GetProxy().GetLastModifiedData(lastChangesetId);
        }

        public List<CatalogObject> GetTargetObjectReferences(Guid guidObject)
        {
            return GetProxy().GetTargetObjectReferences(guidObject);
        }

        public List<CatalogObject> GetTargetObjectReferences(List<Guid> guidObjects)
        {
            return GetProxy().GetTargetObjectReferences(guidObjects);
        }

        public List<CatalogObject> GetSourceObjectReferences(Guid guidObject)
        {
            return GetProxy().GetSourceObjectReferences(guidObject);
        }

        public List<CatalogObject> GetSourceObjectReferences(List<Guid> guidObjects)
        {
            return GetProxy().GetSourceObjectReferences(guidObjects);
        }

        public void ValidateIndexesAndTags()
        {
            GetProxy().ValidateIndexesAndTags();
        }

        public System.Data.DataTable ExecuteCustomQueryOnLocalDb(string query)
        {
            return GetProxy().ExecuteCustomQueryOnLocalDb(query);
        }

        public ExportImportPackage GetPackageByTypes(List<Objects> objTypes)
        {
            return GetProxy().GetPackageByTypes(objTypes);
        }

        /// <summary>
        /// Reads the objects of one type from the system metadata bundled with the client instead
        /// of the backend.
        /// </summary>
        public List<CatalogObject> QueryJsonFromFile(Objects metadataObjectType)
        {
            // A null result from the deserializer becomes an empty list; every call deserializes
            // the whole bundled document again and nothing is cached.
            var objects = _queryDeserializer.Deserialize(Resources.SystemMetadata.SystemMetadataJson) ?? new List<CatalogObject>();
            return objects.Where(catalogObject => catalogObject.Type == metadataObjectType).ToList();
        }

        /// <summary>
        /// Same query as Load by name, always sent to the backend; the id lookup variant filters on
        /// the type as well.
        /// </summary>
        public CatalogObject LoadWithoutCache(Objects type, string name, Guid? parentId, bool loadIndexes = true)
        {
            name = EscapeJsonValue(name);
            string query = parentId.HasValue
                ? $"{{\"select\":[{{\"data\":\"*\",\"type\":\"{type}\",\"where\":{{\"name\":\"{name}\",\"parentId\":[\"{parentId}\"]}}}}]}}"
                : $"{{\"select\":[{{\"data\":\"*\",\"type\":\"{type}\",\"where\":{{\"name\":\"{name}\"}}}}]}}";

            // Results still go through ExecuteQuery, so the loaded object is added to the cache;
            // no match gives null.
            return ExecuteQuery(query, loadIndexes).FirstOrDefault();
        }

        /// <summary>
        /// Same empty-guid check as Load by id, but here the type is part of the filter, so an id
        /// of another type gives null.
        /// </summary>
        public CatalogObject LoadType(Objects type, Guid id, bool loadIndexes = true)
        {
            if (id.Equals(Guid.Empty))
            {
                throw new ArgumentException("guid");
            }

            var query = $"{{\"select\":[{{\"data\":\"*\",\"type\":\"{type}\",\"where\":{{\"id\":[\"{id}\"]}}}}]}}";
            return ExecuteQuery(query, loadIndexes).FirstOrDefault();
        }

        /// <summary>
        /// Uses the JSON library to produce a quoted, escaped string literal and strips the outer
        /// quotes, so a"b becomes a\"b ready to sit inside the query templates. Null and empty
        /// values are returned unchanged; a null then interpolates as an empty name.
        /// </summary>
        private static string EscapeJsonValue(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return value;
            }

            var quoted = JsonConvert.ToString(value);
            return quoted.Substring(1, quoted.Length - 2);
        }

        /// <summary>
        /// Sends only when there is at least one action; properties holding null are left out of
        /// the JSON. For Catalog3WebCloud the serialized changeset is reshaped before sending.
        /// </summary>
        private void CommitChangeSet(IChangeSet changeSet)
        {
            if (changeSet != null && changeSet.Actions?.Count > 0)
            {
                var jsonChangeSet = JsonConvert.SerializeObject(changeSet, new JsonSerializerSettings() { NullValueHandling = NullValueHandling.Ignore });

                if (_catalogQLSettingsManager.CatalogUsageType == CatalogType.Catalog3WebCloud)
                {
                    jsonChangeSet = Catalog3AdapterHelper.AdaptToCatalog3ChangeSet(jsonChangeSet);
                }

                // Goes through the public ExecuteChangeSet, so PreChangeset handlers and their
                // transaction apply to commits too.
                ExecuteChangeSet(jsonChangeSet);
                // Reached only if the send did not throw, so the cache reflects changes the
                // backend accepted.
                UpdateCatalogCache(changeSet);
            }

            // Actions are cleared even when nothing was sent, but not when sending threw, because
            // the exception leaves the method first.
            if (changeSet != null)
            {
                changeSet.ClearActions();
            }
        }

        /// <summary>
        /// A missing, blank or unparseable value means caching stays on. bool.TryParse ignores
        /// case, so "TRUE" disables the cache while "1" or "yes" leave it enabled.
        /// </summary>
        private bool GetCacheDisabledFromSettings()
        {
            var setting = _settingsReader.GetSetting(IsCacheDisabled);
            if (string.IsNullOrWhiteSpace(setting))
            {
                return false;
            }

            bool isCacheDisabled;
            if (!bool.TryParse(setting, out isCacheDisabled))
            {
                return false;
            }

            return isCacheDisabled;
        }

        /// <summary>
        /// Fetched on every call with the current usage type, so callers never hold a proxy across
        /// operations.
        /// </summary>
        private ICatalogQLProxy GetProxy()
        {
            var proxy = _proxyFactoryWrapper.GetCatalogQLProxy(_catalogQLSettingsManager.CatalogUsageType);
            return proxy;
        }

        /// <summary>
        /// Only name (ordinal), parent id, DeployOnParent and content (current-culture comparison)
        /// are compared; other properties such as Type or ModifiedByUser are ignored, so a change
        /// limited to them is not sent when a cached copy exists.
        /// </summary>
        private bool AreEqual(CatalogObject objA, CatalogObject objB)
        {
            if (string.CompareOrdinal(objA.Name, objB.Name) != 0)
            {
                return false;
            }

            if (objA.ParentId != objB.ParentId)
            {
                return false;
            }

            if (objA.DeployOnParent !=  objB.DeployOnParent)
            {
                return false;
            }

            if (string.Compare(objA.Content, objB.Content, StringComparison.CurrentCulture) != 0)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// With a changeSet the merge action is only appended and goes out on a later commit; with
        /// null a temporary changeset is created, given this one action and committed immediately.
        /// </summary>
        private void CreateMergeAction(CatalogObject catalogObject, IChangeSet changeSet)
        {
            var commitChangeSet = true;

            if (changeSet == null)
            {
                changeSet = new ChangeSet();
                commitChangeSet = false;
            }

            changeSet.AddAction(ChangesetConverter.CreateMergeAction(catalogObject));

            if (!commitChangeSet)
            {
                try
                {
                    CommitChangeSet(changeSet);
                }
                catch (Exception e)
                {
                    throw e;
                }
                finally
                {
                    changeSet = null;
                }
            }
        }

        /// <summary>
        /// With a null changeSet a temporary one is created and committed immediately, as with
        /// merges.
        /// </summary>
        private void CreateDeleteAction(Guid id, IChangeSet changeSet, bool hasOverride = false)
        {
            var commitChangeSet = true;
            if (changeSet == null)
            {
                changeSet = new ChangeSet();
                commitChangeSet = false;
            }

            // Consecutive deletes are folded into the last action. If the last action is a delete
            // with Id A, deleting B sets its Ids to [A, B]; a delete with Ids [A, B] becomes [A,
            // B, C]. A merge in between starts a new delete action.
            if (changeSet.Actions.Count > 0 && string.CompareOrdinal(changeSet.Actions.Last().Action, "delete") == 0)
            {
                var da = changeSet.Actions.Last();
                var ids = new string[0];
                if (da.Ids != null)
                {
                    ids = da.Ids;
                }
                else if (da.Id != null)
                {
                    ids = new[] { da.Id };
                }

                // Array.Resize allocates a new, longer array, copies the old ids and reassigns the
                // local, which is then stored back into the action.
                Array.Resize(ref ids, ids.Length + 1);
                ids[ids.Length - 1] = id.ToString();

                da.Ids = ids;
            }
            else
            {
                // Only the first delete of a run picks the action format by usage type; appended
                // ids reuse the format of the action they join.
                if (_catalogQLSettingsManager.CatalogUsageType == CatalogType.Catalog3WebCloud)
                {
                    changeSet.AddAction(ChangesetConverter.CreateDeleteActionForWeb(id, hasOverride));
                }
                else
                {
                    changeSet.AddAction(ChangesetConverter.CreateDeleteAction(id, hasOverride));
                }
            }

            if (!commitChangeSet)
            {
                try
                {
                    CommitChangeSet(changeSet);
                }
                catch (Exception e)
                {
                    throw e;
                }
                finally
                {
                    changeSet = null;
                }
            }
        }

        /// <summary>
        /// The profiler event starts before validation, so a blank query is still recorded, as a
        /// failed event. The recorded size is the result's character count.
        /// </summary>
        private string ExecuteJsonQuery(string jsonQuery)
        {
            var profileEvent = _catalogProfiler.StartEvent(jsonQuery);

            try
            {
                if (string.IsNullOrWhiteSpace(jsonQuery))
                {
                    throw new ArgumentNullException("jsonQuery");
                }

                var result = GetProxy().QueryJsonContent(jsonQuery);
                _catalogProfiler.EndEvent(profileEvent, result?.Length ?? 0, true);
                return result;
            }
            catch
            {
                _catalogProfiler.EndEvent(profileEvent, 0, false);
                throw;
            }
            finally
            {
                OnCatalogQueryExecuted(profileEvent);
            }
        }

        /// <summary>
        /// Both branches end in a CatalogObject list that is then cached and returned; a blank
        /// query throws ArgumentNullException and is recorded as failed.
        /// </summary>
        private List<CatalogObject> ExecuteQuery(string jsonQuery, bool loadIndexes = true)
        {
            var profileEvent = _catalogProfiler.StartEvent(jsonQuery);

            try
            {
                if (string.IsNullOrWhiteSpace(jsonQuery))
                {
                    throw new ArgumentNullException("jsonQuery");
                }

                var result = new List<CatalogObject>();
                var sizeInBytes = "";
                if (_catalogQLSettingsManager.CatalogUsageType == CatalogType.Catalog3WebCloud)
                {
                    // For Catalog3WebCloud the proxy result is cast to a list of objects and
                    // converted; sizeInBytes stays empty on this path, so the profiler records
                    // size 0.
                    var catalogResult = (List<object>)GetProxy().QueryAsObject(jsonQuery, loadIndexes);
                    result = Catalog3AdapterHelper.AdaptToCatalog3Response(catalogResult);
                }
                else
                {
                    // Otherwise the raw JSON is kept so its length can be recorded, and an empty
                    // or null response gives an empty list.
                    var json = GetProxy().Query(jsonQuery, loadIndexes);

                    sizeInBytes = json;

                    if (!string.IsNullOrEmpty(json))
                    {
                        List<CatalogObject> queryResult = _queryDeserializer.Deserialize(json);
                        if (queryResult != null && queryResult.Count > 0)
                        {
                            result.AddRange(queryResult);
                        }
                    }
                }

                if (result != null && result.Count > 0)
                {
                    // Adding walks children and references too, so one query can fill the cache
                    // with a whole subtree.
                    AddToCache(result);
                }

                _catalogProfiler.EndEvent(profileEvent, sizeInBytes?.Length ?? 0, true);

                return result;
            }
            catch
            {
                _catalogProfiler.EndEvent(profileEvent, 0, false);
                throw;
            }
            finally
            {
                OnCatalogQueryExecuted(profileEvent);
            }
        }

        private List<CatalogObject> ExecuteQueryJsonContent(string jsonQuery)
        {
            var profileEvent = _catalogProfiler.StartEvent(jsonQuery);

            try
            {
                if (string.IsNullOrWhiteSpace(jsonQuery))
                {
                    throw new ArgumentNullException("jsonQuery");
                }

                // Unlike ExecuteQuery, there is no Catalog3WebCloud branch; the proxy's
                // JSON-content call is always used and its result deserialized.
                var result = new List<CatalogObject>();
                var json = GetProxy().QueryJsonContent(jsonQuery);
                if (!string.IsNullOrEmpty(json))
                {
                    List<CatalogObject> queryResult = _queryDeserializer.Deserialize(json);
                    if (queryResult != null && queryResult.Count > 0)
                    {
                        // Only a non-empty deserialized list is cached and copied into the result.
                        AddToCache(queryResult);
                        result.AddRange(queryResult);
                    }
                }

                // json may be null here, in which case the profiler records size 0.
                _catalogProfiler.EndEvent(profileEvent, json?.Length ?? 0, true);

                return result;
            }
            catch
            {
                _catalogProfiler.EndEvent(profileEvent, 0, false);
                throw;
            }
            finally
            {
                OnCatalogQueryExecuted(profileEvent);
            }
        }

        /// <summary>
        /// Returns early when caching is disabled. Only objects with non-blank content are stored,
        /// but the walk still descends into the children and references of objects that were
        /// skipped.
        /// </summary>
        private void AddToCache(List<CatalogObject> objects)
        {
            if (_isCacheDisabled)
            {
                return;
            }

            foreach (var item in objects)
            {
                if (!string.IsNullOrWhiteSpace(item.Content))
                {
                    _cache.Add(item);
                }

                AddToCache(item.Children);
                AddToCache(item.CatalogReferences);
            }
        }

        /// <summary>
        /// Applies the committed actions to the cache: merge, insert and update store the action's
        /// object reference, delete removes each listed id that is present.
        /// </summary>
        private void UpdateCatalogCache(IChangeSet changeSet)
        {
            if (_isCacheDisabled)
            {
                return;
            }

            foreach (var action in changeSet.Actions)
            {
                if (string.Compare(action.Action, "merge") == 0 ||
                        string.Compare(action.Action, "insert") == 0 ||
                        string.Compare(action.Action, "update") == 0)
                {
                    _cache.Add(action.CatalogObjectRef);
                }
                else if (string.Compare(action.Action, "delete") == 0)
                {
                    // A coalesced delete carries its ids in Ids, which takes precedence over the
                    // single Id.
                    if (action.Ids != null)
                    {
                        foreach (var id in action.Ids)
                        {
                            Guid id2Find = Guid.Parse(id);
                            if (_cache.Exists(id2Find))
                            {
                                _cache.Remove(id2Find);
                            }
                        }
                    }
                    else
                    {
                        Guid id2Find = Guid.Parse(action.Id);
                        if (_cache.Exists(id2Find))
                        {
                            _cache.Remove(id2Find);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Null objects are rejected. A blank ModifiedByUser is filled with the current OS user
        /// name on the caller's own object.
        /// </summary>
        private void SaveOrUpdateObject(CatalogObject obj, IChangeSet changeSet, bool noUseCache = false)
        {
            if (obj == null)
            {
                throw new ArgumentNullException("obj");
            }

            if (string.IsNullOrEmpty(obj.ModifiedByUser) || string.IsNullOrWhiteSpace(obj.ModifiedByUser))
            {
                obj.ModifiedByUser = Environment.UserName;
            }

            // When the object is cached and equal to the cached copy by AreEqual, nothing is
            // validated or queued; noUseCache skips this check so an action is always created.
            if (!noUseCache && _cache.Exists(obj.Id))
            {
                CatalogObject objInCache = _cache.Get(obj.Id);
                if (!AreEqual(objInCache, obj))
                {
                    CreateChangesetAction(obj, changeSet);
                }
            }
            else
            {
                CreateChangesetAction(obj, changeSet);
            }

        }

        /// <summary>
        /// Validation runs before anything is queued; on failure the validator's message is thrown
        /// as InvalidContentDefinitionException and the changeset is left unchanged.
        /// </summary>
        private void CreateChangesetAction(CatalogObject catalogObject, IChangeSet changeSet)
        {
            string message;
            if (_validatorService.IsValid(catalogObject.Content, catalogObject.Type, out message))
            {
                CreateMergeAction(catalogObject, changeSet);
            }
            else
            {
                throw new InvalidContentDefinitionException(message);
            }
        }

        /// <summary>
        /// A transaction is begun, committed or rolled back here only when none is already open, so
        /// a caller's outer transaction stays in control.
        /// </summary>
        private bool ExecuteChangeSetWithPrechangeSetEvent(string jsonChangeSet, bool validateXpaths)
        {
            var executeResult = false;
            var alreadyInTransaction = _connectionProvider.IsInTransaction();
            if (!alreadyInTransaction)
            {
                _connectionProvider.BeginTransaction();
            }
            try
            {
                var changeSet = JsonConvert.DeserializeObject<ChangeSet>(jsonChangeSet);
                // Handlers run inside the transaction and before the proxy send; an exception from
                // a handler rolls back and the changeset is never sent.
                PreChangeset(this, new CatalogEventArgs(changeSet, _connectionProvider.GetConnectionString(), _connectionProvider.IsOracleDb()));
                executeResult = GetProxy().ExecuteChangeSet(jsonChangeSet, false, validateXpaths);
                if (!alreadyInTransaction)
                {
                    _connectionProvider.Commit();
                }
            }
            catch (Exception)
            {
                if (!alreadyInTransaction)
                {
                    _connectionProvider.RollBack();
                }
                executeResult = false;
                throw;
            }
            return executeResult;
        }

        /// <summary>
        /// Looks up the changeset by the current managed thread id; null when none is registered.
        /// </summary>
        internal IChangeSet GetCurrentChangeset()
        {
            int threadId = Thread.CurrentThread.ManagedThreadId;
            IChangeSet value = null;
            if (currentChangesets.TryGetValue(threadId, out value))
            {
                return value;
            }

            return null;
        }

        /// <summary>
        /// Replaces an existing entry for the thread; BeginChangeSet has already thrown if one
        /// existed, so on that path this adds a new entry.
        /// </summary>
        private void AddChangesetToCache(IChangeSet changeset)
        {
            int threadId = Thread.CurrentThread.ManagedThreadId;

            if (!currentChangesets.ContainsKey(threadId))
            {
                currentChangesets.TryAdd(threadId, changeset);
            }
            else
            {
                currentChangesets[threadId] = changeset;
            }
        }

        /// <summary>
        /// Removes and returns the calling thread's changeset, or null when none was registered.
        /// </summary>
        private IChangeSet RemoveChangesetFromCache()
        {
            IChangeSet value = null;
            int threadId = Thread.CurrentThread.ManagedThreadId;
            currentChangesets.TryRemove(threadId, out value);
            return value;
        }
    }
}
