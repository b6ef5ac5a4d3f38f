using System;
using System.Collections.Generic;
using System.Linq;
using Prirenor.Metadata.Scheduler;

namespace PrireNor.Scheduler.AsynchExecution
{
    /// <summary>
    /// Build a Cron expression from a job schedule
    /// </summary>
    public class CronExpressionBuilder
    {
        /// <summary>
        /// Day represenation for Cron expresion
        /// </summary>
        private static string[] Days = new string[] { "0", "1", "2", "3", "4", "5", "6" };

        /// <summary>
        /// Tolerance used by the time checks: a moment counts as a run moment when it is fewer than
        /// 5 minutes from the expected time.
        /// </summary>
        private static int DeltaErrorInMinutes = 5;
        /// <summary>
        /// The domain of a value for a Cron selector item is a far simpler state to define than that of a variable, 
        /// as it should always equal the state of the value of the item.
        /// 
        /// The only thing that has to be  validated outside a cron, is the consistency of many selector itmes represented in conjunction 
        /// and the scheduler configuration does not have support for some items.
        ///  
        /// In the job scheduler, cron expressions are generated using CronSelector Structure again this struct provides 
        /// an invalid state value that represents the validity of the values defined when an invalid item is detected
        /// </summary>
        public enum ECronState
        {
            /// <summary>
            /// The generated cron expression fully describes the schedule on its own.
            /// </summary>
            Valid,
            /// <summary>
            /// The cron fires on a superset of the schedule's moments, so each firing must be
            /// rechecked, for example with InValidRange.
            /// </summary>
            RequiresValidation,
            Invalid,
        }
        /// <summary>
        /// Convert job schedule to cron expression
        /// </summary>
        /// <param name="schedule">Job schedule</param>
        /// <returns>Returns a CronSelector as a CronExpression Syntax</returns>
        public static CronSelector ConvertToCron(JobSchedule schedule)
        {
            // This method currently delegates straight to the frequency switch; schedule types
            // outside that switch come back as the all-"*" default selector.
            return CronByFrequency(schedule);

        }

        /// <summary>
        /// Returns next run time based on the input schdule, the current time and an optional last run time.
        /// </summary>
        /// <param name="schedule"></param>
        /// <param name="now"></param>
        /// <param name="lastRunTime"></param>
        /// <returns></returns>
        public static DateTime? NextRunTime(JobSchedule schedule, DateTime now, DateTime? lastRunTime = null)
        {
            // With no last run time given, the schedule's start date serves as the reference point
            // for the elapsed-days count.
            lastRunTime ??= schedule.StartDate;

            // A disabled schedule never has a next run, whatever the other fields hold.
            if (!schedule.Enabled)
                return null;

            if (schedule.Recurring)
                return NextRunTimeRecurring(schedule, now, lastRunTime.Value);

            // Only recurring schedules are handled; a one-off schedule throws here.
            throw new Exception("not implemented yet");
        }
        
