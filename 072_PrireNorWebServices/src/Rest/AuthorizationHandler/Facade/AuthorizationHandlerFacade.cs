/*
 * Builds the menu of pages and sub-pages that a credential may open, and guards REST endpoints by
 * throwing when a page, SOA service or object check fails. GetAllMenuAuthorization asks the
 * authorization facade about each top-level page. Grouped pages go through GetMenuList,
 * GetSubMenus, AddMenuAuth and GetPageAuth, where each sub-page is checked again, and some are
 * also gated by settings, the environment type or the cloud flag. The validate methods return at
 * once when ValidateOnlyOneUserAuthorization passes; otherwise they read AuthorizedPagesAttribute
 * or AuthorizationObject attributes from the given method by reflection. Failed object and service
 * checks write an audit event before throwing, and three settings are read once into static fields
 * when the type initializes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Web.Http;
using PrireNor.Authentication.CustomAttributes;
using PrireNor.Authentication.Service;
using PrireNor.Authorization;
using PrireNor.Authorization.Services;
using PrireNor.Configuration;
using PrireNor.Defs;
using PrireNor.Defs.BAEnvironment;
using PrireNor.Web.Services.Rest.AuthorizationHandler.Model;
using PrireNor.Web.Services.Rest.AuthorizationHandler.Model.Response;
using PrireNor.Web.Services.Util.SOAAuthorization;
using Prirenor.Injection;
using Prirenor.Injection.Attributes;
using Prirenor.Metadata;
using Prirenor.Metadata.Authorization;
using Prirenor.Metadata.Authorization.SOAServices;
using Prirenor.Settings;
using Prirenor.Trace.Audit.Logs;
using Prirenor.Trace.Audit.Logs.Model.Business;
using Newtonsoft.Json;
using Prirenor.MD.BusinessEntities.Security;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

namespace PrireNor.Web.Services.Rest.AuthorizationHandler.Facade
{
    [DefaultInterfaceImplementation(
        LifetimeScope = Prirenor.Injection.Attributes.LifetimeScopeType.LifetimeScoped)]
    internal partial class AuthorizationHandlerFacade : IAuthorizationHandlerFacade
    {
        private readonly IAuthenticationService _authenticationService;
        private readonly IBLAuthorization _authorizationFacade;
        private readonly IBLConfiguration _configurationFacade;
        private readonly IConfigurationManager _configurationManager;
        private readonly IBusinessEnvironmentService _businessEnvironmentService;
        /// <summary>
        /// Used twice: for the single-user check that every validate method runs first, and for the
        /// per-attribute page checks.
        /// </summary>
        private readonly IAuthorizationPageValidator _authorizationPageValidator;

        private IBLAuthorization AuthorizationFacade => _authorizationFacade;
        private IAuthenticationService AuthenticationService => _authenticationService;

        /// <summary>
        /// Re-reads the configured form id on each access and returns a boxed int if the value
        /// parses as one, else a Guid if it parses as one, else 0. For example "12" gives 12, a
        /// GUID string gives that Guid, and null, empty or "abc" give 0.
        /// </summary>
        private object UserPreferencesForm
        {
            get
            {
                string respuesta = _configurationManager.GetUserPreferenceFormId();
                if (!string.IsNullOrEmpty(respuesta))
                {
                    // The int test runs first, so a numeric string is never treated as a Guid.
                    if (int.TryParse(respuesta, out var numberId))
                    {
                        return numberId;
                    }

                    if (Guid.TryParse(respuesta, out var guidDefId))
                    {
                        return guidDefId;
                    }
                }

                return 0;
            }
        }

        public AuthorizationHandlerFacade(
            IAuthenticationService authenticationService,
            IBLAuthorization authorizationFacade,
            IBLConfiguration configurationFacade,
            IConfigurationManager configurationManager,
            IBusinessEnvironmentService businessEnvironmentService,
            IAuthorizationPageValidator authorizationPageValidator)
        {
            _authenticationService = authenticationService;
            _authorizationFacade = authorizationFacade;
            _configurationFacade = configurationFacade;
            _configurationManager = configurationManager;
            _businessEnvironmentService = businessEnvironmentService;
            _authorizationPageValidator = authorizationPageValidator;
        }

        /// <summary>
        /// The returned list follows the order of the checks below. Pages grouped into sub-menus go
        /// through GetMenuList, and the others are added as a bare MenuList with null sub-pages.
        /// </summary>
        public List<MenuList> GetAllMenuAuthorization(ICredential credential)
        {
            var menues = new List<MenuList>();

            // GetMenuList is only called for pages that GetSubMenus has a branch for. For any
            // other page GetSubMenus returns null, and reading its Count would fail.
            if (HasAccess(credential, AuthorizationPages.ConfigurationMenu))
            {
                menues.Add(GetMenuList(credential, AuthorizationPages.ConfigurationMenu));
            }

            if (HasAccess(credential, AuthorizationPages.RulesManagement))
            {
                menues.Add(GetMenuList(credential, AuthorizationPages.RulesManagement));
            }

            if (HasAccess(credential, AuthorizationPages.BusinessModelPage))
            {
                menues.Add(GetMenuList(credential, AuthorizationPages.BusinessModelPage));
            }

            if (HasAccess(credential, AuthorizationPages.FormTemplates))
            {
                menues.Add(GetMenuList(credential, AuthorizationPages.FormTemplates));
            }

            // The LogOut entry depends only on an authentication type being configured, not on any
            // page permission.
            if (AuthenticationService.GetCurrentAuthenticationType() != Prirenor.MD.Services.Forms.EAuthenticationType.None)
            {
                menues.Add(new MenuList("LogOut", null));
            }

            if (HasAccess(credential, AuthorizationPages.FormRendering))
            {
                menues.Add(new MenuList(AuthorizationPages.FormRendering.ToString(), null));
            }

            if (HasAccess(credential, AuthorizationPages.ClientAdministration))
            {
                menues.Add(new MenuList(AuthorizationPages.ClientAdministration.ToString(), null));
            }

            if (HasAccess(credential, AuthorizationPages.ManageAlerts))
            {
                menues.Add(new MenuList(AuthorizationPages.ManageAlerts.ToString(), null));
            }

            if (HasAccess(credential, AuthorizationPages.ManageTasks))
            {
                menues.Add(new MenuList(AuthorizationPages.ManageTasks.ToString(), null));
            }

            // The Queries group appears when the user has query management or the ad hoc reports
            // flag. Its sub-pages hold only the parts the user actually has.
            if (HasAccess(credential, AuthorizationPages.QueryManagement) || credential.canViewReportsAdhoc)
            {
                var subPages = new List<MenuAuthorization>();

                if (HasAccess(credential, AuthorizationPages.QueryManagement))
                {
                    subPages.Add(new MenuAuthorization(AuthorizationPages.QueryManagement.ToString(), true));

                    // FormTemplatesQueries is checked only inside QueryManagement access, so
                    // without QueryManagement it never appears even if granted.
                    if (HasAccess(credential, AuthorizationPages.FormTemplatesQueries))
                    {
                        subPages.Add(new MenuAuthorization(AuthorizationPages.FormTemplatesQueries.ToString(), true));
                    }
                }

                if (credential.canViewReportsAdhoc)
                {
                    subPages.Add(new MenuAuthorization(AuthorizationPages.ReportsAdHoc.ToString(), true));
                }
                
                menues.Add(new MenuList("Queries", subPages));
            }

            if (HasAccess(credential, AuthorizationPages.Scheduler))
            {
                menues.Add(new MenuList(AuthorizationPages.Scheduler.ToString(), null));
            }

            if (HasAccess(credential, AuthorizationPages.DefaultSchedule))
            {
                menues.Add(new MenuList(AuthorizationPages.DefaultSchedule.ToString(), null));
            }

            if (HasAccess(credential, AuthorizationPages.Plugins))
            {
                menues.Add(new MenuList(AuthorizationPages.Plugins.ToString(), null));
            }

            if (HasAccess(credential, AuthorizationPages.SOAServices))
            {
                menues.Add(new MenuList(AuthorizationPages.SOAServices.ToString(), null));
            }

            if (HasAccess(credential, AuthorizationPages.SecurityConfiguration))
            {
                menues.Add(GetMenuList(credential, AuthorizationPages.SecurityConfiguration));
            }

            if (HasAccess(credential, AuthorizationPages.Monitoring))
            {
                menues.Add(GetMenuList(credential, AuthorizationPages.Monitoring));
            }

            #region Pages
            // This entry is appended last and without any condition, so the returned list is never
            // empty.
            menues.Add(GetPageAuth(credential));
            #endregion

            return menues;
        }

        /// <summary>
        /// Every AuthorizedPagesAttribute on the method, inherited ones included, must verify, and
        /// the first that fails throws 403. A method with no such attribute passes.
        /// </summary>
        public void ValidatePageAuthorization(ICredential credential, MethodBase method)
        {
            if (_authorizationPageValidator.ValidateOnlyOneUserAuthorization(credential))
            {
                return;
            }

            method.GetCustomAttributes(typeof(AuthorizedPagesAttribute), true)
                .Cast<AuthorizedPagesAttribute>()
                .ToList()
                .ForEach(auth =>
                {
                    // The log info is passed as a factory, so route and controller are resolved by
                    // reflection only if the validator invokes it.
                    if (!_authorizationPageValidator.VerificateAuthorization(
                        credential,
                        GetAuthorizationPageLogInfo(method),
                        auth.GetAuthorizationPages()))
                    {
                        throw new HttpResponseException(HttpStatusCode.Forbidden);
                    }
                });
        }

        /// <summary>
        /// Passes when at least one attribute verifies, and Any stops at the first success. Unlike
        /// ValidatePageAuthorization, a method with no AuthorizedPagesAttribute has Any return
        /// false and so gets 403.
        /// </summary>
        public void ValidatePageAuthorizationAny(ICredential credential, MethodBase method)
        {
            if (_authorizationPageValidator.ValidateOnlyOneUserAuthorization(credential))
            {
                return;
            }

            bool isAuthorized = method.GetCustomAttributes(typeof(AuthorizedPagesAttribute), true)
                .Cast<AuthorizedPagesAttribute>()
                .ToList()
                .Any(auth =>
                    _authorizationPageValidator.VerificateAuthorization(
                        credential,
                        GetAuthorizationPageLogInfo(method),
                        auth.GetAuthorizationPages()));

            if (!isAuthorized)
            {
                throw new HttpResponseException(HttpStatusCode.Forbidden);
            }
        }

        /// <summary>
        /// Returns a lambda rather than the info itself, so the reflection work is deferred until
        /// called. The route is the template of the first RouteAttribute found, and it is null when
        /// there is none.
        /// </summary>
        private Func<AuthorizationPageLogInfo> GetAuthorizationPageLogInfo(MethodBase method) => () =>
        {
            var attributes = (RouteAttribute[])method.GetCustomAttributes(typeof(RouteAttribute), true);
            var route = attributes?.FirstOrDefault()?.Template;
            var controller = method.ReflectedType?.FullName;
            return new AuthorizationPageLogInfo(route, controller);
        };

        /// <summary>
        /// On denial this throws AuthorizationException with 403 instead of an
        /// HttpResponseException, after the audit event is written.
        /// </summary>
        public void ValidateServiceAuthorization(
            ICredential credential,
            SoaService service)
        {
            if (_authorizationPageValidator.ValidateOnlyOneUserAuthorization(credential))
            {
                return;
            }

            if (!HasAccessService(credential, service))
            {
                RegistrerServiceAuthorizationLog(credential, service);
                throw new AuthorizationException(403, "User is not authorized to consume SOA Services");
            }
        }

        /// <summary>
        /// DisableUserIdServices is read only once, when the type initializes, so a change to it is
        /// not seen by this process afterwards. When it is true, this throws 401.
        /// </summary>
        public void ValidateUserEnumeration()
        {
            if (USERENUMERATION)
            {
                throw new HttpResponseException(HttpStatusCode.Unauthorized);
            }
        }

        /// <summary>
        /// Validate authorized objects
        /// </summary>
        public void ValidateObjectAuthorization(
            ICredential credential,
            MethodBase method,
            Guid guidObject)
        {
            // Every AuthorizationObject attribute is checked against the same guidObject with its
            // own object and permission type. The first denial is logged and then throws 403.
            if (_authorizationPageValidator.ValidateOnlyOneUserAuthorization(credential))
            {
                return;
            }

            method.GetCustomAttributes(typeof(AuthorizationObject), true)
                .Cast<AuthorizationObject>()
                .ToList()
                .ForEach(auth =>
                {
                    if (!HasAccessToObject(credential, auth.ObjectType, auth.PermissionType, guidObject))
                    {
                        RegistrerObjectAuthorizationLog(credential, method, auth);
                        throw new HttpResponseException(HttpStatusCode.Forbidden);
                    }
                });
        }

        private bool HasAccessToObject(ICredential credential,
            AuthorizationObjectType objectType,
            AuthorizationPermissionType permissionType,
            Guid guidObject)
        {
            // The facade takes the object id first, so the argument order differs from this
            // wrapper's.
            return AuthorizationFacade.HasAccessToObject(guidObject, credential, objectType, permissionType);
        }

        private void RegistrerServiceAuthorizationLog(ICredential credential, SoaService service)
        {
            // The event content is JSON of the form {"Service": name}. A null credential gives
            // null user name and domain instead of throwing.
            var log = new AuthorizationEvent(
                Prirenor.Trace.Audit.Logs.Model.Enums.EventSubType.Authorization.AuthorizationNotAllowed,
                eventContent: JsonConvert.SerializeObject(new
                {
                    Service = service.ToString()
                }),
                userName: credential?.UserName,
                domain: credential?.Domain);

            // The audit logger is fetched from the global locator at log time, since none is
            // injected through the constructor.
            ServiceLocator.GlobalLazyComponentForLegacyCode<IAuditLogger>.Service.Log(log);
        }

        private void RegistrerObjectAuthorizationLog(ICredential credential, MethodBase method, AuthorizationObject auth)
        {
            // The route is read again here, the same way as in GetAuthorizationPageLogInfo, so the
            // audit record names the denied endpoint.
            var attributes = (RouteAttribute[])method.GetCustomAttributes(typeof(RouteAttribute), true);

            var log = new AuthorizationEvent(
                Prirenor.Trace.Audit.Logs.Model.Enums.EventSubType.Authorization.AuthorizationNotAllowed,
                eventContent: JsonConvert.SerializeObject(new
                {
                    ObjectType = auth.ObjectType,
                    PermissionType = auth.PermissionType,
                    Controller = method.ReflectedType?.FullName,
                    Route = attributes?.FirstOrDefault()?.Template
                }),
                userName: credential?.UserName,
                domain: credential?.Domain);

            ServiceLocator.GlobalLazyComponentForLegacyCode<IAuditLogger>.Service.Log(log);
        }

        /// <summary>
        /// Does not run the single-user short circuit and never throws. It wraps the facade's
        /// answer with the workflow class id and the Use permission type.
        /// </summary>
        public PermissionResponseInfo IsCaseCreationAuthorized(ICredential credential, int idWfClass)
        {
            var authorized = _authorizationFacade.IsCaseCreationAuthorized(credential, idWfClass);

            return new PermissionResponseInfo
            {
                Id = idWfClass,
                PermissionType = Prirenor.MD.BusinessEntities.Security.AuthorizationPermissionType.Use,
                Authorized = authorized
            };
        }

        /// <summary>
        /// "id" holds the raw configured string, unlike UserPreferencesForm. "isNewForm" becomes
        /// false only for a positive integer: "5" gives false, while "0", "-2", a GUID, empty or
        /// null keep true.
        /// </summary>
        public Dictionary<string, object> UserPreferencesByForm()
        {
            string respuesta = _configurationManager.GetUserPreferenceFormId();
            var response = new Dictionary<string, object>() { { "id", respuesta }, { "isNewForm", true } };
            if (int.TryParse(respuesta, out var numberId))
            {
                if (numberId > 0)
                {
                    response["isNewForm"] = false;
                }
            }

            return response;
        }

        #region Private methods for Actions

        /// <summary>
        /// Check if user has access to the specified page
        /// </summary>
        private bool HasAccess(ICredential credential, AuthorizationPages Page)
        {
            return AuthorizationFacade.HasAccessToPage(credential, Page);
        }

        private bool HasAccessService(ICredential credential, SoaService service)
        {
            // A new manager is created for each service check, so it keeps no state between calls.
            CServiceAuthorizationManager manager = new CServiceAuthorizationManager();
            return manager.HasAccess(credential, service);
        }
        #endregion

        /// <summary>
        /// When no sub-page is reachable, the MenuList is returned with Page and SubPages left
        /// unset. The caller still adds it to the menu.
        /// </summary>
        private MenuList GetMenuList(ICredential credential, AuthorizationPages Page)
        {
            var _menu = new MenuList();

            List<MenuAuthorization> subMenu = GetSubMenus(credential, Page);

            if (subMenu.Count > 0)
            {
                _menu.Page = Page.ToString();
                _menu.SubPages = subMenu;
            }

            return _menu;
        }

        /// <summary>
        /// Each branch adds only the pages the credential reaches, in the listed order. Settings,
        /// the environment and the cloud flag can also remove an entry. Pages without a branch
        /// return null.
        /// </summary>
        private List<MenuAuthorization> GetSubMenus(ICredential credential, AuthorizationPages Page)
        {
            List<MenuAuthorization> _subMenu = new List<MenuAuthorization>();

            if (Page == AuthorizationPages.ConfigurationMenu)
            {
                AddMenuAuth(credential, AuthorizationPages.FormTemplatesListByAlphabet, ref _subMenu);
                AddMenuAuth(credential, AuthorizationPages.FormTemplatesFucntionalGroups, ref _subMenu);
                AddMenuAuth(credential, AuthorizationPages.FormTemplatesSearch, ref _subMenu);
                AddMenuAuth(credential, AuthorizationPages.FormRendering, ref _subMenu);

                if (IsEnabledSmartInbox())
                {
                    AddMenuAuth(credential, AuthorizationPages.SmartInboxForms, ref _subMenu);
                }
            }
            else if (Page == AuthorizationPages.BusinessModelPage)
            {
                // DistributionModel is offered only in production or staging environments.
                if (IsProductionEnvironment())
                {
                    AddMenuAuth(credential, AuthorizationPages.DistributionModel, ref _subMenu);
                }
                AddMenuAuth(credential, AuthorizationPages.ActiveApplication, ref _subMenu);
                AddMenuAuth(credential, AuthorizationPages.BAProperties, ref _subMenu);
                AddMenuAuth(credential, AuthorizationPages.Connectivity, ref _subMenu);

                // MessageServiceConfiguration is hidden when the engine runs in the cloud.
                if (!IsRunningInCloud())
                {
                    AddMenuAuth(credential, AuthorizationPages.MessageServiceConfiguration, ref _subMenu);
                }

                AddMenuAuth(credential, AuthorizationPages.GenerateScripts, ref _subMenu);
                AddMenuAuth(credential, AuthorizationPages.Compile, ref _subMenu);
                AddMenuAuth(credential, AuthorizationPages.UpdateDatabase, ref _subMenu);
                AddMenuAuth(credential, AuthorizationPages.ImportExportMenu, ref _subMenu);
                AddMenuAuth(credential, AuthorizationPages.WebServices, ref _subMenu);
                AddMenuAuth(credential, AuthorizationPages.MappedProjectConfiguration, ref _subMenu);
                AddMenuAuth(credential, AuthorizationPages.EntityAdministration, ref _subMenu);
                AddMenuAuth(credential, AuthorizationPages.CaseAdministration, ref _subMenu);
                AddMenuAuth(credential, AuthorizationPages.UserAdministration, ref _subMenu);
                AddMenuAuth(credential, AuthorizationPages.ProfilesAdministration, ref _subMenu);

                // DelegatesByProcess is read on every call, unlike the static flags used below.
                if (Prirenor.Settings.CSettingsFactory.GetBoolean("DelegatesByProcess", false))
                {
                    AddMenuAuth(credential, AuthorizationPages.Delegates, ref _subMenu);
                }

                AddMenuAuth(credential, AuthorizationPages.AuthenticationConfig, ref _subMenu);
                AddMenuAuth(credential, AuthorizationPages.LocalizationMenu, ref _subMenu);
                AddMenuAuth(credential, AuthorizationPages.XmlEditor, ref _subMenu);

                if (REMOTE_SYNCHRONIZATION)
                {
                    AddMenuAuth(credential, AuthorizationPages.RemoteSynchronization, ref _subMenu);
                }

                if (OAUTH2_APPS)
                {
                    AddMenuAuth(credential, AuthorizationPages.OAuth2Applications, ref _subMenu);
                }

                AddMenuAuth(credential, AuthorizationPages.Defaults, ref _subMenu);
                AddMenuAuth(credential, AuthorizationPages.SOAServices, ref _subMenu);

                if (IsEnabledSmartInbox())
                {
                    AddMenuAuth(credential, AuthorizationPages.ManageForms, ref _subMenu);
                }

                // ErrorLogs needs both conditions: not in the cloud and the SQLite error log
                // setting on.
                if (!IsRunningInCloud() && IsErrorLogSqliteEnabled())
                {
                    AddMenuAuth(credential, AuthorizationPages.ErrorLogs, ref _subMenu);
                }
            }
            else if (Page == AuthorizationPages.FormTemplates)
            {
                // This branch checks no page access and always adds exactly one entry, marked
                // accessible. The Guid test comes first so that Convert.ToInt32 is never handed a
                // Guid, which it cannot convert.
                var currentUserDefinitionPage = 0;
                if (!(UserPreferencesForm is Guid) && Convert.ToInt32(UserPreferencesForm) >= 0)
                {
                    // UserPreferencesForm re-reads configuration, so the setting is read again
                    // here. For example, "7" gives 7 and selects CurrentUserByForm, while "-3",
                    // "0", "abc" or a GUID leave 0 and select CurrentUser.
                    currentUserDefinitionPage = Convert.ToInt32(UserPreferencesForm);
                }

                if (currentUserDefinitionPage <= 0)
                {
                    _subMenu.Add(new MenuAuthorization("CurrentUser", true));
                }
                else
                {
                    _subMenu.Add(new MenuAuthorization("CurrentUserByForm", true));
                }
            }
            else if (Page == AuthorizationPages.RulesManagement)
            {
                AddMenuAuth(credential, AuthorizationPages.BusinessPolicies, ref _subMenu);
                AddMenuAuth(credential, AuthorizationPages.Vocabularies, ref _subMenu);
                AddMenuAuth(credential, AuthorizationPages.DecisionTables, ref _subMenu);
                AddMenuAuth(credential, AuthorizationPages.BusinessRules, ref _subMenu);
                AddMenuAuth(credential, AuthorizationPages.RuleLibraries, ref _subMenu);
                AddMenuAuth(credential, AuthorizationPages.Expressions, ref _subMenu);
                AddMenuAuth(credential, AuthorizationPages.RulesAudit, ref _subMenu);
            }
            else if (Page == AuthorizationPages.SecurityConfiguration)
            {
                AddMenuAuth(credential, AuthorizationPages.AccessControl, ref _subMenu);
                AddMenuAuth(credential, AuthorizationPages.OAuth2Configuration, ref _subMenu);
            }
            else if (Page == AuthorizationPages.Monitoring)
            {
                AddMenuAuth(credential, AuthorizationPages.MonitoringCases, ref _subMenu);
                AddMenuAuth(credential, AuthorizationPages.MonitoringWorkload, ref _subMenu);
                AddMenuAuth(credential, AuthorizationPages.MonitoringAlarms, ref _subMenu);
            }
            else
            {
                return null;
            }

            return _subMenu;
        }

        /// <summary>
        /// Reads EnableSmartInbox through CSettingsFactory.GetValue with true as the second
        /// argument, on every call.
        /// </summary>
        private static bool IsEnabledSmartInbox()
        {
            return CSettingsFactory.GetValue("EnableSmartInbox", true);
        }

        private bool IsProductionEnvironment()
        {
            // The current environment is fetched once for each comparison. Staging is treated the
            // same as production.
            return _businessEnvironmentService.GetCurrentEnvironment().EnvType == EnvironmentType.PRODUCTION ||
                _businessEnvironmentService.GetCurrentEnvironment().EnvType == EnvironmentType.STAGING;
        }

        /// <summary>
        /// Appends nothing when GetPageAuth returns null, so the list holds only pages the
        /// credential can open.
        /// </summary>
        private void AddMenuAuth(ICredential credential, AuthorizationPages Page, ref List<MenuAuthorization> mA)
        {
            var mAct = GetPageAuth(credential, Page);
            if (mAct != null)
            {
                mA.Add(mAct);
            }
        }

        #region Pages
        /// <summary>
        /// Returns null on denial. Otherwise it returns an entry with the page name and HasAccess
        /// set to true, so a denied page never appears as false.
        /// </summary>
        private MenuAuthorization GetPageAuth(ICredential credential, AuthorizationPages Page)
        {
            var _pageMenu = new MenuAuthorization();

            var pageAuth = HasAccess(credential, Page);

            if (pageAuth)
            {
                _pageMenu.Page = Page.ToString();
                _pageMenu.HasAccess = pageAuth;
            }
            else
            {
                return null;
            }

            return _pageMenu;
        }
        #endregion

        #region Settings

        /// <summary>
        /// Returns false when the setting is missing or does not parse as a bool. bool.TryParse
        /// ignores case, so "True" gives true and "yes" gives false.
        /// </summary>
        private static bool IsRunningInCloud()
        {
            bool respuesta;
            string value = CSettingsFactory.Settings["EngineRunningInCloud"];
            return value == null || !bool.TryParse(value, out respuesta) ? false : respuesta;
        }

        /// <summary>
        /// Uses the same rule as IsRunningInCloud: a missing or unparseable value means false.
        /// </summary>
        private static bool IsErrorLogSqliteEnabled()
        {
            bool respuesta;
            string value = CSettingsFactory.Settings["ErrorLogsSqliteEnabled"];
            return value == null || !bool.TryParse(value, out respuesta) ? false : respuesta;
        }

        /// <summary>
        /// These flags are computed once, when the type initializes. A missing setting gives false,
        /// and a present value goes to Convert.ToBoolean, which accepts only true or false in any
        /// case and throws for anything else.
        /// </summary>
        private static bool REMOTE_SYNCHRONIZATION = CSettingsFactory.Settings["AllowRemoteSynchronization"] == null ? false : Convert.ToBoolean(CSettingsFactory.Settings["AllowRemoteSynchronization"]);
        private static bool OAUTH2_APPS = CSettingsFactory.Settings["AllowOAuthApplications"] == null ? false : Convert.ToBoolean(CSettingsFactory.Settings["AllowOAuthApplications"]);
        private static bool USERENUMERATION = CSettingsFactory.Settings["DisableUserIdServices"] == null ? false : Convert.ToBoolean(CSettingsFactory.Settings["DisableUserIdServices"]);

        #endregion
    }
}
