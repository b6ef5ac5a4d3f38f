/*
 * Carries one asynchronous work item as JSON, with camelCase keys fixed by JsonProperty rather
 * than by property names, holding its case, task and workflow ids, retry state and saved contexts,
 * plus the retry settings from BaseJob; nullable ids are written as null when absent.
 */
using System;
using Newtonsoft.Json;

namespace Prirenor.UtilCommon.Scheduler.VOs
{
    public class AsynchWorkitemVO : BaseJob
    {
        #region Properties

        [JsonProperty("idAsynchWorkItem")]
        public long IdAsynchWorkItem { get; set; }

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
        /// Newtonsoft writes these byte arrays as base64 strings.
        /// </summary>
        [JsonProperty("asynchSubprocessContext")]
        public byte[] AsynchSubprocessContext { get; set; }

        [JsonProperty("asynchCaseCreationContext")]
        public byte[] AsynchCaseCreationContext { get; set; }

        [JsonProperty("idWFClass")]
        public int? IdWFClass { get; set; }

        [JsonProperty("idWorkflow")]
        public int? IdWorkflow { get; set; }

        /// <summary>
        /// Separate from the inherited TimeoutSeconds; the two go out under the keys "timeout" and
        /// "timeoutSeconds".
        /// </summary>
        [JsonProperty("timeout")]
        public int Timeout { get; set; }

        #endregion
    }
}
