using System;
using System.Linq;
using Prirenor.Catalog;
using Prirenor.Catalog.Interfaces;
using Prirenor.Metadata.Interfaces;

namespace Prirenor.Metadata.Cache
{
    /// <summary>
    /// The configuration values the multilanguage managers read, through the cache.
    /// </summary>
    public static class MultilanguageCacheExtensions
    {
        private const string CONFIGURATION_PREFIX = "Configuration";

        /// <summary>
        /// The default language of the business configuration.
        /// </summary>
        public static string GetDefaultLanguage(this IMetadataManager metadataManager, ICacheManager cacheManager)
        {
            return cacheManager.Get(CONFIGURATION_PREFIX, "DefaultLanguage", () =>
            {
                var businessConfiguration = metadataManager.LoadBusinessConfiguration(cacheManager);
                return businessConfiguration == null ? null : businessConfiguration.DefaultLanguage;
            });
        }

        /// <summary>
        /// The id of the workspace; Guid.Empty when there is none.
        /// </summary>
        public static Guid GetWorkspaceId(this ICatalogQLClientServices catalogQlClientServices, ICacheManager cacheManager)
        {
            return cacheManager.Get(CONFIGURATION_PREFIX, "WorkspaceId", () => catalogQlClientServices.ShallowLoad(Objects.Workspace).Select(workspace => workspace.Id).FirstOrDefault());
        }

        /// <summary>
        /// The last changeset that touched the workspace; 0 when there is no workspace.
        /// </summary>
        public static int GetWorkspaceChangeset(this ICatalogQLClientServices catalogQlClientServices)
        {
            return catalogQlClientServices.ShallowLoad(Objects.Workspace).Select(workspace => workspace.ChangeSetId).FirstOrDefault();
        }

        /// <summary>
        /// Caches a typed value.
        /// </summary>
        public static void Add<T>(this ICacheManager cacheManager, string cachePrefix, string key, T value)
        {
            cacheManager.Add(cachePrefix, key, value);
        }
    }
}
