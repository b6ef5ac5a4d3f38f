using Prirenor.Catalog;
using Prirenor.Interfaces.MetadataManager;

namespace Prirenor.Metadata.Organization
{
    /// <summary>
    /// A user-to-stakeholder mapping rule; its parent is the stakeholder entity and Json holds the
    /// rule ("timestamp", "wfuser_filter").
    /// </summary>
    public class StakeholderMigration : MetadataObjectAdapter
    {
        [Metadata(PropertyType = PropertyType.Type)]
        public override Objects Type
        {
            get { return Objects.UserToStakeholderRelation; }
        }

        public string Json { get; set; }
    }
}
