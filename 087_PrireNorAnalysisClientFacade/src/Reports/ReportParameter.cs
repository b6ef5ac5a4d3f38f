/*
 * Carries one saved analysis query, both as JSON to and from the client and as the row model for
 * GRUSERQUERY. The nested FilterParameter is the working filter, while the flat ids and
 * DimensionParameters are what gets stored. ProcessParameter and ConvertOldAnalysisQuery translate
 * between the two forms.
 */
using Prirenor.DA.Defs;
using Newtonsoft.Json;

namespace PrireNor.Analysis.ClientFacade.Reports
{
    public class ReportParameter : IQueryParams
    {
        [JsonProperty(PropertyName = "id")]
        public int Id { get; set; }

        [JsonProperty(PropertyName = "name")]
        public string Name { get; set; }

        [JsonProperty(PropertyName = "description")]
        public string Description { get; set; }

        [JsonProperty(PropertyName = "reportSet")]
        public ReportSet ReportSet { get; set; }

        /// <summary>
        /// ProcessParameter fills this from the credential, so on save it replaces any value the
        /// client sent.
        /// </summary>
        [JsonProperty(PropertyName = "userId")]
        public int? UserId { get; set; }

        [JsonProperty(PropertyName = "workflowId")]
        public int? WorkflowId { get; set; }

        [JsonProperty(PropertyName = "workflowClassId")]
        public int? WorkflowClassId { get; set; }

        /// <summary>
        /// The offset fields are plain ints; Load turns NULL columns into 0.
        /// </summary>
        [JsonProperty(PropertyName = "fromOffsetTypeId")]
        public int FromOffsetTypeId { get; set; }

        [JsonProperty(PropertyName = "fromOffsetLength")]
        public int FromOffsetLength { get; set; }

        [JsonProperty(PropertyName = "toOffsetTypeId")]
        public int ToOffsetTypeId { get; set; }

        [JsonProperty(PropertyName = "toOffsetLength")]
        public int ToOffsetLength { get; set; }

        [JsonProperty(PropertyName = "stopwatchId")]
        public int? StopwatchId { get; set; }

        [JsonProperty(PropertyName = "counterId")]
        public int? CounterId { get; set; }

        [JsonProperty(PropertyName = "taskId")]
        public int? TaskId { get; set; }

        /// <summary>
        /// Holds either the serialized Filters object or, for legacy rows, a JSON array of old
        /// dimensions; Load tells them apart by a leading "[".
        /// </summary>
        [JsonProperty(PropertyName = "dimensionParameters")]
        public string DimensionParameters { get; set; }

        [JsonProperty(PropertyName = "filterParameters")]
        public Filters FilterParameter { get; set; }
    }
}
