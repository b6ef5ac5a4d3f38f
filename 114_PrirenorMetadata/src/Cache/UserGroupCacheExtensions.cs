using System;
using Prirenor.Metadata.Interfaces;
using Prirenor.Metadata.Organization;

namespace Prirenor.Metadata.Cache
{
    /// <summary>
    /// Reads a user group through the cache, loading it from the metadata manager on a miss.
    /// </summary>
    public static class UserGroupCacheExtensions
    {
        private const string USER_GROUP_PREFIX = "UserGroup";

        /// <summary>
        /// The user group with its conditions; null when no group has that id.
        /// </summary>
        public static UserGroup LoadUserGroup(this IMetadataManager metadataManager, Guid userGroupId, ICacheManager cacheManager)
        {
            return cacheManager.Get(USER_GROUP_PREFIX, userGroupId.ToString(), () => metadataManager.GetById<UserGroup>(userGroupId, LoadType.FullLoad));
        }
    }
}
