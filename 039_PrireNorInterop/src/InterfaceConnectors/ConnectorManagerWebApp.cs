/*
 * Runs one configured connector action for a case by sending the work to a separate web app
 * connector service over HTTP. ExecuteConnectorAction loads the action instance, connector system
 * and connector through the cache manager, falling back to metadata. It builds a "globals" JSON
 * object with SSL, proxy and engine name, and pulls the input JSON from the case through the data
 * manager. It then authenticates when needed, adds an impersonation token if OAuth2 impersonation
 * is on, runs the action and writes the JSON response back to the case. If the action reports
 * status 401, the system's AuthenticationRequested flag is cleared, authentication runs again
 * through the connector engine and the action is retried once. Each POST to the service goes
 * through ProcessRequestWebbAppConnector, which sends a URL-encoded form to a named endpoint and
 * parses the JSON reply.
 */
using System;
using System.Linq;
using System.Text;
using System.Net;
using System.IO;
using System.Web;
using PrireNor.Authentication.Service;
using PrireNor.Commons.CryptographyServices;
using PrireNor.OAuth2;
using PrireNor.Defs.AppDomains.Interfaces;
using Prirenor.Injection.Attributes;
using PrireNor.Interop.InterfaceConnectors.Model;
using Prirenor.Metadata.Connectors;
using Prirenor.Metadata.Interfaces;
using PrireNor.PAL;
using Prirenor.Settings;
using Prirenor.UtilCommon.Logger.EventLogCore;
using System.Globalization;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Prirenor.Metadata.Settings;
using Prirenor.MD.Services.Forms;
using Prirenor.Metadata.Configuration.EnvironmentProxy;
using PrireNor.Web.Interfaces.ProcessEngine.Models;
using PrireNor.Interop.Utils;

namespace PrireNor.Interop.InterfaceConnectors
{
    using Authentication = Prirenor.Metadata.Connectors.Authentication;
    using Connector = PrireNor.Interop.InterfaceConnectors.Model.Connector;
    using ConnectorSystem = PrireNor.Interop.InterfaceConnectors.Model.ConnectorSystem;

