/*
 * Reads calendar data from the database and turns rows into the shapes the calendar code caches:
 * two maps from integer schema id to schema GUID, and a list of dated calendar ranges for one
 * user. The facade creates a fresh reader object on each call and delegates to it. Each reader
 * gets a provider from the database factory, runs one query, takes the first table and converts it
 * row by row. Conversion failures are not caught here, so a malformed id, GUID, flag or date in
 * any row ends the whole call with an exception.
 */
using Prirenor.Injection.Attributes;
using Prirenor.UtilCommon.Organization.Calendars.Entities;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace Prirenor.Organization.Calendars.Data
{
    /// <summary>
    /// Registered as the singleton for ICalendarDataFacade; it holds no state, so every call goes
    /// to the database.
    /// </summary>
    [ExcludeFromCodeCoverage]
    [DefaultInterfaceImplementation(LifetimeScope = Prirenor.Injection.Attributes.LifetimeScopeType.Singleton)]
    public class CalendarDataFacade : ICalendarDataFacade
    {
        public Dictionary<int, Guid> AllHolidays()
        {
            HolidaysDA da = new HolidaysDA();
            return da.AllHolidays();
        }

        public Dictionary<int, Guid> AllWorkCalendars()
        {
            WorkCalendarDA da = new WorkCalendarDA();
            return da.AllWorkCalendars();
        }

        public List<CalendarRangeVO> WorkCalendarByUser(int idUser)
        {
            WorkingTimeUserDA da = new WorkingTimeUserDA();
            return da.WorkCalendarByUser(idUser);
        }
    }

    [ExcludeFromCodeCoverage]
    internal class HolidaysDA
    {
        /// <summary>
        /// Builds the holiday schema map. Both columns go through ToString before parsing, so a
        /// null column becomes empty text and fails to parse. A repeated id makes Dictionary.Add
        /// throw ArgumentException instead of overwriting the earlier entry.
        /// </summary>
        internal Dictionary<int, Guid> AllHolidays()
        {
            Dictionary<int, Guid> holidayIdMap = new Dictionary<int, Guid>();

            foreach (System.Data.DataRow dr in FindAllGuids().Rows)
            {
                int idHoliday = Convert.ToInt32(dr["idHolidaySchema"].ToString());
                Guid guidHoliday = new Guid(dr["guidHolidaySchema"].ToString());
                holidayIdMap.Add(idHoliday, guidHoliday);
            }

            return holidayIdMap;

        }

        private System.Data.DataTable FindAllGuids()
        {
            Prirenor.DA.IDataProvider provider = Prirenor.DA.CDataServiceFactory.getDatabaseFactory().createDataProvider();
            string sqlQuery = "SELECT idHolidaySchema, guidHolidaySchema FROM HOLIDAYSCHEMA";

            return provider.RunQuery(sqlQuery, "HOLIDAYSCHEMA").Tables[0];
        }
    }

    [ExcludeFromCodeCoverage]
    internal class WorkCalendarDA
    {
        /// <summary>
        /// Same conversion as the holiday map, over the working time schema table; an empty table
        /// yields an empty, non-null map.
        /// </summary>
        internal Dictionary<int, Guid> AllWorkCalendars()
        {
            Dictionary<int, Guid> workCalendarIdMap = new Dictionary<int, Guid>();

            foreach (System.Data.DataRow dr in FindAllGuids().Rows)
            {
                int idWorkCalendar = Convert.ToInt32(dr["idWorkingTimeSchema"].ToString());
                Guid guidWorkCalendar = new Guid(dr["guidWorkingTimeSchema"].ToString());
                workCalendarIdMap.Add(idWorkCalendar, guidWorkCalendar);
            }

            return workCalendarIdMap;
        }

        private System.Data.DataTable FindAllGuids()
        {
            Prirenor.DA.IDataProvider provider = Prirenor.DA.CDataServiceFactory.getDatabaseFactory().createDataProvider();
            string sqlQuery = "SELECT idWorkingTimeSchema, guidWorkingTimeSchema FROM WORKINGTIMESCHEMA";

            return provider.RunQuery(sqlQuery, "WORKINGTIMESCHEMA").Tables[0];
        }
    }

    [ExcludeFromCodeCoverage]
    internal class WorkingTimeUserDA
    {
        /// <summary>
        /// Turns each row for the user into a CalendarRangeVO: a working or non-working definition
        /// plus a from/to date pair encoded as integers by WorkCalendarDateHelper. Non-working rows
        /// still produce a range, with a definition that has no work times. A user with no rows
        /// gets an empty list.
        /// </summary>
        internal List<CalendarRangeVO> WorkCalendarByUser(int idUser)
        {
            System.Data.DataTable workingUserDataTable = CalendarByUser(idUser);
            List<CalendarRangeVO> rangeList = new List<CalendarRangeVO>();
            foreach (System.Data.DataRow dr in workingUserDataTable.Rows)
            {
                bool isWorking = Convert.ToBoolean(dr["isWorking"]);
                CalendarDefinitionVO calendarRangeDefinition = new CalendarDefinitionVO(isWorking);

                // Up to five time slots per row, added in slot order. A slot is taken only when
                // both its start and end text are non-empty, so a null column (whose ToString is
                // empty) drops that slot while the others still count.
                if (isWorking)
                {
                    if (dr["fromTime1"].ToString().Length > 0 && dr["toTime1"].ToString().Length > 0)
                    {
                        calendarRangeDefinition.AddWorkTime(CreateWorkTime(Convert.ToDateTime(dr["fromTime1"].ToString()), Convert.ToDateTime(dr["toTime1"].ToString())));
                    }

                    if (dr["fromTime2"].ToString().Length > 0 && dr["toTime2"].ToString().Length > 0)
                    {
                        calendarRangeDefinition.AddWorkTime(CreateWorkTime(Convert.ToDateTime(dr["fromTime2"].ToString()), Convert.ToDateTime(dr["toTime2"].ToString())));
                    }

                    if (dr["fromTime3"].ToString().Length > 0 && dr["toTime3"].ToString().Length > 0)
                    {
                        calendarRangeDefinition.AddWorkTime(CreateWorkTime(Convert.ToDateTime(dr["fromTime3"].ToString()), Convert.ToDateTime(dr["toTime3"].ToString())));
                    }

                    if (dr["fromTime4"].ToString().Length > 0 && dr["toTime4"].ToString().Length > 0)
                    {
                        calendarRangeDefinition.AddWorkTime(CreateWorkTime(Convert.ToDateTime(dr["fromTime4"].ToString()), Convert.ToDateTime(dr["toTime4"].ToString())));
                    }

                    if (dr["fromTime5"].ToString().Length > 0 && dr["toTime5"].ToString().Length > 0)
                    {
                        calendarRangeDefinition.AddWorkTime(CreateWorkTime(Convert.ToDateTime(dr["fromTime5"].ToString()), Convert.ToDateTime(dr["toTime5"].ToString())));
                    }
                }
                
                // Dates are parsed from text with Convert.ToDateTime, so the stored text must
                // parse under the current culture.
                int fromDate = Prirenor.UtilCommon.Organization.Calendars.Helper.WorkCalendarDateHelper.ConvertDateToInt(Convert.ToDateTime(dr["fromDate"].ToString()));
                int toDate = Prirenor.UtilCommon.Organization.Calendars.Helper.WorkCalendarDateHelper.ConvertDateToInt(Convert.ToDateTime(dr["toDate"].ToString()));

                CalendarRangeVO calendarRange = new CalendarRangeVO(fromDate, toDate, calendarRangeDefinition);
                rangeList.Add(calendarRange);
            }
            return rangeList;
        }

        /// <summary>
        /// Only the hour and minute of each value are passed on, so any date part is ignored. An
        /// end of 00:00 becomes 24:00 inside the adapter; for example, 18:00 to 00:00 yields 18:00
        /// to 24:00.
        /// </summary>
        private WorkTimeVO CreateWorkTime(DateTime fromDate, DateTime toDate)
        {
            Prirenor.Organization.Calendars.Helper.WorkCalendarAdapter adapter = new Prirenor.Organization.Calendars.Helper.WorkCalendarAdapter();
            return adapter.CreateWorkTime(fromDate.Hour, fromDate.Minute, toDate.Hour, toDate.Minute);
        }

        private System.Data.DataTable CalendarByUser(int idUser)
        {
            Prirenor.DA.IDataProvider provider = Prirenor.DA.CDataServiceFactory.getDatabaseFactory().createDataProvider();
            string sqlQuery = "SELECT isWorking, fromDate, toDate, fromTime1, toTime1, fromTime2, toTime2, fromTime3, toTime3, fromTime4, toTime4, fromTime5, toTime5 FROM WORKINGTIMEUSERDATA WHERE idUser = @idUser";

            // The parameter is added before RunQuery so the @idUser placeholder in the query is
            // bound when it runs.
            provider.AddParameter("@idUser", Prirenor.DA.Defs.EDataType.Int, 0, idUser);
            return provider.RunQuery(sqlQuery, "WORKINGTIMEUSERDATA").Tables[0];

        }
    }
}
