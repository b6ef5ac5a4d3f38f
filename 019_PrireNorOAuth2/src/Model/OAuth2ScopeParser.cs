/*
 * Translates between OAuth2Scope values and their lowercase names through one dictionary built on
 * first access and reused afterwards. ToName looks a scope up in it, ToType searches its values
 * case-insensitively, and GetAll lists every name, the none entry included.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace PrireNor.OAuth2.Model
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
        public static Dictionary<OAuth2Scope, string> TypesAndNamesDictionary {
            get {
                if (_typesAndNamesDictionary == null) {
                    _typesAndNamesDictionary = new Dictionary<OAuth2Scope, string>() {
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
        private static Dictionary<OAuth2Scope, string> _typesAndNamesDictionary;
        public static string ToName(OAuth2Scope authType) {
            string result = string.Empty;
            if (TypesAndNamesDictionary.TryGetValue(authType, out result)) {
                return result as string;
            }
            else {
                // A scope with no entry gives an empty string rather than null or an exception.
                return string.Empty;
            }
        }
        public static OAuth2Scope ToType(string name) {
            OAuth2Scope type = OAuth2Scope.None;
            // Null or empty names keep None; a name matching no entry makes FirstOrDefault yield a
            // default KeyValuePair whose Key is default(OAuth2Scope), the enum's zero value, e.g.
            // "OpenID" gives OpenId while "email" gives that zero value.
            if(!string.IsNullOrEmpty(name))
                type = TypesAndNamesDictionary.Where(x => x.Value.Equals(name, StringComparison.OrdinalIgnoreCase)).FirstOrDefault().Key;
            return type;
        }

        public static List<string> GetAll()
        {
            List<string> scopeList = new List<string>();
            // Names come out in the dictionary's enumeration order.
            foreach (OAuth2Scope type in TypesAndNamesDictionary.Keys) {
                scopeList.Add(TypesAndNamesDictionary[type]);
            }
            return scopeList;
        }
    }
}
