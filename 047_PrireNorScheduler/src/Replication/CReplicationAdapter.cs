/*
 * Computes and stores the next run time of a replication job from a schedule held as integers,
 * with dates as yyyymmdd and times as hhmmss. UpdateNextRunTime chooses a rule from the first
 * schedule's frequency. Daily steps whole days from the start date, weekly walks a weekday
 * bitmask, and OnceAt uses the monthly-day rule. Each rule can also step within a day by minutes
 * or hours up to an end time. SetDateTime, AddDaysToDate and AddSecondsToTime convert between the
 * integer forms and DateTime, and CReplicationAdapterDA writes the results.
 */
using System;
using System.Collections;
using System.Data;
using System.Linq;
using PrireNor.Defs;
using PrireNor.EntityManager.DA;
using Prirenor.Metadata.Scheduler;
using Prirenor.Metadata.Scheduler.Replication;
using Prirenor.MetadataManager;
using Job = Prirenor.Metadata.Scheduler.Replication.Job;

namespace PrireNor.Scheduler.Replication
{
    public class CReplicationAdapter : CReplication
    {
        /// <summary>
        /// The schedule calculations read these protected fields, not the same-named public
        /// properties below. m_repInterval is a day step for the daily rule, a weekday bitmask for
        /// the weekly rule and a day of the month for the monthly rule.
        /// </summary>
        protected int m_repInterval;
        /// <summary>
        /// A value of 1 means once per day. A value of 4 steps by m_repSubDayInterval minutes and 8
        /// steps by hours.
        /// </summary>
        protected int m_repSubDayType;
        protected int m_repSubDayInterval;
        protected int m_repRelativeInterval;
        /// <summary>
        /// The number of weeks between weekly cycles and of months between monthly runs.
        /// </summary>
        protected int m_repRecurrenceFactor;
        protected DateTime m_dNextRunTime;
        private bool m_bDisposed = false;

        /// <summary>
        /// Holds the data-access object created by the latest Update so that Dispose can release
        /// it. UpdateNextRunTime and getReplicationEntities create their own local instances.
        /// </summary>
        protected CReplicationAdapterDA m_oRepDA;

        /// <summary>
        /// Clean up all objects
        /// </summary>
        public void Dispose()
        {
            // The flag makes a second Dispose call do nothing.
            if (!m_bDisposed)
            {
                m_oRepDA?.Dispose();
                m_bDisposed = true;
            }
        }

        /// <InheritDoc/>
        public Job Job { get; set; }

        public int repType { get; set; }

        public int repInterval { get; set; }

        public int repSubDayType { get; set; }

        public int repSubDayInterval { get; set; }

        public int repRelativeInterval { get; set; }

        public int repRecurrenceFactor { get; set; }

        /// <InheritDoc />
        public DateTime NextRunTime
        {
            get
            {
                return m_dNextRunTime;
            }
            set
            {
                m_dNextRunTime = value;
            }
        }

        /// <summary>
        /// The start date is yyyymmdd, and the start and end times are hhmmss. These are public
        /// auto-properties despite the m_ prefix.
        /// </summary>
        public int m_repStartDate { get; set; }

        public int m_repStartTime { get; set; }

        public int m_repEndTime { get; set; }

        /// <InheritDoc/>
        public void SetNextRunTime(DateTime nextRunTime)
        {
            NextRunTime = nextRunTime;
        }

        /// <InheritDoc/>
        public void SetJob(Job job)
        {
            Job = job;
        }

        /// <InheritDoc/>
        public bool Update()
        {
            m_oRepDA = new CReplicationAdapterDA();
            // Writes the job id together with the cached NextRunTime. The method returns true
            // whenever this write does not throw.
            m_oRepDA.UpdateReplication((int)Job.Id, NextRunTime);
            return true;
        }

