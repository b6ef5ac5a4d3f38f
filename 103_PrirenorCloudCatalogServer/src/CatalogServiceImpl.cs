/*
 * Serves the catalog operations of ICatalogService by checking requests, turning JSON request
 * strings into object lists and passing storage work to a persister built from the configuration.
 * A cache created on first use holds the latest changeset id per root, transaction states and
 * object locks. Writes go through ExecuteChangeSet: a conflict check against the server changeset,
 * lock checks off-premises, expansion of deletes to children, SaveChangeSet, then cache refresh
 * and client sync bookkeeping. ExecuteChangeSetTrx wraps a write in a cached transaction record,
 * so a repeated transaction id waits for the earlier outcome or replays it. Package uploads are
 * confirmed through the blob and table providers and imported on a background task.
 */
using Prirenor.Cloud.Catalog.Common;
using Prirenor.Cloud.Catalog.Common.Cloning;
using Prirenor.Cloud.Catalog.Common.Configuration.Interface;
using Prirenor.Cloud.Catalog.Common.Cql;
using Prirenor.Cloud.Catalog.Common.Exceptions;
using Prirenor.Cloud.Catalog.Common.Hasher;
using Prirenor.Cloud.Catalog.Common.Interfaces;
using Prirenor.Cloud.Catalog.Common.Persistence;
using Prirenor.Cloud.Catalog.Common.Persistence.StorageAccount;
using Prirenor.Cloud.Catalog.Common.Persistence.StorageAccount.Blob;
using Prirenor.Cloud.Catalog.Common.Persistence.StorageAccount.Interface;
using Prirenor.Cloud.Catalog.Common.Persistence.StorageAccount.Table;
using Prirenor.Cloud.Catalog.Common.Persistence.StorageAccounts.Model;
using Prirenor.Cloud.Catalog.Common.References;
using Prirenor.Cloud.Catalog.Common.Response;
using Prirenor.Cloud.Catalog.Common.SystemMetadata;
using Prirenor.Cloud.Catalog.Common.Util;
using Prirenor.Cloud.Catalog.Server.Common;
using Prirenor.Cloud.Catalog.Server.Common.Cache;
using Prirenor.Cloud.Catalog.Server.Exporter;
using Prirenor.Cloud.Catalog.Server.References;
using Prirenor.Cloud.Catalog.Server.References.Interfaces;
using ServiceStack;
using ServiceStack.Text;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Prirenor.Cloud.Catalog.Server
{
    public class CatalogServiceImpl : ICatalogService
    {
        private readonly ICatalogConfiguration _configuration;

        private readonly ICatalogPersister _persister;

        /// <summary>
        /// Not readonly because the Cache property assigns it on first access instead of the
        /// constructor.
        /// </summary>
        private ICatalogCache _cache;

        private readonly CatalogObjectBuilder _objectBuilder;

        /// <summary>
        /// Created on first use, so a service that never clones or resolves content never builds
        /// these helpers.
        /// </summary>
        private readonly Lazy<ICloneObjects> _cloneObjects;

        private readonly Lazy<IContentProcessor> _contentProcessor;

        /// <summary>
        /// Once true it stays true for the life of this instance, so SyncObjectTree calls
        /// ValidateChangesetSync only until one call passes it.
        /// </summary>
        private bool _changesetSyncValidated;

        private readonly IStoreFileProvider _storeFileProvider;

        private readonly IBlobProvider _blobProvider;

        private readonly ITableProvider _tableProvider;

        private readonly Cql2SqlParser _cqlParser;

        /// <summary>
        /// Every cache use goes through this property, which builds the cache manager from the
        /// configuration cast to ICacheConfiguration when the field is still null and then reuses
        /// it.
        /// </summary>
        private ICatalogCache Cache => this._cache ?? (this._cache = CacheFactory.GetCacheManager(this._configuration as ICacheConfiguration));

        /// <summary>
        /// The object builder must exist before the persister, because CatalogPersisterFactory
        /// receives it and uses the same encoding and compression settings for stored content.
        /// </summary>
        public CatalogServiceImpl(ICatalogConfiguration configuration)
        {
            this._configuration = configuration;
            // UTF8 or Unicode is chosen for persisted text, base64 decoding follows transport
            // compression, and UseCompression with Threshold controls compression of persisted
            // content.
            this._objectBuilder = CatalogObjectBuilder.ForServer(new CatalogObjectBuilder.Options()
			{
				DefaultEncoding = this._configuration.UseUTF8OnPersistence ? ContentEncoding.UTF8 : ContentEncoding.Unicode,
				UseBase64ForDecoding = this._configuration.UseCompressionOnTransport,
				UseCompression = this._configuration.UseCompressionOnPersistence,
				Threshold = this._configuration.CompressionThreshold
			});
            this._cqlParser = new Cql2SqlParser(Prirenor.Cloud.Catalog.Common.Environment.SERVER, configuration);
            this._persister = CatalogPersisterFactory.BuildCatalogPersister(this._configuration, this._objectBuilder);
            this._contentProcessor = new Lazy<IContentProcessor>(() => new ContentProcessor());
            this._cloneObjects = new Lazy<ICloneObjects>(() => new CloneObjects());
            // Both archive providers use the same ArchivingConnectionString, and the store file
            // provider below combines them, so blob content and table metadata of uploaded
            // packages live in one storage account.
            this._blobProvider = new RootBlobProvider(configuration.ArchivingConnectionString);
            this._tableProvider = new RootTableProvider(configuration.ArchivingConnectionString);
            this._storeFileProvider = new StoreFileProvider(this._blobProvider, this._tableProvider);
        }

        /// <summary>
        /// Reads a stored object definition by hash and data version; only an on-premises
        /// configuration allows it, any other throws NotImplementedException.
        /// </summary>
        public string GetObjectDefinition(string hash, DateTime dataVersion)
        {
            if (this._configuration.IsOnPremises)
            {
                return this._persister.GetObjectDefinition(hash, dataVersion);
            }
            throw new NotImplementedException("This method can be called only from OnPremise Version");
        }

        /// <summary>
        /// Stores an object definition under its hash and data version, with the same
        /// on-premises-only rule as GetObjectDefinition.
        /// </summary>
        public void AddObjectDefinition(string hash, string objDefinition, DateTime dataVersion)
        {
            if (this._configuration.IsOnPremises)
            {
                this._persister.AddObjectDefinition(hash, objDefinition, dataVersion);
                return;
            }
            throw new NotImplementedException("This method can be called only from OnPremise Version");
        }

        /// <summary>
        /// Returns the objects of a root that changed after lastChangeSetId. The changeset window
        /// comes from NumOfChangesetsToSplitSync, and windows are stepped through until one returns
        /// objects or the client is shown to be current.
        /// </summary>
        public SynchronizeTreeResponse SyncObjectTree(string rootObject, int lastChangeSetId, long? shardLetSize = null)
        {
            var numOfChanges = 0;
            // The client sync check runs on the first call of this instance; a
            // CatalogClientNotSyncException from it stops the sync before any objects are read.
            if (!this._changesetSyncValidated)
            {
                this.ValidateChangesetSync(lastChangeSetId);
            }
            numOfChanges = this._configuration.NumOfChangesetsToSplitSync;

            SynchronizeTreeResponse result = new SynchronizeTreeResponse();
            //when SynchObjectTree we need to obtain all objects
            //but we need to paginate for the case when we're doing the procces of copy and paste of high number of objects.
            //because we can have a timeout in this procedure is necessary to add page control
            while (true)
            {
                // Each pass asks the persister for at most numOfChanges changesets after
                // lastChangeSetId, so a large copy and paste is split into several smaller reads.
                var observableObjects = this._persister.GetObjectTree(rootObject, lastChangeSetId, numOfChanges);

                result.Type = CatalogResponse.ResponseType.OK;
                result.Objects = observableObjects.Values.ToList();

                CatalogObject rootWorspace;
                // When the root object itself is among the changed objects, its changeset id is
                // taken as both the returned and the current server changeset.
                if (observableObjects.TryGetValue(Guid.Parse(rootObject), out rootWorspace))
                {
                    result.ChangesetId = rootWorspace.ChangeSetId;
                    result.CurrentServerChangeSetId = rootWorspace.ChangeSetId;
                }

                result.NumOfChangesetsToSplitSync = numOfChanges;
                // If paging is on and the root was not among the results, the current changeset is
                // read from the persister, so the loop below can tell an empty window from being
                // up to date.
                if (numOfChanges > 0 && result.CurrentServerChangeSetId == 0)
                {
                    result.CurrentServerChangeSetId = this._persister.GetCurrentChangeSetId(Guid.Parse(rootObject));
                }

                // Records the new changeset for this client machine only when it differs from what
                // the client sent; SaveChangesetSyncForClient itself does nothing unless
                // on-premises and called from the catalog client.
                if (result.ChangesetId > 0 && result.ChangesetId != lastChangeSetId)
                {
                    this.SaveChangesetSyncForClient(result.ChangesetId);
                }

                // Example: numOfChanges 100, lastChangeSetId 200 and server at 550. If 201 to 300
                // is empty the next pass starts at 300, and passes go on until a window has
                // objects or lastChangeSetId reaches 550.
                if (result.Objects.Count != 0 || lastChangeSetId >= result.CurrentServerChangeSetId)
                {
                    break; //if we retrieve something or we are up-to-date then return
                }
                lastChangeSetId += numOfChanges;
            }
            return result;
        }

        /// <summary>
        /// Expects a JSON body whose "catalogObjects" member is an array of object guids, loads
        /// their content for the root and resolves that content as text with no system objects.
        /// </summary>
        public SynchronizeObjectsResponse SyncObjectContent(string rootObject, string objects)
        {
            var response = new SynchronizeObjectsResponse();
            var jsonObj = JsonSerializer.DeserializeFromString<JsonObject>(objects);
            List<Guid> guidObjects = JsonSerializer.DeserializeFromString<List<Guid>>(jsonObj.Child("catalogObjects"));
            response.Objects = this._persister.GetObjectContent(rootObject, guidObjects);
            response.Type = CatalogResponse.ResponseType.OK;

            // Content resolution runs after the response list is set and acts on the same list, so
            // the objects returned are the resolved ones.
            _contentProcessor.Value.ResolveContent(rootObject, response.Objects, _persister, CatalogObjectBuilder.ContentTypeSerializer.Text, null);

            return response;
        }

        /// <summary>
        /// Same request format as SyncObjectContent, but the objects are loaded with the
        /// persister's extra true argument and only resolved, with nothing returned.
        /// </summary>
        public void ResolveContent(string rootObject, string objects, SystemObjects systemObjects)
        {
            var jsonObj = JsonSerializer.DeserializeFromString<JsonObject>(objects);
            List<Guid> guidObjects = JsonSerializer.DeserializeFromString<List<Guid>>(jsonObj.Child("catalogObjects"));
            var objectsToResolve = this._persister.GetObjectContent(rootObject, guidObjects, true);

            _contentProcessor.Value.ResolveContent(rootObject, objectsToResolve, _persister, CatalogObjectBuilder.ContentTypeSerializer.Text, systemObjects);
        }

        /// <summary>
        /// Wraps a plain dictionary in SystemObjects, or passes null when none is given.
        /// </summary>
        public void ResolveContent(string rootObject, string objects, Dictionary<Guid, CatalogObject> systemObjects)
        {
            this.ResolveContent(rootObject, objects, systemObjects == null ? null : new SystemObjects(systemObjects));
        }

        /// <summary>
        /// Updates the workspace record of a root with the given definition hash and passes the
        /// objects listed in "objectsToSync" to the persister's SyncIndexes, returning the new
        /// changeset id.
        /// </summary>
        public SynchronizeIndexesResponse SyncIndexesAndTags(string root, string hash, string objects)
        {
            // The first object of type Workspace under the root is taken as the workspace; without
            // one nothing is synced.
            var workspace = _persister.GetObjectsByTypes(new List<string>() { "Workspace" }, new Guid(root)).FirstOrDefault();

            if (workspace == null)
            {
                throw new CatalogServiceException($"[CatalogService / SyncIndexesAndTags] The object workspace doesn´t exists in the database. RootObject: {root}.");
            }

            // On-premises the hash must already name a stored object definition, which
            // AddObjectDefinition provides; elsewhere this check is skipped.
            if (this._configuration.IsOnPremises &&
                string.IsNullOrWhiteSpace(this._persister.GetObjectDefinition(hash, null)))
            {
                throw new CatalogServiceException($"[CatalogService / SyncIndexesAndTags] The object definition hash does not exists in the database. Hash: {hash}.");
            }

            // An empty workspace content starts from an empty JSON object, and the hash member is
            // added or overwritten before the content is flattened.
            var contentjson = workspace.Content == null ? new JsonObject() : JsonSerializer.DeserializeFromString<JsonObject>(workspace.Content);
            contentjson["hash"] = hash;


            #region Content Dictionary Generation in order to apply override after converts (boolean, integer...) 

            // Every member becomes a quoted string pair, so numbers and booleans are written as
            // strings. The lastDeploymentDllVersion value has dots turned into dashes: "1.2.3" is
            // written as "1-2-3".
            List<string> dictionary = new List<string>();
            foreach (var pair in contentjson.ToStringDictionary())
            {
                if (pair.Key.Equals("lastDeploymentDllVersion", StringComparison.InvariantCultureIgnoreCase))
                {
                    dictionary.Add("\"" + pair.Key + "\":\"" + pair.Value.Replace('.', '-') + "\"");
                }
                else
                {
                    dictionary.Add("\"" + pair.Key + "\":\"" + pair.Value + "\"");
                }
            }
            var resultwrk = "{" + string.Join(",", dictionary) + "}";
            #endregion

            // Bytes and persistence format are computed from the flattened text with the same
            // builder the persister uses, so SyncIndexes stores them as it stores any other
            // content.
            var contentBytes = this._objectBuilder.GetBytesFromContent(resultwrk, this._configuration.Provider);
            var persistFormat = (int)this._objectBuilder.GetContentPersistenceFormatForContent(resultwrk);

            var jsonarray = JsonSerializer.DeserializeFromString<JsonObject>(objects).Get<JsonArrayObjects>("objectsToSync");
            // Each element of the array is built as a CatalogObject with text content before
            // SyncIndexes receives it.
            var changesetId = this._persister.SyncIndexes(jsonarray.ConvertAll(o => this._objectBuilder.FromJsonObject(o, CatalogObjectBuilder.ContentTypeSerializer.Text)),
                                                            root, contentBytes, persistFormat);

            // The new changeset id is cached under CHANGESETID_ plus the root, where
            // GetLastChangeSetId and AreThereConflicts read it first, and any cached SHARDLETSIZE_
            // entry for the root is removed after the change.
            var changesetCacheKey = "CHANGESETID_" + root;
            Cache.Put(changesetCacheKey, Convert.ToString(changesetId), false, 60);
            var shardletSizeCacheKey = "SHARDLETSIZE_" + root;
            if (Cache.Get(shardletSizeCacheKey, false) != null)
            {
                Cache.Delete(shardletSizeCacheKey);
            }

            var result = new SynchronizeIndexesResponse();
            result.Type = CatalogResponse.ResponseType.OK;
            result.ChangesetId = changesetId;

            return result;
        }

        /// <summary>
        /// Passes the type names to the persister; the cast only picks the IEnumerable overload.
        /// </summary>
        public List<CatalogObject> GetObjectsByTypes(Guid rootObject, List<string> types)
        {
            return this._persister.GetObjectsByTypes((IEnumerable<string>)types, rootObject);
        }

        /// <summary>
        /// Runs a changeset under a transaction id held in the cache. A first call marks the id
        /// busy and executes; a repeat of a completed id returns the saved response without running
        /// again; a failed id throws its saved error.
        /// </summary>
        public string ExecuteChangeSetTrx(string rootObject, string changeSet, string transactionGuid, int changeSetId, bool processReferences = false, Action<List<CatalogObject>, string, int, string> addTraces = null)
        {
            string resp = null;
            int trxStatus = (int)TransactionStatus.Completed;
            try
            {
                // Evaluate transaction state
                resp = this.EvalTransaction(transactionGuid);
                // A non-null value from EvalTransaction is the serialized response of an earlier
                // completed run with this id.
                if (resp != null)
                {
                    return resp;
                }

                // Execute changeset
                resp = Utils.SerializeResponse(this.ExecuteChangeSet(rootObject, changeSet, changeSetId, processReferences, addTraces));
                return resp;
            }
            catch (CatalogServiceException cse)
            {
                trxStatus = (int)TransactionStatus.Error;
                resp = Logger.GetErrorAsString(cse);
                // Both catch blocks turn the error into text before rethrowing, and that text is
                // what the finally block stores as the transaction response; a
                // CatalogServiceException keeps its code.
                throw new CatalogServiceException(cse.Code, resp);
            }
            catch (Exception e)
            {
                trxStatus = (int)TransactionStatus.Error;
                resp = Logger.GetErrorAsString(e);
                throw new CatalogServiceException(resp);
            }
            finally
            {
                // Runs on every path, including a replayed response and a failure inside
                // EvalTransaction, so the cached record always ends as Completed or Error and
                // never stays Busy after this call.
                this.UpdateTransaction(transactionGuid, trxStatus, resp);
            }
        }

        /// <summary>
        /// Keeps the older signature; cascade delete stays off here.
        /// </summary>
        public ExecuteChangesetResponse ExecuteChangeSet(string rootObject, string changeSet, int clientChangeSetId, bool processReferences = false, Action<List<CatalogObject>, string, int, string> addTraces = null)
        {
            return this.ExecuteChangeSet(rootObject, changeSet, clientChangeSetId, processReferences, addTraces, false);
        }

        /// <summary>
        /// Deserializes the "changeSet" array, saves it, then records traces. A missing array gives
        /// null, which the list overload rejects with a CatalogServiceException.
        /// </summary>
        public ExecuteChangesetResponse ExecuteChangeSet(string rootObject, string changeSet, int clientChangeSetId, bool processReferences, Action<List<CatalogObject>, string, int, string> addTraces, bool enableCascadeDelete)
        {
            var objectsToSave = this.DeserializeChanges(changeSet);
            var result = this.ExecuteChangeSet(rootObject, objectsToSave, clientChangeSetId, processReferences, enableCascadeDelete);

            if (addTraces != null)
            {
                // A caller-supplied trace callback receives the saved objects, the root, the new
                // server changeset id and the raw changeset text, and replaces the built-in
                // history.
                addTraces(objectsToSave, rootObject, result.ChangesetId, changeSet);
            }
            else
            {
                // objectsToSave is the same list the save may have grown with cascaded children,
                // so those children are traced too.
                this.AddCatalogTraces(objectsToSave, Guid.Parse(rootObject));
            }
            return result;
        }

        /// <summary>
        /// Writes history only when the changeset has objects and traces are enabled; the view used
        /// for the object ids depends on UseTypesFromVersion_11_2.
        /// </summary>
        private void AddCatalogTraces(List<CatalogObject> objectsToSave, Guid rootObject)
        {
            if (objectsToSave.Any() && this._configuration.EnableTraces)
            {
                // Runs on a pool task that is not awaited, so the changeset response does not wait
                // for history and an error here does not reach the caller.
                Task.Run(() => { this._persister.SaveHistory(objectsToSave.Select(X => X.Id).ToList(), "guidObject", this._configuration.UseTypesFromVersion_11_2 ? "vwBA_Catalog3_BABIZAGICATALOG" : "vwBA_Catalog_BABIZAGICATALOG ", "BABIZAGICATALOGHISTORY", rootObject); });
            }
        }

        /// <summary>
        /// List form without cascade delete, used by CloneObject.
        /// </summary>
        public ExecuteChangesetResponse ExecuteChangeSet(string rootObject, List<CatalogObject> objectsToSave, int clientChangeSetId, bool processReferences = false)
        {
            return this.ExecuteChangeSet(rootObject, objectsToSave, clientChangeSetId, processReferences, false);
        }

        /// <summary>
        /// With enableCascadeDelete, deleted objects take their children with them even when
        /// references are not processed (reference processing always does so).
        /// </summary>
        public ExecuteChangesetResponse ExecuteChangeSet(string rootObject, List<CatalogObject> objectsToSave, int clientChangeSetId, bool processReferences, bool enableCascadeDelete)
        {
            // Steps run in a fixed order: conflict check, lock check, delete expansion, save,
            // reference processing, cache refresh. A conflict returns before anything is locked or
            // saved.
            var result = new ExecuteChangesetResponse();
            if (objectsToSave == null)
            {
                throw new CatalogServiceException($"[CatalogService / ExecuteChangeSet] The sent changeset is empty. Parameters: RootObject {rootObject}.");
            }

            // We need to validate previous changesets
            List<Guid> objectIdList = objectsToSave.Select(x => x.Id).Distinct().ToList();
            // On a conflict the response carries the conflicting objects and the CONFLICT type,
            // and no changeset is written.
            if (AreThereConflicts(rootObject, objectIdList, clientChangeSetId, result))
            {
                return result;
            }

            // Validate locked objects
            if (!this._configuration.IsOnPremises)
            {
                // Off-premises, LockInfo objects in the changeset take or release cache locks
                // here, and a lock held by another check-out aborts the save.
                this.ValidateLockedObjects(objectsToSave);
            }


            var currentChangesetId = 0;
            // Reference processing applies when the configuration or the caller asks for it. A
            // delete of referenced objects throws, with the referenced targets in
            // Data["ReferencedObjects"].
            if (this._configuration.ProcessReferences || processReferences)
            {
                DeleteValidation validationObject = this.ValidateDelete(objectsToSave, rootObject);

                if (!validationObject.ObjectsCanBeDeleted)
                {
                    throw new CatalogServiceException("Object is referenced", "[CatalogService / ExecuteChangeSet] One or more objects can not be deleted because are referenced.")
                    {
                        Data = { ["ReferencedObjects"] = validationObject.ReferencedObjects }
                    };
                }
                // After validation the list also holds the children of each deleted object, marked
                // deleted.
                objectsToSave = validationObject.ChangeSetObjects;
            }
            else if (enableCascadeDelete)
            {
                // Without reference processing, deleted objects that have no override still bring
                // in their children when cascade is enabled, and no reference check is made.
                var guidObjectsToDelete = objectsToSave.Where(r => r.Deleted == true && r.HasOverride != true).Select(r => r.Id).ToList();
                if (guidObjectsToDelete.Any())
                {
                    objectsToSave = GetObjectsToDelete(objectsToSave, this._persister.GetChildrenHeaders(guidObjectsToDelete, Guid.Parse(rootObject), false));
                }
            }
            // The persister assigns the new server changeset id on save.
            currentChangesetId = this._persister.SaveChangeSet(objectsToSave, rootObject);

            if (this._configuration.ProcessReferences || processReferences)
            {
                // Runs after the save so the references are worked out from stored objects; Wait
                // blocks this call until the processing task ends.
                ReferencesProcessor.ProcessReferences(Guid.Parse(rootObject), objectsToSave, this._configuration, this._persister).Wait();
            }

            result.Type = CatalogResponse.ResponseType.OK;
            result.ChangesetId = currentChangesetId;

            var changesetCacheKey = "CHANGESETID_" + rootObject;
            // The cached changeset is refreshed so the next conflict check for this root sees this
            // save without a database read, and the cached shardlet size is dropped.
            Cache.Put(changesetCacheKey, Convert.ToString(currentChangesetId), false, 60);
            var shardletSizeCacheKey = "SHARDLETSIZE_" + rootObject;
            if (Cache.Get(shardletSizeCacheKey, false) != null)
            {
                Cache.Delete(shardletSizeCacheKey);
            }

            // Records the new changeset for the calling client machine when on-premises and called
            // from the catalog client.
            SaveChangesetSyncForClient(currentChangesetId);

            return result;
        }

        /// <summary>
        /// Sets or clears a metadata state on the listed objects and returns the new changeset id.
        /// The root workspace id must be in the list, otherwise nothing is marked.
        /// </summary>
        public MarkMetadataResponse MarkMetadata(string rootObject, List<Guid> objectsToMark, int metadataState, bool unMark, bool updateDetails)
        {
            var result = new MarkMetadataResponse();
            if (objectsToMark == null)
            {
                throw new CatalogServiceException($"[CatalogService / MarkMetadata] The guid list is empty. Parameters: RootObject {rootObject}.");
            }

            // we need to validate if the workspace is in the objectsToMark
            if (!objectsToMark.Contains(new Guid(rootObject)))
            {
                throw new CatalogServiceException($"[CatalogService / MarkMetadata] The guid list does not contain the workspace object. Parameters: RootObject {rootObject}.");
            }

            int changesetId = this._persister.MarkMetadata(objectsToMark, rootObject, metadataState, unMark, updateDetails);
            result.Type = CatalogResponse.ResponseType.OK;
            result.ChangesetId = changesetId;
            // Same cache refresh as after ExecuteChangeSet, because marking creates a changeset
            // too.
            var changesetCacheKey = "CHANGESETID_" + rootObject;
            Cache.Put(changesetCacheKey, Convert.ToString(changesetId), false, 60);
            var shardletSizeCacheKey = "SHARDLETSIZE_" + rootObject;
            if (Cache.Get(shardletSizeCacheKey, false) != null)
            {
                Cache.Delete(shardletSizeCacheKey);
            }
            return result;
        }

        /// <summary>
        /// Returns the stored metadata state of the given objects; a null list throws.
        /// </summary>
        public MetadataStateResponse GetMetadataState(Guid rootObject, List<Guid> objects)
        {
            if (objects == null)
            {
                throw new CatalogServiceException($"[CatalogService / GetMetadataState] The guid list is empty. Parameters: RootObject {rootObject}.");
            }

            var result = new MetadataStateResponse();

            var contents = this._persister.GetMetadataState(rootObject, objects);

            result.Type = CatalogResponse.ResponseType.OK;
            result.Objects = contents;
            return result;
        }

        /// <summary>
        /// Parses the CQL query for the root, runs it and returns the results as a hierarchy. With
        /// deserializeContent the content is read as JSON, otherwise as text.
        /// </summary>
        public QueryResponse Query(string rootObject, string select, bool deserializeContent = true, List<CatalogObject> systemMetadata = null)
        {
            var guidObjects = new List<Guid>();
            var serializationStrategy = deserializeContent ? CatalogObjectBuilder.ContentTypeSerializer.Json : CatalogObjectBuilder.ContentTypeSerializer.Text;

            //The persister makes a special filter when the database is Local and Catalog version is OnPremises. So we need this flag.
            //Because we cannot create views in local database for querying.        
            var queryWithParams = this._cqlParser.ParseCql(Guid.Parse(rootObject), select, guidObjects);
            // Only an on-premises server with a local database uses the local query path; any
            // other server takes the normal path.
            var queryResults = this._configuration.UseLocalDataBase && this._configuration.IsOnPremises ?
                this._persister.QueryAsLocal(rootObject, queryWithParams, serializationStrategy) :
                this._persister.Query(rootObject, queryWithParams, serializationStrategy);


            // Content is resolved in place before shaping; given system metadata objects are keyed
            // by id, and duplicate ids make ToDictionary throw.
            this._contentProcessor.Value.ResolveContent(rootObject, queryResults.Select(x => x.Value).ToList(), _persister, serializationStrategy, systemMetadata == null ? null : new SystemObjects(systemMetadata.ToDictionary(o => o.Id)));

            var result = new QueryResponse()
            {
                Objects = Utils.BuildHierarchicResult(queryResults, guidObjects, deserializeContent)
            };

            result.Type = CatalogResponse.ResponseType.OK;
            return result;
        }

        /// <summary>
        /// With full the children come with their whole records, otherwise only headers;
        /// filterByDeployOnParent is passed on to the persister.
        /// </summary>
        public ChildrenTreeResponse GetChildrenTree(IList<Guid> guidObject, Guid rootObject, bool full = false, bool filterByDeployOnParent = false)
        {
            var results = full ? this._persister.GetChildren(guidObject, rootObject, filterByDeployOnParent) :
                                 this._persister.GetChildrenHeaders(guidObject, rootObject, filterByDeployOnParent);

            var result = new ChildrenTreeResponse()
            {
                ChildrenTree = results
            };

            result.Type = CatalogResponse.ResponseType.OK;
            return result;
        }

        /// <summary>
        /// Returns only the direct children of parent whose type is in the list, in the
        /// ChildrenTreeResponse shape.
        /// </summary>
        public ChildrenTreeResponse GetDirectChildrenByType(Guid rootObject, Guid parent, List<string> types)
        {
            var results = this._persister.GetDirectChildrenByType(rootObject, parent, types);

            var result = new ChildrenTreeResponse()
            {
                ChildrenTree = results
            };

            result.Type = CatalogResponse.ResponseType.OK;
            return result;
        }

        /// <summary>
        /// Response form of GetParentsList; both ask the persister the same question.
        /// </summary>
        public ParentsListResponse GetParentsListV2(IList<Guid> guidObjects, Guid rootObject, string objTypeName)
        {
            var results = this._persister.GetParentsList(guidObjects, rootObject, objTypeName);

            var result = new ParentsListResponse()
            {
                ParentsList = results
            };

            result.Type = CatalogResponse.ResponseType.OK;
            return result;
        }

        public List<CatalogObject> GetParentsList(IList<Guid> guidObjects, Guid rootObject, string objTypeName)
        {
            return this._persister.GetParentsList(guidObjects, rootObject, objTypeName);
        }

        /// <summary>
        /// Copies the listed objects with their whole child trees and dependencies, and can save
        /// the copies as a changeset.
        /// </summary>
        public CloneObjectsResponse CloneObject(IList<Guid> objectIdList, Guid rootObject, bool processReferences, bool executeChangeSet)
        {
            Dictionary<Guid, Guid> clonedGuidMapping = new Dictionary<Guid, Guid>();
            var tree = this._persister.GetChildren(objectIdList, rootObject, false);
            var builtObjectTree = this._persister.LoadCatalogDependencies(tree, rootObject);

            // Clone fills clonedGuidMapping with the original id and the new id of every cloned
            // object in the tree.
            dynamic result = this._cloneObjects.Value.Clone(builtObjectTree, ref clonedGuidMapping);

            if (executeChangeSet)
            {
                // Saved with client changeset 0; the returned response is not checked, so the
                // copies are returned in either case.
                this.ExecuteChangeSet(rootObject.ToString(), result, 0, this._configuration.ProcessReferences || processReferences);
            }

            CloneObjectsResponse response = new CloneObjectsResponse();
            response.Type = CatalogResponse.ResponseType.OK;
            response.Objects = result;
            // Only the mappings of the requested objects are returned, not those of their
            // children: cloning A with child B returns A's pair but not B's.
            response.ClonedGuidMapping = clonedGuidMapping.Where(x => objectIdList.Contains(x.Key)).ToDictionary(i => i.Key, i => i.Value);

            return response;
        }

        public dynamic LoadCatalogDependencies(IList<CatalogObject> tree, Guid rootObject)
        {
            return _persister.LoadCatalogDependencies(tree, rootObject);
        }

        public List<CatalogObject.Tag> GetObjectTags(IEnumerable<CatalogObject> tree, Guid rootObject)
        {
            return _persister.GetObjectTags(tree, rootObject);
        }

        /// <summary>
        /// Parses a JSON array of guids and returns the persister's external references for those
        /// objects.
        /// </summary>
        public ExternalObjectReferencesResponse GetExternalObjectReferences(string objectIdList, Guid rootObject)
        {
            var guidListObject = JsonSerializer.DeserializeFromString<List<Guid>>(objectIdList);
            var response = new ExternalObjectReferencesResponse();
            response.Type = CatalogResponse.ResponseType.OK;
            response.Objects = this._persister.GetExternalObjectReferences(guidListObject, rootObject);
            return response;
        }

        /// <summary>
        /// Same request format as GetExternalObjectReferences, but the persister's
        /// GetObjectReferences is asked.
        /// </summary>
        public ExternalObjectReferencesResponse GetObjectReferences(string objectIdList, Guid rootObject)
        {
            var guidListObject = JsonSerializer.DeserializeFromString<List<Guid>>(objectIdList);
            var response = new ExternalObjectReferencesResponse();
            response.Type = CatalogResponse.ResponseType.OK;
            response.Objects = this._persister.GetObjectReferences(guidListObject, rootObject);
            return response;
        }

        /// <summary>
        /// Parses a JSON array of guids and returns the persister's single answer for whether the
        /// whole list can be deleted.
        /// </summary>
        public CanBeDeletedResponse CanBeDeleted(string guidListString, Guid rootObject)
        {
            var guidListObject = JsonSerializer.DeserializeFromString<List<Guid>>(guidListString);
            var response = new CanBeDeletedResponse();
            response.Type = CatalogResponse.ResponseType.OK;
            response.CanBeDeleted = this._persister.CanBeDeleted(guidListObject, rootObject);
            return response;
        }

        /// <summary>
        /// The request is a JSON object keyed by object guid, with a list of guids for each key.
        /// </summary>
        public ValidateReferencesResponse ValidateReferences(string guids, Guid rootObject)
        {
            var guidListObject = JsonSerializer.DeserializeFromString<Dictionary<Guid, List<Guid>>>(guids);
            var response = new ValidateReferencesResponse();
            response.Type = CatalogResponse.ResponseType.OK;
            response.ReferencesDictionary = this._persister.ValidateReferences(guidListObject, rootObject);
            return response;
        }

        /// <summary>
        /// Starts an upload of a package file described in JSON. The current tick count is appended
        /// to the file name, so "pkg" is stored as "pkg_" followed by the ticks.
        /// </summary>
        public async Task<PackageFile> StartUploadPackageAsync(Guid rootObject, Guid operationId, string stringFile)
        {
            var packageFile = JsonSerializer.DeserializeFromString<PackageFile>(stringFile);
            packageFile.FileName += $"_{DateTime.Now.Ticks.ToString()}";
            // A package whose name and extension are set but whose Length is zero is rejected
            // before any storage call.
            if (packageFile != null &&
                !string.IsNullOrEmpty(packageFile.FileName) &&
                !string.IsNullOrEmpty(packageFile.Extension) &&
                packageFile.Length == 0)
            {
                throw new FormatException("Invalit FileName, Extension or Length property");
            }

            return await _storeFileProvider.StartFileUpload(rootObject, operationId, packageFile);
        }

        /// <summary>
        /// Confirms the upload, then starts the import on a background task and returns at once, so
        /// the returned file does not yet show the import outcome.
        /// </summary>
        public async Task<PackageFile> ConfirmUploadPackageAsync<T>(Guid rootObject, Guid fileId, Guid operationId, Action<Guid, T, bool, bool> importFunction)
        {
            var file = await _storeFileProvider.ConfirmFileUpload(rootObject, fileId, operationId);
            this.StartImport(rootObject, file, operationId, importFunction);

            return file;
        }

        /// <summary>
        /// Runs the given clean action for the root; any exception is logged and not rethrown.
        /// </summary>
        public void StartCleanWorkspace(Guid rootObject, Action<Guid> cleanFunction)
        {
            try
            {
                cleanFunction(rootObject);
            }
            catch (Exception ex)
            {
                Logger.WriteError(ex);
            }
        }

        /// <summary>
        /// Reads the file record from the table provider, where StartImport's state updates are
        /// stored, so polling here shows when an import is Completed or has an Error.
        /// </summary>
        public async Task<PackageFile> GetPackageInfo(Guid rootObject, Guid fileId)
        {
            return await _tableProvider.GetFileById(rootObject, fileId);
        }

        /// <summary>
        /// The cached changeset wins over the database; a miss or expired entry falls back to the
        /// persister.
        /// </summary>
        public int GetLastChangeSetId(Guid rootObject)
        {
            var changesetCacheKey = "CHANGESETID_" + rootObject;
            var changeset = Cache.Get(changesetCacheKey, false);
            return changeset != null ? Convert.ToInt32(changeset) : this._persister.GetCurrentChangeSetId(rootObject);
        }

        public List<CatalogObject> GetObjectsByIds(Guid rootObject, List<Guid> objects)
        {
            return this._persister.GetObjectsByIds(rootObject, objects);
        }

        /// <summary>
        /// Deserializes the package as T and imports it on the calling thread, with false as the
        /// third argument and the caller's clean flag as the fourth.
        /// </summary>
        public void UploadPackage<T>(Guid rootObject, string stringPackage, Action<Guid, T, bool, bool> importFunction, bool cleanTargetEnviroment)
        {
            var package = JsonSerializer.DeserializeFromString<T>(stringPackage);
            importFunction(rootObject, package, false, cleanTargetEnviroment);
        }

        public List<CatalogObject> GetTreeByRoot(Guid rootObject)
        {
            return this._persister.GetTreeByRoot(rootObject);

        }

        /// <summary>
        /// Id of the entity or virtual entity with this exact name in the root, or null.
        /// </summary>
        public Guid? GetEntityGuidByName(Guid rootObject, string name)
        {
            // Name comparison is exact and case-sensitive; with several matches the first returned
            // by the persister wins.
            return this._persister.GetObjectsByTypes(new List<string>() { "Entity", "VirtualEntity" }, rootObject).FirstOrDefault(o => o.Name == name)?.Id;
        }

        // Single-object and string forms of ICatalogService's older operations, handed on to the ones above.

        void ICatalogService.ResolveContent(string rootObject, string objects)
        {
            // The cast selects the SystemObjects overload so the null is not ambiguous.
            this.ResolveContent(rootObject, objects, (SystemObjects)null);
        }

        QueryResponse ICatalogService.Query(string rootObject, string select, bool deserializeContent)
        {
            return this.Query(rootObject, select, deserializeContent, null);
        }

        ExportImportPackage ICatalogService.GetPackage(Guid rootObject, int lastChangeSet)
        {
            // Exports from lastChangeSet with the exporter defaults, unlike the paged GetPackage
            // below.
            return new Exporter.Exporter(this._configuration).Export(rootObject, lastChangeSet);
        }

        ChildrenTreeResponse ICatalogService.GetChildrenTree(Guid guidObject, Guid rootObject)
        {
            return this.GetChildrenTree(new List<Guid>() { guidObject }, rootObject);
        }

        List<CatalogObject> ICatalogService.GetParentsList(Guid guidObject, Guid rootObject, string objTypeName)
        {
            return this.GetParentsList(new List<Guid>() { guidObject }, rootObject, objTypeName);
        }

        ParentsListResponse ICatalogService.GetParentsListV2(Guid guidObject, Guid rootObject, string objTypeName)
        {
            return this.GetParentsListV2(new List<Guid>() { guidObject }, rootObject, objTypeName);
        }

        /// <summary>
        /// Types arrive as a JSON array of type names.
        /// </summary>
        List<CatalogObject> ICatalogService.GetObjectsByTypes(Guid rootObject, string types)
        {
            return this.GetObjectsByTypes(rootObject, JsonSerializer.DeserializeFromString<List<string>>(types));
        }

        /// <summary>
        /// Fire-and-forget import: the blob file is verified, its content deserialized as T and
        /// passed to importFunction with the clean flag set to true.
        /// </summary>
        private void StartImport<T>(Guid rootObject, PackageFile file, Guid operationId, Action<Guid, T, bool, bool> importFunction)
        {
            Task.Run(async () =>
            {
                try
                {
                    var container = this._blobProvider.Build(rootObject);
                    await this._blobProvider.VerifyAndGetFile(container, file, operationId);
                    var package = JsonSerializer.DeserializeFromString<T>(file.FileContent);
                    // The state becomes Completed only after the import function returns without
                    // throwing.
                    importFunction(rootObject, package, false, true);
                    file.FileState = PackageFile.State.Completed;
                    await this._storeFileProvider.UpdateFileMetadata(file);
                }
                catch (Exception ex)
                {
                    // Any failure in verification, deserialization or import is logged and stored
                    // as Error on the file metadata; nothing reaches the caller of
                    // ConfirmUploadPackageAsync.
                    Logger.WriteError(ex);
                    file.FileState = PackageFile.State.Error;
                    await this._storeFileProvider.UpdateFileMetadata(file);
                }
            });
        }

        /// <summary>
        /// Reads the "changeSet" array of the request and builds each element with text content;
        /// null when the array is missing.
        /// </summary>
        private List<CatalogObject> DeserializeChanges(string changeSet)
        {
            var changeSetList = JsonSerializer.DeserializeFromString<JsonObject>(changeSet).Get<JsonArrayObjects>("changeSet");
            if (changeSetList != null)
            {
                return changeSetList.ConvertAll(o => this._objectBuilder.FromJsonObject(o, CatalogObjectBuilder.ContentTypeSerializer.Text));
            }
            return null;
        }

        /// <summary>
        /// Writes the final status and response for a transaction id to the cache on a background
        /// task, in the same status and response shape that EvalTransaction reads.
        /// </summary>
        private void UpdateTransaction(string transactionGuid, int trxStatus, string resp)
        {
            // Read on the calling thread, because thread data is per thread and a pool thread
            // would not carry the caller's shardlet key.
            var shardletName = this._configuration.GetCurrentShardletKey();
            Task.Run(() =>
            {
                /*Now the ASYNCCONTEXT get Thread running Task to Run the delegate to save Transaction*/
                Thread.SetData(Thread.GetNamedDataSlot("ShardLetKey"), shardletName);
                var trxLocalStatus = new
                {
                    status = trxStatus,
                    response = resp
                };
                Cache.Put(transactionGuid, trxLocalStatus.SerializeToString(), false, 60);
            });
        }

        /// <summary>
        /// Reads the cached record of a transaction id. No record means a new transaction: it is
        /// marked Busy and null is returned so the caller executes.
        /// </summary>
        private string EvalTransaction(string transactionGuid)
        {
            // A Busy record is polled up to 10 times with the wait doubling: 1, 2, 4 and up to 512
            // seconds, about 1023 seconds in all before the timeout exception.
            int wait = 1000;
            int loop = 10;
            while (loop > 0)
            {
                if (Cache.Get(transactionGuid, false) == null)
                {
                    var trxLocalStatus = new
                    {
                        status = (int)TransactionStatus.Busy,
                    };
                    Cache.Put(transactionGuid, trxLocalStatus.SerializeToString(), false, 60);
                    return null;
                }

                var localCache = Cache.Get(transactionGuid, false);
                var response = JsonSerializer.DeserializeFromString<JsonObject>(localCache);
                switch (response.Get<int>("status"))
                {
                    case (int)TransactionStatus.Error:
                        // An earlier failure of the same id is raised again with its stored
                        // message, without running the changeset.
                        throw new CatalogServiceException(response.Get<string>("response"));
                    case (int)TransactionStatus.Busy:
                        // Sleeping... wait exponentially
                        Thread.Sleep(wait);
                        wait *= 2;
                        loop--;
                        break;
                    case (int)TransactionStatus.Completed:
                        // A completed record returns the stored serialized response, which
                        // ExecuteChangeSetTrx hands back as is.
                        return response.Get<string>("response");
                }
            }
            throw new CatalogServiceException($"[CatalogService / ExecuteChangeSet] Timeout evaluating transaction ID {transactionGuid}", transactionGuid);
        }

        /// <summary>
        /// Reports a conflict only when the server has moved past the client's changeset and the
        /// persister finds changed objects among those sent. Example: client at 10, server at 12;
        /// if an object in the changeset changed after 10, it is returned as a conflict.
        /// </summary>
        private bool AreThereConflicts(string rootObject, List<Guid> objectIdList, int clientChangeSetId, ExecuteChangesetResponse responseVo)
        {
            var changesetCacheKey = "CHANGESETID_" + rootObject;
            var changeset = Cache.Get(changesetCacheKey, false);
            var serverChangeSet = changeset != null ? Convert.ToInt32(changeset) : this._persister.GetCurrentChangeSetId(Guid.Parse(rootObject));
            if (serverChangeSet > clientChangeSetId)
            {
                List<CatalogObject> catalogConflicts = this._persister.GetCatalogConflicts(rootObject, objectIdList, clientChangeSetId);
                // A newer server changeset that touched none of these objects is not a conflict,
                // so the save goes ahead.
                if (catalogConflicts.Count == 0)
                {
                    return false;
                }
                responseVo.Objects = catalogConflicts;
                responseVo.Type = CatalogResponse.ResponseType.CONFLICT;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Only LockInfo objects are acted on. A content flag isLocked equal to "true" takes a
        /// cache lock stamped with the current time; any other value releases the lock.
        /// </summary>
        private void ValidateLockedObjects(List<CatalogObject> objectsToSave)
        {
            foreach (var obj in objectsToSave.Distinct())
            {
                if (obj.Type != "LockInfo")
                {
                    continue;
                }

                var balock = obj.GetContentAsJson();

                if (balock != null && balock["isLocked"] == "true")
                {
                    var lockedInfo = Cache.Get("LockInfo_" + obj.Id.ToString(), false);
                    if (lockedInfo != null)
                    {
                        var lockedDate = Convert.ToDateTime(lockedInfo);
                        // An existing lock older than LockObjectIntervalSeconds is treated as
                        // lapsed and taken over with a new stamp; a newer one blocks the save with
                        // a LockedObject error.
                        if ((DateTime.Now - lockedDate).TotalSeconds > this._configuration.LockObjectIntervalSeconds)
                        {
                            Cache.Put("LockInfo_" + obj.Id.ToString(), DateTime.Now.ToString(), false, 60);
                        }
                        else
                        {
                            throw new CatalogServiceException("LockedObject", $"[CatalogService / ExecuteChangeSet] The object {obj.Id} has already been checked-out.");
                        }
                    }
                    else
                    {
                        Cache.Put("LockInfo_" + obj.Id.ToString(), DateTime.Now.ToString(), false, 60);
                    }
                }
                else
                {
                    Cache.Delete("LockInfo_" + obj.Id.ToString());
                }
            }
        }

        /// <summary>
        /// Decides whether the deleted objects in a changeset may go, and when they may, adds their
        /// children as deletions. Objects with an override are not treated as deletions.
        /// </summary>
        private DeleteValidation ValidateDelete(List<CatalogObject> changeSet, string rootObject)
        {
            IEnumerable<Guid> guidObjectsToDelete = changeSet.Where(r => r.Deleted == true && r.HasOverride != true).Select(r => r.Id).ToList();
            DeleteValidation validationObject = new DeleteValidation();
            Guid rootObjectGuid = Guid.Parse(rootObject);

            // With nothing to delete the changeset passes unchanged.
            if (!guidObjectsToDelete.Any())
            {
                validationObject.ObjectsCanBeDeleted = true;
                validationObject.ChangeSetObjects = changeSet;
                return validationObject;
            }

            var childrenOfObjectsToDelete = this._persister.GetChildrenHeaders(guidObjectsToDelete, rootObjectGuid, false);
            // References from outside into any child of the deleted objects are what block a
            // delete.
            var referencedObjects = this._persister.GetExternalReferences(childrenOfObjectsToDelete.Select(x => x.Id).ToList(), Guid.Parse(rootObject));

            // Objects that are saved in this same changeset and hold one of those references may
            // have dropped it; their new content is read for references.
            var referencesInContent = changeSet.Where(x => x.Deleted == false && referencedObjects.Select(r => r.ObjectRef).Contains(x.Id));

            if (referencesInContent.Any())
            {
                Dictionary<Guid, List<Guid>> objectsWithReferences = ReferencesProcessor.GetContentReferences(new Guid(rootObject), referencesInContent.ToList(), this._configuration);
                // A reference stays only if its source is not in the recomputed set or still
                // points at the target. Example: A references child C and this changeset rewrites
                // A without C, so that reference no longer blocks.
                referencedObjects = referencedObjects.Where(x => !objectsWithReferences.ContainsKey(x.ObjectRef) || objectsWithReferences[x.ObjectRef].Contains(x.ObjectTarget)).ToList();
            }

            if (referencedObjects.Any())
            {
                // Each blocking target is listed once, however many objects reference it.
                validationObject.ReferencedObjects = referencedObjects.Select(x => x.ObjectTarget).Distinct().ToList();
                validationObject.ObjectsCanBeDeleted = false;
                validationObject.ChangeSetObjects = changeSet;
            }
            else
            {
                validationObject.ObjectsCanBeDeleted = true;
                validationObject.ChangeSetObjects = GetObjectsToDelete(changeSet, childrenOfObjectsToDelete);
            }

            return validationObject;
        }

        /// <summary>
        /// Changes the given changeset list in place and returns it: entries with ids among
        /// objectsToDelete are removed, then those objects are appended marked Deleted and
        /// DeployOnParent.
        /// </summary>
        private List<CatalogObject> GetObjectsToDelete(List<CatalogObject> changeSet, List<CatalogObject> objectsToDelete)
        {
            // Removing first keeps one entry per id; a client copy of a child is replaced by the
            // stored header marked deleted.
            changeSet.RemoveAll(r => objectsToDelete.Select(x => x.Id).Contains(r.Id));

            changeSet.AddRange(
                objectsToDelete.Select(c =>
                {
                    c.Deleted = true;
                    c.DeployOnParent = true;
                    return c;
                })
                    .ToList());

            return changeSet;
        }

        /// <summary>
        /// Keeps a record of the last changeset seen by this machine and user, which
        /// ValidateChangesetSync checks later. It is written on a background task and only
        /// on-premises when called from the catalog client.
        /// </summary>
        private void SaveChangesetSyncForClient(int changeSetId)
        {
            if (!this._configuration.IsOnPremises || !this._configuration.InvokedFromCatalogClient)
            {
                return;
            }

            var machineName = GetHashMachineName();
            Task.Run(() =>
            {
                this._persister.SaveChangesetSyncForClient(machineName, changeSetId);
            });
        }

        /// <summary>
        /// Checks that the stored record for this client matches the changeset it sends. The check
        /// passes at once outside a local on-premises client setup, or for changeset 0, which
        /// starts a sync from nothing.
        /// </summary>
        private void ValidateChangesetSync(int changeSetId)
        {
            if (!this._configuration.UseLocalDataBase || !this._configuration.IsOnPremises || !this._configuration.InvokedFromCatalogClient)
            {
                this._changesetSyncValidated = true;
                return;
            }

            if (changeSetId == 0)
            {
                this._changesetSyncValidated = true;
                return;
            }

            var machineName = this.GetHashMachineName();
            if (this._persister.IsChangesetValidForClient(machineName, changeSetId))
            {
                this._changesetSyncValidated = true;
                return;
            }

            // A client whose changeset is not valid for its record must not sync from that point;
            // the exception names the hashed machine key.
            throw new CatalogClientNotSyncException($" The {machineName} was not in sync with the current db");
        }

        /// <summary>
        /// Builds the client key from machine and user name joined by a bar and hashed, so the same
        /// user on the same machine always maps to the same record; long hashes are shortened.
        /// </summary>
        private string GetHashMachineName()
        {
            var machineName = $"{System.Environment.MachineName}|{System.Environment.UserName}";
            machineName = Hasher.GetHash(machineName);
            if (machineName.Length > 20)
            {
                return machineName.Substring(0, 19);
            }
            return machineName;
        }

        public void RemoveDeletedRecords()
        {
            this._persister.RemoveDeletedRecords();
        }

        public void DeleteWorkspace(Guid workspaceId)
        {
            this._persister.DeleteWorkspace(workspaceId);
        }

        /// <summary>
        /// Exports a package of the root's changes after lastChangeSet, paged when page is given.
        /// Page numbers start at 1, and 0 is rejected.
        /// </summary>
        public ExportImportPackage GetPackage(Guid rootObject, int lastChangeSet, bool includeDeletedObjects, int? page, List<int> includeObjectTypes = null, List<int> excludeObjectTypes = null, int? objectByPackage = null)
        {
            if (page.HasValue && page.Value == 0)
            {
                throw new CatalogServiceException("InvalidPage", "The page is invalid, must be greater than zero.");
            }

            var exporter = new Exporter.Exporter(this._configuration);
            var result = exporter.Export(rootObject, lastChangeSet, includeDeletedObjects, page, includeObjectTypes, excludeObjectTypes, objectByPackage);
            // A full page implies there may be more, so nextPage is set. Example: with
            // NumOfRowsToSplitPackage 500, page 2 returning 500 objects gives nextPage 3, while
            // 499 leaves it unset.
            if (page.HasValue && result.Objects.Count == _configuration.NumOfRowsToSplitPackage)
            {
                result.nextPage = page.Value + 1;
            }
            return result;
        }
    }
}
