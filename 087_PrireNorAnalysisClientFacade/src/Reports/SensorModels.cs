using System.Collections.Generic;
using Newtonsoft.Json;

namespace PrireNor.Analysis.ClientFacade.Reports
{
    /// <summary>
    /// A counter or stopwatch the client saves or updates.
    /// </summary>
    public class SensorParameters
    {
        public SensorParameters() { }

        public SensorParameters(string json) { JsonConvert.PopulateObject(json, this); }

        [JsonProperty(PropertyName = "sensorItem")]
        public SensorItem SensorItem { get; set; }
    }

    /// <summary>
    /// A sensor: a counter (on a task) or a stopwatch (from a task to a task, with an SLA).
    /// </summary>
    public class SensorItem
    {
        [JsonProperty(PropertyName = "id")]
        public int Id { get; set; }

        [JsonProperty(PropertyName = "name")]
        public string Name { get; set; }

        [JsonProperty(PropertyName = "displayName")]
        public string DisplayName { get; set; }

        [JsonProperty(PropertyName = "description")]
        public string Description { get; set; }

        [JsonProperty(PropertyName = "type")]
        public string Type { get; set; }

        [JsonProperty(PropertyName = "idWorkflow")]
        public int IdWorkflow { get; set; }

        [JsonProperty(PropertyName = "idTask")]
        public int IdTask { get; set; }

        [JsonProperty(PropertyName = "guidTask")]
        public string GuidTask { get; set; }

        [JsonProperty(PropertyName = "idTaskFrom")]
        public int IdTaskFrom { get; set; }

        [JsonProperty(PropertyName = "guidTaskFrom")]
        public string GuidTaskFrom { get; set; }

        [JsonProperty(PropertyName = "idTaskTo")]
        public int IdTaskTo { get; set; }

        [JsonProperty(PropertyName = "guidTaskTo")]
        public string GuidTaskTo { get; set; }

        /// <summary>
        /// SLA in minutes.
        /// </summary>
        [JsonProperty(PropertyName = "sla")]
        public int Sla { get; set; }

        [JsonProperty(PropertyName = "slaDate")]
        public SlaModel SlaDate { get; set; }
    }

    /// <summary>
    /// The sensors of one process version.
    /// </summary>
    public class SensorProcessItem
    {
        [JsonProperty(PropertyName = "id")]
        public int Id { get; set; }

        [JsonProperty(PropertyName = "name")]
        public string Name { get; set; }

        [JsonProperty(PropertyName = "sensors")]
        public List<SensorItem> Sensors { get; set; }
    }

    public class SensorListModel : IModel
    {
        [JsonProperty(PropertyName = "items")]
        public List<SensorProcessItem> Items { get; set; } = new List<SensorProcessItem>();
    }

    /// <summary>
    /// A duration in working days, hours and minutes.
    /// </summary>
    public class SlaModel
    {
        [JsonProperty(PropertyName = "day")]
        public int Day { get; set; }

        [JsonProperty(PropertyName = "hours")]
        public int Hours { get; set; }

        [JsonProperty(PropertyName = "minutes")]
        public int Minutes { get; set; }

        /// <summary>
        /// Splits minutes into working days (of the working time schema's hours a day), hours and
        /// minutes: the inverse of the sensor managers' (Day * hoursADay + Hours) * 60 + Minutes.
        /// </summary>
        public static SlaModel Load(int minutes)
        {
            var minutesADay = (int)(WorkingTimeSchemaHelper.GetHoursDayWithSchema(null) * 60);
            var rest = minutesADay > 0 ? minutes % minutesADay : minutes;
            return new SlaModel
            {
                Day = minutesADay > 0 ? minutes / minutesADay : 0,
                Hours = rest / 60,
                Minutes = rest % 60
            };
        }
    }

    /// <summary>
    /// Cycle time summary of the stopwatches of a process.
    /// </summary>
    public class StopwatchSummaryModel : IModel
    {
        [JsonProperty(PropertyName = "list")]
        public List<StopwatchSummaryItem> List { get; set; }
    }

    public class StopwatchSummaryItem
    {
        [JsonProperty(PropertyName = "id")]
        public int Id { get; set; }

        [JsonProperty(PropertyName = "name")]
        public string Name { get; set; }

        [JsonProperty(PropertyName = "displayName")]
        public string DisplayName { get; set; }

        [JsonProperty(PropertyName = "counts")]
        public int Counts { get; set; }

        [JsonProperty(PropertyName = "onTime")]
        public string OnTime { get; set; }

        [JsonProperty(PropertyName = "overdue")]
        public string Overdue { get; set; }

        [JsonProperty(PropertyName = "sla")]
        public SlaModel Sla { get; set; }

        [JsonProperty(PropertyName = "minDuration")]
        public SlaModel MinDuration { get; set; }

        [JsonProperty(PropertyName = "maxDuration")]
        public SlaModel MaxDuration { get; set; }

        [JsonProperty(PropertyName = "averageDuration")]
        public SlaModel AverageDuration { get; set; }

        [JsonProperty(PropertyName = "standardDeviation")]
        public double StandardDeviation { get; set; }
    }

    /// <summary>
    /// A calendar date (day, month, year) of a report series.
    /// </summary>
    public class DateModel
    {
        [JsonProperty(PropertyName = "day")]
        public int Day { get; set; }

        [JsonProperty(PropertyName = "month")]
        public int Month { get; set; }

        [JsonProperty(PropertyName = "year")]
        public int Year { get; set; }

        public static DateModel Load(System.DateTime date)
        {
            return new DateModel { Day = date.Day, Month = date.Month, Year = date.Year };
        }
    }
}
