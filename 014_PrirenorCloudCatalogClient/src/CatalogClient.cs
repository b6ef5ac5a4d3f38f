/*
 * Gives callers one entry point to a catalog that is reached either through a local provider or
 * straight through a service proxy. The public constructor builds the object definition manager,
 * the server, the proxy, the provider and the object builder, and ties the provider's changeset
 * state callbacks back to this instance's event. Most public methods pass straight to the
 * provider; package upload, database storing and metadata state go to the proxy. Nearly all calls
 * sit in a try block that logs the exception when traces are on and rethrows it unchanged.
 * Changesets either go to the provider as raw text, or are first parsed here into catalog objects
 * and then sent synchronously.
 */
using ServiceStack.Text;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Prirenor.Cloud.Catalog.Client.Interfaces;
using Prirenor.Cloud.Catalog.Client.Persistence;
using Prirenor.Cloud.Catalog.Client.Proxy;
using Prirenor.Cloud.Catalog.Client.Processor.XPath;
using Prirenor.Cloud.Catalog.Client.Cache;
using Prirenor.Cloud.Catalog.Client.Provider;
using Prirenor.Cloud.Catalog.Client.Processor;
using Prirenor.Cloud.Catalog.Common;
using Prirenor.Cloud.Catalog.Common.Persistence.StorageAccounts.Model;
using Prirenor.Cloud.Catalog.Common.Request;
using Prirenor.Cloud.Catalog.Common.Response;
using Prirenor.Cloud.Catalog.Common.ObjectDefinition;
using Prirenor.Cloud.Catalog.Common.Cloning;
using Prirenor.Cloud.Catalog.Common.Deployment;
using Prirenor.Cloud.Catalog.Common.Processor;
using System.Dynamic;

namespace Prirenor.Cloud.Catalog.Client
{
    public class CatalogClient : ICatalogClient
    {
        /// <summary>
        /// Backing value for IsWorkingOffLine; it starts as false, and the setter is the only place
        /// that changes it.
        /// </summary>
        private bool _workingOffline = false;

        public bool IsWorkingOffLine
        {
            get { return _workingOffline; }
            // The provider keeps its own offline flag, so each assignment is copied to it to keep
            // the two in step.
            set
            {
                _workingOffline = value;
                _catalogClientProvider.IsWorkingOffLine = _workingOffline;
            }
        }

        /// <summary>
        /// Service proxy used for the calls that skip the provider: metadata state, database store
        /// and package upload.
        /// </summary>
        private ICatalogServiceProxy _proxy;
        /// <summary>
        /// Turns JSON changeset entries into CatalogObject instances in DeserializeChanges.
        /// </summary>
        private CatalogObjectBuilder _objectBuilder;
        /// <summary>
        /// Shared configuration; the transactionGuid overloads write request headers into it, so
        /// every later request made through it sees that header too.
        /// </summary>
        private CatalogClientConfiguration _configuration;
        /// <summary>
        /// Static, so it is one flag for all instances; WaitForAsyncChangesets blocks for as long
        /// as it is true.
        /// </summary>
        private static bool _asyncChangesetOnQueue = false;

        public event ConflictsSolutionHanlder ChangesetConflicts;
        public event ExecuteChangesetStateChangedHandler ExecuteChangesetStateChanged;

        private readonly ICatalogClientProvider _catalogClientProvider;

        /// <summary>
        /// Both the server and the proxy get the same ObjectDefinitionManager, so they read object
        /// definitions in the same way.
        /// </summary>
        public CatalogClient(CatalogClientConfiguration configuration)
        {
            var objectDefinitionManager = new ObjectDefinitionManager(configuration.ObjectDefinition, configuration.ObjectDefinitionDataVersion);

            _configuration = configuration;
            var server = CatalogServerFactory.BuildCatalogServer(_configuration, objectDefinitionManager);
            
            _proxy = new CatalogServiceProxy(server, objectDefinitionManager);

            // Each time the configuration reports a new instance for a root, indexes and tags for
            // that root are checked, with fullIndexing at its default of false.
            _configuration.InstancePerRootCreated += ValidateIndexesAndTags;

            // The lambda lets the provider report changeset progress; each report reaches
            // subscribers through ExecuteChangesetStateChanged.
            _catalogClientProvider = CatalogClientProviderFactory.BuildCatalogClientProvider(configuration, (argState, argMessage, argEx) => RaiseExecuteChangesetStateChanged(argState, argMessage, argEx));

            _objectBuilder = CatalogObjectBuilder.ForClient(objectDefinitionManager);

            // The log file name holds the year, month and day without padding, so month 3 gives
            // "_3_" and not "_03_".
            if (_configuration != null && _configuration.EnableTraces)
            {
                // Active local logs
                Logger.UseFileLog(String.Format("CatalogClientLogs_{0}_{1}_{2}", DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day));

            }
        }

      

