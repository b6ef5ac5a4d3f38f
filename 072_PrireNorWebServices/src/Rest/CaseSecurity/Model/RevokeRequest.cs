using Newtonsoft.Json;

namespace PrireNor.Web.Services.Rest.CaseSecurity.Model
{
    /// <summary>
    /// Revoke Request
    /// </summary>
    public class RevokeRequest
    {
        /// <summary>
        /// Identifier of the user to whom the permissions will be removed
        /// </summary>
        [JsonProperty("idUserSource")]
        public int IdUserSource { get; set; }
    }
}
