/*
 * Plain holder for one custom job run: date, success flag, message and a non-nullable log guid.
 */
using System;

namespace Prirenor.Interfaces.JobLog
{
    public class CustomJobLogInfo
    {
        public DateTime JobExecutionDate { get; set; }
        public bool JobExecutionResult { get; set; }
        public string JobExecutionMessage { get; set; }
        public Guid GuidLog { get; set; }
    }
}