        /// <summary>
        /// This constructor always builds the local provider from injected parts. It does not
        /// set up the trace log file for instances built this way.
        /// </summary>
        internal CatalogClient(CatalogClientConfiguration configuration, ObjectDefinitionManager objectDefinitionManager, ICatalogServiceProxy catalogServiceProxy, ITagProcessor tagProcessor, IIndexProcessor indexProcessor, IXPathProcessor xpathProcessor, ICatalogLocalStoreManager storeManager, ICatalogClientCache clientCache)
        {
            // Unlike the public constructor, this one does not subscribe ValidateIndexesAndTags to
            // InstancePerRootCreated.
            _catalogClientProvider = new CatalogClientLocalProvider(configuration, objectDefinitionManager, catalogServiceProxy, tagProcessor, indexProcessor, xpathProcessor, storeManager, clientCache);
            _proxy = catalogServiceProxy;
            _configuration = configuration;
            _objectBuilder = CatalogObjectBuilder.ForClient(objectDefinitionManager);

        }

        /// <summary>
        /// Errors are logged when traces are on and are then rethrown with their original stack
        /// trace, the same as in the other wrapped methods.
        /// </summary>
        public void SendPendingObjects(Guid root)
        {
            try
            {
                _catalogClientProvider.SendPendingObjects(root);
            }
            catch (Exception ex)
            {
                WriteError(ex);
                throw;
            }
        }

        /// <summary>
        /// Returns whatever the provider reports per object id; this wrapper only adds error
        /// logging.
        /// </summary>
        public Dictionary<Guid, string> ForceCompleteReindexation(Guid root)
        {
            try
            {
                return _catalogClientProvider.ForceCompleteReindexation(root);
            }
            catch (Exception ex)
            {
                WriteError(ex);
                throw;
            }
        }

        /// <summary>
        /// Also runs as the InstancePerRootCreated handler, so an exception here is thrown out of
        /// that configuration event as well.
        /// </summary>
        public void ValidateIndexesAndTags(Guid root, bool fullIndexing = false)
        {
            try
            {
                _catalogClientProvider.ValidateIndexesAndTags(root, fullIndexing);
            }
            catch (Exception ex)
            {
                WriteError(ex);
                throw;
            }
        }

        /// <summary>
        /// Runs QueryAsObject with its default deserializeContent of true, and serializes only the
        /// object list to JSON.
        /// </summary>
        public string QueryJsonContent(Guid root, string cql)
        {
            try
            {
                return JsonSerializer.SerializeToString(QueryAsObject(root, cql));
            }
            catch (Exception ex)
            {
                WriteError(ex);
                throw;
            }
        }
        /// <summary>
        /// Serializes only the Objects list of the response, so the row count is dropped; the
        /// default here is to leave content undeserialized.
        /// </summary>
        public string Query(Guid root, string cql, bool deserializeContent = false)
        {
            try
            {
                return JsonSerializer.SerializeToString(QueryAsObjectV2(root, cql, deserializeContent).Objects);
            }
            catch (Exception ex)
            {
                WriteError(ex);
                throw;
            }
        }

        /// <summary>
        /// Same as Query, except that the whole QueryResponse is serialized, so Count travels with
        /// the objects.
        /// </summary>
        public string QueryV2(Guid root, string cql, bool deserializeContent = false)
        {
            try
            {
                return JsonSerializer.SerializeToString(QueryAsObjectV2(root, cql, deserializeContent));
            }
            catch (Exception ex)
            {
                WriteError(ex);
                throw;
            }
        }
     

