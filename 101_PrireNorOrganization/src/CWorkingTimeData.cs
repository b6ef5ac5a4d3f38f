/*
 * Holds one calendar row: the weekday it applies to, a working-day flag, a date range for the row
 * and five time intervals. The constructor turns each interval's time string into a DateTime.
 * Strings longer than four characters go through Convert.ToDateTime. Shorter ones are read as
 * "HHmm" on the 1900-01-01 base date, and an end time of "0000" moves to 1900-01-02.
 * getWorkTimeRange returns one interval as a two-element array, and CWorkingTimeUserDataCollection
 * selects rows by WeekDay and the date range.
 */
using System;
using Prirenor.UtilCommon;

namespace PrireNor.Organization
{
    public class CWorkingTimeData
    {
        protected Int32 iId;            // Row id
        /// <summary>
        /// CWorkingTimeUserDataCollection treats 0 as a row tied to a date range alone, and 1 to 7
        /// as Sunday to Saturday.
        /// </summary>
        protected int iWeekDay;         // Day of the week
        protected bool bIsWorkingDay;   // NonWorkingDays
        /// <summary>
        /// CWorkingTimeUserDataCollection tests a date against fromDate and toDate with
        /// UtilCommons.IsBetweenDates to choose this row.
        /// </summary>
        protected DateTime fromDate;    // It Indicates wich are the last dates with working time
        protected DateTime toDate;      // It Indicates wich are the last dates with working time

        /// <summary>
        /// Each interval bound comes from a four-digit time on a 1900 base date, from a full date
        /// string, or is DateTime.MinValue when the input was null or empty.
        /// </summary>
        protected DateTime fromDate1;   // Interval 1
        protected DateTime toDate1;     // Interval 1
        protected DateTime fromDate2;   // Interval 2
        protected DateTime toDate2;     // Interval 2
        protected DateTime fromDate3;   // Interval 3
        protected DateTime toDate3;     // Interval 3
        protected DateTime fromDate4;   // Interval 4
        protected DateTime toDate4;     // Interval 4
        protected DateTime fromDate5;   // Interval 5
        protected DateTime toDate5;     // Interval 5

        public Int32 Id
        {
            get { return iId; }
        }
        public int WeekDay
        {
            get { return iWeekDay; }
        }
        public bool IsWorkingDay
        {
            get { return bIsWorkingDay; }
        }
        public DateTime FromDate
        {
            get { return fromDate; }
        }
        public DateTime ToDate
        {
            get { return toDate; }
        }
        public DateTime FromDate1
        {
            get { return fromDate1; }
            
        }
        public DateTime ToDate1
        {
            get { return toDate1; }
        }
        public DateTime FromDate2
        {
            get { return fromDate2; }
        }
        public DateTime ToDate2
        {
            get { return toDate2; }
        }
        public DateTime FromDate3
        {
            get { return fromDate3; }
        }
        public DateTime ToDate3
        {
            get { return toDate3; }
        }
        public DateTime FromDate4
        {
            get { return fromDate4; }
        }
        public DateTime ToDate4
        {
            get { return toDate4; }
        }
        public DateTime FromDate5
        {
            get { return fromDate5; }
        }
        public DateTime ToDate5
        {
            get { return toDate5; }
        }

