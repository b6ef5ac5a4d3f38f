/*
 * Keeps one local catalog store per root in step with the catalog server and sends local changes
 * to it. Reads sync the object tree first, download any content they need, then answer from the
 * store or forward the request to the server proxy. Writes pass through FilterChanges,
 * ProcessObjects and UpdateLocalStore, and are then sent at once by ExecuteChangesetSync or queued
 * by ExecuteChangesetAsync for the autosave timer, which merges queued sets per root. Locking a
 * root's store serializes work on that root, while the static _runningChangeset flag, set under
 * the _pendingQueue lock, marks a send in progress; synchronous paths flush the queues first
 * through CleanChangesetQueue. A definition hash kept in the root's content triggers reindexing.
 */
using Prirenor.Cloud.Catalog.Client.Cache;
using Prirenor.Cloud.Catalog.Client.Interfaces;
using Prirenor.Cloud.Catalog.Client.Persistence;
using Prirenor.Cloud.Catalog.Client.Proxy;
using Prirenor.Cloud.Catalog.Client.Processor;
using Prirenor.Cloud.Catalog.Client.Processor.XPath;
using Prirenor.Cloud.Catalog.Common;
using Prirenor.Cloud.Catalog.Common.Cloning;
using Prirenor.Cloud.Catalog.Common.Deployment;
using Prirenor.Cloud.Catalog.Common.Exceptions;
using Prirenor.Cloud.Catalog.Common.Exceptions.Client;
using Prirenor.Cloud.Catalog.Common.Hasher;
using Prirenor.Cloud.Catalog.Common.Interfaces;
using Prirenor.Cloud.Catalog.Common.ObjectDefinition;
using Prirenor.Cloud.Catalog.Common.Processor;
using Prirenor.Cloud.Catalog.Common.Processor.XPath;
using Prirenor.Cloud.Catalog.Common.Request;
using Prirenor.Cloud.Catalog.Common.Response;
using Prirenor.Cloud.Catalog.Common.Serialization;
using Prirenor.Cloud.Catalog.Common.SystemMetadata;
using Prirenor.Cloud.Catalog.Common.Util;
using ServiceStack.Text;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Timer = System.Timers.Timer;

namespace Prirenor.Cloud.Catalog.Client.Provider
{
    public class CatalogClientLocalProvider : ICatalogClientProvider, IDisposable
    {
        /// <summary>
        /// Change sets from ExecuteChangesetAsync wait here, one entry per call, until
        /// PrepareBatchChangeset merges the ones for a root. The lock on this queue also brackets
        /// the wait for and setting of _runningChangeset in the timer, ExecuteChangesetSync,
        /// MarkMetadata and the workspace hash and index helpers.
        /// </summary>
        private readonly Queue<ClientChangeset> _pendingQueue = new Queue<ClientChangeset>();
        /// <summary>
        /// Holds merged sets that are ready to send. The timer adds one only when this queue is
        /// empty and removes it only once it can lock that root's store, so in the timer path it
        /// holds at most one set. CleanChangesetQueue drains it before any synchronous send.
        /// </summary>
        private readonly Queue<ClientChangeset> _readyToSendQueue = new Queue<ClientChangeset>();
        /// <summary>
        /// Hands out the store for each root through GetStore. The store instance returned is also
        /// the object that methods lock to serialize work on that root.
        /// </summary>
        private readonly ICatalogLocalStoreManager _storeManager;
        private ICatalogServiceProxy _proxy;
        /// <summary>
        /// Built in Constructor from the definition manager; DeserializeChanges uses it to turn
        /// change set entries into CatalogObject instances.
        /// </summary>
        private CatalogObjectBuilder _objectBuilder;
        private ObjectDefinitionManager _definitionManager;
        /// <summary>
        /// The tag, index and XPath processors run in ProcessObjects for every write, and tags and
        /// indexes are also recomputed during reindexing.
        /// </summary>
        private ITagProcessor _tagProcessor;
        private IIndexProcessor _indexProcessor;
        private IXPathProcessor _xpathProcessor;
        /// <summary>
        /// Per-root object cache. FilterChanges uses it to detect changes and
        /// SetDefaultOrPreviousData reads deployment state from it; failed writes remove their
        /// objects from it again.
        /// </summary>
        private ICatalogClientCache _clientCache;
        /// <summary>
        /// Supplies thresholds, handlers and flags, and its InstancePerRootCreated event is wired
        /// to ValidateIndexesAndTags.
        /// </summary>
        private CatalogClientConfiguration _configuration;
        private readonly Lazy<ICloneObjects> _cloneObjects;
        /// <summary>
        /// When true, the server calls for the tree, content, change sets, marks, definition
        /// uploads and indexes are skipped. Change sets then succeed locally without their pending
        /// marks being cleared here, and a tree sync returns the store's last changeset id with no
        /// objects.
        /// </summary>
        public bool IsWorkingOffLine { get; set; }
        private Timer _autoSaveTimer;
        /// <summary>
        /// Static, so a send in progress in any provider instance in the process holds back sends
        /// in all instances. ExecuteChangesetServer, MarkMetadataServer and
        /// SynchronizeIndexesServer reset it in finally.
        /// </summary>
        private static bool _runningChangeset;
        /// <summary>
        /// Static flag that is set when a set is queued and cleared by the timer once both queues
        /// are empty, or by CleanChangesetQueue. WaitForAsyncChangesets polls it.
        /// </summary>
        private static bool _asyncChangesetOnQueue;
        /// <summary>
        /// Time of the last server call made by the send, mark, index and definition helpers.
        /// PrepareBatchChangeset flushes once ChangesetMaxPendingTime milliseconds have passed
        /// since it. Starting at MinValue makes the first check flush at once.
        /// </summary>
        private DateTime _lastServerTime = DateTime.MinValue;
        /// <summary>
        /// Time of the last enqueue in ExecuteChangesetAsync. A batch keeps waiting while fewer
        /// than ChangesetTimeThreshold milliseconds have passed since it.
        /// </summary>
        private DateTime _lastInsertion = DateTime.MinValue;
        /// <summary>
        /// Static, so a reuse window opened by any instance counts for all instances. A reuse also
        /// requires _lastSynchronizeRoot to match the requested root.
        /// </summary>
        private static bool _isSyncing = false;
        /// <summary>
        /// How long, in milliseconds, a tree sync response stays reusable for non-forced calls. The
        /// background task in SynchronizeTree clears _isSyncing after this delay.
        /// </summary>
        private int _lastSyncIsValidFor_InMiliSeconds = 5000; //5 seconds
        /// <summary>
        /// Response of the last tree fetch, returned unchanged when SynchronizeTree reuses it. Its
        /// Objects are the ones that fetch downloaded, so a reuse hands the same objects back
        /// again.
        /// </summary>
        private SynchronizeTreeResponse _lastSynchronizeResponse;
        private Guid _lastSynchronizeRoot;
        /// <summary>
        /// Receives the progress of each server send from ExecuteChangesetServer as a state, a
        /// short message and an optional exception.
        /// </summary>
        private Action<ExecuteChangesetStateType, string, Exception> _raiseExecuteChangesetStateChanged;
        /// <summary>
        /// ResolveContent builds this lazily from the store's system metadata, and
        /// InitializeDatabaseFunctionality rebuilds it from the initial objects. Once set, it is
        /// reused for every root.
        /// </summary>
        private SystemObjects _systemObjects;
        
        /// <summary>
        /// Builds the full collaborator graph from the configuration. All processors share one
        /// ObjectDefinitionManager, so they read the same object definition and data version.
        /// </summary>
        public CatalogClientLocalProvider(CatalogClientConfiguration configuration,
            Action<ExecuteChangesetStateType, string, Exception> raiseExecuteChangesetStateChanged)
        {
            var objecDefinitionManager = new ObjectDefinitionManager(configuration.ObjectDefinition, configuration.ObjectDefinitionDataVersion);
            _definitionManager = objecDefinitionManager;
            _configuration = configuration;
            var server = CatalogServerFactory.BuildCatalogServer(_configuration, objecDefinitionManager);
            _proxy = new CatalogServiceProxy(server, objecDefinitionManager);
            _tagProcessor = new TagProcessor(objecDefinitionManager);
            // The store manager is created before the cache and the index processor because both
            // receive it, and the cache in turn is passed to the XPath processor's context
            // validator.
            _storeManager = new CatalogLocalStoreManager(objecDefinitionManager, configuration);
            _clientCache = new CatalogClientCache(_configuration, _storeManager);
            _indexProcessor = new IndexProcessorNoCache(objecDefinitionManager, _storeManager);
            _xpathProcessor = new XPathProcessor(objecDefinitionManager, new ContextValidator(_clientCache));
            
            // CloneObjects is built only when CloneObjects is first called.
            _cloneObjects = new Lazy<ICloneObjects>(() =>
            {
                return new CloneObjects();
            });
            
            // When the configuration raises InstancePerRootCreated, ValidateIndexesAndTags runs
            // for that root. ForceCompleteReindexation detaches this handler while it runs.
            _configuration.InstancePerRootCreated += ValidateIndexesAndTags;
            _raiseExecuteChangesetStateChanged = raiseExecuteChangesetStateChanged;
            Constructor(objecDefinitionManager);
        }

        /// <summary>
        /// Takes every collaborator ready-made instead of building it, and does not subscribe
        /// ValidateIndexesAndTags to InstancePerRootCreated.
        /// </summary>
        internal CatalogClientLocalProvider(CatalogClientConfiguration configuration,
            ObjectDefinitionManager objectDefinitionManager,
            ICatalogServiceProxy catalogServiceProxy,
            ITagProcessor tagProcessor,
            IIndexProcessor indexProcessor,
            IXPathProcessor xpathProcessor,
            ICatalogLocalStoreManager storeManager,
            ICatalogClientCache clientCache)
        {
            _definitionManager = objectDefinitionManager;
            _configuration = configuration;
            _proxy = catalogServiceProxy;
            _tagProcessor = tagProcessor;
            _storeManager = storeManager;
            _clientCache = clientCache;
            _indexProcessor = indexProcessor;
            _xpathProcessor = xpathProcessor;
            //No sleep for unit tests since it does not have a logic thread
            _lastSyncIsValidFor_InMiliSeconds = 0;
            Constructor(objectDefinitionManager);
        }

