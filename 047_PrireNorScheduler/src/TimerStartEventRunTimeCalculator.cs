/*
 * Computes and stores the next run time of a start-timer schedule. Dates and times are handled as
 * integers: a date as year*10000+month*100+day and a time as hour*10000+minute*100+second. These
 * are compared with the schedule's StartDate, StartTime and EndTime in the same form and turned
 * back into a DateTime by SetDateTime. UpdateNextRunTime picks the daily, weekly or monthly
 * routine. The weekly and monthly routines call SetDateForWeekly and SetDateForMonthly with a
 * check flag: 0 for the first qualifying day on or after today, 1 for the first after today. The
 * result is persisted through ScheduleDA and copied onto the schedule object.
 */
using Prirenor.Interfaces.Jobs;

using System;
using System.Collections.Generic;

namespace PrireNor.Scheduler
{
    internal class TimerStartEventRunTimeCalculator: ITimerStartEventRunTimeCalculator
    {
        public void UpdateNextRunTime(Schedule sched)
        {
            // Any other ScheduleType leaves this at the current time, which the check below then
            // stores as DateTime.MinValue.
            DateTime dNextRunTime = DateTime.Now;
            DateTime dLastExecution = DateTime.Now; //Store last execution date to control time fallback 

            switch (sched.ScheduleType)
            {
                case ScheduleType.Daily:
                    dNextRunTime = GetDaily(sched);
                    break;
                case ScheduleType.Weekly:
                    dNextRunTime = GetWeekly(sched);
                    break;
                case ScheduleType.Monthly:
                    dNextRunTime = GetMonthlyDay(sched, dNextRunTime);
                    break;
            }

            PrireNor.Scheduler.DA.ScheduleDA da = new PrireNor.Scheduler.DA.ScheduleDA();

            // Only a result later than the moment the method started is persisted;
            // DateTime.MaxValue or anything not in the future is stored as DateTime.MinValue,
            // while the in-memory NextRunTime below gets the unfiltered value.
            var newNextRunTime = dNextRunTime != DateTime.MaxValue && dNextRunTime > dLastExecution
                ? dNextRunTime
                : DateTime.MinValue;

            da.UpdateNextRunTime(sched, newNextRunTime);
            sched.ScheduleData.NextRunTime = dNextRunTime;
        }

        private DateTime GetDaily(Schedule sched)
        {
            //Variables
            DateTime dNextRunTime;
            // Current date and time in the encoded integer form; for example 14:30:05 becomes
            // 143005.
            int iDate = DateTime.Now.Year * 10000
                 + DateTime.Now.Month * 100
                 + DateTime.Now.Day;

            int iTime =   DateTime.Now.Hour * 10000
                     + DateTime.Now.Minute * 100
                     + DateTime.Now.Second;

            // Time part of the schedule's current NextRunTime, taken before it is replaced.
            int iLastExecutionTime = sched.ScheduleData.NextRunTime.Hour * 10000
                     + sched.ScheduleData.NextRunTime.Minute * 100
                     + sched.ScheduleData.NextRunTime.Second;

            //If has not started, assign start date and time
            if (iDate < sched.StartDate || (iDate == sched.StartDate && iTime < sched.StartTime))
            {
                // Before the first run, the start date and time are the answer whatever the
                // recurrence.
                dNextRunTime = SetDateTime(sched.StartDate, sched.StartTime);
            }
            else //Need calculate a new time
            {
                int iMaxDate = sched.StartDate;
                int iMaxTime = sched.StartTime;

                //Calculate next date
                if (sched.SubDayType == SubdayType.Once)//IF not need multiple periods on day
                {
                    // Steps from StartDate by Interval until the encoded date passes today, so a
                    // once-a-day schedule always lands on a later day; the step is added to the
                    // encoded integer, and SetDateTime rolls an overshooting day into the next
                    // month.
                    while (iDate + 1 > iMaxDate)
                    {
                        iMaxDate += sched.Interval;
                    }
                    dNextRunTime = SetDateTime(iMaxDate, sched.StartTime);
                }
                else //If has multiple periods on day, evaluate the time to run and the date
                {
                    // Here the loop stops on the first interval day that is today or later, since
                    // a later slot may still be free today.
                    while (iDate > iMaxDate)
                    {
                        iMaxDate += sched.Interval;
                    }

                    if (iTime < sched.EndTime && iMaxDate == iDate) //Is one execution in the day
                    {
                        // Walks time slots from StartTime until one is not earlier than now or
                        // EndTime is reached; for example StartTime 080000 every 2 hours at 093000
                        // gives 100000, and every 15 minutes at 081000 gives 081500.
                        while (iTime > iMaxTime && iMaxTime < sched.EndTime)
                        {
                            switch (sched.SubDayType)
                            {
                                case SubdayType.EveryNHours: //Subdaytype is Hour
                                    iMaxTime = iMaxTime + (sched.SubDayInterval * 10000);
                                    break;
                                case SubdayType.EveryNMinutes://Subdaytype is Minute
                                    iMaxTime = iMaxTime + (sched.SubDayInterval * 100);
                                    break;
                            }
                        }

                        //Evaluate that next run time > last execution + interval
                        if (iLastExecutionTime + (sched.SubDayInterval * 10000) > iMaxTime)
                        {
                            if (sched.SubDayType.Equals(SubdayType.EveryNHours)) //Subdaytype is Hour
                            {
                                iMaxTime = iLastExecutionTime + (sched.SubDayInterval * 10000);
                            }
                        }

                        if (iMaxTime <= sched.EndTime)//If next run is available for today
                        {
                            dNextRunTime = SetDateTime(iMaxDate, iMaxTime);
                        }
                        else //Need calculate next date with start time
                        {
                            while (iDate + 1 > iMaxDate)
                            {
                                iMaxDate += sched.Interval;
                            }
                            dNextRunTime = SetDateTime(iMaxDate, sched.StartTime);
                        }
                    }
                    else //Need calculate next date with start time
                    {
                        // Today is not an interval day or EndTime has passed, so the search
                        // restarts from StartDate and takes the first interval day after today.
                        iMaxDate = sched.StartDate;
                        while (iDate + 1 > iMaxDate)
                        {
                            iMaxDate += sched.Interval;
                        }
                        dNextRunTime = SetDateTime(iMaxDate, sched.StartTime);
                    }

                }
            }
            return dNextRunTime;
        }

