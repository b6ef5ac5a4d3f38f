/*
 * The single point of a constant distribution, where RangeOcurrence is a number of range units
 * rather than a period label.
 */
using Newtonsoft.Json;

namespace Prirenor.DataStore.DataMartServices
{
internal class DataPointConstant : IDataPoint
{
    /// <summary>
    /// Cases, duration and probability are left out of the JSON when zero, but rangeOcurrence is
    /// always written, even when it is 0.
    /// </summary>
    [JsonProperty(PropertyName = "cases", DefaultValueHandling = DefaultValueHandling.Ignore, NullValueHandling = NullValueHandling.Ignore)]
    public double Cases { get; set; }
    [JsonProperty(PropertyName = "duration", DefaultValueHandling = DefaultValueHandling.Ignore, NullValueHandling = NullValueHandling.Ignore)]
    public double Duration { get; set; }
    [JsonProperty(PropertyName = "rangeOcurrence")]
    public double RangeOcurrence { get; set; }
    [JsonProperty(PropertyName = "probability", DefaultValueHandling = DefaultValueHandling.Ignore, NullValueHandling = NullValueHandling.Ignore)]
    public double Probability { get; set; }
}
}
