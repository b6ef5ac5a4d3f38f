/*
 * Acts as a client-side catalog provider that sends changesets, queries and metadata marks to a
 * remote catalog server, and keeps a per-root in-memory cache in step with them. Both constructors
 * end in Constructor, which starts an autosave timer. A synchronous save runs through
 * FilterChanges, which drops objects that match the cache, then ProcessObjects, which applies
 * defaults, tags, XPaths and indexes, then ExecuteChangesetServer. Synchronous writes take a lock
 * on _pendingQueue, wait for the static _runningChangeset flag and flush queued batches before
 * they send. The timer sends batches from _readyToSendQueue and _pendingQueue when no write holds
 * that flag. ValidateIndexesAndTags compares the definition hash stored in the root object's
 * content with the current definition hash, and reindexes the object types that changed.
 */
using Prirenor.Cloud.Catalog.Client.Cache;
using Prirenor.Cloud.Catalog.Client.Interfaces;
using Prirenor.Cloud.Catalog.Client.Persistence;
using Prirenor.Cloud.Catalog.Client.Processor;
using Prirenor.Cloud.Catalog.Client.Processor.XPath;
using Prirenor.Cloud.Catalog.Common;
using Prirenor.Cloud.Catalog.Common.Cloning;
using Prirenor.Cloud.Catalog.Common.Enum;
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
using Microsoft.CSharp.RuntimeBinder;
using ServiceStack.Text;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using System.Timers;

namespace Prirenor.Cloud.Catalog.Client.Provider
{
    /// <summary>
    /// Implements the provider contract against the remote server. Dispose waits for queued and
    /// running changesets before it disposes the store instances.
    /// </summary>
    public class CatalogClientServerProvider : ICatalogClientProvider, IDisposable
	{
		#region Class Members
		private readonly ICatalogLocalStoreManager _storeManager;
		private CatalogObjectBuilder _objectBuilder;
		private ObjectDefinitionManager _definitionManager;
		/// <summary>
		/// Holds changesets that PrepareBatchChangeset merges into one batch. It is also the lock
		/// object for the synchronous server writes in MarkMetadata, ExecuteChangesetSync,
		/// UpdateWorkspaceHash and SynchronizeIndexesAndTags.
		/// </summary>
		private readonly Queue<ClientChangeset> _pendingQueue = new Queue<ClientChangeset>();
		/// <summary>
		/// Holds merged batches waiting to be sent. The timer sends one batch per tick, and
		/// CleanChangesetQueue sends all of them.
		/// </summary>
		private readonly Queue<ClientChangeset> _readyToSendQueue = new Queue<ClientChangeset>();
		private ITagProcessor _tagProcessor;
		private IIndexProcessor _indexProcessor;
		private IXPathProcessor _xpathProcessor;
		private ICatalogClientCache _clientCache;
		private CatalogClientConfiguration _configuration;
		private readonly Lazy<ICloneObjects> _cloneObjects;
		/// <summary>
		/// Set after each online server write. PrepareBatchChangeset holds a small batch back while
		/// less than ChangesetMaxPendingTime milliseconds have passed since then.
		/// </summary>
		private DateTime _lastServerTime = DateTime.MinValue;
        /// <summary>
        /// Compared with ChangesetTimeThreshold in PrepareBatchChangeset. At MinValue the elapsed
        /// time is enormous, so this condition holds nothing back.
        /// </summary>
        private DateTime _lastInsertion = DateTime.MinValue;
		private Timer _autoSaveTimer;
		/// <summary>
		/// Static, so every provider instance in the process shares it. It is true while a
		/// changeset, metadata mark or index sync is being written, and the timer skips its tick
		/// while it is set.
		/// </summary>
		private static bool _runningChangeset = false;
		/// <summary>
		/// WaitForAsyncChangesets polls while this is true. The timer clears it once both queues
		/// are empty, and CleanChangesetQueue clears it after flushing.
		/// </summary>
		private static bool _asyncChangesetOnQueue = false;
        /// <summary>
        /// Static lock and flag shared by all instances. Synchronize returns at once while
        /// _isSyncing is set, unless the caller forces the sync.
        /// </summary>
        private static object _syncGateway = new object();
		private static bool _isSyncing;
		/// <summary>
		/// How long _isSyncing stays set after a sync ends. Unforced calls inside this window
		/// return without contacting the server.
		/// </summary>
		private int _lastSyncIsValidFor_InMiliSeconds = 5000;
		/// <summary>
		/// When true, the server-write helpers skip their server calls, and ExecuteChangesetServer
		/// only reports SaveStarted and SaveSucceeded.
		/// </summary>
		public bool IsWorkingOffLine { get; set; }
		private readonly ICatalogServer _server;
		/// <summary>
		/// Receives each changeset state change together with a status text and an optional
		/// exception.
		/// </summary>
		private Action<ExecuteChangesetStateType, string, Exception> _raiseExecuteChangesetStateChanged;
		/// <summary>
		/// Set by InitializeDatabase and used by Query and ResolveContent. Until it is set, queries
		/// go to the server alone.
		/// </summary>
		private SystemObjects _systemMetadata;
		#endregion

		#region Contructors

		/// <summary>
		/// Builds all collaborators around one ObjectDefinitionManager so they share the same
		/// definition. It also subscribes ValidateIndexesAndTags to InstancePerRootCreated, so each
		/// new root is checked for reindexing.
		/// </summary>
		public CatalogClientServerProvider(CatalogClientConfiguration configuration, Action<ExecuteChangesetStateType, string, Exception> raiseExecuteChangesetStateChanged)
		{
			ObjectDefinitionManager definitionManager = new ObjectDefinitionManager(configuration.ObjectDefinition, configuration.ObjectDefinitionDataVersion);
			_definitionManager = definitionManager;
			_configuration = configuration;
			_server = CatalogServerFactory.BuildCatalogServer(_configuration, definitionManager);
			_tagProcessor = new TagProcessor(definitionManager);
			_storeManager = new CatalogLocalStoreManager(definitionManager, configuration);
			// The cache loads data through _server, so the server has to be built first.
			_clientCache = new CatalogSeverClientCache(_configuration, _server);
			_indexProcessor = new IndexProcessor(definitionManager, _clientCache);
			_xpathProcessor = new XPathProcessor(definitionManager, new ContextValidator(_clientCache));
            // The cloner is created on the first CloneObjects call only.
            _cloneObjects = new Lazy<ICloneObjects>(() => { return new Common.Cloning.CloneObjects(); });
			_configuration.InstancePerRootCreated += ValidateIndexesAndTags;
			_raiseExecuteChangesetStateChanged = raiseExecuteChangesetStateChanged;
			Constructor(definitionManager);
		}

