using PrireNor.Authentication.Util;
using System;
using System.Web;

namespace PrireNor.Authentication.Util
{
    public class CookieSSOService : ICookieSSOService
    {
        private readonly IAuthenticationUtilities _authUtil;
        private readonly Prirenor.Metadata.Settings.ISettingsFactory _prirenorSettings;

        /// <summary>
        /// Evaluated on every access, so CreateSSOCookie reads the setting three times and its
        /// three computed dates may differ by a few ticks.
        /// </summary>
        public int SSOCookieExpirationTimeInDays { get { return GetSSOCookieExpirationTimeInDaysFromWebConfig(); } }
        public string SSOCookieName { get { return PrirenorCookies.BIZOAUTH2SSO; } }

        public CookieSSOService(IAuthenticationUtilities authUtil, Prirenor.Metadata.Settings.ISettingsFactory prirenorSettings)
        {
            this._authUtil = authUtil;
            this._prirenorSettings = prirenorSettings;
        }

        public void CreateSSOCookie(string domain, string userName, HttpContext httpContext)
        {
            // Missing either part issues no cookie and leaves any existing one untouched.
            if (string.IsNullOrEmpty(domain) || string.IsNullOrEmpty(userName))
            {
                return;
            }

            // The space before the underscore is the delimiter the reader splits on: for domain
            // corp and user jdoe the payload starts "corp\jdoe _" and reading it back yields
            // "corp\jdoe"; a user name containing a space would come back cut at that space.
            string sso = _authUtil.EncryptDataForCookie(
                $"{domain}\\{userName} _{Guid.NewGuid()}{_authUtil.GetUnixUtcTimeStamp()}", DateTime.UtcNow.AddDays(SSOCookieExpirationTimeInDays));

            // Create a new PrireNor single sign on cookie
            HttpCookie cookie = new HttpCookie(SSOCookieName)
            {
                Path = httpContext.Request.ApplicationPath,
            };
            cookie.Values.Add("value", sso);
            cookie.Expires = DateTime.UtcNow.AddDays(SSOCookieExpirationTimeInDays);
            _authUtil.SetCookieExpiresValue(cookie, DateTime.UtcNow.AddDays(SSOCookieExpirationTimeInDays), httpContext.Request);
            _authUtil.SetSecurityToCookie(cookie, httpContext.Request, httpContext.Request.ApplicationPath);
            httpContext.Response.Cookies.Set(cookie);
        }

        public string GetDomainAndUserNameFromSSOCookie(HttpContext httpContext)
        {
            string domainAndUserName = string.Empty;

            // Any exception, such as a null context, yields an empty string instead of
            // propagating.
            try
            {
                // Read the single sign on cookie
                HttpCookie cookie = httpContext.Request.Cookies[SSOCookieName];

                if (cookie != null)
                {
                    domainAndUserName = GetDomainAndUsernameFromEncriptedData(cookie.Values["value"]);
                }
            }
            catch (Exception)
            {
                domainAndUserName = string.Empty;
            }

            return domainAndUserName;
        }

        public void ClearSSOCookie(HttpContext httpContext)
        {
            // Read the single sign on cookie
            HttpCookie cookie = httpContext.Request.Cookies[SSOCookieName];

            // Verify if exist SSO cookie
            if (cookie != null)
            {
                // Expire the cookie
                _authUtil.SetCookieExpiresValue(cookie, DateTime.UtcNow.AddYears(-3), httpContext.Request);
                // Same call and arguments as in CreateSSOCookie, so the expiring copy gets the
                // same path and security treatment as the issued cookie.
                _authUtil.SetSecurityToCookie(cookie, httpContext.Request, httpContext.Request.ApplicationPath);
                httpContext.Response.Cookies.Set(cookie);
            }
        }

        public bool SSOCookieExist(HttpContext httpContext)
        {
            // Only presence is tested; the content is neither decrypted nor validated.
            return httpContext.Request.Cookies[SSOCookieName] != null;
        }

        private string GetDomainAndUsernameFromEncriptedData(string encriptedData)
        {
            string domainAndUserName = string.Empty;

            try
            {
                domainAndUserName = _authUtil.DecryptDataForCookie(encriptedData);

                if (!string.IsNullOrEmpty(domainAndUserName))
                {
                    // retieve only domain and username, since that is the information we STOREd.
                    string[] domainAndUserNameArray = domainAndUserName.Split(' ');
                    // Split always returns at least one element, so this keeps the text up to the
                    // first space.
                    domainAndUserName = domainAndUserNameArray.Length > 0 ? domainAndUserNameArray[0] : string.Empty;
                }
            }
            catch (Exception)
            {
                domainAndUserName = String.Empty;
            }

            return domainAndUserName;
        }

        private int GetSSOCookieExpirationTimeInDaysFromWebConfig()
        {
            string ssoCookieExpirationTimeInDays = _prirenorSettings.GetSetting("SSOCookieExpirationTimeInDays");

            int expirationTimeInDays;
            bool canParse = Int32.TryParse(ssoCookieExpirationTimeInDays, out expirationTimeInDays);

            // A missing or non-numeric setting gives 15 days; zero or a negative number parses and
            // is used as is, producing an expiry now or in the past.
            return canParse ? expirationTimeInDays : 15;
        }
    }
}
