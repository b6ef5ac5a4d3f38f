using System;
using System.Collections.Generic;
using Prirenor.Metadata.Assembly;
using Prirenor.Metadata.Interfaces;
using Prirenor.Metadata.Provider;
using Xunit;
using Environment = Prirenor.Metadata.Configuration.Environment.Environment;

namespace PrireNor.Web.Services.Tests
{
    /// <summary>
    /// Virtual-entity provider test (web/WebServices/CWSVirtualTest.asmx): the service reads the
    /// provider's metadata, builds its data access class and opens its connection; a failure comes
    /// back as the service's error XML. Here the provider's source is a SQL Server on this machine
    /// that does not listen, so the call ends at that external source.
    /// </summary>
    public class SoaVirtualTestTests : IDisposable
    {
        private readonly FakeDatabase _db = FakeDatabase.Instance;
        private readonly Guid _provider = Guid.NewGuid(), _class = Guid.NewGuid(), _assembly = Guid.NewGuid();

        public SoaVirtualTestTests()
        {
            _db.Reset();
            SoaSettings.ForTheCache();
            _db.Locate();
        }

        public void Dispose() => SoaSettings.ForTheCache();

        private void Provider(Dictionary<string, string> source)
        {
            var environment = new Environment { Customs = source };
            _db.Services[typeof(IMetadataManager)] = new Fake<IMetadataManager>().On("GetById", a =>
                (Guid)a[0] == _provider ? new Provider { CatalogName = "Billing" + Guid.NewGuid(), Class = _class, Environments = new List<Environment> { environment } }
                : (Guid)a[0] == _class ? new AssemblyClass { ParentId = _assembly, FullName = "SQLOLEDB" }
                : (object)new Assembly { CatalogName = "EntityManager" }).Object;
        }

        [Fact]
        public void TestOpenConnection_reaches_the_providers_source()
        {
            Provider(new Dictionary<string, string> { { "Provider", "SQLOLEDB" }, { "Server", "localhost,1;Connect Timeout=2" }, { "Database", "Billing" }, { "Username", "sa" }, { "Password", "x" } });

            var answer = new CWSVirtualTest().TestOpenConnection(_provider);

            Assert.Equal("PrireNorWSError", answer.DocumentElement.Name);
            // The SQL client's own failure, reported as the external source's.
            Assert.Contains("external source: Snix_Connect", answer.DocumentElement["ErrorMessage"].InnerText);
        }

        [Fact]
        public void A_provider_without_connection_metadata_is_refused()
        {
            Provider(new Dictionary<string, string>());

            var answer = new CWSVirtualTest().InitTest(_provider);

            Assert.Contains("Provider not contains any Metadata", answer.DocumentElement.InnerText);
        }
    }
}
