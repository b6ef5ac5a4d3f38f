/*
 * Carries a recurring maintenance job's settings as public fields that Newtonsoft.Json maps to
 * JSON keys, adding to the retry, timeout and priority settings inherited from BaseJob.
 */
using Prirenor.Interfaces.Jobs;
using Newtonsoft.Json;
using System;

namespace Prirenor.Interfaces.Jobs
{
    public class RecurringJobData : Prirenor.Interfaces.Scheduler.BaseJob
    {
        [JsonProperty("recurrentJobId")]
        public string RecurrentJobId;
        [JsonProperty("type")]
        public MaintenanceTaskType Type;
        [JsonProperty("operationMode")]
        public int? OperationMode;
        /// <summary>
        /// Serialized under jobGuid, so the name Id never appears in the JSON.
        /// </summary>
        [JsonProperty("jobGuid")]
        public Guid Id;
        [JsonProperty("startDate")]
        public DateTime? StartDate;
        [JsonProperty("enabled")]

        public bool Enabled;
        [JsonProperty("Scheduling")]

        public string Scheduling;
    }
}
