using System;
using System.Collections.Generic;
using Prirenor.Cloud.Catalog.Client.Interfaces;
using Prirenor.Cloud.Catalog.Common.ObjectDefinition;

namespace Prirenor.Cloud.Catalog.Client.Persistence
{
    /// <summary>
    /// Implementation
    /// </summary>
    public class CatalogLocalStoreManager : ICatalogLocalStoreManager
    {
        /// <summary>
        /// Object definition of this catalog
        /// </summary>
        private readonly ObjectDefinitionManager _objectDefinitionManager;

        /// <summary>
        /// The parameterless constructor leaves _objectDefinitionManager null, so stores it creates
        /// get no definitions.
        /// </summary>
        private readonly CatalogClientConfiguration _configuration;

        /// <summary>
        /// If no database per root is used then this attribute saves the only instance of the <see cref="ICatalogStore"/>
        /// </summary>
        private ICatalogStore _singleInstance;

        /// <summary>
        /// If a database per root is used then this attribute saves the instances of the <see cref="ICatalogStore"/> by root
        /// </summary>
        private Dictionary<Guid, ICatalogStore> _instancesPerRoot;

        internal CatalogLocalStoreManager()
        {
            _configuration = new CatalogClientConfiguration();
        }

        /// <summary>
        /// Constructor for the catalog store manager
        /// </summary>
        public CatalogLocalStoreManager(ObjectDefinitionManager objectDefinitionManager, CatalogClientConfiguration configuration)
        {
            _objectDefinitionManager = objectDefinitionManager;
            _configuration = configuration;
        }

        /// <summary>
        /// Depending on the configuration uses one singleton or multiple singletons.
        /// </summary>
        /// <param name="root"> The root</param>
        public ICatalogStore GetInstance(Guid root)
        {
            return GetLocalStoreInstance(root);
        }

        
        /// <summary>
        /// For each instance created releases resources, this cannot be reversed
        /// </summary>
        public void DisposeInstances()
        {
            // Only the collection chosen by the current UseDatabasePerRoot is released; instances
            // set while the flag differed stay open.
            if (_configuration.UseDatabasePerRoot)
            {
                if (_instancesPerRoot == null) return;
                foreach (var instanceperroot in _instancesPerRoot.Values)
                {
                    instanceperroot.Dispose();
                }
                // Clearing lets later GetInstance calls open fresh stores for the same roots.
                _instancesPerRoot.Clear();
            }
            else
            {
                _singleInstance?.Dispose();
                _singleInstance = null;
            }
        }
        

        /// <summary>
        /// Not synchronised; concurrent first calls can create two stores for one root or for the
        /// shared instance.
        /// </summary>
        private ICatalogStore GetLocalStoreInstance(Guid root)
        {
            var isNew = false;
            var newInstancePerRoot = false;
            ICatalogStore instance;
            if (_configuration.UseDatabasePerRoot)
            {
                if (_instancesPerRoot == null)
                {
                    _instancesPerRoot = new Dictionary<Guid, ICatalogStore>();
                }
                if (!_instancesPerRoot.ContainsKey(root))
                {
                    instance = new CatalogLocalStore(_objectDefinitionManager, _configuration, root, out isNew);
                    _instancesPerRoot.Add(root, instance);
                    newInstancePerRoot = true;
                }
                else
                {
                    instance = _instancesPerRoot[root];
                }
            }
            else
            {
                // In shared mode the first root seen builds the store; later roots reuse it
                // regardless of their value.
                instance = _singleInstance ?? (_singleInstance = new CatalogLocalStore(_objectDefinitionManager, _configuration, root, out isNew));
            }
            // Raised only when the store reports a newly created database, in either mode.
            if (isNew)
            {
                _configuration.DatabaseCreatedHandler?.Invoke();
            }
            // Raised once per root, when its instance is first added to the dictionary, whether or
            // not its database was new.
            if (newInstancePerRoot)
            {
                _configuration.InstancePerRootCreatedHandler?.Invoke(root, false);
            }
            return instance;
        }

        /// <inheritdoc />
        public void SetInstance(ICatalogStore store)
        {
            _singleInstance = store;
        }
    }
}
