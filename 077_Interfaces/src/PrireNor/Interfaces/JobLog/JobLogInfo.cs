/*
 * Plain holder for one job run, keyed by job id, with date, success flag and message.
 */
using System;

namespace Prirenor.Interfaces.JobLog
{
    public class JobLogInfo
    {
        public int IdJob { get; set; }
        public DateTime JobExecutionDate { get; set; }
        public bool JobExecutionResult { get; set; }
        public string JobExecutionMessage { get; set; }                
    }
}
