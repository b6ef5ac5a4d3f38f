/*
 * Synchronizes the WFUSER user table with accounts read from an LDAP directory. Merge reads the
 * LDAP configuration and searches the directory with GetUsers. It indexes the results by a
 * lowercased "username|domain" key and loads existing users into a DataView sorted by username and
 * domain. It can then disable and re-enable existing users through ChangeUserStatus, and finally
 * creates or updates one user per search result in SynchronizeUsers. Attribute values go from LDAP
 * through the Claims map (target attribute to LDAP property name) into a dictionary of values that
 * AddEntity or UpdateEntity writes. A per-run LicenseManager limits how many users may be enabled,
 * and cache removals are queued on an AsynchCacheManager that Merge starts before the run and
 * joins after it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.DirectoryServices;
using System.Globalization;
using System.Linq;
using Prirenor.Diagnostics.Collector;
using Prirenor.Injection;
using ServiceLocator = Prirenor.Injection.ServiceLocator;
using Prirenor.Injection.Attributes;
using Prirenor.Interfaces.Licensing;
using Prirenor.Interfaces.Licensing.Model;
using Prirenor.LDAP.Logger;
using Prirenor.MD.Services.Organizations;
using Prirenor.Metadata;
using Prirenor.Metadata.Cache;
using Prirenor.Metadata.Configuration;
using Prirenor.Metadata.Configuration.Environment;
using Prirenor.Metadata.Interfaces;
using Prirenor.Metadata.LDAP;
using Prirenor.Settings;
using Prirenor.UtilCommon;
using Prirenor.UtilCommon.Logger.EventLogCore;
using PrireNor.Cache;
using PrireNor.Commons;
using PrireNor.EntityManager;
using PrireNor.EntityManager.DA;
using PrireNor.Log;
using PrireNor.Organization;

namespace Prirenor.LDAP
{
    /// <summary>
    /// The instance fields below cache the organization id, its Guid and the user manager, so these
    /// values persist for as long as this instance is reused within its scope.
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope =  LifetimeScopeType.LifetimeScoped)]
    internal class Merger : IMerger
    {
        /// <summary>
        /// Gives access to the LDAP configuration per environment; both public properties read it
        /// through the environment type stored in _prirenorInfoManager.
        /// </summary>
        readonly IMetadataManager _metadataManager;
        readonly IUserManagerFactory _userManagerFactory;
        /// <summary>
        /// Data access for the directory sync: organization Guid lookup, user updates and batched
        /// changes to the enabled flag.
        /// </summary>
        readonly ILDAPData _ldapData;
        readonly ICacheManager _cacheManager;
        readonly IPrirenorInfoManager _prirenorInfoManager;
        readonly IStakeholderHelper _stakeholderHelper;
        readonly IEventLogService _eventLogService;

        /// <summary>
        /// Set by GetLdapOrganization during Merge; OrganizationGuid needs it before it can resolve
        /// anything.
        /// </summary>
        string _idOrganization;
        IUserManager _userManager;
        /// <summary>
        /// Guid.Empty means not resolved yet; once set it is kept for the lifetime of this
        /// instance.
        /// </summary>
        Guid _organizationGuid;
        bool _syncFinished;

        /// <summary>
        /// Property that indicate if check if the LDAP sync finished
        /// </summary>
        public bool SyncFinished
        {
            // Each read recomputes the flag from the cache, so a value stored through the setter
            // is overwritten on the next get.
            get
            {
                // Enum.Parse throws if the stored environment type text is not a member name of
                // EnvironmentType.
                var env = (EnvironmentType)Enum.Parse(typeof(EnvironmentType), _prirenorInfoManager.GetValue(PrirenorInfoKeys.EnvironmentType));

                // To sync finished, the ldap information must be in LDAP Server a database.
                _syncFinished = !_metadataManager.GetIsCacheNullLDAPCONF(env, _cacheManager);

                return _syncFinished;
            }

            set
            {
                // Only stores the value; the getter does not read it back.
                _syncFinished = value;
            }
        }

        /// <summary>
        /// Setings about how process synchronization
        /// </summary>
        public LdapEnvironment Configuration
        {
            // A new configuration object is fetched on every access, so Merge reads it once and
            // passes that instance along; later changes such as the Url case fix and the Defaults
            // initialization apply only to that instance.
            get
            {
                var env = (EnvironmentType)Enum.Parse(typeof(EnvironmentType), _prirenorInfoManager.GetValue(PrirenorInfoKeys.EnvironmentType));

                var conf = _metadataManager.GetConfiguration(env, _cacheManager);

                return conf;
            }
        }

        /// <summary>
        /// UserManager
        /// </summary>
        private IUserManager UserManager
        {
            // Created on first use; later calls reuse the same user manager.
            get { return _userManager ?? (_userManager = _userManagerFactory.CreateUserManager()); }
        }

        /// <summary>
        /// Gets the organization on demand
        /// </summary>
        private Guid OrganizationGuid
        {
            // Resolves the Guid lazily, and only after GetLdapOrganization has stored an
            // organization id.
            get
            {
                if (_organizationGuid == Guid.Empty && !String.IsNullOrEmpty(_idOrganization))
                {
                    // The stored id must be numeric text; Convert.ToInt32 throws otherwise, for
                    // example for a non-numeric DefaultLDAPOrganization setting.
                    _organizationGuid = _ldapData.GetOrganizationGuid(Convert.ToInt32(this._idOrganization));
                }
                return _organizationGuid;
            }
        }

        /// <summary>
        /// License Manager
        /// Created on per process basis, so it is not reused as a singleton
        /// </summary>
        private class LicenseManager
        {
            /// <summary>
            /// Null until first read through License, and again after Refresh.
            /// </summary>
            private LicenseGroup _license;
            /// <summary>
            /// Remaining licensed activations for a limited license; it is meaningless while the
            /// license is unlimited.
            /// </summary>
            private int _numAvailableLicenses;

            /// <summary>
            /// Try to request a license that we can use to activate a user
            /// </summary>
            internal bool TryLicensingUser()
            {
                // Reading License here also loads the license on first use, and that load fills
                // _numAvailableLicenses before the count is checked below.
                if (License.IsUnlimited)
                {
                    //We can always add more licensed users...
                    return true;
                }

                // Example: NumLicenses = 2 gives true, true, then false for every later call until
                // Refresh.
                if (_numAvailableLicenses > 0)
                {
                    --_numAvailableLicenses;
                    return true;
                }
                else
                {
                    // Keeps the counter at zero so repeated refusals cannot drive it negative.
                    _numAvailableLicenses = 0;
                    return false;
                }
            }

            /// <summary>
            /// Forces the next TryLicensingUser to query the licensing runtime again rather than
            /// continue from the current count.
            /// </summary>
            internal void Refresh()
            {
                _license = null;
                _numAvailableLicenses = 0;
            }

            private LicenseGroup License
            {
                get
                {
                    // The licensing runtime is queried once per LicenseManager instance, or once
                    // after each Refresh.
                    if (_license == null)
                    {
                        // Performance: singleton per process
                        var licensingRuntime = ServiceLocator.GlobalLazyComponentForLegacyCode<ILicensingRuntime>.Service;
                        _license = licensingRuntime.CanAddGroupOfUsers();
                        // An unlimited license never fills the counter, because TryLicensingUser
                        // returns true before looking at it.
                        if (!_license.IsUnlimited)
                        {
                            _numAvailableLicenses = _license.NumLicenses;
                        }
                    }
                    return _license;
                }
            }
        }
        /// <summary>
        /// Constructor
        /// </summary>
        public Merger(ILDAPData ldapData,
            IUserManagerFactory userManagerFactory,
            IMetadataManager metadataManager,
            ICacheManager cacheManager,
            IPrirenorInfoManager metadataRelationalFacade,
            IStakeholderHelper stakeholderHelper,
            IEventLogService eventLogService)
        {
            // Only stores the dependencies; configuration, license and organization data are all
            // read later, during Merge.
            this._ldapData = ldapData;
            this._userManagerFactory = userManagerFactory;
            this._metadataManager = metadataManager;
            this._cacheManager = cacheManager;            
            this._prirenorInfoManager = metadataRelationalFacade;
            this._stakeholderHelper = stakeholderHelper;
            this._eventLogService = eventLogService;
        }

        /// <summary>
        /// Performs merge between LDAP and Prirenor's cache
        /// </summary>
        public void Merge()
        {
            // Read once so that all helpers work on the same configuration object and see its
            // in-place changes.
            var ldapConfiguration = this.Configuration;

            //Start async cache manager
            var asynchCacheManager = new AsynchCacheManager();
            // Cache commands queued during the run are handled by this manager; the finally block
            // ends it and waits for it with Join.
            asynchCacheManager.BeginProcess();

            // Both early returns and exceptions still pass through the finally block, so the
            // global flags are always removed and the cache manager is always joined.
            try
            {
                PrirenorDiagnostics.Start();
                // Marks a synchronization as running in the global cache for the duration of the
                // merge; it is removed again in finally.
                CCacheManager.GlobalCache.Add("LDAP_SYNCHRONIZATION_RUNNING", "LDAP_SYNCHRONIZATION_RUNNING", 1);

                // Added here and removed in finally, so the entry exists only while the merge
                // runs.
                CCacheManager.GlobalCache.Add("EMAC", "Allow", 0);
                // Opens a diagnostic event that carries the URL, user name and sync hour and ends
                // when the using block exits.
                using (((DiagnosticEvent)(BATime)"LDAPSync")
                                    ["URL", ldapConfiguration.Url]
                                    ["Username", ldapConfiguration.Username]
                                    ["SyncHour", ldapConfiguration.SyncHour])
                {
                    //Create Licence Manager
                    var licenseManager = new LicenseManager();

                    // Validate if url is empty
                    if (string.IsNullOrEmpty(ldapConfiguration.Url))
                    {
                        // Nothing has been read yet, so returning here leaves all users untouched.
                        LogLdapError(@"Cannot start the merge, no LDAP path defined");
                        return;
                    }

                    if (!ldapConfiguration.Url.StartsWith("LDAP"))
                    {
                        LogLdapError(@"Invalid protocol in LDAP Path. It must be LDAP");
                        return;
                    }

                    // AddEntity and GetDomain read Defaults, so a null value is replaced with an
                    // empty dictionary before any user is processed.
                    if (ldapConfiguration.Defaults == null)
                    {
                        ldapConfiguration.Defaults = new Dictionary<string, string>();
                    }

                    // Starts merging logging
                    LDAPLogger.SetLDAPLogInfo("Starting merge with " + ldapConfiguration.Url);

                    //get list users from ldap
                    var results = this.GetUsers(ldapConfiguration);

                    // Get user search results
                    var userSearchResults = this.GetUserSearchResults(results, ldapConfiguration);

                    // results is null when GetUsers failed, and reading Count then throws into the
                    // catch below.
                    LDAPLogger.SetLDAPLogInfoIdent("Users in LDAP: " + results.Count, 1);

                    //get Prirenor Users
                    var entityWfUser = CEntityManager.GetEntity("WFUSER");
                    // The view is sorted by username and domain, which the FindRows lookups in the
                    // status change and sync steps depend on.
                    var dvEntities = GetPrirenorUsers(entityWfUser);

                    // Must run before SynchronizeUsers, because AddEntity uses OrganizationGuid,
                    // which needs the organization id set here.
                    this.GetLdapOrganization();

                    // Changes status of users
                    this.ChangeUserStatus(dvEntities, userSearchResults, entityWfUser, asynchCacheManager, licenseManager, ldapConfiguration);

                    // Refreshes licenses
                    licenseManager.Refresh();

                    // Counts the rows in the view as loaded, before any user added by
                    // SynchronizeUsers.
                    LDAPLogger.SetLDAPLogInfoIdent(
                        "Users in PrireNor: " +
                            dvEntities.Count.ToString(CultureInfo.InvariantCulture), 1);
                    // Runs after the status pass, so users it creates or updates are matched
                    // against the same view that ChangeUserStatus used.
                    this.SynchronizeUsers(results, dvEntities, entityWfUser, licenseManager, asynchCacheManager, ldapConfiguration);

                    //dispose
                    dvEntities.Dispose();
                    // Only disposed on the success path; after an exception the view and the
                    // search results are not disposed here.
                    results.Dispose();

                    //Ends merging logging
                    LDAPLogger.SetLDAPLogInfo("Ending merge with " + ldapConfiguration.Url);
                }
            }
            catch (Exception ex)
            {
                // The inner exception message is preferred when present, because it usually holds
                // the underlying directory or data error.
                PrirenorDiagnostics.ReportException(ex);
                if (ex.InnerException != null)
                {
                    LDAPLogger.SetLDAPLogError("Error doing Merge - Message error: " + ex.InnerException.Message.ToString(CultureInfo.InvariantCulture));
                }
                else
                {
                    LDAPLogger.SetLDAPLogError("Error doing Merge - Message error: " + ex.Message);
                }
            }
            finally
            {
                // Commits any log transaction left open by the steps above, whether the merge
                // succeeded or not.
                if (CLogManager.getInstance().inTransaction)
                    CLogManager.getInstance().commitLogTransaction();

                // Removal order mirrors the Add calls at the start of the try block.
                CCacheManager.GlobalCache.Remove("EMAC", "Allow");
                CCacheManager.GlobalCache.Remove("LDAP_SYNCHRONIZATION_RUNNING", "LDAP_SYNCHRONIZATION_RUNNING");
                // EndProcess followed by Join waits for the queued cache commands before the merge
                // returns.
                asynchCacheManager.EndProcess();
                asynchCacheManager.Join();
                PrirenorDiagnostics.Finish();
            }
        }

        /// <summary>
        /// Active Directory
        /// </summary>
        private SearchResultCollection GetUsers(LdapEnvironment Configuration)
        {
            // Declared outside the try block so that finally can release whatever was created
            // before a failure.
            DirectoryEntry entry = null;
            DirectorySearcher searcher = null;
            try
            {
                Configuration.Url = Configuration.Url.Substring(0, 4).ToUpper() + Configuration.Url.Substring(4, Configuration.Url.Length - 4);

                // Create Directory Entry
                if (string.IsNullOrEmpty(Configuration.Username) || string.IsNullOrEmpty(Configuration.Password))
                {
                    // Anonymous binding is used when either the username or the password is
                    // missing.
                    entry = new DirectoryEntry(Configuration.Url, null, null, AuthenticationTypes.Anonymous);
                }
                else
                {
                    //Create Directory Entry
                    entry = new DirectoryEntry(Configuration.Url, Configuration.Username, PrireNor.Commons.Encryption.DecryptString(Configuration.Password));
                }

                // Create Directory Searcher
                searcher = new DirectorySearcher(entry);

                // A filter prefixed with "F:" is passed through raw; otherwise an empty filter or
                // the standard person filter written with different spacing or casing is replaced
                // by the canonical person filter, and any other filter is used as it stands.
                string filter = Configuration.Filter;
                // Set directorySearcher filter
                if (filter != null && filter.StartsWith("F:"))
                {
                    // Example: "F:(cn=a*)" becomes "(cn=a*)" with no further normalization.
                    filter = filter.Substring(2);
                }
                else
                {
                    // Spaces are removed from both sides before a case-insensitive compare, so "(&
                    // (objectClass=User) (objectCategory=person))" also matches.
                    if (string.IsNullOrEmpty(filter) || filter.Replace(" ", "").Equals("(&(objectClass=user)(objectCategory=Person))".Replace(" ", ""), StringComparison.InvariantCultureIgnoreCase))
                    {
                        filter = "(&(objectClass=user)(objectCategory=Person))";
                    }
                }

                // Setting PageSize below turns on paged search, which lets FindAll return more
                // entries than a single server page.
                searcher.Filter = filter;

                // Elements per page
                searcher.PageSize = CSettingsFactory.Settings.GetValue("LDAPPageSize", 100000);

                // Minimum properties to get
                searcher.PropertiesToLoad.Add(Configuration.UserAccountProperty);
                // Only the account property and the mapped LDAP properties are loaded, so
                // GetResultValues and GetDomain can read nothing else from the results.
                if (Configuration.Claims != null)
                {
                    foreach (KeyValuePair<string, string> equalproperty in Configuration.Claims)
                    {
                        searcher.PropertiesToLoad.Add(equalproperty.Value);
                    }
                }
                else
                {
                    LogLdapError("There aren't attribute mappings defined");
                }

                // The returned collection outlives the searcher disposed in finally; Merge
                // disposes it after synchronizing.
                return searcher.FindAll();
            }
            catch (Exception ex)
            {
                // Any failure in binding, filtering or searching is logged, and null is returned
                // instead of throwing.
                string msg;
                if (ex.InnerException != null)
                {
                    msg = "Error get users - Message error: " + ex.InnerException.Message.ToString(CultureInfo.InvariantCulture);
                }
                else
                {
                    msg = "Error get users - Message error: " + ex.Message;
                }
                LogLdapError(msg);
                return null;
            }
            finally
            {
                // Runs on both success and failure, closing the bind and releasing the searcher.
                if (entry != null)
                {
                    entry.Close();
                    entry.Dispose();
                }

                if (searcher != null)
                {
                    searcher.Dispose();
                }
            }
        }

        /// <summary>
        /// Adds LDAP error log and writes into the Event Log
        /// </summary>
        private void LogLdapError(string errorMessage)
        {
            // Each error goes both to the LDAP log and to the event log, where it is written with
            // the Warning entry type.
            LDAPLogger.SetLDAPLogError(errorMessage);
            this._eventLogService.WriteErrorInEventLog(
                "LDAP Sync:\t" + errorMessage, EventLogEntryType.Warning);
        }

        /// <summary>
        /// Syncronize users between LDAP and Prirenor's user ofrmats
        /// </summary>
        /// <param name="results">Results from LDAP</param>
        /// <param name="dvEntities">Results from Prirenor</param>
        /// <param name="entityWfUser">Metadata</param>
        /// <param name="licenseManager">License manager</param>
        private void SynchronizeUsers(
            SearchResultCollection results,
            DataView dvEntities,
            CEntity entityWfUser,
            LicenseManager licenseManager,
            AsynchCacheManager cacheManager,
            LdapEnvironment Configuration)
        {
            // Each search result is matched against existing users and then created or updated
            // independently of the others.
            foreach (SearchResult ldapUser in results)
            {
                // A result without the account property ends the whole loop, not just this entry,
                // so later results are not synchronized.
                if (ldapUser.Properties[Configuration.UserAccountProperty].Count == 0)
                {
                    return;
                }
                // Only the first value of the account property is used as the user name.
                var userName = ldapUser.Properties[Configuration.UserAccountProperty][0].ToString();
                // Results with no resolvable domain are skipped; GetUserSearchResults has already
                // logged them as a group.
                var domain = GetDomain(ldapUser, Configuration);
                if (String.IsNullOrEmpty(domain))
                {
                    continue;
                }
                // Narrows the view to this user, doubling single quotes so that names such as
                // O'Neil keep the filter expression valid.
                dvEntities.RowFilter = @"domain = '" + domain.Replace("'", "''") + "' AND username = '" + userName.Replace("'", "''") + "'";

                // FindRows searches only the rows that pass the RowFilter set above, and it is
                // case-insensitive.
                var rows = FindRows(dvEntities, userName, domain);

                // The idUser column is passed on so that ChangeUserRegister can read the id of a
                // matched user.
                var idUserColumn = dvEntities.Table.Columns["idUser"];

                // Passing the matched row lets GetResultValues keep only values that differ from
                // the stored ones; with no match every mapped value is returned.
                var attributeValues = this.GetResultValues(ldapUser, rows.Length > 0 ? rows[0] : null, Configuration);

                // Per-user errors are caught inside ChangeUserRegister, so a failing user does not
                // stop the loop.
                ChangeUserRegister(rows, idUserColumn, entityWfUser, domain, userName, attributeValues, cacheManager, licenseManager, Configuration);
            }
        }

        /// <summary>
        /// Gets the domain name
        /// </summary>
        private string GetDomain(SearchResult searchResult, LdapEnvironment Configuration)
        {
            // Source order: configured Domain first, then the LDAP property mapped by the "domain"
            // claim, then Defaults["domain"], and otherwise an empty string.
            var domain = string.Empty;
            // A non-empty configured Domain wins, even when the entry carries its own domain
            // value.
            if (Configuration.Domain != null && Configuration.Domain != string.Empty)
            {
                domain = Configuration.Domain;
            }
            else if (searchResult != null && Configuration.Claims.ContainsKey("domain"))
            {
                // Requires Claims to be non-null and the mapped property to have at least one
                // value; otherwise the lookup throws.
                domain = searchResult.Properties[Configuration.Claims["domain"]][0].ToString();

                // Example: "CORP\jdoe" yields "CORP".
                if (domain.Contains(@"\"))
                {
                    domain = domain.Split('\\')[0];
                }
                else if (domain.Contains(@"@"))
                {
                    // Example: "jdoe@corp" yields "corp"; a value with neither separator is
                    // returned unchanged.
                    domain = domain.Split('@')[1];
                }
            }
            else if (Configuration.Defaults.ContainsKey("domain"))
            {
                // Also reached when searchResult is null, which is how AddEntity asks for the
                // default domain.
                domain = Configuration.Defaults["domain"];
            }

            return domain;
        }

        /// <summary>
        /// Adds/updated users in the DB
        /// </summary>
        private void ChangeUserRegister(
            DataRowView[] entityRows,
            DataColumn idUserColumn,
            CEntity entityWfUser,
            string domain,
            string userName,
            Dictionary<string, string> ldapAttributes,
            AsynchCacheManager cacheManager,
            LicenseManager licenseManager,
            LdapEnvironment Configuration)
        {
            // Any failure for this user is logged and swallowed, so the caller continues with the
            // next search result.
            try
            {
                // entityRows comes from FindRows, so an empty array means no existing user matches
                // this username and domain.
                var userExists = entityRows.Length != 0;
                var idUser = 0;

                // Only read in the update branch, to decide whether the change is written to the
                // entity log.
                var isWFLogActive = CEntityManager.GetEntity(1).Logged;

                LDAPLogger.SetLDAPLogInfoIdent("User " + domain + @"/" + userName + (userExists ? "" : " not") + " exists in PrireNor", 1);
                // A new user is created from defaults and LDAP values, subject to the license
                // check in AddEntity.
                if (!userExists)
                {
                    LDAPLogger.SetLDAPLogInfoIdent("User " + domain + @"/" + userName + " will be created in PrireNor", 1);

                    // add entity
                    idUser = AddEntity(ldapAttributes, licenseManager, Configuration);
                    LDAPLogger.SetLDAPLogInfoIdent("User " + domain + @"/" + userName + " was created in PrireNor", 1);
                }
                else
                {
                    // Only the first matching row is used.
                    idUser = Convert.ToInt32(entityRows[0].Row[idUserColumn]);

                    // An empty dictionary means that GetResultValues found nothing different, so
                    // no update or change log entry is written.
                    if (ldapAttributes.Count > 0)
                    {
                        LDAPLogger.SetLDAPLogInfoIdent("User " + domain + @"/" + userName + " will be updated in PrireNor", 1);

                        //Update User
                        this.UpdateEntity(idUser, ldapAttributes);

                        //Cache Refresh 
                        RefreshEntityUserCache(cacheManager, entityWfUser.Id, idUser);

                        LDAPLogger.SetLDAPLogInfoIdent("User " + domain + @"/" + userName + " was updated in PrireNor", 1);

                        // Builds the logged values from the new LDAP values, keyed by each
                        // attribute's QuotedSource, and passes them to LogUpdateEntityUser.
                        if (isWFLogActive)
                        {
                            // Log update entity
                            var preUpdatedAttributes = new Dictionary<string, CAttribData>(ldapAttributes.Count);
                            // A fresh WFUSER entity is used only as a template for attribute
                            // metadata and is disposed once the values are built.
                            using (var userEntity = CEntityManager.GetEntity("WFUSER"))
                            {
                                // Add the attributes 
                                foreach (var atts in ldapAttributes)
                                {
                                    // ldapAttributes keys are attribute sources, so they are
                                    // matched on Source; keys without a matching attribute, such
                                    // as an unmapped "userName", are skipped.
                                    var userEntityAttributeKey = this.GetAttributeBySource(userEntity.Attributes, atts.Key);

                                    if (string.IsNullOrEmpty(userEntityAttributeKey))
                                    {
                                        continue;
                                    }

                                    // Sets the new LDAP value on the template attribute so the
                                    // CAttribData below captures it.
                                    var entityAttribute = userEntity.Attributes[userEntityAttributeKey];
                                    entityAttribute.Value = atts.Value;

                                    // Add attribute to previousValues hashtable
                                    var tmpAttData = new CAttribData(userEntity.Source, userEntity.Id, entityAttribute.Id, entityAttribute.Value, entityAttribute.Type, entityAttribute.MaxLength, entityAttribute.Source);
                                    // Add throws on duplicate keys; this relies on each source
                                    // resolving to a distinct attribute.
                                    preUpdatedAttributes.Add(entityAttribute.QuotedSource, tmpAttData);
                                }
                            }

                            // The trailing 0 and 1 arguments match the IdWorkitem and IdUser
                            // values AddEntity sets before saving.
                            CEntityDA.LogUpdateEntityUser(idUser, preUpdatedAttributes, 0, 1);
                        }
                    }
                    else
                    {
                        LDAPLogger.SetLDAPLogInfoIdent("User " + domain + @"/" + userName + ". Nothing to update", 1);
                    }
                }

                //Cache Refresh
                RefreshUsersCache(cacheManager, entityWfUser.Id);

                // Runs for both new and existing users, even when nothing was updated.
                this._stakeholderHelper.LinkUserToStakeholder(idUser);
            }
            catch (Prirenor.LDAP.ExceptionManagement.LDAPException lex)
            {
                // A directory exception is reported with the user name so that the failing account
                // can be found.
                this.LogLdapError("Error processing user " + userName + ", " + lex.Message);
            }
            catch (Exception ex)
            {
                // The general path logs the message and the stack trace as two separate entries.
                this.LogLdapError("Error Message: " + ex.Message);
                this.LogLdapError("Error StackTrace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Change user status (Active/Inactive) depending if it's on the LDAP
        /// </summary>
        /// <param name="dvEntities">Prirenor users</param>
        /// <param name="userSearchResults">LDAP users</param>
        /// <param name="entityWfUser">Entity</param>
        /// <param name="cacheManager">Cache manager</param>
        /// <param name="licenseManager">Licene manager</param>
        private void ChangeUserStatus(DataView dvEntities,
           Dictionary<string, SearchResult> userSearchResults,
           CEntity entityWfUser,
           AsynchCacheManager cacheManager,
           LicenseManager licenseManager,
           LdapEnvironment Configuration)
        {
            // The disable and enable passes run only when the setting is the exact lowercase text
            // "true"; any other value leaves existing users' status unchanged.
            if (CSettingsFactory.Settings["ValidateDisabledUsersLDAP"] == "true")
            {
                DisabledUsersNotInLDAP(dvEntities, userSearchResults, entityWfUser, cacheManager, Configuration);

                // Runs after the disable pass on the same view and uses licenses only for users
                // that exist in LDAP and are currently disabled.
                EnablePrireNorUsersThatExistInLDAP(dvEntities, userSearchResults, licenseManager);
            }
        }

        /// <summary>
        /// Gets the Prirenor's user
        /// </summary>
        /// <param name="entityWfUser">Entity</param>
        private static DataView GetPrirenorUsers(CEntity entityWfUser)
        {
            // Drops the cached "ET" entry for this entity before reading, so the table reflects
            // current data.
            CCacheManager.GlobalCache.Remove("ET", entityWfUser.Id.ToString());

            // Get all prirenor users
            using (DataTable dtEntities = entityWfUser.GetDataTable("*"))
            {
                // Set case sensitive = false in order to compare strings with no cares about string case
                dtEntities.CaseSensitive = false;
                // Sorting on "username, domain" is what lets DataView.FindRows take keys in that
                // order; CaseSensitive = false above makes matches ignore case.
                var dvEntities = new DataView(dtEntities, null, "username, domain",
                    DataViewRowState.CurrentRows);
                return dvEntities;
            }
        }

        /// <summary>
        /// Gets the prirenor oganization to asign the new users
        /// </summary>
        private void GetLdapOrganization()
        {
            //bring the default name of the organization assigned to the merge and if it does not exist choose one;
            string defaultLDAPOrganization = UtilCommons.NullToString(CSettingsFactory.Settings["DefaultLDAPOrganization"], "");

            // A configured DefaultLDAPOrganization is taken as the organization id without
            // checking that it exists.
            if (defaultLDAPOrganization.Length > 0)
            {
                _idOrganization = defaultLDAPOrganization;
            }
            else
            {
                // Without a setting, the first idOrg row returned is used; an empty ORG table
                // makes Rows[0] throw.
                CEntity entityORG = CEntityManager.GetEntity("ORG");
                var dtOrg = entityORG.GetDataTable("idOrg");
                // Stores the id as text; OrganizationGuid converts it to an integer when resolving
                // the Guid.
                _idOrganization = dtOrg.Rows[0].ItemArray[0].ToString();
            }
        }

        /// <summary>
        /// Adds an LDAP user to the idUser wfUser table
        /// </summary>
        /// <param name="ldapAttributes">Aditional user atributes get from LDAP</param>
        private void UpdateEntity(int idUser, Dictionary<string, string> ldapAttributes)
        {
            // Passes the changed-values dictionary straight to the data layer; its keys are
            // attribute sources or "userName".
            _ldapData.UpdateUser(idUser, ldapAttributes);
        }

        /// <summary>
        /// Adds an LDAP user to the Biagi user table
        /// </summary>
        /// <param name="ldapAttributes">LDAP additional attributes</param>
        private int AddEntity(Dictionary<string, string> ldapAttributes, LicenseManager licenseManager, LdapEnvironment Configuration)
        {
            // A fresh WFUSER entity is filled in and saved as the new user, then disposed.
            using (var entityWfUser = CEntityManager.GetEntity("WFUSER"))
            {
                //Initialize all WfUser attributes taking into account the default values
                foreach (var item in Configuration.Defaults)
                {
                    // Default keys are attribute names rather than sources; an empty key is
                    // skipped, and an unknown name fails the attribute lookup.
                    if (item.Key.Length > 0)
                    {
                        entityWfUser.Attributes[item.Key].Value = item.Value;
                        LDAPLogger.SetLDAPLogInfoIdent("Property: " + item.Key + " - Default value: " + item.Value, 2);
                    }
                }

                // LDAP values are applied after the defaults, so a mapped value overrides a
                // default for the same attribute.
                foreach (var item in ldapAttributes)
                {
                    // Matched by Source because GetResultValues keys its dictionary by the
                    // attribute source returned by getAttributeByClaim.
                    var entityKey = GetAttributeBySource(entityWfUser.Attributes, item.Key);
                    if (!String.IsNullOrEmpty(entityKey))
                    {
                        entityWfUser.Attributes[entityKey].Value = item.Value;
                        LDAPLogger.SetLDAPLogInfoIdent("Property: " + item.Key + " - Value: " + item.Value, 2);
                    }
                }

                //Set default domain if domain does not exist
                if (!ldapAttributes.ContainsKey("domain"))
                {
                    // Falls back to the configured or default domain only when no "domain" key
                    // came from LDAP.
                    entityWfUser.Attributes["domain"].Value = GetDomain(null, Configuration);
                }
                LDAPLogger.SetLDAPLogInfoIdent("Property: domain - Value: " + entityWfUser.Attributes["domain"].Value, 2);

                // Missing or unparsable enabled values both become 1 below before the license
                // check.
                CAttribute enabled = entityWfUser.Attributes["enabled"];

                //Check if enabled is not seted
                if (string.IsNullOrEmpty(entityWfUser.Attributes["enabled"]?.Value?.ToString()))
                {
                    enabled.Value = 1;
                }

                //Validate enabled value
                bool enabledValue;
                // bool.TryParse accepts only "True" or "False" text in any case, so a value such
                // as "1" also ends up replaced by 1.
                if (!bool.TryParse(enabled.Value.ToString(), out enabledValue))
                {
                    enabled.Value = 1;
                }

                //Check if _license is Avalaible
                if ((bool)enabled.Value && !licenseManager.TryLicensingUser())
                {
                    // When no license is left, the user is still created but stays disabled.
                    enabled.Value = 0;
                    LDAPLogger.SetLDAPLogInfoIdent("set enabled = false for licensing", 2);
                }

                // Validate that the required attribute fullName is not null or empty
                if (UtilCommons.IsNull(entityWfUser.Attributes["fullName"]) || UtilCommons.IsNull(entityWfUser.Attributes["fullName"].Value))
                {
                    // Throwing here skips the save; ChangeUserRegister logs the message and moves
                    // on to the next user.
                    throw new Exception(string.Format("Cannot add user if the fullName property is null or empty, User Name: {0} ", entityWfUser.Attributes["userName"].Value));
                }

                // Save the entity in Prirenor
                entityWfUser.IdWorkitem = 0;
                // The save is made with work item 0 and user id 1, the same pair passed to
                // LogUpdateEntityUser for updates.
                entityWfUser.IdUser = 1;
                // Add returns the new identity, which is used below to link the organization and
                // is returned to the caller.
                var idUser = Convert.ToInt32(entityWfUser.Add());

                // The first call resolves OrganizationGuid from the id set by GetLdapOrganization;
                // later calls reuse it.
                UserManager.AddOrganization(idUser, this.OrganizationGuid, false);

                return idUser;
            }
        }

        /// <summary>
        /// Gets the values of a result for an atribute list
        /// </summary>
        /// <param name="result">LDAP user</param>
        /// <param name="prirenorUser">Prirenor user</param>
        /// <returns>Hashtable with the new or modified atributes</returns>
        private Dictionary<string, string> GetResultValues(SearchResult result, DataRowView prirenorUser, LdapEnvironment Configuration)
        {
            //Dictionary in prirenor user format
            var hash = new Dictionary<string, string>();

            // Asign username
            try
            {
                // The user name is included for new users, and for existing users when the stored
                // name differs by an exact, case-sensitive compare.
                if (prirenorUser == null || prirenorUser.Row["userName"].ToString() != result.Properties[Configuration.UserAccountProperty][0].ToString())
                {
                    hash.Add("userName", result.Properties[Configuration.UserAccountProperty][0].ToString());
                }
            }
            catch (Exception e)
            {
                this.LogLdapError("Error General options - User property: '" + Configuration.UserAccountProperty + @"'" + e.Message);
            }

            // Throws when the fullName claim is missing or empty; nothing here catches it, so it
            // ends SynchronizeUsers and reaches the catch in Merge.
            ValidateMandatoryClaims();

            //Claims must be assigned
            foreach (var entry in Configuration.Claims) //Ldap Atribute - Prirenor Atribute
            {
                //1. Get attribute (user format) into entry 
                string attribute = this.getAttributeByClaim(entry.Key);
                // Claims maps a target attribute (Key) to an LDAP property name (Value).
                string value = entry.Value; //LDAP property value

                string ldapValue = string.Empty;
                try
                {
                    // Only the first value of a multi-valued property is taken; a missing or empty
                    // property leaves ldapValue empty.
                    if (result.Properties[value] != null && result.Properties[value].Count > 0) //is the property in Ldap
                    {
                        ldapValue = result.Properties[value] != null ? result.Properties[value][0].ToString() : string.Empty;
                    }
                }
                catch (Exception e)
                {
                    LogLdapError(string.Format("LDAP Mappings. PrireNor Property: '{0}' LADP Property: '{1}'", attribute, value + e.Message));
                }

                // For existing users only changed values are kept; the compare uses the raw LDAP
                // value, before any domain normalization.
                if (prirenorUser == null || ldapValue != prirenorUser.Row[attribute].ToString())
                {
                    //check this because we can add more than one ldap value to the same dimension
                    if (!hash.ContainsKey(attribute) && ldapValue.Length > 0)
                    {
                        // Get domain when LDAP attribute is empty
                        if (entry.Key == "domain")
                        {
                            // The raw domain value is replaced by GetDomain's result, for example
                            // "jdoe@corp" is stored as "corp".
                            ldapValue = GetDomain(result, Configuration);
                        }

                        hash.Add(attribute, ldapValue);
                    }
                }
            }
            return hash;
        }

        /// <summary>
        /// Gets the attribute name given and key of the attribute in the given at the user Entity
        /// </summary>
        /// <param name="attributes">the userEntity Attributes</param>
        /// <param name="key">the key for given the attribute; The attribute key is the representation in the BD of the attribute</param>
        /// <returns>the name of the correspond attribute to the key given </returns>
        private string GetAttributeBySource(CAttributesHashTable attributes, string key)
        {
            // Linear scan returning the key of the first attribute whose Source equals the given
            // key, or an empty string if none matches.
            foreach (DictionaryEntry myDictionaryEntry in attributes)
            {
                if (((CAttribute)myDictionaryEntry.Value).Source == key)
                {
                    return myDictionaryEntry.Key.ToString();
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Return attribute name given by a claim
        /// </summary>
        private string getAttributeByClaim(string claim)
        {
            // Defaults to the claim itself, so an unknown claim is used as the attribute name
            // unchanged.
            string returnValue = claim;

            // Example: the claim "fullName" returns the Source of the WFUSER attribute keyed
            // "fullName".
            using (var userEntity = CEntityManager.GetEntity("WFUSER"))
            {
                foreach (DictionaryEntry myDictionaryEntry in userEntity.Attributes)
                {
                    if (myDictionaryEntry.Key.ToString() == claim)
                    {
                        return ((CAttribute)myDictionaryEntry.Value).Source;
                    }
                }
            }

            return returnValue;
        }

        /// <summary>
        /// Validate mandatory claims in order to configure adecuately the namespaces in Prirenor
        /// </summary>
        private void ValidateMandatoryClaims()
        {
            // Reads the Configuration property, so this check fetches configuration again instead
            // of using the instance passed through the merge.
            if (!Configuration.Claims.ContainsKey("fullName") || UtilCommons.IsNull(Configuration.Claims["fullName"]) ||
                UtilCommons.IsEmpty(Configuration.Claims["fullName"]))
            {
                // Take account that fullName claim is required
                throw new Exception(string.Format("Error attributes mappings: Mandatory fullName property is null or empty"));
            }
        }

        /// <summary>
        /// Disabled users that do not exist in LDAP
        /// </summary>
        private void DisabledUsersNotInLDAP(DataView dvEntities,
            Dictionary<string, SearchResult> userSearchResults,
            CEntity entityWfUser,
            AsynchCacheManager cacheManager,
            LdapEnvironment Configuration)
        {
            //1. Initializing variables
            var iteration = 1;
            // Counts every table row for the progress log, including rows that are kept enabled.
            var recordsNumber = dvEntities.Table.Rows.Count;

            // Accumulates the counts returned by UpdateEnabledProperty for each batch of ids the
            // accumulator passes to its callback.
            var countDisabled = 0;
#pragma warning disable S2234 // Dont need parameter order
            // Ids are collected as strings; the callback runs UpdateEnabledProperty with "0" on
            // each id list it receives.
            StringAccumulator idsToUpdateAccumulator = new StringAccumulator(",", 2500, "(", ")",
                                                                                (idsToUpdate) =>
                                                                                {
                                                                                    countDisabled += _ldapData.UpdateEnabledProperty("0", idsToUpdate);
                                                                                });
#pragma warning restore S2234 // Dont need parameter order
            LDAPLogger.SetLDAPLogInfoIdent("Disabling PrireNor users that NOT exist in LDAP", 1);

            // Get an extra column that content prirenor user id 
            var prirenorIdUserColumn = dvEntities.Table.Columns["idUser"];

            //Cycle through PrireNor Users
            foreach (DataRow rowItem in dvEntities.Table.Rows)
            {
                // A user is disabled unless one of the keep conditions below holds.
                bool disableUser = true;

                var userName = rowItem["username"].ToString().ToLower();
                var domain = rowItem["domain"].ToString().ToLower();

                // A user is kept if present in LDAP, is the built-in "admon" user of "domain", is
                // already disabled, or belongs to another domain than the configured one; when
                // Configuration.Domain is null, no user is disabled.
                if (userSearchResults.ContainsKey(userName + "|" + domain) ||
                    (rowItem["username"].ToString().ToLower() == "admon" && rowItem["domain"].ToString().ToLower() == "domain") ||
                    !Convert.ToBoolean(rowItem["enabled"]) ||
                    !domain.Equals(Configuration.Domain?.ToLower()))
                {
                    disableUser = false;
                }

                if (disableUser)
                {
                    // iteration is the row position among all rows, so progress numbers skip kept
                    // users.
                    LDAPLogger.SetLDAPLogInfoIdent("Processing user (" + iteration + "/" + recordsNumber + ") " + userName + "...", 2);

                    // The id is queued rather than written at once, so the database update happens
                    // when the accumulator calls back.
                    var idUser = Convert.ToInt32(rowItem[prirenorIdUserColumn]);

                    //Update enabled=0
                    idsToUpdateAccumulator.AccumulateAndExecute(idUser.ToString());

                    // Update cache state
                    RefreshEntityUserCache(cacheManager, entityWfUser.Id, idUser);

                    // The logged data comes from the enabled attribute of a freshly obtained
                    // WFUSER entity.
                    var preUpdatedAttributes = new Dictionary<string, CAttribData>(1);
                    using (var userxEntity = CEntityManager.GetEntity("WFUSER"))
                    {
                        var enable = userxEntity.Attributes["enabled"];

                        var tmpAttData = new CAttribData(userxEntity.Source, userxEntity.Id, enable.Id, enable.Value, enable.Type, enable.MaxLength, enable.Source);

                        preUpdatedAttributes.Add(enable.QuotedSource, tmpAttData);
                    }

                    // One log entry per disabled user, with the same work item and user arguments
                    // used elsewhere in this class.
                    CEntityDA.LogUpdateEntityUser(idUser, preUpdatedAttributes, 0, 1);
                }

                iteration++;
            }

            // Called after the loop so that ids still held by the accumulator reach
            // UpdateEnabledProperty; countDisabled is only final after this.
            idsToUpdateAccumulator.FinalExecute();

            LDAPLogger.SetLDAPLogInfoIdent("Disabling PrireNor users that NOT exist in LDAP: total = " + (iteration - 1) + " iterations", 1);
            LDAPLogger.SetLDAPLogInfoIdent("Disabled Users = " + countDisabled, 2);
        }

        /// <summary>
        /// Enabled users that exist in LDAP and capacity is available
        /// </summary>
        private void EnablePrireNorUsersThatExistInLDAP(DataView dvEntities,
            Dictionary<string, SearchResult> userSearchResults,
            LicenseManager licenseManager)
        {
            //1. Initializing variables
            var iteration = 1;
            // Progress is measured against the number of LDAP keys, not against existing users.
            var recordsNumber = userSearchResults.Count;

            // Despite the name, this sums the counts returned by UpdateEnabledProperty("1", ...),
            // that is, users enabled.
            var countDisabled = 0;
#pragma warning disable S2234 // Dont need parameter order
            // Same batching as the disable pass, but the callback sets enabled to "1".
            StringAccumulator idsToUpdateAccumulator = new StringAccumulator(",", 2500, "(", ")",
                                                                            (idsToUpdate) =>
                                                                            {
                                                                                countDisabled += _ldapData.UpdateEnabledProperty("1", idsToUpdate);
                                                                            });
#pragma warning restore S2234 // Dont need parameter orde

            // A failure here is logged and swallowed, so SynchronizeUsers still runs afterwards.
            try
            {
                LDAPLogger.SetLDAPLogInfoIdent("Enabling PrireNor users that exist in LDAP", 1);

                // Column references are resolved once, outside the loop, and reused for every row
                // lookup.
                var prirenorIdUserColumn = dvEntities.Table.Columns["idUser"];
                var enabledColumn = dvEntities.Table.Columns["enabled"];

                // Keys come from GetUserSearchResults in the lowercased "username|domain" form.
                foreach (var user in userSearchResults)
                {
                    //aux value
                    var aux = user.Key.Split('|');

                    //user dictionary is unique so userName is unique
                    var userName = aux[0].ToLower();
                    // aux[1] exists because every key was built with a single "|" between the user
                    // name and the domain.
                    var domain = aux[1].ToLower();

                    //find user
                    var rows = FindRows(dvEntities, userName, domain);

                    // User doesn't exists in Prirenor
                    if (rows.Length < 1)
                    {
                        iteration++;
                        continue;
                    }

                    //get the user
                    var idUser = Convert.ToInt32(rows[0].Row[prirenorIdUserColumn].ToString());

                    // Users already enabled are skipped without using a license.
                    if (Convert.ToInt32(rows[0].Row[enabledColumn]) > 0)
                    {
                        iteration++;
                        continue;
                    }

                    //check if we have more users to activate
                    if (!licenseManager.TryLicensingUser())
                    {
                        // The first refused license ends the pass, so later disabled users are not
                        // examined; FinalExecute still runs after the loop.
                        break;
                    }

                    //Step 3: enable user
                    LDAPLogger.SetLDAPLogInfoIdent("Processing user (" + iteration + "/" + recordsNumber + ") " + domain + "/" + userName + "...", 2);
                    // Queued rather than written at once; the enabled count is updated when the
                    // accumulator calls back.
                    idsToUpdateAccumulator.AccumulateAndExecute(idUser.ToString());

                    // The logged data is taken from a fresh WFUSER entity's enabled attribute, as
                    // in the disable pass.
                    var preUpdatedAttributes = new Dictionary<string, CAttribData>(1);
                    using (var userxEntity = CEntityManager.GetEntity("WFUSER"))
                    {
                        var enable = userxEntity.Attributes["enabled"];

                        var tmpAttData = new CAttribData(userxEntity.Source, userxEntity.Id, enable.Id, enable.Value, enable.Type, enable.MaxLength, enable.Source);

                        preUpdatedAttributes.Add(enable.QuotedSource, tmpAttData);
                    }

                    CEntityDA.LogUpdateEntityUser(idUser, preUpdatedAttributes, 0, 1);

                    iteration++;
                }

                // Flushes the remaining queued ids before the totals are logged.
                idsToUpdateAccumulator.FinalExecute();

                LDAPLogger.SetLDAPLogInfoIdent("Enabling PrireNor users that exist in LDAP: total = " + (iteration - 1) + " iterations", 1);
                LDAPLogger.SetLDAPLogInfoIdent("Enabled Users = " + countDisabled, 2);
            }
            catch (Exception ex)
            {
                LDAPLogger.SetLDAPLogInfoIdent("ERROR: " + ex.Message, 2);
                LogLdapError(ex.Message);
            }
        }

        /// <summary>
        /// Method to find a specific user in the data source.
        /// </summary>        
        private static DataRowView[] FindRows(DataView dvEntities, string userName, string domain)
        {
            //turn off the case sensitive when the search is made.
            var caseSensitive = dvEntities.Table.CaseSensitive;
            // Forced off for the search and then restored, so the table's own setting is unchanged
            // afterwards.
            dvEntities.Table.CaseSensitive = false;

            // Keys must follow the view's sort order, user name then domain; both are lowercased
            // before the search.
            var rows = dvEntities.FindRows(new object[] { userName.ToLower(), domain.ToLower() });

            //change to original value the case sensitive.
            dvEntities.Table.CaseSensitive = caseSensitive;
            return rows;
        }

        /// <summary>
        /// Move values to hashtable. Prevents users that have the same name in different domains (samaccountname is not unique by domain)
        /// </summary>
        private Dictionary<string, SearchResult> GetUserSearchResults(SearchResultCollection searchResults, LdapEnvironment Configuration)
        {
            // There can be several users with the same mail etc... in different domains
            Dictionary<string, SearchResult> collection = new Dictionary<string, SearchResult>();
            // Users without a domain are collected and reported once, after the loop.
            var noDomainUsers = new List<string>();

            if (searchResults != null)
            {
                // Counts the entries added to the dictionary, including replacements of
                // duplicates.
                int fastCounter = 0;
                foreach (SearchResult r in searchResults)
                {
                    // We need to check each time because the account property can be diferent for each user
                    if (r.Properties[Configuration.UserAccountProperty].Count == 0)
                    {
                        LogLdapError("Error General options - Invalid user account identifier: '" + Configuration.UserAccountProperty + @"'");
                        return collection;
                    }

                    // Lowercased so that keys match the lowercased lookups in
                    // DisabledUsersNotInLDAP and EnablePrireNorUsersThatExistInLDAP.
                    var userName = r.Properties[Configuration.UserAccountProperty][0].ToString().ToLower();
                    // GetDomain returns an empty string rather than null, so ToLower cannot fail
                    // on a missing domain.
                    var domain = GetDomain(r, Configuration).ToLower();

                    if (string.IsNullOrEmpty(domain))
                    {
                        noDomainUsers.Add(userName);
                        continue;
                    }

                    // On a duplicate key the later search result replaces the earlier one.
                    if (collection.ContainsKey(userName + "|" + domain))
                    {
                        LDAPLogger.SetLDAPLogInfo("        (duplicated user = " + userName + ", remove the old one)");
                        collection.Remove(userName + "|" + domain);
                    }

                    // Example: "JDoe" in "CORP" is stored under the key "jdoe|corp".
                    collection.Add(userName + "|" + domain, r);
                    fastCounter++;
                }

                LDAPLogger.SetLDAPLogInfo("convertArrayToHashtable: total iterations = " + (fastCounter + 1) + " iterations");
            }

            // A single log entry lists every skipped user, one per line.
            if (noDomainUsers.Any())
            {
                var users = string.Join("\n", noDomainUsers);
                var message =
                    "Found {0} users with no domain and no default domain was configured for the project, users won't be synchronized. Affected users are:\n\n{1}";
                LogLdapError(string.Format(message, noDomainUsers.Count, users));
            }

            return collection;
        }

        /// <summary>
        /// Refresh entity - user in prirenor cache
        /// </summary>
        private static void RefreshEntityUserCache(AsynchCacheManager cacheManager, int idEnt, int idUser)
        {
            // Example: entity 5 and user 42 give the key "5-42".
            var key = string.Format("{0}-{1}", idEnt, idUser);
            // Queues removal of the EI and EIR entries for this user from both the operational and
            // the global cache; the commands run when the cache manager processes them.
            cacheManager.AddCacheCommand(new OperationalCacheCommand(ECacheOperation.Remove, "EI", key));
            cacheManager.AddCacheCommand(new GlobalCacheCommand(ECacheOperation.Remove, "EI", key));
            cacheManager.AddCacheCommand(new OperationalCacheCommand(ECacheOperation.Remove, "EIR", key));
            cacheManager.AddCacheCommand(new GlobalCacheCommand(ECacheOperation.Remove, "EIR", key));
        }

        /// <summary>
        /// Refresh user caches in prirenor
        /// </summary>
        private static void RefreshUsersCache(AsynchCacheManager cacheManager, int idEnt)
        {
            // remove WFUSER (User) cache
            cacheManager.AddCacheCommand(new GlobalCacheCommand(ECacheOperation.Remove, "USR", "*"));
            // Each "*" command clears a whole global cache region for the user-related data.
            cacheManager.AddCacheCommand(new GlobalCacheCommand(ECacheOperation.Remove, "UNI", "*"));
            cacheManager.AddCacheCommand(new GlobalCacheCommand(ECacheOperation.Remove, "UAUTHUserCredential", "*"));
            cacheManager.AddCacheCommand(new GlobalCacheCommand(ECacheOperation.Remove, "UAUTH", "*"));
            cacheManager.AddCacheCommand(new GlobalCacheCommand(ECacheOperation.Remove, "CAT", "*"));
            cacheManager.AddCacheCommand(new GlobalCacheCommand(ECacheOperation.Remove, "APP", "*"));
            cacheManager.AddCacheCommand(new GlobalCacheCommand(ECacheOperation.Remove, "APPAUTH", "*"));
            cacheManager.AddCacheCommand(new GlobalCacheCommand(ECacheOperation.Remove, "WFCLSAUTH", "*"));
            // The only Add command here: it sets USGRP "ALL" to "1" rather than removing it.
            cacheManager.AddCacheCommand(new GlobalCacheCommand(ECacheOperation.Add, "USGRP", "ALL", "1"));

            // Removes specific keys rather than whole regions.
            cacheManager.AddCacheCommand(new GlobalCacheCommand(ECacheOperation.Remove, "USRMGR", "DOMAINS"));
            cacheManager.AddCacheCommand(new GlobalCacheCommand(ECacheOperation.Remove, "USRMGR", "ALLDOMAINS"));
            cacheManager.AddCacheCommand(new GlobalCacheCommand(ECacheOperation.Remove, "UAUTH", "UserCount"));

            // The entity-level entries are keyed by the WFUSER entity id as invariant-culture
            // text.
            cacheManager.AddCacheCommand(new GlobalCacheCommand(ECacheOperation.Remove, "EC", idEnt.ToString(CultureInfo.InvariantCulture)));
            cacheManager.AddCacheCommand(new GlobalCacheCommand(ECacheOperation.Remove, "EEC", idEnt.ToString(CultureInfo.InvariantCulture)));
            cacheManager.AddCacheCommand(new GlobalCacheCommand(ECacheOperation.Remove, "ET", idEnt.ToString(CultureInfo.InvariantCulture)));
        }
    }
}
