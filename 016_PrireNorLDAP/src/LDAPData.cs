/*
 * Reads and writes PrireNor user and organization records for the LDAP synchronization. The query
 * methods each create a data provider from the default configuration, run one SQL statement
 * against WFUSER or ORG, and dispose the provider in a using block. UpdateUser works differently:
 * it loads the WFUSER entity through the entity manager, maps incoming keys to entity attributes
 * by their Source, and saves the entity. No state is kept between calls, and the class is
 * registered as the transient default implementation of ILDAPData.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Prirenor.Injection.Attributes;
using PrireNor.EntityManager;
using PrireNor.EntityManager.DA;
using Prirenor.DA;
using Prirenor.DA.Defs;
using Prirenor.LDAP.Logger;

namespace Prirenor.LDAP
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Transient)]
    internal class LDAPData : ILDAPData
    {
        #region Public Methods

        /// <summary>
        /// Determines if a user Exists in PrireNor
        /// </summary>
        public bool ExistsUser(string domain, string userName)
        {
            // The provider is created for this call only and disposed at the end of the using
            // block, so the parameters added here belong to this one query.
            using (var dbp = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration))
            {
                dbp.AddParameter("@domain", EDataType.Text, 255, domain);
                dbp.AddParameter("@userName", EDataType.Text, 255, userName);
                // count(1) returns the number of matching rows, and any value above zero gives
                // true, so duplicate rows for the same domain and user name still yield true.
                return Convert.ToInt32(dbp.RunQueryScalar("SELECT count(1) " +
                             " FROM WFUSER " +
                             " WHERE  domain = @domain AND userName = @userName ")) > 0;
            }
        }

        /// <summary>
        /// Determines if a users is enabled
        /// </summary>
        /// <param name="idUser"></param>
        /// <returns></returns>
        public bool IsUserEnabled(int idUser)
        {
            using (var dbp = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration))
            {
                dbp.AddParameter("@idUser", EDataType.Int, 0, idUser);

                // The stored enabled value is converted to an integer and compared with zero, so 1
                // gives true and 0 gives false.
                return (Convert.ToInt32(dbp.RunQueryScalar("SELECT enabled " +
                             " FROM WFUSER " +
                             " WHERE  idUser = @idUser ")) > 0);
            }
        }

        /// <summary>
        /// Updates enabled property in wfUser to a list of user ides
        /// </summary>
        /// <param name="enabled"></param>
        /// <param name="idusers"></param>
        public int UpdateEnabledProperty(string enabled, string idusers)
        {
            using (var dbp = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration))
            {
                // idusers is appended to the WHERE clause as it is, so the caller passes a
                // parenthesized list such as "(12,15,40)"; LDAPService builds that form with
                // StringAccumulator.
                string query = " UPDATE WFUSER " +
                    " SET ENABLED = @enabled " +
                    " WHERE  iduser in " + idusers;

                // The flag travels as text of up to two characters; LDAPService passes "0" to
                // disable users and "1" to enable them.
                dbp.AddParameter("@enabled", EDataType.Text, 2, enabled);

                // Returns the affected-row count from ExecuteQuery, which LDAPService adds to its
                // disabled and enabled totals.
                return dbp.ExecuteQuery(query);
            }
        }

        /// <summary>
        /// Updates a user from PrireNor
        /// </summary>
        /// <param name="idUser"></param>
        /// <param name="htAttributes"></param>
        public void UpdateUser(int idUser, Dictionary<string, string> htAttributes)
        {
            // Loads the existing WFUSER record whose idUser matches; the entity is disposed after
            // Update.
            using (CEntity workFlowUser = CEntityManager.GetEntity("WFUSER", "idUser", idUser))
            {
                foreach (KeyValuePair<string, string> de in htAttributes)
                {
                    // Incoming keys are matched against each attribute's Source, not against the
                    // attribute's own key, and a key with no matching Source is skipped without
                    // error.
                    string sAttrName = GetAttributeBySource(workFlowUser.Attributes, de.Key);
                    if (!string.IsNullOrEmpty(sAttrName))
                    {
                        workFlowUser.Attributes[sAttrName].Value = de.Value;
                        LDAPLogger.SetLDAPLogInfoIdent(String.Format("Property: {0} - Value: {1}", de.Key, de.Value), 2);
                    }

                }
                // Update runs once after all matched values are set, even when no key matched.
                workFlowUser.Update();
            }
        }

        #endregion

        #region private methods

        /// <summary>
        /// Scans the attributes in turn and returns the hashtable key of the first one whose Source
        /// equals key, or an empty string when none does; UpdateUser tests for that empty result.
        /// </summary>
        private string GetAttributeBySource(CAttributesHashTable attributes, string key)
        {
            foreach (DictionaryEntry de in attributes)
            {
                if (((CAttribute)de.Value).Source == key)
                {
                    return de.Key.ToString();
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// The GUID organization segun el ID
        /// </summary>
        /// <param name="organizationId"></param>
        /// <returns></returns>
        public Guid GetOrganizationGuid(int organizationId)
        {
            Guid id;
            // The scalar's text form is parsed into a Guid, so the query must return a GUID value
            // for this idOrg, or the conversion throws.
            using (var dbp = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration))
            {
                StringBuilder query = new StringBuilder("SELECT guidOrganization FROM ORG ");
                query.Append(" WHERE idOrg = ").Append(organizationId);
                object queryResult = dbp.RunQueryScalar(query.ToString());
                id = new Guid(queryResult.ToString());
            }
            return id;
        }

        #endregion
    }
}
