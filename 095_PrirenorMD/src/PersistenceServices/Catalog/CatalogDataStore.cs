/*
 * Stores, loads and queries metadata objects across three persisters: a base catalog, an override
 * store and a transaction persister. Writes go to one persister chosen per call by GetPersister,
 * after the object is serialized and its content validated. Reads in development or upgrade use
 * the base catalog; otherwise they combine override and base results, and most combined loads drop
 * base items whose Id already came from the override store. HasOverride on returned objects comes
 * either from which source supplied the row or from a per-object lookup in the override store.
 * Transaction calls delegate to the injected ITransactionManager, and its state decides whether
 * writes are staged in the transaction persister.
 */
using System;
using System.Collections.Generic;
using Prirenor.Catalog;
using Prirenor.Catalog.BackwardCompatibility.Entities;
using Prirenor.Catalog.BackwardCompatibility.Interfaces;
using Prirenor.Catalog.Exceptions;
using Prirenor.Catalog.Interfaces.ValidatorServices;
using Prirenor.Injection.Attributes;
using Prirenor.MD.Catalog;
using Prirenor.MD.Catalog.Serialization;
using Prirenor.MD.Deployment;
using Prirenor.MD.Persistence;
using Prirenor.MD.PersistenceServices.Util;

namespace Prirenor.MD.PersistenceServices.Catalog
{
    /// <summary>
    /// Registered as a singleton, so one instance and the persister references it resolves in the
    /// constructor are shared by every consumer for the container's lifetime.
    /// </summary>
    [DefaultLifetimeScope(LifetimeScopeType.Singleton)]
    public class CatalogDataStore : IMetadataStore, ITransactionManager, IOverrideServices
    {
        /// <summary>
        /// Override persister, read and written outside development and upgrade; its contents take
        /// precedence over the base catalog in combined loads.
        /// </summary>
        private ICatalogPersister _overridePersister;
        /// <summary>
        /// Base catalog persister; every read path falls back to it, and it is the write target in
        /// development or upgrade when no transaction is open.
        /// </summary>
        private ICatalogPersister _catalogPersister;
        private IValidatorServices _validatorService;
        private ISerializerServices _serializerService;
        private IResolvePersistence _resolvePersistence;
        private IEnvironmentServices _environmentServices;
        private ITransactionManager _transactionManager;
        /// <summary>
        /// Receives writes while a transaction is open, and its items are appended to parent-id
        /// loads in development.
        /// </summary>
        private ITransactionPersister _transactionPersister;

        public CatalogDataStore(IEnvironmentServices environmentServices,
            ICatalogPersisterFactory catalogPersisterFactory, IValidatorServices descriptorService,
            ISerializerServices serializerService, IResolvePersistence resolvePersistence,
            ITransactionManager transactionManager, ITransactionPersister transactionPersister)
        {
            // Both persisters are fetched from the factory once here and reused for the life of
            // the singleton.
            _overridePersister = catalogPersisterFactory.GetInstance(CatalogPersisterType.Override);
            _catalogPersister = catalogPersisterFactory.GetInstance(CatalogPersisterType.Catalog);
            _validatorService = descriptorService;
            _serializerService = serializerService;
            _resolvePersistence = resolvePersistence;
            _transactionPersister = transactionPersister;
            _transactionManager = transactionManager;
            _environmentServices = environmentServices;
        }

        #region ICatalogStore

        /// <summary>
        /// Serializes with the serializer registered for obj.Type, validates the serialized
        /// content, then saves through the persister GetPersister picks. HasOverride is set on the
        /// caller's object whenever the environment check is false, including when an open
        /// transaction sends the write to the transaction persister.
        /// </summary>
        public void Save<T>(T obj) where T : IMetadataObject
        {
            if (obj == null) throw new ArgumentNullException("obj");

            var serializer = GetSerializer(obj.Type);
            var catalogObject = serializer.Serialize(obj);
            string message;
            // Invalid content throws InvalidContentDefinitionException with the validator's
            // message, and nothing is persisted.
            if(_validatorService.IsValid(catalogObject.Content, obj.Type,out message))
            {
                GetPersister().Save(catalogObject);
                if (!IsDevelopmentEnvironment())
                {
                    obj.HasOverride = true;
                }
            }
            else
            {
                throw new InvalidContentDefinitionException(message);
            }
        }

