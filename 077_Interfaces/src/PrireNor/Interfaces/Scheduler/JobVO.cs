/*
 * Represents a scheduler job for JSON transfer, with its identity, type, creator, case and
 * workitem links, success and failure rule guids, and lists of steps and schedulings. Both lists
 * may be null after construction or after deserializing JSON that omits them, so AddStep and
 * AddScheduling create the list on first use before appending.
 */
using Prirenor.Interfaces.Jobs;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace Prirenor.Interfaces.Scheduler
{
    public class JobVO : BaseJob
    {
        [JsonProperty("idJob")]
        public int IdJob { get; set; }

        /// <summary>
        /// GuidJob is a string here, whereas IJob exposes GuidJob as a Guid.
        /// </summary>
        [JsonProperty("guidJob")]
        public string GuidJob { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("description")]
        public string Description { get; set; }

        [JsonProperty("jobType")]
        public JobType JobType { get; set; }

        [JsonProperty("creationDate")]
        public DateTime CreationDate { get; set; }

        [JsonProperty("enabled")]
        public bool Enabled { get; set; }

        [JsonProperty("idCase")]
        public int? IdCase { get; set; }

        [JsonProperty("idWorkitem")]
        public long? IdWorkItem { get; set; }

        [JsonProperty("idCreatorUser")]
        public int IdCreatorUser { get; set; }

        [JsonProperty("nextRunTime")]
        public DateTime? NextRunTime { get; set; }

        [JsonProperty("guidSuccessRule")]
        public Guid? GuidSuccessRule { get; set; }

        [JsonProperty("guidFailureRule")]
        public Guid? GuidFailureRule { get; set; }

        [JsonProperty("steps")]
        public List<StepVO> Steps { get; set; }

        [JsonProperty("schedulings")]
        public List<SchedulingVO> Schedulings { get; set; }

        /// <summary>
        /// Appends without checking for null or duplicates, so the list follows call order, not
        /// StepVO.Order.
        /// </summary>
        public void AddStep(StepVO step)
        {
            if (Steps == null)
                Steps = new List<StepVO>();

            Steps.Add(step);
        }

        public void AddScheduling(SchedulingVO scheduling)
        {
            if (Schedulings == null)
                Schedulings = new List<SchedulingVO>();

            Schedulings.Add(scheduling);
        }
    }
}
