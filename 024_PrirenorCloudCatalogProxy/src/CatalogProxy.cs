using Newtonsoft.Json;
using ServiceStack;
using ServiceStack.Text;

namespace Prirenor.Cloud.Catalog.Proxy
{
    using Prirenor.Cloud.Catalog.Client.Processor.XPath;

    using Prirenor.Cloud.Catalog.Common;
    using Prirenor.Cloud.Catalog.Common.Deployment;
    using Prirenor.Cloud.Catalog.Common.Exceptions.Proxy;
    using Prirenor.Cloud.Catalog.Common.Hasher;
    using Prirenor.Cloud.Catalog.Common.ObjectDefinition;
    using Prirenor.Cloud.Catalog.Common.Processor;
    using Prirenor.Cloud.Catalog.Common.Processor.XPath;
    using Prirenor.Cloud.Catalog.Common.Request;
    using Prirenor.Cloud.Catalog.Common.Response;
    using Prirenor.Cloud.Catalog.Common.SystemMetadata;
    using Prirenor.Cloud.Catalog.Proxy.Interfaces;
    using Prirenor.Cloud.Catalog.Proxy.Processor;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using CatalogObject = Prirenor.Cloud.Catalog.Common.CatalogObject;
    using ContextValidator = Prirenor.Cloud.Catalog.Proxy.Processor.ContextValidator;
    

    /// <summary>
    /// Client-side gateway to the catalog server. It merges system metadata objects into query
    /// results, runs tag, index and (on premises only) XPath processing on change sets before
    /// sending them, and keeps the stored object definition and workspace hash in step with the
    /// local definition.
    /// </summary>
    public class CatalogProxy : ICatalogProxy
    {
        
        #region Constants

        private const string SYNC_TREE_ENDPOINT = "api/synctree/{0}/{1}?splitSync={2}";

        private const string SYNC_OBJECTS_ENDPOINT = "api/synccontent/{0}";

        private const string RESOLVE_CONTENT_ENDPOINT = "api/resolvecontent/{0}";

        private const string EXECUTE_CHANGESET_ENDPOINT = "api/executechangeset/{0}/{1}/{2}";

        private const string QUERY_ENDPOINT = "api/v2/query/{0}";

        private const string QUERY_AS_STRING_ENDPOINT = "api/v2/queryAsString/{0}";

        private const string REGISTER_SHARDLET_ENDPOINT = "api/registerShardLet";

        private const string GET_CHILDREN_TREE_ENDPOINT = "api/childrenTree/{0}/{1}";

        private const string GET_PARENTS_LIST_ENDPOINT = "api/parentsList/{0}/{1}/{2}";

        private const string GET_PARENTS_LIST_V2_ENDPOINT = "api/parentsListv2/{0}/{1}/{2}";

        private const string CLONE_OBJECTS_ENDPOINT = "api/cloneObjects/{0}/{1}/{2}";

        private const string OBJECTS_BY_TYPES_ENDPOINT = "api/objectsbytypes/{0}";

        private const string SOURCE_OBJECT_REFERENCES_ENDPOINT = "api/sourceObjectReferences/{0}/";

        private const string TARGET_OBJECT_REFERENCES_ENDPOINT = "api/targetObjectReferences/{0}/";

        private const string OBJECT_DEFINITION_ENDPOINT = "api/objectdefinition/{0}?dataVersion={1}";

        private const string SYNCHRONIZE_INDEXES_ENDPOINT = "api/syncindexes/{0}/{1}";

        private const string GET_PACKAGE_ENDPOINT = "api/getpackage/{0}/{1}{2}";

        private const string EXECUTE_DEPLOYMENT_EXPORT_ENDPOINT = "api/executeDeploymentExport/{0}";

        private const string CHECK_DEPLOYMENT_EXPORT_ENDPOINT = "api/checkDeploymentExport/{0}";

        private const string QUERY_DEPLOYMENT_EXPORT_ENDPOINT = "api/queryDeploymentExport/{0}";

        private const string QUERY_DEPLOYMENT_EXPORT_BY_STREAM_ENDPOINT = "api/queryDeploymentExportByStream/{0}";

        private const string EXECUTE_DEPLOYMENT_IMPORT_BY_STREAM_ENDPOINT = "api/executeDeploymentImportByStream/{0}/{1}";

        private const string UPLOAD_DEPLOYMENT_IMPORT_PACKAGE_ENDPOINT = "api/uploadDeploymentImportPackage/{0}/{1}";

        private const string EXECUTE_DEPLOYMENT_IMPORT_ENDPOINT = "api/executeDeploymentImport/{0}/{1}";

        private const string CHECK_DEPLOYMENT_IMPORT_ENDPOINT = "api/checkDeploymentImport/{0}";

        #endregion

        #region Atributes

        private SystemObjects _systemMetadata;

        private readonly CatalogProxyConfiguration _configuration;

        private readonly ICatalogServer _server;
      
        private ITagProcessor _tagProcessor;

        private IIndexProcessor _indexProcessor;

        private IXPathProcessor _xpathProcessor;

        private ObjectDefinitionManager _objectDefinitionManger;