        private DateTime GetWeekly(Schedule sched)
        {
            //Variables
            DateTime dNextRunTime;
            // Interval is a bitmask of weekdays: bits 2 to 64 map to Monday through Saturday as 1
            // to 6, and bit 1 maps to Sunday as 7, so arrDays ends up sorted; for example 34
            // (2+32) gives [1, 5] and 3 gives [1, 7].
            int iDayWeek = 2; //Value start in 2^1 = 2
            List<int> arrDays = new List<int>(); //Save interval days to execute process
            int iDate = DateTime.Now.Year * 10000
                     + DateTime.Now.Month * 100
                     + DateTime.Now.Day;

            int iTime = DateTime.Now.Hour * 10000
                     + DateTime.Now.Minute * 100
                     + DateTime.Now.Second;

            //Get Interval days to evaluate
            while (iDayWeek <= 64)
            {
                int iResult = sched.Interval & iDayWeek;
                if (iResult == iDayWeek)
                {
                    switch (iResult)
                    {
                        case 2:     //Monday
                            arrDays.Add(1);
                            break;
                        case 4:		//Tuesday
                            arrDays.Add(2);
                            break;
                        case 8:		//Wednesday
                            arrDays.Add(3);
                            break;
                        case 16:	//Thursday
                            arrDays.Add(4);
                            break;
                        case 32:	//Friday
                            arrDays.Add(5);
                            break;
                        case 64:	//Saturday
                            arrDays.Add(6);
                            break;
                    }
                }
                iDayWeek *= 2;
            }
            if ((sched.Interval & 1) == 1)	//Sunday
            {
                arrDays.Add(7);
            }

            //If has not started, assign start date and time
            if (iDate < sched.StartDate || (iDate == sched.StartDate && iTime < sched.StartTime))
            {
                dNextRunTime = SetDateTime(sched.StartDate, sched.StartTime);

                // DayOfWeek counts Sunday as 0 and Saturday as 6, while arrDays uses 7 for Sunday;
                // the walk goes forward to the first selected day and adds a week through iAdd
                // when it wraps past 7. For example, a Saturday start (6) with only Monday
                // selected reaches 1 with iAdd 7, so 1 - 6 + 7 = 2 days are added.
                int iDayOfWeek = Convert.ToInt32(dNextRunTime.DayOfWeek);
                int iAdd = 0;
                while (iDayOfWeek <= 7)
                {
                    if (arrDays.Contains(iDayOfWeek))
                    {
                        break;
                    }
                    if (iDayOfWeek == 7)
                    {
                        iDayOfWeek = 1;
                        iAdd = 7;
                    }
                    else
                    {
                        iDayOfWeek++;
                    }
                }
                dNextRunTime = dNextRunTime.AddDays(iDayOfWeek - Convert.ToInt32(dNextRunTime.DayOfWeek) + iAdd);

                iDate = dNextRunTime.Year * 10000 + dNextRunTime.Month * 100 + dNextRunTime.Day;
            }
            else //Need calculate next date with start time
            {
                int iMaxDate = sched.StartDate;
                int iMaxTime = sched.StartTime;

                //Calculate next date

                if (sched.SubDayType == SubdayType.Once) //If has subday type segment, evaluate the time to run and the date
                {
                    // Once a day: the first selected weekday strictly after today, at StartTime.
                    dNextRunTime = SetDateForWeekly(sched, arrDays, 1);
                    return dNextRunTime;
                }
                else
                {
                    // Flag 0 lets today qualify, so today's time slots can be tried before moving
                    // to a later day.
                    DateTime dMaxDate = SetDateForWeekly(sched, arrDays, 0);
                    int iMaxDateTemp = dMaxDate.Year * 10000
                                + dMaxDate.Month * 100
                                + dMaxDate.Day;

                    if (iTime < sched.EndTime && iMaxDateTemp == iDate) //Is one execution in the day
                    {
                        // Same slot walk as in GetDaily, from StartTime in steps of SubDayInterval
                        // hours or minutes, but without the adjustment from the previous run time.
                        while (iTime > iMaxTime && iMaxTime < sched.EndTime)
                        {
                            switch (sched.SubDayType)
                            {
                                case SubdayType.EveryNHours: //Subdaytype is Hour
                                    iMaxTime += (sched.SubDayInterval * 10000);
                                    break;
                                case SubdayType.EveryNMinutes://Subdaytype is Minute
                                    iMaxTime += (sched.SubDayInterval * 100);
                                    break;
                            }
                        }
                        if (iMaxTime <= sched.EndTime)//If next run is available for today
                        {
                            dNextRunTime = SetDateTime(iDate, iMaxTime);
                            return dNextRunTime;
                        }
                        else //Need calculate next date with start time
                        {
                            dNextRunTime = SetDateForWeekly(sched, arrDays, 1);
                            return dNextRunTime;
                        }
                    }
                    else //Need calculate next date with start time
                    {
                        dNextRunTime = SetDateForWeekly(sched, arrDays, 1);
                        return dNextRunTime;
                    }
                }
            }
            return dNextRunTime;
        }

