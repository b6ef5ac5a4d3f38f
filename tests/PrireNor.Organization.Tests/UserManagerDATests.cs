/*
 * Checks that CUserManagerDA sends a new position's or location's guid as a bound INSERT
 * parameter, not as text in the SQL. Each test resets the shared FakeDatabase singleton, and
 * Dispose clears the locator and settings state that the collection shares.
 */
using System;
using System.Linq;
using PrireNor.Organization.DA;
using Prirenor.DA;
using Prirenor.Injection.ServiceLocator;
using Prirenor.Settings;
using Xunit;

namespace PrireNor.Organization.Tests
{
    /// <summary>
    /// CUserManagerDA over FakeDatabase, which records the SQL it sends and its parameters.
    /// </summary>
    [Collection("ServiceLocator")]
    public class UserManagerDATests : IDisposable
    {
        private readonly FakeDatabase _db = FakeDatabase.Instance;

        public UserManagerDATests()
        {
            // Reset runs before Locate so an earlier test's statements don't reach this test's
            // Single lookup.
            _db.Reset();
            _db.Locate();
        }

        public void Dispose()
        {
            // Clearing the injector and settings gives the next ServiceLocator test no leftover
            // state.
            ServiceLocatorInstance.Instance.Injector = null;
            CSettingsFactory.Clean();
            CConfiguration.Reset();
            CSettingsFactory.DefaultSettingsType = EAppSettingsSource.None;
        }

        // A new position or location keeps its guid as a parameter of the insert.
        [Theory]
        [InlineData("ORGPOSITION", "@guidPosition")]
        [InlineData("LOCATION", "@guidLocation")]
        public void CreatingAPositionOrLocationPassesItsGuidAsAParameter(string table, string parameter)
        {
            var guid = "3f2504e0-4f89-11d3-9a0c-0305e82c3301";
            var da = new CUserManagerDA();

            if (table == "ORGPOSITION")
                da.createPosition("Sales", 0, guid);
            else
                da.createLocation("Lisbon", 4, guid);

            // Single fails if the table got no insert or more than one.
            var insert = _db.Statements.Single(s => s.Sql.Contains("INSERT INTO " + table));
            // The guid must appear only as the parameter value, never in the statement text.
            Assert.DoesNotContain(guid, insert.Sql);
            Assert.Equal(guid, insert.Parameters[parameter]);
        }
    }
}
