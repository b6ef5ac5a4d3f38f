/*
 * Holds a job's id, Guid, enabled flag, optional next run time and named schedules, which
 * Newtonsoft.Json reads and writes under the camel-case names given in each JsonProperty
 * attribute.
 */
using System;
using System.Collections.Generic;
using Prirenor.UtilCommon.Scheduler.Interfaces;
using Newtonsoft.Json;

namespace Prirenor.Interfaces.Jobs {

	public class JobInfo {
		#region Serializable content

		[JsonProperty("jobId")]
		public int Id;

		[JsonProperty("jobGuid")]
		public Guid Guid;

		[JsonProperty("enabled")]
		public bool Enabled;

		[JsonProperty("nextRunTime")]
		public DateTime? NextRunTime;

		[JsonProperty("schedules")]
		public Dictionary<string, Prirenor.UtilCommon.Scheduler.Interfaces.IJobSchedule> Schedules;

		#endregion
	}
}
