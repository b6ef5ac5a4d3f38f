using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using Prirenor.Interfaces.MetadataManager;
using Prirenor.Metadata;
using Prirenor.Metadata.Interfaces;

namespace PrireNor.WFES.Messaging
{
    /// <summary>
    /// The tag look-up CMailer makes on the metadata manager (as an extension: the manager's
    /// interface has no such member). The filter has the form "tag like '%text%'": the objects of
    /// the type whose tag (the property of that name, any case) contains the text.
    /// </summary>
    internal static class MetadataManagerTagExtensions
    {
        private static readonly Regex LikeFilter = new Regex(@"^\s*(\w+)\s+like\s+'%(.*)%'\s*$", RegexOptions.IgnoreCase);

        internal static List<T> GetByTag<T>(this IMetadataManager manager, string filter) where T : MetadataObjectAdapter
        {
            Match match = LikeFilter.Match(filter ?? string.Empty);
            if (!match.Success)
            {
                throw new ArgumentException("Unsupported tag filter: " + filter, nameof(filter));
            }

            PropertyInfo tag = typeof(T).GetProperty(match.Groups[1].Value, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
            if (tag == null)
            {
                return new List<T>();
            }

            string text = match.Groups[2].Value;
            return manager.GetAll<T>(LoadType.FullLoad)
                          .Where(item => (Convert.ToString(tag.GetValue(item)) ?? string.Empty).Contains(text))
                          .ToList();
        }
    }
}