		//Used for internal testing only!
		internal CatalogClientServerProvider(CatalogClientConfiguration configuration, ObjectDefinitionManager objectDefinitionManager, ITagProcessor tagProcessor, IIndexProcessor indexProcessor, IXPathProcessor xpathProcessor, ICatalogLocalStoreManager storeManager, ICatalogClientCache clientCache)
		{
			// This overload takes its collaborators from the caller. It does not assign _server,
			// _cloneObjects or the state callback, and it does not subscribe to
			// InstancePerRootCreated.
			_definitionManager = objectDefinitionManager;
			_configuration = configuration;
			_tagProcessor = tagProcessor;
			_storeManager = storeManager;
			_clientCache = clientCache;
			_indexProcessor = indexProcessor;
			_xpathProcessor = xpathProcessor;
			Constructor(objectDefinitionManager);
		}

		#endregion

		#region Constructor Auxiliar Methods
		/// <summary>
		/// Shared tail of both constructors. It builds the client object builder, starts the
		/// autosave timer at AutoSaveTimerInterval milliseconds and sets ServiceStack serializers.
		/// </summary>
		internal void Constructor(ObjectDefinitionManager objectDefinitionManager)
		{
			this._objectBuilder = CatalogObjectBuilder.ForClient(objectDefinitionManager);

			// System.Timers.Timer raises Elapsed on a thread-pool thread, so autosavetimer_Elapsed
			// can run at the same time as caller threads.
			_autoSaveTimer = new Timer(_configuration.AutoSaveTimerInterval);
			_autoSaveTimer.Elapsed += autosavetimer_Elapsed;
			_autoSaveTimer.Enabled = true;

			//ServiceStack json serialization configuration
			JsConfig<Guid>.SerializeFn = guid => guid.ToString();
			// JsConfig settings are process-wide, so these rules affect every ServiceStack
			// serialization of Guid, Guid? and JsonObject, not only this class's. A null Guid?
			// serializes as null.
			JsConfig<Guid?>.SerializeFn = guid => guid == null ? null : guid.ToString();
			JsConfig<JsonObject>.RawSerializeFn = jObj => JsonSerializerExtension.FixSerialization(jObj);
		}    

        public void SendPendingObjects(Guid root)
        {

        }

        /// <summary>
        /// Reindexes the root by passing "[]" as the old definition, so the differences are taken
        /// against an empty definition. Errors are caught, not thrown. It returns a one-entry map
        /// from root to "EMPTY", "OK" or "ERROR: " plus the message.
        /// </summary>
        public Dictionary<Guid, string> ForceCompleteReindexation(Guid root)
        {
            // Stops the timer and unhooks the root-created handler so neither fires during the
            // reindex. The finally restores both, also on the EMPTY early return.
            _autoSaveTimer.Stop();
            _configuration.InstancePerRootCreated -= ValidateIndexesAndTags;
            var response = new Dictionary<Guid, string>();
            try
            {
                var newChangesetId = _server.GetLastChangeSetId(root);
                var rootObject = _server.GetObjectsByIds(root, new List<Guid>() { root }).FirstOrDefault();
                if (rootObject == null)
                {
                    response.Add(root, "EMPTY");
                    return response;
                }
                // Stamps the server's latest changeset id on the root object before it is passed
                // on.
                rootObject.ChangeSetId = newChangesetId;

                // The new hash is registered on the server together with the current definition by
                // SynchronizeIndexesAndTags.
                var newHash = Hasher.GetHash(this._definitionManager.jsonDefinition);

                var oldJsonDefinition = "[]";

                var objectsToSynchronize = GetObjectsToSynchronizeIndexesAndTags(root, oldJsonDefinition, false);
                SynchronizeIndexesAndTags(root, rootObject, newHash, objectsToSynchronize);
                response.Add(root, "OK");
            }
            catch(Exception e)
            {
                response.Add(root, "ERROR: "+e.Message);
            }
            finally
            {
                _configuration.InstancePerRootCreated += ValidateIndexesAndTags;
                _autoSaveTimer.Start();
            }
            return response;
        }

        /// <summary>
        /// Reads the hash stored under "hash" in the root object's JSON content. With no stored
        /// hash, it only writes the current hash. With a different hash, or with fullIndexing, it
        /// loads the old definition from the server and reindexes the types that changed. Known
        /// catalog exceptions are rethrown as they are, and any other exception is wrapped.
        /// </summary>
        public void ValidateIndexesAndTags(Guid root, bool fullIndexing = false)
        {
            // With reindexing disabled it returns before touching the timer.
            if (_configuration.DisableReIndexation)
            {
                return;
            }
            _autoSaveTimer.Stop();

            try
            {
                // Get Changeset and RootObject
                var newChangesetId = _server.GetLastChangeSetId(root);
                var rootObject = _server.GetObjectsByIds(root, new List<Guid>() { root }).FirstOrDefault();
                if (rootObject == null)
                {
                    return; //no reindex is needed
                }
                rootObject.ChangeSetId = newChangesetId;
                // Null content gives a null hash, which takes the first-time path below.
                var currentContent = rootObject.Content == null ? null : JsonSerializer.DeserializeFromString<JsonObject>(rootObject.Content);
                var currentHash = currentContent == null ? null : currentContent["hash"];

                // Get hash for definition
                var newHash = Hasher.GetHash(this._definitionManager.jsonDefinition);

                // Tags and Index definition has changed
                if (currentHash == null)
                {
                    UpdateWorkspaceHash(root, rootObject, newHash); //Store a hash for the first time, no reindex is required
                }
                else if (currentHash != newHash || fullIndexing)
                {
                    // The data version is part of the server lookup key for the old definition, so
                    // it has to be set.
                    if (this._definitionManager.jsonDefinitionDataVersion == DateTime.MinValue)
                    {
                        throw new CatalogClientException("The JsonDefinitionDataVersion property was not initialized, please specify a valid value");
                    }
                    // GetObjectDefinitionServer throws when the server returns null. An empty
                    // string returns below without reindexing.
                    var oldJsonDefinition = this.GetObjectDefinitionServer(root, currentHash, this._definitionManager.jsonDefinitionDataVersion);

                    if (string.IsNullOrEmpty(oldJsonDefinition))
                    {
                        return; // hash not found definition is null cant do nothing
                    }
                    var objectsToSynchronize = GetObjectsToSynchronizeIndexesAndTags(root, oldJsonDefinition, fullIndexing);

                    // Update by Hash
                    SynchronizeIndexesAndTags(root, rootObject, newHash, objectsToSynchronize);
                }
            }
            catch (CatalogServerException) { throw; }
            catch (CatalogClientHttpException) { throw; }
            catch (CatalogClientException) { throw; }
            catch (Exception e) { throw new CatalogClientException("An unknown error has been thrown in the Catalog 3 Client, please check the inner exception. " + string.Format("Parameters: Root {0}.", root), e); }
            finally
            {
                // Restarts the timer on every path through the try, including the early returns.
                _autoSaveTimer.Start();
            }
		}

		#endregion

		#region Methods	

		/// <summary>
		/// Runs Query. Client exceptions pass through unchanged, and any other exception is wrapped
		/// with the root in its message.
		/// </summary>
		public QueryResponse QueryAsObject(Guid root, string cql, bool deserializeContent = true)
		{
			try
			{
				return Query(root, cql, deserializeContent);
			}
			catch (CatalogClientException)
			{
				throw;
			}
			catch (Exception e)
			{
				throw new CatalogClientException("An unknown error has been thrown in the Catalog 3 Client, please check the inner exception. " +
				  string.Format("Parameters: Root {0}.", root),e);
			}
		}

