/*
 * Keeps, among every object of type T that the manager loads, those that at least one clause of a
 * text filter accepts. The filter is split on "or" (with spaces around it, any case), and each
 * piece is turned once into a predicate that reads its tag by reflection. All clauses are built
 * before any object is loaded, so a bad filter throws before anything is read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using Prirenor.Interfaces.MetadataManager;

namespace Prirenor.Metadata.Interfaces
{
    /// <summary>
    /// Tag look-ups on the metadata manager, as 072's handlers make them: the filter names a tag
    /// (the property of that name, any case) in clauses "tag = 'value'" (quotes optional),
    /// "tag is null" or "tag like '%text%'", joined by "or". Values compare as text, any case.
    /// </summary>
    public static class MetadataManagerTagExtensions
    {
        private static readonly Regex Or = new Regex(@"\s+or\s+", RegexOptions.IgnoreCase);
        private static readonly Regex Equal = new Regex(@"^\s*(\w+)\s*=\s*'?([^']*?)'?\s*$");
        private static readonly Regex IsNull = new Regex(@"^\s*(\w+)\s+is\s+null\s*$", RegexOptions.IgnoreCase);
        private static readonly Regex Like = new Regex(@"^\s*(\w+)\s+like\s+'%(.*)%'\s*$", RegexOptions.IgnoreCase);

        public static List<T> GetByTag<T>(this IMetadataManager manager, string filter) where T : MetadataObjectAdapter
        {
            // A null or empty filter gives one empty clause, which no pattern matches, so it
            // throws ArgumentException.
            List<Func<T, bool>> clauses = Or.Split(filter ?? string.Empty).Select(Clause<T>).ToList();
            return manager.GetAll<T>(LoadType.FullLoad).Where(item => clauses.Any(clause => clause(item))).ToList();
        }

        private static Func<T, bool> Clause<T>(string clause)
        {
            Match match;
            if ((match = IsNull.Match(clause)).Success)
            {
                PropertyInfo tag = Tag<T>(match);
                // A tag name that T lacks counts as null, so "foo is null" keeps every object.
                return item => tag == null || tag.GetValue(item) == null;
            }
            if ((match = Like.Match(clause)).Success)
            {
                PropertyInfo tag = Tag<T>(match);
                string text = match.Groups[2].Value;
                // Convert.ToString gives empty text for null. So "tag like '%%'" searches for
                // empty text, which IndexOf finds at 0 and keeps every object whose type has the
                // tag.
                return item => tag != null && (Convert.ToString(tag.GetValue(item)) ?? string.Empty).IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0;
            }
            if ((match = Equal.Match(clause)).Success)
            {
                PropertyInfo tag = Tag<T>(match);
                // "Name = 'abc'" and "Name = abc" both give abc. A null value reads as empty text,
                // so "Name = ''" matches nulls.
                string value = match.Groups[2].Value;
                return item => tag != null && string.Equals(Convert.ToString(tag.GetValue(item)), value, StringComparison.OrdinalIgnoreCase);
            }
            throw new ArgumentException("Unsupported tag filter: " + clause, nameof(clause));
        }

        private static PropertyInfo Tag<T>(Match match)
        {
            // Null when T has no public instance property of that name; the predicates above
            // handle that case.
            return typeof(T).GetProperty(match.Groups[1].Value, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
        }
    }
}
