/*
 * Describes a scheduled job as JSON: identity, type, ownership, next run time, success and failure
 * rules, and lists of steps and schedulings, plus the BaseJob retry settings.
 */
using System;
using System.Collections.Generic;
using Prirenor.UtilCommon.Scheduler.Enum;
using Newtonsoft.Json;

namespace Prirenor.UtilCommon.Scheduler.VOs
{
    public class JobVO : BaseJob
    {
        #region Properties

        [JsonProperty("idJob")]
        public int IdJob { get; set; }

        [JsonProperty("guidJob")]
        public string GuidJob { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("description")]
        public string Description { get; set; }

        /// <summary>
        /// Written as the enum's number under the default Newtonsoft settings.
        /// </summary>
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
        #endregion

        /// <summary>
        /// Creates the list on first use, since Steps may be null after construction or after
        /// deserializing JSON without "steps"; steps are appended as given, with no reordering by
        /// Order and no duplicate check.
        /// </summary>
        public void AddStep(StepVO step)
        {
            if (Steps == null)
            {
                Steps = new List<StepVO>();
            }
            Steps.Add(step);
        }

        /// <summary>
        /// Same lazy creation as AddStep, for Schedulings.
        /// </summary>
        public void AddScheduling(SchedulingVO scheduling)
        {
            if (Schedulings == null)
            {
                Schedulings = new List<SchedulingVO>();
            }
            Schedulings.Add(scheduling);
        }
    }
}
