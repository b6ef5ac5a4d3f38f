using System;
using System.Linq;
using System.Net;
using Newtonsoft.Json;
using Prirenor.Catalog.Client.CatalogQL.Proxy;
using Prirenor.Catalog.Client.CatalogQL.Serialization;
using Prirenor.Catalog.Entities;
using Prirenor.Catalog.Interfaces;
using Prirenor.Settings;
using Xunit;

namespace Prirenor.Catalog.Client.CatalogQL.Tests
{
    public class CatalogQLClientServicesTests
    {
        private class Settings : ISettingsReader
        {
            private readonly string _url;
            public Settings(string url) { _url = url; }
            public string GetSetting(string key) => key == "RestServiceUrl" ? _url : null;
        }

        private class ProxyFactory : ICatalogQLProxyFactoryWrapper
        {
            private readonly ICatalogQLProxy _rest;
            public ProxyFactory(ICatalogQLProxy rest) { _rest = rest; }
            public ICatalogQLProxy GetCatalogQLProxy(CatalogType key) => key == CatalogType.Catalog2Rest ? _rest : throw new ArgumentException(key.ToString());
        }

        // The services as the module wires them for a REST catalog: settings read from the settings reader.
        private static CatalogQLClientServices Services(FakeCatalogService server, out CatalogQLSettingsManager settings)
        {
            return Services(server.BaseUrl, out settings);
        }

        private static CatalogQLClientServices Services(string url, out CatalogQLSettingsManager settings, CatalogType type = CatalogType.Catalog2Rest, IWebRequestUtil web = null)
        {
            var reader = new Settings(url);
            settings = new CatalogQLSettingsManager(reader, null, null) { CatalogUsageType = type };
            var proxy = new Catalog2RestQLProxy(web ?? new WebRequestUtil(settings), settings, new ResponseValidator());
            return new CatalogQLClientServices(new CatalogClientCache(), null, new JsonQueryResultDeserializer(),
                new ProxyFactory(proxy), settings, reader, null, new CatalogProfiler());
        }

        // Client side: a CatalogQL query is posted to the catalog service with the token and
        // notification headers, and the reply is read back as catalog objects.
        [Fact]
        public void QueryIsPostedToTheCatalogServiceAndTheReplyIsReadBack()
        {
            var id = Guid.NewGuid();
            using (var server = new FakeCatalogService(200, "[{\"id\":\"" + id + "\",\"type\":\"Entity\",\"name\":\"Invoice\"}]"))
            {
                var services = Services(server, out var settings);
                settings.TokenInformation = new TokenInfo { TokenType = "Bearer", AccessToken = "tok" };
                settings.Notification = "n1";
                var query = "{\"select\":[{\"data\":\"*\",\"type\":\"Entity\"}]}";

                var found = services.Query(query).Single();

                Assert.Equal(id, found.Id);
                Assert.Equal(Objects.Entity, found.Type);
                Assert.Equal("Invoice", found.Name);
                var request = server.Requests.Single();
                Assert.Equal("POST", request.Method);
                Assert.EndsWith("/query", request.Path);
                Assert.Equal(query, request.Body);
                Assert.Equal("application/json", request.ContentType);
                Assert.Equal("Bearer tok", request.Authorization);
                Assert.Equal("n1", request.Notify);
            }
        }

        // A server error carrying a serialized exception is rethrown as that exception; any other
        // failure reply becomes an "Unknown error".
        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void ServerErrorBecomesAnException(bool carriesException)
        {
            var body = carriesException
                ? JsonConvert.SerializeObject(new { message = JsonConvert.SerializeObject(new InvalidOperationException("boom"), new JsonSerializerSettings { TypeNameHandling = TypeNameHandling.All }) })
                : "<html>failure</html>";
            using (var server = new FakeCatalogService(500, body))
            {
                var services = Services(server, out _);

                var ex = Assert.ThrowsAny<Exception>(() => services.Query("{\"select\":[]}"));

                if (carriesException)
                {
                    Assert.IsType<InvalidOperationException>(ex);
                    Assert.Equal("boom", ex.Message);
                }
                else
                {
                    Assert.Equal(typeof(Exception), ex.GetType());
                    Assert.StartsWith("Unknown error", ex.Message);
                }
            }
        }

        // A reply with no content reads back as no objects, through either query.
        [Fact]
        public void AReplyWithNoContentIsAnEmptyList()
        {
            var services = Services("http://127.0.0.1/", out _, web: new NoContent());
            var query = "{\"select\":[{\"data\":\"*\",\"type\":\"Entity\"}]}";

            Assert.Empty(services.Query(query));
            Assert.Empty(services.QueryjsonContent(query));
        }

        private class NoContent : IWebRequestUtil
        {
            public ResponseObject ExecuteRequest(RequestParameters requestParameters) => new ResponseObject { StatusCode = HttpStatusCode.OK };
        }

        // Deletes queued one after another in a change set go out as one delete of all their ids,
        // also on the web catalog, whose delete names its first object by Id.
        [Fact]
        public void ConsecutiveDeletesOnTheWebCatalogSendEveryId()
        {
            var services = Services(null, out _, CatalogType.Catalog3WebCloud);
            var changeSet = new ChangeSet();
            Guid first = Guid.NewGuid(), second = Guid.NewGuid();

            services.Delete(first, changeSet);
            services.Delete(second, changeSet);

            Assert.Equal(new[] { first.ToString(), second.ToString() }, changeSet.Actions.Single().Ids);
        }

        // The system objects bundled with the client (Resources/SystemMetadata, the ones the
        // server ships) are read by type without the server.
        [Fact]
        public void TheBundledSystemObjectsAreReadByType()
        {
            using (var server = new FakeCatalogService(500, ""))
            {
                var languages = Services(server, out _).QueryJsonFromFile(Objects.Language);

                Assert.Equal("Language", Assert.Single(languages).Name);
            }
        }

        // The container builds a new catalog cache for each client it makes; a client's cached
        // objects stay when another one is built.
        [Fact]
        public void BuildingAnotherCacheKeepsTheObjectsOfTheFirst()
        {
            var cache = new CatalogClientCache();
            var invoice = new CatalogObject(Guid.NewGuid(), "Invoice", Objects.Entity) { Content = "{}" };
            cache.Add(invoice);

            new CatalogClientCache();

            Assert.Equal("Invoice", cache.Get(invoice.Id)?.Name);
        }
    }
}