        private DateTime GetMonthlyDay(Schedule sched, DateTime dNextRunTime)
        {
            //Variables
            int iDate = DateTime.Now.Year * 10000
                     + DateTime.Now.Month * 100
                     + DateTime.Now.Day;

            int iTime = DateTime.Now.Hour * 10000
                     + DateTime.Now.Minute * 100
                     + DateTime.Now.Second;

            // Current time with the seconds dropped, so a run set for the current minute counts as
            // already past: at 101545 this is 101500, and a slot at 101500 today is moved on.
            int iTimeBefore = DateTime.Now.Hour * 10000
                             + DateTime.Now.Minute * 100;

            int iSchedDate = sched.StartDate;
            int iSchedTime = sched.StartTime;

            //If has not started, assign start date and time
            //If apply date is minor that scheduling date, calculate date
            if (iDate < sched.StartDate)
            {
                // Before StartDate, the first qualifying day after today is taken with a one-month
                // step; on StartDate itself before StartTime, today may qualify.
                dNextRunTime = SetDateForMonthly(sched, 1, 1);
            }
            else if (iDate == sched.StartDate && iTime < sched.StartTime)
            {
                dNextRunTime = SetDateForMonthly(sched, 1, 0);
            }
            else
            {
                //Calculate next date
                if (sched.SubDayType == SubdayType.Once) //If has subday type segment, evaluate the time to run and the date
                {
                    // For a once-a-day schedule the day is found with today allowed, then moved
                    // one calendar month on if it is today and its time has been reached.
                    dNextRunTime = SetDateForMonthly(sched, sched.RecurrenceFactor, 0);

                    int iStartDateCalc = dNextRunTime.Year * 10000
                                + dNextRunTime.Month * 100
                                + dNextRunTime.Day;

                    int iStartTimeCalc = dNextRunTime.Hour * 10000
                                + dNextRunTime.Minute * 100
                                + dNextRunTime.Second;

                    if (iStartDateCalc == iDate && iStartTimeCalc <= iTimeBefore)
                    {
                        dNextRunTime = dNextRunTime.AddMonths(1);
                    }
                    return dNextRunTime;
                }
                else
                {
                    DateTime dMaxDate = SetDateForMonthly(sched, sched.RecurrenceFactor, 0);
                    int iMaxDateTemp = dMaxDate.Year * 10000
                                        + dMaxDate.Month * 100
                                        + dMaxDate.Day;

                    if (iTime < sched.EndTime && iMaxDateTemp == iDate) //Is one execution in the day
                    {
                        while (iTime > iSchedTime && iSchedTime < sched.EndTime)
                        {
                            switch (sched.SubDayType)
                            {
                                case SubdayType.EveryNHours: //Subdaytype is Hour
                                    iSchedTime += (sched.SubDayInterval * 10000);
                                    break;
                                case SubdayType.EveryNMinutes://Subdaytype is Minute
                                    iSchedTime += (sched.SubDayInterval * 100);
                                    break;
                            }
                        }

                        if (iSchedTime <= sched.EndTime) //If next run is available for today
                        {
                            dNextRunTime = SetDateTime(iDate, iSchedTime);
                            return dNextRunTime;
                        }
                        else //Need calculate next date with start time
                        {
                            // EndTime has passed today, so this takes the first qualifying day
                            // after today, stepping by RecurrenceFactor months.
                            dNextRunTime = SetDateForMonthly(sched, sched.RecurrenceFactor, 1);
                            return dNextRunTime;
                        }
                    }
                    else //Need calculate next date with start time
                    {
                        dNextRunTime = SetDateForMonthly(sched, sched.RecurrenceFactor, 1);
                        return dNextRunTime;
                    }
                }
            }
            return dNextRunTime;
        }

