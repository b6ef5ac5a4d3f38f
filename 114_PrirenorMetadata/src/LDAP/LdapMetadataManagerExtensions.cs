using System.Linq;
using Prirenor.Metadata.Cache;
using Prirenor.Metadata.Configuration.Environment;
using Prirenor.Metadata.Interfaces;

namespace Prirenor.Metadata.LDAP
{
    /// <summary>
    /// Reads the LDAP configuration through the cache, under "LDAPCONF"/"ALL" (the entry the
    /// scheduler removes after saving it).
    /// </summary>
    public static class LdapMetadataManagerExtensions
    {
        private const string CACHE_PREFIX = "LDAPCONF";
        private const string CACHE_KEY = "ALL";

        /// <summary>
        /// The options of the given environment; null when none is stored.
        /// </summary>
        public static LdapEnvironment GetConfiguration(this IMetadataManager metadataManager, EnvironmentType environmentType, ICacheManager cacheManager)
        {
            var configuration = cacheManager.Get(CACHE_PREFIX, CACHE_KEY, () => metadataManager.GetAll<LdapConfiguration>(LoadType.FullLoad).FirstOrDefault());
            return configuration?.Environments?.FirstOrDefault(environment => environment.Environment == environmentType);
        }

        /// <summary>
        /// True when the LDAP configuration is not in the cache.
        /// </summary>
        public static bool GetIsCacheNullLDAPCONF(this IMetadataManager metadataManager, EnvironmentType environmentType, ICacheManager cacheManager)
        {
            return cacheManager.GetData<LdapConfiguration>(CACHE_PREFIX, CACHE_KEY) == null;
        }
    }
}
