/*
 * Caches parsed XPath element trees by string key in a named MemoryCache owned by each instance.
 * Every entry gets a sliding expiration whose length in minutes comes from settings, with a
 * default when the setting is unusable.
 */
using System;
using System.Runtime.Caching;
using Prirenor.Settings;
using Prirenor.Expression.XPath.Elements;

namespace Prirenor.Expression.XPath.Cache
{
    internal class XpathParserCache
    {
        static private int _expirationInMinutes = 0;
        ObjectCache _cache= new MemoryCache("XPATHPARSER");

        internal void Add(string key, XPathElement root)
        {
            var policy = new CacheItemPolicy();
            policy.SlidingExpiration = new TimeSpan(0, GetExpirationInMinutes(),0);
            _cache.Set(key, root, policy);
        }

        /// <summary>
        /// A key that was never added or has expired returns null.
        /// </summary>
        internal XPathElement Get(string key)
        {

            return (XPathElement)_cache.Get(key);
        }

        /// <summary>
        /// Reads "XPathCacheEvictionTime" from settings and keeps the result in a static field
        /// shared by all instances; a missing or non-numeric value falls back to 5. A parsed value
        /// of zero or less is not kept, so the next call reads the settings again.
        /// </summary>
        private int GetExpirationInMinutes()
        {
            if (_expirationInMinutes > 0)
            {
                return _expirationInMinutes;
            }
            String configValue = CSettingsFactory.Settings["XPathCacheEvictionTime"];
            if (configValue == null || !Int32.TryParse(configValue, out _expirationInMinutes))
            {
                _expirationInMinutes = 5;
            }
            return _expirationInMinutes;
        }
    }
}
