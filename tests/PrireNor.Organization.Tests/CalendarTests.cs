using System;
using System.Collections.Generic;
using Prirenor.DependencyInjector;
using Prirenor.Injection.ServiceLocator;
using Prirenor.Metadata;
using Prirenor.Metadata.Interfaces;
using Prirenor.Metadata.ProcessEngine.Calendar;
using Prirenor.Organization.Calendars;
using Prirenor.Organization.Calendars.Data;
using Prirenor.UtilCommon.Organization.Calendars.Entities;
using PrireNor.Organization.Calendars;
using Xunit;

namespace PrireNor.Organization.Tests
{
    /// <summary>
    /// Calendars and working time: CalendarFacade as its callers use it, over the calendar
    /// classes the program registers by their DefaultInterfaceImplementation attributes (manager,
    /// metadata manager, cache, user/organization lookups). Only the catalog (IMetadataManager:
    /// the WorkCalendar and Holidays objects) and ICalendarDataFacade (the repository tables) are
    /// faked. The calendar is the program's default pair: Monday to Friday 09:00-17:00, Saturday
    /// 18:00-00:00, Sunday off, Monday 2026-12-14 a holiday; by date range, Sunday 2026-12-20 is
    /// worked 10:00-12:00 and 2026-12-24/25 are not worked.
    /// </summary>
    [Collection("ServiceLocator")]
    public class CalendarTests : IDisposable
    {
        private static readonly Guid WorkCalendarGuid = new Guid("FC50E34D-DCD9-4FF2-8F67-F0AB280016C6");
        private static readonly Guid HolidaysGuid = new Guid("839B1CC9-1A19-4B39-8F24-A9635FC62C12");

        private readonly SimpleInjectorImplementation _injector = new SimpleInjectorImplementation();
        private readonly Fake<IMetadataManager> _catalog = new Fake<IMetadataManager>();

        public CalendarTests()
        {
            _catalog.On("GetById", args => (Guid)args[0] == WorkCalendarGuid ? (object)Calendar() : Holidays());
            _injector.RegisterDefaultInterfaceImplementations(typeof(WorkCalendarManager).Assembly,
                "Prirenor.Organization.Calendars.Cache", "Prirenor.Organization.Calendars.Metadata",
                "Prirenor.Organization.Calendars.User", "Prirenor.Organization.Calendars.Organization");
            _injector.RegisterType<IWorkCalendarManager, WorkCalendarManager>(Prirenor.Injection.Attributes.LifetimeScopeType.Singleton);
            _injector.RegisterInstance<IMetadataManager>(_catalog.Object);
            _injector.RegisterInstance<ICalendarDataFacade>(new Fake<ICalendarDataFacade>().Object);
            ServiceLocatorInstance.Instance.Injector = _injector;
        }

        public void Dispose()
        {
            ServiceLocatorInstance.Instance.Injector = null;
            _injector.Dispose();
        }

        // Add working time over a calendar with holidays. Three hours from Friday 16:00 are
        // Friday 16-17 and Saturday 18-20; two hours from Saturday 23:00 are Saturday 23-00 and,
        // past the closed Sunday and the Monday holiday, Tuesday 09-10.
        [Fact]
        public void EstimatedDate_AddsWorkingMinutesOverTheCalendar()
        {
            var facade = new CalendarFacade();

            Assert.Equal(new DateTime(2026, 12, 12, 20, 0, 0), facade.EstimatedDate(new DateTime(2026, 12, 11, 16, 0, 0), 180, WorkCalendarGuid, HolidaysGuid));
            Assert.Equal(new DateTime(2026, 12, 15, 10, 0, 0), facade.EstimatedDate(new DateTime(2026, 12, 12, 23, 0, 0), 120, WorkCalendarGuid, HolidaysGuid));
        }

