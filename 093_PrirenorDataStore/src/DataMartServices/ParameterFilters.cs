/*
 * Holds the request filters parsed from JSON text: the workflow, task and user, the date window
 * and its range unit, and whether the distribution is discrete. Solvers read the filters through
 * GetUserDistributionParameters. They convert From and To to dates with the invariant culture and
 * match Range against the TimeRange enum, ignoring case.
 */
using Newtonsoft.Json;

namespace Prirenor.DataStore.DataMartServices
{
public class ParameterFilters : IParameterFilters
{
    /// <summary>
    /// This key name applies only when this object is itself serialized; the constructor does not
    /// read it.
    /// </summary>
    [JsonProperty(PropertyName = "user-distribution")]
    public UserDistributionParameter UserDistribution { get; set; }


    /// <summary>
    /// The text is read as the user-distribution object itself, not as a wrapper that holds a
    /// user-distribution key. Keys missing from the text leave their properties null or zero.
    /// </summary>
    public ParameterFilters(string parameters)
    {
        UserDistribution = JsonConvert.DeserializeObject<UserDistributionParameter>(parameters);
    }

    public UserDistributionParameter GetUserDistributionParameters()
    {
        return UserDistribution;
    }
}

public class UserDistributionParameter
{
    [JsonProperty(PropertyName = "discrete")]
    public bool Discrete  { get; set; }
    [JsonProperty(PropertyName = "process")]
    public ProcessParameter Process  { get; set; }
    [JsonProperty(PropertyName = "time-lapse")]
    public TimeLapseParameter TimeLapse  { get; set; }
    [JsonProperty(PropertyName = "task")]
    public TaskParameter Task  { get; set; }
    [JsonProperty(PropertyName = "user")]
    public UserParameter User  { get; set; }
}

public class UserParameter
{
    [JsonProperty(PropertyName = "id")]
    public int Id { get; set; }
    [JsonProperty(PropertyName = "guid")]
    public string Guid { get; set; }
}

public class TaskParameter
{
    [JsonProperty(PropertyName = "id")]
    public int Id { get; set; }
    [JsonProperty(PropertyName = "guid")]
    public string Guid { get; set; }
}

/// <summary>
/// From and To stay as strings here and each solver parses them as dates. Solvers add one day to
/// To, so the To day counts in full.
/// </summary>
public class TimeLapseParameter
{
    [JsonProperty(PropertyName = "from")]
    public string From { get; set; }
    [JsonProperty(PropertyName = "to")]
    public string To { get; set; }

    /// <summary>
    /// The text name of a TimeRange value, matched ignoring case.
    /// </summary>
    [JsonProperty(PropertyName = "range")] 
    public string Range { get; set; }
}

public class ProcessParameter
{
    [JsonProperty(PropertyName = "id")]
    public int Id { get; set; }
    /// <summary>
    /// The solvers' Prepare passes this to new Guid, so it must be text that the Guid constructor
    /// can parse.
    /// </summary>
    [JsonProperty(PropertyName = "guid")]
    public string Guid { get; set; }
}

public class DateParameter
{
    [JsonProperty(PropertyName = "hour")]
    public int Hour { get; set; }
    [JsonProperty(PropertyName = "day")]
    public int Day { get; set; }
    [JsonProperty(PropertyName = "month")]
    public int Month { get; set; }
    [JsonProperty(PropertyName = "year")]
    public int Year { get; set; }
}

}
