/*
 * Plain holder for one replication run: its id, date, success flag, message and a nullable
 * replication guid.
 */
using System;

namespace Prirenor.Interfaces.JobLog
{
    public class BARepLogInfo
    {
        public int IdRepLog { get; set; }
        public DateTime RepExecutionDate { get; set; }
        public bool RepExecutionResult { get; set; }
        public string RepExecutionMessage { get; set; }
        public Guid? GuidReplication { get; set; }
    }
}
