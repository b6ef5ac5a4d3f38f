/*
 * Hands out one process-wide page cache manager, chosen by the MC_PageCacheStorageType setting.
 * GetInstances lazily builds a single manager for each storage type. GetCurrentManager reads the
 * storage type through GetStorageType, looks up the matching manager and keeps it. After that
 * first call the setting is no longer read, so later changes to it have no effect.
 */
#region Imports

using System;
using System.Collections.Generic;
using PrireNor.Cache;

using Prirenor.Settings;

#endregion

namespace PrireNor.Render.JQuery
{
    public class PageCacheFactory
    {
        /// <summary>
        /// LockObject guards the creation of _instances, and LockObject2 guards the choice of
        /// _currentManager.
        /// </summary>
        private static readonly object LockObject = new object();
        private static readonly object LockObject2 = new object();

        /// <summary>
        /// No member has the value 1, so a setting of "1" parses to a value that has no manager,
        /// and GetCurrentManager falls back to SessionStorage for it.
        /// </summary>
        public enum EPageCacheStorageType
        {
            SessionStorage = 0,
            GlobalCacheStorage = 2,
            DataCacheAsAlternateStorage = 3
        }

        private static Dictionary<EPageCacheStorageType, IPageCacheManager> _instances = null;
        private static IPageCacheManager _currentManager = null;


        public static IPageCacheManager GetCurrentManager()
        {

            if (_currentManager == null)
            {
                lock (LockObject2)
                {
                    // Checked again inside the lock so that threads that waited on it keep the
                    // manager chosen by the first thread instead of choosing again.
                    if (_currentManager == null)
                    { 
                        IPageCacheManager tmp = null;
                        if(!GetInstances().TryGetValue(GetStorageType(), out tmp))
                        {
                            // A parsed storage type with no registered manager falls back to the
                            // session-based manager.
                            tmp = GetInstances()[EPageCacheStorageType.SessionStorage];
                        }
                        _currentManager = tmp;
                    }
                }
            }

            return _currentManager;
        }

        internal static IPageCacheManager GetManager(EPageCacheStorageType type)
        {
            // Indexing throws KeyNotFoundException for a type that is not in the dictionary, such
            // as a value cast from 1.
            return GetInstances()[type];
        }

        static Dictionary<EPageCacheStorageType, IPageCacheManager> GetInstances()
        {
            if (_instances == null)
            {
                lock (LockObject)
                {
                    if (_instances == null)
                    { 
                        _instances = new Dictionary<EPageCacheStorageType, IPageCacheManager>()
                                       {
                                           {EPageCacheStorageType.SessionStorage, new PageCacheManager()},
                                           {EPageCacheStorageType.GlobalCacheStorage, new PageCacheManagerGlobalCache()},
                                           {EPageCacheStorageType.DataCacheAsAlternateStorage, new PageCacheManagerWithDataCache()}

                                       };
                    }
                }
            }
            return _instances;
        }

        public static EPageCacheStorageType GetStorageType()
        {
            string strStorageType = CSettingsFactory.Settings["MC_PageCacheStorageType"];
            EPageCacheStorageType tmp = EPageCacheStorageType.SessionStorage;

            if (!string.IsNullOrWhiteSpace(strStorageType))
            {
             
                // On a failed parse the out value is set to default, which is SessionStorage (0).
                // This overload is case-sensitive, so "globalcachestorage" yields SessionStorage
                // while "GlobalCacheStorage" or "2" yields GlobalCacheStorage.
                Enum.TryParse(strStorageType, out tmp);
                      
            }

            return tmp;
        }
    }
}