        /// <summary>
        /// The trace line records the CQL and the row count, for example "Execute cql:
        /// &lt;query&gt;, 12 Rows", then only the objects are returned.
        /// </summary>
        public List<CatalogObject> QueryAsObject(Guid root, string cql, bool deserializeContent = true)
        {
            try
            {
                var queryResponse = _catalogClientProvider.QueryAsObject(root, cql, deserializeContent);
                AddTrace(string.Format("Execute cql: {0}, {1} Rows", cql, queryResponse.Count));
                return queryResponse.Objects;
            }
            catch (Exception ex)
            {
                WriteError(ex);
                throw;
            }
        }
        /// <summary>
        /// Returns the full provider response, Count included, with the same trace as
        /// QueryAsObject.
        /// </summary>
        public QueryResponse QueryAsObjectV2(Guid root, string cql, bool deserializeContent = true)
        {
            try
            {
                var queryResponse = _catalogClientProvider.QueryAsObject(root, cql, deserializeContent);
                AddTrace(string.Format("Execute cql: {0}, {1} Rows", cql, queryResponse.Count));
                return queryResponse;
            }
            catch (Exception ex)
            {
                WriteError(ex);
                throw;
            }
        }
        /// <summary>
        /// The provider builds the string itself; the trace records only the CQL because no count
        /// is available here.
        /// </summary>
        public string QueryAsString(Guid root, string cql, bool deserializeContent = true)
        {
            try
            {
                string queryResponse = _catalogClientProvider.QueryAsString(root, cql, deserializeContent);
                AddTrace("Execute cql: " + cql);
                return queryResponse;
            }
            catch (Exception ex)
            {
                WriteError(ex);
                throw;
            }
        }
        /// <summary>
        /// The sync path parses the JSON here and waits for the provider to apply it; the async
        /// path hands the raw string to the provider. setContentAsJson picks the content
        /// deserializer for both paths. validateXpaths is used only on the sync path.
        /// </summary>
        public void ExecuteChangeset(Guid root, string changes, bool sync = false, bool setContentAsJson = false, bool validateXpaths = true)
        {

            try
            {
                if (sync)
                {
                    ExecuteChangesetSync(root, changes, setContentAsJson ? CatalogObjectBuilder.ContentTypeDeserializer.Json : CatalogObjectBuilder.ContentTypeDeserializer.Text, validateXpaths, false);
                }
                else
                {
                    ExecuteChangesetAsync(root, changes, setContentAsJson ? CatalogObjectBuilder.ContentTypeDeserializer.Json : CatalogObjectBuilder.ContentTypeDeserializer.Text);
                }
            }
            catch (Exception ex)
            {
                WriteError(ex);
                throw;
            }
        }

        /// <summary>
        /// The header is written into the shared configuration before the changeset runs, so the
        /// transaction id stays set for any later request made through that configuration.
        /// </summary>
        public void ExecuteChangeset(Guid root, string changes, Guid transactionGuid, bool sync = false, bool setContentAsJson = false, bool validateXpaths = true)
        {
            // The ContainsKey branch chooses between replacing the value and adding the header, so
            // Add never meets a key that is already there.
            if (_configuration.CustomRequestHeaders.ContainsKey("transactionGuid"))
            {
                _configuration.CustomRequestHeaders["transactionGuid"] = transactionGuid.ToString();
            }
            else
            {
                _configuration.CustomRequestHeaders.Add("transactionGuid", transactionGuid.ToString());
            }

            ExecuteChangeset(root, changes, sync, setContentAsJson, validateXpaths);
        }

        /// <summary>
        /// Always runs synchronously with executeInBatch set to true. This method has no try/catch
        /// of its own, so errors are not logged here.
        /// </summary>
        public void ExecuteBatchChangeset(Guid root, string changes, Guid transactionGuid, bool setContentAsJson = false, bool validateXpaths = true)
        {
            if (_configuration.CustomRequestHeaders.ContainsKey("transactionGuid"))
            {
                _configuration.CustomRequestHeaders["transactionGuid"] = transactionGuid.ToString();
            }
            else
            {
                _configuration.CustomRequestHeaders.Add("transactionGuid", transactionGuid.ToString());
            }

            ExecuteChangesetSync(root, changes, setContentAsJson ? CatalogObjectBuilder.ContentTypeDeserializer.Json : CatalogObjectBuilder.ContentTypeDeserializer.Text, validateXpaths, true);
        }

