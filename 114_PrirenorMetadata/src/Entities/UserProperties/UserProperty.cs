using System;
using Prirenor.Catalog;
using Prirenor.Interfaces.MetadataManager;
using Prirenor.Metadata.Entities.Enum;
using Prirenor.Metadata.Process.Catalog;

namespace Prirenor.Metadata.Entities.UserProperties
{
    /// <summary>
    /// A user property of the organization: an attribute of the user entity (Attrib), an attribute
    /// pointing to another entity (Catalog), or a many-to-many relation of the user entity (Fact).
    /// </summary>
    public class UserProperty : MetaDataCatalogObject
    {
        [Metadata(PropertyType = PropertyType.Type)]
        public override Objects Type
        {
            get { return Objects.UserProperty; }
        }

        public string DisplayName { get; set; }

        public string Description { get; set; }

        public string HelpText { get; set; }

        public int DisplayOrder { get; set; }

        public bool Visible { get; set; }

        public bool Editable { get; set; }

        public bool Required { get; set; }

        public bool AvailableForAssignation { get; set; }

        public bool UserAdministrable { get; set; }

        public bool VisibleOnlyInDev { get; set; }

        /// <summary>True when the property belongs to the basic user panel.</summary>
        public bool Basic { get; set; }

        public UserPropertyType TypeUserProperty { get; set; }

        public UserPropertyRelationType RelationType { get; set; }

        /// <summary>The attribute of the user entity that holds the value, if any.</summary>
        public Guid? Attrib { get; set; }

        /// <summary>The fact (relation) of the user entity that holds the values, if any.</summary>
        public Guid? Fact { get; set; }
    }
}
