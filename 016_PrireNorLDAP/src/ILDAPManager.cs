/*
 * Exposes an LDAP environment configuration and a merge entry point.
 */
using Prirenor.Metadata.LDAP;

namespace Prirenor.LDAP
{
    public interface ILDAPManager
    {
        LdapEnvironment Configuration { get; }
        void Merge();
    }
}
