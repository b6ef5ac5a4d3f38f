using Prirenor.MD.BusinessEntities.MetadataSecurity;
using System.Collections.Generic;

namespace Prirenor.MD.Services.MetadataSecurity
{
    /// <summary>
    /// Verifies if a metadata authorization item has a permission
    /// </summary>
    public interface IVerifyMetadataAuthorizationItem
    {
        /// <summary>
        /// Adds to the permissions list the entries that the item grants to the integrant. The list
        /// is filled in place, not returned.
        /// </summary>
        void Verify(Integrant integrantToFind, MetadataAuthorizationItem item, List<PermissionOwner> permissions);
    }
}
