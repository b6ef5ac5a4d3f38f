/*
 * Plain holder for one schedule run: date, success flag, message and a nullable schedule guid.
 */
using System;

namespace Prirenor.Interfaces.JobLog
{
    public class BAScheduleLogInfo
    {
        public DateTime SchedExecutionDate { get; set; }
        public bool SchedExecutionResult { get; set; }
        public string SchedExecutionMessage { get; set; }
        public Guid? GuidSchedule { get; set; }
    }
}
