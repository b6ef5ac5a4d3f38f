/*
 * Computes when a wait task is expected to finish by advancing a start time by newValue. The
 * advance uses either the organization's working-time calendar or plain minutes. The factory wraps
 * the calendar-based calculator in a decorator that does the calculation in the organization's
 * time zone whenever one is named.
 */
using System;
using PrireNor.Organization.Calendars;
using Prirenor.Settings;
using PrireNor.Globalization.TimeZone;
using PrireNor.Defs;
using TimeZone = PrireNor.Globalization.TimeZone.CTimeZoneManager;
using Prirenor.Interfaces.Jobs;

namespace PrireNor.WFES.WFE.WaitTaskEstimaedSolutionDate
{
    public static class WaitTaskEstimatedSolutionDateFactory
    {
        public static IWaitTaskEstimatedSolutionDate Create()
        {
            return new WaitEstimatedSolutionDateOrgTimeZoneDecorator(new WaitTaskEstimatedSolutionDate(new CalendarFacade()));
        }
    }

    public class WaitTaskEstimatedSolutionDate : IWaitTaskEstimatedSolutionDate
    {
        private readonly CalendarFacade calendarFacade;

        public WaitTaskEstimatedSolutionDate(CalendarFacade calendarFacade)
        {
            this.calendarFacade = calendarFacade;
        }

        public DateTime Calculate(DateTime now, int newValue, CProcess process)
        {
            // The setting defaults to true. When it is off, now 10:00 with newValue 90 gives
            // 11:30, with no calendar applied.
            var considerHolidays = CSettingsFactory.GetBoolean("EnableWorkingTimeSchemaInWaits", true);

            return considerHolidays ? calendarFacade.SolutionDate(now, newValue, process.Organization, null) : now.AddMinutes(Convert.ToDouble(newValue));
        }
    }

    public class WaitEstimatedSolutionDateOrgTimeZoneDecorator : IWaitTaskEstimatedSolutionDate
    {
        private readonly IWaitTaskEstimatedSolutionDate _wrappee;

        public WaitEstimatedSolutionDateOrgTimeZoneDecorator(IWaitTaskEstimatedSolutionDate wrappee)
        {
            _wrappee = wrappee;
        }

        public DateTime Calculate(DateTime now, int newValue, CProcess process)
        {
            // Without a time zone name, the inner result is returned unchanged. Otherwise now is
            // converted to organization time, calculated there and converted back, so the calendar
            // is applied in local time.
            if (!string.IsNullOrEmpty(process.Organization.TimeZoneName))
            {
                var orgTimeZone = new TimeZone(process.Organization.TimeZoneName, string.Empty);
                var orgDatTime = orgTimeZone.ServerDateToClientDate(now);
                var solutiondatetimeinorgtimezone = _wrappee.Calculate(orgDatTime, newValue, process);
                return orgTimeZone.ClientDateToServerDate(solutiondatetimeinorgtimezone);
            }

            return _wrappee.Calculate(now, newValue, process);
        }
    }
}
