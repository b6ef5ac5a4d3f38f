/*
 * One probability band of a sample arrival profile: the number of cases in it and a text label
 * such as "0 to 5".
 */
using Newtonsoft.Json;

namespace Prirenor.DataStore.DataMartServices
{
internal class DataPointSample : IDataPoint
{
    [JsonProperty(PropertyName = "cases")]
    public double Cases { get; set; }
    [JsonProperty(PropertyName = "rangeOcurrence")]
    public string RangeOcurrence { get; set; }
}
}
