using System;
using System.Collections;
using System.Globalization;
using Prirenor.DependencyInjector;
using Prirenor.Settings;
using PrireNor.Web.Interfaces.BL;
using Xunit;

namespace PrireNor.WFES.Tests
{
    /// <summary>
    /// The engine's dates as a client sees them (message tags, map functions), through the
    /// globalization service its module registers, on a server in UTC.
    /// </summary>
    [Collection("Settings")]
    public class ClientGlobalizationTests : IDisposable
    {
        private readonly IGlobalization _globalization;

        public ClientGlobalizationTests()
        {
            CSettingsFactory.DefaultSettingsType = EAppSettingsSource.AppConfigFile;
            CSettingsFactory.Initialize(new Hashtable { { "ServerTimeZone", "UTC" } });
            var injector = new SimpleInjectorImplementation();
            new ProcessEngineModule().Configure(injector);
            _globalization = injector.Resolve<IGlobalization>();
        }

        public void Dispose()
        {
            CSettingsFactory.Clean();
        }

        [Fact]
        public void A_server_date_is_shown_in_the_clients_time_zone_and_format()
        {
            var noon = new DateTime(2024, 3, 1, 12, 30, 0);

            Assert.Equal("2024-03-01 07:30", _globalization.ServerDateToClientStringDateWithCulture(noon, "America/Bogota", CultureInfo.InvariantCulture, "yyyy-MM-dd HH:mm"));
            Assert.Equal(noon, _globalization.ServerDateToClientDateWithCulture(noon, string.Empty));
            // A plain date (no time) is not moved to another day.
            Assert.Equal(noon.Date, _globalization.ServerDateToClientDateWhenDateHasTime(noon.Date, "America/Bogota"));
            Assert.Equal(noon.AddHours(-5), _globalization.ServerDateToClientDateWhenDateHasTime(noon, "America/Bogota"));
        }
    }
}
