using Prirenor.UtilCommon.Security.Cryptography;
using System;
using System.Linq;
using System.Security.Principal;
using System.Text;
using System.Web;
using System.Web.Security;

namespace PrireNor.Defs.Authentication
{
    public class AuthenticationTools
    {
        public static readonly string ERROR_PAGE = "auth-error.html";

        /// <summary>
        /// Passes an empty assertion id, so the resulting URL carries no assertionId parameter.
        /// </summary>
        public static string GenerateAuthenticationUriError(AuthErrorResponse error, HttpContext httpContext, string hrefer)
        {
            return GenerateAuthenticationUriError(error, httpContext, hrefer, "");
        }
        public static string GenerateAuthenticationUriError(AuthErrorResponse error, HttpContext httpContext, string hrefer, string assertionId)
        {
            // A null error falls back to state "500". The overloads below it also accept a null
            // error.
            return GenerateAuthenticationUriError(error != null ? error.State : "500", error, httpContext, hrefer, assertionId);
        }
        /// <summary>
        /// Domain and username are passed empty, so they turn into the unknow_domain and
        /// unknow_username placeholders in the final URL.
        /// </summary>
        public static string GenerateAuthenticationUriError(string state, AuthErrorResponse error, HttpContext httpContext, string hrefer)
        {
            return GenerateAuthenticationUriError(state, "", "", error, httpContext, hrefer, "");
        }
        public static string GenerateAuthenticationUriError(string state, AuthErrorResponse error, HttpContext httpContext, string hrefer, string assertionId)
        {
            return GenerateAuthenticationUriError(state, "", "", error, httpContext, hrefer, assertionId);
        }
        public static string GenerateAuthenticationUriError(string state, string domain, string username, AuthErrorResponse error, HttpContext httpContext, string hrefer)
        {
            return GenerateAuthenticationUriError(state, domain, username, error, httpContext, hrefer, "");
        }
        public static string GenerateAuthenticationUriError(string state, string domain, string username, AuthErrorResponse error, HttpContext httpContext, string hrefer, string assertionId)
        {
            // A null error gives an empty error name and description and an http_status_code of
            // 500.
            return GenerateAuthenticationUriError(state, domain, username, error?.Name, error != null ? (int)error.HttpStatusCode : 500, error?.ErrorDescription, httpContext, hrefer, assertionId);
        }
        public static string GenerateAuthenticationUriError(string state, string domain, string username, string errorName, int errorHttpStatusCode, string errorErrorDescription, HttpContext httpContext, string hrefer, string assertionId)
        {
            // The domain argument itself goes through ExtractDomain, so only the part before a
            // backslash or after an @ survives: "corp\jdoe" gives "corp", but a plain "corp" gives
            // an empty domain. Only a null or empty argument becomes "unknow_domain".
            domain = !string.IsNullOrEmpty(domain) ? HttpUtility.UrlEncode(AuthenticationTools.ExtractDomain(domain)) : "unknow_domain";
            // Likewise "corp\jdoe" gives "jdoe", and a plain value is kept as it is.
            username = !string.IsNullOrEmpty(username) ? HttpUtility.UrlEncode(AuthenticationTools.ExtractUsername(username)) : "unknow_username";
            errorErrorDescription = !string.IsNullOrEmpty(errorErrorDescription) ? HttpUtility.UrlEncode(errorErrorDescription) : "";
            errorName = !string.IsNullOrEmpty(errorName) ? HttpUtility.UrlEncode(errorName) : "";

            StringBuilder uriBuilder = new StringBuilder();

            // GetFullApplicationUrl ends without a slash, so the separator is added here before
            // the page name.
            uriBuilder.Append(GetFullApplicationUrl(httpContext));
            uriBuilder.Append("/");
            uriBuilder.Append(AuthenticationTools.ERROR_PAGE);
            // The error, http_status_code and error_description parameters are always written,
            // even when empty; state, hrefer and assertionId are written only when present.
            uriBuilder.Append("?error=");
            uriBuilder.Append(errorName);

            if (!string.IsNullOrEmpty(state))
            {
                state = HttpUtility.UrlEncode(state);
                uriBuilder.Append("&state=");
                uriBuilder.Append(state);
            }

            uriBuilder.Append("&http_status_code=");
            uriBuilder.Append(errorHttpStatusCode);
            uriBuilder.Append("&error_description=");
            uriBuilder.Append(errorErrorDescription);

            // hrefer and assertionId are appended as given, without the URL encoding applied to
            // the other values.
            if (hrefer != null)
            {
                uriBuilder.Append("&hrefer=");
                uriBuilder.Append(hrefer.ToString());
            }

            string domainAndUsername = "";
            // Example: domain "corp\jdoe" and username "jdoe" give "corp\jdoe". If the domain came
            // back empty from ExtractDomain, only the username is used.
            if (!string.IsNullOrEmpty(domain) && !string.IsNullOrEmpty(username))
            {
                domainAndUsername = $"{domain}\\{username}";
            }
            else if (!string.IsNullOrEmpty(username))
            {
                domainAndUsername = username;
            }
            uriBuilder.Append("&domainAndUsername=");
            uriBuilder.Append(domainAndUsername);

            if (!string.IsNullOrEmpty(assertionId))
            {
                uriBuilder.Append("&assertionId=");
                uriBuilder.Append(assertionId);
            }

            return uriBuilder.ToString();
        }
        public static string GetFullApplicationUrl(HttpContext httpContext)
        {
            StringBuilder fullUrlBuilder = new StringBuilder();
            fullUrlBuilder.Append(httpContext.Request.Url.Scheme);
            fullUrlBuilder.Append("://");
            fullUrlBuilder.Append(httpContext.Request.Url.Host);

            if (httpContext.Request.Url.Port != 80 && httpContext.Request.Url.Port != 443)
            {
                fullUrlBuilder.Append(":");
                fullUrlBuilder.Append(httpContext.Request.Url.Port);
            }

            if (!string.IsNullOrEmpty(httpContext.Request.ApplicationPath) && httpContext.Request.ApplicationPath != "/")
            {
                fullUrlBuilder.Append(httpContext.Request.ApplicationPath);
            }

            return fullUrlBuilder.ToString();
        }

