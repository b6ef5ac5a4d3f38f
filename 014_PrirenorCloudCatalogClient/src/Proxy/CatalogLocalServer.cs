using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.IO;
using Prirenor.Cloud.Catalog.Common.Response;
using Prirenor.Cloud.Catalog.Common;
using Prirenor.Cloud.Catalog.Common.Configuration;
using Prirenor.Cloud.Catalog.Common.Deployment;
using Prirenor.Cloud.Catalog.Common.Persistence.StorageAccounts.Model;
using Prirenor.Cloud.Catalog.Common.SystemMetadata;

namespace Prirenor.Cloud.Catalog.Client.Proxy
{
	/// <summary>
	/// Allows to invoke directly the service by using the csharp API
	/// </summary>
	internal class CatalogLocalServer : Interfaces.ICatalogServer
	{
		#region Variables

		/// <summary>
		/// Web service instance
		/// </summary>
		private ICatalogService _catalogService = null;

		/// <summary>
		/// Configuration instance
		/// </summary>
		private readonly CatalogConfiguration _catalogConfiguration;

		/// <summary>
		/// Reference to the parent configuration
		/// </summary>
		private readonly CatalogClientConfiguration _catalogClientConfiguration;

		#endregion Variables

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="CatalogLocalServer"/> class.
		/// </summary>
		public CatalogLocalServer(CatalogClientConfiguration configuration)
		{
			// The server configuration is built once from the client settings, so changes made to
			// the client configuration after construction do not reach it.
			// InvokedFromCatalogClient is always true here, which tells the server it runs
			// in-process under this client.
			_catalogConfiguration = new CatalogConfiguration(configuration.DatabaseConnectionString)
			{
				Provider = configuration.Provider,
				IsOnPremises = configuration.IsOnPremises, //This flag is set to determine if it is CloudDB SLN or OnPremises
				UseTypesFromVersion_11_2 = configuration.UseTypesFromVersion_11_2,
				Environment = configuration.Environment,
				NumOfRowsToSplitPackage = configuration.NumOfRowsToSplitPackage,
				InvokedFromCatalogClient = true,
				UseLocalDataBase = configuration.UseLocalDataBase,
				EnableTraces = configuration.EnableServerTraces
			};
			// The client configuration is kept because ExecuteChangeSet reads ProcessReferences
			// and EnableCascadeDelete from it on every call, not from the server configuration.
			_catalogClientConfiguration = configuration;
		}

		#endregion Constructors

		#region Public Methods

		/// <summary>
		/// Obtains all the objects in a certain package 
		/// including the objects that are needed for their visualization
		/// like cascading controls or dynamic queries
		/// </summary>
		/// <param name="rootObject">Identifier of the package to retrieve</param>
		/// <returns>All the objects in a tree structure</returns>
		public async System.Threading.Tasks.Task<SynchronizeTreeResponse> SyncObjectTree(string rootObject, int lastChangeSetId)
		{
			// The async methods contain no await, so they run synchronously on the caller's thread
			// and return an already completed task. A service exception is stored in the returned
			// task and raised when it is awaited, not when the method is called. The null third
			// argument is passed unchanged to the service.
			var response = GetCatalogService(_catalogConfiguration).SyncObjectTree(rootObject, lastChangeSetId, null);

			return response;
		}

		/// <summary>
		/// Synchronizes the object's content
		/// </summary>
		/// <param name="rootObject">TObject id</param>
		/// <param name="objects">CSV (http://en.wikipedia.org/wiki/Comma-separated_values) file containing the objects id and their data version</param>
		/// <returns>Objects that have been updated in the Source</returns>
		public async System.Threading.Tasks.Task<SynchronizeObjectsResponse> SyncObjectContent(string rootObject, string objects)
		{
			var response = GetCatalogService(_catalogConfiguration).SyncObjectContent(rootObject, objects);

			return response;
		}
	
