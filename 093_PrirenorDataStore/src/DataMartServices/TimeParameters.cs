/*
 * Holds the time window and the data points of a result, serialized with hyphenated keys and with
 * empty parts left out.
 */
using System.ComponentModel;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Prirenor.DataStore.DataMartServices
{
internal class TimeParameters
{
    /// <summary>
    /// Starts as an empty list so callers can add points without a null check.
    /// </summary>
    private List<IDataPoint> _dataPoints = new List<IDataPoint>();

    /// <summary>
    /// Range, From and To are left out of the JSON when null or empty, because [DefaultValue("")]
    /// marks the empty string as their default.
    /// </summary>
    [DefaultValue("")]
    [JsonProperty(PropertyName = "range", DefaultValueHandling = DefaultValueHandling.Ignore, NullValueHandling = NullValueHandling.Ignore)]
    public string Range { get; set; }
    [DefaultValue("")]
    [JsonProperty(PropertyName = "from", DefaultValueHandling = DefaultValueHandling.Ignore, NullValueHandling = NullValueHandling.Ignore)]
    public string DateFrom { get; set; }
    [DefaultValue("")]
    [JsonProperty(PropertyName = "to", DefaultValueHandling = DefaultValueHandling.Ignore, NullValueHandling = NullValueHandling.Ignore)]
    public string DateTo { get; set; }
    /// <summary>
    /// Left out only when null; an empty list is still written as an empty array, and each point is
    /// written with the properties of its runtime type.
    /// </summary>
    [DefaultValue(null)]
    [JsonProperty(PropertyName = "data-points", DefaultValueHandling = DefaultValueHandling.Ignore, NullValueHandling = NullValueHandling.Ignore)]
    public List<IDataPoint> DataPoints
    {
        get { return _dataPoints; }
        set { _dataPoints = value; }
    }
}
}
