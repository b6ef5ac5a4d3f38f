/*
 * Provides helper operations for authentication: reading typed option values from key/value lists
 * with defaults taken from resources, picking a catalog authentication method by type and active
 * subtype, and building method options through a builder factory. It also writes login-related
 * cookies (login options, encrypted password), storing each expiry both as a cookie sub-value and
 * as the cookie's own Expires, and wraps cookie data in encrypted forms-authentication tickets.
 * Users are looked up through a user manager created on first use. GetOptionValue passes values
 * through GetConditionedValue and GetDefaultValue before Convert.ChangeType, and one static
 * HttpClient serves every GET and POST request.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Web;
using System.Web.Security;

using PrireNor.Commons;
using Prirenor.Injection;
using Prirenor.Injection.Attributes;
using Prirenor.Metadata.Authentication;
using Prirenor.Metadata.Security.Authentication;
using Prirenor.MD.Services.Forms;
using PrireNor.Authentication.Model;
using PrireNor.Authentication.Options.Build;
using PrireNor.Defs;
using PrireNor.Defs.Authentication;
using PrireNor.Defs.Authentication.Multiple;
using PrireNor.Defs.Authentication.OAuth2;
using PrireNor.Organization;
using Prirenor.UtilCommon;

using PrireNor.Authentication.Util;

using PrireNor.Commons.CryptographyServices;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

using ECryptType = PrireNor.Commons.ECryptType;

namespace PrireNor.Authentication.Cache
{
    /// <summary>
    /// Implementation of the interface IAuthenticationUtilities
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    public class AuthenticationUtilities : IAuthenticationUtilities
    {
        /// <summary>
        /// Fallback texts that Convert.ChangeType can parse when an option is missing: "false"
        /// converts to bool and "0" converts to int or long.
        /// </summary>
        private const string DefaultBooleanValue = "false";
        private const string DefaultIntegerValue = "0";
        /// <summary>
        /// A single static client shared by every instance and request, so connections are reused
        /// rather than opened per call.
        /// </summary>
        private static readonly HttpClient HttpClientService = new HttpClient();
        private IUserManager _userManager;

        /// <summary>
        /// Creates a CUserManager on first read and keeps it, so all user lookups in this class go
        /// through the same manager.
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
        /// Scans every entry with a case-sensitive key match and no break, so if a key appears
        /// twice the last entry wins; e.g. [("a","1"),("a","2")] read as int gives 2.
        /// </summary>
        public T GetOptionValue<T>(ICollection<KeyValuePair<string, string>> optionList, string key)
        {
            var value = string.Empty;
            var type = typeof(T);

            #region Get the value from optionList

            foreach (var option in optionList)
            {
                if (option.Key.Equals(key))
                {
                    value = this.GetConditionedValue(option.Value, type, key);
                }
            }

            #endregion

            #region Get default value if not exist in optionlist

            // Also runs when the key matched but conditioning left the value empty, such as a
            // string option with no resource default.
            if (string.IsNullOrEmpty(value))
            {
                value = this.GetDefaultValue(type, key);
            }

            #endregion

            // Throws FormatException when the text does not parse as T; e.g. "abc" for int. Types
            // other than int, long, bool and string get an empty default, so a missing option of
            // such a type fails here.
            return (T)Convert.ChangeType(value, type);
        }

        public T GetOptionValue<T>(ICollection<KeyValuePair<string, string>> optionList, string key, T defaultValue)
        {
            var value = this.GetOptionValue<T>(optionList, key);
            // Any value equal to default(T) is swapped for the caller's default; e.g. a stored "0"
            // read as int with defaultValue 5 returns 5, and a stored "false" with defaultValue
            // true returns true.
            return EqualityComparer<T>.Default.Equals(value, default(T)) ? defaultValue : value;
        }

        /// <summary>
        /// The option is read as a string first, and only values carrying a recognised encryption
        /// prefix are decrypted; plain text is returned unchanged.
        /// </summary>
        public string GetPasswordTypeOptionValue(ICollection<KeyValuePair<string, string>> optionList, string key)
        {
            string value = this.GetOptionValue<string>(optionList, key);
            return DecryptValue(value);
        }

        /// <summary>
        /// Null or empty input gives null rather than an empty array; text that is not valid Base64
        /// throws FormatException.
        /// </summary>
        public byte[] GetByteArray(string encodedString)
        {
            if (string.IsNullOrEmpty(encodedString))
            {
                return null;
            }

            return System.Convert.FromBase64String(encodedString);
        }

        /// <summary>
        /// Compares the method name with the enum value's name, ignoring case.
        /// </summary>
        public bool MethodNameComparator(AuthenticationMethod method, EAuthenticationType authenticationType)
        {
            return StringComparator(method.Name, EAuthenticationTypeParser.ToName(authenticationType));
        }

        /// <summary>
        /// Returns null when the catalog is null or nothing matches. The Multiple type is answered
        /// from MultipleMethod without looking at Methods; otherwise the first method whose Type
        /// matches is taken.
        /// </summary>
        public IAuthenticationMethod GetCatalogMethod(AuthenticationSettings catalogObject, string methodName)
        {
            IAuthenticationMethod catalogMethod = null;
            if (catalogObject != null)
            {
                if (EAuthenticationTypeParser.ToName(EAuthenticationType.Multiple).Equals(methodName, StringComparison.InvariantCultureIgnoreCase))
                {
                    catalogMethod = catalogObject.MultipleMethod;
                }
                else
                {
                    foreach (var method in catalogObject.Methods)
                    {
                        if (StringComparator(method.Type, methodName))
                        {
                            // For federated and oauth2 a matching Type is not enough: the method's
                            // Subtype must also equal the catalog's ActiveSubtype. Example: with
                            // ActiveSubtype "B" and methods federated/A then federated/B, the
                            // second one is returned; with no ActiveSubtype none of them is.
                            if(hasSubtype(methodName))
                            {
                                if (string.IsNullOrEmpty(catalogObject.ActiveSubtype) || !catalogObject.ActiveSubtype.Equals(method.Subtype, StringComparison.InvariantCultureIgnoreCase))
                                {
                                    continue;
                                }
                                catalogMethod = method;
                                break;
                            }
                            catalogMethod = method;
                            break;
                        }
                    }
                }
            }

            return catalogMethod;
        }
        /// <summary>
        /// Matches "federated" or "oauth2" in any letter case, e.g. "OAuth2".
        /// </summary>
        private bool hasSubtype(string methodName)
        {
            return methodName.Equals("federated", StringComparison.InvariantCultureIgnoreCase)
                || methodName.Equals("oauth2", StringComparison.InvariantCultureIgnoreCase);
        }

        /// <summary>
        /// Does nothing for a null cookie. The expiry is written both as the "expires" sub-value,
        /// for GetCookieExpires to read back, and as the cookie's Expires.
        /// </summary>
        public void SetCookieExpiresValue(HttpCookie cookie, DateTime expires, HttpRequest request)
        {
            if (cookie != null)
            {
                cookie.Path = request.ApplicationPath;
              
                // Removing first keeps one value under the key, since adding to a name-value
                // collection would otherwise append and join old and new values with a comma.
                cookie.Values.Remove("expires");
                // DateTime.ToString uses the current culture, and GetCookieExpires parses with
                // Convert.ToDateTime in the current culture, so both must run under compatible
                // cultures for the value to round-trip.
                cookie.Values.Add("expires", expires.ToString().Replace(" ", "%20"));
                
                cookie.Expires = expires;
            }
        }

        public DateTime GetCookieExpires(HttpCookie cookie)
        {
            // Current UTC time is the result whenever the cookie is null, has no "expires"
            // sub-value, or the value cannot be parsed.
            var expiresValue = DateTime.UtcNow;

            try
            {
                var expiresDate = cookie?.Values["expires"];

                if (!string.IsNullOrEmpty(expiresDate))
                {
                    expiresValue = Convert.ToDateTime(expiresDate.Replace("%20", " "));
                }
            }
            catch
            {
                // Ignore any time error fetching expired time
            }

            return expiresValue;
        }

        /// <summary>
        /// Sends back the incoming Password cookie with an expiry two days in the past, which makes
        /// the browser delete it; when no such cookie arrived, nothing is sent.
        /// </summary>
        public void RemovePasswordCookie(HttpContext httpContext)
        {
            HttpCookie passCookie = httpContext.Request.Cookies["Password"];
            if (passCookie != null)
            {
                SetCookieExpiresValue(passCookie, DateTime.UtcNow.AddDays(-2), httpContext.Request);
                SetSecurityToCookie(passCookie, httpContext.Request, httpContext.Request.ApplicationPath);
                httpContext.Response.Cookies.Set(passCookie);
            }
        }

        /// <summary>
        /// Changes only the request's cookie collection, so later code reading request.Cookies sees
        /// the new value; nothing is added to the response here.
        /// </summary>
        public void UpdateCookieValue(string cookieName, string cookieValue, HttpRequest request)
        {
            HttpCookie cookie = request.Cookies.Get(cookieName);
            if (cookie != null)
            {
                cookie.Value = cookieValue;
                request.Cookies.Set(cookie);
            }
            else
            {
                cookie = new HttpCookie(cookieName, cookieValue);
                cookie.Path = request.ApplicationPath;
                request.Cookies.Set(cookie);
            }
        }

        public string EncryptData(string value, DateTime expiration)
        {
            return this.EncryptDataForCookie(value, expiration);
        }

        /// <summary>
        /// Builds a version 1, non-persistent ticket whose name carries the value and whose user
        /// data is empty, then encrypts it with FormsAuthentication. Any failure is rethrown as
        /// CantNotEncryptTikectException carrying only the message.
        /// </summary>
        public string EncryptDataForCookie(string value, DateTime expiration)
        {
            string encryptedData = string.Empty;

            try
            {
                FormsAuthenticationTicket tiket = new FormsAuthenticationTicket(1, value, DateTime.UtcNow, expiration, false, string.Empty);
                encryptedData = FormsAuthentication.Encrypt(tiket);
            }
            catch (Exception e)
            {
                throw new CantNotEncryptTikectException(e.Message);
            }

            return encryptedData;
        }

        public string DecryptDataForCookie(string encryptedData)
        {
            return AuthenticationTools.DecryptDataForCookie(encryptedData);
        }

        public string ExtractDomain(string domainAndUsername)
        {
            return AuthenticationTools.ExtractDomain(domainAndUsername);
        }

        public string ExtractUsername(string domainAndUsername)
        {
            return AuthenticationTools.ExtractUsername(domainAndUsername);
        }

        /// <summary>
        /// Splits the combined "domain and user" text and delegates to the two-argument overload.
        /// </summary>
        public bool UserExist(string domainAndUsername)
        {
            return this.UserExist(this.ExtractDomain(domainAndUsername), this.ExtractUsername(domainAndUsername));
        }

        public bool UserExist(string domain, string username)
        {
            // The manager is queried directly, so a missing user gives false instead of a
            // UserNotFoundException.
            return this.UserManager.GetUserForAuthentication(domain, username) != null;
        }

        /// <summary>
        /// Any exception from the lookup, not only user-not-found, results in false with a null
        /// user.
        /// </summary>
        public bool TryGetUserForAuthentication(string domain, string username, out CUser cUser)
        {
            try
            {
                cUser = this.GetUserForAuthentication(domain, username);
                return true;
            }
            catch
            {
                cUser = null;
                return false;
            }
        }

        /// <summary>
        /// A null from the manager becomes UserNotFoundException, so callers can treat a returned
        /// user as non-null.
        /// </summary>
        public CUser GetUserForAuthentication(string domain, string username)
        {
            var user = this.UserManager.GetUserForAuthentication(domain, username);
            if (user == null)
            {
                var exceptionMessage = "";
                throw new UserNotFoundException(domain, username, ref exceptionMessage);
            }

            return user;
        }

        /// <summary>
        /// Unlike the domain/username overload, this returns whatever the manager gives, including
        /// null, without throwing.
        /// </summary>
        public CUser GetUserForAuthentication(Guid guidUser)
        {
            return this.UserManager.getUser(guidUser);
        }

        public bool IsEmailValidFormat(string address)
        {
            return AuthenticationTools.IsEmailValidFormat(address);
        }

        /// <summary>
        /// Writes the "loginOptions" cookie with loginOption, userName and domain sub-values and a
        /// 30-day expiry. SaveAccountPassword also writes a Password cookie, SaveAccount deletes
        /// it, and a null or any other option leaves an existing Password cookie as it is.
        /// </summary>
        public void SetLoginOptionsCookies(string domain, string username, string password, string loginOption, HttpContext httpContext)
        {
            var loginOptionsCookie = new HttpCookie("loginOptions");
            loginOptionsCookie.Path = Regex.Replace(httpContext.Request.ApplicationPath, @"\r|\n|%0d|%0D|%0a|%0A|%82", string.Empty);
            loginOptionsCookie.Values.Add("loginOption", loginOption);
            loginOptionsCookie.Values.Add("userName", username);
            loginOptionsCookie.Values.Add("domain", domain);

            if (loginOption != null && loginOption.Equals(LoginOptions.SaveAccountPassword))
            {
                SetPasswordCookie(password, httpContext);
            }
            else if (loginOption != null && loginOption.Equals(LoginOptions.SaveAccount))
            {
                RemovePasswordCookie(httpContext);
            }

            SetCookieExpiresValue(loginOptionsCookie, DateTime.UtcNow.AddDays(30), httpContext.Request);
            
            SetSecurityToCookie(loginOptionsCookie, httpContext.Request, httpContext.Request.ApplicationPath);

            // Set replaces any cookie of the same name already queued on the response.
            httpContext.Response.Cookies.Set(loginOptionsCookie);
        }

        /// <summary>
        /// Returns "" when there is no BZAUTH cookie; otherwise "_" followed by the SHA-256 hash of
        /// its "value" sub-value, so the same cookie always gives the same id.
        /// </summary>
        public string GetSaml2HttpSessionId(HttpContext httpContext)
        {
            string sessionIndex = "";
            HttpCookie authenticationCookie = httpContext.Request.Cookies[PrirenorCookies.BZAUTH];
            if (authenticationCookie != null)
            {
                var samlData = authenticationCookie.Values["value"];
                sessionIndex = "_" + AuthenticationTools.CreateSHA256Hash(samlData);
            }

            return sessionIndex;
        }

        /// <summary>
        /// Returns null instead of a task when the URL is empty or the body is null, so callers
        /// must check before awaiting. The body is sent as UTF-8 StringContent.
        /// </summary>
        public Task<HttpResponseMessage> HttpRequestWithPostMethod(string url, string bodyData)
        {
            if (string.IsNullOrEmpty(url) || bodyData == null)
            {
                return null;
            }

            var postRequestResult = HttpClientService.PostAsync(url, new StringContent(bodyData, Encoding.UTF8));
            return postRequestResult;
        }

        /// <summary>
        /// Same null rule as the POST helper: an empty URL gives null, not a task.
        /// </summary>
        public Task<HttpResponseMessage> HttpRequestWithGetMethod(string url)
        {
            if (string.IsNullOrEmpty(url))
            {
                return null;
            }

            var getRequestResult = HttpClientService.GetAsync(url);

            return getRequestResult;
        }

        /// <summary>
        /// Overwrites the path, marks the cookie HttpOnly, and sets Secure only when the current
        /// request came over HTTPS.
        /// </summary>
        public void SetSecurityToCookie(HttpCookie cookie, HttpRequest request, string path)
        {
            if (cookie != null)
            {
                cookie.Path = path;
                cookie.HttpOnly = true;
                cookie.Secure = request.IsSecureConnection;
            }
        }

        /// <summary>
        /// With logoff redirection on, appends "post-logout.html?h=" plus the service provider URL,
        /// adding a slash only when needed; base "X" gives "X/post-logout.html?h=X" and base "X/"
        /// gives "X/post-logout.html?h=X/". Otherwise the bare URL is returned.
        /// </summary>
        public string GetSaml2RedirectUrl(SamlFederateOptions saml2Options)
        {
            var appendedString = string.Concat("post-logout.html?h=", saml2Options.ServiceProviderURL);
            if (saml2Options.RedirectToLogoffPageAfterLogoffProcess)
            { 
                return saml2Options.ServiceProviderURL.EndsWith("/") 
                    ? $"{saml2Options.ServiceProviderURL}{appendedString}" 
                    : string.Concat(saml2Options.ServiceProviderURL, "/", appendedString);
            }
            
            return saml2Options.ServiceProviderURL;
        }

        /// <summary>
        /// Same composition as the SAML2 helper, using the server URL of the Azure OAuth2
        /// properties.
        /// </summary>
        public string GetOAuth2AzureRedirectUrl(ADAzureOAuth2Properties oauth2Options)
        {
            var appendedString = string.Concat("post-logout.html?h=", oauth2Options.PrirenorServerUrl);
            if (oauth2Options.RedirectToLogoffPageAfterLogoffProcess)
            {
                return oauth2Options.PrirenorServerUrl.EndsWith("/")
                    ? $"{oauth2Options.PrirenorServerUrl}{appendedString}"
                    : string.Concat(oauth2Options.PrirenorServerUrl, "/", appendedString);
            }
            
            return oauth2Options.PrirenorServerUrl;
        }

        /// <summary>
        /// Same composition, using the server URL of the PrireNor OAuth2 properties.
        /// </summary>
        public string GetOAuth2PrirenorRedirectUrl(PrirenorOAuth2Properties oauth2Options)
        {
            var appendedString = string.Concat("post-logout.html?h=", oauth2Options.PrirenorServerUrl);
            if (oauth2Options.RedirectToLogoffPageAfterLogoffProcess)
            {
                return oauth2Options.PrirenorServerUrl.EndsWith("/")
                    ? $"{oauth2Options.PrirenorServerUrl}{appendedString}"
                    : string.Concat(oauth2Options.PrirenorServerUrl, "/", appendedString);
            }
            
            return oauth2Options.PrirenorServerUrl;
        }

        /// <summary>
        /// Same composition, using the WS-Federation realm as both base and "h" value.
        /// </summary>
        public string GetWSFederationRedirectUrl(WSFederateOptions wsfedOptions)
        {
            var appendedString = string.Concat("post-logout.html?h=", wsfedOptions.Realm);
            if (wsfedOptions.RedirectToLogoffPageAfterLogoffProcess)
            {
                return wsfedOptions.Realm.EndsWith("/")
                    ? $"{wsfedOptions.Realm}{appendedString}"
                    : string.Concat(wsfedOptions.Realm, "/", appendedString);
            }
            
            return wsfedOptions.Realm;
        }

        /// <summary>
        /// Returns "" when the cookie or its loginOption sub-value is missing, never null.
        /// </summary>
        public string GetLoginOptionCookieValue(HttpContext httpContext)
        {
            string loginOptionValue = string.Empty;
            HttpCookie loginOptionsCookie = httpContext.Request.Cookies["loginOptions"];
            if (loginOptionsCookie != null)
            {
                loginOptionValue = loginOptionsCookie.Values["loginOption"] ?? string.Empty;
            }

            return loginOptionValue;
        }

        /// <summary>
        /// Milliseconds since the Unix epoch, not seconds.
        /// </summary>
        public long GetUnixUtcTimeStamp()
        {
            return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
        }

        public string GetHostIpFromRequest(HttpRequest request)
        {
            return HttpRequestExtensions.GetHostIpFromRequest(request);
        }

        /// <summary>
        /// Both public overloads pass one of catalog or method and null for the other into the
        /// private GetMethodOptions.
        /// </summary>
        public PrireNor.Defs.Authentication.AuthenticationMethod GetMethodOptions(EAuthenticationType type, AuthenticationSettings catalogObject, IAuthenticationOptionsBuilderFactory optionsBuilderFactory)
        {
            return this.GetMethodOptions(type, catalogObject, null, optionsBuilderFactory);
        }

        public PrireNor.Defs.Authentication.AuthenticationMethod GetMethodOptions(EAuthenticationType type, AuthenticationObjectMethod catalogMethod, IAuthenticationOptionsBuilderFactory optionsBuilderFactory)
        {
            return this.GetMethodOptions(type, null, catalogMethod, optionsBuilderFactory);
        }

        /// <summary>
        /// Returns "" for a missing value or one that, after trimming, starts with "index.html" in
        /// any case; e.g. " Index.html#x " gives "", while " login.aspx " gives "login.aspx".
        /// </summary>
        public string GetFormsAuthenticationRedirectLoginPage(ICollection<KeyValuePair<string, string>> optionList, string key)
        {
            var redirectLoginPage = this.GetOptionValue<string>(optionList, key);
            if (string.IsNullOrEmpty(redirectLoginPage))
            {
                return "";
            }

            redirectLoginPage = redirectLoginPage.Trim();

            if (redirectLoginPage.ToLower().StartsWith("index.html"))
            {
                return "";
            }

            return redirectLoginPage;
        }

        /// <summary>
        /// True only when a user and a non-empty domain are given and the domains differ ignoring
        /// case; a null user gives false.
        /// </summary>
        public bool TheUserNotBelongToMultipleAuthenticatorDomain(CUser user, string domain)
        {
            return user != null && !string.IsNullOrEmpty(domain) && !domain.Equals(user.Domain, StringComparison.InvariantCultureIgnoreCase);
        }

        /// <summary>
        /// Builds a new dictionary holding only SAML2-subtype authenticators; the input dictionary
        /// is left unchanged.
        /// </summary>
        public Dictionary<string, TargetAuthenticationType> FilterFedrampMultipleAuthenticators(Dictionary<string, TargetAuthenticationType> multipleAuthenticators)
        {
            return multipleAuthenticators
                .Where(authenticator => authenticator.Value.Subtype == EAuthenticationSubType.Saml2)
                .ToDictionary(authenticator => authenticator.Key, authenticator => authenticator.Value);
        }
        
        /// <summary>
        /// Only the three recognised prefix types are decrypted; any other value is returned as
        /// passed in.
        /// </summary>
        private string DecryptValue(string encryptValue)
        {
            ECryptType cryptType = Encryption.GetEncryptionPrefix(encryptValue);

            if (cryptType == ECryptType.CRYPT_4_PRIRENOR || cryptType == ECryptType.CRYPT_1_PRIRENOR || cryptType == ECryptType.CRYPT_5_PRIRENOR)
                encryptValue = Encryption.DecryptString(encryptValue);

            return encryptValue;
        }

        /// <summary>
        /// The password is encrypted twice: first by the password cryptography service, then
        /// wrapped in a forms ticket. Ticket and cookie both expire in 10 days.
        /// </summary>
        private void SetPasswordCookie(string password, HttpContext httpContext)
        {
            var passwordEncriptData = ServiceLocator.GlobalLazyComponentForLegacyCode<IPasswordCryptographyService>.Service.Encrypt(password);

            string passwordCrypt = EncryptDataForCookie(passwordEncriptData, DateTime.UtcNow.AddDays(10));
            HttpCookie passwordCookie = new HttpCookie("Password");
            passwordCookie.Path = httpContext.Request.ApplicationPath;
            passwordCookie.Values.Add("password", passwordCrypt);

            SetCookieExpiresValue(passwordCookie, DateTime.UtcNow.AddDays(10), httpContext.Request);

            SetSecurityToCookie(passwordCookie, httpContext.Request, httpContext.Request.ApplicationPath);

            httpContext.Response.Cookies.Set(passwordCookie);
        }

        /// <summary>
        /// Case-insensitive equality; a null first argument throws NullReferenceException.
        /// </summary>
        private bool StringComparator(string toBeCompared, string toCompare)
        {
            return toBeCompared.Equals(toCompare, StringComparison.InvariantCultureIgnoreCase);
        }

        #region ConfigValues

        /// <summary>
        /// Treats int and long as integers; other numeric types get no default value.
        /// </summary>
        private bool IsInteger(Type type)
        {
            return type == typeof(int) || type == typeof(Int32) || type == typeof(Int64);
        }

        /// <summary>
        /// Types other than integer, bool and string get an empty default.
        /// </summary>
        private string GetDefaultValue(Type type, string propertyName)
        {
            var value = string.Empty;
            if (IsInteger(type))
            {
                value = DefaultIntegerValue;
            }
            else if (type == typeof(bool))
            {
                value = DefaultBooleanValue;
            }
            else if (type == typeof(string))
            {
                value = this.DefaultResource(propertyName);
            }

            return value;
        }

        private string DefaultResource(string propertyName)
        {
            // Capitalises the first letter to form the resource key, e.g. "timeout" becomes
            // "AUTHOPTIONS_DefaultValue_Timeout"; a missing resource yields "", and an empty
            // property name throws from First().
            return CResources.GetResourceString(string.Format("AUTHOPTIONS_DefaultValue_{0}", propertyName.First().ToString().ToUpper() + propertyName.Substring(1)), string.Empty);
        }

        /// <summary>
        /// Replaces empty integer and string values with their defaults. Booleans also take the
        /// default when empty and are lowercased, so "True" becomes "true".
        /// </summary>
        private string GetConditionedValue(string value, Type type, string propertyName)
        {
            var defaultProperty = GetDefaultValue(type, propertyName);
            if (string.IsNullOrEmpty(value) && (IsInteger(type) || type == typeof(string)))
            {
                value = defaultProperty;
            }

            if (type == typeof(bool))
            {
                if (value.Length == 0)
                {
                    value = defaultProperty;
                }

                value = value.ToLower();
            }

            return value;
        }

        /// <summary>
        /// Returns null when the factory has no builder for the type. When no method was passed, it
        /// is looked up in the catalog by the builder's MethodName. Options are built even for a
        /// null method, but a result is produced only when a method exists.
        /// </summary>
        private AuthenticationMethod GetMethodOptions(EAuthenticationType type, AuthenticationSettings catalogObject, IAuthenticationMethod method, IAuthenticationOptionsBuilderFactory optionsBuilderFactory)
        {
            AuthenticationMethod authenticationMethod = null;
            IAuthenticationOptionsBuilder instance;
            if (optionsBuilderFactory.TryGetInstance(type, out instance))
            {
                if (method == null && catalogObject != null)
                {
                    method = GetCatalogMethod(catalogObject, instance.MethodName);
                }

                IAuthenticationOptions authenticationOptions = instance.BuildOptions(method);
                IOAuth2Options oauth2Options = instance.BuildOAuth2Options(method);

                if (method != null)
                {
                    authenticationMethod = new AuthenticationMethod(method.Type, method.Subtype, authenticationOptions, oauth2Options);
                }
            }

            return authenticationMethod;
        }

        #endregion ConfigValues
    }
}
