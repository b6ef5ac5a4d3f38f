/*
 * One schedule entry for a job: its type, start date, cron expression, next run time and
 * recurrence counts, serialized with camelCase keys; it carries no BaseJob settings.
 */
using System;
using Prirenor.UtilCommon.Scheduler.Enum;
using Newtonsoft.Json;

namespace Prirenor.UtilCommon.Scheduler.VOs
{
    public class SchedulingVO
    {
        #region Properties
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
        /// JSON must use this exact key, spelled "ocurrs".
        /// </summary>
        [JsonProperty("ocurrs")]
        public int? Ocurrs { get; set; }

        [JsonProperty("synchUnit")]
        public int? SynchUnit { get; set; }

        #endregion
    }
}
