using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using PrireNor.Cache.DataCachePolicies;
using PrireNor.Cache.Expirations;
using PrireNor.Cache.Storages;
using PrireNor.Cache.Util;
using Xunit;

namespace PrireNor.Cache.Tests
{
    /// <summary>The cache's fault paths.</summary>
    public class CacheFaultTests
    {
        public CacheFaultTests()
        {
            CacheSettings.Ensure();
        }

        /// <summary>An expiration that never expires by time; the test raises its dependency change.</summary>
        private sealed class Dependency : ICacheItemExpiration
        {
            public object ExpirationKey { get { return "dep"; } }
            public bool HasExpired() { return false; }
            public void Notify() { }
            public void Key(string keyVal) { }
            public event ItemDependencyChangeEventHandler Change;
            public void Raise(string prefix, string key) { Change(this, new CCacheEventArgs(prefix, key)); }
        }

        // A fresh sliding expiration has not expired before its first use.
        [Fact]
        public void SlidingTime_NewItem_NotExpiredBeforeFirstUse()
        {
            ICacheItemExpiration sliding = new CSlidingTime(TimeSpan.FromMinutes(5));

            Assert.False(sliding.HasExpired());
        }

        // A changed dependency drops the item stored under its prefix.
        [Fact]
        public void GlobalCache_DependencyChanged_RemovesThePrefixedItem()
        {
            var cache = CCacheManager.GlobalCache;
            var dependency = new Dependency();
            cache.Add("DEPENDENT", "k", "v", new ICacheItemExpiration[] { dependency }, CacheItemPriority.Normal, 0, null);

            dependency.Raise("DEPENDENT", "k");

            Assert.Null(cache.CacheStorage.GetData("DEPENDENT", "k"));
        }

        // Two keys whose string hash codes are equal keep their own values.
        [Fact]
        public void DataCache_KeysWithEqualHashCodes_KeepTheirOwnValues()
        {
            var seen = new Dictionary<int, string>();
            string first = null, second = null;
            for (int i = 0; first == null; i++)
            {
                string key = "key" + i;
                if (seen.TryGetValue(key.GetHashCode(), out first)) second = key;
                else seen[key.GetHashCode()] = key;
            }
            var manager = new DataCacheManager(new DataCachePolicyManager(new DataCachePolicyFactory()));

            manager.Put("NOSUCHPREFIX", first, "first");
            manager.Put("NOSUCHPREFIX", second, "second");

            Assert.Equal("first", manager.Get<string>("NOSUCHPREFIX", first));
        }

        // Once the limit was reported, recovery is reported too, so storages stop evicting.
        [Fact]
        public void MemoryMonitor_AfterTheLimit_ReportsRecovery()
        {
            var monitor = new MemoryMonitor(101);
            MonitoringMemoryEventArgs reported = null;
            monitor.MemoryLimitReached += (sender, e) => reported = e;
            var check = typeof(MemoryMonitor).GetMethod("MonitorMemory", BindingFlags.NonPublic | BindingFlags.Instance);
            check.Invoke(monitor, new object[] { null });
            Assert.True(reported.MemoryLimitReached);

            typeof(MemoryMonitor).GetField("memoryLimitPercentage", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(monitor, (byte)0);
            check.Invoke(monitor, new object[] { null });

            Assert.False(reported.MemoryLimitReached);
        }

        // A query-string parameter without a name still gives a key.
        [Fact]
        public void QueryStringKey_ParameterWithoutName_GivesAKey()
        {
            var values = new NameValueCollection { { null, "flag" }, { "id", "5" } };

            Assert.Contains("id=5&", CacheUtil.GetCacheQueryStringKey(values, 7));
        }

        // Threads storing under one new prefix at the same time all keep their values.
        [Fact]
        public void DoubleDictionary_ConcurrentSetsUnderANewPrefix_AllStored()
        {
            for (int round = 0; round < 200; round++)
            {
                var dictionary = new DoubleDictionary<string, int, int>();
                var start = new Barrier(4);
                Parallel.For(0, 4, new ParallelOptions { MaxDegreeOfParallelism = 4 }, i =>
                {
                    start.SignalAndWait();
                    dictionary["P", i] = i;
                });

                Assert.Equal(4, dictionary.Count);
            }
        }
    }
}
