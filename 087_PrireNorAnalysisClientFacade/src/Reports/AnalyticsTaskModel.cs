/*
 * Holds per-task analytics for JSON output. AnalyticsTaskModel wraps a "tasks" list of items, each
 * with on-time and overdue counts, average and expected durations, a case count and identity
 * fields. AnalyticsTaskDurationsModel is a separate list of task-id and duration pairs whose
 * getter never hands back null.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Dynamic;

namespace PrireNor.Analysis.ClientFacade.Reports
{
	internal class AnalyticsTaskModel : IModel
	{
		/// <summary>
		/// The list is created up front so callers can add items without a null check, though the
		/// setter can still replace it.
		/// </summary>
		public AnalyticsTaskModel()
		{
			Items = new List<AnalyticsTaskItemModel>();
		}

        [JsonProperty(PropertyName = "tasks")]
        public List<AnalyticsTaskItemModel> Items { get; set; }
	}

    internal class AnalyticsTaskItemModel
	{
        [JsonProperty(PropertyName = "id")]
		public int Id { get; set; }

		[JsonProperty(PropertyName = "onTime")]
		public int OnTime { get; set; }

		[JsonProperty(PropertyName = "overdue")]
		public int Overdue { get; set; }

		[JsonProperty(PropertyName = "averageDuration")]
		public double AverageDuration { get; set; }

		/// <summary>
		/// The C# name Cases is written under the JSON key casesNumber.
		/// </summary>
		[JsonProperty(PropertyName = "casesNumber")]
		public int Cases { get; set; }

		[JsonProperty(PropertyName = "expectedDuration")]
		public double ExpectedDuration { get; set; }

        [JsonProperty(PropertyName = "guid")]
        public string Guid { get; set; }
        
        [JsonProperty(PropertyName = "name")]
        public string Name { get; set; }

        /// <summary>
        /// With Ignore and a null default, a null TaskType is left out of the JSON rather than
        /// written as null.
        /// </summary>
        [JsonProperty(PropertyName = "taskType", DefaultValueHandling = DefaultValueHandling.Ignore)]
        [DefaultValue(null)]
        public TaskTypeModel TaskType { get; set; }
	}
    
    internal class AnalyticsTaskDurationItem
    {
        public int IdTask { get; set; }
        public double Duration { get; set; }
    }


    internal class AnalyticsTaskDurationsModel : IModel
    {
        private List<AnalyticsTaskDurationItem> _items;

        public List<AnalyticsTaskDurationItem> Items
        {
            // A null list is replaced by a new empty list that is stored back.
            get { return _items ?? (_items = new List<AnalyticsTaskDurationItem>()); }
            set { _items = value; }
        }
    }
}