        /// <summary>
        /// Builds a DateTime by shifting the current moment field by field to the encoded values,
        /// year first and seconds last, with milliseconds zeroed. Each shift is an offset from the
        /// current field, so out-of-range parts carry over: a day of 32 in a 31-day month lands on
        /// the first of the next month, and a time of 086000 gives 09:00:00.
        /// </summary>
        private DateTime SetDateTime(int iDate, int iTime)
        {

            //Convert to datetime
            DateTime date = DateTime.Now;
            date = date.AddYears((0 - date.Year) + Convert.ToInt32(iDate / 10000));
            date = date.AddMonths((0 - date.Month) + Convert.ToInt32((iDate % 10000) / 100));
            date = date.AddDays((0 - date.Day) + Convert.ToInt32(iDate % 100));
            date = date.AddHours((0 - date.Hour) + Convert.ToInt32(iTime / 10000));
            date = date.AddMinutes((0 - date.Minute) + Convert.ToInt32((iTime % 10000) / 100));
            date = date.AddSeconds((0 - date.Second) + Convert.ToInt32(iTime % 100));
            date = date.AddMilliseconds(0 - date.Millisecond);

            return date;
        }

        /// <summary>
        /// Finds the next selected weekday relative to the schedule start. It first moves from
        /// StartDate to the first selected weekday on or after the start's weekday, with Sunday's 7
        /// mapped to DayOfWeek's 0. It then jumps from one selected day to the next until the date
        /// passes today (iCheck 1) or reaches today (iCheck 0).
        /// </summary>
        private DateTime SetDateForWeekly(Schedule sched, List<int> arrDays, int iCheck)
        {
            int i = 0;
            int iNumDay = -1;
            DateTime dNextRunTime;
            dNextRunTime = SetDateTime(sched.StartDate, sched.StartTime);

            int iDate = DateTime.Now.Year * 10000
                          + DateTime.Now.Month * 100
                          + DateTime.Now.Day;

            int iTime = DateTime.Now.Hour * 10000
                     + DateTime.Now.Minute * 100
                     + DateTime.Now.Second;

            if (arrDays.Count == 1)
            {
                iNumDay = arrDays[0];
            }
            else
            {
                for (int iDay = 0; iDay < arrDays.Count; iDay++)
                {
                    // Compares arrDays, where Sunday is 7, against DayOfWeek, where Sunday is 0;
                    // if no selected day is on or after the start's weekday, the first one in the
                    // list is used.
                    if (arrDays[iDay] >= (Convert.ToInt32(dNextRunTime.DayOfWeek)))
                    {
                        iNumDay = arrDays[iDay];
                        break;
                    }
                }
                if (iNumDay == -1)
                {
                    iNumDay = arrDays[0];
                }
            }

            if (iNumDay == 7)
            {
                iNumDay = 0;
            }
            while (iNumDay != (Convert.ToInt32(dNextRunTime.DayOfWeek)))
            {
                i++;
                dNextRunTime = dNextRunTime.AddDays(1);
            }

            // Encoded start date plus the day count walked above; the loop below replaces it with
            // the real date after each jump.
            int iMaxDate = sched.StartDate + i;
            int iMaxTime = sched.StartTime;
            int iFactorDay = 0;

            while (iDate + iCheck > iMaxDate)
            {
                // A candidate that is today with StartTime still ahead is returned at once, which
                // can only happen with iCheck 1.
                if (iMaxDate == iDate && iTime < iMaxTime)
                {
                    return dNextRunTime;
                }
                int iDayIni = Convert.ToInt32(dNextRunTime.DayOfWeek);

                int iValidation = Convert.ToInt32(dNextRunTime.DayOfWeek) + 1;
                bool bEndWeek = false;
                while (iValidation <= 7)
                {
                    if (arrDays.Contains(iValidation))
                    {
                        break;
                    }
                    if (iValidation == 7)
                    {
                        iValidation = 1;
                        bEndWeek = true;
                        break;
                    }
                    iValidation++;
                }

                if (bEndWeek)
                {
                    // No selected day later in this week, so jump to the first selected day
                    // RecurrenceFactor weeks on, measured from the last selected day; with days
                    // [1, 5] and RecurrenceFactor 1, a Friday moves 7 - (5 - 1) = 3 days to
                    // Monday, and with RecurrenceFactor 2 it moves 10 days.
                    iFactorDay = (7 * sched.RecurrenceFactor) - (Convert.ToInt32(arrDays[arrDays.Count - 1]) - Convert.ToInt32(arrDays[0]));
                }
                else
                {
                    // Otherwise move to the next selected day in the same week, e.g. Monday to
                    // Friday is 5 - 1 = 4 days.
                    iFactorDay = iValidation - iDayIni;
                }
                dNextRunTime = dNextRunTime.AddDays(iFactorDay);
                iMaxDate = dNextRunTime.Year * 10000 + dNextRunTime.Month * 100 + dNextRunTime.Day;
            }
            return dNextRunTime;
        }

