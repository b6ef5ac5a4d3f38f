using Prirenor.Catalog;
using Prirenor.Interfaces.MetadataManager;

namespace Prirenor.Metadata.Organization
{
    /// <summary>
    /// A user group of the organization.
    /// </summary>
    public class UserGroup : MetadataObjectAdapter
    {
        [Metadata(PropertyType = PropertyType.Type)]
        public override Objects Type
        {
            get { return Objects.UserGroup; }
        }

        public string DisplayName { get; set; }

        /// <summary>Whether the group belongs to an ad hoc (live) process.</summary>
        public bool IsAdhoc { get; set; }

        /// <summary>The membership conditions of the group.</summary>
        public System.Collections.Generic.List<Condition> Conditions { get; set; }

        public string Description { get; set; }
    }
}
