/*
 * Serves maintenance window state to the web layer, reading messages from metadata stored under
 * the name "MaintenanceWindow" and caching the down message globally. During a window, or when the
 * authentication method is invalid, request handling sets the response status to 503. The
 * constructor builds a poll for the current environment whose callback unloads the ASP.NET
 * application domain. StartMaintenceWindowPoll starts that poll, and VerifyMaintenceWindowPoll
 * restarts it and logs when it has stopped. Whether a window is in progress is read from
 * PollFunctionVerifyMaintenanceWindow, not from this instance's poll.
 */
using System.Web;
using Prirenor.Injection.Attributes;
using Prirenor.Interfaces.Settings;
using Prirenor.Metadata.Interfaces;
using Prirenor.Metadata.MaintenanceWindow;
using Prirenor.Settings;
using PrireNor.Authentication.Service;
using PrireNor.Cache;
using PrireNor.Defs.BAEnvironment;
using PrireNor.Defs.Validations.Url;
using PrireNor.EntityManager.MaintenanceWindow;
using PrireNor.EntityManager.Util;
using PrireNor.Web.Interfaces.Deploy;
using Prirenor.UtilCommon.Logger.EventLogCore;

namespace PrireNor.Util.MaintenanceWindow
{
    /// <summary>
    /// The constructor builds a separate poll object for every instance the container creates, so
    /// Start and Verify act only on the poll of the instance they are called on.
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Transient)]
    public class MaintenanceWindowManager : IMaintenanceWindowManager
    {
        private const string TYPE_MAINTENANCE_WINDOW = "MaintenanceWindow";
        private const string CUSTOMIZE_MESSAGE_MAINTENTANCE_WINDOW = "CustomizeMessage";
        private const string INVALID_AUTHENTICATION_METHOD_MESSAGE = "INVALID AUTHENTICATION METHOD";
        private const string INVALID_AUTHENTICATION_METHOD_DESCRIPTION = "Authentication method is invalid to the environment";
        public const string JSON_CONTENT_TYPE = "application/json";

        private readonly IMetadataManager _metadataManager;
        private readonly ISettingsValueService _SettingsValueService;
        private readonly IDeployManager _deployManager;
        private readonly IUrlServiceValidatior _validatorUrlService;
        private readonly IAuthenticationService _authenticationService;
        private readonly IEventLogService _eventLogService;
        /// <summary>
        /// Owned by this instance; when the poll invokes its callback, UnloadWebApplication runs.
        /// </summary>
        private readonly PollFunctionInterval _maintenanceWindowPoll;

        public MaintenanceWindowManager(
            IMetadataManager metadataManager,
            ISettingsValueService SettingsValueService,
            IDeployManager deployManager,
            IUrlServiceValidatior validatorUrlService,
            IAuthenticationService authenticationService,
            IEventLogService eventLogService,
            IBusinessEnvironmentService businessEnvironmentService)
        {
            _metadataManager = metadataManager;
            _SettingsValueService = SettingsValueService;
            _deployManager = deployManager;
            _validatorUrlService = validatorUrlService;
            _authenticationService = authenticationService;
            _eventLogService = eventLogService;
            _maintenanceWindowPoll = new PollFunctionVerifyMaintenanceWindow(businessEnvironmentService.GetCurrentEnvironment(), () => UnloadWebApplication());
        }

        /// <summary>
        /// A cache hit returns at once without checking authentication, so a cached
        /// invalid-authentication message keeps being served while it stays in the cache. Only
        /// non-null messages are cached, so when there is no window or no down message the metadata
        /// is read again on every call.
        /// </summary>
        public virtual DownMessageMaintenanceWindow GetCustomizeMessage()
        {
            // get value from maintenance window in cache
            var customizeMessageMaintenanceWindow = (DownMessageMaintenanceWindow)CCacheManager.GlobalCache.GetData("MAINTENTANCE_WINDOW", CUSTOMIZE_MESSAGE_MAINTENTANCE_WINDOW);
            if (customizeMessageMaintenanceWindow == null)
            {
                if (!_authenticationService.IsValidAuthenticationMethod())
                {
                    customizeMessageMaintenanceWindow = new DownMessageMaintenanceWindow
                    {
                        Title = INVALID_AUTHENTICATION_METHOD_MESSAGE,
                        Description = INVALID_AUTHENTICATION_METHOD_DESCRIPTION
                    };
                }
                else
                {
                    customizeMessageMaintenanceWindow = GetMaintenanceWindow()?.DownMessage;
                }

                // cache message maintenantce window is changed for performace
                if (customizeMessageMaintenanceWindow != null)
                {
                    CCacheManager.GlobalCache.Add("MAINTENTANCE_WINDOW", CUSTOMIZE_MESSAGE_MAINTENTANCE_WINDOW, customizeMessageMaintenanceWindow);
                }
            }

            return customizeMessageMaintenanceWindow;
        }

        /// <summary>
        /// Returns null when there is no window, no alert message, or IsActive() is not true, so
        /// only an active alert is returned.
        /// </summary>
        public AlertMessageMaintenanceWindow GetUpcomingMessage()
        {
            var maintenanceWindow = GetMaintenanceWindow();
            var alertMessage = maintenanceWindow?.AlertMessage;

            return alertMessage?.IsActive() == true ? alertMessage : null;
        }

        /// <summary>
        /// Bypasses the metadata cache, so each call reads current data, including the calls made
        /// from GetCustomizeMessage and GetUpcomingMessage.
        /// </summary>
        public virtual Prirenor.Metadata.MaintenanceWindow.MaintenanceWindow GetMaintenanceWindow()
        {
            // get value from maintenance window in database
            return _metadataManager.GetByNameWithoutCache<Prirenor.Metadata.MaintenanceWindow.MaintenanceWindow>(TYPE_MAINTENANCE_WINDOW);
        }

        /// <summary>
        /// True only when the DisableLoginWhenAuthenticationNotConfigured setting is true (default
        /// false) and the deploy manager reports no successful import. When the setting is false,
        /// the import state is not checked.
        /// </summary>
        public bool MustDisableLoginWithoutImportedPackage()
        {
            return _SettingsValueService.GetValidValue<bool>("DisableLoginWhenAuthenticationNotConfigured", false) && !_deployManager.IsSuccesfullImport();
        }

        /// <summary>
        /// The path check runs first, and the window and authentication checks run only for paths
        /// it accepts. In every other case the response status code is left unchanged.
        /// </summary>
        public void RewriteMaintenanceWindowResponse(HttpRequest request, HttpResponse response)
        {
            if (_validatorUrlService.IsValidRequestToAvailability(GetApplicationRelativeExcutioPath(request)) &&
                (IsMaintenanceWindowInProgress() || !_authenticationService.IsValidAuthenticationMethod()))
            {
                response.StatusCode = 503;
            }
        }

        /// <summary>
        /// Gives the app-relative path in the "~/..." form, which is passed to the availability URL
        /// check.
        /// </summary>
        public virtual string GetApplicationRelativeExcutioPath(HttpRequest request)
        {
            return request.AppRelativeCurrentExecutionFilePath;
        }

        /// <summary>
        /// Calls a static member, so the answer does not come from this instance's poll object.
        /// </summary>
        public virtual bool IsMaintenanceWindowInProgress()
        {
            return PollFunctionVerifyMaintenanceWindow.IsMaintenanceWindowInProgress();
        }

        public void StartMaintenceWindowPoll()
        {
            _maintenanceWindowPoll.Start();
        }

        /// <summary>
        /// Each call leaves a live poll alone and restarts a stopped one, writing an event log
        /// entry before and after the restart.
        /// </summary>
        public void VerifyMaintenceWindowPoll()
        {
            if (!_maintenanceWindowPoll.IsAlive())
            {
                _eventLogService.WriteInformationInEventLog("PrireNor", "Poll maintenance window down.");
                _maintenanceWindowPoll.Restart();
                _eventLogService.WriteInformationInEventLog("PrireNor", "Poll maintenance window restarted.");
            }
        }

        /// <summary>
        /// HttpRuntime.UnloadAppDomain ends the current application domain, and ASP.NET starts a
        /// new one on the next request, which rebuilds all static state.
        /// </summary>
        private void UnloadWebApplication()
        {
            HttpRuntime.UnloadAppDomain();
        }
    }
}
