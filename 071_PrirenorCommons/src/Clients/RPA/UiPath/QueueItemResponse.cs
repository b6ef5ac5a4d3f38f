/*
 * Generic model of a queue item as returned, where T is the caller's type for SpecificContent and
 * Output, so both payloads come back already typed. Reading enforces key presence: Always members
 * must be present and non-null, AllowNull members must be present but may be null, and only
 * Context and Robot may be missing. A missing required key throws JsonSerializationException
 * rather than leaving a default. Times, dates and several ids stay raw strings for the caller to
 * parse.
 */
namespace Prirenor.Commons.Clients.RPA.UiPath
{
    using Newtonsoft.Json;

    public class QueueItemResponse<T>
    {
        /// <summary>
        /// Context uses NullValueHandling.Ignore, so it may be absent.
        /// </summary>
        [JsonProperty(PropertyName = "@odata.context", NullValueHandling = NullValueHandling.Ignore)]
        public string Context { get; set; }

        /// <summary>
        /// QueueDefinitionId is an int and Required.Always, so a JSON null throws rather than
        /// reading as 0.
        /// </summary>
        [JsonProperty(PropertyName = "QueueDefinitionId", Required = Required.Always)]
        public int QueueDefinitionId { get; set; }

        [JsonProperty(PropertyName = "OutputData", Required = Required.AllowNull)]
        public string OutputData { get; set; }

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

        /// <summary>
        /// ProcessingExceptionType is a plain string, separate from the nested ProcessingException
        /// object below, and either may be null.
        /// </summary>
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
        /// SecondsInPreviousAttempts must be a present, non-null number; a missing key throws.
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

        /// <summary>
        /// SpecificData is a raw string, apart from the typed SpecificContent payload.
        /// </summary>
        [JsonProperty(PropertyName = "SpecificData", Required = Required.AllowNull)]
        public string SpecificData { get; set; }

        [JsonProperty(PropertyName = "CreationTime", Required = Required.Always)]
        public string CreationTime { get; set; }

        [JsonProperty(PropertyName = "Progress", Required = Required.AllowNull)]
        public string Progress { get; set; }

        /// <summary>
        /// RowVersion is kept as an opaque string; it must appear but may be null.
        /// </summary>
        [JsonProperty(PropertyName = "RowVersion", Required = Required.AllowNull)]
        public string RowVersion { get; set; }

        [JsonProperty(PropertyName = "Id", Required = Required.Always)]
        public int Id { get; set; }

        /// <summary>
        /// SpecificContent and Output share T, so the caller's type must fit both payloads; each
        /// key must appear, even when null.
        /// </summary>
        [JsonProperty(PropertyName = "SpecificContent", Required = Required.AllowNull)]
        public T SpecificContent { get; set; }

        [JsonProperty(PropertyName = "Output", Required = Required.AllowNull)]
        public T Output { get; set; }

        /// <summary>
        /// ProcessingException is read into its own model; the key must exist and is null when the
        /// JSON holds null.
        /// </summary>
        [JsonProperty(PropertyName = "ProcessingException", Required = Required.AllowNull)]
        public ProcessingException ProcessingException { get; set; }

        /// <summary>
        /// Robot is Default, so unlike the other members it may be absent from the payload and then
        /// stays null.
        /// </summary>
        [JsonProperty(PropertyName = "Robot", Required = Required.Default)]
        public Robot Robot { get; set; }
    }
}