        /// <summary>
        /// metadataState and unMark are passed to the provider unchanged; this wrapper does not
        /// check them.
        /// </summary>
        public void MarkMetadata(IList<Guid> guidObjects, Guid root, int metadataState, bool unMark = false)
        {
            try
            {
                _catalogClientProvider.MarkMetadata(guidObjects, root, metadataState, unMark);
            }
            catch (Exception ex)
            {
                WriteError(ex);
                throw;
            }
        }

        /// <summary>
        /// Waits for queued async changesets, then synchronizes the root without content, before
        /// asking the proxy. This order makes the metadata query run only after local changes have
        /// been synchronized.
        /// </summary>
        public List<DeploymentObject> GetMetadataState(IList<Guid> ids, Guid root)
        {
            // These two calls are outside the try block. Synchronize logs its own errors, and an
            // exception from either call ends the method before the proxy is asked.
            WaitForAsyncChangesets();
            Synchronize(root, false);
            
            try
            {
                return _proxy.GetMetadataState(root, ids.ToList()).Objects;
            }
            catch (Exception ex)
            {
                WriteError(ex);
                throw;
            }
        }

        /// <summary>
        /// forceSync and syncContent go to the provider unchanged; GetMetadataState calls this with
        /// syncContent false.
        /// </summary>
        public void Synchronize(Guid root, bool syncContent = false, bool forceSync = false)
        {
            try
            {
                _catalogClientProvider.Synchronize(root, syncContent, forceSync);
            }
            catch (Exception ex)
            {
                WriteError(ex);
                throw;
            }
        }

        /// <summary>
        /// The provider builds a JSON image of the local data for the root, and the proxy sends it
        /// to the service.
        /// </summary>
        public void StoreDataBase(Guid rootObject)
        {
            try
            {
                _proxy.StoreDataBase(BuildJsonStoreDataBaseLocal(rootObject));
            }
            catch (Exception ex)
            {
                WriteError(ex);
                throw;
            }
        }

        /// <summary>
        /// The JSON overload and the object-list overload both go to the matching provider
        /// overload.
        /// </summary>
        public void InitializeDatabase(Guid root, string json)
        {
            try
            {
                _catalogClientProvider.InitializeDatabase(root, json);
            }
            catch (Exception ex)
            {
                WriteError(ex);
                throw;
            }
        }

        public void InitializeDatabase(Guid root, List<CatalogObject> objects)
        {
            try
            {
                _catalogClientProvider.InitializeDatabase(root, objects);
            }
            catch (Exception ex)
            {
                WriteError(ex);
                throw;
            }
        }

        /// <summary>
        /// Delegates to the provider; this wrapper makes no changes to the local data itself.
        /// </summary>
        public void CleanLocalStorage(Guid root)
        {
            try
            {
                _catalogClientProvider.CleanLocalStorage(root);
            }
            catch (Exception ex)
            {
                WriteError(ex);
                throw;
            }

        }


        /// <summary>
        /// The true argument turns any call to this member into a compile error, but the body still
        /// forwards to the single-id GetSourceObjectReferences.
        /// </summary>
        [Obsolete("GetReferences is deprecated, please use GetSourceObjectReferences instead.", true)]
        public List<CatalogObject> GetReferences(Guid guidObject, Guid root)
        {
            return GetSourceObjectReferences(guidObject, root);
        }

        public List<CatalogObject> GetSourceObjectReferences(IList<Guid> guidObjects, Guid root)
        {
            try
            {
                return _catalogClientProvider.GetSourceObjectReferences(guidObjects, root);
            }
            catch (Exception ex)
            {
                WriteError(ex);
                throw;
            }

        }
        /// <summary>
        /// Wraps the single id in a one-element list so that the provider needs only the list form.
        /// </summary>
        public List<CatalogObject> GetSourceObjectReferences(Guid guidObject, Guid root)
        {
            try
            {
                return _catalogClientProvider.GetSourceObjectReferences(new List<Guid> { guidObject }, root);
            }
            catch (Exception ex)
            {
                WriteError(ex);
                throw;
            }
        }

        /// <summary>
        /// Obsolete with error set to true, like GetReferences; it forwards to
        /// GetTargetObjectReferences.
        /// </summary>
        [Obsolete("GetReferencesForGuidList is deprecated, please use GetTargetObjectReferences instead.", true)]
        public List<CatalogObject> GetReferencesForGuidList(IList<Guid> guidObjects, Guid root)
        {
            return GetTargetObjectReferences(guidObjects, root);
        }

