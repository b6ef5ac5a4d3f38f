/*
 * Defines the four ways a client can receive the authorization callback, each a Strategy with a
 * key and a display name. Strategies builds a list of the four on first access and then returns
 * that same list. Parser searches it for the strategy whose key equals the given string.
 */
using System;
using System.Collections.Generic;

namespace PrireNor.OAuth2.Model
{
    public static class CallbackUriStrategy
    {
        public static readonly Strategy WebApplication = new Strategy("WebApplication", "Web Application - Redirect URI");
        public static readonly Strategy MobileCustomUrlSchema = new Strategy("MobileCustomUrlSchema", "Mobile - Custom URL schema");
        public static readonly Strategy MobileLocalhostPort = new Strategy("MobileLocalhostPort", "Mobile - Localhost port");
        public static readonly Strategy MobileTitleBarBrowser = new Strategy("MobileTitleBarBrowser", "Mobile - Title bar of the browser");
        private static List<Strategy> strategies;
        public static List<Strategy> Strategies {
            get {
                if (strategies == null)
                {
                    strategies = new List<Strategy>();
                    strategies.Add(WebApplication);
                    strategies.Add(MobileCustomUrlSchema);
                    strategies.Add(MobileLocalhostPort);
                    strategies.Add(MobileTitleBarBrowser);
                }
                return strategies;
            }
        }
        public static Strategy Parser(string key) {
            // The match is ordinal and case-sensitive, and a null or unknown key yields null; e.g.
            // "webapplication" finds nothing while "WebApplication" returns WebApplication.
            return Strategies.Find(x => x.Key.Equals(key));
        }
        public class Strategy
        {
            private string _key;
            private string _displayName;

            /// <summary>
            /// value becomes Key and tag becomes DisplayName.
            /// </summary>
            public Strategy(string value, string tag)
            {
                _key = value;
                _displayName = tag;
            }

            public string Key { get { return _key; } }
            public string DisplayName { get { return _displayName;  } }

            public override bool Equals(object obj)
            {
                if (obj == null)
                {
                    return false;
                }

                Strategy strategyToCompare = obj as Strategy;
                if ((object)strategyToCompare == null)
                {
                    return false;
                }

                // Two strategies are equal when their keys match ordinally, whatever their display
                // names.
                return Key.Equals(strategyToCompare.Key);
            }
        }
    }
}