        /// <summary>
        /// An empty Guid is rejected before any persister is called.
        /// </summary>
        public void Delete<T>(Guid guid) where T :IMetadataObject
        {
            if (guid.Equals(Guid.Empty)) throw new ArgumentException("The guid is Empty", "guid");

            Activator.CreateInstance<T>();
            // Deletes only from the persister GetPersister returns; outside development with no
            // transaction that is the override store, so a base catalog row with the same Id is
            // left in place.
            GetPersister().Delete(guid);
        }

        /// <summary>
        /// Same serialize-validate-persist sequence as Save, but calls Update on the chosen
        /// persister.
        /// </summary>
        public void Update<T>(T obj) where T: IMetadataObject
        {
            if (obj == null) throw new ArgumentNullException("obj");

            var serializer = GetSerializer(obj.Type);
            var catalogObject = serializer.Serialize(obj);
            string message;
            if(_validatorService.IsValid(catalogObject.Content , obj.Type,out message))
            {
                GetPersister().Update(catalogObject);
                if (!IsDevelopmentEnvironment())
                {
                    obj.HasOverride = true;
                }
            }
            else
            {
                throw new InvalidContentDefinitionException(message);
            }
        }

        /// <summary>
        /// Shallow list load: outside development, override rows come first with HasOverride true,
        /// then base rows whose Id is not among them. Example: base [A, B], override [B'] gives [B'
        /// (true), A (false)]. Exists is a linear scan, so cost grows with base count times
        /// override count.
        /// </summary>
        public List<T> Load<T>(EMetadataItem catalogItem) where T : IMetadataObject
        {
            // The instance exists only to read its Type; Activator.CreateInstance<T> needs T to
            // have a public parameterless constructor.
            var objectType = Activator.CreateInstance<T>();
            // The base catalog is queried in every environment, since both branches need it.
            var catalogObjectsSource = _catalogPersister.ShallowLoad(objectType.Type, catalogItem);
            var returnList = new List<T>();

            if(IsDevelopmentEnvironment())
            {
                foreach (var catalogObject in catalogObjectsSource)
                {
                    var obj = FillMetadataObject2<T>(catalogObject, false);
                    returnList.Add(obj);
                }
            }
            else
            {
                var overrideObject = _overridePersister.ShallowLoad(objectType.Type, catalogItem);

                foreach (var catalogObject in overrideObject)
                {
                    var obj = FillMetadataObject2<T>(catalogObject, true);
                    returnList.Add(obj);
                }

                foreach (var catalogObject in catalogObjectsSource)
                {
                    if (!overrideObject.Exists(p => p.Id == catalogObject.Id))
                    {
                        var obj = FillMetadataObject2<T>(catalogObject, false);
                        returnList.Add(obj);
                    }
                }
            }

            return returnList;

        }

        /// <summary>
        /// Validates before deserializing, then sets HasOverride by asking the override store
        /// whether the Id exists, which costs one lookup per object.
        /// </summary>
        private T Deserialize<T>(CatalogObject catalogObject) where T : IMetadataObject
        {
            var serializer = GetSerializer(catalogObject.Type);
            string message;
            if (_validatorService.IsValid(catalogObject.Content, catalogObject.Type, out message))
            {
                var deserializedObject = serializer.Deserialize<T>(catalogObject);
                SetOverrideProperty(deserializedObject);
                return deserializedObject;
            }
            throw new InvalidContentDefinitionException(message);
        }

        /// <summary>
        /// Takes HasOverride from the caller, who already knows which store supplied the row, so no
        /// override lookup is made.
        /// </summary>
        private T Deserialize<T>(CatalogObject catalogObject, bool hasOverride) where T : IMetadataObject
        {
            var serializer = GetSerializer(catalogObject.Type);
            string message;
            if (_validatorService.IsValid(catalogObject.Content, catalogObject.Type, out message))
            {
                var deserializedObject = serializer.Deserialize<T>(catalogObject);
                deserializedObject.HasOverride = hasOverride;
                return deserializedObject;
            }
            throw new InvalidContentDefinitionException(message);
        }

