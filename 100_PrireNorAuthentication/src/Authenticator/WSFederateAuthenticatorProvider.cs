/*
 * Runs WS-Federation sign-in and sign-out for the authentication pipeline, using the WS-Fed
 * authenticator built from this provider's options. GetLogInUrl asks that authenticator for the
 * identity provider's sign-in URL. The provider's form post-back carrying wa and wresult reaches
 * authenticate, which validates it through GetDataFromCallback, maps the principal name to a local
 * user and hands the session to the session validation method, writing audit entries on the way.
 * ValidateRequest and CurrentDomainAndUsername go through the same session validation method.
 * logOff invalidates that session and expires the FedAuth cookies, while both GetLogOffURL
 * overloads build the sign-out URL from metadata. Password change is unsupported and MFA always
 * reports no authentication.
 */
using PrireNor.Authentication.Authenticator.Federate.WsFedExceptions;
using PrireNor.Authentication.Authenticator.Federate.Providers;
using PrireNor.Authentication.Extensions;
using PrireNor.Authentication.Options;
using PrireNor.Authentication.SessionValidationMethod;
using PrireNor.Authentication.Util;
using PrireNor.Defs;
using PrireNor.Defs.Authentication;
using PrireNor.Defs.Extensions;
using PrireNor.Log;
using PrireNor.Saml2.Configuration;
using Prirenor.DA.Exceptions;
using Prirenor.Injection.Attributes;
using Prirenor.Interfaces.AuthLog;
using Prirenor.MD.Services.Forms;
using Prirenor.Trace;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Web;
using Prirenor.Authentication.WsFed.Fw461;
using Prirenor.Authentication.WsFed.Fw461.Models;
using WSFederateOptions = PrireNor.Defs.Authentication.WSFederateOptions;

namespace PrireNor.Authentication.Authenticator
{
    /// <summary>
    /// Transient lifetime: each resolution gets a new provider instance.
    /// </summary>
    [DefaultLifetimeScope(Prirenor.Injection.Attributes.LifetimeScopeType.Transient)]
    public class WSFederateAuthenticatorProvider : BaseAuthenticator<WSFederateOptions>, IAuthenticator, IFederateProvider
    {
        #region Constants
        
        #region WsFed

        /// <summary>
        /// Cookie names that logOff expires along with the session; each is touched only if the
        /// request carries it.
        /// </summary>
        private readonly string FEDERATION_COOKIE = "FedAuth";
        private readonly string FEDERATION_COOKIE1 = "FedAuth1";
        /// <summary>
        /// Relative path appended to the realm to form the Wreply address, where the identity
        /// provider posts its response that authenticate consumes.
        /// </summary>
        private readonly string FEDERATION_CONSUMER = "api/wsfed/assertionConsumer";

        #endregion

        #endregion

        #region Properties

        public EAuthenticationType AuthenticationType => EAuthenticationType.FederateAuthentication;
        public EAuthenticationSubType AuthenticationSubType => EAuthenticationSubType.WSFederation;

        /// <summary>
        /// Resolved from the factory on every read, keyed by the WSFederation subtype, so sign-in,
        /// validation and log-off all reach the session validation method registered for that
        /// subtype.
        /// </summary>
        public ISessionValidationMethod SessionValidationMethod => _sessionValidationMethodFactory.GetInstance(AuthenticationSubType);

        #region WSFederate

        /// <summary>
        /// Virtual so a subclass can supply other options; by default these are the options the
        /// base class loads under the prefix given in the constructor.
        /// </summary>
        public virtual WSFederateOptions WSFederateSettings => BaseSettings;

        public bool ShowDetailedAuthenticationErrorMessages => WSFederateSettings.ShowDetailedAuthenticationErrorMessages;
        public int SessionTimeoutInMinutes => WSFederateSettings.SessionTimeoutInMinutes;

        public string ActiveDomain => _activeDomain;

        public CookieType CookieType => WSFederateSettings.CookieType;

        // Sign-in, log-off and request validation below pass these on: like the SAML2 provider,
        // no forms authentication and no cookie name of its own (the session cookie's default).
        public bool IsFormsAuthenticationEnabled
        {
            get { return false; }
        }

        public string FormsAuthenticationCookieName
        {
            get { return null; }
        }

