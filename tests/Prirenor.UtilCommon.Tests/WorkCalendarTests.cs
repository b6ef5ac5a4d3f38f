using System;
using Prirenor.UtilCommon.Organization.Calendars;
using Prirenor.UtilCommon.Organization.Calendars.Entities;
using Prirenor.UtilCommon.Organization.Calendars.Solver;
using Xunit;

namespace Prirenor.UtilCommon.Tests
{
    public class WorkCalendarTests
    {
        // Monday to Friday 09:00-13:00 and 14:00-18:00; Monday 2026-03-09 is a holiday.
        private static WorkCalendarConfiguration Configuration()
        {
            var calendar = new WorkCalendarVO(Guid.NewGuid());
            foreach (DayOfWeek day in Enum.GetValues(typeof(DayOfWeek)))
            {
                bool working = day != DayOfWeek.Saturday && day != DayOfWeek.Sunday;
                var definition = new CalendarDefinitionVO(working);
                if (working)
                {
                    definition.AddWorkTime(new WorkTimeVO(9, 0, 13, 0));
                    definition.AddWorkTime(new WorkTimeVO(14, 0, 18, 0));
                }
                calendar.AddDayConfiguration(day, definition);
            }
            var holidays = new HolidaysVO(Guid.NewGuid());
            holidays.AddHoliday(20260309);
            return new WorkCalendarConfiguration(calendar, holidays);
        }

        // Due dates: working minutes are added only inside working periods, skipping the lunch
        // break, weekends and holidays.
        [Theory]
        [InlineData("2026-03-04 10:00", 120, "2026-03-04 12:00")] // inside one period
        [InlineData("2026-03-04 12:00", 60, "2026-03-04 13:00")]  // ends exactly at the period's end
        [InlineData("2026-03-04 10:00", 240, "2026-03-04 15:00")] // skips the lunch break
        [InlineData("2026-03-04 07:00", 30, "2026-03-04 09:30")]  // starts before the first period
        [InlineData("2026-03-06 17:00", 120, "2026-03-10 10:00")] // over the weekend and a holiday
        [InlineData("2026-03-04 10:17", 0, "2026-03-04 10:17")]   // nothing to add
        public void SolutionDateAddsWorkingMinutes(string from, int minutes, string expected)
        {
            DateTime result = new SolutionDateForwardSolver().SolutionDate(Configuration(), DateTime.Parse(from), minutes);

            Assert.Equal(DateTime.Parse(expected), result);
        }
    }
}
