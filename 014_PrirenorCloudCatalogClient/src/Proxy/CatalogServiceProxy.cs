using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Prirenor.Cloud.Catalog.Client.Interfaces;
using Prirenor.Cloud.Catalog.Common;
using Prirenor.Cloud.Catalog.Common.Exceptions.Client;
using Prirenor.Cloud.Catalog.Common.ObjectDefinition;
using Prirenor.Cloud.Catalog.Common.Request;
using Prirenor.Cloud.Catalog.Common.Response;
using Prirenor.Cloud.Catalog.Common.SystemMetadata;
using Prirenor.Cloud.Catalog.Common.Deployment;
using Prirenor.Cloud.Catalog.Common.Persistence.StorageAccounts.Model;
using ServiceStack.Text;

namespace Prirenor.Cloud.Catalog.Client.Proxy
{
    /// <summary>
    /// Proxy that encapsulates the async call on the server and convert request/response to /from json
    /// </summary>
    internal class CatalogServiceProxy : ICatalogServiceProxy
    {
        /// <summary>
        /// Wait(int) takes milliseconds, so 5000000 is 5,000 seconds, about 83 minutes 20 seconds.
        /// Every call except RegisterException's fire-and-wait and QueryDeploymentExportByStream
        /// uses this limit.
        /// </summary>
        private const int Timeout = 5000000;

        private readonly ICatalogServer _server;

        private readonly CatalogObjectBuilder _objectBuilder;

        /// <summary>
        /// The definition manager is used only to build the client-side object builder. The server
        /// reference is stored as given, with no null check, so a null server fails on the first
        /// call.
        /// </summary>
        public CatalogServiceProxy(ICatalogServer server, ObjectDefinitionManager _objectDefinitionManager)
        {
            _server = server;
            _objectBuilder = CatalogObjectBuilder.ForClient(_objectDefinitionManager);
        }

        /// <summary>
        /// Generates the request to call RegisterException to the server
        /// </summary>
        /// <param name="request">Contains the request attributes: DetailException and MessageDetail</param>
        public void RegisterException(string request)
        {
            // Fire-and-wait: the result is discarded, and if the wait runs out it just returns
            // false, so no timeout exception is raised here. If the delegate itself throws, Wait
            // raises AggregateException to the caller.
            Task.Factory.StartNew(() => _server.RegisterException(request)).Wait(Timeout);
        }

        /// <summary>
        /// Generates the request to call StoreDataBase to the server
        /// </summary>
        /// <param name="request">Json object to send to the server</param>
        public RegisterExceptionResponse StoreDataBase(string request)
        {
            // Each server method returns a Task, so StartNew yields a Task<Task<T>>. Wait(Timeout)
            // only covers the outer task, which finishes once the server method has handed back
            // its inner task. The inner call is awaited later through task.Result.Result.
            Task<Task<string>> task = Task.Factory.StartNew(() => _server.StoreDataBase(request));
            // The bool from Wait is ignored. The outcome is read from task.Status instead, so a
            // wait that expires leaves the outer task unfinished and falls through to the timeout
            // branch.
            task.Wait(Timeout);

            // Any status other than RanToCompletion goes to the else branch and is reported as
            // CatalogServerTimeoutException. That includes an outer task that faulted because the
            // server method threw before returning its task.
            if (task.Status == TaskStatus.RanToCompletion)
            {
                try
                {
                    // Reading Result on the inner task blocks until the server replies, with no
                    // limit of its own. If the inner task faulted or was cancelled, this read
                    // throws AggregateException, and the catch below unwraps it.
                    if (task.Result.Result == null)
                    {
                        throw new CatalogServerUnknownException(String.Format("The server returned nothing. Parameters: jsonObject {0}.", request));
                    }

                    // Only the null check is applied to the server's string. The caller always
                    // gets a new, empty RegisterExceptionResponse, whatever the server sent.
                    return new RegisterExceptionResponse();
                }
                catch (AggregateException ex)
                {
                    // Rethrowing the first inner exception gives callers the server-side exception
                    // type instead of AggregateException. Any further inner exceptions are
                    // dropped.
                    throw ex.InnerExceptions[0]; // convert back to a single exception
                }
            }
            else
            {
                throw new CatalogServerTimeoutException(String.Format("Cannot call SynchronizeTree on Server, because a timeout ocurred. Parameters: jsonObject {0}.", request));
            }
        }