        /// <summary>
        /// Throws on read, as does the redirect login page below; with forms authentication off,
        /// callers must not ask for either.
        /// </summary>
        public string FormsAuthenticationCookieDomain
        {
            get { throw new NotSupportedException(); }
        }

        public string FormsAuthenticationRedirectLoginPage
        {
            get { throw new NotSupportedException(); }
        }

        #endregion

        #region WsFed

        /// <summary>
        /// Builds the WS-Fed authenticator from the current settings; Realm must be non-null
        /// because EndsWith is called on it. Wreply always has exactly one slash between realm and
        /// consumer path: Realm "R" and Realm "R/" both give "R/api/wsfed/assertionConsumer".
        /// </summary>
        private Lazy<BzWsFederationAuthenticator> _authenticatorLazyLoader =>
            new Lazy<BzWsFederationAuthenticator>(() => 
                new BzWsFederationAuthenticator(new Prirenor.Authentication.WsFed.Fw461.Models.WSFederateOptions
                {
                    Realm = WSFederateSettings.Realm,
                    FederationMetadataLocation = WSFederateSettings.FederationMetadataLocation,
                    Wreply = WSFederateSettings.Realm.EndsWith("/") ? WSFederateSettings.Realm + FEDERATION_CONSUMER : WSFederateSettings.Realm + "/" + FEDERATION_CONSUMER
                })
            );
        /// <summary>
        /// Every WS-Fed call below goes through this: callback validation, the sign-in URL and the
        /// sign-out URL.
        /// </summary>
        private BzWsFederationAuthenticator Authenticator => _authenticatorLazyLoader.Value;

        #endregion

        #endregion

        #region Private members

        private readonly IOptionsManager _optionsManager;
        private readonly ISubTypeAuthenticatorSessionValidationMethodResolver _sessionValidationMethodFactory;

        private readonly IAuthenticationUtilities _util;
        private readonly IAuthenticationLogger _authenticationLogger;

        protected string _activeDomain;

        #endregion

        #region Constructors

        /// <summary>
        /// The options cache prefix keeps these options apart in the base class cache. The audit
        /// logger is built here from the same options manager instead of being injected.
        /// </summary>
        public WSFederateAuthenticatorProvider(IOptionsManager optionsManager, ISubTypeAuthenticatorSessionValidationMethodResolver sessionValidationMethodFactory, IAuthenticationUtilities util) : base(optionsManager, new BaseAuthenticatorMetadata { OptionsCachePrefix = "WSFEDAUTHOPT" })
        {
            _optionsManager = optionsManager;
            _sessionValidationMethodFactory = sessionValidationMethodFactory;
            _util = util;
            this._authenticationLogger = new AuthenticationLogger(optionsManager, PrireNorTraces.Authentication);
        }

        #endregion

