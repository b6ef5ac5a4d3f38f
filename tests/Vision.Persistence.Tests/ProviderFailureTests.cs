using System;
using Vision.DA;
using Vision.Defs;
using Vision.Persistence;
using Xunit;

namespace Vision.Persistence.Tests
{
    public class ProviderFailureTests
    {
        // Load with a connection string cut short, so the SQL Server provider cannot be made.
        // The caller sees the provider's own error, not a NullReferenceException from the cleanup.
        [Fact]
        public void Load_WhenTheProviderCannotBeMade_ThrowsTheProvidersError()
        {
            IPersistenceManager manager = PersistenceManagerFactory.CreatePersistenceManager(new CConfiguration(EProviderType.MSSqlClient, "Data Source=localhost;Initial Catalog"));

            var ex = Assert.Throws<ArgumentException>(() => manager.Load<Customer>(5));

            Assert.Contains("initialization string", ex.Message);
        }
    }
}