		/// <summary>
		/// Resolves the differences from client to server
		/// </summary>
		/// <param name="rootObject">TObject id</param>
		/// <param name="objects">CSV (http://en.wikipedia.org/wiki/Comma-separated_values) file containing the objects id and their data version</param>
		/// <returns>Objects that have been updated in the Source</returns>
		public async System.Threading.Tasks.Task<string> ResolveContent(string rootObject, string objects,
			SystemObjects systemObject)
		{
			// The service result is discarded. "OK" is returned whenever no exception occurs, to
			// match the string contract of the remote server. systemObject must not be null,
			// because its ObjectsById is read before the call.
			GetCatalogService(_catalogConfiguration).ResolveContent(rootObject, objects, systemObject.ObjectsById);

			return "OK";
		}

		/// <summary>
		/// Used to process exception got in a request of any type
		/// </summary>
		/// <param name="request">Request to express</param>
		/// <returns>Result of the service operation</returns>
		public async System.Threading.Tasks.Task<string> RegisterException(string request)
		{
			// This operation has no in-process form. Awaiting the returned task throws
			// NotImplementedException.
			throw new NotImplementedException();
		}

		/// <summary>
		/// Used to store info about the source db
		/// </summary>
		/// <param name="request">Request to express</param>
		/// <returns>Result of the service operation</returns>
		public async System.Threading.Tasks.Task<string> StoreDataBase(string request)
		{
			throw new NotImplementedException();
		}

		/// <summary>
		/// Executes an change set to synchronize the content received by the Target
		/// in the Source (SyncLabs API)
		/// </summary>
		/// <param name="objToSave">CVS with the objects to update</param>
		/// <returns>
		/// Result of the service operation
		/// </returns>
		public async System.Threading.Tasks.Task<ExecuteChangesetResponse> ExecuteChangeSet(string rootObject, int lastChangeSetId, List<CatalogObject> objToSave, bool executeInBatch = false)
		{
			// executeInBatch is accepted for interface compatibility but is not passed on. The
			// service receives lastChangeSetId after objToSave, in a different order from this
			// signature.
			return GetCatalogService(_catalogConfiguration).ExecuteChangeSet(rootObject, objToSave, lastChangeSetId, _catalogClientConfiguration.ProcessReferences, _catalogClientConfiguration.EnableCascadeDelete);
		}

		/// <summary>
		/// Mark and unMark the Metadata
		/// </summary>
		/// <param name="rootObject">Identifier of the root element</param>
		/// <param name="guidObjects">List of Metadata guid</param>
		/// <param name="metadataState">State of the metadata [0 : Merged, 1 : Modified, 2 : Deleted, 3 : Added</param>
		/// <param name="unMark">If unMark is true, only return may unMark</param>
		/// <returns>Return objects with out the prefix for net change</returns>
		public async System.Threading.Tasks.Task<MarkMetadataResponse> MarkMetadata(string rootObject, List<Guid> guidObjects, int metadataState, bool unMark, bool updateDetails)
		{
			// metadataState is passed through unchanged. Its meaning (0 Merged, 1 Modified, 2
			// Deleted, 3 Added) is checked by the service, not here.
			return GetCatalogService(_catalogConfiguration).MarkMetadata(rootObject, guidObjects, metadataState, unMark, updateDetails);
		}

		/// <summary>
		/// Get the States, Resolved or NoResolved in the Metadata
		/// </summary>
		/// <param name="rootObject">Identifier of the root element</param>
		/// <param name="guidObjects">List of Metadata guid</param>
		/// <returns>Return status of conflicts</returns>
		public async System.Threading.Tasks.Task<MetadataStateResponse> GetMetadataState(Guid rootObject, List<Guid> guidObjects)
		{
			return GetCatalogService(_catalogConfiguration).GetMetadataState(rootObject, guidObjects);
		}

		/// <summary>
		/// Synchronizes the Indexes
		/// </summary>
		/// <param name="rootObject">TObject id</param>
		/// <param name="objects">Hash and Objects id containing the Indexes id</param>
		/// <returns>Missing indexes</returns>
		public async System.Threading.Tasks.Task<SynchronizeIndexesResponse> SynchronizeIndexes(string rootObject, string hash, string objects)
		{
			// The index sync calls the service's combined index-and-tag operation.
			var response = GetCatalogService(_catalogConfiguration).SyncIndexesAndTags(rootObject, hash, objects);

			return response;
		}

