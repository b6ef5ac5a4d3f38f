using System;
using Newtonsoft.Json;

namespace Prirenor.UtilCommon.Scheduler.VOs
{
    /// <summary>
    /// Base for scheduler job data. Its JSON names are inherited by every derived job. A derived
    /// member that reuses one of these names makes Json.NET fail with a duplicate-member error.
    /// </summary>
    public class BaseJob
    {
        /// <summary>
        /// Retry interval in seconds for Job
        /// </summary>
        [JsonProperty("retryInterval")]
        public int RetryInterval { get; set; }

        /// <summary>
        /// Number of retries to complete the job
        /// </summary>
        [JsonProperty("numberOfRetries")]
        public int NumberOfRetries { get; set; }

        /// <summary>
        /// Time out to trigger a job and set it in quarantine
        /// </summary>
        [JsonProperty("timeoutSeconds")]
        public int TimeoutSeconds { get; set; }

        /// <summary>
        /// Priority of the job to execute
        /// </summary>
        [JsonProperty("priority")]
        public int Priority { get; set; }

        /// <summary>
        /// Last modified date time of this job
        /// </summary>
        [JsonProperty("modifiedDate")]
        public DateTime ModifiedDate { get; set; }

    }
}