        /// <summary>
        /// Finishes construction for both constructors. It reads _configuration, so the fields must
        /// be assigned first. The autosave timer starts here, so ticks can arrive soon after
        /// construction.
        /// </summary>
        internal void Constructor(ObjectDefinitionManager objectDefinitionManager)
        {
            _objectBuilder = CatalogObjectBuilder.ForClient(objectDefinitionManager);
            // System.Timers.Timer takes its interval in milliseconds and raises Elapsed on a
            // thread-pool thread, so autosavetimer_Elapsed runs concurrently with callers.
            _autoSaveTimer = new Timer(_configuration.AutoSaveTimerInterval);
            _autoSaveTimer.Elapsed += autosavetimer_Elapsed;
            _autoSaveTimer.Enabled = true;
            // JsConfig settings are process-wide static ServiceStack configuration, so these
            // serializers apply to every ServiceStack serialization in the process, not only to
            // this provider. Guid.ToString() yields the hyphenated 36-character form.
            JsConfig<Guid>.SerializeFn = guid => guid.ToString();
            JsConfig<Guid?>.SerializeFn = guid => guid?.ToString();
            JsConfig<JsonObject>.RawSerializeFn = jObj => jObj.FixSerialization();
        }

        /// <summary>
        /// Sends everything the store marks as pending for the root as one change set. Unlike
        /// ExecuteChangesetSync it neither pauses the timer nor waits for _runningChangeset, and
        /// holds only the store lock. When there are no pending objects, nothing is sent.
        /// </summary>
        public void SendPendingObjects(Guid root)
        {
            List<CatalogObject> changes = null;
            ICatalogStore store = GetStore(root);
            lock (store)
            {
                try
                {
                    store.BeginSession();
                    // The id sent is the root's last changeset id in the store at this point. A
                    // CONFLICT reply is handed to RaiseChangesetConflicts.
                    var changeset = store.GetLastChangesetForRoot();
                    changes = store.GetPendingCatalogObjects();
                    if (changes.Count > 0)
                    {
                        // Processing refreshes the cache, tags, XPaths and indexes of the pending
                        // objects before they are sent.
                        ProcessObjects(root, changes, isSystemMetadata: false, validateXpaths: true);
                        ExecuteChangesetServer(root, changeset, changes, store);
                    }
                }
                catch (CatalogClientException ex)
                {
                    // ProcessObjects put the pending objects into the cache, so a failure takes
                    // them back out. The store session is ended in finally without a rollback.
                    if (changes != null)
                    {
                        _clientCache.RemoveObjectsInCache(root, changes);
                    }
                    throw ex;
                }
                catch (Exception ex)
                {
                    if (changes != null)
                    {
                        _clientCache.RemoveObjectsInCache(root, changes);
                    }
                    throw new CatalogClientException(string.Format("An unknown error has been thrown in the Catalog 3 Client, please check the inner exception. Parameter: Root {0}.", root), ex);
                }
                finally
                {
                    store.EndSession();
                }
            }
        }

        /// <summary>
        /// Rebuilds indexes and tags for the root against its full current definition and reports
        /// the result per root instead of throwing. The result is "EMPTY" when the root object is
        /// not in the store, "OK" on success, or "ERROR: " plus the message. The timer and the
        /// InstancePerRootCreated handler are off while it runs and are restored after the lock is
        /// released, including after an error.
        /// </summary>
        public Dictionary<Guid, string> ForceCompleteReindexation(Guid root)
        {
            _autoSaveTimer.Stop();
            _configuration.InstancePerRootCreated -= ValidateIndexesAndTags;
            Dictionary<Guid, string> workspaceResult = new Dictionary<Guid, string>();
            ICatalogStore store = GetStore(root);
            lock (store)
            {
                try
                {
                    // A forced tree sync runs first, then a download of the root's own content, so
                    // the root object read next has current content and a current changeset id.
                    SynchronizeTree(root, true);
                    int changesetId = store.GetLastChangesetForRoot();
                    SynchronizeContent(root, changesetId, new List<Guid> { root });
                    CatalogObject rootObject = store.GetCatalogObject(root);
                    if (rootObject == null)
                    {
                        workspaceResult.Add(root, "EMPTY");
                    }
                    else
                    {
                        rootObject.ChangeSetId = changesetId;
                        // The hash of the current JSON definition is written into the root's
                        // content and used as the key when the definition is uploaded.
                        string hash = Hasher.GetHash(_definitionManager.jsonDefinition);
                        // An empty JSON array stands in for the old definition, so
                        // GetDefinitionDifferences compares the current definition against none
                        // and the objects to rebuild come from those differences.
                        string oldDefinition = "[]";
                        var objectsToSynchronize = GetObjectsToSynchronizeIndexesAndTags(root, store, oldDefinition, false);
                        SynchronizeIndexesAndTags(root, rootObject, hash, store, objectsToSynchronize);

                        workspaceResult.Add(root, "OK");
                    }
                   
                }
                catch (Exception err)
                {                  
                    workspaceResult.Add(root, "ERROR: " + err.Message);
                }
            }
            _configuration.InstancePerRootCreated += ValidateIndexesAndTags;
            _autoSaveTimer.Start();
            return workspaceResult;
        }

        /// <summary>
        /// Compares the definition hash stored in the root's content with the hash of the current
        /// definition. With no stored hash, the current definition is uploaded and its hash is
        /// written to the root in a change set, with no reindexing. With a different hash, or with
        /// fullIndexing, the old definition is fetched by its hash and the affected objects are
        /// reindexed and retagged. With an equal hash, nothing happens beyond the sync.
        /// </summary>
        public void ValidateIndexesAndTags(Guid root, bool fullIndexing = false)
        {
            // With DisableReIndexation set, the method returns before the timer is stopped and no
            // sync happens at all.
            if (_configuration.DisableReIndexation)
            {
                return;
            }

            _autoSaveTimer.Stop();
            ICatalogStore store = GetStore(root);
            lock (store)
            {
                try
                {
                    // The store lock is held across the whole check, so queries and change sets
                    // for this root wait until reindexing ends.
                    SynchronizeTree(root, true);
                    int changesetId = store.GetLastChangesetForRoot();
                    SynchronizeContent(root, changesetId, new List<Guid> { root });
                    CatalogObject rootObject = store.GetCatalogObject(root);
                    if (rootObject == null)
                    {
                        return;
                    }
                    rootObject.ChangeSetId = changesetId;
                    // The root content is parsed as a JSON object and its "hash" member is read. A
                    // root with null content counts as never hashed.
                    string hash = rootObject.Content == null
                        ? null
                        : JsonSerializer.DeserializeFromString<JsonObject>(rootObject.Content)["hash"];
                    string newHash = Hasher.GetHash(_definitionManager.jsonDefinition);
                    if (hash == null)
                    {
                        UpdateWorkspaceHash(root, rootObject, newHash, store);
                    }
                    else if (hash != newHash || fullIndexing)
                    {
                        // Fetching the old definition needs the data version, so an unset version
                        // (DateTime.MinValue) stops here before any server call.
                        if (_definitionManager.jsonDefinitionDataVersion == DateTime.MinValue)
                        {
                            throw new CatalogClientException("The JsonDefinitionDataVersion property was not initialized, please specify a valid value");
                        }
                        string oldDefinition;
                        oldDefinition = GetObjectDefinitionServer(root, hash, _definitionManager.jsonDefinitionDataVersion);
                        // A null definition has already thrown in GetObjectDefinitionServer. An
                        // empty one ends the check quietly and leaves the old hash in place.
                        if (string.IsNullOrEmpty(oldDefinition))
                        {
                            return;
                        }
                        var objectsToSynchronize = GetObjectsToSynchronizeIndexesAndTags(root, store, oldDefinition, fullIndexing);
                        SynchronizeIndexesAndTags(root, rootObject, newHash, store, objectsToSynchronize);
                    }
                }
                catch (CatalogServerException)
                {
                    throw;
                }
                catch (CatalogClientHttpException)
                {
                    throw;
                }
                catch (CatalogClientException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    // Only exception types not caught above are wrapped, with the root id in the
                    // message; the known client and server types pass through unchanged.
                    throw new CatalogClientException(string.Format("An unknown error has been thrown in the Catalog 3 Client, please check the inner exception. Parameters: Root {0}.", root), ex);
                }
                finally
                {
                    // The timer restarts on every exit path, including the early returns inside
                    // the try.
                    _autoSaveTimer.Start();
                }
            }
        }

        /// <summary>
        /// Runs a CQL query on the local store after a tree sync that may reuse a recent response,
        /// downloads content for result objects that are not yet synchronized, and returns the
        /// objects nested by Utils.BuildHierarchicResult. The indexedBy list is filled by
        /// QueryDetectingIndexes and passed on to BuildHierarchicResult along with
        /// deserializeContent.
        /// </summary>
        public QueryResponse QueryAsObject(Guid root, string cql, bool deserializeContent = true)
        {
            ICatalogStore store = GetStore(root);
            lock (store)
            {
                try
                {
                    List<Guid> indexedBy;
                    QueryResponse queryResult;
                    Query(root, cql, store, out indexedBy, out queryResult);
                    queryResult.Objects = Utils.BuildHierarchicResult(queryResult.BaseObjects,
                        indexedBy, deserializeContent);
                    return queryResult;
                }
                catch (CatalogClientException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    throw new CatalogClientException(string.Format("An unknown error has been thrown in the Catalog 3 Client, please check the inner exception. Parameters: Root {0}.", root), ex);
                }
                finally
                {
                    // Query opened the session, and it is closed here even when the query fails.
                    store.EndSession();
                }
            }
        }

        /// <summary>
        /// Follows the same flow as QueryAsObject but returns the response serialized as JSON.
        /// </summary>
        public string QueryAsString(Guid root, string cql, bool deserializeContent = true)
        {

            ICatalogStore store = GetStore(root);
            lock (store)
            {
                try
                {
                    List<Guid> indexedBy;
                    QueryResponse queryResult;
                    Query(root, cql, store, out indexedBy, out queryResult);
                    queryResult.Objects = Utils.BuildHierarchicResult(queryResult.BaseObjects,
                    indexedBy, deserializeContent);
                    // BaseObjects is cleared so the JSON carries only the nested Objects list, not
                    // each object twice.
                    queryResult.BaseObjects = null;
                    return JsonSerializer.SerializeToString(queryResult);
                }
                catch (CatalogClientException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    throw new CatalogClientException(string.Format("An unknown error has been thrown in the Catalog 3 Client, please check the inner exception. Parameters: Root {0}.", root), ex);
                }
                finally
                {
                    store.EndSession();
                }
            }
        }

