using Prirenor.Metadata.Organization;
using System.Collections.Generic;


namespace PrireNor.Organization.Stakeholders
{
    /// <summary>
    /// Reads stored stakeholder metadata.
    /// </summary>
    public interface ICatalogExt
    {
        /// <summary>
        /// Gets all stakeholder metadata that are already stored into the database.
        /// </summary>
        /// <returns>List of StakeholderMigration</returns>
        List<StakeholderMigration> GetAllStakeholdersMetadata();
    }
}
