using Prirenor.Catalog;
using Prirenor.Interfaces.MetadataManager;

namespace Prirenor.Metadata.Organization
{
    /// <summary>
    /// A role of the organization (the smart inbox filters by role).
    /// </summary>
    public class Role : MetadataObjectAdapter
    {
        [Metadata(PropertyType = PropertyType.Type)]
        public override Objects Type
        {
            get { return Objects.Role; }
        }

        public string DisplayName { get; set; }

        public string Description { get; set; }
    }
}
