/*
 * Serves catalog queries, change sets, references and packages by calling a cloud catalog proxy
 * against a single workspace over an on-premise database connection. The ICatalogProxy and the
 * workspace GUID are both created lazily on first use. The proxy comes from a
 * CatalogProxyConfiguration built from the settings manager and connection provider. The workspace
 * comes from the settings root or, when there is none, from the system metadata persister. Because
 * the class is a singleton and Lazy keeps its first result, later changes to the settings' URL,
 * token or root do not reach an existing instance. Results typed by the cloud proxy are converted
 * to this module's types through JSON round trips.
 */
using Prirenor.Catalog.Client.CatalogQL.Proxy.Catalog3ProxyUtils;
using Prirenor.Catalog.Entities;
using Prirenor.Catalog.Interfaces;
using Prirenor.Catalog.Server.SystemMetadata.Persister;
using Prirenor.Cloud.Catalog.Proxy;
using Prirenor.Cloud.Catalog.Proxy.Interfaces;
using Prirenor.Injection.Attributes;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace Prirenor.Catalog.Client.CatalogQL.Proxy
{
    [DefaultLifetimeScopeAttribute(LifetimeScopeType.Singleton)]
    internal class Catalog3WebQLProxy : ICatalogQLProxy
    {
        /// <summary>
        /// Uses the default Lazy mode: the factory runs once, and if it throws, that exception is
        /// cached and rethrown on every later access.
        /// </summary>
        private readonly Lazy<ICatalogProxy> _catalogProxy;
        private readonly ICatalogQLSettingsManager _catalogSettingsManager;
        private readonly IConnectionProvider _connectionProvider;
        private readonly Lazy<Guid> _workSpace;
        private readonly ISystemMetadataPersister _systemMetadataPersister;
        /// <summary>
        /// Built by the first CreateCatalogProxy call and reused if that method runs again.
        /// </summary>
        private CatalogProxyConfiguration _configuration;

        /// <summary>
        /// Passed as the second argument of every ExecuteChangeset call made by this proxy.
        /// </summary>
        private const int MAX_CHANGESET = 1000000;

        public Catalog3WebQLProxy(ICatalogQLSettingsManager catalogSettingsManager,
                                  IConnectionProvider connectionProvider,
                                  ISystemMetadataPersister systemMetadataPersister)
        {
            _catalogSettingsManager = catalogSettingsManager;
            _catalogProxy = new Lazy<ICatalogProxy>(CreateCatalogProxy);
            _connectionProvider = connectionProvider;
            _workSpace = new Lazy<Guid>(GetWorkSpace);
            _systemMetadataPersister = systemMetadataPersister;
        }
        #region CatalogFacade Members

        public void CleanLocalStorage(Guid root)
        {
            throw new NotImplementedException();
        }

        public KeyValuePair<Dictionary<Guid, Guid>, List<CatalogObject>> CloneObjects(List<Guid> listObjects, bool executeChangeSet, CloneLevel cloneLevel)
        {
            throw new NotImplementedException();
        }

        public string CloneObjectsJson(List<Guid> listObjects, bool executeChangeSet)
        {
            throw new NotImplementedException();
        }

        public bool ExecuteChangeSet(string jsonChangeSet, bool setContentAsJson = false, bool validateXpaths = true)
        {
            try
            {
                // Any failure propagates out of the catch below, so true only means the proxy call
                // returned normally.
                _catalogProxy.Value.ExecuteChangeset(_workSpace.Value, MAX_CHANGESET, jsonChangeSet, null);

                return true;
            }
            catch (Exception exception)
            {
                throw exception;
            }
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

        public string Query(string jsonQuery, bool loadIndexes = true)
        {
            // loadIndexes has no effect in this implementation.
            return _catalogProxy.Value.QueryAsString(_workSpace.Value, jsonQuery);
        }

        public List<dynamic> QueryAsObject(string jsonQuery, bool loadIndexes = true)
        {
            // Passes false as the proxy's third argument; ToList<object> copies the results into a
            // new list for dynamic callers.
            return _catalogProxy.Value.QueryAsObject(_workSpace.Value, jsonQuery, false).ToList<object>();
        }

        public string QueryJsonContent(string jsonQuery)
        {
            var queryResponse = _catalogProxy.Value.QueryAsJson(_workSpace.Value, jsonQuery);

            // The proxy's JSON is parsed as a QueryResponse and only its Objects part is
            // serialized back, so the caller gets the objects without the response envelope. If
            // Objects is null, the caller gets the text "null".
            return Newtonsoft.Json.JsonConvert.SerializeObject(Newtonsoft.Json.JsonConvert.DeserializeObject<Cloud.Catalog.Common.Response.QueryResponse>(queryResponse).Objects);
        }

        public void SendPendingChanges()
        {
            throw new NotImplementedException();
        }

        public void Synchronize(bool syncContent = false, bool forceSync = false)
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
        #endregion

        public List<CatalogObject> GetTargetObjectReferences(Guid guidObject)
        {
            // Wraps the id in a one-element list and reuses the list overload.
            return GetTargetObjectReferences(new List<Guid> { guidObject });
        }

        public List<CatalogObject> GetTargetObjectReferences(List<Guid> guidObjects)
        {
            // Note the argument order: the proxy takes the ids first and the workspace second.
            return JsonConvertObjects(_catalogProxy.Value.GetTargetObjectReferences(guidObjects, _workSpace.Value));
        }

        public List<CatalogObject> GetSourceObjectReferences(Guid guidObject)
        {
            // Wraps the id in a one-element list, the same way as GetTargetObjectReferences.
            return GetSourceObjectReferences(new List<Guid> { guidObject });
        }

        public List<CatalogObject> GetSourceObjectReferences(List<Guid> guidObjects)
        {
            return JsonConvertObjects(_catalogProxy.Value.GetSourceObjectReferences(guidObjects, _workSpace.Value));
        }

        public void ValidateIndexesAndTags()
        {
            // Runs against the lazily resolved workspace, so the first call may also build the
            // proxy and look up the workspace.
            _catalogProxy.Value.ValidateIndexesAndTags(_workSpace.Value);
        }

        public System.Data.DataTable ExecuteCustomQueryOnLocalDb(string query)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// The workspace's package with only the objects of those types (the gateway's package
        /// has no type filter; the desktop client asks its server for one).
        /// </summary>
        public ExportImportPackage GetPackageByTypes(List<Objects> objTypes)
        {
            // Object types are compared as their integer values; an item whose ObjectType is null
            // never matches.
            var types = objTypes.Select(type => (int)type).ToList();
            // The proxy's package becomes this module's ExportImportPackage through a JSON round
            // trip, so fields with no same-named counterpart are dropped.
            var package = Newtonsoft.Json.JsonConvert.DeserializeObject<ExportImportPackage>(Newtonsoft.Json.JsonConvert.SerializeObject(_catalogProxy.Value.GetPackage(_workSpace.Value)));
            package.Objects = (package.Objects ?? new List<ExportImportObject>()).Where(item => item.ObjectType.HasValue && types.Contains(item.ObjectType.Value)).ToList();
            return package;
        }

        /// <summary>
        /// The proxy's objects and this module's share property names, so a JSON round trip carries
        /// the values over (as CatalogQLCloudServices does for packages).
        /// </summary>
        private static List<CatalogObject> JsonConvertObjects(List<Cloud.Catalog.Common.CatalogObject> objects)
        {
            // A null input serializes to "null" and comes back as null.
            return Newtonsoft.Json.JsonConvert.DeserializeObject<List<CatalogObject>>(Newtonsoft.Json.JsonConvert.SerializeObject(objects));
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
            // rootObject is passed directly; the workspace is not used for this call.
            return _catalogProxy.Value.ResolveContent(rootObject, objects);
        }

        private ICatalogProxy CreateCatalogProxy()
        {
            // A configuration left from an earlier call is reused as is, without re-reading the
            // settings or the token.
            if (_configuration != null)
            {
                return new CatalogProxy(_configuration);
            }

            // Development and Production map by name; any other environment value becomes All.
            _configuration = new CatalogProxyConfiguration
            {
                BaseUrl = _catalogSettingsManager.BaseUrl,
                SynchronizeTreeEndPoint = "api/synctree/{0}/{1}",
                SynchronizeObjectsEndPoint = "api/synccontent/{0}",
                ExecuteChangesetEndPoint = "api/executechangeset/{0}/{1}",
                ServerTimeout = 60000,
                ObjectDefinition = Catalog.Resources.Resource.RepositoryDefinition,
                SystemMetadata =  Catalog.Client.Resources.SystemMetadata.SystemMetadataJson,
                ProcessReferences = true,
                ProcessTagsForExecuteChangeset = true,
                UseTypesFromVersion_11_2 = true,
                Environment = _catalogSettingsManager.CatalogEnvironment == Entities.CatalogEnvironment.Development ? Cloud.Catalog.Common.Enum.EnvironmentType.Development 
                              : _catalogSettingsManager.CatalogEnvironment == Entities.CatalogEnvironment.Production ? Cloud.Catalog.Common.Enum.EnvironmentType.Production 
                              : Cloud.Catalog.Common.Enum.EnvironmentType.All
            };
           
            // The connection string and the Oracle check come from the connection provider, not
            // the settings manager. A non-Oracle database keeps the configuration's default
            // provider.
            _configuration.DatabaseConnectionString = _connectionProvider.GetConnectionString(); 

            if (_connectionProvider.IsOracleDb())
            {
                _configuration.Provider = Cloud.Catalog.Common.Configuration.DatabaseProvider.Oracle;
            }

            _configuration.IsOnPremises = true;
            // The token is read once here, so later token changes in the settings do not update
            // this configuration.
            SetToken(_catalogSettingsManager);

            return new CatalogProxy(_configuration);
        }

        private void SetToken(ICatalogQLSettingsManager catalogSettingsManager)
        {
            if (catalogSettingsManager.TokenInformation != null)
            {
                _configuration.AuthorizationToken = catalogSettingsManager.TokenInformation.AccessToken;
            }
            else
            {
                _configuration.AuthorizationToken = null;
            }
        }

        private Guid GetWorkSpace()
        {
            // Root is nullable. When set, it takes precedence over the persisted workspace GUID,
            // and whichever value is chosen stays fixed by the Lazy for the life of the instance.
            if (_catalogSettingsManager.Root != null)
            {
                return _catalogSettingsManager.Root.Value;
            }

            return _systemMetadataPersister.GetWorkSpaceGuid();
        }
    }
}
