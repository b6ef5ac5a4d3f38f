/*
 * Shared base that gives JobVO, AsynchWorkitemVO, Trigger and RecurringJobData common retry
 * interval, retry count, timeout, priority and modified-date settings, serialized under camelCase
 * JSON keys.
 */
using Newtonsoft.Json;
using System;

namespace Prirenor.Interfaces.Scheduler
{
    public class BaseJob
    {
        [JsonProperty("retryInterval")]
        public int RetryInterval { get; set; }

        [JsonProperty("numberOfRetries")]
        public int NumberOfRetries { get; set; }

        [JsonProperty("timeoutSeconds")]
        public int TimeoutSeconds { get; set; }

        [JsonProperty("priority")]
        public int Priority { get; set; }

        [JsonProperty("modifiedDate")]
        public DateTime ModifiedDate { get; set; }
    }
}
