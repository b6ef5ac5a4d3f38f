using System.Collections.Generic;
using Prirenor.Catalog;
using Prirenor.Interfaces.MetadataManager;
using Prirenor.Metadata.Authentication;
using Prirenor.Metadata.Process.Catalog;

namespace Prirenor.Metadata.Security.Authentication
{
    /// <summary>
    /// The authentication settings of the catalog: the active method (type and sub type names),
    /// the configured methods and the multiple method (100 OptionsManager, AuthenticationUtilities).
    /// </summary>
    public class AuthenticationSettings : MetaDataCatalogObject
    {
        [Metadata(PropertyType = PropertyType.Type)]
        public override Objects Type
        {
            get { return Objects.Authentication; }
        }

        /// <summary>Name of the active authentication type ("mixed", "multiple", ...).</summary>
        public string Active { get; set; }

        /// <summary>Name of the active sub type; empty where the type has none.</summary>
        public string ActiveSubtype { get; set; }

        public List<AuthenticationObjectMethod> Methods { get; set; }

        /// <summary>The multiple method, kept apart from Methods.</summary>
        public MultipleMethod MultipleMethod { get; set; }
    }
}
