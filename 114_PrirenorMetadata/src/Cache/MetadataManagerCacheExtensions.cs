using System;
using System.Linq;
using Prirenor.Metadata.Configuration.Business;
using Prirenor.Metadata.Configuration.Environment;
using Prirenor.Metadata.Interfaces;

namespace Prirenor.Metadata.Cache
{
    /// <summary>
    /// Reads the configuration objects and the workspace id through the cache, loading them from
    /// the metadata manager on a miss.
    /// </summary>
    public static class MetadataManagerCacheExtensions
    {
        private const string CONFIGURATION_PREFIX = "Configuration";

        /// <summary>
        /// The id of the workspace; null when there is none.
        /// </summary>
        public static Guid? GetWorkspaceId(this IMetadataManager metadataManager, ICacheManager cacheManager)
        {
            return cacheManager.Get<Guid?>(CONFIGURATION_PREFIX, "Workspace", () => metadataManager.GetAll<Workspace.Workspace>(LoadType.NoRelations).Select(workspace => workspace.Id).FirstOrDefault());
        }

        public static BusinessConfiguration LoadBusinessConfiguration(this IMetadataManager metadataManager, ICacheManager cacheManager)
        {
            return cacheManager.Get(CONFIGURATION_PREFIX, "Business", () => metadataManager.GetAll<BusinessConfiguration>(LoadType.FullLoad).FirstOrDefault());
        }

        /// <summary>
        /// The options of the given environment type; null when none is stored.
        /// </summary>
        public static Configuration.Environment.Environment LoadEnvironmentConfiguration(this IMetadataManager metadataManager, ICacheManager cacheManager, EnvironmentType environmentType)
        {
            return cacheManager.Get(CONFIGURATION_PREFIX, "Environment" + environmentType, () => metadataManager.GetAll<Configuration.Environment.Environment>(LoadType.FullLoad).FirstOrDefault(environment => environment.EnvironmentType == environmentType));
        }
    }
}
