/*
 * A tag case resource that converts itself into a TAG BACaseResource carrying its Content and
 * GlobalParent.
 */
using Prirenor.BusinessEntities.CaseResources;
using PrireNor.Web.Interfaces.Rest.Util;
using Newtonsoft.Json;

namespace PrireNor.Web.Interfaces.CaseResources.Model
{
    public class TagLabel : ICaseResource
    {
        [JsonProperty("guid")]
        public string Guid { get; set; }

        [JsonProperty("tag")]
        public string Tag { get; set; }

        [JsonProperty("globalParent")]
        public string GlobalParent { get; set; }

        [JsonIgnore]
        public string Content { get; set; }

        public BACaseResource CreateCaseResource()
        {
            // The date is taken at call time rather than stored, so two calls can produce
            // resources with different dates. Guid must parse as a GUID.
            return new BACaseResource(System.Guid.Parse(Guid), (int)CaseResourceType.TAG, Content, DateTimeHelper.GetCurrentUtcMilliseconds(), GlobalParent, null, false);
        }
    }
}
