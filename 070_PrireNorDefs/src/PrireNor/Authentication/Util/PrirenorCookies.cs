/*
 * Holds the cookie names used by authentication as static strings and also exposes them together
 * as one list.
 */
using System.Collections.Generic;

namespace PrireNor.Authentication.Util
{
    public static class PrirenorCookies
    {
        /// <summary>
        /// Returns the shared list itself, not a copy, so a caller that changes it changes it for
        /// every later caller.
        /// </summary>
        public static List<string> GetAllCookieNames()
        {
            return names;
        }

        public static readonly string BZAUTH = ".BZAUTH";
        public static readonly string BZOAUTH2 = ".BZOAUTH2";
        public static readonly string PASSWORD = "Password";
        public static readonly string PRIRENOR_DEFAULT_WIDGET = "BIZAGIDEFAULTWIDGET";
        public static readonly string LOGIN_OPTIONS = "loginOptions";
        public static readonly string BIZOAUTH2SSO = ".BIZOAUTH2SSO";
        public static readonly string BIZCSRF = ".BIZCSRF";
        /// <summary>
        /// Authentication cookie related to MultiFactor Authentication feature.
        /// </summary>
        public static readonly string BZAUTHVER = ".BZAUTHMFA";

        /// <summary>
        /// Static initializers run in text order, so this list must stay below the name fields. If
        /// it were moved above them, it would be filled with nulls.
        /// </summary>
        private static readonly List<string> names = new List<string>() { 
            BZAUTH,
            BZOAUTH2,
            PASSWORD,
            PRIRENOR_DEFAULT_WIDGET,
            LOGIN_OPTIONS,
            BIZOAUTH2SSO,
            BIZCSRF,
            BZAUTHVER
            };
    }
}
