using System;
using System.Collections;
using System.Collections.Generic;
using System.Resources;
using System.Web;
using System.Web.Configuration;

using Prirenor.Injection.Attributes;
using Prirenor.Injection.ServiceLocator;
using Prirenor.Interfaces.Settings;
using Prirenor.Settings;
using Prirenor.UtilCommon;
using Prirenor.UtilCommon.Security;
using Prirenor.UtilCommon.Logger.EventLogCore;

using PrireNor.Authentication.Service;
using PrireNor.Defs;
using PrireNor.Defs.Authentication;
using PrireNor.Defs.AppDomains.Interfaces;
using System.Text.RegularExpressions;

namespace PrireNor.Configuration.Web.Uri
{
    /// <summary>
    /// Uri Service, expose the operations defined by IUriService
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Transient)]
    public class CUriService : IUriService
    {
        /// <summary>
        /// JSON content type.
        /// </summary>
        public const string JSON_CONTENT_TYPE = "application/json";

        /// <summary>
        /// The invalid authentication method error.
        /// </summary>
        public const string INVALID_AUTHENTICATION_METHOD_ERROR = "{\"title\":\"INVALID AUTHENTICATION METHOD\",\"description\":\"Authentication method is invalid to the environment\"}";

        /// <summary>
        /// Web config http runtime tag
        /// </summary>
        private const string WEB_CONFIG_HTTP_RUNTIME_TAG = "system.web/httpRuntime";

        /// <summary>
        /// Resource key pattern; "{0}" takes the numeric error code, giving keys such as
        /// "workportal-general-error-5".
        /// </summary>
        private const string FORMAT_WORKPORTAL_GENERAL_ERROR = "workportal-general-error-{0}";
        private const string HttpsProtocol = "https";

        /// <summary>
        /// Literal backslash sequences and percent-encoded CR/LF are removed from redirect
        /// locations; these are joined into a regex pattern, so each entry is a pattern, not plain
        /// text.
        /// </summary>
        private static readonly List<string> CARRIAGE_RETURN_CHARACTERS = new List<string>()
        {
            @"\r",  //Carriage return (CR)
            @"\n" , // New line (NL)
            "%0d",
            "%0D",
            "%0a",
            "%0A",
            "%82"
        };

        private readonly ISettingsValueService _settingValue;
        private readonly IAuthenticationService _authenticationService;
        private readonly IResourceCatalog _resourceCatalog;

        public CUriService(ISettingsValueService settingValue,
            IAuthenticationService authenticationService,
            IResourceCatalog resourceCatalog)
        {
            _settingValue = settingValue;
            _authenticationService = authenticationService;
            _resourceCatalog = resourceCatalog;
        }

        /// <summary>
        /// Gets the current protocol of the request Http|Https
        /// </summary>
        /// <returns>Return the protocol to use on the request  </returns>
        public string GetProtocol()
        {
            string protocol = CSettingsFactory.Settings["PROTOCOL"];
            if (string.IsNullOrEmpty(protocol))
            {
                // Without the PROTOCOL setting the scheme of the current request is used, or https
                // when there is no HTTP context.
                protocol = HttpContext.Current != null ? HttpContext.Current.Request.Url.Scheme : HttpsProtocol;
            }
            return protocol;
        }

        /// <summary>
        /// Redirects a to IISApplication Path, 
        /// because in some cases the user can reach the web app by a url that not contain the application path.
        /// </summary>
        /// <param name="request">Current Http Request</param>
        /// <param name="response">Current Http Response</param>
        /// <returns>New Uri that contain the IISApplication Path.</returns>
        public string RedirectIISApplicationPath(HttpRequest request, HttpResponse response)
        {
            /** If request is to ws , there is not need to redirect */
            if (IsWsRequest(request))
            {
                return null;
            }

            string isApplicationPath = GetApplicationPathRequest(request);
            // The check is case-sensitive, so a URL differing from the application path only by
            // letter case is also redirected.
            if (!request.RawUrl.StartsWith(isApplicationPath))
            {
                // The first path segment of the raw URL is replaced with the application path;
                // "/Foo/page.aspx?x=1" under "/App" becomes "/App/page.aspx?x=1".
                string uriRedirect = ReplaceIISAplicationPathInUrlRequest(request);
                // Validated before redirecting; an untrusted target is logged and throws, so no
                // redirect is sent.
                ValidateUrl(request, uriRedirect);
                // A permanent (301) redirect, so browsers may cache it.
                SetRedirectResponse(response, uriRedirect);
                return uriRedirect;
            }
            return null;
        }

        /// <summary>
        /// Checks the request size and if request so large, do the redirect to previous page .
        /// </summary>
        /// <param name="request">Current Http Request</param>
        /// <param name="response">Current Http Response</param>
        /// <returns>Returns previous url if the request is so large else return null.</returns>
        public string CheckRequestSize(HttpRequest request, HttpResponse response)
        {
            int requestContextLenght = GetRequestContextLength(request);
            int maxRequestContext = GetMaxRequestLength();
            // ContentLength is -1 or 0 when there is no body, so such requests are never
            // redirected.
            if (requestContextLenght > maxRequestContext)
            {
                // Query string is dropped and replaced by the error marker, so the page can show
                // the request-too-large message.
                string uriRedirect = request.Url.LocalPath + "?error=maxrequest";
                ValidateUrl(request, uriRedirect);
                SetRedirectResponse(response, uriRedirect);
                // Flushing sends the redirect right away, before the oversized body is processed
                // further.
                FlushResponse(response);
                return uriRedirect;
            }

            return null;
        }

        /// <summary>
        /// Checks the federate redirect request.
        /// Popup for login does not support federation.
        /// </summary>
        /// <param name='context'>
        /// Http context.
        /// </param>
        public void CheckFederateRedirectRequest(HttpContext context)
        {
            // Off by default; only enabled sites send federated redirect requests back to the
            // portal entry page.
            if (_settingValue.GetValidValue("CheckFederateRedirectRequest", false))
            {
                if (_authenticationService.IsFederateRedirectRequest(context))
                {
                    var response = context.Response;
                    var httpAppUrl = GetFullApplicationUrl(context);

                    response.StatusCode = 302;
                    response.RedirectLocation =
                        httpAppUrl + "/index.html";
                    // CR/LF sequences are stripped after the location is built, so header values
                    // from the request URL cannot split the response.
                    response.RedirectLocation = HTTPResponseSplitting(response.RedirectLocation);
                }
            }
        }

        /// <summary>
        /// Checks the request authentication error and return a PrireNor AuthenticationErrorModel
        /// </summary>
        /// <returns>
        /// PrireNor AuthenticationErrorModel that contains the details about the exception/error
        /// </returns>
        /// <param name="contextItems">
        /// Current http context items.
        /// </param>
        /// <param name="request">
        /// Http request.
        /// </param>
        /// <param name="response">
        /// Http response.
        /// </param>
        /// <param name='currentContext'>Current http context</param>
        public AuthenticationError CheckRequestAuthenticationError(IDictionary contextItems, HttpRequest request, HttpResponse response, HttpContext currentContext)
        {
            AuthenticationError authEx = null;
            var urlAbsolutePath = request.Url.AbsolutePath;
           
            // Error, translation and jQuery requests are excluded so the error page itself can
            // load without being redirected again.
            if (_authenticationService.IsFederateAuthentication()
                && !urlAbsolutePath.Contains("/error.html")
                && !urlAbsolutePath.Contains("/Rest/Multilanguage/Client")
                && !urlAbsolutePath.Contains("/jquery"))
            {
                authEx = GetAuthenticationErrorBaseInContext(contextItems);
                if (authEx != null)
                {
                    // Some domains hide the detailed message and show the generic hidden-error
                    // text instead.
                    if (_authenticationService.HideDetailedAuthenticationMessage(authEx.Domain))
                        authEx.Message = _resourceCatalog.GetResource(string.Format(FORMAT_WORKPORTAL_GENERAL_ERROR, Convert.ToInt32(BaseApplicationException.ENumberError.e121).ToString()));

                    response.StatusCode = 302;
                    response.RedirectLocation = AuthenticationTools.GenerateAuthenticationUriError(
                        authEx.ErrorCode.ToString(),
                        authEx.Domain,
                        authEx.Username,
                        authEx.ErrorCode.ToString(),
                        401,
                        authEx.Message,
                        currentContext,
                        string.Empty,
                        string.Empty);
                }
            }

            return authEx;
        }

        /// <summary>
        /// Gets length of the request context.
        /// </summary>
        /// <returns>
        /// The request context length.
        /// </returns>
        /// <param name='request'>
        /// Request.
        /// </param>
        public virtual int GetRequestContextLength(HttpRequest request)
        {
            return request.ContentLength;
        }

        /// <summary>
        /// Gets max request's length.
        /// </summary>
        /// <returns>
        /// The max request length.
        /// </returns>
        public virtual int GetMaxRequestLength()
        {
            // maxRequestLength is in kilobytes; 100 KB are held back and the rest converted to
            // bytes, so 4096 gives (4096 - 100) * 1024 = 4091904 bytes.
            return (((HttpRuntimeSection)WebConfigurationManager.GetSection(WEB_CONFIG_HTTP_RUNTIME_TAG)).MaxRequestLength - 100) * 1024;
        }

        /// <summary>
        /// Gets the application path request.
        /// </summary>
        /// <returns>
        /// The application path request.
        /// </returns>
        /// <param name='request'>
        /// Request.
        /// </param>
        public virtual string GetApplicationPathRequest(HttpRequest request)
        {
            return request.ApplicationPath;
        }

        /// <summary>
        /// Gets the raw URL request.
        /// </summary>
        /// <returns>
        /// The raw URL request.
        /// </returns>
        /// <param name='request'>
        /// Request.
        /// </param>
        public virtual string GetRawUrlRequest(HttpRequest request)
        {
            return request.RawUrl;
        }

        /// <summary>
        /// Sets the redirection in the response.
        /// </summary>
        /// <param name='response'>
        /// Response.
        /// </param>
        /// <param name='uriRedirect'>
        /// URI redirect path.
        /// </param>
        public virtual void SetRedirectResponse(HttpResponse response, string uriRedirect)
        {
            // RedirectPermanent also ends the response in ASP.NET, so later code in the request
            // does not run.
            response.RedirectPermanent(uriRedirect);
        }

        /// <summary>
        /// Flushs the response.
        /// </summary>
        /// <param name='response'>
        /// Response.
        /// </param>
        public virtual void FlushResponse(HttpResponse response)
        {
            response.Flush();
        }

        /// <summary>
        /// Determines whether the specified request is WS request.
        /// </summary>
        /// <returns>
        /// <c>true</c> if is WS request the specified request; otherwise, <c>false</c>.
        /// </returns>
        /// <param name='request'>
        /// Current Http request.
        /// </param>
        private bool IsWsRequest(HttpRequest request)
        {
            // Lowercased so ".ASMX" and ".SVC" are caught too; the whole URL, including the query
            // string, is searched.
            string requestUrl = request.Url.ToString().ToLower();
            if (requestUrl.Contains(".asmx") || requestUrl.Contains(".svc"))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Validates the URL.
        /// </summary>
        /// <param name='request'>
        /// Request.
        /// </param>
        /// <param name='uriRedirect'>
        /// URI redirect.
        /// </param>
        private void ValidateUrl(HttpRequest request, string uriRedirect)
        {
            // Only targets that this host and port accept are allowed; anything else throws
            // instead of redirecting.
            if (!UrlUtil.IsValidUrl(request.Url.Host, request.Url.Port, uriRedirect))
            {
                var exceptionMessage = "URL Redirection to Untrusted Site " + uriRedirect;
                GlobalLazyComponentForLegacyCode<IEventLogService>.Service.WriteErrorInEventLog(exceptionMessage);
                throw new Exception(exceptionMessage);
            }
        }

        /// <summary>
        /// Replaces the IIS aplication path in url request.
        /// </summary>
        /// <returns>
        /// The IIS aplication path in url request.
        /// </returns>
        /// <param name='request'>
        /// Request.
        /// </param>
        private string ReplaceIISAplicationPathInUrlRequest(HttpRequest request)
        {
            string rawUrl = GetRawUrlRequest(request);
            string isApplicationPath = GetApplicationPathRequest(request);
            // A raw URL with one segment, such as "/Foo", has no second slash, so the whole text
            // is dropped and the result is just the application path.
            int secondSlashIndex = GetSecondSlashIndex(rawUrl);
            return isApplicationPath + rawUrl.Substring(secondSlashIndex);
        }

        /// <summary>
        /// Gets the index of the second slash in raw url.
        /// </summary>
        /// <returns>
        /// The second slash index.
        /// </returns>
        /// <param name='rawUrl'>
        /// Raw url.
        /// </param>
        private int GetSecondSlashIndex(string rawUrl)
        {
            int secondSlashIndex = rawUrl.Length;
            // "/" or an empty URL keeps its full length as the cut point, leaving nothing after
            // the application path.
            if (rawUrl.Length > 1)
            {
                secondSlashIndex = rawUrl.IndexOf("/", 1);
                if (secondSlashIndex < 0)
                {
                    secondSlashIndex = rawUrl.Length;
                }
            }

            return secondSlashIndex;
        }

        /// <summary>
        /// Gets the full application URL.
        /// </summary>
        /// <returns>
        /// The full application url.
        /// </returns>
        /// <param name="httpContext">Http context.</param>
        private string GetFullApplicationUrl(HttpContext httpContext)
        {
            var httpAppUrl = new System.Text.StringBuilder();
            httpAppUrl.Append(httpContext.Request.Url.Scheme);//http
            httpAppUrl.Append("://");//://
            httpAppUrl.Append(httpContext.Request.Url.Host);
            // The default HTTP and HTTPS ports are left out, for either scheme; any other port is
            // written out.
            if (httpContext.Request.Url.Port != 80 && httpContext.Request.Url.Port != 443)
            {
                httpAppUrl.Append(":");
                httpAppUrl.Append(httpContext.Request.Url.Port);
            }

            httpAppUrl.Append(httpContext.Request.ApplicationPath);//virtual path

            return httpAppUrl.ToString();
        }

        /// <summary>
        /// Validates the value of a response to prevent Response Script Injection.
        /// </summary>
        /// <returns>The response value.</returns>
        /// <param name="request">Http request in json format.</param>
        ///  <remarks>
        /// HTTP response splitting (CWE-113)
        /// </remarks>
        private string HTTPResponseSplitting(string request)
        {
            return Regex.Replace(request, string.Join("|", CARRIAGE_RETURN_CHARACTERS), string.Empty);
        }

        /// <summary>
        /// Gets the authentication error base in context.
        /// </summary>
        /// <returns>
        /// The authentication error base in context.
        /// </returns>
        /// <param name='contextItems'>
        /// Context items.
        /// </param>
        private AuthenticationError GetAuthenticationErrorBaseInContext(System.Collections.IDictionary contextItems)
        {
            AuthenticationError authEx = null;
            var objAuthenticationUserNotFound = contextItems[AuthenticationErrors.AuthenticationUserNotFoundCode];
            var objAuthenticationUserNotEnabled = contextItems[AuthenticationErrors.AuthenticationUserNotEnabledCode];
            var objAuthenticationDuplicatedEmail = contextItems[AuthenticationErrors.AuthenticationEmailDuplicateExceptionMessage];

            // Only one error is reported per request: user not found, then not enabled, then
            // duplicate email.
            if (objAuthenticationUserNotFound != null)
            {
                authEx = CreateUserNotFoundAuthenticationError(objAuthenticationUserNotFound);
            }
            else if (objAuthenticationUserNotEnabled != null)
            {
                authEx = CreateUserNotEnabledAuthenticationError(objAuthenticationUserNotEnabled);
            }
            else if (objAuthenticationDuplicatedEmail != null)
            {
                authEx = CreateDuplicatedEmailAuthenticationError(objAuthenticationDuplicatedEmail);
            }

            return authEx;
        }

        private AuthenticationError CreateUserNotFoundAuthenticationError(object contextAuthenticationError)
        {
            return CreateAuthenticationError(
                contextAuthenticationError,
                (authenticationError) =>
                {
                    string msg = null;
                    authenticationError.ApplicationException = new UserNotFoundException(authenticationError.Domain, authenticationError.Username, ref msg);
                    authenticationError.Error = msg;
                });
        }

        private AuthenticationError CreateUserNotEnabledAuthenticationError(object contextAuthenticationError)
        {
            return CreateAuthenticationError(
                contextAuthenticationError,
                (authenticationError) =>
                {
                    string msg = null;
                    authenticationError.ApplicationException = new UserNotEnabledException(authenticationError.Domain, authenticationError.Username, ref msg);
                    authenticationError.Error = msg;
                });
        }

        private AuthenticationError CreateDuplicatedEmailAuthenticationError(object contextAuthenticationError)
        {
            return CreateAuthenticationError(
                contextAuthenticationError,
                (authenticationError) =>
                {
                    string msg = null;
                    authenticationError.ApplicationException = new EmailDuplicateException(authenticationError.DomainAndUsername, ref msg);
                    authenticationError.Error = msg;
                });
        }

        private AuthenticationError CreateAuthenticationError(object contextAuthenticationError, Action<AuthenticationError> assignError)
        {
            // The context item's string form is taken as "domain and user" text and split into its
            // parts.
            var authenticationError = new AuthenticationError
            {
                DomainAndUsername = contextAuthenticationError.ToString()
            };
            authenticationError.Username = AuthenticationTools.ExtractUsername(authenticationError.DomainAndUsername);
            authenticationError.Domain = AuthenticationTools.ExtractDomain(authenticationError.DomainAndUsername);

            // Each caller sets ApplicationException here; it must not be null, because codError is
            // read from it below.
            assignError.Invoke(authenticationError);

            authenticationError.Message = _resourceCatalog.GetResource(string.Format(FORMAT_WORKPORTAL_GENERAL_ERROR, authenticationError.ApplicationException.codError));
            // The resource text may hold "{0}", which is filled with the domain and user name.
            authenticationError.Message = string.Format(authenticationError.Message, authenticationError.DomainAndUsername);
            authenticationError.ErrorCode = authenticationError.ApplicationException.codError;

            return authenticationError;
        }
    }
}