        public static string GetFullApplicationUrl(Uri uri)
        {
            StringBuilder fullUrlBuilder = new StringBuilder();
            fullUrlBuilder.Append(uri.Scheme);
            fullUrlBuilder.Append("://");
            fullUrlBuilder.Append(uri.Host);

            if (uri.Port != 80 && uri.Port != 443)
            {
                fullUrlBuilder.Append(":");
                fullUrlBuilder.Append(uri.Port);
            }
            fullUrlBuilder.Append(uri.LocalPath);

            return fullUrlBuilder.ToString();
        }

        /// <summary>
        /// Returns milliseconds since the Unix epoch as a double, worked out from raw ticks, so the
        /// Kind of the input is ignored and a local time is counted as if it were UTC. One day
        /// after the epoch gives 86400000.
        /// </summary>
        public static double GetUnixTime(DateTime dateTime)
        {
            TimeSpan unixEpoch = new TimeSpan(new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).Ticks);
            TimeSpan dateStartTime = new TimeSpan(dateTime.Ticks) - unixEpoch;
            return dateStartTime.TotalMilliseconds;
        }

        /// <summary>
        /// Hashes the UTF-8 bytes of the input with ChecksumUtils.SHA256Sum and upper-cases the
        /// result; a null input throws in GetBytes.
        /// </summary>
        public static string CreateSHA256Hash(string input)
        {
            return ChecksumUtils.SHA256Sum(System.Text.Encoding.UTF8.GetBytes(input)).ToUpper();
        }

        public static string ExtractDomain(string domainAndUsername)
        {
            string domain = string.Empty;
            if (!(domainAndUsername == null))
            {
                if (System.Linq.Enumerable.Contains<char>(domainAndUsername, '\\'))
                {
                    string[] array = domainAndUsername.Split(new char[]{
                '\\'});
                    domain = ((array.Length == 2 || array.Length == 3) ? array[0] : string.Empty);
                }
                else if (System.Linq.Enumerable.Contains<char>(domainAndUsername, '@'))
                {
                    string[] array2 = domainAndUsername.Split(new char[]{
                '@'});
                    domain = ((array2.Length == 2) ? array2[1] : string.Empty);
                }
            }
            return domain;
        }

