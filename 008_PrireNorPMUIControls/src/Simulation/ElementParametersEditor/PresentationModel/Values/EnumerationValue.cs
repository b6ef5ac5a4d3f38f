/*
 * Holds an enumeration parameter value for JSON exchange: a type string and a list of ParamValue
 * items, each left out of the JSON when null.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace PrireNor.PM.UI.Controls.Simulation.ElementParametersEditor.PresentationModel.Values
{
    public class EnumerationValue
    {
        [JsonProperty(PropertyName = "itemsType", NullValueHandling = NullValueHandling.Ignore)]
        public string ItemsType { get; set; }

        /// <summary>
        /// A JSON object without "items" leaves this null, so callers cannot assume a list exists.
        /// </summary>
        [JsonProperty(PropertyName = "items", NullValueHandling = NullValueHandling.Ignore)]
        public List<ParamValue> Items { get; set; }
    }
}
