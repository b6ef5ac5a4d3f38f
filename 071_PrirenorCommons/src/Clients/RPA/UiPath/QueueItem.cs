/*
 * Shapes a new queue item for sending: QueueItem<T> wraps ItemData<T> under the "itemData" key,
 * and T is the caller's type for SpecificContent, written as a nested JSON value.
 */
namespace Prirenor.Commons.Clients.RPA.UiPath
{
    using Newtonsoft.Json;

    public class QueueItem<T>
    {
        [JsonProperty(PropertyName = "itemData", Required = Required.Always)]
        public ItemData<T> ItemData { get; set; }
    }

    /// <summary>
    /// Name, SpecificContent and Priority are Required.Always, so writing an item with any of them
    /// null throws JsonSerializationException.
    /// </summary>
    public class ItemData<T>
    {
        [JsonProperty(PropertyName = "Name", Required = Required.Always)]
        public string Name { get; set; }

        [JsonProperty(PropertyName = "SpecificContent", Required = Required.Always)]
        public T SpecificContent { get; set; }

        [JsonProperty(PropertyName = "Priority", Required = Required.Always)]
        public string Priority { get; set; }

        /// <summary>
        /// Reference, DueDate and DeferDate are left out of the JSON when null, so unset optional
        /// fields are never sent as explicit nulls.
        /// </summary>
        [JsonProperty(PropertyName = "Reference", NullValueHandling = NullValueHandling.Ignore)]
        public string Reference { get; set; }

        [JsonProperty(PropertyName = "DueDate", NullValueHandling = NullValueHandling.Ignore)]
        public string DueDate { get; set; }

        [JsonProperty(PropertyName = "DeferDate", NullValueHandling = NullValueHandling.Ignore)]
        public string DeferDate { get; set; }
    }
}
