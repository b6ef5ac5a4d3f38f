/*
 * Answers environment questions from the Edition setting and from rows of an info table read
 * through a data provider. The development and production flags are each worked out once, on first
 * use, and kept for the life of the singleton. The full key/value info table is kept in the shared
 * default memory cache, while the build number is queried again on every call.
 */
namespace Prirenor.MD.PersistenceServices.Util
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;
    using System.Runtime.Caching;
    using Prirenor.DA;
    using Prirenor.Injection.Attributes;
    using Prirenor.MD.Persistence;
    using Prirenor.Settings;

    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    public class EnvironmentServices : IEnvironmentServices
    {
        private IDataProviderFactory _dataProviderFactory;
        private Lazy<Boolean> _isDevelopmentEnvironment;
        private Lazy<Boolean> _isProductionEnvironment;
        private ObjectCache _cache;

        private const string KEY = "PrirenorInfo";

        public EnvironmentServices(IDataProviderFactory dataProviderFactory)
        {
            _dataProviderFactory = dataProviderFactory;
            // Thread-safe Lazy runs each check at most once even under concurrent first reads; if
            // the check throws, that exception is kept and rethrown on later reads.
            _isDevelopmentEnvironment = new Lazy<bool>(IsDevelopmentEnvironment, true);
            _isProductionEnvironment = new Lazy<bool>(IsProductionEnvironment, true);
            _cache = MemoryCache.Default;
            // MemoryCache.Default is process-wide, so this removes every entry in it, including
            // ones other code stored, and the next info lookup reloads from the database.
            CleanCache();
        }

        private Boolean IsDevelopmentEnvironment()
        {
            // A Cloud edition counts as development without any query; CompareTo is
            // case-sensitive, so "cloud" falls through to the database check.
            if (CSettingsFactory.Settings["Edition"] != null && CSettingsFactory.Settings["Edition"].CompareTo("Cloud") == 0)
            {
                return true;
            }

            using (var dataProvider = _dataProviderFactory.GetDataProvider())
            {
                // The comparison ignores case, so a stored "development" or "DEVELOPMENT" yields
                // true; a null scalar would make ToString throw.
                return string.Compare(dataProvider.RunQueryScalar("select BaValue from PrirenorInfo where BaInfo = 'Environment'").ToString(), "Development", true) == 0;
            }
        }

        private Boolean IsProductionEnvironment()
        {
            // Mirror of the development check: a Cloud edition is never production.
            if (CSettingsFactory.Settings["Edition"] != null && CSettingsFactory.Settings["Edition"].CompareTo("Cloud") == 0)
            {
                return false;
            }

            using (var dataProvider = _dataProviderFactory.GetDataProvider())
            {
                return string.Compare(dataProvider.RunQueryScalar("select BaValue from PrirenorInfo where BaInfo = 'Environment'").ToString(), "Production", true) == 0;
            }
        }

        private Dictionary<string, string> GetPrirenorInfo()
        {
            var dp = _dataProviderFactory.GetDataProvider();
            Dictionary<string, string> info = new Dictionary<string, string>();
            using (dp)
            {
                DataSet Lds = dp.RunQuery("SELECT BAInfo, BAValue FROM BIZAGIINFO", "BIZAGIINFO");

                foreach (DataRow oRow in Lds.Tables["BIZAGIINFO"].Rows)
                {
                    // Add throws on a repeated name, so one duplicate row fails the whole load;
                    // database nulls become empty strings through ToString.
                    info.Add(oRow["BAInfo"].ToString(), oRow["BAValue"].ToString());
                }
            }

            return info;
        }

        public void CleanCache()
        {
            // Keys are copied into a list first so removals do not happen while the cache is being
            // enumerated.
            var keys = _cache.Select(cacheItem => cacheItem.Key).ToList();
            foreach (var cacheItem in keys)
            {
                _cache.Remove(cacheItem);
            }
        }

        /// <summary>
        /// Explicit implementations, reachable only through the interface; they return the Lazy
        /// results instead of re-running the private checks of the same name.
        /// </summary>
        bool IEnvironmentServices.IsDevelopmentEnvironment()
        {
            return _isDevelopmentEnvironment.Value;
        }

        bool IEnvironmentServices.IsProductionEnvironment()
        {
            return _isProductionEnvironment.Value;
        }

        public string GetPrirenorInfoValue(string key)
        {
            string result = "";
            // On a miss the whole table is loaded and added with no policy, so it stays until
            // removed, for example by CleanCache. An unknown key yields an empty string, not an
            // exception.
            Dictionary<string, string> info = (Dictionary<string, string>)_cache.Get(KEY);
            if (info == null)
            {
                info = GetPrirenorInfo();
                _cache.Add(KEY, info, null);
            }

            if (info.ContainsKey(key))
            {
                result = info[key];
            }

            return result;
        }

        public int GetDbBuildValue()
        {
            using(var dataProvider = _dataProviderFactory.GetDataProvider())
            {
                // Not cached: each call queries again, and a non-numeric value makes
                // Convert.ToInt32 throw a FormatException.
                return Convert.ToInt32(dataProvider.RunQueryScalar("select BaValue from PrirenorInfo where BaInfo = 'Build'").ToString());
            }
        }
    }
}