        /// <InheritDoc/>
        public void UpdateNextRunTime(bool updateMetadata = true)
        {

            // Now is captured once here for the default case and the monthly argument, but the
            // helper methods read DateTime.Now again on their own.
            DateTime lastRunTime = DateTime.Now;
            DateTime nextRunTime;
            // Only the first schedule is used, and First() throws when the job has no schedules.
            var schedule = Job.Schedules.First();

            switch (schedule.Frequency.Type)
            {
                case ScheduleType.Daily:
                    nextRunTime = GetDaily();
                    break;

                case ScheduleType.Weekly:
                    nextRunTime = GetWeekly();
                    break;

                // The OnceAt frequency is computed with the monthly-day rule.
                case ScheduleType.OnceAt:
                    nextRunTime = GetMonthlyDay(lastRunTime);
                    break;

                default:
                    // Any other frequency resolves to the current time.
                    nextRunTime = lastRunTime;
                    break;
            }

            CReplicationAdapterDA repDA = new CReplicationAdapterDA();
            // Only a real future time is stored. DateTime.MaxValue, or a time not after now, is
            // stored as DateTime.MinValue, while m_dNextRunTime below keeps the computed value in
            // every case.
            repDA.UpdateNextRunTime((int)Job.Id, (nextRunTime != System.DateTime.MaxValue && nextRunTime > System.DateTime.Now) ? nextRunTime : System.DateTime.MinValue, null);

            m_dNextRunTime = nextRunTime;
        }

        public DataTable getReplicationEntities()
        {
            CReplicationAdapterDA repDA = new CReplicationAdapterDA();
            return repDA.GetRepEntities((int)Job.Id);
        }

        private DateTime GetDaily()
        {
            // Before the start date and time, the first run is the start itself. After that, run
            // days are the start date plus multiples of m_repInterval days. With type 1 the result
            // is the first run day after today, at the start time. With sub-day stepping, today
            // still counts if a slot at or after now fits before the end time.
            DateTime dNextRunTime;

            // This integer only compares as yyyymmdd; intervals are added through AddDaysToDate.
            int date = DateTime.Now.Year * 10000 + DateTime.Now.Month * 100 + DateTime.Now.Day;
            int time = DateTime.Now.Hour * 10000 + DateTime.Now.Minute * 100 + DateTime.Now.Second;

            // Compares (date, time) as a pair: an earlier day, or the start day before the start
            // time, means the start has not been reached yet.
            if (date < m_repStartDate || (date == m_repStartDate && time < m_repStartTime))
            {
                dNextRunTime = SetDateTime(m_repStartDate, m_repStartTime);
            }
            else
            {
                int iDate = m_repStartDate;
                int iTime = m_repStartTime;
                if (m_repSubDayType == 1)
                {
                    // date + 1 > iDate is the same as iDate <= date, so the loop stops at the
                    // first run day strictly after today. With a 2-day interval and a start three
                    // days ago, it passes start+2 (yesterday) and stops at start+4 (tomorrow).
                    while (date + 1 > iDate)
                    {
                        iDate = AddDaysToDate(iDate, m_repInterval);
                    }
                    dNextRunTime = SetDateTime(iDate, m_repStartTime);
                }
                else
                {
                    // Stops at the first run day on or after today.
                    while (date > iDate)
                    {
                        iDate = AddDaysToDate(iDate, m_repInterval);
                    }
                    // Within today's window, step from the start time by the interval in minutes (4)
                    // or hours (8). Stop at the first slot not before now.
                    if (time < m_repEndTime && iDate == date)
                    {
                        // Example: start 080000, 15-minute steps, now 091000. The slots go 081500,
                        // 083000 and so on up to 091500, the first slot not before now.
                        while (time > iTime && iTime < m_repEndTime)
                        {
                            int iNextTime = iTime;
                            //subdaytype = 4 - Minute, 8 - Hour
                            switch (m_repSubDayType)
                            {
                                case 4:
                                    iNextTime = AddSecondsToTime(iTime, m_repSubDayInterval * 60);
                                    break;
                                case 8:
                                    iNextTime = AddSecondsToTime(iTime, m_repSubDayInterval * 3600);
                                    break;
                            }
                            // Ends the loop when a step does not move forward. This happens, for
                            // example, when a sub-day type other than 4 or 8 leaves iNextTime
                            // unchanged.
                            if (iNextTime <= iTime)
                            {
                                break;
                            }
                            iTime = iNextTime;
                        }
                        // AddSecondsToTime does not wrap at midnight, so a slot past 23:59:59
                        // comes out as 24xxxx. That is above any valid end time, so it falls
                        // through to the next run day, like any slot beyond the end time.
                        if (iTime <= m_repEndTime)
                        {
                            dNextRunTime = SetDateTime(date, iTime);
                        }
                        else
                        {
                            while (date + 1 > iDate)
                            {
                                iDate = AddDaysToDate(iDate, m_repInterval);
                            }
                            dNextRunTime = SetDateTime(iDate, m_repStartTime);
                        }
                    }
                    else
                    {
                        // Today is not a run day, or now is past the end time: the search restarts
                        // from the start date and takes the first run day after today.
                        iDate = m_repStartDate;
                        while (date + 1 > iDate)
                        {
                            iDate = AddDaysToDate(iDate, m_repInterval);
                        }
                        dNextRunTime = SetDateTime(iDate, m_repStartTime);
                    }
                }
            }

            return dNextRunTime;
        }

