/*
 * Status data for the scheduler web app, written to JSON with a version and a list of agent
 * statuses. Clone is shallow, so a clone shares the same status list.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace SchedulerWebApp
{
    public class SchedulerWebAppStatus : ICloneable
    {
        [JsonProperty("version")]
        public string Version { get; set; }
        [JsonProperty("schedulerAgentsStatus ")]
        public List<PrireNor.Scheduler.SchedulerAgentStatus> SchedulerAgentsStatus { get; set; }

        public object Clone()
        {
            return this.MemberwiseClone();
        }
    }
}
