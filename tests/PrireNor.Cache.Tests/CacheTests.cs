using System;
using System.Collections;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using PrireNor.Cache;
using PrireNor.Cache.DataCachePolicies;
using PrireNor.Cache.Expirations;
using PrireNor.Cache.Storages;
using Prirenor.Settings;
using Xunit;

// The cache manager, its settings and the service locator are process-wide singletons.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PrireNor.Cache.Tests
{
    /// <summary>
    /// Settings the cache reads, set once before the first cache is built: expirations are
    /// checked every second.
    /// </summary>
    internal static class CacheSettings
    {
        private static readonly object Gate = new object();
        private static bool _done;

        public static void Ensure()
        {
            lock (Gate)
            {
                if (_done) return;
                CSettingsFactory.DefaultSettingsType = EAppSettingsSource.AppConfigFile;
                CSettingsFactory.Initialize(new Hashtable
                {
                    { "CacheExpirationCheckInterval", "1" },
                    { "PageCacheReleaseTime", "20" },
                });
                _done = true;
            }
        }

        /// <summary>Waits until the condition holds or the time is up.</summary>
        public static bool WaitFor(Func<bool> condition, int milliseconds = 6000)
        {
            var end = DateTime.UtcNow.AddMilliseconds(milliseconds);
            while (DateTime.UtcNow < end)
            {
                if (condition()) return true;
                Thread.Sleep(100);
            }
            return condition();
        }
    }

    public class OperationCacheTests
    {
        public OperationCacheTests()
        {
            CacheSettings.Ensure();
        }

        private sealed class Resource : IDisposable
        {
            public bool Disposed;
            public void Dispose() { Disposed = true; }
        }

        // A server operation registers its own cache, puts and reads values and state,
        // and on unregistering the values it holds are disposed and the cache is gone.
        [Fact]
        public void OperationCache_PutGetState_UnregisterDisposesAndDrops()
        {
            var resource = new Resource();
            CCacheManager.RegisterOperationCache();
            try
            {
                var cache = CCacheManager.OperationCache;
                Assert.True(cache.Enabled);
                cache.Add("P", "K", "value");
                cache.Add("RES", "1", resource);
                cache.PushState("step", 3);

                Assert.Equal("value", cache.GetData("P", "K"));
                CCacheItem item = cache.GetItem("P", "K");
                Assert.Equal("value", item.Value);
                Assert.Equal("KP", item.Key);
                Assert.Equal(3, cache.PopState("step"));
                Assert.Null(cache.PeekState("step"));
            }
            finally
            {
                CCacheManager.UnregisterOperationCache();
            }

            Assert.True(resource.Disposed);
            Assert.False(CCacheManager.OperationCache.Enabled);
            Assert.Null(CCacheManager.OperationCache.GetData("P", "K"));
        }

        // A nested registration on the same thread shares the cache: the first unregister keeps
        // it, the second drops it.
        [Fact]
        public void OperationCache_NestedRegistration_KeptUntilLastUnregister()
        {
            CCacheManager.RegisterOperationCache();
            CCacheManager.RegisterOperationCache();
            CCacheManager.OperationCache.Add("P", "K", "v");

            CCacheManager.UnregisterOperationCache();
            Assert.Equal("v", CCacheManager.OperationCache.GetData("P", "K"));

            CCacheManager.UnregisterOperationCache();
            Assert.Null(CCacheManager.OperationCache.GetData("P", "K"));
        }

        // Without a registered operation cache, writes go to the disabled cache and are lost.
        [Fact]
        public void OperationCache_NotRegistered_KeepsNothing()
        {
            var cache = CCacheManager.OperationCache;
            cache.Add("P", "K", "v");
            Assert.Null(cache.GetData("P", "K"));
            Assert.Null(cache.GetItem("P", "K"));
        }
    }

    public class GlobalCacheTests
    {
        public GlobalCacheTests()
        {
            CacheSettings.Ensure();
        }

        // Invalidation: "*" as the key drops every key of the prefix, "*"/"*" flushes all.
        [Fact]
        public void GlobalCache_WildcardRemove_DropsPrefixThenAll()
        {
            var cache = CCacheManager.GlobalCache;
            cache.Add("WA", "1", "a1");
            cache.Add("WA", "2", "a2");
            cache.Add("WB", "1", "b1");

            cache.Remove("WA", "*");
            Assert.Null(cache.GetData("WA", "1"));
            Assert.Null(cache.GetData("WA", "2"));
            Assert.Equal("b1", cache.GetData("WB", "1"));

            cache.Remove("*", "*");
            Assert.Null(cache.GetData("WB", "1"));
        }

        // Expiry: an item with a sliding or an absolute expiration is removed by the expiration
        // monitor once its time has passed, and its removal callback is told why.
        [Fact]
        public void GlobalCache_ExpiredItems_RemovedWithExpiredCause()
        {
            var cache = CCacheManager.GlobalCache;
            CacheItemRemoveCause? cause = null;
            cache.Add("EXP", "sliding", "s", new ICacheItemExpiration[] { new CSlidingTime(TimeSpan.FromSeconds(1)) },
                CacheItemPriority.Normal, 0, (p, k, c) => cause = c);
            cache.Add("EXP", "absolute", "a", DateTime.Now.AddSeconds(1), CacheItemPriority.Normal);
            cache.Add("EXP", "kept", "k");

            Assert.True(CacheSettings.WaitFor(() => cache.CacheStorage.GetData("EXP", "sliding") == null
                                                 && cache.CacheStorage.GetData("EXP", "absolute") == null));
            Assert.Equal(CacheItemRemoveCause.Expired, cause);
            Assert.Equal("k", cache.GetData("EXP", "kept"));
        }

        // Re-adding a key replaces its removal callback: on invalidation only the latest one is
        // told, with the Removed cause.
        [Fact]
        public void GlobalCache_ReAdd_RemoveCallsLatestCallbackOnly()
        {
            var cache = CCacheManager.GlobalCache;
            int first = 0, second = 0;
            CacheItemRemoveCause? cause = null;
            cache.Add("CB", "k", "v1", null, CacheItemPriority.Normal, 0, (p, k, c) => first++);
            cache.Add("CB", "k", "v2", null, CacheItemPriority.Normal, 0, (p, k, c) => { second++; cause = c; });
            Assert.Equal("v2", cache.GetData("CB", "k"));

            cache.Remove("CB", "k");
            Assert.Equal(0, first);
            Assert.Equal(1, second);
            Assert.Equal(CacheItemRemoveCause.Removed, cause);
            Assert.Null(cache.GetData("CB", "k"));
        }
    }

    public class DataCachePolicyTests
    {
        public DataCachePolicyTests()
        {
            CacheSettings.Ensure();
        }

        // The data cache puts, gets and removes through the policy of each prefix, and a
        // put with its own expiration is gone once that time has passed.
        [Fact]
        public void DataCache_PutGetRemoveAndExpire_ThroughPolicies()
        {
            var manager = new DataCacheManager(new DataCachePolicyManager(new DataCachePolicyFactory()));

            manager.Put("OAuth2ServerToken", "token-1", "grant");
            Assert.Equal("grant", manager.Get<string>("OAuth2ServerToken", "token-1"));
            manager.Remove("OAuth2ServerToken", "token-1");
            Assert.Null(manager.Get<string>("OAuth2ServerToken", "token-1"));

            // A read renews the policy's own time (20 minutes here), so nothing reads in between.
            manager.Put("PGCHDATA", "page", "html", TimeSpan.FromSeconds(1));
            Thread.Sleep(3500);
            Assert.Null(manager.Get<string>("PGCHDATA", "page"));
        }

        // Known prefixes keep their one policy; an unknown prefix gets a default policy that
        // still stores and returns values.
        [Fact]
        public void PolicyManager_KnownPrefixSamePolicy_UnknownPrefixStillCaches()
        {
            var policies = new DataCachePolicyManager(new DataCachePolicyFactory());
            Assert.Same(policies.GetPolicyFromPrefix("PGCHDATA"), policies.GetPolicyFromPrefix("PGCHDATA"));
            Assert.NotNull(policies.GetPolicyFromPrefix("NOSUCHPREFIX"));

            var manager = new DataCacheManager(policies);
            manager.Put("NOSUCHPREFIX", "k", 42);
            Assert.Equal(42, manager.Get<int>("NOSUCHPREFIX", "k"));
        }
    }

    public class FarmInvalidationTests
    {
        public FarmInvalidationTests()
        {
            CacheSettings.Ensure();
        }

        private static int ClosedLocalPort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        // Client side: a farm peer's cache is cleaned through the Cache.asmx proxy; when
        // the peer refuses the connection the call fails with a connection error.
        [Fact]
        public void FarmClient_CleanUpCache_RefusedPeerFails()
        {
            var client = new PrireNor.Cache.localhost.Cache
            {
                Url = "http://localhost:" + ClosedLocalPort() + "/PrivaTo/WebServices/Cache.asmx"
            };
            var ex = Assert.Throws<WebException>(() => client.CleanUpCache("PROCSS", "*"));
            Assert.Equal(WebExceptionStatus.ConnectFailure, ex.Status);
        }

        // The asynchronous form reports the same failure through its completed event.
        [Fact]
        public void FarmClient_CleanUpCacheAsync_ReportsErrorInEvent()
        {
            var client = new PrireNor.Cache.localhost.Cache
            {
                Url = "http://localhost:" + ClosedLocalPort() + "/PrivaTo/WebServices/Cache.asmx"
            };
            Exception error = null;
            var done = new ManualResetEvent(false);
            client.CleanUpCacheCompleted += (s, e) => { error = e.Error; done.Set(); };
            client.CleanUpCacheAsync("PROCSS", "*");
            Assert.True(done.WaitOne(10000));
            Assert.IsType<WebException>(error);
        }

        private class Urls : CRemoteCache
        {
            public static string Build(string server, string project, bool absolute) { return GetUrl(server, project, absolute); }
        }

        // Peer addresses: absolute names are used as given, relative ones need a server and a
        // project name.
        [Theory]
        [InlineData("https://node2", "", true, "https://node2/WebServices/Cache.asmx")]
        [InlineData("node2", "Portal", false, "http://node2/Portal/WebServices/Cache.asmx")]
        public void FarmClient_PeerUrl(string server, string project, bool absolute, string expected)
        {
            Assert.Equal(expected, Urls.Build(server, project, absolute));
        }

        [Theory]
        [InlineData("", "Portal")]
        [InlineData("node2", "")]
        public void FarmClient_RelativePeerUrl_NeedsServerAndProject(string server, string project)
        {
            Assert.Throws<CCacheException>(() => Urls.Build(server, project, false));
        }
    }

    public class MemoryMonitorTests
    {
        /// <summary>
        /// The memory monitor's minute check (the storages start it): where kernel32 is missing (Mono on
        /// Linux) it reads the figures from /proc/meminfo instead of ending the process, and reports
        /// the limit only when the available part is under it.
        /// </summary>
        [Theory]
        [InlineData(101, true)]
        [InlineData(0, false)]
        public void MemoryMonitor_ReportsTheLimitOnlyUnderIt(int limit, bool reached)
        {
            var monitor = new MemoryMonitor((byte)limit);
            MonitoringMemoryEventArgs reported = null;
            monitor.MemoryLimitReached += (sender, e) => reported = e;

            typeof(MemoryMonitor).GetMethod("MonitorMemory", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                .Invoke(monitor, new object[] { null });

            Assert.Equal(reached, reported != null);
            if (reached)
            {
                Assert.InRange(reported.AvailableMemoryPercentage, 1, 100);
            }
        }
    }
}
