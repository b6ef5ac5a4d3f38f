using Prirenor.Catalog.Client.CatalogQL;
using Prirenor.Catalog.Client.CatalogQL.Proxy;
using Prirenor.Catalog.Entities;
using Prirenor.Catalog.Interfaces;
using Prirenor.Catalog.Resources;
using Prirenor.Cloud.Catalog.Client;
using Prirenor.Cloud.Catalog.Common;
using Prirenor.Cloud.Catalog.Proxy;
using Prirenor.Cloud.Catalog.Proxy.Interfaces;
using Prirenor.Injection;
using Prirenor.Injection.Attributes;
using Prirenor.Injection.Factories;
using Prirenor.Injection.Registration;
using Newtonsoft.Json;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

namespace Prirenor.Catalog.Client
{
    public class PrirenorCatalogClientModule : IModule
    {
        public PrirenorCatalogClientModule()
        {
        }

        public void Configure(IBinder binder)
        {
            // Registers every class in this assembly and namespace that is marked as a default
            // interface implementation, such as the factory, services and cache below.
            binder.RegisterDefaultInterfaceImplementations(typeof(PrirenorCatalogClientModule).Assembly, typeof(PrirenorCatalogClientModule).Namespace);
        }
    }

    /// <summary>
    /// Catalog Type Persister Factory with key binding
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Transient)]
    class CatalogPersisterFactoryKeyTypeMapping : 
        FactoryBase<CatalogType, ICatalogQLProxy>, 
        ICatalogQLProxyFactory
    {
        /// <summary>
        /// Creates a new instance of the type <see cref="CatalogPersisterFactoryKeyTypeMapping"/> using the specified injector.
        /// </summary>
        /// <param name="inyector">Dependency injector</param>
        public CatalogPersisterFactoryKeyTypeMapping(IDependencyInjector inyector)
            : base(inyector)
        {
        }
        /// <summary>
        /// Get the types.
        /// </summary>
        protected override Dictionary<CatalogType, Bind.TypeBinding<ICatalogQLProxy>> Types
        {
            get
            {
                // A new map is built on every read. The mobile kind shares the desktop proxy, and
                // the cloud kind shares the web proxy.
                return new Dictionary<CatalogType, Bind.TypeBinding<ICatalogQLProxy>>
                {
                    { CatalogType.Catalog2Local, Bind.To<Catalog2LocalQLProxy>() },
                    { CatalogType.Catalog2Rest,  Bind.To<Catalog2RestQLProxy>() },
                    { CatalogType.Catalog3DesktopOnPremise,  Bind.To<Catalog3DesktopQLProxy>() },
                    { CatalogType.Catalog3DesktopCloud,  Bind.To<Catalog3DesktopQLProxy>() },
                    { CatalogType.Catalog3WebOnPremise,  Bind.To<Catalog3WebQLProxy>() },
                    { CatalogType.Catalog3WebCloud,  Bind.To<Catalog3WebQLProxy>() },
                };
            }
        }
    }
}

