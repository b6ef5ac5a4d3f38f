/*
 * Describes one asynchronous workitem execution, the object
 * IWFBackgroundExecution.doAsynchExecutionsJob receives, with retry count, enabled and processing
 * flags, state, dates and optional byte-array contexts for subprocess or case creation. It
 * inherits the shared retry interval, retry count, timeout, priority and modified-date settings
 * from BaseJob, each mapped to its own JSON key.
 */
using Prirenor.Interfaces.Jobs;
using Newtonsoft.Json;

using System;

namespace Prirenor.Interfaces.Scheduler
{
    public class AsynchWorkitemVO : BaseJob
    {
        [JsonProperty("idAsynchWorkItem")]
        public long IdAsynchWorkItem { get; set; }
        /// <summary>
        /// Case, task and workitem ids are nullable, so an item may carry none of them.
        /// </summary>
        [JsonProperty("idCase")]
        public int? IdCase { get; set; }
        [JsonProperty("idTask")]
        public int? IdTask { get; set; }
        [JsonProperty("idWorkitem")]
        public long? IdWorkItem { get; set; }
        [JsonProperty("currentRetries")]
        public int CurrentRetries { get; set; }
        [JsonProperty("enabled")]
        public bool Enabled { get; set; }
        [JsonProperty("creationDate")]
        public DateTime CreationDate { get; set; }
        [JsonProperty("lastProcessDate")]
        public DateTime? LastProcessDate { get; set; }
        [JsonProperty("state")]
        public int State { get; set; }
        [JsonProperty("processing")]
        public bool Processing { get; set; }
        [JsonProperty("isAsynchSubprocess")]
        public bool IsAsynchSubprocess { get; set; }
        /// <summary>
        /// Newtonsoft.Json writes byte arrays as base64 strings, and a null array stays null.
        /// </summary>
        [JsonProperty("asynchSubprocessContext")]
        public byte[] AsynchSubprocessContext { get; set; }
        [JsonProperty("asynchCaseCreationContext")]
        public byte[] AsynchCaseCreationContext { get; set; }
        [JsonProperty("idWFClass")]
        public int? IdWFClass { get; set; }
        [JsonProperty("idWorkflow")]
        public int? IdWorkflow { get; set; }

        [JsonProperty("timeout")]
        public int Timeout { get; set; }
    }
}