        public List<CatalogObject> GetTargetObjectReferences(IList<Guid> guidObjects, Guid root)
        {
            try
            {
                return _catalogClientProvider.GetTargetObjectReferences(guidObjects, root);
            }
            catch (Exception ex)
            {
                WriteError(ex);
                throw;
            }
        }

        /// <summary>
        /// The result maps object ids to the provider's validation result for each one.
        /// </summary>
        public Dictionary<Guid, bool> ValidateReferences(IList<Guid> guidObjects, Guid root)
        {
            try
            {
                return _catalogClientProvider.ValidateReferences(guidObjects, root);
            }
            catch (Exception ex)
            {
                WriteError(ex);
                throw;
            }
        }

        /// <summary>
        /// The answer comes from the provider; this wrapper only adds logging.
        /// </summary>
        public bool CanBeDeleted(Guid guidObject, Guid root)
        {
            try
            {
                return _catalogClientProvider.CanBeDeleted(guidObject, root);
            }
            catch (Exception ex)
            {
                WriteError(ex);
                throw;
            }
        }

        /// <summary>
        /// Returns the provider's dependency tree as a string, unchanged.
        /// </summary>
        public string GetCompleteDependencyTree(Guid guidObject, Guid root)
        {
            try
            {
                return _catalogClientProvider.GetCompleteDependencyTree(guidObject, root);
            }
            catch (Exception ex)
            {
                WriteError(ex);
                throw;
            }
        }

        /// <summary>
        /// The parent, child and deploy-on-parent lookups each take a list of ids and return the
        /// provider's objects.
        /// </summary>
        public List<CatalogObject> GetParentsList(IList<Guid> objectIdList, Guid root)
        {
            try
            {
                return _catalogClientProvider.GetParentsList(objectIdList, root);
            }
            catch (Exception ex)
            {
                WriteError(ex);
                throw;
            }
        }

        public List<CatalogObject> GetChildrenList(IList<Guid> objectIdList, Guid root)
        {
            try
            {
                return _catalogClientProvider.GetChildrenList(objectIdList, root);
            }
            catch (Exception ex)
            {
                WriteError(ex);
                throw;
            }
        }

        public List<CatalogObject> GetDeployOnParentDependenciesList(IList<Guid> objectIdList, Guid root)
        {
            try
            {
                return _catalogClientProvider.GetDeployOnParentDependenciesList(objectIdList, root);
            }
            catch (Exception ex)
            {
                WriteError(ex);
                throw;
            }
        }

        /// <summary>
        /// changesetId defaults to 0 and is passed to the provider as is.
        /// </summary>
        public List<CatalogObject> GetLastModifiedData(Guid root, int changesetId = 0)
        {
            try
            {
                return _catalogClientProvider.GetLastModifiedData(root, changesetId);
            }
            catch (Exception ex)
            {
                WriteError(ex);
                throw;
            }
        }

        /// <summary>
        /// The paging and type filters are optional and reach the provider unchanged; null page and
        /// objectByPackage values are passed through as null.
        /// </summary>
        public ExportImportPackage GetPackage(Guid root, int changesetId = 0, bool includeDeletedObjects = false, int? page = null, List<int> includeObjectTypes = null, List<int> excludeObjectTypes = null, int? objectByPackage = null)
        {
            try
            {
                return _catalogClientProvider.GetPackage(root, changesetId, includeDeletedObjects, page, includeObjectTypes, excludeObjectTypes, objectByPackage);
            }
            catch (Exception ex)
            {
                WriteError(ex);
                throw;
            }
        }

        /// <summary>
        /// Export runs in three steps through the provider: ExecuteDeploymentExport starts it,
        /// CheckDeploymentExport reports its status, and QueryDeploymentExport or
        /// QueryDeploymentExportByStream reads the result.
        /// </summary>
        public void ExecuteDeploymentExport(Guid root, ExportConfig exportConfig)
        {
            try
            {
                _catalogClientProvider.ExecuteDeploymentExport(root, exportConfig);
            }
            catch (Exception ex)
            {
                WriteError(ex);
                throw;
            }
        }

        public DeploymentStatus CheckDeploymentExport(Guid root)
        {
            try
            {
                return _catalogClientProvider.CheckDeploymentExport(root);
            }
            catch (Exception ex)
            {
                WriteError(ex);
                throw;
            }
        }

