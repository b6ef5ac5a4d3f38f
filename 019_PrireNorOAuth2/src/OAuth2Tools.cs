/*
 * Provides the helper operations that the OAuth2 server and client flows rely on. It reads Basic
 * and Bearer credentials from request headers and converts scope strings to lists and back. It
 * also calls a remote token endpoint, copies the answer onto a stored token, checks redirect URIs
 * and HTTPS use, and builds the HTML that carries an authorization result. A request's access
 * token comes from the Bearer header first, otherwise from the OAuth2 cookie, whose decrypted
 * value is cached under its encrypted form. As one shared singleton, its fields serve every
 * request, and environment data plus a settings flag decide whether HTTPS is enforced.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using PrireNor.OAuth2.Model;
using System.Web;
using System.Net.Http;
using System.Net.Http.Headers;
using Newtonsoft.Json.Linq;
using PrireNor.OAuth2.Responses;
using System.Net;
using PrireNor.OAuth2.Errors;
using PrireNor.OAuth2.Cache;
using PrireNor.OAuth2.Util.FeedbackLogger;
using PrireNor.Authentication.Util;
using PrireNor.Defs.BAEnvironment;
using PrireNor.OAuth2.OpenId;
using PrireNor.Defs.Authentication;
using PrireNor.Defs.Authentication.OAuth2;
using Prirenor.UtilCommon.Security;
using System.Runtime.Caching;
using System.Net.Mail;
using System.Security.Cryptography;
using Prirenor.Injection.Attributes;
using PrireNor.Defs;
using PrireNor.Organization;
using Prirenor.Settings;

namespace PrireNor.OAuth2
{
    /// <summary>
    /// Lets the container's assembly scan register this class for IOAuth2Tools as a singleton, the
    /// same lifetime the module gives it explicitly.
    /// </summary>
    [DefaultInterfaceImplementation(typeof(IOAuth2Tools), LifetimeScopeType.Singleton)]
    public class OAuth2Tools : IOAuth2Tools
    {
        private readonly IOAuth2ErrorResponse _errors;
        private readonly ICacheOAuth2Control _cacheControl;
        private readonly IBusinessEnvironmentService _businessEnvironmentService;
        private IUserManager _userManager;
        private readonly MemoryCache _redirectUriByState;
        private readonly IJWTTool _jwtTool;

        /// <summary>
        /// The user manager is created on first access rather than injected, so CUserManager is
        /// only built once a user lookup happens; it then lives as long as this singleton.
        /// </summary>
        private IUserManager UserManager
        {
            get
            {
                if (_userManager == null)
                {
                    _userManager = new CUserManager();
                }
                return _userManager;
            }
        }
        /// <summary>
        /// Separates the several redirect URIs stored in one OAuth2ServerApp.RedirectUri string,
        /// e.g. "uriA;uriB" allows two targets.
        /// </summary>
        private const char REDIRECT_URI_SEPARATOR = ';';

        public OAuth2Tools(IOAuth2ErrorResponse errors, ICacheOAuth2Control cacheControl, IJWTTool jwtTool, IBusinessEnvironmentService businessEnvironmentService)
        {
            _errors = errors;
            _cacheControl = cacheControl;
            _businessEnvironmentService = businessEnvironmentService;
            _redirectUriByState = new MemoryCache("REDIRECT_URIS", null);
            _jwtTool = jwtTool;
        }

        /// <summary>
        /// Generates a token.
        /// </summary>
        /// <returns></returns>
        public string GenerateToken()
        {
            // Hashes a fresh GUID string with SHA-256, so every token is 64 lowercase hex
            // characters.
            return GetSHA256(Guid.NewGuid().ToString());
        }

        /// <summary>
        /// Generates the guid.
        /// </summary>
        /// <returns></returns>
        public Guid GenerateGuid()
        {
            return Guid.NewGuid();
        }

        /// <summary>
        /// Determines whether [is valid absolute URI] [the specified uri].
        /// </summary>
        /// <param name="uri">The URI.</param>
        /// <returns>
        ///   <c>true</c> if [is valid absolute URI] [the specified uri]; otherwise, <c>false</c>.
        /// </returns>
        public bool IsValidAbsoluteUri(string uri)
        {
            // Only well-formed absolute URIs with the http or https scheme pass; relative paths,
            // other schemes, null and empty strings all give false.
            bool result = Uri.TryCreate(uri, UriKind.Absolute, out var uriResult) && (uriResult.Scheme == Uri.UriSchemeHttp || uriResult.Scheme == Uri.UriSchemeHttps);
            return result;
        }

        /// <summary>
        /// Gets the client credentials from authorization header.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns>The cliend id and client secret as joined as a string.</returns>
        public string GetClientKeysFromAuthorizationHeader(HttpRequest request)
        {
            // Stays empty when the header is missing, uses a scheme other than Basic, or has no
            // parameter.
            string clientKeys = "";
            string authHeaderValue = (string)request.Headers["Authorization"];
            if (authHeaderValue != null)
            {
                // AuthenticationHeaderValue.Parse and Convert.FromBase64String throw
                // FormatException on a malformed header or parameter; neither is caught here, so
                // the caller sees the exception.
                AuthenticationHeaderValue authHeader = AuthenticationHeaderValue.Parse(authHeaderValue);
                if (authHeader.Scheme.Equals(HttpAuthorizationType.Basic, StringComparison.OrdinalIgnoreCase) && authHeader.Parameter != null)
                {
                    // The decoded parameter is read as UTF-8 and is expected to be
                    // "clientId:clientSecret", which GetClientIdFromClientKeys and
                    // GetClientSecretFromClientKeys later split at the first colon.
                    clientKeys = Encoding.GetEncoding("utf-8").GetString(Convert.FromBase64String(authHeader.Parameter));
                }
            }
            return clientKeys;
        }

        /// <summary>
        /// Gets the access token from authorization header.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns>the access token</returns>
        public string GetAccessTokenFromAuthorizationHeader(HttpRequest request)
        {
            // Returns null rather than an empty string when no Bearer token is present;
            // GetAccessToken handles both through IsNullOrEmpty.
            string accessToken = null;
            string authHeaderValue = (string)request.Headers["Authorization"];
            if (authHeaderValue != null)
            {
                AuthenticationHeaderValue authHeader = AuthenticationHeaderValue.Parse(authHeaderValue);
                if (authHeader.Scheme.Equals(HttpAuthorizationType.Bearer, StringComparison.OrdinalIgnoreCase) && authHeader.Parameter != null)
                {
                    accessToken = authHeader.Parameter;
                }
            }

            return accessToken;
        }



        /// <summary>
        /// Parses the scope strings.
        /// </summary>
        /// <returns>A list containing the parssed scopes</returns>
        public List<string> ParseScopes(string allowedScopeRaw)
        {
            List<string> scopeList = new List<string>();

            // Null or empty input yields an empty list.
            if (!string.IsNullOrEmpty(allowedScopeRaw))
            {
                // Splits on single spaces only, e.g. "read write read" gives [read, write]; two
                // spaces in a row leave an empty entry, which Distinct keeps once.
                string[] splitedScopes = allowedScopeRaw.Split(' ');
                foreach (string scope in splitedScopes)
                {
                    scopeList.Add(scope);
                }
            }
            return scopeList.Distinct().ToList();
        }

        /// <summary>
        /// Parses the scopes.
        /// </summary>
        /// <param name="allowedScopes">The allowed scopes.</param>
        /// <returns>
        /// A string containing the scopes, separated by a space
        /// </returns>
        public string ParseScopes(List<string> allowedScopes)
        {
            StringBuilder allowedScopeParsed = new StringBuilder();
            if (allowedScopes != null)
            {
                // This is the inverse of the string overload: duplicates are removed keeping
                // first-occurrence order, so [a, b, a] gives "a b", and a null list gives an empty
                // string.
                List<string> deduplicatesScopeList = allowedScopes.Distinct().ToList();
                for (int index = 0; index < deduplicatesScopeList.Count; index++)
                {
                    allowedScopeParsed.Append(deduplicatesScopeList[index]);
                    // The separator goes only between items, so the result never ends with a
                    // space.
                    if (index + 1 < deduplicatesScopeList.Count)
                    {
                        allowedScopeParsed.Append(" ");
                    }
                }
            }
            return allowedScopeParsed.ToString();
        }

        /// <summary>
        /// Requests the access token.
        /// </summary>
        /// <param name="tokenUrl">The t url.</param>
        /// <param name="application">The application.</param>
        /// <param name="code">The code.</param>
        /// <returns>A AccessTokenResponse object with the result of the operation</returns>
        public AccessTokenResponse RequestAccessToken(string tokenUrl, OAuth2ServerApp application, string code)
        {
            AccessTokenResponse accessTokenResponse = new AccessTokenResponse();
            // A new HttpClient is created and disposed for each exchange.
            using (HttpClient client = new HttpClient())
            {
                // Client credentials travel both in the Basic header and in the form body below.
                client.DefaultRequestHeaders.Authorization = CreateBasicAuthorizationHeader(application.ClientId, application.ClientSecret);
                //get the content
                Dictionary<string, string> content = new Dictionary<string, string>();
                content.Add(OAuth2Constants.GRANT_TYPE, AuthorizationGrantType.AUTHORIZATION_CODE_GRANT);
                content.Add(OAuth2Constants.CODE, code);
                content.Add(OAuth2Constants.REDIRECT_URI, application.RedirectUri);
                content.Add(OAuth2Constants.CLIENT_ID, application.ClientId);
                content.Add(OAuth2Constants.CLIENT_SECRET, application.ClientSecret);

                // Blocks on .Result until the response arrives. The body is parsed as JSON
                // whatever the HTTP status, so a rejected exchange shows up through the error
                // field and HasError rather than an exception. A body that is not JSON makes
                // JObject.Parse throw.
                var result = client.PostAsync(tokenUrl, new FormUrlEncodedContent(content)).Result;
                JObject tokenResponseJson = JObject.Parse(result.Content.ReadAsStringAsync().Result);
                accessTokenResponse.PopulateFromJson(tokenResponseJson);
            }
            return accessTokenResponse;
        }

        /// <summary>
        /// Requests the access token.
        /// </summary>
        /// <param name="tokenUrl">The token URL.</param>
        /// <param name="application">The application.</param>
        /// <param name="code">The code.</param>
        /// <returns>An AccessTokenResponse object with the result of the operation.</returns>
        public AccessTokenResponse RequestAccessTokenOAuth2(string tokenUrl, OAuth2ServerApp application, string code)
        {
            AccessTokenResponse accessTokenResponse = new AccessTokenResponse();
            using (HttpClient client = new HttpClient())
            {
                client.DefaultRequestHeaders.Authorization = CreateBasicAuthorizationHeader(application.ClientId, application.ClientSecret);
                //get the content
                Dictionary<string, string> content = new Dictionary<string, string>();
                content.Add(OAuth2Constants.GRANT_TYPE, AuthorizationGrantType.AUTHORIZATION_CODE_GRANT);
                content.Add(OAuth2Constants.CODE, code);
                // Differs from RequestAccessToken by sending a resource parameter set to the
                // client id and by leaving client_secret out of the form; the secret still goes in
                // the Basic header set above.
                content.Add("resource", application.ClientId);
                content.Add(OAuth2Constants.REDIRECT_URI, application.RedirectUri);
                content.Add(OAuth2Constants.CLIENT_ID, application.ClientId);

                var result = client.PostAsync(tokenUrl, new FormUrlEncodedContent(content)).Result;
                // As in RequestAccessToken, this blocks until the reply arrives and parses it as
                // JSON regardless of status.
                JObject tokenResponseJson = JObject.Parse(result.Content.ReadAsStringAsync().Result);
                accessTokenResponse.PopulateFromJson(tokenResponseJson);
            }
            return accessTokenResponse;
        }

        /// <summary>
        /// Creates the basic authorization header.
        /// </summary>
        /// <param name="clientId">The client identifier.</param>
        /// <param name="clientSecret">The client secret.</param>
        /// <returns>The AuthenticationHeaderValue</returns>
        public AuthenticationHeaderValue CreateBasicAuthorizationHeader(string clientId, string clientSecret)
        {
            string scheme = HttpAuthorizationType.Basic;
            // Builds "clientId:clientSecret" as ASCII bytes, then Base64, e.g. id "app" and secret
            // "s" give the Base64 of "app:s"; GetClientKeysFromAuthorizationHeader reverses this.
            string credentials = Convert.ToBase64String(Encoding.ASCII.GetBytes(string.Format("{0}:{1}", clientId, clientSecret)));
            return new AuthenticationHeaderValue(scheme, credentials);
        }

        /// <summary>
        /// Creates the bearer authorization header.
        /// </summary>
        /// <param name="token">The token.</param>
        /// <returns>The AuthenticationHeaderValue</returns>
        public AuthenticationHeaderValue CreateBearerAuthorizationHeader(string token)
        {
            string scheme = HttpAuthorizationType.Bearer;
            string credentials = token;
            // The token is placed in the header exactly as given, with no encoding.
            return new AuthenticationHeaderValue(scheme, credentials);
        }

        /// <summary>
        /// Populates the Prirenor OAuth2 Token from a given OAuth2 response.
        /// </summary>
        /// <param name="oauth2Token">The OAuth2 token.</param>
        /// <param name="accessTokenResponse">The access token response.</param>
        /// <returns>The PrireNor OAuth2Token object with the new information.</returns>
        public OAuth2ServerToken PopulateOAuth2TokenFromResponse(OAuth2ServerToken oauth2Token, AccessTokenResponse accessTokenResponse)
        {
            // Nothing is copied when the response carries no access token, so an error response
            // leaves the stored token as it was; the same instance passed in is returned either
            // way.
            if (accessTokenResponse.AccessToken != null)
            {
                oauth2Token.IdToken = accessTokenResponse.IdToken;
                oauth2Token.AccessToken = accessTokenResponse.AccessToken;
                oauth2Token.TokenType = accessTokenResponse.TokenType;
                oauth2Token.RefreshToken = accessTokenResponse.RefreshToken;
                oauth2Token.AssertionId = accessTokenResponse.AssertionId;
                oauth2Token.AccessTokenOriginal = accessTokenResponse.AccessTokenOriginal;
                oauth2Token.RefreshTokenOriginal = accessTokenResponse.RefreshTokenOriginal;
                // expires_in is in seconds, e.g. 3600 gives now plus one hour; when it is absent
                // the token gets 1440 minutes (24 hours).
                if (accessTokenResponse.ExpiresIn != null)
                {
                    oauth2Token.AccessTokenExpirationTimeUTC = DateTime.UtcNow.AddSeconds(accessTokenResponse.ExpiresIn.Value);
                }
                else
                {
                    oauth2Token.AccessTokenExpirationTimeUTC = DateTime.UtcNow.AddMinutes(1440);
                }
                //Token temporal to syncronization process
                oauth2Token.SynchronizationToken = GenerateToken();
                oauth2Token.SyncTokenExpirationTimeUTC = DateTime.UtcNow.AddMinutes(5);
            }
            return oauth2Token;
        }

        /// <summary>
        /// Gets the valid scopes.
        /// </summary>
        /// <param name="requestScopes">The request scopes.</param>
        /// <param name="allowedScopes">The allowed scopes.</param>
        /// <returns>The valid scopes</returns>
        public List<String> GetValidScopes(List<string> requestScopes, List<string> allowedScopes)
        {
            List<string> validScopes = new List<string>();

            // A null allowed list always yields an empty result; requestScopes must be non-null
            // whenever allowedScopes is set, since its Count is read.
            if (allowedScopes != null)
            {
                if (requestScopes.Count > 0)
                {
                    // Keeps the requested scopes found in allowedScopes, in request order, with
                    // exact case-sensitive matching, e.g. request [a, x] with allowed [a, b] gives
                    // [a].
                    foreach (string scope in requestScopes)
                    {
                        if (allowedScopes.Contains(scope))
                        {
                            validScopes.Add(scope);
                        }
                    }
                }

                if (validScopes.Count == 0)
                {
                    // When nothing matches, including an empty request, the result is the
                    // allowedScopes instance itself, e.g. request [x] with allowed [a, b] gives
                    // [a, b]; changing the result then changes the caller's list.
                    validScopes = allowedScopes;
                }
            }
            return validScopes;
        }

        /// <summary>
        /// Creates the client state list.
        /// </summary>
        /// <param name="parameters">The parameters.</param>
        /// <returns>The State to client side approbation, </returns>
        public Dictionary<string, string> CreateClientStateList(AuthorizeParameters parameters)
        {
            // All three keys are always present; each value has every space removed, and null or
            // empty becomes an empty string, e.g. state "ab c" becomes "abc".
            Dictionary<string, string> stateList = new Dictionary<string, string>
            {
                { OAuth2Constants.STATE, string.IsNullOrEmpty(parameters.State) ? "" : parameters.State.Replace(" ", "") },
                { OAuth2Constants.NONCE, string.IsNullOrEmpty(parameters.Nonce) ? "" : parameters.Nonce.Replace(" ", "") },
                { OAuth2Constants.ERROR_PAGE, string.IsNullOrEmpty(parameters.ErrorPage) ? "" : parameters.ErrorPage.Replace(" ", "") }
            };

            return stateList;
        }

        /// <summary>
        /// Extract the state sent from the client application in the original authorization request.
        /// The state sent from the client could be null, so we must to check if the state sent goes with the 
        /// OAuth2Constants.PREFIX_STATE_SERVER prefix defined for PRIRENOR OAuth2 server.
        /// </summary>
        /// <param name="rawState">The state squared up with client redirect</param>
        /// <returns>The state sent from client without the server prefix, or the raw state if it has no prefix.</returns>
        public string ExtractOriginalState(string rawState)
        {
            string state = rawState;
            if (IsAnBridgeRequest(rawState))
            {
                // Drops exactly the length of the server prefix, e.g. the prefix followed by "abc"
                // returns "abc"; a state without the prefix, null or empty, comes back unchanged.
                state = rawState.Substring(OAuth2Constants.PREFIX_STATE_SERVER.Length);
            }
            return state;
        }

        /// <summary>
        /// Determines whether the raw state query param has the client state embedded.
        /// </summary>
        /// <param name="rawState">The raw state.</param>
        /// <returns>
        ///   <c>true</c> if [has embedded client state] [the specified raw state]; otherwise, <c>false</c>.
        /// </returns>
        public bool IsAnBridgeRequest(String rawState)
        {
            // Null or empty state is never treated as a bridge request.
            return !string.IsNullOrEmpty(rawState) && rawState.StartsWith(OAuth2Constants.PREFIX_STATE_SERVER);
        }

        /// <summary>
        /// Determines whether the current request is authentificated with OAuth2 token.
        /// </summary>
        /// <param name="httpContext">The HTTP context.</param>
        /// <returns>
        ///   <c>true</c> if [is o auth2 authenticated request]; otherwise, <c>false</c>.
        /// </returns>
        public bool IsOAuth2Request(HttpContext httpContext)
        {
            bool hasOAuth2AuthToken = false;
            // Applies the same header test as GetAccessTokenFromAuthorizationHeader but reports
            // only whether a Bearer token is present; a malformed header makes Parse throw.
            string authHeaderValue = (string)httpContext.Request.Headers["Authorization"];
            if (authHeaderValue != null)
            {
                AuthenticationHeaderValue authHeader = AuthenticationHeaderValue.Parse(authHeaderValue);
                if (authHeader.Scheme.Equals(HttpAuthorizationType.Bearer, StringComparison.OrdinalIgnoreCase) && authHeader.Parameter != null)
                {
                    hasOAuth2AuthToken = true;
                }
            }
            return hasOAuth2AuthToken;
        }

        /// <summary>
        /// Verifies if the HTTPS validation is enaible based on the configuration of OAuth2 server.
        /// In case the validation is disabled the application bypass the HTTPS usage validation regardless the Prirenor environment
        /// </summary>
        /// <param name="httpRequest">The HTTP request.</param>
        /// <returns>
        ///   <c>true</c> if [https validation success] [the specified HTTPS request]; otherwise, <c>false</c>.
        /// </returns>
        public bool HttpsValidationSuccess(HttpRequest httpRequest)
        {
            // The settings flag is checked first and bypasses every environment rule below.
            if (IsDisableOAuth2HttpsValidation())
            {
                return true;
            }

            // Only production, production standby and staging demand a secure connection; in any
            // other environment plain HTTP passes.
            if (IsProductionEnvironment() || IsTestEnvironment())
            {
                if (!UsedHttps(httpRequest))
                {
                    //Exceptions in production and Test Environment
                    //https is mandatory if the madule Oauth2 is enable in a Production of Test environment
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Gets the client identifier from client keys.
        /// This service receive the Authorization header string given
        /// from http headers, the structure shuold be base64 string.
        /// </summary>
        /// <param name="clientKeys">The client keys.</param>
        /// <returns>Application client id uri</returns>
        public string GetClientIdFromClientKeys(string clientKeys)
        {
            string clientId = string.Empty;
            if (!string.IsNullOrEmpty(clientKeys))
            {
                // Requires a colon that is not the last character, e.g. "app:secret" gives "app",
                // while "app:" or "app" give an empty string; ":x" also yields an empty id because
                // the colon sits at index 0.
                int separationIndex = clientKeys.IndexOf(':');
                if (separationIndex >= 0 && separationIndex < (clientKeys.Length - 1))
                {
                    clientId = clientKeys.Substring(0, separationIndex);
                }
            }
            return clientId;
        }

        /// <summary>
        /// Gets the client_secret from client keys string.
        /// </summary>
        /// <param name="clientKeys">The client keys.</param>
        /// <returns>Application client_secret</returns>
        public string GetClientSecretFromClientKeys(string clientKeys)
        {
            string clientCredential = string.Empty;
            if (!string.IsNullOrEmpty(clientKeys))
            {
                // Uses the same colon rule as the client id: "app:secret" gives "secret", and
                // "app:a:b" gives "a:b" because only the first colon splits.
                int separationIndex = clientKeys.IndexOf(':');
                if (separationIndex >= 0 && separationIndex < (clientKeys.Length - 1))
                {
                    clientCredential = clientKeys.Substring(separationIndex + 1);
                }
            }
            return clientCredential;
        }

        /// <summary>
        /// Generates a HTML to send as response of an authorization request.
        /// This html contains information that will send as React state attribute.
        /// </summary>
        /// <param name="response">The response that contains code and state information.</param>
        /// <returns>An string representing a chrunk HTML to embed OAuth2 response data</returns>
        public string GetHtmlApprovalResponse(AuthorizationCodeResponse response)
        {
            // Places the result in the title of an otherwise empty page, e.g. "success=true
            // code=abc state=xyz"; each value is HTML-encoded before it is appended.
            StringBuilder html = new StringBuilder();
            html.Append("<html>");
            html.Append("<head>");
            html.Append("<title>");
            if (!response.HasError)
            {
                html.Append("success=true ");
                html.Append("code=");
                html.Append(HttpUtility.HtmlEncode(response.Code));
                html.Append(" state=");
                html.Append(HttpUtility.HtmlEncode(response.State));
            }
            else
            {
                // HasError guarantees Error is set in this branch, so Name and ErrorDescription
                // can be read.
                html.Append("success=false ");
                html.Append("error=");
                html.Append(HttpUtility.HtmlEncode(response.Error.Name));
                html.Append(" error_description=");
                html.Append(HttpUtility.HtmlEncode(response.Error.ErrorDescription));
            }
            html.Append("</title>");
            html.Append("</head>");
            html.Append("<body>");
            html.Append("</body>");
            html.Append("</html>");

            return html.ToString();
        }

        /// <summary>
        /// Gets the access token.
        /// </summary>
        /// <param name="httpContext">The HTTP context.</param>
        /// <returns>The OAuth2 access token. It could by Access token obtained in OAuth2 authentication proccess if the cookie is valid or the OAuth2 token created via access standard OAuth2 REST web service</returns>
        public string GetAccessToken(HttpContext httpContext)
        {
            string accessToken = string.Empty;
            //Get OAuth2 access token from authorization header
            accessToken = GetAccessTokenFromAuthorizationHeader(httpContext.Request);
            if (string.IsNullOrEmpty(accessToken))
            {
                //Access token to OAuth2 authentication provider, is embebed in a cookie for Prirenor session handle
                HttpCookie OAuth2Cookie = GetOAuth2Cookie(httpContext);
                if (OAuth2Cookie != null)
                {
                    //Get the access token embebed in the cookie
                    string encryptedValueInCookie = OAuth2Cookie.Values["value"];

                    //we try to get the access token from in memmory cache
                    accessToken = _cacheControl.GetAccessTokenByCookieEncryptedData(encryptedValueInCookie);

                    // On a cache miss the cookie is decrypted and the result is stored under the
                    // encrypted value, even when decryption yielded an empty string.
                    if (string.IsNullOrEmpty(accessToken))
                    {
                        // Extract the information
                        accessToken = GetAccessTokenFromCookie(OAuth2Cookie);
                        //we store the access token into in memmory cache
                        _cacheControl.StoreAccessTokenlByCookieEncryptedData(encryptedValueInCookie, accessToken);
                    }
                }
            }
            return accessToken;
        }


        /// <summary>
        /// Gets the OAuth2 cookie from the current http context
        /// </summary>
        /// <param name="httpContext">The HTTP context.</param>
        /// <returns></returns>
        public HttpCookie GetOAuth2Cookie(HttpContext httpContext)
        {
            // Returns null when the request has no cookie of that name, which GetAccessToken
            // checks before reading it.
            return httpContext.Request.Cookies[PrirenorCookies.BZOAUTH2];
        }

        /// <summary>
        /// Gets the user for authentication when a user try to initialize the OAuth2 authentication flow
        /// The search is performed in accord of authentication domain and username
        /// </summary>
        /// <param name="domain">The authentication domain.</param>
        /// <param name="username">The username.</param>
        /// <returns>Prirenor user for authentication</returns>
        public CUser GetUserForAuthentication(string domain, string username)
        {
            // Delegates to the lazily created CUserManager, which does the domain and username
            // matching.
            return UserManager.GetUserForAuthentication(domain, username);
        }

        /// <summary>
        /// Return if a email address has valid format.
        /// </summary>
        /// <param name="address"></param>
        /// <returns></returns>
        public bool IsEmailValidFormat(string address)
        {
            bool isValid = false;
            try
            {
                if (!string.IsNullOrEmpty(address))
                {
                    // The @ test runs before MailAddress parsing, so strings without it are
                    // rejected without an exception; a FormatException from MailAddress is turned
                    // into false.
                    if (address.Contains("@"))
                    {
                        MailAddress m = new MailAddress(address);
                        isValid = !string.IsNullOrEmpty(m.Address);
                    }
                }
            }
            catch (FormatException)
            {
                isValid = false;
            }

            return isValid;
        }

        /// <summary>
        /// Delegates to the injected JWT tool with the same arguments.
        /// </summary>
        public string createJWT(OAuth2UserProfile userProfile, string audience, string issuer)
        {
            return _jwtTool.createJWT(userProfile, audience, issuer);
        }

        /// <summary>
        /// Calculates the correspondig UTC expiration time 
        /// of a future time based on the access token lifetime in minutes.
        /// </summary>
        /// <param name="accessTokenLifetimeInMinutes">The access token lifetime in minutes.</param>
        /// <returns></returns>
        public DateTime CalculateUTCExpirationTime(int? accessTokenLifetimeInMinutes)
        {
            // A positive lifetime gives now plus that many minutes, e.g. 30 gives now plus 30
            // minutes; null, zero or a negative value gives now plus 34 years.
            if (accessTokenLifetimeInMinutes != null && accessTokenLifetimeInMinutes > 0)
            {
                return DateTime.UtcNow.AddMinutes((int)accessTokenLifetimeInMinutes);
            }
            else
            {
                // Access token never expire, temporal solution to control the allow time of access token emitted by PrireNor
                return DateTime.UtcNow.AddYears(34);
            }
        }

        #region Private methods

        /// <summary>
        /// get the SHA256 representation of a string
        /// </summary>
        /// <param name="str">original string</param>
        /// <returns>sha256 string</returns>
        private static string GetSHA256(string str)
        {
            // Hashes the ASCII bytes of the input and writes each of the 32 digest bytes as two
            // lowercase hex digits, giving 64 characters.
            SHA256 sha256 = new SHA256CryptoServiceProvider();
            ASCIIEncoding encoding = new ASCIIEncoding();
            StringBuilder sb = new StringBuilder();
            byte[] result = sha256.ComputeHash(encoding.GetBytes(str));

            for (int i = 0; i < result.Length; i++)
            {
                sb.AppendFormat("{0:x2}", result[i]);
            }
            return sb.ToString();
        }

        /// <summary>
        /// Any exceptions for global HTTPS disabled configuration flag?
        /// </summary>
        /// <returns></returns>
        private bool IsDisableOAuth2HttpsValidation()
        {
            // Only the value "true", in any casing, disables the check; any other value leaves
            // HTTPS validation on.
            return "true".Equals(CSettingsFactory.Settings["DisableOAuth2HttpsValidation"], StringComparison.OrdinalIgnoreCase);
        }

        private bool IsProductionEnvironment()
        {
            // Both PRODUCTION and BPM_PRODUCTION_STANDBY_ENV count as production here.
            return _businessEnvironmentService.GetCurrentEnvironment().EnvType == PrireNor.Defs.EnvironmentType.PRODUCTION ||
                    _businessEnvironmentService.GetCurrentEnvironment().EnvType == PrireNor.Defs.EnvironmentType.BPM_PRODUCTION_STANDBY_ENV;
        }

        private bool IsTestEnvironment()
        {
            return _businessEnvironmentService.GetCurrentEnvironment().EnvType == PrireNor.Defs.EnvironmentType.STAGING;
        }

        private bool UsedHttps(HttpRequest httpRequest)
        {
            // Relies on the request's own secure-connection flag.
            return httpRequest.IsSecureConnection;
        }

        /// <summary>
        /// Extract the OAuth2 access token from a OAuth2 cookie validating if this is an OAuth2 access token request.
        /// </summary>
        /// <param name="cookie">The cookie.</param>
        /// <returns>The acceesss token</returns>
        private string GetAccessTokenFromCookie(HttpCookie cookie)
        {
            string accessToken = string.Empty;
            try
            {
                if (cookie == null)
                {
                    return accessToken;
                }

                string decryptedValue = AuthenticationTools.DecryptDataForCookie(cookie.Values["value"]);
                // Splits the decrypted value on spaces and takes the second part as the access
                // token, e.g. "a tok b" gives "tok"; fewer than two parts give an empty string.
                string[] splittedValues = decryptedValue.Split(' ');

                if (splittedValues.Length >= 2)
                {
                    accessToken = splittedValues[1];
                }
            }
            catch (Exception)
            {
                // Any exception during decryption or splitting becomes an empty token instead of
                // reaching the caller.
                accessToken = string.Empty;
            }
            return accessToken;
        }

        /// <summary>
        /// Determines whether [is redirect URI valid] [the specified application].
        /// </summary>
        /// <param name="application">The application.</param>
        /// <param name="redirectUri">The redirect URI.</param>
        /// <returns>
        ///   <c>true</c> if [is redirect URI valid] [the specified application]; otherwise, <c>false</c>.
        /// </returns>
        public bool IsRedirectUriValid(OAuth2ServerApp application, string redirectUri)
        {
            bool isValid = false;
            // Apps using the mobile title-bar browser strategy must redirect to the fixed server
            // constant; their stored redirect URIs are not consulted.
            if (CallbackUriStrategy.MobileTitleBarBrowser.Key.Equals(application.RedirectUriStrategy))
            {
                //in this case the mandatory check is against the prirenor constant
                isValid = OAuth2Constants.SERVER_MOBILE_TITLE_BAR_BROWSER.Equals(redirectUri);
            }
            else
            {
                // Otherwise the redirect must equal one of the semicolon-separated stored URIs
                // exactly and case-sensitively; a null RedirectUri allows none.
                isValid = (application.RedirectUri != null ? application.RedirectUri.Split(REDIRECT_URI_SEPARATOR) : new string[0]).Any(url => url.Equals(redirectUri));
                // The workportal application also accepts a relative or absolute redirect that
                // resolves, against the current request URL, to the same scheme, host and port,
                // e.g. "/portal/home" on the current server; this needs an active HttpContext.
                if (OAuth2NativeApp.PRIRENOR_WORKPORTAL_APPLICATION_ID.Equals(application.Id))
                {
                    isValid = isValid || (redirectUri != null && HttpContext.Current != null
                        && Uri.TryCreate(HttpContext.Current.Request.Url, redirectUri, out Uri workportalTarget)
                        && Uri.Compare(workportalTarget, HttpContext.Current.Request.Url, UriComponents.SchemeAndServer, UriFormat.Unescaped, StringComparison.OrdinalIgnoreCase) == 0);
                }
            }

            return isValid;
        }

        #endregion
    }
}
