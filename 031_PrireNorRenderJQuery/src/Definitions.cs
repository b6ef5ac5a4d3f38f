/*
 * Request parameter names and the cache map key used by the page cache code; for example,
 * PAGECACHE_REUSEID marks a request that replays an existing page cache.
 */
using System;

namespace PrireNor.Render.JQuery
{
    internal class Definitions
    {

        public static String PAGECACHE_PAGECACHEMAPKEY = "PAGECACHE_PAGECACHEMAPKEY";
        public static String PAGECACHE_PAGECACHEID = "h_pageCacheId";
        public static String PAGECACHE_USESAMEPAGECACHE = "h_isrefresh";
        public static String PAGECACHE_REUSEID = "h_mustReusePageCacheId";
        public static String PAGECACHE_REUSEPAGECACHEID = "h_reusePageCacheId";
    }
}