        public ExportImportPackage QueryDeploymentExport(Guid root, bool includeDeletedObjects, int? page = null, int? objectByPackage = null)
        {
            try
            {
                return _catalogClientProvider.QueryDeploymentExport(root, includeDeletedObjects, page, objectByPackage);
            }
            catch (Exception ex)
            {
                WriteError(ex);
                throw;
            }
        }

        public ExportImportPackage QueryDeploymentExportByStream(Guid root, bool includeDeletedObjects)
        {
            try
            {
                return _catalogClientProvider.QueryDeploymentExportByStream(root, includeDeletedObjects);
            }
            catch (Exception ex)
            {
                WriteError(ex);
                throw;
            }
        }

        /// <summary>
        /// Returns the provider's last changeset number for the root.
        /// </summary>
        public int GetLastChangesetForRoot(Guid root)
        {
            try
            {
                return _catalogClientProvider.GetLastChangesetForRoot(root);
            }
            catch (Exception ex)
            {
                WriteError(ex);
                throw;
            }
        }

        /// <summary>
        /// By default the response is an object list and the clone level is Children;
        /// executeChangeSet goes to the provider unchanged.
        /// </summary>
        public CloneObjectsResponse CloneObjects(Guid rootObject, IList<Guid> objectIdList, bool executeChangeSet, ResponseType responseType = ResponseType.ObjectList, CloneLevel cloneLevel = CloneLevel.Children)
        {
            try
            {
                return _catalogClientProvider.CloneObjects(rootObject, objectIdList, executeChangeSet, responseType, cloneLevel);
            }
            catch (Exception ex)
            {
                WriteError(ex);
                throw;
            }
        }


        /// <summary>
        /// The objects string and the root go to the provider, which returns the resolved content
        /// as a string.
        /// </summary>
        public string ResolveContent(Guid rootObject, string objects)
        {
            try
            {
                return _catalogClientProvider.ResolveContent(rootObject, objects);
            }
            catch (Exception ex)
            {
                WriteError(ex);
                throw;
            }
        }

        /// <summary>
        /// Package upload runs as StartUploadPackage, then ConfirmUploadPackage, with
        /// GetPackageInfo for status, and each call goes straight to the proxy. operationId links
        /// the start and confirm calls.
        /// </summary>
        public PackageFile StartUploadPackage(Guid rootObject, Guid operationId, string stringFile)
        {
            try
            {
                return _proxy.StartUploadPackage(rootObject, operationId, stringFile);
            }
            catch (Exception ex)
            {
                WriteError(ex);
                throw;
            }
        }

        public PackageFile ConfirmUploadPackage(Guid rootObject, Guid fileId, Guid operationId)
        {
            try
            {
                return _proxy.ConfirmUploadPackage(rootObject, fileId, operationId);
            }
            catch (Exception ex)
            {
                WriteError(ex);
                throw;
            }
        }

        public PackageFile GetPackageInfo(Guid rootObject, Guid fileId)
        {
            try
            {
                return _proxy.GetPackageInfo(rootObject, fileId);
            }
            catch (Exception ex)
            {
                WriteError(ex);
                throw;
            }
        }

        /// <summary>
        /// Sends the whole package in one proxy call; cleanTargetEnviromente is passed on
        /// unchanged.
        /// </summary>
        public void UploadPackage(Guid rootObject, ExportImportPackage package, bool cleanTargetEnviromente)
        {
            try
            {
                _proxy.UploadPackage(rootObject, package, cleanTargetEnviromente);
            }
            catch (Exception ex)
            {
                WriteError(ex);
                throw;
            }
        }

        /// <summary>
        /// Goes straight to the provider without a try/catch, so no error log entry is written
        /// here.
        /// </summary>
        public DataTable ExecuteSqliteQuery(Guid root, string query)
        {
            return _catalogClientProvider.ExecuteSqliteQuery(root, query);
        }

        #region helpers

        /// <summary>
        /// Logging runs on a thread-pool task so the caller does not wait for it. Entries written
        /// close together may appear out of order, and an exception thrown by the logger inside the
        /// task never reaches the caller.
        /// </summary>
        private void AddTrace(string text)
        {

            if (_configuration != null && _configuration.EnableTraces)
            {
                Task.Run(() => { Logger.WriteInformation(text); });

            }
        }

