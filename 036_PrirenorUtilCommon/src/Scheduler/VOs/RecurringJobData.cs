/*
 * Describes a recurring maintenance job as public JSON fields, with the schedule held as one
 * string and BaseJob's retry settings.
 */
using System;
using Prirenor.UtilCommon.Scheduler.Enum;
using Newtonsoft.Json;

namespace Prirenor.UtilCommon.Scheduler.VOs
{
    public class RecurringJobData : BaseJob
    {
        #region Attributes

        [JsonProperty("recurrentJobId")]
        public string RecurrentJobId;

        [JsonProperty("type")]
        public MaintenanceTaskType Type;

        [JsonProperty("operationMode")]
        public int? OperationMode;

        /// <summary>
        /// Id is read and written under "jobGuid".
        /// </summary>
        [JsonProperty("jobGuid")]
        public Guid Id;

        [JsonProperty("startDate")]
        public DateTime? StartDate;
                                          
        [JsonProperty("enabled")]
        public bool Enabled;
        
        /// <summary>
        /// This key is capitalized, unlike the others, and JSON must match it exactly.
        /// </summary>
        [JsonProperty("Scheduling")]
        public string Scheduling;

        #endregion
    }
}
