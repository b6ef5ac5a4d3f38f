/*
 * Builds the user authorization report returned to callers as UserAuthorizationMetadata. For the
 * full report, a dictionary keyed by integer user id is passed through a chain of data calls, each
 * returning the dictionary used by the next. Lists of all roles, stakeholders and groups are added
 * next. Page access is then computed for each user from the leaves of the page category tree. Both
 * report methods end by writing an audit event holding the report type and the user count.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PrireNor.Authorization.BL;
using PrireNor.Authorization.BL.Model;
using PrireNor.Authorization.Managers;
using PrireNor.Authorization.Model;
using PrireNor.Defs;
using Prirenor.Injection.Attributes;
using Prirenor.Metadata;
using Prirenor.Metadata.Organization;
using Prirenor.Trace.Audit.Logs;
using Prirenor.Trace.Audit.Logs.Model.Business;
using Prirenor.Trace.Audit.Logs.Model.Enums;
using EventSubType = Prirenor.Trace.Audit.Logs.Model.Enums.EventSubType;
using Newtonsoft.Json;

using Prirenor.Organization;

using PrireNor.Web.Interfaces;



namespace PrireNor.Authorization.Services
{

    /// <summary>
    /// Registered as a singleton, so one instance serves all callers; it keeps only the injected
    /// readonly references, and each call builds its own dictionary and metadata.
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    public class UserAuthorizationManagerServices : IUserAuthorizationManagerServices
    {
        private readonly IWebAuthorizationTreeManager _webAuthorizationTreeManager;
        private readonly IUserAuthorizationReport _userAuthorizationReport;
        private readonly IUserAuthorizationData _userAuthorizationData;
        private readonly IAuditLogger _registerAuditLogger;

        public UserAuthorizationManagerServices(IUserGroupManager userGroupManager,
                                                IWebAuthorizationTreeManager webAuthorizationTreeManager,
                                                IUserAuthorizationReport userAuthorizationReport,
                                                IUserAuthorizationData userAuthorizationData,
                                                IAuditLogger registerAuditLogger)
        {
            _webAuthorizationTreeManager = webAuthorizationTreeManager;
            _userAuthorizationReport = userAuthorizationReport;
            _userAuthorizationData = userAuthorizationData;
            _registerAuditLogger = registerAuditLogger;
        }

        /// <summary>
        /// Getting authorizations reporting for disable users
        /// </summary>
        /// <param name="credential">The credential</param>
        /// <returns>User authorizations</returns>
        public UserAuthorizationMetadata GetDisabledUserAuthorizationsData(ICredential credential)
        {
            var info = new UserAuthorizationMetadata();
            var userInfos = new Dictionary<int, UserAuthorizationInfo>();
            // The disabled report runs only the organization step with false, so AllRoles,
            // AllGroups, AllStakeholders and AllNodes stay null and PageAuthorizations is never
            // filled.
            userInfos = _userAuthorizationData.GetAllUsersOrganizationFromDataBase(userInfos, false);
            info.UserAuthorizations = userInfos.Select(x => x.Value).ToList();
            LogGenerateReport(info.UserAuthorizations.Count(), TypeUserReport.UserInactive, credential);
            return info;
        }

        /// <summary>
        /// Log the information about the report authorization and user data
        /// </summary>
        /// <param name="numUsersInReport">Number of users in the report</param>
        /// <param name="typeReport">Type of the report</param>
        /// <param name="credential">The credential</param>
        private void LogGenerateReport(int numUsersInReport, TypeUserReport typeReport, ICredential credential)
        {
            // The payload is a small JSON object, for example {"type":"UserActive","numUsers":12},
            // recorded under the caller's user name and domain.
            var evt = new AdministratorActivityEvent(EventSubType.AdministratorActivity.UserReport,
                                                        JsonConvert.SerializeObject(new
                                                            {
                                                                type = typeReport.ToString(),
                                                                numUsers = numUsersInReport
                                                            }), credential.UserName, credential.Domain);
            _registerAuditLogger.Log(evt);
        }

        /// <summary>
        /// Getting authorizations reporting
        /// </summary>
        /// <param name="credential">The credential</param>
        /// <returns>User authorizations</returns>
        public UserAuthorizationMetadata GetUserAuthorizationsData(ICredential credential)
        {
            var info = new UserAuthorizationMetadata();

            var userInfos = new Dictionary<int, UserAuthorizationInfo>();
            // Order matters: each call receives the dictionary and its return value replaces it,
            // so later steps see the entries the earlier steps produced.
            userInfos = _userAuthorizationData.GetAllUsersOrganizationFromDataBase(userInfos, true);
            userInfos = _userAuthorizationData.GetUsersAndRolesFromDataBase(userInfos, true);
            info.AllRoles = _userAuthorizationData.GetAllRolesFromDatabase();

            userInfos = _userAuthorizationData.GetUsersStakeholdersFromDataBase(userInfos, true);
            info.AllStakeholders = _userAuthorizationData.GetAllStakeholdersFromDatabase();

            // Keeps only groups whose IsAdhoc is false, keyed by Id, and feeds the same dictionary
            // to both group calls so user groups and AllGroups come from one set; ToDictionary
            // throws if two groups share an Id.
            var adhocUserGroupsByID = _userAuthorizationData.GetAllConfiguration<UserGroup>().Where(y => !y.IsAdhoc).ToDictionary(x => x.Id, x => x);

            userInfos = _userAuthorizationData.GetUsersGroupsFromCatalog(userInfos, adhocUserGroupsByID); 
            info.AllGroups = _userAuthorizationData.GetAllGroups(adhocUserGroupsByID);              
            
            // Users appear in the dictionary's enumeration order.
            info.UserAuthorizations = (from x in userInfos
                                      select x.Value).ToList();

            var pages = _webAuthorizationTreeManager.GetCategoriesForPages();
            // Must run after UserAuthorizations is set, because LoadAuthorizations walks that
            // list.
            LoadAuthorizations(pages, info);

            // Exposes the same tree whose leaves were used for page access, under the single key
            // "Pages".
            info.AllNodes = new Dictionary<string, CategoryNodeAuthorization>
                            {
                                { "Pages", pages }
                            };

            // Logged only after the list is complete, so the count matches the returned users.
            LogGenerateReport(info.UserAuthorizations.Count(), TypeUserReport.UserActive, credential);
            return info;
        }

        /// <summary>
        ///     The function that generate the page authorizations for all users.
        /// </summary>
        /// <param name="pages">Category node authorization</param>
        /// <param name="userAuthorizationMetadata">User authorization info</param>
        private void LoadAuthorizations(
            CategoryNodeAuthorization pages,
            UserAuthorizationMetadata userAuthorizationMetadata)
        {
            // Leaves are collected once and reused for every user; with 3 users and 4 leaves that
            // is at most 12 HasAuthorization checks.
            var leaves = pages.GetAllLeaves();

            foreach (var u in userAuthorizationMetadata.UserAuthorizations)
            {
                // Replaces any earlier list, so Find on PageAuthorizations has a list to search
                // and the results from one call are not mixed into the next.
                u.PageAuthorizations = new List<AuthorizationInfo>();

                foreach (var p in leaves)
                {
                    // A leaf with no Authorization is listed for every user, with no check.
                    if (p.Authorization == null)
                    {
                        u.PageAuthorizations.Add(
                            new AuthorizationInfo
                            {
                                DisplayName = p.WebPage.WebPageType.ToString(),
                                GuidAuthorization = p.WebPage.ParentId.GetValueOrDefault()
                            });
                    }
                    else
                    {
                        // Otherwise the page is added only when the report check says this user
                        // meets the leaf's authorization.
                        var group = _userAuthorizationReport.HasAuthorization(u, p.Authorization);
                        if (group)
                        {
                            // Entries use the page type name as DisplayName, which is the key Find
                            // compares, and the page's ParentId as the GUID.
                            u.PageAuthorizations.Add(
                                new AuthorizationInfo
                                {
                                    DisplayName = p.WebPage.WebPageType.ToString(),
                                    GuidAuthorization = p.WebPage.ParentId.GetValueOrDefault()
                                });
                        }
                    }
                }
            }
        }
    }
}