        /// <summary>
        /// Metodo que calcula la fecha proxima de ejecucion Recurrency Weekly
        /// </summary>

        private DateTime GetWeekly()
        {
            DateTime dNextRunTime;
            // m_repInterval is read as a weekday bitmask: 2 is Monday, 4 Tuesday, 8 Wednesday, 16
            // Thursday, 32 Friday and 64 Saturday. Bit 1 is Sunday, stored as 7 instead of
            // DayOfWeek's 0. For example, 42 = 2 + 8 + 32 gives {1, 3, 5}. Because Sunday is added
            // last, arrDays[0] is the earliest selected day from Monday on.
            int iLimit = 2;
            int iDay = 1;
            ArrayList arrDays = new ArrayList();
            int date = DateTime.Now.Year * 10000 + DateTime.Now.Month * 100 + DateTime.Now.Day;
            int time = DateTime.Now.Hour * 10000 + DateTime.Now.Minute * 100 + DateTime.Now.Second;

            while (iLimit <= 64)
            {
                iDay = m_repInterval & iLimit;
                if (iDay == iLimit)
                {
                    switch (iDay)
                    {
                        case 2:
                            arrDays.Add((int)DayOfWeek.Monday);
                            break;
                        case 4:
                            arrDays.Add((int)DayOfWeek.Tuesday);
                            break;
                        case 8:
                            arrDays.Add((int)DayOfWeek.Wednesday);
                            break;
                        case 16:
                            arrDays.Add((int)DayOfWeek.Thursday);
                            break;
                        case 32:
                            arrDays.Add((int)DayOfWeek.Friday);
                            break;
                        case 64:
                            arrDays.Add((int)DayOfWeek.Saturday);
                            break;
                    }
                }
                iLimit *= 2;
            }
            if ((m_repInterval & 1) == 1)
            {
                arrDays.Add(7);
            }


            if (date < m_repStartDate || (date == m_repStartDate && time < m_repStartTime))
            {
                dNextRunTime = SetDateTime(m_repStartDate, m_repStartTime);

                int iCurrentDay;
                int iFindDay;

                // Sunday's DayOfWeek is 0, which is never in arrDays, so a start on Sunday is
                // scanned from Monday.
                iCurrentDay = Convert.ToInt32(dNextRunTime.DayOfWeek);
                iFindDay = 0;

                // Scans forward from the start's weekday, and wrapping past 7 adds a week through
                // iFindDay. Example: a start on Thursday (4) with days {1, 3} misses 4 to 7, wraps
                // to 1 with iFindDay 7, and shifts by 1 - 4 + 7 = 4 days to the next Monday.
                while (iCurrentDay <= 7)
                {
                    if (arrDays.Contains(iCurrentDay))
                    {
                        break;
                    }
                    if (iCurrentDay == 7)
                    {
                        iCurrentDay = 1;
                        iFindDay = 7;
                    }
                    else
                    {
                        iCurrentDay++;
                    }
                }

                dNextRunTime = dNextRunTime.AddDays(iCurrentDay - Convert.ToInt32(dNextRunTime.DayOfWeek) + iFindDay);
            }
            else
            {
                int iTime = m_repStartTime;
                // For once-a-day runs the result is the first selected day after today. Otherwise
                // it is the first selected day on or after today, which is then checked for a
                // same-day slot.
                if (m_repSubDayType == 1)
                {
                    dNextRunTime = SetDateForWeekly(arrDays, 1);
                }
                else
                {
                    DateTime dTempDate = SetDateForWeekly(arrDays, 0);
                    int date2 = dTempDate.Year * 10000 + dTempDate.Month * 100 + dTempDate.Day;

                    // Uses the same slot stepping as GetDaily, but only when the found day is
                    // today and now is before the end time.
                    if (time < m_repEndTime && date2 == date)
                    {
                        while (time > iTime && iTime < m_repEndTime)
                        {
                            int iNextTime = iTime;
                            //subdaytype = 4 - Minute, 8 - Hour
                            switch (m_repSubDayType)
                            {
                                case 4:
                                    iNextTime = AddSecondsToTime(iTime, m_repSubDayInterval * 60);
                                    break;
                                case 8:
                                    iNextTime = AddSecondsToTime(iTime, m_repSubDayInterval * 3600);
                                    break;
                            }
                            if (iNextTime <= iTime)
                            {
                                break;
                            }
                            iTime = iNextTime;
                        }
                        if (iTime <= m_repEndTime)
                        {
                            dNextRunTime = SetDateTime(date, iTime);
                        }
                        else
                        {
                            dNextRunTime = SetDateForWeekly(arrDays, 1);
                        }
                    }
                    else
                    {
                        dNextRunTime = SetDateForWeekly(arrDays, 1);
                    }
                }

            }
            return dNextRunTime;
        }

