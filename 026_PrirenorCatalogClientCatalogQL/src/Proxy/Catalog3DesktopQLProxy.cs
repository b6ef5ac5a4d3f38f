/*
 * Routes catalog operations from the desktop client to an ICatalogClient chosen by the workspace
 * root and cloud flag held in the settings manager. Clients are built lazily and cached per root
 * and environment. Most public methods call InitializeNewClientIfRootOrEnvironmentAreDifferent to
 * pick or create the client, synchronize when online and the root has changed, and then call
 * SaveRootAndUrlFromCatalogSettings to record the root the call runs against. The lookup methods
 * that skip this preparation reuse the client and _lastRoot left by an earlier prepared call. All
 * work runs through the exception-safe executor, and change sets, clones and metadata marking
 * clear the settings Notification in a finally block.
 */
using Prirenor.Catalog.Client.CatalogQL.Proxy.Catalog3ProxyUtils;
using Prirenor.Catalog.EntityConverters;
using Prirenor.Catalog.Exceptions;
using Prirenor.Catalog.Interfaces;
using Prirenor.Catalog.Server.SystemMetadata.Persister;
using Prirenor.Cloud.Catalog.Client.Interfaces;
using Prirenor.Cloud.Catalog.Common;
using Prirenor.Cloud.Catalog.Common.Cloning;
using Prirenor.Cloud.Catalog.Common.Exceptions.Client;
using Prirenor.Cloud.Catalog.Common.Response;
using Prirenor.Injection.Attributes;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Prirenor.Catalog.Client.CatalogQL.Proxy
{
    /// <summary>
    /// The default lifetime is singleton, so the client cache, the current client and the last root
    /// and URL are shared by every resolution of this proxy.
    /// </summary>
    [DefaultLifetimeScope(Injection.Attributes.LifetimeScopeType.Singleton)]
    internal class Catalog3DesktopQLProxy : ICatalogQLProxy
    {
        private readonly ICatalogQLSettingsManager _catalogSettingsManager;
        private readonly ICatalogConfiguration _catalog3Configuration;
        private readonly IExceptionSafeExecutor _exceptionSafeExecutor;
        private readonly ISystemMetadataPersister _systemMetadataPersister;

        /// <summary>
        /// Client used by the current call: one of the Lazy entries in _catalogClientInstances, or
        /// null after DisposeCatalogClient.
        /// </summary>
        private Lazy<ICatalogClient> _catalogClient;
        /// <summary>
        /// Root recorded by the last SaveRootAndUrlFromCatalogSettings; compared with the settings
        /// Root to decide whether to synchronize. It is null at start and can be set back to null
        /// by SetLastRoot.
        /// </summary>
        private Guid? _lastRoot;
        /// <summary>
        /// Cache keyed by root, then by the IsCloud() flag, so one root can hold an on-premise and
        /// a cloud client at the same time; MoveOnPremiseToCloud depends on both being present.
        /// </summary>
        private readonly Dictionary<Guid?, Dictionary<bool, Lazy<ICatalogClient>>> _catalogClientInstances;
        /// <summary>
        /// These constants name the inner bool keys of the cache and match the values IsCloud()
        /// returns.
        /// </summary>
        private const bool OnPremiseEnv = false;
        private const bool CloudEnv = true;
        /// <summary>
        /// BaseUrl at the last save; while it is null, a cached client is rebuilt as soon as a
        /// BaseUrl appears.
        /// </summary>
        private string _lastUrl = null;

        public Catalog3DesktopQLProxy(ICatalogQLSettingsManager catalogSettingsManager,
            ICatalogConfiguration catalog3Configuration,
            IExceptionSafeExecutor exceptionSafeExecutor,
            ISystemMetadataPersister systemMetadataPersister)
        {
            _catalogSettingsManager = catalogSettingsManager;
            _catalog3Configuration = catalog3Configuration;
            _exceptionSafeExecutor = exceptionSafeExecutor;
            _systemMetadataPersister = systemMetadataPersister;
            _catalogClientInstances = new Dictionary<Guid?, Dictionary<bool, Lazy<ICatalogClient>>>();
        }

        /// <summary>
        /// Applies a JSON change set to the settings root and returns true when the client call
        /// throws nothing; exceptions pass on to the executor.
        /// </summary>
        public bool ExecuteChangeSet(string jsonChangeSet, bool setContentAsJson = false, bool validateXpaths = true)
        {
            Func<bool> execution = () =>
            {
                InitializeNewClientIfRootOrEnvironmentAreDifferent();
                try
                {
                    SaveRootAndUrlFromCatalogSettings();
                    _catalogClient.Value.IsWorkingOffLine = _catalogSettingsManager.IsWorkingOffLine;
                    _catalogClient.Value.ExecuteChangeset(_lastRoot.Value, jsonChangeSet, true, setContentAsJson, validateXpaths);
                    return true;
                }
                catch (CatalogClientException exception)
                {
                    // A client failure whose inner exception carries a "ReferencedObjects" entry
                    // becomes DeleteReferencedElementsException listing those ids, so callers can
                    // catch that case apart from other failures. The cast requires the entry to be
                    // a List<Guid>.
                    if (exception.InnerException != null && exception.InnerException.Data != null && exception.InnerException.Data.Contains("ReferencedObjects"))
                    {
                        var deleteReferencedException = new DeleteReferencedElementsException();
                        foreach (var reference in (List<Guid>)exception.InnerException.Data["ReferencedObjects"])
                        {
                            deleteReferencedException.References.Add(reference);
                        }

                        throw deleteReferencedException;
                    }

                    // Any other client exception is rethrown as the same object.
                    throw exception;
                }
                finally
                {
                    // Runs on both success and failure, so a notification set for this change set
                    // is not kept for the next call.
                    _catalogSettingsManager.Notification = null;
                }
            };

            return _exceptionSafeExecutor.ServerHttpExceptionSafeExecutor(execution);
        }

        /// <summary>
        /// MarkMetadata and UnMarkMetadata differ only in the unMark flag passed to
        /// CommonMarkMetadata.
        /// </summary>
        public bool MarkMetadata(List<Guid> listObjects, int metadataState)
        {
            return CommonMarkMetadata(listObjects, metadataState, false);
        }

        public bool UnMarkMetadata(List<Guid> listObjects, int metadataState)
        {
            return CommonMarkMetadata(listObjects, metadataState, true);
        }

        /// <summary>
        /// Prepares the client and synchronizes first if needed. Example: after Root changes from A
        /// to B while online, _lastRoot is still A, so B is synchronized before the query; the next
        /// query sees _lastRoot equal to B and skips synchronization.
        /// </summary>
        public string Query(string jsonQuery, bool loadIndexes = true)
        {
            Func<string> execution = () =>
            {
                InitializeNewClientIfRootOrEnvironmentAreDifferent();
                if (NeedsSyncronization())
                {
                    SynchronizeRoot();
                }

                SaveRootAndUrlFromCatalogSettings();
                _catalogClient.Value.IsWorkingOffLine = _catalogSettingsManager.IsWorkingOffLine;
                return _catalogClient.Value.Query(_lastRoot.Value, jsonQuery, false);
            };

            return _exceptionSafeExecutor.ServerHttpExceptionSafeExecutor(execution);
        }

        /// <summary>
        /// Same preparation as Query; the client's results are copied into a List&lt;object&gt;.
        /// </summary>
        public List<object> QueryAsObject(string jsonQuery, bool loadIndexes = true)
        {
            Func<List<object>> execution = () =>
            {
                InitializeNewClientIfRootOrEnvironmentAreDifferent();
                if (NeedsSyncronization())
                {
                    SynchronizeRoot();
                }

                SaveRootAndUrlFromCatalogSettings();
                _catalogClient.Value.IsWorkingOffLine = _catalogSettingsManager.IsWorkingOffLine;
                return _catalogClient.Value.QueryAsObject(_lastRoot.Value, jsonQuery, true).ToList<object>();
            };

            return _exceptionSafeExecutor.ServerHttpExceptionSafeExecutor(execution);
        }

        /// <summary>
        /// Same preparation as Query, but returns the client's JSON content result for the query.
        /// </summary>
        public string QueryJsonContent(string jsonQuery)
        {
            Func<string> execution = () =>
            {
                InitializeNewClientIfRootOrEnvironmentAreDifferent();
                if (NeedsSyncronization())
                {
                    SynchronizeRoot();
                }

                SaveRootAndUrlFromCatalogSettings();
                _catalogClient.Value.IsWorkingOffLine = _catalogSettingsManager.IsWorkingOffLine;
                return _catalogClient.Value.QueryJsonContent(_lastRoot.Value, jsonQuery);
            };

            return _exceptionSafeExecutor.ServerHttpExceptionSafeExecutor(execution);
        }

        /// <summary>
        /// Unlike the query methods, synchronizes whether or not the root changed and passes the
        /// content and force flags through; SynchronizeRoot also records the root.
        /// </summary>
        public void Synchronize(bool syncContent = false, bool forceSync = false)
        {
            Action execution = () =>
            {
                InitializeNewClientIfRootOrEnvironmentAreDifferent();
                SynchronizeRoot(syncContent, forceSync);
            };
            _exceptionSafeExecutor.ServerHttpExceptionSafeExecutor(execution);
        }

        /// <summary>
        /// Clones the given objects and returns the old-to-new id mapping together with the
        /// resulting objects converted to common CatalogObject.
        /// </summary>
        public KeyValuePair<Dictionary<Guid, Guid>, List<CatalogObject>> CloneObjects(List<Guid> listObjects, bool executeChangeSet, Entities.CloneLevel cloneLevel)
        {
            Func<KeyValuePair<Dictionary<Guid, Guid>, List<CatalogObject>>> execution = () =>
            {
                InitializeNewClientIfRootOrEnvironmentAreDifferent();
                var result = new KeyValuePair<Dictionary<Guid, Guid>, List<CatalogObject>>();
                try
                {
                    SaveRootAndUrlFromCatalogSettings();
                    _catalogClient.Value.IsWorkingOffLine = _catalogSettingsManager.IsWorkingOffLine;
                    // The clone level is mapped by member name, so both enums must declare the
                    // same names; otherwise Enum.Parse throws ArgumentException.
                    var cloneResponse = _catalogClient.Value.CloneObjects(
                        _lastRoot.Value, listObjects, executeChangeSet, ResponseType.ObjectList,
                        (Cloud.Catalog.Common.Cloning.CloneLevel)Enum.Parse(typeof(Cloud.Catalog.Common.Cloning.CloneLevel), cloneLevel.ToString()));
                    // An unsuccessful clone returns the default pair, whose Key and Value are both
                    // null, rather than throwing.
                    if (!cloneResponse.Success)
                    {
                        return result;
                    }

                    List<CatalogObject> commonObjects = ConvertToCommonCatalogObjects(cloneResponse.Objects);
                    result = new KeyValuePair<Dictionary<Guid, Guid>, List<CatalogObject>>(cloneResponse.ClonedGuidMapping, commonObjects);
                    return result;
                }
                finally
                {
                    _catalogSettingsManager.Notification = null;
                }
            };

            return _exceptionSafeExecutor.ServerHttpExceptionSafeExecutor(execution);
        }

        /// <summary>
        /// Does no preparation: it uses _catalogClient and _lastRoot from an earlier prepared call,
        /// so it must follow one. The lookup methods below up to GetDeployOnParentDependenciesList
        /// follow the same rule.
        /// </summary>
        public string CloneObjectsJson(List<Guid> listObjects, bool executeChangeSet)
        {
            Func<string> execution = () =>
            {
                var cloneResponse = _catalogClient.Value.CloneObjects(_lastRoot.Value, listObjects, executeChangeSet, ResponseType.Json);
                return cloneResponse.JsonObjects;
            };

            return _exceptionSafeExecutor.ServerHttpExceptionSafeExecutor(execution);
        }

        /// <summary>
        /// The single-id overload asks the client for source references of the object.
        /// </summary>
        public List<CatalogObject> GetReferences(Guid guidObject)
        {
            Func<List<CatalogObject>> execution = () =>
            {
                List<Cloud.Catalog.Common.CatalogObject> objects = _catalogClient.Value.GetSourceObjectReferences(guidObject, _lastRoot.Value);
                return ConvertToCommonCatalogObjects(objects);
            };

            return _exceptionSafeExecutor.ServerHttpExceptionSafeExecutor(execution);
        }

        /// <summary>
        /// The list overload asks for target references, so the two GetReferences overloads query
        /// opposite directions.
        /// </summary>
        public List<CatalogObject> GetReferences(List<Guid> guidObjects)
        {
            Func<List<CatalogObject>> execution = () =>
            {
                List<Cloud.Catalog.Common.CatalogObject> objects = _catalogClient.Value.GetTargetObjectReferences(guidObjects, _lastRoot.Value);
                return ConvertToCommonCatalogObjects(objects);
            };

            return _exceptionSafeExecutor.ServerHttpExceptionSafeExecutor(execution);
        }

        /// <summary>
        /// Fetches metadata state for the ids and copies each result into a common
        /// DeploymentObject.
        /// </summary>
        public List<DeploymentObject> GetMetadataState(List<Guid> guidObjects)
        {
            Func<List<DeploymentObject>> execution = () =>
            {
                List<Cloud.Catalog.Common.DeploymentObject> objects = _catalogClient.Value.GetMetadataState(guidObjects, _lastRoot.Value);
                return ConvertToCommonDeploymentObjects(objects);
            };

            return _exceptionSafeExecutor.ServerHttpExceptionSafeExecutor(execution);
        }

        /// <summary>
        /// Returns the client's per-id map from ValidateReferences without changes.
        /// </summary>
        public Dictionary<Guid, bool> HasDependencies(List<Guid> listGuids)
        {
            Func<Dictionary<Guid, bool>> execution = () =>
            {
                var result = _catalogClient.Value.ValidateReferences(listGuids, _lastRoot.Value);
                return result;
            };

            return _exceptionSafeExecutor.ServerHttpExceptionSafeExecutor(execution);
        }

        public bool CanBeDelete(Guid guidObject)
        {
            Func<bool> execution = () =>
            {
                return _catalogClient.Value.CanBeDeleted(guidObject, _lastRoot.Value);
            };

            return _exceptionSafeExecutor.ServerHttpExceptionSafeExecutor(execution);
        }

        public string GetCompleteDependencyTree(Guid guidObject)
        {
            Func<string> execution = () =>
            {
                return _catalogClient.Value.GetCompleteDependencyTree(guidObject, _lastRoot.Value);
            };

            return _exceptionSafeExecutor.ServerHttpExceptionSafeExecutor(execution);
        }

        public List<CatalogObject> GetParentsList(List<Guid> objectIdList)
        {
            Func<List<CatalogObject>> execution = () =>
            {
                List<Cloud.Catalog.Common.CatalogObject> objects = _catalogClient.Value.GetParentsList(objectIdList, _lastRoot.Value);
                return ConvertToCommonCatalogObjects(objects);
            };

            return _exceptionSafeExecutor.ServerHttpExceptionSafeExecutor(execution);
        }

        public List<CatalogObject> GetChildrenList(List<Guid> objectIdList)
        {
            Func<List<CatalogObject>> execution = () =>
            {
                List<Cloud.Catalog.Common.CatalogObject> objects = _catalogClient.Value.GetChildrenList(objectIdList, _lastRoot.Value);
                return ConvertToCommonCatalogObjects(objects);
            };

            return _exceptionSafeExecutor.ServerHttpExceptionSafeExecutor(execution);
        }

        public List<CatalogObject> GetDeployOnParentDependenciesList(List<Guid> objectIdList)
        {
            Func<List<CatalogObject>> execution = () =>
            {
                List<Cloud.Catalog.Common.CatalogObject> objects = _catalogClient.Value.GetDeployOnParentDependenciesList(objectIdList, _lastRoot.Value);
                return ConvertToCommonCatalogObjects(objects);
            };

            return _exceptionSafeExecutor.ServerHttpExceptionSafeExecutor(execution);
        }

        /// <summary>
        /// Prepares the client, sets its offline flag to the current mode and asks it to send its
        /// pending objects for the settings root.
        /// </summary>
        public void SendPendingChanges()
        {
            Action execution = () =>
            {
                InitializeNewClientIfRootOrEnvironmentAreDifferent();
                SaveRootAndUrlFromCatalogSettings();
                _catalogClient.Value.IsWorkingOffLine = _catalogSettingsManager.IsWorkingOffLine;
                _catalogClient.Value.SendPendingObjects(_lastRoot.Value);
            };

            _exceptionSafeExecutor.ServerHttpExceptionSafeExecutor(execution);
        }

        /// <summary>
        /// Cleans local storage for a given root and then restores the settings to the root that
        /// was active before.
        /// </summary>
        public void CleanLocalStorage(Guid root)
        {
            Action execution = () =>
            {
                // Keeps the previous root so the settings can be pointed back at it afterwards.
                Guid? lastRootAux = _lastRoot;
                try
                {
                    // Switches the settings Root to the root being cleaned and prepares its
                    // client, without recording it in _lastRoot.
                    SetRoot(root);
                    _catalogClient.Value.CleanLocalStorage(root);
                }
                catch
                {
                    // The exception is not rethrown; the previous root is restored and the finally
                    // block still runs.
                    SetLastRoot(lastRootAux, root);
                }
                finally
                {
                    // Drops the current client and the cache entry for the settings Root, which on
                    // the normal path is the cleaned root.
                    DisposeCatalogClient();
                    // Restores the settings Root from _lastRoot, which still holds the previous
                    // root because nothing above saved a new one. Example: previous A and cleaned
                    // B gives Root A and _lastRoot A; cleaning A itself gives _lastRoot null, so
                    // the next online query synchronizes again.
                    SetLastRoot(lastRootAux, root);
                    // Removes the cleaned root's entry again, including the one SetLastRoot
                    // re-creates when the cleaned root was the previous root.
                    _catalogClientInstances.Remove(root);
                }
            };

            _exceptionSafeExecutor.ServerHttpExceptionSafeExecutor(execution);
        }

        /// <summary>
        /// Copies an on-premise workspace into a cloud workspace using the two cached clients,
        /// replacing the cloud root's existing non-system children.
        /// </summary>
        public void MoveOnPremiseToCloud(Guid onPremiseRoot, Guid cloudRoot)
        {
            Action execution = () =>
            {
                try
                {
                    // Selects the ids of the direct children of the cloud root, matched on
                    // parentId.
                    string queryString = "{\"select\":[{\"data\":\"id\",\"where\":{\"parentId\":[\"" + cloudRoot + "\"]}}]}";
                    InitializeNewClientIfRootOrEnvironmentAreDifferent();
                    // Both clients must already be cached by earlier calls made with each root and
                    // environment active; nothing here creates them.
                    ValidateMigrationConfiguration(onPremiseRoot, cloudRoot);
                    IChangeSet cloudChangeSet = new Entities.ChangeSet();
                    IChangeSet onPremiseChangeSet = new Entities.ChangeSet();
                    // The query runs now; only the IsSystem filter is deferred. IsSystem is read
                    // with .Value, so each returned object needs it set.
                    var newCloudObjects = _catalogClientInstances[cloudRoot][CloudEnv].Value.QueryAsObject(cloudRoot, queryString, true).Where(x => !x.IsSystem.Value);
                    // Takes every object the on-premise client returns for change set 0, excluding
                    // the on-premise root object itself.
                    var dataFromOnPremise = _catalogClientInstances[onPremiseRoot][OnPremiseEnv].Value.GetLastModifiedData(onPremiseRoot, 0).Where(x => !x.Id.Equals(onPremiseRoot));
                    // Moves each object under the cloud root. Only direct children of the
                    // on-premise root are reparented; deeper objects keep their parents. The edits
                    // persist because the deferred filter enumerates the same object instances
                    // again.
                    foreach (var item in dataFromOnPremise)
                    {
                        item.RootObject = cloudRoot;
                        item.ModifiedByUser = "MigratedToCloud";
                        if (item.ParentId == onPremiseRoot)
                        {
                            item.ParentId = cloudRoot;
                        }
                    }

                    // Deletes the existing non-system children through the cloud client before the
                    // merge.
                    if (newCloudObjects.Any())
                    {
                        cloudChangeSet.AddAction(ChangesetConverter.CreateDeleteActions(newCloudObjects.Select(x => x.Id).ToList()));
                        // NullValueHandling.Ignore leaves null properties out of the serialized
                        // change set.
                        string jsonChangeSet = JsonConvert.SerializeObject(cloudChangeSet, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore });
                        _catalogClientInstances[cloudRoot][CloudEnv].Value.ExecuteChangeset(cloudRoot, jsonChangeSet, true, false);
                    }

                    if (dataFromOnPremise.Any())
                    {
                        // The merge change set is built from on-premise data but is executed by
                        // the cloud client against the cloud root.
                        onPremiseChangeSet.AddActions(ChangesetConverter.CreateMergeActions(ConvertToCommonCatalogObjects(dataFromOnPremise.ToList())));
                        string jsonOnPremiseChangeSet = JsonConvert.SerializeObject(onPremiseChangeSet, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore });
                        _catalogClientInstances[cloudRoot][CloudEnv].Value.ExecuteChangeset(cloudRoot, jsonOnPremiseChangeSet, true, false);
                    }
                }
                catch
                {
                    // Restores the settings Root from _lastRoot, prepares its client and sets
                    // _lastRoot to the on-premise root (null if both roots are equal), then
                    // rethrows.
                    SetLastRoot(onPremiseRoot, cloudRoot);
                    throw;
                }
            };

            _exceptionSafeExecutor.ServerHttpExceptionSafeExecutor(execution);
        }

        /// <summary>
        /// Same preparation as Query; passes lastChangesetId through and converts the result. Like
        /// ValidateIndexesAndTags and ExecuteCustomQueryOnLocalDb, it does not set the client's
        /// offline flag, so the flag keeps its last value.
        /// </summary>
        public List<CatalogObject> GetLastModifiedData(int lastChangesetId)
        {
            Func<List<CatalogObject>> execution = () =>
            {
                InitializeNewClientIfRootOrEnvironmentAreDifferent();
                if (NeedsSyncronization())
                {
                    SynchronizeRoot();
                }

                SaveRootAndUrlFromCatalogSettings();
                var result = _catalogClient.Value.GetLastModifiedData(_lastRoot.Value, lastChangesetId);
                return ConvertToCommonCatalogObjects(result);
            };

            return _exceptionSafeExecutor.ServerHttpExceptionSafeExecutor(execution);
        }

        /// <summary>
        /// Uses the rootObject argument instead of _lastRoot, but still needs the client from an
        /// earlier prepared call.
        /// </summary>
        public string ResolveContent(Guid rootObject, string objects)
        {
            Func<string> execution = () =>
            {
                return _catalogClient.Value.ResolveContent(rootObject, objects);
            };

            return _exceptionSafeExecutor.ServerHttpExceptionSafeExecutor(execution);
        }

        /// <summary>
        /// Wraps the single id in a list and uses the list overload.
        /// </summary>
        public List<CatalogObject> GetTargetObjectReferences(Guid guidObject)
        {
            return GetTargetObjectReferences(new List<Guid> { guidObject });
        }

        public List<CatalogObject> GetTargetObjectReferences(List<Guid> guidObjects)
        {
            Func<List<CatalogObject>> execution = () =>
            {
                List<Cloud.Catalog.Common.CatalogObject> objects = _catalogClient.Value.GetTargetObjectReferences(guidObjects, _lastRoot.Value);
                return ConvertToCommonCatalogObjects(objects);
            };

            return _exceptionSafeExecutor.ServerHttpExceptionSafeExecutor(execution);
        }

        /// <summary>
        /// Wraps the single id in a list and uses the list overload.
        /// </summary>
        public List<CatalogObject> GetSourceObjectReferences(Guid guidObject)
        {
            return GetSourceObjectReferences(new List<Guid> { guidObject });
        }

        public List<CatalogObject> GetSourceObjectReferences(List<Guid> guidObjects)
        {
            Func<List<CatalogObject>> execution = () =>
            {
                List<Cloud.Catalog.Common.CatalogObject> objects = _catalogClient.Value.GetSourceObjectReferences(guidObjects, _lastRoot.Value);
                return ConvertToCommonCatalogObjects(objects);
            };

            return _exceptionSafeExecutor.ServerHttpExceptionSafeExecutor(execution);
        }

        public void ValidateIndexesAndTags()
        {
            Action execution = () =>
            {
                InitializeNewClientIfRootOrEnvironmentAreDifferent();
                SaveRootAndUrlFromCatalogSettings();
                _catalogClient.Value.ValidateIndexesAndTags(_lastRoot.Value);
            };

            _exceptionSafeExecutor.ServerHttpExceptionSafeExecutor(execution);
        }

        /// <summary>
        /// Runs the query text through the client's ExecuteSqliteQuery for the settings root and
        /// returns its DataTable.
        /// </summary>
        public System.Data.DataTable ExecuteCustomQueryOnLocalDb(string query)
        {
            Func<System.Data.DataTable> execution = () =>
            {
                InitializeNewClientIfRootOrEnvironmentAreDifferent();
                SaveRootAndUrlFromCatalogSettings();
                return _catalogClient.Value.ExecuteSqliteQuery(_lastRoot.Value, query);
            };

            return _exceptionSafeExecutor.ServerHttpExceptionSafeExecutor(execution);
        }

        public ExportImportPackage GetPackageByTypes(List<Objects> objTypes)
        {
            Func<ExportImportPackage> execution = () =>
            {
                InitializeNewClientIfRootOrEnvironmentAreDifferent();
                SaveRootAndUrlFromCatalogSettings();
                _catalogClient.Value.IsWorkingOffLine = _catalogSettingsManager.IsWorkingOffLine;
                // Object types are sent as their integer enum values.
                var package = _catalogClient.Value.GetPackage(_lastRoot.Value, includeObjectTypes: objTypes.Select(type => (int)type).ToList());
                // Same JSON round trip as CatalogQLCloudServices.GetPackage: both package types
                // share property names.
                return JsonConvert.DeserializeObject<ExportImportPackage>(JsonConvert.SerializeObject(package));
            };

            return _exceptionSafeExecutor.ServerHttpExceptionSafeExecutor(execution);
        }

        /// <summary>
        /// Factory given to the Lazy in InitializeNewClientInstance, so it runs on the first
        /// .Value. The configuration receives the database initializer and the SyncData and
        /// SyncSplit callbacks.
        /// </summary>
        private ICatalogClient CreateCatalogClient()
        {
            // The initializer reads _catalogClient and the settings Root when it runs, not when it
            // is created, and seeds the database with the bundled system metadata JSON.
            Action initializeDatabase = () =>
            {
                var distributedMetadataJson = Resources.SystemMetadata.SystemMetadataJson;
                _catalogClient.Value.InitializeDatabase(
                    _catalogSettingsManager.Root.Value,
                    distributedMetadataJson);
            };

            return new Cloud.Catalog.Client.CatalogClient(
                        _catalog3Configuration.GetConfiguration(
                            initializeDatabase,
                            _catalogSettingsManager.Root.Value,
                            _catalogSettingsManager.IsCloud(),
                            SyncData,
                            SyncSplit));
        }

        /// <summary>
        /// Converts the changed objects and forwards them to the tree handler; with no handler
        /// registered, nothing is done.
        /// </summary>
        private void SyncData(List<Cloud.Catalog.Common.CatalogObject> changedObjects)
        {
            if (_catalogSettingsManager.OnSyncObjectsTreeHandler != null)
            {
                _catalogSettingsManager.OnSyncObjectsTreeHandler.Invoke(ConvertToCommonCatalogObjects(changedObjects));
            }
        }

        private void SyncSplit(int actualIteration, int iterationCount)
        {
            if (_catalogSettingsManager.OnSyncSplitHandler != null)
            {
                // DynamicInvoke binds late, so the handler must accept two int arguments; a
                // signature mismatch shows only at run time.
                _catalogSettingsManager.OnSyncSplitHandler.DynamicInvoke(actualIteration, iterationCount);
            }
        }

        /// <summary>
        /// Clears the current client and removes the cache entries for both environments of the
        /// settings Root, so the next prepared call builds a new client.
        /// </summary>
        private void DisposeCatalogClient()
        {
            _catalogClient = null;
            _catalogClientInstances.Remove(_catalogSettingsManager.Root);
        }

        /// <summary>
        /// With no root set, returns and leaves _catalogClient as it was. Otherwise resets the
        /// configuration's default instance for this root and environment and stores a new Lazy,
        /// replacing any cached one under the same keys.
        /// </summary>
        private void InitializeNewClientInstance()
        {
            if (!_catalogSettingsManager.Root.HasValue)
            {
                return;
            }

            bool isOnCloud = _catalogSettingsManager.IsCloud();

            _catalog3Configuration.ResetDefaultInstance(_catalogSettingsManager.Root.Value, isOnCloud);
            _catalogClient = new Lazy<ICatalogClient>(CreateCatalogClient);
            if (_catalogClientInstances.ContainsKey(_catalogSettingsManager.Root))
            {
                if (_catalogClientInstances[_catalogSettingsManager.Root].ContainsKey(isOnCloud))
                {
                    _catalogClientInstances[_catalogSettingsManager.Root][isOnCloud] = _catalogClient;
                }
                else
                {
                    _catalogClientInstances[_catalogSettingsManager.Root].Add(isOnCloud, _catalogClient);
                }
            }
            else
            {
                _catalogClientInstances.Add(_catalogSettingsManager.Root, new Dictionary<bool, Lazy<ICatalogClient>> { { isOnCloud, _catalogClient } });
            }
        }

        /// <summary>
        /// Selects the client for the settings Root and IsCloud() value: creates one when that pair
        /// is not cached and otherwise reuses the cached Lazy. With no root set it does nothing.
        /// </summary>
        private void InitializeNewClientIfRootOrEnvironmentAreDifferent()
        {
            if (!_catalogSettingsManager.Root.HasValue)
            {
                return;
            }

            if (!_catalogClientInstances.ContainsKey(_catalogSettingsManager.Root)
                || !_catalogClientInstances[_catalogSettingsManager.Root].ContainsKey(_catalogSettingsManager.IsCloud()))
            {
                InitializeNewClientInstance();
            }
            else
            {
                _catalogClient = _catalogClientInstances[_catalogSettingsManager.Root][_catalogSettingsManager.IsCloud()];
                // Example: call 1 runs with a null BaseUrl, so the save records a null _lastUrl.
                // Call 2 has a BaseUrl and client type Client, so the cached client is dropped and
                // rebuilt. Call 3 sees the recorded URL and reuses the client.
                if (_lastUrl == null && _catalogSettingsManager.BaseUrl != null && _catalogSettingsManager.CatalogClientType == Entities.CatalogClientType.Client)
                {
                    DisposeCatalogClient();
                }
            }

            // Rebuilds the client after the disposal above.
            if (_catalogClient == null)
            {
                InitializeNewClientInstance();
            }
        }

        /// <summary>
        /// True only when online and the recorded root differs from the settings Root; _lastRoot
        /// starts null, so the first online query synchronizes.
        /// </summary>
        private bool NeedsSyncronization()
        {
            return !_catalogSettingsManager.IsWorkingOffLine && _lastRoot != _catalogSettingsManager.Root;
        }

        /// <summary>
        /// Records the root and URL this call uses and refreshes the configuration's volatile data
        /// for them; the settings Root must have a value, because .Value throws otherwise.
        /// </summary>
        private void SaveRootAndUrlFromCatalogSettings()
        {
            _lastRoot = _catalogSettingsManager.Root;
            _lastUrl = _catalogSettingsManager.BaseUrl;
            _catalog3Configuration.UpdateVolatileDataConfiguration(_lastRoot.Value, _catalogSettingsManager.IsCloud());
        }

        /// <summary>
        /// Restores the settings Root from the _lastRoot field; the lastRoot argument is only
        /// compared. It then prepares the client and sets _lastRoot to lastRoot, or to null when
        /// lastRoot equals actualRoot, which forces synchronization on the next online query.
        /// </summary>
        private void SetLastRoot(Guid? lastRoot, Guid? actualRoot)
        {
            _catalogSettingsManager.Root = _lastRoot;
            InitializeNewClientIfRootOrEnvironmentAreDifferent();
            _lastRoot = lastRoot != actualRoot ? lastRoot : null;
        }

        /// <summary>
        /// Points the settings at root and prepares its client, but leaves _lastRoot unchanged.
        /// </summary>
        private void SetRoot(Guid? root)
        {
            _catalogSettingsManager.Root = root;
            InitializeNewClientIfRootOrEnvironmentAreDifferent();
        }

        /// <summary>
        /// Records the root first, so NeedsSyncronization returns false on later calls, then
        /// synchronizes.
        /// </summary>
        private void SynchronizeRoot(bool syncContent = false, bool forceSync = false)
        {
            SaveRootAndUrlFromCatalogSettings();
            _catalogClient.Value.IsWorkingOffLine = _catalogSettingsManager.IsWorkingOffLine;
            _catalogClient.Value.Synchronize(_lastRoot.Value, syncContent, forceSync);
        }

        /// <summary>
        /// A null Type maps to Objects.NONE; any other Type string must match an Objects member
        /// name exactly, or Enum.Parse throws. A null DeployOnParent becomes false, and Deleted
        /// true becomes 1.
        /// </summary>
        private List<CatalogObject> ConvertToCommonCatalogObjects(List<Cloud.Catalog.Common.CatalogObject> objects)
        {
            return objects.Select(cloneCatalogObject => new CatalogObject(cloneCatalogObject.Id, cloneCatalogObject.ParentId, cloneCatalogObject.Name, (Objects)Enum.Parse(typeof(Objects), cloneCatalogObject.Type == null ? "NONE" : cloneCatalogObject.Type), cloneCatalogObject.DeployOnParent ?? false, cloneCatalogObject.Version)
            {
                Content = cloneCatalogObject.Content,
                ModifiedByUser = cloneCatalogObject.ModifiedByUser,
                IsSystem = cloneCatalogObject.IsSystem,
                IsInProduction = cloneCatalogObject.IsInProduction,
                Deleted = cloneCatalogObject.Deleted ? 1 : 0
            }).ToList();

        }

        /// <summary>
        /// Copies the id, metadata state and development and production change set ids into common
        /// DeploymentObjects.
        /// </summary>
        private List<DeploymentObject> ConvertToCommonDeploymentObjects(List<Cloud.Catalog.Common.DeploymentObject> objects)
        {
            return objects.Select(clonDeploymentObject => new DeploymentObject(clonDeploymentObject.Id, clonDeploymentObject.MetadataState, clonDeploymentObject.DevChangeSetId, clonDeploymentObject.ProdChangeSetId))
                .ToList();
        }

        /// <summary>
        /// Shared body of MarkMetadata and UnMarkMetadata: the unMark flag is passed to the client,
        /// and the method returns true when no exception is thrown.
        /// </summary>
        private bool CommonMarkMetadata(List<Guid> listObjects,
            int metadataState,
            bool unMark)
        {
            Func<bool> execution = () =>
            {
                InitializeNewClientIfRootOrEnvironmentAreDifferent();
                try
                {
                    SaveRootAndUrlFromCatalogSettings();
                    _catalogClient.Value.IsWorkingOffLine = _catalogSettingsManager.IsWorkingOffLine;
                    _catalogClient.Value.MarkMetadata(listObjects, _lastRoot.Value, metadataState, unMark);
                    return true;
                }
                finally
                {
                    _catalogSettingsManager.Notification = null;
                }
            };

            return _exceptionSafeExecutor.ServerHttpExceptionSafeExecutor(execution);
        }

        /// <summary>
        /// Throws CatalogClientNotConfigured unless the cache holds an on-premise client for
        /// onPremiseRoot and a cloud client for cloudRoot.
        /// </summary>
        private void ValidateMigrationConfiguration(Guid onPremiseRoot, Guid cloudRoot)
        {
            if (!_catalogClientInstances.ContainsKey(onPremiseRoot) || !_catalogClientInstances[onPremiseRoot].ContainsKey(OnPremiseEnv))
            {
                throw new CatalogClientNotConfigured($"Cannot find a catalog client instance for workspace {onPremiseRoot.ToString()} in OnPremise environment");
            }

            if (!_catalogClientInstances.ContainsKey(cloudRoot) || !_catalogClientInstances[cloudRoot].ContainsKey(CloudEnv))
            {
                throw new CatalogClientNotConfigured($"Cannot find a catalog client instance for workspace {cloudRoot.ToString()} in Cloud environment");
            }
        }
    }
}