        /// <summary>
        /// Generates the request to call SynchronizeTree to the server
        /// </summary>
        /// <param name="root">Root object id</param>
        /// <param name="changesetId">Working ChangesetId</param>
        /// <returns>SynchronizeTreeResponse from server.</returns>
        public SynchronizeTreeResponse SynchronizeTree(Guid root, int changesetId)
        {
            // The root Guid crosses the server boundary as its string form; the server takes a
            // string id here.
            Task<Task<SynchronizeTreeResponse>> task = Task.Factory.StartNew(() => _server.SyncObjectTree(root.ToString(), changesetId));
            task.Wait(Timeout);

            if (task.Status == TaskStatus.RanToCompletion)
            {
                try
                {
                    // The result is read before the null check. Both reads block on the same
                    // completed inner task, so they return the same value.
                    var resultRequest = task.Result.Result;
                    if (task.Result.Result == null)
                    {
                        throw new CatalogServerUnknownException(String.Format("The server returned nothing. Parameters: Root {0}, Changeset {1}.", root, changesetId));
                    }

                    return resultRequest;
                }
                catch (AggregateException ex)
                {
                    throw ex.InnerExceptions[0]; // convert back to a single exception
                }
            }
            else
            {
                throw new CatalogServerTimeoutException(String.Format("Cannot call SynchronizeTree on Server, because a timeout ocurred. Parameters: Root {0}, Changeset {1}.", root, changesetId));
            }
        }

        /// <summary>
        /// Generates the request to call SynchronizeObjects to the server
        /// </summary>
        /// <param name="root">Root object id</param>
        /// <param name="objectsToSynchronize">List of object id to sync</param>
        /// <returns>ObjectsToSynchronize from server.</returns>
        public SynchronizeObjectsResponse SynchronizeObjects(Guid root, List<Guid> objectsToSynchronize)
        {
            // The id list is wrapped in GuidsToSynchronize and serialized to JSON with
            // ServiceStack.Text inside the started task. Serialization time therefore counts
            // toward the wait, and a null list is serialized as part of the wrapper rather than
            // rejected here.
            Task<Task<SynchronizeObjectsResponse>> task = Task.Factory.StartNew(() => _server.SyncObjectContent(root.ToString(), JsonSerializer.SerializeToString(new GuidsToSynchronize { Guids = objectsToSynchronize })));
            task.Wait(Timeout);

            if (task.Status == TaskStatus.RanToCompletion)
            {
                try
                {
                    var resultRequest = task.Result.Result;
                    if (task.Result.Result == null)
                    {
                        throw new CatalogServerUnknownException(String.Format("The server returned nothing. Parameters: Root {0}.", root));
                    }

                    return resultRequest;
                }
                catch (AggregateException ex)
                {
                    throw ex.InnerExceptions[0]; // convert back to a single exception
                }
            }
            else
            {
                throw new CatalogServerTimeoutException(String.Format("Cannot call SynchronizeObjects on Server, because a timeout ocurred. Parameters: Root {0}.", root));
            }
        }

        /// <summary>
        /// Generates the request to call ExecuteChangeSet to the server
        /// </summary>
        /// <param name="root">Root object id</param>
        /// <param name="changesetId">Working ChangesetId</param>
        /// <param name="objToSave">List of object with their state and changes (if needed)</param>
        /// <param name="executeInBatch">Execute request as batch or synchronous method</param>
        /// <returns>ExecuteChangesetResponse from server.</returns>
        public ExecuteChangesetResponse ExecuteChangeSet(Guid root, int changesetId, List<CatalogObject> objToSave, bool executeInBatch = false)
        {
            Task<Task<ExecuteChangesetResponse>> task = Task.Factory.StartNew(() => _server.ExecuteChangeSet(root.ToString(), changesetId, objToSave, executeInBatch));
            task.Wait(Timeout);

            if (task.Status == TaskStatus.RanToCompletion)
            {
                try
                {
                    // The null check must come before reading Type below. Otherwise an empty reply
                    // would surface as a NullReferenceException instead of
                    // CatalogServerUnknownException.
                    if (task.Result.Result == null)
                    {
                        throw new CatalogServerUnknownException(String.Format("The server returned nothing. Parameters: Root {0}, Changeset {1}.", root, changesetId));
                    }

                    ExecuteChangesetResponse resultRequest = task.Result.Result;
                    // An Error response is turned into CatalogServerException carrying the
                    // server's message and detail, so callers never receive an Error-typed
                    // ExecuteChangesetResponse. This assumes the server fills Exception whenever
                    // Type is Error.
                    if (resultRequest.Type == CatalogResponse.ResponseType.ERROR)
                    {
                        throw new CatalogServerException(resultRequest.Exception.Message, resultRequest.Exception.Detail);
                    }

                    return resultRequest;
                }
                catch (AggregateException ex)
                {
                    throw ex.InnerExceptions[0]; // convert back to a single exception
                }
            }
            else
            {
                throw new CatalogServerTimeoutException(String.Format("Cannot call ExecuteChangeSet on Server, because a timeout ocurred. Parameters: Root {0}, Changeset {1}.", root, changesetId));
            }
        }

