using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using Prirenor.Injection.Attributes;
using Prirenor.Metadata.Cache;
using Prirenor.Metadata.Configuration;
using Prirenor.Metadata.Interfaces;
using Prirenor.Metadata.LDAP;
using Prirenor.UtilCommon.Logger.EventLogCore;
using PrireNor.Log;
using PrireNor.Cache;
using PrireNor.LDAP;
using Prirenor.LDAP.Logger;
using Prirenor.LDAP.Services;
using Prirenor.Settings;
using System.Globalization;
using Prirenor.DA;
using Prirenor.Metadata.Configuration.Environment;


namespace Prirenor.LDAP
{
    /// <summary>
    /// Ldap Provider
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Transient)]
    
    public class LDAPManager : ILDAPManager
    {
        #region Variables

        private readonly IMetadataManager _metadataManager;
        private readonly ICacheManager _cacheManager;
        private readonly IPrirenorInfoManager _prirenorInfoManager;
        private readonly IEventLogService _eventLogService;
        private readonly ILDAPService _ldapServices;
        private readonly IUserPrirenorServices _userPrirenorServices;

        #endregion

        #region Constructors

        /// <summary>
        /// All dependencies are kept as given; none are checked for null here.
        /// </summary>
        public LDAPManager(
            IMetadataManager metadataManager, 
            ICacheManager cacheManager,
            IPrirenorInfoManager prirenorInfoManager, 
            IEventLogService eventLogService,
            ILDAPService ldapServices,
            IUserPrirenorServices userPrirenorServices)
        {
            _metadataManager = metadataManager;
            _cacheManager = cacheManager;
            _prirenorInfoManager = prirenorInfoManager;
            _eventLogService = eventLogService;
            _ldapServices = ldapServices;
            _userPrirenorServices = userPrirenorServices;
        }

        #endregion

        #region Interface Methods

        /// <summary>
        /// Gets the current configuration
        /// </summary>
        public LdapEnvironment Configuration
        {
            // Enum.Parse throws if the stored environment value is not an EnvironmentType name,
            // and it is case-sensitive.
            get
            {
                // Gets the current environment
                var env = (EnvironmentType)Enum.Parse(
                    typeof(EnvironmentType), 
                    _prirenorInfoManager.GetValue(PrirenorInfoKeys.EnvironmentType));
                
                return _metadataManager.GetConfiguration(env, _cacheManager);
            }
        }

        /// <summary>
        /// Merge starts, reading all configurations and clients to add
        /// From resources and then running inside a process
        /// </summary>
        public void Merge()
        {
            // Load general and LDAP configuration
            var curConfiguration = Configuration;
            
            // Validates ldap path
            var error = ValidateLdapPath(curConfiguration);
            if (error != null)
            {
                LogLdapError(error);
                return;
            }

            AdjustDefaultsFields(curConfiguration);

            // The worker starts once the configuration is read and valid.
            var asyncCacheManager = new AsynchCacheManager();
            asyncCacheManager.BeginProcess();

            var licensingManager = new LDAPLicenseManager();
            try
            {
                // Flags in the global cache that a sync is running; the finally block removes both
                // entries on every path past this point.
                CCacheManager.GlobalCache.Add("LDAP_SYNCHRONIZATION_RUNNING", "LDAP_SYNCHRONIZATION_RUNNING", 1);
                CCacheManager.GlobalCache.Add("EMAC", "Allow", 0);

                LDAPLogger.SetLDAPLogInfo("Starting merge with '"+curConfiguration.Url+"'");
                LDAPLogger.SetLDAPLogInfo("   Filter:'"+curConfiguration.Filter+"'");
                // Retrieve all users from the LDAP
                var ldapUsers = _ldapServices.GetUsers(curConfiguration);
                LDAPLogger.SetLDAPLogInfoIdent($"Get users from in LDAP: {ldapUsers.Count}", 1);

                // Filter users to be created
                var userSearchResults = _ldapServices.GetUserSearchResults(ldapUsers, curConfiguration);
                
                LDAPLogger.SetLDAPLogInfoIdent($"Get users to sync: {userSearchResults.Count}",1);

                // Retrieve all users from Prirenor, and find this with the user is deleted so that the ldap is not overwritten when the role is disabled.
                var dvEntities = _userPrirenorServices.GetPrirenorUsers(forceCacheRefresh: true);

                var organization = _userPrirenorServices.GetLdapOrganization();
                LDAPLogger.SetLDAPLogInfoIdent("Id Organization: " + organization, 1);

                var idEntityWfUser = _userPrirenorServices.GetIdEntityUser();
                // Status changes consume licences from licensingManager before the refresh below.
                ChangeUserStatus(dvEntities, userSearchResults, idEntityWfUser, asyncCacheManager, licensingManager, curConfiguration);
                // Reloads the licence count so SynchronizeUsers sees what remains after
                // re-enabling users.
                licensingManager.Refresh();
               
                LDAPLogger.SetLDAPLogInfoIdent("Users in PrireNor: " + dvEntities.Count.ToString(CultureInfo.InvariantCulture), 1);

                // Process the ldap search object
                _ldapServices.SynchronizeUsers(userSearchResults, dvEntities, idEntityWfUser, licensingManager, asyncCacheManager, curConfiguration);
                // Skipped if SynchronizeUsers throws, since it is not in the finally block.
                dvEntities.Dispose();

                LDAPLogger.SetLDAPLogInfo("Ending merge with " + curConfiguration.Url);
            }
            catch (Exception e)
            {
                // Logs only the inner message when there is one, so the outer message is lost in
                // that case.
                if (e.InnerException != null)
                {
                    LDAPLogger.SetLDAPLogError("Error doing Merge - Message error: " + e.InnerException.Message.ToString(CultureInfo.InvariantCulture));
                }
                else
                {
                    LDAPLogger.SetLDAPLogError("Error doing Merge - Message error: " + e.Message);
                }
            }
            finally
            {
                // Commits any log transaction left open by the sync so log entries are not lost
                // after an error.
                if (CLogManager.getInstance().inTransaction)
                {
                    CLogManager.getInstance().commitLogTransaction();
                }

                CCacheManager.GlobalCache.Remove("EMAC", "Allow");
                CCacheManager.GlobalCache.Remove("LDAP_SYNCHRONIZATION_RUNNING",
                    "LDAP_SYNCHRONIZATION_RUNNING");
                                
                // EndProcess must come before Join, otherwise the worker loop never exits and Join
                // blocks forever.
                asyncCacheManager.EndProcess();
                asyncCacheManager.Join();
            }
        }

        /// <summary>
        /// LDAP synchronization - search every LDAP user that currently exists in Prirenor (entity "XPGE_User")
        /// If a user does not exist in the LDAP list: the Prirenor user is disabled
        /// If a user does exist in the LDAP list: the Prirenor user is enabled 
        /// </summary>
        private void ChangeUserStatus(
            System.Data.DataView dvEntities, 
            Dictionary<string, Prirenor.LDAPConnection.Entities.VO.ILDAPUser> userSearchResults,
            int idEntityWfUser,
            AsynchCacheManager cacheManager,
            LDAPLicenseManager licenseManager, 
            LdapEnvironment Configuration)
        {
            // Enabling and disabling run only when the setting is exactly the lowercase string
            // "true"; otherwise statuses are untouched.
            if (CSettingsFactory.Settings["ValidateDisabledUsersLDAP"] == "true")
            {
                // Disabling runs first, then enabling, and enabling may consume licences from
                // licenseManager.
                _ldapServices.DisabledUsersNotInLDAP(dvEntities, userSearchResults, idEntityWfUser, cacheManager, Configuration);
                _ldapServices.EnablePrireNorUsersThatExistInLDAP(dvEntities, userSearchResults, licenseManager);
            }
        }
      
        #endregion

        #region private methods

        /// <summary>
        /// Adjust defautls values.
        /// </summary>
        /// <param name="curConfiguration"></param>
        private void AdjustDefaultsFields(LdapEnvironment curConfiguration)
        {
            // If not defined, using the system defaults
            if (curConfiguration.Defaults == null)
            {
                // Ensures later code can read Defaults without a null check.
                curConfiguration.Defaults = new Dictionary<string, string>();
            }
        }

        /// <summary>
        /// Validates the ldap path
        /// </summary>
        /// <param name="curConfiguration">The current configuration</param>
        private string ValidateLdapPath(LdapEnvironment curConfiguration)
        {
            string configError = null;

            // No url defined
            if (string.IsNullOrEmpty(curConfiguration.Url))
            {
                // A null or empty URL stops the merge before any cache flags are set.
                return "Cannot start the merge, no LDAP path defined";
            }

            // Invalid url
            if (!curConfiguration.Url.ToUpper().StartsWith("LDAP"))
            {
                return "Invalid protocol in LDAP Path. It must be LDAP (Path defined: '" + curConfiguration.Url + "')";
            }

          
            // Return error message
            return configError;
        }

        /// <summary>
        /// Log error detected in LDAP
        /// </summary>
        /// <param name="errorMessage"></param>
        private void LogLdapError(string errorMessage)
        {
            LDAPLogger.SetLDAPLogError(errorMessage);
            // The same message is also written to the event log, as a warning entry.
            _eventLogService.WriteErrorInEventLog("LDAP Sync:\t" + errorMessage, EventLogEntryType.Warning);
        }
        #endregion
    }
}
