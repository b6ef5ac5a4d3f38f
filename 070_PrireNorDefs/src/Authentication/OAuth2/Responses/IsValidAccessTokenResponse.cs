/*
 * Wraps the result of an access-token validity check and converts it to and from JSON. ToJson
 * always writes isValid as a JSON boolean. It then either merges the error's own keys or writes
 * http_status_code, never both. PopulateFromJson reads those keys back.
 */
namespace PrireNor.Defs.Authentication.OAuth2.Responses
{
    using Newtonsoft.Json.Linq;

    public class IsValidAccessTokenResponse : IAuthResponse
    {
        private AuthErrorResponse _error = null;

        public bool IsValid { get; set; }

        /// <summary>
        /// The HTTP status code.
        /// </summary>
        public int HttpStatusCode { get; set; }

        /// <summary>
        /// The auth error response
        /// </summary>
        public AuthErrorResponse Error
        {
            get
            {
                return _error;
            }
            set
            {
                _error = value;
                // Setting Error also copies its status code into HttpStatusCode, so the two agree
                // after the assignment.
                HttpStatusCode = (int)_error.HttpStatusCode;
            }
        }

        public bool HasError
        {
            get
            {
                if (_error != null) return true;
                return false;
            }
        }

        public JObject ToJson()
        {
            var json = new JObject();

            json.Add("isValid", IsValid);

            if (HasError)
            {
                foreach (var item in _error.ToJson())
                {
                    json.Add(item.Key, item.Value);
                }
            }
            else
            {
                json.Add("http_status_code", HttpStatusCode);
            }
            return json;
        }

        public void PopulateFromJson(JObject json)
        {
            if (json != null)
            {
                JToken value;
                // Only keys present in the object overwrite current values: absent keys leave
                // earlier values in place, and a null object changes nothing.
                if (json.TryGetValue("isValid", out  value))
                {
                    IsValid = value.Value<bool>();
                }

                if (json.TryGetValue("http_status_code", out  value))
                {
                    HttpStatusCode = value.Value<int>();
                }

                if (json.TryGetValue("error", out value))
                {
                    // This assigns the field directly and skips the setter. HttpStatusCode
                    // therefore keeps whatever http_status_code supplied, and the whole object is
                    // handed to AuthErrorResponse.
                    _error = new AuthErrorResponse(json);
                }
            }
        }
    }
}