        #region Authenticator implementation
        /// <summary>
        /// Acts only on a WS-Fed post-back; any other request gets the new response back untouched,
        /// with no audit entry and no session. Success fills Domain, UserName and Authenticate and
        /// creates the session. Every failure throws a WsFed exception, and errorMessage is never
        /// written.
        /// </summary>
        public AuthenticatorResponse authenticate(CredentialsFromUser parameters, HttpContext httpContext, ref string errorMessage)
        {
			this._authenticationLogger.TraceInfo($"BEGIN: WSFederateAuthenticatorProvider->authenticate: {parameters.Domain}\\{parameters.UserName}, IP: {parameters.HostIp}");

            AuthenticatorResponse userAuthenticated = new AuthenticatorResponse();

            // The form comes from HttpContext.Current rather than the httpContext argument; a null
            // form throws before any other check.
            var form = HttpContext.Current.Request.Form;
            if (form == null)
            {
                this._authenticationLogger.TraceError("WSFederateAuthenticatorProvider->Parameter Request.Form is null. " +
                                                     parameters.Domain + "\\" + parameters.UserName + ", IP:" +
                                                     parameters.HostIp);
                throw new WsFedRequiredParametersMissingException("Request.Form");
            }

            // Treated as a post-back only for a POST that has both wa and wresult fields (key case
            // ignored) and a url-encoded content type. Emptiness is checked before StartsWith is
            // called.
            if (httpContext.Request.HttpMethod == "POST" && form.AllKeys.Contains("wa", StringComparison.OrdinalIgnoreCase) && form.AllKeys.Contains("wresult", StringComparison.OrdinalIgnoreCase) && !string.IsNullOrEmpty(HttpContext.Current.Request.ContentType) &&
                httpContext.Request.ContentType.StartsWith("application/x-www-form-urlencoded", StringComparison.OrdinalIgnoreCase))
            {
               
                // The message is parsed from the raw request body, read again as a query string,
                // not from the already parsed Form collection.
                var authenticationMessage = new BzWsFederationMessage(BzWsFederationMessage.FromQueryString(RequestBody(httpContext)));
                // Waits synchronously for callback validation; the outcome is carried in
                // Succeeded, Result, Message and Failure.
                var results = Authenticator.GetDataFromCallback(authenticationMessage).Result;

                if (results.Succeeded)
                {
                    var TraceName = results.Result.Principal.Identity.Name;
                    // With an empty name no domain or user can be derived, so the post-back is
                    // rejected before extraction.
                    if (string.IsNullOrEmpty(TraceName))
                    {
                        this._authenticationLogger.TraceError($"WSFederateAuthenticatorProvider->WsFedAssertionNameIDNotFoundException: The Subject element of the Assertion does not contain a NameID element.");
                        throw new WsFedAssertionNameIDNotFoundException();
                    }

                    // The extracted values overwrite whatever the caller put in parameters; both
                    // must be non-empty for the user lookup to run.
                    parameters.Domain = _util.ExtractDomain(TraceName);
                    parameters.UserName = _util.ExtractUsername(TraceName);

                    if (!string.IsNullOrEmpty(parameters.Domain) && !string.IsNullOrEmpty(parameters.UserName))
                    {
                        string domainName = parameters.Domain;
                        string username = parameters.UserName;

                        PrireNor.Organization.CUser user;
                        // The lookup's return value is ignored; only a null user decides the
                        // not-found branch.
                        _util.TryGetUserForAuthentication(domainName, username, out user);

                        if (user != null)
                        {
                            // A disabled user gets a failed-login audit entry with UserNotEnabled,
                            // then the throw, so no session is created.
                            if (!user.Enabled)
                            {
                                this.AddToAuthenticationLog(new AuditLogInfo(user.Id, user.Domain, user.UserName, parameters.HostIp, Prirenor.Trace.Audit.Logs.Model.Enums.EventSubType.Authentication.OnFailedLoginUserNotEnabled), AuthenticationLogEventType.OnFailedLogin, AuthenticationLogEventSubType.UserNotEnabled);
                                throw new WsFedUserNotEnabledException(domainName, username);
                            }

                            parameters.Domain = domainName;
                            parameters.UserName = username;
                            // Creamos el objeto de resultados del authenticador
                            userAuthenticated.Domain = domainName;
                            userAuthenticated.UserName = username;
                            userAuthenticated.Authenticate = true;
                            // Llamamos al SessionValidationMethod operation
                            this.SessionValidationMethod.AuthenticateRequest(parameters, this.WSFederateSettings.SessionTimeoutInMinutes, WSFederateSettings.CookieType, httpContext, FormsAuthenticationCookieName);
                            this.AddToAuthenticationLog(new AuditLogInfo(user.Id, user.Domain, user.UserName, parameters.HostIp, Prirenor.Trace.Audit.Logs.Model.Enums.EventSubType.Authentication.Login), AuthenticationLogEventType.OnLogin, AuthenticationLogEventSubType.None);
                        }
                        else
                        {
                            // The not-found entry uses the overload without a user id because
                            // there is no user record.
                            this.AddToAuthenticationLog(new AuditLogInfo(parameters.Domain, parameters.UserName, parameters.HostIp, Prirenor.Trace.Audit.Logs.Model.Enums.EventSubType.Authentication.OnFailedLoginUserNotFound), AuthenticationLogEventType.OnFailedLogin, AuthenticationLogEventSubType.UserNotFound);
                            this._authenticationLogger.TraceError($"WSFederateAuthenticatorProvider->UserNotFoundException: The user {parameters.Domain}\\{parameters.UserName} does not exists in Prirenor,, IP: {parameters.HostIp}");
                            throw new WsFedUserNotFoundException(domainName, username);
                        }
                    }
                    else
                    {
                        this._authenticationLogger.TraceError("WSFederateAuthenticatorProvider->Domain or user cannot' extract from principal NameID.");
                        throw new WsFedGenericException("Domain or user cannot' extract from principal NameID.");
                    }
                    this._authenticationLogger.TraceInfo($"END: WSFederateAuthenticatorProvider->authenticate: {parameters.Domain}\\{parameters.UserName}, IP:{parameters.HostIp}");
                }
                else
                {
                    Message messageResult = results.Message;

                    this._authenticationLogger.TraceInfo($"WSFederateAuthenticatorProvider->WsFed Exception:{messageResult.Faultcode}, {messageResult.Faultstring}, Trace:{results.Failure} ");

                    // Each fault code is compared, ignoring case, with
                    // "WSFederateAuthenticatorProvider->WsFed:" followed by an error name and
                    // mapped to its own exception carrying the failure. The metadata case also
                    // carries the metadata location. A code that matches none falls through to a
                    // generic exception with the fault string.
                    if (messageResult.Faultcode.Equals($"WSFederateAuthenticatorProvider->WsFed:{WsFedCodeErrors.MetadataLocationNotFoundError}", StringComparison.OrdinalIgnoreCase))
                    {
                        throw new WsFedErrorObtainMetadataConfigurationException(WSFederateSettings.FederationMetadataLocation, results.Failure);
                    }
                    if (messageResult.Faultcode.Equals($"WSFederateAuthenticatorProvider->WsFed:{WsFedCodeErrors.MessageNotFound}", StringComparison.OrdinalIgnoreCase))
                    {
                        throw new WsFedMessageNotFoundException(results.Failure);
                    }
                    if (messageResult.Faultcode.Equals($"WSFederateAuthenticatorProvider->WsFed:{WsFedCodeErrors.WResultNull}", StringComparison.OrdinalIgnoreCase))
                    {
                        throw new WsFedWResultNullException(results.Failure);
                    }
                    if (messageResult.Faultcode.Equals($"WSFederateAuthenticatorProvider->WsFed:{WsFedCodeErrors.TokenNull}", StringComparison.OrdinalIgnoreCase))
                    {
                        throw new WsFedTokenNullException(results.Failure);
                    }
                    if (messageResult.Faultcode.Equals($"WSFederateAuthenticatorProvider->WsFed:{WsFedCodeErrors.PrincipalNull}", StringComparison.OrdinalIgnoreCase))
                    {
                        throw new WsFedPrincipalNullException(results.Failure);
                    }
                    throw new WsFedGenericException(messageResult.Faultstring);
                }
            }

            this._authenticationLogger.TraceInfo($"END: WSFederateAuthenticatorProvider->authenticate: {parameters.Domain}\\{parameters.UserName}, IP:{parameters.HostIp}");
            return userAuthenticated;
        }