        /// <summary>
        /// Generates the request to call MarkMetadata to the server
        /// </summary>
        /// <param name="root">Root object id</param>
        /// <param name="objects">list of objects to mark or unmark</param>
        /// <param name="metadataState">metadata state value to be set</param>
        /// <param name="unMark">indicates whether operation is unmarking</param>
        /// <param name="updateDetails">indicates whether details must be updated</param>
        /// <returns>MarkMetadataResponse from server.</returns>
        public MarkMetadataResponse MarkMetadata(Guid root, List<Guid> objects, int metadataState, bool unMark, bool updateDetails)
        {
            Task<Task<MarkMetadataResponse>> task = Task.Factory.StartNew(() => _server.MarkMetadata(root.ToString(), objects, metadataState, unMark, updateDetails));
            task.Wait(Timeout);

            if (task.Status == TaskStatus.RanToCompletion)
            {
                try
                {
                    if (task.Result.Result == null)
                    {
                        throw new CatalogServerUnknownException(String.Format("The server returned nothing. Parameters: Root {0}.", root));
                    }

                    MarkMetadataResponse resultRequest = task.Result.Result;
                    // Same rule as ExecuteChangeSet: an Error reply becomes
                    // CatalogServerException, so a returned MarkMetadataResponse is never of Error
                    // type.
                    if (resultRequest.Type == CatalogResponse.ResponseType.ERROR)
                    {
                        throw new CatalogServerException(resultRequest.Exception.Message, resultRequest.Exception.Detail);
                    }

                    return resultRequest;
                }
                catch (AggregateException ex)
                {
                    throw ex.InnerExceptions[0]; // convert back to a single exception
                }
            }
            else
            {
                throw new CatalogServerTimeoutException(String.Format("Cannot call MarkMetadata on Server, because a timeout ocurred. Parameters: Root {0}.", root));
            }
        }

        /// <summary>
        /// Executes request to call MetadataState to the server.
        /// </summary>
        /// <param name="rootObject">Root object id</param>
        /// <param name="objects">list of objects to check</param>
        /// <returns>MetadataStateResponse from server.</returns>
        public MetadataStateResponse GetMetadataState(Guid rootObject, List<Guid> objects)
        {
            
            Task<Task<MetadataStateResponse>> task = Task.Factory.StartNew(() => _server.GetMetadataState(rootObject, objects));
            task.Wait(Timeout);

            if (task.Status == TaskStatus.RanToCompletion)
            {
                try
                {
                    if (task.Result.Result == null)
                    {
                        throw new CatalogServerUnknownException(String.Format("The server returned nothing. Parameters: Root {0}.", rootObject));
                    }

                    // Unlike MarkMetadata, the response Type is not inspected here, so an Error
                    // reply is returned as is and the caller has to check it.
                    MetadataStateResponse resultRequest = task.Result.Result;

                    return resultRequest;
                }
                catch (AggregateException ex)
                {
                    throw ex.InnerExceptions[0]; // convert back to a single exception
                }
            }
            else
            {
                throw new CatalogServerTimeoutException(String.Format("Cannot call MetadataState on Server, because a timeout ocurred. Parameters: Root {0}.", rootObject));
            }
        }