        private readonly CatalogObjectBuilder _objectBuilder;

        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="CatalogProxy" /> class.
        /// </summary>
        /// <param name="configuration">The configuration.</param>
        public CatalogProxy(CatalogProxyConfiguration configuration)
        {
            // This manager is used only by the server factory. Constructor builds a second
            // instance from the same configuration values for the processors, so the server and
            // the processors never share one instance.
            var objectDefinitionManger = new ObjectDefinitionManager(configuration.ObjectDefinition, configuration.ObjectDefinitionDataVersion);
            this._configuration = configuration;
            this._server = CatalogServerFactory.BuildCatalogServer(configuration, objectDefinitionManger);
            this.Constructor(configuration);
            this._objectBuilder = CatalogObjectBuilder.ForServer(new CatalogObjectBuilder.Options());
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CatalogProxy" /> class.
        /// </summary>
        /// <param name="configuration">The configuration.</param>
        /// <param name="server">The server.</param>
        internal CatalogProxy(CatalogProxyConfiguration configuration, ICatalogServer server)
        {
            // This path takes a ready-made server and skips the factory, so _objectBuilder is left
            // unassigned here.
            this._server = server;
            this._configuration = configuration;
            this.Constructor(configuration);
        }

        /// <summary>
        /// Constructors the specified configuration.
        /// </summary>
        /// <param name="configuration">The configuration.</param>
        private void Constructor(CatalogProxyConfiguration configuration)
        {
            // Set the default values if one is missing from the configuration
            this.FillDefaultConfigurationValues(configuration);

            // Tag, index and XPath processors all share this one definition manager, so they read
            // the same type definitions. The index processor also gets this proxy so it can call
            // back into it.
            this._objectDefinitionManger = new ObjectDefinitionManager(configuration.ObjectDefinition, configuration.ObjectDefinitionDataVersion);
            this._tagProcessor = new TagProcessor(this._objectDefinitionManger);
            this._indexProcessor = new IndexProcessor(this._objectDefinitionManger, this);

            // The XPath processor exists only on premises. ProcessChangeset checks the same flag
            // before using it, so the field is never read while null.
            if (configuration.IsOnPremises)
            {
                this._xpathProcessor = new XPathProcessor(
                    this._objectDefinitionManger,
                    new ContextValidator(configuration, this._tagProcessor));
            }

            // JsConfig is process-wide ServiceStack state, so this affects every ServiceStack
            // serialization in the process, not only this proxy. Each new proxy assigns it again.
            // Guid.ToString() gives the hyphenated lowercase form, and a null Guid? serializes as
            // null rather than an empty Guid.
            JsConfig<Guid>.SerializeFn = delegate(Guid guid) {return guid.ToString();};
            JsConfig<Guid?>.SerializeFn = delegate(Guid? guid)
            {
                if (!guid.HasValue)
                {
                    return null;
                }
                return guid.ToString();
            };
            // The handler is added to the configuration's event, so every proxy built over the
            // same configuration object adds its own handler. Each "root created" event then
            // validates indexes once per such proxy.
            this._configuration.InstancePerRootCreated += this.ValidateIndexesAndTags;
        }
        
        /// <summary>
        /// Fills the default configuration values.
        /// </summary>
        /// <param name="configuration">The configuration.</param>
        private void FillDefaultConfigurationValues(CatalogProxyConfiguration configuration)
        {
            // Only null entries are replaced. An empty string set by the caller is kept as the
            // endpoint. The caller's configuration object is changed in place, so it ends up
            // holding these defaults.
            if (configuration.SynchronizeTreeEndPoint == null)
            {
                configuration.SynchronizeTreeEndPoint = SYNC_TREE_ENDPOINT;
            }

            if (configuration.SynchronizeObjectsEndPoint == null)
            {
                configuration.SynchronizeObjectsEndPoint = SYNC_OBJECTS_ENDPOINT;
            }

            if (configuration.ResolveContentEndPoint == null)
            {
                configuration.ResolveContentEndPoint = RESOLVE_CONTENT_ENDPOINT;
            }

            if (configuration.ExecuteChangesetEndPoint == null)
            {
                configuration.ExecuteChangesetEndPoint = EXECUTE_CHANGESET_ENDPOINT;
            }

            if (configuration.QueryEndPoint == null)
            {
                configuration.QueryEndPoint = QUERY_ENDPOINT;
            }

            if (configuration.QueryAsStringEndPoint == null)
            {
                configuration.QueryAsStringEndPoint = QUERY_AS_STRING_ENDPOINT;
            }

            if (configuration.RegisterShardletEndPoint == null)
            {
                configuration.RegisterShardletEndPoint = REGISTER_SHARDLET_ENDPOINT;
            }

            if (configuration.GetChildrenTreeEndPoint == null)
            {
                configuration.GetChildrenTreeEndPoint = GET_CHILDREN_TREE_ENDPOINT;
            }

            if (configuration.CloneObjectEndPoint == null)
            {
                configuration.CloneObjectEndPoint = CLONE_OBJECTS_ENDPOINT;
            }

            if (configuration.GetParentsListEndPoint == null)
            {
                configuration.GetParentsListEndPoint = GET_PARENTS_LIST_ENDPOINT;
            }

            if (configuration.GetParentsListV2EndPoint == null)
            {
                configuration.GetParentsListV2EndPoint = GET_PARENTS_LIST_V2_ENDPOINT;
            }

            if (configuration.GetObjectsByTypesEndPoint == null)
            {
                configuration.GetObjectsByTypesEndPoint = OBJECTS_BY_TYPES_ENDPOINT;
            }

            if (configuration.SourceObjectReferencesEndPoint == null)
            {
                configuration.SourceObjectReferencesEndPoint = SOURCE_OBJECT_REFERENCES_ENDPOINT;
            }

            if (configuration.TargetObjectReferencesEndPoint == null)
            {
                configuration.TargetObjectReferencesEndPoint = TARGET_OBJECT_REFERENCES_ENDPOINT;
            }

            if (configuration.ObjectDefinitionEndpoint == null)
            {
                configuration.ObjectDefinitionEndpoint = OBJECT_DEFINITION_ENDPOINT;
            }

            if (configuration.SynchronizeIndexesAndTagsEndpoint == null)
            {
                configuration.SynchronizeIndexesAndTagsEndpoint = SYNCHRONIZE_INDEXES_ENDPOINT;
            }

            if (configuration.GetPackageEndPoint == null)
            {
                configuration.GetPackageEndPoint = GET_PACKAGE_ENDPOINT;
            }

            if (configuration.ExecuteDeploymentExportEndPoint == null)
            {
                configuration.ExecuteDeploymentExportEndPoint = EXECUTE_DEPLOYMENT_EXPORT_ENDPOINT;
            }

            if (configuration.CheckDeploymentExportEndPoint == null)
            {
                configuration.CheckDeploymentExportEndPoint = CHECK_DEPLOYMENT_EXPORT_ENDPOINT;
            }

            if (configuration.QueryDeploymentExportEndPoint == null)
            {
                configuration.QueryDeploymentExportEndPoint = QUERY_DEPLOYMENT_EXPORT_ENDPOINT;
            }

            if (configuration.QueryDeploymentExportByStreamEndPoint == null)
            {
                configuration.QueryDeploymentExportByStreamEndPoint = QUERY_DEPLOYMENT_EXPORT_BY_STREAM_ENDPOINT;
            }

            if (configuration.ExecuteDeploymentImportByStreamEndPoint == null)
            {
                configuration.ExecuteDeploymentImportByStreamEndPoint = EXECUTE_DEPLOYMENT_IMPORT_BY_STREAM_ENDPOINT;
            }

            if (configuration.UploadDeploymentImportPackageEndPoint == null)
            {
                configuration.UploadDeploymentImportPackageEndPoint = UPLOAD_DEPLOYMENT_IMPORT_PACKAGE_ENDPOINT;
            }

            if (configuration.ExecuteDeploymentImportEndPoint == null)
            {
                configuration.ExecuteDeploymentImportEndPoint = EXECUTE_DEPLOYMENT_IMPORT_ENDPOINT;
            }

            if (configuration.CheckDeploymentImportEndPoint == null)
            {
                configuration.CheckDeploymentImportEndPoint = CHECK_DEPLOYMENT_IMPORT_ENDPOINT;
            }

            if (!configuration.ServerTimeout.HasValue)
            {
                // Default timeout is 1000 * 60 = 60000, applied only when no value was given.
                configuration.ServerTimeout = 1000 * 60;
            }
        }
        #region CatalogProxy 
        #region Actions

        /// <summary>
        /// Executes the changeset.
        /// </summary>
        /// <param name="root">The root.</param>
        /// <param name="lastChangesetId">The last changeset identifier.</param>
        /// <param name="changes">The changes.</param>
        /// <param name="transactionId">You can expecify a transaction uuid, this parameter is used for the locks.</param>
        /// <returns>
        /// OK or Error
        /// </returns>
        public string ExecuteChangeset(Guid root, int lastChangesetId, string changes, string transactionId = null)
        {
            Guid localTransactionId;
            // A null, empty or non-Guid transactionId falls back to a fresh Guid. Every call then
            // has its own lock identifier unless the caller supplies one to share a lock across
            // calls.
            if (!Guid.TryParse(transactionId, out localTransactionId))
            {
                localTransactionId = Guid.NewGuid();
            }

            // The changes may be rewritten with tags, indexes and XPath results before they reach
            // the server. When ProcessTagsForExecuteChangeset is off, they are sent verbatim.
            string processedObjects = this.ProcessChangeset(root, changes);

            return this._server.ExecuteChangeSet(root, lastChangesetId, processedObjects, localTransactionId);
        }

        /// <summary>
        /// Queries the specified root.
        /// </summary>
        /// <param name="root">The root.</param>
        /// <param name="cql">The CQL.</param>
        /// <returns></returns>
        public string QueryAsJson(Guid root, string cql)
        {
            List<CatalogObject> systemObjects = null;
            if (this._configuration.SystemMetadataEnabled)
            {
                // System metadata is built lazily, once, using the root of the first query that
                // needs it. Later queries against other roots reuse that same instance.
                if (this._systemMetadata == null)
                {
                    this._systemMetadata = new SystemObjects(
                        this._tagProcessor,
                        this._configuration.SystemMetadata,
                        this._configuration.ObjectDefinition,
                        this._configuration.ObjectDefinitionDataVersion,
                        root);
                }
                systemObjects = this._systemMetadata.QueryAsJson(cql);
            }

            // This is a plain substring test on the whole CQL text, so any occurrence of these
            // words, even inside a name or value, counts. When it matches, the server receives the
            // system objects and applies paging, ordering or children over both sets itself. The
            // local merge below is then skipped.
            var containsCustomFunctions = cql.Contains("pagination") || cql.Contains("orderBy") || cql.Contains("children");
            var rawResult = this._server.QueryAsJson(root, cql, containsCustomFunctions ? systemObjects : null);
            // The raw server result is returned untouched when there is nothing to merge or when
            // the server already received the system objects.
            if ((systemObjects == null || systemObjects.Count == 0) || containsCustomFunctions)
            {
                return rawResult;
            }
            // _systemMetadata is non-null here, because a non-empty systemObjects list can only
            // come from the enabled branch above. The merged result is serialized with Newtonsoft,
            // not ServiceStack, so the Guid settings from Constructor do not apply to it.
            var mergeObjects = this._systemMetadata.MergeObjects(QueryResponse.FromJson(rawResult, CatalogObjectBuilder.ContentTypeSerializer.Json).Objects, systemObjects);

            return Newtonsoft.Json.JsonConvert.SerializeObject(mergeObjects);
        }

        /// <summary>
        /// Queries as string.
        /// </summary>
        /// <param name="root">The root.</param>
        /// <param name="cql">The CQL.</param>
        /// <returns></returns>
        public string QueryAsString(Guid root, string cql)
        {
            List<CatalogObject> systemObjects = null;
            if (this._configuration.SystemMetadataEnabled)
            {
                if (this._systemMetadata == null)
                {
                    this._systemMetadata = new SystemObjects(
                        this._tagProcessor,
                        this._configuration.SystemMetadata,
                        this._configuration.ObjectDefinition,
                        this._configuration.ObjectDefinitionDataVersion,
                        root);
                }
                // Same flow as QueryAsJson, except system objects keep their content as strings to
                // match the string-form server result.
                systemObjects = this._systemMetadata.QueryAsString(cql);
            }

            var containsCustomFunction = cql.Contains("pagination") || cql.Contains("orderBy") || cql.Contains("children");
            // The third argument false asks the server not to deserialize content, matching the
            // string form used for the system objects.
            var rawResult = this._server.QueryAsString(root, cql, false, containsCustomFunction ? systemObjects : null);
            if ((systemObjects == null || systemObjects.Count == 0) || containsCustomFunction)
            {
                return rawResult;
            }
            // The raw result is parsed with the Text content serializer, so object contents stay
            // as strings before merging.
            var mergeObjects = this._systemMetadata.MergeObjects(QueryResponse.FromJson(rawResult, CatalogObjectBuilder.ContentTypeSerializer.Text).Objects, systemObjects);
            
            return Newtonsoft.Json.JsonConvert.SerializeObject(mergeObjects);
        }

        /// <summary>
        /// Queries the specified root.
        /// </summary>
        /// <param name="root">The root.</param>
        /// <param name="cql">The CQL.</param>
        /// <param name="deserializeContent">if set to <c>true</c> [deserialize content].</param>
        /// <returns></returns>
        public List<CatalogObject> QueryAsObject(Guid root, string cql, bool deserializeContent = true)
        {
            return this.Query(root, cql, deserializeContent).Objects;
        }

        /// <summary>
        /// Queries the specified root.
        /// </summary>
        /// <param name="root">The root.</param>
        /// <param name="cql">The CQL.</param>
        /// <param name="deserializeContent">if set to <c>true</c> [deserialize content].</param>
        /// <returns></returns>
        public QueryResponse QueryAsObjectV2(Guid root, string cql, bool deserializeContent = true)
        {
            return this.Query(root, cql, deserializeContent);
        }

        /// <summary>
        /// Synchronizes the objects.
        /// </summary>
        /// <param name="root">The root.</param>
        /// <param name="objects">The objects.</param>
        /// <returns></returns>
        public string SynchronizeObjects(Guid root, string objects)
        {
            return this._server.SynchronizeObjects(root, objects);
        }

        /// <summary>
        /// Synchronizes the tree.
        /// </summary>
        /// <param name="root">The root.</param>
        /// <param name="lastChangeSetId">The last change set identifier.</param>
        /// <param name="splitSync">if set to <c>true</c> [split synchronize].</param>
        /// <returns></returns>
        public string SynchronizeTree(Guid root, int lastChangeSetId, bool splitSync = false)
        {
            return this._server.SynchronizeTree(root, lastChangeSetId, splitSync);
        }

        /// <summary>
        /// Registers the shardlet.
        /// </summary>
        /// <param name="shardletInfo">The shardlet information.</param>
        /// <returns></returns>
        public string RegisterShardlet(string shardletInfo)
        {
            return this._server.RegisterShardlet(shardletInfo);
        }

        /// <summary>
        /// Removes this instance of the records deleted in the nearest day.
        /// </summary>
        public void RemoveDeletedRecords()
        {
            this._server.RemoveDeletedRecords();
        }

        #endregion

        #region Queries

        /// <summary>
        /// Gets the children tree.
        /// </summary>
        /// <param name="root">The root.</param>
        /// <param name="guidObject">The unique identifier object.</param>
        /// <returns></returns>
        public List<CatalogObject> GetChildrenTree(Guid root, Guid guidObject)
        {
            // Only the ChildrenTree part of the server response is returned.
            return this._server.GetChildrenTree(root, guidObject).ChildrenTree;
        }

        /// <summary>
        /// Gets the list of the objects that are parents of directly parent and if it is a typed object returns only those that type object.
        /// </summary>
        /// <param name="root">The root.</param>
        /// <param name="guidObject">The unique identifier object.</param>
        /// <param name="objTypeName">outc name of the object type.</param>
        /// <returns></returns>
        public List<CatalogObject> GetParentsList(Guid root, Guid guidObject, string objTypeName)
        {
            return this._server.GetParentsList(root, guidObject, objTypeName);
        }

        /// <summary>
        /// Gets the list of the objects that are parents of directly parent and if it is a typed object returns only those that type object.
        /// </summary>
        /// <param name="root">The root.</param>
        /// <param name="guidObject">The unique identifier object.</param>
        /// <param name="objTypeName">outc name of the object type.</param>
        /// <returns></returns>
        public List<CatalogObject> GetParentsListV2(Guid root, Guid guidObject, string objTypeName)
        {
            return this._server.GetParentsListV2(root, guidObject, objTypeName).ParentsList;
        }

        /// <summary>
        /// Gets the parents list as objects.
        /// </summary>
        /// <param name="root">The root.</param>
        /// <param name="guidObject">The unique identifier object.</param>
        /// <param name="objTypeName">outc name of the object type.</param>
        /// <returns></returns>
        public List<CatalogObject> GetParentsListAsObjects(Guid root, Guid guidObject, string objTypeName)
        {
            return this.GetParentsList(root, guidObject, objTypeName);
        }

        /// <summary>
        /// Clones the object.
        /// </summary>
        /// <returns></returns>
        public string CloneObject(IList<Guid> objectIdList, Guid rootObject, bool executeChangeSet)
        {
            return this._server.CloneObject(objectIdList, rootObject, executeChangeSet);
        }

        /// <summary>
        /// Validates the indexes and tags for the specified root.
        /// </summary>
        /// <param name="root">The root to use to search the Workspace.</param>
        public void ValidateIndexesAndTags(Guid root)
        {
            if (this._configuration.DisableReIndexation)
            {
                return;
            }

            // Only the first Workspace object under the root is checked. If the root has none, no
            // hash check or reindexing happens at all.
            var workspace = this._server.GetObjectsByTypes(root, new List<string> { "Workspace" }).FirstOrDefault();

            if (workspace == null)
            {
                return;
            }

            // The stored definition hash is read from the "hash" key of the workspace content.
            // Null content gives a null hash, which is treated as a workspace that was never
            // stamped.
            var hash = workspace.Content == null ? null : workspace.Content.FromJson<JsonObject>()["hash"];

            // This is the hash of the definition currently loaded in this process. It is compared
            // as a string against the stored one.
            var newHash = Hasher.GetHash(this._objectDefinitionManger.jsonDefinition);

            // With no stored hash, the workspace is only stamped with the current hash. No index
            // or tag resynchronization runs in this case.
            if (hash == null)
            {
                this.UpdateWorkspaceHash(root, newHash, workspace);
            }
            else if (hash != newHash)
            {
                // DateTime.MinValue means the data version was never set. A version is required to
                // look up and store definitions, so this throws before any server call is made.
                if (this._objectDefinitionManger.jsonDefinitionDataVersion == DateTime.MinValue)
                {
                    throw new Exception("The JsonDefinitionDataVersion property was not initialized, please specify a valid value");
                }

                // This fetches the definition that was stored under the old hash. If the server
                // returns nothing, the sync is abandoned and the workspace keeps its old hash, so
                // the same check runs again next time.
                var differentsObjectDefinition = this._server.GetObjectDefinition(hash, this._objectDefinitionManger.jsonDefinitionDataVersion);

                if (string.IsNullOrEmpty(differentsObjectDefinition))
                {
                    return;
                }

                // Objects of the types whose definition changed are loaded and re-tagged and
                // re-indexed locally. This happens before the new definition is stored.
                var objects = this.GetObjectsToSynchronizeIndexesAndTags(
                    root,
                    differentsObjectDefinition);

                // The new definition is stored under its hash before the sync, so the server can
                // resolve newHash when it receives the objects.
                this._server.AddObjectDefinition(
                    newHash,
                    this._objectDefinitionManger.jsonDefinition,
                    this._objectDefinitionManger.jsonDefinitionDataVersion);

                // The workspace hash is written only after the server sync call returns. If the
                // sync throws, the old hash stays in place and the resync is attempted again on
                // the next validation.
                this.SynchronizeIndexesAndTags(
                    root,
                    newHash,
                    objects,
                    workspace);
            }
        }

        #endregion

        #region Deployment

        /// <summary>
        /// Gets the package for either upgrade or export/import.
        /// </summary>
        /// <param name="root">The root.</param>
        /// <param name="changesetId">The changeset identifier.</param>
        /// <param name="page">The page in upgrade data size divides objects by pages, in export/import numbers of objects divide pages.</param>
        /// <param name="includeDeletedObjects">If deleted objects should be included in the package</param>
        /// <returns>
        /// JSON with the content of the package
        /// </returns>
        public ExportImportPackage GetPackage(Guid root, int changesetId = 0, int? page = null, bool includeDeletedObjects = false)
        {
            // Note the argument order: the server takes includeDeletedObjects before page, unlike
            // this method's signature.
            return this._server.GetPackage(root, changesetId, includeDeletedObjects, page);
        }

        /// <summary>
        /// Executes the deployment export.
        /// </summary>
        /// <param name="root">The root.</param>
        /// <param name="exportConfig">The export configuration.</param>
        public void ExecuteDeploymentExport(Guid root, ExportConfig exportConfig)
        {
            this._server.ExecuteDeploymentExport(root, exportConfig);
        }

        /// <summary>
        /// Checks the status of the deployment export.
        /// </summary>
        /// <param name="root">The root.</param>
        /// <returns>
        /// The state of the export process
        /// </returns>
        public DeploymentStatus CheckDeploymentExport(Guid root)
        {
            return this._server.CheckDeploymentExport(root);
        }

        /// <summary>
        /// Gets the deployment export package for import package
        /// </summary>
        /// <param name="root">The root.</param>
        /// <param name="includeDeletedObjects">If deleted objects should be included in the package</param>
        /// <param name="page">The package to be consulted</param>
        /// <param name="objectByPackage">The number of objects contained in a package</param>
        /// <returns>
        /// Package with all the  objects and data to be exported to the new repo
        /// </returns>
        public ExportImportPackage QueryDeploymentExport(Guid root, bool includeDeletedObjects, int? page = null, int? objectByPackage = null)
        {
            return this._server.QueryDeploymentExport(root, includeDeletedObjects, page, objectByPackage);
        }

        /// <summary>
        /// Gets the deployment export package for import package
        /// </summary>
        /// <param name="root">The root.</param>
        /// <param name="includeDeletedObjects">If deleted objects should be included in the package</param>
        /// <returns>
        /// Package with all the  objects and data to be exported to the new repo
        /// </returns>
        public ExportImportPackage QueryDeploymentExportByStream(Guid root, bool includeDeletedObjects)
        {
            return this._server.QueryDeploymentExportByStream(root, includeDeletedObjects);
        }

        /// <summary>
        /// Executes the deployment import.
        /// </summary>
        /// <param name="root">The root.</param>
        /// <param name="userName">The user name.</param>
        /// <param name="package">Name of the package to be process</param>
        public void ExecuteDeploymentImportByStream(Guid root, string userName, ExportImportPackage package)
        {
            this._server.ExecuteDeploymentImportByStream(root, userName, package);
        }

        /// <summary>
        /// This method is used to upload the package to the new repository.
        /// </summary>
        /// <param name="root">This is the unique identifier for the new repository.</param>
        /// <param name="package">This parameter is the package to be uploaded.</param>
        /// <param name="isFirstPackage">Indicate if a package to be uploaded is the first one in a series.</param>
        public void UploadDeploymentImportPackage(Guid root, ExportImportPackage package, bool isFirstPackage = false)
        {
            this._server.UploadDeploymentImportPackage(root, package, isFirstPackage);
        }

        /// <summary>
        /// This method is used to execute the import objects process in the new requested repository.
        /// </summary>
        /// <param name="root">This is the unique identifier for the new repository.</param>
        /// <param name="userName">This is the name of the user who requested the operation.</param>
        public void ExecuteDeploymentImport(Guid root, string userName)
        {
            this._server.ExecuteDeploymentImport(root, userName);
        }
        
        /// <summary>
        /// Checks the status of the deployment import.
        /// </summary>
        /// <param name="root">The root.</param>
        /// <returns>
        /// The state of the import process
        /// </returns>
        public DeploymentStatus CheckDeploymentImport(Guid root)
        {
            return this._server.CheckDeploymentImport(root);
        }

        #endregion

        #region AddReference

        /// <summary>
        /// Resolves the content.
        /// </summary>
        /// <param name="root">The root where the objects belongs</param>
        /// <param name="guidObjects">The guid objects.</param>
        /// <returns>
        /// json format with the result
        /// </returns>
        public string ResolveContent(Guid root, string guidObjects)
        {
            // _systemMetadata stays null until a query has run with system metadata enabled.
            // Before that, this passes null to the server.
            return this._server.ResolveContent(root, guidObjects, this._systemMetadata);
        }

        /// <summary>
        /// Gets the source object references.
        /// </summary>
        /// <param name="guidObjects">The guid objects.</param>
        /// <param name="root">The root.</param>
        /// <returns></returns>
        public List<CatalogObject> GetSourceObjectReferences(IList<Guid> guidObjects, Guid root)
        {
            return this._server.GetSourceObjectReferences(guidObjects, root);
        }

        /// <summary>
        /// Gets the target object references.
        /// </summary>
        /// <param name="guidObjects">The guid objects.</param>
        /// <param name="root">The root.</param>
        /// <returns></returns>
        public List<CatalogObject> GetTargetObjectReferences(IList<Guid> guidObjects, Guid root)
        {
            return this._server.GetTargetObjectReferences(guidObjects, root);
        }
        #endregion

        #region Modeler Gateway
        /// <summary>
        /// Executes the changeset.
        /// </summary>
        /// <param name="root">The root.</param>
        /// <param name="lastChangesetId">The last changeset identifier.</param>
        /// <param name="changes">The changes.</param>
        /// <param name="processReferences">if set to <c>true</c> [process references].</param>
        /// <param name="transactionId">The transaction identifier.</param>
        /// <returns>
        /// OK or Error
        /// </returns>
        [Obsolete("This method is deprecated, it is only for modeler gateway use.")]
        public string ExecuteChangeset(Guid root, int lastChangesetId, string changes, bool processReferences, string transactionId = null)
        {
            Guid localTransactionId;
            // Same transaction fallback as the other overload. The only difference is that
            // processReferences is forwarded to the server.
            if (!Guid.TryParse(transactionId, out localTransactionId))
            {
                localTransactionId = Guid.NewGuid();
            }

            string processedObjects = this.ProcessChangeset(root, changes);

            return this._server.ExecuteChangeSet(root, lastChangesetId, processedObjects, localTransactionId, processReferences);
        }

        /// <summary>
        /// Gets the object definition.
        /// </summary>
        /// <param name="hash">The hash.</param>
        /// <param name="dataVersion">The data version.</param>
        /// <returns></returns>
        [Obsolete("This method is deprecated, it is only for modeler gateway use.")]
        public string GetObjectDefinition(string hash, DateTime dataVersion)
        {
            // The server result is wrapped as {"result": ...} for the gateway, even when it is
            // null or empty.
            return new JsonObject { { "result", this._server.GetObjectDefinition(hash, dataVersion) } }.ToJson();         
        }

        /// <summary>
        /// Adds the object definition.
        /// </summary>
        /// <param name="hash">The hash.</param>
        /// <param name="objDefinition">The object definition.</param>
        /// <param name="dataVersion">The data version.</param>
        /// <returns></returns>
        [Obsolete("This method is deprecated, it is only for modeler gateway use.")]
        public string AddObjectDefinition(string hash, string objDefinition, DateTime dataVersion)
        {
            this._server.AddObjectDefinition(hash, objDefinition, dataVersion);
            return new JsonObject { { "result", "OK" } }.ToJson();
        }

        /// <summary>
        /// Sync indexes for the modeler gateway.
        /// </summary>
        /// <param name="rootObject">The root.</param>
        /// <param name="hash">The hash.</param>
        /// <param name="objects">The objects.</param>
        /// <returns></returns>
        [Obsolete("This method is deprecated, it is only for modeler gateway use.")]
        public string SyncIndexes(string rootObject, string hash, string objects)
        {
            // Guid.Parse throws FormatException when rootObject is not a valid Guid. No server
            // call is made in that case.
            var responseSync = this._server.SyncIndexesAndTags(Guid.Parse(rootObject), hash, objects);
            return new JsonObject { { "result", responseSync } }.ToJson();
        }

        #endregion
        #endregion

        #region Private Methods

        /// <summary>
        /// Queries the specified root.
        /// </summary>
        /// <param name="root">The root.</param>
        /// <param name="cql">The CQL.</param>
        /// <param name="deserializeContent">if set to <c>true</c> [deserialize content].</param>
        /// <returns></returns>
        private QueryResponse Query(Guid root, string cql, bool deserializeContent)
        {
            List<CatalogObject> systemObjects = null;
            if (this._configuration.SystemMetadataEnabled)
            {
                if (this._systemMetadata == null)
                {
                    this._systemMetadata = new SystemObjects(
                        this._tagProcessor,
                        this._configuration.SystemMetadata,
                        this._configuration.ObjectDefinition,
                        this._configuration.ObjectDefinitionDataVersion,
                        root);
                }
                // The content form of the system objects follows deserializeContent so they can be
                // merged with server objects of the same form.
                systemObjects = deserializeContent ? this._systemMetadata.QueryAsJson(cql) : this._systemMetadata.QueryAsString(cql);
            }

            var containsCustomFunctions = cql.Contains("pagination") || cql.Contains("orderBy") || cql.Contains("children");
            // As in QueryAsJson, system objects go to the server only when the CQL contains one of
            // the custom function words.
            var response = this._server.QueryAsObject(root, cql, deserializeContent, containsCustomFunctions ? systemObjects : null);
            if ((systemObjects == null || systemObjects.Count == 0) || containsCustomFunctions)
            {
                return response;
            }

            // The merge result is itself a QueryResponse. Any other fields of the server response
            // are whatever MergeObjects produces, not the original response.
            return this._systemMetadata.MergeObjects(response.Objects, systemObjects);
        }

        /// <summary>
        /// Processes the changeset.
        /// </summary>
        /// <param name="root">The root.</param>
        /// <param name="processedObjects">The processed objects.</param>
        /// <returns></returns>
        private string ProcessChangeset(Guid root, string processedObjects)
        {
            // With processing off, the text is passed through without parsing. An empty change set
            // is then not rejected here.
            if (!this._configuration.ProcessTagsForExecuteChangeset)
            {
                return processedObjects;
            }

            // All steps change this same Changeset object, and each step reserializes it. Only the
            // last string is kept, and it already includes the tag and index changes made earlier.
            var changeset = Changeset.FromJson(this._objectDefinitionManger, processedObjects);
            processedObjects = this.ProcessTags(changeset);

            processedObjects = this.ProcessIndex(root, changeset);

            // XPath resolution runs only on premises, the only case where _xpathProcessor was
            // created.
            if (this._configuration.IsOnPremises)
            {
                processedObjects = this.ProcessXpath(root, changeset);
            }

            return processedObjects;
        }

        /// <summary>
        /// Synchronizes the indexes and tags.
        /// </summary>
        /// <param name="root">The root.</param>
        /// <param name="hash">The hash.</param>
        /// <param name="objects">The objects.</param>
        /// <param name="rootObject">The root object.</param>
        private void SynchronizeIndexesAndTags(Guid root, string hash, List<CatalogObject> objects, CatalogObject rootObject)
        {
            // The objects were already re-tagged and re-indexed locally. The server receives them
            // wrapped as {"Objects": [...]} together with the new hash.
            this._server.SyncIndexesAndTags(
                root,
                hash,
                new ObjectsToSynchronize { Objects = objects }.ToJson());

            this.UpdateWorkspaceHash(root, hash, rootObject);
        }

        /// <summary>
        /// Updates the workspace hash.
        /// </summary>
        /// <param name="root">The root.</param>
        /// <param name="newHash">The new hash.</param>
        /// <param name="rootObject">The root object.</param>
        private void UpdateWorkspaceHash(Guid root, string newHash, CatalogObject rootObject)
        {
            // Existing workspace content is kept and only "hash" is overwritten. Null content
            // starts from an empty object.
            var hasContent = rootObject.Content == null ? new JsonObject() : rootObject.Content.FromJson<JsonObject>();

            hasContent["hash"] = newHash;
            var properties = new List<string>();
            // Content is rebuilt as a flat object of string values. Each value is written between
            // quotes as-is, so nested objects or non-string values are flattened to their string
            // form.
            foreach (var pair in hasContent.ToStringDictionary())
            {
                // Dots in this key's value are written as hyphens. For example, "4.6.1" is stored
                // as "4-6-1".
                if (pair.Key.Equals("lastDeploymentDllVersion", StringComparison.InvariantCultureIgnoreCase))
                {
                    properties.Add("\"" + pair.Key + "\":\"" + pair.Value.Replace('.', '-') + "\"");
                }
                else
                {
                    properties.Add("\"" + pair.Key + "\":\"" + pair.Value + "\"");
                }

            }
            rootObject.Content = "{" + string.Join(",", properties) + "}";
            // The workspace change is attributed to "Upgrader" rather than to a real user.
            rootObject.ModifiedByUser = "Upgrader";

            var changeset = new Changeset();
            changeset.Changes = new List<CatalogObject> { rootObject };

            // The new definition is stored before the workspace carries its hash. On the sync path
            // this repeats the store already done in ValidateIndexesAndTags.
            this._server.AddObjectDefinition(
                newHash,
                this._objectDefinitionManger.jsonDefinition,
                this._objectDefinitionManger.jsonDefinitionDataVersion);

            // int.MaxValue is passed as the last changeset id, and a null transaction id gives a
            // fresh Guid. The change goes through ProcessChangeset, so the workspace is tagged and
            // indexed like any other change.
            this.ExecuteChangeset(root, int.MaxValue, JsonConvert.SerializeObject(changeset), null);
        }

        /// <summary>
        /// Gets the objects to synchronize indexes and tags.
        /// </summary>
        /// <param name="root">The root.</param>
        /// <param name="oldJsonDefinition">The old json definition.</param>
        /// <returns></returns>
        private List<CatalogObject> GetObjectsToSynchronizeIndexesAndTags(Guid root, string oldJsonDefinition)
        {
            // Only types whose definitions differ between the old and current definition are
            // resynchronized.
            var differentTypesObjects = this._objectDefinitionManger.GetDefinitionDifferences(oldJsonDefinition, false);

            // If no types differ, an empty list is returned. The sync call and the hash update
            // still run, so the workspace moves to the new hash.
            if (!differentTypesObjects.Any())
            {
                return new List<CatalogObject>();
            }

            var catalogObjects = this._server.GetObjectsByTypes(root, differentTypesObjects);

            foreach (var catalogObject in catalogObjects)
            {
                // Tags are set on every object first. Indexes are then computed in one batch, with
                // true as the third argument, unlike false on the change set path.
                this._tagProcessor.Process(catalogObject);
            }

            this._indexProcessor.Process(root, catalogObjects, true);

            return catalogObjects;
        }

        /// <summary>
        /// Processes the tags.
        /// </summary>
        /// <param name="changeset">The changeset.</param>
        /// <returns></returns>
        private string ProcessTags(Changeset changeset)
        {
            // An empty change set is rejected with CatalogNoObjectsFoundInChangesetException
            // before any processing. The index and XPath steps repeat the same check.
            if (changeset.Changes.Count == 0)
            {
                throw new CatalogNoObjectsFoundInChangesetException();
            }

            foreach (var @object in changeset.Changes)
            {
                this._tagProcessor.Process(@object);
            }

            return JsonConvert.SerializeObject(changeset);
        }

        /// <summary>
        /// Processes the index.
        /// </summary>
        /// <param name="root">The root.</param>
        /// <param name="changeset">The changeset.</param>
        /// <returns></returns>
        private string ProcessIndex(Guid root, Changeset changeset)
        {
            if (changeset.Changes.Count == 0)
            {
                throw new CatalogNoObjectsFoundInChangesetException();
            }

            // All changes are indexed in one batch with false as the third argument, unlike the
            // definition resync, which passes true.
            this._indexProcessor.Process(root, changeset.Changes, false);

            return JsonConvert.SerializeObject(changeset);
        }
        /// <summary>
        /// Processes the xpath.
        /// </summary>
        /// <param name="root">The root.</param>
        /// <param name="changeset">The changeset.</param>
        /// <returns></returns>
        private string ProcessXpath(Guid root, Changeset changeset)
        {
            if (changeset.Changes.Count == 0)
            {
                throw new CatalogNoObjectsFoundInChangesetException();
            }
            
            foreach (var @object in changeset.Changes)
            {
                // Each object is given the whole change list, so paths can be resolved against
                // other objects in the same change set, not only against stored ones.
                this._xpathProcessor.Process(root, @object, null, changeset.Changes);
            }
             
            return JsonConvert.SerializeObject(changeset);
        }

        #endregion
    }
}
