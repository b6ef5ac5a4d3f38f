/*
 * Plain holder describing a data trigger job for one entity record; state, retry count, start time
 * and trigger id are nullable, and Data carries a free-form string payload.
 */
using System;

namespace Prirenor.Interfaces.Jobs
{
    public class DataTriggerJobRunningInfo
    {
        public int IdJob { get; set; }
        public Guid IdEntity { get; set; }
        public long EntitySurrogateKey { get; set; }
        public int EventType { get; set; }
        public int TriggerType { get; set; }
        public Guid? IdDataTrigger { get; set; }
        public DateTime? StartRunTime { get; set; }
        public int? RunningState { get; set; }
        public int? RetryingCount { get; set; }
        public string Data { get; set; }
    }
}