        /// <summary>
        /// Finds the monthly run day, where Interval holds the day of the month. The start date is
        /// moved to that day of its own month, capped by the month's length. It is then stepped by
        /// iMonthsFreq months until it is after today (iCheck 1) or on or after today (iCheck 0),
        /// and not before StartDate. Only the date is compared; the time stays StartTime.
        /// </summary>
        private DateTime SetDateForMonthly(Schedule sched, int iMonthsFreq, int iCheck)
        {
            int i = 0;
            DateTime dNextRunTime;

            int iDate = DateTime.Now.Year * 10000
                         + DateTime.Now.Month * 100
                         + DateTime.Now.Day;

            int iTime = DateTime.Now.Hour * 10000
                     + DateTime.Now.Minute * 100
                     + DateTime.Now.Second;

            int iMaxDate = sched.StartDate;
            int iMaxTime = sched.StartTime;
            dNextRunTime = SetDateTime(sched.StartDate, sched.StartTime);

            int iDay = Convert.ToInt32(iDate % 100);
            int iSchedDay = Convert.ToInt32(iMaxDate % 100);
            int iNumDays = DateTime.DaysInMonth(dNextRunTime.Year, dNextRunTime.Month);

            // Offset from the start's day to the target day; it is negative when the target day is
            // earlier, e.g. start day 10 and Interval 5 give -5, a date before StartDate that the
            // second loop condition then moves forward.
            i = sched.Interval - iSchedDay;

            if (i > iNumDays)
            {
                dNextRunTime = dNextRunTime.AddDays(iNumDays);
            }
            else
            {
                dNextRunTime = dNextRunTime.AddDays(i);
            }

            iMaxDate = dNextRunTime.Year * 10000 + dNextRunTime.Month * 100 + dNextRunTime.Day;

            while (iDate + iCheck > iMaxDate || iMaxDate < sched.StartDate)
            {
                // AddMonths keeps the day when the month has it and otherwise uses the month's
                // last day; later steps then continue from that shorter day.
                dNextRunTime = dNextRunTime.AddMonths(iMonthsFreq);
                iMaxDate = dNextRunTime.Year * 10000 + dNextRunTime.Month * 100 + dNextRunTime.Day;
            }

            return dNextRunTime;
        }
    }
}
