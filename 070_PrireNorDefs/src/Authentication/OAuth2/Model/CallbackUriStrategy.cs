/*
 * Defines a fixed set of redirect-URI strategies as shared static instances and finds one by its
 * key. Strategies builds its list from the four static fields on first read, and Parser searches
 * that list for an exact key match.
 */
using System.Collections.Generic;

namespace PrireNor.Defs.Authentication.OAuth2.Model
{
    public static class CallbackUriStrategy
    {
        /// <summary>
        /// Stays null until Strategies is first read; the getter then fills it once and returns the
        /// same mutable list on every later read, so entries a caller adds or removes are seen by
        /// all other callers.
        /// </summary>
        private static List<Strategy> strategies = null;
        public static List<Strategy> Strategies
        {
            get
            {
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

        public static readonly Strategy WebApplication = new Strategy("WebApplication", "Web Application - Redirect URI");
        public static readonly Strategy MobileCustomUrlSchema = new Strategy("MobileCustomUrlSchema", "Mobile - Custom URL schema");
        public static readonly Strategy MobileLocalhostPort = new Strategy("MobileLocalhostPort", "Mobile - Localhost port");
        public static readonly Strategy MobileTitleBarBrowser = new Strategy("MobileTitleBarBrowser", "Mobile - Title bar of the browser");

        /// <summary>
        /// Compares keys with string.Equals, which is ordinal and case-sensitive, so
        /// "webapplication" does not match WebApplication; returns null when no key matches, and
        /// also when key is null.
        /// </summary>
        public static Strategy Parser(string key)
        {
            return Strategies.Find(x => x.Key.Equals(key));
        }
  
        public class Strategy
        {
            private string _key;
            private string _displayName;

            public Strategy(string value, string tag)
            {
                _key = value;
                _displayName = tag;
            }

            public string Key
            {
                get { return _key; }
            }

            public string DisplayName
            {
                get { return _displayName; }
            }

            /// <summary>
            /// Two strategies are equal when their keys are equal, whatever their display names;
            /// null or an object of another type is never equal.
            /// </summary>
            public override bool Equals(object obj)
            {
                if (obj == null)
                {
                    return false;
                }

                Strategy item = obj as Strategy;
                if (item == null)
                {
                    return false;
                }

                return Key.Equals(item.Key);
            }
        }
    }
}
