/*
 * Describes one job step for JSON transfer: its order, code, rule guid, and the OnEndStep action
 * the job takes after the step succeeds or fails.
 */
using Prirenor.Interfaces.Jobs;
using Newtonsoft.Json;
using System;

namespace Prirenor.Interfaces.Scheduler
{
    public class StepVO
    {
        [JsonProperty("idStep")]
        public int IdStep { get; set; }

        /// <summary>
        /// Order is an int here, while IJobStep.Order is a byte.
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
    }
}
