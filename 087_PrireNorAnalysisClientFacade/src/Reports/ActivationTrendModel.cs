/*
 * Serializes an activation trend as JSON: a scale string plus rows, each pairing an activation
 * count with a DateModel. Rows has no default, so it stays null until assigned.
 */
using Newtonsoft.Json;
using System.Dynamic;
using System.Collections.Generic;

namespace PrireNor.Analysis.ClientFacade.Reports
{
	internal class ActivationTrendModel : IModel
	{
        [JsonProperty(PropertyName = "scale")]
        public string Scale { get; set; }

		[JsonProperty(PropertyName = "rows")]
		public List<TrendModelItem> Rows { get; set; }
	}

	public class TrendModelItem
	{
        [JsonProperty(PropertyName = "activations")]
        public int Activations { get; set; }

        [JsonProperty(PropertyName = "date")]
        public DateModel Date { get; set; }
	}
}
