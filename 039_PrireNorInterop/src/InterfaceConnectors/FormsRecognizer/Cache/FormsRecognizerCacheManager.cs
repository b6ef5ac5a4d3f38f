/*
 * Caches three kinds of Forms Recognizer metadata (instances, actions and configurations) by their
 * Guid, all in the shared cache region "FORMS_RECOGNIZER" under a key of a per-kind prefix plus
 * the lowercased id. Each getter reads the cache without locking first and only on a miss enters
 * one lock shared by all three getters. Inside the lock it checks the cache again, then calls the
 * cache manager's Get with a loader that fetches the fully loaded object from the metadata
 * manager.
 */
using System;
using Prirenor.Injection.Attributes;
using Prirenor.Metadata;
using Prirenor.Metadata.Cache;
using Prirenor.Metadata.Interop.FormsRecognizer;
using FormsRecognizerAction = Prirenor.Metadata.Interop.FormsRecognizer.FormsRecognizerAction;

namespace PrireNor.Interop.InterfaceConnectors.FormsRecognizer.Cache
{
    /// <summary>
    /// Singleton lifetime means one instance, and so one lock object, for every caller that
    /// resolves this interface.
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    internal class FormsRecognizerCacheManager : IFormsRecognizerCacheManager
    {
        private readonly ICacheManager _cacheManager;
        private readonly Prirenor.Metadata.Interfaces.IMetadataManager _metadataManager;
        /// <summary>
        /// A single lock guards misses for all three kinds, so a slow load of one kind holds up
        /// misses of the other two, while cache hits never wait on it.
        /// </summary>
        private object _catalogLockingObject = new object();

        public FormsRecognizerCacheManager(ICacheManager cacheManager, Prirenor.Metadata.Interfaces.IMetadataManager metadataManager)
        {
            _cacheManager = cacheManager;
            _metadataManager = metadataManager;
        }

        /// <summary>
        /// Double-checked lookup: for id 3F2504E0-4F89-11D3-9A0C-0305E82C3301 the key is
        /// "FORMS_RECOGNIZER_INSTANCE3f2504e0-4f89-11d3-9a0c-0305e82c3301". A hit returns at once
        /// without locking.
        /// </summary>
        public FormsRecognizerInstance GetFormsRecognizerInstance(Guid rpaInstanceId)
        {
            var result = _cacheManager.GetData<FormsRecognizerInstance>("FORMS_RECOGNIZER", "FORMS_RECOGNIZER_INSTANCE" + rpaInstanceId.ToString().ToLower());
            if (result == null)
            {
                lock (_catalogLockingObject)
                {
                    // Re-reading inside the lock lets a thread that waited behind another thread's
                    // load pick up that result instead of loading again.
                    result = _cacheManager.GetData<FormsRecognizerInstance>("FORMS_RECOGNIZER", "FORMS_RECOGNIZER_INSTANCE" + rpaInstanceId.ToString().ToLower());
                    if (result == null)
                    {
                        // The loader asks for LoadType.FullLoad, so the cached object carries its
                        // full graph, not a partial one.
                        result = _cacheManager.Get("FORMS_RECOGNIZER", "FORMS_RECOGNIZER_INSTANCE" + rpaInstanceId.ToString().ToLower(),
                        () => _metadataManager.GetById<FormsRecognizerInstance>(rpaInstanceId, LoadType.FullLoad));
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Same double-checked pattern as the instance getter, with the key prefix
        /// "FORMS_RECOGNIZER_ACTION".
        /// </summary>
        public FormsRecognizerAction GetFormsRecognizerAction(Guid idFormsRecognizerAction)
        {
            var result = _cacheManager.GetData<FormsRecognizerAction>("FORMS_RECOGNIZER", "FORMS_RECOGNIZER_ACTION" + idFormsRecognizerAction.ToString().ToLower());
            if (result == null)
            {
                lock (_catalogLockingObject)
                {
                    result = _cacheManager.GetData<FormsRecognizerAction>("FORMS_RECOGNIZER", "FORMS_RECOGNIZER_ACTION" + idFormsRecognizerAction.ToString().ToLower());
                    if (result == null)
                    {
                        result = _cacheManager.Get("FORMS_RECOGNIZER", "FORMS_RECOGNIZER_ACTION" + idFormsRecognizerAction.ToString().ToLower(),
                        () => _metadataManager.GetById<FormsRecognizerAction>(idFormsRecognizerAction, LoadType.FullLoad));
                    }
                }
            }
            return result;
        }


        /// <summary>
        /// Same double-checked pattern again, with the key prefix "FORMS_RECOGNIZER_CONFIGURATION";
        /// its id space shares the region with the other two kinds.
        /// </summary>
        public FormsRecognizerConfiguration GetFormsRecognizerConfiguration(Guid idFormsRecognizerConfiguration)
        {
            var result = _cacheManager.GetData<FormsRecognizerConfiguration>("FORMS_RECOGNIZER", "FORMS_RECOGNIZER_CONFIGURATION" + idFormsRecognizerConfiguration.ToString().ToLower());
            if (result == null)
            {
                lock (_catalogLockingObject)
                {
                    result = _cacheManager.GetData<FormsRecognizerConfiguration>("FORMS_RECOGNIZER", "FORMS_RECOGNIZER_CONFIGURATION" + idFormsRecognizerConfiguration.ToString().ToLower());
                    if (result == null)
                    {
                        result = _cacheManager.Get("FORMS_RECOGNIZER", "FORMS_RECOGNIZER_CONFIGURATION" + idFormsRecognizerConfiguration.ToString().ToLower(),
                        () => _metadataManager.GetById<FormsRecognizerConfiguration>(idFormsRecognizerConfiguration, LoadType.FullLoad));
                    }
                }
            }
            return result;
        }
    }
}
