/*
 * Serves as the abstract base for the web application's global event handler, passing each ASP.NET
 * lifecycle event to services fetched lazily from the shared service locator. At start-up it loads
 * libraries and builds the injection container through the subclass's BuildInjector. It then
 * copies remote settings into the settings factory, checks the database build version and pipeline
 * mode, and waits for licensing and catalog work to finish. Each request passes through header,
 * size, HSTS, federation, service-gate and maintenance checks, gets its user tagged on the
 * diagnostic event, and ends with cache clean-up and cookie fixes. Unhandled errors are logged,
 * cached under a random suffix and turned into an error page, a REST handler transfer or a JSON
 * body.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Reflection;
using System.IO;
using System.IdentityModel.Tokens;

using System.Web;
using System.Web.UI;
using System.Web.SessionState;
using PrireNor.Defs;
using PrireNor.Configuration.Web.Uri;
using System.Linq;
using Prirenor.Injection;
using ServiceLocator = Prirenor.Injection.ServiceLocator;
using System.Collections.Concurrent;
using PrireNor.Commons;
using PrireNor.Authentication.Service;
using PrireNor.Defs.Authentication;
using Prirenor.MD.Services.Forms;
using PrireNor.Defs.Validations.Host;
using PrireNor.Defs.Validations.Integrity;
using Prirenor.Diagnostics.Collector;
using Prirenor.Trace;
using System.Diagnostics.CodeAnalysis;
using PrireNor.Configuration.Web.Headers;
using System.Web.Security;
using Prirenor.Settings;
using PrireNor.Util;
using Prirenor.UtilCommon.Logger.EventLogCore;
using PrireNor.Configuration.Assembly;
using System.Threading.Tasks;
using PrireNor.Web.Interfaces.Operations;
using Prirenor.DependencyInjector;
using Prirenor.UtilCommon.Licenses;
using PrireNor.Defs.Validations.Url;
using PrireNor.Configuration.Web.Settings;
using PrireNor.Configuration.Web.Cookies;
using PrireNor.Util.Catalog;
using PrireNor.EntityManager.MaintenanceWindow;
using PrireNor.Cache;
using PrireNor.Util.MaintenanceWindow;
using PrireNor.UI.WFBase;

namespace PrireNor.UI.WFBiz
{
    /// <summary>
    /// Summary description for Global.
    /// </summary>
    public abstract class CGlobalAsax : System.Web.HttpApplication
    {
        // Dependency injector container for this application
        protected Web.Injection.IRestApplication _lorbeRiaApplication;

        /// <summary>
        /// Subclasses create the container here. ApplicationStartAsync stores the result in
        /// _lorbeRiaApplication, and Application_End logs and disposes it only when that field is
        /// not null, so a start-up that fails before this call leaves nothing to dispose.
        /// </summary>
        [SuppressMessage("Managed", "SUPRESS_Managed_Reliability_RA_DisposeAllProperties", Justification = "This property Sometimes isn't initialized",
            MessageId = "Managed_Reliability_RA_DisposeAllProperties-H:http://www.vendor.example")]
        protected abstract Web.Injection.IRestApplication BuildInjector();
        
        /// <summary>
        /// Every instance runs InitializeComponent, which does nothing in this class and may be
        /// overridden by subclasses.
        /// </summary>
        public CGlobalAsax()
        {
            //
            // Required for Designer support
            //
            InitializeComponent();
        }

        /// <summary>
        /// The checks run in a fixed order: path redirect, then request id and diagnostic event,
        /// then header, size, HSTS and federation checks, and last the gates that can end the
        /// response. The two service gates call Response.End on a 401, which stops ASP.NET request
        /// processing, so later checks never run for a blocked URL.
        /// </summary>
        protected virtual void Application_BeginRequest(Object sender, EventArgs e)
        {
            ServiceLocator.GlobalLazyComponentForLegacyCode<IUriService>.Service.RedirectIISApplicationPath(HttpContext.Current.Request, HttpContext.Current.Response);

            // A fresh Guid is stored in the request's Items under authRequestId, so code later in
            // the same request can read it. Items is dropped when the request ends.
            HttpContext.Current.Items["authRequestId"] = Guid.NewGuid();

            #region PRIRENOR 9.2 Collector

            // Opens this request's diagnostic event, tagged with the raw URL.
            // Application_EndRequest closes it with Finish, and the other handlers add fields
            // through DiagnosticEvent.Current after checking it for null.
            PrirenorDiagnostics.Start().Define("Url", Request.RawUrl);

            #endregion

            CheckHeaders();

            // The sender is cast to HttpApplication without a check, unlike IsWSRequest, which
            // tests the type first.
            CheckRequestSize(sender);

            CheckHSTS();

            CheckFederateRedirectRequest(HttpContext.Current);

            DisableLegacyServices();

            DisableSecureServices();

            // This runs last, so a maintenance-window response is only written for requests that
            // got past both 401 gates.
            CheckRequestAvailability();
        }

        protected virtual void Application_AcquireRequestState(Object sender, EventArgs e)
        {
            // The user name is looked up only when a non-empty identity name exists. The
            // domain-and-user string is recorded only if the service returns a non-empty value and
            // a diagnostic event is open.
            if (HttpContext.Current.User != null && HttpContext.Current.User.Identity != null && !String.IsNullOrEmpty(HttpContext.Current.User.Identity.Name))
            {
                string username = ServiceLocator.GlobalLazyComponentForLegacyCode<IAuthenticationService>.Service.GetCurrentDomainAndUsername(HttpContext.Current);
                var current = DiagnosticEvent.Current;
                if (!String.IsNullOrEmpty(username) && current != null)
                {
                    DiagnosticEvent.Current.Define("User", username);
                }
            }
        }

        protected virtual void Application_EndRequest(Object sender, EventArgs e)
        {
            // Per-operation cache data is dropped before cookies are fixed and the diagnostic
            // event is finished, so none of it outlives the request.
            CCacheManager.TerminateOperationCache();

            // Every response cookie passes through the cookie manager, which sets path and secure
            // flags from the current request. This happens at end of request, after page code has
            // added its cookies.
            ServiceLocator.GlobalLazyComponentForLegacyCode<ICookieManagerService>.Service.AssignPathAndSecureCookies(Response.Cookies, HttpContext.Current.Request);

            #region PRIRENOR 9.2 Collector

            // Closes the diagnostic event opened in Application_BeginRequest.
            PrirenorDiagnostics.Finish();

            #endregion
        }

        protected virtual void Session_Start(Object sender, EventArgs e)
        {

            Session.Timeout = ServiceLocator.GlobalLazyComponentForLegacyCode<IAuthenticationService>.Service.GetSessionTimeOut();
            // Session.Timeout is in minutes and is set one above the service's value. For a
            // returned 20, the session lasts 21 minutes.
            Session.Timeout++;
        }

        protected virtual void Application_AuthenticateRequest(Object sender, EventArgs e)
        {
            //Validate if exist an authentication session, excluding URL Referer
            //Validate for request forms authentication
            if (!IsWSRequest(sender))
            {
                // Web service security requests skip this check. For all others, a failed
                // ValidateSession hands the context Items, request, response and context to the
                // URI service, which handles the authentication error.
                if (!ServiceLocator.GlobalLazyComponentForLegacyCode<IAuthenticationService>.Service.ValidateSession(Context))
                {
                    ServiceLocator.GlobalLazyComponentForLegacyCode<IUriService>.Service.CheckRequestAuthenticationError(this.Context.Items, Request, Response, System.Web.HttpContext.Current);

                }
            }

        }

        //I add this because ASP.NET change the SessionStateBehavior, So we impose this option to be so
        protected void Application_PostAuthorizeRequest()
        {
            // Only requests whose path contains this fragment are forced to required session
            // state. All other requests keep the behaviour ASP.NET chose.
            if (HttpContext.Current.Request.Path.Contains("Api/Cases/GetOfflineTasks"))
            {
                HttpContext.Current.SetSessionStateBehavior(SessionStateBehavior.Required);
            }
        }

        protected virtual void Application_Start(Object sender, EventArgs e)
        {
            // Blocks the start event until every task from ApplicationStartAsync completes. A
            // failure in any of them surfaces here as an AggregateException from Wait.
            ApplicationStartAsync().Wait();
        }

        /// <summary>
        /// Application start setting and managment stuff
        /// </summary>
        /// <returns></returns>
        protected Task ApplicationStartAsync()
        {
            /* Enables resource monitoring for the application domain.
             * More Info https://msdn.microsoft.com/en-us/library/dd554635(v=vs.110).aspx
             * Mono does not implement it (NotImplementedException): there the start goes on without it. */
            try { AppDomain.MonitoringIsEnabled = true; } catch (NotImplementedException) { }

            #region Licensing library
            // Licensing starts first and runs alongside the rest of start-up. It is only awaited
            // through the WhenAll at the end.
            var licensingTask = LicenseManager.Instance.LicenseDocumentGeneratorComponentAsync();
            #endregion

            // Assemblies from the site's bin folder are loaded first, before the container is
            // built and before any service is resolved from the locator.
            LoadRequiredLibraries();

            _lorbeRiaApplication = BuildInjector();

            // Remote settings are copied in after the container is built. The integrity, host and
            // catalog steps that follow run once they are in place.
            LoadVirtualMachineSettings();



            // The database build-version check runs on a pool thread.
            Task checkIntegrityVesrionTask = Task.Factory.StartNew(() =>
            {
                ServiceLocator.GlobalLazyComponentForLegacyCode<IIntegrityServiceValidator>.Service.ValidateDBBuildVersion();
            });

            // The version check is awaited at once, so start-up does not go on until it succeeds.
            // GetResult rethrows its exception directly rather than wrapped in an
            // AggregateException.
            checkIntegrityVesrionTask.GetAwaiter().GetResult();

            // The pipeline-mode check runs only after the database version check has passed.
            ServiceLocator.GlobalLazyComponentForLegacyCode<IHostServiceValidator>.Service.ValidateIntegratedPipeline();


            // Catalog work, like licensing, continues in the background while the login flag below
            // is set.
            Task catalog3 = CatalogHelper.EnableCatalog3Async();

            // Sets the static flag read by the maintenance-window poll, from whether login must be
            // disabled when no package has been imported.
            DisableLoginWhenEmptyProject();

            // The returned task completes only when licensing, the already finished version check
            // and the catalog task are all done.
            return Task.WhenAll(licensingTask, checkIntegrityVesrionTask, catalog3);
        }


        /// <summary>
        /// Uses the authentication service  to check if session is still valid (based on its value into website).
        /// </summary>
        /// <param name="sender">Application object that launchs the authentication.</param>
        /// <param name="args">Authentication event arguments.</param>
        protected void FormsAuthentication_OnAuthenticate(object sender, FormsAuthenticationEventArgs args)
        {
            //Only set the authetication ticket if we validate by forms authentication
            if (ServiceLocator.GlobalLazyComponentForLegacyCode<IAuthenticationService>.Service.IsFormsAuthenticationEnabled())
            {
                //Validate if the user session is available 
                //(session based on PrirenorUserId value from the website) 
                if (ServiceLocator.GlobalLazyComponentForLegacyCode<IAuthenticationService>.Service.ValidateSession(HttpContext.Current))
                {
                    //Validate Authentication type
                    //If context is authenticated set the user as the httpcontext user
                    if (HttpContext.Current.Request.IsAuthenticated)
                    {
                        // When any of the three checks above fails, args.User stays unset and the
                        // forms module carries on with its own handling.
                        args.User = HttpContext.Current.User;
                    }
                }
            }
        }




        /// <summary>
        /// Handles an unhandled error in stages. It records the error on the diagnostic event, lets
        /// the host validator or the sign-in check react, classifies and logs it, then in finally
        /// caches it, clears it and picks the response. Early returns inside the try still pass
        /// through finally, so already-logged, user-not-found and REST handler errors are cached
        /// and answered but not logged again.
        /// </summary>
        protected virtual void Application_Error(Object sender, EventArgs e)
        {
            var ex = Server.GetLastError();
            // ExtractException also builds the event log text further down.
            if (DiagnosticEvent.Current != null)
                DiagnosticEvent.Current.Define("@Error", UtilServer.ExtractException(ex));

            //Workaround for WinXp + IIS: 
            //IIS is not handling page factory for .aspx request for multiple access using the same time.
            //Returning an empty answer will make WinXp's IIS to reload the page correctly.
            //More details: http://stackoverflow.com/questions/1894156/how-to-fix-error-409-in-windows-xp-iis
            if (ServiceLocator.GlobalLazyComponentForLegacyCode<IHostServiceValidator>.Service.ShouldHandleDefaultHome404ErrorForWinXpIIS(Request, Response, ex))
            {
                // When the host validator has handled the response, the method returns before the
                // try block. Nothing is then logged, cached or cleared.
                return;
            }

            // Matches the sign-in error by a substring of the exception message and transfers to
            // the site's index page.
            if (ex.Message.IndexOf("ID3206: A SignInResponse message may only redirect within the current web application") != -1)
            {
                Server.Transfer("~/index.html");
            }

            bool bIsFileNotFoundException = false;
            // Only an HttpException with this exact error code is flagged. For such errors,
            // finally writes a JSON body chosen by the response status instead of going to an
            // error page.
            if (ex as System.Web.HttpException is System.Web.HttpException && ((System.Web.HttpException)ex).ErrorCode == -2147467259)
            {
                bIsFileNotFoundException = true;
            }

            //If Exception is Already Handle 
            //Logged / UserNotFound(Is log by Authentication UserServices) 
            //we do call Rest handler Call for this error due to work whith the new
            //Application Exceptions developpment

            bool IsRest = false;

            try
            {
                if (ex != null)
                {
                    // An error that wraps a CLoggedException or UserNotFoundException counts as
                    // already logged, so logging is skipped here. The finally block still runs.
                    if (ex.InnerException != null && (ex.InnerException is CLoggedException || ex.InnerException is UserNotFoundException))
                    {
                        return;
                    }
                }

                // A BaseHandlerException sets IsRest, so finally transfers to the REST error
                // handler instead of the error page.
                if (ex != null && ex as BaseHandlerException != null)
                {
                    IsRest = true;
                    return;
                }

                // The log text starts with the REMOTE_USER server variable, then the extracted
                // exception. For a null error, a fixed note takes the exception's place.
                String sError = "User:\r\n" + Request.ServerVariables["REMOTE_USER"] + "\r\n";

                if (ex != null)
                    sError += UtilServer.ExtractException(ex);
                else
                    sError += "Exception was not specified";


                // Security token errors also go to the authentication trace, besides the event log
                // below.
                if (ex as SecurityTokenException != null)
                    TraceManager.GetTrace(PrireNorTraces.Authentication).TraceError(sError);


                // Passes the error to the diagnostic collector before it is written to the event
                // log.
                DiagnosticEvent.DiagnoseException(ex);

                ServiceLocator.GlobalLazyComponentForLegacyCode<IEventLogService>.Service.WriteErrorInEventLog(sError);
            }

            finally
            {
                // A random 64-bit value is taken from the first 8 of 32 cryptographically
                // generated bytes. It keys the cached entries and is passed on as the error page's
                // session number.
                ulong rnd = 0;
                byte[] data = new byte[32];

                System.Security.Cryptography.RandomNumberGenerator.Create().GetBytes(data);

                rnd = BitConverter.ToUInt64(data, 0);

                if (ex != null)
                {
                    // Both entries go to the WKPL region with the same suffix. For a value of 123,
                    // the keys are LastException123 and UrlError123.
                    CCacheManager.GlobalCache.Add("WKPL", "LastException" + rnd.ToString(), ex, CacheItemPriority.Normal);
                    CCacheManager.GlobalCache.Add("WKPL", "UrlError" + rnd.ToString(), Request.Url.ToString(), CacheItemPriority.Normal);
                }

                // Clearing the error stops ASP.NET from rendering its own error page, so the
                // response chosen below is the one sent.
                Server.ClearError();

                try
                {
                    // A redirect, transfer or rewrite needs the headers to be still unsent. If
                    // they are already written, the response is left as it is.
                    var canRedirectOrWrite = !ResponseHeadersWritten();
                    if (canRedirectOrWrite)
                    {
                        if (!bIsFileNotFoundException)
                        {
                            if (!IsRest)
                            {
                                // The page type defaults to sessionNumber- plus the random value.
                                // The user-not-enabled and user-not-found branches replace it with
                                // the matching enum name.
                                string sessionNumber = "sessionNumber-" + rnd;
                                string errorDescription = CResourceManager.RM.GetString("workportal-general-error-see-system-log");

                                // The token-specific message applies only in Mixed authentication
                                // mode. Its {0} is replaced with the current authentication type's
                                // name, and the see-system-log text is appended after a period.
                                if (ex as SecurityTokenException is SecurityTokenException && ServiceLocator.GlobalLazyComponentForLegacyCode<IAuthenticationService>.Service.GetCurrentAuthenticationType() == EAuthenticationType.Mixed)
                                {
                                    string otof = CResourceManager.RM.GetString("workportal-general-error-1151");
                                    if (!string.IsNullOrEmpty(otof))
                                    {
                                        otof = otof.Replace("{0}", EAuthenticationTypeParser.ToName(ServiceLocator.GlobalLazyComponentForLegacyCode<IAuthenticationService>.Service.GetCurrentAuthenticationType()));
                                    }
                                    errorDescription = otof + ". " + CResourceManager.RM.GetString("workportal-general-error-see-system-log");
                                }
                                else if (HttpContext.Current.Items[AuthenticationErrors.AuthenticationUserNotEnabledCode] != null)
                                {
                                    // The user name stored in Items under this code gives the
                                    // domain. The service decides per domain whether detailed
                                    // message 122 or generic 121 is shown, and {0} in either
                                    // becomes the stored user name.
                                    string domain = ServiceLocator.GlobalLazyComponentForLegacyCode<IAuthenticationService>.Service.ExtractDomain((string)HttpContext.Current.Items[AuthenticationErrors.AuthenticationUserNotEnabledCode]);
                                    sessionNumber = BaseApplicationException.ENumberError.userNotEnabled.ToString();
                                    if (!ServiceLocator.GlobalLazyComponentForLegacyCode<IAuthenticationService>.Service.HideDetailedAuthenticationMessage(domain))
                                    {
                                        errorDescription = CResourceManager.RM.GetString("workportal-general-error-122");
                                    }
                                    else
                                    {
                                        errorDescription = CResourceManager.RM.GetString("workportal-general-error-121");
                                    }
                                    if (!String.IsNullOrEmpty(errorDescription))
                                        errorDescription = errorDescription.Replace("{0}", (string)HttpContext.Current.Items[AuthenticationErrors.AuthenticationUserNotEnabledCode]);
                                }
                                else if (HttpContext.Current.Items[AuthenticationErrors.AuthenticationUserNotFoundCode] != null)
                                {
                                    // Same pattern as the branch above for a user that was not
                                    // found. Detailed message 1150 or generic 121 is shown, with
                                    // {0} replaced by the stored user name.
                                    string domain = ServiceLocator.GlobalLazyComponentForLegacyCode<IAuthenticationService>.Service.ExtractDomain((string)HttpContext.Current.Items[AuthenticationErrors.AuthenticationUserNotFoundCode]);
                                    sessionNumber = BaseApplicationException.ENumberError.userNotFoundException.ToString();
                                    if (!ServiceLocator.GlobalLazyComponentForLegacyCode<IAuthenticationService>.Service.HideDetailedAuthenticationMessage(domain))
                                    {
                                        errorDescription = CResourceManager.RM.GetString("workportal-general-error-1150");
                                    }
                                    else
                                    {
                                        errorDescription = CResourceManager.RM.GetString("workportal-general-error-121");
                                    }
                                    if (!String.IsNullOrEmpty(errorDescription))
                                        errorDescription = errorDescription.Replace("{0}", (string)HttpContext.Current.Items[AuthenticationErrors.AuthenticationUserNotFoundCode]);
                                }

                                // The error page URL depends on whether this is a web service
                                // security request. Those get a client redirect with a fixed
                                // invalid-security message and a contact-administrator note,
                                // replacing any message chosen above. Other requests are
                                // transferred on the server with type and message in the query
                                // string.
                                bool isWsRequest = IsWSRequest(sender);
                                string url = ServiceLocator.GlobalLazyComponentForLegacyCode<IUrlServiceValidatior>.Service.GetErrorPageUrl(isWsRequest);
                                if (isWsRequest)
                                {
                                    errorDescription = CResourceManager.RM.GetString("workportal-general-error-invalid-ws-security");
                                    string errorLogInfo = CResourceManager.RM.GetString("workportal-general-error-message-contact-administrator-ws-security");
                                    Response.Redirect(url + "?type=" + sessionNumber + "&message=" + errorDescription + "&message-info1= &message-info2=" + errorLogInfo);
                                }
                                else
                                {
                                    Server.Transfer(url + "?type=" + sessionNumber + "&message=" + errorDescription);
                                }

                                //Response is immediately closed.
                                Response.End();
                            }
                            else
                            {
                                // Display a proper error message to inform the cause of the error.
                                Server.Transfer("~/RestServices/ErrorHandler.ashx?sessionNumber=" + rnd);
                            }
                        }
                        else
                        {
                            // Writes the JSON body for the current status code, after clearing any
                            // content already buffered in the response.
                            string errorResponse = GetErrorBasedInHttpCode(Response.StatusCode);
                            Response.ClearContent();
                            Response.Write(errorResponse);
                        }
                    }
                }
                catch (Exception ex2)
                {
                    // An error while writing the response is rethrown with its own message and the
                    // original error as inner exception. When there is no original error, it is
                    // rethrown unchanged.
                    if (ex != null)
                        throw new Exception(ex2.Message, ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// Mono's System.Web has no HttpResponse.HeadersWritten (MissingMethodException when the call is compiled):
        /// there the headers count as not written, and a redirect after them fails as it would otherwise.
        /// </summary>
        private bool ResponseHeadersWritten()
        {
            // The property is read in a separate method, which is compiled only when first called.
            // The MissingMethodException then arises at that call and can be caught here.
            try { return HeadersWritten(); } catch (MissingMethodException) { return false; }
        }

        private bool HeadersWritten() => Response.HeadersWritten;

        /// <summary>
        /// Maps 401 and 403 to their own JSON error bodies. Any other status, for example 404 or
        /// 500, gets the generic unknown-error body.
        /// </summary>
        private string GetErrorBasedInHttpCode(int httpCode)
        {
            string errorContent;
            switch (httpCode)
            {
                case (int)System.Net.HttpStatusCode.Unauthorized:
                    errorContent = "{\"status\": \"error\",\"code\": \"UNAUTHORIZED\",\"type\": \"unauthorized\",\"message\": \"Invalid user. Please contact your application administrator\"}";
                    break;
                case (int)System.Net.HttpStatusCode.Forbidden:
                    errorContent = "{\"status\": \"error\",\"code\": \"FORBIDDEN\",\"type\": \"forbidden\",\"message\": \"Forbidden resource. Please contact your application administrator\"}";
                    break;
                default:
                    errorContent = "{\"status\": \"error\",\"code\": \"UNKNOWN_ERROR\",\"type\": \"UnknownException\",\"message\": \"Error in application. Please contact your application administrator\"}";
                    break;
            }

            return errorContent;
        }

        protected virtual void Session_End(Object sender, EventArgs e)
        {

        }

        protected virtual void Application_End(object sender, EventArgs e)
        {
            #region PRIRENOR 9.2 Collector
            // The diagnostic consumer is stopped first, before the shutdown details are gathered
            // and logged.
            PrirenorDiagnostics.StopConsumer();
            #endregion

            // Reads the runtime instance from HttpRuntime's private static _theRuntime field, then
            // its private _shutDownMessage and _shutDownStack fields. The log text therefore
            // depends on those internal field names.
            HttpRuntime runtime = (HttpRuntime)typeof(HttpRuntime).InvokeMember("_theRuntime", BindingFlags.NonPublic
                                                                    | BindingFlags.Static
                                                                    | BindingFlags.GetField, null, null, null);
            string shutDownMessage = (string)runtime.GetType().InvokeMember("_shutDownMessage", BindingFlags.NonPublic
                                                                            | BindingFlags.Instance
                                                                            | BindingFlags.GetField, null, runtime, null);
            string shutDownStack = (string)runtime.GetType().InvokeMember("_shutDownStack", BindingFlags.NonPublic
                                                                            | BindingFlags.Instance
                                                                            | BindingFlags.GetField, null, runtime, null);

            String message = "Date Time:\r\n" + System.DateTime.Now.ToString() + "\r\nMessage:\r\n" + "Prirenor Web Application has ended!\r\n-------------------------------------------------------\r\n" + shutDownMessage + "\r\n-------------------------------------------------------\r\n" + shutDownStack;

            // Logging and container disposal happen only when BuildInjector ran. The operation
            // facade below is asked to finish in-process operations either way.
            if (_lorbeRiaApplication != null)
            {
                ServiceLocator.GlobalLazyComponentForLegacyCode<IEventLogService>.Service.WriteInformationInEventLog("PrireNor", message);

                // Dispose dependecy injector container
                // We maintain only one instance of this object, for this class lives per AppDomain
                ApplicationFactory.Instance.DisposeApplication(_lorbeRiaApplication);
            }
            ServiceLocator.GlobalLazyComponentForLegacyCode<IOperationFacade>.Service.FinishAllOperationsInProcess();
        }

        protected virtual void InitializeComponent()
        {

        }

        private static void LoadVirtualMachineSettings()
        {
            // Each remote key overwrites any same-named entry in CSettingsFactory.Settings. With
            // no keys returned, the settings stay unchanged.
            Dictionary<string, string> loadRemoteSettings = ServiceLocator.GlobalLazyComponentForLegacyCode<ISettingLoadService>.Service.LoadRemoteSettings();

            //Lest inspect all remote settings found
            if (loadRemoteSettings.Keys.Any())
            {
                foreach (string setting in loadRemoteSettings.Keys)
                {
                    CSettingsFactory.Settings[setting] = loadRemoteSettings[setting];
                }
            }
        }

        private static void LoadRequiredLibraries()
        {
            // The application's virtual bin folder is mapped to a physical path through the
            // current context's Server, so this needs HttpContext.Current during start-up.
            string dependenciesPath = HttpContext.Current.Server.MapPath("~/bin");
            CAssemblyManagerService.Instance.LoadSapAssemblies(dependenciesPath);
            CAssemblyManagerService.Instance.LoadVjsNativComDll();
        }


        private bool IsWSRequest(object sender) 
        {
            // Any sender that is not an HttpApplication counts as not being a web service security
            // request.
            if (!(sender is HttpApplication))
            {
                return false;
            }
          
            // The app-relative path, in ~/ form, is what the URL validator checks, despite the
            // variable's name.
            string isAuthRequired = ((HttpApplication)sender).Request.AppRelativeCurrentExecutionFilePath;

            return ServiceLocator.GlobalLazyComponentForLegacyCode<IUrlServiceValidatior>.Service.IsRequestWSSecurityService(isAuthRequired);
        }

        private void CheckHeaders()
        {
            // Passes the current request and response to the header manager, which may add
            // response headers before the other checks run.
            ServiceLocator.GlobalLazyComponentForLegacyCode<IHeaderManagerService>.Service.AddHttpOptionsHeaders(HttpContext.Current.Request, HttpContext.Current.Response);
        }

        private void CheckHSTS()
        {
            ServiceLocator.GlobalLazyComponentForLegacyCode<IHeaderManagerService>.Service.AddHSTSHeader(Request, Response);
        }

        private void CheckRequestSize(object sender)
        {
            HttpContext currentContext = ((HttpApplication)sender).Context;

            // Size checking works on the sender's own context rather than HttpContext.Current.
            ServiceLocator.GlobalLazyComponentForLegacyCode<IUriService>.Service.CheckRequestSize(currentContext.Request, currentContext.Response);
        }


        private void CheckFederateRedirectRequest(HttpContext context)
        {
            // The URI service receives the whole context, so it can act on both the request and
            // the response.
            ServiceLocator.GlobalLazyComponentForLegacyCode<IUriService>.Service.CheckFederateRedirectRequest(context);
        }


        private void DisableSecureServices()
        {
            // A URL the validator rejects ends with a bare 401 status and no body written here.
            if (!ServiceLocator.GlobalLazyComponentForLegacyCode<IUrlServiceValidatior>.Service.IsAllowedWSSecurityService(Request.RawUrl))
            {
                Response.StatusCode = 401;
                Response.End();
            }
        }

        private void DisableLegacyServices()
        {
            // Runs before the secure-service gate, so a URL blocked here never reaches that check.
            if (!ServiceLocator.GlobalLazyComponentForLegacyCode<IUrlServiceValidatior>.Service.IsAllowedLegacyService(Request.RawUrl))
            {
                Response.StatusCode = 401;
                Response.End();
            }
        }

        private void CheckRequestAvailability()
        {
            // The maintenance manager may rewrite the response while a maintenance window applies.
            ServiceLocator.GlobalLazyComponentForLegacyCode<IMaintenanceWindowManager>.Service.RewriteMaintenanceWindowResponse(Request, Response);   
        }

        private void DisableLoginWhenEmptyProject()
        {
            // Evaluated once at start-up, so the flag keeps this value until the poll or other
            // code changes it.
            PollFunctionVerifyMaintenanceWindow.NeedForceMaintenanceWindow = ServiceLocator.GlobalLazyComponentForLegacyCode<IMaintenanceWindowManager>.Service.MustDisableLoginWithoutImportedPackage();   
        }
    }
}