        /// <summary>
        /// Marks or unmarks a deployment metadata state on the listed objects, both locally and on
        /// the server. The list must include the root itself and metadataState must pass
        /// DeploymentServices validation; both checks run before any lock or timer change. The
        /// cache change is made first as a tentative change. MarkMetadataServer commits it on an OK
        /// reply, and it is rolled back together with the store session if anything throws.
        /// </summary>
        public void MarkMetadata(IList<Guid> guidObjects, Guid root, int metadataState, bool unMark = false)
        {
            if (!guidObjects.Contains(root))
            {
                throw new CatalogClientException("The guid list must contain the workspace object");
            }
            if (!DeploymentServices.CalculatePropertyValidMetadataState(metadataState))
            {
                throw new Exception(string.Format("The value {0} is not a valid Metadata state", metadataState));
            }

            _autoSaveTimer.Stop();
            ICatalogStore store = GetStore(root);
            lock (store)
            {
                try
                {
                    // A forced tree sync runs before the store session opens.
                    SynchronizeTree(root, true);
                    store.BeginSession();
                    if (!unMark)
                    {
                        // When marking, the production flag derived from metadataState is applied
                        // to every listed object, in the cache and in the store alike.
                        bool isInProduction = DeploymentServices.CalculatePropertyIsInProduction(metadataState);
                        _clientCache.UpdateDeploymentStateInCache(root, guidObjects, isInProduction, true);

                        store.MarkMetadataLocalObjects(guidObjects, isInProduction, usePreviousValue: true);
                    }
                    else
                    {
                        // When unmarking, the result depends on each object's current server
                        // state. Those states are fetched first, and
                        // CalculateIsInProductionForUnmarkedObjects splits the ids by the
                        // production flag that remains after metadataState's bits are removed.
                        var metadataStateServer = _proxy.GetMetadataState(root, guidObjects.ToList());
                        var groupObjects = CalculateIsInProductionForUnmarkedObjects(metadataStateServer.Objects, metadataState);

                        _clientCache.UpdateDeploymentStateInCache(root, groupObjects[false], false, false);
                        _clientCache.UpdateDeploymentStateInCache(root, groupObjects[true], true, false);

                        store.MarkMetadataLocalObjects(groupObjects[false], false, false);
                        store.MarkMetadataLocalObjects(groupObjects[true], true, false);
                    }
                    // Waits for any running send, takes the flag, and flushes queued async sets so
                    // they reach the server first, then sends the mark. MarkMetadataServer clears
                    // the flag in its finally.
                    lock (_pendingQueue)
                    {
                        while (_runningChangeset)
                        {
                            Thread.Sleep(100);
                        }
                        _runningChangeset = true;
                        CleanChangesetQueue(store);
                        // The mark is sent for the full original list even when unmarking, with
                        // the details flag derived from metadataState.
                        MarkMetadataServer(root, guidObjects.ToList(), store, metadataState, unMark, DeploymentServices.CalculatePropertyUpdateMetadateStateDetails(metadataState));
                    }
                    _runningChangeset = false;
                }
                catch (CatalogServerException)
                {
                   // Every failure reverses the tentative cache change and the store session
                   // before rethrowing. Unknown exceptions are wrapped in CatalogClientException.
                   _clientCache.RollbackDeploymentStateInCache(root, guidObjects);
                   store.RollbackSession();
                    throw;
                }
                catch (CatalogClientHttpException)
                {
                    _clientCache.RollbackDeploymentStateInCache(root, guidObjects);
                    store.RollbackSession();
                    throw;
                }
                catch (CatalogClientException)
                {
                    _clientCache.RollbackDeploymentStateInCache(root, guidObjects);
                    store.RollbackSession();
                    throw;
                }
                catch (Exception ex)
                {
                    _clientCache.RollbackDeploymentStateInCache(root, guidObjects);
                    store.RollbackSession();
                    throw new CatalogClientException(string.Format("An unknown error has been thrown in the Catalog 3 Client, please check the inner exception. Parameters: Root {0}.", root), ex);
                }
                finally
                {
                    store.EndSession();
                    _autoSaveTimer.Start();
                }
            }
        }

        /// <summary>
        /// Brings the root's tree up to date. With syncContent, it also downloads content for every
        /// object the store lists as unsynchronized. Without forceSync, a recent tree response for
        /// the same root may be reused.
        /// </summary>
        public void Synchronize(Guid root, bool syncContent = false, bool forceSync = false)
        {
            var store = GetStore(root);
            lock (store)
            {
                try
                {
                    var syncTreeResponse = SynchronizeTree(root, forceSync);
                    if (!syncContent)
                    {
                        return;
                    }
                    // Content is requested for the ids of the store's unsynchronized objects and
                    // stored with the changeset id that the tree sync reported.
                    var list = store.GetUnsynchronizedCatalogObjects();
                    SynchronizeContent(root, syncTreeResponse.ChangesetId, list);
                    if (syncTreeResponse.Objects != null && syncTreeResponse.Objects.Any())
                    {
                        // This handler receives the tree objects only after their content has been
                        // stored.
                        _configuration.OnSyncObjectsTreeHandler?.Invoke(syncTreeResponse.Objects);
                    }
                }
                catch (Exception)
                {
                    throw;
                }
            }
        }

