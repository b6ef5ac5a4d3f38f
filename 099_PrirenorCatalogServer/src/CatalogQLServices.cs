/*
 * Takes JSON text, deserializes it with Json.NET into a Select or ChangeSet, checks it minimally
 * and hands it to the data store. The store sits behind a thread-safe Lazy, so the system metadata
 * loader runs the first time a method reaches the store, not at construction.
 */
using Prirenor.Catalog.Entities;
using Prirenor.Catalog.Exceptions;
using Prirenor.Catalog.Interfaces;
using Prirenor.Catalog.Server.SystemMetadata;
using Prirenor.Injection.Attributes;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace Prirenor.Catalog.Server
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Transient)]
    internal class CatalogQLServices : ICatalogQLServices
    {
        private Lazy<IQLDataStore> _dataStore;

        public CatalogQLServices(IQLDataStore dataStore, ISystemMetadataLoader systemMetadataLoader)
        {
            // The Lazy factory runs at most once per instance; if the loader throws, Lazy caches
            // the exception and later accesses to Value rethrow it.
            _dataStore = new Lazy<IQLDataStore>(() => EnsureSystemMetadataIsLoaded(dataStore, systemMetadataLoader), true);
        }

        public string Query(string jsonQuery, bool loadIndexes = true)
        {
            Select select = JsonConvert.DeserializeObject<Select>(jsonQuery);

            // A query with null or zero items is refused before the store, and so the metadata
            // loader, is touched.
            if(select.Items == null || select.Items.Length == 0) {
                throw new ArgumentException("Invalid query.");
            }

            return _dataStore.Value.Query(select, loadIndexes);
        }        
        
        public List<object> QueryAsObject(string jsonQuery, bool loadIndexes = true)
        {
            throw new NotSupportedException();
        }

        public string QueryJsonContent(string jsonQuery)
        {
            Select select = JsonConvert.DeserializeObject<Select>(jsonQuery);

            if (select.Items == null || select.Items.Length == 0)
            {
                throw new ArgumentException("Invalid query.");
            }

            return _dataStore.Value.QueryJsonContent(select);
        }

        public bool ExecuteChangeSet(string jsonChangeSet)
        {
            // Rejects null, empty and whitespace-only text before deserializing.
            if (string.IsNullOrEmpty(jsonChangeSet) || string.IsNullOrWhiteSpace(jsonChangeSet))
            {
                throw new ArgumentException("Invalid json changeset. The changeset must be non empty or null value.");
            }

            ChangeSet changeSet= JsonConvert.DeserializeObject<ChangeSet>(jsonChangeSet);

            return _dataStore.Value.ExecuteChangeSet(changeSet);
            
        }

        #region Private Methods
        private static IQLDataStore EnsureSystemMetadataIsLoaded(IQLDataStore dataStore, ISystemMetadataLoader systemMetadataLoader)
        {
            // The flag lives on the loader, so a loader shared between instances executes only
            // once; it is set only after Execute returns, so a run that throws is attempted again
            // through the next instance.
            if (!systemMetadataLoader.Executed)
            {
                systemMetadataLoader.Execute();
                systemMetadataLoader.Executed = true;
            }

            return dataStore;
        }
        #endregion
    }
}