        /// <summary>
        /// Fire-and-forget like AddTrace, so the rethrow in the calling method is not delayed by
        /// the write.
        /// </summary>
        private void WriteError(Exception ex)
        {
            if (_configuration != null && _configuration.EnableTraces)
            {
                Task.Run(() => { Logger.WriteError(ex); });

            }

        }

        private void WriteError(string text)
        {
            if (_configuration != null && _configuration.EnableTraces)
            {
                Task.Run(() => { Logger.WriteError(text); });

            }
        }

        /// <summary>
        /// Passed to the provider factory in the public constructor. Each state, message and
        /// exception is wrapped into one ExecuteChangesetState object.
        /// </summary>
        private void RaiseExecuteChangesetStateChanged(ExecuteChangesetStateType state, string message, Exception ex = null)
        {
            var argState = new ExecuteChangesetState
            {
                StateType = state,
                Exception = ex,
                Message = message
            };

            // The null check skips the call when there are no subscribers. Handlers run on the
            // thread that called this method.
            if (ExecuteChangesetStateChanged != null)
            {
                ExecuteChangesetStateChanged.Invoke(argState);
            }
        }

        private string BuildJsonStoreDataBaseLocal(Guid root)
        {
            return _catalogClientProvider.BuildJsonStoreDataBaseLocal(root);
        }

        /// <summary>
        /// The provider takes the raw changes string and does the parsing on its side; nothing is
        /// parsed here.
        /// </summary>
        private void ExecuteChangesetAsync(Guid root, string changes, CatalogObjectBuilder.ContentTypeDeserializer contentType)
        {
            _catalogClientProvider.ExecuteChangesetAsync(root, changes, contentType);
        }
        private void ExecuteChangesetSync(Guid root, string changes, CatalogObjectBuilder.ContentTypeDeserializer contentType, bool validateXpaths, bool executeInBatch)
        {
            // DeserializeChanges returns null when the JSON has no "changeSet" member, and that
            // null is handed to the provider as is.
            var catalogObjects = DeserializeChanges(changes, root, contentType);
            _catalogClientProvider.ExecuteChangesetSync(root, catalogObjects, validateXpaths, executeInBatch);

        }

        private void WaitForAsyncChangesets()
        {
            // Polls every 100 milliseconds and blocks the calling thread until the static flag is
            // false.
            while (_asyncChangesetOnQueue)
            {
                Thread.Sleep(100);//this Thread.sleep is in MS 
            }
        }

        /// <summary>
        /// Reads the "changeSet" array of the JSON. An entry with action "delete" becomes one stub
        /// object per id in "ids", each marked Deleted and given that entry's modifiedByUser. Any
        /// other entry is built in full by the object builder. For example, one delete entry with
        /// ids [a, b] and one other entry give three objects.
        /// </summary>
        private List<CatalogObject> DeserializeChanges(string text, Guid root, CatalogObjectBuilder.ContentTypeDeserializer contentType)
        {
            var dictionary = JsonSerializer.DeserializeFromString<JsonObject>(text);
            var objects = dictionary.Get<JsonArrayObjects>("changeSet");
            if (objects == null) return null;
            var returnValue = new List<CatalogObject>();

            foreach (var obj in objects)
            {
                if (obj.Get("action") == "delete")
                {
                    var list = obj.Get<List<string>>("ids");
                    var modifiedByUser = obj.Get("modifiedByUser");
                    // Guid.Parse throws FormatException on a malformed id, and that exception
                    // leaves the changeset before the provider sees any of it.
                    returnValue.AddRange(list.Select(id => new CatalogObject { Id = Guid.Parse(id), Deleted = true, ModifiedByUser = modifiedByUser }));
                    continue;
                }
                //If the client has custom Hydrators/ Serializers the user must be able to specify if the client wants to validate catalogjson
                var catalogObject = _objectBuilder.FromJsonObject(obj, CatalogObjectBuilder.ContentTypeSerializer.Text, true, contentType, _configuration.ValidateObjType);
                // Every built object is tied to the target root. The delete stubs are left without
                // a root value.
                catalogObject.RootObject = root;
                returnValue.Add(catalogObject);
            }
            return returnValue;
        }

        #endregion

        /// <summary>
        /// Nothing is released here; the instance keeps its configuration event subscription after
        /// Dispose.
        /// </summary>
        public void Dispose()
        {
        }
    }

}