		/// <summary>
		/// Same as QueryAsObject, but the response is serialized to a JSON string with
		/// ServiceStack.
		/// </summary>
		public string QueryAsString(Guid root, string cql, bool deserializeContent = true)
		{
			try
			{
				return JsonSerializer.SerializeToString(Query(root, cql, deserializeContent));
			}
			catch (CatalogClientException)
			{
				throw;
			}
			catch (Exception e)
			{
                throw new CatalogClientException("An unknown error has been thrown in the Catalog 3 Client, please check the inner exception. " +
				  string.Format("Parameters: Root {0}.", root), e);
			}
		}

		/// <summary>
		/// Sets or clears a metadata state on the objects. The cache is updated before the server
		/// call, and MarkMetadataServer commits it when the server answers OK. Any exception rolls
		/// the cache back for every given id and is rethrown, wrapped when its type is unknown.
		/// </summary>
		public void MarkMetadata(IList<Guid> guidObjects, Guid root, int metadataState, bool unMark = false)
		{
			_autoSaveTimer.Stop();

			// The root id itself has to be in the list.
			if (!guidObjects.Contains(root))
			{
				throw new CatalogClientException("The guid list must contain the workspace object");
			}

			if (!DeploymentServices.CalculatePropertyValidMetadataState(metadataState))
			{
				throw new Exception(string.Format("The value {0} is not a valid Metadata state", metadataState));
			}

			try
			{
				if (!unMark)
				{
					// Update the client IsInProduction property
					var deployed = DeploymentServices.CalculatePropertyIsInProduction(metadataState);
					// Marking: every listed object gets the same IsInProduction value, derived
					// from the new state.
					_clientCache.UpdateDeploymentStateInCache(root, guidObjects, deployed, true);
				}
				else
				{
					// Unmarking: the current states are read from the server, so each object's
					// IsInProduction can be recomputed with this state removed.
					var response = _server.GetMetadataState(root, guidObjects.ToList()).Result;
					var dic = CalculateIsInProductionForUnmarkedObjects(response.Objects, metadataState);
					_clientCache.UpdateDeploymentStateInCache(root, dic[false], false, false);
					_clientCache.UpdateDeploymentStateInCache(root, dic[true], true, false);
				}

				// Waits under the lock until no other write holds the flag, then flushes queued
				// changesets, so the mark reaches the server after earlier changes.
				lock (_pendingQueue)
				{
					// if a changeset is being executed lets wait until its executed and set _runningChangeset = true againg
					while (_runningChangeset)
					{
						System.Threading.Thread.Sleep(100);
					}
					_runningChangeset = true;
					CleanChangesetQueue();

					// MarkMetadataServer clears _runningChangeset in its finally block.
					this.MarkMetadataServer(root, guidObjects.ToList(), metadataState, unMark, DeploymentServices.CalculatePropertyUpdateMetadateStateDetails(metadataState));
				}

				_runningChangeset = false;
			}
			catch (CatalogServerException)
			{
				_clientCache.RollbackDeploymentStateInCache(root, guidObjects);
				throw;
			}
			catch (CatalogClientHttpException)
			{
				_clientCache.RollbackDeploymentStateInCache(root, guidObjects);
				throw;
			}
			catch (CatalogClientException)
			{
				_clientCache.RollbackDeploymentStateInCache(root, guidObjects);
				throw;
			}
			catch (Exception e)
			{
				_clientCache.RollbackDeploymentStateInCache(root, guidObjects);
                throw new CatalogClientException("An unknown error has been thrown in the Catalog 3 Client, please check the inner exception. " +
				  string.Format("Parameters: Root {0}.", root),e);
			}
			finally
			{
				_autoSaveTimer.Start();
			}
		}

		/// <summary>
		/// Pulls the objects changed on the server since the cached root's changeset id. It then
		/// updates the cached root, so the next call asks only for newer changes. A root not yet in
		/// Instances is added there, and InstancePerRootCreatedHandler is invoked with false.
		/// </summary>
		public void Synchronize(Guid root, bool syncContent = false, bool forceSync = false)
		{
            if (!forceSync && _isSyncing)
			{
				return;
			}

			lock (_syncGateway)
			{
				_isSyncing = true;

				try
				{
					// The cache entry for the root has to be a RootLocalServerCache, or the cast
					// throws InvalidCastException.
					RootLocalServerCache rootCache = (RootLocalServerCache)_clientCache[root];

					// Get last changeset
					var rootCacheObj = rootCache.Get(root, root);
					int changesetId = rootCacheObj.ChangeSetId;

					// Synchronize Tree
					var response = _server.SyncObjectTree(root.ToString(), changesetId).Result;

					// The handler receives every object the server returned, including the root.
					_configuration.OnSyncObjectsTreeHandler?.Invoke(response.Objects);
					
					// Update RootCache ChangesetId
					var rootResponse = response.Objects.Where(x => x.Id == root).SingleOrDefault();
					if (rootResponse != null)
					{
						rootCache.UpdateObjectInCache(rootResponse);
					}
				}
				finally
				{
					// Clears _isSyncing only after the validity delay, on a background task. This
					// also happens when the sync threw, so a failed sync still blocks unforced
					// calls for that window.
					Task.Run(() =>
					{
						System.Threading.Thread.Sleep(_lastSyncIsValidFor_InMiliSeconds);
                        _isSyncing = false;
                    });
				}
			}

			// Add the root to the configuration
			if (!_configuration.Instances.Contains(root))
			{
				_configuration.Instances.Add(root);

				if (_configuration.InstancePerRootCreatedHandler != null)
					_configuration.InstancePerRootCreatedHandler(root, false);
			}
		}

		/// <summary>
		/// Returns the objects that differ from their cached copies. An object is kept without
		/// hashing when it is not cached, is deleted, or differs in ParentId, Name or
		/// DeployOnParent. Otherwise it is kept only when its SHA-256 content hash differs from the
		/// cached HashCode. Example: same name and parent with unchanged content gives equal
		/// hashes, so the object is dropped.
		/// </summary>
		public List<CatalogObject> FilterChanges(Guid root, List<CatalogObject> objects)
		{
			try
			{
				//Initialize the return value
				List<CatalogObject> changedObjects = new List<CatalogObject>();
				RootLocalServerCache rootCache = (RootLocalServerCache)_clientCache[root];

				foreach (var catalogObject in objects)
				{
					var cachedObject = rootCache.ContainsKey(catalogObject.Id) ? rootCache[catalogObject.Id] : null;

					if (cachedObject == null || catalogObject.ParentId != cachedObject.ParentId || catalogObject.Deleted || catalogObject.Name != cachedObject.Name  || catalogObject.DeployOnParent != cachedObject.DeployOnParent)
					{
						//It's a new object or its hash has changed and should be added to the result list.	                
						changedObjects.Add(catalogObject);
						continue;
					}
					
					// Writes HashCode onto the caller's object, and it is null when Content is
					// null. Callers therefore see the new hash on kept and dropped objects alike.
					catalogObject.HashCode = catalogObject.Content != null ? Utils.GetSHA256Code(catalogObject.Content) : null;				

					//Evaluate if the hash needs to be recalculated
					if (cachedObject == null || cachedObject.HashCode != catalogObject.HashCode)
					{
						//It's a new object or its hash has changed and should be added to the result list.	                
						changedObjects.Add(catalogObject);
					}
				}

				return changedObjects;
			}
			catch (Exception)
			{
				throw;
			}
		}

