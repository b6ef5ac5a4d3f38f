/*
 * Wraps dimension values under "items"; JsonProperty makes Json.NET serialize the internal list,
 * and the getter never returns null.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Dynamic;

namespace PrireNor.Analysis.ClientFacade.Reports
{
	public class DimensionItemModel : IModel
	{
		private List<DimensionItemValue> _items;

		[JsonProperty(PropertyName = "items")]
		internal List<DimensionItemValue> Items
		{
			get { return _items ?? (_items = new List<DimensionItemValue>()); }
			set { _items = value; }
		}
	}
}