        /// <summary>
        /// Answers whether "now" is a moment the schedule should fire at. This is the runtime check
        /// used when the cron alone cannot express the schedule.
        /// </summary>
        public static bool InValidRange(DateTime now, JobSchedule jobSchedule)
        {
            // Recurrence must be non-zero for every branch that divides by it, or DivRem throws
            // DivideByZeroException.
            int interval = (int)jobSchedule.Frequency.Recurrence;
            int period;

            switch (jobSchedule.Frequency.Type)
            {
                case ScheduleType.Daily:
                    // The day is on the cycle when the whole days since StartDate divide evenly by
                    // the interval. For example, with an interval of 3, days 0, 3 and 6 pass and
                    // day 4 fails.
                    Math.DivRem((now - jobSchedule.StartDate).Days, interval, out period);
                    bool start_hour_validation_day = period == 0;
                    bool day_expected_execution_time_validation = true;

                    if (start_hour_validation_day && jobSchedule.DailyExecution is not null)
                    {
                        day_expected_execution_time_validation = ValidateDailyFrequency(now.TimeOfDay, jobSchedule);
                    }
                    else
                    {
                        // Only the Minutes component of the difference is compared, not the total
                        // minutes. For example, 1h02m off gives 2 and passes.
                        day_expected_execution_time_validation = Math.Abs((now.TimeOfDay - jobSchedule.StartHour).Minutes) < DeltaErrorInMinutes;
                    }

                    return start_hour_validation_day && day_expected_execution_time_validation;

                case ScheduleType.Weekly:
                    // Weekly cycles are measured in days, as interval * 7. For example, with an
                    // interval of 2, days 0 to 13 all share one cycle only at offsets 0 and 14;
                    // on-cycle means a multiple of 14 days.
                    Math.DivRem((now - jobSchedule.StartDate).Days, interval * 7, out period);
                    bool start_hour_validation_week = period == 0;
                    bool week_expected_execution_time_validation = true;

                    if (start_hour_validation_week && jobSchedule.DaysOfWeek != null)
                    {
                        week_expected_execution_time_validation = ValidateWeeklyFrequency(now, jobSchedule);
                    }
                    else
                    {
                        week_expected_execution_time_validation = Math.Abs((now.TimeOfDay - jobSchedule.StartHour).Minutes) < DeltaErrorInMinutes;
                    }

                    bool week_daily_validation = true;

                    // The daily sub-frequency is checked only after the week cycle and weekday
                    // have both matched; otherwise the plain start-hour tolerance applies.
                    if (start_hour_validation_week && week_expected_execution_time_validation && jobSchedule.DailyExecution is not null)
                    {
                        week_daily_validation = ValidateDailyFrequency(now.TimeOfDay, jobSchedule);
                    }
                    else
                    {
                        week_daily_validation = Math.Abs((now.TimeOfDay - jobSchedule.StartHour).Minutes) < DeltaErrorInMinutes;
                    }

                    return start_hour_validation_week && week_expected_execution_time_validation && week_daily_validation;

                case ScheduleType.Monthly:
                    // Months are counted as whole months, so a day-of-month before the start day
                    // counts one month less (see DifferenceInMonths).
                    Math.DivRem(now.DifferenceInMonths(jobSchedule.StartDate), interval, out period);
                    bool start_hour_validation_month = period == 0;
                    bool day_expected_execution_month_validation = true;

                    if (start_hour_validation_month)
                    {
                        day_expected_execution_month_validation = ValidateDayOfMonth(jobSchedule, now);
                    }

                    bool month_daily_validation = true;

                    if (start_hour_validation_month && day_expected_execution_month_validation && jobSchedule.DailyExecution is not null)
                    {
                        month_daily_validation = ValidateDailyFrequency(now.TimeOfDay, jobSchedule);
                    }
                    else
                    {
                        month_daily_validation = Math.Abs((now.TimeOfDay - jobSchedule.StartHour).Minutes) < DeltaErrorInMinutes;
                    }

                    return start_hour_validation_month && day_expected_execution_month_validation && month_daily_validation;

                case ScheduleType.Hour:
                    // Hourly window: both bounds are inclusive. Outside the window the answer is
                    // always false.
                    if (now.TimeOfDay >= jobSchedule.StartHour && now.TimeOfDay <= jobSchedule.EndHour)
                    {
                        Math.DivRem((int)(now.TimeOfDay - jobSchedule.StartHour).TotalMinutes,
                                        jobSchedule.Frequency.Recurrence * 60,
                                        out period);
                        // The remainder is in minutes within a slot of Recurrence*60. For example,
                        // with a 2-hour slot, 121 minutes past the start gives 1, which is within
                        // tolerance.
                        return period < DeltaErrorInMinutes;
                    }

                    return false;

                case ScheduleType.Minute:
                    // Minute schedules have no tolerance: only exact multiples of Recurrence
                    // minutes past StartHour match.
                    if (now.TimeOfDay >= jobSchedule.StartHour && now.TimeOfDay <= jobSchedule.EndHour)
                    {
                        Math.DivRem((int)(now.TimeOfDay - jobSchedule.StartHour).TotalMinutes,
                                        jobSchedule.Frequency.Recurrence,
                                        out period);
                        return period == 0;
                    }

                    return false;

                case ScheduleType.None:
                    // ScheduleType.None always counts as in range.
                    return true;

                default:
                    return false;
            }
        }

