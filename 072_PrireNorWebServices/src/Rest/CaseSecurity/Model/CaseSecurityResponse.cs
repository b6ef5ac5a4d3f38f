/*
 * Carries the result of a case-security operation as JSON: a message, a status flag and a count of
 * modified cases. The JSON names come from the JsonProperty attributes, not from the C# members.
 */
using Newtonsoft.Json;

namespace PrireNor.Web.Services.Rest.CaseSecurity.Model
{
    /// <summary>
    /// CaseSecurityResponse
    /// </summary>
    public class CaseSecurityResponse
    {

        #region Fields

        private string message;
        private bool status;
        /// <summary>
        /// Serialized as "quantityModifiedCases" through the property below; a new instance reports
        /// 0 here and false for Status until they are set.
        /// </summary>
        private int quantityMModifiedCases;
        #endregion

        #region Properties
		
        /// <summary>
        /// Response message
        /// </summary>
        [JsonProperty("message")]
        public string Message
        {
            get { return message; }
            set { message = value; }
        }

        /// <summary>
        /// Response status
        /// </summary>
        [JsonProperty("status")]
        public bool Status
        {
            get { return status; }
            set { status = value; }
        }

        /// <summary>
        /// Quantity modified cases
        /// </summary>
        [JsonProperty("quantityModifiedCases")]
        public int QuantityModifiedCases
        {
            get { return quantityMModifiedCases; }
            set { quantityMModifiedCases = value; }
        }
        #endregion
    }
}
