/*
 * Holds input and output argument strings; NullValueHandling.Ignore leaves a null side out of the
 * written JSON and skips it when a null is read.
 */
namespace Prirenor.Commons.Clients.RPA.UiPath
{
    using Newtonsoft.Json;

    public class Arguments
    {
        [JsonProperty(PropertyName = "Input", NullValueHandling = NullValueHandling.Ignore)]
        public string Input { get; set; }
        [JsonProperty(PropertyName = "Output", NullValueHandling = NullValueHandling.Ignore)]
        public string Output { get; set; }
    }
}