        /// <summary>
        /// Create a cron expression representation using a jobCron schedule
        /// Rules for the cron expression were create from https://crontab.guru/ as a reference and proofread in debug mode
        /// Other resources : https://crontab.guru/examples.html and https://crontab.guru/#2_*/15_*_*_0-5
        /// </summary>
        /// <param name="jobCron">Job Schedule details</param>
        /// <returns>CronSelector Object that represents the value of the cron expresion as a CronSelector Object</returns>
        private static CronSelector CronByFrequency(JobSchedule jobSchedule)
        {
            // Starts from all "*" fields, so any field the branch below leaves alone matches every
            // value.
            CronSelector cur_cron = CronSelector.Default; // Set all cron item defaults
            int interval = (int)jobSchedule.Frequency.Recurrence;

            switch (jobSchedule.Frequency.Type)
            {
                case ScheduleType.Daily:
                    // run a task every n Days : * * */n ( using day_of_month )
                    cur_cron.Day_Of_Month = string.Format("*/{0}", interval);

                    if (jobSchedule.DailyExecution is not null)
                    {
                        cur_cron = ProcessDailyFrequency(jobSchedule, cur_cron);
                    }
                    else
                    {
                        // run a task starting at selected hour : mm ( minute based on startdate ) : HH ( Hour based on startdate )
                        cur_cron.Hour = string.Format("{0}", jobSchedule.StartHour.Hours);
                        cur_cron.Minute = string.Format("{0}", jobSchedule.StartHour.Minutes);
                    }
                    break;

                case ScheduleType.Weekly:
                    // A non-null but empty DaysOfWeek list yields "0", meaning Sunday only, via
                    // ToDaysOfWeekSelector.
                    if (jobSchedule.DaysOfWeek is not null)
                    {
                        // specific days selected
                        cur_cron = ProcessWeeklyFrequency(jobSchedule, cur_cron);

                    }
                    else
                    {
                        // run a task weekly on same day of week : day of week
                        cur_cron.Day_Of_Week = string.Format("{0}", (int)jobSchedule.StartDate.DayOfWeek);
                    }

                    // Either case : day of month : a day ( probably should be validated that day is valid outside of the cron to validate eg don't try run on the 31st day of feberuary... )
                    cur_cron.Day_Of_Month = "*";

                    if (jobSchedule.DailyExecution is not null)
                    {
                        cur_cron = ProcessDailyFrequency(jobSchedule, cur_cron);
                    }
                    else
                    {
                        // run a task starting at selected hour : mm ( minute based on startdate ) : HH ( Hour based on startdate )
                        cur_cron.Hour = string.Format("{0}", jobSchedule.StartHour.Hours);
                        cur_cron.Minute = string.Format("{0}", jobSchedule.StartHour.Minutes);
                    }
                    break;

                case ScheduleType.Monthly:
                    // Day-of-week is forced to "*" afterwards so the day-of-month value alone
                    // picks the day.
                    cur_cron = ProcessDayOfMonthFrequency(jobSchedule, cur_cron);

                    // Either case : day of month : a day ( probably should be validated that day is valid outside of the cron to validate eg don't try run on the 31st day of feberuary... )
                    cur_cron.Day_Of_Week = "*";

                    if (jobSchedule.DailyExecution is not null)
                    {
                        cur_cron = ProcessDailyFrequency(jobSchedule, cur_cron);
                    }
                    else
                    {
                        // check if start date is last date of month requires validation
                        if (DateTime.DaysInMonth(jobSchedule.StartDate.Year, jobSchedule.StartDate.Month) == jobSchedule.StartDate.Day)
                        {
                            // "L" is a Quartz-style extension, not standard five-field cron. A
                            // start on the last day of a month maps to the last day of every
                            // month.
                            cur_cron.Day_Of_Month = "L"; // Last day of month
                        }
                        else
                        {
                            cur_cron.Day_Of_Month = string.Format("{0}", jobSchedule.StartDate.Day);
                        }

                        // run a task starting at selected hour : mm ( minute based on startdate ) : HH ( Hour based on startdate )
                        cur_cron.Hour = string.Format("{0}", jobSchedule.StartHour.Hours);
                        cur_cron.Minute = string.Format("{0}", jobSchedule.StartHour.Minutes);
                    }
                    break;

                case ScheduleType.Hour:
                    // Hour range with a step, e.g. start 19:xx, end 21:xx and recurrence 2 give
                    // "19-21/2". The minute of EndHour is ignored here.
                    cur_cron.Hour = string.Format("{0}-{1}/{2}", jobSchedule.StartHour.Hours, jobSchedule.EndHour.Hours, jobSchedule.Frequency.Recurrence); // Cron expression for every 2 hours from 1900 and 2100 -> 1-2/2

                    cur_cron.Minute = string.Format("{0}", jobSchedule.StartHour.Minutes); // Every selected minute, run task

                    cur_cron.State = ECronState.Valid;
                    break;

                case ScheduleType.Minute: // Every n minutes , for task every 2 minutes from 1400 to 1600 -> <0-58(after 2 mins)/2>-<START_HOUR_HH + END_HOUR_HH>/2

                    // When EndHour sits exactly on the hour, that hour is excluded from the hour
                    // range. For example, an end of 16:00 gives 15, while 16:30 gives 16.
                    int h_start = jobSchedule.EndHour.Minutes > 0 ? jobSchedule.EndHour.Hours : jobSchedule.EndHour.Hours - 1;

                    cur_cron.Hour = string.Format("{0}-{1}", jobSchedule.StartHour.Hours, h_start);

                    bool h_same = false;

                    if (jobSchedule.StartHour.Hours == h_start)
                    {
                        if (jobSchedule.StartHour.Minutes > 0 || jobSchedule.EndHour.Minutes > 0)
                        {
                            h_same = true;
                        }
                    }

                    // Very simple check from start/end times as both cannot be greater than 0
                    if (jobSchedule.StartHour.Minutes == 0 && (jobSchedule.EndHour.Minutes == 0))
                    {
                        cur_cron.Minute = string.Format("*/{0}", jobSchedule.Frequency.Recurrence);
                        cur_cron.State = ECronState.Valid;
                    }
                    else if (h_same)
                    {
                        // Some ugly combinations to work out betwen start time / end time and intervals
                        // 0 start + end m -> 0 - END / interval
                        if (jobSchedule.StartHour.Minutes == 0 && jobSchedule.EndHour.Minutes > 0)
                        {
                            cur_cron.Minute = string.Format("0-{0}/{1}", jobSchedule.EndHour.Minutes, jobSchedule.Frequency.Recurrence);
                        }
                        // m start + 0 end -> start - 59 / interval
                        else if (jobSchedule.StartHour.Minutes > 0 && jobSchedule.EndHour.Minutes == 0)
                        {
                            cur_cron.Minute = string.Format("{0}-59/{1}", jobSchedule.StartHour.Minutes, jobSchedule.Frequency.Recurrence);
                        }
                        // m start + end m -> start - end / interval
                        else if (jobSchedule.StartHour.Minutes > 0 && jobSchedule.EndHour.Minutes > 0)
                        {
                            cur_cron.Minute = string.Format("{0}-{1}/{2}", jobSchedule.StartHour.Minutes, jobSchedule.EndHour.Minutes, jobSchedule.Frequency.Recurrence);
                        }
                        cur_cron.State = ECronState.Valid;
                    }
                    else
                    {
                        cur_cron.Minute = string.Format("*/{0}", jobSchedule.Frequency.Recurrence);
                        cur_cron.State = ECronState.RequiresValidation;
                    }
                    break;
            }

            return cur_cron;
        }

