using System;
using System.Collections.Generic;

namespace Prirenor.Metadata.Scheduler
{
    /// <summary>
    /// One schedule of a scheduler job: the frequency (daily, weekly on DaysOfWeek, monthly on
    /// DayOfMonth, every Recurrence units), the start hour and, for a recurring schedule, the
    /// repetition within the day up to the end hour. 035's CReplicationAdapterDA maps it to the
    /// older execution format.
    /// </summary>
    public class JobSchedule
    {
        public string Name { get; set; }

        public bool Enabled { get; set; }

        public DateTime StartDate { get; set; }

        public Frequency Frequency { get; set; }

        public List<DayOfTheWeek> DaysOfWeek { get; set; }

        public int DayOfMonth { get; set; }

        public bool Recurring { get; set; }

        public TimeSpan StartHour { get; set; }

        public TimeSpan EndHour { get; set; }

        /// <summary>
        /// Repetition within the day; null when the job runs once a day.
        /// </summary>
        public JobDailyExecution DailyExecution { get; set; }
    }

    /// <summary>
    /// Frequency of a job schedule: its type and every how many days, weeks or months it runs.
    /// </summary>
    public class Frequency
    {
        public ScheduleType Type { get; set; }

        public int Recurrence { get; set; }
    }

    /// <summary>
    /// Repetition of a job within a day: every Recurrence hours or minutes.
    /// </summary>
    public class JobDailyExecution
    {
        public SubDayType Type { get; set; }

        public int Recurrence { get; set; }
    }
}
