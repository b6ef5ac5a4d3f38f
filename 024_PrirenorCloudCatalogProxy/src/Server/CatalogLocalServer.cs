/*
 * Runs catalog operations in-process instead of over HTTP: every ICatalogServer call is forwarded
 * to an ICatalogService implementation that is loaded by reflection from the catalog server
 * assembly. The constructor builds a CatalogConfiguration from the proxy settings, and each method
 * passes it to GetCatalogService, which creates the service once and caches it in a static field
 * shared by all instances. Most methods convert the root Guid to a string, forward the call, and
 * serialize the service response to a string when the interface expects one. The cloud-only
 * deployment methods throw instead of forwarding.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Prirenor.Cloud.Catalog.Common;
using Prirenor.Cloud.Catalog.Common.Configuration;
using Prirenor.Cloud.Catalog.Common.Deployment;
using Prirenor.Cloud.Catalog.Common.Response;
using Prirenor.Cloud.Catalog.Common.Util;
using Prirenor.Cloud.Catalog.Proxy.Interfaces;
using ServiceStack.Text;

namespace Prirenor.Cloud.Catalog.Proxy.Server
{
    internal class CatalogLocalServer : ICatalogServer
    {
        /// <summary>
        /// Static, so one service instance is shared by every CatalogLocalServer in the process; it
        /// is built from the configuration passed on the first call to GetCatalogService.
        /// </summary>
        static ICatalogService _catalogService;

        private readonly CatalogConfiguration  _catalogConfiguration;
        private readonly CatalogProxyConfiguration _catalogProxyConfiguration;


        /// <summary>
        /// Only the settings the server side needs are copied; the endpoint and token settings are
        /// not used by this class.
        /// </summary>
        public CatalogLocalServer(CatalogProxyConfiguration configuration)
        {
            // EnableTraces on the server configuration is taken from EnableServerTraces, not from
            // the proxy's EnableTraces flag.
            _catalogConfiguration = new CatalogConfiguration(configuration.DatabaseConnectionString)
            {
                Provider = configuration.Provider,
                IsOnPremises = configuration.IsOnPremises,
                Environment = configuration.Environment,
                NumOfRowsToSplitPackage = configuration.NumOfRowsToSplitPackage,
                UseTypesFromVersion_11_2 = configuration.UseTypesFromVersion_11_2,
                EnableTraces = configuration.EnableServerTraces
            };

            // The proxy configuration is kept so that per-call flags such as ProcessReferences and
            // EnableCascadeDelete are read when each call is made, not when the object is built.
            _catalogProxyConfiguration = configuration;
        }

        public string SynchronizeTree(Guid root, int changesetId, bool splitSync)
        {
            // splitSync is accepted for the interface but is not passed to the service.
            return GetCatalogService(_catalogConfiguration).SyncObjectTree(root.ToString(), changesetId).SerializeResponse();
        }

        public string SynchronizeObjects(Guid root, string objectsToSynchronize)
        {
            return GetCatalogService(_catalogConfiguration).SyncObjectContent(root.ToString(), objectsToSynchronize).SerializeResponse();
        }

        public string ResolveContent(Guid root, string objects, Common.SystemMetadata.SystemObjects systemObjects)
        {
            // The service result is not inspected, so the method returns "OK" whenever the call
            // does not throw. Only the ObjectsById map of the system objects is passed on.
            GetCatalogService(_catalogConfiguration).ResolveContent(root.ToString(), objects, systemObjects.ObjectsById);

            return "OK";
        }

        public string ExecuteChangeSet(Guid root, int changesetId, string changeSet, Guid transactionGuid)
        {
            // The service takes the changeset text before its id, the reverse of this method's
            // parameter order. References and cascade delete follow the proxy configuration.
            return GetCatalogService(_catalogConfiguration).ExecuteChangeSet(root.ToString(), changeSet, changesetId, _catalogProxyConfiguration.ProcessReferences, null, _catalogProxyConfiguration.EnableCascadeDelete).SerializeResponse();
        }

        public string QueryAsString(Guid root, string select, bool deserializeContent = true, List<CatalogObject> systemMetadata = null)
        {
            return GetCatalogService(_catalogConfiguration).Query(root.ToString(), select, deserializeContent, systemMetadata).SerializeResponse();
        }

        public string QueryAsJson(Guid root, string select, List<CatalogObject> systemMetadata = null)
        {
            // Same as QueryAsString with deserializeContent fixed to true.
            return GetCatalogService(_catalogConfiguration).Query(root.ToString(), select, true, systemMetadata).SerializeResponse();
        }

        public QueryResponse QueryAsObject(Guid root, string select, bool deserializeContent, List<CatalogObject> systemMetadata = null)
        {
            // Returns the service's QueryResponse without serializing it.
            return GetCatalogService(_catalogConfiguration).Query(root.ToString(), select, deserializeContent, systemMetadata);
        }

        public string RegisterShardlet(string shardletInfo)
        {
            throw new NotImplementedException();
        }

        public void RemoveDeletedRecords()
        {
            GetCatalogService(_catalogConfiguration).RemoveDeletedRecords();
        }

        public ChildrenTreeResponse GetChildrenTree(Guid root, Guid guidObject)
        {
            // The single object id is wrapped in a one-element list because the service works on
            // lists of ids; both trailing flags are passed as false.
            return GetCatalogService(_catalogConfiguration).GetChildrenTree(new List<Guid>() {guidObject}, root, false, false);
        }

        public ParentsListResponse GetParentsListV2(Guid root, Guid guidObject, string objTypeName)
        {
            return GetCatalogService(_catalogConfiguration).GetParentsListV2(new List<Guid>() { guidObject }, root, objTypeName);
        }

        public List<CatalogObject> GetParentsList(Guid root, Guid guidObject, string objTypeName)
        {
            return GetCatalogService(_catalogConfiguration).GetParentsList(new List<Guid>() { guidObject }, root, objTypeName);
        }

        public string CloneObject(IList<Guid> objectIdList, Guid rootObject, bool executeChangeSet)
        {
            // Serialized directly with ServiceStack's JsonSerializer instead of SerializeResponse;
            // ProcessReferences comes from the proxy configuration.
            return JsonSerializer.SerializeToString(GetCatalogService(_catalogConfiguration).CloneObject(objectIdList, rootObject, _catalogProxyConfiguration.ProcessReferences, executeChangeSet));
        }

        public string SyncIndexesAndTags(Guid root, string hash, string objects)
        {
            return JsonSerializer.SerializeToString(GetCatalogService(_catalogConfiguration).SyncIndexesAndTags(root.ToString(), hash, objects));
        }

        public List<CatalogObject> GetObjectsByTypes(Guid root, List<string> objTypes)
        {
            return GetCatalogService(_catalogConfiguration).GetObjectsByTypes(root, objTypes);
        }

        public void AddObjectDefinition(string hash, string objDefinition, DateTime dataVersion)
        {
            GetCatalogService(_catalogConfiguration).AddObjectDefinition(hash, objDefinition, dataVersion);
        }

        public string GetObjectDefinition(string hash, DateTime dataVersion)
        {
            return GetCatalogService(_catalogConfiguration).GetObjectDefinition(hash, dataVersion);
        }

        /// <summary>
        /// The local server only supports the calls that have a local catalog service equivalent;
        /// this and the following deployment export and import methods throw
        /// NotImplementedException with the same message.
        /// </summary>
        public ExportImportPackage GetPackage(Guid root, int changesetId, bool includeDeletedObjects, int? page)
        {
            throw new NotImplementedException("This method can be used only for cloud projects");
        }

        public void ExecuteDeploymentExport(Guid root, ExportConfig exportConfig)
        {
            throw new NotImplementedException("This method can be used only for cloud projects");
        }

        public DeploymentStatus CheckDeploymentExport(Guid root)
        {
            throw new NotImplementedException("This method can be used only for cloud projects");
        }

        public ExportImportPackage QueryDeploymentExport(Guid root, bool includeDeletedObjects, int? page = null, int? objectByPackage = null)
        {
            throw new NotImplementedException("This method can be used only for cloud projects");
        }

        public ExportImportPackage QueryDeploymentExportByStream(Guid root, bool includeDeletedObjects)
        {
            throw new NotImplementedException("This method can be used only for cloud projects");
        }

        public void ExecuteDeploymentImportByStream(Guid root, string userName, ExportImportPackage package)
        {
            throw new NotImplementedException("This method can be used only for cloud projects");
        }

        public void UploadDeploymentImportPackage(Guid root, ExportImportPackage package, bool isFirstPackage = false)
        {
            throw new NotImplementedException("This method can be used only for cloud projects");
        }

        public void ExecuteDeploymentImport(Guid root, string userName)
        {
            throw new NotImplementedException("This method can be used only for cloud projects");
        }
        public DeploymentStatus  CheckDeploymentImport(Guid root)
        {
            throw new NotImplementedException("This method can be used only for cloud projects");
        }

        public CatalogObject GetWorkspace(Guid root)
        {
            // Looks up objects of type "Workspace" under the root and returns the first one, or
            // null when none exists.
            return GetCatalogService(_catalogConfiguration).GetObjectsByTypes(root, new List<string>{"Workspace"}).FirstOrDefault();
        }

        public List<CatalogObject> GetSourceObjectReferences(IList<Guid> guidObjects, Guid root)
        {
            // The service takes the id list as a JSON array string, so the ids are serialized
            // first.
            var guidObjectsToString = JsonSerializer.SerializeToString(guidObjects);
            // Source references are fetched through GetExternalObjectReferences, while
            // GetTargetObjectReferences below uses GetObjectReferences; only the Objects list of
            // the response is returned.
            var references = GetCatalogService(_catalogConfiguration).GetExternalObjectReferences(guidObjectsToString, root);

            return references.Objects;
        }

        public List<CatalogObject> GetTargetObjectReferences(IList<Guid> guidObjects, Guid root)
        {
            var guidObjectsToString = JsonSerializer.SerializeToString(guidObjects);
            var references = GetCatalogService(_catalogConfiguration).GetObjectReferences(guidObjectsToString, root);

            return references.Objects;
        }

        public Guid? GetEntityGuidByName(Guid rootObject, string name)
        {
            return GetCatalogService(_catalogConfiguration).GetEntityGuidByName(rootObject, name);
        }

        public List<CatalogObject> GetObjectsByIds(Guid rootObject, List<Guid> objects)
        {
            return GetCatalogService(_catalogConfiguration).GetObjectsByIds(rootObject, objects);
        }

        public int GetLastChangeSetId(Guid root)
        {
            return GetCatalogService(_catalogConfiguration).GetLastChangeSetId(root);
        }

        public ChildrenTreeResponse GetDirectChildrenByType(Guid root, Guid parent, List<string> lists)
        {
            return GetCatalogService(_catalogConfiguration).GetDirectChildrenByType(root, parent, lists);
        }

        /// <summary>
        /// Differs from the other ExecuteChangeSet in taking processReferences from the caller and
        /// always passing false for cascade delete.
        /// </summary>
        [Obsolete("This method is deprecated, it is only for modeler gateway use.")]
        public string ExecuteChangeSet(Guid root, int changesetId, string changeSet, Guid transactionGuid, bool processReferences)
        {
            return GetCatalogService(_catalogConfiguration).ExecuteChangeSet(root.ToString(), changeSet, changesetId, processReferences, null, false).SerializeResponse();
        }

        /// <summary>
        /// Lazily creates the service the first time it is needed and returns the cached instance
        /// afterwards; the configuration argument is ignored once the cache is filled.
        /// </summary>
        static ICatalogService GetCatalogService(CatalogConfiguration catalogConfiguration)
        {
            if (_catalogService != null) return _catalogService;
            
            Assembly assembly;
            try
            {
                // First tries to load the server assembly by name through the normal probing
                // rules.
                assembly = Assembly.Load("Prirenor.Cloud.Catalog.Server");
            }
            catch
            {
                // BaseDirectory usually ends with a separator, so the path becomes
                // "<base>bin\Prirenor.Cloud.Catalog.Server.dll".
                assembly = Assembly.LoadFrom($"{AppDomain.CurrentDomain.BaseDirectory}bin\\Prirenor.Cloud.Catalog.Server.dll");
            }
            // The implementation type is located by its full name, so the server assembly does not
            // have to be referenced at compile time.
            var type = assembly.GetType("Prirenor.Cloud.Catalog.Server.CatalogServiceImpl");

            // Activator picks the constructor that accepts a CatalogConfiguration; the instance is
            // stored in the static field and returned in one step.
            return _catalogService = (ICatalogService)Activator.CreateInstance(type, catalogConfiguration);
        }
    }
}
