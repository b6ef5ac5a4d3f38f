/*
 * Declares marker attributes for parameters and methods, plus a method attribute that caches route
 * responses in its own in-memory cache keyed by URL and request body. The cache attribute's Put
 * stores a deep copy of a response's value and count, and Get hands back a fresh deep copy, so
 * neither the caller nor the cache can change the other's JSON.
 */
using System;

namespace Prirenor.oData.Core.Routing
{
    [AttributeUsage(AttributeTargets.Parameter, Inherited = false)]
    public class oDataExtraProperties : Attribute
    {
    }


    [AttributeUsage(AttributeTargets.Parameter, Inherited = false)]
    public class oDataTotalCount : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Method, Inherited = false)]
    public class oDataUnsupportedFilter : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Method, Inherited = false)]
    public class oDataUnsupportedSearch : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Method, Inherited = false)]
    public class oDataCache : Attribute
    {
        public int Minutes { get; set; } = 5;
       
        public oDataCache(int minutes = 5)
        {
            Minutes = minutes;
            // The sliding expiration is fixed here from the constructor argument; with minutes 10,
            // an entry stays while it is read at least every 10 minutes.
            this._policy = new System.Runtime.Caching.CacheItemPolicy()
            {
                SlidingExpiration = new TimeSpan(0, Minutes, 0)
            };
        }

        System.Runtime.Caching.CacheItemPolicy _policy;
        System.Runtime.Caching.MemoryCache _cache = new System.Runtime.Caching.MemoryCache("ODATA", null);

        

        internal oDataRouteResponse Get(string url, Newtonsoft.Json.Linq.JObject body)
        {
            var key = GenerateKey(url, body);
            var data = (oDataRouteResponse)_cache.Get(key);

            // A miss returns null; a hit rebuilds only Value and Count, so Url, ManageQueryOptions
            // and ExtraProperties come back unset.
            if (data == null)
                return null;
            else
                return new oDataRouteResponse
                {
                    Value = data.Value.DeepClone(),
                    Count = data.Count
                };
        }

        internal void Put(string url, Newtonsoft.Json.Linq.JObject body, oDataRouteResponse response)
        {
            var key = GenerateKey(url, body);
            // Value must be non-null, because it is deep-cloned before storing.
            var data = new oDataRouteResponse
            {
                Value = response.Value.DeepClone(),
                Count = response.Count
            };

            _cache.Set(key, data, _policy);
        }

        internal long Count()
        {
            return _cache.GetCount();
        }

        /// <summary>
        /// For url "Items" and a null body the key is "Items?".
        /// </summary>
        private string GenerateKey(string url, Newtonsoft.Json.Linq.JObject body)
        {
            // The key is the URL plus the compact JSON text of the body, so identical JSON bodies map to
            // the same entry.
            return url + "?" + body?.ToString(Newtonsoft.Json.Formatting.None);
        }
    }

}
