/*
 * Supplies the stakeholder migration metadata list, reading it from the global cache when it is
 * there and otherwise loading it in full through the injected metadata manager and caching it for
 * later calls.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using PrireNor.Cache;
using Prirenor.DA;
using Prirenor.DA.Defs;
using Prirenor.Injection.Attributes;
using PrireNor.Defs;
using Prirenor.Metadata;
using Prirenor.Metadata.Interfaces;
using Prirenor.Metadata.Organization;

namespace PrireNor.Organization.Stakeholders
{
    /// <summary>
    /// Bridges the organization module with the metadata catalog to load the stakeholder metadata
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    public class CatalogExt : ICatalogExt
    {
        #region Attributes
        private readonly IMetadataManager _metadataManager;
        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="CatalogExt"/> class.
        /// </summary>
        /// <param name="metadataManager">The metadata manager.</param>
        public CatalogExt(IMetadataManager metadataManager)
        {
            _metadataManager = metadataManager;
        }

        public List<StakeholderMigration> GetAllStakeholdersMetadata()
        {
            // StakeholderHelper.ResetStakeholderMigrationCache removes this same region and key,
            // so that call makes the next read reload from the metadata manager.
            var stakeholderMetadata = CCacheManager.GlobalCache.GetData("MIGRATEUSERS", "MIGRATESTAKEHOLDERSUSERS") as List<StakeholderMigration>;
            if (stakeholderMetadata != null)
            {
                return stakeholderMetadata;
            }
            stakeholderMetadata = _metadataManager.GetAll<StakeholderMigration>(LoadType.FullLoad);
            // A null or empty load is neither cached nor returned as a list. Callers get null, and
            // every later call queries the metadata manager again.
            if (stakeholderMetadata != null && stakeholderMetadata.Any())
            {
                CCacheManager.GlobalCache.Add("MIGRATEUSERS", "MIGRATESTAKEHOLDERSUSERS", stakeholderMetadata);
                return stakeholderMetadata;
            }
            return null;
        }
    }
}