        /// <summary>
        /// Validates the index hash for the tree root.
        /// </summary>
        /// <param name="root">Root aggregation id.</param>
        /// <param name="hash">Hash to be validated.</param>
        /// <param name="objectsToSynchronize">Object id list in index.</param>
        /// <returns></returns>
        public SynchronizeIndexesResponse SynchronizeIndexes(Guid root, string hash, ObjectsToSynchronize objectsToSynchronize)
        {
            // The index id set is serialized to JSON with ServiceStack.Text before it is sent. The
            // hash is passed through unchanged.
            Task<Task<SynchronizeIndexesResponse>> task = Task.Factory.StartNew(() => _server.SynchronizeIndexes(root.ToString(), hash, JsonSerializer.SerializeToString(objectsToSynchronize)));
            task.Wait(Timeout);

            if (task.Status == TaskStatus.RanToCompletion)
            {
                try
                {
                    if (task.Result.Result == null)
                    {
                        throw new CatalogServerUnknownException(String.Format("The server returned nothing. Parameters: Root {0}.", root));
                    }

                    SynchronizeIndexesResponse resultRequest = task.Result.Result;
                    // An Error reply becomes CatalogServerException; only non-error responses
                    // reach the caller.
                    if (resultRequest.Type == CatalogResponse.ResponseType.ERROR)
                    {
                        throw new CatalogServerException(resultRequest.Exception.Message, resultRequest.Exception.Detail);
                    }

                    return resultRequest;
                }
                catch (AggregateException ex)
                {
                    throw ex.InnerExceptions[0]; // convert back to a single exception
                }
            }
            else
            {
                throw new CatalogServerTimeoutException(String.Format("Cannot call ExecuteChangeSet on Server, because a timeout ocurred. Parameters: Root {0}.", root));
            }
        }

        /// <summary>
        /// Gets the object definition.
        /// </summary>
        /// <param name="rootObject">Root object id.</param>
        /// <param name="hash">Hash to be validated.</param>
        /// <param name="dataVersion">Data version to validate updates (wait/upload).</param>
        /// <returns></returns>
        public string GetObjectDefinition(Guid rootObject, string hash, DateTime dataVersion)
        {
            Task<Task<string>> task = Task.Factory.StartNew(() => _server.GetObjectDefinition(rootObject, hash, dataVersion));
            task.Wait(Timeout);

            if (task.Status == TaskStatus.RanToCompletion)
            {
                try
                {
                    if (task.Result.Result == null)
                    {
                        throw new CatalogServerUnknownException(String.Format("The server returned nothing. Parameters: Hash {0}.", hash));
                    }

                    // The definition string is returned unparsed; an empty string passes the null
                    // check and is returned.
                    return task.Result.Result;
                }
                catch (AggregateException ex)
                {
                    throw ex.InnerExceptions[0]; // convert back to a single exception
                }
            }
            else
            {
                throw new CatalogServerTimeoutException(String.Format("Cannot call GetObjectDefinition on Server, because a timeout ocurred. Parameters: Hash {0}", hash));
            }
        }

        /// <summary>
        /// Adds the object definition hash.
        /// </summary>
        /// <param name="rootObject">Root object id.</param>
        /// <param name="hash">Hash to be validated.</param>
        /// <param name="objectDefinition">Object definition to update.</param>
        /// <param name="dataVersion">Data version to validate updates (wait/upload).</param>
        public void AddObjectDefinition(Guid rootObject, string hash, string objectDefinition, DateTime dataVersion)
        {
            Task<Task<string>> task = Task.Factory.StartNew(() => _server.AddObjectDefinition(rootObject, hash, objectDefinition, dataVersion));
            task.Wait(Timeout);

            if (task.Status == TaskStatus.RanToCompletion)
            {
                try
                {
                    // The reply content is not used; only a null reply is treated as a failure.
                    // The method returns normally on any non-null string.
                    if (task.Result.Result == null)
                    {
                        throw new CatalogServerUnknownException(String.Format("The server returned nothing. Parameters: Hash {0}.", hash));
                    }
                }
                catch (AggregateException ex)
                {
                    throw ex.InnerExceptions[0]; // convert back to a single exception
                }
            }
            else
            {
                throw new CatalogServerTimeoutException(String.Format("Cannot call AddObjectDefinition on Server, because a timeout ocurred. Parameters: Hash {0}.", hash));
            }
        }

        /// <summary>
        /// Executes request to call GetSourceObjectReferences to the server.
        /// </summary>
        /// <param name="objectIdList">Parameter to find.</param>
        /// <param name="rootObject">Root object id.</param>
        /// <returns>ReferenceObjectsResponse from server.</returns>
        public ExternalObjectReferencesResponse GetSourceObjectReferences(string objectIdList, Guid rootObject)
        {
            Task<Task<ExternalObjectReferencesResponse>> task = Task.Factory.StartNew(() => _server.GetSourceObjectReferences(objectIdList, rootObject));
            task.Wait(Timeout);

            if (task.Status == TaskStatus.RanToCompletion)
            {
                try
                {
                    if (task.Result.Result == null)
                    {
                        throw new CatalogServerUnknownException(String.Format("The server returned nothing. Parameters: Root {0}.", rootObject));
                    }

                    // The response Type is not checked, so error replies reach the caller
                    // unchanged.
                    var resultRequest = task.Result.Result;

                    return resultRequest;
                }
                catch (AggregateException ex)
                {
                    throw ex.InnerExceptions[0]; // convert back to a single exception
                }
            }
            else
            {
                throw new CatalogServerTimeoutException(String.Format("Cannot call GetObjectReferencesTo on Server, because a timeout ocurred. Parameters: Root {0}.", rootObject));
            }
        }