namespace Prirenor.Catalog.Client.CatalogQL
{
    /// <summary>
    /// Cloud Services for CatalogQL
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Transient)]
    internal class CatalogQLCloudServices : ICatalogQLCloudServices
    {
        /// <summary>
        /// Catalog Proxy instance
        /// </summary>
        private ICatalogProxy _catalogProxy;
        private CatalogProxyConfiguration _configuration;

        /// <summary>
        /// Constructor
        /// </summary>
        public CatalogQLCloudServices()
        {
            // The proxy is built once for each instance and keeps the configuration that
            // GetPackage changes later.
            _catalogProxy = CreateCatalogProxy();
        }

        /// <summary>
        /// Gets the package from Repository
        /// </summary>
        /// <param name="root">Root</param>
        /// <param name="lastChangesetId">Last ChangesetId</param>
        /// <param name="catalogUrl">Catalog Url</param>
        /// <param name="token">Authorization Token</param>
        public ExportImportPackage GetPackage(Guid root, string catalogUrl, string token, int lastChangesetId = 0)
        {
            Func<ExportImportPackage> action = () =>
            {
                // These settings live on the configuration object the proxy was built with, so
                // they are set on every call before the request, and the last caller's URL and
                // token stay in place afterwards.
                _configuration.BaseUrl = catalogUrl;
                _configuration.AuthorizationToken = token;
                // The result is serialized and deserialized again so the proxy's return type
                // becomes this module's ExportImportPackage; the two types must share property
                // names for the values to carry over.
                return JsonConvert.DeserializeObject<ExportImportPackage>(JsonConvert.SerializeObject(_catalogProxy.GetPackage(root, lastChangesetId)));
            };

            return Executor<ExportImportPackage>(action);
        }

        public ExportImportPackage GetPackagePage(Guid root, string catalogUrl, string token, int page, int lastChangesetId = 0)
        {
            return Executor(() =>
            {
                SetConnection(catalogUrl, token);
                return ToPackage(_catalogProxy.GetPackage(root, lastChangesetId, page));
            });
        }

        public void ExecuteDeploymentExport(Guid root, string catalogUrl, string token, ExportOptions exportOptions)
        {
            Executor(() =>
            {
                SetConnection(catalogUrl, token);
                // The export options and the proxy's export configuration share property names.
                _catalogProxy.ExecuteDeploymentExport(root, JsonConvert.DeserializeObject<Cloud.Catalog.Common.Deployment.ExportConfig>(JsonConvert.SerializeObject(exportOptions)));
                return true;
            });
        }

        public CloudDeploymentStatus CheckDeploymentExport(Guid root, string catalogUrl, string token)
        {
            return Executor(() =>
            {
                SetConnection(catalogUrl, token);
                return (CloudDeploymentStatus)(int)_catalogProxy.CheckDeploymentExport(root);
            });
        }

        public CloudDeploymentStatus CheckDeploymentImport(Guid root, string catalogUrl, string token)
        {
            return Executor(() =>
            {
                SetConnection(catalogUrl, token);
                return (CloudDeploymentStatus)(int)_catalogProxy.CheckDeploymentImport(root);
            });
        }

        public ExportImportPackage QueryDeploymentExport(Guid root, string catalogUrl, string token, bool includeDeletedObjects, int page)
        {
            return Executor(() =>
            {
                SetConnection(catalogUrl, token);
                return ToPackage(_catalogProxy.QueryDeploymentExport(root, includeDeletedObjects, page));
            });
        }

        public ExportImportPackage QueryDeploymentExportByStream(Guid root, string catalogUrl, string token, bool includeDeletedObjects)
        {
            return Executor(() =>
            {
                SetConnection(catalogUrl, token);
                return ToPackage(_catalogProxy.QueryDeploymentExportByStream(root, includeDeletedObjects));
            });
        }

        public void UploadDeploymentImportPackage(Guid root, string catalogUrl, string token, ExportImportPackage package, bool isFirstPackage)
        {
            Executor(() =>
            {
                SetConnection(catalogUrl, token);
                _catalogProxy.UploadDeploymentImportPackage(root, ToProxyPackage(package), isFirstPackage);
                return true;
            });
        }

        public void ExecuteDeploymentImport(Guid root, string catalogUrl, string token, string userName)
        {
            Executor(() =>
            {
                SetConnection(catalogUrl, token);
                _catalogProxy.ExecuteDeploymentImport(root, userName);
                return true;
            });
        }

        public void ExecuteDeploymentImportByStream(Guid root, string catalogUrl, string token, string userName, ExportImportPackage package)
        {
            Executor(() =>
            {
                SetConnection(catalogUrl, token);
                _catalogProxy.ExecuteDeploymentImportByStream(root, userName, ToProxyPackage(package));
                return true;
            });
        }

        /// <summary>
        /// Sets url and token on the proxy's configuration before a call, as GetPackage does.
        /// </summary>
        private void SetConnection(string catalogUrl, string token)
        {
            _configuration.BaseUrl = catalogUrl;
            _configuration.AuthorizationToken = token;
        }

        private static ExportImportPackage ToPackage(Cloud.Catalog.Common.ExportImportPackage package)
        {
            return JsonConvert.DeserializeObject<ExportImportPackage>(JsonConvert.SerializeObject(package));
        }

        private static Cloud.Catalog.Common.ExportImportPackage ToProxyPackage(ExportImportPackage package)
        {
            return JsonConvert.DeserializeObject<Cloud.Catalog.Common.ExportImportPackage>(JsonConvert.SerializeObject(package));
        }

        /// <summary>
        /// Creates the catalog proxy.
        /// </summary>
        /// <returns>Catalog Proxy</returns>
        private ICatalogProxy CreateCatalogProxy()
        {
            // The field is still null when the constructor calls this method, so in this class the
            // branch below always runs.
            if (_configuration != null)
            {
                return new CatalogProxy(_configuration);
            }

            // The server timeout is 60000, read as milliseconds that is one minute. Catalogs
            // reached through this client are treated as cloud catalogs rather than on-premises
            // ones.
            _configuration = new CatalogProxyConfiguration
            {
                ServerTimeout = 60000,
                ObjectDefinition = Resource.RepositoryDefinition,
                SystemMetadata = Client.Resources.SystemMetadata.SystemMetadataJson,
                ProcessReferences = true,
                IsOnPremises = false
            };
            return new CatalogProxy(_configuration);
        }

        /// <summary>
        /// Executes the specified action.
        /// </summary>
        /// <typeparam name="T">action's return type</typeparam>
        /// <param name="action">Action to execute</param>
        /// <returns>Action's return type</returns>
        private T Executor<T>(Func<T> action)
        {
            try
            {
                return action();
            }
            catch (Cloud.Catalog.Common.Exceptions.Proxy.CatalogServerException caughtException)
            {
                // When the server exception wraps another one, the inner exception is what callers
                // see. A CatalogServerException is only thrown as is when nothing is wrapped.
                if (caughtException.InnerException != null)
                {
                    // Throws a inner exception instead CatalogServerException
                    throw caughtException.InnerException;
                }

                throw caughtException;
            }
        }
    }

    /// <summary>
    /// Catalog Cache
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Transient)]
    internal class CatalogClientCache : ICatalogClientCache
    {
        /// <summary>
        /// Cache Instance
        /// </summary>
        private System.Runtime.Caching.ObjectCache _cache;

        private const string CatalogListPrefix = "CatalogList_";

        /// <summary>
        /// Final dictiontionary
        /// Key - Object Type_Name
        /// Value - Dictionary of CatalogObjects that has the same type-name
        /// </summary>
        private ConcurrentDictionary<string, Dictionary<Guid, Guid>> _metadataObjectNames;

        /// <summary>
        /// Constructor
        /// </summary>
        public CatalogClientCache()
        {
            // Each instance has its own memory cache, like the name index below, so clearing it
            // leaves other instances' entries and the process-wide default cache alone.
            _cache = new System.Runtime.Caching.MemoryCache("CatalogClientCache");
            _metadataObjectNames = new ConcurrentDictionary<string, Dictionary<Guid, Guid>>();
            Clear();
        }

        /// <summary>
        /// Total cached objects
        /// </summary>
        public long Count
        {
            get { return _cache.GetCount(); }
        }

        /// <summary>
        /// Adds the object to the cache
        /// </summary>
        /// <param name="obj">Instance to add</param>
        public void Add(CatalogObject obj)
        {
            // A copy is stored so that later changes to the caller's object do not reach the
            // cached entry. Get also returns a copy for the same reason.
            AddCatalogObjectToCache(this.CopyCatalogObject(obj));
        }

        /// <summary>
        /// Keeps a named list apart from the single objects; the key is the list name.
        /// </summary>
        public void AddCatalogList(string cacheName, List<CatalogObject> obj)
        {
            _cache[CatalogListPrefix + cacheName] = obj.Select(this.CopyCatalogObject).ToList();
        }

        public List<CatalogObject> GetCatalogList(string cacheName)
        {
            var list = _cache[CatalogListPrefix + cacheName] as List<CatalogObject>;
            return list?.Select(this.CopyCatalogObject).ToList();
        }

        /// <summary>
        /// Clear all cached objects
        /// </summary>
        public void Clear()
        {
            // The keys are copied to a list before anything is removed, so the cache is not
            // changed while it is being enumerated.
            foreach (var cacheItem in _cache.Select(cacheItem => cacheItem.Key).ToList())
            {
                _cache.Remove(cacheItem);
            }

            _metadataObjectNames.Clear();
        }

        /// <summary>
        /// Does object exists?
        /// </summary>
        /// <param name="objectId">Id to find</param>
        /// <returns><value>true</value>if the item exists; otherwise, <value>false</value></returns>
        public bool Exists(Guid objectId)
        {
            return _cache.Contains(objectId.ToString());
        }

        /// <summary>
        /// Does object exists?
        /// </summary>
        /// <param name="type">Type to find</param>
        /// <param name="name">Name to find</param>
        /// <param name="parentId">ParentId to find</param>
        /// <returns><value>true</value>if the item exists; otherwise, <value>false</value></returns>
        public bool Exists(Objects type, string name, Guid? parentId)
        {
            var key = GetKeyForDictionaryByNames(name, type);
            if (_metadataObjectNames.ContainsKey(key))
            {
                var dictionaryId = _metadataObjectNames[key];
                // A missing parent is stored under Guid.Empty, so a null parentId finds objects
                // that have no parent.
                var id = parentId ?? Guid.Empty;
                if (dictionaryId.ContainsKey(id))
                {
                    var catalogObjectId = dictionaryId[id];
                    // The name index can point at an id the memory cache has already evicted, so
                    // the id is checked against the cache again.
                    return this.Exists(catalogObjectId);
                }

                return false;
            }

            return false;
        }


        /// <summary>
        /// Gets the object if exists
        /// </summary>
        /// <param name="objectId">Id to get</param>
        /// <returns>Catalog Object instance; otherwise, <value>null</value></returns>
        public CatalogObject Get(Guid objectId)
        {
            // From cache if exists
            CatalogObject catalogObject = _cache[objectId.ToString()] as CatalogObject;
            if (catalogObject != null)
            {
                return this.CopyCatalogObject(catalogObject);
            }

            return null;
        }

        /// <summary>
        /// Gets the object if exists
        /// </summary>
        /// <param name="type">Type to find</param>
        /// <param name="name">Name to find</param>
        /// <param name="parentId">Parent Id</param>
        /// <returns>Catalog Object instance; otherwise, <value>null</value></returns>
        public CatalogObject Get(Objects type, string name, Guid? parentId)
        {
            var key = GetKeyForDictionaryByNames(name, type);
            if (_metadataObjectNames.ContainsKey(key))
            {
                var dictionaryId = _metadataObjectNames[key];
                var id = parentId ?? Guid.Empty;
                if (dictionaryId.ContainsKey(id))
                {
                    var catalogObjectId = dictionaryId[id];
                    // Returns null when the id is in the name index but the cache has already
                    // dropped the object.
                    return this.Get(catalogObjectId);
                }

                return null;
            }

            return null;
        }

        /// <summary>
        /// Removes object from cache
        /// </summary>
        /// <param name="id">Id to remove</param>
        public void Remove(Guid id)
        {
            // The object is read back so that its type, name and parent can be used to find its
            // entry in the name index.
            if (_cache.Contains(id.ToString()))
            {
                CatalogObject catalogObject = this.Get(id);
                if (catalogObject != null)
                {
                    this.RemoveFromDictionaryByNames(catalogObject);
                    _cache.Remove(id.ToString());
                }
            }
        }

        /// <summary>
        /// Adds the catalog object to memory cache,
        /// overries the instance if already exists.
        /// </summary>
        /// <param name="catalogObject">Catalog Object instance</param>
        private void AddCatalogObjectToCache(CatalogObject catalogObject)
        {
            var cacheItemPolicy = new System.Runtime.Caching.CacheItemPolicy();
            cacheItemPolicy.Priority = System.Runtime.Caching.CacheItemPriority.Default;
            // Add does not overwrite an existing key, so an id that is already cached is replaced
            // through the indexer instead.
            if (!this.Exists(catalogObject.Id))
            {
                _cache.Add(catalogObject.Id.ToString(), catalogObject, cacheItemPolicy);
            }
            else
            {
                // The entry for the previous type, name and parent is dropped first, so a renamed
                // or moved object is no longer found under its old name.
                var previous = _cache[catalogObject.Id.ToString()] as CatalogObject;
                Dictionary<Guid, Guid> previousNames;
                Guid previousId;
                if (previous != null
                    && _metadataObjectNames.TryGetValue(GetKeyForDictionaryByNames(previous), out previousNames)
                    && previousNames.TryGetValue(GetParentId(previous.ParentId), out previousId)
                    && previousId == previous.Id)
                {
                    this.RemoveFromDictionaryByNames(previous);
                }

                _cache[catalogObject.Id.ToString()] = catalogObject;
            }

            // Every add also refreshes the name index, so a later object with the same type, name
            // and parent takes over that slot.
            this.AddToDictionaryByNames(catalogObject);
        }

        /// <summary>
        /// Adds the read catalog to dictionary by names
        /// </summary>
        /// <param name="catalogObject">Catalog Object instance</param>
        private void AddToDictionaryByNames(CatalogObject catalogObject)
        {
            // The index key has the form "Type_Name". For example, a type value Form and the name
            // Main give "Form_Main". Under that key, each parent id maps to one object id.
            var key = GetKeyForDictionaryByNames(catalogObject);
            if (!_metadataObjectNames.ContainsKey(key))
            {
                var dictionaryNames = new Dictionary<Guid, Guid>();
                var parentId = GetParentId(catalogObject.ParentId);

                dictionaryNames.Add(parentId, catalogObject.Id);
                _metadataObjectNames[key] = dictionaryNames;
            }
            else
            {
                var dictionaryNames = _metadataObjectNames[key];
                var parentIdKey = GetParentId(catalogObject.ParentId);
                if (!dictionaryNames.ContainsKey(parentIdKey))
                {
                    dictionaryNames.Add(parentIdKey, catalogObject.Id);
                }
                else
                {
                    // For a given type, name and parent, the newest object wins.
                    dictionaryNames[parentIdKey] = catalogObject.Id;
                }
            }
        }

        /// <summary>
        /// Copies the catalog object.
        /// </summary>
        /// <param name="sourceCatalogObject">The source catalog object.</param>
        /// <returns>Cloned Catalog object</returns>
        private CatalogObject CopyCatalogObject(CatalogObject sourceCatalogObject)
        {
            return new CatalogObject
            {
                Id = sourceCatalogObject.Id,
                Name = sourceCatalogObject.Name,
                ParentId = sourceCatalogObject.ParentId,
                Content = sourceCatalogObject.Content,
                Type = sourceCatalogObject.Type,
                DeployOnParent = sourceCatalogObject.DeployOnParent,
            };
        }

        /// <summary>
        /// Gets the key for dictionary by names.
        /// </summary>
        /// <param name="catalogObject">The catalog object.</param>
        /// <returns>Calculated Key</returns>
        private string GetKeyForDictionaryByNames(CatalogObject catalogObject)
        {
            // The name is concatenated as is, so a null name gives "Type_" and names are compared
            // case-sensitively.
            return string.Concat(catalogObject.Type.ToString(), "_", catalogObject.Name);
        }

        /// <summary>
        /// Gets the key for dictionary by names.
        /// </summary>
        /// <param name="name">The catalog object name.</param>
        /// <param name="type">The catalog object type.</param>
        /// <returns>Calculated Key</returns>
        private string GetKeyForDictionaryByNames(string name, Objects type)
        {
            return string.Concat(type.ToString(), "_", name);
        }

        /// <summary>
        /// Gets the Parent Id value.
        /// </summary>
        /// <param name="catalogObjectParentId">Catalog Object's Parent Id, if any.</param>
        /// <returns>Parent Id : new Guid() or catalogObject.ParentId</returns>
        private Guid GetParentId(Guid? catalogObjectParentId)
        {
            // Maps null to Guid.Empty so that a root object can be used as a dictionary key.
            return catalogObjectParentId != null && catalogObjectParentId.HasValue
                   ? catalogObjectParentId.Value : Guid.Empty;
        }

        /// <summary>
        /// Removes the catalog object from the dictionary by names.
        /// </summary>
        /// <param name="catalogObject">Catalog object to remove from dictionary</param>
        private void RemoveFromDictionaryByNames(CatalogObject catalogObject)
        {
            var key = GetKeyForDictionaryByNames(catalogObject);
            // This throws if the key is not in the index, so it relies on Add having indexed the
            // object first.
            var dictionaryNames = _metadataObjectNames[key];

            // When only one parent is left, the whole type-name entry is dropped instead of
            // leaving an empty dictionary behind.
            if (dictionaryNames.Keys.Count == 1)
            {
                _metadataObjectNames.TryRemove(key, out dictionaryNames);
                return;
            }

            var parentIdKey = GetParentId(catalogObject.ParentId);
            dictionaryNames.Remove(parentIdKey);
        }
    }
}