        /// <summary>
        /// Processes input for a day of month frequency to be added to a jobSchedule frequency
        /// </summary>
        /// <param name="jobSchedule"></param>
        /// <param name="curCron"></param>
        /// <returns></returns>
        private static CronSelector ProcessDayOfMonthFrequency(JobSchedule jobSchedule, CronSelector curCron)
        {
            int y = 0;

            Math.DivRem(12, jobSchedule.Frequency.Recurrence, out y);
            if (y == 0)
            {
                // the time interval is a whole number representation of 12 + no remainder
                curCron.Day_Of_Month = string.Format("{0}", jobSchedule.DayOfMonth);
                curCron.Month = string.Format("*/{0}", jobSchedule.Frequency.Recurrence);

                curCron.State = ECronState.Valid;
            }
            else
            {
                // the time interval is not a whole number and requires calculation
                curCron.Day_Of_Month = string.Format("{0}", jobSchedule.DayOfMonth);
                // A month interval that does not divide 12 cannot be a cron step, so every month
                // fires and the interval is checked at runtime.
                curCron.Month = "*";

                curCron.State = ECronState.RequiresValidation;

            }

            return curCron;
        }

        /// <summary>
        /// <para> Parse daily frequency data from jobSchedule, add it to base schedule data and return selector </para>
        /// <para> Due to logic nature in translating a schedule to a cron, where cron is invalid, for certain daily interval schedules we mark for a schedule </para>
        /// <para> revalidation, consider a job that has to run at the beginning of january, and another job has to run at the end of dececember
        /// this job cannot be represented as a cron due to the month range , hence we need to run the job from the start of 2019,
        /// and validate the day of the month based on schedule in scheduler service.
        /// </para>
        /// </summary>
        /// <param name="schedule"></param>
        /// <param name="curSelector"></param>
        /// <returns></returns>
        private static CronSelector ProcessDailyFrequency(JobSchedule schedule, CronSelector curSelector)
        {
            // initialize default cron information for daily frequency cron 
            // by default all frequency intervals run under hour 
            string cron_hour_str = string.Format(format: "*/{0}", schedule.DailyExecution.Recurrence);
            string cron_min_str = "*";
            CronExpressionBuilder.ECronState state = curSelector.State;

            // TimeSpan.MaxValue is the marker for "no end hour".
            bool has_end_hour = schedule.EndHour != TimeSpan.MaxValue;

            switch (schedule.DailyExecution.Type)
            {
                case SubDayType.Hours:
                    if (has_end_hour)
                    {
                        // forared execution from start to end hour, allow difference in minutes ? disregard seconds.
                        int calculated_end_hour = schedule.EndHour.Hours;

                        // The last hour is dropped when its run (at the start minute) would fall
                        // after the end minute. For example, 8:30 to 12:15 gives hours 8-11.
                        if(schedule.StartHour.Minutes > schedule.EndHour.Minutes)
                        {
                            calculated_end_hour--;
                        }
                        cron_hour_str = string.Format("{0}-{1}/{2}", schedule.StartHour.Hours, calculated_end_hour, schedule.DailyExecution.Recurrence);
                        cron_min_str = string.Format("{0}", schedule.StartHour.Minutes);

                        state = ECronState.Valid;
                    }
                    else
                    {
                        // run at hour interval on the minute of the start time.
                        cron_hour_str = string.Format("*/{0}", schedule.DailyExecution.Recurrence);
                        cron_min_str = string.Format("{0}", schedule.StartHour.Minutes);

                        if (schedule.StartHour.Hours > 0)
                            state = ECronState.RequiresValidation;
                        else
                            state = ECronState.Valid;
                    }

                    break;
                case SubDayType.Minutes:
                    // For every n minutes out task X, for task every 2 minutes from 1400 to 1600 -> <0-58(after 2 mins)/2>-<START_HOUR_HH + END_HOUR_HH>/2
                    bool h_same = false;

                    int h_start = schedule.EndHour.Minutes > 0 ? schedule.EndHour.Hours : schedule.EndHour.Hours - 1;

                    if (schedule.StartHour.Hours == h_start)
                    {
                        if (schedule.StartHour.Minutes > 0 || schedule.EndHour.Minutes > 0)
                        {
                            h_same = true;
                        }
                    }

                    // Very simple check from start/end times as both cannot be greater than 0
                    cron_hour_str = string.Format("{0}-{1}", schedule.StartHour.Hours, h_start);
                    if (schedule.StartHour.Minutes == 0 && (schedule.EndHour.Minutes == 0))
                    {
                        cron_min_str = string.Format("*/{0}", schedule.DailyExecution.Recurrence);
                        state = ECronState.Valid;
                    }
                    else if (h_same)
                    {
                        // Some ugly combinations to work out betwen start time / end time and intervals
                        // 0 start + end m -> 0 - END / interval
                        if (schedule.StartHour.Minutes == 0 && schedule.EndHour.Minutes > 0)
                        {
                            cron_min_str = string.Format("0-{0}/{1}", schedule.EndHour.Minutes, schedule.DailyExecution.Recurrence);
                        }
                        // m start + 0 end -> start - 59 / interval
                        else if (schedule.StartHour.Minutes > 0 && schedule.EndHour.Minutes == 0)
                        {
                            cron_min_str = string.Format("{0}-59/{1}", schedule.StartHour.Minutes, schedule.DailyExecution.Recurrence);
                        }
                        // m start + end m -> start - end / interval
                        else if (schedule.StartHour.Minutes > 0 && schedule.EndHour.Minutes > 0)
                        {
                            cron_min_str = string.Format("{0}-{1}/{2}", schedule.StartHour.Minutes, schedule.EndHour.Minutes, schedule.DailyExecution.Recurrence);
                        }
                        state = ECronState.Valid;
                    }
                    else
                    {
                        cron_min_str = string.Format("*/{0}", schedule.DailyExecution.Recurrence);
                        state = ECronState.RequiresValidation;
                    }

                    break;
                case SubDayType.Time: // one time task that falls by daily schedule
                    cron_hour_str = string.Format("{0}", schedule.StartHour.Hours);
                    cron_min_str = string.Format("{0}", schedule.StartHour.Minutes);
                    state = ECronState.Valid;
                    break;
            }

            curSelector.Hour = cron_hour_str;
            curSelector.Minute = cron_min_str;
            // The existing state is merged rather than overwritten, so an earlier
            // RequiresValidation or Invalid is kept.
            curSelector.State = CronSelector.MergeStates(curSelector.State, state);

            return curSelector;
        }