        /// <summary>
        /// Mirrors ExtractDomain: "corp\jdoe" gives "jdoe", "a\b\c" gives "b\c", and four or more
        /// parts return the whole input. For @ the first part is taken whenever there are two or
        /// more parts, so "a@b@c" gives "a" here even though ExtractDomain returns an empty domain
        /// for it. Null gives an empty string.
        /// </summary>
        public static string ExtractUsername(string domainAndUsername)
        {
            string username = string.Empty;
            if (!(domainAndUsername == null))
            {
                if (System.Linq.Enumerable.Contains<char>(domainAndUsername, '\\'))
                {
                    string[] array = domainAndUsername.Split(new char[]{
                '\\'});
                    username = ((array.Length == 2) ? array[1] : ((array.Length == 3) ? (array[1] + "\\" + array[2]) : domainAndUsername));
                }
                else if (System.Linq.Enumerable.Contains<char>(domainAndUsername, '@'))
                {
                    string[] array2 = domainAndUsername.Split(new char[]{
                '@'});
                    username = ((array2.Length >= 2) ? array2[0] : domainAndUsername);
                }
                else
                {
                    username = domainAndUsername;
                }
            }
            return username;
        }

        public static string DecryptDataForCookie(string encryptedData)
        {
            // Reads a value stored as a forms-authentication ticket; the payload is the ticket's
            // Name.
            FormsAuthenticationTicket ticket = FormsAuthentication.Decrypt(encryptedData);
            return ticket.Name;

        }

        /// <summary>
        /// Matching is case-insensitive, and null or empty input returns the default without
        /// parsing. Enum.TryParse also accepts numeric strings, so "7" parses to (TEnum)7 even when
        /// no member has that value.
        /// </summary>
        public static TEnum ParseEnum<TEnum>(string value, TEnum defaultValue) where TEnum : struct
        {
            if (string.IsNullOrEmpty(value))
            {
                return defaultValue;
            }

            TEnum result = default(TEnum);
            return Enum.TryParse(value, true, out result) ? result : defaultValue;
        }
        /// <summary>
        /// The integer is parsed through its string form, so any integer value succeeds as a
        /// numeric parse.
        /// </summary>
        public static TEnum ParseEnum<TEnum>(int value, TEnum defaultValue) where TEnum : struct
        {
            return ParseEnum(value.ToString(), defaultValue);
        }

        public static string GetDomainAndUsernameFromPrincipal(IPrincipal principal)
        {
            string username = "";
            if (principal != null && principal.Identity != null && principal.Identity.Name != null)
            {
                // Split always returns at least one element, so the first token is taken. For
                // "corp\jdoe s1" the result is "corp\jdoe", and a name of only spaces gives "".
                string[] domainUserAndSession = principal.Identity.Name.Trim().Split(' ');
                username = domainUserAndSession.Length == 0 ? principal.Identity.Name.Trim() : domainUserAndSession[0];
            }
            return username;
        }
        public static string GetUserSessionIdFromPrincipal(IPrincipal principal)
        {
            string sessionId = null;
            // No Trim here, unlike the method above, so a leading space shifts the tokens: " a b"
            // gives "a". A name without a space returns null.
            string[] domainUserAndSession = principal?.Identity?.Name?.Split(' ');
            if (domainUserAndSession != null && domainUserAndSession.Length >= 2)
            {
                sessionId = domainUserAndSession[1];
            }
            return sessionId;
        }

        public static void CreatePrincipal(string domain, string username, string userSessionId, HttpContext httpContext)
        {
            httpContext.User = CreatePrincipal(domain, username, userSessionId);
        }

        public static IPrincipal CreatePrincipal(string domain, string username, string userSessionId)
        {
            IPrincipal principal = new GenericPrincipal(new GenericIdentity($"{domain}\\{username}" + " " + userSessionId), null);
            return principal;
        }

        public static bool IsEmailValidFormat(string address)
        {
            bool valid = false;
            try
            {
                // The @ check comes before MailAddress, so a value without @ returns false without
                // being parsed; a FormatException from parsing also gives false.
                if (!string.IsNullOrEmpty(address) && address.Contains("@"))
                {
                    var mailTo = new System.Net.Mail.MailAddress(address);
                    valid = !string.IsNullOrEmpty(mailTo.Address);
                }
            }
            catch (FormatException)
            {
                valid = false;
            }

            return valid;
        }
    }
}
