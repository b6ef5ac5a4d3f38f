/*
 * Status of one scheduler agent as it is serialized to JSON, with the JSON names given by the
 * attributes.
 */
namespace PrireNor.Scheduler
{
	using PrireNor.Scheduler.Statistics;
	using Newtonsoft.Json;
	using Newtonsoft.Json.Converters;
	using System;
	using System.Collections.Generic;

	public class SchedulerAgentStatus : ICloneable
	{
		[JsonProperty("name")]
		public string Name { get; set; }

		[JsonProperty("enabled")]
		public bool Enabled { get; set; }

		[JsonProperty("lastRan"), JsonConverter(typeof(Util.CustomJSONDateConverter))]
		public DateTime LastRanAt { get; set; }

		/// <summary>
		/// Written as the enum member's name rather than its number.
		/// </summary>
		[JsonProperty("detail"), JsonConverter(typeof(StringEnumConverter))]
		public SchedulerAgentStatusDetail Detail { get; set; }

		/// <summary>
		/// The three statistics are left out of the JSON when they are null.
		/// </summary>
		[JsonProperty("asyncTasksCreatedByMinute(count)", NullValueHandling = NullValueHandling.Ignore)]
		public SchedulerStatisticVO AsyncTasksCreatedByMinute { get; set; }

		[JsonProperty("asyncTasksProcessedByMinute(count)", NullValueHandling = NullValueHandling.Ignore)]
		public SchedulerStatisticVO AsyncTasksProcessedByMinute { get; set; }

		[JsonProperty("averageTimeInProcessingQueue(milliseconds)", NullValueHandling = NullValueHandling.Ignore)]
		public List<SchedulerStatisticDetailVO> AverageTimeInProcessingQueue { get; set; }

		/// <summary>
		/// Shallow copy: the clone shares the statistic objects and the
		/// AverageTimeInProcessingQueue list with the original, so a change made through either one
		/// shows in both.
		/// </summary>
		public object Clone()
		{
			return MemberwiseClone();
		}
	}
}