        /// <summary>
        /// Parse Weekly Frequency data and append it to the cron expression
        /// </summary>
        /// <param name="job"></param> Jobs properties
        /// <param name="selector"></param> Currnet cron object
        /// <returns>Returns a cronExpection Object</returns>
        private static CronSelector ProcessWeeklyFrequency(JobSchedule schedule, CronSelector selector)
        {
            int interval = (int)schedule.Frequency.Recurrence;

            string day_of_times_selector = ToDaysOfWeekSelector(schedule.DaysOfWeek);

            // Only a one-week interval maps exactly to a day-of-week list. Larger intervals need
            // the week cycle checked in InValidRange.
            if (interval == 1)
            {
                selector.Day_Of_Week = day_of_times_selector ?? "";
                selector.State = CronSelector.MergeStates(selector.State, ECronState.Valid);

            }
            else
            {
                // Due to cron expression limitations on ranges smaller than 7 weeks + finding the start of week 
                // we have to delay verfication to the hourly schedule validation, as our first point of order.

                selector.Day_Of_Week = day_of_times_selector ?? "";
                selector.State = CronSelector.MergeStates(selector.State, ECronState.RequiresValidation);

            }
            return selector;
        }

        /// <summary>
        /// Converts a list of dayoftheweek enum to the expected string specified in original cron expression
        /// </summary>
        /// <param name="daysOfWeek"></param> List of enum for days of week
        /// <returns>Converts the values to a cron day of the week selection code</returns>
        private static string ToDaysOfWeekSelector(List<DayOfTheWeek> daysOfWeek)
        {
            //nothin selected, return only the default value
            if (!daysOfWeek.Any())
                return "0";

            //not nothing, sort the incoming days and convert to string
            List<DayOfTheWeek> sorted = new List<DayOfTheWeek>(daysOfWeek);
            // Sorting works on a copy so the caller's list order is left unchanged.
            sorted.Sort();


            //map each day enum to a string and then join using the selection character
            return string.Join(",", sorted.Select(d =>
            {
                switch (d)
                {
                    case DayOfTheWeek.Sun:
                        return Days[0];
                    case DayOfTheWeek.Mon:
                        return Days[1];
                    case DayOfTheWeek.Tue:
                        return Days[2];
                    case DayOfTheWeek.Wed:
                        return Days[3];
                    case DayOfTheWeek.Thu:
                        return Days[4];
                    case DayOfTheWeek.Fri:
                        return Days[5];
                    case DayOfTheWeek.Sat:
                        return Days[6];
                    default:
                        // An unmapped enum value becomes "*" (any day) inside the joined list.
                        return "*";
                }
            }
            ));
        }
        /// <summary>
        /// Calculate the next runtime for a task that is of a recurring type, 
        /// e.g. an hourly job, hence this function is overloaded with another cronexpression class that is capable of abstractly parsing a cronexpression to a defined exec job cycle
        /// </summary>
        /// <param name="schedule"></param>
        /// <param name="now"></param>
        /// <param name="lastRunTime"></param>
        /// <returns></returns>
        private static DateTime? NextRunTimeRecurring(JobSchedule schedule, DateTime now, DateTime lastRunTime)
        {
            var dt = now.Date; // only interested in days
            int recurrence = (int)schedule.Frequency.Recurrence;



            int div, residue;

            // Elapsed time is measured from the last run to today's midnight, so div is a count of
            // whole days.
            var elapsed = dt - lastRunTime;

            div = elapsed.Days;

            DateTime nextDay;

            switch (schedule.Frequency.Type)
            {
                #region daily
                // run a task every n Days : * * */n ( using day_of_month )
                case ScheduleType.Daily:

                    if (schedule.DailyExecution is not null)
                    {
                        // loop if none of the days within possible range return the next availabe value, or only run schedule for the hour, for minute/hourly
                        // correct day with no valid time in daily schedule while we still didn't reach endHour

                        while (true)
                        {
                            // The day is rounded up to the next multiple of the recurrence. The
                            // result is then used directly as the day of the current month.
                            int day = (int)Math.DivRem(div, (int)schedule.Frequency.Recurrence, out residue);
                            if (residue > 0)
                                day += (int)schedule.Frequency.Recurrence; // has to be rounded to the position of modulo + 1

                            var result_time = ProcessDailyFrequencyNextRunTime(schedule, now.TimeOfDay);

                            if (result_time.HasValue)
                            {
                                return new DateTime(dt.Year, dt.Month, day) + result_time;
                            }
                            else
                            {
                                // With no slot left today, the count moves ahead one recurrence
                                // and the loop tries again.
                                div += (int)schedule.Frequency.Recurrence;
                            }
                        }
                    }
                    else
                    {
                        // the simple daily logic is only valid if our day interval or time hasn't passed IE today
                        if (lastRunTime.TimeOfDay >= schedule.StartHour)
                        {
                            return new DateTime(dt.Year, dt.Month, dt.Day, schedule.StartHour.Hours, schedule.StartHour.Minutes, 0);

                        }
                    }
                    break;
                #endregion
                #region weekly
                case ScheduleType.Weekly:
                    throw new Exception("not implemented yet");
                #endregion
                #region monthly
                // run a task every n Month : * * */n ( using month)
                case ScheduleType.Monthly:

                    // Deal with Months
                    // Process remainder of days 
                    // if n days from same day last month return day else return first day of this month
                    nextDay = now.Date;
                    while (true)
                    {
                        // get the first (selected day) of the following month and subtract 1 day to get last day of the last month interval
                        if (now.Day == schedule.DayOfMonth)
                        {
                            nextDay = now.Date; // today 
                        }
                        else
                        {
                            int interval = (int)schedule.Frequency.Recurrence;
                            if (now.Day > schedule.DayOfMonth)
                            {
                                interval++; // skip over to the next month
                            }
                            // Jumps to DayOfMonth of a later month. For example, on the 20th with
                            // DayOfMonth 10 and interval 1, the result is the 10th two months on.
                            // DayOfMonth must exist in the current month, or the DateTime
                            // constructor throws.
                            nextDay = new DateTime(now.Year, now.Month, schedule.DayOfMonth).AddMonths(interval);
                        }

                        var result_time_range = ProcessDailyFrequencyNextRunTime(schedule, now.TimeOfDay);

                        if (result_time_range.HasValue)
                        {
                            return new DateTime(dt.Year, dt.Month, schedule.DayOfMonth) + result_time_range;
                        }

                        // The next pass starts from the day after the candidate day, using its
                        // midnight time of day.
                        now = nextDay.AddDays(1);
                    }
                #endregion
                #region hourly_minute
                case ScheduleType.Hour: // Hours are basically a multiple of minutes lets convert and pass down
                    return NextRunTimeBySlots(recurrence * 60, schedule.StartHour, schedule.EndHour, now);
                case ScheduleType.Minute:
                    return NextRunTimeBySlots(recurrence, schedule.StartHour, schedule.EndHour, now);
                #endregion
                #region none
                case ScheduleType.None:
                    return schedule.StartDate;
                    #endregion
            }

            return null;
        }