		/// <summary>
		/// The system metadata is stored in one field per provider, not per root. A later call for
		/// another root replaces it for Query and ResolveContent.
		/// </summary>
		public void InitializeDatabase(Guid root, string json)
		{			
			_systemMetadata = new SystemObjects(_tagProcessor, json, _configuration.ObjectDefinition,_configuration.ObjectDefinitionDataVersion, root);
			_clientCache.SetSystemMetadata(root, _systemMetadata);
		}

		public void CleanLocalStorage(Guid root)
		{
			throw new NotImplementedException("This method can be used only for projects with local db");
		}

		public List<CatalogObject> GetSourceObjectReferences(IList<Guid> guidObjects, Guid root)
		{
			// The id list is sent as a JSON array, and the call blocks on the server task.
			string objectsInString = JsonSerializer.SerializeToString(guidObjects);
			return _server.GetSourceObjectReferences(objectsInString, root).Result.Objects;
		}

		public List<CatalogObject> GetTargetObjectReferences(IList<Guid> guidObjects, Guid root)
		{
			string objectsInString = JsonSerializer.SerializeToString(guidObjects);
			return _server.GetTargetObjectReferences(objectsInString, root).Result.Objects;
		}

		/// <summary>
		/// For each id, collects the ids of its children tree from the server and sends the map
		/// from id to children ids as JSON. It returns the server's per-id verdict. A duplicate id
		/// in guidObjects makes Dictionary.Add throw ArgumentException.
		/// </summary>
		public Dictionary<Guid, bool> ValidateReferences(IList<Guid> guidObjects, Guid root)
		{
			WaitForAsyncChangesets();

			//Get dependencies tree from server
			Dictionary<Guid, List<Guid>> listElements = new Dictionary<Guid, List<Guid>>();
			foreach (var item in guidObjects)
			{
				listElements.Add(item, _server.GetChildrenTree(new List<Guid> { item }, root).ChildrenTree.Select(x => x.Id).ToList());
			}
			string listElementsString = JsonSerializer.SerializeToString(listElements);
			return this._server.ValidateReferences(listElementsString, root).Result.ReferencesDictionary;
		}

		public bool CanBeDeleted(Guid guidObject, Guid root)
		{
			// Waits for queued async changesets first, so the server sees them before it checks
			// the object's whole children tree.
			WaitForAsyncChangesets();
			var objectIdList = _server.GetChildrenTree(new List<Guid> { guidObject }, root).ChildrenTree.Select(x => x.Id).ToList();
			var childrenElementsString = JsonSerializer.SerializeToString(objectIdList);
			return this._server.CanBeDeleted(childrenElementsString, root).Result.CanBeDeleted;
		}

		/// <summary>
		/// Follows the chain from the object's children tree, to the objects referencing those ids,
		/// to their parents. Each parent gets its tags, and the parents are returned as JSON.
		/// </summary>
		public string GetCompleteDependencyTree(Guid guidObject, Guid root)
		{
			WaitForAsyncChangesets();
			//Get source object references
			var objectIdList = _server.GetChildrenTree(new List<Guid> { guidObject }, root).ChildrenTree;
			List <CatalogObject> objectResultList = this.GetSourceObjectReferences(objectIdList.Select(x=>x.Id).ToList(), root); 
			List<CatalogObject> parentsResultList = this._server.GetParentsList(root, objectResultList.Select(r => r.Id).ToList(), "");
			// Update its tags
			var parentsTags = _server.GetObjectTags(parentsResultList, root);
			foreach (var objectResult in parentsResultList)
			{
				var objectTags = parentsTags.Where(t => t.ObjectId == objectResult.Id).ToList();
				// Objects without tags get null rather than an empty list.
				objectResult.Tags = objectTags.Any() ? objectTags : null;
			}
			return JsonSerializer.SerializeToString(parentsResultList);
		}
		
		public List<CatalogObject> GetParentsList(IList<Guid> objectIdList, Guid root)
		{
			return _server.GetParentsList(root,objectIdList, "");
		}

		public List<CatalogObject> GetChildrenList(IList<Guid> objectIdList, Guid root)
		{
			return _server.GetChildrenTree(objectIdList, root).ChildrenTree;
		}

		public List<CatalogObject> GetDeployOnParentDependenciesList(IList<Guid> objectIdList, Guid root)
		{
			// The extra flags select deploy-on-parent dependencies instead of the plain children
			// tree.
			return _server.GetChildrenTree(objectIdList, root,false,true).ChildrenTree;
		}

		public List<CatalogObject> GetLastModifiedData(Guid root,int changesetId=0)
		{
			throw new NotImplementedException("This method can be used only for projects with local db");
		}

		public ExportImportPackage GetPackage(Guid root, int changesetId = 0, bool includeDeletedObjects = false, int? page = null, List<int> includeObjectTypes = null, List<int> excludeObjectTypes = null, int? objectByPackage = null)
		{
			// Waits for queued async changesets so the package includes them.
			WaitForAsyncChangesets();
			return _server.GetPackage(root, changesetId, includeDeletedObjects, page, includeObjectTypes, excludeObjectTypes, objectByPackage).Result;
		}

		public void ExecuteDeploymentExport(Guid root, Common.Deployment.ExportConfig exportConfig)
		{
			WaitForAsyncChangesets();
			_server.ExecuteDeploymentExport(root, exportConfig);
		}

		public Common.Deployment.DeploymentStatus CheckDeploymentExport(Guid root)
		{
			WaitForAsyncChangesets();
			return _server.CheckDeploymentExport(root).Result;
		}

		public ExportImportPackage QueryDeploymentExport(Guid root, bool includeDeletedObjects, int? page = null, int? objectByPackage = null)
		{
			WaitForAsyncChangesets();
			return _server.QueryDeploymentExport(root, includeDeletedObjects, page, objectByPackage).Result;
		}

		public ExportImportPackage QueryDeploymentExportByStream(Guid root, bool includeDeletedObjects)
		{
			WaitForAsyncChangesets();
			return _server.QueryDeploymentExportByStream(root, includeDeletedObjects).Result;
		}

		public int GetLastChangesetForRoot(Guid root)
		{
			return this._server.GetLastChangeSetId(root);
		}