        /// <summary>
        /// Executes request to call GetTargetObjectReferences to the server.
        /// </summary>
        /// <param name="objectIdList">Parameter to find.</param>
        /// <param name="rootObject">Root object id.</param>
        /// <returns>ReferenceObjectsResponse from server.</returns>
        public ExternalObjectReferencesResponse GetTargetObjectReferences(string objectIdList, Guid rootObject)
        {
            Task<Task<ExternalObjectReferencesResponse>> task = Task.Factory.StartNew(() => _server.GetTargetObjectReferences(objectIdList, rootObject));
            task.Wait(Timeout);

            if (task.Status == TaskStatus.RanToCompletion)
            {
                try
                {
                    if (task.Result.Result == null)
                    {
                        throw new CatalogServerUnknownException(String.Format("The server returned nothing. Parameters: Root {0}.", rootObject));
                    }

                    // As with source references, an Error-typed reply is returned without
                    // conversion.
                    var resultRequest = task.Result.Result;

                    return resultRequest;
                }
                catch (AggregateException ex)
                {
                    throw ex.InnerExceptions[0]; // convert back to a single exception
                }
            }
            else
            {
                throw new CatalogServerTimeoutException(String.Format("Cannot call GetObjectReferencesBy on Server, because a timeout ocurred. Parameters: Root {0}.", rootObject));
            }
        }

        /// <summary>
        /// Validates the references according to received object id list.
        /// </summary>
        /// <param name="composedGuidList">The composed unique identifier list.</param>
        /// <param name="rootObject">Root object id.</param>
        public ValidateReferencesResponse ValidateReferences(string composedGuidList, Guid rootObject)
        {
            Task<Task<ValidateReferencesResponse>> task = Task.Factory.StartNew(() => _server.ValidateReferences(composedGuidList, rootObject));
            task.Wait(Timeout);

            if (task.Status == TaskStatus.RanToCompletion)
            {
                try
                {
                    if (task.Result.Result == null)
                    {
                        throw new CatalogServerUnknownException(String.Format("The server returned nothing. Parameters: Root {0}.", rootObject));
                    }

                    
                    // The response Type is not checked here; the caller decides how to handle
                    // error replies.
                    var resultRequest = task.Result.Result;

                    return resultRequest;
                }
                catch (AggregateException ex)
                {
                    throw ex.InnerExceptions[0]; // convert back to a single exception
                }
            }
            else
            {
                throw new CatalogServerTimeoutException(String.Format("Cannot call ValidateReferences on Server, because a timeout ocurred. Parameters: Root {0}.", rootObject));
            }
        }

        /// <summary>
        /// Asks the server whether the listed objects can be deleted under the root. It follows the
        /// same wait, null-check and unwrap steps as the other calls, and returns the reply without
        /// inspecting its Type.
        /// </summary>
        public CanBeDeletedResponse CanBeDeleted(string guidList, Guid rootObject)
        {
            Task<Task<CanBeDeletedResponse>> task = Task.Factory.StartNew(() => _server.CanBeDeleted(guidList, rootObject));
            task.Wait(Timeout);

            if (task.Status == TaskStatus.RanToCompletion)
            {
                try
                {
                    if (task.Result.Result == null)
                    {
                        throw new CatalogServerUnknownException(String.Format("The server returned nothing. Parameters: Root {0}.", rootObject));
                    }


                    var resultRequest = task.Result.Result;

                    return resultRequest;
                }
                catch (AggregateException ex)
                {
                    throw ex.InnerExceptions[0]; // convert back to a single exception
                }
            }
            else
            {
                throw new CatalogServerTimeoutException(String.Format("Cannot call CanBeDeleted on Server, because a timeout ocurred. Parameters: Root {0}.", rootObject));
            }
        }

