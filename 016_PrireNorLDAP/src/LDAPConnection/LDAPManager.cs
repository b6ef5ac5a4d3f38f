/*
 * Reads every entry that a filter matches on a directory server and returns each one as a user
 * holding its attributes as lists of strings. GetLDAPUsers first normalises the server URL. It
 * then binds either anonymously or with the configured account and runs a paged search. That
 * search loads the account attribute plus one attribute per claim, and each returned property is
 * copied value by value into an LDAPUser. GetFilter chooses the search filter.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.DirectoryServices;
using Prirenor.LDAPConnection.Entities.VO;

namespace Prirenor.LDAPConnection
{
    /// <summary>
    /// Reads the user entries of a directory through System.DirectoryServices.
    /// </summary>
    public class LDAPManager
    {
        private const string DEFAULT_FILTER = "(&(objectClass=user)(objectCategory=Person))";
        /// <summary>
        /// A nonzero PageSize makes FindAll ask the server for results in pages of 1000, so the
        /// search can return more entries than a single page.
        /// </summary>
        private const int PAGE_SIZE = 1000;

        /// <summary>
        /// Every entry the filter finds, with the account attribute and the mapped attributes.
        /// A filter starting with "F:" is used as written after it; an empty filter, or the
        /// default person filter written another way, becomes the default person filter.
        /// </summary>
        public IList<ILDAPUser> GetLDAPUsers(LDAPConfiguration configuration)
        {
            var users = new List<ILDAPUser>();
            var url = configuration.UrlServer;
            if (url.Length >= 4)
            {
                url = url.Substring(0, 4).ToUpper() + url.Substring(4);
            }

            // The connection binds anonymously when either the user name or the password is empty,
            // so credentials are used only when both are given.
            using (var entry = string.IsNullOrEmpty(configuration.UserName) || string.IsNullOrEmpty(configuration.Password)
                ? new DirectoryEntry(url, null, null, AuthenticationTypes.Anonymous)
                : new DirectoryEntry(url, configuration.UserName, configuration.Password))
            using (var searcher = new DirectorySearcher(entry))
            {
                searcher.Filter = GetFilter(configuration.Filter);
                searcher.PageSize = PAGE_SIZE;
                searcher.PropertiesToLoad.Add(configuration.UserAccountProperty);
                if (configuration.Claims != null)
                {
                    foreach (var claim in configuration.Claims)
                    {
                        // Each claim's value is an attribute name to load; the claim keys take no
                        // part in the search.
                        searcher.PropertiesToLoad.Add(claim.Value);
                    }
                }

                using (var results = searcher.FindAll())
                {
                    foreach (SearchResult result in results)
                    {
                        var user = new LDAPUser();
                        // Every property in the result is copied, not only the requested ones, and
                        // each keeps its directory name as the attribute key.
                        foreach (DictionaryEntry property in result.Properties)
                        {
                            var values = new List<string>();
                            foreach (var value in (ResultPropertyValueCollection)property.Value)
                            {
                                values.Add(value.ToString());
                            }
                            user.AddAttribute(property.Key.ToString(), values);
                        }
                        users.Add(user);
                    }
                }
            }

            return users;
        }

        private static string GetFilter(string filter)
        {
            // The prefix check is case-sensitive: "F:(cn=a*)" yields "(cn=a*)", while "f:(cn=a*)"
            // falls through to the checks below.
            if (filter != null && filter.StartsWith("F:"))
            {
                return filter.Substring(2);
            }

            // Spaces are removed and case is ignored only for this comparison, so "(&
            // (objectclass=user) (objectCategory=person))" is replaced by the default filter. A
            // null or empty filter also gets the default.
            if (string.IsNullOrEmpty(filter) || filter.Replace(" ", "").Equals(DEFAULT_FILTER, StringComparison.InvariantCultureIgnoreCase))
            {
                return DEFAULT_FILTER;
            }

            return filter;
        }
    }
}
