/*
 * Tests the cache manager that CacheFactory returns for a configuration asking for the local
 * cache. It computes a value on a miss, returns the stored value on a hit, forgets entries on
 * Delete or CleanAllCache, does not keep a failed factory call, and checks the arguments to Put.
 * Each test uses a fresh GUID key, so entries never collide even if the factory hands every test
 * the same cache.
 */
using System;
using Prirenor.Cloud.Catalog.Common.Configuration.Interface;
using Prirenor.Cloud.Catalog.Server.Common.Cache;
using Xunit;

namespace Prirenor.Cloud.Catalog.Server.Common.Tests
{
    public class CatalogCacheTests
    {
        /// <summary>
        /// Only UseLocalCache is set; every other setting is null, which is all the factory needs
        /// here to pick the local cache.
        /// </summary>
        private class LocalCacheConfiguration : ICacheConfiguration
        {
            public bool UseLocalCache => true;
            public string CacheConnectionString => null;
            public object SmtpConfiguration => null;
            public string EmailsCatalogGroup => null;
            public string Server => null;
        }

        // The server's cache as CacheFactory hands it out (local flavour, no Redis here):
        // a miss computes the value once and stores it, a hit returns it without computing again.
        [Fact]
        public void LocalCacheComputesOnMissAndServesHitsUntilDeleted()
        {
            var cache = CacheFactory.GetCacheManager(new LocalCacheConfiguration());
            var key = Guid.NewGuid().ToString();
            var calls = 0;

            Assert.Equal("v1", cache.Get(key, () => { calls++; return "v1"; }));
            // The factory here would return "v2", but it is not called because the key is already
            // stored; calls stays at 1.
            Assert.Equal("v1", cache.Get(key, () => { calls++; return "v2"; }));
            // Get without a factory only reads; it does not compute anything.
            Assert.Equal("v1", cache.Get(key));
            Assert.Equal(1, calls);

            cache.Delete(key);
            // After Delete, a read without a factory gives null rather than recomputing.
            Assert.Null(cache.Get(key));
        }

        // A factory that fails once is not kept: the next call computes the value again.
        [Fact]
        public void LocalCacheRetriesAFactoryThatFailed()
        {
            var cache = CacheFactory.GetCacheManager(new LocalCacheConfiguration());
            var key = Guid.NewGuid().ToString();

            // The factory's exception reaches the caller unchanged.
            Assert.Throws<InvalidOperationException>(() => cache.Get(key, () => throw new InvalidOperationException()));

            Assert.Equal("v1", cache.Get(key, () => "v1"));
        }

        [Fact]
        public void CleanAllCacheDropsEveryEntry()
        {
            var cache = CacheFactory.GetCacheManager(new LocalCacheConfiguration());
            // Here the key is a Guid object, not a string.
            var key = Guid.NewGuid();
            cache.Put(key, "value");
            Assert.Equal("value", cache.Get(key));

            cache.CleanAllCache();

            Assert.Null(cache.Get(key));
        }

        [Fact]
        public void PutRejectsBlankKeyAndNullValue()
        {
            var cache = CacheFactory.GetCacheManager(new LocalCacheConfiguration());
            // A key made only of whitespace counts as blank.
            Assert.Throws<ArgumentException>(() => cache.Put(" ", "value"));
            Assert.Throws<ArgumentNullException>(() => cache.Put(Guid.NewGuid().ToString(), null));
        }
    }
}