        /// <summary>
        /// Constructor de CWorkingTimeData
        /// </summary>
        public CWorkingTimeData(Int32 iId, int iWeekDay, bool bIsWorkingDay, DateTime fromDate, DateTime toDate, string fromTime1, string toTime1, string fromTime2, string toTime2, string fromTime3, string toTime3, string fromTime4, string toTime4, string fromTime5, string toTime5)
        {
            this.iId = iId;
            this.iWeekDay = iWeekDay;
            this.bIsWorkingDay = bIsWorkingDay;
            this.fromDate = fromDate;
            this.toDate = toDate;

            // Example: "0830" has four characters, so it is parsed as 1900-01-01 08:30; a full
            // date-time string is longer than four characters and goes through Convert.ToDateTime
            // instead.
            fromDate1 = (!string.IsNullOrEmpty(fromTime1) && fromTime1.Length > 4) ? Convert.ToDateTime(fromTime1) : ConvertIntToDate(fromTime1, "from");
            toDate1 = (!string.IsNullOrEmpty(toTime1) && toTime1.Length > 4) ? Convert.ToDateTime(toTime1) : ConvertIntToDate(toTime1, "to");
            fromDate2 = (!string.IsNullOrEmpty(fromTime2) && fromTime2.Length > 4) ? Convert.ToDateTime(fromTime2) : ConvertIntToDate(fromTime2, "from");
            toDate2 = (!string.IsNullOrEmpty(toTime2) && toTime2.Length > 4) ? Convert.ToDateTime(toTime2) : ConvertIntToDate(toTime2, "to");
            fromDate3 = (!string.IsNullOrEmpty(fromTime3) && fromTime3.Length > 4) ? Convert.ToDateTime(fromTime3) : ConvertIntToDate(fromTime3, "from");
            toDate3 = (!string.IsNullOrEmpty(toTime3) && toTime3.Length > 4) ? Convert.ToDateTime(toTime3) : ConvertIntToDate(toTime3, "to");
            fromDate4 = (!string.IsNullOrEmpty(fromTime4) && fromTime4.Length > 4) ? Convert.ToDateTime(fromTime4) : ConvertIntToDate(fromTime4, "from");
            toDate4 = (!string.IsNullOrEmpty(toTime4) && toTime4.Length > 4) ? Convert.ToDateTime(toTime4) : ConvertIntToDate(toTime4, "to");
            fromDate5 = (!string.IsNullOrEmpty(fromTime5) && fromTime5.Length > 4) ? Convert.ToDateTime(fromTime5) : ConvertIntToDate(fromTime5, "from");
            toDate5 = (!string.IsNullOrEmpty(toTime5) && toTime5.Length > 4) ? Convert.ToDateTime(toTime5) : ConvertIntToDate(toTime5, "to");

        }
        /// <summary>
        /// Returns a two element list, which indicates firs julian date and second date
        /// </summary>
        /// <param name="iRange"></param>
        /// <returns></returns>
        public DateTime[] getWorkTimeRange(int iRange)
        {
            var dateTimes = new DateTime[2];
            switch (iRange)
            {
                case 1: dateTimes = new[] { fromDate1, toDate1 }; break;
                case 2: dateTimes = new[] { fromDate2, toDate2 }; break;
                case 3: dateTimes = new[] { fromDate3, toDate3 }; break;
                case 4: dateTimes = new[] { fromDate4, toDate4 }; break;
                case 5: dateTimes = new[] { fromDate5, toDate5 }; break;
                // Any range outside 1 to 5, such as 0 or 6, returns interval 1.
                default:
                    dateTimes = new[] { fromDate1, toDate1 };
                    break;
            }

            return dateTimes;
        }

        /// <summary>
        /// Reads the first four characters as hours and minutes; a non-empty string shorter than
        /// four characters makes Substring throw ArgumentOutOfRangeException.
        /// </summary>
        DateTime ConvertIntToDate(string time, string type)
        {
            DateTime dateToReturn = DateTime.MinValue;
            switch (type)
            {
                case "from":
                    {
                        // A null or empty time yields DateTime.MinValue for either bound.
                        if (time == null || time == string.Empty) { dateToReturn = DateTime.MinValue; break; }
                        // Example: "1345" becomes 1900-01-01 13:45.
                        dateToReturn = new DateTime(1900, 1, 1, Convert.ToInt32(time.Substring(0, 2)), Convert.ToInt32(time.Substring(2, 2)), 0);
                        break;
                    }
                case "to":
                    {
                        if (time == null || time == string.Empty) { dateToReturn = DateTime.MinValue; break; }
                        // An end time of "0000" is placed at midnight of the next day, so an
                        // interval such as "2200" to "0000" ends after it starts.
                        if (time == "0000")
                        {
                            dateToReturn = new DateTime(1900, 1, 2, Convert.ToInt32(time.Substring(0, 2)), Convert.ToInt32(time.Substring(2, 2)), 0);
                            break;
                        }
                        dateToReturn = new DateTime(1900, 1, 1, Convert.ToInt32(time.Substring(0, 2)), Convert.ToInt32(time.Substring(2, 2)), 0);
                        break;
                    }
            }
            // A type other than "from" or "to" leaves DateTime.MinValue.
            return dateToReturn;

        }
    }

}
