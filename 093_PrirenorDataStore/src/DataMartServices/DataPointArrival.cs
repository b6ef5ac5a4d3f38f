/*
 * One counted period of an arrival profile; its period label is serialized as a nested object.
 */
using Newtonsoft.Json;

namespace Prirenor.DataStore.DataMartServices
{
internal class DataPointArrival : IDataPoint
{
    [JsonProperty(PropertyName = "cases")]
    public double Cases { get; set; }
    /// <summary>
    /// Left out of the JSON while zero; the shown solvers never set it.
    /// </summary>
    [JsonProperty(PropertyName = "duration", DefaultValueHandling = DefaultValueHandling.Ignore, NullValueHandling = NullValueHandling.Ignore)]
    public double Duration { get; set; }
    [JsonProperty(PropertyName = "rangeOcurrence")]
    public GroupLabel RangeOcurrence { get; set; }
    [JsonProperty(PropertyName = "probability")]
    public double Probability { get; set; }
}
}