        /// <summary>
        /// Order: invalidate the session, expire both federation cookies, then write the log-off
        /// audit entry. Logout is true whenever no exception occurs. The identity provider is not
        /// contacted here; its sign-out URL comes from GetLogOffURL.
        /// </summary>
        public LogOutResponse logOff(CredentialsFromUser parameters, string sourceLogout, HttpContext httpContext)
        {
            this._authenticationLogger.TraceInfo($"BEGIN: WSFederateAuthenticatorProvider->authenticate: {parameters.Domain}\\{parameters.UserName}, IP:{parameters.HostIp}");

            this.SessionValidationMethod.InvalidateSession(sourceLogout, httpContext, FormsAuthenticationCookieName);
            RemoveCookie(FEDERATION_COOKIE, httpContext);
            RemoveCookie(FEDERATION_COOKIE1, httpContext);
            this.AddToAuthenticationLog(new AuditLogInfo(parameters.Domain, parameters.UserName, parameters.HostIp, Prirenor.Trace.Audit.Logs.Model.Enums.EventSubType.Authentication.Logoff), AuthenticationLogEventType.OnLogOff, AuthenticationLogEventSubType.None);
            LogOutResponse userLogoutResponse = new LogOutResponse();
            userLogoutResponse.Logout = true;

            this._authenticationLogger.TraceInfo($"END: WSFederateAuthenticatorProvider->authenticate: {parameters.Domain}\\{parameters.UserName}, IP:{parameters.HostIp}");
            return userLogoutResponse;
        }

