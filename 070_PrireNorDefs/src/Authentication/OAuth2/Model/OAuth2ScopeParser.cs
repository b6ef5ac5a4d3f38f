/*
 * Maps between OAuth2Scope enum values and their lowercase scope names through one dictionary that
 * is built on first read. ToName looks a name up by enum key. ToType scans the values
 * case-insensitively. GetAll lists every name in the dictionary's enumeration order.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace PrireNor.Defs.Authentication.OAuth2.Model
{
    public class OAuth2ScopeParser
    {
        public class Names
        {
            public static readonly string NONE = "none";
            public static readonly string LOGIN = "login";
            public static readonly string API = "api";
            public static readonly string OPENID = "openid";
            public static readonly string USER_SYNC = "usersync";
            public static readonly string ODATA_QUERY = "odataquery";
            public static readonly string RPA = "rpa";
            public static readonly string ODATA_RULES = "odatarules";
            public static readonly string ERROR_LOGS = "errorlogs";

        }

        /// <summary>
        /// Created on the first read of TypesAndNamesDictionary and then shared. Each of the nine
        /// scopes appears once, so each name maps back to exactly one enum value.
        /// </summary>
        private static Dictionary<OAuth2Scope, string> _typesAndNamesDictionary;
        public static Dictionary<OAuth2Scope, string> TypesAndNamesDictionary
        {
            get
            {
                if (_typesAndNamesDictionary == null)
                {
                    _typesAndNamesDictionary = new Dictionary<OAuth2Scope, string>()
                    {
                        {OAuth2Scope.None, Names.NONE},
                        {OAuth2Scope.Api, Names.API},
                        {OAuth2Scope.Login, Names.LOGIN},
                        {OAuth2Scope.OpenId, Names.OPENID},
                        {OAuth2Scope.UserSync, Names.USER_SYNC},
                        {OAuth2Scope.ODataQuery, Names.ODATA_QUERY},
                        {OAuth2Scope.RPA, Names.RPA},
                        {OAuth2Scope.ODataRules, Names.ODATA_RULES},
                        {OAuth2Scope.ErrorLogs, Names.ERROR_LOGS}

                    };
                }
                return _typesAndNamesDictionary;
            }
        }

        /// <summary>
        /// Returns the scope's name, or an empty string for a value with no entry, such as an
        /// integer cast to OAuth2Scope that lies outside the nine mapped values.
        /// </summary>
        public static string ToName(OAuth2Scope authType)
        {
            var result = string.Empty;

            if (TypesAndNamesDictionary.TryGetValue(authType, out result))
            {
                return result;
            }
            return string.Empty;
        }

        /// <summary>
        /// Null or empty input returns None without a lookup.
        /// </summary>
        public static OAuth2Scope ToType(string name)
        {
            var result = OAuth2Scope.None;

            if (!String.IsNullOrEmpty(name))
            {
                // When no name matches, FirstOrDefault returns a default pair whose Key is
                // default(OAuth2Scope), the enum's zero value, and not necessarily None. For
                // example, ToType("API") returns Api because the match ignores case.
                result = TypesAndNamesDictionary.FirstOrDefault((x => x.Value.Equals(name, StringComparison.OrdinalIgnoreCase))).Key;
            }
            return result;
        }

        /// <summary>
        /// Builds a new list on every call, so callers may change it without affecting the shared
        /// dictionary.
        /// </summary>
        public static List<string> GetAll()
        {
            var result = new List<string>();


            foreach (var key in TypesAndNamesDictionary.Keys)
            {
                result.Add(TypesAndNamesDictionary[key]);
            }

            return result;
        }
    }
}
