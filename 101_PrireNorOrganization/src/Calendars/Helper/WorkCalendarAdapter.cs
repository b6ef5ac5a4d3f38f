/*
 * Converts calendar and holiday metadata objects into the value objects that the rest of this code
 * caches and combines. It also builds individual work times, both for this converter and for the
 * database reader. A calendar is converted in two passes, weekday definitions first and then dated
 * ranges, both added to one WorkCalendarVO. A NullReferenceException during calendar conversion is
 * rethrown as SystemMetadataException; holiday conversion has no such wrapping.
 */
using Prirenor.Metadata.ProcessEngine.Calendar;

using Prirenor.UtilCommon.Organization.Calendars.Entities;
using Prirenor.UtilCommon.Organization.Calendars.Helper;
using System;
using System.Collections.Generic;

namespace Prirenor.Organization.Calendars.Helper
{
    /// <summary>
    /// Represents a system exception when it is not possible
    /// to read the work calendar metadata
    /// </summary>
    public class SystemMetadataException : Exception { }

    internal class WorkCalendarAdapter
    {
        /// <summary>
        /// An end of exactly 00:00 is read as the end of the day, so 18:00 to 00:00 becomes 18:00
        /// to 24:00. Any other end, such as 00:30, and any start, including 00:00, pass through
        /// unchanged.
        /// </summary>
        internal WorkTimeVO CreateWorkTime(int startHour, int startMinute, int endHour, int endMinute)
        {
            if (endHour == 0 && endMinute == 0)
            {
                //Special case for WorkCalendar until midnight
                endHour = 24;
            }
            return new WorkTimeVO(startHour, startMinute, endHour, endMinute);
        }

        /// <summary>
        /// Id.Value is read before any conversion. Null collections of days or ranges are skipped,
        /// so a calendar with neither still yields an empty WorkCalendarVO.
        /// </summary>
        internal WorkCalendarVO WorkCalendarVO(Prirenor.Metadata.ProcessEngine.Calendar.WorkCalendar calendar)
        {
            try
            {
                WorkCalendarVO calendarVO = new WorkCalendarVO(calendar.Id.Value);

                //Days configuration
                AddDayConfigurations(calendar, calendarVO);

                //Range configuration
                AddRangeConfigurations(calendar, calendarVO);

                return calendarVO;
            }
            catch (System.NullReferenceException)
            {
                // The new exception carries no message or inner exception, so callers see only its
                // type.
                throw new SystemMetadataException();
            }
        }

        /// <summary>
        /// Each holiday date is stored as the integer produced by WorkCalendarDateHelper, and null
        /// Dates gives a HolidaysVO with no holidays. A null holidays argument is not caught here.
        /// </summary>
        internal HolidaysVO HolidaysVO(Holidays holidays)
        {
            HolidaysVO holidaysVO = new HolidaysVO(holidays.Id.Value);
            if (holidays.Dates != null)
            {
                foreach (DateInfo dateInfo in holidays.Dates)
                {
                    holidaysVO.AddHoliday(WorkCalendarDateHelper.ConvertDateToInt(dateInfo.Date));
                }
            }
            return holidaysVO;
        }

        private void AddRangeConfigurations(Prirenor.Metadata.ProcessEngine.Calendar.WorkCalendar workCalendar, WorkCalendarVO calendarVO)
        {
            if (workCalendar.CalendarByRange != null)
            {
                foreach (Prirenor.Metadata.ProcessEngine.Calendar.Range range in workCalendar.CalendarByRange)
                {
                    //Add a range configuration
                    int fromDate = WorkCalendarDateHelper.ConvertDateToInt(range.DateFrom);
                    int toDate = WorkCalendarDateHelper.ConvertDateToInt(range.DateTo);
                    CalendarDefinitionVO definition = new CalendarDefinitionVO(range.IsWorking);

                    // Work times are read only for working ranges; a non-working range keeps an
                    // empty definition even when WorkTimes is filled.
                    if (range.IsWorking && range.WorkTimes != null)
                    {
                        foreach (Prirenor.Metadata.ProcessEngine.Calendar.Times wt in range.WorkTimes)
                        {
                            definition.AddWorkTime(CreateWorkTime(wt.From.Hour, wt.From.Minute, wt.To.Hour, wt.To.Minute));
                        }
                    }

                    CalendarRangeVO calendarRange = new CalendarRangeVO(fromDate, toDate, definition);
                    calendarVO.AddRange(calendarRange);
                }
            }
        }

        private void AddDayConfigurations(Prirenor.Metadata.ProcessEngine.Calendar.WorkCalendar workCalendar, WorkCalendarVO calendarVO)
        {
            if (workCalendar.CalendarByDays != null)
            {
                foreach (CalendarDay day in workCalendar.CalendarByDays)
                {
                    CalendarDefinitionVO definition = new CalendarDefinitionVO(day.IsWorking);

                    if (day.IsWorking && day.WorkTimes != null)
                    {
                        foreach (Prirenor.Metadata.ProcessEngine.Calendar.Times wt in day.WorkTimes)
                        {
                            definition.AddWorkTime(CreateWorkTime(wt.From.Hour, wt.From.Minute, wt.To.Hour, wt.To.Minute));
                        }
                    }

                    // Days are added in the order the metadata lists them, keyed by WeekDay.
                    calendarVO.AddDayConfiguration(day.WeekDay, definition);
                }
            }
        }
    }
}
