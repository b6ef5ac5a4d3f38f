/*
 * Fronts the per-type metadata stores. Every catalog operation resolves the store for the object's
 * catalog type, traces at Info level when that level is on, and forwards the call to that store.
 * For calls that take only an id or a name, the type is read from a throwaway instance of T made
 * with Activator.CreateInstance, so T needs a public parameterless constructor. GetMetadataStore
 * is the one place where stores are looked up, and it turns a missing store into
 * MetadataStoreNotFoundException before any store work begins. Transaction calls all go to the
 * store registered for CatalogTransactionMetadataObject, which must also implement
 * ITransactionManager.
 */
using Prirenor.Catalog.BackwardCompatibility.Interfaces;
using Prirenor.Injection.Attributes;
using Prirenor.MD.Catalog;
using Prirenor.MD.CatalogServices.Exceptions;
using Prirenor.MD.Persistence;
using Prirenor.MD.Trace;
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace Prirenor.MD.CatalogServices
{
    /// <summary>
    /// The class is registered as the default implementation of its interfaces with a
    /// lifetime-scoped lifetime, so the injected store services and tracer are shared by all calls
    /// within a scope.
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.LifetimeScoped)]
    public class CatalogServicesManager : ICatalogServices, ITransactionManager
    {
        /// <summary>
        /// This is the source of the per-type stores. A store is looked up on every call and never
        /// cached, so each operation uses whatever store the service returns for the type at that
        /// moment.
        /// </summary>
        private IMetadataStoreServices _dataStoreServices;
        private ITracer _tracer;

        public CatalogServicesManager(IMetadataStoreServices dataStore, ITracer tracer)
        {
            _dataStoreServices = dataStore;
            _tracer = tracer;
        }

        #region ICatalogServices Members

        /// <summary>
        /// Save acts as an upsert. It asks the store whether an object with this Id already exists,
        /// updates it if so, and otherwise saves it as new. The existence check and the write are
        /// two separate store calls.
        /// </summary>
        public void Save<T>(T obj) where T : IMetadataObject
        {
            if (obj == null)
            {
                throw new ArgumentNullException("obj");
            }

            IMetadataStore store = GetMetadataStore(obj.Type);

            // The level check keeps String.Format from running when Info tracing is off; every
            // method below uses the same guard.
            if (this._tracer.IsLevelEnabled(TraceLevel.Info))
            {
                this._tracer.TraceInformation(String.Format("Saving {0}[{1}]", obj.Type, obj.Id));
            }

            if (store.ExistsById<T>(obj.Id))
            {
                store.Update(obj);
            }
            else
            {
                store.Save(obj);
            }
        }

        /// <summary>
        /// Deletes by id without needing the object. Guid.Empty is rejected before any store is
        /// looked up.
        /// </summary>
        public void Delete<T>(Guid guid) where T : IMetadataObject
        {
            if (guid.Equals(Guid.Empty))
            {
                throw new ArgumentException("The guid is Empty", "guid");
            }

            // This instance exists only to read T's catalog Type for the store lookup.
            // Activator.CreateInstance throws if T has no public parameterless constructor.
            T dummyObject = Activator.CreateInstance<T>();

            IMetadataStore store = GetMetadataStore(dummyObject.Type);

            if (this._tracer.IsLevelEnabled(TraceLevel.Info))
            {
                this._tracer.TraceInformation(String.Format("Deleting {0}[{1}]", dummyObject.Type, dummyObject.Id));
            }

            store.Delete<T>(guid);
        }

        /// <summary>
        /// This overload uses the object's own Type and Id, so it needs no dummy instance. A null
        /// object is rejected first.
        /// </summary>
        public void Delete<T>(T obj) where T : IMetadataObject
        {
            if (obj == null)
            {
                throw new ArgumentNullException("obj");
            }

            IMetadataStore store = GetMetadataStore(obj.Type);

            if (this._tracer.IsLevelEnabled(TraceLevel.Info))
            {
                this._tracer.TraceInformation(String.Format("Deleting {0}[{1}]", obj.Type, obj.Id));
            }

            store.Delete<T>(obj.Id);
        }

        /// <summary>
        /// Unlike Save, this calls the store's Update without checking existence first. What
        /// happens to an object that is not stored yet is up to the store.
        /// </summary>
        public void Update<T>(T obj) where T : IMetadataObject
        {
            if (obj == null)
            {
                throw new ArgumentNullException("obj");
            }

            IMetadataStore store = GetMetadataStore(obj.Type);

            if (this._tracer.IsLevelEnabled(TraceLevel.Info))
            {
                this._tracer.TraceInformation(String.Format("Updating {0}[{1}]", obj.Type, obj.Id));
            }

            store.Update(obj);
        }

        /// <summary>
        /// Load, LoadFull and LoadFullMerge differ only in which store method they forward to. The
        /// catalogItem argument passes through unchanged, and all three write the same trace
        /// message.
        /// </summary>
        public List<T> Load<T>(EMetadataItem catalogItem) where T : IMetadataObject
        {
            T dummyObject = Activator.CreateInstance<T>();
            IMetadataStore store = GetMetadataStore(dummyObject.Type);

            if (this._tracer.IsLevelEnabled(TraceLevel.Info))
            {
                this._tracer.TraceInformation(String.Format("Loading list {0}", dummyObject.Type));
            }

            return store.Load<T>(catalogItem);
        }

        public List<T> LoadFull<T>(EMetadataItem catalogItem) where T : IMetadataObject
        {
            T dummyObject = Activator.CreateInstance<T>();
            IMetadataStore store = GetMetadataStore(dummyObject.Type);

            if (this._tracer.IsLevelEnabled(TraceLevel.Info))
            {
                this._tracer.TraceInformation(String.Format("Loading list {0}", dummyObject.Type));
            }

            return store.LoadFull<T>(catalogItem);
        }

        public List<T> LoadFullMerge<T>(EMetadataItem catalogItem) where T : IMetadataObject
        {
            T dummyObject = Activator.CreateInstance<T>();
            IMetadataStore store = GetMetadataStore(dummyObject.Type);

            if (this._tracer.IsLevelEnabled(TraceLevel.Info))
            {
                this._tracer.TraceInformation(String.Format("Loading list {0}", dummyObject.Type));
            }

            return store.LoadFullMerge<T>(catalogItem);
        }

        /// <summary>
        /// Loads a single object by id. Guid.Empty is rejected before the store is resolved.
        /// </summary>
        public T Load<T>(Guid guid, EMetadataItem catalogItem) where T : IMetadataObject
        {
            if (guid.Equals(Guid.Empty))
            {
                throw new ArgumentException("guid");
            }

            T dummyObject = Activator.CreateInstance<T>();
            IMetadataStore store = GetMetadataStore(dummyObject.Type);

            if (this._tracer.IsLevelEnabled(TraceLevel.Info))
            {
                this._tracer.TraceInformation(String.Format("Loading {0}[{1}]", dummyObject.Type, dummyObject.Id));
            }

            return store.Load<T>(guid, catalogItem);
        }

        /// <summary>
        /// parentId may be null and is forwarded as it is. String.Format prints a null parentId as
        /// empty brackets in the trace.
        /// </summary>
        public List<T> LoadByParentId<T>(Guid? parentId) where T : IMetadataObject
        {
            T dummyObject = Activator.CreateInstance<T>();
            IMetadataStore store = GetMetadataStore(dummyObject.Type);

            if (this._tracer.IsLevelEnabled(TraceLevel.Info))
            {
                this._tracer.TraceInformation(String.Format("Loading list of {0} by parent [{1}]", dummyObject.Type, parentId));
            }

            return store.LoadByParentId<T>(parentId);
        }

        public List<T> LoadByParentIdFull<T>(Guid? parentId) where T : IMetadataObject
        {
            T dummyObject = Activator.CreateInstance<T>();
            IMetadataStore store = GetMetadataStore(dummyObject.Type);

            if (this._tracer.IsLevelEnabled(TraceLevel.Info))
            {
                this._tracer.TraceInformation(String.Format("Loading list of {0} by parent [{1}]", dummyObject.Type, parentId));
            }

            return store.LoadByParentIdFull<T>(parentId);
        }

        /// <summary>
        /// Only value.Value reaches the store, so value must not be null: it is dereferenced for
        /// the store call even when tracing is off.
        /// </summary>
        public List<T> Query<T>(string definitionName, Operator oper, Prirenor.Catalog.Tags.Interfaces.IValue value) where T : IMetadataObject
        {
            T dummyObject = Activator.CreateInstance<T>();
            IMetadataStore store = GetMetadataStore(dummyObject.Type);

            if (this._tracer.IsLevelEnabled(TraceLevel.Info))
            {
                this._tracer.TraceInformation(String.Format("Querying tag {0} with value [{1}]", definitionName, value.Value));
            }

            return store.Query<T>(definitionName, oper, value.Value);
        }

        /// <summary>
        /// Applies the same Guid.Empty guard as Load by id, then forwards to the store's
        /// ShallowLoad.
        /// </summary>
        public T ShallowLoad<T>(Guid guid) where T : IMetadataObject
        {
            if (guid.Equals(Guid.Empty))
            {
                throw new ArgumentException("guid");
            }

            T dummyObject = Activator.CreateInstance<T>();
            IMetadataStore store = GetMetadataStore(dummyObject.Type);

            if (this._tracer.IsLevelEnabled(TraceLevel.Info))
            {
                this._tracer.TraceInformation(String.Format("Loading {0}[{1}]", dummyObject.Type, dummyObject.Id));
            }

            return store.ShallowLoad<T>(guid);
        }

        /// <summary>
        /// The one-argument and two-argument LoadByName differ only in whether parentId is passed
        /// on to the store.
        /// </summary>
        public T LoadByName<T>(string name) where T : IMetadataObject
        {
            T dummyObject = Activator.CreateInstance<T>();
            IMetadataStore store = GetMetadataStore(dummyObject.Type);

            if (this._tracer.IsLevelEnabled(TraceLevel.Info))
            {
                this._tracer.TraceInformation(String.Format("Loading {0}[{1}]", dummyObject.Type, name));
            }

            return store.LoadByName<T>(name);
        }

        public T LoadByName<T>(string name, Guid? parentId) where T : IMetadataObject
        {
            T dummyObject = Activator.CreateInstance<T>();
            IMetadataStore store = GetMetadataStore(dummyObject.Type);

            if (this._tracer.IsLevelEnabled(TraceLevel.Info))
            {
                this._tracer.TraceInformation(String.Format("Loading {0}[{1}]", dummyObject.Type, name));
            }

            return store.LoadByName<T>(name, parentId);
        }

        /// <summary>
        /// Unlike the load and delete by id, the existence checks pass the id or name straight to
        /// the store, with no Guid.Empty or null check here.
        /// </summary>
        public bool ExistsById<T>(Guid id) where T : IMetadataObject
        {
            T dummyObject = Activator.CreateInstance<T>();
            IMetadataStore store = GetMetadataStore(dummyObject.Type);

            if (this._tracer.IsLevelEnabled(TraceLevel.Info))
            {
                this._tracer.TraceInformation(String.Format("ExistsById? {0}", id));
            }

            return store.ExistsById<T>(id);
        }
        public bool ExistsByName<T>(string name) where T : IMetadataObject
        {
            T dummyObject = Activator.CreateInstance<T>();
            IMetadataStore store = GetMetadataStore(dummyObject.Type);

            if (this._tracer.IsLevelEnabled(TraceLevel.Info))
            {
                this._tracer.TraceInformation(String.Format("ExistsByName? {0}", name));
            }

            return store.ExistsByName<T>(name);
        }

        public bool ExistsByName<T>(string name, Guid? parentId) where T : IMetadataObject
        {
            T dummyObject = Activator.CreateInstance<T>();
            IMetadataStore store = GetMetadataStore(dummyObject.Type);

            if (this._tracer.IsLevelEnabled(TraceLevel.Info))
            {
                this._tracer.TraceInformation(String.Format("ExistsByName? {0}", name));
            }

            return store.ExistsByName<T>(name, parentId);
        }

        public bool ExistsTargetReferencesFirstLevel<T>(Guid id) where T : IMetadataObject
        {
            T dummyObject = Activator.CreateInstance<T>();
            IMetadataStore store = GetMetadataStore(dummyObject.Type);

            if (this._tracer.IsLevelEnabled(TraceLevel.Info))
            {
                this._tracer.TraceInformation(String.Format("ExistsTargetReferencesFirstLevel? {0}", id));
            }

            return store.ExistsTargetReferencesFirstLevel<T>(id);
        }

        /// <summary>
        /// This overload also takes parent and withNullParent and forwards them unchanged, together
        /// with value.Value, which again requires value to be non-null.
        /// </summary>
        public List<T> Query<T>(string definitionName, Operator oper, Prirenor.Catalog.Tags.Interfaces.IValue value, Guid? parent, bool withNullParent) where T : IMetadataObject
        {
            T dummyObject = Activator.CreateInstance<T>();
            IMetadataStore store = GetMetadataStore(dummyObject.Type);

            if (this._tracer.IsLevelEnabled(TraceLevel.Info))
            {
                this._tracer.TraceInformation(String.Format("Querying tag {0} with value [{1}]", definitionName, value.Value));
            }

            return store.Query<T>(definitionName, oper, value.Value, parent, withNullParent);
        }
        #endregion

        /// <summary>
        /// This is the store lookup used by every catalog method. A null result is traced as a
        /// warning when that level is enabled, then turned into MetadataStoreNotFoundException
        /// naming the type, so callers never receive a null store.
        /// </summary>
        private IMetadataStore GetMetadataStore(Prirenor.Catalog.Objects type)
        {
            IMetadataStore store = this._dataStoreServices.GetDataStore(type);

            if (store == null)
            {
                if (this._tracer.IsLevelEnabled(TraceLevel.Warning))
                {
                    this._tracer.TraceWarning("Metadata store is null");
                }
                throw new MetadataStoreNotFoundException(String.Format("Metadata store not found for the object {0}", type));
            }

            return store;
        }

        #region ITransactionManager Members

        /// <summary>
        /// Each transaction member looks up the transaction store again and casts it to
        /// ITransactionManager. BeginTransaction, Commit, Rollback and IsInTransaction therefore
        /// act on the same transaction only while the store services keep returning the same
        /// instance for that type.
        /// </summary>
        public void BeginTransaction()
        {
            ((ITransactionManager)_dataStoreServices.GetDataStore(Prirenor.Catalog.Objects.CatalogTransactionMetadataObject)).BeginTransaction();
        }

        public void Commit()
        {
            ((ITransactionManager)_dataStoreServices.GetDataStore(Prirenor.Catalog.Objects.CatalogTransactionMetadataObject)).Commit();
        }

        public void Rollback()
        {
            ((ITransactionManager)_dataStoreServices.GetDataStore(Prirenor.Catalog.Objects.CatalogTransactionMetadataObject)).Rollback();
        }

        /// <summary>
        /// Reports the transaction store's own flag; this class keeps no transaction state of its
        /// own.
        /// </summary>
        public bool IsInTransaction
        {
            get
            {
                return ((ITransactionManager)_dataStoreServices.GetDataStore(Prirenor.Catalog.Objects.CatalogTransactionMetadataObject)).IsInTransaction;
            }
        }

        #endregion
    }
}
