using Newtonsoft.Json;

namespace PrireNor.Web.Services.Rest.CaseSecurity.Model
{
    /// <summary>
    /// Transfer Request
    /// </summary>
    public class TransferRequest
    {
        /// <summary>
        /// Identifier of the user who will transfer the permissions to another user
        /// </summary>
        [JsonProperty("idUserSource")]
        public int IdUserSource { get; set; }

        /// <summary>
        ///  Identifier of the user who will receives the permits
        /// </summary>
        [JsonProperty("idUserTarget")]
        public int IdUserTarget { get; set; }
    }
}
