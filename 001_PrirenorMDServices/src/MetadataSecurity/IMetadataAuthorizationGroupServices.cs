using Prirenor.MD.BusinessEntities.MetadataSecurity;

namespace Prirenor.MD.Services.MetadataSecurity
{
    /// <summary>
    /// Provides services for metadata authorization groups
    /// </summary>
    public interface IMetadataAuthorizationGroupServices : ICrudServices<MetadataAuthorizationGroup>
    {
        /// <summary>
        /// Verifies if the group contains the given integrant
        /// </summary>
        /// <param name="integrantToFind">The integrant to search for</param>
        /// <param name="group">The group to be verified</param>
        /// <returns>True if have the group the searched integrant, otherwise false</returns>
        bool ExistsIntegrantInGroup(Integrant integrantToFind, MetadataAuthorizationGroup group);

        /// <summary>
        /// Verifies if the group contains any enabled user integrant (for not used users)
        /// </summary>
        /// <param name="group">The group to be verified</param>
        /// <returns>True if account is not enabled and is not used</returns>
        bool ExistsEnabledUserIntegrantInGroup(MetadataAuthorizationGroup group);
    }
}
