/*
 * Carries the result of an OAuth2 application lookup, holding the application as an
 * OAuth2ServerApp and exposing it as JSON. Data is computed on each read by serialising
 * Application rather than being stored. ToJson always writes success and data, then merges the
 * error's keys when an error is set. Unlike the token responses, it carries no HTTP status code.
 */
namespace PrireNor.Defs.Authentication.OAuth2.Responses
{
    using PrireNor.Defs.Authentication.OAuth2.Model;
    using Newtonsoft.Json.Linq;

    public class OAuth2ApplicationResponse : IAuthResponse
    {
        private AuthErrorResponse _error = null;

        public bool Success { get; set; }

        /// <summary>
        /// The json data of application - A OAuth2ServerApp object serialized
        /// </summary>
        public JObject Data
        {
            get
            {
                if (Application != null)
                {
                    return JObject.FromObject(Application);
                }
                // With no Application, Data is an empty object, so "data" is written as {} rather
                // than null.
                return new JObject();
            }
        }

        /// <summary>
        /// The application object
        /// </summary>
        public OAuth2ServerApp Application { get; set; }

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
                // This class has no status field, so the setter only stores the error, unlike the
                // other responses.
                _error = value;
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

            json.Add("success", Success);
            json.Add("data", Data ?? new JObject());
            
            if (HasError)
            {
                foreach (var item in _error.ToJson())
                {
                    json.Add(item.Key, item.Value);
                }
            }

            return json;
        }

        public void PopulateFromJson(JObject json)
        {
            if (json != null)
            {
                JToken value;
                if (json.TryGetValue("success", out  value))
                {
                    Success = value.Value<bool>();
                }

                if (json.TryGetValue("data", out  value))
                {
                    // Deserialises the data token back into an OAuth2ServerApp, which reverses the
                    // FromObject call in Data.
                    Application = value.ToObject<OAuth2ServerApp>();
                }

                if (json.TryGetValue("error", out value))
                {
                    // A present "error" key makes the whole JSON object, not just that token, the
                    // source of the AuthErrorResponse.
                    _error = new AuthErrorResponse(json);
                }
            }

        }
    }
}
