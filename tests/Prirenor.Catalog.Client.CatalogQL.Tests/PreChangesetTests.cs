/*
 * Checks that CatalogQLClientServices raises PreChangeset before it posts a change set to the REST
 * service. A FakeCatalogService plays that service. Services wires the real settings manager,
 * proxy and connection provider to the fake service's URL, taking the connection provider from the
 * container that PersistenceServiceModule fills with the default configuration. The shared
 * FakeDatabase is reset before each test, and CSettingsFactory is cleaned after it. The handler's
 * arguments carry the connection string and whether the database is Oracle. An exception from the
 * handler stops the post.
 */
using System;
using System.Linq;
using Prirenor.Catalog.Client.CatalogQL.Proxy;
using Prirenor.Catalog.Client.CatalogQL.Serialization;
using Prirenor.Catalog.Entities;
using Prirenor.Catalog.Interfaces;
using Prirenor.DA;
using Prirenor.DependencyInjector;
using Prirenor.MD.PersistenceServices;
using Prirenor.Settings;
using Xunit;

// The settings, the data provider factory and the service locator are static.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Prirenor.Catalog.Client.CatalogQL.Tests
{
    /// <summary>
    /// Change sets with a PreChangeset handler: the application's database (095's connection
    /// provider, as the application's container gives it) tells the handler where it runs, and the
    /// change set is posted after the handler, in the same transaction.
    /// </summary>
    public class PreChangesetTests : IDisposable
    {
        /// <summary>
        /// FakeDatabase.Instance is shared, so the constructor resets it before every test.
        /// </summary>
        private readonly FakeDatabase _db = FakeDatabase.Instance;

        public PreChangesetTests() => _db.Reset();

        public void Dispose() => CSettingsFactory.Clean();

        /// <summary>
        /// Only "RestServiceUrl" has a value, the fake service's base URL; every other key reads as
        /// null.
        /// </summary>
        private class Settings : ISettingsReader
        {
            private readonly string _url;
            public Settings(string url) { _url = url; }
            public string GetSetting(string key) => key == "RestServiceUrl" ? _url : null;
        }

        /// <summary>
        /// The same REST proxy is returned for every catalog type.
        /// </summary>
        private class ProxyFactory : ICatalogQLProxyFactoryWrapper
        {
            private readonly ICatalogQLProxy _rest;
            public ProxyFactory(ICatalogQLProxy rest) { _rest = rest; }
            public ICatalogQLProxy GetCatalogQLProxy(CatalogType key) => _rest;
        }

        private static CatalogQLClientServices Services(FakeCatalogService server)
        {
            var injector = new SimpleInjectorImplementation();
            new PersistenceServiceModule(CConfiguration.DefaultConfiguration).Configure(injector);
            var connection = (IConnectionProvider)injector.Resolve(typeof(IConnectionProvider));
            var reader = new Settings(server.BaseUrl);
            // Catalog2Rest makes the settings manager use the REST catalog. The connection
            // provider from the container is passed on to both the settings and the services.
            var settings = new CatalogQLSettingsManager(reader, null, connection) { CatalogUsageType = CatalogType.Catalog2Rest };
            var proxy = new Catalog2RestQLProxy(new WebRequestUtil(settings), settings, new ResponseValidator());
            return new CatalogQLClientServices(new CatalogClientCache(), null, new JsonQueryResultDeserializer(),
                new ProxyFactory(proxy), settings, reader, connection, new CatalogProfiler());
        }

        private const string ChangeSet = "{\"actions\":[]}";

        [Fact]
        public void TheHandlerSeesTheApplicationDatabaseBeforeTheChangeSetIsPosted()
        {
            using (var server = new FakeCatalogService(200, "{}"))
            {
                var services = Services(server);
                CatalogEventArgs seen = null;
                // The handler checks that the server has received nothing yet, which proves that
                // it runs before the post.
                services.PreChangeset += (sender, args) => { seen = args; Assert.Empty(server.Requests); };

                Assert.True(services.ExecuteChangeSet(ChangeSet));

                // The connection string and the Oracle flag come from the application's database
                // as the container provides it.
                Assert.Contains("Initial Catalog=BPM", seen._connectionString);
                Assert.False(seen._isOracle);
                // Exactly one request reached the server, and its body is the change set text
                // unchanged.
                Assert.Equal(ChangeSet, server.Requests.Single().Body);
            }
        }

        [Fact]
        public void AFailingHandlerKeepsTheChangeSetFromTheServer()
        {
            using (var server = new FakeCatalogService(200, "{}"))
            {
                var services = Services(server);
                // The handler's exception propagates out of ExecuteChangeSet unchanged.
                services.PreChangeset += (sender, args) => throw new InvalidOperationException("rule failed");

                Assert.Throws<InvalidOperationException>(() => services.ExecuteChangeSet(ChangeSet));

                // The server saw no request at all, so the failed handler blocked the post.
                Assert.Empty(server.Requests);
            }
        }
    }
}
