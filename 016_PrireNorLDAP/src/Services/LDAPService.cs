/*
 * Synchronizes users read from an LDAP directory into the PrireNor WFUSER entity. GetUsers reads
 * the directory with a configuration built from an LdapEnvironment, and GetUserSearchResults keys
 * those users by lowercase "username|domain". SynchronizeUsers then creates or updates one
 * PrireNor record per keyed user. DisabledUsersNotInLDAP and EnablePrireNorUsersThatExistInLDAP
 * flip the enabled flag in batched UPDATEs through StringAccumulator and ILDAPData. Changes are
 * followed by queued cache removals on the supplied AsynchCacheManager and by audit entries
 * through CEntityDA.LogUpdateEntityUser, and the organization GUID and user manager are created
 * lazily and kept per instance.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using Prirenor.Injection.Attributes;
using Prirenor.LDAP.ExceptionManagement;
using Prirenor.LDAP.Logger;
using Prirenor.LDAPConnection;
using Prirenor.LDAPConnection.Entities.VO;
using Prirenor.Metadata.LDAP;
using Prirenor.MD.Services.Organizations;
using PrireNor.Commons;
using PrireNor.EntityManager;
using PrireNor.EntityManager.DA;
using PrireNor.LDAP;
using PrireNor.Organization;
using Prirenor.UtilCommon;
using Prirenor.UtilCommon.Logger.EventLogCore;

namespace Prirenor.LDAP.Services
{
    /// <summary>
    /// Transient registration gives each resolution a new instance, so the cached organization GUID
    /// and user manager live only as long as that instance.
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Transient)]
    public class LDAPService : ILDAPService
    {
        /// <summary>
        /// Joins the lowercase user name and the domain in the keys of the search-result
        /// dictionary; EnablePrireNorUsersThatExistInLDAP splits keys on the same character.
        /// </summary>
        private const string DELIMITER = "|";

        private readonly IEventLogService _eventLogService;
        private readonly ILDAPData _ldapData;
        private readonly IUserPrirenorServices _userPrirenorServices;
        private readonly IUserManagerFactory _userManagerFactory;
        private readonly IStakeholderHelper _stakeholderHelper;

        /// <summary>
        /// Read once in the constructor; when it is null or empty, OrganizationGuid stays
        /// Guid.Empty.
        /// </summary>
        private string _idOrganization;
        private Guid _organizationGuid;
        /// <summary>
        /// Filled on first use by the UserManager property.
        /// </summary>
        private IUserManager _userManager;

        public LDAPService(
            IEventLogService eventLogService,
            ILDAPData ldapData,
            IUserPrirenorServices userPrirenorServices,
            IUserManagerFactory userManagerFactory,
            IStakeholderHelper stakeholderHelper)
        {
            _eventLogService = eventLogService;
            _ldapData = ldapData;
            _userPrirenorServices = userPrirenorServices;
            _userManagerFactory = userManagerFactory;
            _stakeholderHelper = stakeholderHelper;

            _idOrganization = _userPrirenorServices.GetLdapOrganization();
        }

        public IList<ILDAPUser> GetUsers(LdapEnvironment environment)
        {
            // Create the connection configuration
            LDAPConfiguration curConfiguration = GetConfiguration(environment);
            // Query LDAP
            var ldapManager = new Prirenor.LDAPConnection.LDAPManager();
            return ldapManager.GetLDAPUsers(curConfiguration);
        }

        private LDAPConfiguration GetConfiguration(LdapEnvironment environment)
        {
            // The password is decrypted only when both user name and password are set; otherwise
            // null is passed, so a stored password without a user name is not used.
            return new LDAPConfiguration
            {
                UserName = environment.Username,
                UrlServer = environment.Url,
                Password = string.IsNullOrEmpty(environment.Username) || string.IsNullOrEmpty(environment.Password)
                    ? null
                    : PrireNor.Commons.Encryption.DecryptString(environment.Password),
                UserAccountProperty = environment.UserAccountProperty,
                Filter = environment.Filter,
                Claims = environment.Claims
            };
        }

        public Dictionary<string, ILDAPUser> GetUserSearchResults(IList<ILDAPUser> ldapUsers, LdapEnvironment curConfiguration)
        {
            // Keys compare ignoring case, and the user-name part is lowercased as well, so
            // "JSmith|corp" and "jsmith|corp" map to one entry.
            var results = new Dictionary<string, ILDAPUser>(StringComparer.OrdinalIgnoreCase);
            var notDomainUsers = new List<string>();

            if (ldapUsers != null)
            {
                var iterNumber = 0;
                foreach (ILDAPUser resultLdapUser in ldapUsers)
                {
                    List<string> userNames = resultLdapUser.GetUserAttribute(curConfiguration.UserAccountProperty);
                    // A missing account attribute means the configured UserAccountProperty does
                    // not fit the entries, so the method logs and returns at once with what it
                    // holds; the no-domain report below is then not written.
                    if (userNames == null)
                    {
                        LogLdapError(string.Format("Error General options - Invalid user account identifier: '{0}'", curConfiguration.UserAccountProperty));
                        return results;
                    }
                    // Only the first value of the account attribute is used as the user name.
                    var normalUsername = userNames[0].ToLower();
                    var domain = GetDomain(resultLdapUser, curConfiguration);

                    // Users whose domain resolves to empty are not added; they are gathered and
                    // reported together after the loop.
                    if (string.IsNullOrEmpty(domain))
                    {
                        notDomainUsers.Add(normalUsername);
                        continue;
                    }

                    // When two directory entries share user name and domain, the later one
                    // replaces the earlier, so the last entry wins.
                    if (results.ContainsKey(normalUsername + DELIMITER + domain))
                    {
                        LDAPLogger.SetLDAPLogInfo("        (duplicated user = " + normalUsername + ", remove the old one)");
                        results.Remove(normalUsername + DELIMITER + domain);
                    }
                    results.Add(normalUsername + DELIMITER + domain, resultLdapUser);


                    // Counts only users that were added; users skipped for lacking a domain are
                    // not included.
                    iterNumber++;
                }

                LDAPLogger.SetLDAPLogInfo(string.Format("convertArrayToHashtable: total iterations = {0} iterations", iterNumber));
            }

            if (notDomainUsers.Any())
            {
                string logText = string.Join("\n", notDomainUsers);
                LogLdapError(string.Format("Found {0} users with no domain and no default domain was configured for the project, users won't be synchronized. Affected users are:\n\n{1}", notDomainUsers.Count, logText));
            }

            return results;
        }

        /// <summary>
        /// Walks all PrireNor user rows and disables each enabled row of the configured domain that
        /// has no matching key in userSearchResults. Ids go through a StringAccumulator that emits
        /// lists like "(4,9,17)"; each list becomes one UPDATE once it passes 2500 characters, and
        /// FinalExecute sends the rest.
        /// </summary>
        public void DisabledUsersNotInLDAP(DataView dvEntities, Dictionary<string, ILDAPUser> userSearchResults, int idEntityWfUser, AsynchCacheManager cacheManager, LdapEnvironment Configuration)
        {
            int nIter = 1;
            int totalIter = dvEntities.Table.Rows.Count;
            int countDisabled = 0;

            // Runs whenever the accumulated text exceeds 2500 characters and once more from
            // FinalExecute; countDisabled sums the rows each UPDATE reports.
            var stringAccumulator = new StringAccumulator(",", 2500, "(", ")", idsToUpdate =>
            {
                countDisabled += _ldapData.UpdateEnabledProperty("0", idsToUpdate);
            });

            LDAPLogger.SetLDAPLogInfoIdent("Disabling PrireNor users that NOT exist in LDAP", 1);

            DataColumn iduserColum = dvEntities.Table.Columns["idUser"];
            foreach (DataRow drPrireNorUser in dvEntities.Table.Rows)
            {
                bool doPrireNorUserHasToBeDisabled = true;

                var username = drPrireNorUser["username"].ToString().ToLower();
                var domain = drPrireNorUser["domain"].ToString().ToLower();

                // A row is left unchanged when its key is in the directory results, when it is the
                // "admon"/"domain" account, when it is already disabled, or when its domain
                // differs from Configuration.Domain. With no configured domain, every row fails
                // that last comparison, so no user is disabled.
                if (
                    userSearchResults.ContainsKey(username + DELIMITER + domain)
                    || drPrireNorUser["username"].ToString().ToLower() == "admon" && drPrireNorUser["domain"].ToString().ToLower() == "domain"
                    || !Convert.ToBoolean(drPrireNorUser["enabled"])
                    || !string.Equals(domain, Configuration.Domain, StringComparison.OrdinalIgnoreCase)
                 )
                {
                    doPrireNorUserHasToBeDisabled = false;
                }

                if (doPrireNorUserHasToBeDisabled)
                {
                    LDAPLogger.SetLDAPLogInfoIdent(String.Format("Processing user ({0}/{1}) {2}...", nIter, totalIter, username), 2);

                    int idUser = Convert.ToInt32(drPrireNorUser[iduserColum]);
                    stringAccumulator.AccumulateAndExecute(idUser.ToString());
                    // The cache entries are queued for removal now, although the UPDATE for this
                    // id may run only at a later flush.
                    RefreshEntityUserCache(cacheManager, idEntityWfUser, idUser);

                    // The audit entry is built from the enabled attribute of a freshly loaded
                    // WFUSER entity and recorded against this user.
                    var attributes = new Dictionary<string, CAttribData>(1);
                    using (CEntity entityWfUser = CEntityManager.GetEntity("WFUSER"))
                    {
                        CAttribute attribute = entityWfUser.Attributes["enabled"];
                        var attribData = new CAttribData(entityWfUser.Source, entityWfUser.Id, attribute.Id, attribute.Value, attribute.Type, attribute.MaxLength, attribute.Source);
                        attributes.Add(attribute.QuotedSource, attribData);
                    }
                    CEntityDA.LogUpdateEntityUser(idUser, attributes, 0, 1);
                }
                // nIter advances for every row, processed or not, so the progress line shows the
                // position in the whole table.
                nIter++;
            }

            // Sends the ids still buffered; without this, the last batch under 2500 characters
            // would never be disabled.
            stringAccumulator.FinalExecute();
            LDAPLogger.SetLDAPLogInfoIdent(String.Format("Disabling PrireNor users that NOT exist in LDAP: total = {0} iterations", nIter - 1), 1);
            LDAPLogger.SetLDAPLogInfoIdent(String.Format("Disabled Users = {0}", countDisabled), 2);
        }

        /// <summary>
        /// For each directory user that exists in PrireNor but is disabled, claims a license and
        /// queues its id for an UPDATE that sets enabled to "1". Unlike the disabling pass, no
        /// per-user cache removal is queued here.
        /// </summary>
        public void EnablePrireNorUsersThatExistInLDAP(DataView dvEntities, Dictionary<string, ILDAPUser> userSearchResults, LDAPLicenseManager licenseManager)
        {
            int nIter = 1;
            int totalIter = userSearchResults.Count;
            // Despite its name, this sums the rows that were enabled and is reported as Enabled
            // Users.
            int countDisabled = 0;


            var stringAccumulator = new StringAccumulator(",", 2500, "(", ")", idsToUpdate =>
            {
                countDisabled += _ldapData.UpdateEnabledProperty("1", idsToUpdate);
            });

            // Any exception is logged and not rethrown; FinalExecute is then skipped, so ids still
            // buffered are not updated.
            try
            {
                LDAPLogger.SetLDAPLogInfoIdent("Enabling PrireNor users that exist in LDAP", 1);

                DataColumn iduserColum = dvEntities.Table.Columns["idUser"];
                DataColumn enabledColum = dvEntities.Table.Columns["enabled"];

                foreach (KeyValuePair<string, ILDAPUser> entry in userSearchResults)
                {
                    // Keys have the "username|domain" form built by GetUserSearchResults.
                    string[] keys = entry.Key.Split('|');
                    string username = keys[0].ToLower();
                    string domain = keys[1].ToLower();

                    // Only the first matching PrireNor row is used.
                    DataRowView[] rows = FindRows(dvEntities, username, domain);
                    if (rows.Length >= 1)
                    {
                        int idUser = Convert.ToInt32(rows[0].Row[iduserColum].ToString());
                        // The enabled column is read as an integer, and zero counts as disabled.
                        bool isEnabled = Convert.ToInt32(rows[0].Row[enabledColum]) > 0;

                        if (!isEnabled)
                        {
                            if (!licenseManager.TryLicensingUser())
                            {
                                // When no license is left, the loop ends, but FinalExecute below
                                // still runs, so ids queued before this point are enabled.
                                break;
                            }

                            LDAPLogger.SetLDAPLogInfoIdent(String.Format("Processing user ({0}/{1}) {2}/{3}...", nIter, totalIter, domain, username), 2);
                            stringAccumulator.AccumulateAndExecute(idUser.ToString());

                            var attributes = new Dictionary<string, CAttribData>(1);
                            using (CEntity entityWfUser = CEntityManager.GetEntity("WFUSER"))
                            {
                                CAttribute attribute = entityWfUser.Attributes["enabled"];
                                var attribData = new CAttribData(entityWfUser.Source, entityWfUser.Id, attribute.Id, attribute.Value, attribute.Type, attribute.MaxLength, attribute.Source);
                                attributes.Add(attribute.QuotedSource, attribData);
                            }
                            CEntityDA.LogUpdateEntityUser(idUser, attributes, 0, 1);
                        }
                    }

                    nIter++;
                }

                stringAccumulator.FinalExecute();
                LDAPLogger.SetLDAPLogInfoIdent(String.Format("Enabling PrireNor users that exist in LDAP: total = {0} iterations", nIter - 1), 1);
                LDAPLogger.SetLDAPLogInfoIdent(String.Format("Enabled Users = {0}", countDisabled), 2);
            }
            catch (Exception ex)
            {
                LDAPLogger.SetLDAPLogInfoIdent("ERROR: " + ex.Message, 2);
                LogLdapError(ex.Message);
            }
        }

        /// <summary>
        /// Syncronize LDAP Users to PrireNor
        /// </summary>
        /// <param name="results">LDAP users by user name and domain</param>
        /// <param name="dvEntities">PrireNor entities</param>
        /// <param name="idEntityWfUser">Id entity for wfUser</param>
        public void SynchronizeUsers(Dictionary<string, ILDAPUser> results, DataView dvEntities, int idEntityWfUser, LDAPLicenseManager licenseManager, AsynchCacheManager cacheManager, LdapEnvironment Configuration)
        {
            // Each keyed directory user is matched against the PrireNor rows, its changed values
            // are collected, and ChangeUserRegister then creates or updates the record.
            foreach (var result in results.Values)
            {
                // An entry with no account values ends the whole loop with return, so later users
                // are not processed in this call.
                if (result.GetUserAttribute(Configuration.UserAccountProperty).Count == 0) return;

                string userAccount = result.GetUserAttribute(Configuration.UserAccountProperty)[0].ToString();

                string domain = GetDomain(result, Configuration);

                // Users without a resolvable domain are skipped.
                if (string.IsNullOrEmpty(domain)) continue;

                // FindRows lowercases both values, so the match ignores case.
                DataRowView[] rows = FindRows(dvEntities, userAccount, domain);
                DataColumn iduserColum = dvEntities.Table.Columns["idUser"];

                // For a user with no existing row, null is passed, and GetResultValues then
                // returns every non-empty mapped value.
                Dictionary<string, string> ldapAtributes = GetResultValues(result, rows.Length > 0 ? rows[0] : null, Configuration);

                ChangeUserRegister(rows, iduserColum, idEntityWfUser, domain, userAccount, ldapAtributes, cacheManager, licenseManager, Configuration);
            }
        }

        /// <summary>
        /// Adds or updates an LDAP User in Prirenor
        /// </summary>
        private void ChangeUserRegister(DataRowView[] entityRows, DataColumn idUserColumn, int idEntityWfUser, string domain, string userName, Dictionary<string, string> ldapAttributes, AsynchCacheManager cacheManager, LDAPLicenseManager licenseManager, LdapEnvironment Configuration)
        {
            // Adds or updates one user. Errors are logged and not rethrown, so one failing user
            // does not stop SynchronizeUsers.
            try
            {
                //Verify if user already exists
                bool exists = entityRows.Length > 0;
                int idUser = 0;
                // The Logged flag of entity 1 decides whether updates are written to the audit
                // log.
                bool logged = CEntityManager.GetEntity(1).Logged;

                LDAPLogger.SetLDAPLogInfoIdent("User " + domain + "/" + userName + (exists ? "" : " not") + " exists in PrireNor", 1);

                //Add If it doesn't exists
                if (!exists)
                {
                    LDAPLogger.SetLDAPLogInfoIdent("User " + domain + "/" + userName + " will be created in PrireNor", 1);

                    // AddEntity returns the id of the new record, which is used below for
                    // stakeholder linking.
                    idUser = AddEntity(ldapAttributes, licenseManager, Configuration);

                    LDAPLogger.SetLDAPLogInfoIdent("User " + domain + "/" + userName + " was created in PrireNor", 1);
                }
                //Edit if it do
                else
                {
                    idUser = Convert.ToInt32(entityRows[0].Row[idUserColumn]);

                    // The dictionary is empty when nothing differs from the stored row; then
                    // nothing is written and no per-user cache entries are removed.
                    if (ldapAttributes.Count > 0)
                    {
                        LDAPLogger.SetLDAPLogInfoIdent("User " + domain + "/" + userName + " will be updated in PrireNor", 1);

                        UpdateEntity(idUser, ldapAttributes);
                        RefreshEntityUserCache(cacheManager, idEntityWfUser, idUser);

                        LDAPLogger.SetLDAPLogInfoIdent("User " + domain + "/" + userName + " was updated in PrireNor", 1);

                        if (logged)
                        {
                            var attributes = new Dictionary<string, CAttribData>(ldapAttributes.Count);
                            using (CEntity entityWfUser = CEntityManager.GetEntity("WFUSER"))
                            {
                                foreach (KeyValuePair<string, string> de in ldapAttributes)
                                {
                                    // Attributes are looked up here by entity key, whereas
                                    // UpdateUser matched them by Source.
                                    CAttribute attribute = entityWfUser.Attributes[de.Key];
                                    attribute.Value = de.Value;
                                    var attribData = new CAttribData(entityWfUser.Source, entityWfUser.Id, attribute.Id, attribute.Value, attribute.Type, attribute.MaxLength, attribute.Source);
                                    attributes.Add(attribute.QuotedSource, attribData);
                                }
                            }
                            CEntityDA.LogUpdateEntityUser(idUser, attributes, 0, 1);
                        }
                    }
                    else
                    {
                        LDAPLogger.SetLDAPLogInfoIdent("User " + domain + "/" + userName + ". Nothing to update", 1);
                    }
                }

                // Runs for created, updated and unchanged users alike, so every processed user
                // triggers the global cache removals and stakeholder linking.
                RefreshUsersCache(cacheManager, idEntityWfUser);
                _stakeholderHelper.LinkUserToStakeholder(idUser);
            }
            catch (LDAPException ex)
            {
                LogLdapError("Error processing user " + userName + ", " + ex.Message);
            }
            catch (Exception ex)
            {
                LogLdapError("Error Message: " + ex.Message);
                LogLdapError("Error StackTrace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Update an entity in Prirenor
        /// </summary>
        private void UpdateEntity(int idUser, Dictionary<string, string> ldapAttributes)
        {
            _ldapData.UpdateUser(idUser, ldapAttributes);
        }

        /// <summary>
        /// Add an entity in Prirenor
        /// </summary>
        private int AddEntity(Dictionary<string, string> ldapAttributes, LDAPLicenseManager licenseManager, LdapEnvironment Configuration)
        {
            // Builds a new WFUSER record in a fixed order. Configured defaults go first, then LDAP
            // values overwrite them, then the domain fallback is applied. After that come the
            // enabled normalization, the license check and the fullName check. Finally the record
            // is added and linked to the organization.
            using (CEntity workFlowUser = CEntityManager.GetEntity("WFUSER"))
            {
                // insert in defined values
                foreach (KeyValuePair<string, string> de in Configuration.Defaults)
                {
                    // Default entries with an empty key are skipped.
                    if (de.Key.Length > 0)
                    {
                        workFlowUser.Attributes[de.Key].Value = de.Value;
                        LDAPLogger.SetLDAPLogInfoIdent("Property: " + de.Key + " - Default value: " + de.Value, 2);
                    }
                }

                // insert LDAP attributes
                foreach (KeyValuePair<string, string> de in ldapAttributes)
                {
                    workFlowUser.Attributes[de.Key].Value = de.Value;
                    LDAPLogger.SetLDAPLogInfoIdent("Property: " + de.Key + " - Value: " + de.Value, 2);
                }

                // add the domain
                if (!ldapAttributes.ContainsKey("domain"))
                {
                    // With no user passed, GetDomain returns the configured Domain, or else
                    // Defaults["domain"], or else an empty string.
                    workFlowUser.Attributes["domain"].Value = GetDomain(null, Configuration);
                }

                LDAPLogger.SetLDAPLogInfoIdent("Property: domain - Value: " + workFlowUser.Attributes["domain"].Value, 2);

                var enabledAttribute = workFlowUser.Attributes["enabled"];
                // An empty or missing enabled value is set to 1.
                if (string.IsNullOrEmpty(workFlowUser.Attributes["enabled"]?.Value?.ToString()))
                {
                    enabledAttribute.Value = 1;
                }

                bool enabledValue;
                // Any value whose text bool.TryParse rejects is replaced by 1; only texts such as
                // "True" or "False" are kept as they are.
                if (!bool.TryParse(enabledAttribute.Value.ToString(), out enabledValue))
                {
                    enabledAttribute.Value = 1;
                }

                // Licensing
                if ((bool)enabledAttribute.Value && !licenseManager.TryLicensingUser())
                {
                    enabledAttribute.Value = 0;
                    LDAPLogger.SetLDAPLogInfoIdent("set enabled = false for licensing", 2);
                }

                // Verify user name
                if (UtilCommons.IsNull(workFlowUser.Attributes["fullName"]) || UtilCommons.IsNull(workFlowUser.Attributes["fullName"].Value))
                {
                    throw new Exception(String.Format("Cannot add user if the fullName property is null or empty, User Name: {0} ", workFlowUser.Attributes["userName"].Value));
                }

                // Global properties
                workFlowUser.IdWorkitem = 0;
                workFlowUser.IdUser = 1;
                // The value returned by Add(true) is taken as the new user id, and the
                // organization link below depends on it.
                var newUserId = Convert.ToInt32(workFlowUser.Add(true));
                UserManager.AddOrganization(newUserId, OrganizationGuid);
                return newUserId;
            }
        }

        /// <summary>
        /// Created once on first use and reused for later AddEntity calls on this instance.
        /// </summary>
        private IUserManager UserManager => _userManager ?? (_userManager = _userManagerFactory.CreateUserManager());

        /// <summary>
        /// Queried only while the cached value is still Guid.Empty and an organization id is known;
        /// with no organization id, Guid.Empty is returned.
        /// </summary>
        private Guid OrganizationGuid
        {
            get
            {
                if (_organizationGuid == Guid.Empty && !string.IsNullOrEmpty(_idOrganization))
                {
                    _organizationGuid = _ldapData.GetOrganizationGuid(Convert.ToInt32(_idOrganization));
                }

                return _organizationGuid;
            }
        }

        /// <summary>
        /// Get the values to sync with the entity
        /// </summary>
        /// <param name="result">Directory Entry</param>
        /// <param name="prirenorUser">PrireNor user</param>
        /// <returns>Dictionary with the values to update</returns>
        private Dictionary<string, string> GetResultValues(ILDAPUser result, DataRowView prirenorUser, LdapEnvironment Configuration)
        {
            // Returns only the values that differ from the existing row, or every non-empty mapped
            // value for a new user, keyed by PrireNor property.
            var ldapAttributes = new Dictionary<string, string>();
            try
            {
                // check if the username is the same in LDAP and PrireNor
                if (prirenorUser == null || prirenorUser.Row["userName"].ToString() != result.GetUserAttribute(Configuration.UserAccountProperty)[0].ToString())
                {
                    ldapAttributes.Add("userName", result.GetUserAttribute(Configuration.UserAccountProperty)[0].ToString());
                }
            }
            catch (Exception ex)
            {
                LogLdapError(string.Format("Error General options - User property: '{0}'", Configuration.UserAccountProperty) + ex.Message);
            }

            // Throws when no fullName mapping is configured; ChangeUserRegister catches the
            // exception and logs it.
            ValidateMandatoryClaims(Configuration);

            foreach (var claim in Configuration.Claims)
            {
                var prirenorProperty = claim.Key;
                var ldapProperty = claim.Value;

                string ldapValue = string.Empty;
                try
                {
                    // Only the first attribute value is used; a missing or empty attribute leaves
                    // ldapValue empty.
                    if (result.GetUserAttribute(ldapProperty) != null && result.GetUserAttribute(ldapProperty).Count > 0)
                    {
                        ldapValue = result.GetUserAttribute(ldapProperty) != null ? result.GetUserAttribute(ldapProperty)[0].ToString() : string.Empty;
                    }
                }
                catch (Exception ex)
                {
                    LogLdapError($"LDAP Mappings. PrireNor Property: '{prirenorProperty}' LADP Property: '{ldapProperty + ex.Message}'");
                }

                // Empty directory values are never added to the result, so an attribute cleared in
                // LDAP keeps its old value in PrireNor.
                if (prirenorUser == null || ldapValue != prirenorUser.Row[prirenorProperty].ToString())
                {
                    if (!ldapAttributes.ContainsKey(prirenorProperty) && ldapValue.Length > 0)
                    {
                        // For the domain mapping, the raw value is replaced by GetDomain's result;
                        // for example, "CORP\jsmith" becomes "CORP" when no domain is configured.
                        if (claim.Key == "domain")
                        {
                            ldapValue = GetDomain(result, Configuration);
                        }

                        ldapAttributes.Add(prirenorProperty, ldapValue);
                    }
                }
            }

            return ldapAttributes;
        }

        private void ValidateMandatoryClaims(LdapEnvironment Configuration)
        {
            //Checking for null or empty values
            if (!Configuration.Claims.ContainsKey("fullName") || UtilCommons.IsNull(Configuration.Claims["fullName"]) || UtilCommons.IsEmpty(Configuration.Claims["fullName"]))
            {
                throw new Exception(String.Format("Error attributes mappings: Mandatory fullName property is null or empty"));
            }
        }

        /// <summary>
        /// Queues removal of the "EI" and "EIR" entries keyed "idEnt-idUser", for example "5-42",
        /// from both the operational and the global caches.
        /// </summary>
        private static void RefreshEntityUserCache(AsynchCacheManager cacheManager, int idEnt, int idUser)
        {
            var key = String.Format("{0}-{1}", idEnt, idUser);
            cacheManager.AddCacheCommand(new OperationalCacheCommand(ECacheOperation.Remove, "EI", key, null));
            cacheManager.AddCacheCommand(new GlobalCacheCommand(ECacheOperation.Remove, "EI", key, null));
            cacheManager.AddCacheCommand(new OperationalCacheCommand(ECacheOperation.Remove, "EIR", key, null));
            cacheManager.AddCacheCommand(new GlobalCacheCommand(ECacheOperation.Remove, "EIR", key, null));
        }

        /// <summary>
        /// Queues wildcard removals of the user-related global cache regions and the entries keyed
        /// by idEnt; the "USGRP"/"ALL" command adds the value "1" instead of removing.
        /// </summary>
        private static void RefreshUsersCache(AsynchCacheManager cacheManager, int idEnt)
        {
            cacheManager.AddCacheCommand(new GlobalCacheCommand(ECacheOperation.Remove, "USR", "*", null));
            cacheManager.AddCacheCommand(new GlobalCacheCommand(ECacheOperation.Remove, "UNI", "*", null));
            cacheManager.AddCacheCommand(new GlobalCacheCommand(ECacheOperation.Remove, "UAUTHUserCredential", "*", null));
            cacheManager.AddCacheCommand(new GlobalCacheCommand(ECacheOperation.Remove, "UAUTH", "*", null));
            cacheManager.AddCacheCommand(new GlobalCacheCommand(ECacheOperation.Remove, "CAT", "*", null));
            cacheManager.AddCacheCommand(new GlobalCacheCommand(ECacheOperation.Remove, "APP", "*", null));
            cacheManager.AddCacheCommand(new GlobalCacheCommand(ECacheOperation.Remove, "APPAUTH", "*", null));
            cacheManager.AddCacheCommand(new GlobalCacheCommand(ECacheOperation.Remove, "WFCLSAUTH", "*", null));
            cacheManager.AddCacheCommand(new GlobalCacheCommand(ECacheOperation.Add, "USGRP", "ALL", "1"));
            cacheManager.AddCacheCommand(new GlobalCacheCommand(ECacheOperation.Remove, "USRMGR", "DOMAINS", null));
            cacheManager.AddCacheCommand(new GlobalCacheCommand(ECacheOperation.Remove, "USRMGR", "ALLDOMAINS", null));
            cacheManager.AddCacheCommand(new GlobalCacheCommand(ECacheOperation.Remove, "UAUTH", "UserCount", null));
            cacheManager.AddCacheCommand(new GlobalCacheCommand(ECacheOperation.Remove, "EC", idEnt.ToString(CultureInfo.InvariantCulture), null));
            cacheManager.AddCacheCommand(new GlobalCacheCommand(ECacheOperation.Remove, "EEC", idEnt.ToString(CultureInfo.InvariantCulture), null));
            cacheManager.AddCacheCommand(new GlobalCacheCommand(ECacheOperation.Remove, "ET", idEnt.ToString(CultureInfo.InvariantCulture), null));
        }

        /// <summary>
        /// Finds rows on the view's sort columns with lowercased values. Case sensitivity is turned
        /// off for the search and the table's previous setting is restored afterwards.
        /// </summary>
        private static DataRowView[] FindRows(DataView dvEntities, string userName, string domain)
        {
            bool caseSensitive = dvEntities.Table.CaseSensitive;
            dvEntities.Table.CaseSensitive = false;
            DataRowView[] rows = dvEntities.FindRows(new object[] { userName.ToLower(), domain.ToLower() });
            dvEntities.Table.CaseSensitive = caseSensitive;
            return rows;
        }

        /// <summary>
        /// Writes each error both to the LDAP log and to the event log as a warning, prefixed with
        /// "LDAP Sync:".
        /// </summary>
        private void LogLdapError(string errorMessage)
        {
            LDAPLogger.SetLDAPLogError(errorMessage);
            _eventLogService.WriteErrorInEventLog("LDAP Sync:\t" + errorMessage, EventLogEntryType.Warning);
        }

        /// <summary>
        /// Calculates the domain for a LDAP User
        /// </summary>
        /// <param name="ldapUser">LDAP User</param>
        /// <returns>Domain string</returns>
        private string GetDomain(ILDAPUser ldapUser, LdapEnvironment curConfiguration)
        {
            string domain = string.Empty;

            // first look for a default value
            if (curConfiguration.Domain != null && curConfiguration.Domain != string.Empty)
            {
                domain = curConfiguration.Domain;
            }
            else if (ldapUser != null && curConfiguration.Claims.ContainsKey("domain"))
            {
                // has LDAP user attribute mapping
                domain = ldapUser.GetUserAttribute(curConfiguration.Claims["domain"])?[0].ToString();

                if (domain == null)
                {
                    return string.Empty;
                }

                // split domain
                if (domain.Contains("\\"))
                {
                    // "CORP\jsmith" gives "CORP" (the part before the backslash), while
                    // "jsmith@corp" gives "corp" (the part after the at sign).
                    domain = domain.Split('\\')[0];
                }
                else if (domain.Contains("@"))
                {
                    // Split domain
                    domain = domain.Split('@')[1];
                }
            }
            else if (curConfiguration.Defaults.ContainsKey("domain"))
            {
                domain = curConfiguration.Defaults["domain"];
            }
            return domain;
        }
    }
}