        /// <summary>
        /// Full-content list load with the same ordering and Id dedup as the shallow Load; each
        /// item is validated and deserialized, so one invalid item makes the whole call throw.
        /// </summary>
        public List<T> LoadFull<T>(EMetadataItem catalogItem) where T : IMetadataObject
        {
            var objectType = Activator.CreateInstance<T>();
            var catalogObjects = _catalogPersister.LoadFull(objectType.Type, catalogItem);
            var objects = new List<T>();
            
            if (IsDevelopmentEnvironment())
            {
                foreach (var catalogObject in catalogObjects)
                {
                    var obj = Deserialize<T>(catalogObject);
                    objects.Add(obj);
                }
            }
            else
            {
                var overrideObjects = _overridePersister.Load(objectType.Type, catalogItem);

                foreach (var catalogObject in overrideObjects)
                {
                    var obj = Deserialize<T>(catalogObject);
                    objects.Add(obj);
                }

                foreach (var catalogObject in catalogObjects)
                {
                    if (!overrideObjects.Exists(p => p.Id == catalogObject.Id))
                    {
                        var obj = Deserialize<T>(catalogObject);
                        objects.Add(obj);
                    }
                }
            }

            return objects;
        }

        /// <summary>
        /// Returns every base item flagged false followed by every override item flagged true, with
        /// no environment check and no Id dedup. Example: base [A, B], override [B'] gives [A, B,
        /// B'].
        /// </summary>
        public List<T> LoadFullMerge<T>(EMetadataItem catalogItem) where T : IMetadataObject
        {
            var objectType = Activator.CreateInstance<T>();
            var catalogObjects = _catalogPersister.LoadFull(objectType.Type, catalogItem);
            var overrideObjects = _overridePersister.LoadFull(objectType.Type, catalogItem);
            var objects = new List<T>();

            catalogObjects.ForEach(x => objects.Add(Deserialize<T>(x, false)));
            overrideObjects.ForEach(x => objects.Add(Deserialize<T>(x, true)));

            return objects;
        }

        /// <summary>
        /// Loads a CatalogObject and deserizalize it in the typed object
        /// </summary>
        /// <typeparam name="T">The type of the object that is going to be returned</typeparam>
        /// <param name="guid">The Id of the object</param>
        /// <returns>Returns the object</returns>
        /// <exception cref="System.ArgumentException">Is thrown when the guid is EmptyGuid.</exception>
        /// <exception cref="Prirenor.MD.PersistenceServices.Exceptions.CatalogObjectNotFoundException">Is thrown when the Catlog is not found by the persister.</exception>
        public T Load<T>(Guid guid,EMetadataItem catalogItem) where T :IMetadataObject
        {
            // An empty Guid throws ArgumentException with "guid" as its message, not as its
            // parameter name.
            if (guid.Equals(Guid.Empty)) throw new ArgumentException("guid");
            // Tries the current persister, then the base catalog. In development with no
            // transaction both are the base catalog, so a miss queries it twice; inside a
            // transaction the override store is not consulted.
            var catalogObject = GetPersister().Load(guid, catalogItem) ?? _catalogPersister.Load(guid, catalogItem);
            if (catalogObject == null) throw new Prirenor.MD.PersistenceServices.Exceptions.CatalogObjectNotFoundException();

            var serializer = GetSerializer(catalogObject.Type);

            string message;
            if(_validatorService.IsValid(catalogObject.Content,catalogObject.Type,out message))
            {
                var deserializedObject = serializer.Deserialize<T>(catalogObject);
                // HasOverride reflects the override store even when the row came from the base
                // catalog or the transaction persister.
                SetOverrideProperty(deserializedObject);
                return deserializedObject;
            }
            throw new InvalidContentDefinitionException(message);
        }

        /// <summary>
        /// Loads all the CatalogObjects from the Catalog 2.0
        /// </summary>
        /// <typeparam name="T">The typo of the object</typeparam>
        /// <returns>Returns a list of all the CatalogObjects with all the information filled</returns>
        public List<T> LoadByParentId<T>(Guid? parentId) where T : IMetadataObject
        {
            // In development, base rows for the parent are loaded and, during a transaction,
            // staged rows are appended without Id dedup. Otherwise override rows are loaded, and
            // base rows are added only for Merge-style types, skipping Ids already present.
            var objecType = Activator.CreateInstance<T>();
            List<CatalogObject> catalogObjects;

            if (IsDevelopmentEnvironment())
            {
                catalogObjects = _catalogPersister.ShallowLoadByParentId(objecType.Type, parentId);
                // Add resources from the transaction
                if (IsInTransaction)
                    catalogObjects.AddRange(_transactionPersister.LoadByParentId(objecType.Type, parentId));
            }
            else
            {
                // For non-Merge types only override rows are returned, so a parent with no
                // overrides yields an empty list here.
                catalogObjects = _overridePersister.ShallowLoadByParentId(objecType.Type, parentId);

                if (objecType.OverrideStyle == OverrideStyle.Merge)
                {
                    var originalObjects = _catalogPersister.ShallowLoadByParentId(objecType.Type, parentId);
                    foreach (var origObject in originalObjects)
                        if (!catalogObjects.Exists(p => p.Id == origObject.Id))
                            catalogObjects.Add(origObject);
                }
            }

            var objects = new List<T>();

            foreach (var catalogObject in catalogObjects)
            {
                // Each item triggers one override lookup for HasOverride plus a serializer call
                // for custom properties.
                var obj = FillMetadataObejct<T>(catalogObject);
                objects.Add(obj);
            }

            return objects;
        }


