using System;
using System.Collections.Generic;
using Prirenor.MD.BusinessEntities.MetadataSecurity;

namespace Prirenor.MD.Services.MetadataSecurity
{
    /// <summary>
    /// Provides CRUD services for metadata authorizations
    /// </summary>
    public interface IMetadataAuthorizationServices : ICrudServices<MetadataAuthorization>
    {
        /// <summary>
        /// Get permission objects of user or group, for a given object
        /// </summary>
        /// <param name="integrant">integrant to search the authorizations</param>
        /// <param name="id">Element to search its authorizations</param>
        /// <returns>All the authorizations found</returns>
        List<MetadataAuthorizationPermission> GetPermissions(Integrant integrant, Guid id);
    }
}
