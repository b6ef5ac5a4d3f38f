using System;
using Prirenor.Catalog.Interfaces;
using PrireNor.Cache;
using Prirenor.Injection;
using Prirenor.Metadata;
using Prirenor.Metadata.Interfaces;
using LanguageExt;
using System.Data;

namespace Prirenor.Catalog.XPath.Extensions
{
    /// <summary>
    /// This class provides useful extensions to (sadly) reocurring actions 
    /// when working with the MetadataManager
    /// </summary>
    public static class MetadataManagerExtensions
    {
        /// <summary>
        /// Fixed key under which the shared change set is stored in the operation cache.
        /// </summary>
        const string ChangeSetInstancePrefix = "IChangeSetInstance";

        /// <summary>
        /// Saves an object using its own ChangeSet instance and commits it.
        /// </summary>
        /// <typeparam name="T"> Type of the object to save</typeparam>
        /// <param name="metadataManager">Reference to MetadataManager from CatalogContext</param>
        /// <param name="objectToCreate">Object to insert or update in CatalogStore</param>
        public static void ExecuteWithOwnChangeSet<T>(this IMetadataManager metadataManager, T objectToCreate)
        {
            var changeSet = metadataManager.CreateChangeSet();

            metadataManager.Save(objectToCreate, changeSet);
			
            // actually commit the occurring modifications
            metadataManager.Commit(changeSet);
        }

        /// <summary>
        /// It use the method Commit to persist the changes to the MetadataStore.
        /// It came back and forth about using a CacheStore with a ChangeSet in a limited context
        /// (i.e. for one operation) or with autocommit configured and a MemoryCache mechanism.
        /// Here is used the MemoryCache to register a MetadataManager for one execution context (singleton)
        /// and use a ChangeSet for only the execution of MetadataObject that need a unique ID 
        /// </summary>
        /// <param name="metadataManager">Reference to MetadataManager</param>
        /// <param name="action">Action statement which needs some MetadataObject to be created first</param>
        /// <param name="success">Successful action to be performed after save of metadata classes</param>
        /// <param name="fail">Failure action to be performed after Exception is thrown by commit method</param>
        public static void ExecuteChangeSet(this IMetadataManager metadataManager, Action action, Action success = null, Action fail = null)
        {
            try
            {
                CCacheManager.RegisterOperationCache();

                // Success runs only after the commit succeeds. On failure the fail callback runs
                // and the exception is rethrown to the caller.
                _changesetFunc(metadataManager, action).BiMap(
                        u => { success?.Invoke(); return u; },
                        e => { fail?.Invoke(); throw e; }
                    )
                    .IfFailThrow();
            }
            finally
            {
                CCacheManager.UnregisterOperationCache();
            }
        }

        static readonly Func<IMetadataManager, Action, Try<Unit>> _changesetFunc =
            (metaDataManager, action) =>
                new Try<Unit>(() =>
                {
                    var changeSet = CreateChangeSetAndSaveOperationCache(metaDataManager);

                    // The action runs between creating and committing, so any call it makes to
                    // SaveWithOperationalChangeSet or DeleteWithOperationalChangeSet uses this
                    // change set.
                    action.Invoke();

                    metaDataManager.Commit(changeSet);
                    
                    return Prelude.unit;
                });

        static IChangeSet CreateChangeSetAndSaveOperationCache(IMetadataManager metadataManager)
        {
            var result = metadataManager.CreateChangeSet();

            CCacheManager.OperationCache.Add(ChangeSetInstancePrefix, ChangeSetInstancePrefix, result);

            return result;
        }
        
        /// <summary>
        /// Only valid inside ExecuteChangeSet; otherwise the operation cache holds no change set
        /// and null is passed on.
        /// </summary>
        static IChangeSet GetChangeSetInstance(IMetadataManager metadataManager) =>
            ((CCacheManagerBase)CCacheManager.OperationCache)
                .GetData(ChangeSetInstancePrefix, ChangeSetInstancePrefix) as IChangeSet;

        public static void DeleteWithOperationalChangeSet(this IMetadataManager metadataManager, Guid id) =>
            metadataManager.Delete(id, GetChangeSetInstance(metadataManager));

        public static void SaveWithOperationalChangeSet<TMetadataObject>(this IMetadataManager metadataManager, TMetadataObject obj) =>
            metadataManager.Save(obj, GetChangeSetInstance(metadataManager));
    }
}
