/*
 * Sends catalog queries and change sets to a REST service as POST requests and turns each HTTP
 * reply into either a string or an exception. Query and QueryJsonContent both post to "/query",
 * and ExecuteChangeSet posts to "/ExecuteChangeSet". All three go through ExecuteRequest, which
 * builds the URL and the Authorization and Notify headers from the shared settings manager. A
 * notification set on that manager therefore travels on every request until a change set completes
 * or fails, because ExecuteChangeSet clears it at that point. Other members either return without
 * action or throw NotImplementedException.
 */
using Prirenor.Catalog.Entities;
using Prirenor.Catalog.Interfaces;
using System;
using System.Collections.Generic;
using System.Net;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Prirenor.Catalog.Client.CatalogQL.Proxy
{
    internal class Catalog2RestQLProxy : ICatalogQLProxy
    {
        internal const string REST_SERVICE_URL_KEY = "RestServiceUrl"; 

        private IWebRequestUtil _webRequestUtil;
        /// <summary>
        /// These are shared settings, read on every request for the URL, token and notification and
        /// written by ExecuteChangeSet, so a change made elsewhere applies to the next call.
        /// </summary>
        private Prirenor.Catalog.Interfaces.ICatalogQLSettingsManager _catalogQLSettingsManager;
        private IResponseValidator _responseValidator;

        public Catalog2RestQLProxy(IWebRequestUtil webRequestUtil, Prirenor.Catalog.Interfaces.ICatalogQLSettingsManager catalogQLSettingsManager, IResponseValidator responseValidator)
        {
            _webRequestUtil = webRequestUtil;
            _catalogQLSettingsManager = catalogQLSettingsManager;
            _responseValidator = responseValidator;
        }

        public string Query(string jsonQuery, bool loadIndexes = true)
        {
            // loadIndexes is not sent; the request body is exactly the query text the caller gave.
            return ExecuteRequest("/query", jsonQuery);
        }

        public List<dynamic> QueryAsObject(string jsonQuery, bool loadIndexes = true)
        {
            throw new NotImplementedException();
        }
        
        public bool ExecuteChangeSet(string jsonChangeSet, bool setContentAsJson = false, bool validateXpaths = true)
        {
            try
            {
                // The reply body is discarded. Any status other than OK throws inside
                // ExecuteRequest, so reaching the return means the server answered 200.
                ExecuteRequest("/ExecuteChangeSet", jsonChangeSet);
                return true;
            }
            catch
            {
                throw;
            }
            finally
            {
                // Runs whether the post succeeded or threw, so the Notify header is not repeated
                // on later requests.
                _catalogQLSettingsManager.Notification = null;
            }          
        }

        public string QueryJsonContent(string jsonQuery)
        {
            // Uses the same endpoint and body as Query, so both calls yield the same reply for the
            // same input.
            return ExecuteRequest("/query", jsonQuery);
        }
        #region Not supported methods
        /// <summary>
        /// Pending changes, synchronization and cleanup do nothing here, so callers may invoke them
        /// with any proxy.
        /// </summary>
        public void SendPendingChanges()
        {

        }

        public void Synchronize(bool syncContent = false, bool forceSync = false)
        {

        }

        public void CleanLocalStorage(Guid root)
        {

        }

        public KeyValuePair<Dictionary<Guid, Guid>, List<CatalogObject>> CloneObjects(List<Guid> listObjects, bool executeChangeSet, CloneLevel cloneLevel)
        {
            throw new NotImplementedException();
        }

        public string CloneObjectsJson(List<Guid> listObjects, bool executeChangeSet)
        {
            throw new NotImplementedException();
        }

        public List<CatalogObject> GetReferences(Guid guidObject)
        {
            throw new NotImplementedException();
        }

        public List<CatalogObject> GetReferences(List<Guid> guidObjects)
        {
            throw new NotImplementedException();
        }

        public Dictionary<Guid, bool> HasDependencies(List<Guid> listGuid)
        {
            throw new NotImplementedException();
        }

        public string GetCompleteDependencyTree(Guid guidObject)
        {
            throw new NotImplementedException();
        }

        public List<CatalogObject> GetParentsList(List<Guid> objectIdList)
        {
            throw new NotImplementedException();
        }

        public List<CatalogObject> GetChildrenList(List<Guid> objectIdList)
        {
            throw new NotImplementedException();
        }

        public List<CatalogObject> GetDeployOnParentDependenciesList(List<Guid> objectIdList)
        {
            throw new NotImplementedException();
        }

        public bool CanBeDelete(Guid guidObject)
        {
            throw new NotImplementedException();
        }

        public bool MarkMetadata(List<Guid> listObjects, int metadataState)
        {
            throw new NotImplementedException();
        }

        public bool UnMarkMetadata(List<Guid> listObjects, int metadataState)
        {
            throw new NotImplementedException();
        }

        public List<DeploymentObject> GetMetadataState(List<Guid> guidObjects)
        {
            throw new NotImplementedException();
        }
        #endregion

        public List<CatalogObject> GetTargetObjectReferences(Guid guidObject)
        {
            throw new NotImplementedException();
        }

        public List<CatalogObject> GetTargetObjectReferences(List<Guid> guidObjects)
        {
            throw new NotImplementedException();
        }

        public List<CatalogObject> GetSourceObjectReferences(Guid guidObject)
        {
            throw new NotImplementedException();
        }

        public List<CatalogObject> GetSourceObjectReferences(List<Guid> guidObjects)
        {
            throw new NotImplementedException();
        }

        public void ValidateIndexesAndTags()
        {
            throw new NotImplementedException();
        }

        public System.Data.DataTable ExecuteCustomQueryOnLocalDb(string query)
        {
            throw new NotImplementedException();
        }

        public ExportImportPackage GetPackageByTypes(List<Objects> objTypes)
        {
            throw new NotImplementedException();
        }

        public void MoveOnPremiseToCloud(Guid onPremiseRoot, Guid cloudRoot)
        {
            throw new NotImplementedException();
        }

        public List<CatalogObject> GetLastModifiedData(int lastChangesetId)
        {
            throw new NotImplementedException();
        }

        public string ResolveContent(Guid rootObject, string objects)
        {
            throw new NotImplementedException();
        }

        private string ExecuteRequest(string requestPath, string requestData)
        {
            // Every request is a POST with the caller's JSON as the body. requestPath is
            // concatenated with no separator handling, so a ServiceUrl that ends in a slash yields
            // a double slash.
            var parameters = new RequestParameters
            {
                URL = _catalogQLSettingsManager.ServiceUrl + requestPath,
                RequestData = requestData,
                RequestMethod = RequestMethod.POST
            };

            //Catalog Cloud
            if (_catalogQLSettingsManager.TokenInformation != null)
            {
                // The header value is the token type, a space, then the access token; for example,
                // type "Bearer" and token "abc" give "Bearer abc".
                parameters.Headers.Add("Authorization", string.Format("{0} {1}", _catalogQLSettingsManager.TokenInformation.TokenType, _catalogQLSettingsManager.TokenInformation.AccessToken));
            }

            // A null or whitespace-only notification adds no header at all.
            if (!string.IsNullOrWhiteSpace(_catalogQLSettingsManager.Notification))
            {
                parameters.Headers.Add("Notify", _catalogQLSettingsManager.Notification);
            }

            var response = _webRequestUtil.ExecuteRequest(parameters);

            // Only 200 returns the body; every other path ends in an exception.
            if (response.StatusCode == HttpStatusCode.OK)
            {
                return response.Response;
            }
            else if (response.StatusCode == HttpStatusCode.InternalServerError)
            {
                Exception ex = null;

                try
                {
                    // The error body must be a JSON object whose "message" property holds a
                    // serialized exception carrying $type names. That text is deserialized a
                    // second time with type names honored, and ExceptionTypesBinder limits which
                    // types can be named.
                    ex = JsonConvert.DeserializeObject<Exception>((JsonConvert.DeserializeObject<JObject>(response.Response).Property("message").Value).ToString(), new JsonSerializerSettings
                    {
                        TypeNameHandling = TypeNameHandling.All,
                        SerializationBinder = new ExceptionTypesBinder()
                    });
                }
                catch (Exception)
                {
                }

                // Any failure above leaves ex null, and the method falls through to the generic
                // error instead. Examples are a body that is not JSON, a missing "message"
                // property, or a type the binder refuses.
                if (ex != null)
                {
                    // Throws the rebuilt server exception itself, so callers see the server-side
                    // type and message.
                    throw ex;
                }
            }

            // Reached for any status other than 200 or 500, and for 500 replies whose exception
            // could not be rebuilt. The text comes from the web request utility's
            // ErrorDescription.
            throw new Exception("Unknown error " + response.ErrorDescription);
        }

        /// <summary>
        /// Resolves only exception types and the type of an exception's Data, so the type names in
        /// an error reply cannot make the client build any other kind of object.
        /// </summary>
        private sealed class ExceptionTypesBinder : Newtonsoft.Json.Serialization.DefaultSerializationBinder
        {
            /// <summary>
            /// The runtime type of Exception.Data, taken once from a throwaway exception so that it
            /// can be allowed alongside exception types.
            /// </summary>
            private static readonly Type DataType = new Exception().Data.GetType();

            public override Type BindToType(string assemblyName, string typeName)
            {
                // Whatever the default binder resolves is then checked. Anything that is neither
                // an Exception subtype nor DataType is rejected, including a null result, and the
                // rejection lands in ExecuteRequest's empty catch.
                var type = base.BindToType(assemblyName, typeName);
                if (!typeof(Exception).IsAssignableFrom(type) && type != DataType)
                {
                    throw new JsonSerializationException("The type " + typeName + " is not an exception.");
                }

                return type;
            }
        }
    }
}