        /// <summary>
        /// Both log-off URL methods ignore every argument and return the same metadata-derived URL.
        /// </summary>
        public string GetLogOffURL(string domain, string wctx, string assertionId, string invalidateAccessToken, HttpContext context)
        {
            return GetLogOffUrlFromMetadata();
        }

        public string GetLogOffURLByUsername(string wctx, string domainAndUsername, HttpContext httpContext)
        {
            return GetLogOffUrlFromMetadata();
        }

        /// <summary>
        ///     Gets the sign-in URL.
        /// </summary>
        public string GetLogInUrl(string domain, string wctx, HttpContext context)
        {
            this._authenticationLogger.TraceInfo($"BEGIN: WSFederateAuthenticatorProvider->GetLogInUrl, {context.CurrentDomainAndUsername()}, IP:{context.HostIp()}");

            var properties = new AuthenticationProperties();
            properties.Items.Add(new KeyValuePair<string, string>("param1", "value1"));
            // Call the Authenticator operation to get URL
            var signinDataResults = Authenticator.GetSignInUrl(properties).Result;

            // Whatever the cause, a failed sign-in URL request is thrown as a metadata
            // configuration exception carrying the metadata location.
            if (signinDataResults.Succeeded)
            {
                string urlToAuthenticate = signinDataResults.Result;
                this._authenticationLogger.TraceInfo($"END: WSFederateAuthenticatorProvider->GetLogInUrl, {context.CurrentDomainAndUsername()}, IP:{context.HostIp()}, SignIn Url: {urlToAuthenticate}. ");
                return urlToAuthenticate;
            }
            else
            {
                this._authenticationLogger.TraceInfo($"WSFederateAuthenticatorProvider->ErrorObtainMetadataConfiguration: {signinDataResults.Failure.Message}");
                throw new WsFedErrorObtainMetadataConfigurationException(WSFederateSettings.FederationMetadataLocation, signinDataResults.Failure);
            }

        }


        /// <summary>
        /// Both sign-in and sign-out use the redirect binding; the value returned is the enum name,
        /// "Redirect".
        /// </summary>
        public string GetFederationLoginBindingProtocol(string domain, HttpContext httpContext)
        {
            string redirect = Enum.GetName(typeof(FederationBindingProtocol), FederationBindingProtocol.Redirect);
            return redirect;
        }

        /// <summary>
        /// Same value as the login binding: the Redirect enum name.
        /// </summary>
        public string GetFederationLogoutBindingProtocol(string domain, HttpContext httpContext)
        {
            return Enum.GetName(typeof(FederationBindingProtocol), FederationBindingProtocol.Redirect);
        }

        /// <summary>
        /// Both overloads throw, so passwords cannot be changed through this provider.
        /// </summary>
        public bool changePassword(string domain, string username, string hostIp, string sOldPassword, string sNewPassword, ref string errorMessage)
        {
            throw new NotSupportedException();
        }

        public bool changePassword(string domain, string username, string hostIp, string sOldPassword, string sNewPassword, string sSecretQuestion, string sSecretAnswer, ref string errorMessage)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Writes only when LogAuthenticationEvents is on. Otherwise the call does nothing.
        /// </summary>
        public void AddToAuthenticationLog(int idUser, string domain, string username, string sIpAddress, AuthenticationLogEventType authEventLogtype, AuthenticationLogEventSubType authEventLogSubtype, bool forceLog = false)
        {
            // Check if we need to register the ethereal event
            if (WSFederateSettings.LogAuthenticationEvents)
            {
                try
                {
                    // Load logger
                    CAuthenticationLog logger = (CAuthenticationLog)CLogManager.getInstance().getLogger(LogType.AUTHENTICATION_LOG);
                    // Configure parameters
                    logger.IdUser = idUser;
                    logger.Domain = domain;
                    logger.UserName = username;
                    logger.IpAddress = sIpAddress;
                    logger.IdAuthEventType = authEventLogtype;
                    logger.IdAuthEventSubType = authEventLogSubtype;
                    // Commit log
                    logger.commit();
                }
                catch (ProviderException)
                {
                    throw;
                }
            }
        }