		/// <summary>
		/// Add a new Object Definition
		/// </summary>
		/// <param name="rootObject">Id of the tobject from which Object Definition belongs</param>
		/// <param name="hash">Hash to identify the Object Definition</param>
		/// <param name="objectDefinition">Object Definition</param>
		/// <param name="dataVersion">OjbectDefinition Data Version</param>
		/// <returns>Result of the operation</returns>
		public async System.Threading.Tasks.Task<string> AddObjectDefinition(Guid rootObject, string hash, string objectDefinition, DateTime dataVersion)
		{
			// rootObject is not passed to the service. Definitions are stored only by hash and
			// data version, and "OK" is returned unless an exception occurs.
			GetCatalogService(_catalogConfiguration).AddObjectDefinition(hash, objectDefinition, dataVersion);

			return "OK";
		}

		/// <summary>
		/// Get a new Object Definition
		/// </summary>
		/// <param name="rootObject">Id of the TObject from which Object Definition belongs</param>
		/// <param name="hash">Hash to identify the Object Definition</param>
		/// <param name="dataVersion">OjbectDefinition Data Version</param>
		/// <returns>Result of the operation</returns>
		public async System.Threading.Tasks.Task<string> GetObjectDefinition(Guid rootObject, string hash, DateTime dataVersion)
		{
			// rootObject is ignored here as well. The lookup uses only the hash and data version.
			return GetCatalogService(_catalogConfiguration).GetObjectDefinition(hash, dataVersion);
		}

		/// <summary>
		/// Get the list of all object that has Source reference the list of objects
		/// </summary>
		/// <param name="objectIdList">The object identifier list.</param>
		/// <param name="rootObject">The root object.</param>
		/// <returns>List of object references</returns>
		public async System.Threading.Tasks.Task<ExternalObjectReferencesResponse> GetSourceObjectReferences(string objectIdList, Guid rootObject)
		{
			// Source references go to the service's external-reference operation and target
			// references to the plain reference operation, so the two names do not match one to
			// one.
			return GetCatalogService(_catalogConfiguration).GetExternalObjectReferences(objectIdList, rootObject);
		}

		/// <summary>
		/// Get the list of all Source Object references that has the list of objects
		/// </summary>
		/// <param name="objectIdList">The object identifier list.</param>
		/// <param name="rootObject">The root object.</param>
		/// <returns>List of object references</returns>
		public async System.Threading.Tasks.Task<ExternalObjectReferencesResponse> GetTargetObjectReferences(string objectIdList, Guid rootObject)
		{
			return GetCatalogService(_catalogConfiguration).GetObjectReferences(objectIdList, rootObject);
		}

		/// <summary>
		/// Get the list of all Source Object and Target Object references
		/// </summary>
		/// <param name="composedGuidList">List of objects marked for deletion</param>
		/// <param name="rootObject">The root object.</param>
		/// <returns>List of object references</returns>
		public async System.Threading.Tasks.Task<ValidateReferencesResponse> ValidateReferences(string composedGuidList, Guid rootObject)
		{
			return GetCatalogService(_catalogConfiguration).ValidateReferences(composedGuidList, rootObject);
		}

		/// <summary>
		/// Get the list of all Target Object references that can be deleted
		/// </summary>
		/// <param name="guidList">List of objects marked for deletion</param>
		/// <param name="rootObject">The root object.</param>
		/// <returns>List of object references</returns>
		public async System.Threading.Tasks.Task<CanBeDeletedResponse> CanBeDeleted(string guidList, Guid rootObject)
		{
			return GetCatalogService(_catalogConfiguration).CanBeDeleted(guidList, rootObject);
		}

