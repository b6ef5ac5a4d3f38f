/*
 * Holds one data trigger action's logged outcome: entity id and surrogate key, optional trigger
 * id, action id, event type code, success flag and message.
 */
using System;

namespace PrireNor.Scheduler.JobsMetadataExecution.BusinessObjects.DataTrigger
{
    internal class DataTriggerActionLogOld
    {
        public Guid IdEntity { get; set; }

        public long EntitySurrogateKey { get; set; }

        public Guid? IdDataTrigger { get; set; }

        public Guid IdAction { get; set; }

        public int EventType { get; set; }

        public bool ExecutionResult { get; set; }

        public string ExecutionMessage { get; set; }
    }
}