        /// <summary>
        /// Gets a deployment package.
        /// </summary>
        /// <param name="rootObject">The root object.</param>
        /// <param name="changesetId">Working ChangesetId</param>
        /// <param name="includeDeletedObjects">if set to <c>true</c> [include deleted objects].</param>
        /// <param name="page">The page to retrieve.</param>
        /// <param name="includeObjectTypes">Object types to include.</param>
        /// <param name="excludeObjectTypes">Object types to exclude.</param>
        /// <param name="objectByPackage">Number of objects by package.</param>
        /// <returns></returns>
        public ExportImportPackage GetPackage(Guid rootObject, int changesetId, bool includeDeletedObjects, int? page, List<int> includeObjectTypes = null, List<int> excludeObjectTypes = null, int? objectByPackage = null)
        {
            // The paging and type filters are forwarded as given. A null page, filters or package
            // size are passed through for the server to interpret.
            Task<Task<ExportImportPackage>> task = Task.Factory.StartNew(() => _server.GetPackage(rootObject, changesetId, includeDeletedObjects, page, includeObjectTypes, excludeObjectTypes, objectByPackage));
            task.Wait(Timeout);

            if (task.Status == TaskStatus.RanToCompletion)
            {
                try
                {
                    if (task.Result.Result == null)
                    {
                        throw new CatalogServerUnknownException(String.Format("The server returned nothing. Parameters: Root {0}.", rootObject));
                    }

                    ExportImportPackage resultRequest = task.Result.Result;
                    
                    return resultRequest;
                }
                catch (AggregateException ex)
                {
                    throw ex.InnerExceptions[0]; // convert back to a single exception
                }
            }
            else
            {
                throw new CatalogServerTimeoutException(String.Format("Cannot call GetPackage on Server, because a timeout ocurred. Parameters: Root {0}.", rootObject));
            }
        }

        /// <summary>
        /// Executes the deployment export.
        /// </summary>
        /// <param name="rootObject">The root object.</param>
        /// <param name="exportConfig">The export configuration.</param>
        /// <returns></returns>
        public string ExecuteDeploymentExport(Guid rootObject, ExportConfig exportConfig)
        {
            Task<Task<string>> task = Task.Factory.StartNew(() => _server.ExecuteDeploymentExport(rootObject, exportConfig));
            task.Wait(Timeout);

            if (task.Status == TaskStatus.RanToCompletion)
            {
                try
                {
                    // The export reply is returned as a raw string; only null counts as failure.
                    var resultRequest = task.Result.Result;
                    if (task.Result.Result == null)
                    {
                        throw new CatalogServerUnknownException(String.Format("The server returned nothing. Parameters: Root {0}.", rootObject));
                    }

                    return resultRequest;
                }
                catch (AggregateException ex)
                {
                    throw ex.InnerExceptions[0]; // convert back to a single exception
                }
            }
            else
            {
                throw new CatalogServerTimeoutException(String.Format("Cannot call ExecuteDeploymentExport on Server, because a timeout ocurred. Parameters: Root {0}.", rootObject));
            }
        }

        /// <summary>
        /// Checks the deployment export.
        /// </summary>
        /// <param name="rootObject">The root object.</param>
        /// <returns></returns>
        public DeploymentStatus CheckDeploymentExport(Guid rootObject)
        {
            Task<Task<DeploymentStatus>> task = Task.Factory.StartNew(() => _server.CheckDeploymentExport(rootObject));
            task.Wait(Timeout);

            if (task.Status == TaskStatus.RanToCompletion)
            {
                try
                {
                    DeploymentStatus resultRequest = task.Result.Result;
                    return resultRequest;
                }
                catch (AggregateException ex)
                {
                    throw ex.InnerExceptions[0]; // convert back to a single exception
                }
            }
            else
            {
                throw new CatalogServerTimeoutException(String.Format("Cannot call CheckDeploymentExport on Server, because a timeout ocurred. Parameters: Root {0}.", rootObject));
            }
        }

        /// <summary>
        /// Retrieves deployment files
        /// </summary>
        /// <param name="rootObject">The root object.</param>
        /// <returns></returns>
        public ExportImportPackage QueryDeploymentExport(Guid rootObject, bool includeDeletedObjects, int? page = null, int? objectByPackage = null)
        {
            // Page and objectByPackage default to null and are forwarded unchanged.
            Task<Task<ExportImportPackage>> task = Task.Factory.StartNew(() => _server.QueryDeploymentExport(rootObject, includeDeletedObjects, page, objectByPackage));
            task.Wait(Timeout);

            if (task.Status == TaskStatus.RanToCompletion)
            {
                try
                {
                    if (task.Result.Result == null)
                    {
                        throw new CatalogServerUnknownException(String.Format("The server returned nothing. Parameters: Root {0}.", rootObject));
                    }

                    ExportImportPackage resultRequest = task.Result.Result;

                    return resultRequest;
                }
                catch (AggregateException ex)
                {
                    throw ex.InnerExceptions[0]; // convert back to a single exception
                }
            }
            else
            {
                throw new CatalogServerTimeoutException(String.Format("Cannot call QueryDeploymentExport on Server, because a timeout ocurred. Parameters: Root {0}.", rootObject));
            }
        }

