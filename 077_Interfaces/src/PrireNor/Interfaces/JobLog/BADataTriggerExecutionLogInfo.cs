/*
 * Plain holder for one data trigger action run on an entity record: result flag, message and event
 * type; trigger id and execution date may be null.
 */
using System;

namespace Prirenor.Interfaces.JobLog
{
    public class BADataTriggerExecutionLogInfo
    {
        public Guid GuidEntity { get; set; }
        public long EntitySurrogateKey { get; set; }
        public Guid? GuidDataTrigger { get; set; }
        public Guid GuidAction { get; set; }
        public DateTime? ExecutionDate { get; set; }
        public bool ExecutionResult { get; set; }
        public string ExecutionMessage { get; set; }
        public int EventType { get; set; }
    }
}
