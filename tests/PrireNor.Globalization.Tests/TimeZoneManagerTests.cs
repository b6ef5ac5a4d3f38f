/*
 * Checks CTimeZoneManager's conversions between the user, server and client time zones, using tz
 * database zone names. The constructor configures the settings with a server zone of UTC, and
 * Dispose clears them again so no other test class inherits them. The tests cover three conversion
 * chains, the fallback rules for empty zone names, times that are left unchanged, ordering dates
 * by their instant, and listing the zones.
 */
using System;
using System.Collections;
using PrireNor.Globalization.TimeZone;
using Prirenor.Settings;
using Xunit;

namespace PrireNor.Globalization.Tests
{
    /// <summary>
    /// Time-zone conversion through CTimeZoneManager, on the tz database in /usr/share/zoneinfo.
    /// </summary>
    public class TimeZoneManagerTests : IDisposable
    {
        public TimeZoneManagerTests()
        {
            CSettingsFactory.DefaultSettingsType = EAppSettingsSource.AppConfigFile;
            // Setting the server zone to UTC makes the expected server times easy to check by
            // hand.
            CSettingsFactory.Initialize(new Hashtable { { "ServerTimeZone", "UTC" } });
        }

        public void Dispose()
        {
            CSettingsFactory.Clean();
            CSettingsFactory.DefaultSettingsType = EAppSettingsSource.None;
        }

        // The job: convert a user's wall-clock time to the server's and the server's to a client's.
        [Fact]
        public void ConvertsBetweenUserServerAndClientZones()
        {
            // The first argument is the user zone and the second the client zone, as the fallback
            // test shows.
            var manager = new CTimeZoneManager("Europe/Madrid", "America/New_York");

            // In July Madrid is UTC+2, so 12:00 in Madrid is 10:00 UTC. In January New York is
            // UTC-5, so 12:00 UTC becomes 07:00.
            Assert.Equal(new DateTime(2024, 7, 1, 10, 0, 0), manager.UserDateToServerDate(new DateTime(2024, 7, 1, 12, 0, 0)));
            Assert.Equal(new DateTime(2024, 1, 15, 7, 0, 0), manager.ServerDateToClientDate(new DateTime(2024, 1, 15, 12, 0, 0)));
            // The conversion passes through the server: 12:00 in Madrid is 10:00 UTC, which is
            // 06:00 in New York under July's UTC-4.
            Assert.Equal(new DateTime(2024, 7, 1, 6, 0, 0), manager.UserDateToClientDate(new DateTime(2024, 7, 1, 12, 0, 0)));
        }

        [Fact]
        public void EmptyZoneNamesFallBackToServerThenUser()
        {
            // An empty user zone falls back to the server zone, UTC. An empty client zone falls
            // back to the user zone.
            var manager = new CTimeZoneManager("", "");
            Assert.Equal("UTC", manager.UserTimeZoneName);
            Assert.Equal("UTC", manager.ClientTimeZoneName);

            manager = new CTimeZoneManager("Asia/Tokyo", "");
            Assert.Equal("Asia/Tokyo", manager.ClientTimeZoneName);
        }

        // Times that do not exist once in the source zone, or lie outside the handled range, come
        // back unchanged.
        [Theory]
        [InlineData(2024, 3, 31, 2, 30)]   // spring-forward gap in Madrid
        [InlineData(2024, 10, 27, 2, 30)]  // fall-back hour in Madrid
        [InlineData(2040, 6, 1, 12, 0)]    // after MaxTime
        public void TimesThatAreNotValidAreLeftUnchanged(int year, int month, int day, int hour, int minute)
        {
            var manager = new CTimeZoneManager("Europe/Madrid", "");
            var time = new DateTime(year, month, day, hour, minute, 0);
            Assert.Equal(time, manager.UserDateToServerDate(time));
        }

        [Fact]
        public void DatesInDifferentZonesAreOrderedByTheirInstant()
        {
            // As instants, Madrid 09:00 is 07:00 UTC, UTC 08:00 is 08:00 UTC, and New York 05:00
            // is 09:00 UTC. This gives earliest index 1, latest index 2, and ascending order
            // Madrid, UTC, New York.
            var dates = new ArrayList
            {
                new CTimeZoneManager.DateTimeAndZone(new DateTime(2024, 7, 1, 8, 0, 0), "UTC"),
                new CTimeZoneManager.DateTimeAndZone(new DateTime(2024, 7, 1, 9, 0, 0), "Europe/Madrid"),
                new CTimeZoneManager.DateTimeAndZone(new DateTime(2024, 7, 1, 5, 0, 0), "America/New_York"),
            };

            Assert.Equal(1, CTimeZoneManager.EarlierDateIndex(dates));
            Assert.Equal(2, CTimeZoneManager.LaterDateIndex(dates));
            var sorted = CTimeZoneManager.SortDates(dates, true);
            Assert.Equal(new[] { "Europe/Madrid", "UTC", "America/New_York" },
                new[] { ((CTimeZoneManager.DateTimeAndZone)sorted[0]).TimeZoneName, ((CTimeZoneManager.DateTimeAndZone)sorted[1]).TimeZoneName, ((CTimeZoneManager.DateTimeAndZone)sorted[2]).TimeZoneName });
        }

        [Fact]
        public void ListsTheZonesOfTheDatabase()
        {
            ArrayList zones = CTimeZoneManager.GetAllZones();
            Assert.Contains("Europe/Madrid", zones.ToArray());
            // Zones are listed by their names relative to the zoneinfo root, without the posix/
            // copies, and in ordinal order.
            Assert.DoesNotContain("posix/Europe/Madrid", zones.ToArray());
            Assert.True(string.CompareOrdinal((string)zones[0], (string)zones[1]) < 0);
        }
    }
}