        /// <summary>
        /// Queries the deployment export by stream.
        /// </summary>
        /// <param name="root">The root object.</param>
        /// <param name="includeDeletedObjects">if set to <c>true</c> [include deleted objects].</param>
        /// <returns></returns>
        /// <exception cref="CatalogServerUnknownException"></exception>
        /// <exception cref="CatalogServerTimeoutException"></exception>
        public ExportImportPackage QueryDeploymentExportByStream(Guid root, bool includeDeletedObjects)
        {
            // This call alone waits without a limit. The outer wait blocks until the server method
            // returns its task.
            Task<Task<ExportImportPackage>> task = Task.Factory.StartNew(()=> _server.QueryDeploymentExportByStream(root, includeDeletedObjects));
            // A fault in the outer task surfaces here as AggregateException, before the try below.
            // It reaches the caller still wrapped.
            task.Wait();

            // Because the wait above has no limit, this branch is taken only when the outer task
            // ends faulted or cancelled, not on a real timeout.
            if (task.Status == TaskStatus.RanToCompletion)
            {
                try
                {
                    if (task.Result.Result == null)
                    {
                        throw new CatalogServerUnknownException(String.Format("The server returned nothing. Parameters: Root {0}.", root));
                    }

                    ExportImportPackage resultRequest = task.Result.Result;

                    return resultRequest;
                }
                catch (AggregateException ex)
                {
                    throw ex.InnerExceptions[0]; // convert back to a single exception
                }
            }
            else
            {
                throw new CatalogServerTimeoutException(String.Format("Cannot call QueryDeploymentExportByStream on Server, because a timeout ocurred. Parameters: Root {0}.", root));
            }
        }
       
        /// <summary>
        /// Resolve the content inside the ecm server
        /// </summary>
        /// <param name="rootObject"></param>
        /// <param name="objects"></param>
        /// <param name="systemObjects"></param>
        /// <returns></returns>
        /// <exception cref="CatalogServerUnknownException"></exception>
        /// <exception cref="CatalogServerTimeoutException"></exception>
        public string ResolveContent(Guid rootObject, string objects, SystemObjects systemObjects)
        {
            // The root is sent as a string and the objects argument as received. The system
            // objects go to the server as they are.
            Task<Task<string>> task = Task.Factory.StartNew(() => _server.ResolveContent(rootObject.ToString(), objects, systemObjects));
            task.Wait(Timeout);

            if (task.Status == TaskStatus.RanToCompletion)
            {
                try
                {
                    // The reply is returned as a raw string; only null is rejected.
                    var resultRequest = task.Result.Result;
                    if (task.Result.Result == null)
                    {
                        throw new CatalogServerUnknownException(String.Format("The server returned nothing. Parameters: Root {0}.", rootObject));
                    }

                    return resultRequest;
                }
                catch (AggregateException ex)
                {
                    throw ex.InnerExceptions[0]; // convert back to a single exception
                }
            }
            else
            {
                throw new CatalogServerTimeoutException(String.Format("Cannot call ResolveContent on Server, because a timeout ocurred. Parameters: Root {0}.", rootObject));
            }
        }

        /// <summary>
        /// Starts the upload package.
        /// </summary>
        /// <param name="rootObject">The root object.</param>
        /// <param name="operationId">The operation id.</param>
        /// <returns></returns>
        public PackageFile StartUploadPackage(Guid rootObject, Guid operationId, string stringFile)
        {
            // The file content travels as a string in this first step of an upload. The returned
            // PackageFile describes the file the server created.
            Task<Task<PackageFile>> task = Task.Factory.StartNew(() => _server.StartUploadPackage(rootObject, operationId, stringFile));
            task.Wait(Timeout);

            if (task.Status == TaskStatus.RanToCompletion)
            {
                try
                {
                    // A null PackageFile is reported as CatalogServerUnknownException, so callers
                    // always get a non-null PackageFile or an exception.
                    PackageFile resultRequest = task.Result.Result;
                    if (task.Result.Result == null)
                    {
                        throw new CatalogServerUnknownException(String.Format("The server returned nothing. Parameters: Root {0}.", rootObject));
                    }

                    return resultRequest;
                }
                catch (AggregateException ex)
                {
                    throw ex.InnerExceptions[0]; // convert back to a single exception
                }
            }
            else
            {
                throw new CatalogServerTimeoutException(String.Format("Cannot call StartUploadPackage on Server, because a timeout ocurred. Parameters: Root {0}.", rootObject));
            }
        }

