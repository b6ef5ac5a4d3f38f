/*
 * Sends catalog operations over HTTP to a remote server, taking the base address, endpoint
 * templates, token and timeout from a shared configuration object. Most public methods format an
 * endpoint template with the root and other arguments, then pass a lambda that issues the call to
 * one of the private execute helpers. The overloads that take a root first record it in the
 * configuration's instance set. The helpers run the call on a worker task and turn the response
 * into a string or a typed exception. Calls go through either HttpClient or RestSharp's
 * RestClient, and deployment packages can instead be streamed as JSON with Newtonsoft.Json.
 * Replies are parsed with ServiceStack.Text into response objects, catalog object lists or
 * deployment status values.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Web;
using Prirenor.Cloud.Catalog.Common;
using Prirenor.Cloud.Catalog.Common.Deployment;
using Prirenor.Cloud.Catalog.Common.Exceptions.Proxy;
using Prirenor.Cloud.Catalog.Common.ObjectDefinition;
using Prirenor.Cloud.Catalog.Common.Request;
using Prirenor.Cloud.Catalog.Common.Response;
using Prirenor.Cloud.Catalog.Common.Serialization;
using Prirenor.Cloud.Catalog.Common.SystemMetadata;
using Prirenor.Cloud.Catalog.Proxy.Interfaces;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using RestSharp;
using ServiceStack.Text;
using JsonObject = ServiceStack.Text.JsonObject;
using JsonSerializer = ServiceStack.Text.JsonSerializer;

namespace Prirenor.Cloud.Catalog.Proxy.Server
{
    /// <summary>
    /// Remote form of ICatalogServer. It keeps no connection between calls: every request builds a
    /// fresh client from the configuration, so a change to the token or base URL applies to the
    /// next call.
    /// </summary>
    internal class CatalogServer : ICatalogServer
    {
        /// <summary>
        /// Milliseconds (50000 = 50 s) used when the configuration's ServerTimeout is null, both as
        /// the task wait in ExecuteRequest and as the HttpClient timeout.
        /// </summary>
        private const int Timeout = 50000;
        /// <summary>
        /// Scheme for the Authorization header. Tokens that already start with "Bearer " are
        /// trimmed before it is added, so the header never carries the word twice.
        /// </summary>
        private const string AuthorizationType = "Bearer";

        private readonly CatalogProxyConfiguration _configuration;
        /// <summary>
        /// Built once for client-side use and used only by DeserializeObjectList to turn server
        /// JSON objects into CatalogObject instances.
        /// </summary>
        private readonly CatalogObjectBuilder _objectBuilder;

        public CatalogServer(CatalogProxyConfiguration configuration, ObjectDefinitionManager _objectDefinitionManager)
        {
            _configuration = configuration;
            _objectBuilder = CatalogObjectBuilder.ForClient(_objectDefinitionManager);
        }

        /// <summary>
        /// GET through RestSharp. The template gets root as {0}, changesetId as {1} and splitSync
        /// as {2}; a bool formats as "True" or "False". The raw response body is returned.
        /// </summary>
        public string SynchronizeTree(Guid root, int changesetId, bool splitSync)
        {
            return ExecuteRequestRestClient(client =>
            {
                var requestUri = string.Format(_configuration.SynchronizeTreeEndPoint, root, changesetId, splitSync);

                var request = new RestRequest(requestUri, Method.GET);

                return client.ExecuteAsync(request);

            }, root);
        }

        /// <summary>
        /// POST through RestSharp with the caller's text as the raw request body; only root is
        /// placed into the template.
        /// </summary>
        public string SynchronizeObjects(Guid root, string objectsToSynchronize)
        {
            return ExecuteRequestRestClient(client =>
            {
                string endPoint = string.Format(_configuration.SynchronizeObjectsEndPoint, root);

                RestRequest request = new RestRequest(endPoint, Method.POST);

                request.AddParameter("text/plain", objectsToSynchronize, ParameterType.RequestBody);

                return client.ExecuteAsync(request);

            }, root);
        }

        /// <summary>
        /// POST through HttpClient of the caller's text as a text/plain UTF-8 body; the raw reply
        /// is returned as it comes.
        /// </summary>
        public string ResolveContent(Guid root, string objectsToResolve, SystemObjects systemObjects)
        {
            return ExecuteRequest(client =>
            {
                var resolveContentRequestUri = string.Format(_configuration.ResolveContentEndPoint, root);

                var resolveContentContent = new StringContent(objectsToResolve, Encoding.UTF8, "text/plain");

                return client.PostAsync(resolveContentRequestUri, resolveContentContent);

            }, root);
        }

        /// <summary>
        /// The transactionGuid header goes onto DefaultRequestHeaders of a client that CallToServer
        /// creates for this call alone, so it reaches only this request.
        /// </summary>
        public string ExecuteChangeSet(Guid root, int changesetId, string changeSet, Guid transactionGuid)
        {
            return ExecuteRequest(client =>
            {
                client.DefaultRequestHeaders.Add("transactionGuid", transactionGuid.ToString());
                // With ProcessReferences on, the {2} slot receives the flag. Otherwise the "/{2}"
                // segment is cut out before formatting, so a template like "x/{0}/{1}/{2}" becomes
                // "x/{0}/{1}" and only root and changesetId are used.
                string changeSetEndpoint = (_configuration.ProcessReferences) ?
                                                string.Format(_configuration.ExecuteChangesetEndPoint, root, changesetId, _configuration.ProcessReferences) :
                                                string.Format(_configuration.ExecuteChangesetEndPoint.Replace("/{2}", ""), root, changesetId);
                // The cascade flag is appended as the query string, after the path has been fully
                // formatted.
                if (_configuration.EnableCascadeDelete)
                {
                    changeSetEndpoint += "?enableCascadeDelete=1";
                }
                var requestUri = string.Format(changeSetEndpoint);

                var content = new StringContent(changeSet, Encoding.UTF8, "text/plain");

                return client.PostAsync(requestUri, content);

            }, root);
        }

        /// <summary>
        /// Wraps the CQL text and optional system metadata in a QueryRequest and serializes it with
        /// ServiceStack once, outside the lambda. It is then posted as text/plain to
        /// QueryAsStringEndPoint, and the server's string is returned unparsed.
        /// </summary>
        public string QueryAsString(
            Guid root,
            string select,
            bool deserializeContent = true,
            List<CatalogObject> systemMetadata = null)
        {
            var queryRequest = new QueryRequest
            {
                Cql = select,
                SystemMetadata = systemMetadata
            };

            var stringRequest = JsonSerializer.SerializeToString(queryRequest);

            return ExecuteRequest(client =>
            {
                var queryRequestUri = string.Format(_configuration.QueryAsStringEndPoint, root);

                var queryContent = new StringContent(stringRequest, Encoding.UTF8, "text/plain");

                return client.PostAsync(queryRequestUri, queryContent);

            }, root);
        }

        /// <summary>
        /// Same request shape as QueryAsString, but sent to QueryEndPoint; QueryAsObject uses it
        /// when the content should be read as JSON.
        /// </summary>
        public string QueryAsJson(Guid root, string select, List<CatalogObject> systemMetadata = null)
        {
            var queryRequest = new QueryRequest
            {
                Cql = select,
                SystemMetadata = systemMetadata
            };

            var stringRequest = JsonSerializer.SerializeToString(queryRequest);

            return ExecuteRequest(client =>
            {
                var queryRequestUri = string.Format(_configuration.QueryEndPoint, root);

                var queryContent = new StringContent(stringRequest, Encoding.UTF8, "text/plain");

                return client.PostAsync(queryRequestUri, queryContent);

            }, root);
        }

        /// <summary>
        /// The endpoint and the parser mode are chosen by the same flag. For example, true sends to
        /// QueryEndPoint and parses with the Json serializer, while false sends to
        /// QueryAsStringEndPoint and parses with Text. Mixing them would make QueryResponse read
        /// content in the wrong format.
        /// </summary>
        public QueryResponse QueryAsObject(Guid root, string select, bool deserializeContent, List<CatalogObject> systemMetadata = null)
        {
            var response = deserializeContent ?
                QueryAsJson(root, select, systemMetadata) :
                QueryAsString(root, select, systemMetadata: systemMetadata);

            return QueryResponse.FromJson(response,
                deserializeContent
                    ? CatalogObjectBuilder.ContentTypeSerializer.Json
                    : CatalogObjectBuilder.ContentTypeSerializer.Text);
        }

        /// <summary>
        /// Uses the overload without a root, so no instance is registered; the template is
        /// formatted with no arguments.
        /// </summary>
        public string RegisterShardlet(string shardletInfo)
        {
            return ExecuteRequest(client =>
            {
                var requestUri = string.Format(_configuration.RegisterShardletEndPoint);

                var content = new StringContent(shardletInfo, Encoding.UTF8, "text/plain");

                return client.PostAsync(requestUri, content);
            });
        }

        /// <summary>
        /// Note the argument order: guidObject fills {0} and root fills {1}. The "ChildrenTree"
        /// array is built into catalog objects by DeserializeObjectList, and a null list leaves
        /// ChildrenTree null.
        /// </summary>
        public ChildrenTreeResponse GetChildrenTree(Guid root, Guid guidObject)
        {
            var json = JsonSerializer.DeserializeFromString<JsonObject>(ExecuteRequest(client =>
            {
                return client.GetAsync(string.Format(_configuration.GetChildrenTreeEndPoint, guidObject, root));            

            }, root));

            return new ChildrenTreeResponse()
            {
                ChildrenTree = DeserializeObjectList(json.Get<List<JsonObject>>("ChildrenTree"))
            };
        }

        /// <summary>
        /// When objTypeName is null or empty, the "/{2}" segment is removed so the URL ends after
        /// the root. Otherwise the type name fills {2}. The endpoint is built before the request
        /// runs, and the "ParentsList" array goes through the object builder.
        /// </summary>
        public ParentsListResponse GetParentsListV2(Guid root, Guid guidObject, string objTypeName)
        {
            string endPoint = string.IsNullOrEmpty(objTypeName) ?
                                string.Format(_configuration.GetParentsListV2EndPoint.Replace("/{2}", ""), guidObject, root) :
                                string.Format(_configuration.GetParentsListV2EndPoint, guidObject, root, objTypeName);
            var json = JsonSerializer.DeserializeFromString<JsonObject>(ExecuteRequest(client =>
            {           
            
                return client.GetAsync(endPoint);

            }, root));

            return new ParentsListResponse()
            {
                ParentsList = DeserializeObjectList(json.Get<List<JsonObject>>("ParentsList"))
            };
        }


        /// <summary>
        /// Builds the URL the same way as GetParentsListV2. It differs in reading the "result" key
        /// and letting ServiceStack map it straight to CatalogObject, without _objectBuilder.
        /// </summary>
        public List<CatalogObject> GetParentsList(Guid root, Guid guidObject, string objTypeName)
        {
            string endPoint = string.IsNullOrEmpty(objTypeName) ?
                                string.Format(_configuration.GetParentsListEndPoint.Replace("/{2}", ""),
                                guidObject, root) :
                                string.Format(_configuration.GetParentsListEndPoint, guidObject, root, objTypeName);

            var response = ExecuteRequest(client =>
            {
                
                var requestUri = endPoint;

                return client.GetAsync(requestUri);

            }, root);

            var json = JsonSerializer.DeserializeFromString<JsonObject>(response);

            return json.Get<List<CatalogObject>>("result");
        }
                             
        /// <summary>
        /// The URI is formatted once, before the call: rootObject is {0}, the configured
        /// ProcessReferences is {1} and executeChangeSet is {2}. The body is the id list as a JSON
        /// array.
        /// </summary>
        public string CloneObject(IList<Guid> objectIdList, Guid rootObject, bool executeChangeSet)
        {
            var requestUri = string.Format(_configuration.CloneObjectEndPoint, rootObject, _configuration.ProcessReferences, executeChangeSet);

            return ExecuteRequest(client =>
            {
                var content = new StringContent(JsonSerializer.SerializeToString(objectIdList), Encoding.UTF8, "text/plain");

                return client.PostAsync(requestUri, content);

            }, rootObject);
        }
        
        /// <summary>
        /// root is passed as its default string form together with the hash. This goes through the
        /// overload without a root, so the call does not register an instance.
        /// </summary>
        public string SyncIndexesAndTags(Guid root, string hash, string objects)
        {
            return ExecuteRequest(client =>
            {
                var endpoint = string.Format(_configuration.SynchronizeIndexesAndTagsEndpoint, root.ToString(), hash);

                var content = new StringContent(objects, Encoding.UTF8, "text/plain");
                
                return client.PostAsync(endpoint, content);
            });
        }
        /// <summary>
        /// The third template slot takes the whole query string, leading "?" included. For example,
        /// includeDeletedObjects true with page 2 gives "?includeDeletedObjects=True&amp;page=2";
        /// with page null it gives "?includeDeletedObjects=True".
        /// </summary>
        public ExportImportPackage GetPackage(Guid root, int changesetId, bool includeDeletedObjects, int? page)
        {
            var packageJson = ExecuteRequest(client =>
            {
                string url = $"{string.Format(_configuration.GetPackageEndPoint, root.ToString(), changesetId, $"?includeDeletedObjects={includeDeletedObjects}{(page.HasValue ? "&page=" + page.Value : "")}")}";
                return client.GetAsync(url);
            });

            // The package JSON is read by ServiceStack here, unlike the streamed variants, which
            // use ExportImportReader.
            return JsonSerializer.DeserializeFromString<ExportImportPackage>(packageJson);
        }

        /// <summary>
        /// Posts the export settings as JSON. The reply body is dropped, but a non-success status
        /// still throws from ProcessResult.
        /// </summary>
        public void ExecuteDeploymentExport(Guid root, ExportConfig exportConfig)
        {
            ExecuteRequest(client =>
            {
                string url = string.Format(_configuration.ExecuteDeploymentExportEndPoint, root.ToString());
                return client.PostAsync(url,
                    new StringContent(JsonSerializer.SerializeToString(exportConfig), Encoding.UTF8, "text/plain"));
            });
        }

        /// <summary>
        /// Reads the "result" string and maps it to a DeploymentStatus member by name. Enum.Parse
        /// throws when the name matches no member.
        /// </summary>
        public DeploymentStatus CheckDeploymentExport(Guid root)
        {
            var response = ExecuteRequest(client =>
            {

                var requestUri = string.Format(_configuration.CheckDeploymentExportEndPoint, root.ToString());

                return client.GetAsync(requestUri);

            });

            var json = JsonSerializer.DeserializeFromString<JsonObject>(response);

            return (DeploymentStatus)Enum.Parse(typeof(DeploymentStatus), json.GetUnescaped("result"));
        }

        /// <summary>
        /// The root and the whole query string share the single {0} slot. objectByPackage is added
        /// only when page is also set. For example, page 3 with objectByPackage 100 ends in
        /// "&amp;page=3&amp;objectByPackage=100", while page null drops both.
        /// </summary>
        public ExportImportPackage QueryDeploymentExport(Guid root, bool includeDeletedObjects, int? page = null, int? objectByPackage = null)
        {
            var endPointParams = root.ToString();
            endPointParams += $"?includeDeletedObjects={includeDeletedObjects}";
            endPointParams += page.HasValue ? $"&page={page.Value}" : "";
            endPointParams += page.HasValue && objectByPackage.HasValue
                ? $"&objectByPackage={objectByPackage.Value}"
                : "";
                
            var packageJson = ExecuteRequest(client =>
            {
                string endPoint = string.Format(_configuration.QueryDeploymentExportEndPoint, endPointParams);
                return client.GetAsync(endPoint);
            });

            return JsonSerializer.DeserializeFromString<ExportImportPackage>(packageJson);
        }
        /// <summary>
        /// Same query as QueryDeploymentExport without paging. The reply is streamed and parsed as
        /// it arrives rather than loaded as one string, and no instance is registered.
        /// </summary>
        public ExportImportPackage QueryDeploymentExportByStream(Guid root, bool includeDeletedObjects)
        {
            var endPointParams = root.ToString();
            endPointParams += $"?includeDeletedObjects={includeDeletedObjects}";

            var endPointUrl = string.Format(_configuration.QueryDeploymentExportByStreamEndPoint, endPointParams);
            return ExecuteStreamPackageRequest(endPointUrl);
        }
        /// <summary>
        /// root and userName fill the template. The package is streamed to the server as chunked
        /// JSON, and the string reply is not used.
        /// </summary>
        public void ExecuteDeploymentImportByStream(Guid root, string userName, ExportImportPackage package)
        {
            var endPointUrl = string.Format(_configuration.ExecuteDeploymentImportByStreamEndPoint, root.ToString(), userName);
            ExecuteStreamPackagePost(endPointUrl, package);
        }
        /// <summary>
        /// Posts one package as ServiceStack JSON. isFirstPackage fills {1} as "True" or "False",
        /// which lets the server tell the first package of a series from the rest.
        /// </summary>
        public void UploadDeploymentImportPackage(
            Guid root, ExportImportPackage package, bool isFirstPackage = false)
        {
            ExecuteRequest(client =>
            {
                string url = string.Format(_configuration.UploadDeploymentImportPackageEndPoint, root.ToString(), isFirstPackage);
                return client.PostAsync(url,
                    new StringContent(JsonSerializer.SerializeToString(package), Encoding.UTF8, "text/plain"));
            }, root);
        }

        /// <summary>
        /// Starts the import with a GET; the reply body is dropped, and errors surface as
        /// exceptions.
        /// </summary>
        public void ExecuteDeploymentImport(Guid root, string userName)
        {
            ExecuteRequest(client =>
            {
                string url = String.Format(_configuration.ExecuteDeploymentImportEndPoint, root.ToString(), userName);
                return client.GetAsync(url);
            });
        }

        /// <summary>
        /// Mirrors CheckDeploymentExport against the import status endpoint.
        /// </summary>
        public DeploymentStatus CheckDeploymentImport(Guid root)
        {
            var response = ExecuteRequest(client =>
            {

                var requestUri = string.Format(_configuration.CheckDeploymentImportEndPoint, root.ToString());

                return client.GetAsync(requestUri);

            });

            var json = JsonSerializer.DeserializeFromString<JsonObject>(response);            

            return (DeploymentStatus)Enum.Parse(typeof(DeploymentStatus), json.GetUnescaped("result"));
        }

        /// <summary>
        /// Posts the type names as a JSON array and maps the "result" key straight to
        /// CatalogObject.
        /// </summary>
        public List<CatalogObject> GetObjectsByTypes(Guid root, List<string> objTypes)
        {
            var response = ExecuteRequest(client =>
            {

                var requestUri = string.Format(_configuration.GetObjectsByTypesEndPoint, root.ToString());
                
                var queryContent = new StringContent( JsonSerializer.SerializeToString(objTypes), Encoding.UTF8, "text/plain");

                return client.PostAsync(requestUri, queryContent);

            }, root);

            var json = JsonSerializer.DeserializeFromString<JsonObject>(response);

            return json.Get<List<CatalogObject>>("result");
        }

        /// <summary>
        /// The round-trip "o" form of dataVersion contains ':' and can contain '+', which UrlEncode
        /// escapes so the timestamp stays intact inside the URL. GetObjectDefinition builds the
        /// same URI, and this method POSTs to it.
        /// </summary>
        public void AddObjectDefinition(string hash, string objDefinition, DateTime dataVersion)
        {
            var requestUri = string.Format(_configuration.ObjectDefinitionEndpoint, hash, HttpUtility.UrlEncode(dataVersion.ToString("o")));

            ExecuteRequest(client =>
            {
                return client.PostAsync(requestUri, new StringContent(objDefinition, Encoding.UTF8, "text/plain")); ;
            });
        }

        /// <summary>
        /// GETs from the same URI that AddObjectDefinition posts to and returns the unescaped
        /// "result" string.
        /// </summary>
        public string GetObjectDefinition(string hash, DateTime dataVersion)
        {
            var requestUri = string.Format(_configuration.ObjectDefinitionEndpoint, hash, HttpUtility.UrlEncode(dataVersion.ToString("o")));

            var response = ExecuteRequest(client =>
            {
                return client.GetAsync(requestUri);
            });

            var json = JsonSerializer.DeserializeFromString<JsonObject>(response);

            return json.GetUnescaped("result");
        }

        /// <summary>
        /// Goes through RestSharp instead of HttpClient. The {2} slot takes the processReferences
        /// argument, but only while the configuration's ProcessReferences is on; when it is off,
        /// the segment is removed whatever the argument says.
        /// </summary>
        [Obsolete("This method is deprecated, it is only for modeler gateway use.")]
        public string ExecuteChangeSet(Guid root, int changesetId, string changeSet, Guid transactionGuid, bool processReferences)
        {
            return ExecuteRequestRestClient(client =>
            {
                string changeSetEndpoint = (_configuration.ProcessReferences) ?
                                                string.Format(_configuration.ExecuteChangesetEndPoint, root, changesetId, processReferences) :
                                                string.Format(_configuration.ExecuteChangesetEndPoint.Replace("/{2}", ""), root, changesetId);
                if (_configuration.EnableCascadeDelete)
                {
                    changeSetEndpoint += "?enableCascadeDelete=1";
                }
                var request = new RestRequest(changeSetEndpoint, Method.POST);

                // The transactionGuid argument is sent as a header, binding the change set to
                // the caller's transaction.
                request.AddHeader("transactionGuid", transactionGuid.ToString());

                request.AddParameter("text/plain", changeSet, ParameterType.RequestBody);

                return client.ExecuteAsync(request);

            }, root);
        }

        /// <summary>
        /// The objects that reference the given ones, from the server (a PUT of the id list, as
        /// the catalog client asks for them).
        /// </summary>
        public List<CatalogObject> GetSourceObjectReferences(IList<Guid> guidObjects, Guid root)
        {
            return GetObjectReferences(_configuration.SourceObjectReferencesEndPoint, guidObjects, root);
        }

        /// <summary>
        /// The objects the given ones reference, from the server.
        /// </summary>
        public List<CatalogObject> GetTargetObjectReferences(IList<Guid> guidObjects, Guid root)
        {
            return GetObjectReferences(_configuration.TargetObjectReferencesEndPoint, guidObjects, root);
        }

        /// <summary>
        /// Shared by both reference lookups. root fills {0} of the given template, the ids go as a
        /// JSON array in a PUT, and the "objects" array is built through DeserializeObjectList.
        /// </summary>
        private List<CatalogObject> GetObjectReferences(string endPoint, IList<Guid> guidObjects, Guid root)
        {
            var json = JsonSerializer.DeserializeFromString<JsonObject>(ExecuteRequest(client =>
            {
                var content = new StringContent(JsonSerializer.SerializeToString(guidObjects), Encoding.UTF8, "text/plain");

                return client.PutAsync(string.Format(endPoint, root), content);

            }, root));

            return DeserializeObjectList(json.Get<List<JsonObject>>("objects"));
        }

        #region Not implemented in remote mode

        // These methods work only for on-premises execution (CatalogLocalServer), as in the catalog client's CatalogServer.
        public Guid? GetEntityGuidByName(Guid rootObject, string name)
        {
            throw new NotImplementedException("This method can be used only for on-premise projects");
        }

        public void RemoveDeletedRecords()
        {
            throw new NotImplementedException("This method can be used only for on-premise projects");
        }

        public ChildrenTreeResponse GetDirectChildrenByType(Guid root, Guid parent, List<string> lists)
        {
            throw new NotImplementedException("This method can be used only for on-premise projects");
        }

        public List<CatalogObject> GetObjectsByIds(Guid rootObject, List<Guid> objects)
        {
            throw new NotImplementedException("This method can be used only for on-premise projects");
        }

        public int GetLastChangeSetId(Guid root)
        {
            throw new NotImplementedException("This method can be used only for on-premise projects");
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// The first call for a root adds it to configuration.Instances and runs
        /// InstancePerRootCreatedHandler once; later calls for that root skip both. Registration
        /// happens before the request, so the handler runs even if the request then fails.
        /// </summary>
        private string ExecuteRequest(Func<HttpClient, Task<HttpResponseMessage>> func, Guid root)
        {
            if (!_configuration.Instances.Contains(root))
            {
                _configuration.Instances.Add(root);

                if (_configuration.InstancePerRootCreatedHandler != null)
                {
                    _configuration.InstancePerRootCreatedHandler(root);
                }
            }

            return ExecuteRequest(func);
        }

        /// <summary>
        /// Same root registration as the HttpClient overload, then hands off to the RestClient
        /// executor.
        /// </summary>
        private string ExecuteRequestRestClient(Func<RestClient, Task<IRestResponse>> func, Guid root)
        {
            if (!_configuration.Instances.Contains(root))
            {
                _configuration.Instances.Add(root);

                if (_configuration.InstancePerRootCreatedHandler != null)
                {
                    _configuration.InstancePerRootCreatedHandler(root);
                }
            }

            return ExecuteRequestRestClient(func);
        }

        /// <summary>
        /// StartNew on an async method yields a task of a task. The outer task finishes once
        /// CallToServer returns its inner task, so the wait covers that part, and
        /// task.Result.Result then blocks on the inner task. The HttpClient timeout set in
        /// CreateHttpClient bounds the HTTP exchange itself.
        /// </summary>
        private string ExecuteRequest(Func<HttpClient, Task<HttpResponseMessage>> func)
        {
            try
            {
                var task = Task.Factory.StartNew(() => CallToServer(func));

                task.Wait(_configuration.ServerTimeout ?? Timeout);

                // Any outer status other than RanToCompletion at the end of the wait (still
                // running, faulted or cancelled) is reported as a timeout.
                if (task.Status != TaskStatus.RanToCompletion)
                {
                    throw new CatalogServerTimeoutException("Cannot call method on Server, because a timeout ocurred");
                }

                try
                {
                    var result = task.Result.Result;

                    if (result == null)
                    {
                        throw new CatalogServerUnknownException("The server returned nothing");
                    }

                    return result;
                }
                catch (AggregateException ae)
                {
                    throw ae.InnerExceptions[0];
                }
            }
            catch (HttpRequestException ex)
            {
                throw new CatalogServerUnknownException(ex);
            }
        }

        /// <summary>
        /// Same flow as the HttpClient executor, with RestSharp responses processed by
        /// ProcessResultRestClient.
        /// </summary>
        private string ExecuteRequestRestClient(Func<RestClient, Task<IRestResponse>> func)
        {
            try
            {
                var task = Task.Factory.StartNew(() => CallToServerRestClient(func));

                task.Wait(_configuration.ServerTimeout ?? Timeout);

                if (task.Status != TaskStatus.RanToCompletion)
                {
                    throw new CatalogServerTimeoutException("Cannot call method on Server, because a timeout ocurred");
                }

                try
                {
                    var result = task.Result.Result;

                    if (result == null)
                    {
                        throw new CatalogServerUnknownException("The server returned nothing");
                    }

                    return result;
                }
                catch (AggregateException ae)
                {
                    throw ae.InnerExceptions[0];
                }
            }
            catch (HttpRequestException ex)
            {
                throw new CatalogServerUnknownException(ex);
            }
        }


        /// <summary>
        /// Waits with no timeout of its own, so only the HttpClient timeout from CreateHttpClient
        /// bounds the streamed read. Exceptions are unwrapped and wrapped as in ExecuteRequest.
        /// </summary>
        private ExportImportPackage ExecuteStreamPackageRequest(string url)
        {
            try
            {
                var task = Task.Factory.StartNew(() => CallToServerForStreamPackageResponse(url));

                task.Wait();

                try
                {
                    var result = task.Result.Result;

                    if (result == null)
                    {
                        throw new CatalogServerUnknownException("The server returned nothing");
                    }

                    return result;
                }
                catch (AggregateException ae)
                {
                    throw ae.InnerExceptions[0];
                }
            }
            catch (HttpRequestException ex)
            {
                throw new CatalogServerUnknownException(ex);
            }
        }

        /// <summary>
        /// Also waits with no limit, and the client in CallToServerForStreamPackagePost sets an
        /// infinite timeout, so this upload has no time bound.
        /// </summary>
        private string ExecuteStreamPackagePost(string url, ExportImportPackage package)
        {
            try
            {
                var task = Task.Factory.StartNew(() => CallToServerForStreamPackagePost(url, package));

                task.Wait();

                try
                {
                    var result = task.Result.Result;

                    if (result == null)
                    {
                        throw new CatalogServerUnknownException("The server returned nothing");
                    }

                    return result;
                }
                catch (AggregateException ae)
                {
                    throw ae.InnerExceptions[0];
                }
            }
            catch (HttpRequestException ex)
            {
                throw new CatalogServerUnknownException(ex);
            }
        }

        /// <summary>
        /// The client lives only for this call. ProcessResult runs inside the using block because
        /// reading the body needs the response and client still alive.
        /// </summary>
        private async Task<string> CallToServer(Func<HttpClient, Task<HttpResponseMessage>> func)
        {
            try
            {
                using (var client = CreateHttpClient())
                {
                    var result = await func(client);

                    return await ProcessResult(result);
                }
            }
            catch (HttpRequestException ex)
            {
                throw new CatalogServerUnknownException(ex);
            }
        }

        /// <summary>
        /// Builds a RestClient for each call; RestSharp returns the response for non-success
        /// statuses instead of throwing, so ProcessResultRestClient checks the status.
        /// </summary>
        private async Task<string> CallToServerRestClient(Func<RestClient, Task<IRestResponse>> func)
        {
            try
            {
                var client = CreateRestClient();

                var result = await func(client);

                return ProcessResultRestClient(result);
            }
            catch (HttpRequestException ex)
            {
                throw new CatalogServerUnknownException(ex);
            }
        }

        private async Task<ExportImportPackage> CallToServerForStreamPackageResponse(string url)
        {
            try
            {
                var packageResult = new ExportImportPackage();
                using (var client = CreateHttpClient())
                {
                    // ResponseHeadersRead returns as soon as the headers arrive, so the body is
                    // not buffered in memory before parsing.
                    using (var response = client.GetAsync(url, HttpCompletionOption.ResponseHeadersRead).Result)
                    {
                        // The status is checked before the stream is opened. On failure the body
                        // is read as text for the error details instead of being parsed as a
                        // package.
                        await ProcessStreamResult(response);

                        using (var stream = response.Content.ReadAsStreamAsync().Result)
                        {
                            using (var sr = new StreamReader(stream))
                            {
                                using (var jr = new JsonTextReader(sr))
                                {
                                    // ExportImportReader pulls tokens from the JsonTextReader as
                                    // the stream delivers them; its result replaces the empty
                                    // package created above.
                                    var serializer = new ExportImportReader();
                                    packageResult = serializer.ReadFromJsonReader(jr);
                                }
                            }
                        }
                    }
                }

                return packageResult;
            }
            catch (HttpRequestException ex)
            {
                throw new CatalogServerUnknownException(ex);
            }
        }

        private async Task<string> CallToServerForStreamPackagePost(string url, ExportImportPackage package)
        {
            try
            {
                using (var client = CreateHttpClient())
                {
                    // The package size is unknown up front, so chunked transfer is used and the
                    // client timeout is lifted to keep long uploads from being cut off.
                    client.Timeout = System.Threading.Timeout.InfiniteTimeSpan;
                    client.DefaultRequestHeaders.TransferEncodingChunked = true;

                    // PushStreamContent calls this delegate with the request stream. Disposing the
                    // writers closes that stream, which is what tells PushStreamContent the body
                    // is complete.
                    var content = new PushStreamContent((stream, httpContent, transportContext) =>
                    {
                        var serializer = new Newtonsoft.Json.JsonSerializer();
                        using (var sw = new StreamWriter(stream, Encoding.UTF8))
                        {
                            using (var jw = new JsonTextWriter(sw))
                            {
                                serializer.Serialize(jw, package);
                            }
                        }
                    });

                    var postResult = client.PostAsync(url, content);
                    var newResult = postResult.Result;
                    return await ProcessResult(postResult.Result);
                }
            }
            catch (HttpRequestException ex)
            {
                throw new CatalogServerUnknownException(ex);
            }
        }

        /// <summary>
        /// Maps the response to a result or an exception. A 2xx returns the body. 401 or 403 throws
        /// the unauthorized exception. A 500 is parsed as a JSON object for its message and detail.
        /// Any other status throws CatalogProxyHttpException with the status name, for example
        /// "NotFound" for 404.
        /// </summary>
        private async Task<string> ProcessResult(HttpResponseMessage response)
        {
            if (response.IsSuccessStatusCode)
            {
                return await response.Content.ReadAsStringAsync();
            }

            if (response.StatusCode == HttpStatusCode.Unauthorized || response.StatusCode == HttpStatusCode.Forbidden)
            {
                throw new CatalogServerUnauthorizedException(response.StatusCode);
            }

            if (response.StatusCode == HttpStatusCode.InternalServerError)
            {
                var content = await response.Content.ReadAsStringAsync();

                var jo = JsonConvert.DeserializeObject<JObject>(content);

                IEnumerable<string> header;
                // When the server sends a CodeError header, its first value becomes the error code
                // alongside the "message" and "detail" fields.
                if (response.Headers.TryGetValues("CodeError", out header))
                {
                    throw new CatalogServerException(header.First(), jo["message"].ToString(), jo["detail"].ToString());
                }

                // Without a code header, "message" and "detail" are used if "message" exists;
                // otherwise the whole JSON text becomes the exception message.
                if (jo["message"] != null)
                {
                    throw new CatalogServerException(jo["message"].ToString(), jo["detail"].ToString());
                }

                throw new CatalogServerException(jo.ToString());
            }

            throw new CatalogProxyHttpException(response.StatusCode.ToString());
        }

        /// <summary>
        /// Same status mapping as ProcessResult, for RestSharp responses. The CodeError header is
        /// found by an exact, case-sensitive name match among the response headers.
        /// </summary>
        private string ProcessResultRestClient(IRestResponse response)
        {
            if (response.IsSuccessful)
            {
                return response.Content;
            }

            if (response.StatusCode == HttpStatusCode.Unauthorized || response.StatusCode == HttpStatusCode.Forbidden)
            {
                throw new CatalogServerUnauthorizedException(response.StatusCode);
            }

            if (response.StatusCode == HttpStatusCode.InternalServerError)
            {
                var content = response.Content;

                var jo = JsonConvert.DeserializeObject<JObject>(content);


                Parameter header = response.Headers.FirstOrDefault(h => h.Name == "CodeError");

                if (header != null)
                {
                    throw new CatalogServerException(header.Value.ToString(), jo["message"].ToString(), jo["detail"].ToString());
                }

                if (jo["message"] != null)
                {
                    throw new CatalogServerException(jo["message"].ToString(), jo["detail"].ToString());
                }

                throw new CatalogServerException(jo.ToString());
            }

            throw new CatalogProxyHttpException(response.StatusCode.ToString());
        }

        /// <summary>
        /// Applies the same error mapping as ProcessResult, but returns without reading the body on
        /// success so the caller can still stream it.
        /// </summary>
        private async Task ProcessStreamResult(HttpResponseMessage response)
        {
            if (response.IsSuccessStatusCode)
            {
                return;
            }

            if (response.StatusCode == HttpStatusCode.Unauthorized || response.StatusCode == HttpStatusCode.Forbidden)
            {
                throw new CatalogServerUnauthorizedException(response.StatusCode);
            }

            if (response.StatusCode == HttpStatusCode.InternalServerError)
            {
                var content = await response.Content.ReadAsStringAsync();

                var jo = JsonConvert.DeserializeObject<JObject>(content);

                IEnumerable<string> header;
                if (response.Headers.TryGetValues("CodeError", out header))
                {
                    throw new CatalogServerException(header.First(), jo["message"].ToString(), jo["detail"].ToString());
                }

                if (jo["message"] != null)
                {
                    throw new CatalogServerException(jo["message"].ToString(), jo["detail"].ToString());
                }

                throw new CatalogServerException(jo.ToString());
            }

            throw new CatalogProxyHttpException(response.StatusCode.ToString());
        }

        /// <summary>
        /// The timeout is in milliseconds, so new TimeSpan(0,0,0,0,50000) gives 50 seconds. BaseUrl
        /// must be an absolute URI, because the endpoint strings passed to the client are resolved
        /// against it.
        /// </summary>
        private HttpClient CreateHttpClient()
        {
            var timeout = _configuration.ServerTimeout ?? Timeout;
            var httpClient = new HttpClient
            {
                BaseAddress = new Uri(_configuration.BaseUrl),
                Timeout = new TimeSpan(0, 0, 0, 0, timeout)
            };

            if (_configuration.AuthorizationToken != null)
            {
                var token = _configuration.AuthorizationToken;
                // Strips a leading "Bearer " (7 characters, case-sensitive), so "Bearer abc" and
                // "abc" both produce the header "Bearer abc". A null token adds no header.
                if (token.StartsWith("Bearer "))
                {
                    token = token.Substring(7);
                }

                httpClient.DefaultRequestHeaders.Authorization =
                    new AuthenticationHeaderValue(AuthorizationType, token);
            }


            return httpClient;
        }

        /// <summary>
        /// Uses BaseUrl directly. The timeout is ServerTimeout, or 0 when unset rather than the
        /// 50000 default.
        /// </summary>
        private RestClient CreateRestClient()
        {

            var rclient = new RestClient(_configuration.BaseUrl);

            rclient.Timeout = _configuration.ServerTimeout.GetValueOrDefault();

            if (_configuration.AuthorizationToken != null)
            {
                var token = _configuration.AuthorizationToken;

                if (token.StartsWith("Bearer "))
                {
                    token = token.Substring(7);
                }

                // The authenticator adds the Authorization header with the token type before the
                // token, giving the same "Bearer <token>" header as the HttpClient path.
                rclient.Authenticator = new RestSharp.Authenticators.OAuth2AuthorizationRequestHeaderAuthenticator(token, AuthorizationType);

            }

            return rclient;
        }

        /// <summary>
        /// Null in gives null out, and an empty list gives an empty list. Each object is built with
        /// Text as the content serializer and Json as the content deserializer, and not as part of
        /// a client change set.
        /// </summary>
        private List<CatalogObject> DeserializeObjectList(List<JsonObject> list)
        {
            if (list == null)
            {
                return null;
            }

            return list.ConvertAll(o => _objectBuilder.FromJsonObject(o,
                CatalogObjectBuilder.ContentTypeSerializer.Text,
                deserializingClientChangeset: false,
                contentType: CatalogObjectBuilder.ContentTypeDeserializer.Json));
        }

        #endregion
    }
}
