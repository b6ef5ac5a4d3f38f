/*
 * Defines the LDAP-side service. GetUsers reads users for an environment, and GetUserSearchResults
 * turns that list into a string-keyed dictionary. That dictionary goes, with a DataView of
 * entities, into the disable, enable and SynchronizeUsers methods, which also take the license
 * manager or cache manager they use.
 */
using System.Collections.Generic;
using System.Data;
using PrireNor.LDAP;
using Prirenor.LDAPConnection.Entities.VO;
using Prirenor.Metadata.LDAP;

namespace Prirenor.LDAP.Services
{
    public interface ILDAPService
    {
        IList<ILDAPUser> GetUsers(LdapEnvironment environment);
        Dictionary<string, ILDAPUser> GetUserSearchResults(IList<ILDAPUser> ldapUsers, LdapEnvironment curConfiguration);
        void DisabledUsersNotInLDAP(DataView dvEntities, Dictionary<string, ILDAPUser> userSearchResults, int idEntityWfUser, AsynchCacheManager cacheManager, LdapEnvironment Configuration);
        void EnablePrireNorUsersThatExistInLDAP(DataView dvEntities, Dictionary<string, ILDAPUser> userSearchResults, LDAPLicenseManager licenseManager);
        void SynchronizeUsers(Dictionary<string, ILDAPUser> results, DataView dvEntities, int idEntityWfUser, LDAPLicenseManager licenseManager, AsynchCacheManager cacheManager, LdapEnvironment Configuration);

    }
}