        private DateTime GetMonthlyDay(DateTime dNextRunTime)
        {
            // Follows the same shape as GetDaily, but each run day is a fixed day of the month,
            // found by SetDateForMonthly.
            DateTime dRunTime;

            int date = DateTime.Now.Year * 10000 + DateTime.Now.Month * 100 + DateTime.Now.Day;
            int time = DateTime.Now.Hour * 10000 + DateTime.Now.Minute * 100 + DateTime.Now.Second;

            int iTime = m_repStartTime;
            if (date < m_repStartDate || (date == m_repStartDate && time < m_repStartTime))
            {
                // Before the start, months are stepped one at a time instead of by the recurrence
                // factor. SetDateForMonthly still keeps the result on or after the start date.
                dRunTime = SetDateForMonthly(1, 1);
            }
            else
            {
                if (m_repSubDayType == 1)
                {
                    dRunTime = SetDateForMonthly(m_repRecurrenceFactor, 1);
                }
                else
                {
                    // iCheck 0 allows today's monthly date, which is then checked for a remaining
                    // slot.
                    DateTime dTempTime = SetDateForMonthly(m_repRecurrenceFactor, 0);
                    int iDate2 = dTempTime.Year * 10000 + dTempTime.Month * 100 + dTempTime.Day;

                    if (time < m_repEndTime && iDate2 == date)
                    {
                        while (time > iTime && iTime < m_repEndTime)
                        {
                            int iNextTime = iTime;
                            //subdaytype = 4 - Minute, 8 - Hour
                            switch (m_repSubDayType)
                            {
                                case 4:
                                    iNextTime = AddSecondsToTime(iTime, m_repSubDayInterval * 60);
                                    break;
                                case 8:
                                    iNextTime = AddSecondsToTime(iTime, m_repSubDayInterval * 3600);
                                    break;
                            }
                            if (iNextTime <= iTime)
                            {
                                break;
                            }
                            iTime = iNextTime;
                        }
                        if (iTime <= m_repEndTime)
                        {
                            dRunTime = SetDateTime(date, iTime);
                        }
                        else
                        {
                            dRunTime = SetDateForMonthly(m_repRecurrenceFactor, 1);
                        }
                    }
                    else
                    {
                        dRunTime = SetDateForMonthly(m_repRecurrenceFactor, 1);
                    }
                }
            }

            return dRunTime;
        }

        private DateTime SetDateTime(int iDate, int iTime)
        {
            //set the the current day as minimum day for the run day
            DateTime dDate = DateTime.Now;

            //Set the year
            dDate = dDate.AddYears(0 - dDate.Year + Convert.ToInt32(iDate / 10000));

            //Set the month
            dDate = dDate.AddMonths(0 - dDate.Month + Convert.ToInt32((iDate % 10000) / 100));
            dDate = dDate.AddDays(0 - dDate.Day + Convert.ToInt32((iDate % 100)));

            dDate = dDate.AddHours(0 - dDate.Hour + Convert.ToInt32((iTime / 10000)));
            dDate = dDate.AddMinutes(0 - dDate.Minute + Convert.ToInt32((iTime % 10000) / 100));
            dDate = dDate.AddSeconds(0 - dDate.Second + Convert.ToInt32((iTime % 100)));
            dDate = dDate.AddMilliseconds(0 - dDate.Millisecond);
            return dDate;
        }

        private int AddDaysToDate(int iDate, int iDays)
        {
            // The round trip through DateTime handles month and year boundaries. An iDate that is
            // not a valid date throws ArgumentOutOfRangeException.
            DateTime d = new DateTime(iDate / 10000, (iDate % 10000) / 100, iDate % 100).AddDays(iDays);
            return d.Year * 10000 + d.Month * 100 + d.Day;
        }

