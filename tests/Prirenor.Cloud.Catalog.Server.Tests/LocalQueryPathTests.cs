/*
 * Checks which persister method CatalogServiceImpl.Query uses. Only an on-premises service over a
 * local database calls QueryAsLocal; the other two combinations call Query. The fake is put into
 * the private _persister field by reflection, as in CatalogServerTests, and answers every call
 * with an empty dictionary.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Prirenor.Cloud.Catalog.Common;
using Prirenor.Cloud.Catalog.Server.Common;
using Xunit;

namespace Prirenor.Cloud.Catalog.Server.Tests
{
    public class LocalQueryPathTests
    {
        // Only an on-premises server over a local database queries the store as local.
        [Theory]
        [InlineData(true, true, "QueryAsLocal")]
        [InlineData(false, true, "Query")]
        [InlineData(true, false, "Query")]
        public void AQueryTakesTheLocalPathOnlyForAnOnPremisesLocalDatabase(bool localDataBase, bool onPremises, string expected)
        {
            var service = new CatalogServiceImpl(new TestConfiguration { IsOnPremises = onPremises, UseLocalDataBase = localDataBase });
            var persister = Fake<ICatalogPersister>.Create((m, a) => new Dictionary<Guid, CatalogObject>(), out var fake);
            typeof(CatalogServiceImpl).GetField("_persister", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(service, persister);

            service.Query(Guid.NewGuid().ToString(), "{\"select\":[{\"type\":\"Entity\",\"data\":\"*\"}]}");

            Assert.Contains(expected, fake.Calls);
            // Also asserts that the other method was never called, so a service that runs both
            // paths fails.
            Assert.DoesNotContain(expected == "Query" ? "QueryAsLocal" : "Query", fake.Calls);
        }
    }
}
