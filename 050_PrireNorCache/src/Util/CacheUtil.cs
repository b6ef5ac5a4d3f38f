using System;
using System.Collections.Generic;
using System.Collections.Specialized;

namespace PrireNor.Cache.Util
{
    public static class CacheUtil
    {
        /// <summary>
        /// Gets the cache query string key.
        /// </summary>
        /// <param name="nvKeyValuesList">The nv key values list.</param>
        /// <param name="userId">The user id.</param>
        /// <returns></returns>
        public static string GetCacheQueryStringKey(NameValueCollection nvKeyValuesList, int userId)
        {
            // A null collection yields an empty key.
            if (null == nvKeyValuesList)
                return string.Empty;
            string cacheKey = "";
            foreach (string key in nvKeyValuesList.Keys)
            {
                // Pagination does not change the rows returned, so "pag" is left out of the key.
                if (key != null && key.ToLower().Equals("pag"))
                    continue; //pag filter is used only to pagination, it not implies more result (more rows), for this reason it is exluded of the cache key

                if (nvKeyValuesList[key].Length > 0)
                {
                    string valueToUse = nvKeyValuesList[key];
                    // Strips one leading and one trailing comma, so ",1,2," becomes "1,2" and ","
                    // becomes empty and is skipped.
                    if (valueToUse.StartsWith(","))
                        valueToUse = valueToUse.Substring(1);
                    if (valueToUse.EndsWith(","))
                        valueToUse = valueToUse.Remove(valueToUse.Length - 1, 1);

                    if (valueToUse.Length == 0)
                        continue;
                    // Pairs follow the collection's key order, so the same pairs in a different
                    // order give a different key.
                    cacheKey += key + "=" + valueToUse + "&";
                }
            }
            //I18n: For both versions of the session object (session and cache object). Use the i18n as a suffix
            if (cacheKey.Length > 0)
                cacheKey += string.Format("h_culture={0}&", System.Threading.Thread.CurrentThread.CurrentUICulture.Name);
            //Verify when there is not *h_idUser* filter to add it, in order to diferentiate between common user
            //and admin user screens
            if (cacheKey.Length > 0 && cacheKey.IndexOf("h_idUser=") == -1)
                cacheKey += "h_idUser=" + userId;
            else if (cacheKey.Length > 0 && cacheKey.EndsWith("&"))
                cacheKey = cacheKey.Remove(cacheKey.Length - 1, 1);

            return cacheKey;
        }

    }
}
