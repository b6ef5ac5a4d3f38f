/*
 * Reads metadata objects for a relational store by turning each requested type T into a source
 * object and delegating to it. GetDataInitializer builds a throwaway T, reads its Type and asks
 * the injected IRelationalInitializer for the matching IMetadataSource. Load, Query and the Exists
 * methods all go through it, and the list-returning ones cast each returned item to T. The full
 * and merge loads reuse the plain loads, and IsInTransaction reports false because the transaction
 * members keep no state.
 */
using System;
using Prirenor.Catalog.BackwardCompatibility.Interfaces;
using Prirenor.Injection.Attributes;
using Prirenor.MD.Catalog;
using Prirenor.MD.Persistence;
using System.Collections.Generic;
using Prirenor.MD.Services.Persistence.Relational.Server;

namespace Prirenor.MD.Services.Persistence.Relational
{
    [DefaultLifetimeScope(Prirenor.Injection.Attributes.LifetimeScopeType.Singleton)]
    public class RelationalDataStore : Prirenor.MD.Persistence.IMetadataStore, ITransactionManager
    {
        /// <summary>
        /// Maps an object type to its IMetadataSource; set once in the constructor and read by
        /// every GetDataInitializer call.
        /// </summary>
        IRelationalInitializer _init;

        public RelationalDataStore(IRelationalInitializer init)
        {
            _init = init;
        }

        #region IMetadata Store
        /// <summary>
        /// The catalogItem argument isn't read; the source is picked from T alone. A source item
        /// that isn't a T makes the cast throw InvalidCastException, so no partial list is
        /// returned.
        /// </summary>
        public List<T> Load<T>(Prirenor.MD.Catalog.EMetadataItem catalogItem)  where T : IMetadataObject
        {
            IMetadataSource mSource = GetDataInitializer<T>();
            List<T> results = new List<T>();
            foreach (IMetadataObject mObject in mSource.Load())
            {
                results.Add((T)mObject);
            }
            return results;
        }

        /// <summary>
        /// An empty Guid is rejected with ArgumentException before any source is created; other ids
        /// go straight to the source, and its result is cast to T.
        /// </summary>
        public T Load<T>(Guid guid, EMetadataItem catalogItem) where T : IMetadataObject
        {
            if (guid.Equals(Guid.Empty))
            {
                throw new ArgumentException("guid");
            }
            IMetadataSource mSource = GetDataInitializer<T>();
            return (T)mSource.Load(guid);
        }

        public System.Collections.Generic.List<T> LoadByParentId<T>(Guid? parentId)
            where T : IMetadataObject
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// This store keeps no partial rows, so a full load is the plain load.
        /// </summary>
        public List<T> LoadFull<T>(Prirenor.MD.Catalog.EMetadataItem catalogItem) where T : IMetadataObject
        {
            return Load<T>(catalogItem);
        }

        /// <summary>
        /// Like LoadFull, this returns the plain Load result for the same catalogItem unchanged.
        /// </summary>
        public List<T> LoadFullMerge<T>(Prirenor.MD.Catalog.EMetadataItem catalogItem) where T : IMetadataObject
        {
            return Load<T>(catalogItem);
        }

        public List<T> LoadByParentIdFull<T>(Guid? parentId) where T : IMetadataObject
        {
            return LoadByParentId<T>(parentId);
        }

        public T ShallowLoad<T>(Guid guid) where T : IMetadataObject
        {
            throw new NotImplementedException();
        }

        public void Save<T>(T obj) where T : IMetadataObject
        {
            throw new NotImplementedException();
        }

        public void Delete<T>(Guid guid) where T : IMetadataObject
        {
            throw new NotImplementedException();
        }

        public void Update<T>(T obj) where T : IMetadataObject
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Passes the field name, operator and value through to the source unchanged and casts each
        /// hit to T, in the same way as Load.
        /// </summary>
        public System.Collections.Generic.List<T> Query<T>(string definitionName, Operator oper, object value)
            where T : IMetadataObject
        {
            IMetadataSource mSource = GetDataInitializer<T>();
            List<T> results = new List<T>();
            foreach (IMetadataObject mObject in mSource.Query(definitionName, oper, value))
            {
                results.Add((T)mObject);
            }
            return results;
        }

        public System.Collections.Generic.List<T> Query<T>(string definitionName, Operator oper, object value, Guid? parent, bool withNullParent) where T : IMetadataObject
        {
            throw new NotImplementedException();
        }

        public T LoadByName<T>(string name) where T : IMetadataObject
        {
            throw new NotImplementedException();
        }

        public T LoadByName<T>(string name, Guid? parentId) where T : IMetadataObject
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Answers from the source chosen by T; a new T is constructed on every call only to learn
        /// its Type.
        /// </summary>
        public bool ExistsById<T>(System.Guid Id) where T : IMetadataObject
        {
            IMetadataSource mSource = GetDataInitializer<T>();
            return mSource.ExistsById(Id);
        }

        public bool ExistsById(System.Guid id)
        {
            throw new NotImplementedException();
        }

        public bool ExistsByName<T>(string name)
            where T : IMetadataObject
        {
            IMetadataSource mSource = GetDataInitializer<T>();
            return mSource.ExistsByName(name);
        }

        /// <summary>
        /// The parentId, which may be null, is handed to the source's two-argument ExistsByName
        /// rather than being checked here.
        /// </summary>
        public bool ExistsByName<T>(string name, Guid? parentId)
            where T : IMetadataObject
        {
            IMetadataSource mSource = GetDataInitializer<T>();
            return mSource.ExistsByName(name, parentId);
        }

        public bool ExistsTargetReferencesFirstLevel<T>(Guid id)
        {
            throw new NotImplementedException();
        }
        #endregion

        public List<Guid> LoadAll()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Activator.CreateInstance&lt;T&gt; needs T to have a public parameterless constructor and
        /// otherwise throws MissingMethodException. The instance exists only so its Type can be
        /// read to select the source, and each caller in this class pays for one such allocation
        /// per call.
        /// </summary>
        private IMetadataSource GetDataInitializer<T>() where T : IMetadataObject
        {
            T obj = (T)Activator.CreateInstance<T>();
            return _init.GetDataInitializer(obj.Type);
        }

        #region ITransactionManager Members

        public void BeginTransaction()
        {
            throw new NotImplementedException();
        }

        public void Commit()
        {
            throw new NotImplementedException();
        }

        public void Rollback()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Always false here, so callers that check it never see an open transaction.
        /// </summary>
        public bool IsInTransaction
        {
            get { return false; }
        }

        #endregion
    }
}
