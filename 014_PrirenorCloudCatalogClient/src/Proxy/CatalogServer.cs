/*
 * Implements the catalog server contract over HTTP. Each remote operation formats an endpoint
 * template from CatalogClientConfiguration, wraps it with auth and custom headers in a
 * RequestConfiguration, and sends it through a static HttpClientService. ExecuteRequest passes
 * every reply to ProcessResult, which turns 401, 403, 500 and any other non-200 status into
 * catalog exceptions, and it retries after a 401 when the configuration's HandleAuthorizationIssue
 * callback returns true. Replies are parsed as ServiceStack JsonObject values, and catalog objects
 * in them are rebuilt by CatalogObjectBuilder. Large changesets take a three-step path: announce
 * an upload, write the serialized changeset to an Azure blob, then confirm it. Deployment exports
 * can also be read as a stream with a per-call HttpClient and a JSON reader, while several members
 * throw NotImplementedException.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using System.Web;
using Prirenor.Cloud.Catalog.Client.Interfaces;
using Prirenor.Cloud.Catalog.Common;
using Prirenor.Cloud.Catalog.Common.Exceptions.Client;
using Prirenor.Cloud.Catalog.Common.ObjectDefinition;
using Prirenor.Cloud.Catalog.Common.Request;
using Prirenor.Cloud.Catalog.Common.Response;
using Prirenor.Cloud.Catalog.Common.Serialization;
using Prirenor.Cloud.Catalog.Common.SystemMetadata;
using Prirenor.Cloud.Catalog.Common.Persistence.StorageAccounts.Model;
using Microsoft.WindowsAzure.Storage;
using Microsoft.WindowsAzure.Storage.Blob;
using Newtonsoft.Json;
using ServiceStack.Text;
using Prirenor.Modeler.HttpClientService;
using Prirenor.Modeler.HttpClientService.Enums;
using Prirenor.Cloud.Catalog.Common.Deployment;
using Prirenor.Cloud.Catalog.Common.Persistence.StorageAccount.Blob;
using JsonSerializer = ServiceStack.Text.JsonSerializer;

namespace Prirenor.Cloud.Catalog.Client.Proxy
{
    /// <summary>
    /// Remote ICatalogServer. Each implemented operation is one HTTP exchange, plus any retries
    /// after a 401. The exception is ExecuteChangeSet on its batch path, which makes two calls
    /// around a blob upload.
    /// </summary>
    internal class CatalogServer : ICatalogServer
    {
        /// <summary>
        /// Not readonly, and read afresh on every request. If a HandleAuthorizationIssue callback
        /// updates the token on the object it is given, the next request and any retry use the new
        /// value.
        /// </summary>
        private CatalogClientConfiguration _configuration;
        /// <summary>
        /// Built once per instance from the definition manager. It turns each JSON object in a
        /// reply into a CatalogObject.
        /// </summary>
        private readonly CatalogObjectBuilder _objectBuilder;
        /// <summary>
        /// Static, so one service is shared by every instance. Each constructor call replaces it,
        /// and the proxy and timeout set by the most recent construction apply to all instances.
        /// </summary>
        private static HttpClientService _httpClientService;

        public CatalogServer(CatalogClientConfiguration _configuration, ObjectDefinitionManager _objectDefinitionManager)
        {
            this._configuration = _configuration;
            _objectBuilder = CatalogObjectBuilder.ForClient(_objectDefinitionManager);

            // A new service is made on each construction, and proxy settings are applied only when
            // they are present.
            _httpClientService = new HttpClientService();
            if (_configuration.HttpClientProxySettings != null)
                _httpClientService.InitializeHttpClientServiceWithProxy(_configuration.HttpClientProxySettings);

            // ServerTimeout is read as milliseconds: 90000 gives a TimeSpan of 90 seconds. Zero or
            // a negative value leaves the service's own default.
            if (_configuration.ServerTimeout > 0)
                _httpClientService.InitializeHttpClientServiceWithTimeout(new TimeSpan(0, 0, 0, 0, _configuration.ServerTimeout));
        }


        /// <summary>
        /// GET with rootObject and lastChangeSetId in the template. The reply gives the new
        /// changeset id, the changed objects and numOfChangesetsToSplitSync, which is copied
        /// through for the caller. A null objects list stays null.
        /// </summary>
        public async Task<SynchronizeTreeResponse> SyncObjectTree(string rootObject, int lastChangeSetId)
        {
            JsonObject j = JsonSerializer.DeserializeFromString<JsonObject>(await ExecuteRequest(CreateHttpRequestConfiguration(RequestMethod.GET, string.Format(_configuration.SynchronizeTreeEndPoint, rootObject, lastChangeSetId))));

            return new SynchronizeTreeResponse
            {
                ChangesetId = j.Get<int>("changeSetId"),
                Objects = DeserializeObjectList(j.Get<List<JsonObject>>("objects")),
                NumOfChangesetsToSplitSync = j.Get<int>("numOfChangesetsToSplitSync")
            };
        }

        /// <summary>
        /// The caller's already serialized objects string is sent as the PUT body, and only the
        /// objects array of the reply is used.
        /// </summary>
        public async Task<SynchronizeObjectsResponse> SyncObjectContent(string rootObject, string objects)
        {
            JsonObject j = JsonSerializer.DeserializeFromString<JsonObject>(await ExecuteRequest(CreateHttpRequestConfiguration(RequestMethod.PUT, string.Format(_configuration.SynchronizeObjectsEndPoint, rootObject), objects)));
            return new SynchronizeObjectsResponse()
            {
                Objects = DeserializeObjectList(j.Get<List<JsonObject>>("objects"))
            };        
        }

        /// <summary>
        /// Pairs the objects string with the system metadata keyed by id in one ResolveObject,
        /// which is serialized as the body. The reply's result field is returned as a string.
        /// </summary>
        public async Task<string> ResolveContent(string rootObject, string objects, SystemObjects systemObject)
        {
            ResolveObject resolveObject = new ResolveObject
            {
                Objects = objects,
                MetadataObjects = systemObject.ObjectsById
            };

            string serializedObj = JsonSerializer.SerializeToString(resolveObject);

            JsonObject j = JsonSerializer.DeserializeFromString<JsonObject>(await ExecuteRequest(CreateHttpRequestConfiguration(RequestMethod.PUT, string.Format(_configuration.ResolveContentEndpoint, rootObject), serializedObj)));

            return j.JsonTo<string>("result");
        }

        /// <summary>
        /// The request string is passed through as the body, and the raw response body is returned
        /// without parsing.
        /// </summary>
        public async Task<string> RegisterException(string request)
        {
            return await ExecuteRequest(CreateHttpRequestConfiguration(RequestMethod.PUT, _configuration.RegisterExceptionEndPoint, request));
        }

        /// <summary>
        /// Same shape as RegisterException: a raw body goes in and the raw body comes back, with
        /// only the endpoint differing.
        /// </summary>
        public async Task<string> StoreDataBase(string request)
        {
            return await ExecuteRequest(CreateHttpRequestConfiguration(RequestMethod.PUT, _configuration.StoreDataBaseEndPoint, request));
        }

        /// <summary>
        /// Chooses between one request and the blob upload path. size stays 0 unless executeInBatch
        /// is set, so without that flag the single path runs whenever MaxChangeSetLength is above
        /// zero.
        /// </summary>
        public async Task<ExecuteChangesetResponse> ExecuteChangeSet(string rootObject, int lastChangeSetId, List<CatalogObject> objToSave, bool executeInBatch = false)
        {
            int size = 0;

            if (executeInBatch)
            {
                // Integer division by 1024. Contents totalling 3,000,000 give 2929, so the batch
                // path runs when MaxChangeSetLength is 2048 and the single path runs when it is
                // 4096.
                size = objToSave.Sum(item => item.ContentSize) / 1024;
            }

            if (size < _configuration.MaxChangeSetLength)
            {
                return await ExecuteSingleChangeset(rootObject, lastChangeSetId, objToSave);
            }

            // Guid.Parse throws FormatException when rootObject is not a GUID string. The single
            // path passes the string through unchecked.
            return await ExecuteBatchChangeset(Guid.Parse(rootObject), lastChangeSetId, objToSave);
        }

        /// <summary>
        /// The template takes rootObject, metadataState, unMark and updateDetails in that order,
        /// and the booleans format as True or False. The GUID list is sent as a JSON array body.
        /// </summary>
        public async Task<MarkMetadataResponse> MarkMetadata(string rootObject, List<Guid> guidObjects, int metadataState,
            bool unMark, bool updateDetails)
        {

            JsonObject j = JsonSerializer.DeserializeFromString<JsonObject>(await ExecuteRequest(
                CreateHttpRequestConfiguration(RequestMethod.PUT,
                    string.Format(_configuration.MarkMetadataEndPoint, rootObject, metadataState, unMark, updateDetails),
                    JsonSerializer.SerializeToString(guidObjects))));

            // Only responseType, exception and changeSetId are read. A failure the server reports
            // inside a 200 body reaches the caller through Type and Exception, not as a throw.
            return new MarkMetadataResponse
            {
                Type = j.JsonTo<CatalogResponse.ResponseType>("responseType"),
                Exception = j.JsonTo<CatalogExceptionResponse>("exception"),
                ChangesetId = j.Get<int>("changeSetId")
            };
        }

        /// <summary>
        /// The GUID list is sent as the JSON body. The reply's objects are read directly as
        /// DeploymentObject records, not rebuilt through the object builder.
        /// </summary>
        public async Task<MetadataStateResponse> GetMetadataState(Guid rootObject, List<Guid> guidObjects)
        {
            JsonObject j = JsonSerializer.DeserializeFromString<JsonObject>(await ExecuteRequest(CreateHttpRequestConfiguration(RequestMethod.PUT, string.Format(_configuration.MetadataStateEndPoint, rootObject, guidObjects), JsonSerializer.SerializeToString(guidObjects))));
            return new MetadataStateResponse
            {
                Type = j.JsonTo<CatalogResponse.ResponseType>("responseType"),
                Exception = j.JsonTo<CatalogExceptionResponse>("exception"),
                Objects = j.JsonTo<List<DeploymentObject>>("objects")
            };
        }

        /// <summary>
        /// dataVersion is written in the round-trip "o" format and URL-encoded so its colons and
        /// any '+' offset survive in the URL; ':' becomes %3a and '+' becomes %2b. The placeholders
        /// are hash, the encoded version, then rootObject.
        /// </summary>
        public async Task<string> GetObjectDefinition(Guid rootObject, string hash, DateTime dataVersion)
        {
            JsonObject j = JsonSerializer.DeserializeFromString<JsonObject>(await ExecuteRequest(CreateHttpRequestConfiguration(RequestMethod.GET, string.Format(_configuration.ObjectDefinitionEndPoint, hash, HttpUtility.UrlEncode(dataVersion.ToString("o")), rootObject), null)));
            // GetUnescaped returns the result string with its JSON escapes removed, whereas
            // AddObjectDefinition reads result with JsonTo.
            return j.GetUnescaped("result");
        }

        /// <summary>
        /// Same URL as GetObjectDefinition, but the PUT stores the definition given as the body
        /// instead of reading it.
        /// </summary>
        public async Task<string> AddObjectDefinition(Guid rootObject, string hash, string objectDefinition, DateTime dataVersion)
        {
            JsonObject j = JsonSerializer.DeserializeFromString<JsonObject>(await ExecuteRequest(CreateHttpRequestConfiguration(RequestMethod.PUT, string.Format(_configuration.ObjectDefinitionEndPoint, hash, HttpUtility.UrlEncode(dataVersion.ToString("o")), rootObject), objectDefinition)));
            return j.JsonTo<string>("result");
        }

        /// <summary>
        /// hash fills the second placeholder. The reply carries only status and exception, with no
        /// objects.
        /// </summary>
        public async Task<SynchronizeIndexesResponse> SynchronizeIndexes(string rootObject, string hash, string objectsToSync)
        {
            JsonObject j = JsonSerializer.DeserializeFromString<JsonObject>(await ExecuteRequest(CreateHttpRequestConfiguration(RequestMethod.PUT, string.Format(_configuration.SynchronizeIndexesAndTagsEndPoint, rootObject, hash), objectsToSync)));
            return new SynchronizeIndexesResponse
            {
                Type = j.JsonTo<CatalogResponse.ResponseType>("responseType"),
                Exception = j.JsonTo<CatalogExceptionResponse>("exception")
            };
        }

        /// <summary>
        /// objectIdList goes in the body, not the URL. The objects in the reply are rebuilt into
        /// CatalogObjects the same way as in a sync.
        /// </summary>
        public async Task<ExternalObjectReferencesResponse> GetSourceObjectReferences(string objectIdList, Guid rootObject)
        {
            JsonObject j = JsonSerializer.DeserializeFromString<JsonObject>(await ExecuteRequest(CreateHttpRequestConfiguration(RequestMethod.PUT, string.Format(_configuration.SourceObjectReferencesEndPoint,
                rootObject), objectIdList)));
            return new ExternalObjectReferencesResponse() { Objects = DeserializeObjectList(j.Get<List<JsonObject>>("objects")) };
        }

        /// <summary>
        /// Mirror of GetSourceObjectReferences that uses the target endpoint.
        /// </summary>
        public async Task<ExternalObjectReferencesResponse> GetTargetObjectReferences(string objectIdList, Guid rootObject)
        {
            JsonObject j = JsonSerializer.DeserializeFromString<JsonObject>(await ExecuteRequest(CreateHttpRequestConfiguration(RequestMethod.PUT, string.Format(_configuration.TargetObjectReferencesEndPoint,
                rootObject), objectIdList)));
            return new ExternalObjectReferencesResponse() { Objects = DeserializeObjectList(j.Get<List<JsonObject>>("objects")) };
        }

        /// <summary>
        /// The reply key is ReferencesDictionary with a capital R, unlike the camel-case keys used
        /// elsewhere. It maps each GUID to a bool.
        /// </summary>
        public async Task<ValidateReferencesResponse> ValidateReferences(string composedGuidList, Guid rootObject)
        {
            JsonObject j = JsonSerializer.DeserializeFromString<JsonObject>(await ExecuteRequest(CreateHttpRequestConfiguration(RequestMethod.PUT, string.Format(_configuration.ValidateReferencesEndPoint,
                rootObject), composedGuidList)));
            return new ValidateReferencesResponse() { ReferencesDictionary = j.Get<Dictionary<Guid, bool>>("ReferencesDictionary") };
        }

        /// <summary>
        /// Reads a single CanBeDeleted flag from the reply.
        /// </summary>
        public async Task<CanBeDeletedResponse> CanBeDeleted(string guidList, Guid rootObject)
        {
            JsonObject j = JsonSerializer.DeserializeFromString<JsonObject>(await ExecuteRequest(CreateHttpRequestConfiguration(RequestMethod.PUT, string.Format(_configuration.CanBeDeletedEndpoint,
                rootObject), guidList)));
            return new CanBeDeletedResponse { CanBeDeleted = j.Get<bool>("CanBeDeleted") };
        }

        public async Task<ExportImportPackage> GetPackage(Guid rootObject, int changesetId, bool includeDeletedObjects,
            int? page, List<int> includeObjectTypes = null, List<int> excludeObjectTypes = null, int? objectByPackage = null)
        {
            // includeDeletedObjects always opens the query string with '?', and every later
            // parameter is joined with '&'.
            string queryParams = $"?includeDeletedObjects={includeDeletedObjects}" + (page != null ? $"&page={page.Value}" : "") + (includeObjectTypes != null ? $"&includeObjectTypes={string.Join(",", includeObjectTypes)}" : "") + (excludeObjectTypes != null ? $"&excludeObjectTypes={string.Join(",", excludeObjectTypes)}" : "") + (objectByPackage != null ? $"&objectByPackage={objectByPackage}": "");

            // The query string fills the third placeholder after rootObject and changesetId. For
            // includeDeletedObjects false, page 2 and includeObjectTypes [1,3], it is
            // ?includeDeletedObjects=False&page=2&includeObjectTypes=1,3.
            var packageStr = await ExecuteRequest(CreateHttpRequestConfiguration(RequestMethod.GET, string.Format(_configuration.GetPackageEndpoint, rootObject, changesetId, queryParams)));
 
            // The whole package is read into one string and deserialized in memory.
            // QueryDeploymentExportByStream reads its package from the response stream instead.
            return JsonSerializer.DeserializeFromString<ExportImportPackage>(packageStr);
        }

        public async Task<string> ExecuteDeploymentExport(Guid rootObject, ExportConfig exportConfig)
        {
            // The export configuration is serialized as the body, and the raw reply body is
            // returned unparsed.
            return await ExecuteRequest(CreateHttpRequestConfiguration(RequestMethod.PUT, string.Format(_configuration.ExecuteDeploymentExportEndpoint, rootObject), JsonSerializer.SerializeToString(exportConfig)));
        }

        public async Task<DeploymentStatus> CheckDeploymentExport(Guid rootObject)
        {
            JsonObject j = JsonSerializer.DeserializeFromString<JsonObject>(await ExecuteRequest(CreateHttpRequestConfiguration(RequestMethod.GET, string.Format(_configuration.CheckDeploymentExportEndpoint, rootObject))));
            // Enum.Parse here is case-sensitive, and it throws ArgumentException when result is
            // not a DeploymentStatus name.
            return (DeploymentStatus)Enum.Parse(typeof(DeploymentStatus), j.GetUnescaped("result"));
        }

        public async Task<ExportImportPackage> QueryDeploymentExport(Guid rootObject, bool includeDeletedObjects, int? page = null, int? objectByPackage = null)
        {
            string root = rootObject.ToString();

            // The query string is appended to the root id before formatting, so the id and the
            // query together fill placeholder {0}.
            root += "?includeDeletedObjects=" + includeDeletedObjects.ToString();
            root += (page != null) ? "&page=" + page.Value.ToString() : "";
            // Unlike GetPackage, objectByPackage is sent only when page is also given. With page 3
            // and objectByPackage 50 the tail is &page=3&objectByPackage=50; with page null both
            // are dropped.
            root += (page != null && objectByPackage != null) ? "&objectByPackage=" + objectByPackage.Value.ToString() : "";

            
            var packageStr = await ExecuteRequest(CreateHttpRequestConfiguration(RequestMethod.GET, string.Format(_configuration.QueryDeploymentExportEndpoint, root)));            
            return JsonSerializer.DeserializeFromString<ExportImportPackage>(packageStr);
        }

        /// <summary>
        /// Marked async but awaits nothing. ExecuteStreamPackageRequest runs synchronously, so the
        /// calling thread is blocked until the package is read, and the returned task is already
        /// complete.
        /// </summary>
        public async Task<ExportImportPackage> QueryDeploymentExportByStream(Guid root, bool includeDeletedObjects)
        {
            string url = root.ToString();
            url += "?includeDeletedObjects=" + includeDeletedObjects.ToString();
            string path = string.Format(_configuration.QueryDeploymentExportByStreamEndpoint, url);
            return ExecuteStreamPackageRequest(path);
        }

        /// <summary>
        /// Holds nothing to release, and the shared HTTP service is left as it is.
        /// </summary>
        public void Clean()
        {
        }

        public async Task<PackageFile> StartUploadPackage(Guid rootObject, Guid operationId, string stringFile)
        {
            // stringFile is the JSON file description. The reply is a PackageFile whose FileLink
            // is the blob to write and whose Id is later passed to confirmation.
            string myHttpWebResponse = await ExecuteRequest(CreateHttpRequestConfiguration(RequestMethod.PUT, string.Format(_configuration.StartUploadPackageEndpoint, rootObject, operationId), stringFile));

            return JsonSerializer.DeserializeFromString<PackageFile>(myHttpWebResponse);
        }

        public async Task<PackageFile> ConfirmUploadPackage(Guid rootObject, Guid fileId, Guid operationId)
        {
            // Confirms an upload by file id and operation id, with no body.
            string myHttpWebResponse = await ExecuteRequest(CreateHttpRequestConfiguration(RequestMethod.PUT, string.Format(_configuration.ConfirmUploadPackageEndpoint, rootObject, fileId, operationId)));

            return JsonSerializer.DeserializeFromString<PackageFile>(myHttpWebResponse);
        }

        public async Task<ExecuteChangesetResponse> ConfirmUploadChangeset(Guid rootObject, Guid fileId, Guid operationId, int lastChangeSetId)
        {
            // The template takes rootObject, fileId, operationId, lastChangeSetId and
            // ProcessReferences. Unlike ExecuteSingleChangeset, the ProcessReferences placeholder
            // is always filled, as True or False.
            string url = string.Format(_configuration.ConfirmUploadChangesetEndpoint, rootObject, fileId, operationId, lastChangeSetId, _configuration.ProcessReferences);

            if (_configuration.EnableCascadeDelete)
                url += "?enableCascadeDelete=1";

            var j = JsonSerializer.DeserializeFromString<JsonObject>(await ExecuteRequest(CreateHttpRequestConfiguration(RequestMethod.PUT, url)));

            var response = new ExecuteChangesetResponse
            {
                Type = j.JsonTo<CatalogResponse.ResponseType>("responseType"),
                Exception = j.JsonTo<CatalogExceptionResponse>("exception"),
                ChangesetId = j.Get<int>("changeSetId")
            };

            // Objects is set only when the array is present and non-empty. Otherwise it keeps the
            // default that ExecuteChangesetResponse gives it.
            if (j.ContainsKey("objects") && j.ArrayObjects("objects").Count > 0)
            {
                response.Objects = DeserializeObjectList(new List<JsonObject>(j.ArrayObjects("objects").ToArray()));
            }

            return response;
        }

        public async Task<PackageFile> GetPackageInfo(Guid rootObject, Guid fileId)
        {
            // GET of the PackageFile record for one file id.
            string myHttpWebResponse = await ExecuteRequest(CreateHttpRequestConfiguration(RequestMethod.GET, string.Format(_configuration.GetPackageInfoEndpoint, rootObject, fileId)));

            return JsonSerializer.DeserializeFromString<PackageFile>(myHttpWebResponse);
        }

        #region NO IMPLEMENTADOS EN MODO REMOTO

        //Estos métodos solo funcionan para ejecucion local
        public int GetLastChangeSetId(Guid rootObject)
        {
            // This member and the others here that throw NotImplementedException fail on every
            // call and send no request. UploadPackage, in the same region, is the one that
            // contacts the server.
            throw new NotImplementedException("This method can be used only for on-premise projects");
        }
        
        public List<CatalogObject> GetObjectsByTypes(Guid rootObject, List<string> types)
        {
            throw new NotImplementedException("This method can be used only for on-premise projects");
        }

        public List<CatalogObject> GetObjectsByIds(Guid rootObject, List<Guid> objects)
        {
            throw new NotImplementedException("This method can be used only for on-premise projects");
        }

        public ChildrenTreeResponse GetChildrenTree(IList<Guid> guidObject, Guid rootObject, bool full, bool filterByDeployOnParent)
        {
            throw new NotImplementedException("This method can be used only for on-premise projects");
        }

        public ChildrenTreeResponse GetDirectChildrenByType(Guid rootObject, Guid parent, List<string> types)
        {
            throw new NotImplementedException("This method can be used only for on-premise projects");
        }

        public List<CatalogObject> GetParentsList(Guid root, IList<Guid> guidObjects, string objTypeName)
        {
            throw new NotImplementedException("This method can be used only for on-premise projects");
        }

        public object LoadCatalogDependencies(IList<CatalogObject> tree, Guid rootObject)
        {
            throw new NotImplementedException("This method can be used only for on-premise projects");
        }

        public List<CatalogObject.Tag> GetObjectTags(IEnumerable<CatalogObject> tree, Guid rootObject)
        {
            throw new NotImplementedException("This method can be used only for on-premise projects");
        }

        public QueryResponse Query(Guid rootObject, string select, bool deserializeContent = true)
        {
            throw new NotImplementedException("This method can be used only for on-premise projects");
        }

        public QueryResponse Query(Guid rootObject, string select, bool deserializeContent = true, List<CatalogObject> systemMetdata = null)
        {
            throw new NotImplementedException("This method can be used only for on-premise projects");
        }

        public async Task<string> UploadPackage(Guid rootObject, string package, bool cleanTargetEnviroment)
        {
            // cleanTargetEnviroment fills the second placeholder as True or False. The package
            // string is sent as the body, and the reply's result field is returned unescaped.
            string myHttpWebResponse = await ExecuteRequest(CreateHttpRequestConfiguration(RequestMethod.PUT, string.Format(_configuration.GetUploadPackageEndpoint, rootObject, cleanTargetEnviroment), package));
            JsonObject jsonResult = null;

            jsonResult = JsonSerializer.DeserializeFromString<JsonObject>(myHttpWebResponse);
            return jsonResult.GetUnescaped("result");
        }

        public List<CatalogObject> GetTreeByRoot(Guid rootObject)
        {
            throw new NotImplementedException("This method can be used only for on-premise projects");
        }
        #endregion

        #region Private methods

        /// <summary>
        /// Single-request path: the whole changeset is serialized into the PUT body.
        /// </summary>
        private async Task<ExecuteChangesetResponse> ExecuteSingleChangeset(string rootObject, int lastChangeSetId, List<CatalogObject> objToSave)
        {

            Changeset changeset = new Changeset
            {
                Changes = objToSave
            };

            string serializedObj = JsonSerializer.SerializeToString(changeset);

            // When ProcessReferences is false, the "/{2}" segment is removed from the template so
            // the URL carries only the root and changeset id. A template ending in /{0}/{1}/{2}
            // becomes /{0}/{1}.
            string url = _configuration.ProcessReferences ? 
                string.Format(_configuration.ExecuteChangesetEndPoint, rootObject, lastChangeSetId, _configuration.ProcessReferences)
                : string.Format(_configuration.ExecuteChangesetEndPoint.Replace("/{2}", ""), rootObject, lastChangeSetId);
            
            // The cascade flag is appended after formatting and opens the query string.
            if (_configuration.EnableCascadeDelete)
                url += "?enableCascadeDelete=1";

            var j = JsonSerializer.DeserializeFromString<JsonObject>(await ExecuteRequest(CreateHttpRequestConfiguration(RequestMethod.PUT, url, serializedObj)));

            var response = new ExecuteChangesetResponse
            {
                Type = j.JsonTo<CatalogResponse.ResponseType>("responseType"),
                Exception = j.JsonTo<CatalogExceptionResponse>("exception"),
                ChangesetId = j.Get<int>("changeSetId")
            };

            // Same response shaping as ConfirmUploadChangeset, so both paths of ExecuteChangeSet
            // return the same fields.
            if (j.ContainsKey("objects") && j.ArrayObjects("objects").Count > 0)
            {
                response.Objects = DeserializeObjectList(new List<JsonObject>(j.ArrayObjects("objects").ToArray()));
            }

            return response;
        }

        /// <summary>
        /// Batch path, in order: announce the upload, write the changeset to the blob the server
        /// links to, then confirm it. The confirmation call produces the changeset response.
        /// </summary>
        private async Task<ExecuteChangesetResponse> ExecuteBatchChangeset(Guid rootObject, int lastChangeSetId, List<CatalogObject> objToSave)
        {
            var changeset = new Changeset
            {
                Changes = objToSave
            };

            string serializedObj = JsonSerializer.SerializeToString(changeset);
            // One GUID serves as the file name, the operation id and the blob lease id, which ties
            // the three steps together.
            Guid guidUpload = Guid.NewGuid();

            // The JSON is built by hand. Length is the character count of the serialized string,
            // written as a quoted string.
            string basejson = "{\"fileName\":\"" + guidUpload + "\",\"Extension\":\".json\",\"Length\":\"" + serializedObj.Length + "\"}";
            // The start reply supplies both the blob link used next and the file Id needed for
            // confirmation.
            PackageFile pkf = await StartUploadPackage(rootObject, guidUpload, basejson);

            //upload file
            CloudBlockBlob blob = new CloudBlockBlob(new Uri(pkf.FileLink.Href));
            var condition = new AccessCondition { LeaseId = guidUpload.ToString() };
            // The blob write happens under the lease id equal to guidUpload, between the start and
            // confirm calls.
            RootBlobProvider.UploadFileIntoBlob(blob, condition, serializedObj);

            return await ConfirmUploadChangeset(rootObject, pkf.Id, guidUpload, lastChangeSetId);
        }

        /// <summary>
        /// Builds a fresh request for each call. Authorization is added only when both the token
        /// type and the token are set, giving for example "Bearer abc". CustomRequestHeaders is
        /// enumerated without a null check, so it must not be null.
        /// </summary>
        private RequestConfiguration CreateHttpRequestConfiguration(RequestMethod method, string pathUri, string content = null)
        {
            RequestConfiguration requestConfiguration = new RequestConfiguration();

            if (_configuration.AuthorizationTokenType != null && _configuration.AuthorizationToken != null)
            {
                requestConfiguration.Headers.Add("Authorization", _configuration.AuthorizationTokenType + " " + _configuration.AuthorizationToken);
            }

            foreach (var header in _configuration.CustomRequestHeaders)
            {
                requestConfiguration.Headers.Add(header.Key, header.Value);
            }

            UriBuilder str = new UriBuilder(_configuration.BaseUrl);

            requestConfiguration.URL = new Uri(str.Uri + pathUri);
            requestConfiguration.Method = method;
            // Accept and Content-Type are both text/plain, and JsonContent carries the body
            // string.
            requestConfiguration.AcceptHeader = "text/plain";
            requestConfiguration.ContentTypeHeader = "text/plain";
            requestConfiguration.JsonContent = content;

            return requestConfiguration;
        }

        /// <summary>
        /// Rebuilds only the headers, from the current configuration, so a token changed by
        /// HandleAuthorizationIssue replaces the old one. The URL, method and body stay as they
        /// were.
        /// </summary>
        private void RetryHttpRequestConfiguration(ref RequestConfiguration requestConfiguration)
        {
            // Clearing first drops the earlier Authorization value before the current one is
            // added.
            requestConfiguration.Headers.Clear();

            if (_configuration.AuthorizationTokenType != null && _configuration.AuthorizationToken != null)
            {
                requestConfiguration.Headers.Add("Authorization", _configuration.AuthorizationTokenType + " " + _configuration.AuthorizationToken);
            }

            foreach (var header in _configuration.CustomRequestHeaders)
            {
                requestConfiguration.Headers.Add(header.Key, header.Value);
            }
        }

        /// <summary>
        /// Only 200 counts as success. Any other 2xx status, such as 204, ends in the final throw.
        /// </summary>
        private string ProcessResult(Prirenor.Modeler.HttpClientService.HttpResponse response)
        {
            if (response.StatusCode == HttpStatusCode.OK)
            {
                return response.Response;
            }

            // A 401 is raised as its own exception type, which ExecuteRequest catches to attempt a
            // retry.
            if (response.StatusCode == HttpStatusCode.Unauthorized)
            {
                throw new CatalogServerUnauthorizedException();
            }

            if (response.StatusCode == HttpStatusCode.Forbidden)
            {
                throw new CatalogClientHttpException("Forbidden", "Forbidden");
            }

            // A 500 body is decoded as a server error, and the message uses ExceptionMessage,
            // falling back to Message. Without a Code it becomes CatalogServerException with
            // Detail. With a Code it becomes CatalogClientHttpException carrying the code and the
            // Data entries, with their keys turned into strings.
            if (response.StatusCode == HttpStatusCode.InternalServerError)
            {
                var content = response.ErrorDescription;
                CatalogExceptionResponse exceptionResponse = DeserializeException(content);
                string message = string.IsNullOrEmpty(exceptionResponse.ExceptionMessage) ? exceptionResponse.Message : exceptionResponse.ExceptionMessage;

                if (string.IsNullOrEmpty(exceptionResponse.Code))
                {
                    throw new CatalogServerException(message, exceptionResponse.Detail);
                }
                var ex = new CatalogClientHttpException(message, exceptionResponse.Code);
                foreach (System.Collections.DictionaryEntry d in exceptionResponse.Data)
                {
                    ex.Data.Add(d.Key.ToString(), d.Value);
                }
                throw ex;
            }

            // Any other status becomes an exception whose message is the enum name; for example,
            // 404 gives NotFound.
            throw new CatalogClientHttpException(response.StatusCode.ToString());
        }

        /// <summary>
        /// Same status mapping as ProcessResult, applied to a raw HttpResponseMessage from the
        /// streamed export.
        /// </summary>
        private void ProcessStreamResult(HttpResponseMessage response)
        {
            if (response.StatusCode == HttpStatusCode.OK)
            {
                return;
            }
            else if (response.StatusCode == HttpStatusCode.Unauthorized)
            {
                throw new CatalogServerUnauthorizedException();
            }
            else if (response.StatusCode == HttpStatusCode.Forbidden)
            {
                throw new CatalogClientHttpException("Forbidden", "Forbidden");
            }
            else if (response.StatusCode == HttpStatusCode.InternalServerError)
            {
                // The error body is read by blocking on the task. This runs inside the worker task
                // of ExecuteStreamPackageRequest.
                string content = response.Content.ReadAsStringAsync().Result;
                CatalogExceptionResponse exceptionResponse = DeserializeException(content);
                string message = string.IsNullOrEmpty(exceptionResponse.ExceptionMessage) ? exceptionResponse.Message : exceptionResponse.ExceptionMessage;

                if (string.IsNullOrEmpty(exceptionResponse.Code))
                {
                    throw new CatalogServerException(message, exceptionResponse.Detail);
                }
                var ex = new CatalogClientHttpException(message, exceptionResponse.Code);
                foreach (System.Collections.DictionaryEntry d in exceptionResponse.Data)
                {
                    ex.Data.Add(d.Key.ToString(), d.Value);
                }
                throw ex;
            }

            throw new CatalogClientHttpException(response.StatusCode.ToString());
        }

        private CatalogExceptionResponse DeserializeException(string content)
        {
            // Text that is null, or not wrapped in braces, is kept whole as the Message, so a
            // plain-text or HTML error body still yields a message.
            if (content == null || !content.StartsWith("{") || !content.EndsWith("}"))
            {
                return new CatalogExceptionResponse
                {
                    Message = content
                };
            }

            var tempException =
                JsonSerializer.DeserializeFromString<CatalogExceptionResponse>(content);

            //fix for nested exceptions
            while (tempException.Message != null && tempException.Message.StartsWith("{") && tempException.Message.EndsWith("}"))
            {
                // A Message that is itself a brace-wrapped JSON error replaces the whole object,
                // so only the innermost level's fields survive. An outer error whose Message holds
                // an error with Code C1 yields Code C1.
                tempException = JsonSerializer.DeserializeFromString<CatalogExceptionResponse>(tempException.Message);
            }
            return tempException;
        }

        /// <summary>
        /// Returns the body on a 200 and wraps transport failures as CatalogServerUnknownException.
        /// On a 401, an absent callback or one returning false rethrows, while true rebuilds the
        /// headers and sends again. This repeats for as long as the server answers 401 and the
        /// callback returns true.
        /// </summary>
        private async Task<String> ExecuteRequest(RequestConfiguration requestConfiguration)
        {
            while (true)
            {
                try
                {
                    return ProcessResult(await _httpClientService.ExecuteHttpRequest(requestConfiguration));
                }
                catch (HttpRequestException ex)
                {
                    throw new CatalogServerUnknownException(ex);
                }
                catch (CatalogServerUnauthorizedException)
                {
                    if (_configuration.HandleAuthorizationIssue == null)
                    {
                        throw;
                    }

                    if (_configuration.HandleAuthorizationIssue(_configuration))
                    {
                        RetryHttpRequestConfiguration(ref requestConfiguration);
                        continue;
                    }
                    throw;
                }
            }
        }

        /// <summary>
        /// Streamed counterpart of ExecuteRequest for export packages. Each attempt builds a new
        /// HttpClient from the current configuration, so a 401 retry needs no separate header
        /// rebuild.
        /// </summary>
        private ExportImportPackage ExecuteStreamPackageRequest(string url)
        {
            while (true)
            {
                try
                {
                    ExportImportPackage package = new ExportImportPackage();                   

                    // The work runs on a separate task that is waited on synchronously. Exceptions
                    // from inside it, including the 401 and the transport errors, reach this
                    // method unwrapped, so the specific catch clauses below see them.
                    Task.Factory.StartNew(() =>
                    {
                        // ResponseHeadersRead returns once the headers arrive, so the status is
                        // checked before the body is read, and the package is parsed from the
                        // stream rather than from one buffered string.
                        using (var client = CreateHttpClient())
                        using (var response = client.GetAsync(url, HttpCompletionOption.ResponseHeadersRead).GetAwaiter().GetResult())
                        {
                            ProcessStreamResult(response);

                            using (Stream streamToReadFrom = response.Content.ReadAsStreamAsync().GetAwaiter().GetResult())
                            using (StreamReader readStream = new StreamReader(streamToReadFrom))
                            using (JsonTextReader reader = new JsonTextReader(readStream))
                            {
                                ExportImportReader packageReader = new ExportImportReader();
                                package = packageReader.ReadFromJsonReader(reader);
                            }
                        }
                    }).GetAwaiter().GetResult();

                    return package;
                }
                catch (HttpRequestException ex)
                {
                    throw new CatalogServerUnknownException(ex);
                }
                catch (CatalogServerUnauthorizedException)
                {
                    // When the callback returns true, the catch ends and the loop repeats with a
                    // new client.
                    if (_configuration.HandleAuthorizationIssue == null || !_configuration.HandleAuthorizationIssue(_configuration))
                    {
                        throw;
                    }
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }
        }
      
        //Stream Implementation
        private HttpClient CreateHttpClient()
        {
            // A ServerTimeout of zero or less keeps this client's default timeout, like the
            // shared service.
            var CLIENT_TIMEOUT = _configuration.ServerTimeout;

            // A new client is made for each call and disposed by the caller's using block.
            // BaseAddress lets GetAsync take the relative path formatted from the endpoint
            // template.
            HttpClient client = new HttpClient
            {
                BaseAddress = new Uri(_configuration.BaseUrl)
            };
            if (CLIENT_TIMEOUT > 0)
                client.Timeout = new TimeSpan(0, 0, 0, 0, CLIENT_TIMEOUT);

            // The Authorization header and the custom request headers are set here.
            if (_configuration.AuthorizationTokenType != null && _configuration.AuthorizationToken != null)
            {
                // AuthenticationHeaderValue takes the scheme and the parameter separately,
                // producing the same "type token" text that CreateHttpRequestConfiguration builds
                // by hand.
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue(_configuration.AuthorizationTokenType, _configuration.AuthorizationToken);
            }

            foreach (var header in _configuration.CustomRequestHeaders)
            {
                // TryAddWithoutValidation accepts values that the typed header parsers would
                // reject, and it returns false instead of throwing.
                client.DefaultRequestHeaders.TryAddWithoutValidation(header.Key, header.Value);
            }

            return client;
        }

        private List<CatalogObject> DeserializeObjectList(List<JsonObject> list)
        {
            // A null list gives null rather than an empty list. Each item is rebuilt with JSON as
            // both its content serializer and its deserializer.
            return list == null ? null : list.ConvertAll(o => _objectBuilder.FromJsonObject(o, CatalogObjectBuilder.ContentTypeSerializer.Json, false, CatalogObjectBuilder.ContentTypeDeserializer.Json, false));
        }
        #endregion
    }
}