		/// <summary>
		/// To obtain a deployment package from the local DB
		/// </summary>
		/// <param name="rootObject">Root object of the targeted TObject</param>
		/// <param name="changesetId">Changeset id from which to obtain the information</param>
		/// <param name="includeDeletedObjects">Indicates if the deleted objects must be include in the package</param>
		/// <param name="page">Indicates is the exportation must be paginated</param>
		/// <param name="includeObjectTypes">If not null, the items included in the list are the only types to include</param>
		/// <param name="excludeObjectTypes">If not null and include list is null, the items included in this list are not include(s) in the final result</param>
		/// <returns>The deployment package that match with the criteria</returns>
		public async System.Threading.Tasks.Task<ExportImportPackage> GetPackage(Guid rootObject, int changesetId, bool includeDeletedObjects, int? page, List<int> includeObjectTypes = null, List<int> excludeObjectTypes = null, int? objectByPackage = null)
		{
			// All filters are passed through as given. The rule that the include list wins over
			// the exclude list is the service's, and objectByPackage may be null.
			return GetCatalogService(_catalogConfiguration).GetPackage(rootObject, changesetId, includeDeletedObjects, page, includeObjectTypes, excludeObjectTypes, objectByPackage);
		}

		/// <summary>
		/// Starts the exportation of package in an asynchronous way
		/// </summary>
		/// <param name="rootObject">Root object of the targeted TObject</param>
		/// <param name="exportConfig">Object that </param>
		/// <returns>The link to obtain the package status</returns>
		public async System.Threading.Tasks.Task<string> ExecuteDeploymentExport(Guid rootObject, ExportConfig exportConfig)
		{
			// Export, upload and package-file operations exist only for cloud projects. In-process
			// they always fail when the task is awaited.
			throw new NotImplementedException("This method can be used only for cloud projects");
		}

		/// <summary>
		/// Checks the state of the export that are executed in the server
		/// </summary>
		/// <param name="rootObject">Root object of the targeted TObject</param>
		/// <returns>The status of the Deployment export</returns>
		public async System.Threading.Tasks.Task<DeploymentStatus> CheckDeploymentExport(Guid rootObject)
		{
			throw new NotImplementedException("This method can be used only for cloud projects");
		}

		/// <summary>
		/// Queries the the deployment export of including its download link
		/// </summary>
		/// <param name="rootObject">Root object of the targeted TObject</param>
		/// <param name="includeDeletedObjects">Indicates if the deleted objects must be include in the package</param>
		/// <param name="page">Indicates is the exportation must be paginated</param>
		/// <returns>The deployment package that match with the criteria with the download link</returns>
		public async System.Threading.Tasks.Task<ExportImportPackage> QueryDeploymentExport(Guid rootObject, bool includeDeletedObjects, int? page = null, int? objectByPackage = null)
		{
			throw new NotImplementedException("This method can be used only for cloud projects");
		}

		/// <summary>
		/// Obtains the files exportation with the file to be downloaded as a stream attached in the respond
		/// </summary>
		/// <param name="root">Root object of the targeted TObject</param>
		/// <param name="includeDeletedObjects">Indicates if the deleted objects must be include in the package</param>
		/// <returns>The package stream in the service respond</returns>
		public async System.Threading.Tasks.Task<ExportImportPackage> QueryDeploymentExportByStream(Guid root, bool includeDeletedObjects)
		{
			throw new NotImplementedException("This method can be used only for cloud projects");
		}

		/// <summary>
		/// Gets the last change set id contained in the specified data base
		/// </summary>
		/// <param name="rootObject">The root object.</param>
		public int GetLastChangeSetId(Guid rootObject)
		{
			// Synchronous members throw service exceptions directly to the caller, unlike the
			// async members.
			return GetCatalogService(_catalogConfiguration).GetLastChangeSetId(rootObject);
		}

		/// <summary>
		/// Gets the objects types by types received in the list.
		/// </summary>
		/// <param name="rootObject">The root object.</param>
		/// <param name="types">The types.</param>
		/// <returns>List of incoming relations</returns>
		public List<CatalogObject> GetObjectsByTypes(Guid rootObject, List<string> types)
		{
			return GetCatalogService(_catalogConfiguration).GetObjectsByTypes(rootObject, types);
		}