		/// <summary>
		/// Loads the input objects for cloneLevel, has the server load their dependencies, and
		/// clones them, with the cloner filling clonedIds with old-to-new ids. The response mapping
		/// keeps only the entries for ids the caller passed. With executeChangeSet set, the clones
		/// are saved through ExecuteChangesetSync before this returns.
		/// </summary>
		public CloneObjectsResponse CloneObjects(Guid rootObject, IList<Guid> objectIdList, bool executeChangeSet, ResponseType responseType = ResponseType.ObjectList, CloneLevel cloneLevel = CloneLevel.Children)
		{
			var clonedIds = new Dictionary<Guid, Guid>();
			List<CatalogObject> objects;
			var input = GetClonningInput(rootObject, objectIdList, cloneLevel);
			var catalogDependencies = _server.LoadCatalogDependencies(input, rootObject);
			// The dynamic cast makes the Clone overload be chosen from the runtime type of the
			// loaded dependencies.
			objects = _cloneObjects.Value.Clone((dynamic)catalogDependencies, ref clonedIds);
			if (executeChangeSet)
			{
				this.ExecuteChangesetSync(rootObject, objects);
			}
			// Exactly one of Objects and JsonObjects is filled, depending on responseType, and the
			// other stays null.
			var response = new CloneObjectsResponse
			{
				Type = CatalogResponse.ResponseType.OK,
				Objects = (responseType == ResponseType.ObjectList) ? objects : null,
				JsonObjects = (responseType == ResponseType.Json) ? JsonSerializer.SerializeToString(objects) : null,
				ClonedGuidMapping = clonedIds.Where(x => objectIdList.Contains(x.Key)).ToDictionary(i => i.Key, i => i.Value)
            };
			return response;
		}
		
		public void ExecuteChangesetAsync(Guid root, string changes, CatalogObjectBuilder.ContentTypeDeserializer contentType)
		{
			throw new NotImplementedException("This method can be used only for projects with local db");
		}

		/// <summary>
		/// Saves synchronously. It takes the server's latest changeset id first, filters out
		/// unchanged objects and processes the rest. Under the write lock it then flushes queued
		/// changesets, sends this one and stores the returned changeset id on the cached root. On
		/// any exception the objects are removed from the cache and the error is rethrown, wrapped
		/// when its type is unknown.
		/// </summary>
		public void ExecuteChangesetSync(Guid root, List<CatalogObject> objects, bool validateXpaths = true, bool executeInBatch = false)
		{
			_autoSaveTimer.Stop();

			// A null or empty list throws before the try, so the timer stays stopped.
			if (objects == null || objects.Count == 0)
			{
				throw new CatalogNoObjectsFoundInChangesetException();
			}

			try
			{
				if (_configuration.EvaluateDeploymentStateOnDelete)
				{
					EvaluateDeploymentStateOnDelete(objects.Where(x => x.Deleted).Select(x => x.Id));
				}

				//Get a changeset id from the server.
				var changesetId = _server.GetLastChangeSetId(root);

				//Sync the objects
				objects = FilterChanges(root, objects);

				//Process the objects
				ProcessObjects(root, objects, false, validateXpaths);

				#region Update Queues and values

				lock (_pendingQueue)
				{
					// if a changeset is being executed lets wait until its executed and set _runningChangeset = true againg
					while (_runningChangeset)
					{
						System.Threading.Thread.Sleep(100);
					}
					_runningChangeset = true;
					CleanChangesetQueue();

					// The response is null when working offline or after a conflict, and in that
					// case the cached root keeps its old changeset id.
					var response = this.ExecuteChangesetServer(root, changesetId, objects, executeInBatch);

					RootLocalServerCache rootCache = (RootLocalServerCache)_clientCache[root];
					var rootObject = rootCache.Get(root, root);

					if (response != null && rootObject != null)
					{
						// Update any object that should be in the Cache, as the new rooObject(workspace object)
						rootObject.ChangeSetId = response.ChangesetId;
						rootCache.Set(rootObject);
					}
				}

				#endregion

				// The handler receives only the objects that passed FilterChanges.
				_configuration.OnSyncObjectsTreeHandler?.Invoke(objects);

				_runningChangeset = false;
			}
			catch (CatalogServerException)
			{
				// By this point objects may be the filtered list, so only those objects are
				// removed from the cache.
				_clientCache.RemoveObjectsInCache(root, objects);
				throw;
			}
			catch (CatalogClientHttpException)
			{
				_clientCache.RemoveObjectsInCache(root, objects);
				throw;
			}
			catch (CatalogClientException)
			{
				_clientCache.RemoveObjectsInCache(root, objects);
				throw;
			}
			catch (Exception e)
			{
				_clientCache.RemoveObjectsInCache(root, objects);
                throw new CatalogClientException("An unknown error has been thrown in the Catalog 3 Client, please check the inner exception. " +
                  string.Format("Parameters: Root {0}.", root), e);
			}
			finally
			{
				_autoSaveTimer.Start();
			}
		}

		#region Database
		public string BuildJsonStoreDataBaseLocal(Guid root)
		{
			throw new NotImplementedException();
		}
		public DataTable ExecuteSqliteQuery(Guid root, string query)
		{
			throw new NotImplementedException();
		}
		#endregion


		/// <summary>
		/// Passes the provider's current system metadata, which is null until InitializeDatabase
		/// has run.
		/// </summary>
		public string ResolveContent(Guid rootObject, string objects)
		{
			var response = _server.ResolveContent(rootObject.ToString(), objects, _systemMetadata).Result;
			return response;
		}
		
		#endregion

		#region Private Methods

		/// <summary>
		/// Syncs the root and asks the host to create the database when no system metadata exists,
		/// then queries the system metadata locally. If the CQL mentions pagination, orderBy or
		/// children, the local result is sent to the server and the server response is returned
		/// unchanged. Otherwise the server result is merged with a non-empty local result.
		/// </summary>
		private QueryResponse Query(Guid root, string cql, bool deserializeContent)
		{
			Synchronize(root);
			if (_systemMetadata == null && _configuration.DatabaseCreatedHandler != null)
            {
                _configuration.DatabaseCreatedHandler.Invoke();
            }
            List<CatalogObject> result = null;
			if (_systemMetadata != null)
			{
				result = _systemMetadata.QueryAsJson(cql);
			}

			// This is a plain substring test, so any occurrence of these words in the query text
			// selects the complete-result path.
			var returnCompleteResult = cql.Contains("pagination") || cql.Contains("orderBy") || cql.Contains("children");

			var serverResponse = _server.Query(root, cql, deserializeContent, returnCompleteResult ? result : null);

			if ((result == null || result.Count == 0) || returnCompleteResult)
			{
				return serverResponse;
			}

			return _systemMetadata.MergeObjects(serverResponse.Objects, result);
		}