        /// <summary>
        /// Validates the next run time by interval slots, referring to hourly and daily jobs.
        /// </summary>
        /// <param name="slotSizeInMins"></param>
        /// <param name="startTime"></param>
        /// <param name="endTime"></param>
        /// <param name="now">Todays datetme optional in case we want a look forward</param>
        /// <returns>The date of the next run, if valid range , hasn't run previously, or is out of range for today </returns>
        private static DateTime? NextRunTimeBySlots(int slotSizeInMins, TimeSpan startTime, TimeSpan endTime, DateTime now)
        {
            // The +1 forces a strictly later slot. For example, with start 10:00, 15-minute slots
            // and now 10:15, minElapsed is 16 and the next run is 10:30.
            int minElapsed = (int)(now.TimeOfDay - startTime).TotalMinutes + 1;
            int modulo;
            int div = Math.DivRem(minElapsed, slotSizeInMins, out modulo);

            if (modulo > 0)
            {
                div++; // round
            }

            var nexttime = startTime + new TimeSpan(0, div * slotSizeInMins, 0);

            if (nexttime <= endTime)
            {
                return now.Date + nexttime;
            }
            else
            {

                //today is over, hour range exceeded, schedule for tomorrow
                return now.Date.AddDays(1) + startTime;
            }
        }

