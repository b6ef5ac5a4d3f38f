/*
 * Base for SCIM responses. It holds an HTTP status that stays out of the JSON and an optional
 * error, and assigning a non-null error copies that error's status onto the response. HasError
 * reports whether an error is set, and ToJson serializes the runtime subclass with all its
 * properties.
 */
using PrireNor.Organization.SCIM.Errors;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Net;

namespace PrireNor.Organization.SCIM.Model
{
    public abstract class SCIMResponse
    {
        private SCIMErrorResponse _error;

        [JsonIgnore]
        public HttpStatusCode StatusCode { get; set; }

        [JsonProperty("error", NullValueHandling = NullValueHandling.Ignore)]
        public SCIMErrorResponse Error
        {
            get
            {
                return _error;
            }

            set
            {
                _error = value;

                // Setting null clears the error but leaves StatusCode at its previous value.
                if (_error != null)
                {
                    this.StatusCode = _error.HttpStatus;
                }
            }
        }

        [JsonIgnore]
        public bool HasError
        {
            get
            {
                return Error != null;
            }
        }

        /// <summary>
        /// includeNullValues affects only members without their own NullValueHandling attribute, so
        /// members marked Ignore stay omitted either way.
        /// </summary>
        public JObject ToJson(bool includeNullValues = true)
        {
            var settings = new JsonSerializerSettings();

            if (includeNullValues)
            {
                settings.NullValueHandling = NullValueHandling.Include;
            }
            else
            {
                settings.NullValueHandling = NullValueHandling.Ignore;
            }

            return JObject.Parse(JsonConvert.SerializeObject(this, settings));
        }
    }
}
