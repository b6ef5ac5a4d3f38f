/*
 * Tests ConfigurationManager.GetCORSHeaders with hand-made metadata, info and cache objects.
 * FakeInfo names the current environment type and FakeMetadata lists the environments, so the
 * manager can pick the matching one and read its allowed origins. FakeCache stores entries under
 * prefix and key joined by a bar, which lets the test inspect afterwards what the manager chose to
 * cache.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Prirenor.DA;
using Prirenor.Interfaces.MetadataManager;
using Prirenor.Metadata;
using Prirenor.Metadata.Cache;
using Prirenor.Metadata.Configuration;
using Prirenor.Metadata.Configuration.Environment;
using Prirenor.Metadata.Interfaces;
using Xunit;
using Environment = Prirenor.Metadata.Configuration.Environment.Environment;

namespace PrireNor.Configuration.Tests
{
    /// <summary>
    /// The CORS rule the header manager applies: the allowed-origins parameter of the current
    /// environment decides the Access-Control-Allow-Origin value, and only the "*" answer is cached.
    /// </summary>
    public class CorsHeaderTests
    {
        private const string Server = "https://portal.example";

        /// <summary>
        /// Cases: a null list or "*" lets any origin through as "*"; a listed origin is echoed; an
        /// entry without a scheme still matches an origin with that host and port; an unlisted
        /// origin gets the server's own address back.
        /// </summary>
        [Theory]
        [InlineData(null, "https://any.example", "*")]
        [InlineData("*", "https://any.example", "*")]
        [InlineData("https://a.example,https://b.example", "https://b.example", "https://b.example")]
        [InlineData("b.example:8443", "https://b.example:8443", "https://b.example:8443")]
        [InlineData("https://a.example", "https://evil.example", Server)]
        public void TheAllowedOriginsOfTheCurrentEnvironmentDecideTheHeader(string allowedOrigins, string origin, string expected)
        {
            var cache = new FakeCache();
            var manager = CreateManager(allowedOrigins, cache);

            // Server is the answer when the origin is refused, as the last case shows.
            Assert.Equal(expected, manager.GetCORSHeaders(origin, Server));
            // Only the wildcard answer is kept, so one origin's answer is never served to another.
            Assert.Equal(expected == "*" ? "*" : null, cache.GetData<string>("CORS", "*"));
        }

        [Fact]
        public void AnEnvironmentTypeThatIsNotStoredFails()
        {
            // FakeInfo(null) gives no environment type and FakeMetadata(null) has no list.
            // ThrowsAny accepts any ArgumentException subclass, including ArgumentNullException.
            var manager = new ConfigurationManager(new FakeMetadata(null), new FakeInfo(null), null, new FakeCache(), null);

            Assert.ThrowsAny<ArgumentException>(() => manager.GetCORSHeaders("https://a.example", Server));
        }

        private static ConfigurationManager CreateManager(string allowedOrigins, FakeCache cache)
        {
            // The development entry allows a different origin, so reading the wrong environment
            // would break the echo and fallback cases.
            var environments = new List<Environment>
            {
                new Environment { EnvironmentType = EnvironmentType.DEVELOPMENT, Params = new EnvironmentParameters { CorsAllowOrigins = "https://dev.example" } },
                new Environment { EnvironmentType = EnvironmentType.PRODUCTION, Params = new EnvironmentParameters { CorsAllowOrigins = allowedOrigins } }
            };
            // FakeInfo answers PRODUCTION for the environment-type key, which selects the second
            // entry.
            return new ConfigurationManager(new FakeMetadata(environments), new FakeInfo("PRODUCTION"), null, cache, null);
        }

        private class FakeInfo : IPrirenorInfoManager
        {
            private readonly string _environmentType;

            public FakeInfo(string environmentType)
            {
                _environmentType = environmentType;
            }

            public string GetValue(PrirenorInfoKeys key, CConfiguration configuration = null, bool forceSearchValueInDB = true)
            {
                // Every other key reads as null.
                return key == PrirenorInfoKeys.EnvironmentType ? _environmentType : null;
            }

            /// <summary>
            /// Writes are dropped; nothing in these tests reads them back.
            /// </summary>
            public void UpdateValue(PrirenorInfoKeys key, string value)
            {
            }
        }

        private class FakeCache : ICacheManager
        {
            private readonly Dictionary<string, object> _items = new Dictionary<string, object>();

            /// <summary>
            /// Runs the loader only on a miss and stores its result, even null, under the combined
            /// key, so a second call with the same key never reloads.
            /// </summary>
            public T Get<T>(string cachePrefix, string key, Func<T> loader)
            {
                if (!_items.TryGetValue(cachePrefix + "|" + key, out var value))
                {
                    value = loader();
                    _items[cachePrefix + "|" + key] = value;
                }
                return (T)value;
            }

            public T GetData<T>(string cachePrefix, string key)
            {
                // A missing entry gives default(T), which is null for the string the CORS test
                // reads.
                return _items.TryGetValue(cachePrefix + "|" + key, out var value) ? (T)value : default(T);
            }

            public void Add(string cachePrefix, string key, object value)
            {
                _items[cachePrefix + "|" + key] = value;
            }

            public void Remove(string cachePrefix, string key)
            {
                _items.Remove(cachePrefix + "|" + key);
            }
        }

        private class FakeMetadata : IMetadataManager
        {
            private readonly List<Environment> _environments;

            public FakeMetadata(List<Environment> environments)
            {
                _environments = environments;
            }

            public List<T> GetAll<T>(LoadType loadType) where T : MetadataObjectAdapter
            {
                // OfType keeps only entries of the requested type, so a request for any other
                // metadata type gets an empty list. A null list makes OfType throw
                // ArgumentNullException.
                return _environments.OfType<T>().ToList();
            }

            /// <summary>
            /// Calls to these members throw NotSupportedException, so a test that reached them
            /// would fail.
            /// </summary>
            public T GetById<T>(Guid id, LoadType loadType) where T : MetadataObjectAdapter => throw new NotSupportedException();
            public T GetById<T>(Guid id) where T : MetadataObjectAdapter => throw new NotSupportedException();
            public bool ExistsById<T>(Guid id) where T : MetadataObjectAdapter => throw new NotSupportedException();
            public List<T> GetByParentId<T>(Guid? parentId, LoadType loadType) where T : MetadataObjectAdapter => throw new NotSupportedException();
            public T GetByName<T>(string name, Guid? parentId, LoadType loadType) where T : MetadataObjectAdapter => throw new NotSupportedException();
            public void Save(MetadataObjectAdapter metadataObject) => throw new NotSupportedException();
            public void Delete(Guid id, bool checkReferences) => throw new NotSupportedException();
            public void BeginChangeSet() => throw new NotSupportedException();
            public void CommitChangeSet() => throw new NotSupportedException();
            public void RollbackChangeSet() => throw new NotSupportedException();
        }
    }
}
