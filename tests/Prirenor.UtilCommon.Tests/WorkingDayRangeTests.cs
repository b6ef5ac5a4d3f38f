using System;
using Prirenor.UtilCommon.Organization.Calendars;
using Prirenor.UtilCommon.Organization.Calendars.Entities;
using Xunit;

namespace Prirenor.UtilCommon.Tests
{
    public class WorkingDayRangeTests
    {
        // March 2026 is a non-working range; a working range 09:00-13:00 inside it starts on the
        // 10th. Ranges are read in start order, so the whole-month range is met first.
        [Fact]
        public void IsWorkingDay_OverlappingRanges_AgreesWithTheDaysWorkTimes()
        {
            var calendar = new WorkCalendarVO(Guid.NewGuid());
            var working = new CalendarDefinitionVO(true);
            working.AddWorkTime(new WorkTimeVO(9, 0, 13, 0));
            calendar.AddRange(new CalendarRangeVO(20260301, 20260331, new CalendarDefinitionVO(false)));
            calendar.AddRange(new CalendarRangeVO(20260310, 20260312, working));
            var configuration = new WorkCalendarConfiguration(calendar, new HolidaysVO(Guid.NewGuid()));

            Assert.Empty(configuration.DayWorkTimes(new DateTime(2026, 3, 11), 20260311));
            Assert.False(configuration.IsWorkingDay(new DateTime(2026, 3, 11)));
        }
    }
}