		/// <summary>
		/// Uploads the information about the package file to its azure Storage container and returns a shares signature to access directly from the package
		/// </summary>
		/// <param name="rootObject">RootObject to which this new package file will belong to ( or which this new package file is associated with )</param>
		/// <param name="stringFile">FileName that will be used in the step of UploadPackage to validate if such file has been uploaded. </param>
		/// <returns>Package File that represents the file with shared signature to access directly to the container.</returns>
		public async System.Threading.Tasks.Task<PackageFile> StartUploadPackage(Guid rootObject, Guid operationId, string stringFile)
		{
			throw new NotImplementedException("This method can be used only for cloud projects");
		}

		/// <summary>
		/// Uploads the information about the package file to its azure Storage container and returns a shares signature to access directly from the package
		/// </summary>
		/// <param name="fileId">Id of the package file that uploads the information</param>
		/// <returns>Package File that contains the share signature</returns>
		public async System.Threading.Tasks.Task<PackageFile> ConfirmUploadPackage(Guid rootObject, Guid fileId, Guid operationId)
		{
			throw new NotImplementedException("This method can be used only for cloud projects");
		}

		/// <summary>
		/// Obtains the information about the ackage file and checks the state of its file
		/// </summary>
		/// <param name="fileId">Id of the package file</param>
		/// <returns>Package File that contains the share signature</returns>
		public async System.Threading.Tasks.Task<PackageFile> GetPackageInfo(Guid rootObject, Guid fileId)
		{
			throw new NotImplementedException("This method can be used only for cloud projects");
		}

		/// <summary>
		/// Retrieves the tree from root T_Objects
		/// </summary>
		/// <param name="rootObject">Id of the root data item</param>
		/// <returns>The esquema tree</returns>
		public List<CatalogObject> GetTreeByRoot(Guid rootObject)
		{
			return GetCatalogService(_catalogConfiguration).GetTreeByRoot(rootObject);
		}

		/// <summary>
		/// Gets the objects by internal id.
		/// </summary>
		/// <param name="rootObject">The root object.</param>
		/// <param name="objects">The objects.</param>
		/// <returns>List of object</returns>
		public List<CatalogObject> GetObjectsByIds(Guid rootObject, List<Guid> objects)
		{
			return GetCatalogService(_catalogConfiguration).GetObjectsByIds(rootObject, objects);
		}

		/// <summary>
		/// Method to get complete or only direct childs of the object guidObject 
		/// </summary>
		/// <param name="guidObject">Guid of the object that will be searched</param>
		/// <param name="rootObject">Guid of the package</param>
		/// <param name="full">If true the result will full tree structure</param>
		/// <param name="filterByDeployOnParent">If true the result will filter the children objects by parent deployment options in the target environment</param>
		/// <returns>List of CatalogObject</returns>
		public ChildrenTreeResponse GetChildrenTree(IList<Guid> guidObject, Guid rootObject, bool full, bool filterByDeployOnParent)
		{
			return GetCatalogService(_catalogConfiguration).GetChildrenTree(guidObject, rootObject, full, filterByDeployOnParent);
		}

		/// <summary>
		/// Gets all the direct children by object type.
		/// </summary>
		/// <param name="rootObject">The root object.</param>
		/// <param name="parent">The parent.</param>
		/// <param name="types">The types.</param>
		/// <returns>List of object</returns>
		public ChildrenTreeResponse GetDirectChildrenByType(Guid rootObject, Guid parent, List<string> types)
		{
			return GetCatalogService(_catalogConfiguration).GetDirectChildrenByType(rootObject, parent, types);
		}

		/// <summary>
		/// Gets all the first parent that has as parent the objecttypename passed like parameter
		/// </summary>
		/// <param name="root">The root.</param>
		/// <param name="guidObjects">The guid objects.</param>
		/// <param name="objTypeName">Name of the obj type.</param>
		/// <returns>List of parents object</returns>
		public List<CatalogObject> GetParentsList(Guid root, IList<Guid> guidObjects, String objTypeName)
		{
			// The service takes the object list before the root, the reverse of this signature.
			return GetCatalogService(_catalogConfiguration).GetParentsList(guidObjects, root, objTypeName);
		}

