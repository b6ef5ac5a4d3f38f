/*
 * Serves metadata from the in-process initializer instead of a database. Each typed call creates a
 * throwaway T only to read its catalog Type. It then asks the injected IInternalInitializer for
 * the IMetadataSource registered under that Type and forwards the load or existence check to it.
 * The untyped ExistsById instead checks the initializer's list of registered object guids. The
 * instance is lifetime scoped, and its only state is the initializer reference.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Prirenor.Catalog;
using Prirenor.Catalog.BackwardCompatibility.Interfaces;
using Prirenor.Injection.Attributes;
using Prirenor.MD.Catalog;
using Prirenor.MD.Persistence;

namespace Prirenor.MD.Services.Persistence.Internal
{
    [DefaultLifetimeScope(LifetimeScopeType.LifetimeScoped)]
    public class InternalDataStore : IMetadataStore, ITransactionManager
    {
        /// <summary>
        /// Set once by the constructor; every source lookup and the guid list used by ExistsById
        /// come from it.
        /// </summary>
        IInternalInitializer _init;

        public InternalDataStore(IInternalInitializer init)
        {
            _init = init;
        }

        #region IMetadataStore
        /// <summary>
        /// Copies the source's objects into a new list, casting each to T; the source is picked
        /// from T's Type, and an object of another type makes the cast throw InvalidCastException.
        /// </summary>
        public List<T> Load<T>(EMetadataItem catalogItem) where T : IMetadataObject
        {
            IMetadataSource dataSource = GetDataInitializer<T>();
            List<T> metadataList = new List<T>();

            foreach (IMetadataObject metadataObject in dataSource.Load())
            {
                metadataList.Add((T)metadataObject);
            }
            return metadataList;
        }

        public T Load<T>(Guid guid, EMetadataItem catalogItem) where T : IMetadataObject
        {
            // Guid.Empty is refused up front with ArgumentException, before any instance of T is
            // created or any source is looked up.
            if (guid.Equals(Guid.Empty))
            {
                throw new ArgumentException("guid");
            }

            IMetadataSource dataSource = GetDataInitializer<T>();
            // The cast throws InvalidCastException if the source hands back an object that is not
            // a T.
            return (T)dataSource.Load(guid);

        }

        public List<T> LoadByParentId<T>(Guid? parentId) where T : IMetadataObject
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// This store keeps no partial rows, so a full load is the plain load.
        /// </summary>
        public List<T> LoadFull<T>(EMetadataItem catalogItem) where T : IMetadataObject
        {
            return Load<T>(catalogItem);
        }

        /// <summary>
        /// Returns exactly what Load returns for the same T, so full-merge and plain loads give the
        /// same list here.
        /// </summary>
        public List<T> LoadFullMerge<T>(EMetadataItem catalogItem) where T : IMetadataObject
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

        public List<T> Query<T>(string definitionName, Operator oper, object value) where T : IMetadataObject
        {
            throw new NotImplementedException();
        }

        public List<T> Query<T>(string definitionName, Operator oper, object value, Guid? parent, bool withNullParent) where T : IMetadataObject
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

        public bool ExistsById<T>(Guid Id) where T : IMetadataObject
        {
            IMetadataSource dataSource = GetDataInitializer<T>();
            return dataSource.ExistsById(Id);
        }

        /// <summary>
        /// Checks the id against the initializer's registered guids across all kinds, so a match of
        /// any type answers true; List.Contains makes this a linear scan.
        /// </summary>
        public bool ExistsById(Guid id)
        {
            List<Guid> instalid = LoadAll();
            if (instalid.Contains(id))
            {
                return true;
            }
            return false;
        }

        public bool ExistsByName<T>(string name) where T : IMetadataObject
        {
            IMetadataSource dataSource = GetDataInitializer<T>();
            return dataSource.ExistsByName(name);
        }

        public bool ExistsByName<T>(string name, Guid? parentId) where T : IMetadataObject
        {
            IMetadataSource dataSource = GetDataInitializer<T>();
            return dataSource.ExistsByName(name, parentId);
        }

        public bool ExistsTargetReferencesFirstLevel<T>(Guid id)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Hands back the initializer's guid list directly, with no copy made here.
        /// </summary>
        public List<Guid> LoadAll()
        {
            return _init.GetAllRegisteredObjectGuids();
        }
        #endregion

        #region Private methods
        /// <summary>
        /// Builds a T through its public parameterless constructor only to read its Type, which
        /// keys the initializer's source map; a T without such a constructor makes Activator throw
        /// MissingMethodException.
        /// </summary>
        private IMetadataSource GetDataInitializer<T>() where T : IMetadataObject
        {
            T metaObject = System.Activator.CreateInstance<T>();
            return _init.GetDataInitializer(metaObject.Type);
        }

        #region ITransactionManager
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
        /// Reports false unconditionally, so callers that check for an open transaction never see
        /// one on this store.
        /// </summary>
        public bool IsInTransaction
        {
            get
            {
                return false;
            }
        }
        #endregion
        #endregion
    }
}
