using System.Collections.Generic;
using Prirenor.Metadata.Organization;

namespace Prirenor.Metadata.Interfaces
{
    /// <summary>
    /// Organization look-ups as 072's smart inbox calls them: every object of the kind, full load.
    /// </summary>
    public static class MetadataManagerOrganizationExtensions
    {
        public static IEnumerable<Role> GetRoles(this IMetadataManager metadataManager)
        {
            return metadataManager.GetAll<Role>(LoadType.FullLoad);
        }
    }
}