        /// <summary>
        /// Loads all the CatalogObjects from the Catalog 2.0
        /// </summary>
        /// <typeparam name="T">The typo of the object</typeparam>
        /// <returns>Returns a list of all the CatalogObjects with all the information filled</returns>
        public List<T> LoadByParentIdFull<T>(Guid? parentId) where T : IMetadataObject
        {
            // Same selection rules as LoadByParentId, using the full-load persister calls instead
            // of shallow ones.
            var objecType = Activator.CreateInstance<T>();
            List<CatalogObject> catalogObjects;
            if (IsDevelopmentEnvironment())
            {
                catalogObjects = _catalogPersister.LoadByParentIdFull(objecType.Type, parentId);
                // Add resources from the transaction
                if (IsInTransaction)
                    catalogObjects.AddRange(_transactionPersister.LoadByParentIdFull(objecType.Type, parentId));
            }
            else
            {
                catalogObjects = _overridePersister.LoadByParentIdFull(objecType.Type, parentId);

                if (objecType.OverrideStyle == OverrideStyle.Merge)
                {
                    var originalObjects = _catalogPersister.LoadByParentIdFull(objecType.Type, parentId);
                    foreach (var origObject in originalObjects)
                        if (!catalogObjects.Exists(p => p.Id == origObject.Id))
                            catalogObjects.Add(origObject);
                }
            }

            var objects = new List<T>();

            foreach (var catalogObject in catalogObjects)
            {
                var obj = FillMetadataObejct<T>(catalogObject);
                objects.Add(obj);
            }

            return objects;
        }

        /// <summary>
        /// Convenience overload with no parent filter and withNullParent false.
        /// </summary>
        public List<T> Query<T>(string definitionName, Operator oper, object value) where T : IMetadataObject
            => Query<T>(definitionName, oper, value, null, false);

        /// <summary>
        /// Base results are always fetched; override results only outside development. Base results
        /// are used in development, when the override query returns nothing, or for Merge-style
        /// types. Example: non-Merge type, override [B'], base [A, B] gives [B']; with no override
        /// hits it gives [A, B]; for Merge it gives [B', A].
        /// </summary>
        public List<T> Query<T>(string definitionName, Operator oper, object value, Guid? parent, bool withNullParent)
            where T:IMetadataObject
        {
            var lista = new List<T>();
            // Instance used only to read Type and OverrideStyle.
            var objectType = (T)Activator.CreateInstance(typeof(T));
            var catalogObjectsFromOverride = new List<CatalogObject>();
            var catalogObjectsFromOriginal = new List<CatalogObject>();
            var catalogObjects = new List<CatalogObject>();
            catalogObjectsFromOriginal = _catalogPersister.Query(
                objectType.Type, 
                definitionName, 
                oper, 
                value, 
                parent, 
                withNullParent);

            if (!IsDevelopmentEnvironment())
            {
                catalogObjectsFromOverride.AddRange(_overridePersister.Query(
                    objectType.Type, 
                    definitionName, 
                    oper, 
                    value, 
                    parent, 
                    withNullParent));
                // Override results are added first, so the Id dedup below keeps the override copy
                // over the base one.
                catalogObjects.AddRange(catalogObjectsFromOverride);
            }

            if (IsDevelopmentEnvironment() || 
                catalogObjectsFromOverride.Count == 0 || 
                objectType.OverrideStyle == OverrideStyle.Merge)
                catalogObjects.AddRange(catalogObjectsFromOriginal);

            // Keeps the first object seen per Id; this also collapses duplicate Ids within a
            // single source.
            foreach (var catalogObject in catalogObjects)
                if (!lista.Exists(objAux => objAux.Id.Equals(catalogObject.Id)))
                    lista.Add(FillMetadataObejct<T>(catalogObject));

            return lista;
        }

