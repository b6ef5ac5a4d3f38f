/*
 * Groups one schedule's settings as plain values: a type code, interval, recurrence factor,
 * sub-day type and interval, a start and end date, and start and end times held as integers rather
 * than DateTime.
 */
using System;

#pragma warning disable SA1402 // File may only contain a single class
#pragma warning disable SA1600 // Elements must be documented

namespace PrireNor.Scheduler.JobsMetadataExecution.BusinessObjects
{
    public class OldScheduleParameters
    {
        public int Type { get; set; }

        public int Interval { get; set; }

        public int RecurrenceFactor { get; set; }

        public int SubDayType { get; set; }

        public DateTime StartDate { get; set; }

        public DateTime EndDate { get; set; }

        public int StartTime { get; set; }

        public int SubDayInterval { get; set; }

        public int EndTime { get; set; }
    }
}
