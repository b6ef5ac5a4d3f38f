/*
 * Keeps parsed XPath element trees by key so later lookups can reuse them. The first tree stored
 * for a key wins, and later Adds for that key are ignored. Get returns null for an unknown key, so
 * a null result means "not cached yet".
 */
using Prirenor.Cloud.Catalog.Common.XPath.Elements;
using System.Collections.Generic;

namespace Prirenor.Cloud.Catalog.Common.XPath.Cache
{
    internal class XpathParserCache
    {
        internal Dictionary<string, XPathElement> cache = new Dictionary<string, XPathElement>();

        internal void Add(string key, XPathElement root)
        {
            if (cache.ContainsKey(key))
            {
                return;
            }
            cache.Add(key, root);
        }

        internal XPathElement Get(string key)
        {
            XPathElement result;
            if (cache.TryGetValue(key, out result))
            {
                return result;
            }
            return null;
        }
    }
}
