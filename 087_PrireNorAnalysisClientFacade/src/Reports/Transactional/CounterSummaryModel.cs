/*
 * Holds an optional total case count and a list of counter items for JSON output; a null total is
 * left out.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace PrireNor.Analysis.ClientFacade.Reports.Transactional
{
    internal class CounterSummaryModel : IModel
    {
        [JsonProperty(PropertyName = "totalCases", DefaultValueHandling = DefaultValueHandling.Ignore, NullValueHandling = NullValueHandling.Ignore)]
        public double? TotalCases { get; set; }

        private List<CounterItem> _items;
        [JsonProperty(PropertyName = "counters")]
        public List<CounterItem> Items
        {
            get
            {
                return _items;
            }
            set
            {
                _items = value;
            }
        }

        /// <summary>
        /// Starts with an empty list, so counters serialize as [] unless the setter assigns null.
        /// </summary>
        public CounterSummaryModel()
        {
            _items = new List<CounterItem>();
        }
    }
}
