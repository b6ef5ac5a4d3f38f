/*
 * Non-generic form of the returned queue item model, for cases where the payload type is not known
 * ahead. SpecificContent is typed object, so Newtonsoft keeps a JSON object as a JObject, and
 * primitives as their plain values, instead of mapping them to a class. Output is a plain string.
 * It adds AnalyticsData and Analytics, which, with Robot, may be missing. Other members follow the
 * same presence rules as the generic model: Always must be present and non-null, AllowNull must be
 * present, and a missing required key throws JsonSerializationException.
 */
namespace Prirenor.Commons.Clients.RPA.UiPath
{
    using Newtonsoft.Json;

    public class QueueitemHistory
    {
        /// <summary>
        /// QueueDefinitionId is an int and Required.Always, so a null or missing value throws.
        /// </summary>
        [JsonProperty(PropertyName = "QueueDefinitionId", Required = Required.Always)]
        public int QueueDefinitionId { get; set; }

        [JsonProperty(PropertyName = "OutputData", Required = Required.AllowNull)]
        public string OutputData { get; set; }

        /// <summary>
        /// AnalyticsData is Default, so payloads without it still read; it stays null then.
        /// </summary>
        [JsonProperty(PropertyName = "AnalyticsData", Required = Required.Default)]
        public string AnalyticsData { get; set; }

        [JsonProperty(PropertyName = "Status", Required = Required.Always)]
        public string Status { get; set; }

        [JsonProperty(PropertyName = "ReviewStatus", Required = Required.Always)]
        public string ReviewStatus { get; set; }

        [JsonProperty(PropertyName = "ReviewerUserId", Required = Required.AllowNull)]
        public string ReviewerUserId { get; set; }

        [JsonProperty(PropertyName = "Key", Required = Required.Always)]
        public string Key { get; set; }

        [JsonProperty(PropertyName = "Reference", Required = Required.AllowNull)]
        public string Reference { get; set; }

        [JsonProperty(PropertyName = "ProcessingExceptionType", Required = Required.AllowNull)]
        public string ProcessingExceptionType { get; set; }

        [JsonProperty(PropertyName = "DueDate", Required = Required.AllowNull)]
        public string DueDate { get; set; }

        [JsonProperty(PropertyName = "Priority", Required = Required.Always)]
        public string Priority { get; set; }

        [JsonProperty(PropertyName = "DeferDate", Required = Required.AllowNull)]
        public string DeferDate { get; set; }

        [JsonProperty(PropertyName = "StartProcessing", Required = Required.AllowNull)]
        public string StartProcessing { get; set; }

        [JsonProperty(PropertyName = "EndProcessing", Required = Required.AllowNull)]
        public string EndProcessing { get; set; }

        /// <summary>
        /// SecondsInPreviousAttempts must be a present, non-null number.
        /// </summary>
        [JsonProperty(PropertyName = "SecondsInPreviousAttempts", Required = Required.Always)]
        public int SecondsInPreviousAttempts { get; set; }

        [JsonProperty(PropertyName = "AncestorId", Required = Required.AllowNull)]
        public string AncestorId { get; set; }

        /// <summary>
        /// RetryNumber is held as a string and must be present and non-null.
        /// </summary>
        [JsonProperty(PropertyName = "RetryNumber", Required = Required.Always)]
        public string RetryNumber { get; set; }

        [JsonProperty(PropertyName = "SpecificData", Required = Required.AllowNull)]
        public string SpecificData { get; set; }

        [JsonProperty(PropertyName = "CreationTime", Required = Required.Always)]
        public string CreationTime { get; set; }

        [JsonProperty(PropertyName = "Progress", Required = Required.AllowNull)]
        public string Progress { get; set; }

        [JsonProperty(PropertyName = "RowVersion", Required = Required.AllowNull)]
        public string RowVersion { get; set; }

        /// <summary>
        /// Id is an int and Required.Always, so a JSON null throws rather than reading as 0.
        /// </summary>
        [JsonProperty(PropertyName = "Id", Required = Required.Always)]
        public int Id { get; set; }

        /// <summary>
        /// As object, SpecificContent must be cast or converted by the caller; a JSON object
        /// arrives as a JObject.
        /// </summary>
        [JsonProperty(PropertyName = "SpecificContent", Required = Required.AllowNull)]
        public object SpecificContent { get; set; }

        /// <summary>
        /// Output is a raw string here, while the generic model reads it into T.
        /// </summary>
        [JsonProperty(PropertyName = "Output", Required = Required.AllowNull)]
        public string Output { get; set; }

        /// <summary>
        /// Analytics is Default, like AnalyticsData, and is null when absent.
        /// </summary>
        [JsonProperty(PropertyName = "Analytics", Required = Required.Default)]
        public string Analytics { get; set; }

        /// <summary>
        /// The key must exist; null means no exception details were given.
        /// </summary>
        [JsonProperty(PropertyName = "ProcessingException", Required = Required.AllowNull)]
        public ProcessingException ProcessingException { get; set; }

        /// <summary>
        /// Robot is Default, so an item with no robot key still reads.
        /// </summary>
        [JsonProperty(PropertyName = "Robot", Required = Required.Default)]
        public Robot Robot { get; set; }
    }
}