        private int AddSecondsToTime(int iTime, int iSeconds)
        {
            // Converts hhmmss to seconds, adds the seconds and converts back without wrapping at
            // 24 hours. For example, 235000 plus 1200 seconds is 87000 seconds, returned as
            // 241000.
            int iTotal = (iTime / 10000) * 3600 + ((iTime % 10000) / 100) * 60 + (iTime % 100) + iSeconds;
            return (iTotal / 3600) * 10000 + ((iTotal % 3600) / 60) * 100 + (iTotal % 60);
        }

        private DateTime SetDateForWeekly(ArrayList arrDays, int iCheck)
        {
            int iCurrentDay;
            // Walks from the start date one selected weekday at a time until the date reaches
            // today plus iCheck: 0 stops on or after today, 1 stops strictly after today. A start
            // date that already meets this bound is returned unchanged. The time of day stays at
            // the start time.
            DateTime dNextRunTime = SetDateTime(m_repStartDate, m_repStartTime);
            int date = DateTime.Now.Year * 10000 + DateTime.Now.Month * 100 + DateTime.Now.Day;
            int iDate = m_repStartDate;
            int iFindDay = 0;

            while (date + iCheck > iDate)
            {
                iCurrentDay = Convert.ToInt32(dNextRunTime.DayOfWeek);
                // The scan begins the day after the current weekday and looks for the next
                // selected day in the same week.
                int i = Convert.ToInt32(dNextRunTime.DayOfWeek) + 1;

                bool bRounds = false;
                while (i <= 7)
                {
                    if (arrDays.Contains(i))
                    {
                        break;
                    }
                    if (i == 7)
                    {
                        i = 1;
                        bRounds = true;
                        break;
                    }
                    else
                    {
                        i++;
                    }
                }

                // Past the last selected day, it jumps a whole recurrence of weeks minus the span
                // between the first selected day and the current day.
                if (bRounds)
                {
                    // Example: every 2 weeks on {1, 3}, starting from a Wednesday (3), gives 7 * 2
                    // - (3 - 1) = 12 days, which is the Monday two weeks later.
                    iFindDay = (7 * m_repRecurrenceFactor) -
                               (iCurrentDay - Convert.ToInt32(arrDays[0]));
                }
                else
                {
                    iFindDay = i - iCurrentDay;
                }

                dNextRunTime = dNextRunTime.AddDays(iFindDay);
                iDate = dNextRunTime.Year * 10000 + dNextRunTime.Month * 100 + dNextRunTime.Day;
            }
            return dNextRunTime;
        }

        private DateTime SetDateForMonthly(int iMonthsFreq, int iCheck)
        {
            int date = DateTime.Now.Year * 10000 + DateTime.Now.Month * 100 + DateTime.Now.Day;

            int iDaysAdd = 0;
            int iDate = m_repStartDate;
            DateTime dNextRunTimeTemp = SetDateTime(m_repStartDate, m_repStartTime);

            int iInitialDate = Convert.ToInt32(iDate % 100);

            int iDaysInMonth = DateTime.DaysInMonth(dNextRunTimeTemp.Year, dNextRunTimeTemp.Month);

            // Moves the start to day m_repInterval of its month by adding m_repInterval minus the
            // start's day, with the shift capped at that month's length. For example, a start on
            // the 10th with m_repInterval 25 shifts by 15 days. A negative shift lands before the
            // start, and the loop below then moves past it.
            iDaysAdd = (m_repInterval - iInitialDate);

            if (iDaysAdd > iDaysInMonth)
            {
                dNextRunTimeTemp = dNextRunTimeTemp.AddDays(iDaysInMonth);
            }
            else
            {
                dNextRunTimeTemp = dNextRunTimeTemp.AddDays(iDaysAdd);
            }

            iDate = dNextRunTimeTemp.Year * 10000 + dNextRunTimeTemp.Month * 100 + dNextRunTimeTemp.Day;
            DateTime dBaseRunTime = dNextRunTimeTemp;
            int iMonths = 0;
            // Steps from the fixed base by whole multiples of iMonthsFreq, so a short-month clamp
            // (31st to 30th) does not carry into later months. The loop stops once the date is at
            // or after today plus iCheck and not before the start date.
            while (date + iCheck > iDate || iDate < m_repStartDate)
            {
                iMonths += iMonthsFreq;
                dNextRunTimeTemp = dBaseRunTime.AddMonths(iMonths);
                iDate = dNextRunTimeTemp.Year * 10000 + dNextRunTimeTemp.Month * 100 + dNextRunTimeTemp.Day;
            }
            return dNextRunTimeTemp;
        }
    }
}
