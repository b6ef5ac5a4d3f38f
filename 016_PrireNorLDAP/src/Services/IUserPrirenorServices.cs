/*
 * Supplies the Prirenor user view, user entity id and LDAP organization.
 */
using System.Data;

namespace Prirenor.LDAP.Services
{
    public interface IUserPrirenorServices
    {
        string GetLdapOrganization();
        DataView GetPrirenorUsers(bool forceCacheRefresh = true);
        int GetIdEntityUser();
    }
}