		/// <summary>
		/// Gets all dependencies of a collection of catalog objects.
		/// </summary>
		/// <param name="tree">The tree.</param>
		/// <param name="rootObject">The root object.</param>
		/// <returns>List of object dependencies</returns>
		public Object LoadCatalogDependencies(IList<CatalogObject> tree, Guid rootObject)
		{
			return GetCatalogService(_catalogConfiguration).LoadCatalogDependencies(tree, rootObject);
		}

		/// <summary>
		/// Gets the tags of some object received like a list of objects.
		/// </summary>
		/// <param name="tree">The tree received.</param>
		/// <param name="rootObject">The root object.</param>
		/// <returns>List of tags</returns>
		public List<CatalogObject.Tag> GetObjectTags(IEnumerable<CatalogObject> tree, Guid rootObject)
		{
			return GetCatalogService(_catalogConfiguration).GetObjectTags(tree, rootObject);
		}

		/// <summary>
		/// Retrieves objects 
		/// </summary>
		/// <param name="rootObject">The root object.</param>
		/// <param name="select">Select in JSON structure</param>
		/// <param name="deserializeContent">Indicates if the metadata content must be handled as a json string or as an object</param> 
		/// <param name="systemMetadata">Object collection that represents metadata files that are not included in the TObject</param>
		/// <returns>
		/// List of objects
		/// </returns>
		public QueryResponse Query(Guid rootObject, string select, bool deserializeContent = true, List<CatalogObject> systemMetadata= null)
		{
			// The root is passed as its string form because the service's Query takes a string
			// identifier. A null systemMetadata is passed on unchanged.
			return GetCatalogService(_catalogConfiguration).Query(rootObject.ToString(), select, deserializeContent, systemMetadata);
		}

		/// <summary>
		/// Executes the upload of the packages in an asynchronous way
		/// </summary>
		/// <param name="rootObject">Root object of the targeted TObject</param>
		/// <param name="package">Package that must be uploaded in a serialized way</param>
		/// <returns>The link to obtain the package status</returns>
		public async System.Threading.Tasks.Task<string> UploadPackage(Guid rootObject, string package, bool cleanTargetEnviroment)
		{
			throw new NotImplementedException("This method can be used only for cloud projects");
		}
		#endregion

		#region Private Methods

		/// <summary>
		/// Gets the catalog service.
		/// </summary>
		/// <param name="catalogConfiguration">The catalog configuration.</param>
		/// <returns>Interface for the catalog service</returns>
		private ICatalogService GetCatalogService(CatalogConfiguration catalogConfiguration)
		{
			// The service is created once and cached for the life of this object; later calls
			// reuse it and ignore the configuration argument. There is no locking, so two threads
			// on the first call may each build an instance and the last assignment wins.
			if (_catalogService != null)
			{
				return _catalogService;
			}

			Assembly catalogServerLoaded;

			try
			{
				// Loading by name keeps the client free of a compile-time reference to the server
				// assembly. The server is resolved at run time, so this proxy only works where
				// that assembly can be found.
				catalogServerLoaded = Assembly.Load("Prirenor.Cloud.Catalog.Server");
			}
			catch (Exception)
			{
				// Any failure of the load by name falls back to a path under the application base
				// directory. The path is plain concatenation, so it depends on BaseDirectory
				// ending in a separator, and the .dll extension is appended. If this load also fails,
				// its exception reaches the caller of whichever public method was running.
				catalogServerLoaded = Assembly.LoadFrom(AppDomain.CurrentDomain.BaseDirectory + "Prirenor.Cloud.Catalog.Server.dll");
			}

			// GetType returns null when the type name is not found. Activator.CreateInstance then
			// throws ArgumentNullException instead of a type-load error, and nothing is cached, so
			// every later call tries the load again.
			var type = catalogServerLoaded.GetType("Prirenor.Cloud.Catalog.Server.CatalogServiceImpl");

			// The implementation must have a public constructor that takes a CatalogConfiguration
			// and must implement ICatalogService, or the cast throws InvalidCastException.
			return _catalogService = (ICatalogService)Activator.CreateInstance(type, catalogConfiguration);
		}

		#endregion
	}
}
