/*
 * This is the result shape that all three solvers shown here return, serialized to JSON under the
 * hyphenated key names below.
 */
using Newtonsoft.Json;

namespace Prirenor.DataStore.DataMartServices
{
internal class ConstantUserDistributionModel : ISimulationParameterModel
{
    [JsonProperty(PropertyName = "process-guid")]
    public string Process { get; set; }
    /// <summary>
    /// None of the shown solvers sets this, so it is written as null.
    /// </summary>
    [JsonProperty(PropertyName = "task-guid")]
    public string Task { get; set; }
    [JsonProperty(PropertyName = "discrete")]
    public bool Discrete { get; set; }
    [JsonProperty(PropertyName = "time-parameters")]
    public TimeParameters TimeParameters { get; set; }
}
}