		/// <summary>
		/// Registers the current definition under the hash on the server and writes the hash into
		/// the root object's content. It then sends that root under the write lock, marked as
		/// modified by "Upgrader".
		/// </summary>
		private void UpdateWorkspaceHash(Guid root, CatalogObject rootObject, string hash)
		{
			try
			{
				AddObjectDefinitionServer(root, hash, _definitionManager.jsonDefinition, _definitionManager.jsonDefinitionDataVersion);
				var changesetId = _server.GetLastChangeSetId(root);
				var objectsToUpdate = UpdateLocalWorkspaceHash(root, rootObject, hash);
				foreach (var obj in objectsToUpdate)
				{
					obj.ModifiedByUser = "Upgrader";
				}

				lock (_pendingQueue)
				{
					// if a changeset is being executed lets wait until its executed and set _runningChangeset = true againg
					while (_runningChangeset)
					{
						System.Threading.Thread.Sleep(100);
					}
					_runningChangeset = true;
					CleanChangesetQueue();

					ExecuteChangesetServer(root, changesetId, objectsToUpdate, false);
				}
				_runningChangeset = false;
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
		/// Chooses the clone input: the children tree, the deploy-on-parent tree, or only the
		/// listed objects. Any other CloneLevel gives an empty list.
		/// </summary>
		private List<CatalogObject> GetClonningInput(Guid rootObject, IList<Guid> objectIdList, CloneLevel cloneLevel)
		{
			var objects = new List<CatalogObject>();
			switch (cloneLevel)
			{
				case CloneLevel.Children:
					objects = _server.GetChildrenTree(objectIdList, rootObject, true, false).ChildrenTree;
					break;
				case CloneLevel.DeployOnParent:
					objects = _server.GetChildrenTree(objectIdList, rootObject, true, true).ChildrenTree;
					break;
				case CloneLevel.OnlyInput:
					objects.AddRange(_server.GetObjectsByIds(rootObject, objectIdList.ToList()));
					break;
			}
			return objects;
		}

		/// <summary>
		/// Registers the definition for the hash, then sends the reindexed objects under the write
		/// lock after flushing queued changesets.
		/// </summary>
		private void SynchronizeIndexesAndTags(Guid root, CatalogObject rootObject, string hash, List<CatalogObject> objects)
		{
			try
			{
				AddObjectDefinitionServer(root, hash, _definitionManager.jsonDefinition, _definitionManager.jsonDefinitionDataVersion);

				lock (_pendingQueue)
				{
					// if a changeset is being executed lets wait until its executed and set _runningChangeset = true againg
					while (_runningChangeset)
					{
						System.Threading.Thread.Sleep(100);
					}
					_runningChangeset = true;
					CleanChangesetQueue();

					SynchronizeIndexesServer(root, hash, objects);
				}
				_runningChangeset = false;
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
		/// Asks the definition manager which object types differ from oldJsonDefinition. It loads
		/// those objects from the server, reruns tag processing on each and index processing on all
		/// of them, and returns them. When no types differ it returns an empty list without a
		/// server call.
		/// </summary>
		private List<CatalogObject> GetObjectsToSynchronizeIndexesAndTags(Guid root, string oldJsonDefinition, bool fullIndexing = false)
		{
			//Get Definition to reindex in server. 
			var objectTypesToReindex = this._definitionManager.GetDefinitionDifferences(oldJsonDefinition, fullIndexing);

			//Get the objects and reindex.
			if (!objectTypesToReindex.Any()) { return new List<CatalogObject>(); }
			var objectsToUpdate = this._server.GetObjectsByTypes(root, objectTypesToReindex);
			objectsToUpdate = this._server.GetObjectsByTypes(root, objectTypesToReindex);

			foreach (var obj in objectsToUpdate)
			{
				this._tagProcessor.Process(obj);
			}
			this._indexProcessor.Process(root, objectsToUpdate, true);

			return objectsToUpdate;
		}

		/// <summary>
		/// Sets "hash" in the root content, rebuilds the content string, and passes the root
		/// through FilterChanges and ProcessObjects.
		/// </summary>
		private List<CatalogObject> UpdateLocalWorkspaceHash(Guid root, CatalogObject rootObject, string hash)
		{
			var jsonObject = rootObject.Content == null ? new JsonObject() : JsonSerializer.DeserializeFromString<JsonObject>(rootObject.Content);
			jsonObject["hash"] = hash;
			List<string> stringSegments = new List<string>();

			// Each value is written as a quoted JSON string. For lastDeploymentDllVersion, dots
			// become dashes, so "1.2.3" is stored as "1-2-3".
			foreach (var item in jsonObject.ToStringDictionary())
			{
				
			if (item.Key.Equals("lastDeploymentDllVersion", StringComparison.InvariantCultureIgnoreCase))
					stringSegments.Add($@"""{item.Key}"":""{item.Value.Replace(@".","-")}""");
				else
					stringSegments.Add($@"""{item.Key}"":""{item.Value}""");
			}

			//We need to preserve the original content to ensure that only the hash has changed
			rootObject.Content = "{" + string.Join(",", stringSegments) + "}";			

			var objectsToUpdate = new List<CatalogObject>() { rootObject };
			// The root is dropped here if its name, parent, flags and content hash match the
			// cache.
			objectsToUpdate = FilterChanges(root, objectsToUpdate);
			ProcessObjects(root, objectsToUpdate);
			return objectsToUpdate;
		}

		private string BuildJsonRegisterException(Guid root, string messageException)
		{
			return JsonSerializer.SerializeToString(new { root = root.ToString(), exception = messageException });
		}

		/// <summary>
		/// Groups the objects by current metadata state and computes each group's IsInProduction
		/// with the given state bits cleared. Example: state 5 (binary 101) with stateToUnmark 4
		/// gives (5|4)^4 = 1, and the group's ids go to dic[CalculatePropertyIsInProduction(1)].
		/// </summary>
		private Dictionary<bool, List<Guid>> CalculateIsInProductionForUnmarkedObjects(List<DeploymentObject> deploymentObjects, int stateToUnmark)
		{
			// Get deployment state for unmark objects
			// Group by metadata state
			var response = deploymentObjects.GroupBy(o => o.MetadataState).ToDictionary(g => g.Key, g => g.Select(o => o.Id).ToList());

			var dic = new Dictionary<bool, List<Guid>>();
			// Both keys are present from the start, so callers can read dic[true] and dic[false]
			// even when a group is empty.
			dic.Add(true, new List<Guid>());
			dic.Add(false, new List<Guid>());

			// Get deployment state for each group as if its state were unmarked
			bool deploymentState = false;
			foreach (var key in response.Keys)
			{
				deploymentState = DeploymentServices.CalculatePropertyIsInProduction((key | stateToUnmark) ^ stateToUnmark);
				dic[deploymentState].AddRange(response[key]);
			}

			return dic;
		}

		/// <summary>
		/// Reads AutomaticResolveMode from the static configuration instance, not from
		/// _configuration. In automatic mode it resends the same objects with the server's latest
		/// changeset id, and a repeated conflict recurses through ExecuteChangesetServer. Otherwise
		/// it throws CatalogConflictChangeSet with the original id.
		/// </summary>
		private void RaiseChangesetConflicts(Guid root, List<CatalogObject> objects, int changesetId)
		{
			if (CatalogClientConfiguration.Instance.AutomaticResolveMode)
			{
				var actualChangesetId = _server.GetLastChangeSetId(root);
				this.ExecuteChangesetServer(root, actualChangesetId, objects);
			}
			else
			{
				throw new CatalogConflictChangeSet(changesetId);
			}
		}

		/// <summary>
		/// Sums the object counts over a snapshot of the pending changesets.
		/// </summary>
		int CountPendingChangesetObjects()
		{
			var count = 0;

			foreach (ClientChangeset cs in _pendingQueue.ToArray())
			{
				count += cs.Objects.Count;
			}

			return count;
		}

		/// <summary>
		/// Returns null when nothing is pending. It also returns null when the count is below
		/// ChangesetObjectsThreshold and both elapsed times are below their limits. Example: 3
		/// objects with a threshold of 10, 200 ms since the last insertion against a limit of 1000,
		/// and a recent server call give null. Otherwise it merges all queued changesets into one.
		/// </summary>
		private ClientChangeset PrepareBatchChangeset()
		{
            var nowTime = DateTime.Now;
            var objectsTobeSaved = CountPendingChangesetObjects();
            if (objectsTobeSaved == 0 || (objectsTobeSaved < _configuration.ChangesetObjectsThreshold && (nowTime.Subtract(_lastInsertion).TotalMilliseconds < _configuration.ChangesetTimeThreshold && (nowTime.Subtract(_lastServerTime).TotalMilliseconds) < _configuration.ChangesetMaxPendingTime)))
            {
                return null;
            }
			// Starting at int.MaxValue lets Math.Min in MergeObjects keep the smallest changeset
			// id among the merged changesets.
			var res = new ClientChangeset() { ChangesetId = int.MaxValue };		
			lock (_pendingQueue)
			{
				while (_pendingQueue.Count > 0)
				{
					res = MergeObjects(res, _pendingQueue.Dequeue());
				}			
			}
			return res;
		}

		/// <summary>
		/// Merges two changesets by object id, with objects from b replacing same-id objects from
		/// a. Root comes from b, and the changeset id is the smaller one. Example: ids 12 and 9
		/// give 9.
		/// </summary>
		private ClientChangeset MergeObjects(ClientChangeset a, ClientChangeset b)
		{
			var res = new ClientChangeset() { ChangesetId = Math.Min(a.ChangesetId, b.ChangesetId), Root = b.Root };
			var objContainer = new Dictionary<Guid, CatalogObject>();

			foreach (CatalogObject co in a.Objects)
			{
				if (!objContainer.ContainsKey(co.Id))
					objContainer.Add(co.Id, co);
				objContainer[co.Id] = co;
			}
			foreach (CatalogObject co in b.Objects)
			{
				if (!objContainer.ContainsKey(co.Id))
					objContainer.Add(co.Id, co);
				objContainer[co.Id] = co;
			}
			res.Objects = objContainer.Values.ToList();
			return res;
		}

		/// <summary>
		/// Sends one changeset and reports its progress through the state callback. OK raises
		/// ChangesetApplied, calls the completion handler and returns the response. CONFLICT is
		/// resolved or thrown by RaiseChangesetConflicts and returns null. Offline mode and other
		/// response types raise SaveSucceeded and return null. The finally clears
		/// _runningChangeset, even for callers that set it.
		/// </summary>
		private ExecuteChangesetResponse ExecuteChangesetServer(Guid root, int changesetId, List<CatalogObject> objects, bool executeInBatch = false)
		{
			try
			{
                _raiseExecuteChangesetStateChanged(ExecuteChangesetStateType.SaveStarted, "Ok", null);

				if (!this.IsWorkingOffLine)
				{
                    _raiseExecuteChangesetStateChanged(ExecuteChangesetStateType.SendingChangeset, "Ok", null);

                    var response = _server.ExecuteChangeSet(root.ToString(), changesetId, objects, executeInBatch).Result;
					this._lastServerTime = DateTime.Now;

                    if (response.Type == CatalogResponse.ResponseType.OK)
                    {
                        _raiseExecuteChangesetStateChanged(ExecuteChangesetStateType.ChangesetApplied, "Ok", null);
                        _configuration.ExecuteChangesetCompleteHandler?.Invoke(objects);
                        return response;
                    }

					if (response.Type == CatalogResponse.ResponseType.CONFLICT)
					{
						//Apply changes - all
						RaiseChangesetConflicts(root, objects, changesetId);
						return null;
					}
				}
                _raiseExecuteChangesetStateChanged(ExecuteChangesetStateType.SaveSucceeded, "Ok", null);
				return null;
			}
			catch (CatalogClientException cex)
			{
                _raiseExecuteChangesetStateChanged(ExecuteChangesetStateType.SaveFailed, "Failed", cex);
				throw;
			}
			catch (Exception e)
			{
                // The wrapped exception goes only to the state callback, and the caller receives
                // the original exception.
                CatalogClientException newEx = new CatalogClientException("An unknown error has been thrown in the Catalog 3 Client, please check the inner exception. " + string.Format("Parameters: Root {0}, ChangeSet {1}.", root, changesetId), e);
                _raiseExecuteChangesetStateChanged(ExecuteChangesetStateType.UnexpectedError, "Failed", newEx);
                throw;
			}
			finally
			{
				_runningChangeset = false;
			}
		}

		/// <summary>
		/// Commits the optimistic cache change only when the server answers OK. Offline mode and
		/// other responses leave the cache uncommitted.
		/// </summary>
		private void MarkMetadataServer(Guid root, List<Guid> objects, int metadataState, bool unMark, bool updateDetails)
		{
			try
			{
				if (!this.IsWorkingOffLine)
				{
					var response = _server.MarkMetadata(root.ToString(), objects, metadataState, unMark, updateDetails).Result;
					this._lastServerTime = DateTime.Now;

					// If the response is ok commit new value in cache
					if (response.Type == CatalogResponse.ResponseType.OK)
					{
						_clientCache.CommitDeploymentStateInCache(root, objects);
					}
				}
			}
			catch (CatalogClientException ex)
			{
				throw ex;
			}
			catch (Exception e)
			{
                throw new CatalogClientException("An unknown error has been thrown in the Catalog 3 Client, please check the inner exception. " +
				  string.Format("Parameters: Root {0}.", root), e);
			}
			finally
			{
				_runningChangeset = false;
			}
		}

		/// <summary>
		/// Sends the objects to the server, wrapped in an ObjectsToSynchronize JSON document,
		/// together with the hash. Nothing is sent when working offline.
		/// </summary>
		private void SynchronizeIndexesServer(Guid root, string hash, List<CatalogObject> objects)
		{
			try
			{
				if (!this.IsWorkingOffLine)
				{
					var _objectstoSync = new ObjectsToSynchronize
					{
						Objects = objects
					};

					_server.SynchronizeIndexes(root.ToString(), hash, JsonSerializer.SerializeToString(_objectstoSync));

					this._lastServerTime = DateTime.Now;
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
		/// Registers a definition with its hash and data version on the server. Nothing is sent
		/// when working offline.
		/// </summary>
		private void AddObjectDefinitionServer(Guid rootObject, string hash, string objDefinition, DateTime dataVersion)
		{
			try
			{
				if (!this.IsWorkingOffLine)
				{
					this._server.AddObjectDefinition(rootObject, hash, objDefinition, dataVersion);
					this._lastServerTime = DateTime.Now;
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
		/// Runs even when working offline, and a null definition from the server throws
		/// CatalogClientException.
		/// </summary>
		private string GetObjectDefinitionServer(Guid rootObject, string hash, DateTime dataVersion)
		{
			try
			{
				this._lastServerTime = DateTime.Now;
				var objDefinition = this._server.GetObjectDefinition(rootObject, hash, dataVersion).Result;

				if (objDefinition == null)
				{
					throw new CatalogClientException(string.Format("Object definition for hash {0} does not exists.", hash));
				}

				return objDefinition;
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
		#endregion

		#region Lists methods

		/// <summary>
		/// Skips the tick when a write holds the flag. Otherwise it sets the flag, moves a merged
		/// batch into _readyToSendQueue when that queue is empty, and sends at most one batch per
		/// tick. It clears _asyncChangesetOnQueue once both queues are empty.
		/// </summary>
		private void autosavetimer_Elapsed(object sender, ElapsedEventArgs e)
		{
			if (_runningChangeset)
				return;

			_runningChangeset = true;

			// The idea here is only loop the queue when there is something in it.			
			if (_readyToSendQueue.Count == 0 && _pendingQueue.Count > 0)
			{
				var ncs = PrepareBatchChangeset();
				if (ncs != null) //It won't prepare a changeset under some conditions.
					_readyToSendQueue.Enqueue(ncs);
			}

			if (_readyToSendQueue.Count > 0)
			{
				var nc = _readyToSendQueue.Dequeue();
				ExecuteChangesetServer(nc.Root, nc.ChangesetId, nc.Objects);
			}

			if (_readyToSendQueue.Count == 0 && _pendingQueue.Count == 0)
			{
				_asyncChangesetOnQueue = false;
			}

			_runningChangeset = false;
		}
		#endregion		

		#region Private Methods
		/// <summary>
		/// Puts the objects into the cache before validating them. If the name check throws, they
		/// remain cached until a caller's catch removes them, as ExecuteChangesetSync's catch does.
		/// </summary>
		private void ProcessObjects(Guid root, List<CatalogObject> objects, bool isSystemMetadata = false, bool validateXpaths = true)
		{
			_clientCache.UpdateObjectsInCache(root, objects);
			foreach (var catalogObject in objects)
			{			
				SetDefaultOrPreviousData(root, catalogObject, isSystemMetadata);
				// Merge actions on objects that are not deleted need a name, while deletes and
				// other actions may have none.
				if (string.IsNullOrEmpty(catalogObject.Name) && catalogObject.Action == CatalogObject.ObjectAction.Merge && !catalogObject.Deleted)
				{
					throw new MissingFieldException(string.Format("Object Name is required, objetId: {0}, type: {1}", catalogObject.Id, catalogObject.Type));
				}
				_tagProcessor.Process(catalogObject);
				// XPath processing gets the whole list as context, so references between objects
				// in the same changeset can be resolved.
				_xpathProcessor.Process(root, catalogObject, null, objects);
			}

			// System metadata objects skip index processing.
			if (!isSystemMetadata)
			{
				_indexProcessor.Process(root, objects);
			}           
		}
		
		private void EvaluateDeploymentStateOnDelete(IEnumerable<Guid> objectsToDelete)
		{
			throw new NotImplementedException("This method can be used only for projects with local db");
		}		

		/// <summary>
		/// Sends every ready batch, then whatever PrepareBatchChangeset lets through, which may
		/// still hold back a small recent batch. Afterwards it clears _asyncChangesetOnQueue.
		/// </summary>
		private void CleanChangesetQueue()
		{
			while (_readyToSendQueue.Count > 0)
			{
				var nc = _readyToSendQueue.Dequeue();
				this.ExecuteChangesetServer(nc.Root, nc.ChangesetId, nc.Objects);
			}
			//Clean all remaining changes in the queue
			var ncs = PrepareBatchChangeset();
			if (ncs != null)
			{
				this.ExecuteChangesetServer(ncs.Root, ncs.ChangesetId, ncs.Objects);
			}

			//Stop the background thread
			_asyncChangesetOnQueue = false;
		}

		/// <summary>
		/// Polls every 100 ms with no timeout.
		/// </summary>
		private void WaitForAsyncChangesets()
		{
			while (_asyncChangesetOnQueue)
			{
				System.Threading.Thread.Sleep(100);
			}
		}

		/// <summary>
		/// Expects a "changeSet" array and returns null when it is absent. An entry with action
		/// "delete" expands its "ids" into deleted stubs, and Guid.Parse throws on a malformed id.
		/// Other entries are built by the object builder and bound to the root.
		/// </summary>
		private List<CatalogObject> DeserializeChanges(string text, Guid root, CatalogObjectBuilder.ContentTypeDeserializer contentType)
		{
			var jsonObject = JsonSerializer.DeserializeFromString<JsonObject>(text);
			var changeSet = jsonObject.Get<JsonArrayObjects>("changeSet");
			if (changeSet == null)
			{
				return null;
			}

			var result = new List<CatalogObject>();

			foreach (var obj in changeSet)
			{
                if (obj.Get("action") == "delete")
                {
                    var ids = obj.Get<List<string>>("ids");
                    result.AddRange(ids.Select(id => new CatalogObject { Id = Guid.Parse(id), Deleted = true }));

                }
                else
                {
                    var co = _objectBuilder.FromJsonObject(obj, CatalogObjectBuilder.ContentTypeSerializer.Json, true, contentType);
                    co.RootObject = root;
					result.Add(co);
				}
			}
			return result;
		}
		
		#region Extended BD methods
				
		/// <summary>
		/// HasOverride is true only on premises in the CustomerDev environment. IsInProduction
		/// comes from the root cache's deployment state for the id.
		/// </summary>
		private void SetDefaultOrPreviousData(Guid root, CatalogObject co, bool isSystemMetadata)
		{
			RootLocalServerCache rootCache = (RootLocalServerCache)_clientCache[root];
			co.HasOverride = _configuration.IsOnPremises && _configuration.Environment == EnvironmentType.CustomerDev;
			co.IsSystem = isSystemMetadata;
			co.IsInProduction = rootCache.GetDeploymentState(co.Id);
		}
		#endregion

		#endregion
        /// <summary>
        /// Polls every 100 ms until both queues are empty and no write holds the flag, then
        /// disposes the store instances. There is no timeout.
        /// </summary>
        public void Dispose()
        {
            while (!(_readyToSendQueue.Count == 0 & _pendingQueue.Count == 0 & !_runningChangeset))
            {
                System.Threading.Thread.Sleep(100);
            }

            _storeManager.DisposeInstances();
        }

        public void InitializeDatabase(Guid root, List<CatalogObject> objects)
        {
            throw new NotImplementedException();
        }
    }
}
