/*
 * Calls CWSCache's CleanUpCache and cleanUpRuleCache directly against the process-wide global
 * cache. The tests check which entries remain afterwards and whether the resource catalog was
 * asked to release its resources. Each test resets the shared FakeDatabase, resets the SOA
 * settings cache and registers the catalog as a located service whose calls are recorded.
 */
using System;
using PrireNor.Cache;
using PrireNor.Defs.AppDomains.Interfaces;
using Xunit;

namespace PrireNor.Web.Services.Tests
{
    /// <summary>
    /// Farm cache invalidation: a peer that changed something calls CleanUpCache on this node,
    /// which drops its own copy from the global cache (and tells no one else); "*" and the
    /// localisation keys also release the multi-language resources.
    /// </summary>
    public class SoaCacheTests : IDisposable
    {
        /// <summary>
        /// ReleaseResources is given an answer so the call succeeds, and the Calls list shows
        /// whether it was made.
        /// </summary>
        private readonly Fake<IResourceCatalog> _resources = new Fake<IResourceCatalog>().On("ReleaseResources", a => null);

        public SoaCacheTests()
        {
            FakeDatabase.Instance.Reset();
            SoaSettings.ForTheCache();
            FakeDatabase.Instance.Locate();
            FakeDatabase.Instance.Services[typeof(IResourceCatalog)] = _resources.Object;
        }

        public void Dispose() => SoaSettings.ForTheCache();

        [Fact]
        public void CleanUpCacheDropsTheEntryOnThisNode()
        {
            CCacheManager.GlobalCache.Add("SOATEST", "k1", "one");
            CCacheManager.GlobalCache.Add("SOATEST", "k2", "two");

            // Prefix and key together pick one entry: k1 is dropped, while k2 under the same
            // prefix stays.
            new CWSCache().CleanUpCache("SOATEST", "k1");

            Assert.Null(CCacheManager.GlobalCache.GetData("SOATEST", "k1"));
            Assert.Equal("two", CCacheManager.GlobalCache.GetData("SOATEST", "k2"));
            // An ordinary prefix leaves the resources untouched.
            Assert.Empty(_resources.Calls);
        }

        [Theory]
        [InlineData("*", "*")]
        [InlineData("ResourceManager", "ResourceManager")]
        [InlineData("MULTILANGUAGE", "ReleaseResources")]
        public void CleaningAllOrTheLocalisationReleasesTheResources(string prefix, string key)
        {
            // Each row is one prefix and key pair that must release the resources: the "*"
            // wildcard, the ResourceManager entry and the MULTILANGUAGE ReleaseResources key.
            new CWSCache().CleanUpCache(prefix, key);

            // Exactly one release is made per call.
            Assert.Equal(new[] { "ReleaseResources" }, _resources.Calls);
        }

        [Fact]
        public void CleanUpRuleCacheDropsTheRuleEntries()
        {
            CCacheManager.GlobalCache.Add("RUL", "r", "rule");
            CCacheManager.GlobalCache.Add("SOATEST", "k", "kept");

            // cleanUpRuleCache reports true and empties only the RUL prefix; entries under other
            // prefixes survive.
            Assert.True(new CWSCache().cleanUpRuleCache());

            Assert.Null(CCacheManager.GlobalCache.GetData("RUL", "r"));
            Assert.Equal("kept", CCacheManager.GlobalCache.GetData("SOATEST", "k"));
        }
    }
}
