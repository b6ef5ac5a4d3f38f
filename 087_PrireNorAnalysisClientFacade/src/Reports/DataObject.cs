using Newtonsoft.Json;

namespace PrireNor.Analysis.ClientFacade.Reports
{
    /// <summary>
    /// Database object reference
    /// </summary>
    internal class PrirenorReference
    {
        /// <summary>
        /// Database refence
        /// </summary>
        [JsonProperty(PropertyName = "baref")]
        public Reference Baref { get; set; }
    }

    /// <summary>
    /// Reference
    /// </summary>
    internal class Reference
    {
        /// <summary>
        /// Element ref
        /// </summary>
        [JsonProperty(PropertyName = "ref")]
        public string Ref { get; set; }
    }
}