        /// <summary>
        /// Process daily frequency to calculate the next run time based on current date
        /// </summary>
        /// <param name="schedule"></param>
        /// <param name="now"></param>
        /// <returns></returns>
        private static TimeSpan? ProcessDailyFrequencyNextRunTime(JobSchedule schedule, TimeSpan now)
        {
            TimeSpan startHour = schedule.StartHour;
            TimeSpan endHour = schedule.EndHour;

            // Past the end hour, null means no run today; callers move to another day.
            if (now > endHour)
            {
                return null;
            }

            if (now < startHour)
            {
                return startHour; // start minimum threshold
            }

            TimeSpan elapsedTime = now - startHour;
            int modulo;
#pragma warning disable CS8509 // The switch expression does not handle all possible values of its input type (it is not exhaustive).
            switch (schedule.DailyExecution.Type)
            {
                /// <summary>
                /// <para>
                /// Only 1 check is required here, with the input being a time of day, if the time the day is within our schedule range
                /// and has passed the elapsed time or in other words came after our start hour, lets schedule at the start time
                /// e.g. start hour 7AM -> 8 AM , run every 2 hours, for now = 8:30 which already past the run time for 0830 and is really the beginning of the new interval
                /// we need a job to run at the end of this cycle after 9 AM, else check to see if we are in a new interval and hasn't passed the start time yet this our minumumvalue ,
                /// apply start time hour and schedule
                /// So either way schedule for end of current interval, or the new interval beginning, and return null if not valid
                /// </para>
                /// </summary>
                case SubDayType.Hours: // run x hours till we pass due date
                    // Elapsed minutes are rounded up to a whole number of slots. For example, with
                    // a start of 7:00 every 2 hours and now 8:30, the result is 9:00.
                    int hour = (int)Math.DivRem((int)elapsedTime.TotalMinutes, 60 * (int)(schedule.DailyExecution!.Recurrence), out modulo);

                    // round up hour intervals
                    if (modulo > 0)
                    {
                        hour++;
                    }

                    var result = startHour + new TimeSpan(hour, 0, 0);

                    if (result <= endHour)
                    {
                        return result;
                    }
                    else
                    {
                        return null;
                    }


                /// <summary>
                /// <para>
                /// Only 1 check is required here, with the input being a time of day, if the time the day is within our schedule range
                /// and has passed the elapsed time or in other words came after our start hour, lets schedule at the start time
                /// e.g. start hour 7:41 -> 8:56 , run every 10 minutes, for now = 7.55 which already past the run time for (0755 - 16) and is the beginning of the new interval
                /// we need a job to run at the end of this cycle after 8.06 AM
                /// </para>
                /// <para>
                /// if we are in a new interval and hasn't passed the start time yet this our minumumvalue , return apply start time hour and schedule
                /// So either way schedule for end of current interval, or the new interval beginning
                /// </para>
                /// </summary>
                case SubDayType.Minutes: // run x minutes till we pass due date

                    // For example, with a start of 7:41 every 10 minutes and now 7:55, 14 minutes
                    // have elapsed, which rounds up to 20, giving 8:01.
                    int min = (int)Math.DivRem((int)elapsedTime.TotalMinutes, (int)schedule.DailyExecution!.Recurrence, out modulo);
                    if (modulo > 0)
                    {
                        min++;
                    }
                    var result2 = startHour + new TimeSpan(0, min, 0);

                    if (result2 <= endHour)
                    {
                        return result2;
                    }
                    else
                    {
                        return null; // exceeded
                    }

                case SubDayType.Time: // one time task that falls by daily schedule, just return a result if we haven't passed the start time

                    if (now < startHour)
                    {
                        return startHour;
                    }
                    else
                    {
                        return null;
                    }
#pragma warning restore CS8509 // The switch expression does not handle all possible values of its input type (it is not exhaustive).
                default:
                    return null;
            }
        }

        /// <summary>
        /// Validates the day of the month
        /// </summary>
        /// <param name="jobSchedule"></param>
        /// <param name="now"></param>
        /// <returns></returns>
        private static bool ValidateDayOfMonth(JobSchedule jobSchedule, DateTime now)
        {
            return jobSchedule.DayOfMonth == now.Day;
        }

