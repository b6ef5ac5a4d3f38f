using Newtonsoft.Json;
using System.Dynamic;
using System.Collections.Generic;

namespace PrireNor.Analysis.ClientFacade.Reports
{
	/// <summary>
	/// The list is serialized under "processes".
	/// </summary>
	internal class ActivationRankingModel : IModel
	{
        private List<ProcessRankModel> _rows;

        [JsonProperty(PropertyName = "processes")]
		public List<ProcessRankModel> Rows
		{
            // A null list is replaced by a new empty list that is stored, so items added to it are
            // kept.
            get { return _rows ?? (_rows = new List<ProcessRankModel>()); }
            set { _rows = value; }
        }
	}

    internal class ProcessRankModel
    {
        [JsonProperty(PropertyName = "name")]
        public string Name { get; set; }

        [JsonProperty(PropertyName = "id")]
        public int Id { get; set; }

        [JsonProperty(PropertyName = "guid")]
        public string Guid { get; set; }

        [JsonProperty(PropertyName = "cases")]
        public int Cases { get; set; }

        [JsonProperty(PropertyName = "embedded")]
        public EmbeddedInfo Embedded { get; set; }
    }
}
