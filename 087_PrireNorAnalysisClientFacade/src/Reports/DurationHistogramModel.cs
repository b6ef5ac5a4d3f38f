/*
 * JSON histogram of case durations: rows of case counts per Days value, plus the expected
 * duration. Unlike the trend model, Rows never returns null, since the getter creates and stores
 * an empty list.
 */
using Newtonsoft.Json;
using System.Dynamic;
using System.Collections.Generic;

namespace PrireNor.Analysis.ClientFacade.Reports
{
	internal class DurationHistogramModel : IModel
	{
		private List<DurationUnit> _rows;

        [JsonProperty(PropertyName = "durationExpected")]
        public double DurationExpected { get; set; }

        [JsonProperty(PropertyName = "rows")]
        public List<DurationUnit> Rows
		{
            // A null list is replaced by a fresh empty list that is stored.
            get { return _rows ?? (_rows = new List<DurationUnit>()); }
            set { _rows = value; }
		}
	}

	internal class DurationUnit
	{
        [JsonProperty(PropertyName = "cases")]
        public int Cases { get; set; }

        [JsonProperty(PropertyName = "days")]
        public double Days { get; set; }
	}
}
