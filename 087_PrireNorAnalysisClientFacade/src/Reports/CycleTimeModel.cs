/*
 * JSON shape of a cycle-time report: a summary table with closed-case count, average and expected
 * duration, deviation and total accomplished cases; a pie of on-time versus overdue cases; and
 * embedded-process details.
 */
using Newtonsoft.Json;
using System.Dynamic;

namespace PrireNor.Analysis.ClientFacade.Reports
{
    internal class CycleTimeModel : IModel
    {
        [JsonProperty(PropertyName = "summaryTable")]
        public CycleTimeSummary SummaryTable { get; set; }

        [JsonProperty(PropertyName = "caseState")]
        public CycleTimePie CaseState { get; set; }

        [JsonProperty(PropertyName = "embedded")]
        public EmbeddedInfo Embedded { get; set; }
    }

    internal class CycleTimeSummary
    {
        [JsonProperty(PropertyName = "closedCases")]
        public int ClosedCases { get; set; }

        [JsonProperty(PropertyName = "averageDuration")]
        public double AverageDuration { get; set; }

        [JsonProperty(PropertyName = "expectedDuration")]
        public double ExpectedDuration { get; set; }

        /// <summary>
        /// Property and key share the spelling stardardDeviation; the key is what appears in the
        /// output, so renaming only the property leaves the JSON unchanged.
        /// </summary>
        [JsonProperty(PropertyName = "stardardDeviation")]
        public double StardardDeviation { get; set; }

        [JsonProperty(PropertyName = "totalAccomplishedCases")]
        public int TotalAccomplishedCases { get; set; }
    }

    internal class CycleTimePie
    {
        [JsonProperty(PropertyName = "onTime")]
        public int OnTime { get; set; }

        [JsonProperty(PropertyName = "overdue")]
        public int Overdue { get; set; }
    }
}
