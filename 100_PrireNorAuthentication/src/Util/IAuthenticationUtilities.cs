/*
 * Declares the shared helpers that authenticators use. They cover typed option lookups from
 * key/value lists and cookie expiry, security and encryption. They also cover splitting domain and
 * username, looking up users for authentication, building SAML2, OAuth2 and WS-Federation redirect
 * URLs, making HTTP GET and POST calls, and resolving catalog methods.
 */
using Prirenor.MD.Services.Forms;
using Prirenor.Metadata.Authentication;
using Prirenor.Metadata.Security.Authentication;
using PrireNor.Authentication.Options.Build;
using PrireNor.Defs.Authentication;
using PrireNor.Defs.Authentication.Multiple;
using PrireNor.Defs.Authentication.OAuth2;
using PrireNor.Organization;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using System.Web;

namespace PrireNor.Authentication.Util {
    public interface IAuthenticationUtilities {
        T GetOptionValue<T>(ICollection<KeyValuePair<string, string>> optionList, string key);
        /// <summary>
        /// This overload gives the caller a fallback value for a missing key; the overload above
        /// leaves that case to the implementation.
        /// </summary>
        T GetOptionValue<T>(ICollection<KeyValuePair<string, string>> optionList, string key, T defaultValue);

        string GetPasswordTypeOptionValue(ICollection<KeyValuePair<string, string>> optionList, string key);

        byte[] GetByteArray(string encodedString);

        bool MethodNameComparator(AuthenticationMethod method, EAuthenticationType authenticationType);

        IAuthenticationMethod GetCatalogMethod(AuthenticationSettings catalogObject, string methodName);

        void SetCookieExpiresValue(HttpCookie cookie, DateTime expires, HttpRequest request);

        DateTime GetCookieExpires(HttpCookie cookie);

        void RemovePasswordCookie(HttpContext httpContext);

        /// <summary>
        /// EncryptData and EncryptDataForCookie both take an expiration with the value;
        /// DecryptDataForCookie takes only the encrypted text.
        /// </summary>
        string EncryptData(string value, DateTime expiration);

        string EncryptDataForCookie(string value, DateTime expiration);

        string DecryptDataForCookie(string encryptedData);

        /// <summary>
        /// ExtractDomain and ExtractUsername split one combined domain-and-username string, the
        /// same form that UserExist(string) accepts.
        /// </summary>
        string ExtractDomain(string domainAndUsername);

        string ExtractUsername(string domainAndUsername);

        bool UserExist(string domainAndUsername);

        bool UserExist(string domain, string username);

        CUser GetUserForAuthentication(string domain, string username);
        /// <summary>
        /// Returns the user through an out parameter with a bool result, for callers that branch on
        /// whether the lookup succeeded.
        /// </summary>
        bool TryGetUserForAuthentication(string domain, string username, out CUser cUser);

        CUser GetUserForAuthentication(Guid guidUser);

        bool IsEmailValidFormat(string address);

        void SetLoginOptionsCookies(string domain,
                                    string username,
                                    string password,
                                    string loginOption,
                                    HttpContext httpContext);

        string GetSaml2HttpSessionId(HttpContext httpContext);

        /// <summary>
        /// Both HTTP helpers return a Task, so callers must await the response message.
        /// </summary>
        Task<HttpResponseMessage> HttpRequestWithPostMethod(string url, string bodyData);

        Task<HttpResponseMessage> HttpRequestWithGetMethod(string url);

        void SetSecurityToCookie(HttpCookie cookie,
                                 HttpRequest request,
                                 string path);

        string GetSaml2RedirectUrl(SamlFederateOptions saml2Options);

        string GetOAuth2AzureRedirectUrl(ADAzureOAuth2Properties oauth2Options);

        string GetOAuth2PrirenorRedirectUrl(PrirenorOAuth2Properties oauth2Options);

        string GetWSFederationRedirectUrl(WSFederateOptions wsfedOptions);

        string GetLoginOptionCookieValue(HttpContext httpContext);

        long GetUnixUtcTimeStamp();

        string GetHostIpFromRequest(HttpRequest request);
        /// <summary>
        /// Resolves method options either from the whole settings catalog or, in the overload
        /// below, from one catalog method, using the given options builder factory.
        /// </summary>
        AuthenticationMethod GetMethodOptions(EAuthenticationType type,
                                              AuthenticationSettings catalogObject,
                                              IAuthenticationOptionsBuilderFactory optionsBuilderFactory);
        AuthenticationMethod GetMethodOptions(EAuthenticationType type, AuthenticationObjectMethod catalogMethod, IAuthenticationOptionsBuilderFactory optionsBuilderFactory);

        string GetFormsAuthenticationRedirectLoginPage(ICollection<KeyValuePair<string, string>> optionList, string key);

        bool TheUserNotBelongToMultipleAuthenticatorDomain(CUser user, string domain);

        /// <summary>
        /// Takes a map from name to target authentication type and returns a map of the same shape.
        /// </summary>
        Dictionary<string, TargetAuthenticationType> FilterFedrampMultipleAuthenticators(Dictionary<string, TargetAuthenticationType> multipleAuthenticators);
    }
}
