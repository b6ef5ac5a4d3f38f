/*
 * Wraps one render version number, which Json.NET reads and writes under the key
 * formsRenderVersion. The parameterless constructor leaves the number at 0.
 */
using Newtonsoft.Json;

namespace PrireNor.Web.Services.Rest.CaseHandler.Model.ValueObject
{
    public class FormsRenderVersion
    {
        [JsonProperty("formsRenderVersion")]
        public int RenderVersion { get; set; }

        public FormsRenderVersion()
        {
        }

        public FormsRenderVersion(int renderVersion)
        {
            RenderVersion = renderVersion;
        }
    }
}
