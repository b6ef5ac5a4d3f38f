/*
 * Holds one schedule of a job for JSON transfer: its type, optional start and next run dates, a
 * cron expression and recurrence settings. ISchedulerExecution.GetCronExpression takes this object
 * to compute a cron string.
 */
using Prirenor.Interfaces.Jobs;
using Newtonsoft.Json;
using System;

namespace Prirenor.Interfaces.Scheduler
{
    public class SchedulingVO
    {
        [JsonProperty("schedulingId")]
        public string SchedulingId { get; set; }

        [JsonProperty("schType")]
        public SchType SchType { get; set; }

        [JsonProperty("startDate")]
        public DateTime? StartDate { get; set; }

        [JsonProperty("cronExpression")]
        public string CronExpression { get; set; }

        [JsonProperty("nextRunTime")]
        public DateTime? NextRunTime { get; set; }

        [JsonProperty("recurring")]
        public bool Recurring { get; set; }

        /// <summary>
        /// The JSON key keeps the spelling ocurrs, so renaming it breaks existing payloads.
        /// </summary>
        [JsonProperty("ocurrs")]
        public int? Ocurrs { get; set; }

        [JsonProperty("synchUnit")]
        public int? SynchUnit { get; set; }
    }
}
