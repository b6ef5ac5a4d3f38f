/*
 * Computes working minutes between two date-times from a working time schema in WORKINGTIMEDATA
 * and a holiday set in HOLIDAYSET, and derives typical daily hours from it. GetData turns each
 * schema row into a WorkingTimeSchemaItem with up to five time ranges placed on 1900-01-01.
 * GetItem picks the item for a date, preferring a dated WeekDay 0 row and falling back to the
 * weekday row. GetNextValidTime moves a moment forward to the next working range.
 * GetEffectiveDuration loads _holidays before snapping, then walks range by range summing minutes;
 * IsWorkingDay reads that shared table, so it works only after the holiday load.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Prirenor.DA;
using Prirenor.DA.Defs;
using Prirenor.Injection.Attributes;
using Prirenor.UtilCommon;

namespace Prirenor.DataStore.WorkingTimeSchema
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Transient)]
    public class WorkingTimeSchemaHelper : IWorkingTimeSchemaHelper
    {
        /// <summary>
        /// Holiday dates keyed by the Ticks of their midnight, so any time on a holiday finds the
        /// same key; replaced wholesale on each GetWorkingTimeSchemaHolidays call.
        /// </summary>
        private Hashtable _holidays;

        /// <summary>
        /// Returns the working hours of the first day, counting forward from 30 days before today
        /// and stopping before today, whose computed duration is positive; e.g. a first such day of
        /// 450 minutes gives 7.5, since the minutes are divided as doubles.
        /// </summary>
        public double GetHoursDayWithSchema(CConfiguration dbConfig)
        {
            double hoursWorked = 0;
            for (var day = DateTime.Today.Subtract(new TimeSpan(30, 0, 0, 0)) ; day < DateTime.Today; day = day.AddDays(1))
            {
                hoursWorked = GetHoursWorkedPerDay(day, dbConfig) / 60;
                if(hoursWorked > 0)
                {
                    break;
                }
            }
            if (Math.Abs(hoursWorked - 0) < double.Epsilon)
                hoursWorked = 8; //If hours are zero, I'll suppose 8 hours like a day standard
            return hoursWorked;
        }

        /// <summary>
        /// Measures one calendar day, from dateFrom to the same time a day later, with working time
        /// schema 1 and holiday schema 1; the result is in whole minutes.
        /// </summary>
        private double GetHoursWorkedPerDay(DateTime dateFrom, CConfiguration dbConfig)
        {
            var schema = GetWorkingTimeSchemaData(1, dbConfig);    
            var time = GetEffectiveDuration(dateFrom, dateFrom.AddDays(1), GetWorkingTimeSchemaData(1, dbConfig), 1, 1, dbConfig);
            return time; 
        }


        /// <summary>
        /// Gets working time schema data for a workign time schema identifier
        /// </summary>
        /// <param name="id">working time schema identifier</param>
        /// <param name="dbConfig">input configuration</param>
        /// <returns>Returns a <see cref="DataTable">datatable</see></returns>
        private DataTable GetWorkingTimeSchemaData(int id, CConfiguration dbConfig)
        {
            using (
                IDataProvider dataProvider =
                    CDataServiceFactory.getDatabaseFactory().createDataProvider(dbConfig))
            {
                // Search options from database
                dataProvider.AddParameter("@id", EDataType.Int, 4, id);
                // Weekday rows (positive weekDay) come first in ascending order, then rows with
                // weekDay 0, because SIGN desc puts 1 before 0.
                return dataProvider.RunQuery("SELECT idWorkingTimeData,       idWorkingTimeSchema,       weekDay,       isWorking,       fromDate,       toDate,       guidWorkingTimeData,       dplyWorkingTimeData,       fromTime1,       toTime1,       fromTime2,       toTime2,       fromTime3,       toTime3,       fromTime4,       toTime4,       fromTime5,       toTime5 FROM WORKINGTIMEDATA WHERE idWorkingTimeSchema = @id ORDER BY SIGN(weekday) desc, weekday", "TABLE").Tables["TABLE"];
            }
        }

        /// <summary>
        /// Reloads _holidays from HOLIDAYSET for the given holiday schema, keying each date by its
        /// midnight Ticks; Hashtable.Add throws ArgumentException if two rows share a date.
        /// </summary>
        private void GetWorkingTimeSchemaHolidays(int id, CConfiguration dbConfig)
        {
            var dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(dbConfig);
            _holidays = new Hashtable();
            DataTable dtHolidaySchema;

            using (dataProvider)
            {
                dataProvider.AddParameter("@id", EDataType.Int, 4, id); // Search options from database
                dtHolidaySchema = dataProvider.RunQuery("SELECT idHoliday, holidayDate, idHolidaySchema FROM HOLIDAYSET WHERE HOLIDAYSET.idHolidaySchema = @id", "TABLE").Tables["TABLE"];
            }

            foreach (var holiday in
                from DataRow row in dtHolidaySchema.Rows
                let dateOfHoliday = Convert.ToDateTime(row["holidayDate"])
                select dateOfHoliday)
            {
                _holidays.Add(holiday.Date.Ticks, holiday);
            }
        }

        /// <summary>
        /// Returns working minutes between dateFrom and dateTo under schema schemaId and holiday
        /// set holidaySchemaId, truncated to whole minutes; the schema table passed in only decides
        /// the empty case, since the ranges themselves are reloaded through GetData.
        /// </summary>
        private double GetEffectiveDuration(DateTime dateFrom, DateTime dateTo, DataTable schema, int schemaId, int holidaySchemaId, CConfiguration dbConfig)
        {
            double totalMinutes = 0;
            if ((dateTo).CompareTo(dateFrom) <= 0)
            {
                // Due date must be greater than start date
                return totalMinutes;
            }

            // If there is no a schema, it will be an ordinary difference between 
            // dates in minutes

            if (schema.Rows.Count == 0)
            {
                return 0;
            }

            DateTime auxDate = dateFrom;

            // There is a schema, then the schema will be considered to calculate
            // the difference in minutes 

            // Get working days calendar configuration
            var schemaList = GetData(schemaId, dbConfig);
            // Holidays must be loaded before the first GetNextValidTime call, because IsWorkingDay
            // reads _holidays there.
            GetWorkingTimeSchemaHolidays(holidaySchemaId, dbConfig);
            // Verify the dateFrom, because this date can be not working day or 
            // time. In this case, we have to find the next day and time, 
            // otherwise this dates wouldn't consider any time on schema calculation.
            dateFrom = GetNextValidTime(auxDate, schemaList);
            // dateTo is snapped as well, so an end outside working time counts as the start of the
            // next working range; the loop below finishes only when it reaches the day and range
            // holding this snapped end.
            dateTo = GetNextValidTime(dateTo, schemaList);

            // Initialize auxDate with the new dateFrom
            auxDate = dateFrom;

            // Getting dates difference in minutes according to the working schema
            bool hasFinished = false;

            // Example: ranges 08:00-12:00 and 13:00-17:00 on a working day, dateFrom 09:00 and
            // dateTo 15:00 that day. Range 1 holds auxDate, so 12:00 - 09:00 = 180 is added and
            // auxDate moves to 12:00; range 2 holds dateTo, so 15:00 - 13:00 = 120 is added and
            // the loop ends with 300.
            while (!hasFinished)
            {
                var item = GetItem(auxDate, schemaList);
                
                if (IsWorkingDay(item, auxDate))
                {
                    /* Consider 5 time range for each day (working and not working). In this
                     * First, it will validate if auxDate, dateFrom and dateTo are the same
                     * day (isSameDay = true) because in this 
                     * case the difference will be the ending date (dateTo) and 
                     * initial date (dateFrom).
                     * Then, if dateTo is in the range time, it means that dateTo is a 
                     * working date, then the total minutes will be the difference 
                     * between the end of the ranges time and dateTo.
                     * if dateTo is not in the range time, but auxDate is in it,
                     * the difference will be the end of time range and dateFrom.
                     * If auxDate is greater than dateFrom, the difference will be 
                     * the end of time range and the begining of the time range
                     */

                    bool isFromDay = UtilCommons.IsDateEqual(auxDate, dateFrom);
                    bool isToDay = UtilCommons.IsDateEqual(auxDate, dateTo);

                    // Ranges are visited 1 to 5 in order, and the first one that holds dateTo on
                    // its day ends the whole calculation, so any later range of that day is not
                    // counted.
                    for (var i = 1; i <= 5; i++)
                    {
                        bool isDateToInRange = IsTimeInRange(item, i, dateTo);
                        double difDate;
                        bool isAuxDateInRange;

                        var workTimeRange = GetTimeRangeMinutes(item, i);
                        difDate = workTimeRange.TotalMinutes;
                        // Holds only on the start day, so on later days no range is treated as the
                        // partial first range.
                        isAuxDateInRange = IsTimeInRange(item, i, auxDate) && isFromDay;
                        // The end lies in this range on this day: count from dateFrom when the
                        // start is in the same range, otherwise from the range start, then stop.
                        if (isToDay && isDateToInRange)
                        {
                            TimeSpan difFinalDuration = default(TimeSpan);
                            if (isAuxDateInRange)
                            {
                                difFinalDuration = dateTo.TimeOfDay - dateFrom.TimeOfDay;

                            }
                            else
                            {
                                difFinalDuration = dateTo.TimeOfDay - GetWorkTimeRange(i, item)[0].TimeOfDay;
                            }

                            totalMinutes += difFinalDuration.TotalMinutes;
                            hasFinished = true;
                            break;
                        }
                        else if (isValidTimeRange(item, i))
                        {
                            var startTime = GetWorkTimeRange(i, item)[0];
                            var endTime = GetWorkTimeRange(i, item)[1];

                            var difference = endTime - startTime;
                            // A range ending on the next day, such as 22:00 to a 0000 end stored
                            // as 1900-01-02, is clamped to 23:59:59 so the TimeOfDay arithmetic
                            // and the new auxDate stay on the same day; the full-range total
                            // difDate still uses the unclamped length.
                            if (difference.TotalDays >= 1 || startTime.Date < endTime.Date)
                            {
                                endTime = new DateTime(endTime.Year, endTime.Month,
                                                                     endTime.Day, 23, 59, 59);
                            }

                            // On the start day the partial range from dateFrom to the range end is
                            // added; once auxDate has moved past dateFrom, as on every later day,
                            // the full range length is added instead. Either way auxDate moves to
                            // the range end.
                            if (isAuxDateInRange)
                            {
                                TimeSpan difStartDuration = endTime.TimeOfDay - dateFrom.TimeOfDay;
                               totalMinutes += difStartDuration.TotalMinutes;
                                auxDate = new DateTime(auxDate.Year, auxDate.Month, auxDate.Day, endTime.Hour, endTime.Minute, endTime.Second);
                            }
                            else if (auxDate > dateFrom)
                            {
                                totalMinutes += difDate;
                                auxDate = new DateTime(auxDate.Year, auxDate.Month, auxDate.Day, endTime.Hour, endTime.Minute, endTime.Second);
                            }
                        }
                    }
                }

                if (!hasFinished)
                {
                    // Stepping one minute past the last range end and snapping moves auxDate to
                    // the next working range, which may be on a later day.
                    auxDate = GetNextValidTime(auxDate.AddMinutes(1), schemaList);
                }
            }//while

            // The cast drops any fraction of a minute, e.g. 90.5 minutes becomes 90.
            return (int)totalMinutes;
        }

        /// <summary>
        /// Compares only the time of day, moved onto 1900-01-01 like the stored ranges; both ends
        /// are inclusive here, unlike GetNextValidTime, which treats the end as exclusive.
        /// </summary>
        private bool IsTimeInRange(WorkingTimeSchemaItem item, int range, DateTime currentDate)
        {
            var dateToCompare = new DateTime(1900, 1, 1, currentDate.Hour, currentDate.Minute, currentDate.Second);
            var startTime = GetWorkTimeRange(range, item)[0];
            var endTime = GetWorkTimeRange(range, item)[1];

            return dateToCompare >= startTime && dateToCompare <= endTime &&
                   isValidTimeRange(item, range);
        }

        /// <summary>
        /// Length of the range as stored, e.g. 22:00 to a 0000 end on 1900-01-02 gives 120 minutes,
        /// and an unset range with both ends MinValue gives zero.
        /// </summary>
        private TimeSpan GetTimeRangeMinutes(WorkingTimeSchemaItem item, int range)
        {
            var startTime = GetWorkTimeRange(range, item)[0];
            var endTime = GetWorkTimeRange(range, item)[1];
            return endTime - startTime;
        }

        /// <summary>
        /// Returns date unchanged when it falls on a working day inside a valid range, start
        /// inclusive and end exclusive; otherwise it jumps forward and checks again, returning only
        /// once such a time is found.
        /// </summary>
        private DateTime GetNextValidTime(DateTime date, 
            WorkintTimeSchemaList schemaList)
        {
            while (true)
            {
                var item = GetItem(date, schemaList);
                var dateToValidate = new DateTime(1900, 1, 1, date.Hour, 
                    date.Minute, date.Second);

                // First it will try to see if day and time are greater than
                // the range time. Otherwise it will move to the beginning of next work range
                if (IsWorkingDay(item, date))
                {
                    for (var range = 1; range <= 5; range++)
                    {
                        var startTime = GetWorkTimeRange(range, item)[0];
                        var endTime = GetWorkTimeRange(range, item)[1];

                        if (dateToValidate >= startTime)
                        {
                            if (dateToValidate < endTime && isValidTimeRange(item, range))
                            {
                                // It means that the date is in a valid time range,
                                // so it will return it.
                                return date;
                            }
                        }
                    }
                }

                // Here it will choose the next work range in a working day, or
                // if the current day is not a working day it it will return
                // the next working day
                
                bool isRangeFound = false;

                // This search ignores whether the day is working; the next pass of the loop
                // rejects the jump if the day is a holiday or non-working. Unset ranges start at
                // MinValue, earlier than any 1900 time, so they never match here.
                for (var range = 1; range <= 5; range++)
                {
                    var startTime = GetWorkTimeRange(range, item)[0];
                    if (dateToValidate < startTime)
                    {
                        date = new DateTime(date.Year, date.Month, date.Day, 
                            startTime.Hour, startTime.Minute, startTime.Second);
                        isRangeFound = true;
                        break;
                    }
                }

                if (!isRangeFound)
                {
                    // No later range today: move to the next day at range 1's start, since
                    // GetWorkTimeRange maps 0 to range 1; an unset range 1 gives midnight, because
                    // MinValue has a zero time.
                    var startTime = GetWorkTimeRange(0, item)[0];
                    date = date.AddDays(1);
                    date = new DateTime(date.Year, date.Month, date.Day, 
                        startTime.Hour, startTime.Minute, startTime.Second);
                }

            }
        }

        /// <summary>
        /// A range counts as set unless both its start and end equal DateTime.MinValue, the value
        /// GetData stores for an empty time.
        /// </summary>
        private bool isValidTimeRange(WorkingTimeSchemaItem item, int range)
        {
            var startTime = GetWorkTimeRange(range, item)[0];
            var endTime = GetWorkTimeRange(range, item)[1];
            {
                if (!UtilCommons.IsDateEqual(startTime, DateTime.MinValue) || 
                    !UtilCommons.IsDateEqual(endTime, DateTime.MinValue))
                    return true;
                else
                    return false;
            }
        }

        /// <summary>
        /// A day works only if its item is marked working and its date is not a holiday; _holidays
        /// must already be loaded, and the Hashtable indexer returns null for a missing key.
        /// </summary>
        private bool IsWorkingDay(WorkingTimeSchemaItem item, DateTime date)
        {
            if (!item.IsWorking)
                return false;

            if (_holidays[date.Date.Ticks] != null) //Holiday validation
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Parses HHmm text onto 1900-01-01, e.g. 0830 becomes 08:30; empty or blank text gives
        /// DateTime.MinValue, and any type other than from or to also returns MinValue.
        /// </summary>
        private static DateTime ConvertIntToDate(string time, string type)
        {
            //Inner method to calculate hours and minutes just like integer values.
            var dateTime = DateTime.MinValue;
            switch (type)
            {
                case "from":
                    //0100 means 01:00
                    if(!string.IsNullOrEmpty(time.Trim()))
                        dateTime = new DateTime(1900, 1, 1, Convert.ToInt32(time.Substring(0, 2)), Convert.ToInt32(time.Substring(2,2)), 0);
                    else
                        dateTime = DateTime.MinValue;
                    break;
                case "to":
                    //2359 means 23:59  
                    if(!string.IsNullOrEmpty(time.Trim()))
                    {
                        //0000 means midnight at the end of the day
                        if (time == "0000")
                        {
                            // A to value of 0000 lands on 1900-01-02 00:00, so it sorts after
                            // every start time of the day instead of before it.
                            dateTime = new DateTime(1900, 1, 2, Convert.ToInt32(time.Substring(0, 2)),
                                                         Convert.ToInt32(time.Substring(2, 2)), 0);
                        }
                        else
                        {
                            dateTime = new DateTime(1900, 1, 1, Convert.ToInt32(time.Substring(0, 2)),
                                                                 Convert.ToInt32(time.Substring(2, 2)), 0);
                        }
                    }
                    else
                        dateTime = DateTime.MinValue;
                    break;
            }
            
            return dateTime;
        }

        /// <summary>
        /// Loads the schema rows again and builds one item per row in query order; DBNull dates
        /// become MinValue.
        /// </summary>
        private WorkintTimeSchemaList GetData(int id, CConfiguration dbConfig)
        {
            var schemaList = new WorkintTimeSchemaList();
            foreach (DataRow row in GetWorkingTimeSchemaData(id, dbConfig).Rows)
            {
                var timeFrom1 = row["fromTime1"].ToString();
                var timeTo1 = row["toTime1"].ToString();
                var timeFrom2 = row["fromTime2"].ToString();
                var timeTo2 = row["toTime2"].ToString();
                var timeFrom3 = row["fromTime3"].ToString();
                var timeTo3 = row["toTime3"].ToString();
                var timeFrom4 = row["fromTime4"].ToString();
                var timeTo4 = row["toTime4"].ToString();
                var timeFrom5 = row["fromTime5"].ToString();
                var timeTo5 = row["toTime5"].ToString();


                // Time values longer than four characters are parsed with Convert.ToDateTime;
                // shorter ones are read as HHmm through ConvertIntToDate.
                var item = new WorkingTimeSchemaItem()
                               {
                                   Id = Convert.ToInt32(row["idWorkingTimeData"]),
                                   WeekDay =
                                       UtilCommons.NullToInt(row["weekDay"], 0),
                                   IsWorking =
                                       UtilCommons.NullToBool(row["isWorking"], false),
                                   DateFrom = UtilCommons.IsNull(row["fromDate"]) ? DateTime.MinValue : Convert.ToDateTime(row["fromDate"]),
                                   DateTo = UtilCommons.IsNull(row["toDate"]) ? DateTime.MinValue : Convert.ToDateTime(row["toDate"]),
                                   TimeFrom1 = !string.IsNullOrEmpty(timeFrom1) && timeFrom1.Length > 4 ? Convert.ToDateTime(timeFrom1) : ConvertIntToDate(timeFrom1, "from"),
                                   TimeTo1 = !string.IsNullOrEmpty(timeTo1) && timeTo1.Length > 4 ? Convert.ToDateTime(timeTo1) : ConvertIntToDate(timeTo1, "to"),
                                   TimeFrom2 = !string.IsNullOrEmpty(timeFrom2) && timeFrom2.Length > 4 ? Convert.ToDateTime(timeFrom2) : ConvertIntToDate(timeFrom2, "to"),
                                   TimeTo2 = !string.IsNullOrEmpty(timeTo2) && timeTo2.Length > 4 ? Convert.ToDateTime(timeTo2) : ConvertIntToDate(timeTo2, "to"),
                                   TimeFrom3 = !string.IsNullOrEmpty(timeFrom3) && timeFrom3.Length > 4 ? Convert.ToDateTime(timeFrom3) : ConvertIntToDate(timeFrom3, "to"),
                                   TimeTo3 = !string.IsNullOrEmpty(timeTo3) && timeTo3.Length > 4 ? Convert.ToDateTime(timeTo3) : ConvertIntToDate(timeTo3, "to"),
                                   TimeFrom4 = !string.IsNullOrEmpty(timeFrom4) && timeFrom4.Length > 4 ? Convert.ToDateTime(timeFrom4) : ConvertIntToDate(timeFrom4, "to"),
                                   TimeTo4 = !string.IsNullOrEmpty(timeTo4) && timeTo4.Length > 4 ? Convert.ToDateTime(timeTo4) : ConvertIntToDate(timeTo4, "to"),
                                   TimeFrom5 = !string.IsNullOrEmpty(timeFrom5) && timeFrom5.Length > 4 ? Convert.ToDateTime(timeFrom5) : ConvertIntToDate(timeFrom5, "to"),
                                   TimeTo5 = !string.IsNullOrEmpty(timeTo5) && timeTo5.Length > 4 ? Convert.ToDateTime(timeTo5) : ConvertIntToDate(timeTo5, "to")
                               };
                schemaList.Items.Add(item);
            }
            return schemaList;
        }

        /// <summary>
        /// Picks the schema item for a date: the first WeekDay 0 row whose DateFrom to DateTo range
        /// contains the date, else the row for the date's weekday, else an empty item that is not
        /// working and has no ranges.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1806:DoNotIgnoreMethodResults", MessageId = "Prirenor.DataStore.WorkingTimeSchema.WorkintTimeSchemaList")]
        private WorkingTimeSchemaItem GetItem(DateTime date, WorkintTimeSchemaList list)
        {
            WorkingTimeSchemaItem item = null;
            bool isRange = false;
            int day = 0;

            //// First it will try to see if the DateFrom = dateTo, it means that
            //// it is a special day.
            
            foreach (WorkingTimeSchemaItem schemaItem in list.Items)
            {
                item = schemaItem;
                if (item.WeekDay == 0 && UtilCommons.IsBetweenDates(item.DateFrom, item.DateTo, date))
                {
                    isRange = true;
                    break;
                }
            }

            if (!isRange)
            {
                // Maps DayOfWeek to 0 for Sunday through 6 for Saturday; the lookup below adds 1,
                // so Wednesday (3) matches WeekDay 4.
                switch (date.DayOfWeek)
                {
                case DayOfWeek.Sunday:
                    day = 0;
                    break;

                case DayOfWeek.Monday:
                    day = 1;
                    break;

                case DayOfWeek.Tuesday:
                    day = 2;
                    break;

                case DayOfWeek.Wednesday:
                    day = 3;
                    break;

                case DayOfWeek.Thursday:
                    day = 4;
                    break;

                case DayOfWeek.Friday:
                    day = 5;
                    break;

                case DayOfWeek.Saturday:
                    day = 6;
                    break;

                }

                //Validation
                item = new WorkingTimeSchemaItem(); // With no row for the weekday, the day has no working time
                foreach (WorkingTimeSchemaItem schemaItem in list.Items)
                {
                    if (schemaItem.WeekDay == (day + 1)) // I have to add 1 because sunday in DataBase = 1
                    {
                        item = schemaItem;
                        break;
                    }
                }
            }
            return item;
        }

        /// <summary>
        /// Returns start and end of ranges 2 to 5; any other number, including 0 and 1, returns
        /// range 1.
        /// </summary>
        private DateTime[] GetWorkTimeRange(int range, WorkingTimeSchemaItem item)
        {
            DateTime startDate;
            DateTime endDate;

            switch (range)
            {
                case 2:
                    startDate = item.TimeFrom2;
                    endDate = item.TimeTo2;
                    break;
                case 3:
                    startDate = item.TimeFrom3;
                    endDate = item.TimeTo3;
                    break;
                case 4:
                    startDate = item.TimeFrom4;
                    endDate = item.TimeTo4;
                    break;
                case 5:
                    startDate = item.TimeFrom5;
                    endDate = item.TimeTo5;
                    break;
                default:
                    startDate = item.TimeFrom1;
                    endDate = item.TimeTo1;
                    break;
            }
            return new[] { startDate, endDate };
        }
    }

    /// <summary>
    /// One row of WORKINGTIMEDATA: WeekDay 1 to 7 is Sunday to Saturday, WeekDay 0 marks a dated
    /// row applying from DateFrom to DateTo, and each TimeFromN and TimeToN pair is one working
    /// range, MinValue when unset.
    /// </summary>
    public class WorkingTimeSchemaItem
    {
        public int Id { get; set; }
        public int WeekDay { get; set; }
        public bool IsWorking { get; set; }
        public DateTime DateFrom { get; set; }
        public DateTime DateTo { get; set; }

        public DateTime TimeFrom1 { get; set; }
        public DateTime TimeTo1 { get; set; }

        public DateTime TimeFrom2 { get; set; }
        public DateTime TimeTo2 { get; set; }

        public DateTime TimeFrom3 { get; set; }
        public DateTime TimeTo3 { get; set; }

        public DateTime TimeFrom4 { get; set; }
        public DateTime TimeTo4 { get; set; }

        public DateTime TimeFrom5 { get; set; }
        public DateTime TimeTo5 { get; set; }
    }

    /// <summary>
    /// Holds the items in the order GetData added them, which GetItem relies on when it takes the
    /// first match.
    /// </summary>
    public class WorkintTimeSchemaList
    {
        private List<WorkingTimeSchemaItem> _items = new List<WorkingTimeSchemaItem>();

        public List<WorkingTimeSchemaItem> Items
        {
            get { return _items; }
            set { _items = value; }
        }
    }
}
