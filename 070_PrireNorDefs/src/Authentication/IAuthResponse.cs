using Newtonsoft.Json.Linq;

namespace PrireNor.Defs.Authentication {
    /// <summary>
    /// Model to store information about authentication request
    /// </summary>
    public interface IAuthResponse {

        /// <summary>
        /// It stores the information about an error that happened during the authentication process
        /// </summary>
        AuthErrorResponse Error {
            // Set only when authentication failed.
            get;
            set;
        }

        /// <summary>
        /// It validates if the response has an error or not
        /// </summary>
        bool HasError {
            // Reads the Error property.
            get;
        }

        /// <summary>
        /// Serializable object that it is returned as a response.
        /// </summary>
        JObject ToJson();

        /// <summary>
        /// Fills the response from a serialized object.
        /// </summary>
        void PopulateFromJson(JObject json);
    }
}
