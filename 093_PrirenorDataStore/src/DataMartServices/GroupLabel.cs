using Newtonsoft.Json;

namespace Prirenor.DataStore.DataMartServices
{
/// <summary>
/// The calendar key of a group; at month granularity Day stays 0.
/// </summary>
internal class GroupLabel
{
    [JsonProperty(PropertyName = "Year")]
    public int Year { get; set; }

    /// <summary>
    /// Month and Day are left out of the JSON when zero, so a month group serializes with only Year
    /// and Month.
    /// </summary>
    [JsonProperty(PropertyName = "Month", DefaultValueHandling = DefaultValueHandling.Ignore)]
    public int Month { get; set; }

    [JsonProperty(PropertyName = "Day", DefaultValueHandling = DefaultValueHandling.Ignore)]
    public int Day { get; set; }
}
}
