/*
 * Reads Prirenor data from the entity manager for the LDAP sync, as a singleton service.
 * GetPrirenorUsers returns every WFUSER row sorted by username and then domain, optionally
 * evicting the entity's cache entry first. GetLdapOrganization prefers the configured setting and
 * falls back to the first organization row.
 */
using PrireNor.Cache;
using PrireNor.EntityManager;
using Prirenor.Injection.Attributes;
using Prirenor.Settings;
using Prirenor.UtilCommon;
using System.Data;

namespace Prirenor.LDAP.Services
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    public class UserPrirenorServices : IUserPrirenorServices
    {
        private const string KEY_DEFAULT_LDAP_ORGANIZATION = "DefaultLDAPOrganization";

        public DataView GetPrirenorUsers(bool forceCacheRefresh = true)
        {
            var oEntity = CEntityManager.GetEntity("WFUSER");
            if (forceCacheRefresh)
            {
                CCacheManager.GlobalCache.Remove("ET", oEntity.Id.ToString());
            }

            using (var dt = oEntity.GetDataTable("*"))
            {
                // Makes sorting and row filters on username and domain ignore letter case, so
                // "Admin" and "admin" compare equal.
                dt.CaseSensitive = false;
                return new DataView(dt, "", "username, domain", DataViewRowState.CurrentRows);
            }
        }

        public string GetLdapOrganization()
        {
            var organization = UtilCommons.NullToString(CSettingsFactory.Settings[KEY_DEFAULT_LDAP_ORGANIZATION], "");
            // A null setting becomes "" through NullToString and falls through to the ORG table.
            // That read takes the first column of the first row, so at least one organization row
            // must exist.
            if (organization.Length > 0)
            {
                return organization;
            }

            var oEntity = CEntityManager.GetEntity("ORG");
            return oEntity.GetDataTable("idOrg").Rows[0].ItemArray[0].ToString();
        }

        public int GetIdEntityUser()
        {
            var oEntity = CEntityManager.GetEntity("WFUSER");
            return oEntity.Id;
        }

    }
}