        // A negative duration goes back over working time: from Tuesday 10:00, two hours back
        // take Tuesday 09-10 and, past the Monday holiday and the closed Sunday, Saturday 23-00;
        // a day that covers the rest exactly ends at its start (Saturday 18:00 less eight hours is
        // Friday 09:00, not Thursday 17:00).
        [Fact]
        public void EstimatedDate_NegativeDurationGoesBackOverWorkingTime()
        {
            var facade = new CalendarFacade();

            Assert.Equal(new DateTime(2026, 12, 12, 23, 0, 0), facade.EstimatedDate(new DateTime(2026, 12, 15, 10, 0, 0), -120, WorkCalendarGuid, HolidaysGuid));
            Assert.Equal(new DateTime(2026, 12, 11, 15, 0, 0), facade.EstimatedDate(new DateTime(2026, 12, 11, 17, 0, 0), -120, WorkCalendarGuid, HolidaysGuid));
            Assert.Equal(new DateTime(2026, 12, 11, 9, 0, 0), facade.EstimatedDate(new DateTime(2026, 12, 12, 18, 0, 0), -480, WorkCalendarGuid, HolidaysGuid));
        }

        // Date ranges of the calendar come before the weekday schedule: a worked Sunday takes
        // working time, days of a non-working range take none.
        [Fact]
        public void EstimatedDate_DateRangesOverrideTheWeekdays()
        {
            var facade = new CalendarFacade();

            Assert.Equal(new DateTime(2026, 12, 20, 11, 0, 0), facade.EstimatedDate(new DateTime(2026, 12, 19, 23, 0, 0), 120, WorkCalendarGuid, HolidaysGuid));
            Assert.Equal(new DateTime(2026, 12, 26, 20, 0, 0), facade.EstimatedDate(new DateTime(2026, 12, 23, 16, 0, 0), 180, WorkCalendarGuid, HolidaysGuid));
        }

        // Effective duration counts only working minutes; with neither organization nor user it
        // uses the default calendar. A work time ending at 00:00 runs to the end of the day.
        [Theory]
        [InlineData("2026-12-11 16:00", "2026-12-15 10:00", 60 + 360 + 60)]
        [InlineData("2026-12-12 18:00", "2026-12-13 00:00", 360)]
        [InlineData("2026-12-14 09:00", "2026-12-14 17:00", 0)]
        public void EfectiveDuration_CountsWorkingMinutesOnly(string from, string to, double minutes)
        {
            var facade = new CalendarFacade();

            Assert.Equal(minutes, facade.EfectiveDuration(DateTime.Parse(from), DateTime.Parse(to), null, (CUserPreference)null));
        }

        private static WorkCalendar Calendar()
        {
            var days = new List<CalendarDay>();
            foreach (DayOfWeek day in Enum.GetValues(typeof(DayOfWeek)))
            {
                bool weekday = day != DayOfWeek.Saturday && day != DayOfWeek.Sunday;
                var times = weekday ? Times(9, 17) : day == DayOfWeek.Saturday ? Times(18, 0) : null;
                days.Add(new CalendarDay { WeekDay = day, IsWorking = times != null, WorkTimes = times });
            }
            var ranges = new List<Range>
            {
                new Range { DateFrom = new DateTime(2026, 12, 24), DateTo = new DateTime(2026, 12, 25), IsWorking = false, WorkTimes = Times(9, 17) },
                new Range { DateFrom = new DateTime(2026, 12, 20), DateTo = new DateTime(2026, 12, 20), IsWorking = true, WorkTimes = Times(10, 12) }
            };
            return new WorkCalendar { Id = WorkCalendarGuid, CalendarByDays = days, CalendarByRange = ranges };
        }

        private static Holidays Holidays()
        {
            return new Holidays { Id = HolidaysGuid, Dates = new List<DateInfo> { new DateInfo { Date = new DateTime(2026, 12, 14) } } };
        }

        private static List<Times> Times(int fromHour, int toHour)
        {
            return new List<Times> { new Times { From = new DateTime(2000, 1, 1, fromHour, 0, 0), To = new DateTime(2000, 1, 1, toHour, 0, 0) } };
        }
    }
}
