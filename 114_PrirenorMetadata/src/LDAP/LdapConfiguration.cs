using System.Collections.Generic;
using Prirenor.Catalog;
using Prirenor.Interfaces.MetadataManager;
using Prirenor.Metadata.Process.Catalog;

namespace Prirenor.Metadata.LDAP
{
    /// <summary>
    /// The directory (LDAP) synchronisation options of the configuration, one entry per
    /// environment type (the scheduler's LDAP job reads and saves it).
    /// </summary>
    public class LdapConfiguration : MetaDataCatalogObject
    {
        [Metadata(PropertyType = PropertyType.Type)]
        public override Objects Type
        {
            get { return Objects.LDAPConfiguration; }
        }

        public List<LdapEnvironment> Environments { get; set; } = new List<LdapEnvironment>();
    }
}