        /// <summary>
        /// Validates the day of the week
        /// </summary>
        /// <param name="now"></param>
        /// <param name="jobSchedule"></param>
        /// <returns></returns>
        private static bool ValidateWeeklyFrequency(DateTime now, JobSchedule jobSchedule)
        {
            foreach (var day_of_week in jobSchedule.DaysOfWeek)
            {
                // DayOfTheWeek values are compared as bit flags: Sunday is 1, Monday is 2, and so
                // on, by DayOfWeek index.
                if ((int)day_of_week == 1 << (int)now.DayOfWeek)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Validates the daily frequency
        /// </summary>
        /// <param name="time"></param>
        /// <param name="jobSchedule"></param>
        /// <returns></returns>
        private static bool ValidateDailyFrequency(TimeSpan time, JobSchedule jobSchedule)
        {
            if (time < jobSchedule.StartHour || time > jobSchedule.EndHour)
            {
                return false;
            }

            int modulo;
#pragma warning disable CS8509 // The switch expression does not handle all possible values of its input type (it is not exhaustive).
            switch (jobSchedule.DailyExecution.Type)
            {
                case SubDayType.Hours:
                    Math.DivRem((int)(time - jobSchedule.StartHour).TotalMinutes,
                                jobSchedule.DailyExecution.Recurrence * 60,
                                out modulo);
                    // The remainder is never negative here, because times before StartHour have
                    // already returned false.
                    return Math.Abs(modulo) < DeltaErrorInMinutes;
                case SubDayType.Minutes:
                    Math.DivRem((int)(time - jobSchedule.StartHour).TotalMinutes,
                                jobSchedule.DailyExecution.Recurrence,
                                out modulo);
                    return modulo == 0;
                case SubDayType.Time:
                    modulo = (int)(time - jobSchedule.StartHour).TotalMinutes;
                    return Math.Abs(modulo) < DeltaErrorInMinutes;
                default:
                    return false;
            }
#pragma warning restore CS8509 // The switch expression does not handle all possible values of its input type (it is not exhaustive).
        }

        /// <summary>
        /// The struct class describing the cron selector item for generating the cron expression of a jobschedule
        /// The below are accepted item variations for a cron expression item, i've opted to go for a range of supported Types.
        /// Quartz has a more extensive one, the below are the accepted cron types for the scheduling service, as there should be 
        /// no need to use L W or # symbol items when viviable alternatives have been discussed, the cron form for quartz supports C as well, 
        /// but it would appear we are also lacking job dependabilty as the scheduler reverts back to the master configuration state of the job.
        /// </summary>
        public struct CronSelector
        {
            public string Minute;

            public string Hour;

            public string Day_Of_Month;

            public string Month;

            public string Day_Of_Week;

            public string Year;

            public ECronState State;

            /// <summary>
            /// Year is carried along but never written by CronValue, so the output is always five
            /// fields.
            /// </summary>
            public static readonly CronSelector Default = new()
            {
                Minute = "*",
                Hour = "*",
                Day_Of_Month = "*",
                Month = "*",
                Day_Of_Week = "*",
                Year = "*",
                State = ECronState.Valid,
            };

            public string CronValue()
            {
                return Minute + " "
                      + Hour + " "
                      + Day_Of_Month + " "
                      + Month + " " + Day_Of_Week;
            }

            /// <summary>
            /// Precedence is Invalid &gt; RequiresValidation &gt; Valid, so merging can only make a
            /// state worse.
            /// </summary>
            public static ECronState MergeStates(ECronState state1, ECronState state2)
            {
                if (state1 == ECronState.Invalid || state2 == ECronState.Invalid)
                    return ECronState.Invalid;

                if (state1 == ECronState.RequiresValidation || state2 == ECronState.RequiresValidation)
                    return ECronState.RequiresValidation;

                return ECronState.Valid;

            }

            /// <summary>
            /// Generages a cron selecor as a minute object
            /// </summary>
            /// <param name="fromMinute"></param>
            /// <param name="toMinute"></param>
            /// <param name="interval"></param>
            /// <returns></returns>
            internal static CronSelector Minutely(int? fromMinute = null,
                                                 int? toMinute = null,
                                                 int interval = 1)
            {
                
                var cronTime = CronExpressionBuilder.CronSelector.Default;

                if (fromMinute != null && toMinute != null)
                {
                    // Nulls pick the open ends: from-only runs to 59, and to-only starts at 0.
                    cronTime.Minute = string.Format("{0}-{1}/{2}", fromMinute, toMinute, interval);
                }
                else if (fromMinute != null)
                {
                    cronTime.Minute = string.Format("{0}-59/{1}", fromMinute, interval);
                }
                else if (toMinute != null)
                {
                    cronTime.Minute = string.Format("0-{0}/{1}", toMinute, interval);
                }
                else
                {
                    cronTime.Minute = string.Format("*/{0}", interval);
                }

                return cronTime;
            }
            /// <summary>
            /// Generate a cron selector as an Hour
            /// </summary>
            /// <param name="fromHour"></param>
            /// <param name="toHour"></param>
            /// <param name="hourInterval"></param>
            /// <param name="minuteSet"></param>
            /// <returns></returns>
            internal static CronSelector Hourly(int fromHour,
                                               int? toHour = null,
                                               int? hourInterval = null,
                                               int minuteSet = 0)
            {
                var cronTime = CronExpressionBuilder.CronSelector.Default;

                if (toHour != null && hourInterval != null)
                {
                    cronTime.Hour = string.Format("{0}-{1}/{2}", fromHour, toHour, hourInterval);
                }
                else if (toHour != null)
                {
                    cronTime.Hour = string.Format("{0}-{1}", fromHour, toHour);
                }
                else
                {
                    cronTime.Hour = string.Format("{0}", fromHour);
                }

                cronTime.Minute = string.Format("{0}", minuteSet);

                return cronTime;
            }

        };
    }
}
