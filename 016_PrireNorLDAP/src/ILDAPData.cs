/*
 * Declares the data access the LDAP sync works with: user lookup by domain and name, enabled state
 * and its bulk update, attribute updates and organization GUIDs.
 */
using System;
using System.Collections.Generic;

namespace Prirenor.LDAP 
{
    public interface ILDAPData
    {
        bool ExistsUser(string domain, string userName);
        bool IsUserEnabled(int idUser);
        int UpdateEnabledProperty(string enabled, string idusers);
        void UpdateUser(int idUser, Dictionary<string, string> htAttributes);
        Guid GetOrganizationGuid(int organizationId);
    }
}
