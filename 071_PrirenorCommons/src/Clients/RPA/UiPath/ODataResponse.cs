/*
 * Generic wrapper for an OData reply, where T is the caller's type for the "value" payload, often
 * a list of the models beside it. All three keys are optional.
 */
namespace Prirenor.Commons.Clients.RPA.UiPath
{
    using Newtonsoft.Json;

    public class ODataResponse<T>
    {
        [JsonProperty(PropertyName = "@odata.context", NullValueHandling = NullValueHandling.Ignore)]
        public string Context { get; set; }

        [JsonProperty(PropertyName = "@odata.count", NullValueHandling = NullValueHandling.Ignore)]
        public int Count { get; set; }

        [JsonProperty(PropertyName = "value", NullValueHandling = NullValueHandling.Ignore)]
        public T Value { get; set; }
    }
}