        /// <summary>
        /// Reads only the base catalog, ignoring the override store and any open transaction;
        /// HasOverride is still set from the override store.
        /// </summary>
        public T ShallowLoad<T>(Guid guid) where T:IMetadataObject
        {
            if (guid.Equals(Guid.Empty)) throw new ArgumentException("guid");
            var catalogObject = _catalogPersister.ShallowLoad(guid);
            if (catalogObject == null) throw new Prirenor.MD.PersistenceServices.Exceptions.CatalogObjectNotFoundException();

            return FillMetadataObejct<T>(catalogObject);
        }

        public T LoadByName<T>(string name) where T: IMetadataObject
        {
            var objectType = Activator.CreateInstance<T>();
            // Same current-persister-then-base fallback as Load by Guid, matching on type and
            // name.
            var catalogObject = GetPersister().LoadByName(objectType.Type, name) ?? _catalogPersister.LoadByName(objectType.Type, name);

           

            if (catalogObject == null) throw new Prirenor.MD.PersistenceServices.Exceptions.CatalogObjectNotFoundException();
            var serializer = GetSerializer(catalogObject.Type);

            string message;
            if(_validatorService.IsValid(catalogObject.Content, catalogObject.Type,out message))
            {
                var deserializedObject = serializer.Deserialize<T>(catalogObject);
                SetOverrideProperty(deserializedObject);
                return deserializedObject;
            }
            throw new InvalidContentDefinitionException(message);
        }

        /// <summary>
        /// Same as LoadByName above with the match also restricted to parentId.
        /// </summary>
        public T LoadByName<T>(string name, Guid? parentId) where T : IMetadataObject
        {
            var objectType = Activator.CreateInstance<T>();
            var catalogObject = GetPersister().LoadByName(objectType.Type, name, parentId) ?? _catalogPersister.LoadByName(objectType.Type, name, parentId);

            if (catalogObject == null) throw new Prirenor.MD.PersistenceServices.Exceptions.CatalogObjectNotFoundException();
            var serializer = GetSerializer(catalogObject.Type);

            string message;
            if (_validatorService.IsValid(catalogObject.Content, catalogObject.Type, out message))
            {
                var deserializedObject = serializer.Deserialize<T>(catalogObject);
                SetOverrideProperty(deserializedObject);
                return deserializedObject;
            }
            throw new InvalidContentDefinitionException(message);
        }

        public bool ExistsById<T>(Guid id) where T: IMetadataObject
        {
            var objectType = Activator.CreateInstance<T>();
            // True if either the current persister or the base catalog has the Id for this type;
            // the second check runs only when the first is false.
            return GetPersister().ExistsById(objectType.Type, id) || _catalogPersister.ExistsById(objectType.Type, id);
        }

        /// <summary>
        /// Type-independent variant of the same two-step check.
        /// </summary>
        public bool ExistsById(Guid id)
        {
            return GetPersister().ExistsById(id) || _catalogPersister.ExistsById(id);
        }

        /// <summary>
        /// Name-based existence check with the same two-step fallback.
        /// </summary>
        public bool ExistsByName<T>(string name) where T: IMetadataObject
        {
            var objectType = Activator.CreateInstance<T>();
            return GetPersister().ExistsByName(objectType.Type, name) || _catalogPersister.ExistsByName(objectType.Type, name);
        }

        /// <summary>
        /// Same name check, also restricted to parentId.
        /// </summary>
        public bool ExistsByName<T>(string name, Guid? parentId) where T : IMetadataObject
        {
            var objectType = Activator.CreateInstance<T>();
            return GetPersister().ExistsByName(objectType.Type, name, parentId) || _catalogPersister.ExistsByName(objectType.Type, name, parentId);
        }

        /// <summary>
        /// Checks if any FIRST level reference to a Definition with the specified id exists
        /// </summary>
        /// <param name="id">The id of the Definition</param>
        /// <returns>true if the definition has any references to other catalog objects</returns>
        public bool ExistsTargetReferencesFirstLevel<T>(Guid id)
        {
            // Answered from the base catalog alone; override and transaction stores are not
            // checked.
            return _catalogPersister.ExistsTargetReferencesFirstLevel(id);
        }