        public SessionValidationMethodResponse ValidateRequest(HttpContext httpContext)
        {
            // Passes the configured timeout and cookie type, the null cookie name and false for
            // forms authentication, so validation uses the session method's defaults.
            return this.SessionValidationMethod.ValidateRequest(this.WSFederateSettings.SessionTimeoutInMinutes, WSFederateSettings.CookieType, httpContext, FormsAuthenticationCookieName, this.IsFormsAuthenticationEnabled);
        }

        public string CurrentDomainAndUsername(HttpContext httpContext)
        {
            return this.SessionValidationMethod.CurrentDomainAndUsername(httpContext, FormsAuthenticationCookieName);
        }

        /// <summary>
        /// MFA is not offered: the response always has all three flags false and errorMessage is
        /// left unchanged.
        /// </summary>
        public AuthenticatorResponse AuthenticateWithMFA(string code, string hostIp, HttpContext httpContext, ref string errorMessage)
        {
            var userAuthenticated = new AuthenticatorResponse
            {
                Authenticate = false,
                CredentialsSuccess = false,
                IsMultiFactorAuthenticationEnabled = false
            };

            return userAuthenticated;
        }
        public string GetNameIDFromSamlAssertionRequest(HttpContext httpContext)
        {
            return "";
        }

        /// <summary>
        /// Expires the named cookie by re-sending it dated two days in the past (UTC), with
        /// security settings and the application path applied by the utilities, so the browser
        /// drops it.
        /// </summary>
        private void RemoveCookie(string cookieName, HttpContext httpContext)
        {
            HttpCookie cookie = httpContext.Request.Cookies[cookieName];
            if (cookie != null)
            {
                _util.SetCookieExpiresValue(cookie, DateTime.UtcNow.AddDays(-2),
                    httpContext.Request);
                _util.SetSecurityToCookie(cookie, httpContext.Request,
                    httpContext.Request.ApplicationPath);
                httpContext.Response.Cookies.Set(cookie);
            }
        }

        /// <summary>
        /// Gets the sign-out URL from metadata and throws the metadata exception on failure. When
        /// RedirectToLogoffPageAfterLogoffProcess is set, it appends a wreply to the realm's
        /// post-logout page with h set to the realm: Realm "R" gives
        /// "&amp;wreply=R/post-logout.html?h=R" and "R/" gives
        /// "&amp;wreply=R/post-logout.html?h=R/". The "&amp;" joins it to the sign-out URL's
        /// existing query string.
        /// </summary>
        private string GetLogOffUrlFromMetadata()
        {
            this._authenticationLogger.TraceInfo("BEGIN: WSFederateAuthenticatorProvider->GetLogOffUrlFromMetadata.");
            // Call the Authenticator operation to get URL
            var signoutDataResults = Authenticator.GetSignOutUrl().Result;
            if (signoutDataResults.Succeeded)
            {
                string urlToSignOut = signoutDataResults.Result;
                var redirectLogoffGuid = "post-logout.html?h=" + this.WSFederateSettings.Realm;

                if (this.WSFederateSettings.RedirectToLogoffPageAfterLogoffProcess){
                    var logoffGuidURL = this.WSFederateSettings.Realm.EndsWith("/")
                            ? this.WSFederateSettings.Realm + redirectLogoffGuid
                            : this.WSFederateSettings.Realm + "/" + redirectLogoffGuid;
                    urlToSignOut += "&wreply=" + logoffGuidURL;
                }

                this._authenticationLogger.TraceInfo($"END: WSFederateAuthenticatorProvider->GetLogOffUrlFromMetadata, SignIn Url: {urlToSignOut}.");
                return urlToSignOut;
            }
            else
            {
                this._authenticationLogger.TraceInfo($"WSFederateAuthenticatorProvider->ErrorObtainMetadataConfiguration: {signoutDataResults.Failure.Message}");
                throw new WsFedErrorObtainMetadataConfigurationException(WSFederateSettings.FederationMetadataLocation, signoutDataResults.Failure);
            }
        }


        /// <summary>
        /// Rewinds the input stream to its start before reading, so the whole body is returned even
        /// if it was read before; the stream is left at its end.
        /// </summary>
        private string RequestBody(HttpContext context)
        {
            var bodyStream = new StreamReader(context.Request.InputStream);
            bodyStream.BaseStream.Seek(0, SeekOrigin.Begin);
            return bodyStream.ReadToEnd();
        }
        #endregion
    }
}