    /// <summary>
    /// Registered as the default IConnectorIntegrationManager implementation, with one instance per
    /// lifetime scope.
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.LifetimeScoped)]
    internal class ConnectorManagerWebApp : IConnectorIntegrationManager
    {
        #region properties

        private readonly IMetadataManager _metadataManager;
        /// <summary>
        /// LoadAction, LoadSystem and LoadConnectorWebApp read this cache first and add whatever
        /// they load from metadata on a miss.
        /// </summary>
        private readonly IConnectorsCacheManager _connectorsCacheManager;
        /// <summary>
        /// Used only by ExecuteAuthentication, which is the re-authentication path after a 401. The
        /// first authentication of a call goes through the web app service instead.
        /// </summary>
        private readonly IConnectorEngine _connectorEngine;
        /// <summary>
        /// Supplies the project name, the current environment type name, connector package paths
        /// and the trace flag sent as "enablelog".
        /// </summary>
        private readonly IConnectorsUtils _connectorsUtils;
        /// <summary>
        /// Maps case data into the action's input JSON, and maps the connector response back into
        /// the case through the output mapping.
        /// </summary>
        private readonly IConnectorsDataManager _connectorsDataManager;

        /// <summary>
        /// Provides the culture-specific texts for the 401 and execution-failed exceptions thrown
        /// by ProcessConnectorResponse.
        /// </summary>
        private readonly IResourceCatalog _resourceCatalog;
        private readonly IEventLogService _eventLogService;
        /// <summary>
        /// Read on every call for the "EnableOAuth2ADFS4" flag. The static URL and controller
        /// version fields below, by contrast, read CSettingsFactory only once.
        /// </summary>
        private readonly ISettingsFactory _prirenorSettings;
        /// <summary>
        /// Used with the OAuth2 server to find the current user's session and token when
        /// impersonation is enabled.
        /// </summary>
        private readonly IAuthenticationService _authenticationService;
        private readonly IOAuth2AuthorizationServer _oauth2AuthorizationServer;
        /// <summary>
        /// Gives the proxy settings that AddProxyToGlobals copies into globals when the proxy is
        /// enabled.
        /// </summary>
        private readonly IProxyUtil _proxyUtil;

        /// <summary>
        /// Holds the action guid from the most recent ExecuteConnectorAction call. It is thread
        /// static, so each thread keeps its own value. ExecuteRestConnector reads it to fetch
        /// AllowErrorMapping, since that flag is not passed down the call chain.
        /// </summary>
        [ThreadStatic]
        private static Guid ConnectorGUI;

        /// <summary>
        /// Base address of the connector service, read once when the type is first used, with a
        /// local fallback when the setting is absent. Endpoint names such as "tools/isServiceUp"
        /// and "invokeRestAction" are appended directly, so a configured value needs its trailing
        /// slash.
        /// </summary>
        public static string URLWEBAPPCONNECTOR = CSettingsFactory.Settings["UrlWebAppConnector"] != null ? Convert.ToString(CSettingsFactory.Settings["UrlWebAppConnector"]) : "http://localhost:16541/connector/";

        /// <summary>
        /// Sent as "controllerversion" in every POST body. It defaults to "2.0" when the setting is
        /// absent.
        /// </summary>
        private static string CONTROLLERVERSION = CSettingsFactory.Settings["ControllerVersionWebAppConnector"] != null ? Convert.ToString(CSettingsFactory.Settings["ControllerVersionWebAppConnector"]) : "2.0";


        #endregion

        #region constructor

        /// <summary>
        /// All dependencies come from the injection container for the current lifetime scope.
        /// </summary>
        public ConnectorManagerWebApp(
            IMetadataManager metadataManager,
            IConnectorsCacheManager connectorsCacheManager,
            IConnectorEngine connectorEngine,
            IConnectorsUtils connectorsUtils,
            IConnectorsDataManager connectorsDataManager,
            IResourceCatalog resourceCatalog,
            IEventLogService eventLogService,
            ISettingsFactory prirenorSettings,
            IAuthenticationService authenticationService,
            IOAuth2AuthorizationServer oauth2AuthorizationServer,
            IPasswordCryptographyService passwordCryptographyService,
            IProxyUtil proxyUtil)
        {
            _metadataManager = metadataManager;
            _connectorsCacheManager = connectorsCacheManager;
            _connectorEngine = connectorEngine;
            _connectorsUtils = connectorsUtils;
            _resourceCatalog = resourceCatalog;
            _eventLogService = eventLogService;
            _prirenorSettings = prirenorSettings;
            _connectorsDataManager = connectorsDataManager;
            _authenticationService = authenticationService;
            _oauth2AuthorizationServer = oauth2AuthorizationServer;
            _proxyUtil = proxyUtil;
        }

        #endregion

        #region public method

        /// <summary>
        /// Checks the arguments, resolves the action, system and connector, and runs authentication
        /// and the action through the service. The result goes back into the case through the
        /// output mapping. scope.IdCase and idWorkItem are only passed down to
        /// ProcessConnectorResponse. Any exception, including a DoTransitionException raised for a
        /// failed response that has an error transition, is logged and rethrown.
        /// </summary>
        public void ExecuteConnectorAction(IScopeable scope, Guid connectorActionGuid, string xpathContext, Guid appEntityGuid, string radicationNumber, CultureInfo culture
            , long idWorkItem)
        {
            // Both names start empty so the catch block uses the generic message when a failure
            // happens before the connector and action names are known.
            string systemName = string.Empty;
            string currentActionName = string.Empty;

            // Must be set before anything reaches ExecuteRestConnector on this thread. That method
            // reloads the action instance by this guid to read AllowErrorMapping.
            ConnectorGUI = connectorActionGuid;

            // The argument checks are inside the try, so their exceptions are also written to the
            // event log before being rethrown.
            try
            {
                if (connectorActionGuid.Equals(Guid.Empty))
                {
                    throw new ArgumentException("connectorActionGuid");
                }

                if (scope == null)
                {
                    throw new ArgumentNullException("scope");
                }

                if (appEntityGuid == Guid.Empty)
                {
                    throw new ArgumentException("appEntityGuid is Empty");
                }

                if (xpathContext == null)
                {
                    throw new ArgumentNullException("xpathContext");
                }

                if (radicationNumber == null)
                {
                    throw new ArgumentNullException("radicationNumber");
                }

                if (culture == null)
                {
                    throw new ArgumentNullException("culture");
                }

                // The order matters: the system guid comes from the action instance, and the
                // connector comes from the system's ParentId.
                ActionInstance actionInstance = LoadAction(connectorActionGuid);
                ConnectorSystem systemWebApp = LoadSystem(actionInstance);
                JObject connectorResponse = new JObject();
                // The health check runs before any globals or case data are built. An explicit
                // "not up" answer gives this ApplicationException, while a transport failure
                // surfaces as the wrapped exception from IsServiceUp.
                if (!IsServiceUp())
                {
                    throw new ApplicationException(string.Format("The  Web App connector server is not available"));
                }

                var proxy = _proxyUtil.GetProxy();

                JObject globalsWebApp = _connectorsDataManager.GetJsonGlobals(systemWebApp, _connectorsUtils.GetProjectName());
                // The certificate is stored base64 under "ssl". The same check runs again in
                // ExecuteAuthenticationWebApp and ExecuteInternalAction, so later steps still
                // carry it.
                if (systemWebApp.CurrentEnvironment.EnableSSLCertificate && systemWebApp.CurrentEnvironment.SSLFile != null)
                {
                    globalsWebApp["ssl"] = System.Convert.ToBase64String(systemWebApp.CurrentEnvironment.SSLFile);
                }

                globalsWebApp = AddProxyToGlobals(globalsWebApp, proxy);
                // globals must not already hold "enginename", because JObject.Add throws on a
                // duplicate property name.
                globalsWebApp.Add("enginename", CSettingsFactory.Settings["Project"]);

                // Has to run after globals exist: for custom actions it writes "projectname" and
                // "connectorversion" into them and may deploy the connector package to the
                // service.
                Connector connectorWebApp = LoadConnectorWebApp(systemWebApp, globalsWebApp, actionInstance);
                // This may return null. The null check comes further down, after the case input
                // data has been loaded, so the ?. keeps currentActionName null until then.
                Prirenor.Metadata.Connectors.Action currentActionWebApp = FindAction(connectorWebApp, actionInstance);
                currentActionName = currentActionWebApp?.Name;
                // Returns null when the environment has no authentication name or no
                // authentication in the connector matches it.
                Authentication webAppAuthentication = FindAuthentication(connectorWebApp, systemWebApp);

                systemName = connectorWebApp.MetadataConnector.Name;
                // Falls back to None when no authentication matched. This value is not changed by
                // the stub authentication created in the custom branch.
                AuthenticationType currentAuthenticationTypeWebApp = webAppAuthentication?.AuthenticationType ?? AuthenticationType.None;
                JObject dataWebApp = _connectorsDataManager.GetJsonDataFromPrirenor(scope, actionInstance.InputMappingGuid,
                                xpathContext, appEntityGuid, radicationNumber, systemName, currentActionName);

                if (currentActionWebApp == null)
                {
                    throw new ApplicationException(string.Format("Cannot find the action in the connector"));
                }

                // An action that needs authentication fails here when the environment names no
                // matching authentication.
                if(currentActionWebApp.UseAuthentication && webAppAuthentication == null)
                {
                    throw new ApplicationException(string.Format("Cannot find authentication in the connector"));
                }

                // REST actions authenticate only when UseAuthentication is set. Every other action
                // always goes through ExecuteAuthenticationWebApp.
                if (currentActionWebApp.ActionType == Prirenor.Metadata.Connectors.ActionType.Rest)
                {
                    if (currentActionWebApp.UseAuthentication)
                    {
                        globalsWebApp = ExecuteAuthenticationWebApp(webAppAuthentication, systemWebApp,
                            globalsWebApp, currentAuthenticationTypeWebApp, currentActionWebApp, actionInstance.AllowErrorMapping, culture, actionInstance.TransitionErrorGuid, scope.IdCase, idWorkItem, connectorWebApp, dataWebApp);
                    }
                    // Runs after authentication because the REST authentication branch replaces
                    // globals["authdata"] completely, which would drop a token added earlier.
                    SetAccessTokenForImpersonation(globalsWebApp, systemWebApp);
                    connectorResponse = ExecuteActionWebApp(webAppAuthentication, systemWebApp, currentActionWebApp, currentActionName, globalsWebApp, 
                        dataWebApp, currentAuthenticationTypeWebApp, actionInstance.AllowErrorMapping, culture, actionInstance.TransitionErrorGuid, scope.IdCase, idWorkItem, connectorWebApp);
                }
                else
                {
                    // For a custom action with no authentication, a stub Custom authentication is
                    // created. It makes ExecuteAuthenticationWebApp call the service's
                    // customAuthenticator endpoint with the current globals.
                    if (!currentActionWebApp.UseAuthentication && currentActionWebApp.ActionType == Prirenor.Metadata.Connectors.ActionType.Custom
                                && webAppAuthentication == null)
                    {
                        webAppAuthentication = new Authentication { AuthenticationType = AuthenticationType.Custom };
                    }

                    globalsWebApp = ExecuteAuthenticationWebApp(webAppAuthentication, systemWebApp,
                            globalsWebApp, currentAuthenticationTypeWebApp, currentActionWebApp, actionInstance.AllowErrorMapping, culture, actionInstance.TransitionErrorGuid, scope.IdCase, idWorkItem, connectorWebApp, dataWebApp);
                    SetAccessTokenForImpersonation(globalsWebApp, systemWebApp);
                    connectorResponse = ExecuteActionWebApp(webAppAuthentication, systemWebApp, currentActionWebApp, currentActionName, globalsWebApp, 
                        dataWebApp, currentAuthenticationTypeWebApp, actionInstance.AllowErrorMapping,  culture, actionInstance.TransitionErrorGuid, scope.IdCase, idWorkItem, connectorWebApp);
                }

                // Reached only when no step threw. The whole action response JObject is passed to
                // the output mapping.
                _connectorsDataManager.SetJsonDataToPrirenor(scope, actionInstance.OutputMappingGuid,
                        xpathContext, appEntityGuid, radicationNumber, connectorResponse, systemName, currentActionName);
            }
            catch (Exception ex)
            {
                // Example: with systemName "Crm" and action "GetClient" set, the message names
                // both, followed by the exception text. Otherwise only the exception text is
                // logged.
                var messageEx = !string.IsNullOrEmpty(systemName) && !string.IsNullOrEmpty(currentActionName) ?
                          string.Format("Error executing the action {0} on connector {1}. {2}", currentActionName, systemName, ex) :
                          string.Format("Error executing connector. {0}", ex);
                _eventLogService.WriteErrorInEventLog(messageEx, System.Diagnostics.EventLogEntryType.Error);
                // A bare throw keeps the original exception type and stack, so callers still
                // receive DoTransitionException or ReturnCodeHttp401Exception as raised.
                throw;
            }
        }

        #endregion

        #region private methods

        /// <summary>
        /// Adds the serialized proxy as "proxy" only when one is enabled. The same globals object
        /// is changed and returned, and Add throws if "proxy" already exists.
        /// </summary>
        private JObject AddProxyToGlobals(JObject globals, ProxyObject proxy)
        {
            if (proxy != null && proxy.IsEnable)
            {
                globals.Add("proxy", JToken.FromObject(proxy));
            }
            return globals;
        }

        /// <summary>
        /// Two branches. Custom authentication posts globals to "customAuthenticator" and adds each
        /// property of the returned outputs.output into the existing authdata object. Any other
        /// type builds the REST URL, fills {{name}} placeholders and posts to "authenticator", then
        /// replaces authdata with outputs.output. Both branches then mark the system as
        /// authenticated.
        /// </summary>
        private JObject ExecuteAuthenticationWebApp(Authentication authentication,
            ConnectorSystem system, JObject globalsData, AuthenticationType currentAuthenticationType,
            Prirenor.Metadata.Connectors.Action currentAction, bool continueOnError, CultureInfo culture,
            Guid? transitionErrorGuid, int idCase, long idWorkItem, Connector connector, JObject data)
        {
            if (authentication.AuthenticationType == AuthenticationType.Custom)
            {
                if (system.CurrentEnvironment.EnableSSLCertificate && system.CurrentEnvironment.SSLFile != null)
                {
                    globalsData["ssl"] = System.Convert.ToBase64String(system.CurrentEnvironment.SSLFile);
                }

                var responsefromProcess = ExecuteAuthenticationConnector(globalsData);
                // Expects globals to already hold an "authdata" object. JObject.Add throws if a
                // returned property name is already present; ExecuteAuthentication overwrites by
                // indexer instead.
                var authdata = globalsData["authdata"] as JObject;

                foreach (JToken _newtoken in ProcessConnectorResponse(responsefromProcess, true, continueOnError, culture, transitionErrorGuid, idCase, idWorkItem).Children())
                {
                    authdata.Add(_newtoken);
                }
            }
            else
            {
                // Example: a URL ending in "users/{{id}}" with inputs.queryparams {"id": 7}
                // becomes "users/7". Placeholders with no matching parameter stay as they are.
                var url = BuildRestUrl(currentAction, system, connector);

                var jsonQueryParams = data.SelectToken("inputs.queryparams") as JObject;
                if (jsonQueryParams != null)
                {
                    foreach (JToken child in jsonQueryParams.Children())
                    {
                        var property = (JProperty)child;
                        url = url.Replace("{{" + property.Name + "}}", property.Value.ToString());
                    }
                }

                var responsefromprocess = ExecuteRestAuthenticationConnector(globalsData, url, authentication.AuthenticationType.ToString(), currentAction.HttpOperation.ToString());
                // With isAuthorization true, only outputs.output of the response is kept. It is
                // null when that path is missing or is not an object.
                globalsData["authdata"] = ProcessConnectorResponse(responsefromprocess, true, continueOnError, culture, transitionErrorGuid, idCase, idWorkItem);
            }

            // ExecuteAuthentication checks AuthenticationRequested and skips re-authenticating
            // while it is true.
            system.GlobalsData = globalsData;
            system.AuthenticationRequested = true;

            return globalsData;
        }

        /// <summary>
        /// Runs the action once. If ProcessConnectorResponse throws ReturnCodeHttp401Exception, it
        /// re-authenticates through ExecuteAuthentication and retries exactly once. A second 401,
        /// or a 401 during re-authentication, propagates to the caller.
        /// </summary>
        private JObject ExecuteActionWebApp(Authentication authentication, ConnectorSystem system,
            Prirenor.Metadata.Connectors.Action currentAction, string actionName,
            JObject globalsData, JObject data, AuthenticationType currentAuthenticationType,
            bool continueOnError, CultureInfo culture, Guid? transitionErrorGuid, int idCase, long idWorkItem, Connector connector)
        {
            try
            {

                return ExecuteInternalAction(currentAction, actionName, globalsData, data, currentAuthenticationType, continueOnError,
                    culture, transitionErrorGuid, system, idCase, idWorkItem, connector);
            }
            catch (ReturnCodeHttp401Exception)
            {
                // Without this reset, the guard in ExecuteAuthentication would skip the work,
                // because ExecuteAuthenticationWebApp already set the flag to true.
                system.AuthenticationRequested = false;

                globalsData = ExecuteAuthentication(authentication, system, connector.MetadataConnector.RuntimeVersion, globalsData,
                    connector.InstallationPath, currentAuthenticationType, currentAction, continueOnError, culture, transitionErrorGuid, idCase, idWorkItem);
                return ExecuteInternalAction(currentAction, actionName, globalsData, data, currentAuthenticationType, continueOnError,
                    culture, transitionErrorGuid, system, idCase, idWorkItem, connector);


            }

        }

        /// <summary>
        /// Re-authenticates through the local connector engine, not the web app service. It only
        /// does so when an authentication of a type other than None exists, the action uses
        /// authentication and the system is not already marked authenticated; otherwise globals
        /// come back unchanged. Example: the stub from the custom branch with UseAuthentication
        /// false is skipped, so the retry reuses the same globals.
        /// </summary>
        private JObject ExecuteAuthentication(Authentication authentication, ConnectorSystem system, string runtimeVersion, JObject globalsData,
            string connectorInstallationPath, AuthenticationType currentAuthenticationType, Prirenor.Metadata.Connectors.Action currentAction,
            bool continueOnError, CultureInfo culture, Guid? transitionErrorGuid, int idCase, long idWorkItem)
        {
            if (authentication != null && authentication.AuthenticationType != AuthenticationType.None && currentAction.UseAuthentication
                 && !system.AuthenticationRequested)
            {

                ConnectorResponse response;
                if (authentication.AuthenticationType == AuthenticationType.Custom)
                {
                    response = _connectorEngine.ExecuteCustomAuthentication(connectorInstallationPath, runtimeVersion, globalsData, culture);

                    var authdata = globalsData["authdata"] as JObject;
                    // The custom result is merged into authdata by indexer, so returned values
                    // overwrite existing ones of the same name.
                    foreach (JToken _newtoken in ProcessConnectorResponse(response, true, continueOnError, culture, transitionErrorGuid, idCase, idWorkItem).Children())
                    {
                        var newProperty = (JProperty)_newtoken;
                        authdata[newProperty.Name] = newProperty.Value;
                    }

                }

                else
                {
                    // This URL only gets the "@" system property replacements. It does not get
                    // BuildRestUrl's base URI or the {{name}} query placeholders used on the first
                    // pass.
                    response = _connectorEngine.ExecuteAuthentication(runtimeVersion, globalsData, currentAuthenticationType,
                                    ReplaceSystemProperties(currentAction.RestUrl, system), currentAction.HttpOperation, culture);
                    globalsData["authdata"] = ProcessConnectorResponse(response, true, continueOnError, culture, transitionErrorGuid, idCase, idWorkItem);
                }

                system.GlobalsData = globalsData;
                system.AuthenticationRequested = true;
            }

            return globalsData;
        }

        /// <summary>
        /// Custom actions go to "invokeCustomAction". REST actions get a full URL, placeholder
        /// values, an optional bearer header and action headers before going to "invokeRestAction".
        /// Both service replies are turned into a ConnectorResponse from the "response", "success",
        /// "connectorstatuscode" and "errormessage" fields. ProcessConnectorResponse then returns
        /// the whole response object.
        /// </summary>
        private JObject ExecuteInternalAction(Prirenor.Metadata.Connectors.Action currentAction, string actionName, JObject globalsData, JObject data,
            AuthenticationType currentAuthenticationType, bool continueOnError, CultureInfo culture, Guid? transitionErrorGuid, ConnectorSystem system, int idCase, long idWorkItem,
            Connector connector)
        {

            // Set again here because after a 401 the retry runs on the globals returned by
            // ExecuteAuthentication.
            if (system.CurrentEnvironment.EnableSSLCertificate && system.CurrentEnvironment.SSLFile != null)
            {
                globalsData["ssl"] = System.Convert.ToBase64String(system.CurrentEnvironment.SSLFile);
            }

            ConnectorResponse response;

            if (currentAction.ActionType == Prirenor.Metadata.Connectors.ActionType.Custom)
            {
                var result = ExecuteCustomConnector(globalsData, actionName, data, connector.MetadataConnector.Version, connector.MetadataConnector.Id);

                // JObject.Parse throws if the service's "response" text is not a JSON object.
                response = new ConnectorResponse
                {
                    Response = JObject.Parse(result["response"].ToString()),
                    Success = Convert.ToBoolean(result["success"]),
                    HttpStatusCode = Convert.ToInt32(result["connectorstatuscode"]),
                    ErrorMessage = result["errormessage"].ToString()

                };
            }
            else
            {
                var url = BuildRestUrl(currentAction, system, connector);

                var jsonQueryParams = data.SelectToken("inputs.queryparams") as JObject;
                if (jsonQueryParams != null)
                {
                    foreach (JToken child in jsonQueryParams.Children())
                    {
                        var property = (JProperty)child;
                        url = url.Replace("{{" + property.Name + "}}", property.Value.ToString());
                    }
                }

                // Turns the token added by SetAccessTokenForImpersonation into the authorization
                // header. Example: token "abc" gives "Bearer abc". With no token, the value is
                // just "Bearer ".
                if (IsImpersonationEnabled(system))
                {
                    var authdata = globalsData["authdata"] as JObject;
                    authdata["authorizationheader"] = "Bearer " + authdata["impersonationToken"];
                }

                // Changes the input data in place, so the action-defined headers are part of the
                // "data" field sent below.
                AddHeaders(currentAction, data);

                var result = ExecuteRestConnector(globalsData, url, data, currentAction.HttpOperation.ToString(),
                    currentAuthenticationType.ToString(),currentAction.ContentType);

                response = new ConnectorResponse
                {
                    Response = JObject.Parse(result["response"].ToString()),
                    Success = Convert.ToBoolean(result["success"]),
                    HttpStatusCode = Convert.ToInt32(result["connectorstatuscode"]),
                    ErrorMessage = result["errormessage"].ToString()
                };

            }

            return ProcessConnectorResponse(response, false, continueOnError, culture, transitionErrorGuid, idCase, idWorkItem);

        }
        /// <summary>
        /// Makes sure inputs.headers exists, then adds each header defined on the action only when
        /// the mapped data does not already have it. Values mapped from the case therefore win over
        /// action defaults. Expects data to contain an "inputs" object.
        /// </summary>
        private void AddHeaders(Prirenor.Metadata.Connectors.Action currentAction, JObject data)
        {
            var headers = data.SelectToken("inputs.headers") as JObject;
            if (headers == null)
            {
                var inputs = data.GetValue("inputs") as JObject;
                inputs.Add("headers", new JObject());
                headers = inputs.GetValue("headers") as JObject;
            }

            if (currentAction.Headers != null)
            {
                foreach (var header in currentAction.Headers)
                {
                    if (headers.SelectToken(header.Key) == null)
                    {
                        headers.Add(header.Key, header.Value);
                    }
                }
            }

        }

        /// <summary>
        /// Replaces "@" system properties in the action's RestUrl. When the connector has an API
        /// specification, it also prefixes the base URI. Example: base "svc/v1/" and RestUrl
        /// "orders" give "svc/v1/orders".
        /// </summary>
        private string BuildRestUrl(Prirenor.Metadata.Connectors.Action currentAction, ConnectorSystem system, Connector connector)
        {
            string url = ReplaceSystemProperties(currentAction.RestUrl, system);

            if (!string.IsNullOrEmpty(connector.MetadataConnector.ApiSpecification))
            {
                string baseUri = connector.MetadataConnector.BaseUri;

                // A non-empty BASE_URI system property in the current environment overrides the
                // connector's BaseUri. The first match wins.
                foreach (PropertyKeyValue item in system.CurrentEnvironment.SystemProperties)
                {
                    if (item.Key == "BASE_URI" && !string.IsNullOrEmpty(item.Value))
                    {
                        baseUri = item.Value;
                        break;
                    }
                }

                // One trailing slash is trimmed from the base and one leading slash is ensured on
                // the path, so exactly one slash joins them.
                if (baseUri.EndsWith("/"))
                {
                    baseUri = baseUri.Substring(0, baseUri.Length - 1);
                }

                if (!url.StartsWith("/"))
                {
                    url = string.Format("/{0}", url);
                }

                url = baseUri + url;
            }

            return url;
        }

        private string ReplaceSystemProperties(string url, ConnectorSystem system)
        {
            foreach (PropertyKeyValue item in system.CurrentEnvironment.SystemProperties)
            {
                url = url.Replace("@" + item.Key, item.Value);
            }

            return url;
        }

        /// <summary>
        /// Checks run in a fixed order. Status 401 always throws ReturnCodeHttp401Exception, even
        /// with continueOnError. A negative status, or a failure without continueOnError, raises
        /// DoTransitionException when an error transition exists, else an ApplicationException.
        /// Example: status 500 with Success false and continueOnError true is returned normally so
        /// error mapping can use it.
        /// </summary>
        private JObject ProcessConnectorResponse(ConnectorResponse response, bool isAuthorization, bool continueOnError, CultureInfo culture, Guid? transitionErrorGuid, int idCase, long idWorkitem)
        {

            if (response.HttpStatusCode == 401)
            {
                throw new ReturnCodeHttp401Exception(_resourceCatalog.GetResource(culture.Name, "InterfaceConnectors_ReturnCodeHttp401Exception"));
            }

            if (response.HttpStatusCode < 0 || (!response.Success && !continueOnError))
            {
                if (transitionErrorGuid != null)
                {
                    var lstTransitionsToExecute = new List<Guid>() { transitionErrorGuid.Value };
                    throw new DoTransitionException(lstTransitionsToExecute);
                }

                // The resource text is formatted with {0} as the status code and {1} as the
                // connector's error message.
                throw new ApplicationException(string.Format(_resourceCatalog.GetResource(culture.Name, "InterfaceConnectors_ExecutionFailed"),
                    response.HttpStatusCode, response.ErrorMessage));
            }

            JObject responseConnector;
            if (isAuthorization)
            {
                // Authentication callers only need the outputs.output object. `as` gives null when
                // it is missing.
                responseConnector = response.Response.SelectToken("outputs.output") as JObject;
            }
            else
            {
                responseConnector = response.Response;
            }

            return responseConnector;
        }

        #region Load methods

        /// <summary>
        /// Reads the cache first. On a miss it loads from metadata and caches the result under the
        /// same guid.
        /// </summary>
        private ActionInstance LoadAction(Guid connectorActionGuid)
        {
            ActionInstance action = _connectorsCacheManager.GetActionIfExist(connectorActionGuid);

            if (action == null)
            {
                action = _metadataManager.GetById<ActionInstance>(connectorActionGuid);
                _connectorsCacheManager.Add(connectorActionGuid, action);
            }

            return action;
        }

        /// <summary>
        /// On a cache miss, wraps the system metadata and picks the environment whose lower-cased
        /// name equals the current environment type name, then caches it. The comparison
        /// lower-cases only the environment side. If nothing matches, CurrentEnvironment is left
        /// unassigned but the system is still cached.
        /// </summary>
        private ConnectorSystem LoadSystem(ActionInstance action)
        {
            ConnectorSystem system = _connectorsCacheManager.GetSystemDefinitionIfExist(action.ConnectorSystem);

            if (system == null)
            {
                Prirenor.Metadata.Connectors.ConnectorSystem systemMetadata = _metadataManager.GetById<Prirenor.Metadata.Connectors.ConnectorSystem>(action.ConnectorSystem);
                system = new ConnectorSystem
                {
                    ConnectorSystemMetadata = systemMetadata
                };

                string currentEnvironmentName = _connectorsUtils.GetCurrentEnvironmentTypeName();
                // FirstOrDefault yields Guid.Empty when no environment matches, which the next
                // check uses to skip loading one.
                Guid environmentGuid = systemMetadata.Environments
                    .Where(environment => environment != null && environment.Environment.ToLower().Equals(currentEnvironmentName))
                    .Select(environment => environment.ConnectorSystemEnvironmentGuid)
                    .FirstOrDefault<Guid>();

                if (environmentGuid != Guid.Empty)
                {
                    system.CurrentEnvironment = _metadataManager.GetById<ConnectorSystemEnvironment>(environmentGuid);
                }

                _connectorsCacheManager.Add(action.ConnectorSystem, system);
            }

            return system;
        }

        /// <summary>
        /// Resolves the connector from the system's ParentId, building and caching it on a miss
        /// with its short version, package path and deployed flag. For custom actions it also fills
        /// globals and asks the service whether the package must be replaced, uploading it when
        /// needed. A system without ParentId throws.
        /// </summary>
        private Connector LoadConnectorWebApp(ConnectorSystem system, JObject globalsData, ActionInstance action)
        {


            if (system.ConnectorSystemMetadata.ParentId.HasValue)
            {
                Connector connector = _connectorsCacheManager.GetConnectorIfExist(system.ConnectorSystemMetadata.ParentId.Value);

                if (connector == null)
                {
                    Prirenor.Metadata.Connectors.Connector connectorMetadata = _metadataManager.GetById<Prirenor.Metadata.Connectors.Connector>(system.ConnectorSystemMetadata.ParentId.Value);
                    connector = new Connector
                    {
                        MetadataConnector = connectorMetadata,
                        ShortVersion = GetShortVersion(connectorMetadata.Version)
                    };

                    connector.InstallationPath = _connectorsUtils.GetConnectorPackagePath(connectorMetadata.FolderName, connector.ShortVersion);
                    connector.IsDeployed = _connectorsUtils.ExistConnectorOnFileSystem(connectorMetadata.FolderName, connector.ShortVersion)
                     && !_connectorsUtils.ShouldReplacePackage(connectorMetadata.FolderName, connector.ShortVersion, connectorMetadata.Version);

                    _connectorsCacheManager.Add(system.ConnectorSystemMetadata.ParentId.Value, connector);
                }

                if (FindAction(connector, action).ActionType == Prirenor.Metadata.Connectors.ActionType.Custom)
                {
                    // "projectname" is always overwritten, but "connectorversion" is only added
                    // when absent, so a version already present in globals wins.
                    globalsData["projectname"] = connector.MetadataConnector.FolderName;

                    if (globalsData["connectorversion"] == null)
                    {
                        globalsData.Add("connectorversion", connector.MetadataConnector.Version);
                    }

                    // Double-checked: the first check is a network call made without the lock. It
                    // is repeated inside the static lock so that only one thread in the process
                    // uploads the package.
                    if (ExecuteShouldReplaceConnector(globalsData))
                    {
                        lock (_lock)
                        {
                            if (ExecuteShouldReplaceConnector(globalsData))
                            {
                                connector.IsDeployed = ExecuteCreateConnector(globalsData, connector.MetadataConnector.Id);
                            }

                        }
                    }
                }

                return connector;
            }
            else
            {
                throw new InvalidOperationException("Cannot find connector data, the system doesn't has reference to it");
            }
        }

        #endregion

        #region Searching Items

        /// <summary>
        /// Returns the first connector action whose Guid equals the instance's ActionGuid, or null.
        /// </summary>
        private Prirenor.Metadata.Connectors.Action FindAction(Connector connector, ActionInstance action)
        {
            return connector.MetadataConnector.Actions.Where(actionInConnector =>
                        actionInConnector.Guid.Equals(action.ActionGuid)
                    ).FirstOrDefault<Prirenor.Metadata.Connectors.Action>();
        }

        /// <summary>
        /// Matches by exact, case-sensitive name. Returns null when the environment's
        /// AuthenticationName is empty.
        /// </summary>
        private Authentication FindAuthentication(Connector connector, ConnectorSystem system)
        {
            return connector.MetadataConnector.SystemDefinition.Authentications.Where(auth =>
                        !string.IsNullOrEmpty(auth.Name)
                        && !string.IsNullOrEmpty(system.CurrentEnvironment.AuthenticationName)
                        && auth.Name.Equals(system.CurrentEnvironment.AuthenticationName)
                        ).FirstOrDefault();
        }

        #endregion

        #region Service Calls

        private string GetShortVersion(string version)
        {
            var splittedVersion = version.Split('.');
            return splittedVersion[0] + "." + splittedVersion[1];
        }

        /// <summary>
        /// Posts to "invokeCustomAction" with the globals, action name and input data as compact
        /// JSON. "connectorpath" is fixed at "1", and "enablelog" is "true" or "false" in lower
        /// case.
        /// </summary>
        private JObject ExecuteCustomConnector(JObject globalsData, string actionName, JObject inputData, string connectorVersion, Guid? idConnector)
        {
            var body = new Dictionary<string, string>();

            body.Add("globals", globalsData.ToString(Newtonsoft.Json.Formatting.None));
            body.Add("actionname", actionName);
            body.Add("connectorpath", "1");
            body.Add("data", inputData.ToString(Newtonsoft.Json.Formatting.None));
            body.Add("controllerversion", CONTROLLERVERSION);
            body.Add("enablelog", _connectorsUtils.ShouldTraceConnectors().ToString().ToLower());
            body.Add("authenticationtype", "custom");

            string urlEncoded = BuildUrlEncode(body);
            return ProcessRequestWebbAppConnector(urlEncoded, "invokeCustomAction");
        }


        private JObject ExecuteRestConnector(JObject globalsData, string restUrl, JObject inputData, string httpOperation,
            string authenticationType,string restContentType)
        {
            var body = new Dictionary<string, string>();

            // When ProxyObject.IsDomainAllowed returns true for the URL, the proxy in globals is
            // set to null before sending. This changes the shared globals, and a JSON null prints
            // as empty text, so later calls on the same globals skip this block.
            if (globalsData["proxy"] != null && globalsData["proxy"].ToString() != "")
            {
                ProxyObject proxy = JsonConvert.DeserializeObject<ProxyObject>(globalsData["proxy"].ToString());

                if (proxy.IsDomainAllowed(restUrl))
                {
                    globalsData["proxy"] = null;
                }
            }

            body.Add("globals", globalsData.ToString(Newtonsoft.Json.Formatting.None));
            body.Add("resturl", restUrl);
            body.Add("httpoperation", httpOperation);
            body.Add("data", inputData.ToString(Newtonsoft.Json.Formatting.None));
            body.Add("controllerversion", CONTROLLERVERSION);
            body.Add("restcontenttype", restContentType);
            body.Add("enablelog", _connectorsUtils.ShouldTraceConnectors().ToString().ToLower());
            body.Add("authenticationtype", authenticationType);

            string urlEncoded = BuildUrlEncode(body);
            
            // Loads the action instance straight from metadata, not the cache, using the
            // thread-static guid. This gives access to AllowErrorMapping.
            var _action = _metadataManager.GetById<Prirenor.Metadata.Connectors.ActionInstance>(ConnectorGUI);
            
            JObject connectorResponse = ProcessRequestWebbAppConnector(urlEncoded, "invokeRestAction");
            
             // Example: success "false" with AllowErrorMapping off throws the service error
             // message here. With it on, the reply is returned and ProcessConnectorResponse
             // decides using continueOnError.
             if (String.Equals(connectorResponse["success"].ToString(), "FALSE", StringComparison.OrdinalIgnoreCase) && !_action.AllowErrorMapping) {
                throw new ApplicationException(connectorResponse["errormessage"].ToString());
            }

            return connectorResponse;
        }

        /// <summary>
        /// Uploads the first ConnectorPackage under the connector, base64-encoded, to
        /// "createConnector". If the reply says the package is still decompressing, it waits by
        /// polling shouldReplaceConnector and returns true whatever that poll answers. Otherwise a
        /// false success throws, and the result is the nested output success flag.
        /// </summary>
        private bool ExecuteCreateConnector(JObject globalsData, Guid? idConnector)
        {
            var connector = _metadataManager.GetByParentId<Prirenor.Metadata.Connectors.ConnectorPackage>(idConnector).FirstOrDefault();
            var body = new Dictionary<string, string>();
            body.Add("globals", globalsData.ToString(Newtonsoft.Json.Formatting.None));
            body.Add("controllerversion", CONTROLLERVERSION);
            body.Add("enablelog", _connectorsUtils.ShouldTraceConnectors().ToString().ToLower());
            body.Add("connectorfile", System.Convert.ToBase64String(connector.Package));

            string urlEncoded = BuildUrlEncode(body);

            JObject connectorResponse = ProcessRequestWebbAppConnector(urlEncoded, "createConnector");

            // Expects the reply to contain response.outputs.output. The indexer chain fails on a
            // null if any level is missing.
            if (connectorResponse["response"]["outputs"]["output"]["decompressing"] != null)
            {
                ExecuteShouldReplaceConnector(globalsData);
                return true;
            }
            if (String.Equals(connectorResponse["success"].ToString(), "FALSE", StringComparison.OrdinalIgnoreCase))
            {
                throw new ApplicationException(connectorResponse["errormessage"].ToString());
            }
            else if (String.Equals(connectorResponse["response"]["outputs"]["output"]["success"].ToString(), "TRUE", StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }

            return false;
        }


        /// <summary>
        /// Posts globals to "customAuthenticator" and throws on a false success. The
        /// ConnectorResponse built after that check therefore has Success true, and
        /// ProcessConnectorResponse can only reject it for status 401 or a negative status.
        /// </summary>
        private ConnectorResponse ExecuteAuthenticationConnector(JObject globalsData)
        {
            var body = new Dictionary<string, string>();
            body.Add("globals", globalsData.ToString(Newtonsoft.Json.Formatting.None));
            body.Add("connectorpath", "1");
            body.Add("controllerversion", CONTROLLERVERSION);

            string urlEncoded = BuildUrlEncode(body);

            JObject connectorResponse = ProcessRequestWebbAppConnector(urlEncoded, "customAuthenticator");

            if (String.Equals(connectorResponse["success"].ToString(), "FALSE", StringComparison.OrdinalIgnoreCase))
            {
                throw new ApplicationException(connectorResponse["errormessage"].ToString());
            }

            var response = new ConnectorResponse
            {
                Response = JObject.Parse(connectorResponse["response"].ToString()),
                Success = Convert.ToBoolean(connectorResponse["success"]),
                HttpStatusCode = Convert.ToInt32(connectorResponse["connectorstatuscode"]),
                ErrorMessage = connectorResponse["errormessage"].ToString()
            };

            return response;
        }

        /// <summary>
        /// Same flow as the custom authenticator, but posts to "authenticator" with the REST URL,
        /// operation and authentication type. Like ExecuteRestConnector, it first removes the proxy
        /// from globals when the URL's domain is allowed.
        /// </summary>
        private ConnectorResponse ExecuteRestAuthenticationConnector(JObject globalsData, string restUrl, string authenticationType, string httpOperation)
        {
            var body = new Dictionary<string, string>();

            if (globalsData["proxy"] != null && globalsData["proxy"].ToString() != "")
            {
                ProxyObject proxy = JsonConvert.DeserializeObject<ProxyObject>(globalsData["proxy"].ToString());

                if (proxy.IsDomainAllowed(restUrl))
                {
                    globalsData["proxy"] = null;
                }
            }


            body.Add("globals", globalsData.ToString(Newtonsoft.Json.Formatting.None));
            body.Add("httpoperation", httpOperation);
            body.Add("resturl", restUrl);
            body.Add("authenticationtype", authenticationType);
            body.Add("controllerversion", CONTROLLERVERSION);

            string urlEncoded = BuildUrlEncode(body);

            JObject connectorResponse = ProcessRequestWebbAppConnector(urlEncoded, "authenticator");

            if (String.Equals(connectorResponse["success"].ToString(), "FALSE", StringComparison.OrdinalIgnoreCase))
            {
                throw new ApplicationException(connectorResponse["errormessage"].ToString());
            }
            var response = new ConnectorResponse
            {
                Response = JObject.Parse(connectorResponse["response"].ToString()),
                Success = Convert.ToBoolean(connectorResponse["success"]),
                HttpStatusCode = Convert.ToInt32(connectorResponse["connectorstatuscode"]),
                ErrorMessage = connectorResponse["errormessage"].ToString()
            };

            return response;
        }

        /// <summary>
        /// Asks "shouldReplaceConnector" whether the deployed package must be replaced, waiting
        /// while the service reports it is decompressing. Returns the output "shouldReplace" flag
        /// when success is true, and throws the service error message otherwise.
        /// </summary>
        private bool ExecuteShouldReplaceConnector(JObject globalsData)
        {

            var body = new Dictionary<string, string>();
            body.Add("globals", globalsData.ToString(Newtonsoft.Json.Formatting.None));
            body.Add("connectorpath", "1");
            body.Add("controllerversion", CONTROLLERVERSION);
            body.Add("enablelog", _connectorsUtils.ShouldTraceConnectors().ToString().ToLower());
            body.Add("authenticationtype", "custom");

            string urlEncoded = BuildUrlEncode(body);

            JObject connectorResponse = ProcessRequestWebbAppConnector(urlEncoded, "shouldReplaceConnector");
            // At most 12 further requests, 5000 ms apart, so about 60 seconds of waiting after the
            // first request.
            int attempts = 12;
            while (connectorResponse["response"]["outputs"]["output"]["decompressing"] != null && attempts > 0)
            {
                System.Threading.Thread.Sleep(5000);
                attempts--;
                connectorResponse = ProcessRequestWebbAppConnector(urlEncoded, "shouldReplaceConnector");
            }

            // A reply with no "success" field is treated as a connector still being created, and
            // the caller is told to retry.
            if (connectorResponse["success"] == null)
            {
                throw new ApplicationException("The connector was being created, please try again.");
            }

            if (String.Equals(connectorResponse["success"].ToString(), "TRUE", StringComparison.OrdinalIgnoreCase))
            {
                if (String.Equals(connectorResponse["response"]["outputs"]["output"]["shouldReplace"].ToString(), "TRUE", StringComparison.OrdinalIgnoreCase))
                {
                    return true;
                }
                return false;
            }
            else
            {
                throw new ApplicationException(connectorResponse["errormessage"].ToString());
            }

        }


        /// <summary>
        /// GET request to "tools/isServiceUp". Returns true only when both "success" and output
        /// "isServiceUp" read "true", ignoring case. Any failure, including an unreachable server
        /// or invalid JSON, is wrapped in an Exception instead of returning false.
        /// </summary>
        private bool IsServiceUp()
        {
            try
            {
                // Create the web request  
                HttpWebRequest request = WebRequest.Create(URLWEBAPPCONNECTOR + "tools/isServiceUp") as HttpWebRequest;
                request.Method = "GET";


                // Get response  
                string responseFromServer;
                using (var response = request.GetResponse())
                {
                    Stream dataStream = response.GetResponseStream();

                    using (StreamReader reader = new StreamReader(dataStream))
                    {
                        responseFromServer = reader.ReadToEnd();
                    }
                }

                JObject verifyIsServiceUp = JObject.Parse(responseFromServer);


                if (String.Equals(verifyIsServiceUp["success"].ToString(), "TRUE", StringComparison.OrdinalIgnoreCase))
                {
                        if (String.Equals(verifyIsServiceUp["response"]["outputs"]["output"]["isServiceUp"].ToString(), "TRUE", StringComparison.OrdinalIgnoreCase))
                        {
                            return true;
                        }    
                }

                return false;
            }
            catch (Exception e)
            {
                throw new Exception(string.Format("Request: isServiceUp  - Error. {0}", e));
            }
        }

        /// <summary>
        /// Posts a form-encoded body to the given endpoint and parses the JSON reply. Any failure
        /// is wrapped in a plain Exception naming the endpoint, including an error HTTP status,
        /// which makes GetResponse throw. A 401 from the action itself is detected only later, from
        /// "connectorstatuscode" in the body.
        /// </summary>
        private JObject ProcessRequestWebbAppConnector (string postData, string endPoint)
        {
            try
            {
                // Create the web request  
                HttpWebRequest request = WebRequest.Create(URLWEBAPPCONNECTOR + endPoint) as HttpWebRequest;

                request.Method = "POST";
                request.ContentType = "application/x-www-form-urlencoded";


                // The body must be written and the stream closed before GetResponse sends the
                // request.
                Stream postStream = request.GetRequestStream();

                // ASCII is enough here because BuildUrlEncode output contains only URL-encoded
                // characters.
                byte[] postBytes = Encoding.ASCII.GetBytes(postData);

                postStream.Write(postBytes, 0, postBytes.Length);
                postStream.Close();

                string responseFromServer;
                using (HttpWebResponse responseGood = (HttpWebResponse)request.GetResponse())
                {
                    Stream dataStream = responseGood.GetResponseStream();

                    using (StreamReader reader = new StreamReader(dataStream))
                    {
                        responseFromServer = reader.ReadToEnd();
                    }
                }

                JObject connectorResponse = JObject.Parse(responseFromServer);

                return connectorResponse;
            }
            catch (Exception e)
            {
                throw new Exception(string.Format("Request: {0}  - Error. {1}",endPoint, e));
            }
        }

        /// <summary>
        /// URL-encodes each key and value and joins them with "&amp;", leaving a trailing "&amp;".
        /// Example: {"a":"x y","b":"1"} gives "a=x+y&amp;b=1&amp;". A null value encodes as an
        /// empty value.
        /// </summary>
        private string BuildUrlEncode(Dictionary<string,string> jsonBody)
        {  
            string formData = "";
            foreach (var key in jsonBody.Keys)
            {
                formData = formData + WebUtility.UrlEncode(key) + "=" + WebUtility.UrlEncode(jsonBody[key]) + "&";
            }

            return formData;
        }


        #endregion

        /// <summary>
        /// Runs only when impersonation is enabled and HttpContext.Current has a user session. It
        /// looks up the OAuth2 server token by the session id and adds its original access token to
        /// authdata as "impersonationToken". authdata must exist and must not already hold that
        /// name, because Add throws on a duplicate.
        /// </summary>
        private void SetAccessTokenForImpersonation(JObject globalsData, ConnectorSystem system)
        {
            if (IsImpersonationEnabled(system))
            {
                var currentSession = _authenticationService.GetCurrentUserSession(HttpContext.Current);

                if (currentSession != null)
                {
                    var serverToken = _oauth2AuthorizationServer.GetOAuth2ServerTokenByAccessToken(currentSession.IdSession);

                    if (serverToken.Id.HasValue)
                    {
                        var authdata = globalsData["authdata"] as JObject;
                        authdata.Add(new JProperty("impersonationToken", serverToken.AccessTokenOriginal));
                    }
                }
            }
        }

        /// <summary>
        /// All three must hold: the "EnableOAuth2ADFS4" setting equals "true" ignoring case, the
        /// current authentication type is OAuth2, and the environment enables impersonation. It is
        /// evaluated both when the token is set and when the bearer header is built.
        /// </summary>
        private bool IsImpersonationEnabled(ConnectorSystem system)
        {
            return "true".Equals(_prirenorSettings.GetSetting("EnableOAuth2ADFS4"), StringComparison.InvariantCultureIgnoreCase)
                    && _authenticationService.GetCurrentAuthenticationType() == EAuthenticationType.OAuth2
                    && system.CurrentEnvironment.EnableImpersonation;
        }



        #endregion

        /// <summary>
        /// Static, so one lock is shared by every instance in the process. It serializes the
        /// connector package upload in LoadConnectorWebApp.
        /// </summary>
        private static readonly object _lock = new object();
    }
}