        /// <summary>
        /// Drops objects that carry no change compared with the root's cache, so unchanged items
        /// are neither written nor sent. An object is kept when it is not cached, or was moved,
        /// deleted, renamed, or had its DeployOnParent changed. Otherwise it is kept only when the
        /// SHA-256 of its content differs from the cached hash. Example: a cached object named A
        /// under parent P, sent again with the same name, parent and content, is dropped.
        /// </summary>
        public List<CatalogObject> FilterChanges(Guid root, List<CatalogObject> objects)
        {
            try
            {
                var result = new List<CatalogObject>();
                var cache = (RootCache) _clientCache[root];

                foreach (var o in objects)
                {
                    var cachedO = cache.ContainsKey(o.Id) ? cache[o.Id] : null;
                    if (cachedO == null ||
                        cachedO.ParentId != o.ParentId ||
                        o.Deleted ||
                        o.Name != cachedO.Name ||
                        o.DeployOnParent != cachedO.DeployOnParent)
                    {
                        result.Add(o);
                        continue;
                    }
                    // Sets HashCode on the incoming object as a side effect. Null content gives a
                    // null hash, so two null contents count as equal.
                    o.HashCode = o.Content != null ? Utils.GetSHA256Code(o.Content) : null;
                    if (cachedO == null || cachedO.HashCode != o.HashCode)
                    {
                        result.Add(o);
                    }
                }
                return result;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Loads the initial object set for a root from a JSON change set document;
        /// DeserializeChanges describes its shape.
        /// </summary>
        public void InitializeDatabase(Guid root, string json)
        {
            InitializeDatabaseFunctionality(root, json);
        }

        /// <summary>
        /// Works like the JSON overload but takes the objects directly; the empty string goes
        /// unused because the object list is not null.
        /// </summary>
        public void InitializeDatabase(Guid root, List<CatalogObject> objects)
        {
            InitializeDatabaseFunctionality(root, string.Empty, objects);
        }


        /// <summary>
        /// Deletes the root's local database while holding its store lock, so no other operation on
        /// that root runs in the meantime.
        /// </summary>
        public void CleanLocalStorage(Guid root)
        {
            var store = GetStore(root);
            lock (store)
            {
                try
                {
                    store.RemoveLocalDataBase();
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }
        }

        /// <summary>
        /// Returns the server's GetSourceObjectReferences result for the given objects, expanded to
        /// the ids that store.GetChildren returns. Queued async sets are awaited first, then the
        /// tree is synced so the local child list is current.
        /// </summary>
        public List<CatalogObject> GetSourceObjectReferences(IList<Guid> guidObjects, Guid root)
        {
            // WaitForAsyncChangesets polls without a lock and without a timeout until the timer or
            // CleanChangesetQueue reports the async queues empty.
            WaitForAsyncChangesets();
            var store = GetStore(root);
            lock (store)
            {
                Synchronize(root);
                var children = store.GetChildren(guidObjects);
                // Only the ids go to the server, serialized as a JSON array of Guid strings by the
                // serializer configured in Constructor.
                string objectsToSearch = JsonSerializer.SerializeToString(children.Select(x => x.Id));
                var serverResult =  _proxy.GetSourceObjectReferences(objectsToSearch, root);

                return serverResult.Objects;
            }
        }

        /// <summary>
        /// Follows the same flow as GetSourceObjectReferences, but against the server's target
        /// reference query.
        /// </summary>
        public List<CatalogObject> GetTargetObjectReferences(IList<Guid> guidObjects, Guid root)
        {
            WaitForAsyncChangesets();
            var store = GetStore(root);
            lock (store)
            {
                Synchronize(root);
                var children = store.GetChildren(new List<Guid>(guidObjects));
                string objectsToSearch = JsonSerializer.SerializeToString(children.Select(x => x.Id));
                var serverResult = _proxy.GetTargetObjectReferences(objectsToSearch, root);

                return serverResult.Objects;
            }
        }

        /// <summary>
        /// Builds a map from each given id to the ids of its children, and the server validates the
        /// whole map in one call; the reply maps ids to booleans. A duplicate id in the list makes
        /// Dictionary.Add throw ArgumentException before any server call.
        /// </summary>
        public Dictionary<Guid, bool> ValidateReferences(IList<Guid> guidObjects, Guid root)
        {
            WaitForAsyncChangesets();
            var store = GetStore(root);
            lock (store)
            {
                Synchronize(root);
                var references = new Dictionary<Guid, List<Guid>>();
                foreach (var guid in guidObjects)
                {
                    var children = store.GetChildren(new List<Guid> { guid });
                    references.Add(guid, children.Select(x => x.Id).ToList());
                }

                string objectsToSearch = JsonSerializer.SerializeToString(references);

                var serverResult = _proxy.ValidateReferences(objectsToSearch, root);
                return serverResult.ReferencesDictionary;
            }
        }

        /// <summary>
        /// Expands the object to its children and asks the server once whether that whole set can
        /// be deleted.
        /// </summary>
        public bool CanBeDeleted(Guid guidObject, Guid root)
        {
            WaitForAsyncChangesets();
            var store = GetStore(root);
            lock (store)
            {
                Synchronize(root);

                var children = store.GetChildren(new List<Guid> { guidObject });
                string objectsToSearch = JsonSerializer.SerializeToString(children.Select(i => i.Id).ToList());

                var serverResult = _proxy.CanBeDeleted(objectsToSearch, root);
                return serverResult.CanBeDeleted;
            }
        }

        /// <summary>
        /// Returns, as JSON, the source references of the object and its children, expanded with
        /// their parents from the local store and with tag dependencies attached. Objects without
        /// tags get Tags set to null rather than to an empty list.
        /// </summary>
        public string GetCompleteDependencyTree(Guid guidObject, Guid root)
        {
            WaitForAsyncChangesets();

            var store = GetStore(root);
            lock (store)
            {
                Synchronize(root);
                var children = store.GetChildren(new List<Guid> { guidObject });
                string objectsToSearch = JsonSerializer.SerializeToString(children.Select(x => x.Id));
                var serverResult = _proxy.GetSourceObjectReferences(objectsToSearch, root);

                // The parents come from the local store, which is current because Synchronize ran
                // above within the same lock.
                var dependecyTree = store.GetParents(serverResult.Objects.Select(r => r.Id).ToList());

                var tags = store.LoadTagDependencies(dependecyTree);
                // Tags are loaded once for the whole tree and then matched to each object by
                // ObjectId, with a linear scan per object.
                foreach (var objectResult in dependecyTree)
                {
                    var objectTags = tags.Where(t => t.ObjectId == objectResult.Id).ToList();
                    objectResult.Tags = objectTags.Any() ? objectTags : null;
                }

                return JsonSerializer.SerializeToString(dependecyTree);
            }
        }

        /// <summary>
        /// This getter and the two below sync the tree, possibly reusing the cached response, and
        /// then answer from the local store alone; no content is downloaded.
        /// </summary>
        public List<CatalogObject> GetParentsList(IList<Guid> objectIdList, Guid root)
        {
            var store = GetStore(root);
            lock (store)
            {
                SynchronizeTree(root);
                return store.GetParents(objectIdList);
            }
        }

        public List<CatalogObject> GetChildrenList(IList<Guid> objectIdList, Guid root)
        {
            var store = GetStore(root);
            lock (store)
            {
                SynchronizeTree(root);
                return store.GetChildren(objectIdList);
            }
        }

        public List<CatalogObject> GetDeployOnParentDependenciesList(IList<Guid> objectIdList, Guid root)
        {
            var store = GetStore(root);
            lock (store)
            {
                SynchronizeTree(root);
                return store.GetDeployOnParentDependencies(objectIdList);
            }
        }

        /// <summary>
        /// Returns objects with their content: all metadata when changesetId is 0, and otherwise
        /// the store's list for that changeset id. Each branch reads the store twice, once to learn
        /// which ids need content and again after the download so the returned objects carry it.
        /// </summary>
        public List<CatalogObject> GetLastModifiedData(Guid root, int changesetId = 0)
        {
            var store = GetStore(root);
            lock (store)
            {
                SynchronizeTree(root);
                if (changesetId == 0)
                {
                    SynchronizeContent(root, store.GetLastChangesetForRoot(),
                        store.GetAllMetadata().Select(x => x.Id).ToList());
                    return store.GetAllMetadata();
                }
                SynchronizeContent(root, store.GetLastChangesetForRoot(),
                store.GetLastModifiedData(changesetId).Select(x => x.Id).ToList());
                
                return store.GetLastModifiedData(changesetId);
            }
        }

        /// <summary>
        /// Forwards the package request to the server after waiting for queued async sets and
        /// syncing the tree. The local store is not read.
        /// </summary>
        public ExportImportPackage GetPackage(Guid root, int changesetId = 0, bool includeDeletedObjects = false, int? page = null, List<int> includeObjectTypes = null, List<int> excludeObjectTypes = null, int? objectByPackage = null)
        {
            WaitForAsyncChangesets();
            var store = GetStore(root);
            lock (store)
            {
                SynchronizeTree(root);
                var response = _proxy.GetPackage(root, changesetId, includeDeletedObjects, page, includeObjectTypes, excludeObjectTypes, objectByPackage);

                return response;
            }
        }
        
        public void ExecuteDeploymentExport(Guid root, ExportConfig exportConfig)
        {
            WaitForAsyncChangesets();
            var store = GetStore(root);
            lock (store)
            {
                SynchronizeTree(root);
                _proxy.ExecuteDeploymentExport(root, exportConfig);
            }
        }

        /// <summary>
        /// Reads the export status directly from the server, without waiting for queued sets,
        /// syncing, or locking the store.
        /// </summary>
        public DeploymentStatus CheckDeploymentExport(Guid root)
        {
            var response = _proxy.CheckDeploymentExport(root);
            return response;
        }

        public ExportImportPackage QueryDeploymentExport(Guid root, bool includeDeletedObjects, int? page = null, int? objectByPackage = null)
        {
            WaitForAsyncChangesets();
            var store = GetStore(root);
            lock (store)
            {
                SynchronizeTree(root);
                var response = _proxy.QueryDeploymentExport(root, includeDeletedObjects, page, objectByPackage);

                    return response;
            }
        }

        public ExportImportPackage QueryDeploymentExportByStream(Guid root, bool includeDeletedObjects)
        {
            WaitForAsyncChangesets();
            var store = GetStore(root);
            lock (store)
            {
                SynchronizeTree(root);
                var response = _proxy.QueryDeploymentExportByStream(root, includeDeletedObjects);

                return response;
            }
        }

        /// <summary>
        /// Returns the root's last changeset id as the store holds it after a tree sync.
        /// </summary>
        public int GetLastChangesetForRoot(Guid root)
        {
            var store = GetStore(root);
            lock (store)
            {
                SynchronizeTree(root);
                return store.GetLastChangesetForRoot();
            }
        }

        /// <summary>
        /// Clones the given objects together with the dependencies chosen by cloneLevel, and can
        /// also save the clones as a synchronous change set. Only the cloning runs under the store
        /// lock, and ExecuteChangesetSync takes the lock again itself. responseType decides whether
        /// the clones come back as objects or as a JSON string; the other field stays null.
        /// </summary>
        public CloneObjectsResponse CloneObjects(Guid rootObject, IList<Guid> objectIdList, bool executeChangeSet, ResponseType responseType = ResponseType.ObjectList, CloneLevel cloneLevel = CloneLevel.Children)
        {
            var oldObjectNewSCCClonedMapping = new Dictionary<Guid, Guid>();
            List<CatalogObject> cloned;

            var store = GetStore(rootObject);
            lock (store)
            {
                SynchronizeTree(rootObject);
                var clonningInput = GetClonningInput(store, rootObject, objectIdList, cloneLevel);
                
                // Clone fills oldObjectNewSCCClonedMapping, passed by ref, with the old-to-new id
                // of each object it clones.
                cloned = _cloneObjects.Value.Clone(store.LoadCatalogDependencies(clonningInput), ref oldObjectNewSCCClonedMapping);
            }

            if (executeChangeSet)
            {
                ExecuteChangesetSync(rootObject, cloned);
            }
            // ClonedGuidMapping keeps only the entries for the ids the caller asked for. Example:
            // if cloning A also produced an entry for a child B, only A's old-to-new pair is
            // returned.
            var cloneObjectsResponse = new CloneObjectsResponse
            {
                Type = CatalogResponse.ResponseType.OK,
                Objects = (responseType == ResponseType.ObjectList) ? cloned : null,
                JsonObjects = (responseType == ResponseType.Json) ? JsonSerializer.SerializeToString(cloned) : null,
                ClonedGuidMapping = oldObjectNewSCCClonedMapping.Where(x => objectIdList.Contains(x.Key)).ToDictionary(i => i.Key, i => i.Value)
            };
            return cloneObjectsResponse;
        }
        
        /// <summary>
        /// Validates and stores a change set locally right away, and leaves the server send to the
        /// autosave timer or to the next synchronous operation. The text is deserialized before the
        /// lock is taken, and a document with no change set or no entries throws
        /// CatalogNoObjectsFoundInChangesetException.
        /// </summary>
        public void ExecuteChangesetAsync(Guid root, string changes, CatalogObjectBuilder.ContentTypeDeserializer contentType)
        {

            List<CatalogObject> objects = DeserializeChanges(changes, root, contentType);
            if (objects == null || objects.Count == 0)
            {
                throw new CatalogNoObjectsFoundInChangesetException();
            }
            
            ICatalogStore store = GetStore(root);
            lock (store)
            {
                try
                {
                    SynchronizeTree(root);
                    // With EvaluateDeploymentStateOnDelete set, deleting an object that the store
                    // reports as in production throws before anything is written.
                    if (_configuration.EvaluateDeploymentStateOnDelete)
                    {

                        EvaluateDeploymentStateOnDelete(objects.Where(x => x.Deleted).Select(x => x.Id), store);
                    }
                    store.BeginSession();
                    // The changeset id is read before filtering and stays with the queued set.
                    // When sets are merged, the smallest id wins.
                    var changesetId = store.GetLastChangesetForRoot();
                    // From this point objects refers to the filtered list, so a later failure
                    // removes only the filtered objects from the cache.
                    objects = FilterChanges(root, objects);
                    ProcessObjects(root, objects, isSystemMetadata: false, validateXpaths: true);
                    UpdateLocalStore(objects, store);
                    // Queueing under the lock keeps the timer from merging the queue while a set
                    // is being added. Setting _lastInsertion restarts the ChangesetTimeThreshold
                    // wait.
                    lock (_pendingQueue)
                    {
                        _asyncChangesetOnQueue = true;
                        _pendingQueue.Enqueue(new ClientChangeset { Root = root, ChangesetId = changesetId, Objects = objects });
                        _lastInsertion = DateTime.Now;
                    }
                }
                catch (CatalogServerException)
                {
                    _clientCache.RemoveObjectsInCache(root, objects);
                    store.RollbackSession();
                    throw;
                }
                catch (CatalogClientHttpException)
                {
                    _clientCache.RemoveObjectsInCache(root, objects);
                    store.RollbackSession();
                    throw;
                }
                catch (CatalogClientException)
                {
                    _clientCache.RemoveObjectsInCache(root, objects);
                    store.RollbackSession();
                    throw;
                }
                catch (Exception ex)
                {
                    _clientCache.RemoveObjectsInCache(root, objects);
                    store.RollbackSession();
                    throw new CatalogClientException(string.Format("An unknown error has been thrown in the Catalog 3 Client, please check the inner exception. Parameters: Root {0}.", root), ex);
                }
                finally
                {
                    store.EndSession();
                }
            }
        }

        /// <summary>
        /// Stores a change set locally and sends it to the server before returning, after any
        /// queued async sets. validateXpaths is passed to ProcessObjects, and executeInBatch to the
        /// proxy's change set call.
        /// </summary>
        public void ExecuteChangesetSync(Guid root, List<CatalogObject> objects, bool validateXpaths = true, bool executeInBatch = false)
        {
            if (objects == null || objects.Count == 0)
            {
                throw new CatalogNoObjectsFoundInChangesetException();
            }
            // The timer is paused so autosave cannot send while this change set is in flight; it
            // restarts in finally.
            _autoSaveTimer.Stop();

            ICatalogStore store = GetStore(root);
            lock (store)
            {
                try
                {
                    SynchronizeTree(root);
                    if (_configuration.EvaluateDeploymentStateOnDelete)
                    {

                        EvaluateDeploymentStateOnDelete(objects.Where(x => x.Deleted).Select(x => x.Id), store);
                    }
                    store.BeginSession();
                    var changesetId = store.GetLastChangesetForRoot();
                    objects = FilterChanges(root, objects);
                    ProcessObjects(root, objects, isSystemMetadata: false, validateXpaths: validateXpaths);
                    UpdateLocalStore(objects, store);
                    lock (_pendingQueue)
                    {
                        // Busy-waits in 100 ms steps while holding the queue lock, so async
                        // enqueues block until the running send ends.
                        while (_runningChangeset)
                        {
                            Thread.Sleep(100);
                        }
                        _runningChangeset = true;
                        CleanChangesetQueue(store);
                        // ExecuteChangesetServer clears _runningChangeset in its finally, even
                        // when this send throws.
                        ExecuteChangesetServer(root, changesetId, objects, store, executeInBatch);
                    }
                    _runningChangeset = false;
                }
                catch (CatalogServerException)
                {
                    _clientCache.RemoveObjectsInCache(root, objects);
                    store.RollbackSession();
                    throw;
                }
                catch (CatalogClientHttpException)
                {
                    _clientCache.RemoveObjectsInCache(root, objects);
                    store.RollbackSession();
                    throw;
                }
                catch (CatalogClientException)
                {
                    _clientCache.RemoveObjectsInCache(root, objects);
                    store.RollbackSession();
                    throw;
                }
                catch (Exception ex)
                {
                    _clientCache.RemoveObjectsInCache(root, objects);
                    store.RollbackSession();
                    throw new CatalogClientException(string.Format("An unknown error has been thrown in the Catalog 3 Client, please check the inner exception. Parameters: Root {0}.", root), ex);
                }
                finally
                {
                    store.EndSession();
                    _autoSaveTimer.Start();
                }
            }
        }


        /// <summary>
        /// Returns JSON with the root id as a string and the store's compressed database under
        /// "dataBase". No sync runs first, so the result reflects only what is stored locally.
        /// </summary>
        public string BuildJsonStoreDataBaseLocal(Guid root)
        {
            var store = GetStore(root);
            lock (store)
            {

                var dataBaseCompress = store.CompressDataBase();
                var result = new { root = root.ToString(), dataBase = dataBaseCompress };
                return JsonSerializer.SerializeToString(result);
            }
        }

        /// <summary>
        /// Runs the given query text against the root's local store after a tree sync and returns
        /// the rows as a DataTable.
        /// </summary>
        public DataTable ExecuteSqliteQuery(Guid root, string query)
        {

            var store = GetStore(root);
            lock (store)
            {
                SynchronizeTree(root);
                return store.ExecuteCustomQuery(query);
            }
        }

        /// <summary>
        /// Resolves content on the server using the system objects. The first call for any root
        /// builds _systemObjects from that root's store, and later calls reuse it.
        /// </summary>
        public string ResolveContent(Guid rootObject, string objects)
        {
            if (_systemObjects == null)
            {
                
                var systemObjects = GetStore(rootObject).GetSystemMetadata();
                _systemObjects = new SystemObjects(_tagProcessor, systemObjects, _configuration.ObjectDefinition, _configuration.ObjectDefinitionDataVersion);
            }

            return _proxy.ResolveContent(rootObject, objects,_systemObjects);
        }

        #region Private Methods

        /// <summary>
        /// Shared body of both InitializeDatabase overloads. It waits for any running send, stops
        /// the timer, writes the objects into the store as system metadata, and syncs the tree. No
        /// change set is sent here.
        /// </summary>
        private void InitializeDatabaseFunctionality(Guid root, string json, List<CatalogObject> objects = null)
        {
            ICatalogStore store = GetStore(root);
            lock (store)
            {
                try
                {
                    // The flag stays set until finally, so the timer skips its ticks while the
                    // objects are being written.
                    while (_runningChangeset)
                    {
                        Thread.Sleep(100);
                    }
                    _autoSaveTimer.Stop();
                    _runningChangeset = true;
                    if (objects == null)
                    {
                        objects = DeserializeChanges(json, root, CatalogObjectBuilder.ContentTypeDeserializer.Text);
                    }
                    else
                    {
                        objects.ForEach(x => x.RootObject = root);
                    }

                    if (objects == null || objects.Count == 0)
                    {
                        throw new CatalogNoObjectsFoundInChangesetException();
                    }
                    //Set Workspace unassigned objects
                    foreach (var o in objects.Where(x => !x.ParentId.HasValue))
                    {
                        o.ParentId = root;
                    }
                    // _systemObjects is replaced from the initial objects, so ResolveContent uses
                    // this set from now on.
                    _systemObjects = new SystemObjects(_tagProcessor, objects, _configuration.ObjectDefinition, _configuration.ObjectDefinitionDataVersion);

                    store.BeginSession();
                    // As system metadata, the objects are marked IsSystem and skip the index
                    // processor; XPath validation still runs.
                    ProcessObjects(root, objects, isSystemMetadata: true, validateXpaths: true);
                    store.UpdatePendingObjects(objects);
                    store.UpdateObjectIndexesAndTags(objects);
                    // Synchronize without syncContent only pulls the tree; no content is
                    // downloaded.
                    Synchronize(root);
                }
                catch (CatalogClientException err)
                {
                    if (objects != null)
                        _clientCache.RemoveObjectsInCache(root, objects);
                    store.RollbackSession();
                    throw err;
                }
                catch (Exception err)
                {
                    if (objects != null)
                        _clientCache.RemoveObjectsInCache(root, objects);
                    store.RollbackSession();
                    throw new CatalogClientException(string.Format("An unknown error has been thrown in the Catalog 3 Client, please check the inner exception. Parameters: Root {0}.", root), err);
                }
                finally
                {
                    store.EndSession();
                    _runningChangeset = false;
                    _autoSaveTimer.Start();
                }
            }
        }

        /// <summary>
        /// Shared query step. The tree sync may reuse a recent response, the session opened here is
        /// ended by the caller, and content is downloaded only for result objects not yet
        /// synchronized, filled into the result in place.
        /// </summary>
        private void Query(Guid root, string cql, ICatalogStore store, out List<Guid> indexedBy, out QueryResponse result)
        {
            SynchronizeTree(root, false);
            store.BeginSession();
            indexedBy = new List<Guid>();
            result = store.QueryDetectingIndexes(cql, indexedBy);
            SynchronizeContent(root, store.GetLastChangesetForRoot(), result.BaseObjects);
        }

        /// <summary>
        /// Records the current definition's hash on a root that has none. It uploads the definition
        /// under that hash, writes the hash into the root's content, and sends that root change as
        /// a change set with ModifiedByUser set to "Upgrader".
        /// </summary>
        private void UpdateWorkspaceHash(Guid root, CatalogObject rootObject, string hash, ICatalogStore store)
        {
            try
            {
                store.BeginSession();
                AddObjectDefinitionServer(root, hash, _definitionManager.jsonDefinition, _definitionManager.jsonDefinitionDataVersion);
                // The changeset id is read after the upload and before the root is written
                // locally.
                var changesetId = store.GetLastChangesetForRoot();
                List<CatalogObject> objects = UpdateLocalWorkspaceHash(root, rootObject, hash, store);
                foreach (CatalogObject obj in objects)
                {
                    obj.ModifiedByUser = "Upgrader";
                }

                // Uses the same wait, set and flush sequence as ExecuteChangesetSync before the
                // root change is sent.
                lock (_pendingQueue)
                {
                    while (_runningChangeset)
                    {
                        Thread.Sleep(100);
                    }
                    _runningChangeset = true;
                    CleanChangesetQueue(store);

                    ExecuteChangesetServer(root, changesetId, objects, store);
                }
                _runningChangeset = false;
            }
            catch (Exception)
            {
                store.RollbackSession();
                throw;
            }
            finally
            {
                store.EndSession();
                _runningChangeset = false;
            }
        }

        /// <summary>
        /// Collects the objects to clone, with full content. For Children and DeployOnParent the
        /// store is read twice: a light list first to learn which ids need content, then, after the
        /// download, a full read so the clones carry current content.
        /// </summary>
        private List<CatalogObject> GetClonningInput(ICatalogStore store, Guid rootObject, IList<Guid> objectIdList,
            CloneLevel cloneLevel)
        {
            var clonningInput = new List<CatalogObject>();
            switch (cloneLevel)
            {
                case CloneLevel.Children:
                    clonningInput = store.GetChildren(objectIdList);
                    SynchronizeContent(rootObject, store.GetLastChangesetForRoot(), clonningInput.Select(x => x.Id).ToList());
                    clonningInput = store.GetChildren(objectIdList, full: true);
                    break;
                case CloneLevel.DeployOnParent:
                    clonningInput = store.GetDeployOnParentDependencies(objectIdList);
                    SynchronizeContent(rootObject, store.GetLastChangesetForRoot(), clonningInput.Select(x => x.Id).ToList());
                    clonningInput = store.GetDeployOnParentDependencies(objectIdList, full: true);
                    break;
                case CloneLevel.OnlyInput:
                    // OnlyInput clones only the listed objects, without their children.
                    // GetCatalogObject may add null for ids that are not in the store.
                    SynchronizeContent(rootObject, store.GetLastChangesetForRoot(), objectIdList.ToList());
                    foreach (var guidObject in objectIdList)
                    {
                        clonningInput.Add(store.GetCatalogObject(guidObject));
                    }
                    break;
            }

            return clonningInput;
        }
        
        /// <summary>
        /// Runs in this order: upload the definition under the new hash, write the hash into the
        /// root, store the recomputed indexes and tags, flush queued async sets, and only then send
        /// the index update to the server. Any failure rolls back the store session, but a
        /// definition upload that already happened is not undone.
        /// </summary>
        private void SynchronizeIndexesAndTags(Guid root,CatalogObject rootObject, string hash, ICatalogStore store,
            List<CatalogObject> objects)
        {
            try
            {
                store.BeginSession();
                AddObjectDefinitionServer(root, hash, _definitionManager.jsonDefinition, _definitionManager.jsonDefinitionDataVersion);
                UpdateLocalWorkspaceHash(root, rootObject, hash, store);
                store.UpdateObjectIndexesAndTags(objects);
                lock (_pendingQueue)
                {
                    while (_runningChangeset)
                    {
                        Thread.Sleep(100);
                    }
                    _runningChangeset = true;
                    CleanChangesetQueue(store);
                    SynchronizeIndexesServer(root, hash, objects);
                }
                _runningChangeset = false;
            }
            catch (Exception)
            {
                store.RollbackSession();
                throw;
            }
            finally
            {
                store.EndSession();
                _runningChangeset = false;
            }
        }

        /// <summary>
        /// Finds the objects whose types are affected by the definition change and recomputes their
        /// tags and indexes in memory; SynchronizeIndexesAndTags stores and sends them. When there
        /// are no differences it returns an empty list, and the caller still updates the root's
        /// hash.
        /// </summary>
        private List<CatalogObject> GetObjectsToSynchronizeIndexesAndTags(Guid root, ICatalogStore store, string oldJsonDefinition, bool fullIndexing = false)
        {
            var fieldsPath = _definitionManager.GetDefinitionDifferences(oldJsonDefinition, fullIndexing);
        
            if (!fieldsPath.Any())
            {
                return new List<CatalogObject>();
            }
            // Objects are read by type, their content is downloaded, and then they are read again
            // so the processors see the current content.
            var objects = store.GetCatalogObjectsByTypes(fieldsPath);
            SynchronizeContent(root, store.GetLastChangesetForRoot(), objects.Select(x => x.Id).ToList());
            objects = store.GetCatalogObjectsByTypes(fieldsPath);
           
            foreach (var o in objects)
            {
                _tagProcessor.Process(o);
            }
            _indexProcessor.Process(root, objects, true);
            
            return objects;
        }

        /// <summary>
        /// Writes the hash into the root object's content and runs the root through the normal
        /// local write path (filter, process, store), returning what is left after filtering. The
        /// result is empty when the root is unchanged compared with the cache.
        /// </summary>
        private List<CatalogObject> UpdateLocalWorkspaceHash(Guid root, CatalogObject rootObject, string hash, ICatalogStore store)
        {
            var ct = rootObject.Content == null
                    ? new JsonObject()
                    : JsonSerializer.DeserializeFromString<JsonObject>(rootObject.Content);

                // Existing members are kept; only "hash" is set or replaced.
                ct["hash"] = hash;

                var stringValuesDictionary = new List<string>();

                // Every value is written back inside quotes, so each member of the rebuilt content
                // is a JSON string.
                foreach (var item in ct.ToStringDictionary())
                {
                    // For lastDeploymentDllVersion, dots become dashes, so a value of 1.2.3 is
                    // stored as 1-2-3.
                    if (item.Key.Equals("lastDeploymentDllVersion", StringComparison.InvariantCultureIgnoreCase))
                    {
                        stringValuesDictionary.Add("\"" + item.Key + "\":\"" + item.Value.Replace('.','-') + "\"");
                    }
                    else {
                        stringValuesDictionary.Add("\"" + item.Key + "\":\"" + item.Value + "\"");
                    }
                }

                rootObject.Content = "{" + (string.Join(",", stringValuesDictionary)) + "}";

                var objects = new List<CatalogObject> { rootObject };
                objects = FilterChanges(root, objects);
                ProcessObjects(root, objects, isSystemMetadata: false, validateXpaths: true);
                UpdateLocalStore(objects, store);
            return objects;
        }

        /// <summary>
        /// Builds a JSON object containing the root id as a string and the exception message.
        /// </summary>
        private string BuildJsonRegisterException(Guid root, string messageException)
        {
            var exceptionResult = new { root = root.ToString(), exception = messageException };
            return JsonSerializer.SerializeToString(exceptionResult);
        }

        /// <summary>
        /// Groups object ids by the production flag they will have once the bits of stateToUnmark
        /// are cleared from their current state. Both keys, true and false, are always present, so
        /// callers can index either one without checking.
        /// </summary>
        private Dictionary<bool, List<Guid>> CalculateIsInProductionForUnmarkedObjects(List<DeploymentObject> deploymentObjects, int stateToUnmark)
        {
            var groupObjects = deploymentObjects.GroupBy(o => o.MetadataState).ToDictionary(g => g.Key, g => g.Select(o => o.Id).ToList());

            var result = new Dictionary<bool, List<Guid>>();
            result.Add(true, new List<Guid>());
            result.Add(false, new List<Guid>());

            bool isInProduction = false;
            foreach (var metadataState in groupObjects.Keys)
            {
                // (state | mask) ^ mask clears the mask bits whether or not they were set.
                // Example: state 6 with mask 2 gives (6|2)^2 = 4, and state 4 with mask 2 also
                // gives 4.
                isInProduction = DeploymentServices.CalculatePropertyIsInProduction(((metadataState | stateToUnmark) ^ stateToUnmark));
                result[isInProduction].AddRange(groupObjects[metadataState]);
            }
            return result;
        }

        /// <summary>
        /// Handles a CONFLICT reply. With AutomaticResolveMode set on the static configuration
        /// instance, the tree is synced again and the same objects are resent with the root's new
        /// last changeset id, and a further conflict repeats this. Otherwise
        /// CatalogConflictChangeSet is thrown with the rejected id.
        /// </summary>
        private void RaiseChangesetConflicts(Guid root, List<CatalogObject> objects, int changesetId, ICatalogStore store)
        {
            if (CatalogClientConfiguration.Instance.AutomaticResolveMode)
            {
                SynchronizeTree(root);
                var changes = store.GetLastChangesetForRoot();
                ExecuteChangesetServer(root, changes, objects, store);
            }
            else
            {
                throw new CatalogConflictChangeSet(changesetId);
            }
        }
        
        /// <summary>
        /// Sums the objects over a ToArray snapshot of the pending queue; it takes no lock itself.
        /// </summary>
        private int CountPendingChangesetObjects()
        {
            var totalObjects = 0;
            foreach (var changeset in _pendingQueue.ToArray())
            {
                totalObjects += changeset.Objects.Count;
            }
            return totalObjects;
        }

        /// <summary>
        /// Returns null while batching should continue. Otherwise it merges every queued set of the
        /// root at the head of the queue into one, and leaves the sets of other roots queued in
        /// their original order. Example: the queue [R1 id 40, R2 id 41, R1 id 42] yields one R1
        /// set with id 40 and leaves [R2 id 41].
        /// </summary>
        private ClientChangeset PrepareBatchChangeset()
        {
            var now = DateTime.Now;

            var totalObjects = CountPendingChangesetObjects();

            // A batch is held back only while all three limits are under their thresholds: object
            // count, time since the last insertion, and time since the last server call. Any
            // single limit being reached flushes every pending set of the first queued root.
            // Example: with an object
            // threshold of 50, 10 pending objects and 200 ms since the last insertion against a
            // 1000 ms time threshold, the method returns null unless the max pending time has also
            // passed.
            if (totalObjects == 0 
                || totalObjects < _configuration.ChangesetObjectsThreshold 
                && now.Subtract(_lastInsertion).TotalMilliseconds < _configuration.ChangesetTimeThreshold 
                && now.Subtract(_lastServerTime).TotalMilliseconds < _configuration.ChangesetMaxPendingTime)
            {
                return null;
            }

            // Seeding with int.MaxValue makes Math.Min in MergeObjects settle on the smallest id
            // among the merged sets.
            var mergeChangeset = new ClientChangeset { ChangesetId = int.MaxValue };
            lock (_pendingQueue)
            {
                // Peek is reached only after a positive object count, which requires at least one
                // queued set.
                var mergeRoot = _pendingQueue.Peek().Root;
                var otherRoots = new List<ClientChangeset>();
                while (_pendingQueue.Count > 0)
                {
                    var changeset = _pendingQueue.Dequeue();
                    if (changeset.Root == mergeRoot)
                    {
                        mergeChangeset = MergeObjects(mergeChangeset, changeset);
                    }
                    else
                    {
                        otherRoots.Add(changeset);
                    }
                }
                // Sets of other roots go back in the order they were dequeued, so each root's sets
                // stay in order.
                otherRoots.ForEach(_pendingQueue.Enqueue);
            }
            return mergeChangeset;
        }

        /// <summary>
        /// Combines two change sets by object id, with b's object replacing a's when the ids match.
        /// Example: a holding X (v1) and Y, with b holding X (v2), gives X (v2) and Y, under b's
        /// root and the smaller of the two changeset ids.
        /// </summary>
        private ClientChangeset MergeObjects(ClientChangeset a, ClientChangeset b)
        {
            var result = new ClientChangeset
            {
                ChangesetId = Math.Min(a.ChangesetId, b.ChangesetId),
                Root = b.Root,
            };

            var mappedObjects = new Dictionary<Guid, CatalogObject>();
            foreach (var o in a.Objects)
            {
                if (!mappedObjects.ContainsKey(o.Id))
                {
                    mappedObjects.Add(o.Id, o);
                }
                mappedObjects[o.Id] = o;
            }
            foreach (var o in b.Objects)
            {
                if (!mappedObjects.ContainsKey(o.Id))
                {
                    mappedObjects.Add(o.Id, o);
                }
                mappedObjects[o.Id] = o;
            }

            result.Objects = mappedObjects.Values.ToList();

            return result;
        }

        /// <summary>
        /// Sends one change set and reports progress through the state callback: SaveStarted, then
        /// SendingChangeset and, on an OK reply, ChangesetApplied, and finally SaveSucceeded.
        /// Offline, only SaveStarted and SaveSucceeded are raised and nothing leaves the client.
        /// </summary>
        private void ExecuteChangesetServer(Guid root, int changesetId, List<CatalogObject> objects, ICatalogStore store, bool executeInBatch = false)
        {
            try
            {
                _raiseExecuteChangesetStateChanged(ExecuteChangesetStateType.SaveStarted, "Ok", null);
                if (!IsWorkingOffLine)
                {
                    _raiseExecuteChangesetStateChanged(ExecuteChangesetStateType.SendingChangeset, "Ok", null);
                        var changesetResult = _proxy.ExecuteChangeSet(root, changesetId, objects, executeInBatch);
                        _lastServerTime = DateTime.Now;

                        if (changesetResult.Type == CatalogResponse.ResponseType.OK)
                        {
                            _raiseExecuteChangesetStateChanged(ExecuteChangesetStateType.ChangesetApplied, "Ok", null);
                            // Pending marks are removed using the changeset id the server
                            // returned, and the completion handler receives the objects that were
                            // sent.
                            store.RemovePendingObjectsMark(changesetResult.ChangesetId);
                            _configuration.ExecuteChangesetCompleteHandler?.Invoke(objects);
                        }
                        else if (changesetResult.Type == CatalogResponse.ResponseType.CONFLICT)
                        {
                            // Returning here skips SaveSucceeded. RaiseChangesetConflicts either
                            // resends through this method, which raises its own events, or throws.
                            RaiseChangesetConflicts(root, objects, changesetId, store);
                            return;
                        }
                }
                _raiseExecuteChangesetStateChanged(ExecuteChangesetStateType.SaveSucceeded, "Ok", null);
            }
            catch (CatalogClientException ex)
            {
                _raiseExecuteChangesetStateChanged(ExecuteChangesetStateType.SaveFailed, "Failed", ex);
                throw;
            }
            catch (Exception ex)
            {
                // Non-client exceptions are reported to the callback wrapped, but rethrown to the
                // caller unwrapped.
                _raiseExecuteChangesetStateChanged(ExecuteChangesetStateType.UnexpectedError, "Failed", new CatalogClientException(string.Format("An unknown error has been thrown in the Catalog 3 Client, please check the inner exception. Parameters: Root {0}, ChangeSet {1}.", root, changesetId), ex));
                throw;
            }
            finally
            {
                // The change set, mark and index helpers clear the shared flag in finally, so
                // callers that set it before entering one must not rely on it staying set afterwards.
                _runningChangeset = false;
            }
        }

        /// <summary>
        /// Sends the mark or unmark to the server. Offline, nothing is sent and the tentative cache
        /// change is neither committed nor rolled back here. On an OK reply the cache change is
        /// committed and the pending marks for the returned changeset id are removed.
        /// </summary>
        private void MarkMetadataServer(Guid root, List<Guid> objects, ICatalogStore store, int metadataState, bool unMark, bool updateDetails)
        {
            try
            {
                if (!IsWorkingOffLine)
                {
                    var markResult = _proxy.MarkMetadata(root, objects, metadataState, unMark, updateDetails);
                    _lastServerTime = DateTime.Now;
                    if (markResult.Type == CatalogResponse.ResponseType.OK)
                    {
                        _clientCache.CommitDeploymentStateInCache(root, objects);
                        store.RemovePendingObjectsMark(markResult.ChangesetId);
                    }
                }
            }
            catch (CatalogClientException e)
            {
                throw e;
            }
            catch (Exception ex)
            {
                throw new CatalogClientException(string.Format("An unknown error has been thrown in the Catalog 3 Client, please check the inner exception. Parameters: Root {0}.", root), ex);
            }
            finally
            {
                _runningChangeset = false;
            }
        }

        /// <summary>
        /// Sends the recomputed objects to the server under the new definition hash; offline it
        /// does nothing.
        /// </summary>
        private void SynchronizeIndexesServer(Guid root, string hash, List<CatalogObject> objects)
        {
            try
            {
                if (!IsWorkingOffLine)
                {
                    _proxy.SynchronizeIndexes(root, hash,
                        new ObjectsToSynchronize { Objects = objects });
                    _lastServerTime = DateTime.Now;
                }
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                _runningChangeset = false;
            }
        }

        /// <summary>
        /// Uploads the definition JSON under its hash and data version; offline it does nothing.
        /// </summary>
        private void AddObjectDefinitionServer(Guid rootObject, string hash,string objDefinition, DateTime dataVersion)
        {
            try
            {
                if (!IsWorkingOffLine)
                {
                    _proxy.AddObjectDefinition(rootObject, hash, objDefinition,dataVersion);
                    _lastServerTime = DateTime.Now;
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Fetches the definition that the server stores under an older hash. Unlike the other
        /// server helpers, it calls the proxy even when offline. A null reply throws
        /// CatalogClientException, and an empty string is returned as it is.
        /// </summary>
        private string GetObjectDefinitionServer(Guid rootObject, string hash, DateTime dataVersion)
        {
            try
            {
                _lastServerTime = DateTime.Now;
                string objDefinition = _proxy.GetObjectDefinition(rootObject, hash, dataVersion);
                if (objDefinition == null)
                {
                    throw new CatalogClientException(string.Format(
                        "Object definition for hash {0} does not exists.", hash));
                }
                return objDefinition;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// On each autosave tick, prepares at most one merged set when nothing is waiting to send,
        /// then tries to send the head of the ready queue without blocking on its store.
        /// </summary>
        private void autosavetimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            // Skips the tick while any send or sync holds the static flag, so the timer never
            // sends concurrently with a foreground change set. The check and the set happen under
            // the queue lock.
            lock (_pendingQueue)
            {
                if (_runningChangeset)
                {
                    return;
                }
                _runningChangeset = true;
                if (_readyToSendQueue.Count == 0 && _pendingQueue.Count > 0)
                {
                    var mergeChangeset = PrepareBatchChangeset();
                    if (mergeChangeset != null)
                    {
                        _readyToSendQueue.Enqueue(mergeChangeset);
                    }
                }
            }

            if (_readyToSendQueue.Count > 0)
            {
                var changeset = _readyToSendQueue.Peek();
                var store = GetStore(changeset.Root);
                // A busy store leaves the set queued for a later tick or a foreground flush.
                if (Monitor.TryEnter(store))
                {
                    try
                    {
                        // The set is dequeued before it is sent, so a send that throws is not put
                        // back.
                        _readyToSendQueue.Dequeue();
                        ExecuteChangesetServer(changeset.Root, changeset.ChangesetId, changeset.Objects, store);
                    }
                    finally
                    {
                        Monitor.Exit(store);
                    }
                }
            }

            // Clearing _asyncChangesetOnQueue releases callers waiting in WaitForAsyncChangesets.
            if (_readyToSendQueue.Count == 0 && _pendingQueue.Count == 0)
            {
                _asyncChangesetOnQueue = false;
            }

            _runningChangeset = false;
        }

        private SynchronizeTreeResponse SynchronizeTree(Guid root, bool forceSync = true)
        {
            // Without forcing, a call made within the validity window of a previous sync reuses
            // the cached response instead of calling the server. The cached response is reused
            // only for the root it was fetched for.
            if (!forceSync && _isSyncing && _lastSynchronizeRoot == root)
            {
                return _lastSynchronizeResponse;
            }
            var store = GetStore(root);
            lock (store)
            {
                _isSyncing = true;
                try
                {
                    var response = InternalSynchronizeTree(store, root);
                    _lastSynchronizeResponse = response;
                    _lastSynchronizeRoot = root;
                    return response;
                }
                finally
                {
                    // A background task clears _isSyncing after the validity window. With the
                    // internal constructor's window of 0, it clears almost at once.
                    var thread = new Task(() =>
                    {
                        Thread.Sleep(_lastSyncIsValidFor_InMiliSeconds);
                        _isSyncing = false;
                    });
                    thread.Start();
                }
            }
        }

        /// <summary>
        /// Pulls the tree changes since the store's last changeset id, possibly in several slices,
        /// storing each slice's structure and updating the cache as it goes; no content is
        /// downloaded here. Offline, it answers with the stored changeset id and no objects.
        /// </summary>
        private SynchronizeTreeResponse InternalSynchronizeTree(ICatalogStore store, Guid root)
        {
            try
            {
                var lastChangesetForRoot = store.GetLastChangesetForRoot();
                if (IsWorkingOffLine)
                {
                    return new SynchronizeTreeResponse
                    {
                        Type = CatalogResponse.ResponseType.OK,
                        ChangesetId = lastChangesetForRoot,
                        Objects = new List<CatalogObject>()
                    };
                }
                var treeResult = new SynchronizeTreeResponse();
                var downloadedObjects = new List<CatalogObject>();
                var currentSplitTreeSync = 1;
                // Each pass asks for changes from lastChangesetForRoot, which then advances by the
                // slice size. The loop repeats only while the slice size is positive and the reply
                // has ChangesetId 0 with objects in it.
                do
                {
                    treeResult = _proxy.SynchronizeTree(root, lastChangesetForRoot);
                    downloadedObjects.AddRange(treeResult.Objects);
                    store.UpdateObjectStructures(treeResult.ChangesetId, treeResult.Objects);

                    _clientCache.UpdateObjectsInCache(root, treeResult.Objects);
                    lastChangesetForRoot += treeResult.NumOfChangesetsToSplitSync;
                    if (treeResult.NumOfChangesetsToSplitSync > 0)
                    {
                        // Ceiling division that gives the progress handler the total number of
                        // slices. Example: server changeset 25 with slices of 10 gives (25 + 9) /
                        // 10 = 3, reported as 1 of 3, 2 of 3 and 3 of 3.
                        var totalActualized = (treeResult.CurrentServerChangeSetId + treeResult.NumOfChangesetsToSplitSync - 1) / treeResult.NumOfChangesetsToSplitSync;
                        _configuration.OnSyncSplitHandler?.Invoke(currentSplitTreeSync, totalActualized);
                    }
                    currentSplitTreeSync++;
                } while (treeResult.NumOfChangesetsToSplitSync > 0 && (treeResult.ChangesetId == 0 && treeResult.Objects.Any()));

                // The returned response is the last slice's response, with its Objects replaced by
                // all objects downloaded across the slices.
                treeResult.Objects = downloadedObjects;
                if (treeResult.Objects != null && treeResult.Objects.Any())
                {
                    _configuration.OnSyncObjectsTreeHandler?.Invoke(treeResult.Objects);
                }
                return treeResult;
            }
            catch (CatalogClientException)
            {
                throw;
            }
            catch (CatalogClientNotSyncException)
            {
                // A not-synchronized reply rebuilds the local database instead of failing.
                return ManageClientNotSyncException(root);
            }
            catch (Exception ex)
            {
                throw new CatalogClientException(string.Format("An unknown error has been thrown in the Catalog 3 Client, please check the inner exception. Parameter: Root {0}.", root), ex);
            }
        }

        /// <summary>
        /// Recreates the root's local database under a lock on this provider, calls
        /// DatabaseCreatedHandler, and then runs a forced tree sync. DatabaseCreatedHandler is
        /// invoked without a null check, so it must be set.
        /// </summary>
        private SynchronizeTreeResponse ManageClientNotSyncException(Guid root)
        {
            lock (this)
            {
                GetStore(root).RecreateLocalDataBase();
                _configuration.DatabaseCreatedHandler.Invoke();
            }
            return SynchronizeTree(root);
           
        }

        /// <summary>
        /// Prepares objects for storing and sending. The cache is updated first, then each object
        /// gets its defaults, tags and XPath processing, and finally indexes are computed for the
        /// whole list unless it is system metadata.
        /// </summary>
        private void ProcessObjects(Guid root, List<CatalogObject> objects, bool isSystemMetadata= false, bool validateXpaths = true)
        {
            _clientCache.UpdateObjectsInCache(root, objects);
            foreach (var o in objects)
            {
                SetDefaultOrPreviousData(root, o, isSystemMetadata);
                // Throws MissingFieldException for an object with an empty name whose Action is
                // Delete while Deleted is false.
                if (string.IsNullOrEmpty(o.Name) && o.Action == CatalogObject.ObjectAction.Delete && !o.Deleted)
                {
                    throw new MissingFieldException(String.Format("Object Name is required, objetId: {0}, type: {1}",o.Id,o.Type));
                }
                _tagProcessor.Process(o);
                // The XPath processor receives a SynchronizeContent overload as a callback for
                // downloading content, together with the whole batch.
                _xpathProcessor.Process(root, o, SynchronizeContent, objects);
            }

            if (!isSystemMetadata)
            {
            _indexProcessor.Process(root, objects);
            }
        }

        /// <summary>
        /// Asks the store whether any id about to be deleted is in production, and throws before
        /// anything is written if so.
        /// </summary>
        private void EvaluateDeploymentStateOnDelete(IEnumerable<Guid> objectsToDelete, ICatalogStore store)
        {
            if (store.CheckIfObjectsAreInProduction(objectsToDelete.ToList()))
            {
                throw new CatalogObjectsToDeleteInProductionException();
            }
        }

        /// <summary>
        /// Writes objects into the store as pending and updates their indexes and tags. With
        /// ProcessReferences on, each deletion expands to whatever store.GetChildren returns for
        /// the deleted ids, written as bare markers holding only Id and Deleted; the deleted
        /// objects themselves reach the store only through that expansion.
        /// </summary>
        private void UpdateLocalStore(List<CatalogObject> objects, ICatalogStore store)
        {
            if (!_configuration.ProcessReferences)
            {
                store.UpdatePendingObjects(objects);
                store.UpdateObjectIndexesAndTags(objects);
            }
            else
            {
                //If deleted object has children as well, we need to delete childre too
                var guidObjectList = objects.Where(x => x.Deleted).Select(x => x.Id).ToList();
                var childrenToDelete = store.GetChildren(guidObjectList, false)
                    .Select(x => new CatalogObject
                    {
                        Id = x.Id,
                        Deleted = true
                    }).ToList();

                childrenToDelete.AddRange(objects.Where(x => !x.Deleted));

                store.UpdatePendingObjects(childrenToDelete);
                store.UpdateObjectIndexesAndTags(childrenToDelete);
            }
        }

        private void CleanChangesetQueue(ICatalogStore store)
        {
            // Flushes previously prepared and pending async change sets before a synchronous
            // operation, so the server receives changes in order. Each async set is sent through
            // the store of its own root.
            while (_readyToSendQueue.Count > 0)
            {
                var changeset = _readyToSendQueue.Dequeue();
                ExecuteChangesetServer(changeset.Root, changeset.ChangesetId, changeset.Objects, GetStore(changeset.Root));
            }
            // Each PrepareBatchChangeset call merges the sets of one root, so the loop runs until
            // it returns null.
            var mergeChangeset = PrepareBatchChangeset();
            while (mergeChangeset != null)
            {
                ExecuteChangesetServer(mergeChangeset.Root, mergeChangeset.ChangesetId, mergeChangeset.Objects, GetStore(mergeChangeset.Root));
                mergeChangeset = PrepareBatchChangeset();
            }
                
            _asyncChangesetOnQueue = false;
        }

        /// <summary>
        /// Polls every 100 ms with no timeout.
        /// </summary>
        private void WaitForAsyncChangesets()
        {
            while (_asyncChangesetOnQueue)
            {
                Thread.Sleep(100);
            }
        }

        /// <summary>
        /// Downloads content only for the result objects that are not yet synchronized and writes
        /// it into those same objects, so the caller's result changes in place. The updated objects
        /// are then stored with the changeset id. Offline it does nothing. Each returned object
        /// must be a key of result, or the indexer throws KeyNotFoundException.
        /// </summary>
        private void SynchronizeContent(Guid root, int changesetId, Dictionary<Guid, CatalogObject> result)
        {
            if (!IsWorkingOffLine)
            {
                var undownloaded = result.Values.Where(o => !o.Synchronized).Select(o => o.Id).ToList();
                if (undownloaded.Count == 0)
                {
                    return;
                }
                var objects = _proxy.SynchronizeObjects(root, undownloaded);
                var toSave = new List<CatalogObject>();
                foreach (var o in objects.Objects)
                {
                    result[o.Id].Content = o.Content;
                    if(o.Content != null)
                        result[o.Id].HashCode = Utils.GetSHA256Code(o.Content);
                    toSave.Add(result[o.Id]);
                }
                GetStore(root).UpdateObjectsWithContent(changesetId, toSave);
            }
        }

        /// <summary>
        /// Downloads content for every listed id, synchronized or not, and stores it as
        /// content-only objects with the changeset id. Offline, or with an empty list, it does
        /// nothing.
        /// </summary>
        private void SynchronizeContent(Guid root, int changesetId, List<Guid> objectsToSynchronize)
        {
            if (!IsWorkingOffLine)
            {
                if (objectsToSynchronize.Count == 0)
                {
                    return;
                }
                var objects = _proxy.SynchronizeObjects(root, objectsToSynchronize);
                var toSave = new List<CatalogObject>();
                foreach (var o in objects.Objects)
                {
                    var result = new CatalogObject { Id = o.Id, Content = o.Content, HashCode = o.Content != null ? Utils.GetSHA256Code(o.Content) : null};
                    toSave.Add(result);
                }
                GetStore(root).UpdateObjectsWithOnlyContent(changesetId, toSave);
            }
        }

        /// <summary>
        /// Parses a document of the form {"changeSet":[...]}. An entry whose action is "delete"
        /// expands its "ids" array into bare delete markers, so {"action":"delete","ids":[a,b]}
        /// yields two objects with Deleted set to true. Any other entry is built by the object
        /// builder and tied to the root. Without a changeSet member it returns null, which callers
        /// treat as no objects.
        /// </summary>
        private List<CatalogObject> DeserializeChanges(string text, Guid root, CatalogObjectBuilder.ContentTypeDeserializer contentType)
        {
            var jObject = JsonSerializer.DeserializeFromString<JsonObject>(text);
            var jArray = jObject.Get<JsonArrayObjects>("changeSet");
            if (jArray == null)
            {
                return null;
            }
            var objects = new List<CatalogObject>();
            foreach (var jObj in jArray)
            {
                var action = jObj.Get("action");
                if (action == "delete")
                {
                    var ids = jObj.Get<List<string>>("ids");
                    // Guid.Parse throws FormatException for an id that is not a valid Guid.
                    objects.AddRange(ids.Select(id => new CatalogObject { Id = Guid.Parse(id), Deleted = true }));
                }
                else
                {
                    var catalogObject = _objectBuilder.FromJsonObject(jObj, CatalogObjectBuilder.ContentTypeSerializer.Json, true, contentType);
                    catalogObject.RootObject = root;
                    objects.Add(catalogObject);
                }
            }
            return objects;
        }

	    /// <summary>
	    /// Overwrites three flags on each object regardless of their incoming values. HasOverride
	    /// is true only in an on-premises Sandbox environment, IsSystem comes from the caller's
	    /// flag, and IsInProduction comes from the root cache's deployment state.
	    /// </summary>
	    private void SetDefaultOrPreviousData(Guid root, CatalogObject co, bool isSystemMetadata)
	    {
            var cache = (RootCache) _clientCache[root];            
            co.HasOverride = _configuration.IsOnPremises && _configuration.Environment == Common.Enum.EnvironmentType.Sandbox;
            co.IsSystem = isSystemMetadata;
            co.IsInProduction = cache.GetDeploymentState(co.Id);

        }

        /// <summary>
        /// Most public methods lock the returned store instance to serialize their work on that
        /// root.
        /// </summary>
        private ICatalogStore GetStore(Guid root)
        {
            return _storeManager.GetInstance(root);
        }

        /// <summary>
        /// Blocks in 100 ms steps until both queues are empty and no send is running, which relies
        /// on the still-running autosave timer to drain the pending queue. It then disposes every
        /// store instance.
        /// </summary>
        public void Dispose()
        {
            while (!(_readyToSendQueue.Count == 0 & _pendingQueue.Count == 0 & !_runningChangeset))
            {
                Thread.Sleep(100);
            }
            _storeManager.DisposeInstances();
        }
        #endregion
    }
}
