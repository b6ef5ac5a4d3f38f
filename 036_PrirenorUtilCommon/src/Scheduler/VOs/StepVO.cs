/*
 * One step of a job: its position, name, description, code, rule GUID, and what to do after
 * success or failure, serialized with camelCase keys.
 */
using System;
using Prirenor.UtilCommon.Scheduler.Enum;
using Newtonsoft.Json;

namespace Prirenor.UtilCommon.Scheduler.VOs
{
    public class StepVO
    {
        #region Properties
        [JsonProperty("idStep")]
        public int IdStep { get; set; }

        /// <summary>
        /// A plain number; JobVO.AddStep does not sort by it.
        /// </summary>
        [JsonProperty("order")]
        public int Order { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("description")]
        public string Description { get; set; }

        [JsonProperty("code")]
        public string Code { get; set; }

        [JsonProperty("guidRule")]
        public Guid GuidRule { get; set; }

        [JsonProperty("onStepSuccess")]
        public OnEndStep OnStepSuccess { get; set; }

        [JsonProperty("onStepFailure")]
        public OnEndStep OnStepFailure { get; set; }

        #endregion
    }
}