        /// <summary>
        /// Confirms the upload package.
        /// </summary>
        /// <param name="rootObject">The root object.</param>
        /// <param name="fileId">The file id.</param>
        /// <param name="operationId">The operation id.</param>
        /// <returns></returns>
        public PackageFile ConfirmUploadPackage(Guid rootObject, Guid fileId, Guid operationId)
        {
            // Completes an upload started with StartUploadPackage, identified by the file id and
            // operation id.
            Task<Task<PackageFile>> task = Task.Factory.StartNew(() => _server.ConfirmUploadPackage(rootObject, fileId, operationId));
            task.Wait(Timeout);

            if (task.Status == TaskStatus.RanToCompletion)
            {
                try
                {
                    var resultRequest = task.Result.Result;
                    if (task.Result.Result == null)
                    {
                        throw new CatalogServerUnknownException(String.Format("The server returned nothing. Parameters: Root {0}.", rootObject));
                    }

                    return resultRequest;
                }
                catch (AggregateException ex)
                {
                    throw ex.InnerExceptions[0]; // convert back to a single exception
                }
            }
            else
            {
                throw new CatalogServerTimeoutException(String.Format("Cannot call ConfirmUploadPackageAsync on Server, because a timeout ocurred. Parameters: Root {0}.", rootObject));
            }
        }

        /// <summary>
        /// Gets the package information.
        /// </summary>
        /// <param name="rootObject">The root object.</param>
        /// <param name="fileId">The file id.</param>
        /// <returns></returns>
        public PackageFile GetPackageInfo(Guid rootObject, Guid fileId)
        {
            // Looks up a package file by id. A missing reply raises CatalogServerUnknownException
            // rather than returning null.
            Task<Task<PackageFile>> task = Task.Factory.StartNew(() => _server.GetPackageInfo(rootObject, fileId));
            task.Wait(Timeout);

            if (task.Status == TaskStatus.RanToCompletion)
            {
                try
                {
                    var resultRequest = task.Result.Result;
                    if (task.Result.Result == null)
                    {
                        throw new CatalogServerUnknownException(String.Format("The server returned nothing. Parameters: Root {0}.", rootObject));
                    }

                    return resultRequest;
                }
                catch (AggregateException ex)
                {
                    throw ex.InnerExceptions[0]; // convert back to a single exception
                }
            }
            else
            {
                throw new CatalogServerTimeoutException(String.Format("Cannot call GetPackageInfo on Server, because a timeout ocurred. Parameters: Root {0}.", rootObject));
            }
        }

        /// <summary>
        /// Uploads the package.
        /// </summary>
        /// <param name="rootObject">The root object.</param>
        /// <param name="package">The content for files.</param>
        public void UploadPackage(Guid rootObject, ExportImportPackage package, bool cleanTargetEnviroment)
        {
            // The whole package is serialized to a single JSON string inside the task, so large
            // packages spend part of the wait on serialization. The flag for cleaning the target
            // environment is forwarded unchanged.
            Task<Task<string>> task = Task.Factory.StartNew(() => _server.UploadPackage(rootObject, JsonSerializer.SerializeToString(package), cleanTargetEnviroment));
            task.Wait(Timeout);

            if (task.Status == TaskStatus.RanToCompletion)
            {
                try
                {
                    // The reply string is not used; the method only fails on a null reply or an
                    // exception unwrapped below.
                    if (task.Result.Result == null)
                    {
                        throw new CatalogServerUnknownException(String.Format("The server returned nothing. Parameters: Root {0}.", rootObject));
                    }
                }
                catch (AggregateException ex)
                {
                    throw ex.InnerExceptions[0]; // convert back to a single exception
                }
            }
            else
            {
                throw new CatalogServerTimeoutException(String.Format("Cannot call UploadPackage on Server, because a timeout ocurred. Parameters: Root {0}.", rootObject));
            }
        }

    }
}
