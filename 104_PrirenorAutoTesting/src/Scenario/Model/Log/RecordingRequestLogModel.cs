/*
 * Describes a recorded request under the RECORDER descriptor and the "recording" target, and
 * serves two outputs. For the log, each marked property writes its field name followed by its
 * value and a CRLF. For JSON, every property is serialized under its camel-case key. TaskName
 * appears only in the JSON, because it has no LogProperty attribute.
 */
namespace Prirenor.AutoTesting.Scenario.Model.Log
{
    using System.Collections.Generic;
    using System.Globalization;

    using global::Prirenor.AutoTesting.Contracts.Model;

    using Newtonsoft.Json;
    using Newtonsoft.Json.Converters;

    [LoggeableBehavior(Descriptor = "RECORDER", Target = "recording")]
    internal class RecordingRequestLogModel : LoggeableBase
    {
        [LogProperty(IncludeFieldName = true, Format = "{0}\r\n")]
        [JsonProperty("url")]
        public string Url { get; set; }

        [JsonProperty("data")]
        [LogProperty(IncludeFieldName = true, Format = "{0}\r\n")]
        public string Data { get; set; }

        [LogProperty(IncludeFieldName = true, Format = "{0}\r\n")] 
        [JsonProperty("method")]
        public string Method { get; set; }

        [LogProperty(IncludeFieldName = true, Format = "{0}\r\n")] 
        [JsonProperty("response")]
        public string Response { get; set; }

        [LogProperty(IncludeFieldName = true, Format = "{0}\r\n")]
        [JsonProperty("success")]
        public bool Success { get; set; }

        [JsonProperty("serviceType")]
        [LogProperty(IncludeFieldName = true, Format = "{0}\r\n")]
        public string ServiceType { get; set; }

        [JsonProperty("assignees")]
        [LogProperty(IncludeFieldName = true, Format = "{0}\r\n")]
        public List<string> Assignees { get; set; }

        [JsonProperty("taskName")]
        public string TaskName { get; set; }

        /// <summary>
        /// Returns the object as JSON instead of the log layout. The "en" culture fixes how
        /// culture-dependent values are written. The converter writes any enum as its camel-cased
        /// name rather than its number.
        /// </summary>
        public override string ToString()
        {
            JsonSerializerSettings settings = new JsonSerializerSettings
            {
                Culture = new CultureInfo("en"),
                Converters = new List<JsonConverter> { new StringEnumConverter { CamelCaseText = true } }
            };

            return JsonConvert.SerializeObject(this, settings);
        }
    }
}