        public List<Guid> LoadAll()
        {
            // Throws NotSupportedException on every call.
            throw new NotSupportedException();
        }

        #endregion

        #region ITransaction

        /// <summary>
        /// The manager starts the transaction first, then the transaction persister is reset before
        /// any writes are staged.
        /// </summary>
        public void BeginTransaction()
        {
            _transactionManager.BeginTransaction();
            _transactionPersister.Reset();
        }

        /// <summary>
        /// The transaction persister is reset only after the manager commits.
        /// </summary>
        public void Commit()
        {
            _transactionManager.Commit();
            _transactionPersister.Reset();
        }

        /// <summary>
        /// Only delegates to the manager; the transaction persister is next reset by
        /// BeginTransaction or Commit.
        /// </summary>
        public void Rollback()
        {
            _transactionManager.Rollback();
        }

        /// <summary>
        /// Drives GetPersister and whether staged items are appended in the parent-id loads.
        /// </summary>
        public bool IsInTransaction { get { return _transactionManager.IsInTransaction; } }

        #endregion

        /// <summary>
        /// True outside development and upgrade, which is when the override store is read and
        /// written.
        /// </summary>
        public bool IsActive
        {
            get { return !IsDevelopmentEnvironment(); }
        }

        #region Private methods

        /// <summary>
        /// Open transaction: transaction persister; otherwise override store when active, else base
        /// catalog. This choice governs every write and the first lookup in the single-object loads
        /// and existence checks.
        /// </summary>
        private ICatalogPersister GetPersister()
        {
            if (IsInTransaction)
                return _transactionPersister;
            return IsActive ? _overridePersister : _catalogPersister;
        }

        /// <summary>
        /// A missing serializer throws SerializerNotFoundException naming the object type, instead
        /// of failing later on a null reference.
        /// </summary>
        private ISerializer GetSerializer(Objects type)
        {
            var serializer = _serializerService.GetSerializer(type);
            if (serializer == null)
                throw new PersistenceServices.Exceptions.SerializerNotFoundException(string.Format("No serializer found for the object type = {0}", type));
            return serializer;
        }

        /// <summary>
        /// Builds a shallow object from the row's common fields and the caller's flag, then custom
        /// properties via the serializer; no content validation happens here.
        /// </summary>
        private T FillMetadataObject2<T>(CatalogObject catalogObject, bool hasOverride) where T : IMetadataObject
        {
            T obj = Activator.CreateInstance<T>();
            obj.Id = catalogObject.Id;
            obj.Name = catalogObject.Name;
            obj.ParentId = catalogObject.ParentId;

            obj.HasOverride = hasOverride;

            //Fill custom properties
            SetCustomProperties(catalogObject, obj);
            return obj;
        }

        /// <summary>
        /// Same shallow fill as FillMetadataObject2, but HasOverride comes from an override-store
        /// lookup.
        /// </summary>
        private T FillMetadataObejct<T>(CatalogObject catalogObject) where T : IMetadataObject
        {
            var obj = Activator.CreateInstance<T>();
            obj.Id = catalogObject.Id;
            obj.Name = catalogObject.Name;
            obj.ParentId = catalogObject.ParentId;

            SetOverrideProperty(obj);
       
            //Fill custom properties
            SetCustomProperties(catalogObject, obj);

            return obj;
        }

        private void SetOverrideProperty<T>(T obj) where T : IMetadataObject
        {
            // Queries the override store in every environment, including development, where
            // nothing is written to it.
            obj.HasOverride = _overridePersister.ExistsById(obj.Id);
        }

        /// <summary>
        /// Fills the obj of type T with the properties that are not shared for all the classes, only the custom properties
        /// </summary>
        /// <typeparam name="T">The type of the object that is going to be </typeparam>
        /// <param name="obj">The obj that its going to be used as source</param>
        /// <param name="be">The BusinessEntity that is going to be filled with the obj</param>
        private void SetCustomProperties<T>(CatalogObject obj, T be) where T : IMetadataObject
        {
            // Delegates to the serializer for the row's type, so a type with no registered
            // serializer throws here too.
            GetSerializer(obj.Type).SetCustomProperties(obj, be);
        }

        private bool IsDevelopmentEnvironment()
        {
            // Upgrading counts as development, so during an upgrade reads and writes use the base
            // catalog and override rows are not merged in.
            return _environmentServices.IsDevelopmentEnvironment() || _resolvePersistence.IsUpgrading;
        }
        #endregion

    }
}
